using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.Signalling;
using NORVELIN.Common;
using NORVELIN.Settings;
using Xunit;

namespace Tests.Simulation
{
    /// <summary>
    /// The waypoint controllers of Norvelin.Simulation on the stand-in: FRCACT's AI train has 60004 22 m ahead of its start and 60005 on the
    /// siding; in WPACT the player has 32896 (08:16) before the signal and 60250 at platform B, and a train stands on node 4.
    /// </summary>
    public class WaypointTests
    {
        static Simulator Start(string activity)
        {
            var file = Path.Combine(RouteFilesTests.RouteDir, "ACTIVITIES", activity + ".act");
            var simulator = new Simulator(new UserSettings(new List<string>()), file, false);
            simulator.SetActivity(file);
            simulator.Start(new CancellationTokenSource(null).Token);
            return simulator;
        }

        static object[] State(SignalObject signal)
        {
            return new object[] { signal.ActivityPlayerPassTrainNumber, signal.this_sig_lr(MstsSignalFunction.NORMAL) };
        }

        [Fact]
        public void ForcedRouteArmsClearingItsSignalAndRestoresTheJunctionAtItsEnd()
        {
            var simulator = Start("FRCACT");
            var junction = simulator.TDB.TrackDB.TrackNodes[3].TrJunctionNode;
            // The player has passed junction 3 on its main route; the AI train starts at 29760.
            while (simulator.ClockTime < 29759)
                simulator.Update(1);
            Assert.Equal(0, junction.SelectedRoute);
            simulator.Update(1);
            var ai = simulator.AI.AITrains.Single();
            var signal = ai.NextSignalObject[0];
            Assert.Equal(new object[] { 1, ai, SignalObject.Permission.Granted, MstsSignalAspect.CLEAR_2 },
                new object[] { junction.SelectedRoute, signal.enabledTrain.Train, signal.hasPermission, signal.this_sig_lr(MstsSignalFunction.NORMAL) });
            while (ai.SpeedMpS > 0)
                simulator.Update(1);
            Assert.Equal(new object[] { 0, MstsSignalAspect.STOP }, new object[] { junction.SelectedRoute, signal.this_sig_lr(MstsSignalFunction.NORMAL) });
        }

        [Fact]
        public void PlayerSignalGetsPassPermissionAtItsTimeAndLosesItOncePassed()
        {
            var simulator = Start("WPACT");
            var player = simulator.OriginalPlayerTrain;
            // The player waits at platform A until 08:17.
            while (simulator.ClockTime < 29759)
                simulator.Update(1);
            var signal = player.NextSignalObject[0];
            Assert.Equal(new object[] { -1, MstsSignalAspect.STOP }, State(signal));
            simulator.Update(1);
            Assert.Equal(new object[] { player.Number, MstsSignalAspect.CLEAR_2 }, State(signal));
            while (simulator.ClockTime < 29830)
                simulator.Update(1);
            Assert.Equal(new object[] { -1, MstsSignalAspect.STOP }, State(signal));
            Assert.NotEqual(signal.TCReference, player.PresentPosition[0].TCSectionIndex);
        }

        [Fact]
        public void PlatformRuleLocksBoardingForItsMinutesAndSendsItsShareOff()
        {
            var simulator = Start("WPACT");
            var player = simulator.OriginalPlayerTrain;
            while (!player.AtStation || player.ActualStationNumber != 1)
                simulator.Update(1);
            // Passengers from A ride to B or on to platform 1; half of those riding on leave at B.
            var riding = player.Cars.Sum(car => car.PassengerList.Count(p => p.ArrivalStation == 2));
            var platform = player.StationStops[0].PlatformItem;
            simulator.Update(1);
            simulator.Update(118);
            Assert.Equal(new object[] { true, (int)Math.Round(riding / 2.0, MidpointRounding.AwayFromZero), riding / 2 },
                new object[] { player.AtStation, platform.PassengerList.Count, player.Cars.Sum(car => car.PassengerList.Count) });
            simulator.Update(1);
            Assert.Equal(new object[] { false, 0, riding }, new object[] { player.AtStation, platform.PassengerList.Count, player.Cars.Sum(car => car.PassengerList.Count) });
        }
    }
}
