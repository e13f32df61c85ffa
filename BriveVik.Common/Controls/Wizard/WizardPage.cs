using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
    /// <summary>
    /// One step of a WizardDialog. The dialog sets ParentWizard, docks the page into its content
    /// area and raises the events below; the page steers the dialog's buttons via Can*/Show*.
    /// </summary>
    public class WizardPage : UserControl
    {
        private string m_Caption = "";
        private string m_Description = "";
        private Image m_CaptionImage;
        private bool m_CanNext = true;
        private bool m_CanBack = true;
        private bool m_CanFinish;
        private bool m_ShowFinish = true;
        private bool m_ShowCancel = true;
        private bool m_ShowNext = true;

        public event EventHandler PageActivating;
        public event EventHandler PageDeactivating;
        public event CancelEventHandler NextPressed;
        public event CancelEventHandler BackPressed;
        public event CancelEventHandler FinishPressed;
        public event CancelEventHandler CancelPressed;
        public event CancelEventHandler ValidatingPage;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardDialog ParentWizard { get; internal set; }

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; ParentWizard?.UpdateTitle(this); }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; ParentWizard?.UpdateTitle(this); }
        }

        public Image CaptionImage
        {
            get { return m_CaptionImage; }
            set { m_CaptionImage = value; ParentWizard?.UpdateTitle(this); }
        }

        // Each setter refreshes only its own button, so a state the page set directly on another
        // dialog button (e.g. FinishButton.Enabled) is kept.
        [DefaultValue(true)]
        public bool CanNext
        {
            get { return m_CanNext; }
            set { m_CanNext = value; ParentWizard?.UpdateButtons(this, WizardButtons.Next); }
        }

        [DefaultValue(true)]
        public bool CanBack
        {
            get { return m_CanBack; }
            set { m_CanBack = value; ParentWizard?.UpdateButtons(this, WizardButtons.Back); }
        }

        [DefaultValue(false)]
        public bool CanFinish
        {
            get { return m_CanFinish; }
            set { m_CanFinish = value; ParentWizard?.UpdateButtons(this, WizardButtons.Finish); }
        }

        /// <summary>
        /// The page has changes that can be applied (kept for the designer; the dialog has no apply button).
        /// </summary>
        [DefaultValue(false)]
        public bool CanApply { get; set; }

        [DefaultValue(true)]
        public bool ShowFinish
        {
            get { return m_ShowFinish; }
            set { m_ShowFinish = value; ParentWizard?.UpdateButtons(this, WizardButtons.Finish); }
        }

        [DefaultValue(true)]
        public bool ShowCancel
        {
            get { return m_ShowCancel; }
            set { m_ShowCancel = value; ParentWizard?.UpdateButtons(this, WizardButtons.Cancel); }
        }

        [DefaultValue(true)]
        public bool ShowNext
        {
            get { return m_ShowNext; }
            set { m_ShowNext = value; ParentWizard?.UpdateButtons(this, WizardButtons.Next); }
        }

        /// <summary>
        /// Lets the page's ValidatingPage handlers set CanNext/CanFinish, then refreshes the
        /// dialog's buttons when updateButtons is true.
        /// </summary>
        public void ValidatePage(bool updateButtons)
        {
            ValidatingPage?.Invoke(this, new CancelEventArgs());
            if (updateButtons)
                ParentWizard?.UpdateButtons(this, WizardButtons.All);
        }

        /// <summary>
        /// What the Cancel button does for this page: raises CancelPressed. Returns false when a
        /// handler refused the cancel.
        /// </summary>
        public bool Cancel()
        {
            return Raise(CancelPressed, new CancelEventArgs());
        }

        internal void OnPageActivating()
        {
            PageActivating?.Invoke(this, EventArgs.Empty);
        }

        internal void OnPageDeactivating()
        {
            PageDeactivating?.Invoke(this, EventArgs.Empty);
        }

        internal bool OnNextPressed()
        {
            return Raise(NextPressed, new CancelEventArgs());
        }

        internal bool OnBackPressed()
        {
            return Raise(BackPressed, new CancelEventArgs());
        }

        internal void OnFinishPressed(CancelEventArgs e)
        {
            FinishPressed?.Invoke(this, e);
        }

        private bool Raise(CancelEventHandler handler, CancelEventArgs e)
        {
            handler?.Invoke(this, e);
            return !e.Cancel;
        }
    }
}
