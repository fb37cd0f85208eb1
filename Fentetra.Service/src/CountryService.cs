/*
 * Lists the countries of one geographic region, optionally only those with spots, from a 30-day
 * cache file or the API. The file name carries both arguments, so each region and flag pair has
 * its own file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Fentetra.Service.Util;
using Fentetra.Service;
using Fentetra.Domain;

namespace Fentetra.Service
{
    public class CountryService : ServiceBase
    {
        public static List<Country> GetCountryList(int geographicRegionId, bool withSpots)
        {
            string cachedFileName = string.Format("GetCountryList-{0}-{1}.txt", geographicRegionId, withSpots);
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                // The API takes the flag as 1 or 0, while the file name keeps True or False.
                var withSpotsInt = withSpots ? 1 : 0;
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=countries&id_georegion={1}&with_spots={2}", API_URL, geographicRegionId, withSpotsInt));
                Cache.Add(cachedFileName, cachedJson);
            }

            // The JSON is an object of id text to name; each key is parsed with the invariant
            // culture, so a non-numeric key throws.
            var items = JsonConvert.DeserializeObject<Dictionary<string, string>>(cachedJson);
            List<Country> countryList = new List<Country>(items.Count);

            countryList.AddRange(items.Select(keyValuePair => new Country(
                        Convert.ToInt32(keyValuePair.Key, CultureInfo.InvariantCulture),
                        keyValuePair.Value)));

            return countryList;
        }
    }
}
