/*
 * Converts byte arrays to and from text that packs 5 bits per character, using an alphabet loaded
 * from a resource string and '=' as padding. The static constructor fills both lookup tables once,
 * and the encoder and decoder share them. The encoder turns every 5-byte group into 8 characters.
 * The decoder reverses the bit packing and rejects unknown characters and impossible lengths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace EvmeVia {
    public static class Base32Custom {
        private static char[] alphabet;
        private static char paddingChar;
        /// <summary>
        /// Maps a 5-bit value from 0 to 31 to its character, so the alphabet needs at least 32
        /// entries for every lookup to succeed.
        /// </summary>
        private static Dictionary<int, char> indexToChar;
        /// <summary>
        /// This is the reverse table used by the decoder; Dictionary.Add throws if the alphabet
        /// repeats a character.
        /// </summary>
        private static Dictionary<char, int> charToIndex;

        private static Dictionary<int, char> BuildIndexToChar() {
            Dictionary<int, char> result = new Dictionary<int, char>(alphabet.Length);

            for (int i = 0; i < alphabet.Length; i++)
                result.Add(i, alphabet[i]);

            return result;
        }

        private static Dictionary<char, int> BuildCharToIndex() {
            Dictionary<char, int> result = new Dictionary<char, int>(alphabet.Length);

            for (int i = 0; i < alphabet.Length; i++)
                result.Add(alphabet[i], i);

            return result;
        }

        public static string ToBase32CustomString(byte[] value) {
            if (value == null)
                throw new ArgumentNullException(ResourceStrings.GetMessage(393026));

            StringBuilder builder = new StringBuilder();

            using (MemoryStream stream = new MemoryStream(value)) {
                byte[] buffer = new byte[5];

                while (stream.Position < stream.Length) {
                    int count;

                    // A full group has 5 bytes left; otherwise count holds the 1–4 bytes in the
                    // last partial group.
                    if (stream.Position <= stream.Length - 5L) {
                        count = 5;
                        stream.Read(buffer, 0, 5);
                    } else {
                        count = (int)(stream.Length - stream.Position);
                        stream.Read(buffer, 0, count);
                    }

                    bool padding = false;

                    // Each of the 8 output characters takes bits i*5 to i*5+4 of the 40-bit group,
                    // for example i=1 covers bits 5–9, spanning byte 0 and byte 1.
                    for (int i = 0; i < 8; i++) {
                        if (padding) {
                            builder.Append(paddingChar);
                            continue;
                        }

                        int byteIndex = i * 5 / 8;
                        int startBit = i * 5 % 8;
                        int endBit = (i + 1) * 5 % 8;
                        int index;

                        // The character fits in one byte, e.g. i=0 has startBit 0 and endBit 5,
                        // giving byte0 >> 3.
                        if (endBit > startBit) {
                            index = buffer[byteIndex] >> (8 - endBit) & 31;
                        } else {
                            // The character spans two bytes: the low bits of this byte move up by
                            // endBit, and the top bits come from the next byte if it exists.
                            index = (buffer[byteIndex] & (255 >> startBit)) << endBit;

                            if (byteIndex + 1 < count)
                                index |= buffer[byteIndex + 1] >> (8 - endBit);
                            else
                                padding = true;
                        }

                        builder.Append(indexToChar[index]);
                    }
                }
            }

            return builder.ToString();
        }

        public static byte[] FromBase32CustomString(string value) {
            if (value == null)
                throw new ArgumentNullException(ResourceStrings.GetMessage(391188));

            List<byte> values = new List<byte>(value.Length);

            try {
                for (int i = 0; i < value.Length; i++) {
                    // Decoding stops at the first padding character and ignores anything after it.
                    if (value[i] == paddingChar) {
                        int remainder = i % 8;

                        // Full bytes only yield 0, 2, 4, 5 or 7 data characters per group, so
                        // padding after 1, 3 or 6 is malformed.
                        if (remainder == 1 || remainder == 3 || remainder == 6)
                            throw new FormatException(ResourceStrings.GetMessage(391210));

                        break;
                    }

                    values.Add((byte)charToIndex[value[i]]);
                }
            } catch (KeyNotFoundException ex) {
                // A character outside the alphabet fails the lookup and is reported as a format
                // error.
                throw new FormatException(ResourceStrings.GetMessage(391391), ex);
            }

            // This repeats the length check for input that ends without padding.
            if (values.Count % 8 == 1 || values.Count % 8 == 3 || values.Count % 8 == 6)
                throw new FormatException(ResourceStrings.GetMessage(391210));

            // Leftover bits are dropped here: 2 characters give 10/8 = 1 byte.
            byte[] result = new byte[values.Count * 5 / 8];

            for (int i = 0; i < values.Count; i++) {
                int byteIndex = i * 5 / 8;
                int startBit = i * 5 % 8;
                int endBit = (i + 1) * 5 % 8;
                int shift = 8 - endBit;

                if (startBit < endBit) {
                    result[byteIndex] |= (byte)(values[i] << shift);
                } else {
                    // For i=1 (endBit 2), the top 3 bits of the value fill the low bits of byte 0,
                    // and the low 2 bits go to the top of byte 1 through the shift of 6.
                    result[byteIndex] |= (byte)(values[i] >> endBit);

                    if (byteIndex + 1 < result.Length)
                        result[byteIndex + 1] |= (byte)(values[i] << shift & 255);
                }
            }

            return result;
        }

        /// <summary>
        /// The alphabet must be set before the two builders run, because both read it.
        /// </summary>
        static Base32Custom() {
            alphabet = ResourceStrings.GetMessage(391870).ToCharArray();
            paddingChar = '=';
            indexToChar = BuildIndexToChar();
            charToIndex = BuildCharToIndex();
        }
    }
}
