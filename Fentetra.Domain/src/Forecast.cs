/*
 * Holds one model run's output for a spot: the model id and name, the run start in UTC and shifted
 * to local time, and per-variable series. Each series dictionary is keyed by the hour offset from
 * the run start, as text, and holds either numbers or strings. DayDate and Hour use the same keys
 * to label each offset with a weekday and a local hour.
 */
using System;
using System.Collections.Generic;

namespace Fentetra.Domain
{
    public class Forecast
    {
        public int id_model { get; set; }
        public string model_name { get; set; }
        public DateTime initdate { get; set; }
        public DateTime localtime { get; set; }
        public string initstamp { get; set; }

        public Dictionary<string, double>  Temperature { get; set; }
        public Dictionary<string, double>  Gusts { get; set; }
        public Dictionary<string, double>  Windspeed { get; set; }
        public Dictionary<string, double>  WindDirection { get; set; }
        public Dictionary<string, string> WindDirectionName { get; set; }


        public Dictionary<string, string> TotalCloudCover { get; set; }
        public Dictionary<string, string> LowCloudCover { get; set; }
        public Dictionary<string, string> MiddleCloudCover { get; set; }
        public Dictionary<string, string> HighCloudCover { get; set; }
        public Dictionary<string, string> WaveDirectionName { get; set; }
        public Dictionary<string, string> SignificantWaveHeight { get; set; }
        public Dictionary<string, string> PeakWavePeriod { get; set; }
        public Dictionary<string, string> DirectionDominantWaves { get; set; }
        public Dictionary<string, string> PrecipitationLast1Hour { get; set; }
        public Dictionary<string, string> PrecipitationLast3Hour { get; set; }

        public Dictionary<string, string> DayDate { get; set; }
        public Dictionary<string, string> Hour { get; set; }

        /// <summary>
        /// Only DayDate and Hour start empty; every other series stays null until it is filled.
        /// </summary>
        public Forecast()
        {
            DayDate = new Dictionary<string, string>();
            Hour = new Dictionary<string, string>();
        }
    }
}
