/*
 * Gets a country's regions from the file cache when its entry is younger than CACHE_TIMESPAN_DAYS,
 * and otherwise from the server. The server's answer is written to the cache before it is parsed.
 * The JSON is then turned into Region objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Fentetra.Service.Util;
using Fentetra.Domain;

namespace Fentetra.Service
{
    public class RegionService : ServiceBase
    {
        public static List<Region> GetRegionList(int countryId, bool withSpots)
        {
            // Cached per country and per withSpots, e.g. "GetRegionList-7-True.txt".
            string cachedFileName = string.Format("GetRegionList-{0}-{1}.txt", countryId, withSpots);
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            // An empty cached file also counts as a miss, so it is fetched again.
            if (string.IsNullOrEmpty(cachedJson))
            {
                var withSpotsInt = withSpots ? 1 : 0;
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=regions&id_country={1}&with_spots={2}", API_URL, countryId, withSpotsInt));
                // GetJsonResponse throws on the server's error object, so only a normal answer is
                // cached.
                Cache.Add(cachedFileName, cachedJson);
            }

            // The response is a JSON object of region id to name.
            var items = JsonConvert.DeserializeObject<Dictionary<string, string>>(cachedJson);
            List<Region> regionList = new List<Region>(items.Count);

            // Keys are parsed as invariant integers, e.g. "12" gives region 12. A non-numeric key
            // throws.
            regionList.AddRange(items.Select(keyValuePair => new Region(
                        Convert.ToInt32(keyValuePair.Key, CultureInfo.InvariantCulture),
                        keyValuePair.Value)));

            return regionList;
        }
    }
}
