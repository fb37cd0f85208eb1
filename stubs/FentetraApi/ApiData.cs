// Stand-in for the forecast server's JSON API (not the real server), written for local runs and tests.
// These classes mirror the layout of data.json.

using System.Collections.Generic;

namespace FentetraApi
{
    internal class ApiData
    {
        public string app_version { get; set; }
        public string app_path { get; set; }
        public List<Area> areas { get; set; }
        public List<CountryData> countries { get; set; }
        public List<RegionData> regions { get; set; }
        public List<SpotData> spots { get; set; }
        public List<UserData> users { get; set; }

        // Spot id -> model id -> forecast block.
        public Dictionary<string, Dictionary<string, ModelForecast>> forecasts { get; set; }
    }

    internal class Area
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    internal class CountryData
    {
        public int id { get; set; }
        public string name { get; set; }
        public int id_area { get; set; }
    }

    internal class RegionData
    {
        public int id { get; set; }
        public string name { get; set; }
        public int id_country { get; set; }
    }

    internal class SpotData
    {
        public int id_spot { get; set; }
        public int id_user { get; set; }
        public string spotname { get; set; }
        public int id_country { get; set; }
        public int? id_region { get; set; }
        public double lat { get; set; }
        public double lon { get; set; }
        public int alt { get; set; }
        public string tz { get; set; }
        public double gmt_hour_offset { get; set; }
        public string sunrise { get; set; }
        public string sunset { get; set; }
        public int sst { get; set; }
    }

    internal class UserData
    {
        public int id_user { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public int? id_country { get; set; }
        public string wind_units { get; set; }
        public string temp_units { get; set; }
        public string wave_units { get; set; }
        public bool pro { get; set; }
        public bool no_ads { get; set; }
        public int view_hours_from { get; set; }
        public int view_hours_to { get; set; }
        public List<int> favourites { get; set; }
    }

    internal class ModelForecast
    {
        public string model_name { get; set; }

        // UTC, "yyyy-MM-dd HH:mm:ss".
        public string initdate { get; set; }

        // Hour of the first value and hours between values.
        public int start { get; set; }
        public int step { get; set; }

        // Series name -> values, one per hour.
        public Dictionary<string, List<double>> series { get; set; }
    }
}
