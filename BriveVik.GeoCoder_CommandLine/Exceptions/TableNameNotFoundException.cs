/*
 * Signals a table name that was not found; as an ArgumentException, base-type handlers catch it.
 */
using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
	public class TableNameNotFoundException : ArgumentException
	{
		public TableNameNotFoundException() : base("Der angegebene Tabellenname wurde nicht gefunden.")
		{
		}

		public TableNameNotFoundException(string s) : base(s)
		{
		}
	}
}
