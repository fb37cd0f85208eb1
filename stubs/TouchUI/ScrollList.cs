// Stand-in for the TouchUI toolkit's ScrollList and ScrollListItem: a vertical list of rows that
// scrolls by dragging, selects a row by a tap, and moves its selection with the Up and Down keys.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TouchUI
{
    public abstract class ScrollListItem
    {
        public int ScreenFactor { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// Where the row is painted; set by the list before it paints the row.
        /// </summary>
        public Rectangle Rectangle { get; set; }

        public abstract void Paint(Graphics g);
    }

    /// <summary>
    /// Points given to the mouse methods are relative to the top of the list; Rectangle places the
    /// list on the dialog when it is painted.
    /// </summary>
    public class ScrollList
    {
        private const int TapDistance = 8;

        private int scrollTop;
        private Point downPoint;
        private int lastY;
        private int pressedLine = -1;
        private bool pressed;
        private bool dragging;

        public ScrollList()
        {
            ListItems = new List<ScrollListItem>();
            ScreenFactor = 1;
        }

        public event EventHandler Selected;

        public List<ScrollListItem> ListItems { get; private set; }

        public Rectangle Rectangle { get; set; }

        public int ListItemHeight { get; set; }

        public int ScreenFactor { get; set; }

        public int ScrollHeight { get; set; }

        public Brush HighBrush { get; set; }

        public Brush GrayBrush { get; set; }

        public int SelectedLine { get; set; }

        public void Paint(Graphics g)
        {
            for (int line = 0; line < ListItems.Count; line++)
            {
                var row = new Rectangle(Rectangle.Left, Rectangle.Top + scrollTop + line * ListItemHeight, Rectangle.Width, ListItemHeight);
                if (row.Bottom < Rectangle.Top || row.Top > Rectangle.Bottom)
                {
                    continue;
                }

                ScrollListItem item = ListItems[line];
                if (line == pressedLine && GrayBrush != null)
                {
                    g.FillRectangle(GrayBrush, row);
                }
                else if (item.Selected && HighBrush != null)
                {
                    g.FillRectangle(HighBrush, row);
                }

                item.Rectangle = row;
                item.Paint(g);
            }
        }

        public void MouseDown(Point p)
        {
            downPoint = p;
            lastY = p.Y;
            pressed = true;
            dragging = false;
            pressedLine = LineAt(p);
        }

        public void MouseMove(Point p)
        {
            if (!pressed)
            {
                return;
            }

            if (!dragging && Math.Abs(p.Y - downPoint.Y) > TapDistance * ScreenFactor)
            {
                dragging = true;
                pressedLine = -1;
            }

            if (dragging)
            {
                ScrollTo(scrollTop + p.Y - lastY);
                lastY = p.Y;
            }
        }

        public void MouseUp(Point p)
        {
            int line = pressedLine;
            pressedLine = -1;
            if (!dragging && line >= 0 && line == LineAt(p) && Math.Abs(p.X - downPoint.X) <= TapDistance * ScreenFactor)
            {
                Select(line);
                OnSelected(EventArgs.Empty);
            }

            pressed = false;
            dragging = false;
        }

        public void KeyDown(KeyEventArgs e)
        {
        }

        public void KeyUp(KeyEventArgs e)
        {
            if (ListItems.Count == 0)
            {
                return;
            }

            if (e.KeyCode == Keys.Down)
            {
                Select(Math.Min(SelectedLine + 1, ListItems.Count - 1));
            }
            else if (e.KeyCode == Keys.Up)
            {
                Select(Math.Max(SelectedLine - 1, 0));
            }
            else if (e.KeyCode == Keys.Enter)
            {
                Select(SelectedLine);
                OnSelected(EventArgs.Empty);
            }
        }

        private void OnSelected(EventArgs e)
        {
            if (Selected != null)
            {
                Selected(this, e);
            }
        }

        private int LineAt(Point p)
        {
            if (p.Y < 0 || ListItemHeight <= 0)
            {
                return -1;
            }

            int line = (p.Y - scrollTop) / ListItemHeight;
            return line < ListItems.Count ? line : -1;
        }

        /// <summary>
        /// Makes the line the only selected row and scrolls it into view.
        /// </summary>
        private void Select(int line)
        {
            for (int i = 0; i < ListItems.Count; i++)
            {
                ListItems[i].Selected = i == line;
            }

            SelectedLine = line;

            int top = line * ListItemHeight;
            if (top + scrollTop < 0)
            {
                ScrollTo(-top);
            }
            else if (top + ListItemHeight + scrollTop > Rectangle.Height)
            {
                ScrollTo(Rectangle.Height - top - ListItemHeight);
            }
        }

        /// <summary>
        /// Keeps the list between its first row at the top and its last row at the bottom.
        /// </summary>
        private void ScrollTo(int top)
        {
            scrollTop = Math.Min(0, Math.Max(top, Rectangle.Height - ScrollHeight));
        }
    }
}
