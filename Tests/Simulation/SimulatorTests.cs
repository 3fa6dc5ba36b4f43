using System.Collections.Generic;
using System.IO;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;
using NORVELIN.Settings;
using Xunit;

namespace Tests.Simulation
{
    /// <summary>The simulator stand-in on the test activity, and the Norvelin.Simulation parts it runs.</summary>
    public class SimulatorTests
    {
        static readonly string Activity = Path.Combine(RouteFilesTests.RouteDir, "ACTIVITIES", "TESTACT.act");

        internal static float Gap(Train train, float x, float z)
        {
            return WorldLocation.GetDistance2D(train.FrontTDBTraveller.WorldLocation, new WorldLocation(-1, 2, x, 0, z)).Length();
        }

        [Fact]
        public void TrainsRunAlongTheirPathsToTheirEnds()
        {
            var simulator = new Simulator(new UserSettings(new List<string>()), Activity, false);
            simulator.SetActivity(Activity);
            simulator.Start(new CancellationTokenSource(null).Token);
            var player = simulator.OriginalPlayerTrain;
            Assert.Equal(8 * 3600 + 15 * 60 + 30, simulator.ClockTime);
            simulator.Update(1);
            // The front starts a train's length (38 m) down the path at the service's 5 m/s and speeds up at 200 kN over 120 t.
            Assert.Equal(0, Gap(player, 0, 44.67f), 1);
            Assert.Empty(simulator.AI.AITrains);
            // The AI train enters at 30000 s, 270 s in; both trains stop with their fronts at the ends of their paths.
            simulator.Update(300);
            var ai = Assert.Single(simulator.AI.AITrains);
            Assert.Equal(0, Gap(player, 21.488f, 265.609f), 1);
            Assert.Equal(0, Gap(ai, 10.907f, 211.596f), 1);
            Assert.Equal(0, player.SpeedMpS + ai.SpeedMpS);
        }

        [Fact]
        public void PowerSupplyStationSumsItsConsumersOnEveryTenthUpdate()
        {
            var station = new PowerSupplyStation();
            station.Consuptors.Add(new MSTSElectricLocomotive { Amps = 120 });
            station.Consuptors.Add(new MSTSElectricLocomotive { Amps = 80.5f });
            for (var i = 0; i < 9; i++)
                station.Update();
            Assert.Equal(0, station.TotalAmps);
            station.Update();
            Assert.Equal(200.5f, station.TotalAmps);
        }
    }
}
