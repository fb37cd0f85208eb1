/*
 * Holds the API address and cache lifetimes that the derived service classes share.
 */
namespace Fentetra.Service
{
    public class ServiceBase
    {
        /// <summary>
        /// Taken from an environment variable when set, otherwise a built-in address.
        /// </summary>
        internal static readonly string API_URL = System.Environment.GetEnvironmentVariable("FENTETRA_API_URL") ?? "https://www.forecast.example:444/int/jsonapi.php";
        internal const int CACHE_TIMESPAN_DAYS = 30;
        internal const int CACHE_TIMESPAN_HOURS = 1;
        internal const int CACHE_TIMESPAN_MINUTES = 30;
    }
}
