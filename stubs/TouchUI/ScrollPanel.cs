// Stand-in for the TouchUI toolkit's ScrollPanel: a panel taller than its rectangle that scrolls
// by vertical drags and reports horizontal swipes to the subclass that draws its content.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TouchUI
{
    public class ScrollPanel
    {
        private Point downPoint;
        private int lastY;
        private bool pressed;

        public ScrollPanel()
        {
            ScreenFactor = 1;
        }

        public Rectangle Rectangle { get; set; }

        public int ScreenFactor { get; set; }

        public int ScrollHeight { get; set; }

        /// <summary>
        /// 0 or less: how far the content is scrolled up.
        /// </summary>
        public int ScrollTop { get; set; }

        /// <summary>
        /// Set by MouseUp: positive when the finger moved left past the swipe distance, negative
        /// when it moved right, otherwise 0.
        /// </summary>
        public int HorizontalGesture { get; set; }

        public virtual void Paint(Graphics g)
        {
            using (var brush = new SolidBrush(Color.White))
            {
                g.FillRectangle(brush, Rectangle);
            }
        }

        public virtual void MouseDown(Point p)
        {
            downPoint = p;
            lastY = p.Y;
            pressed = true;
            HorizontalGesture = 0;
        }

        public virtual void MouseMove(Point p)
        {
            if (!pressed)
            {
                return;
            }

            ScrollTop += p.Y - lastY;
            lastY = p.Y;
            // The same limits as the Up and Down keys of the panels.
            ScrollTop = Math.Min(0, Math.Max(ScrollTop, Rectangle.Height - Rectangle.Top - ScrollHeight));
        }

        public virtual void MouseUp(Point p)
        {
            int dx = p.X - downPoint.X;
            HorizontalGesture = 0;
            if (pressed && Math.Abs(dx) > Rectangle.Width / 6 && Math.Abs(dx) > Math.Abs(p.Y - downPoint.Y))
            {
                HorizontalGesture = dx < 0 ? 1 : -1;
            }

            pressed = false;
        }

        public virtual void KeyDown(KeyEventArgs e)
        {
        }

        public virtual void KeyUp(KeyEventArgs e)
        {
        }
    }
}
