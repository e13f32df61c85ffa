using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace BriveVik.Data.Providers.Common
{
    /// <summary>
    /// Delimited text with a header row, as read by the text and clipboard providers and written
    /// by the TextDataWriter: a field in double quotes may hold separators, line breaks and
    /// doubled quotes ("a;b" / "Haus ""Nord""").
    /// </summary>
    public static class DelimitedText
    {
        public static readonly string[] SeparatorNames = { "Semikolon (;)", "Komma (,)", "Tabulator", "Senkrechter Strich (|)" };
        public static readonly char[] Separators = { ';', ',', '\t', '|' };
        public static readonly string[] EncodingNames = { "UTF-8", "Windows-1252 (ANSI)", "Unicode (UTF-16)" };
        public static readonly int[] CodePages = { 65001, 1252, 1200 };

        /// <summary>
        /// Reads the header row as column names and every further record as a row of strings;
        /// empty lines are skipped, missing trailing fields stay empty.
        /// </summary>
        public static DataTable Read(TextReader reader, char separator)
        {
            var table = new DataTable();
            List<string> fields;
            while ((fields = ReadRecord(reader, separator)) != null)
            {
                if (fields.Count == 1 && fields[0].Length == 0)
                {
                    continue;
                }

                if (table.Columns.Count == 0)
                {
                    foreach (string name in fields)
                    {
                        table.Columns.Add(name);
                    }
                }
                else if (fields.Count > table.Columns.Count)
                {
                    throw new InvalidDataException(string.Format("Datensatz {0} hat mehr Felder ({1}) als die Kopfzeile ({2}).", table.Rows.Count + 1, fields.Count, table.Columns.Count));
                }
                else
                {
                    table.Rows.Add(fields.ToArray());
                }
            }
            return table;
        }

        /// <summary>
        /// The value as a field: quoted when it holds the separator, a quote or a line break.
        /// </summary>
        public static string Quote(string value, char separator)
        {
            if (value.IndexOfAny(new[] { separator, '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The fields of the next record (which may span lines inside quotes); null at the end.
        /// </summary>
        private static List<string> ReadRecord(TextReader reader, char separator)
        {
            int c = reader.Read();
            if (c < 0)
            {
                return null;
            }

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (; c >= 0; c = reader.Read())
            {
                char ch = (char)c;
                if (quoted)
                {
                    if (ch != '"')
                    {
                        field.Append(ch);
                    }
                    else if (reader.Peek() == '"')
                    {
                        field.Append((char)reader.Read());
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    break;
                }
                else
                {
                    field.Append(ch);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
