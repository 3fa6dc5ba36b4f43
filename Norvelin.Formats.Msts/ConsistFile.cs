using System.Collections.Generic;
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>A consist (.con): Train ( TrainCfg (...) ); Name is the TrainCfg's.</summary>
    public class ConsistFile
    {
        public string Name;
        public Train_Config Train;

        public ConsistFile(string filenamewithpath)
        {
            using (var stf = new STFReader(filenamewithpath, false))
                stf.ParseFile(new[] { new Token("train", () => Train = new Train_Config(stf)) });
            if (Train != null && Train.TrainCfg != null) Name = Train.TrainCfg.Name;
        }
    }

    /// <summary>( TrainCfg (...) ), in a consist file or an activity object.</summary>
    public class Train_Config
    {
        public TrainCfg TrainCfg;

        public Train_Config(STFReader stf)
        {
            stf.ParseBlock(new[] { new Token("traincfg", () => TrainCfg = new TrainCfg(stf)) });
        }
    }

    /// <summary>
    /// TrainCfg ( id Name ( text ) MaxVelocity ( m/s acceleration ) Engine (...) Wagon (...) … ), the
    /// vehicles front to back. Name stays the id when the block has no Name.
    /// </summary>
    public class TrainCfg
    {
        public string Name;
        public MaxVelocity MaxVelocity;
        public List<Wagon> WagonList = new List<Wagon>();

        public TrainCfg(STFReader stf)
        {
            stf.MustMatch("(");
            Name = stf.ReadString();
            stf.ParseRestOfBlock(new[] {
                new Token("name", () => Name = stf.ReadStringBlock(null)),
                new Token("maxvelocity", () => MaxVelocity = new MaxVelocity(stf)),
                new Token("engine", () => WagonList.Add(new Wagon(stf, true))),
                new Token("wagon", () => WagonList.Add(new Wagon(stf, false))) });
        }
    }

    public class MaxVelocity
    {
        public float A, B;

        public MaxVelocity(STFReader stf)
        {
            stf.MustMatch("(");
            A = stf.ReadFloat(STFReader.UNITS.Speed, null);
            B = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>
    /// Engine|Wagon ( UiD ( n ) EngineData|WagonData ( file folder ) Flip ( ) ): the vehicle file
    /// TRAINS\TRAINSET\folder\file.eng|.wag.
    /// </summary>
    public class Wagon
    {
        public string Folder, Name;
        public int UiD;
        public bool IsEngine, Flip;

        public Wagon(STFReader stf, bool isEngine)
        {
            IsEngine = isEngine;
            stf.ParseBlock(new[] {
                new Token("uid", () => UiD = stf.ReadIntBlock(null)),
                new Token("flip", () => Flip = stf.ReadBoolBlock(true)),
                new Token(isEngine ? "enginedata" : "wagondata", () => {
                    stf.MustMatch("(");
                    Name = stf.ReadString();
                    Folder = stf.ReadString();
                    stf.SkipRestOfBlock();
                }) });
        }
    }
}
