/*
 * Implements point arithmetic on the curve y² = x³ + ax + b over the field of the given prime,
 * with the point (0, 1) serving as the neutral element. Add handles the neutral, doubling and
 * mirror-point cases before applying the tangent or chord slope, and ScalarMultiply is built only
 * from Add by recursive doubling.
 */
using System;
using System.Numerics;

using static System.Numerics.BigInteger;

namespace EvmeVia;

public class EllipticCurve
{
    public static readonly EllipticCurvePoint TrivialPoint = new(0, 1);

    private readonly BigInteger primeModulus;
    private readonly BigInteger coefficientA;
    private readonly BigInteger coefficientB;

    public BigInteger Prime => primeModulus;

    public BigInteger CoefficientA => coefficientA;

    public BigInteger CoefficientB => coefficientB;

    public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
    {
        primeModulus = prime;
        coefficientA = FiniteFieldMath.TrueMod(a, prime);
        coefficientB = FiniteFieldMath.TrueMod(b, prime);
    }

    public bool CheckIsOnCurve(EllipticCurvePoint value)
    {
        BigInteger cubedX = Pow(value.X, 3);
        // The point lies on the curve exactly when y² − x³ − ax − b is a multiple of Prime.
        BigInteger residual = Pow(value.Y, 2) - cubedX - CoefficientA * value.X - CoefficientB;

        return FiniteFieldMath.TrueMod(residual, Prime) == 0;
    }

    public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2)
    {
        // If either argument is the neutral point,
        // the other argument is returned.
        if (point1 == TrivialPoint)
        {
            return point2;
        }

        if (point2 == TrivialPoint)
        {
            return point1;
        }

        BigInteger slope;

        // If the points total to the trivial point,
        // that point is returned.
        if (point1 == point2)
        {
            // A point with y = 0 has a vertical tangent, so doubling it gives the neutral element.
            if (point1.Y == 0)
            {
                return TrivialPoint;
            }

            slope = (3 * Pow(point1.X, 2) + CoefficientA)
                * FiniteFieldMath.ModularMultiplicativeInverse(2 * point1.Y, Prime);
        }
        else
        {
            // Distinct curve points that share an x-coordinate are mirror images that sum to the
            // neutral element; returning here also keeps x2 − x1 nonzero before it is inverted.
            if (point1.X == point2.X)
            {
                return TrivialPoint;
            }

            slope = (point2.Y - point1.Y)
                * FiniteFieldMath.ModularMultiplicativeInverse(point2.X - point1.X, Prime);
        }

        BigInteger totalX = Pow(slope, 2) - point1.X - point2.X;
        BigInteger totalY = slope * (point1.X - totalX) - point1.Y;

        return new EllipticCurvePoint(totalX, totalY, Prime);
    }

    public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
    {
        if (magnitude.Sign < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(magnitude), magnitude, "Cannot be negative.");
        }

        if (magnitude.IsZero)
        {
            return TrivialPoint;
        }

        // Recursion halves the magnitude: for 5 the calls run 5, 2, 1, 0, where zero gives O, then
        // O + O + P = P, then 2P, then 2·2P + P = 5P.
        EllipticCurvePoint total = ScalarMultiply(basePoint, magnitude / 2);

        total = Add(total, total);

        if (magnitude.IsEven is false)
        {
            total = Add(total, basePoint);
        }
        else
        {
            Add(total, basePoint);
        }

        return total;
    }
}
