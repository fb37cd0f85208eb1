/*
 * Holds a user's settings: units for wind, temperature and waves, pro and ad-free flags, and a
 * from/to hour range for viewing.
 */
namespace Fentetra.Domain
{
    public class User
    {
        public int id_user { get; set; }
        public string username { get; set; }
        /// <summary>
        /// Nullable, so a user with no country is stored as null rather than an id.
        /// </summary>
        public int? id_country { get; set; }
        public string wind_units { get; set; }
        public string temp_units { get; set; }
        public string wave_units { get; set; }
        public bool pro { get; set; }
        public bool no_ads { get; set; }
        public int view_hours_from { get; set; }
        public int view_hours_to { get; set; }
    }
}
