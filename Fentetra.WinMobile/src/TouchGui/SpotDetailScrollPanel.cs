/*
 * Shows a spot's map and its details in a vertically scrollable panel. The constructor picks a
 * static map provider from the registry and builds two map URLs at different zooms, each with a
 * matching cache key. It then shows a placeholder bitmap and starts a worker thread that replaces
 * it with the two maps. Paint draws the current map (or, during a slide, two maps moving across),
 * a border, and a text block of spot data. MouseUp and KeyUp change the current map and set up the
 * slide, which Paint advances one step per call. The images array is shared with the worker and
 * locked around each swap.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using TouchUI;
using Fentetra.Domain;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile.TouchGui
{
    public class SpotDetailScrollPanel : ScrollPanel
    {
        /// <summary>
        /// Placeholders: {0} latitude, {1} longitude, {2} width, {3} height, {4} zoom. Both
        /// templates use this order, so one Format call serves either.
        /// </summary>
        private const string googleMapTemplate = "http://maps.google.com/maps/api/staticmap?center={0},{1}&zoom={4}&size={2}x{3}&format=jpg&maptype=roadmap&markers=color:red|label:X|{0},{1}&sensor=false";
        private const string openStreetMapTemplate = "http://ojw.dev.openstreetmap.org/StaticMap/?lat={0}&lon={1}&z={4}&w={2}&h={3}&mode=Export&mlat0={0}&mlon0={1}&show=1";

        private readonly int imageHeight;
        /// <summary>
        /// Holds two maps; the bounds checks in MouseUp and KeyUp keep currentImage at 0 or 1.
        /// </summary>
        private Bitmap[] images = new Bitmap[2];
        private bool loadingImage;
        private int currentImage;
        /// <summary>
        /// animationLeft is the x position of the incoming map during a slide, and 0 means no slide
        /// is running. animationOffset is the step taken off it on each Paint: a quarter width,
        /// with the same sign.
        /// </summary>
        private int animationOffset;
        private int animationLeft;
        private readonly Spot Spot;
        private string cacheKeyMap1;
        private string cacheKeyMap2;
        private double mapCacheDays;
        private readonly string mapUrl1;
        private readonly string mapUrl2;

        public SpotDetailScrollPanel(int itemNo, int screenFactor, Rectangle r, Spot spot, double spotCacheDays)
        {
            Spot = spot;
            ScreenFactor = screenFactor;
            Rectangle = r;
            imageHeight = (int)(r.Height/1.5);

            string url;
            try
            {
                url = RegistryUtil.GetStringValue(RegistryKeys.Map);
            }
            catch (RegistryKeyNotFoundException)
            {
                url = string.Empty;
            }

            string mapProvider = "Googlemaps";
            // Only a stored value equal to googlemaps, in any letter case, selects the Google
            // template. A missing or different value selects OpenStreetMap.
            switch (url.ToUpper())
            {
                case "GOOGLEMAPS":
                    url = googleMapTemplate;
                    mapProvider = "Googlemaps";
                    break;
                default:
                    url = openStreetMapTemplate;
                    mapProvider = "Openstreetmap";
                    break;
            }
            // Index 0 is zoom 14 (close-up) and index 1 is zoom 11 (wider area). Swiping forward
            // moves from 0 to 1. The invariant culture keeps a point as the decimal separator in
            // the URL, whatever the device's locale.
            mapUrl1 = string.Format(CultureInfo.InvariantCulture, url, Spot.lat, Spot.lon, r.Width, imageHeight, 14);
            mapUrl2 = string.Format(CultureInfo.InvariantCulture, url, Spot.lat, Spot.lon, r.Width, imageHeight, 11);

            // The provider name is part of the key, so maps cached for one provider are not reused
            // after the setting changes. For example, spot 42 gives map1-42-Googlemaps.bmp.
            cacheKeyMap1 = string.Format("map{0}-{1}-{2}.bmp", 1, spot.id_spot, mapProvider);
            cacheKeyMap2 = string.Format("map{0}-{1}-{2}.bmp", 2, spot.id_spot, mapProvider);
            mapCacheDays = spotCacheDays;

            if (images[0] == null)
            {
                images[0] = Common.Instance.LoadBitmap(Common.defaultImage, r.Width, imageHeight);
                // Fetching runs on a worker thread so the constructor returns at once. Until the
                // fetch finishes, the placeholder is shown. The flag is set before the thread
                // starts, so a fast load cannot clear it first.
                loadingImage = true;
                var thread = new Thread(LoadImage);
                thread.Start();
            }

            // Recomputes the height from the bitmap's aspect ratio: a 480x400 bitmap in a 240-wide
            // panel gives 240*400/480 = 200.
            imageHeight = (Rectangle.Width * images[0].Size.Height) / images[0].Size.Width;
            ScrollHeight = 600 * screenFactor;
        }

        public override void Paint(Graphics g)
        {
            base.Paint(g);
            if (animationLeft != 0)
            {
                // No step is taken while maps are still loading, so a slide started early waits
                // until loading ends.
                if (!loadingImage)
                {
                    // The sign of animationLeft picks the previous map and places it one width
                    // behind the incoming one. Example, moving to map 1 at width 240:
                    // animationLeft 240 draws map 0 at x 0 and map 1 at x 240, and each call then
                    // takes 60 off.
                    g.DrawImage(images[currentImage - animationLeft.CompareTo(0)], new Rectangle(animationLeft - Rectangle.Width * animationLeft.CompareTo(0), Rectangle.Top + ScrollTop, Rectangle.Width, imageHeight), new Rectangle(0, 0, images[0].Width, images[0].Height), GraphicsUnit.Pixel);
                    g.DrawImage(images[currentImage], new Rectangle(animationLeft, Rectangle.Top + ScrollTop, Rectangle.Width, imageHeight), new Rectangle(0, 0, images[0].Width, images[0].Height), GraphicsUnit.Pixel);
                    animationLeft -= animationOffset;
                    // Snaps to 0 when less than one step remains. For example, width 250 gives a
                    // step of 62, so the values run 250, 188, 126, 64, 2 and then 0.
                    if (Math.Abs(animationLeft) < Math.Abs(animationOffset))
                    {
                        animationLeft = 0;
                    }
                }
            }
            else
            {
                lock (images)
                {
                    g.DrawImage(images[currentImage], new Rectangle(Rectangle.Left, Rectangle.Top + ScrollTop, Rectangle.Width, imageHeight), new Rectangle(0, 0, images[0].Width, images[0].Height), GraphicsUnit.Pixel);
                }
                if (loadingImage)
                {
                    g.DrawString("Loading maps...", Common.Instance.Font, Common.Instance.FontBrush, Rectangle.Left + 4, Rectangle.Top + ScrollTop + 5);
                }
            }

            // The pen and string format are released at once, as this runs on every timer tick.
            using (var pen = new Pen(Color.LightGray, 2))
            {
                g.DrawRectangle(pen, new Rectangle(Rectangle.Left, Rectangle.Top + ScrollTop, Rectangle.Width, imageHeight));
            }

            string s = string.Format("Spot Id: {0}\nLatitude: {1:0.####}\nLongitude: {2:0.####}\nSea Temperature: {3}C\nSunrise: {4}\nSunset: {5}\nTimezone: {6}\nCurrent GMT Offset: {7}", Spot.id_spot, Spot.lat, Spot.lon, Spot.sst, Spot.sunrise, Spot.sunset, Spot.tz, Spot.gmt_hour_offset);
            using (var stringFormat = new StringFormat())
            {
                // The text starts 8 pixels below the map. Its box height is ScrollHeight minus the
                // map height minus 16*ScreenFactor, and latitude and longitude show at most four
                // decimals.
                g.DrawString(s, Common.Instance.LargeFont, Common.Instance.FontBrush, new RectangleF(Rectangle.Left + 8 * ScreenFactor, Rectangle.Top + ScrollTop + imageHeight + 8, Rectangle.Width - 16 * ScreenFactor, ScrollHeight - imageHeight - 16 * ScreenFactor), stringFormat);
            }
        }

        private void LoadImage()
        {
            // Maps are fetched one after the other. Map 0 is swapped in as soon as it arrives, so
            // it can show while map 1 is still loading.
            var b = Common.Instance.LoadBitmap(new Uri(mapUrl1), Rectangle.Width, 200, 2, Color.DarkGray, cacheKeyMap1, mapCacheDays);
            lock (images)
            {
                images[0] = b;
            }
            var b1 = Common.Instance.LoadBitmap(new Uri(mapUrl2), Rectangle.Width, 200, 2, Color.DarkGray, cacheKeyMap2, mapCacheDays);
            lock (images)
            {
                images[1] = b1;
            }
            // Cleared only after both slots are filled; this is what holds the slide branch of
            // Paint and keeps the loading text on screen.
            loadingImage = false;
        }

        public override void MouseUp(Point p)
        {
            base.MouseUp(p);
            // A swipe counts only when it is released above imageHeight, in the panel coordinates
            // that the dialog passes in.
            if (HorizontalGesture != 0 && p.Y < imageHeight)
            {
                // A positive gesture moves from the close-up to the wider map, which enters from
                // the right. A negative gesture goes back, and the map enters from the left.
                if (HorizontalGesture > 0 && currentImage < 1)
                {
                    animationOffset = Rectangle.Width / 4;
                    animationLeft = Rectangle.Width;
                    currentImage++;
                }
                else if (HorizontalGesture < 0 && currentImage > 0)
                {
                    animationOffset = -Rectangle.Width / 4;
                    animationLeft = -Rectangle.Width;
                    currentImage--;
                }
            }
        }

        public override void KeyUp(KeyEventArgs e)
        {
            base.KeyUp(e);
            if (e.KeyCode == Keys.Up)
            {
                // Each scroll step is a quarter of the panel height, and ScrollTop never rises
                // above 0.
                ScrollTop += Rectangle.Height / 4;
                if (ScrollTop > 0)
                {
                    ScrollTop = 0;
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                ScrollTop -= Rectangle.Height / 4;
                // The lowest ScrollTop. With height 296, top 24 and ScrollHeight 600 the floor is
                // 296 - 24 - 600 = -328, reached after a few steps of 74.
                if (ScrollTop < Rectangle.Height - Rectangle.Top - ScrollHeight)
                {
                    ScrollTop = Rectangle.Height - Rectangle.Top - ScrollHeight;
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (currentImage < 1)
                {
                    animationOffset = Rectangle.Width / 4;
                    animationLeft = Rectangle.Width;
                    currentImage++;
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (currentImage > 0)
                {
                    animationOffset = -Rectangle.Width / 4;
                    animationLeft = -Rectangle.Width;
                    currentImage--;
                }
            }
            // Every key is marked handled, including keys the panel ignores.
            e.Handled = true;
        }

        ~SpotDetailScrollPanel()
        {
            foreach (var image in images)
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }

            images = null;
        }
    }
}
