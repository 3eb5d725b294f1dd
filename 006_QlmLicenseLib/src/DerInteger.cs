/*
 * Converts between System.Numerics.BigInteger and byte forms: it encodes and decodes DER INTEGERs
 * (tag 02, a length, then big-endian two's-complement content), writes nonnegative values as
 * fixed-length unsigned big-endian bytes, and reads unsigned big-endian bytes back. The methods do
 * not call each other or share state. Each one reverses bytes because BigInteger uses
 * little-endian order and these formats use big-endian order.
 */
using System;

internal static class DerInteger
{
    public static byte[] EncodeDerInteger(System.Numerics.BigInteger value)
    {
        byte[] array = value.ToByteArray();
        // ToByteArray gives minimal little-endian two's complement, so reversing yields DER
        // content directly; 128 becomes {0x00,0x80}, keeping the zero that marks it positive.
        Array.Reverse(array);
        if (array.Length > 2147483647)
        {
            throw new ArgumentOutOfRangeException($"Values that would take more than {int.MaxValue} to encode are unsupported.");
        }

        byte[] array2;
        int num = 0;
        // Zero encodes as 02 01 00, one zero content byte, as DER requires.
        if (value == 0L)
        {
            array2 = new byte[3];
            array2[1] = 1;
        }
        else if (array.Length < 128)
        {
            array2 = new byte[2 + array.Length];
            array2[1] = Convert.ToByte(array.Length);
        }
        else
        {
            // Long form: the first length byte is 0x80 plus the count of length bytes that follow,
            // so 200 content bytes give 81 C8.
            if (array.Length <= 255)
            {
                num = 1;
            }
            else if (array.Length <= 65535)
            {
                num = 2;
            }
            else if (array.Length <= 16777215)
            {
                num = 3;
            }
            else
            {
                num = 4;
            }

            array2 = new byte[2 + num + array.Length];
            array2[1] = Convert.ToByte(num | 0x80);
            for (int i = 0; i < num; i++)
            {
                // Writes the length most significant byte first.
                array2[i + 2] = Convert.ToByte((array.Length >> (num - i - 1) * 8) & 0xFF);
            }
        }

        array2[0] = 2;
        // For zero, the single content byte is already 0 from allocation.
        if (value != 0L)
        {
            Array.Copy(array, 0, array2, 2 + num, array.Length);
        }

        return array2;
    }

    public static System.Numerics.BigInteger DecodeDerInteger(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        if (value.Length < 2)
        {
            throw new FormatException("Encoded values should have at least two bytes.");
        }

        if (value[0] != 2)
        {
            throw new FormatException("Encoded value is not an integer type.");
        }

        int num = 0;
        int num2 = 0;
        // A clear top bit means the byte is the length itself; otherwise its low seven bits count
        // the length bytes that follow.
        if ((value[1] & 0x80) == 0)
        {
            num = value[1];
        }
        else
        {
            num2 = value[1] & 0x7F;
            // More than four length bytes cannot fit in an int.
            if (num2 > 4)
            {
                throw new FormatException($"Values that require more than {int.MaxValue} bytes are not supported.");
            }

            for (int i = 0; i < num2; i++)
            {
                num = (num << 8) | value[i + 2];
            }

            // Four length bytes with the top bit set shift into a negative int.
            if (num < 0)
            {
                throw new FormatException($"Values that require more than {int.MaxValue} bytes are not supported.");
            }
        }

        if (num == 0)
        {
            return System.Numerics.BigInteger.Zero;
        }

        // Checks that the content fits in the array; any bytes past the stated length are ignored.
        if (num > value.Length - num2 - 2)
        {
            throw new FormatException("Array is shorter than the length of the encoded value.");
        }

        byte[] array = new byte[num];
        Array.Copy(value, 2 + num2, array, 0, num);
        // The constructor reads two's complement, so a top content bit of 1 yields a negative
        // value.
        Array.Reverse(array);
        return new System.Numerics.BigInteger(array);
    }

    public static byte[] ToFixedLengthBytes(System.Numerics.BigInteger value, int length)
    {
        if (value.Sign < 0)
        {
            throw new ArgumentOutOfRangeException("value", value, "Value must be nonnegative.");
        }

        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException("length", length, "Value must be positive.");
        }

        byte[] array = value.ToByteArray();
        // Allows one extra trailing zero sign byte; 255 at length 1 gives {0xFF,0x00} and is
        // accepted.
        if (array.Length > length + 1 || (array.Length == length + 1 && array[length] != 0))
        {
            throw new ArgumentOutOfRangeException("length", length, "Length is too short to accomodate the integer.");
        }

        Array.Reverse(array);
        byte[] array2 = new byte[length];
        if (array.Length == length + 1)
        {
            // After the reverse, the sign byte is first, so it is skipped.
            Array.Copy(array, 1, array2, 0, length);
        }
        else
        {
            // Shorter values are left-padded with zeros.
            Array.Copy(array, 0, array2, length - array.Length, array.Length);
        }

        return array2;
    }

    public static System.Numerics.BigInteger FromUnsignedBigEndian(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        // A set top bit would read as negative, so a zero byte is prepended.
        if (value[0] >= 128)
        {
            byte[] array = new byte[value.Length + 1];
            Array.Copy(value, 0, array, 1, value.Length);
            value = array;
        }
        else
        {
            // The clone keeps the in-place reverse from altering the caller's array.
            value = (byte[])value.Clone();
        }

        Array.Reverse(value);
        return new System.Numerics.BigInteger(value);
    }
}
