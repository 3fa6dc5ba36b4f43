/*
 * Models station roof covers as occluders. Each roof shape is reduced to a 12-by-24 grid of local
 * heights, and a template derives from it the occupied roof extent and a packed copy for the
 * shader. An occluder places a template in the world through its local-to-world matrix. Until
 * CompleteInitialization runs once, it has only a rough candidate box. After that it exposes a
 * tighter world box, shader data and a per-point under-roof test. Positions from other tiles are
 * shifted by 2048 per tile of difference into the occluder's tile before any comparison.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Common;

namespace Norvelin.Viewer3D.FENLELIX
{
    /// <summary>
    /// Holds the platform points for one load; a null list becomes an empty list so readers never
    /// see null.
    /// </summary>
    internal sealed class StationCoverLoadContext
    {
        internal readonly IList<StationCoverPoint> Platforms;

        internal StationCoverLoadContext(IList<StationCoverPoint> platforms)
        {
            Platforms = platforms ?? new List<StationCoverPoint>();
        }
    }

    /// <summary>
    /// A position given as a tile index pair plus X and Z offsets within that tile; no height is
    /// stored.
    /// </summary>
    internal struct StationCoverPoint
    {
        internal readonly int TileX;
        internal readonly int TileZ;
        internal readonly float X;
        internal readonly float Z;

        internal StationCoverPoint(int tileX, int tileZ, float x, float z)
        {
            TileX = tileX;
            TileZ = tileZ;
            X = x;
            Z = z;
        }
    }

    /// <summary>
    /// Keeps three vertices together with their XZ bounding box, which is computed once in the
    /// constructor so it needs no recomputation.
    /// </summary>
    internal struct StationCoverTriangle
    {
        internal readonly Vector3 A;
        internal readonly Vector3 B;
        internal readonly Vector3 C;
        internal readonly float MinX;
        internal readonly float MaxX;
        internal readonly float MinZ;
        internal readonly float MaxZ;

        internal StationCoverTriangle(Vector3 a, Vector3 b, Vector3 c)
        {
            A = a;
            B = b;
            C = c;
            MinX = Math.Min(a.X, Math.Min(b.X, c.X));
            MaxX = Math.Max(a.X, Math.Max(b.X, c.X));
            MinZ = Math.Min(a.Z, Math.Min(b.Z, c.Z));
            MaxZ = Math.Max(a.Z, Math.Max(b.Z, c.Z));
        }
    }

    /// <summary>
    /// Shared roof description for one shape: local bounds, the raw height grid, the occupied roof
    /// extent and a packed copy of the grid.
    /// </summary>
    internal sealed class StationCoverShapeTemplate
    {
        internal readonly Vector3 Min;
        internal readonly Vector3 Max;
        internal readonly Vector4 LocalBoundsXZ;
        internal readonly float RoofMinX;
        internal readonly float RoofMaxX;
        internal readonly float RoofMinZ;
        internal readonly float RoofMaxZ;
        internal readonly float[] RoofGrid;
        internal readonly Vector4[] PackedRoofMap;
        internal readonly float RoofArea;

        internal StationCoverShapeTemplate(Vector3 min, Vector3 max, float[] roofGrid, float roofArea)
        {
            // The grid must hold exactly 12 columns by 24 rows, stored row-major with index row *
            // 12 + column; any other size, or null, is rejected.
            if (roofGrid == null || roofGrid.Length != 288)
                throw new InvalidDataException("Invalid StationCover roof map.");
            Min = min;
            Max = max;
            LocalBoundsXZ = new Vector4(min.X, min.Z, max.X, max.Z);
            RoofGrid = roofGrid;
            // Negative areas are clamped to zero.
            RoofArea = Math.Max(roofArea, 0f);

            // Starts with an inverted range so the first roof cell sets all four limits; if no
            // cell qualifies, the check below sees max below min and throws.
            int minColumn = 12;
            int minRow = 24;
            int maxColumn = -1;
            int maxRow = -1;
            for (int row = 0; row < 24; row++)
                for (int column = 0; column < 12; column++)
                {
                    // Heights at or below -5000 mark cells with no roof, and these cells are left
                    // out of the extent.
                    if (roofGrid[row * 12 + column] <= -5000f)
                        continue;
                    minColumn = Math.Min(minColumn, column);
                    minRow = Math.Min(minRow, row);
                    maxColumn = Math.Max(maxColumn, column);
                    maxRow = Math.Max(maxRow, row);
                }
            if (maxColumn < minColumn || maxRow < minRow)
                throw new InvalidDataException("StationCover roof map does not contain any roof cells.");

            // Converts the occupied cell range to local coordinates, each cell being an equal
            // slice of the shape's span. For example, min.X -6 and max.X 6 give 1 m cells, so
            // occupied columns 2 to 9 give RoofMinX -4 and RoofMaxX 4; the +1 reaches the far edge
            // of the last cell.
            float cellWidth = (max.X - min.X) / 12f;
            float cellDepth = (max.Z - min.Z) / 24f;
            RoofMinX = min.X + minColumn * cellWidth;
            RoofMaxX = min.X + (maxColumn + 1) * cellWidth;
            RoofMinZ = min.Z + minRow * cellDepth;
            RoofMaxZ = min.Z + (maxRow + 1) * cellDepth;

            // Packs the 288 heights four per vector into 72 entries in grid order, so element 0
            // holds cells 0 to 3 and each 12-cell row spans three vectors.
            PackedRoofMap = new Vector4[72];
            for (int i = 0; i < roofGrid.Length; i += 4)
                PackedRoofMap[i / 4] = new Vector4(roofGrid[i], roofGrid[i + 1], roofGrid[i + 2], roofGrid[i + 3]);
        }
    }

    /// <summary>
    /// One placed roof cover, positioned by its tile and local-to-world matrix and filled in later
    /// from a shared template.
    /// </summary>
    internal sealed class StationCoverOccluder
    {
        /// <summary>
        /// Half-width in metres of the square used as the candidate box when descriptor bounds are
        /// missing.
        /// </summary>
        private const float CandidateFallbackRadiusM = 450f;
        internal readonly int TileX;
        internal readonly int TileZ;
        internal readonly string ShapeFilePath;
        private readonly Matrix LocalToWorld;
        /// <summary>
        /// Rough box available from construction, before any template is loaded; stored as minX,
        /// minZ, maxX, maxZ.
        /// </summary>
        private readonly Vector4 CandidateWorldAabbXZ;
        private Matrix WorldToLocal;
        private Vector4 LocalBoundsXZ;
        private Vector4 WorldAabbXZ;
        private float[] RoofGrid;

        internal bool InitializationAttempted { get; private set; }
        internal bool IsInitialized { get; private set; }
        internal float RoofArea { get; private set; }
        internal StationCoverShaderData ShaderData { get; private set; }

        internal StationCoverOccluder(int tileX, int tileZ, Matrix localToWorld, string shapeFilePath, Vector3? descriptorMin, Vector3? descriptorMax)
        {
            TileX = tileX;
            TileZ = tileZ;
            LocalToWorld = localToWorld;
            ShapeFilePath = shapeFilePath;
            CandidateWorldAabbXZ = BuildCandidateWorldAabb(localToWorld, descriptorMin, descriptorMax);
        }

        private static Vector4 BuildCandidateWorldAabb(Matrix localToWorld, Vector3? descriptorMin, Vector3? descriptorMax)
        {
            // Without both descriptor corners, falls back to a 900 m square centred on the
            // placement translation.
            if (!descriptorMin.HasValue || !descriptorMax.HasValue)
            {
                Vector3 center = localToWorld.Translation;
                return new Vector4(center.X - CandidateFallbackRadiusM, center.Z - CandidateFallbackRadiusM, center.X + CandidateFallbackRadiusM, center.Z + CandidateFallbackRadiusM);
            }

            Vector3 min = descriptorMin.Value;
            Vector3 max = descriptorMax.Value;
            float minX = float.MaxValue;
            float minZ = float.MaxValue;
            float maxX = float.MinValue;
            float maxZ = float.MinValue;
            // Transforms all eight corners of the local box and takes their XZ extent, since a
            // rotation can move any corner to the edge of the world box.
            for (int xIndex = 0; xIndex < 2; xIndex++)
                for (int yIndex = 0; yIndex < 2; yIndex++)
                    for (int zIndex = 0; zIndex < 2; zIndex++)
                    {
                        Vector3 corner = Vector3.Transform(new Vector3(xIndex == 0 ? min.X : max.X, yIndex == 0 ? min.Y : max.Y, zIndex == 0 ? min.Z : max.Z), localToWorld);
                        minX = Math.Min(minX, corner.X);
                        minZ = Math.Min(minZ, corner.Z);
                        maxX = Math.Max(maxX, corner.X);
                        maxZ = Math.Max(maxZ, corner.Z);
                    }
            return new Vector4(minX, minZ, maxX, maxZ);
        }
        internal void CompleteInitialization(StationCoverShapeTemplate template)
        {
            // Runs at most once: the flag is set before any work, so a null template or a thrown
            // exception leaves the occluder uninitialized for good.
            if (InitializationAttempted)
                return;
            InitializationAttempted = true;
            if (template == null)
                return;
            try
            {
                RoofArea = template.RoofArea;
                Matrix worldToLocal = Matrix.Invert(LocalToWorld);
                WorldToLocal = worldToLocal;
                RoofGrid = template.RoofGrid;

                float minX = float.MaxValue;
                float minZ = float.MaxValue;
                float maxX = float.MinValue;
                float maxZ = float.MinValue;
                for (int xIndex = 0; xIndex < 2; xIndex++)
                    for (int yIndex = 0; yIndex < 2; yIndex++)
                        for (int zIndex = 0; zIndex < 2; zIndex++)
                        {
                            // Same eight-corner extent as the candidate box, but limited to the
                            // occupied roof range in X and Z and spanning the template's full
                            // height.
                            Vector3 corner = Vector3.Transform(new Vector3(xIndex == 0 ? template.RoofMinX : template.RoofMaxX, yIndex == 0 ? template.Min.Y : template.Max.Y, zIndex == 0 ? template.RoofMinZ : template.RoofMaxZ), LocalToWorld);
                            minX = Math.Min(minX, corner.X);
                            minZ = Math.Min(minZ, corner.Z);
                            maxX = Math.Max(maxX, corner.X);
                            maxZ = Math.Max(maxZ, corner.Z);
                        }
                WorldAabbXZ = new Vector4(minX, minZ, maxX, maxZ);
                LocalBoundsXZ = template.LocalBoundsXZ;

                // XNA multiplies row vectors, so local X is world x*M11 + y*M21 + z*M31 + M41.
                // Each WorldToLocal vector therefore holds one such column of coefficients plus
                // the translation term.
                ShaderData = new StationCoverShaderData
                {
                    TileAndActive = new Vector4(TileX, TileZ, 1f, 0.25f),
                    WorldAabbXZ = WorldAabbXZ,
                    LocalBoundsXZ = LocalBoundsXZ,
                    WorldToLocalX = new Vector4(worldToLocal.M11, worldToLocal.M21, worldToLocal.M31, worldToLocal.M41),
                    WorldToLocalY = new Vector4(worldToLocal.M12, worldToLocal.M22, worldToLocal.M32, worldToLocal.M42),
                    WorldToLocalZ = new Vector4(worldToLocal.M13, worldToLocal.M23, worldToLocal.M33, worldToLocal.M43),
                    RoofMap = template.PackedRoofMap
                };
                IsInitialized = true;
            }
            catch
            {
                // Leaves IsInitialized false; fields assigned before the failure keep their new
                // values.
                IsInitialized = false;
            }
        }

        /// <summary>
        /// Usable before initialization, measuring against the rough candidate box.
        /// </summary>
        internal float GetCandidateHorizontalDistanceSq(WorldLocation location)
        {
            return GetHorizontalDistanceSq(location, CandidateWorldAabbXZ);
        }

        internal float GetHorizontalDistanceSq(WorldLocation location)
        {
            // Uninitialized occluders report the largest float, so they rank behind every loaded
            // one.
            if (!IsInitialized)
                return float.MaxValue;
            return GetHorizontalDistanceSq(location, WorldAabbXZ);
        }

        private float GetHorizontalDistanceSq(WorldLocation location, Vector4 worldAabbXZ)
        {
            // Shifts into this occluder's tile at 2048 per tile step; the location's Z is negated,
            // and the Z tile offset is subtracted to match that flipped axis. For example, X 10 in
            // tile 1 seen from tile 0 becomes 2058.
            float x = location.Location.X + (location.TileX - TileX) * 2048f;
            float z = -location.Location.Z - (location.TileZ - TileZ) * 2048f;
            float deltaX = 0f;
            if (x < worldAabbXZ.X)
                deltaX = worldAabbXZ.X - x;
            else if (x > worldAabbXZ.Z)
                deltaX = x - worldAabbXZ.Z;
            float deltaZ = 0f;
            if (z < worldAabbXZ.Y)
                deltaZ = worldAabbXZ.Y - z;
            else if (z > worldAabbXZ.W)
                deltaZ = z - worldAabbXZ.W;
            // Per axis, this is the gap to the nearest box edge, or zero when inside, so a point
            // within the box returns 0.
            return deltaX * deltaX + deltaZ * deltaZ;
        }

        internal bool IsPointUnderRoof(int pointTileX, int pointTileZ, Vector3 point)
        {
            if (!IsInitialized || RoofGrid == null)
                return false;
            // Uses the same tile shift as the distance method but does not negate Z, so the point
            // must already be in the flipped-Z frame.
            float x = point.X + (pointTileX - TileX) * 2048f;
            float z = point.Z - (pointTileZ - TileZ) * 2048f;
            // Cheap world-box rejection before the matrix transform.
            if (x < WorldAabbXZ.X || x > WorldAabbXZ.Z || z < WorldAabbXZ.Y || z > WorldAabbXZ.W)
                return false;
            Vector3 localPoint = Vector3.Transform(new Vector3(x, point.Y, z), WorldToLocal);
            float width = LocalBoundsXZ.Z - LocalBoundsXZ.X;
            float depth = LocalBoundsXZ.W - LocalBoundsXZ.Y;
            // Near-zero bounds would make the division below blow up.
            if (width <= 0.001f || depth <= 0.001f)
                return false;
            float normalizedX = (localPoint.X - LocalBoundsXZ.X) / width;
            float normalizedZ = (localPoint.Z - LocalBoundsXZ.Y) / depth;
            if (normalizedX < 0f || normalizedX >= 1f || normalizedZ < 0f || normalizedZ >= 1f)
                return false;
            // Maps the point into the grid; the min clamps keep the index in range if rounding
            // reaches the upper edge. For example, normalizedX 0.5 and normalizedZ 0.99 pick
            // column 6 and row 23.
            int column = Math.Min((int)(normalizedX * 12f), 11);
            int row = Math.Min((int)(normalizedZ * 24f), 23);
            float roofHeightM = RoofGrid[row * 12 + column];
            if (roofHeightM <= -5000f)
                return false;
            // A point counts as covered when it is at most 0.25 above the cell's roof height, so
            // points lying on the roof still pass.
            return localPoint.Y <= roofHeightM + 0.25f;
        }
    }
}
