/*
 * Signs XML documents with an enveloped XML-DSig signature, and verifies them, using one RSA
 * instance. The constructors create that RSA object with a requested key size, and the KeyXml or
 * AlternateKeyXml setter then loads a key into the same instance, so the key set last is the one
 * used. SignXml appends a Signature element to the document root, and VerifySignature checks the
 * document's single Signature element against the current key. Dispose clears the key material.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.IO;

class RsaSigner : IDisposable
{
    private const string LogSource = "QlmRsaCrypt";
    private const int FormatVersion = 1;
    private const string ProductTag = "QLM";

    /// <summary>
    /// Estimates the key size from the length of the key XML: 300 characters gives 1024, 500 gives
    /// 2048 and 800 gives 4096.
    /// </summary>
    public static int KeySizeFor(string keyXml)
    {
        return keyXml.Length > 700 ? 4096 : keyXml.Length > 400 ? 2048 : 1024;
    }

    private string keyXml = string.Empty;
    private string alternateKeyXml = string.Empty;
    private int keySize = 1024;
    private RSA rsa = null;

    public RsaSigner() { this.Initialize(1024); }

    public RsaSigner(int size) { this.Initialize(size); }

    /// <summary>
    /// The requested size applies only until a key is loaded; loading a key replaces it with that
    /// key's own size.
    /// </summary>
    private void Initialize(int size)
    {
        this.keySize = size;
        this.rsa = RSA.Create();
        this.rsa.KeySize = size;
    }

    public void Dispose()
    {
        if (this.rsa != null) this.rsa.Clear();
    }

    public string KeyXml
    {
        // A key holding only public parts can verify signatures, but signing with it throws.
        set { this.keyXml = value; this.rsa.FromXmlString(value); }
    }

    public string AlternateKeyXml
    {
        set { this.alternateKeyXml = value; this.rsa.FromXmlString(value); }
    }

    public bool VerifySignature(string signedXmlText)
    {
        var xml = new XmlDocument();
        xml.LoadXml(signedXmlText);
        var signedXml = new SignedXml(xml);
        XmlNodeList nodeList = xml.GetElementsByTagName("Signature");
        // Exactly one element named "Signature" must exist anywhere in the document; none or
        // several throws instead of returning false.
        if (nodeList.Count <= 0)
            throw new CryptographicException("Verification failed: No Signature was found in the document.");
        else if (nodeList.Count >= 2)
            throw new CryptographicException("Verification failed: More that one signature was found for the document.");
        signedXml.LoadXml((XmlElement)nodeList[0]);

        var result = false;
        try
        {
            // Any exception during the check is logged and the method returns false, so false
            // covers both an invalid signature and an error.
            result = signedXml.CheckSignature(this.rsa);
        }
        catch (Exception exp)
        {
            QlmLicenseLib.QlmLicense.LogEvent(1,
                                                5,
                                                "QlmRsaCrypt",
                "VerifySignature: " + exp.Message + exp.StackTrace);
        }

        return result;
    }

    public string SignXml(string xmlText, bool emitBom)
    {
        var doc = new XmlDocument();

        byte[] byteArray = Encoding.UTF8.GetBytes(xmlText);
        // The text is parsed as UTF-8 from memory and must be well-formed XML.
        var paramXmlStream = new MemoryStream(byteArray);
        paramXmlStream.Flush();
        paramXmlStream.Position = 0;

        doc.Load(new StreamReader(paramXmlStream, Encoding.UTF8));

        SignedXml signedXml = this.CreateSignedXml(doc);
        XmlElement xmlDigitalSignature = signedXml.GetXml();
        // The signature becomes the last child of the root element; the enveloped transform leaves
        // it out of the digest when checking.
        doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
        var stream = new MemoryStream();
        // When emitBom is true, the UTF-8 byte order mark is written and then decoded into the
        // returned string as a leading U+FEFF character.
        var encoding = new UTF8Encoding(emitBom);
        var writer = new XmlTextWriter(stream, encoding);
        // Indentation is not added to the signed document, because added whitespace would change
        // the content the digest covers.
        writer.Formatting = Formatting.None;
        doc.Save(writer);
        var signed = stream.ToArray();
        var xml = Encoding.UTF8.GetString(signed);
        return xml;
    }

    private SignedXml CreateSignedXml(XmlDocument doc)
    {
        var signedXml = new SignedXml(doc);
        signedXml.AddReference(CreateReference());
        signedXml.SigningKey = rsa;
        signedXml.ComputeSignature();
        return signedXml;
    }

    private static Reference CreateReference()
    {
        var reference = new Reference();
        // An empty Uri points to the whole document, and the enveloped transform removes the
        // Signature element from what is hashed.
        reference.Uri = "";
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        return reference;
    }

    private void ImportKeyXml(string xmlKey)
    {
        var parms = new RSAParameters();
        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(xmlKey);
        // Only an RSAKeyValue root is accepted; element names outside the eight parts are ignored,
        // and an empty part becomes null.
        if (doc.DocumentElement.Name.Equals("RSAKeyValue"))
        {
            foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Modulus":
                        parms.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "Exponent":
                        parms.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "P":
                        parms.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "Q":
                        parms.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "DP":
                        parms.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "DQ":
                        parms.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "InverseQ":
                        parms.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                    case "D":
                        parms.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                        break;
                }
            }
        }
        else
        {
            throw new Exception("Invalid XML RSA key.");
        }
        this.rsa.ImportParameters(parms);
    }

    private string ExportKeyXml(bool includePrivateParameters)
    {
        var parms = this.rsa.ExportParameters(includePrivateParameters);
        var keyFormat = "<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>";
        // Missing parts, such as the private values of a public key, become empty elements because
        // string.Format writes null as empty text; ImportKeyXml maps those back to null.
        var newKey = string.Format(keyFormat,
                      parms.Modulus != null ? Convert.ToBase64String(parms.Modulus) : null,
                      parms.Exponent != null ? Convert.ToBase64String(parms.Exponent) : null,
                      parms.P != null ? Convert.ToBase64String(parms.P) : null,
                      parms.Q != null ? Convert.ToBase64String(parms.Q) : null,
                      parms.DP != null ? Convert.ToBase64String(parms.DP) : null,
                      parms.DQ != null ? Convert.ToBase64String(parms.DQ) : null,
                      parms.InverseQ != null ? Convert.ToBase64String(parms.InverseQ) : null,
                      parms.D != null ? Convert.ToBase64String(parms.D) : null);
        return newKey;
    }
}
