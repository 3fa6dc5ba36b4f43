/*
 * Checks track geometry on the test route by walking a Traveller over the nodes of TESTROUTE.tdb
 * with the global TSECTION.DAT, and by measuring how the route's sections join.
 */
using System;
using System.IO;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Xunit;

namespace Tests.Simulation
{
    /// <summary>Traveller and RouteGlobal on the test route: node 2 runs 100 m north, then 10° right on 500 m into junction 3,
    /// whose main route is node 4 (straight) and whose other route is node 5 (5° left on 300 m).</summary>
    public class TrackTests
    {
        static readonly string Tdb = Path.Combine(RouteFilesTests.RouteDir, "TESTROUTE.tdb"), Global = Path.Combine(RouteFilesTests.Install, "GLOBAL", "TSECTION.DAT");

        static void At(Traveller t, int node, double x, double z)
        {
            Assert.Equal(new object[] { node, -1, 2 }, new object[] { t.TrackNodeIndex, t.TileX, t.TileZ });
            Assert.Equal(x, t.X, 3);
            Assert.Equal(z, t.Z, 3);
        }

        [Fact]
        public void TravellerMovesRoundTheCurveAndThroughTheJunction()
        {
            var nodes = new TrackDatabaseFile(Tdb).TrackDB.TrackNodes;
            var t = new Traveller(new TrackSectionsFile(Global), nodes, nodes[2]);
            // 143.633 m is the 100 m straight plus 43.633 m of curve, which is 5° of the 500 m
            // radius, so X = 500(1 − cos 5°) ≈ 1.9027, Z = 100 + 500 sin 5° ≈ 143.578 and RotY is
            // 5° in radians; Move returns 0 because it covered the whole distance.
            Assert.Equal(0, t.Move(143.633f));
            At(t, 2, 1.9027, 143.5779);
            Assert.Equal(0.08727, t.RotY, 5);
            // Node 2 is 187.266 m long (100 m plus 87.266 m of 10° curve), so 63.633 m more runs
            // 20 m into node 4.
            Assert.Equal(0, t.Move(63.633f));
            At(t, 4, 11.069, 206.520);
            Assert.Equal(0, t.Move(-30));
            At(t, 2, 5.9582, 176.9593);
            // The route is switched only after the traveller has passed on the main route; from 10
            // m before the junction it now takes node 5.
            nodes[3].TrJunctionNode.SelectedRoute = 1;
            // Node 5 is 26.18 m (5° on 300 m): 41.18 m less 10 m and 26.18 m leaves 5 m unmoved,
            // which Move returns as the traveller stops at the end.
            Assert.Equal(5, t.Move(41.18f), 3);
            Assert.True(t.IsEnd);
            At(t, 7, 11.0121, 212.7717);
        }

        [Fact]
        public void TravellerPlacedByPositionMeasuresAlongTheTrack()
        {
            var nodes = new TrackDatabaseFile(Tdb).TrackDB.TrackNodes;
            var sections = new TrackSectionsFile(Global);
            // The traveller is placed 0.5 m to the side at Z = 50 on node 2's straight: 137.266 m
            // to the node's end plus 20 m into node 4 gives 157.266 m.
            var t = new Traveller(sections, nodes, -1, 2, 0.5f, 50);
            Assert.Equal(157.266, t.DistanceTo(-1, 2, 11.069f, 0, 206.52f), 2);
            // A result of -1 means no distance was found, both here with node 2 given and for the
            // copy turned backward.
            Assert.Equal(-1, t.DistanceTo(nodes[2], -1, 2, 11.069f, 0, 206.52f));
            Assert.Equal(-1, new Traveller(t, Traveller.TravellerDirection.Backward).DistanceTo(-1, 2, 11.069f, 0, 206.52f));
            Assert.Throws<Traveller.MissingTrackNodeException>(() => new Traveller(sections, nodes, -1, 2, 5, 50));
        }

        [Fact]
        public void RouteGlobalCountsJointsAndBrokenOnes()
        {
            var trk = new RouteFile(MSTS.MSTSPath.GetTRKFileName(RouteFilesTests.RouteDir));
            var fit = RouteGlobal.Measure(Global, RouteFilesTests.RouteDir, trk, new TrackDatabaseFile(Tdb).TrackDB.TrackNodes);
            Assert.Equal(new object[] { 2, 0, 5, 0, true }, new object[] { fit.Joints, fit.Broken, fit.Sections, fit.Missing, fit.Fits });
            // Node 4's second section stored 10 m east of where its first one ends.
            var moved = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tdb");
            // Only a temp copy of the database is edited.
            File.WriteAllText(moved, File.ReadAllText(Tdb).Replace("24.96 0 285.305", "34.96 0 285.305"));
            fit = RouteGlobal.Measure(Global, RouteFilesTests.RouteDir, trk, new TrackDatabaseFile(moved).TrackDB.TrackNodes);
            // The copy is removed before the assertions run.
            File.Delete(moved);
            Assert.Equal(new object[] { 2, 1, false }, new object[] { fit.Joints, fit.Broken, fit.Fits });
        }
    }
}
