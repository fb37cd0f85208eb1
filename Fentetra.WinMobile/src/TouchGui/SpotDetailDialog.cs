/*
 * Shows one spot as a dialog: a title built from country, spot name and a cached marker, and under
 * it a SpotDetailScrollPanel that holds the map and details. On touch devices a header strip is
 * drawn over the top. Every pointer coordinate is shifted up by the header's height before it is
 * passed on, so the panel works in its own coordinates. Keys are passed through unchanged.
 */
using System.Drawing;
using System.Windows.Forms;
using TouchUI;
using Fentetra.Domain;

namespace Fentetra.WinMobile.TouchGui
{
    public class SpotDetailDialog : Dialog
    {
        private ScrollPanel detailScrollPanel;
        private readonly int headerHeight;
        public readonly Spot Spot;

        public SpotDetailDialog(int screenFactor, Rectangle r, int itemNumber, Spot spot, double spotCacheDays)
        {
            Spot = spot;
            string sCached = spot.FromCache ? " (Cached)" : string.Empty;
            Text = string.Format("{0} : {1} {2}", Spot.country, Spot.spotname, sCached);
            if (Common.Instance.TouchDevice)
            {
                // Example: a screenFactor of 2 gives a 48-pixel header. On non-touch devices it
                // stays 0, so no strip is drawn and no offset is applied.
                headerHeight = 24 * screenFactor;
            }
            ScreenFactor = screenFactor;
            Rectangle = r;
            detailScrollPanel = new SpotDetailScrollPanel(itemNumber, ScreenFactor, new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight), spot, spotCacheDays);
            HasScrollControl = true;
        }

        public override void Paint(Graphics g)
        {
            g.Clear(BackColor);
            // The panel is painted first and the header afterwards, so content scrolled under the
            // header is covered by it.
            detailScrollPanel.Paint(g);
            if (headerHeight > 0)
            {
                g.FillRectangle(Common.Instance.BackBrush, 0, 0, Rectangle.Width, headerHeight);
                g.DrawString(Text, Common.Instance.Font, Common.Instance.HighBrush, 8 * ScreenFactor, 5 * ScreenFactor);
                g.DrawLine(Common.Instance.Pen, 0, headerHeight - 1, Rectangle.Width, headerHeight - 1);
            }
        }

        public override void MouseDown(Point p)
        {
            detailScrollPanel.MouseDown(new Point(p.X, p.Y - headerHeight));
        }

        public override void MouseMove(Point p)
        {
            detailScrollPanel.MouseMove(new Point(p.X, p.Y - headerHeight));
        }

        public override void MouseUp(Point p)
        {
            detailScrollPanel.MouseUp(new Point(p.X, p.Y - headerHeight));
        }

        public override void KeyDown(KeyEventArgs e)
        {
            detailScrollPanel.KeyDown(e);
        }

        public override void KeyUp(KeyEventArgs e)
        {
            detailScrollPanel.KeyUp(e);
        }

        public override void Resize(Rectangle r)
        {
            Rectangle = r;
            // Keeps the panel below the header; a 240x320 rectangle with a 24-pixel header gives
            // the panel (0, 24, 240, 296).
            detailScrollPanel.Rectangle = new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight);
        }

        ~SpotDetailDialog()
        {
            detailScrollPanel = null;
        }

    }
}
