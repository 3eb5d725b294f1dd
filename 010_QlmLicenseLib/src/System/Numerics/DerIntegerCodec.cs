/*
 * Converts between BigInteger values and byte arrays in two layouts: DER INTEGER elements (tag 02,
 * a length field, then big-endian two's-complement content) and plain big-endian unsigned fields.
 * Each direction reverses between the big-endian wire order and the little-endian order that the
 * BigInteger constructor reads. The methods share no state, and each allocates its own output.
 */
using System.Numerics;

namespace System.Numerics
{
    /// <summary>
    /// ASN.1 DER encoding/decoding for INTEGER values.
    /// </summary>
    internal static class DerIntegerCodec
    {
        /// <summary>
        /// Encode a BigInteger as ASN.1 INTEGER (DER).
        /// </summary>
        public static byte[] EncodeDerInteger(BigInteger a)
        {
            // Reversing the two's-complement bytes gives the big-endian content octets that DER
            // expects.
            byte[] array = BigIntegerBytes.ToByteArray(ref a);
            ArrayWiper.Reverse(array);
            if (array.Length > int.MaxValue)
            {
                throw OverflowExceptionFactory.Create(StringFormatter.Format(StringResources.GetString(51173), (object)int.MaxValue));
            }
            // Counts the extra length octets in long form; it stays 0 for short form, so the
            // content offset is always 2 + num.
            int num = 0;
            byte[] aa;
            // Zero is encoded as tag 02 and length 01 with a single zero content octet.
            if (BigIntegerIsZeroTest.AreEqual(a, 0L))
            {
                aa = new byte[3];
                aa[1] = 1;
                aa[2] = 0;
            }
            else if (array.Length < 128)
            {
                // Short form: a single length octet below 0x80 holds the content length directly.
                aa = new byte[2 + array.Length];
                aa[1] = ByteConverter2.ToByte(array.Length);
            }
            else
            {
                // Long form uses the fewest length octets that fit the content length, up to four.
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
                aa = new byte[2 + num + array.Length];
                // The high bit marks long form, and the low bits count the length octets that
                // follow, e.g. 0x82 for two.
                aa[1] = ByteConverter2.ToByte(num | 128);
                for (int i = 0; i < num; i = checked(i + 1))
                {
                    // Writes the length most significant byte first, e.g. 300 content bytes gives
                    // 01 2C after the 0x82 octet.
                    aa[i + 2] = ByteConverter2.ToByte(array.Length >> (num - i - 1) * 8 & 0xFF);
                }
            }
            aa[0] = 2;
            // Only nonzero values copy content, because zero already has its single content octet
            // in place.
            if (IntegerBitChecker.AreNotEqual(a, 0L))
            {
                ArrayCopier.Copy(array, 0, aa, 2 + num, array.Length);
            }
            return aa;
        }

        /// <summary>
        /// Decode an ASN.1 INTEGER (DER) into a BigInteger.
        /// </summary>
        public static BigInteger DecodeDerInteger(byte[] a)
        {
            if (a == null)
            {
                throw ArgumentNullExceptionFactory.Create(StringResources.GetString(50901));
            }
            if (a.Length < 2)
            {
                throw ExceptionFactory4.Create(StringResources.GetString(49489));
            }
            if (a[0] != 2)
            {
                throw ExceptionFactory4.Create(StringResources.GetString(49464));
            }
            int num = 0;
            int num2 = 0;
            // High bit clear means the length is this octet alone.
            if ((a[1] & 0x80) == 0)
            {
                checked
                {
                    num = a[1];
                }
            }
            else
            {
                // At most four length octets are accepted, so the length fits in an int.
                num2 = a[1] & 0x7F;
                if (num2 > 4)
                {
                    throw ExceptionFactory4.Create(StringFormatter.Format(StringResources.GetString(49217), (object)int.MaxValue));
                }
                checked
                {
                    for (int num3 = 0; num3 < num2; num3++)
                    {
                        num = (num << 8) | a[num3 + 2];
                    }
                    // Four length octets starting at 0x80 or above shift into the sign bit, so a
                    // negative length is rejected here.
                    if (num < 0)
                    {
                        throw ExceptionFactory4.Create(StringFormatter.Format(StringResources.GetString(49217), (object)int.MaxValue));
                    }
                }
            }
            // A zero-length content field decodes as zero.
            if (num == 0)
            {
                return BigIntegerFactory.GetZero();
            }
            // Bytes after the declared content are ignored, but content running past the array end
            // is refused.
            if (num > checked(a.Length - num2 - 2))
            {
                throw ExceptionFactory4.Create(StringResources.GetString(49184));
            }
            byte[] array = new byte[num];
            ArrayCopier.Copy(a, checked(2 + num2), array, 0, num);
            // E.g. content 01 00 becomes 00 01, which the little-endian constructor reads as 256.
            ArrayWiper.Reverse(array);
            return new BigInteger(array);
        }

        /// <summary>
        /// Encode BigInteger to a fixed-width byte array (big-endian).
        /// </summary>
        public static byte[] ToFixedLengthBytes(BigInteger a, int b)
        {
            if (BigIntegerSigner.GetSign(ref a) < 0)
            {
                throw ArgumentExceptionFactory.CreateOutOfRange(StringResources.GetString(49978), (object)a, StringResources.GetString(49872));
            }
            if (b <= 0)
            {
                throw ArgumentExceptionFactory.CreateOutOfRange(StringResources.GetString(49919), (object)b, StringResources.GetString(49910));
            }
            // If this gives little-endian two's-complement bytes, as BigInteger.ToByteArray does,
            // a value whose top bit is set carries one extra zero sign byte.
            byte[] array = BigIntegerBytes.ToByteArray(ref a);
            if (array.Length > b + 1)
            {
                throw ArgumentExceptionFactory.CreateOutOfRange(StringResources.GetString(49919), (object)b, StringResources.GetString(49822));
            }
            // One byte over b is allowed only when that highest byte is the zero sign byte, e.g.
            // 255 with b = 1 gives FF 00.
            if (array.Length == b + 1 && array[b] != 0)
            {
                throw ArgumentExceptionFactory.CreateOutOfRange(StringResources.GetString(49919), (object)b, StringResources.GetString(49822));
            }
            ArrayWiper.Reverse(array);
            byte[] numArray = new byte[b];
            // The sign byte is now first, so copying from index 1 drops it and leaves exactly b
            // bytes.
            if (array.Length == b + 1)
            {
                ArrayCopier.Copy(array, 1, numArray, 0, b);
            }
            else
            {
                // Shorter values are right-aligned, so the leading bytes stay zero as padding,
                // e.g. 5 with b = 3 gives 00 00 05.
                ArrayCopier.Copy(array, 0, numArray, b - array.Length, array.Length);
            }
            return numArray;
        }

        /// <summary>
        /// Decode big-endian fixed-width bytes to a positive BigInteger.
        /// </summary>
        public static BigInteger FromUnsignedBytes(byte[] a)
        {
            if (a == null)
            {
                throw ArgumentNullExceptionFactory.Create(StringResources.GetString(49824));
            }
            checked
            {
                // A leading byte of 0x80 or above would read as negative, so a zero byte is
                // prepended, e.g. FF becomes 00 FF, which decodes as 255.
                if (a[0] >= 128)
                {
                    byte[] array = new byte[a.Length + 1];
                    ArrayCopier.Copy(a, 0, array, 1, a.Length);
                    a = array;
                }
                else
                {
                    // The clone keeps the in-place reversal from changing the caller's array.
                    a = (byte[])a.Clone();
                }
            }
            ArrayWiper.Reverse(a);
            return new BigInteger(a);
        }
    }
}
