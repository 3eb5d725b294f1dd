/*
 * Converts between BigInteger values and big-endian byte forms: DER INTEGER elements (tag 2, a
 * short or long length, then content) and fixed-width unsigned fields. BigInteger.ToByteArray and
 * the BigInteger constructor use little-endian two's complement, so each method reverses bytes at
 * that boundary. DecodeTwosComplement reads big-endian bytes as a non-negative value.
 */
using System;
using System.Numerics;

internal static class DerIntegerCodec
{
	public static byte[] EncodeInteger(BigInteger value)
	{
		byte[] content = value.ToByteArray();
		// ToByteArray gives minimal little-endian two's complement, so reversing yields DER
		// content, with a leading 00 kept where the top bit would otherwise read as negative.
		Array.Reverse<byte>(content);

		int lengthBytes = 0;
		byte[] result;
		// Zero is written as 02 01 00, a single zero content byte.
		if (value == BigInteger.Zero)
		{
			result = new byte[3];
			result[1] = 1;
		}
		else if (content.Length < 128)
		{
			result = new byte[2 + content.Length];
			result[1] = (byte)content.Length;
		}
		else
		{
			if (content.Length <= 255)
			{
				lengthBytes = 1;
			}
			else if (content.Length <= 65535)
			{
				lengthBytes = 2;
			}
			else if (content.Length <= 16777215)
			{
				lengthBytes = 3;
			}
			else
			{
				lengthBytes = 4;
			}

			result = new byte[2 + lengthBytes + content.Length];
			// Long form: bit 7 marks it and the low bits count the big-endian length bytes that
			// follow; e.g. 200 content bytes give 81 C8.
			result[1] = (byte)(lengthBytes | 128);
			for (int index = 0; index < lengthBytes; index++)
			{
				result[index + 2] = (byte)((content.Length >> ((lengthBytes - index - 1) * 8)) & 255);
			}
		}

		result[0] = 2;
		if (value != BigInteger.Zero)
		{
			Array.Copy(content, 0, result, 2 + lengthBytes, content.Length);
		}
		return result;
	}

	public static BigInteger DecodeInteger(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(StringTable.jkz(7218));
		}
		if (data.Length < 2)
		{
			throw new FormatException(StringTable.jkz(7663));
		}
		if (data[0] != 2)
		{
			throw new FormatException(StringTable.jkz(7600));
		}

		int length = 0;
		int lengthBytes = 0;
		if ((data[1] & 128) == 0)
		{
			length = data[1];
		}
		else
		{
			lengthBytes = data[1] & 127;
			if (lengthBytes > 4)
			{
				throw new FormatException($"{StringTable.jkz(6905)}{int.MaxValue}{StringTable.jkz(7434)}");
			}

			for (int index = 0; index < lengthBytes; index++)
			{
				length = (length << 8) | data[index + 2];
			}

			// Four length bytes with the top bit set overflow int into a negative value.
			if (length < 0)
			{
				throw new FormatException($"{StringTable.jkz(6905)}{int.MaxValue}{StringTable.jkz(7434)}");
			}
		}

		if (length == 0)
		{
			return BigInteger.Zero;
		}
		// The content must fit after the tag, the length byte and any extra length bytes.
		if (length > data.Length - lengthBytes - 2)
		{
			throw new FormatException(StringTable.jkz(6737));
		}

		byte[] content = new byte[length];
		Array.Copy(data, 2 + lengthBytes, content, 0, length);
		Array.Reverse<byte>(content);
		return new BigInteger(content);
	}

	public static byte[] EncodeIntegerFixedLength(BigInteger value, int length)
	{
		if (value.Sign < 0)
		{
			throw new ArgumentOutOfRangeException(StringTable.jkz(7125), value, StringTable.jkz(7123));
		}
		if (length <= 0)
		{
			throw new ArgumentOutOfRangeException(StringTable.jkz(7156), length, StringTable.jkz(7053));
		}

		byte[] content = value.ToByteArray();
		// ToByteArray may append one 00 sign byte to a positive value whose top bit is set, and
		// only that byte may exceed length; e.g. 255 at length 1 gives FF 00, reversed to 00 FF,
		// then the 00 is dropped.
		if (content.Length > length + 1 || (content.Length == length + 1 && content[length] != 0))
		{
			throw new ArgumentOutOfRangeException(StringTable.jkz(7156), length, StringTable.jkz(7061));
		}

		Array.Reverse<byte>(content);
		byte[] result = new byte[length];
		if (content.Length == length + 1)
		{
			Array.Copy(content, 1, result, 0, length);
		}
		else
		{
			// Shorter values are left-padded with zeros.
			Array.Copy(content, 0, result, length - content.Length, content.Length);
		}
		return result;
	}

	public static BigInteger DecodeTwosComplement(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(StringTable.jkz(7002));
		}
		// A set top bit would read as negative, so a zero byte is prepended; e.g. 80 decodes to
		// 128, not -128.
		if (data[0] >= 128)
		{
			byte[] padded = new byte[data.Length + 1];
			Array.Copy(data, 0, padded, 1, data.Length);
			data = padded;
		}
		else
		{
			// A copy is reversed, so the caller's array is left as it was.
			data = (byte[])data.Clone();
		}
		Array.Reverse<byte>(data);
		return new BigInteger(data);
	}
}
