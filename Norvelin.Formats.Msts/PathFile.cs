using System;
using System.Collections.Generic;
using Norvelin.Parsers.Msts;

namespace Norvelin.Formats.Msts
{
    [Flags]
    public enum PathFlags : uint
    {
        RandomStart = 0x01,
        /// <summary>A path for other trains only.</summary>
        NotPlayerPath = 0x20,
    }

    /// <summary>A path file (.pat): the path's names and flags, its points and the nodes linking them.</summary>
    public class PathFile
    {
        public string Name, Start, End;
        public PathFlags Flags;
        public List<TrackPDP> TrackPDPs = new List<TrackPDP>();
        public List<TrPathNode> TrPathNodes = new List<TrPathNode>();

        public PathFile(string fileName)
        {
            using (var stf = new STFReader(fileName, false))
                stf.ParseFile(new[] {
                    new STFReader.TokenProcessor("trackpdps", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("trackpdp", () => TrackPDPs.Add(new TrackPDP(stf))),
                    })),
                    new STFReader.TokenProcessor("trackpath", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("name", () => Name = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("trpathstart", () => Start = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("trpathend", () => End = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("trpathflags", () =>
                        {
                            stf.MustMatch("(");
                            Flags = (PathFlags)stf.ReadHex(null);
                            stf.SkipRestOfBlock();
                        }),
                        new STFReader.TokenProcessor("trpathnodes", () =>
                        {
                            stf.MustMatch("(");
                            stf.ReadUInt(null);
                            stf.ParseRestOfBlock(new[] { new STFReader.TokenProcessor("trpathnode", () => TrPathNodes.Add(new TrPathNode(stf))) });
                        }),
                    })),
                });
        }
    }

    /// <summary>A point of a path on the track: "TrackPDP ( tileX tileZ x y z kind flag )", kind 2 at a junction.</summary>
    public class TrackPDP
    {
        public int TileX, TileZ;
        public float X, Y, Z;
        public bool IsJunction;

        internal TrackPDP(STFReader stf)
        {
            stf.MustMatch("(");
            TileX = stf.ReadInt(null);
            TileZ = stf.ReadInt(null);
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Y = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
            IsJunction = stf.ReadInt(null) == 2;
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>"TrPathNode ( flags next-main next-siding pdp )"; uint.MaxValue links nowhere.</summary>
    public class TrPathNode
    {
        public uint PathFlags, NextMainNode, NextSidingNode, FromPDP;

        /// <summary>A wait point (flag 2) keeps its wait in seconds, or a code, in the upper 16 bits of its flags; -1 elsewhere.</summary>
        public int WaitTimeS { get { return (PathFlags & 3) == 2 ? (int)(PathFlags >> 16) : -1; } }

        internal TrPathNode(STFReader stf)
        {
            stf.MustMatch("(");
            PathFlags = stf.ReadHex(null);
            NextMainNode = stf.ReadUInt(null);
            NextSidingNode = stf.ReadUInt(null);
            FromPDP = stf.ReadUInt(null);
            stf.SkipRestOfBlock();
        }
    }
}
