/*
 * Finds roofed structures near station platforms and uses them to cut rain and snow, both in the
 * precipitation shader and in a per-vehicle exposure figure. Platform points are gathered per
 * world file from its platform objects or, if it has none, from track database platform items in
 * the surrounding 3×3 tiles. Static objects near those points become deferred occluders, and
 * PublishWorldFiles flattens them into one array. Occluders within the selection radius of a query
 * are initialized lazily from a cached shape analysis that reduces the shape to a 12×24 grid of
 * roof heights. The chosen occluder's data is uploaded to the shader, and upload state is cached
 * so repeated frames skip redundant writes. LoadCacheLock serializes access to the platform index
 * and the shape template cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NORVELIN.Common;
using Norvelin.Formats.Msts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Norvelin.Viewer3D.FENLELIX
{
    /// <summary>
    /// Derives and applies FENLELIX station-platform roof coverage for weather particle occlusion.
    /// </summary>
    internal sealed class StationCoverController
    {
        /// <summary>
        /// A static object counts as a cover candidate only when its origin lies within this
        /// horizontal distance of some platform point; the squared value, 202,500, is what gets
        /// compared.
        /// </summary>
        const float StationCoverObjectRadiusM = 450f;
        /// <summary>
        /// Occluders are initialized and selected only within this horizontal distance of the
        /// reference location; the squared value, 302,500, is what gets compared.
        /// </summary>
        const float StationCoverSelectionRadiusM = 550f;

        readonly Viewer Viewer;
        readonly object LoadCacheLock = new object();
        /// <summary>
        /// Keys ignore case, so one shape path in different casing shares one analysis. A null
        /// result from a failed analysis is stored as well, so that shape is not parsed again.
        /// </summary>
        readonly Dictionary<string, StationCoverShapeTemplate> ShapeTemplateCache = new Dictionary<string, StationCoverShapeTemplate>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Built once on first need by GetPlatformIndex and keyed by GetTileKey; it stays null
        /// while the track database is unavailable.
        /// </summary>
        Dictionary<long, StationCoverPoint[]> PlatformIndex;

        /// <summary>
        /// Replaced as a whole by PublishWorldFiles. Readers copy the reference into a local before
        /// iterating, so each pass sees one array.
        /// </summary>
        StationCoverOccluder[] Occluders = new StationCoverOccluder[0];
        PrecipitationShader BoundShader;
        EffectParameter TileAndActiveParameter;
        EffectParameter WorldAabbParameter;
        EffectParameter LocalBoundsParameter;
        EffectParameter WorldToLocalXParameter;
        EffectParameter WorldToLocalYParameter;
        EffectParameter WorldToLocalZParameter;
        EffectParameter RoofMapParameter;
        /// <summary>
        /// LastRoofMap is compared by reference to skip re-uploading the same array.
        /// ShaderStateInitialized and ShaderActive record what was last written to the
        /// tile-and-active parameter. ShaderUploadFailed stays set after an exception until a
        /// different shader is bound.
        /// </summary>
        Vector4[] LastRoofMap;
        StationCoverOccluder LastActiveOccluder;
        bool ShaderStateInitialized;
        bool ShaderActive;
        bool ShaderUploadFailed;

        internal StationCoverController(Viewer viewer)
        {
            Viewer = viewer;
        }

        /// <summary>
        /// Returns the platform points for one world file. Only objects whose exact type is
        /// PlatformObj and that have a position count. Orientation comes from Matrix3x3 when
        /// present, otherwise from QDirection, and an object with neither is skipped. A null world
        /// file yields an empty context.
        /// </summary>
        internal StationCoverLoadContext CreateLoadContext(Norvelin.Formats.Msts.WorldFile worldFile)
        {
            var platforms = new List<StationCoverPoint>();
            if (worldFile == null)
                return new StationCoverLoadContext(platforms);

            if (worldFile != null && worldFile.Tr_Worldfile != null)
            {
                foreach (WorldObject item in worldFile.Tr_Worldfile)
                {
                    if (item.GetType() != typeof(PlatformObj) || item.Position == null)
                        continue;

                    NORVELIN.Common.WorldPosition position;
                    if (item.Matrix3x3 != null)
                        position = WorldPositionFromMSTSLocation(worldFile.TileX, worldFile.TileZ, item.Position, item.Matrix3x3);
                    else if (item.QDirection != null)
                        position = WorldPositionFromMSTSLocation(worldFile.TileX, worldFile.TileZ, item.Position, item.QDirection);
                    else
                        continue;
                    // M43 holds the negated MSTS Z because WorldPositionFromMSTSLocation flips Z.
                    // Negating it again stores Z in the same sense as track database points, which
                    // IsNearStationPlatform compares against.
                    platforms.Add(new StationCoverPoint(position.TileX, position.TileZ, position.XNAMatrix.M41, -position.XNAMatrix.M43));
                }
            }

            // Fallback used only when the file itself gave no usable platform. For example, tile
            // (10, -3) collects index entries for tiles X 9 to 11 and Z -4 to -2.
            if (platforms.Count == 0)
                AddIndexedPlatformPoints(worldFile.TileX, worldFile.TileZ, platforms);

            return new StationCoverLoadContext(platforms);
        }

        /// <summary>
        /// Appends indexed platform points from the nine tiles centred on the given tile. Nothing
        /// is added if the index cannot be built.
        /// </summary>
        void AddIndexedPlatformPoints(int tileX, int tileZ, List<StationCoverPoint> points)
        {
            var index = GetPlatformIndex();
            if (index == null || points == null)
                return;

            for (int tileZOffset = -1; tileZOffset <= 1; tileZOffset++)
            {
                for (int tileXOffset = -1; tileXOffset <= 1; tileXOffset++)
                {
                    StationCoverPoint[] candidates;
                    if (index.TryGetValue(GetTileKey(tileX + tileXOffset, tileZ + tileZOffset), out candidates))
                        for (int i = 0; i < candidates.Length; i++)
                            points.Add(candidates[i]);
                }
            }
        }

        /// <summary>
        /// Builds the per-tile index under the lock the first time it can. When the track database
        /// or its item table is missing it returns null without caching anything, so a later call
        /// tries again.
        /// </summary>
        Dictionary<long, StationCoverPoint[]> GetPlatformIndex()
        {
            lock (LoadCacheLock)
            {
                if (PlatformIndex != null)
                    return PlatformIndex;

                if (Viewer.Simulator.TDB == null || Viewer.Simulator.TDB.TrackDB == null || Viewer.Simulator.TDB.TrackDB.TrItemTable == null)
                    return null;

                var byTile = new Dictionary<long, List<StationCoverPoint>>();
                foreach (TrItem item in Viewer.Simulator.TDB.TrackDB.TrItemTable)
                {
                    PlatformItem platform = item as PlatformItem;
                    if (platform == null)
                        continue;

                    long key = GetTileKey(platform.TileX, platform.TileZ);
                    List<StationCoverPoint> points;
                    if (!byTile.TryGetValue(key, out points))
                    {
                        points = new List<StationCoverPoint>();
                        byTile.Add(key, points);
                    }
                    // The item's X and Z are stored unchanged, in the same frame as the points
                    // CreateLoadContext builds from world files.
                    points.Add(new StationCoverPoint(platform.TileX, platform.TileZ, platform.X, platform.Z));
                }

                var arrays = new Dictionary<long, StationCoverPoint[]>(byTile.Count);
                foreach (KeyValuePair<long, List<StationCoverPoint>> pair in byTile)
                    arrays.Add(pair.Key, pair.Value.ToArray());

                PlatformIndex = arrays;
                return PlatformIndex;
            }
        }

        /// <summary>
        /// Puts X in the high 32 bits and Z, cast to unsigned, in the low 32 bits, so a negative Z
        /// cannot sign-extend over X. For example, (1, -1) becomes 0x1_FFFFFFFF.
        /// </summary>
        static long GetTileKey(int tileX, int tileZ)
        {
            return ((long)tileX << 32) | (uint)tileZ;
        }

        /// <summary>
        /// Only objects whose exact type is StaticObj and that lie near a platform of the context
        /// are kept. The occluder is created without reading the shape file, and it is appended to
        /// target only when creation succeeds.
        /// </summary>
        internal void TryAddCandidate(StationCoverLoadContext context, WorldObject worldObject, NORVELIN.Common.WorldPosition worldPosition,
            string shapeFilePath, ShapeDescriptorFile shapeDescriptor, List<StationCoverOccluder> target)
        {
            if (context == null || target == null || worldObject == null || shapeFilePath == null)
                return;
            if (worldObject.GetType() != typeof(StaticObj))
                return;
            if (!IsNearStationPlatform(worldPosition, context.Platforms))
                return;

            StationCoverOccluder occluder = CreateDeferredOccluder(shapeFilePath, shapeDescriptor, worldPosition);
            if (occluder != null)
                target.Add(occluder);
        }

        internal void PublishWorldFiles(IEnumerable<WorldFile> worldFiles)
        {
            // Each world file's StationCoverOccluders are concatenated into a new array, and a
            // null sequence clears all occluders.
            Occluders = worldFiles == null ? new StationCoverOccluder[0] : worldFiles.SelectMany(wf => wf.StationCoverOccluders).ToArray();
        }

        [CallOnThread("Render")]
        internal void ConfigurePrecipitationShader(PrecipitationShader shader, WorldLocation reference)
        {
            if (shader == null)
                return;

            var weatherType = Viewer.Simulator.WeatherType;
            if ((weatherType != WeatherType.Rain && weatherType != WeatherType.Snow) || Viewer.Simulator.Weather == null ||
                Viewer.Simulator.Weather.PricipitationIntensityPPSPM2 <= 0f)
            {
                DisableShader(shader);
                return;
            }

            StationCoverOccluder occluder;
            if (!TryGetActiveOccluder(reference, out occluder))
            {
                DisableShader(shader);
                return;
            }

            StationCoverShaderData shaderData = occluder.ShaderData;
            if (!BindShaderParameters(shader) || ShaderUploadFailed || shaderData.RoofMap == null || shaderData.RoofMap.Length != 72)
            {
                DisableShader(shader);
                return;
            }

            // The same occluder is still active, so the parameters already hold its values and
            // nothing needs to be written.
            if (ShaderStateInitialized && ShaderActive && LastActiveOccluder == occluder)
                return;

            try
            {
                WorldAabbParameter.SetValue(shaderData.WorldAabbXZ);
                LocalBoundsParameter.SetValue(shaderData.LocalBoundsXZ);
                WorldToLocalXParameter.SetValue(shaderData.WorldToLocalX);
                WorldToLocalYParameter.SetValue(shaderData.WorldToLocalY);
                WorldToLocalZParameter.SetValue(shaderData.WorldToLocalZ);
                // A reference comparison, so the roof map is sent again only when a different
                // array object is active.
                if (LastRoofMap != shaderData.RoofMap)
                {
                    RoofMapParameter.SetValue(shaderData.RoofMap);
                    LastRoofMap = shaderData.RoofMap;
                }
                TileAndActiveParameter.SetValue(shaderData.TileAndActive);
                LastActiveOccluder = occluder;
                ShaderStateInitialized = true;
                ShaderActive = true;
            }
            catch (Exception)
            {
                // Once set, the check before the upload disables cover on every later call instead
                // of retrying. This lasts until BindShaderParameters sees another shader and
                // clears the flag.
                ShaderUploadFailed = true;
                LastRoofMap = null;
                LastActiveOccluder = null;
                ShaderStateInitialized = false;
                ShaderActive = false;
                DisableShader(shader);
            }
        }

        /// <summary>
        /// Binding a different shader resets all cached upload state, because that state describes
        /// the previous shader's parameters. It returns false if any named parameter is missing
        /// from the shader.
        /// </summary>
        bool BindShaderParameters(PrecipitationShader shader)
        {
            if (BoundShader == shader)
                return AreShaderParametersBound();

            BoundShader = shader;
            LastRoofMap = null;
            LastActiveOccluder = null;
            ShaderStateInitialized = false;
            ShaderActive = false;
            ShaderUploadFailed = false;
            TileAndActiveParameter = shader.Parameters["stationCoverTileAndActive"];
            WorldAabbParameter = shader.Parameters["stationCoverWorldAabbXZ"];
            LocalBoundsParameter = shader.Parameters["stationCoverLocalBoundsXZ"];
            WorldToLocalXParameter = shader.Parameters["stationCoverWorldToLocalX"];
            WorldToLocalYParameter = shader.Parameters["stationCoverWorldToLocalY"];
            WorldToLocalZParameter = shader.Parameters["stationCoverWorldToLocalZ"];
            RoofMapParameter = shader.Parameters["stationCoverRoofMap"];
            return AreShaderParametersBound();
        }

        bool AreShaderParametersBound()
        {
            return TileAndActiveParameter != null && WorldAabbParameter != null && LocalBoundsParameter != null &&
                   WorldToLocalXParameter != null && WorldToLocalYParameter != null &&
                   WorldToLocalZParameter != null && RoofMapParameter != null;
        }

        /// <summary>
        /// Writes zero to the tile-and-active parameter only when it is not already known to be
        /// inactive, so repeated calls cost nothing. A failure leaves the state uninitialized, so
        /// the next call tries the write again.
        /// </summary>
        void DisableShader(PrecipitationShader shader)
        {
            try
            {
                if (!BindShaderParameters(shader))
                    return;

                if (ShaderStateInitialized && !ShaderActive)
                    return;

                TileAndActiveParameter.SetValue(Vector4.Zero);
                LastActiveOccluder = null;
                ShaderStateInitialized = true;
                ShaderActive = false;
            }
            catch
            {
                LastActiveOccluder = null;
                ShaderStateInitialized = false;
                ShaderActive = false;
            }
        }

        /// <summary>
        /// Returns the share of five sample points along the vehicle's roof line that no roof
        /// covers: 1 means fully exposed and 0 fully covered. It returns 1 when data is missing,
        /// when there is no rain or snow, or when there are no occluders.
        /// </summary>
        internal float GetVehiclePrecipitationExposure(NORVELIN.Common.WorldPosition worldPosition, float carLengthM, float carHeightM)
        {
            if (worldPosition == null || Viewer == null || Viewer.Simulator == null || Viewer.Simulator.Weather == null)
                return 1f;

            var weatherType = Viewer.Simulator.WeatherType;
            if ((weatherType != WeatherType.Rain && weatherType != WeatherType.Snow) || Viewer.Simulator.Weather.PricipitationIntensityPPSPM2 <= 0f)
                return 1f;

            var occluders = Occluders;
            if (occluders == null || occluders.Length == 0)
                return 1f;

            WorldLocation reference = worldPosition.WorldLocation;
            reference.Normalize();
            float selectionRadiusSq = StationCoverSelectionRadiusM * StationCoverSelectionRadiusM;
            EnsureNearbyOccludersInitialized(reference, occluders, selectionRadiusSq);
            
            int coveredSamples = 0;
            // Samples span 92% of the car length and are centred on it, with the length floored at
            // 2 m. A 20 m car gives a half length of 9.2 and offsets of -9.2, -4.6, 0, 4.6 and
            // 9.2.
            float longitudinalHalfLength = Math.Max(carLengthM, 2f) * 0.46f;
            // Samples sit 0.1 m below the car height, but never below 1 m; a 4 m car samples at
            // 3.9 m.
            float sampleHeight = Math.Max(carHeightM - 0.1f, 1f);
            for (int sampleIndex = 0; sampleIndex < 5; sampleIndex++)
            {
                float fraction = sampleIndex / 4f;
                float longitudinalOffset = MathHelper.Lerp(-longitudinalHalfLength, longitudinalHalfLength, fraction);
                // The local sample point is carried into world space by the car's matrix. The
                // location is built with Z negated and normalized before its tile and coordinates
                // are read.
                Vector3 worldPoint = Vector3.Transform(new Vector3(0f, sampleHeight, longitudinalOffset), worldPosition.XNAMatrix);
                WorldLocation samplePosition = new WorldLocation(worldPosition.TileX, worldPosition.TileZ, worldPoint.X, worldPoint.Y, -worldPoint.Z);
                samplePosition.Normalize();
                // Z is negated again, which is the same form FindLargestRoofCovering passes to
                // IsPointUnderRoof.
                Vector3 msts = new Vector3(samplePosition.Location.X, samplePosition.Location.Y, -samplePosition.Location.Z);

                bool covered = false;
                for (int i = 0; i < occluders.Length; i++)
                {
                    StationCoverOccluder occluder = occluders[i];
                    if (occluder == null || !occluder.IsInitialized)
                        continue;
                    if (occluder.IsPointUnderRoof(samplePosition.TileX, samplePosition.TileZ, msts))
                    {
                        covered = true;
                        break;
                    }
                }
                if (covered)
                    coveredSamples++;
            }

            // For example, two covered samples out of five give 1 - 0.4 = 0.6.
            return MathHelper.Clamp(1f - coveredSamples / 5f, 0f, 1f);
        }

        /// <summary>
        /// Prefers the initialized occluder with the largest roof directly over the reference. If
        /// none covers it, the nearest initialized occluder within the selection radius is chosen
        /// instead.
        /// </summary>
        bool TryGetActiveOccluder(WorldLocation reference, out StationCoverOccluder activeOccluder)
        {
            reference.Normalize();
            activeOccluder = null;
            var occluders = Occluders;
            if (occluders == null || occluders.Length == 0)
                return false;

            float selectionRadiusSq = StationCoverSelectionRadiusM * StationCoverSelectionRadiusM;
            EnsureNearbyOccludersInitialized(reference, occluders, selectionRadiusSq);
            StationCoverOccluder occluder = FindLargestRoofCovering(reference, occluders);
            if (occluder == null)
            {
                float bestDistanceSq = float.MaxValue;
                for (int i = 0; i < occluders.Length; i++)
                {
                    StationCoverOccluder candidate = occluders[i];
                    if (candidate == null || !candidate.IsInitialized)
                        continue;
                    float distanceSq = candidate.GetHorizontalDistanceSq(reference);
                    if (distanceSq > selectionRadiusSq)
                        continue;
                    // Squared distances within 0.01 of each other count as a tie, and the larger
                    // RoofArea wins. For example, 100.000 against 100.005 is settled by roof area.
                    if (occluder == null || distanceSq < bestDistanceSq - 0.01f || (Math.Abs(distanceSq - bestDistanceSq) <= 0.01f && candidate.RoofArea > occluder.RoofArea))
                    {
                        occluder = candidate;
                        bestDistanceSq = distanceSq;
                    }
                }
            }
            if (occluder == null)
                return false;
            activeOccluder = occluder;
            return true;
        }

        /// <summary>
        /// Each occluder within the radius, judged by its candidate distance, is initialized at
        /// most once, guarded by InitializationAttempted. A template load that throws is turned
        /// into null, and that null is still passed to CompleteInitialization.
        /// </summary>
        void EnsureNearbyOccludersInitialized(WorldLocation reference, StationCoverOccluder[] occluders, float selectionRadiusSq)
        {
            for (int i = 0; i < occluders.Length; i++)
            {
                StationCoverOccluder occluder = occluders[i];
                if (occluder == null || occluder.InitializationAttempted || occluder.GetCandidateHorizontalDistanceSq(reference) > selectionRadiusSq)
                    continue;

                StationCoverShapeTemplate template = null;
                if (occluder.ShapeFilePath != null)
                {
                    try { template = GetShapeTemplate(occluder.ShapeFilePath); }
                    catch { template = null; }
                }
                occluder.CompleteInitialization(template);
            }
        }

        /// <summary>
        /// Among initialized occluders whose roof covers the point, returns the one with the
        /// largest RoofArea; on equal area the earlier one in the array is kept.
        /// </summary>
        static StationCoverOccluder FindLargestRoofCovering(WorldLocation location, StationCoverOccluder[] occluders)
        {
            location.Normalize();
            Vector3 query = new Vector3(location.Location.X, location.Location.Y, -location.Location.Z);
            StationCoverOccluder best = null;
            for (int i = 0; i < occluders.Length; i++)
            {
                StationCoverOccluder occluder = occluders[i];
                if (occluder == null || !occluder.IsInitialized || !occluder.IsPointUnderRoof(location.TileX, location.TileZ, query))
                    continue;
                if (best == null || occluder.RoofArea > best.RoofArea)
                    best = occluder;
            }
            return best;
        }

        /// <summary>
        /// When the shape descriptor has a bounding box, shapes under 8 m on the shorter horizontal
        /// side, under 20 m on the longer side, or under 4 m tall are rejected; a 6×30×5 box fails.
        /// Without a box the occluder is still created, and AnalyzeShape applies its own size
        /// thresholds later. Any exception yields null.
        /// </summary>
        StationCoverOccluder CreateDeferredOccluder(string shapeFilePath, ShapeDescriptorFile shapeDescriptor, NORVELIN.Common.WorldPosition worldPosition)
        {
            try
            {
                Vector3? descriptorMin = null;
                Vector3? descriptorMax = null;
                if (shapeDescriptor != null && shapeDescriptor.shape != null && shapeDescriptor.shape.ESD_Bounding_Box != null)
                {
                    TWorldPosition min = shapeDescriptor.shape.ESD_Bounding_Box.Min;
                    TWorldPosition max = shapeDescriptor.shape.ESD_Bounding_Box.Max;
                    float xRange = Math.Abs(max.X - min.X), yRange = Math.Abs(max.Y - min.Y), zRange = Math.Abs(max.Z - min.Z);
                    float minorHorizontal = Math.Min(xRange, zRange), majorHorizontal = Math.Max(xRange, zRange);
                    if (minorHorizontal < 8f || majorHorizontal < 20f || yRange < 4f)
                        return null;
                    descriptorMin = new Vector3(min.X, min.Y, min.Z);
                    descriptorMax = new Vector3(max.X, max.Y, max.Z);
                }
                return new StationCoverOccluder(worldPosition.TileX, worldPosition.TileZ, worldPosition.XNAMatrix, shapeFilePath, descriptorMin, descriptorMax);
            }
            catch { return null; }
        }

        /// <summary>
        /// The cache is checked under the lock, but the slow analysis runs outside it. If two
        /// callers analyze the same path, the first stored result is kept and returned to both.
        /// </summary>
        StationCoverShapeTemplate GetShapeTemplate(string shapeFilePath)
        {
            StationCoverShapeTemplate cached;
            lock (LoadCacheLock)
            {
                if (ShapeTemplateCache.TryGetValue(shapeFilePath, out cached))
                    return cached;
            }

            StationCoverShapeTemplate template = AnalyzeShape(shapeFilePath);
            lock (LoadCacheLock)
            {
                if (ShapeTemplateCache.TryGetValue(shapeFilePath, out cached))
                    return cached;
                ShapeTemplateCache.Add(shapeFilePath, template);
                return template;
            }
        }

        /// <summary>
        /// Reads only the first distance level of the first LOD control. It transforms every
        /// triangle through its matrix chain with Z negated and collects the bounds. It then
        /// reduces the upper surfaces to a 12×24 height grid, and returns null for small, roofless
        /// or unreadable shapes.
        /// </summary>
        StationCoverShapeTemplate AnalyzeShape(string shapeFilePath)
        {
            try
            {
                var shape = new ShapeFile(shapeFilePath, Viewer.Settings.SuppressShapeWarnings);
                if (shape.shape.lod_controls == null || shape.shape.lod_controls.Count == 0 || shape.shape.lod_controls[0].distance_levels == null || shape.shape.lod_controls[0].distance_levels.Count == 0)
                    return null;

                distance_level level = shape.shape.lod_controls[0].distance_levels[0];
                int[] hierarchy = level.distance_level_header.hierarchy;
                List<StationCoverTriangle> triangles = new List<StationCoverTriangle>();
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

                foreach (sub_object subObject in level.sub_objects)
                {
                    foreach (primitive primitive in subObject.primitives)
                    {
                        // Out-of-range indices skip only the affected primitive or triangle, so
                        // the rest of the shape is still analyzed.
                        if (primitive.prim_state_idx < 0 || primitive.prim_state_idx >= shape.shape.prim_states.Count)
                            continue;
                        prim_state primitiveState = shape.shape.prim_states[primitive.prim_state_idx];
                        if (primitiveState.ivtx_state < 0 || primitiveState.ivtx_state >= shape.shape.vtx_states.Count)
                            continue;
                        vtx_state vertexState = shape.shape.vtx_states[primitiveState.ivtx_state];
                        Matrix transform = GetMatrixProduct(shape, hierarchy, vertexState.imatrix);

                        foreach (vertex_idx triangleIndex in primitive.indexed_trilist.vertex_idxs)
                        {
                            if (triangleIndex.a < 0 || triangleIndex.a >= subObject.vertices.Count || triangleIndex.b < 0 || triangleIndex.b >= subObject.vertices.Count ||
                                triangleIndex.c < 0 || triangleIndex.c >= subObject.vertices.Count)
                                continue;
                            vertex av = subObject.vertices[triangleIndex.a], bv = subObject.vertices[triangleIndex.b], cv = subObject.vertices[triangleIndex.c];
                            if (av.ipoint < 0 || av.ipoint >= shape.shape.points.Count || bv.ipoint < 0 || bv.ipoint >= shape.shape.points.Count || cv.ipoint < 0 || cv.ipoint >= shape.shape.points.Count)
                                continue;

                            point ap = shape.shape.points[av.ipoint], bp = shape.shape.points[bv.ipoint], cp = shape.shape.points[cv.ipoint];
                            Vector3 a = Vector3.Transform(new Vector3(ap.X, ap.Y, -ap.Z), transform);
                            Vector3 b = Vector3.Transform(new Vector3(bp.X, bp.Y, -bp.Z), transform);
                            Vector3 c = Vector3.Transform(new Vector3(cp.X, cp.Y, -cp.Z), transform);
                            min.X = Math.Min(min.X, Math.Min(a.X, Math.Min(b.X, c.X))); min.Y = Math.Min(min.Y, Math.Min(a.Y, Math.Min(b.Y, c.Y))); min.Z = Math.Min(min.Z, Math.Min(a.Z, Math.Min(b.Z, c.Z)));
                            max.X = Math.Max(max.X, Math.Max(a.X, Math.Max(b.X, c.X))); max.Y = Math.Max(max.Y, Math.Max(a.Y, Math.Max(b.Y, c.Y))); max.Z = Math.Max(max.Z, Math.Max(a.Z, Math.Max(b.Z, c.Z)));
                            // This is twice the triangle's area seen from above. Near-vertical or
                            // degenerate triangles fail this test and are left out, since they
                            // cannot be sampled in plan, but they still widen the bounds.
                            if (Math.Abs((b.X - a.X) * (c.Z - a.Z) - (b.Z - a.Z) * (c.X - a.X)) > 0.01f)
                                triangles.Add(new StationCoverTriangle(a, b, c));
                        }
                    }
                }

                if (triangles.Count == 0 || min.X == float.MaxValue)
                    return null;
                // Width runs along X and length along Z. Both are floored at 0.001 so the cell
                // sizes below are never zero.
                float width = Math.Max(max.X - min.X, 0.001f);
                float length = Math.Max(max.Z - min.Z, 0.001f);
                float height = Math.Max(max.Y - min.Y, 0f);
                float minorHorizontal = Math.Min(width, length);
                float majorHorizontal = Math.Max(width, length);
                if (minorHorizontal < 10f || majorHorizontal < 25f || height < 4f)
                    return null;

                // The grid has 12 cells across X and 24 along Z, indexed as gz * 12 + gx, which
                // gives 288 cells. The value -10000 marks a cell with no roof.
                float cellWidth = width / 12f;
                float cellLength = length / 24f;
                float[] values = new float[288];
                for (int i = 0; i < values.Length; i++)
                    values[i] = -10000f;
                // Only surfaces at least 4 m above the lowest point and no more than 18 m below
                // the top count as roof. A shape spanning Y 0 to 30 gives a threshold of 12; one
                // spanning 0 to 10 gives 4.
                float minimumCoveredWorldY = Math.Max(min.Y + 4f, max.Y - 18f);

                // Per-cell sample maxima (center + quarter points) stand in as a cheap top-surface proxy for each grid cell.
                for (int triangleIndex = 0; triangleIndex < triangles.Count; triangleIndex++)
                {
                    StationCoverTriangle triangle = triangles[triangleIndex];
                    if (Math.Max(triangle.A.Y, Math.Max(triangle.B.Y, triangle.C.Y)) < minimumCoveredWorldY)
                        continue;
                    // The cell range covers the triangle's plan bounding box, clamped to the grid.
                    // A triangle reaching max.X would index cell 12, so it is clamped to 11.
                    int minX = Math.Max(0, Math.Min(11, (int)Math.Floor((triangle.MinX - min.X) / cellWidth)));
                    int maxX = Math.Max(0, Math.Min(11, (int)Math.Floor((triangle.MaxX - min.X) / cellWidth)));
                    int minZ = Math.Max(0, Math.Min(23, (int)Math.Floor((triangle.MinZ - min.Z) / cellLength)));
                    int maxZ = Math.Max(0, Math.Min(23, (int)Math.Floor((triangle.MaxZ - min.Z) / cellLength)));
                    for (int gz = minZ; gz <= maxZ; gz++)
                    {
                        for (int gx = minX; gx <= maxX; gx++)
                        {
                            float cellMinX = min.X + gx * cellWidth, cellMinZ = min.Z + gz * cellLength;
                            float top = -10000f;
                            float y;
                            // The centre and four quarter points of each cell are tested, and the
                            // highest surface hit is kept.
                            if (TrySampleTriangleXZ(triangle, cellMinX + cellWidth * 0.5f, cellMinZ + cellLength * 0.5f, out y))
                                top = Math.Max(top, y);
                            if (TrySampleTriangleXZ(triangle, cellMinX + cellWidth * 0.25f, cellMinZ + cellLength * 0.25f, out y))
                                top = Math.Max(top, y);
                            if (TrySampleTriangleXZ(triangle, cellMinX + cellWidth * 0.75f, cellMinZ + cellLength * 0.25f, out y))
                                top = Math.Max(top, y);
                            if (TrySampleTriangleXZ(triangle, cellMinX + cellWidth * 0.25f, cellMinZ + cellLength * 0.75f, out y))
                                top = Math.Max(top, y);
                            if (TrySampleTriangleXZ(triangle, cellMinX + cellWidth * 0.75f, cellMinZ + cellLength * 0.75f, out y))
                                top = Math.Max(top, y);
                            if (top >= minimumCoveredWorldY)
                            {
                                int index = gz * 12 + gx;
                                // Each cell keeps the highest surface found across all triangles.
                                values[index] = Math.Max(values[index], top);
                            }
                        }
                    }
                }

                // Only cells written with a real height exceed -5000, because empty cells stay at
                // -10000.
                int coveredCellCount = 0;
                for (int i = 0; i < values.Length; i++)
                    if (values[i] > -5000f)
                        coveredCellCount++;
                float roofArea = coveredCellCount * cellWidth * cellLength;
                // At least 8 covered cells and 180 m² are needed. With 2 m × 2 m cells that means
                // at least 45 covered cells.
                if (coveredCellCount < 8 || roofArea < 180f)
                    return null;
                return new StationCoverShapeTemplate(min, max, values, roofArea);
            }
            catch { return null; }
        }

        /// <summary>
        /// Tile differences are scaled by 2048 to bring the object and the platform into one frame.
        /// For example, an object at x 10 in tile 5 and a platform at x 2000 in tile 4 give dx = 10
        /// + 2048 - 2000 = 58.
        /// </summary>
        static bool IsNearStationPlatform(NORVELIN.Common.WorldPosition objectPosition, IList<StationCoverPoint> platforms)
        {
            if (platforms == null || platforms.Count == 0)
                return false;

            float objectX = objectPosition.XNAMatrix.M41;
            float objectZ = -objectPosition.XNAMatrix.M43;
            float maxDistanceSq = StationCoverObjectRadiusM * StationCoverObjectRadiusM;
            for (int i = 0; i < platforms.Count; i++)
            {
                StationCoverPoint platform = platforms[i];
                float tileDx = (objectPosition.TileX - platform.TileX) * 2048f;
                float tileDz = (objectPosition.TileZ - platform.TileZ) * 2048f;
                float dx = objectX + tileDx - platform.X;
                float dz = objectZ + tileDz - platform.Z;
                if (dx * dx + dz * dz <= maxDistanceSq)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the MSTS matrix and negates every entry where exactly one of the row or column is
        /// the Z axis. This matches the Z flip applied to points and positions elsewhere.
        /// </summary>
        static Matrix XnaMatrixFromMsts(matrix source)
        {
            return new Matrix { M11 = source.AX, M12 = source.AY, M13 = -source.AZ, M21 = source.BX, M22 = source.BY, M23 = -source.BZ, M31 = -source.CX, M32 = -source.CY, M33 = source.CZ, M41 = source.DX, M42 = source.DY, M43 = -source.DZ, M44 = 1f };
        }

        /// <summary>
        /// Multiplies from the given matrix up through its parents until hierarchy gives -1, so the
        /// child transform is applied first. At most 256 steps are taken, and any out-of-range
        /// index makes the whole chain the identity.
        /// </summary>
        static Matrix GetMatrixProduct(ShapeFile shapeFile, int[] hierarchy, int matrixIndex)
        {
            Matrix product = Matrix.Identity;
            int depth = 0;
            while (matrixIndex != -1 && depth++ < 256)
            {
                if (matrixIndex < 0 || matrixIndex >= shapeFile.shape.matrices.Count || matrixIndex >= hierarchy.Length)
                    return Matrix.Identity;
                product *= XnaMatrixFromMsts(shapeFile.shape.matrices[matrixIndex]);
                matrixIndex = hierarchy[matrixIndex];
            }
            return product;
        }

        /// <summary>
        /// Computes barycentric weights in the XZ plane and interpolates Y from them. A denominator
        /// near zero means the triangle has no area from above. Weights down to -0.015 are
        /// accepted, so points on or just past a shared edge still hit. At the midpoint of A and C,
        /// wA = wC = 0.5, so y is the mean of their heights.
        /// </summary>
        static bool TrySampleTriangleXZ(StationCoverTriangle triangle, float x, float z, out float y)
        {
            float denominator = (triangle.B.Z - triangle.C.Z) * (triangle.A.X - triangle.C.X) + (triangle.C.X - triangle.B.X) * (triangle.A.Z - triangle.C.Z);
            if (Math.Abs(denominator) < 0.0001f)
            {
                y = 0f;
                return false;
            }
            float wA = ((triangle.B.Z - triangle.C.Z) * (x - triangle.C.X) + (triangle.C.X - triangle.B.X) * (z - triangle.C.Z)) / denominator;
            float wB = ((triangle.C.Z - triangle.A.Z) * (x - triangle.C.X) + (triangle.A.X - triangle.C.X) * (z - triangle.C.Z)) / denominator;
            float wC = 1f - wA - wB;
            if (wA < -0.015f || wB < -0.015f || wC < -0.015f)
            {
                y = 0f;
                return false;
            }
            y = wA * triangle.A.Y + wB * triangle.B.Y + wC * triangle.C.Y;
            return true;
        }


        /// <summary>
        /// Builds the orientation from the quaternion with its third component negated, then
        /// appends the translation with Z negated.
        /// </summary>
        static NORVELIN.Common.WorldPosition WorldPositionFromMSTSLocation(int tileX, int tileZ, STFPositionItem position, STFQDirectionItem quaternion)
        {
            Quaternion q = new Quaternion(quaternion.A, quaternion.B, -quaternion.C, quaternion.D);
            Vector3 p = new Vector3(position.X, position.Y, -position.Z);
            Matrix matrix = Matrix.CreateFromQuaternion(q);
            matrix *= Matrix.CreateTranslation(p);
            NORVELIN.Common.WorldPosition worldPosition = new NORVELIN.Common.WorldPosition();
            worldPosition.TileX = tileX;
            worldPosition.TileZ = tileZ;
            worldPosition.XNAMatrix = matrix;
            return worldPosition;
        }

        /// <summary>
        /// Uses the same Z-negation pattern as XnaMatrixFromMsts on the 3×3 rotation, with the
        /// remaining entries taken from the identity matrix, then appends the position with Z
        /// negated.
        /// </summary>
        static NORVELIN.Common.WorldPosition WorldPositionFromMSTSLocation(int tileX, int tileZ, STFPositionItem position, Matrix3x3 matrix)
        {
            Vector3 p = new Vector3(position.X, position.Y, -position.Z);
            Matrix retMatrix = Matrix.Identity;
            retMatrix.M11 = matrix.AX;
            retMatrix.M12 = matrix.AY;
            retMatrix.M13 = -matrix.AZ;
            retMatrix.M21 = matrix.BX;
            retMatrix.M22 = matrix.BY;
            retMatrix.M23 = -matrix.BZ;
            retMatrix.M31 = -matrix.CX;
            retMatrix.M32 = -matrix.CY;
            retMatrix.M33 = matrix.CZ;
            retMatrix *= Matrix.CreateTranslation(p);
            NORVELIN.Common.WorldPosition worldPosition = new NORVELIN.Common.WorldPosition();
            worldPosition.TileX = tileX;
            worldPosition.TileZ = tileZ;
            worldPosition.XNAMatrix = retMatrix;
            return worldPosition;
        }
    }
}
