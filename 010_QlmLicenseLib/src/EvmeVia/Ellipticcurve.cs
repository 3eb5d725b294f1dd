/*
 * Models the curve y² = x³ + ax + b over integers modulo a prime and performs its group
 * arithmetic: a membership test, point addition and scalar multiplication. TrivialPoint stands in
 * for the identity element. Add handles it and the vertical-line cases, and ScalarMultiply builds
 * on Add by recursive doubling.
 */
using System;
using System.Numerics;

namespace EvmeVia
{
    public class EllipticCurve
    {
        /// <summary>
        /// Serves as the identity: Add returns the other point when either input is this one, and
        /// ScalarMultiply by zero returns it.
        /// </summary>
        public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);

        private readonly BigInteger _prime;
        public BigInteger Prime { get { return this._prime; } }
        private readonly BigInteger _a;

        public BigInteger CoefficientA
        {
            get { 
                return this._a; 
            }
        }

        private readonly BigInteger _b;
        public BigInteger CoefficientB { get { return this._b; } }

        /// <summary>
        /// The coefficients are reduced modulo the prime once here, so later formulas use the
        /// reduced values.
        /// </summary>
        public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
        {
            this._prime = prime;
            this._a = a.Mod(prime);
            this._b = b.Mod(prime);
        }

        /// <summary>
        /// Checking given point is on curve
        /// 
        /// </summary>
        public bool CheckIsOnCurve(EllipticCurvePoint value)
        {
            // Tests whether y² ≡ x³ + ax + b (mod prime); the difference is reduced again so both
            // sides are compared as residues.
            var left = (value.Y.Power(2)).Mod(Prime);
            var right = (value.X.Power(3) + CoefficientA * value.X + CoefficientB).Mod(Prime);
            return (left - right).Mod(Prime) == 0;
        }
        
        /// <summary>
        /// Add 2 points on curve.
        /// https://en.wikipedia.org/wiki/Elliptic_curve_point_multiplication#Point_addition
        /// </summary>
        public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2)
        {
            //begin point adding
            if (point1 != TrivialPoint)
            {
                //start of addition of 2 non-trivial points
                if (point2 != TrivialPoint)
                {
                    BigInteger beta;
                    if (point1 == point2)
                    {
                        if (point1.Y == 0)
                            return TrivialPoint;
                        // Doubling uses the tangent slope (3x² + a)/(2y); a point with y = 0 has a
                        // vertical tangent, hence the identity above.
                        beta = (3 * point1.X.Power(2) + CoefficientA) * (2 * point1.Y).ModInverse(Prime);
                    }
                    else
                    {

                        // Distinct points with equal x are mirror images, so their sum is the
                        // identity.
                        if (point1.X == point2.X)
                            return TrivialPoint;
                        beta = (point2.Y - point1.Y) * (point2.X - point1.X).ModInverse(Prime);
                    }

                    // This is the chord-and-tangent result; x3 and y3 are passed together with the
                    // prime to the point constructor.
                    var x3 = beta.Power(2) - (point1.X) - point2.X;
                    var y3 = beta * (point1.X - x3) - point1.Y;

                    return new EllipticCurvePoint(x3,y3, Prime);
                //end of addition of 2 non-trivial points
                }
                return point1; // second point is trivial
            }
            return point2; // first point is trivial
        }
        /// <summary>
        /// Scalar Multyplications given point by integer set
        /// </summary>
        public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
        {
            if(magnitude.Sign < 0)
                throw new ArgumentOutOfRangeException(nameof(magnitude), magnitude, "Number must be positive integer");

            if (magnitude == 0)
                return TrivialPoint;

            // Recursive double-and-add: the result for magnitude/2 is doubled, then the base point
            // is added when magnitude is odd. For 5 the calls run 0 to identity, 1 to P, 2 to 2P,
            // then 5 to 4P + P, making one call per bit of magnitude.
            EllipticCurvePoint hashValue = ScalarMultiply(basePoint, magnitude / 2);

            hashValue = Add(hashValue, hashValue);

            if (!magnitude.IsEven)
                hashValue = Add(hashValue, basePoint);
            else
                Add(hashValue, basePoint);

            return hashValue;
        }
    }
}
