/*
 * Server-side helpers for the REST licensing service: updating an activation log row, building and
 * refreshing process-wide caches of server properties and products held in Global, reading typed
 * server properties through that cache, setting a license key's maintenance renewal date,
 * authenticating an e-commerce provider, extracting stored server and portal license keys, and
 * assembling a key manager with a product's decrypted keys. Database work goes through typed table
 * adapters whose connection string comes from the QlmContext. GetServerPropertyMgr and
 * GetProductMgr keep their managers in Global and reload them when a Global refresh flag is set.
 * Every GetServerProperty overload reaches GetServerPropertyMgr, so the first property read builds
 * that manager. Failures are logged through LogEvent and, in several methods, thrown again to the
 * caller.
 */
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using QlmWebService;
using QlmWebService.Model;
using System;
using System.Data.OleDb;
using System.Data.SqlClient;


namespace QlmRestService
{    
    public partial class QlmLicenseServiceRest
    {

        #region Private methods

        /// <summary>
        /// Update info in the activation log concerning the activationKey member. This version increments the number of activations with activationIncrement.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <param name="computerKey"></param>
        /// <param name="userData"></param>
        /// <param name="activationIncrement"></param>
        /// <param name="ipAddress"></param>
        /// <param name="computerType"></param>
        /// <param name="privateMode"></param>
        /// <param name="clientVersion"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        private static bool UpdateMultipleActivationsKeyLicenseInfo(QlmContext qlmContext,
                                                                    string activationKey,
                                                                    string computerID,
                                                                    string computerKey,
                                                                    string userData,
                                                                    int activationIncrement,
                                                                    string ipAddress,
                                                                    int computerType,
                                                                    IsBool privateMode,
                                                                    string clientVersion,
                                                                    int userID)
        {
            // Stays false when no log row matches the key and computer pair, so a caller can tell
            // "nothing to update" apart from an update; errors never return false here but throw.
            bool ret = false;
            try
            {
                ActivationLogDsTableAdapters.ActivationLogTableAdapter ada = new ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                ada.Connection.ConnectionString = qlmContext.ConnectionString;
                // Reads the existing log row for this key on this computer; the increment is
                // applied to its stored count, and no row is created when none matches.
                var dt = ada.GetActivationLogInfo(activationKey, computerID);
                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row is read; its count is the base for the new
                    // value, and the update calls below are given the same key and computer pair.
                    ActivationLogDs.ActivationLogRow dr = (ActivationLogDs.ActivationLogRow)dt.Rows[0];
                    // Example: a stored count of 2 with activationIncrement 1 writes 3; with an
                    // increment of -1 it writes 1.
                    int newActivationCount = dr.ActivationCount + activationIncrement;

                    // Taken once so that every date argument of the update call gets the same
                    // instant.
                    var utcNow = DateTime.UtcNow;
                    // IsNotSet selects the update that takes no privacy argument; IsTrue or
                    // IsFalse selects the privacy variant, which receives true only for IsTrue.
                    if (privateMode == IsBool.IsNotSet)
                        ada.UpdateActivationLogInfo(utcNow, newActivationCount, computerKey, userData, ipAddress, computerType, clientVersion, userID,
                                                    activationKey, computerID);
                    else
                        ada.UpdateActivationLogInfoWithPrivacy(utcNow, newActivationCount, computerKey, userData, ipAddress, computerType,
                                                               privateMode == IsBool.IsTrue,
                                                               utcNow, clientVersion, userID,
                                                               activationKey, computerID);

                    // Set after the update call returns without throwing; the number of rows it
                    // changed is not checked.
                    ret = true;
                }
            }
            catch (Exception x)
            {
                // The message carries the key, computer ID and the caught exception's text; it is
                // logged and then thrown as a new plain Exception, so callers get this text rather
                // than the original exception type.
                string msg = string.Format("Error in UpdateMultipleActivationsKeyLicenseInfo. ActivationKey={0}, computerID={1}. {2}",
                                                                                                    activationKey, computerID, x.Message);
                QlmLicenseServiceRest.LogEvent(qlmContext, "QlmRestApi", 290,
                                                        QlmEventType.Error, "UpdateMultipleActivationsKeyLicenseInfo",
                                                        string.Empty, msg);
                throw new Exception(msg);
            }

            return ret;
        }
        /// <summary>
        /// Returns the manager held in Global, creating it on first use. A null context is only
        /// replaced, by one built from GetConnectionString, when the manager has to be created.
        /// </summary>
        public static QlmServerPropertyMgr GetServerPropertyMgr(QlmContext qlmContext)
        {
            if (Global.serverPropertyMgr == null)
            {
                if (qlmContext == null)
                {
                    qlmContext = new QlmContext(GetConnectionString());
                }
                // The manager is built with the context, the configured communication encryption
                // key and the calling user from GetCallingUser, all fixed at creation for the life
                // of the cached instance.
                Global.serverPropertyMgr = new QlmServerUtils.QlmServerPropertyMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, GetCallingUser(qlmContext));
                // Forces the load below on this same call, so a new manager is loaded before it is
                // first returned.
                Global.RefreshServerProperties = true;
            }
            // The load also runs when the cached table is missing or empty, even with the flag
            // clear, so an empty table is reloaded on every call.
            if (Global.RefreshServerProperties || Global.serverPropertyMgr.serverPropertiesDataTable == null || Global.serverPropertyMgr.serverPropertiesDataTable.Count == 0)
            {
                string msg;
                // Both loads report through msg, but the value is discarded; the refresh flag is
                // cleared only when the table was read (a failed read kept the old properties after
                // the database was back).
                bool loaded = Global.serverPropertyMgr.InitServerProperties(Global.RefreshServerProperties, out msg);
                // Runs whether or not InitServerProperties succeeded; its own outcome has no
                // effect on the refresh flag.
                Global.serverPropertyMgr.LoadFromDb(out msg);
                Global.RefreshServerProperties = !loaded;
            }
            return Global.serverPropertyMgr;
        }

        /// <summary>
        /// Follows the same pattern as GetServerPropertyMgr for products: the manager is created
        /// once, then loaded from the database through the given context whenever the refresh flag
        /// is set or its product list is empty.
        /// </summary>
        public static QlmServerUtils.QlmProductMgr GetProductMgr(QlmContext qlmContext)
        {
            if (Global.productMgr == null)
            {
                Global.productMgr = new QlmProductMgr();
                // Makes the creating call load the products at once.
                Global.RefreshProducts = true;
            }
            if (Global.RefreshProducts || Global.productMgr == null || Global.productMgr.Products.Count == 0)
            {
                string msg;
                // The refresh flag is cleared only when the products were read (a failed read kept
                // the old products after the database was back).
                bool loaded = QlmDbUtils.LoadProductsFromDB(qlmContext, Global.productMgr, out msg);
                // A failed load leaves the flag set, so the next call tries again.
                Global.RefreshProducts = !loaded;
                // Logged after every load attempt, whether or not it succeeded; the outcome is not
                // part of the message.
                LogEvent(qlmContext, ServerLogNames.productManager_loaded_usingConfigs,
                                                  11120,
                                                  QlmEventType.Information, Resources.INITIALIZE,
                                                  string.Empty, ServerLogNames.productManager_loaded_usingConfigs);
            }
            return Global.productMgr;
        }

        #endregion

        #region Server property

        /// <summary>
        /// Get a server property
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public static string GetServerProperty(QlmContext qlmContext, string property, string configValue)
        {
            // Forwards with an empty category; configValue is passed through unchanged to the
            // four-argument overload.
            return GetServerProperty(qlmContext, string.Empty, property, configValue);
        }

        /// <summary>
        /// Get a server property
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public static bool GetServerProperty(QlmContext qlmContext, string property, bool configValue)
        {            
            // Boolean form of the empty-category lookup, forwarded unchanged.
            return GetServerProperty(qlmContext, string.Empty, property, configValue);
        }

        /// <summary>
        /// Get a server property
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public static int GetServerProperty(QlmContext qlmContext, string property, int configValue)
        {
            // Integer form of the empty-category lookup, forwarded unchanged.
            return GetServerProperty(qlmContext, string.Empty, property, configValue);
        }

        /// <summary>
        /// Get a server property
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public static string GetServerProperty(QlmContext qlmContext, string category, string property, string configValue)
        {
            // Fetching the manager may first reload the cache if a refresh is pending; the manager
            // is fetched with the raw context, while the lookup itself is given
            // QlmContext.GetCurrentContext(qlmContext).
            string value = QlmLicenseServiceRest.GetServerPropertyMgr(qlmContext).GetServerPropertyNow(QlmContext.GetCurrentContext(qlmContext), category, property, configValue);
            return value;

        }

        /// <summary>
        /// Get a server property
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public static bool GetServerProperty(QlmContext qlmContext, string category, string property, bool configValue)
        {
            // Same path as the string overload, using the manager's boolean lookup.
            bool value = QlmLicenseServiceRest.GetServerPropertyMgr(qlmContext).GetServerPropertyNow(QlmContext.GetCurrentContext(qlmContext), category, property, configValue);
            return value;
        }

        /// <summary>
        /// Get a server property
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="configValue"></param>
        /// <returns></returns>
        public static int GetServerProperty(QlmContext qlmContext, string category, string property, int configValue)
        {
            // Same path as the string overload, using the manager's integer lookup.
            int value = QlmLicenseServiceRest.GetServerPropertyMgr(qlmContext).GetServerPropertyNow(QlmContext.GetCurrentContext(qlmContext), category, property, configValue);
            return value;
        }
        #endregion

        #region Maintenance        

        /// <summary>
        /// Set the next maintenance plan date.<br>
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="activationKey"></param>
        /// <param name="maintenancePlanDate"></param>
        /// <param name="msg"></param>        
        public static bool SetMaintenancePlan(QlmContext qlmContext,
                                         string activationKey,
                                         DateTime maintenancePlanDate,
                                         out string msg)
        {
            // ret becomes true only when the adapter reports at least one changed row.
            bool ret=false;
            LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ada = null;
            int count = 0;
            // A null or empty key logs an error and returns false with msg set, without opening
            // the database.
            if (string.IsNullOrEmpty(activationKey))
            {                
                msg = string.Format(GetResource(Brilanor.Resources.ARG_NOT_SET), Brilanor.Resources.SETMAINTENANCEPLAN_ACTKEY);
                LogEvent(qlmContext, Brilanor.Resources.SETMAINTENANCEPLAN,
                        535,
                        QlmLicenseLib.QlmEventType.Error, Brilanor.Resources.SOURCE,
                        string.Empty, msg);
            }
            else
            {
                // The key is passed through ResolveConfigValue first, so the row is matched on the
                // resolved value and that value is what the messages show.
                activationKey = ResolveConfigValue(activationKey);
                try
                {
                    ada = new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    ada.Connection.ConnectionString = qlmContext.ConnectionString;

                    // count is the number of rows the adapter changed; zero means no license row
                    // matched the key.
                    count = ada.SetMaintenanceRenewalDate(maintenancePlanDate, activationKey);
                    if (count< 1)
                    {
                        // No matching row is reported through msg and the log with a false return,
                        // not with an exception.
                        msg = string.Format(GetResource(Brilanor.Resources.ACTKEY_NOTSET_ADA), activationKey);
                        LogEvent(qlmContext, Brilanor.Resources.SETMAINTENANCEPLAN,
                                540,
                                QlmLicenseLib.QlmEventType.Error, Brilanor.Resources.SOURCE,
                                string.Empty, msg);
                    }
                    else
                    {
                        ret = true;
                        msg = string.Format(GetResource(Brilanor.Resources.ACTKEY_SET_NEW_MAINT), activationKey);
                        LogEvent(qlmContext, Brilanor.Resources.SETMAINTENANCEPLAN,
                            545,
                            QlmLicenseLib.QlmEventType.Information, Brilanor.Resources.SOURCE,
                            string.Empty, msg);
                    }
                }
                catch (Exception x)
                {
                    // The logged event ID is the numeric resource SETMAINTENANCEPLAN_ID plus 10,
                    // read through Int32.Parse.
                    string mmsg = String.Format(Brilanor.Resources.EXCEPTION_ARGS,
                                               Brilanor.Resources.EXCEPTION,
                                               IsUtils.IsOthers.DisplayException(x));
                    LogEvent(qlmContext, Brilanor.Resources.SETMAINTENANCEPLAN,
                        Int32.Parse(Brilanor.Resources.SETMAINTENANCEPLAN_ID) + 10,
                        QlmEventType.Error, Brilanor.Resources.SOURCE,
                        string.Empty, mmsg);
                    // Thrown again after logging, so callers see the exception and receive no msg.
                    throw x;
                }
                finally
                {
                    // Runs after success, a zero count or an exception, closing the adapter's
                    // connection through IsDbUtil together with an OleDb-form string built from
                    // the context's connection string.
                    IsUtils.IsDbUtil.CloseDbDataAdapter(ada.Connection, ApplicationHelper.GetOleDbConnectionString(qlmContext.ConnectionString));
                }

            }
            return ret;
        }

        #endregion

        #region Authentication

        /// <summary>
        /// Authenticates a back-end user
        /// </summary>
        /// <param name="qlmContext">QLM context instance</param>
        /// <param name="provider"></param>
        /// <returns></returns>
        private static bool AuthenticateEcommerceProvider(QlmContext qlmContext, Brilanor.ECommerceProvider provider)
        {
            // Filled by the provider through ref when it rejects the user.
            string msg = string.Empty;

            // On failure the same text is reported three ways: the provider's WriteError with code
            // 8, the HTTP response, and the event log prefixed with the calling-user warning.
            bool isValid = provider.AuthenticateUser(ref msg);
            if (!isValid)
            {
                provider.WriteError(msg, 8);
                HttpContextWrite(qlmContext.HttpContext, msg);
                LogEvent(qlmContext, Brilanor.Resources.E_COMMERCE,
                                                  520,
                                                  QlmEventType.Error, Brilanor.Resources.AUTHENTICATION,
                                                  string.Empty, Brilanor.Resources.warn_CallingUser + msg);
                return false;
            }
            else
            {
                // No logging or response write happens when the provider accepts the user.
                return true;
            }
        }

        #endregion

        #region License

        /// <summary>
        /// Retrieves the Portal and Server License keys of the called instance of QLM
        /// when they are stored in the database
        /// </summary>
        /// <returns></returns>
        internal static bool TryGetPortalLicenseKeys(QlmContext qlmContext, out string serverLicense, out string portalLicense)
        {
            // Both outputs start empty, so every return path leaves them assigned.
            serverLicense = string.Empty;
            portalLicense = string.Empty;
            bool ret = false;
            DbInfoDs.DbInfoRow drInfo = GetDbInfo(qlmContext);
            // A missing DbInfo row or a null PortalLicenseKey column logs an information event and
            // returns false.
            if (drInfo != null && !drInfo.IsPortalLicenseKeyNull())
            {
                try
                {
                    // The stored column value goes through GetString before the two keys are
                    // extracted from it.
                    string qlmKeyInfo = GetString(drInfo.PortalLicenseKey);
                    QLM.Internal.LicenseCheck.ExtractPortalLicenses(qlmKeyInfo, out serverLicense, out portalLicense);
                    // When only a server key is extracted, it is also returned as the portal key;
                    // for example an extracted server key with an empty portal key fills both
                    // outputs with the server key.
                    if (string.IsNullOrEmpty(portalLicense))
                        portalLicense = serverLicense;
                    // Success depends only on the server key; any exception during extraction is
                    // caught below and leaves ret false.
                    ret = !string.IsNullOrEmpty(serverLicense);
                }
                catch
                {
                }
            }
            else
                LogEvent(qlmContext, Brilanor.Resources.GET_LIC_KEYS, 9975, QlmLicenseLib.QlmEventType.Information,
                                Brilanor.Resources.SOURCE, string.Empty, Brilanor.Resources.no_licAvailable);
            return ret;
        }        

        #endregion

        /// <summary>
        /// Get the keys for backups which use encryption
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="qlmVersion"></param>
        /// <param name="productName"></param>
        /// <param name="releaseDate"></param>
        /// <returns></returns>
        public static QlmServerUtils.QlmKeysManager GetEK(QlmContext qlmContext, int productID, int majorVersion, int minorVersion,
                                                            string qlmVersion,
                                                            ref string productName, ref DateTime releaseDate)
        {
            // productName and releaseDate are reset before anything can fail, so a caller that
            // catches an exception sees empty and MinValue in them.
            QlmKeysManager km = new QlmKeysManager();
            productName = string.Empty;
            releaseDate = DateTime.MinValue;
            try
            {
                LogEvent(qlmContext, Brilanor.Resources.GET_EK,
                        1785,
                        QlmLicenseLib.QlmEventType.Information, Brilanor.Resources.SOURCE,
                        string.Empty, Brilanor.Resources.CALLING_GET_EK);                
                // The adapter works on the context's connection string, like the other adapters
                // here.
                ProductsDsTableAdapters.ProductsTableAdapter ada = new ProductsDsTableAdapters.ProductsTableAdapter();
                ada.Connection.ConnectionString = qlmContext.ConnectionString;

                ProductsDs.ProductsDataTable dt = null;
                try
                {
                    // GetProductInfo2 is tried first; if it throws for any reason, GetProductInfo
                    // is called with the same arguments, and an exception from that second call
                    // reaches the outer catch.
                    dt = ada.GetProductInfo2(productID, majorVersion, minorVersion);
                }
                catch
                {
                    dt = ada.GetProductInfo(productID, majorVersion, minorVersion);
                }
                LogEvent(qlmContext, Brilanor.Resources.GET_EK,
                                  1790,
                                  QlmLicenseLib.QlmEventType.Information, Brilanor.Resources.SOURCE,
                                  string.Empty, Brilanor.Resources.CALLED_GET_EK);

                // An unknown product, major and minor version triple throws below instead of
                // returning an empty manager.
                if (dt.Count > 0)
                {
                    ProductsDs.ProductsRow dr = (ProductsDs.ProductsRow)dt.Rows[0];

                    // The stored Key is decrypted with KeyNormalizer only when it is non-empty; a
                    // null or empty value stays as read.
                    km.EncryptionKey = dr.Key;
                    if (!string.IsNullOrEmpty(km.EncryptionKey))
                        km.EncryptionKey = KeyNormalizer.GotDecryptedInput(km.EncryptionKey);

                    productName = dr.ProductName;
                    // A null release date becomes IsDate.MinSqlValue rather than
                    // DateTime.MinValue.
                    releaseDate = dr.IsReleaseDateNull() ? IsUtils.IsDate.MinSqlValue : dr.ReleaseDate;

                    // Decides whether EccKey and the previous-key lists are filled. Examples: an
                    // empty qlmVersion or "5.0" gives true; "4.2" parses with major 4 and gives
                    // false; a string Version cannot parse also gives true.
                    bool notManaged = string.IsNullOrEmpty(qlmVersion);
                    if (!notManaged)
                    {
                        Version version = null;
                        try
                        {
                            version = new Version(qlmVersion);
                            if (version.Major >= 5)
                                notManaged = true;
                        }
                        catch
                        {
                            notManaged = true;
                        }
                    }
                    // For a parseable version below 5, the manager carries only EncryptionKey and
                    // the product details.
                    if (notManaged)
                    {
                        // Any failure in this block is logged and not thrown, so the manager is
                        // still returned with whatever fields were set before the failure.
                        try
                        {
                            // Puk and Prk are both passed through KeyNormalizer as read from the
                            // row.
                            km.EccKey.Puk = KeyNormalizer.GotDecryptedInput(dr.PuK);
                            km.EccKey.Prk = KeyNormalizer.GotDecryptedInput(dr.PrK);

                            // Each previous-key list is deserialized only when its column is not
                            // null; otherwise the manager keeps whatever it had on creation.
                            if (!dr.IsPrevious_EncryptionKeysNull())
                            {
                                km.PreviousEccKeys = km.DeserializePreviousEncryptionKeys(KeyNormalizer.GotDecryptedInput(dr.Previous_EncryptionKeys));
                            }
                            if (!dr.IsPrevious_MEncryptionKeysNull())
                            {
                                km.PreviousRSAKeys = km.DeserializePreviousEncryptionKeys(KeyNormalizer.GotDecryptedInput(dr.Previous_MEncryptionKeys));
                            }
                            LogEvent(qlmContext, Brilanor.Resources.GET_EK,
                                              1815,
                                              QlmLicenseLib.QlmEventType.Information, Brilanor.Resources.SOURCE,
                                              string.Empty, string.Format(Brilanor.Resources.puK, km.EccKey.Puk));
                            // These locals only receive _GetServerInfoEx2's ref outputs; of them,
                            // only productVersion is used afterwards, in the log message below.
                            string dbVersion = string.Empty;
                            string productVersion = string.Empty;
                            DateTime dateLastProductUpdate = DateTime.MinValue;
                            DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                            string serverLicenseKey = string.Empty;
                            string webServiceVersion = string.Empty;
                            string portalLicenseKey = string.Empty;
                            string portalLicenseKeys = string.Empty;
                            _GetServerInfoEx2(qlmContext, string.Empty,
                                                    ref dbVersion, ref productVersion,
                                                    ref dateLastProductUpdate, ref dateLastAffiliatesUpdate,
                                                    ref serverLicenseKey, ref portalLicenseKey,
                                                    ref webServiceVersion, ref portalLicenseKeys);
                            // The second decryption step runs only when the first step left a
                            // non-empty private key.
                            if (!string.IsNullOrEmpty(km.EccKey.Prk))
                            {
                                LogEvent(qlmContext, Brilanor.Resources.GET_EK,
                                                  1515,
                                                  QlmLicenseLib.QlmEventType.Information, Brilanor.Resources.SOURCE,
                                                  string.Empty, string.Format(Brilanor.Resources.sendingPK, productVersion));
                                // The private key is decrypted again with IsCrypt, keyed by the
                                // plain string of the cached license key, after the KeyNormalizer
                                // step above.
                                km.EccKey.Prk = IsCrypt.Decrypt(km.EccKey.Prk, LicenseKeyCache.ToPlainString(LicenseKeyCache.GetLicenseKey()));
                                // A result of 13 or 14 characters is cut to its first 12; 12 or
                                // fewer, or more than 14, stays as it is.
                                if (km.EccKey.Prk.Length > 12 && km.EccKey.Prk.Length <= 14)
                                {
                                    km.EccKey.Prk = km.EccKey.Prk.Substring(0, 12);
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            // The message identifies the product, major and minor version together
                            // with the exception text and type, and is logged with event 1390.
                            string msg = String.Format(Brilanor.Resources.EXCEPTION_ARGS,
                                                        productID, majorVersion, minorVersion,
                                                        ExceptionFormatter.GetExceptionText(x),
                                                        x.GetType());
                            LogEvent(qlmContext, Brilanor.Resources.GET_EK,
                                1390,
                                QlmEventType.Error, Brilanor.Resources.SOURCE,
                                string.Empty, msg);
                        }
                    }
                }
                else
                {
                    // Thrown inside the outer try, so the outer catch logs it as well before it
                    // reaches the caller.
                    string err = String.Format(Brilanor.Resources.ident_unknown,
                        productID, majorVersion, minorVersion);
                    throw new Exception(err);
                }
            }
            catch (Exception x)
            {
                // Same message layout as the inner catch, logged under a different event ID so the
                // two failure points can be told apart.
                string msg = String.Format(Brilanor.Resources.EXCEPTION_ARGS,
                                           productID, majorVersion, minorVersion,
                                           ExceptionFormatter.GetExceptionText(x),
                                           x.GetType());
                LogEvent(qlmContext, Brilanor.Resources.GET_EK,
                    1090,
                    QlmEventType.Error, Brilanor.Resources.SOURCE,
                    string.Empty, msg);
                // Thrown again after logging, so callers of GetEK see the failure; only failures
                // in the key block above are absorbed.
                throw x;
            }
            // Reached for every known product, with EccKey and previous keys set only on the
            // branch chosen by qlmVersion.
            return km;
        }

        /// <summary>
        /// Get server info
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="clientLicenseKey"></param>
        /// <param name="dbVersion"></param>
        /// <param name="productVersion"></param>
        /// <param name="dateLastProductUpdate"></param>
        /// <param name="dateLastAffiliatesUpdate"></param>
        /// <param name="serverLicenseKey"></param>
        /// <param name="portalLicenseKey"></param>
        /// <param name="webServiceVersion"></param>
        /// <param name="portalLicenseKeys"></param>
        public static void _GetServerInfoEx2(QlmContext qlmContext, string clientLicenseKey,
                                            ref string dbVersion,
                                            ref string productVersion,
                                            ref DateTime dateLastProductUpdate,
                                            ref DateTime dateLastAffiliatesUpdate,
                                            ref string serverLicenseKey,
                                            ref string portalLicenseKey,
                                            ref string webServiceVersion,
                                            ref string portalLicenseKeys)
        {
            // Three local dates receive the extra outputs of _GetServerInfoEx3 and are discarded;
            // every other ref parameter passes straight through, so it ends with whatever
            // _GetServerInfoEx3 leaves in it.
            DateTime dateServerKey = DateTime.MinValue;
            DateTime dateIsKey = DateTime.MinValue;
            DateTime dateIsPrivate = DateTime.MinValue;
            _GetServerInfoEx3(qlmContext, clientLicenseKey,
                                                    ref dbVersion,
                                                    ref productVersion,
                                                    ref dateLastProductUpdate,
                                                    ref dateLastAffiliatesUpdate,
                                                    ref serverLicenseKey,
                                                    ref portalLicenseKey,
                                                    ref webServiceVersion,
                                                    ref portalLicenseKeys,
                                                    ref dateServerKey,
                                                    ref dateIsKey, ref dateIsPrivate);
        }
    }
}
