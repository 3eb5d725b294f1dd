/*
 * Converts BigInteger values to and from byte forms: DER INTEGER encodings (tag 2, a length, then
 * big-endian two's-complement content) and unsigned big-endian buffers. ToDerBytes and
 * FromDerBytes mirror each other, so a value written by one reads back unchanged through the
 * other. ToFixedLengthBytes writes a non-negative value at an exact width, and
 * FromSignedLittleEndianBytes reads such a buffer back. No state is shared.
 */
using System;
using System.Numerics;

internal static class DerIntegerCodec
{
    public static byte[] ToDerBytes(BigInteger a)
    {
        // ToByteArray gives minimal little-endian two's complement and adds a 0x00 sign byte when
        // the top bit is set, so after reversal 128 encodes as 02 02 00 80.
        byte[] array = a.ToByteArray();
        Array.Reverse(array);
        int lengthBytes = 0;
        byte[] array2;
        // Zero is written as tag, length 1 and a single zero content byte, as DER requires.
        if (a == 0)
        {
            array2 = new byte[]
            {
                2,
                1,
                0
            };
        }
        else if (array.Length < 128)
        {
            array2 = new byte[2 + array.Length];
            array2[1] = (byte)array.Length;
        }
        else
        {
            // Long form: 0x80 plus the count of length bytes, then the length big-endian, so 200
            // content bytes give the header 02 81 C8.
            lengthBytes = array.Length switch
            {
                <= 255 => 1,
                > 255 and <= 65535 => 2,
                > 65535 and <= 16777215 => 3,
                _ => 4,
            };
            array2 = new byte[2 + lengthBytes + array.Length];
            array2[1] = (byte)(lengthBytes | 128);
            for (int num = 0; num < lengthBytes; num++)
            {
                array2[2 + num] = (byte)(array.Length >> (lengthBytes - num - 1) * 8 & 255);
            }
        }
        array2[0] = 2;
        if (a != 0)
        {
            Array.Copy(array, 0, array2, 2 + lengthBytes, array.Length);
        }
        return array2;
    }

    public static BigInteger FromDerBytes(byte[] a)
    {
        if (a == null)
        {
            throw new ArgumentNullException(StringTable.Resolve(31915));
        }
        if (a.Length < 2)
        {
            throw new ArgumentException(StringTable.Resolve(31882));
        }
        if (a[0] != 2)
        {
            throw new ArgumentException(StringTable.Resolve(32565));
        }
        int length = 0;
        int lengthBytes = 0;
        // With the top bit clear, this byte is itself the content length, from 0 to 127.
        if ((a[1] & 128) == 0)
        {
            length = a[1];
        }
        else
        {
            lengthBytes = a[1] & 127;
            if (lengthBytes > 4)
            {
                throw new ArgumentException($"{StringTable.Resolve(32286)}{int.MaxValue}{StringTable.Resolve(32718)}");
            }
            if (lengthBytes > a.Length - 2)
            {
                throw new ArgumentException(StringTable.Resolve(32383));
            }
            // Length bytes fold in big-endian; four bytes whose first has the top bit set wrap
            // negative and are rejected below.
            for (int i = 0; i < lengthBytes; i++)
            {
                length = (length << 8) | a[i + 2];
            }
            if (length < 0)
            {
                throw new ArgumentException($"{StringTable.Resolve(32286)}{int.MaxValue}{StringTable.Resolve(32718)}");
            }
        }
        if (length == 0)
        {
            return BigInteger.Zero;
        }
        // Bytes past the stated content length are ignored.
        if (length > a.Length - lengthBytes - 2)
        {
            throw new ArgumentException(StringTable.Resolve(32383));
        }
        byte[] array = new byte[length];
        Array.Copy(a, 2 + lengthBytes, array, 0, length);
        // Content is two's complement, so a leading byte of 0x80 or more yields a negative value.
        Array.Reverse(array);
        return new BigInteger(array);
    }

    public static byte[] ToFixedLengthBytes(BigInteger a, int b)
    {
        if (a.Sign < 0)
        {
            throw new ArgumentOutOfRangeException(StringTable.Resolve(31119), a, StringTable.Resolve(30745));
        }
        if (b <= 0)
        {
            throw new ArgumentOutOfRangeException(StringTable.Resolve(30726), b, StringTable.Resolve(30847));
        }
        byte[] array = a.ToByteArray();
        // Only a trailing zero sign byte may push past b: 255 with b=1 gives FF 00, which is
        // accepted and written as FF.
        if (array.Length > b + 1 || (array.Length == b + 1 && array[b] != 0))
        {
            throw new ArgumentOutOfRangeException(StringTable.Resolve(30726), b, StringTable.Resolve(30823));
        }
        Array.Reverse(array);
        byte[] result = new byte[b];
        if (array.Length == b + 1)
        {
            Array.Copy(array, 1, result, 0, b);
        }
        else
        {
            // Shorter values are left-padded with zeros, so 1 with b=4 gives 00 00 00 01.
            Array.Copy(array, 0, result, b - array.Length, array.Length);
        }
        return result;
    }

    public static BigInteger FromSignedLittleEndianBytes(byte[] a)
    {
        if (a == null)
        {
            throw new ArgumentNullException(StringTable.Resolve(31590));
        }
        // The first byte is the most significant; if its top bit is set a zero is prepended so the
        // result stays non-negative. An empty array fails on this read.
        if (a[0] >= 128)
        {
            byte[] padded = new byte[a.Length + 1];
            Array.Copy(a, 0, padded, 1, a.Length);
            a = padded;
        }
        else
        {
            // A copy is reversed, so the caller's array is left as it was.
            a = (byte[])a.Clone();
        }
        Array.Reverse(a);
        return new BigInteger(a);
    }
}
