/*
 * A dialog that shows a titled, scrollable list of any item type. The constructor wraps each item
 * in a DialogListItem with a running id and fills a ScrollList placed below an optional header
 * strip. Pointer positions are shifted up by the header height before they reach the list, and key
 * events are passed through unchanged. The list's selected line is copied into SelectedLine when
 * the list raises Selected, which then raises this dialog's own Selected, and again after every
 * key release.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TouchUI;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile.TouchGui
{
	public class DialogList<T> : Dialog
	{
		private readonly ScrollList scrollList;
		/// <summary>
		/// Height in pixels of the title strip above the list. It stays 0 on non-touch devices,
		/// which removes both the header and the pointer offset.
		/// </summary>
		private readonly int headerHeight;
		public List<T> DialogListItems;
		
		public event EventHandler Selected;
		protected virtual void OnSelected(EventArgs e)
		{
			if(Selected != null)
			{
				Selected(this, e);
			}
		}
		private void scrollList_Selected(object sender, EventArgs e)
		{
			this.SelectedLine = scrollList.SelectedLine;
			this.OnSelected(e);
		}
		public int SelectedLine { get; set; }

		public DialogList(int screenFactor, Rectangle r, List<T> listItems, string title)
		{
			// A null list is rejected up front, because the count and the item loop below would
			// otherwise fail partway through setup.
			if(listItems == null)
			{
				throw new NullReferenceException("List is Null");
			}
			
			DialogListItems = listItems;
			// The title shows the item count, e.g. "Spots: 12".
			this.Text = string.Format("{0}: {1}", title, listItems.Count);
			this.ScreenFactor = screenFactor;
			this.Rectangle = r;
			if(Common.Instance.TouchDevice)
			{
				// Scaled header height, e.g. screenFactor 2 gives 48 px.
				this.headerHeight = 24*screenFactor;
			}

			scrollList = new ScrollList();
			scrollList.Rectangle = new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight);
			scrollList.ListItemHeight = 44 * screenFactor;
			scrollList.ScreenFactor = screenFactor;
			scrollList.HighBrush = Common.Instance.HighBrush;
			scrollList.GrayBrush = Common.Instance.GrayBrush;
			int id = 0;
			foreach (T item in listItems)
			{
				scrollList.ListItems.Add(new DialogListItem<T>(id, this.ScreenFactor, item));
				id++;
			}
			// Total content height, e.g. 10 items at screenFactor 2 give 10 * 88 = 880 px.
			this.scrollList.ScrollHeight = scrollList.ListItemHeight * scrollList.ListItems.Count;
			this.HasScrollControl = true;
			scrollList.Selected += new EventHandler(scrollList_Selected);
		}
		
		public override void Paint(Graphics g)
		{
			g.Clear(this.BackColor);
			scrollList.Paint(g);
			// The header is painted after the list so it covers any rows scrolled up beneath it.
			if (this.headerHeight > 0)
			{
				g.FillRectangle(Common.Instance.BackBrush, 0, 0, Rectangle.Width, headerHeight);
				g.DrawString(this.Text, Common.Instance.Font, Common.Instance.HighBrush, 8 * ScreenFactor, 5 * ScreenFactor);
				g.DrawLine(Common.Instance.Pen, 0, headerHeight - 1, Rectangle.Width, headerHeight - 1);
			 }
		}

		public override void MouseDown(Point p)
		{
			// Converts the point to list coordinates, since the list's rectangle starts at
			// headerHeight.
			scrollList.MouseDown(new Point(p.X, p.Y - headerHeight));
		}

		public override void MouseMove(Point p)
		{
			scrollList.MouseMove(new Point(p.X, p.Y - headerHeight));
		}

		public override void MouseUp(Point p)
		{
			scrollList.MouseUp(new Point(p.X, p.Y - headerHeight));
		}

		public override void KeyDown(KeyEventArgs e)
		{
			scrollList.KeyDown(e);
		}

		public override void KeyUp(KeyEventArgs e)
		{
			scrollList.KeyUp(e);
			// Keeps SelectedLine in step with key navigation without raising Selected.
			this.SelectedLine = scrollList.SelectedLine;
		}

		public override void Resize(Rectangle r)
		{
			Rectangle = r;
			// The list keeps the same header offset at the new size.
			scrollList.Rectangle = new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight);
		}

	}

	
}
