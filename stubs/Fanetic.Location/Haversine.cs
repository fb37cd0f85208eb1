// Stand-in for Fanetic.Location.Util: great-circle distance, initial bearing and compass point
// between two positions, by the haversine formula on the Earth's mean radius.
using System;

namespace Fanetic.Location.Util
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public enum DistanceType
    {
        Miles,
        Kilometers
    }

    public class Haversine
    {
        private const double EarthRadiusKilometers = 6371.0;
        private const double EarthRadiusMiles = 3958.8;

        private static readonly string[] CompassPoints =
        {
            "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE",
            "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW"
        };

        public double Distance(Position from, Position to, DistanceType type)
        {
            double radius = type == DistanceType.Miles ? EarthRadiusMiles : EarthRadiusKilometers;
            double dLat = ToRadians(to.Latitude - from.Latitude);
            double dLon = ToRadians(to.Longitude - from.Longitude);

            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(ToRadians(from.Latitude)) * Math.Cos(ToRadians(to.Latitude)) *
                       Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            return radius * c;
        }

        /// <summary>
        /// Initial bearing from one position toward the other, in degrees 0 to 360 from north.
        /// </summary>
        public double Bearing(Position from, Position to)
        {
            double lat1 = ToRadians(from.Latitude);
            double lat2 = ToRadians(to.Latitude);
            double dLon = ToRadians(to.Longitude - from.Longitude);

            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);

            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>
        /// The nearest of the 16 compass points, each 22.5 degrees wide and centred on its bearing.
        /// </summary>
        public string GetCompassDirection(double bearing)
        {
            int index = (int)Math.Round(((bearing % 360) + 360) % 360 / 22.5) % 16;
            return CompassPoints[index];
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
