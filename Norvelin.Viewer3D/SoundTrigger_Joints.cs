using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.RollingStocks.SubSystems.Brakes;
using Norvelin.Simulation.RollingStocks.SubSystems.Brakes.MSTS;
using NORVELIN.Common;
using NORVELIN.Scripting.Api;
using NORVELIN.Scripting.Script;

namespace Norvelin.Viewer3D
{
    /// <summary>
    /// A NORVELINJoint2AxleTrigger is activated when a 2-axle car travels over a joint in the track.
    /// </summary>
    public sealed class NORVELINJoint2AxleTrigger : NORVELINTrigger
    {
        /// <summary>
        /// Only the camera distance limit is read from this data. The sound command comes from it
        /// once, in the constructor.
        /// </summary>
        readonly Joint_Trigger_2 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINJoint2AxleTrigger(SoundStream soundStream, Joint_Trigger_2 smsData)
        {
            SoundStream = soundStream;
            car = soundStream.SoundSource.Car;
            SMS = smsData;

            // The command is bound to this stream once. TryTrigger only runs it.
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
        }

        /// <summary>
        /// If active, command the SoundStream to play its sound.
        /// </summary>
        public override void TryTrigger()
        {
            // The car must have a pending joint flag, be within the SMS camera distance, and match
            // the axle count exactly. A 5- or 7-axle car matches none of the joint triggers.
            if (car.TrackJointSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Joint_Camera_DistM && car.SoundAxleCount == 2)
            {
                // Signaled is set even when the trigger is disabled, so the stream sees the
                // condition independently of Enabled.
                Signaled = true;
                if (Enabled)
                {
                    // Repeated trigger suppresses playing this command if it is an identical repetition.
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;
                    // Play this triggered command.
                    SoundCommand.Run();
                    // Keep a reference to the last successful trigger for repeat suppression.
                    SoundStream.LastTriggered = this;
                }
            }
            else
                Signaled = false;
        }
    }

        /// <summary>
        /// An NORVELINJoint3AxleTrigger is activated when a 3-axle car travels over a joint in the track.
        /// </summary>
        public sealed class NORVELINJoint3AxleTrigger : NORVELINTrigger
        {
            readonly Joint_Trigger_3 SMS;

            readonly TrainCar car;
            SoundStream SoundStream;

            public NORVELINJoint3AxleTrigger(SoundStream soundStream, Joint_Trigger_3 smsData)
        {
            SoundStream = soundStream;
            car = soundStream.SoundSource.Car;
            SMS = smsData;

            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
        }

        /// <summary>
        /// If active, command the SoundStream to play its sound.
        /// </summary>
        public override void TryTrigger()
        {
            // Same test as the 2-axle joint trigger, but only 3-axle cars pass.
            if (car.TrackJointSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Joint_Camera_DistM && car.SoundAxleCount == 3)
            {
                Signaled = true;
                if (Enabled)
                {
                    // Repeated trigger suppresses playing this command if it is an identical repetition.
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;
                    // Play this triggered command.
                    SoundCommand.Run();
                    // Keep a reference to the last successful trigger for repeat suppression.
                    SoundStream.LastTriggered = this;
                    }
            }
            else
                    Signaled = false;
        }
    }

    /// <summary>
    /// An NORVELINJoint4AxleTrigger is activated when a 4-axle car travels over a joint in the track.
    /// </summary>
    public sealed class NORVELINJoint4AxleTrigger : NORVELINTrigger
    {
        readonly Joint_Trigger_4 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINJoint4AxleTrigger(SoundStream soundStream, Joint_Trigger_4 smsData)
        {
            SoundStream = soundStream;
            car = soundStream.SoundSource.Car;
            SMS = smsData;

            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
        }

        /// <summary>
        /// If active, command the SoundStream to play its sound.
        /// </summary>
        public override void TryTrigger()
        {
            // Same test as the 2-axle joint trigger, but only 4-axle cars pass.
            if (car.TrackJointSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Joint_Camera_DistM && car.SoundAxleCount == 4)
            {
                Signaled = true;
                if (Enabled)
                {
                    // Repeated trigger suppresses playing this command if it is an identical repetition.
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;
                    // Play this triggered command.
                    SoundCommand.Run();
                    // Keep a reference to the last successful trigger for repeat suppression.
                    SoundStream.LastTriggered = this;
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// An NORVELINJoint6AxleTrigger is activated when a 6-axle car travels over a joint in the track.
    /// </summary>
    public sealed class NORVELINJoint6AxleTrigger : NORVELINTrigger
    {
        readonly Joint_Trigger_6 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINJoint6AxleTrigger(SoundStream soundStream, Joint_Trigger_6 smsData)
        {
            SoundStream = soundStream;
            car = soundStream.SoundSource.Car;
            SMS = smsData;

            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
        }

        /// <summary>
        /// If active, command the SoundStream to play its sound.
        /// </summary>
        public override void TryTrigger()
        {
            // Same test as the 2-axle joint trigger, but only 6-axle cars pass.
            if (car.TrackJointSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Joint_Camera_DistM && car.SoundAxleCount == 6)
            {
                Signaled = true;
                if (Enabled)
                {
                    // Repeated trigger suppresses playing this command if it is an identical repetition.
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;
                    // Play this triggered command.
                    SoundCommand.Run();
                    // Keep a reference to the last successful trigger for repeat suppression.
                    SoundStream.LastTriggered = this;
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// An NORVELINJoint8AxleTrigger is activated when a 8-axle car travels over a joint in the track.
    /// </summary>
    public sealed class NORVELINJoint8AxleTrigger : NORVELINTrigger
    {
        readonly Joint_Trigger_8 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINJoint8AxleTrigger(SoundStream soundStream, Joint_Trigger_8 smsData)
        {
            SoundStream = soundStream;
            car = soundStream.SoundSource.Car;
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
        }

        /// <summary>
        /// If active, command the SoundStream to play its sound.
        /// </summary>
        public override void TryTrigger()
        {
            // Same test as the 2-axle joint trigger, but only 8-axle cars pass.
            if (car.TrackJointSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Joint_Camera_DistM && car.SoundAxleCount == 8)
            {
                Signaled = true;
                if (Enabled)
                {
                    // Repeated trigger suppresses playing this command if it is an identical repetition.
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;
                    // Play this triggered command.
                    SoundCommand.Run();
                    // Keep a reference to the last successful trigger for repeat suppression.
                    SoundStream.LastTriggered = this;
                }
            }
            else
                Signaled = false;
        }
    }
}
