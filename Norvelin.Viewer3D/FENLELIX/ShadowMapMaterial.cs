/*
 * Renders scene geometry into shadow-map cascades and then blurs the result, all through the
 * single "ShadowMap" effect that ShadowMapShader wraps. ShadowMapMaterial drives it in a fixed
 * order: BeginShadowFrame clears a per-material cache and records the lighting inputs,
 * PrepareCascade stores each cascade's view-projection, SetState picks technique, pass and cull
 * mode for a Mode, and Render draws the items. Render multiplies each item's world matrix by the
 * prepared view-projection and, in Normal and Forest modes, reads texture and sampler data from
 * that cache, which is cleared again whenever sun height or dark-tunnel flags change. ApplyBlur
 * finally draws a quad over the whole target that reads one render target and writes into the
 * shadow map.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Norvelin.Viewer3D.FENLELIX;
using NORVELIN.Common;
using System;
using System.Collections.Generic;

namespace Norvelin.Viewer3D.FENLELIX
{
    /// <summary>
    /// Wraps the "ShadowMap" effect and exposes typed setters for its parameters, so callers never
    /// look parameters up by name while drawing.
    /// </summary>
    [CallOnThread("Render")]
    public class ShadowMapShader : Shader
    {
        /// <summary>
        /// Parameter handles are resolved once in the constructor by name; each setter writes
        /// straight into one of them.
        /// </summary>
        private readonly EffectParameter worldViewProjection;
        private readonly EffectParameter sideVector;
        private readonly EffectParameter imageBlurStep;
        private readonly EffectParameter imageTexture;
        private readonly EffectParameter blurTexture;

        /// <summary>
        /// Takes the view matrix's third column, which is the camera z axis in world space, and
        /// crosses it with straight down. This gives a horizontal vector perpendicular to that
        /// axis, written to SideVector and used by the forest technique.
        /// </summary>
        public void SetData(ref Matrix v)
        {
            var forward = Vector3.Normalize(new Vector3(v.M13, v.M23, v.M33));
            sideVector.SetValue(Vector3.Normalize(Vector3.Cross(forward, Vector3.Down)));
        }

        /// <summary>
        /// Sets only the transform, for techniques that sample no texture, such as opaque and
        /// blocker drawing.
        /// </summary>
        public void SetWorldViewProjection(ref Matrix wvp)
        {
            worldViewProjection.SetValue(wvp);
        }

        /// <summary>
        /// Sets both the transform and the texture sampled by the textured shadow techniques.
        /// </summary>
        public void SetData(ref Matrix wvp, Texture2D texture)
        {
            worldViewProjection.SetValue(wvp);
            imageTexture.SetValue(texture);
        }

        /// <summary>
        /// Starts at -1 so the first SetBlurData(Texture2D) call always writes the blur step, since
        /// no real width can equal it.
        /// </summary>
        int BlurTextureWidth = -1;
        public void SetBlurData(ref Matrix wvp)
        {
            worldViewProjection.SetValue(wvp);
        }

        /// <summary>
        /// The step is one texel in texture coordinates: width 2048 gives 1/2048, about 0.000488. A
        /// null texture counts as width 0 and gives step 0. The parameter is rewritten only when
        /// the width differs from the last call, so repeated blurs of same-sized targets skip that
        /// write.
        /// </summary>
        public void SetBlurData(Texture2D texture)
        {
            blurTexture.SetValue(texture);
            int width = texture != null ? texture.Width : 0;
            if (width != BlurTextureWidth)
            {
                BlurTextureWidth = width;
                imageBlurStep.SetValue(width > 0 ? 1f / width : 0);
            }
        }

        /// <summary>
        /// Every parameter name must exist in the "ShadowMap" effect; the handles are kept for the
        /// shader's lifetime.
        /// </summary>
        public ShadowMapShader(GraphicsDevice graphicsDevice)
            : base(graphicsDevice, "ShadowMap")
        {
            worldViewProjection = Parameters["WorldViewProjection"];
            sideVector = Parameters["SideVector"];
            imageBlurStep = Parameters["ImageBlurStep"];
            imageTexture = Parameters["ImageTexture"];
            blurTexture = Parameters["BlurTexture"];
        }
    }

    /// <summary>
    /// Draws shadow casters into the current cascade target. Render reads state left by SetState
    /// and PrepareCascade, so both must run first for each cascade.
    /// </summary>
    public class ShadowMapMaterial : Material
    {
        /// <summary>
        /// Selects the technique and pass family in SetState and the branch Render takes for the
        /// items.
        /// </summary>
        public enum Mode
        {
            Normal,
            Forest,
            Blocker,
        }

        // Local copies of shader passes
        private EffectPass ShaderPassShadowMap;
        /// <summary>
        /// Passes and techniques are fetched lazily on first use and then reused, so each name is
        /// looked up only once per material.
        /// </summary>
        private EffectPass ShaderPassShadowMapStatic;
        private EffectPass ShaderPassShadowMapOpaque;
        private EffectPass ShaderPassShadowMapOpaqueStatic;
        private EffectPass ShaderPassShadowMapBlockerStatic;

        private EffectPass ShaderPassShadowMapForest;
        private EffectPass ShaderPassShadowMapBlocker;
        private EffectPass ShaderPass;
        private EffectPass ShaderPassBlur;
        private EffectPass ShaderPassBlurFast;

        // Local copies of shader techniques
        private EffectTechnique ShadowMapTechnique;
        private EffectTechnique ShadowMapForestTechnique;
        private EffectTechnique ShadowMapBlockerTechnique;
        private EffectTechnique ShadowMapStaticTechnique;
        private EffectTechnique ShadowMapOpaqueTechnique;
        private EffectTechnique ShadowMapOpaqueStaticTechnique;
        private EffectTechnique ShadowMapBlockerStaticTechnique;
        private EffectTechnique ShadowMapBlurTechnique;
        private EffectTechnique ShadowMapBlurFastTechnique;

        /// <summary>
        /// Cascade view times projection, set by PrepareCascade and multiplied onto each item's
        /// world matrix in Render.
        /// </summary>
        private Matrix PreparedViewProjection;
        private VertexBuffer BlurVertexBuffer;
        private Mode CurrentMode;
        /// <summary>
        /// Set to true in the constructor and never changed, so Render uses one of the
        /// mode-specific branches.
        /// </summary>
        private readonly bool HighUltraOptimizations;
        /// <summary>
        /// Lighting inputs seen when the material cache was last cleared; a change in any of them
        /// means cached shadow textures may be stale.
        /// </summary>
        private float CachedSunHeight;
        private bool CachedCabInDarkTunnel;
        private bool CachedCarInDarkTunnel;

        /// <summary>
        /// Result of the shadow-related material queries for one material. Sampler is left null
        /// when the texture is opaque.
        /// </summary>
        private struct CascadeMaterialState
        {
            internal Texture2D Texture;
            internal SamplerState Sampler;
            internal bool Opaque;
        }

        /// <summary>
        /// Per-frame cache of material properties (texture, sampler, shader
        /// pass selection). The shadow pass renders the same terrain and
        /// track materials into several cascades, so these virtual material
        /// queries are repeated per material instead of per render item.
        /// Bounded by the number of distinct materials in the scene.
        /// </summary>
        private readonly Dictionary<Material, CascadeMaterialState> CascadeMaterialCache =
            new Dictionary<Material, CascadeMaterialState>(256);

        /// <summary>
        /// Returns the cached state or queries the material once and stores it. Opaque textures
        /// skip the address-mode query, so Forest mode must fetch a sampler itself when it gets
        /// null.
        /// </summary>
        private CascadeMaterialState MaterialState(Material material)
        {
            CascadeMaterialState state;
            if (!CascadeMaterialCache.TryGetValue(material, out state))
            {
                state.Texture = material.GetShadowTexture();
                state.Opaque = material.IsShadowTextureOpaque(state.Texture);
                state.Sampler = state.Opaque ? null : material.GetShadowTextureAddressMode();
                CascadeMaterialCache.Add(material, state);
            }
            return state;
        }

        /// <summary>
        /// No effect is passed to the base; the shader comes from Viewer.MaterialManager at draw
        /// time.
        /// </summary>
        public ShadowMapMaterial(Viewer viewer)
            : base(viewer, null)
        {
            HighUltraOptimizations = true;

            // The shadow map resolution sets the range of the quad's texture coordinates below.
            int size = Viewer.Settings.ShadowMapResolution;

            // Blur processing is done using a double triangle geometry covering the render target
            BlurVertexBuffer = new VertexBuffer(Viewer.RenderProcess.GraphicsDevice,
                    typeof(VertexPositionTexture), 4, BufferUsage.WriteOnly);
            // Clip-space corners drawn as a two-triangle strip. Texture coordinates run in texel
            // units from 0 to size, not 0 to 1: with size 1024 the corners map to (0,0) through
            // (1024,1024).
            BlurVertexBuffer.SetData(new VertexPositionTexture[] {
                        new VertexPositionTexture(new Vector3(-1, 1, 0), new Vector2(0, 0)),
                        new VertexPositionTexture(new Vector3(-1, -1, 0), new Vector2(0, size)),
                        new VertexPositionTexture(new Vector3(1, 1, 0), new Vector2(size, 0)),
                        new VertexPositionTexture(new Vector3(1, -1, 0), new Vector2(size, size)),
                    });
        }

        /// <summary>
        /// Called once at the start of every shadow frame so the per-cascade
        /// state cache and the sun-height inputs are valid for all cascades.
        /// </summary>
        public void BeginShadowFrame()
        {
            // Cleared every frame, so the cache only ever holds materials drawn in the current
            // frame.
            CascadeMaterialCache.Clear();
            CachedSunHeight = Viewer.MaterialManager.sunDirection.Y;
            CachedCabInDarkTunnel = Viewer.Simulator.CabInDarkTunnel;
            CachedCarInDarkTunnel = Viewer.Simulator.CarInDarkTunnel;
        }

        /// <summary>
        /// Called at the start of every cascade of the shadow pass. Stores the
        /// cascade view-projection (instead of recomputing it per render item)
        /// and clears the material state cache whenever the scene lighting
        /// inputs changed (day/night boundary, dark tunnel).
        /// </summary>
        public void PrepareCascade(ref Matrix viewMatrix, ref Matrix projectionMatrix, bool prepareForestSideVector)
        {
            // Computed once per cascade so each item needs a single multiply by its world matrix.
            PreparedViewProjection = viewMatrix * projectionMatrix;
            var sunHeight = Viewer.MaterialManager.sunDirection.Y;
            var cabInTunnel = Viewer.Simulator.CabInDarkTunnel;
            var carInTunnel = Viewer.Simulator.CarInDarkTunnel;
            // Exact float compare: any change in sun height, however small, drops every cached
            // entry and refills the cache from the materials during this cascade.
            if (sunHeight != CachedSunHeight
                || cabInTunnel != CachedCabInDarkTunnel
                || carInTunnel != CachedCarInDarkTunnel)
            {
                CascadeMaterialCache.Clear();
                CachedSunHeight = sunHeight;
                CachedCabInDarkTunnel = cabInTunnel;
                CachedCarInDarkTunnel = carInTunnel;
            }

            // The side vector depends only on the cascade view direction, not on
            // the rendered object, so it is set once per cascade when requested.
            if (prepareForestSideVector)
                Viewer.MaterialManager.ShadowMapShader.SetData(ref viewMatrix);
        }

        /// <summary>
        /// Must run before Render for the given mode. It sets CurrentMode and ShaderPass, which
        /// Render reads, and it applies the cull mode, which Render does not set again.
        /// </summary>
        public void SetState(GraphicsDevice graphicsDevice, Mode mode)
        {
            ShadowMapShader shader = Viewer.MaterialManager.ShadowMapShader;

            CurrentMode = mode;

            if (ShadowMapTechnique == null)
                ShadowMapTechnique = shader.Techniques["ShadowMap"];
            if (ShadowMapForestTechnique == null)
                ShadowMapForestTechnique = shader.Techniques["ShadowMapForest"];
            if (ShadowMapBlockerTechnique == null)
                ShadowMapBlockerTechnique = shader.Techniques["ShadowMapBlocker"];

            // This technique is also where Render's technique tracking starts, so the first
            // matching item needs no switch.
            shader.CurrentTechnique = mode == Mode.Blocker ? ShadowMapBlockerTechnique : mode == Mode.Forest ? ShadowMapForestTechnique : ShadowMapTechnique;

            if (ShaderPassShadowMap == null)
                ShaderPassShadowMap = ShadowMapTechnique.Passes[0];
            if (ShaderPassShadowMapForest == null)
                ShaderPassShadowMapForest = ShadowMapForestTechnique.Passes[0];
            if (ShaderPassShadowMapBlocker == null)
                ShaderPassShadowMapBlocker = ShadowMapBlockerTechnique.Passes[0];

            ShaderPass = mode == Mode.Blocker ? ShaderPassShadowMapBlocker : mode == Mode.Forest ? ShaderPassShadowMapForest : ShaderPassShadowMap;

            // Blocker mode culls the opposite winding from the other modes; ResetState and
            // ApplyBlur put CullCounterClockwise back.
            graphicsDevice.RasterizerState = mode == Mode.Blocker ? RasterizerState.CullClockwise : RasterizerState.CullCounterClockwise;
        }

        /// <summary>
        /// Items are drawn in the order given. Material and sampler changes are found by comparing
        /// each item with the previous one, so runs of items sharing a material save most of the
        /// state work.
        /// </summary>
        public override void Render(GraphicsDevice graphicsDevice, IEnumerable<RenderItem> renderItems, ref Matrix XNAViewMatrix, ref Matrix XNAProjectionMatrix)
        {
            ShadowMapShader shader = Viewer.MaterialManager.ShadowMapShader;

            if (!HighUltraOptimizations)
            {
                foreach (var item in renderItems)
                {
                    // Reached only when HighUltraOptimizations is false: every item queries its
                    // material and sets all state itself.
                    Matrix worldViewProjection = item.XNAMatrix * PreparedViewProjection;
                    shader.SetData(ref worldViewProjection, item.Material.GetShadowTexture());
                    graphicsDevice.SamplerStates[0] = item.Material.GetShadowTextureAddressMode();
                    ShaderPass.Apply();


                    item.RenderPrimitive.Draw(graphicsDevice);
                }
                return;
            }
            else if (CurrentMode == Mode.Normal)
            {
                // Normal mode picks one of four techniques: opaque or textured, each in an
                // instanced and a static variant.
                if (ShadowMapOpaqueTechnique == null)
                    ShadowMapOpaqueTechnique = shader.Techniques["ShadowMapOpaque"];
                if (ShaderPassShadowMapOpaque == null)
                    ShaderPassShadowMapOpaque = ShadowMapOpaqueTechnique.Passes[0];

                // Render state hoisted out of the per-item loop:
                //  - texture/opaque lookup runs on material change only, and
                //    SamplerStates[0] only when the sampler changes
                //  - the rasterizer state was already applied by SetState()
                //  - the instanced/static technique switch runs only on change,
                //    and the pass selection is an object compare
                Material lastMaterial = null;
                Texture2D lastTexture = null;
                SamplerState lastSampler = null;
                bool lastOpaque = false;
                SamplerState lastSamplerState = null;

                if (ShadowMapStaticTechnique == null)
                    ShadowMapStaticTechnique = shader.Techniques["ShadowMapStatic"];
                if (ShadowMapOpaqueStaticTechnique == null)
                    ShadowMapOpaqueStaticTechnique = shader.Techniques["ShadowMapOpaqueStatic"];
                if (ShaderPassShadowMapStatic == null)
                    ShaderPassShadowMapStatic = ShadowMapStaticTechnique.Passes[0];
                if (ShaderPassShadowMapOpaqueStatic == null)
                    ShaderPassShadowMapOpaqueStatic = ShadowMapOpaqueStaticTechnique.Passes[0];

                // Tracks the technique already on the shader so CurrentTechnique is only assigned
                // when it actually changes.
                EffectTechnique lastTechnique = shader.CurrentTechnique;

                foreach (var item in renderItems)
                {
                    // Reference compare with the previous item; the cache lookup and three field
                    // copies run only when the material changes.
                    if (lastMaterial != item.Material)
                    {
                        lastMaterial = item.Material;
                        CascadeMaterialState state = MaterialState(item.Material);
                        lastTexture = state.Texture;
                        lastOpaque = state.Opaque;
                        lastSampler = state.Sampler;
                    }

                    Matrix worldViewProjection = item.XNAMatrix * PreparedViewProjection;
                    bool instanced = item.RenderPrimitive is ShapePrimitiveInstances;

                    // Items whose primitive is ShapePrimitiveInstances take the instanced variant.
                    // For example, an opaque non-instanced item gets ShadowMapOpaqueStatic.
                    EffectTechnique technique = lastOpaque
                        ? (instanced ? ShadowMapOpaqueTechnique : ShadowMapOpaqueStaticTechnique)
                        : (instanced ? ShadowMapTechnique : ShadowMapStaticTechnique);
                    if (!ReferenceEquals(lastTechnique, technique))
                    {
                        shader.CurrentTechnique = technique;
                        lastTechnique = technique;
                    }

                    // Opaque materials draw without a texture, so only the transform is set and
                    // the sampler is left as it was.
                    if (lastOpaque)
                    {
                        shader.SetWorldViewProjection(ref worldViewProjection);
                        (instanced ? ShaderPassShadowMapOpaque : ShaderPassShadowMapOpaqueStatic).Apply();
                    }
                    else
                    {
                        shader.SetData(ref worldViewProjection, lastTexture);
                        // Sampler slot 0 is written only when the cached sampler object differs
                        // from the one last set in this call.
                        if (!ReferenceEquals(lastSamplerState, lastSampler))
                        {
                            graphicsDevice.SamplerStates[0] = lastSampler;
                            lastSamplerState = lastSampler;
                        }
                        (instanced ? ShaderPassShadowMap : ShaderPassShadowMapStatic).Apply();
                    }

                    item.RenderPrimitive.Draw(graphicsDevice);
                }
            }
            else if (CurrentMode == Mode.Blocker)
            {
                // Blocker cascades use the untextured techniques only, so no
                // per-item texture or sampler work is done here.
                if (ShadowMapBlockerStaticTechnique == null)
                    ShadowMapBlockerStaticTechnique = shader.Techniques["ShadowMapBlockerStatic"];
                if (ShaderPassShadowMapBlockerStatic == null)
                    ShaderPassShadowMapBlockerStatic = ShadowMapBlockerStaticTechnique.Passes[0];

                // The instanced blocker technique and pass come from SetState, since ShaderPass
                // holds the blocker pass in this mode.
                EffectTechnique lastTechnique = shader.CurrentTechnique;
                EffectTechnique instancedTechnique = ShadowMapBlockerTechnique;

                foreach (var item in renderItems)
                {
                    bool instanced = item.RenderPrimitive is ShapePrimitiveInstances;
                    // Only the static variant differs from the state SetState left, so switches
                    // happen only between instanced and static items.
                    EffectTechnique technique = instanced ? instancedTechnique : ShadowMapBlockerStaticTechnique;
                    if (!ReferenceEquals(lastTechnique, technique))
                    {
                        shader.CurrentTechnique = technique;
                        lastTechnique = technique;
                    }

                    Matrix worldViewProjection = item.XNAMatrix * PreparedViewProjection;
                    shader.SetWorldViewProjection(ref worldViewProjection);
                    (instanced ? ShaderPass : ShaderPassShadowMapBlockerStatic).Apply();
                    item.RenderPrimitive.Draw(graphicsDevice);
                }
            }
            else
            {
                // Forest mode uses one pass for all items and always sets the texture, even for
                // materials the cache marks opaque.
                Material lastMaterial = null;
                Texture2D lastTexture = null;
                SamplerState lastSampler = null;
                SamplerState lastSamplerState = null;
                foreach (var item in renderItems)
                {
                    if (lastMaterial != item.Material)
                    {
                        lastMaterial = item.Material;
                        CascadeMaterialState state = MaterialState(item.Material);
                        lastTexture = state.Texture;
                        lastSampler = state.Sampler;
                        // Opaque entries carry a null sampler, so the address mode is queried
                        // directly; this runs once per material change, not per item.
                        if (lastSampler == null)
                            lastSampler = item.Material.GetShadowTextureAddressMode();
                    }

                    Matrix worldViewProjection = item.XNAMatrix * PreparedViewProjection;
                    shader.SetData(ref worldViewProjection, lastTexture);
                    if (!ReferenceEquals(lastSamplerState, lastSampler))
                    {
                        graphicsDevice.SamplerStates[0] = lastSampler;
                        lastSamplerState = lastSampler;
                    }
                    ShaderPass.Apply();

                    item.RenderPrimitive.Draw(graphicsDevice);
                }
            }
        }

        public RenderTarget2D ApplyBlur(GraphicsDevice graphicsDevice, RenderTarget2D shadowMap, RenderTarget2D renderTarget, bool highUltraFastPath)
        {
            // Identity transform, because the quad's vertices are already in clip space.
            Matrix projection = Matrix.Identity;
            EffectPass blurPass;
            var shader = Viewer.MaterialManager.ShadowMapShader;
            if (highUltraFastPath)
            {
                if (ShadowMapBlurFastTechnique == null)
                    ShadowMapBlurFastTechnique = shader.Techniques["ShadowMapBlurFast"];
                shader.CurrentTechnique = ShadowMapBlurFastTechnique;
                if (ShaderPassBlurFast == null)
                    ShaderPassBlurFast = ShadowMapBlurFastTechnique.Passes[0];
            }
            else
            {
                if (ShadowMapBlurTechnique == null)
                    ShadowMapBlurTechnique = shader.Techniques["ShadowMapBlur"];
                shader.CurrentTechnique = ShadowMapBlurTechnique;
                if (ShaderPassBlur == null)
                    ShaderPassBlur = ShadowMapBlurTechnique.Passes[0];
            }
            blurPass = highUltraFastPath ? ShaderPassBlurFast : ShaderPassBlur;
            shader.SetBlurData(ref projection);
            // Culling and depth testing are off so the quad covers every pixel of the target
            // whatever its winding or depth.
            graphicsDevice.RasterizerState = RasterizerState.CullNone;
            graphicsDevice.DepthStencilState = DepthStencilState.None;
            // Four vertices forming two triangles, drawn below as a strip starting at vertex 0.
            graphicsDevice.SetVertexBuffer(BlurVertexBuffer);

            if (highUltraFastPath)
            {
                // The blur reads renderTarget and writes into shadowMap.
                graphicsDevice.SetRenderTarget(shadowMap);
                shader.SetBlurData(renderTarget);
                blurPass.Apply();
                // Each branch binds its pass and draws the full-target quad once, so the output
                // holds one blur pass of renderTarget.
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
            }
            else
            {
                graphicsDevice.SetRenderTarget(shadowMap);
                shader.SetBlurData(renderTarget);
                blurPass.Apply();
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
            }

            // Restores the rasterizer and depth states changed above, so later drawing sees the
            // defaults.
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            return shadowMap;
        }

        /// <summary>
        /// Undoes the Blocker cull mode that SetState may have applied, leaving the usual
        /// counter-clockwise culling.
        /// </summary>
        public override void ResetState(GraphicsDevice graphicsDevice)
        {
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
        }
    }
}
