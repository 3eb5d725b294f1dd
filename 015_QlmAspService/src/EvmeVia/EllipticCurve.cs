/*
 * Models a curve y² = x³ + Ax + B over the integers modulo Prime and does point addition and
 * scalar multiplication on it. TrivialPoint serves as the identity element in the group law, and
 * ScalarMultiply builds its result from repeated calls to Add.
 */
using System;
using System.Numerics;

namespace EvmeVia {
    public class EllipticCurve {
        private readonly BigInteger primeValue;
        private readonly BigInteger coefficientA;
        private readonly BigInteger coefficientB;

        public BigInteger Prime {
            get { return primeValue; }
        }
        public BigInteger A {
            get { return coefficientA; }
        }
        public BigInteger B {
            get { return coefficientB; }
        }

        public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b) {
            primeValue = prime;
            // The BigInteger remainder keeps the sign of the dividend, so a negative a or b stays
            // negative.
            coefficientB = b % prime;
            coefficientA = a % prime;
        }

        public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);

        public bool CheckIsOnCurve(EllipticCurvePoint value) {
            BigInteger temp = BigInteger.Pow(value.X, 3);

            // A point lies on the curve when y² − x³ − Ax − B is divisible by Prime.
            return (BigInteger.Pow(value.Y, 2) - temp - A * value.X - B) % Prime == 0;
        }

        public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2) {
            if (point1 == TrivialPoint)
                return point2;

            if (point2 == TrivialPoint)
                return point1;

            BigInteger alpha;

            // Doubling uses the tangent slope (3x² + A)/(2y). A point with y = 0 doubles to the
            // identity.
            if (point1 == point2) {
                if (point1.Y == 0)
                    return TrivialPoint;

                alpha = (3 * BigInteger.Pow(point1.X, 2) + A) * (2 * point1.Y).Inverse(Prime);
            } else {
                // Distinct points with the same x are negatives of each other, so their sum is the
                // identity.
                if (point1.X == point2.X)
                    return TrivialPoint;

                alpha = (point2.Y - point1.Y) * (point2.X - point1.X).Inverse(Prime);
            }

            BigInteger xRes = BigInteger.Pow(alpha, 2) - point1.X - point2.X;
            BigInteger yRes = alpha * (point1.X - xRes) - point1.Y;

            return new EllipticCurvePoint(xRes, yRes, Prime);
        }

        public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude) {
            if (magnitude < 0)
                throw new ArgumentOutOfRangeException(nameof(magnitude), magnitude, "Scalar must be non-negative.");

            if (magnitude.IsZero)
                return TrivialPoint;

            // This is recursive double-and-add. For magnitude 5: 0 gives the identity, 1 gives P,
            // 2 gives 2P, and 5 gives 4P + P.
            EllipticCurvePoint residue = ScalarMultiply(basePoint, magnitude / 2);
            residue = Add(residue, residue);

            if (!magnitude.IsEven)
                residue = Add(residue, basePoint);
            else
                Add(residue, basePoint);

            return residue;
        }
    }
}
