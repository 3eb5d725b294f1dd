using System;
using System.Numerics;

namespace EvmeVia
{
    /// <summary>
    /// Various finite field methods supporting the EllipticCurve class
    /// </summary>
    public static class FiniteFieldMath
    {
        #region Public Methods

        /// <summary>
        /// True mathematical modulo operation
        /// </summary>
        /// <param name="value">A BigInteger value</param>
        /// <param name="divisor">Value to divide value by</param>
        /// <returns>The mathematical modulo of the value expression</returns>
        public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
        {
            if (divisor == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, $"Divisor ({divisor}) must not be zero ({0})");
            }

            if (value.Sign < 0)
            {
                return (value % divisor + divisor) % divisor;
            }
            return value % divisor;
        }

        /// <summary>
        /// True mathematical modulo power operation
        /// </summary>
        /// <param name="value">A BigInteger value</param>
        /// <param name="exponent">Exponent to raise value to</param>
        /// <param name="divisor">Modulo divisor</param>
        /// <returns>The mathematical modulo power of the value expression</returns>
        public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
        {
            if (exponent < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(exponent), exponent, $"Bases greater than zero ({1L}) only please ;)");
            }

            if (divisor == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, $"Divisor ({divisor}) must not be zero ({0})");
            }

            if (exponent == 0)
            {
                return new BigInteger(1);
            }

            value = TrueMod(value, divisor);
            return BigInteger.ModPow(value, exponent, divisor);
        }

        /// <summary>
        /// Calculate Modular multiplicative inverse
        /// </summary>
        /// <param name="value">A BigInteger value</param>
        /// <param name="divisor">Modulo divisor</param>
        /// <returns>Modular multiplicative inverse of the value</returns>
        /// <remarks>See http://en.wikipedia.org/wiki/Modular_arithmetic </remarks>
        public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
        {
            if (divisor == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, $"Divisor ({divisor}) must not be zero ({0})");
            }

            return TrueModPow(value, divisor - new BigInteger(2), divisor);
        }

        #endregion
    }
}
