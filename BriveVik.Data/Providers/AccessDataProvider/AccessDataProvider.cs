using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.AccessDataProvider
{
    /// <summary>
    /// Reads a table of an Access database through OLE DB.
    /// </summary>
    public class AccessDataProvider : FileDataProvider
    {
        // The connection-string formats of AccessDataWriter's resources ({0} file, {1} mode): Jet 4.0
        // for .mdb, ACE 12 for the Access 2007+ files; OLE DB services -2 turns pooling off, so the
        // file is released once read.
        private const string JetConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Mode={1};Persist Security Info=False";
        private const string AceConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;OLE DB Services=-2;Data Source={0};Mode={1};Persist Security Info=False";

        public override string Title
        {
            get { return "Microsoft Access Datenbank"; }
        }

        public override string Caption
        {
            get { return "Access"; }
        }

        public override Image Icon
        {
            get { return Properties.Resources.Access; }
        }

        /// <summary>
        /// OLE DB exists only on Windows: Mono does not implement it, so the provider is not offered
        /// there.
        /// </summary>
        public override bool CanUseProvider
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        protected internal override string FileFilter
        {
            get { return "Access Datenbank (*.mdb;*.accdb)|*.mdb;*.accdb"; }
        }

        public override List<string> GetTableNames()
        {
            var names = new List<string>();
            using (OleDbConnection conn = Open())
            {
                DataTable schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                foreach (DataRow row in schema.Rows)
                {
                    names.Add((string)row["TABLE_NAME"]);
                }
            }
            return names;
        }

        protected override DataTable LoadTable()
        {
            using (OleDbConnection conn = Open())
            {
                return Fill(new OleDbCommand("SELECT * FROM [" + TableName + "]", conn));
            }
        }

        private OleDbConnection Open()
        {
            string ext = Path.GetExtension(Filename).ToLowerInvariant();
            string format = ext == ".mdb" ? JetConnectionString : AceConnectionString;
            var conn = new OleDbConnection(string.Format(format, Filename, "Read"));
            conn.Open();
            return conn;
        }
    }
}
