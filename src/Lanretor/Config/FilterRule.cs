namespace Lanretor.Config
{
    /// <summary>
    /// How a filter compares the device's value with the filter's value.
    /// </summary>
    public enum FilterRule
    {
        ExactValue,
        HigherThanValue,
        HigherOrEqualValue,
        LowerThanValue,
        LowerOrEqualValue,
        ContainsValue
    }
}
