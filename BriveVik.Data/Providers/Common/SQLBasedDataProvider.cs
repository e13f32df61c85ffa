using System.Data;
using System.Data.Common;

namespace BriveVik.Data.Providers.Common
{
    /// <summary>
    /// Base of the providers reading a database table through a connection string.
    /// </summary>
    public abstract class SQLBasedDataProvider : DataProvider
    {
        private string m_ConnectionString;

        public virtual string ConnectionString
        {
            get { return m_ConnectionString; }
            set
            {
                m_ConnectionString = value;
                Reset();
            }
        }

        public override bool CanRetrieveData
        {
            get { return !string.IsNullOrEmpty(ConnectionString) && base.CanRetrieveData; }
        }

        /// <summary>
        /// Opens a connection once; throws the driver's error when the settings do not connect.
        /// </summary>
        public void TestConnection()
        {
            using (DbConnection conn = CreateConnection())
            {
                conn.Open();
            }
        }

        protected abstract DbConnection CreateConnection();

        protected abstract string QuoteIdentifier(string name, DbConnection connection);

        protected override DataTable LoadTable()
        {
            using (DbConnection conn = CreateConnection())
            {
                conn.Open();
                DbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT * FROM " + QuoteIdentifier(TableName, conn);
                return Fill(command);
            }
        }
    }
}
