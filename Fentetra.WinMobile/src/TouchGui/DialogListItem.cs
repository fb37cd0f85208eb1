/*
 * Draws one row of a DialogList. The item is shown as text through string.Format, so a null item
 * prints as empty, and it is cut to one line. A small right-pointing chevron sits at the row's
 * right edge. Brush and pen switch to the highlight set while the row is Selected.
 */
using System.Drawing;
using System.Windows.Forms;
using TouchUI;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile.TouchGui
{
	public class DialogListItem<T> : ScrollListItem
	{
		private readonly T ListItem;
		private int Id;

		public DialogListItem(int id, int screenFactor, T listItem)
		{
			this.ScreenFactor = screenFactor;
			this.ListItem = listItem;
			Id = id;
		}

		public override void Paint(Graphics g)
		{
			TouchGuiForm.Log(this.ToString(), "DialogListItem_Paint");

			Brush brush;
           	Pen pen;
			if (!Selected)
			{
				brush = Common.Instance.FontBrush;
				pen = Common.Instance.Pen2;
			}
			else
			{
				brush = Common.Instance.HighTextBrush;
				pen = Common.Instance.HighTextPen2;
			}

            // 80 scaled pixels on the right are kept clear, leaving room for the chevron.
            string text = Common.Instance.TruncateOneLine(g, string.Format("{0}", ListItem), Common.Instance.LargeFont, Rectangle.Width - 80 * ScreenFactor);
            g.DrawString(text, Common.Instance.LargeFont, brush, Rectangle.Left + 10 * ScreenFactor, Rectangle.Top + 14 * ScreenFactor);

			// Chevron geometry: at screenFactor 1, a row at left 0 with width 240 gives arm x 228
			// and tip x 232, with arms 4 px above and below the vertical centre.
			int eX = Rectangle.Left + Rectangle.Width - 12 * ScreenFactor;
			int fX = eX + 4 * ScreenFactor;
			int cY = Rectangle.Top + Rectangle.Height / 2;
			int tY = cY - 4 * ScreenFactor;
			int bY = cY + 4 * ScreenFactor;
			g.DrawLines(pen, new Point[] { new Point(eX, tY), new Point(fX, cY), new Point(eX, bY) });
		}
	}
}
