/*
 * Writes one diagnostic log file per session for the viewer and simulator, and only when the
 * settings turn on both general logging and this diagnostic flag. Initialize moves the previous
 * file aside, opens the writer and resets every piece of static state; AttachViewer then supplies
 * the Viewer from which later calls read the camera, simulator and world. Each render frame is
 * expected to call BeginRenderFlickerFrame, then the Observe methods, then EndRenderFlickerFrame;
 * the observers keep a last-seen state string per object in dictionaries and write an event only
 * when that string changes. Heartbeat drains AI diagnostics, switches extended render capture on
 * and off as the player train moves or stops, and writes rate-limited no-power, shunter, PZZ/TM
 * and heartbeat entries. Writes happen while Sync is held, grouped under category/thread headers,
 * and significant lines are also kept in a bounded black box that LogFatal replays before Shutdown
 * closes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NORVELIN.Common;
using Norvelin.Formats.Msts;
using NORVELIN.Settings;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.Signalling;

namespace Norvelin.Viewer3D.FENLELIX
{
    internal static class ANDiagnosticLogger
    {
        /// <summary>
        /// Name of the live log; Initialize combines it with the chosen folder and recreates the
        /// file with FileMode.Create on every enabled start.
        /// </summary>
        private const string CurrentFileName = "EVDiagnostic.log";
        /// <summary>
        /// The single generation kept from the last run; Initialize deletes it, then renames the
        /// live file to it, so at most two logs exist in the folder.
        /// </summary>
        private const string PreviousFileName = "EVDiagnostic.previous.log";
        /// <summary>
        /// Upper bound on the lines held in BlackBox; AddBlackBoxLocked drops the oldest entries
        /// first, so LogFatal replays at most the 240 most recent significant events.
        /// </summary>
        private const int BlackBoxCapacity = 240;
        /// <summary>
        /// Compared against TotalSeconds in Heartbeat, so a HEARTBEAT line is written at most once
        /// every 10 s however often Heartbeat is called.
        /// </summary>
        private const int HeartbeatIntervalSeconds = 10;
        /// <summary>
        /// Sets the no-power sample period; WriteNoPowerZoneDiagnosticLocked turns cumulative
        /// counters into per-interval deltas, so with this 1 s period those deltas read as the
        /// per-second figures its output labels them.
        /// </summary>
        private const int NoPowerZoneDiagnosticIntervalSeconds = 1;
        /// <summary>
        /// At most one shunter runtime snapshot per second; the snapshot itself is still skipped
        /// unless a shunter event or shunter flag is present.
        /// </summary>
        private const int ShunterDiagnosticIntervalSeconds = 1;
        /// <summary>
        /// Milliseconds between PZZ/TM samples, only counted when HasPzzTmDiagnostics finds failed
        /// level-crossing items.
        /// </summary>
        private const int PzzTmDiagnosticIntervalMilliseconds = 1000;
        /// <summary>
        /// Minimum gap between two nearby render snapshots: BeginRenderFlickerFrame arms a capture
        /// frame once 1000 ms have passed since EndRenderFlickerFrame last stamped
        /// LastRenderFlickerSnapshotUtc.
        /// </summary>
        private const int RenderFlickerSnapshotIntervalMilliseconds = 1000;
        /// <summary>
        /// Observation radius used while the train is standing; CurrentRenderFlickerRadiusM picks
        /// this when extended capture is off.
        /// </summary>
        private const float RenderFlickerNormalRadiusM = 500f;
        /// <summary>
        /// Wider radius used while extended capture is on, so moving trains report render changes
        /// up to 4 km from the camera instead of 500 m.
        /// </summary>
        private const float RenderFlickerMovementRadiusM = 4000f;
        /// <summary>
        /// Spacing of MOTION SAMPLE lines while extended capture is on; with 250 ms, one second of
        /// motion yields at most four summaries.
        /// </summary>
        private const int RenderFlickerMovementSummaryIntervalMilliseconds = 250;
        /// <summary>
        /// Length of the capture tail after the player stops or pauses; extended capture stays on
        /// until now plus these 2 seconds.
        /// </summary>
        private const int RenderFlickerPauseTailSeconds = 2;
        /// <summary>
        /// Maximum scenery records printed per snapshot, taken nearest first; the overlap search
        /// also works on at most this many unique objects.
        /// </summary>
        private const int RenderFlickerMaxSnapshotItems = 64;
        /// <summary>
        /// Scenery primitives within 1000 m of the camera get the once-per-key alpha material
        /// analysis; the shunter snapshot reuses this constant as its train-ahead range.
        /// </summary>
        private const float AlphaMaterialDiagnosticRadiusM = 1000f;
        /// <summary>
        /// Shadow frame summaries are throttled to one per 500 ms; ObserveShadowFrame also
        /// refreshes the cascade limits and texel sizes that ObserveShadowObject reads, so those
        /// values are at most that old.
        /// </summary>
        private const int ShadowDiagnosticFrameIntervalMilliseconds = 500;
        /// <summary>
        /// Shadow object changes are only traced for objects within 1200 m of the camera.
        /// </summary>
        private const float ShadowDiagnosticObjectRadiusM = 1200f;
        /// <summary>
        /// Soft cap of 100 × 1024 × 1024 = 104,857,600 bytes; reaching it only writes one warning
        /// line and logging continues.
        /// </summary>
        private const long SoftMaximumBytes = 100L * 1024L * 1024L;

        /// <summary>
        /// The one lock for the writer and all shared diagnostic state; Monitor locks are
        /// reentrant, so code already holding it may call LogBlock, which takes it again.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Ring of condensed event lines kept in memory for the fatal report; capacity is enforced
        /// by AddBlackBoxLocked, not by the Queue itself.
        /// </summary>
        private static readonly Queue<string> BlackBox = new Queue<string>(BlackBoxCapacity);
        /// <summary>
        /// Null whenever the session is disabled; WriteRawLocked and WriteEventLocked check it and
        /// do nothing when it is missing.
        /// </summary>
        private static StreamWriter Writer;
        /// <summary>
        /// Set by AttachViewer and cleared by Shutdown; every observer copies it to a local before
        /// use and returns when it or its Camera is null.
        /// </summary>
        private static Viewer AttachedViewer;
        /// <summary>
        /// Read without the lock as a fast exit at the top of public methods; methods that then
        /// lock rely on WriteEventLocked and WriteRawLocked re-checking it.
        /// </summary>
        private static bool Enabled;
        /// <summary>
        /// Ensures the size warning is written only once per session; Initialize resets it.
        /// </summary>
        private static bool SizeLimitReported;
        /// <summary>
        /// Running event number shared by events and blocks, printed with at least six digits as
        /// #000001 and growing wider past 999999.
        /// </summary>
        private static long Sequence;
        /// <summary>
        /// The Last*Utc timestamps start at DateTime.MinValue so the first comparison in Heartbeat
        /// finds the interval already elapsed and samples immediately.
        /// </summary>
        private static DateTime LastHeartbeatUtc = DateTime.MinValue;
        private static DateTime LastNoPowerZoneDiagnosticUtc = DateTime.MinValue;
        private static DateTime LastShunterDiagnosticUtc = DateTime.MinValue;
        private static DateTime LastPzzTmDiagnosticUtc = DateTime.MinValue;
        /// <summary>
        /// The LastNoPower* fields hold the simulator's cumulative counters from the previous
        /// sample; subtracting them gives the count or tick total for just the last interval.
        /// </summary>
        private static long LastNoPowerUpdateCalls;
        private static long LastNoPowerMovingCalls;
        private static long LastNoPowerUpdateTicks;
        private static long LastNoPowerDistanceCalls;
        private static long LastNoPowerDistanceTicks;
        private static long LastNoPowerPantographTicks;
        private static long LastNoPowerControllerTicks;
        private static long LastNoPowerWarningCalls;
        private static long LastNoPowerWarningTicks;
        /// <summary>
        /// One-shot flags: zone definitions, marker placements and shunter configuration are each
        /// written once per session, after their data first becomes available.
        /// </summary>
        private static bool NoPowerZoneDefinitionLogged;
        private static bool NoPowerZoneMarkersLogged;
        private static bool ShunterConfigurationLogged;
        /// <summary>
        /// Full path of the current log, or null after a failed Initialize; exposed through
        /// FilePath.
        /// </summary>
        private static string DiagnosticPath;
        /// <summary>
        /// Category|threadId|threadName of the last header written; EnsureEventBlockLocked writes a
        /// new header only when this changes.
        /// </summary>
        private static string CurrentEventBlockKey;
        private static DateTime LastRenderFlickerSnapshotUtc = DateTime.MinValue;
        /// <summary>
        /// Incremented by each BeginRenderFlickerFrame and printed in render events, so lines from
        /// the same frame can be matched.
        /// </summary>
        private static long RenderFlickerFrameId;
        /// <summary>
        /// True only between a BeginRenderFlickerFrame that decided to capture and the matching
        /// EndRenderFlickerFrame; while set, material observers fill the two observation
        /// dictionaries.
        /// </summary>
        private static bool RenderFlickerCaptureFrame;
        /// <summary>
        /// Scenery observations for the current capture frame, keyed by object, primitive, material
        /// and hierarchy index, so each key keeps only its first record.
        /// </summary>
        private static readonly Dictionary<string, RenderFlickerObservation> RenderFlickerFrameObservations = new Dictionary<string, RenderFlickerObservation>();
        /// <summary>
        /// Terrain patch observations for the current capture frame, keyed by tile, patch and
        /// texture key.
        /// </summary>
        private static readonly Dictionary<string, TerrainFlickerObservation> RenderFlickerTerrainObservations = new Dictionary<string, TerrainFlickerObservation>();
        /// <summary>
        /// Last state string per observed thing; key prefixes such as visibility|, worldtile|,
        /// instance|, instance-material|, mismatch| and terrain: keep the different observers
        /// apart, while scenery material keys use ObjectKey directly. Cleared wholesale once it
        /// holds more than 20,000 entries.
        /// </summary>
        private static readonly Dictionary<string, string> RenderFlickerLastState = new Dictionary<string, string>();
        /// <summary>
        /// Last LOD level per scenery ObjectKey, used both to detect LOD changes and to label
        /// material states; cleared once it exceeds 10,000 entries.
        /// </summary>
        private static readonly Dictionary<string, int> RenderFlickerLastLod = new Dictionary<string, int>();
        /// <summary>
        /// Keys already given an alpha material report, compared ordinally; a key is reported at
        /// most once while it stays in this set.
        /// </summary>
        private static readonly HashSet<string> LoggedAlphaMaterialDiagnostics = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Instance batches drawn in the current frame (ObjectKey to Description), filled by
        /// ObserveInstanceMaterialRender and compared at frame end with the previous frame.
        /// </summary>
        private static readonly Dictionary<string, string> RenderFlickerInstanceRenderCurrent = new Dictionary<string, string>();
        /// <summary>
        /// The set drawn in the previous frame; ProcessInstanceRenderPresenceLocked rebuilds it
        /// from the current set after each comparison.
        /// </summary>
        private static readonly Dictionary<string, string> RenderFlickerInstanceRenderPrevious = new Dictionary<string, string>();
        /// <summary>
        /// False until a first baseline frame has been recorded in extended capture; reset whenever
        /// extended capture is off so the next period starts with a new baseline instead of a burst
        /// of APPEARED lines.
        /// </summary>
        private static bool RenderFlickerInstancePresenceInitialized;
        private static string RenderFlickerLastTunnelState;
        /// <summary>
        /// The motion and pause flags start uninitialised so the first Heartbeat only records the
        /// current state instead of reporting it as a change.
        /// </summary>
        private static bool RenderFlickerPlayerMotionInitialized;
        private static bool RenderFlickerPlayerMoving;
        private static bool RenderFlickerPauseInitialized;
        private static bool RenderFlickerPlayerPaused;
        /// <summary>
        /// True from a start-moving transition until the tail after stopping runs out; it groups
        /// one run of motion for the summary counters.
        /// </summary>
        private static bool RenderFlickerMotionSessionActive;
        /// <summary>
        /// Volatile because render-side observers read it without the lock while Heartbeat changes
        /// it; it widens the observation radius and enables most render-change observers.
        /// </summary>
        private static volatile bool RenderFlickerExtendedCapture;
        /// <summary>
        /// Moment when extended capture may switch off after a stop or pause; MinValue means no
        /// tail is pending.
        /// </summary>
        private static DateTime RenderFlickerCaptureTailUntilUtc = DateTime.MinValue;
        /// <summary>
        /// Start time and train distance of the motion session, used for t= and dist= in MOTION
        /// lines.
        /// </summary>
        private static DateTime RenderFlickerMotionStartUtc = DateTime.MinValue;
        private static DateTime LastRenderFlickerMovementSummaryUtc = DateTime.MinValue;
        private static DateTime RenderFlickerLastInterestingChangeUtc = DateTime.MinValue;
        private static float RenderFlickerMotionStartDistanceM;
        /// <summary>
        /// Interval counters summed between two movement summaries;
        /// WriteRenderFlickerMovementSummaryLocked prints and then zeroes them.
        /// </summary>
        private static int RenderFlickerIntervalInstanceAppeared;
        private static int RenderFlickerIntervalInstanceMissing;
        private static int RenderFlickerIntervalInstanceStateChanges;
        private static int RenderFlickerIntervalInstanceBuilds;
        private static int RenderFlickerIntervalInstanceUnloads;
        private static int RenderFlickerIntervalMaterialChanges;
        private static int RenderFlickerIntervalSceneryVisibilityChanges;
        private static int RenderFlickerIntervalLodChanges;
        private static int RenderFlickerIntervalWorldTileChanges;
        /// <summary>
        /// Number of instance batches drawn in the last processed frame, shown as batches= in
        /// summaries.
        /// </summary>
        private static int RenderFlickerLastRenderBatchCount;
        private static DateTime LastShadowDiagnosticFrameUtc = DateTime.MinValue;
        private static readonly Dictionary<string, string> ShadowDiagnosticLastObjectState = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> ShadowDiagnosticLastObjectDetail = new Dictionary<string, string>();
        /// <summary>
        /// Cascade far limits from the last shadow frame; ObserveShadowObject uses them to estimate
        /// which cascade an object's receivers fall in.
        /// </summary>
        private static float[] ShadowDiagnosticLastLimits;
        /// <summary>
        /// World metres per shadow texel per cascade, computed as diameter / resolution in
        /// ObserveShadowFrame.
        /// </summary>
        private static float[] ShadowDiagnosticLastTexelWorld;
        /// <summary>
        /// World centres of the cascades from the previous shadow frame, kept to measure how far
        /// each shadow grid moved.
        /// </summary>
        private static Vector3[] ShadowDiagnosticPreviousCenters;
        private static float ShadowDiagnosticFarBlendRange;
        private static float ShadowDiagnosticCascade2CasterOverlap;
        private static float ShadowDiagnosticFarBlurRadiusTexels;
        /// <summary>
        /// Set only once the definitions block was written while the signals table was populated;
        /// otherwise the block is written again on the next PZZ/TM sample.
        /// </summary>
        private static bool PzzTmDefinitionsLogged;
        /// <summary>
        /// Only the most recent index key is remembered, so the same route index is not logged
        /// twice in a row.
        /// </summary>
        private static string LoggedModelOverrideIndexKey;
        /// <summary>
        /// original|override pairs already reported; compared case-insensitively so paths differing
        /// only in case count as one pair.
        /// </summary>
        private static readonly HashSet<string> LoggedModelOverrides = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Describes one placed scenery object; AttachSceneryRenderInfo stores it in
        /// StaticShape.RenderItemData, and the observers recover it from a RenderItem's ItemData or
        /// from the itemData they are passed. ObjectKey joins WorldFileName and UID with a colon,
        /// so UID 42 in a world file named X gives "X:42", the key for LOD, visibility, material
        /// and shadow state.
        /// </summary>
        internal sealed class SceneryRenderDiagnosticInfo
        {
            internal string WorldFileName;
            internal string ShapePath;
            internal string ShapeName;
            internal string ObjectType;
            internal uint UID;
            internal uint StaticFlags;
            internal int TileX;
            internal int TileZ;
            internal Vector3 Location;
            internal ShapeFlags ShapeFlags;
            internal string ObjectKey { get { return (WorldFileName ?? string.Empty) + ":" + UID.ToString(CultureInfo.InvariantCulture); } }
        }

        /// <summary>
        /// Identifies a drawn instance batch for presence and material tracking. InstanceId is
        /// RuntimeHelpers.GetHashCode of the batch object, an identity hash that ignores any
        /// GetHashCode override, so a rebuilt batch at the same tile normally gets a different id
        /// and appears as a new entry; two objects may still share an identity hash. ObjectKey
        /// joins id, tile, LOD control index and path with '|', and Description is the readable
        /// form printed in RENDER APPEARED and RENDER MISSING lines.
        /// </summary>
        internal sealed class InstanceRenderDiagnosticInfo
        {
            internal readonly int InstanceId;
            internal readonly string Path;
            internal readonly int TileX;
            internal readonly int TileZ;
            internal readonly int InstanceCount;
            internal readonly int LodControlIndex;

            internal InstanceRenderDiagnosticInfo(object batch, string path, NORVELIN.Common.WorldPosition location, int instanceCount, int lodControlIndex)
            {
                InstanceId = batch != null ? RuntimeHelpers.GetHashCode(batch) : 0;
                Path = path ?? string.Empty;
                TileX = location.TileX;
                TileZ = location.TileZ;
                InstanceCount = instanceCount;
                LodControlIndex = lodControlIndex;
            }

            internal string ObjectKey
            {
                get
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|{4}",
                        InstanceId, TileX, TileZ, LodControlIndex, Path);
                }
            }

            internal string Description
            {
                get
                {
                    return string.Format(CultureInfo.InvariantCulture, "id={0} tile={1},{2} count={3} lodControl={4} path={5}",
                        InstanceId, TileX, TileZ, InstanceCount, LodControlIndex, Path);
                }
            }
        }

        /// <summary>
        /// One scenery primitive as captured during a snapshot frame, holding the object, the
        /// material and texture state, draw translation and LOD; EndRenderFlickerFrame sorts these
        /// by DistanceM and prints the nearest.
        /// </summary>
        private sealed class RenderFlickerObservation
        {
            internal SceneryRenderDiagnosticInfo Info;
            internal float DistanceM;
            internal Vector3 DrawTranslation;
            internal string MaterialName;
            internal string TexturePath;
            internal int MaterialOptions;
            internal bool Blending;
            internal int AlphaBits;
            internal float MipMapBias;
            internal bool ActiveTextureIsNight;
            internal bool ShaderTextureIsNight;
            internal bool MaterialIsTunnel;
            internal bool ShaderTextureIsTunnel;
            internal float ZBias;
            internal ShapeFlags RenderFlags;
            internal string PrimitiveType;
            internal int HierarchyIndex;
            internal int PrimitiveCount;
            internal int LodLevel;
        }

        /// <summary>
        /// One terrain patch as captured during a snapshot frame; EndRenderFlickerFrame prints the
        /// 16 nearest by DistanceM.
        /// </summary>
        private sealed class TerrainFlickerObservation
        {
            internal float DistanceM;
            internal int TileX;
            internal int TileZ;
            internal int PatchX;
            internal int PatchZ;
            internal int Size;
            internal float AverageElevation;
            internal Vector3 PatchLocation;
            internal Vector3 DrawTranslation;
            internal int PrimitiveCount;
            internal string TextureKey;
            internal float ZBias;
            internal bool ShaderTextureIsNight;
            internal bool ShaderTextureIsTunnel;
        }

        internal static bool IsEnabled { get { return Enabled; } }
        /// <summary>
        /// Shadow object tracing needs both an enabled session and extended capture, so it only
        /// runs while the player is moving or during the stop/pause tail.
        /// </summary>
        internal static bool IsShadowTraceActive { get { return Enabled && RenderFlickerExtendedCapture; } }

        /// <summary>
        /// Chooses the observation radius from the volatile capture flag: 4000 m while extended
        /// capture is on, 500 m otherwise; it is read on each use, so one call can see a different
        /// radius from the next.
        /// </summary>
        private static float CurrentRenderFlickerRadiusM
        {
            get
            {
                return RenderFlickerExtendedCapture
                    ? RenderFlickerMovementRadiusM
                    : RenderFlickerNormalRadiusM;
            }
        }
        internal static string FilePath { get { return DiagnosticPath; } }

        /// <summary>
        /// Starts a session when settings allow it. A second call while a session is open only logs
        /// that fact; any exception while rotating files, opening the writer or writing the header
        /// leaves the logger disabled with Writer and DiagnosticPath cleared.
        /// </summary>
        internal static void Initialize(UserSettings settings, string[] args)
        {
            // A null settings object or either flag off returns before any state is touched, so
            // Enabled stays false and every other entry point returns immediately.
            if (settings == null || !settings.Logging || !settings.ANDiagnosticLogging)
            {
                return;
            }

            lock (Sync)
            {
                if (Enabled && Writer != null)
                {
                    WriteEventLocked("SESSION", "Initialize called again; keeping current diagnostic session.", true);
                    return;
                }

                try
                {
                    // Falls back to the user data folder when the configured logging path is empty
                    // or does not exist, so the log never targets a missing directory.
                    string folder = settings.LoggingPath;
                    if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    {
                        folder = UserSettings.UserDataFolder;
                    }

                    DiagnosticPath = Path.Combine(folder, CurrentFileName);
                    string previousPath = Path.Combine(folder, PreviousFileName);
                    // Rotation is delete-previous-then-rename-current; if either step fails, for
                    // example because a viewer holds the old file open, the error is swallowed and
                    // FileMode.Create below overwrites the current file instead.
                    try
                    {
                        if (File.Exists(previousPath))
                        {
                            File.Delete(previousPath);
                        }
                        if (File.Exists(DiagnosticPath))
                        {
                            File.Move(DiagnosticPath, previousPath);
                        }
                    }
                    catch
                    {
                        // A previous locked/inaccessible file must not prevent this run.
                    }

                    // FileShare.ReadWrite lets other programs read the log while it is being
                    // written; UTF8Encoding(false) writes no byte-order mark, and both buffers are
                    // 64 KB.
                    Writer = new StreamWriter(
                        new FileStream(DiagnosticPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 64 * 1024),
                        new UTF8Encoding(false),
                        64 * 1024);
                    // With AutoFlush each WriteLine is pushed through the writer to the file
                    // stream at once, so the file holds everything written before a sudden crash.
                    Writer.AutoFlush = true;
                    // Enabled must be true before the header lines below, because WriteRawLocked
                    // writes nothing while it is false.
                    Enabled = true;
                    // From here the static state goes back to its start values, so counters,
                    // one-shot flags and last-seen states from an earlier session cannot suppress
                    // or skew events in this one.
                    SizeLimitReported = false;
                    Sequence = 0;
                    BlackBox.Clear();
                    LastHeartbeatUtc = DateTime.MinValue;
                    LastNoPowerZoneDiagnosticUtc = DateTime.MinValue;
                    LastShunterDiagnosticUtc = DateTime.MinValue;
                    LastPzzTmDiagnosticUtc = DateTime.MinValue;
                    LastNoPowerUpdateCalls = 0;
                    LastNoPowerMovingCalls = 0;
                    LastNoPowerUpdateTicks = 0;
                    LastNoPowerDistanceCalls = 0;
                    LastNoPowerDistanceTicks = 0;
                    LastNoPowerPantographTicks = 0;
                    LastNoPowerControllerTicks = 0;
                    LastNoPowerWarningCalls = 0;
                    LastNoPowerWarningTicks = 0;
                    NoPowerZoneDefinitionLogged = false;
                    NoPowerZoneMarkersLogged = false;
                    ShunterConfigurationLogged = false;
                    CurrentEventBlockKey = null;
                    LastRenderFlickerSnapshotUtc = DateTime.MinValue;
                    RenderFlickerFrameId = 0;
                    RenderFlickerCaptureFrame = false;
                    RenderFlickerFrameObservations.Clear();
                    RenderFlickerTerrainObservations.Clear();
                    RenderFlickerLastState.Clear();
                    RenderFlickerLastLod.Clear();
                    RenderFlickerInstanceRenderCurrent.Clear();
                    RenderFlickerInstanceRenderPrevious.Clear();
                    RenderFlickerInstancePresenceInitialized = false;
                    RenderFlickerLastTunnelState = null;
                    RenderFlickerPlayerMotionInitialized = false;
                    RenderFlickerPlayerMoving = false;
                    RenderFlickerPauseInitialized = false;
                    RenderFlickerPlayerPaused = false;
                    RenderFlickerMotionSessionActive = false;
                    RenderFlickerExtendedCapture = false;
                    RenderFlickerCaptureTailUntilUtc = DateTime.MinValue;
                    RenderFlickerMotionStartUtc = DateTime.MinValue;
                    LastRenderFlickerMovementSummaryUtc = DateTime.MinValue;
                    RenderFlickerMotionStartDistanceM = 0f;
                    RenderFlickerIntervalInstanceAppeared = 0;
                    RenderFlickerIntervalInstanceMissing = 0;
                    RenderFlickerIntervalInstanceStateChanges = 0;
                    RenderFlickerIntervalInstanceBuilds = 0;
                    RenderFlickerIntervalInstanceUnloads = 0;
                    RenderFlickerIntervalMaterialChanges = 0;
                    RenderFlickerIntervalSceneryVisibilityChanges = 0;
                    RenderFlickerIntervalLodChanges = 0;
                    RenderFlickerIntervalWorldTileChanges = 0;
                    RenderFlickerLastRenderBatchCount = 0;
                    RenderFlickerLastInterestingChangeUtc = DateTime.MinValue;
                    LastShadowDiagnosticFrameUtc = DateTime.MinValue;
                    ShadowDiagnosticLastObjectState.Clear();
                    ShadowDiagnosticLastObjectDetail.Clear();
                    ShadowDiagnosticLastLimits = null;
                    ShadowDiagnosticLastTexelWorld = null;
                    ShadowDiagnosticPreviousCenters = null;
                    ShadowDiagnosticFarBlendRange = 0f;
                    ShadowDiagnosticCascade2CasterOverlap = 0f;
                    ShadowDiagnosticFarBlurRadiusTexels = 0f;
                    PzzTmDefinitionsLogged = false;
                    // The header is written raw, without sequence numbers or a category block; the
                    // first numbered event is the SESSION line at the end.
                    WriteRawLocked("================================================================================");
                    WriteRawLocked("EV DIAGNOSTIC LOG - OpenRails Evolution");
                    WriteRawLocked("================================================================================");
                    WriteRawLocked("Started local = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff zzz", CultureInfo.InvariantCulture));
                    WriteRawLocked("Started UTC   = " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff 'UTC'", CultureInfo.InvariantCulture));
                    WriteRawLocked("Build         = " + VersionInfo.Build);
                    WriteRawLocked("Version       = " + (VersionInfo.Version.Length > 0 ? VersionInfo.Version : "<none>"));
                    WriteRawLocked("Executable    = " + System.Windows.Forms.Application.ExecutablePath);
                    WriteRawLocked("Process       = " + (Environment.Is64BitProcess ? "64-bit" : "32-bit"));
                    WriteRawLocked("OS            = " + (Environment.OSVersion == null ? string.Empty : Environment.OSVersion.ToString()));
                    WriteRawLocked("CLR           = " + (Environment.Version == null ? string.Empty : Environment.Version.ToString()));
                    WriteRawLocked("Machine       = " + Environment.MachineName);
                    WriteRawLocked("Log path      = " + DiagnosticPath);
                    // Each command-line argument gets its own line; null args writes none.
                    if (args != null)
                    {
                        for (int index = 0; index < args.Length; index++)
                        {
                            WriteRawLocked("Argument      = " + args[index]);
                        }
                    }
                    WriteRawLocked("--------------------------------------------------------------------------------");
                    WriteRawLocked("SETTINGS SNAPSHOT");
                    // Public readable properties of the settings object are dumped alphabetically;
                    // see WriteSettingsSnapshotLocked for which values are skipped.
                    WriteSettingsSnapshotLocked(settings);
                    WriteRawLocked("--------------------------------------------------------------------------------");
                    WriteEventLocked("SESSION", "Detailed diagnostics enabled.", true);
                }
                catch (Exception)
                {
                    Enabled = false;
                    try { if (Writer != null) Writer.Dispose(); } catch { }
                    Writer = null;
                    DiagnosticPath = null;
                }
            }
        }

        /// <summary>
        /// Records the viewer the observers will query and logs the simulator route, activity and
        /// clock; ignored when disabled or when viewer is null, and a later call replaces the
        /// earlier viewer.
        /// </summary>
        internal static void AttachViewer(Viewer viewer)
        {
            if (!Enabled || viewer == null)
            {
                return;
            }

            lock (Sync)
            {
                AttachedViewer = viewer;
                WriteEventLocked("SESSION", "Viewer attached. " + DescribeSimulatorLocked(viewer), true);
            }
        }

        /// <summary>
        /// Writes one numbered event under the given category and adds it to the black box; a null
        /// or empty category is shown as GENERAL.
        /// </summary>
        internal static void Log(string category, string message)
        {
            if (!Enabled)
            {
                return;
            }

            lock (Sync)
            {
                WriteEventLocked(category, message, true);
            }
        }

        /// <summary>
        /// Writes a titled block: a numbered title line followed by each detail indented four
        /// spaces. Details containing line breaks become several indented lines and null details
        /// are skipped; only the title, not the details, goes into the black box.
        /// </summary>
        internal static void LogBlock(string category, string title, params string[] details)
        {
            if (!Enabled)
            {
                return;
            }

            lock (Sync)
            {
                // The thread name and managed id select the block header, so blocks from different
                // threads or categories get their own separator.
                Thread current = Thread.CurrentThread;
                string threadName = current.Name;
                if (string.IsNullOrEmpty(threadName))
                {
                    threadName = "unnamed";
                }
                int threadId = current.ManagedThreadId;
                EnsureEventBlockLocked(category, threadId, threadName);

                long number = ++Sequence;
                string stamp = DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
                WriteRawLocked(string.Format(CultureInfo.InvariantCulture,
                    "{0} #{1:000000} {2}", stamp, number, title ?? string.Empty));
                if (details != null)
                {
                    for (int index = 0; index < details.Length; index++)
                    {
                        if (details[index] == null) continue;
                        // CRLF is turned into LF first, then lone CR into LF, so "a\r\nb" splits
                        // into two lines rather than three.
                        string[] lines = details[index].Replace("\r\n", "\n")
                            .Replace('\r', '\n').Split('\n');
                        for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                        {
                            WriteRawLocked("    " + lines[lineIndex]);
                        }
                    }
                }
                AddBlackBoxLocked(string.Format(CultureInfo.InvariantCulture,
                    "{0} #{1:000000} [T:{2}:{3}] [{4}] {5}",
                    stamp, number, threadId, threadName,
                    string.IsNullOrEmpty(category) ? "GENERAL" : category, title ?? string.Empty));
            }
        }

        /// <summary>
        /// Logs the route's model override index once per distinct route|root|count key. Only the
        /// last key is kept, so index A, then B, then A again writes three blocks; a count of 0 or
        /// less is reported as INACTIVE.
        /// </summary>
        internal static void LogModelOverrideIndex(string routeFolderName, string overrideRoot, int overrideCount)
        {
            if (!Enabled)
            {
                return;
            }

            lock (Sync)
            {
                // Example key: route folder R, root C and 12 models give "R|C|12"; a null folder
                // or root becomes an empty segment.
                string key = (routeFolderName ?? string.Empty) + "|" + (overrideRoot ?? string.Empty)
                    + "|" + overrideCount.ToString(CultureInfo.InvariantCulture);
                if (string.Equals(LoggedModelOverrideIndexKey, key, StringComparison.Ordinal))
                {
                    return;
                }

                LoggedModelOverrideIndexKey = key;
                List<string> details = new List<string>();
                details.Add("Route folder = " + (string.IsNullOrEmpty(routeFolderName) ? "<unknown>" : routeFolderName));
                details.Add("Override root = " + (string.IsNullOrEmpty(overrideRoot) ? "<none>" : overrideRoot));
                details.Add("Indexed .s models = " + overrideCount.ToString(CultureInfo.InvariantCulture));
                details.Add(overrideCount > 0
                    ? "Status = READY (matching route models can be replaced from Content without modifying the route)"
                    : "Status = INACTIVE (no override models found for this route)");
                LogBlockLocked("MODEL-OVERRIDE", "Route model override index", details);
            }
        }

        /// <summary>
        /// Reports each substitution of a route model by an override model once per session; empty
        /// paths are ignored, and the pair is matched case-insensitively through
        /// LoggedModelOverrides.
        /// </summary>
        internal static void LogModelOverrideUse(string routeFolderName, string originalPath, string overridePath)
        {
            if (!Enabled || string.IsNullOrEmpty(originalPath) || string.IsNullOrEmpty(overridePath))
            {
                return;
            }

            lock (Sync)
            {
                string key = originalPath + "|" + overridePath;
                if (!LoggedModelOverrides.Add(key))
                {
                    return;
                }

                List<string> details = new List<string>();
                details.Add("Route folder = " + (string.IsNullOrEmpty(routeFolderName) ? "<unknown>" : routeFolderName));
                details.Add("Original model = " + originalPath);
                details.Add("Override model = " + overridePath);
                details.Add("Result = OVERRIDE USED");
                LogBlockLocked("MODEL-OVERRIDE", "Route model substituted from Content", details);
            }
        }

        /// <summary>
        /// Attaches a SceneryRenderDiagnosticInfo to the shape so later render calls can recover
        /// where it came from. When diagnostics are off, nothing is attached, and the observers
        /// then skip the shape's render items because their cast to SceneryRenderDiagnosticInfo
        /// yields null.
        /// </summary>
        internal static void AttachSceneryRenderInfo(StaticShape shape, string worldFileName, uint uid, string objectType,
            uint staticFlags, string shapeName, string shapePath, NORVELIN.Common.WorldPosition worldPosition)
        {
            if (!Enabled || shape == null)
            {
                return;
            }

            // ShapeFlags is copied at attach time, so the snapshot shows the flags the shape had
            // when it was loaded.
            shape.RenderItemData = new SceneryRenderDiagnosticInfo
            {
                WorldFileName = worldFileName ?? string.Empty,
                ShapePath = shapePath ?? string.Empty,
                ShapeName = shapeName ?? string.Empty,
                ObjectType = objectType ?? string.Empty,
                UID = uid,
                StaticFlags = staticFlags,
                TileX = worldPosition.TileX,
                TileZ = worldPosition.TileZ,
                Location = worldPosition.Location,
                ShapeFlags = shape.Flags
            };
        }

        /// <summary>
        /// Tracks each scenery object's LOD level. The first report only records it; later reports
        /// log a change only when the level differs and the object lies within the current radius.
        /// The stored level is updated regardless of distance, so a far change is absorbed silently
        /// and not reported later. Example: stored 1, new 2, object 300 m away while standing gives
        /// "LOD change ... 1-&gt;2".
        /// </summary>
        internal static void ObserveSceneryLod(object itemData, int lodLevel, float viewingDistance, float viewSphereRadius)
        {
            if (!Enabled)
            {
                return;
            }
            // Items without diagnostic info, such as those created before the session was enabled,
            // are ignored here and in the other observers.
            SceneryRenderDiagnosticInfo info = itemData as SceneryRenderDiagnosticInfo;
            if (info == null) return;

            lock (Sync)
            {
                int previous;
                if (RenderFlickerLastLod.TryGetValue(info.ObjectKey, out previous))
                {
                    if (previous == lodLevel) return;
                    Viewer viewer = AttachedViewer;
                    if (viewer != null && viewer.Camera != null && DistanceFromCamera(viewer, info) <= CurrentRenderFlickerRadiusM)
                    {
                        RenderFlickerIntervalLodChanges++;
                        RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                        WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                            "LOD change uid={0} world={1} shape={2} {3}->{4} viewing={5:0.0}m sphere={6:0.0}m",
                            info.UID, info.WorldFileName, info.ShapeName, previous, lodLevel,
                            viewingDistance, viewSphereRadius), false);
                    }
                }
                RenderFlickerLastLod[info.ObjectKey] = lodLevel;
            }
        }

        /// <summary>
        /// Only runs during extended capture. The first visibility state seen for an object is
        /// stored as a baseline; later changes within the current radius are logged with the before
        /// and after state strings and counted for the movement summary.
        /// </summary>
        internal static void ObserveSceneryVisibility(object itemData, bool visible, int lodLevel, string reason)
        {
            if (!Enabled || !RenderFlickerExtendedCapture)
            {
                return;
            }

            SceneryRenderDiagnosticInfo info = itemData as SceneryRenderDiagnosticInfo;
            if (info == null)
            {
                return;
            }

            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Camera == null)
            {
                return;
            }

            // Distance is computed before taking the lock; the camera and the object location are
            // only read here.
            float distance = DistanceFromCamera(viewer, info);
            if (distance > CurrentRenderFlickerRadiusM)
            {
                return;
            }

            // The prefix keeps visibility states apart from other entries for the same object in
            // the shared RenderFlickerLastState dictionary.
            string key = "visibility|" + info.ObjectKey;
            string state = string.Format(CultureInfo.InvariantCulture, "visible={0};lod={1};reason={2}",
                visible, lodLevel, reason ?? string.Empty);
            lock (Sync)
            {
                string previous;
                if (!RenderFlickerLastState.TryGetValue(key, out previous))
                {
                    RenderFlickerLastState[key] = state;
                    return;
                }
                if (string.Equals(previous, state, StringComparison.Ordinal))
                {
                    return;
                }

                RenderFlickerLastState[key] = state;
                RenderFlickerIntervalSceneryVisibilityChanges++;
                RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                    "SCENERY VISIBILITY CHANGE d={0:0.0}m uid={1} world={2} shape={3} | {4} -> {5}",
                    distance, info.UID, info.WorldFileName, info.ShapeName, previous, state), true);
            }
        }

        /// <summary>
        /// Traces shadow decisions for nearby objects during extended capture. A state string built
        /// only from LOD, masks, flags and the estimated receiver cascade decides whether anything
        /// is logged; when it changes, the previous and new detail strings are printed on from/to
        /// lines. The first observation of each object is stored silently.
        /// </summary>
        internal static void ObserveShadowObject(object itemData, int visualLod, int shadowLod, int lodCount,
            int shadowMapMask, int offscreenShadowMapMask, bool isShadowCaster, bool cameraVisible, bool inRange,
            bool inFov, bool lodControlInFov, bool sharperShadowLod, int visualPrimitiveCount, int shadowPrimitiveCount,
            float objectRadius, float objectViewingDistance)
        {
            if (!IsShadowTraceActive)
            {
                return;
            }
            SceneryRenderDiagnosticInfo info = itemData as SceneryRenderDiagnosticInfo;
            if (info == null) return;

            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Camera == null)
            {
                return;
            }
            float distance = DistanceFromCamera(viewer, info);
            if (distance > ShadowDiagnosticObjectRadiusM)
            {
                return;
            }

            string shadowState;
            // The checks run in this order: not a caster, then empty cascade mask, then camera
            // visibility. So a caster with mask 0 is NO_SHADOW_CASCADE even when it is on screen,
            // and only a visible caster with a non-zero mask can be SHADOW_LOD_OVERRIDE or
            // VISUAL_LOD_SHADOW.
            if (!isShadowCaster)
            {
                shadowState = "NOT_SHADOW_CASTER";
            }
            else if (shadowMapMask == 0)
            {
                shadowState = "NO_SHADOW_CASCADE";
            }
            else
            {
                shadowState = cameraVisible
                    ? (sharperShadowLod ? "SHADOW_LOD_OVERRIDE" : "VISUAL_LOD_SHADOW")
                    : "SHADOW_ONLY";
            }

            // Receiver cascade is the first cascade whose limit exceeds the distance, else the
            // last one; -1 means no shadow frame has been seen yet. With limits [50, 200, 800],
            // 120 m gives cascade 1 and 900 m gives cascade 2.
            int receiverCascade = -1;
            float splitDelta = float.PositiveInfinity;
            float receiverTexel = 0f;
            float receiverBlur = 0f;
            if (ShadowDiagnosticLastLimits != null && ShadowDiagnosticLastLimits.Length > 0)
            {
                receiverCascade = ShadowDiagnosticLastLimits.Length - 1;
                for (int cascade = 0; cascade < ShadowDiagnosticLastLimits.Length; cascade++)
                {
                    if (distance < ShadowDiagnosticLastLimits[cascade])
                    {
                        receiverCascade = cascade;
                        break;
                    }
                }
                // splitDelta is the distance to the nearest cascade limit, in either direction;
                // with the limits above, 120 m gives min(70, 80, 680) = 70 m. It stays infinity
                // when no limits are known.
                for (int cascade = 0; cascade < ShadowDiagnosticLastLimits.Length; cascade++)
                {
                    splitDelta = Math.Min(splitDelta, Math.Abs(distance - ShadowDiagnosticLastLimits[cascade]));
                }
                if (ShadowDiagnosticLastTexelWorld != null && receiverCascade >= 0 &&
                    receiverCascade < ShadowDiagnosticLastTexelWorld.Length)
                {
                    // Texel and blur come from the last shadow frame; with a 0.5 m texel the
                    // estimated blur is 0.5 × 1.7 = 0.85 m.
                    receiverTexel = ShadowDiagnosticLastTexelWorld[receiverCascade];
                    // Keep this in step with BlurBlend in SceneryShader.fx.
                    const float blurScale = 1.7f;
                    receiverBlur = receiverTexel * blurScale;
                }
            }

            // changeState is the part that decides whether a change is logged. The distance-dependent
            // detail (radius, view distance, split delta, texel) is only printed, so camera
            // movement alone does not produce events.
            string changeState = string.Format(CultureInfo.InvariantCulture,
                "visualLod={0}/{1};shadowLod={2};mask=0x{3:X};offscreenMask=0x{4:X};caster={5};cameraVisible={6};inRange={7};inFov={8};lodFov={9};sharper={10};visualPrim={11};shadowPrim={12};approxReceiverCascade={13};reason={14}",
                visualLod, Math.Max(0, lodCount - 1), shadowLod,
                shadowMapMask, offscreenShadowMapMask, isShadowCaster, cameraVisible, inRange, inFov,
                lodControlInFov, sharperShadowLod, visualPrimitiveCount, shadowPrimitiveCount,
                receiverCascade, shadowState);

            string detail = string.Format(CultureInfo.InvariantCulture,
                "{0};radius={1:0.0};viewDist={2:0.0};splitDelta={3:0.0}m;receiverTexel={4:0.000}m;receiverBlur={5:0.000}m;farBlend={6:0.0}m;casterOverlap={7:0.0}m",
                changeState, objectRadius, objectViewingDistance, splitDelta, receiverTexel, receiverBlur,
                ShadowDiagnosticFarBlendRange, ShadowDiagnosticCascade2CasterOverlap);
            // The prefix separates shadow keys, which live in their own two dictionaries, from
            // render flicker keys with the same object key.
            string key = "shadow-object|" + info.ObjectKey;
            lock (Sync)
            {
                string previous;
                if (!ShadowDiagnosticLastObjectState.TryGetValue(key, out previous))
                {
                    ShadowDiagnosticLastObjectState[key] = changeState;
                    ShadowDiagnosticLastObjectDetail[key] = detail;
                    return;
                }
                if (string.Equals(previous, changeState, StringComparison.Ordinal))
                {
                    return;
                }
                string previousDetail;
                // If the detail entry is missing, the previous change state stands in, so the
                // from: line is never empty.
                if (!ShadowDiagnosticLastObjectDetail.TryGetValue(key, out previousDetail))
                {
                    previousDetail = previous;
                }
                ShadowDiagnosticLastObjectState[key] = changeState;
                ShadowDiagnosticLastObjectDetail[key] = detail;
                WriteEventLocked("EV-SHADOW-OBJECT", string.Format(CultureInfo.InvariantCulture,
                    "CHANGE d={0:0.0}m uid={1} world={2} shape={3}\nfrom: {4}\nto:   {5}",
                    distance, info.UID, info.WorldFileName, info.ShapeName, previousDetail, detail), true);
            }
        }

        /// <summary>
        /// Records the shadow cascade setup for the current frame at most once per 500 ms and
        /// remembers limits, texel sizes and centres for ObserveShadowObject and for the next
        /// frame's grid-movement figure. The interval test runs once outside the lock and again
        /// inside it, so two threads arriving together produce only one record.
        /// </summary>
        internal static void ObserveShadowFrame(Vector3 cameraLocation, Vector3 cameraDirection, Vector3 sunDirection,
            Vector3[] shadowMapCenters, float[] limits, int[] centerDistances, int[] diameters, int resolution,
            bool blur, float farBlendRange, float cascade2CasterOverlap, float farBlurRadiusTexels)
        {
            if (!Enabled)
            {
                return;
            }
            DateTime now = DateTime.UtcNow;
            if ((now - LastShadowDiagnosticFrameUtc).TotalMilliseconds < ShadowDiagnosticFrameIntervalMilliseconds)
            {
                return;
            }

            lock (Sync)
            {
                now = DateTime.UtcNow;
                if ((now - LastShadowDiagnosticFrameUtc).TotalMilliseconds < ShadowDiagnosticFrameIntervalMilliseconds)
                {
                    return;
                }
                LastShadowDiagnosticFrameUtc = now;
                ShadowDiagnosticFarBlendRange = farBlendRange;
                ShadowDiagnosticCascade2CasterOverlap = cascade2CasterOverlap;
                ShadowDiagnosticFarBlurRadiusTexels = farBlurRadiusTexels;
                if (limits != null)
                {
                    // Clones are stored so that callers may keep reusing and changing their arrays
                    // without altering what ObserveShadowObject reads later.
                    ShadowDiagnosticLastLimits = (float[])limits.Clone();
                }
                if (diameters != null)
                {
                    ShadowDiagnosticLastTexelWorld = new float[diameters.Length];
                    for (int cascade = 0; cascade < diameters.Length; cascade++)
                    {
                        // Example: a 1024 m cascade diameter at resolution 2048 gives 0.5 m per
                        // texel; a resolution of 0 or less gives 0 rather than dividing by zero.
                        ShadowDiagnosticLastTexelWorld[cascade] = resolution > 0
                            ? diameters[cascade] / (float)resolution : 0f;
                    }
                }

                var sb = new System.Text.StringBuilder(768);
                sb.AppendFormat(CultureInfo.InvariantCulture,
                    "camera=({0:0.0},{1:0.0},{2:0.0}); dir=({3:0.000},{4:0.000},{5:0.000}); sun=({6:0.000},{7:0.000},{8:0.000}); resolution={9}; blur={10}",
                    cameraLocation.X, cameraLocation.Y, cameraLocation.Z,
                    cameraDirection.X, cameraDirection.Y, cameraDirection.Z,
                    sunDirection.X, sunDirection.Y, sunDirection.Z,
                    resolution, blur);
                sb.AppendFormat(CultureInfo.InvariantCulture,
                    "; farBlend={0:0.0}m; cascade2CasterOverlap={1:0.0}m; farBlurRadius={2:0.000}tex",
                    farBlendRange, cascade2CasterOverlap, farBlurRadiusTexels);
                sb.Append("; cascades=[");
                // Only cascades present in all three arrays are printed; a null array counts as
                // length 0, so any missing array prints an empty cascades=[] list.
                int count = Math.Min(limits != null ? limits.Length : 0,
                    Math.Min(centerDistances != null ? centerDistances.Length : 0,
                        diameters != null ? diameters.Length : 0));
                for (int cascade = 0; cascade < count; cascade++)
                {
                    if (cascade > 0) sb.Append(" | ");
                    float texel = resolution > 0 ? diameters[cascade] / (float)resolution : 0f;
                    // Keep this in step with BlurBlend in SceneryShader.fx.
                    const float blurScale = 1.7f;
                    sb.AppendFormat(CultureInfo.InvariantCulture,
                        "{0}:limit={1:0.0}m,centerOffset={2}m,diameter={3}m,texel={4:0.000}m,blur={5:0.000}m",
                        cascade, limits[cascade], centerDistances[cascade], diameters[cascade], texel, texel * blurScale);
                    if (shadowMapCenters != null && cascade < shadowMapCenters.Length)
                    {
                        Vector3 center = shadowMapCenters[cascade];
                        sb.AppendFormat(CultureInfo.InvariantCulture, ",worldCenter=({0:0.0},{1:0.0},{2:0.0})",
                            center.X, center.Y, center.Z);
                        if (ShadowDiagnosticPreviousCenters != null && cascade < ShadowDiagnosticPreviousCenters.Length)
                        {
                            // gridMove is the part of the centre's movement perpendicular to the
                            // sun direction, treating sunDirection as unit length. Example:
                            // movement (3,0,4) with sun (0,0,1) leaves lateral (3,0,0), 3 m; with
                            // 0.5 m texels that is 6 texels.
                            Vector3 delta = center - ShadowDiagnosticPreviousCenters[cascade];
                            float along = Vector3.Dot(delta, sunDirection);
                            Vector3 lateralVector = delta - sunDirection * along;
                            float lateral = lateralVector.Length();
                            sb.AppendFormat(CultureInfo.InvariantCulture, ",gridMove={0:0.000}m/{1:0.00}tex",
                                lateral, texel > 0 ? lateral / texel : 0f);
                        }
                    }
                }
                sb.Append(']');
                if (shadowMapCenters != null)
                {
                    // The current centres become the reference for the next recorded frame; when
                    // shadowMapCenters is null the older reference is kept.
                    ShadowDiagnosticPreviousCenters = (Vector3[])shadowMapCenters.Clone();
                }
                WriteEventLocked("EV-SHADOW-FRAME", sb.ToString(), false);
            }
        }

        /// <summary>
        /// Logs changes in whether a world tile passes the viewing-distance and field-of-view
        /// tests, during extended capture only; the first state per tile is stored silently.
        /// </summary>
        internal static void ObserveWorldTileVisibility(WorldFile worldFile, bool withinViewingDistance, bool inFov)
        {
            if (!Enabled || !RenderFlickerExtendedCapture || worldFile == null)
            {
                return;
            }

            string key = string.Format(CultureInfo.InvariantCulture, "worldtile|{0}|{1}", worldFile.TileX, worldFile.TileZ);
            // prepared is true only when the tile is both within viewing distance and in the field
            // of view.
            string state = string.Format(CultureInfo.InvariantCulture, "distance={0};fov={1};prepared={2}",
                withinViewingDistance, inFov, withinViewingDistance && inFov);
            lock (Sync)
            {
                string previous;
                if (!RenderFlickerLastState.TryGetValue(key, out previous))
                {
                    RenderFlickerLastState[key] = state;
                    return;
                }
                if (string.Equals(previous, state, StringComparison.Ordinal))
                {
                    return;
                }
                RenderFlickerLastState[key] = state;
                RenderFlickerIntervalWorldTileChanges++;
                RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                    "WORLD TILE CULL CHANGE tile={0},{1} | {2} -> {3}",
                    worldFile.TileX, worldFile.TileZ, previous, state), true);
            }
        }

        /// <summary>
        /// Logs every instance batch build during extended capture, without distance filtering,
        /// identified by the batch's identity hash; builds are counted for the movement summary but
        /// are not added to the black box.
        /// </summary>
        internal static void ObserveInstanceBatchBuild(object batch, string path, NORVELIN.Common.WorldPosition location,
            int instanceCount, float spreadRadius, int lodControlCount, int primitiveCount)
        {
            if (!Enabled || !RenderFlickerExtendedCapture || batch == null)
            {
                return;
            }
            int id = RuntimeHelpers.GetHashCode(batch);
            lock (Sync)
            {
                RenderFlickerIntervalInstanceBuilds++;
                RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                WriteEventLocked("RENDER-INSTANCE", string.Format(CultureInfo.InvariantCulture,
                    "BUILD id={0} tile={1},{2} center=({3:0.0},{4:0.0},{5:0.0}) instances={6} spread={7:0.0}m lodControls={8} primitives={9} path={10}",
                    id, location.TileX, location.TileZ, location.Location.X, location.Location.Y, location.Location.Z,
                    instanceCount, spreadRadius, lodControlCount, primitiveCount, path ?? "<null>"), false);
            }
        }

        /// <summary>
        /// Tracks each instance batch's draw state during extended capture when its centre is
        /// within the current radius. The key uses path, tile, position to two decimals and LOD
        /// control index rather than the batch id, while the id sits in the state string, so a
        /// rebuilt batch at the same place is reported as a state change that shows the new id.
        /// </summary>
        internal static void ObserveInstanceBatchState(object batch, string path, NORVELIN.Common.WorldPosition location,
            int instanceCount, int lodControlIndex, int lodLevel, bool inRange, bool inFov, bool visible,
            float centerDistanceM, float objectViewingDistance, float viewSphereRadius, float spreadRadius)
        {
            if (!Enabled || !RenderFlickerExtendedCapture || batch == null || centerDistanceM > CurrentRenderFlickerRadiusM)
            {
                return;
            }
            int id = RuntimeHelpers.GetHashCode(batch);
            string key = string.Format(CultureInfo.InvariantCulture,
                "instance|{0}|{1}|{2}|{3:0.00}|{4:0.00}|{5}", path ?? string.Empty, location.TileX,
                location.TileZ, location.Location.X, location.Location.Z, lodControlIndex);
            string state = string.Format(CultureInfo.InvariantCulture,
                "id={0};visible={1};range={2};fov={3};lod={4};view={5:0.0};sphere={6:0.0}",
                id, visible, inRange, inFov, lodLevel, objectViewingDistance, viewSphereRadius);
            lock (Sync)
            {
                string previous;
                if (!RenderFlickerLastState.TryGetValue(key, out previous))
                {
                    RenderFlickerLastState[key] = state;
                    return;
                }
                if (string.Equals(previous, state, StringComparison.Ordinal))
                {
                    return;
                }
                RenderFlickerLastState[key] = state;
                RenderFlickerIntervalInstanceStateChanges++;
                RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                WriteEventLocked("RENDER-INSTANCE", string.Format(CultureInfo.InvariantCulture,
                    "STATE CHANGE dCenter={0:0.0}m tile={1},{2} count={3} spread={4:0.0}m path={5} | {6} -> {7}",
                    centerDistanceM, location.TileX, location.TileZ, instanceCount, spreadRadius, path ?? "<null>", previous, state), true);
            }
        }

        /// <summary>
        /// Logs each instance batch unload during extended capture, counted for the summary and
        /// added to the black box; location is not filtered by distance.
        /// </summary>
        internal static void ObserveInstanceBatchUnload(object batch, string path, NORVELIN.Common.WorldPosition location, int instanceCount)
        {
            if (!Enabled || !RenderFlickerExtendedCapture || batch == null)
            {
                return;
            }
            lock (Sync)
            {
                RenderFlickerIntervalInstanceUnloads++;
                RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                WriteEventLocked("RENDER-INSTANCE", string.Format(CultureInfo.InvariantCulture,
                    "UNLOAD id={0} tile={1},{2} center=({3:0.0},{4:0.0},{5:0.0}) instances={6} path={7}",
                    RuntimeHelpers.GetHashCode(batch), location.TileX, location.TileZ, location.Location.X,
                    location.Location.Y, location.Location.Z, instanceCount, path ?? "<null>"), true);
            }
        }

        /// <summary>
        /// Marks the start of a render frame: advances the frame id, empties the current instance
        /// presence set and decides whether this frame becomes a snapshot. Outside extended capture
        /// the previous set and baseline are dropped too, so presence comparison restarts with a
        /// new baseline when capture resumes.
        /// </summary>
        internal static void BeginRenderFlickerFrame()
        {
            if (!Enabled)
            {
                return;
            }

            lock (Sync)
            {
                RenderFlickerFrameId++;
                if (RenderFlickerExtendedCapture)
                {
                    RenderFlickerInstanceRenderCurrent.Clear();
                }
                else
                {
                    RenderFlickerInstanceRenderCurrent.Clear();
                    RenderFlickerInstanceRenderPrevious.Clear();
                    RenderFlickerInstancePresenceInitialized = false;
                }
                // Size caps: the state dictionary is emptied above 20,000 entries and the LOD
                // dictionary above 10,000, after which every tracked object starts again from a
                // silent baseline.
                if (RenderFlickerLastState.Count > 20000)
                {
                    RenderFlickerLastState.Clear();
                }
                if (RenderFlickerLastLod.Count > 10000)
                {
                    RenderFlickerLastLod.Clear();
                }
                // Snapshot frames are time based; the stamp is only advanced in
                // EndRenderFlickerFrame, so frames keep being armed until one is actually written.
                RenderFlickerCaptureFrame = (DateTime.UtcNow - LastRenderFlickerSnapshotUtc).TotalMilliseconds >= RenderFlickerSnapshotIntervalMilliseconds;
                if (RenderFlickerCaptureFrame)
                {
                    RenderFlickerFrameObservations.Clear();
                    RenderFlickerTerrainObservations.Clear();
                }
            }
        }

        /// <summary>
        /// Called with the render items drawn with one scenery material. Instance batches go to
        /// ObserveInstanceMaterialRender; scenery objects within 1000 m may get a one-time alpha
        /// material report, and those within the current radius have their
        /// night/tunnel/zbias/flags/blend/LOD state compared with the last one seen and are
        /// captured for a snapshot when one is armed.
        /// </summary>
        internal static void ObserveSceneryMaterialRender(SceneryMaterial material, IEnumerable<RenderItem> renderItems)
        {
            if (!Enabled || material == null || renderItems == null)
            {
                return;
            }

            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Camera == null)
            {
                return;
            }

            // The shader's night and tunnel texture flags are read once per call and applied to
            // all items, because the items passed together share one material setup.
            bool materialIsTunnel = (material.DiagnosticOptions & SceneryMaterialOptions.TunnelTexture) != 0;
            bool shaderTextureIsNight = viewer.MaterialManager != null
                && viewer.MaterialManager.SceneryShader != null
                && viewer.MaterialManager.SceneryShader.DiagnosticImageTextureIsNight;
            bool shaderTextureIsTunnel = viewer.MaterialManager != null
                && viewer.MaterialManager.SceneryShader != null
                && viewer.MaterialManager.SceneryShader.DiagnosticImageTextureIsTunnel;
            foreach (RenderItem item in renderItems)
            {
                InstanceRenderDiagnosticInfo instanceInfo = item.ItemData as InstanceRenderDiagnosticInfo;
                if (instanceInfo != null)
                {
                    ObserveInstanceMaterialRender(instanceInfo, material, item, shaderTextureIsNight, shaderTextureIsTunnel);
                    continue;
                }

                SceneryRenderDiagnosticInfo info = item.ItemData as SceneryRenderDiagnosticInfo;
                if (info == null)
                {
                    continue;
                }
                float distance = DistanceFromCamera(viewer, info);
                ShapePrimitive sharedPrimitive = item.RenderPrimitive as ShapePrimitive;
                // The alpha report uses its fixed 1000 m radius before the flicker radius test
                // below, so a primitive 800 m away can be reported while standing even though it
                // falls outside the 500 m flicker radius.
                if (sharedPrimitive != null && distance <= AlphaMaterialDiagnosticRadiusM)
                {
                    ObserveAlphaMaterialDiagnostic(info, sharedPrimitive, material, item, distance);
                }
                if (distance > CurrentRenderFlickerRadiusM)
                {
                    continue;
                }

                // -1 marks values that do not apply; instance primitives supply a hierarchy index
                // but no primitive count.
                int hierarchyIndex = -1;
                int primitiveCount = -1;
                string primitiveType = item.RenderPrimitive != null ? item.RenderPrimitive.GetType().Name : "<null>";
                if (sharedPrimitive != null)
                {
                    hierarchyIndex = sharedPrimitive.HierarchyIndex;
                    primitiveCount = sharedPrimitive.PrimitiveCount;
                }
                else
                {
                    ShapePrimitiveInstances instancePrimitive = item.RenderPrimitive as ShapePrimitiveInstances;
                    if (instancePrimitive != null)
                    {
                        hierarchyIndex = instancePrimitive.HierarchyIndex;
                    }
                }

                // The LOD label comes from the last value ObserveSceneryLod stored, or -1 when
                // that method has not yet seen the object.
                int lodLevel = -1;
                lock (Sync)
                {
                    int stableLod;
                    if (RenderFlickerLastLod.TryGetValue(info.ObjectKey, out stableLod))
                    {
                        lodLevel = stableLod;
                    }
                    // Identity hashes keep primitives of one object apart; a null primitive uses
                    // "0".
                    string primitiveKey = item.RenderPrimitive == null
                        ? "0"
                        : RuntimeHelpers.GetHashCode(item.RenderPrimitive).ToString(CultureInfo.InvariantCulture);
                    string key = info.ObjectKey + "|" + primitiveKey + "|" + material.ToString();
                    string state = string.Format(CultureInfo.InvariantCulture,
                        "night={0}/{1};tunnel={2}/{3};zbias={4:R};flags={5};blend={6};lod={7}",
                        material.DiagnosticActiveTextureIsNight, shaderTextureIsNight,
                        materialIsTunnel, shaderTextureIsTunnel,
                        item.RenderPrimitive != null ? item.RenderPrimitive.ZBias : 0f,
                        item.Flags, material.GetBlending(), lodLevel);
                    string previous;
                    // A differing state is logged but, unlike the other observers, not added to
                    // the interval counters or the last-change time. The first state for a key is
                    // stored without an event.
                    if (RenderFlickerLastState.TryGetValue(key, out previous))
                    {
                        if (!string.Equals(previous, state, StringComparison.Ordinal))
                        {
                            WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                                "STATE CHANGE frame={0} d={1:0.0}m uid={2} world={3} shape={4} material={5} | {6} -> {7}",
                                RenderFlickerFrameId, distance, info.UID, info.WorldFileName, info.ShapeName, material,
                                previous, state), true);
                        }
                    }
                    else
                    {
                        RenderFlickerLastState[key] = state;
                    }
                    RenderFlickerLastState[key] = state;

                    // A mismatch is logged when it first appears and whenever its values change; a
                    // return to matching state stores "ok" silently, so the next mismatch logs
                    // again.
                    string mismatchKey = "mismatch|" + key;
                    bool mismatch = material.DiagnosticActiveTextureIsNight != shaderTextureIsNight
                        || materialIsTunnel != shaderTextureIsTunnel;
                    string mismatchState = mismatch
                        ? string.Format(CultureInfo.InvariantCulture, "night={0}/{1};tunnel={2}/{3}",
                            material.DiagnosticActiveTextureIsNight, shaderTextureIsNight,
                            materialIsTunnel, shaderTextureIsTunnel)
                        : "ok";
                    string previousMismatch;
                    bool shouldLogMismatch = !RenderFlickerLastState.TryGetValue(mismatchKey, out previousMismatch)
                        || !string.Equals(previousMismatch, mismatchState, StringComparison.Ordinal);
                    RenderFlickerLastState[mismatchKey] = mismatchState;
                    if (mismatch && shouldLogMismatch)
                    {
                        WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                            "SHADER STATE MISMATCH frame={0} d={1:0.0}m uid={2} world={3} shape={4} material={5} expectedNight={6} shaderNight={7} expectedTunnel={8} shaderTunnel={9}",
                            RenderFlickerFrameId, distance, info.UID, info.WorldFileName, info.ShapeName, material,
                            material.DiagnosticActiveTextureIsNight, shaderTextureIsNight,
                            materialIsTunnel, shaderTextureIsTunnel), true);
                    }

                    // The hierarchy index is added to the key so several parts of one object
                    // sharing a primitive and material stay separate; within one snapshot frame
                    // only the first record per key is kept.
                    if (RenderFlickerCaptureFrame)
                    {
                        string observationKey = key + "|" + hierarchyIndex.ToString(CultureInfo.InvariantCulture);
                        if (!RenderFlickerFrameObservations.ContainsKey(observationKey))
                        {
                            RenderFlickerFrameObservations.Add(observationKey, new RenderFlickerObservation
                            {
                                Info = info,
                                DistanceM = distance,
                                DrawTranslation = item.XNAMatrix.Translation,
                                MaterialName = material.ToString(),
                                TexturePath = material.DiagnosticTexturePath,
                                MaterialOptions = (int)material.DiagnosticOptions,
                                Blending = material.GetBlending(),
                                AlphaBits = material.DiagnosticAceAlphaBits,
                                MipMapBias = material.DiagnosticMipMapBias,
                                ActiveTextureIsNight = material.DiagnosticActiveTextureIsNight,
                                ShaderTextureIsNight = shaderTextureIsNight,
                                MaterialIsTunnel = materialIsTunnel,
                                ShaderTextureIsTunnel = shaderTextureIsTunnel,
                                ZBias = item.RenderPrimitive != null ? item.RenderPrimitive.ZBias : 0f,
                                RenderFlags = item.Flags,
                                PrimitiveType = primitiveType,
                                HierarchyIndex = hierarchyIndex,
                                PrimitiveCount = primitiveCount,
                                LodLevel = lodLevel
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives one report per object/primitive/material key for materials where transparency
        /// matters: blending, alpha test, ACE alpha bits above 0, or a vegetation shader. It
        /// compares the primitive's UV range with the sampler's address modes and picks one
        /// diagnosis line.
        /// </summary>
        private static void ObserveAlphaMaterialDiagnostic(SceneryRenderDiagnosticInfo info, ShapePrimitive primitive,
            SceneryMaterial material, RenderItem item, float distance)
        {
            if (!Enabled || info == null || primitive == null || material == null)
            {
                return;
            }
            SceneryMaterialOptions options = material.DiagnosticOptions;
            SceneryMaterialOptions shaderMask = options & SceneryMaterialOptions.ShaderMask;

            // Only transparent/vegetation-sensitive materials are interesting here.
            bool vegetationShader = shaderMask == SceneryMaterialOptions.ShaderVegetation
                || shaderMask == SceneryMaterialOptions.ShaderMask;
            // A vegetation shader counts when the shader bits equal ShaderVegetation or equal the
            // whole ShaderMask value.
            bool interesting = material.GetBlending()
                || (options & SceneryMaterialOptions.AlphaTest) != 0
                || material.DiagnosticAceAlphaBits > 0
                || vegetationShader;
            if (!interesting)
            {
                return;
            }

            // The key has the same shape as the flicker state key in ObserveSceneryMaterialRender,
            // but the set is separate.
            string primitiveKey = RuntimeHelpers.GetHashCode(primitive)
                .ToString(CultureInfo.InvariantCulture);
            string key = info.ObjectKey + "|" + primitiveKey + "|" + material.ToString();
            lock (Sync)
            {
                if (!LoggedAlphaMaterialDiagnostics.Add(key))
                {
                    return;
                }

                SamplerState sampler = material.DiagnosticSamplerState;
                string samplerDescription = sampler == null
                    ? "<null>"
                    : string.Format(CultureInfo.InvariantCulture, "U={0} V={1} W={2} filter={3} aniso={4} mipBias={5:R}",
                        sampler.AddressU, sampler.AddressV, sampler.AddressW, sampler.Filter,
                        sampler.MaxAnisotropy, sampler.MipMapLevelOfDetailBias);
                // UVs outside 0..1 by more than 0.01 count as repeated; V from 0 to 3.2 counts,
                // while -0.005 to 1.005 does not. With no UV data both flags stay false.
                bool primitiveUsesClampExceedingU = primitive.DiagnosticHasUvBounds
                    && (primitive.DiagnosticUvMin.X < -0.01f || primitive.DiagnosticUvMax.X > 1.01f);
                bool primitiveUsesClampExceedingV = primitive.DiagnosticHasUvBounds
                    && (primitive.DiagnosticUvMin.Y < -0.01f || primitive.DiagnosticUvMax.Y > 1.01f);
                bool samplerClampsU = sampler != null
                    && sampler.AddressU == TextureAddressMode.Clamp
                    && primitiveUsesClampExceedingU;
                bool samplerClampsV = sampler != null
                    && sampler.AddressV == TextureAddressMode.Clamp
                    && primitiveUsesClampExceedingV;
                bool vegetationWrapV = (options & SceneryMaterialOptions.VegetationTextureWrapV) != 0;
                bool suspectWrapMismatch = vegetationShader
                    && primitiveUsesClampExceedingV
                    && !vegetationWrapV;
                string diagnosis;
                // The first matching case wins: the repeated-V path with a Wrap sampler, then a
                // vegetation shader with repeated V lacking the wrap option, then a clamped V,
                // then a clamped U, then plain vegetation, otherwise no conflict.
                if (vegetationWrapV && primitiveUsesClampExceedingV && sampler != null
                    && sampler.AddressV == TextureAddressMode.Wrap)
                {
                    diagnosis = "Repeated-V vegetation classification detected; Evolution selected VegetationWrapPS + Wrap-V, preserving intentional texture repetition.";
                }
                else if (suspectWrapMismatch)
                {
                    diagnosis = "SUSPECT: vegetation uses repeated V but was not routed to the repeated-V material path.";
                }
                else if (samplerClampsV)
                {
                    diagnosis = "SUSPECT: sampler clamps V although this primitive uses repeated V coordinates.";
                }
                else if (samplerClampsU)
                {
                    diagnosis = "SUSPECT: sampler clamps U although this primitive uses repeated U coordinates.";
                }
                else if (vegetationShader)
                {
                    diagnosis = "VegetationPS with V inside 0..1; cruciform/tree edge protection remains active.";
                }
                else
                {
                    diagnosis = "No immediate clamp/repeated-UV conflict detected for this alpha material.";
                }

                string uvBounds = primitive.DiagnosticHasUvBounds
                    ? string.Format(CultureInfo.InvariantCulture,
                        "U=[{0:R},{1:R}] V=[{2:R},{3:R}] repeatU={4} repeatV={5}",
                        primitive.DiagnosticUvMin.X, primitive.DiagnosticUvMax.X,
                        primitive.DiagnosticUvMin.Y, primitive.DiagnosticUvMax.Y,
                        primitiveUsesClampExceedingU, primitiveUsesClampExceedingV)
                    : "<no UV data>";

                List<string> details = new List<string>
                {
                    string.Format(CultureInfo.InvariantCulture, "Distance={0:0.0}m | world={1} uid={2} type={3}",
                        distance, info.WorldFileName, info.UID, info.ObjectType),
                    "Shape=" + (string.IsNullOrEmpty(info.ShapePath) ? info.ShapeName : info.ShapePath),
                    "Texture=" + (string.IsNullOrEmpty(material.DiagnosticTexturePath) ? "<none>" : material.DiagnosticTexturePath),
                    string.Format(CultureInfo.InvariantCulture,
                        "MSTS source: image={0} shader={1} primState={2} lightCfg={3} lightMat={4} alphaTestMode={5} texAddrRaw={6}",
                        string.IsNullOrEmpty(primitive.DiagnosticImageName) ? "<none>" : primitive.DiagnosticImageName,
                        string.IsNullOrEmpty(primitive.DiagnosticSourceShaderName) ? "<none>" : primitive.DiagnosticSourceShaderName,
                        primitive.DiagnosticPrimitiveStateIndex, primitive.DiagnosticLightCfgIndex,
                        primitive.DiagnosticLightMatIndex, primitive.DiagnosticAlphaTestMode,
                        primitive.DiagnosticTextureAddressModeRaw),
                    string.Format(CultureInfo.InvariantCulture,
                        "Evolution: options=0x{0:X8} technique={1} refAlpha={2}/255 blend={3} aceAlphaBits={4} mipBias={5:R}",
                        (int)options, material.DiagnosticTechniqueName ?? "<unknown>",
                        material.DiagnosticReferenceAlpha, material.GetBlending(),
                        material.DiagnosticAceAlphaBits, material.DiagnosticMipMapBias),
                    "Sampler: " + samplerDescription,
                    "UV: " + uvBounds,
                    string.Format(CultureInfo.InvariantCulture,
                        "Primitive: hierarchy={0} tris={1} zBias={2:R} renderFlags={3}",
                        primitive.HierarchyIndex, primitive.PrimitiveCount,
                        primitive.ZBias, item.Flags),
                    "Diagnosis: " + diagnosis
                };
                LogBlockLocked("ALPHA-MATERIAL", "Alpha/scenery material observation", details);
            }
        }

        /// <summary>
        /// Records that the instance batch was drawn this frame and tracks its material state per
        /// batch, primitive and material; only runs during extended capture. The first state is
        /// stored silently, and later differences are counted and logged.
        /// </summary>
        private static void ObserveInstanceMaterialRender(InstanceRenderDiagnosticInfo info, SceneryMaterial material,
            RenderItem item, bool shaderNight, bool shaderTunnel)
        {
            if (!RenderFlickerExtendedCapture || info == null || material == null)
            {
                return;
            }

            lock (Sync)
            {
                RenderFlickerInstanceRenderCurrent[info.ObjectKey] = info.Description;
                string primitiveKey = item.RenderPrimitive == null
                    ? "0"
                    : RuntimeHelpers.GetHashCode(item.RenderPrimitive).ToString(CultureInfo.InvariantCulture);
                bool materialIsTunnel = (material.DiagnosticOptions & SceneryMaterialOptions.TunnelTexture) != 0;
                string key = "instance-material|" + info.ObjectKey + "|" + primitiveKey + "|" + material.ToString();
                string state = string.Format(CultureInfo.InvariantCulture,
                    "night={0}/{1};tunnel={2}/{3};zbias={4:R};flags={5};blend={6}",
                    material.DiagnosticActiveTextureIsNight, shaderNight, materialIsTunnel, shaderTunnel,
                    item.RenderPrimitive != null ? item.RenderPrimitive.ZBias : 0f,
                    item.Flags, material.GetBlending());
                string previous;
                if (RenderFlickerLastState.TryGetValue(key, out previous)
                    && !string.Equals(previous, state, StringComparison.Ordinal))
                {
                    RenderFlickerIntervalMaterialChanges++;
                    RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                    WriteEventLocked("RENDER-INSTANCE", string.Format(CultureInfo.InvariantCulture,
                        "MATERIAL STATE CHANGE {0} material={1} | {2} -> {3}",
                        info.Description, material, previous, state), true);
                }
                RenderFlickerLastState[key] = state;
            }
        }

        /// <summary>
        /// Tracks terrain patches drawn with one material within the current radius. While the
        /// shared shader reports night or tunnel textures, each patch logs an inherited-state
        /// event; when a snapshot is armed, the first record per patch and texture key is captured.
        /// </summary>
        internal static void ObserveTerrainMaterialRender(TerrainMaterial material, IEnumerable<RenderItem> renderItems)
        {
            if (!Enabled || material == null || renderItems == null)
            {
                return;
            }

            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Camera == null || viewer.MaterialManager == null
                || viewer.MaterialManager.SceneryShader == null)
            {
                return;
            }
            bool shaderTextureIsNight = viewer.MaterialManager.SceneryShader.DiagnosticImageTextureIsNight;
            bool shaderTextureIsTunnel = viewer.MaterialManager.SceneryShader.DiagnosticImageTextureIsTunnel;

            foreach (RenderItem item in renderItems)
            {
                TerrainPrimitive primitive = item.RenderPrimitive as TerrainPrimitive;
                if (primitive == null)
                {
                    continue;
                }

                // Tiles are 2048 m across: the tile difference times 2048 plus the local offsets
                // gives the camera-relative position, and height uses the patch's average
                // elevation.
                float dx = (primitive.DiagnosticTileX - viewer.Camera.TileX) * 2048f
                    + primitive.DiagnosticPatchLocation.X - viewer.Camera.Location.X;
                float dy = primitive.DiagnosticPatchLocation.Y + primitive.DiagnosticAverageElevation - viewer.Camera.Location.Y;
                float dz = (primitive.DiagnosticTileZ - viewer.Camera.TileZ) * 2048f
                    + primitive.DiagnosticPatchLocation.Z - viewer.Camera.Location.Z;
                float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                if (distance > CurrentRenderFlickerRadiusM)
                {
                    continue;
                }

                lock (Sync)
                {
                    // The key already contains both shader flags and the value is made from the
                    // same flags, so each patch logs once per night/tunnel combination until the
                    // state dictionary is cleared.
                    if (shaderTextureIsNight || shaderTextureIsTunnel)
                    {
                        string stateKey = string.Format(CultureInfo.InvariantCulture, "terrain:{0}:{1}:{2}:{3}:{4}:{5}",
                            primitive.DiagnosticTileX, primitive.DiagnosticTileZ,
                            primitive.DiagnosticPatchX, primitive.DiagnosticPatchZ,
                            shaderTextureIsNight, shaderTextureIsTunnel);
                        string stateValue = "night=" + shaderTextureIsNight.ToString() + ";tunnel=" + shaderTextureIsTunnel.ToString();
                        string previous;
                        if (!RenderFlickerLastState.TryGetValue(stateKey, out previous)
                            || !string.Equals(previous, stateValue, StringComparison.Ordinal))
                        {
                            WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                                "TERRAIN INHERITED SHADER STATE frame={0} d={1:0.0}m tile={2},{3} patch={4},{5} night={6} tunnel={7} texture={8}",
                                RenderFlickerFrameId, distance, primitive.DiagnosticTileX, primitive.DiagnosticTileZ,
                                primitive.DiagnosticPatchX, primitive.DiagnosticPatchZ,
                                shaderTextureIsNight, shaderTextureIsTunnel,
                                material.DiagnosticTerrainTextureKey ?? "<none>"), true);
                        }
                        RenderFlickerLastState[stateKey] = stateValue;
                    }

                    if (RenderFlickerCaptureFrame)
                    {
                        string key = string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}:{3}:{4}",
                            primitive.DiagnosticTileX, primitive.DiagnosticTileZ,
                            primitive.DiagnosticPatchX, primitive.DiagnosticPatchZ,
                            material.DiagnosticTerrainTextureKey ?? string.Empty);
                        if (!RenderFlickerTerrainObservations.ContainsKey(key))
                        {
                            RenderFlickerTerrainObservations.Add(key, new TerrainFlickerObservation
                            {
                                DistanceM = distance,
                                TileX = primitive.DiagnosticTileX,
                                TileZ = primitive.DiagnosticTileZ,
                                PatchX = primitive.DiagnosticPatchX,
                                PatchZ = primitive.DiagnosticPatchZ,
                                Size = primitive.DiagnosticSize,
                                AverageElevation = primitive.DiagnosticAverageElevation,
                                PatchLocation = primitive.DiagnosticPatchLocation,
                                DrawTranslation = item.XNAMatrix.Translation,
                                PrimitiveCount = primitive.DiagnosticPrimitiveCount,
                                TextureKey = material.DiagnosticTerrainTextureKey,
                                ZBias = item.RenderPrimitive.ZBias,
                                ShaderTextureIsNight = shaderTextureIsNight,
                                ShaderTextureIsTunnel = shaderTextureIsTunnel
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the instance batches drawn this frame with those of the last frame and logs
        /// each one that vanished or appeared. The first frame of an extended capture period only
        /// writes a baseline count. Must run once per frame after all material observers and before
        /// the next BeginRenderFlickerFrame clears the current set.
        /// </summary>
        private static void ProcessInstanceRenderPresenceLocked()
        {
            if (!RenderFlickerExtendedCapture)
            {
                RenderFlickerInstanceRenderCurrent.Clear();
                RenderFlickerInstanceRenderPrevious.Clear();
                RenderFlickerInstancePresenceInitialized = false;
                return;
            }

            RenderFlickerLastRenderBatchCount = RenderFlickerInstanceRenderCurrent.Count;
            // The MISSING pass runs before the APPEARED pass, so a batch rebuilt with a new id
            // shows as one missing and one appeared line in that order.
            if (RenderFlickerInstancePresenceInitialized)
            {
                foreach (KeyValuePair<string, string> previous in RenderFlickerInstanceRenderPrevious)
                {
                    if (!RenderFlickerInstanceRenderCurrent.ContainsKey(previous.Key))
                    {
                        RenderFlickerIntervalInstanceMissing++;
                        RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                        WriteEventLocked("RENDER-INSTANCE", "RENDER MISSING frame=" + RenderFlickerFrameId.ToString(CultureInfo.InvariantCulture)
                            + " | " + previous.Value, true);
                    }
                }
                foreach (KeyValuePair<string, string> current in RenderFlickerInstanceRenderCurrent)
                {
                    if (!RenderFlickerInstanceRenderPrevious.ContainsKey(current.Key))
                    {
                        RenderFlickerIntervalInstanceAppeared++;
                        RenderFlickerLastInterestingChangeUtc = DateTime.UtcNow;
                        WriteEventLocked("RENDER-INSTANCE", "RENDER APPEARED frame=" + RenderFlickerFrameId.ToString(CultureInfo.InvariantCulture)
                            + " | " + current.Value, true);
                    }
                }
            }
            else
            {
                WriteEventLocked("RENDER-INSTANCE", string.Format(CultureInfo.InvariantCulture,
                    "RENDER PRESENCE BASELINE frame={0} batches={1}", RenderFlickerFrameId, RenderFlickerInstanceRenderCurrent.Count), false);
                RenderFlickerInstancePresenceInitialized = true;
            }

            // Previous is rebuilt as a copy, because BeginRenderFlickerFrame clears Current.
            RenderFlickerInstanceRenderPrevious.Clear();
            foreach (KeyValuePair<string, string> current in RenderFlickerInstanceRenderCurrent)
            {
                RenderFlickerInstanceRenderPrevious[current.Key] = current.Value;
            }
        }

        /// <summary>
        /// Closes a render frame: runs the instance presence comparison and, when this frame was
        /// armed, writes the nearby snapshot block and clears the captured observations.
        /// </summary>
        internal static void EndRenderFlickerFrame()
        {
            // Deliberately no periodic Log(): this is called on every render frame.
            if (!Enabled)
            {
                return;
            }
            lock (Sync)
            {
                ProcessInstanceRenderPresenceLocked();
                if (!RenderFlickerCaptureFrame)
                {
                    return;
                }

                // The stamp is taken before the viewer check, so a frame without a camera still
                // uses up the 1000 ms interval.
                RenderFlickerCaptureFrame = false;
                LastRenderFlickerSnapshotUtc = DateTime.UtcNow;
                Viewer viewer = AttachedViewer;
                if (viewer == null || viewer.Camera == null)
                {
                    return;
                }

                // Records are sorted by camera distance and cut to 64; the header shows
                // records=printed/total captured.
                List<RenderFlickerObservation> ordered = RenderFlickerFrameObservations.Values
                    .OrderBy(o => o.DistanceM)
                    .Take(RenderFlickerMaxSnapshotItems)
                    .ToList();
                List<string> details = new List<string>();
                details.Add(string.Format(CultureInfo.InvariantCulture,
                    "SNAPSHOT frame={0} | camera tile={1},{2} pos=({3:0.000},{4:0.000},{5:0.000}) | radius={6:0}m | records={7}/{8}",
                    RenderFlickerFrameId, viewer.Camera.TileX, viewer.Camera.TileZ,
                    viewer.Camera.Location.X, viewer.Camera.Location.Y, viewer.Camera.Location.Z,
                    CurrentRenderFlickerRadiusM, ordered.Count, RenderFlickerFrameObservations.Count));
                details.Add(string.Format(CultureInfo.InvariantCulture,
                    "STATE playerInTunnel={0} | cameraUnderground={1} | tunnel={2}",
                    viewer.Simulator != null && viewer.Simulator.PlayerCarIsInTunnel,
                    viewer.Camera.IsUnderground,
                    RenderFlickerLastTunnelState ?? "<none>"));
                details.Add("SCENERY nearest objects/primitives:");
                for (int index = 0; index < ordered.Count; index++)
                {
                    RenderFlickerObservation o = ordered[index];
                    details.Add(string.Format(CultureInfo.InvariantCulture,
                        "OBJECT[{0:00}] {1:0.0}m | {2} uid={3} | {4} | world={5} tile={6},{7} | obj=({8:0.000},{9:0.000},{10:0.000}) draw=({11:0.000},{12:0.000},{13:0.000}) | static=0x{14:X8} flags={15}/{16} | lod={17} {18}/h{19}/tris{20} | zBias={21:0.###} blend={22} alpha={23} mip={24:0.###} | night={25}/{26} tunnel={27}/{28} options=0x{29:X8} | tex={30}",
                        index, o.DistanceM, o.Info.ObjectType, o.Info.UID, o.Info.ShapeName, o.Info.WorldFileName,
                        o.Info.TileX, o.Info.TileZ, o.Info.Location.X, o.Info.Location.Y, o.Info.Location.Z,
                        o.DrawTranslation.X, o.DrawTranslation.Y, o.DrawTranslation.Z,
                        o.Info.StaticFlags, o.Info.ShapeFlags, o.RenderFlags, o.LodLevel, o.PrimitiveType,
                        o.HierarchyIndex, o.PrimitiveCount, o.ZBias, o.Blending, o.AlphaBits, o.MipMapBias,
                        o.ActiveTextureIsNight, o.ShaderTextureIsNight, o.MaterialIsTunnel, o.ShaderTextureIsTunnel,
                        o.MaterialOptions, string.IsNullOrEmpty(o.TexturePath) ? "<none>" : o.TexturePath));
                }

                // Terrain is cut to the 16 nearest patches; the heading line is only written when
                // at least one exists.
                List<TerrainFlickerObservation> terrain = RenderFlickerTerrainObservations.Values
                    .OrderBy(o => o.DistanceM)
                    .Take(16)
                    .ToList();
                if (terrain.Count > 0)
                {
                    details.Add("TERRAIN nearest patches:");
                }
                for (int index = 0; index < terrain.Count; index++)
                {
                    TerrainFlickerObservation t = terrain[index];
                    details.Add(string.Format(CultureInfo.InvariantCulture,
                        "TERRAIN[{0:00}] {1:0.0}m | tile={2},{3} patch={4},{5} size={6} avgY={7:0.000} | local=({8:0.000},{9:0.000},{10:0.000}) draw=({11:0.000},{12:0.000},{13:0.000}) | tris={14} zBias={15:0.###} | night={16} tunnel={17} | tex={18}",
                        index, t.DistanceM, t.TileX, t.TileZ, t.PatchX, t.PatchZ, t.Size, t.AverageElevation,
                        t.PatchLocation.X, t.PatchLocation.Y, t.PatchLocation.Z,
                        t.DrawTranslation.X, t.DrawTranslation.Y, t.DrawTranslation.Z,
                        t.PrimitiveCount, t.ZBias, t.ShaderTextureIsNight, t.ShaderTextureIsTunnel,
                        string.IsNullOrEmpty(t.TextureKey) ? "<none>" : t.TextureKey));
                }

                // Detect exact or near-identical overlaps in the local render snapshot.
                List<RenderFlickerObservation> unique = ordered
                    .GroupBy(o => o.Info.ObjectKey)
                    .Select(g => g.First())
                    .Take(RenderFlickerMaxSnapshotItems)
                    .ToList();
                for (int i = 0; i < unique.Count; i++)
                {
                    for (int j = i + 1; j < unique.Count; j++)
                    {
                        RenderFlickerObservation a = unique[i];
                        RenderFlickerObservation b = unique[j];
                        float dx = (a.Info.TileX - b.Info.TileX) * 2048f + a.Info.Location.X - b.Info.Location.X;
                        float dy = a.Info.Location.Y - b.Info.Location.Y;
                        float dz = (a.Info.TileZ - b.Info.TileZ) * 2048f + a.Info.Location.Z - b.Info.Location.Z;
                        float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                        if (distance <= 0.05f)
                        {
                            details.Add(string.Format(CultureInfo.InvariantCulture,
                                "POSSIBLE OVERLAP sep={0:0.0000}m | uid={1}/{2} | {3} <-> {4} | world={5}/{6}",
                                distance, a.Info.UID, b.Info.UID, a.Info.ShapeName, b.Info.ShapeName,
                                a.Info.WorldFileName, b.Info.WorldFileName));
                        }
                    }
                }

                // Observations are cleared after the block is written so the next armed frame
                // starts empty.
                LogBlockLocked("RENDER-FLICKER", "Nearby render snapshot", details);
                RenderFlickerFrameObservations.Clear();
                RenderFlickerTerrainObservations.Clear();
            }
        }

        /// <summary>
        /// Logs the tunnel shader zone whenever any part of it changes, including the
        /// cameraUnderground flag; repeated identical states are silent, and the state is kept for
        /// snapshot headers.
        /// </summary>
        internal static void ObserveTunnelShaderZone(bool active, Vector3 startPortal, Vector3 endPortal,
            float radius, float fadeLength, bool cameraUnderground)
        {
            if (!Enabled)
            {
                return;
            }
            string state = string.Format(CultureInfo.InvariantCulture,
                "active={0};start=({1:0.00},{2:0.00},{3:0.00});end=({4:0.00},{5:0.00},{6:0.00});radius={7:0.0};fade={8:0.0};cameraUnderground={9}",
                active, startPortal.X, startPortal.Y, startPortal.Z,
                endPortal.X, endPortal.Y, endPortal.Z, radius, fadeLength, cameraUnderground);
            lock (Sync)
            {
                if (string.Equals(RenderFlickerLastTunnelState, state, StringComparison.Ordinal))
                {
                    return;
                }
                RenderFlickerLastTunnelState = state;
                WriteEventLocked("RENDER-FLICKER", "TUNNEL ZONE " + state, true);
            }
        }

        /// <summary>
        /// Straight-line distance from the camera to the object's stored location, in metres. Tiles
        /// are 2048 m: an object at X 10 one tile east of a camera at X 2040 gives dx = 2048 + 10 −
        /// 2040 = 18 m. Callers must have checked that viewer.Camera is not null.
        /// </summary>
        private static float DistanceFromCamera(Viewer viewer, SceneryRenderDiagnosticInfo info)
        {
            float dx = (info.TileX - viewer.Camera.TileX) * 2048f + info.Location.X - viewer.Camera.Location.X;
            float dy = info.Location.Y - viewer.Camera.Location.Y;
            float dz = (info.TileZ - viewer.Camera.TileZ) * 2048f + info.Location.Z - viewer.Camera.Location.Z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Same layout as LogBlock, for callers that already hold the lock; it does not split
        /// details on line breaks and does not add the title to the black box.
        /// </summary>
        private static void LogBlockLocked(string category, string title, IList<string> details)
        {
            Thread current = Thread.CurrentThread;
            string threadName = current.Name;
            if (string.IsNullOrEmpty(threadName))
            {
                threadName = "unnamed";
            }
            int threadId = current.ManagedThreadId;
            EnsureEventBlockLocked(category, threadId, threadName);

            long number = ++Sequence;
            string stamp = DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
            WriteRawLocked(string.Format(CultureInfo.InvariantCulture,
                "{0} #{1:000000} {2}", stamp, number, title ?? string.Empty));
            if (details != null)
            {
                for (int index = 0; index < details.Count; index++)
                {
                    WriteRawLocked("    " + (details[index] ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Drains the AI runtime buffer before taking the lock, then writes each entry as a block;
        /// null entries are skipped, and a missing category falls back to AI-WP-RUNTIME.
        /// </summary>
        private static void DrainAISimulationDiagnostics()
        {
            List<Norvelin.Simulation.TALTAVAN.AIRuntimeDiagnosticEntry> entries = Norvelin.Simulation.TALTAVAN.AIRuntimeDiagnosticBuffer.Drain();
            if (entries == null || entries.Count == 0)
            {
                return;
            }

            lock (Sync)
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    Norvelin.Simulation.TALTAVAN.AIRuntimeDiagnosticEntry entry = entries[i];
                    if (entry == null)
                    {
                        continue;
                    }
                    LogBlockLocked(entry.Category ?? "AI-WP-RUNTIME", entry.Title ?? string.Empty, entry.Details ?? new string[0]);
                }
            }
        }

        /// <summary>
        /// Periodic entry point. It drains AI diagnostics and updates the motion/capture state on
        /// every call, then writes each diagnostic whose interval has passed. The due tests run
        /// once outside the lock, so a call with nothing due never takes it, and again inside with
        /// a new timestamp before anything is written.
        /// </summary>
        internal static void Heartbeat()
        {
            if (!Enabled)
            {
                return;
            }

            DrainAISimulationDiagnostics();

            DateTime now = DateTime.UtcNow;
            ObservePlayerMotionDiagnostic(now);
            bool runtimeHeartbeatDue = (now - LastHeartbeatUtc).TotalSeconds >= HeartbeatIntervalSeconds;
            bool noPowerDiagnosticDue = (now - LastNoPowerZoneDiagnosticUtc).TotalSeconds >= NoPowerZoneDiagnosticIntervalSeconds;
            bool shunterDiagnosticDue = (now - LastShunterDiagnosticUtc).TotalSeconds >= ShunterDiagnosticIntervalSeconds;
            bool pzzTmDiagnosticDue = HasPzzTmDiagnostics()
                && (now - LastPzzTmDiagnosticUtc).TotalMilliseconds >= PzzTmDiagnosticIntervalMilliseconds;
            if (!runtimeHeartbeatDue && !noPowerDiagnosticDue && !shunterDiagnosticDue && !pzzTmDiagnosticDue)
            {
                return;
            }

            lock (Sync)
            {
                now = DateTime.UtcNow;
                if ((now - LastNoPowerZoneDiagnosticUtc).TotalSeconds >= NoPowerZoneDiagnosticIntervalSeconds)
                {
                    LastNoPowerZoneDiagnosticUtc = now;
                    WriteNoPowerZoneDiagnosticLocked();
                }
                if ((now - LastShunterDiagnosticUtc).TotalSeconds >= ShunterDiagnosticIntervalSeconds)
                {
                    LastShunterDiagnosticUtc = now;
                    WriteShunterDiagnosticLocked();
                }
                // Only the PZZ/TM writer is wrapped; its exception becomes a logged event, while
                // errors in the other writers leave Heartbeat.
                if (HasPzzTmDiagnostics() && (now - LastPzzTmDiagnosticUtc).TotalMilliseconds >= PzzTmDiagnosticIntervalMilliseconds)
                {
                    LastPzzTmDiagnosticUtc = now;
                    try { WritePzzTmDiagnosticLocked(); }
                    catch (Exception error) { WriteEventLocked("PZZ-TM", "Diagnostic failed: " + error.GetType().Name + ": " + error.Message, true); }
                }
                if ((now - LastHeartbeatUtc).TotalSeconds >= HeartbeatIntervalSeconds)
                {
                    LastHeartbeatUtc = now;
                    WriteEventLocked("HEARTBEAT", BuildCompactRuntimeStateLocked(), false);
                }
            }
        }

        /// <summary>
        /// Reports whether the running activity has failed level-crossing speed diagnostics; any
        /// missing link in the chain from the attached viewer gives false.
        /// </summary>
        private static bool HasPzzTmDiagnostics()
        {
            Viewer viewer = AttachedViewer;
            return viewer != null && viewer.Simulator != null && viewer.Simulator.ActivityRun != null
                && viewer.Simulator.ActivityRun.FailedLevelCrossingSpeedDiagnostics != null
                && viewer.Simulator.ActivityRun.FailedLevelCrossingSpeedDiagnostics.Count > 0;
        }

        /// <summary>
        /// Drives extended render capture from the player locomotive. Moving means more than 0.2
        /// m/s. Starting to move or resuming while moving opens a motion session with capture on;
        /// stopping or pausing sets a 2 s tail. When the tail runs out and the train is not moving,
        /// capture stops and a FINAL summary ends the session; while capture is on, SAMPLE
        /// summaries follow every 250 ms.
        /// </summary>
        private static void ObservePlayerMotionDiagnostic(DateTime now)
        {
            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Simulator == null || viewer.Simulator.PlayerLocomotive == null)
            {
                return;
            }

            Simulator simulator = viewer.Simulator;
            float speedMpS = Math.Abs(simulator.PlayerLocomotive.AbsSpeedMpS);
            bool moving = speedMpS > 0.2f;
            bool paused = simulator.Paused;
            float trainDistanceM = simulator.PlayerLocomotive.Train != null
                ? simulator.PlayerLocomotive.Train.DistanceTravelledM
                : 0f;

            // On the first call the moving and paused flags are only recorded, so a train already
            // moving when the viewer attaches does not open a session until it stops and starts
            // again.
            if (!RenderFlickerPlayerMotionInitialized)
            {
                RenderFlickerPlayerMotionInitialized = true;
                RenderFlickerPlayerMoving = moving;
            }
            if (!RenderFlickerPauseInitialized)
            {
                RenderFlickerPauseInitialized = true;
                RenderFlickerPlayerPaused = paused;
            }
            else if (paused != RenderFlickerPlayerPaused)
            {
                RenderFlickerPlayerPaused = paused;
                lock (Sync)
                {
                    WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                        "PLAYER PAUSE {0} speed={1:0.00}m/s ({2:0.0}km/h) trainDistance={3:0.0}m frame={4}; render capture {5}",
                        paused ? "ENTER" : "EXIT", speedMpS, MpS.ToKpH(speedMpS), trainDistanceM, RenderFlickerFrameId,
                        paused ? RenderFlickerPauseTailSeconds + "s tail" : "resumed"), true);
                }
                // Pausing keeps capture on for the tail only when a motion session exists;
                // otherwise the tail time is set but nothing enables capture.
                if (paused)
                {
                    RenderFlickerCaptureTailUntilUtc = now.AddSeconds(RenderFlickerPauseTailSeconds);
                    if (RenderFlickerMotionSessionActive)
                    {
                        RenderFlickerExtendedCapture = true;
                    }
                }
                else if (moving)
                {
                    if (!RenderFlickerMotionSessionActive)
                    {
                        StartRenderFlickerMotionSession(now, trainDistanceM, speedMpS, "RESUME WHILE MOVING");
                    }
                    RenderFlickerExtendedCapture = true;
                }
            }

            // Each moving transition either opens a session or, inside one, logs MOVING AGAIN; a
            // stop inside a session starts the 2 s tail.
            if (moving != RenderFlickerPlayerMoving)
            {
                RenderFlickerPlayerMoving = moving;
                if (moving)
                {
                    if (!RenderFlickerMotionSessionActive)
                    {
                        StartRenderFlickerMotionSession(now, trainDistanceM, speedMpS, "START MOVING");
                    }
                    else
                    {
                        lock (Sync)
                        {
                            WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                                "PLAYER MOVING AGAIN speed={0:0.00}m/s ({1:0.0}km/h) trainDistance={2:0.0}m",
                                speedMpS, MpS.ToKpH(speedMpS), trainDistanceM), true);
                        }
                    }
                    if (!paused)
                    {
                        RenderFlickerExtendedCapture = true;
                    }
                }
                else if (RenderFlickerMotionSessionActive)
                {
                    RenderFlickerCaptureTailUntilUtc = now.AddSeconds(RenderFlickerPauseTailSeconds);
                    RenderFlickerExtendedCapture = true;
                    lock (Sync)
                    {
                        WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                            "PLAYER STOPPED speed={0:0.00}m/s ({1:0.0}km/h) distanceFromStart={2:0.0}m; capture tail {3}s",
                            speedMpS, MpS.ToKpH(speedMpS),
                            Math.Abs(trainDistanceM - RenderFlickerMotionStartDistanceM),
                            RenderFlickerPauseTailSeconds), true);
                    }
                }
            }

            // While moving and unpaused capture is held on; otherwise it ends once the tail
            // passes. Moving but paused only stops capture without ending the session, so resuming
            // continues the same session.
            if (RenderFlickerMotionSessionActive)
            {
                if (moving && !paused)
                {
                    RenderFlickerExtendedCapture = true;
                }
                else if (RenderFlickerExtendedCapture && now >= RenderFlickerCaptureTailUntilUtc)
                {
                    RenderFlickerExtendedCapture = false;
                    if (!moving)
                    {
                        lock (Sync)
                        {
                            WriteRenderFlickerMovementSummaryLocked(now, speedMpS, trainDistanceM, paused, true);
                        }
                        RenderFlickerMotionSessionActive = false;
                    }
                }
            }

            // The summary timer starts at MinValue when a session opens, so the first sample comes
            // on the first Heartbeat with capture on.
            if (RenderFlickerExtendedCapture)
            {
                if ((now - LastRenderFlickerMovementSummaryUtc).TotalMilliseconds >= RenderFlickerMovementSummaryIntervalMilliseconds)
                {
                    lock (Sync)
                    {
                        WriteRenderFlickerMovementSummaryLocked(now, speedMpS, trainDistanceM, paused, false);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a motion session: capture on, no tail pending, start time and distance recorded,
        /// and interval counters zeroed so the first summary covers only this session.
        /// </summary>
        private static void StartRenderFlickerMotionSession(DateTime now, float trainDistanceM, float speedMpS, string reason)
        {
            RenderFlickerMotionSessionActive = true;
            RenderFlickerExtendedCapture = true;
            RenderFlickerCaptureTailUntilUtc = DateTime.MinValue;
            RenderFlickerMotionStartUtc = now;
            RenderFlickerMotionStartDistanceM = trainDistanceM;
            LastRenderFlickerMovementSummaryUtc = DateTime.MinValue;
            RenderFlickerLastInterestingChangeUtc = DateTime.MinValue;
            lock (Sync)
            {
                ResetRenderFlickerIntervalCountersLocked();
                WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                    "PLAYER {0} speed={1:0.00}m/s ({2:0.0}km/h); continuous render/instance capture while moving radius={3:0}m",
                    reason, speedMpS, MpS.ToKpH(speedMpS), RenderFlickerMovementRadiusM), true);
            }
        }

        private static void ResetRenderFlickerIntervalCountersLocked()
        {
            RenderFlickerIntervalInstanceAppeared = 0;
            RenderFlickerIntervalInstanceMissing = 0;
            RenderFlickerIntervalInstanceStateChanges = 0;
            RenderFlickerIntervalInstanceBuilds = 0;
            RenderFlickerIntervalInstanceUnloads = 0;
            RenderFlickerIntervalMaterialChanges = 0;
            RenderFlickerIntervalSceneryVisibilityChanges = 0;
            RenderFlickerIntervalLodChanges = 0;
            RenderFlickerIntervalWorldTileChanges = 0;
        }

        /// <summary>
        /// Writes one MOTION line with elapsed time, distance from the session start, camera
        /// position and the counters gathered since the last summary, then zeroes them. Nothing is
        /// written or reset when there is no viewer or camera.
        /// </summary>
        private static void WriteRenderFlickerMovementSummaryLocked(DateTime now, float speedMpS, float trainDistanceM, bool paused, bool final)
        {
            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Camera == null)
            {
                return;
            }

            float distanceFromStart = Math.Abs(trainDistanceM - RenderFlickerMotionStartDistanceM);
            double elapsedSeconds = RenderFlickerMotionStartUtc == DateTime.MinValue
                ? 0
                : (now - RenderFlickerMotionStartUtc).TotalSeconds;
            double quietMs = RenderFlickerLastInterestingChangeUtc == DateTime.MinValue
                ? -1
                : (now - RenderFlickerLastInterestingChangeUtc).TotalMilliseconds;
            WriteEventLocked("RENDER-FLICKER", string.Format(CultureInfo.InvariantCulture,
                "MOTION {0} t={1:0.00}s dist={2:0.0}m speed={3:0.0}km/h paused={4} gameSpeed={5:0.##} frame={6} cameraTile={7},{8} camera=({9:0.0},{10:0.0},{11:0.0}) batches={12} | appeared={13} missing={14} batchState={15} build={16} unload={17} material={18} sceneryVis={19} lod={20} worldTile={21} quietFor={22}",
                final ? "FINAL" : "SAMPLE", elapsedSeconds, distanceFromStart, MpS.ToKpH(speedMpS), paused,
                viewer.Simulator != null ? viewer.Simulator.GameSpeed : 0f,
                RenderFlickerFrameId, viewer.Camera.TileX, viewer.Camera.TileZ,
                viewer.Camera.Location.X, viewer.Camera.Location.Y, viewer.Camera.Location.Z,
                RenderFlickerLastRenderBatchCount,
                RenderFlickerIntervalInstanceAppeared, RenderFlickerIntervalInstanceMissing,
                RenderFlickerIntervalInstanceStateChanges, RenderFlickerIntervalInstanceBuilds,
                RenderFlickerIntervalInstanceUnloads, RenderFlickerIntervalMaterialChanges,
                RenderFlickerIntervalSceneryVisibilityChanges, RenderFlickerIntervalLodChanges,
                RenderFlickerIntervalWorldTileChanges,
                quietMs < 0 ? "<none>" : quietMs.ToString("0", CultureInfo.InvariantCulture) + "ms"), false);
            LastRenderFlickerMovementSummaryUtc = now;
            ResetRenderFlickerIntervalCountersLocked();
        }

        /// <summary>
        /// Writes the failed level-crossing speed post definitions once, then each sample a block
        /// with player train speed, control mode, position and up to 24 Track Monitor speed posts
        /// per direction.
        /// </summary>
        private static void WritePzzTmDiagnosticLocked()
        {
            Viewer viewer = AttachedViewer;
            Simulator simulator = viewer != null ? viewer.Simulator : null;
            if (simulator == null || simulator.ActivityRun == null
                || simulator.ActivityRun.FailedLevelCrossingSpeedDiagnostics == null
                || simulator.ActivityRun.FailedLevelCrossingSpeedDiagnostics.Count == 0)
            {
                return;
            }

            List<Norvelin.Simulation.Activity.FailedLevelCrossingSpeedDiagnosticItem> posts = simulator.ActivityRun.FailedLevelCrossingSpeedDiagnostics;
            if (!PzzTmDefinitionsLogged)
            {
                List<string> definitionDetails = new List<string>();
                definitionDetails.Add("Invisible failed-PZZ speed posts created at activity load. These are the exact TDB items later consumed by Signals/TM/AI.");
                for (int i = 0; i < posts.Count; i++)
                {
                    Norvelin.Simulation.Activity.FailedLevelCrossingSpeedDiagnosticItem post = posts[i];
                    string signalInfo = "signal=<not found>";
                    try
                    {
                        if (simulator.Signals != null && simulator.Signals.SignalObjects != null)
                        {
                            // Looks up the speed post whose track item matches this definition;
                            // the first non-signal match is used, and any failure while scanning
                            // is written into the line instead of stopping the block.
                            foreach (SignalObject signal in simulator.Signals.SignalObjects)
                            {
                                if (signal == null || signal.isSignal || signal.trItem != (int)post.TrItemId) continue;
                                signalInfo = string.Format(CultureInfo.InvariantCulture,
                                    "signalRef={0} dir={1} trackNode={2} trRefIndex={3} speedPostType={4}",
                                    signal.thisRef, signal.direction, signal.trackNode, signal.trRefIndex,
                                    signal.SpeedPostType());
                                break;
                            }
                        }
                    }
                    catch (Exception signalError)
                    {
                        signalInfo = "signal lookup failed: " + signalError.GetType().Name + ": " + signalError.Message;
                    }
                    definitionDetails.Add(string.Format(CultureInfo.InvariantCulture,
                        "POST[{0:00}] group=[{1}] role={2} trItem={3} node={4} nodeOffset={5} tile={6},{7} pos=({8:0.000},{9:0.000},{10:0.000}) angle={11:0.000}rad/{12:0.0}deg resume={13} speedInd={14} | {15}",
                        i, post.GroupItemIds, post.Role, post.TrItemId, post.TrackNodeIndex,
                        post.TrackNodeOffsetM.HasValue ? post.TrackNodeOffsetM.Value.ToString("0.000", CultureInfo.InvariantCulture) : "<null>",
                        post.TileX, post.TileZ, post.X, post.Y, post.Z, post.Angle,
                        post.Angle * 180.0 / Math.PI, post.IsResume, post.SpeedInd, signalInfo));
                }
                bool signalsReady = simulator.Signals != null && simulator.Signals.SignalObjects != null
                    && simulator.Signals.SignalObjects.Length > 0;
                if (!signalsReady)
                {
                    definitionDetails.Add("Signals table is not ready yet; this definition block will be retried on the next diagnostic sample.");
                }
                LogBlockLocked("PZZ-TM", "Failed PZZ virtual speed-post definitions", definitionDetails);
                // The flag follows signal readiness, so a block written before signals were loaded
                // is written again once the table is populated.
                PzzTmDefinitionsLogged = signalsReady;
            }

            // The runtime part needs the player train; without it only the definitions block, if
            // due, is written.
            Train train = simulator.PlayerLocomotive != null ? simulator.PlayerLocomotive.Train : null;
            if (train == null)
            {
                return;
            }

            List<string> details = new List<string>();
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "PLAYER speed={0:0.00}m/s/{1:0.0}km/h allowed={2:0.00}m/s/{3:0.0}km/h trainMax={4:0.00}m/s/{5:0.0}km/h mode={6} MU={7} presentTC={8}/{9} tcOffset={10:0.0}/{11:0.0}",
                Math.Abs(train.SpeedMpS), MpS.ToKpH(Math.Abs(train.SpeedMpS)), train.AllowedMaxSpeedMpS,
                MpS.ToKpH(train.AllowedMaxSpeedMpS), train.TrainMaxSpeedMpS, MpS.ToKpH(train.TrainMaxSpeedMpS),
                train.ControlMode, train.MUDirection, train.PresentPosition[0].TCSectionIndex,
                train.PresentPosition[1].TCSectionIndex, train.PresentPosition[0].TCOffset,
                train.PresentPosition[1].TCOffset));
            if (train.PlayerTrainSpeedposts == null)
            {
                details.Add("PlayerTrainSpeedposts=<null> (Track Monitor speed-post list not initialized yet)");
            }
            else
            {
                for (int direction = 0; direction < 2; direction++)
                {
                    List<Train.TrainObjectItem> list = train.PlayerTrainSpeedposts[direction];
                    if (list == null)
                    {
                        details.Add("DIR[" + direction.ToString(CultureInfo.InvariantCulture) + "] <null>");
                        continue;
                    }
                    details.Add(string.Format(CultureInfo.InvariantCulture,
                        "DIR[{0}] speedposts={1}", direction, list.Count));
                    // At most 24 entries per direction; further ones are summarised as "... N
                    // more".
                    int count = Math.Min(list.Count, 24);
                    for (int i = 0; i < count; i++)
                    {
                        Train.TrainObjectItem item = list[i];
                        details.Add(string.Format(CultureInfo.InvariantCulture,
                            "  [{0:00}] dist={1:0.0}m speed={2:0.00}m/s/{3:0.0}km/h type={4}",
                            i, item.DistanceToTrainM, item.AllowedSpeedMpS, MpS.ToKpH(item.AllowedSpeedMpS),
                            item.SpeedObjectType));
                    }
                    if (list.Count > count)
                    {
                        details.Add("  ... " + (list.Count - count).ToString(CultureInfo.InvariantCulture) + " more");
                    }
                }
            }
            LogBlockLocked("PZZ-TM", "Runtime Track Monitor / player speed-post view", details);
        }

        /// <summary>
        /// True when any parsed activity event carries one of the four shunter flags.
        /// </summary>
        private static bool HasShunterActivityEventLocked(Simulator simulator)
        {
            if (simulator == null || simulator.ActivityRun == null || simulator.ActivityRun.EventList == null)
            {
                return false;
            }
            for (int i = 0; i < simulator.ActivityRun.EventList.Count; i++)
            {
                EventWrapper wrapper = simulator.ActivityRun.EventList[i];
                if (wrapper != null && wrapper.ParsedObject != null)
                {
                    Norvelin.Formats.Msts.Event parsed = wrapper.ParsedObject;
                    if (parsed.Shunter || parsed.AutomaticShunter || parsed.ShunterFullTestBrake || parsed.ShunterSimpleTestBrake)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the shunter-related activity events once, then a summary with the event count,
        /// activity start and clock. Without an event list it returns early and the flag stays
        /// false, so it is tried again on the next sample.
        /// </summary>
        private static void WriteShunterConfigurationLocked(Simulator simulator)
        {
            if (ShunterConfigurationLogged || simulator == null || simulator.ActivityRun == null
                || simulator.ActivityRun.EventList == null)
            {
                return;
            }

            int shunterEvents = 0;
            for (int i = 0; i < simulator.ActivityRun.EventList.Count; i++)
            {
                EventWrapper wrapper = simulator.ActivityRun.EventList[i];
                if (wrapper == null || wrapper.ParsedObject == null)
                {
                    continue;
                }
                Norvelin.Formats.Msts.Event parsed = wrapper.ParsedObject;
                if (!(parsed.Shunter || parsed.AutomaticShunter || parsed.ShunterFullTestBrake || parsed.ShunterSimpleTestBrake))
                {
                    continue;
                }

                shunterEvents++;
                string type = parsed.GetType().Name;
                string time = "-";
                // Only time-triggered events have a time to print; others show "-".
                EventCategoryTime timed = parsed as EventCategoryTime;
                if (timed != null)
                {
                    time = timed.Time.ToString(CultureInfo.InvariantCulture) + "s";
                }

                WriteEventLocked("SHUNTER-CONFIG", string.Format(CultureInfo.InvariantCulture,
                    "event[{0}] type={1} id={2} name=\"{3}\" time={4} activation={5}/{6} triggered={7} disabled={8} | shunter={9} automatic={10} fullTestBrake={11} simpleTestBrake={12}",
                    i, type, parsed.ID, parsed.Name ?? string.Empty, time,
                    parsed.Activation_Level, wrapper.OriginalActivationLevel,
                    wrapper.TimesTriggered, wrapper.IsDisabled,
                    parsed.Shunter, parsed.AutomaticShunter,
                    parsed.ShunterFullTestBrake, parsed.ShunterSimpleTestBrake), true);
            }

            WriteEventLocked("SHUNTER-CONFIG", string.Format(CultureInfo.InvariantCulture,
                "summary events={0} activityStart={1} clock={2:0.0}s",
                shunterEvents,
                simulator.ActivityRun.StartTimeS.HasValue
                    ? simulator.ActivityRun.StartTimeS.Value.ToString(CultureInfo.InvariantCulture)
                    : "<null>",
                simulator.ClockTime), true);
            ShunterConfigurationLogged = true;
        }

        /// <summary>
        /// Front and rear track-circuit section, offset and direction from PresentPosition indices
        /// 0 and 1, or a fixed placeholder when fewer than two positions exist.
        /// </summary>
        private static string DescribeShunterTrainPositionLocked(Train train)
        {
            if (train == null || train.PresentPosition == null || train.PresentPosition.Length < 2
                || train.PresentPosition[0] == null || train.PresentPosition[1] == null)
            {
                return "position=<unavailable>";
            }

            return string.Format(CultureInfo.InvariantCulture,
                "front(sec={0} off={1:0.0} dir={2}) rear(sec={3} off={4:0.0} dir={5})",
                train.PresentPosition[0].TCSectionIndex, train.PresentPosition[0].TCOffset,
                train.PresentPosition[0].TCDirection,
                train.PresentPosition[1].TCSectionIndex, train.PresentPosition[1].TCOffset,
                train.PresentPosition[1].TCDirection);
        }

        /// <summary>
        /// Names the first six cars by WAG file name without extension, falling back to CarID and
        /// then the type name; more cars are summarised as ", ... +N".
        /// </summary>
        private static string DescribeShunterCarsLocked(Train train)
        {
            if (train == null || train.Cars == null || train.Cars.Count == 0)
            {
                return "<none>";
            }

            StringBuilder sb = new StringBuilder();
            int max = Math.Min(train.Cars.Count, 6);
            for (int i = 0; i < max; i++)
            {
                if (i > 0) sb.Append(", ");
                TrainCar car = train.Cars[i];
                if (car == null)
                {
                    sb.Append("<null>");
                    continue;
                }
                string name = null;
                try
                {
                    if (!string.IsNullOrEmpty(car.WagFilePath))
                    {
                        name = Path.GetFileNameWithoutExtension(car.WagFilePath);
                    }
                }
                catch
                {
                }
                if (string.IsNullOrEmpty(name))
                {
                    name = string.IsNullOrEmpty(car.CarID) ? car.GetType().Name : car.CarID;
                }
                sb.Append(name);
            }
            if (train.Cars.Count > max)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ", ... +{0}", train.Cars.Count - max);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a one-second shunter snapshot, but only for activities with shunter events or
        /// when a shunter mode is on. It also writes the one-time configuration, the player train's
        /// authorities and next signal, a blocker conclusion, per-event runtime state and up to 12
        /// other trains.
        /// </summary>
        private static void WriteShunterDiagnosticLocked()
        {
            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Simulator == null)
            {
                return;
            }

            Simulator simulator = viewer.Simulator;
            // Keep the log focused on shunter activities. Ordinary operational routes
            // otherwise create a full runtime dump every second without any useful signal.
            bool shunterActivity = HasShunterActivityEventLocked(simulator);
            bool shunterActive = simulator.ShunterEnable || simulator.AutomaticShunterEnable
                || simulator.ShunterFullTestBrakeEnable || simulator.ShunterSimpleTestBrakeEnable;
            if (!shunterActivity && !shunterActive)
            {
                return;
            }
            WriteShunterConfigurationLocked(simulator);

            Train train = viewer.PlayerTrain;
            MSTSLocomotive locomotive = viewer.PlayerLocomotive as MSTSLocomotive;
            if (train == null || locomotive == null)
            {
                WriteEventLocked("SHUNTER", "Player train/locomotive unavailable.", false);
                return;
            }

            // Authority types and distances are paired index by index, so only indices present in
            // both arrays are read.
            int authorityCount = train.EndAuthorityType == null ? 0 : train.EndAuthorityType.Length;
            int distanceCount = train.DistanceToEndNodeAuthorityM == null ? 0 : train.DistanceToEndNodeAuthorityM.Length;
            int count = Math.Min(authorityCount, distanceCount);
            bool trainAheadVisible = false;
            int nearestTrainAheadIndex = -1;
            float nearestTrainAheadDistance = -1000f;
            // Takes the first TRAIN_AHEAD authority closer than 1000 m; -1 and -1000 m mark that
            // none was found.
            for (int i = 0; i < count; i++)
            {
                if (train.EndAuthorityType[i] == Train.END_AUTHORITY.TRAIN_AHEAD
                    && train.DistanceToEndNodeAuthorityM[i] < AlphaMaterialDiagnosticRadiusM)
                {
                    trainAheadVisible = true;
                    nearestTrainAheadIndex = i;
                    nearestTrainAheadDistance = train.DistanceToEndNodeAuthorityM[i];
                    break;
                }
            }

            string firstAuth = count > 0
                ? train.EndAuthorityType[0].ToString() + "@" + train.DistanceToEndNodeAuthorityM[0].ToString("0.0", CultureInfo.InvariantCulture) + "m"
                : "<none>";
            string secondAuth = count > 1
                ? train.EndAuthorityType[1].ToString() + "@" + train.DistanceToEndNodeAuthorityM[1].ToString("0.0", CultureInfo.InvariantCulture) + "m"
                : "<none>";
            string signal = "<none>";
            if (train.NextSignalObject != null && train.NextSignalObject.Length > 0 && train.NextSignalObject[0] != null)
            {
                signal = train.GetNextSignalAspect(0).ToString();
                if (train.DistanceToSignal.HasValue)
                {
                    signal += "@" + train.DistanceToSignal.Value.ToString("0.0", CultureInfo.InvariantCulture) + "m";
                }
            }

            // The first failing condition names the blocker: shunter off, locomotive change, radio
            // off, no train ahead with no process running, a visible train ahead, otherwise a
            // stored target from an earlier process.
            string conclusion;
            if (!simulator.ShunterEnable)
            {
                conclusion = "SHUNTER_DISABLED";
            }
            else if (simulator.PlayerLocomotiveChange)
            {
                conclusion = "PLAYER_LOCOMOTIVE_CHANGE";
            }
            else if (!simulator.CabRadioOn)
            {
                conclusion = "CAB_RADIO_OFF";
            }
            else if (!trainAheadVisible && !simulator.ShunterProcessTrainActive_Start)
            {
                conclusion = "NO_TRAIN_AHEAD_AUTHORITY";
            }
            else if (trainAheadVisible)
            {
                conclusion = "TRAIN_AHEAD_VISIBLE";
            }
            else
            {
                conclusion = "PROCESS_USING_STORED_TARGET";
            }

            List<string> details = new List<string>();
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "Enable={0} Automatic={1} Radio={2} PlayerLocoChange={3} Lead={4} Blocker={5}",
                simulator.ShunterEnable, simulator.AutomaticShunterEnable, simulator.CabRadioOn,
                simulator.PlayerLocomotiveChange, locomotive.IsLeadLocomotive(), conclusion));
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "Train name={0} number={1} type={2} control={3} freight={4} passengerCars={5} cars={6} speed={7:0.00}m/s abs={8:0.00}m/s reverser={9}",
                train.Name ?? string.Empty, train.Number, train.TrainType, train.ControlMode, train.IsFreight,
                train.PassengerCarsNumber, train.Cars == null ? 0 : train.Cars.Count, train.SpeedMpS,
                locomotive.AbsSpeedMpS, locomotive.Direction));
            details.Add("Player " + DescribeShunterTrainPositionLocked(train));
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "Authority[0]={0} Authority[1]={1} rawTrainAhead={2} rawIndex={3} rawDistance={4:0.0}m",
                firstAuth, secondAuth, trainAheadVisible, nearestTrainAheadIndex, nearestTrainAheadDistance));
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "StoredDistance={0:0.0}m OtherTrainPositionTest={1} OtherTrainIsFront={2} Decide=\"{3}\" TrainProcess={4}/{5} STPProcess={6}/{7}",
                simulator.DistanceToOtherTrain, simulator.OtherTrainPositionTest, simulator.OtherTrainIsFront,
                simulator.ShunterDecideMarker ?? string.Empty, simulator.ShunterProcessTrainActive_Start,
                simulator.ShunterProcessTrainActive_End, simulator.ShunterProcessSTPActive_Start,
                simulator.ShunterProcessSTPActive_End));
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "StopData signal={0} reverse={1:0.0}m triggerOnStop={2:0.0}m",
                signal, simulator.DistanceToReverse, simulator.DistanceToTriggerOnStop));

            if (simulator.ActivityRun != null && simulator.ActivityRun.EventList != null)
            {
                for (int i = 0; i < simulator.ActivityRun.EventList.Count; i++)
                {
                    EventWrapper wrapper = simulator.ActivityRun.EventList[i];
                    if (wrapper == null || wrapper.ParsedObject == null)
                    {
                        continue;
                    }
                    Norvelin.Formats.Msts.Event parsed = wrapper.ParsedObject;
                    if (!(parsed.Shunter || parsed.AutomaticShunter || parsed.ShunterFullTestBrake || parsed.ShunterSimpleTestBrake))
                    {
                        continue;
                    }
                    details.Add(string.Format(CultureInfo.InvariantCulture,
                        "EventRuntime[{0}] id={1} activation={2}/{3} timesTriggered={4} disabled={5} flags=shunter:{6},automatic:{7},full:{8},simple:{9}",
                        i, parsed.ID, parsed.Activation_Level, wrapper.OriginalActivationLevel,
                        wrapper.TimesTriggered, wrapper.IsDisabled,
                        parsed.Shunter, parsed.AutomaticShunter, parsed.ShunterFullTestBrake, parsed.ShunterSimpleTestBrake));
                }
            }

            // Every other train is counted, and static ones separately, but only the first 12 are
            // described.
            int otherCount = 0;
            int staticOtherCount = 0;
            if (simulator.Trains != null)
            {
                for (int i = 0; i < simulator.Trains.Count; i++)
                {
                    Train other = simulator.Trains[i];
                    if (other == null || other == train)
                    {
                        continue;
                    }
                    otherCount++;
                    if (other.TrainType == Train.TRAINTYPE.STATIC)
                    {
                        staticOtherCount++;
                    }
                    if (otherCount <= 12)
                    {
                        details.Add(string.Format(CultureInfo.InvariantCulture,
                            "Other[{0}] name={1} number={2} type={3} cars={4} speed={5:0.00}m/s {6} | models={7}",
                            otherCount - 1, other.Name ?? string.Empty, other.Number, other.TrainType,
                            other.Cars == null ? 0 : other.Cars.Count, other.SpeedMpS,
                            DescribeShunterTrainPositionLocked(other), DescribeShunterCarsLocked(other)));
                    }
                }
            }
            details.Add(string.Format(CultureInfo.InvariantCulture,
                "Other summary total={0} static={1} (up to 12 trains listed)", otherCount, staticOtherCount));

            // LogBlock takes Sync again while this thread already holds it; Monitor allows that,
            // so no deadlock occurs.
            LogBlock("SHUNTER", "Runtime snapshot", details.ToArray());
        }

        /// <summary>
        /// Writes one-time zone and marker definitions, then a performance line from the
        /// simulator's no-power counters. Cumulative counters are turned into deltas since the last
        /// sample; the line is skipped when no zones were reported and no update calls happened.
        /// </summary>
        private static void WriteNoPowerZoneDiagnosticLocked()
        {
            Viewer viewer = AttachedViewer;
            if (viewer == null || viewer.Simulator == null)
            {
                return;
            }
            Simulator simulator = viewer.Simulator;
            WriteNoPowerZoneDefinitionLocked(simulator);
            WriteNoPowerZoneMarkersLocked(simulator);

            long updateCalls = simulator.ANNoPowerDiagUpdateCalls;
            long movingCalls = simulator.ANNoPowerDiagMovingCalls;
            long updateTicks = simulator.ANNoPowerDiagUpdateTicks;
            long distanceCalls = simulator.ANNoPowerDiagDistanceCalls;
            long distanceTicks = simulator.ANNoPowerDiagDistanceTicks;
            long pantographTicks = simulator.ANNoPowerDiagPantographTicks;
            long controllerTicks = simulator.ANNoPowerDiagControllerTicks;
            long warningCalls = simulator.ANNoPowerDiagWarningCalls;
            long warningTicks = simulator.ANNoPowerDiagWarningTicks;

            long deltaUpdateCalls = updateCalls - LastNoPowerUpdateCalls;
            long deltaMovingCalls = movingCalls - LastNoPowerMovingCalls;
            long deltaUpdateTicks = updateTicks - LastNoPowerUpdateTicks;
            long deltaDistanceCalls = distanceCalls - LastNoPowerDistanceCalls;
            long deltaDistanceTicks = distanceTicks - LastNoPowerDistanceTicks;
            long deltaPantographTicks = pantographTicks - LastNoPowerPantographTicks;
            long deltaControllerTicks = controllerTicks - LastNoPowerControllerTicks;
            long deltaWarningCalls = warningCalls - LastNoPowerWarningCalls;
            long deltaWarningTicks = warningTicks - LastNoPowerWarningTicks;

            LastNoPowerUpdateCalls = updateCalls;
            LastNoPowerMovingCalls = movingCalls;
            LastNoPowerUpdateTicks = updateTicks;
            LastNoPowerDistanceCalls = distanceCalls;
            LastNoPowerDistanceTicks = distanceTicks;
            LastNoPowerPantographTicks = pantographTicks;
            LastNoPowerControllerTicks = controllerTicks;
            LastNoPowerWarningCalls = warningCalls;
            LastNoPowerWarningTicks = warningTicks;

            // The previous-value fields were already updated above, so a skipped sample still
            // moves the delta baseline forward.
            if (simulator.ANNoPowerDiagLastZones <= 0 && deltaUpdateCalls == 0)
            {
                return;
            }

            // Stopwatch.Frequency is ticks per second; at 10,000,000 ticks/s one tick is 0.0001
            // ms, so 25,000 ticks give 2.5 ms.
            double msPerTick = 1000.0 / Stopwatch.Frequency;
            double updateMs = deltaUpdateTicks * msPerTick;
            double distanceMs = deltaDistanceTicks * msPerTick;
            double pantographMs = deltaPantographTicks * msPerTick;
            double controllerMs = deltaControllerTicks * msPerTick;
            double warningMs = deltaWarningTicks * msPerTick;
            double avgUpdateMs = deltaUpdateCalls > 0 ? updateMs / deltaUpdateCalls : 0;
            double avgDistanceMs = deltaDistanceCalls > 0 ? distanceMs / deltaDistanceCalls : 0;
            double avgWarningMs = deltaWarningCalls > 0 ? warningMs / deltaWarningCalls : 0;
            // Maximum figures are read directly from the simulator; they are not deltas.
            double maxUpdateMs = simulator.ANNoPowerDiagUpdateMaxTicks * msPerTick;
            double maxDistanceMs = simulator.ANNoPowerDiagDistanceMaxTicks * msPerTick;
            double maxWarningMs = simulator.ANNoPowerDiagWarningMaxTicks * msPerTick;

            StringBuilder details = new StringBuilder();
            details.AppendFormat(CultureInfo.InvariantCulture,
                "calls/s={0} moving/s={1} zones={2} speed={3:0.00}m/s pantoOffsets={4} | update={5:0.000}ms avg={6:0.000}ms max={7:0.000}ms | distanceCalls/s={8} distance={9:0.000}ms avg={10:0.000}ms max={11:0.000}ms | offsets panto={12:0.000}ms controller={13:0.000}ms | warningCalls/s={14} warning={15:0.000}ms avg={16:0.000}ms max={17:0.000}ms",
                deltaUpdateCalls, deltaMovingCalls, simulator.ANNoPowerDiagLastZones,
                simulator.ANNoPowerDiagLastSpeedMpS, simulator.ANNoPowerDiagLastPantographs,
                updateMs, avgUpdateMs, maxUpdateMs,
                deltaDistanceCalls, distanceMs, avgDistanceMs, maxDistanceMs,
                pantographMs, controllerMs,
                deltaWarningCalls, warningMs, avgWarningMs, maxWarningMs);

            Train train = viewer.PlayerTrain;
            if (train != null)
            {
                details.AppendFormat(CultureInfo.InvariantCulture,
                    " | state available={0} inside={1} controllerInside={2} powerOff={3} entry={4:0.0}m exit={5:0.0}m warning={6:0.0}m",
                    train.ActivityNoPowerZoneAvailable,
                    train.ActivityNoPowerZoneInside,
                    train.ActivityNoPowerZoneControllerInside,
                    train.ActivityNoPowerZonePowerOff,
                    train.ActivityNoPowerZoneEntryDistanceM,
                    train.ActivityNoPowerZoneExitDistanceM,
                    train.ActivityNoPowerZoneWarningDistanceM);

                // Prefers the electric locomotive that is the power-off zone controller; if none
                // is, the first electric locomotive in the consist is used.
                MSTSElectricLocomotive evLoc = null;
                if (train.Cars != null)
                {
                    for (int index = 0; index < train.Cars.Count; index++)
                    {
                        MSTSElectricLocomotive candidate = train.Cars[index] as MSTSElectricLocomotive;
                        if (candidate == null)
                        {
                            continue;
                        }
                        if (evLoc == null)
                        {
                            evLoc = candidate;
                        }
                        if (candidate.DpsPowerOffZoneController)
                        {
                            evLoc = candidate;
                            break;
                        }
                    }
                }
                if (evLoc != null)
                {
                    details.AppendFormat(CultureInfo.InvariantCulture,
                        " | dps={0} dpsDistance={1:0.0}m start={2:0.0}m end={3:0.0}m section={4:0.0}m raiseRemain={5:0.0}m controller={6}",
                        evLoc.DpsPowerOffZoneState,
                        evLoc.DpsPowerOffZoneDistanceM,
                        evLoc.DpsPowerOffZoneStartDistanceM,
                        evLoc.DpsPowerOffZoneEndDistanceM,
                        evLoc.DpsPowerOffZoneSectionLengthM,
                        evLoc.DpsPowerOffZoneRaiseClearanceRemainingM,
                        evLoc.DpsPowerOffZoneController);
                }
            }

            if (viewer.RenderProcess != null && viewer.RenderProcess.FrameRate != null)
            {
                details.Append(" | fps=")
                    .Append(viewer.RenderProcess.FrameRate.SmoothedValue.ToString("0.0", CultureInfo.InvariantCulture));
            }
            WriteEventLocked("NOPOWER-PERF", details.ToString(), false);
        }

        /// <summary>
        /// Writes the activity file's no-power zones once; zones without data are retried on later
        /// samples because the flag is only set after writing.
        /// </summary>
        private static void WriteNoPowerZoneDefinitionLocked(Simulator simulator)
        {
            if (NoPowerZoneDefinitionLogged || simulator == null || simulator.Activity == null
                || simulator.Activity.Tr_Activity == null || simulator.Activity.Tr_Activity.Tr_Activity_File == null)
            {
                return;
            }

            ActivityNoPowerZones zones = simulator.Activity.Tr_Activity.Tr_Activity_File.ActivityNoPowerZones;
            if (zones == null || zones.ActivityNoPowerZoneList == null || zones.ActivityNoPowerZoneList.Count == 0)
            {
                return;
            }

            WriteEventLocked("NOPOWER-CONFIG", "zones=" + zones.ActivityNoPowerZoneList.Count.ToString(), true);
            for (int index = 0; index < zones.ActivityNoPowerZoneList.Count; index++)
            {
                ActivityNoPowerZone zone = zones.ActivityNoPowerZoneList[index];
                if (zone == null)
                {
                    continue;
                }
                string start = zone.StartPosition == null ? "<null>" : string.Format(CultureInfo.InvariantCulture,
                    "tile={0},{1} local=({2:0.000},{3:0.000})", zone.StartPosition.TileX, zone.StartPosition.TileZ,
                    zone.StartPosition.X, zone.StartPosition.Z);
                string end = zone.EndPosition == null ? "<null>" : string.Format(CultureInfo.InvariantCulture,
                    "tile={0},{1} local=({2:0.000},{3:0.000})", zone.EndPosition.TileX, zone.EndPosition.TileZ,
                    zone.EndPosition.X, zone.EndPosition.Z);
                WriteEventLocked("NOPOWER-CONFIG", string.Format(CultureInfo.InvariantCulture,
                    "zone[{0}] start={1} end={2} warning={3:0.0}m bidirectional={4}",
                    index, start, end, zone.WarningPosition, zone.Bidirectional), true);
            }
            NoPowerZoneDefinitionLogged = true;
        }

        /// <summary>
        /// Writes the placed no-power markers once, with position, source rotation and final yaw.
        /// The yaw is atan2(M31, M11) in degrees; the identity matrix gives 0°.
        /// </summary>
        private static void WriteNoPowerZoneMarkersLocked(Simulator simulator)
        {
            if (NoPowerZoneMarkersLogged || simulator == null || simulator.ActivityRun == null
                || simulator.ActivityRun.TempNoPowerZoneItems == null || simulator.ActivityRun.TempNoPowerZoneItems.Count == 0)
            {
                return;
            }

            List<Norvelin.Simulation.Activity.TempNoPowerZoneItem> items = simulator.ActivityRun.TempNoPowerZoneItems;
            WriteEventLocked("NOPOWER-MARKER", "markers=" + items.Count.ToString(), true);
            for (int index = 0; index < items.Count; index++)
            {
                Norvelin.Simulation.Activity.TempNoPowerZoneItem item = items[index];
                if (item == null)
                {
                    continue;
                }
                NORVELIN.Common.WorldPosition wp = item.WorldPosition;
                Matrix matrix = wp.XNAMatrix;
                double finalYaw = Math.Atan2(matrix.M31, matrix.M11) * 180.0 / Math.PI;
                WriteEventLocked("NOPOWER-MARKER", string.Format(CultureInfo.InvariantCulture,
                    "marker[{0}] kind={1} tile={2},{3} local=({4:0.000},{5:0.000},{6:0.000}) sourceRotY={7:0.000}rad/{8:0.0}deg reverseTravel={9} warningExtra180={10} finalYaw={11:0.0}deg matrix=[{12:0.000},{13:0.000};{14:0.000},{15:0.000}]",
                    index, item.Kind, wp.TileX, wp.TileZ, matrix.M41, matrix.M42, matrix.M43,
                    item.DiagnosticTravellerRotY, item.DiagnosticTravellerRotY * 180.0 / Math.PI,
                    item.DiagnosticReverseTravel, item.DiagnosticWarningExtraFlip, finalYaw,
                    matrix.M11, matrix.M13, matrix.M31, matrix.M33), true);
            }
            NoPowerZoneMarkersLogged = true;
        }

        /// <summary>
        /// Logs a failure while walking one world file collection: tile, collection name, counts at
        /// start and at failure, processed items and the last item, followed by the exception.
        /// </summary>
        internal static void LogWorldCollectionFailure(WorldFile worldFile, string collectionName, int countAtStart,
            int countAtFailure, int processedCount, object lastItem, Exception error)
        {
            if (!Enabled)
            {
                return;
            }

            lock (Sync)
            {
                StringBuilder details = new StringBuilder();
                details.Append("World collection failure: tile=");
                if (worldFile != null)
                {
                    details.Append(worldFile.TileX).Append(',').Append(worldFile.TileZ);
                }
                else
                {
                    details.Append("<null>");
                }
                details.Append(" collection=").Append(collectionName);
                details.Append(" countStart=").Append(countAtStart);
                details.Append(" countNow=").Append(countAtFailure);
                details.Append(" processed=").Append(processedCount);
                details.Append(" lastItem=").Append(DescribeItem(lastItem));
                WriteEventLocked("COLLECTION", details.ToString(), true);
                WriteExceptionBlockLocked("COLLECTION", error, true);
            }
        }

        /// <summary>
        /// Writes a framed fatal report: source and compact runtime state, the exception, a runtime
        /// snapshot, then every black-box line oldest first. The black box is copied to an array
        /// before the loop.
        /// </summary>
        internal static void LogFatal(Exception error, string source)
        {
            if (!Enabled)
            {
                return;
            }

            lock (Sync)
            {
                WriteRawLocked("");
                WriteRawLocked("================================================================================");
                WriteRawLocked("FATAL DIAGNOSTIC SNAPSHOT");
                WriteRawLocked("================================================================================");
                WriteEventLocked("FATAL", "Source=" + source + " | " + BuildCompactRuntimeStateLocked(), true);
                WriteExceptionBlockLocked("FATAL", error, false);
                WriteRawLocked("--------------------------------------------------------------------------------");
                WriteRawLocked("RUNTIME SNAPSHOT");
                WriteRuntimeSnapshotLocked();
                WriteRawLocked("--------------------------------------------------------------------------------");
                WriteRawLocked("BLACK BOX - last significant events");
                foreach (string line in BlackBox.ToArray())
                {
                    WriteRawLocked(line);
                }
                WriteRawLocked("================================================================================");
            }
        }

        /// <summary>
        /// Writes a closing event and closes the file; the try/finally always disables logging and
        /// detaches the viewer, even if flushing or disposing fails.
        /// </summary>
        internal static void Shutdown(string reason)
        {
            lock (Sync)
            {
                if (!Enabled || Writer == null)
                {
                    return;
                }

                try
                {
                    WriteEventLocked("SESSION", "Diagnostics closing: " + reason, true);
                    Writer.Flush();
                    Writer.Dispose();
                }
                catch
                {
                    // Diagnostics must never mask the original shutdown.
                }
                finally
                {
                    Writer = null;
                    Enabled = false;
                    AttachedViewer = null;
                }
            }
        }

        /// <summary>
        /// Dumps the public instance properties of the settings object sorted case-insensitively by
        /// name; indexers, getters that throw and values TryFormatSettingValue cannot format are
        /// skipped, and a failure of the whole dump becomes one line.
        /// </summary>
        private static void WriteSettingsSnapshotLocked(UserSettings settings)
        {
            try
            {
                PropertyInfo[] properties = settings.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                Array.Sort(properties, delegate(PropertyInfo a, PropertyInfo b)
                {
                    return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
                });

                for (int index = 0; index < properties.Length; index++)
                {
                    PropertyInfo property = properties[index];
                    if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }

                    object value;
                    try
                    {
                        value = property.GetValue(settings, null);
                    }
                    catch
                    {
                        continue;
                    }

                    string formatted;
                    if (!TryFormatSettingValue(value, out formatted))
                    {
                        continue;
                    }
                    // Names are padded to 36 characters so the values line up in one column.
                    WriteRawLocked(property.Name.PadRight(36) + " = " + formatted);
                }
            }
            catch (Exception error)
            {
                WriteRawLocked("<settings snapshot failed: " + error.Message + ">");
            }
        }

        /// <summary>
        /// Formats enums, primitives, decimal and strings with the invariant culture, and arrays as
        /// comma-separated elements; null becomes &lt;null&gt;. Any other type returns false and is
        /// left out of the snapshot.
        /// </summary>
        private static bool TryFormatSettingValue(object value, out string formatted)
        {
            formatted = "<null>";
            if (value == null)
            {
                return true;
            }

            Type type = value.GetType();
            if (type.IsEnum || type.IsPrimitive || value is decimal || value is string)
            {
                formatted = Convert.ToString(value, CultureInfo.InvariantCulture);
                return true;
            }

            Array array = value as Array;
            if (array != null)
            {
                List<string> values = new List<string>(array.Length);
                foreach (object item in array)
                {
                    values.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
                }
                formatted = string.Join(", ", values.ToArray());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a numbered line with exception type and message, then the full ToString text raw,
        /// including stack trace and inner exceptions; a null exception logs
        /// Exception=&lt;null&gt;.
        /// </summary>
        private static void WriteExceptionBlockLocked(string category, Exception error, bool addToBlackBox)
        {
            if (error == null)
            {
                WriteEventLocked(category, "Exception=<null>", addToBlackBox);
                return;
            }

            WriteEventLocked(category, "Exception=" + error.GetType().FullName + ": " + error.Message, addToBlackBox);
            WriteRawLocked(error.ToString());
        }

        /// <summary>
        /// Used only by LogFatal: writes simulator, camera and per-tile world file counts, each in
        /// its own try so one failure still leaves the rest, and always ends with process memory.
        /// </summary>
        private static void WriteRuntimeSnapshotLocked()
        {
            Viewer viewer = AttachedViewer;
            if (viewer == null)
            {
                WriteRawLocked("Viewer = <not attached>");
                WriteProcessMemoryLocked();
                return;
            }

            try
            {
                WriteRawLocked(DescribeSimulatorLocked(viewer));
            }
            catch (Exception error)
            {
                WriteRawLocked("Simulator snapshot failed: " + error.Message);
            }

            try
            {
                if (viewer.Camera != null)
                {
                    WriteRawLocked(string.Format(CultureInfo.InvariantCulture,
                        "Camera = style={0} tile={1},{2} local=({3:0.00},{4:0.00},{5:0.00})",
                        viewer.Camera.Style, viewer.Camera.TileX, viewer.Camera.TileZ,
                        viewer.Camera.Location.X, viewer.Camera.Location.Y, viewer.Camera.Location.Z));
                }
            }
            catch (Exception error)
            {
                WriteRawLocked("Camera snapshot failed: " + error.Message);
            }

            try
            {
                if (viewer.World != null && viewer.World.Scenery != null)
                {
                    List<WorldFile> files = viewer.World.Scenery.WorldFiles;
                    WriteRawLocked("WorldFiles = " + (files != null ? files.Count.ToString(CultureInfo.InvariantCulture) : "<null>"));
                    if (files != null)
                    {
                        for (int index = 0; index < files.Count; index++)
                        {
                            WorldFile tile = files[index];
                            if (tile == null)
                            {
                                WriteRawLocked("  [" + index.ToString() + "] <null>");
                                continue;
                            }
                            WriteRawLocked(string.Format(CultureInfo.InvariantCulture,
                                "  [{0}] tile={1},{2} scenery={3} dTrack={4} forest={5} cars={6} platforms={7} passengerPlatforms={8}",
                                index, tile.TileX, tile.TileZ,
                                SafeCount(tile.sceneryObjects), SafeCount(tile.dTrackList),
                                SafeCount(tile.forestList), SafeCount(tile.carSpawners),
                                SafeCount(tile.platforms), SafeCount(tile.PassengerPlatforms)));
                        }
                    }
                }
            }
            catch (Exception error)
            {
                WriteRawLocked("WorldFiles snapshot failed: " + error.Message);
            }
            WriteProcessMemoryLocked();
        }

        /// <summary>
        /// Builds the one-line state used by HEARTBEAT and FATAL: route, activity, clock, train
        /// count, camera, world file count, fps and memory. An error while reading the viewer is
        /// appended as text, and errors reading memory are ignored.
        /// </summary>
        private static string BuildCompactRuntimeStateLocked()
        {
            StringBuilder builder = new StringBuilder();
            Viewer viewer = AttachedViewer;
            try
            {
                if (viewer != null && viewer.Simulator != null)
                {
                    builder.Append("route=").Append(viewer.Simulator.RoutePathName ?? "<null>");
                    builder.Append(" activity=").Append(viewer.Simulator.ActivityFileName ?? "<null>");
                    builder.Append(" clock=").Append(viewer.Simulator.ClockTime.ToString("0.000", CultureInfo.InvariantCulture));
                    if (viewer.Simulator.Trains != null)
                        builder.Append(" trains=").Append(viewer.Simulator.Trains.Count);
                }
                if (viewer != null && viewer.Camera != null)
                {
                    builder.Append(" cameraTile=").Append(viewer.Camera.TileX).Append(',').Append(viewer.Camera.TileZ);
                    builder.AppendFormat(CultureInfo.InvariantCulture, " cameraLocal=({0:0.0},{1:0.0},{2:0.0})",
                        viewer.Camera.Location.X, viewer.Camera.Location.Y, viewer.Camera.Location.Z);
                }
                if (viewer != null && viewer.World != null && viewer.World.Scenery != null && viewer.World.Scenery.WorldFiles != null)
                {
                    builder.Append(" worldFiles=").Append(viewer.World.Scenery.WorldFiles.Count);
                }
                if (viewer != null && viewer.RenderProcess != null && viewer.RenderProcess.FrameRate != null)
                {
                    builder.Append(" fps=").Append(viewer.RenderProcess.FrameRate.SmoothedValue.ToString("0.0", CultureInfo.InvariantCulture));
                }
            }
            catch (Exception error)
            {
                builder.Append(" runtimeStateError=").Append(error.GetType().Name).Append(':').Append(error.Message);
            }

            try
            {
                Process process = Process.GetCurrentProcess();
                // Dividing by 1,048,576 gives MiB; 524,288,000 bytes print as 500.0.
                builder.Append(" wsMB=").Append((process.WorkingSet64 / 1048576.0).ToString("0.0", CultureInfo.InvariantCulture));
                builder.Append(" privateMB=").Append((process.PrivateMemorySize64 / 1048576.0).ToString("0.0", CultureInfo.InvariantCulture));
                builder.Append(" managedMB=").Append((GC.GetTotalMemory(false) / 1048576.0).ToString("0.0", CultureInfo.InvariantCulture));
                builder.Append(" gc=").Append(GC.CollectionCount(0)).Append('/').Append(GC.CollectionCount(1)).Append('/').Append(GC.CollectionCount(2));
            }
            catch
            {
            }

            return builder.ToString();
        }

        /// <summary>
        /// Route path, route name, activity file and clock in one line, or Simulator=&lt;null&gt;
        /// when there is no viewer or simulator.
        /// </summary>
        private static string DescribeSimulatorLocked(Viewer viewer)
        {
            if (viewer == null || viewer.Simulator == null)
            {
                return "Simulator=<null>";
            }
            return "RoutePath=" + (viewer.Simulator.RoutePath ?? "<null>") +
                " | Route=" + (viewer.Simulator.RoutePathName ?? "<null>") +
                " | Activity=" + (viewer.Simulator.ActivityFileName ?? "<null>") +
                " | Clock=" + viewer.Simulator.ClockTime.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Describes a collection item: static shapes show their shared shape file path, everything
        /// else its full type name, which is also the fallback if reading the shape throws.
        /// </summary>
        private static string DescribeItem(object item)
        {
            if (item == null)
            {
                return "<null>";
            }

            try
            {
                StaticShape shape = item as StaticShape;
                if (shape != null)
                {
                    string shapePath = shape.SharedShape != null ? shape.SharedShape.FilePath : null;
                    return shape.GetType().Name + "[" + (shapePath ?? "<no-shape-path>") + "]";
                }
                return item.GetType().FullName;
            }
            catch
            {
                return item.GetType().FullName;
            }
        }

        /// <summary>
        /// Returns the count, -1 for a null collection or -2 when Count throws, so a snapshot line
        /// is still written.
        /// </summary>
        private static int SafeCount<T>(ICollection<T> collection)
        {
            try { return collection != null ? collection.Count : -1; }
            catch { return -2; }
        }

        /// <summary>
        /// Writes managed heap, working set and private bytes in MiB plus GC counts for generations
        /// 0, 1 and 2.
        /// </summary>
        private static void WriteProcessMemoryLocked()
        {
            try
            {
                Process process = Process.GetCurrentProcess();
                WriteRawLocked(string.Format(CultureInfo.InvariantCulture,
                    "Memory = managed {0:0.0} MB | workingSet {1:0.0} MB | private {2:0.0} MB | GC {3}/{4}/{5}",
                    GC.GetTotalMemory(false) / 1048576.0, process.WorkingSet64 / 1048576.0,
                    process.PrivateMemorySize64 / 1048576.0, GC.CollectionCount(0), GC.CollectionCount(1), GC.CollectionCount(2)));
            }
            catch (Exception error)
            {
                WriteRawLocked("Memory snapshot failed: " + error.Message);
            }
        }

        /// <summary>
        /// Core event writer, used with the lock held. It writes the category/thread header if
        /// needed, then a stamped, numbered line; extra lines of a multi-line message are indented
        /// four spaces. When asked, a condensed copy with thread and category goes into the black
        /// box.
        /// </summary>
        private static void WriteEventLocked(string category, string message, bool addToBlackBox)
        {
            if (!Enabled || Writer == null)
            {
                return;
            }

            Thread current = Thread.CurrentThread;
            string threadName = current.Name;
            if (string.IsNullOrEmpty(threadName))
            {
                threadName = "unnamed";
            }
            int threadId = current.ManagedThreadId;
            EnsureEventBlockLocked(category, threadId, threadName);

            long number = ++Sequence;
            string stamp = DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
            string[] lines = (string.Format(CultureInfo.InvariantCulture,
                "{0} #{1:000000} {2}", stamp, number, message ?? string.Empty))
                .Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int index = 0; index < lines.Length; index++)
            {
                WriteRawLocked(index == 0 ? lines[index] : "    " + lines[index]);
            }
            if (addToBlackBox)
            {
                AddBlackBoxLocked(string.Format(CultureInfo.InvariantCulture,
                    "{0} #{1:000000} [T:{2}:{3}] [{4}] {5}",
                    stamp, number, threadId, threadName,
                    string.IsNullOrEmpty(category) ? "GENERAL" : category, message ?? string.Empty));
            }
        }

        /// <summary>
        /// Writes a separator and "[category] Thread id: name" header only when category, thread id
        /// or thread name differ from the last event. Events alternating between two threads
        /// therefore get a header at every switch.
        /// </summary>
        private static void EnsureEventBlockLocked(string category, int threadId, string threadName)
        {
            string normalizedCategory = string.IsNullOrEmpty(category) ? "GENERAL" : category;
            string blockKey = normalizedCategory + "|" + threadId.ToString(CultureInfo.InvariantCulture) + "|" + threadName;
            if (string.Equals(CurrentEventBlockKey, blockKey, StringComparison.Ordinal))
            {
                return;
            }

            CurrentEventBlockKey = blockKey;
            WriteRawLocked("");
            WriteRawLocked("================================================================================");
            WriteRawLocked("[" + normalizedCategory + "]  Thread " + threadId.ToString(CultureInfo.InvariantCulture) + ": " + threadName);
            WriteRawLocked("--------------------------------------------------------------------------------");
        }

        /// <summary>
        /// Drops the oldest lines until there is room, then appends, so the queue never holds more
        /// than BlackBoxCapacity lines.
        /// </summary>
        private static void AddBlackBoxLocked(string line)
        {
            while (BlackBox.Count >= BlackBoxCapacity)
            {
                BlackBox.Dequeue();
            }
            BlackBox.Enqueue(line ?? string.Empty);
        }

        /// <summary>
        /// Lowest-level writer. Position is the number of bytes already written, because the file
        /// is created empty; crossing the soft limit adds one warning line. Write errors are
        /// swallowed so a failing log cannot break the code that called it.
        /// </summary>
        private static void WriteRawLocked(string text)
        {
            if (!Enabled || Writer == null)
            {
                return;
            }

            try
            {
                if (!SizeLimitReported && Writer.BaseStream.Position >= SoftMaximumBytes)
                {
                    SizeLimitReported = true;
                    Writer.WriteLine("*** EV DIAGNOSTIC WARNING: log exceeded 100 MB; continuing because crash context has priority. ***");
                }
                Writer.WriteLine(text ?? string.Empty);
            }
            catch
            {
                // Avoid recursive failures while trying to report the original failure.
            }
        }
    }
}
