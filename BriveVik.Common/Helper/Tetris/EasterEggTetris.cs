/*
 * Runs a falling-blocks game in its own form. A timer calls Step, which lowers the active piece
 * one row or, when it cannot move, writes it into m_Board, clears full rows and spawns the next
 * piece. Keys call the same Move, Rotate and Step methods. Every change is first checked by Fits
 * against the board edges and the locked cells. A spawn that does not fit ends the game and offers
 * a restart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Helper.Tetris
{
    /// <summary>
    /// A small Tetris (the program's easter egg): 10x20 board, seven tetrominoes, arrows move,
    /// Up rotates, Down drops one row, Space drops the piece; full lines score; Enter restarts after game over.
    /// </summary>
    public class EasterEggTetris : Form
    {
        private const int Columns = 10, Rows = 20, CellSize = 24;

        // Cells of each piece in a 4x4 box, as (x, y) pairs.
        private static readonly int[][] Shapes =
        {
            new[] { 0, 1, 1, 1, 2, 1, 3, 1 }, // I
            new[] { 1, 0, 2, 0, 1, 1, 2, 1 }, // O
            new[] { 1, 0, 0, 1, 1, 1, 2, 1 }, // T
            new[] { 1, 0, 2, 0, 0, 1, 1, 1 }, // S
            new[] { 0, 0, 1, 0, 1, 1, 2, 1 }, // Z
            new[] { 0, 0, 0, 1, 1, 1, 2, 1 }, // J
            new[] { 2, 0, 0, 1, 1, 1, 2, 1 }  // L
        };

        private static readonly Color[] Colors =
        {
            Color.Cyan, Color.Gold, Color.MediumPurple, Color.LimeGreen, Color.Red, Color.RoyalBlue, Color.Orange
        };

        /// <summary>
        /// Indexed [x, y] with y 0 at the top. Storing type + 1 keeps 0 for empty, so painting uses
        /// Colors[value - 1].
        /// </summary>
        private readonly int[,] m_Board = new int[Columns, Rows]; // 0 = empty, else piece type + 1
        private readonly Random m_Random = new Random();
        private readonly Timer m_Timer = new Timer();
        private readonly BoardPanel m_Panel = new BoardPanel();
        private readonly Label m_ScoreLabel = new Label();
        /// <summary>
        /// Absolute board cells of the falling piece, four points; m_PieceType indexes Shapes and
        /// Colors.
        /// </summary>
        private Point[] m_Piece;
        private int m_PieceType;
        private int m_Score, m_Lines;
        private bool m_GameOver;

        /// <summary>
        /// Double-buffered drawing surface.
        /// </summary>
        private class BoardPanel : Panel
        {
            public BoardPanel()
            {
                DoubleBuffered = true;
            }
        }

        public EasterEggTetris()
        {
            Text = "Tetris";
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(Columns * CellSize + 20, Rows * CellSize + 50);

            m_ScoreLabel.SetBounds(10, 8, Columns * CellSize, 24);
            m_Panel.SetBounds(10, 40, Columns * CellSize, Rows * CellSize);
            m_Panel.BackColor = Color.Black;
            m_Panel.Paint += Panel_Paint;
            Controls.Add(m_ScoreLabel);
            Controls.Add(m_Panel);

            m_Timer.Tick += (s, e) => Step();
            // The timer is a component, not one of the Controls, so it is disposed here when the
            // form closes.
            FormClosed += (s, e) => m_Timer.Dispose();
            NewGame();
        }

        private void NewGame()
        {
            Array.Clear(m_Board, 0, m_Board.Length);
            m_Score = m_Lines = 0;
            m_GameOver = false;
            m_Timer.Interval = 500;
            SpawnPiece();
            UpdateScore();
            m_Timer.Start();
        }

        private void SpawnPiece()
        {
            m_PieceType = m_Random.Next(Shapes.Length);
            int[] shape = Shapes[m_PieceType];
            m_Piece = new Point[4];
            for (int i = 0; i < 4; i++)
                m_Piece[i] = new Point(shape[2 * i] + 3, shape[2 * i + 1]);
            if (!Fits(m_Piece))
                GameOver();
        }

        private bool Fits(Point[] cells)
        {
            foreach (Point p in cells)
                if (p.X < 0 || p.X >= Columns || p.Y < 0 || p.Y >= Rows || m_Board[p.X, p.Y] != 0)
                    return false;
            return true;
        }

        private bool Move(int dx, int dy)
        {
            Point[] moved = Array.ConvertAll(m_Piece, p => new Point(p.X + dx, p.Y + dy));
            if (!Fits(moved))
                return false;
            m_Piece = moved;
            m_Panel.Invalidate();
            return true;
        }

        private void Rotate()
        {
            if (m_PieceType == 1)
                return; // O
            // Clockwise around the piece's third cell.
            Point c = m_Piece[2];
            // With y pointing down, each cell's offset (dx, dy) from the pivot becomes (-dy, dx).
            // The T spawns as (4,0),(3,1),(4,1),(5,1) with pivot (4,1). The top cell (4,0) maps to
            // (5,1) and the left cell (3,1) to (4,0), so the point turns from up to right. A
            // rotation that leaves the board or overlaps is dropped.
            Point[] rotated = Array.ConvertAll(m_Piece, p => new Point(c.X - (p.Y - c.Y), c.Y + (p.X - c.X)));
            if (Fits(rotated))
            {
                m_Piece = rotated;
                m_Panel.Invalidate();
            }
        }

        /// <summary>
        /// Gravity: one row down, or lock the piece, clear lines and bring the next one.
        /// </summary>
        private void Step()
        {
            if (m_GameOver || Move(0, 1))
                return;

            // The piece could not move down, so its cells join the board before the rows are
            // checked.
            foreach (Point p in m_Piece)
                m_Board[p.X, p.Y] = m_PieceType + 1;
            ClearLines();
            SpawnPiece();
            m_Panel.Invalidate();
        }

        private void ClearLines()
        {
            int cleared = 0;
            for (int y = Rows - 1; y >= 0; y--)
            {
                bool full = true;
                for (int x = 0; x < Columns && full; x++)
                    full = m_Board[x, y] != 0;
                if (!full)
                    continue;

                for (int row = y; row > 0; row--)
                    for (int x = 0; x < Columns; x++)
                        m_Board[x, row] = m_Board[x, row - 1];
                for (int x = 0; x < Columns; x++)
                    m_Board[x, 0] = 0;
                cleared++;
                // The rows above were shifted into y, so this cancels the loop's y-- and the same
                // row is tested again. Full rows at 18 and 19 are thus both caught.
                y++; // check the row that moved down into y
            }
            if (cleared == 0)
                return;

            m_Lines += cleared;
            // cleared is 1 to 4: no full row survives an earlier lock, and a piece covers at most
            // four rows.
            m_Score += new[] { 0, 100, 300, 500, 800 }[cleared];
            // The game speeds up by 40 ms for every ten lines. 25 lines give 500 - 2*40 = 420 ms,
            // and from 100 lines on the interval stays at 100 ms.
            m_Timer.Interval = Math.Max(100, 500 - (m_Lines / 10) * 40);
            UpdateScore();
        }

        private void UpdateScore()
        {
            m_ScoreLabel.Text = "Punkte: " + m_Score + "    Reihen: " + m_Lines;
        }

        private void GameOver()
        {
            m_GameOver = true;
            m_Timer.Stop();
            m_Panel.Invalidate();
            // The timer is already stopped, so no Step runs while this modal box is open.
            // Answering No leaves the board shown until Enter is pressed.
            if (MessageBox.Show(this, "Spiel vorbei! Punkte: " + m_Score + "\nNeues Spiel starten?\n(Später jederzeit mit der Eingabetaste.)", "Tetris",
                MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                NewGame();
        }

        // Keys are taken here, before the form would use the arrows to move the focus.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // After game over only Enter is handled here; other keys go to the form's normal
            // processing.
            if (m_GameOver)
            {
                if (keyData != Keys.Enter)
                    return base.ProcessCmdKey(ref msg, keyData);
                NewGame();
                return true;
            }
            switch (keyData)
            {
                case Keys.Left: Move(-1, 0); break;
                case Keys.Right: Move(1, 0); break;
                case Keys.Down: Step(); break;
                case Keys.Up: Rotate(); break;
                case Keys.Space:
                    // Hard drop: the piece falls until Move fails, then Step finds no room and
                    // locks it at once.
                    while (Move(0, 1)) { }
                    Step();
                    break;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
            return true;
        }

        private void Panel_Paint(object sender, PaintEventArgs e)
        {
            for (int x = 0; x < Columns; x++)
                for (int y = 0; y < Rows; y++)
                    if (m_Board[x, y] != 0)
                        DrawCell(e.Graphics, x, y, Colors[m_Board[x, y] - 1]);
            // Skipped after game over, because the last spawned piece overlaps locked cells.
            if (!m_GameOver)
                foreach (Point p in m_Piece)
                    DrawCell(e.Graphics, p.X, p.Y, Colors[m_PieceType]);
        }

        private static void DrawCell(Graphics g, int x, int y, Color color)
        {
            using (Brush brush = new SolidBrush(color))
                g.FillRectangle(brush, x * CellSize + 1, y * CellSize + 1, CellSize - 2, CellSize - 2);
        }
    }
}
