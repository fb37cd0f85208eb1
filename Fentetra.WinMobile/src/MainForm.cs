/*
 * The main window: it lays out its controls, reads saved settings from the registry and opens the
 * other windows from its menu. The constructor places the picture below the feedback label and
 * registers the app with the device sensor keys. On load it fills the settings properties, shows
 * the terms form when acceptance is not recorded, and runs a version reminder. The settings are
 * read again on GotFocus and just before each spot form is built, because they are passed into
 * that form's constructor. Handlers report exceptions in a message box rather than letting them
 * escape.
 */
#region

using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Fentetra.Domain;
using Microsoft.Win32;
using System.Reflection;
using Fentetra.WinMobile.Util;
using Fentetra.Service;
using Fentetra.WinMobile.TouchGui;

#endregion

namespace Fentetra.WinMobile
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            // Places the picture in the area below the label. With the designer sizes (client
            // 480x536, label 53 high) the picture ends up 480x483 with its top at Y=53.
            pictureBox1.Left = 0;
            pictureBox1.Width = pictureBox1.Parent.Width;
            pictureBox1.Height = pictureBox1.Parent.Height - labelFeedback.Height;
            pictureBox1.Top = labelFeedback.Height;
            // Keeps the label drawn above the picture wherever the two overlap.
            labelFeedback.BringToFront();
            SetDisplayAutoRotate();
        }

        #region Properties

        /// <summary>
        /// Filled by SetPropertyValuesFromRegistry. Before the first successful read they keep
        /// their defaults (null, false, 0); a later failed read leaves the previous value in place.
        /// </summary>
        private string Username { get; set; }
        private string Password { get; set; }
        private bool ProAccount { get; set; }
        private double SpotCacheDays { get; set; }
        private double ForecastCacheHours { get; set; }
        private string MapProvider { get; set; }

        #endregion

        #region Private helper methods

        private void MainForm_Load(object sender, EventArgs e)
        {
            labelFeedback.Text = string.Empty;
            try
            {
                // Settings are read first, and a missing key here never ends the load, because
                // each read catches its own exceptions.
                SetPropertyValuesFromRegistry();
                // A missing acceptance key counts as not accepted, so the terms form is shown in
                // that case too.
                try
                {
                    //If T&C's haven't been accepted, show the form for them to read
                    if (!RegistryUtil.GetBoolValue(Util.RegistryKeys.AcceptedTermsConditions))
                    {
                        ShowTermsConditionsForm();
                    }
                }
                catch (RegistryKeyNotFoundException)
                {
                    ShowTermsConditionsForm();
                }

                // The first start only records the date; later starts remind after 60 days.
                string lastCheck = null;
                // A missing key leaves lastCheck null, so that start is treated like the first one
                // and only records the date.
                try
                {
                    lastCheck = RegistryUtil.GetStringValue(Util.RegistryKeys.LastCheckLatestVersion);
                }
                catch (RegistryKeyNotFoundException)
                {
                }
                if (string.IsNullOrEmpty(lastCheck))
                {
                    SaveLastCheckForLatestVersion();
                }
                else
                {
                    // Parsed with the invariant culture to match how SaveLastCheckForLatestVersion
                    // wrote it. A string that can't be parsed throws, and the error is shown by
                    // the general catch below.
                    CheckForLatestVersionReminder(DateTime.Parse(lastCheck, CultureInfo.InvariantCulture));
                }
            }
            catch (RegistryKeyNotFoundException)
            {
            }
            catch (Exception ex)
            {
                // Any load step after the failing one is skipped.
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }

        /// <summary>
        /// Asks the version service only when more than 60 whole days have passed. TimeSpan.Days
        /// drops the remainder, so 60 days and 23 hours gives 60 and no check, while 61 days gives
        /// 61 and a check. The date is saved again whether or not a newer version exists. If the
        /// version call throws, nothing is saved, so the next start tries again.
        /// </summary>
        private static void CheckForLatestVersionReminder(DateTime lastCheckedForLatestVersion)
        {
            TimeSpan ts = DateTime.Now.Subtract(lastCheckedForLatestVersion);
            if (ts.Days > 60)
            {
                var isLatestVersion = VersionChecker.IsLatestVersion();
                if (!isLatestVersion)
                {
                    MessageBox.Show("There is a new version of the application available. Please 'Check for updates'");
                }
                SaveLastCheckForLatestVersion();
            }
        }

        /// <summary>
        /// Written with DateTime.Now in the invariant culture, so the value parses the same way
        /// whatever the device culture is.
        /// </summary>
        private static void SaveLastCheckForLatestVersion()
        {
            RegistryUtil.SaveValue(Util.RegistryKeys.LastCheckLatestVersion, DateTime.Now.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The form is shown modelessly, so MainForm_Load goes on to the version check while the
        /// terms form is still open. A form that fails while it is being set up is closed, and the
        /// wait cursor is always reset.
        /// </summary>
        private void ShowTermsConditionsForm()
        {
            Cursor.Current = Cursors.WaitCursor;
            TextForm form = null;
            try
            {
                form = new TextForm();
                form.Owner = this;
                form.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                if (form != null) form.Close();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Each value is read in its own try, so one missing or unreadable key does not stop the
        /// others from loading. On failure, that property keeps its current value.
        /// </summary>
        private void SetPropertyValuesFromRegistry()
        {
            try
            {
                Username = RegistryUtil.GetStringValue(Util.RegistryKeys.Username);
            }
            catch
            {
            }
            try
            {
                Password = RegistryUtil.GetEncryptedValue(Util.RegistryKeys.Password);
            }
            catch
            {
            }
            try
            {
                ProAccount = RegistryUtil.GetBoolValue(Util.RegistryKeys.ProAccount);
            }
            catch
            {
            }
            try
            {
                SpotCacheDays = RegistryUtil.GetDoubleValue(Util.RegistryKeys.SpotCacheDays);
            }
            catch
            {
            }
            try
            {
                ForecastCacheHours = RegistryUtil.GetDoubleValue(Util.RegistryKeys.ForecastCacheHours);
            }
            catch
            {
            }
            try
            {
                MapProvider = RegistryUtil.GetStringValue(Util.RegistryKeys.Map);
            }
            catch
            {
            }
        }

        #endregion

        #region Event handlers

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            // The version in the text comes from the installed version, not from the latest one on
            // the server.
            MessageBox.Show(string.Format("Fentetra v{0} for Windows Mobile\n\nCreated by appmaker.example\n\nRefer to the terms & conditions at www.fentetra.cz",VersionChecker.GetVersionString(VersionChecker.GetInstalledVersion())));
        }

        /// <summary>
        /// Opens the touch form on the spot list, owned by this window and shown modelessly.
        /// </summary>
        private void menuItemListSpots_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            TouchGui.TouchGuiForm form = null;
            try
            {
                // GotFocus is not raised again when a form opened from here closes (under Mono), so
                // the settings are read afresh before they are handed on.
                SetPropertyValuesFromRegistry();
                // The form gets the settings as they were just read. These are plain values, so
                // the form sees later changes only if it reads the registry itself.
                form = new TouchGui.TouchGuiForm(TouchGuiForm.Display.Spots, Username, Password, SpotCacheDays, ForecastCacheHours, MapProvider, ProAccount);
                form.Owner = this;
                form.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                if (form != null) form.Close();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void menuItemLogin_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            Login form = null;
            try
            {
                form = new Login();
                form.Owner = this;
                form.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                if (form != null) form.Close();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Works like menuItemListSpots_Click, but opens the touch form on the favourites view.
        /// </summary>
        private void menuItemFavouriteSpots_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            TouchGui.TouchGuiForm form = null;
            try
            {
                SetPropertyValuesFromRegistry();
                form = new TouchGui.TouchGuiForm(TouchGuiForm.Display.Favourites,
                                                 Username, Password, SpotCacheDays, ForecastCacheHours, MapProvider,
                                                 ProAccount);
                form.Owner = this;
                form.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                if (form != null) form.Close();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds two values, named after the executing assembly, under two current-user sensor keys.
        /// It writes a value only when its key exists and the value is missing or empty, so
        /// existing entries are left alone. For an assembly named Abc, the first value is "\Program
        /// files\Abc\Abc.exe". When a key is absent, OpenSubKey returns null and that key is
        /// skipped. Any exception is shown as its raw message.
        /// </summary>
        private static void SetDisplayAutoRotate()
        {
            // Code for Auto Screen Rotate Capability for App
            try
            {
                var appName = Assembly.GetExecutingAssembly().GetName().Name;
                //turn on
                using (var key = Registry.CurrentUser.OpenSubKey(
    @"Software\HTC\HTCSENSOR\GSensor\ModuleName", true))
                {
                    if (key != null)
                    {
                        var val = key.GetValue(appName, null) as string;
                        if (string.IsNullOrEmpty(val))
                        {
                            key.SetValue(
                    appName,
                                string.Format("\\Program files\\{0}\\{0}.exe", appName));
                        }
                    }
                }
                using (var key = Registry.CurrentUser.OpenSubKey(
    @"Software\HTC\HTCSENSOR\GSensor\WhiteList", true))
                {
                    if (key != null)
                    {
                        var val = key.GetValue(appName, null) as string;
                        if (string.IsNullOrEmpty(val))
                        {
                            key.SetValue(
                    appName,
                                "#NETCF_AGL_BASE_");
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        #endregion

        /// <summary>
        /// Reloads the settings so values saved while another window was active take effect when
        /// this form regains focus.
        /// </summary>
        private void MainForm_GotFocus(object sender, EventArgs e)
        {
            SetPropertyValuesFromRegistry();
        }

        private void menuItemClearCache_Click(object sender, EventArgs e)
        {
            try
            {
                // Cache.Clear returns the number of entries it removed, and that number is shown.
                MessageBox.Show(string.Format("Cleared {0} items from the cache", Cache.Clear()),"Cache");
            }
            catch(Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }

        private void menuItemCheckForUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Three separate calls to the version service; an exception from any of them is
                // shown by the catch below.
                var isLatestVersion = VersionChecker.IsLatestVersion();
                var latestVersion = VersionChecker.GetLatestVersion();
                var installedVersion = VersionChecker.GetInstalledVersion();
                
                if(isLatestVersion)
                {
                    MessageBox.Show(string.Format("You already have the latest version.\nLatest version: {0}\nInstalled version {1}",VersionChecker.GetVersionString(latestVersion), VersionChecker.GetVersionString(installedVersion)),"Check for update");
                }
                else
                {
                    // Yes is the default button; choosing it downloads from the absolute URI of
                    // the latest download.
                    var result = MessageBox.Show(string.Format("There is a newer version available, would you like to download it?\nLatest version: {0}\nInstalled version {1}",VersionChecker.GetVersionString(latestVersion), VersionChecker.GetVersionString(installedVersion)),"Check for update",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
                    if(result == DialogResult.Yes)
                    {
                        VersionChecker.DownloadLatestVersion(VersionChecker.GetLatestDownloadUri().AbsoluteUri);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the options form modelessly, owned by this window, using the same error and cursor
        /// handling as the other form handlers.
        /// </summary>
        private void menuItemSettingsDetail_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            Settings form = null;
            try
            {
                form = new Settings();
                form.Owner = this;
                form.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                if (form != null) form.Close();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
