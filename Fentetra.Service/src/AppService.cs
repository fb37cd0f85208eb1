/*
 * Fetches the app version record from the API, keeping the raw JSON in a cache file for up to 30
 * minutes, and decides whether a running version is current. IsLatestVersion calls GetAppVersion
 * on every use, so the cache decides how often the server is asked.
 */
using System;
using Newtonsoft.Json;
using Fentetra.Domain;
using Fentetra.Service.Util;

namespace Fentetra.Service
{
    public class AppService : ServiceBase
    {
        public static AppVersion GetAppVersion()
        {

            string cachedFileName = "GetAppVersion.txt";
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromMinutes(CACHE_TIMESPAN_MINUTES));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=app_version", API_URL));
                Cache.Add(cachedFileName, cachedJson);
            }

            AppVersion appVersion = JsonConvert.DeserializeObject<AppVersion>(cachedJson);

            return appVersion;

        }

        public static bool IsLatestVersion(Version currentVersion)
        {
            AppVersion version = GetAppVersion();
                        
            // Major decides first, then minor; build and revision are ignored. With server 2.5,
            // running 3.0 gives true, 2.3 false, and 2.5 or 2.7 true.
            if (currentVersion.Major > version.Major)
                return true;
            else if (currentVersion.Major < version.Major)
                return false;
            else if (currentVersion.Minor < version.Minor)
                return false;

            return true;
        }
    }
}
