// Stand-in for UnityEngine's TextAsset (plain: holds the text of a file; the host creates it and registers it
// with Resources.Register, as a text file under a Resources folder would be). Written by the SmartLocalization
// stand-in, which reads its language file through it.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
