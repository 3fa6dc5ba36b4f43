/*
 * Routes OpenAL sound sources into tunnel and horn effect slots. Horn sources are attached once
 * through AttachSource. Looping sources are updated repeatedly through UpdateLoopSource, which
 * gives each one a low-pass send filter whose wet gain ramps up inside a tunnel and back down
 * outside it. ReleaseLoopSource frees that filter and its slot in a shared count that caps
 * filtered loops at 16. Initialize runs lazily on the first AttachSource call, so it reads the
 * effect slot IDs only once.
 */
namespace Norvelin.Viewer3D
{
    internal static class ANTunnelSoundController
    {
        static bool Initialized;
        static bool TunnelAvailable;
        static bool HornAvailable;
        const int MaxMotorTunnelStreams = 16;
        const float MaximumWetGain = 0.28f;
        static int motorTunnelStreams;

        static bool IsPlayerLocomotive(Norvelin.Simulation.RollingStocks.TrainCar car)
        {
            return car != null && car.Simulator != null && car.Simulator.PlayerLocomotive != null && car == car.Simulator.PlayerLocomotive;
        }

        static bool IsCarInTunnel(Norvelin.Simulation.RollingStocks.TrainCar car)
        {
            if (car == null)
                return false;

            // A negative light value means the tunnel geometry has no answer here, so the check
            // falls back to the tunnel data of the car and then to the simulator's
            // player-in-tunnel flag; a value below 0.5 counts as inside.
            float evoLight = EvoTunnelGeometry.LightAt(car.WorldPosition.WorldLocation);
            if (evoLight >= 0f)
                return evoLight < 0.5f;

            if (car.CarTunnelData.LengthMOfTunnelAheadFront.HasValue && car.CarTunnelData.LengthMOfTunnelBehindRear.HasValue)
                return true;

            if (IsPlayerLocomotive(car) && car.Simulator != null && car.Simulator.PlayerCarIsInTunnel)
                return true;

            return false;
        }

        public static void Initialize()
        {
            if (Initialized)
                return;

            Initialized = true;
            TunnelAvailable = OpenAL.TunnelEffectSlotID > 0;
            HornAvailable = OpenAL.HornEffectSlotID > 0;
        }

        public static void AttachSource(int sourceId, Norvelin.Simulation.RollingStocks.TrainCar car, bool horn, string sms, bool isExternal, Viewer viewer)
        {
            if (!Initialized)
                Initialize();

            // Only horn sources with a valid ID are routed; every other source leaves this method
            // unchanged.
            if (sourceId <= 0 || !horn)
                return;

            int slotId = 0;
            bool useExternalHorn = false;
            // Being in a tunnel takes priority: a horn inside a tunnel gets tunnel reverb even
            // when the camera is external.
            if (TunnelAvailable && car != null && IsCarInTunnel(car))
            {
                slotId = OpenAL.TunnelEffectSlotID;
            }
            else if (HornAvailable && isExternal && viewer != null && viewer.Camera != null && viewer.Camera.Style == Norvelin.Viewer3D.Camera.Styles.External)
            {
                slotId = OpenAL.HornEffectSlotID;
                useExternalHorn = true;
            }
            if (slotId <= 0)
                return;

            // Clears any pending OpenAL error so that the check below reflects only this send.
            OpenAL.alGetError();
            OpenAL.alSource3i(sourceId, OpenAL.AL_AUXILIARY_SEND_FILTER, slotId, 0, 0);
            if (OpenAL.alGetError() != OpenAL.AL_NO_ERROR)
                return;

            if (useExternalHorn && OpenAL.HornEchoSlotID > 0)
            {
                // Adds the echo slot on auxiliary send 1 next to the horn slot on send 0. The
                // error read afterwards is discarded, so a failure here leaves the first send in
                // place.
                OpenAL.alSource3i(sourceId, OpenAL.AL_AUXILIARY_SEND_FILTER, OpenAL.HornEchoSlotID, 1, 0);
                OpenAL.alGetError();
            }
        }

        public static void UpdateLoopSource(ALSoundSource source, Norvelin.Simulation.RollingStocks.TrainCar car)
        {
            if (source == null || !source.ANTunnelEligibleLoop || car == null)
                return;

            if (OpenAL.MotorTunnelEffectSlotID <= 0 || source.SoundSourceID <= 0)
                return;

            int now = System.Environment.TickCount;
            // Tunnel state is re-sampled at most every 250 ms per source; between samples the
            // cached ANTunnelInside is used.
            if (!source.ANTunnelWasChecked || now - source.ANTunnelCheckTick >= 250)
            {
                source.ANTunnelCheckTick = now;
                float evoLight = EvoTunnelGeometry.LightAt(car.WorldPosition.WorldLocation);
                if (evoLight < 0f)
                    source.ANTunnelInside = IsCarInTunnel(car);
                else if (!source.ANTunnelWasChecked)
                    source.ANTunnelInside = evoLight < 0.5f;
                else if (source.ANTunnelInside)
                    source.ANTunnelInside = evoLight <= 0.6f;
                else
                    source.ANTunnelInside = evoLight < 0.4f;
                source.ANTunnelWasChecked = true;
            }
            bool audible = source.Active && source.isPlaying && source.Volume > 0.03f;
            bool tunnelEffectActive = source.ANTunnelInside && audible;

            if (tunnelEffectActive && source.ANTunnelSendFilterID == 0)
            {
                // When 16 filtered loops already exist, no filter is created and the source plays
                // with no tunnel send.
                if (motorTunnelStreams >= MaxMotorTunnelStreams)
                    return;

                OpenAL.alGetError();
                int filterId;
                OpenAL.alGenFilters(1, out filterId);
                if (filterId <= 0 || OpenAL.alGetError() != OpenAL.AL_NO_ERROR)
                    return;

                OpenAL.alFilteri(filterId, OpenAL.AL_FILTER_TYPE, OpenAL.AL_FILTER_LOWPASS);
                // The filter starts with zero gain, so the wet send is silent until the ramp below
                // raises it.
                OpenAL.alFilterf(filterId, OpenAL.AL_LOWPASS_GAIN, 0f);
                OpenAL.alFilterf(filterId, OpenAL.AL_LOWPASS_GAINHF, 0.55f);
                if (OpenAL.alGetError() != OpenAL.AL_NO_ERROR)
                {
                    OpenAL.alDeleteFilters(1, ref filterId);
                    return;
                }

                source.ANTunnelSendFilterID = filterId;
                source.ANTunnelLastWetTick = now;
                motorTunnelStreams++;
            }

            if (source.ANTunnelSendFilterID == 0)
                return;

            int elapsed = now - source.ANTunnelLastWetTick;
            source.ANTunnelLastWetTick = now;
            // The time step is clamped to 0–0.16 s, so a long gap between calls cannot jump the
            // gain.
            float elapsedSeconds = System.Math.Max(0f, System.Math.Min(0.16f, elapsed * 0.001f));

            float target = tunnelEffectActive ? MaximumWetGain : 0f;
            // Rising at 0.48 per second, with 100 ms steps the gain climbs 0.048 per call and
            // reaches 0.28 after about six calls. Falling at 0.75 per second, it drops 0.075 per
            // call.
            float rate = (tunnelEffectActive ? 0.48f : 0.75f) * elapsedSeconds;
            float current = source.ANTunnelWetGain;
            float next = target > current ? System.Math.Min(target, current + rate) : System.Math.Max(target, current - rate);
            // Skips OpenAL calls when the gain moves less than 0.002 and the attachment already
            // matches whether the gain is above zero.
            if (System.Math.Abs(next - current) < 0.002f && source.ANTunnelSendAttached == next > 0f)
                return;

            source.ANTunnelWetGain = next;
            if (next <= 0f)
            {
                if (source.ANTunnelSendAttached)
                    OpenAL.alSource3i(source.SoundSourceID, OpenAL.AL_AUXILIARY_SEND_FILTER, 0, 0, 0);
                source.ANTunnelSendAttached = false;
                // Keeps the tunnel check so the hysteresis state survives the filter being freed
                // once the gain reaches zero.
                ReleaseLoopSource(source, true);
            }
            else
            {
                OpenAL.alGetError();
                OpenAL.alFilterf(source.ANTunnelSendFilterID, OpenAL.AL_LOWPASS_GAIN, next);
                OpenAL.alSource3i(source.SoundSourceID, OpenAL.AL_AUXILIARY_SEND_FILTER,
                    OpenAL.MotorTunnelEffectSlotID, 0, source.ANTunnelSendFilterID);
                if (OpenAL.alGetError() != OpenAL.AL_NO_ERROR)
                {
                    ReleaseLoopSource(source, true);
                    // Clearing eligibility makes every later call return at the first guard for
                    // this source.
                    source.ANTunnelEligibleLoop = false;
                }
                else
                    source.ANTunnelSendAttached = true;
            }
        }

        public static void ReleaseLoopSource(ALSoundSource source, bool preserveTunnelCheck = false)
        {
            if (source == null || source.ANTunnelSendFilterID <= 0)
                return;

            // The send is detached before its filter is deleted.
            if (source.SoundSourceID > 0 && source.ANTunnelSendAttached)
                OpenAL.alSource3i(source.SoundSourceID, OpenAL.AL_AUXILIARY_SEND_FILTER, 0, 0, 0);

            int filterId = source.ANTunnelSendFilterID;
            OpenAL.alDeleteFilters(1, ref filterId);
            source.ANTunnelSendFilterID = 0;
            source.ANTunnelWetGain = 0f;
            source.ANTunnelSendAttached = false;
            if (!preserveTunnelCheck)
                source.ANTunnelWasChecked = false;
            // The guard keeps the shared stream count from going below zero.
            if (motorTunnelStreams > 0)
                motorTunnelStreams--;
        }

        public static void Update(bool rawTunnelState, double realTime)
        {
        }
    }
}
