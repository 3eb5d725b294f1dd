/*
 * Reads and interprets the floating-license state for this manager. It compares the stored
 * registration against the current database path, checks the stored keys with the license
 * validator, loads the XML license database with retries and a locked fallback, and encrypts or
 * decrypts stored keys and settings. ValidateLicense reads the activation key, computer key and
 * computer ID fields, and GetActivationStatus fills those fields through ReadStoredKeys. Each
 * encrypt and decrypt helper chooses AES or a pass-through based on the validator's configured
 * algorithm.
 */
using System;
using System.IO;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Turns the stored registration into a status value plus a user-facing message in status,
        /// chosen by whether keys were read, whether the paths match and which keys are empty.
        /// </summary>
        private QlmActivationStatus GetActivationStatus(out string status)
        {
            QlmActivationStatus retVal = QlmActivationStatus.Undefined;
            string registeredDbPath = null;
            string registeredInfo = null;

            status = string.Empty;

            // ReadStoredKeys fills the instance fields activationKey, computerKey and computerID
            // by reference, so this call changes manager state as well as the locals. It may also
            // write text into status.
            bool found = ActivationKeyReader.ReadStoredKeys(this, ref registeredDbPath, ref registeredInfo, ref activationKey, ref computerKey, ref computerID, ref status);
            if (found)
            {
                // A zero comparison result means the registered path matches dbPath. The result is
                // then DbValid only if the file currently exists, and DbNotFound otherwise.
                if (SelfHolder542.Compare(registeredDbPath, dbPath, true) == 0)
                {
                    if (FileChecks.Exists(dbPath))
                    {
                        retVal = QlmActivationStatus.DbValid;
                    }
                    else
                    {
                        status = StringFormatter.Format(DirectoryProvider.GetDbNotFoundFormat(), dbPath);
                        retVal = QlmActivationStatus.DbNotFound;
                    }
                }
                else if (KeyFormatValidator.IsNullOrEmpty(activationKey))
                {
                    retVal = QlmActivationStatus.DbNoLicense;
                    status = SelfHolder0432.Format(ResourceSource.GetNoLicenseMessage(), ReadOnlySpan<object>.Empty);
                }
                else
                {
                    retVal = QlmActivationStatus.DbPathMismatch;
                    status = MessageFormatter2.Format(XmlPathProvider.GetPathMismatchFormat(), registeredInfo, dbPath);
                }
            }
            else
            {
                // The read-failure text is appended to whatever status ReadStoredKeys already set,
                // instead of replacing it.
                status = StringJoiner.Concat(status, StringFormatter.Format(UserInfoProvider.GetReadFailureFormat(), dbPath));
                // With no registered path the result is DbNotFound. With a path but any of the
                // three keys empty, it is DbNoLicense. With all three keys present, it is
                // Undefined.
                if (KeyFormatValidator.IsNullOrEmpty(registeredDbPath))
                {
                    retVal = QlmActivationStatus.DbNotFound;
                }
                else if (KeyFormatValidator.IsNullOrEmpty(activationKey)
                    || KeyFormatValidator.IsNullOrEmpty(computerID)
                    || KeyFormatValidator.IsNullOrEmpty(computerKey))
                {
                    retVal = QlmActivationStatus.DbNoLicense;
                }
                else
                {
                    retVal = QlmActivationStatus.Undefined;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Validates the license and returns the total and active number of usable licenses.
        /// </summary>
        /// <param name="totalNumLicenses">The total number licences.</param>
        /// <param name="numActiveLicenses">The number active licenses.</param>
        /// <param name="errorMsg">An error message if the license is invalid.</param>
        /// <returns>True if the license is valid, false otherwise.</returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool retVal = false;
            errorMsg = string.Empty;
            // The -1 values remain in place when the method returns early or the license request
            // fails, so callers can tell that no counts were obtained.
            totalNumLicenses = -1;
            numActiveLicenses = -1;

            // The method returns early only when both keys are empty. If either key is present, it
            // goes on to request a license.
            if (KeyFormatValidator.IsNullOrEmpty(activationKey) && KeyFormatValidator.IsNullOrEmpty(computerKey))
            {
                errorMsg = SelfHolder0432.Format(ResourceSource.GetNoLicenseMessage(), ReadOnlySpan<object>.Empty);
                return false;
            }

            bool requestFlag = false;
            // RequestLicense may write its own message into errorMsg by reference. When it returns
            // false, this method returns false with both counts still -1.
            if (LicenseRequester.RequestLicense(licenseValidator, activationKey, computerKey, computerID, ref requestFlag, ref errorMsg))
            {
                // The total comes from the validator's settings, while the active count is
                // computed by ActiveLicenseCounter over this manager.
                totalNumLicenses = ComputerKeyFormatter.GetNumberOfLicenses(ConfigProvider.GetSettings(licenseValidator));
                numActiveLicenses = ActiveLicenseCounter.Count(this);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Produces an XmlDocument for dbPath. It makes repeated unlocked reads first, then one
        /// read under a lock, and builds a fresh document if that read also yields nothing.
        /// </summary>
        private XmlDocument LoadLicenseXml()
        {
            XmlDocument doc = null;
            bool fileMissing = !FileChecks.Exists(dbPath);
            if (fileMissing)
            {
                doc = XmlDocumentBuilder.Build(this);
            }

            // The loop stops at the first non-null document. Each null result or exception sends a
            // report and starts another attempt. If the retry count is zero or less, the loop
            // never runs.
            for (int attempt = 0; attempt < ItemCounter.GetRetryCount(this); attempt++)
            {
                try
                {
                    doc = XmlFileLoader.Load(this, dbPath);
                    if (doc != null)
                    {
                        break;
                    }
                    ReportSender.Send(ReportBuilder.Build(this));
                }
                catch
                {
                    ReportSender.Send(ReportBuilder.Build(this));
                }
            }

            if (doc == null)
            {
                // The fallback read holds the lock from DbConnectionOpener. The finally block
                // closes it even if the load throws, and an exception from Open itself propagates
                // to the caller.
                FileLock fileLock = DbConnectionOpener.Open(connectionString, _nodeName);
                try
                {
                    doc = XmlFileLoader.Load(this, dbPath);
                    if (doc == null)
                    {
                        doc = XmlDocumentBuilder.Build(this);
                    }
                }
                finally
                {
                    if (fileLock != null)
                    {
                        StreamCloser.Close(fileLock);
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Reads the whole file into memory, then parses from a MemoryStream so the file handle is
        /// closed before the caller uses the document. FileShare.ReadWrite lets other handles keep
        /// the file open for reading and writing during the read.
        /// </summary>
        private XmlDocument LoadXmlFromFile(string filepath)
        {
            XmlDocument doc = null;

            try
            {
                FileStream stream = FileOpener.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                try
                {
                    byte[] buffer = new byte[StreamLengthReader.GetLength(stream)];
                    int bytesRemaining = (int)StreamLengthReader.GetLength(stream);
                    int offset = 0;

                    // Read can return fewer bytes than requested, so the loop accumulates them.
                    // For example, a 10-byte file read as 6 and then 4 bytes ends with offset 10
                    // and bytesRemaining 0. A zero-byte read ends the loop early and leaves the
                    // rest of the buffer zeroed.
                    while (bytesRemaining > 0)
                    {
                        int bytesRead = SelfHolder283.Read(stream, buffer, offset, bytesRemaining);
                        if (bytesRead == 0)
                        {
                            break;
                        }
                        offset += bytesRead;
                        bytesRemaining -= bytesRead;
                    }

                    MemoryStream memoryStream = SelfHolder371.CreateStream(buffer);
                    try
                    {
                        doc = SelfHolder4802.CreateDocument();
                        XmlDocSaver.Load(doc, memoryStream);
                    }
                    finally
                    {
                        if (memoryStream != null)
                        {
                            StreamCloser.Close(memoryStream);
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        StreamCloser.Close(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening, reading or parsing is logged here and yields null, so
                // callers must treat null as a failed load.
                EventLogger.Log(1, 25, MessageKeys.Resolve(10489), ExceptionFormatter.Format(ex));
                doc = null;
            }

            return doc;
        }

        /// <summary>
        /// Creates an attribute owned by doc, sets its value and appends it to node. Errors are
        /// logged rather than thrown, so node may be left without the attribute.
        /// </summary>
        private void SetXmlAttribute(XmlDocument doc, XmlNode node, string name, string value)
        {
            try
            {
                XmlAttribute attribute = AttributeFactory.Create(doc, name);
                AttributeSetter.SetValue(attribute, value);
                AttributeAppender.Append(ElementCast.GetAttributes(node), attribute);
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 30, MessageKeys.Resolve(11033), ExceptionFormatter.Format(ex));
            }
        }

        /// <summary>
        /// With AES the input is normalized and decrypted; otherwise the normalized input is
        /// returned. Any exception is logged and the method returns an empty string, not the input.
        /// </summary>
        private string DecryptSetting(string value)
        {
            string result = string.Empty;

            try
            {
                value = StringNormalizer.Normalize(value);
                bool isAes = InstanceHolder370.GetAlgorithm(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
                if (isAes)
                {
                    result = AesDecryptor.Decrypt(value, StringJoiner.Concat(value, InstanceHolder341.GetKey(InstanceHolder340.GetInstance())), SelfHolder535.GetSalt());
                }
                else
                {
                    result = value;
                }
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 35, MessageKeys.Resolve(14249), ExceptionFormatter.Format(ex));
            }

            return result;
        }

        private string EncryptSetting(string value, string name)
        {
            string result = null;
            // Only the name is normalized, not the value. Under AES the normalized name joined
            // with the shared key forms the password, so the password differs for each setting
            // name.
            name = StringNormalizer.Normalize(name);

            try
            {
                bool isAes = InstanceHolder370.GetAlgorithm(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
                if (isAes)
                {
                    result = SelfHolder536.Encrypt(value, StringJoiner.Concat(name, InstanceHolder341.GetKey(InstanceHolder340.GetInstance())), SelfHolder535.GetSalt());
                }
                else
                {
                    result = value;
                }
            }
            catch
            {
                // On any failure the plain value is returned unencrypted, unlike DecryptSetting,
                // which returns an empty string on failure.
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Uses the shared key alone as the password, with the same salt as the setting helpers.
        /// With no catch, decryption errors propagate to the caller.
        /// </summary>
        private string DecryptKey(string value)
        {
            bool isAes = InstanceHolder370.GetAlgorithm(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
            if (isAes)
            {
                return AesDecryptor.Decrypt(value, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), SelfHolder535.GetSalt());
            }

            return value;
        }

        /// <summary>
        /// With a non-AES algorithm the value is returned unchanged. Under AES the shared key and
        /// salt are passed to Encrypt, and any exception propagates to the caller.
        /// </summary>
        private string EncryptKey(string value)
        {
            bool isAes = InstanceHolder370.GetAlgorithm(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes;
            if (isAes)
            {
                return SelfHolder536.Encrypt(value, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), SelfHolder535.GetSalt());
            }

            return value;
        }
    }
}
