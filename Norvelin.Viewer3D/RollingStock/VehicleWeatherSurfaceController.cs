/*
 * Tracks how weather builds up on one wagon and publishes it through a shared surface state that
 * other viewers read, such as the roof spray driver's use of Wetness and RainIntensity. Roof and
 * body geometry is copied into the state once, in the constructor. Each Update then advances roof
 * snow, wetness, wheel-splash wetness, and side and end snow, using capped elapsed time, speed,
 * outside temperature, weather type and a caller-supplied exposure. The results are clamped into 0
 * to 1 before being written. A per-car seed, built from the car ID and wagon file path, gives each
 * wagon slightly different rates.
 */
using System;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;

namespace Norvelin.Viewer3D.RollingStock
{
    // Builds shared wagon surface state and CPU weather effects. Roof geometry
    // is set once per wagon; snow, wetness and splash evolve each update.
    public sealed class VehicleWeatherSurfaceController
    {
        readonly MSTSWagon Car;
        public VehicleWeatherSurfaceState State { get { return StateValue; } }
        /// <summary>
        /// One state object for the controller's lifetime. The State property hands out this same
        /// instance, so readers see each update in place.
        /// </summary>
        readonly VehicleWeatherSurfaceState StateValue = new VehicleWeatherSurfaceState();
        bool SnowSeedInitialized;

        public VehicleWeatherSurfaceController(MSTSWagon car, PoseableShape mainShape)
        {
            Car = car;
            // Gangway start values are kept only for passenger cars and are zero otherwise.
            // RoofGeometryValid becomes 1 only when the geometry lookup succeeds. Otherwise the
            // roof fields keep the state's initial values.
            bool isPassengerCar = car != null && (car.WagonType == TrainCar.WagonTypes.Passenger || car.HasPassengerCapacity);
            if (VehicleSurfaceGeometryCache.TryGet(mainShape, car, out VehicleSurfaceGeometry surfaceGeometry))
            {
                StateValue.RoofMinY = surfaceGeometry.RoofMinY;
                StateValue.RoofMaxY = surfaceGeometry.RoofMaxY;
                StateValue.RoofCenterX = surfaceGeometry.RoofCenterX;
                StateValue.RoofHalfWidth = surfaceGeometry.RoofHalfWidth;
                StateValue.RoofMinZ = surfaceGeometry.RoofMinZ;
                StateValue.RoofMaxZ = surfaceGeometry.RoofMaxZ;
                StateValue.BodyMinZ = surfaceGeometry.BodyMinZ;
                StateValue.BodyMaxZ = surfaceGeometry.BodyMaxZ;
                StateValue.GangwayRearStart01 = isPassengerCar ? surfaceGeometry.GangwayRearStart01 : 0f;
                StateValue.GangwayFrontStart01 = isPassengerCar ? surfaceGeometry.GangwayFrontStart01 : 0f;
                StateValue.RoofGeometryValid = 1f;
            }
        }

        /// <summary>
        /// Stores four pantograph Z positions supplied by the caller. Update never changes them.
        /// </summary>
        public void SetPantographSnowAnchors(float z1, float z2, float z3, float z4)
        {
            StateValue.PantographZ1 = z1;
            StateValue.PantographZ2 = z2;
            StateValue.PantographZ3 = z3;
            StateValue.PantographZ4 = z4;
        }

        static float Smooth01(float value)
        {
            value = MathHelper.Clamp(value, 0f, 1f);
            return value * value * (3f - 2f * value);
        }

        /// <summary>
        /// Folds each character into the hash by XOR and then multiplication. A null or empty
        /// string leaves the hash unchanged. The result depends only on the characters, so the same
        /// inputs give the same seed in every run.
        /// </summary>
        static void AddStableHash(ref uint hash, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            for (int i = 0; i < value.Length; i++)
            {
                hash ^= value[i];
                hash *= 16777619u;
            }
        }

        /// <summary>
        /// Computes the seed once per controller. The separator keeps the ID and path from running
        /// together, and the final shifts and multiply mix the bits. Masking to 24 bits and
        /// dividing by 16777215 maps the seed into 0 to 1. Near-zero results are replaced by 0.371,
        /// so seed multiples still vary.
        /// </summary>
        void EnsureSnowSeed()
        {
            if (SnowSeedInitialized)
                return;

            uint hash = 2166136261u;
            AddStableHash(ref hash, Car.CarID);
            AddStableHash(ref hash, "|");
            AddStableHash(ref hash, Car.WagFilePath);
            hash ^= hash >> 16;
            hash *= 0x85ebca77u;
            hash ^= hash >> 13;
            StateValue.SnowSeed = (hash & 0xffffffu) / 16777215f;
            if (StateValue.SnowSeed < 0.0001f)
                StateValue.SnowSeed = 0.371f;
            SnowSeedInitialized = true;
        }

        /// <summary>
        /// Returns the fractional part, also for negatives. For example, Frac(-0.3) is 0.7.
        /// </summary>
        static float Frac(float value)
        {
            return value - (float)Math.Floor(value);
        }

        public void Update(ElapsedTime elapsedTime)
        {
            Update(elapsedTime, 1.0f);
        }

        // The caller supplies one precipitation exposure value that scales how
        // much of the current precipitation reaches this car.
        public void Update(ElapsedTime elapsedTime, float precipitationExposure)
        {
            if (elapsedTime == null || Car == null || Car.Simulator == null)
                return;

            // Steps with zero or negative elapsed time are ignored. Longer steps are capped at
            // 0.25 s, so a pause or hitch cannot add a large jump in snow or wetness at once.
            float dt = elapsedTime.ClockSeconds;
            if (dt <= 0f)
                return;
            dt = Math.Min(dt, 0.25f);
            EnsureSnowSeed();

            float precipitation = MathHelper.Clamp(Car.Simulator.Weather.PricipitationIntensityPPSPM2, 0f, 1f);
            precipitationExposure = MathHelper.Clamp(precipitationExposure, 0f, 1f);
            float worldPrecipitation = precipitation * precipitationExposure;
            float rainIntensity = worldPrecipitation;
            float speed = Math.Abs(Car.AbsSpeedMpS);
            float outsideTempC = Car.CarOutsideTempC;
            bool tunnel = Car.CarTunnelData.FrontPositionBeyondStartOfTunnel.HasValue;

            bool snowing = !tunnel && Car.Simulator.WeatherType == WeatherType.Snow && worldPrecipitation > 0.001f;
            bool raining = !tunnel && Car.Simulator.WeatherType == WeatherType.Rain && rainIntensity > 0.001f;

            float snow = StateValue.SnowAmount;
            float wetness = StateValue.Wetness;
            float wheelSplashWetness = StateValue.WheelSplashWetness;
            float sideSnow = StateValue.SideSnowAmount;
            float endSnow = StateValue.EndSnowAmount;

            // Snow builds up slowly, faster in colder air, while speed and
            // airflow remove part of the fresh deposit.
            float coldness = MathHelper.Clamp((-outsideTempC - 2f) / 10f, 0f, 1f);
            float dryColdness = 1f - MathHelper.Clamp(Math.Abs(outsideTempC + 0.5f) / 4.5f, 0f, 1f);
            float belowFreezing = 1f - MathHelper.Clamp((outsideTempC - 1f) / 3f, 0f, 1f);
            if (snowing)
            {
                float removal = Smooth01((speed - 3f) / 42f) * (0.42f + 0.34f * coldness - 0.16f * dryColdness);
                removal = MathHelper.Clamp(removal, 0.0f, 0.82f);
                float removalThermalFactor = 0.72f + 0.42f * dryColdness;
                // Example at full precipitation, -7 °C, low speed and variation 1: (0.00016 +
                // 0.0144) × 0.72 × 1 × 1 ≈ 0.0105 per second. At that rate the roof fills in about
                // 95 s.
                float accumulationBase = (float)Math.Pow(worldPrecipitation, 1.65f);
                float variation = 0.9f + 0.2f * Frac(StateValue.SnowSeed * 7.13f + 0.17f);
                float accumulation = (0.00016f + 0.0144f * accumulationBase) *
                    removalThermalFactor * belowFreezing * (1f - removal) * variation;
                snow += dt * accumulation;

                // Near freezing, falling snow also adds a little wetness. This fades out below
                // about -2.5 °C.
                float wetMelt = MathHelper.Clamp((outsideTempC + 2.5f) / 3.5f, 0f, 1f) * belowFreezing;
                wetness += dt * worldPrecipitation * wetMelt * 0.01f;
            }
            if (raining)
            {
                // Rain wets the carbody and washes off snow; wheel spray grows
                // with speed.
                wetness += dt * (0.018f + 0.06f * rainIntensity);
                snow -= dt * (0.0015f + 0.0065f * rainIntensity);
                sideSnow -= dt * (0.001f + 0.0045f * rainIntensity);
                endSnow -= dt * (0.001f + 0.0045f * rainIntensity);
                float rainSpray = MathHelper.Clamp((speed - 1.5f) / 24f, 0f, 1f);
                // Uses the same smooth ramp as Smooth01, written inline. Wheel splash starts above
                // 1.5 m/s and is full at 25.5 m/s.
                rainSpray = rainSpray * rainSpray * (3f - 2f * rainSpray);
                wheelSplashWetness += dt * rainIntensity * rainSpray * 0.055f;
            }

            // Multiplies the drying rates below. It is 0.3 at -2 °C and colder and rises to 2.0 at
            // 30 °C, so 14 °C gives 1.15.
            float coldRetention = 0.3f + MathHelper.Clamp((outsideTempC + 2f) / 32f, 0f, 1f) * 1.7f;
            if (!raining)
            {
                float dryRate = (0.00075f + MathHelper.Clamp(speed / 55f, 0f, 1f) * 0.0022f) * coldRetention;
                if (tunnel)
                    dryRate *= 1.2f;
                wetness -= dt * dryRate;
            }
            // Wheel splash also dries while it rains if the car is nearly stopped.
            if (!raining || speed < 1.5f)
            {
                float splashDryRate = (0.001f + MathHelper.Clamp(speed / 55f, 0f, 1f) * 0.0018f) * coldRetention;
                wheelSplashWetness -= dt * splashDryRate;
            }
            // Above 0 °C, snow melts at up to 0.0018 per second, reached at 8 °C. Each unit of
            // melted snow adds 1.8 units of wetness.
            if (outsideTempC > 0f && snow > 0f)
            {
                float melt = MathHelper.Clamp(outsideTempC / 8f, 0f, 1f);
                float meltRate = dt * melt * 0.0018f;
                snow -= meltRate;
                wetness += meltRate * 1.8f;
            }

            // Above 18 m/s, airflow also removes settled snow, faster in colder air.
            if (speed > 18f && snow > 0f)
            {
                float movingRemoval = Smooth01((speed - 18f) / 38f);
                float coldMovingRemoval = 0.00042f + 0.00145f * coldness;
                snow -= dt * movingRemoval * coldMovingRemoval;
            }

            // Side and end snow depend on speed, temperature, precipitation
            // exposure and the current vehicle state.
            bool coldSeason = !tunnel &&
                (Car.Simulator.Season == SeasonType.Winter || Car.Simulator.WeatherType == WeatherType.Snow);
            float microactivity = Smooth01((speed - 2.5f) / 22f);
            float snowExposure = snowing ? worldPrecipitation : 0f;

            float targetSideSnow;
            float targetEndSnow;
            targetSideSnow = 0f;
            targetEndSnow = 0f;

            // End snow follows the roof snow load and current snowfall.
            float passingSnowScale = MathHelper.Clamp(snow * (0.7f + 0.15f * dryColdness) + (snowing ? worldPrecipitation * 0.045f : 0f), 0f, 0.88f);
            targetEndSnow = Math.Max(targetEndSnow, passingSnowScale);
            // Inside this branch, the end-snow target is replaced by the activity-based value, not
            // combined with the passing-snow value above.
            if (coldSeason && microactivity > 0f)
            {
                float sideVariation = 0.9f + 0.2f * Frac(StateValue.SnowSeed * 11.71f + 0.43f);
                float sideIdleBase = 0.1f + 0.22f * coldness + 0.24f * dryColdness + 0.16f * snowExposure;
                targetSideSnow = microactivity * precipitationExposure *
                    MathHelper.Clamp(sideIdleBase * sideVariation, 0f, 0.72f);
                float endActivity = Smooth01((speed - 4.5f) / 25f);
                float endIdleBase = 0.08f + 0.28f * coldness + 0.2f * dryColdness + 0.2f * snowExposure;
                float endVariation = 0.9f + 0.2f * Frac(StateValue.SnowSeed * 17.29f + 0.61f);
                targetEndSnow = endActivity * precipitationExposure *
                    MathHelper.Clamp(endIdleBase * endVariation, 0f, 0.68f);
            }

            float endLoadRate = targetEndSnow > endSnow
                ? (snowing ? 0.035f + 0.085f * worldPrecipitation : 0.006f + 0.022f * Smooth01((speed - 4.5f) / 25f))
                : 0.0028f;
            float sideLoadRate = targetSideSnow > sideSnow ? 0.008f + 0.024f * microactivity : 0.0026f;
            // Side and end snow ease toward their targets. Capping the step fraction at 1 stops
            // them from overshooting. For example, target 0.5 from 0 at full activity gives 0.032
            // × 0.25 s = 0.008, so side snow rises by 0.004.
            sideSnow += (targetSideSnow - sideSnow) * Math.Min(1f, dt * sideLoadRate);
            endSnow += (targetEndSnow - endSnow) * Math.Min(1f, dt * endLoadRate);

            // Outside the cold season side and end snow dry off steadily.
            if (!coldSeason)
            {
                // Warm drying is 0.0002 per second at 0 °C and below, and rises to 0.0015 at 12 °C
                // and above.
                float warmDryRate = 0.0002f + MathHelper.Clamp(outsideTempC / 12f, 0f, 1f) * 0.0013f;
                sideSnow -= dt * warmDryRate;
                endSnow -= dt * warmDryRate;
            }
            float longitudinalDir = 0f;
            float rainStream = 0f;
            if (raining)
                rainStream = MathHelper.Clamp(-Car.SpeedMpS / 40f, -1f, 1f);

            // All accumulated amounts are clamped into 0 to 1 only here. The next update starts
            // from these clamped values.
            StateValue.SnowAmount = MathHelper.Clamp(snow, 0f, 1f);
            StateValue.Wetness = MathHelper.Clamp(wetness, 0f, 1f);
            StateValue.RainIntensity = raining ? rainIntensity : 0f;
            StateValue.WheelSplashWetness = MathHelper.Clamp(wheelSplashWetness, 0f, 1f);
            // Wrapping clock time at 4096 s keeps the value small enough for a float to hold it
            // finely.
            StateValue.EffectTime = (float)(Car.Simulator.ClockTime % 4096.0);
            StateValue.CarHeightM = Math.Max(Car.CarHeightM, 1f);
            StateValue.RainAirflowX = longitudinalDir;
            StateValue.RainAirflowZ = rainStream;
            StateValue.SideSnowAmount = MathHelper.Clamp(sideSnow, 0f, 1f);
            StateValue.EndSnowAmount = MathHelper.Clamp(endSnow, 0f, 1f);
            StateValue.SnowColdFactor = MathHelper.Clamp((-outsideTempC + 0.5f) / 8f, 0f, 1f);
            StateValue.SnowSpeedDirection = MathHelper.Clamp(Car.SpeedMpS / 40f, -1f, 1f);
            StateValue.CarLengthM = Math.Max(Car.CarLengthM, 1f);
            StateValue.CarWidthM = Math.Max(Car.CarWidthM, 1f);
            StateValue.HasPhysicalPantograph = Car.HasPhysicalPantograph ? 1f : 0f;
            StateValue.PrecipitationExposure = precipitationExposure;
        }
    }
}
