using System;
using System.Numerics;

namespace EvmeVia
{
    /// <summary>
    /// Some info aboyt the type of ECC curve parameters.
    /// </summary>
    public class EllipticCurve {
        private readonly BigInteger prime;
        private readonly BigInteger a;
        private readonly BigInteger b;
        public BigInteger Prime  => prime;
        public BigInteger A  => a;
        public BigInteger B => b;
        /// <summary>
        /// (0, 1) stands for the point at infinity, the identity for Add; a real curve point equal
        /// to (0, 1) would be treated as the identity too.
        /// </summary>
        public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);
        /// <summary>
        /// Create an ECC curve setup instance.
        /// </summary>
        /// <param name="prime">prime modulus of the field</param>
        /// <param name="a">first curve equation constant</param>
        /// <param name="b">second curve equation constant</param>
        public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b) {
            // a and b are reduced; a negative input stays negative since C# % keeps the dividend's
            // sign.
            this.prime = prime;		this.a = a % prime;		this.b = b % prime;
        }
        /// <summary>
        /// Check whether a point lies on the curve
        /// </summary>
        /// <param name="value">point to check</param>
        public bool CheckIsOnCurve(EllipticCurvePoint value) {

            BigInteger xcubed = BigInteger.Pow(value.X, 3);

            // Checks y^2 = x^3 + ax + b modulo prime; inputs need not be reduced first.
            return (BigInteger.Pow(value.Y, 2) - xcubed - A * value.X - B) % Prime == 0;

        }
        /// <summary>
        /// Add two points on the curve
        /// </summary>
        /// <param name="point1">first point</param>
        /// <param name="point2">second point</param>
        public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2) {
            if (point1 == TrivialPoint)
                return point2;
            if (point2 == TrivialPoint)
                return point1;

            BigInteger lambda;
            // Doubling uses the tangent slope; y == 0 means a vertical tangent, whose result is
            // the identity.
            if (point1 == point2) {
                if (point1.Y == 0)
                    return TrivialPoint;

                // Division by 2y is a multiplication by its inverse via Fermat, (2y)^(p-2) mod p,
                // which requires prime to be prime.
                lambda = (3 * BigInteger.Pow(point1.X, 2) + A) * BigInteger.ModPow(2 * point1.Y, Prime - 2, Prime);
            } else {
                // Distinct points with equal x are negatives of each other and sum to the
                // identity.
                if (point1.X == point2.X)
                    return TrivialPoint;

                lambda = (point2.Y - point1.Y) * BigInteger.ModPow(point2.X - point1.X, Prime - 2, Prime);
            }
            BigInteger xr = BigInteger.Pow(lambda, 2) - point1.X - point2.X;
            BigInteger yr = lambda * (point1.X - xr) - point1.Y;

            // The constructor taking Prime is relied on to reduce xr and yr, which are left
            // unreduced here.
            return new EllipticCurvePoint(xr, yr, Prime);
        }
        /// <summary>
        /// Multiply a point by a non-negative scalar
        /// </summary>
        /// <param name="basePoint">point to multiply</param>
        /// <param name="magnitude">scalar factor</param>
        public EllipticCurvePoint ScalarMultiply(
          EllipticCurvePoint basePoint,
          BigInteger magnitude
        ) {
            if (magnitude.CompareTo(0) < 0)
                throw new ArgumentOutOfRangeException("magnitude", magnitude, "Cannot be negative.");

            if (magnitude.IsZero)
                return TrivialPoint;

            // Recursive double-and-add: k*P = 2*(k/2)*P plus P when k is odd, so recursion depth
            // is the bit length of magnitude.
            EllipticCurvePoint work = ScalarMultiply(basePoint, magnitude / 2);

            work = Add(work, work); // double it

            if(!magnitude.IsEven)
                work = Add(work, basePoint);

            return work;
        }
    }
}
