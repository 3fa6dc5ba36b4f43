// Stands in for the viewer's renderer: the render frame and its items, primitives, materials, the
// material manager and the shaders. There is no GPU: a frame keeps what was queued in it, and drawing
// hands each item to its material and counts it.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Norvelin.Viewer3D.FENLELIX;
using Norvelin.Viewer3D.Processes;

namespace Norvelin.Viewer3D
{
    /// <summary>
    /// Each item queued with AddPrimitive goes into the frame's list for its group and holds its
    /// own copy of the matrix passed in. Draw walks the groups, gathers each group's items by
    /// material, and wraps each material's Render between its SetState (given no previous material)
    /// and ResetState, adding up the items it hands on. Clear empties the lists but keeps the one
    /// per group that the constructor made. MaterialManager.Load keys each material on its name,
    /// texture, options and mip-map bias, so repeated loads give the same object, and an unknown
    /// name throws ArgumentException; UpdateShaders takes the sun's direction from the sky and
    /// passes the tunnel geometry to the scenery, precipitation and particle shaders.
    /// </summary>
    public enum RenderPrimitiveGroup { World, Lights }

    public class RenderFrame
    {
        public readonly Dictionary<RenderPrimitiveGroup, RenderItemCollection> Items = new Dictionary<RenderPrimitiveGroup, RenderItemCollection>();
        public Matrix XNAView = Matrix.Identity;
        public Matrix XNAProjection = Matrix.Identity;

        public RenderFrame(RenderProcess renderProcess)
        {
            foreach (RenderPrimitiveGroup group in Enum.GetValues(typeof(RenderPrimitiveGroup)))
                Items[group] = new RenderItemCollection();
        }

        public void Clear()
        {
            foreach (var items in Items.Values)
                items.Clear();
        }

        public void AddPrimitive(Material material, RenderPrimitive primitive, RenderPrimitiveGroup group, ref Matrix xnaMatrix)
        {
            AddPrimitive(material, primitive, group, ref xnaMatrix, ShapeFlags.None, null);
        }

        public void AddPrimitive(Material material, RenderPrimitive primitive, RenderPrimitiveGroup group, ref Matrix xnaMatrix, ShapeFlags flags, object itemData)
        {
            Items[group].Add(new RenderItem(material, primitive, ref xnaMatrix, flags, itemData));
        }

        /// <summary>Hands each queued item to its material, group by group; gives the number drawn.</summary>
        public int Draw(GraphicsDevice graphicsDevice)
        {
            var count = 0;
            var projection = XNAProjection;
            foreach (var items in Items.Values)
                foreach (var byMaterial in items.GroupBy(item => item.Material))
                {
                    byMaterial.Key.SetState(graphicsDevice, null);
                    byMaterial.Key.Render(graphicsDevice, byMaterial, ref XNAView, ref projection);
                    byMaterial.Key.ResetState(graphicsDevice);
                    count += byMaterial.Count();
                }
            return count;
        }
    }

    public class RenderItem
    {
        public Material Material;
        public RenderPrimitive RenderPrimitive;
        public Matrix XNAMatrix;
        public ShapeFlags Flags;
        public object ItemData;

        public RenderItem(Material material, RenderPrimitive renderPrimitive, ref Matrix xnaMatrix, ShapeFlags flags, object itemData)
        {
            Material = material;
            RenderPrimitive = renderPrimitive;
            XNAMatrix = xnaMatrix;
            Flags = flags;
            ItemData = itemData;
        }
    }

    public class RenderItemCollection : List<RenderItem>
    {
    }

    public abstract class RenderPrimitive
    {
        /// <summary>Depth bias, 0 for none.</summary>
        public float ZBias;

        public virtual void Draw(GraphicsDevice graphicsDevice) { }
    }

    public class ShapePrimitive : RenderPrimitive
    {
        public Material Material;
        public int[] Hierarchy;
        public int HierarchyIndex;
        public int PrimitiveCount;
        // What the shape file gave this primitive.
        public bool DiagnosticHasUvBounds;
        public Vector2 DiagnosticUvMin, DiagnosticUvMax;
        public string DiagnosticImageName, DiagnosticSourceShaderName;
        public int DiagnosticPrimitiveStateIndex, DiagnosticLightCfgIndex, DiagnosticLightMatIndex, DiagnosticAlphaTestMode, DiagnosticTextureAddressModeRaw;

        public ShapePrimitive(Material material, int primitiveCount, int[] hierarchy, int hierarchyIndex)
        {
            Material = material;
            PrimitiveCount = primitiveCount;
            Hierarchy = hierarchy;
            HierarchyIndex = hierarchyIndex;
        }
    }

    public class ShapePrimitiveInstances : RenderPrimitive
    {
        public int HierarchyIndex;
    }

    public class TerrainPrimitive : RenderPrimitive
    {
        public static IndexBuffer SharedPatchIndexBuffer;
        public int DiagnosticTileX, DiagnosticTileZ, DiagnosticPatchX, DiagnosticPatchZ, DiagnosticSize, DiagnosticPrimitiveCount;
        public Vector3 DiagnosticPatchLocation;
        public float DiagnosticAverageElevation;
    }

    public class Material
    {
        public readonly Viewer Viewer;
        readonly string Key;

        public Material(Viewer viewer, string key)
        {
            Viewer = viewer;
            Key = key;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Key) ? GetType().Name : GetType().Name + "(" + Key + ")";
        }

        public virtual void SetState(GraphicsDevice graphicsDevice, Material previousMaterial) { }

        public virtual void Render(GraphicsDevice graphicsDevice, IEnumerable<RenderItem> renderItems, ref Matrix XNAViewMatrix, ref Matrix XNAProjectionMatrix)
        {
            foreach (var item in renderItems)
                item.RenderPrimitive.Draw(graphicsDevice);
        }

        public virtual void ResetState(GraphicsDevice graphicsDevice) { }

        public virtual Texture2D GetShadowTexture() { return null; }

        public virtual bool IsShadowTextureOpaque(Texture2D texture) { return texture == null; }

        public virtual SamplerState GetShadowTextureAddressMode() { return null; }

        public void Mark() { }
    }

    [Flags]
    public enum SceneryMaterialOptions
    {
        AlphaTest = 0x1,
        ShaderVegetation = 0x10,
        ShaderMask = 0x30,
        TunnelTexture = 0x100,
        VegetationTextureWrapV = 0x200,
    }

    public class SceneryMaterial : Material
    {
        public readonly string DiagnosticTexturePath;
        public SceneryMaterialOptions DiagnosticOptions;
        public float DiagnosticMipMapBias;
        public int DiagnosticAceAlphaBits, DiagnosticReferenceAlpha;
        public bool DiagnosticActiveTextureIsNight;
        public string DiagnosticTechniqueName;
        public SamplerState DiagnosticSamplerState;

        public SceneryMaterial(Viewer viewer, string texturePath) : base(viewer, texturePath) { DiagnosticTexturePath = texturePath; }

        /// <summary>Blended, rather than opaque or alpha-tested.</summary>
        public bool GetBlending()
        {
            return DiagnosticAceAlphaBits > 1 && (DiagnosticOptions & SceneryMaterialOptions.AlphaTest) == 0;
        }

        public override void Render(GraphicsDevice graphicsDevice, IEnumerable<RenderItem> renderItems, ref Matrix XNAViewMatrix, ref Matrix XNAProjectionMatrix)
        {
            ANDiagnosticLogger.ObserveSceneryMaterialRender(this, renderItems);
            base.Render(graphicsDevice, renderItems, ref XNAViewMatrix, ref XNAProjectionMatrix);
        }
    }

    public class ForestMaterial : Material
    {
        public ForestMaterial(Viewer viewer, string texturePath) : base(viewer, texturePath) { }
    }

    public class TerrainMaterial : Material
    {
        public readonly string DiagnosticTerrainTextureKey;

        public TerrainMaterial(Viewer viewer, string texturePath) : base(viewer, texturePath) { DiagnosticTerrainTextureKey = texturePath; }

        public override void Render(GraphicsDevice graphicsDevice, IEnumerable<RenderItem> renderItems, ref Matrix XNAViewMatrix, ref Matrix XNAProjectionMatrix)
        {
            ANDiagnosticLogger.ObserveTerrainMaterialRender(this, renderItems);
            base.Render(graphicsDevice, renderItems, ref XNAViewMatrix, ref XNAProjectionMatrix);
        }
    }

    public class LightGlowMaterial : Material
    {
        public LightGlowMaterial(Viewer viewer, string texturePath) : base(viewer, texturePath) { }
    }

    public class ParticleEmitterMaterial : Material
    {
        public ParticleEmitterMaterial(Viewer viewer, string texturePath) : base(viewer, texturePath) { }
    }

    /// <summary>Makes each material once per name and texture, and holds the shaders.</summary>
    public class MaterialManager
    {
        readonly Viewer Viewer;
        readonly Dictionary<MaterialKey, Material> Materials = new Dictionary<MaterialKey, Material>();
        public readonly SceneryShader SceneryShader;
        public readonly ShadowMapShader ShadowMapShader;
        public readonly PrecipitationShader PrecipitationShader;
        public readonly ParticleEmitterShader ParticleEmitterShader;
        public Vector3 sunDirection;

        public MaterialManager(Viewer viewer)
        {
            Viewer = viewer;
            var device = viewer.RenderProcess.GraphicsDevice;
            SceneryShader = new SceneryShader(device);
            ShadowMapShader = new ShadowMapShader(device);
            PrecipitationShader = new PrecipitationShader(device);
            ParticleEmitterShader = new ParticleEmitterShader(device);
        }

        public Material Load(string materialName, string textureName = null, int options = 0, float mipMapBias = 0f)
        {
            var key = new MaterialKey(materialName, textureName, options, mipMapBias, 0);
            Material material;
            if (!Materials.TryGetValue(key, out material))
            {
                switch (materialName)
                {
                    case "Scenery": material = new SceneryMaterial(Viewer, textureName); break;
                    case "Forest": material = new ForestMaterial(Viewer, textureName); break;
                    case "Terrain": material = new TerrainMaterial(Viewer, textureName); break;
                    case "LightGlow": material = new LightGlowMaterial(Viewer, textureName); break;
                    case "ParticleEmitter": material = new ParticleEmitterMaterial(Viewer, textureName); break;
                    case "ShadowMap": material = new ShadowMapMaterial(Viewer); break;
                    default: throw new ArgumentException("No material " + materialName, nameof(materialName));
                }
                Materials.Add(key, material);
            }
            return material;
        }

        public void UpdateShaders()
        {
            sunDirection = Viewer.World.Sky.solarDirection;
            EvoTunnelGeometry.Update(Viewer);
            EvoTunnelGeometry.ApplyTo(SceneryShader);
            EvoTunnelGeometry.ApplyTo(PrecipitationShader);
            EvoTunnelGeometry.ApplyTo(ParticleEmitterShader);
        }
    }

    public class Shader : Effect
    {
        public Shader(GraphicsDevice graphicsDevice, string filename) : base(graphicsDevice, null) { }
    }

    /// <summary>A shader that takes the tunnel segments near the camera.</summary>
    public class TunnelGeometryShader : Shader
    {
        public TunnelGeometryShader(GraphicsDevice graphicsDevice, string filename) : base(graphicsDevice, filename) { }

        public void SetTunnelGeometry(Vector4[] segmentA, Vector4[] segmentB, Vector4[] segmentH, Vector4[] clusters, int count, Vector4 parameters)
        {
            Parameters["TunnelSegmentA"].SetValue(segmentA);
            Parameters["TunnelSegmentB"].SetValue(segmentB);
            Parameters["TunnelSegmentH"].SetValue(segmentH);
            Parameters["TunnelClusters"].SetValue(clusters);
            Parameters["TunnelSegmentCount"].SetValue((float)count);
            Parameters["TunnelParams"].SetValue(parameters);
        }
    }

    public class SceneryShader : TunnelGeometryShader
    {
        /// <summary>Whether the texture bound last is a night or a tunnel texture.</summary>
        public bool DiagnosticImageTextureIsNight, DiagnosticImageTextureIsTunnel;

        public SceneryShader(GraphicsDevice graphicsDevice) : base(graphicsDevice, "SceneryShader") { }

        public void SetShadowMap(Matrix[] shadowProjections, Texture2D[] textures, float[] limits, float blendRange, float blurRadius)
        {
            for (var i = 0; i < shadowProjections.Length; i++)
            {
                Parameters["LightViewProjectionShadowProjection" + i].SetValue(shadowProjections[i]);
                Parameters["ShadowMapTexture" + i].SetValue(textures[i]);
            }
            var limit = limits.Concat(new float[4]).ToArray();
            Parameters["ShadowMapLimit"].SetValue(new Vector4(limit[0], limit[1], limit[2], limit[3]));
            Parameters["ShadowMapBlend"].SetValue(new Vector2(blendRange, blurRadius));
        }

        public void ClearShadowMap()
        {
            Parameters["ShadowMapLimit"].SetValue(Vector4.Zero);
        }
    }

    public class PrecipitationShader : TunnelGeometryShader
    {
        public PrecipitationShader(GraphicsDevice graphicsDevice) : base(graphicsDevice, "PrecipitationShader") { }
    }

    public class ParticleEmitterShader : TunnelGeometryShader
    {
        public ParticleEmitterShader(GraphicsDevice graphicsDevice) : base(graphicsDevice, "ParticleEmitterShader") { }
    }
}
