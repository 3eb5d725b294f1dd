/*
 * Turns license-server XML responses into result messages and product details, validates a
 * machine's license from stored or supplied keys, and saves activation and computer keys.
 * ParseAllResults walks the children of the response root and routes Information, Warning and
 * Error text into a ResultDataMgr. When asked, it also builds a summary message.
 * ParseProductResults copies selected response elements onto an IQlmProductInfo.
 * ValidateMachineLicense reads saved keys and hands them to ValidateMachineLicenseEx, which
 * validates one key and derives a yes/no answer from the status flags. The StoreKeys overloads all
 * end in StoreKeysEx2, which formats the keys as text and writes them to the store chosen by
 * storeKeysTo.
 */
using System;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the text of the first direct child of parentElement named property, or
        /// defaultValue when no such child exists. An empty element yields an empty string, not the
        /// default.
        /// </summary>
        private string GetElement(XElement parentElement, string property, string defaultValue)
        {
            XElement element = parentElement.Element(property);

            if (element != null)
            {
                return (element.Value);
            }

            return (defaultValue);
        }

        #region Static Methods
        /// <summary>
        /// Overload that never adds the summary activation message. keys is cleared here and
        /// assigned again by the called overload.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;

            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// Each child of the response root is checked by name, and one node can match several
        /// checks: an Information node is added as a message and is also taken as the key text. The
        /// prefix is applied only to message and key text, not to the fields used in the summary.
        /// hasErrors ends up equal to m.HasErrors from the finally block, whatever was assigned to
        /// it earlier.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            string information = string.Empty;
            string successMsg = string.Empty;
            string cKey = string.Empty;
            string features = string.Empty;
            string version = string.Empty;
            string url = "";
            string notes = "";
            bool success = true;
            XmlNodeList nodeList;
            keys = string.Empty;

            var m = new ResultDataMgr();

            try
            {
                // Null or empty input returns an empty manager, and the finally block still sets
                // hasErrors from m.HasErrors.
                if (string.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    return (m);
                }

                // With XmlResolver set to null, the parser does not resolve external resources
                // that the document references.
                var xmlResult = new XmlDocument { XmlResolver = null };
                xmlResult.LoadXml(results);

                // The root must be named response. If it is missing, parent is null, the next
                // statement throws, and the catch records the exception text with the raw response
                // as an Error.
                var parent = xmlResult.SelectSingleNode("response");
                nodeList = parent.ChildNodes;
                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        string value = node.InnerText;
                        // For example, prefix "Server: " and an Error node "Expired" add the
                        // message "Server: Expired".
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            value = prefix + value;
                        }

                        if (node.Name.Equals("Information"))
                        {
                            m.AddItem(value, ResultData.EItemType.Information);
                        }

                        if (node.Name.Equals("Warning"))
                        {
                            m.AddItem(value, ResultData.EItemType.Warning);
                        }

                        // Any Error node clears success, which suppresses the summary message
                        // built after the loop.
                        if (node.Name.Equals("Error"))
                        {
                            success = false;
                            m.AddItem(value, ResultData.EItemType.Error);
                        }

                        if (node.Name.Equals("SuccessMsg"))
                        {
                            successMsg = node.InnerText;
                        }

                        if (node.Name.Equals("Information"))
                        {
                            information = node.InnerText;
                        }

                        if (node.Name.Equals("Version"))
                        {
                            version = node.InnerText;
                        }

                        if (node.Name.Equals("ProductVersion"))
                        {
                            features = node.InnerText;
                        }

                        // keys ends up holding the last ActivationKey or Information value seen,
                        // whichever comes later in document order.
                        if (node.Name.Equals("ActivationKey"))
                        {
                            keys = value;
                            m.AddItem(string.Format("Activation key: {0} has been generated.", value), ResultData.EItemType.Information);
                        }

                        // When an Information node is met, the ActivationKeyInfo, Notes and Url
                        // elements are looked up among the root's direct children, wherever they
                        // sit relative to this node.
                        if (node.Name.Equals("Information"))
                        {
                            var aki = parent.SelectSingleNode("ActivationKeyInfo");
                            if (aki != null) cKey = aki.InnerText;

                            var nde = parent.SelectSingleNode("Notes");
                            if (nde != null) notes = nde.InnerText;

                            var ure = parent.SelectSingleNode("Url");
                            if (ure != null) url = ure.InnerText;

                            keys = value;
                        }
                    }

                    // The summary is built only when it was requested and no Error node appeared.
                    if (addActivationMessage && success)
                    {
                        // SuccessMsg takes precedence over the Information text for the version
                        // slot, and ProductVersion over Version for the features slot. For
                        // example, with no SuccessMsg and Information "v5", the message shows
                        // "v5".
                        var version2 = string.IsNullOrEmpty(successMsg) ? information : successMsg;
                        var features2 = string.IsNullOrEmpty(features) ? version : features;
                        var imessage = "Congratulations your order has been processed successfully and you will find the \r\n--> product version is: " + version2 + ", \r\n--> ordered features: " + features2;

                        // The further-information block appears only if at least one of notes, key
                        // info or url is non-empty. Line breaks go only between items that are
                        // present, so notes and url without key info give two entries separated by
                        // one break.
                        if (!string.IsNullOrEmpty(notes) || !string.IsNullOrEmpty(cKey) || !string.IsNullOrEmpty(url))
                        {
                            imessage += "Further information:\r\n";

                            if (!string.IsNullOrEmpty(notes))
                            {
                                imessage = imessage + " -->  " + notes;
                            }

                            if (!string.IsNullOrEmpty(cKey))
                            {
                                if (!string.IsNullOrEmpty(notes))
                                {
                                    imessage += "\r\n";
                                }

                                imessage = imessage + " -->  " + cKey;
                            }

                            if (!string.IsNullOrEmpty(url))
                            {
                                if (!string.IsNullOrEmpty(notes) || !string.IsNullOrEmpty(cKey))
                                {
                                    imessage += "\r\n";
                                }

                                imessage = imessage + " -->  " + url;
                            }
                        }

                        m.AddItem(imessage, ResultData.EItemType.Information);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including malformed XML, becomes a single Error item carrying the
                // exception message followed by the raw response text.
                m.AddItem(string.Format("{0}.\nOriginal Server Message:\n{1}", e.Message, results), ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                hasErrors = m.HasErrors;
            }

            return (m);
        }

        #endregion

        /// <summary>
        /// Returns the rows of the first table only when the loader returns a DataSet whose first
        /// table has at least one row. Otherwise it returns null, not an empty collection.
        /// </summary>
        public DataRowCollection ReadDataSet(string dataSet)
        {
            DataRowCollection rows = null;
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        rows = ds.Tables[0].Rows;
                    }
                }
            }
            return (rows);
        }

        /// <summary>
        /// Copies selected children of the response root onto pi and leaves a property untouched
        /// when its element is absent. Returns false for empty input or on an exception; in the
        /// exception case message holds the exception text and the raw response. A missing root is
        /// not an error here and returns true.
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            bool success = true;
            message = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    success = false;
                    return (success);
                }

                var xmlResult = new XmlDocument { XmlResolver = null };
                xmlResult.LoadXml(results);
                XmlNode parent = xmlResult.SelectSingleNode("response");
                if (parent != null)
                {
                    XmlNode node = parent.SelectSingleNode("ProductFeatures");
                    if (node != null)
                    {
                        // A failure while assigning features is swallowed so the remaining fields
                        // are still read.
                        try
                        {
                            pi.Features = node.InnerText;
                        }
                        catch
                        {
                        }
                    }

                    node = parent.SelectSingleNode("LatestProductVersion");
                    if (node != null)
                    {
                        pi.LatestVersion = node.InnerText;
                    }

                    node = parent.SelectSingleNode("LatestVersionUrl");
                    if (node != null)
                    {
                        pi.LatestVersionUrl = node.InnerText;

                    }
                    node = parent.SelectSingleNode("LatestVersionNotes");
                    if (node != null)
                    {
                        pi.LatestVersionNotes = node.InnerText;
                    }

                    node = parent.SelectSingleNode("ProductReleaseDate");
                    if (node != null)
                    {
                        // The release date must be exactly eight digits in year, month, day order,
                        // parsed with the invariant culture. Any other form is ignored and
                        // ReleaseDate keeps its previous value.
                        try
                        {
                            string d = node.InnerText;
                            pi.ReleaseDate = DateTime.ParseExact(d, "yyyyMMdd", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    node = parent.SelectSingleNode("ProductData");
                    if (node != null)
                    {
                        pi.ProductData = node.InnerText;
                    }
                }
            }
            catch (Exception e)
            {
                message = message + string.Format("{0}.\nOriginal Server Message:\n{1}", e.Message, results);
                success = false;
            }

            return (success);
        }

        /// <summary>
        /// Returns false without touching errorMsg when ReadKeys fails. Otherwise the stored keys
        /// are validated against machineID.
        /// </summary>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;

            if (!(ReadKeys(ref activationKey, ref computerKey)))
            {
                return (false);
            }

            return (ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg));
        }

        /// <summary>
        /// A non-empty computerKey is validated in preference to activationKey. The answer comes
        /// from GetStatus after that call, so it rests on whatever status the validation leaves
        /// behind; errorMsg only carries the call's returned text.
        /// </summary>
        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateLicenseEx(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateLicenseEx(activationKey, machineID);
            }

            bool valid = false;
            int i = (int)GetStatus();

            // A valid result requires that none of the checks for 8, 16, 32, 256 or 128 succeed.
            // It then needs either 4 without 64, or 2 when 4 is absent. When the check for 4
            // succeeds, 2 is never consulted, so a status reporting 4 and 64 is invalid even if 2
            // is also reported.
            if (!IsBitSet(i, 8) &&
                !IsBitSet(i, 16) &&
                !IsBitSet(i, 32) &&
                !IsBitSet(i, 256) &&
                !IsBitSet(i, 128))
            {
                if (IsBitSet(i, 4))
                {
                    if (!IsBitSet(i, 64))
                    {
                        valid = true;
                    }
                }
                else if (IsBitSet(i, 2))
                {
                    valid = true;
                }
            }

            // The check for 512 overrides every earlier outcome and forces false.
            if (IsBitSet(i, 512))
            {
                valid = false;
            }

            return (valid);
        }

        /// <summary>
        /// Discards the success flag, both level results and the error text, and passes no email.
        /// Callers that need the outcome use StoreKeysEx.
        /// </summary>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            var email = string.Empty;

            StoreKeysEx(activationKey, computerKey, out var overrode, out var overrodeMachineLevel, out email);
        }

        public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;
            string email = string.Empty;

            // Passes an empty email, so no Email entry is added to the stored text.
            return StoreKeysEx2(activationKey, computerKey, email, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        /// <summary>
        /// The stored text is "ActivationKey:A\r\nComputerKey:C", plus "\r\nEmail:E" when email is
        /// non-empty. At most one branch runs, chosen by storeKeysTo. If none matches, as with the
        /// registry on a non-Windows platform, nothing is written, both level flags stay false and
        /// true is returned.
        /// </summary>
        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool isWindows = false;
            bool ret = true;
            string data = string.Format("ActivationKey:{0}\r\nComputerKey:{1}", activationKey, computerKey);

            if (!string.IsNullOrEmpty(email))
            {
                data = data + string.Format("\r\nEmail:{0}", email);
            }

            errorMessage = string.Empty;

            userLevelResult = machineLevelResult = false;
            isWindows = true;
            // The registry branch is taken only when this reports Windows.
            isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            if (storeKeysTo == EStoreKeysTo.EIsolatedStorage)
            {
                LogEvent(4, 60, "StoreKeysEx", string.Format("Storing keys\r\nActivationKey: {0}\r\nComputerKey: {1}", activationKey, computerKey));
                // Isolated storage is passed the formatted text as is; only the registry and
                // common-file branches encrypt it here.
                ret = IsStore.WriteData(guid, data, storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if ((storeKeysTo == EStoreKeysTo.ERegistry) && (isWindows == true))
            {
                LogEvent(4, 65, "StoreKeysEx", string.Format("Storing keys\r\nActivationKey: {0}\r\nComputerKey: {1}", activationKey, computerKey));
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    // With the default algorithm, the text is encrypted to hex with the
                    // communication key before writing. Other algorithms write the formatted text
                    // unchanged.
                    data = wsUtils.EncryptStringToHex(data, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }

                ret = IsRegistryStore.Write(guid, data, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                var dir = CommonLocalAppDataDir();
                var fileName = GetConfigFileName();
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    data = wsUtils.EncryptStringToHex(data, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }

                // The common-data file gives a single result, which is copied to both level flags
                // and to the return value.
                machineLevelResult = userLevelResult = IsCommonStore.WriteData(dir, fileName, data, out errorMessage);
                ret = userLevelResult;
            }
            return (ret);
        }
    }
}
