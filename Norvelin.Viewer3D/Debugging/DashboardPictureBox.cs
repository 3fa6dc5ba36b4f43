/*
 * Each paint draws a round speed dial on a black picture box: a 270° arc, a tick and label every
 * 50 km/h from 0 to 400, a needle at the player locomotive's speed, and that speed in digits below
 * the centre. Angle maps a speed onto the arc's angles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Norvelin.Viewer3D.Debugging
{
    /// <summary>The CTCS-3 display's speed dial: 0 to 400 km/h over 270°, the needle at the player locomotive's speed.</summary>
    public class DashboardPictureBox : PictureBox
    {
        const float MaxKmh = 400, StartDeg = 135, SweepDeg = 270;
        readonly Viewer viewer;

        public DashboardPictureBox(Viewer viewer)
        {
            this.viewer = viewer;
            BackColor = Color.Black;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The dial fits the smaller side less 4 pixels, centred; a box too small for that
            // gives no radius and draws nothing.
            float size = Math.Min(Width, Height) - 4, cx = Width / 2f, cy = Height / 2f, r = size / 2;
            if (r <= 0)
                return;
            using (var pen = new Pen(Color.White, Math.Max(1, r / 60)))
            using (var font = new Font("Arial", Math.Max(1, r / 10)))
            {
                g.DrawArc(pen, cx - r, cy - r, size, size, StartDeg, SweepDeg);
                for (var kmh = 0; kmh <= MaxKmh; kmh += 50)
                {
                    var a = Angle(kmh);
                    g.DrawLine(pen, cx + r * 0.9f * (float)Math.Cos(a), cy + r * 0.9f * (float)Math.Sin(a), cx + r * (float)Math.Cos(a), cy + r * (float)Math.Sin(a));
                    var text = kmh.ToString();
                    var extent = g.MeasureString(text, font);
                    g.DrawString(text, font, Brushes.White, cx + r * 0.75f * (float)Math.Cos(a) - extent.Width / 2, cy + r * 0.75f * (float)Math.Sin(a) - extent.Height / 2);
                }
                // Speed in m/s times 3.6 is km/h, taken as a magnitude so running backwards reads
                // positive; with no player locomotive the dial shows 0.
                var speed = viewer.PlayerLocomotive != null ? Math.Abs(viewer.PlayerLocomotive.SpeedMpS) * 3.6f : 0;
                // Only the needle is clamped at 400; the digits show the full speed, truncated, so
                // 99.9 km/h reads 99.
                var needle = Angle(Math.Min(speed, MaxKmh));
                using (var needlePen = new Pen(Color.White, Math.Max(2, r / 25)))
                    g.DrawLine(needlePen, cx, cy, cx + r * 0.85f * (float)Math.Cos(needle), cy + r * 0.85f * (float)Math.Sin(needle));
                var digits = ((int)speed).ToString();
                var digitsExtent = g.MeasureString(digits, font);
                g.DrawString(digits, font, Brushes.White, cx - digitsExtent.Width / 2, cy + r * 0.4f);
            }
        }

        /// <summary>
        /// Angles grow clockwise on screen from 135° at lower left: 200 km/h gives 135 + 270 × 200
        /// / 400 = 270°, straight up.
        /// </summary>
        static double Angle(float kmh)
        {
            return (StartDeg + SweepDeg * kmh / MaxKmh) * Math.PI / 180;
        }
    }
}
