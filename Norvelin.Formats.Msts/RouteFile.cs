/*
 * Reads a .trk route file. RouteFile opens the reader and hands the tr_routefile block to
 * Tr_RouteFile, which picks out the route's id, name, base file name and gauge flag.
 */
using Norvelin.Parsers.Msts;

namespace Norvelin.Formats.Msts
{
    /// <summary>The route file (.trk).</summary>
    public class RouteFile
    {
        public Tr_RouteFile Tr_RouteFile;

        public RouteFile(string fileName)
        {
            using (var stf = new STFReader(fileName, false))
                stf.ParseFile(new[] { new STFReader.TokenProcessor("tr_routefile", () => Tr_RouteFile = new Tr_RouteFile(stf)) });
            // A file with no tr_routefile block is refused here, so callers never get a RouteFile
            // whose Tr_RouteFile is null.
            if (Tr_RouteFile == null) throw new System.IO.InvalidDataException(fileName + ": no Tr_RouteFile block");
        }
    }

    public class Tr_RouteFile
    {
        public string RouteID;
        public string Name;
        /// <summary>Base name of the route's .tdb and .rdb.</summary>
        public string FileName;
        public bool ChangeTrackGauge;

        public Tr_RouteFile(STFReader stf)
        {
            // A field whose token is absent keeps its default: null for the strings, false for
            // ChangeTrackGauge.
            stf.ParseBlock(new[] {
                new STFReader.TokenProcessor("routeid", () => RouteID = stf.ReadStringBlock(null)),
                new STFReader.TokenProcessor("name", () => Name = stf.ReadStringBlock(null)),
                new STFReader.TokenProcessor("filename", () => FileName = stf.ReadStringBlock(null)),
                new STFReader.TokenProcessor("changetrackgauge", () => ChangeTrackGauge = stf.ReadBoolBlock(true)),
            });
        }
    }
}
