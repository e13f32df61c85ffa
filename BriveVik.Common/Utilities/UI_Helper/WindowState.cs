using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RegistryStore = BriveVik.Common.Registry.Registry;

namespace BriveVik.Common.Utilities.UI_Helper
{
    /// <summary>
    /// Designer component that stores a form's position, size and state in the registry when it
    /// closes and restores them when it loads.
    /// </summary>
    public class WindowState : Component
    {
        private Form m_Control;

        public WindowState(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// The form whose window state is kept.
        /// </summary>
        public Form Control
        {
            get { return m_Control; }
            set
            {
                m_Control = value;
                m_Control.Load += Control_Load;
                m_Control.FormClosing += Control_FormClosing;
            }
        }

        /// <summary>
        /// When false, each program version keeps its own values.
        /// </summary>
        public bool VersionIndependend { get; set; }

        private string Section
        {
            get
            {
                string section = @"WindowState\" + m_Control.Name;
                return VersionIndependend ? section : section + @"\" + Application.ProductVersion;
            }
        }

        private void Control_Load(object sender, EventArgs e)
        {
            int width = RegistryStore.ReadValue(Section, "Width", 0);
            int height = RegistryStore.ReadValue(Section, "Height", 0);
            if (width <= 0 || height <= 0)
                return;

            m_Control.StartPosition = FormStartPosition.Manual;
            m_Control.Bounds = new Rectangle(RegistryStore.ReadValue(Section, "Left", 0), RegistryStore.ReadValue(Section, "Top", 0), width, height);
            if (RegistryStore.ReadValue(Section, "State", (int)FormWindowState.Normal) == (int)FormWindowState.Maximized)
                m_Control.WindowState = FormWindowState.Maximized;
        }

        private void Control_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Minimized windows store their normal bounds.
            Rectangle bounds = m_Control.WindowState == FormWindowState.Normal ? m_Control.Bounds : m_Control.RestoreBounds;
            RegistryStore.WriteValue(Section, "Left", bounds.Left);
            RegistryStore.WriteValue(Section, "Top", bounds.Top);
            RegistryStore.WriteValue(Section, "Width", bounds.Width);
            RegistryStore.WriteValue(Section, "Height", bounds.Height);
            RegistryStore.WriteValue(Section, "State", (int)m_Control.WindowState);
        }
    }
}
