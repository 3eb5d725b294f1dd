using System.Numerics;

namespace EvmeVia;

/// <summary>
/// Represents a point on an elliptic curve with two coordinates, x and y.
/// </summary>
public struct EllipticCurvePoint
{
    /// <summary>
    /// Gets the x-coordinate of the point.
    /// </summary>
    public readonly BigInteger  X {get;}

    /// <summary>
    /// Gets the y-coordinate of the point.
    /// </summary>
    public readonly BigInteger  Y {get;}

    /// <summary>
    /// Constructs a new <see cref="EllipticCurvePoint"/> with the given x- and y-coordinates.
    /// </summary>
    /// <param name="x">The x-coordinate.</param>
    /// <param name="y">The y-coordinate.</param>
    public EllipticCurvePoint(BigInteger x, BigInteger y)
    {
        this.X = x;
        this.Y = y;
    }

    /// <summary>
    /// Constructs a new <see cref="EllipticCurvePoint"/> with the given x- and y-coordinates
    /// and ensures that the x- and y-coordinates are between 0 and the divisor.
    /// </summary>
    /// <param name="x">The x-coordinate.</param>
    /// <param name="y">The y-coordinate.</param>
    /// <param name="divisor">The divisor used to ensure that the x- and y-coordinates
    /// are between 0 and the divisor.</param>
    /// <exception cref="ArgumentOutOfRangeException">If divisor is zero or negative.</exception>
    public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
    {
        if (divisor <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The divisor argument must be a positive value.");
        }

        this.X = FiniteFieldMath.TrueMod(x, divisor);
        this.Y = FiniteFieldMath.TrueMod(y, divisor);
    }

    /// <summary>
    /// Encodes the X and Y parameters of an <see cref="EllipticCurvePoint"/> as a byte
    /// array.
    /// </summary>
    /// <param name="length">
    /// The total length of the encoded point.
    /// The provided point must be encodeable to the provided length.
    /// The length must be an even number.
    /// Each coordinate takes half of the length.
    /// </param>
    /// <returns>
    /// A byte array representing the encoded point.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Thrown if length is not a positive even number or the
    /// <see cref="EllipticCurvePoint"/> cannot be encoded in the provided length.
    /// </exception>
    public byte[] Encode(int length)
    {
        if (length <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, "Value must be a positive value.");
        }

        if (length % 2 != 0)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, "The argument must always be an even number.");
        }

        var output = new byte[length];
        var halfLength = length / 2;
        byte[] xBytes;
        byte[] yBytes;
        
        try
        {
            xBytes = this.X.ToBigEndianByteArray(halfLength);
            yBytes = this.Y.ToBigEndianByteArray(halfLength);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, "The provided point cannot be encoded with the provided length.");
        }

        Array.Copy(xBytes, 0, output, 0, halfLength);
        Array.Copy(yBytes, 0, output, halfLength, halfLength);

        return output;
    }

    /// <summary>
    /// Creates an <see cref="EllipticCurvePoint"/> from an encoded point.
    /// </summary>
    /// <param name="encodedPoint">
    /// The encoded point. The first half of the array defines the encoded x-coordinate
    /// and the second half defines the encoded y-coordinate.
    /// </param>
    /// <returns>
    /// The decoded point.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// If encodedPoint is null.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// If the provided encoded point has a length that is not even.
    /// </exception>
    public static EllipticCurvePoint Decode(byte[] encodedPoint)
    {
        if (encodedPoint is null)
        {
            throw new ArgumentNullException(nameof(encodedPoint));
        }

        if (encodedPoint.Length % 2 == 1)
        {
            throw new ArgumentOutOfRangeException(nameof(encodedPoint), encodedPoint, "The provided array's length must be an even number.");
        }

        var halfLength = encodedPoint.Length / 2;
        var xBytes = new byte[halfLength];
        var yBytes = new byte[halfLength];

        Array.Copy(encodedPoint, 0, xBytes, 0, halfLength);
        Array.Copy(encodedPoint, halfLength, yBytes, 0, halfLength);

        var x = xBytes.FromBigEndianByteArray();
        var y = yBytes.FromBigEndianByteArray();
        return new EllipticCurvePoint(x, y);
    }

    public bool Equals(EllipticCurvePoint other)
    {
        return this.X == other.X
            && this.Y == other.Y;
    }

    public static bool operator ==(EllipticCurvePoint left, EllipticCurvePoint right)
        => left.Equals(right);

    public static bool operator !=(EllipticCurvePoint left, EllipticCurvePoint right)
        => !left.Equals(right);

    public override bool Equals(object? obj)
        => obj is EllipticCurvePoint point && this.Equals(point);

    public override int GetHashCode()
        => this.X.GetHashCode() ^ this.Y.GetHashCode();

    public override string ToString()
    {
        return $"EllipticCurvePoint {{ X = {this.X}, Y = {this.Y} }}";
    }
}
