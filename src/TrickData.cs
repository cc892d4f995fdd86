/// <summary>
/// Per-direction trick settings: its duration and its animator trigger name.
/// </summary>
[System.Serializable]
public class TrickData
{
    public float trickDuration;
    public string trickTriggerKey;
}
