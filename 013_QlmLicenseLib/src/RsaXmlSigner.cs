/*
 * Signs and verifies XML documents with an enveloped XML-DSig signature, using one RSA instance
 * held for the object's lifetime. The constructors create that instance at a chosen size, and key
 * XML given through KeyContainer or KeyAlias replaces its key, so a key should be loaded before
 * signing or verifying against a known key. SignXml signs the whole document and appends the
 * Signature element to the root. VerifyXmlSignature checks one signature element against the
 * current key. Two private helpers convert between RSAParameters and key XML built from
 * StringTable text.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

internal class RsaXmlSigner : IDisposable
{
	const string ProductName = "QlmRsaCrypt";
	const int Revision = 1;
    const string DefaultNamespace = "QLM";

    private string m_private_key = string.Empty;
    private string m_public_key = string.Empty;
    private int m_bit_count = 1024;
    /// <summary>
    /// Set by Create in both constructors, and every signing, verifying and key import goes through
    /// it.
    /// </summary>
    private RSA m_rsa = null;

    /// <summary>
    /// Guesses a key size from the text length alone: over 700 characters gives 4096, 401 to 700
    /// gives 2048, and anything shorter gives 1024. For example, a 500-character key returns 2048.
    /// A null key throws on Length.
    /// </summary>
    public static int GetKeySize(string key)
    {
        if (key.Length > 700)
        {
            return 4096;
        }

        if (key.Length > 400)
        {
            return 2048;
        }

        return 1024;
    }

	#region 构造函数
	public RsaXmlSigner()
	{
        Create(1024);
	}

	public RsaXmlSigner(int bitCount)
	{
		Create(bitCount);
	}
	#endregion


	#region 加密算法
	private void Create(int bitCount)
    {
        m_bit_count = bitCount;
        m_rsa = RSA.Create();
        // A size the platform does not support makes the KeySize setter throw.
        m_rsa.KeySize = bitCount;
    }

	public void Dispose()
	{
		if (m_rsa != null)
		{
            m_rsa.Dispose();
		}
    }
	#endregion
	#region 加密算法常用操作
	/// <summary>
	/// Stores the key XML, then loads it into m_rsa, replacing the current key. Malformed XML
	/// throws after the field is already set.
	/// </summary>
	public string KeyContainer
	{
		set
		{
			m_private_key = value;
            m_rsa.FromXmlString(value);
		}
	}

	/// <summary>
	/// Works like KeyContainer but records the text in m_public_key. Whichever setter runs last
	/// decides the key in use.
	/// </summary>
	public string KeyAlias
	{
		set
		{
			m_public_key = value;
            m_rsa.FromXmlString(value);
		}
	}

	/// <summary>
	/// Parse errors and the two count checks throw, so exactly one matching element is required.
	/// Exceptions from CheckSignature are logged and reported as false.
	/// </summary>
	public bool VerifyXmlSignature(string doc)
	{
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(doc);
        SignedXml signedXml = new SignedXml(xmldoc);

        XmlNodeList nodeList = xmldoc.GetElementsByTagName(SignedXml.XmlDsigNamespaceUrl);
        if (nodeList.Count <= 0)
        {
            throw new Exception("错误的文件格式。");
        }

        if (nodeList.Count >= 2)
        {
            throw new Exception("文件数据无签名，无法验证创建者。");
        }

        signedXml.LoadXml((XmlElement)nodeList.Item(0));

        bool result = false;
        try
        {
            // Passing the key explicitly verifies against m_rsa, not against any key information
            // carried in the document.
            result = signedXml.CheckSignature(m_rsa);
        }
        catch (Exception ex)
        {
            Logger3.Log(1, 5, "VerifyXmlSignature", $"{ex.GetType().Name} - {ex.Message}");
        }

        return result;
    }

    /// <summary>
    /// The input is parsed from its UTF-8 bytes. The signed output is written unformatted, then
    /// decoded with UTF8.GetString, so when includeBom is true the returned string starts with a
    /// U+FEFF character.
    /// </summary>
    public string SignXml(string doc, bool includeBom)
    {
        XmlDocument xmldoc = null;
        MemoryStream msin = null;
        MemoryStream msout = null;
        Encoding ec = null;
        XmlTextWriter textWriter = null;
        byte[] result1;
        byte[] result2;
        string str = null;
        SignedXml signedXml = null;
        XmlElement xmlElement = null;

        xmldoc = new XmlDocument();
        result1 = System.Text.Encoding.UTF8.GetBytes(doc);
        msin = new MemoryStream(result1);
        msin.Flush();
        msin.Position = 0;

        xmldoc.Load(msin);

        signedXml = CreateSignedXml(xmldoc);

        xmlElement = signedXml.GetXml();

        // The signature element belongs to another XmlDocument, so it must be imported before it
        // can be appended.
        xmldoc.DocumentElement.AppendChild(xmldoc.ImportNode(xmlElement, true));

        msout = new MemoryStream();
        ec = new UTF8Encoding(includeBom);
        textWriter = new XmlTextWriter(msout, ec);
        // No formatting keeps the whitespace exactly as it was when the digest was computed.
        textWriter.Formatting = Formatting.None;
        xmldoc.Save(textWriter);
        result2 = msout.ToArray();

        str = Encoding.UTF8.GetString(result2);

        return str;
    }

    private SignedXml CreateSignedXml(XmlDocument doc)
    {
        SignedXml signedXml = new SignedXml(doc);
        Reference reference = CreateReference();
        signedXml.SigningKey = m_rsa;
        signedXml.AddReference(reference);
        // ComputeSignature must run after the key and reference are set.
        signedXml.ComputeSignature();
        return signedXml;
    }

    /// <summary>
    /// An empty Uri covers the whole document. The enveloped transform leaves the Signature element
    /// out of the digest, so appending it afterwards keeps the digest valid.
    /// </summary>
    private static Reference CreateReference()
    {
        Reference reference = new Reference();
        reference.Uri = "";
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        return reference;
    }

    /// <summary>
    /// The root's local name must equal the StringTable text, otherwise this throws. Each known
    /// child is Base64-decoded into RSAParameters: empty text gives null, unknown children are
    /// skipped, and a repeated child overwrites the earlier one. Invalid Base64 throws
    /// FormatException.
    /// </summary>
    private void SetPublicKey(string publicKey)
    {
        XmlDocument xeDocument;
        RSAParameters rsaParam;
        bool isMatch;

        rsaParam = new RSAParameters();
        xeDocument = new XmlDocument();
        xeDocument.LoadXml(publicKey);

        isMatch = xeDocument.DocumentElement.LocalName == StringTable.uza(25209);
        if (!isMatch)
        {
            throw new Exception(StringTable.uza(27107));
        }

        foreach (XmlNode xeNodes in xeDocument.DocumentElement.ChildNodes)
        {
            string nodeName = xeNodes.LocalName;

            switch (nodeName)
            {
                case "D":
                    rsaParam.D = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "P":
                    rsaParam.P = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "Q":
                    rsaParam.Q = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "DP":
                    rsaParam.DP = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "DQ":
                    rsaParam.DQ = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "InverseQ":
                    rsaParam.InverseQ = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "Exponent":
                    rsaParam.Exponent = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
                case "Modulus":
                    rsaParam.Modulus = string.IsNullOrEmpty(xeNodes.InnerText) ? null : Convert.FromBase64String(xeNodes.InnerText);
                    break;
            }
        }

        m_rsa.ImportParameters(rsaParam);
    }

    /// <summary>
    /// Fills the StringTable template in the order Modulus, Exponent, P, Q, DP, DQ, InverseQ, D,
    /// using an empty string for each missing value. A public-only export therefore leaves the
    /// private slots blank, and asking for private parameters from a public-only key makes
    /// ExportParameters throw.
    /// </summary>
    string GetPublicKey(bool includePrivateParameters)
    {
        RSAParameters param = m_rsa.ExportParameters(includePrivateParameters);

        string sPubKeyString = StringTable.uza(34175);

        sPubKeyString = string.Format(sPubKeyString,
            param.Modulus == null ? "" : Convert.ToBase64String(param.Modulus),
            param.Exponent == null ? "" : Convert.ToBase64String(param.Exponent),
            param.P == null ? "" : Convert.ToBase64String(param.P),
            param.Q == null ? "" : Convert.ToBase64String(param.Q),
            param.DP == null ? "" : Convert.ToBase64String(param.DP),
            param.DQ == null ? "" : Convert.ToBase64String(param.DQ),
            param.InverseQ == null ? "" : Convert.ToBase64String(param.InverseQ),
            param.D == null ? "" : Convert.ToBase64String(param.D));

        return sPubKeyString;
    }


    #endregion
}
