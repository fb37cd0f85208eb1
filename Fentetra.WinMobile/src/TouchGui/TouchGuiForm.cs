/*
 * Runs a touch browsing screen as a stack of dialogs. The user moves through geographic areas,
 * countries, regions and spots, or through a favourites list, and then opens a spot's detail and
 * its forecast. Each selection pushes a dialog onto dialogStack and Back pops one; only the last
 * dialog gets key and mouse input and is painted. Before each push or pop the current frame is
 * copied to Common.Instance.PaintCopyBitmap, and the 80 ms timer's repaints make OnPaint slide the
 * old and new frames by a quarter width per tick. SetNavigationText must run after every stack
 * change, because the soft-key handlers dispatch on the labels it sets.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TouchUI;
using Fentetra.Service;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile.TouchGui
{
    public partial class TouchGuiForm : Form
    {
        /// <summary>
        /// Chooses the first list shown when the form loads.
        /// </summary>
        public enum Display
        {
            /// <summary>
            /// Starts the geographic drill-down from the region list.
            /// </summary>
            Spots,
            /// <summary>
            /// Starts from the user's favourite and custom spots.
            /// </summary>
            Favourites,
            /// <summary>
            /// Load has no case of its own for this value, so it also opens the favourites list.
            /// </summary>
            Forecast
        }
        /// <summary>
        /// Navigation history. The last entry is the visible dialog and the only one that gets
        /// input; earlier entries are kept so that Back can return to them.
        /// </summary>
        private List<Dialog> dialogStack;
        /// <summary>
        /// Created once in Load; each tick repaints the form, which drives the slide animation.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Set only after Load has built the first dialog and the timer, so painting and the
        /// Activated and Deactivate handlers do nothing before then.
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// animationLeft is the new frame's current x offset, where 0 means no animation;
        /// animationOffset is how far it moves per paint, and its sign sets the direction.
        /// </summary>
        private int animationLeft = 0, animationOffset = 0;
        /// <summary>
        /// Read once in Load to pick the starting list.
        /// </summary>
        private Display DisplayList { get; set; }
        /// <summary>
        /// An empty or null value means no account: the favourites list is not fetched, and
        /// favourite changes only show a message.
        /// </summary>
        private string Username { get; set; }
        private string Password { get; set; }
        private bool ProAccount { get; set; }
        /// <summary>
        /// Passed to SpotService.GetSpot and to SpotDetailDialog.
        /// </summary>
        private double SpotCacheDays { get; set; }
        /// <summary>
        /// Passed to SpotService.GetForecast when the forecast view opens.
        /// </summary>
        private double ForecastCacheHours { get; set; }
        /// <summary>
        /// Used only to build map cache file names when the cache is cleared.
        /// </summary>
        private string MapProvider { get; set; }

        /// <summary>
        /// Stores the display choice, credentials and cache settings; no data is fetched until the
        /// Load event.
        /// </summary>
        public TouchGuiForm(Display display, string username, string password, double spotCacheDays, double forecastCacheHours, string mapProvider, bool proAccount)
        {
            InitializeComponent();

            this.DisplayList = display;
            this.Username = username;
            this.Password = password;
            this.ProAccount = proAccount;
            this.ForecastCacheHours = forecastCacheHours;
            this.SpotCacheDays = spotCacheDays;
            this.MapProvider = mapProvider;
        }

        #region Form Events

        private void TouchGuiForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Only Spots is handled as its own case; every other Display value opens
                // favourites.
                switch (DisplayList)
                {
                    case Display.Spots:
                        this.LoadDialogStack(GeographicService.GetGeographicRegionList(), "Geographic Areas");
                        break;

                    default:
                        {
                            this.LoadDialogStack(GetFavouriteSpotList(), "Favourite Spots");
                            break;
                        }
                }

                // LoadDialogStack has already run without a timer, since its timer checks allow
                // for null.
                if (timer == null)
                {
                    timer = new Timer() { Interval = 80 };
                    timer.Tick += new System.EventHandler(this.timer_Tick);
                    timer.Enabled = true;
                }
                // Only now do OnPaint and the activation handlers start acting.
                loaded = true;

                Cursor.Current = Cursors.Default;
            }
            catch (System.Exception ex)
            {
                // A failure here closes the form, since there is nothing to show.
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                this.Close();
            }
        }
        /// <summary>
        /// Returns the user's favourite and custom spots sorted by name, or a single placeholder
        /// spot with id 0 when there is no username or nothing is returned, so the list dialog
        /// never gets an empty list.
        /// </summary>
        private List<Domain.Spot> GetFavouriteSpotList()
        {
            List<Domain.Spot> value = new List<Domain.Spot>();
            if (!string.IsNullOrEmpty(Username))
            {
                value = SpotService.GetFavouriteAndCustomSpots(Username, Password);
            }
            if (value.Count == 0)
            {
                // Id 0 marks the placeholder, and DialogSelected will not open a detail view for
                // it.
                value.Add(new Domain.Spot(0, "No favourite spots saved."));
            }

            value.Sort(Domain.Spot.SortBySpotName);

            return value;
        }
        /// <summary>
        /// Pushes a new list dialog for the items under the given title and starts a slide in from
        /// the right. A null or empty list raises an exception that is caught here and shown in a
        /// message box, so nothing is pushed and the current dialog stays visible.
        /// </summary>
        private void LoadDialogStack<T>(List<T> list, string title)
        {
            try
            {
                if (list == null) { throw new System.NullReferenceException("The List of items to be loaded is NULL."); }
                if (list.Count == 0) { throw new System.NullReferenceException(string.Format("The List of ({0}) items to be loaded is empty.", list.GetType())); }
                // The timer is stopped while the stack changes so that no repaint runs partway
                // through.
                if (timer != null) { timer.Enabled = false; }

                Cursor.Current = Cursors.WaitCursor;

                // Snapshots the frame now on screen into the copy bitmap, so OnPaint can slide it
                // out while the new dialog slides in.
                Common.Instance.PaintCopyGraphics.DrawImage(Common.Instance.PaintBitmap, 0, 0);
                if (dialogStack == null) { dialogStack = new System.Collections.Generic.List<Dialog>(); }

                // The new list's Selected event comes back to DialogSelected, which pushes the
                // next level.
                DialogList<T> dialog = new DialogList<T>(Common.Instance.ScreenFactor, Common.Instance.ClientRectangle, list, title);
                dialog.Selected += new System.EventHandler(this.DialogSelected);
                dialogStack.Add(dialog);

                this.SetNavigationText();

                // For a width of 240 this gives a step of 60 and a start of 240, so the new frame
                // enters from the right edge.
                this.animationOffset = Common.Instance.ClientRectangle.Width / 4;
                this.animationLeft = Common.Instance.ClientRectangle.Width;

                Cursor.Current = Cursors.Default;

                if (timer != null) { timer.Enabled = true; }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Paints only after Load. The top dialog is painted through Common.Instance.PaintGraphics,
        /// and PaintBitmap is then copied to the screen, either whole or as part of the slide
        /// together with the snapshot frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!loaded) { return; }

            if (dialogStack != null && dialogStack.Count > 0)
            {
                // Runs on every paint, including during a slide, so the incoming frame is current.
                dialogStack.Last().Paint(Common.Instance.PaintGraphics);

                #region Animation

                Rectangle rect = Common.Instance.ClientRectangle;

                // A nonzero animationLeft means a slide is in progress.
                if (this.animationLeft != 0)
                {
                    // The old frame sits one full width away from the new one, on the side it
                    // leaves from. With width 240 and left 180 it is drawn at 180 - 240 = -60;
                    // going back, with left -180, it is drawn at -180 + 240 = 60.
                    e.Graphics.DrawImage(Common.Instance.PaintCopyBitmap,
                        new Rectangle(this.animationLeft - (rect.Width * this.animationLeft.CompareTo(0)), 0, rect.Width, rect.Height),
                        rect, GraphicsUnit.Pixel);

                    e.Graphics.DrawImage(Common.Instance.PaintBitmap,
                        new Rectangle(this.animationLeft, 0, rect.Width, rect.Height),
                        rect, GraphicsUnit.Pixel);

                    // Each paint moves both frames one step toward their final position.
                    this.animationLeft -= this.animationOffset;

                    // Snaps to 0 when the width is not a multiple of the step. With width 250 and
                    // step 62, left goes 250, 188, 126, 64, 2, and then 0.
                    if (System.Math.Abs(this.animationLeft) < System.Math.Abs(this.animationOffset))
                    {
                        this.animationLeft = 0;
                    }
                }
                else
                {
                    e.Graphics.DrawImage(Common.Instance.PaintBitmap, rect, rect, GraphicsUnit.Pixel);
                }

                #endregion
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e) { /* Do Nothing To Avoid Flickering */ }
        /// <summary>
        /// Handles a selection in the top list dialog. The sender's type name picks the next level:
        /// area gives countries, country gives regions or spots, region gives spots, and anything
        /// else is treated as a spot and opens its detail. The checks run in order, and the first
        /// match wins.
        /// </summary>
        private void DialogSelected(object sender, System.EventArgs e)
        {
            try
            {
                // Repaints before the possibly slow service call, so the selection shows first.
                this.Refresh();

                Cursor.Current = Cursors.WaitCursor;

                bool isGeographicAreaList = sender.GetType().ToString().Contains("GeographicArea");
                bool isCountryList = sender.GetType().ToString().Contains("Country");
                bool isRegionList = sender.GetType().ToString().Contains("Region");

                if (isGeographicAreaList)
                {
                    // The top dialog must be a list of this type, or the cast in
                    // GetSelectedDialogListItem throws.
                    Domain.GeographicArea selectedGeographicArea = (Domain.GeographicArea)this.GetSelectedDialogListItem<Domain.GeographicArea>();
                    this.LoadDialogStack(CountryService.GetCountryList(selectedGeographicArea.id, true), string.Format("{0} : Countries", selectedGeographicArea.name));
                }
                else if (isCountryList)
                {
                    Domain.Country selectedCountry = (Domain.Country)this.GetSelectedDialogListItem<Domain.Country>();
                    List<Domain.Region> regionList = RegionService.GetRegionList(selectedCountry.id, true);
                    // An extra first entry carrying the country's id lets the user list every spot
                    // in the country from the region list.
                    regionList.Insert(0, new Domain.Region(selectedCountry.id, "LIST ALL SPOTS"));
                    // When the inserted entry is the only one, the country has no regions, and its
                    // spots are shown directly.
                    if (regionList.Count > 1)
                    {
                        this.LoadDialogStack(regionList, string.Format("{0} : Regions", selectedCountry.name));
                    }
                    else
                    {
                        this.LoadDialogStack(SpotService.GetSpotListByCountry(selectedCountry.id), string.Format("{0} : Spots", selectedCountry.name));
                    }
                }
                else if (isRegionList)
                {
                    Domain.Region selectedRegion = (Domain.Region)this.GetSelectedDialogListItem<Domain.Region>();
                    if (((DialogList<Domain.Region>)sender).SelectedLine != 0)
                    {
                        this.LoadDialogStack(SpotService.GetSpotListByRegion(selectedRegion.id), string.Format("{0} : Spots", selectedRegion.name));
                    }
                    else
                    {
                        this.LoadDialogStack(SpotService.GetSpotListByCountry(selectedRegion.id), string.Format("{0} : Spots", selectedRegion.name));
                    }
                }
                // The placeholder of an empty favourites list (id 0) has no detail to open.
                else if (((Domain.Spot)this.GetSelectedDialogListItem<Domain.Spot>()).id_spot != 0)
                {
                    LoadDetailDialog();
                }
                else
                {
                    // Nothing is pushed for the placeholder, so only the cursor is reset.
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (System.Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }
        /// <summary>
        /// Returns the item on the selected line of the top dialog, typed as object, so callers
        /// cast it back. It throws an invalid cast if the top dialog is not a DialogList of T.
        /// </summary>
        private object GetSelectedDialogListItem<T>()
        {
            DialogList<T> dialog = (DialogList<T>)dialogStack.Last();
            return dialog.DialogListItems[dialog.SelectedLine];
        }
        /// <summary>
        /// Pushes a spot detail dialog for the selected spot of the top list and starts a slide in
        /// from the right. The spot is fetched through SpotService.GetSpot with the spot cache
        /// setting.
        /// </summary>
        private void LoadDetailDialog()
        {
            this.timer.Enabled = false;

            Cursor.Current = Cursors.WaitCursor;

            Common.Instance.PaintCopyGraphics.DrawImage(Common.Instance.PaintBitmap, 0, 0);

            // Only a spot list can open a detail view; with any other top dialog nothing is
            // pushed.
            if (dialogStack.Last() is DialogList<Domain.Spot>)
            {
                DialogList<Domain.Spot> dialog = (DialogList<Domain.Spot>)dialogStack.Last();

                SpotDetailDialog spotDetailDialog = new SpotDetailDialog(
                    Common.Instance.ScreenFactor,
                    Common.Instance.ClientRectangle,
                    dialog.SelectedLine + 1,
                    SpotService.GetSpot(dialog.DialogListItems[dialog.SelectedLine].id_spot, SpotCacheDays),
                    SpotCacheDays);

                dialogStack.Add(spotDetailDialog);
                this.SetNavigationText();
            }

            this.animationOffset = Common.Instance.ClientRectangle.Width / 4;
            this.animationLeft = Common.Instance.ClientRectangle.Width;

            Cursor.Current = Cursors.Default;

            this.timer.Enabled = true;
        }
        /// <summary>
        /// Pops the top dialog and slides the one below it back in from the left, the reverse of a
        /// push.
        /// </summary>
        private void NavigateBack()
        {
            this.timer.Enabled = false;

            Cursor.Current = Cursors.WaitCursor;

            Common.Instance.PaintCopyGraphics.DrawImage(Common.Instance.PaintBitmap, 0, 0);

            if (dialogStack != null) { dialogStack.Remove(dialogStack.Last()); }

            this.SetNavigationText();

            // Negative values reverse the slide. With width 240, left starts at -240 and goes up
            // by 60 per paint to 0.
            this.animationOffset = -Common.Instance.ClientRectangle.Width / 4;
            this.animationLeft = -Common.Instance.ClientRectangle.Width;

            Cursor.Current = Cursors.Default;

            this.timer.Enabled = true;
        }
        /// <summary>
        /// Sets the soft-key labels and enables or disables menu items to suit the top dialog. It
        /// first disables the four view-specific items, and each case below enables only what its
        /// view supports.
        /// </summary>
        private void SetNavigationText()
        {
            if (dialogStack == null) { return; }

            this.menuItemAddFavourite.Enabled = false;
            this.menuItemRemoveFavourite.Enabled = false;
            this.menuItemForecast.Enabled = false;
            this.menuItemRemoveFromCache.Enabled = false;

            if (dialogStack.Count > 0)
            {
                // The root list shows "Home". actionLeftMenuItem_Click and TouchGuiForm_KeyUp
                // compare against these exact strings.
                if (dialogStack.Count == 1)
                {
                    this.actionLeftMenuItem.Text = "Home";
                    this.actionRightMenuItem.Text = string.Empty;
                    return;
                }

                // Spot detail allows every action: favourites, forecast and cache removal.
                if (dialogStack.Last() is SpotDetailDialog)
                {
                    this.actionLeftMenuItem.Text = "Back";

                    this.menuItemAddFavourite.Enabled = true;
                    this.menuItemRemoveFavourite.Enabled = true;
                    this.menuItemForecast.Enabled = true;
                    this.menuItemRemoveFromCache.Enabled = true;

                    this.actionRightMenuItem.Text = "Menu";
                    return;
                }

                // The forecast view allows only cache removal; its cache key comes from the
                // forecast's spot.
                if (dialogStack.Last() is ForecastDetailDialog)
                {
                    this.actionLeftMenuItem.Text = "Back";

                    this.menuItemAddFavourite.Enabled = false;
                    this.menuItemRemoveFavourite.Enabled = false;
                    this.menuItemForecast.Enabled = false;
                    this.menuItemRemoveFromCache.Enabled = true;

                    this.actionRightMenuItem.Text = "Menu";
                    return;
                }

                // Any deeper list gets Back and an empty right key.
                if (dialogStack.Count > 1)
                {
                    this.actionLeftMenuItem.Text = "Back";
                    this.actionRightMenuItem.Text = "";

                    this.menuItemAddFavourite.Enabled = false;
                    this.menuItemRemoveFromCache.Enabled = false;

                    return;
                }

                if (!Common.Instance.TouchDevice)
                {
                    this.Text = dialogStack.Last().Text;
                }
            }
        }
        /// <summary>
        /// Dispatches on the left soft key's current label, so the labels set by SetNavigationText
        /// decide the action. Home disposes and closes the form.
        /// </summary>
        private void actionLeftMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.actionLeftMenuItem.Text == "Select")
                {
                    this.LoadDetailDialog();
                }
                else if (this.actionLeftMenuItem.Text == "Back")
                {
                    this.NavigateBack();
                }
                else if (this.actionLeftMenuItem.Text == "Home")
                {
                    this.Dispose();
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }
        /// <summary>
        /// Acts only when the right key's label is "Select"; the "Menu" label just opens its
        /// submenu.
        /// </summary>
        private void actionRightMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.actionRightMenuItem.Text == "Select")
                {
                    this.DialogSelected(sender, e);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }
        /// <summary>
        /// Adds the spot in the detail view to the user's favourites. The menu item is enabled only
        /// when the top dialog is a SpotDetailDialog, so the cast matches. With no username, only a
        /// confirmation is shown and no service call is made.
        /// </summary>
        private void menuItemAddFavourite_Click(object sender, System.EventArgs e)
        {
            try
            {
                Domain.Spot spot = ((SpotDetailDialog)dialogStack.Last()).Spot;
                if (!string.IsNullOrEmpty(Username))
                {
                    ModifyFavouriteSpotResult result = SpotService.AddFavouriteSpot(spot.id_spot, Username, Password);
                    // Drops this user's cached favourites file (as SpotService names it) so the
                    // next favourites list is fetched again with the change.
                    Cache.Clear(string.Format("GetFavouriteAndCustomSpots-{0}.txt", System.Uri.EscapeDataString(Username)));
                    MessageBox.Show(result.message, spot.spotname);
                }
                else
                {
                    MessageBox.Show("Favourite spot saved", spot.spotname);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }
        /// <summary>
        /// Mirrors menuItemAddFavourite_Click: it removes the spot through the service, clears the
        /// same favourites cache file and shows the service's message. With no username it only
        /// shows a message.
        /// </summary>
        private void menuItemRemoveFavourite_Click(object sender, System.EventArgs e)
        {
            try
            {
                Domain.Spot spot = ((SpotDetailDialog)dialogStack.Last()).Spot;

                if (!string.IsNullOrEmpty(Username))
                {
                    ModifyFavouriteSpotResult result = SpotService.RemoveFavouriteSpot(spot.id_spot, Username, Password);
                    Cache.Clear(string.Format("GetFavouriteAndCustomSpots-{0}.txt", System.Uri.EscapeDataString(Username)));
                    MessageBox.Show(result.message, spot.spotname);
                }
                else
                {
                    MessageBox.Show("Favourite spot removed", spot.spotname);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }
        /// <summary>
        /// Takes the new size from the primary screen's working area, not from the form, and
        /// resizes every dialog in the stack, so a dialog that returns after Back already fits.
        /// </summary>
        private void TouchGuiForm_Resize(object sender, System.EventArgs e)
        {
            Common.Instance.ClientRectangle = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            if (loaded && dialogStack != null)
            {
                foreach (Dialog dialog in dialogStack)
                {
                    dialog.Resize(Common.Instance.ClientRectangle);
                }
            }

            this.Refresh();
        }
        /// <summary>
        /// The Back key pops the stack only when the left key reads "Back", so the root list is
        /// never popped. Other keys go to the top dialog.
        /// </summary>
        private void TouchGuiForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (dialogStack != null)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Back && this.actionLeftMenuItem.Text == "Back")
                {
                    this.NavigateBack();
                    return;
                }

                dialogStack.Last().KeyUp(e);
            }
        }
        /// <summary>
        /// Key presses go only to the visible dialog.
        /// </summary>
        private void TouchGuiForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (dialogStack != null)
            {
                dialogStack.Last().KeyDown(e);
            }
        }
        /// <summary>
        /// Touch and mouse positions are passed on in form coordinates to the top dialog; the next
        /// two handlers do the same.
        /// </summary>
        private void TouchGuiForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (dialogStack != null)
            {
                dialogStack.Last().MouseDown(new System.Drawing.Point(e.X, e.Y));
            }
        }
        private void TouchGuiForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (dialogStack != null)
            {
                dialogStack.Last().MouseMove(new System.Drawing.Point(e.X, e.Y));
            }
        }
        private void TouchGuiForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (dialogStack != null)
            {
                dialogStack.Last().MouseUp(new System.Drawing.Point(e.X, e.Y));
            }
        }
        /// <summary>
        /// Repaints every 80 ms. This moves any slide forward and redraws the top dialog's current
        /// state.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        #endregion

        /// <summary>
        /// The timer runs only while the form is active; the loaded check guards against its being
        /// null before Load.
        /// </summary>
        private void TouchGuiForm_Activated(object sender, System.EventArgs e)
        {
            if (loaded) { this.timer.Enabled = true; }
        }

        private void TouchGuiForm_Deactivate(object sender, System.EventArgs e)
        {
            if (loaded) { this.timer.Enabled = false; }
        }

        private void menuItemHome_Click(object sender, System.EventArgs e)
        {
            this.Dispose();
            this.Close();
        }

        /// <summary>
        /// Pushes a forecast dialog for the spot in the detail view and slides it in from the
        /// right. The menu item is enabled only for SpotDetailDialog, which the cast relies on. The
        /// forecast is fetched with the user's credentials and the forecast cache setting.
        /// </summary>
        private void menuItemForecast_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                this.timer.Enabled = false;
                Common.Instance.PaintCopyGraphics.DrawImage(Common.Instance.PaintBitmap, 0, 0);

                SpotDetailDialog spotDetailDialog = (SpotDetailDialog)dialogStack.Last();
                ForecastDetailDialog forecastDetailDialog = new ForecastDetailDialog(
                    Common.Instance.ScreenFactor,
                    Common.Instance.ClientRectangle,
                    1,
                    SpotService.GetForecast(spotDetailDialog.Spot.id_spot, this.Username, this.Password, this.ForecastCacheHours));

                dialogStack.Add(forecastDetailDialog);

                this.SetNavigationText();

                this.animationOffset = Common.Instance.ClientRectangle.Width / 4;
                this.animationLeft = Common.Instance.ClientRectangle.Width;

                this.timer.Enabled = true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
            finally
            {
                // The cursor is reset whether or not the fetch succeeded.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        public static void Log(string value, string key)
        {
        }

        /// <summary>
        /// Removes the cached files behind the current detail view. A forecast view clears its
        /// GetForecast file. A spot view clears its GetSpot file and both map images: for spot 42
        /// with provider "googlemaps" these are GetSpot-42.txt, map1-42-Googlemaps.bmp and
        /// map2-42-Googlemaps.bmp. Any other top dialog only reports that the item was not found.
        /// </summary>
        private void menuItemRemoveFromCache_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (dialogStack.Count > 0)
                {
                    string getForecastCache = string.Empty;
                    string getSpotCache = string.Empty;
                    string getMap1Cache = string.Empty;
                    string getMap2Cache = string.Empty;

                    if (dialogStack.Last() is ForecastDetailDialog)
                    {
                        ForecastDetailDialog detailDialog = (ForecastDetailDialog)dialogStack.Last();
                        getForecastCache = string.Format("GetForecast-{0}.txt", detailDialog.SpotForecast.Spot.id_spot);
                    }

                    if (dialogStack.Last() is SpotDetailDialog)
                    {
                        SpotDetailDialog detailDialog = (SpotDetailDialog)dialogStack.Last();
                        getSpotCache = string.Format("GetSpot-{0}.txt", detailDialog.Spot.id_spot);
                        // Both map images are keyed by index, spot id and MapProvider, so they are
                        // cleared only from the spot detail view, along with the spot file.
                        // As SpotDetailScrollPanel names them: any setting but Googlemaps, or none,
                        // means Openstreetmap.
                        string mapProvider = string.Equals(this.MapProvider, "Googlemaps", System.StringComparison.OrdinalIgnoreCase) ? "Googlemaps" : "Openstreetmap";
                        getMap1Cache = string.Format("map{0}-{1}-{2}.bmp", 1, detailDialog.Spot.id_spot, mapProvider);
                        getMap2Cache = string.Format("map{0}-{1}-{2}.bmp", 2, detailDialog.Spot.id_spot, mapProvider);
                    }

                    // Map names are set only together with the spot name, so checking the forecast
                    // and spot names covers every case.
                    if (!string.IsNullOrEmpty(getForecastCache) || !string.IsNullOrEmpty(getSpotCache))
                    {
                        if (!string.IsNullOrEmpty(getForecastCache)) { Cache.Clear(getForecastCache); }
                        if (!string.IsNullOrEmpty(getSpotCache)) { Cache.Clear(getSpotCache); }

                        if (!string.IsNullOrEmpty(getMap1Cache)) { Cache.Clear(getMap1Cache); }
                        if (!string.IsNullOrEmpty(getMap2Cache)) { Cache.Clear(getMap2Cache); }

                        MessageBox.Show("Item removed from Cache", "Cache");
                    }
                    else
                    {
                        MessageBox.Show("Item not found in Cache", "Cache");
                    }
                }
            }
            catch (System.Exception ex)
            { MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error"); }
        }
    }
}
