using System.Numerics;

namespace EvmeVia;

/// <summary>
/// This class implements utility <see langword="static"/> methods that implement common modular arithmetic primitives.
/// </summary>
/// <remarks>
/// This class is a dependency of the asymmetric cryptosystems in this library.
/// </remarks>
public static class FiniteFieldMath
{
    /// <summary>
    /// Performs the <c>%</c> operation with the given stipulation that remainders
    /// of negative values are brought into the range of <c><![CDATA[ [ 0, divisor ) ]]></c>.
    /// </summary>
    /// <param name="value">
    /// The value to divide.
    /// </param>
    /// <param name="divisor">
    /// The <see cref="BigInteger"/> used for the divisor in the operation. This value must be non-zero.
    /// </param>
    /// <returns>
    /// The true modulus of the two values, a <see cref="BigInteger"/> representing the remainder of dividing
    /// <paramref name="value"/> by <paramref name="divisor"/>.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <para>
    /// <paramref name="divisor"/> is zero.
    /// </para>
    /// </exception>
    public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
    {
        if (divisor == 0) throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Divisor must be non-zero.");
        if (value < 0) return (value % divisor + divisor) % divisor;
        else return value % divisor;
    }

    /// <summary>
    /// Calculates the remainder of dividing <c><paramref name="value"/> ^ <paramref name="exponent"/></c> by <paramref name="divisor"/>,
    /// after reducing <paramref name="value"/> with <see cref="TrueMod(BigInteger, BigInteger)"/>.
    /// </summary>
    /// <remarks>
    /// The return value of this method is of the form <c>( ( <paramref name="value"/> ^ <paramref name="exponent"/> ) % <paramref name="divisor"/> )</c>.
    /// </remarks>
    /// <param name="value">
    /// The value, as a <see cref="BigInteger"/>, to raise to the power given by <paramref name="exponent"/>.
    /// </param>
    /// <param name="exponent">
    /// The exponent, as a <see cref="BigInteger"/>, to raise <paramref name="value"/> to.
    /// This value must be positive.
    /// </param>
    /// <param name="divisor">
    /// The divisor, as a <see cref="BigInteger"/>, that is the second operand of the modulus operator.
    /// This value must be non-zero.
    /// </param>
    /// <returns>
    /// The result of performing the operation <c>( ( <paramref name="value"/> ^ <paramref name="exponent"/> ) % <paramref name="divisor"/> )</c> as a <see cref="BigInteger"/>.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <para>
    /// The value of <paramref name="exponent"/> is not positive.
    /// </para>
    /// - OR -
    /// <para>
    /// The value of <paramref name="divisor"/> is zero.
    /// </para>
    /// </exception>
    public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
    {
        if (exponent <= 0) throw new ArgumentOutOfRangeException(nameof(exponent), exponent, "The exponent operand must be positive.");
        if (divisor == 0) throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Divisor must be non-zero.");

        if (exponent == 0) return 1; // Math identity ( n ^ 0 ) = 1 for any (real) number n, including n = 0.
        value = TrueMod(value, divisor);
        return BigInteger.ModPow(value, exponent, divisor);
    }

    /// <summary>
    /// Calculates the multiplicative inverse of a value modulo a prime number, using Fermat's little theorem.
    /// </summary>
    /// <param name="value">
    /// The value to calculate the multiplicative inverse of.
    /// </param>
    /// <param name="divisor">
    /// The prime modulo to perform the calculations in.
    /// </param>
    /// <returns>
    /// The result of <c>( <paramref name="value"/> ^ ( <paramref name="divisor"/> - 2 ) ) % <paramref name="divisor"/></c>.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <para>
    /// The value of <paramref name="divisor"/> is zero.
    /// </para>
    /// </exception>
    /// <seealso cref="BigInteger"/>
    /// <seealso cref="ArgumentOutOfRangeException"/>
    public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
    {
        if (divisor == 0) throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Divisor must be non-zero.");
        return TrueModPow(value, divisor - 2, divisor);
    }
}
