/*
 * Implements an elliptic-curve signature scheme whose parameters (curve, subgroup order n, base
 * point G, byte length) are fixed at construction, along with a two-coordinate point type and a
 * small exception hierarchy. Keys and signatures travel as little-endian byte arrays. A private
 * key is an integer d, a public key is d·G encoded as x then y in KeyLength bytes each, and a
 * signature is two KeyLength-byte integers. Public methods that take keys parse them and check
 * them with IsValidPrivateKey or IsValidPublicKey before using them in point arithmetic. Calls on
 * one instance share its random generator and SHA-1 object, which Dispose releases.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Numerics;

namespace EvmeVia
{
    /// <summary>
    /// Signing produces (rho, sigma), where rho = (eta·G).X + s mod n and sigma = eta − d·rho mod
    /// n. Verification computes w·G + r·Q, which equals eta·G when Q = d·G, and checks the same
    /// sum.
    /// </summary>
    public sealed class EllipticCurveDsa : IDisposable
    {
        private readonly EllipticCurve curve;
        private readonly BigInteger subgroupOrder;
        private readonly EllipticCurvePoint basePoint;
        /// <summary>
        /// Byte length of every encoded integer and coordinate. The constructor ensures
        /// 2^(8·keyLength) exceeds the subgroup order, so any value reduced modulo n fits.
        /// </summary>
        private readonly int keyLength;
        private readonly int signatureLength;

        public EllipticCurveDsa(EllipticCurve curve, BigInteger subgroupOrder, EllipticCurvePoint basePoint, int keyLength)
        {
            if (curve == null)
            {
                throw new ArgumentNullException("curve");
            }

            if (subgroupOrder <= 0)
            {
                throw new ArgumentOutOfRangeException("subgroupOrder", subgroupOrder, "The length of the subgroup must be positive.");
            }

            // Only the coordinate values are compared with the order; the constructor does not
            // check whether the point lies on the curve.
            if (basePoint.X >= subgroupOrder ||
                basePoint.Y >= subgroupOrder)
            {
                throw new ArgumentOutOfRangeException("basePoint", basePoint, "subgroupOrder * basePoint or subgroupOrder^2 * basePoint must be the trivial point.");
            }

            // Keeps the keyLength * 8 in the next check from overflowing int.
            if (keyLength > 2147483647 / 8)
            {
                throw new ArgumentOutOfRangeException("keyLength", keyLength, "The key length is too large (" + int.MaxValue + ").");
            }

            // Ensures any integer below subgroupOrder fits in keyLength bytes. With keyLength 2
            // the bound is 65536, so an order of 65536 is rejected and 65535 is accepted. A zero
            // or negative keyLength shifts to 1 or 0, which never exceeds a positive order, so it
            // is rejected as well.
            if ((BigInteger.One << (keyLength * 8)) <= subgroupOrder)
            {
                throw new ArgumentOutOfRangeException("keyLength", keyLength, "The key length is too short for the subgroup order.");
            }

            this.curve = curve;
            this.subgroupOrder = subgroupOrder;
            this.basePoint = basePoint;
            this.keyLength = keyLength;
            // A signature holds two keyLength-byte integers, rho followed by sigma.
            this.signatureLength = 2 * keyLength;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so both objects exist even though
        /// they are declared below it. Key generation, signing and hashing on this instance all
        /// reuse them.
        /// </summary>
        private RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        private SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

        public EllipticCurve Curve
        {
            get { return this.curve; }
        }

        public BigInteger SubgroupOrder
        {
            get { return this.subgroupOrder; }
        }

        public EllipticCurvePoint BasePoint
        {
            get { return this.basePoint; }
        }

        public int KeyLength
        {
            get { return this.keyLength; }
        }

        public int SignatureLength
        {
            get { return this.signatureLength; }
        }

        /// <summary>
        /// Private keys use the unconditioned path: KeyLength + 1 fresh random bytes reduced into
        /// 1..n−1.
        /// </summary>
        private BigInteger GeneratePrivateKey()
        {
            return this.GetRandomHashValue(null);
        }

        private BigInteger GetRandomHashValue(byte[] condition)
        {
            if (condition != null && condition.Length != this.KeyLength)
            {
                throw new ArgumentOutOfRangeException("condition", condition, "The length of the condition must be equal to the key length.");
            }

            // The buffer is one byte longer than KeyLength. Only the first KeyLength bytes are
            // mixed with a condition, so the last byte stays purely random.
            byte[] wellFormedPrivateKey = new byte[this.KeyLength + 1];
            this.rng.GetBytes(wellFormedPrivateKey);
            if (condition != null)
            {
                for (int i = 0; i < this.KeyLength; i++)
                {
                    wellFormedPrivateKey[i] ^= condition[i];
                }

                // When a condition is given, the mixed bytes are replaced by their 20-byte SHA-1
                // digest, so the result depends on both the random bytes and the condition.
                wellFormedPrivateKey = this.sha1.ComputeHash(wellFormedPrivateKey);
            }

            // Reducing modulo n−1 and adding one maps a non-negative value into 1..n−1. For
            // example, with n = 7 a raw value of 20 gives 20 % 6 + 1 = 3. An order of 1 makes the
            // divisor zero and throws DivideByZeroException.
            return wellFormedPrivateKey.GetBigIntegerFromLittleEndian() % (this.SubgroupOrder - 1) + 1;
        }

        /// <summary>
        /// Takes the SHA-1 digest, keeps its first KeyLength bytes, reads them little-endian,
        /// shifts right one bit and writes the result back into KeyLength bytes. SHA-1 digests are
        /// 20 bytes, so a KeyLength above 20 makes BlockCopy throw ArgumentException. The shift
        /// keeps the result below 2^(8·KeyLength−1).
        /// </summary>
        private byte[] ComputeHash(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            byte[] digest = this.sha1.ComputeHash(buffer);
            byte[] truncatedDigest = new byte[this.KeyLength];
            System.Buffer.BlockCopy(digest, 0, truncatedDigest, 0, this.KeyLength);
            return (truncatedDigest.GetBigIntegerFromLittleEndian() >> 1).GetLittleEndian(this.KeyLength);
        }

        private bool IsValidPrivateKey(BigInteger privateKey)
        {
            // Accepts only 0 < d < n with gcd(d, n) = 1. When n is prime, the gcd test rejects
            // nothing beyond the range test.
            return privateKey > 0 && privateKey < this.SubgroupOrder &&
                BigInteger.GreatestCommonDivisor(privateKey, this.SubgroupOrder) == 1;
        }

        private bool IsValidPublicKey(EllipticCurvePoint publicKey)
        {
            // Rejects the trivial point, points the curve reports as invalid, points that
            // multiplying by one changes, and points whose n-fold multiple is not the trivial
            // point.
            return publicKey != EllipticCurve.TrivialPoint &&
                this.Curve.IsValid(publicKey) &&
                this.Curve.Multiply(publicKey, 1) == publicKey &&
                this.Curve.Multiply(publicKey, this.SubgroupOrder) == EllipticCurve.TrivialPoint;
        }

        /// <summary>
        /// Draws private keys until one passes IsValidPrivateKey, then multiplies the base point by
        /// it. It retries while the resulting public key fails IsValidPublicKey.
        /// </summary>
        public void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey)
        {
            BigInteger privateKeyValue = BigInteger.One;
            EllipticCurvePoint publicKeyValue = EllipticCurve.TrivialPoint;
            // A single counter is shared by the inner draw loop and the outer retry loop, so
            // invalid private keys and invalid public keys spend the same budget of five.
            int iteration = 0;
            int maxIteration = 5;
            while (iteration < maxIteration)
            {
                try
                {
                    // The loop condition post-increments. At iteration 4, a failed draw compares 4
                    // < 5, moves to 5 and draws once more; another failure leaves the counter at 6
                    // and exits.
                    do
                    {
                        privateKeyValue = this.GeneratePrivateKey();
                        if (this.IsValidPrivateKey(privateKeyValue))
                        {
                            break;
                        }
                    }
                    while (iteration++ < maxIteration);
                }
                catch (CryptographicException e)
                {
                    throw new KeyGenerationException("Elliptic Curve Cryptography: Failed to get random numbers", e);
                }

                // An exhausted inner loop leaves iteration at or above maxIteration. This break
                // skips the public-key step and reaches the exception below.
                if (iteration >= maxIteration)
                {
                    break;
                }

                publicKeyValue = this.Curve.Multiply(this.BasePoint, privateKeyValue);
                if (this.IsValidPublicKey(publicKeyValue))
                {
                    break;
                }

                iteration++;
            }

            // Any path that leaves the counter at maxIteration or more throws, whatever the last
            // draw produced.
            if (iteration >= maxIteration)
            {
                throw new KeyGenerationException("Elliptic Curve Cryptography: It took too long to generate a key pair. (" + maxIteration + " times)");
            }

            try
            {
                // A range failure from GetLittleEndian is rewrapped as KeyGenerationException, the
                // same type used for random-number failures.
                privateKey = privateKeyValue.GetLittleEndian();
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new KeyGenerationException("Elliptic Curve Cryptography: Failed to get the private key", e);
            }

            try
            {
                // Each coordinate gets KeyLength bytes, which is the total length
                // ValidatePublicKey and Verify require.
                publicKey = publicKeyValue.Encode(2 * this.KeyLength);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new KeyGenerationException("Elliptic Curve Cryptography: Failed to get the public key", e);
            }
        }

        /// <summary>
        /// Recomputes d·G with the same parse and validity checks that Sign uses. A format error
        /// surfaces as KeyIOException and a bad value as KeyValidationException.
        /// </summary>
        public byte[] GetPublicKey(byte[] privateKey)
        {
            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            BigInteger privateKeyValue;

            try
            {
                privateKeyValue = privateKey.GetBigIntegerFromLittleEndian();
            }
            catch (FormatException e)
            {
                throw new KeyIOException("Elliptic Curve Cryptography: Invalid key format", e);
            }

            if (!this.IsValidPrivateKey(privateKeyValue))
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Invalid key value");
            }

            EllipticCurvePoint publicKey = this.Curve.Multiply(this.BasePoint, privateKeyValue);
            if (!this.IsValidPublicKey(publicKey))
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Invalid public key");
            }

            return publicKey.Encode(this.KeyLength * 2);
        }

        /// <summary>
        /// Both keys are checked individually first, so format and range errors surface before the
        /// comparison. The private key is then parsed again, and d·G is compared with the decoded
        /// public key.
        /// </summary>
        public void ValidateKeyPair(byte[] privateKey, byte[] publicKey)
        {
            this.ValidatePrivateKey(privateKey);
            this.ValidatePublicKey(publicKey);
            BigInteger privateKeyValue = privateKey.GetBigIntegerFromLittleEndian();
            if (EllipticCurvePoint.Decode(publicKey) != this.Curve.Multiply(this.BasePoint, privateKeyValue))
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Wrong key pair");
            }
        }

        public void ValidatePrivateKey(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            BigInteger privateKeyValue;
            try
            {
                privateKeyValue = value.GetBigIntegerFromLittleEndian();
            }
            catch (FormatException e)
            {
                throw new KeyIOException("Elliptic Curve Cryptography: Invalid key format", e);
            }

            if (!this.IsValidPrivateKey(privateKeyValue))
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Invalid key value");
            }
        }

        public void ValidatePublicKey(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Length is checked before decoding, so a wrong-sized array yields
            // KeyValidationException rather than an exception from Decode.
            if (value.Length != this.KeyLength * 2)
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Wrong key length");
            }

            EllipticCurvePoint publicKeyValue = EllipticCurvePoint.Decode(value);
            if (!this.IsValidPublicKey(publicKeyValue))
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Invalid key value");
            }
        }

        public byte[] Sign(byte[] message, byte[] privateKey)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            BigInteger privateKeyValue;
            try
            {
                privateKeyValue = privateKey.GetBigIntegerFromLittleEndian();
            }
            catch (FormatException e)
            {
                throw new KeyIOException("Elliptic Curve Cryptography: Invalid key format", e);
            }

            if (!this.IsValidPrivateKey(privateKeyValue))
            {
                throw new KeyValidationException("Elliptic Curve Cryptography: Invalid key value");
            }

            // The digest is KeyLength bytes, which is exactly the condition length
            // GetRandomHashValue requires.
            byte[] digest = this.ComputeHash(message);

            BigInteger s = digest.GetBigIntegerFromLittleEndian();

            // The nonce eta mixes fresh randomness with the message digest and lands in 1..n−1.
            BigInteger eta = this.GetRandomHashValue(digest);
            BigInteger rho = (this.Curve.Multiply(this.BasePoint, eta).X + s) % this.SubgroupOrder;
            // C# % keeps the sign of the dividend, so a negative difference must be lifted. With n
            // = 7, eta = 2, d = 3 and rho = 4: 2 − 12 = −10, −10 % 7 = −3, and adding 7 gives 4.
            BigInteger sigma = (eta - privateKeyValue * rho) % this.SubgroupOrder;
            if (sigma < 0)
            {
                sigma += this.SubgroupOrder;
            }

            // rho fills the first KeyLength bytes and sigma the next, both little-endian. Both are
            // below n, so the constructor's length check guarantees they fit.
            byte[] signature = new byte[this.SignatureLength];

            byte[] r = rho.GetLittleEndian(this.KeyLength);
            byte[] w = sigma.GetLittleEndian(this.KeyLength);

            System.Buffer.BlockCopy(r, 0, signature, 0, this.KeyLength);
            System.Buffer.BlockCopy(w, 0, signature, this.KeyLength, this.KeyLength);
            return signature;
        }

        /// <summary>
        /// Throws only for null arguments. A wrong length, an invalid public key or out-of-range
        /// components all return false.
        /// </summary>
        public bool Verify(byte[] signature, byte[] message, byte[] publicKey)
        {
            //Arguments
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (publicKey == null)
            {
                throw new ArgumentNullException("publicKey");
            }

            //Check lengths
            if (signature.Length != this.SignatureLength)
            {
                return false;
            }

            if (publicKey.Length != this.KeyLength * 2)
            {
                return false;
            }

            //Decode public key
            EllipticCurvePoint publicKeyValue = EllipticCurvePoint.Decode(publicKey);

            //Check public key
            if (!this.IsValidPublicKey(publicKeyValue))
            {
                return false;
            }

            //Compute hash
            BigInteger s = this.ComputeHash(message).GetBigIntegerFromLittleEndian();

            //Decode signature
            byte[] rInBytes = new byte[this.KeyLength];
            // The signature is split in the order Sign wrote it: r comes from the first half and w
            // from the second.
            byte[] wInBytes = new byte[this.KeyLength];

            System.Buffer.BlockCopy(signature, 0, rInBytes, 0, this.KeyLength);
            System.Buffer.BlockCopy(signature, this.KeyLength, wInBytes, 0, this.KeyLength);

            BigInteger r = rInBytes.GetBigIntegerFromLittleEndian();
            BigInteger w = wInBytes.GetBigIntegerFromLittleEndian();

            // Both components must lie in 1..n−1, so a zero or an oversized value fails before any
            // point arithmetic.
            if (r <= 0 || r >= this.SubgroupOrder ||
                w <= 0 || w >= this.SubgroupOrder)
            {
                return false;
            }

            //Verify the signature
            EllipticCurvePoint x = this.Curve.Multiply(this.BasePoint, w);
            EllipticCurvePoint y = this.Curve.Multiply(publicKeyValue, r);
            EllipticCurvePoint u = this.Curve.Add(x, y);
            // With a matching key, u equals the eta·G point from signing, so adding the hash
            // reproduces r modulo n.
            return r == (u.X + s) % this.SubgroupOrder;
        }

        /// <summary>
        /// Because this is an explicit implementation, callers reach it only through an IDisposable
        /// reference or a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.sha1.Dispose();
            this.rng.Dispose();
        }
    }

    /// <summary>
    /// An immutable pair of integer coordinates with value equality; the default value is (0, 0).
    /// The encoding puts x then y little-endian, each in half the buffer.
    /// </summary>
    public struct EllipticCurvePoint
    {
        private readonly BigInteger x;
        private readonly BigInteger y;

        /// <summary>
        /// Reduces each coordinate modulo divisor. C# % keeps the sign, so a negative input stays
        /// negative: x = −3 with divisor 7 remains −3.
        /// </summary>
        public EllipticCurvePoint(BigInteger x, BigInteger y, BigInteger divisor)
        {
            if (divisor <= 0)
            {
                throw new ArgumentOutOfRangeException("divisor", divisor, "The divisor must be positive.");
            }

            this.x = x % divisor;
            this.y = y % divisor;
        }

        /// <summary>
        /// Stores the coordinates unreduced; Decode builds its points this way.
        /// </summary>
        public EllipticCurvePoint(BigInteger x, BigInteger y)
        {
            this.x = x;
            this.y = y;
        }

        public BigInteger X
        {
            get { return this.x; }
        }

        public BigInteger Y
        {
            get { return this.y; }
        }

        public byte[] Encode(int length)
        {
            if (length <= 0)
            {
                throw new ArgumentOutOfRangeException("length", length, "The length must be positive.");
            }

            if (length % 2 != 0)
            {
                throw new ArgumentOutOfRangeException("length", length, "The length must be even.");
            }

            byte[] encodedPoint = new byte[length];

            // Each coordinate gets half the length; for example, 64 bytes means 32 for x and 32
            // for y.
            int pointLength = length / 2;
            byte[] xInBytes, yInBytes;
            try
            {
                xInBytes = this.x.GetLittleEndian(pointLength);
                yInBytes = this.y.GetLittleEndian(pointLength);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Rethrown with the overall length so the caller sees which of its own arguments
                // was too small.
                throw new ArgumentOutOfRangeException("length", length, "The length is too short to store the encoded point.");
            }

            System.Buffer.BlockCopy(xInBytes, 0, encodedPoint, 0, pointLength);
            System.Buffer.BlockCopy(yInBytes, 0, encodedPoint, pointLength, pointLength);
            return encodedPoint;
        }

        /// <summary>
        /// The inverse of Encode. It does not check curve membership; the signature methods check
        /// decoded points with IsValidPublicKey.
        /// </summary>
        public static EllipticCurvePoint Decode(byte[] encodedPoint)
        {
            if (encodedPoint == null)
            {
                throw new ArgumentNullException("encodedPoint");
            }

            // An odd length cannot split into two equal coordinate halves.
            if (encodedPoint.Length % 2 == 1)
            {
                throw new ArgumentOutOfRangeException("encodedPoint", encodedPoint, "The length of the encoded point must be even.");
            }

            int pointLength = encodedPoint.Length / 2;
            byte[] xInBytes = new byte[pointLength];
            byte[] yInBytes = new byte[pointLength];

            System.Buffer.BlockCopy(encodedPoint, 0, xInBytes, 0, pointLength);
            System.Buffer.BlockCopy(encodedPoint, pointLength, yInBytes, 0, pointLength);

            BigInteger x = xInBytes.GetBigIntegerFromLittleEndian();
            BigInteger y = yInBytes.GetBigIntegerFromLittleEndian();
            return new EllipticCurvePoint(x, y);
        }

        public bool Equals(EllipticCurvePoint other)
        {
            return this.x == other.x && this.y == other.y;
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
            return obj is EllipticCurvePoint && this.Equals((EllipticCurvePoint)obj);
        }

        public override int GetHashCode()
        {
            // Equal points hash alike, but swapped points such as (a, b) and (b, a) always
            // collide.
            return this.x.GetHashCode() ^ this.y.GetHashCode();
        }

        public override string ToString()
        {
            return "(" + this.x.ToString() + ", " + this.y.ToString() + ")";
        }
    }

    /// <summary>
    /// Common base for the key-related exceptions, so one catch covers generation, format and
    /// validation failures.
    /// </summary>
    [Serializable]
    public class KeyException : Exception
    {
        public KeyException() { }
        public KeyException(string message) : base(message) { }
        public KeyException(string message, Exception innerException) : base(message, innerException) { }
        protected KeyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Thrown by GenerateKeyPair when random bytes fail, the retry budget runs out, or a key cannot
    /// be encoded.
    /// </summary>
    [Serializable]
    public class KeyGenerationException : KeyException
    {
        public KeyGenerationException() { }
        public KeyGenerationException(string message) : base(message) { }
        public KeyGenerationException(string message, Exception innerException) : base(message, innerException) { }
        protected KeyGenerationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Thrown when key bytes cannot be parsed into an integer.
    /// </summary>
    [Serializable]
    public class KeyIOException : KeyException
    {
        public KeyIOException() { }
        public KeyIOException(string message) : base(message) { }
        public KeyIOException(string message, Exception innerException) : base(message, innerException) { }
        protected KeyIOException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Thrown when a parsed key has a wrong length, is out of range, fails the point checks, or
    /// does not match its pair.
    /// </summary>
    [Serializable]
    public class KeyValidationException : KeyException
    {
        public KeyValidationException() { }
        public KeyValidationException(string message) : base(message) { }
        public KeyValidationException(string message, Exception innerException) : base(message, innerException) { }
        protected KeyValidationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
