/*
 * Finds the walkable surface height near a track point by checking the triangles of nearby scenery
 * shapes and accepting only surfaces 0.35 to 1.1 m above the track. TryFindSurface filters the
 * scenery list with a cheap radius test, then gets each shape's cached template (surface triangles
 * and a grid built once per file path by AnalyzeShape). It then samples that template in the
 * shape's local space. Among shapes, the hit closest to the track wins; if no shape yields a hit,
 * the terrain height is used when it falls in the same band. GetPassengerFootOffset reuses the
 * same template cache to read a shape's lowest vertex height.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using NORVELIN.Common;

namespace Norvelin.Viewer3D.FENLELIX
{
    internal sealed class PlatformSurfaceGeometryCache
    {
        /// <summary>
        /// Lower bound of the accepted band, in metres above the track. Every shape hit and the
        /// terrain fallback are checked against this band.
        /// </summary>
        internal const float MinimumPlatformHeightAboveTrackM = 0.35f;
        internal const float MaximumPlatformHeightAboveTrackM = 1.1f;
        /// <summary>
        /// Number of cells along each of X and Z in a template's lookup grid, so each template has
        /// 24 × 24 = 576 cells.
        /// </summary>
        private const int GridSize = 24;
        /// <summary>
        /// A triangle is kept as a surface only if its normal's Y component is at least 0.5, which
        /// means it is tilted no more than 60 degrees from horizontal.
        /// </summary>
        private const float MinimumHorizontalNormalY = 0.5f;
        /// <summary>
        /// Added to a shape's bounding radius in CouldContainCandidate, so points just outside the
        /// radius are still tested.
        /// </summary>
        private const float CandidateRadiusMarginM = 3f;
        /// <summary>
        /// A foot offset larger than this in magnitude is ignored and 0 is returned instead.
        /// </summary>
        private const float MaximumPassengerFootCorrectionM = 0.45f;

        private readonly Viewer Viewer;
        private readonly object CacheLock = new object();
        /// <summary>
        /// Keyed by shape file path, ignoring case. It can hold null for files that failed
        /// analysis, so those files are not parsed again.
        /// </summary>
        private readonly Dictionary<string, SurfaceShapeTemplate> ShapeCache = new Dictionary<string, SurfaceShapeTemplate>(StringComparer.OrdinalIgnoreCase);

        internal PlatformSurfaceGeometryCache(Viewer viewer)
        {
            Viewer = viewer;
        }

        /// <summary>
        /// The height check below uses a strict "less than", so the lowest in-band candidate across
        /// shapes wins and the first one found wins a tie. Within a single shape, TrySampleShape
        /// returns that shape's highest in-band hit. A hit from a shape always takes priority over
        /// terrain.
        /// </summary>
        internal bool TryFindSurface(IList<StaticShape> sceneryObjects, int tileX, int tileZ, float x, float z, float trackY, out PlatformSurfaceHit bestHit)
        {
            bestHit = null;
            var bestHeight = float.MaxValue;

            if (sceneryObjects != null)
            {
                for (int shapeIndex = 0; shapeIndex < sceneryObjects.Count; shapeIndex++)
                {
                    var sceneryObject = sceneryObjects[shapeIndex];
                    // Passenger shapes are skipped so a passenger's own model is never mistaken
                    // for a platform surface.
                    if (sceneryObject == null || sceneryObject is PlatformPassengerShape || sceneryObject.SharedShape == null)
                        continue;
                    if (string.IsNullOrEmpty(sceneryObject.SharedShape.FilePath) || sceneryObject.SharedShape.FilePath.Equals("Empty", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Cheap XZ distance test, done before the template lookup, which may parse a
                    // file.
                    if (!CouldContainCandidate(sceneryObject, tileX, tileZ, x, z))
                        continue;

                    var template = GetShapeTemplate(sceneryObject.SharedShape.FilePath);
                    if (template == null || template.SurfaceTriangles.Count == 0)
                        continue;

                    PlatformSurfaceHit candidate;
                    if (!TrySampleShape(sceneryObject, template, tileX, tileZ, x, z, trackY, out candidate))
                        continue;

                    // Example: trackY 10.0 and SurfaceY 10.9 give a height of 0.9, which is inside
                    // 0.35–1.1, so the candidate is accepted if no earlier shape gave a height at
                    // or below 0.9.
                    var height = candidate.SurfaceY - trackY;
                    if (height < MinimumPlatformHeightAboveTrackM || height > MaximumPlatformHeightAboveTrackM || height >= bestHeight)
                        continue;

                    bestHeight = height;
                    bestHit = candidate;
                }
            }

            if (bestHit != null)
                return true;

            // Fallback used only when no scenery triangle matched. The resulting hit has no
            // triangle data, TriangleIndex -1 and a flat normal.
            var terrainElevation = Viewer.Tiles.GetElevation(tileX, tileZ, x, z);
            var terrainHeight = terrainElevation - trackY;
            if (terrainHeight >= MinimumPlatformHeightAboveTrackM && terrainHeight <= MaximumPlatformHeightAboveTrackM)
            {
                bestHit = new PlatformSurfaceHit
                {
                    SurfaceY = terrainElevation,
                    HeightAboveTrack = terrainHeight,
                    SourceKind = "TERRAIN",
                    SourceShape = "-",
                    TriangleIndex = -1,
                    NormalY = 1f,
                };
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the template's lowest vertex Y in the shape's model space. For example, -0.2 is
        /// returned as is, while 0.6 or -0.5 give 0. A missing file, a failed analysis or a shape
        /// with no usable triangles also gives 0.
        /// </summary>
        internal float GetPassengerFootOffset(string shapeFilePath)
        {
            var template = GetShapeTemplate(shapeFilePath);
            if (template == null || template.MinimumGeometryY == float.MaxValue)
                return 0f;

            var footOffset = template.MinimumGeometryY;
            if (Math.Abs(footOffset) > MaximumPassengerFootCorrectionM)
                return 0f;

            return footOffset;
        }

        /// <summary>
        /// Approximates the shape by a circle on the XZ plane. The radius is the larger of 8 m and
        /// the first LOD's first distance-level view-sphere radius, plus a 3 m margin. For example,
        /// a view radius of 5 gives 8 + 3 = 11, and a point at dx 6, dz 9 passes because 117 ≤ 121.
        /// </summary>
        private bool CouldContainCandidate(StaticShape shape, int tileX, int tileZ, float x, float z)
        {
            var location = shape.Location.WorldLocation;
            // Brings the shape's position into the query tile's coordinates, so the X/Z difference
            // below is measured in one frame.
            location.NormalizeTo(tileX, tileZ);
            var radius = 8f;
            try
            {
                if (shape.SharedShape.LodControls != null && shape.SharedShape.LodControls.Length > 0 &&
                    shape.SharedShape.LodControls[0].DistanceLevels != null &&
                    shape.SharedShape.LodControls[0].DistanceLevels.Length > 0)
                {
                    radius = Math.Max(radius, shape.SharedShape.LodControls[0].DistanceLevels[0].ViewSphereRadius);
                }
            }
            catch
            {
                // Keep the conservative fallback radius.
            }
            radius += CandidateRadiusMarginM;

            var dx = x - location.Location.X;
            var dz = z - location.Location.Z;
            return ((dx * dx) + (dz * dz)) <= radius * radius;
        }

        /// <summary>
        /// Works in the shape's local space, where the template triangles live. It picks one of two
        /// methods: a grid lookup with vertical sampling when the shape is nearly upright, or a
        /// downward ray test against every triangle when it is tilted. Either way the local hit is
        /// transformed back to world space, and its height above the track is checked against the
        /// band.
        /// </summary>
        private bool TrySampleShape(StaticShape shape, SurfaceShapeTemplate template, int tileX, int tileZ, float x, float z, float trackY, out PlatformSurfaceHit bestHit)
        {
            bestHit = null;

            var normalizedLocation = new WorldPosition(shape.Location);
            normalizedLocation.NormalizeTo(tileX, tileZ);
            var worldMatrix = normalizedLocation.XNAMatrix;
            Matrix worldToLocal;
            try
            {
                // Inverting a singular placement matrix can throw, so such a shape is simply
                // treated as having no surface.
                worldToLocal = Matrix.Invert(worldMatrix);
            }
            catch
            {
                return false;
            }

            // Measures how far the local axis that corresponds to world up lies from local Y. A Y
            // component above 0.985 means a tilt under roughly 10 degrees, so sampling straight
            // down in local space matches world vertical closely enough.
            if (Math.Abs(Vector3.TransformNormal(Vector3.Up, worldToLocal).Y) > 0.985f)
            {
                // The query point is placed 0.75 m above the track, inside the band. World z is
                // negated to match the negated Z used when the shape points were loaded. Only the
                // local X and Z of this point are used for the lookup.
                var localPoint = Vector3.Transform(new Vector3(x, trackY + 0.75f, -z), worldToLocal);
                // Returns null when the point is outside the template's XZ bounds or its cell has
                // no triangles. Cell lists are built from triangle bounding boxes, so the
                // barycentric test below removes triangles that don't actually cover the point.
                var cellTriangles = template.GetCell(localPoint.X, localPoint.Z);
                if (cellTriangles == null)
                    return false;

                var bestVerticalHeight = float.MinValue;
                for (int cellIndex = 0; cellIndex < cellTriangles.Count; cellIndex++)
                {
                    var triangleIndex = cellTriangles[cellIndex];
                    var triangle = template.SurfaceTriangles[triangleIndex];
                    float localY;
                    if (!TrySampleTriangleXZ(triangle, localPoint.X, localPoint.Z, out localY))
                        continue;

                    // The sampled local height is turned back into world space before the band
                    // check, because the placement matrix may scale or shift Y.
                    var worldPoint = Vector3.Transform(new Vector3(localPoint.X, localY, localPoint.Z), worldMatrix);
                    var heightAboveTrack = worldPoint.Y - trackY;
                    if (heightAboveTrack < MinimumPlatformHeightAboveTrackM || heightAboveTrack > MaximumPlatformHeightAboveTrackM ||
                        heightAboveTrack <= bestVerticalHeight)
                    {
                        continue;
                    }

                    bestVerticalHeight = heightAboveTrack;
                    bestHit = MakeHit(shape, triangle, triangleIndex, worldMatrix, worldPoint.Y, heightAboveTrack);
                }

                return bestHit != null;
            }

            // The ray starts 1.1 + 0.25 = 1.35 m above the track, above the top of the band, so
            // every in-band surface lies ahead of it along the downward direction.
            var localOrigin = Vector3.Transform(new Vector3(x, trackY + MaximumPlatformHeightAboveTrackM + 0.25f, -z), worldToLocal);
            var localDirection = Vector3.TransformNormal(Vector3.Down, worldToLocal);
            // A near-zero direction means the transform collapses world down to nothing, so no ray
            // can be cast.
            if (localDirection.LengthSquared() < 0.000001f)
                return false;
            localDirection.Normalize();

            var bestHeightAboveTrack = float.MinValue;
            // No grid is used here: the grid is laid out in local XZ, which no longer matches
            // world vertical once the shape is tilted.
            for (int triangleIndex = 0; triangleIndex < template.SurfaceTriangles.Count; triangleIndex++)
            {
                var triangle = template.SurfaceTriangles[triangleIndex];
                float localDistance;
                if (!TryIntersectRayTriangle(localOrigin, localDirection, triangle, out localDistance))
                    continue;

                var localHitPoint = localOrigin + (localDirection * localDistance);
                var worldHitPoint = Vector3.Transform(localHitPoint, worldMatrix);
                var worldHeightAboveTrack = worldHitPoint.Y - trackY;
                if (worldHeightAboveTrack < MinimumPlatformHeightAboveTrackM ||
                    worldHeightAboveTrack > MaximumPlatformHeightAboveTrackM ||
                    worldHeightAboveTrack <= bestHeightAboveTrack)
                {
                    continue;
                }

                // bestHeightAboveTrack holds the height above the track, so the highest
                // in-band hit wins.
                bestHeightAboveTrack = worldHeightAboveTrack;
                bestHit = MakeHit(shape, triangle, triangleIndex, worldMatrix, worldHitPoint.Y, worldHeightAboveTrack);
            }

            return bestHit != null;
        }

        /// <summary>
        /// Builds a triangle hit and stores the triangle's corners both in template space and
        /// transformed into world space, alongside the sampled height and its normal Y.
        /// </summary>
        private static PlatformSurfaceHit MakeHit(StaticShape shape, SurfaceTriangle triangle, int triangleIndex, Matrix worldMatrix, float surfaceY, float heightAboveTrack)
        {
            return new PlatformSurfaceHit
            {
                SurfaceY = surfaceY,
                HeightAboveTrack = heightAboveTrack,
                SourceKind = "TRIANGLE",
                SourceShape = shape.SharedShape != null ? shape.SharedShape.FilePath : "-",
                TriangleIndex = triangleIndex,
                NormalY = triangle.NormalY,
                TriangleALocal = triangle.A,
                TriangleBLocal = triangle.B,
                TriangleCLocal = triangle.C,
                TriangleAWorld = Vector3.Transform(triangle.A, worldMatrix),
                TriangleBWorld = Vector3.Transform(triangle.B, worldMatrix),
                TriangleCWorld = Vector3.Transform(triangle.C, worldMatrix),
            };
        }

        /// <summary>
        /// Analysis runs outside the lock, so two threads may parse the same file at once. The
        /// second lock re-checks the cache so only the first result is stored and both callers
        /// receive it. A null result is stored too.
        /// </summary>
        private SurfaceShapeTemplate GetShapeTemplate(string shapeFilePath)
        {
            // Checked on every call, before the cache, so a path whose file is missing always
            // returns null and is never cached.
            if (string.IsNullOrEmpty(shapeFilePath) || !File.Exists(shapeFilePath))
                return null;

            lock (CacheLock)
            {
                SurfaceShapeTemplate template;
                if (ShapeCache.TryGetValue(shapeFilePath, out template))
                    return template;
            }

            var analyzed = AnalyzeShape(shapeFilePath);
            lock (CacheLock)
            {
                SurfaceShapeTemplate template;
                if (ShapeCache.TryGetValue(shapeFilePath, out template))
                    return template;
                ShapeCache.Add(shapeFilePath, analyzed);
                return analyzed;
            }
        }

        /// <summary>
        /// Reads only the first LOD control's first distance level. Triangles are collected from
        /// every sub-object and primitive, with each point moved into shape space through its
        /// matrix chain. Any exception while loading or reading the file gives null.
        /// </summary>
        private SurfaceShapeTemplate AnalyzeShape(string shapeFilePath)
        {
            try
            {
                var shapeFile = new ShapeFile(shapeFilePath, Viewer.Settings.SuppressShapeWarnings);
                if (shapeFile.shape.lod_controls == null || shapeFile.shape.lod_controls.Count == 0 ||
                    shapeFile.shape.lod_controls[0].distance_levels == null || shapeFile.shape.lod_controls[0].distance_levels.Count == 0)
                {
                    return null;
                }

                var distanceLevel = shapeFile.shape.lod_controls[0].distance_levels[0];
                var hierarchy = distanceLevel.distance_level_header.hierarchy;
                var triangles = new List<SurfaceTriangle>();
                var minimumGeometryY = float.MaxValue;
                var minX = float.MaxValue;
                var maxX = float.MinValue;
                var minZ = float.MaxValue;
                var maxZ = float.MinValue;

                foreach (var subObject in distanceLevel.sub_objects)
                {
                    foreach (var primitive in subObject.primitives)
                    {
                        // Each index that leads into the shape's tables is range-checked, and any
                        // element with an out-of-range index is skipped rather than failing the
                        // whole shape.
                        if (primitive.prim_state_idx < 0 || primitive.prim_state_idx >= shapeFile.shape.prim_states.Count)
                            continue;
                        var primState = shapeFile.shape.prim_states[primitive.prim_state_idx];
                        if (primState.ivtx_state < 0 || primState.ivtx_state >= shapeFile.shape.vtx_states.Count)
                            continue;
                        var vertexState = shapeFile.shape.vtx_states[primState.ivtx_state];
                        // One matrix chain applies to the whole primitive, found through its
                        // vertex state.
                        var matrixProduct = GetMatrixProduct(shapeFile, hierarchy, vertexState.imatrix);

                        foreach (var vertexIndex in primitive.indexed_trilist.vertex_idxs)
                        {
                            if (vertexIndex.a < 0 || vertexIndex.a >= subObject.vertices.Count ||
                                vertexIndex.b < 0 || vertexIndex.b >= subObject.vertices.Count ||
                                vertexIndex.c < 0 || vertexIndex.c >= subObject.vertices.Count)
                            {
                                continue;
                            }

                            var vertexA = subObject.vertices[vertexIndex.a];
                            var vertexB = subObject.vertices[vertexIndex.b];
                            var vertexC = subObject.vertices[vertexIndex.c];
                            if (vertexA.ipoint < 0 || vertexA.ipoint >= shapeFile.shape.points.Count ||
                                vertexB.ipoint < 0 || vertexB.ipoint >= shapeFile.shape.points.Count ||
                                vertexC.ipoint < 0 || vertexC.ipoint >= shapeFile.shape.points.Count)
                            {
                                continue;
                            }

                            var pointA = shapeFile.shape.points[vertexA.ipoint];
                            var pointB = shapeFile.shape.points[vertexB.ipoint];
                            var pointC = shapeFile.shape.points[vertexC.ipoint];

                            // Z is negated on every point to match the XNA-space matrices built by
                            // XnaMatrixFromMsts.
                            var a = Vector3.Transform(new Vector3(pointA.X, pointA.Y, -pointA.Z), matrixProduct);
                            var b = Vector3.Transform(new Vector3(pointB.X, pointB.Y, -pointB.Z), matrixProduct);
                            var c = Vector3.Transform(new Vector3(pointC.X, pointC.Y, -pointC.Z), matrixProduct);
                            // Updated before the degenerate and slope filters, so the foot offset
                            // reflects all valid geometry, including walls and undersides.
                            minimumGeometryY = Math.Min(minimumGeometryY, Math.Min(a.Y, Math.Min(b.Y, c.Y)));

                            var crossProduct = Vector3.Cross(b - a, c - a);
                            var crossLength = crossProduct.Length();
                            // Zero-area triangles are dropped, which also keeps the division by
                            // crossLength below away from zero.
                            if (crossLength < 0.00001f)
                                continue;

                            // float.MinValue marks "no usable vertex normal". The geometric normal
                            // is then used instead, taking its absolute Y so winding order does
                            // not matter.
                            var normalY = float.MinValue;
                            if (vertexA.inormal >= 0 && vertexA.inormal < shapeFile.shape.normals.Count &&
                                vertexB.inormal >= 0 && vertexB.inormal < shapeFile.shape.normals.Count &&
                                vertexC.inormal >= 0 && vertexC.inormal < shapeFile.shape.normals.Count)
                            {
                                var normalA = shapeFile.shape.normals[vertexA.inormal];
                                var normalB = shapeFile.shape.normals[vertexB.inormal];
                                var normalC = shapeFile.shape.normals[vertexC.inormal];
                                var normalSum = Vector3.TransformNormal(new Vector3(normalA.X, normalA.Y, -normalA.Z), matrixProduct) +
                                    Vector3.TransformNormal(new Vector3(normalB.X, normalB.Y, -normalB.Z), matrixProduct) +
                                    Vector3.TransformNormal(new Vector3(normalC.X, normalC.Y, -normalC.Z), matrixProduct);
                                // The averaged vertex normal keeps its sign, so a triangle whose
                                // normals point downward gets a negative Y and fails the slope
                                // test.
                                if (normalSum.LengthSquared() > 0.000001f)
                                {
                                    normalSum.Normalize();
                                    normalY = normalSum.Y;
                                }
                            }
                            if (normalY == float.MinValue)
                                normalY = Math.Abs(crossProduct.Y) / crossLength;
                            if (normalY < MinimumHorizontalNormalY)
                                continue;

                            // Twice the triangle's area projected onto XZ. Triangles almost
                            // edge-on from above are dropped because XZ barycentric sampling on
                            // them would be unstable.
                            if (Math.Abs(((b.X - a.X) * (c.Z - a.Z)) - ((b.Z - a.Z) * (c.X - a.X))) < 0.001f)
                                continue;

                            var triangle = new SurfaceTriangle(a, b, c, normalY);
                            triangles.Add(triangle);
                            minX = Math.Min(minX, triangle.MinX);
                            maxX = Math.Max(maxX, triangle.MaxX);
                            minZ = Math.Min(minZ, triangle.MinZ);
                            maxZ = Math.Max(maxZ, triangle.MaxZ);
                        }
                    }
                }

                // Still MaxValue only if no triangle passed the index checks. A shape with
                // geometry but no walkable triangles still gets a template, so its foot offset
                // remains available.
                if (minimumGeometryY == float.MaxValue)
                    return null;

                return new SurfaceShapeTemplate(triangles, minimumGeometryY, minX, maxX, minZ, maxZ);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Converts a shape matrix to the XNA frame with the Z axis flipped. Every entry that mixes
        /// Z with X or Y is negated, while M33 and the X/Y entries are kept.
        /// </summary>
        private static Matrix XnaMatrixFromMsts(Norvelin.Formats.Msts.matrix source)
        {
            var result = Matrix.Identity;
            result.M11 = source.AX;
            result.M12 = source.AY;
            result.M13 = -source.AZ;
            result.M21 = source.BX;
            result.M22 = source.BY;
            result.M23 = -source.BZ;
            result.M31 = -source.CX;
            result.M32 = -source.CY;
            result.M33 = source.CZ;
            result.M41 = source.DX;
            result.M42 = source.DY;
            result.M43 = -source.DZ;
            return result;
        }

        /// <summary>
        /// Walks from the given matrix up through its parents until the -1 root marker. Each parent
        /// is multiplied on the right, so with XNA row vectors the child transform is applied
        /// first. The 256-step guard ends a cyclic hierarchy, and any invalid index discards the
        /// whole chain and returns identity.
        /// </summary>
        private static Matrix GetMatrixProduct(ShapeFile shapeFile, int[] hierarchy, int matrixIndex)
        {
            var result = Matrix.Identity;
            var guard = 0;
            while (matrixIndex != -1 && guard++ < 256)
            {
                if (matrixIndex < 0 || matrixIndex >= shapeFile.shape.matrices.Count || hierarchy == null || matrixIndex >= hierarchy.Length)
                    return Matrix.Identity;
                result = result * XnaMatrixFromMsts(shapeFile.shape.matrices[matrixIndex]);
                matrixIndex = hierarchy[matrixIndex];
            }
            return result;
        }

        /// <summary>
        /// Interpolates Y at (x, z) from barycentric weights computed in the XZ plane. Example:
        /// A(0,1,0), B(2,1,0), C(0,3,2) and point (0.5, 0.5) give a denominator of 4 and weights
        /// 0.5, 0.25 and 0.25, so y = 0.5 + 0.25 + 0.75 = 1.5.
        /// </summary>
        private static bool TrySampleTriangleXZ(SurfaceTriangle triangle, float x, float z, out float y)
        {
            var denominator = ((triangle.B.Z - triangle.C.Z) * (triangle.A.X - triangle.C.X)) +
                ((triangle.C.X - triangle.B.X) * (triangle.A.Z - triangle.C.Z));
            if (Math.Abs(denominator) < 0.000001f)
            {
                y = 0;
                return false;
            }

            var barycentricA = (((triangle.B.Z - triangle.C.Z) * (x - triangle.C.X)) + ((triangle.C.X - triangle.B.X) * (z - triangle.C.Z))) / denominator;
            var barycentricB = (((triangle.C.Z - triangle.A.Z) * (x - triangle.C.X)) + ((triangle.A.X - triangle.C.X) * (z - triangle.C.Z))) / denominator;
            var barycentricC = 1f - barycentricA - barycentricB;
            // A small negative tolerance accepts points just outside an edge, so a point on a seam
            // between two triangles is not lost to rounding.
            const float epsilon = -0.002f;
            if (barycentricA < epsilon || barycentricB < epsilon || barycentricC < epsilon)
            {
                y = 0;
                return false;
            }

            y = (barycentricA * triangle.A.Y) + (barycentricB * triangle.B.Y) + (barycentricC * triangle.C.Y);
            return true;
        }

        /// <summary>
        /// Standard Möller–Trumbore ray/triangle test. u and v are barycentric coordinates with a
        /// 0.001 tolerance, and distance is measured along the given direction, which is normalized
        /// by the caller.
        /// </summary>
        private static bool TryIntersectRayTriangle(Vector3 origin, Vector3 direction, SurfaceTriangle triangle, out float distance)
        {
            var edge1 = triangle.B - triangle.A;
            var edge2 = triangle.C - triangle.A;
            var pVec = Vector3.Cross(direction, edge2);
            var determinant = Vector3.Dot(edge1, pVec);
            // A near-zero determinant means the ray runs parallel to the triangle's plane.
            if (Math.Abs(determinant) < 0.000001f)
            {
                distance = 0;
                return false;
            }

            var inverseDeterminant = 1f / determinant;
            var tVec = origin - triangle.A;
            var u = Vector3.Dot(tVec, pVec) * inverseDeterminant;
            if (u < -0.001f || u > 1.001f)
            {
                distance = 0;
                return false;
            }

            var qVec = Vector3.Cross(tVec, edge1);
            var v = Vector3.Dot(direction, qVec) * inverseDeterminant;
            if (v < -0.001f || u + v > 1.001f)
            {
                distance = 0;
                return false;
            }

            distance = Vector3.Dot(edge2, qVec) * inverseDeterminant;
            // Hits behind the ray origin are rejected.
            return distance >= 0;
        }

        /// <summary>
        /// Holds the walkable triangles of one shape file in local space, their XZ bounds and a
        /// grid that maps each cell to the triangles that may cover it.
        /// </summary>
        private sealed class SurfaceShapeTemplate
        {
            internal readonly List<SurfaceTriangle> SurfaceTriangles;
            internal readonly float MinimumGeometryY;
            private readonly float MinX;
            private readonly float MaxX;
            private readonly float MinZ;
            private readonly float MaxZ;
            private readonly List<int>[] Grid;

            internal SurfaceShapeTemplate(List<SurfaceTriangle> triangles, float minimumGeometryY, float minX, float maxX, float minZ, float maxZ)
            {
                SurfaceTriangles = triangles ?? new List<SurfaceTriangle>();
                MinimumGeometryY = minimumGeometryY;
                MinX = minX;
                MaxX = maxX;
                MinZ = minZ;
                MaxZ = maxZ;
                // The grid array is always allocated, but its cells stay null when there are no
                // triangles or no bounds.
                Grid = new List<int>[GridSize * GridSize];

                if (SurfaceTriangles.Count == 0 || minX == float.MaxValue || minZ == float.MaxValue)
                    return;

                // Clamped to 0.001 so a shape that is flat along one axis cannot cause a division
                // by zero.
                var width = Math.Max(0.001f, MaxX - MinX);
                var depth = Math.Max(0.001f, MaxZ - MinZ);
                for (int triangleIndex = 0; triangleIndex < SurfaceTriangles.Count; triangleIndex++)
                {
                    var triangle = SurfaceTriangles[triangleIndex];
                    // Each triangle is added to every cell its XZ bounding box overlaps, so one
                    // triangle can appear in several cells.
                    var minCellX = ClampCell((int)Math.Floor(((triangle.MinX - MinX) / width) * GridSize));
                    var maxCellX = ClampCell((int)Math.Floor(((triangle.MaxX - MinX) / width) * GridSize));
                    var minCellZ = ClampCell((int)Math.Floor(((triangle.MinZ - MinZ) / depth) * GridSize));
                    var maxCellZ = ClampCell((int)Math.Floor(((triangle.MaxZ - MinZ) / depth) * GridSize));

                    for (int cellZ = minCellZ; cellZ <= maxCellZ; cellZ++)
                    {
                        for (int cellX = minCellX; cellX <= maxCellX; cellX++)
                        {
                            var gridIndex = (cellZ * GridSize) + cellX;
                            if (Grid[gridIndex] == null)
                                Grid[gridIndex] = new List<int>();
                            Grid[gridIndex].Add(triangleIndex);
                        }
                    }
                }
            }

            /// <summary>
            /// Example: X bounds 0 to 12 with x = 7 gives cell (7 / 12) × 24 = 14. x exactly at
            /// MaxX gives 24, which is clamped to 23. A cell with no triangles returns null.
            /// </summary>
            internal List<int> GetCell(float x, float z)
            {
                if (SurfaceTriangles.Count == 0 || x < MinX || x > MaxX || z < MinZ || z > MaxZ)
                    return null;

                var width = Math.Max(0.001f, MaxX - MinX);
                var depth = Math.Max(0.001f, MaxZ - MinZ);
                var cellX = ClampCell((int)Math.Floor(((x - MinX) / width) * GridSize));
                var cellZ = ClampCell((int)Math.Floor(((z - MinZ) / depth) * GridSize));
                return Grid[(cellZ * GridSize) + cellX];
            }

            /// <summary>
            /// Keeps a computed cell index within 0 to GridSize − 1. Coordinates on the upper bound
            /// would otherwise index one past the last cell.
            /// </summary>
            private static int ClampCell(int value)
            {
                if (value < 0)
                    return 0;
                if (value >= GridSize)
                    return GridSize - 1;
                return value;
            }
        }

        /// <summary>
        /// One walkable triangle in shape space, with its normal Y and XZ bounds computed once for
        /// building the grid.
        /// </summary>
        private sealed class SurfaceTriangle
        {
            internal readonly Vector3 A;
            internal readonly Vector3 B;
            internal readonly Vector3 C;
            internal readonly float NormalY;
            internal readonly float MinX;
            internal readonly float MaxX;
            internal readonly float MinZ;
            internal readonly float MaxZ;

            internal SurfaceTriangle(Vector3 a, Vector3 b, Vector3 c, float normalY)
            {
                A = a;
                B = b;
                C = c;
                NormalY = normalY;
                MinX = Math.Min(a.X, Math.Min(b.X, c.X));
                MaxX = Math.Max(a.X, Math.Max(b.X, c.X));
                MinZ = Math.Min(a.Z, Math.Min(b.Z, c.Z));
                MaxZ = Math.Max(a.Z, Math.Max(b.Z, c.Z));
            }
        }
    }

    /// <summary>
    /// Result of a surface query. SourceKind is "TRIANGLE" for a shape hit or "TERRAIN" for the
    /// fallback, and a terrain hit leaves the triangle corners at their defaults.
    /// </summary>
    internal sealed class PlatformSurfaceHit
    {
        internal float SurfaceY;
        /// <summary>
        /// SurfaceY minus the track height passed to the query, always within the accepted band
        /// when a hit is returned.
        /// </summary>
        internal float HeightAboveTrack;
        internal string SourceKind;
        internal string SourceShape;
        internal int TriangleIndex;
        internal float NormalY;
        internal Vector3 TriangleALocal;
        internal Vector3 TriangleBLocal;
        internal Vector3 TriangleCLocal;
        internal Vector3 TriangleAWorld;
        internal Vector3 TriangleBWorld;
        internal Vector3 TriangleCWorld;
    }
}
