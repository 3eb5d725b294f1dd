/*
 * Encodes bytes into a padded text form of 5-bit groups and decodes that text back into bytes. The
 * static constructor builds a forward table from group value to character and an inverse table
 * from character to value, both from DiCharacters; the encoder reads the first table and the
 * decoder reads the second. Encoding takes the input five bytes at a time and writes eight
 * characters per block, filling the rest of a short final block with dchPad. Decoding stops at the
 * first dchPad, rejects data lengths the encoder cannot produce, and packs the 5-bit groups back
 * into whole bytes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#endregion

namespace EvmeVia
{
   public static  class Base32Custom
    {
        /// <summary>
        /// Alphabet whose array position is the value each character encodes; both lookup tables
        /// are built from it.
        /// </summary>
        static char[] DiCharacters;
        /// <summary>
        /// Fills out a short final block to eight characters; the decoder stops reading at its
        /// first occurrence.
        /// </summary>
        static char dchPad;
        static Dictionary<int, char> dicBase32Chars;
        static Dictionary<char, int> dicBase32InvChars;

        /// <summary>
        /// DiCharacters must be assigned before the tables are built because both builders read it;
        /// each character must appear only once, since Dictionary.Add throws on a repeated key in
        /// the inverse table.
        /// </summary>
        static Base32Custom()
        {
            DiCharacters = "abcdefghij".ToCharArray();
            dchPad = ']';

            dicBase32Chars = newDiBase();
            dicBase32InvChars = DiBaseVal();
        }

        private static Dictionary<int, char> newDiBase()
        {
            Dictionary<int, char> local2 = new Dictionary<int, char>((int) DiCharacters.Length);
            for (int i = 0; i < DiCharacters.Length; i++)
            {
                local2.Add(i, DiCharacters[i]);
            }
            return local2;
        }

        private static Dictionary<char, int> DiBaseVal()
        {
            Dictionary<char, int> local2 = new Dictionary<char, int>((int) DiCharacters.Length);
            for (int i = 0; i < DiCharacters.Length; i++)
            {
                local2.Add(DiCharacters[i], i);
            }
            return local2;
        }

        /// <summary>
        /// Throws ArgumentNullException on null; an empty array yields an empty string.
        /// </summary>
        public static  string ToBase32CustomString(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            StringBuilder local5 = new StringBuilder();
            MemoryStream local7 = new MemoryStream(value);
            using (local7)
                {
                    // Five bytes hold 40 bits, exactly eight 5-bit groups, so each block yields
                    // eight characters.
                    int mc = 5;
                    byte[] DiArray = new byte[mc];

                    while (local7.Position < local7.Length)
                    {
                        int length;
                        if (local7.Position <= (local7.Length - mc))
                        {
                            length = mc;
                            local7.Read(DiArray, 0, mc);
                        }
                        else
                        {
                            // Final block shorter than five bytes; bytes left in DiArray from the
                            // previous block are not read, because padding starts before any group
                            // would reach them.
                            length = Convert.ToInt32((long) (local7.Length - local7.Position));
                            local7.Read(DiArray, 0, length);
                        }

                        // Set once a group needs a byte past the end of a short block; that group
                        // is still written with its missing low bits as zero, and every later
                        // position in the block becomes dchPad.
                        bool flag = false;
                        for (int i = 0; i < 8; i++)
                        {
                            if (flag)
                            {
                                local5.Append(dchPad);
                            }
                            else
                            {
                                // pos is the byte where group i starts, sourceBitOffset its start
                                // bit in that byte and destinationBitOffset its end bit; for i =
                                // 1, pos = 0, sourceBitOffset = 5 and destinationBitOffset = 2, so
                                // the group spans two bytes.
                                int pos = (i*mc)/8;
                                int destinationBitOffset = ((i + 1)*mc)%8;
                                int sourceBitOffset = (i*mc)%8;
                                int index = (DiArray[pos] >> ((8 - destinationBitOffset) & 31)) & 31;
                                // An end offset at or before the start offset means the group
                                // crosses into the next byte: the low 8 - sourceBitOffset bits of
                                // this byte become the high bits, and the top destinationBitOffset
                                // bits of the next byte fill in below them.
                                if (destinationBitOffset <= sourceBitOffset)
                                {
                                    index =
                                        (DiArray[pos] & (255 >> (sourceBitOffset & 31))) << (destinationBitOffset &
                                                                                             31);
                                    if ((pos + 1) >= length)
                                    {
                                        flag = true;
                                    }
                                    else
                                    {
                                        index |= DiArray[pos + 1] >> ((8 - destinationBitOffset) & 31);
                                    }
                                }
                                local5.Append(dicBase32Chars[index]);
                            }
                        }
                    }
                }
            return local5.ToString();
        }

        /// <summary>
        /// Throws ArgumentNullException on null and FormatException on a character outside
        /// DiCharacters or on an impossible ending; an empty string yields an empty array.
        /// </summary>
        public static  byte[] FromBase32CustomString(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            int mc = 5;
            List<byte> list = new List<byte>(value.Length);
            try
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] == dchPad)
                    {
                        // i is the number of data characters before the first pad; a block of 1 to
                        // 4 bytes ends after 2, 4, 5 or 7 characters, so 1, 3 or 6 cannot come
                        // from the encoder.
                        int num2 = i%8;
                        switch (num2)
                        {
                            case 1:
                            case 3:
                            case 6:
                            {
                                throw new FormatException("Malformed DiCharacters ending.");
                            }
                        }
                        // Any characters after the first pad are ignored.
                        break;
                    }
                    else
                    {
                        list.Add(Convert.ToByte(dicBase32InvChars[value[i]]));
                    }
                }
            }
            catch (KeyNotFoundException exception)
            {
                throw new FormatException("Malformed DiCharacters mapping.", exception);
            }
            // Repeats the ending check on the data count so that strings with no padding are
            // validated too.
            if (list.Count%8 == 1 || list.Count%8 == 3 || list.Count%8 == 6)
            {
                throw new FormatException("Malformed DiCharacters ending.");
            }
            // Only whole bytes are kept; for example 2 characters carry 10 bits and give a
            // one-byte buffer, dropping the last 2 bits.
            byte[] buffer = new byte[(list.Count*mc)/8];
            for (int j = 0; j < list.Count; j++)
            {
                int pos = (j*mc)/8;
                int num5 = (j*mc)%8;
                int num6 = ((j + 1)*mc)%8;
                int num7 = 8 - num6;
                // The group fits inside byte pos, so it is shifted up by 8 - num6 to end at bit
                // offset num6; for j = 0 it fills the top five bits.
                if (num5 < num6)
                {
                    buffer[pos] |= Convert.ToByte((byte) (list[j] << (num7 & 31)));
                }
                else
                {
                    // The group crosses a byte boundary: its high bits go to the bottom of byte
                    // pos and its low bits, shifted up and masked to 8 bits, go to the top of byte
                    // pos + 1 when that byte exists. When num6 is 0, as at j = 7, the whole group
                    // lands in byte pos and nothing reaches the next byte.
                    buffer[pos] |= Convert.ToByte((byte) (list[j] >> (num6 & 31)));
                    if ((pos + 1) < buffer.Length)
                    {
                        buffer[pos + 1] |= Convert.ToByte((byte) ((list[j] << (num7 & 31)) & 255));
                    }
                }
            }
            return buffer;
        }
    }
}
