/*
 * Builds a spot's forecast from a JObject: the constructor fills a Spot from top-level fields,
 * then walks the ids in the models array. For each id it adds a Model, and if a forecast.<id>
 * object exists it builds a Forecast whose series are chosen per model id by a switch and
 * deserialized by GetDictionaryItems. Weekday and hour labels are then derived from the keys of
 * the direction-name series, and a Forecast is kept only when that produced labels. Any series
 * that cannot be read aborts construction with CreateForecastItemException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fentetra.Domain
{
    public class SpotForecast
    {
        /// <summary>
        /// Null after the parameterless constructor; the JSON constructor always creates it.
        /// </summary>
        public Spot Spot { get; set; }

        /// <summary>
        /// Holds only forecasts that passed the label check, in the order of the models loop, so
        /// its indexes need not match ModelList.
        /// </summary>
        public List<Forecast> ForecastList { get; set; }

        /// <summary>
        /// Gets one entry per id in the models array, whether or not forecast data exists for that
        /// id.
        /// </summary>
        public List<Model> ModelList { get; set; }

        /// <summary>
        /// Not set by the JSON parsing; it stays false unless a caller assigns it.
        /// </summary>
        public bool FromCache { get; set; }

        public SpotForecast()
        {
            ForecastList = new List<Forecast>();
            ModelList = new List<Model>();
        }

        /// <summary>
        /// Spot and both lists must exist before ConvertJsonToSpotForecast runs, because it writes
        /// Spot fields and adds to the lists directly.
        /// </summary>
        public SpotForecast(JObject jObject)
        {
            Spot = new Spot();
            ForecastList = new List<Forecast>();
            ModelList = new List<Model>();

            ConvertJsonToSpotForecast(jObject);
        }


        /// <summary>
        /// Spot fields are read first because CreateForecastList needs Spot.gmt_hour_offset for
        /// local times; with the loop run earlier, local times would equal UTC because the offset
        /// would still be 0.
        /// </summary>
        private void ConvertJsonToSpotForecast(JObject o)
        {
            // id_spot and gmt_hour_offset are read with no null check, so both keys must be
            // present and hold values that parse under the invariant culture, such as "2" or
            // "5.5".
            Spot.id_spot =  Convert.ToInt32(o.SelectToken("id_spot").Value<string>(), CultureInfo.InvariantCulture);
            Spot.spotname = (string) o.SelectToken("spotname");
            Spot.country = (string) o.SelectToken("country");
            // Optional fields fall back to 0 or an empty string when the key is absent; spotname
            // and country become null instead.
            Spot.id_country = o.SelectToken("id_country") != null ? Convert.ToInt32(o.SelectToken("id_country").Value<string>(), CultureInfo.InvariantCulture) : 0;
            Spot.gmt_hour_offset = Convert.ToDouble(o.SelectToken("gmt_hour_offset").Value<string>(), CultureInfo.InvariantCulture);
            Spot.sunrise = o.SelectToken("sunrise") != null ? ((string)o.SelectToken("sunrise")) : string.Empty;
            Spot.sunset = o.SelectToken("sunset") != null ? ((string)o.SelectToken("sunset")) : string.Empty;
            Spot.sst = o.SelectToken("sst") != null ? Convert.ToInt32(o.SelectToken("sst").Value<string>(), CultureInfo.InvariantCulture) : 0;
            Spot.lat = o.SelectToken("lat") != null ? Convert.ToDouble(o.SelectToken("lat").Value<string>(), CultureInfo.InvariantCulture) : 0;
            Spot.lon = o.SelectToken("lon") != null ? Convert.ToDouble(o.SelectToken("lon").Value<string>(), CultureInfo.InvariantCulture) : 0;

            // The models key must exist; the ids are sorted as text and then reversed, so ["3",
            // "21", "10"] becomes "3", "21", "10" rather than numeric order, and this is the order
            // of ModelList and ForecastList.
            var models = o.SelectToken("models").Select(s => (string) s).ToList();
            models.Sort();
            models.Reverse();

            // The Model is added before its forecast is built, so a model with no forecast data
            // still appears in ModelList.
            foreach (var model in models)
            {
                // Each id must parse as an integer; a non-numeric entry throws FormatException and
                // stops the whole parse.
                int modelId = Convert.ToInt32(model, CultureInfo.InvariantCulture);
                ModelList.Add(new Model(modelId));
                CreateForecastList(o, modelId);
            }
        }

        /// <summary>
        /// Builds at most one Forecast for a model id and appends it to ForecastList; nothing is
        /// added when forecast.&lt;id&gt; is missing or no day labels result.
        /// </summary>
        private void CreateForecastList(JObject o, int modelId)
        {
            // The path uses the parsed id, so an entry "03" in models looks for forecast.3.
            if (o.SelectToken(string.Format("forecast.{0}", modelId)) != null)
            {
                var forecast = new Forecast();
                // The placeholder is replaced just below by model_name from the JSON.
                forecast.model_name = "NOT SET";
                forecast.id_model = modelId;
                // initstamp, model_name and initdate are required once forecast.<id> exists;
                // model_name and initdate have quote characters stripped.
                forecast.initstamp = o.SelectToken(string.Format("forecast.{0}.initstamp", modelId)).ToString();
                forecast.model_name = o.SelectToken(string.Format("forecast.{0}.model_name", modelId)).ToString().Replace("\"",string.Empty);
                var initdate = o.SelectToken(string.Format("forecast.{0}.initdate", modelId)).ToString();
                initdate = initdate.Replace("\"", string.Empty);

                // parse initdate from string yyyy-mm-dd hh:mm:ss
                var ymonth = Convert.ToInt16(initdate.Substring(5, 2), CultureInfo.InvariantCulture);
                var yday = Convert.ToInt16(initdate.Substring(8, 2), CultureInfo.InvariantCulture);
                var yyear = Convert.ToInt16(initdate.Substring(0, 4), CultureInfo.InvariantCulture);
                var yhour = Convert.ToInt16(initdate.Substring(11, 2), CultureInfo.InvariantCulture);
                var ymin = Convert.ToInt16(initdate.Substring(14, 2), CultureInfo.InvariantCulture);
                var ysec = Convert.ToInt16(initdate.Substring(17, 2), CultureInfo.InvariantCulture);

                // initdate is read by fixed positions (characters 0-3 year, 5-6 month, 8-9 day,
                // 11-12 hour, 14-15 minute, 17-18 second), so any other layout throws or yields
                // wrong fields; the result is marked UTC.
                forecast.initdate = new DateTime(yyear, ymonth, yday, yhour, ymin, ysec, DateTimeKind.Utc);
                // Local run time is UTC plus the spot offset, e.g. 06:00 UTC with offset 5.5 gives
                // 11:30.
                forecast.localtime = forecast.initdate.AddHours(Spot.gmt_hour_offset);

                // Each case picks which series to load for that model and under which JSON keys; a
                // listed key that is missing throws through GetDictionaryItems. Models 3, 4 and 24
                // read temperature from TMPE and the others from TMP; 3 and 4 fill
                // PrecipitationLast3Hour from APCP, the others PrecipitationLast1Hour from APCP1.
                switch (modelId)
                {
                    case 3:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMPE");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.PrecipitationLast3Hour = GetDictionaryItems<string>(modelId, o, "APCP");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 4:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMPE");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.PrecipitationLast3Hour = GetDictionaryItems<string>(modelId, o, "APCP");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    // Model 10 loads only wave series, and its labels later come from
                    // WaveDirectionName instead of WindDirectionName.
                    case 10:
                        forecast.SignificantWaveHeight = GetDictionaryItems<string>(modelId, o, "HTSGW");
                        forecast.PeakWavePeriod = GetDictionaryItems<string>(modelId, o, "PERPW");
                        forecast.DirectionDominantWaves = GetDictionaryItems<string>(modelId, o, "DIRPW");
                        forecast.WaveDirectionName = GetDictionaryItems<string>(modelId, o, "WAVEDIRNAME");
                        break;
                    case 14:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    // These ids, like the default case, load no series, so WindDirectionName stays
                    // null, no labels are made and the forecast is not added.
                    case 15:
                        break;
                    case 16:
                        break;
                    case 17:
                        break;
                    case 18:
                        break;
                    case 19:
                        // Model 19 sets no WindDirectionName, so it gets no day labels and is not
                        // added to ForecastList; model 22 behaves the same way.
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        break;
                    case 20:
                        break;
                    case 21:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 22:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 23:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 24:
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMPE");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 25:
                        break;
                    case 26:
                        break;
                    case 27:
                        break;
                    case 28:
                        break;
                    case 29:
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 30:
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 31:
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        break;
                    case 32:
                        forecast.Windspeed = GetDictionaryItems<double>(modelId, o, "WINDSPD");
                        forecast.WindDirection = GetDictionaryItems<double>(modelId, o, "WINDDIR");
                        forecast.WindDirectionName = GetDictionaryItems<string>(modelId, o, "WINDIRNAME");
                        forecast.Gusts = GetDictionaryItems<double>(modelId, o, "GUST");
                        forecast.TotalCloudCover = GetDictionaryItems<string>(modelId, o, "TCDC");
                        forecast.HighCloudCover = GetDictionaryItems<string>(modelId, o, "HCDC");
                        forecast.LowCloudCover = GetDictionaryItems<string>(modelId, o, "LCDC");
                        forecast.PrecipitationLast1Hour = GetDictionaryItems<string>(modelId, o, "APCP1");
                        forecast.MiddleCloudCover = GetDictionaryItems<string>(modelId, o, "MCDC");
                        forecast.Temperature = GetDictionaryItems<double>(modelId, o, "TMP");
                        break;
                    default:
                        break;
                }

                // Labels are keyed by the hours of the direction-name series, so only the offsets
                // present there get DayDate and Hour entries, even if other series have more keys.
                if (modelId != 10)
                {
                    CreateForecastDayDate(forecast, forecast.WindDirectionName);
                    CreateForecastTime(forecast, forecast.WindDirectionName);
                }

                // The two conditions are exclusive, so each label dictionary is filled once and
                // Add never meets a repeated key.
                if (modelId == 10)
                {
                    CreateForecastDayDate(forecast, forecast.WaveDirectionName);
                    CreateForecastTime(forecast, forecast.WaveDirectionName);
                }

                // make sure we have days
                if (forecast.DayDate.Count != 0)
                {
                    // An empty DayDate means the label source was null or empty, so such a
                    // forecast is left out.
                    ForecastList.Add(forecast);
                }
            }
        }

        /// <summary>
        /// Reads forecast.&lt;modelId&gt;.&lt;key&gt; and deserializes it into a dictionary of T; a
        /// missing token, or a value that does not convert to T such as text in a numeric series,
        /// is rethrown as CreateForecastItemException naming the model and key.
        /// </summary>
        private static Dictionary<string, T> GetDictionaryItems<T>(int modelId, JObject o, string key)
        {
            try
            {
                var jToken = o.SelectToken(string.Format("forecast.{0}.{1}", modelId, key));
                return JsonConvert.DeserializeObject<Dictionary<string, T>>(jToken.ToString());
            }
            catch (Exception ex)
            {
                // For model 3 and GUST the message reads "Error loading forecast 'Model: 3 Item:
                // GUST'", with the original exception kept as InnerException.
                throw new CreateForecastItemException(string.Format("Model: {0} Item: {1}", modelId, key), ex);
            }
        }

        /// <summary>
        /// Each key is an hour offset from the run; adding it to localtime gives the weekday,
        /// stored as the first two letters of the invariant abbreviation, e.g. localtime 22:00 on a
        /// Monday plus key "3" gives "Tu".
        /// </summary>
        private static void CreateForecastDayDate(Forecast forecast, Dictionary<string, string> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    // Keys must parse as invariant doubles; a non-numeric key throws
                    // FormatException.
                    var forecastHours = Convert.ToDouble(item.Key, CultureInfo.InvariantCulture);
                    var day = forecast.localtime.AddHours(forecastHours).ToString("ddd", CultureInfo.InvariantCulture);
                    forecast.DayDate.Add(item.Key, day.Substring(0, 2));
                }
            }
        }

        /// <summary>
        /// Same walk as CreateForecastDayDate, but stores the two-digit 24-hour local hour plus
        /// "h", e.g. localtime 08:00 with key "3" gives "11h" and key "18" gives "02h" of the next
        /// day.
        /// </summary>
        private static void CreateForecastTime(Forecast forecast, Dictionary<string, string> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    var forecastHours = Convert.ToDouble(item.Key, CultureInfo.InvariantCulture);
                    var hour = forecast.localtime.AddHours(forecastHours).ToString("HH", CultureInfo.InvariantCulture);
                    forecast.Hour.Add(item.Key, hour + "h");
                }
            }
        }
    }

    /// <summary>
    /// Wraps failures from GetDictionaryItems so the message names the model and item that could
    /// not be loaded; it is internal, so code outside the assembly can catch it only as Exception.
    /// </summary>
    internal class CreateForecastItemException : Exception
    {
        public CreateForecastItemException(string item, Exception exception)
            : base(string.Format("Error loading forecast '{0}'", item), exception)
        {
        }
    }
}
