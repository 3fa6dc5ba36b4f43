// Stands in for XNA 4.0 graphics (Microsoft.Xna.Framework.Graphics): plain objects with no GPU or device
// behind them. Textures keep their size; effect parameters take values and keep none.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Single }
    public enum DepthFormat { None, Depth24 }
    public enum RenderTargetUsage { DiscardContents }
    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }
    public enum PrimitiveType { TriangleStrip }
    public enum BufferUsage { WriteOnly }
    public enum TextureAddressMode { Wrap, Clamp }
    public enum TextureFilter { Linear }

    public class GraphicsDevice
    {
        // No adapter or window: the stand-in device is created bare.
        public GraphicsDevice() { SamplerStates = new SamplerStateCollection(); }
        public RasterizerState RasterizerState { get; set; }
        public DepthStencilState DepthStencilState { get; set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public IndexBuffer Indices { get; set; }
        public void SetVertexBuffer(VertexBuffer vertexBuffer) { }
        public void SetRenderTarget(RenderTarget2D renderTarget) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }
    }

    public class SamplerStateCollection
    {
        /// <summary>
        /// Every slot starts null here and stays so until set. XNA's device hands back a default
        /// sampler state (LinearWrap) for each slot.
        /// </summary>
        readonly SamplerState[] states = new SamplerState[16];
        public SamplerState this[int index]
        {
            get { return states[index]; }
            set { states[index] = value; }
        }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
        public TextureAddressMode AddressW { get; set; }
        public TextureFilter Filter { get; set; }
        public int MaxAnisotropy { get; set; }
        public float MipMapLevelOfDetailBias { get; set; }
    }

    /// <summary>
    /// These instances carry no settings, so they differ only by reference. XNA's RasterizerState
    /// holds a CullMode and other fields that set each one apart.
    /// </summary>
    public class RasterizerState
    {
        public static readonly RasterizerState CullNone = new RasterizerState();
        public static readonly RasterizerState CullClockwise = new RasterizerState();
        public static readonly RasterizerState CullCounterClockwise = new RasterizerState();
    }

    public class DepthStencilState
    {
        public static readonly DepthStencilState None = new DepthStencilState();
        public static readonly DepthStencilState Default = new DepthStencilState();
    }

    public class Texture2D
    {
        /// <summary>
        /// The device argument is ignored, so a null device is accepted here. XNA's Texture2D
        /// throws ArgumentNullException for it.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class RenderTarget2D : Texture2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat preferredFormat,
            DepthFormat preferredDepthFormat, int preferredMultiSampleCount, RenderTargetUsage usage)
            : base(graphicsDevice, width, height) { }
    }

    public class IndexBuffer
    {
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int vertexCount, BufferUsage usage) { }
        public void SetData<T>(T[] data) where T : struct { }
    }

    public struct VertexPositionTexture
    {
        /// <summary>
        /// Both arguments are dropped. XNA's struct keeps them in its Position and
        /// TextureCoordinate fields.
        /// </summary>
        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate) { }
    }

    // Without compiled effect code, parameters and techniques come into being when first named.
    public class Effect
    {
        public Effect(GraphicsDevice graphicsDevice, byte[] effectCode)
        {
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
        }
        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> items = new Dictionary<string, EffectParameter>();
        public EffectParameter this[string name]
        {
            get { EffectParameter p; if (!items.TryGetValue(name, out p)) items[name] = p = new EffectParameter(); return p; }
        }
    }

    public class EffectParameter
    {
        public void SetValue(float value) { }
        public void SetValue(Vector2 value) { }
        public void SetValue(Vector3 value) { }
        public void SetValue(Vector4 value) { }
        public void SetValue(Vector4[] value) { }
        public void SetValue(Matrix value) { }
        public void SetValue(Texture2D value) { }
    }

    public class EffectTechniqueCollection
    {
        readonly Dictionary<string, EffectTechnique> items = new Dictionary<string, EffectTechnique>();
        public EffectTechnique this[string name]
        {
            get { EffectTechnique t; if (!items.TryGetValue(name, out t)) items[name] = t = new EffectTechnique(); return t; }
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique() { Passes = new EffectPassCollection(); }
        public EffectPassCollection Passes { get; private set; }
    }

    // One pass per technique.
    public class EffectPassCollection
    {
        readonly EffectPass[] passes = { new EffectPass() };
        public EffectPass this[int index] => passes[index];
    }

    public class EffectPass
    {
        public void Apply() { }
    }
}

// Named by using directives only; nothing in them is called.
namespace Microsoft.Xna.Framework.Content
{
    internal class ContentManager
    {
    }
}

namespace Microsoft.Xna.Framework.Input
{
    internal class Keyboard
    {
    }
}
