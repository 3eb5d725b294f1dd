using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

// ReSharper disable once CheckNamespace
namespace IsUtils {
	/// <summary>
	/// <para>IsRSACrypt implements functions that use RSA encryption: key generation, encryption, and signing and verification of XML.</para>
	/// </summary>
	public class IsRSACrypt : IDisposable {
		/// <summary>Enumeration containing the signature algorithm(s) that can be used </summary>
		public enum ESignatureAlgorithm {
			/// <summary>SHA1 </summary>
			[Description("SHA1 Signature")] Sha1 = 1, 
			/// <summary>SHA256 </summary>
			[Description("SHA256 Signature")] Sha256 = 2
		};

		private const int c_expectedPrivateKeyLengthForStrongKey = 3000; ///< <summary>Minimum expected length for a 4096 bit key</summary>
		private const int c_expectedPrivateKeyLengthForMediumKey = 1500; ///< <summary>Minimum expected length for a 2048 bit key</summary>
		private const int c_minimumBitStrengthForStrongerSignature = 4096; ///< <summary>Minimum bit strength for a string key</summary>

		/// <summary>
		/// Method to convert the length of a private key to an appropriate bit strength
		/// </summary>
		/// <param name="prk">The private key</param>
		/// <returns>An integer value representing the bit strength</returns>
		public static int GetBitStrengthFromPrivateKey(string prk) {
			if (string.IsNullOrEmpty(prk)) {
				return 1024;
			}

			if (prk.Length >= c_expectedPrivateKeyLengthForStrongKey) {
				return c_minimumBitStrengthForStrongerSignature;
			}

			if (prk.Length > c_expectedPrivateKeyLengthForMediumKey) {
				return 2048;
			}

			return 1024;
		}

		private string _sPublicKey = string.Empty; ///< Local copy of the public key
		private string _sPrivateKey = string.Empty; ///< Local copy of the private key
		private int _bitStrength = 1024; ///< Bit strength

		private RSACryptoServiceProvider _csp; ///< RSACrypto service provider
		private RSA _cspCng; ///< RSACrypto service provider CNG class (RSA.Create gives the CNG class on Windows)

		/// Default 1024 bit public key used for encryption when no public key has been set
		private const string c_DefaultPublicKey = "<RSAKeyValue>" + "<Modulus>" + 
		"uZsys/30c2wfP4ywq/Paxmztc/+p8vCgMzxHpguP3AMOtbUFMWC8RDhjdzQE5AuNXChVnp9IAs4MNKWMoVwfVLyDXVlVPaFKTPIbDmUMtz/8t0C4TOXcOTMMEPmvKvg8nolHWfdxJeF5jfOdDl/3TNtgATkSUDiT1ltLR6MaG9s=" + 
		"</Modulus><Exponent>AQAB</Exponent>" + "</RSAKeyValue>";

		/// <summary>
		/// Implement an instance of an IS RSA Crypt class
		/// </summary>
		/// <param name="containerName">Container name for the crypto.  Although not used Microsoft requires (or prefers) a container name to use when saving key pairs.</param>
		/// <param name="bitStrength">Specifies the length, in bits, of the asymmetric key</param>
		public IsRSACrypt(string containerName, int bitStrength) {
			_bitStrength = bitStrength;
			CspParameters cspParams = new CspParameters(1);
			if (!string.IsNullOrEmpty(containerName)) {
				cspParams.KeyContainerName = containerName;
			}

			cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
#pragma warning disable CA1416, CA1418
            _csp = new RSACryptoServiceProvider(bitStrength);
            _cspCng = RSA.Create(bitStrength);
            _cspCng.ImportParameters(_csp.ExportParameters(true));
            _csp.PersistKeyInCsp = false;
        }

		/// <summary>
		/// Dispose of instance of IS RSA Crypt class
		/// </summary>
		public void Dispose() {
			if (_csp != null) {
				_csp.PersistKeyInCsp = false;
				_csp.Dispose();
			}
			_cspCng?.Dispose();
		}

		/// <summary>
		/// Property to set the public key
		/// </summary>
		public string PublicKey {
			set {
				_sPublicKey = value;
				_csp.FromXmlString(value);
				_cspCng.FromXmlString(value);
			}
		}

		/// <summary>
		/// Property to set the private key
		/// </summary>
		public string PrivateKey
		{
			set
			{
				_sPrivateKey = value;
				_csp.FromXmlString(value);
				_cspCng.FromXmlString(value);
			}
		}

		/// <summary>
		/// Method to encrypt the passed string
		/// </summary>
		/// <param name="text">The string to be encrypted</param>
		/// <param name="useOAEPPadding">Use optimal asymmetric encryption padding</param>
		/// <returns>The encrypted value in base64 encoding</returns>
		public string Encrypt(string text, bool useOAEPPadding) {
			if (string.IsNullOrEmpty(_sPublicKey) && string.IsNullOrEmpty(_sPrivateKey)) {
				PublicKey = c_DefaultPublicKey;
			}
			byte[] textToEncrypt = new UTF8Encoding().GetBytes(text);
			return Convert.ToBase64String(_csp.Encrypt(textToEncrypt, useOAEPPadding));
		}

		/// <summary>
		/// Method to generate keys for use in encrypting and decrypting using the same key
		/// </summary>
		/// <param name="privateKey">The generated key</param>
		/// <param name="publicKey">The generated public key</param>
		/// <returns>True if successful</returns>
		public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey) {
			bool returnValue = false;
			privateKey = string.Empty;
			publicKey = string.Empty;
			try {
				string privateKeyPair = _csp.ToXmlString(true);
				string publicKeyPair = _csp.ToXmlString(false);
				privateKey = $"{privateKeyPair}";
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(privateKeyPair);
				XmlNode nd = xmlDocument.SelectSingleNode("RSAKeyValue/D");
				string sPrivate = string.Empty;
				if (nd != null) {
					sPrivate = nd.InnerXml;
				}
				publicKey = publicKeyPair;
				returnValue = true;
			}
			catch {
				// ignored
			}

			return returnValue;
		}

		/// <summary>
		/// Method to generate keys for use in encrypting and decrypting using a mix of public and private keys
		/// </summary>
		/// <param name="privateKey">The generated key</param>
		/// <param name="publicKey">The generated public key</param>
		/// <returns>True if successful</returns>
		public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey) {
			bool returnValue = false;
			privateKey = string.Empty;
			publicKey = string.Empty;
			try {
				string privateKeyPair = _csp.ToXmlString(true);
				publicKey = _csp.ToXmlString(false);
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(privateKeyPair);
				XmlNode nd = xmlDocument.SelectSingleNode("RSAKeyValue/Modulus");
				string sModulus = string.Empty;
				if (nd != null) {
					sModulus = nd.InnerXml;
				}
				nd = xmlDocument.SelectSingleNode("RSAKeyValue/D");
				string sPrivate = string.Empty;
				if (nd != null) {
					sPrivate = nd.InnerXml;
				}
				privateKey = $"<PrivateKey><Modulus> {sModulus}</Modulus><Exponent>>{sPrivate}</Exponent></PrivateKey> ";
				returnValue = true;
			}
			catch {
				// ignored
			}

			return returnValue;
		}

		/// <summary>
		/// Method to create private and public keys
		/// </summary>
		/// <param name="privateKey">The private key</param>
		/// <param name="publicKey">The public key</param>
		/// <returns>True if successful</returns>
		public bool GenerateKeys(out string privateKey, out string publicKey) {
			bool returnValue = false;
			privateKey = string.Empty;
			publicKey = string.Empty;
			try {
				privateKey = _csp.ToXmlString(true);
				publicKey = _csp.ToXmlString(false);
				returnValue = true;
			}
			catch {
				// ignored
			}

			return returnValue;
		}

		/// <summary>
		/// Method to sign an XML string
		/// </summary>
		/// <param name="xmlFragment">The XML fragment to sign</param>
		/// <param name="writeBOM">If true, write the BOM</param>
		/// <param name="signatureAlgorithm">Specifies the signature algorithm</param>
		/// <returns>The signed XML string</returns>
		public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm) {
			XmlDocument xmlDocument = new XmlDocument();
			MemoryStream strm = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
			strm.Flush();
			strm.Position = 0;
			xmlDocument.Load(new StreamReader(strm, Encoding.UTF8));
			XmlElement xmlSignature = GetSignedXml(xmlDocument, signatureAlgorithm).GetXml();
			xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xmlSignature, true));
			MemoryStream ms = new MemoryStream();
			Encoding utf8Encoding = new UTF8Encoding(writeBOM);
			XmlTextWriter tw = new XmlTextWriter(ms, utf8Encoding);
			tw.Formatting = Formatting.None;
			xmlDocument.Save(tw);
			byte[] bXml = ms.ToArray();
			return System.Text.Encoding.UTF8.GetString(bXml);
		}

		/// <summary>
		/// Method to verify RSA encrypted data
		/// </summary>
		/// <param name="xmlFragment">The encrypted data</param>
		/// <returns>True if the signature is valid</returns>
		/// <exception cref="CryptographicException">If no signature or more than one signature exists</exception>
		public bool VerifyXml(string xmlFragment) {
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);
			SignedXml signedXml = new SignedXml(xmlDocument);
			XmlNodeList nodeList = xmlDocument.GetElementsByTagName("Signature");
			if (nodeList.Count <= 0) {
				throw new CryptographicException("Verification failed: No Signature was found in the document.");
			}

			if (nodeList.Count >= 2) {
				throw new CryptographicException("Verification failed: More that one signature was found for the document.");
			}

			signedXml.LoadXml((XmlElement)nodeList[0]);
			return signedXml.CheckSignature(_csp);
		}


		/// <summary>
		/// Method to compute the signature for an xml document
		/// </summary>
		/// <param name="xmlDocument">The xml document</param>
		/// <param name="signatureAlgorithm">Specifies the signature algorithm</param>
		/// <returns>The computed signature</returns>
		private SignedXml GetSignedXml(XmlDocument xmlDocument, ESignatureAlgorithm signatureAlgorithm) {
			SignedXml signedXml = new SignedXml(xmlDocument);
			if (signatureAlgorithm == ESignatureAlgorithm.Sha256) {
				CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription),
					"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
				signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
				signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
			} else {
				signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigCanonicalizationUrl;
				signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
			}

			signedXml.AddReference(GetReference(signatureAlgorithm));
			signedXml.SigningKey = _cspCng;
			signedXml.ComputeSignature();
			return signedXml;
		}

		/// <summary>
		/// Creates an instance of the Reference class to use for signing
		/// </summary>
		/// <param name="signatureAlgorithm">Specifies the signature algorithm</param>
		/// <returns>The reference</returns>
		private static Reference GetReference(ESignatureAlgorithm signatureAlgorithm) {
			Reference xmlReference = new Reference();
			xmlReference.Uri = "";
			xmlReference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			if (signatureAlgorithm == ESignatureAlgorithm.Sha256) {
				xmlReference.AddTransform(new XmlDsigExcC14NTransform());
				xmlReference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
			} else {
				xmlReference.DigestMethod = SignedXml.XmlDsigSHA1Url;
			}

			return xmlReference;
		} 
	}
}
#pragma warning restore CA1416, CA1418
