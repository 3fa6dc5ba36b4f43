/*
 * Decodes an Ogg Opus file into 16-bit PCM at 48 kHz. IsOpusFile and IsWavReplacedByOpus only
 * check file names and whether files exist. Decode reads the whole file, walks its Ogg pages and
 * rebuilds packets from the lacing values. It takes the channel count, pre-skip and gain from the
 * first packet, ignores the second, and feeds every later non-empty packet to a Concentus decoder.
 * The collected samples are then trimmed at the front by pre-skip and at the end by the last
 * granule position.
 */
using System;
using System.IO;
using Concentus.Structs;

namespace Norvelin.Viewer3D
{
    static class OpusFileReader
    {
        const int SampleRate = 48000;
        /// <summary>
        /// Largest frame the decoder can return per channel (120 ms at 48 kHz); it sizes both
        /// decode buffers.
        /// </summary>
        const int MaxFrameSamples = 5760;
        /// <summary>
        /// Size caps that make Decode give up rather than allocate: the whole file, one reassembled
        /// packet, and the decoded PCM.
        /// </summary>
        const int MaxCompressedBytes = 64 * 1024 * 1024;
        const int MaxPacketBytes = 1024 * 1024;
        const int MaxPcmBytes = 256 * 1024 * 1024;

        internal static bool IsOpusFile(string filename)
        {
            return filename != null && filename.EndsWith(".opus", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only for a .wav name whose file is absent while a file of the same name with the
        /// .opus extension exists; any exception, such as one from an invalid path, yields false.
        /// </summary>
        internal static bool IsWavReplacedByOpus(string filename)
        {
            if (filename == null || !filename.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                return !File.Exists(filename) && File.Exists(Path.ChangeExtension(filename, ".opus"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true with interleaved 16-bit samples in pcm, or false with pcm null. sampleRate
        /// is always 48000, the rate the decoder is created at, whatever the header holds.
        /// </summary>
        internal static bool Decode(string filename, out byte[] pcm, out int channels, out int sampleRate)
        {
            pcm = null;
            channels = 0;
            sampleRate = SampleRate;

            try
            {
                var info = new FileInfo(filename);
                // 27 bytes is the fixed Ogg page header, so a shorter file cannot hold even one
                // page.
                if (info.Length < 27 || info.Length > MaxCompressedBytes)
                    return false;

                var bytes = File.ReadAllBytes(filename);
                int pos = 0, serial = 0, headerPackets = 0;
                bool haveSerial = false;
                int preSkip = 0;
                float outputGain = 1f;
                long finalPageGranule = -1;
                OpusDecoder decoder = null;
                short[] frameBuffer = null;
                byte[] byteBuffer = null;
                using (var packet = new MemoryStream(4096))
                using (var output = new MemoryStream(65536))
                {
                    while (pos + 27 <= bytes.Length)
                    {
                        // Bytes that do not start with the capture pattern are skipped by scanning
                        // for the next one; with none left the loop ends and whatever was decoded
                        // so far is kept.
                        if (bytes[pos] != (byte)'O' || bytes[pos + 1] != (byte)'g' ||
                            bytes[pos + 2] != (byte)'g' || bytes[pos + 3] != (byte)'S')
                        {
                            pos = FindPage(bytes, pos + 1);
                            if (pos < 0)
                                break;
                            continue;
                        }

                        // Only stream structure version 0 is accepted; the granule is read at
                        // offset 6, the serial at 14 and the segment count at 26, in the machine's
                        // byte order.
                        if (bytes[pos + 4] != 0)
                            return false;
                        int headerType = bytes[pos + 5];
                        long granule = BitConverter.ToInt64(bytes, pos + 6);
                        int pageSerial = BitConverter.ToInt32(bytes, pos + 14);
                        int segmentCount = bytes[pos + 26];
                        int segmentsStart = pos + 27;
                        if (segmentsStart + segmentCount > bytes.Length)
                            return false;
                        int dataStart = segmentsStart + segmentCount;
                        int dataLength = 0;
                        // The page body length is the sum of the lacing values, e.g. 255, 255, 40
                        // gives 550 bytes.
                        for (int i = 0; i < segmentCount; i++)
                            dataLength += bytes[segmentsStart + i];
                        if (dataLength > bytes.Length - dataStart)
                            return false;

                        // The first page seen fixes the stream; pages of any other logical stream
                        // are stepped over whole.
                        if (!haveSerial)
                        {
                            serial = pageSerial;
                            haveSerial = true;
                        }
                        if (serial != pageSerial)
                        {
                            pos = dataStart + dataLength;
                            continue;
                        }

                        // Without the continued-packet flag, any unfinished packet left over from
                        // the previous page is dropped.
                        if ((headerType & 0x1) == 0)
                            packet.SetLength(0);

                        int currentData = dataStart;
                        bool emittedPacket = false;
                        for (int i = 0; i < segmentCount; i++)
                        {
                            int segmentLength = bytes[segmentsStart + i];
                            if (packet.Length + segmentLength > MaxPacketBytes)
                                return false;
                            packet.Write(bytes, currentData, segmentLength);
                            currentData += segmentLength;
                            // A lacing value of 255 means the packet goes on in the next segment
                            // or page; any smaller value, including 0, ends it.
                            if (segmentLength == 255)
                                continue;

                            // GetBuffer avoids a copy, so only the first packetLength bytes are
                            // valid.
                            var packetBytes = packet.GetBuffer();
                            int packetLength = (int)packet.Length;

                            // The first complete packet must be the identification header with
                            // mapping family 0 at offset 18; it supplies the channel count, the
                            // pre-skip in samples and the output gain, and it sizes the decoder
                            // and its buffers.
                            if (headerPackets == 0)
                            {
                                if (packetLength < 19 || !HasOpusHead(packetBytes) || packetBytes[18] != 0)
                                    return false;
                                channels = packetBytes[9];
                                if (channels != 1 && channels != 2)
                                    return false;
                                preSkip = packetBytes[10] | (packetBytes[11] << 8);
                                // Gain is a signed value in 1/256 dB; e.g. 256 gives 10^(256/5120)
                                // ≈ 1.122, a 1 dB boost.
                                short gain = (short)(packetBytes[16] | (packetBytes[17] << 8));
                                if (gain != 0)
                                    outputGain = (float)Math.Pow(10.0, gain / (20.0 * 256.0));
                                decoder = new OpusDecoder(SampleRate, channels);
                                frameBuffer = new short[MaxFrameSamples * channels];
                                byteBuffer = new byte[MaxFrameSamples * channels * sizeof(short)];
                            }
                            else if (headerPackets >= 2 && packetLength > 0)
                            {
                                // Decode returns samples per channel, while frameBuffer holds them
                                // interleaved, so the count is multiplied by channels.
                                int decodedSamples = decoder.Decode(packetBytes, 0, packetLength, frameBuffer, 0, MaxFrameSamples, false);
                                if (decodedSamples < 0 || decodedSamples > MaxFrameSamples)
                                    return false;
                                int samplesWritten = decodedSamples * channels;
                                int bytesWritten = samplesWritten * sizeof(short);
                                // The check is written as a subtraction so the sum cannot
                                // overflow.
                                if (output.Length > MaxPcmBytes - bytesWritten)
                                    return false;
                                if (outputGain != 1f)
                                {
                                    for (int sample = 0; sample < samplesWritten; sample++)
                                    {
                                        float value = frameBuffer[sample] * outputGain;
                                        // Samples are clamped before the cast so loud ones
                                        // saturate instead of wrapping.
                                        frameBuffer[sample] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
                                    }
                                }
                                Buffer.BlockCopy(frameBuffer, 0, byteBuffer, 0, bytesWritten);
                                output.Write(byteBuffer, 0, bytesWritten);
                            }

                            // Every completed packet is counted, including the ignored second
                            // header, so audio starts at the third packet.
                            headerPackets++;
                            emittedPacket = true;
                            packet.SetLength(0);
                        }

                        // A granule of -1 marks a page on which no packet ends; only pages that
                        // completed a packet update the end position.
                        if (emittedPacket && granule >= 0)
                            finalPageGranule = granule;
                        pos = dataStart + dataLength;
                    }

                    if (decoder == null || output.Length == 0)
                        return false;

                    // Pre-skip counts samples per channel; e.g. 312 in stereo drops 312 * 2 * 2 =
                    // 1248 bytes.
                    long preSkipBytes = (long)preSkip * channels * sizeof(short);
                    if (preSkipBytes >= output.Length)
                        return false;
                    long trimBytes = output.Length - preSkipBytes;
                    // The last granule counts samples from the stream start, pre-skip included, so
                    // granule minus pre-skip caps the length; e.g. granule 48312, pre-skip 312,
                    // mono gives at most 96000 bytes. A granule below pre-skip leaves the length
                    // untouched.
                    if (finalPageGranule >= preSkip)
                        trimBytes = Math.Min(trimBytes, (finalPageGranule - preSkip) * channels * sizeof(short));
                    if (trimBytes <= 0 || trimBytes > MaxPcmBytes)
                        return false;

                    pcm = new byte[(int)trimBytes];
                    Buffer.BlockCopy(output.GetBuffer(), (int)preSkipBytes, pcm, 0, pcm.Length);
                }
                return true;
            }
            catch (Exception)
            {
                pcm = null;
                channels = 0;
                return false;
            }
        }

        static bool HasOpusHead(byte[] bytes)
        {
            return bytes[0] == (byte)'O' && bytes[1] == (byte)'p' && bytes[2] == (byte)'u' &&
                   bytes[3] == (byte)'s' && bytes[4] == (byte)'H' && bytes[5] == (byte)'e' &&
                   bytes[6] == (byte)'a' && bytes[7] == (byte)'d';
        }

        /// <summary>
        /// Returns the index of the next capture pattern at or after start, or -1 if there is none.
        /// </summary>
        static int FindPage(byte[] bytes, int start)
        {
            for (int i = start; i + 3 < bytes.Length; i++)
                if (bytes[i] == (byte)'O' && bytes[i + 1] == (byte)'g' &&
                    bytes[i + 2] == (byte)'g' && bytes[i + 3] == (byte)'S')
                    return i;
            return -1;
        }
    }
}
