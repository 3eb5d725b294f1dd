using System;
using System.Text;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.IO;

/// <summary>
/// Signs and verifies whole XML documents with an enveloped XML-DSig signature, using one RSA key
/// per instance.
/// </summary>
class RsaXmlSigner : IDisposable
{
    const string quasimodoID = "QlmRsaCrypt";
    const int majorVersion = 1;
    const string quasimodoVer = "QLM";

    RSA _rsa = null;
    /// <summary>
    /// Estimates the key size from the length of the private-key XML string. For example, a
    /// 900-character string gives 4096 and a 500-character string gives 2048. The thresholds depend
    /// on the XML layout.
    /// </summary>
    public static int GetKeySize(string priv)
    {
        if (priv.Length > 700) return 4096;
        else if (priv.Length > 400) return 2048;
        return 1024;
    }

    public RsaXmlSigner()
    {
        Construct(1024);
    }

    public RsaXmlSigner(int keyLen)
    {
        Construct(keyLen);
    }

    void Construct(int keyLen)
    {
        _keyLen = keyLen;
        _rsa = RSA.Create();
        _rsa.KeySize = keyLen;
    }

    public void Dispose()
    {
        if (_rsa != null)
        {
            // Clear releases the key material, so the instance cannot be used after it is
            // disposed.
            _rsa.Clear();
        }
    }

    string _public = string.Empty;
    string _private = string.Empty;
    int _keyLen = 1024;

    /// <summary>
    /// Importing key XML replaces the key, and the key size set in Construct no longer applies.
    /// </summary>
    public string PublicKeyXml
    {
        set
        {
            _public = value;
            _rsa.FromXmlString(value);
        }
    }

    public string PrivateKeyXml
    {
        set
        {
            _private = value;
            _rsa.FromXmlString(value);
        }
    }

    /// <summary>
    /// Returns false rather than throwing when the signature check itself fails. It does throw for
    /// malformed XML and for a missing or repeated Signature element.
    /// </summary>
    public bool VerifySignature(string sigDoc)
    {
        // Create a new SignedXml object specifying the signature we want to verify.
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(sigDoc);
        SignedXml signedXml = new SignedXml(doc);

        //Find the Signature element in the document.
        XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
        if(nodeList.Count < 1)
             throw new CryptographicException("Verification failed: No Signature was found in the document.");
    
        //Can only have exactly one signature element for a valid QLM license
        if(nodeList.Count >= 2)
             throw new CryptographicException("Verification failed: More that one signature was found for the document.");

        // Load the signature node.
        signedXml.LoadXml((XmlElement)nodeList[0]);

        // Check the signature signedXmlResult.
        bool signedXmlResult = false;
        try
        {
            // Exceptions are logged and end up as a false result.
            signedXmlResult = signedXml.CheckSignature(_rsa);
        }
        catch (System.Exception ex)
        {
            QlmLicenseLib.QlmLicense.LogEvent(1, 5, quasimodoID, "VerifySignature: " + ex.Message + ex.StackTrace);
        }
        
        return signedXmlResult;
    }

    /// <summary>
    /// The input is loaded from UTF-8 bytes rather than as a string, so an XML declaration at the
    /// start of the text is handled. bAddByteOrderMask controls whether the output bytes begin with
    /// a UTF-8 BOM before being turned back into a string.
    /// </summary>
    public string SignXml(string sigDoc, bool bAddByteOrderMask)
    {
        // Create a new XML document.
        XmlDocument doc = new XmlDocument();

        //First convert string back to memory stream. (because the first <?xml version=  has to be the first line in doc or it will fail)
        System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.UTF8Encoding.UTF8.GetBytes(sigDoc));
        ms.Flush();
        ms.Position = 0;
        doc.Load(new System.IO.StreamReader(ms, System.Text.Encoding.UTF8));

        // Files will be signed and digitized with the private key.
        XmlElement signature = SignDoc(doc).GetXml();
        // The signature is appended as the last child of the root. The enveloped transform leaves
        // it out when the digest is checked.
        doc.DocumentElement.AppendChild(doc.ImportNode(signature, true));

        System.IO.MemoryStream ms2 = new System.IO.MemoryStream();
        //Create Utf8 encoding to use so it is consistent in .NET
        System.Text.Encoding utf8 = new System.Text.UTF8Encoding(bAddByteOrderMask);
        System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(ms2, utf8);
        // No reformatting is applied, because added whitespace would change the signed content.
        xw.Formatting = System.Xml.Formatting.None;
        doc.Save(xw);
        byte[] bt = ms2.ToArray();

        //convert to Utf8 string data.
        return System.Text.UTF8Encoding.UTF8.GetString(bt);
    }

    //Sign xml doc with the reference specified.
    private SignedXml SignDoc(XmlDocument xmldoc)
    {
        SignedXml signedXml = new SignedXml(xmldoc);
        signedXml.AddReference(CreateReference());
        signedXml.SigningKey = _rsa;

        // Generate the signature.
        signedXml.ComputeSignature();

        return signedXml;
    }

    //Create Reference element with the transform specified.
    private static Reference CreateReference()
    {
        // Create a reference to be signed.

        Reference reference1 = new Reference();

        //An empty URI signs the whole document.
        reference1.Uri = "";

        // Add an enveloped transformation to the reference.
        //Allows you to sign a document that includes the signature element.
        XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
        reference1.AddTransform(env);

        return reference1;
    }

    // Set the RSAKeyValue by the specifed XmlString element
    void FromXmlString(string xmlString)
    {
        RSAParameters parameters = new RSAParameters();

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlString);

        // Only an RSAKeyValue root element is accepted. An empty child element leaves that
        // parameter null, so a public-only key imports without its private parts.
        if (doc.DocumentElement.Name.Equals("RSAKeyValue"))
        {
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Modulus": parameters.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "Exponent": parameters.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "P": parameters.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "Q": parameters.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "DP": parameters.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "DQ": parameters.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "InverseQ": parameters.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    case "D": parameters.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                }
            }
        }
        else
        {
            throw new Exception("Invalid XML RSA key.");
        }

        _rsa.ImportParameters(parameters);
    }

    // Convert the RSAKeyValue to a XmlString.
    string ToXmlString(bool includePrivateParameters)
    {
        // When includePrivateParameters is false, the private fields come out as empty elements,
        // which FromXmlString reads back as null.
        var parameters = _rsa.ExportParameters(includePrivateParameters);

        string rsaKeyValue = @"<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>";

        var value = string.Format(rsaKeyValue,
           (parameters.Modulus != null ? Convert.ToBase64String(parameters.Modulus) : null),
           (parameters.Exponent != null ? Convert.ToBase64String(parameters.Exponent) : null),
           (parameters.P != null ? Convert.ToBase64String(parameters.P) : null),
           (parameters.Q != null ? Convert.ToBase64String(parameters.Q) : null),
           (parameters.DP != null ? Convert.ToBase64String(parameters.DP) : null),
           (parameters.DQ != null ? Convert.ToBase64String(parameters.DQ) : null),
           (parameters.InverseQ != null ? Convert.ToBase64String(parameters.InverseQ) : null),
           (parameters.D != null ? Convert.ToBase64String(parameters.D) : null)
           );
        return value;
    }
}
