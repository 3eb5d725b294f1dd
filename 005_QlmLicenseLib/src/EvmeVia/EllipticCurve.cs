/*
 * Models the curve y^2 = x^3 + A x + B over integers modulo Prime and performs its group
 * arithmetic. Add handles the identity, doubling and mirror-point cases, and computes the chord or
 * tangent slope using Fermat inversion. ScalarMultiply builds k*P by recursive doubling and adding
 * on top of Add. TrivialPoint (0, 1) serves as the identity, returned for zero multiples and
 * vertical lines.
 */
using System;
using System.Numerics;

namespace EvmeVia;

public class EllipticCurve
{
    public BigInteger Prime
    {
        get
        {
            return primeModulus;
        }
    }

    public BigInteger A
    {
        get
        {
            return coefficientA;
        }
    }

    public BigInteger B
    {
        get
        {
            return coefficientB;
        }
    }

    public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
    {
        primeModulus = prime;
        // Remainder keeps the dividend's sign, so a negative a or b stays negative, though within
        // (-prime, prime).
        coefficientA = BigInteger.Remainder(a, prime);
        coefficientB = BigInteger.Remainder(b, prime);
    }

    public bool CheckIsOnCurve(EllipticCurvePoint value)
    {
        // A zero remainder means y^2 equals x^3 + Ax + B modulo Prime, whatever sign the unreduced
        // difference has.
        return BigInteger.Remainder(BigInteger.Pow(value.Y, 2) - BigInteger.Pow(value.X, 3) - A * value.X - B, Prime) == 0;
    }

    public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2)
    {
        // TrivialPoint acts as the identity, so adding it returns the other operand unchanged.
        if (point1 == EllipticCurve.TrivialPoint)
        {
            return point2;
        }

        if (point2 == EllipticCurve.TrivialPoint)
        {
            return point1;
        }

        BigInteger slope;

        if (point1 == point2)
        {
            // A point with y = 0 has a vertical tangent, so doubling it gives the identity.
            if (point1.Y == 0)
            {
                return TrivialPoint;
            }

            // ModPow(v, Prime - 2, Prime) is the inverse of v modulo a prime by Fermat's little
            // theorem, so this slope is (3x^2 + A) / (2y) modulo Prime.
            slope = (3 * BigInteger.Pow(point1.X, 2) + A) * BigInteger.ModPow(2 * point1.Y, Prime - 2, Prime);
        }
        else
        {
            // Distinct points with equal x are mirror images of each other, and their sum is the
            // identity.
            if (point1.X == point2.X)
            {
                return TrivialPoint;
            }

            slope = (point2.Y - point1.Y) * BigInteger.ModPow(point2.X - point1.X, Prime - 2, Prime);
        }

        // The slope and the new coordinates are left unreduced here; Prime is passed along with
        // them to the EllipticCurvePoint constructor.
        BigInteger resultX = BigInteger.Pow(slope, 2) - point1.X - point2.X;
        BigInteger resultY = slope * (point1.X - resultX) - point1.Y;
        return new EllipticCurvePoint(resultX, resultY, Prime);
    }

    public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
    {
        if (magnitude < 0)
        {
            throw new ArgumentOutOfRangeException("magnitude", magnitude, Resources.UnexpectedNegativeValue);
        }

        if (magnitude.IsZero)
        {
            return TrivialPoint;
        }

        // k*P = 2*((k/2)*P), plus P when k is odd. For example, 5P: 0P is the identity, 1P = P, 2P
        // = P+P, and 5P = 2P+2P+P. Recursion depth grows with the bit length of magnitude.
        EllipticCurvePoint a = ScalarMultiply(basePoint, magnitude / 2);
        a = Add(a, a);
        if (!magnitude.IsEven)
        {
            a = Add(a, basePoint);
        }
        else
        {
            Add(a, basePoint);
        }

        return a;
    }

    private readonly BigInteger primeModulus;

    private readonly BigInteger coefficientA;

    private readonly BigInteger coefficientB;

    public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);
}
