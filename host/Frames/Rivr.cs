namespace NorriZo.Host
{
    public static partial class Frames
    {
        /// <summary>Rivr: one RivrItem a character, the collect button.</summary>
        static void Rivr()
        {
            RivrFrame rivr = Frame<RivrFrame>("rivr");
            Back(rivr);
            rivr.rivrItemPrefab = Item<RivrItem>("RivrItem");
            Wire(rivr.collectButton.gameObject, rivr, "DidPressCollect");
        }
    }
}
