// Stands in for the 3D viewer core: the viewer with its camera, world, scenery and terrain. The
// camera follows the player train, the scenery holds the world files of the tiles around the camera,
// and each frame queues what would be drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GNU.Gettext;
using Microsoft.Xna.Framework;
using Norvelin.Common;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Viewer3D.AN;
using Norvelin.Viewer3D.Debugging;
using Norvelin.Viewer3D.FENLELIX;
using Norvelin.Viewer3D.Processes;
using Norvelin.Viewer3D.RollingStock;
using NORVELIN.Common;
using NORVELIN.Settings;

namespace Norvelin.Viewer3D
{
    public class Viewer
    {
        public static GettextResourceManager Catalog = new GettextResourceManager("RunActivity");
        public Simulator Simulator;
        public UserSettings Settings;
        public Game Game;
        public Camera Camera;
        public World World;
        public Tiles Tiles;
        public RenderProcess RenderProcess;
        public MaterialManager MaterialManager;
        public SoundProcess SoundProcess;
        public CommandLog Log;
        /// <summary>Real seconds since the viewer started.</summary>
        public double RealTime;
        public string ContentPath;
        /// <summary>The light cones registered for the frame being prepared.</summary>
        public readonly List<Vector4[]> ActiveLightCones = new List<Vector4[]>();
        /// <summary>The CTCS-3 driver display, while open.</summary>
        public CTCS3_300S CTCS3;

        public MSTSLocomotive PlayerLocomotive { get { return Simulator.PlayerLocomotive; } }
        public Train PlayerTrain { get { return PlayerLocomotive != null ? PlayerLocomotive.Train : Simulator.OriginalPlayerTrain; } }

        public Viewer(Simulator simulator, Game game)
        {
            Simulator = simulator;
            Game = game;
            Settings = game.Settings;
            RenderProcess = game.RenderProcess;
            Log = new CommandLog(simulator);
            ContentPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content");
            Tiles = new Tiles();
            MaterialManager = new MaterialManager(this);
            SoundProcess = new SoundProcess(this);
            Camera = new Camera(this);
            World = new World(this);
            ANTimetableAutopilotController.RestoreSavedState(this);
        }

        /// <summary>Handles the keys, moves the camera and loads the world, then fills the frame.</summary>
        public void Update(RenderFrame frame, float elapsedRealSeconds, float elapsedClockSeconds)
        {
            RealTime += elapsedRealSeconds;
            var elapsedTime = new ElapsedTime { ClockSeconds = elapsedClockSeconds };
            World.HandleUserInput(elapsedTime);
            Camera.Update();
            World.Update();
            frame.Clear();
            ActiveLightCones.Clear();
            frame.XNAView = Camera.XnaView;
            frame.XNAProjection = Camera.XnaProjection;
            // The shadow maps follow the camera, the sun and the time of day; the shapes then queue their casters.
            var shadows = RenderProcess.ShadowSystem;
            ANShadowSystem.UpdateShadowMapLocationsForTimeOfDay(Game, this, RenderProcess.DisplaySize);
            shadows.Clear();
            shadows.PrepareFrame(this);
            shadows.Update(new Vector3(Camera.Location.X, Camera.Location.Y, -Camera.Location.Z), Camera.XnaView);
            World.PrepareFrame(frame, elapsedTime);
            MaterialManager.UpdateShaders();
            SoundProcess.Update();
            CTCS3?.ApplyPendingSafetyAction();
            UserInput.Handled();
        }

        public void RegisterActiveLightCone(Vector3 position, Vector3 direction, Vector4 color, float range, float angle)
        {
            ActiveLightCones.Add(new[] { new Vector4(position, range), new Vector4(direction, angle), color });
        }
    }

    /// <summary>The view: an external camera behind the player locomotive, looking at it.</summary>
    public class Camera
    {
        public enum Styles { External, Cab }

        const float BehindM = 30, AboveM = 10;
        readonly Viewer Viewer;
        public Styles Style = Styles.External;
        public WorldLocation CameraWorldLocation;
        public Matrix XnaView = Matrix.Identity;
        /// <summary>The stand-in has no perspective: the identity, moved by the cab's head motion.</summary>
        public Matrix XnaProjection = Matrix.Identity;
        public readonly CabHeadMotion HeadMotion = new CabHeadMotion();
        double LastRealTime;

        public Camera(Viewer viewer) { Viewer = viewer; }

        public int TileX { get { return CameraWorldLocation.TileX; } }
        public int TileZ { get { return CameraWorldLocation.TileZ; } }
        public Vector3 Location { get { return CameraWorldLocation.Location; } }
        public bool IsUnderground { get { return Location.Y < Viewer.Tiles.GetElevation(CameraWorldLocation) || EvoTunnelGeometry.CameraInTunnel; } }

        public void Update()
        {
            var car = Viewer.PlayerLocomotive ?? Viewer.PlayerTrain?.Cars.FirstOrDefault();
            if (car == null || car.WorldPosition == null)
                return;
            var elapsed = (float)(Viewer.RealTime - LastRealTime);
            LastRealTime = Viewer.RealTime;
            XnaProjection = Matrix.Identity;
            if (Style == Styles.Cab && Viewer.PlayerLocomotive != null)
            {
                UpdateCab(Viewer.PlayerLocomotive, elapsed);
                return;
            }
            var target = car.WorldPosition.WorldLocation;
            // The car's front lies along its -Z axis; XNA axes have Z negated.
            var back = Vector3.TransformNormal(new Vector3(0, 0, BehindM), car.WorldPosition.XNAMatrix);
            CameraWorldLocation = new WorldLocation(target.TileX, target.TileZ, target.Location.X + back.X, target.Location.Y + AboveM, target.Location.Z - back.Z);
            CameraWorldLocation.Normalize();
            var eye = new Vector3(Location.X, Location.Y, -Location.Z);
            var dx = (target.TileX - TileX) * 2048f;
            var dz = (target.TileZ - TileZ) * 2048f;
            XnaView = Matrix.CreateLookAt(eye, new Vector3(target.Location.X + dx, target.Location.Y, -(target.Location.Z + dz)), Vector3.Up);
        }

        /// <summary>The driver's eye, at the front of the cab 3 m above the rail, looking ahead and moved by the head motion.</summary>
        void UpdateCab(MSTSLocomotive locomotive, float elapsed)
        {
            var position = locomotive.WorldPosition;
            var eyeLocal = new Vector3(0, 3, 1 - locomotive.CarLengthM / 2);
            var eye = Vector3.Transform(eyeLocal, position.XNAMatrix);
            CameraWorldLocation = new WorldLocation(position.TileX, position.TileZ, eye.X, eye.Y, -eye.Z);
            XnaView = Matrix.CreateLookAt(eye, eye + Vector3.TransformNormal(Vector3.Forward, position.XNAMatrix), Vector3.Up);
            HeadMotion.Update(elapsed, locomotive, Viewer.RenderProcess.DisplaySize, true, locomotive.UsingRearCab, 0, true);
            HeadMotion.Update3D(elapsed, locomotive, true, locomotive.UsingRearCab, eyeLocal);
            XnaView = HeadMotion.Apply3D(XnaView, position.XNAMatrix);
            XnaProjection = CabHeadMotion.ProjectionTransform;
        }
    }

    public class World
    {
        public Scenery Scenery;
        public TrainDrawer Trains;
        public SkyViewer Sky;
        public MSTSSkyDrawer MSTSSky;

        public World(Viewer viewer)
        {
            Scenery = new Scenery(viewer);
            Trains = new TrainDrawer(viewer);
            Sky = new SkyViewer(viewer);
            MSTSSky = new MSTSSkyDrawer(viewer);
        }

        public void HandleUserInput(ElapsedTime elapsedTime)
        {
            Trains.HandleUserInput(elapsedTime);
        }

        public void Update()
        {
            Sky.Update();
            MSTSSky.mstsskysolarDirection = Sky.solarDirection;
            Scenery.Update();
            Trains.Update();
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            Scenery.PrepareFrame(frame, elapsedTime);
            Trains.PrepareFrame(frame, elapsedTime);
        }
    }

    /// <summary>The sun: up at noon, down at midnight, rising in the east.</summary>
    public class SkyViewer
    {
        readonly Viewer Viewer;
        public Vector3 solarDirection = Vector3.Up;

        public SkyViewer(Viewer viewer) { Viewer = viewer; }

        public void Update()
        {
            var angle = Viewer.Simulator.ClockTime / 86400 * 2 * Math.PI;
            solarDirection = Vector3.Normalize(new Vector3((float)Math.Sin(angle), -(float)Math.Cos(angle), 0.2f));
        }
    }

    public class MSTSSkyDrawer
    {
        public Vector3 mstsskysolarDirection = Vector3.Up;

        public MSTSSkyDrawer(Viewer viewer) { }
    }

    /// <summary>The world files of the tiles within one tile of the camera.</summary>
    public class Scenery
    {
        readonly Viewer Viewer;
        readonly string WorldPath;
        public List<WorldFile> WorldFiles = new List<WorldFile>();
        internal PlatformPassengerController PlatformPassengers;
        internal StationCoverController StationCover;
        public readonly WireDrawer Wires;

        public Scenery(Viewer viewer)
        {
            Viewer = viewer;
            WorldPath = Path.Combine(viewer.Simulator.RoutePath, "WORLD");
            PlatformPassengers = new PlatformPassengerController(viewer);
            StationCover = new StationCoverController(viewer);
            Wires = new WireDrawer(viewer);
        }

        public void Update()
        {
            int tileX = Viewer.Camera.TileX, tileZ = Viewer.Camera.TileZ;
            var changed = false;
            foreach (var file in WorldFiles.Where(w => Math.Abs(w.TileX - tileX) > 1 || Math.Abs(w.TileZ - tileZ) > 1).ToList())
            {
                PlatformPassengers.OnWorldFileUnloading(file);
                file.Unload();
                WorldFiles.Remove(file);
                changed = true;
            }
            for (var x = tileX - 1; x <= tileX + 1; x++)
                for (var z = tileZ - 1; z <= tileZ + 1; z++)
                {
                    if (WorldFiles.Any(w => w.TileX == x && w.TileZ == z))
                        continue;
                    var path = Path.Combine(WorldPath, string.Format("w{0:+000000;-000000}{1:+000000;-000000}.w", x, z));
                    if (File.Exists(path))
                    {
                        WorldFiles.Add(new WorldFile(Viewer, path));
                        changed = true;
                    }
                }
            if (changed)
                StationCover.PublishWorldFiles(WorldFiles);
            PlatformPassengers.TrySpawnForChangedTrainStops(WorldFiles);
        }

        /// <summary>Prepares the world files any part of whose tile is within the viewing distance.</summary>
        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            PlatformPassengers.PrepareFrameState(elapsedTime);
            var camera = Viewer.Camera;
            foreach (var file in WorldFiles)
            {
                var dx = Math.Max(0, Math.Abs((file.TileX - camera.TileX) * 2048 - camera.Location.X) - 1024);
                var dz = Math.Max(0, Math.Abs((file.TileZ - camera.TileZ) * 2048 - camera.Location.Z) - 1024);
                var within = dx * dx + dz * dz <= (float)Viewer.Settings.ViewingDistance * Viewer.Settings.ViewingDistance;
                ANDiagnosticLogger.ObserveWorldTileVisibility(file, within, true);
                if (within)
                    file.PrepareFrame(frame, elapsedTime);
            }
            Wires.PrepareFrame(frame, WorldFiles);
        }
    }

    /// <summary>A loaded world file: a shape for each static object, and its platforms.</summary>
    public class WorldFile
    {
        public int TileX, TileZ;
        public List<StaticShape> sceneryObjects = new List<StaticShape>();
        public List<StaticShape> dTrackList = new List<StaticShape>();
        public List<StaticShape> forestList = new List<StaticShape>();
        public List<StaticShape> carSpawners = new List<StaticShape>();
        public List<PlatformObj> platforms = new List<PlatformObj>();
        public List<PlatformObj> PassengerPlatforms = new List<PlatformObj>();
        internal List<StationCoverOccluder> StationCoverOccluders = new List<StationCoverOccluder>();

        public WorldFile(Viewer viewer, string fileName)
        {
            var file = new Norvelin.Formats.Msts.WorldFile(fileName);
            TileX = file.TileX;
            TileZ = file.TileZ;
            var shapes = Path.Combine(viewer.Simulator.RoutePath, "SHAPES");
            var scenery = viewer.World.Scenery;
            var cover = scenery.StationCover.CreateLoadContext(file);
            foreach (var obj in file.Tr_Worldfile)
            {
                var position = WorldPositionOf(obj);
                var path = Path.Combine(shapes, obj.FileName ?? "");
                if (obj is StaticObj || obj is PlatformObj)
                {
                    // A figure of the passenger list is one the route's author placed.
                    var shape = scenery.PlatformPassengers.IsConfiguredPassengerShape(obj.FileName)
                        ? new PlatformPassengerShape(viewer, path, position, ShapeFlags.ShadowCaster) { Visible = true, ControlledByPassengerSystem = false, IsAuthorPlacedPassenger = true, SourceShapeName = obj.FileName }
                        : new StaticShape(viewer, path, position, ShapeFlags.ShadowCaster);
                    ANDiagnosticLogger.AttachSceneryRenderInfo(shape, Path.GetFileName(fileName), obj.UID, obj.GetType().Name, 0, obj.FileName, path, position);
                    sceneryObjects.Add(shape);
                    scenery.StationCover.TryAddCandidate(cover, obj, position, path, File.Exists(path + "d") ? new ShapeDescriptorFile(path + "d") : null, StationCoverOccluders);
                }
                if (obj is PlatformObj platform)
                {
                    platforms.Add(platform);
                    PassengerPlatforms.Add(platform);
                }
            }
            sceneryObjects.AddRange(WorldShapes.DeformedTrack(viewer, TileX, TileZ));
            sceneryObjects.AddRange(WorldShapes.ConditionalPantos(viewer, shapes, TileX, TileZ));
            foreach (var platform in PassengerPlatforms)
                scenery.PlatformPassengers.TrySpawn(this, platform, sceneryObjects, PassengerPlatforms);
        }

        WorldPosition WorldPositionOf(WorldObject obj)
        {
            var matrix = Matrix.Identity;
            if (obj.QDirection != null)
                matrix = Matrix.CreateFromQuaternion(new Quaternion(obj.QDirection.A, obj.QDirection.B, -obj.QDirection.C, obj.QDirection.D));
            if (obj.Position != null)
                matrix.Translation = new Vector3(obj.Position.X, obj.Position.Y, -obj.Position.Z);
            return new WorldPosition { TileX = TileX, TileZ = TileZ, XNAMatrix = matrix };
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            foreach (var shape in sceneryObjects)
                shape.PrepareFrame(frame, elapsedTime);
        }

        public void Unload()
        {
            foreach (var shape in sceneryObjects)
                shape.Unload();
        }
    }

    /// <summary>Terrain elevation. The stand-in reads no terrain files, so the ground is flat at 0 m.</summary>
    public class Tiles
    {
        public float GetElevation(WorldLocation location)
        {
            return GetElevation(location.TileX, location.TileZ, location.Location.X, location.Location.Z);
        }

        public float GetElevation(int tileX, int tileZ, float x, float z)
        {
            return 0;
        }
    }

    /// <summary>A terrain tile of the given zoom. The stand-in reads no terrain files: no tile is loaded.</summary>
    public class Tile
    {
        public readonly int TileX, TileZ, Size, SampleCount;
        public readonly float SampleSize;
        public readonly bool Loaded;

        public Tile(string filePath, int tileX, int tileZ, TileName.Zoom zoom, bool visible)
        {
            TileX = tileX;
            TileZ = tileZ;
            Size = 1 << (15 - (int)zoom);
        }

        public float GetElevation(int ux, int uz) { return 0; }
        public bool IsVertexHidden(int ux, int uz) { return false; }
    }
}
