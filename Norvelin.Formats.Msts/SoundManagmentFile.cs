using System;
using System.Collections.Generic;
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>
    /// A sound definition (.sms): Tr_SMS ( ScalabiltyGroup ( detailLevel … Streams ( count Stream (...) … ) ) … ).
    /// </summary>
    public class SoundManagmentFile
    {
        public List<ScalabiltyGroup> ScalabiltyGroups = new List<ScalabiltyGroup>();

        public SoundManagmentFile(string filenamewithpath)
        {
            using (var stf = new STFReader(filenamewithpath, false))
                stf.ParseFile(new[] { new Token("tr_sms", () => stf.ParseBlock(new[] { new Token("scalabiltygroup", () => ScalabiltyGroups.Add(new ScalabiltyGroup(stf))) })) });
        }
    }

    public class ScalabiltyGroup
    {
        public int DetailLevel;
        public List<SMSStream> Streams = new List<SMSStream>();

        public ScalabiltyGroup(STFReader stf)
        {
            stf.MustMatch("(");
            DetailLevel = stf.ReadInt(null);
            stf.ParseRestOfBlock(new[] { new Token("streams", () => Streams = stf.Items("stream", () => new SMSStream(stf))) });
        }
    }

    /// <summary>Stream ( … Triggers ( count trigger (...) … ) ); triggers of other kinds are skipped.</summary>
    public class SMSStream
    {
        public List<Trigger> Triggers = new List<Trigger>();

        public SMSStream(STFReader stf)
        {
            stf.ParseBlock(new[] { new Token("triggers", () => {
                stf.MustMatch("(");
                while (!stf.EndOfBlock())
                {
                    var trigger = Trigger.Read(stf, stf.ReadItem());
                    if (trigger != null) Triggers.Add(trigger);
                }
                stf.MustMatch(")");
            }) });
        }
    }

    /// <summary>
    /// A trigger, named by its class: Joint_Trigger_4 ( Car_Joint_Camera_DistM ( m ) PlayOneShot (...) ).
    /// Without a camera distance the trigger sounds at any distance.
    /// </summary>
    public abstract class Trigger
    {
        public SoundCommand SoundCommand;
        protected float CameraDistM = float.MaxValue;

        internal static Trigger Read(STFReader stf, string token)
        {
            var trigger = TokenReading.Make<Trigger>(token);
            if (trigger == null)
            {
                stf.SkipBlock();
                return null;
            }
            stf.MustMatch("(");
            while (!stf.EndOfBlock())
            {
                var item = stf.ReadItem();
                if (item.EndsWith("_Camera_DistM", StringComparison.OrdinalIgnoreCase)) trigger.CameraDistM = stf.ReadFloatBlock(STFReader.UNITS.Distance, null);
                else trigger.SoundCommand = SoundCommand.Read(stf, item) ?? trigger.SoundCommand;
            }
            stf.MustMatch(")");
            return trigger;
        }
    }

    /// <summary>A car of the axle count in the name passes a rail joint.</summary>
    public abstract class Joint_Trigger : Trigger { public float Car_Joint_Camera_DistM { get { return CameraDistM; } } }
    public class Joint_Trigger_2 : Joint_Trigger { }
    public class Joint_Trigger_3 : Joint_Trigger { }
    public class Joint_Trigger_4 : Joint_Trigger { }
    public class Joint_Trigger_6 : Joint_Trigger { }
    public class Joint_Trigger_8 : Joint_Trigger { }

    /// <summary>A car of the axle count in the name passes a switch.</summary>
    public abstract class Switch_Trigger : Trigger { public float Car_Switch_Camera_DistM { get { return CameraDistM; } } }
    public class Switch_Trigger_2 : Switch_Trigger { }
    public class Switch_Trigger_3 : Switch_Trigger { }
    public class Switch_Trigger_4 : Switch_Trigger { }
    public class Switch_Trigger_6 : Switch_Trigger { }
    public class Switch_Trigger_8 : Switch_Trigger { }

    /// <summary>A car of the axle count in the name passes a crossover.</summary>
    public abstract class Xover_Trigger : Trigger { public float Car_Xover_Camera_DistM { get { return CameraDistM; } } }
    public class Xover_Trigger_2 : Xover_Trigger { }
    public class Xover_Trigger_3 : Xover_Trigger { }
    public class Xover_Trigger_4 : Xover_Trigger { }
    public class Xover_Trigger_6 : Xover_Trigger { }
    public class Xover_Trigger_8 : Xover_Trigger { }

    /// <summary>The wind bands (Beaufort) and the gusts.</summary>
    public class Wind_Calm : Trigger { }
    public class Wind_Light : Trigger { }
    public class Wind_Moderate : Trigger { }
    public class Wind_Gale : Trigger { }
    public class Wind_Storm : Trigger { }
    public class Wind_Gust : Trigger { }

    public enum SelectionMethods { RandomSelection, SequentialSelection }

    /// <summary>What a trigger does to its stream, named by its class, e.g. PlayOneShot ( … ).</summary>
    public abstract class SoundCommand
    {
        internal static SoundCommand Read(STFReader stf, string token)
        {
            var command = TokenReading.Make<SoundCommand>(token);
            if (command == null) stf.SkipBlock();
            else
            {
                stf.MustMatch("(");
                command.Read(stf);
            }
            return command;
        }

        /// <summary>Reads the open block up to and including its ).</summary>
        protected virtual void Read(STFReader stf)
        {
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>( count File ( "name" -1 ) … SelectionMethod ( method ) ).</summary>
    public abstract class SoundPlayCommand : SoundCommand
    {
        public List<string> Files = new List<string>();
        public SelectionMethods SelectionMethod;

        protected override void Read(STFReader stf)
        {
            stf.ParseRestOfBlock(new[] {
                new Token("file", () => {
                    stf.MustMatch("(");
                    Files.Add(stf.ReadString());
                    stf.SkipRestOfBlock();
                }),
                new Token("selectionmethod", () => Enum.TryParse(stf.ReadStringBlock(null), true, out SelectionMethod)) });
        }
    }

    public class PlayOneShot : SoundPlayCommand { }
    public class StartLoop : SoundPlayCommand { }
    public class StartLoopRelease : SoundPlayCommand { }
    public class ReleaseLoopRelease : SoundCommand { }
    public class ReleaseLoopReleaseWithJump : SoundCommand { }

    /// <summary>( trigger ), the number of a trigger of the stream.</summary>
    public class DisableTrigger : SoundCommand
    {
        public int TriggerID;

        protected override void Read(STFReader stf)
        {
            TriggerID = stf.ReadInt(null);
            stf.SkipRestOfBlock();
        }
    }

    public class EnableTrigger : DisableTrigger { }

    public class SetStreamVolume : SoundCommand
    {
        public float Volume;

        protected override void Read(STFReader stf)
        {
            Volume = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }
}
