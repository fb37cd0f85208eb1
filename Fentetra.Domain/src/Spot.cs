/*
 * Describes a forecast location: ids, name, country, coordinates, altitude, time zone data, sun
 * times, and the distance, bearing and compass direction from a given position. The constructors
 * that take a current position compute those three with the Haversine helper, using the spot's own
 * coordinates as the destination. The two static comparers let a list be ordered by distance or by
 * name.
 */
using System;
using Fanetic.Location;
using Fanetic.Location.Util;

namespace Fentetra.Domain
{
    public class Spot
    {
        public int id_spot { get; set; }

        public int id_user { get; set; }

        public string spotname { get; set; }

        public string country { get; set; }

        public int id_country { get; set; }

        public double lat { get; set; }

        public double lon { get; set; }

        public int alt { get; set; }

        public string tz { get; set; }

        /// <summary>
        /// Hours to add to UTC to get local time; SpotForecast uses it to shift model run times,
        /// and it may be fractional.
        /// </summary>
        public double gmt_hour_offset { get; set; }

        public string sunrise { get; set; }

        public string sunset { get; set; }

        public int sst { get; set; }

        /// <summary>
        /// Kilometres from the position passed to a constructor; stays 0 when no position was
        /// given.
        /// </summary>
        public double Distance { get; set; }
        public double Bearing { get; set; }
        public string Direction { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public bool FromCache { get; set; }

        public Spot()
        {
        }

        public Spot(int id, string name)
        {
            id_spot = id;
            spotname = name;
        }

        public Spot(string name, GeoCoordinate latLong)
        {
            spotname = name;
            lat = latLong.Latitude;
            lon = latLong.Longitude;
        }

        public Spot(string name, GeoCoordinate latLong, GeoCoordinate currentPosition)
        {
            spotname = name;
            lat = latLong.Latitude;
            lon = latLong.Longitude;

            // Without a position, Distance, Bearing and Direction keep their defaults (0, 0,
            // null), so SortByDistance places such spots first.
            if (currentPosition != null)
            {
                Position p1 = new Position();
                p1.Latitude = currentPosition.Latitude; 
                p1.Longitude = currentPosition.Longitude; 
                Position p2 = new Position(); 
                p2.Latitude = lat; 
                p2.Longitude = lon;
                Haversine hr = new Haversine();
                this.Distance = hr.Distance(p1, p2, DistanceType.Kilometers);
                this.Bearing = hr.Bearing(p1, p2);
                // Direction is derived from the bearing just computed, so Bearing must be set
                // before this call.
                this.Direction = hr.GetCompassDirection(Bearing);
            }
        }


        public Spot(string name, GeoCoordinate latLong, DateTime lastUpdate, GeoCoordinate currentPosition)
        {
            spotname = name;
            lat = latLong.Latitude;
            lon = latLong.Longitude;
            LastUpdateTime = lastUpdate;

            if (currentPosition != null)
            {
                Position p1 = new Position();
                p1.Latitude = currentPosition.Latitude;
                p1.Longitude = currentPosition.Longitude;
                Position p2 = new Position();
                p2.Latitude = lat;
                p2.Longitude = lon;
                Haversine hr = new Haversine();
                this.Distance = hr.Distance(p1, p2, DistanceType.Kilometers);
                this.Bearing = hr.Bearing(p1, p2);
                this.Direction = hr.GetCompassDirection(Bearing);
            }
        }

        /// <summary>
        /// Comparison&lt;Spot&gt; for List.Sort, ascending by distance, e.g. 2.5 km sorts before 10
        /// km.
        /// </summary>
        public static int SortByDistance(Spot x, Spot y)
        {
            return x.Distance.CompareTo(y.Distance);
        }

        public static int SortBySpotName(Spot x, Spot y)
        {
            // Uses culture-sensitive string comparison; a null spotname on x throws
            // NullReferenceException.
            return x.spotname.CompareTo(y.spotname);        
        }

        public override string ToString()
        {
            return spotname;
        }
        }
    }
