/*
 * Keeps the floating-license state in an XML file at dbPath and checks the configured keys against
 * it. ValidateLicense checks the activation and computer keys and, on success, reports the seat
 * counts. LoadLicenseDocument reads the file with retries, then under a FileLock, and finally
 * falls back to GetOrCreateLicenseDocument, which restores a backup copy or writes a new document
 * through CreateFloatingLicenseFile. The encrypt and decrypt helpers change values only when the
 * license object's algorithm is Aes; otherwise they return the input unchanged.
 */
using QlmLicenseEnforcer;
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            var ret = false;
            // Both counts stay -1 on every failure path, so callers can tell a failed check from a
            // real count of zero.
            totalNumLicenses = numActiveLicenses = -1; //assume it failed.
            errorMsg = string.Empty;

            // try to validate by floating license key
            if (!string.IsNullOrEmpty(activationKey) && !string.IsNullOrEmpty(computerKey))
            {
                var bExpired = false;

                // Reached only when both activationKey and computerKey are non-empty; otherwise
                // ret stays false and errorMsg stays empty.
                if (ValidateLicenseKey(computerID, activationKey, computerKey, productCode, out bExpired, out errorMsg))
                {
                    if (bExpired)
                    {
                        // A key that validates but has expired still returns false, and the expiry
                        // message replaces whatever ValidateLicenseKey wrote.
                        errorMsg = Definitions.Message(SymbolTable.LicenseExpired);
                    }
                    else
                    {
                        ret = true;
                        totalNumLicenses = qlm.GetMaxNumUsers();
                        numActiveLicenses = GetNumActiveLicenses();
                    }
                }
            }

            return ret;
        }

        private XmlDocument LoadLicenseDocument()
        {
            XmlDocument ret = null;

            var fileMissing = !File.Exists(dbPath);

            if (fileMissing)
            {
                // A missing file is restored or created first, but the retry loop below still
                // reloads it from disk afterward.
                ret = GetOrCreateLicenseDocument();
            }

            // Each attempt that yields null or throws sleeps RETRY_LOAD_INTERVAL; if _retryCount
            // is 0 the loop is skipped and the locked path below decides.
            for (var retryCount = 0; retryCount < _retryCount; retryCount++)
            {
                try
                {
                    ret = LoadXmlFromFile(dbPath);
                    if (ret != null) break;
                    Thread.Sleep(RETRY_LOAD_INTERVAL);
                }
                catch
                {
                    Thread.Sleep(RETRY_LOAD_INTERVAL);
                }
            }

            if (ret == null)
            {
                // The last attempt runs under a FileLock built from databaseKey and _nodeName, so
                // the reload or recreation happens while the lock is held; disposal releases it.
                using (var fileLock = new FileLock(databaseKey, _nodeName))
                {
                    ret = LoadXmlFromFile(dbPath);
                    if (ret == null)
                    {
                        // When a backup exists, GetOrCreateLicenseDocument calls back into
                        // LoadLicenseDocument.
                        ret = GetOrCreateLicenseDocument();
                    }
                }
            }
            return ret;
        }

        private XmlDocument LoadXmlFromFile(string fileName)
        {
            XmlDocument ret = null;
            try
            {
                // FileShare.ReadWrite lets this read proceed while other handles have the file
                // open for writing.
                using var fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var bufferData = new byte[fs.Length];
                var nLen = (int)fs.Length;
                var nOffset = 0;
                var bytesRead = 0;

                // Read may return fewer bytes than requested, so the loop continues until the
                // length taken at open is filled. For example, a 1000-byte file read as 600 and
                // then 400 ends with nOffset 1000 and nLen 0. A return of 0 stops the loop early
                // and leaves the rest of the buffer zeroed.
                while (nLen > 0)
                {
                    bytesRead = fs.Read(bufferData, nOffset, nLen);

                    if (bytesRead == 0)
                    {
                        break;
                    }
                    nOffset += bytesRead;
                    nLen -= bytesRead;
                }

                using var msTmp = new MemoryStream(bufferData);
                ret = new XmlDocument();
                ret.Load(msTmp);
            }
            catch (Exception ex)
            {
                // Any read or parse failure is logged and reported as null, which
                // LoadLicenseDocument treats as a miss to retry.
                ret = null;
                QlmLicenseException.LicenseLibLogException(1, 25, Definitions.Message(SymbolTable.ErrFLoatingXmlDoc), ex.Message);
            }

            return ret;
        }

        private void WriteAttributeValue(XmlDocument xmlDocRoot, XmlNode node, string attributeName, string attributeValue)
        {
            try
            {
                var attribute = xmlDocRoot.CreateAttribute(attributeName);
                attribute.Value = attributeValue;
                // XmlAttributeCollection.Append replaces an existing attribute with the same name.
                // Failures are logged and swallowed, so the caller continues without the
                // attribute.
                node.Attributes.Append(attribute);
            }
            catch ( Exception ex)
            {
                QlmLicenseException.LicenseLibLogException(1, 30, Definitions.Message(SymbolTable.ErrUpdateXmlNode), ex.Message);
            }
        }

        private string DecryptValue(string input)
        {
            var sRetAtt = string.Empty;

            try
            {
                var str = input;
                // The input is normalized before it is used as both the ciphertext and part of the
                // key.
                str = FilterNormalizer.Normalize(str);
                if (licenseValidator.QlmLicenseObject.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    // The key is the normalized input joined with the cipher key. Any exception
                    // leaves the empty string as the result.
                    sRetAtt = HolderNode016.Decrypt(str, string.Concat(str, CipherKeyProvider.GetCipherKey(KeyMaterialProvider.GetKeyMaterial())), EncodingProvider.GetEncoding());
                }
                else
                {
                    sRetAtt = str;
                }
            }
            catch (Exception ex)
            {
                QlmLicenseException.LicenseLibLogException(1, 35, Definitions.Message(SymbolTable.ErrEncrypt), ex.Message);
            }

            return sRetAtt;
        }

        private string EncryptValue(string input, string key)
        {
            var ret = input;
            // Unlike DecryptValue, the caller supplies the key prefix here. Only the key is
            // normalized; input is not.
            key = FilterNormalizer.Normalize(key);
            try
            {
                if (licenseValidator.QlmLicenseObject.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    ret = Decryptor2.Encrypt(input, string.Concat(key, CipherKeyProvider.GetCipherKey(KeyMaterialProvider.GetKeyMaterial())), EncodingProvider.GetEncoding());
                }
                else
                {
                    ret = input;
                }
            }
            catch
            {
                // If encryption fails, the plain input is returned and no error is logged.
                ret = input;
            }

            return ret;
        }

        private string DecryptActivationValue(string input)
        {
            var ret = string.Empty;
            if (licenseValidator.QlmLicenseObject.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                // Activation values use the cipher key alone with no prefix, and exceptions
                // propagate to the caller.
                ret = HolderNode016.Decrypt(input, CipherKeyProvider.GetCipherKey(KeyMaterialProvider.GetKeyMaterial()), EncodingProvider.GetEncoding());
            }
            else
            {
                ret = input;
            }

            return ret;
        }

        private string EncryptActivationValue(string input)
        {
            var ret = string.Empty;
            if (licenseValidator.QlmLicenseObject.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                ret = Decryptor2.Encrypt(input, CipherKeyProvider.GetCipherKey(KeyMaterialProvider.GetKeyMaterial()), EncodingProvider.GetEncoding());
            }
            else
            {
                ret = input;
            }

            return ret;
        }

        public XmlDocument CreateFloatingLicenseFile(string file)
        {
            var xmlDoc = new XmlDocument();
            // Setting dbPath here means later loads and backups refer to this file.
            dbPath = file;

            var rootElement = xmlDoc.CreateElement(StringTable.GetString(28183));
            xmlDoc.AppendChild(rootElement);

            var childElement = xmlDoc.CreateElement(StringTable.GetString(28199));
            rootElement.AppendChild(childElement);

            // The root always gets the BuildPath attribute. Each key attribute is added only when
            // its value is non-empty.
            WriteAttributeValue(xmlDoc, rootElement, StringTable.GetString(28171), BuildPath(dbPath));

            if (!string.IsNullOrEmpty(activationKey))
            {
                WriteAttributeValue(xmlDoc, rootElement, StringTable.GetString(28411), activationKey);
            }

            if (!string.IsNullOrEmpty(computerKey))
            {
                WriteAttributeValue(xmlDoc, rootElement, StringTable.GetString(28358), computerKey);
            }

            if (!string.IsNullOrEmpty(computerID))
            {
                WriteAttributeValue(xmlDoc, rootElement, StringTable.GetString(28343), computerID);
            }

            try
            {
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                QlmLicenseException.LicenseLibLogException(1, 40, StringTable.GetString(37069), ex.Message);
                // Unlike the other helpers, a save failure is logged and then rethrown.
                throw;
            }

            return xmlDoc;
        }

        private XmlDocument GetOrCreateLicenseDocument()
        {
            // The backup path is dbPath with a fixed suffix appended.
            var backupPath = string.Concat(dbPath, StringTable.GetString(37884));
            XmlDocument ret = null;
            var backupExists = File.Exists(backupPath);

            if (backupExists)
            {
                // The backup overwrites dbPath and is then loaded through the normal retry path.
                File.Copy(backupPath, dbPath, true);
                ret = LoadLicenseDocument();
            }
            else
            {
                // Without a backup, a new document is written that holds only the keys currently
                // set.
                ret = CreateFloatingLicenseFile(dbPath);
            }

            return ret;
        }
    }
}
