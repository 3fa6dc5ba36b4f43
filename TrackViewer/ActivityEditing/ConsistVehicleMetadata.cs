/*
 * Reads vehicle definition files with STFReader and keeps a small binary catalogue of them.
 * ReadDetail gathers dimensions, performance, brake and coupling values for one vehicle. Read
 * gathers the name, length, mass and type code, and can also resolve the main shape and freight
 * shapes into a Vehicle that ToPictureModel turns into a picture model. LoadIndex loads the saved
 * catalogue, and its result is passed as the old dictionary to CompleteIndex. CompleteIndex
 * rescans only files whose timestamp, size or record format changed, streams results in batches,
 * and saves through SaveIndex to a per-install file under the user's application data.
 */
using Norvelin.Formats.Msts;
using Norvelin.Parsers.Msts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Catalogue-scale wagon and engine metadata. This reader keeps only what search and preview need.
    /// </summary>
    static class ConsistVehicleMetadata
    {
        /// <summary>
        /// Written first in every saved index. LoadIndex also accepts versions 4 and 3 and fills in
        /// the fields those versions lack.
        /// </summary>
        const int IndexVersion = 5;
        /// <summary>
        /// Number of records CompleteIndex collects before it hands a batch to its onBatch
        /// callback.
        /// </summary>
        const int BatchSize = 256;

        /// <summary>
        /// Result of Read. Length and mass carry HasLength and HasMass flags, so a zero value from
        /// a missing or zero block can be told apart from a real measurement.
        /// </summary>
        internal sealed class Vehicle
        {
            internal string VehicleFile;
            internal string RootFolder;
            internal string MainShape;
            internal string Name;
            internal float LengthM;
            internal float MassT;
            internal bool HasLength;
            internal bool HasMass;

            // 0 unknown, 1 coach, 2 goods, 3 tender, 4 electric,
            // 5 diesel, 6 steam. The bounded code avoids retaining every class string.
            internal int TypeId;
            /// <summary>
            /// Extra shapes that AddPart has checked exist on disk. ToPictureModel copies them into
            /// the picture model.
            /// </summary>
            internal readonly List<EvolutionVehiclePictures.AdditionalShape> Additional =
                new List<EvolutionVehiclePictures.AdditionalShape>();

            /// <summary>
            /// Returns null when no main shape was resolved or its file is gone, so callers must
            /// handle a vehicle with no picture.
            /// </summary>
            internal EvolutionVehiclePictures.VehicleModel ToPictureModel()
            {
                if (string.IsNullOrWhiteSpace(MainShape) || !File.Exists(MainShape)) return null;
                var model = new EvolutionVehiclePictures.VehicleModel
                {
                    VehicleFile = VehicleFile,
                    MainShape = MainShape
                };
                // The additional shapes are copied into the model's own list, so later changes to
                // this list do not reach a model already built.
                model.Additional.AddRange(Additional);
                return model;
            }
        }

        /// <summary>
        /// Result of ReadDetail. Each value keeps 0 or null when its block is missing, because
        /// every read passes 0f or null as the default.
        /// </summary>
        internal sealed class Detail
        {
            internal float WidthM;
            internal float HeightM;
            internal float LengthM;
            internal float MassT;
            internal float MaxSpeedMpS;
            internal float MaxPowerW;
            internal float MaxForceN;
            internal string BrakeSystem;
            internal string MainShape;
            /// <summary>
            /// Coupling types are compared case-insensitively, so "Chain" and "chain" are stored
            /// once.
            /// </summary>
            internal readonly HashSet<string> Couplings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null for a missing file. Otherwise it scans every token and reads a block only
        /// when both its keyword and its full nesting path match.
        /// </summary>
        internal static Detail ReadDetail(string vehicleFile)
        {
            if (!File.Exists(vehicleFile)) return null;
            var detail = new Detail();
            using (var stf = new STFReader(vehicleFile, true))
            {
                while (!stf.Eof)
                {
                    string token = stf.ReadItem();
                    // The keyword test runs before the path is checked. The keyword "type" covers
                    // the coupling type nested in wagon(coupling(type.
                    bool wanted = token.Equals("size", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("mass", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("maxvelocity", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("maxpower", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("maxforce", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("brakesystemtype", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("type", StringComparison.OrdinalIgnoreCase)
                        || token.Equals("wagonshape", StringComparison.OrdinalIgnoreCase);
                    if (!wanted) continue;
                    // The path includes the parent blocks, so a size or mass block nested anywhere
                    // other than directly under wagon( is ignored.
                    string tree = stf.Tree;
                    if (string.Equals(tree, "wagon(size", StringComparison.OrdinalIgnoreCase))
                    {
                        // Size holds width, height and length in that order. Any further values
                        // are skipped so the scan resumes after the block.
                        stf.MustMatch("(");
                        detail.WidthM = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        detail.HeightM = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        detail.LengthM = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        stf.SkipRestOfBlock();
                    }
                    else if (string.Equals(tree, "wagon(mass", StringComparison.OrdinalIgnoreCase))
                        detail.MassT = stf.ReadFloatBlock(STFReader.UNITS.Mass, 0f) / 1000f;
                    else if (string.Equals(tree, "engine(maxvelocity", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(tree, "wagon(maxvelocity", StringComparison.OrdinalIgnoreCase))
                        detail.MaxSpeedMpS = stf.ReadFloatBlock(STFReader.UNITS.Speed, 0f);
                    else if (string.Equals(tree, "engine(maxpower", StringComparison.OrdinalIgnoreCase))
                        detail.MaxPowerW = stf.ReadFloatBlock(STFReader.UNITS.Power, 0f);
                    else if (string.Equals(tree, "engine(maxforce", StringComparison.OrdinalIgnoreCase))
                        detail.MaxForceN = stf.ReadFloatBlock(STFReader.UNITS.Force, 0f);
                    else if (string.Equals(tree, "wagon(brakesystemtype", StringComparison.OrdinalIgnoreCase))
                        detail.BrakeSystem = stf.ReadStringBlock(null);
                    else if (string.Equals(tree, "wagon(coupling(type", StringComparison.OrdinalIgnoreCase))
                    {
                        // Blank coupling types are dropped, and a vehicle with two couplings of
                        // the same type keeps one entry.
                        string coupling = stf.ReadStringBlock(null);
                        if (!string.IsNullOrWhiteSpace(coupling)) detail.Couplings.Add(coupling);
                    }
                    else if (string.Equals(tree, "wagon(wagonshape", StringComparison.OrdinalIgnoreCase))
                        detail.MainShape = stf.ReadStringBlock(null);
                }
            }
            return detail;
        }
        /// <summary>
        /// Builds a Vehicle from one definition file. With includeModels false, only the name,
        /// size, mass and type blocks are read, which is the form CompleteIndex uses.
        /// </summary>
        internal static Vehicle Read(string vehicleFile, bool includeModels = true)
        {
            if (!File.Exists(vehicleFile)) return null;
            string vehicleFolder = Path.GetDirectoryName(vehicleFile);
            string folder = Path.GetFileName(vehicleFolder);
            // When the file sits in one of the two named subfolders, the parent folder becomes the
            // root. Shape paths are then resolved next to the base vehicle rather than inside the
            // subfolder.
            if (string.Equals(folder, "OpenRails", StringComparison.OrdinalIgnoreCase)
                || string.Equals(folder, "OpenRailsCZSK", StringComparison.OrdinalIgnoreCase))
                vehicleFolder = Path.GetDirectoryName(vehicleFolder);

            // RootFolder is set before any AddPart call, because AddPart combines part shapes with
            // it.
            var vehicle = new Vehicle { VehicleFile = vehicleFile, RootFolder = vehicleFolder };
            string mainShape = null;
            string freightShape = null;
            string wagonName = null;
            string engineName = null;
            // First number of the freightanim block. It is used only as the vertical offset of a
            // tender's freight shape.
            float freightHeadClearanceM = 0f;

            string wagonTypeString = null;
            string engineTypeString = null;
            
            // Starts true, so the freightanim shape is used unless the file turns it off inside
            // ortsfreightanims.
            bool mstsFreightEnabled = true;
            // Static and continuous parts are collected during the scan and filtered only after
            // the file has been read, because their fields arrive in later blocks.
            var staticParts = new List<FreightPart>();
            var continuousParts = new List<FreightPart>();
            FreightPart currentStatic = null;
            FreightPart currentContinuous = null;

            using (var stf = new STFReader(vehicleFile, true))
            {
                while (!stf.Eof)
                {
                    string item = stf.ReadItem();
                    // With includeModels false, every freight and shape keyword fails this test,
                    // so those blocks are skipped without parsing.
                    bool wanted = item.Equals("name", StringComparison.OrdinalIgnoreCase)
                        || item.Equals("size", StringComparison.OrdinalIgnoreCase)
                        || item.Equals("mass", StringComparison.OrdinalIgnoreCase)
                        || item.Equals("type", StringComparison.OrdinalIgnoreCase)
                        || includeModels && (
                            item.Equals("wagonshape", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("freightanim", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("ortsfreightanims", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("mstsfreightanimenabled", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("freightanimstatic", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("freightanimcontinuous", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("shape", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("offset", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("flip", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("visibility", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("fullatstart", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("minheight", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("maxheight", StringComparison.OrdinalIgnoreCase) ||
                            item.Equals("type", StringComparison.OrdinalIgnoreCase));
                    if (!wanted) continue;

                    // Dispatch uses the full nesting path. For example, a shape keyword counts
                    // only inside freightanimstatic or freightanimcontinuous under
                    // ortsfreightanims.
                    string tree = stf.Tree;
                    if (string.Equals(tree, "wagon(wagonshape", StringComparison.OrdinalIgnoreCase)) mainShape = stf.ReadStringBlock(null);
                    else if (string.Equals(tree, "wagon(name", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first string after the opening bracket is taken as the wagon
                        // name.
                        stf.MustMatch("(");
                        wagonName = stf.ReadString();
                    }
                    else if (string.Equals(tree, "engine(name", StringComparison.OrdinalIgnoreCase)) engineName = stf.ReadStringBlock(null);
                    else if (string.Equals(tree, "wagon(size", StringComparison.OrdinalIgnoreCase))
                    {
                        // Width and height are read only to move past them. Length is the third
                        // value.
                        stf.MustMatch("(");
                        stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        // A length of zero or less leaves HasLength false, so the index stores 0
                        // for it.
                        vehicle.LengthM = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        vehicle.HasLength = vehicle.LengthM > 0f;
                        stf.SkipRestOfBlock();
                    }
                    else if (string.Equals(tree, "wagon(mass", StringComparison.OrdinalIgnoreCase))
                    {
                        // The value is divided by 1000 into tonnes. A reading of 45000 becomes 45,
                        // and zero leaves HasMass false.
                        vehicle.MassT = stf.ReadFloatBlock(STFReader.UNITS.Mass, 0f) / 1000f;
                        vehicle.HasMass = vehicle.MassT > 0f;
                    }
                    else if (string.Equals(tree, "wagon(type", StringComparison.OrdinalIgnoreCase)) wagonTypeString = stf.ReadStringBlock(null);
                    else if (string.Equals(tree, "engine(type", StringComparison.OrdinalIgnoreCase)) engineTypeString = stf.ReadStringBlock(null);
                    else if (string.Equals(tree, "wagon(freightanim", StringComparison.OrdinalIgnoreCase))
                    {
                        // The freightanim block holds a shape name and two distances, with an
                        // optional third distance. That third value is read only when the block
                        // has not ended, and then discarded.
                        stf.MustMatch("(");
                        freightShape = stf.ReadString();
                        freightHeadClearanceM = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                        if (!stf.EndOfBlock()) stf.ReadFloat(STFReader.UNITS.Distance, 1f);
                        stf.SkipRestOfBlock();
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(mstsfreightanimenabled", StringComparison.OrdinalIgnoreCase))
                        mstsFreightEnabled = stf.ReadBoolBlock(true);
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimstatic", StringComparison.OrdinalIgnoreCase))
                    {
                        // Each freightanimstatic block starts a new part. The shape, offset, flip
                        // and visibility blocks that follow fill this current part.
                        currentStatic = new FreightPart();
                        staticParts.Add(currentStatic);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimstatic(shape", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentStatic != null) currentStatic.Shape = stf.ReadStringBlock(null);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimstatic(offset", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentStatic != null)
                        {
                            stf.MustMatch("(");
                            currentStatic.X = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                            currentStatic.Y = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                            currentStatic.Z = stf.ReadFloat(STFReader.UNITS.Distance, 0f);
                            stf.SkipRestOfBlock();
                        }
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimstatic(flip", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentStatic != null) currentStatic.Flip = stf.ReadBoolBlock(true);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimstatic(visibility", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentStatic != null)
                        {
                            string vis = stf.ReadStringBlock("");
                            // Visibility is a comma-separated list. The part stays in Outside only
                            // when one entry, trimmed and compared without case, is Outside. "Cab,
                            // Outside" gives true, and "Cab" alone gives false.
                            currentStatic.Outside = vis.Split(',').Any(x => string.Equals(x.Trim(), "Outside", StringComparison.OrdinalIgnoreCase));
                        }
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimcontinuous", StringComparison.OrdinalIgnoreCase))
                    {
                        // Continuous parts start with Outside false, unlike static parts, whose
                        // Outside defaults to true.
                        currentContinuous = new FreightPart { Outside = false };
                        continuousParts.Add(currentContinuous);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimcontinuous(shape", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentContinuous != null) currentContinuous.Shape = stf.ReadStringBlock(null);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimcontinuous(fullatstart", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentContinuous != null) currentContinuous.FullAtStart = stf.ReadBoolBlock(true);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimcontinuous(minheight", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentContinuous != null) currentContinuous.MinHeight = stf.ReadFloatBlock(STFReader.UNITS.Distance, 0f);
                    }
                    else if (string.Equals(tree, "wagon(ortsfreightanims(freightanimcontinuous(maxheight", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentContinuous != null) currentContinuous.MaxHeight = stf.ReadFloatBlock(STFReader.UNITS.Distance, 0f);
                    }
                }
            }

            // A readable engine name often describes the class. Wagon(Name) can also be
            // positional, for example "Coach L9 47273 PLM 8 556, 91-07 129-0", which is
            // not a classification.
            vehicle.Name = !string.IsNullOrWhiteSpace(engineName) ? engineName
                : !string.IsNullOrWhiteSpace(wagonName) ? wagonName
                : Path.GetFileNameWithoutExtension(vehicleFile);
            // The type code uses the raw class strings from the wagon and engine blocks, not the
            // chosen display name.
            vehicle.TypeId = Classify(wagonTypeString, engineTypeString);

            if (includeModels)
            {
                // The main shape is resolved before the freight parts are added, because AddPart
                // skips any part whose path equals MainShape.
                if (!string.IsNullOrWhiteSpace(mainShape)) vehicle.MainShape = Path.Combine(vehicleFolder, mainShape);

                // The freightanim shape is passed 0 as its replaceRootAxes value, the static parts
                // 7, and the continuous part 2.
                if (mstsFreightEnabled && !string.IsNullOrWhiteSpace(freightShape))
                {
                    var freightPart = new FreightPart
                    {
                        Shape = freightShape,
                    };
                    // Only a wagon typed Tender lifts its freight shape by the head-clearance
                    // distance. For other types Y stays 0.
                    if (string.Equals(wagonTypeString, "Tender", StringComparison.OrdinalIgnoreCase))
                        freightPart.Y = freightHeadClearanceM;
                    AddPart(vehicle, freightPart, 0);
                }

                // Static parts whose visibility list leaves out Outside are not added.
                foreach (var part in staticParts)
                    if (part.Outside) AddPart(vehicle, part, 7);

                // Only the first continuous part marked full at start is used. It is placed at its
                // maximum height, so a full load is shown. Later continuous parts are ignored.
                foreach (var part in continuousParts)
                    if (part.FullAtStart)
                    {
                        part.Y = part.MaxHeight;
                        AddPart(vehicle, part, 2);
                        break;
                    }
            }

            return vehicle;
        }

        /// <summary>
        /// Maps the class strings to the type code without regard to case. For example, wagon
        /// Engine with engine Diesel gives 5. Engine with Electric, with an unmatched engine type,
        /// or with none gives 4. A missing or unmatched wagon type gives 0.
        /// </summary>
        static int Classify(string wagonType, string engineType)
        {
            if (string.Equals(wagonType, "Carriage", StringComparison.OrdinalIgnoreCase)) return 1;
            if (string.Equals(wagonType, "Freight", StringComparison.OrdinalIgnoreCase)) return 2;
            if (string.Equals(wagonType, "Tender", StringComparison.OrdinalIgnoreCase)) return 3;
            // The engine type is checked only when the wagon type is Engine. A Carriage with an
            // engine type is still classed as 1.
            if (!string.Equals(wagonType, "Engine", StringComparison.OrdinalIgnoreCase)) return 0;
            if (string.Equals(engineType, "Diesel", StringComparison.OrdinalIgnoreCase)) return 5;
            if (string.Equals(engineType, "Steam", StringComparison.OrdinalIgnoreCase)) return 6;
            return 4;
        }

        /// <summary>
        /// Holds one freight shape while a file is scanned, before AddPart copies it into an
        /// AdditionalShape.
        /// </summary>
        sealed class FreightPart
        {
            internal string Shape;
            internal float X, Y, Z;
            internal bool Flip;
            /// <summary>
            /// Defaults to true, so a static part with no visibility block is shown.
            /// </summary>
            internal bool Outside = true;
            internal bool FullAtStart;
            internal float MinHeight;
            internal float MaxHeight;
        }

        /// <summary>
        /// Resolves the part's shape against the vehicle root and appends it with its offset and
        /// flip. Nothing is added when the shape is blank, the file is missing, or the path equals
        /// the main shape.
        /// </summary>
        static void AddPart(Vehicle vehicle, FreightPart part, int replaceRootAxes)
        {
            if (string.IsNullOrWhiteSpace(part.Shape)) return;
            string path = Path.Combine(vehicle.RootFolder, part.Shape);
            // The path comparison ignores case, so a freight shape that names the main shape file
            // differently in case is still skipped.
            if (!File.Exists(path) || string.Equals(path, vehicle.MainShape, StringComparison.OrdinalIgnoreCase)) return;
            vehicle.Additional.Add(new EvolutionVehiclePictures.AdditionalShape
            {
                Path = path,
                X = part.X,
                Y = part.Y,
                Z = part.Z,
                Flip = part.Flip,
                ReplaceRootAxes = replaceRootAxes,
            });
        }

        /// <summary>
        /// The file name is the first eight bytes of a SHA-1 hash of the lower-cased full install
        /// path, written as sixteen hex characters. The same install always maps to the same file,
        /// and different roots map to separate files.
        /// </summary>
        internal static string IndexPath(string installRoot)
        {
            byte[] hash;
            using (var sha = SHA1.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(installRoot).ToLowerInvariant()));
            // BitConverter puts dashes between bytes, and these are removed to leave only the hex
            // digits.
            var name = BitConverter.ToString(hash, 0, 8).Replace("-", "").ToLowerInvariant();
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "OpenRails Evolution", "ActivityEditor", "VehicleCatalog", name + ".dat");
        }

        /// <summary>
        /// One record in the catalogue index, keyed by the vehicle file path.
        /// </summary>
        internal sealed class Summary
        {
            internal string Name;
            internal float LengthM;
            internal float MassT;
            internal long Size;
            internal long Timestamp;
            internal bool NeedsNameRefresh;

            // -1 unclassified history, 0 unknown, 1 coach, 2 goods, 3 tender, 4 electric,
            // 5 diesel, 6 steam. The compact code avoids twenty thousand class strings.
            internal int TypeId = -1;
        }

        /// <summary>
        /// Returns an empty dictionary when the file is missing, has an unknown version, has a
        /// count outside 0 to 350000, or fails to read. A half-read index is never returned.
        /// </summary>
        internal static Dictionary<string, Summary> LoadIndex(string root)
        {
            var records = new Dictionary<string, Summary>(StringComparer.OrdinalIgnoreCase);
            try
            {
                string path = IndexPath(root);
                if (!File.Exists(path)) return records;
                using (var reader = new BinaryReader(File.Open(path, FileMode.Open,
                    FileAccess.Read, FileShare.Read)))
                {
                    int version = reader.ReadInt32();
                    // Versions 3 and 4 are still read. The fields they lack are filled so that
                    // CompleteIndex re-reads those entries.
                    if (version != IndexVersion && version != 4 && version != 3) return records;
                    int count = reader.ReadInt32();
                    // The count is checked before the loop so a damaged header cannot start an
                    // oversized read.
                    if (count < 0 || count > 350000) return records;
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        var summary = new Summary
                        {
                            Timestamp = reader.ReadInt64(), Size = reader.ReadInt64(),
                            Name = reader.ReadString(), LengthM = reader.ReadSingle(),
                            MassT = reader.ReadSingle()
                        };
                        // Version 3 has no type field. TypeId -1 fails the TypeId >= 0 test in
                        // CompleteIndex, which forces that file to be parsed again.
                        summary.TypeId = version >= 4 ? reader.ReadInt32() : -1;
                        // Older data has no refresh flag, so its names are read again.
                        summary.NeedsNameRefresh = version >= 5 ? reader.ReadBoolean() : true;
                        records[key] = summary;
                    }
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Trace.TraceWarning("Vehicle catalogue index: {0}", e.Message);
                // Records read before the failure are discarded, so callers see either the whole
                // index or nothing.
                records.Clear();
            }
            return records;
        }

        /// <summary>
        /// Rebuilds the catalogue for the given files, reusing old entries that still match. The
        /// dictionary it returns is also saved, so only the listed files survive unless the scan is
        /// cancelled.
        /// </summary>
        internal static Dictionary<string, Summary> CompleteIndex(
            string root, IEnumerable<string> vehicleFiles,
            Dictionary<string, Summary> old, Action<int, int> progress,
            CancellationToken cancel, Action<List<KeyValuePair<string, Summary>>> onBatch)
        {
            // The files are copied into an array once, so the progress total is known and the
            // sequence is not enumerated again.
            var files = vehicleFiles.ToArray();
            var records = new Dictionary<string, Summary>(StringComparer.OrdinalIgnoreCase);
            var batch = new List<KeyValuePair<string, Summary>>(BatchSize);
            for (int i = 0; i < files.Length; i++)
            {
                if (cancel.IsCancellationRequested) break;
                string file = files[i];
                try
                {
                    var info = new FileInfo(file);
                    Summary summary;
                    // An old record is reused only when the file's last-write ticks and byte size
                    // both match, its type is classified, and its name needs no refresh. Otherwise
                    // the file is parsed again.
                    if (old.TryGetValue(file, out summary) && summary.Timestamp == info.LastWriteTimeUtc.Ticks &&
                        summary.Size == info.Length && summary.TypeId >= 0 &&
                        !summary.NeedsNameRefresh)
                    { }
                    else
                    {
                        // Read is called without models, which skips shape parsing. A null result,
                        // from a file gone since listing, still gives a record with an empty name
                        // and type 0.
                        var vehicle = Read(file, false);
                        summary = new Summary
                        {
                            Name = string.IsNullOrWhiteSpace(vehicle?.Name) ? "" : vehicle.Name.Trim(),
                            LengthM = vehicle?.HasLength == true ? vehicle.LengthM : 0f,
                            MassT = vehicle?.HasMass == true ? vehicle.MassT : 0f,
                            TypeId = vehicle != null ? vehicle.TypeId : 0,
                            NeedsNameRefresh = false,
                            Size = info.Length, Timestamp = info.LastWriteTimeUtc.Ticks
                        };
                    }
                    // A file whose stat or parse throws is only traced. It gets no record and is
                    // not added to any batch.
                    records[file] = summary;
                    batch.Add(new KeyValuePair<string, Summary>(file, summary));
                }
                catch (Exception e) when (!(e is OutOfMemoryException))
                { Trace.TraceWarning("Vehicle metadata {0}: {1}", file, e.Message); }

                // A full batch is handed to onBatch and then replaced by a new list, not cleared.
                // A list already passed to onBatch is therefore never changed afterwards.
                if (batch.Count >= BatchSize)
                {
                    if (onBatch != null) onBatch(batch);
                    batch = new List<KeyValuePair<string, Summary>>(BatchSize);
                }
                // Progress is reported at the first file and after every 512th, then once for the
                // last. For 1000 files, the calls are (1, 1000), (513, 1000) and (1000, 1000).
                if (progress != null && (i % 512 == 0 || i + 1 == files.Length)) progress(i + 1, files.Length);
                // Saving every 16384 files keeps the work done so far if the scan is stopped
                // before it ends.
                if ((i + 1) % 16384 == 0) SaveIndex(root, records);
            }
            if (batch.Count > 0 && onBatch != null) onBatch(batch);
            // After a cancel, old records for files not yet reached are copied back, so the saved
            // index does not lose them.
            if (cancel.IsCancellationRequested)
                foreach (var entry in old)
                    if (!records.ContainsKey(entry.Key)) records[entry.Key] = entry.Value;
            // This final save also runs after a cancel, writing the merged records.
            SaveIndex(root, records);
            return records;
        }

        /// <summary>
        /// Writes fields in the same order LoadIndex reads them for the current version. A change
        /// to either side must be matched in the other. Failures are traced and not rethrown.
        /// </summary>
        static void SaveIndex(string root, Dictionary<string, Summary> records)
        {
            string path = IndexPath(root);
            // The index is written to a temporary file first, so a failed write leaves the
            // previous index in place.
            string tempPath = path + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var writer = new BinaryWriter(File.Open(tempPath, FileMode.Create,
                    FileAccess.Write, FileShare.None)))
                {
                    writer.Write(IndexVersion);
                    writer.Write(records.Count);
                    foreach (var record in records)
                    {
                        writer.Write(record.Key);
                        writer.Write(record.Value.Timestamp);
                        writer.Write(record.Value.Size);
                        writer.Write(record.Value.Name ?? "");
                        writer.Write(record.Value.LengthM);
                        writer.Write(record.Value.MassT);
                        writer.Write(record.Value.TypeId);
                        writer.Write(record.Value.NeedsNameRefresh);
                    }
                }
                // The old file is deleted first because File.Move does not overwrite an existing
                // target.
                if (File.Exists(path)) File.Delete(path);
                File.Move(tempPath, path);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Trace.TraceWarning("Vehicle catalogue save: {0}", e.Message);
            }
            finally
            {
                try
                {
                    // Removes a temporary file left by a failed write or move. A failed delete is
                    // ignored so it cannot hide the result of the save.
                    if (File.Exists(tempPath)) File.Delete(tempPath);
                }
                catch (IOException) { }
            }
        }
    }
}
