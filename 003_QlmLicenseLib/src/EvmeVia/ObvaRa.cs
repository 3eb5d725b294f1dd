using System;
using System.Text;
using System.Numerics;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvmeVia
{
    /// <summary>
    /// Provides elliptic curve signature based cryptographic key generation, validation and signature production and verification
    /// </summary>
    public partial class ObvaRa
    {
        #region Static Constructors

        /// <summary>
        /// Generates a collection of integers representing supported elliptic curve key lengths
        /// </summary>
        public static ReadOnlyCollection<int> SupportedKeyLengths;

        /// <summary>
        /// Generates static members of the ObvaRa class
        /// </summary>
        static ObvaRa()
        {
            // Make a traditional (not readonly) collection 
            var tempList = new List<int>();
            tempList.Add(5);
            tempList.Add(10);
            tempList.Add(16);

            // Make a readonly collection
            SupportedKeyLengths = new ReadOnlyCollection<int>(tempList);
        }

        #endregion

        #region Public Properties

        private readonly EllipticCurveDsa algorithm;

        /// <summary>
        /// Gets the backing signature algorithm
        /// </summary>
        public EllipticCurveDsa Algorithm
        {
            get { return algorithm; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ObvaRa class
        /// </summary>
        /// <param name="keyLength">Cryptographic key length. Can be 5, 10 or 16.</param>
        public ObvaRa(int keyLength = 5)
        {
            if (!SupportedKeyLengths.Contains(keyLength))
            {
                throw new ArgumentOutOfRangeException("keyLength", keyLength,
                    "This library only supports 5, 10 or 16 bit keys.");
            }

            if (keyLength == 5)
            {
                algorithm = ECC5Algorithm();
            }
            else if (keyLength == 16)
            {
                algorithm = ECC16Algorithm();
            }
            else if (keyLength == 10)
            {
                algorithm = ECC10Algorithm();
            }
        }

        /// <summary>
        /// Initializes a new instance of the ObvaRa class using a specified Elliptic Curve DSA algorithm
        /// </summary>
        /// <param name="algorithm">A specified Elliptic Curve DSA algorithm instance</param>
        public ObvaRa(EllipticCurveDsa algorithm)
        {
            if (algorithm == null)
            {
                throw new ArgumentNullException("algorithm");
            }
            this.algorithm = algorithm;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the elliptic curve DSA algorithm used for 5 bit keys
        /// </summary>
        private static EllipticCurveDsa ECC5Algorithm()
        {
            BigInteger prime = new BigInteger(609974289077L);
            BigInteger order = new BigInteger(609972751777L);
            BigInteger curveA = new BigInteger(255468607911L);
            BigInteger generatorX = new BigInteger(387449541599L);
            BigInteger curveB = new BigInteger(619685643);
            BigInteger generatorY = new BigInteger(343490943736L);

            EllipticCurve curve = new EllipticCurve(prime, curveA, curveB);
            EllipticCurvePoint generator = new EllipticCurvePoint(generatorX, generatorY, prime);
            return new EllipticCurveDsa(curve, order, generator, 5);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates a new elliptic curve key pair
        /// </summary>
        /// <param name="privateKey">The generated private key file contents</param>
        /// <param name="publicKey">The generated public key file contents</param>
        public void GenerateKeyPair(out string privateKey, out string publicKey)
        {
            byte[] privateHex;
            byte[] publicHex;

            this.algorithm.GenerateKeyPairHex(out privateHex, out publicHex);

            // Private key
            privateKey = ObvaRaX.ByteArrayToString(privateHex);
            Array.Clear(privateHex, 0, privateHex.Length);

            // Public key
            publicKey = ObvaRaX.ByteArrayToString(publicHex);
        }

        /// <summary>
        /// Loads and validates a cryptographic private key from a given file path
        /// </summary>
        /// <param name="keyFilePath">Path to private key file</param>
        /// <returns>The loaded private key string</returns>
        public string LoadAndValidatePrivateKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            string privateKey = ObvaRaX.LoadKey(this, keyFilePath);
            byte[] privateKeyBytes;
            try
            {
                privateKeyBytes = ObvaRaX.StringToByteArray(privateKey);
            }
            catch (FormatException ex)
            {
                throw new KeyIOException("Ensure the private key is a hex string", ex);
            }

            ObvaRaX.ValidatePrivateKey(algorithm, privateKeyBytes);
            return privateKey;
        }

        /// <summary>
        /// Loads and validates a cryptographic public key from a given file path
        /// </summary>
        /// <param name="keyFilePath">Path to public key file</param>
        /// <returns>The loaded public key string</returns>
        public string LoadAndValidatePublicKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            string publicKey = ObvaRaX.LoadKey(this, keyFilePath);            
            byte[] publicKeyBytes;
            try
            {
                publicKeyBytes = ObvaRaX.StringToByteArray(publicKey);
            }
            catch (FormatException ex)
            {
                throw new KeyIOException("Ensure the public key is a hex string", ex);
            }

            ObvaRaX.ValidatePublicKey(algorithm, publicKeyBytes);
            return publicKey;
        }

        /// <summary>
        /// Generates an elliptic curve signature for the given message using a specified private key
        /// </summary>
        /// <param name="message">The message to sign</param>
        /// <param name="privateKey">The cryptographic private key used to sign the message</param>
        /// <returns>The generated elliptic curve signature</returns>
        public string SignMessage(string message, string privateKey)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            byte[] privateKeyBytes;
            try
            {
                privateKeyBytes = ObvaRaX.StringToByteArray(privateKey);
            }
            catch (FormatException ex)
            {
                throw new KeyIOException("Ensure the private key is a hex string", ex);
            }

            byte[] sha512Hash = ObvaRaX.GenerateMessageHash(Encoding.UTF8.GetBytes(message));

            // Generate and return signature
            string signature = ObvaRaX.ByteArrayToString(algorithm.GenerateSignatureHex(sha512Hash, privateKeyBytes));

            Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);
            return signature;
        }

        /// <summary>
        /// Verifies a signature for the given message using a specified public key
        /// </summary>
        /// <param name="signature">The message signature to verify</param>
        /// <param name="message">The message for which the signature was generated</param>
        /// <param name="publicKey">The cryptographic public key used to verify the message signature</param>
        /// <returns>True if the message signature is valid, otherwise False</returns>
        public bool VerifyMessage(string signature, string message, string publicKey)
        {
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

            byte[] publicKeyBytes;
            byte[] signatureBytes;
            try
            {
                publicKeyBytes = ObvaRaX.StringToByteArray(publicKey);
                signatureBytes = ObvaRaX.StringToByteArray(signature);
            }
            catch (FormatException)
            {
                // invalid data
                return false;
            }

            byte[] messageHash = ObvaRaX.GenerateMessageHash(Encoding.UTF8.GetBytes(message));

            return algorithm.VerifySignatureHex(signatureBytes, messageHash, publicKeyBytes);
        }

        #endregion
    }
}
