using System.IO;
using System.Linq;
using System.Windows.Forms;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using Norvelin.Viewer3D;
using Norvelin.Viewer3D.Processes;
using Xunit;

namespace Tests.Simulation
{
    /// <summary>
    /// Trains of the simulator stand-in in the running program. The test consist (80 t engine of 200 kN, 40 t wagon) speeds up at
    /// 1.67 m/s²; in WPACT the player stops at platform A until 08:17 and waits at the end of node 2 while BLK stands on node 4.
    /// </summary>
    [Collection("Viewer")]
    public class MotionTests
    {
        static Game Start(string activity)
        {
            return Program.Start(new[] { Path.Combine(RouteFilesTests.RouteDir, "ACTIVITIES", activity + ".act") });
        }

        static void RunTo(Game game, double clock, float step = 0.05f)
        {
            while (Program.Simulator.ClockTime < clock)
                game.Frame(step);
        }

        [Fact]
        public void AHeldTrainStandsAndStartsAgainAtItsAcceleration()
        {
            using (var game = Start("WPACT"))
            {
                var train = (AITrain)Program.Simulator.OriginalPlayerTrain;
                game.Frame(0.05f);
                Assert.Equal(200f / 120, train.Cars[1].AccelerationMpSS, 3);
                RunTo(game, 29819);
                Assert.True(train.AtStation);
                Assert.Equal(new object[] { 0f, 0f, AITrain.AI_MOVEMENT_STATE.STOPPED }, new object[] { train.SpeedMpS, train.Cars[0].AccelerationMpSS, train.MovementState });
                Assert.Contains(game.Controls.OfType<Label>(), label => label.Text.Contains(" 0.0 km/h "));
                RunTo(game, 29821);
                Assert.Equal(200f / 120, train.Cars[0].AccelerationMpSS, 3);
                Assert.Equal(AITrain.AI_MOVEMENT_STATE.RUNNING, train.MovementState);
            }
        }

        [Fact]
        public void AHeldTrainStopsAtItsLimitAtTheWindowsStep()
        {
            using (var game = Start("WPACT"))
            {
                var train = Program.Simulator.OriginalPlayerTrain;
                RunTo(game, 29970);
                // The end of node 2, before the junction.
                Assert.Equal(new object[] { 0f, 2, Train.END_AUTHORITY.TRAIN_AHEAD }, new object[] { train.SpeedMpS, train.PresentPosition[0].TCSectionIndex, train.EndAuthorityType[0] });
                Assert.Equal(0, SimulatorTests.Gap(train, 7.596f, 186.824f), 2);
            }
        }

        [Fact]
        public void ATrainOccupiesItsSectionsFromItsStart()
        {
            // The AI train starts beyond the signal with the player; it runs to the yard, and the player follows to platform 1.
            using (var game = Start("AHEADACT"))
            {
                var player = Program.Simulator.OriginalPlayerTrain;
                game.Frame(0.25f);
                Assert.Equal(Train.END_AUTHORITY.SIGNAL, player.EndAuthorityType[0]);
                RunTo(game, 29800, 0.25f);
                Assert.Equal(0, SimulatorTests.Gap(Program.Simulator.AI.AITrains.Single(), 10.907f, 211.596f), 1);
                Assert.Equal(0, SimulatorTests.Gap(player, 21.488f, 265.609f), 1);
            }
        }
    }
}
