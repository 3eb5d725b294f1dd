using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Numerics;

namespace EvmeVia
{
    /// <summary>
    /// Provides elliptic curve key generation, key validation, and message signing and verification
    /// using predefined curves with key lengths of 5, 10, and 16 bytes, or a custom elliptic curve algorithm.
    /// </summary>
    public partial class ObvaRa
    {
        /// <summary>
        /// Supported key lengths (in bytes) for ECKE key generation.
        /// </summary>
        /// <remarks>
        /// These values correspond to predefined elliptic curve parameters.
        /// Only use these specific lengths when creating ObvaRa instances.
        /// </remarks>
        public static ReadOnlyCollection<int> SupportedKeyLengths;
        private readonly EllipticCurveDsa _algorithm;

        static ObvaRa()
        {
            List<int> lengths = new List<int>();
            lengths.Add(5);
            lengths.Add(10);
            lengths.Add(16);
            SupportedKeyLengths = lengths.AsReadOnly();
        }

        private static EllipticCurveDsa CreateFiveByteAlgorithm()
        {
            BigInteger P = 609974289077;
            BigInteger A = 255468607911;
            BigInteger B = 619685643;
            BigInteger Gx = 387449541599;
            BigInteger Gy = 343490943736;
            BigInteger Q = 609972751777;
            EllipticCurve curve = new EllipticCurve(P, A, B);
            EllipticCurvePoint basePoint = new EllipticCurvePoint(Gx, Gy, P);
            int keyLength = 5; // 40 bits
            return new EllipticCurveDsa(curve, Q, basePoint, keyLength);
        }
        private static EllipticCurveDsa CreateTenByteAlgorithm()
        {
            BigInteger P = BigInteger.Parse("202281902893292410896478364717614035969");
            BigInteger A = BigInteger.Parse("254427500067528750842047149328041640954");
            BigInteger B = BigInteger.Parse("289755175039413441810223037472227674160");
            BigInteger Gx = BigInteger.Parse("185635768518856618753295993777691560025");
            BigInteger Gy = BigInteger.Parse("194733112370209675558909337850843661454");
            BigInteger Q = BigInteger.Parse("202281893139127806145209033182289515253");
            EllipticCurve curve = new(P, A, B);
            EllipticCurvePoint basePoint = new(Gx, Gy, P);
            int keyLength = 10; // 80 bits
            return new EllipticCurveDsa(curve, Q, basePoint, keyLength);
        }
        private static EllipticCurveDsa CreateSixteenByteAlgorithm()
        {
            BigInteger P = BigInteger.Parse("204215752682832343319635323614625068231");
            BigInteger A = BigInteger.Parse("177484470885337278465699584684078816935");
            BigInteger B = BigInteger.Parse("224004903631214269609510011686874855070");
            BigInteger Gx = BigInteger.Parse("56339090475935403755996779678812905186");
            BigInteger Gy = BigInteger.Parse("154595327017590628916177097062066134275");
            BigInteger Q = BigInteger.Parse("204212162062944642557468240094091652231");
            EllipticCurve curve = new EllipticCurve(P, A, B);
            EllipticCurvePoint basePoint = new EllipticCurvePoint(Gx, Gy, P);
            int keyLength = 16; // 128 bits
            return new EllipticCurveDsa(curve, Q, basePoint, keyLength);
        }

        /// <summary>
        /// Gets the EllipticCurveDsa algorithm instance being used for key operations.
        /// </summary>
        /// <remarks>
        /// Note: The returned instance is the actual EllipticCurveDsa instance, not a copy.
        /// Be mindful of concurrent access if using this class in multi-threaded scenarios.
        /// </remarks>
        public EllipticCurveDsa Algorithm
        {
            get => _algorithm;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObvaRa"/> class with the
        /// predefined algorithm for the given key length.
        /// </summary>
        /// <param name="keyLength">The key length in bytes; one of <see cref="SupportedKeyLengths"/>.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="keyLength"/> is not a supported key length.
        /// </exception>
        public ObvaRa(int keyLength = 5)
        {
            if (!SupportedKeyLengths.Contains(keyLength))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(keyLength),
                    keyLength,
                    "Key length must be one of the following supported values: 5, 10, 16. " +
                    "For larger key lengths, create an ObvaRa instance by passing an EllipticCurveDsa directly.");
            }

            _algorithm = keyLength switch
            {
                5 => CreateFiveByteAlgorithm(),
                10 => CreateTenByteAlgorithm(),
                16 => CreateSixteenByteAlgorithm(),
                _ => null
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObvaRa"/> class with the specified elliptic curve algorithm.
        /// </summary>
        /// <param name="algorithm">The elliptic curve algorithm to use for key operations.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="algorithm"/> is <c>null</c>.
        /// </exception>
        public ObvaRa(EllipticCurveDsa algorithm)
        {
            if (algorithm == null)
            {
                throw new ArgumentNullException(nameof(algorithm));
            }

            _algorithm = algorithm;
        }

        /// <summary>
        /// Generates a new private and public key pair.
        /// </summary>
        /// <param name="privateKey">When this method returns, contains the Base64-encoded private key.</param>
        /// <param name="publicKey">When this method returns, contains the Base64-encoded public key.</param>
        /// <remarks>
        /// The raw private key bytes are cleared after encoding.
        /// </remarks>
        public void GenerateKeyPair(out string privateKey, out string publicKey)
        {
            Algorithm.GenerateKeyPair(out byte[] priv, out byte[] pub);
            privateKey = Convert.ToBase64String(priv);
            publicKey = Convert.ToBase64String(pub);
            Array.Clear(priv, 0, priv.Length);
        }

        /// <summary>
        /// Loads a private key from a file and validates it.
        /// </summary>
        /// <param name="keyFilePath">The path to the key file containing the encoded key.</param>
        /// <returns>The encoded key if validation succeeds.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="keyFilePath"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="KeyValidationException">
        /// Thrown if the key data is not in a valid format.
        /// </exception>
        public string LoadAndValidatePrivateKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException(nameof(keyFilePath));
            }

            string hexPriv = LoadAndValidateKey(keyFilePath);

            byte[] privateKeyBytes;
            try
            {
                privateKeyBytes = Convert.FromBase64String(hexPriv);
            }
            catch (FormatException ex)
            {
                throw new KeyValidationException("Key file does not contain valid hexadecimal data.", ex);
            }

            Algorithm.ValidatePrivateKey(privateKeyBytes);

            return hexPriv;
        }

        /// <summary>
        /// Loads a public key from a file and validates it.
        /// </summary>
        /// <param name="keyFilePath">The path to the key file containing the encoded key.</param>
        /// <returns>The encoded key if validation succeeds.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="keyFilePath"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="KeyValidationException">
        /// Thrown if the key data is not in a valid format.
        /// </exception>
        public string LoadAndValidatePublicKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException(nameof(keyFilePath));
            }

            string hexPub = LoadAndValidateKey(keyFilePath);

            byte[] publicKeyBytes;
            try
            {
                publicKeyBytes = Convert.FromBase64String(hexPub);
            }
            catch (FormatException ex)
            {
                throw new KeyValidationException("Key file does not contain valid hexadecimal data.", ex);
            }

            Algorithm.ValidatePublicKey(publicKeyBytes);

            return hexPub;
        }

        /// <summary>
        /// Signs a message using the specified private key.
        /// </summary>
        /// <param name="message">The message to sign.</param>
        /// <param name="privateKey">The encoded private key.</param>
        /// <returns>A base64url-encoded signature string.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="message"/> or <paramref name="privateKey"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="KeyValidationException">
        /// Thrown if <paramref name="privateKey"/> is not in a valid format.
        /// </exception>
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
                throw new KeyValidationException("Private key must be valid hexadecimal data.", ex);
            }

            byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(message);
            string signature = Base64UrlEncoder.ToBase64Url(Algorithm.SignData(messageBytes, privateKeyBytes));
            Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);
            return signature;
        }

        /// <summary>
        /// Verifies a signature of a message using a specified public key.
        /// </summary>
        /// <param name="signature">The base64url-encoded signature.</param>
        /// <param name="message">The original message.</param>
        /// <param name="publicKey">The encoded public key.</param>
        /// <returns><c>true</c> if signature is valid; otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="signature"/>, <paramref name="message"/>, or <paramref name="publicKey"/> is <c>null</c>.
        /// </exception>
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
                signatureBytes = Base64UrlEncoder.FromBase64Url(signature);
            }
            catch (FormatException)
            {
                return false;
            }

            byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(message);
            return Algorithm.VerifyData(signatureBytes, messageBytes, publicKeyBytes);
        }
    }
}
