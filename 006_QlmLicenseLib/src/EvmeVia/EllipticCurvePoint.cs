using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace EvmeVia
{
	/// <summary>
	/// A point on an elliptic curve.
	/// </summary>
	public struct EllipticCurvePoint
	{
		private readonly BigInteger _x;
		private readonly BigInteger _y;

		/// <summary>
		/// The X-coordinate of this point.
		/// </summary>
		public readonly BigInteger X { get { return _x; } }

		/// <summary>
		/// The Y-coordinate of this point.
		/// </summary>
		public readonly BigInteger Y { get { return _y; } }

		/// <summary>
		/// Constructs a new point from the specified coordinates.
		/// </summary>
		/// <param name="x">The point's X-coordinate. Must be non-negative.</param>
		/// <param name="y">The point's Y-coordinate. Must be non-negative.</param>
		public EllipticCurvePoint(BigInteger x, BigInteger y)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// Constructs a new point from the specified coordinates, canonicalizing the coordinates in the finite field.
		/// </summary>
		/// <param name="x">The non-canonicalized point X-coordinate. Need not be positive.</param>
		/// <param name="y">The non-canonicalized point Y-coordinate. Need not be positive.</param>
		/// <param name="divisor">The number of elements in the finite field.</param>
		public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
		{
			if (divisor <= 0)
				throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Value must be positive.");

			// Canonicalizes each coordinate into [0, divisor). For example, x = -3 with divisor 7
			// gives 4, so equal points from different arithmetic compare equal.
			_x = FiniteFieldMath.TrueMod(x, divisor);
			_y = FiniteFieldMath.TrueMod(y, divisor);
		}

		/// <summary>
		/// Encodes this point so that it can be transmitted over insecure transport.
		/// </summary>
		/// <param name="length">The length to encode each coordinate. Must be an even number.</param>
		/// <returns>The encoded point.</returns>
		public byte[] Encode(int length)
		{
			if (length <= 0)
				throw new ArgumentOutOfRangeException(nameof(length), length, "Value must be positive.");
			if (length % 2 != 0)
				throw new ArgumentOutOfRangeException(nameof(length), length, "Encoding requires same number of bytes for each point.");

			var ret = new byte[length];
			// Each coordinate gets exactly half the buffer. For example, length 10 gives 5 bytes
			// for X followed by 5 bytes for Y.
			int coordLength = length / 2;

			byte[] x, y;
			try
			{
				x = DerInteger.ToFixedLengthBytes(X, coordLength);
				y = DerInteger.ToFixedLengthBytes(Y, coordLength);
			}
			catch (ArgumentOutOfRangeException)
			{
				throw new ArgumentOutOfRangeException(nameof(length), length, "Length is too short to accomodate the point values.");
			}

			x.CopyTo(ret, 0);
			// Y starts at the midpoint, so Decode can split the buffer at Length / 2 without any
			// separator.
			y.CopyTo(ret, coordLength);

			return ret;
		}

		/// <summary>
		/// Decodes previously-encoded point such that it can be used.
		/// </summary>
		/// <param name="encodedPoint">The previously-encoded point. The array must be of an even length.</param>
		/// <returns>
		/// The decoded point. The coordinates are assumed to have been previously-encoded from unsigned
		/// integers, and as such, no finite-field canonicalization is performed.
		/// </returns>
		public static EllipticCurvePoint Decode(byte[] encodedPoint)
		{
			if (encodedPoint == null)
				throw new ArgumentNullException(nameof(encodedPoint));
			// An odd length cannot be split into two equal coordinate halves. An empty array
			// passes this check and yields the point (0,0).
			if (encodedPoint.Length % 2 == 1)
				throw new ArgumentOutOfRangeException(nameof(encodedPoint), encodedPoint, "Array must be an even number of bytes.");

			int coordLength = encodedPoint.Length / 2;
			var xByteArray = new byte[coordLength];
			var yByteArray = new byte[coordLength];

			Array.Copy(encodedPoint, 0, xByteArray, 0, coordLength);
			Array.Copy(encodedPoint, coordLength, yByteArray, 0, coordLength);

			// The bytes are read as unsigned big-endian. A value whose top bit is set must not be
			// read back as negative.
			var x = DerInteger.FromUnsignedBigEndian(xByteArray);
			var y = DerInteger.FromUnsignedBigEndian(yByteArray);
			return new EllipticCurvePoint(x, y);
		}

		#region Equality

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
			return (obj is EllipticCurvePoint) && Equals((EllipticCurvePoint)obj);
		}

		public override int GetHashCode()
		{
			// Any point with X equal to Y hashes to zero. Equality still compares both
			// coordinates.
			return X.GetHashCode() ^ Y.GetHashCode();
		}

		#endregion

		public override string ToString()
		{
			return "(" + X + "," + Y + ")";
		}
	}
}
