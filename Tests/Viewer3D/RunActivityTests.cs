using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Viewer3D;
using NORVELIN.Common;
using Xunit;

namespace Tests.Viewer3D
{
    /// <summary>
    /// The Viewer collection keeps this from running in parallel with the other viewer tests.
    /// </summary>
    [Collection("Viewer")]
    public class RunActivityTests
    {
        [Fact]
        public void FrameLoopRunsTheClockAndQueuesTheTrainAroundTheCamera()
        {
            using (var game = Program.Start(new[] { Path.Combine(RouteFilesTests.RouteDir, "ACTIVITIES", "TESTACT.act"), "/ViewingDistance=1500" }))
            {
                var viewer = Program.Viewer;
                var start = viewer.Simulator.ClockTime;
                for (var i = 0; i < 4; i++)
                    game.Frame(0.25f);
                // Four frames of 0.25 s move the clock by exactly one second.
                Assert.Equal(start + 1, viewer.Simulator.ClockTime, 3);
                Assert.Equal(1500, viewer.Settings.ViewingDistance);
                Assert.Equal(4, game.RenderProcess.FrameCount);
                // The camera stands 30 m behind and 10 m above the locomotive; the cars' shapes are queued and drawn.
                var locomotive = viewer.PlayerLocomotive.WorldPosition.WorldLocation;
                // 30² + 10² = 1000 m², compared to 0 decimal places.
                Assert.Equal(30 * 30 + 10 * 10, WorldLocation.GetDistanceSquared(locomotive, viewer.Camera.CameraWorldLocation), 0);
                Assert.Equal(2, Assert.Single(viewer.World.Scenery.WorldFiles).TileZ);
                Assert.True(game.RenderProcess.DrawnItems > 0);
                // Every item queued in the current frame counts as drawn.
                Assert.Equal(game.RenderProcess.DrawnItems, game.RenderProcess.CurrentFrame.Items.Values.Sum(items => items.Count));
            }
        }
    }
}
