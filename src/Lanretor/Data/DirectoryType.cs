namespace Lanretor.Data
{
    /// <summary>
    /// Where FileHelper keeps a file: Application.persistentDataPath or temporaryCachePath.
    /// </summary>
    public enum DirectoryType
    {
        PersistentData,
        TemporaryCache
    }
}
