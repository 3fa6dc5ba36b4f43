/*
 * Finds covered stretches of track and turns them into line segments that shaders and light
 * queries use to darken the scene inside tunnels. A thread-pool worker loads them from a route
 * cache file, or builds them from track-database sections and terrain tiles, then indexes them in
 * a grid of 256 m cells and publishes them through the volatile Segments and Grid fields. On each
 * render frame, Update picks up to 128 nearby segments, orders them into clusters of eight and
 * packs them into Vector4 arrays. It bumps dataVersion whenever those arrays change, so ApplyTo
 * re-sends data only to shaders that have not yet seen the current version. SegmentLight scores a
 * point from 0 (deep inside) to 1 (outside or near a portal) and drives both CameraLight and
 * LightAt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    /// <summary>
    /// EVO-specific route understanding.  Tunnels are found in TDB/tsection metadata rather
    /// than from shape names, then sampled with MSTS terrain to generate automatic portals.
    /// </summary>
    static class EvoTunnelGeometry
    {
        /// <summary>
        /// One straight piece of covered track, in world metres (tile index times 2048 plus the
        /// local offset), with its covering height and its distance to the nearest daylight portal
        /// at each end.
        /// </summary>
        sealed class Segment
        {
            /// <summary>
            /// Endpoint A and endpoint B at track height; shaders get them raised by CenterHeightM.
            /// </summary>
            public double AX, AY, AZ, BX, BY, BZ;
            /// <summary>
            /// Distance along the run from each endpoint to the nearest portal end, or
            /// NoPortalDistanceM when neither run end is a portal.
            /// </summary>
            public float PortalDistA, PortalDistB;
            /// <summary>
            /// Index in the published list, set by Numbered; sorting uses it for track order and to
            /// break ties.
            /// </summary>
            public int Order;
            /// <summary>
            /// Holds the selectStamp of the last Update pass that visited this segment, so a
            /// segment listed in several grid cells is only scored once per pass.
            /// </summary>
            public int Stamp;
            /// <summary>
            /// Clamped height of the covering surface above the tunnel centre at each end, or
            /// RadiusM where no covering terrain was measured.
            /// </summary>
            public float TopA, TopB;
        }

        /// <summary>
        /// One point sampled every TerrainStepM metres along a track vector node, together with the
        /// terrain measured over it.
        /// </summary>
        sealed class TrackSample
        {
            /// <summary>
            /// World position; Y is the track height that terrain clearance is measured from.
            /// </summary>
            public double X, Y, Z;
            /// <summary>
            /// Tile indices and position within the tile, which TerrainSampler needs to look up the
            /// ground.
            /// </summary>
            public int TileX, TileZ;
            public float LX, LZ;
            /// <summary>
            /// Shape is set when the section uses a tunnel track shape; Terrain is set when visible
            /// ground rises more than TerrainClearanceM above the track.
            /// </summary>
            public bool Shape, Terrain;
            public float Top; // ridge height above the track; -1 = no covering terrain.
            public bool HiddenHigh; // hidden terrain high; may close gaps only, never hide a jump on its own.
            public float PX, PZ; // unit normal perpendicular to the track, horizontal.
        }

        /// <summary>
        /// Reads ground heights from terrain tiles, keeping at most MaxCachedTiles loaded at a
        /// time.
        /// </summary>
        sealed class TerrainSampler
        {
            /// <summary>
            /// Build visits samples sorted by tile, so a small cache is enough to avoid loading the
            /// same tile over and over.
            /// </summary>
            const int MaxCachedTiles = 16;
            readonly string FilePath;
            readonly Dictionary<long, Tile> Cache = new Dictionary<long, Tile>();
            /// <summary>
            /// Keys in insertion order; the oldest is evicted first, and a cache hit does not move
            /// its key.
            /// </summary>
            readonly List<long> Order = new List<long>();

            public TerrainSampler(string filePath) { FilePath = filePath; }

            /// <summary>
            /// Snaps the tile to the corner used at this zoom level and returns the cached result,
            /// loading it on first use.
            /// </summary>
            Tile Load(int tileX, int tileZ, TileName.Zoom zoom)
            {
                TileName.Snap(ref tileX, ref tileZ, zoom);
                // Packs the zoom into bits 40 and up, and the tile X and Z into 20 bits each;
                // negative indices are masked into those 20 bits.
                long key = ((long)((int)zoom & 15) << 40) | (((long)tileX & 0xFFFFF) << 20) | ((long)tileZ & 0xFFFFF);
                if (Cache.TryGetValue(key, out Tile tile)) return tile;
                tile = new Tile(FilePath, tileX, tileZ, zoom, false);
                // A failed load is cached as null, so a missing tile is not retried until it is
                // evicted.
                if (!tile.Loaded) tile = null;
                Cache[key] = tile;
                Order.Add(key);
                // Evicts the first-inserted keys until the cache is back to 16 entries.
                while (Order.Count > MaxCachedTiles) { Cache.Remove(Order[0]); Order.RemoveAt(0); }
                return tile;
            }

            /// <summary>
            /// Prefers the small-zoom tile and falls back to the large one when no small tile
            /// loads.
            /// </summary>
            Tile GetTile(int tileX, int tileZ) => Load(tileX, tileZ, TileName.Zoom.Small) ?? Load(tileX, tileZ, TileName.Zoom.Large);

            /// <summary>
            /// Clamps the sample indices to the tile grid so edge samples reuse the last row or
            /// column.
            /// </summary>
            static float Elevation(Tile tile, int ux, int uz)
            {
                ux = Math.Max(0, Math.Min(tile.SampleCount - 1, ux));
                uz = Math.Max(0, Math.Min(tile.SampleCount - 1, uz));
                return tile.GetElevation(ux, uz);
            }

            static bool Hidden(Tile tile, int ux, int uz)
            {
                ux = Math.Max(0, Math.Min(tile.SampleCount - 1, ux));
                uz = Math.Max(0, Math.Min(tile.SampleCount - 1, uz));
                return tile.IsVertexHidden(ux, uz);
            }

            /// <summary>
            /// Returns false when no tile covers the point; otherwise interpolates the height on
            /// the triangle under the point and reports whether any corner of its cell is marked
            /// hidden.
            /// </summary>
            public bool TryGetElevation(int tileX, int tileZ, float x, float z, out float elevation, out bool hidden)
            {
                elevation = 0; hidden = false;
                // Moves the local position into the range -1024 to 1024 and shifts the tile index
                // to match; for example x = 1500 becomes -548 with tileX plus one.
                while (x >= 1024) { x -= 2048; tileX++; }
                while (x < -1024) { x += 2048; tileX--; }
                while (z >= 1024) { z -= 2048; tileZ++; }
                while (z < -1024) { z += 2048; tileZ--; }
                var tile = GetTile(tileX, tileZ);
                if (tile == null) return false;
                // Turns the position into metres from the loaded tile's own corner; a large-zoom
                // tile spans tile.Size tiles, so both the tile offset and its size count here.
                x += 1024 + 2048 * (tileX - tile.TileX);
                z += 1024 + 2048 * (tileZ - tile.TileZ - tile.Size);
                // Sample rows run opposite to world Z, so Z is flipped before it is divided into
                // sample units.
                z *= -1;
                x /= tile.SampleSize;
                z /= tile.SampleSize;
                // Integer part picks the grid cell; fractional part fx, fz is the position inside
                // it.
                int ux = (int)Math.Floor(x), uz = (int)Math.Floor(z);
                float fx = x - ux, fz = z - uz;
                float h00 = Elevation(tile, ux, uz), h10 = Elevation(tile, ux + 1, uz), h01 = Elevation(tile, ux, uz + 1), h11 = Elevation(tile, ux + 1, uz + 1);
                hidden = Hidden(tile, ux, uz) || Hidden(tile, ux + 1, uz) || Hidden(tile, ux, uz + 1) || Hidden(tile, ux + 1, uz + 1);
                // The split diagonal alternates in a checkerboard: cells whose indices have the
                // same parity are split on the h00 to h11 diagonal, and the others on the h10 to
                // h01 diagonal.
                if ((ux & 1) == (uz & 1))
                {
                    if (fx > fz) elevation = h00 + (h10 - h00) * fx + (h11 - h10) * fz;
                    else elevation = h00 + (h11 - h01) * fx + (h01 - h00) * fz;
                }
                else if (fx + fz < 1) elevation = h00 + (h10 - h00) * fx + (h01 - h00) * fz;
                else elevation = h11 + (h01 - h11) * (1 - fx) + (h10 - h11) * (1 - fz);
                return true;
            }
        }

        /// <summary>
        /// Size of the segment arrays sent to shaders; with ClusterSize 8, that gives at most 16
        /// cluster spheres, which is the length of segC.
        /// </summary>
        public const int MaxShaderSegments = 128;
        const int ClusterSize = 8;
        /// <summary>
        /// PortalMatchM is how close two run ends must be to count as touching; NoPortalDistanceM
        /// is the portal distance used for ends that are not portals.
        /// </summary>
        const float MaxCurveSagittaM = 0.5f, PortalMatchM = 3, NoPortalDistanceM = 10000;
        /// <summary>
        /// Shader and light parameters in metres: tunnel centre height above the rails, tube
        /// radius, fade band past the radius, the distance over which portal daylight fades, and
        /// the camera selection radius.
        /// </summary>
        public static float CenterHeightM = 3, RadiusM = 6.5f, RadialFadeM = 4, PortalLightM = 24, SelectRadiusM = 3000;
        /// <summary>
        /// Reused every frame to hold distance-keyed candidates, so selection does not allocate.
        /// </summary>
        static readonly List<KeyValuePair<double, Segment>> SelectionBuffer = new List<KeyValuePair<double, Segment>>(128);
        /// <summary>
        /// Snapshot of the cheapest ordering found by OptimizeClusterGrouping, sized for a full
        /// selection.
        /// </summary>
        static readonly KeyValuePair<double, Segment>[] BestClusterOrder = new KeyValuePair<double, Segment>[MaxShaderSegments];
        static readonly Comparison<KeyValuePair<double, Segment>> CompareClusterX = (KeyValuePair<double, Segment> a, KeyValuePair<double, Segment> b) => CompareClusterAxis(a.Value, b.Value, 0);
        static readonly Comparison<KeyValuePair<double, Segment>> CompareClusterY = (KeyValuePair<double, Segment> a, KeyValuePair<double, Segment> b) => CompareClusterAxis(a.Value, b.Value, 1);
        static readonly Comparison<KeyValuePair<double, Segment>> CompareClusterZ = (KeyValuePair<double, Segment> a, KeyValuePair<double, Segment> b) => CompareClusterAxis(a.Value, b.Value, 2);
        /// <summary>
        /// Shader upload data: endpoints A and B with portal distances, per-segment tops and
        /// squared bound radius, and one bounding sphere per cluster of eight.
        /// </summary>
        static Vector4[] segA = new Vector4[MaxShaderSegments], segB = new Vector4[MaxShaderSegments], segH = new Vector4[MaxShaderSegments], segC = new Vector4[16];
        /// <summary>
        /// lastTileX starts at int.MinValue so the first frame after a reset always reselects;
        /// dataVersion counts changes to the uploaded data.
        /// </summary>
        static int segCount, lastTileX = int.MinValue, lastTileZ = int.MinValue, dataVersion = 1;
        /// <summary>
        /// Version each shader object last received; a shader missing from the map gets the data on
        /// its next ApplyTo.
        /// </summary>
        static readonly Dictionary<object, int> appliedVersion = new Dictionary<object, int>();
        /// <summary>
        /// Light factor at the camera from the last selection pass: lowest SegmentLight over all
        /// segments within SelectRadiusM, and 1 when there are none.
        /// </summary>
        public static float CameraLight { get; private set; } = 1;

        static readonly Comparison<KeyValuePair<double, Segment>>[] ClusterAxisComparers = {
            CompareClusterX, CompareClusterY, CompareClusterZ,
        };

        /// <summary>
        /// Compares segment midpoints along one axis using the sum of the endpoints, which is twice
        /// the midpoint and sorts the same way; ties fall back to track order so the sort is
        /// deterministic.
        /// </summary>
        static int CompareClusterAxis(Segment a, Segment b, int axis)
        {
            int delta = axis == 0 ? (a.AX + a.BX).CompareTo(b.AX + b.BX) : axis == 1 ? (a.AY + a.BY).CompareTo(b.AY + b.BY) : (a.AZ + a.BZ).CompareTo(b.AZ + b.BZ);
            return delta == 0 ? a.Order.CompareTo(b.Order) : delta;
        }

        // Select 128 in distance order, then choose the cheaper of two groupings for uploading:
        // contiguous track order or an axis-sorted order of the same selected set.
        static double ClusterCost(List<KeyValuePair<double, Segment>> selected)
        {
            double total = 0;
            // Scores consecutive groups of ClusterSize entries exactly as Update later builds
            // cluster spheres; each group adds its squared bounding radius, so loose groups cost
            // more.
            for (int i = 0; i < selected.Count; i += ClusterSize)
            {
                int end = Math.Min(i + ClusterSize, selected.Count);
                double cx = 0, cy = 0, cz = 0;
                for (int j = i; j < end; j++)
                {
                    Segment s = selected[j].Value;
                    cx += (s.AX + s.BX) / 2;
                    cy += (s.AY + s.BY) / 2 + CenterHeightM;
                    cz += (s.AZ + s.BZ) / 2;
                }
                double inv = 1.0 / (end - i); cx *= inv; cy *= inv; cz *= inv;
                double radius = 0;
                for (int j = i; j < end; j++)
                {
                    Segment s = selected[j].Value;
                    double dx = (s.AX + s.BX) / 2 - cx, dy = (s.AY + s.BY) / 2 + CenterHeightM - cy, dz = (s.AZ + s.BZ) / 2 - cz;
                    double ex = s.BX - s.AX, ey = s.BY - s.AY, ez = s.BZ - s.AZ;
                    // Half the segment length plus the larger of the tube radius and the top
                    // height, the fade band and 0.5 m of slack: the reach of the shader effect
                    // around the segment midpoint.
                    double extent = Math.Sqrt(ex * ex + ey * ey + ez * ez) / 2 + Math.Max(RadiusM, Math.Max(s.TopA, s.TopB)) + RadialFadeM + 0.5;
                    radius = Math.Max(radius, Math.Sqrt(dx * dx + dy * dy + dz * dz) + extent);
                }
                total += radius * radius;
            }
            return total;
        }

        /// <summary>
        /// Reorders the selected segments in place to whichever of four orderings gives the lowest
        /// ClusterCost: the incoming track order, or a sort along X, Y or Z.
        /// </summary>
        static void OptimizeClusterGrouping(List<KeyValuePair<double, Segment>> selected)
        {
            // Eight or fewer segments form one cluster whatever the order, so there is nothing to
            // gain.
            if (selected.Count <= ClusterSize) return;
            double bestCost = ClusterCost(selected);
            selected.CopyTo(BestClusterOrder);
            for (int a = 0; a < ClusterAxisComparers.Length; a++)
            {
                selected.Sort(ClusterAxisComparers[a]);
                double cost = ClusterCost(selected);
                // An axis sort must beat the best cost so far by more than 2% to be kept, so
                // near-ties leave the earlier order in place.
                if (cost < bestCost * 0.98)
                {
                    bestCost = cost;
                    selected.CopyTo(BestClusterOrder);
                }
            }
            // The list ends up in Z-sorted order after the loop, so the best snapshot is copied
            // back over it.
            for (int i = 0; i < selected.Count; i++) selected[i] = BestClusterOrder[i];
        }

        // Each shader instance is updated only when the uploaded data changed since its last apply.
        static bool NeedsApply(object shader)
        {
            // Returns false when this shader already has the current version; otherwise records
            // it, so the caller's upload happens once per version per shader.
            if (appliedVersion.TryGetValue(shader, out int version) && version == dataVersion) return false;
            appliedVersion[shader] = dataVersion; return true;
        }

        /// <summary>
        /// Radius, radial fade, portal light distance and top fade, sent along with the segment
        /// arrays; Update bumps dataVersion when any of these changes.
        /// </summary>
        static Vector4 shaderParams;

        /// <summary>
        /// Each overload uploads the shared arrays only when NeedsApply reports the shader is
        /// behind; the three overloads differ only in the shader type.
        /// </summary>
        public static void ApplyTo(SceneryShader shader) { if (NeedsApply(shader)) shader.SetTunnelGeometry(segA, segB, segH, segC, segCount, shaderParams); }
        public static void ApplyTo(PrecipitationShader shader) { if (NeedsApply(shader)) shader.SetTunnelGeometry(segA, segB, segH, segC, segCount, shaderParams); }
        public static void ApplyTo(ParticleEmitterShader shader) { if (NeedsApply(shader)) shader.SetTunnelGeometry(segA, segB, segH, segC, segCount, shaderParams); }

        /// <summary>
        /// Runs every frame: starts the background build on first use or when the simulator
        /// changes, then reselects and repacks the upload arrays when the camera has moved or
        /// turned enough.
        /// </summary>
        [CallOnThread("Render")]
        public static void Update(Viewer viewer)
        {
            // A new simulator throws away all segments, the grid and per-shader versions;
            // BuildAttempted stays true afterwards, so a failed build is not retried for the same
            // simulator.
            if (!BuildAttempted || BuiltFor != viewer.Simulator)
            {
                BuildAttempted = true; BuiltFor = viewer.Simulator; Segments = null; Grid = null; selectedFrom = null; lastTileX = int.MinValue;
                segCount = 0; appliedVersion.Clear(); dataVersion++;
                Simulator simulator = viewer.Simulator;
                // Any build exception publishes an empty list, so later frames take the no-tunnel
                // path instead of waiting forever.
                System.Threading.ThreadPool.QueueUserWorkItem(_ => { try { BuildOrLoad(simulator); } catch (Exception) { Segments = new List<Segment>(); } });
            }
            var newParams = new Vector4(RadiusM, RadialFadeM, PortalLightM, TopFadeM);
            // Tuning values are public and can change at run time; a change alone is enough to
            // force re-upload.
            if (newParams != shaderParams) { shaderParams = newParams; dataVersion++; }
            var segments = Segments;
            // With no segments the upload count drops to zero, bumping the version only if shaders
            // still hold segments, and the camera counts as in open air.
            if (segments == null || segments.Count == 0) { if (segCount != 0) dataVersion++; segCount = 0; CameraLight = 1; cameraInTunnel = false; return; }
            var camera = viewer.Camera;
            Vector3 loc = camera.CameraWorldLocation.Location;
            Matrix viewMatrix = Matrix.Invert(camera.XnaView);
            Vector3 forward = viewMatrix.Forward;
            // Flips Z so the look direction is in the same space as the segment coordinates, which
            // have the opposite Z sign to the XNA positions built below.
            Vector3 forwardXna = new Vector3(forward.X, forward.Y, -forward.Z);
            if (forwardXna.LengthSquared() > 1e-6f) forwardXna.Normalize();
            // The 128 closest are rarely affected by a small move/turn; reselect only after movement
            // or look-direction change outside the steady-state slack.
            if (camera.TileX == lastTileX && camera.TileZ == lastTileZ && Vector3.DistanceSquared(loc, lastCameraPos) < 25 && Vector3.Dot(forwardXna, lastCameraForward) > ReselectForwardDot && selectedFrom == segments) return;
            selectedFrom = segments; lastTileX = camera.TileX; lastTileZ = camera.TileZ; lastCameraPos = loc; lastCameraForward = forwardXna;
            // Segments whose both ends lie more than this far behind the camera (radius plus fade
            // plus 10 m, 20.5 m by default) are not uploaded.
            double cutoff = RadiusM + RadialFadeM + 10;
            // Camera position in world metres, using the same tile-times-2048 layout as the
            // segments.
            double px = camera.TileX * 2048.0 + loc.X, py = loc.Y, pz = camera.TileZ * 2048.0 + loc.Z;
            var candidates = SelectionBuffer;
            candidates.Clear();
            double cutoffSq = (double)SelectRadiusM * SelectRadiusM;
            double camLight = 1;
            var gridRef = Grid; int stamp = ++selectStamp;
            // Scans every grid cell within SelectRadiusM; with 3000 m and 256 m cells that is 12
            // cells each way, a 25 by 25 block.
            int span = (int)Math.Ceiling(SelectRadiusM / GridCellM), cellX = (int)Math.Floor(px / GridCellM), cellZ = (int)Math.Floor(pz / GridCellM);
            for (int gx = cellX - span; gx <= cellX + span; gx++) for (int gz = cellZ - span; gz <= cellZ + span; gz++)
            {
                if (gridRef == null || !gridRef.TryGetValue(CellKey(gx, gz), out var cell)) continue;
                foreach (var s in cell)
                {
                    // The stamp check prevents a segment listed in several cells from being added
                    // twice.
                    if (s.Stamp == stamp) continue; s.Stamp = stamp;
                    // The camera is lowered by CenterHeightM because segments are stored at rail
                    // height and the tunnel axis lies that far above them.
                    double distSq = DistanceSquaredToSegment(s, px, py - CenterHeightM, pz, out double _);
                    if (distSq > cutoffSq) continue;
                    // Segments entirely behind the camera beyond the radius+fade band are not uploaded.
                    double forwardA = (s.AX - px) * forwardXna.X + (s.AY + CenterHeightM - py) * forwardXna.Y + (s.AZ - pz) * forwardXna.Z;
                    double forwardB = (s.BX - px) * forwardXna.X + (s.BY + CenterHeightM - py) * forwardXna.Y + (s.BZ - pz) * forwardXna.Z;
                    if (forwardA > -cutoff || forwardB > -cutoff) candidates.Add(new KeyValuePair<double, Segment>(distSq, s));
                    // Camera light uses every segment in range, including those behind the camera
                    // that were left out of the upload.
                    camLight = Math.Min(camLight, SegmentLight(s, px, py - CenterHeightM, pz));
                }
            }
            CameraLight = (float)camLight;
            // Hysteresis: the camera enters the tunnel below 0.4 light and leaves above 0.6, so
            // values in between keep the previous state.
            if (cameraInTunnel) { if (camLight > CameraInTunnelLeaveLight) cameraInTunnel = false; }
            else if (camLight < CameraInTunnelEnterLight) cameraInTunnel = true;
            // Keeps the 128 nearest, then restores track order so that consecutive entries are
            // likely to be close for clustering.
            candidates.Sort((x, y) => x.Key.CompareTo(y.Key));
            int count = Math.Min(candidates.Count, MaxShaderSegments);
            if (count < candidates.Count) candidates.RemoveRange(count, candidates.Count - count);
            candidates.Sort((x, y) => x.Value.Order.CompareTo(y.Value.Order));
            OptimizeClusterGrouping(candidates);
            var a = segA; var b = segB; var h = segH;
            double ox = camera.TileX * 2048.0, oz = camera.TileZ * 2048.0;
            for (int i = 0; i < count; i++)
            {
                Segment s = candidates[i].Value;
                // Positions are sent relative to the camera tile with Z negated into XNA space; W
                // holds the portal distance at that end.
                a[i] = new Vector4((float)(s.AX - ox), (float)s.AY + CenterHeightM, -(float)(s.AZ - oz), s.PortalDistA);
                b[i] = new Vector4((float)(s.BX - ox), (float)s.BY + CenterHeightM, -(float)(s.BZ - oz), s.PortalDistB);
                double dx = s.BX - s.AX, dy = s.BY - s.AY, dz = s.BZ - s.AZ;
                double extent = Math.Sqrt(dx * dx + dy * dy + dz * dz) / 2 + Math.Max(RadiusM, Math.Max(s.TopA, s.TopB)) + RadialFadeM + 0.5;
                // W is the squared reach of the segment, the same extent ClusterCost uses, so the
                // cluster radius below covers every member's reach.
                h[i] = new Vector4(s.TopA, s.TopB, 0, (float)(extent * extent));
            }
            var cluster = segC;
            // One sphere per group of eight uploaded segments: the mean of the midpoints, with
            // radius equal to the largest midpoint distance plus that member's reach; W is stored
            // squared.
            for (int c = 0; c * ClusterSize < count; c++)
            {
                int start = c * ClusterSize, end = Math.Min(count, start + ClusterSize);
                Vector3 center = Vector3.Zero;
                for (int i = start; i < end; i++) center += (new Vector3(a[i].X, a[i].Y, a[i].Z) + new Vector3(b[i].X, b[i].Y, b[i].Z)) * 0.5f;
                center /= end - start;
                float radius = 0;
                for (int i = start; i < end; i++)
                {
                    Vector3 mid = (new Vector3(a[i].X, a[i].Y, a[i].Z) + new Vector3(b[i].X, b[i].Y, b[i].Z)) * 0.5f;
                    radius = Math.Max(radius, Vector3.Distance(center, mid) + (float)Math.Sqrt(h[i].W));
                }
                cluster[c] = new Vector4(center, radius * radius);
            }
            // Bumping the version makes the next ApplyTo on each shader re-send the new arrays.
            segA = a; segB = b; segH = h; segC = cluster; segCount = count; dataVersion++;
        }

        /// <summary>
        /// Returns -1 when no tunnel data is loaded, 1 outside every tunnel, and otherwise the
        /// lowest SegmentLight of the segments near the point.
        /// </summary>
        public static float LightAt(WorldLocation location)
        {
            var segments = Segments;
            if (segments == null || segments.Count == 0) return -1;
            double px = location.TileX * 2048.0 + location.Location.X, py = location.Location.Y, pz = location.TileZ * 2048.0 + location.Location.Z;
            double cutoff = RadiusM + RadialFadeM;
            double result = 1;
            var g = Grid;
            // Looking up only the point's own cell is enough, because Numbered adds each segment
            // to every cell its bounds touch after padding by radius plus fade plus 1 m.
            if (g == null || !g.TryGetValue(CellKey((int)Math.Floor(px / GridCellM), (int)Math.Floor(pz / GridCellM)), out var cell)) return 1f;
            foreach (var s in cell)
            {
                // Quick box test: skips segments whose horizontal bounds, widened by radius plus
                // fade, do not contain the point.
                if (px < Math.Min(s.AX, s.BX) - cutoff || px > Math.Max(s.AX, s.BX) + cutoff || pz < Math.Min(s.AZ, s.BZ) - cutoff || pz > Math.Max(s.AZ, s.BZ) + cutoff) continue;
                result = Math.Min(result, SegmentLight(s, px, py - CenterHeightM, pz));
            }
            return (float)result;
        }

        /// <summary>
        /// Scores a point measured from the tunnel axis: 1 at or beyond the outer edge of the fade
        /// band, near 0 deep inside, raised again near a portal.
        /// </summary>
        static double SegmentLight(Segment s, double px, double py, double pz)
        {
            double dx = s.BX - s.AX, dy = s.BY - s.AY, dz = s.BZ - s.AZ;
            double lengthSq = dx * dx + dy * dy + dz * dz;
            double t = lengthSq > 0.000001 ? ((px - s.AX) * dx + (py - s.AY) * dy + (pz - s.AZ) * dz) / lengthSq : 0;
            t = Math.Max(0, Math.Min(1, t));
            double ox = px - (s.AX + dx * t), oy = py - (s.AY + dy * t), oz = pz - (s.AZ + dz * t);
            double horizontalDist = Math.Sqrt(ox * ox + oz * oz);
            double terrainTop = s.TopA + (s.TopB - s.TopA) * t;
            // Distance past the tube in fade-band units, either sideways or below the axis; for
            // example 8.5 m sideways with the defaults gives (8.5 - 6.5) / 4 = 0.5.
            double lateral = Math.Max(horizontalDist - RadiusM, -oy - RadiusM) / RadialFadeM;
            // Height above the interpolated covering top, in TopFadeM units, so a point above the
            // ground over the tunnel counts as outside.
            double top = (oy - terrainTop) / TopFadeM;
            double inside = Math.Max(top, lateral);
            // A point that is one full fade band outside on either measure gets full light.
            if (inside >= 1) return 1;
            // Portal distance at the projected point: the end value plus the distance travelled
            // from that end along the segment, taking the smaller of the two ends.
            double portalDist = Math.Min(s.PortalDistA + t * Math.Sqrt(lengthSq), s.PortalDistB + (1 - t) * Math.Sqrt(lengthSq));
            double tunnelFade = Math.Max(0, Math.Min(1, inside));
            // Smoothstep of the clamped outside value; for example 0.5 stays 0.5 and 0.25 becomes
            // 0.15625.
            tunnelFade = tunnelFade * tunnelFade * (3 - 2 * tunnelFade);
            double portalFade = PortalFade(portalDist);
            return Math.Max(tunnelFade, portalFade);
        }

        /// <summary>
        /// 1 at a portal, falling to 0 at PortalLightM, squared; with 24 m, a point 12 m inside
        /// gets (1 - 0.5) squared = 0.25. The 0.01 floor keeps a zero setting from dividing by
        /// zero.
        /// </summary>
        static double PortalFade(double portalDist)
        {
            double fadeFromPortal = 1 - Math.Max(0, Math.Min(1, portalDist / Math.Max(PortalLightM, 0.01)));
            return fadeFromPortal * fadeFromPortal;
        }

        static double SmoothStep(double edge0, double edge1, double x)
        {
            double t = Math.Max(0, Math.Min(1, (x - edge0) / Math.Max(edge1 - edge0, 0.001)));
            return t * t * (3 - 2 * t);
        }

        /// <summary>
        /// Projects the point onto the segment, clamped to its ends, and returns the squared 3D
        /// distance along with the projection parameter; zero-length segments use endpoint A.
        /// </summary>
        static double DistanceSquaredToSegment(Segment s, double px, double py, double pz, out double t)
        {
            double dx = s.BX - s.AX, dy = s.BY - s.AY, dz = s.BZ - s.AZ;
            double lengthSq = dx * dx + dy * dy + dz * dz;
            t = lengthSq > 0.000001 ? ((px - s.AX) * dx + (py - s.AY) * dy + (pz - s.AZ) * dz) / lengthSq : 0;
            t = Math.Max(0, Math.Min(1, t));
            double ox = px - (s.AX + dx * t), oy = py - (s.AY + dy * t), oz = pz - (s.AZ + dz * t);
            return ox * ox + oy * oy + oz * oz;
        }

        /// <summary>
        /// Part of the cache key, so changing it makes existing cache files miss and forces a
        /// rebuild.
        /// </summary>
        const int CacheVersion = 9;
        /// <summary>
        /// Sideways distances at which ground is also sampled on both sides of the track to find
        /// the lowest covering ridge.
        /// </summary>
        static readonly float[] TopSideOffsetsM = { 4.5f, 8.5f };
        /// <summary>
        /// Sampling step along the track, minimum length for a run with only terrain cover, clamp
        /// range for the stored top, and an extra margin kept below the terrain.
        /// </summary>
        const float TerrainStepM = 4, MinTerrainRunM = 16, MaxTopM = 20, MinTopM = 0.5f, TopBelowTerrainM = 0.3f;
        /// <summary>
        /// Longest stretch of unclassified samples (about 8 m at the 4 m step) that is filled in
        /// between covered samples.
        /// </summary>
        const int MaxGapSamples = 2;
        /// <summary>
        /// TerrainClearanceM is how far ground must rise above the rails to count as cover; it is
        /// part of the cache key because it changes the build output.
        /// </summary>
        public static float TerrainClearanceM = 5, TopFadeM = 1.5f;
        /// <summary>
        /// TopToleranceM bounds the top-height error in Simplify and is subtracted from stored
        /// tops; GridCellM is the grid cell size in metres.
        /// </summary>
        const double TopToleranceM = 0.5, GridCellM = 256;
        /// <summary>
        /// Half-width of the window, in samples, over which tops are reduced to their minimum: five
        /// samples, about 20 m.
        /// </summary>
        const int TopWindowSamples = 2;
        /// <summary>
        /// Written by the worker thread and read by the render thread; Grid is always published
        /// before Segments.
        /// </summary>
        static volatile List<Segment> Segments;
        static volatile Dictionary<long, List<Segment>> Grid;
        static int selectStamp;
        /// <summary>
        /// BuiltFor identifies the simulator the current data belongs to; the worker publishes only
        /// if it still matches.
        /// </summary>
        static bool BuildAttempted;
        static Simulator BuiltFor;
        static List<Segment> selectedFrom;
        static Vector3 lastCameraPos, lastCameraForward;
        /// <summary>
        /// Cosine of the largest look-direction change allowed before reselection.
        /// </summary>
        const float ReselectForwardDot = 0.9975f;
        // Hysteretic camera occlusion state.
        static volatile bool cameraInTunnel;
        const float CameraInTunnelEnterLight = 0.4f, CameraInTunnelLeaveLight = 0.6f;
        public static bool CameraInTunnel => cameraInTunnel;

        /// <summary>
        /// Runs on a thread-pool thread: uses the cache when its key matches, otherwise builds and
        /// then tries to save; any cache error just falls through to building.
        /// </summary>
        static void BuildOrLoad(Simulator simulator)
        {
            string cachePath = null, key = null;
            try
            {
                cachePath = Path.Combine(simulator.RoutePath, "TunnelCache.dat");
                key = CacheKey(simulator);
                var loaded = LoadCache(cachePath, key);
                // Results for a simulator replaced while loading are dropped.
                if (loaded != null) { if (BuiltFor == simulator) Segments = Numbered(loaded); return; }
            }
            catch (Exception) { }
            // Building is also reached when reading the cache throws, for example on a truncated
            // file.
            var segments = Build(simulator);
            if (BuiltFor == simulator) Segments = Numbered(segments);
            // Saving happens after the data is published, and a failed save only means the next
            // start rebuilds.
            if (cachePath != null && key != null) { try { SaveCache(cachePath, key, segments); } catch (Exception) { } }
        }

        /// <summary>
        /// gx fills the high 32 bits and gz the low 32 bits as unsigned, so each pair of cell
        /// indices maps to its own key, negatives included.
        /// </summary>
        static long CellKey(int gx, int gz) => ((long)gx << 32) ^ (uint)gz;

        /// <summary>
        /// Assigns each segment its list index as Order and fills a new grid, then publishes the
        /// grid; the caller publishes the list right after.
        /// </summary>
        static List<Segment> Numbered(List<Segment> list)
        {
            var g = new Dictionary<long, List<Segment>>();
            // A segment goes into every cell its horizontal bounds overlap after padding by 11.5 m
            // with defaults; for example X from 100 to 130 spans 88.5 to 141.5, which is only cell
            // 0.
            double pad = RadiusM + RadialFadeM + 1;
            for (int i = 0; i < list.Count; i++)
            {
                var s = list[i]; s.Order = i;
                int gx0 = (int)Math.Floor((Math.Min(s.AX, s.BX) - pad) / GridCellM), gx1 = (int)Math.Floor((Math.Max(s.AX, s.BX) + pad) / GridCellM);
                int gz0 = (int)Math.Floor((Math.Min(s.AZ, s.BZ) - pad) / GridCellM), gz1 = (int)Math.Floor((Math.Max(s.AZ, s.BZ) + pad) / GridCellM);
                for (int gx = gx0; gx <= gx1; gx++) for (int gz = gz0; gz <= gz1; gz++)
                { var k = CellKey(gx, gz); if (!g.TryGetValue(k, out var l)) l = g[k] = new List<Segment>(); l.Add(s); }
            }
            // The grid is replaced whole rather than changed in place, so readers holding the old
            // reference see a consistent grid.
            Grid = g; return list;
        }

        /// <summary>
        /// Builds a string that changes when any build input changes: the format version, the
        /// clearance, the name, size and write time of the track database and section files, and
        /// the count, total size and latest write time of the files in TILES.
        /// </summary>
        static string CacheKey(Simulator simulator)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("v").Append(CacheVersion).Append("|clear").Append(TerrainClearanceM.ToString(CultureInfo.InvariantCulture));
            // A missing file adds only its name, so creating it later changes the key.
            Action<string> add = p => { var i = new FileInfo(p); sb.Append('|').Append(Path.GetFileName(p)); if (i.Exists) sb.Append(':').Append(i.Length).Append(':').Append(i.LastWriteTimeUtc.Ticks); };
            add(simulator.RoutePath + "\\" + simulator.TRK.Tr_RouteFile.FileName + ".tdb");
            add(simulator.RoutePath + "\\tsection.dat");
            // Uses the route's own OpenRails TSECTION.DAT when it exists, and the global track
            // sections path otherwise.
            add(File.Exists(Path.Combine(simulator.RoutePath, "OpenRails", "TSECTION.DAT")) ? Path.Combine(simulator.RoutePath, "OpenRails", "TSECTION.DAT") : RouteGlobal.GetTrackSectionsPath(simulator.RoutePath));
            string tilesPath = simulator.RoutePath + "\\TILES";
            long n = 0, ticks = 0, totalSize = 0;
            // Tile files are summarised as a whole, so adding, removing or rewriting any tile
            // invalidates the cache.
            if (Directory.Exists(tilesPath)) foreach (var f in new DirectoryInfo(tilesPath).GetFiles()) { n++; totalSize += f.Length; ticks = Math.Max(ticks, f.LastWriteTimeUtc.Ticks); }
            sb.Append("|tiles:").Append(n).Append(':').Append(totalSize).Append(':').Append(ticks);
            return sb.ToString();
        }

        /// <summary>
        /// Returns null when the file is missing, the header or key does not match, or the count is
        /// outside 0 to 200000; the caller then rebuilds.
        /// </summary>
        static List<Segment> LoadCache(string path, string key)
        {
            if (!File.Exists(path)) return null;
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                if (r.ReadString() != "NORVELIN-TUNNELS" || r.ReadString() != key) return null;
                int n = r.ReadInt32(); if (n < 0 || n > 200000) return null;
                var list = new List<Segment>(n);
                // Fields are read in the order SaveCache writes them; Order and Stamp are not
                // stored, and Numbered sets Order after loading.
                for (int i = 0; i < n; i++) list.Add(new Segment { AX = r.ReadDouble(), AY = r.ReadDouble(), AZ = r.ReadDouble(), BX = r.ReadDouble(), BY = r.ReadDouble(), BZ = r.ReadDouble(), PortalDistA = r.ReadSingle(), PortalDistB = r.ReadSingle(), TopA = r.ReadSingle(), TopB = r.ReadSingle() });
                return list;
            }
        }

        /// <summary>
        /// Writes to a .tmp file first and only then replaces the real file, so a write that fails
        /// leaves the previous cache file in place.
        /// </summary>
        static void SaveCache(string path, string key, List<Segment> segments)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var tmp = path + ".tmp";
            using (var w = new BinaryWriter(File.Create(tmp)))
            {
                w.Write("NORVELIN-TUNNELS"); w.Write(key); w.Write(segments.Count);
                foreach (var s in segments) { w.Write(s.AX); w.Write(s.AY); w.Write(s.AZ); w.Write(s.BX); w.Write(s.BY); w.Write(s.BZ); w.Write(s.PortalDistA); w.Write(s.PortalDistB); w.Write(s.TopA); w.Write(s.TopB); }
            }
            // File.Move does not overwrite, so the old file is deleted first.
            if (File.Exists(path)) File.Delete(path);
            File.Move(tmp, path);
        }

        /// <summary>
        /// Pipeline: sample every track vector node every 4 m, measure terrain over each sample,
        /// smooth the tops, cut covered spans into runs, simplify them, then emit segments with
        /// portal distances.
        /// </summary>
        static List<Segment> Build(Simulator simulator)
        {
            var tsec = simulator.TSectionDat;
            var nodes = simulator.TDB.TrackDB.TrackNodes;
            var runs = new List<List<TrackSample>>();
            var allSamples = new List<TrackSample>();
            foreach (var n in nodes)
            {
                // Only vector nodes with sections carry track geometry; junction and end nodes are
                // skipped.
                if (n == null || n.TrVectorNode == null || n.TrVectorNode.TrVectorSections == null || n.TrVectorNode.TrVectorSections.Length == 0) continue;
                var vectors = n.TrVectorNode.TrVectorSections;
                Traveller t;
                // A node the traveller cannot start on is skipped.
                try { t = new Traveller(tsec, nodes, n); } catch { continue; }
                List<TrackSample> run = null;
                int guard2 = 0;
                while (guard2++ < 100000)
                {
                    int i = t.TrackVectorSectionIndex;
                    if (i < 0 || i >= vectors.Length) break;
                    var v = vectors[i];
                    var section = tsec.TrackSections.Get(v.SectionIndex);
                    // A section missing from the section file ends the current run, so no segment
                    // bridges the gap.
                    if (section == null) { if (run != null) { runs.Add(run); run = null; } }
                    else
                    {
                        bool shape = IsTunnelShape(tsec, v.ShapeIndex);
                        // A new run starts with a sample at the traveller's current position, the
                        // start of this section.
                        if (run == null) { run = new List<TrackSample>(); var s = Sample(t); run.Add(s); allSamples.Add(s); }
                        // The sample at the section start also takes the tunnel flag, so a tunnel
                        // section covers the point it starts from.
                        if (shape) run[run.Count - 1].Shape = true;
                        // Section length is arc length for curves (angle converted to radians,
                        // times radius) and the straight length otherwise; 0 when neither is
                        // given.
                        float length = section.SectionCurve != null ? MathHelper.ToRadians(Math.Abs(section.SectionCurve.Angle)) * section.SectionCurve.Radius : (section.SectionSize != null ? section.SectionSize.Length : 0);
                        float sampleDistance = 0; int guard = 0;
                        while (sampleDistance < length - 0.01f && guard++ < 100000)
                        {
                            float stepDistance = Math.Min(TerrainStepM, length - sampleDistance);
                            // MoveInSection returns the part of the step it could not travel; a
                            // step that makes no progress ends this section.
                            float remainingDistance = t.MoveInSection(stepDistance);
                            float actualDistance = stepDistance - remainingDistance;
                            if (actualDistance <= 0.001f) break;
                            sampleDistance += actualDistance;
                            var s = Sample(t);
                            s.Shape = shape;
                            run.Add(s);
                            allSamples.Add(s);
                        }
                    }
                    if (!t.NextVectorSection()) break;
                }
                if (run != null) runs.Add(run);
            }
            // Sideways direction at each sample from the chord between its neighbours, (-dz, dx)
            // normalised; run ends use their single neighbour, and a sample with no length keeps
            // zero.
            foreach (var run in runs) for (int i = 0; i < run.Count; i++)
            {
                var prev = run[Math.Max(0, i - 1)]; var next = run[Math.Min(run.Count - 1, i + 1)];
                double dx = next.X - prev.X, dz = next.Z - prev.Z, length = Math.Sqrt(dx * dx + dz * dz);
                if (length > 1e-6) { run[i].PX = (float)(-dz / length); run[i].PZ = (float)(dx / length); }
            }
            int visibleSamples = 0;
            var terrain = new TerrainSampler(simulator.RoutePath + "\\TILES\\");
            // Visits samples tile by tile so the 16-tile sampler cache is hit most of the time.
            foreach (var s in allSamples.OrderBy(s => s.TileX).ThenBy(s => s.TileZ))
            {
                s.Top = -1;
                if (terrain.TryGetElevation(s.TileX, s.TileZ, s.LX, s.LZ, out float g, out bool hidden))
                {
                    // Clearance is ground height minus rail height at the sample.
                    float clearance = (float)(g - s.Y);
                    // Ground at hidden vertices never sets Terrain; it only marks HiddenHigh for
                    // the gap-closing passes below.
                    if (hidden) { s.HiddenHigh = clearance > TerrainClearanceM; }
                    else if (clearance > TerrainClearanceM) { s.Terrain = true; visibleSamples++; }
                    float camberTop = clearance; // minimum over side samples: the ridge the ends hide behind
                    foreach (float offsetM in TopSideOffsetsM) foreach (int side in new[] { -1, 1 })
                            if (terrain.TryGetElevation(s.TileX, s.TileZ, s.LX + s.PX * side * offsetM, s.LZ + s.PZ * side * offsetM, out float gs, out bool sh))
                            {
                                float sideClearance = (float)(gs - s.Y);
                                if (sideClearance > TerrainClearanceM) camberTop = Math.Min(camberTop, sideClearance);
                            }
                    // No ridge above the clearance means no top is invented from nearby surface.
                    s.Top = clearance > TerrainClearanceM ? camberTop : -1;
                }
            }
            terrain = null;
            foreach (var run in runs)
            {
                var smoothed = new float[run.Count];
                for (int i = 0; i < run.Count; i++)
                {
                    float t = run[i].Top;                                       // a camber cannot exceed its own sides
                    // Only measured tops take part; samples without cover stay at -1.
                    if (t >= 0) for (int j = Math.Max(0, i - TopWindowSamples); j <= Math.Min(run.Count - 1, i + TopWindowSamples); j++)
                            if (run[j].Top >= 0) t = Math.Min(t, run[j].Top);
                    smoothed[i] = t;
                }
                for (int i = 0; i < run.Count; i++) run[i].Top = smoothed[i];
            }
            var rawRuns = new List<List<double[]>>();
            int rawShapeRuns = 0, terrainOnlyRuns = 0;
            foreach (var run in runs)
            {
                int n = run.Count;
                var effectiveTerrain = new bool[n];
                for (int i = 0; i < n; i++) effectiveTerrain[i] = run[i].Terrain;
                // A high sample may close a short inner-corner coverage gap, but cannot prolong a mesh jump.
                for (int i = 1; i < n; i++) if (!effectiveTerrain[i] && effectiveTerrain[i - 1] && run[i].HiddenHigh) effectiveTerrain[i] = true;
                // The same extension runs backwards, so a high stretch just before cover is also
                // closed.
                for (int i = n - 2; i >= 0; i--) if (!effectiveTerrain[i] && effectiveTerrain[i + 1] && run[i].HiddenHigh) effectiveTerrain[i] = true;
                var emitted = new bool[n];
                // A sample counts when it has a tunnel shape or effective terrain cover.
                for (int i = 0; i < n; i++) emitted[i] = run[i].Shape || effectiveTerrain[i];
                // A short unclassified gap between accepted samples is local interpolation/sampling noise; keep the run continuous.
                for (int i = 0; i < n; i++) if (!emitted[i])
                    { int j = i; while (j < n && !emitted[j]) j++; if (i > 0 && j < n && j - i <= MaxGapSamples) for (int k = i; k < j; k++) emitted[k] = true; i = j - 1; }
                int start = -1;
                // Walks one step past the end so a span reaching the last sample is also closed.
                for (int i = 0; i <= n; i++)
                {
                    bool visible = i < n && emitted[i];
                    if (visible && start < 0) start = i;
                    if (!visible && start >= 0)
                    {
                        int end = i;
                        int first = -1, last = -1;
                        for (int k = start; k < end; k++) if (effectiveTerrain[k]) { if (first < 0) first = k; last = k; }
                        // When the span has terrain cover, it is trimmed to the first and last
                        // covered samples, so shape-only samples at its edges do not stretch it.
                        if (first >= 0) { start = first; end = last + 1; }
                        var raw = new List<double[]>(); bool hasShape = false; double runLength = 0;
                        for (int k = start; k < end; k++)
                        {
                            // Stored top is the measured top less centre height, top fade,
                            // tolerance and margin (5.3 m in all), clamped to 0.5 to 20 m; for
                            // example 10 gives 4.7. Samples with no measured top use RadiusM.
                            double tp = run[k].Top < 0 ? RadiusM : Math.Max(MinTopM, Math.Min(MaxTopM, run[k].Top - CenterHeightM - TopFadeM - (float)TopToleranceM - TopBelowTerrainM));
                            var p = new[] { run[k].X, run[k].Y, run[k].Z, tp };
                            if (raw.Count > 0) runLength += Dist(raw[raw.Count - 1], p);
                            raw.Add(p); hasShape |= run[k].Shape;
                        }
                        // Shape spans are always kept; terrain-only spans need at least 16 m so
                        // short bumps do not create tunnels.
                        if (raw.Count >= 2 && (hasShape || runLength >= MinTerrainRunM)) { rawRuns.Add(raw); if (hasShape) rawShapeRuns++; else terrainOnlyRuns++; }
                        start = -1;
                    }
                }
            }
            // Simplifies each run to 0.5 m of position error and TopToleranceM of top error.
            for (int i = 0; i < rawRuns.Count; i++) rawRuns[i] = Simplify(rawRuns[i], 0.5);
            var result = new List<Segment>();
            foreach (var raw in rawRuns)
            {
                if (raw.Count < 2) continue;
                var cumulative = new double[raw.Count];
                for (int i = 1; i < raw.Count; i++) cumulative[i] = cumulative[i - 1] + Dist(raw[i - 1], raw[i]);
                double total = cumulative[raw.Count - 1];
                // Each run end is checked against the ends of every run, so whether it is a portal
                // depends on the full set.
                bool portalStart = IsPortal(raw, true, rawRuns), portalEnd = IsPortal(raw, false, rawRuns);
                for (int i = 1; i < raw.Count; i++)
                {
                    var a = raw[i - 1]; var b = raw[i];
                    // Points closer than 1 cm are not turned into segments.
                    if (Dist(a, b) < 0.01) continue;
                    // Portal distances come from the cumulative length along the run at each
                    // endpoint.
                    result.Add(new Segment { AX = a[0], AY = a[1], AZ = a[2], BX = b[0], BY = b[1], BZ = b[2], TopA = (float)a[3], TopB = (float)b[3], PortalDistA = PortalDistance(cumulative[i - 1], total, portalStart, portalEnd), PortalDistB = PortalDistance(cumulative[i], total, portalStart, portalEnd) });
                }
            }
            return result;
        }

        /// <summary>
        /// World position comes from tile index times 2048 plus the local offset; the tile and
        /// local values are kept for terrain lookups.
        /// </summary>
        static TrackSample Sample(Traveller traveller) => new TrackSample { X = traveller.TileX * 2048.0 + traveller.X, Y = traveller.Y, Z = traveller.TileZ * 2048.0 + traveller.Z, TileX = traveller.TileX, TileZ = traveller.TileZ, LX = traveller.X, LZ = traveller.Z };

        // Simplifies the position plus the top height: both stay within their tolerance.
        static List<double[]> Simplify(List<double[]> points, double tolerance)
        {
            // With two points or fewer there is nothing to remove.
            if (points.Count < 3) return points;
            bool[] keep = new bool[points.Count]; keep[0] = keep[points.Count - 1] = true;
            var stack = new Stack<KeyValuePair<int, int>>();
            stack.Push(new KeyValuePair<int, int>(0, points.Count - 1));
            while (stack.Count > 0)
            {
                var range = stack.Pop(); int start = range.Key, end = range.Value;
                // Ranges with no interior points need no test.
                if (end - start < 2) continue;
                double bestError = -1; int best = -1;
                for (int i = start + 1; i < end; i++)
                {
                    // Position error is measured against the chord from start to end, in units of
                    // the tolerance, so errors above 1 are too large.
                    double err = DistanceToLine(points[i], points[start], points[end]) / tolerance;
                    if (points[i].Length > 3)
                    {
                        double length = Dist(points[start], points[end]);
                        double fraction = length > 1e-6 ? Dist(points[start], points[i]) / length : 0;
                        double expectedTop = points[start][3] + (points[end][3] - points[start][3]) * Math.Min(1, fraction);
                        // When a point carries a top height, its error against the top
                        // interpolated along the chord counts too, in units of TopToleranceM.
                        err = Math.Max(err, Math.Abs(points[i][3] - expectedTop) / TopToleranceM);
                    }
                    if (err > bestError) { bestError = err; best = i; }
                }
                // The worst point is kept and both halves are tested again, using an explicit
                // stack instead of recursion.
                if (bestError > 1) { keep[best] = true; stack.Push(new KeyValuePair<int, int>(start, best)); stack.Push(new KeyValuePair<int, int>(best, end)); }
            }
            var result = new List<double[]>();
            for (int i = 0; i < points.Count; i++) if (keep[i]) result.Add(points[i]);
            return result;
        }

        /// <summary>
        /// Distance from p to the segment a to b, with the projection clamped to its ends; a
        /// degenerate segment measures from a.
        /// </summary>
        static double DistanceToLine(double[] p, double[] a, double[] b)
        {
            double vx = b[0] - a[0], vy = b[1] - a[1], vz = b[2] - a[2];
            double lenSq = vx * vx + vy * vy + vz * vz;
            double t = lenSq > 1e-9 ? ((p[0] - a[0]) * vx + (p[1] - a[1]) * vy + (p[2] - a[2]) * vz) / lenSq : 0;
            t = Math.Max(0, Math.Min(1, t));
            double dx = p[0] - (a[0] + vx * t), dy = p[1] - (a[1] + vy * t), dz = p[2] - (a[2] + vz * t);
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// True only when the section file lists the shape and it is flagged as a tunnel shape.
        /// </summary>
        static bool IsTunnelShape(TrackSectionsFile tsec, uint shapeIndex)
        {
            return tsec.TrackShapes != null && tsec.TrackShapes.TryGetValue(shapeIndex, out TrackShape shape) && shape != null && shape.TunnelShape;
        }

        static double Dist(double[] a, double[] b) { double dx = a[0] - b[0], dy = a[1] - b[1], dz = a[2] - b[2]; return Math.Sqrt(dx * dx + dy * dy + dz * dz); }

        // Only visible run ends that are not continuations of any other raw run become daylight portals.
        static bool IsPortal(List<double[]> run, bool atStart, List<List<double[]>> runs)
        {
            // Runs too short or ends too short to have a direction are treated as portals.
            if (run.Count < 2) return true;
            double[] end = atStart ? run[0] : run[run.Count - 1];
            double[] inside = atStart ? run[1] : run[run.Count - 2];
            double ox = end[0] - inside[0], oy = end[1] - inside[1], oz = end[2] - inside[2];
            double outLen = Math.Sqrt(ox * ox + oy * oy + oz * oz);
            if (outLen < 1e-6) return true;
            foreach (var other in runs)
            {
                if (other.Count < 2) continue;
                for (int pass = 0; pass < 2; pass++)
                {
                    bool otherAtStart = pass == 0;
                    // The other end of the same run is also checked, so a run that loops back onto
                    // itself can close its own end.
                    if (other == run && otherAtStart == atStart) continue;
                    double[] otherEnd = otherAtStart ? other[0] : other[other.Count - 1];
                    // Only ends within PortalMatchM, 3 m, can continue this one.
                    if (Dist(end, otherEnd) >= PortalMatchM) continue;
                    double[] otherInside = otherAtStart ? other[1] : other[other.Count - 2];
                    double cx = otherInside[0] - otherEnd[0], cy = otherInside[1] - otherEnd[1], cz = otherInside[2] - otherEnd[2];
                    double otherLen = Math.Sqrt(cx * cx + cy * cy + cz * cz);
                    if (otherLen < 1e-6) continue;
                    // A run continues a neighbour only if it carries on roughly straight through (dot ~ +1).
                    // A genuine bend (dot ~ 0) is a new space — a portal — so ramps/junctions get doors.
                    double dot = (ox * cx + oy * cy + oz * cz) / (outLen * otherLen);
                    if (dot > 0.5) return false;
                }
            }
            // No run end carries on straight from here, so this end is a portal.
            return true;
        }

        /// <summary>
        /// Distance from arc position s to the nearest portal end, capped at NoPortalDistanceM; for
        /// example with total 200 and s 50, both portals give 50 and only an end portal gives 150.
        /// </summary>
        static float PortalDistance(double s, double total, bool portalStart, bool portalEnd)
        {
            double d = NoPortalDistanceM;
            if (portalStart) d = Math.Min(d, s);
            if (portalEnd) d = Math.Min(d, total - s);
            return (float)d;
        }
    }
}
