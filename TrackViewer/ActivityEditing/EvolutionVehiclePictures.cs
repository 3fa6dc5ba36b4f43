/*
 * Renders side-view pictures of rail vehicles from MSTS shape files and caches them as PNG files
 * on disk. Get and GetCardPng hash the shape and vehicle files into a cache key and return an
 * existing PNG if there is one; Get also treats a ".none" marker as a known failure. Otherwise
 * they call Render, which collects triangles from the main shape and each additional shape through
 * AddTriangles, Place and Adjust. Rasterize then projects the triangles onto the Z/Y plane with X
 * as depth, and Downsample averages the supersampled buffer into a Bitmap. Decoded textures are
 * shared across renders in a byte-limited cache guarded by TextureLock.
 */
using Norvelin.Formats.Msts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal static class EvolutionVehiclePictures
    {
        /// <summary>
        /// One vehicle to draw: the main shape plus extra shapes placed relative to it. VehicleFile
        /// only feeds the cache key, the texture folder choice and warning messages; rendering
        /// needs only MainShape.
        /// </summary>
        internal sealed class VehicleModel
        {
            internal string VehicleFile;
            internal string MainShape;
            internal readonly List<AdditionalShape> Additional = new List<AdditionalShape>();
        }
        /// <summary>
        /// Extra shape such as freight or a coupler: X/Y/Z is an offset added after placement, Flip
        /// turns the shape half a turn about the vertical axis, and ReplaceRootAxes is a bit mask
        /// (1 = X, 2 = Y, 4 = Z) whose axes have the root matrix translation removed before the
        /// offset is applied.
        /// </summary>
        internal sealed class AdditionalShape { internal string Path; internal float X, Y, Z; internal bool Flip; internal int ReplaceRootAxes; }
        /// <summary>
        /// Output resolution before supersampling for normal renders; quality above 1 can raise it
        /// in Rasterize.
        /// </summary>
        public const int PixelsPerMeter = 16;
        /// <summary>
        /// Vertical window in metres: screen row 0 is TopM, and the bitmap is 5.8 m tall, so
        /// geometry below BottomM falls outside the buffer and is clipped.
        /// </summary>
        public const float BottomM = -0.4f, TopM = 5.4f;
        /// <summary>
        /// Supersampling is the factor per axis used by Rasterize and Downsample, so each output
        /// pixel averages 3x3 samples. Version is hashed into every cache key, so changing it makes
        /// all earlier PNGs unreachable.
        /// </summary>
        private const int Supersampling = 3, Version = 9;
        /// <summary>
        /// Every cached PNG and ".none" marker is written here, named by CacheKey.
        /// </summary>
        public static string CacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OpenRails Evolution", "ActivityEditor", "Pictures");
        /// <summary>
        /// Decoded textures keyed by full file path, compared without case, shared by all renders.
        /// Entries are checked against file length and write time before reuse.
        /// </summary>
        private static readonly Dictionary<string, TextureEntry> DecodedTextures = new Dictionary<string, TextureEntry>(StringComparer.OrdinalIgnoreCase);
        private static readonly object TextureLock = new object();
        private static readonly object CardRenderLock = new object();
        /// <summary>
        /// Budget for decoded pixels, counted at 4 bytes per pixel; a single texture above it is
        /// returned but never stored.
        /// </summary>
        private const long MaxTextureBytes = 24L * 1024L * 1024L;
        /// <summary>
        /// textureBytes is the running total of cached pixel bytes; textureClock is a counter
        /// stamped into Used on every hit or insert, so the smallest Used marks the least recently
        /// used entry.
        /// </summary>
        private static long textureBytes, textureClock;
        private sealed class TextureEntry { internal EvolutionTextureImage Image; internal long FileLength, LastModified, Used, Bytes; }

        /// <summary>
        /// Returns a decoded texture through the cache. The file is decoded outside the lock so
        /// slow loads do not block other threads. The result is then inserted after evicting
        /// least-recently-used entries until it fits the budget.
        /// </summary>
        private static EvolutionTextureImage LoadTexture(string path)
        {
            var file = new FileInfo(path);
            lock (TextureLock)
            {
                TextureEntry entry;
                // A hit needs the same write time and length as when cached; any change to the
                // file on disk makes the entry stale.
                if (DecodedTextures.TryGetValue(path, out entry) && entry.LastModified == file.LastWriteTimeUtc.Ticks && entry.FileLength == file.Length)
                {
                    entry.Used = ++textureClock;
                    return entry.Image;
                }
                // A stale entry is dropped and its bytes subtracted before reloading, so the total
                // stays matched to the dictionary.
                if (entry != null) { textureBytes -= entry.Bytes; DecodedTextures.Remove(path); }
            }
            var image = EvolutionTextureImage.Load(path);
            // Images without pixel data are passed back uncached, so they will be decoded again
            // next time.
            if (image?.Pixels == null) return image;
            long bytes = image.Pixels.Length * 4L;
            if (bytes > MaxTextureBytes) return image;
            lock (TextureLock)
            {
                // Evicts the entry with the smallest Used stamp, one per pass, by scanning all
                // entries. The Count check ends the loop once the cache is empty.
                while (textureBytes + bytes > MaxTextureBytes && DecodedTextures.Count > 0)
                {
                    string oldestKey = null;
                    long oldest = long.MaxValue;
                    foreach (var pair in DecodedTextures)
                        if (pair.Value.Used < oldest) { oldestKey = pair.Key; oldest = pair.Value.Used; }
                    var old = DecodedTextures[oldestKey];
                    textureBytes -= old.Bytes;
                    DecodedTextures.Remove(oldestKey);
                }
                DecodedTextures[path] = new TextureEntry { Image = image, Bytes = bytes, FileLength = file.Length, LastModified = file.LastWriteTimeUtc.Ticks, Used = ++textureClock };
                textureBytes += bytes;
            }
            return image;
        }

        /// <summary>
        /// Builds a 20-character hex name from version, scale, and each file's lowercased full
        /// path, write time and length. Each additional shape also adds its offsets, Flip and
        /// ReplaceRootAxes. Editing any referenced file or placement therefore yields a new name,
        /// and old PNGs are left behind unused.
        /// </summary>
        private static string CacheKey(VehicleModel model)
        {
            var key = new StringBuilder();
            key.Append(Version).Append('|').Append(PixelsPerMeter);
            AppendFile(key, model.VehicleFile);
            AppendFile(key, model.MainShape);
            foreach (var additional in model.Additional)
            {
                AppendFile(key, additional.Path);
                // The "R" format with invariant culture gives the same text for the same float on
                // every machine, so keys do not depend on regional settings.
                key.Append('|').Append(additional.X.ToString("R", CultureInfo.InvariantCulture));
                key.Append('|').Append(additional.Y.ToString("R", CultureInfo.InvariantCulture));
                key.Append('|').Append(additional.Z.ToString("R", CultureInfo.InvariantCulture));
                key.Append('|').Append(additional.Flip ? 1 : 0);
                key.Append('|').Append(additional.ReplaceRootAxes);
            }
            using (var sha1 = SHA1.Create())
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(key.ToString())).Take(10).Select(b => b.ToString("x2")));
        }
        private static void AppendFile(StringBuilder key, string path)
        {
            // A blank path contributes a fixed marker; a path to a missing file contributes its
            // name without time and length.
            if (string.IsNullOrWhiteSpace(path)) { key.Append("|missing"); return; }
            var info = new FileInfo(path);
            key.Append('|').Append(info.FullName.ToLowerInvariant());
            if (info.Exists) key.Append('|').Append(info.LastWriteTimeUtc.Ticks).Append('|').Append(info.Length);
        }

        /// <summary>
        /// Looks up an existing normal-resolution PNG without rendering; returns null when the main
        /// shape is absent or nothing is cached.
        /// </summary>
        internal static string FindCachedPng(VehicleModel model)
        {
            if (model == null || string.IsNullOrWhiteSpace(model.MainShape) || !File.Exists(model.MainShape)) return null;
            string path = Path.Combine(CacheFolder, CacheKey(model) + ".png");
            return File.Exists(path) ? path : null;
        }
        /// <summary>
        /// Returns a caller-owned Bitmap for the model, rendering and caching it on a miss. A
        /// render that yields nothing or throws writes a ".none" marker, so later calls return null
        /// at once until a file change alters the key.
        /// </summary>
        public static Bitmap Get(VehicleModel model)
        {
            if (model == null || string.IsNullOrWhiteSpace(model.MainShape) || !File.Exists(model.MainShape)) return null;
            string key = CacheKey(model), file = Path.Combine(CacheFolder, key + ".png"), miss = Path.Combine(CacheFolder, key + ".none");
            try
            {
                // The PNG is read into memory and copied to a new Bitmap, so neither the file nor
                // the stream stays open once the method returns. An unreadable cache file falls
                // through to a fresh render.
                if (File.Exists(file)) using (var stream = new MemoryStream(File.ReadAllBytes(file)))
                    using (var cached = new Bitmap(stream)) return new Bitmap(cached);
                if (File.Exists(miss)) return null;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException) { }
            Bitmap result = null;
            // Render failures other than out-of-memory are only traced; result stays null and a
            // miss marker is written below.
            try { result = Render(model); } catch (Exception ex) when (!(ex is OutOfMemoryException)) { Trace.TraceWarning("Consist preview render {0}: {1}", model.VehicleFile, ex.Message); }
            try
            {
                Directory.CreateDirectory(CacheFolder);
                if (result != null) result.Save(file, ImageFormat.Png);
                else File.WriteAllText(miss, "");
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ExternalException) { }
            return result;
        }

        /// <summary>
        /// Renders at quality 3 for a larger card image and returns the PNG path, not a Bitmap. A
        /// zero-length file counts as absent. The second check inside CardRenderLock stops two
        /// threads from rendering the same card. Failures return null and leave no marker, so they
        /// are retried on the next call.
        /// </summary>
        internal static string GetCardPng(VehicleModel model)
        {
            if (model == null || string.IsNullOrWhiteSpace(model.MainShape) || !File.Exists(model.MainShape)) return null;
            string file = Path.Combine(CacheFolder, CacheKey(model) + "_card3_v1.png");
            if (File.Exists(file) && new FileInfo(file).Length > 0) return file;
            lock (CardRenderLock)
            {
                if (File.Exists(file) && new FileInfo(file).Length > 0) return file;
                try
                {
                    using (var result = Render(model, 3))
                    {
                        if (result == null) return null;
                        Directory.CreateDirectory(CacheFolder);
                        result.Save(file, ImageFormat.Png);
                    }
                    return file;
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException)) { Trace.TraceWarning("High-resolution vehicle card {0}: {1}", model.VehicleFile, ex.Message); return null; }
            }
        }

        /// <summary>
        /// Renders a bare shape with no vehicle file or extras and skips the disk cache.
        /// </summary>
        public static Bitmap Render(string shapePath) { return Render(new VehicleModel { MainShape = shapePath }); }
        /// <summary>
        /// Picks the folder searched first for textures: the vehicle file's folder, or the main
        /// shape's folder if there is no vehicle file. If that folder is named OpenRails or
        /// OpenRailsCZSK, its parent is used instead; for example, Loco/OpenRails/x.eng gives Loco.
        /// </summary>
        private static string GetVehicleTextureFolder(VehicleModel model)
        {
            string folder = Path.GetDirectoryName(string.IsNullOrWhiteSpace(model.VehicleFile) ? model.MainShape : model.VehicleFile);
            string name = string.IsNullOrWhiteSpace(folder) ? null : Path.GetFileName(folder);
            if (string.Equals(name, "OpenRails", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "OpenRailsCZSK", StringComparison.OrdinalIgnoreCase))
                folder = Path.GetDirectoryName(folder);
            return folder;
        }
        private static Bitmap Render(VehicleModel model) { return Render(model, 1); }
        /// <summary>
        /// Collects all triangles, then rasterizes them. An additional shape that throws is traced
        /// and skipped, and the triangles it added before failing are kept. An exception from the
        /// main shape propagates to the caller.
        /// </summary>
        private static Bitmap Render(VehicleModel model, int quality)
        {
            var triangles = new List<Triangle>();
            string vehicleFolder = GetVehicleTextureFolder(model);
            AddTriangles(model.MainShape, 0, 0, 0, false, 0, vehicleFolder, triangles);
            float mainMinZ = float.PositiveInfinity, mainMaxZ = float.NegativeInfinity;
            // The main body's Z extent is measured only when some extra shape has all three
            // root-axis bits set and a Z offset beyond half a metre, since only those shapes use
            // it.
            bool mirroredCouplers = model.Additional.Any(a => a.ReplaceRootAxes == 7 && Math.Abs(a.Z) > .5f);
            if (mirroredCouplers)
                foreach (var triangle in triangles) { mainMinZ = Math.Min(mainMinZ, Math.Min(triangle.A.Z, Math.Min(triangle.B.Z, triangle.C.Z))); mainMaxZ = Math.Max(mainMaxZ, Math.Max(triangle.A.Z, Math.Max(triangle.B.Z, triangle.C.Z))); }
            foreach (var additional in model.Additional)
            {
                if (string.IsNullOrWhiteSpace(additional.Path) || !File.Exists(additional.Path)) continue;
                int triangleStart = triangles.Count;
                try
                {
                    AddTriangles(additional.Path, additional.X, additional.Y, additional.Z, additional.Flip, additional.ReplaceRootAxes, vehicleFolder, triangles);
                    // mainMinZ < mainMaxZ is false when the extent was not measured or the body is
                    // empty, so the check is skipped in those cases.
                    if (additional.ReplaceRootAxes == 7 && Math.Abs(additional.Z) > .5f && triangleStart < triangles.Count && mainMinZ < mainMaxZ)
                    {
                        float minZ = float.PositiveInfinity, maxZ = float.NegativeInfinity;
                        for (int t = triangleStart; t < triangles.Count; t++)
                        {
                            var triangle = triangles[t];
                            minZ = Math.Min(minZ, Math.Min(triangle.A.Z, Math.Min(triangle.B.Z, triangle.C.Z)));
                            maxZ = Math.Max(maxZ, Math.Max(triangle.A.Z, Math.Max(triangle.B.Z, triangle.C.Z)));
                        }
                        // Reflecting the offset means shifting by twice the Z offset. Example:
                        // body Z from -10 to 10 and offset Z 10.5, with the shape landing at 11.5
                        // to 12. It lies more than 1 m past the end, and 11.5 - 21 = -9.5 to -9
                        // lies within the body's 0.5 m margin, so it is moved there.
                        float mirroredMin = minZ - 2 * additional.Z, mirroredMax = maxZ - 2 * additional.Z;
                        // A mirrored coupler adapter lying beyond the body is relocated to the
                        // opposite end, not added as a second floating pair.
                        bool additionalOccupiesOtherEnd = minZ > mainMaxZ + 1f || maxZ < mainMinZ - 1f;
                        bool mirroredWithinBody = mirroredMin >= mainMinZ - .5f && mirroredMax <= mainMaxZ + .5f;
                        if (additionalOccupiesOtherEnd && mirroredWithinBody)
                            for (int t = triangleStart; t < triangles.Count; t++)
                            {
                                // Triangle is a class, so changing the Vertex copies held in these
                                // fields updates the stored triangles directly.
                                var triangle = triangles[t]; triangle.A.Z -= 2 * additional.Z; triangle.B.Z -= 2 * additional.Z; triangle.C.Z -= 2 * additional.Z;
                            }
                    }
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException)) { Trace.TraceWarning("Freight shape {0}: {1}", additional.Path, ex.Message); }
            }
            return Rasterize(triangles, quality);
        }

        /// <summary>
        /// Adds every drawable triangle of one shape to list, after placement through the matrix
        /// hierarchy and the per-model adjustments. Each LOD control uses only its distance level
        /// with the smallest selection value. Textures are looked up once per texture index for the
        /// whole shape.
        /// </summary>
        private static void AddTriangles(string shapePath, float offsetX, float offsetY, float offsetZ, bool flipped, int replaceRootAxes, string textureRoot, List<Triangle> list)
        {
            var parsed = new ShapeFile(shapePath, true).shape;
            string shapeFolder = Path.GetDirectoryName(shapePath);
            var textures = new Dictionary<int, EvolutionTextureImage>();
            foreach (var shapeLod in parsed.lod_controls)
            {
                if (shapeLod.distance_levels.Count == 0) continue;
                var lod = shapeLod.distance_levels.OrderBy(l => l.distance_level_header.dlevel_selection).First();
                var hierarchy = lod.distance_level_header.hierarchy;
                foreach (var sub in lod.sub_objects)
                {
                    // Vertex caches are per sub-object and per matrix index, because the same
                    // vertex index transforms differently under different matrices.
                    var cache = new Dictionary<int, Vertex[]>();
                    var cacheDone = new Dictionary<int, bool[]>();
                    foreach (var prim in sub.primitives)
                    {
                        var ps = parsed.prim_states[prim.prim_state_idx];
                        var vs = parsed.vtx_states[ps.ivtx_state];
                        string shader = ps.ishader >= 0 && ps.ishader < parsed.shader_names.Count ? parsed.shader_names[ps.ishader] : "";
                        int texIndex = ps.tex_idxs.Length > 0 ? ps.tex_idxs[0] : -1;
                        var texture = texIndex >= 0 ? Texture(parsed, texIndex, shapeFolder, textureRoot, textures) : null;
                        // Address mode defaults to 1 (wrap) and takes the first UV op's mode only
                        // if it is in the 1..4 range that MapCoordinate and Draw handle.
                        int addressMode = 1;
                        if (vs.LightCfgIdx >= 0 && vs.LightCfgIdx < parsed.light_model_cfgs.Count)
                        {
                            var lightModel = parsed.light_model_cfgs[vs.LightCfgIdx];
                            if (lightModel.uv_ops.Count > 0)
                            {
                                int mode = lightModel.uv_ops[0].TexAddrMode;
                                if (mode >= 1 && mode <= 4) addressMode = mode;
                            }
                        }
                        int borderColor = texIndex >= 0 && texIndex < parsed.textures.Count ? unchecked((int)parsed.textures[texIndex].BorderColor) : 0;
                        bool additive = shader.StartsWith("AddATex", StringComparison.OrdinalIgnoreCase);
                        bool blendMaterial = shader.StartsWith("BlendATex", StringComparison.OrdinalIgnoreCase) || additive;
                        int alphaBits = texture != null ? texture.AlphaBits : 0;
                        // A BlendATex or AddATex shader draws as blended only when the texture has
                        // real alpha. That means more than one alpha bit, or one bit without alpha
                        // test; otherwise the triangle is drawn opaque, and additive is dropped
                        // with it.
                        bool blend = blendMaterial && (alphaBits > 1 || (alphaBits == 1 && ps.alphatestmode != 1));
                        Vertex[] transformed;
                        bool[] done;
                        if (!cache.TryGetValue(vs.imatrix, out transformed))
                        {
                            transformed = new Vertex[sub.vertices.Count]; done = new bool[sub.vertices.Count]; cache.Add(vs.imatrix, transformed); cacheDone.Add(vs.imatrix, done);
                        }
                        else done = cacheDone[vs.imatrix];
                        foreach (var idx in prim.indexed_trilist.vertex_idxs)
                        {
                            // Triangles that reference a vertex index past the sub-object's vertex
                            // list are skipped instead of throwing.
                            if (idx.a >= sub.vertices.Count || idx.b >= sub.vertices.Count || idx.c >= sub.vertices.Count) continue;
                            Vertex a = CachedVertex(parsed, sub, idx.a, vs.imatrix, hierarchy, transformed, done, offsetX, offsetY, offsetZ, flipped, replaceRootAxes);
                            Vertex b = CachedVertex(parsed, sub, idx.b, vs.imatrix, hierarchy, transformed, done, offsetX, offsetY, offsetZ, flipped, replaceRootAxes);
                            Vertex c = CachedVertex(parsed, sub, idx.c, vs.imatrix, hierarchy, transformed, done, offsetX, offsetY, offsetZ, flipped, replaceRootAxes);
                            list.Add(new Triangle { A = a, B = b, C = c, Texture = texture, AlphaTest = ps.alphatestmode == 1, Blend = blend, Additive = additive && blend, AddressMode = addressMode, BorderColor = borderColor });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Transforms and adjusts a vertex the first time it is used under this matrix, then serves
        /// the stored copy; done marks which slots are filled, since Vertex is a struct with no
        /// null.
        /// </summary>
        private static Vertex CachedVertex(shape parsed, sub_object sub, int index, int matrixIndex, int[] hierarchy, Vertex[] cache, bool[] done, float x, float y, float z, bool flipped, int replaceRootAxes)
        {
            if (!done[index])
            {
                var v = Place(parsed, sub.vertices[index], matrixIndex, hierarchy);
                Adjust(ref v, x, y, z, flipped, replaceRootAxes, parsed, matrixIndex, hierarchy);
                cache[index] = v; done[index] = true;
            }
            return cache[index];
        }
        /// <summary>
        /// Applies the per-shape changes after the hierarchy transform. The root is found by
        /// following parents from the vertex's matrix until the index leaves range, with at most 64
        /// steps so a cyclic hierarchy cannot hang. Example: root DZ 3, mask 4, offset z 5 turns a
        /// placed Z of 3.2 into 0.2 and then 5.2.
        /// </summary>
        private static void Adjust(ref Vertex v, float x, float y, float z, bool flip, int replaceRootAxes, shape parsed, int matrixIndex, int[] hierarchy)
        {
            float rootX = 0, rootY = 0, rootZ = 0;
            if (replaceRootAxes != 0)
            {
                int node = matrixIndex, depth = 0, root = -1;
                while (node >= 0 && node < hierarchy.Length && node < parsed.matrices.Count && depth++ < 64) { root = node; node = hierarchy[node]; }
                if (root >= 0) { var matrix = parsed.matrices[root]; rootX = matrix.DX; rootY = matrix.DY; rootZ = matrix.DZ; }
            }
            // Flipping negates X and Z of the position, the normal and the root translation alike,
            // so subtracting the root still cancels it after the half turn.
            if (flip) { v.X = -v.X; v.Z = -v.Z; v.NX = -v.NX; v.NZ = -v.NZ; rootX = -rootX; rootZ = -rootZ; }
            if ((replaceRootAxes & 1) != 0) v.X -= rootX;
            if ((replaceRootAxes & 2) != 0) v.Y -= rootY;
            if ((replaceRootAxes & 4) != 0) v.Z -= rootZ;
            v.X += x; v.Y += y; v.Z += z;
        }

        /// <summary>
        /// Returns null for an empty list or when the buffer would exceed 6144 samples wide or
        /// 5,000,000 samples in all. Opaque triangles go first and fill the depth buffer. Blended
        /// ones follow, sorted farthest first, and are tested against that buffer without writing
        /// to it.
        /// </summary>
        private static Bitmap Rasterize(List<Triangle> list, int quality)
        {
            if (list.Count == 0) return null;
            float minZ = list.Min(t => Math.Min(t.A.Z, Math.Min(t.B.Z, t.C.Z)));
            float maxZ = list.Max(t => Math.Max(t.A.Z, Math.Max(t.B.Z, t.C.Z)));
            int scale = PixelsPerMeter * Supersampling;
            // Example for a 20 m vehicle at quality 3: lengthScale 307, areaScale
            // floor(sqrt(5e6/116)) = 207, cap 48*3 = 144. Scale is 144, giving a 2880 x 836 buffer
            // that stays under both limits.
            if (quality > 1)
            {
                double lengthM = Math.Max(.01, maxZ - minZ);
                int lengthScale = (int)Math.Floor(6144.0 / lengthM);
                int areaScale = (int)Math.Floor(Math.Sqrt(5000000.0 / (lengthM * 5.8)));
                scale = Math.Max(PixelsPerMeter * Supersampling, Math.Min(PixelsPerMeter * Supersampling * quality, Math.Min(lengthScale, areaScale)));
            }
            int width = Math.Max(1, (int)Math.Ceiling((maxZ - minZ) * scale));
            // 5.8 m is TopM minus BottomM. At the default scale of 48 this gives ceil(278.4) = 279
            // rows, which becomes 93 output rows.
            int height = (int)Math.Ceiling(5.8f * scale);
            if (width > 6144 || width * (long)height > 5000000) return null;
            var color = new int[width * height]; var depth = new float[width * height];
            for (int i = 0; i < depth.Length; i++) depth[i] = float.NegativeInfinity;
            // Screen X runs from maxZ at column 0 toward minZ, so the vehicle's +Z end is on the
            // left; screen Y runs down from TopM.
            Func<Vertex, float> sx = v => (maxZ - v.Z) * scale, sy = v => (TopM - v.Y) * scale;
            foreach (var t in list.Where(t => !t.Blend)) Draw(t, color, depth, width, height, sx, sy, false);
            foreach (var t in list.Where(t => t.Blend).OrderByDescending(t => t.Depth)) Draw(t, color, depth, width, height, sx, sy, true);
            return Downsample(color, width, height);
        }
        /// <summary>
        /// Resolves a shape texture index to a decoded image, remembering the result, including
        /// null, in the per-shape dictionary so a failed lookup is not repeated. It tries the
        /// reference folder before the shape folder, skipping the shape folder if it is the same,
        /// and in each folder tries the stored name and then the same name with a .dds extension.
        /// </summary>
        internal static EvolutionTextureImage Texture(shape shape, int textureIndex, string shapeFolder, string referenceFolder, Dictionary<int, EvolutionTextureImage> textures)
        {
            EvolutionTextureImage cached;
            if (textures.TryGetValue(textureIndex, out cached)) return cached;
            EvolutionTextureImage image = null;
            if (textureIndex >= 0 && textureIndex < shape.textures.Count)
            {
                var textureDefinition = shape.textures[textureIndex];
                if (textureDefinition.iImage >= 0 && textureDefinition.iImage < shape.images.Count)
                {
                    string rawName = shape.images[textureDefinition.iImage];
                    if (!string.IsNullOrWhiteSpace(rawName))
                    {
                        var roots = new List<string>(2);
                        if (!string.IsNullOrWhiteSpace(referenceFolder)) roots.Add(referenceFolder);
                        if (!string.IsNullOrWhiteSpace(shapeFolder) && !roots.Any(f => string.Equals(f, shapeFolder, StringComparison.OrdinalIgnoreCase))) roots.Add(shapeFolder);
                        foreach (var root in roots)
                        {
                            string requested = Path.Combine(root, rawName);
                            foreach (string candidate in new[] { requested, Path.ChangeExtension(requested, ".dds") })
                            {
                                if (!File.Exists(candidate)) continue;
                                // A texture that fails to decode with one of these exceptions
                                // counts as not found, and the search goes on to the next
                                // candidate.
                                try { image = LoadTexture(candidate); } catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is EndOfStreamException || ex is ArgumentException || ex is IndexOutOfRangeException) { image = null; }
                                if (image != null) break;
                            }
                            if (image != null) break;
                        }
                    }
                }
            }
            textures[textureIndex] = image;
            return image;
        }
        /// <summary>
        /// Transforms a point by its own matrix and then each ancestor in turn, treating A, B and C
        /// as the rows of a 3x3 part and D as translation. Normals skip the translation. A missing
        /// normal defaults to straight up and a missing UV to 0,0.
        /// </summary>
        internal static Vertex Place(shape shape, vertex vertex, int matrixIndex, int[] hierarchy)
        {
            var p = shape.points[vertex.ipoint]; float x = p.X, y = p.Y, z = p.Z;
            float normalX = 0, normalY = 1, normalZ = 0;
            if (vertex.inormal >= 0 && vertex.inormal < shape.normals.Count) { var n = shape.normals[vertex.inormal]; normalX = n.X; normalY = n.Y; normalZ = n.Z; }
            int guard = 0;
            for (int node = matrixIndex; node >= 0 && node < hierarchy.Length && node < shape.matrices.Count && guard++ < 64; node = hierarchy[node])
            {
                var m = shape.matrices[node];
                float nx = x*m.AX + y*m.BX + z*m.CX + m.DX, ny = x*m.AY + y*m.BY + z*m.CY + m.DY, nz = x*m.AZ + y*m.BZ + z*m.CZ + m.DZ; x=nx;y=ny;z=nz;
                float nnx = normalX*m.AX + normalY*m.BX + normalZ*m.CX, nny = normalX*m.AY + normalY*m.BY + normalZ*m.CY, nnz = normalX*m.AZ + normalY*m.BZ + normalZ*m.CZ; normalX=nnx;normalY=nny;normalZ=nnz;
            }
            float u = 0, v = 0; if (vertex.vertex_uvs.Length > 0 && vertex.vertex_uvs[0] >= 0 && vertex.vertex_uvs[0] < shape.uv_points.Count) { var uv = shape.uv_points[vertex.vertex_uvs[0]]; u = uv.U; v = uv.V; }
            return new Vertex { X=x, Y=y, Z=z, NX=normalX, NY=normalY, NZ=normalZ, U=u, V=v };
        }
        /// <summary>
        /// Maps a texture coordinate to 0..1. Modes 3 and 4 clamp, mode 2 mirrors, and any other
        /// mode wraps. Examples: wrap gives 1.3 -&gt; 0.3 and -0.3 -&gt; 0.7; mirror gives 1.3
        /// -&gt; 0.7 and -0.3 -&gt; 0.3.
        /// </summary>
        private static double MapCoordinate(float value, int mode)
        {
            if (mode == 3 || mode == 4) return value <= 0 ? 0 : (value >= 1 ? 1 : value);
            if (value >= 0 && value < 1) return value;
            double fraction = value - Math.Floor(value);
            if (mode == 2) { double period = value % 2; if (period < 0) period += 2; return period <= 1 ? period : 2 - period; }
            return fraction;
        }
        internal struct Vertex { public float X,Y,Z,NX,NY,NZ,U,V; }
        internal class Triangle
        {
            public Vertex A,B,C;
            public EvolutionTextureImage Texture;
            public bool AlphaTest, Blend; public int AddressMode, BorderColor;
            public bool Additive;
            /// <summary>
            /// Average X of the corners; used only to sort blended triangles, with larger X drawn
            /// first because it is farther away.
            /// </summary>
            public float Depth { get { return (A.X+B.X+C.X)/3; } }
        }
        /// <summary>
        /// Uses -X as nearness, so the viewer looks along +X and smaller X wins the depth test.
        /// </summary>
        private static void Draw(Triangle t, int[] color, float[] depth, int width, int height, Func<Vertex,float> screenX, Func<Vertex,float> screenY, bool blend) { Draw(t, color, depth, width, height, screenX, screenY, v => -v.X, blend); }
        /// <summary>
        /// Fills one triangle by testing every sample centre in its clipped bounding box with
        /// barycentric weights. Triangles whose signed screen area is not positive are skipped, so
        /// only one winding is drawn. Flat shade ranges from about 0.55 to 1, from the average
        /// normal against a fixed direction.
        /// </summary>
        internal static void Draw(Triangle t, int[] color, float[] depth, int width, int height, Func<Vertex,float> screenX, Func<Vertex,float> screenY, Func<Vertex,float> nearness, bool blend)
        {
            float x0 = screenX(t.A), y0 = screenY(t.A), x1 = screenX(t.B), y1 = screenY(t.B), x2 = screenX(t.C), y2 = screenY(t.C);
            float area = (x1-x0)*(y2-y0) - (x2-x0)*(y1-y0); if (area <= .000001f) return;
            int minX = Math.Max(0, (int)Math.Floor(Math.Min(x0, Math.Min(x1,x2)))), maxX = Math.Min(width-1, (int)Math.Ceiling(Math.Max(x0, Math.Max(x1,x2))));
            int minY = Math.Max(0, (int)Math.Floor(Math.Min(y0, Math.Min(y1,y2)))), maxY = Math.Min(height-1, (int)Math.Ceiling(Math.Max(y0, Math.Max(y1,y2))));
            if (minX > maxX || minY > maxY) return;
            float faceNormalX = (t.A.NX+t.B.NX+t.C.NX)/3, faceNormalY = (t.A.NY+t.B.NY+t.C.NY)/3, faceNormalZ = (t.A.NZ+t.B.NZ+t.C.NZ)/3;
            float normalLength = (float)Math.Sqrt(faceNormalX*faceNormalX + faceNormalY*faceNormalY + faceNormalZ*faceNormalZ);
            float shade = normalLength < .000001f ? 1 : .55f + .45f * Math.Abs((faceNormalX*.75f + faceNormalY*.6f + faceNormalZ*-.28f) / normalLength);
            var image = t.Texture;
            for (int y = minY; y <= maxY; y++) for (int x = minX; x <= maxX; x++)
            {
                float px = x + .5f, py = y + .5f;
                float w0 = ((x1 - px) * (y2 - py) - (x2 - px) * (y1 - py)) / area;
                float w1 = ((x2 - px) * (y0 - py) - (x0 - px) * (y2 - py)) / area;
                float w2 = 1 - w0 - w1; if (w0 < 0 || w1 < 0 || w2 < 0) continue;
                float near = w0 * nearness(t.A) + w1 * nearness(t.B) + w2 * nearness(t.C);
                // Equal nearness passes, so a later triangle at the same depth overwrites an
                // earlier one.
                int pos = y * width + x; if (near < depth[pos]) continue;
                int src;
                if (image != null)
                {
                    float u = w0 * t.A.U + w1 * t.B.U + w2 * t.C.U, v = w0 * t.A.V + w1 * t.B.V + w2 * t.C.V;
                    // Mode 4 uses the texture's border colour for UVs outside 0..1 instead of
                    // sampling.
                    if (t.AddressMode == 4 && (u < 0 || u > 1 || v < 0 || v > 1)) src = t.BorderColor;
                    else
                    {
                        double tu = MapCoordinate(u, t.AddressMode), tv = MapCoordinate(v, t.AddressMode);
                        int tx = Math.Min(image.Width - 1, (int)(tu * image.Width)), ty = Math.Min(image.Height - 1, (int)(tv * image.Height));
                        src = image.Pixels[ty * image.Width + tx];
                    }
                }
                else src = unchecked((int)0xffa0a0a0);
                int alpha = (src >> 24) & 255;
                // Blended samples at alpha 10 or below are discarded; opaque alpha-tested ones
                // need at least 200.
                if (blend && alpha <= 10) continue;
                if (!blend && t.AlphaTest && alpha < 200) continue;
                int lr = (int)(((src >> 16) & 255) * shade), lg = (int)(((src >> 8) & 255) * shade), lb = (int)((src & 255) * shade);
                if (blend)
                {
                    int destination = color[pos], da = destination >> 24 & 255, dr = destination >> 16 & 255, dg = destination >> 8 & 255, db = destination & 255;
                    // Standard "over" alpha: 128 drawn over an opaque pixel gives 128 +
                    // 255*127/255 = 255. Additive mode adds alpha-weighted colour clamped to 255;
                    // an empty destination takes the source colour outright.
                    int outAlpha = alpha + da * (255 - alpha) / 255;
                    if (t.Additive) { dr = Math.Min(255, dr + lr * alpha / 255); dg = Math.Min(255, dg + lg * alpha / 255); db = Math.Min(255, db + lb * alpha / 255); }
                    else if (da == 0) { dr = lr; dg = lg; db = lb; }
                    else if (da == 255) { dr = (lr * alpha + dr * (255 - alpha)) / 255; dg = (lg * alpha + dg * (255 - alpha)) / 255; db = (lb * alpha + db * (255 - alpha)) / 255; }
                    else if (outAlpha != 0)
                    {
                        int destinationWeight = da * (255 - alpha), totalWeight = outAlpha * 255;
                        dr = (lr * alpha * 255 + dr * destinationWeight) / totalWeight;
                        dg = (lg * alpha * 255 + dg * destinationWeight) / totalWeight;
                        db = (lb * alpha * 255 + db * destinationWeight) / totalWeight;
                    }
                    color[pos] = outAlpha << 24 | dr << 16 | dg << 8 | db;
                    continue;
                }
                // Opaque samples ignore texture alpha and store full alpha, and only these writes
                // update the depth buffer.
                color[pos] = unchecked((int)0xff000000) | lr << 16 | lg << 8 | lb;
                depth[pos] = near;
            }
        }
        /// <summary>
        /// Averages each 3x3 block into one pixel, taking any leftover rows or columns beyond a
        /// multiple of 3 off. Example: three opaque red samples and six empty ones give alpha 765/9
        /// = 85 and red 255*255*3/765 = 255, so the edge stays red rather than darkening.
        /// </summary>
        internal static Bitmap Downsample(int[] color, int width, int height)
        {
            int outW=Math.Max(1,width/Supersampling), outH=Math.Max(1,height/Supersampling);
            var pixels = new int[outW*outH];
            for (int y=0;y<outH;y++) for(int x=0;x<outW;x++)
            {
                // Keep color weighted by alpha; averaging transparent background RGB back in
                // creates a dark fringe around curved glass and doors.
                int alpha=0,red=0,green=0,blue=0;
                for(int oy=0;oy<Supersampling;oy++) for(int ox=0;ox<Supersampling;ox++)
                {
                    int value=color[(y*Supersampling+oy)*width+x*Supersampling+ox]; int a=(value>>24)&255; alpha+=a;
                    red+=((value>>16)&255)*a; green+=((value>>8)&255)*a; blue+=(value&255)*a;
                }
                pixels[y*outW+x]=alpha==0 ? 0 : (alpha/(Supersampling*Supersampling)<<24 | red/alpha<<16 | green/alpha<<8 | blue/alpha);
            }
            var bitmap = new Bitmap(outW,outH,PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0,0,outW,outH), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Rows are copied one at a time because the bitmap's stride can be wider than outW
            // pixels.
            for (int y=0;y<outH;y++) Marshal.Copy(pixels,y*outW,data.Scan0+y*data.Stride,outW);
            bitmap.UnlockBits(data); return bitmap;
        }
    }
}
