/*
 * Does point arithmetic on the curve y² = x³ + ax + b over the integers modulo a prime. The
 * constructor fixes the prime and the reduced coefficients. Add applies the chord-and-tangent rule
 * with TrivialPoint as the identity, and ScalarMultiply builds multiples of a point through
 * repeated calls to Add.
 */
using System;
using System.Numerics;

namespace EvmeVia
{
    public class EllipticCurve
    {
        /// <summary>
        /// Acts as the identity: Add returns the other operand when either one is this point, and
        /// returns this point for sums that have no finite coordinates.
        /// </summary>
        public readonly static EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);

        private readonly BigInteger prime;
        private readonly BigInteger coefficientA;
        private readonly BigInteger coefficientB;

        public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
        {
            this.prime = prime;
            coefficientA = FiniteFieldMath.TrueMod(a, prime);
            coefficientB = FiniteFieldMath.TrueMod(b, prime);
        }

        public bool CheckIsOnCurve(EllipticCurvePoint value)
        {
            BigInteger exponent = BigInteger.Pow(value.X, 3);
            // The point lies on the curve when y² − x³ − a·x − b reduces to zero modulo the prime.
            return (FiniteFieldMath.TrueMod((BigInteger.Pow(value.Y, 2) - exponent) - (A * value.X) - B, Prime) == 0L);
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
            BigInteger num = default(BigInteger);

            // Doubling uses the tangent slope (3x² + a)/(2y). A point with y = 0 has a vertical
            // tangent, so its double is the identity.
            if (point1 == point2)
            {
                if (point1.Y == 0L)
                {
                    return TrivialPoint;
                }
                num = (((3 * BigInteger.Pow(point1.X, 2)) + A) * FiniteFieldMath.ModularMultiplicativeInverse(2 * point1.Y, Prime));
            }
            else
            {
                // Distinct points with the same x lie on a vertical line, so they sum to the
                // identity. Otherwise the chord slope (y2 − y1)/(x2 − x1) is used.
                if (point1.X == point2.X)
                {
                    return TrivialPoint;
                }
                num = (point2.Y - point1.Y) * FiniteFieldMath.ModularMultiplicativeInverse(point2.X - point1.X, Prime);
            }
            // Division is done by multiplying with the modular inverse. The new coordinates are
            // left unreduced and passed with Prime to the point constructor.
            BigInteger x = (BigInteger.Pow(num, 2) - point1.X) - point2.X;
            BigInteger y = (num * (point1.X - x)) - point1.Y;
            return new EllipticCurvePoint(x, y, Prime);
        }

        public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
        {
            if (magnitude.Sign < 0)
            {
                throw new ArgumentOutOfRangeException(ik.a(240674), magnitude, ik.a(240730));
            }
            if (magnitude.IsZero)
            {
                return TrivialPoint;
            }
            // Recursive double-and-add: k·P is 2·(⌊k/2⌋·P), plus P when k is odd, so the recursion
            // depth grows with the bit length of k. For k = 5: 1·P = P, 2·P = P + P, and 5·P = 2P
            // + 2P + P.
            EllipticCurvePoint point = ScalarMultiply(basePoint, magnitude / 2L);
            point = Add(point, point);
            if (!magnitude.IsEven)
            {
                point = Add(point, basePoint);
            }
            return point;
        }

        public BigInteger Prime
        {
            get
            {
                return prime;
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
    }
}
