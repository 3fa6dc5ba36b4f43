using System;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.RollingStocks.SubSystems.Brakes;
using NORVELIN.Common;


namespace Norvelin.Viewer3D
{
    /// <summary>
    /// Compute the envelope used for the Wind_* (Beaufort) triggers.
    /// Returns a volume between 0.0f and 1.0f which peaks at the trigger centre speed.
    /// </summary>
    public class WindEnvelope
    {
        static float _smoothedGustVolume = 0f;
        const float GustAttackTimeS = 0.5f;
        const float GustReleaseTimeS = 1f;
        static double _lastClockTime = double.NaN;
        static readonly object _lastClockLock = new object();

        /// <summary>
        /// Returns 0 outside (left, right), rising to peakVolume at peak. The result is always
        /// clamped to [0, peakVolume], with peakVolume itself clamped to [0, 1].
        /// </summary>
        public static float Compute(float windSpeed, float left, float peak, float right, float peakVolume, WindEnvelopeMode mode)
        {
            peakVolume = Clamp(peakVolume, 0f, 1f);
            // These nudges keep left < peak < right so that neither envelope slope divides by
            // zero. For example, (2, 2, 2) becomes (2, 2.0001, 2.0002).
            if (peak <= left) peak = left + 0.0001f;
            if (right <= peak) right = peak + 0.0001f;

            if (mode == WindEnvelopeMode.Gust)
            {
                // Gusts: smooth the volume with separate attack and release times.
                float target = Envelope(Math.Max(windSpeed, 0f), left, peak, right, peakVolume);
                // The smoothed value is shared by every caller through a static field. It is
                // returned here as the gust volume.
                _smoothedGustVolume = SmoothVolume(_smoothedGustVolume, target);
                return Clamp(_smoothedGustVolume, 0f, peakVolume);
            }

            // Negative wind speed is treated as zero. With left at 0 or above, that yields
            // silence.
            float value = Envelope(Math.Max(windSpeed, 0f), left, peak, right, peakVolume);
            return Clamp(value, 0f, peakVolume);
        }

        private static float Envelope(float speed, float left, float peak, float right, float peakVolume)
        {
            // Both ends are exclusive, so a speed exactly at left or right gives 0.
            if (speed <= left || speed >= right) return 0f;

            float t;
            if (speed <= peak)
            {
                t = (speed - left) / (peak - left);
            }
            else
            {
                t = (right - speed) / (right - peak);
            }

            t = Clamp(t, 0f, 1f);

            // Smooth the transitions with a raised cosine (same shape as volume-in/out)
            float factor = 0.5f - 0.5f * (float)Math.Cos(Math.PI * t);
            // The raised cosine maps t = 0.5 to factor 0.5. For Light (0.5, 2.5, 5.5, 0.75), a
            // speed of 1.5 gives t = 0.5 and a volume of 0.375.
            float candidate = factor * peakVolume;
            return Clamp(candidate, 0f, peakVolume);
        }

        private static float Clamp(float value, float minimum, float maximum)
        {
            if (value < minimum) return minimum;
            if (value > maximum) return maximum;
            return value;
        }

        private static float SmoothVolume(float currentVolume, float targetVolume)
        {
            double simTime = double.NaN;
            try
            {
                // Any failure reaching the simulator clock is turned into NaN. No smoothing step
                // is taken for NaN, so the target volume passes through unchanged.
                simTime = Program.Viewer.Simulator?.ClockTime ?? double.NaN;
            }
            catch
            {
                simTime = double.NaN;
            }

            float deltaS;
            lock (_lastClockLock)
            {
                // The first call has no previous time, and a NaN clock gives no usable delta. In
                // both cases the elapsed time counts as zero.
                if (double.IsNaN(_lastClockTime) || double.IsNaN(simTime))
                {
                    deltaS = 0f;
                }
                else
                {
                    deltaS = (float)(simTime - _lastClockTime);
                    // A clock that runs backwards, as after a restore, must not produce a negative
                    // delta. A negative delta would make alpha negative and push the volume away
                    // from its target.
                    if (deltaS < 0f) deltaS = 0f;
                }

                // The last time is updated only with a real clock value, so one NaN reading does
                // not reset the baseline.
                if (!double.IsNaN(simTime)) _lastClockTime = simTime;
            }

            // With no elapsed time the volume jumps straight to the target instead of holding
            // still.
            if (deltaS <= 0f)
            {
                // no time elapsed -> don't smooth
                return targetVolume;
            }

            float tcs;
            if (targetVolume > currentVolume)
            {
                tcs = GustAttackTimeS; // faster on rising
            }
            else
            {
                tcs = GustReleaseTimeS; // slower on falling
            }

            // This is first-order exponential smoothing. With deltaS 0.1 s on attack (0.5 s),
            // alpha = 1 − e^−0.2 ≈ 0.18, so the volume moves 18% of the way toward the target.
            float alpha = 1 - (float)Math.Exp(-deltaS / tcs);
            return currentVolume + (targetVolume - currentVolume) * alpha;
        }
    }
}
