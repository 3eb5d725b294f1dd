using System;
using System.Numerics;

namespace EvmeVia
{
	/// <summary>
	/// Useful math functions for finite fields.
	/// </summary>
	public static class FiniteFieldMath
	{
		/// <summary>
		/// Calculates the value within a finite field that is represented by the number value.
		/// </summary>
		/// <param name="value">The number value of the element.</param>
		/// <param name="divisor">The number of elements in the finite field.</param>
		/// <returns>The canonicalized value of the element in [0,divisor).</returns>
		public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
		{
			if (divisor <= 0)
				throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Value must be positive.");

			// The C# % operator keeps the sign of the dividend, so a negative value needs a second
			// pass. For example, -10 % 7 = -3, then (-3 + 7) % 7 = 4.
			if (value.Sign < 0)
				return ((value % divisor) + divisor) % divisor;
			else
				return value % divisor;
		}

		/// <summary>
		/// Performs a modular exponentiation in a finite field.
		/// </summary>
		/// <param name="value">The number value representing the value being exponentiated.</param>
		/// <param name="exponent">The exponent.</param>
		/// <param name="divisor">The number of elements in the finite field.</param>
		/// <returns>The canonicalized result in [0,divisor).</returns>
		public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
		{
			if (exponent < 0)
				throw new ArgumentOutOfRangeException(nameof(exponent), exponent, "Value must be non-negative.");
			if (divisor <= 0)
				throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Value must be positive.");

			// Returns 1 even when divisor is 1, where the canonical result would be 0.
			if (exponent == 0)
				return 1;

			// The value is reduced first so that ModPow never sees a negative base.
			value = TrueMod(value, divisor);
			return BigInteger.ModPow(value, exponent, divisor);
		}

		/// <summary>
		/// Performs the calculation of a multiplicative inverse in a prime finite field.
		/// </summary>
		/// <param name="value">The number value of an element in a finite field.</param>
		/// <param name="divisor">The number of elements in the finite field. Must be a prime number.</param>
		/// <returns>The value that, when multiplied with the element, results in the identity element.</returns>
		/// <remarks>
		/// Fermat's Little Theorem states that A^p = A (mod p) for any prime number p and element A.
		/// Dividing both sides by A, we get A^(p-1) = 1, so A^(p-2) is the multiplicative inverse.
		/// </remarks>
		public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
		{
			if (divisor <= 0)
				throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Value must be positive.");

			// The inverse is A^(p-2) mod p. This is only valid when divisor is prime and value is
			// not a multiple of it. A value of 0 yields 0, not an inverse.
			return TrueModPow(value, divisor - 2, divisor);
		}
	}
}
