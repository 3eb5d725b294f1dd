using System;
using System.Numerics;

namespace EvmeVia;

/// <summary>
/// Provides an encoded elliptic curve point structure.
/// </summary>
public struct EllipticCurvePoint
{
    // X
    private readonly BigInteger x;
    public readonly BigInteger X => x;

    // Y
    private readonly BigInteger y;
    public readonly BigInteger Y => y;

    /// <summary>
    /// Initializes a new <see cref="EllipticCurvePoint">EllipticCurvePoint</see> structure with the given x and y coordinates.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public EllipticCurvePoint(BigInteger x, BigInteger y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Initializes a new <see cref="EllipticCurvePoint">EllipticCurvePoint</see> structure with the given x and y coordinates.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="divisor">The divisor.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Thrown when <paramref name="divisor">divisor</paramref> is not greater than zero.</exception>
    public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
    {
        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "Must be greater than zero.");
        }

        this.x = x % divisor;
        this.y = y % divisor;
    }

    /// <summary>
    /// Returns an encoded <see cref="System.Array">Array</see> of the values of the point x and y.
    /// </summary>
    /// <param name="length">The length of the <see cref="System.Array">Array</see> to return.</param>
    /// <returns>An encoded <see cref="System.Array">Array</see> of the values of the point x and y.</returns>
    /// <exception cref="System.ArgumentOutOfRangeException">Thrown if length is not greater than zero, is odd, or is too small for the coordinates.</exception>
    public byte[] Encode(int length)
    {
        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, "Must be greater than zero.");
        }

        // This only works if length is an even number
        if (length % 2 != 0)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, "Must be an even number.");
        }

        byte[] encodedPoint = new byte[length];

        int octetsToWrite = length / 2;

        byte[] xArray, yArray;

        try
        {
            xArray = X.ToByteArray(octetsToWrite, true);
            yArray = Y.ToByteArray(octetsToWrite, true);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, "The encoded point can fit coordinates with a maximum length of half the specified length.");
        }

        Buffer.BlockCopy(xArray, 0, encodedPoint, 0, octetsToWrite);

        Buffer.BlockCopy(yArray, 0, encodedPoint, octetsToWrite, octetsToWrite);

        return encodedPoint;
    }

    /// <summary>
    /// Creates an instance of elliptic point from an encoded octet <see cref="System.Array">Array</see>.
    /// </summary>
    /// <param name="encodedPoint">The elliptic point to decode.</param>
    /// <returns>The first half of the encoded octet array is the x coordinate. The second half is the y coordinate.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="encodedPoint">encoded point</paramref> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">Thrown if <paramref name="encodedPoint">encoded point</paramref> contains an odd number of octets.</exception>
    public static EllipticCurvePoint Decode(byte[] encodedPoint)
    {
        if (encodedPoint is null)
        {
            throw new ArgumentNullException(nameof(encodedPoint));
        }

        if (encodedPoint.Length % 2 == 1)
        {
            throw new ArgumentOutOfRangeException(nameof(encodedPoint), encodedPoint, "There must be an equal amount of octets for both x and y coordinates.");
        }

        int pointLength = encodedPoint.Length / 2;

        byte[] xArray, yArray;

        xArray = new byte[pointLength];
        yArray = new byte[pointLength];

        // Copy the first (n) enties to the x value
        Buffer.BlockCopy(encodedPoint, 0, xArray, 0, pointLength);

        // Copy the last (n) entries to the y value
        Buffer.BlockCopy(encodedPoint, pointLength, yArray, 0, pointLength);

        BigInteger x = new BigInteger(xArray);

        BigInteger y = new BigInteger(yArray);

        return new EllipticCurvePoint(x, y);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The other object to compare.</param>
    /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
    public bool Equals(EllipticCurvePoint other)
    {
        return X == other.X && Y == other.Y;
    }

    /// <summary>
    /// Determines whether two specified objects are equal.
    /// </summary>
    /// <param name="left">The first object to compare.</param>
    /// <param name="right">The second object to compare.</param>
    /// <returns><c>true</c> if the two objects are equal; otherwise, <c>false</c>.</returns>
    public static bool operator ==(EllipticCurvePoint left, EllipticCurvePoint right)
    {
        return left.Equals(right);
    }

    /// <summary>
    /// Determines whether two specified objects are not equal.
    /// </summary>
    /// <param name="left">The first object to compare.</param>
    /// <param name="right">The second object to compare.</param>
    /// <returns><c>true</c> if the two objects are not equal; otherwise, <c>false</c>.</returns>
    public static bool operator !=(EllipticCurvePoint left, EllipticCurvePoint right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">The other object to compare.</param>
    /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
    public override bool Equals(object? obj)
    {
        return obj is EllipticCurvePoint && Equals((EllipticCurvePoint)obj);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    public override int GetHashCode()
    {
        return X.GetHashCode() ^ Y.GetHashCode();
    }

    /// <summary>
    /// Returns a <see cref="System.String">String</see> that represents the current instance of <see cref="EllipticCurvePoint">EllipticCurvePoint</see>.
    /// </summary>
    /// <returns>A <see cref="System.String">String</see> that represents the current <see cref="EllipticCurvePoint">EllipticCurvePoint</see>.</returns>
    public override string ToString()
    {
        return string.Concat(["(", X.ToString(), ", ", Y.ToString(), ")"]);
    }
}
