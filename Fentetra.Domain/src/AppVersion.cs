/*
 * Holds a version string and URL; Major and Minor split app_version on dots and parse parts 0 and
 * 1 as invariant integers, giving 0 when it is null or empty.
 */
using System;
using System.Globalization;

namespace Fentetra.Domain
{
    public class AppVersion
    {
        public string app_version { get; set; }

        public string app_url { get; set; }

        public int Major
        {
            get
            {
                if (!string.IsNullOrEmpty(app_version))
                {
                    return Convert.ToInt32(app_version.Split('.')[0], CultureInfo.InvariantCulture);
                }

                return 0;
            }
        }

        public int Minor
        {
            get
            {
                if (!string.IsNullOrEmpty(app_version))
                {
                    // For "2.5.1" this gives 5; a version without a dot throws
                    // IndexOutOfRangeException.
                    return Convert.ToInt32(app_version.Split('.')[1], CultureInfo.InvariantCulture);
                }

                return 0;
            }
        }
    }
}
