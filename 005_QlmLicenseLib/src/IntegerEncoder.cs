/*
 * Converts System.Numerics.BigInteger values to and from big-endian byte arrays, either as an
 * ASN.1 INTEGER (tag 2 plus a short- or long-form length) or as a fixed-length or unsigned raw
 * byte string. BigInteger stores its bytes little-endian in two's complement, so each method
 * reverses the byte order with Array.Reverse. The methods share no state.
 */
using System;

internal static class IntegerEncoder
{
	// BER
	public static byte[] EncodeInteger(System.Numerics.BigInteger value)
	{
		var array = value.ToByteArray();
		// After reversing, the most significant byte comes first, and its top bit still carries
		// the sign.
		Array.Reverse(array);
		if (array.Length > int.MaxValue)
		{
			throw new Exception($"Cannot encode objects larger than {int.MaxValue}");
		}

		var n = 0;
		byte[] x;
		// Zero is written as 02 00 with no content bytes, even though ToByteArray returns a single
		// zero byte; DecodeInteger maps length 0 back to zero.
		if (value == 0)
		{
			x = new byte[2];
			x[1] = 0;
		}
		else if (array.Length < 128)
		{
			x = new byte[2 + array.Length];
			x[1] = (byte)array.Length;
		}
		else
		{
			// In long form, n is the count of length bytes. For example, 200 content bytes give
			// n=1 and the header 02 81 C8.
			if (array.Length <= 255)
			{
				n = 1;
			}
			else
			{
				if (array.Length <= 65535)
				{
					n = 2;
				}
				else
				{
					if (array.Length <= 16777215)
					{
						n = 3;
					}
					else
					{
						n = 4;
					}
				}
			}
			x = new byte[2 + n + array.Length];
			x[1] = (byte)(n | 128);

			for (int i = 0; i < n; i++)
			{
				// Writes the length most significant byte first.
				x[i + 2] = (byte)(array.Length >> (n - i - 1) * 8 & 255);
			}
		}
		x[0] = 2; // ans.1 number begin tag
		if (value != 0)
			Buffer.BlockCopy(array, 0, x, 2 + n, array.Length);
		return x;
	}

	// Asn1
	public static System.Numerics.BigInteger DecodeInteger(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(nameof(data));
		if (data.Length < 2)
			throw new ArgumentException("Data too short");
		if (data[0] != 2)
			throw new ArgumentException("Invalid tag");

		int dataLength = 0;
		int leadingLengthBytes = 0;

		if ((data[1] & 128) == 0)
		{
			dataLength = data[1];
		}
		else
		{
			leadingLengthBytes = data[1] & 127;
			if (leadingLengthBytes > 4)
				throw new ArgumentException($"Invalid data length, maximum is {int.MaxValue}");

			for (int i = 0; i < leadingLengthBytes; ++i)
			{
				dataLength = (dataLength << 8) | data[i + 2];
			}

			// Four length bytes with the top bit set overflow int into a negative value.
			if (dataLength < 0)
				throw new ArgumentException($"Invalid data length, maximum is {int.MaxValue}");
		}

		if (dataLength == 0)
		{
			return System.Numerics.BigInteger.Zero;
		}

		if (dataLength > data.Length - leadingLengthBytes - 2)
			throw new ArgumentException("Data length longer than array length");

		var shiftCorrect = new byte[dataLength];
		// because in c/c++ integer types are reversed but encoded values big endian
		Buffer.BlockCopy(data, 2 + leadingLengthBytes, shiftCorrect, 0, dataLength);
		Array.Reverse(shiftCorrect);
		var bi = new System.Numerics.BigInteger(shiftCorrect);
		return bi;
	}

	public static byte[] EncodeToLength(System.Numerics.BigInteger value, int length)
	{
		if (value.Sign < 0)
		{
			throw new ArgumentOutOfRangeException(nameof(value), value, "Not supported negative number.");
		}

		if (length <= 0)
		{
			throw new ArgumentOutOfRangeException(nameof(length), length, "Length 0 or less.");
		}

		var temp = value.ToByteArray();
		// A positive value whose top bit is set gets an extra zero sign byte. For example, 255
		// gives [FF,00], which still fits length 1.
		if (temp.Length > length + 1 || (temp.Length == length + 1 && temp[length] != 0))
		{
			throw new ArgumentOutOfRangeException(nameof(length), length, "Bad len");
		}
		Array.Reverse(temp);
		var outary = new byte[length];
		// After reversing, the zero sign byte is first, so it is skipped; shorter values are
		// left-padded with zeros.
		if (temp.Length == length + 1)
			Buffer.BlockCopy(temp, 1, outary, 0, length);
		else
			Buffer.BlockCopy(temp, 0, outary, length - temp.Length, temp.Length);

		return outary;
	}

	public static System.Numerics.BigInteger DecodeUnsignedBytes(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(nameof(data));
		// A leading byte of 0x80 or more would read as negative, so a zero byte is prepended.
		if (data[0] >= 0x80)
		{
			// add padding
			var newData = new byte[data.Length + 1];
			Buffer.BlockCopy(data, 0, newData, 1, data.Length);
			data = newData;
		}
		Array.Reverse(data);
		return new System.Numerics.BigInteger(data);
	}
}
