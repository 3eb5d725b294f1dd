/*
 * Converts bytes to and from Base32 text with the A–Z, 2–7 alphabet and '=' padding. The static
 * constructor builds both lookup tables from the alphabet. Encoding reads 5-byte groups and writes
 * eight 5-bit characters for each. Decoding maps characters to 5-bit values up to the first pad,
 * then packs them back into bytes. Unknown characters and pads in impossible positions raise
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvmeVia
{
    /// <summary>
    /// Custom Base32 encoding and decoding.
    /// </summary>
    public static class Base32Custom {
        private static char[] alphabet;
        /// <summary>
        /// The alphabet must be set before the two Build calls, since both read it. Each
        /// character's index is its 5-bit value.
        /// </summary>
        static Base32Custom() {

            alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".ToCharArray();

            padChar = '=';
            indexToChar = BuildIndexToChar ();
            charToIndex = BuildCharToIndex ();
        }

        private static Dictionary<int, char> BuildIndexToChar () {
            Dictionary<int, char> dic = new Dictionary<int, char>(alphabet.Length);
            for (int i = 0; i < alphabet.Length; i++)
                dic[i] = alphabet[i];
            return dic;
        }

        private static Dictionary<char, int> BuildCharToIndex () {
            Dictionary<char, int> dic = new Dictionary<char, int>(alphabet.Length);
            for (int i = 0; i < alphabet.Length; i++)
                dic[alphabet[i]] = i;
            return dic;
        }

        public static string ToBase32CustomString(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            System.Text.StringBuilder sb = new StringBuilder();
            MemoryStream ms = new MemoryStream(value);
            try
            {
                byte[] inBytes = new byte[5];
                while (ms.Position < ms.Length)
                {
                    // fill the inBytes
                    int numRead;
                    // Only the last group can be short, and its numRead then limits which bytes
                    // the characters below may take bits from.
                    if (ms.Position > ms.Length - 5)
                    {
                        // not enough bytes to fill inBytes, read the rest
                        numRead = (int)(ms.Length - ms.Position);
                        ms.Read(inBytes, 0, numRead);
                    }
                    else
                    {
                        // we read 5 bytes with no pad needed
                        ms.Read(inBytes, 0, 5);
                        numRead = 5;
                    }
                    bool inputIsFinished = false;
                    for (int i = 0; i < 8; i++)
                    {
                        if (inputIsFinished)
                        {
                            // pad extra chars with equal signs when the input is finished
                            sb.Append(padChar);
                        }
                        else
                        {
                            // Within byte ibyte, the character's bits start at offset imod8byte
                            // and end at offset imod8. For i = 1 they start at bit 5 of byte 0 and
                            // end at bit 2 of byte 1.
                            int imod8 = (i + 1) * 5 % 8;
                            int ibyte = i * 5 / 8;
                            int imod8byte = i * 5 % 8;
                            int value5bits;
                            // If the end offset is past the start, all five bits lie in one byte.
                            // Otherwise they cross into the next byte, or, when imod8 is 0, end
                            // exactly at this byte's end.
                            if (imod8 > imod8byte)
                            {
                                // we have at least 5 bits in _inBytes[ibyte] left so we can just shift
                                value5bits = inBytes[ibyte] >> (8 - imod8) & 0x1F;
                            }
                            else
                            {
                                // we have only bits_left = (8 - imod8byte) in _inBytes[ibyte]
                                // the rest 5 - bits_left bits should be borrowed from the next byte
                                value5bits = (inBytes[ibyte] & (0xFF >> imod8byte)) << imod8;
                                // With no next byte, the zero-filled partial value is still
                                // written and the remaining positions become pads, so one input
                                // byte gives two characters and six '='.
                                if ((ibyte + 1) >= numRead)
                                {
                                    inputIsFinished = true;
                                }
                                else
                                {
                                    value5bits |= inBytes[ibyte + 1] >> (8 - imod8);
                                }
                            }
                            sb.Append(indexToChar[value5bits]);
                        }
                    }
                }
            }
            finally
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
            }
            return sb.ToString();
        }

        public static byte[] FromBase32CustomString(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            List<byte> ret = new List<byte>(value.Length);
            try
            {
              for (int tmpI = 0; tmpI < value.Length; tmpI++)
              {
                // allow the 'base32 pad' char
                if (value[tmpI] != padChar)
                {
                  // A character outside the alphabet makes the indexer throw KeyNotFoundException,
                  // which is rethrown below as FormatException.
                  ret.Add((byte)charToIndex[value[tmpI]]);
                }
                else
                {
                  // the first pad char ends the input
                  int modLen = tmpI % 8;
                  // Groups of 1–5 bytes encode to 2, 4, 5, 7 or 8 characters, so a pad after 1, 3
                  // or 6 characters in a group cannot occur. Text after the first pad is ignored.
                  if (modLen == 1 || modLen == 3 || modLen == 6)
                  {
                    throw new FormatException("Error in input string: wrong pad");
                  }
                  break;
                }
              } // end of for
            }
            catch (KeyNotFoundException knfe)
            {
                throw new FormatException("Error in input string: wrong char", knfe);
            }
            // Trailing partial bits are dropped, so two characters carrying 10 bits give 10 / 8 =
            // 1 byte.
            byte[] raw = new byte[ret.Count * 5 / 8];
            int ibyte, imod8;
            int nextMod8;
            int left;
            for (int i = 0; i < ret.Count; i++)
            {
                ibyte = i * 5 / 8;
                imod8 = i * 5 % 8;
                nextMod8 = (i + 1) * 5 % 8;
                left = 8 - nextMod8;
                // Same offsets as in encoding, with left shifting the value so its low bit lands
                // at offset nextMod8. For i = 0, raw[0] gets c << 3.
                if (imod8 < nextMod8)
                {
                    // A char that starts past the final byte only holds leftover bits.
                    if (ibyte < raw.Length)
                        raw[ibyte] |= (byte)(ret[i] << left);
                }
                else
                {
                    // The high bits go into this byte and the low bits, shifted up, into the next.
                    // For i = 1, raw[0] gets c >> 2 and raw[1] gets c << 6.
                    raw[ibyte] |= (byte)(ret[i] >> nextMod8);
                    if (ibyte + 1 < raw.Length)
                        raw[ibyte + 1] |= (byte)((ret[i] << left) & 0xFF);
                }
            }
            return raw;
        }

        private static char	padChar;
        private static Dictionary<char, int>	charToIndex;
        private static Dictionary<int, char>	indexToChar;
    }
}
