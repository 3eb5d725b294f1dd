/*
 * Signs XML documents with an enveloped XML-DSig signature made with one RSA key, and checks such
 * signatures. The same RSA instance is used for every operation. A caller constructs it with a key
 * size and loads a key through PublicKeyXml, PrivateKeyXml or SetRsaKey, each of which replaces
 * the key that instance holds. It then calls SignXml or VerifySignature. XmlFromRsa turns the
 * current key back into RSAKeyValue XML, and Dispose releases the RSA object.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

internal class XmlRsaSigner : IDisposable
{
    const string RSAProviderName = "QlmRsaCrypt";
    const int RSAProviderType = 1;
    const string ProviderTag = "QLM";

    /// <summary>
    /// Picks a key size from the string's length by thresholds: more than 700 characters gives
    /// 4096, 401 to 700 gives 2048, and 400 or fewer (empty included) gives 1024. For example, a
    /// 500-character string yields 2048. A null string throws on Length.
    /// </summary>
    public static int ChooseKeySize (string xmlStr)
	{
        int KeySize;
        if (xmlStr.Length > 700)
            KeySize = 4096;
        else if (xmlStr.Length > 400)
            KeySize = 2048;
        else
            KeySize = 1024;
        return KeySize;
	}
    string _privateKey = string.Empty;
    string _publicKey = string.Empty;

    /// <summary>
    /// Holds the size requested at construction; importing a key later can leave the RSA instance
    /// with a different size.
    /// </summary>
    int _keySize = 1024;

    /// <summary>
    /// Created in Init and released by Dispose; signing, verifying, key import and export all go
    /// through this one instance.
    /// </summary>
    RSA _rsa = null;
    /// <summary>
    /// Constructor with no parameters just calls Init()
    /// </summary>
    public XmlRsaSigner()
    {
        Init(1024);
    }

    public XmlRsaSigner(int keySize)
    {
        Init(keySize);
    }

    /// <summary>
    /// Initialises the RSA provider with the given key size
    /// </summary>
    void Init(int keySize)
    {
        RSAParameters rsaParameters;

        _keySize = keySize;
        rsaParameters = default(RSAParameters);
        // Setting KeySize before any import fixes the size of a key the instance generates itself;
        // a later imported key replaces it.
        _rsa = RSA.Create();
        _rsa.KeySize = keySize;
    }

    /// <summary>
    /// Disposes of the RSA Crypto Service Provider
    /// </summary>
    public void Dispose()
    {
        if (_rsa != null)
        {
            _rsa.Dispose();
        }
    }

    /// <summary>
    /// Sets the dotnet public key
    /// </summary>
    public string PublicKeyXml
    {
        set
        {
            _publicKey = value;
            // Accepts public-only or full RSAKeyValue XML, and replaces whatever key _rsa held, so
            // whichever of PublicKeyXml and PrivateKeyXml is set last decides the key.
            _rsa.FromXmlString(value);
        }
    }

    /// <summary>
    /// Sets the dotnet private key
    /// </summary>
    public string PrivateKeyXml
    {
        set
        {
            _privateKey = value;
            // SignXml needs the private parameters, because ComputeSignature signs with _rsa.
            _rsa.FromXmlString(value);
        }
    }

    /// <summary>
    /// Verifies the specified signature in an XML string, created by our licence key creator's call to SignXml()
    /// Returns true for verification success
    /// </summary>
    public bool VerifySignature(string xmlString1)
    {
        XmlDocument xmlDoc1;
        SignedXml signedXml;
        XmlNodeList nodeList;
        bool verified;

        xmlDoc1 = new XmlDocument();

        // Malformed XML throws here and reaches the caller rather than producing a false result.
        xmlDoc1.LoadXml(xmlString1);

        signedXml = new SignedXml(xmlDoc1);

        // Load the Signature node.
        nodeList = xmlDoc1.GetElementsByTagName("Signature");

        // Verify the signature of the signed XML.
        if (nodeList.Count < 1)
            throw new QuickLicenseKeyException("Exception VefifyXml failed - nodelist count is less than 1 so invalid Xml string passed in");
        // Exactly one element named Signature must exist; GetElementsByTagName matches the
        // qualified name, so a prefixed signature element is not counted.
        if (nodeList.Count >= 2)
            throw new QuickLicenseKeyException("Exception VerifyXml failed - there is more than one signature node so invalid Xml string passed in");

        // apply the signature
        signedXml.LoadXml((XmlElement)nodeList[0]);

        // Errors thrown inside CheckSignature are logged and reported as false, so callers see a
        // bad signature and a failed check the same way.
        verified = false;
        try
        {
            // The check uses the key in _rsa, not any key carried inside the document.
            verified = signedXml.CheckSignature(_rsa);
        }
        catch (Exception ex)
        {
            EventLogger3.qnb(1, 5, "Exception SignedXml.CheckSignature() :", string.Format(ResourceStrings.kol(59828), ex.Message, ex.StackTrace));
        }
        return verified;

    }

    /// <summary>
    /// Creates a specified signature in an XML string
    /// </summary>
    public string SignXml(string xmlString, bool emitUtf8Identifier)
    {
        XmlDocument document;
        byte[] buffer1;
        MemoryStream stream;
        SignedXml signedXml;

        XmlElement element1;
        MemoryStream stream2;
        Encoding encoding1;
        XmlTextWriter writer;
        byte[] buffer;
        string str;

        document = new XmlDocument();
        // The input is turned into Encoding.Default bytes and loaded from a stream, so XmlDocument
        // reads the bytes through its own encoding detection.
        buffer1 = Encoding.Default.GetBytes(xmlString);
        stream = new MemoryStream(buffer1);
        stream.Flush();
        stream.Position = 0L;
        document.Load(stream);
        signedXml = CreateSignedXmlObject(document);

        element1 = signedXml.GetXml();
        // The Signature element becomes the last child of the root; the enveloped transform from
        // CreateReference removes it again when the digest is recomputed.
        document.DocumentElement.AppendChild(document.ImportNode(element1, true));
        stream2 = new MemoryStream();
        // emitUtf8Identifier decides whether a UTF-8 byte order mark starts the output.
        encoding1 = new UTF8Encoding(emitUtf8Identifier);
        writer = new XmlTextWriter(stream2, encoding1);
        // No indentation is written, so saving adds no whitespace to the content the digest
        // covered.
        writer.Formatting = Formatting.None;
        document.Save(writer);

        buffer = stream2.ToArray();

        // The UTF-8 bytes, with any byte order mark, are turned back into a string with
        // Encoding.Default, the encoding used to read the input.
        str = Encoding.Default.GetString(buffer);
        return str;
    }

    /// <summary>
    /// Signs the document as it stands, so it must run before the Signature element is added to it.
    /// </summary>
    private SignedXml CreateSignedXmlObject(XmlDocument document)
    {
        SignedXml signedXml;
        Reference reference1;

        signedXml = new SignedXml(document);
        reference1 = CreateReference();
        signedXml.AddReference(reference1);
        signedXml.SigningKey = this._rsa;
        signedXml.ComputeSignature();
        return signedXml;
    }

    private static Reference CreateReference()
    {
        Reference reference1;
        Reference reference;

        reference1 = new Reference();
        // An empty URI references the whole containing document, and the enveloped-signature
        // transform drops the Signature element before digesting, which lets the signature sit
        // inside what it signs.
        reference1.Uri = "";
        reference1.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        reference = reference1;
        return reference;
    }

    /// <summary>
    /// Parses RSAKeyValue XML into RSAParameters by child element name; unknown children are
    /// ignored, and missing or empty ones stay null, so a public key leaves every private field
    /// null.
    /// </summary>
    void SetRsaKey(string privateOrPublicKeyXmlString)
    {
        XmlDocument xmlDocument;
        XmlNodeList nodeList;

        RSAParameters rsaParameters = new RSAParameters();
        
        xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(privateOrPublicKeyXmlString);

        // Any other root element throws before _rsa is touched, so the current key stays in place.
        if (xmlDocument.DocumentElement.Name == "RSAKeyValue")
        {
            nodeList = xmlDocument.DocumentElement.ChildNodes;

            foreach (XmlNode node in nodeList)
            {
                switch (node.Name)
                {
                    case "Modulus":
                        rsaParameters.Modulus = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "Exponent":
                        rsaParameters.Exponent = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "P":
                        rsaParameters.P = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "Q":
                        rsaParameters.Q = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "DP":
                        rsaParameters.DP = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "DQ":
                        rsaParameters.DQ = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "InverseQ":
                        rsaParameters.InverseQ = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                    case "D":
                        rsaParameters.D = String.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                        break;
                }
            }
        }
        else
            throw new QuickLicenseKeyException("Exception SetRSAKey failed - RSAKeyValue node not found");
        // Replaces the key _rsa held with the parsed parameters.
        _rsa.ImportParameters(rsaParameters);
    }

    /// <summary>
    /// Builds RSAKeyValue XML in a fixed order from the exported parameters. With
    /// includePrivateParameters false the private fields are null, and String.Format writes a null
    /// argument as empty text, giving for example &lt;P&gt;&lt;/P&gt;. SetRsaKey turns those empty
    /// elements back into null.
    /// </summary>
    string XmlFromRsa(bool includePrivateParameters)
    {
        RSAParameters p = _rsa.ExportParameters(includePrivateParameters);

        return String.Format("<RSAKeyValue>" +
                                             "<Modulus>{0}</Modulus>" + // 0
                                             "<Exponent>{1}</Exponent>" + // 1
                                             "<P>{2}</P>" + // 2
                                             "<Q>{3}</Q>" + // 3
                                             "<DP>{4}</DP>" + // 4
                                             "<DQ>{5}</DQ>" + // 5
                                             "<InverseQ>{6}</InverseQ>" + // 6
                                             "<D>{7}</D>" + // 7
                                        "</RSAKeyValue>",
                                 p.Modulus != null ? Convert.ToBase64String(p.Modulus) : null,
                                 p.Exponent != null ? Convert.ToBase64String(p.Exponent) : null,
                                 p.P != null ? Convert.ToBase64String(p.P) : null,
                                 p.Q != null ? Convert.ToBase64String(p.Q) : null,
                                 p.DP != null ? Convert.ToBase64String(p.DP) : null,
                                 p.DQ != null ? Convert.ToBase64String(p.DQ) : null,
                                 p.InverseQ != null ? Convert.ToBase64String(p.InverseQ) : null,
                                 p.D != null ? Convert.ToBase64String(p.D) : null);
	 }
}
