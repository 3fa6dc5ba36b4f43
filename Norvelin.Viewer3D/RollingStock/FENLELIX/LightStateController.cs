/*
 * Works out, for one car, which lights it should show, and reports whether anything changed since
 * the last call. LightStateController.Update gathers the car's orientation, position in the train,
 * brake penalty, daylight, weather, coupling and headlight state from the car, its train and the
 * viewer. For AI or autopilot trains it then overrides the headlight value. It calls
 * VehicleLightController.Apply, which clears the car's eight white/red end-light flags and sets
 * them again, then reads those flags back and compares everything with the caller's stored ref
 * values. PositionalLightConeController separately builds a Plan of front and rear positions,
 * height and colours from a car's glow lights, and marks which fallback searches it needed.
 */
using System;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;
namespace Norvelin.Viewer3D.RollingStock.FENLELIX
{
    /// <summary>
    /// Holds no state of its own; all remembered values live in the caller's ref arguments, so each
    /// car needs its own set of variables.
    /// </summary>
    internal static class LightStateController
    {
        /// <summary>
        /// Returns false only when every recomputed value equals the stored one; otherwise it
        /// overwrites all stored values and returns true. It also returns true early, without
        /// storing anything, on the first service-mode call. Because Apply writes the car's light
        /// flags as a side effect, the car can change even on a call that returns false.
        /// </summary>
        internal static bool Update(
            Viewer viewer,
            TrainCar car,
            ref int lightCycle,
            ref int trainHeadlight,
            ref bool carIsReversed,
            ref bool carIsFirst,
            ref bool carIsLast,
            ref bool penalty,
            ref bool carIsPlayer,
            ref bool carInService,
            ref bool isDay,
            ref WeatherType weather,
            ref bool carCoupledFront,
            ref bool carCoupledRear,
            ref bool carLightFrontLW,
            ref bool carLightFrontRW,
            ref bool carLightRearLW,
            ref bool carLightRearRW,
            ref bool carLightFrontLR,
            ref bool carLightFrontRR,
            ref bool carLightRearLR,
            ref bool carLightRearRR,
            ref bool carFrontHeadLight,
            ref bool carRearHeadLight,
            ref int trainHeadlightFront,
            ref int trainHeadlightRear)
        {
            // Only the actual player train takes the viewer's locomotive. A remote train's lead
            // locomotive stands in for it, but only when evaluating that locomotive itself.
            TrainCar playerLocomotive = (car.Train != null && car.Train.IsActualPlayerTrain) ? viewer.PlayerLocomotive : null;
            if (playerLocomotive == null && car.Train != null && car.Train.TrainType == Norvelin.Simulation.Physics.Train.TRAINTYPE.REMOTE && car is MSTSLocomotive && car == car.Train.LeadLocomotive)
            {
                playerLocomotive = car.Train.LeadLocomotive;
            }
            MSTSLocomotive playerMstsLocomotive = playerLocomotive as MSTSLocomotive;
            int newTrainHeadlight = 0;
            if (playerLocomotive != null && playerMstsLocomotive != null)
            {
                // Headlight is indexed by the cab station currently in use, so a dual-cab
                // locomotive reports the setting of the end being driven.
                newTrainHeadlight = playerLocomotive.Headlight[playerMstsLocomotive.LocoStation];
            }
            bool locomotiveFlipped = playerLocomotive != null && playerLocomotive.Flipped;
            bool usingRearCab = playerMstsLocomotive != null && playerMstsLocomotive.UsingRearCab;
            // Three flips combined by XOR. A flipped car behind an unflipped locomotive driven
            // from the front cab is reversed (true^false^false). If the locomotive is also
            // flipped, the car counts as facing forward again (true^true^false).
            bool newCarIsReversed = car.Flipped ^ locomotiveFlipped ^ usingRearCab;
            bool trainReversed = locomotiveFlipped ^ usingRearCab;
            // A car with no train is both first and last. Otherwise the train's last car counts as
            // first when the train is driven reversed.
            bool newCarIsFirst = car.Train == null || (trainReversed ? car.Train.LastCar : car.Train.FirstCar) == car;
            bool newCarIsLast = car.Train == null || (trainReversed ? car.Train.FirstCar : car.Train.LastCar) == car;
            bool newPenalty = playerMstsLocomotive != null && playerMstsLocomotive.TrainBrakeController.EmergencyBraking;
            bool newCarIsPlayer = (car.Train != null && car.Train == viewer.PlayerTrain) || (car.Train != null && car.Train.TrainType == Norvelin.Simulation.Physics.Train.TRAINTYPE.REMOTE);
            bool newCarInService = newCarIsPlayer || (car.Train != null && car.Train.TrainType == Norvelin.Simulation.Physics.Train.TRAINTYPE.AI);
            bool newIsDay = viewer.Settings.UseMSTSEnv ? viewer.World.MSTSSky.mstsskysolarDirection.Y > 0 : viewer.World.Sky.solarDirection.Y > 0;
            WeatherType newWeather = viewer.Simulator.WeatherType;
            // Uses only the car's own Flipped flag, not the train direction, to decide which train
            // end is physically at the car's front coupler. A single-car train is never coupled.
            bool newCarCoupledFront = car.Train != null && car.Train.Cars.Count > 1 && !((car.Flipped ? car.Train.LastCar : car.Train.FirstCar) == car);
            bool newCarCoupledRear = car.Train != null && car.Train.Cars.Count > 1 && !((car.Flipped ? car.Train.FirstCar : car.Train.LastCar) == car);
            bool newCarFrontHeadLight = car.FrontHeadLight;
            bool newCarRearHeadLight = car.RearHeadLight;
            // Non-locomotives and cars without a train get 0 for both per-end headlight values.
            int newTrainHeadlightFront = car.Train != null && car is MSTSLocomotive ? car.Headlight[1] : 0;
            int newTrainHeadlightRear = car.Train != null && car is MSTSLocomotive ? car.Headlight[2] : 0;
            // With a second headlight enabled, the car's own front or rear headlight flag chooses
            // which locomotive headlight slot to follow. It also fixes the reversed state, and the
            // front flag wins if both are set.
            if (playerLocomotive != null && playerMstsLocomotive != null && playerMstsLocomotive.HeadLight2Enable)
            {
                if (car.FrontHeadLight)
                {
                    newTrainHeadlight = playerLocomotive.Headlight[1];
                    newCarIsReversed = false;
                }
                else if (car.RearHeadLight)
                {
                    newTrainHeadlight = playerLocomotive.Headlight[2];
                    newCarIsReversed = true;
                }
            }
            bool serviceMode = car.Train != null && (car.Train.TrainType == Norvelin.Simulation.Physics.Train.TRAINTYPE.AI || car.Train.Simulator.PlayerTrainInAutopilotMode);
            // The first service-mode call only advances lightCycle and reports a change. Real
            // evaluation starts on the next call, when lightCycle is 1.
            if (lightCycle < 1 && serviceMode)
            {
                lightCycle++;
                return true;
            }
            // A player lead locomotive that is also the last car is treated as a lone unit (first
            // and last), so the single-unit branches in Apply handle it.
            if (playerLocomotive != null && car == car.Train.LeadLocomotive && newCarIsLast)
            {
                newCarIsFirst = true;
                newCarIsLast = true;
            }
            // Tunnels count as night for every car, because the check uses the player car's tunnel
            // state.
            if (viewer.Simulator.PlayerCarIsInTunnel)
                newIsDay = false;
            if (serviceMode)
            {
                if (car.CarIsShunting && newCarIsFirst && newCarIsLast)
                    newTrainHeadlight = 0;
                if (car.CarIsWaiting)
                    newTrainHeadlight = 7;
                // Fog under 1000 m is handled like night. The order of these overrides matters:
                // the standstill check comes last, so a stopped train gets 7 even when it is
                // shunting alone. A train at 20 m/s gets 2, and one below 50 km/h (about 13.9 m/s)
                // gets 1.
                if (!newIsDay || viewer.Simulator.Weather.FogDistance < 1000)
                {
                    newTrainHeadlight = 2;
                    newIsDay = false;
                    if (Math.Abs(car.Train.SpeedMpS) < 50.0f / 3.6f)
                        newTrainHeadlight = 1;
                    if (car.CarIsShunting && newCarIsFirst && newCarIsLast)
                        newTrainHeadlight = 0;
                    if (Math.Abs(car.Train.SpeedMpS) < 0.01f)
                        newTrainHeadlight = 7;
                }
                else if (!car.CarIsShunting && !car.CarIsWaiting)
                {
                    // In daylight this replaces any earlier 0 or 7 unless the car is shunting or
                    // waiting.
                    newTrainHeadlight = 1;
                }
                MSTSLocomotive locomotive = car as MSTSLocomotive;
                if (locomotive != null && locomotive.OtherTrainFlash)
                {
                    // Flashing alternates between 2 and 1 on each evaluation that sees
                    // OtherTrainFlashOn change, and is always treated as night.
                    newTrainHeadlight = locomotive.OtherTrainFlashOn ? 2 : 1;
                    newIsDay = false;
                }
                // Without LightDimFound a 0 result becomes 7.
                if (newTrainHeadlight == 0 && !car.Train.LightDimFound)
                    newTrainHeadlight = 7;
                // Cone-lit cars drop both per-end headlights. Only the train's first car gets one,
                // on whichever end currently faces forward, and that end copies the computed
                // headlight value.
                if (car.ConeUnitSideCar)
                {
                    newCarFrontHeadLight = false;
                    newTrainHeadlightFront = 0;
                    newCarRearHeadLight = false;
                    newTrainHeadlightRear = 0;
                    if (newCarIsFirst)
                    {
                        if (!newCarIsReversed)
                        {
                            newCarFrontHeadLight = true;
                            newTrainHeadlightFront = newTrainHeadlight;
                        }
                        else
                        {
                            newCarRearHeadLight = true;
                            newTrainHeadlightRear = newTrainHeadlight;
                        }
                    }
                }
            }
            // Must run before the light flags are read below, because Apply rewrites them. It may
            // also change newTrainHeadlight through the ref parameter.
            VehicleLightController.Apply(car, newCarIsReversed, newCarIsFirst, newCarIsLast, newCarCoupledFront, newCarCoupledRear, ref newTrainHeadlight);
            bool lightFrontLW = car.LightFrontLW;
            bool lightFrontRW = car.LightFrontRW;
            bool lightRearLW = car.LightRearLW;
            bool lightRearRW = car.LightRearRW;
            bool lightFrontLR = car.LightFrontLR;
            bool lightFrontRR = car.LightFrontRR;
            bool lightRearLR = car.LightRearLR;
            bool lightRearRR = car.LightRearRR;
            // Any single difference, including a light flag changed by Apply, makes the method
            // store the whole new set and return true.
            if (trainHeadlight == newTrainHeadlight &&
                carIsReversed == newCarIsReversed &&
                carIsFirst == newCarIsFirst &&
                carIsLast == newCarIsLast &&
                penalty == newPenalty &&
                carIsPlayer == newCarIsPlayer &&
                carInService == newCarInService &&
                isDay == newIsDay &&
                weather == newWeather &&
                carCoupledFront == newCarCoupledFront &&
                carCoupledRear == newCarCoupledRear &&
                carLightFrontLW == lightFrontLW &&
                carLightFrontRW == lightFrontRW &&
                carLightRearLW == lightRearLW &&
                carLightRearRW == lightRearRW &&
                carLightFrontLR == lightFrontLR &&
                carLightFrontRR == lightFrontRR &&
                carLightRearLR == lightRearLR &&
                carLightRearRR == lightRearRR &&
                carFrontHeadLight == newCarFrontHeadLight &&
                carRearHeadLight == newCarRearHeadLight &&
                trainHeadlightFront == newTrainHeadlightFront &&
                trainHeadlightRear == newTrainHeadlightRear)
            {
                return false;
            }
            trainHeadlight = newTrainHeadlight;
            carIsReversed = newCarIsReversed;
            carIsFirst = newCarIsFirst;
            carIsLast = newCarIsLast;
            penalty = newPenalty;
            carIsPlayer = newCarIsPlayer;
            carInService = newCarInService;
            isDay = newIsDay;
            weather = newWeather;
            carCoupledFront = newCarCoupledFront;
            carCoupledRear = newCarCoupledRear;
            carLightFrontLW = lightFrontLW;
            carLightFrontRW = lightFrontRW;
            carLightRearLW = lightRearLW;
            carLightRearRW = lightRearRW;
            carLightFrontLR = lightFrontLR;
            carLightFrontRR = lightFrontRR;
            carLightRearLR = lightRearLR;
            carLightRearRR = lightRearRR;
            carFrontHeadLight = newCarFrontHeadLight;
            carRearHeadLight = newCarRearHeadLight;
            trainHeadlightFront = newTrainHeadlightFront;
            trainHeadlightRear = newTrainHeadlightRear;
            return true;
        }
    }
    internal static class VehicleLightController
    {
        /// <summary>
        /// Leaves the car untouched when it has no train, or when the car is neither a no-unit-side
        /// car nor in an AI or autopilot train. Otherwise it always clears all eight flags first,
        /// so lights from an earlier position never linger.
        /// </summary>
        internal static void Apply(TrainCar car, bool isReversed, bool isFirst, bool isLast, bool coupledFront, bool coupledRear, ref int trainHeadlight)
        {
            if (car == null || car.Train == null)
                return;
            bool serviceMode = car.Train.TrainType == Norvelin.Simulation.Physics.Train.TRAINTYPE.AI || car.Train.Simulator.PlayerTrainInAutopilotMode;
            if (!car.NoUnitSideCar && !serviceMode)
                return;
            Clear(car);
            if (!(car is MSTSLocomotive))
            {
                // For a plain car a headlight of 0 or 7 is raised to 1, which the caller then sees
                // through the ref. A car that is both first and last gets white at its leading end
                // and red at its trailing end.
                if (trainHeadlight == 0 || trainHeadlight == 7)
                    trainHeadlight = 1;
                if (isFirst)
                {
                    if (!isReversed) SetFrontWhite(car);
                    else SetRearWhite(car);
                }
                if (isLast)
                {
                    if (isReversed) SetFrontRed(car);
                    else SetRearRed(car);
                }
                return;
            }
            if (car.Train.IsActualPlayerTrain)
            {
                if (isFirst && !isLast)
                {
                    if (!isReversed) SetFrontWhite(car);
                    else SetRearWhite(car);
                }
                if (isLast && !isFirst)
                {
                    // Player locomotives at the tail put red on the coupled side's opposite end. A
                    // locomotive coupled at its front shows red at its rear, and the reverse holds
                    // too.
                    if (coupledFront) SetRearRed(car);
                    if (coupledRear) SetFrontRed(car);
                }
            }
            else
            {
                if (isFirst && !isLast)
                {
                    if (!isReversed) SetFrontWhite(car);
                    else SetRearWhite(car);
                }
                if (isLast && !isFirst)
                {
                    if (isReversed) SetFrontRed(car);
                    else SetRearRed(car);
                }
            }
            // Runs after the end lights are set, so on the player train a 0 headlight without
            // LightDimFound undoes them all.
            if (car.Train.IsActualPlayerTrain)
            {
                if (trainHeadlight == 0 && !car.Train.LightDimFound)
                    Clear(car);
            }
            else if (trainHeadlight == 0 && !car.Train.LightDimFound)
            {
                trainHeadlight = 7;
            }
            // This branch lights a lone unit (first and last) with white on the leading end and
            // red on the trailing end. Either branch results in white at both ends for a lone
            // dimmed unit.
            if (trainHeadlight > 0 && (!car.CarIsShunting || !car.Train.LightDimFound))
            {
                if (isFirst & isLast)
                {
                    if (!isReversed)
                    {
                        SetFrontWhite(car);
                        SetRearRed(car);
                    }
                    else
                    {
                        SetRearWhite(car);
                        SetFrontRed(car);
                    }
                }
            }
            else if (car.Train.LightDimFound & isFirst & isLast)
            {
                if (!isReversed)
                {
                    SetFrontWhite(car);
                    SetRearWhite(car);
                }
                else
                {
                    SetRearWhite(car);
                    SetFrontWhite(car);
                }
            }
        }
        /// <summary>
        /// Each setter below only turns flags on. Apply relies on the Clear call at its start to
        /// remove the previous pattern.
        /// </summary>
        private static void Clear(TrainCar car)
        {
            car.LightFrontLW = false;
            car.LightFrontRW = false;
            car.LightRearLW = false;
            car.LightRearRW = false;
            car.LightFrontLR = false;
            car.LightFrontRR = false;
            car.LightRearLR = false;
            car.LightRearRR = false;
        }
        private static void SetFrontWhite(TrainCar car)
        {
            car.LightFrontLW = true;
            car.LightFrontRW = true;
        }
        private static void SetRearWhite(TrainCar car)
        {
            car.LightRearLW = true;
            car.LightRearRW = true;
        }
        private static void SetFrontRed(TrainCar car)
        {
            car.LightFrontLR = true;
            car.LightFrontRR = true;
        }
        private static void SetRearRed(TrainCar car)
        {
            car.LightRearLR = true;
            car.LightRearRR = true;
        }
    }
    internal static class PositionalLightConeController
    {
        /// <summary>
        /// Z values are along the car's length, positive toward the front. Colours are kept in the
        /// same uint form as the Light state colour.
        /// </summary>
        internal sealed class Plan
        {
            public float FrontZ;
            public float RearZ;
            public float Height;
            public uint WhiteColor;
            public uint RedColor;
            public bool MarkNoUnitSideCar;
            public bool MarkConeUnitSideCar;
        }
        /// <summary>
        /// Only States[0] of each light is examined, and only glows lower than 2.2 are candidates.
        /// A null light list yields the defaults of half the car length each way, height 0.5 and
        /// the supplied colours.
        /// </summary>
        public static Plan BuildPlan(TrainCar car, System.Collections.Generic.IEnumerable<Light> lights, uint defaultWhite, uint defaultRed)
        {
            // Materialised once because the sequence is queried up to five times below.
            var lightList = lights != null ? System.Linq.Enumerable.ToList(lights) : new System.Collections.Generic.List<Light>();
            var plan = new Plan
            {
                FrontZ = car.CarLengthM / 2f,
                RearZ = -car.CarLengthM / 2f,
                Height = 0.50f,
                WhiteColor = defaultWhite,
                RedColor = defaultRed,
            };
            plan.MarkConeUnitSideCar = System.Linq.Enumerable.Any(lightList, light =>
                light.Type == LightType.Cone &&
                (light.UnitSide == LightHandleCondition.ConeLwFront ||
                 light.UnitSide == LightHandleCondition.ConeRwFront ||
                 light.UnitSide == LightHandleCondition.ConeLwRear ||
                 light.UnitSide == LightHandleCondition.ConeRwRear));
            var front = System.Linq.Enumerable.FirstOrDefault(lightList, light =>
                light.Type == LightType.Glow &&
                light.UnitSide == LightHandleCondition.Headlight &&
                light.States.Count > 0 &&
                light.States[0].Position.Y < 2.2f);
            if (front != null)
            {
                plan.FrontZ = front.States[0].Position.Z;
                plan.Height = front.States[0].Position.Y;
                plan.WhiteColor = front.States[0].Color;
            }
            else
            {
                // The fallback takes any low glow ahead of the centre that points straight forward
                // (azimuth Z exactly 0). Using it sets MarkNoUnitSideCar.
                front = System.Linq.Enumerable.FirstOrDefault(lightList, light =>
                    light.Type == LightType.Glow &&
                    light.States.Count > 0 &&
                    light.States[0].Position.Y < 2.2f &&
                    light.States[0].Position.Z > 0.0f &&
                    light.States[0].Azimuth.Z == 0.0f);
                if (front != null)
                {
                    plan.FrontZ = front.States[0].Position.Z;
                    plan.Height = front.States[0].Position.Y;
                    plan.WhiteColor = front.States[0].Color;
                    plan.MarkNoUnitSideCar = true;
                }
            }
            var rear = System.Linq.Enumerable.FirstOrDefault(lightList, light =>
                light.Type == LightType.Glow &&
                light.UnitSide == LightHandleCondition.Lamps &&
                light.States.Count > 0 &&
                light.States[0].Position.Y < 2.2f);
            // The rear search updates only RearZ; height and colour always come from the front
            // light or the defaults.
            if (rear != null)
            {
                plan.RearZ = rear.States[0].Position.Z;
            }
            else
            {
                // The rear fallback needs a glow behind the centre pointing backward, with an
                // absolute azimuth Z of exactly 180.
                rear = System.Linq.Enumerable.FirstOrDefault(lightList, light =>
                    light.Type == LightType.Glow &&
                    light.States.Count > 0 &&
                    light.States[0].Position.Y < 2.2f &&
                    light.States[0].Position.Z < 0.0f &&
                    System.Math.Abs(light.States[0].Azimuth.Z) == 180.0f);
                if (rear != null)
                {
                    plan.RearZ = rear.States[0].Position.Z;
                    plan.MarkNoUnitSideCar = true;
                }
            }
            // Clamps both ends to at least the car's half length. For a 20 m car, a headlight at Z
            // 8 still gives FrontZ 10, while one at 10.4 keeps 10.4.
            plan.FrontZ = System.Math.Max(plan.FrontZ, car.CarLengthM / 2f);
            plan.RearZ = System.Math.Min(plan.RearZ, -car.CarLengthM / 2f);
            return plan;
        }
        /// <summary>
        /// True only for cone lights tagged with one of the four custom cone conditions. Null or
        /// non-cone lights give false.
        /// </summary>
        public static bool IsAutomaticPositionalCone(Light light)
        {
            if (light == null || light.Type != LightType.Cone)
                return false;
            return light.UnitSide == LightHandleCondition.ConeCustom1 ||
                light.UnitSide == LightHandleCondition.ConeCustom2 ||
                light.UnitSide == LightHandleCondition.ConeCustom3 ||
                light.UnitSide == LightHandleCondition.ConeCustom4;
        }
    }
}
