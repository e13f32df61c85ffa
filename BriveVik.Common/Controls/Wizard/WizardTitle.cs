/*
 * Paints the title strip that WizardDialog fills through SetContent: an optional background
 * picture at its natural size, a bold caption, a wrapped description indented below it, and an
 * optional image on the right that narrows the room left for text. Setters only store values and
 * call Invalidate, and ResizeRedraw repaints on each resize because the image and the text boxes
 * are computed from Width and Height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
    /// <summary>
    /// Title area of the WizardDialog: DefaultBackgroundImage (unscaled, top left), the page's
    /// caption and description, and the caption image at the right.
    /// </summary>
    public class WizardTitle : Control
    {
        private Image m_DefaultBackgroundImage;
        private string m_Caption = "";
        private string m_Description = "";
        private Image m_Image;

        public WizardTitle()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        public Image DefaultBackgroundImage
        {
            get { return m_DefaultBackgroundImage; }
            set { m_DefaultBackgroundImage = value; Invalidate(); }
        }

        internal void SetContent(string caption, string description, Image image)
        {
            // Nulls become empty strings, so OnPaint never hands null text to DrawText.
            m_Caption = caption ?? "";
            m_Description = description ?? "";
            m_Image = image;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (m_DefaultBackgroundImage != null)
                g.DrawImage(m_DefaultBackgroundImage, 0, 0, m_DefaultBackgroundImage.Width, m_DefaultBackgroundImage.Height);

            int textRight = Width - 10;
            if (m_Image != null)
            {
                // Scaled down to the title height, never up.
                int max = Height - 8;
                // A 64-pixel-high title gives max 56. A 128x64 image gets scale min(1, 56/64,
                // 56/128) = 0.4375, so it is drawn at 56x28, 8 pixels from the right and centred
                // vertically, and the text then stops 16 pixels left of it.
                float scale = System.Math.Min(1f, System.Math.Min((float)max / m_Image.Height, (float)max / m_Image.Width));
                int w = (int)(m_Image.Width * scale), h = (int)(m_Image.Height * scale);
                g.DrawImage(m_Image, Width - w - 8, (Height - h) / 2, w, h);
                textRight = Width - w - 16;
            }

            using (Font captionFont = new Font(Font.FontFamily, Font.Size + 1.5f, FontStyle.Bold))
            {
                TextRenderer.DrawText(g, m_Caption, captionFont, new Rectangle(12, 8, textRight - 12, captionFont.Height + 2), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                int top = 12 + captionFont.Height;
                TextRenderer.DrawText(g, m_Description, Font, new Rectangle(24, top, textRight - 24, Height - top - 2), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.WordBreak);
            }
        }
    }
}
