/*
 * Builds and renders cascaded sun shadow maps. Static setup methods apply a quality preset and
 * compute each cascade's distance, diameter and far limit into RenderProcess. On the updater
 * thread, Update places each cascade's orthographic light frustum, GetShadowMapMask culls objects
 * per cascade, and SubmitPrimitive queues casters into per-cascade scenery, forest and terrain
 * lists. On the render thread, Draw fills each shadow map from those lists, optionally through a
 * blur pass. ApplyToSceneryShader and TryGetCabShadow then hand the textures and texture-space
 * matrices to consumers. PrepareFrame must have run first so the solar direction, material and
 * shader are set, and Clear empties the lists.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NORVELIN.Common;
using NORVELIN.Common.Input;
using Norvelin.Viewer3D;
using Norvelin.Viewer3D.Processes;

namespace Norvelin.Viewer3D.FENLELIX
{
    /// <summary>
    /// ShadowSystem 阴影系统管理器
    /// </summary>
    public sealed class ANShadowSystem
    {
        readonly Game Game;
        /// <summary>
        /// Static and shared by every instance: the first constructor that finds it null allocates
        /// it, and later instances reuse the same targets.
        /// </summary>
        static RenderTarget2D[] ShadowMap;
        /// <summary>
        /// Allocated only when blur is on; it carries the one depth buffer used for drawing, and
        /// the blur writes from it into each cascade map.
        /// </summary>
        static RenderTarget2D ShadowMapScratchTarget;
        Matrix[] ShadowMapLightView;
        Matrix[] ShadowMapLightProj;
        /// <summary>
        /// Per cascade, light view times projection times ShadowTextureProjection, which maps world
        /// positions straight to shadow-map texture coordinates.
        /// </summary>
        Matrix[] ShadowMapLightViewProjShadowProj;
        /// <summary>
        /// Diameter for which the per-cascade constants and projection were last built; it starts
        /// at zero, so the first Update with a nonzero diameter builds them.
        /// </summary>
        readonly int[] CachedShadowMapDiameter;
        readonly float[] ShadowMapHalfDiameter;
        /// <summary>
        /// World-space width of one shadow-map texel in each cascade.
        /// </summary>
        readonly float[] ShadowMapAlignmentGrid;
        readonly Matrix ShadowTextureProjection;
        // Per-frame shadow axes shared by every cascade in a frame. They are
        // recomputed only when the stepped solar direction changes.
        bool ShadowAxesValid;
        Vector3 ShadowAxesDirection;
        Vector3 ShadowMapX, ShadowMapY;
        Vector3[] ShadowMapCenter;

        readonly RenderItemCollection[] RenderShadowSceneryItems;
        readonly RenderItemCollection[] RenderShadowForestItems;
        readonly RenderItemCollection[] RenderShadowTerrainItems;
        ShadowMapMaterial ShadowMapMaterial;
        SceneryShader SceneryShader;

        /// <summary>
        /// Sun direction the shadows actually use; Update moves it to the true direction only after
        /// that turns by more than about a quarter degree.
        /// </summary>
        static Vector3 SteppedSolarDirection = Vector3.UnitX;
        Vector3 SolarDirection;
        /// <summary>
        /// Scale applied to daytime cascade distances, diameters and limits; presets 3 and 4 set it
        /// to 2, the others to 1.
        /// </summary>
        static float StandShadowCoef = 1f;
        /// <summary>
        /// Toggled by the debug key; while set, Update leaves every cascade matrix as it was.
        /// </summary>
        static bool LockShadows = false;
        /// <summary>
        /// Records whether the cascade locations currently hold the night layout.
        /// </summary>
        static bool ShadowMapLocationsNightTimeSet = false;
        /// <summary>
        /// int.MinValue never equals a real viewing distance, so the first Update rebuilds every
        /// projection.
        /// </summary>
        int CachedViewingDistance = int.MinValue;

        // Reference blend/blur geometry.
        internal const float ReferenceBlendRangeMeters = 8f;
        /// <summary>
        /// Passed to the diagnostic logger; the blend range also goes to the scenery shader.
        /// </summary>
        internal const float ReferenceBlurRadiusTexels = 1.7f;

        /// <summary>
        /// Returns early when dynamic shadows are off, leaving every per-cascade array null; Clear
        /// checks for that.
        /// </summary>
        public ANShadowSystem(Game game)
        {
            Game = game;
            if (!Game.Settings.DynamicShadows)
                return;

            // Allocate shadow maps that are common to all RenderProcesses
            if (ShadowMap == null)
            {
                var size = Game.Settings.ShadowMapResolution;
                ShadowMap = new RenderTarget2D[RenderProcess.ShadowMapCount];
                // With blur, the scratch target owns the single depth buffer and each cascade map
                // is a colour-only target the blur writes into; without blur, each map is drawn
                // into directly and needs its own depth buffer.
                if (Game.Settings.ShadowMapBlur)
                {
                    // Pixel format has to match below (unfortunately using HalfSingle fails when calling
                    // RenderTarget2D GraphicsDevice.ResolveBackBuffer())

                    ShadowMapScratchTarget = new RenderTarget2D(Game.RenderProcess.GraphicsDevice, size, size, false,
                       SurfaceFormat.Single, DepthFormat.Depth24, 0, RenderTargetUsage.DiscardContents);

                    for (var i = 0; i < RenderProcess.ShadowMapCount; i++)
                        ShadowMap[i] = new RenderTarget2D(Game.RenderProcess.GraphicsDevice, size, size, false,
                            SurfaceFormat.Single, DepthFormat.None, 0, RenderTargetUsage.DiscardContents);
                }
                else
                {
                    for (var i = 0; i < RenderProcess.ShadowMapCount; i++)
                        ShadowMap[i] = new RenderTarget2D(Game.RenderProcess.GraphicsDevice, size, size, false,
                            SurfaceFormat.Single, DepthFormat.Depth24, 0, RenderTargetUsage.DiscardContents);
                }
            }

            // Per-cascade arrays are sized from RenderProcess.ShadowMapCount, so
            // ConfigureShadowSettings must have set it before construction.
            ShadowMapLightView = new Matrix[RenderProcess.ShadowMapCount];
            ShadowMapLightProj = new Matrix[RenderProcess.ShadowMapCount];
            ShadowMapLightViewProjShadowProj = new Matrix[RenderProcess.ShadowMapCount];
            CachedShadowMapDiameter = new int[RenderProcess.ShadowMapCount];
            ShadowMapHalfDiameter = new float[RenderProcess.ShadowMapCount];
            ShadowMapAlignmentGrid = new float[RenderProcess.ShadowMapCount];
            ShadowMapCenter = new Vector3[RenderProcess.ShadowMapCount];
            var shadowMapResolution = Game.Settings.ShadowMapResolution;
            // Maps clip-space x and y from -1..1 to 0..1 texture space, flipping Y, plus half a
            // texel. At resolution 2048, clip x -1 gives 0.5/2048 ≈ 0.00024 and x 1 gives 1.00024;
            // clip y 1 gives about 0.00024 and y -1 about 1.00024.
            ShadowTextureProjection = new Matrix(
                0.5f, 0.0f, 0.0f, 0.0f,
                0.0f, -0.5f, 0.0f, 0.0f,
                0.0f, 0.0f, 1.0f, 0.0f,
                0.5f + 0.5f / shadowMapResolution, 0.5f + 0.5f / shadowMapResolution, 0.0f, 1.0f
            );

            // One list per cascade and material kind; SubmitPrimitive fills them, Draw reads them
            // and Clear empties them.
            RenderShadowSceneryItems = new RenderItemCollection[RenderProcess.ShadowMapCount];
            RenderShadowForestItems = new RenderItemCollection[RenderProcess.ShadowMapCount];
            RenderShadowTerrainItems = new RenderItemCollection[RenderProcess.ShadowMapCount];
            for (var i = 0; i < RenderProcess.ShadowMapCount; i++)
            {
                RenderShadowSceneryItems[i] = new RenderItemCollection();
                RenderShadowForestItems[i] = new RenderItemCollection();
                RenderShadowTerrainItems[i] = new RenderItemCollection();
            }
        }

        /// <summary>
        /// Applies the quality preset and reallocates RenderProcess's per-cascade arrays for the
        /// resulting count; it must run before the constructor and before
        /// InitializeShadowMapLocations, which fill those arrays.
        /// </summary>
        public static void ConfigureShadowSettings(Game game)
        {
            if (game.Settings.DynamicShadows)
            {
                var shadowSettings = game.Settings.ShadowSettings;
                // The presets differ only in resolution and StandShadowCoef; a value outside 0 to
                // 4 leaves the stored count, distance, blur and resolution as they are.
                switch (shadowSettings)
                {
                    // Low
                    case 0:
                        game.Settings.ShadowMapCount = 4;
                        game.Settings.ShadowMapDistance = 500;
                        game.Settings.ShadowMapBlur = true;
                        game.Settings.ShadowMapResolution = 1024;
                        StandShadowCoef = 1f;
                        break;
                    // Medium
                    case 1:
                        game.Settings.ShadowMapCount = 4;
                        game.Settings.ShadowMapDistance = 500;
                        game.Settings.ShadowMapBlur = true;
                        game.Settings.ShadowMapResolution = 2048;
                        StandShadowCoef = 1f;
                        break;
                    // High
                    case 2:
                        game.Settings.ShadowMapCount = 4;
                        game.Settings.ShadowMapDistance = 500;
                        game.Settings.ShadowMapBlur = true;
                        game.Settings.ShadowMapResolution = 4096;
                        StandShadowCoef = 1f;
                        break;
                    // Ultra
                    case 3:
                        game.Settings.ShadowMapCount = 4;
                        game.Settings.ShadowMapDistance = 500;
                        game.Settings.ShadowMapBlur = true;
                        game.Settings.ShadowMapResolution = 6144;
                        StandShadowCoef = 2f;
                        break;
                    // Ultra Fast
                    case 4:
                        game.Settings.ShadowMapCount = 4;
                        game.Settings.ShadowMapDistance = 500;
                        game.Settings.ShadowMapBlur = true;
                        game.Settings.ShadowMapResolution = 8192;
                        StandShadowCoef = 2f;
                        break;
                }
            }
            else
            {
                RenderProcess.ShadowMapCount = 0;
            }

            // The arrays are freshly allocated and hold zeros, so the cascade locations have to be
            // computed again afterwards.
            RenderProcess.ShadowMapCount = game.Settings.ShadowMapCount;
            RenderProcess.ShadowMapDistance = new int[RenderProcess.ShadowMapCount];
            RenderProcess.ShadowMapDiameter = new int[RenderProcess.ShadowMapCount];
            RenderProcess.ShadowMapLimit = new float[RenderProcess.ShadowMapCount];
            // Cleared so that the next time-of-day update at night rebuilds the night layout into
            // the new arrays.
            ShadowMapLocationsNightTimeSet = false;
        }

        /// <summary>
        /// Computes the daytime cascade layout and records that the night layout is not active.
        /// </summary>
        public static void InitializeShadowMapLocations(Game game, Point displaySize)
        {
            InitializeShadowMapLocationsCore(game, displaySize, false);
            ShadowMapLocationsNightTimeSet = false;
        }

        /// <summary>
        /// Recomputes the layout only when the simulator's night state differs from the recorded
        /// layout; a null viewer changes nothing.
        /// </summary>
        public static void UpdateShadowMapLocationsForTimeOfDay(Game game, Viewer viewer, Point displaySize)
        {
            if (viewer != null && viewer.Simulator.NightTime && !ShadowMapLocationsNightTimeSet)
            {
                InitializeShadowMapLocationsCore(game, displaySize, true);
                ShadowMapLocationsNightTimeSet = true;
            }
            else if (viewer != null && !viewer.Simulator.NightTime && ShadowMapLocationsNightTimeSet)
            {
                InitializeShadowMapLocationsCore(game, displaySize, false);
                ShadowMapLocationsNightTimeSet = false;
            }
        }

        /// <summary>
        /// Splits the range from 0.5 m to the shadow distance into cascades and derives each one's
        /// centre distance, diameter and far limit. At night the range is doubled and
        /// StandShadowCoef is not applied; a shadow distance of zero falls back to half the viewing
        /// distance.
        /// </summary>
        static void InitializeShadowMapLocationsCore(Game game, Point displaySize, bool night)
        {
            float aspect = (float)displaySize.X / (float)displaySize.Y;
            // The configured field of view is widened by a factor of 1.33 before use.
            var fovs = MathHelper.ToRadians(game.Settings.ViewingFOV * 1.33f);
            float lastDepth = 0.5f;
            var viewingDist = night ? game.Settings.ShadowMapDistance * 2 : game.Settings.ShadowMapDistance;
            if (viewingDist == 0)
                viewingDist = game.Settings.ViewingDistance / 2;
            for (int iCascade = 0; iCascade < RenderProcess.ShadowMapCount; iCascade++)
            {
                var iStep = iCascade + 1;
                // Each split blends a geometric and a linear split 3 to 1. With 4 cascades,
                // distance 500 and lastDepth 0.5, the first gives exp = 0.5 × 1000^0.25 ≈ 2.81 and
                // lin = 0.5 + 499.5/4 ≈ 125.4, so depth0 ≈ (8.43 + 125.4)/4 ≈ 33.5. lastDepth then
                // becomes depth0, so later geometric splits start from the previous split, not
                // from 0.5.
                var expSplit = lastDepth * (float)Math.Pow(viewingDist / lastDepth, (double)iStep / RenderProcess.ShadowMapCount);
                var linSplit = lastDepth + (viewingDist - lastDepth) * (float)iStep / RenderProcess.ShadowMapCount;
                var depth0 = (3 * expSplit + linSplit) / 4;
                // Half-extents of the view frustum at the slice's near and far depths; w is h
                // times the aspect ratio.
                float h1 = (float)Math.Tan(fovs / 2) * lastDepth;
                float h2 = (float)Math.Tan(fovs / 2) * depth0;
                float w1 = h1 * aspect;
                float w2 = h2 * aspect;

                Vector3 frustumCorner1 = new Vector3(h1, w1, lastDepth);
                Vector3 frustumCorner2 = new Vector3(h2, w2, depth0);

                // Midpoint of one near corner and one far corner of the slice; its distance from
                // the camera serves as the bounding radius.
                var centerPoint = (frustumCorner1 + frustumCorner2) / 2;

                var boundingSphereRadius = centerPoint.Length();
                centerPoint.Normalize();
                //The eye positon is moved far enough back to ensure it is
                //behind the bounding sphere.
                float eyeOffset = boundingSphereRadius / Vector3.Dot(centerPoint, Vector3.UnitZ);
                // eyeOffset divides that radius by the cosine of the angle between the midpoint
                // and the view axis and becomes the cascade's distance along the view direction;
                // the diameter is twice the distance from that point on the axis to the far
                // corner.
                var shadowMapWorldSize = 2.0f * (float)Math.Sqrt(h2 * h2 + w2 * w2 + (depth0 - eyeOffset) * (depth0 - eyeOffset));
                var nightCoef = night ? 1f : StandShadowCoef;
                // Distance and diameter are truncated to whole metres, while the limit keeps the
                // fractional depth; by day, a StandShadowCoef of 2 doubles all three.
                RenderProcess.ShadowMapDistance[iCascade] = (int)(eyeOffset * nightCoef);
                RenderProcess.ShadowMapDiameter[iCascade] = (int)(shadowMapWorldSize * nightCoef);
                RenderProcess.ShadowMapLimit[iCascade] = depth0 * nightCoef;
                lastDepth = depth0;
            }
        }

        /// <summary>
        /// Empties every cascade's lists; the null check covers an instance constructed while
        /// shadows were off.
        /// </summary>
        public void Clear()
        {
            if (Game.Settings.DynamicShadows && (RenderShadowSceneryItems != null))
            {
                for (var i = 0; i < RenderProcess.ShadowMapCount; i++)
                {
                    RenderShadowSceneryItems[i].Clear();
                    RenderShadowForestItems[i].Clear();
                    RenderShadowTerrainItems[i].Clear();
                }
            }
        }

        /// <summary>
        /// Takes the sun direction from whichever sky the settings select and loads the material
        /// and shader once; Update reads SolarDirection, and Draw does nothing until
        /// ShadowMapMaterial is set.
        /// </summary>
        public void PrepareFrame(Viewer viewer)
        {
            if (!viewer.Settings.UseMSTSEnv)
                SolarDirection = viewer.World.Sky.solarDirection;
            else
                SolarDirection = viewer.World.MSTSSky.mstsskysolarDirection;

            if (ShadowMapMaterial == null)
                ShadowMapMaterial = (ShadowMapMaterial)viewer.MaterialManager.Load("ShadowMap");

            if (SceneryShader == null)
                SceneryShader = viewer.MaterialManager.SceneryShader;
        }

        [CallOnThread("Updater")]
        public void Update(Vector3 xnaCameraLocation, Matrix xnaCameraView)
        {
            // Read before the enable checks, so the key still toggles the lock while shadows are
            // disabled.
            if (UserInput.IsPressed(UserCommand.DebugLockShadows))
                LockShadows = !LockShadows;

            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0) return;
            if (LockShadows) return;

            Vector3 solarDirection = SolarDirection;

            solarDirection.Normalize();
            // For unit vectors the dot product is the cosine of the angle between them; 0.99999 is
            // about 0.26 degrees, so smaller sun movements keep the previous direction and the
            // cached axes.
            if (Vector3.Dot(SteppedSolarDirection, solarDirection) < 0.99999)
                SteppedSolarDirection = solarDirection;
            // The negated third column of the view matrix is the camera's forward direction in
            // world space.
            Vector3 cameraDir = new Vector3(-xnaCameraView.M13, -xnaCameraView.M23, -xnaCameraView.M33);
            cameraDir.Normalize();

            // Per-frame axes & viewing distance, shared by every cascade below.
            int viewingDist;
            bool viewingDistChanged;
            // Axes are rebuilt only when the stepped direction changes, so they stay fixed between
            // steps and the texel snapping below stays consistent.
            if (!ShadowAxesValid || !ShadowAxesDirection.Equals(SteppedSolarDirection))
            {
                // Use an arbitrary up vector to find right and up in the shadow map texture space
                Vector3 right = Vector3.Cross(SteppedSolarDirection, Vector3.UnitY);
                // right and up are perpendicular to the sun direction and to each other, spanning
                // the shadow-map plane.
                Vector3 up = Vector3.Cross(right, SteppedSolarDirection);
                right.Normalize();
                up.Normalize();
                ShadowMapX = right;
                ShadowMapY = up;
                ShadowAxesDirection = SteppedSolarDirection;
                ShadowAxesValid = true;
            }
            viewingDist = Game.Settings.ViewingDistance;
            // Compared once here and stored only after the loop, so every cascade sees the same
            // change flag.
            viewingDistChanged = CachedViewingDistance != viewingDist;

            for (int iCascade = 0; iCascade < RenderProcess.ShadowMapCount; iCascade++)
            {
                var diameter = RenderProcess.ShadowMapDiameter[iCascade];
                var sizeChanged = CachedShadowMapDiameter[iCascade] != diameter;
                if (sizeChanged)
                {
                    CachedShadowMapDiameter[iCascade] = diameter;
                    // Per-cascade constants derived from the shadow map diameter and the
                    // shadow map pixel resolution. The grid is the world-space spacing of
                    // one shadow-map texel and is the stabilisation step below.
                    ShadowMapHalfDiameter[iCascade] = diameter * 0.5f;
                    // For example, a 200 m diameter at resolution 2048 gives a grid of about 0.098
                    // m.
                    ShadowMapAlignmentGrid[iCascade] = diameter / (float)Game.Settings.ShadowMapResolution;
                }

                // The projection depends only on the diameter and viewing distance, so it is
                // rebuilt only when either changes.
                if (sizeChanged || viewingDistChanged)
                {
                    var farPlaneDist = viewingDist + ShadowMapHalfDiameter[iCascade];
                    // Near plane at the light eye; since the eye sits viewingDist from the centre
                    // along the sun direction, the far plane lies half a diameter beyond the
                    // centre.
                    ShadowMapLightProj[iCascade] = Matrix.CreateOrthographic(diameter, diameter, 0, farPlaneDist);
                }

                // The shadow is centred on the point along the view direction at the cascade's distance.
                var shadowMapCenter = xnaCameraLocation + RenderProcess.ShadowMapDistance[iCascade] * cameraDir;

                // Stabilise the shadow-map position so that whole shadow-map texels
                // project to exactly the same window positions every frame.
                //
                // Without this, sub-texel movement of the orthographic frustum (camera
                // panning or smooth following) re-samples the shadow map with different
                // texel offsets, producing shadow edge flicker.
                //
                // Snapping the centre's projections along the two in-plane axes to the
                // shadow-map texel grid pins every texel to an invariant phase. The
                // far plane is a clip bound only and is not stabilised.
                var shadowMapAlignmentGrid = ShadowMapAlignmentGrid[iCascade];
                // IEEERemainder returns the offset from the nearest grid multiple, within half a
                // grid either side, and subtracting it along each axis puts the centre on the
                // grid. With a grid of 0.1, a projection of 10.03 leaves 0.03 and becomes 10.0,
                // while 10.07 leaves -0.03 and becomes 10.1.
                var shadowMapProjectedX = (float)Math.IEEERemainder(Vector3.Dot(ShadowMapX, shadowMapCenter), shadowMapAlignmentGrid);
                var shadowMapProjectedY = (float)Math.IEEERemainder(Vector3.Dot(ShadowMapY, shadowMapCenter), shadowMapAlignmentGrid);
                shadowMapCenter.X -= ShadowMapX.X * shadowMapProjectedX;
                shadowMapCenter.Y -= ShadowMapX.Y * shadowMapProjectedX;
                shadowMapCenter.Z -= ShadowMapX.Z * shadowMapProjectedX;
                shadowMapCenter.X -= ShadowMapY.X * shadowMapProjectedY;
                shadowMapCenter.Y -= ShadowMapY.Y * shadowMapProjectedY;
                shadowMapCenter.Z -= ShadowMapY.Z * shadowMapProjectedY;

                // The light eye sits viewingDist toward the sun from the snapped centre and looks
                // back at it.
                ShadowMapLightView[iCascade] =
                    Matrix.CreateLookAt(shadowMapCenter + SteppedSolarDirection * viewingDist, shadowMapCenter, Vector3.Up);
                // XNA matrices multiply row vectors, so this applies view, then projection, then
                // the texture mapping.
                ShadowMapLightViewProjShadowProj[iCascade] =
                    ShadowMapLightView[iCascade] * ShadowMapLightProj[iCascade] * ShadowTextureProjection;
                ShadowMapCenter[iCascade] = shadowMapCenter;
            }
            CachedViewingDistance = viewingDist;

            // Hands this frame's cascade placement and the reference blend and blur values to the
            // diagnostic logger.
            ANDiagnosticLogger.ObserveShadowFrame(
                xnaCameraLocation,
                cameraDir,
                SteppedSolarDirection,
                ShadowMapCenter,
                RenderProcess.ShadowMapLimit,
                RenderProcess.ShadowMapDistance,
                RenderProcess.ShadowMapDiameter,
                Game.Settings.ShadowMapResolution,
                Game.Settings.ShadowMapBlur,
                ReferenceBlendRangeMeters,
                0f,
                ReferenceBlurRadiusTexels);
        }

        /// <summary>
        /// Returns a mask with bit i set when the object may reach cascade i, for example 6 for
        /// cascades 1 and 2; it returns 0 when shadows are off, and SubmitPrimitive then drops the
        /// object.
        /// </summary>
        [CallOnThread("Updater")]
        public int GetShadowMapMask(Vector3 mstsLocation, float objectRadius, float objectViewingDistance)
        {
            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0) return 0;

            // Preset 4 enlarges the test radius: radii under 100 become 200 and larger ones
            // double, so 40 gives 200 and 150 gives 300.
            var effectiveObjectRadius = (Program.Simulator.Settings.ShadowSettings == 4)
                ? (objectRadius < 100 ? 200 : objectRadius * 2)
                : objectRadius;

            var mask = 0;
            for (var i = 0; i < RenderProcess.ShadowMapCount; ++i)
            {
                var isInShadowMap = IsInShadowMapCore(i, mstsLocation, effectiveObjectRadius);
                if (isInShadowMap)
                    mask |= (1 << i);
            }
            return mask;
        }

        /// <summary>
        /// Applies the same radius rule as GetShadowMapMask to a single cascade.
        /// </summary>
        public bool IsInShadowMap(int shadowMapIndex, Vector3 mstsLocation, float objectRadius, float objectViewingDistance)
        {
            var effectiveObjectRadius = (Program.Simulator.Settings.ShadowSettings == 4)
                ? (objectRadius < 100 ? 200 : objectRadius * 2)
                : objectRadius;
            return IsInShadowMapCore(shadowMapIndex, mstsLocation, effectiveObjectRadius);
        }

        /// <summary>
        /// Tests a sphere against one cascade: it rejects spheres too far toward the sun,
        /// optionally rejects those outside a square around the centre, accepts any within half the
        /// diameter plus the radius of the centre, and otherwise accepts only those inside that
        /// square and not too far past the centre.
        /// </summary>
        bool IsInShadowMapCore(int shadowMapIndex, Vector3 mstsLocation, float effectiveObjectRadius)
        {
            // Nothing counts as inside while the maps, or the scratch target that blur needs, are
            // unallocated.
            if ((ShadowMap == null) || (Game.Settings.ShadowMapBlur && (ShadowMapScratchTarget == null))) return false;

            // One translation relative to the cascade center is shared by all three dot products below.
            var center = ShadowMapCenter[shadowMapIndex];
            var deltaX = mstsLocation.X - center.X;
            var deltaY = mstsLocation.Y - center.Y;
            // Z is negated to bring the msts location into the same space as the centre, which
            // Update builds from the xna camera location.
            var deltaZ = -mstsLocation.Z - center.Z;

            // Signed offset along the stepped sun direction; with a viewing distance of 2000 and a
            // radius of 10, anything more than 2010.5 toward the sun is rejected below.
            var sunwardDistance = deltaX * SteppedSolarDirection.X +
                deltaY * SteppedSolarDirection.Y +
                deltaZ * SteppedSolarDirection.Z;

            // sunwardDistance is the distance toward the sun. Casters beyond the light eye, plus their
            // radius and half a metre, fall outside the light's view.
            if (sunwardDistance > Game.Settings.ViewingDistance + effectiveObjectRadius + 0.5f)
                return false; //Simple rejection, if it is too far behind

            // Yes, the negative does appear to be necessary. Should be examined in future something fishy somewhere ...
            var hasCachedAxes = ShadowAxesValid
                && CachedShadowMapDiameter[shadowMapIndex] == RenderProcess.ShadowMapDiameter[shadowMapIndex]
                && CachedShadowMapDiameter[shadowMapIndex] > 0;

            // The early square test runs only when the axes exist and the cached half diameter
            // matches the current diameter, and it adds 8 m of margin; with a half diameter of 100
            // and radius 10, positions beyond ±118 along either axis are rejected.
            var xPos = 0.0f;
            var yPos = 0.0f;
            if (hasCachedAxes)
            {
                var perpLimit = ShadowMapHalfDiameter[shadowMapIndex] + effectiveObjectRadius + 8.0f;
                xPos = deltaX * ShadowMapX.X + deltaY * ShadowMapX.Y + deltaZ * ShadowMapX.Z;
                if (xPos < -perpLimit || xPos > perpLimit) return false;

                yPos = deltaX * ShadowMapY.X + deltaY * ShadowMapY.Y + deltaZ * ShadowMapY.Z;
                if (yPos < -perpLimit || yPos > perpLimit) return false;
            }

            // Radius plus half the diameter, taken from the cache when current; a half diameter of
            // 100 and radius 10 give 110.
            var shadowMapLimit = effectiveObjectRadius;
            shadowMapLimit += (CachedShadowMapDiameter[shadowMapIndex] == RenderProcess.ShadowMapDiameter[shadowMapIndex]) ?
                ShadowMapHalfDiameter[shadowMapIndex] :
                RenderProcess.ShadowMapDiameter[shadowMapIndex] * 0.5f;

            // Compared squared to avoid a square root: in the example, a centre within 110 m is
            // accepted without further tests.
            if (deltaX * deltaX + deltaY * deltaY + deltaZ * deltaZ <= shadowMapLimit * shadowMapLimit)
                return true;

            // Axes are projected here only when the early test was skipped; otherwise its values
            // are reused.
            if (!hasCachedAxes)
                xPos = deltaX * ShadowMapX.X + deltaY * ShadowMapX.Y + deltaZ * ShadowMapX.Z;
            if (xPos > shadowMapLimit || xPos < -shadowMapLimit) return false;

            if (!hasCachedAxes)
                yPos = deltaX * ShadowMapY.X + deltaY * ShadowMapY.Y + deltaZ * ShadowMapY.Z;
            if (yPos > shadowMapLimit || yPos < -shadowMapLimit) return false;

            // Rejects objects more than the limit past the centre, on the side away from the sun.
            if (sunwardDistance < -shadowMapLimit) return false;

            return true;
        }

        /// <summary>
        /// Queues a shadow-casting primitive into every cascade whose bit is set, sharing one
        /// RenderItem among them; items without the ShadowCaster flag, or with a material other
        /// than scenery, forest or terrain, are ignored.
        /// </summary>
        [CallOnThread("Updater")]
        public void SubmitPrimitive(int shadowMapMask, Material material, RenderPrimitive primitive, ref Matrix xnaMatrix, ShapeFlags flags)
        {
            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0 || shadowMapMask == 0 || ((flags & ShapeFlags.ShadowCaster) == 0))
                return;

            RenderItemCollection[] collection;
            if (material is SceneryMaterial)
                collection = RenderShadowSceneryItems;
            else if (material is ForestMaterial)
                collection = RenderShadowForestItems;
            else if (material is TerrainMaterial)
                collection = RenderShadowTerrainItems;
            else
                return;

            var renderItem = new RenderItem(material, primitive, ref xnaMatrix, flags, null);
            for (var i = 0; i < RenderProcess.ShadowMapCount; i++)
            {
                if ((shadowMapMask & (1 << i)) != 0)
                    collection[i].Add(renderItem);
            }
        }

        /// <summary>
        /// Renders every cascade in turn from the lists SubmitPrimitive filled and the matrices
        /// Update built, then unbinds the render target and records each cascade's primitive count.
        /// </summary>
        [CallOnThread("Render")]
        public void Draw(GraphicsDevice graphicsDevice, bool logging)
        {
            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0 || ShadowMapMaterial == null) return;
            // Presets 3 and 4 select the fast path passed to the blur.
            var highUltraFastPath = Game.Settings.ShadowSettings >= 3;

            // BeginShadowFrame is called once, before any cascade is prepared.
            ShadowMapMaterial.BeginShadowFrame();
            if (logging)
                Console.WriteLine("  DrawShadows {");
            for (var i = 0; i < RenderProcess.ShadowMapCount; ++i)
                DrawCascade(graphicsDevice, logging, i, highUltraFastPath);
            graphicsDevice.SetRenderTarget(null);

            // Each terrain item counts once here, although DrawCascade draws it in two passes.
            for (var i = 0; i < RenderProcess.ShadowMapCount; ++i)
                Game.RenderProcess.ShadowPrimitiveCount[i] =
                    RenderShadowSceneryItems[i].Count + RenderShadowForestItems[i].Count + RenderShadowTerrainItems[i].Count;
            if (logging)
                Console.WriteLine("  }");
        }

        /// <summary>
        /// Draws one cascade, with blur into the shared scratch target and then blurred into the
        /// cascade's map, without blur straight into the map. The one scratch target is reused, so
        /// each blur must finish before the next cascade clears it, which the sequential loop in
        /// Draw ensures.
        /// </summary>
        void DrawCascade(GraphicsDevice graphicsDevice, bool logging, int shadowMapIndex, bool highUltraFastPath)
        {
            if (logging)
                Console.WriteLine("    {0} {{", shadowMapIndex);

            var sceneryCount = RenderShadowSceneryItems[shadowMapIndex].Count;
            var forestCount = RenderShadowForestItems[shadowMapIndex].Count;
            var terrainCount = RenderShadowTerrainItems[shadowMapIndex].Count;

            // Empty result is exactly the cleared white shadow; no shared target mutation or re-read is needed.
            if (Game.Settings.ShadowMapBlur && sceneryCount == 0 && forestCount == 0 && terrainCount == 0)
            {
                // Only colour is cleared here, since cascade maps have no depth buffer when blur
                // is on.
                graphicsDevice.SetRenderTarget(ShadowMap[shadowMapIndex]);
                graphicsDevice.Clear(ClearOptions.Target, Color.White, 1.0f, 0);
                if (logging) Console.WriteLine("      empty cascade -> white clear");
                if (logging) Console.WriteLine("    }");
                return;
            }

            // With blurring on, draw into scratch and blur into the real shadow map. Otherwise draw in place.
            var drawTarget = Game.Settings.ShadowMapBlur ? ShadowMapScratchTarget : ShadowMap[shadowMapIndex];
            // Colour and depth are both cleared, the colour to the same white as the empty case.
            graphicsDevice.SetRenderTarget(drawTarget);
            graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            // PrepareCascade learns whether forest items exist before any pass is drawn.
            ShadowMapMaterial.PrepareCascade(ref ShadowMapLightView[shadowMapIndex], ref ShadowMapLightProj[shadowMapIndex], forestCount > 0);

            if (logging)
                Console.WriteLine("      {0,-5} * SceneryMaterial (normal)", sceneryCount);
            if (sceneryCount > 0)
            {
                // Passes run scenery, forest, terrain, then terrain again in blocker mode, all
                // with this cascade's view and projection.
                ShadowMapMaterial.SetState(graphicsDevice, ShadowMapMaterial.Mode.Normal);
                ShadowMapMaterial.Render(graphicsDevice, RenderShadowSceneryItems[shadowMapIndex], ref ShadowMapLightView[shadowMapIndex], ref ShadowMapLightProj[shadowMapIndex]);
            }

            if (logging)
                Console.WriteLine("      {0,-5} * ForestMaterial (forest)", forestCount);
            if (forestCount > 0)
            {
                ShadowMapMaterial.SetState(graphicsDevice, ShadowMapMaterial.Mode.Forest);
                ShadowMapMaterial.Render(graphicsDevice, RenderShadowForestItems[shadowMapIndex], ref ShadowMapLightView[shadowMapIndex], ref ShadowMapLightProj[shadowMapIndex]);
            }

            if (logging)
                Console.WriteLine("      {0,-5} * TerrainMaterial (normal)", terrainCount);
            if (terrainCount > 0)
            {
                ShadowMapMaterial.SetState(graphicsDevice, ShadowMapMaterial.Mode.Normal);
                // Terrain items draw with the shared patch index buffer, which must be bound
                // first; the blocker pass below relies on it staying bound.
                graphicsDevice.Indices = TerrainPrimitive.SharedPatchIndexBuffer;
                ShadowMapMaterial.Render(graphicsDevice, RenderShadowTerrainItems[shadowMapIndex], ref ShadowMapLightView[shadowMapIndex], ref ShadowMapLightProj[shadowMapIndex]);
            }

            if (logging)
                Console.WriteLine("      {0,-5} * TerrainMaterial (blocker)", terrainCount);
            if (terrainCount > 0)
            {
                // The same terrain items are drawn a second time in blocker mode.
                ShadowMapMaterial.SetState(graphicsDevice, ShadowMapMaterial.Mode.Blocker);
                ShadowMapMaterial.Render(graphicsDevice, RenderShadowTerrainItems[shadowMapIndex], ref ShadowMapLightView[shadowMapIndex], ref ShadowMapLightProj[shadowMapIndex]);
            }

            // State is reset before the blur or the render target change.
            ShadowMapMaterial.ResetState(graphicsDevice);

            if (Game.Settings.ShadowMapBlur)
                ShadowMapMaterial.ApplyBlur(graphicsDevice, ShadowMap[shadowMapIndex], ShadowMapScratchTarget, highUltraFastPath);
            else
                graphicsDevice.SetRenderTarget(null);

            if (logging) Console.WriteLine("    }");
        }

        /// <summary>
        /// Returns the first (highest quality) shadow map and its projection while the sun is above the horizon.
        /// </summary>
        [CallOnThread("Render")]
        public bool TryGetCabShadow(out Texture2D texture, out Matrix projection)
        {
            texture = null;
            projection = Matrix.Identity;
            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0)
                return false;
            if (ShadowMap == null || ShadowMap.Length == 0 || ShadowMap[0] == null)
                return false;
            if (ShadowMapLightViewProjShadowProj == null || ShadowMapLightViewProjShadowProj.Length == 0)
                return false;
            if (SteppedSolarDirection.Y <= 0)
                return false; // sun is below the horizon

            // Cascade 0 is the slice nearest the camera.
            texture = ShadowMap[0];
            projection = ShadowMapLightViewProjShadowProj[0];
            return true;
        }

        /// <summary>
        /// Passes the texture-space matrices, the shared maps, the per-cascade limits,
        /// ReferenceBlendRangeMeters and a constant 8 to the scenery shader; it needs Update to
        /// have filled the matrices.
        /// </summary>
        [CallOnThread("Render")]
        public void ApplyToSceneryShader()
        {
            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0 || SceneryShader == null) return;
            SceneryShader.SetShadowMap(ShadowMapLightViewProjShadowProj, ShadowMap,
                RenderProcess.ShadowMapLimit, ReferenceBlendRangeMeters, 8f);
        }

        /// <summary>
        /// Removes the shadow maps from the scenery shader, under the same enable and shader checks
        /// as ApplyToSceneryShader.
        /// </summary>
        [CallOnThread("Render")]
        public void ClearSceneryShader()
        {
            if (!Game.Settings.DynamicShadows || RenderProcess.ShadowMapCount <= 0 || SceneryShader == null) return;
            SceneryShader.ClearShadowMap();
        }
    }
}
