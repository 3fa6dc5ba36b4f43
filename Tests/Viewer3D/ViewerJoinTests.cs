/*
 * Each test but one starts the viewer through Program.Start on TESTACT, optionally from a copied
 * install and with extra options. It drives the viewer frame by frame with Game.Frame and reads
 * state through the static Program.Viewer and Program.Simulator, and disposing the game ends the
 * run. The tunnel test works on a copied install because it edits and re-dates TSECTION.DAT
 * between two runs. The Opus test plays a bare sound source with no game at all.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.Timetables;
using Norvelin.Viewer3D;
using Norvelin.Viewer3D.Processes;
using NORVELIN.Common;
using Xunit;

namespace Tests.Viewer3D
{
    /// <summary>The Norvelin.Viewer3D sound, tunnel, wire, cab and autopilot parts, run through the viewer stand-in.</summary>
    [Collection("Viewer")]
    public class ViewerJoinTests
    {
        /// <summary>
        /// A null install means the shared test install; options follow the activity path on the
        /// command line.
        /// </summary>
        static Game Start(string install = null, params string[] options)
        {
            var route = Path.Combine(install ?? RouteFilesTests.Install, "ROUTES", "TESTROUTE");
            return Program.Start(new[] { Path.Combine(route, "ACTIVITIES", "TESTACT.act") }.Concat(options).ToArray());
        }

        /// <summary>
        /// Takes the first sound source attached to the car and picks its stream by index.
        /// </summary>
        static SoundStream Stream(Norvelin.Simulation.RollingStocks.TrainCar car, int stream) => Program.Viewer.SoundProcess.SoundSources.First(s => s.Car == car).SoundStreams[stream];

        [Fact]
        public void JointTriggerSoundsForACarOfItsAxleCountOnly()
        {
            using (var game = Start())
            {
                var cars = Program.Viewer.PlayerTrain.Cars;
                // Two axles make the wagon differ from the trigger's axle count of 4.
                cars[1].SoundAxleCount = 2;
                game.Frame(0.25f);
                // TESTCAR.sms: Joint_Trigger_4 within 50 m; the 2-axle wagon passes the same joint unheard.
                NORVELINTrigger locomotive = Stream(cars[0], 0).Triggers[0], wagon = Stream(cars[1], 0).Triggers[0];
                bool locomotiveHeard = false, wagonHeard = false;
                // The signals are ORed after every frame, so a trigger seen in any of the 40
                // frames (10 s) counts.
                for (var i = 0; i < 40; i++, locomotiveHeard |= locomotive.Signaled, wagonHeard |= wagon.Signaled)
                    game.Frame(0.25f);
                Assert.True(locomotiveHeard);
                Assert.False(wagonHeard);
            }
        }

        [Fact]
        public void GustVolumeFollowsItsEnvelope()
        {
            using (var game = Start())
            {
                game.Frame(0.1f);
                var gust = Stream(Program.Viewer.PlayerLocomotive, 1);
                // Each pair is a wind speed and the volume expected at it: 15 → 0.4, 7.5 → 0.2 and
                // 40 → 0.
                foreach (var wind in new[] { new[] { 15, 0.4f }, new[] { 7.5f, 0.2f }, new[] { 40f, 0 } })
                {
                    Program.Viewer.Simulator.Weather.WindInstantaneousSpeedMpS = wind[0];
                    float before = gust.Volume;
                    game.Frame(0.1f);
                    // Smoothed: a frame moves the volume only part of the way, and it settles on the envelope.
                    Assert.InRange(gust.Volume, Math.Min(before, wind[1]) + 0.001f, Math.Max(before, wind[1]) - 0.001f);
                    for (var i = 0; i < 100; i++)
                        game.Frame(0.1f);
                    // After 100 more frames (10 s) the volume matches to three decimals.
                    Assert.Equal(wind[1], gust.Volume, 3);
                }
            }
        }

        [Fact]
        public void OpusReplacingAMissingWavDecodesToItsLength()
        {
            var source = new ALSoundSource();
            source.Play(Path.Combine(RouteFilesTests.Install, "TRAINS", "TRAINSET", "TESTCAR", "joint.wav"), false);
            // 3 frames of 960 samples, less the pre-skip of 312, cut to the final granule's 2000 samples of 16 bits.
            Assert.Equal(4000, source.PCM.Length);
        }

        [Fact]
        public void TunnelIsDarkInsideAndIsReadBackFromItsCache()
        {
            // The test edits TSECTION.DAT, so it works on a copy that is deleted at the end.
            var install = RouteFilesTests.CopyInstall();
            var inside = new WorldLocation();
            // A whole second, which the file system keeps exactly.
            var tsection = Path.Combine(install, "GLOBAL", "TSECTION.DAT");
            var time = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(tsection, time);
            // A negative light means the value is not known yet. The lambda runs at least one
            // frame, then keeps running frames with a 20 ms sleep after each while the light stays
            // negative, for up to 200 frames.
            Func<Game, float> light = game =>
            {
                for (var i = 0; i < 200 && (i == 0 || EvoTunnelGeometry.LightAt(inside) < 0); i++, Thread.Sleep(20))
                    game.Frame(0.05f);
                return EvoTunnelGeometry.LightAt(inside);
            };
            using (var game = Start(install))
            {
                var nodes = Program.Simulator.TDB.TrackDB.TrackNodes;
                // 140 m along node 4 lies inside the tunnel; the lambda captures the variable, so
                // it sees this new location.
                var traveller = new Traveller(Program.Simulator.TSectionDat, nodes, nodes[4]);
                traveller.Move(140);
                inside = traveller.WorldLocation;
                Assert.Equal(0, light(game), 3);
            }
            // After that run, a point 50 m up node 2's straight, outside the tunnel, reads full
            // light.
            Assert.Equal(1, EvoTunnelGeometry.LightAt(new WorldLocation(-1, 2, 0, 0, 50)));
            // Without the tunnel shape, but with the same size and time, the cache still holds the tunnel.
            File.WriteAllText(tsection, File.ReadAllText(tsection).Replace("TunnelShape ( )", "               "));
            File.SetLastWriteTimeUtc(tsection, time);
            using (var game = Start(install))
                Assert.Equal(0, light(game), 3);
            // The copy is deleted only after both runs have used it.
            Directory.Delete(install, true);
        }

        [Fact]
        public void WireIsDeadNearAZeroVoltMarkerAndLiveNearALiveOne()
        {
            using (Start(null, "/AutoRemoveDeadWire"))
            {
                var viewer = Program.Viewer;
                viewer.Simulator.voltageChangeMarkers.Add(new VoltageChangeMarker { Longitude = 10, Latitude = 50, Voltage = 0 });
                viewer.Simulator.voltageChangeMarkers.Add(new VoltageChangeMarker { Longitude = 10.02, Latitude = 50, Voltage = 25000 });
                // Turns a longitude at latitude 50 into a world location at height 0.
                Func<double, WorldLocation> at = lon =>
                {
                    int tileX = 0, tileZ = 0;
                    float x = 0, z = 0;
                    new WorldLatLon().ConvertCTW(lon, 50, ref tileX, ref tileZ, ref x, ref z);
                    return new WorldLocation(tileX, tileZ, x, 0, z);
                };
                // The live marker lies 1.4 km east: beyond 300 m of the span near the 0 V marker.
                Assert.True(WireNoVoltage.IsDead(viewer, 0, 0, 0, at(10.0002), at(10.001)));
                // A span beside the live marker is not dead.
                Assert.False(WireNoVoltage.IsDead(viewer, 0, 0, 0, at(10.019), at(10.0198)));
            }
        }

        [Fact]
        public void CabViewLeansUnderBraking()
        {
            using (var game = Start())
            {
                var viewer = Program.Viewer;
                ViewerCommands.Run(viewer, Keys.D1);
                // The train brakes for platform 1; 4 s on.
                for (var i = 0; i < 200 && viewer.PlayerLocomotive.AccelerationMpSS >= 0; i++)
                    game.Frame(0.25f);
                for (var i = 0; i < 16; i++)
                    game.Frame(0.25f);
                Assert.True(viewer.PlayerLocomotive.AccelerationMpSS < -1);
                var camera = viewer.Camera;
                var eye = camera.CameraWorldLocation.Location;
                Assert.InRange(camera.HeadMotion.LongShiftM, 0.04f, 0.05f);
                // The eye taken from the inverted view matrix must lie exactly LongShiftM from the
                // camera location, whose Z is negated to match the view's axes.
                Assert.Equal(camera.HeadMotion.LongShiftM, Vector3.Distance(Matrix.Invert(camera.XnaView).Translation, new Vector3(eye.X, eye.Y, -eye.Z)), 3);
            }
        }

        [Fact]
        public void AutopilotToggleSwitchesATimetablePlayerTrainButNotFromManual()
        {
            using (Start())
            {
                var viewer = Program.Viewer;
                // The player's cars move into a new timetable train, and each car's Train is
                // pointed at it.
                var train = new TTTrain { Simulator = viewer.Simulator, TrainType = Train.TRAINTYPE.PLAYER };
                foreach (var car in viewer.PlayerTrain.Cars.ToList())
                {
                    car.Train = train;
                    train.Cars.Add(car);
                }
                // Timetable mode is what the autopilot toggle acts on here.
                viewer.Simulator.TimetableMode = true;
                ViewerCommands.Run(viewer, Keys.A);
                Assert.Equal(Train.TRAINTYPE.AI, train.TrainType);
                ViewerCommands.Run(viewer, Keys.A);
                Assert.Equal(Train.TRAINTYPE.PLAYER, train.TrainType);
                // In manual control the toggle is refused: Autopilot stays off and the last
                // confirmer message is a warning.
                train.ControlMode = Train.TRAIN_CONTROL.MANUAL;
                ViewerCommands.Run(viewer, Keys.A);
                Assert.False(train.Autopilot);
                Assert.StartsWith("Warning", viewer.Simulator.Confirmer.Messages.Last());
            }
        }
    }
}
