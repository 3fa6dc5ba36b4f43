using Microsoft.Xna.Framework;

namespace Norvelin.Viewer3D.FENLELIX
{
    /// <summary>The precipitation shader's parameters for one station roof.</summary>
    internal sealed class StationCoverShaderData
    {
        /// <summary>Tile X, tile Z, active flag and a fourth value.</summary>
        public Vector4 TileAndActive;
        public Vector4 WorldAabbXZ;
        public Vector4 LocalBoundsXZ;
        /// <summary>The columns of the world-to-roof-local matrix.</summary>
        public Vector4 WorldToLocalX;
        public Vector4 WorldToLocalY;
        public Vector4 WorldToLocalZ;
        /// <summary>The roof grid, four cells a vector (72 vectors).</summary>
        public Vector4[] RoofMap;
    }
}
