/*
 * Writes DataTable contents into Excel workbooks through OLE DB, using the ACE 12.0 provider for
 * .xlsx, .xlsb and .xlsm and Jet 4.0 for any other extension. Write(DataTable) opens its own
 * connection to Filename and creates a sheet named TableName. The connection overload creates a
 * uniquely named sheet on a caller's open connection, typically one from CreateConnection. The
 * action overload either forwards inserts there or updates rows by primary key on a fresh
 * connection. Both insert paths send one parameterised INSERT per row, and the update path sends
 * one UPDATE per row. A static, lazily detected flag decides whether ACE pooling is switched off,
 * and the wizard page from ExportPropertyPages fills in Filename and TableName.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.DataWriter.Exceptions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using BriveVik.DataWriter.Properties;
using BriveVik.Data.Providers.Common;
using System.Linq;

namespace BriveVik.DataWriter
{
    /// <summary>
    /// Excel-Dateien lesen
    /// </summary>
    public class ExcelDataWriter : IFileBasedDataWriter, IDataWriter
    {
        /// <summary>
        /// Null until IsOffice2016OleDbProvider is first read; after that it holds the detected
        /// result for the rest of the process.
        /// </summary>
        private static bool? _IsOffice2016OleDbProvider; //cached for perf.

        /// <summary>
        /// Prüft ob die Installiert Office Version Office 2016 ist
        /// </summary>
        public static bool IsOffice2016OleDbProvider
        {
            get
            {
                // Detection runs once, and the cached value is returned on every later read, even
                // after a failed lookup.
                if (_IsOffice2016OleDbProvider == null)
                {
                    try
                    {
                        // Set before any registry access, so a missing key, an unparsable version
                        // or an exception all leave a cached false, and .Value below never sees
                        // null.
                        _IsOffice2016OleDbProvider = false;
                        //https://stackoverflow.com/questions/753611/how-to-get-the-file-path-of-the-bound-ole-com-model-in-c-net
                        using (RegistryKey subKey = Registry.ClassesRoot.OpenSubKey(@"Microsoft.ACE.OLEDB.12.0\CLSID", false))
                        {
                            if (subKey != null)
                            {
                                // The default value of this key is the provider's class id, which
                                // leads to its CLSID entry.
                                var class_id = (string)subKey.GetValue(null);
                                if (!string.IsNullOrEmpty(class_id))
                                {
                                    using (RegistryKey folderSubKey = Registry.ClassesRoot.OpenSubKey(string.Format(@"CLSID\{0}\InprocServer32", class_id)))
                                    {
                                        if (folderSubKey != null)
                                        {
                                            // The default value of InprocServer32 is the path of
                                            // the provider DLL; only a file that exists is
                                            // inspected.
                                            var provider_path = (string)folderSubKey.GetValue(null);
                                            if (!string.IsNullOrEmpty(provider_path) && File.Exists(provider_path))
                                            {
                                                //Beispiel Office2016-x86: C:\Program Files (x86)\Common Files\microsoft shared\OFFICE16\ACEOLEDB.DLL
                                                //https://help.sumologic.com/07Sumo-Logic-Apps/Office-365/View-File-and-Library-Version-Numbers-in-Office
                                                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(provider_path);
                                                if (fvi != null && !string.IsNullOrEmpty(fvi.FileVersion))
                                                {
                                                    Version version = null;
                                                    if (Version.TryParse(fvi.FileVersion, out version))
                                                    {
                                                        // Only major 16, minor 0 counts. A FileVersion of
                                                        // 16.0.4266.1001 gives true, while 15.0.4420.1017,
                                                        // or a string Version.TryParse rejects, leaves
                                                        // false.
                                                        if (version.Major == 16 && version.Minor == 0) //Office 2016
                                                        {
                                                            _IsOffice2016OleDbProvider = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        // The error is only traced. The false set above stays cached, so pooling
                        // stays on unless it is set explicitly.
                        TraceHelper.TraceError(x);
                    }
                }
                return _IsOffice2016OleDbProvider.Value;
            }
        }

        /// <summary>
        /// Holds an explicit setting; null means the getter falls back to provider detection.
        /// </summary>
        private static bool? _DisableOleDbConnectionPool; //cached for perf.

        /// <summary>
        /// DisableOleDbConnectionPool, damit die Datei nach dem verbinden frei wird
        /// </summary>
        public static bool DisableOleDbConnectionPool
        {
            // A value set here wins; until then the provider detection decides.
            get
            {                
                //https://social.msdn.microsoft.com/Forums/office/en-US/6afe323b-8481-495e-83f4-bb75388666c1/excel-not-releasing-file-after-oledb-connection?forum=exceldev
                //Statt dessen unter Office 2016 OLE DB Services=-2 anstatt OLE DB Services=-1 angeben, wie in der Connectionstring Library beschrieben
                return _DisableOleDbConnectionPool ?? IsOffice2016OleDbProvider;
                
                
                //https://docs.microsoft.com/en-us/officeconnectivity/previous/ace/ace-providers-connection-string-reference
                //http://www.connectionstrings.com/excel/?provider=microsoftace12
                //OLE DB Services=-2: So deaktivieren Sie die Verwendung von Pooling und Cursorbibliothek.
                //OLE DB Services=-1: Zum Deaktivieren der Verwendung von Cursorbibliothek.
                //OLE DB Services=-4: Zum Deaktivieren der Verwendung von Pooling.                
                //OLE DB Services=0: Zum Aktivieren der Verwendung von Pooling und Cursorbibliothek (wird nicht empfohlen).
            }
            set
            {
                // Once assigned, detection is no longer consulted for the rest of the process,
                // since a bool value can't set the field back to null.
                _DisableOleDbConnectionPool = value;
            }
        }

#region "Implementierung IExportableDataProvider"

        /// <summary>
        /// Built on first access and then reused, so every caller gets the same page instance.
        /// </summary>
        private List<WizardPage> exportPages;
        /// <summary>
        /// Einstellungsseiten für den Exportdialog
        /// </summary>
        public System.Collections.Generic.List<WizardPage> ExportPropertyPages
        {
            get
            {
                if (this.exportPages == null)
                {
                    this.exportPages = new List<WizardPage>();

                    // Assigning this writer to ExportProvider runs the page's InitProvider. The
                    // page later writes Filename and TableName back into this object when Next or
                    // Finish is pressed.
                    ExcelDataProviderExportPage1 page = new ExcelDataProviderExportPage1();
                    page.ExportProvider = this;
                    this.exportPages.Add(page);
                }
                return this.exportPages;
            }
        }
       
        /// <summary>
        /// TableName (OLEDB = Spaltenname, ODBC = Tabellenname)
        /// </summary>
        public System.String TableName { get; set; }

        /// <summary>
        /// Filename
        /// </summary>
        public System.String Filename { get; set; }       
               
        /// <summary>
        /// Exportiert mit Ole Db Connections
        /// </summary>
        /// <returns></returns>
        public bool Write(DataTable table)
        {
            OleDbConnection conn = null;            

            //Connection ...

            var ext = Path.GetExtension(this.Filename).ToLowerInvariant();
            string conStr = "";
            // Filename must be set, because its extension picks the provider. REPORT.XLSM is
            // lowercased to .xlsm and selects ACE 12.0, while .xls, .csv or no extension all fall
            // to Jet 4.0.
            if (ext == ".xlsx" || ext == ".xlsb" || ext == ".xlsm")
            {
                conStr = @"Provider=Microsoft.ACE.OLEDB.12.0;" +
                                @"OLE DB Services={oledbservices};" +
                                "Data Source=" + this.Filename + @";" +
                                @"Extended Properties=""Excel 12.0 Xml; HDR=YES;"";";
                // -2 is used only when DisableOleDbConnectionPool is true; otherwise -1 leaves
                // pooling on. The Jet branch has no such setting.
                conStr = conStr.Replace("{oledbservices}", DisableOleDbConnectionPool ? "-2" : "-1"); //OleDb Connection Pooling usw abschalten, sonst bleibt die Datei offen!
            }
            else
            {
                //xls
                conStr = @"Provider=Microsoft.Jet.OLEDB.4.0;" +
                        "Data Source=" + this.Filename + @";" +
                        @"Extended Properties=""Excel 8.0;HDR=YES;""";
            }

            // The using disposes the connection even if Open fails. Open sits outside the try, so
            // a failed open is neither traced nor wrapped.
            using (conn = new OleDbConnection(conStr))
            {
                conn.Open();

                try
                {
                    // Maps each column ordinal to its bracketed name, so the inserts below can
                    // walk columns 0..n-1 in table order.
                    var sortableColTable = new Dictionary<int, string>();
                    StringBuilder colInTable = new StringBuilder();
                    
                    //Columns
                    foreach (DataColumn col in table.Columns)
                    {
                        // Uses ColumnName here, whereas the connection overload uses Caption.
                        sortableColTable.Add(col.Ordinal, "["+ col.ColumnName + "]");
                        // An empty builder marks the first column, which gets no leading comma.
                        // Name (String) and Count (Int32) give "[Name] string, [Count] int".
                        if (string.IsNullOrEmpty(colInTable.ToString()))
                            colInTable.Append("[" + col.ColumnName + "] " + this.ConvertDataType(col.DataType));
                        else
                            colInTable.Append(", [" + col.ColumnName + "] " + this.ConvertDataType(col.DataType));                        
                    }

                    //Sheet erzeugen
                    {
                        // Creates the sheet from TableName, e.g. CREATE TABLE [GeoCoder] ([Name]
                        // string, [Count] int). If this throws, the catch below traces and wraps
                        // the error.
                        using (OleDbCommand command = new OleDbCommand("CREATE TABLE ["+this.TableName+"] (" +
                            colInTable.ToString() + ")", conn))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    //Daten einfügen
                    foreach (DataRow row in table.Rows)
                    {
                        List<OleDbParameter> ps = new List<OleDbParameter>();
                        StringBuilder sbColNames = new StringBuilder();
                        StringBuilder sbColParameters = new StringBuilder();

                        // DataColumn ordinals run 0..Count-1 without gaps, so every key looked up
                        // here exists.
                        for (int i = 0; i < sortableColTable.Count; i++)
                        {                            
                            sbColNames.Append(sbColNames.Length == 0 ? sortableColTable[i] : (", " + sortableColTable[i]));
                            // Placeholders are the column names with [ turned into [@, so [Name]
                            // becomes [@Name].
                            sbColParameters.Append(sbColParameters.Length == 0 ? sortableColTable[i].Replace("[", "[@") : (", " + sortableColTable[i].Replace("[", "[@")));
                            //https://docs.microsoft.com/en-us/dotnet/api/system.data.oledb.oledbcommand.parameters?view=netframework-4.7.1
                            //geht nur positional ...
                            OleDbParameter p = new OleDbParameter("@" + sortableColTable[i], row.ItemArray.GetValue(i));
                            // Parameters bind by position, so this list must stay in the same
                            // order as the column list. Their names, such as @[Name], are not
                            // matched.
                            ps.Add(p);
                        }
                        // One command per row, e.g. INSERT INTO [$GeoCoder] ([Name], [Count])
                        // VALUES ([@Name], [@Count]).
                        using (OleDbCommand command = new OleDbCommand("INSERT INTO [$" + this.TableName + "] (" +
                            sbColNames + ") VALUES (" + sbColParameters + ")",
                            conn))
                        {
                            command.Parameters.AddRange(ps.ToArray());                            
                            command.ExecuteNonQuery();
                        }
                    }                   
                }
                catch (Exception x)
                {
                    // Any failure is traced and rethrown as a plain Exception with the same
                    // message, with the original kept as the inner exception.
                    TraceHelper.TraceError(x.Message, x);
                    throw new Exception(x.Message, x);
                }
                finally
                {
                    // Closed here and disposed again by the using. The forced collection and the
                    // wait for finalizers then let leftover provider objects release the workbook
                    // file.
                    conn.Close();
                    conn.Dispose();

                    //dispose freigabe...
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }

            // Returns true only after every row was inserted; failures surface as exceptions,
            // never as false.
            return true;
        }

        /// <summary>
        /// Excel erwartet Connection
        /// </summary>
        /// <returns></returns>
        public OleDbConnection CreateConnection()
        {
            //Exclusive vorher prüfen
            if (File.Exists(this.Filename))
            {
                // For an existing file, opening it for writing and closing it again checks that no
                // other process holds it. File.OpenWrite doesn't truncate, so the contents stay
                // unchanged. A file that doesn't exist yet skips this check.
                try
                {
                    FileStream fs = File.OpenWrite(this.Filename);
                    fs.Flush();
                    fs.Close();
                }
                catch (IOException iox)
                {
                    TraceHelper.TraceError(iox.Message, iox);
                    // A sharing conflict surfaces as FileAlreadyOpenedException, so callers can
                    // tell it apart from other errors, which are wrapped as plain Exception.
                    throw new FileAlreadyOpenedException(iox.Message);
                }
                catch (Exception x)
                {
                    TraceHelper.TraceError(x.Message, x);
                    throw new Exception(x.Message, x);
                }
            }

            //Connection ...
            string conStr;
            var ext = Path.GetExtension(this.Filename).ToLowerInvariant();
            // Same provider choice and connection string as in Write(DataTable).
            if (ext == ".xlsx" || ext == ".xlsb" || ext == ".xlsm")
            {
                conStr = @"Provider=Microsoft.ACE.OLEDB.12.0;" +
                                @"OLE DB Services={oledbservices};" +
                                "Data Source=" + this.Filename + @";" +
                                @"Extended Properties=""Excel 12.0 Xml; HDR=YES;"";";
                conStr = conStr.Replace("{oledbservices}", DisableOleDbConnectionPool ? "-2" : "-1"); //OleDb Connection Pooling usw abschalten, sonst bleibt die Datei offen!
            }
            else
            {
                conStr = @"Provider=Microsoft.Jet.OLEDB.4.0;" +
                        "Data Source=" + this.Filename + @";" +
                        @"Extended Properties=""Excel 8.0;HDR=YES;""";
            }

            // The connection is returned unopened. The caller opens it, passes it to the
            // connection overloads and disposes it.
            return new OleDbConnection(conStr);
        }

        /// <summary>
        /// Exportiert mit Ole Db Connections
        /// </summary>
        /// <returns></returns>
        public bool Write(DataTable table, string tableName, System.Data.OleDb.OleDbConnection conn)
        {
            // conn must already be open, since the schema query and all commands run on it. This
            // method neither opens nor closes it.
            try
            {
                var sortableColTable = new Dictionary<int, string>();
                StringBuilder colInTable = new StringBuilder();

                //Columns
                foreach (DataColumn col in table.Columns)
                {
                    // The inserts name the captions, the headers the sheet is created with below.
                    sortableColTable.Add(col.Ordinal, "[" + col.Caption + "]");
                    if (string.IsNullOrEmpty(colInTable.ToString()))
                        colInTable.Append("[" + col.Caption + "] " + this.ConvertDataType(col.DataType));
                    else
                        colInTable.Append(", [" + col.Caption + "] " + this.ConvertDataType(col.DataType));
                }

                // With escaping on, spaces and hyphens also become underscores: "Kunden - Nord"
                // becomes Kunden_Nord and "Daten Liste" becomes Daten_Liste.
                tableName = this.EscapeCaption(tableName, true);

                //Relevante Tabellen laden.
                //http://thespoke.net/Blogs/TheSpokeBlog/post/2010/04/11/Reading-and-Modifying-Excel-and-CSV-Files-through-ADONET-20.aspx
                //Caveats: You can't qualify tables in Excel sheets within an INSERT-SELECT statement, but you can use WHERE to select from a specific worksheet within the workbook.
                //https://msdn.microsoft.com/en-us/library/bb664384(office.12).aspx
                var t = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                // Repeats full passes over the sheet list until a pass finds no name equal to the
                // candidate. Names are compared after lowercasing and the same escaping. With
                // existing names Kunden then Kunden_1 and tableName Kunden, the first row bumps
                // the candidate to Kunden_1 (suffix 2) and the second to Kunden_2 (suffix 3). The
                // next pass finds no match, so Kunden_2 is created.
                var exitLoop = false;
                // alt_name keeps the escaped base name, so each suffix is added to it rather than
                // to an already suffixed candidate.
                var alt_name = tableName;
                int suffix = 1;
                while (!exitLoop)
                {
                    var itemExists = false;
                    foreach (DataRow item in t.Rows)
                    {
                        var existingName = item["TABLE_NAME"].ToString().ToLowerInvariant();
                        existingName = this.EscapeCaption(existingName, true);
                        if (existingName == tableName.ToLowerInvariant())
                        {
                            // The escaping turns the space before the suffix into an underscore,
                            // giving Kunden_1, Kunden_2 and so on.
                            tableName = this.EscapeCaption(alt_name + " " + Convert.ToString(suffix), true);
                            itemExists = true;
                            suffix = suffix + 1;
                        }
                    }
                    exitLoop = !itemExists;
                }

                // The schema table was read once before the loop, so only sheets present at that
                // moment are avoided.
                using (OleDbCommand command = new OleDbCommand("CREATE TABLE [" + (tableName) + "] (" +
                            colInTable.ToString() + ")", conn))
                {
                    command.ExecuteNonQuery();
                }
                
                //Daten einfügen
                foreach (DataRow row in table.Rows)
                {
                    List<OleDbParameter> ps = new List<OleDbParameter>();
                    StringBuilder sbColNames = new StringBuilder();
                    StringBuilder sbColParameters = new StringBuilder();

                    for (int i = 0; i < sortableColTable.Count; i++)
                    {
                        sbColNames.Append(sbColNames.Length == 0 ? sortableColTable[i] : (", " + sortableColTable[i]));
                        sbColParameters.Append(sbColParameters.Length == 0 ? sortableColTable[i].Replace("[", "[@") : (", " + sortableColTable[i].Replace("[", "[@")));
                        OleDbParameter p = new OleDbParameter("@" + sortableColTable[i], row.ItemArray.GetValue(i));
                        ps.Add(p);
                    }
                    // Rows go to [$name] with placeholders built from the captions and are bound
                    // by position, as in Write(DataTable).
                    using (OleDbCommand command = new OleDbCommand("INSERT INTO [$" + tableName + "] (" +
                        sbColNames + ") VALUES (" + sbColParameters + ")",
                        conn))
                    {
                        command.Parameters.AddRange(ps.ToArray());
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception x)
            {
                // Traced and rethrown wrapped; the connection stays open for the caller to
                // dispose.
                TraceHelper.TraceError(x.Message, x);
                throw new Exception(x.Message, x);
            }

            return true;
        }

        /// <summary>
        /// Replaces " - " with one underscore first, so "A - B" becomes A_B rather than A___B once
        /// spaces and hyphens are also replaced. Then / \ * ? : [ and ] each become an underscore
        /// and a double quote becomes a single quote.
        /// </summary>
        private string EscapeCaption(string caption, bool escapeSpace)
        {
            caption = caption.Replace(" - ", "_");
            caption = caption.Replace('/', '_');
            caption = caption.Replace('\\', '_');
            caption = caption.Replace('*', '_');
            caption = caption.Replace('?', '_');
            caption = caption.Replace(':', '_');
            caption = caption.Replace('[', '_');
            caption = caption.Replace(']', '_');
            caption = caption.Replace('"', '\'');
            // Spaces and hyphens are replaced only with escapeSpace, which every caller here
            // passes as true.
            if (escapeSpace)
            {
                caption = caption.Replace(' ', '_');
                caption = caption.Replace('-', '_');
            }
            return caption;
        }

        /// <summary>
        /// Mapping C# to Excel datatypes
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private string ConvertDataType(Type t)
        {            
            // Returns the column type text for CREATE TABLE. All three integer widths map to int,
            // DateTime is written as string, and any type not listed, such as Guid or byte[],
            // becomes memo.
            if (t == typeof(System.String))
                return "string";
            else if (t == typeof(System.Int16) || 
                t == typeof(System.Int32) ||
                t == typeof(System.Int64))
                return "int";
            else if (t == typeof(System.Double))
                return "double";
            else if (t == typeof(System.Single))
                return "single";
            else if (t == typeof(System.Decimal))
                return "decimal";
            else if (t == typeof(Boolean))
                return "yesno";
            else if (t == typeof(DateTime))
                return "string";
            else
                return "memo";
        }

#endregion

#region "Implementierung IDataWriter"

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return "Microsoft Excel Arbeitsmappe"; }
        }

        /// <summary>
        /// Icon
        /// </summary>
        public System.Drawing.Image Icon
        {
            get
            {
                return Resources.Excel;
            }
        }

        /// <summary>
        /// Write to Excel-Sheet
        /// </summary>
        /// <param name="table"></param>
        /// <param name="tableName"></param>
        /// <param name="action"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public bool Write(DataTable table, string tableName, DataWriterMethod action, System.Data.OleDb.OleDbConnection conn)
        {
            //Insert mit hardcoded Primärschlüssel-Wert
            if (action == DataWriterMethod.Insert)
            {
                // Inserts reuse the caption-based overload on the caller's open connection. Every
                // other action is handled as an update by primary key.
                return this.Write(table, tableName, conn);
            }

            //Update (per SQL) ist allerdings für Excel nicht robust möglich, deshalb verwenden wir das reguläre Datenmanipulationsinterface per ExcelProvider/TableAdapter
            var excelProv = new ExcelDataProvider();
            // The provider gets Filename and the table's name only when the file exists. Here it
            // is used only to check that the sheet has each column of table.
            if (File.Exists(this.Filename))
            {
                excelProv.Filename = this.Filename;
                excelProv.TableName = table.TableName; //Das ist für den Provider essenziell, damit dieser weiß welche Datentabelle verwendet werden soll.
            }
            foreach(DataColumn col in table.Columns)
            {
                // Columns are matched by ColumnName, while the message shows the Caption.
                if (!excelProv.Table.Columns.Contains(col.ColumnName))
                {
                    throw new Exception(string.Format("Spalte {0} wurde nicht in der Datentabelle gefunden!", col.Caption));
                }
            }
            // Exactly one primary-key column is required, because it becomes the WHERE condition.
            // No key or a compound key throws before any connection is opened.
            if (table.PrimaryKey.Count() == 0)
                throw new Exception("Es wurde kein Primärschlüssel definiert");
            if (table.PrimaryKey.Count() > 1)
                throw new Exception("Es wurden mehrere Primärschlüssel definiert");
            var pkOrdinal = table.PrimaryKey[0].Ordinal;

            var ext = Path.GetExtension(this.Filename).ToLowerInvariant();
            string conStr = "";
            if (ext == ".xlsx" || ext == ".xlsb" || ext == ".xlsm")
            {
                conStr = @"Provider=Microsoft.ACE.OLEDB.12.0;" +
                                @"OLE DB Services={oledbservices};" +
                                "Data Source=" + this.Filename + @";" +
                                @"Extended Properties=""Excel 12.0 Xml; HDR=YES;"";";
                conStr = conStr.Replace("{oledbservices}", DisableOleDbConnectionPool ? "-2" : "-1"); //OleDb Connection Pooling usw abschalten, sonst bleibt die Datei offen!
            }
            else
            {
                //xls
                conStr = @"Provider=Microsoft.Jet.OLEDB.4.0;" +
                        "Data Source=" + this.Filename + @";" +
                        @"Extended Properties=""Excel 8.0;HDR=YES;""";
            }

            // The conn argument is replaced by a new connection built from Filename, which is
            // opened here and closed and disposed in finally; the caller's connection isn't used
            // on this path.
            using (conn = new OleDbConnection(conStr))
            {
                conn.Open();
                tableName = EscapeCaption(tableName, true);

                try
                {
                    var sortableColTable = new Dictionary<int, string>();

                    //Columns
                    foreach (DataColumn col in table.Columns)
                    {
                        // The key column is left out of SET, so ordinals are no longer dense.
                        if (col.Ordinal != pkOrdinal)
                            sortableColTable.Add(col.Ordinal, "[" + col.ColumnName + "]");                        
                    }

                    //Update in die Tabelle schreiben
                    foreach (DataRow row in table.Rows)
                    {
                        List<OleDbParameter> ps = new List<OleDbParameter>();
                        StringBuilder sbColParameters = new StringBuilder();

                        // The dictionary's own keys, as the key column may sit at any ordinal.
                        foreach (int i in sortableColTable.Keys)
                        {
                            // With the key at ordinal 0 and columns Name and Ort at 1 and 2, this
                            // gives [Name]=@param1,[Ort]=@param2.
                            sbColParameters.Append(sbColParameters.Length == 0 ? sortableColTable[i] + "=" + string.Format("@param{0}", i) : "," + sortableColTable[i] + "=" + string.Format("@param{0}", i));
                            ps.Add(new OleDbParameter(string.Format("@param{0}", i), row.ItemArray.GetValue(i)));                            
                        }

                        // Appends $ unless table.TableName already contains one, so Kunden gives
                        // UPDATE [Kunden$] SET ... WHERE [Id] = @pkvalue. Every row of table is
                        // sent, whatever its RowState.
                        using (OleDbCommand command = new OleDbCommand("UPDATE [" +
                            table.TableName + (table.TableName.Contains('$') ? "" : "$") +
                            "]" +
                            " SET " + sbColParameters + 
                            " WHERE [" + table.Columns[pkOrdinal].ColumnName + "] = @pkvalue",
                            conn))
                        {
                            command.Parameters.AddRange(ps.ToArray());
                            // Added last, because parameters bind by position and the key
                            // placeholder follows all SET placeholders.
                            command.Parameters.Add(new OleDbParameter("@pkvalue", row.ItemArray.GetValue(pkOrdinal)));
                            // The affected-row count isn't checked, so a key that is absent from
                            // the sheet changes nothing and raises no error.
                            command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception x)
                {
                    TraceHelper.TraceError(x.Message, x);
                    throw new Exception(x.Message, x);
                }
                finally
                {
                    // Same release sequence as in Write(DataTable), so the workbook file is let go
                    // after the updates.
                    conn.Close();
                    conn.Dispose();

                    //dispose freigabe...
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }

            return true;
        }
        
        public bool Write(DataTable collection, string TableName)
        {
            // This overload always throws NotSupportedException; writes go through
            // Write(DataTable) or the overloads that take a connection.
            throw new NotSupportedException();
        }

        public bool Write(DataTable collection, string TableName, DataWriterMethod action)
        {
            // Always throws NotSupportedException, like the overload above.
            throw new NotSupportedException();
        }

#endregion

    }
}
