/*
 * Drives the roof-edge rain spray for cars of the player's train. The first Update that finds a
 * player-driven train builds two particle emitters at each roof end. Roof positions come from the
 * shared vehicle surface geometry, or from the car's length, width and height when that geometry
 * is unavailable. After that, every Update turns speed, rain intensity and surface wetness into
 * emission rate, velocity, lift, duration and colour for all four emitters. Mark has effect only
 * after Update has created the emitters. A separate mesh-scanning roof finder keeps static
 * per-path caches of results it found and shape paths it failed on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;

namespace Norvelin.Viewer3D.RollingStock
{
    // Roof-edge rain cascade. Width, length and height fall back to the
    // equipment values when the roof geometry is not available.
    public sealed class RoofRainSprayController
    {
        /// <summary>
        /// Shared by all instances through static storage and keyed by shape file path, ignoring
        /// case, so a shape is scanned at most once.
        /// </summary>
        static readonly Dictionary<string, RoofGeometry> RoofGeometryCache =
            new Dictionary<string, RoofGeometry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Shape paths whose scan failed or threw. Listing them here stops the shape file from
        /// being parsed again on later calls.
        /// </summary>
        static readonly HashSet<string> RoofGeometryMissing =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Roof ends along Z, half the nozzle spacing across X, and nozzle height. These are
        /// positions relative to the car, and they become emitter positions in CreatePair.
        /// </summary>
        struct RoofGeometry
        {
            public float FrontZ;
            public float RearZ;
            public float HalfWidth;
            public float RoofY;
        }

        readonly Viewer Viewer;
        readonly MSTSWagon Car;
        readonly VehicleWeatherSurfaceState SurfaceState;
        readonly PoseableShape MainShape;
        /// <summary>
        /// Set only after both emitter pairs exist, so once it is true each list holds exactly two
        /// emitters.
        /// </summary>
        bool EmittersInitialized;
        readonly List<WheelWeatherParticleEmitterViewer> FrontEmitters = new List<WheelWeatherParticleEmitterViewer>();
        readonly List<WheelWeatherParticleEmitterViewer> RearEmitters = new List<WheelWeatherParticleEmitterViewer>();

        public RoofRainSprayController(Viewer viewer, MSTSWagon car, VehicleWeatherSurfaceState surfaceState, PoseableShape mainShape)
        {
            Viewer = viewer;
            Car = car;
            SurfaceState = surfaceState;
            MainShape = mainShape;
        }

        /// <summary>
        /// Creates the emitters lazily and reports whether there are any to drive. Update calls it
        /// first and does nothing else when it returns false.
        /// </summary>
        bool EnsureEmitters()
        {
            if (EmittersInitialized)
                return FrontEmitters.Count > 0 || RearEmitters.Count > 0;
            // The flag stays false on this path, so the check is repeated on every Update until
            // the car belongs to a player-driven train.
            if (Viewer == null || Car == null || SurfaceState == null || MainShape == null ||
                Car.Train == null || !Car.Train.IsPlayerDriven)
                return false;

            RoofGeometry geometry;
            // Narrowing the measured half width by 0.88 pulls the nozzles inside the roof edge,
            // and the clamps bound both values. For example, a roof half width of 1.5 gives 1.32,
            // and a roof at 4.2 gives a nozzle height of 4.21.
            if (VehicleSurfaceGeometryCache.TryGet(MainShape, Car, out VehicleSurfaceGeometry surfaceGeometry))
            {
                geometry = new RoofGeometry
                {
                    FrontZ = surfaceGeometry.RoofMaxZ,
                    RearZ = surfaceGeometry.RoofMinZ,
                    HalfWidth = MathHelper.Clamp(surfaceGeometry.RoofHalfWidth * 0.88f, 0.55f, 1.65f),
                    RoofY = MathHelper.Clamp(surfaceGeometry.RoofY + 0.01f, 1.6f, 6.5f)
                };
            }
            else
            {
                // The fallback uses car dimensions. For a 20 m long, 3 m wide, 4.2 m high car, the
                // ends are at ±9.2, the half width is 1.29 and the height is 3.86.
                geometry = new RoofGeometry
                {
                    FrontZ = MathHelper.Clamp(Car.CarLengthM * 0.46f, 1.5f, 14f),
                    RearZ = -MathHelper.Clamp(Car.CarLengthM * 0.46f, 1.5f, 14f),
                    HalfWidth = MathHelper.Clamp(Car.CarWidthM * 0.43f, 0.7f, 1.65f),
                    RoofY = MathHelper.Clamp(Car.CarHeightM - 0.34f, 1.8f, 5.2f)
                };
            }

            string texture = Path.Combine(Viewer.ContentPath, "FX\\dieselsmoke.ace");
            // A direction of +1 aims the front pair toward +Z and -1 aims the rear pair toward -Z.
            // The nozzle width is 0.30 for both pairs.
            CreatePair(FrontEmitters, geometry.FrontZ, geometry.HalfWidth, geometry.RoofY, 1f, 0.30f, texture);
            CreatePair(RearEmitters, geometry.RearZ, geometry.HalfWidth, geometry.RoofY, -1f, 0.30f, texture);
            EmittersInitialized = true;
            return true;
        }

        /// <summary>
        /// Scans the shape's mesh for the highest horizontal slice that is broad and long enough to
        /// be a roof. Any exception during parsing or scanning is caught and recorded as a miss.
        /// </summary>
        bool TryGetRoofGeometry(PoseableShape runtimeShape, out RoofGeometry geometry)
        {
            geometry = default(RoofGeometry);
            if (runtimeShape == null || runtimeShape.SharedShape == null ||
                string.IsNullOrEmpty(runtimeShape.SharedShape.FilePath))
                return false;

            string key = runtimeShape.SharedShape.FilePath;
            if (RoofGeometryCache.TryGetValue(key, out geometry))
                return true;
            // A recorded miss returns false straight away without reopening the file.
            if (RoofGeometryMissing.Contains(key))
                return false;

            try
            {
                ShapeFile template = new ShapeFile(key, true);
                if (template.shape == null || template.shape.lod_controls.Count == 0 ||
                    template.shape.lod_controls[0].distance_levels.Count == 0)
                {
                    RoofGeometryMissing.Add(key);
                    return false;
                }

                List<Vector3> points = new List<Vector3>(2048);
                // Only the first distance level of the first LOD control is scanned.
                distance_level level = template.shape.lod_controls[0].distance_levels[0];
                List<string> matrixNames = runtimeShape.SharedShape.MatrixNames;
                foreach (sub_object subObject in level.sub_objects)
                {
                    foreach (primitive primitive in subObject.primitives)
                    {
                        // Primitives and vertices that have out-of-range indices are skipped
                        // silently, not treated as errors.
                        if (primitive.prim_state_idx < 0 || primitive.prim_state_idx >= template.shape.prim_states.Count)
                            continue;
                        prim_state primState = template.shape.prim_states[primitive.prim_state_idx];
                        if (primState.ivtx_state < 0 || primState.ivtx_state >= template.shape.vtx_states.Count)
                            continue;
                        int matrixIndex = template.shape.vtx_states[primState.ivtx_state].imatrix;
                        if (matrixIndex < 0 || runtimeShape.XNAMatrices == null || matrixIndex >= runtimeShape.XNAMatrices.Length)
                            continue;
                        string matrixName = matrixNames != null && matrixIndex < matrixNames.Count
                            ? matrixNames[matrixIndex] ?? string.Empty : string.Empty;
                        string matrixUpper = matrixName.ToUpperInvariant();
                        // Geometry on matrices whose names start with PANTO or contain PANTOGRAPH
                        // is excluded, so pantograph parts never count as roof.
                        if (matrixUpper.StartsWith("PANTO", StringComparison.Ordinal) ||
                            matrixUpper.Contains("PANTOGRAPH"))
                            continue;

                        Matrix matrix = GetShapeProduct(runtimeShape, matrixIndex);
                        foreach (vertex_idx triVertex in primitive.indexed_trilist.vertex_idxs)
                        {
                            int[] vertexIndices = { triVertex.a, triVertex.b, triVertex.c };
                            foreach (int vertexIndex in vertexIndices)
                            {
                                if (vertexIndex < 0 || vertexIndex >= subObject.vertices.Count)
                                    continue;
                                vertex vertex = subObject.vertices[vertexIndex];
                                if (vertex.ipoint < 0 || vertex.ipoint >= template.shape.points.Count)
                                    continue;
                                point point = template.shape.points[vertex.ipoint];
                                // Z is negated before the point is placed through its matrix
                                // chain.
                                Vector3 point3d = new Vector3(point.X, point.Y, -point.Z);
                                Vector3 transformed = Vector3.Transform(point3d, matrix);
                                // Keeps only points inside a box around the car, from -1.5 to 8 in
                                // height, within 6 sideways and within 40 along the length.
                                // Outliers far from the body are dropped.
                                if (transformed.Y > -1.5f && transformed.Y < 8.0f &&
                                    Math.Abs(transformed.X) < 6.0f && Math.Abs(transformed.Z) < 40.0f)
                                {
                                    points.Add(transformed);
                                }
                            }
                        }
                    }
                }

                // Fewer than 24 usable points is treated as no roof.
                if (points.Count < 24)
                {
                    RoofGeometryMissing.Add(key);
                    return false;
                }

                // Equipment data is preferred for width and length; the mesh
                // span is used only when the equipment values are missing.
                float equipmentWidth = Car.CarWidthM > 1f ? Car.CarWidthM : GetSpan(points, true);
                float equipmentLength = Car.CarLengthM > 3f ? Car.CarLengthM : GetSpan(points, false);

                // Scan downwards from the highest points for the first
                // horizontal slice that is wide and long enough to be the roof.
                float maxY = float.MinValue;
                float minY = float.MaxValue;
                for (int i = 0; i < points.Count; i++)
                {
                    maxY = Math.Max(maxY, points[i].Y);
                    minY = Math.Min(minY, points[i].Y);
                }

                float roofMetricY = float.NaN;
                // Steps down in 0.05 increments from the highest point. The scan stops at 1.2
                // above the lowest point or at 1.8, whichever is higher. Each slice spans from
                // 0.28 below to 0.035 above the step height.
                for (float sliceY = maxY; sliceY >= Math.Max(minY + 1.2f, 1.8f); sliceY -= 0.05f)
                {
                    float sliceMin = sliceY - 0.28f;
                    float sliceMax = sliceY + 0.035f;
                    float minX = float.MaxValue, maxX = float.MinValue;
                    float minZ = float.MaxValue, maxZ = float.MinValue;
                    int count = 0;
                    for (int i = 0; i < points.Count; i++)
                    {
                        Vector3 point = points[i];
                        if (point.Y < sliceMin || point.Y > sliceMax)
                            continue;
                        minX = Math.Min(minX, point.X); maxX = Math.Max(maxX, point.X);
                        minZ = Math.Min(minZ, point.Z); maxZ = Math.Max(maxZ, point.Z);
                        count++;
                    }
                    if (count < 12)
                        continue;
                    float sliceWidth = maxX - minX;
                    float sliceLength = maxZ - minZ;
                    // The first slice that passes wins. For a 3 m wide, 20 m long car, a slice
                    // must span at least 1.44 across and 8.4 along.
                    if (sliceWidth >= Math.Max(0.9f, equipmentWidth * 0.48f) &&
                        sliceLength >= Math.Max(2.5f, equipmentLength * 0.42f))
                    {
                        roofMetricY = sliceY;
                        break;
                    }
                }
                if (float.IsNaN(roofMetricY))
                {
                    RoofGeometryMissing.Add(key);
                    return false;
                }

                // Collects points in a slightly wider band around the chosen height: 0.34 below to
                // 0.05 above.
                List<float> roofXs = new List<float>();
                List<float> roofZs = new List<float>();
                for (int i = 0; i < points.Count; i++)
                {
                    Vector3 point = points[i];
                    if (point.Y < roofMetricY - 0.34f || point.Y > roofMetricY + 0.05f)
                        continue;
                    roofXs.Add(point.X);
                    roofZs.Add(point.Z);
                }
                if (roofXs.Count < 12 || roofZs.Count < 12)
                {
                    RoofGeometryMissing.Add(key);
                    return false;
                }
                roofXs.Sort();
                roofZs.Sort();
                // Trimming to the 4th and 96th percentiles discards stray side points. The Z
                // extremes below are taken untrimmed.
                float sideMin = Percentile(roofXs, 0.04f);
                float sideMax = Percentile(roofXs, 0.96f);
                float roofMinZ = roofZs[0];
                float roofMaxZ = roofZs[roofZs.Count - 1];
                float localLengthSpan = roofMaxZ - roofMinZ;
                if (localLengthSpan < 2f || localLengthSpan > 40f)
                {
                    RoofGeometryMissing.Add(key);
                    return false;
                }
                // Ends are moved inward slightly. A 20 m span gives 20 × 0.0035 = 0.07, inside the
                // 0.015 to 0.08 bounds.
                float endInset = MathHelper.Clamp(localLengthSpan * 0.0035f, 0.015f, 0.08f);
                float frontZ = roofMaxZ - endInset;
                float rearZ = roofMinZ + endInset;
                float centerX = (sideMin + sideMax) * 0.5f;
                float halfWidth = (sideMax - sideMin) * 0.5f;
                // An off-centre roof falls back to the equipment width.
                halfWidth = MathHelper.Clamp(Math.Abs(halfWidth) * 0.88f, 0.55f, 1.65f);
                // If the roof centre sits more than 0.35 off the car axis, the half width comes
                // from the car width. A 3 m car gives 1.2.
                if (Math.Abs(centerX) > 0.35f)
                    halfWidth = MathHelper.Clamp(Car.CarWidthM * 0.40f, 0.55f, 1.65f);

                geometry = new RoofGeometry
                {
                    FrontZ = frontZ,
                    RearZ = rearZ,
                    HalfWidth = halfWidth,
                    RoofY = MathHelper.Clamp(roofMetricY + 0.01f, 1.6f, 6.5f)
                };
                RoofGeometryCache[key] = geometry;
                return true;
            }
            catch
            {
                RoofGeometryMissing.Add(key);
                return false;
            }
        }

        /// <summary>
        /// Returns the extent along X or Z. For an empty list, max stays below min, so the result
        /// is 0.
        /// </summary>
        static float GetSpan(List<Vector3> points, bool xAxis)
        {
            float min = float.MaxValue;
            float max = float.MinValue;
            for (int i = 0; i < points.Count; i++)
            {
                float value = xAxis ? points[i].X : points[i].Z;
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
            return max > min ? max - min : 0f;
        }

        /// <summary>
        /// Expects an ascending list. For 101 values and fraction 0.04, the index is round(100 ×
        /// 0.04) = 4. An empty or null list gives 0.
        /// </summary>
        static float Percentile(List<float> sorted, float fraction)
        {
            if (sorted == null || sorted.Count == 0)
                return 0f;
            int index = (int)Math.Round((sorted.Count - 1) * MathHelper.Clamp(fraction, 0f, 1f));
            return sorted[Math.Max(0, Math.Min(sorted.Count - 1, index))];
        }

        /// <summary>
        /// Multiplies the matrix by each ancestor in turn, child first, to get the full transform.
        /// The guard caps the walk at the matrix count, so a looping hierarchy still ends.
        /// </summary>
        static Matrix GetShapeProduct(PoseableShape shape, int index)
        {
            Matrix product = shape.XNAMatrices[index];
            int parent = GetParent(shape, index);
            int guard = 0;
            while (parent >= 0 && parent < shape.XNAMatrices.Length && parent != index &&
                   guard++ < shape.XNAMatrices.Length)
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
        /// Returns -1 when there is no hierarchy, the index is out of range, or the stored parent
        /// is not a valid matrix index. The -1 ends the walk in GetShapeProduct.
        /// </summary>
        static int GetParent(PoseableShape shape, int index)
        {
            if (shape.Hierarchy == null || index < 0 || index >= shape.Hierarchy.Length)
                return -1;
            int parent = shape.Hierarchy[index];
            return parent >= 0 && parent < shape.XNAMatrices.Length ? parent : -1;
        }

        /// <summary>
        /// Places one emitter at each roof side. Each emitter points outward (±0.30 in X), slightly
        /// upward, and mostly along the given Z direction, with the vector normalised to unit
        /// length. Both emitters get the same texture and are added to the target list.
        /// </summary>
        void CreatePair(List<WheelWeatherParticleEmitterViewer> target, float z, float halfWidth, float roofY,
            float longitudinalDirection, float nozzleWidth, string texture)
        {
            WheelWeatherEmitterData leftData = new WheelWeatherEmitterData(new Vector3(-halfWidth, roofY, z),
                Vector3.Normalize(new Vector3(-0.30f, 0.18f, 0.94f * longitudinalDirection)), nozzleWidth);
            WheelWeatherEmitterData rightData = new WheelWeatherEmitterData(new Vector3(halfWidth, roofY, z),
                Vector3.Normalize(new Vector3(0.30f, 0.18f, 0.94f * longitudinalDirection)), nozzleWidth);
            WheelWeatherParticleEmitterViewer left = new WheelWeatherParticleEmitterViewer(Viewer, leftData,
                Car.WorldPosition, 56);
            WheelWeatherParticleEmitterViewer right = new WheelWeatherParticleEmitterViewer(Viewer, rightData,
                Car.WorldPosition, 56);
            left.Initialize(texture);
            right.Initialize(texture);
            target.Add(left);
            target.Add(right);
        }

        /// <summary>
        /// When emitters exist, recomputes the spray settings every frame from car speed, weather
        /// and shared surface state, then passes them to both pairs.
        /// </summary>
        public void Update(RenderFrame frame, ElapsedTime elapsedTime)
        {
            if (!EnsureEmitters())
                return;

            bool playerDrivenCar = Car.Train != null && Car.Train.IsPlayerDriven;
            float speed = Car.AbsSpeedMpS;
            // Any known tunnel front position counts as being in a tunnel, and that switches
            // output off.
            bool inTunnel = Car.CarTunnelData.FrontPositionBeyondStartOfTunnel.HasValue;
            bool raining = Car.Simulator != null && Car.Simulator.WeatherType == WeatherType.Rain;
            float rainIntensity = raining
                ? MathHelper.Clamp(SurfaceState.RainIntensity, 0f, 1f)
                : 0f;
            float cameraDistanceSq = Viewer.Camera != null
                ? WorldLocation.GetDistanceSquared(Car.WorldPosition.WorldLocation, Viewer.Camera.CameraWorldLocation)
                : float.MaxValue;
            // Compares squared distances, so output needs the camera within 300 units of the car.
            // With no camera, the distance is treated as maximal and output stays off.
            bool cameraNearby = cameraDistanceSq < 90000f;

            // The three ramps multiply. Speed 25.7 gives 0.5, rain 0.6 gives 0.5 and wetness 0.41
            // gives 0.5. That makes outputFraction 0.5 × 0.5 × (0.35 + 0.325) ≈ 0.169.
            float speedScale = SmoothStep01((speed - 13.9f) / 23.6f);
            float rainScale = SmoothStep01((rainIntensity - 0.30f) / 0.60f);
            float wetnessScale = SmoothStep01((SurfaceState.Wetness - 0.12f) / 0.58f);
            float outputFraction = playerDrivenCar && !inTunnel && cameraNearby && raining
                ? speedScale * rainScale * (0.35f + 0.65f * wetnessScale)
                : 0f;
            // The rate is forced to 0 when the output is negligible or the car is almost stopped.
            // Otherwise it runs from 1.5 to 9.5. The fraction of 0.169 above gives 2.85.
            float rate = outputFraction > 0.002f && Math.Abs(Car.SpeedMpS) > 0.5f
                ? 1.5f + 8.0f * outputFraction
                : 0f;

            float lift = 0.30f + 0.24f * speedScale + 0.06f * rainScale;
            float initialVelocity = 3.0f + speed * 0.18f;
            float sprayDuration = 0.025f + 0.06f * speedScale;
            float splashDuration = 0.025f + 0.075f * outputFraction;
            // Alpha ranges from 78 to 130 with output. A fraction of 0.169 gives 86.
            byte alpha = (byte)MathHelper.Clamp(78f + 52f * outputFraction, 0f, 255f);
            Color color = new Color(208, 222, 232, alpha);

            // Both pairs get identical settings. They differ only in position and direction, which
            // were fixed at creation.
            UpdatePair(FrontEmitters, rate, initialVelocity, sprayDuration, color, lift, splashDuration, frame, elapsedTime);
            UpdatePair(RearEmitters, rate, initialVelocity, sprayDuration, color, lift, splashDuration, frame, elapsedTime);
        }

        static float SmoothStep01(float value)
        {
            value = MathHelper.Clamp(value, 0f, 1f);
            return value * value * (3f - 2f * value);
        }

        /// <summary>
        /// Each emitter's spray settings are set before PrepareFrame, so the frame uses this
        /// update's values.
        /// </summary>
        static void UpdatePair(List<WheelWeatherParticleEmitterViewer> emitters, float rate,
            float initialVelocity, float duration, Color color, float lift, float turbulence,
            RenderFrame frame, ElapsedTime elapsedTime)
        {
            foreach (WheelWeatherParticleEmitterViewer emitter in emitters)
            {
                emitter.SetWeatherSprayOutput(initialVelocity, rate, duration, color, lift, turbulence);
                emitter.PrepareFrame(frame, elapsedTime);
            }
        }

        /// <summary>
        /// Before the emitters are created, both lists are empty and this does nothing.
        /// </summary>
        public void Mark()
        {
            foreach (WheelWeatherParticleEmitterViewer emitter in FrontEmitters)
                emitter.Mark();
            foreach (WheelWeatherParticleEmitterViewer emitter in RearEmitters)
                emitter.Mark();
        }
    }
}
