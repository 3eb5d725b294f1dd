using System.Numerics;

namespace EvmeVia;

/// <summary>
/// Contains math functions operating in modular finite arithmetic.
/// </summary>
public static class FiniteFieldMath
{
    /// <summary>
    /// Calculates a modulus that is always positive if the divisor is positive.
    /// </summary>
    /// <param name="value">The value to perform the modulo operation on.</param>
    /// <param name="divisor">The divisor to perform the modulo operation with.</param>
    /// <returns>
    /// If value is positive, value % divisor and if value is negative,
    /// (value % divisor + divisor) % divisor.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">If divisor is zero or negative.</exception>
    public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
    {
        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The divisor must have a positive value.");
        }

        if (value.Sign < 0)
        {
            return (((value % divisor) + divisor) % divisor);
        }

        return value % divisor;
    }

    /// <summary>
    /// Calculates a modular exponentiation that is always positive and within the range 0..divisor-1.
    /// </summary>
    /// <param name="value">The value to perform the modular exponentiation on.</param>
    /// <param name="exponent">The exponent to raise the value with.</param>
    /// <param name="divisor">The divisor to perform the modular exponentiation with.</param>
    /// <returns>
    /// 1 if exponent is 0,
    /// otherwise, value raised to the exponent power, modulo divisor, which is always
    /// within the range 0..divisor-1
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">If exponent is negative or divisor is zero or negative.</exception>
    public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
    {
        if (exponent < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(exponent), exponent, "The exponent must have a positive value.");
        }

        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The divisor must have a positive value.");
        }

        if (exponent == 0)
        {
            return 1;
        }

        value = TrueMod(value, divisor);
        return BigInteger.ModPow(value, exponent, divisor);
    }

    /// <summary>
    /// Calculates a modular multiplicative inverse that is always positive and within the range 0..divisor-1.
    /// </summary>
    /// <param name="value">The value to get the modular multiplicative inverse of.</param>
    /// <param name="divisor">The divisor to perform the modular multiplicative inverse with.</param>
    /// <returns>
    /// d Such that (value * d) % divisor == 1
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">If divisor is negative or zero.</exception>
    public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
    {
        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The divisor must have a positive value.");
        }
        
        return TrueModPow(value, divisor - 2, divisor);
    }
}
