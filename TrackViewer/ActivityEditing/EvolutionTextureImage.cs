using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// A vehicle texture decoded to ARGB pixels, row by row from the top: .ace (plain or
    /// zlib-compressed, channel rows or DXT1) and .dds (DXT1/3/5 or uncompressed masks).
    /// </summary>
    internal sealed class EvolutionTextureImage
    {
        /// <summary>
        /// Width × Height pixels as 0xAARRGGBB.
        /// </summary>
        internal int[] Pixels;
        internal int Width, Height;
        /// <summary>
        /// 0 without alpha, 1 for a one-bit mask, 4 or 8 for graded alpha.
        /// </summary>
        internal int AlphaBits;

        /// <summary>
        /// Reads a .dds or .ace file; throws InvalidDataException for any other.
        /// </summary>
        internal static EvolutionTextureImage Load(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            if (data.Length >= 4 && Encoding.ASCII.GetString(data, 0, 4) == "DDS ")
            {
                using (var r = new BinaryReader(new MemoryStream(data, 4, data.Length - 4)))
                {
                    return Dds(r);
                }
            }
            if (data.Length < 16 || Encoding.ASCII.GetString(data, 0, 7) != "SIMISA@")
            {
                throw new InvalidDataException("Not a texture: " + path);
            }
            // "SIMISA@F", the unpacked length and "@@@@" precede a zlib stream, whose two header
            // bytes DeflateStream does not take.
            Stream s = data[7] == 'F' ? (Stream)new DeflateStream(new MemoryStream(data, 18, data.Length - 18), CompressionMode.Decompress)
                : new MemoryStream(data, 16, data.Length - 16);
            using (var r = new BinaryReader(s))
            {
                return Ace(r);
            }
        }

        /// <summary>
        /// Decodes the top level of an .ace file.
        /// </summary>
        private static EvolutionTextureImage Ace(BinaryReader r)
        {
            r.ReadInt32();
            // Bit 0: mip levels follow; bit 4: DXT1 blocks instead of channel rows.
            int flags = r.ReadInt32();
            var t = new EvolutionTextureImage { Width = r.ReadInt32(), Height = r.ReadInt32() };
            r.ReadInt32();
            int count = r.ReadInt32();
            r.ReadBytes(128);
            // Channel types: 2 mask, 3 red, 4 green, 5 blue, 6 alpha.
            var bits = new long[count];
            var types = new long[count];
            for (int c = 0; c < count; c++)
            {
                bits[c] = r.ReadInt64();
                types[c] = r.ReadInt64();
                if (types[c] == 2 || types[c] == 6)
                {
                    t.AlphaBits = Math.Max(t.AlphaBits, (int)bits[c]);
                }
            }
            int w = t.Width, h = t.Height, levels = 1;
            if ((flags & 1) != 0)
            {
                for (int size = Math.Max(w, h); size > 1; size >>= 1)
                {
                    levels++;
                }
            }
            // The offset table holds one entry per level for DXT1, else one per row of each level.
            for (int i = 0; i < levels; i++)
            {
                r.ReadBytes(4 * ((flags & 16) != 0 ? 1 : Math.Max(1, h >> i)));
            }
            t.Pixels = new int[w * h];
            if ((flags & 16) != 0)
            {
                r.ReadInt32();
                Dxt(r, t, 1);
                return t;
            }
            for (int y = 0; y < h; y++)
                for (int c = 0; c < count; c++)
                {
                    byte[] row = r.ReadBytes(bits[c] == 1 ? (w + 7) / 8 : w);
                    int shift = types[c] == 3 ? 16 : types[c] == 4 ? 8 : types[c] == 5 ? 0 : 24;
                    for (int x = 0; x < w; x++)
                    {
                        int v = bits[c] == 1 ? (row[x >> 3] >> 7 - (x & 7) & 1) * 255 : row[x];
                        t.Pixels[y * w + x] = t.Pixels[y * w + x] & ~(255 << shift) | v << shift;
                    }
                }
            if (t.AlphaBits == 0)
            {
                for (int i = 0; i < t.Pixels.Length; i++)
                {
                    t.Pixels[i] |= 255 << 24;
                }
            }
            return t;
        }

        /// <summary>
        /// Decodes the top level of a .dds file.
        /// </summary>
        private static EvolutionTextureImage Dds(BinaryReader r)
        {
            r.ReadBytes(8);
            var t = new EvolutionTextureImage { Height = r.ReadInt32(), Width = r.ReadInt32() };
            r.ReadBytes(60);
            int format = r.ReadInt32();
            string fourCC = Encoding.ASCII.GetString(r.ReadBytes(4));
            int bytes = r.ReadInt32() / 8;
            var masks = new[] { r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt32() };
            r.ReadBytes(20);
            t.Pixels = new int[t.Width * t.Height];
            if ((format & 4) != 0)
            {
                int kind = fourCC == "DXT1" ? 1 : fourCC == "DXT3" ? 3 : fourCC == "DXT5" ? 5 : 0;
                if (kind == 0)
                {
                    throw new InvalidDataException("Unsupported DDS format " + fourCC);
                }
                t.AlphaBits = kind == 1 ? 1 : kind == 3 ? 4 : 8;
                Dxt(r, t, kind);
                return t;
            }
            // Without the alpha-pixels flag the alpha mask is not used.
            if ((format & 1) == 0)
            {
                masks[3] = 0;
            }
            for (uint m = masks[3]; m != 0; m &= m - 1)
            {
                t.AlphaBits++;
            }
            for (int i = 0; i < t.Pixels.Length; i++)
            {
                uint v = 0;
                for (int b = 0; b < bytes; b++)
                {
                    v |= (uint)r.ReadByte() << 8 * b;
                }
                int p = masks[3] == 0 ? 255 << 24 : 0;
                for (int c = 0; c < 4; c++)
                {
                    uint m = masks[c];
                    int s = 0;
                    if (m == 0)
                    {
                        continue;
                    }
                    while ((m >> s & 1) == 0)
                    {
                        s++;
                    }
                    // Each channel is scaled to 0..255: a 5-bit 31 becomes 255.
                    p |= (int)((v & m) >> s) * 255 / (int)(m >> s) << (c == 3 ? 24 : 16 - 8 * c);
                }
                t.Pixels[i] = p;
            }
            return t;
        }

        /// <summary>
        /// Decodes 4×4 blocks of DXT1, DXT3 (4-bit alpha) or DXT5 (interpolated alpha).
        /// </summary>
        private static void Dxt(BinaryReader r, EvolutionTextureImage t, int kind)
        {
            var alpha = new int[16];
            var colors = new int[4];
            for (int by = 0; by < t.Height; by += 4)
                for (int bx = 0; bx < t.Width; bx += 4)
                {
                    if (kind == 3)
                    {
                        ulong bits = r.ReadUInt64();
                        for (int i = 0; i < 16; i++)
                        {
                            alpha[i] = (int)(bits >> 4 * i & 15) * 17;
                        }
                    }
                    else if (kind == 5)
                    {
                        int a0 = r.ReadByte(), a1 = r.ReadByte();
                        ulong bits = r.ReadUInt32() | (ulong)r.ReadUInt16() << 32;
                        for (int i = 0; i < 16; i++)
                        {
                            int c = (int)(bits >> 3 * i & 7);
                            alpha[i] = c == 0 ? a0 : c == 1 ? a1 : a0 > a1 ? ((8 - c) * a0 + (c - 1) * a1) / 7
                                : c == 6 ? 0 : c == 7 ? 255 : ((6 - c) * a0 + (c - 1) * a1) / 5;
                        }
                    }
                    int c0 = r.ReadUInt16(), c1 = r.ReadUInt16();
                    uint index = r.ReadUInt32();
                    colors[0] = Rgb565(c0);
                    colors[1] = Rgb565(c1);
                    // DXT1 with c0 <= c1 has three colours and transparent black.
                    bool four = c0 > c1 || kind != 1;
                    colors[2] = four ? Mix(colors[0], colors[1], 2, 1, 3) : Mix(colors[0], colors[1], 1, 1, 2);
                    colors[3] = four ? Mix(colors[0], colors[1], 1, 2, 3) : 0;
                    for (int i = 0; i < 16; i++)
                    {
                        int x = bx + (i & 3), y = by + (i >> 2);
                        int color = colors[index >> 2 * i & 3];
                        if (x < t.Width && y < t.Height)
                        {
                            t.Pixels[y * t.Width + x] = kind == 1 ? color : color & 0xffffff | alpha[i] << 24;
                        }
                    }
                }
        }

        /// <summary>
        /// An opaque colour from 5-6-5 bits.
        /// </summary>
        private static int Rgb565(int c)
        {
            int red = c >> 11, green = c >> 5 & 63, blue = c & 31;
            return 255 << 24 | (red << 3 | red >> 2) << 16 | (green << 2 | green >> 4) << 8 | blue << 3 | blue >> 2;
        }

        /// <summary>
        /// An opaque colour whose channels are (a × wa + b × wb) / d.
        /// </summary>
        private static int Mix(int a, int b, int wa, int wb, int d)
        {
            int p = 255 << 24;
            for (int s = 0; s < 24; s += 8)
            {
                p |= ((a >> s & 255) * wa + (b >> s & 255) * wb) / d << s;
            }
            return p;
        }
    }
}
