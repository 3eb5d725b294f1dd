/*
 * Holds an immutable pair of BigInteger coordinates and converts it to and from a flat byte array.
 * Encode writes X into the first half and Y into the second half of an even-length buffer. Decode
 * splits an even-length array at its midpoint in the same layout. Equality, operators and hashing
 * compare both coordinates by value.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace EvmeVia
{
    public struct EllipticCurvePoint
    {
        readonly BigInteger x;
        readonly BigInteger y;

        public readonly BigInteger X { get => x; }
        public readonly BigInteger Y { get => y; }

        public EllipticCurvePoint(BigInteger x, BigInteger y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Both coordinates are reduced modulo divisor. BigInteger % keeps the dividend's sign, so
        /// -7 with divisor 5 gives -2, not 3.
        /// </summary>
        public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
        {
            if (divisor == 0L)
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Parameter must not be zero.");

            this.x = x % divisor;
            this.y = y % divisor;
        }

        public byte[] Encode(int length)
        {
            // Length must be positive and even so it splits into two equal halves, one per
            // coordinate.
            if (length <= 0)
                throw new ArgumentOutOfRangeException(nameof(length), length, "Parameter must be positive.");

            if (length % 2 != 0)
                throw new ArgumentOutOfRangeException(nameof(length), length, "Parameter must be even.");

            byte[] encodedPoint = new byte[length];
            // For length 64, X fills bytes 0 to 31 and Y fills bytes 32 to 63.
            int halfLength = length / 2;

            byte[] encodedX;
            byte[] encodedY;

            try
            {
                // Each coordinate is converted to exactly halfLength bytes by TruncateOrExtend
                // before copying.
                encodedX = x.TruncateOrExtend(halfLength);
                encodedY = y.TruncateOrExtend(halfLength);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new ArgumentOutOfRangeException(nameof(length), length, "Parameter must be even.");
            }

            encodedX.CopyTo(encodedPoint, 0);
            encodedY.CopyTo(encodedPoint, halfLength);
            return encodedPoint;
        }

        public static EllipticCurvePoint Decode(byte[] encodedPoint)
        {
            if (encodedPoint is null)
                throw new ArgumentNullException(nameof(encodedPoint));

            // An empty array passes this check, giving two empty halves that are passed to
            // ToInteger.
            if (encodedPoint.Length % 2 == 1)
                throw new ArgumentOutOfRangeException(nameof(encodedPoint), encodedPoint, "Array length must be even.");

            int halfLength = encodedPoint.Length / 2;

            byte[] backendedX = new byte[halfLength];
            byte[] backendedY = new byte[halfLength];

            Array.Copy(encodedPoint, 0, backendedX, 0, halfLength);
            Array.Copy(encodedPoint, halfLength, backendedY, 0, halfLength);

            BigInteger x = backendedX.ToInteger();
            BigInteger y = backendedY.ToInteger();

            return new EllipticCurvePoint(x, y);
        }

        #region Operators and methods
        public bool Equals(EllipticCurvePoint other)
        {
            return x == other.x
                  && y == other.y;
        }

        public static bool operator ==(EllipticCurvePoint left, EllipticCurvePoint right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(EllipticCurvePoint left, EllipticCurvePoint right)
        {
            return !left.Equals(right);
        }

        public override bool Equals(object obj)
        {
            // The type test runs before the cast, so null or any other type returns false.
            return obj is EllipticCurvePoint && Equals((EllipticCurvePoint)obj);
        }

        public override int GetHashCode()
        {
            // Equal points yield equal hashes because both fields used here are the ones Equals
            // compares.
            return x.GetHashCode() ^ y.GetHashCode();
        }

        public override string ToString()
        {
            return String.Concat("(", x.ToString(), ", ", y.ToString(), ")");
        }
        #endregion
    }
}
