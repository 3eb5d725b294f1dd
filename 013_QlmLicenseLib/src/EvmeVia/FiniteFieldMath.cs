using System;
using System.Numerics;

namespace EvmeVia;

/// <summary>
/// Provides functionality for performing math in a finite field.
/// </summary>
public static class FiniteFieldMath
{
    /// <summary>
    /// Performs a smart modulus that automatically compensates for negative values that produce incorrect results in the mod operator.
    /// </summary>
    /// <param name="value">The value upon which to perform modulus.</param>
    /// <param name="divisor">The divisor to use on the value.</param>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when the divisor does not support modular arithmetic.</exception>
    public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
    {
        if (divisor ==  0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
                "Modular arithmetic requires a divisor that is not equal to zero.");
        }
        
        if (value.Sign < 0)
        {
            // deal with negative input values by using modular arithmetic;
            // see https://stackoverflow.com/a/17745607 for more information
            return ((value % divisor) + divisor) % divisor;
        } 
        return value % divisor;
    }

    /// <summary>
    /// Raises a value to a power and then performs a mod on the exponentiated value.
    /// </summary>
    /// <param name="value">The value to exponentiate before performing mod.</param>
    /// <param name="exponent">The exponent.</param>
    /// <param name="divisor">The modulus divisor.</param>
    public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
    {
        if (exponent < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(exponent), exponent,
                "Exponentiation requires an exponent that is not negative.");
        }
        if (divisor == 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
                "Modular arithmetic requires a divisor that is not equal to zero.");
        }
        
        if (exponent == 0)
        {
            return 1;
        }

        value = TrueMod(value, divisor);
        return BigInteger.ModPow(value, exponent, divisor);
    }

    /// <summary>
    /// Retrieves the inverse modulo for the specified value and divisor. Useful when we wish to divide with modular arithemetic on a prime field.
    /// </summary>
    /// <seealso href="https://www.geeksforgeeks.org/multiplicative-inverse-under-modulo-m/?ref=lbp"/>
    public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
    {
        if (divisor == 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
                "Modular arithmetic requires a divisor that is not equal to zero.");
        }
        
        // we can use Fermat's little theorem to find the multiplicative inverse to avoid the use of Extended Euclidean algorithm (see https://math.stackexchange.com/a/1736633)
        // the exponent of value will always be p-2, where p is the divisor
        var exponent = divisor - 2;
        
        return TrueModPow(value, exponent, divisor);
    }
}
