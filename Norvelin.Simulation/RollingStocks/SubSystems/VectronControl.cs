/*
 * Static, stateless helpers that gate locomotive force under cruise control: choosing which motor
 * ids to suppress at low cruise-control volts, clearing a traction block when the throttle handle
 * returns to its midpoint, zeroing dynamic brake force while both controllers demand power, and
 * clamping positive force when traction is blocked or controller volts are negative.
 */
namespace Norvelin.Simulation.RollingStocks.SubSystems
{
    internal static class VectronControl
    {
        internal static bool IsMotorSuppressed(NORVELIN.Common.Direction direction, int motorId, float cruiseControlVolts, bool isRegulating)
        {
            if (!isRegulating || cruiseControlVolts <= 0f)
                return false;

            // Below 15 V motors 0 and 1 are suppressed, from 15 up to 30 V only motor 0; e.g. 20 V
            // suppresses motor 0 alone.
            if (direction == NORVELIN.Common.Direction.Forward)
            {
                if (cruiseControlVolts < 15f)
                    return motorId == 0 || motorId == 1;

                if (cruiseControlVolts < 30f)
                    return motorId == 0;

                return false;
            }

            // Reverse mirrors forward using motors 2 and 3, then only 3; other directions suppress
            // nothing.
            if (direction == NORVELIN.Common.Direction.Reverse)
            {
                if (cruiseControlVolts < 15f)
                    return motorId == 2 || motorId == 3;

                if (cruiseControlVolts < 30f)
                    return motorId == 3;
            }

            return false;
        }

        internal static void ReleaseTractionBlock(MSTSLocomotive locomotive)
        {
            if (!locomotive.TractionBlocked)
                return;

            var combinedThrottle = locomotive.GetCombinedHandleValue(selfOnly: true);
            // Exact equality accepts the midpoint written as 0.5 or 50; any other value keeps the
            // block.
            if (combinedThrottle == 0.5f || combinedThrottle == 50f)
                locomotive.TractionBlocked = false;
        }

        internal static void ReleaseDynamicBrakeWhileAccelerating(MSTSLocomotive locomotive)
        {
            if (locomotive.ControllerVolts > 0f
                && locomotive.CruiseControl != null
                && locomotive.CruiseControl.controllerVolts > 0f
                && locomotive.DynamicBrakeForceN > 0f)
            {
                locomotive.DynamicBrakeForceN = 0f;
            }
        }

        internal static float LimitPositiveTraction(float force, bool tractionBlocked, float controllerVolts)
        {
            if (tractionBlocked && force > 0f)
                return 0f;

            // Zero or negative force is returned unchanged in both checks.
            if (controllerVolts < 0f && force > 0f)
                return 0f;

            return force;
        }
    }
}
