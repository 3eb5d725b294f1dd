/*
 * Handles an HTTP request that renews the subscriptions of one or more license keys. The query
 * string and any posted body are merged into one hashtable, and a commerce provider is resolved or
 * created from it. The request must then pass several gates in turn: the feature setting, the
 * caller check, user authentication, an optional HMAC signature and the extension license. The
 * keys are then gathered, one expiry date is worked out for all of them, and each key is renewed:
 * permanent-license keys that have a maintenance renewal date renew their maintenance plan, and
 * all other keys renew their subscription. Output is bracketed by the provider's WriteStart and
 * WriteEnd, and the final message is taken from the provider's result writer when one exists.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using QlmLicenseLib;
using QlmRestWebServiceLib;
using Microsoft.AspNetCore.Http;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns true only when at least one non-permanent key's subscription renewal succeeds.
        /// Maintenance renewals never set the result. The ep argument may be null, in which case a
        /// provider is built from the request's provider name. The nvc argument carries optional
        /// body parameters.
        /// </summary>
        public static bool RenewSubscriptionHttp(QlmServerHelper.QlmContext qlmContext, Brilanor.ECommerceProvider ep, NameValueCollection nvc, bool writeResponse, out string message)
        {
            // These values mark "not supplied": -1 for numbers, empty for strings and
            // DateTime.MinValue for dates. The ExtractArguments calls fill them by ref.
            int projectId = -1;
            int productId = -1;
            int purchaseId = -1;
            string ecpName = "";
            string qlmVersion = "";
            int[] details = null;
            string extra = "";
            string transactionId = "";
            bool includeLicense = false;
            int duration = -1;
            string productVersion = "";
            DateTime expiryDateUtc = DateTime.MinValue;
            int currencyId = -1;

            // renew subscription options
            int serialsFileHandling = 1;
            // Default renewal options are passed by ref to ExtractArguments, and the request may
            // replace them.
            int keyExpiryHandling = 0;
            IsUtils.IsBool overwriteCurrencyIdWhenNegative = IsUtils.IsBool.IsNotSet;
            EOrderStatus requiredOrderStatus = EOrderStatus.ENone;

            // Set only on a successful subscription renewal inside the key loop, so a failure on a
            // later key does not clear an earlier success.
            bool requestSucceeded = false;
            message = string.Empty;

            HttpContext context = qlmContext.HttpContext;

            string results = string.Empty;
            string errorMsg = string.Empty;
            // The same encoding value is passed to ParseUrl and to both ExtractArguments calls, so
            // every argument is read the same way.
            string requestUrlEncoding = GetServerProperty(qlmContext, StringTable.GetResourceString(71402), QlmWebService.Properties.Settings.Default.dateFormat);

            // Check that QLM is properly licensed
            if (CheckLicense(null, out errorMsg) == false)
            {
                // Returns before the try block, so nothing is written, message stays empty, and
                // the finally block with WriteEnd and the closing log entry does not run.
                return false;
            }

            // Any exception here, including the one thrown when the HMAC check fails, is caught
            // below. The message is logged with its stack trace and written through the provider,
            // and the finally block still closes the output.
            try
            {
                QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 1340, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(73717), string.Empty, StringTable.GetResourceString(73114));
                QlmLicenseServiceRest.LogContextData(qlmContext);

                // Parse the method's (aka query string) arguments. Abort with error if format in error
                string secretUid = string.Empty;
                string responseText = string.Empty;
                // Returns null when the URL cannot be parsed, with the detail placed in
                // responseText for the error message.
                Hashtable ht = QlmServerUtils.QlmProvider.ParseUrl(context, requestUrlEncoding, ref responseText);

                if (ht == null)
                {
                    // No provider exists yet at this point, so the error goes straight to the
                    // HttpContext, and only when writeResponse is set.
                    message = StringTable.GetResourceString(72828) + responseText + StringTable.GetResourceString(72802);

                    if (writeResponse == true)
                    {
                        QlmLicenseServiceRest.HttpContextWrite(context, message);
                    }

                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 1345, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, message);
                    // Returning inside the try still runs the finally block, which logs the
                    // closing event and calls WriteEnd only if ep was passed in.
                    return false;
                }

                bool enableAuthentication = true;
                // The server's version is set before extraction, so it stays in place unless the
                // request supplies a value.
                qlmVersion = GetServerQlmVersion(qlmContext);

                // Parameter values posted in the body are transferred to the hashtable
                if (nvc != null)
                {
                    // Body parameters go into the same hashtable, so the later argument extraction
                    // and the activation-key lookup see both sources.
                    QlmServerUtils.QlmProvider.TransferNvcToHashtable(nvc, ht);
                }

                // Get the generic web service request parameters
                QlmServerUtils.QlmProvider.ExtractArguments(ht, requestUrlEncoding, ref projectId, ref productId, ref purchaseId, ref ecpName, ref qlmVersion, ref details, ref extra, ref transactionId, ref enableAuthentication,
                                                           ref productVersion, ref duration, ref expiryDateUtc, ref includeLicense, ref currencyId, ref serialsFileHandling, ref keyExpiryHandling, ref overwriteCurrencyIdWhenNegative, ref requiredOrderStatus);

                // If the commerce provider was not specified then retrieve from the web service's settings
                if (String.IsNullOrEmpty(ecpName) == true)
                {
                    // The fallback name must be resolved before the provider is created below,
                    // because creation uses ecpName.
                    ecpName = GetDefaultCommerceProvider(qlmContext);
                }

                // If the commerce provider object is not yet created then go ahead and create it now
                if (ep == null)
                {
                    QlmServerUtils.QlmProviderCreator qpc = new QlmServerUtils.QlmProviderCreator();
                    ep = qpc.GetECommerceProvider(qlmContext, context, ecpName, QlmWebService.Global.RefreshExtensions);
                }

                // The provider is configured before WriteStart. ActivationKey is cleared because
                // the key loop appends each renewed key to it.
                ep.HttpApiVersion = GetHttpApiVersion(qlmContext);
                ep.WriteResponse = writeResponse;
                ep.ActivationKey = String.Empty;
                ep.WriteStart(Brilanor.ECommerceProvider.EWriteType.RenewSubscription);

                // A server setting can disable this method, and the rejection is written through
                // the provider that was just started.
                bool renewSubscriptionEnabled = GetServerProperty(qlmContext, StringTable.GetResourceString(72787), QlmWebService.Properties.Settings.Default.enableRenewSubscriptionHttp);
                if (renewSubscriptionEnabled == false)
                {
                    message = StringTable.GetResourceString(72759);
                    ep.WriteMessage(message);
                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 1745, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, message);
                    return false;
                }

                string reason = string.Empty;
                // The remote IP address is checked against the server's caller rules. The reason
                // text is returned by out and prefixed to the message.
                if (QlmLicenseServiceRest.IsCallerAllowed(qlmContext, QlmLicenseServiceRest.GetRemoteIpAddress(qlmContext), StringTable.GetResourceString(73717), StringTable.GetResourceString(72944), StringTable.GetResourceString(72876), out reason) == false)
                {
                    message = reason + StringTable.GetResourceString(72841);

                    ep.WriteMessage(message);
                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 1746, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, message);
                    return false;
                }

                string activationKey = string.Empty;
                // The key is read from the merged hashtable. A missing key or a null value leaves
                // it empty, which later means "use the provider's keys".
                if (ht.ContainsKey(StringTable.GetResourceString(66426)) == true)
                {
                    object oActivationKey = ht[StringTable.GetResourceString(66426)];
                    if (oActivationKey != null)
                    {
                        activationKey = oActivationKey.ToString();
                    }
                }

                // AuthenticateUser fills secretUid by ref. On failure it is placed at the front of
                // the error message, and on success it is logged.
                if (ep.AuthenticateUser(ref secretUid) == false)
                {
                    message = secretUid + StringTable.GetResourceString(66524);
                    ep.WriteMessage(message);
                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 1350, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, StringTable.GetResourceString(66157) + message);
                    return false;
                }
                else
                {
                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 1351, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(73717), string.Empty, secretUid);
                }

                // Methods that require a signed request must pass the HMAC validation
                if (QlmLicenseServiceRest.IsMethodListed(qlmContext, StringTable.GetResourceString(73717)) == true)
                {
                    // A signature check runs only for methods on the configured list. A failure is
                    // written with code 8 and then thrown, so the catch block also logs and writes
                    // it.
                    if (QlmLicenseServiceRest.ValidateHmacRequest(qlmContext, ep, out errorMsg) == false)
                    {
                        ep.WriteError(errorMsg, 8);
                        QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 11015, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, errorMsg);
                        throw new Exception(errorMsg);
                    }
                }

                // On failure this returns without writing anything here, and the caller receives
                // errorMsg as the message.
                if (ValidateQlmExtensionLicenseInHttpMethod(qlmContext, ep, context, ecpName, out errorMsg) == false)
                {
                    message = errorMsg;
                    return false;
                }

                // The provider runs its own argument extraction from the HttpContext, and it may
                // overwrite the ids and values taken from the hashtable.
                ep.ExtractArguments(context, requestUrlEncoding, ref projectId, ref productId, ref purchaseId, ref ecpName, ref qlmVersion, ref details, ref extra, ref transactionId, ref enableAuthentication);

                // The key is resolved through ResolveConfigValue before the validity check, so the
                // check sees the resolved value.
                activationKey = ResolveConfigValue(activationKey);

                // If an activation key has been given then verify it has actually been passed as an activation key
                if (String.IsNullOrEmpty(activationKey) == false)
                {
                    // An invalid key is logged and dropped rather than rejected, which makes the
                    // code below fall back to the keys known to the provider.
                    if (IsActivationKeyValid(activationKey) == false)
                    {
                        QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 2230, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, String.Format(StringTable.GetResourceString(66086), activationKey));
                        activationKey = String.Empty;
                    }
                }

                // If no key is provided then use the keys known to the commerce provider
                List<string> activationKeyList = null;
                if (String.IsNullOrEmpty(activationKey) == true)
                {
                    // When the provider returns several keys, for example [A, B], A becomes
                    // activationKey and drives the expiry calculation, but both keys are renewed.
                    activationKeyList = GetActivationKeysForProvider(qlmContext, ep);

                    if (activationKeyList != null && activationKeyList.Count > 0)
                    {
                        activationKey = activationKeyList[0];
                    }
                }
                else
                {
                    // An explicitly given key becomes a one-item list, so the loop below handles
                    // both cases the same way.
                    activationKeyList = new List<string>(1);
                    activationKeyList.Add(activationKey);
                }

                if (activationKeyList == null || activationKeyList.Count == 0)
                {
                    // With no key to renew, a failed renewal response is written that cites the
                    // provider's receipt ID.
                    message = String.Format(GetResource(StringTable.GetResourceString(66206)), ep.ReceiptID, 3);
                    ep.WriteRenewSubscriptionResponse(activationKey, message, false);
                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 2500, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, message);
                    return false;
                }

                // The date is computed once, from the first key only, and shared by every key in
                // the loop. If the calculation fails it returns DateTime.MinValue, which is then
                // passed on unchanged.
                if (expiryDateUtc.Equals(DateTime.MinValue) == true)
                {
                    // If the caller did not pass a specific date then determine the expiry date from the key's subscription
                    expiryDateUtc = CalculateSubscriptionExpiry(qlmContext, activationKey, duration);
                }

                // The serial number is read directly from the request field, not from the merged
                // hashtable.
                string serialNumber = QlmServerUtils.QlmProvider.RequestGetFieldValue(context.Request, StringTable.GetResourceString(65911));

                // One table adapter and one QlmLicense instance are reused for every key in the
                // loop.
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter lkTa = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                lkTa.Connection.ConnectionString = QlmLicenseServiceRest.GetConnectionString();
                QlmLicenseLib.QlmLicense qlmLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                qlmLicense.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

                foreach (string activationCode in activationKeyList)
                {
                    // The license model stays none when the key has no row or its LicenseModel
                    // column is null.
                    CalneLio.LicenseKeysDs.LicenseKeysDataTable lkDataTable = lkTa.GetLicenseInfo(activationCode);
                    QlmAspService.ELicenseModel licenseModel = QlmAspService.ELicenseModel.none;
                    CalneLio.LicenseKeysDs.LicenseKeysRow lkDataRow = null;
                    if (lkDataTable != null && lkDataTable.Rows.Count > 0)
                    {
                        lkDataRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)lkDataTable.Rows[0];
                        if (!lkDataRow.IsLicenseModelNull())
                        {
                            licenseModel = (QlmAspService.ELicenseModel)lkDataRow.LicenseModel;
                        }
                    }
                    if (QlmLicenseLib.QlmLicense.IsLicenseModelPermanentLicense(licenseModel) == true)
                    {
                        // Permanent licenses renew their maintenance plan
                        QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 9710, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(65884), string.Empty, String.Format(StringTable.GetResourceString(65866), activationCode));
                        // Only a permanent key with a maintenance renewal date is renewed here.
                        // Otherwise the key is logged and skipped, with no response written for
                        // it.
                        if (lkDataRow.IsMaintenanceRenewalDateNull() == false)
                        {
                            // The maintenance call takes the key encrypted with the admin
                            // encryption key, not the plain key.
                            string adminKey_keyEncoded = QlmServerUtils.QlmApp.EncryptData(activationCode, QlmLicenseServiceRest.GetAdminEncryptionKey());

                            QlmLicenseServiceRest._RenewMaintenancePlanEx(qlmContext, adminKey_keyEncoded, ep.ReceiptID, expiryDateUtc, out results);

                            QlmLicenseLib.ILicenseInfo upgradePlanInfo = new QlmLicenseLib.LicenseInfo();
                            string msg = string.Empty;
                            // The raw results string is parsed into msg, which becomes the per-key
                            // maintenance response.
                            qlmLicense.ParseResults(results, ref upgradePlanInfo, ref msg);

                            ep.WriteMaintenanceRenewalResponse(activationCode, msg);

                            // A maintenance renewal moves to the next key without touching
                            // requestSucceeded or message.
                            continue;
                        }
                        else
                        {
                            QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 9715, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(65884), string.Empty, String.Format(StringTable.GetResourceString(66024), activationCode));
                        }
                    }
                    else
                    {
                        // Keys accumulate on the provider, joined by a separator string. For keys
                        // A then B the value becomes A, the separator, then B.
                        if (String.IsNullOrEmpty(ep.ActivationKey) == true)
                        {
                            ep.ActivationKey = activationCode;
                        }
                        else
                        {
                            ep.ActivationKey = ep.ActivationKey + StringTable.GetResourceString(68974) + activationCode;
                        }

                        // The quantity comes from the provider. responseText is reused by ref, so
                        // it holds this key's result text.
                        if (RenewLicenseSubscription(qlmContext, activationCode, expiryDateUtc, ep.Quantity, includeLicense, serialNumber, qlmVersion, ref responseText))
                        {
                            // On success, message holds this key's text. A later key's failure
                            // replaces it, but requestSucceeded stays true.
                            message = responseText;
                            requestSucceeded = true;
                            ep.WriteRenewSubscriptionResponse(activationCode, responseText, true);
                            QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 9810, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(73717), string.Empty, responseText + StringTable.GetResourceString(68920) + ep.Name + StringTable.GetResourceString(80249) + ep.WriteResponse + StringTable.GetResourceString(80224) + ep.HttpApiVersion);
                            continue;
                        }

                        // A failed key is reported and logged, and the loop goes on to the next
                        // key.
                        message = responseText + StringTable.GetResourceString(79913);
                        ep.WriteRenewSubscriptionResponse(activationCode, message, false);
                        QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 9815, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, message);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text plus a suffix becomes the message, and the log entry adds the
                // stack trace.
                message = ex.Message + StringTable.GetResourceString(74168);
                QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 35, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(73717), string.Empty, message + StringTable.GetResourceString(74139) + ex.StackTrace);

                if (ep != null)
                {
                    // Written only when a provider exists, because the failure may have happened
                    // before one was created.
                    ep.WriteMessage(message);
                }
            }
            finally
            {
                if (ep != null)
                {
                    // WriteEnd pairs with WriteStart and closes the provider's output on every
                    // path through the try block.
                    ep.WriteEnd();
                }

                QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(71355), 655, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(73717), string.Empty, StringTable.GetResourceString(73966));
            }

            if (ep != null)
            {
                // After WriteEnd, the provider's collected result replaces message whenever a
                // result writer exists.
                if (ep.GetResultWriter() != null)
                {
                    message = ep.GetResult();
                }
            }

            return requestSucceeded;
        }

        /// <summary>
        /// Finds the key's row and takes the duration in days, either from the argument or from the
        /// stored SubscriptionDuration. It then adds that duration to a base date. The base is read
        /// from one of two columns, chosen by whether SubscriptionExpiryDate is null, and is the
        /// current UTC time when that column is empty. For a base day D and a duration of 30, the
        /// result is D plus 30 days. With no duration, or on any exception, it returns
        /// DateTime.MinValue.
        /// </summary>
        private static DateTime CalculateSubscriptionExpiry(QlmServerHelper.QlmContext qlmContext, string activationKey, int duration)
        {
            DateTime newDateTimeUtc = DateTime.MinValue;

            try
            {
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter lkTa = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                lkTa.Connection.ConnectionString = QlmLicenseServiceRest.GetConnectionString();

                CalneLio.LicenseKeysDs.LicenseKeysDataTable lkDataTable = lkTa.GetDataByActivationKey(activationKey);
                CalneLio.LicenseKeysDs.LicenseKeysRow lkDataRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)lkDataTable.Rows[0];

                // If no duration is passed in then use the subscription duration stored with the activation key
                if (duration == -1)
                {
                    if (lkDataRow.IsSubscriptionDurationNull() == false)
                    {
                        duration = lkDataRow.SubscriptionDuration;
                    }
                }

                // If no duration is found anywhere, the else branch logs the key and the method
                // returns DateTime.MinValue.
                if (duration != -1)
                {
                    try
                    {
                        if (lkDataTable != null && lkDataTable.Rows.Count > 0)
                        {
                            object arg = null;

                            // The row's SubscriptionExpiryDate null check decides which column
                            // supplies the base date.
                            if (lkDataRow.IsSubscriptionExpiryDateNull() == true)
                            {
                                arg = lkDataRow[StringTable.GetResourceString(75871)];
                            }
                            else
                            {
                                arg = lkDataRow[StringTable.GetResourceString(76980)];
                            }
                            // A null or DBNull base falls through to the else branch, which counts
                            // from the current UTC time instead.
                            if (arg != null && arg != DBNull.Value)
                            {
                                DateTime dtTime = (DateTime)arg;
                                QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(86595), 1835, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(87692), string.Empty, String.Format(StringTable.GetResourceString(88171), dtTime.ToString(), activationKey));
                                // The duration is added as whole days to the stored base date.
                                newDateTimeUtc = dtTime.AddDays(duration);
                                QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(86595), 1836, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(87692), string.Empty, String.Format(StringTable.GetResourceString(88111), newDateTimeUtc, activationKey));
                            }
                            else
                            {
                                QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(86595), 1840, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(87692), string.Empty, String.Format(StringTable.GetResourceString(82781), activationKey));
                                DateTime currentStamp = QlmHelperFunctions.QlmHelper.GetUtcNow();
                                // With no stored base, the renewal runs the duration from now, for
                                // example now plus 365 days.
                                newDateTimeUtc = currentStamp.AddDays(duration);
                            }
                        }
                        else
                        {
                            QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(86595), 1845, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(87692), string.Empty, String.Format(StringTable.GetResourceString(82919), activationKey));
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    QlmLicenseServiceRest.LogEvent(qlmContext, StringTable.GetResourceString(86595), 1830, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(87692), string.Empty, String.Format(StringTable.GetResourceString(82919), activationKey));
                }
            }
            catch (Exception)
            {
            }

            // Holds DateTime.MinValue unless one of the branches above computed a date. Both catch
            // blocks swallow errors, so failures also return MinValue.
            return newDateTimeUtc;
        }

        /// <summary>
        /// Entry point with no provider. It passes a null provider so that the overload chain deals
        /// with provider creation.
        /// </summary>
        public static void RenewMaintenancePlan(QlmServerHelper.QlmContext qlmContext)
        {
            Brilanor.ECommerceProvider ep = null;
            RenewMaintenancePlan(qlmContext, ep);
        }

        public static void RenewMaintenancePlan(QlmServerHelper.QlmContext qlmContext, Brilanor.ECommerceProvider ep)
        {
            // Forwards with a null third argument to the wider overload.
            RenewMaintenancePlan(qlmContext, ep, null);
        }
    }
}
