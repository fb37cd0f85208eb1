/*
 * Wraps a spot list, starting empty, plus a count that nothing here ties to spots.Count.
 */
namespace Fentetra.Domain
{
    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

    public class SpotCollection
    {
        public int count { get; set; }

        public List<Spot> spots { get; set; }

        public SpotCollection()
        {
            this.spots = new List<Spot>();
        }
    }
}
