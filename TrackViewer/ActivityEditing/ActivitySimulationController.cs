/*
 * Loads a saved activity file into a background simulator with no 3D viewer. It fast-forwards the
 * simulator to a requested clock time, then advances it in step with wall-clock time scaled by a
 * speed factor. After each advance it publishes car end positions that the TrackViewer thread
 * draws as 2D lines. State shared between the worker and UI threads sits behind one lock. A
 * generation counter, incremented on every reload and stop, lets an outdated worker detect that it
 * was superseded and discard its writes. Reload starts a worker; Stop, Dispose and closing the
 * window cancel it and wait up to two seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Norvelin.Simulation;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using NORVELIN.Common;
using NORVELIN.Settings;
using NORVELIN.TrackViewer.Drawing;
using CancellationToken = NORVELIN.Common.CancellationToken;
using CancellationTokenSource = NORVELIN.Common.CancellationTokenSource;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Runs a lightweight MSTS-compatible simulation for a saved activity.
    /// The 3D viewer is intentionally not started. The simulator is advanced on a background thread
    /// and the TrackViewer thread only draws the latest presampled train positions. This keeps the
    /// 2D route and TrackViewer responsive while still showing AI/player motion.
    /// </summary>
    internal sealed class ActivitySimulationController : IDisposable
    {
        private readonly TrackViewer trackViewer;
        private readonly ActivityEditorController activityEditor;

        /// <summary>
        /// Guards the flags, clock, speed, snapshot list, texts, generation and cancellation source
        /// shared with the worker thread; the window field is only touched from the UI thread and
        /// is not covered.
        /// </summary>
        private readonly object sync = new object();
        private CancellationTokenSource cancellation;
        private Task worker;
        private Simulator simulator;
        /// <summary>
        /// Becomes true only after the fast-forward phase finishes; until then loading is true, and
        /// both drop to false on stop or failure.
        /// </summary>
        private bool loaded;
        private bool loading;
        private bool paused = true;
        private double clockTime;
        private double targetTime;
        /// <summary>
        /// Multiplier from wall-clock seconds to simulated seconds in the running loop, kept within
        /// the setter's range.
        /// </summary>
        private double speedFactor = 1.0;
        /// <summary>
        /// Replaced as a whole list and never changed after being stored, so Draw can iterate a
        /// reference copied under the lock without holding it.
        /// </summary>
        private List<TrainSnapshot> snapshots = new List<TrainSnapshot>();
        private string statusText = string.Empty;
        private string errorText = string.Empty;
        /// <summary>
        /// Each worker captures the value current when it starts and returns without writing as
        /// soon as the shared value differs.
        /// </summary>
        private int generation;
        private ActivitySimulationWindow window;

        public ActivitySimulationController(TrackViewer trackViewer, ActivityEditorController activityEditor)
        {
            this.trackViewer = trackViewer ?? throw new ArgumentNullException(nameof(trackViewer));
            this.activityEditor = activityEditor ?? throw new ArgumentNullException(nameof(activityEditor));
        }

        /// <summary>
        /// True only once loading finished and at least one train with a drawable car was captured.
        /// </summary>
        public bool HasVisualState
        {
            get
            {
                lock (sync)
                {
                    return loaded && snapshots.Count > 0;
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                lock (sync)
                {
                    return loading;
                }
            }
        }

        public bool IsLoaded
        {
            get
            {
                lock (sync)
                {
                    return loaded;
                }
            }
        }

        public bool IsPaused
        {
            get
            {
                lock (sync)
                {
                    return paused;
                }
            }
        }

        public double ClockTime
        {
            get
            {
                lock (sync)
                {
                    return clockTime;
                }
            }
        }

        public string StatusText
        {
            get
            {
                lock (sync)
                {
                    return statusText;
                }
            }
        }

        public string ErrorText
        {
            get
            {
                lock (sync)
                {
                    return errorText;
                }
            }
        }

        public double SpeedFactor
        {
            get
            {
                lock (sync)
                {
                    return speedFactor;
                }
            }
            set
            {
                lock (sync)
                {
                    // Clamps to the range 0.1 to 200; setting 500 stores 200, and setting 0 stores
                    // 0.1.
                    speedFactor = Math.Max(0.1, Math.Min(200.0, value));
                }
            }
        }

        /// <summary>
        /// Creates the window on first use with the editor's default time; closing it clears the
        /// reference and stops the simulation.
        /// </summary>
        public void ShowWindow()
        {
            if (window == null)
            {
                window = new ActivitySimulationWindow(this, activityEditor.GetSimulationDefaultTimeSeconds());
                window.FormClosed += (_, __) =>
                {
                    window = null;
                    Stop();
                };
                window.Show();
            }
            else
            {
                // A window that was disposed but still referenced is dropped and the method runs
                // once more to build a fresh one.
                if (window.IsDisposed)
                {
                    window = null;
                    ShowWindow();
                    return;
                }

                if (!window.Visible)
                    window.Show();
                window.Activate();
            }
        }

        /// <summary>
        /// Starts or fast-forwards a simulator from the current activity start. Unsaved editor state
        /// is ignored because the simulator needs real files. Save first, then refresh.
        /// </summary>
        public bool Reload(double requestedTimeSeconds, bool startRunning)
        {
            // Returns false with a message unless the activity exists on disk and neither it nor
            // the edited path has unsaved changes.
            ActivityDocument current = activityEditor.CurrentActivity;
            if (current == null || string.IsNullOrWhiteSpace(current.FilePath) || !File.Exists(current.FilePath))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Save the activity to disk before starting the 2D simulation."),
                    TrackViewer.catalog.GetString("2D activity simulation"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            if (current.IsDirty || (trackViewer.PathEditor != null && trackViewer.PathEditor.HasModifiedPath))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("The 2D simulation always reads the saved activity and its referenced files from disk. Save your changes first, then press Refresh simulation."),
                    TrackViewer.catalog.GetString("2D activity simulation"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // Cancels the previous worker and waits for it before new state is set up, so two
            // simulators do not normally run side by side.
            StopWorker(true);

            string activityPath = current.FilePath;
            int myGeneration;
            CancellationToken token;
            lock (sync)
            {
                // A second increment after the one in StopWorker; the new worker receives this
                // value.
                generation++;
                myGeneration = generation;
                cancellation = new CancellationTokenSource(null);
                token = cancellation.Token;
                loading = true;
                loaded = false;
                // The worker sets paused again from startRunning when fast-forwarding ends,
                // overriding any Pause pressed while loading.
                paused = !startRunning;
                targetTime = requestedTimeSeconds;
                snapshots = new List<TrainSnapshot>();
                errorText = string.Empty;
                statusText = TrackViewer.catalog.GetString("Loading saved activity...");
            }
            trackViewer.RequestRedraw();

            worker = Task.Run(() => RunSimulation(activityPath, requestedTimeSeconds, startRunning, myGeneration, token));
            return true;
        }

        public void Resume()
        {
            lock (sync)
            {
                // Ignored while loading, so only the startRunning choice given to Reload decides
                // whether the run begins immediately.
                if (loaded)
                    paused = false;
            }
        }

        public void Pause()
        {
            lock (sync)
            {
                paused = true;
            }
        }

        public void CloseWindowAndStop()
        {
            // Stop runs first; closing the window then raises FormClosed, whose handler calls Stop
            // a second time on already reset state.
            Stop();
            ActivitySimulationWindow windowToClose = window;
            window = null;
            if (windowToClose != null)
            {
                try { windowToClose.Close(); } catch { }
            }
        }

        /// <summary>
        /// Resets the flags and drops the snapshots so Draw shows nothing; errorText is left as it
        /// was.
        /// </summary>
        public void Stop()
        {
            StopWorker(true);
            lock (sync)
            {
                loaded = false;
                loading = false;
                paused = true;
                snapshots = new List<TrainSnapshot>();
                statusText = TrackViewer.catalog.GetString("Simulation stopped.");
            }
            trackViewer.RequestRedraw();
        }

        /// <summary>
        /// Swaps out the source and task and bumps the generation under the lock, so even a worker
        /// that outlives the wait can no longer publish. Cancel and Wait run outside the lock
        /// because the worker needs that lock to reach its next cancellation check.
        /// </summary>
        private void StopWorker(bool wait)
        {
            CancellationTokenSource oldCancellation;
            Task oldWorker;
            lock (sync)
            {
                oldCancellation = cancellation;
                oldWorker = worker;
                cancellation = null;
                worker = null;
                generation++;
            }

            try { oldCancellation?.Cancel(); } catch { }

            if (wait && oldWorker != null)
            {
                // Waits at most two seconds; any exception from the task is swallowed.
                try { oldWorker.Wait(2000); } catch { }
            }
        }

        /// <summary>
        /// Worker body: build and start the simulator, fast-forward without throttling, publish the
        /// loaded state, then loop in real time until cancelled or superseded. Every exit path
        /// stops the simulator in the finally block.
        /// </summary>
        private void RunSimulation(string activityPath, double requestedTimeSeconds, bool startRunning, int myGeneration, CancellationToken token)
        {
            Simulator localSimulator = null;
            try
            {
                // Turns off multiplayer and data logging and suppresses confirmations for this
                // background instance.
                UserSettings settings = new UserSettings(new List<string>())
                {
                    Multiplayer = false,
                    MultiplayerClient = false,
                    MultiplayerServer = false,
                    DataLogger = false,
                    DataLogStationStops = false,
                    DataLogPerformance = false,
                    SuppressConfirmations = true
                };

                localSimulator = new Simulator(settings, activityPath, false);
                localSimulator.SetActivity(activityPath);
                localSimulator.Start(token);
                // Start receives the token, and cancellation is checked again before any state is
                // published.
                ThrowIfCancellationRequested(token);

                // The player train is taken from OriginalPlayerTrain or, failing that, from the
                // player locomotive's train; a player-driven AI train is switched to autopilot so
                // it moves without a driver.
                AITrain playerTrain = localSimulator.OriginalPlayerTrain as AITrain;
                if (playerTrain == null && localSimulator.PlayerLocomotive != null)
                    playerTrain = localSimulator.PlayerLocomotive.Train as AITrain;
                if (playerTrain != null && playerTrain.TrainType == Train.TRAINTYPE.AI_PLAYERDRIVEN)
                    playerTrain.SwitchToAutopilotControl();

                // The target never lies before the activity's start clock; with a start of 28800 s
                // and a request of 25200 s the target stays 28800 and the loop below runs zero
                // times.
                double fastForwardTarget = Math.Max(localSimulator.ClockTime, requestedTimeSeconds);
                lock (sync)
                {
                    if (myGeneration != generation) return;
                    targetTime = fastForwardTarget;
                    statusText = TrackViewer.catalog.GetString("Fast-forwarding to selected time...");
                }

                // Advance at a fixed simulation resolution, without real-time throttling.
                int stepsSincePublish = 0;
                // The 0.0001 margin stops a last near-zero step caused by rounding. Steps are at
                // most 0.2 s, so going from 28800 s to 29000 s takes 1000 updates, with the clock
                // published every 250 of them.
                while (localSimulator.ClockTime + 0.0001 < fastForwardTarget)
                {
                    ThrowIfCancellationRequested(token);
                    float dt = (float)Math.Min(0.2f, fastForwardTarget - localSimulator.ClockTime);
                    localSimulator.Update(dt);

                    if (++stepsSincePublish >= 250)
                    {
                        stepsSincePublish = 0;
                        PublishClockOnly(localSimulator.ClockTime, myGeneration);
                    }
                }

                lock (sync)
                {
                    // A superseded worker returns here without touching shared state, and its
                    // simulator is stopped in finally.
                    if (myGeneration != generation) return;
                    simulator = localSimulator;
                    loaded = true;
                    loading = false;
                    paused = !startRunning;
                    clockTime = localSimulator.ClockTime;
                    statusText = paused ? TrackViewer.catalog.GetString("Simulation loaded and paused.")
                                       : TrackViewer.catalog.GetString("Simulation running.");
                }
                // Snapshots are captured after loaded is set so HasVisualState turns true as soon
                // as cars are available.
                CaptureSnapshots(localSimulator, myGeneration);
                trackViewer.RequestRedraw();

                Stopwatch realTime = Stopwatch.StartNew();
                double previousReal = realTime.Elapsed.TotalSeconds;
                while (!token.IsCancellationRequested)
                {
                    bool isPaused;
                    double currentSpeed;
                    lock (sync)
                    {
                        if (myGeneration != generation) return;
                        isPaused = paused;
                        currentSpeed = speedFactor;
                    }

                    if (isPaused)
                    {
                        // Resetting previousReal while paused keeps the paused interval from being
                        // simulated on resume.
                        Thread.Sleep(30);
                        previousReal = realTime.Elapsed.TotalSeconds;
                        continue;
                    }

                    double nowReal = realTime.Elapsed.TotalSeconds;
                    double wallDelta = nowReal - previousReal;
                    previousReal = nowReal;
                    if (wallDelta <= 0.0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }

                    // Caps each pass at 5 simulated seconds, split into updates of at most 0.1 s.
                    // For example, 0.025 s of wall time at speed 200 gives 5 s, which means 50
                    // updates. Wall time beyond the cap is dropped rather than caught up.
                    double requestedSimDelta = Math.Min(5.0, wallDelta * currentSpeed);
                    while (requestedSimDelta > 0.00001)
                    {
                        ThrowIfCancellationRequested(token);
                        float dt = (float)Math.Min(0.1, requestedSimDelta);
                        localSimulator.Update(dt);
                        requestedSimDelta -= dt;
                    }

                    CaptureSnapshots(localSimulator, myGeneration);
                    lock (sync)
                    {
                        if (myGeneration != generation) return;
                        clockTime = localSimulator.ClockTime;
                        statusText = TrackViewer.catalog.GetString("Simulation running.");
                    }
                    trackViewer.RequestRedraw();

                    // The simulation is advanced in small chunks. This keeps control responsive
                    // while avoiding a spin loop. Exact wall-clock time is maintained with the
                    // stopwatch delta above, so short sleeps do not change simulation speed.
                    Thread.Sleep(20);
                }
            }
            catch (OperationCanceledException)
            {
                // Intentional stop/refresh.
            }
            catch (Exception ex)
            {
                // An error is reported only if this worker is still current; otherwise it is
                // silently discarded.
                lock (sync)
                {
                    if (myGeneration != generation) return;
                    loading = false;
                    loaded = false;
                    paused = true;
                    errorText = ex.Message;
                    statusText = TrackViewer.catalog.GetString("Simulation could not be started.");
                }
                trackViewer.RequestRedraw();
            }
            finally
            {
                // Clears the shared reference only when it still points at this worker's
                // simulator, so a newer worker's instance is left alone.
                try { localSimulator?.Stop(); } catch { }
                lock (sync)
                {
                    if (ReferenceEquals(simulator, localSimulator))
                        simulator = null;
                }
            }
        }

        /// <summary>
        /// Converts the token's flag into the exception that the worker's first catch treats as a
        /// normal stop.
        /// </summary>
        private static void ThrowIfCancellationRequested(CancellationToken token)
        {
            if (token.IsCancellationRequested)
                throw new OperationCanceledException();
        }

        /// <summary>
        /// Used during fast-forward so the window's clock advances while loaded is still false and
        /// no snapshots exist.
        /// </summary>
        private void PublishClockOnly(double value, int myGeneration)
        {
            lock (sync)
            {
                if (myGeneration != generation) return;
                clockTime = value;
            }
        }

        /// <summary>
        /// Builds the new list outside the lock from Trains and then from the AI train list; the
        /// seen set keeps a train present in both lists from being added twice.
        /// </summary>
        private void CaptureSnapshots(Simulator source, int myGeneration)
        {
            List<TrainSnapshot> result = new List<TrainSnapshot>();
            HashSet<Train> seen = new HashSet<Train>();

            if (source.Trains != null)
            {
                foreach (Train train in source.Trains)
                    AddTrainSnapshot(train, seen, result);
            }

            if (source.AI != null && source.AI.AITrains != null)
            {
                foreach (AITrain train in source.AI.AITrains)
                    AddTrainSnapshot(train, seen, result);
            }

            lock (sync)
            {
                if (myGeneration != generation) return;
                snapshots = result;
                clockTime = source.ClockTime;
            }
        }

        /// <summary>
        /// Skips null trains, already seen trains and trains without cars. Unnamed trains are
        /// labelled "#" plus their number, and train number 0 or a player type counts as player.
        /// </summary>
        private static void AddTrainSnapshot(Train train, HashSet<Train> seen, List<TrainSnapshot> result)
        {
            if (train == null || !seen.Add(train) || train.Cars == null || train.Cars.Count == 0)
                return;

            TrainSnapshot snapshot = new TrainSnapshot
            {
                Name = string.IsNullOrWhiteSpace(train.Name) ? ("#" + train.Number) : train.Name,
                Number = train.Number,
                SpeedMpS = train.SpeedMpS,
                IsPlayer = (train.Number == 0 || train.TrainType == Train.TRAINTYPE.PLAYER || train.TrainType == Train.TRAINTYPE.AI_PLAYERDRIVEN),
                IsStatic = (train.TrainType == Train.TRAINTYPE.STATIC),
                State = train is AITrain ? ((AITrain)train).MovementState.ToString() : train.TrainType.ToString()
            };

            foreach (var car in train.Cars)
            {
                if (car == null || car.WorldPosition == null || car.CarLengthM <= 0)
                    continue;

                // Each car's ends lie half its length either side of its origin along local Z. A
                // 20 m car gives points at -10 and +10, which are then carried into world space by
                // the car's matrix.
                Matrix m = car.WorldPosition.XNAMatrix;
                Vector3 rearLocal = new Vector3(0.0f, 0.0f, -car.CarLengthM / 2.0f);
                Vector3 frontLocal = new Vector3(0.0f, 0.0f, car.CarLengthM / 2.0f);
                Vector3 rear = Vector3.Transform(rearLocal, m);
                Vector3 front = Vector3.Transform(frontLocal, m);

                // Both ends keep the car's tile numbers and are normalized next, because a point
                // half a car length away can lie past the tile edge.
                WorldLocation rearLocation = new WorldLocation(car.WorldPosition.TileX, car.WorldPosition.TileZ, rear.X, rear.Y, -rear.Z);
                WorldLocation frontLocation = new WorldLocation(car.WorldPosition.TileX, car.WorldPosition.TileZ, front.X, front.Y, -front.Z);
                rearLocation.Normalize();
                frontLocation.Normalize();

                snapshot.Cars.Add(new CarSnapshot
                {
                    Rear = rearLocation,
                    Front = frontLocation,
                    Width = Math.Max(1.5f, Math.Min(4.0f, car.CarWidthM))
                });
            }

            // A train whose cars were all skipped is left out, so Draw never sees an empty car
            // list.
            if (snapshot.Cars.Count > 0)
                result.Add(snapshot);
        }

        /// <summary>
        /// Runs on the TrackViewer thread and draws nothing until a load completed with snapshots.
        /// Colours are chosen in order: player first, then static, then all other trains.
        /// </summary>
        public void Draw(DrawArea drawArea)
        {
            if (drawArea == null)
                return;

            List<TrainSnapshot> local;
            lock (sync)
            {
                if (!loaded || snapshots.Count == 0)
                    return;
                local = snapshots;
            }

            for (int t = 0; t < local.Count; t++)
            {
                TrainSnapshot train = local[t];
                Color outer = train.IsPlayer
                    ? new Color(255, 190, 65, 235)
                    : (train.IsStatic
                        ? new Color(170, 170, 170, 205)
                        : new Color(80, 215, 255, 220));
                Color core = new Color(20, 20, 20, 235);
                for (int c = 0; c < train.Cars.Count; c++)
                {
                    CarSnapshot car = train.Cars[c];
                    // The dark line, 0.45 wider, is drawn first so the coloured line on top leaves
                    // a thin dark outline around each car.
                    drawArea.DrawLine(car.Width + 0.45f, core, car.Rear, car.Front);
                    drawArea.DrawLine(car.Width, outer, car.Rear, car.Front);
                }
            }
        }

        /// <summary>
        /// Closing the window raises FormClosed, whose handler also calls Stop after the worker has
        /// already been cancelled here.
        /// </summary>
        public void Dispose()
        {
            StopWorker(true);
            try { window?.Close(); } catch { }
            window = null;
        }

        /// <summary>
        /// One car as its rear and front world positions plus a clamped draw width.
        /// </summary>
        private sealed class CarSnapshot
        {
            public WorldLocation Rear;
            public WorldLocation Front;
            public float Width;
        }

        /// <summary>
        /// One train's state at capture time; once the list holding it is published, it is only
        /// read.
        /// </summary>
        private sealed class TrainSnapshot
        {
            public string Name;
            public int Number;
            public float SpeedMpS;
            public string State;
            public bool IsPlayer;
            public bool IsStatic;
            public readonly List<CarSnapshot> Cars = new List<CarSnapshot>();
        }
    }
}
