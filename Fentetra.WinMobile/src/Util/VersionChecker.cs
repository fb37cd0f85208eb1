/*
 * Reports application versions and opens the download page. The installed version is read from the
 * executing assembly, and the latest version is taken from AppService, keeping only major and
 * minor. The download page is opened by starting the program registered as the HTTP open command,
 * with the quoted URL as its argument.
 */
using System;
using System.Reflection;
using Fentetra.Service;

namespace Fentetra.WinMobile.Util
{
    public class VersionChecker
    {
        public static bool IsLatestVersion()
        {
            return AppService.IsLatestVersion(GetInstalledVersion());
        }

        public static Version GetInstalledVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static Version GetLatestVersion()
        {
            Domain.AppVersion appVersion = AppService.GetAppVersion();
            // Build and revision are set to 0, so the comparison rests only on the server's major
            // and minor numbers.
            return new Version(appVersion.Major, appVersion.Minor, 0, 0);
        }

        public static string GetVersionString(Version version)
        {
            return string.Format("{0}.{1}", version.Major, version.Minor);
        }

        public static Uri GetLatestDownloadUri()
        {
            return new Uri(AppService.GetAppVersion().app_url);
        }

        private static string GetDefaultBrowser()
        {
            string browser = string.Empty;
            Microsoft.Win32.RegistryKey key = null;
            try
            {
                // The default value of this key holds the command line used to open HTTP links.
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);

                //trim off quotes
                browser = key.GetValue(null).ToString().ToLower().Replace("\"", "");
                // Trailing arguments are cut after the last ".exe", e.g. "c:\windows\iexplore.exe
                // -nohome" becomes "c:\windows\iexplore.exe".
                if (!browser.EndsWith("exe"))
                {
                    browser = browser.Substring(0, browser.LastIndexOf(".exe") + 4);
                }
            }
            finally
            {
                // The key is closed even if reading its value throws.
                if (key != null) key.Close();
            }
            return browser;
        }

        public static void DownloadLatestVersion(string url)
        {
            var browser = new System.Diagnostics.Process();
            browser.StartInfo.FileName = GetDefaultBrowser();
            // The URL is wrapped in quotes, with any embedded quotes turned into %22 so they
            // cannot end the argument early.
            browser.StartInfo.Arguments = url == null ? null : "\"" + url.Replace("\"", "%22") + "\"";
            browser.Start();
        }
    }
}
