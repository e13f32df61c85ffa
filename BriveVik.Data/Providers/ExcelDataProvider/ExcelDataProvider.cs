using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.ExcelDataProvider
{
    /// <summary>
    /// Reads a sheet of an Excel workbook through OLE DB; the first row holds the column names.
    /// </summary>
    public class ExcelDataProvider : FileDataProvider
    {
        public override string Title
        {
            get { return "Microsoft Excel Arbeitsmappe"; }
        }

        public override string Caption
        {
            get { return "Excel"; }
        }

        public override Image Icon
        {
            get { return Properties.Resources.Excel; }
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
            get { return "Excel Arbeitsmappe (*.xlsx;*.xls)|*.xlsx;*.xlsm;*.xlsb;*.xls"; }
        }

        /// <summary>
        /// The sheets ("Tabelle1$") and named ranges of the workbook.
        /// </summary>
        public override List<string> GetTableNames()
        {
            var names = new List<string>();
            using (OleDbConnection conn = Open())
            {
                foreach (DataRow row in conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows)
                {
                    names.Add((string)row["TABLE_NAME"]);
                }
            }
            return names;
        }

        /// <summary>
        /// A sheet name without "$" is taken as the sheet of that name, as ExcelDataWriter does.
        /// </summary>
        protected override DataTable LoadTable()
        {
            using (OleDbConnection conn = Open())
            {
                string sheet = TableName.Contains("$") ? TableName : TableName + "$";
                return Fill(new OleDbCommand("SELECT * FROM [" + sheet + "]", conn));
            }
        }

        /// <summary>
        /// Opens the workbook with the connection strings of ExcelDataWriter (ACE 12 for the
        /// Excel 2007+ files, Jet 4.0 for .xls); pooling is off so the file is released once read.
        /// </summary>
        private OleDbConnection Open()
        {
            string ext = Path.GetExtension(Filename).ToLowerInvariant();
            string conStr;
            if (ext == ".xlsx" || ext == ".xlsb" || ext == ".xlsm")
            {
                conStr = "Provider=Microsoft.ACE.OLEDB.12.0;OLE DB Services=-2;Data Source=" + Filename + ";Extended Properties=\"Excel 12.0 Xml; HDR=YES;\";";
            }
            else
            {
                conStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Filename + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
            }
            var conn = new OleDbConnection(conStr);
            conn.Open();
            return conn;
        }
    }
}
