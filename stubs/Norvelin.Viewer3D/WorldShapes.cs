// Stands in for the viewer's world loading of shapes not placed by the world file: the deformed
// pieces of super-elevated track, and the shapes that show a conditional voltage marker's state.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    static class WorldShapes
    {
        /// <summary>
        /// The track pieces of the tile with a curved section are super-elevated; the stand-in computes no deformed
        /// geometry, so each draws an empty shape.
        /// </summary>
        internal static IEnumerable<StaticShape> DeformedTrack(Viewer viewer, int tileX, int tileZ)
        {
            var sections = viewer.Simulator.TSectionDat.TrackSections;
            return viewer.Simulator.TDB.TrackDB.TrackNodes.Where(n => n != null && n.TrVectorNode != null).SelectMany(n => n.TrVectorNode.TrVectorSections)
                .Where(s => s.WFNameX == tileX && s.WFNameZ == tileZ).GroupBy(s => s.WorldFileUiD)
                .Where(piece => piece.Any(s => sections.Get(s.SectionIndex)?.SectionCurve != null))
                .Select(piece =>
                {
                    var s = piece.First();
                    var matrix = Matrix.CreateRotationY(s.AY);
                    matrix.Translation = new Vector3(s.X, s.Y, -s.Z);
                    return new DeformedTrackShape(viewer, new WorldPosition { TileX = s.TileX, TileZ = s.TileZ, XNAMatrix = matrix }, new SharedShape(viewer, ""));
                }).ToList();
        }

        /// <summary>The shapes named by the voltage markers' conditional shapes in the tile, each at its place.</summary>
        internal static IEnumerable<StaticShape> ConditionalPantos(Viewer viewer, string shapesPath, int tileX, int tileZ)
        {
            return viewer.Simulator.voltageChangeMarkers.SelectMany(marker => marker.CondShapes.Where(c => c.Location.TileX == tileX && c.Location.TileZ == tileZ)
                .Select(c => new ConditionalPantoShape(viewer, Path.Combine(shapesPath, c.Name), new WorldPosition { TileX = tileX, TileZ = tileZ,
                    XNAMatrix = Matrix.CreateTranslation(c.Location.Location.X, c.Location.Location.Y, -c.Location.Location.Z) }, ShapeFlags.None, marker))).ToList();
        }
    }
}
