/*
 * Exports a DataTable to SQL Server through the connection settings held in one
 * SQLServerDataProvider, whose properties this class passes through and whose settings page it
 * offers. The two-argument Write probes INFORMATION_SCHEMA for a free table name, creates the
 * table from the column types chosen by ConvertDataType, and inserts every row with one reused
 * parameterized command. The overload with an action other than None sends one UPDATE per row
 * instead, matched on the table's single primary key column. Every identifier goes through Quote
 * before it enters SQL text, and each Write opens and disposes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.SQLServerDataProvider;
using BriveVik.DataWriter.Properties;

namespace BriveVik.DataWriter
{
    /// <summary>
    /// Writes tables into a SQL Server database: creates a new table (named with a suffix when the
    /// name is taken) or, with DataWriterMethod.Update or Replace, updates the rows of the source
    /// table by its primary key. The connection settings and their page are those of the import provider.
    /// </summary>
    public class SQLServerDataWriter : IDataWriter, ISQLBasedDataWriter
    {
        /// <summary>
        /// Created with the writer and never replaced, so the settings entered on the page and
        /// those read through the properties below are the same object.
        /// </summary>
        private readonly SQLServerDataProvider m_Connection = new SQLServerDataProvider();
        private List<WizardPage> m_Pages;

        public string Title
        {
            get { return "Microsoft SQL Server"; }
        }

        public Image Icon
        {
            get { return Resources.SQLServer; }
        }

        public string TableName { get; set; }

        public string ConnectionString
        {
            get { return m_Connection.ConnectionString; }
            set { m_Connection.ConnectionString = value; }
        }

        public string ServerName
        {
            get { return m_Connection.ServerName; }
            set { m_Connection.ServerName = value; }
        }

        public string DatabaseName
        {
            get { return m_Connection.DatabaseName; }
            set { m_Connection.DatabaseName = value; }
        }

        public bool UseWindowsAuthentication
        {
            get { return m_Connection.UseWindowsAuthentication; }
            set { m_Connection.UseWindowsAuthentication = value; }
        }

        public string UserName
        {
            get { return m_Connection.UserName; }
            set { m_Connection.UserName = value; }
        }

        public string UserPassword
        {
            get { return m_Connection.UserPassword; }
            set { m_Connection.UserPassword = value; }
        }

        public List<WizardPage> ExportPropertyPages
        {
            get
            {
                if (m_Pages == null)
                {
                    // Built once and handed the same provider, so the wizard gets the same page
                    // instance on every visit and its input lands in m_Connection.
                    m_Pages = new List<WizardPage> { new SQLServerDataProviderPage1(m_Connection) };
                }
                return m_Pages;
            }
        }

        /// <summary>
        /// Creates a new table for the rows; a taken name gets a suffix ("Finished_1", "Finished_2", ...).
        /// </summary>
        public bool Write(DataTable table, string tableName)
        {
            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                // One command serves every probe; only the parameter value changes between
                // attempts.
                var exists = new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name", conn);
                exists.Parameters.Add("@name", SqlDbType.NVarChar);
                string name = tableName;
                // The loop has no upper bound and ends at the first name whose count is zero. For
                // tableName Finished, with Finished and Finished_1 taken, the probes are Finished
                // (1), Finished_1 (1) and Finished_2 (0), so the new table is Finished_2.
                for (int suffix = 1; ; suffix++)
                {
                    exists.Parameters["@name"].Value = name;
                    if ((int)exists.ExecuteScalar() == 0)
                    {
                        break;
                    }
                    name = tableName + "_" + suffix;
                }

                // Column definitions follow the DataTable's column order; an int column Id and a
                // string column Name give [Id] INT, [Name] NVARCHAR(MAX).
                string columns = string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName) + " " + ConvertDataType(c.DataType)));
                new SqlCommand("CREATE TABLE " + Quote(name) + " (" + columns + ")", conn).ExecuteNonQuery();

                // The INSERT has no column list, so its values must follow the order of the table
                // just created. Placeholders are named by ordinal (@p0, @p1, ...), so column names
                // never become parameter names.
                var insert = new SqlCommand("INSERT INTO " + Quote(name) + " VALUES (" + string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => "@p" + c.Ordinal)) + ")", conn);
                foreach (DataRow row in table.Rows)
                {
                    // Parameters are rebuilt for each row because AddWithValue infers the SQL type
                    // from each value; clearing them keeps a second @p0 from being added on the
                    // next row.
                    insert.Parameters.Clear();
                    foreach (DataColumn column in table.Columns)
                    {
                        insert.Parameters.AddWithValue("@p" + column.Ordinal, row[column]);
                    }
                    insert.ExecuteNonQuery();
                }
            }
            // Reaching this line means every row was inserted; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// None creates a new table; every other action (Update, Replace) writes the columns of the
        /// table into the rows of table.TableName with the same primary key value.
        /// </summary>
        public bool Write(DataTable table, string tableName, DataWriterMethod action)
        {
            if (action == DataWriterMethod.None)
            {
                return Write(table, tableName);
            }

            // Both key checks run before any connection is opened, so a table without exactly one
            // key column fails without touching the database.
            if (table.PrimaryKey.Length == 0)
            {
                throw new Exception("Es wurde kein Primärschlüssel definiert");
            }
            if (table.PrimaryKey.Length > 1)
            {
                throw new Exception("Es wurden mehrere Primärschlüssel definiert");
            }
            DataColumn key = table.PrimaryKey[0];
            // The key column is left out of SET because it is matched in the WHERE clause.
            List<DataColumn> columns = table.Columns.Cast<DataColumn>().Where(c => c != key).ToList();

            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                // Placeholders use ordinals from the full table. With the key at ordinal 0 and
                // columns A and B at 1 and 2, SET reads [A] = @p1, [B] = @p2, there is no @p0, and
                // the key value goes into @key.
                var update = new SqlCommand("UPDATE " + Quote(table.TableName) + " SET " + string.Join(", ", columns.Select(c => Quote(c.ColumnName) + " = @p" + c.Ordinal))
                    + " WHERE " + Quote(key.ColumnName) + " = @key", conn);
                foreach (DataRow row in table.Rows)
                {
                    update.Parameters.Clear();
                    foreach (DataColumn column in columns)
                    {
                        update.Parameters.AddWithValue("@p" + column.Ordinal, row[column]);
                    }
                    update.Parameters.AddWithValue("@key", row[key]);
                    // A row whose key matches no database row updates nothing, and nothing is
                    // reported for it.
                    update.ExecuteNonQuery();
                }
            }
            return true;
        }

        private static string Quote(string name)
        {
            // QuoteIdentifier wraps the name in the builder's default brackets and doubles any
            // closing bracket inside it, so a]b becomes [a]]b].
            return new SqlCommandBuilder().QuoteIdentifier(name);
        }

        /// <summary>
        /// Maps a CLR type to a SQL Server column type; other types are stored as text.
        /// </summary>
        private static string ConvertDataType(Type t)
        {
            // Types are compared exactly. Types not listed, such as byte, Guid or string, fall
            // through to NVARCHAR(MAX).
            if (t == typeof(short) || t == typeof(int))
            {
                return "INT";
            }
            if (t == typeof(long))
            {
                return "BIGINT";
            }
            if (t == typeof(double) || t == typeof(float))
            {
                return "FLOAT";
            }
            if (t == typeof(decimal))
            {
                // Precision 18 with scale 6 leaves 12 digits before the decimal point and 6 after
                // it.
                return "DECIMAL(18, 6)";
            }
            if (t == typeof(bool))
            {
                return "BIT";
            }
            if (t == typeof(DateTime))
            {
                return "DATETIME";
            }
            return "NVARCHAR(MAX)";
        }
    }
}
