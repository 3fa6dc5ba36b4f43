using System;
using Microsoft.Xna.Framework;

namespace NORVELIN.Common
{
    /// <summary>
    /// A point in the world: a 2048 m tile and a position in it, in the route files' axes (Z north),
    /// with the tile centre at (0, 0).
    /// </summary>
    public struct WorldLocation
    {
        internal const float TileSize = 2048;
        public static readonly WorldLocation None = new WorldLocation();

        public int TileX;
        public int TileZ;
        public Vector3 Location;

        public WorldLocation(int tileX, int tileZ, float x, float y, float z)
        {
            TileX = tileX;
            TileZ = tileZ;
            Location = new Vector3(x, y, z);
        }

        /// <summary>Moves to the tile the position lies in, so X and Z are within ±1024 m.</summary>
        public void Normalize()
        {
            int dx = (int)Math.Round(Location.X / TileSize), dz = (int)Math.Round(Location.Z / TileSize);
            NormalizeTo(TileX + dx, TileZ + dz);
        }

        /// <summary>Gives the same point relative to the given tile.</summary>
        public void NormalizeTo(int tileX, int tileZ)
        {
            Location.X += (TileX - tileX) * TileSize;
            Location.Z += (TileZ - tileZ) * TileSize;
            TileX = tileX;
            TileZ = tileZ;
        }

        /// <summary>The horizontal offset from <paramref name="from"/> to <paramref name="to"/> (X, Z).</summary>
        public static Vector2 GetDistance2D(WorldLocation from, WorldLocation to)
        {
            return new Vector2((to.TileX - from.TileX) * TileSize + to.Location.X - from.Location.X,
                (to.TileZ - from.TileZ) * TileSize + to.Location.Z - from.Location.Z);
        }

        public static float GetDistanceSquared2D(ref WorldLocation a, ref WorldLocation b)
        {
            return GetDistance2D(a, b).LengthSquared();
        }

        public static float GetDistanceSquared(WorldLocation a, WorldLocation b)
        {
            float dy = b.Location.Y - a.Location.Y;
            return GetDistance2D(a, b).LengthSquared() + dy * dy;
        }

        public static bool operator ==(WorldLocation a, WorldLocation b)
        {
            return a.TileX == b.TileX && a.TileZ == b.TileZ && a.Location == b.Location;
        }

        public static bool operator !=(WorldLocation a, WorldLocation b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// A placed object: its tile and its XNA matrix (Z negated against the files') relative to the
    /// tile centre.
    /// </summary>
    public class WorldPosition
    {
        public int TileX;
        public int TileZ;
        public Matrix XNAMatrix = Matrix.Identity;

        public WorldPosition()
        {
        }

        public WorldPosition(WorldPosition copy)
        {
            TileX = copy.TileX;
            TileZ = copy.TileZ;
            XNAMatrix = copy.XNAMatrix;
        }

        /// <summary>The translation in the files' axes, as the camera's location is given.</summary>
        public Vector3 Location
        {
            get { return new Vector3(XNAMatrix.M41, XNAMatrix.M42, -XNAMatrix.M43); }
        }

        /// <summary>The position in the files' axes.</summary>
        public WorldLocation WorldLocation
        {
            get { return new WorldLocation(TileX, TileZ, XNAMatrix.M41, XNAMatrix.M42, -XNAMatrix.M43); }
        }

        /// <summary>Gives the same placement relative to the given tile.</summary>
        public void NormalizeTo(int tileX, int tileZ)
        {
            XNAMatrix.M41 += (TileX - tileX) * WorldLocation.TileSize;
            XNAMatrix.M43 -= (TileZ - tileZ) * WorldLocation.TileSize;
            TileX = tileX;
            TileZ = tileZ;
        }
    }

    /// <summary>
    /// Geographic coordinates on the route files' world grid: the interrupted Goode homolosine
    /// projection (sphere of 6370997 m), cut into 2048 m tiles numbered from -16384 at its west and
    /// north edges.
    /// </summary>
    public class WorldLatLon
    {
        const double Radius = 6370997;
        const double West = -20015000, North = 8673000;
        // 40°44'11.8": sinusoidal below this latitude, Mollweide above.
        const double Join = 0.710987989993;

        /// <summary>Converts longitude and latitude in degrees to a tile and a position in it.</summary>
        public void ConvertCTW(double lon, double lat, ref int tileX, ref int tileZ, ref float x, ref float z)
        {
            double l = lon * Math.PI / 180, p = lat * Math.PI / 180;
            // Each lobe has its own central meridian.
            double l0 = (p >= 0 ? (lon < -40 ? -100 : 30) : lon < -100 ? -160 : lon < -20 ? -60 : lon < 80 ? 20 : 140) * Math.PI / 180;
            double east, north;
            if (Math.Abs(p) < Join)
            {
                east = (l - l0) * Math.Cos(p);
                north = p;
            }
            else
            {
                // Mollweide: solve 2t + sin 2t = pi sin p, then shift to meet the sinusoidal part.
                double t = p;
                for (int i = 0; i < 30; i++)
                    t -= (2 * t + Math.Sin(2 * t) - Math.PI * Math.Sin(p)) / (2 + 2 * Math.Cos(2 * t));
                east = 2 * Math.Sqrt(2) / Math.PI * (l - l0) * Math.Cos(t);
                north = Math.Sqrt(2) * Math.Sin(t) - 0.0528035274542 * Math.Sign(p);
            }
            double e = Radius * (l0 + east) - West - 16384 * 2048.0 - 1024;
            double n = Radius * north - North + 16384 * 2048.0 - 1024;
            tileX = (int)Math.Round(e / 2048);
            tileZ = (int)Math.Round(n / 2048);
            x = (float)(e - tileX * 2048.0);
            z = (float)(n - tileZ * 2048.0);
        }
    }

    /// <summary>Terrain tiles: a small one covers one world tile, a large one 16 × 16.</summary>
    public static class TileName
    {
        /// <summary>Depth in the tile quadtree.</summary>
        public enum Zoom { Large = 11, Small = 15 }

        /// <summary>Moves a tile to the corner of the terrain tile of this zoom that holds it.</summary>
        public static void Snap(ref int tileX, ref int tileZ, Zoom zoom)
        {
            int mask = -(1 << (15 - (int)zoom));
            tileX &= mask;
            tileZ &= mask;
        }
    }
}
