/*
 * Converts between BigInteger values and byte arrays in two formats. One is a DER-style INTEGER
 * element: tag 0x02, then a short- or long-form length, then big-endian content. The other is a
 * bare big-endian unsigned field. The encoders reverse the converter's bytes into big-endian
 * order, and the decoders reverse content back before building the BigInteger.
 */
using System;

internal static class BigIntegerCodec
{
	public static byte[] EncodeInteger(global::System.Numerics.BigInteger a)
	{
		byte[] array = BigIntegerConverter.avtw(ref a);
		Array.Reverse(array);
		if (array.Length > int.MaxValue)
		{
			throw ExceptionFactory.xah($"{StringTable.uza(299461)}{int.MaxValue}{StringTable.uza(299309)}");
		}
		int num = 0;
		byte[] array2;
		// In the branch chosen by avty(a, 0), the element is only the tag and a zero length byte,
		// with no content.
		if (BigIntegerComparer.avty(a, 0L))
		{
			array2 = new byte[2];
			array2[1] = 0;
		}
		else if (array.Length < 128)
		{
			array2 = new byte[2 + array.Length];
			array2[1] = (byte)array.Length;
		}
		else
		{
			// Lengths of 128 or more use long form: byte 1 has its high bit set and its low bits
			// count the big-endian length bytes that follow. For example, 300 content bytes give
			// 0x82, 0x01, 0x2C.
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
			array2[1] = (byte)(num | 128);
			for (int num2 = 0; num2 < num; num2++)
			{
				array2[num2 + 2] = (byte)(array.Length >> (num - num2 - 1) * 8 & 255);
			}
		}
		array2[0] = 2;
		if (BigIntegerZeroTester.avua(a, 0L))
		{
			// Content starts after the tag, the first length byte and num extra length bytes.
			ByteArrayCopier.avuc(array, 0, array2, 2 + num, array.Length);
		}
		return array2;
	}

	public static global::System.Numerics.BigInteger DecodeInteger(byte[] a)
	{
		if (a == null)
		{
			throw ExceptionFactory3.ablh(StringTable.uza(299020));
		}
		if (a.Length < 2)
		{
			throw FormatExceptionFactory.avsi(StringTable.uza(299242));
		}
		if (a[0] != 2)
		{
			throw FormatExceptionFactory.avsi(StringTable.uza(299195));
		}
		int num = 0;
		int num2 = 0;
		// A clear high bit means byte 1 is the length itself; otherwise its low seven bits count
		// the following length bytes.
		if ((a[1] & 128) == 0)
		{
			num = (int)a[1];
		}
		else
		{
			num2 = ((int)a[1] & 127);
			if (num2 > 4)
			{
				throw FormatExceptionFactory.avsi($"{StringTable.uza(299899)}{int.MaxValue}{StringTable.uza(299165)}");
			}
			for (int num3 = 0; num3 < num2; num3++)
			{
				num = num << 8 | (int)a[num3 + 2];
			}
			// Four length bytes whose top bit is set overflow int into a negative value, so such
			// lengths are rejected here.
			if (num < 0)
			{
				throw FormatExceptionFactory.avsi($"{StringTable.uza(299899)}{int.MaxValue}{StringTable.uza(299165)}");
			}
		}
		if (num == 0)
		{
			return BigIntegerFactory.avue();
		}
		// Declared content must fit in the bytes after the header; any bytes past it are ignored.
		if (num > a.Length - num2 - 2)
		{
			throw FormatExceptionFactory.avsi(StringTable.uza(299860));
		}
		byte[] array = new byte[num];
		ByteArrayCopier.avuc(a, 2 + num2, array, 0, num);
		Array.Reverse(array);
		return new global::System.Numerics.BigInteger(array);
	}

	public static byte[] EncodeIntegerFixedLength(global::System.Numerics.BigInteger a, int b)
	{
		if (BigIntegerSigner.avug(ref a) < 0)
		{
			throw RangeExceptionFactory.abkp(StringTable.uza(299603), a, StringTable.uza(299588));
		}
		if (b <= 0)
		{
			throw RangeExceptionFactory.abkp(StringTable.uza(299553), b, StringTable.uza(299562));
		}
		byte[] array = BigIntegerConverter.avtw(ref a);
		// A value may take one more byte than b only when that extra highest byte is the zero sign
		// pad. For example, 255 with b = 1 converts to two bytes ending in 0x00 and still fits.
		if (array.Length > b + 1 || (array.Length == b + 1 && array[b] != 0))
		{
			throw RangeExceptionFactory.abkp(StringTable.uza(299553), b, StringTable.uza(299522));
		}
		Array.Reverse(array);
		byte[] array2 = new byte[b];
		// Shorter values are left-padded with zeros, while a b+1 byte value drops its leading zero
		// pad.
		if (array.Length != b + 1)
		{
			ByteArrayCopier.avuc(array, 0, array2, b - array.Length, array.Length);
		}
		else
		{
			ByteArrayCopier.avuc(array, 1, array2, 0, b);
		}
		return array2;
	}

	public static global::System.Numerics.BigInteger DecodeUnsigned(byte[] a)
	{
		if (a == null)
		{
			throw ExceptionFactory3.ablh(StringTable.uza(299669));
		}
		// A set top bit would read as negative, so a zero byte is prepended; for example, {0x80}
		// decodes to 128. Otherwise the input is cloned so the in-place reverse leaves the
		// caller's array unchanged.
		if (a[0] >= 128)
		{
			byte[] array = new byte[a.Length + 1];
			ByteArrayCopier.avuc(a, 0, array, 1, a.Length);
			a = array;
		}
		else
		{
			a = (byte[])a.Clone();
		}
		Array.Reverse(a);
		return new global::System.Numerics.BigInteger(a);
	}
}
