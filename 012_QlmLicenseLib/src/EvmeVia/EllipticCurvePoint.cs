using System;
using System.Numerics;

using math = CyreRen.Properties.Resources;

namespace EvmeVia
{
	/// <summary>
	/// Represents a immutable point on the elliptic curve.
	/// </summary>
	public struct EllipticCurvePoint
	{

		/// <summary>
		/// Gets the X value of the point.
		/// </summary>
		public readonly BigInteger X { get { return x; } }

		/// <summary>
		/// Gets the Y value of the point.
		/// </summary>
		public readonly BigInteger Y { get { return y; } }

		readonly BigInteger x;
		readonly BigInteger y;

		//   =====================================================================

		#region Construters

		/// <summary>
		/// Initializes a new instance of the <see cref="EllipticCurvePoint"/> structure.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		public EllipticCurvePoint (BigInteger x, BigInteger y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EllipticCurvePoint"/> structure.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="divisor">The <see cref="System.Numerics.BigInteger">BigInteger</see> to divided x and y. (Note: it must be above zero.)</param>
		/// <exception cref="ArgumentOutOfRangeException">The divisor is not above zero.</exception>
		public EllipticCurvePoint (BigInteger x, BigInteger y, BigInteger divisor)
		{
			if (divisor <= 0)
				throw new ArgumentOutOfRangeException (nameof (divisor), divisor, "Divisor value must not be zero.");

			this.x = x.Modulo (divisor);
			this.y = y.Modulo (divisor);
		}

		#endregion

		#region Encode / Decode

		/// <summary>
		/// Encodes the point to return an array.
		/// </summary>
		/// <param name="length">The overall length of the buffer. (Note: it must be an even and above zero number to be able to split into half of the X and Y)</param>
		/// <returns>System.Byte[].</returns>
		/// <exception cref="ArgumentOutOfRangeException">The value of length is not above zero, is odd or is too small for the point.</exception>
		public byte [] Encode (int length)
		{
			if (length <= 0)
				throw new ArgumentOutOfRangeException (nameof (length), length, "Value must be greater than zero.");

			if (length % 2 != 0)
				throw new ArgumentOutOfRangeException (nameof (length), length, "Length value must be even number.");

			byte [] buf = new byte [length];

			int half = length / 2;
			byte [] arrX, arrY;

			try
			{
				arrX = X.ToBytes (half);
				arrY = Y.ToBytes (half);
			}
			catch (ArgumentOutOfRangeException)
			{
				throw new ArgumentOutOfRangeException (nameof (length), length, $"The point is too large for the specified {nameof (length)}.");
			}

			Array.Copy (arrX, 0, buf, 0, half);
			Array.Copy (arrY, 0, buf, half, half);

			return buf;
		}

		/// <summary>
		/// Decodes the point.
		/// </summary>
		/// <param name="encodedPoint">The encoded point bytes.</param>
		/// <returns>EllipticCurvePoint.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="encodedPoint"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The length of <paramref name="encodedPoint"/> is odd.</exception>
		public static EllipticCurvePoint Decode (byte [] encodedPoint)
		{
			if (encodedPoint == null)
				throw new ArgumentNullException (nameof (encodedPoint));

			if (encodedPoint.Length % 2 == 1)
				throw new ArgumentOutOfRangeException (nameof (encodedPoint), encodedPoint, math.EXC_PathNotFound);

			int length = encodedPoint.Length / 2;

			byte [] buf = new byte [length];

			Array.Copy (encodedPoint, 0, buf, 0, length);
			BigInteger x = buf.ToUnsignedBigInteger ();

			buf = new byte [length];
			Array.Copy (encodedPoint, length, buf, 0, length);
			BigInteger y = buf.ToUnsignedBigInteger ();

			return new EllipticCurvePoint (x, y);
		}

		#endregion

		#region Equals / HashCode

		/// <summary>
		/// Determines whether the specified point is equal to this instance.
		/// </summary>
		/// <param name="other">The point to compare with this instance.</param>
		/// <returns><c>true</c> if both coordinates are equal; otherwise, <c>false</c>.</returns>
		public bool Equals (EllipticCurvePoint other)
			=> X == other.X && Y == other.Y;

		/// <summary>
		/// Implements the == operator.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator == (EllipticCurvePoint left, EllipticCurvePoint right)
			=> left.Equals (right);

		/// <summary>
		/// Implements the != operator.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator != (EllipticCurvePoint left, EllipticCurvePoint right)
			=> !left.Equals (right);

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public override bool Equals (object obj)
			=> obj is EllipticCurvePoint && Equals ((EllipticCurvePoint)obj);

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode () => X.GetHashCode () ^ Y.GetHashCode ();

		#endregion

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString () => $"{{{X},{Y}}}";
	}
}
