/*
 * Shows a small dialog for the proxy address, port, user and password. The constructor lays out
 * four label and field rows and fills them from the values stored under "Proxy". OK writes them
 * back, with the password encoded, and then calls LoadProxySettings. That method rebuilds a
 * WebProxy from the stored values and makes it the default proxy for the whole process.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using BriveVik.Common.Registry;
using BriveVik.GeoCoder.Common.Helper;

namespace ZenleVex
{
    /// <summary>
    /// Asks for the proxy server and its credentials. They are stored with Registry (the password
    /// encrypted) and used by every web request of the program.
    /// </summary>
    public class frmProxyCredentials : Form
    {
        private TextBox txtAddress = new TextBox { Name = "txtAddress" };
        private NumericUpDown numPort = new NumericUpDown { Name = "numPort" };
        private TextBox txtUser = new TextBox { Name = "txtUser" };
        private TextBox txtPassword = new TextBox { Name = "txtPassword" };

        public frmProxyCredentials()
        {
            Text = "Proxy-Einstellungen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(330, 170);

            // NumericUpDown's default Maximum is 100, and a Value outside the range throws
            // ArgumentOutOfRangeException. This line must therefore run before the stored port,
            // 8080 by default, is assigned.
            numPort.Maximum = 65535;
            txtPassword.UseSystemPasswordChar = true;
            AddRow(0, "Proxy-Adresse:", txtAddress);
            AddRow(1, "Port:", numPort);
            AddRow(2, "Benutzer:", txtUser);
            AddRow(3, "Passwort:", txtPassword);

            // Because the button has DialogResult set, OK both runs btnOk_Click and closes a modal
            // dialog. Cancel only closes, so nothing is written.
            Button btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(160, 135) };
            Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(245, 135) };
            btnOk.Click += btnOk_Click;
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            txtAddress.Text = Registry.ReadValue("Proxy", "Address", "");
            numPort.Value = Registry.ReadValue("Proxy", "Port", 8080);
            txtUser.Text = Registry.ReadValue("Proxy", "User", "");
            txtPassword.Text = ReadPassword();
        }

        private void AddRow(int row, string text, Control field)
        {
            // Rows sit 28 pixels apart, and each label is 3 pixels lower than its field. For row
            // 2, the label is at y=71 and the field at y=68.
            Controls.Add(new Label { Text = text, Location = new Point(12, 15 + row * 28), AutoSize = true });
            field.Location = new Point(110, 12 + row * 28);
            field.Width = 205;
            Controls.Add(field);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The address is trimmed, so an address of only spaces is stored as "" and
            // LoadProxySettings then leaves the proxy unchanged.
            Registry.WriteValue("Proxy", "Address", txtAddress.Text.Trim());
            Registry.WriteValue("Proxy", "Port", (int)numPort.Value);
            Registry.WriteValue("Proxy", "User", txtUser.Text);
            Registry.WriteValue("Proxy", "Password", Cryptography.EncodeString(txtPassword.Text));
            // Applying the settings here makes them take effect for later requests in the running
            // program.
            LoadProxySettings();
        }

        private static string ReadPassword()
        {
            string password = Registry.ReadValue("Proxy", "Password", "");
            // An empty stored value is returned as "" without being passed to DecodeString.
            return password == "" ? "" : Cryptography.DecodeString(password);
        }

        /// <summary>
        /// Applies the stored proxy to all web requests; without a stored address nothing changes.
        /// </summary>
        public static void LoadProxySettings()
        {
            string address = Registry.ReadValue("Proxy", "Address", "");
            if (address == "")
            {
                return;
            }

            WebProxy proxy = new WebProxy(address, Registry.ReadValue("Proxy", "Port", 8080));
            string user = Registry.ReadValue("Proxy", "User", "");
            // Without a user name, no credentials are set, and any stored password is not used.
            if (user != "")
            {
                proxy.Credentials = new NetworkCredential(user, ReadPassword());
            }
            // DefaultWebProxy applies to the whole process: web requests that do not set their own
            // proxy go through this one.
            WebRequest.DefaultWebProxy = proxy;
        }
    }
}
