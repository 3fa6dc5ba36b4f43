// Stands in for the viewer's sound: a car's sound source reads its .sms file and keeps a stream per
// .sms stream, each played through an OpenAL source; the OpenAL stand-in plays nothing, its calls
// succeed and it keeps the state set on each source and filter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;

namespace Norvelin.Viewer3D
{
    /// <summary>The sound sources of the cars in view, updated every frame.</summary>
    public class SoundProcess
    {
        public readonly List<SoundSource> SoundSources = new List<SoundSource>();

        readonly Viewer Viewer;

        public SoundProcess(Viewer viewer)
        {
            Viewer = viewer;
            OpenAL.Initialize();
            ANTunnelSoundController.Initialize();
        }

        public void Update()
        {
            ANTunnelSoundController.Update(EvoTunnelGeometry.CameraInTunnel, Viewer.RealTime);
            foreach (var source in SoundSources)
                source.Update();
        }
    }

    public partial class SoundSource
    {
        public readonly Viewer Viewer;
        public readonly TrainCar Car;
        public readonly string SMSFileName;
        public readonly List<SoundStream> SoundStreams = new List<SoundStream>();

        /// <summary>Reads the .sms file; the scalability group of the highest detail level gives the streams.</summary>
        public SoundSource(Viewer viewer, TrainCar car, string smsFilePath)
        {
            Viewer = viewer;
            Car = car;
            SMSFileName = smsFilePath;
            var group = new SoundManagmentFile(smsFilePath).ScalabiltyGroups.OrderByDescending(g => g.DetailLevel).FirstOrDefault();
            if (group != null)
                foreach (var stream in group.Streams)
                    SoundStreams.Add(new SoundStream(stream, this));
        }

        public void Update()
        {
            foreach (var stream in SoundStreams)
                stream.Update();
        }

        public void Uninitialize()
        {
            foreach (var stream in SoundStreams)
                stream.ALSoundSource.Stop();
        }
    }

    public class SoundStream
    {
        public readonly SoundSource SoundSource;
        public readonly ALSoundSource ALSoundSource;
        public readonly List<NORVELINTrigger> Triggers = new List<NORVELINTrigger>();
        public float Volume = 1;
        public bool RepeatedTrigger;
        public NORVELINTrigger LastTriggered;

        public SoundStream(SMSStream mstsStream, SoundSource soundSource)
        {
            SoundSource = soundSource;
            ALSoundSource = new ALSoundSource { Car = soundSource.Car };
            foreach (var trigger in mstsStream.Triggers)
            {
                var made = SoundTriggers.Make(this, trigger);
                if (made != null)
                    Triggers.Add(made);
            }
        }

        public void Update()
        {
            foreach (var trigger in Triggers)
                trigger.TryTrigger();
            ALSoundSource.Volume = Volume;
            ALSoundSource.Update();
        }
    }

    public abstract class NORVELINTrigger
    {
        public bool Signaled;
        public bool Enabled = true;
        public NORVELINSoundCommand SoundCommand;

        public abstract void TryTrigger();
    }

    /// <summary>What a trigger does to its stream: play a file once or in a loop, stop, switch a trigger, set the volume.</summary>
    public class NORVELINSoundCommand
    {
        static readonly Random Random = new Random();
        readonly SoundCommand MSTSCommand;
        readonly SoundStream SoundStream;
        int NextFile;

        NORVELINSoundCommand(SoundCommand command, SoundStream soundStream)
        {
            MSTSCommand = command;
            SoundStream = soundStream;
        }

        public static NORVELINSoundCommand FromMSTS(SoundCommand command, SoundStream soundStream)
        {
            return command == null ? null : new NORVELINSoundCommand(command, soundStream);
        }

        public void Run()
        {
            var source = SoundStream.ALSoundSource;
            var play = MSTSCommand as SoundPlayCommand;
            var disable = MSTSCommand as DisableTrigger;
            if (play != null && play.Files.Count > 0)
            {
                var file = play.SelectionMethod == SelectionMethods.RandomSelection ? play.Files[Random.Next(play.Files.Count)] : play.Files[NextFile++ % play.Files.Count];
                if (!SoundStream.RepeatedTrigger || !source.isPlaying)
                {
                    // Files lie beside the .sms file; a horn source is one playing a horn's file.
                    var sound = SoundStream.SoundSource;
                    source.Play(Path.Combine(Path.GetDirectoryName(sound.SMSFileName), file), !(play is PlayOneShot));
                    ANTunnelSoundController.AttachSource(source.SoundSourceID, sound.Car, file.IndexOf("horn", StringComparison.OrdinalIgnoreCase) >= 0, sound.SMSFileName, true, sound.Viewer);
                }
            }
            else if (MSTSCommand is ReleaseLoopRelease || MSTSCommand is ReleaseLoopReleaseWithJump)
                source.Stop();
            else if (disable != null && disable.TriggerID >= 0 && disable.TriggerID < SoundStream.Triggers.Count)
                SoundStream.Triggers[disable.TriggerID].Enabled = disable is EnableTrigger;
            else if (MSTSCommand is SetStreamVolume)
                SoundStream.Volume = ((SetStreamVolume)MSTSCommand).Volume;
        }
    }

    /// <summary>An OpenAL source playing one file at a time, once or looping.</summary>
    public class ALSoundSource
    {
        public int SoundSourceID;
        public TrainCar Car;
        public bool Active = true;
        public float Volume = 1;
        /// <summary>The file's samples, 16-bit PCM; the stand-in decodes only .opus files.</summary>
        public byte[] PCM;
        public bool Looping;
        public bool ANTunnelEligibleLoop;
        public bool ANTunnelWasChecked;
        public int ANTunnelCheckTick;
        public bool ANTunnelInside;
        public int ANTunnelSendFilterID;
        public int ANTunnelLastWetTick;
        public float ANTunnelWetGain;
        public bool ANTunnelSendAttached;

        public ALSoundSource()
        {
            OpenAL.alGenSources(1, out SoundSourceID);
        }

        public bool isPlaying
        {
            get { int state; OpenAL.alGetSourcei(SoundSourceID, OpenAL.AL_SOURCE_STATE, out state); return state == OpenAL.AL_PLAYING; }
        }

        public void Play(string fileName, bool loop)
        {
            int channels, sampleRate;
            PCM = null;
            if (OpusFileReader.IsOpusFile(fileName) || OpusFileReader.IsWavReplacedByOpus(fileName))
                OpusFileReader.Decode(Path.ChangeExtension(fileName, ".opus"), out PCM, out channels, out sampleRate);
            Looping = ANTunnelEligibleLoop = loop;
            OpenAL.alSourcei(SoundSourceID, OpenAL.AL_LOOPING, loop ? 1 : 0);
            OpenAL.alSourcePlay(SoundSourceID);
        }

        public void Stop()
        {
            OpenAL.alSourceStop(SoundSourceID);
            ANTunnelSoundController.ReleaseLoopSource(this);
        }

        /// <summary>Nothing is heard: a file played once has played by the next frame.</summary>
        public void Update()
        {
            OpenAL.alSourcef(SoundSourceID, OpenAL.AL_GAIN, Active ? Volume : 0);
            if (!Looping && isPlaying)
                OpenAL.alSourceStop(SoundSourceID);
            ANTunnelSoundController.UpdateLoopSource(this, Car);
        }
    }

    public static class OpenAL
    {
        public const int AL_NO_ERROR = 0, AL_INVALID_NAME = 0xA001, AL_LOOPING = 0x1007, AL_GAIN = 0x100A, AL_SOURCE_STATE = 0x1010,
            AL_PLAYING = 0x1012, AL_STOPPED = 0x1014, AL_AUXILIARY_SEND_FILTER = 0x20006, AL_FILTER_TYPE = 0x8001,
            AL_FILTER_LOWPASS = 1, AL_LOWPASS_GAIN = 1, AL_LOWPASS_GAINHF = 2;
        public static int TunnelEffectSlotID, HornEffectSlotID, HornEchoSlotID, MotorTunnelEffectSlotID;
        // The sources, filters and effect slots made, and the values set on each.
        static readonly Dictionary<int, Dictionary<int, object>> Objects = new Dictionary<int, Dictionary<int, object>>();
        static int LastId, Error;

        /// <summary>Makes the effect slots: tunnel reverb, the horn's and its echo, and the motor's tunnel reverb.</summary>
        public static void Initialize()
        {
            if (TunnelEffectSlotID > 0)
                return;
            TunnelEffectSlotID = Make();
            HornEffectSlotID = Make();
            HornEchoSlotID = Make();
            MotorTunnelEffectSlotID = Make();
        }

        static int Make()
        {
            Objects[++LastId] = new Dictionary<int, object>();
            return LastId;
        }

        static void Set(int id, int parameter, object value)
        {
            if (Objects.ContainsKey(id))
                Objects[id][parameter] = value;
            else
                Error = AL_INVALID_NAME;
        }

        /// <summary>The value last set on an object, or null.</summary>
        public static object Get(int id, int parameter)
        {
            object value = null;
            if (Objects.ContainsKey(id))
                Objects[id].TryGetValue(parameter, out value);
            return value;
        }

        public static int alGetError()
        {
            var error = Error;
            Error = AL_NO_ERROR;
            return error;
        }

        /// <summary>
        /// Whatever n is, only one source is made here, and it starts out AL_STOPPED; in OpenAL,
        /// alGenSources fills n names, and a new source is in the AL_INITIAL state until it is
        /// first played.
        /// </summary>
        public static void alGenSources(int n, out int source) { source = Make(); Set(source, AL_SOURCE_STATE, AL_STOPPED); }
        /// <summary>
        /// These setters store any parameter and value under the id. OpenAL would raise
        /// AL_INVALID_ENUM for a parameter the call does not take, including the read-only
        /// AL_SOURCE_STATE. It would raise AL_INVALID_VALUE for a value out of range. Only an
        /// unknown id raises an error here, AL_INVALID_NAME, as in OpenAL.
        /// </summary>
        public static void alSourcei(int source, int parameter, int value) { Set(source, parameter, value); }
        public static void alSourcef(int source, int parameter, float value) { Set(source, parameter, value); }
        public static void alSource3i(int source, int parameter, int value1, int value2, int value3) { Set(source, parameter, new[] { value1, value2, value3 }); }
        /// <summary>
        /// Only the state is recorded and nothing is heard, so the source reports AL_PLAYING until
        /// something stops it. In OpenAL, a source that is not looping moves to AL_STOPPED by
        /// itself once its queued audio has played.
        /// </summary>
        public static void alSourcePlay(int source) { Set(source, AL_SOURCE_STATE, AL_PLAYING); }
        public static void alSourceStop(int source) { Set(source, AL_SOURCE_STATE, AL_STOPPED); }

        /// <summary>
        /// An unknown id here gives 0 and leaves the error unset; OpenAL raises AL_INVALID_NAME. A
        /// parameter never set, or set to a non-int, also reads as 0 here, whatever OpenAL's
        /// default for it would be.
        /// </summary>
        public static void alGetSourcei(int source, int parameter, out int value)
        {
            var set = Get(source, parameter);
            value = set is int ? (int)set : 0;
        }

        /// <summary>
        /// Whatever n is, one filter is made, and it takes its name from the same counter as
        /// sources and effect slots. A filter's id is therefore accepted by the source calls here,
        /// where OpenAL would raise AL_INVALID_NAME.
        /// </summary>
        public static void alGenFilters(int n, out int filter) { filter = Make(); }
        public static void alFilteri(int filter, int parameter, int value) { Set(filter, parameter, value); }
        public static void alFilterf(int filter, int parameter, float value) { Set(filter, parameter, value); }

        /// <summary>
        /// Only the one filter passed is removed, whatever n is; OpenAL deletes the n names of the
        /// array it is given.
        /// </summary>
        public static void alDeleteFilters(int n, ref int filter)
        {
            if (!Objects.Remove(filter))
                Error = AL_INVALID_NAME;
        }
    }
}
