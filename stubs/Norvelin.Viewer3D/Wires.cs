// Stands in for the viewer's overhead wire: a contact-wire span over each track section, at the
// simulator's wire height, queued for the tiles in view unless WireNoVoltage finds it dead.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    public class WireDrawer
    {
        readonly Viewer Viewer;
        readonly Material Material;
        public readonly List<WirePrimitive> Spans = new List<WirePrimitive>();

        public WireDrawer(Viewer viewer)
        {
            Viewer = viewer;
            Material = viewer.MaterialManager.Load("Scenery");
            var nodes = viewer.Simulator.TDB.TrackDB.TrackNodes;
            foreach (var node in nodes.Where(n => n != null && n.TrVectorNode != null && n.TrVectorNode.TrVectorSections.Length > 0))
            {
                var traveller = new Traveller(viewer.Simulator.TSectionDat, nodes, node);
                do
                {
                    var section = node.TrVectorNode.TrVectorSections[traveller.TrackVectorSectionIndex];
                    var a = traveller.WorldLocation;
                    traveller.MoveInSection(float.MaxValue);
                    Spans.Add(new WirePrimitive { Section = section, A = a, B = traveller.WorldLocation });
                }
                while (traveller.NextVectorSection());
            }
        }

        /// <summary>Queues the live spans of the world objects of the loaded tiles.</summary>
        public void PrepareFrame(RenderFrame frame, List<WorldFile> worldFiles)
        {
            var camera = Viewer.Camera;
            foreach (var span in Spans.Where(s => worldFiles.Any(w => w.TileX == s.Section.WFNameX && w.TileZ == s.Section.WFNameZ)))
                if (!WireNoVoltage.IsDead(Viewer, span.Section.WFNameX, span.Section.WFNameZ, span.Section.WorldFileUiD, span.A, span.B))
                {
                    var matrix = Matrix.CreateTranslation(span.A.Location.X + (span.A.TileX - camera.TileX) * 2048f, span.A.Location.Y + Viewer.Simulator.WireHeigth,
                        -span.A.Location.Z - (span.A.TileZ - camera.TileZ) * 2048f);
                    frame.AddPrimitive(Material, span, RenderPrimitiveGroup.World, ref matrix);
                }
        }
    }

    /// <summary>The wire over one track section, from its start A to its end B.</summary>
    public class WirePrimitive : RenderPrimitive
    {
        public TrVectorSection Section;
        public WorldLocation A, B;
    }
}
