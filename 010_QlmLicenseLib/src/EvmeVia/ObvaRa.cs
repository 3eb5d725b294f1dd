using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Numerics;
using System.Text;

namespace EvmeVia
{
    /// <summary>
    /// Provides modular arithmetic operations over finite fields.
    /// </summary>
    public static class FiniteFieldMath
    {
        /// <summary>
        /// Computes the modulo operation, mapping negative values into the range of the divisor.
        /// </summary>
        /// <param name="value">The dividend.</param>
        /// <param name="divisor">The modulus.</param>
        /// <returns>The remainder.</returns>
        public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
        {
            if (divisor == 0)
            {
                throw new ArgumentException($"Attempted to compute modulus with divisor {divisor}", nameof(divisor));
            }

            if (value.Sign >= 0)
            {
                return value % divisor;
            }

            BigInteger remainder = value % divisor;
            return remainder < 0 ? (remainder + divisor) % divisor : remainder;
        }

        /// <summary>
        /// Computes modular exponentiation.
        /// </summary>
        /// <param name="value">The base value.</param>
        /// <param name="exponent">The exponent value.</param>
        /// <param name="divisor">The modulus.</param>
        /// <returns>The result of pow(value, exponent) mod divisor.</returns>
        public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
        {
            if (exponent < 0)
            {
                throw new ArgumentException($"Exponent must be non-negative, got: {exponent}", nameof(exponent));
            }

            if (divisor == 0)
            {
                throw new ArgumentException($"Attempted to compute moduli with divisor {divisor}", nameof(divisor));
            }

            if (exponent == 0)
            {
                return 1;
            }

            value = TrueMod(value, divisor);
            return BigInteger.ModPow(value, exponent, divisor);
        }

        /// <summary>
        /// Computes the multiplicative modular inverse.
        /// </summary>
        /// <param name="value">The value whose modular inverse is being computed.</param>
        /// <param name="divisor">The modulus.</param>
        /// <returns>The modular inverse x such that (a * x) % divisor == 1.</returns>
        public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
        {
            if (divisor == 0)
            {
                throw new ArgumentException($"Attempted to compute modular_multiplicative_inverse with divisor {divisor}", nameof(divisor));
            }

            // Computes the modular inverse via Fermat's Little Theorem for a prime divisor
            return TrueModPow(value, divisor - 2, divisor);
        }
    }

    /// <summary>
    /// Provides cryptographic key generation, signing and verification operations.
    /// </summary>
    public class ObvaRa
    {
        /// <summary>
        /// Gets the list of supported key lengths.
        /// </summary>
        public static ReadOnlyCollection<int> SupportedKeyLengths;

        /// <summary>
        /// Selected elliptic curve signing configuration utilized for signing and verification.
        /// </summary>
        private readonly EllipticCurveDsa _algorithm;

        /// <summary>
        /// Gets the active elliptic curve signing parameters.
        /// </summary>
        public EllipticCurveDsa Algorithm => _algorithm;

        static ObvaRa()
        {
            List<int> keyLengths = new List<int>();
            keyLengths.Add(5);
            keyLengths.Add(10);
            keyLengths.Add(16);
            SupportedKeyLengths = new ReadOnlyCollection<int>(keyLengths);
        }

        /// <summary>
        /// Initializes a new instance using the built-in curve for the given key length.
        /// </summary>
        /// <param name="keyLength">The validated key length (must be one of 5, 10, or 16).</param>
        /// <exception cref="ArgumentException">Thrown if keyLength is invalid.</exception>
        public ObvaRa(int keyLength = 5)
        {
            if (!SupportedKeyLengths.Contains(keyLength))
            {
                throw new ArgumentException($"key_length should be 5,10,16. Found {keyLength}", nameof(keyLength));
            }

            if (keyLength == 5)
            {
                this._algorithm = GetEllipticCurveDsaLevel5();
            }
            else if (keyLength == 10)
            {
                this._algorithm = GetEllipticCurveDsaLevel10();
            }
            else if (keyLength == 16)
            {
                this._algorithm = GetEllipticCurveDsaLevel16();
            }
        }

        /// <summary>
        /// Initializes a new instance of the ObvaRa class with custom parameters.
        /// </summary>
        /// <param name="algorithm">The elliptic curve DSA configuration.</param>
        /// <exception cref="ArgumentNullException">Thrown if algorithm is null.</exception>
        public ObvaRa(EllipticCurveDsa algorithm)
        {
            this._algorithm = algorithm ?? throw new ArgumentNullException(nameof(algorithm));
        }

        private static EllipticCurveDsa GetEllipticCurveDsaLevel5()
        {
            BigInteger modulus = 609974289077L;
            BigInteger curveA = 255468607911L;
            BigInteger curveB = 619685643;
            BigInteger primeOrder = 609972751777L;
            BigInteger generatorX = 387449541599L;
            BigInteger generatorY = 343490943736L;

            EllipticCurve curve = new EllipticCurve(modulus, curveA, curveB);
            EllipticCurvePoint generator = new EllipticCurvePoint(generatorX, generatorY, modulus);
            return new EllipticCurveDsa(curve, primeOrder, generator, 5);
        }

        private static EllipticCurveDsa GetEllipticCurveDsaLevel10()
        {
            BigInteger modulus = BigInteger.Parse(StringResources.GetString(113827));
            BigInteger curveA = BigInteger.Parse(StringResources.GetString(113790));
            BigInteger curveB = BigInteger.Parse(StringResources.GetString(113678));
            BigInteger primeOrder = BigInteger.Parse(StringResources.GetString(114609));
            BigInteger generatorX = BigInteger.Parse(StringResources.GetString(114656));
            BigInteger generatorY = BigInteger.Parse(StringResources.GetString(111021));

            EllipticCurve curve = new EllipticCurve(modulus, curveA, curveB);
            EllipticCurvePoint generator = new EllipticCurvePoint(generatorX, generatorY, modulus);
            return new EllipticCurveDsa(curve, primeOrder, generator, 10);
        }

        private static EllipticCurveDsa GetEllipticCurveDsaLevel16()
        {
            BigInteger modulus = BigInteger.Parse(StringResources.GetString(110512));
            BigInteger curveA = BigInteger.Parse(StringResources.GetString(110360));
            BigInteger curveB = BigInteger.Parse(StringResources.GetString(110413));
            BigInteger primeOrder = BigInteger.Parse(StringResources.GetString(110292));
            BigInteger generatorX = BigInteger.Parse(StringResources.GetString(110315));
            BigInteger generatorY = BigInteger.Parse(StringResources.GetString(110398));

            EllipticCurve curve = new EllipticCurve(modulus, curveA, curveB);
            EllipticCurvePoint generator = new EllipticCurvePoint(generatorX, generatorY, modulus);
            return new EllipticCurveDsa(curve, primeOrder, generator, 16);
        }

        /// <summary>
        /// Generates a keypair.
        /// </summary>
        /// <param name="privateKey">The generated private key as an encoded string.</param>
        /// <param name="publicKey">The generated public key as an encoded string.</param>
        public void GenerateKeyPair(out string privateKey, out string publicKey)
        {
            _algorithm.GenerateKeyPair(out byte[] privateKeyBytes, out byte[] publicKeyBytes);

            privateKey = Convert.ToBase64String(privateKeyBytes);
            Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);

            publicKey = Convert.ToBase64String(publicKeyBytes);
        }

        /// <summary>
        /// Reads an existing file containing an encoded private key and performs a validation.
        /// </summary>
        /// <param name="keyFilePath">The file path containing the encoded private key.</param>
        /// <returns>The loaded private key string.</returns>
        public string LoadAndValidatePrivateKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException(nameof(keyFilePath));
            }

            string privateKey = ObvaRaLoader.FetchKeyFile(this, keyFilePath);
            byte[] privateKeyBytes;

            try
            {
                privateKeyBytes = Convert.FromBase64String(privateKey);
            }
            catch (FormatException ex)
            {
                throw new ArgumentException("Invalid hexadecimal string", ex);
            }

            ObvaRaLoader.ValidatePrivateKey(_algorithm, privateKeyBytes);
            return privateKey;
        }

        /// <summary>
        /// Reads an existing file containing an encoded public key and performs a validation.
        /// </summary>
        /// <param name="keyFilePath">The file path containing the encoded public key.</param>
        /// <returns>The loaded public key string.</returns>
        public string LoadAndValidatePublicKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException(nameof(keyFilePath));
            }

            string publicKey = ObvaRaLoader.FetchKeyFile(this, keyFilePath);
            byte[] publicKeyBytes;

            try
            {
                publicKeyBytes = Convert.FromBase64String(publicKey);
            }
            catch (FormatException ex)
            {
                throw new ArgumentException("Invalid hexadecimal string", ex);
            }

            ObvaRaLoader.ValidatePublicKey(_algorithm, publicKeyBytes);
            return publicKey;
        }

        /// <summary>
        /// Signs an input message with the given private key.
        /// </summary>
        /// <param name="message">The message to digitally sign.</param>
        /// <param name="privateKey">The encoded private key string.</param>
        /// <returns>The encoded signature string.</returns>
        public string SignMessage(string message, string privateKey)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (privateKey == null)
            {
                throw new ArgumentNullException(nameof(privateKey));
            }

            byte[] privateKeyBytes;
            try
            {
                privateKeyBytes = Convert.FromBase64String(privateKey);
            }
            catch (FormatException ex)
            {
                throw new ArgumentException("Invalid hexadecimal string", ex);
            }

            byte[] messageBytes = Encoding.UTF8.GetBytes(message);
            string result = EllipticCurveDsa.EncodeSignature(_algorithm.Sign(messageBytes, privateKeyBytes));

            Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);

            return result;
        }

        /// <summary>
        /// Verifies if the signature is correctly matching this instance for the input message.
        /// </summary>
        /// <param name="signature">The encoded signature string.</param>
        /// <param name="message">The message that was signed.</param>
        /// <param name="publicKey">The encoded public key.</param>
        /// <returns>True if signature is valid; otherwise, false.</returns>
        public bool VerifyMessage(string signature, string message, string publicKey)
        {
            if (signature == null)
            {
                throw new ArgumentNullException(nameof(signature));
            }

            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            byte[] publicKeyBytes;
            byte[] signatureBytes;

            try
            {
                publicKeyBytes = Convert.FromBase64String(publicKey);
                signatureBytes = EllipticCurveDsa.DecodeSignature(signature);
            }
            catch (FormatException)
            {
                return false;
            }

            byte[] messageBytes = Encoding.UTF8.GetBytes(message);
            return _algorithm.Verify(signatureBytes, messageBytes, publicKeyBytes);
        }
    }
}
