using System;
using System.Net;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security;
using System.Net.Cache;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Runtime.Loader;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public string Version
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.Version; }
            [System.Security.SecuritySafeCritical]
            set
            {
                // An unsupported version is never stored as given: it falls back to
                // QLM_ENGINE_VERSION, so the getter can return a different value than was set.
                if (IsSupportedVersion(value))
                {
                    engineVersion = value;
                }
                else
                {
                    engineVersion = QLM_ENGINE_VERSION;
                }

                // The engine always receives the resolved version, so the setter and the engine
                // stay in step even after a fallback.
                netLicenseMgr.Version = engineVersion;
            }
        }

        private bool IsSupportedVersion(string Ver)
        {
            // Null or empty counts as supported, so an empty version is stored and passed to the
            // engine as it is.
            if (String.IsNullOrEmpty(Ver))
                return true;

            // The Version constructor throws on text that is not two to four numeric parts, so a
            // malformed string raises here instead of falling back.
            Version thisVersion = new Version(Ver);

            // Comparison is by Version value, not by text, so "5.0" and "5.0.0" are not equal
            // because their Build parts differ (-1 against 0).
            foreach (string i in qlmVersions)
            {
                Version qlmVersion = new Version(i);
                if (thisVersion == qlmVersion)
                {
                    return true;
                }
            }
            return false;
        }

        public ELicenseType LicenseType
        {
            [System.Security.SecuritySafeCritical]
            get { return (ELicenseType)netLicenseMgr.LicenseType; }
        }

        public int NumberOfLicenses
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.NumberOfLicenses; }
        }

        public string ProxyUser
        {
            get { return wsUtils.ProxyUser; }
            set { wsUtils.ProxyUser = value; }
        }

        public string ProxyPassword
        {
            get { return wsUtils.ProxyPassword; }
            set { wsUtils.ProxyPassword = value; }
        }

        public string ProxyDomain
        {
            get { return wsUtils.ProxyDomain; }
            set { wsUtils.ProxyDomain = value; }
        }

        public string ProxyHost
        {
            get { return wsUtils.ProxyHost; }
            set { wsUtils.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return wsUtils.ProxyPort; }
            set { wsUtils.ProxyPort = value; }
        }

        public bool UseProxyServer
        {
            get { return wsUtils.UseProxy; }
            set { wsUtils.UseProxy = value; }
        }

        public bool UseProxyHost
        {
            get { return wsUtils.UseProxyHost; }
            set { wsUtils.UseProxyHost = value; }
        }

        public bool EnableRedirectUrl
        {
            get { return wsUtils.enableRedirectUrl; }
            set { wsUtils.enableRedirectUrl = value; }
        }

        public bool EnableDRSite
        {
            get { return wsUtils.EnableDRSite; }
            set { wsUtils.EnableDRSite = value; }
        }

        public string RedirectorUrl
        {
            get { return wsUtils.RedirectorUrl; }
            set { wsUtils.RedirectorUrl = value; }
        }

        public string CommunicationEncryptionKey
        {
            get { return wsUtils.CommunicationEncryptionKey; }
            set
            {
                // The admin key is seeded from the communication key only while it is empty; once
                // set, later changes to the communication key leave it alone.
                wsUtils.CommunicationEncryptionKey = value;
                // Setting AdminEncryptionKey before CommunicationEncryptionKey keeps the explicit
                // admin key; setting it afterwards overwrites the seeded copy.
                if (String.IsNullOrEmpty(wsUtils.AdminEncryptionKey))
                    wsUtils.AdminEncryptionKey = wsUtils.CommunicationEncryptionKey;
            }
        }

        public string AdminEncryptionKey
        {
            get { return wsUtils.AdminEncryptionKey; }
            set { wsUtils.AdminEncryptionKey = value; }
        }

        public string FloatingDbPassword
        {
            get { return wsUtils.FloatingDbPassword; }
            set { wsUtils.FloatingDbPassword = value; }
        }

        public string DefaultWebServiceUrl
        {
            get { return defaultWebServiceUrl; }
            set { defaultWebServiceUrl = value; }
        }

        /// <summary>
        /// Unique ID that identifies your product. This can be a Guid, Hash or any string that
        /// can be used to uniquely identify your product amongst other products. 
        /// </summary>
        public string GUID
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// Key used to encrypt/decrypt your product data. 
        /// </summary>
        public string EncryptionKey
        {
            get { return encryptionKey; }
            set { encryptionKey = value; }
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        public bool VerifyTrust
        {
            get { return false; }
            set { /* noop */ }
        }

        /// <summary>
        /// If true, limit the number of terminal sessions on a terminal server for machine bound licenses
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            get { return limitTerminalServerInstances; }
            set { limitTerminalServerInstances = value; }
        }

        /// <summary>
        /// If true, favor machine level license keys
        /// </summary>
        public bool FavorMachineLevelLicenseKey
        {
            get { return favorMachineLevelLicenseKey; }
            set { favorMachineLevelLicenseKey = value; }
        }

        /// <summary>
        /// If true, have the engine read keys from previous versions
        /// </summary>
        public bool ReadPreviousVersionKeys
        {
            get { return readPreviousVersionKeys; }
            set { readPreviousVersionKeys = value; }
        }


        /// <summary>
        /// If true instruct engine to not sandbox paths in isLicense.overrides registry
        /// </summary>
        public bool ReadIsLicensePathFromRegistry
        {
            get { return readIsLicensePathFromRegistry; }
            set { readIsLicensePathFromRegistry = value; }
        }

        public EStoreKeysTo StoreKeysLocation
        {
            get { return storeKeysTo; }
            set { storeKeysTo = value; }
        }

        public EStoreKeysOptions StoreKeysOptions
        {
            get { return storeKeysOption; }
            set { storeKeysOption = value; }
        }

        public bool DebugMode
        {
            get { return debugMode; }
            set { debugMode = value; }
        }

        internal QlmWebServiceUtils WebServiceUtils
        {
            get { return wsUtils; }
            set { wsUtils = value; }
        }

        public bool Write32bitRegistryEntries
        {
            get { return write32bitRegistryEntries; }
            set { write32bitRegistryEntries = value; }
        }


        public string PingDateFormat
        {
            get { return pingDateFormat; }
            set { pingDateFormat = value; }
        }

        public string OverrideKeyStoreRegistry
        {
            get { return overrideKeyStoreRegistry; }
            set { overrideKeyStoreRegistry = value; }
        }

        public QlmEncryptionAlgorigthm EncryptionAlgorithm
        {
            get { return encryptionAlgorithm; }
            set { encryptionAlgorithm = value; }
        }


        public int ExeWrapperShowWizardBeforeExpiry
        {
            get { return exeWrapperShowWizardBeforeExpiry; }
            set { exeWrapperShowWizardBeforeExpiry = value; }
        }

        public bool EnableSoapExtension
        {
            get { return enableSoapExtension; }
            set { enableSoapExtension = value; }
        }

        /// <summary>
        /// Property is Deprecated
        /// </summary>
        public bool LoadDllFromMemory
        {
            get { return false; }
            set { /* noop */ }
        }

        /// <summary>
        /// Property is Deprecated
        /// </summary>
        public bool RegistrationFreeAssembly
        {
            get { return false; }
            set { /* noop */ }
        }

        /// <summary>
        /// Property is Deprecated
        /// </summary>
        public bool FavorLoadDllFromMemory
        {
            get { return false; }  // do not consider loading from file anymore
            set { /* noop */ }
        }

        public bool EnableFastPing
        {
            get { return enableFastPing; }
            set { enableFastPing = value; }
        }

        public DateTime SimulatedDateTime
        {
            get { return netLicenseMgr.SimulatedDateTime; }
            set
            {
                // Clearing the simulated date with DateTime.MinValue skips the API check, so it
                // can always be reset; any other date first goes through CheckProfessionalApi.
                if (value != DateTime.MinValue)
                    CheckProfessionalApi(string.Empty);
                netLicenseMgr.SimulatedDateTime = value;
            }
        }

        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            DisplayNagDialog();
            // The Enterprise check runs here, and the Ex3 call below adds its own Professional
            // check, so both must pass.
            CheckEnterpriseApi(webServiceUrl);
            // One key with numSeats floating seats and no fixed seats; vendor and affiliate are
            // sent empty, and maintenance and generic licensing are off.
            CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            // The email is sent protected with the admin key, while trial key and feature calls
            // below use the communication key.
            var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
            if (UseNetCoreServer(webServiceUrl))
            {
                // The REST path resolves the URL before the call; the SOAP path passes the raw URL
                // to CreateService.
                response = this.CreateActivationKey(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion,	 features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
                return;
            }
            // Unlike the other creators, ProtectArgument and the REST call sit outside this try,
            // so a WebException from them reaches the caller.
            try
            {
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);
                // .Result blocks until the SOAP call ends, and any failure comes wrapped in an
                // AggregateException, which the WebException handler below does not catch.
                response = service.CreateActivationKeyAsync(QlmWebServiceUtils.soapExtension,	newEmail, this.ProductID, this.MajorVersion, this.MinorVersion,	 features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID).Result.response;

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }


        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            // Only WebException becomes an error response; other exceptions, including the
            // AggregateException raised by .Result, reach the caller.
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateActivationKeyWithExpiryDate(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey,
                        qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.CreateActivationKeyWithExpiryDateAsync(QlmWebServiceUtils.soapExtension, newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

        }


        /// <summary>
        /// Calls web service function CreateActivationKeyWithExpiryDateEx2 using an expiry date (alias)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numSeats">Number of seats to create</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateActivationKeyWithExpiryDateEx2(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey,
                        qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension, newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Calls web service function CreateActivationKeyWithExpiryDateEx3 using an expiry date (preferred)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="numFloatingSeats">Number of floating seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="maintenance">True or False</param>
        /// <param name="genericLicense">True or False </param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        bool maintenance,
        bool genericLicense, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateActivationKeyWithExpiryDateEx3(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                        qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension, newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense).Result.response;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        bool maintenance,
        bool genericLicense,
        ELicenseModel licenseModel, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateActivationKeyWithExpiryDateEx4(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                        qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension,	newEmail, this.ProductID, this.MajorVersion, this.MinorVersion,	 features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).Result.response;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Create an activation key
        ///  Calls web service function IssueActivationKeyEx3 using an expiry date (preferred)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="numFloatingSeats">Number of floating seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="maintenance">True or False</param>
        /// <param name="genericLicense">True or False </param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        bool maintenance,
        bool genericLicense,
        ELicenseModel licenseModel,
        string comment,
        out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Both the REST and the SOAP path send -1 as the order status.
                    response = this.IssueActivationKeyEx3(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats,
                        numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration,         
                        string.Empty, -1, comment, (int)licenseModel);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,	newEmail, this.ProductID, this.MajorVersion, this.MinorVersion,	 numKeysToCreate, numSeats,
                    numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                															  qlmVersion,	 features, userData1, affiliateID, expiryDate, expiryDuration,
                    string.Empty, -1,
                    comment, (int)licenseModel).Result.results;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        ///  Create an activation key
        ///  Calls web service function IssueActivationKeyEx3 using an expiry date (preferred)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="numFloatingSeats">Number of floating seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="maintenance">True or False</param>
        /// <param name="genericLicense">True or False </param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        bool maintenance,
        bool genericLicense,
        ELicenseModel licenseModel,
        string comment,
        EOrderStatus orderStatus,
        out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // REST receives the caller's order status, but the SOAP branch below still
                    // sends -1, so orderStatus only affects REST servers.
                    response = this.IssueActivationKeyEx3(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats,
                        numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration,
                        string.Empty, (int)orderStatus, comment, (int)licenseModel);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension, newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats,
                     numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                     qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration,
                     string.Empty, -1,
                     comment, (int)licenseModel).Result.results;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Create an activation key
        /// Calls web service function IssueActivationKeyEx4 using an expiry date (preferred)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="numFloatingSeats">Number of floating seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="maintenance">True or False</param>
        /// <param name="genericLicense">True or False </param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        bool maintenance,
        bool genericLicense,
        ELicenseModel licenseModel,
        string comment,
        EOrderStatus orderStatus,
        string productProperties, 
        out string response)
        {
            // Ex7 is Ex8 with an empty order ID; every check and network call happens in Ex8.
            CreateActivationKeyWithExpiryDateEx8(
           webServiceUrl,
           email,
           features,
           numKeysToCreate,
           numSeats,
           numFloatingSeats,
           useMultipleActivationsKey,
           qlmVersion,
           vendor,
           userData1,
           affiliateID,
           expiryDate,
           expiryDuration,
           maintenance,
           genericLicense,
           licenseModel,
           comment,
           orderStatus,
           productProperties, 
           string.Empty, out response);
        }

        /// <summary>
        /// Routing rule shared by every call: a resolved URL containing "/api" goes to the REST
        /// server, any other goes to the SOAP service. The match is case-sensitive and may appear
        /// anywhere in the URL.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            return GetWebServiceUrl(webServiceUrl).Contains("/api") ? true : false;
        }
        /// <summary>
        /// Create an activation key
        /// Calls web service function IssueActivationKeyEx4 using an expiry date (preferred)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="numFloatingSeats">Number of floating seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="maintenance">True or False</param>
        /// <param name="genericLicense">True or False </param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        bool maintenance,
        bool genericLicense,
        ELicenseModel licenseModel,
        string comment,
        EOrderStatus orderStatus,
        string productProperties, 
        string orderID, 
        out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Unlike Ex5 and Ex6, this forwards the caller's order ID and status to both
                    // REST and SOAP.
                    response = this.IssueActivationKeyEx4(
                        GetWebServiceUrl(webServiceUrl), 
                        newEmail, 
                        this.ProductID, 
                        this.MajorVersion, 
                        this.MinorVersion, 
                        numKeysToCreate, 
                        numSeats,
                        numFloatingSeats, 
                        maintenance, 
                        genericLicense, 
                        useMultipleActivationsKey, 
                        qlmVersion, 
                        features, 
                        userData1, 
                        affiliateID, 
                        expiryDate, 
                        expiryDuration,
                        orderID,
                        (int)orderStatus, 
                        comment, 
                        (int)licenseModel, 
                        productProperties);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.IssueActivationKeyEx4Async(
                    QlmWebServiceUtils.soapExtension, 
                    newEmail, 
                    this.ProductID, 
                    this.MajorVersion, 
                    this.MinorVersion, 
                    numKeysToCreate, 
                    numSeats,
                     numFloatingSeats, 
                     maintenance, 
                     genericLicense, 
                     useMultipleActivationsKey,
                     qlmVersion, 
                     features, 
                     userData1, 
                     affiliateID, 
                     expiryDate, 
                     expiryDuration,
                     orderID,
                     (int)orderStatus, // pass what is asked
                     comment, 
                     (int)licenseModel,
                     productProperties).Result.results;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Create an activation key
        /// Calls web service function IssueActivationKeyEx5 using an expiry date (preferred)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="numFloatingSeats">Number of floating seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="maintenancePlanExpiryDate">Maintenance plan expiry date</param>
        /// <param name="genericLicense">True or False </param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
        string qlmVersion,
        string vendor,
        string userData1,
        string affiliateID,
        DateTime expiryDate,
        int expiryDuration,
        DateTime maintenancePlanExpiryDate,
        bool genericLicense,
        ELicenseModel licenseModel,
        string comment,
        EOrderStatus orderStatus,
        string productProperties,
        string orderID,
        out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The maintenance plan expiry date replaces the maintenance flag from Ex8;
                    // everything else is forwarded unchanged.
                    response = this.IssueActivationKeyEx5(
                        GetWebServiceUrl(webServiceUrl),
                        newEmail,
                        this.ProductID,
                        this.MajorVersion,
                        this.MinorVersion,
                        numKeysToCreate,
                        numSeats,
                        numFloatingSeats,
                        maintenancePlanExpiryDate,
                        genericLicense,
                        useMultipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        (int)orderStatus,
                        comment,
                        (int)licenseModel,
                        productProperties);
                    return;
                }
                QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);

                response = service.IssueActivationKeyEx5Async(
                    QlmWebServiceUtils.soapExtension,
                    newEmail,
                    this.ProductID,
                    this.MajorVersion,
                    this.MinorVersion,
                    numKeysToCreate,
                    numSeats,
                     numFloatingSeats, 
                     maintenancePlanExpiryDate,
                     genericLicense,
                     useMultipleActivationsKey,
                     qlmVersion,
                     features,
                     userData1,
                     affiliateID,
                     expiryDate,
                     expiryDuration,
                     orderID,
                     (int)orderStatus,
                     comment,
                     (int)licenseModel,
                     productProperties).Result.results;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Unlike its sibling methods this branch does not return, and it relies on the
                    // else to skip the SOAP call.
                    response = this.CreateActivationKeyFromArgs(GetWebServiceUrl(webServiceUrl), newEmail, arguments);

                }
                else
                {
                    // The SOAP proxy needs its own QlmArguments type, so the arguments are
                    // converted first; REST takes the library's type directly.
                    QlmAspService.QlmArguments qArguments = ConvertQlmArguments(arguments);
                    QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension, newEmail, qArguments).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Calls web service function CreateOrder (dates supported)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numSeats">Number of seats to create</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="response">Server response</param>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                var newEmail = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Product ID and version always come from this instance, not from the caller.
                    response = this.CreateOrder(GetWebServiceUrl(webServiceUrl), newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey,
                        qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
                    return;
                }
                else
                {
                    QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateOrderAsync(QlmWebServiceUtils.soapExtension, newEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey,
                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).Result.response;
                }

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            string runtimeKey = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // The computer ID is protected with the communication key, not the admin key used
                // for creation requests; the email goes as plain text.
                var newID = wsUtils.ProtectArgument(computerID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateComputerBoundTrialKeyEx(GetWebServiceUrl(webServiceUrl), newID, computerName, this.ProductID, this.MajorVersion, this.MinorVersion,
                        email, features, affiliateID, userData1, this.Version);
                }
                else
                {
                    QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateComputerBoundTrialKeyExAsync(QlmWebServiceUtils.soapExtension, newID, computerName, this.ProductID, this.MajorVersion, this.MinorVersion,
                         email, features, affiliateID, userData1, this.Version).Result.response;
                }
               
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl); 
            }

            // Parse the results
            try
            {
                string errMessage = string.Empty;
                ILicenseInfo licenseInfo = new LicenseInfo();
                // ParseResults fills licenseInfo; the key is taken only on success, so failure
                // yields an empty string, with details left in response.
                if (ParseResults(response, ref licenseInfo, ref errMessage))
                {
                    runtimeKey = licenseInfo.ComputerKey;
                }
            }
            catch (WebException ex)
            {
               response =  ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex,  webServiceUrl);
            }

            // The runtime key is empty whenever the request or parsing failed; callers should
            // check it before use.
            return runtimeKey;
        }

        /// <summary>
        /// Queries the QLM webservice i.e. QlmLicense.dll for the list of features
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="productName">Product Name</param>
        /// <param name="productID">Product ID</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="errorMessage">User error message if return value is empty</param>
        /// </summary>
        /// <returns>List of available features in the product</returns>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string features = string.Empty;
            string response = string.Empty;
            errorMessage = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // The product name is protected with the communication key; product ID and
                // versions are the caller's, not this instance's.
                var newProductName = wsUtils.ProtectArgument(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetProductFeatures(GetWebServiceUrl(webServiceUrl), newProductName, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmService service = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.GetProductFeaturesAsync(QlmWebServiceUtils.soapExtension, newProductName, productID, majorVersion, minorVersion).Result.result;
                }
                
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // Parse the results
            try
            {
                ILicenseInfo licenseInfo = new LicenseInfo();
                // errorMessage is passed by ref so a parse failure leaves the server's reason in
                // the out parameter.
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    features = licenseInfo.Features;
                }
            }
            catch (WebException ex)
            {
                errorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // An empty result means failure or no features; errorMessage tells the two apart.
            return features;
        }


        /// <summary>
        /// Deprecated - use CreateActivationKeyEx
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="email"></param>
        /// <param name="features"></param>
        /// <param name="numSeats"></param>
        /// <param name="useMultipleActivationsKey"></param>
        /// <param name="qlmVersion"></param>
        /// <param name="vendor"></param>
        /// <param name="userData1"></param>
        /// <param name="affiliateID"></param>
        /// <param name="response"></param>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;

            // The single feature value goes in the first of four feature sets; the other three are
            // zero.
            int[] nfeatures = new int[4];
            nfeatures[0] = features;
            nfeatures[1] = 0;
            nfeatures[2] = 0;
            nfeatures[3] = 0;
            CreateActivationKeyEx(webServiceUrl, email, nfeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Calls web service function CreateActivationKeyWithExpiryDate using an expiry date
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numSeats">Number of seats to assign</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="response">Server response</param>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            // Same widening as CreateActivationKey: the given features fill set one and sets two
            // to four stay zero.
            int[] nfeatures = new int[4];
            nfeatures[0] = features;
            nfeatures[1] = 0;
            nfeatures[2] = 0;
            nfeatures[3] = 0;

            CreateActivationKeyWithExpiryDateEx(webServiceUrl, email, nfeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Calls web service function CreateOrder (dates supported)
        /// </summary>
        /// <param name="webServiceUrl">Web service end point</param>
        /// <param name="email">Customer e-mail</param>
        /// <param name="features">Product features i.e. 111-222-333</param>
        /// <param name="numSeats">Number of seats to create</param>
        /// <param name="useMultipleActivationsKey">True or False</param>
        /// <param name="qlmVersion">QLM License Manager Server Version</param>
        /// <param name="vendor">Vendor Name</param>
        /// <param name="userData1">User defined data (custom)A</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry data if expiryDuration = 0. Use DateTime.MinValue if not used.</param>
        /// <param name="expiryDuration">Expiry data in days. Use 0 is not used.</param>
        /// <param name="response">Server response</param>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            // The order is created with features only in the first set; the remaining three are
            // zero.
            int[] nfeatures = new int[4];
            nfeatures[0] = features;
            nfeatures[1] = 0;
            nfeatures[2] = 0;
            nfeatures[3] = 0;

            CreateOrderEx(webServiceUrl, email, nfeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool returnValue = false;
            errorMessage = string.Empty;

            try
            {
                string propertiesLine = string.Empty;
                // An empty web service URL is passed, so the properties come from whatever default
                // endpoint GetProductProperties uses.
                string ret = GetProductProperties(string.Empty, activationKey, out propertiesLine);

                // Null or empty properties are reported as an error and no file is written.
                if (string.IsNullOrEmpty(ret))
                {
                    errorMessage = Resources.ResNoProductProperties;
                    return false;
                }

                QlmProductProperties qlmProductProperties = new QlmProductProperties();

                // The file is written before the signature is checked, so an invalid signature
                // still leaves the file on disk while the method returns false.
                File.WriteAllText(licenseFile, ret, new UTF8Encoding(false));  // Write in UTF8 no BOM for signing

                // Verify digital signature
                if (qlmProductProperties.ValidateSignature(ret, RsaPublicKey, out errorMessage))
                {
                    returnValue = true;
                }
                else
                {
                    // On failure the public key, the full properties text and the validator's
                    // message are logged; the caller then gets only the generic invalid-signature
                    // text.
                    LogEvent(EventLogEntryType.Information, 255, THIS_MODULE, string.Format("PublicKey: {0}", RsaPublicKey));
                    LogEvent(EventLogEntryType.Information, 260, THIS_MODULE, string.Format("Properties: {0}", ret));
                    LogEvent(EventLogEntryType.Error, 265, THIS_MODULE, string.Format("Error: {0}", errorMessage));
                    errorMessage = Resources.ResInvalidSignature;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including file write errors, is turned into a false return with
                // the exception message.
                errorMessage = ex.Message;
            }

            return returnValue;
        }
    }
}
