/*
 * Draws the whole button face itself. The text setters and the mouse enter/leave overrides only
 * store state and call Invalidate, so OnPaint alone turns that state into the frame, the arrow,
 * the header in a font 1.6 times the control's font, and the wrapped description.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls
{
    /// <summary>
    /// Vista-style command link: an owner-drawn button with an arrow, a large header line and a
    /// smaller description below it.
    /// </summary>
    public class CommandLink : Button
    {
        private string m_HeaderText = "";
        private string m_DescriptionText = "";
        private bool m_Hover;

        public CommandLink()
        {
            // UserPaint hands the whole face to OnPaint. With AllPaintingInWmPaint and
            // OptimizedDoubleBuffer each repaint is composed off screen, so the frequent hover
            // Invalidate calls do not flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        [DefaultValue("")]
        public string HeaderText
        {
            get { return m_HeaderText; }
            // Null becomes an empty string, and Text mirrors the header so code reading the
            // button's Text sees it.
            set { m_HeaderText = value ?? ""; Text = m_HeaderText; Invalidate(); }
        }

        [DefaultValue("")]
        public string DescriptionText
        {
            get { return m_DescriptionText; }
            set { m_DescriptionText = value ?? ""; Invalidate(); }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            m_Hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            m_Hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(BackColor);
            // One pixel smaller because DrawRectangle outlines one pixel past the given size: a
            // 200x60 control gets a frame from (0,0) to (199,59).
            Rectangle frame = new Rectangle(0, 0, Width - 1, Height - 1);
            if (m_Hover || Focused)
            {
                // Hover gives a stronger tint (red 235) than focus alone (red 248), and hover wins
                // when both hold.
                using (Brush fill = new SolidBrush(Color.FromArgb(m_Hover ? 235 : 248, 244, 252)))
                    g.FillRectangle(fill, frame);
                using (Pen pen = new Pen(Color.FromArgb(170, 200, 235)))
                    g.DrawRectangle(pen, frame);
            }

            // Green arrow in front of the header.
            Color arrowColor = Enabled ? Color.FromArgb(40, 150, 60) : SystemColors.GrayText;
            using (Pen pen = new Pen(arrowColor, 3f))
            using (Brush brush = new SolidBrush(arrowColor))
            {
                // The coordinates are fixed, so the arrow stays beside the first header line
                // whatever the control's size.
                g.DrawLine(pen, 12, 22, 23, 22);
                g.FillPolygon(brush, new[] { new Point(22, 15), new Point(30, 22), new Point(22, 29) });
            }

            Color textColor = Enabled ? Color.FromArgb(21, 28, 85) : SystemColors.GrayText;
            using (Font headerFont = new Font(Font.FontFamily, Font.Size * 1.6f, FontStyle.Regular))
            {
                TextRenderer.DrawText(g, m_HeaderText, headerFont, new Rectangle(40, 10, Width - 50, headerFont.Height + 4), textColor,
                    TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                // The header box ends at 14 plus the header font height, so the description starts
                // 2 pixels lower and fills the rest, less a 6-pixel bottom margin. With a 20-pixel
                // header font it starts at y 36.
                int top = 16 + headerFont.Height;
                TextRenderer.DrawText(g, m_DescriptionText, Font, new Rectangle(40, top, Width - 50, Height - top - 6), textColor,
                    TextFormatFlags.Left | TextFormatFlags.WordBreak);
            }
        }
    }
}
