/*
 * Drives the touch GUI by calling MainForm's and TouchGuiForm's private handlers through
 * TestEnvironment, then reads the top of the form's dialog stack. Open shows a menu's
 * TouchGuiForm, and Press, Drag and direct dialog calls move through lists, spot details and
 * forecasts. Shared tap positions come from the screen factor, header height and row height. Each
 * test resets the environment and stores the terms as accepted before any form opens. The registry
 * login and cache-hours values are saved while a MainForm stays open, and that MainForm is then
 * passed to Open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fentetra.Domain;
using Fentetra.Service.Util;
using Fentetra.WinMobile;
using Fentetra.WinMobile.TouchGui;
using Fentetra.WinMobile.Util;
using Newtonsoft.Json.Linq;
using TouchUI;
using Xunit;

namespace Fentetra.Tests
{
    public class TouchGuiTests
    {
        private static readonly int Factor = Common.Instance.ScreenFactor;
        /// <summary>
        /// Base sizes of 24 px for the header and 44 px for a row, scaled by the screen factor.
        /// </summary>
        private static readonly int HeaderHeight = 24 * Factor;
        private static readonly int RowHeight = 44 * Factor;

        public TouchGuiTests()
        {
            TestEnvironment.Reset();
            RegistryUtil.SaveValue(RegistryKeys.AcceptedTermsConditions, true);
        }

        /// <summary>
        /// When no MainForm is given, a new one is made and shown. The menu handler opens a
        /// TouchGuiForm owned by main, and the newest one is the last in OwnedForms.
        /// </summary>
        private static TouchGuiForm Open(string menuHandler, MainForm main = null)
        {
            if (main == null)
            {
                main = new MainForm();
                main.Show();
            }
            TestEnvironment.Call(main, menuHandler, null, EventArgs.Empty);
            return main.OwnedForms.OfType<TouchGuiForm>().Last();
        }

        private static Dialog Top(TouchGuiForm form)
        {
            // The dialog on screen is the last entry of the form's private dialogStack.
            return TestEnvironment.Get<List<Dialog>>(form, "dialogStack").Last();
        }

        private static void Drag(TouchGuiForm form, Point from, Point to)
        {
            // Down, one move at the midpoint, then up. When from equals to, the handlers get a
            // plain tap.
            TestEnvironment.Call(form, "TouchGuiForm_MouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            TestEnvironment.Call(form, "TouchGuiForm_MouseMove", form, new MouseEventArgs(MouseButtons.Left, 0, (from.X + to.X) / 2, (from.Y + to.Y) / 2, 0));
            TestEnvironment.Call(form, "TouchGuiForm_MouseUp", form, new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        private static Point Row(int line)
        {
            return new Point(20 * Factor, HeaderHeight + line * RowHeight + RowHeight / 2);
        }

        /// <summary>
        /// A spot's maps load on a worker thread; waiting for it keeps its cache files out of the
        /// next test.
        /// </summary>
        private static void WaitForMaps(Dialog detail)
        {
            var panel = TestEnvironment.Get<SpotDetailScrollPanel>(detail, "detailScrollPanel");
            // Polls every 50 ms for at most 200 rounds, about ten seconds, then returns even if
            // loading is still set.
            for (int i = 0; i < 200 && TestEnvironment.Get<bool>(panel, "loadingImage"); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        [Fact]
        public void DialogListSelectsTheTappedLineScrollsByDragAndMovesWithTheKeys()
        {
            var dialog = new DialogList<string>(Factor, new Rectangle(0, 0, 240 * Factor, 320 * Factor),
                Enumerable.Range(0, 12).Select(i => "Item " + i).ToList(), "Items");
            var selected = new List<int>();
            // Each Selected event records the line selected at that moment.
            dialog.Selected += (sender, e) => selected.Add(dialog.SelectedLine);

            dialog.MouseDown(Row(2));
            dialog.MouseUp(Row(2));
            Assert.Equal(new[] { 2 }, selected);

            // Dragging up two rows scrolls the list and selects nothing.
            dialog.MouseDown(Row(4));
            dialog.MouseMove(Row(3));
            dialog.MouseMove(Row(2));
            dialog.MouseUp(Row(2));
            Assert.Equal(new[] { 2 }, selected);
            dialog.MouseDown(Row(2));
            dialog.MouseUp(Row(2));
            Assert.Equal(new[] { 2, 4 }, selected);

            dialog.KeyUp(new KeyEventArgs(Keys.Down));
            Assert.Equal(new[] { 2, 4 }, selected);
            dialog.KeyUp(new KeyEventArgs(Keys.Enter));
            Assert.Equal(new[] { 2, 4, 5 }, selected);
        }

        [Fact]
        public void ListSpotsBrowsesAreasCountriesRegionsAndSpotsToADetailAndBack()
        {
            // On a phone whose language writes a comma as the decimal separator.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("nl-NL");
            // The finally block restores the thread's culture, so later code on this thread does
            // not run under nl-NL.
            try
            {
                BrowseSpots();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static void BrowseSpots()
        {
            TouchGuiForm form = Open("menuItemListSpots_Click");
            Assert.Equal("Geographic Areas: 3", Top(form).Text);

            // Enter opens the first area, Europe, and then its first country, whose region list
            // starts with a "LIST ALL SPOTS" entry.
            TestEnvironment.Press(form, Keys.Enter);
            Assert.Equal("Europe : Countries: 3", Top(form).Text);
            TestEnvironment.Press(form, Keys.Enter);
            var regions = (DialogList<Fentetra.Domain.Region>)Top(form);
            Assert.Equal(new[] { "LIST ALL SPOTS", "North Holland", "South Holland" }, regions.DialogListItems.Select(r => r.name));

            // Down moves from LIST ALL SPOTS to North Holland.
            TestEnvironment.Press(form, Keys.Down);
            TestEnvironment.Press(form, Keys.Enter);
            Assert.Equal("North Holland : Spots: 2", Top(form).Text);
            Drag(form, Row(1), Row(1));
            var detail = (SpotDetailDialog)Top(form);
            Assert.Equal("Wijk aan Zee", detail.Spot.spotname);
            WaitForMaps(detail);

            // A swipe to the left on the map shows the wider map.
            var panel = TestEnvironment.Get<SpotDetailScrollPanel>(detail, "detailScrollPanel");
            // Under nl-NL the coordinates in the map URL still use points.
            Assert.Contains("lat=52.493&lon=4.589&", TestEnvironment.Get<string>(panel, "mapUrl1"));
            int width = detail.Rectangle.Width;
            // The swipe runs from 90% to 10% of the width, just below the header.
            Drag(form, new Point(width * 9 / 10, HeaderHeight + 10), new Point(width / 10, HeaderHeight + 10));
            Assert.Equal(1, TestEnvironment.Get<int>(panel, "currentImage"));
            TestEnvironment.Press(form, Keys.Left);
            Assert.Equal(0, TestEnvironment.Get<int>(panel, "currentImage"));

            // Two Backs return to the region list with North Holland still selected, so Up reaches
            // LIST ALL SPOTS, which holds all three spots.
            TestEnvironment.Press(form, Keys.Back);
            TestEnvironment.Press(form, Keys.Back);
            TestEnvironment.Press(form, Keys.Up);
            TestEnvironment.Press(form, Keys.Enter);
            Assert.Equal("LIST ALL SPOTS : Spots: 3", Top(form).Text);

            // Portugal has no regions, so its spots open at once.
            TestEnvironment.Press(form, Keys.Back);
            // Back twice reaches the country list, where two Downs from the first entry land on
            // the third, Portugal.
            TestEnvironment.Press(form, Keys.Back);
            TestEnvironment.Press(form, Keys.Down);
            TestEnvironment.Press(form, Keys.Down);
            TestEnvironment.Press(form, Keys.Enter);
            Assert.Equal("Portugal : Spots: 7", Top(form).Text);

            // The Home menu closes the touch form and disposes it.
            TestEnvironment.Call(form, "menuItemHome_Click", null, EventArgs.Empty);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ForecastShowsColouredTablesPaintsAgainAndComesFromTheCacheWithinTheSavedHours()
        {
            // Half an hour, saved in Options while the main form is open.
            var main = new MainForm();
            main.Show();
            // 0.5 hours.
            RegistryUtil.SaveValue(RegistryKeys.ForecastCacheHours, 0.5);
            TouchGuiForm form = Open("menuItemListSpots_Click", main);
            // Europe, then two Downs to Portugal, then Enter on the spot list's first line,
            // Peniche.
            TestEnvironment.Press(form, Keys.Enter);
            TestEnvironment.Press(form, Keys.Down);
            TestEnvironment.Press(form, Keys.Down);
            TestEnvironment.Press(form, Keys.Enter);
            TestEnvironment.Press(form, Keys.Enter);
            Assert.Equal("Peniche", ((SpotDetailDialog)Top(form)).Spot.spotname);
            WaitForMaps(Top(form));

            TestEnvironment.Call(form, "menuItemForecast_Click", null, EventArgs.Empty);
            var forecastDialog = (ForecastDetailDialog)Top(form);
            Assert.Equal("Portugal : Peniche", forecastDialog.Text);
            // Three models, in the order the forecast lists them.
            Assert.Equal(new[] { 3, 21, 10 }, forecastDialog.SpotForecast.ForecastList.Select(f => f.id_model));
            // Painted twice, so a repaint of the same dialog is exercised.
            forecastDialog.Paint(Common.Instance.PaintGraphics);
            forecastDialog.Paint(Common.Instance.PaintGraphics);

            Forecast gfs = forecastDialog.SpotForecast.ForecastList[0];
            using (var bitmap = new Bitmap(1200, 800))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                ForecastUtil.RenderForecast(g, gfs, 0, 0, 1200);
                // The first wind speed cell: third row, right of the 165 px title.
                Color expected = ColourUtil.HexStringToColor(ColourUtil.GetRGBWind(gfs.Windspeed.First().Value));
                Assert.Equal(expected.ToArgb(), bitmap.GetPixel(168, 83).ToArgb());
            }

            // With a wave model of three hours last, the wider tables above it and the third table
            // (below three screens' height) are still drawn whole.
            JObject json = JObject.Parse(Fentetra.Service.Cache.Get("GetForecast-1201.txt", TimeSpan.FromHours(1)));
            // Of model 10's per-day objects, only the first three hour entries are kept. Peniche's
            // forecast, spot 1201, was cached when it was opened above. ToList collects the
            // matches first, so removing them does not change the sequence being walked.
            foreach (JProperty hour in json["forecast"]["10"].Children<JProperty>().Where(p => p.Value is JObject).SelectMany(p => p.Value.Children<JProperty>().Skip(3)).ToList())
            {
                hour.Remove();
            }
            // Factor 1 with a 240 × 296 view, built straight from the edited JSON.
            var forecastPanel = new ForecastDetailScrollPanelImage(1, new Rectangle(0, 0, 240, 296), new SpotForecast(json));
            using (var bitmap = new Bitmap(800, 1400))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Magenta shows through wherever nothing was drawn.
                g.Clear(Color.Magenta);
                forecastPanel.Paint(g);
                // The eighth wind speed cell of GFS, and the title cell of the wave model's first row.
                Color expected = ColourUtil.HexStringToColor(ColourUtil.GetRGBWind(gfs.Windspeed.Last().Value));
                // The cells are checked at the offsets 15, 20 these lookups use. The wind cell is
                // at 448, 83 and the wave title cell at 3, 913.
                Assert.Equal(expected.ToArgb(), bitmap.GetPixel(15 + 448, 20 + 83).ToArgb());
                Assert.Equal(Color.WhiteSmoke.ToArgb(), bitmap.GetPixel(15 + 3, 20 + 913).ToArgb());

                // Panned as far as it goes, GFS's last cell (right edge 480) comes into the view.
                for (int i = 0; i < 8; i++)
                {
                    forecastPanel.KeyUp(new KeyEventArgs(Keys.Left));
                }
                forecastPanel.Paint(g);
                // Panning moves the table left by 480 − 120 = 360, so the same cell is now at x =
                // 15 − 360 + 448 = 103.
                Assert.Equal(expected.ToArgb(), bitmap.GetPixel(15 - (480 - 120) + 448, 20 + 83).ToArgb());
            }

            // Back returns to the spot detail. The second forecast request, well within half an
            // hour, is served from the cache and marked "(Cached)".
            TestEnvironment.Press(form, Keys.Back);
            Assert.IsType<SpotDetailDialog>(Top(form));
            form.Refresh();
            TestEnvironment.Call(form, "menuItemForecast_Click", null, EventArgs.Empty);
            Assert.Equal("Portugal : Peniche (Cached)", Top(form).Text);
        }

        [Fact]
        public void FavouriteSpotsListTheLoggedInUsersSpotsByName()
        {
            var main = new MainForm();
            main.Show();
            TouchGuiForm form = Open("menuItemFavouriteSpots_Click", main);
            // With no login saved, the list holds one placeholder spot carrying the message.
            Assert.Equal("No favourite spots saved.", ((DialogList<Spot>)Top(form)).DialogListItems.Single().spotname);

            // Logged in (as the Login form stores it) while the main form stays open: first a user
            // with no favourites, then one with some.
            RegistryUtil.SaveValue(RegistryKeys.Username, "free");
            // The password is saved with SaveEncryptedValue, not as a plain value.
            RegistryUtil.SaveEncryptedValue(RegistryKeys.Password, "free123");
            form = Open("menuItemFavouriteSpots_Click", main);
            Assert.Equal("No favourite spots saved.", ((DialogList<Spot>)Top(form)).DialogListItems.Single().spotname);
            RegistryUtil.SaveValue(RegistryKeys.Username, "demo");
            RegistryUtil.SaveEncryptedValue(RegistryKeys.Password, "demo123");
            form = Open("menuItemFavouriteSpots_Click", main);
            // Custom spots carry an "(own spot)" label, and the list is sorted by name.
            Assert.Equal(new[] { "Kijkduin (own spot)", "Peniche", "Zandvoort" }, ((DialogList<Spot>)Top(form)).DialogListItems.Select(s => s.spotname));
        }
    }
}
