using System;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Formats.OR;
using Norvelin.Parsers.Msts;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    /// <summary>
    /// Cab view head motion: zoom, shift and roll of the 2D cab display, and eye offsets
    /// and rotations for the 3D in-cab camera.
    /// </summary>
    public class CabHeadMotion
    {
        // ---------------- 2D "FOV" zoom (pivot-scaled drawing) -----------------
        // Steady zoom-in level (mild / pleasant).
        public static float BaseZoom = 1.055f;
        // Max zoom added on ACCELERATION (straight-on only).
        public static float AccelZoomRange = 0.03f;
        // Acceleration response is scaled by this factor.
        public static float AccelBackFactor = 0.5f;
        // Lateral shift per unit of longitudinal response in side views.
        public static float SideShiftRange = 0.022f;

        // Acceleration level that produces the FULL zoom-in effect (m/s²).
        public static float AccelForFullZoomMpSS = 0.7f;
        // Braking level that produces the FULL zoom-out effect (m/s² magnitude).
        public static float BrakeForFullZoomMpSS = 1.2f;

        // Exponential response for BRAKING zoom-out: a small brake barely moves it,
        // responding progressively to a big deceleration.
        public static float BrakeCurveExponent = 2f;

        public static float ZoomFrequencyHz = 1.75f;
        public static float ZoomDamping = 0.65f;          // the main damper knob

        public static float AccelSmoothingS = 0.1f;       // (s)

        // ---------------- 2D VIBRATION ---------------
        public static float VibrationIntensity = 1f;          // gain on the consist's vibration output
        public static float MaxVibShiftX = 0.006f;            // soft-cap lateral shift
        public static float MaxVibShiftY = 0.0035f;           // soft-cap vertical shift
        public static float VibrationSmoothingS = 0.06f;      // body smoothing (s)

        // ---------------- 2D head: independent LATERAL sway -----------------
        public static float HeadFrequencyHz = 2.2f;
        public static float HeadDamping = 0.55f;

        // ---------------- roll: driven by LATERAL acceleration -----------------
        public static float LatAccelForFullRollMpSS = 1.0f;
        public static float MaxRollRad2D = 0.012f;
        public static float MaxRollRad3D = 0.03f;

        public static float HeadRollDirection = 1f;
        public static float RollFrequencyHz = 1.1f;
        public static float RollDamping = 0.8f;          // higher: don't lag noticeably
        public static float YawSmoothingS = 0.25f;

        // ============================= render state =============================
        public static Matrix Current = Matrix.Identity;
        public static Matrix ProjectionTransform = Matrix.Identity;

        private const float SwayPerMeter = 1.5f;
        private const float RollPerRad = 0.5f;
        private const float HeavePerMeter = 0.6f;
        private const float PitchPerRad = 0.2f;

        private const float YawPerRad = 0.3f;

        private static Matrix renderCurrent = Matrix.Identity;
        private static Matrix renderProjection = Matrix.Identity;

        // Geometry of the applied Current matrix (zoom+roll+translate),
        // so the screen-to-cab mapping mirrors what was applied to the cab.
        private static float currentZoom = 1f;
        private static float currentRoll = 0f;
        private static Vector2 currentCenter;
        private static Vector2 currentOffset;

        // --- dynamic 2D state ---
        private Vector2 head;
        private Vector2 headV;
        private float zoomOffset;
        private float zoomV;
        private float fade;
        private float rollS;
        private float rollV;
        private Vector3 prevFwd;
        private bool havePrevFwd;
        private float omegaLP;
        private TrainCar yawCar;
        private Vector2 bodyLP;
        private MSTSLocomotive lastLoco;

        public static Microsoft.Xna.Framework.Matrix RenderCurrent { get { return renderCurrent; } }
        public static Microsoft.Xna.Framework.Matrix RenderProjection { get { return renderProjection; } }

        public static void SetRender(Microsoft.Xna.Framework.Matrix current, Microsoft.Xna.Framework.Matrix projection)
        {
            renderCurrent = current;
            renderProjection = projection;
        }

        // ================= 3D in-cab motion =================
        public static float MaxLeanM3D = 0.05f;
        public static float MaxNodRad3D = 0.022f;
        public static float Vibration3DGain = 1f;
        public static float Head3DFrequencyHz = 2.2f;
        public static float Head3DDamping = 0.55f;
        public static float MaxEyeShift3D = 0.06f;  // soft-cap, metres
        public static float MaxEyeRot3D = 0.03f;    // soft-cap, rad

        /// <summary>3D longitudinal/nod channels (computed in Update3D from the
        /// consist signals; applied in Apply3D).</summary>
        public float LongShiftM;
        public float NodRad;

        // --- dynamic 3D state ---
        private float lon3;           // longitudinal target response
        private float lon3V;
        private float fade3;
        private TrainCar last3;
        private Vector3 latW;         // world-LATERAL accel (roll source)
        private Vector3 latWV;
        private Vector3 head3, head3V, headR3, headR3V;   // vibration eye channels
        public Vector3 EyeShiftLocal;  // body-local m
        public Vector3 EyeRotLocal;    // body-local rad

        public void Update(float elapsedS, MSTSLocomotive loco, Point displaySize, bool active, bool rearCab, int side, bool vibrationEnabled)
        {
            // Switching locomotive drops the old spring state so the new cab doesn't inherit
            // motion from the previous one.
            if (loco != lastLoco) // new rolling stock => fresh state
            {
                lastLoco = loco;
                head = headV = Vector2.Zero;
                zoomOffset = zoomV = 0f;
                fade = 0f;
                bodyLP = Vector2.Zero;
            }
            // A long frame (pause or load hitch) is treated as at most 0.1 s, so the springs never
            // take one huge step; a negative time becomes zero.
            float dt = MathHelper.Clamp(elapsedS, 0f, 0.1f);

            float omega = UpdateYawRate(loco, dt);
            // Roll from lateral acceleration (speed × yaw rate), forward view only.
            float latNorm = side == 0 && loco != null
                ? MathHelper.Clamp((loco.SpeedMpS * omega) / System.Math.Max(0.01f, LatAccelForFullRollMpSS), -1f, 1f)
                : 0f;

            // FADE in as motion begins (or the cab is entered), and OUT when
            // inactive or there is no locomotive to read values from.
            float fadeTarget = (active && loco != null) ? 1f : 0f;
            // Asymmetric fade: 0 to 1 takes 1.5 s, 1 to 0 takes 0.4 s.
            if (fade < fadeTarget)
                fade = System.Math.Min(fadeTarget, fade + dt / 1.5f); // ~1.5 s fade in
            else if (fade > fadeTarget)
                fade = System.Math.Max(fadeTarget, fade - dt / 0.4f); // ~0.4 s fade out

            // Inactive with fade still above zero falls through, so the motion fades out instead
            // of snapping. The reset published state makes ScreenToCab an identity.
            if ((!active && fade <= 0f) || loco == null || displaySize.X <= 0 || displaySize.Y <= 0)
            {
                Current = Matrix.Identity;
                ProjectionTransform = Matrix.Identity;
                currentZoom = 1f;
                currentRoll = 0f;
                currentOffset = Vector2.Zero;
                rollS = rollV = 0f;
                return;
            }

            // Vibration from the consist's head motion.
            Vector3 carRot = loco.VibrationHeadRotRad;
            Vector2 carXY = loco.VibrationHeadTransM;
            float vg = VibrationIntensity;
            Vector2 vibTarget = side == 0
                ? new Vector2(carXY.X * SwayPerMeter + carRot.Z * RollPerRad + carRot.Y * YawPerRad,
                              carXY.Y * HeavePerMeter + carRot.X * PitchPerRad) * vg
                : new Vector2(carRot.Y * YawPerRad * vg,
                              (carXY.Y * HeavePerMeter + carRot.Z * RollPerRad * HeavePerMeter) * vg);
            if (!vibrationEnabled) vibTarget = Vector2.Zero;
            // No rigid-body vibration at a standstill.
            vibTarget *= MathHelper.Clamp((System.Math.Abs(loco.SpeedMpS) - 0.1f) / 1.0f, 0f, 1f);
            // First-order low-pass with factor dt/0.06, capped at 1; at 60 fps (dt ≈ 0.0167) about
            // 0.28 of the gap is closed each frame.
            bodyLP += (vibTarget - bodyLP) * System.Math.Min(1f, dt / System.Math.Max(0.001f, VibrationSmoothingS));
            Vector2 body = bodyLP;

            float accel = CleanAccel(loco.AccelerationMpSS, loco.SpeedMpS);
            float target = LongitudinalTarget(accel);

            float K_head = MathHelper.TwoPi * HeadFrequencyHz;
            float K_zoom = MathHelper.TwoPi * ZoomFrequencyHz;

            // Small fixed substeps so the damped channels stay stable.
            int steps = System.Math.Max(1, (int)System.Math.Ceiling(dt / 0.008f));
            float h = dt / steps;
            for (int s = 0; s < steps; s++)
            {
                // Spring-damper pulling head towards body; velocity is updated before position in
                // each substep.
                Vector2 ah = K_head * K_head * (body - head) - 2f * HeadDamping * K_head * headV;
                headV += ah * h; head += headV * h;
                float az = K_zoom * K_zoom * (target - zoomOffset) - 2f * ZoomDamping * K_zoom * zoomV;
                zoomV += az * h; zoomOffset += zoomV * h;

                // Roll: independent, smoothed, damped (higher damping -> no noticeable lag)
                float K_roll = MathHelper.TwoPi * RollFrequencyHz;
                float arr = K_roll * K_roll * (latNorm - rollS) - 2f * RollDamping * K_roll * rollV;
                rollV += arr * h; rollS += rollV * h;
            }
            // A NaN would otherwise stay in the state forever, so all channels restart from rest.
            if (float.IsNaN(head.X) || float.IsNaN(head.Y) || float.IsNaN(zoomOffset) || float.IsNaN(rollS))
            {
                head = headV = Vector2.Zero; zoomOffset = zoomV = 0f; rollS = rollV = 0f;
            }

            // The head lags the body, so the view moves by the difference between them, not by the
            // raw vibration.
            Vector2 viewShift = body - head;
            viewShift.X = SoftLimit(viewShift.X, MaxVibShiftX);
            viewShift.Y = SoftLimit(viewShift.Y, MaxVibShiftY);

            // 2D FOV zoom in the forward view; lateral shift in side views.
            float zoomDelta = side == 0 ? -zoomOffset * AccelZoomRange : 0f;
            if (side != 0)
                viewShift.X += side * zoomOffset * SideShiftRange;

            // The lower bound keeps at least 1.5% overscan, so the corner radii below are never
            // negative before roll.
            float zoom = MathHelper.Clamp(BaseZoom + zoomDelta * fade, 1.015f, 1.09f);

            int baseW = displaySize.X; int baseH = displaySize.Y;

            // Bound the shift so that, after zoom and roll about the screen centre,
            // the cab's corners never uncover the display.
            float roll = rollS * MaxRollRad2D * HeadRollDirection * fade;
            // Roll is bounded by the spare zoom margin; at 1920×1080 and zoom 1.055 that is 0.6 ×
            // 0.055 × 0.5625 ≈ 0.0186 rad, above MaxRollRad2D.
            float maxRoll = HeavePerMeter * (zoom - 1f) * baseH / baseW;
            roll = MathHelper.Clamp(roll, -maxRoll, maxRoll);
            float cc = (float)System.Math.Cos(roll), ss = System.Math.Abs((float)System.Math.Sin(roll));
            // Spare half-extent: half the zoomed screen minus half the rotated screen's bounding
            // box, minus 1 px. At 1920×1080, zoom 1.055, no roll: radX ≈ 51.8 px, radY ≈ 28.7 px.
            float radX = zoom * baseW * 0.5f - (baseW * 0.5f * cc + baseH * 0.5f * ss) - 1f;
            float radY = zoom * baseH * 0.5f - (baseW * 0.5f * ss + baseH * 0.5f * cc) - 1f;
            if (radX < 0f) radX = 0f;
            if (radY < 0f) radY = 0f;
            // Independent axes: each corner axis is protected by its own radius.
            float shiftX = MathHelper.Clamp(viewShift.X * baseW * fade, -radX, radX);
            float shiftY = MathHelper.Clamp(viewShift.Y * baseH * fade, -radY, radY);

            // Publish the motion state for the screen-to-cab mapping.
            currentZoom = zoom;
            currentRoll = roll;
            currentCenter = new Vector2(baseW * 0.5f, baseH * 0.5f);
            currentOffset = new Vector2(shiftX, shiftY);

            // Row-vector order: move the centre to the origin, zoom, rotate, then move back with
            // the shift. ScreenToCab undoes exactly these steps, so both must change together.
            Current = Matrix.CreateTranslation(-currentCenter.X, -currentCenter.Y, 0)
                     * Matrix.CreateScale(zoom, zoom, 1f)
                     * Matrix.CreateRotationZ(-roll)
                     * Matrix.CreateTranslation(currentCenter.X + shiftX, currentCenter.Y + shiftY, 0);

            // --- PROJECTION PATH ---
            float aspect = (float)baseW / (float)baseH;
            // Same motion in clip space. Scaling by aspect around the rotation keeps the roll a
            // true rotation in pixels. Roll and Y shift swap sign because clip-space Y points up;
            // shifts become fractions of the half-size.
            ProjectionTransform = Matrix.CreateScale(zoom, zoom, 1f)
                                * Matrix.CreateScale(aspect, 1f, 1f)
                                * Matrix.CreateRotationZ(roll)
                                * Matrix.CreateScale(1f / aspect, 1f, 1f)
                                * Matrix.CreateTranslation(shiftX / currentCenter.X, -shiftY / currentCenter.Y, 0);
        }

        /// <summary>
        /// Per-frame in-cab 3D motion driven by the car's speed and acceleration, with
        /// vibration eye channels. No-ops when there is no car or the motion has faded out.
        /// </summary>
        public void Update3D(float elapsedS, TrainCar car, bool active, bool rearCab = false, Vector3 eyeLocal = default(Vector3), bool vibrationEnabled = true)
        {
            float dt = MathHelper.Clamp(elapsedS, 0f, 0.1f);
            // UpdateYawRate keeps its own per-car reset, independent of last3.
            float omega = UpdateYawRate(car, dt);

            if (car != last3)
            {
                last3 = car;
                lon3 = lon3V = fade3 = 0f;
                latW = latWV = Vector3.Zero;
                head3 = head3V = headR3 = headR3V = Vector3.Zero;
            }
            float fadeTarget = (active && car != null) ? 1f : 0f;
            if (fade3 < fadeTarget)
                fade3 = System.Math.Min(fadeTarget, fade3 + dt / 1.0f);          // ~1.0s in
            else if (fade3 > fadeTarget)
                fade3 = System.Math.Max(fadeTarget, fade3 - dt / 0.3f);          // ~0.3s out

            if (car == null || fade3 <= 0f)
            {
                LongShiftM = NodRad = 0f;
                latW = latWV = Vector3.Zero;
                head3 = head3V = headR3 = headR3V = Vector3.Zero;
                EyeShiftLocal = EyeRotLocal = Vector3.Zero;
                return;
            }

            // Vibration: head (translation+rotation) -> eye channels.
            Vector3 devLocalM = Vector3.Zero;   // head deviation: metres
            Vector3 devLocalR = Vector3.Zero;   // head deviation: rad
            Matrix inv = car.VibrationInverseMatrix;
            // An identity inverse matrix means no vibration, so both deviations stay zero.
            if (vibrationEnabled && inv != Matrix.Identity)
            {
                // Deviation of the eye point, not the car origin, so rotation about the body also
                // moves the eye.
                Matrix headWorld = Matrix.Invert(inv);
                // Deviation = where the eye IS minus where it would be on the carrier.
                devLocalM = Vector3.Transform(eyeLocal, headWorld) - eyeLocal;
                Matrix headRotO = headWorld;
                headRotO.Translation = Vector3.Zero;
                Quaternion q = Quaternion.CreateFromRotationMatrix(headRotO);
                // For small angles the quaternion's vector part is about axis·sin(θ/2); doubling
                // gives axis·θ. Flipping on W < 0 takes the shorter of the two equal rotations.
                devLocalR = new Vector3(q.X, q.Y, q.Z) * (q.W < 0f ? -2f : 2f); // axis*angle (small)
                if (float.IsNaN(devLocalM.X) || float.IsNaN(devLocalM.Y) || float.IsNaN(devLocalM.Z) ||
                    float.IsNaN(devLocalR.X) || float.IsNaN(devLocalR.Y) || float.IsNaN(devLocalR.Z))
                    devLocalM = devLocalR = Vector3.Zero;
            }

            // Roll target = the world-frame LATERAL accel (signed along true right of travel):
            // speed × yaw rate, perpendicular to the direction of travel.
            Vector3 heading = Vector3.TransformNormal(Vector3.Forward, car.WorldPosition.XNAMatrix);
            // Heading flattened to the horizontal; a near-vertical heading leaves the lateral
            // target at zero.
            heading.Y = 0f; Vector3 latTarget = Vector3.Zero;
            if (heading.LengthSquared() > 1e-6f)
            {
                heading.Normalize();
                float trainSp = car.SpeedMpS * (rearCab ? -1f : 1f);
                Vector3 signedFwd = trainSp >= 0 ? heading : -heading;
                // Up × direction of travel is horizontal and perpendicular to it; scaling by
                // |speed|·ω makes its length the lateral acceleration in m/s².
                latTarget = Vector3.Cross(Vector3.Up, signedFwd) * (System.Math.Abs(trainSp) * omega);
            }

            float accel = CleanAccel(car.AccelerationMpSS, car.SpeedMpS);
            // Acceleration is flipped in a rear cab so the lean follows the viewer's own forward.
            if (rearCab) accel = -accel;

            float lonTarget = LongitudinalTarget(accel);
            float K_zoom = MathHelper.TwoPi * ZoomFrequencyHz;

            int steps = System.Math.Max(1, (int)System.Math.Ceiling(dt / 0.008f));
            float h = dt / steps;

            for (int s = 0; s < steps; s++)
            {
                float apz = K_zoom * K_zoom * (lonTarget - lon3) - 2f * ZoomDamping * K_zoom * lon3V;
                lon3V += apz * h; lon3 += lon3V * h;

                // World-frame LATERAL (perpendicular to travel = signed true-right).
                float K_roll = MathHelper.TwoPi * RollFrequencyHz;

                Vector3 apr = K_roll * K_roll * (latTarget - latW) - 2f * RollDamping * K_roll * latWV;
                latWV += apr * h; latW += latWV * h;

                // Vibration eyes: resonant follower per component.
                float K_h = MathHelper.TwoPi * Head3DFrequencyHz;
                Vector3 tgtM = devLocalM;
                Vector3 tgtR = devLocalR;
                head3V += (K_h * K_h * (tgtM - head3)  - 2f * Head3DDamping * K_h * head3V) * h; head3 += head3V * h;
                headR3V += (K_h * K_h * (tgtR - headR3) - 2f * Head3DDamping * K_h * headR3V) * h; headR3 += headR3V * h;
            }
            if (float.IsNaN(head3.X) || float.IsNaN(head3.Y) || float.IsNaN(head3.Z) || float.IsNaN(headR3.X) || float.IsNaN(headR3.Y) || float.IsNaN(headR3.Z))
                head3 = head3V = headR3 = headR3V = Vector3.Zero;

            // Soft-capped vibration eyes (m/rad scale); gain and fade applied.
            Vector3 ve = (head3 - devLocalM) * Vibration3DGain * fade3;
            EyeShiftLocal = new Vector3(
                SoftLimit(ve.X, MaxEyeShift3D),
                SoftLimit(ve.Y, MaxEyeShift3D),
                SoftLimit(ve.Z, MaxEyeShift3D));
            Vector3 vr = (headR3 - devLocalR) * Vibration3DGain * fade3;
            EyeRotLocal = new Vector3(
                SoftLimit(vr.X, MaxEyeRot3D),
                SoftLimit(vr.Y, MaxEyeRot3D),
                SoftLimit(vr.Z, MaxEyeRot3D));

            if (float.IsNaN(lon3)) lon3 = lon3V = 0f;
            if (float.IsNaN(latW.X) || float.IsNaN(latW.Z)) latW = latWV = Vector3.Zero;

            // Full acceleration (lon3 0.5) gives −0.025 m along the forward axis; full braking
            // (lon3 −1) gives +0.05 m.
            LongShiftM  = (-lon3) * MaxLeanM3D * fade3;
            NodRad      = (-lon3) * MaxNodRad3D * fade3;
        }

        /// <summary>
        /// Composes the 3D head offset/rotation onto the camera view matrix:
        /// lean along the car's forward axis, nod, roll and vibration rotation.
        /// </summary>
        public Matrix Apply3D(Matrix view, Matrix carWorld)
        {
            // With every channel negligible the view is returned unchanged, skipping all the
            // matrix work.
            if (System.Math.Abs(LongShiftM) < 1e-6f
                && System.Math.Abs(NodRad) < 1e-6f
                && latW.LengthSquared() < 1e-8f
                && EyeShiftLocal.LengthSquared() < 1e-10f
                && EyeRotLocal.LengthSquared() < 1e-10f)
                return view;

            Vector3 fwdAxis = Vector3.TransformNormal(Vector3.Forward, carWorld);
            if (fwdAxis.LengthSquared() < 1e-6f) return view; // safety
            fwdAxis.Normalize();
            Vector3 wLean = LongShiftM * fwdAxis + Vector3.TransformNormal(EyeShiftLocal, carWorld);
            // The world-space shift is turned into view space so it can be applied after the view
            // transform.
            Vector3 viewSpaceShift = Vector3.TransformNormal(wLean, view);

            // World-space eye shift projected into view space.
            Matrix v = view * Matrix.CreateTranslation(-viewSpaceShift);

            // Nod: pitch scaled by how much the view faces along the car's axis.
            // Skipped when the view front has no usable component.
            Vector3 camFrontGuard = new Vector3(-view.M13, -view.M23, -view.M33);
            if (camFrontGuard.LengthSquared() > 1e-6f)
            {
                camFrontGuard.Normalize();
                // Full nod looking ahead, none looking sideways, reversed looking rearward.
                float nodScale = MathHelper.Clamp(Vector3.Dot(camFrontGuard, fwdAxis), -1f, 1f);
                v = v * Matrix.CreateRotationX(NodRad * nodScale);
            }
            // Bank from the WORLD-LATERAL accel projected on the camera's right axis.
            Vector3 camRight = new Vector3(view.M11, view.M21, view.M31);

            // Lateral acceleration seen along the camera's right axis, normalised and capped at
            // MaxRollRad3D; looking rearward banks the other way.
            float camRollAmt = MathHelper.Clamp((-Vector3.Dot(latW, camRight)) / System.Math.Max(0.01f, LatAccelForFullRollMpSS), -1f, 1f) * MaxRollRad3D * HeadRollDirection * fade3;
            if (System.Math.Abs(camRollAmt) > 1e-6f)
            {
                v = v * Matrix.CreateRotationZ(camRollAmt);
            }
            if (EyeRotLocal.LengthSquared() > 1e-10f)
            {
                // Deviation rotation about the head's own axis, brought into view space.
                Vector3 worldRot = Vector3.TransformNormal(Vector3.TransformNormal(EyeRotLocal, carWorld), view);
                float wLen = worldRot.Length();
                if (wLen > 1e-6f)
                    v = v * Matrix.CreateFromAxisAngle(worldRot / wLen, -wLen);
            }
            return v;
        }

        // Frame-smoothed yaw rate from the change of the car's horizontal heading. Positive = curving
        // one way, negative the other; zero on straight track at any speed.
        float UpdateYawRate(TrainCar car, float dt)
        {
            // A different car has an unrelated heading, so the previous one must not produce a
            // turn rate.
            if (car != yawCar) { yawCar = car; havePrevFwd = false; omegaLP = 0f; }
            if (car == null || car.WorldPosition == null) { havePrevFwd = false; omegaLP = 0f; return 0f; }
            Vector3 fwd = Vector3.TransformNormal(Vector3.Forward, car.WorldPosition.XNAMatrix);
            fwd.Y = 0f;
            // A near-vertical heading keeps the last rate and leaves prevFwd as it was.
            if (fwd.LengthSquared() < 1e-6f) { return omegaLP; }
            fwd.Normalize();
            if (havePrevFwd && dt > 1e-4f)
            {
                // Signed turn rate ω = unit(v_prev)×unit(v_cur) → Y, per frame / dt.
                float rawOmega = Vector3.Cross(prevFwd, fwd).Y / dt;
                if (float.IsNaN(rawOmega) || float.IsInfinity(rawOmega)) rawOmega = 0f;
                rawOmega = MathHelper.Clamp(rawOmega, -0.3f, 0.3f); // bound spikes
                float a = System.Math.Min(1f, dt / System.Math.Max(0.001f, YawSmoothingS));
                omegaLP += (rawOmega - omegaLP) * a;
            }
            prevFwd = fwd; havePrevFwd = true;
            return omegaLP;
        }

        // Longitudinal response: ramping positive for acceleration and with a nonlinear
        // curve for braking. Full at AccelForFullZoomMpSS / BrakeForFullZoomMpSS.
        static float LongitudinalTarget(float accel)
        {
            if (accel >= 0f)
                return MathHelper.Clamp(accel / AccelForFullZoomMpSS, 0f, 1f) * AccelBackFactor;
            // Braking reaches −1 while acceleration stops at AccelBackFactor (0.5). Squared curve:
            // −0.6 m/s² gives −(0.5)² = −0.25.
            return -(float)System.Math.Pow(MathHelper.Clamp((-accel) / System.Math.Max(0.01f, BrakeForFullZoomMpSS), 0f, 1f), BrakeCurveExponent);
        }

        // Cancel small acceleration noise: zero at a standstill and below 0.05 m/s²,
        // then pull the rest down by that amount.
        static float CleanAccel(float accel, float speedMpS)
        {
            if (float.IsNaN(accel) || float.IsInfinity(accel))
                return 0f; // loading/paused frames can momentarily read garbage — never feed it forward
            if (System.Math.Abs(speedMpS) < 0.05f) // at standstill, do not move
                return 0f;
            // Dead band with no step at its edge: 0.3 becomes 0.25, 0.04 becomes 0.
            return System.Math.Abs(accel) < 0.05f ? 0f : accel - System.Math.Sign(accel) * 0.05f;
        }

        // Soft-cap that is ~identity for |v| << max and <=+-max asymptotically.
        static float SoftLimit(float v, float max)
        {
            // A zero or negative cap turns the channel off instead of dividing by zero.
            if (max <= 0f)
                return 0f;
            // At v = max the output is about 0.76·max, and it never reaches max.
            return max * (float)System.Math.Tanh(v / max);
        }

        // Maps a screen point back to cab coordinates by undoing the current shift, roll and zoom.
        public static Point ScreenToCab(int x, int y)
        {
            // Update's clamp keeps zoom at 1.015 or more, so this fast path only runs after a
            // reset.
            if (currentZoom <= 1.00001f && currentOffset == Vector2.Zero && currentRoll == 0f)
                return new Point(x, y);
            float dx = x - currentCenter.X - currentOffset.X;
            float dy = y - currentCenter.Y - currentOffset.Y;
            float cos = (float)System.Math.Cos(currentRoll);
            float sin = (float)System.Math.Sin(currentRoll);
            // Rotation by +roll undoes the −roll in Current.
            float rx = dx * cos - dy * sin;
            float ry = dx * sin + dy * cos;
            float cabX = rx / currentZoom + currentCenter.X;
            float cabY = ry / currentZoom + currentCenter.Y;
            return new Point((int)System.Math.Round(cabX), (int)System.Math.Round(cabY));
        }
    }
}
