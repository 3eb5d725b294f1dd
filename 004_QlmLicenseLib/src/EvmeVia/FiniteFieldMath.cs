namespace EvmeVia;

using System;
using System.Numerics;

public static class FiniteFieldMath
{
    public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
    {
        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
                "Divisor must be a strictly positive integer");
        }

        if (value.Sign < 0)
        {
            return ((value % divisor) + divisor) % divisor;
        }

        return value % divisor;
    }

    public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
    {
        if (exponent < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(exponent), exponent,
                "Exponent must be a non-negative integer");
        }

        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
                "Divisor must be a strictly positive integer");
        }

        if (exponent == 0)
        {
            return 1;
        }

        value = TrueMod(value, divisor);

        return BigInteger.ModPow(value, exponent, divisor);
    }

    public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
    {
        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor,
                "Divisor must be a strictly positive integer");
        }

        return TrueModPow(value, divisor - 2, divisor);
    }
}
