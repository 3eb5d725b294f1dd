/*
 * Validates an extension license key from its feature bits and, when needed, the license server.
 * It also releases portal license and client access keys through the server, and converts between
 * a delimited portal key string and lists of license info objects. ValidateExtensionLicense
 * configures a fresh license object and reads the key's state through GetESN. It sorts the feature
 * bits into three flags (validity, server check, refresh) and then runs the server check before
 * the refresh, so a server result can force a refresh. Validation writes the shared
 * lastServerError and LastServerErrorMessage fields, and both release methods clear the shared
 * computerKey field.
 */
using System;
using System.Collections.Generic;
using QlmLicenseLib;

namespace QLM.Internal
{
	public partial class LicenseCheck
    {
        /// <summary>
        /// Returns whether the key is usable and outputs the filled licenseInfo and the configured
        /// license object. That object is null only when both keys are empty or its creation
        /// throws.
        /// </summary>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID,
            int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            // Because valid starts true, a key whose bits match none of the branches below and
            // needs no server check is accepted as read.
            bool valid = true;
            bool refresh = false;
            bool validateOnServer = false;
            string message = string.Empty;
            string updatedKey = string.Empty;
            licenseInfo = LicenseInfoFactory.CreateNew();
            _license = null;

            // Only one of the two keys is required; with both empty the method returns before any
            // license object is built.
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
                licenseInfo.ErrorMessage = $"Both 'TorberelKey' and 'TorberelComputerKey' web.config variables are empty for product {productID} version {majorVersion}{minorVersion}. One must contain the Trial, Subscription, or TorbeRel Release Key license key";
                return false;
            }

            licenseInfo.LicenseKey = activationKey;
            licenseInfo.ComputerKey = computerKey;

            try
            {
                // ApplyLicenseSettings runs before most of the explicit assignments below, so
                // those later settings take precedence over whatever the shared settings gave
                // them.
                _license = LicenseFactory.CreateNewQlmLicense(false);

                _license.ProductEdition = ProductEdition;
                ApplyLicenseSettings(_license);
                Logger3.Log(4, 85, "LicenseCheck", string.Format("License: {0}, {1}, {2}", _license.CustomerEmail, _license.DefaultWebServiceUrl, _license.LicenseExpiry));
                _license.LicenseEngineLibrary = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                _license.DefineProduct(productID, "<product name>", majorVersion, minorVersion, "", "");
                _license.PublicKey = publicKey;
                _license.Settings.PathsAndFiles.AllowCreationOfVersionDatabase = false;
                _license.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                _license.CommunicationEncryptionKey = productKey;
                _license.AppName = "QLM TorbeRel Extension UI{TorbeRel}";
                _license.DisableOnlineEvents = true;
                _license.CommunicationEncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                _license.DisableOfflineEvents = false;
                _license.EnableServerValidation = true;
                _license.EncodeIndex = 720;

                // A non-empty computer key takes precedence; otherwise the activation key is the
                // one read.
                string key = computerKey;
                if (string.IsNullOrEmpty(key))
                {
                    key = activationKey;
                }
                // The string GetESN returns becomes the reported error message, and the features,
                // expiry and days left read next reflect the license state after this call.
                message = _license.GetESN(key, computerID, true, true);

                int attribs = (int)_license.Features;
                licenseInfo.Features = attribs;
                licenseInfo.ExpiryDate = _license.ExpiryDate;
                licenseInfo.DaysLeft = _license.DaysLeft;
                licenseInfo.ErrorMessage = message;

                // The first matching branch of the chain below wins. Any of bits 8, 16, 128 or 256
                // rejects the key before bit 4, bit 32, the subscription bit 512 or bit 2 is
                // consulted.
                bool isSubscription = HasLicenseAttrib(attribs, 512);

                bool wrongProduct = HasLicenseAttrib(attribs, 8) || HasLicenseAttrib(attribs, 16) || HasLicenseAttrib(attribs, 256) || HasLicenseAttrib(attribs, 128);
                if (wrongProduct)
                {
                    valid = false;
                }
                else if (HasLicenseAttrib(attribs, 4))
                {
                    // With bits 4 and 64 both set, the key passes only until 24 hours after its
                    // expiry date and is refreshed either way. For example, an expiry 23 hours ago
                    // passes and one 25 hours ago fails.
                    if (HasLicenseAttrib(attribs, 64))
                    {
                        TimeSpan difference = DateTime.UtcNow - _license.ExpiryDate;
                        if (difference.TotalHours < 24)
                        {
                            valid = true;
                        }
                        else
                        {
                            valid = false;
                        }
                        refresh = true;
                    }
                    else if (isSubscription)
                    {
                        refresh = true;
                    }
                    else
                    {
                        validateOnServer = true;
                    }
                }
                else if (HasLicenseAttrib(attribs, 32))
                {
                    // Bit 32 marks the key invalid but asks for both a server check and a refresh,
                    // and the refresh result can restore validity.
                    valid = false;
                    validateOnServer = true;
                    refresh = true;
                }
                else if (isSubscription)
                {
                    // A subscription key without bit 4 stays invalid unless the refresh decodes a
                    // valid key.
                    valid = false;
                    refresh = true;
                }
                else if (HasLicenseAttrib(attribs, 2))
                {
                    // Bit 2 leaves valid true and only asks the server to confirm it.
                    validateOnServer = true;
                }

                if (validateOnServer)
                {
                    // The server result goes into a separate info object, so licenseInfo is
                    // changed here only when the check fails.
                    QlmLicenseLib.ILicenseInfo serverClassLicenseInfo = LicenseInfoFactory.CreateNew();

                    if (!ServerLicenseValidator.ValidateKeyEnc(_license, string.Empty, activationKey, computerKey, computerID, Environment.MachineName, false, ref serverClassLicenseInfo, ref lastServerError, ref LastServerErrorMessage))
                    {
                        // A computer-key mismatch still fails the check but schedules a refresh,
                        // whose decoded result then decides validity.
                        if (lastServerError == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            // new installation, key is valid
                            refresh = true;
                        }
                        licenseInfo.ServerAttrib = lastServerError;
                        licenseInfo.ErrorMessage = LastServerErrorMessage;
                        message = LastServerErrorMessage;
                        valid = false;
                    }
                    if (lastServerError == EServerErrorCode.NoError)
                    {
                        // After a successful check, a refresh follows if the server reports any
                        // expiration date other than MinValue, any customer email, or a payment
                        // transaction key other than -1.
                        if (serverClassLicenseInfo.ExpirationDate != DateTime.MinValue || !string.IsNullOrEmpty(serverClassLicenseInfo.CustomerEmail) || serverClassLicenseInfo.PaymentTransactionKey != -1)
                        {
                            refresh = true;
                        }
                    }
                }

                if (refresh)
                {
                    // The refreshed key lands in updatedKey and is decoded into licenseInfo; that
                    // result replaces every earlier verdict, including a server failure.
                    _license.GetUpdatedKeyFromServerCacheEnc(string.Empty, activationKey, computerID, ref updatedKey);

                    valid = ActivationGate.GetLicenseInfoFromLicenseKey(_license, updatedKey, ref licenseInfo, ref LastServerErrorMessage);
                    if (licenseInfo.ServerAttrib == EServerErrorCode.License_Expired)
                    {
                        // The same 24-hour grace applies, measured from the refreshed expiry date
                        // when the decoded info reports License_Expired.
                        TimeSpan difference = DateTime.UtcNow - licenseInfo.ExpiryDate;
                        if (difference.TotalHours < 24)
                        {
                            valid = true;
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a server call, is logged and yields false;
                // licenseInfo keeps whatever was set before the throw.
                Logger3.Log(1, 90, "LicenseCheck", $"License error message: {e.Message}");
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Asks the server to release a portal license key for the given computer and decodes the
        /// key it returns. The result is true only when that decoding succeeds, and any exception
        /// gives false with licenseInfo possibly null.
        /// </summary>
        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            bool valid = false, released = false;
            string acKey = "";

            errorMsg = string.Empty;
            computerKey = string.Empty;
            licenseInfo = null;
            try
            {
                var __license = LicenseFactory.CreateNewQlmLicense(false);

                ApplyLicenseSettings(__license);
                __license.LicenseEngineLibrary = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                __license.ProductEdition = ProductEdition;
                // Product ID 11 with the portal major version selects the license to release; the
                // client access path differs only in ID 12 and its own product strings and key.
                __license.DefineProduct(11, "<portal license product>", QLM_TORBEREL_MAJOR_VERSION, 0, "", "<portal license product guid>");
                __license.PublicKey = "<portal license public key>";
                __license.Settings.PathsAndFiles.AllowCreationOfVersionDatabase = false;
                __license.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                __license.CommunicationEncryptionKey = productKey;
                __license.AppName = "<portal license app name>";
                __license.DisableOnlineEvents = true;
                __license.CommunicationEncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                __license.DisableOfflineEvents = false;
                // Unlike validation, the release methods set the default web service URL, so the
                // release request targets WebServiceUrl.
                __license.DefaultWebServiceUrl = WebServiceUrl;

                // acKey is reset right before the call so that only the server's reply is decoded
                // below.
                acKey = string.Empty;
                __license.ReleaseLicenseEnc(string.Empty, portalLicenseKey, computerID, ref acKey);

                licenseInfo = LicenseInfoFactory.CreateNew();
                released = ActivationGate.GetLicenseInfoFromLicenseKey(__license, acKey, ref licenseInfo, ref errorMsg);

                if (released)
                {
                    valid = true;
                }
            }
            catch
            {
            }

            return valid;
        }

        /// <summary>
        /// Same flow as ReleasePortalLicense, for the client access license under product ID 12.
        /// </summary>
        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            bool valid = false, released = false;
            string acKey = "";

            errorMsg = string.Empty;
            computerKey = string.Empty;
            licenseInfo = null;
            try
            {
                var __license = LicenseFactory.CreateNewQlmLicense(false);

                ApplyLicenseSettings(__license);
                __license.LicenseEngineLibrary = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                __license.ProductEdition = ProductEdition;
                __license.DefineProduct(12, "<portal CAL product>", QLM_TORBEREL_MAJOR_VERSION, 0, "", "<portal CAL product guid>");
                __license.PublicKey = "<portal CAL public key>";
                __license.Settings.PathsAndFiles.AllowCreationOfVersionDatabase = false;
                __license.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                __license.CommunicationEncryptionKey = productKey;
                __license.AppName = "<portal CAL app name>";
                __license.DisableOnlineEvents = true;
                __license.CommunicationEncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                __license.DisableOfflineEvents = false;
                __license.DefaultWebServiceUrl = WebServiceUrl;

                acKey = string.Empty;
                // The server writes the released key into acKey, which
                // GetLicenseInfoFromLicenseKey then decodes to decide the result.
                __license.ReleaseLicenseEnc(string.Empty, portalCAL, computerID, ref acKey);

                licenseInfo = LicenseInfoFactory.CreateNew();
                released = ActivationGate.GetLicenseInfoFromLicenseKey(__license, acKey, ref licenseInfo, ref errorMsg);

                if (released)
                {
                    valid = true;
                }
            }
            catch 
            {
            }
            return valid;
        }
     
        /// <summary>
        /// Parses specially formatted Portal versions of licenses into objects - Portal KEY is in CSV format
        /// TOKEN (PORTAL_KEY, ACTIVATION_KEY, COMPUTER_KEY)
        /// </summary>     
        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            activationKey = string.Empty;
            // Without a pipe, the whole decoded string serves as both keys. With a pipe, field one
            // is the activation key and field two the computer key. A third field is used only
            // when field two decodes to empty, so "A|B|C" ignores C while "A||C" takes C.
            computerKey = CsvFieldDecoder.DecodeKey(portalLicenseKey);

            if (portalLicenseKey.Contains("|"))
            {
                char[] delimiter = { '|' };

                string[] keys = portalLicenseKey.Split(delimiter);
                if (keys != null && keys.Length > 1)
                {
                    activationKey = CsvFieldDecoder.DecodeKey(keys[0]);
                    computerKey = CsvFieldDecoder.DecodeKey(keys[1]);
                    if (keys.Length > 2 && string.IsNullOrEmpty(computerKey))
                    {
                        computerKey = CsvFieldDecoder.DecodeKey(keys[2]);
                    }
                }
            }
            else
            {
                activationKey = computerKey;
            }
        }

        /// <summary>
        /// Parses specially formatted Portal versions of licenses into objects - Portal KEY is in CSV format
        /// TOKEN (PORTAL_KEY, ACTIVATION_KEY, COMPUTER_KEY)
        /// </summary>     
        public static List<QlmLicenseLib.ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            // Entries may be separated by commas or semicolons. Empty entries, such as one after a
            // trailing semicolon, are dropped. Each remaining entry becomes one info object
            // holding only its two keys, in input order.
            char[] delimiter = { ',', ';' };
            List<QlmLicenseLib.ILicenseInfo> licenses = new List<QlmLicenseLib.ILicenseInfo>();

            var keys = portalLicenseKeys.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < keys.Length; i++)
            {
                string pKey = keys[i];
                string acKey = string.Empty, ckKey = string.Empty;

                ExtractPortalLicenses(pKey, out acKey, out ckKey);

                var newLicenseInfo = LicenseInfoFactory.CreateNew();

                newLicenseInfo.LicenseKey = acKey;
                newLicenseInfo.ComputerKey = ckKey;

                licenses.Add(newLicenseInfo);
            }
            return licenses;
        }

        public static string ConvertPortalUserLicensesFromListToCsv(List<QlmLicenseLib.ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            // Each kept item is written as "licenseKey|computerKey;" so a non-empty result ends
            // with a semicolon and an empty list gives an empty string. When skipInvalidLicenses
            // is set, items whose ReturnStatus is Error are omitted.
            string licenses = string.Empty;

            foreach (var item in licenseInfoList)
            {
                if (skipInvalidLicenses && item.ReturnStatus == ReturnStatus.Error)
                {
                    continue;
                }

                licenses += string.Format("{0}|{1};", item.LicenseKey, item.ComputerKey);
            }
            return licenses;
        }
    }
}
