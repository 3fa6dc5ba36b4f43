/*
 * Wraps the effect loaded under the name "Bloom" for use on the render thread. The constructor
 * looks up its parameter handles once. Write-only properties then push textures, resolution and
 * tuning values straight into the effect, so whatever was set last stays in effect until it is
 * overwritten. InverseResolution is the only value that can also be read back.
 */
using NORVELIN.Common;
using NORVELIN.Settings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Norvelin.Viewer3D
{
    /// Shader-based implementation of bloom.
    [CallOnThread("Render")]
    public class BloomShader : Shader
        {

            private readonly EffectParameter bloomTexture;
            private readonly EffectParameter screenTexture;
            private readonly EffectParameter inverseResolution;
            private readonly EffectParameter threshold;
            private readonly EffectParameter radius;
            private readonly EffectParameter strength;
            private readonly EffectParameter streakLength;
            private readonly EffectParameter exposure;

            public BloomShader(GraphicsDevice graphicsDevice)
                : base(graphicsDevice, "Bloom")
            {
                // Each handle is fetched by name once here and reused by the setters. The strings
                // must match the parameter names declared in the effect.
                bloomTexture = Parameters["BloomTexture"];
                screenTexture = Parameters["ScreenTexture"];
                inverseResolution = Parameters["InverseResolution"];
                threshold = Parameters["Threshold"];
                radius = Parameters["Radius"];
                strength = Parameters["Strength"];
                streakLength = Parameters["StreakLength"];
                exposure = Parameters["Exposure"];
            }

            public Texture2D BloomTexture
            {
                set { bloomTexture.SetValue(value); }
            }
            public Texture2D ScreenTexture
            {
                set { screenTexture.SetValue(value); }
            }
            public Vector2 InverseResolution
            {
                // This one expression stores the value in the backing field and sends it to the
                // effect. The getter therefore returns the last value sent.
                set { inverseResolution.SetValue(InverseResolutionField = value); }
                get { return InverseResolutionField; }
            }
            private Vector2 InverseResolutionField;

            public float Radius
            {
                set { radius.SetValue(value); }
            }
            public float Strength
            {
                set { strength.SetValue(value); }
            }
            public float StreakLength
            {
                set { streakLength.SetValue(value); }
            }
            public float Exposure
            {
                set { exposure.SetValue(value); }
            }
            /// <summary>
            /// Only the exposure is refreshed each frame. Radius, strength, streak length and
            /// textures keep their previously set values until a caller sets them again.
            /// </summary>
            public void SetPerFrame(float exposure)
            {
                Exposure = exposure;
            }
        }
    }
