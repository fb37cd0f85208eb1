/*
 * Runs the WinMobile forms inside the test process and checks what they keep in the registry. It
 * covers the terms form until acceptance, options read back under the keys they are saved under,
 * the sixty-day update check, stored login credentials, the installed version, auto-rotate
 * registration, and exit ending the message loop. Private handlers, fields and properties are
 * reached through TestEnvironment.Call and Get with their names as strings. Renaming one of them
 * is therefore not caught by the compiler and only breaks these tests when they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fentetra.WinMobile;
using Fentetra.WinMobile.Util;
using Microsoft.Win32;
using Xunit;

namespace Fentetra.Tests
{
    public class FormTests
    {
        public FormTests()
        {
            // xUnit builds a new instance for every test, so this reset runs before each test and
            // gives every test the same starting state.
            TestEnvironment.Reset();
        }

        private static MainForm StartMainForm()
        {
            var main = new MainForm();
            main.Show();
            return main;
        }

        [Fact]
        public void TermsShowAtEveryStartUntilAccepted()
        {
            MainForm main = StartMainForm();
            // Acceptance is not stored yet, so starting the main form must leave exactly one terms
            // form among its owned forms.
            TextForm terms = main.OwnedForms.OfType<TextForm>().Single();
            // Back saves nothing, so the next start must show the terms form again.
            TestEnvironment.Call(terms, "menuItemBack_Click", null, EventArgs.Empty);
            main.Close();

            main = StartMainForm();
            terms = main.OwnedForms.OfType<TextForm>().Single();
            TestEnvironment.Call(terms, "menuItemAccept_Click", null, EventArgs.Empty);
            Assert.True(RegistryUtil.GetBoolValue(RegistryKeys.AcceptedTermsConditions));
            main.Close();

            main = StartMainForm();
            // Once acceptance is stored, the main form owns no terms form.
            Assert.Empty(main.OwnedForms.OfType<TextForm>());
            main.Close();
        }

        [Fact]
        public void OptionsAreReadUnderTheKeysTheyAreSavedUnder()
        {
            // Written as Settings.menuItemSave_Click writes them.
            RegistryUtil.SaveValue(RegistryKeys.ForecastCacheHours, 0.5);
            RegistryUtil.SaveValue(RegistryKeys.SpotCacheDays, 7.0);
            RegistryUtil.SaveValue(RegistryKeys.Map, "Openstreetmap");

            var main = new MainForm();
            TestEnvironment.Call(main, "SetPropertyValuesFromRegistry");
            Assert.Equal(0.5, TestEnvironment.Get<double>(main, "ForecastCacheHours"));
            Assert.Equal(7.0, TestEnvironment.Get<double>(main, "SpotCacheDays"));
            Assert.Equal("Openstreetmap", TestEnvironment.Get<string>(main, "MapProvider"));

            var options = new Settings();
            // The settings form must select the item whose text is 0.5 for the stored value 0.5,
            // so the stored number and the combo item text must agree in format.
            Assert.Equal("0.5", TestEnvironment.Get<ComboBox>(options, "comboBoxForecastCacheHours").SelectedItem);
        }

        [Fact]
        public void StartRecordsTheUpdateCheckDateAndChecksAgainAfterSixtyDays()
        {
            RegistryUtil.SaveValue(RegistryKeys.AcceptedTermsConditions, true);
            StartMainForm().Close();
            DateTime first = DateTime.Parse(RegistryUtil.GetStringValue(RegistryKeys.LastCheckLatestVersion), System.Globalization.CultureInfo.InvariantCulture);
            // With no stored date, the first start writes the current time, which must parse with
            // the invariant culture and fall within the last minute.
            Assert.InRange(first, DateTime.Now.AddMinutes(-1), DateTime.Now);

            string recent = DateTime.Now.AddDays(-10).ToString(System.Globalization.CultureInfo.InvariantCulture);
            RegistryUtil.SaveValue(RegistryKeys.LastCheckLatestVersion, recent);
            StartMainForm().Close();
            // A date ten days back is inside the sixty-day interval, so this start must leave the
            // stored string exactly as it was.
            Assert.Equal(recent, RegistryUtil.GetStringValue(RegistryKeys.LastCheckLatestVersion));

            // The installed version is the latest one (as the cached answer says), so no reminder
            // box opens; the check is still recorded.
            Fentetra.Service.Cache.Add("GetAppVersion.txt", "{\"app_version\": \"1.0\"}");
            // Sixty-one days back is past the interval, so this start checks again and must write
            // a new current time.
            RegistryUtil.SaveValue(RegistryKeys.LastCheckLatestVersion, DateTime.Now.AddDays(-61).ToString(System.Globalization.CultureInfo.InvariantCulture));
            StartMainForm().Close();
            Assert.NotEqual(recent, RegistryUtil.GetStringValue(RegistryKeys.LastCheckLatestVersion));
            Assert.InRange(DateTime.Parse(RegistryUtil.GetStringValue(RegistryKeys.LastCheckLatestVersion), System.Globalization.CultureInfo.InvariantCulture), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void LoginStoresGoodCredentialsWhichTheFormRechecksAndClearEmpties()
        {
            var login = new Login();
            TestEnvironment.Get<TextBox>(login, "textBoxUsername").Text = "demo";
            TestEnvironment.Get<TextBox>(login, "textBoxPassword").Text = "demo123";
            TestEnvironment.Call(login, "buttonLogin_Click", null, EventArgs.Empty);

            Assert.Equal("Pro Account: True", TestEnvironment.Get<Label>(login, "labelProAccount").Text);
            Assert.False(TestEnvironment.Get<Button>(login, "buttonLogin").Enabled);
            Assert.Equal("demo", RegistryUtil.GetStringValue(RegistryKeys.Username));
            // The registry holds the EncryptDecrypt output rather than the typed password, and the
            // next assertion makes sure the two differ.
            Assert.Equal(Cryptography.EncryptDecrypt("demo123"), RegistryUtil.GetStringValue(RegistryKeys.Password));
            Assert.NotEqual("demo123", RegistryUtil.GetStringValue(RegistryKeys.Password));

            login = new Login();
            // A fresh Login loading the stored values must show the password in plain text again
            // and recheck the account, as the pro label confirms.
            TestEnvironment.Call(login, "Login_Load", null, EventArgs.Empty);
            Assert.Equal("demo123", TestEnvironment.Get<TextBox>(login, "textBoxPassword").Text);
            Assert.Equal("Pro Account: True", TestEnvironment.Get<Label>(login, "labelProAccount").Text);

            // Clear must empty both stored values and enable the login button again.
            TestEnvironment.Call(login, "menuItemClear_Click", null, EventArgs.Empty);
            Assert.Equal(string.Empty, RegistryUtil.GetStringValue(RegistryKeys.Username));
            Assert.Equal(string.Empty, RegistryUtil.GetEncryptedValue(RegistryKeys.Password));
            Assert.True(TestEnvironment.Get<Button>(login, "buttonLogin").Enabled);
        }

        [Fact]
        public void AboutShowsTheInstalledVersion()
        {
            Assert.Equal("1.0", VersionChecker.GetVersionString(VersionChecker.GetInstalledVersion()));
        }

        [Fact]
        public void AutoRotateRegistersTheProgramUnderExistingSensorKeysOnly()
        {
            const string sensor = @"Software\HTC\HTCSENSOR\GSensor";
            try
            {
                // ModuleName and WhiteList are created, and WhiteList is given a value, before the
                // form exists, because registration is checked under keys that already exist.
                Registry.CurrentUser.CreateSubKey(sensor + @"\ModuleName").Close();
                using (RegistryKey whiteList = Registry.CurrentUser.CreateSubKey(sensor + @"\WhiteList"))
                {
                    whiteList.SetValue("Fentetra.WinMobile", "kept");
                }

                // Only construction and disposal run. The asserts show that construction writes
                // the program path under ModuleName and leaves the existing WhiteList value
                // unchanged.
                new MainForm().Dispose();

                using (RegistryKey moduleName = Registry.CurrentUser.OpenSubKey(sensor + @"\ModuleName"))
                using (RegistryKey whiteList = Registry.CurrentUser.OpenSubKey(sensor + @"\WhiteList"))
                {
                    Assert.Equal(@"\Program files\Fentetra.WinMobile\Fentetra.WinMobile.exe", moduleName.GetValue("Fentetra.WinMobile"));
                    Assert.Equal("kept", whiteList.GetValue("Fentetra.WinMobile"));
                }
            }
            finally
            {
                // Passing false means no exception when the tree is already gone, so cleanup
                // cannot replace an assertion failure from the try block.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\HTC", false);
            }
        }

        [Fact]
        public void ExitEndsTheProgramsMessageLoop()
        {
            RegistryUtil.SaveValue(RegistryKeys.AcceptedTermsConditions, true);
            MainForm main = null;
            var shown = new ManualResetEvent(false);
            // The form runs its own message loop on a separate thread, and Shown signals when it
            // is up, so the test does not click before the loop is running.
            var thread = new Thread(() =>
            {
                main = new MainForm();
                main.Shown += (sender, e) => shown.Set();
                Application.Run(main);
            });
            thread.Start();

            Assert.True(shown.WaitOne(10000));
            // Invoke runs the click on the thread that owns the form's controls, and the join then
            // proves the message loop ended within ten seconds.
            main.Invoke(new MethodInvoker(() => main.menuItemExit.PerformClick()));
            Assert.True(thread.Join(10000));
        }
    }
}
