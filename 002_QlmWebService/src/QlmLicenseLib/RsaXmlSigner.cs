using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// We
    ///   - create an RSA private/public key pair
    ///   - sign xml-fragments (license files that can be imported by the license wizard)
    ///     using the private key
    ///   - verify signed xml-fragments using the public key
    /// </summary>
    internal class RsaXmlSigner : IDisposable
    {
        #region constants

        const string XMLSIGNATURE = "QlmRsaCrypt";
        const int XMLSIGNATUREVERSION = 1;

        const string QLMBEGINTAG = "QLM";

        #endregion

        #region rsa instance

        private RSA _rsaInstance;

        #endregion

        /// <summary>
        /// Given the private key in XML format, it decides whether the
        /// key has a key size of 1024, 2048 or 4096.
        /// </summary>
        /// <param name="prk">private key in XML format</param>
        /// <returns>1024, 2048 or 4096</returns>
        public static int GetKeySize(string prk)
        {
            // The key size is estimated from the length of the XML text alone, not by parsing it.
            // A key over 700 characters counts as 4096 bits, 401 to 700 as 2048, and anything
            // shorter as 1024. A null string throws here.
            if (prk.Length > 700)
                return 4096;

            if (prk.Length > 400)
                return 2048;

            return 1024;
        }

        private string _strSigner = string.Empty;
        private string _strPropagate = string.Empty;
        private int _keySize = 1024;

        #region constructor

        /// <summary>
        /// Without an explicit size the generated key is 1024 bits, matching the fallback of
        /// GetKeySize.
        /// </summary>
        public RsaXmlSigner()
        {
            Initialize(1024);
        }

        public RsaXmlSigner(int keySize)
        {
            Initialize(keySize);
        }

        private void Initialize(int keySize)
        {
            _keySize = keySize;

            // The size is set before any key is imported or used, so a freshly generated key has
            // the requested length. A size the RSA provider rejects throws here.
            _rsaInstance = RSA.Create();
            _rsaInstance.KeySize = keySize;
        }

        public void Dispose()
        {
            if (_rsaInstance != null)
                _rsaInstance.Dispose();
        }

        public string PrimaryKey
        {
            // Both setters import into the same RSA instance, so each replaces the key imported
            // before it. Whichever of PrimaryKey or SecondaryKey is set last is the key used for
            // signing and verifying.
            set
            {
                _strSigner = value;
                _rsaInstance.FromXmlString(value);
            }
        }

        public string SecondaryKey
        {
            set
            {
                _strPropagate = value;
                _rsaInstance.FromXmlString(value);
            }
        }



        #endregion

        #region sign/verify

        /// <summary>
        /// Verification is a two step process.
        /// 
        /// In the beginning you import the xml-fragment which holds the signature.
        /// 
        /// Then you verify the signature.
        /// </summary>
        /// <param name="xmlFragment">XML-Fragment that we received from the license-wizard tool</param>
        /// <returns>false, if the signature is not correct</returns>
        public bool VerifySignature(string xmlFragment)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xmlFragment);

            var signedXml = new SignedXml(doc);

            // The document must hold exactly one signature element. None or several throws rather
            // than returning false, so callers see a malformed fragment differently from a bad
            // signature.
            var nodeList = doc.GetElementsByTagName(StringTable.GetResourceString(503078));

            if (nodeList.Count <= 0)
                throw new CryptographicException("No signature found.");

            if (nodeList.Count >= 2)
                throw new CryptographicException("More than one signature found.");

            signedXml.LoadXml((XmlElement)nodeList[0]);
            bool isValid = false;

            // Failures inside CheckSignature are logged and reported as an invalid signature
            // instead of being thrown.
            try
            {
                isValid = signedXml.CheckSignature(_rsaInstance);
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1,
                    5,
                    "QlmRsaCrypt.Verify() failed at CheckSignature.",
                    $"ex={ex.Message}, ex_type={ex.GetType()}");
            }

            return isValid;
        }

        /// <summary>
        /// Generates an XML-Fragment that contains the xml fragment and its signature.
        /// </summary>
        public string SignXmlFragment(string xmlFragment, bool writeBOM)
        {
            var doc = new XmlDocument();
            // Loading through UTF-8 bytes instead of LoadXml lets the reader honour an encoding
            // declared in the fragment's XML header.
            var stmIn = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
            stmIn.Position = 0;
            doc.Load(stmIn);
            stmIn.Close();

            // Create a SignedXml object which is able to sign xml fragments.
            var signedXml = CreateSignedXml(doc);

            // Append the signature to the root node.
            var signature = signedXml.GetXml();
            // The signature is appended after signing. This works only because the reference's
            // enveloped transform strips the signature element again when verifying.
            doc.DocumentElement.AppendChild(doc.ImportNode(signature, true));


            // creates the final xml output, everything else is just helper code ...
            MemoryStream stm = new MemoryStream();

            // The writeBOM flag decides whether the UTF-8 byte order mark is written into the
            // stream.
            Encoding encoding = new UTF8Encoding(writeBOM);

            using (var xmlTextWriter = new XmlTextWriter(stm, encoding))
            {
                // No formatting is applied, so no whitespace is added. Whitespace added after
                // signing would change the signed content and break verification.
                xmlTextWriter.Formatting = Formatting.None;
                doc.Save(xmlTextWriter);
            }
            var xmlAsByteArray = stm.ToArray();

            // If a byte order mark was written, decoding keeps it as a leading U+FEFF character in
            // the returned string.
            return Encoding.UTF8.GetString(xmlAsByteArray);
        }

        /// <summary>
        /// Signs the XML-Document using the current key
        /// </summary>
        /// <param name="doc">XML</param>
        /// <returns>SignedXml instance</returns>
        private SignedXml CreateSignedXml(XmlDocument doc)
        {
            var signedXml = new SignedXml(doc);
            signedXml.SigningKey = _rsaInstance;

            var reference = createReference();

            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            return signedXml;
        }

        /// <summary>
        /// Creates a reference that is able to sign an xml fragment and adds a
        /// transformation that allows us to skip the root node.
        /// </summary>
        /// <returns>Reference that signs the XML-Fragment Root-Node</returns>
        private static Reference createReference()
        {
            var reference = new Reference();

            // root element URI=""
            reference.Uri = "";

            // enveloped signature means that the signature is inside of the xml we sign
            // and remove the signature from the xml document we sign (important)
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            return reference;
        }

        /// <summary>
        /// Only an RSAKeyValue root is accepted. Unknown child elements are ignored, and empty
        /// elements leave that parameter null.
        /// </summary>
        private void FromXmlString(string xmlString)
        {
            RSAParameters parameters = new RSAParameters();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlString);

            if (string.Equals(xmlDoc.DocumentElement.Name, "RSAKeyValue"))
            {
                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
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
                throw new CryptographicException(StringTable.GetResourceString(513968));
            }

            _rsaInstance.ImportParameters(parameters);
        }

        /// <summary>
        /// Null parameters, such as the private ones when includePrivateParameters is false, are
        /// written as empty elements.
        /// </summary>
        private string ToXmlString(bool includePrivateParameters)
        {
            RSAParameters parameters = _rsaInstance.ExportParameters(includePrivateParameters);

            return
                "<RSAKeyValue>" +
                    $"<Modulus>{(parameters.Modulus == null ? null : Convert.ToBase64String(parameters.Modulus))}</Modulus>" +
                    $"<Exponent>{(parameters.Exponent == null ? null : Convert.ToBase64String(parameters.Exponent))}</Exponent>" +
                    $"<P>{(parameters.P == null ? null : Convert.ToBase64String(parameters.P))}</P>" +
                    $"<Q>{(parameters.Q == null ? null : Convert.ToBase64String(parameters.Q))}</Q>" +
                    $"<DP>{(parameters.DP == null ? null : Convert.ToBase64String(parameters.DP))}</DP>" +
                    $"<DQ>{(parameters.DQ == null ? null : Convert.ToBase64String(parameters.DQ))}</DQ>" +
                    $"<InverseQ>{(parameters.InverseQ == null ? null : Convert.ToBase64String(parameters.InverseQ))}</InverseQ>" +
                    $"<D>{(parameters.D == null ? null : Convert.ToBase64String(parameters.D))}</D>" +
                "</RSAKeyValue>";
        }

        #endregion
    }
}
