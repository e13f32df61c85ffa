/*
 * Exports a DataTable into a Microsoft Access file over OLE DB, either as a new table or as
 * updates to rows of an existing one. Each Write overload first creates the file through ADOX when
 * it is missing. It then opens a connection whose string comes from
 * GetConnectionStringForFilename, filled with the file name and a ReadWrite mode. New tables get
 * their column types from ConvertDataType and their names from QuoteIdentifier and EscapeCaption,
 * and each row is inserted with its own parameterized INSERT. The static provider probe and pool
 * setting are shared by all instances and choose the connection string for the extensions listed
 * there. Failures after the connection opens are rethrown as a plain Exception with the original
 * as inner exception.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.DataWriter.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.DataWriter
{
    public class AccessDataWriter : IFileBasedDataWriter, IDataWriter
    {
        /// <summary>
        /// Cached result of the registry probe; null until IsOffice2016OleDbProvider is first read.
        /// </summary>
        private static bool? _IsOffice2016OleDbProvider;
        /// <summary>
        /// Explicit override of the pool setting; null means no value has been set.
        /// </summary>
        private static bool? _DisableOleDbConnectionPool;

        /// <summary>
        /// Every Write overload reads Filename. Write(table) also takes the table name from
        /// TableName, while the other overloads take it as an argument.
        /// </summary>
        public string Filename { get; set; }
        public string TableName { get; set; }

        /// <summary>
        /// True when the DLL registered for Microsoft.ACE.OLEDB.12.0 has file version 16.0.x. The
        /// probe runs once per process and its result, true or false, is cached, so later registry
        /// changes are not seen during the run.
        /// </summary>
        public static bool IsOffice2016OleDbProvider
        {
            get
            {
                if (!_IsOffice2016OleDbProvider.HasValue)
                {
                    try
                    {
                        // Set before probing, so a missing key, a missing file or an exception
                        // leaves the cached answer false instead of null.
                        _IsOffice2016OleDbProvider = false;

                        // möglichen COM Eintrag des OLEDB Treibers suchen.
                        using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0\\CLSID", false))
                        {
                            if (rk != null)
                            {
                                // Default Key lesen -> sollte unseren SubKey haben
                                string slKey = (string)rk.GetValue(null);
                                if (!string.IsNullOrEmpty(slKey))
                                {
                                    // Pfad zur DLL für diesen Guid herausfinden
                                    using (RegistryKey rk2 = Registry.ClassesRoot.OpenSubKey(string.Format(@"CLSID\{0}\InprocServer32", slKey)))
                                    {
                                        if (rk2 != null)
                                        {
                                            string dllPath = (string)rk2.GetValue(null);
                                            if (!string.IsNullOrEmpty(dllPath) && File.Exists(dllPath))
                                            {
                                                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(dllPath);
                                                // wenn eine gültige DLL vorliegt, ist die Version wichtig.
                                                if (fvi != null)
                                                {
                                                    // For example, "16.0.5266.1000" gives true, while
                                                    // "14.0.7015.1000" or a version string that TryParse
                                                    // rejects leaves false.
                                                    if (!string.IsNullOrEmpty(fvi.FileVersion))
                                                    {
                                                        Version ver = null;
                                                        // 16.0.x Office 2016 !
                                                        if (System.Version.TryParse(fvi.FileVersion, out ver) && ver.Major == 16 && ver.Minor == 0)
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
                    catch (Exception ex)
                    {
                        // Errors are only traced. The false set above stays cached and is returned
                        // from now on.
                        TraceHelper.TraceError(ex, true);
                    }
                }

                return _IsOffice2016OleDbProvider.Value;
            }
        }

        /// <summary>
        /// wird intern benutzt um den OLEDB Connection Pooling Mechanismus für das ACE/OLEDB Verbindungen an / aus zu schalten.
        /// Der normale Modus ist ON, bei dem Zugriff sollte vor allem OFF verwendet werden.
        /// </summary>
        public static bool DisableOleDbConnectionPool
        {
            // A value set here wins; until then the provider detection decides.
            get => _DisableOleDbConnectionPool ?? IsOffice2016OleDbProvider;
            set => _DisableOleDbConnectionPool = value;
        }

        /// <summary>
        /// Returns a connection string template for the file. A null or empty name gives null. The
        /// listed extensions get the ACE template with {oledbservices} set to -2 when pooling is
        /// disabled and -1 otherwise. Every other extension, such as .mdb, gets the default
        /// template. Callers pass the result to string.Format, so a null result makes that call
        /// throw.
        /// </summary>
        public static string GetConnectionStringForFilename(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // Lower-cased so that "Daten.ACCDB" takes the same branch as "daten.accdb". A name
            // without an extension gives an empty string and the default template.
            string fileExtension = Path.GetExtension(fileName).ToLowerInvariant();
            switch (fileExtension)
            {
                case ".accdb":
                case ".accde":
                case ".accda":
                case ".accdc":
                case ".adp":
                case ".ade":
                    return Resources.Access12DataProviderDefaultConnectionString.Replace("{oledbservices}", DisableOleDbConnectionPool ? "-2" : "-1");
                default:
                    return Resources.AccessDataProviderDefaultConnectionString;
            }
        }

        /// <summary>
        /// Erzeugt eine neue Datenbankdatei
        /// </summary>
        /// <param name="filename">Dateiname</param>
        /// <param name="nEngineType">Jet Engine Type</param>
        public static void CreateNewDatabase(string filename, int nEngineType)
        {
            // ermitteln des Catalog Types infos des ADOX Providers
            Type objCatalogType = Type.GetTypeFromProgID("ADOX.Catalog");
            // ADOX is bound late by ProgID, so no interop assembly is referenced. If ADOX.Catalog
            // is not registered, this throws before any file is touched.
            if (objCatalogType == null)
            {
                throw new Exception("Failed to get type ADOX.Catalog");
            }
            // Instanz erstellen
            object objCatalog = Activator.CreateInstance(objCatalogType);
            if (objCatalog == null)
            {
                throw new Exception("Failed to create instance of 'ADOX.Catalog'");
            }
            // The file is created through the Jet 4.0 provider named here, whatever extension the
            // file name has. nEngineType is inserted as given.
            string cs = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type={1}", filename, nEngineType);
            try
            {
                // Aufruf der Create Methode
                objCatalog.GetType().InvokeMember("Create", BindingFlags.InvokeMethod, null, objCatalog, new object[] { cs });
            }
            finally
            {
                // Releases the COM catalog right away, also when Create fails, so the file is not
                // held open for the following connection.
                Marshal.ReleaseComObject(objCatalog);
            }
        }

        /// <summary>
        /// Creates a new table named by the TableName property and inserts every row of table into
        /// it, returning true on success. If a table with that cleaned name already exists, CREATE
        /// TABLE fails and the error is traced and rethrown wrapped. Nothing is rolled back, so
        /// rows inserted before a failing row stay in the file.
        /// </summary>
        public bool Write(DataTable table)
        {
            OleDbConnection dbcon = null;
            if (!File.Exists(this.Filename))
            {
                CreateNewDatabase(this.Filename, 5);
            }

            // The template gets the file name as {0} and "ReadWrite" as {1}.
            using (dbcon = new OleDbConnection(string.Format(GetConnectionStringForFilename(this.Filename), this.Filename, "ReadWrite")))
            {
                dbcon.Open();
                try
                {
                    // Maps each column ordinal to its bracketed name. The insert loop reads it by
                    // index 0 to Count-1, which works because DataTable ordinals run contiguously
                    // from 0.
                    var colNames = new Dictionary<int, string>();
                    var sbColumnNames = new StringBuilder();
                    foreach (DataColumn col in table.Columns)
                    {
                        colNames.Add(col.Ordinal, QuoteIdentifier(col.ColumnName));
                        // Builds a list such as "[Name] string, [Alter] int" for a string column
                        // and an int column.
                        if (string.IsNullOrEmpty(sbColumnNames.ToString()))
                        {
                            sbColumnNames.Append(QuoteIdentifier(col.ColumnName) + " " + this.ConvertDataType(col.DataType));
                        }
                        else
                        {
                            sbColumnNames.Append(", " + QuoteIdentifier(col.ColumnName) + " " + this.ConvertDataType(col.DataType));
                        }
                    }
                    // The name is bracketed after EscapeCaption has replaced brackets, spaces and
                    // the other listed characters, so "Kunden Liste" becomes [Kunden_Liste].
                    var command = new OleDbCommand("CREATE TABLE [" + this.EscapeCaption(this.TableName, true) + "] (" + sbColumnNames.ToString() + ")", dbcon);
                    command.ExecuteNonQuery();
                    foreach (DataRow row in table.Rows)
                    {
                        var lstOleDbParams = new List<OleDbParameter>();
                        var sbColNames = new StringBuilder();
                        var sbValNames = new StringBuilder();
                        for (int i = 0; i < colNames.Count; i++)
                        {
                            sbColNames.Append(sbColNames.Length == 0 ? colNames[i] : ", " + colNames[i]);
                            // Placeholders are the column names with @ inside the brackets, such
                            // as [@Name] and [@Alter]. OleDb binds parameters by position, not by
                            // name, so the parameters must be added in this same column order.
                            sbValNames.Append(sbValNames.Length == 0 ? colNames[i].Replace("[", "[@") : ", " + colNames[i].Replace("[", "[@"));
                            // The value is taken from the row by the same index i, so each value
                            // lines up with its placeholder's column.
                            var p = new OleDbParameter("@" + colNames[i], row.ItemArray.GetValue(i));
                            lstOleDbParams.Add(p);
                        }
                        var insertCommand = new OleDbCommand("INSERT INTO [" + this.EscapeCaption(this.TableName, true) + "] (" + sbColNames + ") VALUES (" + sbValNames + ")", dbcon);
                        insertCommand.Parameters.AddRange(lstOleDbParams.ToArray());
                        // The affected count only goes to debug output; it is not checked.
                        int rows = insertCommand.ExecuteNonQuery();
                        Debug.WriteLine(rows);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex.Message, ex, true);
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    dbcon.Close();
                    dbcon.Dispose();
                    // Forces a full collection and waits for finalizers, so objects left
                    // undisposed here, such as the commands, are finalized before the method
                    // returns. This costs a full GC on every call.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// Works like Write(table), but takes the table name as an argument and does not fail on a
        /// name clash; a numbered name is chosen instead. Unlike that overload, errors are rethrown
        /// wrapped without being traced here.
        /// </summary>
        public bool Write(DataTable table, string tableName)
        {
            OleDbConnection dbcon = null;
            if (!File.Exists(this.Filename))
            {
                CreateNewDatabase(this.Filename, 5);
            }

            using (dbcon = new OleDbConnection(string.Format(GetConnectionStringForFilename(this.Filename), this.Filename, "ReadWrite")))
            {
                dbcon.Open();
                // Cleaned once here; the clash check below compares against this cleaned form.
                tableName = this.EscapeCaption(tableName, true);
                try
                {
                    var colNames = new Dictionary<int, string>();
                    var sbColumnNames = new StringBuilder();
                    foreach (DataColumn col in table.Columns)
                    {
                        colNames.Add(col.Ordinal, QuoteIdentifier(col.ColumnName));
                        if (string.IsNullOrEmpty(sbColumnNames.ToString()))
                        {
                            sbColumnNames.Append(QuoteIdentifier(col.ColumnName) + " " + this.ConvertDataType(col.DataType));
                        }
                        else
                        {
                            sbColumnNames.Append(", " + QuoteIdentifier(col.ColumnName) + " " + this.ConvertDataType(col.DataType));
                        }
                    }

                    // versuche eine Tabelle mit gleichem Namen zu bekommen, wenn ja, Namen ändern
                    DataTable tbl = dbcon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    // tbl is read once, so the loop checks only the entries the Tables schema
                    // rowset reported before the CREATE, whatever their table type.
                    bool ready = false;
                    var oldTableName = tableName;
                    // Repeats the scan until a pass finds no clash, e.g. "Adressen" taken gives
                    // "Adressen_1", if that is taken too "Adressen_2" on a later pass.
                    // The numbering goes on across passes, so a name found taken is not tried
                    // again.
                    int suffix = 1;
                    while (!ready)
                    {
                        bool taken = false;
                        foreach (DataRow schemaRow in tbl.Rows)
                        {
                            var tabNameStr = schemaRow["TABLE_NAME"].ToString().ToLowerInvariant();
                            // Existing names are lowered and cleaned the same way, so an existing
                            // "Kunden Liste" also blocks a requested "Kunden_Liste".
                            tabNameStr = this.EscapeCaption(tabNameStr, true);
                            if (tabNameStr == tableName.ToLowerInvariant())
                            {
                                // Built from oldTableName rather than the current name, so
                                // suffixes never pile up as in "_1_2".
                                tableName = this.EscapeCaption(oldTableName + " " + suffix, true);
                                taken = true;
                                suffix++;
                            }
                        }
                        ready = !taken;
                    }

                    // tableName is already cleaned, so it is bracketed here without another
                    // EscapeCaption.
                    var command = new OleDbCommand("CREATE TABLE [" + tableName + "] (" + sbColumnNames.ToString() + ")", dbcon);
                    command.ExecuteNonQuery();
                    foreach (DataRow row in table.Rows)
                    {
                        var lstOleDbParams = new List<OleDbParameter>();
                        var sbColNames = new StringBuilder();
                        var sbValNames = new StringBuilder();
                        for (int i = 0; i < colNames.Count; i++)
                        {
                            sbColNames.Append(sbColNames.Length == 0 ? colNames[i] : ", " + colNames[i]);
                            sbValNames.Append(sbValNames.Length == 0 ? colNames[i].Replace("[", "[@") : ", " + colNames[i].Replace("[", "[@"));
                            var p = new OleDbParameter("@" + colNames[i], row.ItemArray.GetValue(i));
                            lstOleDbParams.Add(p);
                        }
                        var insertCommand = new OleDbCommand("INSERT INTO [" + tableName + "] (" + sbColNames + ") VALUES (" + sbValNames + ")", dbcon);
                        insertCommand.Parameters.AddRange(lstOleDbParams.ToArray());
                        int rows = insertCommand.ExecuteNonQuery();
                        Debug.WriteLine(rows);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    dbcon.Close();
                    dbcon.Dispose();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// Brackets in a column name become underscores so the name cannot end the bracketed
        /// identifier early. For example, "Preis [EUR]" gives "[Preis _EUR_]". CREATE and INSERT
        /// both use this, so they agree on every column name.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace('[', '_').Replace(']', '_') + "]";
        }

        /// <summary>
        /// Replaces characters that would break a table name with underscores, and turns double
        /// quotes into apostrophes. " - " is handled before single hyphens, so "Nord - Süd" becomes
        /// "Nord_Süd" rather than "Nord___Süd". Every call in this class passes escapeSpace as
        /// true, which also turns spaces and any remaining hyphens into underscores.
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
            if (escapeSpace)
            {
                caption = caption.Replace(' ', '_');
                caption = caption.Replace('-', '_');
            }

            return caption;
        }

        /// <summary>
        /// Maps a column's CLR type to the type name used in CREATE TABLE. short, int and long all
        /// become int, and DateTime becomes string like text does. Any type not listed, such as
        /// byte or Guid, falls back to memo.
        /// </summary>
        private string ConvertDataType(Type t)
        {
            if (t == typeof(string))
            {
                return "string";
            }

            if (t == typeof(int) || t == typeof(short) || t == typeof(int) || t == typeof(long))
            {
                return "int";
            }

            if (t == typeof(double))
            {
                return "double";
            }

            if (t == typeof(float))
            {
                return "single";
            }

            if (t == typeof(decimal))
            {
                return "decimal";
            }

            if (t == typeof(bool))
            {
                return "yesno";
            }

            if (t == typeof(DateTime))
            {
                return "string";
            }

            return "memo";
        }

        /// <summary>
        /// Built on first access of ExportPropertyPages and then reused for the life of this
        /// writer.
        /// </summary>
        private List<WizardPage> exportWizardPages;

        public List<WizardPage> ExportPropertyPages
        {
            get
            {
                if (this.exportWizardPages == null)
                {
                    this.exportWizardPages = new List<WizardPage>();

                    // The page is given this writer as its ExportProvider.
                    var page1 = new AccessDataProviderExportPage1();
                    page1.ExportProvider = this;

                    this.exportWizardPages.Add(page1);
                }

                return this.exportWizardPages;
            }
        }

        public string Title
        {
            get => "Microsoft Access Datenbank";
        }

        public Image Icon
        {
            get => Resources.Access;
        }

        /// <summary>
        /// When action is DetailsCreateNew, creates a new table through Write(table, tableName);
        /// otherwise updates existing rows. Every column of table must exist in the file's table
        /// named table.TableName, and table must have exactly one primary key column. If either
        /// check fails, it throws before its connection opens. Each row becomes one UPDATE that
        /// sets all other columns and matches on the key. A row whose key is not in the file
        /// changes nothing, since the affected count is not checked.
        /// </summary>
        public bool Write(DataTable table, string tableName, DataWriterMethod action)
        {
            if (action == DataWriterMethod.DetailsCreateNew)
            {
                return this.Write(table, tableName);
            }

            OleDbConnection dbcon = null;
            var provider = new BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider();

            if (!File.Exists(this.Filename))
            {
                CreateNewDatabase(this.Filename, 5);
            }
            else
            {
                provider.Filename = this.Filename;
                provider.TableName = table.TableName;
            }

            //only update Details!!
            foreach (DataColumn column in table.Columns)
            {
                // Compared by ColumnName, though the error message shows the Caption.
                if (!provider.Table.Columns.Contains(column.ColumnName))
                {
                    throw new Exception(string.Format("Spalte {0} wurde nicht in der Datentabelle gefunden!", column.Caption));
                }
            }

            if (table.PrimaryKey.Count() == 0)
            {
                throw new Exception("Es wurde kein Primärschlüssel definiert");
            }

            if (table.PrimaryKey.Count() > 1)
            {
                throw new Exception("Es wurden mehrere Primärschlüssel definiert");
            }
            // Ordinal of the single key column; it is left out of SET and used in WHERE.
            int pColIndex = table.PrimaryKey[0].Ordinal;

            using (dbcon = new OleDbConnection(string.Format(GetConnectionStringForFilename(this.Filename), this.Filename, "ReadWrite")))
            {
                dbcon.Open();
                tableName = this.EscapeCaption(tableName, true);
                try
                {
                    var colNames = new Dictionary<int, string>();
                    foreach (DataColumn col in table.Columns)
                    {
                        if (col.Ordinal != pColIndex)
                        {
                            colNames.Add(col.Ordinal, QuoteIdentifier(col.ColumnName));
                        }
                    }

                    foreach (DataRow row in table.Rows)
                    {
                        var prms = new List<OleDbParameter>();
                        var sb = new StringBuilder();
                        // Each placeholder and its parameter are added in the same loop, so their
                        // order matches under OleDb's positional binding whatever order the keys
                        // come in.
                        foreach (int i in colNames.Keys)
                        {
                            // For columns Id (key, ordinal 0), Name and Ort, this builds
                            // "[Name]=@param1,[Ort]=@param2".
                            sb.Append(sb.Length == 0 ? colNames[i] + "=" + string.Format("@param{0}", i) : "," + colNames[i] + "=" + string.Format("@param{0}", i));
                            prms.Add(new OleDbParameter(string.Format("@param{0}", i), row.ItemArray.GetValue(i)));
                        }
                        // The target is table.TableName, the same table the column check read.
                        // @pkvalue is the last placeholder, so its parameter is added after all
                        // SET parameters.
                        var cmd = new OleDbCommand("UPDATE " + QuoteIdentifier(table.TableName) + " SET " + sb.ToString() + " WHERE " + QuoteIdentifier(table.Columns[pColIndex].ColumnName) + " = @pkvalue", dbcon);
                        cmd.Parameters.AddRange(prms.ToArray());
                        cmd.Parameters.Add(new OleDbParameter("@pkvalue", row.ItemArray.GetValue(pColIndex)));
                        cmd.ExecuteNonQuery();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex.Message, ex, true);
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    dbcon.Close();
                    dbcon.Dispose();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }
    }
}
