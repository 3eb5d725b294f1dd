using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace EvmeVia
{
	/// <summary>
	/// The overarching class for performing ECDSA functions in EvmeVia. This class does not expose bulk encryption.
	/// </summary>
	public class ObvaRa
	{
		/// <summary>
		/// Key lengths 5, 10 and 16 each map to one fixed curve in the constructor below. A new
		/// entry here also needs a new case in that switch.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<int> SupportedKeyLengths = (new List<int> { 5, 10, 16 }).AsReadOnly();

		readonly EllipticCurveDsa m_dsa;
		public EllipticCurveDsa Algorithm { get { return m_dsa; } }

		#region Algorithm Selection

		/// <summary>
		/// Constructs and returns the signing algorithm used for key length 5.
		/// </summary>
		private static EllipticCurveDsa EC5()
		{
			// Curve parameters fit in ulong at this size and convert implicitly to BigInteger.
			// Changing any of them invalidates every key and signature already issued.
			ulong mod = 609974289077L;
			ulong a = 255468607911L;
			ulong b = 619685643L;
			ulong n = 609972751777L;
			ulong Gx = 387449541599L;
			ulong Gy = 343490943736L;

			var c = new EllipticCurve(mod, a, b);
			var G = new EllipticCurvePoint(Gx, Gy, mod);

			// The last argument to EllipticCurveDsa matches the key length of this curve.
			int variance = 5;

			return new EllipticCurveDsa(c, n, G, variance);
		}

		/// <summary>
		/// Constructs and returns the signing algorithm used for key length 10.
		/// </summary>
		private static EllipticCurveDsa EC10()
		{
			// Values this large exceed ulong, so they are parsed from decimal strings.
			var mod = System.Numerics.BigInteger.Parse("670673823484560646602857");
			var a = System.Numerics.BigInteger.Parse("294175586138592127548025");
			var b = System.Numerics.BigInteger.Parse("157692588856652135887095");
			var n = System.Numerics.BigInteger.Parse("670673823483198248467609");
			var Gx = System.Numerics.BigInteger.Parse("199505273934815213226167");
			var Gy = System.Numerics.BigInteger.Parse("300865503029985369027212");

			var c = new EllipticCurve(mod, a, b);
			var G = new EllipticCurvePoint(Gx, Gy, mod);

			int variance = 10;
			return new EllipticCurveDsa(c, n, G, variance);
		}

		/// <summary>
		/// Constructs and returns the signing algorithm used for key length 16.
		/// </summary>
		private static EllipticCurveDsa EC16()
		{
			// Changing any of these constants invalidates every key and signature made with key
			// length 16.
			var mod = System.Numerics.BigInteger.Parse("18636753470899424717267368289101028251");
			var a = System.Numerics.BigInteger.Parse("4924157677690975656984014015901227914");
			var b = System.Numerics.BigInteger.Parse("4434208659272870834562654492468623764");
			var n = System.Numerics.BigInteger.Parse("18636753470899424725654018551250203571");
			var Gx = System.Numerics.BigInteger.Parse("10792960236928819740372661732448384186");
			var Gy = System.Numerics.BigInteger.Parse("5181516858033828527984019694350509418");

			var c = new EllipticCurve(mod, a, b);
			var G = new EllipticCurvePoint(Gx, Gy, mod);

			int variance = 16;

			return new EllipticCurveDsa(c, n, G, variance);
		}

		/// <summary>
		/// Constructs a new ObvaRa elliptic curve signing algorithm instance.
		/// </summary>

		public ObvaRa(int keyLength = 5)
		{
			// Checking membership before the switch means m_dsa is always assigned once the switch
			// finishes.
			if (!SupportedKeyLengths.Contains(keyLength))
				throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "Not a supported key length. Consult SupportedKeyLengths.");

			switch (keyLength)
			{
				case 5:
					m_dsa = EC5();
					break;

				case 10:
					m_dsa = EC10();
					break;

				case 16:
					m_dsa = EC16();
					break;
			}
		}

		public ObvaRa(EllipticCurveDsa algorithm)
		{
			// This constructor accepts any curve, which bypasses the SupportedKeyLengths check.
			if (algorithm == null)
				throw new ArgumentNullException(nameof(algorithm));
			m_dsa = algorithm;
		}

		#endregion

		#region Key Serialization
		/// <summary>
		/// Generates a public/private key pair, encoded in Base-64.
		/// </summary>
		/// <param name="privateKey">The returned private key, Base-64-encoded, can be stored or transmitted (over secure networks) as convenient.</param>
		/// <param name="publicKey">The returned public key, Base-64-encoded, should be openly shared.</param>
		public void GenerateKeyPair(out string privateKey, out string publicKey)
		{
			byte[] privBin, pubBin;
			Algorithm.GenerateKeyPair(out privBin, out pubBin);

			privateKey = Convert.ToBase64String(privBin);
			publicKey = Convert.ToBase64String(pubBin);

			// Wipes the raw private key bytes once they are encoded. The Base-64 string handed to
			// the caller still holds the key.
			Array.Clear(privBin, 0, privBin.Length);
		}

		/// <summary>
		/// Generates a public/private key pair, and writes the Base-64-encoded keys to the specified files.
		/// </summary>
		/// <param name="privateKeyFilePath">The path to the private key file.</param>
		/// <param name="publicKeyFilePath">The path to the public key file.</param>
		public void GenerateAndSaveKeyPair(string privateKeyFilePath, string publicKeyFilePath)
		{
			if (privateKeyFilePath == null)
				throw new ArgumentNullException(nameof(privateKeyFilePath));
			if (publicKeyFilePath == null)
				throw new ArgumentNullException(nameof(publicKeyFilePath));

			string privKey, pubKey;
			// Keys are generated before any file is opened, so a bad path still costs one key
			// generation.
			GenerateKeyPair(out privKey, out pubKey);

			// Private Key
			try
			{

				// File.Create overwrites an existing file. If writing the public key fails, the
				// new private key file may already be on disk.
				using (var fileStream = System.IO.File.Create(privateKeyFilePath))
				using (var writer = new System.IO.StreamWriter(fileStream))
					writer.Write(privKey);

				// Public Key
				using (var fileStream = System.IO.File.Create(publicKeyFilePath))
				using (var writer = new System.IO.StreamWriter(fileStream))
					writer.Write(pubKey);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is System.IO.PathTooLongException || ex is System.IO.DirectoryNotFoundException || ex is NotSupportedException || ex is System.IO.IOException || ex is UnauthorizedAccessException)
			{
				throw new KeyIOException("Error writing the keys to file.", ex);
			}
		}

		/// <summary>
		/// Loads a Base-64-encoded key string from the specified file.
		/// </summary>
		/// <param name="keyFilePath">The file path to load the key from.</param>
		/// <returns>The Base-64-encoded key.</returns>
		public string LoadKey(string keyFilePath)
		{
			if (keyFilePath == null)
				throw new ArgumentNullException(nameof(keyFilePath));

			try
			{
				using (var fileStream = System.IO.File.OpenRead(keyFilePath))
				using (var reader = new System.IO.StreamReader(fileStream))
					return reader.ReadToEnd();
			}
			catch (Exception ex) when (ex is ArgumentException || ex is System.IO.PathTooLongException || ex is System.IO.DirectoryNotFoundException || ex is NotSupportedException || ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is OutOfMemoryException)
			{
				throw new KeyIOException("Error reading the key from file.", ex);
			}
		}

		/// <summary>
		/// Loads and validates a Base-64-encoded private key string from the specified file.
		/// </summary>
		/// <param name="keyFilePath">The file path to load the key from.</param>
		/// <returns>The Base-64-encoded private key.</returns>
		public string LoadAndValidatePrivateKey(string keyFilePath)
		{
			if (keyFilePath == null)
				throw new ArgumentNullException(nameof(keyFilePath));

			var encodedKey = LoadKey(keyFilePath);
			byte[] privKey;
			try
			{
				privKey = Convert.FromBase64String(encodedKey);
			}
			catch (FormatException fe)
			{
				throw new KeyValidationException("The private key is invalid.", fe);
			}

			// Validation runs on the decoded bytes, but the still-encoded string is returned for
			// later signing.
			Algorithm.ValidatePrivateKey(privKey);

			return encodedKey;
		}

		/// <summary>
		/// Loads and validates a Base-64-encoded public key string from the specified file.
		/// </summary>
		/// <param name="keyFilePath">The file path to load the key from.</param>
		/// <returns>The Base-64-encoded public key.</returns>
		public string LoadAndValidatePublicKey(string keyFilePath)
		{
			if (keyFilePath == null)
				throw new ArgumentNullException(nameof(keyFilePath));

			var encodedKey = LoadKey(keyFilePath);
			byte[] pubKey;
			try
			{
				pubKey = Convert.FromBase64String(encodedKey);
			}
			catch (FormatException fe)
			{
				throw new KeyValidationException("The public key is invalid.", fe);
			}

			Algorithm.ValidatePublicKey(pubKey);

			return encodedKey;
		}
		#endregion

		#region Signing/Verification

		/// <summary>
		/// Generates an ASCII-encoded, Base-32-custom-encoded message signature, given the Base-64-encoded private key.
		/// </summary>
		/// <param name="message">The message to sign (in ASCII).</param>
		/// <param name="privateKey">The Base-64-encoded private key to use to sign the message.</param>
		/// <returns>The Base-32-custom-encoded signature.</returns>
		public string SignMessage(string message, string privateKey)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (privateKey == null)
				throw new ArgumentNullException(nameof(privateKey));

			byte[] privBin;
			try
			{
				privBin = Convert.FromBase64String(privateKey);
			}
			catch (FormatException fe)
			{
				throw new KeyValidationException("The private key is not base64-encoded.", fe);
			}

			// Characters outside ASCII become '?', so different non-ASCII messages can produce the
			// same signature.
			var msg = System.Text.Encoding.ASCII.GetBytes(message);
			var sig = Algorithm.Sign(msg, privBin);

			var response = Base32Custom.ToBase32CustomString(sig);

			// Wipes the decoded key bytes after signing. If Sign throws, this line is skipped.
			Array.Clear(privBin, 0, privBin.Length);
			return response;
		}

		/// <summary>
		/// Verifies an ASCII-encoded, Base-32-custom-encoded message signature, given the Base-64-encoded public key.
		/// </summary>
		/// <param name="signature">The Base-32-custom-encoded signature.</param>
		/// <param name="message">The message to sign (in ASCII).</param>
		/// <param name="publicKey">The Base-64-encoded public key to use to sign the message.</param>
		/// <returns>True if the message's signature is valid, false otherwise.</returns>
		public bool VerifyMessage(string signature, string message, string publicKey)
		{
			if (signature == null)
				throw new ArgumentNullException(nameof(signature));
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (publicKey == null)
				throw new ArgumentNullException(nameof(publicKey));

			byte[] pubBin, sigBin;
			try
			{
				pubBin = Convert.FromBase64String(publicKey);
				sigBin = Base32Custom.FromBase32CustomString(signature);
			}
			catch (FormatException)
			{
				return false;
			}

			var msg = System.Text.Encoding.ASCII.GetBytes(message);
			return Algorithm.Verify(sigBin, msg, pubBin);
		}

		#endregion
	}
}
