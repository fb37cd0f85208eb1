/*
 * Checks two domain classes against fixed inputs. For Spot, it checks the distance, bearing and
 * compass direction measured from a reference position, and its two sort comparers. For
 * SpotForecast, it checks how a forecast JSON object is parsed into a model list and hourly
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fanetic.Location;
using Fentetra.Domain;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fentetra.Tests
{
    public class DomainTests
    {
        [Fact]
        public void SpotFromAPositionGetsDistanceBearingAndCompassDirection()
        {
            var prague = new GeoCoordinate(50.0755, 14.4378);
            var brno = new Spot("Brno", new GeoCoordinate(49.1951, 16.6068), prague);
            var berlin = new Spot("Berlin", new GeoCoordinate(52.5200, 13.4050), prague);

            // The checks use ranges rather than exact values, so small differences in the distance
            // and bearing formulas do not fail the test.
            Assert.InRange(brno.Distance, 183, 188);
            Assert.InRange(brno.Bearing, 118, 124);
            Assert.Equal("ESE", brno.Direction);
            Assert.InRange(berlin.Distance, 278, 284);
            Assert.Equal("NNW", berlin.Direction);

            var spots = new List<Spot> { berlin, brno };
            // Brno is nearer to the reference position but comes after Berlin by name, so the two
            // sorts must put different spots first.
            spots.Sort(Spot.SortByDistance);
            Assert.Equal("Brno", spots[0].spotname);
            spots.Sort(Spot.SortBySpotName);
            Assert.Equal("Berlin", spots[0].spotname);
        }

        [Fact]
        public void ForecastKeepsListedModelsButOnlyTablesWithHoursAndRejectsAMissingSeries()
        {
            // Model 10 is listed without data; 21 runs from 06:00 UTC at GMT+5.5.
            var json = JObject.Parse(@"{
                'id_spot': '7', 'spotname': 'Test', 'gmt_hour_offset': '5.5',
                'models': ['21', '10'],
                'forecast': { '21': {
                    'initstamp': 1, 'model_name': 'WRF 9 km', 'initdate': '2025-06-14 06:00:00',
                    'GUST': {'0': 12, '3': 14}, 'WINDSPD': {'0': 8, '3': 9}, 'WINDDIR': {'0': 10, '3': 20},
                    'WINDIRNAME': {'0': 'N', '3': 'NNE'}, 'TMP': {'0': 20, '3': 22},
                    'LCDC': {'0': '0', '3': '5'}, 'MCDC': {'0': '0', '3': '5'}, 'HCDC': {'0': '0', '3': '5'},
                    'APCP1': {'0': '0', '3': '1'}, 'TCDC': {'0': '10', '3': '20'} } } }");

            var spotForecast = new SpotForecast(json);

            Assert.Equal(new[] { 21, 10 }, spotForecast.ModelList.Select(m => m.id_model));
            // Model 10 has no block under forecast, so only one table is built, while ModelList
            // keeps both ids in their listed order.
            Forecast forecast = Assert.Single(spotForecast.ForecastList);
            // Hour key 3 is three hours after the 06:00 UTC run, which is 09:00 UTC. Adding
            // GMT+5.5 gives 14:30, which is expected as the label 14h.
            Assert.Equal("14h", forecast.Hour["3"]);
            Assert.Equal("Sa", forecast.DayDate["3"]);

            ((JObject)json.SelectToken("forecast.21")).Remove("GUST");
            // Once GUST is removed from model 21, construction must fail, and the message must
            // name both the model and the missing series.
            var ex = Assert.ThrowsAny<Exception>(() => new SpotForecast(json));
            Assert.Equal("Error loading forecast 'Model: 21 Item: GUST'", ex.Message);
        }
    }
}
