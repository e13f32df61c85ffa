using System.IO;
using System.Linq;

namespace ZenleVex
{
    public static class Miscellaneous
    {
        /// <summary>
        /// Names the data files missing in the given folder in a warning text; "" when all exist.
        /// </summary>
        public static string CheckRequiredFiles(string path)
        {
            string[] missing = new[] { BriveVik.GeoCoder.Common.Properties.Settings.Default.CountryDefinitions, "AddressSpecialCaseDefinition.xml" }
                .Where(file => !File.Exists(Path.Combine(path, file))).ToArray();
            if (missing.Length == 0)
            {
                return "";
            }
            return "Folgende Dateien wurden im Programmverzeichnis nicht gefunden:\n\n" + string.Join("\n", missing) +
                "\n\nOhne diese Dateien können Adressen nicht vollständig aufbereitet und geocodiert werden.";
        }
    }
}
