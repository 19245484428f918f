using System;

namespace ZenvoNor
{
    /// <summary>
    /// Exposing the functions about encoding and decoding.
    /// </summary>
    public static class Encoding
    {
        // Definition for shuffle
        private static readonly int[,] table = new int[16, 4] {
            { 1, 2, 0, 3 }, { 2, 3, 1, 0 }, { 0, 2, 3, 1 }, { 3, 1, 0, 2 },
            { 0, 2, 1, 3 }, { 1, 3, 0, 2 }, { 3, 0, 2, 1 }, { 2, 0, 3, 1 },
            { 2, 1, 0, 3 }, { 1, 0, 3, 2 }, { 3, 1, 2, 0 }, { 0, 3, 1, 2 },
            { 1, 3, 2, 0 }, { 2, 0, 1, 3 }, { 3, 2, 1, 0 }, { 0, 3, 2, 1 }
        };
        
        /// <summary>
        /// Convert src to encoded string.
        /// </summary>
        /// <param name="src">The string that will be encoded.</param>
        /// <returns>The result string.</returns>
        /// <exception cref="System.ArgumentException">
        /// The length of src is too long.
        /// </exception>
        public static string Encode(string src)
        {
            if (src == null)
            {
                return null;
            }
            if (src == string.Empty)
            {
                return string.Empty;
            }
            byte[] bSrc = System.Text.Encoding.Default.GetBytes(src);
            int len = bSrc.Length;
            // The length is stored in two header bytes, so 65535 is the largest byte count that
            // can be recorded.
            if (len > 65535)
            {
                throw new ArgumentException("too long.", "src");
            }

            // calculate some numbers ordered by the sec
            DateTime now = DateTime.Now;
            // sec4 picks the shuffle row and add8 (at most 59 + 59 = 118) is added to every
            // payload byte. Both come from the clock, so the same input encodes differently from
            // second to second, and Decode needs no clock because both values are written into the
            // header.
            int sec4 = now.Second % 16;
            int add8 = now.Second + now.Minute;

            // copying the source and padding it to a multiple of 4 bytes
            Array.Resize(ref bSrc, ((len + 3) / 4) * 4);

            // initialization for encrypted data;
            byte[] bEnc = new byte[bSrc.Length + 4];
            // Header layout: bytes 0 and 1 hold the length low and high (300 gives 44 and 1), byte
            // 2 holds the row, and byte 3 holds add8 with bit 7 set, which Decode masks off. Five
            // source bytes are padded to 8, giving 12 bytes in bEnc.
            int next = 0;
            bEnc[next++] = (byte)(len & 255);
            bEnc[next++] = (byte)((len >> 8) & 255);
            bEnc[next++] = (byte)(sec4 & 15);
            bEnc[next++] = (byte)(add8 | 128);

            // encode itself, 4 bytes per roop
            for (int i = 0; i < bSrc.Length; i += 4)
            {
                // The bytes are read little-endian into one 32-bit word, which is rotated left by
                // one bit, so the top bit of byte 3 wraps into bit 0 of byte 0.
                uint target = (uint)(bSrc[i + 3] << 24 | bSrc[i + 2] << 16 | bSrc[i + 1] << 8 | bSrc[i]);
                target = (target << 1) | (target >> 31);
                byte[] converted = new byte[4];
                converted[0] = (byte)(target & 255);
                converted[1] = (byte)((target >> 8) & 255);
                converted[2] = (byte)((target >> 16) & 255);
                converted[3] = (byte)((target >> 24) & 255);
                // Each byte is then rotated within itself by 2, 3, 5 and 6 bits; for example, 0x81
                // rotated by 2 becomes 0x06.
                converted[0] = (byte)(converted[0] << 2 | converted[0] >> 6);
                converted[1] = (byte)(converted[1] << 3 | converted[1] >> 5);
                converted[2] = (byte)(converted[2] << 5 | converted[2] >> 3);
                converted[3] = (byte)(converted[3] << 6 | converted[3] >> 2);
                for (int j = 0; j < 4; j++)
                {
                    // Slot j receives the byte that the row names, plus add8, wrapping modulo 256.
                    bEnc[next++] = (byte)(converted[table[sec4, j]] + add8);
                }
            }
            string result = Convert.ToBase64String(bEnc);
            return result;
        }

        /// <summary>
        /// Convert encoded src to string.
        /// </summary>
        /// <param name="src">The string that has been encoded.</param>
        /// <returns>The result string.</returns>
        /// <exception cref="System.Exception">
        /// src is broken..
        /// </exception>
        public static string Decode(string src)
        {
            if (src == null)
            {
                return null;
            }
            if (src == string.Empty)
            {
                return string.Empty;
            }
            byte[] bSrc = Convert.FromBase64String(src);
            int len = bSrc[0] | bSrc[1] << 8;
            int sec4 = bSrc[2];
            int add8 = bSrc[3] & 127;
            // The recorded length must fit in the payload, the row must index the 16-row table,
            // and add8 must be within what Encode can produce; otherwise a plain Exception is
            // thrown.
            if (len > bSrc.Length - 4)
            {
                throw new Exception();
            }
            if (sec4 > 15)
            {
                throw new Exception();
            }
            if (add8 > 120)
            {
                throw new Exception();
            }

            // initialization for decoded data
            byte[] bDec = new byte[bSrc.Length - 4];

            // decode itself, 4 bytes per roop
            for (int i = 0; i < bSrc.Length - 4; i += 4)
            {
                byte[] converted = new byte[4];
                for (int j = 0; j < 4; j++)
                {
                    converted[table[sec4, j]] = (byte)(bSrc[i + j + 4] - add8);
                }
                // Rotating left by 6, 5, 3 and 2 equals rotating right by 2, 3, 5 and 6, which
                // undoes the per-byte step in Encode.
                converted[0] = (byte)(converted[0] << 6 | converted[0] >> 2);
                converted[1] = (byte)(converted[1] << 5 | converted[1] >> 3);
                converted[2] = (byte)(converted[2] << 3 | converted[2] >> 5);
                converted[3] = (byte)(converted[3] << 2 | converted[3] >> 6);
                uint work = (uint)(converted[0] | converted[1] << 8 | converted[2] << 16 | converted[3] << 24);
                work = (work << 31) | (work >> 1);
                bDec[i] = (byte)(work & 255);
                bDec[i + 1] = (byte)((work >> 8) & 255);
                bDec[i + 2] = (byte)((work >> 16) & 255);
                bDec[i + 3] = (byte)((work >> 24) & 255);
            }
            // Only len bytes are converted, which drops the zero padding.
            return System.Text.Encoding.Default.GetString(bDec, 0, len);
        }
    }
}
