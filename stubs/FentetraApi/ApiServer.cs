// Stand-in for the forecast server's JSON API (not the real server), written for local runs and tests.
// It answers the client's jsonapi.php queries from data.json and, for requests that reach it through
// http_proxy, draws placeholder static map images.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FentetraApi
{
    public class ApiServer : IDisposable
    {
        private const int ErrorUnknownQuery = 1;
        private const int ErrorBadParameter = 2;
        private const int ErrorCredentials = 3;
        private const int ErrorUnknownId = 4;
        private const int ErrorNoForecast = 5;

        private static readonly string[] CompassNames =
        {
            "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE",
            "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW"
        };

        // Series sent as JSON numbers; every other series is sent as strings.
        private static readonly string[] NumericSeries = { "GUST", "WINDSPD", "WINDDIR", "TMP", "TMPE" };

        private readonly ApiData data;
        private readonly object sync = new object();
        private HttpListener listener;
        private Thread thread;
        private volatile bool running;

        public ApiServer(string dataFile, int port)
        {
            data = JsonConvert.DeserializeObject<ApiData>(File.ReadAllText(dataFile, Encoding.UTF8));
            Port = port == 0 ? FindFreePort() : port;
        }

        public int Port { get; private set; }

        public static int FindFreePort()
        {
            var tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            int port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            tcpListener.Stop();
            return port;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://*:{0}/", Port));
            listener.Start();
            running = true;
            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Name = "FentetraApi";
            thread.Start();
        }

        public void Stop()
        {
            if (!running)
            {
                return;
            }

            running = false;
            listener.Close();
            thread.Join(2000);
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            while (running)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    if (!running)
                    {
                        break;
                    }
                    continue;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("FentetraApi: " + ex);
                    try
                    {
                        context.Response.StatusCode = 500;
                    }
                    catch (Exception)
                    {
                        // Headers already sent.
                    }
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string host = request.Url.Host.ToLowerInvariant();
            bool proxied = request.RawUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || request.RawUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase);

            // Requests for these two map hosts get a drawn placeholder rather than map imagery
            // from those services, and any other proxied URL gets a 404 instead of being fetched
            // the way a real HTTP proxy would fetch it.
            if (host == "maps.google.com" || host == "ojw.dev.openstreetmap.org")
            {
                AnswerMap(context.Response, host, request.Url.AbsolutePath, request.QueryString);
                return;
            }
            if (proxied)
            {
                WriteText(context.Response, 404, "Not found: " + request.RawUrl);
                return;
            }

            JObject answer;
            lock (sync)
            {
                try
                {
                    answer = Answer(request.QueryString, request.Url);
                }
                catch (ApiException ex)
                {
                    answer = new JObject { { "error_id", ex.ErrorId }, { "error_message", ex.Message } };
                }
            }

            byte[] body = new UTF8Encoding(false).GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private JObject Answer(NameValueCollection query, Uri url)
        {
            string q = query["q"];
            switch (q)
            {
                case "geo_regions":
                    return ToIdNameObject(data.areas.Select(a => new KeyValuePair<int, string>(a.id, a.name)));

                case "countries":
                {
                    int areaId = RequireInt(query, "id_georegion");
                    Area area = Find(data.areas, a => a.id == areaId, "geographic area", areaId);
                    bool withSpots = ReadFlag(query, "with_spots");
                    var countries = data.countries
                        .Where(c => c.id_area == area.id && (!withSpots || PublicSpots().Any(s => s.id_country == c.id)));
                    return ToIdNameObject(countries.Select(c => new KeyValuePair<int, string>(c.id, c.name)));
                }

                case "regions":
                {
                    CountryData country = FindCountry(RequireInt(query, "id_country"));
                    bool withSpots = ReadFlag(query, "with_spots");
                    var regions = data.regions
                        .Where(r => r.id_country == country.id && (!withSpots || PublicSpots().Any(s => s.id_region == r.id)));
                    return ToIdNameObject(regions.Select(r => new KeyValuePair<int, string>(r.id, r.name)));
                }

                case "spots":
                    if (!string.IsNullOrEmpty(query["id_region"]))
                    {
                        int regionId = RequireInt(query, "id_region");
                        RegionData region = Find(data.regions, r => r.id == regionId, "region", regionId);
                        return SpotCollection(PublicSpots().Where(s => s.id_region == region.id));
                    }
                    if (!string.IsNullOrEmpty(query["id_country"]))
                    {
                        CountryData country = FindCountry(RequireInt(query, "id_country"));
                        return SpotCollection(PublicSpots().Where(s => s.id_country == country.id));
                    }
                    return SpotCollection(PublicSpots());

                case "spot":
                    return SpotJson(FindSpot(RequireInt(query, "id_spot")));

                case "forecast":
                {
                    if (!string.IsNullOrEmpty(query["username"]))
                    {
                        Authenticate(query);
                    }
                    return Forecast(FindSpot(RequireInt(query, "id_spot")));
                }

                case "user":
                    return UserJson(Authenticate(query));

                case "fc_spots":
                {
                    UserData user = Authenticate(query);
                    var custom = data.spots.Where(s => s.id_user == user.id_user);
                    return SpotCollection(user.favourites.Select(FindSpot).Concat(custom));
                }

                case "f_spots":
                    return SpotCollection(Authenticate(query).favourites.Select(FindSpot));

                case "add_f_spot":
                {
                    UserData user = Authenticate(query);
                    SpotData spot = FindSpot(RequireInt(query, "id_spot"));
                    if (user.favourites.Contains(spot.id_spot))
                    {
                        return Message("Spot '{0}' is already one of your favourites", spot.spotname);
                    }
                    user.favourites.Add(spot.id_spot);
                    return Message("Spot '{0}' added to favourites", spot.spotname);
                }

                case "remove_f_spot":
                {
                    UserData user = Authenticate(query);
                    SpotData spot = FindSpot(RequireInt(query, "id_spot"));
                    if (!user.favourites.Remove(spot.id_spot))
                    {
                        return Message("Spot '{0}' was not one of your favourites", spot.spotname);
                    }
                    return Message("Spot '{0}' removed from favourites", spot.spotname);
                }

                case "app_version":
                    return new JObject
                    {
                        { "app_version", data.app_version },
                        { "app_url", "http://" + url.Authority + data.app_path }
                    };

                default:
                    throw new ApiException(ErrorUnknownQuery, string.IsNullOrEmpty(q) ? "Missing query parameter 'q'" : "Unknown query '" + q + "'");
            }
        }

        private IEnumerable<SpotData> PublicSpots()
        {
            return data.spots.Where(s => s.id_user == 0);
        }

        private UserData Authenticate(NameValueCollection query)
        {
            string username = query["username"];
            string password = query["password"];
            UserData user = data.users.FirstOrDefault(u => !string.IsNullOrEmpty(username) && u.username == username && u.password == password);
            if (user == null)
            {
                throw new ApiException(ErrorCredentials, "Wrong username or password");
            }
            return user;
        }

        private static int RequireInt(NameValueCollection query, string name)
        {
            string text = query[name];
            if (string.IsNullOrEmpty(text))
            {
                throw new ApiException(ErrorBadParameter, "Missing parameter '" + name + "'");
            }
            int value;
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new ApiException(ErrorBadParameter, "Bad value '" + text + "' for parameter '" + name + "'");
            }
            return value;
        }

        // A missing flag means 0.
        private static bool ReadFlag(NameValueCollection query, string name)
        {
            string text = query[name];
            if (string.IsNullOrEmpty(text) || text == "0")
            {
                return false;
            }
            if (text == "1")
            {
                return true;
            }
            throw new ApiException(ErrorBadParameter, "Bad value '" + text + "' for parameter '" + name + "' (0 or 1)");
        }

        private static T Find<T>(IEnumerable<T> items, Func<T, bool> match, string kind, int id)
        {
            T item = items.FirstOrDefault(match);
            if (item == null)
            {
                throw new ApiException(ErrorUnknownId, "Unknown " + kind + " id " + id.ToString(CultureInfo.InvariantCulture));
            }
            return item;
        }

        private CountryData FindCountry(int id)
        {
            return Find(data.countries, c => c.id == id, "country", id);
        }

        private SpotData FindSpot(int id)
        {
            return Find(data.spots, s => s.id_spot == id, "spot", id);
        }

        private static JObject ToIdNameObject(IEnumerable<KeyValuePair<int, string>> items)
        {
            var result = new JObject();
            foreach (var item in items)
            {
                result.Add(item.Key.ToString(CultureInfo.InvariantCulture), item.Value);
            }
            return result;
        }

        private static JObject Message(string format, string spotname)
        {
            return new JObject { { "message", string.Format(CultureInfo.InvariantCulture, format, spotname) } };
        }

        private JObject SpotCollection(IEnumerable<SpotData> spots)
        {
            var list = new JArray(spots.Select(SpotJson));
            return new JObject { { "count", list.Count }, { "spots", list } };
        }

        private JObject SpotJson(SpotData spot)
        {
            return new JObject
            {
                { "id_spot", spot.id_spot },
                { "id_user", spot.id_user },
                { "spotname", spot.spotname },
                { "country", FindCountry(spot.id_country).name },
                { "id_country", spot.id_country },
                { "lat", spot.lat },
                { "lon", spot.lon },
                { "alt", spot.alt },
                { "tz", spot.tz },
                { "gmt_hour_offset", spot.gmt_hour_offset },
                { "sunrise", spot.sunrise },
                { "sunset", spot.sunset },
                { "sst", spot.sst }
            };
        }

        private static JObject UserJson(UserData user)
        {
            return new JObject
            {
                { "id_user", user.id_user },
                { "username", user.username },
                { "id_country", user.id_country.HasValue ? new JValue(user.id_country.Value) : JValue.CreateNull() },
                { "wind_units", user.wind_units },
                { "temp_units", user.temp_units },
                { "wave_units", user.wave_units },
                { "pro", user.pro },
                { "no_ads", user.no_ads },
                { "view_hours_from", user.view_hours_from },
                { "view_hours_to", user.view_hours_to }
            };
        }

        private JObject Forecast(SpotData spot)
        {
            Dictionary<string, ModelForecast> models;
            if (data.forecasts == null || !data.forecasts.TryGetValue(spot.id_spot.ToString(CultureInfo.InvariantCulture), out models))
            {
                throw new ApiException(ErrorNoForecast, "No forecast for spot '" + spot.spotname + "'");
            }

            var forecast = new JObject();
            foreach (var model in models)
            {
                forecast.Add(model.Key, ModelBlock(model.Value));
            }

            return new JObject
            {
                { "id_spot", spot.id_spot },
                { "spotname", spot.spotname },
                { "country", FindCountry(spot.id_country).name },
                { "id_country", spot.id_country },
                { "gmt_hour_offset", spot.gmt_hour_offset },
                { "sunrise", spot.sunrise },
                { "sunset", spot.sunset },
                { "sst", spot.sst },
                { "lat", spot.lat },
                { "lon", spot.lon },
                { "models", new JArray(models.Keys) },
                { "forecast", forecast }
            };
        }

        private static JObject ModelBlock(ModelForecast model)
        {
            DateTime init = DateTime.ParseExact(model.initdate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            long initstamp = (long)(init - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            var block = new JObject
            {
                { "initstamp", initstamp },
                { "model_name", model.model_name },
                { "initdate", init.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }
            };

            foreach (var series in model.series)
            {
                bool numeric = NumericSeries.Contains(series.Key);
                block.Add(series.Key, HourSeries(model, series.Value, v => numeric ? new JValue(v) : new JValue(v.ToString(CultureInfo.InvariantCulture))));
                if (series.Key == "WINDDIR")
                {
                    block.Add("WINDIRNAME", HourSeries(model, series.Value, v => new JValue(CompassName(v))));
                }
                if (series.Key == "DIRPW")
                {
                    block.Add("WAVEDIRNAME", HourSeries(model, series.Value, v => new JValue(CompassName(v))));
                }
            }
            return block;
        }

        private static JObject HourSeries(ModelForecast model, List<double> values, Func<double, JValue> convert)
        {
            var result = new JObject();
            for (int i = 0; i < values.Count; i++)
            {
                int hour = model.start + i * model.step;
                result.Add(hour.ToString(CultureInfo.InvariantCulture), convert(values[i]));
            }
            return result;
        }

        private static string CompassName(double degrees)
        {
            int index = (int)Math.Round(degrees / 22.5, MidpointRounding.AwayFromZero);
            return CompassNames[((index % 16) + 16) % 16];
        }

        // Map requests arrive through http_proxy, so the host is the map service's host.
        private static void AnswerMap(HttpListenerResponse response, string host, string path, NameValueCollection query)
        {
            string width, height, zoom;
            // Google Static Maps draws the area set by center or markers, but here only size and
            // zoom are read and everything else in the query is ignored, so equal size and zoom
            // always give the same image.
            if (host == "maps.google.com" && path.StartsWith("/maps/api/staticmap", StringComparison.Ordinal))
            {
                string[] size = (query["size"] ?? string.Empty).Split('x');
                width = size[0];
                height = size.Length == 2 ? size[1] : null;
                zoom = query["zoom"];
            }
            else if (host == "ojw.dev.openstreetmap.org" && path.StartsWith("/StaticMap", StringComparison.Ordinal))
            {
                width = query["w"];
                height = query["h"];
                zoom = query["z"];
            }
            else
            {
                WriteText(response, 404, "Not found: " + path);
                return;
            }

            int w, h, z;
            if (!int.TryParse(width, NumberStyles.Integer, CultureInfo.InvariantCulture, out w) || w < 1 || w > 2048
                || !int.TryParse(height, NumberStyles.Integer, CultureInfo.InvariantCulture, out h) || h < 1 || h > 2048
                || !int.TryParse(zoom, NumberStyles.Integer, CultureInfo.InvariantCulture, out z) || z < 0 || z > 25)
            {
                WriteText(response, 400, "Bad map size or zoom");
                return;
            }

            byte[] png = RenderMap(w, h, z);
            response.StatusCode = 200;
            response.ContentType = "image/png";
            response.ContentLength64 = png.Length;
            response.OutputStream.Write(png, 0, png.Length);
        }

        // Stands in for a map renderer: a fill that changes with the zoom, a centre marker and a label.
        private static byte[] RenderMap(int width, int height, int zoom)
        {
            Color fill = Color.FromArgb(255, 90 + (zoom * 47) % 160, 90 + (zoom * 89) % 160, 90 + (zoom * 131) % 160);
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                using (var font = new Font(FontFamily.GenericSansSerif, 9f))
                {
                    g.Clear(fill);
                    int cx = width / 2;
                    int cy = height / 2;
                    g.FillEllipse(Brushes.Red, cx - 4, cy - 4, 9, 9);
                    g.DrawEllipse(Pens.Black, cx - 4, cy - 4, 9, 9);
                    g.DrawString("zoom " + zoom.ToString(CultureInfo.InvariantCulture), font, Brushes.Black, 3, 3);
                }
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }

        private static void WriteText(HttpListenerResponse response, int status, string text)
        {
            byte[] body = new UTF8Encoding(false).GetBytes(text + "\n");
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        private class ApiException : Exception
        {
            public ApiException(int errorId, string message)
                : base(message)
            {
                ErrorId = errorId;
            }

            public int ErrorId { get; private set; }
        }
    }
}
