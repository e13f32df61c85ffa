using BriveVik.Common.Controls.Wizard;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// This is the last wizard page of your client, please make it use this interface

    /// </summary>
    public interface ILastWizardPage
    {
        /// <summary>
        /// Gets or sets the wizard page
        /// </summary>
        WizardPage LastPage
        {
            // Set by the host so the client knows which page ends its wizard.
            get;
            set;
        }
    }
}
