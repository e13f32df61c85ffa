/*
 * Supplies the application's import sources and export targets as arrays of provider and writer
 * objects, building new instances on every property read.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data;
using BriveVik.Data.Providers.AccessDataProvider;
using BriveVik.Data.Providers.ClipboardDataProvider;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.ODBCDataProvider;
using BriveVik.Data.Providers.SQLServerDataProvider;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.DataWriter;

namespace ZenleVex
{
	public static class DataProviders
	{
		/// <summary>
		/// Each read builds six new provider instances, so callers never share an array or provider
		/// object.
		/// </summary>
		public static IDataProvider[] Import
		{
			get { return GetImportProvider(); }
		}

		public static IDataWriter[] Export
		{
			// These five writers follow the import order, with no ODBC entry.
			get { return new IDataWriter[]
			{
				new AccessDataWriter(),
				new ExcelDataWriter(),
				new TextDataWriter(),
				new SQLServerDataWriter(),
				new ClipboardDataWriter(),
			}; }
		}

		private static IDataProvider[] GetImportProvider()
		{
			return new List<IDataProvider>
			{
				new AccessDataProvider(),
				new ExcelDataProvider(),
				new TextDataProvider(),
				new ODBCDataProvider(),
				new SQLServerDataProvider(),
				new ClipboardDataProvider(),
			}.ToArray();
		}
	}
}
