using System;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.Signalling;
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
    /// <summary>The 014 parts the running viewer calls, on the test activity: the train runs past the platform under the shed.</summary>
    [Collection("Viewer")]
    public class ViewerPartsTests
    {
        static Game Start(params string[] options)
        {
            var game = Program.Start(new[] { Path.Combine(RouteFilesTests.RouteDir, "ACTIVITIES", "TESTACT.act") }.Concat(options).ToArray());
            game.Frame(0.1f);
            return game;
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
            var models = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "GeneratedPassengers");
            Directory.CreateDirectory(models);
            File.Copy(Path.Combine(RouteFilesTests.Install, "TRAINS", "TRAINSET", "TESTCAR", "TESTCAR.s"), Path.Combine(models, "PAX.s"), true);
            using (var game = Start())
            {
                var viewer = game.Viewer;
                viewer.Simulator.GeneratedPlatformPassengerList.Models.Add(new PassengerModel { ShapeName = "PAX.s", Winter = true });
                viewer.PlayerTrain.ActualPassengerCountAtStation = 4;
                viewer.PlayerTrain.StationStops.Add(new Train.StationStop { PlatformReference = 0, PlatformItem = new PlatformDetails() });
                game.Frame(0.1f);
                var passengers = viewer.World.Scenery.WorldFiles.Single().sceneryObjects.OfType<PlatformPassengerShape>().ToList();
                var primitives = passengers.SelectMany(p => p.SharedShape.LodControls[0].DistanceLevels[0].Primitives).ToList();
                Func<int> drawn = () => game.RenderProcess.CurrentFrame.Items[RenderPrimitiveGroup.World].Count(i => primitives.Contains(i.RenderPrimitive));
                // On the platform's surface, 0.8 m above the rails.
                Assert.Equal(4, passengers.Count);
                Assert.All(passengers, p => Assert.Equal(0.8f, p.Location.XNAMatrix.M42, 3));
                Assert.Equal(4, drawn());
                viewer.PlayerTrain.StationStops.Clear();
                game.Frame(0.1f);
                Assert.Equal(0, drawn());
            }
        }

        [Fact]
        public void ACarUnderTheStationRoofGetsLessRain()
        {
            using (var game = Start())
            {
                var simulator = game.Viewer.Simulator;
                simulator.WeatherType = WeatherType.Rain;
                simulator.Weather.PricipitationIntensityPPSPM2 = 0.5f;
                var surface = CarViewer(game, simulator.PlayerLocomotive.Train.Cars[1]).WeatherSurface.State;
                game.Frame(0.1f);
                Assert.Equal(1, surface.PrecipitationExposure);
                // The train stops with its wagon under the shed.
                for (var i = 0; i < 25; i++)
                    game.Frame(1);
                Assert.Equal(0, surface.PrecipitationExposure);
            }
        }

        [Fact]
        public void TheRoofGathersSnowInSnowAndDriesInTheDry()
        {
            using (var game = Start())
            {
                var simulator = game.Viewer.Simulator;
                var car = simulator.PlayerLocomotive.Train.Cars[1];
                var surface = CarViewer(game, car).WeatherSurface.State;
                car.CarOutsideTempC = 0;
                simulator.WeatherType = WeatherType.Snow;
                simulator.Weather.PricipitationIntensityPPSPM2 = 1;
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
        public void TheLightStateFollowsTheHeadlightControl()
        {
            using (var game = Start())
            {
                var locomotive = game.Viewer.PlayerLocomotive;
                var lights = CarViewer(game, locomotive).lightDrawer;
                Assert.Equal(0, lights.TrainHeadlight);
                locomotive.Headlight[locomotive.LocoStation] = 2;
                game.Frame(0.1f);
                Assert.Equal(2, lights.TrainHeadlight);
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
                locomotive.Pantographs.List.Add(new Pantograph { State = PantographState.Up });
                var sound = CarViewer(game, locomotive).SoundSource;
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
        public void RoofRainSprayLivesForItsSprayDuration()
        {
            using (var game = Start())
            {
                game.Viewer.Simulator.WeatherType = WeatherType.Rain;
                game.Viewer.Simulator.Weather.PricipitationIntensityPPSPM2 = 1;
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
