/*
 * Tests the cache's age limits and clearing, and the static service calls for spots, users,
 * forecasts and app versions. The favourites test adds and removes a spot through the service,
 * dropping the cached favourites list before each read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Fentetra.Domain;
using Fentetra.Service;
using Xunit;

namespace Fentetra.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so TestEnvironment.Reset runs before each
        /// one.
        /// </summary>
        public ServiceTests()
        {
            TestEnvironment.Reset();
        }

        [Fact]
        public void CacheMissesOldEntriesAndClearCountsWhatItDeletes()
        {
            Cache.Add("GetSpot-1.txt", "{}");
            Cache.Add("map1-1-Googlemaps.bmp", new Bitmap(12, 8));

            // With a maximum age of zero, even an entry written a moment ago is too old, so Get
            // returns null.
            Assert.Null(Cache.Get("GetSpot-1.txt", TimeSpan.Zero));
            Assert.Equal("{}", Cache.Get("GetSpot-1.txt", TimeSpan.FromHours(1)));
            Assert.Equal(new Size(12, 8), Cache.GetBitmap("map1-1-Googlemaps.bmp", TimeSpan.FromDays(1)).Size);

            // Entries are files in a "Cache" folder beside the assembly holding Cache. Setting
            // this one's write time two days back makes it fail the one-day limit below, so age is
            // judged by the file's last write time.
            string file = Path.Combine(Path.GetDirectoryName(typeof(Cache).Assembly.Location), "Cache", "GetSpot-1.txt");
            File.SetLastWriteTime(file, DateTime.Now.AddDays(-2));
            Assert.Null(Cache.Get("GetSpot-1.txt", TimeSpan.FromDays(1)));
            Assert.Null(Cache.GetBitmap("missing.bmp", TimeSpan.FromDays(1)));

            // Clearing a name with no file does not throw. After these two calls only the bitmap
            // is left, so Clear() counts 1 and a second call finds nothing.
            Cache.Clear("GetSpot-1.txt");
            Cache.Clear("missing.txt");
            Assert.Equal(1, Cache.Clear());
            Assert.Equal(0, Cache.Clear());
        }

        [Fact]
        public void CallsForACallerGiveSpotsFavouritesForecastXmlAndVersion()
        {
            Assert.Equal(15, SpotService.GetSpotList().Count);
            Assert.Empty(SpotService.GetFavouriteSpots("free", "free123"));
            Assert.Equal(new[] { 1001, 1201 }, SpotService.GetFavouriteSpots("demo", "demo123").Select(s => s.id_spot));

            var xml = SpotService.GetForecastXml(1001, "demo", "demo123");
            Assert.Equal("fentetra", xml.DocumentElement.Name);
            Assert.Equal("Zandvoort", xml.DocumentElement["spotname"].InnerText);

            Assert.Equal("1.2", AppService.GetAppVersion().app_version);
        }

        [Fact]
        public void ServerErrorsAreThrownWithTheServersMessageAndNotCached()
        {
            // ThrowsAny accepts any exception type, so only the message is checked.
            var ex = Assert.ThrowsAny<Exception>(() => UserService.GetUser("demo", "wrong"));
            Assert.Equal("Wrong username or password", ex.Message);

            Assert.ThrowsAny<Exception>(() => SpotService.GetForecast(1002, null, null, 1));
            // The failed call leaves no entry, even when read with a one-day limit.
            Assert.Null(Cache.Get("GetForecast-1002.txt", TimeSpan.FromDays(1)));
        }

        [Fact]
        public void IsLatestVersionComparesMajorAndMinorWithTheServer()
        {
            // Checked against the server's 1.2: 1.0 and 0.9 are older, while 1.2 and 2.0 count as
            // latest.
            Assert.False(AppService.IsLatestVersion(new Version(1, 0)));
            Assert.False(AppService.IsLatestVersion(new Version(0, 9)));
            Assert.True(AppService.IsLatestVersion(new Version(1, 2)));
            Assert.True(AppService.IsLatestVersion(new Version(2, 0)));
        }

        [Fact]
        public void FavouritesListShowsAnAddedAndARemovedSpotOnceItsCacheIsDropped()
        {
            ModifyFavouriteSpotResult added = SpotService.AddFavouriteSpot(1003, "demo", "demo123");
            Assert.Contains("Scheveningen", added.message);
            // As TouchGuiForm does after adding or removing.
            Cache.Clear("GetFavouriteAndCustomSpots-demo.txt");
            Assert.Contains(1003, SpotService.GetFavouriteAndCustomSpots("demo", "demo123").Select(s => s.id_spot));

            ModifyFavouriteSpotResult removed = SpotService.RemoveFavouriteSpot(1003, "demo", "demo123");
            Assert.Contains("removed", removed.message);
            Cache.Clear("GetFavouriteAndCustomSpots-demo.txt");
            Assert.DoesNotContain(1003, SpotService.GetFavouriteAndCustomSpots("demo", "demo123").Select(s => s.id_spot));
        }
    }
}
