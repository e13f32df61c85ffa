using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
    /// <summary>
    /// Reads a table of an ODBC data source (a DSN or a connection string with the driver).
    /// </summary>
    public class ODBCDataProvider : SQLBasedDataProvider
    {
        public override string Title
        {
            get { return "ODBC Datenquelle"; }
        }

        public override string Caption
        {
            get { return "ODBC"; }
        }

        public override Image Icon
        {
            get { return Properties.Resources.ODBC; }
        }

        public override List<string> GetTableNames()
        {
            return OdbcTables.GetTableNames(ConnectionString);
        }

        protected override DbConnection CreateConnection()
        {
            return new OdbcConnection(ConnectionString);
        }

        /// <summary>
        /// Quotes with the driver's own quote character.
        /// </summary>
        protected override string QuoteIdentifier(string name, DbConnection connection)
        {
            return new OdbcCommandBuilder().QuoteIdentifier(name, (OdbcConnection)connection);
        }

        protected override WizardPage CreateSourcePage()
        {
            return new ODBCDataProviderPage1(this);
        }
    }
}
