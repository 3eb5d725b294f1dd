/*
 * Splits a double into sign (1 or -1), unbiased exponent and integer mantissa, where the value
 * equals sign × mantissa × 2^exponent. ComposeDouble rebuilds a double from such parts and uses
 * the leading-zero counters to normalize the mantissa. The other helpers work on raw integers:
 * multiword two's-complement negation, uint packing, branch-free absolute value and a rotate-xor
 * mix.
 */
using System;

internal static class DoubleBitOps {
	const int	UIntBits = 32;

	public static void	DecomposeDouble (double value, out int sign, out int exponent, out ulong mantissa, out bool isFinite) {
		ulong	bits = (ulong)BitConverter.DoubleToInt64Bits (value);

		sign		= 1 - ((int)(bits >> 62) & 2);
		mantissa	= bits & 0xFFFFFFFFFFFFF;
		exponent	= (int)(bits >> 52) & 0x7FF;
		if (exponent == 0) {
			isFinite = true;
			// denormals, no implicit leading 1
			if (mantissa != 0)		exponent = -1074;
		}
		else if (exponent == 0x7FF) {
			// infinity or NaN
			isFinite = false;
			exponent = int.MaxValue;
		}
		else {
			isFinite = true;
			mantissa |= 1lu << 52;
			// The implicit leading 1 is added and the bias removed, so for 1.0 the field 1023
			// gives mantissa 2^52 and exponent -52.
			exponent -= 1023 + 52;
		}
	}
	public static double	ComposeDouble (int sign, int exponent, ulong mantissa) {
		ulong	bits;
		int		shift;

		if (mantissa == 0lu)	bits = 0lu;
		else {
			// This moves the top set bit to bit 52, and the exponent change keeps the value. For
			// mantissa 1 and exponent 0, the shift is 52 and the biased exponent becomes -52 +
			// 1075 = 1023, which is 1.0.
			shift = LeadingZeroCount64 (mantissa) - 11;
			if (shift >= 0)		mantissa <<= shift;
			else				mantissa >>= -shift;
			exponent -= shift;
			exponent += 1075;
			if (exponent >= 2047)	bits = 0x7FF0000000000000;
			else if (exponent > 0)	bits = mantissa & 0xFFFFFFFFFFFFF | (ulong)exponent << 52;
			else {
				// The subnormal field 0 has the same scale as field 1, so the mantissa is shifted
				// right by one more.
				exponent--;
				if (exponent < -52)	bits = 0lu;
				else				bits = mantissa >> -exponent;
			}
		}
		if (sign < 0) 		bits |= 0x8000000000000000;
		return BitConverter.Int64BitsToDouble ((long)bits);
	}
	public static void	NegateMagnitude (uint[] value) {
		int	i;

		if (value == null || value.Length == 0)		return;
		value[0] = ~value[0] + 1u;
		// The carry moves up only while the word just negated became zero, so {0, 5} becomes {0,
		// 0xFFFFFFFB}.
		for (i = 1; value[i - 1] == 0u && i < value.Length; i++)	value[i] = ~value[i] + 1u;
		for (; i < value.Length; i++)								value[i] = ~value[i];
	}
	public static ulong	CombineUInts (uint a, uint b) {
		return (ulong)a << 32 | b;
	}
	public static uint	Absolute (int a) {
		// b is all ones for a negative input, which makes the result ~a + 1, so int.MinValue gives
		// 2147483648.
		uint	b = (uint)(a >> 31);

		return ((uint)a ^ b) - b;
	}
	public static uint	RotateLeftMix (uint a, uint b) {
		return (a << 7 | a >> 25) ^ b;
	}
	public static int		RotateAmount (int a, int b) {
		return (int)RotateLeftMix ((uint)a, (uint)b);
	}
	public static int		LeadingZeroCount32 (uint a) {
		int	b = 0;

		if (a				== 0u)					b = 32;
		else {				if ((a & 0xFFFF0000) == 0u)		{ b += 16;		a <<= 16; }
							if ((a & 0xFF000000) == 0u)		{ b += 8;		a <<= 8; }
							if ((a & 0xF0000000) == 0u)		{ b += 4;		a <<= 4; }
							if ((a & 0xC0000000) == 0u)		{ b += 2;		a <<= 2; }
							if ((a & 0x80000000) == 0u)		b++;
		}
		return b;
	}

	public static int		LeadingZeroCount64 (ulong a) {
		if ((a & 0xFFFFFFFF00000000) == 0lu)		return 32 + LeadingZeroCount32 ((uint)a);

		return LeadingZeroCount32 ((uint)(a >> 32));
	}
}
