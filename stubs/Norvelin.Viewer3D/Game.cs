// Stands in for the 3D game window and its processes: a plain Windows Forms window whose timer runs
// the frame loop (simulator update, then the viewer's update, frame preparation and drawing through the
// render process). It shows the simulator's messages and a status line (with what the frame holds of the
// player train's weather and lights), and passes keys to the viewer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Norvelin.Simulation;
using Norvelin.Viewer3D.FENLELIX;
using NORVELIN.Common.Input;
using NORVELIN.Settings;

namespace Norvelin.Viewer3D.Processes
{
    public class Game : Form
    {
        const int FrameMs = 50;
        // The keys the stand-in binds to the viewer's commands.
        static readonly Dictionary<Keys, UserCommand> KeyCommands = new Dictionary<Keys, UserCommand>
        {
            { Keys.F11, UserCommand.DebugLockShadows },
            { Keys.O, UserCommand.ControlCircuitBreakerClosingOrderToggle },
            { Keys.I, UserCommand.ControlCircuitBreakerOpeningOrderToggle },
            { Keys.O | Keys.Shift, UserCommand.ControlCircuitBreakerClosingAuthorizationToggle },
        };

        public UserSettings Settings;
        public RenderProcess RenderProcess;
        public Viewer Viewer;
        readonly Timer Timer = new Timer { Interval = FrameMs };
        readonly Stopwatch Clock = Stopwatch.StartNew();
        readonly Label Messages = new Label { Dock = DockStyle.Fill, ForeColor = Color.White, Font = new Font(FontFamily.GenericSansSerif, 12) };
        readonly Label Status = new Label { Dock = DockStyle.Bottom, Height = 44, ForeColor = Color.White, Font = new Font(FontFamily.GenericMonospace, 11) };
        double LastFrame;

        public Game(UserSettings settings)
        {
            Settings = settings;
            RenderProcess = new RenderProcess(this);
            // The shadow maps, as many and as fine as the shadow settings ask.
            ANShadowSystem.ConfigureShadowSettings(this);
            ANShadowSystem.InitializeShadowMapLocations(this, RenderProcess.DisplaySize);
            RenderProcess.ShadowSystem = new ANShadowSystem(this);
            RenderProcess.ShadowPrimitiveCount = new int[RenderProcess.ShadowMapCount];
            Text = "RunActivity";
            BackColor = Color.Black;
            ClientSize = new Size(RenderProcess.DisplaySize.X, RenderProcess.DisplaySize.Y);
            KeyPreview = true;
            if (settings.FullScreen || settings.FastFullScreenAltTab)
                FormBorderStyle = FormBorderStyle.None;
            if (settings.FullScreen)
                WindowState = FormWindowState.Maximized;
            Controls.Add(Messages);
            Controls.Add(Status);
            Timer.Tick += (sender, e) => Frame();
            KeyDown += (sender, e) => { UserCommand command; if (KeyCommands.TryGetValue(e.KeyData, out command)) UserInput.Press(command); };
            KeyDown += (sender, e) => ViewerCommands.Run(Viewer, e.KeyData);
            KeyUp += (sender, e) => { foreach (var key in KeyCommands.Where(k => (k.Key & Keys.KeyCode) == e.KeyCode)) UserInput.Release(key.Value); };
            Shown += (sender, e) => Timer.Start();
            FormClosed += (sender, e) => Timer.Stop();
        }

        Simulator Simulator { get { return Viewer.Simulator; } }

        /// <summary>One frame over the real time since the last one.</summary>
        public void Frame()
        {
            var now = Clock.Elapsed.TotalSeconds;
            var elapsed = (float)(LastFrame == 0 ? FrameMs / 1000.0 : now - LastFrame);
            LastFrame = now;
            Frame(elapsed);
        }

        public void Frame(float elapsedSeconds)
        {
            var clockSeconds = elapsedSeconds * Simulator.GameSpeed;
            Simulator.Update(clockSeconds);
            Viewer.Update(RenderProcess.CurrentFrame, elapsedSeconds, clockSeconds);
            ANDiagnosticLogger.Heartbeat();
            RenderProcess.Draw(elapsedSeconds);
            var time = TimeSpan.FromSeconds(Simulator.ClockTime);
            var speed = Viewer.PlayerTrain != null ? Viewer.PlayerTrain.SpeedMpS : 0;
            Messages.Text = string.Join(Environment.NewLine, Simulator.Confirmer.Messages);
            Status.Text = string.Format("{0:00}:{1:00}:{2:00}  {3:0.0} km/h  {4:0} FPS", (int)time.TotalHours % 24, time.Minutes, time.Seconds,
                speed * 3.6f, RenderProcess.FrameRate.SmoothedValue);
            // Each player car's wetness and share of the rain (0 under a roof); the frame's roof spray, pantograph arc glows and lamps.
            var surfaces = Viewer.PlayerTrain == null ? new string[0] : Viewer.PlayerTrain.Cars.Select(car => Viewer.World.Trains.Cars[car]).OfType<RollingStock.MSTSWagonViewer>()
                .Select(car => string.Format("{0:0.00}/{1:0.00}", car.WeatherSurface.State.Wetness, car.WeatherSurface.State.PrecipitationExposure)).ToArray();
            var items = RenderProcess.CurrentFrame.Items.Values.SelectMany(item => item).ToList();
            Status.Text += string.Format("{0}rain {1:0.00}  wet/rain {2}  spray {3}  arc {4}  lamps {5}", Environment.NewLine, Simulator.Weather.PricipitationIntensityPPSPM2,
                string.Join(" ", surfaces), items.Count(item => item.RenderPrimitive is ParticlePrimitive), items.Count(item => item.RenderPrimitive is LightGlowPrimitive), Viewer.ActiveLightCones.Count);
        }
    }

    /// <summary>Draws the prepared frame. There is no device: drawing counts what was queued.</summary>
    public class RenderProcess
    {
        public static int ShadowMapCount;
        public static int[] ShadowMapDistance = new int[0];
        public static int[] ShadowMapDiameter = new int[0];
        public static float[] ShadowMapLimit = new float[0];
        public readonly Game Game;
        public readonly GraphicsDevice GraphicsDevice = new GraphicsDevice();
        public readonly SmoothedData FrameRate = new SmoothedData();
        public readonly Microsoft.Xna.Framework.Point DisplaySize = new Microsoft.Xna.Framework.Point(1024, 768);
        public readonly BloomShader BloomShader;
        public int[] ShadowPrimitiveCount = new int[0];
        public ANShadowSystem ShadowSystem;
        public RenderFrame CurrentFrame;
        /// <summary>Items drawn in the last frame, and frames drawn.</summary>
        public int DrawnItems, FrameCount;
        /// <summary>Track geometry waiting to be let go on the render thread.</summary>
        public readonly List<object> RetiredTrackGeometry = new List<object>();

        public RenderProcess(Game game)
        {
            Game = game;
            CurrentFrame = new RenderFrame(this);
            BloomShader = new BloomShader(GraphicsDevice) { InverseResolution = new Microsoft.Xna.Framework.Vector2(1f / DisplaySize.X, 1f / DisplaySize.Y) };
        }

        public void Draw(float elapsedRealSeconds)
        {
            if (elapsedRealSeconds > 0)
                FrameRate.Update(elapsedRealSeconds, 1 / elapsedRealSeconds);
            ANDiagnosticLogger.BeginRenderFlickerFrame();
            // The shadow maps first; the scenery is drawn with them and with the station roofs near the camera.
            ShadowSystem.Draw(GraphicsDevice, false);
            ShadowSystem.ApplyToSceneryShader();
            var viewer = Game.Viewer;
            viewer.World.Scenery.StationCover.ConfigurePrecipitationShader(viewer.MaterialManager.PrecipitationShader, viewer.Camera.CameraWorldLocation);
            DrawnItems = CurrentFrame.Draw(GraphicsDevice);
            ShadowSystem.ClearSceneryShader();
            // The bloom pass: its exposure follows the light at the camera, dark deep in a tunnel.
            BloomShader.SetPerFrame(EvoTunnelGeometry.CameraLight);
            ANDiagnosticLogger.EndRenderFlickerFrame();
            RetiredTrackGeometry.Clear();
            FrameCount++;
        }

        public void DeferTrackGeometryRetirement(object allocations)
        {
            if (allocations != null)
                RetiredTrackGeometry.Add(allocations);
        }
    }

    /// <summary>A value smoothed over about a second.</summary>
    public class SmoothedData
    {
        public float SmoothedValue;

        public void Update(float periodS, float value)
        {
            var rate = Math.Min(1, periodS);
            SmoothedValue = SmoothedValue == 0 ? value : SmoothedValue + (value - SmoothedValue) * rate;
        }
    }
}

namespace Norvelin.Viewer3D
{
    /// <summary>The commands pressed since the last frame, and those released.</summary>
    public static class UserInput
    {
        static readonly HashSet<UserCommand> Pressed = new HashSet<UserCommand>(), Released = new HashSet<UserCommand>(), Down = new HashSet<UserCommand>();

        public static bool IsPressed(UserCommand command) { return Pressed.Contains(command); }
        public static bool IsReleased(UserCommand command) { return Released.Contains(command); }

        internal static void Press(UserCommand command)
        {
            if (Down.Add(command))
                Pressed.Add(command);
        }

        internal static void Release(UserCommand command)
        {
            if (Down.Remove(command))
                Released.Add(command);
        }

        /// <summary>The frame has seen the presses and releases.</summary>
        internal static void Handled()
        {
            Pressed.Clear();
            Released.Clear();
        }
    }
}
