using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.IO;
using System.Text;

namespace QlmLicenseLib
{
	/// <summary>
	/// An RSA wrapper with methods for signing XML fragments and verifying their XmlDSIG signatures.
	/// 
	/// Public/private keys are expected to be XML fragments as produced by ToXmlString().
	/// </summary>
	internal class QlmRsaCrypt : IDisposable
	{
		private const string ClassName = "QlmRsaCrypt";
		private const int ArrayBase = 1;
		private const string ProductPrefix = "QLM";

		// the main RSA crypto object
		private RSA rsa;

		/// <summary>
		/// Key size based on given key length
		/// </summary>
		/// <param name="prk"></param>
		/// <returns></returns>
		public static int GetKeySize(string prk)
		{
			// Guesses the key size from the length of the key's XML text alone; for example a
			// 500-character fragment gives 2048 and a 300-character one gives 1024.
			if (prk.Length > 700) return 4096;
			if (prk.Length > 400) return 2048;
			return 1024;
		}

		// keys used by this object
		private string publicKey = string.Empty;
		private string privateKey = string.Empty;
		private int keySize = 1024;

		/// <summary>
		/// Creates a default 1024-bit RSA key.
		/// </summary>
		public QlmRsaCrypt()
		{
			Initialize(1024);
		}

		public QlmRsaCrypt(int keySize)
		{
			Initialize(keySize);
		}

		private void Initialize(int keySize)
		{
			this.keySize = keySize;
			rsa = RSA.Create();
			rsa.KeySize = keySize;
		}

		public void Dispose()
		{
			// Clear releases the key material; the object should not be used for signing or
			// verifying after this.
			if (rsa != null) { rsa.Clear(); }
		}

		#region Miscellaneous methods
		/// <summary>
		/// Sets the public RSA key as an XML fragment and loads it into the RSA object.
		/// </summary>
		public string PublicKey
		{
			set
			{
				publicKey = value;
                // Loading the key replaces the key that the constructor generated, and the size
                // set there no longer applies.
                rsa.FromXmlString(value);
			}
		}

		/// <summary>
		/// Sets the private RSA key as an XML fragment and loads it into the RSA object.
		/// </summary>
		public string PrivateKey
		{
			set
			{
				privateKey = value;
                // The public and private setters load into the same RSA object, so whichever is
                // set last is the key used for signing and checking.
                rsa.FromXmlString(value);
			}
		}
		#endregion

		#region Signature verification methods
		/// <summary>
		/// Verifies the given XML fragment containing an XmlDSIG signature against the public key.
		/// </summary>
		/// <param name="xmlFragment">The root-level XML fragment containing an XmlDSIG signature.</param>
		/// <returns>True if the XML fragment was signed by a private key corresponding to the public key; false otherwise.</returns>
		public bool VerifySignature(string xmlFragment)
		{
			XmlNodeList ElementList;
			SignedXml signedXml;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlFragment);

			signedXml = new SignedXml(xmlDoc);

			// find <signature /> element
			ElementList = xmlDoc.GetElementsByTagName(ik.a(7935));
			// Exactly one signature element must be present; none or several throw before any key
			// check is made.
			if (ElementList.Count <= 0)
			{
				throw new CryptographicException(ik.a(7944));
			}
			if (ElementList.Count >= 2)
			{
				throw new CryptographicException(ik.a(8087));
			}

			// let .NET load it in SignedXml
			// this will set the References, CanonicalizationMethod, SignatureMethod and SignatureValue
			// property of the SignedXml object
			signedXml.LoadXml((XmlElement)ElementList[0]);

			bool IsVerified = false;
			try
			{
				// Any exception thrown while checking is logged and the method returns false, so
				// callers only see false for a bad signature, never an exception from this step.
				IsVerified = signedXml.CheckSignature(rsa);
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 5, ik.a(8164), ik.a(8184) + ex.Message + ex.StackTrace);
				// if anything went wrong, assume that the signature is invalid - fail-secure
			}
			return IsVerified;
		}
		#endregion

		#region Signature methods
		/// <summary>
		/// Signs an XML fragment, enveloping the signature in the root node.
		/// </summary>
		/// <param name="xmlFragment">An XML fragment to be signed.</param>
		/// <param name="writeBOM">Writes a BOM to the XML fragment.</param>
		/// <returns>The original fragment with an enveloped <signature /> element.</returns>
		public string SignXml(string xmlFragment, bool writeBOM)
		{
			XmlDocument doc = new XmlDocument();
			MemoryStream inputStream;

			inputStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
			inputStream.Flush();
			inputStream.Position = 0;

			//re-import the XML
			doc.Load(inputStream);

			//grab the signature element and append it to the original document node
			XmlElement signatureElement = GetSignature(doc).GetXml();
			// ImportNode is needed because the signature element is created outside this document;
			// appending it directly would throw.
			doc.DocumentElement.AppendChild(doc.ImportNode(signatureElement, true));

			// write the signed document, with a BOM if requested
			MemoryStream ms = new MemoryStream();
			// The flag only decides whether a byte order mark is written; the bytes are then
			// decoded as UTF-8 either way.
			Encoding encoding = new UTF8Encoding(writeBOM);
			XmlTextWriter xmlWriter = new XmlTextWriter(ms, encoding);
			xmlWriter.Formatting = Formatting.None;
			doc.Save(xmlWriter);
			byte[] outputBytes = ms.ToArray();

			// we have original document, with signature enveloped appended to the root of the original document
			string result = Encoding.UTF8.GetString(outputBytes);

			return result;
		}
		#endregion

		#region Helper functions
		// helper function to get a signature from a document we want to sign
		private SignedXml GetSignature(XmlDocument doc)
		{
			SignedXml signedXml = new SignedXml(doc);

			// build our reference and add it to the signature
			signedXml.AddReference(CreateReference());

			// our private key is what we use to sign the signedxml object
			signedXml.SigningKey = rsa;

			// do the computation (creates the signature element and fills it in)
			signedXml.ComputeSignature();

			return signedXml;
		}

		// helper function to make a <reference /> element
		private static Reference CreateReference()
		{
			// our reference will point to the root of the doc
			Reference reference = new Reference();
			// An empty Uri makes the reference cover the whole document that holds the signature.
			reference.Uri = "";

			// we're using the enveloped signature transform to make XmlDSIG spec happy
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

			return reference;
		}

		private void LoadXmlKey(string xmlString)
		{
			XmlDocument xmlDoc = null;
			RSAParameters rsaParameters = new RSAParameters();

			xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);

			// Children are read only when the root element has the expected name; any other root
			// throws and leaves the current key unchanged.
			if (xmlDoc.DocumentElement.Name.Equals(ik.a(6202)))
			{
				foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
				{
					string name = node.Name;
					// An empty element becomes a null parameter rather than an empty array;
					// children with names that match nothing are ignored.
					if (name == ik.a(1170)) rsaParameters.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == ik.a(1215)) rsaParameters.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == "P") rsaParameters.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == "Q") rsaParameters.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == ik.a(1250)) rsaParameters.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == ik.a(1249)) rsaParameters.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == ik.a(1247)) rsaParameters.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
					else if (name == "D") rsaParameters.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
				}
			}
			else
			{
				throw new Exception(ik.a(1276));
			}

			// The parameters are imported only after every child has been read, so a bad Base64
			// value throws before the RSA object is touched.
			rsa.ImportParameters(rsaParameters);
		}

		// Convert the .NET RSA object into an XML fragment
		private string ToXmlKeyString(bool includePrivateParameters)
		{
			// Passing false exports only the public parts, and the private fields then stay null.
			RSAParameters rsaParams = rsa.ExportParameters(includePrivateParameters);

			string xmlString = ik.a(54);
			// Null fields are formatted as empty text, so a public-only export leaves the private
			// placeholders empty.
			return String.Format(xmlString
				, rsaParams.Modulus != null ? Convert.ToBase64String(rsaParams.Modulus) : null
				, rsaParams.Exponent != null ? Convert.ToBase64String(rsaParams.Exponent) : null
				, rsaParams.P != null ? Convert.ToBase64String(rsaParams.P) : null
				, rsaParams.Q != null ? Convert.ToBase64String(rsaParams.Q) : null
				, rsaParams.DP != null ? Convert.ToBase64String(rsaParams.DP) : null
				, rsaParams.DQ != null ? Convert.ToBase64String(rsaParams.DQ) : null
				, rsaParams.InverseQ != null ? Convert.ToBase64String(rsaParams.InverseQ) : null
				, rsaParams.D != null ? Convert.ToBase64String(rsaParams.D) : null
				);
		}
		#endregion
	}

	/// <summary>
	/// Trial period information data structure.
	/// </summary>
	public class QlmTrialInfo
	{
		private IQlmCustomerInfo customerInfo = null;
        private DateTime trialDate = DateTime.MinValue;
		private DateTime purchaseDate = DateTime.MinValue;
		
		public QlmTrialInfo(
			IQlmCustomerInfo customerInfo,
			DateTime trialDate,
			DateTime purchaseDate)
		{
			this.customerInfo = customerInfo;
			this.trialDate = trialDate;
			this.purchaseDate = purchaseDate;
		}

        public IQlmCustomerInfo CustomerInfo
        {
            get { return this.customerInfo; }
            set { this.customerInfo = value; }
        }
        public DateTime TrialDate
        {
            get { return this.trialDate; }
            set { this.trialDate = value; }
        }
        public DateTime PurchaseDate
        {
            get { return this.purchaseDate; }
            set { this.purchaseDate = value; }
        }
        public int ConversionPeriod
        {
            get
            {
                // Either date left at DateTime.MinValue means it was never set, and the period is
                // -1 rather than a day count.
                if (this.trialDate != DateTime.MinValue)
                {
                    if (this.purchaseDate != DateTime.MinValue)
                    {
                        TimeSpan difference = this.purchaseDate - this.trialDate;
                        // Checking "not greater than zero" rather than "less than or equal" also
                        // sends a NaN difference to -1; a purchase on or before the trial date
                        // counts as no conversion.
                        if (!(difference.TotalDays > 0.0))
                        {
                            return -1;
                        }
                        // The cast truncates toward zero, so 36 hours (1.5 days) reports 1 and
                        // anything under a full day reports 0.
                        return (int)difference.TotalDays;
                    }
                }
                return -1;
            }
        }
    }
}
