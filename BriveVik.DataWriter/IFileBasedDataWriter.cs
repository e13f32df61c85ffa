namespace BriveVik.DataWriter
{
    /// <summary>
    /// An export target that writes into one file.
    /// </summary>
    public interface IFileBasedDataWriter
    {
        string Filename { get; set; }
    }
}
