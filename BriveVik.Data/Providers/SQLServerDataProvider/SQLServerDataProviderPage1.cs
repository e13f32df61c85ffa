/*
 * Edits the SQL Server provider's connection parts directly. The fields are loaded from the
 * provider when the page activates, and any watched edit checks the page again. On Next the values
 * are written back, the provider is reset, and one test connection decides whether the wizard may
 * continue. A failed test shows the error and cancels Next, but the new values stay on the
 * provider.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Providers.SQLServerDataProvider
{
    /// <summary>
    /// Connection page for SQL Server (server, database, login); Next only when it connects. The
    /// SQLServerDataWriter shows it for its connection too.
    /// </summary>
    public class SQLServerDataProviderPage1 : WizardPage
    {
        private readonly SQLServerDataProvider m_Provider;
        private readonly TextBox txtServer = new TextBox();
        private readonly TextBox txtDatabase = new TextBox();
        private readonly CheckBox chkWindowsAuthentication = new CheckBox();
        private readonly TextBox txtUser = new TextBox();
        private readonly TextBox txtPassword = new TextBox();

        public SQLServerDataProviderPage1(SQLServerDataProvider provider)
        {
            m_Provider = provider;
            Name = "SQLServerDataProviderPage1";
            Caption = "Verbindung zum SQL Server";
            Description = "Bitte geben Sie den Server, die Datenbank und die Anmeldung an.";
            Size = new Size(438, 212);

            chkWindowsAuthentication.Text = "Windows-Authentifizierung";
            // The check box sits in the gap between the database row at 50 and the user row at
            // 110.
            chkWindowsAuthentication.SetBounds(120, 80, 250, 21);
            txtPassword.UseSystemPasswordChar = true;
            AddRow("Server", txtServer, 20);
            AddRow("Datenbank", txtDatabase, 50);
            AddRow("Benutzer", txtUser, 110);
            AddRow("Kennwort", txtPassword, 140);
            Controls.Add(chkWindowsAuthentication);

            // The password is not watched, because it never affects whether Next is allowed.
            foreach (Control control in new Control[] { txtServer, txtDatabase, txtUser })
            {
                control.TextChanged += Input_Changed;
            }
            chkWindowsAuthentication.CheckedChanged += Input_Changed;
            PageActivating += SQLServerDataProviderPage1_PageActivating;
            ValidatingPage += SQLServerDataProviderPage1_ValidatingPage;
            NextPressed += SQLServerDataProviderPage1_NextPressed;
        }

        private void AddRow(string text, TextBox textBox, int top)
        {
            Controls.Add(new Label { Text = text, AutoSize = true, Location = new Point(19, top + 3) });
            textBox.SetBounds(120, top, 299, 21);
            textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(textBox);
        }

        private void SQLServerDataProviderPage1_PageActivating(object sender, EventArgs e)
        {
            txtServer.Text = m_Provider.ServerName;
            txtDatabase.Text = m_Provider.DatabaseName;
            chkWindowsAuthentication.Checked = m_Provider.UseWindowsAuthentication;
            txtUser.Text = m_Provider.UserName;
            txtPassword.Text = m_Provider.UserPassword;
            ValidatePage(true);
        }

        private void Input_Changed(object sender, EventArgs e)
        {
            ValidatePage(true);
        }

        private void SQLServerDataProviderPage1_ValidatingPage(object sender, CancelEventArgs e)
        {
            // With Windows authentication the login fields are disabled, since the connection
            // string leaves them out then.
            txtUser.Enabled = txtPassword.Enabled = !chkWindowsAuthentication.Checked;
            // Example: server "srv", database "db", Windows authentication off and an empty user
            // keep Next disabled. An empty password is allowed.
            CanNext = txtServer.Text.Trim().Length > 0 && txtDatabase.Text.Trim().Length > 0
                && (chkWindowsAuthentication.Checked || txtUser.Text.Trim().Length > 0);
        }

        private void SQLServerDataProviderPage1_NextPressed(object sender, CancelEventArgs e)
        {
            m_Provider.ServerName = txtServer.Text.Trim();
            m_Provider.DatabaseName = txtDatabase.Text.Trim();
            m_Provider.UseWindowsAuthentication = chkWindowsAuthentication.Checked;
            m_Provider.UserName = txtUser.Text.Trim();
            // The password is not trimmed, so leading or trailing spaces stay part of it.
            m_Provider.UserPassword = txtPassword.Text;
            // Unlike an assignment to ConnectionString, the individual setters do not reset the
            // provider, so the reset is done here.
            m_Provider.Reset();
            try
            {
                // TestConnection opens and closes one connection built from the values just set.
                m_Provider.TestConnection();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this, ex, "Die Verbindung zum SQL Server konnte nicht hergestellt werden:\n" + ex.Message);
                // Cancelling Next keeps the page open so the user can correct the entries.
                e.Cancel = true;
            }
        }
    }
}
