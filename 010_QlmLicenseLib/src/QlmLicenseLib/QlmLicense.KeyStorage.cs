/*
 * Parses the SOAP results of licensing web-service calls and stores, validates and deletes a
 * machine's activation and computer keys. The static ParseAllResults turns the children of a SOAP
 * body into a ResultDataMgr of information, warning and error items and hands back any returned
 * keys. ParseProductResults copies product fields into an IQlmProductInfo. The storage methods
 * StoreKeys and StoreKeysEx both funnel into StoreKeysEx2, whose instance fields storeKeysTo and
 * encryptionAlgorithm pick the target and the encoding. DeleteKeys reads storeKeysTo to choose
 * where to remove keys, so it follows whichever storage mode was used to store them.
 */
using System;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
   public partial class QlmLicense : IQlmLicense, IDisposable
   {
       #region Helper Functions
       /// <summary>
       /// Looks up the first direct child with this local name and no namespace. A child that
       /// exists but is empty returns an empty string, not defaultValue; only a missing child
       /// yields the default.
       /// </summary>
       private string GetElementValueOrDefault(XElement element, string name, string defaultValue)
       {
           var child = element.Element(name);
           if (child != null)
           {
               return child.Value;
           }
           return defaultValue;
       }
       #endregion Helper Functions

        #region Parse Activation/Purchase/Computer Key Methods

        /// <summary>
        /// Shorthand overload that never adds the summary activation message. keys and hasErrors
        /// come back exactly as the full overload sets them.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// Utility routine that can determine the nature of a webservice call
        /// </summary>
        /// <param name="results">Webservice call results</param>
        /// <param name="addActivationMessage">Add Activation keys in informational message tag</param>
        /// <param name="keys">return Activation/Computer key if found</param>
        /// <param name="hasErrors">Set if result has errors</param>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            // keys stays empty unless a SignedKeys or ComputerKey child is found below.
            keys = string.Empty;
            var resultDataMgr = new ResultDataMgr();
            try
            {
                // Empty input returns at once with a single error item. The finally block still
                // runs, so hasErrors ends up as resultDataMgr.HasErrors.
                if (string.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    resultDataMgr.AddResult("Web Service returned an empty result message.", ResultData.EItemType.Error);
                    return resultDataMgr;
                }
                var doc = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities named in
                // the response.
                doc.XmlResolver = null;
                doc.LoadXml(results);
                var node = doc.SelectSingleNode("soap:Envelope/soap:Body");
                var activation = string.Empty;
                var computerKey = string.Empty;
                var evalPurchase = string.Empty;
                var purchase = string.Empty;
                var expiration = string.Empty;
                var serverTime = string.Empty;
                var signature = string.Empty;
                // Turns false at the first Error child and gates the summary message after the
                // loop.
                var validResult = true;
                var nodes = node.ChildNodes;
                if (nodes != null)
                {
                    foreach (XmlNode child in nodes)
                    {
                        // InnerText joins all descendant text, so a child holding nested elements
                        // yields their concatenated text. The prefix is added only to this message
                        // copy; activation, computerKey, evalPurchase and purchase keep the raw
                        // text.
                        var message = child.InnerText;
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            message = prefix + message;
                        }
                        // Each child is tested against every name with independent ifs. A
                        // ComputerKey child therefore matches both the capture below and the
                        // second ComputerKey block further down.
                        if (child.Name == "Information")
                        {
                            resultDataMgr.AddResult(message, ResultData.EItemType.Information);
                        }
                        if (child.Name == "Warning")
                        {
                            resultDataMgr.AddResult(message, ResultData.EItemType.Warning);
                        }
                        if (child.Name == "Error")
                        {
                            validResult = false;
                            resultDataMgr.AddResult(message, ResultData.EItemType.Error);
                        }

                        if (child.Name == "Activation")
                        {
                            activation = child.InnerText;
                        }
                        if (child.Name == "ComputerKey")
                        {
                            computerKey = child.InnerText;
                        }
                        if (child.Name == "EvalPurchase")
                        {
                            evalPurchase = child.InnerText;
                        }
                        if (child.Name == "Purchase")
                        {
                            purchase = child.InnerText;
                        }
                        // keys takes the prefixed text, so with prefix "X: " and SignedKeys "abc"
                        // the caller gets "X: abc". A later SignedKeys or ComputerKey child
                        // overwrites an earlier one.
                        if (child.Name == "SignedKeys")
                        {
                            keys = message;
                            resultDataMgr.AddResult($@"Activation Keys: {message}", ResultData.EItemType.Information);
                        }

                        if (child.Name == "ComputerKey")
                        {
                            // These lookups run on the whole body, not on the ComputerKey child,
                            // so Signature, Expiration and ServerTime are read from anywhere among
                            // the body's direct children.
                            var signatureNode = node.SelectSingleNode("Signature");
                            if (signatureNode != null)
                            {
                                signature = signatureNode.InnerText;
                            }
                            var expirationNode = node.SelectSingleNode("Expiration");
                            if (expirationNode != null)
                            {
                                expiration = expirationNode.InnerText;
                            }
                            var time = node.SelectSingleNode("ServerTime");
                            if (time != null)
                            {
                                serverTime = time.InnerText;
                            }
                            // As with SignedKeys, the key handed back carries the prefix, while
                            // computerKey above holds the raw text.
                            keys = message;
                        }
                    }
                    // The summary is added only when the caller asked for it and no Error child
                    // was seen.
                    if (addActivationMessage && validResult)
                    {
                        // Activation takes precedence over ComputerKey, and Purchase over
                        // EvalPurchase. With only ComputerKey "C1" and EvalPurchase "E1", the text
                        // is "Activation Keys C1 for use on this E1".
                        var key = (!string.IsNullOrEmpty(activation) ? activation : computerKey);
                        var purchaseKey = (!string.IsNullOrEmpty(purchase) ? purchase : evalPurchase);
                        var evaluationMessage = $@"Activation Keys {key} for use on this {purchaseKey}";
                        // Any of the three values adds " (expired)", then each present value is
                        // appended as " = value", with commas between them. With expiration "E"
                        // and signature "S" the tail reads " (expired) = E, = S".
                        if (!string.IsNullOrEmpty(expiration) || !string.IsNullOrEmpty(signature) || !string.IsNullOrEmpty(serverTime))
                        {
                            evaluationMessage = evaluationMessage + " (expired)";
                            if (!string.IsNullOrEmpty(expiration))
                            {
                                evaluationMessage = evaluationMessage + " = " + expiration;
                            }
                            if (!string.IsNullOrEmpty(signature))
                            {
                                if (!string.IsNullOrEmpty(expiration))
                                {
                                    evaluationMessage = evaluationMessage + ",";
                                }
                                evaluationMessage = evaluationMessage + " = " + signature;
                            }
                            if (!string.IsNullOrEmpty(serverTime))
                            {
                                if (!string.IsNullOrEmpty(expiration) || !string.IsNullOrEmpty(signature))
                                {
                                    evaluationMessage = evaluationMessage + ",";
                                }
                                evaluationMessage = evaluationMessage + " = " + serverTime;
                            }
                        }
                        resultDataMgr.AddResult(evaluationMessage, ResultData.EItemType.Information);
                    }

                }
            }
            catch (Exception e)
            {
                // A parse failure adds an error item that includes the full raw response, so the
                // response text reaches whoever reads the results.
                resultDataMgr.AddResult($@"Error occured while parsing XML results = {e.Message}, results = {results}", ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                // Runs after every path, including the early return and the catch. hasErrors
                // therefore always equals resultDataMgr.HasErrors on exit, whatever was assigned
                // to it before.
                hasErrors = resultDataMgr.HasErrors;
            }
            return resultDataMgr;
        }

        /// <summary>
        /// Parse msg is DataSet format
        /// </summary>
        /// <returns>Returns DataRowCollection or null if invalid msg.</returns>
        public DataRowCollection ReadDataSet(string dataSet)
        {
            // Null is returned when the string does not convert, when the set has no tables, or
            // when its first table has no rows. Only the first table is examined.
            DataRowCollection prows = null;
            var ds = DataSetConverter.ToDataSet(dataSet);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    var table = ds.Tables[0];
                    if (table.Rows.Count > 0)
                    {
                        prows = table.Rows;
                    }
                }
            }
            return prows;
        }

        /// <summary>
        /// Parses a webservice call for product info
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            // Returns false only for empty input or an exception. A well-formed body with none of
            // the expected elements still returns true and leaves pi unchanged.
            var productStatus = true;
            // message is cleared on every call, so text from an earlier call never carries over.
            message = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    var doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(results);
                    var node = doc.SelectSingleNode("soap:Envelope/soap:Body");
                    if (node != null)
                    {
                        var errorNode = node.SelectSingleNode("Error");
                        if (errorNode != null)
                        {
                            // A failure while setting Error is swallowed so that the remaining
                            // fields are still read.
                            try
                            {
                                pi.Error = errorNode.InnerText;
                            }
                            catch
                            {
                            }
                        }
                        var evalNode = node.SelectSingleNode("Evaluate");
                        if (evalNode != null)
                        {
                            // Each field is assigned only when its element exists, so fields the
                            // response leaves out keep the values pi already had.
                            pi.Evaluate = evalNode.InnerText;
                        }
                        var productNode = node.SelectSingleNode("Product");
                        if (productNode != null)
                        {
                            pi.Product = productNode.InnerText;
                        }
                        var versionNode = node.SelectSingleNode("Version");
                        if (versionNode != null)
                        {
                            pi.Version = versionNode.InnerText;
                        }

                        var expNode = node.SelectSingleNode("Expiration");
                        if (expNode != null)
                        {
                            try
                            {
                                var expValue = expNode.InnerText;
                                // Only an exact yyyy-MM-dd value is accepted, independent of the
                                // current culture. Any other format throws, the empty catch
                                // swallows it and ExpirationDate keeps its previous value.
                                pi.ExpirationDate = DateTime.ParseExact(expValue, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }

                        }

                        var modeNode = node.SelectSingleNode("Mode");
                        if (modeNode != null)
                        {
                            pi.ActivationMode = modeNode.InnerText;
                        }
                    }
                }
                else
                {
                    productStatus = false;
                }
            }
            catch (Exception e)
            {
                // The raw response is appended to message alongside the exception text.
                message = message + "Error occured while parsing XML results = " + e.Message + ", results = " + results;
                productStatus = false;
            }
            return productStatus;
        }

        #endregion

        #region IQlmLicense Members

        /// <summary>
        /// Call this method to validate a machine license using the stored keys.
        /// </summary>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            // Returns false straight away, leaving errorMsg untouched, when KeyPathResolver cannot
            // retrieve stored keys for this instance.
            var activationKey = string.Empty;
            var computerKey = string.Empty;
            if (!KeyPathResolver.RetrieveKeys(this, ref activationKey, ref computerKey))
            {
                return false;
            }
            return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
        }

        /// <summary>
        /// Call this method to validate a machine license.
        /// </summary>
        /// <param name="activationKey">Activation key to validate.</param>
        /// <param name="machineID">Machine ID to validate against.</param>
        /// <param name="computerKey">Computer key to validate. If not empty it is validated instead of the activation key.</param>
        /// <param name="errorMsg">Contains a human readable error if this method returns <b>false</b>.</param>
        /// <returns>True if the license is valid, false otherwise.  If this method returns false, the
        /// 'errorMsg' parameter contains a human readable error.</returns>
        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            // A non-empty computer key is validated in place of the activation key. A null
            // computerKey throws here because Length is read directly.
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateActivationKey(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateActivationKey(activationKey, machineID);
            }

            // The return value is derived from the login-restriction flags alone, while errorMsg
            // carries the text from the key validation above.
            var result = false;
            var lr = (int)this.GetLoginRestrictions();
            // Any of the bits 8, 16, 32, 128 or 256 forces false. Otherwise bit 4 gives true
            // unless bit 64 is also set, and bit 2 gives true on its own. Traced: lr = 6 gives
            // true through bit 4; lr = 68 gives false; lr = 66 gives true through bit 2.
            if ((lr & 8) != 8 && (lr & 16) != 16 && (lr & 32) != 32 &&
                (lr & 256) != 256 && (lr & 128) != 128)
            {
                if ((lr & 4) == 4 && (lr & 64) != 64)
                {
                    result = true;
                }
                else if ((lr & 2) == 2)
                {
                    result = true;
                }
            }

            // Bit 512 overrides every other case and always yields false.
            if ((lr & 512) == 512)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Call to this method to store the machine keys.  You may want to call this method to store
        /// activation keys after you've invoked the activation web service call
        /// </summary>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            // The success flag, per-level results and error text from StoreKeysEx are discarded,
            // so callers of this overload cannot tell whether storing worked.
            var errorMessage = string.Empty;
            StoreKeysEx(activationKey, computerKey, out bool userLevelResult, out bool machineLevelResult, out errorMessage);
        }

        /// <summary>
        /// Call to this method to store the machine keys.  You may want to call this method to store
        /// activation keys after you've invoked the activation web service call.
        /// </summary>
        /// <param name="activationKey">Activation key</param>
        /// <param name="computerKey">Computer Keys</param>
        /// <param name="machineLevelResult">Set to true if machine level keys are stored</param>
        /// <param name="userLevelResult">Set to true if user level keys are stored</param>
        /// <param name="errorMessage">Human readable error message if failure occured</param>
        /// <returns>Returns true on success</returns>
        public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;
            // Passes an empty email, so no Email entry is added to the stored string.
            return StoreKeysEx2(activationKey, computerKey, string.Empty, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        /// <summary>
        /// Call to this method to store the machine keys.  You may want to call this method to store
        /// activation keys after you've invoked the activation web service call.
        /// </summary>
        /// <param name="activationKey">Activation key</param>
        /// <param name="computerKey">Computer Keys</param>
        /// <param name="email">OPTIONAL: email</param>
        /// <param name="machineLevelResult">Set to true if machine level keys are stored</param>
        /// <param name="userLevelResult">Set to true if user level keys are stored</param>
        /// <param name="errorMessage">Human readable error message if failure occured</param>
        /// <returns>Returns true on success</returns>
        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            var result = true;
            // The stored value is a single text line. With keys "A" and "C" it reads "Activation
            // Key = A, ComputerKey = C", and a non-empty email adds ", Email = e".
            var deliminatedKeys = $@"Activation Key = {activationKey}, ComputerKey = {computerKey}";
            if (!string.IsNullOrEmpty(email))
            {
                deliminatedKeys = deliminatedKeys + $@", Email = {email}";
            }
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;
            var rollback = false;
            // Each storage target is its own branch. If storeKeysTo matches none of them, result
            // stays true and both level flags stay false.
            if (storeKeysTo == default(EStoreKeysTo))
            {
                // The trace shows placeholders instead of the real keys, so key values are not
                // written to the diagnostic log.
                DiagnosticLog.TraceMessage(4, 60, "StoreKeysEx2", "k = [hidden],  ck = [hidden]");
                // In the default mode the plain key string is passed to the HKLM writer; no
                // encryption step runs on this path.
                result = LegacyKeyDeleter.StoreKeysRegistryHKLM(guid, deliminatedKeys, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && !rollback)
            {
                DiagnosticLog.TraceMessage(4, 65, "StoreKeysEx2", "k = [hidden],  ck = [hidden]");
                // The key string is encrypted with the password from EncodingProvider only when
                // encryptionAlgorithm equals its enum default; for any other value it is written
                // as plain text.
                if (encryptionAlgorithm == default(QlmEncryptionAlgorigthm))
                {
                    deliminatedKeys = RequestEncryptor.EncryptString(wsUtils, deliminatedKeys, EncodingProvider.EncryptionPassword(wsUtils), encryptionEncoding);
                }
                // The writer reports user-level and machine-level success separately through the
                // ref flags. The 32-bit registry option and the override location are passed
                // through from instance settings.
                result = RegistryCookieWriter.StoreKeysRegistry(guid, deliminatedKeys, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                // The folder and file name come from this instance's settings; DeleteKeys builds
                // the same path when removing file-stored keys.
                var dataFolder = CommonDataPathProvider.CommonApplicationDataFolder(this);
                var filename = SettingsFileName.DataFilePath(this);
                if (encryptionAlgorithm == default(QlmEncryptionAlgorigthm))
                {
                    deliminatedKeys = RequestEncryptor.EncryptString(wsUtils, deliminatedKeys, EncodingProvider.EncryptionPassword(wsUtils), encryptionEncoding);
                }
                // The file store has no separate user level, so both flags are set to the single
                // file result, and that same value becomes the return value.
                userLevelResult = machineLevelResult = CookieFileMerger.StoreFileKeys(dataFolder, filename, deliminatedKeys, ref errorMessage);
                result = machineLevelResult;
            }
            return result;
        }

        /// <summary>
        /// Call to this method to remove keys from your computer.
        /// </summary>
        public virtual void DeleteKeys()
        {
            // err is passed by ref to every deleter below and is never surfaced, so DeleteKeys
            // gives the caller no report of failures.
            string err = null;
            string wsError = null;
            var hasRegistryErrors = true;
            // The branch mirrors the storeKeysTo choice in StoreKeysEx2. Each target removes the
            // entry under guid and the second entry under guid plus CKeySuffix.
            if (storeKeysTo == default(EStoreKeysTo))
            {
                FileKeyDeleter.DeleteKeysHKLM(guid, DeletionContext.Get(this), ref err);
                FileKeyDeleter.DeleteKeysHKLM(guid + SysConstants.CKeySuffix, DeletionContext.Get(this), ref err);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (hasRegistryErrors)
                {
                    OverrideRegistryDeleter.DeleteRegistryTree(guid, overrideKeyStoreRegistry, DeletionContext.Get(this), ref err);
                    OverrideRegistryDeleter.DeleteRegistryTree(guid + SysConstants.CKeySuffix, overrideKeyStoreRegistry, DeletionContext.Get(this), ref err);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                var dataFolder = CommonDataPathProvider.CommonApplicationDataFolder(this);
                var filename = SettingsFileName.DataFilePath(this);
                CommonDataFileDeleter.DeleteFileStoreKey(dataFolder, filename, ref err);
                // The second file name comes from KeyXmlFilename with CKeySuffix rather than from
                // DataFilePath, unlike the first file.
                filename = CookieFileNameProvider.KeyXmlFilename(this, SysConstants.CKeySuffix);
                CommonDataFileDeleter.DeleteFileStoreKey(dataFolder, filename, ref err);
            }
            // Runs in every storage mode, removing the entry under guid plus WinUserSuffix after
            // the mode-specific deletions.
            FileKeyDeleter.DeleteKeysHKLM(guid + SysConstants.WinUserSuffix, DeletionContext.Get(this), ref err);
            // Keys are also deleted on the web-service side, but only when ActivationModeCheck
            // reports the service as running. Any error from that call lands in wsError and is not
            // returned.
            if (ActivationModeCheck.IsWebServiceRunning(this))
            {
                ActivationCountUpdater.DeleteWSKeysEx(this, ref wsError);
            }
        }

        #endregion
    }
}
