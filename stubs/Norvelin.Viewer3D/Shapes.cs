// Stands in for the viewer's shapes: a shared shape reads its .s file into matrices, hierarchy,
// animations and LOD levels of primitives; a static shape places one in the world and queues the
// primitives of its nearest LOD level in the frame; a poseable shape can pose its matrices at an
// animation key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Viewer3D.FENLELIX;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    [Flags]
    public enum ShapeFlags { None = 0, AutoZBias = 1, ShadowCaster = 2 }

    public class SharedShape
    {
        readonly Viewer Viewer;
        public readonly string FilePath;
        /// <summary>The folder of the shape's textures, where the path asked for ("shape\0folder") names one; else null.</summary>
        public string ReferencePath;
        public List<string> MatrixNames = new List<string>();
        public Matrix[] Matrices = new Matrix[0];
        public int[] Hierarchy = new int[0];
        public List<animation> Animations;
        public LodControl[] LodControls = new LodControl[0];
        /// <summary>The vertex memory of deformed track geometry; the stand-in holds none.</summary>
        public object TrackGeometryAllocations;

        public SharedShape(Viewer viewer, string filePath)
        {
            Viewer = viewer;
            var parts = filePath.Split('\0');
            FilePath = filePath = parts[0];
            ReferencePath = parts.Length > 1 ? parts[1] : null;
            if (!File.Exists(filePath))
                return;
            var shape = new ShapeFile(filePath, viewer.Settings.SuppressShapeWarnings).shape;
            MatrixNames = shape.matrices.Select(m => m.Name).ToList();
            Matrices = shape.matrices.Select(m => new Matrix(m.AX, m.AY, -m.AZ, 0, m.BX, m.BY, -m.BZ, 0, -m.CX, -m.CY, m.CZ, 0, m.DX, m.DY, -m.DZ, 1)).ToArray();
            Animations = shape.animations;
            LodControls = shape.lod_controls.Select(lod => new LodControl(viewer, lod, shape, ReferencePath ?? Path.GetDirectoryName(filePath))).ToArray();
            var level = shape.lod_controls.SelectMany(lod => lod.distance_levels).FirstOrDefault();
            if (level != null)
                Hierarchy = level.distance_level_header.hierarchy;
        }

        /// <summary>Queues the primitives of the level nearest the camera for its distance, and a caster's in the shadow maps it reaches.</summary>
        public void PrepareFrame(RenderFrame frame, WorldPosition location, Matrix[] animatedXnaMatrices, ShapeFlags flags, object itemData)
        {
            var camera = Viewer.Camera;
            var dx = (location.TileX - camera.TileX) * 2048f;
            var dz = (location.TileZ - camera.TileZ) * 2048f;
            var xnaTileTranslation = location.XNAMatrix * Matrix.CreateTranslation(dx, 0, -dz);
            var at = xnaTileTranslation.Translation;
            var distance = (at - new Vector3(camera.Location.X, camera.Location.Y, -camera.Location.Z)).Length();
            var shadows = Viewer.RenderProcess.ShadowSystem;
            var caster = (flags & ShapeFlags.ShadowCaster) != 0;
            foreach (var lod in LodControls)
            {
                var levels = lod.DistanceLevels;
                var index = Array.FindIndex(levels, l => distance <= l.ViewingDistance);
                if (index < 0)
                    index = levels.Length - 1;
                if (index < 0)
                    continue;
                var level = levels[index];
                var mask = caster ? shadows.GetShadowMapMask(new Vector3(at.X, at.Y, -at.Z), level.ViewSphereRadius, level.ViewingDistance) : 0;
                ANDiagnosticLogger.ObserveSceneryLod(itemData, index, level.ViewingDistance, level.ViewSphereRadius);
                ANDiagnosticLogger.ObserveSceneryVisibility(itemData, true, index, "nearest level");
                ANDiagnosticLogger.ObserveShadowObject(itemData, index, index, levels.Length, mask, 0, caster, true, distance <= level.ViewingDistance, true, true, false,
                    level.Primitives.Length, mask != 0 ? level.Primitives.Length : 0, level.ViewSphereRadius, level.ViewingDistance);
                foreach (var primitive in level.Primitives)
                {
                    var matrix = Matrix.Identity;
                    for (var i = primitive.HierarchyIndex; i >= 0 && i < animatedXnaMatrices.Length; i = primitive.Hierarchy[i])
                        matrix *= animatedXnaMatrices[i];
                    matrix *= xnaTileTranslation;
                    frame.AddPrimitive(primitive.Material, primitive, RenderPrimitiveGroup.World, ref matrix, flags, itemData);
                    shadows.SubmitPrimitive(mask, primitive.Material, primitive, ref matrix, flags);
                }
            }
        }

        public class LodControl
        {
            public DistanceLevel[] DistanceLevels;

            public LodControl(Viewer viewer, lod_control lod, shape shape, string shapeFolder)
            {
                DistanceLevels = lod.distance_levels.Select(level => new DistanceLevel(viewer, level, shape, shapeFolder)).ToArray();
            }

            public void Mark()
            {
                foreach (var level in DistanceLevels)
                    foreach (var primitive in level.Primitives)
                        primitive.Material.Mark();
            }
        }

        public class DistanceLevel
        {
            public float ViewingDistance, ViewSphereRadius;
            public ShapePrimitive[] Primitives;

            public DistanceLevel(Viewer viewer, distance_level level, shape shape, string shapeFolder)
            {
                ViewingDistance = level.distance_level_header.dlevel_selection;
                var points = level.sub_objects.SelectMany(sub => sub.vertices).Select(v => shape.points[v.ipoint]).ToList();
                ViewSphereRadius = points.Count == 0 ? 0 : points.Max(p => (float)Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z));
                var hierarchy = level.distance_level_header.hierarchy;
                Primitives = level.sub_objects.SelectMany(sub => sub.primitives).Select(primitive =>
                {
                    var state = shape.prim_states[primitive.prim_state_idx];
                    var image = state.tex_idxs.Length > 0 ? shape.images[shape.textures[state.tex_idxs[0]].iImage] : null;
                    var material = viewer.MaterialManager.Load("Scenery", image == null ? null : Path.Combine(shapeFolder, image));
                    return new ShapePrimitive(material, primitive.indexed_trilist.vertex_idxs.Count, hierarchy, shape.vtx_states[state.ivtx_state].imatrix);
                }).ToArray();
            }
        }
    }

    public class StaticShape
    {
        public readonly Viewer Viewer;
        public WorldPosition Location;
        public readonly ShapeFlags Flags;
        public readonly SharedShape SharedShape;
        public object RenderItemData;

        public StaticShape(Viewer viewer, string path, WorldPosition position, ShapeFlags flags)
            : this(viewer, position, flags, new SharedShape(viewer, path))
        {
        }

        public StaticShape(Viewer viewer, WorldPosition position, ShapeFlags flags, SharedShape sharedShape)
        {
            Viewer = viewer;
            Location = position;
            Flags = flags;
            SharedShape = sharedShape;
        }

        public virtual void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            SharedShape.PrepareFrame(frame, Location, SharedShape.Matrices, Flags, RenderItemData);
        }

        // Kept for DeformedTrackShape to override; nothing calls it.
        internal virtual void Mark() { }

        [CallOnThread("Loader")]
        public virtual void Unload()
        {
        }
    }

    public class PoseableShape : StaticShape
    {
        public Matrix[] XNAMatrices;

        public PoseableShape(Viewer viewer, string path, WorldPosition position, ShapeFlags flags)
            : base(viewer, path, position, flags)
        {
            XNAMatrices = (Matrix[])SharedShape.Matrices.Clone();
        }

        public int[] Hierarchy { get { return SharedShape.Hierarchy; } }

        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            SharedShape.PrepareFrame(frame, Location, XNAMatrices, Flags, RenderItemData);
        }

        /// <summary>Poses a matrix at an animation key: positions and rotations between the keys around it.</summary>
        public void AnimateMatrix(int iMatrix, float key)
        {
            var nodes = SharedShape.Animations != null && SharedShape.Animations.Count > 0 ? SharedShape.Animations[0].anim_nodes : null;
            if (nodes == null || iMatrix >= nodes.Count)
                return;
            var xnaMatrix = SharedShape.Matrices[iMatrix];
            foreach (var controller in nodes[iMatrix].controllers.Where(c => c.Count > 0))
            {
                var after = controller.FirstOrDefault(k => k.Frame >= key) ?? controller.Last();
                var before = controller.LastOrDefault(k => k.Frame <= key) ?? after;
                var amount = after.Frame > before.Frame ? (key - before.Frame) / (after.Frame - before.Frame) : 0;
                Func<float, float, float> lerp = (a, b) => MathHelper.Lerp(a, b, amount);
                var translation = xnaMatrix.Translation;
                if (controller.Rotation)
                {
                    var q = new Vector4(lerp(before.X, after.X), lerp(before.Y, after.Y), lerp(before.Z, after.Z), lerp(before.W, after.W));
                    var length = (float)Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W);
                    xnaMatrix = Matrix.CreateFromQuaternion(new Quaternion(q.X / length, q.Y / length, -q.Z / length, q.W / length));
                    xnaMatrix.Translation = translation;
                }
                else
                    xnaMatrix.Translation = new Vector3(lerp(before.X, after.X), lerp(before.Y, after.Y), -lerp(before.Z, after.Z));
            }
            XNAMatrices[iMatrix] = xnaMatrix;
        }
    }

    /// <summary>The shape of a car's load; the stand-in cars carry none, so nothing makes one.</summary>
    public class AnimatedShape : PoseableShape
    {
        public AnimatedShape(Viewer viewer, string path, WorldPosition position, ShapeFlags flags)
            : base(viewer, path, position, flags)
        {
        }
    }
}
