/*
 * Wraps an RSA key pair to encrypt short strings, export keys as XML, and produce or check
 * enveloped XML digital signatures. Each instance holds a CSP-based provider and a CNG provider.
 * Setting PublicKey or PrivateKey loads the same XML key into both, while Encrypt, key export,
 * signing and verification use only the CSP provider. SignXml parses the text and has
 * SignXmlFragment and GetXmlSignReference build and compute the signature. It then appends the
 * signature to the root element and serializes the document. VerifyXml checks such a document
 * against the current key, and Dispose releases both providers.
 */
using System;
using System.Xml;
using System.Text;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.ComponentModel;
using System.IO;

namespace IsUtils
{
  
  /// <summary>
  /// StringWriter reports UTF-16 by default; overriding Encoding makes an XmlWriter over this
  /// writer declare encoding="utf-8" in its XML declaration.
  /// </summary>
  public class StringWriterUtf8 : StringWriter
  {
    public StringWriterUtf8(StringBuilder sb) : base(sb) { }
    public override Encoding Encoding => Encoding.UTF8;
  }


  public class IsRSACrypt : IDisposable
  {
    #region Fields

    #region Constants

    /// <summary>
    /// Provider type passed to the CspParameters constructor.
    /// </summary>
    private const int DefaultCrypt = 1;

    private const string DefaultKeyContainerName = "";

    #endregion //Constants

    #region Private static

    #endregion //Private static

    #region Private instance

    private RSACryptoServiceProvider m_RSAProvider;

    private RSACng m_RSAProviderCng;

    #endregion //Private instance

    #region Public static

    /// <summary>
    /// Guesses key size from the length of the XML private key text, since longer moduli give
    /// longer Base64 fields. Example: a 2000-character key gives 2048, 3000 or more gives 4096, and
    /// null, empty or 1500 and below give 1024.
    /// </summary>
    public static int GetBitStrengthFromPrivateKey(string prk)
    {
      if (string.IsNullOrEmpty(prk)) return 1024;
      if (prk.Length >= 3000) return 4096;
      if (prk.Length > 1500) return 2048;
      return 1024;
    }

    #endregion //Public static

    #region Public instance

    #endregion //Public instance

    #endregion //Fields

    #region Properties

    #region Public

    #region Public static

    #endregion //Public static

    #region Public instance

    private string m_PublicKey = string.Empty;
    /// <summary>
    /// Write-only; FromXmlString replaces the key in both providers, so a later Encrypt or
    /// VerifyXml uses this key, and malformed XML throws from the setter.
    /// </summary>
    public string PublicKey
    {
      set
      {
        m_PublicKey = value;
        m_RSAProvider.FromXmlString(m_PublicKey);
        m_RSAProviderCng.FromXmlString(m_PublicKey);
      }
    }

    private string m_PrivateKey = string.Empty;
    /// <summary>
    /// Same as PublicKey but the XML carries private parameters, which SignXml needs because
    /// signing uses m_RSAProvider.
    /// </summary>
    public string PrivateKey
    {
      set
      {
        m_PrivateKey = value;
        m_RSAProvider.FromXmlString(m_PrivateKey);
        m_RSAProviderCng.FromXmlString(m_PrivateKey);
      }
    }

    #endregion //Public instance

    #endregion //Public

    #region Internal

    #region Internal static

    #endregion //Internal static

    #region Internal instance

    #endregion //Internal instance

    #endregion //Internal

    #region Private

    #region Private static

    #endregion //Private static

    #region Private instance

    private int m_Crypt = 1024;

    /// <summary>
    /// Key used by Encrypt when neither PublicKey nor PrivateKey has been set.
    /// </summary>
    private string m_DefaultPublicKey = StringTable.Lookup(98142);

    #endregion //Private instance

    #endregion //Private

    #endregion //Properties

    #region Construction and Destruction

    /// <summary>
    /// Until a key property is set, the two providers hold separately generated keys of bitStrength
    /// bits.
    /// </summary>
    public IsRSACrypt(string containerName, int bitStrength)
    {
      m_Crypt = bitStrength;

      CspParameters cspParams = new CspParameters(DefaultCrypt);
      if (string.IsNullOrEmpty(containerName) == false)
        cspParams.KeyContainerName = containerName;
      // Keeps the named container in the machine key store rather than the user profile.
      cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
      m_RSAProviderCng = new RSACng(bitStrength);
      m_RSAProvider = new RSACryptoServiceProvider(bitStrength, cspParams);
      // Prevents the generated or loaded key from staying in the container after the provider is
      // disposed.
      m_RSAProvider.PersistKeyInCsp = false;
    }

    public void Dispose()
    {
      if (m_RSAProvider != null)
      {
        m_RSAProvider.PersistKeyInCsp = false;
        m_RSAProvider.Dispose();
      }
      if (m_RSAProviderCng != null)
        m_RSAProviderCng.Dispose();
    }

    #endregion //Construction and Destruction

    #region Public functions

    #region Public static

    #endregion //Public static

    #region Public instance

    /// <summary>
    /// The text is encoded as UTF-16, two bytes per character, so RSA size limits bite early.
    /// Example: with a 1024-bit key, OAEP allows 86 bytes (43 characters) and PKCS#1 v1.5 allows
    /// 117 bytes (58 characters). The result is the Base64 of one modulus-sized block, which is 172
    /// characters for 1024 bits.
    /// </summary>
    public string Encrypt(string text, bool useOAEPPadding)
    {
      if (string.IsNullOrEmpty(m_PublicKey) && string.IsNullOrEmpty(m_PrivateKey)) PublicKey = m_DefaultPublicKey;
      byte[] data = Encoding.Unicode.GetBytes(text);
      byte[] encryptedData = m_RSAProvider.Encrypt(data, useOAEPPadding);
      return Convert.ToBase64String(encryptedData);
    }

    /// <summary>
    /// Returns the same XML pair as GenerateKeys. If the private key XML fails to parse, it returns
    /// false with privateKey already filled and publicKey empty.
    /// </summary>
    public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
    {
      bool result = false;

      privateKey = string.Empty;
      publicKey = string.Empty;
      try
      {
        var privateKeyNetSdk2 = m_RSAProvider.ToXmlString(true);
        var publicKeyNetSdk2 = m_RSAProvider.ToXmlString(false);

        privateKey = privateKeyNetSdk2;

        XmlNode n = null;
        {
          var publicKeyXml = new XmlDocument();
          publicKeyXml.LoadXml(privateKeyNetSdk2);
          n = publicKeyXml.SelectSingleNode("DSAKeyValue/Y");
          publicKey = publicKeyNetSdk2;
        }
        result = true;
      }
      catch
      {

      }

      return result;
    }

    /// <summary>
    /// publicKey is the standard RSA public XML. privateKey wraps the outer XML of any
    /// DSAKeyValue/Y and DSAKeyValue/P nodes found in the private key XML, using an empty string
    /// for each absent node.
    /// </summary>
    public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
    {
      bool result = false;

      privateKey = string.Empty;
      publicKey = string.Empty;
      try
      {
        var privateKeyNetSdk2 = m_RSAProvider.ToXmlString(true);

        publicKey = m_RSAProvider.ToXmlString(false);
        {
          var publicKeyXml = new XmlDocument();
          publicKeyXml.LoadXml(privateKeyNetSdk2);

          var nlY = publicKeyXml.SelectSingleNode("DSAKeyValue/Y");
          var strY = string.Empty;
          if (nlY != null)
          {
            strY = nlY.OuterXml;
          }

          var nlP = publicKeyXml.SelectSingleNode("DSAKeyValue/P");
          var strP = string.Empty;
          if (nlP != null)
          {
            strP = nlP.OuterXml;
          }
          privateKey = string.Format("<PrivateKey>{0}{1}</PrivateKey>",
            strY, strP);
        }
        result = true;
      }
      catch
      {
      }
      return result;
    }

    /// <summary>
    /// ToXmlString(true) includes the private CRT parameters, while false yields only Modulus and
    /// Exponent. Any exception is swallowed, leaving both outputs empty and returning false.
    /// </summary>
    public bool GenerateKeys(out string privateKey, out string publicKey)
    {
      bool result = false;

      privateKey = string.Empty;
      publicKey = string.Empty;
      try
      {
        privateKey = m_RSAProvider.ToXmlString(true);
        publicKey = m_RSAProvider.ToXmlString(false);
        result = true;
      }
      catch
      {
      }
      return result;
    }

    public enum ESignatureAlgorithm
    {
      [Description("SHA1 Signature")] Sha1 = 1, [Description("SHA256 Signature")]
      Sha256 = 2
    } 

    public string SignXml(string xmlFragment, bool writeBOM, 
      ESignatureAlgorithm signatureAlgorithm)
    {
      XmlDocument xmlDoc = new XmlDocument();
      MemoryStream ms = null;
      try
      {
        ms = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
        ms.Flush();
        ms.Seek(0, SeekOrigin.Begin);
        xmlDoc.Load(ms);

        XmlElement signedXmlElement = SignXmlFragment(xmlDoc, signatureAlgorithm).GetXml();

        xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(signedXmlElement, true));

        // Encoding.UTF8 emits a byte order mark, while a default UTF8Encoding does not. With the
        // mark, the returned string starts with U+FEFF, because GetString keeps it.
        Encoding encode =  writeBOM == true ? Encoding.UTF8 : new UTF8Encoding();

        using (MemoryStream stream = new MemoryStream())
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, encode))
        {
          // No indentation is added, so the serialized text matches the content that was digested.
          xmlTextWriter.Formatting = System.Xml.Formatting.None;

          xmlDoc.Save(xmlTextWriter);
          var textContent = stream.ToArray();

          return Encoding.UTF8.GetString(textContent);
        }
      }
      finally
      {
        if (ms != null)
          ms.Dispose();
      }
    }

    /// <summary>
    /// The check uses m_RSAProvider, so the signer's key must be loaded first through PublicKey or
    /// PrivateKey. Returns false on a mismatch.
    /// </summary>
    public bool VerifyXml(string xmlFragment)
    {
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.LoadXml(xmlFragment);
      SignedXml signedXml = new SignedXml(xmlDoc);
      XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
      // Exactly one ds:Signature element is accepted; zero or several throw.
      if (nodeList.Count <= 0)
      {
        throw new CryptographicException("ds:Signature");
      }
      if (nodeList.Count >= 2)
      {
        throw new CryptographicException("ds:Signature");
      }
      signedXml.LoadXml((XmlElement)nodeList[0]);
      return signedXml.CheckSignature(this.m_RSAProvider);
    }

    private SignedXml SignXmlFragment(XmlDocument xmlDoc, ESignatureAlgorithm signatureAlgorithm)
    {
      SignedXml signedXml = new SignedXml(xmlDoc);
      if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
      {
        // Registers the SHA-256 signature description under its URI so SignedXml can resolve the
        // method. This runs on every SHA-256 call.
        CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription), new string[]{"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256"});
        signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/2001/10/xml-exc-c14n#";
      }
      else
      {
        signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
        signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
      }
      // Needs a private key; the CSP provider supplies it.
      signedXml.SigningKey = m_RSAProvider;
      Reference reference = GetXmlSignReference(signatureAlgorithm);
      signedXml.AddReference(reference);
      signedXml.ComputeSignature();
      return signedXml;
    }

    private static Reference GetXmlSignReference(ESignatureAlgorithm signatureAlgorithm)
    {
      Reference reference = new Reference();
      // An empty URI references the whole document containing the signature.
      reference.Uri = "";
      // Removes the Signature element before digesting, so appending it after signing does not
      // change the digest.
      reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
      if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
      {
        // SHA-256 signatures also use exclusive canonicalization and a SHA-256 digest; otherwise
        // the digest is SHA-1 with no extra transform.
        reference.AddTransform(new XmlDsigExcC14NTransform());
        reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
      }
      else
        reference.DigestMethod = "http://www.w3.org/2000/09/xmldsig#sha1";
      return reference;
    }

    #endregion //Public instance

    #endregion //Public functions

    #region Internal functions

    #region Internal static

    #endregion //Internal static

    #region Internal instance

    #endregion //Internal instance

    #endregion //Internal functions

    #region Private functions

    #region Private static

    #endregion //Private static

    #region Private instance

    #endregion //Private instance

    #endregion //Private functions
  }
}
