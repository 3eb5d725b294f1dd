/*
 * Holds a point as two BigInteger coordinates and converts it to and from a fixed-width byte form,
 * with X in the first half and Y in the second, each half being length/2 bytes. Decode only splits
 * and parses the bytes; curve membership is checked by callers such as
 * EllipticCurveDsa.ValidatePublicKey. Equality compares both coordinates.
 */
using System;
using System.Numerics;

namespace EvmeVia
{
    public struct EllipticCurvePoint
    {
        public readonly BigInteger X { get; }
        public readonly BigInteger Y { get; }

        public EllipticCurvePoint(BigInteger x, BigInteger y)
        {
            X = x;

            Y = y;
        }

        /// <summary>
        /// Reduces both coordinates by divisor. C# % keeps the sign, so a negative coordinate stays
        /// negative.
        /// </summary>
        public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
        {
            if (divisor == 0L)
            {
                throw new ArgumentOutOfRangeException("value", divisor, "Must be non-zero.");
            }

            X = x % divisor;

            Y = y % divisor;
        }

        /// <summary>
        /// The length must be positive and even; for a length of 40, each coordinate fills 20
        /// bytes. A coordinate too large for its half surfaces as an ArgumentOutOfRangeException
        /// that names length.
        /// </summary>
        public byte[] Encode(int length)
        {
            if (length <= 0)
                throw new ArgumentOutOfRangeException("length", length, "Expected value to be positive.");

            if (length % 2 != 0)
                throw new ArgumentOutOfRangeException("length", length, "Expected value to be even.");

            var ret = new byte[length];

            var intLength = length / 2;

            byte[] X, Y;

            try
            {
                X = this.X.ToByteArray(intLength);
                Y = this.Y.ToByteArray(intLength);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new ArgumentOutOfRangeException("length", length, "Failed to convert point coordinates to fixed size byte arrays.");
            }

            Buffer.BlockCopy(X, 0, ret, 0, intLength);
            Buffer.BlockCopy(Y, 0, ret, intLength, intLength);

            return ret;
        }

        /// <summary>
        /// Each half is read with the signed little-endian BigInteger constructor; an empty array
        /// decodes to (0, 0).
        /// </summary>
        public static EllipticCurvePoint Decode(byte[] encodedPoint)
        {
            if (encodedPoint == null)
                throw new ArgumentNullException("encodedPoint");

            if (encodedPoint.Length % 2 == 1)
                throw new ArgumentOutOfRangeException("encodedPoint", encodedPoint, "Must be of even length.");

            var intLength = encodedPoint.Length / 2;
            var X = new byte[intLength];
            var Y = new byte[intLength];

            Buffer.BlockCopy(encodedPoint, intLength, Y, 0, intLength);
            Buffer.BlockCopy(encodedPoint, 0, X, 0, intLength);

            var ret = new BigInteger(X);
            var ret1 = new BigInteger(Y);

            return new EllipticCurvePoint(ret, ret1);
        }

        public bool Equals(EllipticCurvePoint other)
        {
            return X == other.X && Y == other.Y;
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
            if (!(obj is EllipticCurvePoint))
            {
                return false;
            }

            var value = (EllipticCurvePoint)obj;

            return this == value;
        }

        /// <summary>
        /// XORing the coordinate hashes gives equal points equal hash codes, as Equals requires.
        /// </summary>
        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();

        public override string ToString()
        {
            return $"{{ X = {X}, Y = {Y} }}";
        }
    }
}
