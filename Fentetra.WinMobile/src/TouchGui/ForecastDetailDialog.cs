/*
 * A dialog showing one spot forecast: a scroll panel with the detail image sits below an optional
 * header. On touch devices the header is 24 px times the screen factor and shows the country, the
 * spot name and a cached marker; on other devices the header height stays 0. Mouse points are
 * shifted up by the header height before they reach the panel. Keys are passed on unchanged, and a
 * resize keeps the panel below the header.
 */
using System.Drawing;
using System.Windows.Forms;
using TouchUI;
using Fentetra.Domain;

namespace Fentetra.WinMobile.TouchGui
{
    public class ForecastDetailDialog : Dialog
    {
        ScrollPanel detailScrollPanel = null;
        private readonly int headerHeight = 0;
        public readonly SpotForecast SpotForecast;

        #region Constructors

        public ForecastDetailDialog(int screenFactor, Rectangle r, int itemNumber, SpotForecast item)
        {
            this.SpotForecast = item;
            string cachedText = item.FromCache ? " (Cached)" : string.Empty;
            // For example, a forecast from the cache is titled "X : Y (Cached)".
            this.Text = item.Spot.country + " : " + item.Spot.spotname + cachedText;

            if (Common.Instance.TouchDevice)
            {
                // 24 px at factor 1, 48 px at factor 2.
                this.headerHeight = 24 * screenFactor;
            }
            this.ScreenFactor = screenFactor;
            this.Rectangle = r;

            // The panel starts at the header's bottom edge and takes the rest of the height.
            this.detailScrollPanel =
                new ForecastDetailScrollPanelImage(this.ScreenFactor, new Rectangle(0, this.headerHeight, r.Width, r.Height - this.headerHeight), item);
            this.HasScrollControl = true;
        }

        #endregion

        public override void Paint(Graphics g)
        {
            // The header is painted after the panel, so it stays on top of anything the panel
            // draws in that strip.
            g.Clear(this.BackColor);
            this.detailScrollPanel.Paint(g);
            if (headerHeight > 0)
            {
                g.FillRectangle(Common.Instance.BackBrush, 0, 0, this.Rectangle.Width, this.headerHeight);
                g.DrawString(this.Text, Common.Instance.Font, Common.Instance.HighBrush, 8 * this.ScreenFactor, 5 * this.ScreenFactor);
                g.DrawLine(Common.Instance.Pen, 0, this.headerHeight - 1, this.Rectangle.Width, this.headerHeight - 1);
            }
        }

        public override void MouseDown(Point p)
        {
            // This converts a point to panel coordinates: at factor 2 on a touch device, a tap at
            // Y=100 reaches the panel at Y=52.
            this.detailScrollPanel.MouseDown(new Point(p.X, p.Y - this.headerHeight));
        }

        public override void MouseMove(Point p)
        {
            this.detailScrollPanel.MouseMove(new Point(p.X, p.Y - this.headerHeight));
        }

        public override void MouseUp(Point p)
        {
            this.detailScrollPanel.MouseUp(new Point(p.X, p.Y - this.headerHeight));
        }

        public override void KeyDown(KeyEventArgs e)
        {
            this.detailScrollPanel.KeyDown(e);
        }

        public override void KeyUp(KeyEventArgs e)
        {
            this.detailScrollPanel.KeyUp(e);
        }

        public override void Resize(Rectangle r)
        {
            this.Rectangle = r;
            // The panel is rebuilt below the same header height, which does not change after
            // construction.
            this.detailScrollPanel.Rectangle = new Rectangle(0, this.headerHeight , r.Width, r.Height - this.headerHeight);
        }

        #region Destructor

        /// <summary>
        /// The finalizer only drops the reference to the panel.
        /// </summary>
        ~ForecastDetailDialog()
        {
            this.detailScrollPanel = null;
        }

        #endregion
    }
}
