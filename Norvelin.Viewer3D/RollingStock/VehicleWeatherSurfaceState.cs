/*
 * Works out where a vehicle's roof and body ends lie, from its shape file, and caches the result
 * by file path. TryGet loads the shape and reads the first distance level of the first LOD
 * control. It poses every triangle through its matrix chain and sets aside pantograph-named parts.
 * It then scans down from the highest point to find a roof layer, extends that layer down to a
 * roof base, and trims the extents by percentiles. DetectGangwayThresholds then looks for narrower
 * end sections. VehicleWeatherSurfaceState is a separate, plain bag of float fields with a few
 * non-zero defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;

namespace Norvelin.Viewer3D.RollingStock
{
    internal static class VehicleSurfaceGeometryCache
    {
        /// <summary>
        /// Successful results, keyed case-insensitively by shape path and shared by every car using
        /// that path. The car passed to TryGet affects only the first successful computation for a
        /// path; later calls return the cached geometry whatever car they pass.
        /// </summary>
        private static readonly Dictionary<string, VehicleSurfaceGeometry> Cache = new Dictionary<string, VehicleSurfaceGeometry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Paths that failed any check or threw while loading. Nothing here is ever removed, so a
        /// failed path returns false at once on every later call without being reloaded.
        /// </summary>
        private static readonly HashSet<string> Missing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// One non-pantograph, non-degenerate triangle in posed shape space. Area is half the
        /// cross-product length. UpFactor runs from 0 to 1 and measures how much the triangle faces
        /// up (1 for a flat horizontal face).
        /// </summary>
        private struct RoofTriangleInfo
        {
            internal Vector3 A;
            internal Vector3 B;
            internal Vector3 C;
            internal float CenterY;
            internal float Area;
            internal float UpFactor;
        }

        /// <summary>
        /// Returns true with the geometry when it is cached or can be derived. On any failure,
        /// geometry stays default and false is returned.
        /// </summary>
        internal static bool TryGet(PoseableShape runtimeShape, MSTSWagon car, out VehicleSurfaceGeometry geometry)
        {
            geometry = default(VehicleSurfaceGeometry);
            if (runtimeShape == null || runtimeShape.SharedShape == null || String.IsNullOrEmpty(runtimeShape.SharedShape.FilePath))
                return false;

            string filePath = runtimeShape.SharedShape.FilePath;
            // The cache is checked before Missing, so a path that has been computed is never
            // refused.
            if (Cache.TryGetValue(filePath, out geometry))
                return true;
            if (Missing.Contains(filePath))
                return false;

            try
            {
                ShapeFile shapeFile = new ShapeFile(filePath, true);
                // Only the first distance level of the first LOD control is read; a shape without
                // one is recorded as missing.
                if (shapeFile.shape == null || shapeFile.shape.lod_controls.Count == 0 || shapeFile.shape.lod_controls[0].distance_levels.Count == 0)
                {
                    Missing.Add(filePath);
                    return false;
                }

                List<Vector3> roofPoints = new List<Vector3>(4096);
                List<Vector3> geometryPoints = new List<Vector3>(4096);
                List<RoofTriangleInfo> roofTriangles = new List<RoofTriangleInfo>(2048);
                distance_level level = shapeFile.shape.lod_controls[0].distance_levels[0];
                List<string> matrixNames = runtimeShape.SharedShape.MatrixNames;

                foreach (sub_object subObject in level.sub_objects)
                {
                    foreach (primitive primitive in subObject.primitives)
                    {
                        // Primitives with an out-of-range primitive state, vertex state or matrix
                        // index are skipped silently rather than failing the whole shape.
                        if (primitive.prim_state_idx < 0 || primitive.prim_state_idx >= shapeFile.shape.prim_states.Count)
                            continue;

                        var primState = shapeFile.shape.prim_states[primitive.prim_state_idx];
                        if (primState.ivtx_state < 0 || primState.ivtx_state >= shapeFile.shape.vtx_states.Count)
                            continue;

                        int imatrix = shapeFile.shape.vtx_states[primState.ivtx_state].imatrix;
                        if (imatrix < 0 || runtimeShape.XNAMatrices == null || imatrix >= runtimeShape.XNAMatrices.Length)
                            continue;

                        // Names are upper-cased before testing. The Contains check catches names
                        // where PANTOGRAPH appears after a prefix, which StartsWith("PANTO") alone
                        // would miss.
                        string matrixName = matrixNames != null && imatrix < matrixNames.Count ? (matrixNames[imatrix] ?? String.Empty).ToUpperInvariant() : String.Empty;
                        bool isPantographPart = matrixName.StartsWith("PANTO", StringComparison.Ordinal) ||
                            matrixName.Contains("PANTOGRAPH");
                        // The posed matrix is computed once per primitive and reused for all of
                        // its triangles.
                        Matrix shapeProduct = GetShapeProduct(runtimeShape, imatrix);

                        foreach (vertex_idx vertexIndex in primitive.indexed_trilist.vertex_idxs)
                        {
                            int[] indices = { vertexIndex.a, vertexIndex.b, vertexIndex.c };
                            Vector3[] worldPoints = new Vector3[3];
                            Vector3 normalSum = Vector3.Zero;
                            int normalCount = 0;
                            bool valid = true;
                            for (int i = 0; i < indices.Length; i++)
                            {
                                int vertexId = indices[i];
                                if (vertexId < 0 || vertexId >= subObject.vertices.Count)
                                {
                                    valid = false;
                                    break;
                                }

                                var vertex = subObject.vertices[vertexId];
                                if (vertex.ipoint < 0 || vertex.ipoint >= shapeFile.shape.points.Count)
                                {
                                    valid = false;
                                    break;
                                }

                                var point = shapeFile.shape.points[vertex.ipoint];
                                // Z is negated on points and normals alike, so positions and
                                // normals share one coordinate convention before they are
                                // transformed.
                                Vector3 world = Vector3.Transform(new Vector3(point.X, point.Y, -point.Z), shapeProduct);
                                // If any one vertex falls outside the box (Y between -1.5 and 8,
                                // |X| below 6, |Z| below 45), the whole triangle is dropped.
                                if (world.Y <= -1.5f || world.Y >= 8.0f || Math.Abs(world.X) >= 6.0f || Math.Abs(world.Z) >= 45.0f)
                                {
                                    valid = false;
                                    break;
                                }

                                worldPoints[i] = world;
                                // Per-vertex normals are averaged only when they exist and are
                                // non-zero after the transform; normalCount records how many
                                // contributed.
                                if (vertex.inormal >= 0 && shapeFile.shape.normals != null && vertex.inormal < shapeFile.shape.normals.Count)
                                {
                                    var normal = shapeFile.shape.normals[vertex.inormal];
                                    Vector3 transformedNormal = Vector3.TransformNormal(new Vector3(normal.X, normal.Y, -normal.Z), shapeProduct);
                                    if (transformedNormal.LengthSquared() > 0.000001f)
                                    {
                                        transformedNormal.Normalize();
                                        normalSum += transformedNormal;
                                        normalCount++;
                                    }
                                }
                            }

                            if (!valid)
                                continue;

                            // Every valid triangle, pantograph parts included, feeds
                            // geometryPoints, which later gives the body Z extents and the gangway
                            // input. Only non-pantograph points feed roofPoints.
                            for (int i = 0; i < worldPoints.Length; i++)
                            {
                                geometryPoints.Add(worldPoints[i]);
                                if (!isPantographPart)
                                    roofPoints.Add(worldPoints[i]);
                            }

                            if (isPantographPart)
                                continue;

                            // A degenerate triangle (cross length at or below 1e-5) still
                            // contributes its points above, but gets no entry in roofTriangles.
                            Vector3 crossNormal = Vector3.Cross(worldPoints[1] - worldPoints[0], worldPoints[2] - worldPoints[0]);
                            float crossLength = crossNormal.Length();
                            if (crossLength <= 0.00001f)
                                continue;

                            float upFactor;
                            // The vertex-normal path clamps downward-facing triangles to 0. The
                            // face-normal fallback uses |Y| and so ignores winding. Example: a
                            // face tilted 45 degrees gives about 0.707 either way.
                            if (normalCount > 0 && normalSum.LengthSquared() > 0.000001f)
                            {
                                normalSum.Normalize();
                                upFactor = Math.Max(0.0f, normalSum.Y);
                            }
                            else
                            {
                                upFactor = Math.Abs(crossNormal.Y) / crossLength;
                            }

                            roofTriangles.Add(new RoofTriangleInfo
                            {
                                A = worldPoints[0],
                                B = worldPoints[1],
                                C = worldPoints[2],
                                CenterY = (worldPoints[0].Y + worldPoints[1].Y + worldPoints[2].Y) / 3.0f,
                                Area = crossLength * 0.5f,
                                UpFactor = upFactor
                            });
                        }
                    }
                }

                if (roofPoints.Count < 24 || roofTriangles.Count < 8 || geometryPoints.Count < 24)
                {
                    Missing.Add(filePath);
                    return false;
                }

                // Car dimensions are used only when plausible (width over 1, length over 3);
                // otherwise the X or Z span of the roof points stands in. Example: width 3 and
                // length 20 give a totalArea of 60.
                float carWidth = car != null && car.CarWidthM > 1.0f ? car.CarWidthM : GetSpan(roofPoints, true);
                float carLength = car != null && car.CarLengthM > 3.0f ? car.CarLengthM : GetSpan(roofPoints, false);
                float totalArea = Math.Max(8.0f, carWidth * carLength);
                float maxY = Single.MinValue;
                float minY = Single.MaxValue;
                for (int i = 0; i < roofPoints.Count; i++)
                {
                    maxY = Math.Max(maxY, roofPoints[i].Y);
                    minY = Math.Min(minY, roofPoints[i].Y);
                }

                float bestRoofY = Single.NaN;
                // With totalArea 60, minimumRoofArea is max(1.25, 3.3) = 3.3.
                float minimumRoofArea = Math.Max(1.25f, totalArea * 0.055f);
                // The scan steps down in 0.05 increments from the highest roof point and never
                // goes below minY+1.2 or 1.8. If maxY is already under that floor, the loop never
                // runs, bestRoofY stays NaN, and the path is recorded as missing.
                for (float candidate = maxY; candidate >= Math.Max(minY + 1.2f, 1.8f); candidate -= 0.05f)
                {
                    float minX = Single.MaxValue;
                    float maxX = Single.MinValue;
                    float minZ = Single.MaxValue;
                    float maxZ = Single.MinValue;
                    float area = 0.0f;
                    int count = 0;
                    for (int i = 0; i < roofTriangles.Count; i++)
                    {
                        RoofTriangleInfo triangle = roofTriangles[i];
                        // A layer holds the triangles whose centroid lies within ±0.055 of the
                        // candidate and whose UpFactor is at least 0.35.
                        if (triangle.CenterY < candidate - 0.055f || triangle.CenterY > candidate + 0.055f || triangle.UpFactor < 0.35f)
                            continue;

                        area += triangle.Area;
                        minX = Math.Min(minX, Math.Min(triangle.A.X, Math.Min(triangle.B.X, triangle.C.X)));
                        maxX = Math.Max(maxX, Math.Max(triangle.A.X, Math.Max(triangle.B.X, triangle.C.X)));
                        minZ = Math.Min(minZ, Math.Min(triangle.A.Z, Math.Min(triangle.B.Z, triangle.C.Z)));
                        maxZ = Math.Max(maxZ, Math.Max(triangle.A.Z, Math.Max(triangle.B.Z, triangle.C.Z)));
                        count++;
                    }

                    if (count < 4 || area < minimumRoofArea)
                        continue;

                    float xSpan = maxX - minX;
                    float zSpan = maxZ - minZ;
                    // The first (highest) layer wins if its footprint covers enough of the car.
                    // Example: width 3 and length 20 need an X span of at least 1.26 and a Z span
                    // of at least 7.6.
                    if (xSpan >= Math.Max(0.9f, carWidth * 0.42f) && zSpan >= Math.Max(2.5f, carLength * 0.38f))
                    {
                        bestRoofY = candidate;
                        break;
                    }
                }

                if (Single.IsNaN(bestRoofY))
                {
                    Missing.Add(filePath);
                    return false;
                }

                // From the roof layer, 0.10 steps go down by at most 1.2 and never below 1.8. Each
                // layer that passes the looser thresholds (3.5% area, 28% width, 25% length,
                // UpFactor 0.30) lowers roofBaseY. The first failing layer ends the search, so
                // only an unbroken run of layers counts.
                float roofBaseY = bestRoofY;
                float supportMinimum = Math.Max(1.25f, totalArea * 0.035f);
                for (float lowerCandidate = bestRoofY - 0.10f; lowerCandidate >= Math.Max(bestRoofY - 1.2f, 1.8f); lowerCandidate -= 0.10f)
                {
                    float supportArea = 0.0f;
                    float supportMinX = Single.MaxValue;
                    float supportMaxX = Single.MinValue;
                    float supportMinZ = Single.MaxValue;
                    float supportMaxZ = Single.MinValue;
                    int supportCount = 0;
                    for (int i = 0; i < roofTriangles.Count; i++)
                    {
                        RoofTriangleInfo triangle = roofTriangles[i];
                        if (triangle.CenterY < lowerCandidate - 0.045f || triangle.CenterY > lowerCandidate + 0.045f || triangle.UpFactor < 0.30f)
                            continue;

                        supportArea += triangle.Area;
                        supportMinX = Math.Min(supportMinX, Math.Min(triangle.A.X, Math.Min(triangle.B.X, triangle.C.X)));
                        supportMaxX = Math.Max(supportMaxX, Math.Max(triangle.A.X, Math.Max(triangle.B.X, triangle.C.X)));
                        supportMinZ = Math.Min(supportMinZ, Math.Min(triangle.A.Z, Math.Min(triangle.B.Z, triangle.C.Z)));
                        supportMaxZ = Math.Max(supportMaxZ, Math.Max(triangle.A.Z, Math.Max(triangle.B.Z, triangle.C.Z)));
                        supportCount++;
                    }

                    bool lowerSupportExists = supportCount >= 4 &&
                        supportArea >= supportMinimum &&
                        supportMaxX > supportMinX &&
                        supportMaxZ > supportMinZ &&
                        supportMaxX - supportMinX >= Math.Max(0.75f, carWidth * 0.28f) &&
                        supportMaxZ - supportMinZ >= Math.Max(2.0f, carLength * 0.25f);

                    if (!lowerSupportExists)
                        break;

                    roofBaseY = lowerCandidate;
                }

                // The roof band runs from 0.06 below the base up to bestRoofY+0.48, or up to
                // maxY+0.03 when that is lower.
                float roofMinY = roofBaseY - 0.06f;
                float roofMaxY = Math.Min(maxY + 0.03f, bestRoofY + 0.48f);
                List<float> roofXValues = new List<float>();
                List<float> roofZValues = new List<float>();
                for (int i = 0; i < roofPoints.Count; i++)
                {
                    Vector3 point = roofPoints[i];
                    if (point.Y < roofMinY || point.Y > roofMaxY)
                        continue;

                    roofXValues.Add(point.X);
                    roofZValues.Add(point.Z);
                }

                if (roofXValues.Count < 12 || roofZValues.Count < 12)
                {
                    Missing.Add(filePath);
                    return false;
                }

                // Both lists are sorted so Percentile can index them. X is trimmed to 1.5–98.5%
                // and Z to 0.5–99.5%, which drops stray points at the edges.
                roofXValues.Sort();
                roofZValues.Sort();
                float roofMinX = Percentile(roofXValues, 0.015f);
                float roofMaxX = Percentile(roofXValues, 0.985f);
                float roofMinZ = Percentile(roofZValues, 0.005f);
                float roofMaxZ = Percentile(roofZValues, 0.995f);

                // Body Z extents are raw minimum and maximum over all accepted points, pantograph
                // parts included, with no percentile trim.
                float bodyMinZ = Single.MaxValue;
                float bodyMaxZ = Single.MinValue;
                for (int i = 0; i < geometryPoints.Count; i++)
                {
                    bodyMinZ = Math.Min(bodyMinZ, geometryPoints[i].Z);
                    bodyMaxZ = Math.Max(bodyMaxZ, geometryPoints[i].Z);
                }

                if (roofMaxX <= roofMinX || roofMaxZ <= roofMinZ || bodyMaxZ <= bodyMinZ)
                {
                    Missing.Add(filePath);
                    return false;
                }

                float centerX = (roofMinX + roofMaxX) * 0.5f;
                // The half-width is held to at least 0.45 even for a very narrow roof.
                float halfWidth = Math.Max((roofMaxX - roofMinX) * 0.5f, 0.45f);
                float gangwayRearStart01;
                float gangwayFrontStart01;
                DetectGangwayThresholds(geometryPoints, car, centerX, halfWidth, roofMinY, bodyMinZ, bodyMaxZ, out gangwayRearStart01, out gangwayFrontStart01);

                // RoofY holds the detected top layer, while RoofMinY reflects the lowered base, so
                // RoofY can sit well above RoofMinY.
                geometry = new VehicleSurfaceGeometry
                {
                    RoofY = bestRoofY,
                    RoofMinY = roofMinY,
                    RoofMaxY = roofMaxY,
                    RoofCenterX = centerX,
                    RoofHalfWidth = halfWidth,
                    RoofMinZ = roofMinZ,
                    RoofMaxZ = roofMaxZ,
                    BodyMinZ = bodyMinZ,
                    BodyMaxZ = bodyMaxZ,
                    GangwayRearStart01 = gangwayRearStart01,
                    GangwayFrontStart01 = gangwayFrontStart01
                };
                Cache[filePath] = geometry;
                return true;
            }
            catch
            {
                Missing.Add(filePath);
                return false;
            }
        }

        /// <summary>
        /// Both outputs stay 0 unless an end is detected. A detected value lies in 0.92–0.995 and
        /// is the distance from the body's middle as a fraction of its half-length.
        /// </summary>
        private static void DetectGangwayThresholds(List<Vector3> points, MSTSWagon car,
            float centerX, float halfWidth, float roofMinY, float bodyMinZ, float bodyMaxZ,
            out float rearStart01, out float frontStart01)
        {
            rearStart01 = 0.0f;
            frontStart01 = 0.0f;
            if (car == null || points == null || points.Count < 24 || bodyMaxZ <= bodyMinZ)
                return;

            // Only points in a height band are used. Example: with car height 4 and roofMinY at
            // 3.7, the band is 1.36 to 3.52, and it must be more than 0.30 tall.
            float carHeight = Math.Max(car.CarHeightM, 1.0f);
            float minimumHeight = Math.Max(1.0f, carHeight * 0.34f);
            float maximumHeight = Math.Min(roofMinY - 0.08f, carHeight * 0.88f);
            if (maximumHeight <= minimumHeight + 0.30f)
                return;

            // The half-width is widened to at least 45% of the car width, and to at least 0.65.
            halfWidth = Math.Max(halfWidth, Math.Max(car.CarWidthM * 0.45f, 0.65f));
            float bodyInnerHalfWidth = halfWidth * 0.72f;
            float faceInnerHalfWidth = halfWidth * 0.90f;
            float faceOuterHalfWidth = halfWidth * 1.08f;
            float bodyMiddleZ = (bodyMinZ + bodyMaxZ) * 0.5f;
            float bodyHalfLength = Math.Max((bodyMaxZ - bodyMinZ) * 0.5f, Math.Max(car.CarLengthM * 0.45f, 0.80f));

            List<float> bodyRearEdges = new List<float>(256);
            List<float> bodyFrontEdges = new List<float>(256);
            // Only points in the outer 15% of the length at either end are kept, and both ends are
            // pooled. Points near the centre line (within 72% of halfWidth) go to bodyRearEdges;
            // points at 90–108% of halfWidth go to bodyFrontEdges.
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 point = points[i];
                if (point.Y < minimumHeight || point.Y > maximumHeight)
                    continue;
                if (Math.Abs(point.Z - bodyMiddleZ) / bodyHalfLength < 0.85f)
                    continue;

                float lateralDistance = Math.Abs(point.X - centerX);
                if (lateralDistance <= bodyInnerHalfWidth)
                    bodyRearEdges.Add(point.Z);
                else if (lateralDistance >= faceInnerHalfWidth && lateralDistance <= faceOuterHalfWidth)
                    bodyFrontEdges.Add(point.Z);
            }

            if (bodyRearEdges.Count < 24 || bodyFrontEdges.Count < 24)
                return;

            // The 90th percentiles stand for the +Z end of each pooled list and the 10th
            // percentiles for the −Z end.
            bodyRearEdges.Sort();
            bodyFrontEdges.Sort();
            float rearEdge = Percentile(bodyRearEdges, 0.90f);
            float rearBodyEdge = Percentile(bodyRearEdges, 0.10f);
            float frontEdge = Percentile(bodyFrontEdges, 0.90f);
            float frontBodyEdge = Percentile(bodyFrontEdges, 0.10f);
            float minimumSpan = Math.Max(0.10f, (bodyMaxZ - bodyMinZ) * 0.003f);

            // At the +Z end, frontSpan is how far the centre column reaches past the side faces.
            // Example: with middle 0, half-length 10, outer 9.6 and inner 9.9, the span is 0.3,
            // the overlap 0.09, and frontStart01 is 0.969.
            float frontSpan = rearEdge - frontEdge;
            if (frontSpan >= minimumSpan && frontSpan <= 0.65f)
            {
                float overlap = MathHelper.Clamp(frontSpan * 0.30f, 0.08f, 0.16f);
                float candidate = Math.Abs(frontEdge + overlap - bodyMiddleZ) / bodyHalfLength;
                if (candidate >= 0.92f && candidate < 1.02f)
                    frontStart01 = MathHelper.Clamp(candidate, 0.92f, 0.995f);
            }

            // The mirrored test at the −Z end. Example: with outer −9.6 and inner −9.9, rearSpan
            // is 0.3, the candidate is |−9.69|/10 = 0.969, and that becomes rearStart01.
            float rearSpan = frontBodyEdge - rearBodyEdge;
            if (rearSpan >= minimumSpan && rearSpan <= 0.65f)
            {
                float overlap = MathHelper.Clamp(rearSpan * 0.30f, 0.08f, 0.16f);
                float candidate = Math.Abs(frontBodyEdge - overlap - bodyMiddleZ) / bodyHalfLength;
                // Candidates outside 0.92 up to (but not including) 1.02 are rejected; accepted
                // ones are capped at 0.995.
                if (candidate >= 0.92f && candidate < 1.02f)
                    rearStart01 = MathHelper.Clamp(candidate, 0.92f, 0.995f);
            }
        }

        /// <summary>
        /// Returns 0 when the list is empty or all values are equal.
        /// </summary>
        private static float GetSpan(List<Vector3> points, bool xAxis)
        {
            float min = Single.MaxValue;
            float max = Single.MinValue;
            for (int i = 0; i < points.Count; i++)
            {
                float value = xAxis ? points[i].X : points[i].Z;
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
            return max > min ? max - min : 0.0f;
        }

        /// <summary>
        /// A nearest-rank lookup on an already-sorted list. Example: with 100 values and fraction
        /// 0.985, the index is round(97.515) = 98. An empty list gives 0.
        /// </summary>
        private static float Percentile(List<float> sorted, float fraction)
        {
            if (sorted == null || sorted.Count == 0)
                return 0.0f;

            int index = (int)Math.Round((sorted.Count - 1) * MathHelper.Clamp(fraction, 0.0f, 1.0f));
            return sorted[Math.Max(0, Math.Min(sorted.Count - 1, index))];
        }

        /// <summary>
        /// Multiplies the node's matrix by each ancestor's matrix in turn, child first. The guard
        /// caps the walk at the matrix count and it also stops on a self-parent or −1, so a cyclic
        /// hierarchy cannot loop forever.
        /// </summary>
        private static Matrix GetShapeProduct(PoseableShape shape, int index)
        {
            Matrix product = shape.XNAMatrices[index];
            int parent = GetParent(shape, index);
            int guard = 0;
            while (parent >= 0 && parent < shape.XNAMatrices.Length && parent != index && guard++ < shape.XNAMatrices.Length)
            {
                product *= shape.XNAMatrices[parent];
                int next = GetParent(shape, parent);
                if (next == parent)
                    break;
                parent = next;
            }
            return product;
        }

        /// <summary>
        /// Returns −1 when there is no hierarchy, or when the index or its parent falls outside the
        /// matrices.
        /// </summary>
        private static int GetParent(PoseableShape shape, int index)
        {
            if (shape.Hierarchy == null || index < 0 || index >= shape.Hierarchy.Length)
                return -1;

            int parent = shape.Hierarchy[index];
            return parent >= 0 && parent < shape.XNAMatrices.Length ? parent : -1;
        }
    }

    /// <summary>
    /// A mutable holder of per-vehicle weather and surface values, all stored as floats, including
    /// the flag-like HasPhysicalPantograph and RoofGeometryValid. The Roof, Body and Gangway fields
    /// have the same names as the geometry values that TryGet computes.
    /// </summary>
    public sealed class VehicleWeatherSurfaceState
    {
        public float SnowAmount;
        public float Wetness;
        public float RainIntensity;
        public float WheelSplashWetness;
        public float EffectTime;
        public float CarHeightM;
        public float RainAirflowX;
        public float RainAirflowZ;
        public float SideSnowAmount;
        public float EndSnowAmount;
        public float SnowColdFactor;
        public float SnowSpeedDirection;
        public float CarLengthM;
        public float CarWidthM;
        public float SnowSeed;
        public float HasPhysicalPantograph;
        public float RoofMinY;
        public float RoofMaxY;
        public float RoofCenterX;
        public float RoofHalfWidth;
        public float RoofMinZ;
        public float RoofMaxZ;
        public float BodyMinZ;
        public float BodyMaxZ;
        public float RoofGeometryValid;
        public float GangwayRearStart01;
        public float GangwayFrontStart01;
        /// <summary>
        /// The pantograph positions start at 100000 rather than zero, far outside the ±45 Z range
        /// that the geometry cache accepts.
        /// </summary>
        public float PantographZ1 = 100000.0f;
        public float PantographZ2 = 100000.0f;
        public float PantographZ3 = 100000.0f;
        public float PantographZ4 = 100000.0f;
        /// <summary>
        /// PrecipitationExposure starts at 1, while every other field starts at 0.
        /// </summary>
        public float PrecipitationExposure = 1.0f;
    }
}
