/*
 * Retrieves spots, spot lists, forecasts and a user's favourite spots from the forecast API, and
 * adds or removes favourites. The read methods share one pattern: look up a named cache file with
 * a maximum age, fetch and store the JSON on a miss, then deserialize it. The favourite changes
 * and the XML forecast go to the server on every call. GetSpot and GetForecast also report whether
 * the answer came from the cache, and user names and passwords are escaped before they enter a
 * query string or a file name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Fentetra.Domain;
using Fentetra.Service.Util;

namespace Fentetra.Service
{
    public class SpotService : ServiceBase
    {
        public static Spot GetSpot(int id, double cacheTimespanDays)
        {
            // Stays true unless the server is asked below, so callers can tell cached data from
            // fresh.
            bool isFromCache = true;

            // -1 asks for the default of 30 days; any other value, fractional ones too, is used as
            // given, so 0.5 passes a twelve-hour maximum age.
            if (cacheTimespanDays == -1)
                cacheTimespanDays = CACHE_TIMESPAN_DAYS;
            
            string cachedFileName = string.Format("GetSpot-{0}.txt", id);
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(cacheTimespanDays));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=spot&id_spot={1}", API_URL, id));
                Cache.Add(cachedFileName, cachedJson);
                isFromCache = false;
            }

            Spot spot  = JsonConvert.DeserializeObject<Spot>(cachedJson);
            spot.FromCache = isFromCache;

            return spot;
        }

        public static List<Spot> GetSpotListByRegion(int regionId) 
        {
            string cachedFileName = string.Format("GetSpotListByRegion-{0}.txt", regionId);
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=spots&id_region={1}", API_URL, regionId));
                Cache.Add(cachedFileName, cachedJson);
            }
            
            // A null result from deserializing, as for a JSON null, is replaced with an empty
            // collection before its spots are read.
            SpotCollection spots = JsonConvert.DeserializeObject<SpotCollection>(cachedJson) ?? new SpotCollection();

            return spots.spots;
        }

        public static List<Spot> GetSpotListByCountry(int countryId)
        {
            string cachedFileName = string.Format("GetSpotListByCountry-{0}.txt", countryId);
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=spots&id_country={1}", API_URL, countryId));
                Cache.Add(cachedFileName, cachedJson);
            }

            SpotCollection spots = JsonConvert.DeserializeObject<SpotCollection>(cachedJson) ?? new SpotCollection();

            return spots.spots;
        }

        public static SpotForecast GetForecast(int spotId, string username, string password, double cacheTimespanHours)
        {
            bool isFromCache = true;

            // -1 selects the default of one hour; a value such as 3 keeps a forecast for three
            // hours.
            if (cacheTimespanHours == -1)
                cacheTimespanHours = CACHE_TIMESPAN_HOURS;
            
            // The file name holds only the spot id, so the user name and password do not change
            // which cached forecast is returned.
            string cachedFileName = string.Format("GetForecast-{0}.txt", spotId);
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromHours(cacheTimespanHours));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=forecast&id_spot={1}&id_model=all&username={2}&password={3}", API_URL, spotId, EscapeQueryValue(username), EscapeQueryValue(password)));
                Cache.Add(cachedFileName, cachedJson);
                isFromCache = false;
            }

            // The whole response is parsed as a JSON object and handed to SpotForecast; a response
            // that is not an object makes JObject.Parse throw.
            var jsonObj = JObject.Parse(cachedJson);
            var forecast = new SpotForecast(jsonObj);
            forecast.FromCache = isFromCache;
            return forecast;

        }

        public static XmlDocument GetForecastXml(int spotId, string username, string password)
        {
            // Never cached: every call makes a request, with the same query as GetForecast.
            var json = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=forecast&id_spot={1}&id_model=all&username={2}&password={3}", API_URL, spotId, EscapeQueryValue(username), EscapeQueryValue(password)));
            // The JSON is wrapped under a "fentetra" root element, because XML needs a single root
            // and the JSON may have several top-level properties.
            var xml = JsonConvert.DeserializeXmlNode(json, "fentetra");
            return xml;
        }
        
        public static List<Spot> GetFavouriteAndCustomSpots(string username, string password) 
        {
            // One cache file a username (escaped, so it stays a file in the cache folder), so a
            // list is returned only to the user it was fetched for.
            string cachedFileName = string.Format("GetFavouriteAndCustomSpots-{0}.txt", EscapeQueryValue(username));
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=fc_spots&username={1}&password={2}", API_URL, EscapeQueryValue(username), EscapeQueryValue(password)));
                Cache.Add(cachedFileName, cachedJson);
            }
            
            SpotCollection spots = JsonConvert.DeserializeObject<SpotCollection>(cachedJson) ?? new SpotCollection();

            return spots.spots;
        }

        public static List<Spot> GetFavouriteSpots(string username, string password)
        {
            // Kept in a separate file from GetFavouriteAndCustomSpots, so the two lists expire
            // independently; one file a username, as there.
            string cachedFileName = string.Format("GetFavouriteSpots-{0}.txt", EscapeQueryValue(username));
            string cachedJson = Cache.Get(cachedFileName, TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=f_spots&username={1}&password={2}", API_URL, EscapeQueryValue(username), EscapeQueryValue(password)));
                Cache.Add(cachedFileName, cachedJson);
            }

            SpotCollection spots = JsonConvert.DeserializeObject<SpotCollection>(cachedJson) ?? new SpotCollection();

            return spots.spots;
        }

        public static ModifyFavouriteSpotResult AddFavouriteSpot(int spotId, string username, string password)
        {
            // Sent straight to the server on each call; the cached favourite lists are left as
            // they are and change only when their files expire or are missing.
            string response = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=add_f_spot&id_spot={1}&username={2}&password={3}", API_URL, spotId, EscapeQueryValue(username), EscapeQueryValue(password)));
            ModifyFavouriteSpotResult modifyFavouriteSpotResult  = JsonConvert.DeserializeObject<ModifyFavouriteSpotResult>(response);

            return modifyFavouriteSpotResult;
        }

        public static ModifyFavouriteSpotResult RemoveFavouriteSpot(int spotId, string username, string password)
        {
            // Same request shape as AddFavouriteSpot with only the query name changed; the
            // server's reply is returned as deserialized.
            string response  = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=remove_f_spot&id_spot={1}&username={2}&password={3}", API_URL, spotId, EscapeQueryValue(username), EscapeQueryValue(password)));
            ModifyFavouriteSpotResult modifyFavouriteSpotResult  = JsonConvert.DeserializeObject<ModifyFavouriteSpotResult>(response);

            return modifyFavouriteSpotResult;
        }

        public static List<Spot> GetSpotList()
        {
            // All spots share one cache file with no arguments in its name.
            string cachedJson = Cache.Get("GetSpotList.txt", TimeSpan.FromDays(CACHE_TIMESPAN_DAYS));
            if (string.IsNullOrEmpty(cachedJson))
            {
                cachedJson = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&q=spots", API_URL));
                Cache.Add("GetSpotList.txt", cachedJson);
            }

            SpotCollection spots = JsonConvert.DeserializeObject<SpotCollection>(cachedJson) ?? new SpotCollection();

            return spots.spots;
        }

        /// <summary>
        /// Null or empty becomes an empty string; anything else is percent-encoded with
        /// Uri.EscapeDataString, so "a b&amp;c" becomes "a%20b%26c" and "x/y" becomes "x%2Fy",
        /// which keeps a value from ending a query parameter early or splitting a file name.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
        }
        
    }

    /// <summary>
    /// Holds the reply to adding or removing a favourite; Json.NET fills message from the reply's
    /// matching property.
    /// </summary>
    public class ModifyFavouriteSpotResult
    {
        public string message { get; set; }
    }
}
