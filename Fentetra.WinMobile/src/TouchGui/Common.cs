/*
 * A single shared object, built on first use of Instance, that holds screen scaling, the shared
 * drawing objects and the bitmap loaders for the touch UI. The constructor sets ScreenFactor to 2
 * and the suffix to "2" when the longer screen side is over 400 px; pen widths and loaded bitmap
 * sizes are multiplied by that factor. It also creates two square offscreen bitmaps, each with a
 * Graphics, that callers share for painting. The LoadBitmap overloads call one another: resource
 * name, then stream, then a scaled copy with an optional border; the URI overload tries the cache
 * first, then the web. TruncateOneLine fits a label into a width by cutting it and adding "...".
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Fentetra.Domain;
using Fentetra.Service;

namespace Fentetra.WinMobile.TouchGui
{
    /// <summary>
    /// Singleton helper class for commonly used UI resources
    /// </summary>
    sealed class Common
    {
        private Common()
        {
            this.ScreenFactor = 1;
            this.ScreenFactorSuffix = string.Empty;
            this.ClientRectangle = Screen.PrimaryScreen.WorkingArea;

            // For example, a 480x640 screen gives 640, which is over 400, so factor 2; a 240x320
            // screen gives 320, so factor 1.
            int size = Math.Max(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

            if(size > 400 )
            {
                this.ScreenFactor = 2;
                this.ScreenFactorSuffix = "2";
            }

            // True only on the PocketPC platform, false on any other.
            this.TouchDevice = SystemSettings.Platform == WinCEPlatform.PocketPC;
            // Both buffers are square on the longer side, so they cover the screen in either
            // orientation.
            this.PaintBitmap = new Bitmap(size, size);
            this.PaintGraphics = Graphics.FromImage(this.PaintBitmap);

            this.PaintCopyBitmap = new Bitmap(size, size);
            this.PaintCopyGraphics = Graphics.FromImage(this.PaintCopyBitmap);

            this.LargeFont = new Font("Segoe UI", 10, FontStyle.Bold);
            this.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold);
            this.SubFont = new Font("Tahoma", 8, FontStyle.Regular);
            this.SmallFont = new Font("Segoe UI", 7, FontStyle.Regular);

            this.FontBrush = new SolidBrush(SystemColors.WindowText);

            this.GrayBrush = new SolidBrush(Color.LightBlue);
            this.BackBrush = new SolidBrush(SystemColors.Window);
            this.HighBrush = new SolidBrush(Color.RoyalBlue);
            this.HighLightBrush = new SolidBrush(Color.DodgerBlue);

            this.HighTextBrush = new SolidBrush(SystemColors.HighlightText);

            // Line widths scale with the screen: 1 or 2 px for Pen, 2 or 4 px for the two wider
            // pens.
            this.Pen = new Pen(SystemColors.WindowText, this.ScreenFactor);
            this.Pen2 = new Pen(SystemColors.WindowText, 2 * this.ScreenFactor);
            this.HighTextPen2 = new Pen(SystemColors.HighlightText, 2 * this.ScreenFactor);
        }

        /// <summary>
        /// The one and only instance.
        /// </summary>
        public static readonly Common Instance = new Common();

        public int ScreenFactor { get; set; }

        public bool TouchDevice { get; set; }

        public string ScreenFactorSuffix { get; set; }

        /// <summary>
        /// Shared by every caller; what one painter leaves in these buffers stays there for the
        /// next.
        /// </summary>
        public Bitmap PaintBitmap { get; set; }

        public Graphics PaintGraphics { get; set; }

        public Bitmap PaintCopyBitmap { get; set; }

        public Graphics PaintCopyGraphics { get; set; }

        public Font Font { get; set; }

        public Font SubFont { get; set; }

        public Font SmallFont { get; set; }

        public Font LargeFont { get; set; }

        public Brush FontBrush { get; set; }

        public Brush GrayBrush { get; set; }

        public Brush BackBrush { get; set; }

        public Brush HighBrush { get; set; }

        public Brush HighLightBrush { get; set; }

        public Brush HighTextBrush { get; set; }

        public Pen Pen { get; set; }

        public Pen Pen2 { get; set; }

        public Pen HighTextPen2 { get; set; }

        private Rectangle clientRectangle;
        /// <summary>
        /// The setter forces Y to 0, so a working area that starts below a top bar becomes a
        /// rectangle at the origin. For example, (0,52,480,536) is stored as (0,0,480,536).
        /// </summary>
        public Rectangle ClientRectangle
        {
            get
            {
                return this.clientRectangle;
            }
            set
            {
                this.clientRectangle = value;
                this.clientRectangle.Y = 0;
            }
        }

        /// <summary>
        /// A resource name used by the URI loader as its fallback image.
        /// </summary>
        public static readonly string defaultImage = "fentetra-logo-medium.png";

        public Bitmap LoadBitmap(string imageName, int width, int height)
        {
            // Looks the name up under the Fentetra.WinMobile.Resources. prefix. A missing resource
            // gives a null stream, and so a null result.
            return this.LoadBitmap(
                this.GetType().Assembly.GetManifestResourceStream("Fentetra.WinMobile.Resources." + imageName),
                width, height);
        }

        public Bitmap LoadBitmap(Stream stream, int width, int height)
        {
            return this.LoadBitmap(stream, width, height, 0, Color.Black);
        }

        /// <summary>
        /// Stretches the whole source to width and height times ScreenFactor, ignoring the aspect
        /// ratio. Returns null for a null stream. The stream is left open, and the caller owns the
        /// returned bitmap.
        /// </summary>
        public Bitmap LoadBitmap(Stream s, int width, int height, int border, Color color)
        {
            if (s != null)
            {
                Bitmap src = new Bitmap(s);
                Bitmap result = new Bitmap(width * this.ScreenFactor, height * this.ScreenFactor);
                Graphics gr = Graphics.FromImage(result);
                gr.DrawImage(src, 
                                new Rectangle(0, 0, width * this.ScreenFactor, height * this.ScreenFactor),
                                new Rectangle(0, 0, src.Width, src.Height), GraphicsUnit.Pixel);

                if(border > 0)
                {
                    // Inset by half the pen width, so every side lies inside the image.
                    using (Pen pen = new Pen(color, border))
                    {
                        // The pen is centred on the rectangle's edge. With border 4 on a 96x96
                        // result, the rectangle is drawn at (2,2) with size 92x92, so the stroke
                        // covers pixels 0 to 4 on every side.
                        gr.DrawRectangle(pen, border / 2, border / 2, result.Width - border, result.Height - border);
                    }
                }

                gr.Dispose();
                src.Dispose();
                
                return result;
            }

            return null;
        }

        public Bitmap LoadBitmap(string imageName, int width, int height, string text)
        {
            // src comes back already scaled, and it is copied at the same size before the text is
            // drawn at its top-left corner in black LargeFont.
            Bitmap src = this.LoadBitmap(imageName, width, height);
            Bitmap result = new Bitmap(width * this.ScreenFactor, height * this.ScreenFactor);
            Graphics gr = Graphics.FromImage(result);
            gr.DrawImage(src,
                            new Rectangle(0, 0, width * this.ScreenFactor, height * this.ScreenFactor),
                            new Rectangle(0, 0, src.Width, src.Height), GraphicsUnit.Pixel);

            gr.DrawString(text, this.LargeFont, Brushes.Black, 0, 0);

            gr.Dispose();
            src.Dispose();

            return result;
        }

        /// <summary>
        /// The cache returns an entry only if it is younger than mapCacheDays. On a miss, the image
        /// is fetched, scaled, bordered and added to the cache. Any exception along the way returns
        /// the default logo with the exception message drawn on it. That fallback is not cached, so
        /// the next call tries the web again.
        /// </summary>
        public Bitmap LoadBitmap(Uri uri, int width, int height, int border, Color color, string cacheKey, double mapCacheDays)
        {
            try
            {
                //Get bitmap from cache if one exists
                var bitmap = Fentetra.Service.Cache.GetBitmap(cacheKey, TimeSpan.FromDays(mapCacheDays));

                if (bitmap == null)
                {
                    //No image in cache so request image over Internet
                    var request = (HttpWebRequest)WebRequest.Create(uri);
                    // Closed even when the image cannot be decoded, so the connection is freed.
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        bitmap = LoadBitmap(response.GetResponseStream(), width, height, border, color);
                        // Closes the response stream once the image is decoded; the using block
                        // then disposes the response.
                        response.GetResponseStream().Close();
                    }
                    Fentetra.Service.Cache.Add(cacheKey, bitmap);
                }

                return bitmap;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("Unable to load bitmap image {0}", uri.OriginalString));
                return LoadBitmap(defaultImage, width, height, ex.Message);
            }
        }

        /// <summary>
        /// A label narrower than totalWidth is returned unchanged. Otherwise the width of "..." is
        /// reserved and characters are dropped from the end until the text fits. Trailing spaces
        /// are then trimmed, keeping at least one character, and "..." is added. For example, with
        /// width 100, a label 130 wide and "..." 12 wide, characters go until the text is at most
        /// 88 wide.
        /// </summary>
        public string TruncateOneLine(Graphics g, string label, Font font, int totalWidth)
        {
            int maxwidth = totalWidth;

            SizeF szf1 = g.MeasureString(label, font);
            if (szf1.Width < maxwidth) return label;
            maxwidth -= (int)(g.MeasureString("...", font).Width + 0.5);

            string s1 = label;
            while (szf1.Width > maxwidth)
            {
                s1 = s1.Substring(0, s1.Length - 1);
                szf1 = g.MeasureString(s1, font);
            }
            while (s1.Length > 1 && s1.EndsWith(" "))
                s1 = s1.Substring(0, s1.Length - 1);
            return s1 + "...";
        }
    }
}
