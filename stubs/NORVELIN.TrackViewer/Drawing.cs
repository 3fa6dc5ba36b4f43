// Stand-in for the track viewer's map drawing (DrawArea, colours, shapes and fonts): it draws with GDI+
// on the map panel instead of on the graphics device.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using NORVELIN.Common;
using Color = Microsoft.Xna.Framework.Color;

namespace NORVELIN.TrackViewer.Drawing
{
    /// <summary>The visible part of the map: a centre in world metres and a scale in pixels per metre.</summary>
    public class DrawArea
    {
        Graphics g;
        float width, height;
        double centreX, centreZ;

        public double Scale { get; set; } = 1;
        public WorldLocation MouseLocation { get; private set; }

        /// <summary>Starts drawing a frame of the given size.</summary>
        public void Begin(Graphics graphics, Size size)
        {
            g = graphics;
            width = size.Width;
            height = size.Height;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            BasicShapes.Graphics = graphics;
        }

        public void SetMouse(Point screen)
        {
            var l = new WorldLocation(0, 0, (float)((screen.X - width / 2) / Scale + centreX), 0, (float)(centreZ - (screen.Y - height / 2) / Scale));
            l.Normalize();
            MouseLocation = l;
        }

        public void ShiftToLocation(WorldLocation location)
        {
            centreX = location.TileX * 2048.0 + location.Location.X;
            centreZ = location.TileZ * 2048.0 + location.Location.Z;
        }

        /// <summary>Zooms by the factor, keeping the world point under the screen point in place.</summary>
        public void Zoom(double factor, Point screen)
        {
            double x = (screen.X - width / 2) / Scale, z = (screen.Y - height / 2) / Scale;
            Scale = Math.Max(0.005, Math.Min(200, Scale * factor));
            centreX += x - (screen.X - width / 2) / Scale;
            centreZ -= z - (screen.Y - height / 2) / Scale;
        }

        public void Pan(int dx, int dy)
        {
            centreX -= dx / Scale;
            centreZ += dy / Scale;
        }

        PointF Screen(double x, double z)
        {
            return new PointF((float)((x - centreX) * Scale + width / 2), (float)(height / 2 - (z - centreZ) * Scale));
        }

        static double X(WorldLocation l) { return l.TileX * 2048.0 + l.Location.X; }
        static double Z(WorldLocation l) { return l.TileZ * 2048.0 + l.Location.Z; }

        Pen Pen(float widthM, Color color)
        {
            return new Pen(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B), Math.Max(1f, (float)(widthM * Scale)));
        }

        public void DrawLine(float widthM, Color color, WorldLocation from, WorldLocation to)
        {
            if (g == null) return;
            using (var pen = Pen(widthM, color))
                g.DrawLine(pen, Screen(X(from), Z(from)), Screen(X(to), Z(to)));
        }

        /// <summary>A straight piece of the given length along the heading (radians, clockwise from north), starting offset metres on.</summary>
        public void DrawLine(float widthM, Color color, WorldLocation start, float length, float angle, float offset)
        {
            double sin = Math.Sin(angle), cos = Math.Cos(angle), x = X(start) + offset * sin, z = Z(start) + offset * cos;
            if (g == null) return;
            using (var pen = Pen(widthM, color))
                g.DrawLine(pen, Screen(x, z), Screen(x + length * sin, z + length * cos));
        }

        /// <summary>A curve starting at the heading angle, turning arcDegrees (negative to the left) after turning arcOffsetDegrees.</summary>
        public void DrawArc(float widthM, Color color, WorldLocation start, float radius, float angle, float arcDegrees, float arcOffsetDegrees)
        {
            if (g == null) return;
            double sign = Math.Sign(arcDegrees + arcOffsetDegrees), x0 = X(start), z0 = Z(start);
            if (sign == 0) return;
            var points = new PointF[13];
            for (int i = 0; i < points.Length; i++)
            {
                double b = angle + (arcOffsetDegrees + arcDegrees * i / 12.0) * Math.PI / 180;
                points[i] = Screen(x0 + sign * radius * (Math.Cos(angle) - Math.Cos(b)), z0 + sign * radius * (Math.Sin(b) - Math.Sin(angle)));
            }
            using (var pen = Pen(widthM, color))
                g.DrawLines(pen, points);
        }

        public void DrawTexture(WorldLocation location, string textureName, float sizeM, int minPixelSize, Color color)
        {
            DrawTexture(location, textureName, sizeM, minPixelSize, int.MaxValue, color, 0);
        }

        public void DrawTexture(WorldLocation location, string textureName, float sizeM, int minPixelSize, int maxPixelSize, Color color)
        {
            DrawTexture(location, textureName, sizeM, minPixelSize, maxPixelSize, color, 0);
        }

        /// <summary>A small marker for the named texture: a disc, a ring, or a pointer along the angle for path nodes.</summary>
        public void DrawTexture(WorldLocation location, string textureName, float sizeM, int minPixelSize, int maxPixelSize, Color color, float angle)
        {
            if (g == null) return;
            float r = (float)Math.Max(minPixelSize, Math.Min(maxPixelSize, sizeM * Scale)) / 2;
            var p = Screen(X(location), Z(location));
            var c = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            using (var brush = new SolidBrush(c))
            using (var pen = new Pen(c, 2))
                switch (textureName)
                {
                    case "disc":
                        g.FillEllipse(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                        break;
                    case "crossedRing":
                        g.DrawEllipse(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
                        g.DrawLine(pen, p.X - r, p.Y - r, p.X + r, p.Y + r);
                        g.DrawLine(pen, p.X - r, p.Y + r, p.X + r, p.Y - r);
                        break;
                    case "pathNormal":
                    case "pathReverse":
                        float s = (float)Math.Sin(angle) * r, k = (float)Math.Cos(angle) * r;
                        g.FillPolygon(brush, new[] { new PointF(p.X + s, p.Y - k), new PointF(p.X - k / 2 - s, p.Y - s / 2 + k), new PointF(p.X + k / 2 - s, p.Y + s / 2 + k) });
                        break;
                    default:
                        g.FillRectangle(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                        break;
                }
        }

        public void DrawExpandingString(WorldLocation location, string text)
        {
            if (g == null) return;
            var p = Screen(X(location), Z(location));
            BasicShapes.DrawString(new Microsoft.Xna.Framework.Vector2(p.X + 6, p.Y - 6), Color.Black, text);
        }
    }

    /// <summary>The colours a path or track item is drawn in.</summary>
    public class ColorScheme
    {
        public Color TrackStraight, TrackCurved, BrokenPath, BrokenNode, Event;

        public ColorScheme(Color track)
        {
            TrackStraight = TrackCurved = track;
            BrokenPath = BrokenNode = Color.Red;
            Event = new Color(190, 60, 210);
        }
    }

    public static class DrawColors
    {
        public static Color otherPathsReferenceColor = new Color(0, 140, 60);
        public static ColorScheme colorsNormal = new ColorScheme(new Color(90, 90, 90));

        /// <summary>Colour index of count spread from the reference colour towards darker shades.</summary>
        public static ColorScheme ShadeColor(Color reference, int index, int count)
        {
            float f = count <= 1 ? 1 : 1 - 0.6f * index / (count - 1);
            return new ColorScheme(new Color((int)(reference.R * f), (int)(reference.G * f), (int)(reference.B * f), 255));
        }
    }

    /// <summary>Text in screen pixels on the frame being drawn.</summary>
    public static class BasicShapes
    {
        internal static Graphics Graphics;

        public static void DrawString(Microsoft.Xna.Framework.Vector2 position, Color color, string text)
        {
            if (Graphics == null) return;
            using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)))
                Graphics.DrawString(text, FontManager.Instance.DefaultFont.Font, brush, position.X, position.Y);
        }
    }

    public class FontManager
    {
        public static readonly FontManager Instance = new FontManager();
        public readonly MapFont DefaultFont = new MapFont();

        public class MapFont
        {
            internal readonly Font Font = new Font(FontFamily.GenericSansSerif, 8);

            public SizeF MeasureString(string text)
            {
                return System.Windows.Forms.TextRenderer.MeasureText(text, Font);
            }
        }
    }
}
