/*
 * Reads a route's track database into a TrackDB that holds two lookup arrays: track nodes indexed
 * by node number and track items indexed by item id. TrackDatabaseFile opens the file and hands
 * the reader to TrackDB, which reads each TrackNode (its junction, vector or end part, its
 * position and its pins) and each track item, picking a TrItem subclass from the item's token.
 * TrItem.Read collects the handlers every item shares, lets a subclass add its own through
 * AddProcessors, and then parses the item's block once with the combined list. A node number or
 * item id outside the declared counts, or an item kind missing from the ItemTypes table, stops the
 * load with an STFException.
 */
using System.Collections.Generic;
using Norvelin.Parsers.Msts;

namespace Norvelin.Formats.Msts
{
    /// <summary>The route's track database (.tdb): track nodes and track items.</summary>
    public class TrackDatabaseFile
    {
        /// <summary>
        /// Set only by the trackdb token handler below, so it is still null here if the file has no
        /// such block.
        /// </summary>
        public TrackDB TrackDB;

        public TrackDatabaseFile(string fileName)
        {
            using (var stf = new STFReader(fileName, false))
                stf.ParseFile(new[] { new STFReader.TokenProcessor("trackdb", () => TrackDB = new TrackDB(stf)) });
            // Without this check a file lacking the block would load with TrackDB left null, and
            // the failure would only show later in callers. Here it fails at once and names the
            // file.
            if (TrackDB == null) throw new System.IO.InvalidDataException(fileName + ": no TrackDB block");
        }
    }

    public class TrackDB
    {
        /// <summary>Indexed by node number; entry 0 is unused.</summary>
        public TrackNode[] TrackNodes = new TrackNode[1];
        /// <summary>Indexed by TrItemId.</summary>
        public TrItem[] TrItemTable = new TrItem[0];

        /// <summary>
        /// Parses the "( … )" block after the trackdb token. If the TrackNodes or TrItemTable block
        /// is missing, the default arrays are kept: one empty node slot, or no items.
        /// </summary>
        public TrackDB(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new STFReader.TokenProcessor("tracknodes", () =>
                {
                    stf.MustMatch("(");
                    // One extra slot lets node numbers index the array directly: a declared count
                    // of 3 gives length 4, so the valid numbers are 1 to 3.
                    TrackNodes = new TrackNode[stf.ReadInt(null) + 1];
                    while (!stf.EndOfBlock())
                    {
                        // Every entry must begin with the TrackNode token. Any other token inside
                        // this block fails the parse.
                        stf.MustMatch("TrackNode");
                        var node = new TrackNode(stf);
                        // Rejects node 0 and any number past the declared count. A number repeated
                        // within range silently replaces the earlier node.
                        if (node.Index == 0 || node.Index >= TrackNodes.Length) throw new STFException(stf, "track node " + node.Index + " is out of range");
                        TrackNodes[node.Index] = node;
                    }
                    stf.SkipRestOfBlock();
                }),
                new STFReader.TokenProcessor("tritemtable", () =>
                {
                    stf.MustMatch("(");
                    // Ids index from zero, so a count of 5 allows ids 0 to 4. Slots for ids the
                    // file never lists stay null.
                    TrItemTable = new TrItem[stf.ReadInt(null)];
                    while (!stf.EndOfBlock())
                    {
                        // The token is lowercased so that the comparisons below and the ItemTypes
                        // keys, which are all lowercase, match whatever case the file uses.
                        var kind = stf.ReadItem().ToLowerInvariant();
                        // Only these four kinds get a subclass that reads extra tokens. Every
                        // other accepted kind, such as crossoveritem, becomes a plain TrItem.
                        var item = kind == "platformitem" ? new PlatformItem() : kind == "sidingitem" ? new SidingItem()
                            : kind == "signalitem" ? new SignalItem() : kind == "levelcritem" ? new LevelCrItem() : new TrItem();
                        // The kind is checked after the object is made but before its block is
                        // read, so an unknown kind fails before any of its block is consumed.
                        if (!ItemTypes.TryGetValue(kind, out item.ItemType)) throw new STFException(stf, "unknown track item " + kind);
                        item.Read(stf);
                        // TrItemId is unsigned, so only the upper bound needs a check. An id that
                        // repeats overwrites the earlier item.
                        if (item.TrItemId >= TrItemTable.Length) throw new STFException(stf, "track item " + item.TrItemId + " is out of range");
                        TrItemTable[item.TrItemId] = item;
                    }
                    stf.SkipRestOfBlock();
                }),
            });
        }

        /// <summary>
        /// Maps each lowercase item token to its item type; for example, levelcritem maps to
        /// trXING. Any token missing from this table is refused by the reader above.
        /// </summary>
        static readonly Dictionary<string, TrItem.trItemType> ItemTypes = new Dictionary<string, TrItem.trItemType>
        {
            { "emptyitem", TrItem.trItemType.trEMPTY }, { "crossoveritem", TrItem.trItemType.trCROSSOVER },
            { "signalitem", TrItem.trItemType.trSIGNAL }, { "speedpostitem", TrItem.trItemType.trSPEEDPOST },
            { "platformitem", TrItem.trItemType.trPLATFORM }, { "soundregionitem", TrItem.trItemType.trSOUNDREGION },
            { "levelcritem", TrItem.trItemType.trXING }, { "sidingitem", TrItem.trItemType.trSIDING },
            { "hazzarditem", TrItem.trItemType.trHAZZARD }, { "pickupitem", TrItem.trItemType.trPICKUP },
            { "carspawneritem", TrItem.trItemType.trCARSPAWNER },
        };
    }

    /// <summary>A junction, a run of track (vector node) or an end of track.</summary>
    public class TrackNode
    {
        /// <summary>
        /// The node number as written in the file. TrackDB checks it against the declared count.
        /// </summary>
        public uint Index;
        /// <summary>
        /// Each of TrJunctionNode, TrVectorNode and TrEndNode is set only when its token appears in
        /// the node's block. The others stay null or false.
        /// </summary>
        public TrJunctionNode TrJunctionNode;
        public TrVectorNode TrVectorNode;
        public bool TrEndNode;
        public UiD UiD;
        /// <summary>The in pins first, then the out pins.</summary>
        public TrPin[] TrPins = new TrPin[0];
        /// <summary>
        /// The two counts read from the TrPins block. Their sum gives the length of TrPins.
        /// </summary>
        public uint Inpins, Outpins;

        public TrackNode(STFReader stf)
        {
            stf.MustMatch("(");
            Index = stf.ReadUInt(null);
            stf.ParseRestOfBlock(new[] {
                new STFReader.TokenProcessor("trjunctionnode", () => TrJunctionNode = new TrJunctionNode(stf)),
                new STFReader.TokenProcessor("trvectornode", () => TrVectorNode = new TrVectorNode(stf)),
                new STFReader.TokenProcessor("trendnode", () => { TrEndNode = true; stf.SkipBlock(); }),
                new STFReader.TokenProcessor("uid", () => UiD = new UiD(stf)),
                new STFReader.TokenProcessor("trpins", () =>
                {
                    stf.MustMatch("(");
                    Inpins = stf.ReadUInt(null);
                    Outpins = stf.ReadUInt(null);
                    // For example, a junction with 1 in pin and 2 out pins gets an array of 3:
                    // TrPins[0] is the in pin, and TrPins[1] and TrPins[2] are the out pins.
                    TrPins = new TrPin[Inpins + Outpins];
                    for (var i = 0; i < TrPins.Length; i++)
                    {
                        stf.MustMatch("TrPin");
                        stf.MustMatch("(");
                        // Object initializers run in the order written, so the first integer
                        // becomes Link and the second Direction. Anything after them in the pin's
                        // block is skipped.
                        TrPins[i] = new TrPin { Link = stf.ReadInt(null), Direction = stf.ReadInt(null) };
                        stf.SkipRestOfBlock();
                    }
                    // Anything left in the TrPins block after the declared pins is skipped, so
                    // pins beyond the two counts are never read.
                    stf.SkipRestOfBlock();
                }),
            });
        }
    }

    /// <summary>A link to another node and the direction it is entered in.</summary>
    public class TrPin
    {
        public int Link;
        public int Direction;
    }

    /// <summary>Where a junction or end of track stands: its position (its world file object is passed over).</summary>
    public class UiD
    {
        public int TileX, TileZ;
        public float X, Y, Z, AY;

        public UiD(STFReader stf)
        {
            stf.MustMatch("(");
            // These first four values (three numbers and a string) are read only to move past
            // them.
            stf.ReadInt(null);
            stf.ReadInt(null);
            stf.ReadUInt(null);
            stf.ReadString();
            TileX = stf.ReadInt(null);
            TileZ = stf.ReadInt(null);
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Y = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
            // Of the three floats after the position, only the middle one is kept, as AY.
            stf.ReadFloat(STFReader.UNITS.None, null);
            AY = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }

    public class TrJunctionNode
    {
        /// <summary>The out pin the switch is set to; the simulator changes it.</summary>
        public int SelectedRoute;
        public uint ShapeIndex;

        /// <summary>
        /// Reads "( string shapeIndex … )". The string is passed over and everything after the
        /// shape index is skipped. SelectedRoute is not read from the file and starts at 0.
        /// </summary>
        public TrJunctionNode(STFReader stf)
        {
            stf.MustMatch("(");
            stf.ReadString();
            ShapeIndex = stf.ReadUInt(null);
            stf.SkipRestOfBlock();
        }
    }

    public class TrVectorNode
    {
        public TrVectorSection[] TrVectorSections = new TrVectorSection[0];
        /// <summary>Indexes into TrItemTable of the items on this node; null when it has none.</summary>
        public int[] TrItemRefs;

        /// <summary>
        /// ParseBlock opens the block's "(" itself. TrackNode, by contrast, matches its "("
        /// explicitly because it reads a number before its tokens.
        /// </summary>
        public TrVectorNode(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new STFReader.TokenProcessor("trvectorsections", () =>
                {
                    stf.MustMatch("(");
                    // The sections follow one another without brackets of their own. Each
                    // TrVectorSection must therefore read exactly its own values, or the next
                    // section starts at the wrong place.
                    TrVectorSections = new TrVectorSection[stf.ReadUInt(null)];
                    for (var i = 0; i < TrVectorSections.Length; i++)
                        TrVectorSections[i] = new TrVectorSection(stf);
                    stf.SkipRestOfBlock();
                }),
                new STFReader.TokenProcessor("tritemrefs", () =>
                {
                    stf.MustMatch("(");
                    // Each reference is written "TrItemRef ( n )". The value n is an index into
                    // TrItemTable and is not checked against its length here.
                    TrItemRefs = new int[stf.ReadUInt(null)];
                    for (var i = 0; i < TrItemRefs.Length; i++)
                    {
                        stf.MustMatch("TrItemRef");
                        TrItemRefs[i] = stf.ReadIntBlock(null);
                    }
                    stf.SkipRestOfBlock();
                }),
            });
        }
    }

    /// <summary>One piece of track of a vector node: its section and shape, world object and start.</summary>
    public class TrVectorSection
    {
        public uint SectionIndex, ShapeIndex, WorldFileUiD;
        public int WFNameX, WFNameZ, TileX, TileZ;
        public float X, Y, Z, AY;

        /// <summary>
        /// Reads a flat run of sixteen values with no brackets: section, shape, the WFName pair and
        /// the world file id, three strings that are passed over, the tile pair, X Y Z, then three
        /// floats of which only the middle one is kept, as AY.
        /// </summary>
        internal TrVectorSection(STFReader stf)
        {
            SectionIndex = stf.ReadUInt(null);
            ShapeIndex = stf.ReadUInt(null);
            WFNameX = stf.ReadInt(null);
            WFNameZ = stf.ReadInt(null);
            WorldFileUiD = stf.ReadUInt(null);
            stf.ReadString();
            stf.ReadString();
            stf.ReadString();
            TileX = stf.ReadInt(null);
            TileZ = stf.ReadInt(null);
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Y = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.ReadFloat(STFReader.UNITS.None, null);
            AY = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.ReadFloat(STFReader.UNITS.None, null);
        }
    }

    /// <summary>A track item; kinds the callers tell apart have their own class.</summary>
    public class TrItem
    {
        public enum trItemType { trEMPTY, trCROSSOVER, trSIGNAL, trSPEEDPOST, trPLATFORM, trSOUNDREGION, trXING, trSIDING, trHAZZARD, trPICKUP, trCARSPAWNER }

        public trItemType ItemType;
        public uint TrItemId;
        public string ItemName;
        public int TileX, TileZ;
        public float X, Y, Z;
        /// <summary>Distance along the track node and the item's flags.</summary>
        public float SData1;
        public string SData2;

        /// <summary>
        /// Builds the handlers every item shares, then lets the subclass append its own through
        /// AddProcessors. Only then does it parse the item's whole block, including its "(", in one
        /// pass, so the list must be complete before ParseBlock starts.
        /// </summary>
        internal void Read(STFReader stf)
        {
            var processors = new List<STFReader.TokenProcessor> {
                new STFReader.TokenProcessor("tritemid", () => TrItemId = stf.ReadUIntBlock(null)),
                new STFReader.TokenProcessor("tritemsdata", () =>
                {
                    stf.MustMatch("(");
                    // The distance is read as a float, and the flags are kept as the string they
                    // are written as.
                    SData1 = stf.ReadFloat(STFReader.UNITS.None, null);
                    SData2 = stf.ReadString();
                    stf.SkipRestOfBlock();
                }),
                new STFReader.TokenProcessor("tritemrdata", () =>
                {
                    stf.MustMatch("(");
                    // Unlike UiD and TrVectorSection, this block gives the position before the
                    // tile numbers.
                    X = stf.ReadFloat(STFReader.UNITS.None, null);
                    Y = stf.ReadFloat(STFReader.UNITS.None, null);
                    Z = stf.ReadFloat(STFReader.UNITS.None, null);
                    TileX = stf.ReadInt(null);
                    TileZ = stf.ReadInt(null);
                    stf.SkipRestOfBlock();
                }),
            };
            AddProcessors(stf, processors);
            stf.ParseBlock(processors.ToArray());
        }

        /// <summary>
        /// Base items add nothing. Subclasses override this to read their own tokens into the same
        /// item during the same ParseBlock call.
        /// </summary>
        internal virtual void AddProcessors(STFReader stf, List<STFReader.TokenProcessor> processors) { }

        /// <summary>"( flags id … )": the id of the item at the other end.</summary>
        internal static uint ReadLinkedId(STFReader stf)
        {
            // Serves both platform and siding ends. The leading string is passed over and only the
            // number is returned.
            stf.MustMatch("(");
            stf.ReadString();
            var id = stf.ReadUInt(null);
            stf.SkipRestOfBlock();
            return id;
        }
    }

    public class PlatformItem : TrItem
    {
        public string Station;
        public uint PlatformNumPassengersWaiting;
        /// <summary>The item at the platform's other end.</summary>
        public uint LinkedPlatformItemId;

        internal override void AddProcessors(STFReader stf, List<STFReader.TokenProcessor> processors)
        {
            // The platform name is stored in the shared ItemName field, just as SidingItem stores
            // its siding name there.
            processors.Add(new STFReader.TokenProcessor("platformname", () => ItemName = stf.ReadStringBlock(null)));
            processors.Add(new STFReader.TokenProcessor("station", () => Station = stf.ReadStringBlock(null)));
            processors.Add(new STFReader.TokenProcessor("platformnumpassengerswaiting", () => PlatformNumPassengersWaiting = stf.ReadUIntBlock(null)));
            processors.Add(new STFReader.TokenProcessor("platformtritemdata", () => LinkedPlatformItemId = ReadLinkedId(stf)));
        }
    }

    public class SidingItem : TrItem
    {
        /// <summary>The item at the siding's other end.</summary>
        public uint LinkedSidingId;

        internal override void AddProcessors(STFReader stf, List<STFReader.TokenProcessor> processors)
        {
            processors.Add(new STFReader.TokenProcessor("sidingname", () => ItemName = stf.ReadStringBlock(null)));
            processors.Add(new STFReader.TokenProcessor("sidingtritemdata", () => LinkedSidingId = ReadLinkedId(stf)));
        }
    }

    public class SignalItem : TrItem
    {
        /// <summary>0 when the signal faces trains running along its node in the order of its sections, 1 against.</summary>
        public uint Direction;

        internal override void AddProcessors(STFReader stf, List<STFReader.TokenProcessor> processors)
        {
            processors.Add(new STFReader.TokenProcessor("trsignaltype", () =>
            {
                stf.MustMatch("(");
                // The first value, a hex number, is read only to get past it. Direction is the
                // second value.
                stf.ReadHex(null);
                Direction = stf.ReadUInt(null);
                stf.SkipRestOfBlock();
            }));
        }
    }

    /// <summary>
    /// Reads nothing beyond the shared tokens. Having its own class lets callers tell level
    /// crossings apart by type.
    /// </summary>
    public class LevelCrItem : TrItem { }
}
