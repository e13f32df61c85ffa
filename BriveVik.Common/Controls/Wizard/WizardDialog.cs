using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
    [Flags]
    internal enum WizardButtons
    {
        Back = 1,
        Next = 2,
        Finish = 4,
        Cancel = 8,
        All = Back | Next | Finish | Cancel
    }

    /// <summary>
    /// The page list of a WizardDialog: a List whose Add/Insert also set the page's ParentWizard.
    /// </summary>
    public class WizardPageCollection : List<WizardPage>
    {
        private readonly WizardDialog m_Owner;

        internal WizardPageCollection(WizardDialog owner)
        {
            m_Owner = owner;
        }

        public new void Add(WizardPage page)
        {
            page.ParentWizard = m_Owner;
            base.Add(page);
        }

        public new void Insert(int index, WizardPage page)
        {
            page.ParentWizard = m_Owner;
            base.Insert(index, page);
        }
    }

    /// <summary>
    /// Host form of a wizard: a title panel at the top, the current page in the middle and the
    /// navigation buttons in a flow panel at the bottom. Pages are shown in the order of Pages.
    /// </summary>
    public class WizardDialog : Form
    {
        private readonly WizardPageCollection m_Pages;
        private readonly Panel m_PanelTitle;
        private readonly WizardTitle m_WizardTitle;
        private readonly Panel m_PanelContent;
        private readonly FlowLayoutPanel m_PanelBottom;
        private readonly Button btnBack;
        private readonly Button btnNext;
        protected Button btnFinish;
        protected Button btnCancel;
        private WizardPage m_CurrentPage;
        private Image m_CaptionImage;
        private bool m_ApplyPageImage = true;

        public event EventHandler Cancel;
        public event CancelEventHandler Finish;
        /// <summary>
        /// Raised after the left page's own PageDeactivating; the sender is that page.
        /// </summary>
        public event EventHandler PageDeactivating;

        public WizardDialog()
        {
            m_Pages = new WizardPageCollection(this);
            SuspendLayout();
            KeyPreview = true;

            m_WizardTitle = new WizardTitle { Dock = DockStyle.Fill };
            m_PanelTitle = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = Color.White };
            m_PanelTitle.Controls.Add(m_WizardTitle);

            m_PanelContent = new Panel { Dock = DockStyle.Fill };

            btnBack = CreateButton("btnBack", "< &Zurück", (s, e) => GoBack());
            btnNext = CreateButton("btnNext", "&Weiter >", (s, e) => GoNext());
            btnFinish = CreateButton("btnFinish", "&Fertig stellen", btnFinish_Click);
            btnCancel = CreateButton("btnCancel", "Abbrechen", btnCancel_Click);

            // Right to left: the wizard buttons sit at the right edge (Back, Next, Finish, Cancel
            // read from left to right); buttons added later by a derived form line up left of them.
            m_PanelBottom = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 38,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Padding = new Padding(4, 6, 4, 0)
            };
            m_PanelBottom.Controls.AddRange(new Control[] { btnCancel, btnFinish, btnNext, btnBack });

            // Docking is laid out from the last added control to the first.
            Controls.Add(m_PanelContent);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 1, BackColor = SystemColors.ControlDark });
            Controls.Add(m_PanelTitle);
            Controls.Add(new Label { Dock = DockStyle.Bottom, Height = 1, BackColor = SystemColors.ControlDark });
            Controls.Add(m_PanelBottom);
            ResumeLayout(false);
        }

        private static Button CreateButton(string name, string text, EventHandler click)
        {
            Button button = new Button { Name = name, Text = text, Size = new Size(80, 23), UseVisualStyleBackColor = true };
            button.Click += click;
            return button;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardPageCollection Pages
        {
            get { return m_Pages; }
        }

        /// <summary>
        /// The page the next GoNext() moves to instead of the following one; cleared when used.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardPage NextPage { get; set; }

        public Panel PanelTitle
        {
            get { return m_PanelTitle; }
        }

        public FlowLayoutPanel PanelBottom
        {
            get { return m_PanelBottom; }
        }

        public WizardTitle WizardTitle
        {
            get { return m_WizardTitle; }
        }

        public Button NextButton
        {
            get { return btnNext; }
        }

        public Button BackButton
        {
            get { return btnBack; }
        }

        public Button FinishButton
        {
            get { return btnFinish; }
        }

        /// <summary>
        /// Image shown at the right of the title (unless ApplyPageImage and the page has its own).
        /// </summary>
        public Image CaptionImage
        {
            get { return m_CaptionImage; }
            set { m_CaptionImage = value; UpdateTitle(m_CurrentPage); }
        }

        /// <summary>
        /// When true, a page's own CaptionImage replaces the dialog's CaptionImage in the title.
        /// </summary>
        [DefaultValue(true)]
        public bool ApplyPageImage
        {
            get { return m_ApplyPageImage; }
            set { m_ApplyPageImage = value; UpdateTitle(m_CurrentPage); }
        }

        /// <summary>
        /// Window title text.
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public int GetPageIndex(WizardPage page)
        {
            return m_Pages.IndexOf(page);
        }

        public WizardPage GetPage(int index)
        {
            return index >= 0 && index < m_Pages.Count ? m_Pages[index] : null;
        }

        /// <summary>
        /// Raises NextPressed on the current page; unless cancelled, moves to NextPage (when set)
        /// or else to the page after the current one.
        /// </summary>
        public void GoNext()
        {
            WizardPage page = m_CurrentPage;
            if (page == null || !page.OnNextPressed() || page != m_CurrentPage)
                return;

            WizardPage target = NextPage ?? GetPage(m_Pages.IndexOf(page) + 1);
            if (target != null)
                SwitchTo(target, true);
        }

        /// <summary>
        /// Raises BackPressed on the current page; unless cancelled, moves to the page before it.
        /// </summary>
        public void GoBack()
        {
            WizardPage page = m_CurrentPage;
            if (page == null || !page.OnBackPressed() || page != m_CurrentPage)
                return;

            // Taken before the page is deactivated: a page may remove itself from Pages then.
            WizardPage target = GetPage(m_Pages.IndexOf(page) - 1);
            if (target != null)
                SwitchTo(target, false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_CurrentPage == null && m_Pages.Count > 0)
                SwitchTo(m_Pages[0], false);
        }

        private void SwitchTo(WizardPage target, bool clearNextPage)
        {
            WizardPage left = m_CurrentPage;
            if (left != null)
            {
                left.OnPageDeactivating();
                PageDeactivating?.Invoke(left, EventArgs.Empty);
            }
            // Cleared only after the left page saw it (Page04 checks NextPage when deactivated).
            if (clearNextPage)
                NextPage = null;

            // Also for pages put into Pages through a plain List<WizardPage> reference.
            target.ParentWizard = this;
            m_CurrentPage = target;

            if (target.Dock != DockStyle.Fill)
            {
                // A page is shown at least at its designed size: the dialog grows when it needs more room.
                Size more = target.Size - m_PanelContent.ClientSize;
                if (more.Width > 0 || more.Height > 0)
                    ClientSize += new Size(Math.Max(0, more.Width), Math.Max(0, more.Height));
            }

            m_PanelContent.SuspendLayout();
            m_PanelContent.Controls.Clear();
            target.Dock = DockStyle.Fill;
            m_PanelContent.Controls.Add(target);
            m_PanelContent.ResumeLayout(true);

            // Buttons and title first, so whatever the page sets while activating wins.
            UpdateTitle(target);
            UpdateButtons(target, WizardButtons.All);
            // A handler may move on to another page from here (e.g. GoNext while activating).
            target.OnPageActivating();
        }

        internal void UpdateTitle(WizardPage page)
        {
            if (page == null || page != m_CurrentPage)
                return;
            Image image = m_ApplyPageImage && page.CaptionImage != null ? page.CaptionImage : m_CaptionImage;
            m_WizardTitle.SetContent(page.Caption, page.Description, image);
        }

        internal void UpdateButtons(WizardPage page, WizardButtons buttons)
        {
            if (page == null || page != m_CurrentPage)
                return;
            int index = m_Pages.IndexOf(page);
            if ((buttons & WizardButtons.Back) != 0)
                btnBack.Enabled = page.CanBack && index > 0;
            if ((buttons & WizardButtons.Next) != 0)
            {
                btnNext.Enabled = page.CanNext && (NextPage != null || (index >= 0 && index < m_Pages.Count - 1));
                btnNext.Visible = page.ShowNext;
            }
            if ((buttons & WizardButtons.Finish) != 0)
            {
                btnFinish.Enabled = page.CanFinish;
                btnFinish.Visible = page.ShowFinish;
            }
            if ((buttons & WizardButtons.Cancel) != 0)
                btnCancel.Visible = page.ShowCancel;
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            // The page's answer is passed on: Finish handlers see a cancel the page requested.
            CancelEventArgs args = new CancelEventArgs();
            // A page may end the application itself (Application.Exit): the dialog is then closed
            // already, or its closing was refused, and is not asked for a second time.
            bool closingRefused = false;
            FormClosingEventHandler closing = (s, ce) => closingRefused = ce.Cancel;
            FormClosing += closing;
            m_CurrentPage?.OnFinishPressed(args);
            Finish?.Invoke(this, args);
            FormClosing -= closing;
            if (!args.Cancel && !IsDisposed && !closingRefused)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (m_CurrentPage != null && !m_CurrentPage.Cancel())
                return;
            Cancel?.Invoke(this, EventArgs.Empty);
            Close();
        }
    }
}
