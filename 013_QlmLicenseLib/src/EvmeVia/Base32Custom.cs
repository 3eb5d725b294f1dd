/*
 * Converts byte arrays to and from text that carries five bits per character, with index values 0
 * to 31 looked up in the alphabet maps. The static constructor builds both maps once, and both
 * public methods depend on them. Encoding reads the input in groups of up to five bytes and always
 * writes eight characters per group, filling the unused tail with the padding character. Decoding
 * maps characters back to indices, stops at the first padding character, checks the count, and
 * then packs the 5-bit values into bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Math = System.Math;
namespace EvmeVia;
public static class Base32Custom
{
    private static char[] Alphabet;
    private static char PaddingChar;
    private static Dictionary<int, char> IndexToChar;
    private static Dictionary<char, int> CharToIndex;
    /// <summary>
    /// The alphabet must be assigned before the maps are built. A duplicate alphabet character
    /// makes Dictionary.Add throw, which makes the type fail to initialize.
    /// </summary>
    static Base32Custom()
    {
        Alphabet = "BASE32_CUSTOM_ALPHABET_PLACEHOLDER".ToCharArray();
        PaddingChar = '=';
        CharToIndex = CreateCharToIndexMap();
        IndexToChar = CreateIndexToCharMap();
    }
    public static string ToBase32CustomString(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        StringBuilder stringBuilder = new StringBuilder();
        MemoryStream memoryStream = new MemoryStream(value);
        try
        {
            byte[] array = new byte[5];
            while (memoryStream.Position < memoryStream.Length)
            {
                int num;
                // A final group shorter than five bytes sets num to the bytes left, so later
                // characters can tell where the real data ends.
                if (memoryStream.Position > memoryStream.Length - 5)
                {
                    num = (int)(memoryStream.Length - memoryStream.Position);
                    memoryStream.Read(array, 0, num);
                }
                else
                {
                    num = 5;
                    memoryStream.Read(array, 0, 5);
                }
                bool flag = false;
                for (int i = 0; i < 8; i++)
                {
                    if (flag)
                    {
                        stringBuilder.Append(PaddingChar);
                        continue;
                    }
                    // num3 is the byte where the character starts, and num5 and num6 are its start
                    // and end bit offsets. For i=0, num6=5 > num5=0, so the character is b0>>3.
                    // For i=1, num6=2 <= num5=5, so it spans bytes: (b0&0x07)<<2 | b1>>6.
                    int num3 = i * 5 / 8;
                    int num5 = i * 5 % 8;
                    int num6 = (i + 1) * 5 % 8;
                    int num4;
                    if (num6 <= num5)
                    {
                        num4 = (array[num3] & (0xFF >> num5)) << num6;
                        // If the next byte is past the data, only the shifted low bits are kept
                        // and every later character becomes padding. One input byte gives two
                        // characters and six '='.
                        if (num3 + 1 < num)
                        {
                            num4 |= array[num3 + 1] >> 8 - num6;
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        num4 = array[num3] >> 8 - num6 & 0x1F;
                    }
                    stringBuilder.Append(IndexToChar[num4]);
                }
            }
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return stringBuilder.ToString();
    }
    public static byte[] FromBase32CustomString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        List<byte> list = new List<byte>(value.Length);
        try
        {
            for (int j = 0; j < value.Length; j++)
            {
                // Decoding stops at the first padding character and ignores anything after it.
                if (value[j] != PaddingChar)
                {
                    list.Add((byte)CharToIndex[value[j]]);
                    continue;
                }
                // A block of eight characters can only end after 2, 4, 5, 7 or 8 data characters,
                // so padding at offsets 1, 3 or 6 is rejected.
                switch (j % 8)
                {
                    case 1:
                    case 3:
                    case 6:
                        throw new FormatException("Invalid location of padding.");
                }
                break;
            }
        }
        catch (KeyNotFoundException ex)
        {
            throw new ArgumentException("Invalid Base32Custom character(s) encountered.", ex);
        }
        // Counts of 1, 3 or 6 mod 8 leave leftover bits that make up no whole byte.
        if (list.Count % 8 == 1 || list.Count % 8 == 3 || list.Count % 8 == 6)
        {
            throw new FormatException("Invalid number of characters.");
        }
        // Leftover bits are dropped. For example, 2 characters hold 10 bits and give 2*5/8 = 1
        // byte.
        byte[] array = new byte[list.Count * 5 / 8];
        for (int i = 0; i < list.Count; i++)
        {
            int num = i * 5 / 8;
            int num3 = i * 5 % 8;
            int num2 = (i + 1) * 5 % 8;
            // A character that crosses a byte boundary is split. For i=1, num=0 and num2=2, so
            // array[0] |= v>>2 and array[1] |= (v<<6)&0xFF.
            if (num3 >= num2)
            {
                array[num] |= (byte)(list[i] >> num2);
                if (num + 1 < array.Length)
                {
                    array[num + 1] |= (byte)(list[i] << 8 - num2 & 0xFF);
                }
            }
            else
            {
                array[num] |= (byte)(list[i] << 8 - num2);
            }
        }
        return array;
    }
    private static Dictionary<int, char> CreateIndexToCharMap()
    {
        Dictionary<int, char> dictionary = new Dictionary<int, char>(Alphabet.Length);
        for (int j = 0; j < Alphabet.Length; j++)
        {
            dictionary.Add(j, Alphabet[j]);
        }
        return dictionary;
    }
    private static Dictionary<char, int> CreateCharToIndexMap()
    {
        Dictionary<char, int> dictionary = new Dictionary<char, int>(Alphabet.Length);
        for (int j = 0; j < Alphabet.Length; j++)
        {
            dictionary.Add(Alphabet[j], j);
        }
        return dictionary;
    }
}
