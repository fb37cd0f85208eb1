// Stand-in for Fanetic.Location's GeoCoordinate: a latitude and longitude in degrees.
namespace Fanetic.Location
{
    public class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
