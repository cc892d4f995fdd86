namespace Tutorial
{
    /// <summary>
    /// The type of a value in a tutorial action's table (SerialEntry).
    /// </summary>
    public enum SerialValueType
    {
        _bool,
        _float,
        _int,
        _string,
        _vector2,
        _vector3,
        _vector4
    }
}
