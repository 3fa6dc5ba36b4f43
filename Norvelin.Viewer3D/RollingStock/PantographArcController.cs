/*
 * Draws short electric arcs at a locomotive's raised pantographs and can raise spark sound events.
 * Each frame, PrepareFrame polls the simulated locomotive. Three things can call TriggerArc: a new
 * power-off zone event, the circuit breaker closing, and a random timer scaled by current load,
 * weather and icing. TriggerArc picks a contact point, sets the halo and core timers and builds a
 * new streak, and DrawArc adds the glows, halo and light cones while those timers run. Contact
 * points come from pantograph matrices in the shapes, refined by a vertex centre read from the
 * shape file and cached per file and matrix. RaisedPantographIndexes is scratch shared by several
 * methods, so each caller refills it just before picking from it.
 */
using Event = Norvelin.Common.Event;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using NORVELIN.Common;
using NORVELIN.Scripting.Api;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.RollingStocks.SubSystems.Controllers;
using Norvelin.Simulation.RollingStocks.SubSystems.PowerSupplies;
using Norvelin.Formats.OR;
using Norvelin.Viewer3D;
using Norvelin.Viewer3D.RollingStock;
using Norvelin.Viewer3D.RollingStock.SubSystems;

namespace Norvelin.Viewer3D.RollingStock
{
    internal sealed class PantographArcController
    {
        private readonly Viewer Viewer;
        private readonly MSTSElectricLocomotiveViewer Host;
        private readonly MSTSElectricLocomotive Locomotive;
        private readonly PoseableShape MainShape;
        /// <summary>
        /// State of pantographs 1 to 4 as of the last frame, at index pantograph number minus one;
        /// numbers past the locomotive's pantograph count are stored as Down.
        /// </summary>
        private readonly PantographState[] PreviousStates = new PantographState[4];
        /// <summary>
        /// Scratch list of 1-based pantograph numbers, filled from slot 0 by GetRaisedPantographs
        /// or the power-off zone mask scan; only the first entries up to that fill's count are
        /// valid. Four slots cap the pantographs considered.
        /// </summary>
        private readonly int[] RaisedPantographIndexes = new int[4];
        /// <summary>
        /// Shape-local centres of pantograph top geometry, keyed by "file path|matrix index" and
        /// compared case-insensitively, so each key is parsed from disk at most once per
        /// controller.
        /// </summary>
        private readonly Dictionary<string, Vector3> TopGeometryCenters = new Dictionary<string, Vector3>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keys whose parse threw or found no usable vertices, so a failed lookup is not retried on
        /// every frame.
        /// </summary>
        private readonly HashSet<string> TopGeometryMissing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Random Random;
        /// <summary>
        /// Read from the host by reflection; null when the field is absent or does not hold a
        /// FreightAnimationsViewer, in which case the freight-animation contacts are skipped.
        /// </summary>
        private readonly FreightAnimationsViewer FreightAnimations;
        /// <summary>
        /// One cached glow set per pantograph slot 0 to 3, rebuilt only when its contact point
        /// moves.
        /// </summary>
        private readonly GlowCache[] GlowCaches = new GlowCache[4];
        private Material CoreMaterial;
        private Material HaloMaterial;
        /// <summary>
        /// Streak of the most recent arc, replaced by each trigger and drawn only while
        /// ArcTimeRemaining is positive.
        /// </summary>
        private LightGlowPrimitive[] ArcStreakSegments;

        /// <summary>
        /// Seconds left of the halo and streak; CoreTimeRemaining is set longer, so the core glow
        /// stays after the halo ends.
        /// </summary>
        private float ArcTimeRemaining;
        private float CoreTimeRemaining;
        /// <summary>
        /// 1-based number of the pantograph that owns the current arc.
        /// </summary>
        private int ArcPantograph;
        private Vector3 ArcContactPoint;
        /// <summary>
        /// Countdown in seconds to the next roll for a random running arc.
        /// </summary>
        private float NextRunningArcTimer;
        private int BurstFlashesRemaining;
        private float BurstTimer;
        /// <summary>
        /// PowerCurrent1 from the previous frame, used to spot a sudden rise in current.
        /// </summary>
        private float PreviousAmps;
        /// <summary>
        /// Breaker state from the previous frame, used to spot the breaker closing.
        /// </summary>
        private CircuitBreakerState PreviousCircuitBreakerState;
        /// <summary>
        /// Blocks arcs that do not bypass it; set after each such arc and after a burst ends.
        /// </summary>
        private float ArcCooldown;
        private bool SparkSoundAvailable;
        private float SparkSoundCooldown;
        /// <summary>
        /// Last counter value seen; any change means a new power-off zone event, so no event is
        /// missed between frames.
        /// </summary>
        private int PreviousPowerOffZoneArcEventCounter;
        private int PowerOffZoneBoundaryPantograph;
        /// <summary>
        /// Extra flashes still due on PowerOffZoneBoundaryPantograph, spaced by
        /// PowerOffZoneBoundaryFlashTimer.
        /// </summary>
        private int PowerOffZoneBoundaryFlashesRemaining;
        private float PowerOffZoneBoundaryFlashTimer;

        public PantographArcController(Viewer viewer, MSTSElectricLocomotiveViewer host, MSTSElectricLocomotive locomotive, PoseableShape mainShape)
        {
            Viewer = viewer;
            Host = host;
            Locomotive = locomotive;
            MainShape = mainShape;
            // Multiplication binds tighter than XOR, so the seed is the locomotive hash times 397,
            // mixed with the tick count; sequences differ between locomotives and between runs.
            Random = new Random(locomotive.GetHashCode() * 397 ^ Environment.TickCount);
            // FreightAnimations is a non-public field of MSTSWagonViewer and is read by
            // reflection; if the field is missing, freightField is null and the controller runs
            // without freight-animation contacts.
            FieldInfo freightField = typeof(MSTSWagonViewer).GetField("FreightAnimations", BindingFlags.Instance | BindingFlags.NonPublic);
            FreightAnimations = freightField != null ? freightField.GetValue(host) as FreightAnimationsViewer : null;
            // Pantograph numbers are 1-based, so slot i holds pantograph i + 1.
            for (int i = 0; i < PreviousStates.Length; i++)
                PreviousStates[i] = GetPantographState(i + 1);
            // The first random running arc can come no sooner than 10 to 30 seconds after the
            // controller is built.
            NextRunningArcTimer = RandomRange(10f, 30f);
            // Seeding the breaker state and event counter from the live locomotive keeps a breaker
            // that is already closed, or an old counter value, from counting as a new event on the
            // first frame.
            PreviousCircuitBreakerState = GetCircuitBreakerState();
            PreviousPowerOffZoneArcEventCounter = locomotive.PowerOffZoneArcEventCounter;
            // Star.png textures the core and streak, and Bulb.png the halo; both paths are
            // relative to the viewer's content path.
            CoreMaterial = viewer.MaterialManager.Load("LightGlow", Path.Combine(Viewer.ContentPath, "..\\Content\\FX\\Star.png"));
            HaloMaterial = viewer.MaterialManager.Load("LightGlow", Path.Combine(Viewer.ContentPath, "..\\Content\\FX\\Bulb.png"));
            // Parsing shape files here keeps the first arc from stalling a frame on file reading.
            PrecachePantographTopGeometry();
        }

        /// <summary>
        /// Fills the top-geometry cache for the main shape and every freight animation shape that
        /// has a shape.
        /// </summary>
        void PrecachePantographTopGeometry()
        {
            PrecacheShapeTopGeometry(MainShape);
            if (FreightAnimations == null || FreightAnimations.Animations == null) return;
            foreach (FreightAnimationViewer animation in FreightAnimations.Animations)
            {
                if (animation == null || animation.FreightShape == null) continue;
                PrecacheShapeTopGeometry(animation.FreightShape);
            }
        }

        /// <summary>
        /// The centre found here is discarded; the call only fills TopGeometryCenters or
        /// TopGeometryMissing for each pantograph top matrix.
        /// </summary>
        void PrecacheShapeTopGeometry(PoseableShape shape)
        {
            if (shape == null || shape.SharedShape == null || shape.SharedShape.MatrixNames == null || shape.XNAMatrices == null)
                return;

            List<string> matrixNames = shape.SharedShape.MatrixNames;
            for (int i = 0; i < matrixNames.Count && i < shape.XNAMatrices.Length; i++)
            {
                // Names are uppercased first because IsPantographName and the "TOP" test are
                // case-sensitive ordinal checks.
                string name = matrixNames[i] != null ? matrixNames[i].ToUpperInvariant() : string.Empty;
                if (!IsPantographName(name) || !name.Contains("TOP"))
                    continue;
                Vector3 localCenter;
                TryGetTopGeometryLocalCentre(shape, i, out localCenter);
            }
        }

        internal void EnableSparkSound()
        {
            SparkSoundAvailable = true;
        }

        public void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
            // A zero or negative clock step, as when paused, freezes every timer and leaves
            // PreviousAmps and the breaker state alone, so a change made during the pause is still
            // seen on the next running frame.
            float dt = elapsedTime.ClockSeconds;
            if (dt <= 0f)
                return;

            // The sound cooldown runs independently of the arc cooldown, so sound can be
            // rate-limited even for arcs that bypass ArcCooldown.
            SparkSoundCooldown = Math.Max(0f, SparkSoundCooldown - dt);

            UpdatePantographTransitions();
            // Boundary and breaker arcs bypass ArcCooldown, so they run before it is decremented;
            // running arcs then see this frame's cooldown still in force.
            UpdatePowerOffZoneBoundaryArcs(dt);
            UpdateCircuitBreakerTransition();
            UpdateWinterAndRunningArcs(dt);
            ArcCooldown = Math.Max(0f, ArcCooldown - dt);
            if (ArcTimeRemaining > 0f || CoreTimeRemaining > 0f)
            {
                // The halo flag is taken before the decrement, so the frame in which the timer
                // runs out still draws the halo.
                bool showHalo = ArcTimeRemaining > 0f;
                ArcTimeRemaining = Math.Max(0f, ArcTimeRemaining - dt);
                CoreTimeRemaining = Math.Max(0f, CoreTimeRemaining - dt);
                // The contact point is looked up again each frame so the glow follows a moving
                // pantograph; if none is found nothing is drawn, but the timers still run down.
                if (TryGetPantographContactPoint(ArcPantograph, out ArcContactPoint))
                    DrawArc(frame, elapsedTime, ArcPantograph, ArcContactPoint, showHalo);
            }

            // Saved only after every update so the next frame compares against this frame's
            // current and breaker state.
            PreviousAmps = Locomotive.PowerCurrent1;
            PreviousCircuitBreakerState = GetCircuitBreakerState();
        }

        void UpdatePantographTransitions()
        {
            // At most four pantographs are tracked, matching PreviousStates.
            int count = Math.Min(4, Locomotive.Pantographs.List.Count);
            for (int pantograph = 1; pantograph <= count; pantograph++)
            {
                PantographState state = GetPantographState(pantograph);
                int index = pantograph - 1;
                PreviousStates[index] = state;
            }
        }

        void UpdatePowerOffZoneBoundaryArcs(float dt)
        {
            int counter = Locomotive.PowerOffZoneArcEventCounter;
            if (counter != PreviousPowerOffZoneArcEventCounter)
            {
                PreviousPowerOffZoneArcEventCounter = counter;
                // Bit n-1 of the mask marks pantograph n. For example, mask 5 with four
                // pantographs gives the list 1, 3, and one of them is chosen at random.
                int mask = Locomotive.PowerOffZoneArcPantographMask;
                int count = Math.Min(4, Locomotive.Pantographs.List.Count);
                int raisedCount = 0;
                for (int pantograph = 1; pantograph <= count; pantograph++)
                {
                    if ((mask & (1 << (pantograph - 1))) != 0)
                        RaisedPantographIndexes[raisedCount++] = pantograph;
                }

                if (raisedCount > 0)
                {
                    PowerOffZoneBoundaryPantograph = RaisedPantographIndexes[Random.Next(raisedCount)];
                    // The first flash is strong, bypasses the cooldown and allows a pantograph
                    // that is already lowering to count as a contact.
                    TriggerArc(PowerOffZoneBoundaryPantograph, true, true, true);
                    // Random.Next excludes its upper bound, so 1 or 2 follow-up flashes come after
                    // the first one.
                    PowerOffZoneBoundaryFlashesRemaining = Random.Next(1, 3);
                    PowerOffZoneBoundaryFlashTimer = RandomRange(0.07f, 0.14f);
                }
            }

            // Follow-ups stay on the same pantograph; a new event before they finish replaces the
            // pantograph, the count and the timer.
            if (PowerOffZoneBoundaryFlashesRemaining > 0)
            {
                PowerOffZoneBoundaryFlashTimer -= dt;
                if (PowerOffZoneBoundaryFlashTimer <= 0f)
                {
                    TriggerArc(PowerOffZoneBoundaryPantograph, true, true, true);
                    PowerOffZoneBoundaryFlashesRemaining--;
                    PowerOffZoneBoundaryFlashTimer = RandomRange(0.07f, 0.16f);
                }
            }
        }

        void UpdateCircuitBreakerTransition()
        {
            // Fires only on the frame the breaker changes to Closed from any other state.
            if (GetCircuitBreakerState() == CircuitBreakerState.Closed && PreviousCircuitBreakerState != CircuitBreakerState.Closed)
            {
                int raisedPantographs = GetRaisedPantographs();
                if (raisedPantographs > 0)
                {
                    // Chance = 0.7 plus up to 0.15 for precipitation plus 0.1 for icing, capped at
                    // 0.95. For example, intensity 0.25 gives weatherFactor 0.5 and chance 0.775,
                    // or 0.875 with icing. Any intensity of 0.5 or more saturates the weather
                    // term.
                    float chance = 0.7f;
                    float weatherFactor = Microsoft.Xna.Framework.MathHelper.Clamp(Locomotive.Simulator.Weather.PricipitationIntensityPPSPM2 * 2f, 0f, 1f);
                    if (weatherFactor > 0f)
                        chance += 0.15f * weatherFactor;
                    if (IsIcingCondition())
                        chance += 0.1f;

                    if (Random.NextDouble() < Math.Min(0.95f, chance))
                        TriggerArc(RaisedPantographIndexes[Random.Next(raisedPantographs)], true);
                }
            }
        }

        void UpdateWinterAndRunningArcs(float dt)
        {
            int raisedPantographs = GetRaisedPantographs();
            // With no raised pantograph or an open breaker, any burst is cancelled and the next
            // roll is pushed 8 to 20 seconds out.
            if (raisedPantographs == 0 || !IsCircuitBreakerClosed())
            {
                BurstFlashesRemaining = 0;
                NextRunningArcTimer = RandomRange(8f, 20f);
                return;
            }

            float current = Math.Max(0f, Locomotive.PowerCurrent1);
            // A MaxCurrentA of 1 A or less counts as unset, and 700 A is used instead; load is
            // clamped to 0 to 1.25.
            float locomotiveMaxCurrent = Locomotive.MaxCurrentA > 1f ? Locomotive.MaxCurrentA : 700f;
            float currentLoad = Microsoft.Xna.Framework.MathHelper.Clamp(current / locomotiveMaxCurrent, 0f, 1.25f);
            // Below 10 % load or 20 A there are no arcs; Math.Max only ever lengthens the timer,
            // so light load holds the next roll at least 8 to 20 seconds away.
            if (currentLoad < 0.1f || current < 20f)
            {
                BurstFlashesRemaining = 0;
                NextRunningArcTimer = Math.Max(NextRunningArcTimer, RandomRange(8f, 20f));
                return;
            }

            bool icing = IsIcingCondition();
            // Checks one frame step only. With 700 A max, the previous frame must be under 126 A
            // and this frame over 294 A.
            bool rapidCurrentIncrease = PreviousAmps < locomotiveMaxCurrent * 0.18f && current > locomotiveMaxCurrent * 0.42f;

            if (icing && rapidCurrentIncrease && BurstFlashesRemaining == 0 && ArcCooldown <= 0f)
                StartBurst(2, 3);

            // Burst flashes bypass the cooldown, and the early return skips the random roll for as
            // long as the burst lasts.
            if (BurstFlashesRemaining > 0)
            {
                BurstTimer -= dt;
                if (BurstTimer <= 0f)
                {
                    TriggerArc(RaisedPantographIndexes[Random.Next(raisedPantographs)], true);
                    BurstFlashesRemaining--;
                    BurstTimer = RandomRange(0.1f, 0.3f);
                    if (BurstFlashesRemaining == 0)
                    {
                        // After the last burst flash, the cooldown and the next-roll timer both
                        // push further arcs back.
                        ArcCooldown = RandomRange(2.5f, 6f);
                        NextRunningArcTimer = RandomRange(8f, 24f);
                    }
                }
                return;
            }

            // The timer keeps counting below zero while an arc or the cooldown is active, so the
            // roll happens on the first frame that both are clear.
            NextRunningArcTimer -= dt;
            if (NextRunningArcTimer > 0f || ArcTimeRemaining > 0f || ArcCooldown > 0f)
                return;

            float precipitation = Microsoft.Xna.Framework.MathHelper.Clamp(Locomotive.Simulator.Weather.PricipitationIntensityPPSPM2 * 2f, 0f, 1f);
            bool stormWeather = Locomotive.Simulator.WeatherType == WeatherType.Rain;
            bool snowWeather = Locomotive.Simulator.WeatherType == WeatherType.Snow;
            // Load 0.1 to 1.0 maps to 0 to 1, giving a base chance of 0.025 to 0.185. For example,
            // load 0.55 gives 0.105; in snow with precipitation 0.5, that is multiplied by 3.2 to
            // give 0.336.
            float loadFactor = Microsoft.Xna.Framework.MathHelper.Clamp((currentLoad - 0.1f) / 0.9f, 0f, 1f);
            float faultChance = 0.025f + loadFactor * 0.16f;
            if (stormWeather)
                faultChance *= 1.8f + precipitation * 1.2f;
            else if (snowWeather)
                faultChance *= 2.4f + precipitation * 1.6f;

            if (icing)
            {
                // The cold factor is 0 at 1 °C and 1 at −8 °C, so the icing multiplier is 1.5 to
                // 3, plus up to 1 for precipitation; the result is capped at 0.88.
                float coldFactor = Microsoft.Xna.Framework.MathHelper.Clamp((1.0f - Locomotive.CarOutsideTempC) / 9f, 0f, 1f);
                faultChance *= 1.5f + coldFactor * 1.5f + precipitation;
            }

            faultChance = Microsoft.Xna.Framework.MathHelper.Clamp(faultChance, 0f, 0.88f);

            if (Random.NextDouble() < faultChance)
                TriggerArc(RaisedPantographIndexes[Random.Next(raisedPantographs)]);

            // Icing rolls most often, rain or snow next, and clear weather least often.
            if (icing)
                NextRunningArcTimer = RandomRange(1.8f, 6.5f);
            else if (stormWeather || snowWeather)
                NextRunningArcTimer = RandomRange(4f, 14f);
            else
                NextRunningArcTimer = RandomRange(12f, 38f);
        }

        bool IsIcingCondition()
        {
            float temp = Locomotive.CarOutsideTempC;

            // Above 1.5 °C there is never icing. At or below it, icing needs rain or snow,
            // precipitation over 0.005, or a dry frost at −4 °C or lower.
            if (temp > 1.5f)
                return false;

            float precipitation = Locomotive.Simulator.Weather.PricipitationIntensityPPSPM2;

            return Locomotive.Simulator.WeatherType == WeatherType.Rain ||
                   Locomotive.Simulator.WeatherType == WeatherType.Snow ||
                   precipitation > 0.005f ||
                   temp <= -4f;
        }

        CircuitBreakerState GetCircuitBreakerState()
        {
            // A locomotive without a power supply or breaker reads as Open, which turns off
            // breaker-closing arcs and running arcs.
            return Locomotive.PowerSupply != null && Locomotive.PowerSupply.CircuitBreaker != null
                ? Locomotive.PowerSupply.CircuitBreaker.State
                : CircuitBreakerState.Open;
        }

        bool IsCircuitBreakerClosed()
        {
            return GetCircuitBreakerState() == CircuitBreakerState.Closed;
        }

        void StartBurst(int minFlashes, int maxFlashes)
        {
            // Random.Next excludes its upper bound, so the +1 makes maxFlashes reachable; the
            // first flash follows after 0.04 to 0.12 seconds.
            BurstFlashesRemaining = Random.Next(minFlashes, maxFlashes + 1);
            BurstTimer = RandomRange(0.04f, 0.12f);
        }

        void TriggerArc(int pantograph, bool bypassCooldown = false, bool allowLowering = false, bool strong = false)
        {
            // bypassCooldown ignores ArcCooldown and also leaves it unset; allowLowering lets
            // freight-animation pantographs 3 and 4 supply a contact while lowering; strong
            // lengthens the glow and picks the arcing sound.
            if (!bypassCooldown && ArcCooldown > 0f)
                return;

            Vector3 contactPoint;
            // With no contact point, nothing changes and no sound is raised.
            if (!TryGetPantographContactPoint(pantograph, out contactPoint, allowLowering))
                return;

            ArcPantograph = pantograph;
            ArcContactPoint = contactPoint;
            ArcTimeRemaining = strong ? RandomRange(0.07f, 0.12f) : RandomRange(0.03f, 0.08f);
            BuildArcStreak(contactPoint);
            // The halo timer is replaced, but the core timer only grows, so a short arc cannot cut
            // off a longer core glow still running.
            CoreTimeRemaining = Math.Max(CoreTimeRemaining, strong ? RandomRange(0.16f, 0.22f) : RandomRange(0.10f, 0.14f));
            if (!bypassCooldown)
                ArcCooldown = RandomRange(0.4f, 0.7f);

            // Sound needs EnableSparkSound to have been called and the sound cooldown to be clear,
            // giving at most one event per 0.18 s after a strong arc or 0.10 s after a weak one.
            if (SparkSoundAvailable && SparkSoundCooldown <= 0f)
            {
                Locomotive.SignalEvent(strong ? Event.PantographArcing : Event.PantographSparking);
                SparkSoundCooldown = strong ? 0.18f : 0.10f;
            }
        }

        void DrawArc(RenderFrame frame, ElapsedTime elapsedTime, int pantograph, Vector3 localContact, bool showHalo)
        {
            // All glows are placed in car-local coordinates and drawn through the camera-relative
            // car matrix.
            GlowCache cache = GetOrCreateGlow(pantograph, localContact);
            Matrix carRenderMatrix = GetCarRenderMatrix();

            // The six core faces are drawn whenever either timer is running; the streak, halo and
            // light cones need the halo timer.
            if (cache.CoreFaces != null)
            {
                for (int face = 0; face < cache.CoreFaces.Length; face++)
                {
                    LightGlowPrimitive core = cache.CoreFaces[face];
                    if (core != null)
                    {
                        core.PrepareFrame(frame, elapsedTime);
                        frame.AddPrimitive(CoreMaterial, core, RenderPrimitiveGroup.Lights, ref carRenderMatrix);
                    }
                }
            }

            if (showHalo && ArcStreakSegments != null)
            {
                for (int segment = 0; segment < ArcStreakSegments.Length; segment++)
                {
                    LightGlowPrimitive arcSegment = ArcStreakSegments[segment];
                    if (arcSegment != null)
                    {
                        arcSegment.PrepareFrame(frame, elapsedTime);
                        frame.AddPrimitive(CoreMaterial, arcSegment, RenderPrimitiveGroup.Lights, ref carRenderMatrix);
                    }
                }
            }

            // A front position past a tunnel start counts as being in a tunnel.
            bool isInTunnel = Locomotive.CarTunnelData.FrontPositionBeyondStartOfTunnel.HasValue;

            if (!showHalo)
                return;

            // Scale the soft contact halo with the day and overcast lighting; full strength in tunnels.
            float dayFactor = Microsoft.Xna.Framework.MathHelper.Clamp(Locomotive.Simulator.DayTimeAmbientLightCoef, 0.5f, 1.0f);
            float overcastFactor = Microsoft.Xna.Framework.MathHelper.Clamp(Locomotive.Simulator.OvercastAmbientLightCoef, 0.65f, 1.0f);
            // Full daylight with no overcast gives 0 and no halo; at night dayFactor clamps to
            // 0.5, giving 0.825; a full-day overcast at 0.65 gives about 0.30. The halo is drawn
            // only when the result is 0.05 or more.
            float ambientAdaptation = isInTunnel
                ? 1.0f
                : Microsoft.Xna.Framework.MathHelper.Clamp((1.0f - dayFactor) * 1.65f + (1.0f - overcastFactor) * 0.85f, 0.0f, 1.0f);

            if (ambientAdaptation < 0.05f)
                return;

            cache.Halo.PrepareFrame(frame, elapsedTime);
            frame.AddPrimitive(HaloMaterial, cache.Halo, RenderPrimitiveGroup.Lights, ref carRenderMatrix);

            // The light cones use the same adaptation value as their intensity, so they dim and
            // vanish together with the halo.
            RegisterShortRangeArcLight(localContact, carRenderMatrix, ambientAdaptation);
        }

        void BuildArcStreak(Vector3 contact)
        {
            // 4 to 6 segments along a drop of 0.12 to 0.28 below the contact point.
            int segmentCount = Random.Next(4, 7);
            float length = RandomRange(0.12f, 0.28f);
            ArcStreakSegments = new LightGlowPrimitive[segmentCount];
            for (int seg = 0; seg < segmentCount; seg++)
            {
                // segPos runs from 0 at the contact to 1 at the bottom. With 5 segments it is 0,
                // 0.25, 0.5, 0.75 and 1, and brightness is 0.65, 0.825, 1, 0.825 and 0.65, which
                // also scales each segment's size.
                float segPos = segmentCount == 1 ? 0.0f : seg / (float)(segmentCount - 1);
                float brightness = 1.0f - Math.Abs(segPos * 2.0f - 1.0f) * 0.35f;
                Vector3 segmentPosition = contact;
                // Move only a short distance below the contact point, with a slight random offset.
                segmentPosition.Y -= length * segPos;
                // Sideways jitter of up to ±0.025 is scaled from 0.35 at the top to 1.35 at the
                // bottom, so the streak fans out as it falls.
                segmentPosition.X += RandomRange(-0.025f, 0.025f) * (0.35f + segPos);
                segmentPosition.Z += RandomRange(-0.025f, 0.025f) * (0.35f + segPos);
                float size = RandomRange(0.035f, 0.055f) * brightness;
                // Red is fixed at 255, with green 245 to 255 and blue 238 to 255, since
                // Random.Next excludes 256.
                byte blue = (byte)Random.Next(238, 256);
                byte green = (byte)Random.Next(245, 256);
                Color color = new Color((byte)255, green, blue);
                ArcStreakSegments[seg] = CreateGlow(segmentPosition, size, color, CoreMaterial);
            }
        }

        GlowCache GetOrCreateGlow(int pantograph, Vector3 position)
        {
            // Clamping to slots 0 to 3 keeps the array index in range; pantograph numbers outside
            // 1 to 4 share the end slots.
            int index = Math.Max(0, Math.Min(3, pantograph - 1));
            GlowCache cache = GlowCaches[index];
            // Cache one glow set per pantograph and rebuild it only when the contact point moves.
            if (cache == null || Vector3.DistanceSquared(cache.Position, position) > 0.01f)
            {
                cache = new GlowCache();
                cache.Position = position;
                // Six copies of the core glow face forward, backward and to both sides by azimuth,
                // and up and down by elevation, so the core is seen from any angle.
                cache.CoreFaces = new LightGlowPrimitive[]
                {
                    CreateGlow(position, 0.42f, new Color(255, 255, 255), CoreMaterial),
                    CreateGlow(position, 0.42f, new Color(255, 255, 255), CoreMaterial, 180.0f),
                    CreateGlow(position, 0.42f, new Color(255, 255, 255), CoreMaterial, 90.0f),
                    CreateGlow(position, 0.42f, new Color(255, 255, 255), CoreMaterial, -90.0f),
                    CreateGlow(position, 0.42f, new Color(255, 255, 255), CoreMaterial, 0f, 90.0f),
                    CreateGlow(position, 0.42f, new Color(255, 255, 255), CoreMaterial, 0f, -90.0f)
                };
                // A light-blue, partly transparent halo slightly smaller than the core.
                cache.Halo = CreateGlow(position, 0.36f, new Color(135, 206, 250, 210), HaloMaterial);
                GlowCaches[index] = cache;
            }

            return cache;
        }

        LightGlowPrimitive CreateGlow(Vector3 position, float radius, Color color, Material material, float azimuthDeg = 0.0f, float elevationDeg = 0.0f)
        {
            // The light's Z axis runs opposite to the contact point's; a Z that rounds to zero is
            // moved to 0.001.
            position.Z = -position.Z;

            if (Math.Abs(position.Z) < 0.001f)
                position.Z = 0.001f;

            // The colour is passed packed, and the azimuth goes in the Y part of the direction
            // vector.
            LightState lightState = new LightState(color.PackedValue, position, new Vector3(0.0f, azimuthDeg, 0.0f), 150.0f, radius);
            lightState.Elevation = new Vector3(0.0f, elevationDeg, 0.0f);
            Light light = new Light(9000, LightType.Glow, LightHandleCondition.Always, LightControlCondition.None, new List<LightState> { lightState });
            // Each glow draws through the host's light drawer with the given material.
            return new LightGlowPrimitive(Host.lightDrawer, Viewer.RenderProcess, light) { LightGlowMaterial = material };
        }

        void RegisterShortRangeArcLight(Vector3 localContact, Matrix carRenderMatrix, float intensity)
        {
            // The lamp point is placed with the camera-relative render matrix; TransformNormal
            // ignores translation, so the directions use only the locomotive's rotation.
            Vector3 lampWorld = Vector3.Transform(localContact, carRenderMatrix);
            // A pale blue colour scaled by the halo's ambient adaptation.
            Vector4 colour = new Vector4(0.55f, 0.78f, 1.0f, 1.0f) * intensity;
            Vector3[] axes = new Vector3[]
            {
                Vector3.Up, Vector3.Down, Vector3.Left,
                Vector3.Right, Vector3.Forward, Vector3.Backward
            };
            // Six cones along the car's own axes light the surroundings in every direction from
            // the one contact point.
            for (int i = 0; i < axes.Length; i++)
            {
                Vector3 direction = Vector3.TransformNormal(axes[i], Locomotive.WorldPosition.XNAMatrix);
                if (direction.LengthSquared() > 0.0001f)
                    direction.Normalize();
                Viewer.RegisterActiveLightCone(lampWorld, direction, colour, 7.5f, -0.05f);
            }
        }

        Matrix GetCarRenderMatrix()
        {
            // Positions are made relative to the camera's tile. For example, a locomotive on tile
            // X 5 with the camera on tile X 3 is shifted by 4096 on X; tile Z is negated to match
            // the XNA Z axis.
            int tileX = Locomotive.WorldPosition.TileX - Viewer.Camera.TileX;
            int tileZ = Locomotive.WorldPosition.TileZ - Viewer.Camera.TileZ;
            Matrix tileMatrix = Matrix.CreateTranslation(tileX * 2048, 0, -tileZ * 2048);
            return Locomotive.WorldPosition.XNAMatrix * tileMatrix;
        }

        PantographState GetPantographState(int pantograph)
        {
            // Out-of-range numbers read as Down instead of indexing past the list; the Pantographs
            // indexer is 1-based.
            if (pantograph < 1 || pantograph > Locomotive.Pantographs.List.Count)
                return PantographState.Down;
            return Locomotive.Pantographs[pantograph].State;
        }

        int GetRaisedPantographs()
        {
            int raised = 0;
            // Fills the shared scratch list with the raised pantographs among the first four and
            // returns how many there are.
            int count = Math.Min(4, Locomotive.Pantographs.List.Count);
            for (int pantograph = 1; pantograph <= count; pantograph++)
            {
                if (Locomotive.Pantographs[pantograph].State == PantographState.Up)
                    RaisedPantographIndexes[raised++] = pantograph;
            }
            return raised;
        }

        bool TryGetPantographContactPoint(int pantograph, out Vector3 contact, bool allowLowering = false)
        {
            PantographState state = GetPantographState(pantograph);

            // Pantographs 3 and 4 may be freight animations; use their top geometry when present.
            if ((pantograph == 3 || pantograph == 4) &&
                (state == PantographState.Up || (allowLowering && state == PantographState.Lowering)))
            {
                Vector3 vectronAnimContact;
                if (TryGetVectronFreightAnimContact(pantograph, out vectronAnimContact))
                {
                    contact = vectronAnimContact;
                    return true;
                }
            }

            List<Vector3> candidates = new List<Vector3>();
            // Candidates come from every pantograph top in the main shape, whichever pantograph
            // was asked for; the state check applies only to the freight-animation lookup.
            CollectPhysicalPantographContacts(MainShape, candidates);

            if (candidates.Count == 0)
            {
                contact = Vector3.Zero;
                return false;
            }

            float wireHeight = Locomotive.Simulator.WireHeigth;
            // Candidates close to the wire height are chosen at random. For example, a best gap of
            // 0.02 gives a limit of 0.07 and accepts gaps up to 0.09; a best gap of 0.3 gives a
            // limit of 0.2 and accepts gaps up to 0.5. The closest candidate always passes.
            if (wireHeight > 0.5f)
            {
                float bestVerticalDelta = float.MaxValue;
                for (int i = 0; i < candidates.Count; i++)
                    bestVerticalDelta = Math.Min(bestVerticalDelta, Math.Abs(candidates[i].Y - wireHeight));

                List<Vector3> touchingWire = new List<Vector3>();
                float limit = Math.Max(0.06f, Math.Min(0.2f, bestVerticalDelta + 0.05f));
                for (int i = 0; i < candidates.Count; i++)
                {
                    if (Math.Abs(candidates[i].Y - wireHeight) <= bestVerticalDelta + limit)
                        touchingWire.Add(candidates[i]);
                }

                if (touchingWire.Count > 0)
                {
                    contact = touchingWire[touchingWire.Count == 1 ? 0 : Random.Next(touchingWire.Count)];
                    return true;
                }
            }

            // With a wire height of 0.5 or less, the highest candidate is used.
            int bestIndex = 0;
            for (int i = 1; i < candidates.Count; i++)
            {
                if (candidates[i].Y > candidates[bestIndex].Y)
                    bestIndex = i;
            }

            contact = candidates[bestIndex];
            return true;
        }

        // Locates the top geometry contact of a pantograph (P3 or P4) in the freight animations.
        bool TryGetVectronFreightAnimContact(int pantograph, out Vector3 contact)
        {
            contact = Vector3.Zero;
            // Searches each freight animation in order and uses the first one that fully matches.
            if (FreightAnimations == null || FreightAnimations.Animations == null)
                return false;

            foreach (FreightAnimationViewer animation in FreightAnimations.Animations)
            {
                if (animation == null || animation.FreightShape == null)
                    continue;
                AnimatedShape freightShape = animation.FreightShape;
                if (freightShape.SharedShape == null || freightShape.SharedShape.MatrixNames == null)
                    continue;

                List<string> names = freightShape.SharedShape.MatrixNames;
                int topIndex = -1, midIndex = -1;
                int bottomCount = 0;
                // Only names starting with "PANTOGRAPH" whose number equals the requested
                // pantograph are counted; a later TOP match replaces an earlier one.
                for (int i = 0; i < names.Count && i < freightShape.XNAMatrices.Length; i++)
                {
                    string upper = names[i] != null ? names[i].ToUpperInvariant() : string.Empty;
                    if (!upper.StartsWith("PANTOGRAPH", StringComparison.Ordinal))
                        continue;
                    if (ExtractPantographNumber(upper) != pantograph)
                        continue;
                    if (upper.Contains("TOP"))
                        topIndex = i;
                    else if (upper.Contains("MIDDLE") || upper.Contains("MID"))
                        midIndex = i;
                    else if (upper.Contains("BOTTOM") || upper.Contains("BOT"))
                        bottomCount++;
                }

                // A pantograph counts only when its top, middle and at least one bottom part are
                // all present in the same animation shape.
                if (topIndex >= 0 && midIndex >= 0 && bottomCount > 0)
                {
                    if (TryGetTopGeometryContact(freightShape, topIndex, out contact))
                        return true;
                }
            }

            return false;
        }

        void CollectPhysicalPantographContacts(PoseableShape shape, List<Vector3> candidates)
        {
            if (shape == null || shape.SharedShape == null || shape.SharedShape.MatrixNames == null || shape.XNAMatrices == null)
                return;

            List<string> matrixNames = shape.SharedShape.MatrixNames;
            int topContacts = 0;
            // Every pantograph top matrix that yields a contact becomes a candidate.
            for (int index = 0; index < matrixNames.Count && index < shape.XNAMatrices.Length; index++)
            {
                string name = matrixNames[index] != null ? matrixNames[index].ToUpperInvariant() : string.Empty;
                if (!IsPantographName(name) || !name.Contains("TOP"))
                    continue;

                Vector3 geometryContact;
                if (TryGetTopGeometryContact(shape, index, out geometryContact))
                {
                    candidates.Add(geometryContact);
                    topContacts++;
                }
            }

            if (topContacts > 0)
                return;

            // With no top parts, the single highest origin among all pantograph-named matrices is
            // used, composed through the hierarchy.
            bool hasHighest = false;
            Vector3 highestFallback = Vector3.Zero;
            for (int index = 0; index < matrixNames.Count && index < shape.XNAMatrices.Length; index++)
            {
                string name = matrixNames[index] != null ? matrixNames[index].ToUpperInvariant() : string.Empty;
                if (!IsPantographName(name))
                    continue;

                Vector3 origin = GetShapeProduct(shape, index).Translation;
                if (!hasHighest || origin.Y > highestFallback.Y)
                {
                    highestFallback = origin;
                    hasHighest = true;
                }
            }

            if (hasHighest)
                candidates.Add(highestFallback);
        }

        bool TryGetTopGeometryContact(PoseableShape shape, int topIndex, out Vector3 contact)
        {
            contact = Vector3.Zero;
            Vector3 localCenter;
            // Without a cached or parsed centre, the top matrix's origin is used; false is
            // returned only when the index is outside the matrix array.
            if (!TryGetTopGeometryLocalCentre(shape, topIndex, out localCenter))
            {
                if (shape == null || shape.XNAMatrices == null || topIndex < 0 || topIndex >= shape.XNAMatrices.Length)
                    return false;
                contact = GetShapeProduct(shape, topIndex).Translation;
                return true;
            }
            // The geometry centre is carried from shape-local space through the composed matrix
            // chain.
            contact = Vector3.Transform(localCenter, GetShapeProduct(shape, topIndex));
            return true;
        }

        bool TryGetTopGeometryLocalCentre(PoseableShape runtimeShape, int topIndex, out Vector3 centre)
        {
            centre = Vector3.Zero;
            if (runtimeShape == null || runtimeShape.SharedShape == null || string.IsNullOrEmpty(runtimeShape.SharedShape.FilePath))
                return false;

            // The key joins the shape path with the matrix index, so each pantograph top of a
            // shape is cached on its own.
            string cacheKey = runtimeShape.SharedShape.FilePath + "|" + topIndex.ToString();
            if (TopGeometryCenters.TryGetValue(cacheKey, out centre))
                return true;
            if (TopGeometryMissing.Contains(cacheKey))
                return false;

            try
            {
                // Any exception while reading or walking the file is caught below and marks the
                // key as missing.
                ShapeFile file = new ShapeFile(runtimeShape.SharedShape.FilePath, true);
                if (file.shape == null || file.shape.lod_controls.Count == 0)
                {
                    TopGeometryMissing.Add(cacheKey);
                    return false;
                }

                List<Vector3> localPoints = new List<Vector3>();
                float maxY = float.MinValue;

                // Every LOD is walked, keeping primitives whose vertex state is bound to the top
                // matrix.
                foreach (lod_control lod in file.shape.lod_controls)
                {
                    foreach (distance_level level in lod.distance_levels)
                    {
                        foreach (sub_object subObject in level.sub_objects)
                        {
                            foreach (primitive primitive in subObject.primitives)
                            {
                                if (primitive.prim_state_idx < 0 || primitive.prim_state_idx >= file.shape.prim_states.Count)
                                    continue;
                                prim_state primState = file.shape.prim_states[primitive.prim_state_idx];
                                if (primState.ivtx_state < 0 || primState.ivtx_state >= file.shape.vtx_states.Count)
                                    continue;
                                vtx_state vertexState = file.shape.vtx_states[primState.ivtx_state];
                                if (vertexState.imatrix != topIndex)
                                    continue;

                                foreach (vertex_idx triangle in primitive.indexed_trilist.vertex_idxs)
                                {
                                    int[] indexes = new int[] { triangle.a, triangle.b, triangle.c };
                                    for (int i = 0; i < indexes.Length; i++)
                                    {
                                        int vertexIndex = indexes[i];
                                        if (vertexIndex < 0 || vertexIndex >= subObject.vertices.Count)
                                            continue;
                                        vertex geometryVertex = subObject.vertices[vertexIndex];
                                        if (geometryVertex.ipoint < 0 || geometryVertex.ipoint >= file.shape.points.Count)
                                            continue;
                                        point geometryPoint = file.shape.points[geometryVertex.ipoint];
                                        // Shape Z is negated here, matching the sign CreateGlow
                                        // flips back.
                                        Vector3 localPoint = new Vector3(geometryPoint.X, geometryPoint.Y, -geometryPoint.Z);
                                        localPoints.Add(localPoint);
                                        maxY = Math.Max(maxY, localPoint.Y);
                                    }
                                }
                            }
                        }
                    }
                }

                if (localPoints.Count == 0)
                {
                    TopGeometryMissing.Add(cacheKey);
                    return false;
                }

                // Averages the points within 0.12 of the highest one. For example, Y values 4.90,
                // 4.95, 5.00 and 3.20 give a cutoff of 4.88, so the first three are averaged.
                float cutoff = maxY - 0.12f;
                Vector3 sum = Vector3.Zero;
                int count = 0;
                for (int i = 0; i < localPoints.Count; i++)
                {
                    if (localPoints[i].Y < cutoff)
                        continue;
                    sum += localPoints[i];
                    count++;
                }

                if (count == 0)
                {
                    TopGeometryMissing.Add(cacheKey);
                    return false;
                }

                centre = sum / count;
                TopGeometryCenters[cacheKey] = centre;
                return true;
            }
            catch
            {
                TopGeometryMissing.Add(cacheKey);
                return false;
            }
        }

        /// <summary>
        /// Expects the shape, its shared shape, matrix names and matrices to be non-null. It
        /// returns the first pantograph matrix containing token whose number matches; a
        /// physicalNumber of 0 or less takes the first match, and if no number matches, the first
        /// token match is returned, or −1.
        /// </summary>
        static int FindPhysicalPantographPart(PoseableShape shape, string token, int physicalNumber)
        {
            List<string> matrixNames = shape.SharedShape.MatrixNames;
            int fallback = -1;
            for (int index = 0; index < matrixNames.Count && index < shape.XNAMatrices.Length; index++)
            {
                string name = matrixNames[index] != null ? matrixNames[index].ToUpperInvariant() : string.Empty;
                if (!IsPantographName(name) || !name.Contains(token))
                    continue;

                if (fallback < 0)
                    fallback = index;

                if (physicalNumber <= 0 || ExtractPantographNumber(name) == physicalNumber)
                    return index;
            }
            return fallback;
        }

        static bool IsPantographName(string name)
        {
            // Callers pass uppercased names, since the checks are ordinal and case-sensitive.
            return name.StartsWith("PANTO", StringComparison.Ordinal) || name.StartsWith("PANTOGRAPH", StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads a single digit 1 to 9 after the first token found, in the order TOP, MIDDLE, MID,
        /// BOTTOM, BOT; if none follows, the first digit anywhere is used; if there is none, 0. For
        /// example, "PANTOGRAPHTOP2" gives 2, "PANTO1_TOP" gives 1, and "PANTOGRAPH10TOP" gives 1.
        /// </summary>
        static int ExtractPantographNumber(string name)
        {
            string upper = (name ?? string.Empty).ToUpperInvariant();
            string[] tokens = new string[] { "TOP", "MIDDLE", "MID", "BOTTOM", "BOT" };
            for (int i = 0; i < tokens.Length; i++)
            {
                int tokenIndex = upper.IndexOf(tokens[i], StringComparison.Ordinal);
                if (tokenIndex >= 0)
                {
                    for (int digitIndex = tokenIndex + tokens[i].Length; digitIndex < upper.Length; digitIndex++)
                    {
                        if (upper[digitIndex] >= '1' && upper[digitIndex] <= '9')
                            return upper[digitIndex] - '0';
                    }
                }
            }

            for (int digitIndex = 0; digitIndex < upper.Length; digitIndex++)
            {
                if (upper[digitIndex] >= '1' && upper[digitIndex] <= '9')
                    return upper[digitIndex] - '0';
            }

            return 0;
        }

        /// <summary>
        /// Multiplies the matrix by each ancestor's matrix in turn, child first as XNA's row
        /// vectors need, to get the shape-relative transform.
        /// </summary>
        static Matrix GetShapeProduct(PoseableShape shape, int index)
        {
            Matrix product = shape.XNAMatrices[index];
            int parent = GetParent(shape, index);
            int guard = 0;
            // The guard caps the walk at the matrix count, so a cyclic hierarchy cannot loop
            // forever; a node that is its own parent ends the walk.
            while (parent >= 0 && parent < shape.XNAMatrices.Length && parent != index && guard++ < shape.XNAMatrices.Length)
            {
                product = product * shape.XNAMatrices[parent];
                int nextParent = GetParent(shape, parent);
                if (nextParent == parent)
                    break;
                parent = nextParent;
            }
            return product;
        }

        static int GetParent(PoseableShape shape, int index)
        {
            // −1 means no parent: there is no hierarchy, the index is out of range, or the stored
            // parent falls outside the matrix array.
            if (shape.Hierarchy == null || index < 0 || index >= shape.Hierarchy.Length)
                return -1;

            int parent = shape.Hierarchy[index];
            return parent >= 0 && parent < shape.XNAMatrices.Length ? parent : -1;
        }

        float RandomRange(float min, float max)
        {
            // Uniform over [min, max), since NextDouble never returns 1.
            return min + (float)Random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Passes the mark on to both glow materials the controller loaded.
        /// </summary>
        public void Mark()
        {
            if (CoreMaterial != null) CoreMaterial.Mark();
            if (HaloMaterial != null) HaloMaterial.Mark();
        }

        /// <summary>
        /// One pantograph's six core faces and halo, with the contact position they were built at.
        /// </summary>
        sealed class GlowCache
        {
            public Vector3 Position;
            public LightGlowPrimitive[] CoreFaces;
            public LightGlowPrimitive Halo;
        }
    }
}
