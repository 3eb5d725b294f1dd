using System;
using System.Numerics;

namespace EvmeVia;

public struct EllipticCurvePoint
{
    private readonly BigInteger _x;

    public readonly BigInteger X => _x;

    private readonly BigInteger _y;

    public readonly BigInteger Y => _y;

    /// <summary>
    /// Initializes a new instance of the <see cref="EllipticCurvePoint"/> structure.
    /// </summary>
    public EllipticCurvePoint(BigInteger x, BigInteger y)
    {
        _y = y;
        _x = x;
    }

    public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
    {
        if (divisor <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(414837), divisor, ResourceStrings.GetMessage(413841));

        _x = x % divisor;
        _y = y % divisor;
    }

    /// <summary>
    /// <para> Encodes the elliptic curve point. </para>
    /// </summary>
    /// <param name="length"> Encoded point length in bytes. </param>
    /// <returns> Byte array with encoded point. </returns>
    public byte[] Encode(int length)
    {
        if (length <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(413966), length, ResourceStrings.GetMessage(414014));

        if (length % 2 is 1)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(413966), length, ResourceStrings.GetMessage(414050));

        var result = new byte[length];
        var flip = length / 2;
        byte[] buffer1, buffer2;

        try
        {
            buffer1 = X.ToByteArray(flip);
            buffer2 = Y.ToByteArray(flip);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(413966), length, ResourceStrings.GetMessage(414121));
        }

        buffer1.CopyTo(result, 0);
        buffer2.CopyTo(result, flip);

        return result;
    }

    /// <summary>
    /// <para> Decodes an elliptic curve point. </para>
    /// </summary>
    /// <param name="encodedPoint"> A byte array containing the elliptic curve point. </param>
    /// <returns> Decoded elliptic curve point. </returns>
    public static EllipticCurvePoint Decode(byte[] encodedPoint)
    {
        if (encodedPoint is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(414598));

        if (encodedPoint.Length % 2 is 1)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(414598), encodedPoint, ResourceStrings.GetMessage(416804));

        var length = encodedPoint.Length / 2;
        var x = new byte[length];
        var y = new byte[length];

        Array.Copy(encodedPoint, 0, x, 0, length);
        Array.Copy(encodedPoint, length, y, 0, length);

        var xpos = new BigInteger(x, true, true);
        var ypos = new BigInteger(y, true, true);

        return new EllipticCurvePoint(xpos, ypos);
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other"> An object to compare with this object. </param>
    /// <returns> True if the current object is equal to the other parameter; otherwise, false. </returns>
    public bool Equals(EllipticCurvePoint other) => X.Equals(other.X) && Y.Equals(other.Y);

    /// <summary>
    /// Overloaded. Indicates whether the values of two specified objects are equal.
    /// </summary>
    public static bool operator ==(EllipticCurvePoint left, EllipticCurvePoint right) => left.X == right.X && left.Y == right.Y;

    /// <summary>
    /// Overloaded. Indicates whether the values of two specified objects are not equal.
    /// </summary>
    public static bool operator !=(EllipticCurvePoint left, EllipticCurvePoint right) => !(left == right);

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <param name="obj"> The object to compare with the current instance. </param>
    /// <returns><see langword="true"/> if the value of the object parameter is equal
    /// to the value of this instance; otherwise, <see langword="false"/>.</returns>
    public override bool Equals(object obj)
    {
        if (obj is not EllipticCurvePoint)
            return false;

        return this == (EllipticCurvePoint)obj;
    }

    public override int GetHashCode()
    {
        return X.GetHashCode() ^ Y.GetHashCode();
    }

    public override string ToString()
    {
        return ResourceStrings.GetMessage(416867) + X.ToString() + ResourceStrings.GetMessage(416880) + Y.ToString() + ResourceStrings.GetMessage(417774);
    }
}
