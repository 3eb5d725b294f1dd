/*
 * Converts between byte arrays and a base32 text form whose alphabet comes from
 * Resources.Base32Chars, with '=' as padding. Encoding reads the input in groups of up to 5 bytes
 * and writes 8 characters per group. A short final group is padded, so the output length is always
 * a multiple of 8. Decoding maps each character back to its 5-bit value up to the first padding
 * character, then packs those values into bytes. Both directions use lookup tables built once in
 * the static constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EvmeVia;

public static class Base32Custom
{
    /// <summary>
    /// Maps each 5-bit value, which is its index in the alphabet, to the character written for it
    /// during encoding.
    /// </summary>
    private static Dictionary<int, char> GetBase32Charmap()
    {
        Dictionary<int, char> charmap = new Dictionary<int, char>(base32Chars.Length);

        for (int i = 0; i < base32Chars.Length; i++)
        {
            charmap.Add(i, base32Chars[i]);
        }

        return charmap;
    }

    /// <summary>
    /// Reverse table for decoding; a character repeated in the alphabet would make Add throw while
    /// the type is being initialized.
    /// </summary>
    private static Dictionary<char, int> GetInverceBase32Charmap()
    {
        Dictionary<char, int> charmap = new Dictionary<char, int>(base32Chars.Length);

        for (int i = 0; i < base32Chars.Length; i++)
        {
            charmap.Add(base32Chars[i], i);
        }

        return charmap;
    }

    public static string ToBase32CustomString(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        StringBuilder builder = new StringBuilder();
        using (MemoryStream stream = new MemoryStream(value))
        {
            byte[] groups = new byte[5];
            // Each pass consumes one group of up to 5 bytes (40 bits) and emits exactly 8
            // characters.
            while (stream.Position < stream.Length)
            {
                int n;
                if (stream.Position <= stream.Length - 5)
                {
                    stream.Read(groups, 0, 5);
                    n = 5;
                }
                else
                {
                    // A short final group reads only the n bytes that remain; n decides where the
                    // data stops and the padding begins.
                    n = (int)(stream.Length - stream.Position);
                    stream.Read(groups, 0, n);
                }

                // Set once the last character holding real bits has been written; every later slot
                // in the group becomes padding.
                bool allzero = false;
                for (int i = 0; i < 8; ++i)
                {
                    if (allzero)
                    {
                        builder.Append(padding);
                    }
                    else
                    {
                        // Character i covers bits i*5 to i*5+4 of the group, starting in byte pos.
                        // When it straddles two bytes, result is how many of its bits come from
                        // the next byte. When it fits in one byte, addhi is the right shift that
                        // brings its bits down to the low end.
                        var pos = i * 5 / 8;
                        
                        var result = ((i + 1) * 5) % 8;
                        var addhi = 8 - result;
                        var mask = (groups[pos] >> addhi) & 0x1f;

                        var shift = (i * 5) % 8;
                        // Straddling case: the low bits of byte pos become the high bits, and the
                        // top bits of the next byte fill in. For example, i=1 takes three bits
                        // from byte 0 shifted left 2 and two bits from byte 1 shifted right 6.
                        // With no next byte the missing bits stay zero and padding follows, so 1
                        // byte gives 2 characters and 6 '='.
                        if (result <= shift)
                        {
                            mask = ((groups[pos] & (0xff >> shift)) << result);
                            if (pos + 1 < n)
                            {
                                mask |= (groups[pos + 1] >> addhi);
                            }
                            else
                            {
                                allzero = true;
                            }
                        }

                        builder.Append(base32Charmap[mask]);
                    }
                }
            }
        }

        return builder.ToString();
    }

    public static byte[] FromBase32CustomString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        List<byte> bytes = new List<byte>(value.Length);
        try
        {
            for (int i = 0; i < value.Length; i++)
            {
                // Decoding stops at the first padding character and ignores anything after it.
                // Padding may not start at offset 1, 3 or 6 within an 8-character block, since no
                // whole number of bytes leaves that many characters.
                if (value[i] == padding)
                {
                    var x = i % 8;
                    if (x == 1 || x == 3 || x == 6)
                    {
                        throw new ArgumentException("请用换行25分钟");
                    }
                    break;
                }
                bytes.Add((byte)inverseBase32Charmap[value[i]]);
            }
        }
        catch (KeyNotFoundException e)
        {
            // A character outside the alphabet makes the table lookup fail, and that failure is
            // reported as a FormatException.
            throw new FormatException("Invalid Base32Custom string", e);
        }

        // The same rule applies to unpadded input: a leftover of 1, 3 or 6 characters cannot come
        // from whole bytes.
        var rem = bytes.Count % 8;
        if (rem == 1 || rem == 3 || rem == 6)
        {
            throw new FormatException("Invalid Base32Custom string");
        }
        // Each character carries 5 bits, and leftover bits short of a full byte are dropped; for
        // example, 7 characters give 35 bits and therefore 4 bytes.
        byte[] result = new byte[bytes.Count * 5 / 8];
        for (int i = 0; i < bytes.Count; ++i)
        {
            var pos = i * 5 / 8;
            int currentShift = (i * 5) % 8;
            int nextShift = ((i + 1) * 5) % 8;
            int addhi = 8 - nextShift;
            // If the 5 bits end inside byte pos, they are shifted up by addhi (for i=0, left 3).
            // Otherwise the top bits go to the bottom of byte pos and the rest, masked to 8 bits,
            // go to the top of byte pos+1 (for i=1, right 2 and then left 6).
            if (currentShift < nextShift)
            {
                result[pos] |= (byte)(bytes[i] << addhi);
            }
            else
            {
                result[pos] |= (byte)(bytes[i] >> nextShift);
                // Bits that would spill past the final byte are dropped; in strings produced by
                // ToBase32CustomString they are only the zero fill.
                if (pos + 1 < result.Length)
                {
                    result[pos + 1] |= (byte)((bytes[i] << addhi) & 0xff);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Static field initializers run before the static constructor body, so the alphabet is loaded
    /// before the charmaps are built from it.
    /// </summary>
    private static char[] base32Chars = Resources.Base32Chars.ToCharArray();

    static Base32Custom()
    {
        base32Charmap = GetBase32Charmap();
        inverseBase32Charmap = GetInverceBase32Charmap();
        padding = '=';
    }

    private static Dictionary<int, char> base32Charmap;

    private static Dictionary<char, int> inverseBase32Charmap;

    private static char padding;
}
