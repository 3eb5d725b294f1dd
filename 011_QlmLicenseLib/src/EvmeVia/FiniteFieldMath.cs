using System;
using System.Numerics;

namespace EvmeVia;

/// <summary>
/// Mathematical operations over finite fields and related helpers for elliptic curve operations.
/// </summary>
public static class FiniteFieldMath
{
	/// <summary>
	/// Gets the modulus, made non-negative for negative values when the divisor is positive.
	/// </summary>
	public static BigInteger TrueMod(BigInteger value, BigInteger divisor) =>
		divisor == 0
			? throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
				"Specified argument was out of the range of valid values.")
			: value < 0
				? ((value % divisor) + divisor) % divisor
				: value % divisor;

	/// <summary>
	/// Calculates the modular exponentiation.
	/// </summary>
	public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor) =>
		exponent < 0
			? throw new ArgumentOutOfRangeException(nameof(exponent), exponent,
				"Specified argument was out of the range of valid values.")
			: divisor == 0
				? throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
					"Specified argument was out of the range of valid values.")
				: exponent == 0
					? 1
					: BigInteger.ModPow(TrueMod(value, divisor), exponent, divisor);

	/// <summary>
	/// Calculates the multiplicative inverse of a number in a modular system.
	/// </summary>
	public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor) =>
		divisor == 0
			? throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
				"Specified argument was out of the range of valid values.")
			: TrueModPow(value, divisor - 2, divisor);
}
