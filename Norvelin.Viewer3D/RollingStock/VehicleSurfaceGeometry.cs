namespace Norvelin.Viewer3D.RollingStock
{
    /// <summary>
    /// A car shape's roof and body extent in car-local metres, as VehicleSurfaceGeometryCache measures it.
    /// Gangway starts are fractions of the body half-length from mid-body; 0 means none at that end.
    /// </summary>
    internal struct VehicleSurfaceGeometry
    {
        public float RoofY;
        public float RoofMinY;
        public float RoofMaxY;
        public float RoofCenterX;
        public float RoofHalfWidth;
        public float RoofMinZ;
        public float RoofMaxZ;
        public float BodyMinZ;
        public float BodyMaxZ;
        public float GangwayRearStart01;
        public float GangwayFrontStart01;
    }
}
