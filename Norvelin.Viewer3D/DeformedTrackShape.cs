using Microsoft.Xna.Framework;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    // A track shape that draws precomputed deformed geometry.
    internal sealed class DeformedTrackShape : StaticShape
    {
        /// <summary>
        /// Set on the first Unload so the geometry allocations reach the render process only once,
        /// however often Unload is called.
        /// </summary>
        private bool slicesRetired;

        internal DeformedTrackShape(Viewer viewer, WorldPosition position, SharedShape geometry)
            : base(viewer, position, ShapeFlags.AutoZBias, geometry)
        {
        }

        // Never cull any LOD level: every level of the shape stays marked.
        [CallOnThread("Loader")]
        internal override void Mark()
        {
            foreach (SharedShape.LodControl lodControl in SharedShape.LodControls)
                lodControl.Mark();
        }

        // Hand the unique vertex memory to the render process for deferred retirement, once only.
        [CallOnThread("Loader")]
        public override void Unload()
        {
            if (slicesRetired)
                return;
            slicesRetired = true;
            // Retirement goes to the render process instead of happening here on the loader
            // thread.
            Viewer.RenderProcess.DeferTrackGeometryRetirement(SharedShape.TrackGeometryAllocations);
        }
    }
}
