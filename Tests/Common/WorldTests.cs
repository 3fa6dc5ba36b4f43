/*
 * Checks WorldLocation's distances across tile boundaries and its normalisation into a tile. It
 * also checks the latitude-longitude conversion onto the tile grid, and which of two clock times
 * counts as later when midnight lies between them.
 */
using Microsoft.Xna.Framework;
using NORVELIN.Common;
using Xunit;

namespace Tests.Common
{
    public class WorldTests
    {
        [Fact]
        public void DistanceCountsTheTilesBetween()
        {
            // 2048 - 1000 - 1000 = 48 m east, -2048 + 500 = -1548 m north.
            var a = new WorldLocation(0, 0, 1000, 5, 0);
            var b = new WorldLocation(1, -1, -1000, 9, 500);
            Assert.Equal(new Vector2(48, -1548), WorldLocation.GetDistance2D(a, b));
            Assert.Equal(48 * 48 + 1548 * 1548, WorldLocation.GetDistanceSquared2D(ref a, ref b));
            // The full squared distance also counts the height difference: 9 - 5 = 4, and 4
            // squared adds 16.
            Assert.Equal(48 * 48 + 1548 * 1548 + 16, WorldLocation.GetDistanceSquared(a, b));
            var c = new WorldLocation(0, 0, 3000, 0, -1500);
            // Tiles are 2048 m. X 3000 moves one tile up, leaving 3000 - 2048 = 952; Z -1500 moves
            // one tile down, leaving -1500 + 2048 = 548.
            c.Normalize();
            Assert.True(c == new WorldLocation(1, -1, 952, 0, 548));
        }

        [Fact]
        public void LatLonGivesMetresOnTheGrid()
        {
            // On the 30° meridian at 30° N, 0.01° east is R cos 30° · 0.01° = 962.9 m, 0.01° north 1111.9 m.
            var conversion = new WorldLatLon();
            int tx = 0, tz = 0; float x = 0, z = 0;
            conversion.ConvertCTW(30, 30, ref tx, ref tz, ref x, ref z);
            // o takes the first result before the second call overwrites the same variables.
            // Height is 0, so only the converted X and Z count.
            var o = new WorldLocation(tx, tz, x, 0, z);
            conversion.ConvertCTW(30.01, 30.01, ref tx, ref tz, ref x, ref z);
            var d = WorldLocation.GetDistance2D(o, new WorldLocation(tx, tz, x, 0, z));
            Assert.InRange(d.X, 962.5f, 963.5f);
            Assert.InRange(d.Y, 1111.5f, 1112.5f);
        }

        [Fact]
        public void LatestTimeWrapsAtMidnight()
        {
            // With no midnight between them, the larger time is the later one.
            Assert.Equal(27000, CompareTimes.LatestTime(25000, 27000));
            // 23:00 and 01:00: the 01:00 is the next day's, so later.
            Assert.Equal(3600, CompareTimes.LatestTime(82800, 3600));
            // The order of the arguments does not change the answer.
            Assert.Equal(3600, CompareTimes.LatestTime(3600, 82800));
        }
    }
}
