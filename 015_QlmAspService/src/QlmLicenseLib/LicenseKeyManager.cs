/*
 * Signs XML license data with an RSA key and checks such signatures, using an enveloped XML
 * signature. One RSA instance is created with the requested key size in the constructor.
 * ExportKeyXml signs with it and VerifySignature checks against it, so a document verifies only
 * against the key this instance holds. The Owner and Note setters also pass that instance to
 * edz.axhs, and Dispose clears it.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Helper class for RSA crypto
    /// </summary>

    internal class LicenseKeyManager : IDisposable
    {
        private const string CryptName = "QlmRsaCrypt";
        private const int Version = 1;
        private const string Prefix = "QLM";

        /// <summary>
        /// rsa class
        /// </summary>


        private System.Security.Cryptography.RSA rsa = null;
        private string owner = string.Empty;
        private string note = string.Empty;
        private int keySize = 1024;

        /// <summary>
        /// Picks a size from the length of an XML key string: over 700 characters gives 4096, 401
        /// to 700 gives 2048, and anything shorter gives 1024. For example, a 500-character string
        /// yields 2048, and a null string throws NullReferenceException.
        /// </summary>
        public static int SelectKeySize(string xmlString)
        {
            //   Return   1024   if   key   size   is   1024   
            //   Return   2048   if   key   size   is   2048   
            //   Return   4096   if   key   size   is   4096   
            if (xmlString.Length > 700)
                return 4096;
            else if (xmlString.Length > 400)
                return 2048;
            else
                return 1024;
        }

        #region constructors

        public LicenseKeyManager()
        {
            Initialize(1024);
        }

        public LicenseKeyManager(int keySize)
        {
            Initialize(keySize);
        }

        private void Initialize(int keySize)
        {
            this.keySize = keySize;

            rsa = System.Security.Cryptography.RSA.Create();
            rsa.KeySize = keySize;
        }
        #endregion



        #region IDisposable Members

        public void Dispose()
        {
            if (rsa != null)
            {
                rsa.Clear();
            }
        }

        #endregion

        #region public methods
        public string Owner
        {
            set
            {
                owner = value;
                // These setters are write-only and store the value, then pass the value together
                // with the shared RSA instance used for signing and verifying.
                edz.axhs(rsa, value);
            }
        }

        public string Note
        {
            set
            {
                note = value;
                edz.axhs(rsa, value);
            }
        }

        /// <summary>
        /// verify the signed xml doc
        /// </summary>
        /// <param name="qlmData"></param>
        /// <returns></returns>
        public bool VerifySignature(string qlmData)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // Malformed XML throws XmlException here, outside the try block, so the caller gets
            // the exception instead of false.
            document.LoadXml(qlmData);
            System.Security.Cryptography.Xml.SignedXml signedXml = new System.Security.Cryptography.Xml.SignedXml(document);
            // Elements are matched by qualified name, so there must be exactly one unprefixed
            // Signature element; none, or two or more, throws CryptographicException.
            System.Xml.XmlNodeList nodes = document.GetElementsByTagName("Signature");
            if (nodes.Count <= 0)
                throw new CryptographicException("Unable to locate License Signature");
            if (nodes.Count >= 2)
                throw new CryptographicException("Multiple Signatures Not Allowed");

            signedXml.LoadXml((System.Xml.XmlElement)nodes[0]);

            bool result = false;
            try
            {
                // Any exception raised by the check is logged and becomes false, so false means
                // either a bad signature or a check that could not run.
                result = signedXml.CheckSignature(rsa);
            }
            catch (Exception e)
            {
                SingletonHolder1253.bpms(1, 5, "CrvFsL", string.Format("Exception raised while checking signature:\n{0}\n{1}", e.GetType().FullName, e.Message));
            }

            return result;

        }

        /// <summary>
        /// Sign an xml doc
        /// </summary>
        /// <param name="qlmData"></param>
        /// <param name="emitIdentifier"></param>
        /// <returns></returns>
        public string ExportKeyXml(string qlmData, bool emitIdentifier)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();

            System.IO.MemoryStream input = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(qlmData));
            input.Flush();
            input.Position = 0L;
            document.Load(input);

            // The signature is computed before it exists in the document and then appended as the
            // root's last child, which the enveloped transform from CreateReference allows.
            System.Xml.XmlElement signature = CreateSignedXml(document).GetXml();
            document.DocumentElement.AppendChild(document.ImportNode(signature, true));

            System.IO.MemoryStream output = new System.IO.MemoryStream();
            // emitIdentifier controls the UTF-8 byte order mark; when it is true, GetString below
            // keeps the mark as a leading U+FEFF character.
            System.Text.Encoding encoding = new UTF8Encoding(emitIdentifier);
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(output, encoding);
            // No indentation is added, so saving does not insert whitespace into the signed
            // content.
            writer.Formatting = System.Xml.Formatting.None;
            document.Save(writer);
            byte[] bytes = output.ToArray();

            return Encoding.UTF8.GetString(bytes);
        }

        private System.Security.Cryptography.Xml.SignedXml CreateSignedXml(System.Xml.XmlDocument document)
        {
            System.Security.Cryptography.Xml.SignedXml signedXml = new System.Security.Cryptography.Xml.SignedXml(document);
            signedXml.AddReference(CreateReference());
            signedXml.SigningKey = rsa;
            signedXml.ComputeSignature();
            return signedXml;
        }

        private static System.Security.Cryptography.Xml.Reference CreateReference()
        {
            System.Security.Cryptography.Xml.Reference reference = new System.Security.Cryptography.Xml.Reference();
            // An empty URI references the whole document, and the enveloped-signature transform
            // drops the Signature element before digesting, so the digest stays valid once the
            // signature is inside the document.
            reference.Uri = "";
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            return reference;
        }
        #endregion
    }
}
