/*
 * Loads tsection.dat into two dictionaries: track sections keyed by section index, and track
 * shapes keyed by shape index, with each shape holding the runs of sections that form its paths.
 * The constructor reads the main file's TrackSections and TrackShapes blocks.
 * AddRouteTSectionDatFile then reads a route's own file, written in a different layout, into the
 * same dictionaries. Both readers store entries with the indexer, and the route file is
 * necessarily read after the constructor, so a route entry replaces a main entry that has the same
 * index. Callers look up sections through TrackSections.Get, which returns null for a missing
 * index and logs a limited number of warnings.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Norvelin.Parsers.Msts;

namespace Norvelin.Formats.Msts
{
    /// <summary>tsection.dat: the track sections and the track shapes built from them.</summary>
    public class TrackSectionsFile
    {
        /// <summary>
        /// Both readers fill these in place, so callers see the main and route entries together.
        /// </summary>
        public TrackSections TrackSections = new TrackSections();
        public TrackShapes TrackShapes = new TrackShapes();

        public TrackSectionsFile(string fileName)
        {
            using (var stf = new STFReader(fileName, false))
                stf.ParseFile(new[] {
                    new STFReader.TokenProcessor("tracksections", () =>
                    {
                        stf.MustMatch("(");
                        // The declared count is read and dropped. Entries are keyed by index, so
                        // the count sizes nothing.
                        stf.ReadUInt(null);
                        stf.ParseRestOfBlock(new[] { new STFReader.TokenProcessor("tracksection", () =>
                        {
                            var section = new TrackSection();
                            stf.MustMatch("(");
                            // A section's block may hold a SectionSize, a SectionCurve, both, or
                            // neither. Whichever is absent stays null.
                            section.SectionIndex = stf.ReadUInt(null);
                            stf.ParseRestOfBlock(new[] {
                                new STFReader.TokenProcessor("sectionsize", () =>
                                {
                                    stf.MustMatch("(");
                                    section.SectionSize = new SectionSize { Width = stf.ReadFloat(STFReader.UNITS.Distance, null), Length = stf.ReadFloat(STFReader.UNITS.Distance, null) };
                                    stf.SkipRestOfBlock();
                                }),
                                new STFReader.TokenProcessor("sectioncurve", () =>
                                {
                                    stf.MustMatch("(");
                                    section.SectionCurve = new SectionCurve { Radius = stf.ReadFloat(STFReader.UNITS.Distance, null), Angle = stf.ReadFloat(STFReader.UNITS.None, null) };
                                    stf.SkipRestOfBlock();
                                }),
                            });
                            // The section is stored only after its whole block is read. A repeated
                            // index replaces the earlier section.
                            TrackSections[section.SectionIndex] = section;
                        }) });
                    }),
                    new STFReader.TokenProcessor("trackshapes", () =>
                    {
                        stf.MustMatch("(");
                        stf.ReadUInt(null);
                        stf.ParseRestOfBlock(new[] { new STFReader.TokenProcessor("trackshape", () =>
                        {
                            var shape = new TrackShape();
                            // Paths are gathered in a list because the file does not say in
                            // advance how many SectionIdx entries a shape has. The list becomes
                            // the array once the shape's block ends.
                            var paths = new List<SectionIdx>();
                            stf.MustMatch("(");
                            shape.ShapeIndex = stf.ReadUInt(null);
                            stf.ParseRestOfBlock(new[] {
                                new STFReader.TokenProcessor("mainroute", () => shape.MainRoute = stf.ReadUIntBlock(null)),
                                new STFReader.TokenProcessor("tunnelshape", () => shape.TunnelShape = stf.ReadBoolBlock(true)),
                                new STFReader.TokenProcessor("sectionidx", () =>
                                {
                                    stf.MustMatch("(");
                                    // The first number sizes the path. For example, a count of 2,
                                    // then four numbers, then 101 102 gives a path made of
                                    // sections 101 and 102.
                                    var path = new SectionIdx { TrackSections = new uint[stf.ReadUInt(null)] };
                                    // The path's offset and angle in the shape are not kept.
                                    for (var i = 0; i < 4; i++)
                                        stf.ReadDouble(null);
                                    for (var i = 0; i < path.TrackSections.Length; i++)
                                        path.TrackSections[i] = stf.ReadUInt(null);
                                    stf.SkipRestOfBlock();
                                    paths.Add(path);
                                }),
                            });
                            shape.SectionIdxs = paths.ToArray();
                            // A repeated shape index replaces the earlier shape.
                            TrackShapes[shape.ShapeIndex] = shape;
                        }) });
                    }),
                });
        }

        /// <summary>
        /// Adds a route's own tsection.dat: sections "TrackSection ( SectionCurve ( curved ) index a b )",
        /// a b being width and length of a straight or radius and angle of a curve, and one-path shapes
        /// "SectionIdx ( n TrackPath ( shape count sections… ) … )".
        /// </summary>
        public void AddRouteTSectionDatFile(string fileName)
        {
            using (var stf = new STFReader(fileName, false))
                stf.ParseFile(new[] {
                    new STFReader.TokenProcessor("tracksections", () =>
                    {
                        stf.MustMatch("(");
                        stf.ReadUInt(null);
                        stf.ParseRestOfBlock(new[] { new STFReader.TokenProcessor("tracksection", () =>
                        {
                            stf.MustMatch("(");
                            // Each route section starts with "SectionCurve ( n )" ahead of its
                            // index, and any nonzero n marks the section as curved.
                            stf.MustMatch("SectionCurve");
                            var curved = stf.ReadIntBlock(null) != 0;
                            var section = new TrackSection { SectionIndex = stf.ReadUInt(null) };
                            // The value a is read with distance units and b without. A curve takes
                            // radius a and angle b, while a straight takes width a and length b.
                            // For example, "SectionCurve ( 1 ) 40000 500 -5" gives section 40000 a
                            // radius of 500 and an angle of -5.
                            float a = stf.ReadFloat(STFReader.UNITS.Distance, null), b = stf.ReadFloat(STFReader.UNITS.None, null);
                            if (curved)
                            {
                                // A curved route section still gets a SectionSize, with zero width
                                // and length, so SectionSize is never null for sections read here.
                                section.SectionSize = new SectionSize();
                                section.SectionCurve = new SectionCurve { Radius = a, Angle = b };
                            }
                            else
                                section.SectionSize = new SectionSize { Width = a, Length = b };
                            stf.SkipRestOfBlock();
                            TrackSections[section.SectionIndex] = section;
                        }) });
                    }),
                    new STFReader.TokenProcessor("sectionidx", () =>
                    {
                        stf.MustMatch("(");
                        // The count is read and dropped, as in the main file.
                        stf.ReadUInt(null);
                        stf.ParseRestOfBlock(new[] { new STFReader.TokenProcessor("trackpath", () =>
                        {
                            stf.MustMatch("(");
                            // Each TrackPath becomes a whole shape with a single path. Nothing
                            // here sets MainRoute or TunnelShape, so they stay int.MaxValue and
                            // false.
                            var shape = new TrackShape { ShapeIndex = stf.ReadUInt(null) };
                            var path = new SectionIdx { TrackSections = new uint[stf.ReadUInt(null)] };
                            for (var i = 0; i < path.TrackSections.Length; i++)
                                path.TrackSections[i] = stf.ReadUInt(null);
                            stf.SkipRestOfBlock();
                            shape.SectionIdxs = new[] { path };
                            // A route shape replaces any main shape that has the same index.
                            TrackShapes[shape.ShapeIndex] = shape;
                        }) });
                    }),
                });
        }
    }

    public class TrackSections : Dictionary<uint, TrackSection>
    {
        /// <summary>How many missing sections were reported; reports stop after 10.</summary>
        public static int MissingTrackSectionWarnings;

        /// <summary>The section, or null (reported) when the file has none of that index.</summary>
        public TrackSection Get(uint targetSectionIndex)
        {
            TrackSection section;
            if (TryGetValue(targetSectionIndex, out section))
                return section;
            // The counter is static, so it counts misses across every TrackSections instance. The
            // test uses the value before the increment, so misses 1 to 10 are reported and later
            // ones are only counted.
            if (MissingTrackSectionWarnings++ < 10)
                Trace.TraceWarning("Track section {0} is missing from tsection.dat", targetSectionIndex);
            return null;
        }
    }

    public class TrackSection
    {
        public uint SectionIndex;
        public SectionSize SectionSize;
        /// <summary>Null for a straight section.</summary>
        public SectionCurve SectionCurve;
    }

    public class SectionSize
    {
        public float Width, Length;
    }

    public class SectionCurve
    {
        /// <summary>Angle in degrees, negative to the left.</summary>
        public float Radius, Angle;
    }

    public class TrackShapes : Dictionary<uint, TrackShape> { }

    public class TrackShape
    {
        public uint ShapeIndex;
        /// <summary>The path a train takes through the shape by default; int.MaxValue when the file names none.</summary>
        public uint MainRoute = int.MaxValue;
        public bool TunnelShape;
        /// <summary>The shape's paths, each a run of sections.</summary>
        public SectionIdx[] SectionIdxs = new SectionIdx[0];
    }

    public class SectionIdx
    {
        public uint[] TrackSections;
    }
}
