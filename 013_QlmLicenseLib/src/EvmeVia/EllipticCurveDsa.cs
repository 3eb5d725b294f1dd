/*
 * Signs and verifies byte messages with an elliptic-curve scheme over a curve, base point and
 * subgroup order that the constructor checks once. Private keys are random scalars below the order
 * and coprime to it. Public keys are the scalar times the base point, encoded as two fixed-width
 * coordinates. Sign hashes the message with SHA-1, builds a nonce from fresh randomness mixed with
 * that digest, and writes r and s one after the other; Verify rebuilds the nonce point from s and
 * r and compares. The instance owns its RNG and hash object, which are released only through the
 * explicit IDisposable.Dispose.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;

namespace EvmeVia
{
    public sealed class EllipticCurveDsa : IDisposable
    {
        private readonly EllipticCurve curve;

        private readonly BigInteger subgroupOrder;

        private readonly EllipticCurvePoint basePoint;

        /// <summary>
        /// Width in bytes of one scalar or one point coordinate; public keys are twice this width
        /// and signatures hold two fields of it.
        /// </summary>
        private readonly int keyLength;

        private readonly int signatureLength;

        public EllipticCurve Curve => curve;

        public BigInteger SubgroupOrder => subgroupOrder;

        public EllipticCurvePoint BasePoint => basePoint;

        public int KeyLength => keyLength;

        public int SignatureLength => signatureLength;

        /// <summary>
        /// Owned by this instance and used by every call to GeneratePrivateKey, which Sign also
        /// calls for its nonce.
        /// </summary>
        private RandomNumberGenerator rng = RandomNumberGenerator.Create();

        /// <summary>
        /// Used by ComputeMessageDigest; SHA-1 yields 20 bytes, and the digest is cut to KeyLength
        /// of them.
        /// </summary>
        private HashAlgorithm hashAlgorithm = SHA1.Create();

        public EllipticCurveDsa(EllipticCurve curve, BigInteger subgroupOrder, EllipticCurvePoint basePoint, int keyLength)
        {
            if (curve == null)
            {
                throw new ArgumentNullException("curve");
            }

            if (subgroupOrder == 0L)
            {
                throw new ArgumentOutOfRangeException("subgroupOrder", subgroupOrder, "Must be non-zero.");
            }

            // Multiplying the base point by the order must give TrivialPoint, so that scalars act
            // modulo subgroupOrder.
            if (EllipticCurve.Multiply(curve, basePoint, subgroupOrder) != EllipticCurve.TrivialPoint)
            {
                throw new ArgumentOutOfRangeException("basePoint", basePoint, "Must have order equal to the order of the subgroup it generates.");
            }

            // Keeps the keyLength * 8 below from overflowing int.
            if (keyLength > int.MaxValue / 8)
            {
                throw new ArgumentOutOfRangeException("keyLength", keyLength, $"Elliptic Curve Digital Signature Algorithm does not support keys of more than {int.MaxValue} bits in length.");
            }

            // The order must fit in keyLength bytes, so every scalar below it has a fixed-width
            // encoding; for keyLength 20 the order must be below 2^160.
            if (subgroupOrder >= BigInteger.Pow(2, keyLength * 8))
            {
                throw new ArgumentOutOfRangeException("keyLength", keyLength, $"Order of subgroup exceeds maximum value for keys of {keyLength} bytes in length.");
            }

            this.curve = curve;
            this.subgroupOrder = subgroupOrder;
            this.basePoint = basePoint;
            this.keyLength = keyLength;
            signatureLength = 2 * keyLength;
        }

        private BigInteger GeneratePrivateKey() => GeneratePrivateKey(null);

        /// <summary>
        /// Rejection sampling draws random bytes, optionally XORs in entropy, masks them to the
        /// order's bit length and retries until the value lies in [1, order). Entropy, when given,
        /// must be exactly KeyLength bytes long, and only the first min(bytes.Length, KeyLength) of
        /// its bytes are mixed in.
        /// </summary>
        private BigInteger GeneratePrivateKey(byte[] entropy)
        {
            if (entropy != null && entropy.Length != KeyLength)
                throw new ArgumentOutOfRangeException(nameof(entropy), entropy, $"Must be {KeyLength} bytes in length.");

            var bitLength = (int)SubgroupOrder.GetBitLength();

            var bytes = new byte[(bitLength + 7) / 8];

            // For a 161-bit order, bytes has 21 entries and the shift is 168 - 161 = 7, which
            // gives mask 0x01. The last byte is the most significant one in the little-endian read
            // below, so the value stays under 2^161 and a draw is accepted about half the time or
            // more.
            var topMask = (byte)(0xFF >> (8 * bytes.Length - bitLength));

            BigInteger value;

            do
            {
                rng.GetBytes(bytes);

                if (entropy != null)
                {
                    for (int i = 0; i < bytes.Length && i < KeyLength; i++)
                        bytes[i] ^= entropy[i];
                }

                bytes[bytes.Length - 1] &= topMask;

                value = new BigInteger(bytes, isUnsigned: true);

            } while (value.IsZero || value >= SubgroupOrder);

            return value;
        }

        /// <summary>
        /// Takes the first KeyLength bytes of the SHA-1 hash, reads them as an unsigned
        /// little-endian integer and halves that integer, which clears the top bit of a
        /// KeyLength-byte value. Sign and Verify then read the result with the signed BigInteger
        /// constructor.
        /// </summary>
        private byte[] ComputeMessageDigest(byte[] message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            var mdBytes = hashAlgorithm.ComputeHash(message);

            var tdBytes = new byte[KeyLength];

            Buffer.BlockCopy(mdBytes, 0, tdBytes, 0, KeyLength);

            return (new BigInteger(tdBytes, isUnsigned: true) >> 1).ToByteArray(KeyLength);
        }

        /// <summary>
        /// A usable scalar is non-zero, below the order and coprime to it.
        /// </summary>
        private bool PrivateKeyIsValid(BigInteger value) => value != 0L && value < SubgroupOrder && BigInteger.GreatestCommonDivisor(value, SubgroupOrder) == 1L;

        /// <summary>
        /// A public point must differ from TrivialPoint, pass the curve's own check, stay unchanged
        /// when multiplied by 1, and vanish when multiplied by the order, which places it in the
        /// base point's subgroup.
        /// </summary>
        private bool IsValidPublicKey(EllipticCurvePoint value) => value != EllipticCurve.TrivialPoint && Curve.PointMeetsCriteria(value) && EllipticCurve.Multiply(Curve, value, 1) == value && EllipticCurve.Multiply(Curve, value, SubgroupOrder) == EllipticCurve.TrivialPoint;

        public void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey)
        {
            BigInteger privateValue = BigInteger.Zero;

            EllipticCurvePoint publicValue = EllipticCurve.TrivialPoint;

            // One counter covers both rejected private scalars in the inner loop and rejected
            // public points in the outer loop. Whenever the loops end with the counter at
            // maxAttempts or more, the method throws InvalidOperationException instead of
            // returning.
            var attempts = 0;
            var maxAttempts = 5;

            while (attempts < maxAttempts)
            {
                try
                {
                    do
                    {
                        privateValue = GeneratePrivateKey();

                        if (PrivateKeyIsValid(privateValue))
                            break;

                    } while (attempts++ < maxAttempts);
                }
                catch (CryptographicException e)
                {
                    // An RNG failure reaches the caller as KeyGenerationException, not as
                    // CryptographicException.
                    throw new KeyGenerationException("Failed to generate a private key.", e);
                }

                if (attempts >= maxAttempts)
                    break;

                publicValue = EllipticCurve.Multiply(Curve, BasePoint, privateValue);

                if (IsValidPublicKey(publicValue))
                    break;

                attempts++;
            }

            if (attempts >= maxAttempts)
            {
                throw new InvalidOperationException($"Key pair generation failed after {maxAttempts} attempts.");
            }

            try
            {
                // This is the standard variable-length two's-complement encoding, which the signed
                // BigInteger(byte[]) reads in GetPublicKey, ValidatePrivateKey and Sign turn back
                // into the same value.
                privateKey = privateValue.ToByteArray();
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new KeyGenerationException("Failed to generate a valid private key.", e);
            }

            try
            {
                // Fixed width: each coordinate gets KeyLength bytes, the layout that
                // ValidatePublicKey and Verify require.
                publicKey = publicValue.Encode(2 * KeyLength);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new KeyGenerationException("Failed to generate a valid public key.", e);
            }
        }

        /// <summary>
        /// Recomputes privateValue times BasePoint from a key produced by GenerateKeyPair; a bad
        /// scalar or a bad resulting point raises KeyException.
        /// </summary>
        public byte[] GetPublicKey(byte[] privateKey)
        {
            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            BigInteger privateValue;

            try
            {
                privateValue = new BigInteger(privateKey);
            }
            catch (FormatException e)
            {
                throw new KeyException("Failed to decode private key.", e);
            }

            if (!PrivateKeyIsValid(privateValue))
            {
                throw new KeyException("Private key value is not valid.");
            }

            var publicValue = EllipticCurve.Multiply(Curve, BasePoint, privateValue);

            if (!IsValidPublicKey(publicValue))
            {
                throw new KeyException("Failed to compute public key.");
            }

            return publicValue.Encode(KeyLength * 2);
        }

        /// <summary>
        /// Each half is checked on its own first, so a malformed key throws before the decoded
        /// point is compared with privateValue times BasePoint.
        /// </summary>
        public void ValidateKeyPair(byte[] privateKey, byte[] publicKey)
        {
            ValidatePrivateKey(privateKey);

            ValidatePublicKey(publicKey);

            var privateValue = new BigInteger(privateKey);

            var publicValue = EllipticCurvePoint.Decode(publicKey);

            if (publicValue != EllipticCurve.Multiply(Curve, BasePoint, privateValue))
            {
                throw new KeyException("Key pair does not match.");
            }
        }

        public void ValidatePrivateKey(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            BigInteger privateValue;

            try
            {
                privateValue = new BigInteger(value);
            }
            catch (FormatException e)
            {
                throw new KeyException("Failed to decode private key.", e);
            }

            if (!PrivateKeyIsValid(privateValue))
            {
                throw new KeyException("Private key value is not valid.");
            }
        }

        public void ValidatePublicKey(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The length is checked before decoding, so a key of any other width is rejected with
            // KeyException instead of being split at a different midpoint.
            if (value.Length != 2 * KeyLength)
            {
                throw new KeyException($"Invalid key length, expected {2 * KeyLength} bytes, found {value.Length}.");
            }

            var publicValue = EllipticCurvePoint.Decode(value);

            if (!IsValidPublicKey(publicValue))
            {
                throw new KeyException("Public key value is not valid.");
            }
        }

        public byte[] Sign(byte[] message, byte[] privateKey)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (privateKey == null)
                throw new ArgumentNullException("privateKey");

            BigInteger privateValue;

            try
            {
                privateValue = new BigInteger(privateKey);
            }
            catch (FormatException e)
            {
                throw new KeyException("Failed to decode private key.", e);
            }

            if (!PrivateKeyIsValid(privateValue))
            {
                throw new KeyException("Private key value is not valid.");
            }

            // The digest goes into r and is also passed as entropy, so it is XORed into the
            // nonce's random bytes.
            var digest = ComputeMessageDigest(message);

            var digestValue = new BigInteger(digest);

            var rand = GeneratePrivateKey(digest);

            // With nonce k and private scalar d, X = k·G; then r = (X.x + e) mod order and s = (k
            // − d·r) mod order, where e is the digest value.
            var X = EllipticCurve.Multiply(Curve, BasePoint, rand);

            var r = (X.X + digestValue) % SubgroupOrder;

            // C# % keeps the sign of the dividend, so adding the order and reducing again maps the
            // result into [0, order). With order 5 and a difference of -7: -7 % 5 = -2, then (-2 +
            // 5) % 5 = 3.
            var s = ((rand - privateValue * r) % SubgroupOrder + SubgroupOrder) % SubgroupOrder;

            // The layout is r in the first KeyLength bytes and s in the next KeyLength bytes.
            var signature = new byte[SignatureLength];

            var rBytes = r.ToByteArray(KeyLength);
            var sBytes = s.ToByteArray(KeyLength);

            Buffer.BlockCopy(rBytes, 0, signature, 0, KeyLength);
            Buffer.BlockCopy(sBytes, 0, signature, KeyLength, KeyLength);

            return signature;
        }

        /// <summary>
        /// Returns false for wrong lengths, an invalid public point, or an r or s outside [1,
        /// order); only null arguments throw.
        /// </summary>
        public bool Verify(byte[] signature, byte[] message, byte[] publicKey)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");

            if (message == null)
                throw new ArgumentNullException("message");

            if (publicKey == null)
                throw new ArgumentNullException("publicKey");

            if (signature.Length != SignatureLength)
                return false; 

            if (publicKey.Length != 2 * KeyLength)
                return false;

            var publicValue = EllipticCurvePoint.Decode(publicKey);

            if (!IsValidPublicKey(publicValue))
                return false;

            var digest = new BigInteger(ComputeMessageDigest(message));

            var r = new Byte[KeyLength];
            var s = new Byte[KeyLength];

            Buffer.BlockCopy(signature, 0, r, 0, KeyLength);
            Buffer.BlockCopy(signature, KeyLength, s, 0, KeyLength);

            var rValue = new BigInteger(r);
            var sValue = new BigInteger(s);

            if ((rValue < 1) || (rValue >= SubgroupOrder))
                return false;

            if ((sValue < 1) || (sValue >= SubgroupOrder))
                return false;

            // With Q = d·G, s·G + r·Q = (k − d·r)·G + r·d·G = k·G, which is the nonce point from
            // Sign. Its x plus the digest therefore gives back r mod order for a signature made
            // with the matching private key.
            var P = EllipticCurve.Add(Curve, EllipticCurve.Multiply(Curve, BasePoint, sValue), EllipticCurve.Multiply(Curve, publicValue, rValue));

            return rValue == (P.X + digest) % SubgroupOrder;
        }

        /// <summary>
        /// This is an explicit implementation, so callers must hold the object as IDisposable, for
        /// example in a using statement, to release the hash and RNG.
        /// </summary>
        void IDisposable.Dispose() { hashAlgorithm.Dispose(); rng.Dispose(); }
    }
}
