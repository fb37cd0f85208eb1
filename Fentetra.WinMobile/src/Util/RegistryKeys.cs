/*
 * Names the registry values that the application reads and writes through RegistryUtil. Each
 * property returns its own name as the value name, so callers pass RegistryKeys.Map rather than a
 * literal.
 */
namespace Fentetra.WinMobile.Util
{
    public struct RegistryKeys
    {
        public static string SpotCacheDays { get { return "SpotCacheDays"; } }
        public static string ForecastCacheHours { get { return "ForecastCacheHours"; } }
        public static string SpotId { get { return "SpotId"; } }
        public static string Username { get { return "Username"; } }
        public static string Password { get { return "Password"; } }
        public static string Map { get { return "Map"; } }
        public static string ProAccount { get { return "ProAccount"; } }
        public static string AcceptedTermsConditions { get { return "AcceptedTermsConditions"; } }
        public static string LastCheckLatestVersion { get { return "LastCheckLatestVersion"; } }
    }
}
