/*
 * Poses a shape from a voltage-change marker's CondLit flag. Each frame it compares the flag with
 * the last state seen. Only when the flag changes does it animate every matrix to frame 30 (lit)
 * or 90 (unlit). It then always passes the posed matrices to the shared shape for drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    public class ConditionalPantoShape : PoseableShape
    {
        private const float LitFrame = 30f;
        private const float UnlitFrame = 90f;
        private readonly VoltageChangeMarker marker;
        /// <summary>
        /// Starting at -1 makes the first frame differ from both 0 and 1, so the initial pose is
        /// always applied.
        /// </summary>
        private int lastState = -1;

        public ConditionalPantoShape(Viewer viewer, string path, WorldPosition position, ShapeFlags flags, VoltageChangeMarker conditionalMarker)
            : base(viewer, path, position, flags)
        {
            marker = conditionalMarker;
        }

        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            int state = marker.CondLit ? 1 : 0;
            if (state != lastState)
            {
                lastState = state;
                var animations = SharedShape.Animations;
                // Without animations or frames, posing is skipped, yet lastState is still updated,
                // so no retry happens until the flag flips.
                if (animations != null && animations.Count > 0 && animations[0].FrameCount > 0)
                {
                    float target = state == 1 ? LitFrame : UnlitFrame;
                    for (int i = 0; i < SharedShape.Matrices.Length; i++)
                        AnimateMatrix(i, target);
                }
            }

            SharedShape.PrepareFrame(frame, Location, XNAMatrices, Flags, RenderItemData);
        }
    }
}
