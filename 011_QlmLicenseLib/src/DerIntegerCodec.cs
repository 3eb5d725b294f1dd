/*
 * Converts BigInteger values to and from big-endian byte arrays, with or without an ASN.1 DER
 * INTEGER wrapper (tag 0x02, then a length, then the content bytes). BigInteger.ToByteArray and
 * the BigInteger(byte[]) constructor use little-endian two's complement, so every method reverses
 * the byte order at the boundary.
 */
using System;
#region using

using System.Numerics;
#endregion

internal static class DerIntegerCodec
{
    public static byte[] EncodeDerInteger(BigInteger value)
    {
        // ToByteArray gives minimal little-endian two's complement. Reversing it puts the
        // sign-carrying byte first, as DER needs; a positive value whose top bit is set keeps its
        // leading 0x00.
        byte[] b = value.ToByteArray();
        Array.Reverse(b);

        int prefixLength = 0;
        byte[] buffer;
        // Zero is written as 02 01 00, a single zero content byte.
        if (value.IsZero)
        {
            buffer = new byte[3];
            // length: 1 byte
            buffer[1] = 0x01;
        }
        else if (b.Length < 128)
        {
            buffer = new byte[2 + b.Length];
            // length: 1 byte
            buffer[1] = (byte)b.Length;
        }
        else
        {
            if (b.Length <= 0xFF)
            {
                prefixLength = 1;
            }
            else if (b.Length <= 0xFFFF)
            {
                prefixLength = 2;
            }
            else if (b.Length <= 0xFFFFFF)
            {
                prefixLength = 3;
            }
            else
            {
                prefixLength = 4;
            }

            buffer = new byte[2 + prefixLength + b.Length];
            // Long form: 0x80 plus the count of length bytes. For 200 content bytes this writes 81
            // C8.
            buffer[1] = (byte)(prefixLength | 0x80);
            for (int i = 0; i < prefixLength; i++)
                buffer[i + 2] = (byte)((b.Length >> ((prefixLength - i - 1) * 8)) & 0xFF);
        }

        buffer[0] = 0x02;
        if (!value.IsZero)
            Buffer.BlockCopy(b, 0, buffer, 2 + prefixLength, b.Length);
        return buffer;
    }

    public static BigInteger DecodeDerInteger(byte[] value)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));
        if (value.Length < 2)
            throw new FormatException("ASN.1 too small");
        if (value[0] != 0x02) // integer
            throw new FormatException("expected integer");
        int lenlen = 0;
        int len = 0;
        if ((value[1] & 0x80) == 0)
        {
            len = value[1];
        }
        else
        {
            lenlen = value[1] & 0x7F;
            if (lenlen > 4)
                throw new FormatException($"invalid length property (maximum {int.MaxValue})");
            for (int i = 0; i < lenlen; i++)
                len = (len << 8) | value[i + 2];
            if (len < 0)
                throw new FormatException($"invalid length property (maximum {int.MaxValue})");
        }

        if (len == 0)
            return BigInteger.Zero;

        if (len > value.Length - lenlen - 2)
            throw new FormatException("invalid length");
        byte[] newValue = new byte[len];
        Buffer.BlockCopy(value, 2 + lenlen, newValue, 0, len);
        // Reversed back to little-endian, so the constructor reads the sign from the first content
        // byte.
        Array.Reverse(newValue);

        return new BigInteger(newValue);
    }

    public static byte[] ToFixedLengthBytes(BigInteger n, int inSize)
    {
        if (n.Sign < 0)
            throw new ArgumentOutOfRangeException(nameof(n), n, "negative value for encoding InArray");
        if (inSize <= 0)
            throw new ArgumentOutOfRangeException(nameof(inSize), inSize, "invalid inSize value");
        byte[] b = n.ToByteArray();

        // A value whose top bit falls at the boundary gets one extra 0x00 sign byte. For 255 with
        // inSize 1, [FF,00] is accepted, but [FF,01] is not.
        if (b.Length > inSize + 1 || (b.Length == inSize + 1 && b[inSize] != 0))
            throw new ArgumentOutOfRangeException(nameof(inSize), inSize, "incorrect BigInteger3 size");

        Array.Reverse(b);
        byte[] newValue = new byte[inSize];
        if (b.Length == inSize + 1)
            Array.Copy(b, 1, newValue, 0, inSize);
        else
            Array.Copy(b, 0, newValue, inSize - b.Length, b.Length);

        return newValue;
    }

    public static BigInteger FromTwosComplementBytes(byte[] value)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));
        if (value[0] >= 0x80)
        {
            // Prepending 0x00 keeps a leading byte of 0x80 or more positive, so the input is read
            // as unsigned.
            var newValue = new byte[value.Length + 1];
            Buffer.BlockCopy(value, 0, newValue, 1, value.Length);
            value = newValue;
        }

        // The clone keeps the in-place reverse from changing the caller's array.
        value = (byte[])value.Clone();
        Array.Reverse(value);
        return new BigInteger(value);
    }
}
