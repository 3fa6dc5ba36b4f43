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
    /// A Switch_Trigger_2 is activated when a 2-axle car travels over a switch in the track.
    /// </summary>
    public sealed class NORVELINSwitch2AxleTrigger : NORVELINTrigger
  {
    readonly Switch_Trigger_2 SMS;

    readonly TrainCar car;
    SoundStream SoundStream;

    public NORVELINSwitch2AxleTrigger(SoundStream soundStream, Switch_Trigger_2 smsData)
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
            // The switch flag with the switch camera distance gates this trigger. The axle count
            // must be exactly 2.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Switch_Camera_DistM && car.SoundAxleCount == 2)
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
    /// A Switch_Trigger_3 is activated when a 3-axle car travels over a switch in the track.
    /// </summary>
    public sealed class NORVELINSwitch3AxleTrigger : NORVELINTrigger
    {
        readonly Switch_Trigger_3 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINSwitch3AxleTrigger(SoundStream soundStream, Switch_Trigger_3 smsData)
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
            // Same switch test, for 3-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Switch_Camera_DistM && car.SoundAxleCount == 3)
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
    /// A Switch_Trigger_4 is activated when a 4-axle car travels over a switch in the track.
    /// </summary>
    public sealed class NORVELINSwitch4AxleTrigger : NORVELINTrigger
    {
        readonly Switch_Trigger_4 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINSwitch4AxleTrigger(SoundStream soundStream, Switch_Trigger_4 smsData)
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
            // Same switch test, for 4-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Switch_Camera_DistM && car.SoundAxleCount == 4)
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
    /// A Switch_Trigger_6 is activated when a 6-axle car travels over a switch in the track.
    /// </summary>
    public sealed class NORVELINSwitch6AxleTrigger : NORVELINTrigger
    {
        readonly Switch_Trigger_6 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINSwitch6AxleTrigger(SoundStream soundStream, Switch_Trigger_6 smsData)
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
            // Same switch test, for 6-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Switch_Camera_DistM && car.SoundAxleCount == 6)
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
    /// A Switch_Trigger_8 is activated when a 8-axle car travels over a switch in the track.
    /// </summary>
    public sealed class NORVELINSwitch8AxleTrigger : NORVELINTrigger
    {
        readonly Switch_Trigger_8 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINSwitch8AxleTrigger(SoundStream soundStream, Switch_Trigger_8 smsData)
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
            // Same switch test, for 8-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Switch_Camera_DistM && car.SoundAxleCount == 8)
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
    /// An Xover_Trigger_2 is activated when a 2-axle car travels over a crossover in the track.
    /// </summary>
    public sealed class NORVELINXover2AxleTrigger : NORVELINTrigger
    {
        readonly Xover_Trigger_2 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINXover2AxleTrigger(SoundStream soundStream, Xover_Trigger_2 smsData)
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
            // Crossovers reuse TrackSwitchSoundTriggered, so a switch and a crossover trigger for
            // the same axle count can both fire on one pass. Only the distance limit,
            // Car_Xover_Camera_DistM, differs.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Xover_Camera_DistM && car.SoundAxleCount == 2)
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
        /// An Xover_Trigger_3 is activated when a 3-axle car travels over a crossover in the track.
        /// </summary>
        public sealed class NORVELINXover3AxleTrigger : NORVELINTrigger
        {
            readonly Xover_Trigger_3 SMS;

            readonly TrainCar car;
            SoundStream SoundStream;

            public NORVELINXover3AxleTrigger(SoundStream soundStream, Xover_Trigger_3 smsData)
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
            // Same crossover test, for 3-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Xover_Camera_DistM && car.SoundAxleCount == 3)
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
    /// An Xover_Trigger_4 is activated when a 4-axle car travels over a crossover in the track.
    /// </summary>
    public sealed class NORVELINXover4AxleTrigger : NORVELINTrigger
    {
        readonly Xover_Trigger_4 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINXover4AxleTrigger(SoundStream soundStream, Xover_Trigger_4 smsData)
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
            // Same crossover test, for 4-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Xover_Camera_DistM && car.SoundAxleCount == 4)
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
    /// An Xover_Trigger_6 is activated when a 6-axle car travels over a crossover in the track.
    /// </summary>
    public sealed class NORVELINXover6AxleTrigger : NORVELINTrigger
    {
        readonly Xover_Trigger_6 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINXover6AxleTrigger(SoundStream soundStream, Xover_Trigger_6 smsData)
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
            // Same crossover test, for 6-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Xover_Camera_DistM && car.SoundAxleCount == 6)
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
    /// An Xover_Trigger_8 is activated when a 8-axle car travels over a crossover in the track.
    /// </summary>
    public sealed class NORVELINXover8AxleTrigger : NORVELINTrigger
    {
        readonly Xover_Trigger_8 SMS;

        readonly TrainCar car;
        SoundStream SoundStream;

        public NORVELINXover8AxleTrigger(SoundStream soundStream, Xover_Trigger_8 smsData)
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
            // Same crossover test, for 8-axle cars only.
            if (car.TrackSwitchSoundTriggered > 0.5 && car.CarTrackControlledDistanceM < SMS.Car_Xover_Camera_DistM && car.SoundAxleCount == 8)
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
    /// A Wind_Beaufort_Calm is activated when the simulation wind speed is in the Calm band.
    /// </summary>
    public sealed class NORVELINWind_Beaufort_Calm : NORVELINTrigger
    {
        readonly Wind_Calm SMS;

        SoundStream SoundStream;

        public NORVELINWind_Beaufort_Calm(SoundStream soundStream, Wind_Calm smsData)
        {
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
            SoundStream = soundStream;
        }
        public override void TryTrigger()
        {
            // Base bands use the average wind speed. Only the gust trigger reads the instantaneous
            // value.
            float simulatorWindSpeedMps = SoundStream.SoundSource.Viewer.Simulator.Weather.WindAverageSpeedMpS;

            // Calm band is (0, 2.0) m/s, peaking at 0.5 m/s with volume 0.65. Exactly zero wind is
            // silent, and 1.25 m/s gives t = 0.5 and a volume of 0.325.
            float volume = WindEnvelope.Compute(simulatorWindSpeedMps, 0.00f, 0.5f, 2.0f, 0.65f, WindEnvelopeMode.Base);

            // A zero volume leaves the trigger unsignalled, so the band edges decide when the
            // sound may start.
            Signaled = volume > 0.0f;

            if (Enabled)
            {
                // Volume is written every frame while enabled, even at zero, so a sound that is
                // already playing fades with the wind instead of cutting off.
                SoundStream.Volume = volume;

                if (Signaled)
                {
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;

                    // The command runs only when the source is idle. Otherwise it would restart
                    // the looping sound every frame.
                    if (!SoundStream.ALSoundSource.isPlaying)
                    {
                        SoundCommand.Run();
                        SoundStream.LastTriggered = this;
                    }
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// A Wind_Beaufort_Light is activated when the simulation wind speed is in the Light band.
    /// </summary>
    public sealed class NORVELINWind_Beaufort_Light : NORVELINTrigger
    {
        readonly Wind_Light SMS;

        SoundStream SoundStream;

        public NORVELINWind_Beaufort_Light(SoundStream soundStream, Wind_Light smsData)
        {
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
            SoundStream = soundStream;
        }
        public override void TryTrigger()
        {
            float simulatorWindSpeedMps = SoundStream.SoundSource.Viewer.Simulator.Weather.WindAverageSpeedMpS;

            // Light band is (0.5, 5.5) m/s, peaking at 2.5 m/s with volume 0.75. It overlaps the
            // Calm band between 0.5 and 2.0 m/s, so both streams can sound at once.
            float volume = WindEnvelope.Compute(simulatorWindSpeedMps, 0.50f, 2.5f, 5.5f, 0.75f, WindEnvelopeMode.Base);

            Signaled = volume > 0.0f;

            if (Enabled)
            {
                SoundStream.Volume = volume;

                if (Signaled)
                {
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;

                    if (!SoundStream.ALSoundSource.isPlaying)
                    {
                        SoundCommand.Run();
                        SoundStream.LastTriggered = this;
                    }
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// A Wind_Beaufort_Moderate is activated when the simulation wind speed is in the Moderate band.
    /// </summary>
    public sealed class NORVELINWind_Beaufort_Moderate : NORVELINTrigger
    {
        readonly Wind_Moderate SMS;

        SoundStream SoundStream;

        public NORVELINWind_Beaufort_Moderate(SoundStream soundStream, Wind_Moderate smsData)
        {
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
            SoundStream = soundStream;
        }
        public override void TryTrigger()
        {
            float simulatorWindSpeedMps = SoundStream.SoundSource.Viewer.Simulator.Weather.WindAverageSpeedMpS;

            // Moderate band is (3, 11) m/s, peaking at 6.5 m/s with volume 0.85. It overlaps Light
            // between 3 and 5.5 m/s.
            float volume = WindEnvelope.Compute(simulatorWindSpeedMps, 3, 6.5f, 11.0f, 0.85f, WindEnvelopeMode.Base);

            Signaled = volume > 0.0f;

            if (Enabled)
            {
                SoundStream.Volume = volume;

                if (Signaled)
                {
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;

                    if (!SoundStream.ALSoundSource.isPlaying)
                    {
                        SoundCommand.Run();
                        SoundStream.LastTriggered = this;
                    }
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// A Wind_Beaufort_Gale is activated when the simulation wind speed is in the Gale band.
    /// </summary>
    public sealed class NORVELINWind_Beaufort_Gale : NORVELINTrigger
    {
        readonly Wind_Gale SMS;

        SoundStream SoundStream;

        public NORVELINWind_Beaufort_Gale(SoundStream soundStream, Wind_Gale smsData)
        {
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
            SoundStream = soundStream;
        }
        public override void TryTrigger()
        {
            float simulatorWindSpeedMps = SoundStream.SoundSource.Viewer.Simulator.Weather.WindAverageSpeedMpS;

            // Gale band is (8, 24) m/s, peaking at 16 m/s with volume 0.95. A speed of 12 m/s
            // gives t = 0.5 and a volume of 0.475.
            float volume = WindEnvelope.Compute(simulatorWindSpeedMps, 8.0f, 16.0f, 24.0f, 0.95f, WindEnvelopeMode.Base);

            Signaled = volume > 0.0f;

            if (Enabled)
            {
                SoundStream.Volume = volume;

                if (Signaled)
                {
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;

                    if (!SoundStream.ALSoundSource.isPlaying)
                    {
                        SoundCommand.Run();
                        SoundStream.LastTriggered = this;
                    }
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// A Wind_Beaufort_Storm is activated when the simulation wind speed is in the Storm band.
    /// </summary>
    public sealed class NORVELINWind_Beaufort_Storm : NORVELINTrigger
    {
        readonly Wind_Storm SMS;

        SoundStream SoundStream;

        public NORVELINWind_Beaufort_Storm(SoundStream soundStream, Wind_Storm smsData)
        {
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
            SoundStream = soundStream;
        }
        public override void TryTrigger()
        {
            float simulatorWindSpeedMps = SoundStream.SoundSource.Viewer.Simulator.Weather.WindAverageSpeedMpS;

            // Storm band is (18, 40) m/s, reaching full volume 1.0 at 28 m/s. At 40 m/s and above,
            // every band including this one is silent.
            float volume = WindEnvelope.Compute(simulatorWindSpeedMps, 18.0f, 28.0f, 40.0f, 1.0f, WindEnvelopeMode.Base);

            Signaled = volume > 0.0f;

            if (Enabled)
            {
                SoundStream.Volume = volume;

                if (Signaled)
                {
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;

                    if (!SoundStream.ALSoundSource.isPlaying)
                    {
                        SoundCommand.Run();
                        SoundStream.LastTriggered = this;
                    }
                }
            }
            else
                Signaled = false;
        }
    }

    /// <summary>
    /// A Wind_Beaufort_Gust is activated when the simulation wind speed is in the Gust band.
    /// Uses the weather instantaneous (gust) value.
    /// </summary>
    public sealed class NORVELINWind_Beaufort_Gust : NORVELINTrigger
    {
        readonly Wind_Gust SMS;

        SoundStream SoundStream;

        public NORVELINWind_Beaufort_Gust(SoundStream soundStream, Wind_Gust smsData)
        {
            SMS = smsData;
            SoundCommand = NORVELINSoundCommand.FromMSTS(smsData.SoundCommand, soundStream);
            SoundStream = soundStream;
        }
        public override void TryTrigger()
        {
            // This trigger follows the instantaneous speed, so it reacts to gusts that the average
            // speed smooths out.
            float simulatorWindSpeedMps = SoundStream.SoundSource.Viewer.Simulator.Weather.WindInstantaneousSpeedMpS;

            // The gust envelope is wide, (0, 40) m/s peaking at 15 m/s with volume 0.4, so it can
            // sit under every base band. Gust mode also updates the shared smoothed volume on each
            // call.
            float volume = WindEnvelope.Compute(simulatorWindSpeedMps, 0f, 15.0f, 40.0f, 0.4f, WindEnvelopeMode.Gust);

            Signaled = volume > 0.0f;

            if (Enabled)
            {
                SoundStream.Volume = volume;

                if (Signaled)
                {
                    SoundStream.RepeatedTrigger = (object)this == SoundStream.LastTriggered;

                    if (!SoundStream.ALSoundSource.isPlaying)
                    {
                        SoundCommand.Run();
                        SoundStream.LastTriggered = this;
                    }
                }
            }
            else
                Signaled = false;
        }
    }

}
