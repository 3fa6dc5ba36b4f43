// Stands in for the viewer's trains: a car viewer per car of each train, with the car's shape, sound
// and lights, and the player locomotive's commands bound to keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Common;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Viewer3D.Processes;
using Norvelin.Viewer3D.RollingStock;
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
        public readonly Light Light;
        public Material LightGlowMaterial;

        public LightGlowPrimitive(LightDrawer lightDrawer, RenderProcess renderProcess, Light light)
        {
            Light = light;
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
        public readonly MSTSWagon MSTSWagon;
        public readonly PoseableShape TrainCarShape;
        public readonly LightDrawer lightDrawer;
        public readonly SoundSource SoundSource;
        FreightAnimationsViewer FreightAnimations;

        public MSTSWagonViewer(Viewer viewer, MSTSWagon car) : base(viewer, car)
        {
            MSTSWagon = car;
            var folder = Path.GetDirectoryName(car.WagFilePath);
            TrainCarShape = new PoseableShape(viewer, Path.Combine(folder, car.MainShapeFileName ?? ""), car.WorldPosition, ShapeFlags.ShadowCaster);
            FreightAnimations = new FreightAnimationsViewer();
            lightDrawer = new LightDrawer(viewer, car);
            if (car.MainSoundFileName != null && File.Exists(Path.Combine(folder, car.MainSoundFileName)))
            {
                SoundSource = new SoundSource(viewer, car, Path.Combine(folder, car.MainSoundFileName));
                viewer.SoundProcess.SoundSources.Add(SoundSource);
            }
        }

        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            TrainCarShape.Location = Car.WorldPosition;
            Car.CarTrackControlledDistanceM = (float)Math.Sqrt(WorldLocation.GetDistanceSquared(Car.WorldPosition.WorldLocation, Viewer.Camera.CameraWorldLocation));
            TrainCarShape.PrepareFrame(frame, elapsedTime);
        }

        public override void Unload()
        {
            if (SoundSource != null)
            {
                SoundSource.Uninitialize();
                Viewer.SoundProcess.SoundSources.Remove(SoundSource);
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
        public MSTSElectricLocomotiveViewer(Viewer viewer, MSTSElectricLocomotive car) : base(viewer, car) { }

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

    public class LightDrawer
    {
        public readonly Viewer Viewer;
        public readonly TrainCar Car;

        public LightDrawer(Viewer viewer, TrainCar car) { Viewer = viewer; Car = car; }
    }
}

namespace Norvelin.Viewer3D
{
    /// <summary>Where a spray nozzle sits on the car and where it points.</summary>
    public class WheelWeatherEmitterData
    {
        public Vector3 Position, Direction;
        public float NozzleWidth;

        public WheelWeatherEmitterData(Vector3 position, Vector3 direction, float nozzleWidth)
        {
            Position = position;
            Direction = direction;
            NozzleWidth = nozzleWidth;
        }
    }

    /// <summary>A spray of particles from a nozzle on a car: it counts the particles emitted and queues them while any live.</summary>
    public class WheelWeatherParticleEmitterViewer
    {
        readonly Viewer Viewer;
        readonly WheelWeatherEmitterData Data;
        readonly WorldPosition Position;
        readonly int MaxParticles;
        readonly ParticlePrimitive Primitive = new ParticlePrimitive();
        Material Material;
        float Rate, Duration, Emitted;
        public float InitialVelocity, Lift, Turbulence;
        public Color Color;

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
            InitialVelocity = initialVelocity;
            Rate = rate;
            Duration = duration;
            Color = color;
            Lift = lift;
            Turbulence = turbulence;
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            Emitted += Rate * elapsedTime.ClockSeconds;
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
