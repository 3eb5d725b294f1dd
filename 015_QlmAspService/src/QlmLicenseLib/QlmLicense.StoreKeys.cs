/*
 * Parses XML activation and product responses, judges a machine license by testing bit flags, and
 * stores key strings in a chosen location. ParseAllResults walks the children of a "Results" root:
 * message nodes go into a ResultDataMgr, and key fields are collected for an optional summary
 * line. ValidateMachineLicense reads keys through GetRegistryKeys and passes them to
 * ValidateMachineLicenseEx, which builds the output text and then checks the extended activation
 * flags of this instance. StoreKeysEx2 joins the keys into one string and branches on storeKeysTo:
 * registry, registry tree or common-data file, optionally encrypting the string first.
 */
using System;
using System.Diagnostics;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Class Members

        /// <summary>
        /// get selected value from within an xml element
        /// </summary>
        /// <param name="element">Xml Element</param>
        /// <param name="elementName">Xml element name</param>
        /// <param name="defaultValue">Default value if the element does not exist</param>
        /// <returns>Xml value</returns>
        private string GetElementValueOrDefault(System.Xml.Linq.XElement element, string elementName, string defaultValue)
        {
            // Element returns only the first direct child with that name. A missing child yields
            // defaultValue, but a present empty element yields an empty string, not the default.
            var el = element.Element(elementName);
            return (el != null) ? el.Value : defaultValue;
        }

        #endregion

        #region Static And Helper Functions

        /// <summary>
        /// Parses all elements from activation result data.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="prefix">The prefix to append to activation keys</param>
        /// <param name="encKey">The Enc Key</param>
        /// <param name="keys">The Computer Key</param>
        /// <param name="hasErrors">if set to <c>true</c> [has errors].</param>
        /// <returns></returns>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            // Delegates with addActivationMessage set to false, so the result holds only the
            // parsed messages and no summary line.
            return QlmLicense.ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// Parses all elements from activation result data and optionally adds an activation message
        /// with the returned keys and details.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="prefix">The prefix do prepend to the returned result texts</param>
        /// <param name="encKey">The Enc Key</param>
        /// <param name="addActivationMessage">if set to <c>true</c> [add activation message].</param>
        /// <param name="keys">The Computer Key</param>
        /// <param name="hasErrors">By reference - if set to <c>true</c> if errors occur</param>
        /// <returns></returns>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            var rdm = new ResultDataMgr();
            try
            {
                // Blank input returns at once with a single error item. The finally block still
                // runs on this return and recomputes hasErrors from rdm.
                if (string.IsNullOrWhiteSpace(results))
                {
                    hasErrors = true;
                    rdm.Add(string.Format("Activation Failed. No data returned from response result parameter"), ResultData.EItemType.Error);
                    return rdm;
                }

                var doc = new System.Xml.XmlDocument();
                // With no resolver, the document cannot pull in external entities or DTDs while
                // loading.
                doc.XmlResolver = null;
                doc.LoadXml(results);

                // Matches only a document element named "Results". If it is absent, nodeRoot is
                // null and reading ChildNodes throws, which the catch below turns into an error
                // item.
                var nodeRoot = doc.SelectSingleNode("Results");

                var ciphertext = string.Empty;
                var ciphertext2 = string.Empty;
                var computerKey = string.Empty;
                var computerKey2 = string.Empty;
                var product = string.Empty;
                var licenseType = string.Empty;
                var demoDaysLeft = string.Empty;
                var success = true;
                var nodes = nodeRoot.ChildNodes;
                if (nodes != null)
                {
                    foreach (System.Xml.XmlNode node in nodes)
                    {
                        // Only the message items and the keys output use the prefixed text; the
                        // key fields below take the raw InnerText. For example, with prefix "Srv:
                        // " and a ComputerKey node "ABC", computerKey becomes "ABC" but keys
                        // becomes "Srv: ABC".
                        var text = node.InnerText;

                        if (!string.IsNullOrWhiteSpace(prefix))
                        {
                            text = prefix + text;
                        }

                        // The ifs are independent and are tested for every node, in document
                        // order. A repeated key element overwrites the value taken from an earlier
                        // one.
                        if (node.Name == "Information")
                            rdm.Add(text, ResultData.EItemType.Information);

                        if (node.Name == "Warning")
                            rdm.Add(text, ResultData.EItemType.Warning);

                        if (node.Name == "Error")
                        {
                            // Any Error node clears success, which suppresses the summary message
                            // even when keys were also returned.
                            success = false;
                            rdm.Add(text, ResultData.EItemType.Error);
                        }

                        if (node.Name == "ActivationKey")
                            ciphertext = node.InnerText;

                        if (node.Name == "ComputerKey")
                            computerKey = node.InnerText;

                        if (node.Name == "Product")
                            product = node.InnerText;

                        if (node.Name == "LicenseType")
                            licenseType = node.InnerText;

                        if (node.Name == "OfflineKeys")
                        {
                            // OfflineKeys and ComputerKey both write keys, so whichever of the two
                            // comes later in the document wins.
                            keys = text;
                            rdm.Add("New generated activation keys: " + text, ResultData.EItemType.Information);
                        }

                        if (node.Name == "ComputerKey")
                        {
                            // These lookups search the whole root rather than following document
                            // order. They find the first DemoDaysLeft, ActivationKey2 and
                            // ComputerKey2 wherever they sit, but only when a ComputerKey node
                            // exists.
                            var demoDaysLeftNode = nodeRoot.SelectSingleNode("DemoDaysLeft");
                            if ((demoDaysLeftNode != null))
                                demoDaysLeft = demoDaysLeftNode.InnerText;

                            var ciphertext2Node = nodeRoot.SelectSingleNode("ActivationKey2");
                            if ((ciphertext2Node != null))
                                ciphertext2 = ciphertext2Node.InnerText;

                            var computerKey2Node = nodeRoot.SelectSingleNode("ComputerKey2");
                            if ((computerKey2Node != null))
                                computerKey2 = computerKey2Node.InnerText;

                            keys = text;
                        }
                    }
                }

                // The summary is added only when the caller asks for it and no Error node was
                // seen.
                if (addActivationMessage && success)
                {
                    // Blank fields fall back to other ones, and the "ComputerKey" label actually
                    // shows licenseType, or product when licenseType is blank. For example,
                    // ActivationKey empty, ComputerKey "C1", LicenseType empty and Product "P"
                    // give "\r\nActivationKey: C1 , ComputerKey: P".
                    var adjustedCiphertext = (!string.IsNullOrWhiteSpace(ciphertext)) ? ciphertext : computerKey;
                    var adjustedComputerKey = (!string.IsNullOrWhiteSpace(licenseType)) ? licenseType : product;

                    var msg = "\r\nActivationKey: " + adjustedCiphertext + " , ComputerKey: " + adjustedComputerKey;
                    // A second line is added only when at least one extra value is non-blank. Each
                    // value gets a leading space, plus two more spaces when a value precedes it.
                    // With ActivationKey2 "A2", ComputerKey2 "K2" and no DemoDaysLeft, the line
                    // becomes "\r\n A2   K2", with three spaces between the values.
                    if (!string.IsNullOrWhiteSpace(ciphertext2) || !string.IsNullOrWhiteSpace(demoDaysLeft) || !string.IsNullOrWhiteSpace(computerKey2))
                    {
                        msg += "\r\n";
                        if (!string.IsNullOrWhiteSpace(ciphertext2))
                            msg += @" " + ciphertext2;

                        if (!string.IsNullOrWhiteSpace(demoDaysLeft))
                        {
                            if (!string.IsNullOrWhiteSpace(ciphertext2))
                                msg += @"  ";
                            msg += @" " + demoDaysLeft;
                        }

                        if (!string.IsNullOrWhiteSpace(computerKey2))
                        {
                            if (!string.IsNullOrWhiteSpace(ciphertext2) || !string.IsNullOrWhiteSpace(demoDaysLeft))
                                msg += @"  ";
                            msg += @" " + computerKey2;
                        }
                    }

                    rdm.Add(msg, ResultData.EItemType.Information);
                }
            }
            catch (Exception e)
            {
                // The raw response text is embedded in the error item along with the exception
                // message.
                rdm.Add(string.Format("EXCEPTION IN ParseAllResults : {0} : {1}", e.Message, results),
                    ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                // Runs on every path, including the early return, so the caller always receives
                // whatever rdm.HasErrors() reports rather than the assignments made above.
                hasErrors = rdm.HasErrors();
            }

            return rdm;
        }

        /// <summary>
        /// Returns the rows of the first table only. It returns null, not an empty collection, when
        /// there is no data set, no table, or the first table has no rows.
        /// </summary>
        public System.Data.DataRowCollection ReadDataSet(string dataSet)
        {
            System.Data.DataRowCollection result = null;
            var ds = QlmLicense.ReadDataSetStatic(dataSet);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        result = ds.Tables[0].Rows;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Parses the product results.
        /// </summary>
        /// <param name="results">parse XML product results</param>
        /// <param name="pi">The pi.</param>
        /// <param name="message">The output message.</param>
        /// <returns></returns>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            // Returns true with an empty message, leaving pi untouched, for blank input or when no
            // "QlmProductInformation" root is found.
            var ret = true;
            message = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(results))
                {
                    return ret;
                }

                var doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(results);

                var nodeRoot = doc.SelectSingleNode("QlmProductInformation");
                if (nodeRoot != null)
                {
                    var nameNode = nodeRoot.SelectSingleNode("Name");
                    if (nameNode != null)
                    {
                        // Failures when setting the product name are ignored. The Description,
                        // Version, Status and Features setters are not wrapped, so an exception
                        // there reaches the outer catch and returns false, while fields set before
                        // it stay applied.
                        try
                        {
                            pi.Product(nameNode.InnerText);
                        }
                        catch
                        {
                        }
                    }
                    var desNode = nodeRoot.SelectSingleNode("Description");
                    if (desNode != null)
                    {
                        pi.Description(desNode.InnerText);
                    }
                    var verNode = nodeRoot.SelectSingleNode("Version");
                    if (verNode != null)
                    {
                        pi.Version(verNode.InnerText);
                    }
                    var activeNode = nodeRoot.SelectSingleNode("Active");
                    if (activeNode != null)
                    {
                        pi.Status(activeNode.InnerText);
                    }
                    var mExpNode = nodeRoot.SelectSingleNode("MaintExpiration");
                    if (mExpNode != null)
                    {
                        try
                        {
                            string mExpText = mExpNode.InnerText;
                            // The text must match "yyyy-MM-dd" exactly: a four-digit year and
                            // two-digit month and day separated by hyphens. Any other form throws
                            // and is silently skipped.
                            pi.MaintenanceExpiration(System.DateTime.ParseExact(mExpText, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                        }
                        catch
                        {
                        }
                    }
                    var featuresNode = nodeRoot.SelectSingleNode("Features");
                    if (featuresNode != null)
                    {
                        pi.Features(featuresNode.InnerText);
                    }
                }
            }
            catch (Exception e)
            {
                // message was cleared on entry, so it ends up holding only this exception text and
                // the raw input.
                message = message
                    + string.Format("Exception in ParseProductResults: {0} : {1}", e.Message, results);
                ret = false;
            }

            return ret;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Validates the license of the given machine using the stored activation and computer keys.
        /// </summary>
        /// <param name="machineID">The ID of the machine to validate.</param>
        /// <param name="errorMsg">A by reference variable containing the validation output.</param>
        /// <returns>bool</returns>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            bool retVal = false;
            string activationKeys = string.Empty;
            string computerKeys = string.Empty;

            // When GetRegistryKeys fails, the result is false and errorMsg is left as the caller
            // passed it.
            if (!GetRegistryKeys(ref activationKeys, ref computerKeys))
                return retVal;

            return ValidateMachineLicenseEx(activationKeys, computerKeys, machineID, ref errorMsg);
        }

        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            // A non-empty computer key is preferred; the activation key is validated only when the
            // computer key is empty.
            if (computerKey.Length > 0)
            {
                errorMsg = BuildLicenseValidationOutputWithMachineID(this, computerKey, machineID);
            }
            else
            {
                errorMsg = BuildLicenseValidationOutputWithMachineID(this, activationKey, machineID);
            }

            bool retVal = false;
            // Traced flag rules: any of 8, 16, 32, 128 or 256 gives false. Otherwise, with 4 clear
            // the result is true only if 2 is set; with 4 set it is true only if 64 is clear. Bit
            // 512 then forces false. Examples: 2 and 6 give true, while 0, 68 and 6|512 give
            // false.
            int extendedInformation = (int)GetExtendedActivationInformation(this);

            if ((extendedInformation & 8) != 0 ||
                (extendedInformation & 16) != 0 ||
                (extendedInformation & 32) != 0 ||
                (extendedInformation & 256) != 0 ||
                (extendedInformation & 128) != 0)
            {
                retVal = false;
            }
            else if ((extendedInformation & 4) == 0)
            {
                if ((extendedInformation & 2) != 0)
                {
                    retVal = true;
                }
            }
            else if ((extendedInformation & 64) == 0)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            if ((extendedInformation & 512) != 0)
            {
                retVal = false;
            }
            return retVal;
        }

        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            bool userLevelResult = true;
            bool machineLevelResult = true;
            string errorMessage = string.Empty;

            // The static overload's outcomes are received into locals and discarded, so callers
            // learn nothing about success.
            StoreKeys(this, activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // The outputs are preset so they hold defined values if StoreKeysSpl throws. In that
            // case only the exception message is reported and the method returns false.
            // string.Empty is passed as the fourth argument.
            var ret = false;
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;

            try
            {
                ret = QlmLicense.StoreKeysSpl(this, activationKey, computerKey, string.Empty,
                    out userLevelResult, out machineLevelResult, out errorMessage);
            }
            catch (Exception e)
            { errorMessage = e.Message; }
            return ret;
        }

        /// <summary>
        /// Stores the activation key and the computer key on the local machine.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="email">An option email address to associate with the license.</param>
        /// <param name="userLevelResult">out return indicates if store result is for the current user</param>
        /// <param name="machineLevelResult">out return indicates if store result is for all users</param>
        /// <param name="errorMessage">out return error message</param>
        /// <returns>True on success, otherwise false</returns>
        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult,
            out bool machineLevelResult, out string errorMessage)
        {
            bool success = true;
            // Builds the single stored payload, such as "AK , computerkey = CK", with ", email="
            // and the address appended only when an email is given.
            var locationStr = activationKey + " , computerkey = " + computerKey;
            if (!string.IsNullOrWhiteSpace(email))
            {
                locationStr += ", email=" + email;
            }
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;

            // This branch passes only the namespace, not the keys. No later branch matches this
            // target, so the method then returns true with both result flags false.
            if (storeKeysTo == EStoreKeysTo.ETrialLicensingFile)
            {
                CQlmTrialLib.QlmTrialLic.StoreKeys(GetRegistryKeysNameSpace());
            }
            else
            {
                bool freeTrialMode = false;
                // The trial-mode check applies only to the ERegistry target; every other target
                // skips it.
                if (storeKeysTo == EStoreKeysTo.ERegistry)
                {
                    freeTrialMode = QlmTrialLicenseLib.QlmTrialLicense.ReadStringRegistry(false).Length > 0;
                }

                // Storing is refused while trial mode is active. The refusal is logged, a
                // localized message is returned, and nothing is written.
                if (freeTrialMode)
                {
                    WriteEventLogErrorMessage(
                        QlmLicenseLib.GetLocalisedString("Unable to store activation key and computer key - trial mode active"), locationStr);
                    errorMessage = QlmLicenseLib.GetLocalisedString("(635407362495597541)#Keys were not stored because trial mode is active");
                    userLevelResult = machineLevelResult = false;
                    return false;
                }
            }

            if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // This target stores the payload unencrypted and logs under event id 60. The
                // registry targets below log under 65 and may encrypt first.
                WriteEventLogMessage("StoreKeys", locationStr, EventLogEntryType.SuccessAudit, 60);

                success = QlmLicense.PerformStoreKeysToRegistry(this.guid, locationStr, storeKeysOption,
                    out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EUserRegistry || storeKeysTo == EStoreKeysTo.ELocalMachineRegistry ||
                storeKeysTo == EStoreKeysTo.ECurrentUserTree || storeKeysTo == EStoreKeysTo.ELocalMachineTree)
            {
                WriteEventLogMessage("StoreKeys", locationStr, EventLogEntryType.SuccessAudit, 65);
                if (encryptionAlgorithm != QlmEncryptionAlgorigthm.ENone)
                {
                    // Encryption happens after the event log call, so only the stored value is
                    // changed by it.
                    locationStr = wsUtils.EncryptData(locationStr, wsUtils.GetNumBase(), encryptionEncoding);
                }

                success = QlmLicense.PerformStoreKeysToRegistry2(this.guid, locationStr, storeKeysOption, write32bitRegistryEntries,
                    overrideKeyStoreRegistry, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                var keysFile = GetCommonAppDataFilenameForKeysV5();
                var keysDir = GetCommonAppDataDirForKeysV5();
                if (encryptionAlgorithm != QlmEncryptionAlgorigthm.ENone)
                {
                    locationStr = wsUtils.EncryptData(locationStr, wsUtils.GetNumBase(), encryptionEncoding);
                }
                // A file write has no separate user and machine scopes, so both flags and the
                // return value all mirror the single file result.
                userLevelResult = machineLevelResult = QlmLicense.PerformStoreKeysToFile(keysDir, keysFile, locationStr, out errorMessage);
                success = userLevelResult;
            }
            // success stays true when the target matched none of the branches above.
            return success;
        }

        #endregion
    }
}
