/*
 * Lists the names of the tables and views of an ODBC data source by calling the driver manager
 * directly. GetTableNames allocates an environment, a connection and a statement handle in
 * parent-to-child order, connects with the given string, runs SQLTables and fetches the TABLE_NAME
 * column row by row. Every call goes through Check, which turns a failing return code into an
 * exception. The finally block frees whatever was allocated, in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
    /// <summary>
    /// Lists the tables and views of an ODBC data source with the driver manager's SQLTables
    /// (odbc32.dll; Mono maps it to unixODBC): OdbcConnection.GetSchema fails under Mono, which
    /// lacks its metadata resource.
    /// </summary>
    internal static class OdbcTables
    {
        private const short SQL_HANDLE_ENV = 1;
        private const short SQL_HANDLE_DBC = 2;
        private const short SQL_HANDLE_STMT = 3;
        private const short SQL_NTS = -3;
        /// <summary>
        /// Asks SQLGetData for UTF-16 text, which matches the Unicode marshalling of the
        /// StringBuilder.
        /// </summary>
        private const short SQL_C_WCHAR = -8;
        private const short SQL_NO_DATA = 100;

        [DllImport("odbc32.dll")]
        private static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll")]
        private static extern short SQLSetEnvAttr(IntPtr env, int attribute, IntPtr value, int length);

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLDriverConnectW(IntPtr dbc, IntPtr hwnd, string inConnection, short inLength, StringBuilder outConnection, short outMax, out short outLength, ushort completion);

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLTablesW(IntPtr stmt, string catalog, short catalogLength, string schema, short schemaLength, string table, short tableLength, string tableType, short tableTypeLength);

        [DllImport("odbc32.dll")]
        private static extern short SQLFetch(IntPtr stmt);

        /// <summary>
        /// The buffer length and the indicator are SQLLEN values, which are pointer-sized on 64-bit
        /// platforms; IntPtr has the right width in both 32- and 64-bit processes.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLGetData(IntPtr stmt, ushort column, short targetType, StringBuilder value, IntPtr bufferLength, out IntPtr indicator);

        [DllImport("odbc32.dll")]
        private static extern short SQLDisconnect(IntPtr dbc);

        [DllImport("odbc32.dll")]
        private static extern short SQLFreeHandle(short handleType, IntPtr handle);

        public static List<string> GetTableNames(string connectionString)
        {
            var names = new List<string>();
            IntPtr env = IntPtr.Zero, dbc = IntPtr.Zero, stmt = IntPtr.Zero;
            short length;
            try
            {
                Check(SQLAllocHandle(SQL_HANDLE_ENV, IntPtr.Zero, out env), "SQLAllocHandle");
                // SQL_ATTR_ODBC_VERSION = SQL_OV_ODBC3
                Check(SQLSetEnvAttr(env, 200, (IntPtr)3, 0), "SQLSetEnvAttr");
                // ODBC requires the version to be set on the environment before a connection
                // handle is allocated from it.
                Check(SQLAllocHandle(SQL_HANDLE_DBC, env, out dbc), "SQLAllocHandle");
                // A null window handle with completion 0 (no prompt) means the driver never shows
                // a dialog. The completed connection string is not wanted, so no output buffer is
                // given.
                Check(SQLDriverConnectW(dbc, IntPtr.Zero, connectionString, SQL_NTS, null, 0, out length, 0), "SQLDriverConnect");
                Check(SQLAllocHandle(SQL_HANDLE_STMT, dbc, out stmt), "SQLAllocHandle");
                // Null catalog, schema and table patterns restrict nothing, so every table and
                // view the source reports is listed, without its schema.
                Check(SQLTablesW(stmt, null, 0, null, 0, null, 0, "TABLE,VIEW", SQL_NTS), "SQLTables");
                var name = new StringBuilder(256);
                short rc;
                while ((rc = SQLFetch(stmt)) != SQL_NO_DATA)
                {
                    Check(rc, "SQLFetch");
                    IntPtr indicator;
                    // Column 3 of the SQLTables result is TABLE_NAME.
                    Check(SQLGetData(stmt, 3, SQL_C_WCHAR, name, (IntPtr)(name.Capacity * 2), out indicator), "SQLGetData");
                    names.Add(name.ToString());
                }
            }
            finally
            {
                if (stmt != IntPtr.Zero)
                {
                    SQLFreeHandle(SQL_HANDLE_STMT, stmt);
                }
                if (dbc != IntPtr.Zero)
                {
                    // Return codes are not checked during cleanup, so a disconnect on a handle
                    // that never connected throws nothing and the exception that led here still
                    // propagates.
                    SQLDisconnect(dbc);
                    SQLFreeHandle(SQL_HANDLE_DBC, dbc);
                }
                if (env != IntPtr.Zero)
                {
                    SQLFreeHandle(SQL_HANDLE_ENV, env);
                }
            }
            return names;
        }

        /// <summary>
        /// SQL_SUCCESS (0) and SQL_SUCCESS_WITH_INFO (1) pass.
        /// </summary>
        private static void Check(short rc, string function)
        {
            if (rc != 0 && rc != 1)
            {
                // Example: SQLDriverConnect returning -1 (SQL_ERROR) throws with
                // "(SQLDriverConnect: -1)" at the end of the message.
                throw new InvalidOperationException(string.Format("Die Tabellen der ODBC-Datenquelle konnten nicht gelesen werden ({0}: {1}).", function, rc));
            }
        }
    }
}
