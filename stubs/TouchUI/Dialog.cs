// Stand-in for the TouchUI toolkit's Dialog: the base of a full-screen dialog that the hosting
// form paints and feeds with touch and key input.
using System.Drawing;
using System.Windows.Forms;

namespace TouchUI
{
    public abstract class Dialog
    {
        protected Dialog()
        {
            BackColor = Color.White;
        }

        public string Text { get; set; }

        public int ScreenFactor { get; set; }

        public Rectangle Rectangle { get; set; }

        public Color BackColor { get; set; }

        public bool HasScrollControl { get; set; }

        public abstract void Paint(Graphics g);

        public abstract void MouseDown(Point p);

        public abstract void MouseMove(Point p);

        public abstract void MouseUp(Point p);

        public abstract void KeyDown(KeyEventArgs e);

        public abstract void KeyUp(KeyEventArgs e);

        public abstract void Resize(Rectangle r);
    }
}
