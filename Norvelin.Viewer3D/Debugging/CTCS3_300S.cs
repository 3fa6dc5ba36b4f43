/*
 * Shows a borderless, resizable train-control display window for the player's train, driven by two
 * timers that read the simulator. The 200 ms timer converts the locomotive's speed and allowed
 * speed to km/h, checks phase-separation platforms, requests target-speed and overspeed clips, and
 * invalidates the boxes whose paint handlers draw only from shared fields. The 1500 ms timer walks
 * the track to collect platform and tunnel distances and swaps the results into those fields. A
 * phase-separation penalty is only requested here through an interlocked flag and is applied when
 * ApplyPendingSafetyAction runs. Three consecutive failures reported by the timers or the safety
 * action stop both timers, and the controls captured at startup are rescaled from their 784x561
 * designer bounds on every resize with the aspect ratio kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Norvelin.Formats.Msts;
using Norvelin.MultiPlayer;
using Norvelin.Parsers.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.RollingStocks.SubSystems.Brakes.MSTS.Interfaces;
using Norvelin.Simulation.Signalling;
using Norvelin.Viewer3D;
using NORVELIN.Common;
using static Norvelin.Simulation.Physics.Train;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Pen = System.Drawing.Pen;
using Rectangle = System.Drawing.Rectangle;
using SystemColors = System.Drawing.SystemColors;
using Timer = System.Windows.Forms.Timer;

namespace Norvelin.Viewer3D.Debugging
{
    /// <summary>
    /// The form holds all display state: the km/h speeds written by timer1, the route lists written
    /// by timer2, the loaded images and the layout snapshots. Paint handlers only read these
    /// fields, and both Windows Forms timers and all paint events run on the form's UI thread.
    /// </summary>
    public class CTCS3_300S : System.Windows.Forms.Form
    {
        /// <summary>
        /// Always non-negative, because timer1 takes the absolute value of metres per second before
        /// multiplying by 3.6.
        /// </summary>
        public float currentSpeed;
        /// <summary>
        /// Allowed speed in km/h, replaced only when the new value differs by more than 0.1 km/h,
        /// so it can lag the exact value by up to that amount.
        /// </summary>
        public float limitSpeed;
        /// <summary>
        /// These six images come from LoadImageSafe, so none of them is null, and Dispose releases
        /// them.
        /// </summary>
        private Image tunnelImage;
        private Image stationImage;
        private Image EBImage;
        private Image HBImage;
        private Image MBImage;
        private Image LBImage;
        private DashboardPictureBox dashBoard;
        private Viewer viewer;
        /// <summary>
        /// Reference size of the designer layout; captured bounds, the enforced aspect ratio and
        /// the minimum size are all relative to it.
        /// </summary>
        private const int DesignWidth = 784;
        private const int DesignHeight = 561;
        /// <summary>
        /// Width in pixels of the band inside each edge that WndProc reports as a resize border.
        /// </summary>
        private const int ResizeGripSize = 8;
        /// <summary>
        /// Win32 hit-test message and the result codes WndProc uses to turn client points near the
        /// edges into resize handles.
        /// </summary>
        private const int WmNcHitTest = 0x84;
        private const int HtClient = 1;
        private const int HtLeft = 10;
        private const int HtRight = 11;
        private const int HtTop = 12;
        private const int HtTopLeft = 13;
        private const int HtTopRight = 14;
        private const int HtBottom = 15;
        private const int HtBottomLeft = 16;
        private const int HtBottomRight = 17;
        /// <summary>
        /// Window style bit for a sizing frame, added in CreateParams.
        /// </summary>
        private const int WsThickFrame = 0x00040000;

        /// <summary>
        /// One snapshot per control, filled only by CaptureScalableControls during construction, so
        /// a control added to the form later is not rescaled.
        /// </summary>
        private readonly Dictionary<Control, ScalableControlState> scalableControls = new Dictionary<Control, ScalableControlState>();
        /// <summary>
        /// True only while the SizeChanged handler is assigning ClientSize itself.
        /// </summary>
        private bool adjustingProportionalSize;
        /// <summary>
        /// Client size after the previous resize, compared with the new size to tell which
        /// dimension the user changed.
        /// </summary>
        private Size lastClientSize;
        /// <summary>
        /// Read when the window handle is created, so the extra style is present from the window's
        /// first creation.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parameters = base.CreateParams;
                // The thick-frame style lets the borderless window be resized by the edge hit-test
                // below.
                parameters.Style |= WsThickFrame;
                return parameters;
            }
        }

        /// <summary>
        /// Only the non-client hit-test message is handled here; every other message goes straight
        /// to the base handler. The default result is computed first so that only points it already
        /// reports as client area are changed.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WmNcHitTest)
            {
                base.WndProc(ref m);
                // Only points the default handler reports as client area are reclassified, so an
                // 8-pixel band along each edge acts as a resize border and corners take priority
                // over edges.
                if ((int)m.Result == HtClient)
                {
                    // The cursor is converted to client coordinates so it can be compared with
                    // ClientSize; with a 784-pixel-wide client, an X of 776 or more counts as the
                    // right edge.
                    Point cursor = PointToClient(Cursor.Position);
                    bool left = cursor.X <= ResizeGripSize;
                    bool right = cursor.X >= ClientSize.Width - ResizeGripSize;
                    bool top = cursor.Y <= ResizeGripSize;
                    bool bottom = cursor.Y >= ClientSize.Height - ResizeGripSize;
                    if (left && top) m.Result = (IntPtr)HtTopLeft;
                    else if (right && top) m.Result = (IntPtr)HtTopRight;
                    else if (left && bottom) m.Result = (IntPtr)HtBottomLeft;
                    else if (right && bottom) m.Result = (IntPtr)HtBottomRight;
                    else if (left) m.Result = (IntPtr)HtLeft;
                    else if (right) m.Result = (IntPtr)HtRight;
                    else if (top) m.Result = (IntPtr)HtTop;
                    else if (bottom) m.Result = (IntPtr)HtBottom;
                }
                // The message is fully handled at this point, so it must not fall through to the
                // base call a second time.
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Must run after every control, including the dashboard, has been added, because the
        /// control tree is snapshotted only once. It turns off built-in auto-scaling so that only
        /// this code resizes controls, then sets the minimum size, records the baseline size and
        /// lays the controls out immediately. At 144 DPI the scale is 1.5 and the minimum size
        /// becomes 588x420.
        /// </summary>
        private void InitializeProportionalLayout()
        {
            AutoScaleMode = AutoScaleMode.None;
            float scale = DeviceDpi / 96f;
            // The minimum is half the design size, scaled for DPI.
            MinimumSize = new Size(Scale(392, scale), Scale(280, scale));
            // The built-in grip is hidden because resizing goes through the edge hit-test instead.
            SizeGripStyle = SizeGripStyle.Hide;
            CaptureScalableControls(this);
            lastClientSize = ClientSize;
            // The handler is attached after lastClientSize is set, so the first resize compares
            // against the startup size.
            SizeChanged += CTCS3_300S_SizeChanged;
            ApplyProportionalLayout();
        }

        /// <summary>
        /// Rounds value times scale to the nearest integer; for example, 561 at 1.5 gives 841.5,
        /// which Math.Round takes to the even 842.
        /// </summary>
        private static int Scale(int value, float scale)
        {
            // Never returns less than 1, so a tiny scale cannot give a zero-sized window or
            // control.
            return Math.Max(1, (int)Math.Round(value * scale));
        }

        /// <summary>
        /// Walks the control tree depth first, so controls inside containers are captured too; a
        /// control seen again overwrites its earlier snapshot instead of adding a second one.
        /// </summary>
        private void CaptureScalableControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // Designer bounds and font are captured once as the 784x561 reference; anchors are
                // cleared and labels lose AutoSize so only ApplyProportionalLayout moves or sizes
                // controls.
                scalableControls[control] = new ScalableControlState { Bounds = control.Bounds, Font = control.Font };
                control.Anchor = AnchorStyles.None;
                if (control is Label)
                    control.AutoSize = false;
                CaptureScalableControls(control);
            }
        }

        /// <summary>
        /// Enforces the design aspect ratio after a user resize and then rescales the controls. A
        /// zero width or height is skipped, so no ratio is computed from it.
        /// </summary>
        private void CTCS3_300S_SizeChanged(object sender, EventArgs e)
        {
            if (adjustingProportionalSize || ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;

            Size currentSize = ClientSize;
            // Example: dragging only the width to 1000 gives a height of round(1000 x 561 / 784) =
            // 716; dragging only the height to 700 gives a width of round(700 x 784 / 561) = 978,
            // each clamped to the minimum size.
            bool byWidth = currentSize.Width != lastClientSize.Width;
            bool byHeight = currentSize.Height != lastClientSize.Height;
            int targetWidth = currentSize.Width;
            int targetHeight = currentSize.Height;
            // When only the height changed, width follows it; in every other case, including both
            // changing, height follows width, keeping the 784:561 design ratio.
            if (byHeight && !byWidth)
                targetWidth = Math.Max(MinimumSize.Width, (int)Math.Round(currentSize.Height * DesignWidth / (double)DesignHeight));
            else
                targetHeight = Math.Max(MinimumSize.Height, (int)Math.Round(currentSize.Width * DesignHeight / (double)DesignWidth));

            if (targetWidth != currentSize.Width || targetHeight != currentSize.Height)
            {
                // The flag stops the ClientSize assignment from re-entering this handler through
                // its own SizeChanged event.
                adjustingProportionalSize = true;
                ClientSize = new Size(targetWidth, targetHeight);
                adjustingProportionalSize = false;
            }

            // Recorded after the correction, so the next resize compares against the size actually
            // applied.
            lastClientSize = ClientSize;
            ApplyProportionalLayout();
        }

        /// <summary>
        /// Places each captured control at its designer bounds times one uniform scale, plus the
        /// centring offset. For a 1568x1122 client the scale is 2 and both offsets are 0, so A1 at
        /// (100,39) sized 52x52 becomes (200,78) sized 104x104.
        /// </summary>
        private void ApplyProportionalLayout()
        {
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;

            // The smaller of the two ratios is used and the remainder split evenly as margins, so
            // the layout is letterboxed rather than stretched.
            float scale = Math.Min(ClientSize.Width / (float)DesignWidth, ClientSize.Height / (float)DesignHeight);
            float offsetX = (ClientSize.Width - DesignWidth * scale) / 2f;
            float offsetY = (ClientSize.Height - DesignHeight * scale) / 2f;

            // Layout is suspended while all the bounds change, so the form does not lay itself out
            // once per control; ResumeLayout then runs a single pass.
            SuspendLayout();
            foreach (KeyValuePair<Control, ScalableControlState> entry in scalableControls)
            {
                Control control = entry.Key;
                ScalableControlState original = entry.Value;
                // Positions and sizes are rounded separately, so at some scales the gap between
                // neighbouring controls can shift by a pixel; width and height never fall below 1.
                control.Bounds = new Rectangle(
                    (int)Math.Round(offsetX + original.Bounds.X * scale),
                    (int)Math.Round(offsetY + original.Bounds.Y * scale),
                    Math.Max(1, (int)Math.Round(original.Bounds.Width * scale)),
                    Math.Max(1, (int)Math.Round(original.Bounds.Height * scale)));

                if (original.Font != null)
                {
                    // The previous scaled font is disposed before a new one is made so repeated
                    // resizes do not pile up GDI font handles; the designer font stays as the
                    // unscaled source.
                    original.AppliedFont?.Dispose();
                    // The font size is scaled by the same factor; for example, a 14-point designer
                    // font becomes 28 points at scale 2, and the size never drops below 1.
                    original.AppliedFont = new Font(original.Font.FontFamily, Math.Max(1f, original.Font.Size * scale), original.Font.Style, original.Font.Unit);
                    control.Font = original.AppliedFont;
                }
            }
            ResumeLayout(true);
        }

        /// <summary>
        /// Per-control snapshot: Bounds and Font keep the designer values and never change after
        /// capture, while AppliedFont holds the scaled font currently assigned so the next layout
        /// can dispose it.
        /// </summary>
        private sealed class ScalableControlState
        {
            public Rectangle Bounds;
            public Font Font;
            public Font AppliedFont;
        }

        /// <summary>
        /// Order matters here. The designer controls must exist before B1_B2 is read, the dashboard
        /// must be in Controls before the layout snapshot, and the timers start last so no tick
        /// runs before the images and track tables are set. The client size is set to the
        /// DPI-scaled design size before the snapshot, so the first layout already fits it.
        /// </summary>
        public CTCS3_300S(Viewer viewer)
        {
            InitializeComponent();
            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.None;
            float scale = DeviceDpi / 96f;
            ClientSize = new Size(Scale(DesignWidth, scale), Scale(DesignHeight, scale));
            DoubleBuffered = true;
            // The viewer is checked only after the designer setup, and every later step uses it.
            this.viewer = viewer ?? throw new ArgumentNullException(nameof(viewer));
            // The player is constructed with the Content/CTCS3 folder, the same place the images
            // below are loaded from.
            soundPlayer = new BackgroundWavePlayer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "CTCS3"), "CTCS audio", 500);

            dashBoard = new DashboardPictureBox(viewer);
            // The dashboard takes the hidden B1_B2 placeholder's bounds and must be added before
            // layout capture so it scales with the rest.
            dashBoard.Size = new Size(B1_B2.Size.Width, B1_B2.Size.Height);
            dashBoard.Location = new Point(B1_B2.Location.X, B1_B2.Location.Y);

            Controls.Add(dashBoard);
            // 获取使用CTCS3_300S 的控件，并保存它们的大小和位置
            InitializeProportionalLayout();

            // load the image
            tunnelImage = LoadImageSafe("Tunnel.png");
            stationImage = LoadImageSafe("Station.png");
            // get braking situation
            EBImage = LoadImageSafe("EB.png");
            HBImage = LoadImageSafe("HB.png");
            MBImage = LoadImageSafe("MB.png");
            LBImage = LoadImageSafe("LB.png");

            // CTCS level
            CTCSLevel = "CTCS 3";


            // The track item table and node table are read once here; UpdateRouteObjects indexes
            // them on every route scan.
            trItemTable = viewer.Simulator.TDB.TrackDB.TrItemTable;
            trackNodes = viewer.Simulator.TDB.TrackDB.TrackNodes;
            tSectionDat = viewer.Simulator.TSectionDat;
            trackDatabase = viewer.Simulator.TDB;
            //控件遮挡关系
            dashBoard.BringToFront();
            // B3 to B7 lie inside the dashboard's area along its bottom edge, so they are raised
            // after it to stay visible over it. The dashboard itself is raised because it was
            // added after the designer controls and therefore started behind the 600x450
            // pictureBox1.
            B3.BringToFront();
            B4.BringToFront();
            B5.BringToFront();
            B6.BringToFront();
            B7.BringToFront();

            // timer1 ticks every 200 ms and timer2 every 1500 ms, so the route lists the paint
            // handlers read can be up to 1.5 s older than the speeds.
            timer1.Start();
            timer2.Start();
        }

        // extern 表示方法在外部实现
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();


        [DllImport("user32.dll")]
        public static extern bool SendMessage(nint hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// trainInfo and trainObjectItems are replaced together by UpdateRouteObjects; A2_Paint
        /// reads trainObjectItems.
        /// </summary>
        TrainInfo trainInfo;
        List<TrainObjectItem> trainObjectItems;
        /// <summary>
        /// Platform names keyed by whole-metre straight-line distance. Ascending key order makes
        /// the first entry the nearest, and CheckPhaseSeparation relies on that.
        /// </summary>
        SortedDictionary<int, string> stationsDistance = new SortedDictionary<int, string>();
        TrItem[] trItemTable;
        TrackNode[] trackNodes;
        TrackSectionsFile tSectionDat;
        TrackDatabaseFile trackDatabase;
        /// <summary>
        /// Station entries plus up to three tunnels, keyed by distance, with tunnels stored under
        /// the literal value "tunnel"; B3 to B5 read entries 0 to 2.
        /// </summary>
        SortedDictionary<int, string> toShowForB = new SortedDictionary<int, string>();
        private enum OverspeedLevel { None, Warning, Alarm }
        /// <summary>
        /// Minimum real-time seconds between repeats of the clip for an unchanged overspeed level.
        /// </summary>
        private const double OverspeedRepeatSeconds = 2.0;
        private readonly BackgroundWavePlayer soundPlayer;
        private OverspeedLevel lastOverspeedLevel = OverspeedLevel.None;
        /// <summary>
        /// Starting at negative infinity makes the first overspeed clip eligible immediately,
        /// whatever the clock reads.
        /// </summary>
        private double lastOverspeedSoundTime = double.NegativeInfinity;
        /// <summary>
        /// Text drawn by C8_Paint, set once in the constructor.
        /// </summary>
        string CTCSLevel;
        /// <summary>
        /// 0 means no request and 1 means a pending phase-separation penalty; it is an int so
        /// Interlocked can set and clear it.
        /// </summary>
        private int phaseSeparationEmergencyRequested;

        /// <summary>
        /// The caller owns the returned bitmap, and the form disposes all six in Dispose. Any
        /// exception, not only a missing file, is logged as a warning and then treated like an
        /// absent file.
        /// </summary>
        private static Image LoadImageSafe(string fileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "CTCS3", fileName);
            try
            {
                if (File.Exists(path))
                {
                    using (Image image = Image.FromFile(path))
                    {
                        // Copying into a new Bitmap frees the file, since Image.FromFile keeps it
                        // locked while the image lives.
                        return new Bitmap(image);
                    }
                }
            }
            catch (Exception exception)
            {
                Trace.TraceWarning("CTCS resource '{0}' could not be loaded: {1}", path, exception.Message);
            }
            // A missing or unreadable image becomes a 1x1 bitmap so paint code never receives
            // null.
            return new Bitmap(1, 1);
        }

        // 鼠标事件
        private void Window_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag. The message makes Windows treat the press like a
            // press on a title bar, so the borderless window can be moved.
            if (e.Button == MouseButtons.Left)
            {
                // 释放鼠标捕获
                ReleaseCapture();
                // 发送拖动窗口的消息
                SendMessage(Handle, 0xA1, 0x02, 0);
            }
        }

        /// <summary>
        /// The handler is attached to the form only, so a press on a child control such as a
        /// picture box does not move the window.
        /// </summary>
        private void CTCS3_300S_Load(object sender, EventArgs e)
        {
            // 注册鼠标按下事件
            MouseDown += Window_MouseDown;
        }


        /// <summary>
        /// Counts failures reported through RegisterFailure; a successful tick of either timer
        /// resets it to zero.
        /// </summary>
        private int consecutiveFailures;
        /// <summary>
        /// Once set, it is never cleared; the timers, the route swap and the safety action all
        /// check it.
        /// </summary>
        private volatile bool shuttingDown;

        /// <summary>
        /// Example: a display-update failure, then a route-scan failure, then another
        /// display-update failure stops the display, while any successful tick in between restarts
        /// the count. After shutdown nothing more is stopped or announced. When the limit is
        /// reached, the window title changes and a warning message is shown to the player.
        /// </summary>
        private void RegisterFailure(string operation, Exception exception)
        {
            Trace.TraceWarning("CTCS {0} failed: {1}", operation, exception);
            // Three failures in a row, across either timer, stop both timers for the rest of the
            // run; any successful tick resets the count.
            if (++consecutiveFailures < 3 || shuttingDown) return;
            timer1.Stop();
            timer2.Stop();
            Text = "CTCS3-300S（已安全停用）";
            viewer?.Simulator?.Confirmer?.Warning("CTCS 连续发生异常，已停用本次运行中的 CTCS 显示，游戏可继续运行。");
        }

        /// <summary>
        /// The flag is set first, so a tick that has already been dispatched returns at its first
        /// check instead of using the disposed sound player.
        /// </summary>
        internal void Shutdown()
        {
            shuttingDown = true;
            timer1?.Stop();
            timer2?.Stop();
            soundPlayer.Dispose();
        }

        /// <summary>
        /// When there is no player train, the tick is skipped without touching the failure count.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (shuttingDown || viewer?.PlayerLocomotive?.Train == null) return;
            try
            {
                    // Metres per second times 3.6 gives km/h; for example, 25 m/s reads as 90.
                    currentSpeed = Math.Abs(viewer.PlayerLocomotive.SpeedMpS) * 3.6f;
                    TrainInfo playerTrainInfo = viewer.PlayerLocomotive.Train.GetTrainInfo();
                    // A null train info ends the tick early, so the failure count is not reset on
                    // that path.
                    if (playerTrainInfo == null) return;
                    float newLimit = playerTrainInfo.allowedSpeedMpS * 3.6f;
                    // The 0.1 km/h tolerance keeps float noise in the allowed speed from replaying
                    // the target-speed sound every 200 ms tick.
                    if (Math.Abs(limitSpeed - newLimit) > 0.1f)
                    {
                        limitSpeed = newLimit;
                        QueueSound("目标速度变化");
                    }
                    // The phase-separation check uses the station list from the most recent route
                    // scan and runs before the repaints and the overspeed check.
                    CheckPhaseSeparation();
                    // Invalidate only queues a repaint; the paint handlers then read the speeds
                    // set above.
                    A1.Invalidate();
                    A2.Invalidate();
                    dashBoard.Invalidate();
                    B3.Invalidate();
                    B4.Invalidate();
                    B5.Invalidate();
                    B7.Invalidate();
                    C8.Invalidate();
                    C9.Invalidate();

                    OverSpeedSound();
                consecutiveFailures = 0;
            }
            catch (Exception exception) { RegisterFailure("display update", exception); }
        }

        /// <summary>
        /// Chooses the overspeed level from currentSpeed and limitSpeed, both in km/h. With a 100
        /// km/h limit, 103 km/h is a warning and 105 km/h or more is an alarm; at or below 100 the
        /// level resets, so the next overspeed plays at once.
        /// </summary>
        private void OverSpeedSound()
        {
            // With the SPAD check off in the multiplayer manager, overspeed sounds are silenced
            // and the level resets, so re-enabling starts fresh.
            if (!MPManager.Instance().CheckSpad)
            {
                lastOverspeedLevel = OverspeedLevel.None;
                return;
            }

            OverspeedLevel actualLevel = OverspeedLevel.None;
            // Five km/h or more over the limit raises the alarm level; anything above the limit
            // but below that is a warning.
            if (currentSpeed - 5f >= limitSpeed)
                actualLevel = OverspeedLevel.Alarm;
            else if (currentSpeed > limitSpeed)
                actualLevel = OverspeedLevel.Warning;

            if (actualLevel == OverspeedLevel.None)
            {
                lastOverspeedLevel = OverspeedLevel.None;
                return;
            }

            // The repeat interval is measured on the viewer's real-time clock.
            double currentRealTime = viewer?.RealTime ?? 0.0;
            // A sound plays when the level changes or at least two seconds have passed since the
            // last one; the time is only recorded if the player accepted the clip, so a rejected
            // clip is retried on the next tick.
            if (actualLevel != lastOverspeedLevel || currentRealTime - lastOverspeedSoundTime >= OverspeedRepeatSeconds)
            {
                // Example: while the level stays at warning, the clip is requested on the first
                // tick and again once two seconds have passed, which is about every tenth 200 ms
                // tick.
                string soundFile = actualLevel == OverspeedLevel.Alarm ? "超速报警.wav" : "减速.wav";
                if (QueueSound(soundFile))
                {
                    lastOverspeedLevel = actualLevel;
                    lastOverspeedSoundTime = currentRealTime;
                }
            }
        }

        /// <summary>
        /// Returns whether the player accepted the clip. Only OverSpeedSound acts on the result;
        /// the target-speed and phase-separation requests ignore a rejection.
        /// </summary>
        private bool QueueSound(string audioFileName)
        {
            return soundPlayer.TryPlay(audioFileName);
        }

        /// <summary>
        /// Runs the route scan; on success it resets the same failure counter that timer1 uses.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            if (shuttingDown || viewer?.PlayerTrain == null) return;
            try
            {
                    UpdateRouteObjects();
                consecutiveFailures = 0;
            }
            catch (Exception exception) { RegisterFailure("route scan", exception); }
        }

        /// <summary>
        /// Consumes the request that CheckPhaseSeparation raises. The flag is cleared before the
        /// null checks, so a request that arrives while there is no player train or locomotive is
        /// dropped rather than kept.
        /// </summary>
        internal void ApplyPendingSafetyAction()
        {
            // Exchange both reads and clears the request in one step, so one raised flag applies
            // the penalty at most once even if this is called repeatedly.
            if (shuttingDown || Interlocked.Exchange(ref phaseSeparationEmergencyRequested, 0) == 0)
                return;
            try
            {
                if (viewer?.PlayerTrain == null || viewer.PlayerLocomotive == null)
                    return;
                // Marking the train out of control as SPAD is what stops it; zeroing the throttle
                // afterwards keeps the flag from being raised again on the next check.
                viewer.PlayerTrain.SetTrainOutOfControl(OUTOFCONTROL.SPAD);
                viewer.PlayerLocomotive.ThrottlePercent = 0f;
                viewer.Simulator.Confirmer.Information("哈哈，一个不小心掉分相了吧");
            }
            catch (Exception exception)
            {
                RegisterFailure("phase separation protection", exception);
            }
        }

        /// <summary>
        /// Builds the platform and tunnel lists for the player train and publishes them to the
        /// fields that the paint handlers and CheckPhaseSeparation read. Platforms come from
        /// walking track sections with a traveller, and tunnels from the train's object list for
        /// its current direction. The method returns early and keeps the previous lists for the
        /// route named huantie, when there is no train or train info, and when the object list is
        /// null.
        /// </summary>
        private void UpdateRouteObjects()
        {
            if (viewer.Simulator.RouteName == "huantie")
                return;
            Train playerTrain = viewer.PlayerTrain;
            if (playerTrain == null)
                return;
            // 获取前方的所有车站和站台以及它们的距离
            SortedDictionary<int, string> localStationsDistance = new SortedDictionary<int, string>();
            TrainInfo trainInfo = playerTrain.GetTrainInfo();
            if (trainInfo == null)
                return;
            List<TrainObjectItem> items = trainInfo.ObjectInfoForward;
            // A direction of 1 selects the backward list, which then feeds both the tunnel merge
            // and A2_Paint.
            if (trainInfo.direction == 1)
            {
                items = trainInfo.ObjectInfoBackward;
            }
            bool isTrainFlipped = playerTrain.MUDirection == Direction.Reverse;
            // The scan is measured from whichever end of the train leads, so a reversed consist
            // takes the rear traveller and searches backward.
            WorldLocation startLocation = (isTrainFlipped ? playerTrain.RearTDBTraveller : playerTrain.FrontTDBTraveller).WorldLocation;
            Traveller searchTraveller = isTrainFlipped
                ? new Traveller(playerTrain.RearTDBTraveller, Traveller.TravellerDirection.Backward)
                : new Traveller(playerTrain.FrontTDBTraveller, Traveller.TravellerDirection.Forward);
            // Stepping back 1000 m before walking forward means platforms just behind the leading
            // end are also found; the first NextSection skips the section the traveller lands in.
            searchTraveller.Move(-1000.0f);
            searchTraveller.NextSection();

            int safetyCounter = 0;
            // The counter caps the walk at 10000 sections so a looping route cannot hang the
            // timer.
            while (searchTraveller.NextSection() && !searchTraveller.IsEnd && safetyCounter++ < 10000)
            {
                // A traveller on a node index outside the node table ends the walk instead of
                // throwing.
                if (searchTraveller.TrackNodeIndex < 0 || searchTraveller.TrackNodeIndex >= trackNodes.Length) break;
                var node = trackNodes[searchTraveller.TrackNodeIndex];

                // VectorNode 代表的是普通的直轨， 右转的弯轨， 左转的弯轨，Junction 代表的是道岔
                if (node.TrVectorNode != null)
                {
                    // 遍历该轨道部分的事件点
                    if (node.TrVectorNode.TrItemRefs != null)
                    {
                        foreach (int itemIndex in node.TrVectorNode.TrItemRefs)
                        {
                            // Item references outside the item table are skipped.
                            if (itemIndex < 0 || itemIndex >= trItemTable.Length) continue;
                            // 车站所在的事件为PlatformItem
                            if (trItemTable[itemIndex] is PlatformItem p)
                            {
                                // 车站位置
                                WorldLocation stationLoc = default(WorldLocation);
                                // The platform's tile and local coordinates are copied into a
                                // world location so its straight-line distance to the leading end
                                // can be measured. That distance ignores track shape and
                                // direction, so a platform behind the train also gets a positive
                                // value.
                                stationLoc.TileX = trItemTable[itemIndex].TileX;
                                stationLoc.TileZ = trItemTable[itemIndex].TileZ;
                                stationLoc.Location.X = trItemTable[itemIndex].X;
                                stationLoc.Location.Y = trItemTable[itemIndex].Y;
                                stationLoc.Location.Z = trItemTable[itemIndex].Z;
                                // 算出车站线路放置的距离
                                int distance = (int)WorldLocation.GetDistance2D(startLocation, stationLoc).Length();
                                // 把车站的名字加入到dictionary中
                                if (!localStationsDistance.Values.Contains(trItemTable[itemIndex].ItemName) && !localStationsDistance.Keys.Contains(distance))
                                {
                                    // A platform is skipped when its name is already listed or its
                                    // truncated distance is already taken, so at most one entry
                                    // per name survives.
                                    localStationsDistance.Add(distance, trItemTable[itemIndex].ItemName);
                                }
                            }
                        }
                    }
                }
                searchTraveller.GetCurrentSection();
            }

            // Tunnels are merged into a copy of the station list so the B slots show the nearest
            // three objects of either kind in distance order.
            SortedDictionary<int, string> localToShowForB = new SortedDictionary<int, string>(localStationsDistance);
            // counter includes tunnels with a known distance whose key already existed and so were
            // not added.
            int counter = 0;
            if (items != null)
            {
                foreach (TrainObjectItem item in items)
                {
                    if (item.ItemType == TrainObjectItem.TRAINOBJECTTYPE.TUNNEL && item.DistanceToTrainM != -1)
                    {
                        counter++;
                        // Distances are truncated to whole metres to match the station keys, so a
                        // tunnel at the same whole-metre distance as a station is dropped.
                        int distance = (int)item.DistanceToTrainM;
                        if (!localToShowForB.ContainsKey(distance))
                        {
                            localToShowForB.Add(distance, "tunnel");
                        }
                    }
                    // Only the first three tunnels with a known distance are added, matching the
                    // three B slots.
                    if (counter == 3) break;
                }
            }
            else
            {
                // When there are no object items the previous results stay in place instead of
                // being cleared.
                return;
            }

            // All results are built in locals and swapped in together so the paint handlers never
            // see a half-built list.
            if (!shuttingDown)
            {
                // stationsDistance and toShowForB are new dictionaries on every scan, so a reader
                // still holding the old ones sees them unchanged.
                this.trainInfo = trainInfo;
                trainObjectItems = items;
                stationsDistance = localStationsDistance;
                toShowForB = localToShowForB;
            }
        }

        /// <summary>
        /// Makes two checks on each tick. First, it requests a warning clip when the nearest listed
        /// platform is named 分相区 and lies within four seconds of travel; at 50 m/s that means under
        /// 200 m, and nothing here limits how often the request repeats. Second, it finds platforms
        /// of that name in the signalling data and raises the penalty request when the front of the
        /// train is on one with an electric locomotive whose pantographs, breaker or throttle meet
        /// the test below.
        /// </summary>
        private void CheckPhaseSeparation()
        {
            if (viewer == null || viewer.PlayerTrain == null || viewer.PlayerLocomotive?.Train == null)
                return;
            // 判断前方是否有分相，如有，则启动警示音
            if (stationsDistance.Count != 0 && stationsDistance.Values.ToList()[0] == "分相区" && stationsDistance.Keys.ToList()[0] < viewer.PlayerTrain.SpeedMpS * 4)
            {
                // The shape name comes from the first car of the locomotive's train; an empty
                // consist or a first car that is not an MSTSWagon gives an empty name and
                // therefore the second clip.
                string shapeFileName = viewer.PlayerLocomotive.Train.Cars.Count > 0 && viewer.PlayerLocomotive.Train.Cars[0] is MSTSWagon wagon
                    ? wagon.MainShapeFileName ?? string.Empty
                    : string.Empty;
                // Locomotives whose main shape file name contains "CR" get one warning clip and
                // all others a different one.
                if (shapeFileName.Contains("CR"))
                {
                    QueueSound("前方过分相");
                }
                else
                {
                    QueueSound("禁止双弓");
                }
            }
            // Each link from the signalling reference through the present position to the first
            // valid route is checked, so the loop below can index them directly.
            if (viewer != null && viewer.PlayerTrain.signalRef != null && viewer.PlayerTrain.signalRef.PlatformDetailsList != null &&
                viewer.PlayerTrain.PresentPosition != null && viewer.PlayerTrain.PresentPosition.Length > 0 &&
                viewer.PlayerTrain.ValidRoute != null && viewer.PlayerTrain.ValidRoute.Length > 0 && viewer.PlayerTrain.ValidRoute[0] != null)
            {

                foreach (var Platform in viewer.PlayerTrain.signalRef.PlatformDetailsList)
                {
                    if (Platform.Name != "分相区" || Platform.TCSectionIndex == null || Platform.TCSectionIndex.Count <= 0)
                        continue;

                    bool trainOnPlatform = false;
                    TCPosition[] TCP = viewer.PlayerTrain.PresentPosition;

                    // Only the first and last entries of the section list are used; Min and Max
                    // put them in order however the platform stores them.
                    var firstDetector = Math.Min(Platform.TCSectionIndex[0], Platform.TCSectionIndex[Platform.TCSectionIndex.Count - 1]);
                    var lastDetector = Math.Max(Platform.TCSectionIndex[0], Platform.TCSectionIndex[Platform.TCSectionIndex.Count - 1]);

                    // A start index of -1 is excluded by the first condition of the occupancy test
                    // below.
                    int startPlatformRouteIndex = viewer.PlayerTrain.ValidRoute[0].GetRouteIndex(lastDetector, 0);
                    int endPlatformRouteIndex = viewer.PlayerTrain.ValidRoute[0].GetRouteIndex(firstDetector, 0);

                    // The platform counts as occupied when the front position is on its last
                    // detector section, or sits in route order from the end detector up to but not
                    // including the start detector. The route index is looked up for the
                    // higher-numbered section as "start" and the lower as "end", so this assumes
                    // route order runs from higher to lower section index across the platform.
                    if (startPlatformRouteIndex != -1 && TCP[0].RouteListIndex == startPlatformRouteIndex ||
                        TCP[0].RouteListIndex == -1 && TCP[0].TCSectionIndex == lastDetector ||
                        TCP[0].RouteListIndex != -1 && TCP[0].RouteListIndex < startPlatformRouteIndex && (TCP[0].RouteListIndex > endPlatformRouteIndex || TCP[0].RouteListIndex == endPlatformRouteIndex))
                    {
                        trainOnPlatform = true;
                    }

                    if (trainOnPlatform)
                    {
                        // Locomotives that are not MSTSElectricLocomotive never raise the penalty
                        // here.
                        if (viewer.PlayerLocomotive is MSTSElectricLocomotive)
                        {
                            MSTSElectricLocomotive loco = (MSTSElectricLocomotive)viewer.PlayerLocomotive;

                            // This flag is true when both of the first two
                            // pantographs are up, when the circuit breaker is closed, or when
                            // throttle is non-zero; any one of these triggers the penalty.
                            bool triggerPenalty =
                                loco.Pantographs?.List != null &&
                                loco.Pantographs.List.Count > 1 &&
                                loco.Pantographs.List[0].State == NORVELIN.Scripting.Api.PantographState.Up &&
                                loco.Pantographs.List[1].State == NORVELIN.Scripting.Api.PantographState.Up;

                            if (loco.ElectricPowerSupply.CircuitBreaker.State == NORVELIN.Scripting.Api.CircuitBreakerState.Closed)
                                triggerPenalty = true;

                            if (viewer.PlayerLocomotive.ThrottlePercent != 0)
                                triggerPenalty = true;

                            if (triggerPenalty)
                            {
                                // The request is only raised here on the display timer thread; the
                                // penalty itself is applied later by ApplyPendingSafetyAction, so
                                // the two sides communicate only through this interlocked flag.
                                Interlocked.Exchange(ref phaseSeparationEmergencyRequested, 1);
                                // Returning after the first platform that triggers means later
                                // platforms are not checked on this tick.
                                return;
                            }
                        }
                    }
                }
            }

        }

        // “限速”形状
        private void A1_Paint(object sender, PaintEventArgs e)
        {
            // Draws a centred square whose size and colour follow how far currentSpeed is above
            // limitSpeed: a fixed small yellow square at or under the limit, a growing orange one
            // up to 5 km/h over, and a full-height red one beyond that. At the limit the side is
            // sqrt(0.1) of the height, about 16 pixels in the 52-pixel designer box.
            Graphics g = e.Graphics;
            int sideLength;
            Brush brush;
            if (currentSpeed <= limitSpeed)
            {
                sideLength = (int)(A1.Size.Height * Math.Sqrt(0.1));
                brush = Brushes.Yellow;
            }
            else if (currentSpeed < limitSpeed + 5)
            {
                // Between the limit and 5 km/h over, the square's area grows linearly from 10% to
                // 100% of the box; e.g. 2.5 km/h over gives sqrt(0.55), about 74% of the height.
                sideLength = (int)(A1.Size.Height * Math.Sqrt(0.1 + 0.9 * (currentSpeed - limitSpeed) / 5));
                brush = Brushes.Orange;
            }
            else
            {
                sideLength = A1.Size.Height;
                brush = Brushes.Red;
            }

            int x = (A1.Width - sideLength) / 2;
            int y = (A1.Height - sideLength) / 2;

            g.FillRectangle(brush, x, y, sideLength, sideLength);
        }

        // “障碍物”条形图
        private void A2_Paint(object sender, PaintEventArgs e)
        {
            // Shows the distance to the first MOVING_TABLE item in the object list, or 99999 when
            // there is none; with a null or empty list, nothing is drawn.
            int distance = 99999;

            // 查找距离最近的移动的物体
            if (trainObjectItems == null || trainObjectItems.Count == 0) return;
            foreach (var item in trainObjectItems)
            {
                if (item.ItemType == TrainObjectItem.TRAINOBJECTTYPE.MOVING_TABLE)
                {
                    distance = (int)item.DistanceToTrainM;
                    break;
                }
            }

            // 99999 caps the displayed figure; a missing moving-table item leaves it at 99999.
            if (distance > 99999) distance = 99999;

            Graphics g = e.Graphics;
            // 52 is the designer width of this box, so fonts and pens scale with it.
            float scale = A2.Width / 52.0f;

            // The font and both pens are created on each paint and disposed at its end; thin ticks
            // are one scaled pixel wide and thick ticks two.
            using (Font font = new Font("Arial", 12 * scale))
            using (Pen whitePen = new Pen(Brushes.White, Math.Max(1, scale)))
            using (Pen thickWhitePen = new Pen(Brushes.White, Math.Max(1, 2 * scale)))
            {
                StringFormat alignmentFormat = new StringFormat();
                alignmentFormat.Alignment = StringAlignment.Far;
                float x = A1.ClientSize.Width;
                g.DrawString(distance.ToString(), font, Brushes.White, x, 0, alignmentFormat);
                SizeF textSize = g.MeasureString(distance.ToString(), font);

                // The ticks and the bar share the height left below the distance text, measured in
                // the same font.
                float barAreaHeight = A2.Height - textSize.Height;

                // 绘制从 0 到 1000 以1g为间隔的横轴
                for (int i = 0; i <= 1000; i += 100)
                {
                    // Ticks from 100 to 1000 sit at barAreaHeight x log(i)/log(1000) above the
                    // bottom, so 100 is at two-thirds and 500 at about 90%. Zero has no logarithm,
                    // so its tick is drawn a fixed 7 pixels above the bottom. The ticks at 0, 500
                    // and 1000 are long and thick; the rest are short and thin.
                    if (i == 0)
                    {
                        g.DrawLine(thickWhitePen, 3, A2.Height - 7, A2.Width * 0.5f, A2.Height - 7);
                    }
                    else if (i == 500)
                    {
                        g.DrawLine(thickWhitePen, 3, A2.Height - barAreaHeight * (float)Math.Log(i) / (float)Math.Log(1000), A2.Width * 0.5f, A2.Height - barAreaHeight * (float)Math.Log(i) / (float)Math.Log(1000));
                    }
                    else if (i == 1000)
                    {
                        g.DrawLine(thickWhitePen, 3, A2.Height - barAreaHeight * (float)Math.Log(i) / (float)Math.Log(1000), A2.Width * 0.5f, A2.Height - barAreaHeight * (float)Math.Log(i) / (float)Math.Log(1000));
                    }
                    else
                    {
                        g.DrawLine(whitePen, A2.Width * 0.3f, A2.Height - barAreaHeight * (float)Math.Log(i) / (float)Math.Log(1000), A2.Width * 0.5f - 1, A2.Height - barAreaHeight * (float)Math.Log(i) / (float)Math.Log(1000));
                    }
                }

                // 计算白色区域的高度
                float whiteHeight;
                // Above 100 m the bar is logarithmic, so 1000 m fills the area; below 100 m it is
                // linear up to the log(100) mark, e.g. 50 m gives half of two-thirds of the
                // height.
                if (distance > 1000)
                {
                    whiteHeight = barAreaHeight;
                }
                else if (distance > 100)
                {
                    // For example, 500 m gives log(500)/log(1000), about 0.90 of the bar area.
                    whiteHeight = (float)Math.Log(distance) / (float)Math.Log(1000) * barAreaHeight;
                }
                else
                {
                    whiteHeight = distance / 100f * barAreaHeight * (float)Math.Log(100) / (float)Math.Log(1000);
                }

                // 绘制一个白色宽度为13, 底部位置固定的标尺
                g.FillRectangle(Brushes.White, A2.Width * 0.6f, A2.Height - whiteHeight, A2.Width * 0.25f, whiteHeight - 6);
            }
        }

        /// <summary>
        /// Draws the tunnel or station image for the nearest entry in toShowForB, stretched to fill
        /// the box; with no entries the box shows only its background.
        /// </summary>
        private void B3_Paint(object sender, PaintEventArgs e)
        {
            if (toShowForB.Count > 0)
            {
                // Any entry that is not "tunnel" is a station name, so it gets the station image.
                Image imageToShow = toShowForB.Values.ToList()[0] == "tunnel" ? tunnelImage : stationImage;
                int width = B3.Width;
                int height = B3.Height;

                Rectangle destinationRect = new Rectangle(0, 0, width, height);

                e.Graphics.DrawImage(imageToShow, destinationRect);
            }
        }

        /// <summary>
        /// Does the same for the second-nearest entry and draws nothing when there are fewer than
        /// two.
        /// </summary>
        private void B4_Paint(object sender, PaintEventArgs e)
        {
            if (toShowForB.Count > 1)
            {
                Image imageToShow = toShowForB.Values.ToList()[1] == "tunnel" ? tunnelImage : stationImage;
                // B4 and B5 are sized from B3; all three share the same designer size.
                int width = B3.Width;
                int height = B3.Height;

                Rectangle destinationRect = new Rectangle(0, 0, width, height);

                e.Graphics.DrawImage(imageToShow, destinationRect);
            }
        }

        /// <summary>
        /// Does the same for the third-nearest entry and draws only when at least three exist.
        /// </summary>
        private void B5_Paint(object sender, PaintEventArgs e)
        {
            if (toShowForB.Count > 2)
            {
                Image imageToShow = toShowForB.Values.ToList()[2] == "tunnel" ? tunnelImage : stationImage;
                int width = B3.Width;
                int height = B3.Height;

                Rectangle destinationRect = new Rectangle(0, 0, width, height);

                e.Graphics.DrawImage(imageToShow, destinationRect);
            }
        }

        /// <summary>
        /// Shows a mode label chosen from the train's RunMode string; any value other than the two
        /// recognised ones gives an empty label. The font scales against the box's designer width
        /// of 35, so a 70-pixel-wide box gets 20 points.
        /// </summary>
        private void B7_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            string driveMode = "";
            if (viewer?.PlayerLocomotive?.Train == null)
                return;
            string runMode = viewer.PlayerLocomotive.Train.RunMode;
            if (runMode == "YUNXING")
            {
                driveMode = "运行";
            }
            else if (runMode == "DIAOCHE")
            {
                driveMode = "调车";
            }
            using (Font font = new Font("Arial", 10 * B7.Width / 35f, FontStyle.Bold))
            {
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                SizeF textSize = g.MeasureString(driveMode, font);
                RectangleF destinationRect = new RectangleF(0, (B7.Height - textSize.Height) / 2, B7.Width, textSize.Height);
                g.DrawString(driveMode, font, Brushes.White, destinationRect, format);
            }
        }

        /// <summary>
        /// Centres CTCSLevel in the box with a font scaled against its designer width of 52.
        /// </summary>
        private void C8_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Font font = new Font("Arial", 10 * C8.Width / 52f, FontStyle.Bold))
            {
                Brush brush = Brushes.White;
                SizeF textSize = g.MeasureString(CTCSLevel, font);
                float x = (C8.Width - textSize.Width) / 2;
                float y = (C8.Height - textSize.Height) / 2;
                g.DrawString(CTCSLevel, font, brush, x, y);
            }
        }
        private void C9_Paint(object sender, PaintEventArgs e)
        {
            if (viewer?.PlayerLocomotive == null)
                return;
            int width = C9.Width;
            int height = C9.Height;

            Rectangle destinationRect = new Rectangle(0, 0, width, height);
            string trainBrakeStatus = viewer.PlayerLocomotive.GetTrainBrakeStatus();
            // Only the first number followed by a percent sign is used.
            string pattern = @"(\d+)%";
            Match match = Regex.Match(trainBrakeStatus, pattern);
            // A percentage in the brake status picks the image in thirds: above 66 HB, above 33
            // MB, otherwise LB. Without a percentage, only emergency, continuous or full status
            // shows EB, and anything else leaves the box blank.
            if (match.Success)
            {
                // Example: a status containing 50% shows MB, and one containing 33% shows LB
                // because the test is strictly greater than.
                int percentage = int.Parse(match.Groups[1].Value);
                if (percentage > 66)
                {
                    e.Graphics.DrawImage(HBImage, destinationRect);
                }
                else if (percentage > 33)
                {
                    e.Graphics.DrawImage(MBImage, destinationRect);
                }
                else
                {
                    e.Graphics.DrawImage(LBImage, destinationRect);
                }
            }
            else
            {
                if (trainBrakeStatus.Contains("Emergency") || trainBrakeStatus.Contains("Cont") || trainBrakeStatus.Contains("Full"))
                {
                    e.Graphics.DrawImage(EBImage, destinationRect);
                }
            }
        }
        /// <summary>
        /// Releases what the form created outside the designer: the six images, the dashboard and,
        /// through Shutdown, the sound player. The base call then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Shutdown runs first so neither timer can tick and paint with images already
                // disposed.
                Shutdown();
                tunnelImage?.Dispose();
                stationImage?.Dispose();
                EBImage?.Dispose();
                HBImage?.Dispose();
                MBImage?.Dispose();
                LBImage?.Dispose();
                dashBoard?.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.B1_B2 = new System.Windows.Forms.PictureBox();
            this.A1 = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.A3 = new System.Windows.Forms.PictureBox();
            this.A2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.B6 = new System.Windows.Forms.PictureBox();
            this.B7 = new System.Windows.Forms.PictureBox();
            this.B3 = new System.Windows.Forms.PictureBox();
            this.B4 = new System.Windows.Forms.PictureBox();
            this.B5 = new System.Windows.Forms.PictureBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.C5 = new System.Windows.Forms.PictureBox();
            this.C8 = new System.Windows.Forms.PictureBox();
            this.C9 = new System.Windows.Forms.PictureBox();
            this.C6 = new System.Windows.Forms.PictureBox();
            this.C7 = new System.Windows.Forms.PictureBox();
            this.C3 = new System.Windows.Forms.PictureBox();
            this.C2 = new System.Windows.Forms.PictureBox();
            this.C1 = new System.Windows.Forms.PictureBox();
            this.C4 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.B1_B2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.A1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.A3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.A2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.B6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.B7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.B3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.B4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.B5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.C4)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("等线", 14F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.SystemColors.Control;
            this.label1.Location = new System.Drawing.Point(257, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(293, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "CTCS3-300S 型列控车载显示装置";
            // 
            // B1_B2
            // 
            this.B1_B2.BackColor = System.Drawing.Color.Black;
            this.B1_B2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.B1_B2.Location = new System.Drawing.Point(152, 39);
            this.B1_B2.Margin = new System.Windows.Forms.Padding(0);
            this.B1_B2.Name = "B1_B2";
            this.B1_B2.Size = new System.Drawing.Size(269, 265);
            this.B1_B2.TabIndex = 2;
            this.B1_B2.TabStop = false;
            this.B1_B2.Visible = false;
            // 
            // A1
            // 
            this.A1.BackColor = System.Drawing.Color.Black;
            this.A1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.A1.Location = new System.Drawing.Point(100, 39);
            this.A1.Margin = new System.Windows.Forms.Padding(0);
            this.A1.Name = "A1";
            this.A1.Size = new System.Drawing.Size(52, 52);
            this.A1.TabIndex = 3;
            this.A1.TabStop = false;
            this.A1.Paint += new System.Windows.Forms.PaintEventHandler(this.A1_Paint);
            // 
            // timer1
            // 
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // A3
            // 
            this.A3.BackColor = System.Drawing.Color.Black;
            this.A3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.A3.Location = new System.Drawing.Point(100, 269);
            this.A3.Margin = new System.Windows.Forms.Padding(0);
            this.A3.Name = "A3";
            this.A3.Size = new System.Drawing.Size(52, 35);
            this.A3.TabIndex = 4;
            this.A3.TabStop = false;
            // 
            // A2
            // 
            this.A2.BackColor = System.Drawing.Color.Black;
            this.A2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.A2.Location = new System.Drawing.Point(100, 91);
            this.A2.Margin = new System.Windows.Forms.Padding(0);
            this.A2.Name = "A2";
            this.A2.Size = new System.Drawing.Size(52, 178);
            this.A2.TabIndex = 5;
            this.A2.TabStop = false;
            this.A2.Paint += new System.Windows.Forms.PaintEventHandler(this.A2_Paint);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Location = new System.Drawing.Point(100, 39);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(600, 450);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // B6
            // 
            this.B6.BackColor = System.Drawing.Color.Black;
            this.B6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.B6.Location = new System.Drawing.Point(152, 269);
            this.B6.Margin = new System.Windows.Forms.Padding(0);
            this.B6.Name = "B6";
            this.B6.Size = new System.Drawing.Size(35, 35);
            this.B6.TabIndex = 8;
            this.B6.TabStop = false;
            // 
            // B7
            // 
            this.B7.BackColor = System.Drawing.Color.Black;
            this.B7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.B7.Location = new System.Drawing.Point(386, 269);
            this.B7.Margin = new System.Windows.Forms.Padding(0);
            this.B7.Name = "B7";
            this.B7.Size = new System.Drawing.Size(35, 35);
            this.B7.TabIndex = 9;
            this.B7.TabStop = false;
            this.B7.Paint += new System.Windows.Forms.PaintEventHandler(this.B7_Paint);
            // 
            // B3
            // 
            this.B3.BackColor = System.Drawing.Color.Black;
            this.B3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.B3.Location = new System.Drawing.Point(234, 269);
            this.B3.Margin = new System.Windows.Forms.Padding(0);
            this.B3.Name = "B3";
            this.B3.Size = new System.Drawing.Size(35, 35);
            this.B3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.B3.TabIndex = 10;
            this.B3.TabStop = false;
            this.B3.Paint += new System.Windows.Forms.PaintEventHandler(this.B3_Paint);
            // 
            // B4
            // 
            this.B4.BackColor = System.Drawing.Color.Black;
            this.B4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.B4.Location = new System.Drawing.Point(269, 269);
            this.B4.Margin = new System.Windows.Forms.Padding(0);
            this.B4.Name = "B4";
            this.B4.Size = new System.Drawing.Size(35, 35);
            this.B4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.B4.TabIndex = 11;
            this.B4.TabStop = false;
            this.B4.Paint += new System.Windows.Forms.PaintEventHandler(this.B4_Paint);
            // 
            // B5
            // 
            this.B5.BackColor = System.Drawing.Color.Black;
            this.B5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.B5.Location = new System.Drawing.Point(304, 269);
            this.B5.Margin = new System.Windows.Forms.Padding(0);
            this.B5.Name = "B5";
            this.B5.Size = new System.Drawing.Size(35, 35);
            this.B5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.B5.TabIndex = 12;
            this.B5.TabStop = false;
            this.B5.Paint += new System.Windows.Forms.PaintEventHandler(this.B5_Paint);
            // 
            // timer2
            // 
            this.timer2.Interval = 1500;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // C5
            // 
            this.C5.BackColor = System.Drawing.Color.Black;
            this.C5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C5.Location = new System.Drawing.Point(152, 304);
            this.C5.Margin = new System.Windows.Forms.Padding(0);
            this.C5.Name = "C5";
            this.C5.Size = new System.Drawing.Size(30, 56);
            this.C5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C5.TabIndex = 13;
            this.C5.TabStop = false;
            // 
            // C8
            // 
            this.C8.BackColor = System.Drawing.Color.Black;
            this.C8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C8.Location = new System.Drawing.Point(100, 304);
            this.C8.Margin = new System.Windows.Forms.Padding(0);
            this.C8.Name = "C8";
            this.C8.Size = new System.Drawing.Size(52, 28);
            this.C8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C8.TabIndex = 14;
            this.C8.TabStop = false;
            this.C8.Paint += new System.Windows.Forms.PaintEventHandler(this.C8_Paint);
            // 
            // C9
            // 
            this.C9.BackColor = System.Drawing.Color.Black;
            this.C9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C9.Location = new System.Drawing.Point(100, 332);
            this.C9.Margin = new System.Windows.Forms.Padding(0);
            this.C9.Name = "C9";
            this.C9.Size = new System.Drawing.Size(52, 28);
            this.C9.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C9.TabIndex = 15;
            this.C9.TabStop = false;
            this.C9.Paint += new System.Windows.Forms.PaintEventHandler(this.C9_Paint);
            // 
            // C6
            // 
            this.C6.BackColor = System.Drawing.Color.Black;
            this.C6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C6.Location = new System.Drawing.Point(182, 304);
            this.C6.Margin = new System.Windows.Forms.Padding(0);
            this.C6.Name = "C6";
            this.C6.Size = new System.Drawing.Size(30, 56);
            this.C6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C6.TabIndex = 16;
            this.C6.TabStop = false;
            // 
            // C7
            // 
            this.C7.BackColor = System.Drawing.Color.Black;
            this.C7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C7.Location = new System.Drawing.Point(212, 304);
            this.C7.Margin = new System.Windows.Forms.Padding(0);
            this.C7.Name = "C7";
            this.C7.Size = new System.Drawing.Size(30, 56);
            this.C7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C7.TabIndex = 17;
            this.C7.TabStop = false;
            // 
            // C3
            // 
            this.C3.BackColor = System.Drawing.Color.Black;
            this.C3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C3.Location = new System.Drawing.Point(361, 304);
            this.C3.Margin = new System.Windows.Forms.Padding(0);
            this.C3.Name = "C3";
            this.C3.Size = new System.Drawing.Size(30, 56);
            this.C3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C3.TabIndex = 19;
            this.C3.TabStop = false;
            // 
            // C2
            // 
            this.C2.BackColor = System.Drawing.Color.Black;
            this.C2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C2.Location = new System.Drawing.Point(331, 304);
            this.C2.Margin = new System.Windows.Forms.Padding(0);
            this.C2.Name = "C2";
            this.C2.Size = new System.Drawing.Size(30, 56);
            this.C2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C2.TabIndex = 20;
            this.C2.TabStop = false;
            // 
            // C1
            // 
            this.C1.BackColor = System.Drawing.Color.Black;
            this.C1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C1.Location = new System.Drawing.Point(242, 304);
            this.C1.Margin = new System.Windows.Forms.Padding(0);
            this.C1.Name = "C1";
            this.C1.Size = new System.Drawing.Size(89, 56);
            this.C1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C1.TabIndex = 21;
            this.C1.TabStop = false;
            // 
            // C4
            // 
            this.C4.BackColor = System.Drawing.Color.Black;
            this.C4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.C4.Location = new System.Drawing.Point(391, 304);
            this.C4.Margin = new System.Windows.Forms.Padding(0);
            this.C4.Name = "C4";
            this.C4.Size = new System.Drawing.Size(30, 56);
            this.C4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.C4.TabIndex = 22;
            this.C4.TabStop = false;
            // 
            // CTCS3_300S
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.C4);
            this.Controls.Add(this.C1);
            this.Controls.Add(this.C2);
            this.Controls.Add(this.C3);
            this.Controls.Add(this.C7);
            this.Controls.Add(this.C6);
            this.Controls.Add(this.C9);
            this.Controls.Add(this.C8);
            this.Controls.Add(this.C5);
            this.Controls.Add(this.B5);
            this.Controls.Add(this.B4);
            this.Controls.Add(this.B3);
            this.Controls.Add(this.B7);
            this.Controls.Add(this.B6);
            this.Controls.Add(this.A2);
            this.Controls.Add(this.A3);
            this.Controls.Add(this.A1);
            this.Controls.Add(this.B1_B2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "CTCS3_300S";
            this.Text = "CTCS3_300S";
            this.Load += new System.EventHandler(this.CTCS3_300S_Load);
            ((System.ComponentModel.ISupportInitialize)(this.B1_B2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.A1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.A3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.A2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.B6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.B7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.B3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.B4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.B5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.C4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Owns timer1 and timer2, which were created with it, so disposing it also disposes both
        /// timers.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Kept invisible; it only supplies the designer bounds that the dashboard copies.
        /// </summary>
        private System.Windows.Forms.PictureBox B1_B2;
        private System.Windows.Forms.PictureBox A1;
        /// <summary>
        /// Ticks every 200 ms and drives the speeds, sounds, phase-separation checks and repaints.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox A3;
        private System.Windows.Forms.PictureBox A2;
        /// <summary>
        /// A 600x450 black box that sits behind every other control in the z-order.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox B6;
        private System.Windows.Forms.PictureBox B7;
        private System.Windows.Forms.PictureBox B3;
        private System.Windows.Forms.PictureBox B4;
        private System.Windows.Forms.PictureBox B5;
        /// <summary>
        /// Ticks every 1500 ms and drives the route scan.
        /// </summary>
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.PictureBox C5;
        private System.Windows.Forms.PictureBox C8;
        private System.Windows.Forms.PictureBox C9;
        private System.Windows.Forms.PictureBox C6;
        private System.Windows.Forms.PictureBox C7;
        private System.Windows.Forms.PictureBox C3;
        private System.Windows.Forms.PictureBox C2;
        private System.Windows.Forms.PictureBox C1;
        private System.Windows.Forms.PictureBox C4;
    }
}
