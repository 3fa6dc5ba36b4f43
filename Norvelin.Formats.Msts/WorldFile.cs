/*
 * Reads one tile's world file into a flat list of objects. The tile coordinates come from the file
 * name. The tr_worldfile block is then parsed through Kind, which makes one processor per object
 * kind. Each processor either skips its block or creates the matching WorldObject subclass, fills
 * it through its Processors list and appends it in file order. Processors is virtual so TrItemObj
 * can add tritemid to the common uid, filename, position, qdirection and matrix3x3 entries. The
 * position, rotation and matrix classes each read a fixed count of floats.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Norvelin.Parsers.Msts;

namespace Norvelin.Formats.Msts
{
    /// <summary>A world file (.w) of one tile, named "w" + tile X + tile Z, e.g. "w-000005+000012.w".</summary>
    public class WorldFile
    {
        public int TileX, TileZ;
        /// <summary>The objects of the kinds read (static shapes, platforms, level crossings).</summary>
        public List<WorldObject> Tr_Worldfile = new List<WorldObject>();

        public WorldFile(string fileName) : this(fileName, null) { }

        /// <summary>Reads only the object kinds listed; TokenID.Tr_Worldfile in the list (or no list) reads them all.</summary>
        public WorldFile(string fileName, List<TokenID> tokens)
        {
            var name = Path.GetFileNameWithoutExtension(fileName);
            // The name needs at least 15 characters: a letter, then two signed seven-character
            // numbers; for "w-000005+000012", Substring(1, 7) is "-000005", giving TileX -5, and
            // Substring(8, 7) is "+000012", giving TileZ 12.
            TileX = int.Parse(name.Substring(1, 7), CultureInfo.InvariantCulture);
            TileZ = int.Parse(name.Substring(8, 7), CultureInfo.InvariantCulture);
            // A kind is read when no list is given, when the list holds Tr_Worldfile, or when it
            // names that kind; with a list holding only Platform, static and levelcr blocks are
            // skipped.
            Func<TokenID, bool> wanted = token => tokens == null || tokens.Contains(TokenID.Tr_Worldfile) || tokens.Contains(token);
            using (var stf = new STFReader(fileName, false))
                stf.ParseFile(new[] { new STFReader.TokenProcessor("tr_worldfile", () => stf.ParseBlock(new[] {
                    Kind(stf, "static", wanted(TokenID.Static), () => new StaticObj()),
                    Kind(stf, "platform", wanted(TokenID.Platform), () => new PlatformObj()),
                    Kind(stf, "levelcr", wanted(TokenID.LevelCr), () => new LevelCrossingObj()),
                })) });
        }

        /// <summary>
        /// Whether the kind is wanted is settled once, when the processor is made, so the closure
        /// only chooses between skipping the whole block and reading it.
        /// </summary>
        STFReader.TokenProcessor Kind(STFReader stf, string token, bool wanted, Func<WorldObject> create)
        {
            return new STFReader.TokenProcessor(token, () =>
            {
                if (!wanted)
                {
                    stf.SkipBlock();
                    return;
                }
                var obj = create();
                // Processors is called on the new object, so a platform or level crossing also
                // gets the tritemid entry; the object joins the list only after its block is
                // parsed.
                stf.ParseBlock(obj.Processors(stf).ToArray());
                Tr_Worldfile.Add(obj);
            });
        }
    }

    public class WorldObject
    {
        public uint UID;
        public string FileName;
        public STFPositionItem Position;
        /// <summary>The object's rotation: a quaternion, or else a 3x3 matrix.</summary>
        public STFQDirectionItem QDirection;
        public Matrix3x3 Matrix3x3;

        internal virtual List<STFReader.TokenProcessor> Processors(STFReader stf)
        {
            return new List<STFReader.TokenProcessor> {
                new STFReader.TokenProcessor("uid", () => UID = stf.ReadUIntBlock(null)),
                new STFReader.TokenProcessor("filename", () => FileName = stf.ReadStringBlock(null)),
                new STFReader.TokenProcessor("position", () => Position = new STFPositionItem(stf)),
                new STFReader.TokenProcessor("qdirection", () => QDirection = new STFQDirectionItem(stf)),
                new STFReader.TokenProcessor("matrix3x3", () => Matrix3x3 = new Matrix3x3(stf)),
            };
        }
    }

    public class StaticObj : WorldObject { }

    /// <summary>An object tied to track items: each TrItemId ( db dbID ) names a database (0 track, 1 road) and an item in it.</summary>
    public class TrItemObj : WorldObject
    {
        public List<TrItemId> trItemIDList = new List<TrItemId>();

        internal override List<STFReader.TokenProcessor> Processors(STFReader stf)
        {
            // Starts from the base entries, so every field WorldObject reads is read here too.
            var processors = base.Processors(stf);
            processors.Add(new STFReader.TokenProcessor("tritemid", () =>
            {
                stf.MustMatch("(");
                // Only the first two numbers are kept, as db then dbID, and the rest of the block
                // is skipped; each tritemid block appends one entry, so repeats stay in file
                // order.
                trItemIDList.Add(new TrItemId { db = stf.ReadInt(null), dbID = stf.ReadInt(null) });
                stf.SkipRestOfBlock();
            }));
            return processors;
        }
    }

    public class TrItemId
    {
        public int db, dbID;
    }

    public class PlatformObj : TrItemObj
    {
        /// <summary>The item id of the index-th TrItemId, -1 when there is none.</summary>
        public int getTrItemID(int index)
        {
            // With two TrItemIds, index 1 gives the second one's dbID and index 2 gives -1.
            return index < trItemIDList.Count ? trItemIDList[index].dbID : -1;
        }
    }

    public class LevelCrossingObj : TrItemObj { }

    public class STFPositionItem
    {
        public float X, Y, Z;

        internal STFPositionItem(STFReader stf)
        {
            stf.MustMatch("(");
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Y = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
            // Anything after Z, up to the block's end, is skipped.
            stf.SkipRestOfBlock();
        }
    }

    public class STFQDirectionItem
    {
        public float A, B, C, D;

        internal STFQDirectionItem(STFReader stf)
        {
            stf.MustMatch("(");
            A = stf.ReadFloat(STFReader.UNITS.None, null);
            B = stf.ReadFloat(STFReader.UNITS.None, null);
            C = stf.ReadFloat(STFReader.UNITS.None, null);
            D = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }

    public class Matrix3x3
    {
        public float AX, AY, AZ, BX, BY, BZ, CX, CY, CZ;

        internal Matrix3x3(STFReader stf)
        {
            stf.MustMatch("(");
            AX = stf.ReadFloat(STFReader.UNITS.None, null);
            AY = stf.ReadFloat(STFReader.UNITS.None, null);
            AZ = stf.ReadFloat(STFReader.UNITS.None, null);
            BX = stf.ReadFloat(STFReader.UNITS.None, null);
            BY = stf.ReadFloat(STFReader.UNITS.None, null);
            BZ = stf.ReadFloat(STFReader.UNITS.None, null);
            CX = stf.ReadFloat(STFReader.UNITS.None, null);
            CY = stf.ReadFloat(STFReader.UNITS.None, null);
            CZ = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }
}
