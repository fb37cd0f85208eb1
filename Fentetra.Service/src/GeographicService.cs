/*
 * Reads the geographic regions as id-to-name pairs, reusing a cached JSON file for up to 30 days
 * before asking the API again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fentetra.Service.Util;
using Newtonsoft.Json;
using Fentetra.Domain;

namespace Fentetra.Service
{
    public class GeographicService : ServiceBase
    {
        /// <summary>
        /// Get the list of geographics regions from cache or server
        /// </summary>
        /// <returns></returns>
        public static List<GeographicArea> GetGeographicRegionList()
        {
            // Reading and writing use the same literal file name; if the two differed, every call
            // would miss and go to the server.
            string cachedJson = Cache.Get("GetGeographicRegionList.txt", TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=geo_regions", API_URL));
                Cache.Add("GetGeographicRegionList.txt", cachedJson);
            }
            
            // Keys are numeric ids sent as JSON strings and parsed with the invariant culture; a
            // key that is not a number makes Convert.ToInt32 throw.
            Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(cachedJson);
            List<GeographicArea> geographicRegionList = new List<GeographicArea>(dictionary.Count);

            geographicRegionList.AddRange(dictionary.Select(keyValuePair => new GeographicArea(
            Convert.ToInt32(keyValuePair.Key, CultureInfo.InvariantCulture),
            keyValuePair.Value)));

            return geographicRegionList;
        }
    }
}
