// Stands in for the viewer's trains: a car viewer per car of each train, with the car's shape, sound
// and lights, and the player locomotive's commands bound to keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Common;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Viewer3D.Processes;
using Norvelin.Viewer3D.RollingStock;
using Norvelin.Viewer3D.RollingStock.FENLELIX;
using NORVELIN.Common;
using NORVELIN.Common.Input;

namespace Norvelin.Viewer3D
{
    /// <summary>The car viewers of the trains' cars.</summary>
    public class TrainDrawer
    {
        readonly Viewer Viewer;
        public readonly Dictionary<TrainCar, TrainCarViewer> Cars = new Dictionary<TrainCar, TrainCarViewer>();

        public TrainDrawer(Viewer viewer) { Viewer = viewer; }

        public void Update()
        {
            var cars = Viewer.Simulator.Trains.SelectMany(t => t.Cars).ToList();
            foreach (var gone in Cars.Keys.Except(cars).ToList())
            {
                Cars[gone].Unload();
                Cars.Remove(gone);
            }
            foreach (var car in cars.Where(c => !Cars.ContainsKey(c)))
                Cars.Add(car, Load(car));
        }

        TrainCarViewer Load(TrainCar car)
        {
            var viewer = car is MSTSElectricLocomotive ? new MSTSElectricLocomotiveViewer(Viewer, (MSTSElectricLocomotive)car)
                : car is MSTSControlUnit ? new MSTSControlUnitViewer(Viewer, (MSTSControlUnit)car)
                : car is MSTSLocomotive ? new MSTSLocomotiveViewer(Viewer, (MSTSLocomotive)car)
                : new MSTSWagonViewer(Viewer, (MSTSWagon)car);
            viewer.InitializeUserInputCommands();
            return viewer;
        }

        public void HandleUserInput(ElapsedTime elapsedTime)
        {
            TrainCarViewer player;
            if (Viewer.PlayerLocomotive != null && Cars.TryGetValue(Viewer.PlayerLocomotive, out player))
                player.HandleUserInput(elapsedTime);
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            foreach (var car in Cars.Values)
                car.PrepareFrame(frame, elapsedTime);
        }
    }

    /// <summary>A glowing light of a car, drawn as one quad.</summary>
    public class LightGlowPrimitive : RenderPrimitive
    {
        public Material LightGlowMaterial;

        public LightGlowPrimitive(LightDrawer lightDrawer, RenderProcess renderProcess, Light light)
        {
            LightDrawer = lightDrawer;
        }

        public readonly LightDrawer LightDrawer;

        /// <summary>Queues the glow at its car.</summary>
        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            var car = LightDrawer.Car;
            var camera = LightDrawer.Viewer.Camera;
            var matrix = car.WorldPosition.XNAMatrix * Matrix.CreateTranslation((car.WorldPosition.TileX - camera.TileX) * 2048f, 0, -(car.WorldPosition.TileZ - camera.TileZ) * 2048f);
            frame.AddPrimitive(LightGlowMaterial, this, RenderPrimitiveGroup.Lights, ref matrix);
        }
    }
}

namespace Norvelin.Viewer3D.RollingStock
{
    public abstract class TrainCarViewer
    {
        public readonly Viewer Viewer;
        public readonly TrainCar Car;
        /// <summary>For each command, what its key's release and press do.</summary>
        public Dictionary<UserCommand, Action[]> UserInputCommands = new Dictionary<UserCommand, Action[]>();

        protected TrainCarViewer(Viewer viewer, TrainCar car)
        {
            Viewer = viewer;
            Car = car;
        }

        public virtual void InitializeUserInputCommands() { }

        public virtual void HandleUserInput(ElapsedTime elapsedTime)
        {
            foreach (var command in UserInputCommands)
            {
                if (UserInput.IsReleased(command.Key))
                    command.Value[0]();
                if (UserInput.IsPressed(command.Key))
                    command.Value[1]();
            }
        }

        public abstract void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime);

        public virtual void Unload() { }
    }

    public class MSTSWagonViewer : TrainCarViewer
    {
        public static readonly Action Noop = () => { };
        public readonly PoseableShape TrainCarShape;
        public readonly LightDrawer lightDrawer;
        public readonly SoundSource SoundSource;
        /// <summary>The snow and wet on the car, and the rain running off its roof.</summary>
        public readonly VehicleWeatherSurfaceController WeatherSurface;
        readonly RoofRainSprayController RoofRainSpray;
        FreightAnimationsViewer FreightAnimations;

        public MSTSWagonViewer(Viewer viewer, MSTSWagon car) : base(viewer, car)
        {
            var folder = Path.GetDirectoryName(car.WagFilePath);
            TrainCarShape = new PoseableShape(viewer, Path.Combine(folder, car.MainShapeFileName ?? ""), car.WorldPosition, ShapeFlags.ShadowCaster);
            FreightAnimations = new FreightAnimationsViewer();
            lightDrawer = new LightDrawer(viewer, car);
            if (car.MainSoundFileName != null && File.Exists(Path.Combine(folder, car.MainSoundFileName)))
            {
                SoundSource = new SoundSource(viewer, car, Path.Combine(folder, car.MainSoundFileName));
                viewer.SoundProcess.SoundSources.Add(SoundSource);
                car.EventHandlers.Add(SoundSource);
            }
            WeatherSurface = new VehicleWeatherSurfaceController(car, TrainCarShape);
            RoofRainSpray = new RoofRainSprayController(viewer, car, WeatherSurface.State, TrainCarShape);
        }

        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            TrainCarShape.Location = Car.WorldPosition;
            Car.CarTrackControlledDistanceM = (float)Math.Sqrt(WorldLocation.GetDistanceSquared(Car.WorldPosition.WorldLocation, Viewer.Camera.CameraWorldLocation));
            // The precipitation reaching the car is less under a station roof.
            WeatherSurface.Update(elapsedTime, Viewer.World.Scenery.StationCover.GetVehiclePrecipitationExposure(Car.WorldPosition, Car.CarLengthM, Car.CarHeightM));
            RoofRainSpray.Update(frame, elapsedTime);
            lightDrawer.PrepareFrame(frame, elapsedTime);
            TrainCarShape.PrepareFrame(frame, elapsedTime);
        }

        public override void Unload()
        {
            if (SoundSource != null)
            {
                SoundSource.Uninitialize();
                Viewer.SoundProcess.SoundSources.Remove(SoundSource);
                Car.EventHandlers.Remove(SoundSource);
            }
        }
    }

    public class MSTSLocomotiveViewer : MSTSWagonViewer
    {
        public readonly MSTSLocomotive Locomotive;

        public MSTSLocomotiveViewer(Viewer viewer, MSTSLocomotive car) : base(viewer, car) { Locomotive = car; }
    }

    public class MSTSElectricLocomotiveViewer : MSTSLocomotiveViewer
    {
        readonly PantographArcController PantographArcs;

        /// <summary>The arcs sound where the locomotive has a sound source.</summary>
        public MSTSElectricLocomotiveViewer(Viewer viewer, MSTSElectricLocomotive car) : base(viewer, car)
        {
            PantographArcs = new PantographArcController(viewer, this, car, TrainCarShape);
            if (SoundSource != null)
                PantographArcs.EnableSparkSound();
        }

        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            base.PrepareFrame(frame, elapsedTime);
            PantographArcs.PrepareFrame(frame, elapsedTime);
        }

        /// <summary>The circuit breaker's closing and opening buttons and its closing authorization.</summary>
        public override void InitializeUserInputCommands()
        {
            var circuitBreaker = Locomotive.PowerSupply.CircuitBreaker;
            UserInputCommands.Add(UserCommand.ControlCircuitBreakerClosingOrderToggle, new Action[] { () => new CircuitBreakerClosingOrderButtonCommand(Viewer.Log, false),
                () => { new CircuitBreakerClosingOrderCommand(Viewer.Log, !circuitBreaker.DriverClosingOrder); new CircuitBreakerClosingOrderButtonCommand(Viewer.Log, true); } });
            UserInputCommands.Add(UserCommand.ControlCircuitBreakerOpeningOrderToggle, new Action[] { () => new CircuitBreakerOpeningOrderButtonCommand(Viewer.Log, false),
                () => new CircuitBreakerOpeningOrderButtonCommand(Viewer.Log, true) });
            UserInputCommands.Add(UserCommand.ControlCircuitBreakerClosingAuthorizationToggle, new Action[] { Noop,
                () => new CircuitBreakerClosingAuthorizationCommand(Viewer.Log, !circuitBreaker.DriverClosingAuthorization) });
            base.InitializeUserInputCommands();
        }
    }

    /// <summary>The shapes of a car's loads; the stand-in cars carry none.</summary>
    public class FreightAnimationsViewer
    {
        public List<FreightAnimationViewer> Animations = new List<FreightAnimationViewer>();
    }

    public class FreightAnimationViewer
    {
        public AnimatedShape FreightShape;
    }

    /// <summary>
    /// The car's light state, set from the headlight control and the car's place in its train. The lit marker lamps
    /// shine as light cones from the car's ends, where the cone plan puts them from the car's lights.
    /// </summary>
    public class LightDrawer
    {
        public readonly Viewer Viewer;
        public readonly TrainCar Car;
        readonly PositionalLightConeController.Plan Plan;
        public int TrainHeadlight, TrainHeadlightFront, TrainHeadlightRear;
        int LightCycle;
        bool CarIsReversed, CarIsFirst, CarIsLast, Penalty, CarIsPlayer, CarInService, IsDay, CarCoupledFront, CarCoupledRear, FrontHeadLight, RearHeadLight;
        bool LightFrontLW, LightFrontRW, LightRearLW, LightRearRW, LightFrontLR, LightFrontRR, LightRearLR, LightRearRR;
        WeatherType Weather;

        public LightDrawer(Viewer viewer, TrainCar car)
        {
            Viewer = viewer;
            Car = car;
            Plan = PositionalLightConeController.BuildPlan(car, car.Lights, 0xffffffff, 0xff0000ff);
            car.NoUnitSideCar |= Plan.MarkNoUnitSideCar;
            car.ConeUnitSideCar |= Plan.MarkConeUnitSideCar;
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            LightStateController.Update(Viewer, Car, ref LightCycle, ref TrainHeadlight, ref CarIsReversed, ref CarIsFirst, ref CarIsLast, ref Penalty, ref CarIsPlayer,
                ref CarInService, ref IsDay, ref Weather, ref CarCoupledFront, ref CarCoupledRear, ref LightFrontLW, ref LightFrontRW, ref LightRearLW, ref LightRearRW,
                ref LightFrontLR, ref LightFrontRR, ref LightRearLR, ref LightRearRR, ref FrontHeadLight, ref RearHeadLight, ref TrainHeadlightFront, ref TrainHeadlightRear);
            Lamp(LightFrontLW, -1, true, Plan.WhiteColor);
            Lamp(LightFrontRW, 1, true, Plan.WhiteColor);
            Lamp(LightRearLW, -1, false, Plan.WhiteColor);
            Lamp(LightRearRW, 1, false, Plan.WhiteColor);
            Lamp(LightFrontLR, -1, true, Plan.RedColor);
            Lamp(LightFrontRR, 1, true, Plan.RedColor);
            Lamp(LightRearLR, -1, false, Plan.RedColor);
            Lamp(LightRearRR, 1, false, Plan.RedColor);
        }

        void Lamp(bool lit, float side, bool front, uint color)
        {
            if (!lit)
                return;
            var camera = Viewer.Camera;
            var matrix = Car.WorldPosition.XNAMatrix * Matrix.CreateTranslation((Car.WorldPosition.TileX - camera.TileX) * 2048f, 0, -(Car.WorldPosition.TileZ - camera.TileZ) * 2048f);
            Viewer.RegisterActiveLightCone(Vector3.Transform(new Vector3(side * Car.CarWidthM / 3, Plan.Height, front ? -Plan.FrontZ : -Plan.RearZ), matrix),
                Vector3.TransformNormal(front ? Vector3.Forward : Vector3.Backward, matrix), new Vector4(color & 255, color >> 8 & 255, color >> 16 & 255, color >> 24) * (1 / 255f), 20, 0.5f);
        }
    }
}

namespace Norvelin.Viewer3D
{
    /// <summary>Where a spray nozzle sits on the car.</summary>
    public class WheelWeatherEmitterData
    {
        public Vector3 Position;

        public WheelWeatherEmitterData(Vector3 position, Vector3 direction, float nozzleWidth)
        {
            Position = position;
        }
    }

    /// <summary>A spray of particles from a nozzle on a car: as many live as it emits in their duration; it queues them while any live.</summary>
    public class WheelWeatherParticleEmitterViewer
    {
        readonly Viewer Viewer;
        readonly WheelWeatherEmitterData Data;
        readonly WorldPosition Position;
        readonly int MaxParticles;
        readonly ParticlePrimitive Primitive = new ParticlePrimitive();
        Material Material;
        float Rate, Duration;

        public WheelWeatherParticleEmitterViewer(Viewer viewer, WheelWeatherEmitterData data, WorldPosition position, int maxParticles)
        {
            Viewer = viewer;
            Data = data;
            Position = position;
            MaxParticles = maxParticles;
        }

        public void Initialize(string textureName)
        {
            Material = Viewer.MaterialManager.Load("ParticleEmitter", textureName);
        }

        public void SetWeatherSprayOutput(float initialVelocity, float rate, float duration, Color color, float lift, float turbulence)
        {
            Rate = rate;
            Duration = duration;
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            // Those emitted longer ago than their duration have gone.
            Primitive.ParticleCount = Math.Min(MaxParticles, (int)Math.Ceiling(Rate * Duration));
            if (Primitive.ParticleCount == 0)
                return;
            var dx = (Position.TileX - Viewer.Camera.TileX) * 2048f;
            var dz = (Position.TileZ - Viewer.Camera.TileZ) * 2048f;
            var matrix = Matrix.CreateTranslation(Data.Position) * Position.XNAMatrix * Matrix.CreateTranslation(dx, 0, -dz);
            frame.AddPrimitive(Material, Primitive, RenderPrimitiveGroup.World, ref matrix);
        }

        public void Mark()
        {
            Material?.Mark();
        }
    }

    public class ParticlePrimitive : RenderPrimitive
    {
        public int ParticleCount;
    }
}

// Named by using directives only; nothing in it is called.
namespace Norvelin.Viewer3D.RollingStock.SubSystems
{
    internal class SubSystemViewer
    {
    }
}
