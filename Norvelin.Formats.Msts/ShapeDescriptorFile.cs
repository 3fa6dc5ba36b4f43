/*
 * Reads a .sd shape descriptor for its bounding box only. ShapeDescriptorFile hands the shape
 * block to SDShape, which skips the shape name and builds an ESD_Bounding_Box from two
 * TWorldPositions, minimum corner first.
 */
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>A shape descriptor (.sd): shape ( name.s … ESD_Bounding_Box ( minX minY minZ maxX maxY maxZ ) ).</summary>
    public class ShapeDescriptorFile
    {
        public SDShape shape;

        public ShapeDescriptorFile(string filename)
        {
            using (var stf = new STFReader(filename, false))
                stf.ParseFile(new[] { new Token("shape", () => shape = new SDShape(stf)) });
        }
    }

    public class SDShape
    {
        /// <summary>Null where the descriptor gives no box.</summary>
        public ESD_Bounding_Box ESD_Bounding_Box;

        public SDShape(STFReader stf)
        {
            stf.MustMatch("(");
            // Reads past the shape's file name without keeping it; only the box is stored.
            stf.ReadString();
            stf.ParseRestOfBlock(new[] { new Token("esd_bounding_box", () => ESD_Bounding_Box = new ESD_Bounding_Box(stf)) });
        }
    }

    public class ESD_Bounding_Box
    {
        public TWorldPosition Min, Max;

        public ESD_Bounding_Box(STFReader stf)
        {
            stf.MustMatch("(");
            // The six floats come in order: the first three are the minimum corner and the next
            // three the maximum.
            Min = new TWorldPosition(stf);
            Max = new TWorldPosition(stf);
            stf.SkipRestOfBlock();
        }
    }

    public class TWorldPosition
    {
        public float X, Y, Z;

        /// <summary>
        /// Reads three bare floats with no brackets, so the caller must already be inside the
        /// block.
        /// </summary>
        public TWorldPosition(STFReader stf)
        {
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Y = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
        }
    }
}
