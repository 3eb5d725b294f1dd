namespace QlmLicenseLib
{
    using Bratelor.UtilityFunctions;
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Security.Principal;
    using System.Text;
    using System.Xml;
    /// <summary>
    /// RSA Helper class
    /// </summary>
    class RsaXmlSigner : IDisposable
    {
        private const string containerName = "QlmRsaCrypt";
        private const int BACKUP_VERSION = 1;
        private const string QLM = "QLM";

        private RSACryptoServiceProvider rsaProvider;
        private string keyContainer = string.Empty;
        private string keyName = string.Empty;
        private int keySize = 1024;

        /// <summary>
        /// Picks the key size from the payload length in characters: 701 or more gives 4096, 401 to
        /// 700 gives 2048, shorter gives 1024.
        /// </summary>
        public static int GetKeySize(string payload)
        {
            if (payload.Length > 700)
                return 4096;
            if (payload.Length > 400)
                return 2048;
            return 1024;
        }

        /// <summary>
        /// RsaXmlSigner Constructor
        /// Create the keys and initialize the RSA provider.
        /// Instantiate the RSACryptoServiceProvider.
        /// </summary>
        public RsaXmlSigner()
        {
            SetKeySize(1024);
        }

        /// <summary>
        /// RsaXmlSigner Constructor
        /// Create the keys and initialize the RSA provider.
        /// Instantiate the RSACryptoServiceProvider.
        /// </summary>
        public RsaXmlSigner(int keySize)
        {
            SetKeySize(keySize);
        }

        private void SetKeySize(int keySize)
        {
            this.keySize = keySize;
            // Provider type 1 is the RSA full provider type; a null container name makes the
            // provider use a temporary key container.
            var csp = new CspParameters(1);
            csp.KeyContainerName = null;

            csp.ProviderName = Constants.LICENSE_SIGNER_NAME;

            // Grants full control of the key to everyone, needed because the key lives in the
            // machine store that other accounts share.
            CryptoKeyAccessRule rule = new CryptoKeyAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                               CryptoKeyRights.FullControl, AccessControlType.Allow);
            csp.Flags = CspProviderFlags.UseMachineKeyStore;
            csp.CryptoKeySecurity.AddAccessRule(rule);

            // Creating the provider here generates a fresh key pair of the given size, replaced
            // later if a key is loaded through KeyContainer or KeyName.
            rsaProvider = new RSACryptoServiceProvider(keySize, csp);
        }


        /// <summary>
        /// Clears keys that could be on the disk and should always be destroyed
        /// done automatically by calling using () so make sure all classes that inherit this calls using...
        /// </summary>
        public void Dispose()
        {
            //Remove the key from the container.
            if (rsaProvider != null)
            {
                // Turned off before Clear so the key is removed from the machine store instead of
                // left behind.
                rsaProvider.PersistKeyInCsp = false;
                rsaProvider.Clear();
            }
        }

        /// <summary>
        /// Set the key of the instantiated RSA Crypto Service Provider
        /// </summary>
        public string KeyContainer
        {
            set
            {
                keyContainer = value;
                // The value must be RSA key XML; FromXmlString replaces the generated key, and bad
                // XML throws.
                rsaProvider.FromXmlString(value);
            }
        }

        /// <summary>
        /// Set the key of the instantiated RSA Crypto Service Provider
        /// </summary>
        public string KeyName
        {
            set
            {
                keyName = value;
                rsaProvider.FromXmlString(value);
            }
        }

        /// <summary>
        /// Verify if the the XML is signed and valid
        /// </summary>
        public bool VerifySignature(string strKey)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strKey);
            SignedXml signedXml = new SignedXml(xmlDoc);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
            // Zero or several Signature elements are rejected up front, so only a document with
            // exactly one is checked.
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }

            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }
            // Load the first <signature> node.  
            signedXml.LoadXml((XmlElement)nodeList[0]);
            bool verified = false;

            try
            {
                // Any exception during the check is logged and the method returns false rather
                // than throwing.
                verified = signedXml.CheckSignature(rsaProvider);
            }
            catch (Exception ex)
            {
                Log.WriteEntry(EventLogEntryType.ERROR, 5, "Error while checking signature.",
                               string.Format("Signature error message:\n{0}\n{1}", ex.Message, ex.StackTrace));
            }


            // Check the signature and return the result.
            return verified;
        }

        /// <summary>
        /// XML Sign
        /// </summary>
        public string SignXml(string strKey, bool emitUtf8Identifier)
        {
            var xmlDoc = new XmlDocument();
            var ms = new MemoryStream(Encoding.UTF8.GetBytes(strKey));
            // Position is reset to the start so Load reads the whole UTF-8 buffer.
            ms.Flush();
            ms.Position = 0;
            xmlDoc.Load(ms);

            XmlElement xmlDigitalSignature = getSignedXmlObject(xmlDoc).GetXml();
            // The signature is appended inside the root element, making it an enveloped signature
            // as the reference transform expects.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

            var output = new MemoryStream();
            // The flag only controls whether the writer emits a byte order mark before the XML.
            var encoding = new UTF8Encoding(emitUtf8Identifier);
            var tw = new XmlTextWriter(output, encoding);
            tw.Formatting = Formatting.None;
            xmlDoc.Save(tw);
            byte[] signedBytes = output.ToArray();

            // If a byte order mark was written, decoding keeps it as a leading U+FEFF character in
            // the string.
            return Encoding.UTF8.GetString(signedBytes);
        }

        private SignedXml getSignedXmlObject(XmlDocument xmlDoc)
        {
            var signedXml = new SignedXml(xmlDoc);
            signedXml.AddReference(getReference());
            signedXml.SigningKey = rsaProvider;
            signedXml.ComputeSignature();
            return signedXml;
        }


        private static Reference getReference()
        {
            // Add an enveloped transformation to the reference.
            Reference reference = new Reference();
            // An empty URI signs the whole document; the enveloped transform removes the Signature
            // element itself from the digest.
            reference.Uri = "";
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform(false));

            return reference;
        }
    }
}
