/*
 * Signs XML text with an RSA key and checks signatures on XML text. Every instance holds one RSA
 * object, created in the constructor and shared by signing, verification and key import and
 * export. Signing turns the input text into a stream, loads it into an XmlDocument, computes a
 * signature over it, adds the signature element and writes the document back out as encoded text.
 * Verification loads the text, requires exactly one signature node and checks it against the same
 * key. Callers should dispose the instance so the key object is released.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

/// <summary>
/// RSA based XML signing and signature verification.
/// </summary>
internal class RsaXmlSigner : IDisposable {
    private const string ProviderName = "QlmRsaCrypt";
    private const int ProviderVersion = 1;
    private const string ProductPrefix = "QLM";

    /// <summary>
    /// Chooses a key size in bits from the length of the given text.
    /// </summary>
    public static int ComputeKeySize(string text) {
        // Both bounds are strict: a length of 500 gives 2048, exactly 700 also gives 2048, and 400
        // or less gives 1024.
        int keySize;
        if (TextLength.kbr(text) > 700) {
            keySize = 4096;
        } else if (TextLength.kbr(text) > 400) {
            keySize = 2048;
        } else {
            keySize = 1024;
        }
        return keySize;
    }

    private string containerName = string.Empty;
    private string signatureAlgorithm = string.Empty;
    private int keySize = 1024;
    /// <summary>
    /// The key object shared by every operation below; it is set in the constructors, so Dispose's
    /// null check only matters if InitializeKey did not complete.
    /// </summary>
    private RSA rsa = null;

    /// <summary>
    /// Construct a key pair with the default key size.
    /// </summary>
    public RsaXmlSigner() => this.InitializeKey(1024);

    /// <summary>
    /// Construct a key pair with the given key size.
    /// </summary>
    public RsaXmlSigner(int keySizeInBits) => this.InitializeKey(keySizeInBits);

    /// <summary>
    /// Creates the key object and sets its size.
    /// </summary>
    private void InitializeKey(int keySizeInBits) {
        this.keySize = keySizeInBits;
        // The key object is created first and then given the requested size, so the size applies
        // to this instance's key.
        this.rsa = SingletonHolder010.wce();
        SingletonHolder011.wcg(this.rsa, keySizeInBits);
    }

    /// <summary>
    /// Releases the key object.
    /// </summary>
    public void Dispose() {
        if (this.rsa != null) {
            SingletonHolder012.wci(this.rsa);
        }
    }

    /// <summary>
    /// Container name
    /// </summary>
    public string ContainerName {
        set {
            this.containerName = value;
            SingletonHolder013.wck(this.rsa, value);
        }
    }

    /// <summary>
    /// Signature algorithm
    /// </summary>
    public string SignatureAlgorithm {
        set {
            this.signatureAlgorithm = value;
            SingletonHolder013.wck(this.rsa, value);
        }
    }

    /// <summary>
    /// Verifies the single signature contained in the given XML.
    /// </summary>
    public bool VerifySignature(string xml) {
        XmlDocument document = XmlDocumentFactory.ofg();
        XmlAttributeAdder.ofk(document, xml);
        SignedXml signedXml = SingletonHolder014.wcm(document);
        // Only the first node of this list is used, so the count checks below come first.
        XmlNodeList signatures = SingletonHolder015.wco(document, StringTable.jkz(29766));
        // Having no signature node or more than one node is reported by throwing to the caller,
        // not by returning false.
        if (NodeListCounter.owj(signatures) <= 0) {
            throw SingletonHolder016.wcq(StringTable.jkz(29702));
        }
        if (NodeListCounter.owj(signatures) >= 2) {
            throw SingletonHolder016.wcq(StringTable.jkz(30178));
        }
        // The one signature element is handed to the SignedXml built over the same document, ready
        // to be checked.
        SingletonHolder018.wcu(signedXml, (XmlElement)SingletonHolder017.wcs(signatures, 0));
        bool isValid = false;
        // Any exception raised while checking is logged and turns into a false result, so callers
        // cannot tell a bad signature from a failed check.
        try {
            isValid = SingletonHolder019.wcw(signedXml, this.rsa);
        } catch (Exception ex) {
            EventLogger.neb(1, 5, StringTable.jkz(26189), ExceptionMessageBuilder.jwl(StringTable.jkz(26152), ExceptionFormatter.jwp(ex), ExceptionDataReader.uyo(ex)));
        }
        return isValid;
    }

    /// <summary>
    /// Signs the given XML and returns the signed document as text.
    /// </summary>
    public string SignXml(string xml, bool encodingOption) {
        XmlDocument document = XmlDocumentFactory.ofg();
        // The text is passed through two helpers before parsing, so what gets loaded into the
        // document is the transformed content, not the raw string.
        byte[] xmlBytes = MessageHasher.kys(AppPathProvider.lof(), xml);
        MemoryStream input = Base64Decoder.kru(xmlBytes);
        StreamCloser.lnr(input);
        CryptoStreamWriter.qfh(input, 0L);
        XmlElementWriter.qtd(document, input);
        // The signature is computed over the document as it stands, before the signature element
        // itself is added.
        SignedXml signedXml = this.CreateSignedXml(document);
        XmlElement signature = SingletonHolder021.wda(signedXml);
        // The new signature element is placed in the document relative to its top node, so it
        // becomes part of the saved output.
        XmlDocumentSaver.oum(XmlDocumentLoader.ovh(document), XmlCanonicalizer.ovf(document, signature, true));
        MemoryStream output = MemoryStreamFactory.ojk();
        // The boolean only chooses the text encoding the serialized document is written with.
        Encoding encoding = FileWriteOptionsFactory.ote(encodingOption);
        XmlTextWriter writer = XmlTextEncoder.otg(output, encoding);
        // Formatting.None stops the writer from adding indentation, which would change the content
        // after it has been signed.
        SingletonHolder022.wdc(writer, Formatting.None);
        SingletonHolder023.wde(document, writer);
        byte[] signedBytes = MemoryStreamReader.ojy(output);
        // The written bytes are turned back into text by a helper that also receives the
        // application path value used on input.
        return Base64Encoder.oku(AppPathProvider.lof(), signedBytes);
    }

    /// <summary>
    /// Creates a signed xml object for the document and computes its signature.
    /// </summary>
    private SignedXml CreateSignedXml(XmlDocument document) {
        SignedXml signedXml = SingletonHolder014.wcm(document);
        // The reference and the key must both be attached before the final call, which takes only
        // the SignedXml and so works on what was attached.
        SingletonHolder025.wdi(signedXml, CreateReference());
        SingletonHolder026.wdk(signedXml, this.rsa);
        SingletonHolder027.wdm(signedXml);
        return signedXml;
    }

    /// <summary>
    /// Creates the reference to the whole document.
    /// </summary>
    private static Reference CreateReference() {
        Reference reference = SingletonHolder028.wdo();
        SingletonHolder029.wdq(reference, string.Empty);
        SingletonHolder031.wdu(reference, SingletonHolder030.wds());
        return reference;
    }

    /// <summary>
    /// Reads RSA parameters from the given XML and imports them into the key.
    /// </summary>
    private void LoadKeyFromXml(string xml) {
        // Starts from default values, so any element missing from the input leaves its field null
        // when the key is imported.
        RSAParameters parameters = default(RSAParameters);
        XmlDocument document = XmlDocumentFactory.ofg();
        XmlAttributeAdder.ofk(document, xml);
        bool isKeyValue = ProcessNameComparer.osw(XmlNodeNameReader.oug(XmlDocumentLoader.ovh(document)), StringTable.jkz(40936));
        // A top node with any other name rejects the input with an argument exception before any
        // parameter is read.
        if (!isKeyValue) {
            throw ArgumentExceptionFactory.lnv(StringTable.jkz(39069));
        }
        IEnumerator enumerator = XmlNodeEnumerator.ogy(XmlNodeSelector2.uof(XmlDocumentLoader.ovh(document)));
        try {
            // Only the top node's children are visited. Names that match none of the eight are
            // ignored, and a repeated name overwrites the earlier value.
            while (EnumeratorHelper.nxd(enumerator)) {
                XmlNode node = (XmlNode)EnumeratorCurrent.oha(enumerator);
                string name = XmlNodeNameReader.oug(node);
                if (ElementValidator.lgv(name, StringTable.jkz(40855))) {
                    // An element whose text fails the helper's check is stored as null instead of
                    // being decoded.
                    parameters.Modulus = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39132))) {
                    parameters.Exponent = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39127))) {
                    parameters.P = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39121))) {
                    parameters.Q = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39141))) {
                    parameters.DP = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39160))) {
                    parameters.DQ = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39157))) {
                    parameters.InverseQ = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                } else if (ElementValidator.lgv(name, StringTable.jkz(39052))) {
                    parameters.D = StringChecks.kqi(NodeTextReader.ofo(node)) ? null : Base64Decoder2.kyk(NodeTextReader.ofo(node));
                }
            }
        } finally {
            // The enumerator is disposed only when it implements IDisposable, even if reading a
            // node throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                DisposeHelper.jud(disposable);
            }
        }
        // The collected parameters are imported into the shared key only after every child has
        // been read.
        SingletonHolder032.wdw(this.rsa, parameters);
    }

    /// <summary>
    /// Exports the RSA parameters of the key as formatted text.
    /// </summary>
    private string ExportKeyToXml(bool includePrivateParameters) {
        // The flag decides whether the private fields are exported; fields that come back null are
        // passed to the format as null.
        RSAParameters parameters = SingletonHolder033.wdy(this.rsa, includePrivateParameters);
        string format = StringTable.jkz(38742);
        // The format string fills eight placeholders in a fixed order: Modulus, Exponent, P, Q,
        // DP, DQ, InverseQ, D.
        return StringFormatter.jtv(format, new object[] {
            parameters.Modulus != null ? ByteArrayDecoder.kxq(parameters.Modulus) : null,
            parameters.Exponent != null ? ByteArrayDecoder.kxq(parameters.Exponent) : null,
            parameters.P != null ? ByteArrayDecoder.kxq(parameters.P) : null,
            parameters.Q != null ? ByteArrayDecoder.kxq(parameters.Q) : null,
            parameters.DP != null ? ByteArrayDecoder.kxq(parameters.DP) : null,
            parameters.DQ != null ? ByteArrayDecoder.kxq(parameters.DQ) : null,
            parameters.InverseQ != null ? ByteArrayDecoder.kxq(parameters.InverseQ) : null,
            parameters.D != null ? ByteArrayDecoder.kxq(parameters.D) : null
        });
    }
}
