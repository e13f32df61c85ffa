/*
 * Reads from SQL Server and keeps server, database and login as separate properties for the wizard
 * page to edit. The connection string is built from them on every read and split back into them on
 * every write. Table names come from INFORMATION_SCHEMA, and the base class's SELECT quotes each
 * name in SQL Server brackets.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.SQLServerDataProvider
{
    /// <summary>
    /// Reads a table of a SQL Server database; the connection string is made of server, database
    /// and login.
    /// </summary>
    public class SQLServerDataProvider : SQLBasedDataProvider
    {
        public SQLServerDataProvider()
        {
            // A new provider starts with integrated security, so its first connection string needs
            // no login.
            UseWindowsAuthentication = true;
        }

        public override string Title
        {
            get { return "Microsoft SQL Server"; }
        }

        public override string Caption
        {
            get { return "SQL Server"; }
        }

        public override Image Icon
        {
            get { return Properties.Resources.SQLServer; }
        }

        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public bool UseWindowsAuthentication { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }

        /// <summary>
        /// Example: ServerName "srv", DatabaseName "db" and Windows authentication give "Data
        /// Source=srv;Initial Catalog=db;Integrated Security=True". User and password are left out
        /// of the string in that case, even when they are set.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                var builder = new SqlConnectionStringBuilder();
                builder.DataSource = ServerName ?? "";
                builder.InitialCatalog = DatabaseName ?? "";
                builder.IntegratedSecurity = UseWindowsAuthentication;
                if (!UseWindowsAuthentication)
                {
                    builder.UserID = UserName ?? "";
                    builder.Password = UserPassword ?? "";
                }
                return builder.ConnectionString;
            }
            set
            {
                // Parsing back assigns every part, so a key missing from the string becomes the
                // builder's default, such as an empty UserID.
                var builder = new SqlConnectionStringBuilder(value);
                ServerName = builder.DataSource;
                DatabaseName = builder.InitialCatalog;
                UseWindowsAuthentication = builder.IntegratedSecurity;
                UserName = builder.UserID;
                UserPassword = builder.Password;
                // The parts are auto-properties that do not reset, so the reset happens here once,
                // after all of them have changed.
                Reset();
            }
        }

        public override List<string> GetTableNames()
        {
            var names = new List<string>();
            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                // INFORMATION_SCHEMA.TABLES lists views as well as tables; only the bare name is
                // read, without its schema.
                var command = new SqlCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES ORDER BY TABLE_NAME", conn);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                }
            }
            return names;
        }

        protected override DbConnection CreateConnection()
        {
            return new SqlConnection(ConnectionString);
        }

        protected override string QuoteIdentifier(string name, DbConnection connection)
        {
            // Brackets the name and doubles any "]" inside it: "A]B" becomes "[A]]B]".
            return new SqlCommandBuilder().QuoteIdentifier(name);
        }

        protected override WizardPage CreateSourcePage()
        {
            return new SQLServerDataProviderPage1(this);
        }
    }
}
