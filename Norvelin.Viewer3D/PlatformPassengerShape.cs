/*
 * A static scenery shape that is drawn only while Visible is set. Unless
 * ControlledByPassengerSystem is cleared, it also needs the scenery's platform passenger
 * controller to agree for its PlatformReference and VisibilityIndex.
 */
using Microsoft.Xna.Framework;
using Norvelin.Viewer3D.FENLELIX;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    public class PlatformPassengerShape : StaticShape
    {
        public PlatformPassengerShape(Viewer viewer, string path, WorldPosition position) : this(viewer, path, position, ShapeFlags.None)
        {
        }

        public bool Visible { get; set; }

        internal int PlatformReference { get; set; } = -1;

        internal int VisibilityIndex { get; set; }

        /// <summary>
        /// Starts true, so the controller's check applies unless a caller clears it.
        /// </summary>
        internal bool ControlledByPassengerSystem { get; set; } = true;

        internal bool IsAuthorPlacedPassenger { get; set; }

        internal string SourceShapeName { get; set; }

        internal PlatformPassengerShape(Viewer viewer, string path, WorldPosition position, ShapeFlags flags)
            : base(viewer, path, position, flags)
        {
        }

        /// <summary>
        /// Hidden shapes return before any other check, so the controller is consulted only for
        /// visible ones.
        /// </summary>
        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            if (!Visible)
                return;

            if (!ControlledByPassengerSystem)
            {
                base.PrepareFrame(frame, elapsedTime);
                return;
            }

            // With no world, scenery or controller, a visible shape is drawn anyway, so a missing
            // controller never hides it.
            var controller = Viewer.World != null && Viewer.World.Scenery != null ? Viewer.World.Scenery.PlatformPassengers : null;
            if (controller == null || controller.ShouldRender(PlatformReference, VisibilityIndex))
                base.PrepareFrame(frame, elapsedTime);
        }
    }
}
