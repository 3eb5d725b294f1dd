/*
 * Reads, validates, writes and field-encrypts the XML file that holds a floating license.
 * DetermineActivationStatus runs ValidateSchemaEx, which fills the activationKey, computerKey and
 * computerID fields, and turns the stored path, the current dbPath and those keys into a
 * QlmActivationStatus. ValidateLicense passes the same fields to the validator and then reads the
 * seat counts. LoadFloatingXmlDocument retries LoadXmlFromFile with sleeps between tries, and as a
 * last step generates a new file through GenVersion3FloatingFile. The encrypt and decrypt helpers
 * apply AES only when the license's algorithm is Aes, with a key built from the machine id, and
 * otherwise pass values through unchanged.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Floating license manager.
    /// The floating license is stored within an XML file.
    /// </summary>
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Validate the contents of the floating Xml license file.
        /// </summary>
        /// <param name="errorMsg">output error message</param>
        /// <returns>QlmActivationStatus</returns>
        private QlmActivationStatus DetermineActivationStatus(out string errorMsg)
        {
            // Undefined survives only when the schema check fails but the stored path and all
            // three keys are present.
            var status = QlmActivationStatus.Undefined;
            var encDbPath = string.Empty;
            var originalDbPath = string.Empty;
            var schemaValid = false;
            var dbPathMissing = false;

            errorMsg = string.Empty;

            do
            {
                // The out arguments overwrite the activationKey, computerKey and computerID
                // fields, so ValidateLicense and CreateFloatingLicenseFile later see the values
                // read here.
                schemaValid = ValidateSchemaEx(out encDbPath, out originalDbPath, out activationKey, out computerKey, out computerID, out errorMsg);

                if (schemaValid)
                {
                    // check to see the Floating License path
                    // has changed?
                    if (string.Compare(encDbPath, dbPath, true) == 0)
                    {
                        // The stored path matched dbPath ignoring case, so C:\Lic\f.xml and
                        // c:\lic\F.XML count as the same. Only the file's existence then decides
                        // between DbValid and DbNotFound.
                        if (File.Exists(this.dbPath))
                        {
                            status = QlmActivationStatus.DbValid;
                        }
                        else
                        {
                            status = QlmActivationStatus.DbNotFound;
                            errorMsg = MessageFormatter.Format(MessageTemplates.GetDbNotFoundMessage(), dbPath);
                        }
                    }
                    else
                    {
                        // A stored path that differs from dbPath with no activation key is
                        // reported as no license rather than as a path mismatch.
                        if (activationKey.IsNullEmptyOrWhiteSpace())
                        {
                            errorMsg = string.Format(StringResourceLookup.GetResource(gidIndex.QLM_midNoLicenseKey));
                            status = QlmActivationStatus.DbNoLicense;
                        }
                        else
                        {
                            status = QlmActivationStatus.DbPathMismatch;

                            // The message shows the path recorded in the file next to the current
                            // dbPath.
                            errorMsg = MessageFormatterEx.Format(StringResourceLookup.GetResource(gidIndex.QLM_mid500103), originalDbPath, dbPath);
                        }
                    }

                }
                else
                {
                    // could not decrypt the floating license file?
                    errorMsg = string.Concat(errorMsg, MessageFormatter.Format(StringResourceLookup.GetResource(gidIndex.QLM_mid500021), this.dbPath));

                    // A blank stored path is reported as DbNotFound even when the file itself
                    // exists, because nothing usable was read from it.
                    dbPathMissing = encDbPath.IsNullEmptyOrWhiteSpace();

                    if (dbPathMissing)
                    {
                        status = QlmActivationStatus.DbNotFound;
                    }
                    else
                    {
                        // A blank value in any one of the three keys is enough to report
                        // DbNoLicense.
                        if (activationKey.IsNullEmptyOrWhiteSpace() || computerID.IsNullEmptyOrWhiteSpace() || computerKey.IsNullEmptyOrWhiteSpace())
                        {
                            status = QlmActivationStatus.DbNoLicense;
                        }
                        else
                        {
                            status = QlmActivationStatus.Undefined;
                        }
                    }

                    // The loop condition is false, so this break has the same effect as falling
                    // through; the loop body runs exactly once either way.
                    break;
                }

            } while (false);

            return (status);
        }

        /// <summary>
        /// Validates the local copy of the floating license.
        /// </summary>
        /// <param name="totalNumLicenses"></param>
        /// <param name="numActiveLicenses"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            var retValue = false;
            var computerDetailsOK = false;

            do
            {
                errorMsg = string.Empty;

                // The value -1 marks a count as unknown, and both counts stay -1 whenever the
                // method returns false.
                totalNumLicenses = -1;

                numActiveLicenses = -1;

                // The method stops here only when both keys are blank. If just one is blank, the
                // validator is still called and makes the decision.
                if (activationKey.IsNullEmptyOrWhiteSpace() && computerKey.IsNullEmptyOrWhiteSpace())
                {
                    errorMsg = string.Format(StringResourceLookup.GetResource(gidIndex.QLM_midNoLicenseKey));
                    break;
                }

                // The validator's message replaces errorMsg. On success, the seat total is read
                // from the license the validator holds, and the in-use count comes from
                // NumberOfLicencesInUse.
                if (validator.ValidateFloatingLicense(activationKey, computerKey, computerID, out computerDetailsOK, out errorMsg))
                {
                    totalNumLicenses = LicenseDetailsReader.GetTotalNumberSeats(LicenseStoreAccessor.GetLicense(validator));
                    numActiveLicenses = this.NumberOfLicencesInUse();
                    retValue = true;
                }

            } while (false);

            return (retValue);
        }

        /// <summary>
        /// Load the XML floating license file.
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadFloatingXmlDocument()
        {
            XmlDocument xd = null;
            bool fileMissing = !File.Exists(dbPath);

            if (fileMissing)
            {
                // A missing file is generated first, so the read loop below has a file to load.
                xd = GenVersion3FloatingFile();
            }

            // Each exception or null result waits RetryIntervalMs before the next try, so N tries
            // can cost up to N sleeps. The loop ends at the first document that parses.
            for (int i = 0; i < MAXSHAREMODEEX_TRIES; i++)
            {
                try
                {
                    xd = LoadXmlFromFile(this.dbPath);

                    if (xd != null)
                    {
                        break;
                    }

                    Thread.Sleep(RetryIntervalMs);
                }
                catch
                {
                    Thread.Sleep(RetryIntervalMs);
                }
            }

            if (xd == null)
            {
                // After every try has failed, one more read is made inside a LockFileHolder scope,
                // and a fresh file is generated only if that read also returns null.
                using (LockFileHolder fileLock = new LockFileHolder(NodeNameBuffer, _nodeName))
                {
                    xd = LoadXmlFromFile(this.dbPath);

                    if (xd == null)
                    {
                        xd = GenVersion3FloatingFile();
                    }
                }
            }

            return (xd);
        }

        /// <summary>
        /// Loads a floating license file into an XmlDocument object.
        /// </summary>
        /// <param name="file">Path to file to load.</param>
        private XmlDocument LoadXmlFromFile(string file)
        {

            XmlDocument xd = null;

            try
            {
                // FileShare.ReadWrite lets the file open even while other handles have it open for
                // reading or writing.
                using (FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // read the file into a byte buffer
                    var bytes = new byte[fs.Length];
                    int numBytesToRead = (int)fs.Length;
                    int numBytesRead = 0;

                    // Read can return fewer bytes than asked for, so the loop keeps reading until
                    // the length taken at open is filled or Read returns 0.
                    while (numBytesToRead > 0)
                    {
                        // Read may return anything from 0 to numBytesToRead.
                        var n = fs.Read(bytes, numBytesRead, numBytesToRead);

                        // Break when the end of the file is reached.
                        if (n == 0)
                            break;

                        numBytesRead = numBytesRead + n;
                        numBytesToRead = numBytesToRead - n;
                    }

                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        xd = new XmlDocument();
                        xd.Load(ms);
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure to open, read or parse is logged and becomes a null result, which is
                // the condition LoadFloatingXmlDocument retries on.
                DiagnosticLogger.WriteEntry(1, 25, StringResourceLookup.GetResource(gidIndex.QLM_mid58645), ExceptionMessageFormatter.GetMessage(e));
                xd = null;
            }

            return (xd);
        }

        private void SetXmlAttribute(XmlDocument xd, XmlNode doc, string attrName, string attrValue)
        {
            try
            {
                // Failures are logged and swallowed, so the caller goes on with the attribute
                // simply absent from the node.
                XmlAttribute attr = xd.CreateAttribute(attrName);
                attr.Value = attrValue;
                doc.Attributes.Append(attr);
            }
            catch (Exception e)
            {
                DiagnosticLogger.WriteEntry(1, 30, StringResourceLookup.GetResource(gidIndex.QLM_mid63724), ExceptionMessageFormatter.GetMessage(e));
            }
        }

        private string DecryptFieldValue(string licKey)
        {
            string str = string.Empty;

            try
            {
                // The input is base64-decoded first. Any failure here or during decryption is
                // logged, and the method then returns an empty string.
                licKey = ByteConverter.UnsafeFromBase64String(licKey);

                // For AES, the key is the decoded value followed by a key derived from this
                // machine's id. Any other algorithm returns the decoded text unchanged.
                if (EncryptionAlgorithmReader.GetAlgorithm(LicenseStoreAccessor.GetLicense(validator)) == QlmEncryptionAlgorigthm.Aes)
                {
                    // Decrypt using AES
                    str = TextEncryptor.QlmDecryptString(
                                          licKey,
                                          string.Concat(licKey, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineId())),
                                          KeyProvider.DefineParameters());

                }
                else
                    str = licKey;
            }
            catch (Exception e)
            {
                DiagnosticLogger.WriteEntry(1, 35, StringResourceLookup.GetResource(gidIndex.QLM_mid61871), ExceptionMessageFormatter.GetMessage(e));
            }
            return (str);
        }

        private string EncryptFieldValue(string licKey, string actKey)
        {
            string str;

            // Decoding actKey sits outside the try, so a failure there propagates to the caller.
            // An encryption failure, by contrast, returns licKey unencrypted.
            actKey = ByteConverter.UnsafeFromBase64String(actKey);

            try
            {
                // The AES key is the decoded actKey followed by the key built from the machine id.
                if (EncryptionAlgorithmReader.GetAlgorithm(LicenseStoreAccessor.GetLicense(validator)) == QlmEncryptionAlgorigthm.Aes)
                {
                    // Encrypt using AES
                    str = Decryptor.QlmEncryptString(
                                          licKey,
                                          string.Concat(actKey, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineId())),
                                          KeyProvider.DefineParameters());
                }
                else
                    str = licKey;

            }
            catch
            {
                str = licKey;

            }

            return (str);
        }

        private string DecryptFieldValueFallback(string val)
        {
            string str;

            // Unlike DecryptFieldValue, the key here is the machine-id key alone, there is no
            // base64 step, and exceptions are not caught.
            if (EncryptionAlgorithmReader.GetAlgorithm(LicenseStoreAccessor.GetLicense(validator)) == QlmEncryptionAlgorigthm.Aes)
            {
                // Decrypt using AES
                str = TextEncryptor.QlmDecryptString(val,
                                                   CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineId()),
                                                   KeyProvider.DefineParameters());
            }
            else
                str = val;

            return str;
        }

        private string EncryptFieldValueFallback(string val)
        {
            string str;

            // Uses the same machine-id-only key as DecryptFieldValueFallback. Non-AES values pass
            // through unchanged, and exceptions propagate to the caller.
            if (EncryptionAlgorithmReader.GetAlgorithm(LicenseStoreAccessor.GetLicense(validator)) == QlmEncryptionAlgorigthm.Aes)
            {
                // Encrypt using AES
                str = Decryptor.QlmEncryptString(val,
                                                   CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineId()),
                                                   KeyProvider.DefineParameters());
            }
            else
                str = val;

            return str;
        }


        #region ' CreateFloatingLicenseFile '
        /// <summary>
        /// Creates a floating license file in XML format.
        /// </summary>
        /// <param name="file">Fully qualified path to the file to be created.</param>
        /// <returns>Returns the xml document written to the file.</returns>
        public XmlDocument CreateFloatingLicenseFile(string file)
        {
            XmlDocument xd = null;
            XmlElement header=null, reg=null;

            xd = new XmlDocument();

            // Assigning dbPath here means DetermineActivationStatus later compares the stored path
            // against this file.
            dbPath = file;

            // The document is a root element with one empty child element, and all license data is
            // stored as attributes on the root.
            header = xd.CreateElement(StringResourceLookup.GetResource(gidIndex.QLM_mid62321));
            xd.AppendChild(header);

            reg = xd.CreateElement(StringResourceLookup.GetResource(gidIndex.QLM_mid62213));
            header.AppendChild(reg);

            // The encoded path is written first. The three keys below are written only when they
            // are not blank, so a file made before activation carries the path alone.
            SetXmlAttribute(xd, header, StringResourceLookup.GetResource(gidIndex.QLM_mid61816), EncodeDbPath(dbPath));

            if (activationKey.IsNullEmptyOrWhiteSpace().Equals(false))
            {
                SetXmlAttribute(xd, header, StringResourceLookup.GetResource(gidIndex.QLM_mid62251), activationKey);
            }
            if (computerKey.IsNullEmptyOrWhiteSpace().Equals(false))
            {
                SetXmlAttribute(xd, header, StringResourceLookup.GetResource(gidIndex.QLM_mid62146), computerKey);
            }
            if (computerID.IsNullEmptyOrWhiteSpace().Equals(false))
            {
                SetXmlAttribute(xd, header, StringResourceLookup.GetResource(gidIndex.QLM_mid62158), computerID);
            }

            try
            {
                // A save failure is logged and then rethrown, unlike attribute errors, which
                // SetXmlAttribute swallows.
                xd.Save(file);
            }
            catch (Exception e)
            {
                DiagnosticLogger.WriteEntry(1, 40, StringResourceLookup.GetResource(gidIndex.QLM_mid62171), ExceptionMessageFormatter.GetMessage(e));
                throw;
            }

            return (xd);
        }
        #endregion


    }
}
