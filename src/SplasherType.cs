/// <summary>
/// The size of splash a Splasher makes.
/// </summary>
public enum SplasherType
{
    Small,
    Medium,
    Large
}
