/*
 * Bakes tangent-space normal maps for the textures that shape files use, and also deletes
 * generated maps and reports which textures already have them. RunModelBake parses each shape's
 * first level of detail into UV-mapped triangles grouped by texture path. FindSharpEdges then
 * marks creased edges. BakeModelEdgesGpu draws bevel strips along those edges on the graphics
 * device, and BakeModelTrianglesCpu is the fallback rasteriser used when the GPU path throws.
 * Either byte buffer is packed by WriteAce into a deflate-compressed file beside its texture.
 * Inspect and InspectSummary share FindReferencedTextures, which caches each shape's image list in
 * a static concurrent dictionary that stays valid while the file's size and write time are
 * unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Norvelin.Formats.Msts;
using Norvelin.Viewer3D;
using Color = Microsoft.Xna.Framework.Color;

namespace Menu
{
    internal static class MaterialMapBaker
    {
        /// <summary>
        /// Keyed by shape path, ignoring case; it lives for the whole process and is written from
        /// parallel workers in FindReferencedTextures, hence the concurrent dictionary.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ShapeTextureCacheEntry> shapeTextureCache = new ConcurrentDictionary<string, ShapeTextureCacheEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Makes two passes over the tree: first it gathers triangles per texture from every
        /// parsable shape, then it bakes and writes one map per texture. Per-file failures are
        /// reported through report and counted, and the loop carries on.
        /// </summary>
        public static MaterialMapBakeResult RunModelBake(string root, bool overwrite, bool removeLegacyDds, GraphicsDevice graphicsDevice, Action<string> report)
        {
            // One recursive listing under root feeds both the texture lookup and the shape loop
            // below.
            var textures = Directory.EnumerateFiles(root, h.ch.acn(), SearchOption.AllDirectories).ToArray();
            // Textures are matched by bare file name; when the same name occurs in several
            // folders, only the first path in enumeration order is kept.
            var textureLookup = textures.Where(IsTexture).ToArray().GroupBy(Path.GetFileName, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            var trianglesByTexture = new Dictionary<string, List<ModelTriangle>>(StringComparer.OrdinalIgnoreCase);
            int shapesRead = 0;

            // A shape that fails to parse is reported and skipped, and it does not add to
            // shapesRead.
            foreach (string shapePath in textures.Where(p => Path.GetExtension(p).Equals(h.ch.bdq(), StringComparison.OrdinalIgnoreCase)))
            {
                try
                {
                    var shape = new ShapeFile(shapePath, true).shape;
                    shapesRead++;

                    // Only the first LOD control and its first distance level are read, so each
                    // shape contributes one set of geometry.
                    foreach (var lod in shape.lod_controls.Take(1))
                    {
                        foreach (var distanceLevel in lod.distance_levels.Take(1))
                        {
                            foreach (var subObject in distanceLevel.sub_objects)
                            {
                                foreach (var primitive in subObject.primitives)
                                {
                                    // Each index is range-checked before use, so a malformed
                                    // primitive is skipped instead of throwing out of the whole
                                    // shape.
                                    if (primitive.prim_state_idx < 0 || primitive.prim_state_idx >= shape.prim_states.Count) continue;
                                    var primState = shape.prim_states[primitive.prim_state_idx];
                                    // Only the first texture slot of the primitive state picks the
                                    // target texture.
                                    if (primState.tex_idxs.Length == 0 || primState.tex_idxs[0] < 0 || primState.tex_idxs[0] >= shape.textures.Count) continue;

                                    int imageIndex = shape.textures[primState.tex_idxs[0]].iImage;
                                    if (imageIndex < 0 || imageIndex >= shape.images.Count) continue;
                                    if (!textureLookup.TryGetValue(Path.GetFileName(shape.images[imageIndex]), out var texturePath)) continue;

                                    // The list is created before any triangle is validated, so a
                                    // texture can end up with an empty list and still be baked and
                                    // written.
                                    if (!trianglesByTexture.TryGetValue(texturePath, out var triangles))
                                        trianglesByTexture[texturePath] = triangles = new List<ModelTriangle>();

                                    foreach (var triangle in primitive.indexed_trilist.vertex_idxs)
                                    {
                                        // A triangle is kept only when all three of its vertices
                                        // resolve; one bad corner drops the whole triangle.
                                        if (TryGetModelVertex(subObject, shape, triangle.a, out var a) &&
                                            TryGetModelVertex(subObject, shape, triangle.b, out var b) &&
                                            TryGetModelVertex(subObject, shape, triangle.c, out var c))
                                        {
                                            triangles.Add(new ModelTriangle(a, b, c));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    report($"{h.ch.aco()}{Path.GetFileName(shapePath)}{h.ch.acg()}{ex.Message}");
                }
            }

            int written = 0;
            int skipped = 0;
            int failed = 0;
            // Progress line with the count of shapes read and textures found, built from a format
            // string.
            report(string.Format(h.ch.acp(), shapesRead, trianglesByTexture.Count));

            foreach (var entry in trianglesByTexture)
            {
                // The output sits beside the source texture: same folder, base name plus a fixed
                // suffix.
                string normalPath = Path.Combine(Path.GetDirectoryName(entry.Key)!, Path.GetFileNameWithoutExtension(entry.Key) + h.ch.acq());
                if (!overwrite && File.Exists(normalPath))
                {
                    skipped++;
                    continue;
                }

                try
                {
                    // The texture is loaded only to learn its width and height, and it is disposed
                    // straight after, so the map always matches the source resolution.
                    using (var texture = LoadTexture(entry.Key, graphicsDevice))
                    {
                        var normal = BakeModelTriangles(entry.Value, texture.Width, texture.Height, graphicsDevice, report);
                        WriteAce(normalPath, texture.Width, texture.Height, normal);
                    }

                    // Runs after WriteAce, and RemoveLegacyDdsForAce acts only when the new file
                    // exists, so the older sibling is deleted only once its replacement is on
                    // disk.
                    if (removeLegacyDds)
                        RemoveLegacyDdsForAce(normalPath);
                    written++;
                }
                catch (Exception ex)
                {
                    failed++;
                    report($"{h.ch.acr()}{Path.GetFileName(entry.Key)}{h.ch.acg()}{ex.Message}");
                }
            }

            return new MaterialMapBakeResult(shapesRead, trianglesByTexture.Count, written, 0, skipped, failed);
        }

        /// <summary>
        /// Resolves one sub-object vertex into position, normal and first UV set, and returns false
        /// if any index is out of range. Z is negated for both point and normal so the two stay in
        /// the same mirrored space.
        /// </summary>
        private static bool TryGetModelVertex(sub_object subObject, shape shape, int index, out ModelVertex result)
        {
            result = default;
            if (index < 0 || index >= subObject.vertices.Count)
                return false;

            var vertex = subObject.vertices[index];
            if (vertex.ipoint < 0 || vertex.ipoint >= shape.points.Count || vertex.inormal < 0 || vertex.inormal >= shape.normals.Count ||
                vertex.vertex_uvs.Length == 0 || vertex.vertex_uvs[0] < 0 || vertex.vertex_uvs[0] >= shape.uv_points.Count)
            {
                return false;
            }

            var point = shape.points[vertex.ipoint];
            var normal = shape.normals[vertex.inormal];
            var uv = shape.uv_points[vertex.vertex_uvs[0]];
            result = new ModelVertex(
                new Vector3(point.X, point.Y, -point.Z),
                Vector3.Normalize(new Vector3(normal.X, normal.Y, -normal.Z)),
                new Vector2(uv.U, uv.V));
            return true;
        }

        /// <summary>
        /// Tries the GPU edge bake first; on any exception it reports the message and reruns the
        /// bake on the CPU.
        /// </summary>
        private static byte[] BakeModelTriangles(List<ModelTriangle> triangles, int width, int height, GraphicsDevice graphicsDevice, Action<string> report)
        {
            try
            {
                return BakeModelEdgesGpu(triangles, width, height, graphicsDevice);
            }
            catch (Exception ex)
            {
                report($"{h.ch.acs()}{ex.Message}");
                return BakeModelTrianglesCpu(triangles, width, height);
            }
        }

        /// <summary>
        /// Rasterises each triangle in texel space and averages a tangent-space direction per
        /// texel. Triangles overlapping in UV all contribute to the same texel, and texels no
        /// triangle covers get the flat direction (0,0,1).
        /// </summary>
        private static byte[] BakeModelTrianglesCpu(List<ModelTriangle> triangles, int width, int height)
        {
            var directionAccumulators = new Vector3[width * height];
            var directionSamples = new int[directionAccumulators.Length];
            var sharpEdges = FindSharpEdges(triangles);
            foreach (var triangle in triangles)
            {
                // UV and position deltas from vertex A give the usual per-triangle tangent and
                // bitangent; denom is the signed UV area, and near-zero values mean a collapsed UV
                // mapping, so the triangle is skipped.
                var uvA = triangle.B.Uv - triangle.A.Uv;
                var uvB = triangle.C.Uv - triangle.A.Uv;
                var dpA = triangle.B.Position - triangle.A.Position;
                var dpB = triangle.C.Position - triangle.A.Position;
                float denom = uvA.X * uvB.Y - uvA.Y * uvB.X;
                if (Math.Abs(denom) < 0.000001f)
                    continue;

                var tangent = Vector3.Normalize((dpA * uvB.Y - dpB * uvA.Y) / denom);
                var bitangent = Vector3.Normalize((dpB * uvA.X - dpA * uvB.X) / denom);
                // Each flag names the edge opposite a vertex: aSharp is edge B–C, bSharp is C–A,
                // cSharp is A–B. This matches the weights wA, wB and wC below.
                bool aSharp = sharpEdges.Contains(new ModelEdge(triangle.B.Position, triangle.C.Position));
                bool bSharp = sharpEdges.Contains(new ModelEdge(triangle.C.Position, triangle.A.Position));
                bool cSharp = sharpEdges.Contains(new ModelEdge(triangle.A.Position, triangle.B.Position));
                // Texel bounding box of the UV triangle, clamped to the image. UVs outside 0..1
                // are clipped, not wrapped, so tiled parts beyond the range add nothing.
                int minX = Math.Max(0, (int)Math.Floor(MathF.Min(triangle.A.Uv.X, MathF.Min(triangle.B.Uv.X, triangle.C.Uv.X)) * width));
                int maxX = Math.Min(width - 1, (int)Math.Ceiling(MathF.Max(triangle.A.Uv.X, MathF.Max(triangle.B.Uv.X, triangle.C.Uv.X)) * width));
                int minY = Math.Max(0, (int)Math.Floor(MathF.Min(triangle.A.Uv.Y, MathF.Min(triangle.B.Uv.Y, triangle.C.Uv.Y)) * height));
                int maxY = Math.Min(height - 1, (int)Math.Ceiling(MathF.Max(triangle.A.Uv.Y, MathF.Max(triangle.B.Uv.Y, triangle.C.Uv.Y)) * height));

                for (int y = minY; y <= maxY; y++)
                {
                    for (int x = minX; x <= maxX; x++)
                    {
                        // Samples at texel centres; for a width of 256, x = 0 gives u = 0.5/256.
                        var p = new Vector2((x + 0.5f) / width, (y + 0.5f) / height);
                        float wB = Edge(triangle.B.Uv, triangle.C.Uv, p);
                        float wC = Edge(triangle.C.Uv, triangle.A.Uv, p);
                        float wA = Edge(triangle.A.Uv, triangle.B.Uv, p);
                        // A texel is inside when all three edge values share a sign, or are zero.
                        // Accepting both all-non-negative and all-non-positive lets triangles of
                        // either UV winding rasterise.
                        if ((wB < 0 || wC < 0 || wA < 0) && (wB > 0 || wC > 0 || wA > 0))
                            continue;

                        // Edge of the triangle's own corners is twice its signed area, and it
                        // equals wA + wB + wC, so dividing gives barycentric weights that sum to 1
                        // whatever the winding.
                        float area = Edge(triangle.B.Uv, triangle.C.Uv, triangle.A.Uv);
                        var smoothedNormal = Vector3.Normalize((triangle.A.Normal * wB + triangle.B.Normal * wC + triangle.C.Normal * wA) / area);
                        // Gram-Schmidt against the interpolated normal keeps tangentX and tangentY
                        // perpendicular to it and to each other.
                        var tangentX = Vector3.Normalize(tangent - smoothedNormal * Vector3.Dot(smoothedNormal, tangent));
                        var tangentY = Vector3.Normalize(bitangent - smoothedNormal * Vector3.Dot(smoothedNormal, bitangent) - tangentX * Vector3.Dot(tangentX, bitangent));
                        var bevel = Vector3.Zero;
                        float bevelWeight = 0;
                        AddEdgeBevel(triangle.B, triangle.C, triangle.A, aSharp, p, width, height, smoothedNormal, ref bevel, ref bevelWeight);
                        AddEdgeBevel(triangle.C, triangle.A, triangle.B, bSharp, p, width, height, smoothedNormal, ref bevel, ref bevelWeight);
                        AddEdgeBevel(triangle.A, triangle.B, triangle.C, cSharp, p, width, height, smoothedNormal, ref bevel, ref bevelWeight);
                        // Tilts the normal away from nearby sharp edges by at most 0.38 before
                        // normalising. For example, a bevelWeight of 0.5 tilts by 0.19, and a
                        // weight of 1 or more tilts by the full 0.38.
                        var encodedNormal = bevelWeight > 0.0001f ? Vector3.Normalize(smoothedNormal - Vector3.Normalize(bevel) * MathF.Min(0.38f, bevelWeight * 0.38f)) : smoothedNormal;
                        // The Y component is negated relative to the bitangent; the GPU path's
                        // EncodeBevelNormal uses the same sign.
                        var direction = Vector3.Normalize(new Vector3(
                            Vector3.Dot(encodedNormal, tangentX),
                            -Vector3.Dot(encodedNormal, tangentY),
                            Vector3.Dot(encodedNormal, smoothedNormal)));
                        int index = y * width + x;
                        directionAccumulators[index] += direction;
                        directionSamples[index]++;
                    }
                }
            }

            // Four bytes per texel, in the order Z, Y, X, 255. This is the same layout the GPU
            // path produces from B, G, R, so WriteAce reads both alike.
            var data = new byte[directionAccumulators.Length * 4];
            for (int i = 0; i < directionAccumulators.Length; i++)
            {
                var direction = directionSamples[i] > 0 ? Vector3.Normalize(directionAccumulators[i]) : new Vector3(0, 0, 1);
                // Maps -1..1 to 0..255 with truncation, so a component of 0 stores 127 and 1
                // stores 255.
                data[i * 4] = (byte)((direction.Z * 0.5f + 0.5f) * 255);
                data[i * 4 + 1] = (byte)((direction.Y * 0.5f + 0.5f) * 255);
                data[i * 4 + 2] = (byte)((direction.X * 0.5f + 0.5f) * 255);
                data[i * 4 + 3] = 255;
            }
            return data;
        }

        /// <summary>
        /// Builds coloured quads only along sharp edges and renders them into an off-screen target
        /// cleared to the flat normal colour. Texels away from sharp edges keep that clear colour,
        /// and interior smoothing is not drawn here.
        /// </summary>
        private static byte[] BakeModelEdgesGpu(List<ModelTriangle> triangles, int width, int height, GraphicsDevice graphicsDevice)
        {
            var sharpEdges = FindSharpEdges(triangles);
            var vertices = new List<VertexPositionColor>();
            foreach (var triangle in triangles)
            {
                var uvA = triangle.B.Uv - triangle.A.Uv;
                var uvB = triangle.C.Uv - triangle.A.Uv;
                var dpA = triangle.B.Position - triangle.A.Position;
                var dpB = triangle.C.Position - triangle.A.Position;
                float denom = uvA.X * uvB.Y - uvA.Y * uvB.X;
                if (Math.Abs(denom) < 0.000001f)
                    continue;

                var tangent = Vector3.Normalize((dpA * uvB.Y - dpB * uvA.Y) / denom);
                var bitangent = Vector3.Normalize((dpB * uvA.X - dpA * uvB.X) / denom);
                AddGpuEdgeBevel(vertices, triangle.B, triangle.C, triangle.A, sharpEdges.Contains(new ModelEdge(triangle.B.Position, triangle.C.Position)), tangent, bitangent, width, height);
                AddGpuEdgeBevel(vertices, triangle.C, triangle.A, triangle.B, sharpEdges.Contains(new ModelEdge(triangle.C.Position, triangle.A.Position)), tangent, bitangent, width, height);
                AddGpuEdgeBevel(vertices, triangle.A, triangle.B, triangle.C, sharpEdges.Contains(new ModelEdge(triangle.A.Position, triangle.B.Position)), tangent, bitangent, width, height);
            }

            // The target has no mipmaps and no depth buffer and uses the 8-bit RGBA Color format;
            // both it and the effect are disposed when the method returns.
            using var target = new RenderTarget2D(graphicsDevice, width, height, false, SurfaceFormat.Color, DepthFormat.None);
            // Identity matrices mean the vertex positions from UvVertex are already clip-space
            // coordinates.
            using var effect = new BasicEffect(graphicsDevice)
            {
                VertexColorEnabled = true,
                LightingEnabled = false,
                World = Matrix.Identity,
                View = Matrix.Identity,
                Projection = Matrix.Identity
            };
            try
            {
                graphicsDevice.SetRenderTarget(target);
                // (127,127,255) is the encoding of the straight-up normal (0,0,1), as
                // NormalChannel gives 127 for 0 and 255 for 1.
                graphicsDevice.Clear(new Color(127, 127, 255, 255));
                // Opaque blending makes overlapping strips overwrite one another instead of
                // mixing, and disabling culling draws strips of either winding; a strip's winding
                // depends on which way its offset was flipped.
                graphicsDevice.BlendState = BlendState.Opaque;
                graphicsDevice.DepthStencilState = DepthStencilState.None;
                graphicsDevice.RasterizerState = RasterizerState.CullNone;
                if (vertices.Count > 0)
                {
                    var array = vertices.ToArray();
                    foreach (var pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        // Draws in slices of 8190 vertices; since that is a multiple of three,
                        // each slice ends on a triangle boundary.
                        for (int offset = 0; offset < array.Length; offset += 8190)
                        {
                            int count = Math.Min(8190, array.Length - offset);
                            graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, array, offset, count / 3);
                        }
                    }
                }
            }
            finally
            {
                // Restores the default target even when drawing throws, leaving the device usable
                // before the pixels are read back.
                graphicsDevice.SetRenderTarget(null);
            }

            var pixels = new Color[width * height];
            target.GetData(pixels);
            var data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                // Reorders into B, G, R, 255 so the buffer matches the CPU path's Z, Y, X, 255
                // layout.
                data[i * 4] = pixels[i].B;
                data[i * 4 + 1] = pixels[i].G;
                data[i * 4 + 2] = pixels[i].R;
                data[i * 4 + 3] = 255;
            }
            return data;
        }

        /// <summary>
        /// Appends two triangles forming a four-pixel-wide strip along one sharp edge. The edge
        /// side carries the bevel colour and the inner side the flat colour, so rasterisation
        /// interpolates a gradient that fades over four pixels.
        /// </summary>
        private static void AddGpuEdgeBevel(List<VertexPositionColor> vertices, ModelVertex edgeStart, ModelVertex edgeEnd, ModelVertex opposite, bool isSharp, Vector3 tangent, Vector3 bitangent, int width, int height)
        {
            if (!isSharp)
                return;

            // Works in pixel units so the strip width is the same in texels on every texture size.
            float start0 = edgeStart.Uv.X * width;
            float start1 = edgeStart.Uv.Y * height;
            float end0 = edgeEnd.Uv.X * width;
            float end1 = edgeEnd.Uv.Y * height;
            float delta0 = end0 - start0;
            float delta1 = end1 - start1;
            float edgeLength = MathF.Sqrt(delta0 * delta0 + delta1 * delta1);
            if (edgeLength < 0.0001f)
                return;

            // The opposite vertex is taken relative to the edge midpoint and is used only to
            // choose which side of the edge the strip goes on.
            float opposite0 = opposite.Uv.X * width - (start0 + end0) * 0.5f;
            float opposite1 = opposite.Uv.Y * height - (start1 + end1) * 0.5f;
            // A four-pixel perpendicular. For an edge from (0,0) to (10,0) in pixels it is (0,4);
            // with the opposite vertex at (5,6) the midpoint offset is (0,6), the dot product is
            // 24, and the offset is kept.
            float outward0 = -delta1 / edgeLength * 4;
            float outward1 = delta0 / edgeLength * 4;
            // After this flip the offset points toward the opposite vertex, so the strip lies
            // inside the triangle's UV area.
            if (outward0 * opposite0 + outward1 * opposite1 < 0)
            {
                outward0 = -outward0;
                outward1 = -outward1;
            }
            var outer0 = new Vector2((start0 + outward0) / width, (start1 + outward1) / height);
            var outer1 = new Vector2((end0 + outward0) / width, (end1 + outward1) / height);
            // Each edge endpoint uses its own vertex normal, so the colour can vary along the
            // edge.
            var start = EncodeBevelNormal(edgeStart.Normal, edgeStart.Position, edgeEnd.Position, opposite.Position, tangent, bitangent);
            var end = EncodeBevelNormal(edgeEnd.Normal, edgeStart.Position, edgeEnd.Position, opposite.Position, tangent, bitangent);
            var faceEncoded = new Color(127, 127, 255, 255);
            // The quad is split as (start, end, outer1) and (start, outer1, outer0).
            vertices.Add(UvVertex(edgeStart.Uv, start));
            vertices.Add(UvVertex(edgeEnd.Uv, end));
            vertices.Add(UvVertex(outer1, faceEncoded));
            vertices.Add(UvVertex(edgeStart.Uv, start));
            vertices.Add(UvVertex(outer1, faceEncoded));
            vertices.Add(UvVertex(outer0, faceEncoded));
        }

        /// <summary>
        /// Maps UV 0..1 to clip space with V flipped; for example, uv (0.25, 0.25) becomes (-0.5,
        /// 0.5).
        /// </summary>
        private static VertexPositionColor UvVertex(Vector2 uv, Color color)
            => new VertexPositionColor(new Vector3(uv.X * 2 - 1, 1 - uv.Y * 2, 0), color);

        /// <summary>
        /// Tilts the vertex normal by 0.38 away from the direction toward the opposite vertex,
        /// expresses it in a tangent frame built around that normal, and packs it as a colour. If
        /// that direction collapses onto the normal, the flat colour is returned.
        /// </summary>
        private static Color EncodeBevelNormal(Vector3 normal, Vector3 edgeStart, Vector3 edgeEnd, Vector3 opposite, Vector3 tangent, Vector3 bitangent)
        {
            var outward = opposite - (edgeStart + edgeEnd) * 0.5f;
            // Removes the component along the normal, leaving only the in-surface direction toward
            // the opposite vertex.
            outward -= normal * Vector3.Dot(outward, normal);
            if (outward.LengthSquared() < 0.000001f)
                return new Color(127, 127, 255, 255);
            var encoded = Vector3.Normalize(normal - Vector3.Normalize(outward) * 0.38f);
            var tangentX = Vector3.Normalize(tangent - normal * Vector3.Dot(normal, tangent));
            var tangentY = Vector3.Normalize(bitangent - normal * Vector3.Dot(normal, bitangent) - tangentX * Vector3.Dot(tangentX, bitangent));
            return new Color(
                NormalChannel(Vector3.Dot(encoded, tangentX)),
                NormalChannel(-Vector3.Dot(encoded, tangentY)),
                NormalChannel(Vector3.Dot(encoded, normal)));
        }

        /// <summary>
        /// Clamps before scaling, so out-of-range values saturate: -1 gives 0, 0 gives 127 and 1
        /// gives 255.
        /// </summary>
        private static byte NormalChannel(float value) => (byte)(Math.Max(0, Math.Min(1, value * 0.5f + 0.5f)) * 255);

        /// <summary>
        /// Quantises a position to 1/10000 of a unit by rounding, so coordinates that agree to that
        /// precision hash and compare equal; 1.23456 becomes 12346.
        /// </summary>
        private readonly struct PositionKey : IEquatable<PositionKey>
        {
            private readonly int x;
            private readonly int y;
            private readonly int z;

            public PositionKey(Vector3 position)
            {
                x = (int)Math.Round(position.X * 10000);
                y = (int)Math.Round(position.Y * 10000);
                z = (int)Math.Round(position.Z * 10000);
            }

            public bool Equals(PositionKey other) => x == other.x && y == other.y && z == other.z;
            public override bool Equals(object? obj) => obj is PositionKey key && Equals(key);
            public override int GetHashCode() => HashCode.Combine(x, y, z);

            /// <summary>
            /// Orders keys lexicographically by x, then y, then z.
            /// </summary>
            public static int Compare(PositionKey left, PositionKey right)
            {
                if (left.x != right.x) return left.x.CompareTo(right.x);
                return left.y != right.y ? left.y.CompareTo(right.y) : left.z.CompareTo(right.z);
            }
        }

        /// <summary>
        /// Unordered edge key: the endpoints are stored in sorted order, so the edges A→B and B→A
        /// produce equal keys.
        /// </summary>
        private readonly struct ModelEdge : IEquatable<ModelEdge>
        {
            private readonly PositionKey a;
            private readonly PositionKey b;

            public ModelEdge(Vector3 first, Vector3 second)
            {
                a = new PositionKey(first);
                b = new PositionKey(second);
                if (PositionKey.Compare(a, b) > 0)
                    (a, b) = (b, a);
            }

            public bool Equals(ModelEdge other) => a.Equals(other.a) && b.Equals(other.b);
            public override bool Equals(object? obj) => obj is ModelEdge edge && Equals(edge);
            public override int GetHashCode() => HashCode.Combine(a, b);
        }

        /// <summary>
        /// Position and normal are in the Z-mirrored space produced by TryGetModelVertex; UV is as
        /// stored in the shape.
        /// </summary>
        private readonly struct ModelVertex
        {
            public readonly Vector3 Position;
            public readonly Vector3 Normal;
            public readonly Vector2 Uv;

            public ModelVertex(Vector3 p, Vector3 n, Vector2 uv)
            {
                Position = p;
                Normal = n;
                Uv = uv;
            }
        }

        private readonly struct ModelTriangle
        {
            public readonly ModelVertex A;
            public readonly ModelVertex B;
            public readonly ModelVertex C;

            public ModelTriangle(ModelVertex a, ModelVertex b, ModelVertex c)
            {
                A = a;
                B = b;
                C = c;
            }
        }

        /// <summary>
        /// Returns edges whose triangles meet at a crease. Each later use of an edge is compared
        /// only with the first triangle that recorded it, and an edge used by a single triangle is
        /// never marked sharp.
        /// </summary>
        private static HashSet<ModelEdge> FindSharpEdges(List<ModelTriangle> triangles)
        {
            var firstEdges = new Dictionary<ModelEdge, EdgeReference>();
            var sharpEdges = new HashSet<ModelEdge>();
            foreach (var triangle in triangles)
            {
                // The face normal follows the A, B, C winding; AddEdge compares absolute dot
                // products, so opposite windings still count as the same facing.
                var faceNormal = Vector3.Normalize(Vector3.Cross(triangle.B.Position - triangle.A.Position, triangle.C.Position - triangle.A.Position));
                AddEdge(triangle.A, triangle.B, faceNormal, firstEdges, sharpEdges);
                AddEdge(triangle.B, triangle.C, faceNormal, firstEdges, sharpEdges);
                AddEdge(triangle.C, triangle.A, faceNormal, firstEdges, sharpEdges);
            }
            return sharpEdges;
        }

        /// <summary>
        /// The first time an edge key is seen, it records that face normal and the averaged normal
        /// of the edge's two vertices. A later visit marks the edge sharp when either the face
        /// normals or the averaged vertex normals differ by an angle above about 41 degrees, since
        /// the cosine of that angle is 0.75.
        /// </summary>
        private static void AddEdge(ModelVertex a, ModelVertex b, Vector3 faceNormal, Dictionary<ModelEdge, EdgeReference> firstEdges, HashSet<ModelEdge> sharpEdges)
        {
            var key = new ModelEdge(a.Position, b.Position);
            var edgeNormal = Vector3.Normalize(a.Normal + b.Normal);
            if (!firstEdges.TryGetValue(key, out var first))
            {
                firstEdges.Add(key, new EdgeReference(faceNormal, edgeNormal));
            }
            else if (Math.Abs(Vector3.Dot(faceNormal, first.FaceNormal)) < 0.75f || Math.Abs(Vector3.Dot(edgeNormal, first.EdgeNormal)) < 0.75f)
            {
                sharpEdges.Add(key);
            }
        }

        /// <summary>
        /// Stored data for the first triangle seen on an edge: its face normal and the normalised
        /// sum of the edge's two vertex normals.
        /// </summary>
        private readonly struct EdgeReference
        {
            public readonly Vector3 FaceNormal;
            public readonly Vector3 EdgeNormal;

            public EdgeReference(Vector3 faceNormal, Vector3 edgeNormal)
            {
                FaceNormal = faceNormal;
                EdgeNormal = edgeNormal;
            }
        }

        /// <summary>
        /// Adds one sharp edge's pull to a CPU sample: the sample's pixel distance to the edge
        /// segment is turned into a smoothstep weight that falls from 1 on the edge to 0 at four
        /// pixels.
        /// </summary>
        private static void AddEdgeBevel(ModelVertex edgeStart, ModelVertex edgeEnd, ModelVertex opposite, bool isSharp, Vector2 uv, int width, int height, Vector3 normal, ref Vector3 bevel, ref float weight)
        {
            if (!isSharp)
                return;

            float start0 = edgeStart.Uv.X * width;
            float start1 = edgeStart.Uv.Y * height;
            float end0 = edgeEnd.Uv.X * width;
            float end1 = edgeEnd.Uv.Y * height;
            float sample0 = uv.X * width;
            float sample1 = uv.Y * height;
            float delta0 = end0 - start0;
            float delta1 = end1 - start1;
            float lengthSquared = delta0 * delta0 + delta1 * delta1;
            if (lengthSquared < 0.0001f)
                return;

            // Projects the sample onto the edge and clamps the parameter to 0..1, so distance is
            // measured to the nearest point on the segment, including its end points.
            float distance = Math.Clamp(((sample0 - start0) * delta0 + (sample1 - start1) * delta1) / lengthSquared, 0, 1);
            float offset0 = sample0 - (start0 + delta0 * distance);
            float offset1 = sample1 - (start1 + delta1 * distance);
            float radius = MathF.Sqrt(offset0 * offset0 + offset1 * offset1);
            float contribution = Math.Max(0, 1 - radius / 4);
            // Smoothstep: at radius 2, the linear value is 0.5 and becomes 0.25 × (3 − 1) = 0.5;
            // at radius 0 it is 1, and from radius 4 on it is 0.
            contribution = contribution * contribution * (3 - 2 * contribution);
            if (contribution <= 0)
                return;

            var outward = opposite.Position - (edgeStart.Position + edgeEnd.Position) * 0.5f;
            outward -= normal * Vector3.Dot(outward, normal);
            if (outward.LengthSquared() < 0.000001f)
                return;

            bevel += Vector3.Normalize(outward) * contribution;
            weight += contribution;
        }

        /// <summary>
        /// Signed 2D cross product of p − a against b − a: zero on the line through a and b, with
        /// opposite signs on its two sides. For a = (0,0), b = (1,0) and p = (0,1), it gives -1.
        /// </summary>
        private static float Edge(Vector2 a, Vector2 b, Vector2 p) => (p.X - a.X) * (b.Y - a.Y) - (p.Y - a.Y) * (b.X - a.X);

        /// <summary>
        /// Deletes every file under root whose base name ends with one of the material-map suffixes
        /// in IsMaterialMap. Progress is reported every 100 deletions, and each failed delete is
        /// reported and counted without stopping the loop.
        /// </summary>
        public static MaterialMapDeleteResult DeleteMaps(string root, Action<string> report)
        {
            int removed = 0;
            int skipped = 0;
            int failed = 0;
            foreach (string path in Directory.EnumerateFiles(root, h.ch.acn(), SearchOption.AllDirectories))
            {
                if (!IsMaterialMap(path))
                {
                    skipped++;
                    continue;
                }

                try
                {
                    File.Delete(path);
                    removed++;
                    if (removed % 100 == 0)
                        report($"{h.ch.act()}{removed}{h.ch.acu()}");
                }
                catch (Exception ex)
                {
                    failed++;
                    report($"{h.ch.acv()}{Path.GetFileName(path)}{h.ch.acg()}{ex.Message}");
                }
            }

            return new MaterialMapDeleteResult(removed, skipped, failed);
        }

        /// <summary>
        /// Groups the referenced textures by folder, sorted ignoring case, and counts per folder
        /// how many have a direction map and how many a roughness map. Each map kind is satisfied
        /// by either of two sibling suffixes.
        /// </summary>
        public static List<MaterialMapDirectoryStatus> Inspect(string root, int maxShapeWorkers = 1)
        {
            var textures = EnumerateTextureFiles(root).ToArray();
            var referenced = FindReferencedTextures(root, maxShapeWorkers);
            // A texture counts if any shape anywhere under root names its file name, not just
            // shapes in its own folder. Distinct drops paths returned by both enumeration
            // patterns.
            var candidates = textures.Where(path => referenced.Contains(Path.GetFileName(path))).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            var statuses = new List<MaterialMapDirectoryStatus>();

            foreach (var group in candidates.GroupBy(Path.GetDirectoryName, StringComparer.OrdinalIgnoreCase).OrderBy(group => group.Key, StringComparer.OrdinalIgnoreCase))
            {
                string[] directoryTextures = group.ToArray();
                int directionComplete = directoryTextures.Count(path =>
                    File.Exists(Path.Combine(group.Key, Path.GetFileNameWithoutExtension(path) + h.ch.acq())) ||
                    File.Exists(Path.Combine(group.Key, Path.GetFileNameWithoutExtension(path) + h.ch.bdr())));
                int roughnessComplete = directoryTextures.Count(path =>
                    File.Exists(Path.Combine(group.Key, Path.GetFileNameWithoutExtension(path) + h.ch.bds())) ||
                    File.Exists(Path.Combine(group.Key, Path.GetFileNameWithoutExtension(path) + h.ch.bdt())));

                // Status uses acy when no texture has a direction map, acx when all do, and acw
                // otherwise; roughness does not affect the status.
                string status = directionComplete == 0 ? h.ch.acy() : directionComplete == directoryTextures.Length ? h.ch.acx() : h.ch.acw();
                statuses.Add(new MaterialMapDirectoryStatus(group.Key, MakeRelativePath(root, group.Key), status, directoryTextures.Length, directionComplete, roughnessComplete));
            }

            return statuses;
        }

        /// <summary>
        /// The same counts as Inspect, taken over the whole tree as one entry. An empty candidate
        /// set gets its own status, acz, before the direction checks are made.
        /// </summary>
        public static MaterialMapDirectoryStatus InspectSummary(string root, int maxShapeWorkers = 1)
        {
            var textures = EnumerateTextureFiles(root).ToArray();
            var referenced = FindReferencedTextures(root, maxShapeWorkers);
            var candidates = textures.Where(path => referenced.Contains(Path.GetFileName(path))).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            int directionComplete = candidates.Count(path =>
                File.Exists(Path.Combine(Path.GetDirectoryName(path)!, Path.GetFileNameWithoutExtension(path) + h.ch.acq())) ||
                File.Exists(Path.Combine(Path.GetDirectoryName(path)!, Path.GetFileNameWithoutExtension(path) + h.ch.bdr())));
            int roughnessComplete = candidates.Count(path =>
                File.Exists(Path.Combine(Path.GetDirectoryName(path)!, Path.GetFileNameWithoutExtension(path) + h.ch.bds())) ||
                File.Exists(Path.Combine(Path.GetDirectoryName(path)!, Path.GetFileNameWithoutExtension(path) + h.ch.bdt())));
            string status = candidates.Length == 0 ? h.ch.acz() : directionComplete == 0 ? h.ch.acy() : directionComplete == candidates.Length ? h.ch.acx() : h.ch.acw();
            return new MaterialMapDirectoryStatus(root, h.ch.ach(), status, candidates.Length, directionComplete, roughnessComplete);
        }

        private static IEnumerable<string> EnumerateTextureFiles(string root)
        {
            return Directory.EnumerateFiles(root, h.ch.ada(), SearchOption.AllDirectories)
                .Concat(Directory.EnumerateFiles(root, h.ch.adb(), SearchOption.AllDirectories));
        }

        /// <summary>
        /// Builds a case-insensitive set of image file names named by shape files under root. It
        /// runs in parallel only when more than one worker is allowed and there is more than one
        /// shape, and the degree is capped at the shape count.
        /// </summary>
        private static HashSet<string> FindReferencedTextures(string root, int maxShapeWorkers)
        {
            // The concurrent dictionary serves as a thread-safe set; the byte values are ignored.
            var referenced = new ConcurrentDictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
            var shapePaths = Directory.EnumerateFiles(root, h.ch.adc(), SearchOption.AllDirectories).ToArray();

            Action<string> processShape = shapePath =>
            {
                foreach (string imageName in ReadShapeImages(shapePath))
                    referenced.TryAdd(imageName, 0);
            };

            if (maxShapeWorkers > 1 && shapePaths.Length > 1)
            {
                Parallel.ForEach(shapePaths, new ParallelOptions { MaxDegreeOfParallelism = Math.Min(maxShapeWorkers, shapePaths.Length) }, processShape);
            }
            else
            {
                foreach (string shapePath in shapePaths)
                    processShape(shapePath);
            }

            return new HashSet<string>(referenced.Keys, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns cached names while the shape's size and last write time match the cached entry.
        /// Names are reduced to file names, with empty ones and generated maps dropped so baked
        /// outputs are not counted as referenced.
        /// </summary>
        private static string[] ReadShapeImages(string shapePath)
        {
            var file = new FileInfo(shapePath);
            if (shapeTextureCache.TryGetValue(shapePath, out var cached) && cached.Matches(file))
                return cached.Images;

            try
            {
                string[] images = new ShapeFile(shapePath, true).shape.images.Select(Path.GetFileName).Where(name => !string.IsNullOrEmpty(name) && !IsMaterialMap(name)).ToArray();
                shapeTextureCache[shapePath] = new ShapeTextureCacheEntry(file, images);
                return images;
            }
            catch
            {
                return Array.Empty<string>();
            }
        }

        private static bool IsTexture(string path)
        {
            string extension = Path.GetExtension(path);
            return extension.Equals(h.ch.ade(), StringComparison.OrdinalIgnoreCase) ||
                extension.Equals(h.ch.adf(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A cache entry is valid only for the exact size and UTC write time captured when the
        /// shape was parsed.
        /// </summary>
        private readonly struct ShapeTextureCacheEntry
        {
            private readonly long length;
            private readonly DateTime lastWriteTimeUtc;
            public readonly string[] Images;

            public ShapeTextureCacheEntry(FileInfo file, string[] images)
            {
                length = file.Length;
                lastWriteTimeUtc = file.LastWriteTimeUtc;
                Images = images;
            }

            public bool Matches(FileInfo file) => length == file.Length && lastWriteTimeUtc == file.LastWriteTimeUtc;
        }

        /// <summary>
        /// Gives the folder's path below root, or the ach value when the folder is root itself. A
        /// folder outside root is returned unchanged; for example, root "R\" and folder "R\tex"
        /// give "tex".
        /// </summary>
        private static string MakeRelativePath(string root, string directory)
        {
            if (string.Equals(root.TrimEnd(Path.DirectorySeparatorChar), directory.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                return h.ch.ach();
            string result = directory.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                ? directory.Substring(root.TrimEnd(Path.DirectorySeparatorChar).Length).TrimStart(Path.DirectorySeparatorChar)
                : directory;
            return string.IsNullOrEmpty(result) ? h.ch.ach() : result;
        }

        /// <summary>
        /// Decides by the base name's suffix alone; the extension is ignored.
        /// </summary>
        private static bool IsMaterialMap(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            return name.EndsWith(h.ch.adg(), StringComparison.OrdinalIgnoreCase) ||
                name.EndsWith(h.ch.adh(), StringComparison.OrdinalIgnoreCase) ||
                name.EndsWith(h.ch.adi(), StringComparison.OrdinalIgnoreCase);
        }

        private static void RemoveLegacyDds(string normalAce, string roughnessAce)
        {
            RemoveLegacyDdsForAce(normalAce);
            RemoveLegacyDdsForAce(roughnessAce);
        }

        /// <summary>
        /// Deletes the sibling with the adf extension only when the given file exists, so an old
        /// texture is never removed before its replacement has been written.
        /// </summary>
        private static void RemoveLegacyDdsForAce(string acePath)
        {
            if (!File.Exists(acePath))
                return;
            string ddsPath = Path.ChangeExtension(acePath, h.ch.adf());
            if (File.Exists(ddsPath))
                File.Delete(ddsPath);
        }

        /// <summary>
        /// Chooses the loader by extension; any other extension throws, and RunModelBake catches
        /// the exception and counts the texture as failed.
        /// </summary>
        private static Texture2D LoadTexture(string path, GraphicsDevice device)
        {
            if (Path.GetExtension(path).Equals(h.ch.ade(), StringComparison.OrdinalIgnoreCase))
                return AceFile.Texture2DFromFile(device, path);
            if (Path.GetExtension(path).Equals(h.ch.adf(), StringComparison.OrdinalIgnoreCase))
            {
                Norvelin.Viewer3D.DDSLib.DDSFromFile(path, device, false, out var texture);
                return texture;
            }
            throw new InvalidDataException(h.ch.adj() + Path.GetFileName(path));
        }

        /// <summary>
        /// Builds the uncompressed body in memory: six little-endian int32 header fields, 128 zero
        /// bytes, three channel descriptors, a zero-filled block of four bytes per row, then each
        /// row as three planes taken from bytes 2, 1 and 0 of every texel. It then writes a short
        /// uncompressed prefix and the deflated body to the file.
        /// </summary>
        private static void WriteAce(string path, int width, int height, byte[] data)
        {
            const int compressionFormat = 3;

            byte[] decompressed;
            using (var memory = new MemoryStream())
            using (var writer = new BinaryWriter(memory, Encoding.ASCII, true))
            {
                writer.Write(1); writer.Write(0); writer.Write(width); writer.Write(height); writer.Write(0); writer.Write(compressionFormat);
                // The channels are declared in the same order their planes appear in each row
                // below.
                writer.Write(new byte[128]);
                WriteAceChannel(writer, 3);
                WriteAceChannel(writer, 4);
                WriteAceChannel(writer, 5);
                writer.Write(new byte[height * 4]);
                // One row buffer is reused for every plane of every row.
                var row = new byte[width];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++) row[x] = data[(y * width + x) * 4 + 2];
                    writer.Write(row);
                    for (int x = 0; x < width; x++) row[x] = data[(y * width + x) * 4 + 1];
                    writer.Write(row);
                    for (int x = 0; x < width; x++) row[x] = data[(y * width + x) * 4];
                    writer.Write(row);
                }
                decompressed = memory.ToArray();
            }

            using var stream = File.Create(path);
            using var output = new BinaryWriter(stream, Encoding.ASCII, true);
            output.Write(Encoding.ASCII.GetBytes(h.ch.adk()));
            // The prefix records the uncompressed body length so a reader can size its buffer.
            output.Write(decompressed.Length);
            output.Write(Encoding.ASCII.GetBytes(h.ch.adl()));
            // 0x78 0x9C is the standard zlib header for default compression; the raw deflate
            // stream that follows supplies the compressed data.
            output.Write((byte)0x78);
            output.Write((byte)0x9C);
            // Disposed before the writer and the file stream because it is declared last, so the
            // compressed tail is flushed before the file closes; leaveOpen stops it from closing
            // the stream itself.
            using var deflate = new DeflateStream(stream, CompressionLevel.Optimal, true);
            deflate.Write(decompressed, 0, decompressed.Length);
        }

        /// <summary>
        /// A descriptor is two little-endian uint64 values: 8, then the channel type.
        /// </summary>
        private static void WriteAceChannel(BinaryWriter writer, ulong channelType)
        {
            writer.Write(8UL);
            writer.Write(channelType);
        }
    }
}
