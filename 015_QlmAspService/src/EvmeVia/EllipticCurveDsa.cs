/*
 * Signs and verifies messages over a caller-supplied elliptic curve, subgroup order n and base
 * point G, and creates and checks the keys used for that. Keys and signatures are fixed-width
 * big-endian byte arrays sized from KeyLength: a public key is a point's X then Y, and a signature
 * is c then v. Key generation, signing and verification share one SHA-1 instance and one random
 * generator held by the object, and Dispose releases both. Scalars must lie in 1..n-1 and be
 * coprime to n. Points must be nontrivial curve points that n multiplies to the trivial point.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;

namespace EvmeVia;

public sealed class EllipticCurveDsa : IDisposable
{
    #region Private Properties and Fields

    private readonly EllipticCurve _curve;
    private readonly BigInteger _subgroupOrder;
    private readonly EllipticCurvePoint _basePoint;
    private readonly int _keyLength;
    private readonly int _signatureLength;

    /// <summary>
    /// One generator and one hash instance serve every call on this object and are freed only
    /// through the explicit IDisposable.Dispose.
    /// </summary>
    private RNGCryptoServiceProvider _randomNumberGenerator = new RNGCryptoServiceProvider();
    private SHA1CryptoServiceProvider _sha1 = new SHA1CryptoServiceProvider();

    #endregion
    #region Properties

    public EllipticCurve Curve => _curve;
    public BigInteger SubgroupOrder => _subgroupOrder;
    public EllipticCurvePoint BasePoint => _basePoint;
    public int KeyLength => _keyLength;
    public int SignatureLength => _signatureLength;

    #endregion
    #region Constructors

    /// <summary>
    /// Limiting keyLength to int.MaxValue &gt;&gt;&gt; 3 keeps keyLength * 8 from overflowing as a
    /// shift count. The order must then fit in keyLength * 8 bits, so keyLength 2 allows n up to
    /// 65535.
    /// </summary>
    public EllipticCurveDsa(EllipticCurve curve, BigInteger subgroupOrder, EllipticCurvePoint basePoint, int keyLength)
    {
        if (curve is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(387897));
        if (subgroupOrder <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(387903), subgroupOrder, ResourceStrings.GetMessage(387999));
        if (basePoint.X >= subgroupOrder || basePoint.Y >= subgroupOrder)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(388018), basePoint, ResourceStrings.GetMessage(388061));

        if (keyLength > int.MaxValue >>> 3)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(365605), keyLength, $"{ResourceStrings.GetMessage(368088)}{int.MaxValue}{ResourceStrings.GetMessage(361622)}");

        if (subgroupOrder >= BigInteger.One << keyLength * 8)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(365605), keyLength, ResourceStrings.GetMessage(361645));

        _curve = curve;
        _basePoint = basePoint;
        _subgroupOrder = subgroupOrder;
        _keyLength = keyLength;
        // A signature places c and v side by side, KeyLength bytes each.
        _signatureLength = 2 * keyLength;
    }

    #endregion
    #region Private Methods

    private BigInteger GenerateRandomNumber() => GenerateRandomNumber(null);

    /// <summary>
    /// With no seed the KeyLength + 1 random bytes are used directly. With a seed of exactly
    /// KeyLength bytes, the seed is XORed into the random bytes and the result is hashed, which
    /// leaves 20 bytes.
    /// </summary>
    private BigInteger GenerateRandomNumber(byte[] bytes)
    {
        if (bytes != null && bytes.Length != KeyLength)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(361126), bytes, ResourceStrings.GetMessage(361154));

        var extendedBytes = new byte[KeyLength + 1];

        _randomNumberGenerator.GetBytes(extendedBytes);
        if (bytes != null)
        {
            for (var i = 0; i < KeyLength; ++i)
                extendedBytes[i] ^= bytes[i];

            extendedBytes = _sha1.ComputeHash(extendedBytes);
        }

        // The bytes are read as an unsigned big-endian value, reduced mod n - 1 and raised by one,
        // so the result lies in 1..n-1; with n = 11, a raw value of 25 gives 25 % 10 + 1 = 6.
        return (new BigInteger(extendedBytes, true, true) % (SubgroupOrder - 1)) + 1;
    }

    /// <summary>
    /// Keeps the first KeyLength bytes of the 20-byte SHA-1 digest, so Array.Copy throws when
    /// KeyLength exceeds 20. Shifting right one bit clears the top bit, which keeps the value below
    /// 2^(8*KeyLength-1).
    /// </summary>
    private byte[] ComputeSha1(byte[] message)
    {
        if (message is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(373853));

        var bytes = _sha1.ComputeHash(message);
        var result = new byte[KeyLength];

        Array.Copy(bytes, result, KeyLength);

        return (new BigInteger(result, true, true) >> 1).ToByteArray(KeyLength);
    }

    /// <summary>
    /// When n is prime, the gcd test adds nothing to the range check 0 &lt; s &lt; n.
    /// </summary>
    private bool ValidateScalar(BigInteger scalar)
    {
        return scalar > 0 && scalar < SubgroupOrder && BigInteger.GreatestCommonDivisor(scalar, SubgroupOrder) == 1;
    }

    /// <summary>
    /// Rejects the trivial point and points off the curve, then requires n times the point to be
    /// trivial, so the point's order divides n.
    /// </summary>
    private bool ValidatePoint(EllipticCurvePoint point)
    {
        return point != EllipticCurve.TrivialPoint && Curve.ValidatePoint(point) && Curve.Multiply(point, 1) == point && Curve.Multiply(point, SubgroupOrder) == EllipticCurve.TrivialPoint;
    }

    #endregion
    #region Public Methods

    public void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey)
    {
        // One counter, capped at five, is used up both by scalars the inner loop rejects and by
        // public points rejected at the bottom of the outer loop. A scalar accepted on its first
        // draw leaves the counter unchanged.
        var maxAttempts = 5;
        var attempt = 0;
        var privateScalar = BigInteger.One;
        var publicPoint = EllipticCurve.TrivialPoint;

        while (attempt < maxAttempts)
        {
            try
            {
                do
                {
                    privateScalar = GenerateRandomNumber();
                    if (ValidateScalar(privateScalar))
                        break;
                }
                while (attempt++ < maxAttempts);
            }
            catch (CryptographicException exception)
            {
                throw new KeyGenerationException(ResourceStrings.GetMessage(373887), exception);
            }

            // The inner loop ran out of attempts without accepting a scalar.
            if (attempt >= maxAttempts)
                break;

            publicPoint = Curve.Multiply(BasePoint, privateScalar);
            if (ValidatePoint(publicPoint))
                break;

            attempt++;
        }

        if (attempt >= maxAttempts)
        {
            throw new KeyGenerationException($"{ResourceStrings.GetMessage(376454)}{maxAttempts}{ResourceStrings.GetMessage(376465)}");
        }

        try
        {
            // The scalar is written as signed big-endian, so a value whose top bit is set gets a
            // leading zero byte. GetPublicKey and ValidatePrivateKey read it back with the same
            // signed setting.
            privateKey = privateScalar.ToByteArray(false, true);
        }
        catch (ArgumentOutOfRangeException exception)
        {
            throw new KeyGenerationException(ResourceStrings.GetMessage(376516), exception);
        }

        try
        {
            publicKey = publicPoint.Encode(2 * KeyLength);
        }
        catch (ArgumentOutOfRangeException exception)
        {
            throw new KeyGenerationException(ResourceStrings.GetMessage(376753), exception);
        }
    }

    public byte[] GetPublicKey(byte[] privateKey)
    {
        if (privateKey is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(374954));

        BigInteger privateScalar;
        try
        {
            // Parsing is signed, so a key whose first byte is 0x80 or above becomes negative and
            // fails ValidateScalar.
            privateScalar = new BigInteger(privateKey, false, true);
        }
        catch (FormatException exception)
        {
            throw new KeyException(ResourceStrings.GetMessage(374949), exception);
        }

        if (!ValidateScalar(privateScalar))
            throw new KeyException(ResourceStrings.GetMessage(370083));

        var publicPoint = Curve.Multiply(BasePoint, privateScalar);

        if (!ValidatePoint(publicPoint))
            throw new KeyException(ResourceStrings.GetMessage(370130));

        return publicPoint.Encode(KeyLength * 2);
    }

    /// <summary>
    /// Both keys are validated first, so the parse and Decode below receive well-formed input. The
    /// pair then matches only if d*G equals the decoded point.
    /// </summary>
    public void ValidateKeyPair(byte[] privateKey, byte[] publicKey)
    {
        ValidatePrivateKey(privateKey);

        var privateScalar = new BigInteger(privateKey, false, true);

        ValidatePublicKey(publicKey);

        var publicPoint = EllipticCurvePoint.Decode(publicKey);

        if (!Curve.Multiply(BasePoint, privateScalar).Equals(publicPoint))
            throw new KeyException(ResourceStrings.GetMessage(370215));
    }

    public void ValidatePrivateKey(byte[] value)
    {
        if (value is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(370279));

        BigInteger privateScalar;
        try
        {
            privateScalar = new BigInteger(value, false, true);
        }
        catch (FormatException exception)
        {
            throw new KeyException(ResourceStrings.GetMessage(369245), exception);
        }

        if (!ValidateScalar(privateScalar))
            throw new KeyException(ResourceStrings.GetMessage(369275));
    }

    public void ValidatePublicKey(byte[] value)
    {
        if (value is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(369298));
        // Decode splits the bytes into halves, so this check fixes each coordinate at KeyLength
        // bytes.
        if (value.Length != KeyLength * 2)
            throw new KeyException(ResourceStrings.GetMessage(369325));

        var publicPoint = EllipticCurvePoint.Decode(value);

        if (!ValidatePoint(publicPoint))
            throw new KeyException(ResourceStrings.GetMessage(369368));
    }

    /// <summary>
    /// Computes c = (x(kG) + h) mod n and v = (k - d*c) mod n, where h is the halved hash prefix,
    /// and returns them as c followed by v.
    /// </summary>
    public byte[] Sign(byte[] message, byte[] privateKey)
    {
        if (message is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(369412));
        if (privateKey is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(369439));

        BigInteger privateScalar;
        try
        {
            privateScalar = new BigInteger(privateKey, false, true);
        }
        catch (FormatException exception)
        {
            throw new KeyException(ResourceStrings.GetMessage(369450), exception);
        }

        if (!ValidateScalar(privateScalar))
            throw new KeyException(ResourceStrings.GetMessage(369480));

        var hash = ComputeSha1(message);

        var result = new byte[SignatureLength];
        var hashValue = new BigInteger(hash, true, true);
        // The nonce mixes fresh random bytes with the hash, so signing the same message twice
        // gives different signatures.
        var k = GenerateRandomNumber(hash);
        var point = Curve.Multiply(BasePoint, k);

        var c = point.X;
        c = (c + hashValue) % SubgroupOrder;
        // C# % can return a negative value, so n is added before the second reduction; with k = 3,
        // d*c = 5 and n = 7, (3 - 5) % 7 = -2, and (-2 + 7) % 7 = 5.
        var v = ((k - privateScalar * c) % SubgroupOrder + SubgroupOrder) % SubgroupOrder;

        var cBytes = c.ToByteArray(KeyLength);
        var vBytes = v.ToByteArray(KeyLength);

        Array.Copy(cBytes, 0, result, 0, KeyLength);
        Array.Copy(vBytes, 0, result, KeyLength, KeyLength);

        return result;
    }

    /// <summary>
    /// Null arguments throw. Wrong lengths, an invalid public point, or c or v outside 1..n-1 make
    /// the method return false instead.
    /// </summary>
    public bool Verify(byte[] signature, byte[] message, byte[] publicKey)
    {
        if (signature is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(371787));
        if (message is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(371816));
        if (publicKey is null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(372306));

        if (signature.Length != SignatureLength)
            return false;
        if (publicKey.Length != KeyLength * 2)
            return false;

        var publicPoint = EllipticCurvePoint.Decode(publicKey);
        if (!ValidatePoint(publicPoint))
            return false;

        var hash = new BigInteger(ComputeSha1(message), true, true);

        byte[] cBytes = new byte[KeyLength], vBytes = new byte[KeyLength];

        Array.Copy(signature, 0, cBytes, 0, KeyLength);
        Array.Copy(signature, KeyLength, vBytes, 0, KeyLength);

        var v = new BigInteger(vBytes, true, true);
        var c = new BigInteger(cBytes, true, true);

        if (c < 1 || c >= SubgroupOrder || v < 1 || v >= SubgroupOrder)
            return false;

        // For a genuine signature, vG + cQ = (k - d*c)G + c*d*G = kG, so p has the signer's x and
        // c equals (x + h) mod n.
        var p1 = Curve.Multiply(BasePoint, v);
        var p2 = Curve.Multiply(publicPoint, c);
        var p = Curve.Add(p1, p2);

        return c.Equals((p.X + hash) % SubgroupOrder);
    }

    #endregion
    #region IDisposable Members

    /// <summary>
    /// This is an explicit interface implementation, so callers must cast to IDisposable or use a
    /// using statement to release the hash and the generator.
    /// </summary>
    void IDisposable.Dispose()
    {
        _sha1.Dispose();
        _randomNumberGenerator.Dispose();
    }

    #endregion
}
