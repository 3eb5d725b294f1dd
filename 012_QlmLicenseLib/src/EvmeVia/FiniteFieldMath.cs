using System;
using System.Numerics;

namespace EvmeVia
{
    /// <summary>
    /// Provides methods for performing finite field arithmetic operations including modular arithmetic,
    /// modular exponentiation, and multiplicative inverse calculations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// All operations handle negative values correctly according to mathematical modular arithmetic rules,
    /// where the result is always in the range [0, divisor-1] inclusive.
    /// </para>
    /// </remarks>
    public static class FiniteFieldMath
    {
        /// <summary>
        /// Calculates the modular arithmetic remainder of a value's division by a divisor.
        /// Uses truemod which implements the true mathematical modular operation, ensuring
        /// that negative results are correctly mapped to the [0, divisor-1] range.
        /// </summary>
        /// <param name="value">The value to divide.</param>
        /// <param name="divisor">The divisor.</param>
        /// <returns>
        /// The true mathematical remainder of <paramref name="value"/> / <paramref name="divisor"/>,
        /// always in the range [0, <paramref name="divisor"/> - 1].
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="divisor"/> is zero.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Unlike standard remainder operations which return negative values for negative inputs,
        /// truemod always returns the mathematically correct modular result in range [0, divisor-1].
        /// </para>
        /// <para>
        /// Example: truemod(-7, 5) returns 3 (since -7 ≡ 3 (mod 5)), not -2.
        /// </para>
        /// </remarks>
        public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
        {
            if (divisor == 0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(divisor), divisor, "Division by zero is not defined in modular arithmetic.");
            }

            if (value < 0)
                return ((value % divisor) + divisor) % divisor;

            return value % divisor;
        }

        /// <summary>
        /// Calculates modular exponentiation efficiently.
        /// Computes (value^exponent) mod divisor, handling case where exponent = 0.
        /// </summary>
        /// <param name="value">The base value to exponentiate.</param>
        /// <param name="exponent">The exponent (non-negative integer).</param>
        /// <param name="divisor">The modulus divisor.</param>
        /// <returns>The result of (value^exponent) mod divisor.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="divisor"/> is zero.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="exponent"/> is negative.
        /// </exception>
        public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
        {
            if (exponent < 0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(exponent), exponent, "Exponent must be non-negative.");
            }

            if (divisor == 0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(divisor), divisor, "Division by zero is not defined in modular arithmetic.");
            }

            if (exponent == 0)
            {
                return BigInteger.One;
            }

            // Normalize the base first
            value = TrueMod(value, divisor);

            return BigInteger.ModPow(value, exponent, divisor);
        }

        /// <summary>
        /// Computes the multiplicative inverse of a value modulo a modulus.
        /// Implements Fermat's Little Theorem: for prime p, a^(p-2) = a^(-1) mod p.
        /// </summary>
        /// <param name="value">The value to find the multiplicative inverse of.</param>
        /// <param name="divisor">The prime divisor to use as modulus.</param>
        /// <returns>
        /// The multiplicative inverse of <paramref name="value"/> modulo <paramref name="divisor"/>,
        /// such that (value * result) mod divisor = 1.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="divisor"/> is zero.
        /// </exception>
        /// <remarks>
        /// This method relies on Fermat's Little Theorem which requires that <paramref name="divisor"/> be prime.
        /// Using a non-prime divisor may produce mathematically incorrect results.
        /// </remarks>
        public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
        {
            if (divisor == 0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(divisor), divisor, "Division by zero is not defined in modular arithmetic.");
            }

            return TrueModPow(value, divisor - 2, divisor);
        }
    }
}
