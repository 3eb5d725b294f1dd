/*
 * Signs and verifies messages with keys on an EllipticCurve, working in the subgroup of order
 * SubgroupOrder generated by BasePoint. Private keys are DER-encoded integers, and public keys are
 * points encoded in 2 × KeyLength bytes. Signatures are two KeyLength-byte big-endian integers
 * placed back to back. Sign hashes the message with SHA-1, derives a nonce k, and outputs r =
 * x(kG) + e and s = k − d·r modulo the order, and Verify rebuilds kG as sG + rQ and compares. One
 * random generator and one SHA-1 object live for the instance and are released by the explicit
 * Dispose.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

using static System.Numerics.BigInteger;

namespace EvmeVia;

public sealed class EllipticCurveDsa : IDisposable
{
    private RNGCryptoServiceProvider rng = new();
    private SHA1CryptoServiceProvider sha = new();

    private readonly EllipticCurve ellipticCurve;
    private readonly BigInteger order;
    private readonly EllipticCurvePoint generator;
    private readonly int keyByteCount;
    private readonly int signatureByteCount;

    public EllipticCurve Curve => ellipticCurve;

    public BigInteger SubgroupOrder => order;

    public EllipticCurvePoint BasePoint => generator;

    public int KeyLength => keyByteCount;

    public int SignatureLength => signatureByteCount;

    public EllipticCurveDsa(EllipticCurve curve, BigInteger subgroupOrder, EllipticCurvePoint basePoint, int keyLength)
    {
        if (curve is null)
        {
            throw new ArgumentNullException(nameof(curve));
        }

        if (subgroupOrder <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(subgroupOrder), subgroupOrder, "Must be positive.");
        }

        // Only this coordinate bound is checked for the base point; the constructor does not test
        // curve membership.
        if (basePoint.X >= subgroupOrder || basePoint.Y >= subgroupOrder)
        {
            throw new ArgumentOutOfRangeException(nameof(basePoint), basePoint, "Must be a coordinate point.");
        }

        // 2^28 − 1 is the largest length whose bit count, keyLength × 8 = 2,147,483,640, still
        // fits in an int for the shift below.
        if (268435455 < keyLength)
        {
            throw new ArgumentOutOfRangeException(
                nameof(keyLength),
                keyLength,
                $"Must be between zero and {int.MaxValue}, exclusive.");
        }

        // The order must fit in KeyLength bytes: with a length of 20 it has to be below 2^160, so
        // values reduced modulo it encode into KeyLength bytes.
        if (subgroupOrder >= One << (keyLength * 8))
        {
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "Overflow occurred.");
        }

        ellipticCurve = curve;
        keyByteCount = keyLength;
        generator = basePoint;
        signatureByteCount = 2 * keyLength;
        order = subgroupOrder;
    }

    private BigInteger GenerateRandomNumber()
    {
        return GenerateRandomNumber(null);
    }

    private BigInteger GenerateRandomNumber(byte[] mixin)
    {
        if (mixin is not null && mixin.Length != KeyLength)
        {
            throw new ArgumentOutOfRangeException(nameof(mixin), mixin, "Must be the same length as the keys.");
        }

        // The buffer is one byte longer than KeyLength, so before reduction the value spans eight
        // more bits than the order can occupy.
        byte[] randomBytes = new byte[KeyLength + 1];

        rng.GetBytes(randomBytes);

        if (mixin is not null)
        {
            for (int index = 0; index < KeyLength; index++)
            {
                randomBytes[index] = (byte)(randomBytes[index] ^ mixin[index]);
            }

            // With a mixin, the value reduced below is the 20-byte SHA-1 digest rather than the
            // KeyLength + 1 random bytes.
            randomBytes = sha.ComputeHash(randomBytes);
        }

        // Reduces modulo SubgroupOrder − 1 and then adds one, so a remainder of 0 becomes 1 and
        // the top remainder SubgroupOrder − 2 becomes SubgroupOrder − 1.
        return FiniteFieldMath.TrueMod(randomBytes.FromBigEndianByteArray(), SubgroupOrder - 1) + 1;
    }

    /// <summary>
    /// Produces the message number e from the first KeyLength bytes of the SHA-1 digest, shifted
    /// right one bit and re-encoded to KeyLength bytes, so e stays below 2^(8·KeyLength − 1).
    /// KeyLength may not exceed the 20-byte digest, or Array.Copy throws.
    /// </summary>
    private byte[] HashMessage(byte[] message)
    {
        if (message is null)
        {
            throw new ArgumentNullException(nameof(message));
        }

        byte[] hash = sha.ComputeHash(message);
        byte[] truncated = new byte[KeyLength];

        Array.Copy(hash, truncated, KeyLength);

        return (truncated.FromBigEndianByteArray() >> 1).ToBigEndianByteArray(KeyLength);
    }

    private bool IsValidPrivateNumber(BigInteger value)
    {
        // Accepts 1..SubgroupOrder − 1 and also requires no common factor with the order; for a
        // prime order, every value in that range passes.
        return value > 0 && value < SubgroupOrder && GreatestCommonDivisor(value, SubgroupOrder) == 1;
    }

    private bool IsValidPublicPoint(EllipticCurvePoint point)
    {
        // A usable public point is not the neutral element, satisfies the curve equation, is
        // unchanged by multiplication by one, and vanishes when multiplied by the order, so its
        // order divides SubgroupOrder.
        return point != EllipticCurve.TrivialPoint
            && Curve.CheckIsOnCurve(point)
            && Curve.ScalarMultiply(point, 1) == point
            && Curve.ScalarMultiply(point, SubgroupOrder) == EllipticCurve.TrivialPoint;
    }

    public void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey)
    {
        EllipticCurvePoint publicPoint = EllipticCurve.TrivialPoint;
        int counter = 0;
        const int keyPairAttempts = 5;
        BigInteger privateNumber = 1;

        // counter is shared by the inner draw loop and this outer loop, so invalid private numbers
        // and rejected public points together use up the budget of keyPairAttempts.
        while (counter < keyPairAttempts)
        {
            try
            {
                do
                {
                    privateNumber = GenerateRandomNumber();

                    if (IsValidPrivateNumber(privateNumber))
                    {
                        break;
                    }
                }
                while (counter++ < keyPairAttempts);
            }
            catch (CryptographicException e)
            {
                throw new KeyGenerationException("Unable to generate private key.", e);
            }

            if (counter >= keyPairAttempts)
            {
                break;
            }

            publicPoint = Curve.ScalarMultiply(BasePoint, privateNumber);

            if (IsValidPublicPoint(publicPoint))
            {
                break;
            }

            counter++;
        }

        if (counter >= keyPairAttempts)
        {
            throw new KeyGenerationException($"Failed to generate key pair in {keyPairAttempts} attempts.");
        }

        try
        {
            // An out-of-range encoding of either key is reported as a KeyGenerationException.
            privateKey = privateNumber.EncodeToDer();
        }
        catch (ArgumentOutOfRangeException e)
        {
            throw new KeyGenerationException("Unable to encode private key.", e);
        }

        try
        {
            publicKey = publicPoint.Encode(2 * KeyLength);
        }
        catch (ArgumentOutOfRangeException e)
        {
            throw new KeyGenerationException("Unable to encode public key.", e);
        }
    }

    /// <summary>
    /// Recomputes d·BasePoint from a DER-encoded private key, checking both the number and the
    /// point, and encodes the result at the same width as GenerateKeyPair.
    /// </summary>
    public byte[] GetPublicKey(byte[] privateKey)
    {
        if (privateKey is null)
        {
            throw new ArgumentNullException(nameof(privateKey));
        }

        BigInteger privateNumber;
        
        try
        {
            privateNumber = privateKey.DecodeFromDer();
        }
        catch (FormatException e)
        {
            throw new KeyValidationException("Unable to decode private key.", e);
        }

        if (IsValidPrivateNumber(privateNumber) is false)
        {
            throw new KeyValidationException("Private key either not integer, negative, or zero.");
        }

        EllipticCurvePoint publicPoint = Curve.ScalarMultiply(BasePoint, privateNumber);

        if (IsValidPublicPoint(publicPoint) is false)
        {
            throw new KeyValidationException("Public key not on curve.");
        }

        return publicPoint.Encode(KeyLength * 2);
    }

    public void ValidateKeyPair(byte[] privateKey, byte[] publicKey)
    {
        // Validation runs before the decode below, so a malformed private key surfaces as a
        // KeyValidationException rather than a FormatException.
        ValidatePrivateKey(privateKey);

        BigInteger privateNumber = privateKey.DecodeFromDer();

        ValidatePublicKey(publicKey);

        if (EllipticCurvePoint.Decode(publicKey) != Curve.ScalarMultiply(BasePoint, privateNumber))
        {
            throw new KeyValidationException("Keys do not match.");
        }
    }

    public void ValidatePrivateKey(byte[] value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        BigInteger privateNumber;

        try
        {
            privateNumber = value.DecodeFromDer();
        }
        catch (FormatException e)
        {
            throw new KeyValidationException("Unable to decode private key.", e);
        }

        if (IsValidPrivateNumber(privateNumber) is false)
        {
            throw new KeyValidationException("Private key either not integer, negative, or zero.");
        }
    }

    public void ValidatePublicKey(byte[] value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // The length is checked before decoding, so Decode only receives a buffer of the expected
        // size.
        if (value.Length != KeyLength * 2)
        {
            throw new KeyValidationException("Public key is not 2 keys long.");
        }

        EllipticCurvePoint publicPoint = EllipticCurvePoint.Decode(value);

        if (IsValidPublicPoint(publicPoint) is false)
        {
            throw new KeyValidationException("Public key not on curve.");
        }
    }

    public byte[] Sign(byte[] message, byte[] privateKey)
    {
        if (message is null)
        {
            throw new ArgumentNullException(nameof(message));
        }

        if (privateKey is null)
        {
            throw new ArgumentNullException(nameof(privateKey));
        }

        BigInteger privateNumber;

        try
        {
            privateNumber = privateKey.DecodeFromDer();
        }
        catch (FormatException e)
        {
            throw new KeyValidationException("Unable to decode private key.", e);
        }

        if (IsValidPrivateNumber(privateNumber) is false)
        {
            throw new KeyValidationException("Private key either not integer, negative, or zero.");
        }

        byte[] hash = HashMessage(message);
        BigInteger messageNumber = hash.FromBigEndianByteArray();

        // The message hash is passed as the mixin, so the nonce depends on both fresh randomness
        // and the message, and a new random draw gives a different signature for the same message
        // and key.
        BigInteger nonce = GenerateRandomNumber(hash);

        EllipticCurvePoint nonceDot = Curve.ScalarMultiply(BasePoint, nonce);

        BigInteger sig1 = nonceDot.X;

        sig1 = FiniteFieldMath.TrueMod(sig1 + messageNumber, SubgroupOrder);

        // s = k − d·r mod order; Verify relies on sG + rQ = (k − dr)G + r·dG = kG.
        BigInteger sig2 = FiniteFieldMath.TrueMod(nonce - privateNumber * sig1, SubgroupOrder);

        byte[] signature = new byte[SignatureLength];
        byte[] signatureComponent1 = sig1.ToBigEndianByteArray(KeyLength);
        byte[] signatureComponent2 = sig2.ToBigEndianByteArray(KeyLength);

        Array.Copy(signatureComponent1, 0, signature, 0, KeyLength);
        Array.Copy(signatureComponent2, 0, signature, KeyLength, KeyLength);

        return signature;
    }

    /// <summary>
    /// Wrong lengths, invalid public points and out-of-range components return false; only null
    /// arguments throw.
    /// </summary>
    public bool Verify(byte[] signature, byte[] message, byte[] publicKey)
    {
        if (signature is null)
        {
            throw new ArgumentNullException(nameof(signature));
        }

        if (message is null)
        {
            throw new ArgumentNullException(nameof(message));
        }

        if (publicKey is null)
        {
            throw new ArgumentNullException(nameof(publicKey));
        }

        if (signature.Length != SignatureLength)
        {
            return false;
        }

        if (publicKey.Length != KeyLength * 2)
        {
            return false;
        }

        EllipticCurvePoint publicPoint = EllipticCurvePoint.Decode(publicKey);

        if (IsValidPublicPoint(publicPoint) is false)
        {
            return false;
        }

        BigInteger messageNumber = HashMessage(message).FromBigEndianByteArray();

        byte[] component1 = new byte[KeyLength], component2 = new byte[KeyLength];

        Array.Copy(signature, 0, component1, 0, KeyLength);
        Array.Copy(signature, KeyLength, component2, 0, KeyLength);

        BigInteger sig1 = component1.FromBigEndianByteArray();
        BigInteger sig2 = component2.FromBigEndianByteArray();

        // Both components must lie in 1..SubgroupOrder − 1.
        if (sig1 < 1 || sig1 >= SubgroupOrder || sig2 < 1 || sig2 >= SubgroupOrder)
        {
            return false;
        }

        // Example with order 7, d = 3, k = 5 and r = 2: Sign gave s = 5 − 6 ≡ 6, and here 6G +
        // 2·(3G) = 12G = 5G = kG, so its x-coordinate plus e reproduces r.
        EllipticCurvePoint sigDot = Curve.ScalarMultiply(BasePoint, sig2);
        EllipticCurvePoint sum = Curve.Add(sigDot, Curve.ScalarMultiply(publicPoint, sig1));

        return sig1 == FiniteFieldMath.TrueMod(sum.X + messageNumber, SubgroupOrder);
    }

    /// <summary>
    /// As an explicit interface implementation, this is reached only through an IDisposable
    /// reference or a using statement.
    /// </summary>
    void IDisposable.Dispose()
    {
        sha.Dispose();
        rng.Dispose();
    }
}
