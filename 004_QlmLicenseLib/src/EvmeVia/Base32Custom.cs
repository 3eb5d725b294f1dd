/*
 * Converts byte arrays to and from text in a 32-symbol lowercase alphabet, with five bits per
 * symbol and '=' as padding. The static constructor builds two lookup tables from the alphabet
 * once, and both conversion methods use them: encoding maps 5-bit values to characters, and
 * decoding maps characters back. Encoding works in 5-byte groups, and each group yields exactly
 * eight characters. Decoding collects symbol values up to the first padding character, rejects
 * symbol counts that no byte length can produce, and then packs the bits back into bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvmeVia
{
    public static class Base32Custom
    {
        static Base32Custom()
        {
            // The alphabet must be assigned first, because both table builders read its length and
            // entries.
            alphabet = "abcdefghijklmnopqrstuvwxyz234567".ToCharArray();
            indexToChar = BuildIndexToChar();
            charToIndex = BuildCharToIndex();
            paddingChar = '=';
        }

        private static Dictionary<int, char> BuildIndexToChar()
        {
            int key = 0;
            Dictionary<int, char> dictionary = new Dictionary<int, char>(alphabet.Length);
            while (key < alphabet.Length)
            {
                dictionary.Add(key, alphabet[key]);
                key++;
            }
            return dictionary;
        }

        private static Dictionary<char, int> BuildCharToIndex()
        {
            int index = 0;
            Dictionary<char, int> dictionary = new Dictionary<char, int>(alphabet.Length);
            while (index < alphabet.Length)
            {
                dictionary.Add(alphabet[index], index);
                index++;
            }
            return dictionary;
        }

        /// <summary>
        /// Empty input yields an empty string. Each pass reads up to five bytes. On a short final
        /// group, only bytesRead bytes are new and the rest of buffer still holds the previous
        /// group, so bytesRead, not the buffer, decides where padding starts.
        /// </summary>
        public static string ToBase32CustomString(byte[] value)
        {
            int bytesRead;

            if (value == null)
            {
                throw new ArgumentNullException(ik.a(244486));
            }
            StringBuilder builder = new StringBuilder();
            MemoryStream stream = new MemoryStream(value);
            try
            {
                byte[] buffer = new byte[5];
                while (stream.Position < stream.Length)
                {
                    bool flag;
                    int charIndex;
                    if (stream.Position > (stream.Length - 5L))
                    {
                        bytesRead = Convert.ToInt32((long)(stream.Length - stream.Position));
                        stream.Read(buffer, 0, bytesRead);
                    }
                    else
                    {
                        bytesRead = 5;
                        stream.Read(buffer, 0, 5);
                    }
                    // Once flag is set, the group's data has run out and each later character of
                    // the eight is written as '='.
                    flag = false;
                    for (charIndex = 0; charIndex < 8; charIndex++)
                    {
                        int byteIndex;
                        int bitOffset;
                        int shift;
                        int symbol;

                        if (flag)
                        {
                            builder.Append(paddingChar);
                            continue;
                        }
                        // Character i covers bits 5i to 5i+4 of the group. byteIndex is the byte
                        // holding its first bit, bitOffset is that bit's position, and shift is
                        // where the next character starts within a byte.
                        byteIndex = (charIndex * 5) / 8;
                        bitOffset = (charIndex * 5) % 8;
                        shift = ((charIndex + 1) * 5) % 8;
                        // Here shift <= bitOffset means the 5 bits run into the next byte, or end
                        // exactly at its edge when shift is 0. For charIndex 1, bitOffset is 5 and
                        // shift is 2, so the low 3 bits of byte 0 move up 2 and the top 2 bits of
                        // byte 1 fill in.
                        if (shift <= bitOffset)
                        {
                            symbol = (buffer[byteIndex] & (0xff >> bitOffset)) << shift;
                            if ((byteIndex + 1) < bytesRead)
                            {
                                symbol |= buffer[(byteIndex + 1)] >> (8 - shift);
                            }
                            else
                            {
                                // With no next byte, this is the last data character and its
                                // missing low bits stay zero. One input byte reaches this at
                                // character 1, giving 2 characters and 6 '='. Two bytes reach it
                                // at character 3, giving 4 characters and 4 '='.
                                flag = true;
                            }
                        }
                        else
                        {
                            // The 5 bits fit inside one byte; for example, charIndex 0 takes the
                            // top 5 bits of byte 0.
                            symbol = (buffer[byteIndex] >> (8 - shift)) & 0x1f;
                        }
                        builder.Append(indexToChar[symbol]);
                    }
                }
            }
            finally
            {
                if (stream != null)
                {
                    ((IDisposable)stream).Dispose();
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Symbols must be lowercase alphabet characters, and any other character before the first
        /// '=' becomes a FormatException. Characters after the first '=' are not read. An empty
        /// string yields an empty array.
        /// </summary>
        public static byte[] FromBase32CustomString(string value)
        {
            int index;
            int position;
            int bitOffset;

            if (value == null)
            {
                throw new ArgumentNullException(ik.a(237834));
            }
            List<byte> list = new List<byte>(value.Length);
            try
            {
                for (index = 0; index < value.Length; index++)
                {
                    if (value[index] == paddingChar)
                    {
                        // Padding may only start at offsets 0, 2, 4, 5 or 7 within an 8-character
                        // group, since 1, 3 or 6 data characters cannot come from whole bytes.
                        position = index % 8;
                        switch (position)
                        {
                            case 1:
                            case 3:
                            case 6:
                                {
                                    throw new FormatException(ik.a(237925));
                                }
                        }
                        break;
                    }
                    list.Add(Convert.ToByte(charToIndex[value[index]]));
                }
            }
            catch (KeyNotFoundException exception)
            {
                throw new FormatException(ik.a(238121), exception);
            }
            // The valid remainders 0, 2, 4, 5 and 7 decode to 0, 1, 2, 3 and 4 trailing bytes.
            if (list.Count % 8 == 1 || list.Count % 8 == 3 || list.Count % 8 == 6)
            {
                throw new FormatException(ik.a(237925));
            }
            // The length rounds down, which drops the zero fill bits of the last symbol; for
            // example, 2 symbols give 10 bits and therefore 1 byte.
            byte[] buffer = new byte[(list.Count * 5) / 8];
            for (index = 0; index < list.Count; index++)
            {
                bitOffset = (index * 5) % 8;
                int nextOffset = ((index + 1) * 5) % 8;
                int leftShift = 8 - nextOffset;
                // This is the same straddling test as in encoding: the high bits go into the
                // current byte and the low nextOffset bits start the next one. The bounds check
                // drops fill bits past the end, and when nextOffset is 0 the shift by 8 masks to
                // zero.
                if (bitOffset >= nextOffset)
                {
                    buffer[(index * 5) / 8] |= Convert.ToByte(list[index] >> nextOffset);
                    if (((index * 5) / 8) + 1 < buffer.Length)
                    {
                        buffer[(((index * 5) / 8) + 1)] |= Convert.ToByte((list[index] << leftShift) & 0xff);
                    }
                }
                else
                {
                    // The symbol sits inside one byte, shifted up into place; index 0 lands in the
                    // top 5 bits of byte 0.
                    buffer[(index * 5) / 8] |= Convert.ToByte(list[index] << leftShift);
                }
            }
            return buffer;
        }

        private static char[] alphabet;
        private static char paddingChar;
        private static Dictionary<int, char> indexToChar;
        private static Dictionary<char, int> charToIndex;
    }
}
