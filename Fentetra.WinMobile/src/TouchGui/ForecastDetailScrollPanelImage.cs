using System.Drawing;
using System.Windows.Forms;
using TouchUI;
using Fentetra.Domain;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile.TouchGui
{
	/// <summary>
	/// Scrollable panel that renders every forecast of a spot once into an offscreen bitmap and
	/// then pans it by touch gestures or keys.
	/// </summary>
	public class ForecastDetailScrollPanelImage : ScrollPanel
	{
		const int FORECAST_SPACER = 15;
		private int ScrollLeft;
		private readonly Rectangle forecastRectangle;
		private readonly int forecastRight;
		private Bitmap forecastBitmap;

		public SpotForecast SpotForecast { get; set; }

		public ForecastDetailScrollPanelImage(int screenFactor, Rectangle r, SpotForecast item)
		{
			ScreenFactor = screenFactor;
			Rectangle = r;
			this.SpotForecast = item;

			// The bitmap is three times the panel's width, and at least three times its height,
			// but tall enough for every forecast: a table has at most 15 rows of 40 px, and a
			// spacer follows it.
			this.forecastBitmap = new Bitmap(Rectangle.Width * 3, System.Math.Max(Rectangle.Height * 3, this.SpotForecast.ForecastList.Count * (15 * 40 + FORECAST_SPACER)), System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			Graphics g = Graphics.FromImage(this.forecastBitmap);
			g.Clear(Color.White);
			int ypos = 0;
			foreach (Forecast forecast in this.SpotForecast.ForecastList)
			{
				// Each call returns the last cell drawn. After the loop the field holds the last
				// forecast's last cell, which later sets the scroll limit. The pan limit is the
				// right edge of the widest forecast, as an earlier one can be wider than the last.
				this.forecastRectangle = ForecastUtil.RenderForecast(g, forecast, 0, ypos, this.Rectangle.Width * 3);
				this.forecastRight = System.Math.Max(this.forecastRight, this.forecastRectangle.X + this.forecastRectangle.Width);
				// Forecasts stack downwards with a 15 px gap. One at Y=0 with height 200 puts the
				// next at Y=215.
				ypos = this.forecastRectangle.Location.Y + this.forecastRectangle.Height + FORECAST_SPACER; 
			}
			g.Dispose();
			// With an empty forecast list the area stays zero-sized, so the scroll height is 150.
			ScrollHeight = this.forecastRectangle.Y + 150;
		}

		public override void Paint(Graphics g)
		{
			base.Paint(g);

			TouchGuiForm.Log("Paint", "ForecastDetailScrollPanelTest");

			// ScrollLeft is never positive, so the image only shifts left of the 15 px margin.
			int x = FORECAST_SPACER + ScrollLeft;
			int y = Rectangle.Y + 20 + ScrollTop;
			// The whole bitmap is drawn: forecastRectangle is only the last forecast's last cell,
			// and an earlier table can be wider than that one.
			g.DrawImage(this.forecastBitmap, x, y, new Rectangle(0, 0, this.forecastBitmap.Width, this.forecastBitmap.Height), System.Drawing.GraphicsUnit.Pixel);
		}

		public override void MouseUp(Point p)
		{
			base.MouseUp(p);

			// A negative gesture pans back toward the left edge in steps of a quarter of the panel
			// width. ScrollLeft is clamped at 0.
			if(HorizontalGesture < 0)
			{
                ScrollLeft += Rectangle.Width/4;
				if(ScrollLeft > 0)
				{
					ScrollLeft = 0;
				}
			}

			if (HorizontalGesture > 0)
			{
                ScrollLeft -= Rectangle.Width/4;
                // Stops panning once the right edge of the widest forecast sits half a panel width
                // inside the view.
                if (ScrollLeft < -(forecastRight - Rectangle.Width / 2))
				{
                    ScrollLeft = -(forecastRight - Rectangle.Width / 2);
				}
			}
		}

		public override void KeyUp(KeyEventArgs e)
		{
			base.KeyUp(e);

			if (e.KeyCode == Keys.Up)
			{
                ScrollTop += Rectangle.Height / 4;
				if (ScrollTop > 0)
				{
					ScrollTop = 0;
				}
			}
			else if (e.KeyCode == Keys.Down)
			{
                ScrollTop -= Rectangle.Height / 4;
                // Lowest allowed offset: bottom of the content aligned with the panel height, less
                // its top position.
                if (ScrollTop < Rectangle.Height - Rectangle.Top - ScrollHeight)
				{
                    ScrollTop = Rectangle.Height - Rectangle.Top - ScrollHeight;
				}
			}
			else if (e.KeyCode == Keys.Right)
			{
                ScrollLeft += Rectangle.Width / 4;
                if (ScrollLeft > 0)
				{
					ScrollLeft = 0;
				}
			}
			else if (e.KeyCode == Keys.Left)
			{
                ScrollLeft -= Rectangle.Width / 4;
                if (ScrollLeft < -(forecastRight - Rectangle.Width / 2))
				{
                    ScrollLeft = -(forecastRight - Rectangle.Width / 2);
				}
			}
			// Arrow keys are marked handled so the form does not also process them.
			e.Handled = true;
		}

		~ForecastDetailScrollPanelImage()
		{
			if (this.forecastBitmap != null)
			{
				this.forecastBitmap.Dispose();
				this.forecastBitmap = null;
			}
		}
	}
}
