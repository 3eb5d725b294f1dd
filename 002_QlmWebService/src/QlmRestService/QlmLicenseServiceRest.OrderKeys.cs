/*
 * Renews a license key's subscription expiry and finds the activation keys that belong to an order
 * or a receipt. All members are static members of the partial QlmLicenseServiceRest.
 * RenewLicenseSubscription reads the key's LicenseKeys row and applies server rules on unlimited
 * expiries, revocation and product validation. It then writes the new expiry and rebuilds computer
 * keys, either on the license row itself or on each ActivationLog row for that key. The two lookup
 * methods query LicenseKeys by order or receipt ID, filter the rows, and return the remaining
 * activation keys. Each method opens its own table adapter with GetConnectionString, catches
 * exceptions and reports them through LogEvent.
 */
using Microsoft.AspNetCore.Mvc;

using Microsoft.Extensions.Configuration;

using QlmCommon;

using QlmLicenseLib;



using QlmServerHelper;

using QlmServerUtils;
using CalneLio;
using QlmWebService;

using System;

using System.Collections.Generic;


using System.Linq;



using System.Security.Cryptography;
using System.Security.Claims;



using System.Web;

using System.Xml.Serialization;



using IsUtils;

using Brilanor;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns true only when the expiry was processed and the required computer keys were
        /// rebuilt, and returnMessage carries the localized outcome. Validation failures return
        /// false before anything is written. A failure after the expiry update still leaves the new
        /// expiry in the database. An exception is logged and the call returns whatever retVal held
        /// at that point.
        /// </summary>
        public static bool RenewLicenseSubscription(QlmContext qlmContext, string activationKey, DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion, ref string returnMessage)
        {


            DateTime? expDateNullable;
            LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ds;
            LicenseKeysDs.LicenseKeysDataTable dt;
            int computerLocking;
            int regKeyPasswordProtect;
            string productMgrXml;
            ELicenseModel licenseModel;
            int rowsAffected;
            int rowsAffected1;
            bool retVal = false;
            ActivationLogDsTableAdapters.ActivationLogTableAdapter ds1;
            ActivationLogDs.ActivationLogDataTable dt2;
            int rowCount;
            ActivationLogDs.ActivationLogRow dr;
            string computerID;
            string computerKey;
            QlmProduct product;
            ELicenseStatus licenseStatus;
            ELicenseType licenseType;
            string computerKey2;
            DateTime now;
            string auditTrailDescr;
            bool costODLogin;
            int computerKeyDurationDays;
            int rowsAffected2;
            // Collects result output: it gets a RenewLicenseSubscription start element and is
            // passed to the revocation check and to the event notification.
            var soapLicKeyIsResult = new IsResult();


            // Cleared up front because the exception path never assigns it, so a caught exception
            // returns an empty message.
            returnMessage = string.Empty;

            try
            {
                activationKey = ResolveConfigValue(activationKey);
                // A nullable copy is kept because the database update stores null for an unlimited
                // expiry. The original expDate is still used for key generation and messages.
                expDateNullable = expDate;

                LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 9805, QlmEventType.Information, Lib.LICENSING_EVENT_TYPE, string.Empty, string.Format("Trying to update license key {0} to use expiry date {1}", activationKey, expDate.ToString()));

                QlmDbUtils.loggingLevel = LoggingLevel;
                ds = new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                ds.Connection.ConnectionString = GetConnectionString();
                dt = ds.GetLicenseInfo(activationKey);

                // A null table or zero rows ends the call before any server rule is checked or
                // anything is written.
                if ((dt == null) || (dt.Count <= 0))
                {

                    returnMessage = string.Format(GetResource("Licensing.ActivationKeyNotFound"), activationKey);
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 1380, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, returnMessage);
                    return false;
                }


                // Only the first row is used. Its locking, NumLicenses, Features and license model
                // values drive key regeneration later in this method.
                LicenseKeysDs.LicenseKeysRow dr1 = (LicenseKeysDs.LicenseKeysRow)dt.Rows[0];

                computerLocking = GetRowIntOrDefault(dr1, "computerLocking", 1);
                // regKeyPasswordProtect holds the row's NumLicenses value, and the regeneration
                // branch below tests it against 1.
                regKeyPasswordProtect = GetRowInt(dr1, "NumLicenses");
                productMgrXml = GetRowString(dr1, "Features");

                // A row with a null LicenseModel stays at none, and that value is passed to the
                // permanent-model check and to the computer key type lookup.
                licenseModel = QlmAspService.ELicenseModel.none;

                if (!dr1.IsLicenseModelNull())
                {
                    licenseModel = (QlmAspService.ELicenseModel)dr1.LicenseModel;
                }

                var serverAllowInfinite = GetServerProperty(qlmContext, "SERVER_ALLOW_INFINITE_EXPIRY_DATES", false);


                // Expiry dates at or below IsDate.MinAspValue mean no expiry. For non-permanent
                // models they are refused unless the SERVER_ALLOW_INFINITE_EXPIRY_DATES server
                // property is true. Permanent models skip this check entirely.
                if (!QlmLicense.IsLicenseModelPermanentLicense(licenseModel))
                {
                    if (!serverAllowInfinite)
                    {
                        if (expDate <= IsDate.MinAspValue)
                        {
                            // an unlimited expiry date is not allowed by the server configuration
                            returnMessage = string.Format(GetResource("Licensing.SUBSCRIPTION_EXPIRY_CANNOT_BE_SET_TO_INFINITY"), activationKey);
                            LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 9720, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, returnMessage);
                            return false;
                        }
                    }
                }


                soapLicKeyIsResult.WriteStartElement("RenewLicenseSubscription");

                // check if the license has been revoked
                if (IsLicenseKeyRevoked(qlmContext, activationKey, soapLicKeyIsResult))
                {
                    // No LogEvent call is made in this method for a revoked key; only the message
                    // is set before returning false.
                    returnMessage = string.Format(GetResource("Licensing.ActivationKeyRevoked"), activationKey);
                    return false;
                }





                // This single QlmLicense instance is used for validation and for every computer
                // key created below. Its Version is reassigned before each key is created.
                QlmLicense licenseObj = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                licenseObj.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

                // The first product lookup uses the activation key with an empty computer ID.
                product = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), activationKey, string.Empty, licenseObj);

                if (product == null)
                {
                    returnMessage = string.Format(GetResource("Licensing.ProductNotExist"), activationKey);
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 1355, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, returnMessage);
                    return false;
                }
                // ValidateLicense writes its own reason into returnMessage through the ref
                // parameter, so this branch only logs it.
                if (!product.ValidateLicense(licenseObj, activationKey, string.Empty, ref returnMessage, out licenseStatus))
                {
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 1360, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, returnMessage);
                    return false;
                }






                // One UTC timestamp is shared by the expiry update and by every computer key
                // update in this call.
                now = DateTime.UtcNow;

                costODLogin = GetServerProperty(qlmContext, "SERVER_COUNT_ON_DEMAND_MULTI_USER_LOGINS", false);

                // Example: an expDate equal to IsDate.MinAspValue gets past the earlier check only
                // for permanent models or when the server allows it, and here becomes null so the
                // stored expiry is empty.
                if (expDateNullable.HasValue && (expDateNullable.Value <= IsDate.MinAspValue))
                {
                    expDateNullable = null;
                }

                // With SERVER_COUNT_ON_DEMAND_MULTI_USER_LOGINS on, the same nullable date is
                // passed as both date parameters of UpdateSubscriptionAndMPExpiryDates. Otherwise
                // only the subscription expiry is updated.
                if (costODLogin)
                {
                    rowsAffected = ds.UpdateSubscriptionAndMPExpiryDates(expDateNullable, expDateNullable, now, activationKey);
                }
                else
                {
                    rowsAffected = ds.UpdateSubscriptionExpiryDate(expDateNullable, now, activationKey);
                }

                // The update count only decides whether an audit trail entry is written; it does
                // not affect the return value.
                if (rowsAffected > 0)
                {
                    auditTrailDescr = string.Format(GetResource("Licensing.ActivationKeyExpiresSubcriptionUpdated"), activationKey, expDate.ToString());
                    WriteAuditTrail(qlmContext, auditTrailDescr, GetCallingUser(qlmContext), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_License_Expiry_Updated);
                }


                // A blank productProperties leaves the key's stored properties untouched.
                if (!string.IsNullOrWhiteSpace(productProperties))
                {
                    UpdateLicenseKeyProperties(qlmContext, productProperties, activationKey, dr1);
                }
                // -1 is the duration used when the duration is cleared or absent. When
                // clearDurationWhenSettingExpiryDate is false and the row has a
                // SubscriptionDuration, that value is used, except that 0 is also turned into -1.
                // Example: a duration of 30 passes 30, while 0 or null passes -1.
                computerKeyDurationDays = -1;
                if (!QlmWebService.Properties.Settings.Default.clearDurationWhenSettingExpiryDate)
                {
                    if (!dr1.IsSubscriptionDurationNull())
                    {
                        computerKeyDurationDays = dr1.SubscriptionDuration;
                        if (computerKeyDurationDays == 0)
                        {
                            computerKeyDurationDays = -1;
                        }
                    }
                }

                // When NumLicenses is 1, the single computer key stored on the LicenseKeys row is
                // rebuilt. Any other value rebuilds one key per ActivationLog row instead.
                if (regKeyPasswordProtect == 1)
                {
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 5065, QlmEventType.Information, Lib.LICENSING_EVENT_TYPE, string.Empty, Lib.EVENT_LOG_UPDATE_LICENSE_KEY_SUB_COMPUTER_LOCKED_SERVER);
                    computerID = string.Empty;
                    if (!dr1.IsComputerIDNull())
                    {
                        computerID = dr1.ComputerID;
                    }
                    // A present but blank ComputerKey falls back to the activation key. A null one
                    // stays empty, and the FindProduct call below then also uses the activation
                    // key.
                    computerKey = string.Empty;
                    if (!dr1.IsComputerKeyNull())
                    {
                        computerKey = dr1.ComputerKey;
                        if (string.IsNullOrWhiteSpace(computerKey))
                        {
                            computerKey = activationKey;
                        }
                    }
                    // Without a ComputerID no new key is created, and the call reports success
                    // with the expiry already updated.
                    if (!string.IsNullOrWhiteSpace(computerID))
                    {
                        computerKey2 = string.Empty;

                        product = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), (string.IsNullOrWhiteSpace(computerKey) ? activationKey : computerKey), computerID, licenseObj);
                        bool genericLicense = false;

                        if (!dr1.IsGenericLicenseNull())
                        {
                            genericLicense = dr1.GenericLicense;
                        }

                        // When the caller gives no qlmVersion, the engine version is read from the
                        // existing computer key for this license model. If none can be read, the
                        // server's version is used.
                        if (string.IsNullOrWhiteSpace(qlmVersion))
                        {
                            string sLicenseModelEngineVersion = QlmLicense.GetEngineVersionFromComputerKey(licenseModel, computerKey);
                            if (string.IsNullOrWhiteSpace(sLicenseModelEngineVersion))
                            {
                                sLicenseModelEngineVersion = GetServerQlmVersion(qlmContext);
                            }
                            licenseObj.Version = sLicenseModelEngineVersion;
                        }
                        else
                        {
                            licenseObj.Version = qlmVersion;
                        }

                        // A generic license is only rebuilt when
                        // ALLOW_SAAP_CONSUMER_KEY_REGISTRATION is on; otherwise the call fails
                        // after the expiry was already written. The key is then created as
                        // PermanentGeneric, whatever the license model.
                        if (genericLicense)
                        {
                            if (!GetServerProperty(qlmContext, "ALLOW_SAAP_CONSUMER_KEY_REGISTRATION", false))
                            {
                                returnMessage = GetResource("Licensing.ConsumerKeyRegistrationPreventedByServer");
                                LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 1356, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, returnMessage);
                                return false;
                            }
                            licenseObj.AllowGenericKeys = true;
                            computerKey2 = licenseObj.CreateLicenseKeyEx5(expDate, computerKeyDurationDays, computerLocking, ELicenseType.PermanentGeneric, computerID, productMgrXml);
                        }
                        else
                        {
                            // A non-generic key takes its type from the license model and the
                            // version chosen above.
                            licenseType = licenseObj.GetComputerKeyLicenseTypeFromLicenseModel(licenseModel, licenseObj.Version);
                            computerKey2 = licenseObj.CreateLicenseKeyEx5(expDate, computerKeyDurationDays, computerLocking, licenseType, computerID, productMgrXml);
                        }

                        // An empty generated key leaves retVal false and only sets the error
                        // message; nothing is logged here.
                        if (string.IsNullOrWhiteSpace(computerKey2))
                        {
                            returnMessage = string.Format(GetResource("Licensing.ComputerKeyCouldNotBeCreated"), activationKey);
                        }
                        else
                        {
                            // now is passed for both timestamp parameters. Success requires at
                            // least one changed row.
                            rowsAffected1 = ds.UpdateComputerKey(computerKey2, now, now, activationKey);
                            retVal = rowsAffected1 > 0;

                            returnMessage = string.Format(GetResource("Licensing.ActivationKeyExpiresSubcriptionUpdated"), activationKey, expDate.ToString());

                        }
                    }

                    else
                    {
                        returnMessage = string.Format(GetResource("Licensing.ActivationKeyExpiresSubcriptionUpdated"), activationKey, expDate.ToString());
                        retVal = true;
                    }
                }
                else
                {

                    // Loads every ActivationLog row for the key and rebuilds each row's computer
                    // key with the new expiry.
                    ds1 = new ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                    ds1.Connection.ConnectionString = GetConnectionString();
                    dt2 = ds1.GetDataByActivationKey(activationKey);
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 5070, QlmEventType.Information, Lib.LICENSING_EVENT_TYPE, string.Empty, string.Format("Found {0} Activation Log rows to update", dt2.Count));
                    // retVal starts true and is ANDed with each row's update result. It ends true
                    // when there are zero rows and false if any single row fails, and the
                    // remaining rows are still processed after a failure.
                    retVal = true;
                    rowCount = 0;
                    while (rowCount < dt2.Count)
                    {
                        dr = (ActivationLogDs.ActivationLogRow)dt2.Rows[rowCount];
                        computerKey = GetStringField(dr, "computerKey");
                        computerID = GetStringField(dr, "computerID");
                        product = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), computerKey, computerID, licenseObj);


                        // The version is resolved for each row from that row's own computer key,
                        // so rows with keys from different engine versions each get a matching key
                        // type. The fallback to the server version is the same as in the
                        // single-row path.
                        if (string.IsNullOrWhiteSpace(qlmVersion))
                        {
                            var sLicenseModelEngineVersion = QlmLicense.GetEngineVersionFromComputerKey(licenseModel, computerKey);
                            if (string.IsNullOrWhiteSpace(sLicenseModelEngineVersion))
                            {
                                sLicenseModelEngineVersion = GetServerQlmVersion(qlmContext);
                            }
                            licenseObj.Version = sLicenseModelEngineVersion;
                            licenseType = licenseObj.GetComputerKeyLicenseTypeFromLicenseModel(licenseModel, sLicenseModelEngineVersion);
                        }
                        else
                        {

                            licenseObj.Version = qlmVersion;
                            licenseType = licenseObj.GetComputerKeyLicenseTypeFromLicenseModel(licenseModel, qlmVersion);
                        }

                        // The generated key is written directly, and the update's row count alone
                        // decides this row's success.
                        computerKey2 = licenseObj.CreateLicenseKeyEx5(expDate, computerKeyDurationDays, computerLocking, licenseType, computerID, productMgrXml);
                        rowsAffected2 = ds1.UpdateComputerKey(computerKey2, now, activationKey, computerID);
                        if (rowsAffected2 <= 0)
                        {
                            LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 5075, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, string.Format("Failed to update SubscriptionExpiryDate for activation key {0} and ComputerID {1}", activationKey, computerID));
                        }
                        else
                        {
                            LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 5080, QlmEventType.Information, Lib.LICENSING_EVENT_TYPE, string.Empty, string.Format("Updated SubscriptionExpiryDate for activation key {0} and ComputerID {1} to computerKey2 {2}", activationKey, computerID, computerKey2));
                        }
                        retVal &= rowsAffected2 > 0;
                        rowCount++;
                    } // ActivationLog

                    // The subscription-updated event notification is sent only when every
                    // ActivationLog row updated, including the case of no rows.
                    if (retVal)
                    {
                        SendLicenseEventNotification(qlmContext, QlmAspService.ELicenseEvent.license_subscription_updated, Lib.EVENT_LOG_UPDATE_LICENSE_KEY_SUB_COMPUTER_LOCKED_SERVER_CLOSE_USER_SESSION, activationKey, soapLicKeyIsResult);
                    }
                    // The success message is set whatever retVal became, so callers must check the
                    // return value rather than the message.
                    returnMessage = string.Format(GetResource("Licensing.ActivationKeyExpiresSubcriptionUpdated"), activationKey, expDate.ToString());
                }




            }
            catch (Exception ex)
            {
                // Logged as event 1375. Execution then falls through, and the method returns
                // retVal.
                LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE, 1375, QlmEventType.Error, Lib.LICENSING_EVENT_TYPE, string.Empty, Lib.GetExceptionString(ex));
            }






            return retVal;
        }





        /// <summary>
        /// Passes productID -1 and empty major and minor versions, with neither trials nor
        /// subscriptions excluded. MatchesLicenseRow's handling of those values decides which keys
        /// come back.
        /// </summary>
        public static List<string> GetActivationKeysFromOrderID(QlmContext qlmContext, string orderID)
        {
            return FilterActivationKeysByOrder(qlmContext, orderID, -1, "", "", false, false);
        }
        /// <summary>
        /// Returns, in row order, the order's activation keys that pass the trial, subscription and
        /// MatchesLicenseRow filters. A blank orderID, no rows or an exception give an empty or
        /// partial list; the list returned is never null.
        /// </summary>
        internal static List<string> FilterActivationKeysByOrder(QlmContext qlmContext, string orderID, int productID, string majorVersion, string minorVersion, bool excludeSubscriptions, bool excludeTrials)
        {
            LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ds;
            LicenseKeysDs.LicenseKeysDataTable dt;
            List<string> activationKeys = new List<string>();

            try
            {
                // A null or whitespace orderID only logs event 1900 and returns the empty list.
                if (!string.IsNullOrWhiteSpace(orderID))
                {
                    LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 1875, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, string.Format("Searching for activation keys for OrderID={0}", orderID));

                    ds = new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    ds.Connection.ConnectionString = GetConnectionString();
                    dt = ds.GetDataByOrderID(orderID);

                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        foreach (LicenseKeysDs.LicenseKeysRow dr in dt.Rows)
                        {
                            string activationKey = dr.ActivationKey;
                            if (!dr.IsLicenseModelNull())
                            {
                                // Any exception from the model cast or the model checks is
                                // swallowed. The row then goes on to the product and version
                                // filter as if no model were set.
                                try
                                {
                                    ELicenseModel licenseModel = (ELicenseModel)dr.LicenseModel;
                                    // Example: a trial key with excludeTrials true is logged as
                                    // event 9545 and skipped. With excludeTrials false it goes on
                                    // to the subscription check.
                                    if (QlmLicense.IsLicenseModelTrialLicense(licenseModel) && excludeTrials)
                                    {
                                        LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 9545, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, string.Format("Trial License Key Not Included for activationKey={0}", activationKey));
                                        continue;
                                    }
                                    if (QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel) && excludeSubscriptions)
                                    {
                                        LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 9550, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, string.Format("Subscription License Key Not Included for activationKey={0}", activationKey));
                                        continue;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // A blank activation key is never added. It is logged with the same
                            // exclusion message as a criteria mismatch.
                            if (!string.IsNullOrWhiteSpace(activationKey))
                            {
                                if (MatchesLicenseRow(dr, productID, majorVersion, minorVersion) == true)
                                {
                                    LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 1860, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, string.Format("ActivationKey {0} returned for OrderID {1}", activationKey, orderID));
                                    activationKeys.Add(activationKey);
                                    continue;
                                }
                            }
                            LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 2535, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, string.Format("ActivationKey {0} excluded due to productID {1}, majorVersion {2}, minorVersion {3} migration selection criteria", activationKey, productID, majorVersion, minorVersion));
                        }

                    }

                    else
                    {
                        LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 1880, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, string.Format("No activation keys were found for OrderID={0}", orderID));
                    }
                }
                else
                {
                    LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 1900, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, "Parameter OrderID needed");
                }

            }
            catch (Exception ex)
            {
                // The exception is logged at Information level, and keys gathered before the
                // failure are still returned.
                LogEvent(qlmContext, Lib.SERVER_SERVICER_SOURCE_EXT, 1855, QlmEventType.Information, Lib.SERVER_EXTENSIONS_EVENT_TYPE, string.Empty, Lib.GetExceptionString(ex));
            }
            return activationKeys;
        }



        /// <summary>
        /// Receipt counterpart of FilterActivationKeysByOrder. It applies the same
        /// MatchesLicenseRow criteria but has no trial or subscription filter and drops disabled
        /// rows. A blank receiptID, no rows or an exception give an empty or partial list.
        /// </summary>
        internal static List<string> GetActivationKeysFromReceiptID(QlmContext qlmContext, string receiptID, int productID, string majorVersion, string minorVersion)
        {
            LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ds;
            LicenseKeysDs.LicenseKeysDataTable dt;

            List<string> activationKeys = new List<string>();

            try
            {
                if (!string.IsNullOrWhiteSpace(receiptID))
                {
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE_EXT_REC, 2195, QlmEventType.Information, Lib.RECEIPT_EVENT_TYPE, string.Empty, string.Format("Searching for activation keys for ReceiptID={0}", receiptID));

                    ds = new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    ds.Connection.ConnectionString = GetConnectionString();
                    dt = ds.GetDataByReceiptID(receiptID);

                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        foreach (LicenseKeysDs.LicenseKeysRow drLic in dt.Rows)
                        {
                            string activationKey = drLic.ActivationKey;
                            // Disabled rows are skipped without any log entry, unlike criteria
                            // mismatches, which are logged as event 1866.
                            if (drLic.Disabled == false)
                            {
                                // Unlike the order lookup, the activation key is not checked for a
                                // blank value before it is added.
                                if (MatchesLicenseRow(drLic, productID, majorVersion, minorVersion) == true)
                                {
                                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE_EXT_REC, 1865, QlmEventType.Information, Lib.RECEIPT_EVENT_TYPE, string.Empty, string.Format("ActivationKey {0} returned for ReceiptID {1}", activationKey, receiptID));
                                    activationKeys.Add(activationKey);
                                    continue;
                                }

                                LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE_EXT_REC, 1866, QlmEventType.Information, Lib.RECEIPT_EVENT_TYPE, string.Empty, string.Format("ActivationKey {0} returned for ReceiptID {1} excluded due to productID, majorVersion, minorVersion migration selection criteria", activationKey, receiptID));
                            }
                        }

                    }

                    else
                    {
                        LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE_EXT_REC, 2200, QlmEventType.Information, Lib.RECEIPT_EVENT_TYPE, string.Empty, string.Format("No activation keys were found for ReceiptID={0}", receiptID));
                    }
                }

                else
                {
                    LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE_EXT_REC, 2190, QlmEventType.Information, Lib.RECEIPT_EVENT_TYPE, string.Empty, "Parameter ReceiptID needed");
                }

            }
            catch (Exception ex)
            {
                // As in the order lookup, the exception is logged at Information level and the
                // keys gathered so far are returned.
                LogEvent(qlmContext, Lib.SERVER_SERVICE_SOURCE_EXT_REC, 1870, QlmEventType.Information, Lib.RECEIPT_EVENT_TYPE, string.Empty, Lib.GetExceptionString(ex));
            }
            return activationKeys;
        }

    }


}
