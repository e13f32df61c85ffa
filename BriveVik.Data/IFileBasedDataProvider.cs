namespace BriveVik.Data
{
    /// <summary>
    /// An import provider that reads a file.
    /// </summary>
    public interface IFileBasedDataProvider
    {
        string Filename { get; }
    }
}
