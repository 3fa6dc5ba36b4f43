namespace Norvelin.Viewer3D
{
    // A track shape whose profile carries superelevation.
    public class SuperElevatedTrackShape : StaticShape
    {
        /// <summary>
        /// Drawn with automatic Z bias, in the same way as the deformed track shape.
        /// </summary>
        public SuperElevatedTrackShape(Viewer viewer, NORVELIN.Common.WorldPosition position, SharedShape deformedShape)
            : base(viewer, position, ShapeFlags.AutoZBias, deformedShape)
        {
        }
    }
}
