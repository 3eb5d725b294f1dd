/*
 * Holds one RSA key pair in two providers: the CSP-based object handles encryption, key export and
 * signature checking, and the CNG copy signs XML. The constructor creates or opens the key and
 * copies it into the CNG object, and the key setters load the same XML into both so they stay
 * matched. SignXml parses a fragment, gets a signature from CreateSignedXml, appends it to the
 * root element and serializes the result. VerifyXml checks a document that contains exactly one
 * signature element against the current key.
 */
namespace PelreBex
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Security.Cryptography;
	using System.Security.Cryptography.Xml;
	using System.Text;
	using System.Xml;

	public class IsRSACrypt : IDisposable
	{
		/// <summary>
		/// Chooses the canonicalization, signature and digest methods used by CreateSignedXml and
		/// CreateReference.
		/// </summary>
		public enum ESignatureAlgorithm
		{
			///<summary>SHA1 Signature</summary>
			[Description("SHA1 Signature")]
			Sha1 = 1,

			///<summary>SHA256 Signature</summary>
			[Description("SHA256 Signature")]
			Sha256 = 2
		}


		private const int m_ProviderType = 1;
		private const string m_DefaultXMLKey = "";
		private RSACryptoServiceProvider m_RSACryptoServiceProvider;
		private RSACng m_RSACng;

		private string m_PrivateKey = string.Empty;
		private string m_PublicKey = string.Empty;
		private int m_BitStrength = 1024;
        private string m_XMLKey = StringResources.GetString(50485);

        /// <summary>
        /// Guesses the key size from the length of the XML private key. Null or empty gives 1024,
        /// 3000 or more characters gives 4096, more than 1500 gives 2048, and anything else gives
        /// 1024. For example, a 1600-character key returns 2048.
        /// </summary>
        public static int GetBitStrengthFromPrivateKey(string prk)
        {
            if (string.IsNullOrEmpty(prk))
            {
                return 1024;
            }

            if (prk.Length >= 3000)
            {
                return 4096;
            }

            if (prk.Length > 1500)
            {
                return 2048;
            }

            return 1024;
        }


		public IsRSACrypt(string containerName, int bitStrength)
		{
			this.m_BitStrength = bitStrength;
			// The key lives in the machine key store. With a container name the key is opened from
			// or created in that container; without one, a new key of bitStrength bits is made.
			var csp = new CspParameters(m_ProviderType);

			if (!string.IsNullOrEmpty(containerName))
			{
				csp.KeyContainerName = containerName;
			}

			csp.Flags = CspProviderFlags.UseMachineKeyStore;

			// Create a new instance of the RSACryptoServiceProvider class.
			this.m_RSACryptoServiceProvider = new RSACryptoServiceProvider(bitStrength, csp);
			this.m_RSACng = new RSACng(bitStrength);
			// Copies the private parameters so the CNG signer holds the same key the CSP object
			// uses to encrypt and verify.
			this.m_RSACng.ImportParameters(this.m_RSACryptoServiceProvider.ExportParameters(true));
			// Keeps the key out of the machine container once the provider is released.
			this.m_RSACryptoServiceProvider.PersistKeyInCsp = false;
		}

		public void Dispose()
		{
			if (this.m_RSACryptoServiceProvider != null)
			{
				this.m_RSACryptoServiceProvider.PersistKeyInCsp = false;
				this.m_RSACryptoServiceProvider.Dispose();
			}
			if (this.m_RSACng != null)
			{
				this.m_RSACng.Dispose();
			}
		}

		/// <summary>
		/// Write-only. Loads the XML into both providers so they keep the same key, and a non-empty
		/// value stops Encrypt from loading its default key.
		/// </summary>
		public string PublicKey
		{
			set
			{
				this.m_PublicKey = value;
				m_RSACryptoServiceProvider.FromXmlString(value);
				m_RSACng.FromXmlString(value);
			}
		}

		public string PrivateKey
		{
			set
			{
				this.m_PrivateKey = value;
				m_RSACryptoServiceProvider.FromXmlString(value);
				m_RSACng.FromXmlString(value);
			}
		}


		/// <summary>
		/// When neither key setter has been used, Encrypt first loads m_XMLKey through PublicKey,
		/// which replaces the generated key in both providers. The text is encoded as UTF-8 and the
		/// ciphertext is returned as base64.
		/// </summary>
		public string Encrypt(string text, bool useOAEPPadding)
		{
			// Before encrypting, checks whether a public key is set
			if (string.IsNullOrEmpty(this.m_PublicKey) && string.IsNullOrEmpty(this.m_PrivateKey))
			{
				this.PublicKey = this.m_XMLKey;
			}

			var dataToEncrypt = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(this.m_RSACryptoServiceProvider.Encrypt(dataToEncrypt, useOAEPPadding));
		}

		/// <summary>
		/// The private key output is the full private XML placed into a format string, and the
		/// public key output is the plain public XML. Any exception returns false. privateKey is
		/// assigned before the XML is parsed, so it can be non-empty even when the result is false.
		/// </summary>
		public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
		{
			XmlNode importedNode = null;
			string publicKeyTemp = null;
			var result = false;

			privateKey = string.Empty;
			publicKey = string.Empty;

			try
			{
				var privateXml = this.m_RSACryptoServiceProvider.ToXmlString(true);
				publicKeyTemp = this.m_RSACryptoServiceProvider.ToXmlString(false);
				privateKey = string.Format(StringResources.GetString(51149), privateXml);

				var allNode = new XmlDocument();
				allNode.LoadXml(privateXml);

				importedNode = allNode.SelectSingleNode(StringResources.GetString(51193));
				var modulus = string.Empty;
				if (importedNode != null)
				{
					modulus = importedNode.InnerText;
				}

				publicKey = publicKeyTemp;
				result = true;
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// privateKey is built from the text of two nodes read from the private XML, and a missing
		/// node puts an empty string into the format. publicKey is set before parsing, so it may
		/// hold a value even when the result is false.
		/// </summary>
		public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
		{
			var result = false;

			privateKey = string.Empty;
			publicKey = string.Empty;

			try
			{
				var privateXml = this.m_RSACryptoServiceProvider.ToXmlString(true);
				publicKey = this.m_RSACryptoServiceProvider.ToXmlString(false);

				var allNode = new XmlDocument();
				allNode.LoadXml(privateXml);

				var importedNode = allNode.SelectSingleNode(StringResources.GetString(49786));
				var modulus = string.Empty;
				if (importedNode != null)
				{
					modulus = importedNode.InnerText;
				}

				importedNode = allNode.SelectSingleNode(StringResources.GetString(49774));
				var exponent = string.Empty;
				if (importedNode != null)
				{
					exponent = importedNode.InnerText;
				}

				privateKey = string.Format(StringResources.GetString(49674), modulus, exponent);
				result = true;
			}
			catch
			{
			}

			return result;
		}

		public bool GenerateKeys(out string privateKey, out string publicKey)
		{
			var result = false;
			privateKey = string.Empty;
			publicKey = string.Empty;

			try
			{
				privateKey = this.m_RSACryptoServiceProvider.ToXmlString(true);
				publicKey = this.m_RSACryptoServiceProvider.ToXmlString(false);
				result = true;
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// The signature is appended as the last child of the root element and saved without
		/// indentation. When writeBOM is true, the returned string starts with U+FEFF, because
		/// UTF8.GetString keeps the preamble bytes.
		/// </summary>
		public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm)
		{
			var xmlDoc = new XmlDocument();

			var ms = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
			ms.Flush();
			ms.Position = 0;
			xmlDoc.Load(ms);

			var xmlDigitalSignature = this.CreateSignedXml(xmlDoc, signatureAlgorithm).GetXml();
			xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

			var output = new MemoryStream();
			Encoding encoding = new UTF8Encoding(writeBOM);
			var tx = new XmlTextWriter(output, encoding);
			tx.Formatting = Formatting.None;
			xmlDoc.Save(tx);
			var signedBytes = output.ToArray();

			return Encoding.UTF8.GetString(signedBytes);
		}

		/// <summary>
		/// No matching element and two or more matches each throw. Set PublicKey or PrivateKey to
		/// the signer's key first, since the check uses the CSP object.
		/// </summary>
		public bool VerifyXml(string xmlFragment)
		{
			var xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			var signedXml = new SignedXml(xmlDocument);
			var nodeList = xmlDocument.GetElementsByTagName(StringResources.GetString(65013));

			if (nodeList.Count <= 0)
			{
				throw new Exception(StringResources.GetString(60424));
			}

			if (nodeList.Count >= 2)
			{
				throw new Exception(StringResources.GetString(61439));
			}

			signedXml.LoadXml((XmlElement)nodeList[0]);

			return signedXml.CheckSignature(m_RSACryptoServiceProvider);
		}

		private SignedXml CreateSignedXml(XmlDocument doc, ESignatureAlgorithm signatureAlgorithm)
		{
			var signedXml = new SignedXml(doc);

			if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
			{
				// Registers the SHA-256 description under the signature URI on every call, so
				// SignedXml can create it.
				CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription), StringResources.GetString(61087));
				signedXml.SignedInfo.CanonicalizationMethod = StringResources.GetString(61089);
				signedXml.SignedInfo.SignatureMethod = StringResources.GetString(61087);
			}
			else
			{
				signedXml.SignedInfo.CanonicalizationMethod = StringResources.GetString(61034);
				signedXml.SignedInfo.SignatureMethod = StringResources.GetString(60986);
			}

			signedXml.AddReference(CreateReference(signatureAlgorithm));

			signedXml.SigningKey = this.m_RSACng;

			signedXml.ComputeSignature();

			return signedXml;
		}

		/// <summary>
		/// An empty Uri covers the whole document. The enveloped transform leaves the Signature
		/// element out of the digest, so appending it afterwards doesn't break the digest.
		/// </summary>
		private static Reference CreateReference(ESignatureAlgorithm signatureAlgorithm)
		{
			var reference = new Reference();
			reference.Uri = "";
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

			if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
			{
				reference.AddTransform(new XmlDsigExcC14NTransform());
				reference.DigestMethod = StringResources.GetString(59896);
			}
			else
			{
				reference.DigestMethod = StringResources.GetString(59814);
			}

			return reference;
		}
	}
}
