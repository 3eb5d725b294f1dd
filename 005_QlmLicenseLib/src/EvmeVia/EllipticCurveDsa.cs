using System;
using System.Numerics;
using System.Security.Cryptography;

namespace EvmeVia;

/// <summary>
/// Provides methods to perform elliptic curve digital signature algorithm (ECDSA) operations.
/// </summary>
public sealed class EllipticCurveDsa : IDisposable
{
    // Elliptic curve
    private readonly EllipticCurve curve;
    public EllipticCurve Curve => curve;

    // Subgroup order (order of the BasePoint)
    private readonly BigInteger subgroupOrder;
    public BigInteger SubgroupOrder => subgroupOrder;

    // Base point
    private readonly EllipticCurvePoint basePoint;
    public EllipticCurvePoint BasePoint => basePoint;

    // Key length (key length in octets)
    private readonly int keyLength;
    public int KeyLength => keyLength;

    // Signature length (signature length in octets)
    private readonly int signatureLength;
    public int SignatureLength => signatureLength;

    // Random number generator
    private RNGCryptoServiceProvider randomNumberGenerator = new RNGCryptoServiceProvider();

    // SHA1 hash algorithm
    private SHA1CryptoServiceProvider hashAlgorithm = new SHA1CryptoServiceProvider();

    /// <summary>
    /// Initializes a new <see cref="EllipticCurveDsa">EllipticCurveDsa</see> object with the specified <paramref name="curve">curve</paramref>, <paramref name="subgroupOrder">subgroup order</paramref>, <paramref name="basePoint">base point</paramref> and <paramref name="keyLength">key length</paramref>.
    /// </summary>
    public EllipticCurveDsa(EllipticCurve curve, BigInteger subgroupOrder, EllipticCurvePoint basePoint, int keyLength)
    {
        if (curve is null)
        {
            throw new ArgumentNullException(nameof(curve));
        }

        if (subgroupOrder <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(subgroupOrder), subgroupOrder, "Subgroup order must be greater than zero.");
        }

        if (basePoint.X >= subgroupOrder || basePoint.Y >= subgroupOrder)
        {
            throw new ArgumentOutOfRangeException(nameof(basePoint), basePoint, "Base point must be equal to the subgroup order.");
        }

        if (keyLength > 268435455)
        {
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, $"Key length must be less than or equal to {int.MaxValue} octets.");
        }

        if ((BigInteger.One << (keyLength * 8)) <= subgroupOrder)
        {
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "The bit-length of the subgroup order must be less than the bit-length of the key.");
        }

        this.curve = curve;

        this.subgroupOrder = subgroupOrder;

        this.basePoint = basePoint;

        this.keyLength = keyLength;

        signatureLength = 2 * keyLength;
    }

    /// <summary>
    /// Generates a random private key used to generate a public key.
    /// </summary>
    /// <returns>A random private key.</returns>
    /// <exception cref="System.Security.Cryptography.CryptographicException">Thrown if an error occurs in the random number generator.</exception>
    private BigInteger GeneratePrivateKey()
    {
        return GeneratePrivateKey(null);
    }

    /// <summary>
    /// Generates a random private key based upon an input seed.
    /// </summary>
    /// <returns>A random private key.</returns>
    /// <exception cref="System.Security.Cryptography.CryptographicException">Thrown if an error occurs in the random numberg generator.</exception>
    private BigInteger GeneratePrivateKey(byte[] seed)
    {
        if (seed is not null && seed.Length != KeyLength)
        {
            throw new ArgumentOutOfRangeException(nameof(seed), seed, "Seed must be 20 octets.");
        }

        // Buffer one octet longer than the key length
        byte[] buffer = new byte[KeyLength + 1];

        // Generate random number
        randomNumberGenerator.GetBytes(buffer);

        if (seed is not null)
        {
            // Copy the seed into the buffer and apply the XOR operation
            for (int i = 0; i < KeyLength; i++)
            {
                buffer[i] ^= seed[i];
            }

            // Hash the combined buffer
            buffer = hashAlgorithm.ComputeHash(buffer);
        }

        return ((new BigInteger(buffer)) % (SubgroupOrder - 1)) + 1;
    }

    /// <summary>
    /// Uses the pseudo-random function H to map a message M to an octet string of a given length len.
    /// </summary>
    /// <param name="message">The message to map.</param>
    /// <returns>The octet string.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="message">message</paramref> is <c>null</c>.</exception>
    private byte[] H(byte[] message)
    {
        if (message is null)
        {
            throw new ArgumentNullException(nameof(message));
        }

        byte[] hash = hashAlgorithm.ComputeHash(message);

        int length = KeyLength;

        byte[] result = new byte[length];

        Buffer.BlockCopy(hash, 0, result, 0, length);

        return (new BigInteger(result, isUnsigned: true) >> 1).ToByteArray(length, true);
    }

    /// <summary>
    /// Determines whether the specified value is a valid private key.
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <returns><c>true</c> if <paramref name="value">value</paramref> is a valid private key; otherwise, <c>false</c>.</returns>
    private bool IsPrivateKey(BigInteger value)
    {
        return value > 0 && value < SubgroupOrder && BigInteger.GreatestCommonDivisor(value, SubgroupOrder) == 1;
    }

    /// <summary>
    /// Determines whether the specified value is a valid public key (member of curve).
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <returns><c>true</c> if <paramref name="value">value</paramref> is a valid public key; otherwise, <c>false</c>.</returns>
    private bool IsPublicKey(EllipticCurvePoint value)
    {
        return value != EllipticCurve.TrivialPoint && Curve.IsPoint(value) && Curve.Multiply(value, 1) == value && Curve.Multiply(value, SubgroupOrder) == EllipticCurve.TrivialPoint;
    }

    /// <summary>
    /// Generates a random private and public key pair for ECDSA.
    /// </summary>
    /// <param name="privateKey">The private key that is part of the pair.</param>
    /// <param name="publicKey">The public key that is part of the pair.</param>
    /// <exception cref="EvmeVia.KeyGenerationException">Thrown if an error occurs generatg a <paramref name="privateKey">private key</paramref> and <paramref name="publicKey">public key</paramref> pair.</exception>
    public void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey)
    {
        EllipticCurvePoint publicKeyPoint = EllipticCurve.TrivialPoint;

        BigInteger privateKeyPoint = BigInteger.One;

        int tries = 0;

        // 5 times should be more than enough
        int timesToTry = 5;

        do
        {
            try
            {
                do
                {
                    privateKeyPoint = GeneratePrivateKey();
                    if (IsPrivateKey(privateKeyPoint))
                    {
                        break;
                    }
                } while (tries++ < timesToTry);
            }
            catch (CryptographicException x)
            {
                throw new KeyGenerationException("An error occured while generating the private key.", x);
            }

            if (tries >= timesToTry)
            {
                break;
            }

            publicKeyPoint = Curve.Multiply(BasePoint, privateKeyPoint);

            if (IsPublicKey(publicKeyPoint))
            {
                break;
            }

            tries++;
        } while (tries < timesToTry);

        if (tries >= timesToTry)
        {
            throw new KeyGenerationException($"A key pair could not be generated after {timesToTry} tries.");
        }

        try
        {
            privateKey = privateKeyPoint.ToByteArray();
        }
        catch (ArgumentOutOfRangeException x)
        {
            throw new KeyGenerationException("The private key was generated an invalid value for its type.", x);
        }

        try
        {
            publicKey = publicKeyPoint.Encode(2 * KeyLength);
        }
        catch (ArgumentOutOfRangeException x)
        {
            throw new KeyGenerationException("The public key was generated an invalid value for its type.", x);
        }
    }

    /// <summary>
    /// Gets the public key derived from a specified private key.
    /// </summary>
    /// <param name="privateKey">The private key to retrieve the public key from.</param>
    /// <returns>The public key derived from the specified private key.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="privateKey">private key</paramref> is <c>null</c>.</exception>
    /// <exception cref="System.FormatException">Thrown if <paramref name="privateKey">private key</paramref> is not a valid private key point value.</exception>
    /// <exception cref="EvmeVia.KeyException">Thrown if <paramref name="privateKey">private key</paramref> is not valid in type.</exception>
    public byte[] GetPublicKey(byte[] privateKey)
    {
        if (privateKey is null)
        {
            throw new ArgumentNullException(nameof(privateKey));
        }

        BigInteger privateKeyPoint;
        EllipticCurvePoint publicKeyPoint;

        try
        {
            privateKeyPoint = new BigInteger(privateKey);
        }
        catch (FormatException x)
        {
            throw new FormatException("The private key specified was not a valid private key because it was not a valid point.", x);
        }

        if (!IsPrivateKey(privateKeyPoint))
        {
            throw new KeyException("The private key specified was not a valid private key because it was not a member of the subgroup.");
        }

        publicKeyPoint = Curve.Multiply(BasePoint, privateKeyPoint);

        if (!IsPublicKey(publicKeyPoint))
        {
            throw new KeyException("The private key was not viable because the corresponding public key was not a valid point on the curve.");
        }

        return publicKeyPoint.Encode(KeyLength * 2);
    }

    /// <summary>
    /// Determines whether the specified key pair is a valid key pair for this instance of ECDSA.
    /// </summary>
    /// <param name="privateKey">The private key to test.</param>
    /// <param name="publicKey">The public key to test.</param>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="privateKey">private key</paramref> or <paramref name="publicKey">public key</paramref> are <c>null</c>.</exception>
    /// <exception cref="EvmeVia.KeyException">Thrown if the key pair is not valid in context.</exception>
    public void ValidateKeyPair(byte[] privateKey, byte[] publicKey)
    {
        ValidatePrivateKey(privateKey);

        ValidatePublicKey(publicKey);

        EllipticCurvePoint publicKeyPoint = EllipticCurvePoint.Decode(publicKey);

        BigInteger privateKeyPoint = new BigInteger(privateKey);

        if (publicKeyPoint != Curve.Multiply(BasePoint, privateKeyPoint))
        {
            throw new KeyException("The key pair was not viable because the public key was not a valid point on the curve.");
        }
    }

    /// <summary>
    /// Determines whether the specified private key is a valid private key for this instance of ECDSA.
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="value">value</paramref> is <c>null</c>.</exception>
    /// <exception cref="System.FormatException">Thrown if <paramref name="value">value</paramref> is not a valid private key point value.</exception>
    /// <exception cref="EvmeVia.KeyException">Thrown if <paramref name="value">value</paramref> is not valid in context.</exception>
    public void ValidatePrivateKey(byte[] value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        BigInteger privateKeyPoint;

        try
        {
            privateKeyPoint = new BigInteger(value);
        }
        catch (FormatException x)
        {
            throw new FormatException("The private key was not a valid point.", x);
        }

        if (!IsPrivateKey(privateKeyPoint))
        {
            throw new KeyException("The private key was not a valid private key because it was not a member of the subgroup.");
        }
    }

    /// <summary>
    /// Determines whether the specified public key is a valid public key for this instance of ECDSA.
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="value">value</paramref> is <c>null</c>.</exception>
    /// <exception cref="EvmeVia.KeyException">Thrown if <paramref name="value">value</paramref> is not valid in context.</exception>
    public void ValidatePublicKey(byte[] value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        if (value.Length != KeyLength * 2)
        {
            throw new KeyException("The public key was not a valid public key because the key length was incorrect.");
        }

        EllipticCurvePoint publicKeyPoint = EllipticCurvePoint.Decode(value);

        if (!IsPublicKey(publicKeyPoint))
        {
            throw new KeyException("The public key was not a valid public key because it was not a valid point on the curve.");
        }
    }

    // Signs the message with the private key.
    /// <summary>
    /// Returns a signature for the specified <paramref name="message">message</paramref> based upon the specified <paramref name="privateKey">private key</paramref>.
    /// </summary>
    /// <param name="message">The message for which a signature is desired.</param>
    /// <param name="privateKey">The private key to use when signing the message.</param>
    /// <returns>The signature for the specified <paramref name="message">message</paramref> based upon the specified <paramref name="privateKey">private key</paramref>.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="message">message</paramref> or <paramref name="privateKey">private key</paramref> are <c>null</c>.</exception>
    /// <exception cref="System.FormatException">Thrown if <paramref name="privateKey">private key</paramref> is not a valid private key point value.</exception>
    /// <exception cref="EvmeVia.KeyException">Thrown if <paramref name="privateKey">private key</paramref> is not valid in context.</exception>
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

        BigInteger privateKeyPoint;

        try
        {
            privateKeyPoint = new BigInteger(privateKey);
        }
        catch (FormatException x)
        {
            throw new FormatException("The private key was not a valid point.", x);
        }

        if (!IsPrivateKey(privateKeyPoint))
        {
            throw new KeyException("The private key was not a valid private key because it was not a member of the subgroup.");
        }

        byte[] eBits = H(message);

        BigInteger e = new BigInteger(eBits);

        // Generate a random value seeded with the message hash
        BigInteger ri = GeneratePrivateKey(eBits);

        // Generate a random point
        EllipticCurvePoint r = Curve.Multiply(BasePoint, ri);

        BigInteger rBits = r.X;

        rBits = (rBits + e) % SubgroupOrder;

        BigInteger sBits = ((ri - (privateKeyPoint * rBits)) % SubgroupOrder + SubgroupOrder) % SubgroupOrder;

        byte[] signature = new byte[SignatureLength];

        byte[] rSign = rBits.ToByteArray(KeyLength, true);

        byte[] s = sBits.ToByteArray(KeyLength, true);

        Buffer.BlockCopy(rSign, 0, signature, 0, KeyLength);

        Buffer.BlockCopy(s, 0, signature, KeyLength, KeyLength);

        return signature;
    }

    /// <summary>
    /// Returns a value indicating whether the signature for the specified <paramref name="message">message</paramref> is valid based upon the specified <paramref name="publicKey">public key</paramref>.
    /// </summary>
    /// <param name="signature">The signature.</param>
    /// <param name="message">The message.</param>
    /// <param name="publicKey">The public key.</param>
    /// <returns><c>true</c> if the signature is valid; otherwise, <c>false</c>.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="signature">signature</paramref>, <paramref name="message">message</paramref>, or <paramref name="publicKey">public key</paramref> are <c>null</c>.</exception>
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

        EllipticCurvePoint publicKeyPoint = EllipticCurvePoint.Decode(publicKey);

        if (!IsPublicKey(publicKeyPoint))
        {
            return false;
        }

        byte[] eBits = H(message); // Message M
        BigInteger e = new BigInteger(eBits);

        BigInteger sBits, rBits;
        byte[] sSign, rSign;

        rSign = new byte[KeyLength];
        sSign = new byte[KeyLength];
        Buffer.BlockCopy(signature, 0, rSign, 0, KeyLength);
        Buffer.BlockCopy(signature, KeyLength, sSign, 0, KeyLength);

        rBits = new BigInteger(rSign);
        sBits = new BigInteger(sSign);

        if (rBits < 1 || rBits >= SubgroupOrder || sBits < 1 || sBits >= SubgroupOrder)
        {
            return false;
        }

        EllipticCurvePoint v = Curve.Multiply(BasePoint, sBits);

        EllipticCurvePoint vp = Curve.Multiply(publicKeyPoint, rBits);

        EllipticCurvePoint sum = Curve.Add(v, vp);

        return rBits == (sum.X + e) % SubgroupOrder;
    }

    void IDisposable.Dispose()
    {
        hashAlgorithm.Dispose();
        randomNumberGenerator.Dispose();
    }
}
