/*
 * Imports the text on the clipboard as a single table: LoadTable parses it with DelimitedText.Read
 * as tab-separated text whose first line names the columns. The wizard shows the clipboard source
 * page and then the shared table page.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.ClipboardDataProvider
{
    /// <summary>
    /// Reads tab-separated text with a header row from the clipboard (as Excel copies cells).
    /// Must be read on an STA thread.
    /// </summary>
    public class ClipboardDataProvider : DataProvider
    {
        public ClipboardDataProvider()
        {
            // Setting TableName here makes CanRetrieveData true from the start, and GetTableNames
            // offers only this one name.
            TableName = "Zwischenablage";
        }

        public override string Title
        {
            get { return "Zwischenablage"; }
        }

        public override string Caption
        {
            get { return "Zwischenablage"; }
        }

        public override Image Icon
        {
            get { return Properties.Resources.Clipboard; }
        }

        public override List<string> GetTableNames()
        {
            return new List<string> { TableName };
        }

        protected override DataTable LoadTable()
        {
            // Without text on the clipboard GetText returns an empty string, which yields a table
            // without columns.
            return DelimitedText.Read(new StringReader(Clipboard.GetText()), '\t');
        }

        protected override WizardPage CreateSourcePage()
        {
            return new ClipboardDataProviderPage1(this);
        }
    }
}
