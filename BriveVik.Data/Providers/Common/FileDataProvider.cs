using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Providers.Common
{
    /// <summary>
    /// Base of the providers reading a file.
    /// </summary>
    public abstract class FileDataProvider : DataProvider, IFileBasedDataProvider
    {
        private string m_Filename;

        public virtual string Filename
        {
            get { return m_Filename; }
            set
            {
                m_Filename = value;
                Reset();
            }
        }

        public override bool CanRetrieveData
        {
            get { return !string.IsNullOrEmpty(Filename) && base.CanRetrieveData; }
        }

        /// <summary>
        /// Filter of the open file dialog on the source page.
        /// </summary>
        protected internal abstract string FileFilter { get; }

        protected override WizardPage CreateSourcePage()
        {
            return new FileSourcePage(this);
        }
    }
}
