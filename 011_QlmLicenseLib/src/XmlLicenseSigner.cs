using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

class XmlLicenseSigner : IDisposable
{
    #region //****** 文字数によって暗号鍵の作成長を変更
    public static int ComputeKeySizeFlags(string strData)
    {
        int CspLength = 1024;   //暗号鍵の作成長（デフォルトは、1024に設定）
        bool IsLen = false;    //文字数の多い場合に暗号鍵の作成長を変更する

        // Thresholds are strict: 700 characters gives 2048 and 701 gives 4096; 400 characters
        // gives 1024 and 401 gives 2048. A null string throws before any check.
        if (strData.Length > 700) { return 4096; }

        if (strData.Length > 400) { IsLen = true; }

        if (IsLen == true)
        {
            CspLength = 2048;
        }

        return CspLength;

    }
    #endregion

    //RSAで使用する非公開鍵と公開鍵
    string fstrRSAPrivateKey = string.Empty;
    string fstrRSAPublicKey = string.Empty;

    private int fKeyLength = 1024;

    private const int PROV_RSA_FULL = 1; 
    private const string CONTAINER_NAME = "QlmRsaCrypt";

    private const string LICENSE_CONTENT_CONTAINER = "QLM";

    private System.Security.Cryptography.RSA fRSA = null;

    public XmlLicenseSigner()
    {
        CreateRSAKey(fKeyLength);
    }

    public XmlLicenseSigner(int argKeyLength)
    {
        CreateRSAKey(argKeyLength);
    }

    /// <summary>
    /// Creates the RSA instance with the requested key length.
    /// </summary>
    /// <param name="argKeyLength">The length of the RSA key to be created.</param>
    void CreateRSAKey(int argKeyLength)
    {
        fKeyLength = argKeyLength;
        fRSA = RSA.Create();
        // This key size only holds until XML key material is imported, because the imported key
        // brings its own length.
        fRSA.KeySize = argKeyLength;
    }

    public void Dispose()
    {
        if (fRSA != null)
        {
            fRSA.Dispose();
        }
    }  


    //set RSAで使用する非公開鍵
    public string KeyName
    {
        set
        {
            fstrRSAPrivateKey = value;
            // FromXmlString replaces the whole key, so whichever of KeyName and KeyPassword is set
            // last decides the key in use.
            fRSA.FromXmlString(value);
        }  
    }

    //set RSAで使用する公開鍵
    public string KeyPassword
    {
        set
        {
            fstrRSAPublicKey = value;
            fRSA.FromXmlString(value);
        }
    }


    //verify signed xml 
    public bool VerifySignature(string aLicXml) 
    {
        XmlDocument xmlDoc;
        SignedXml signedXml;
        XmlNodeList nodeList;
        bool result = false;

        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(aLicXml);

        // The lookup is by local tag name, so any element called Signature counts, including ones
        // nested inside the license content.
        nodeList = xmlDoc.GetElementsByTagName("Signature");

        if (nodeList.Count <= 0) throw new CryptographicException("Verification failed: No Signature was found in the document.");

        // More than one signature is rejected outright rather than checking only the first one.
        if (nodeList.Count >= 2) throw new CryptographicException("Verification failed: More that one signature was found for the document.");

        signedXml = new SignedXml(xmlDoc);
        signedXml.LoadXml((XmlElement)nodeList[0]);


        result = false;
        try
        {
            // Only the key currently loaded in fRSA is used, so KeyName or KeyPassword must be set
            // to the signer's key before verifying. Otherwise the check runs against the random
            // key made in the constructor.
            result = signedXml.CheckSignature(fRSA);
        }
        catch(Exception exp)
        {
            // Any exception while checking counts as a failed verification. The document and
            // signature errors above still throw to the caller.
            result = false;
            StaticHolder118.QlmLogError(1, 5, "VerifyXml: Error result.", String.Format("aLicXml:{0}\r\n\r\nerror message:{1}", exp.Message, exp.StackTrace));
        }
        return result;
    }

    /// <summary>
    /// Signs an XML document and returns the signed document as text.
    /// </summary>
    /// <param name="aXlcXml">The XML document content to be signed.</param>
    /// <param name="aIsIncludeByte">If true, the UTF-8 output starts with a byte order mark.</param>
    /// <returns>The signed XML document as a string.</returns>
    public string SerializeSignedPayload(string aXlcXml, bool aIsIncludeByte)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // The text is parsed from UTF-8 bytes, so an encoding named in the XML declaration decides
        // how these bytes are read.
        byte[] inputBytes = Encoding.UTF8.GetBytes(aXlcXml);
        MemoryStream inputStream = new MemoryStream(inputBytes);
        inputStream.Position = 0L;
        xmlDoc.Load(inputStream);
        inputStream.Close();

        SignedXml signedXml = CreateSignedXml(xmlDoc);

        XmlElement xmlDigitalSignature = signedXml.GetXml();

        // The signature is computed before it is appended; the enveloped transform strips it back
        // out when the document is verified.
        xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

        MemoryStream outputStream = new MemoryStream();
        // The flag only controls whether a byte order mark is written. The string is then decoded
        // as UTF-8 with or without it.
        Encoding outputEncoding = new UTF8Encoding(aIsIncludeByte);
        XmlTextWriter writer = new XmlTextWriter(outputStream, outputEncoding);
        // No indentation is added, so the whitespace the digest was computed over stays the same
        // in the output.
        writer.Formatting = Formatting.None;
        xmlDoc.Save(writer);

        byte[] outputBytes = outputStream.ToArray();
        string result = Encoding.UTF8.GetString(outputBytes);
        return result;
    }

    /// <summary>
    /// Creates and computes a SignedXml object for the specified XmlDocument.
    /// </summary>
    /// <param name="aXlcXml">The XmlDocument to be signed</param>
    /// <returns>A SignedXml object holding the computed signature</returns>
    SignedXml CreateSignedXml(XmlDocument aXlcXml)
    {
        SignedXml signedXml;
        signedXml = new SignedXml(aXlcXml);
        signedXml.SigningKey = fRSA;
        signedXml.AddReference(MakeReference());
        signedXml.ComputeSignature();
        return signedXml;
    }

    /// <summary>
    /// Creates a reference to the whole document with an enveloped signature transform.
    /// </summary>
    /// <returns>A Reference object.</returns>
    static Reference MakeReference()
    {
        Reference reference;
        reference = new Reference();
        // An empty URI makes the reference cover the whole document that holds the signature, so
        // no Id attribute is needed on the signed content.
        reference.Uri = "";   //empty string indicated that the entire document is signed
        // Without the enveloped transform, the appended Signature element would become part of the
        // digest and the signature could never verify.
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        return reference;
    }

    /// <summary>
    /// Loads RSA key parameters from their XML form into the RSA instance.
    /// </summary>
    /// <param name="aKeyXml">The key in XML form.</param>
    private void ImportKeyFromXml(string aKeyXml)
    {
        RSAParameters Key = default(RSAParameters);
        XmlDocument xmlKeyDoc = new XmlDocument();
        xmlKeyDoc.LoadXml(aKeyXml);

        if (xmlKeyDoc.DocumentElement.Name == StringTable.Lookup(112781))
        {
            foreach (XmlNode xmlRSAKeyValueNode in xmlKeyDoc.DocumentElement.ChildNodes)
            {
                string nodeName = xmlRSAKeyValueNode.Name;

                if (nodeName == StringTable.Lookup(112785))
                {
                    // Only element names that match are read, and all others are skipped. A child
                    // that never appears leaves its field null.
                    Key.Modulus = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(113509))
                {
                    Key.Exponent = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(113522))
                {
                    Key.P = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(113520))
                {
                    Key.Q = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(113534))
                {
                    Key.DP = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(113531))
                {
                    Key.DQ = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(113452))
                {
                    Key.InverseQ = ReadKeyValue(xmlRSAKeyValueNode);
                }
                else if (nodeName == StringTable.Lookup(114039))
                {
                    Key.D = ReadKeyValue(xmlRSAKeyValueNode);
                }
            }
        }
        else
        {
            throw new Exception(StringTable.Lookup(113984));
        }

        // The imported key replaces the key that was generated, along with its size.
        fRSA.ImportParameters(Key);
    }

    static byte[] ReadKeyValue(XmlNode xmlRSAKeyValueNode)
    {
        // An empty or missing value turns into null instead of an empty array. Text that is not
        // valid Base64 throws FormatException.
        return string.IsNullOrEmpty(xmlRSAKeyValueNode.InnerText) ? null : Convert.FromBase64String(xmlRSAKeyValueNode.InnerText);
    }

    /// <summary>
    /// Writes the RSA key parameters in their XML form.
    /// </summary>
    /// <param name="aIncludePrivate">If true, the private parameters are included.</param>
    /// <returns>The key in XML form.</returns>
    private string BuildDataKeysFromRsa(bool aIncludePrivate)
    {
        // When aIncludePrivate is false, the private fields come back null and are formatted as
        // empty values.
        RSAParameters Key = fRSA.ExportParameters(aIncludePrivate);
        string keyFormat = StringTable.Lookup(114646);
        string KeyByteStrings = string.Format(keyFormat,
            Key.Modulus != null ? Convert.ToBase64String(Key.Modulus) : null,
            Key.Exponent != null ? Convert.ToBase64String(Key.Exponent) : null,
            Key.P != null ? Convert.ToBase64String(Key.P) : null,
            Key.Q != null ? Convert.ToBase64String(Key.Q) : null,
            Key.DP != null ? Convert.ToBase64String(Key.DP) : null,
            Key.DQ != null ? Convert.ToBase64String(Key.DQ) : null,
            Key.InverseQ != null ? Convert.ToBase64String(Key.InverseQ) : null,
            Key.D != null ? Convert.ToBase64String(Key.D) : null);
        return KeyByteStrings;
    }

}
