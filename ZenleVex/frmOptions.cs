using System.Drawing;
using System.Windows.Forms;

namespace ZenleVex
{
    /// <summary>
    /// Settings dialog of the geocoders; its button in frmMain is never shown, so it stays empty.
    /// </summary>
    public class frmOptions : Form
    {
        public frmOptions()
        {
            ClientSize = new Size(400, 300);
        }
    }
}
