/*
 * Converts byte arrays to and from a 32-character text form in the manner of RFC 4648 base32, but
 * with its own lowercase digit-and-letter alphabet and '=' padding. The static constructor fills
 * the alphabet and then builds two lookup tables from it. ToBase32CustomString reads the
 * value-to-character table, and FromBase32CustomString reads the character-to-value table. Each
 * group of 5 input bytes (40 bits) becomes 8 characters of 5 bits each, and decoding reverses the
 * same bit arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
namespace EvmeVia

{
    /// <summary>
    /// Implementation of Base32Custom
    /// Base32Custom based on RFC4648/3548
    /// This implementation is a human readable and safe short version of base32 based on RFC
    /// It is easy to read for humans and included only charakters that are stable on any platform / culturte 
    /// </summary>
    public static class Base32Custom
    {
        /// <summary>
        /// Alphabet in value order, so index i holds the character for the 5-bit value i.
        /// </summary>
        private static char[] B32;
        private static char PAD;
        private static Dictionary<int, char> B32inv;
        private static Dictionary<char, int> B32_val;



        /// <summary>
        /// Builds the value-to-character table used by encoding; it reads B32, so it must run after
        /// B32 is set.
        /// </summary>
        private static Dictionary<int, char> b32()
        {

            var dict = new Dictionary<int, char>(B32.Length);
            for (int i = 0; i < B32.Length; i++)
                dict[i] = B32[i];
            return dict;
        }

        private static Dictionary<char, int> b32inv()
        {
            var dict = new Dictionary<char, int>(B32.Length);
            for (int i = 0; i < B32.Length; i++)
                dict[B32[i]] = i;
            return dict;
        }

        public static string ToBase32CustomString(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            var result = new StringBuilder();

            using (System.IO.MemoryStream br = new System.IO.MemoryStream(value))
            {
                int nextByte;
                byte[] b = new byte[5];
                while (br.Position < br.Length)
                {
                    // Takes a full 5-byte group when one remains; otherwise it takes only the
                    // final 1 to 4 bytes, and nextByte records how many of them are valid.
                    if (br.Position <= br.Length - 5)
                    {
                        nextByte = 5;
                        br.Read(b, 0, 5);
                    }
                    else
                    {
                        nextByte = (int)(br.Length - br.Position);
                        br.Read(b, 0, nextByte);
                    }

                    bool done = false;
                    for (int i = 0; i < 8;)
                    {
                        if (done)
                        {
                            result.Append(PAD);
                        }
                        else
                        {
                            // Character i covers bits i*5 to i*5+4 of the group: current is the
                            // byte holding its first bit, left is that bit's offset, and right is
                            // the offset just past its last bit. When right > left the field lies
                            // in one byte; otherwise it spans two, e.g. i=1 takes the low 3 bits
                            // of b[0] shifted up 2 plus the top 2 bits of b[1].
                            int current = (i * 5) / 8;
                            int left = (i * 5) % 8;
                            int right = ((i + 1) * 5) % 8;

                            int curField = 0;
                            if (right > left)
                            {
                                curField = ((b[current] >> (8 - right)) & 31);
                            }
                            else
                            {
                                curField = ((b[current] & (255 >> left)) << right);
                                // If the next byte is past the input, the field is zero-filled and
                                // the rest of the group becomes PAD; a single final byte thus
                                // encodes as 2 characters plus 6 '='.
                                if (current + 1 < nextByte)
                                    curField |= (b[current + 1] >> (8 - right));
                                else
                                    done = true;
                            }
                            result.Append(B32inv[curField]);
                        }
                        i = i + 1;
                    }
                }
            }
            return result.ToString();
        }

        public static byte[] FromBase32CustomString(string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // Collects 5-bit values until the first PAD. Unknown characters, including uppercase
            // letters, raise KeyNotFoundException, which is rethrown below as ArgumentException.
            var bytes = new List<byte>(value.Length);
            try
            {

                for (int i = 0; i < value.Length; i++)
                {

                    if (value[i] != PAD)
                    {
                        bytes.Add((byte)(B32_val[value[i]]));
                        continue;
                    }

                    // PAD may not start at group positions 1, 3 or 6, because no whole number of
                    // bytes leaves that many characters.
                    int remainder = i % 8;
                    switch (remainder)
                    {
                        case 1:
                        case 3:
                        case 6:
                            throw new ArgumentException("Invalid Padding in string value");
                    }
                    break;
                }
            }
            catch (KeyNotFoundException keyex)
            {
                throw new ArgumentException("The string contains invalid characters", keyex);
            }
            if (bytes.Count % 8 == 1 || bytes.Count % 8 == 3 || bytes.Count % 8 == 6)
                throw new ArgumentException("Invalid number of characters in string value");
            // Each character gives 5 bits and leftover bits are dropped: 2 characters give 10
            // bits, so 1 byte, and the last 2 bits fall outside result and are skipped by the
            // bounds check below.
            var result = new byte[bytes.Count * 5 / 8];

            for (int i = 0; i < bytes.Count; i++)
            {
                // Uses the same bit placement as encoding: a value that fits before the byte
                // boundary is shifted up into result[current]; otherwise its high part ends
                // result[current] and its low part starts the next byte.
                int current = (i * 5) / 8;
                int left = (i * 5) % 8;
                int next = ((i + 1) * 5) % 8;
                int right = 8 - next;

                if (left < next)
                    result[current] |= (byte)(bytes[i] << right);
                else
                {
                    result[current] |= (byte)(bytes[i] >> next);
                    if (current + 1 < result.Length)
                        result[current + 1] |= (byte)((bytes[i] << right) & 255);
                }
            }
            return result;
        }

        /// <summary>
        /// B32 is assigned first because both table builders read it.
        /// </summary>
        static Base32Custom()
        {
            B32 = "0123456789abcdeghijklmnopqrstvwx".ToArray();
            PAD = '=';
            B32_val = b32inv();
            B32inv = b32();
        }
    }
}
