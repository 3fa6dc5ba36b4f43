using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.TALTAVAN;
using Norvelin.Viewer3D;
using Norvelin.Viewer3D.FENLELIX;
using Norvelin.Viewer3D.Processes;
using Norvelin.Viewer3D.RollingStock;
using NORVELIN.Common.Input;
using NORVELIN.Scripting.Api;
using Xunit;

namespace Tests.Viewer3D
{
    /// <summary>
    /// The Norvelin.Viewer3D parts the running viewer calls, on the test activity (a winter's snowing day: the train runs to the platform under the
    /// shed) and the rain activity (heavy rain: on from the platform into the tunnel, to Platform 2 there).
    /// </summary>
    [Collection("Viewer")]
    public class ViewerPartsTests
    {
        static Game Start(params string[] options) { return Run("TESTACT", options); }

        static Game Run(string activity, params string[] options)
        {
            var game = Program.Start(new[] { Path.Combine(RouteFilesTests.RouteDir, "ACTIVITIES", activity + ".act") }.Concat(options).ToArray());
            game.Frame(0.1f);
            return game;
        }

        /// <summary>Runs whole seconds until the condition holds, for 5 minutes at most.</summary>
        static void Until(Game game, Func<bool> condition)
        {
            for (var i = 0; i < 300 && !condition(); i++)
                game.Frame(1);
            Assert.True(condition());
        }

        static MSTSWagonViewer CarViewer(Game game, TrainCar car) { return (MSTSWagonViewer)game.Viewer.World.Trains.Cars[car]; }

        static string TempDir() { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName; }

        [Fact]
        public void DiagnosticLogIsWrittenOnlyWithBothLoggingSettingsOn()
        {
            string off = TempDir(), on = TempDir();
            using (var game = Start("/Logging", "/LoggingPath=" + off))
                AIRuntimeDiagnosticBuffer.Write(game.Viewer.PlayerTrain, "AI-WP-RUNTIME", "Not kept");
            using (var game = Start("/Logging", "/ANDiagnosticLogging", "/LoggingPath=" + on))
            {
                AIRuntimeDiagnosticBuffer.Write(game.Viewer.PlayerTrain, "AI-WP-RUNTIME", "Waypoint reached", "at A");
                game.Frame(0.1f);
            }
            ANDiagnosticLogger.Shutdown("test");
            Assert.Empty(Directory.GetFiles(off));
            var log = File.ReadAllText(Path.Combine(on, "EVDiagnostic.log"));
            Directory.Delete(off, true);
            Directory.Delete(on, true);
            Assert.Contains("[HEARTBEAT]", log);
            Assert.Contains("[AI-WP-RUNTIME]", log);
            Assert.Contains("Waypoint reached", log);
            Assert.Contains("    at A", log);
            Assert.DoesNotContain("Not kept", log);
        }

        [Fact]
        public void ShadowCascadesFollowTheQualityPresetAndDoubleAtNight()
        {
            Func<string, float[]> limits = preset => { using (Start("/DynamicShadows", "/ShadowSettings=" + preset)) return (float[])RenderProcess.ShadowMapLimit.Clone(); };
            var ultra = limits("3");
            using (var game = Start("/DynamicShadows"))
            {
                // Medium: 2048 texels, cascades to 500 m; Ultra's reach twice as far.
                Assert.Equal(2048, game.Settings.ShadowMapResolution);
                Assert.Equal(500, RenderProcess.ShadowMapLimit[3], 2);
                Assert.Equal(RenderProcess.ShadowMapLimit.Select(l => l * 2), ultra);
                Assert.True(game.RenderProcess.ShadowPrimitiveCount[0] > 0);
                game.Viewer.Simulator.ClockTime = 22 * 3600;
                game.Frame(0.1f);
                Assert.Equal(1000, RenderProcess.ShadowMapLimit[3], 2);
            }
        }

        [Fact]
        public void PassengersWaitOnThePlatformOfTheNextStopAndGoWhenTheTrainLeaves()
        {
            using (var game = Run("RAINACT"))
            {
                var viewer = game.Viewer;
                var train = viewer.PlayerTrain;
                var passengers = viewer.World.Scenery.WorldFiles.Single().sceneryObjects.OfType<PlatformPassengerShape>().ToList();
                var primitives = passengers.SelectMany(p => p.SharedShape.LodControls[0].DistanceLevels[0].Primitives).ToList();
                Func<int> drawn = () => game.RenderProcess.CurrentFrame.Items[RenderPrimitiveGroup.World].Count(i => primitives.Contains(i.RenderPrimitive));
                // The activity's 6 passengers at Platform 1, as the placeholder beside the program, on the platform's surface 0.8 m above
                // the rails; they stay while the train stands there.
                Assert.Equal(6, passengers.Count);
                Assert.All(passengers, p => Assert.Equal(0.8f, p.Location.XNAMatrix.M42, 3));
                Assert.Equal(6, drawn());
                Until(game, () => train.AtStation);
                Assert.Equal(6, drawn());
                Until(game, () => !train.AtStation);
                game.Frame(0.1f);
                Assert.Equal(0, drawn());
            }
        }

        [Fact]
        public void RainFromTheActivityWetsTheCarsAndSpraysOffTheirRoofsButNotUnderTheShed()
        {
            using (var game = Run("RAINACT"))
            {
                var train = game.Viewer.PlayerTrain;
                var surface = CarViewer(game, train.Cars[1]).WeatherSurface.State;
                // Before the shed the heavy rain reaches the wagon whole, wets it and sprays off the roofs at speed.
                game.Frame(1);
                Assert.Equal(1, surface.PrecipitationExposure);
                var sprayed = false;
                for (var i = 0; i < 300 && !train.AtStation; i++)
                {
                    game.Frame(1);
                    sprayed |= game.RenderProcess.CurrentFrame.Items[RenderPrimitiveGroup.World].Any(item => item.RenderPrimitive is ParticlePrimitive);
                }
                Assert.True(sprayed && surface.Wetness > 0);
                // The train stands at Platform 1 with its wagon under the shed.
                game.Frame(1);
                Assert.Equal(0, surface.PrecipitationExposure);
            }
        }

        [Fact]
        public void ACarInTheTunnelHasItsTunnelData()
        {
            using (var game = Run("RAINACT"))
            {
                var simulator = game.Viewer.Simulator;
                var cars = simulator.PlayerLocomotive.Train.Cars;
                Assert.False(simulator.PlayerCarIsInTunnel);
                // At Platform 2, whose far end lies 90 m into the 100 m tunnel: the 18 m locomotive, then the 20 m wagon.
                Until(game, () => simulator.PlayerLocomotive.Train.StationStops.Count == 1 && simulator.PlayerLocomotive.Train.AtStation);
                Assert.Equal(new double?[] { 90, 10, 72, 72, 28, 52 }, cars.SelectMany(c => new[] { c.CarTunnelData.FrontPositionBeyondStartOfTunnel,
                    c.CarTunnelData.LengthMOfTunnelAheadFront, c.CarTunnelData.LengthMOfTunnelBehindRear }).Select(m => (double?)Math.Round(m.Value, 1)));
                Assert.True(simulator.PlayerCarIsInTunnel && simulator.CabInDarkTunnel && simulator.CarInDarkTunnel);
            }
        }

        [Fact]
        public void TheRoofGathersSnowInSnowAndDriesInTheDry()
        {
            using (var game = Start())
            {
                var simulator = game.Viewer.Simulator;
                var surface = CarViewer(game, simulator.PlayerLocomotive.Train.Cars[1]).WeatherSurface.State;
                // The activity's snow, at -2 °C: it settles and wets a little; the weather then clears.
                for (var i = 0; i < 4; i++)
                    game.Frame(0.25f);
                var wetness = surface.Wetness;
                Assert.True(surface.SnowAmount > 0 && wetness > 0);
                simulator.WeatherType = WeatherType.Clear;
                simulator.Weather.PricipitationIntensityPPSPM2 = 0;
                game.Frame(0.25f);
                Assert.True(surface.Wetness < wetness);
            }
        }

        [Fact]
        public void MarkerLightsShineFromTheTrainsEndsWhereItsCarsLightsAre()
        {
            using (var game = Start())
            {
                var locomotive = game.Viewer.PlayerLocomotive;
                var lights = CarViewer(game, locomotive).lightDrawer;
                // The middle of the white (or red) cones.
                Func<bool, Vector3> cones = white =>
                {
                    var at = game.Viewer.ActiveLightCones.Where(c => c[2].Y > 0 == white).Select(c => new Vector3(c[0].X, c[0].Y, c[0].Z)).ToList();
                    Assert.Equal(2, at.Count);
                    return (at[0] + at[1]) / 2;
                };
                // With the headlight off only the wagon's red lamps shine, 1.2 m high; switched on, the engine's white ones 1.5 m high,
                // 9.2 m ahead of its middle, 38.5 m from the red ones 10.3 m behind the wagon's.
                Assert.Equal(0, lights.TrainHeadlight);
                Assert.Equal(1.2f, cones(false).Y, 3);
                Assert.DoesNotContain(game.Viewer.ActiveLightCones, c => c[2].Y > 0);
                locomotive.Headlight[locomotive.LocoStation] = 2;
                game.Frame(0.1f);
                Assert.Equal(2, lights.TrainHeadlight);
                Assert.Equal(1.5f, cones(true).Y, 3);
                Assert.Equal(38.5f, Vector3.Distance(cones(true), cones(false)), 1);
            }
        }

        static void Key(Game game, UserCommand command)
        {
            UserInput.Press(command);
            game.Frame(0.1f);
            UserInput.Release(command);
            game.Frame(0.1f);
            game.Frame(0.1f);
        }

        [Fact]
        public void AnArcFollowsTheCircuitBreakerClosing()
        {
            using (var game = Start())
            {
                var locomotive = game.Viewer.PlayerLocomotive;
                // TESTENG.s names pantograph 1.
                Assert.Equal(PantographState.Up, Assert.Single(locomotive.Pantographs.List).State);
                var sound = CarViewer(game, locomotive).SoundSource;
                // The locomotive starts powered; its breaker opened, it sparks no more.
                Key(game, UserCommand.ControlCircuitBreakerOpeningOrderToggle);
                sound.LastEvent = null;
                game.Frame(0.1f);
                Assert.Null(sound.LastEvent);
                // Most closings arc: the breaker, its closing order kept, is opened again until one does.
                Key(game, UserCommand.ControlCircuitBreakerClosingOrderToggle);
                for (var i = 0; i < 20 && sound.LastEvent == null; i++)
                    Key(game, UserCommand.ControlCircuitBreakerOpeningOrderToggle);
                Assert.Equal(Norvelin.Common.Event.PantographSparking, sound.LastEvent);
            }
        }

        [Fact]
        public void ARunningArcIsDrawnWhileTheTrainPullsAwayInTheRain()
        {
            using (var game = Run("RAINACT"))
            {
                // A thousand times as heavy, the train pulls away for minutes at the locomotive's full current; in the heavy rain a
                // running arc comes every few seconds, with no key pressed.
                foreach (var car in game.Viewer.PlayerTrain.Cars.OfType<MSTSWagon>())
                    car.MassKG *= 1000;
                Until(game, () => game.RenderProcess.CurrentFrame.Items.Values.Any(items => items.Any(i => i.RenderPrimitive is LightGlowPrimitive)));
            }
        }

        [Fact]
        public void RoofRainSprayLivesForItsSprayDuration()
        {
            using (var game = Run("RAINACT"))
            {
                game.Viewer.PlayerTrain.SpeedMpS = 40;
                game.Frame(0.1f);
                // At most 9.5 drops a second, each gone after 0.085 s: one at a time from each nozzle.
                var sprays = game.RenderProcess.CurrentFrame.Items[RenderPrimitiveGroup.World].Select(i => i.RenderPrimitive).OfType<ParticlePrimitive>().ToList();
                Assert.NotEmpty(sprays);
                Assert.All(sprays, s => Assert.Equal(1, s.ParticleCount));
            }
        }
    }
}
