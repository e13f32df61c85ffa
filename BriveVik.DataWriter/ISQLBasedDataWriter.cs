namespace BriveVik.DataWriter
{
    /// <summary>
    /// An export target that writes into a database reached by a connection string.
    /// </summary>
    public interface ISQLBasedDataWriter
    {
        string ConnectionString { get; set; }

        string TableName { get; set; }
    }
}
