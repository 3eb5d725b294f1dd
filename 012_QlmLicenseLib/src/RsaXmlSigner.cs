/*
 * Signs an XML string with an enveloped XML digital signature and checks such signatures, using
 * one RSA object that lives as long as the instance. The constructors create that object at a
 * given key size, and the key setters or ImportKeyXml load key material into it. SignXml and
 * VerifyXml then use whatever key it holds at that moment, and Dispose releases it.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.IO;

internal class RsaXmlSigner : IDisposable
{
	private const string KeyContainerName = "QlmRsaCrypt";
	private const int ProviderRsaFull = 1;
	private const string ProductPrefix = "QLM";
	/// <summary>
	/// Picks an RSA key size from the length of a key's XML.
	/// </summary>
	/// <param name="KeyXml"></param>
	/// <returns></returns>
	public static int ComputeKeySize(string KeyXml)
	{
		int KeySize = 0;
		if (KeyXml.Length > 700)
			KeySize = 4096;
		else if (KeyXml.Length > 400)
			KeySize = 2048;
		else
			KeySize = 1024;
		return KeySize;
	}
	
	private string _publicKeyXml = string.Empty;
	private string _privateKeyXml = string.Empty;
	private int _keySize = 1024;
	private RSA _rsa = null;

	public RsaXmlSigner()
	{
		CreateKey(1024);
	}

	public RsaXmlSigner(int KeySize)
	{
		CreateKey(KeySize);
	}
	
	private void CreateKey(int KeySize)
	{
		_keySize = KeySize;
		_rsa = RSA.Create();
		_rsa.KeySize = KeySize;
	}

	public void Dispose()
	{
		if (_rsa != null) {
			_rsa.Dispose();
		}
	}

	/// <summary>
	/// Both setters load into the same RSA object, so whichever was set last decides the key used;
	/// public-only XML leaves a key that can verify but not sign.
	/// </summary>
	public string PublicKeyXml {
		set {
			_publicKeyXml = value;
			_rsa.FromXmlString(value);
		}
	}

	public string PrivateKeyXml {
		set {
			_rsa.FromXmlString(value);
			_privateKeyXml = value;
		}
	}

	/// <summary>
	/// Parse errors from LoadXml propagate to the caller.
	/// </summary>
	public bool VerifyXml(string StringValue)
	{
		XmlDocument XmlSig = new XmlDocument();
		XmlSig.LoadXml(StringValue);
		SignedXml SigTest = new SignedXml(XmlSig);
		// Matches elements named Signature anywhere in the document, so zero or several matches
		// throw before the check runs.
		XmlNodeList NodeLst = XmlSig.GetElementsByTagName("Signature");
		if (NodeLst.Count <= 0)
			throw new Exception("This XML file does not appear to have a signature.");
		if (NodeLst.Count >= 2)
			throw new Exception("This XML file appears to have be signed with multiple signatures, only 1 is supported.");
		SigTest.LoadXml((XmlElement)NodeLst[0]);
		bool Result = false;
		// Only failures inside CheckSignature are caught; they are logged and reported as false,
		// the same as a bad signature.
		try {
			Result = SigTest.CheckSignature(_rsa);
		}
		catch (Exception ex) {
			EventLogger.WriteException(1, 5, "QLM-VERIFYSTRINGERROR", "Could not verify a string, error: " + ex.Message + ex.StackTrace);
		}
		return Result;
	}

	public string SignXml(string StringValue, bool EmitBom)
	{
		XmlDocument XmlSig = new XmlDocument();
		byte[] StrData = Encoding.UTF8.GetBytes(StringValue);
		MemoryStream MemStream = new MemoryStream(StrData);
		MemStream.Flush();
		MemStream.Position = 0;
		// The document must have a root element, since the signature is appended to it.
		XmlSig.Load(MemStream);
		SignedXml SigSmbm = GenerateSignedXml(XmlSig);
		XmlElement EnvelopeItem = SigSmbm.GetXml();
		// The signature is computed before it is appended; the enveloped transform leaves the
		// Signature element out of the digest, so appending it does not break the signature.
		XmlSig.DocumentElement.AppendChild(XmlSig.ImportNode(EnvelopeItem, true));
		MemoryStream TransformMemStream = new MemoryStream();
		Encoding SigEncoding = new UTF8Encoding(EmitBom);
		XmlTextWriter SigWriter = new XmlTextWriter(TransformMemStream, SigEncoding);
		// No indentation is written, so no whitespace text is added around the signed content.
		SigWriter.Formatting = Formatting.None;
		XmlSig.Save(SigWriter);
		byte[] SignedData = TransformMemStream.ToArray();
		// When EmitBom is true, the BOM bytes decode to a leading U+FEFF character in the returned
		// string.
		return Encoding.UTF8.GetString(SignedData);
	}
	
	private SignedXml GenerateSignedXml(XmlDocument Doc)
	{
		SignedXml SigSmbm = new SignedXml(Doc);
		SigSmbm.AddReference(GenerateReference());
		SigSmbm.SigningKey = _rsa;
		SigSmbm.ComputeSignature();
		return SigSmbm;
	}

	private static Reference GenerateReference()
	{
		Reference Ref = new Reference();
		// An empty Uri references the whole document.
		Ref.Uri = "";
		Ref.AddTransform(new XmlDsigEnvelopedSignatureTransform());
		return Ref;
	}
	
	/// <summary>
	/// Reads child elements by name; unknown names are ignored and empty values leave that
	/// parameter null before import.
	/// </summary>
	private void ImportKeyXml(string Xml)
	{
		RSAParameters rsaParameters = new RSAParameters();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Xml);
		if (!doc.DocumentElement.Name.Contains(StringTable.Resolve(5832)))
			throw new Exception(StringTable.Resolve(14458));
		foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
			string value = node.InnerText;
			switch (node.Name) {
			case "Modulus":
				rsaParameters.Modulus = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "Exponent":
				rsaParameters.Exponent = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "P":
				rsaParameters.P = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "Q":
				rsaParameters.Q = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "DP":
				rsaParameters.DP = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "DQ":
				rsaParameters.DQ = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "InverseQ":
				rsaParameters.InverseQ = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			case "D":
				rsaParameters.D = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
				break;
			}
		}
		_rsa.ImportParameters(rsaParameters);
	}

	private string ExportKeyXml(bool IncludePrivate)
	{
		RSAParameters RSAParams = _rsa.ExportParameters(IncludePrivate);
		// Null parts are formatted as empty elements, so with IncludePrivate false, P through D
		// come out empty.
		string KeyString = "<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>";
		string returnedString = string.Format(KeyString,
			RSAParams.Modulus != null ? Convert.ToBase64String(RSAParams.Modulus) : null,
			RSAParams.Exponent != null ? Convert.ToBase64String(RSAParams.Exponent) : null,
			RSAParams.P != null ? Convert.ToBase64String(RSAParams.P) : null,
			RSAParams.Q != null ? Convert.ToBase64String(RSAParams.Q) : null,
			RSAParams.DP != null ? Convert.ToBase64String(RSAParams.DP) : null,
			RSAParams.DQ != null ? Convert.ToBase64String(RSAParams.DQ) : null,
			RSAParams.InverseQ != null ? Convert.ToBase64String(RSAParams.InverseQ) : null,
			RSAParams.D != null ? Convert.ToBase64String(RSAParams.D) : null);
		return returnedString;
	}
}
