/*
 * Handles license operations for server extensions and for the portal: counting portal
 * client-access licenses (CALs), activating and validating extension licenses, and activating a
 * portal license key. The three public entry points follow the same order of steps. Each opens a
 * root element in a Brilanor.IsResult and checks a server property switch. It then decrypts the
 * caller's request with ValidateRequest and does its work, and in a finally block it closes the
 * element and serializes it into the out string. Each builds a LicenseCheck with proxy settings
 * from application settings and asks for the server computer ID. ProcessPortalCalLicenses writes
 * into an IsResult the caller supplies and never opens or closes elements itself.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Security.Cryptography;

using CalneLio;
using QlmServerUtils;
using IsUtils;
using Brilanor;
using QlmRestService;
using QlmLicenseLib;
using QLM.Internal;
using QlmServerHelper;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Totals portal CALs into numberOfPortalCALs. The direct portal license adds one when it
        /// validates, possibly after activation, then CAL keys from the PortalLicenseKeys column
        /// are added. For example, a valid direct license, 2 CALs from ValidatePortalCALs and 1
        /// from ProcessPortalCALs give 4. The counter is reset only after GetDbInfo returns, so if
        /// GetDbInfo throws, the caller's value is left unchanged.
        /// </summary>
        internal static void ProcessPortalCalLicenses(QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult aOutputResult, ref int numberOfPortalCALs)
        {
            CalneLio.DbInfoDs.DbInfoRow dbInfoRow = null;
            QLM.Internal.LicenseCheck licenseCheck = null;
            // The same proxy construction appears in each method, so a change to proxy handling
            // has to be made in every place.
            QlmProxyData qlmProxyData = new QlmProxyData(
                        QlmWebService.Properties.Settings.Default.useProxy,
                        QlmWebService.Properties.Settings.Default.proxyUser,
                        QlmWebService.Properties.Settings.Default.proxyDomain,
                        QlmWebService.Properties.Settings.Default.proxyPwd,
                        QlmWebService.Properties.Settings.Default.useProxyHost,
                        QlmWebService.Properties.Settings.Default.proxyHost,
                        QlmWebService.Properties.Settings.Default.proxyPort);
            bool isRemoteCheckOk = false;

            string portalKeyString = string.Empty;
            string portalName = string.Empty;
            string portalID = string.Empty;

            bool validatesOk = false;
            string result = string.Empty;

            try
            {
                dbInfoRow = QlmRestService.QlmLicenseServiceRest.GetDbInfo(qlmContext);

                licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);
                licenseCheck.ProxyData = qlmProxyData;

                isRemoteCheckOk = false;
                numberOfPortalCALs = 0;

                // The typed row's value is read only after its null check; when the column is
                // null, portalKeyString stays empty and GetPortalKeys receives an empty string.
                if (!dbInfoRow.IsPortalLicenseKeyNull())
                {
                    portalKeyString = dbInfoRow.PortalLicenseKey;
                }

                // The machine ID is passed to both the direct-license and the CAL validation, so
                // both are checked against this server.
                string machineId = QlmRestService.QlmLicenseServiceRest.GetServerComputerID(QlmContext.GetCurrentContext(qlmContext), licenseCheck);
                // The stored key string is split into the name and ID that ValidatePortalLicense
                // expects.
                QlmServerUtils.QlmPortalUtils.GetPortalKeys(portalKeyString, out portalName, out portalID);
                validatesOk = licenseCheck.ValidatePortalLicense(portalName, portalID, machineId, QlmWebService.Properties.Settings.Default.affiliatesPortalCompatibility, out isRemoteCheckOk, out result);

                // Activation is tried only when validation failed but isRemoteCheckOk came back
                // true and a portal name exists, so a failed remote check or an empty key never
                // triggers activation.
                if (!validatesOk && isRemoteCheckOk && !string.IsNullOrEmpty(portalName))
                {
                    validatesOk = ActivatePortalLicense(qlmContext, portalKeyString, aOutputResult);
                }

                // A valid direct license adds exactly one to the total, whether it validated at
                // once or after activation.
                if (validatesOk)
                {
                    numberOfPortalCALs++;
                    LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 2270, QlmEventType.Information, QlmStatisticType.LicenseValidationPerformed, string.Empty, string.Format("The Direct Portal License {0} validated successfuly", portalKeyString));
                }

                // Failures in the CAL stage are only logged here; no error is written to
                // aOutputResult, and the count already gathered for the direct license is kept.
                try
                {
                    string cals = string.Empty;
                    if (!dbInfoRow.IsPortalLicenseKeysNull())
                    {
                        cals = dbInfoRow.PortalLicenseKeys;
                    }

                    if (!string.IsNullOrEmpty(cals))
                    {
                        int numberOfCALs = 0;
                        string nonDirectPortalCals;
                        char[] separators = new char[] { ',', ';' };
                        // Both ',' and ';' are accepted as separators in the stored value, and ';'
                        // is passed as the separator for the rebuilt string, so duplicate keys are
                        // removed before conversion.
                        cals = IsUtils.IsMiscPT.RemoveDuplicatesFromCsv(cals, separators, ';');
                        List<QlmLicenseLib.ILicenseInfo> userLicenses = QLM.Internal.LicenseCheck.ConvertPortalUserLicensesFromCsvToList(cals);
                        // numberOfCALs is added even when validatesOk is false, so partly valid
                        // CAL sets still count; nonDirectPortalCals carries the keys handed to the
                        // second pass.
                        validatesOk = licenseCheck.ValidatePortalCALs(userLicenses, machineId, out numberOfCALs, out isRemoteCheckOk, out nonDirectPortalCals, out result);
                        if (numberOfCALs > 0)
                        {
                            numberOfPortalCALs += numberOfCALs;
                        }

                        // The second pass runs only when the first failed and the remote check
                        // succeeded, mirroring the direct-license condition above.
                        if (!validatesOk && isRemoteCheckOk)
                        {
                            // numberOfCALs is reused as the out value here, so only this pass's
                            // count is added; the first pass's count was already added.
                            validatesOk = ProcessPortalCALs(qlmContext, nonDirectPortalCals, aOutputResult, out numberOfCALs);
                            if (numberOfCALs > 0)
                            {
                                numberOfPortalCALs += numberOfCALs;
                            }
                        }

                        if (validatesOk)
                        {
                            // The default message uses the running total, which includes the
                            // direct license and both CAL passes.
                            if (string.IsNullOrEmpty(result))
                            {
                                result = string.Format("Portal validates OK. The server has {0} active Portal CALs", numberOfPortalCALs);
                            }
                            aOutputResult.WriteResult(result);
                            // The logged number is numberOfCALs, the count from the most recent
                            // validation call, not the running total.
                            LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 2280, QlmEventType.Information, QlmStatisticType.LicenseValidationPerformed, string.Empty, string.Format("The following Portal CALs: {0} validated successfuly. Result: {1}", cals, numberOfCALs));
                        }
                        else
                        {
                            aOutputResult.WriteError(result, 200);
                            LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 2285, QlmEventType.Error, QlmStatisticType.LicenseValidationPerformed, string.Empty, result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only logged; the outer result keeps whatever the direct-license step wrote.
                    LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 2430, QlmEventType.Error, QlmStatisticType.LicenseValidationPerformed, string.Empty, ex.ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions from GetDbInfo, machine ID lookup or direct validation are both
                // logged and written as an error into the caller's result.
                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 1590, QlmEventType.Error, QlmStatisticType.LicenseValidationPerformed, string.Empty, ex.ToString());
                aOutputResult.WriteError(ex.ToString(), 3000);
            }
        }

        /// <summary>
        /// Activates an extension license on this server and stores the keys on the commerce
        /// provider row named by extensionName. The feature switch
        /// ExtensionLicenseValidationEnabled defaults to the enableRegisterLicense setting, and the
        /// request is decrypted with the admin key. After activating, it validates the new keys
        /// only to report an expiry date, and result receives the serialized XML in every case.
        /// </summary>
        public static void ActivateExtensionLicense(QlmServerHelper.QlmContext qlmContext, string eLicenseKey, string extensionName, Int32 productID, Int32 majorVersion, Int32 minorVersion, string publicKey, out string result)
        {
            Brilanor.IsResult aOutputResult = new Brilanor.IsResult();
            result = string.Empty;
            try
            {
                aOutputResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // Returns inside try still run the finally block, so the root element is closed
                // and result is set even on early exit.
                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "ExtensionLicenseValidationEnabled", QlmWebService.Properties.Settings.Default.enableRegisterLicense))
                {
                    aOutputResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("rstDisabledFeature"), 7);
                    return;
                }

                string requestIdentifier = string.Empty;
                string decryptedKey = string.Empty;
                EServerErrorCode errorCode;

                // On success, requestIdentifier holds the decrypted activation key; on failure,
                // the code writes decryptedKey as the error text together with the returned error
                // code.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "ActivateExtensionLicense", ref requestIdentifier, ref decryptedKey, out errorCode))
                {
                    aOutputResult.WriteError(decryptedKey, (Int32)errorCode);
                    return;
                }

                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);

                QlmProxyData qlmProxyData = new QlmProxyData(
                            QlmWebService.Properties.Settings.Default.useProxy,
                            QlmWebService.Properties.Settings.Default.proxyUser,
                            QlmWebService.Properties.Settings.Default.proxyDomain,
                            QlmWebService.Properties.Settings.Default.proxyPwd,
                            QlmWebService.Properties.Settings.Default.useProxyHost,
                            QlmWebService.Properties.Settings.Default.proxyHost,
                            QlmWebService.Properties.Settings.Default.proxyPort);
                licenseCheck.ProxyData = qlmProxyData;

                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 5850, QlmEventType.Information, "ActivateExtensionLicense", string.Empty, string.Format("Extension: {0} ProductID: {1} Version: {2}.{3}", extensionName, productID, majorVersion, minorVersion));

                // The server computer ID binds the activation to this machine and is passed again
                // to the follow-up validation.
                string serverComputerID = QlmRestService.QlmLicenseServiceRest.GetServerComputerID(QlmContext.GetCurrentContext(qlmContext), licenseCheck);

                // Every occurrence of this substring is removed; the stripped value is what gets
                // activated, returned and stored, and ValidateExtensionLicense strips it the same
                // way before comparing.
                requestIdentifier = requestIdentifier.Replace("000-000-000-000", string.Empty);

                string computerKey;
                // A failed activation returns before anything is stored, so the provider row keeps
                // its previous keys.
                bool newLicenseActivation = licenseCheck.ActivateExtensionLicense(requestIdentifier, productID, majorVersion, minorVersion, publicKey, serverComputerID, null, out computerKey, out result);
                if (!newLicenseActivation)
                {
                    aOutputResult.WriteError(result, 200);
                    LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 5855, QlmEventType.Error, "ActivateExtensionLicense", string.Empty, result);
                    return;
                }

                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 5851, QlmEventType.Information, "ActivateExtensionLicense", string.Empty, string.Format("{0}Request={1} Result={2}",
                    extensionName,
                    requestIdentifier,
                    computerKey));

                // Both keys are written to the result before the database update; if the update
                // throws, the catch appends an error after them.
                aOutputResult.WriteResultEx("extensionLicenseRequest", requestIdentifier);
                aOutputResult.WriteResultEx("extensionComputerKey", computerKey);

                CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter commerceProvidersTableAdapter = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                commerceProvidersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // Keys are stored under extensionName; ValidateExtensionLicense later reads them
                // back with GetProvider using the same name, so the two must match.
                commerceProvidersTableAdapter.UpdateQlmLicenseKeys(requestIdentifier, computerKey, extensionName);

                QlmLicenseLib.ILicenseInfo extensionLicense;
                QlmLicense qlmLicense;
                // The boolean return is ignored; the call is used only to fill extensionLicense
                // for its expiry date.
                licenseCheck.ValidateExtensionLicense(requestIdentifier, computerKey, serverComputerID, productID, majorVersion, minorVersion, publicKey, out extensionLicense, out qlmLicense);

                // DateTime.MinValue is treated as no expiry, and the date is written in an
                // invariant, culture-independent format.
                if (extensionLicense.ExpiryDate != DateTime.MinValue)
                {
                    aOutputResult.WriteResultEx("extensionLicenseExpiryDate", extensionLicense.ExpiryDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                }

                // result still holds the activation message returned at step 174; the finally
                // block then replaces it with the serialized XML.
                aOutputResult.WriteResult(result);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 5860, QlmEventType.Error, "ActivateExtensionLicense", string.Empty, ex.ToString());
                aOutputResult.WriteError(ex.ToString(), 3000);
            }
            finally
            {
                aOutputResult.WriteFullEndElement();
                result = aOutputResult.ToString();
            }
        }

        /// <summary>
        /// Validates an extension license against the keys stored for extensionName. The request is
        /// decrypted with the communication key rather than the admin key. The request is rejected
        /// when the provider is unknown or when the decrypted activation key differs from the
        /// stored one. If validation returns a different computer key, the row is updated so later
        /// calls use the new key.
        /// </summary>
        public static void ValidateExtensionLicense(QlmServerHelper.QlmContext qlmContext, string eLicenseKey, string extensionName, Int32 productID, Int32 majorVersion, Int32 minorVersion, string publicKey, out string result)
        {
            QlmProxyData qlmProxyData = new QlmProxyData(
                        QlmWebService.Properties.Settings.Default.useProxy,
                        QlmWebService.Properties.Settings.Default.proxyUser,
                        QlmWebService.Properties.Settings.Default.proxyDomain,
                        QlmWebService.Properties.Settings.Default.proxyPwd,
                        QlmWebService.Properties.Settings.Default.useProxyHost,
                        QlmWebService.Properties.Settings.Default.proxyHost,
                        QlmWebService.Properties.Settings.Default.proxyPort);

            CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter commerceProvidersTableAdapter = null;
            CommerceProvidersDs.CommerceProvidersDataTable commerceProviderDataTable = null;
            CommerceProvidersDs.CommerceProvidersRow commerceProviderDataRow = null;

            Brilanor.IsResult aOutputResult = new Brilanor.IsResult();
            result = string.Empty;
            try
            {
                aOutputResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "ExtensionLicenseValidationEnabled", QlmWebService.Properties.Settings.Default.enableRegisterLicense))
                {
                    aOutputResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("rstDisabledFeature"), 7);
                    return;
                }

                string requestIdentifier = string.Empty;
                string decryptedKey = string.Empty;
                EServerErrorCode errorCode;

                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eLicenseKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "ValidateExtensionLicense", ref requestIdentifier, ref decryptedKey, out errorCode))
                {
                    aOutputResult.WriteError(decryptedKey, (Int32)errorCode);
                    return;
                }

                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);
                
                licenseCheck.ProxyData = qlmProxyData;

                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 6130, QlmEventType.Information, "ValidateExtensionLicense", string.Empty, string.Format("Extension: {0} ProductID: {1} Version: {2}.{3}", extensionName, productID, majorVersion, minorVersion));

                string serverComputerID = QlmRestService.QlmLicenseServiceRest.GetServerComputerID(QlmContext.GetCurrentContext(qlmContext), licenseCheck);

                // This must strip the identifier the same way ActivateExtensionLicense does, or
                // the stored activation key would never match the comparison below.
                requestIdentifier = requestIdentifier.Replace("000-000-000-000", string.Empty);

                commerceProvidersTableAdapter = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                commerceProvidersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Only the first matching row is used when the lookup returns several.
                commerceProviderDataTable = commerceProvidersTableAdapter.GetProvider(extensionName);
                
                string computerKey = string.Empty;

                if (commerceProviderDataTable.Count > 0)
                {
                    commerceProviderDataRow = (CommerceProvidersDs.CommerceProvidersRow)commerceProviderDataTable.Rows[0];
                    // A null stored computer key leaves computerKey empty, and validation then
                    // runs with an empty key.
                    if (!commerceProviderDataRow.IsQlmComputerKeyNull())
                    {
                        computerKey = commerceProviderDataRow.QlmComputerKey;
                    }

                }
                else
                {
                    // An unregistered extension is reported with code 205, and no validation is
                    // attempted.
                    aOutputResult.WriteError(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("rstCommerceProviderNotRegistered2"), extensionName), 205);
                    return;
                }
                

                // string.Equals here is an exact, case-sensitive ordinal comparison against the
                // stored activation key.
                if (!string.Equals(requestIdentifier, commerceProviderDataRow.QlmActivationKey))
                {
                    aOutputResult.WriteError(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("rstCommerceProviderActivationKeyHasChanged"), requestIdentifier, commerceProviderDataRow.QlmActivationKey), 205);
                    return;
                }

                QlmLicenseLib.ILicenseInfo returnedLicenseInfo;
                QlmLicense qlmLicense;

                // Null is passed for the computer ID, unlike activation, which passes
                // serverComputerID.
                bool isOk = licenseCheck.ValidateExtensionLicense(requestIdentifier, computerKey, null, productID, majorVersion, minorVersion, publicKey, out returnedLicenseInfo, out qlmLicense);
                if (isOk)
                {
                    // The row is rewritten only when the returned computer key differs by
                    // AreLicenseKeysEqual, so matching keys cause no database write.
                    if (!QlmLicenseLib.QlmLicense.AreLicenseKeysEqual(computerKey, returnedLicenseInfo.ComputerKey))
                    {
                        commerceProvidersTableAdapter.UpdateQlmLicenseKeys(returnedLicenseInfo.ActivationKey, returnedLicenseInfo.ComputerKey, extensionName);
                    }
                    
                    aOutputResult.WriteResult(returnedLicenseInfo.InfoMessage);
                }
                else
                {
                    // The error is written from returnedLicenseInfo.ErrorMessage without an
                    // explicit code.
                    aOutputResult.WriteError(returnedLicenseInfo.ErrorMessage);
                }

                // The expiry is reported whether validation succeeded or failed.
                if (returnedLicenseInfo.ExpiryDate != DateTime.MinValue)
                {
                    aOutputResult.WriteResultEx("extensionLicenseExpiryDate", returnedLicenseInfo.ExpiryDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 6135, QlmEventType.Error, "ValidateExtensionLicense", string.Empty, ex.ToString());
                aOutputResult.WriteError(ex.ToString(), 3000);
            }
            finally
            {
                aOutputResult.WriteFullEndElement();
                result = aOutputResult.ToString();
            }
        }
        
        /// <summary>
        /// Activates a portal license key sent by an administrator. It is gated by the
        /// portalEnabled property, which defaults to enableRegisterLicense, and decrypted with the
        /// admin key. ActivatePortalLicense writes its outcome into the same aOutputResult, and its
        /// boolean return is not used here. result is assigned only in the finally block, which
        /// runs on every path.
        /// </summary>
        public static void ActivatePortalLicenseKey(QlmServerHelper.QlmContext qlmContext, string ePortalLicenseKey, out string result)
        {
            Brilanor.IsResult aOutputResult = new Brilanor.IsResult();
            try
            {
                aOutputResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "portalEnabled", QlmWebService.Properties.Settings.Default.enableRegisterLicense))
                {
                    aOutputResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("rstPortalFeatureDisabled"), 7);
                    return;
                }

                string decryptedKey = string.Empty;
                string requestIdentifier = string.Empty;
                EServerErrorCode errorCode;

                // The decrypted requestIdentifier is the portal key string passed on for
                // activation.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePortalLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "AdminActivatePortalLicenseKey", ref requestIdentifier, ref decryptedKey, out errorCode))
                {
                    aOutputResult.WriteError(decryptedKey, (Int32)errorCode);
                    return;
                }

                ActivatePortalLicense(qlmContext, requestIdentifier, aOutputResult);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmEventSource.QlmLicenseServer, 1590, QlmEventType.Error, "AdminActivatePortalLicenseKey", string.Empty, ex.ToString());
                aOutputResult.WriteError(ex.ToString(), 3000);
            }
            finally
            {
                aOutputResult.WriteFullEndElement();
                result = aOutputResult.ToString();
            }
        }
    }
}
