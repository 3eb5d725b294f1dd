/*
 * Models the curve y² = x³ + ax + b over the integers modulo a prime and does arithmetic on its
 * points. The constructor stores the prime and passes a and b through FiniteFieldMath.TrueMod.
 * CheckIsOnCurve tests the curve equation, Add applies the chord-and-tangent rules with
 * FiniteFieldMath.ModularMultiplicativeInverse for division, and ScalarMultiply builds multiples
 * of a point from repeated Add calls. TrivialPoint serves as the identity throughout.
 */
using System;
using System.Numerics;

namespace EvmeVia
{
    public class EllipticCurve
    {
        public BigInteger Prime => primeValue;

        public BigInteger CoefficientA => aValue;
        public BigInteger CoefficientB => bValue;

        private readonly BigInteger primeValue;
        private readonly BigInteger aValue;
        private readonly BigInteger bValue;

        /// <summary>
        /// Add returns the other operand when either argument equals this point, and returns this
        /// point when a point with Y of 0 is doubled or two distinct points share an X.
        /// </summary>
        public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);

        public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
        {
            primeValue = prime;
            aValue = FiniteFieldMath.TrueMod(a, prime);
            bValue = FiniteFieldMath.TrueMod(b, prime);
        }
        
        public bool CheckIsOnCurve(EllipticCurvePoint value)
        {
            BigInteger leftSide = BigInteger.Pow(value.X, 3);

            // Moves every term of y² = x³ + ax + b to one side, reduces the result with the prime
            // and compares it with 0.
            return FiniteFieldMath.TrueMod(BigInteger.Pow(value.Y, 2) - leftSide - CoefficientA * value.X - CoefficientB, Prime) == 0;
        }

        public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2)
        {
            if (point1 == TrivialPoint)
            {
                return point2;
            }

            if (point2 == TrivialPoint)
            {
                return point1;
            }

            BigInteger slope;

            // Doubling uses the tangent slope (3x² + a) / 2y; a Y of 0 gives a vertical tangent,
            // so the sum is the identity.
            if (point1 == point2)
            {
                if (point1.Y == 0)
                {
                    return TrivialPoint;
                }

                slope = (3 * BigInteger.Pow(point1.X, 2) + CoefficientA) * FiniteFieldMath.ModularMultiplicativeInverse(2 * point1.Y, Prime);
            }
            else
            {
                if (point1.X == point2.X)
                {
                    return TrivialPoint;
                }

                // Chord slope (y2 - y1) / (x2 - x1); the vertical case of equal X is handled just
                // above.
                slope = (point2.Y - point1.Y) * FiniteFieldMath.ModularMultiplicativeInverse(point2.X - point1.X, Prime);
            }

            // x and y are left unreduced here, and the prime is passed to the EllipticCurvePoint
            // constructor together with them.
            BigInteger x = BigInteger.Pow(slope, 2) - point1.X - point2.X;
            BigInteger y = slope * (point1.X - x) - point1.Y;

            return new EllipticCurvePoint(x, y, Prime);
        }

        /// <summary>
        /// Recursive double-and-add with one level per bit of magnitude: it computes (magnitude /
        /// 2)·basePoint, doubles it, and adds basePoint once more when magnitude is odd. For 5 this
        /// gives P, then 2P, then 4P + P = 5P. Negative magnitudes throw.
        /// </summary>
        public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
        {
            if (magnitude.Sign < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(magnitude), magnitude, "The value of this operation must be ≥ 0");
            }

            if (magnitude.IsZero)
            {
                return TrivialPoint;
            }

            var result = ScalarMultiply(basePoint, magnitude / 2);
            result = Add(result, result);

            if (!magnitude.IsEven)
            {
                result = Add(result, basePoint);
            }
            else
            {
                Add(result, basePoint);
            }

            return result;
        }
    }
}
