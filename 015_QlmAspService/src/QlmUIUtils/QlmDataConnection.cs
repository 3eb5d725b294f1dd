/*
 * Builds configured license objects from a web-service profile and proxy settings, and uses them
 * to download and cache affiliates, organizations, vendors, user accounts and customers, and to
 * run schema, email-template, version, upgrade and query calls against the server. Most server
 * calls go through GetLicenseObject or a LicenseWebClient set up the same way, with
 * SetupProxyServer applying proxy and credential settings. Cached lists are compared with the
 * update times in m_serverInfo, so a non-forced reload happens only when the server reports newer
 * data or the cache is empty. The customer list loads either on the calling thread or on a
 * background worker, coordinated through m_dsState, loadCustomersWaitHandle and m_WaitTimeout.
 * Assigning a different CurrentWebServiceProfile re-reads server info and forces every manager to
 * reload.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;

using QlmServerUtils;
using QlmLicenseLib;

namespace QlmUIUtils
{
    /// <summary>
    /// Holds one server connection's state. The manager fields are public and read directly by
    /// callers, and each Initialize method replaces its manager with a new instance rather than
    /// updating the old one.
    /// </summary>
    public class QlmDataConnection
    {
        /// <summary>
        /// Source label passed to the verbose and informational traces written by this class.
        /// </summary>
        private const string ACTIONS = "QlmDataConnection";

        #region Data members

        /// <summary>
        /// Built in the constructor from the profile's SQL date settings and database engine, or as
        /// a bare manager when no profile is given.
        /// </summary>
        public IsQueriesMgr queriesMgr;
        /// <summary>
        /// Null until InitializeAffiliates gets past its early returns; after that it is a fresh
        /// manager, which stays empty if the download fails.
        /// </summary>
        public QlmUserGroupMgr affiliatesMgr;
        /// <summary>
        /// Replaced by InitializeOrganizations and cleared and reloaded in place by
        /// UpdateOrganizationsCache.
        /// </summary>
        public QlmOrganizationMgr orgMgr;
        /// <summary>
        /// Replaced by InitializeVendors; its Initialized flag is the only check a non-forced call
        /// makes.
        /// </summary>
        public QlmVendorsMgr vendorsMgr;
        /// <summary>
        /// Replaced by InitializeUserAccounts; its IsLoaded() result decides whether a non-forced
        /// call downloads again.
        /// </summary>
        public QlmUserAccountsMgr userAccountsMgr;

        /// <summary>
        /// WaitSync loads the customers on the calling thread, WaitAsync starts the worker and
        /// blocks on a wait handle, and DoNotWait starts the worker and returns at once.
        /// </summary>
        public enum EWaitForProcess { WaitSync = 0, WaitAsync, DoNotWait };
        /// <summary>
        /// Supplies the URL and both encryption keys. Several methods read its members without a
        /// null check, so they need a profile to be set.
        /// </summary>
        private WebServiceProfile m_WebServiceProfile;

        /// <summary>
        /// Only read and written through ConnectionOk; nothing in this class sets it.
        /// </summary>
        private bool m_connectionOk;
        /// <summary>
        /// Used by GetFieldList, the email-template methods, RepairActivationIconsistencies,
        /// UpgradeDatabase and DownloadProducts. GetLicenseObject and ExecuteQuery use the static
        /// QlmProxyData.proxyData instead.
        /// </summary>
        private QlmProxyData m_proxyData;

        // Cache for the customer list
        private DataSet m_Customers = null;
        /// <summary>
        /// Runs m_bwGetCustomers_DoWork. RefreshCustomerCache aborts it and InitBackgroundWorker
        /// replaces it when it stays busy too long.
        /// </summary>
        private AbortableBackgroundWorker m_geCustomersWorker;

        /// <summary>
        /// 60000 ms, that is 60 seconds. The worker's completion handler restores m_WaitTimeout to
        /// this value after each run.
        /// </summary>
        private const int DEFAULT_WAIT_TIMEOUT = 60000;

        /// <summary>
        /// Used to wait for a retrieve customers method called before the list is loaded
        /// </summary>
        private AutoResetEvent loadCustomersWaitHandle;

        /// <summary>
        /// True when the background thread that loads customers info is not running.
        /// </summary>
        private bool m_dsState = true;

        /// <summary>
        /// The time in milliseconds to wait for the customers info to be loaded.
        /// </summary>
        private int m_WaitTimeout = DEFAULT_WAIT_TIMEOUT;

        #endregion

        /// <summary>
        /// check for Server Database version
        /// </summary>
        private DbInfo m_serverInfo = ServerDbInfoReader.GetServerInfo();
        /// <summary>
        /// Local clock time of the last customer download. GetCustomersInfo compares it with the
        /// server's LastCustomersUpdate, and it only counts while m_Customers is not null.
        /// </summary>
        private DateTime m_lastCustomerUpdate = DateTime.MinValue;

        #region Constructors

        /// <summary>
        /// Sets up the worker, stores the profile and proxy data, and with a profile builds the
        /// queries manager and makes a non-forced load of affiliates and organizations. Any
        /// exception is logged and swallowed, so the object can come back partly set up.
        /// </summary>
        public QlmDataConnection(WebServiceProfile wsp, QlmProxyData proxyData)
        {
            try
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Information, ACTIONS, 115, "QlmDataConnection() constructor started.");

                // Done first so that IsRetrievingCustomers and RefreshCustomerCache have a worker
                // even if a later step throws.
                InitBackgroundWorker();

                m_WebServiceProfile = wsp;
                m_proxyData = proxyData;

                if (wsp != null)
                {
                    // The manager gets the profile's date quoting and formatting rules so the
                    // queries it builds match the database engine.
                    queriesMgr = QlmServerUtils.QlmServerUtils.CreateQueriesMgr(null, wsp.SQLSettings.sqlDateQuote, wsp.SQLSettings.sqlDateFieldFormat,
                        wsp.SQLSettings.sqlDateTimeFormat, wsp.SQLSettings.sqlDateValueFormat, wsp.DbEngine);

                    // Shared by both loads below and then dropped, so their server responses are
                    // not kept.
                    string message = string.Empty;

                    // On a new object the managers are still null, so these non-forced calls
                    // download, provided the communication key is not blank.
                    InitializeAffiliates(false, ref message);
                    InitializeOrganizations(false, ref message);
                }
                else
                {
                    // Without a profile there are no SQL date settings to pass, so a default
                    // manager is created.
                    queriesMgr = new IsQueriesMgr(null);
                }
            }
            catch (Exception ex)
            {
                // Construction does not fail the caller; the error only reaches the trace log.
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to create QlmDataConnection object.", 110, "QlmDataConnection()");
            }
        }

        #endregion

        /// <summary>
        /// Creates a new worker and wires its DoWork and completion handlers. Called from the
        /// constructor and again after a stuck worker is aborted.
        /// </summary>
        private void InitBackgroundWorker()
        {
            m_geCustomersWorker = new AbortableBackgroundWorker();
            m_geCustomersWorker.DoWork += new DoWorkEventHandler(m_bwGetCustomers_DoWork);
            m_geCustomersWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(geCustomersWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Replaces m_serverInfo with the server's data for wsp.Url. The license comes from the
        /// current profile, not from wsp. Any exception is ignored and the previous m_serverInfo is
        /// kept.
        /// </summary>
        public void InitServerInfo(WebServiceProfile wsp)
        {
            try
            {
                QlmLicenseLib.QlmLicense license = GetLicenseObject();
                m_serverInfo = ServerDbInfoReader.GetServerInfo(license, wsp.Url);
            }
            catch
            {
            }
        }
        
        #region Initialization BLL

        /// <summary>
        /// Returns false at once when the communication key is blank. Unless forced, returns true
        /// without downloading when the cache is current. Otherwise it replaces the manager,
        /// downloads the affiliates as XML text, writes them to a temp file and loads them back.
        /// The result comes from LoadFromXml, and response holds the server reply plus any
        /// exception message.
        /// </summary>
        public bool InitializeAffiliates(bool force, ref string response)
        {
            bool success = false;
            response = string.Empty;
            if (string.IsNullOrWhiteSpace(CommunicationEncryptionKey))
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 140, "InitializeAffiliates(): No response as communication key is empty.");
                return false;
            }

            // The cache counts as current only when server info exists, the manager holds at least
            // one group and its LastUpdate is not older than the server's. For example, with
            // LastUpdate 10:00 and server 09:55 nothing is downloaded, but server 10:05 or an
            // empty group list causes a reload.
            if (!force)
            {
                if (m_serverInfo != null)
                {
                    if (affiliatesMgr != null)
                    {
                        if (affiliatesMgr.UserGroups != null)
                        {
                            if (affiliatesMgr.UserGroups.Count > 0)
                            {
                                if (affiliatesMgr.LastUpdate >= m_serverInfo.LastAffiliatesUpdate)
                                {
                                    IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 120, "InitializeAffiliates(): No need to update the Customers.");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // The file name is built from the current UTC tick count, so ticks 5 give
            // "5_Affiliates.tmp" in the user directory. This keeps names apart between calls made
            // at different ticks.
            DateTime now = DateTime.UtcNow;
            long ticks = now.Ticks;
            string fileName = string.Concat(ticks.ToString(), "_Affiliates", ".tmp");
            string tempFilePath = Path.Combine(IsUtils.IsApp.UserDir, fileName);

            try
            {
                // Replaced before the download, so a failure leaves an empty manager and the next
                // non-forced call reloads because Count is 0.
                affiliatesMgr = new QlmUserGroupMgr(null);

                QlmLicenseLib.QlmLicense license = GetLicenseObject();
                DateTime lastAffiliatesUpdate = DateTime.MinValue;
                string affiliates = string.Empty;

                response = license.DownloadAffiliates(m_WebServiceProfile.Url, string.Empty, ref lastAffiliatesUpdate, ref affiliates);

                // The text goes through a file because the manager's loader reads XML from a path.
                affiliatesMgr.SaveToXml(tempFilePath, affiliates);
                success = affiliatesMgr.LoadFromXml(tempFilePath);
            }
            catch (Exception ex)
            {
                response = response + ex.ErrMsg();
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to initialize affiliates.", 5, "InitializeAffiliates()");
            }
            finally
            {
                // The temp file is removed whatever happened above, and a failed delete is ignored
                // so it cannot change the result.
                if (File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch { }
                }
            }

            return success;
        }

        /// <summary>
        /// Uses the same key check and freshness gate as InitializeAffiliates, compared against
        /// LastOrganizationsUpdate. The downloaded text is loaded straight into the manager, and
        /// the result comes from LoadFromDataSet.
        /// </summary>
        public bool InitializeOrganizations(bool force, ref string response)
        {
            bool success = false;
            response = string.Empty;
            if (string.IsNullOrWhiteSpace(CommunicationEncryptionKey))
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 140, "InitializeOrganizations(): No response as communication key is empty.");
                return false;
            }

            if (!force)
            {
                if (orgMgr != null)
                {
                    if (m_serverInfo != null)
                    {
                        if (orgMgr.Organizations != null)
                        {
                            if (orgMgr.Organizations.Count > 0)
                            {
                                if (orgMgr.LastUpdate >= m_serverInfo.LastOrganizationsUpdate)
                                {
                                    IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 120, "InitializeOrganizations(): No need to update the Organizations.");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            DateTime now = DateTime.UtcNow;
            long ticks = now.Ticks;
            string fileName = string.Concat(ticks.ToString(), "_Organizations", ".tmp");
            string tempFilePath = Path.Combine(IsUtils.IsApp.UserDir, fileName);

            try
            {
                // Replaced before the download, so a failed download leaves an empty list and the
                // next non-forced call reloads.
                orgMgr = QlmServerUtils.QlmServerUtils.CreateOrganizationMgr(null);

                QlmLicenseLib.QlmLicense license = GetLicenseObject();
                DateTime lastOrganizationsUpdate = DateTime.MinValue;
                string organizations = string.Empty;

                response = license.DownloadOrganizations(m_WebServiceProfile.Url, string.Empty, ref lastOrganizationsUpdate, ref organizations);

                success = orgMgr.LoadFromDataSet(organizations);
            }
            catch (Exception ex)
            {
                response = response + ex.ErrMsg();
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to initialize organizations.", 5, "InitializeOrganizations()");
            }
            finally
            {
                if (File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch { }
                }
            }

            return success;
        }

        /// <summary>
        /// The freshness check here is only the manager's Initialized flag, with no timestamp
        /// compared. The key check sits inside the try, and any exception appends its message to
        /// response and returns false.
        /// </summary>
        public bool InitializeVendors(bool force, ref string response)
        {
            bool success = false;
            response = string.Empty;

            try
            {
                if (string.IsNullOrWhiteSpace(CommunicationEncryptionKey))
                {
                    IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 145, "InitializeVendors(): No response as communication key is empty.");
                    return false;
                }

                if (!force)
                {
                    if (vendorsMgr != null)
                    {
                        if (vendorsMgr.Initialized)
                        {
                            IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 125, "InitializeVendors(): No need to update the Vendors.");
                            return true;
                        }
                    }
                }

                vendorsMgr = new QlmVendorsMgr(null);

                QlmLicenseLib.QlmLicense license = GetLicenseObject();

                // The vendors manager does the download itself with the license object, and its
                // result is returned as success.
                success = vendorsMgr.InitializeVendors(license, m_WebServiceProfile.Url, ref response);
                // The manager is marked loaded even when the download fails.
                vendorsMgr.Initialized = true;
            }
            catch (Exception ex)
            {
                response = response + ex.ErrMsg();
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to initialize vendors.", 5, "InitializeVendors()");
            }

            return success;
        }

        /// <summary>
        /// Reloads affiliates and then user accounts, and collects every failure text in
        /// errorMessage. Returns false at once when the key is blank. A non-forced call returns
        /// true when the existing manager reports it is loaded. After a download it records the
        /// logged-in user's account in the profile.
        /// </summary>
        public bool InitializeUserAccounts(bool force, ref string errorMessage)
        {
            bool success = true;
            errorMessage = string.Empty;
            if (string.IsNullOrWhiteSpace(CommunicationEncryptionKey))
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 150, "InitializeUserAccounts(): No response as communication key is empty.");
                return false;
            }

            if (!force)
            {
                if (userAccountsMgr != null)
                {
                    if (userAccountsMgr.IsLoaded())
                    {
                        IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 130, "InitializeUserAccounts(): No need to update the Vendors.");
                        return true;
                    }
                }
            }

            string response = string.Empty;
            string userAccountsResponse = string.Empty;
            string message = string.Empty;
            string userAccounts = null;

            QlmLicenseLib.QlmLicense license = GetLicenseObject();
            QlmLicenseLib.ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();

            // Affiliates reload with the same force flag. success is assigned again below from the
            // user-account response, so the affiliates outcome shows up only through errorMessage.
            success &= InitializeAffiliates(force, ref response);

            if (!license.ParseResults(response, ref licInfo, ref message))
            {
                errorMessage = errorMessage + message;
            }

            try
            {
                userAccountsMgr = new QlmUserAccountsMgr(null, -1, 3);

                userAccounts = string.Empty;
                userAccountsResponse = license.DownloadUserAccounts(m_WebServiceProfile.Url, string.Empty, ref userAccounts);

                message = string.Empty;
                // The final result starts from whether the user-account response parses: true if
                // it does, false with the parser message appended if it does not.
                if (!license.ParseResults(userAccountsResponse, ref licInfo, ref message))
                {
                    errorMessage = errorMessage + message;
                    success = false;
                }
                else
                {
                    success = true;
                }

                // Import runs only when the server sent non-blank text, and its result is ANDed
                // in. For example, a parsed response (true) with a failed import (false) returns
                // false.
                if (!string.IsNullOrWhiteSpace(userAccounts))
                {
                    string showAccountError = string.Empty;
                    success &= userAccountsMgr.ImportUserAccounts(userAccounts, out showAccountError);
                    errorMessage = errorMessage + showAccountError;
                }

                // Called even when nothing was imported, so the manager is finished after every
                // download attempt that gets this far.
                userAccountsMgr.FinishFill(true);

                // Store the account of the logged in user in the web service profile
                if (QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(m_WebServiceProfile) != null)
                {
                    // Looks up the account whose name matches the current credentials' user, and
                    // stores its query form in the profile as LoggedAccount.
                    QlmServerUtils.QlmUserAccount acc = userAccountsMgr.GetQlmUserAccount(QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(m_WebServiceProfile).User);
                    if (acc != null)
                        m_WebServiceProfile.LoggedAccount = acc.writeToQuery();
                }
            }
            catch (Exception ex)
            {
                // Any exception during the download or import makes the whole call report failure.
                success = false;

                errorMessage = errorMessage + ex.ErrMsg();
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to initialize users.", 65, "InitializeUserAccounts()");
            }

            return success;
        }

        /// <summary>
        /// Returns null when the communication key is blank or the server call throws; errors go to
        /// the application error log instead of the caller.
        /// </summary>
        public QlmLicenseLib.IDashboardLicenseInfo GetDashboardLicenseInfo(string activationKey, string computerKey, string computerID)
        {
            QlmLicenseLib.IDashboardLicenseInfo result = null;
            if (string.IsNullOrWhiteSpace(CommunicationEncryptionKey))
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Verbose, ACTIONS, 160, "GetDashboardLicenseInfo(): No response as communication key is empty.");
                return null;
            }

            try
            {
                result = GetLicenseObject().GetDashboardLicenseInfo(m_WebServiceProfile.Url, activationKey, computerKey, computerID);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteError(ex.ErrMsg(), 15, "GetDashboardLicenseInfo()");
            }

            return result;
        }

        #endregion
        
        #region BLL member properties

        /// <summary>
        /// Plain flag that callers set and read; this class does not change it itself.
        /// </summary>
        public bool ConnectionOk
        {
            get
            {
                return m_connectionOk;
            }

            set
            {
                m_connectionOk = value;
            }
        }

        /// <summary>
        /// Returns empty without a profile, which makes the Initialize methods and
        /// GetDashboardLicenseInfo return early. Setting it without a profile does nothing.
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get
            {
                if (m_WebServiceProfile != null)
                    return m_WebServiceProfile.CommunicationEncryptionKey;
                else
                    return string.Empty;
            }
            set
            {
                if (m_WebServiceProfile != null)
                    m_WebServiceProfile.CommunicationEncryptionKey = value;
            }
        }

        /// <summary>
        /// Passes through to the profile like CommunicationEncryptionKey; ExecuteQuery reads it for
        /// its license object.
        /// </summary>
        public string AdminEncryptionKey
        {
            get
            {
                if (m_WebServiceProfile != null)
                    return m_WebServiceProfile.AdminEncryptionKey;
                else
                    return string.Empty;
            }
            set
            {
                if (m_WebServiceProfile != null)
                    m_WebServiceProfile.AdminEncryptionKey = value;
            }
        }

        /// <summary>
        /// Get / Set the current web service profile
        /// </summary>
        public WebServiceProfile CurrentWebServiceProfile
        {
            get
            {
                return m_WebServiceProfile;
            }

            // Reloads only when a different object is assigned; assigning the same instance again
            // changes nothing. Server info is read first so later non-forced freshness checks
            // compare against the new server. The four loads are forced and their responses are
            // overwritten in turn and then dropped. With null, the Initialize calls return false
            // because the key is blank.
            set
            {
                bool bChanged = m_WebServiceProfile != value;

                m_WebServiceProfile = value;

                if (bChanged)
                {
                    string response = String.Empty;

                    InitServerInfo(value);
                    InitializeAffiliates(true, ref response);
                    InitializeOrganizations(true, ref response);
                    InitializeVendors(true, ref response);
                    InitializeUserAccounts(true, ref response);
                }
            }
        }

        #endregion
        
        #region Static Methods

        /// <summary>
        /// Load proxy server properties in license object and alternate webservice url
        /// </summary>
        /// <param name="license"></param>
        public static void SetupProxyServer(QlmLicenseLib.QlmLicense license, QlmLicenseLib.QlmProxyData proxyData, WebServiceCredentials wsc)
        {
            // Setup proxy server if settings are provided
            if (proxyData != null)
            {
                // Proxy credentials are applied only when the proxy is enabled and a user name is
                // present. With UseProxy set but no user, the license's UseProxyServer is left
                // unchanged.
                if (proxyData.UseProxy)
                {
                    if (proxyData.ProxyUser != null && proxyData.ProxyUser.Length > 0)
                    {
                        license.UseProxyServer = proxyData.UseProxy;
                        license.ProxyUser = proxyData.ProxyUser;
                        // The stored password is decrypted with the application's ISGUIDE value
                        // before it is handed to the license.
                        license.ProxyPassword = IsUtils.IsCrypt.Decrypt(proxyData.ProxyPwd, IsUtils.IsApp.ISGUIDE);
                    }
                }
            }
            // The host is applied from UseProxyHost alone, whatever UseProxy says. For example,
            // port text "8080" sets port 8080.
            if (proxyData != null && proxyData.UseProxyHost)
            {
                if (!string.IsNullOrWhiteSpace(proxyData.ProxyHost))
                {
                    license.ProxyHost = proxyData.ProxyHost;
                    int port = -1;
                    // A port that does not parse leaves the license's proxy port unchanged.
                    if (Int32.TryParse(proxyData.ProxyPort, out port))
                    {
                        license.ProxyPort = port;
                    }
                }
            }
            // Credentials are set in every case, including when proxyData is null.
            license.WSCredentials = wsc;
        }
        
        #endregion

        #region Files and Fields methods

        /// <summary>
        /// Returns the schema options text for one table, or empty when wsp is null. The URL comes
        /// from wsp, or from the current profile when wsp's URL is empty. The admin key always
        /// comes from the current profile. errorMessage receives whatever GetSchemaForTable
        /// returns, and a formatted message naming the URL if an exception occurs.
        /// </summary>
        public string GetFieldList(WebServiceProfile wsp, string table, ref string errorMessage)
        {
            string options = String.Empty;
            QlmLicenseLib.LicenseWebClient licLocal = new QlmLicenseLib.LicenseWebClient();

            if (wsp == null)
                return string.Empty;

            try
            {
                if (wsp.Url.Length != 0)
                    licLocal.DefaultWebServiceUrl = wsp.Url;
                else
                    licLocal.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;

                licLocal.AdminEncryptionKey = this.m_WebServiceProfile.AdminEncryptionKey;

                SetupProxyServer(licLocal, m_proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(wsp));

                errorMessage = licLocal.GetSchemaForTable(string.Empty, table, ref options);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unable to obtain list of fields from {0}. {1}", licLocal.DefaultWebServiceUrl, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 15, "GetFieldList()");
            }

            return options;
        }

        public string GetLicensesFieldList(WebServiceProfile wsp, ref string errorMessage)
        {
            // Field list of the license table.
            return GetFieldList(wsp, "qlm_License", ref errorMessage);
        }

        public string GetCustomersFieldList(WebServiceProfile wsp, ref string errorMessage)
        {
            // Field list of the customer table.
            return GetFieldList(wsp, "qlm_Customer", ref errorMessage);
        }

        #endregion
        
        #region Database operations

        /// <summary>
        /// Logs any failure and rethrows it, so callers get either the data set or the exception.
        /// </summary>
        public DataSet GetCustomerEmails()
        {
            DataSet ds = null;

            try
            {
                QlmLicenseLib.QlmLicense license = GetLicenseObject(this.m_WebServiceProfile);
                ds = license.GetCustomerEmails(string.Empty);
            }
            catch (Exception ex)
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to retrieve customers email.", 30, "GetCustomerEmails()");
                throw;
            }

            return ds;
        }

        /// <summary>
        /// Returns a list of customer with their ID and name
        /// For a hosted environment this list contains the customers and their sub customers
        /// </summary>
        /// <returns></returns>
        public DataSet GetCustomersInfo()
        {
            string msg = null;
            DataSet ds = null;

            try
            {
                // Server info is refreshed on every call so the cache check below sees the
                // server's current LastCustomersUpdate.
                InitServerInfo(m_WebServiceProfile);

                // The cache is returned only when it exists and was downloaded no earlier than the
                // server's last customer change. For example, cached at 10:00 with a server change
                // at 09:30 returns the cache, but a change at 10:15 downloads again.
                if (m_Customers != null)
                {
                    if (m_lastCustomerUpdate >= m_serverInfo.LastCustomersUpdate)
                    {
                        // database has not changed - just return cached data
                        return m_Customers;
                    }
                }

                QlmLicenseLib.QlmLicense license = GetLicenseObject(m_WebServiceProfile);
                msg = string.Empty;
                // The server's message text is not used further; failures show up as exceptions.
                ds = license.GetCustomersInfo(string.Empty, "", "", "", out msg);

                // Stamped after the download. The result is not stored in m_Customers here;
                // RefreshCustomerCache and the worker assign it.
                m_lastCustomerUpdate = DateTime.Now;

                // Organizations are refreshed along with the customers, reusing the same license
                // object.
                UpdateOrganizationsCache(license);
            }
            catch (Exception ex)
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to retrieve list of customers.", 30, "GetCustomersInfo()");
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Reloads the organizations when the server holds a more recent list
        /// </summary>
        private void UpdateOrganizationsCache(QlmLicenseLib.QlmLicense license)
        {
            // Nothing is downloaded when the organizations manager exists and its list is not
            // older than the server's.
            if (orgMgr != null)
            {
                if (orgMgr.LastUpdate >= m_serverInfo.LastOrganizationsUpdate)
                    return;
            }

            // A null license is replaced by one built from the current profile.
            if (license == null)
                license = GetLicenseObject(m_WebServiceProfile);

            DateTime lastOrganizationsUpdate = DateTime.MinValue;
            string organizations = string.Empty;
            string response = string.Empty;

            response = license.DownloadOrganizations(string.Empty, string.Empty, ref lastOrganizationsUpdate, ref organizations);

            QlmLicenseLib.ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;

            // The list is cleared and reloaded in place only when the server response parses as
            // success; otherwise the old list stays.
            if (license.ParseResults(response, ref licInfo, ref message))
            {
                orgMgr.Organizations.Clear();
                orgMgr.LoadFromDataSet(organizations);
            }
        }

        /// <summary>
        /// Packages the templates folder into "emailTemplates.bundle" inside that same folder,
        /// reads the bundle bytes and uploads them. A server response that does not parse as
        /// success throws ApplicationException. Every exception is logged and rethrown, so the
        /// method returns true or throws.
        /// </summary>
        public bool UploadEmailTemplates(string emailTemplatesFolder)
        {
            bool success = false;

            try
            {
                QlmLicenseLib.LicenseWebClient licLocal = new QlmLicenseLib.LicenseWebClient();

                licLocal.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;
                licLocal.AdminEncryptionKey = this.m_WebServiceProfile.AdminEncryptionKey;

                SetupProxyServer(licLocal, m_proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(this.m_WebServiceProfile));

                string emailTemplatesBundle = Path.Combine(emailTemplatesFolder, "emailTemplates.bundle");

                // The packager gets the communication key of the current profile, and it writes
                // the bundle before it is read below.
                new QlmEmailTemplatesMgr(null, this.m_WebServiceProfile.CommunicationEncryptionKey, string.Empty).PackageEmailTemplates(emailTemplatesBundle, emailTemplatesFolder);

                using (StreamReader sReader = File.OpenText(emailTemplatesBundle))
                {
                    byte[] data = File.ReadAllBytes(emailTemplatesBundle);

                    string errorMessage = string.Empty; QlmLicenseLib.ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();

                    if (!licLocal.ParseResults(licLocal.UploadEmailTemplates(string.Empty, string.Empty, data), ref licInfo, ref errorMessage))
                        throw new ApplicationException(errorMessage);

                    success = true;
                }
            }
            catch (Exception ex)
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to upload email templates.", 80, "UploadEmailTemplates()");
                throw;
            }

            return success;
        }

        /// <summary>
        /// Downloads the template bundle and unpacks it into the folder. Parse failures throw
        /// ApplicationException, and all exceptions are logged and rethrown, so the method returns
        /// true or throws.
        /// </summary>
        public bool DownloadEmailTemplates(string emailTemplatesFolder)
        {
            bool success = false;

            try
            {
                QlmLicenseLib.LicenseWebClient licLocal = new QlmLicenseLib.LicenseWebClient();

                licLocal.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;
                licLocal.AdminEncryptionKey = this.m_WebServiceProfile.AdminEncryptionKey;

                SetupProxyServer(licLocal, m_proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(this.m_WebServiceProfile));

                byte[] data = null;
                string errorMessage = string.Empty; QlmLicenseLib.ILicenseInfo licInfo = LicenseInfoFactory.CreateLicenseInfo();

                if (!licLocal.ParseResults(licLocal.DownloadEmailTemplates(string.Empty, string.Empty, ref data), ref licInfo, ref errorMessage))
                    throw new ApplicationException(errorMessage);
                bool clearEmailTemplatesFolder = false;
                // The presence of CommonRes\menu.xml under the folder decides the clear flag
                // passed to UnpackageEmailTemplates.
                if (File.Exists(Path.Combine(emailTemplatesFolder, "CommonRes\\menu.xml")))
                {
                    clearEmailTemplatesFolder = true;
                }
                new QlmEmailTemplatesMgr(null, this.m_WebServiceProfile.CommunicationEncryptionKey, string.Empty).UnpackageEmailTemplates(data, emailTemplatesFolder, clearEmailTemplatesFolder);

                success = true;
            }
            catch (Exception ex)
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to download email templates.", 85, "DownloadEmailTemplates()");
                throw;
            }

            return success;
        }

        /// <summary>
        /// Compares the database version with the version of the server software
        /// </summary>
        /// <returns>True when the database is older than the server software</returns>
        public bool DatabaseNeedsUpgrade(WebServiceProfile wsp, ref string errorMessage)
        {
            // Returns true when the version is missing or lower than the server software version.
            // Other failures are reported through errorMessage and leave the result false.
            bool needsUpgrade = false;
            errorMessage = string.Empty;
            
            // Built outside the try, so a null profile throws to the caller instead of being
            // reported in errorMessage.
            QlmLicenseLib.QlmLicense licLocal = GetLicenseObject(wsp);

            try
            {
                string productId = string.Empty;
                string log = null;
                DateTime newProductsUpdate = DateTime.MinValue;
                DateTime lastCatalogUpdateAuthor = DateTime.MinValue;
                string vendorsCategories = null;
                string productFamilies = null;
                string databaseVersion = string.Empty;
                string licenseCategories = null;

                try
                {
                    // The extended call returns the database version and the product id, which
                    // carries the server software version.
                    licLocal.GetServerInfoEx(wsp.Url, ref databaseVersion, ref productId, ref newProductsUpdate, ref lastCatalogUpdateAuthor);
                }
                catch
                {
                    // old database without version information
                    QlmLicenseWebServiceExtensions.ParseServerInfoResponse(licLocal.GetServerInfo(string.Empty), out productId, out newProductsUpdate, out lastCatalogUpdateAuthor);
                    // In the older path both values are the product id, so the comparison below
                    // finds them equal and reports no upgrade.
                    databaseVersion = productId;
                }

                // An empty database version counts as needing an upgrade and is logged as an
                // error.
                if (databaseVersion.Length == 0)
                {
                    needsUpgrade = true;
                    IsUtils.IsApp.WriteError("The database version could not be determined.", 70, "DatabaseNeedsUpgrade()");
                }
                else if (!string.IsNullOrEmpty(productId))
                {
                    // System.Version accepts dotted numbers. For example, database "5.0.1" against
                    // server "6.0" gives 5.0.1 < 6.0, so an upgrade is needed. Text that is not a
                    // version throws and is caught below, leaving false.
                    System.Version version = new System.Version(databaseVersion);
                    System.Version serverVersion = new System.Version(productId);

                    needsUpgrade = version < serverVersion;

                    if (needsUpgrade)
                    {
                        string errorMsg = string.Format("{0} {1}", serverVersion, version);
                        IsUtils.IsApp.WriteWarning(errorMsg, 75, "DatabaseNeedsUpgrade()");
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("{0} [{1}]", licLocal.DefaultWebServiceUrl, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 35, "DatabaseNeedsUpgrade()");
            }

            return needsUpgrade;
        }

        /// <summary>
        /// Compares the local products time with the server's products update time and returns the
        /// direction to sync. Failures are logged, and the value decided so far is returned,
        /// NeedsUpload by default. serverVersion is 0.0 unless the database version parses.
        /// </summary>
        public QlmServerUtils.ProductsSynchronization GetProductsState(WebServiceProfile wsp, DateTime lastLocalUpdate, out Version serverVersion)
        {
            string log = null;
            DateTime newProductsUpdate = DateTime.MinValue;
            DateTime lastCatalogUpdateAuthor = DateTime.MinValue;
            string vendorsCategories = null;
            string productFamilies = null;
            string licenseCategories = null;
            ProductsSynchronization productsSynchronization = ProductsSynchronization.NeedsUpload;
            serverVersion = new Version(0, 0);

            QlmLicenseLib.QlmLicense licLocal = GetLicenseObject(wsp);

            try
            {
                string productId = string.Empty;
                string databaseVersion = string.Empty;

                try
                {
                    licLocal.GetServerInfoEx(wsp.Url, ref databaseVersion, ref productId, ref newProductsUpdate, ref lastCatalogUpdateAuthor);
                }
                catch
                {
                    // In the older path the database version stays empty, so serverVersion stays
                    // 0.0.
                    QlmLicenseWebServiceExtensions.ParseServerInfoResponse(licLocal.GetServerInfo(string.Empty), out productId, out newProductsUpdate, out lastCatalogUpdateAuthor);
                }

                if (!string.IsNullOrWhiteSpace(databaseVersion))
                {
                    try
                    {
                        serverVersion = new Version(databaseVersion);
                    }
                    catch { }
                }

                // A server that reports no products update time is treated as needing an upload.
                if (newProductsUpdate == DateTime.MinValue)
                    productsSynchronization = ProductsSynchronization.NeedsUpload;
                else
                {
                    // Differences within one second either way count as in sync. For example,
                    // local 10:00:00 against server 10:00:05 gives -5 seconds, NeedsDownload;
                    // local 10:00:03 against server 10:00:02 gives +1 second, which is not above
                    // 1, so Synchronized.
                    TimeSpan dateDifference = lastLocalUpdate - newProductsUpdate;

                    if (dateDifference.TotalSeconds < -1)
                        productsSynchronization = ProductsSynchronization.NeedsDownload;
                    else if (dateDifference.TotalSeconds > 1)
                        productsSynchronization = ProductsSynchronization.NeedsUpload;
                    else
                        productsSynchronization = ProductsSynchronization.Synchronized;
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Unable to retrieve the products state from {0}. {1}", licLocal.DefaultWebServiceUrl, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 40, "GetProductsState()");
            }

            return productsSynchronization;
        }

        /// <summary>
        /// Uses serviceUrl, or the current profile URL when it is empty, along with m_proxyData and
        /// the current profile's credentials, to fetch the revoked-keys data set. Failures are
        /// logged and described in errorMessage.
        /// </summary>
        public bool RepairActivationIconsistencies(string serviceUrl, ref string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            
            QlmLicenseLib.LicenseWebClient license = new QlmLicenseLib.LicenseWebClient();

            try
            {
                if (serviceUrl.Length != 0)
                    license.DefaultWebServiceUrl = serviceUrl;
                else
                    license.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;

                SetupProxyServer(license, m_proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(this.m_WebServiceProfile));

                string activationKeys = string.Empty;
                string response = string.Empty;

                license.GetCompressedDataSetEx(serviceUrl, "{RevokedKeys}", string.Empty, -1, ref activationKeys, out response);

                // The compressed text reply is turned into a DataSet, and its first table's rows
                // are read by column name.
                DataSet revokedKeysLicenses = encode.TextToDataSet(activationKeys);

                if (revokedKeysLicenses != null)
                {
                    if ((revokedKeysLicenses.Tables.Count > 0) && (revokedKeysLicenses.Tables[0].Rows.Count > 0))
                    {
                        DataRowCollection rows = revokedKeysLicenses.Tables[0].Rows;
                        if (rows != null)
                        {
                            foreach (DataRow row in rows)
                            {
                                string activationKey = Convert.ToString(row["ActivationKey"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unable to repair activation inconsistencies at {0}. {1}", license.DefaultWebServiceUrl, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 45, "RepairActivationIconsistencies()");
            }

            return result;
        }

        /// <summary>
        /// Falls back to the current profile URL when serviceUrl is empty. Sends the application's
        /// software version and the repair options as an integer, and places the server's reply in
        /// errorMessage, or a formatted message naming the URL on exception.
        /// </summary>
        public string UpgradeDatabase(string serviceUrl, ERepairOptions repairOptions, ref string errorMessage)
        {
            string packageFolder = string.Empty;
            errorMessage = string.Empty;
            
            QlmLicenseLib.LicenseWebClient license = new QlmLicenseLib.LicenseWebClient();

            try
            {
                if (serviceUrl.Length != 0)
                    license.DefaultWebServiceUrl = serviceUrl;
                else
                    license.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;

                SetupProxyServer(license, m_proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(this.m_WebServiceProfile));

                errorMessage = license.UpgradeDatabaseEx(string.Empty, IsUtils.IsApp.SOFTWARE_VERSION, (int)repairOptions);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unable to upgrade the database at {0}. {1}", license.DefaultWebServiceUrl, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 45, "UpgradeDatabase()");
            }

            return packageFolder;
        }
        
        /// <summary>
        /// Runs the database upgrade without repair options and returns its result
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public string DownloadProducts(string serviceUrl, ref string errorMessage)
        {
            // Holds the server's reply to the no-repair upgrade call, or stays empty when the call
            // throws.
            string inSync = string.Empty;
            errorMessage = string.Empty;

            QlmLicenseLib.LicenseWebClient license = new QlmLicenseLib.LicenseWebClient();

            try
            {
                if (serviceUrl.Length != 0)
                    license.DefaultWebServiceUrl = serviceUrl;
                else
                    license.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;

                SetupProxyServer(license, m_proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(this.m_WebServiceProfile));

                // Same server call as UpgradeDatabase, but with ERepairOptions.NoRepair and with
                // the reply returned instead of placed in errorMessage.
                inSync = license.UpgradeDatabaseEx(string.Empty, IsUtils.IsApp.SOFTWARE_VERSION, (int)ERepairOptions.NoRepair);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unable to download products from {0}. {1}", license.DefaultWebServiceUrl, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 50, "DownloadProducts()");
            }

            return inSync;
        }

        #endregion

        #region Queries Methods

        /// <summary>
        /// Returns the value of the given field in the first record returned by the query, or -1.
        /// </summary>
        private long feedbackQuery(QlmLicenseLib.QlmLicense license, string table, string query, string fieldName)
        {
            ILicenseInfo licInfo = null;
            string response = null;
            string message = null;
            // -1 is returned when the response does not parse, no row comes back, or anything
            // throws. The paging overload uses this value as its upper id bound.
            long rowsQuantity = -1;

            string pagedQuery = String.Empty;

            try
            {
                // For field ID, a blank query becomes " - [ID -1]" and a query q becomes "q [ID
                // -1]".
                if (string.IsNullOrWhiteSpace(query))
                    pagedQuery = string.Format(" - [{0} {1}]", fieldName, rowsQuantity);
                else
                    pagedQuery = query + string.Format(" [{0} {1}]", fieldName, rowsQuantity);

                string dataSet = string.Empty;

                // Page size 1 is requested, since only the first record's field is read.
                license.GetCompressedDataSetEx(string.Empty, table, pagedQuery, 1, ref dataSet, out response);

                licInfo = LicenseInfoFactory.CreateLicenseInfo();
                message = string.Empty;

                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Information, ACTIONS, 65, string.Format("feedbackQuery(): Response {0}", response));

                if (license.ParseResults(response, ref licInfo, ref message))
                {
                    DataSet ds = encode.TextToDataSet(dataSet);

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataTable dt = ds.Tables[0];

                        if (dt != null && dt.Rows.Count > 0)
                            rowsQuantity = Convert.ToInt64(ds.Tables[0].Rows[0][fieldName]);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("{0} {1}", pagedQuery, ex.ErrMsg());
                IsUtils.IsApp.WriteError(errorMessage, 70, "feedbackQuery()");
            }

            return rowsQuantity;
        }

        /// <summary>
        /// Executes a query in pages of 10000 records and merges the pages into a single data set.
        /// </summary>
        private bool feedbackQuery(QlmLicenseLib.QlmLicense license, string table, string query, out string dataSet, out string response)
        {
            DataSet allRows = null;
            ILicenseInfo licInfo = null;
            string message = null;
            bool result = false;

            response = string.Empty;
            dataSet = string.Empty;

            // Paging runs on the table's id column, which is CustomerID for the customer table and
            // ID for the others.
            string idField = "ID";
            if (table == "qlm_Customer")
                idField = "CustomerID";

            long lastId = 0;
            // Upper bound for every page. If the lookup failed it is -1, and the first page asks
            // for "ID <= -1".
            long maxId = feedbackQuery(license, table, query, idField);
            string pageQuery = string.Empty;

            try
            {
                do
                {
                    // An existing filter is joined to the id range with "+". For example, query
                    // "X" and maxId 500 give "X+ID <= 500" for the first page.
                    pageQuery = query;
                    if (!string.IsNullOrWhiteSpace(pageQuery))
                        pageQuery = pageQuery + "+";

                    if (lastId == 0)
                    {
                        pageQuery = pageQuery + string.Format("{0} <= {1}", idField, maxId);
                    }
                    else
                    {
                        // Later pages start after the last id received. For example, with maxId
                        // 25000 and a first page ending at 10000, the next page is "ID > 10000 AND
                        // ID <= 25000". lastId is reset so the loop ends unless this page brings
                        // rows.
                        pageQuery = pageQuery + string.Format("{0} > {1} AND {0} <= {2}", idField, lastId, maxId);
                        lastId = 0;
                    }

                    // Each request asks for at most 10000 records.
                    license.GetCompressedDataSetEx(string.Empty, table, pageQuery, 10000, ref dataSet, out response);

                    licInfo = LicenseInfoFactory.CreateLicenseInfo();
                    IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Information, ACTIONS, 75, string.Format("feedbackQuery(): Response {0}", response));
                    message = string.Empty;

                    // result becomes true once any page parses as success. A page that fails to
                    // parse leaves lastId at 0, which ends the loop.
                    if (license.ParseResults(response, ref licInfo, ref message))
                    {
                        result = true;

                        DataSet page = encode.TextToDataSet(dataSet);

                        if (page != null && page.Tables.Count > 0)
                        {
                            DataTable pageTable = page.Tables[0];

                            if (pageTable != null && pageTable.Rows.Count > 0)
                            {
                                int lastRow = page.Tables[0].Rows.Count - 1;
                                // The last row's id becomes the lower bound for the next request.
                                lastId = (int)page.Tables[0].Rows[lastRow][idField];

                                // The first non-empty page becomes the merged set, and later pages
                                // are merged into it.
                                if (allRows == null)
                                    allRows = page;
                                else
                                    allRows.Merge(page);
                            }
                        }

                        IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Information, ACTIONS, 80, "feedbackQuery(): Page received.");
                    }
                } while (lastId > 0);

                // When no page had rows, dataSet keeps the raw text of the last reply rather than
                // merged data.
                if (allRows != null)
                    dataSet = encode.DataSetToText(allRows);
            }
            catch (Exception ex)
            {
                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, ex, "Unable to execute query in batches.", 85, "feedbackQuery()");
            }

            return result;
        }

        /// <summary>
        /// Picks the table, builds its own license object and fetches the data either in one
        /// request or in 10000-record pages. success reports only that no exception escaped; server
        /// errors arrive in result.
        /// </summary>
        public bool ExecuteQuery(string table, string query, bool searchHistoricalData, bool searchActivationLog, bool getDataSetInBatches, out string dataSet, out string result)
        {
            bool success = false;
            dataSet = String.Empty;
            result = String.Empty;

            bool useDefaultTable = true;

            if (!string.IsNullOrWhiteSpace(table))
            {
                // A blank table, "qlm_License" or "qlm_LicenseView", compared without case, counts
                // as the default license table. For example, "qlm_LicenseView" is sent as
                // "qlm_License" or as the history table.
                if ((string.Compare(table, "qlm_License", true) != 0) && (string.Compare(table, "qlm_LicenseView", true) != 0))
                    useDefaultTable = false;
            }

            if (useDefaultTable)
            {
                // Historical search takes precedence and uses the history table; every other case
                // uses qlm_License.
                if (searchHistoricalData)
                    table = "qlm_LicenseHistory";
                else if (searchActivationLog)
                    table = "qlm_License";
                else
                    table = "qlm_License";
            }

            try
            {
                // Unlike GetLicenseObject, this license gets no communication key, only the admin
                // key, the URL, the static proxy data and the profile's credentials.
                QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense();

                license.DefaultWebServiceUrl = this.m_WebServiceProfile.Url;
                license.AdminEncryptionKey = AdminEncryptionKey;

                SetupProxyServer(license, QlmLicenseLib.QlmProxyData.proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(this.m_WebServiceProfile));

                IsTraceUtils.IsTrace(IsUtils.IsApp.m_evtLog, TraceEventType.Information, ACTIONS, 55, string.Format("ExecuteQuery(): Query '{0}' to {1}", query, table));

                // The paging overload's own return value is not checked here, so success follows
                // only from the absence of an exception.
                if (getDataSetInBatches)
                    feedbackQuery(license, table, query, out dataSet, out result);
                else
                    license.GetCompressedDataSetEx(string.Empty, table, query, -1, ref dataSet, out result);

                success = true;
            }
            catch (Exception ex)
            {
                // On an exception result is rewritten to include the query, the exception text,
                // the earlier result and whatever data set text had arrived.
                result = string.Format("Unable to execute query: [{0}], \r\nException: [{1}], \r\nResult: [{2}], \r\nData Set: [{3}]", query, ex.ErrMsg(), result, dataSet);
                IsUtils.IsApp.WriteError(result, 60, "ExecuteQuery()");
            }

            return success;
        }

        #endregion

        /// <summary>
        /// Uses the current profile, so it throws when no profile is set.
        /// </summary>
        public QlmLicenseLib.QlmLicense GetLicenseObject()
        {
            return GetLicenseObject(this.m_WebServiceProfile);
        }
        
        /// <summary>
        /// Creates a new license on each call with the profile's keys and URL, the static proxy
        /// data and the profile's credentials. Callers get an independent object.
        /// </summary>
        public QlmLicenseLib.QlmLicense GetLicenseObject(WebServiceProfile wsp)
        {
            QlmLicenseLib.QlmLicense licLocal = new QlmLicenseLib.QlmLicense();
            licLocal.CommunicationEncryptionKey = wsp.CommunicationEncryptionKey;
            licLocal.AdminEncryptionKey = wsp.AdminEncryptionKey;
            licLocal.DefaultWebServiceUrl = wsp.Url;

            // Load proxy server properties in license object and alternate webservice url
            SetupProxyServer(licLocal, QlmLicenseLib.QlmProxyData.proxyData, QlmServerUtils.QlmServerUtils.GetCurrentWSCredentialsData(wsp));

            return licLocal;
        }

        #region Customers Accessor Property Methods

        /// <summary>
        /// Gets and sets the cached customers dataset
        /// </summary>
        public DataSet DsCustomers
        {
            get
            {
                // Setting this replaces the cache directly, without touching m_lastCustomerUpdate.
                return m_Customers;
            }
            set
            {
                m_Customers = value;
            }
        }

        /// <summary>
        /// Waits until the customers are loaded or the timeout elapses
        /// and returns the cached customers
        /// </summary>
        public DataSet RetrieveCustomers()
        {
            try
            {
                // Polls every 500 ms while the worker is busy, up to m_WaitTimeout. With the
                // default 60000 that is at most 120 polls. The cache is then returned as it
                // stands, which can be null if loading has not finished.
                int Timed_Out_After_Milisec = m_WaitTimeout;
                int Wait_Time_For_One_Report = 500;
                int Waited_for_time = 0;

                while (m_geCustomersWorker.IsBusy && (Waited_for_time < Timed_Out_After_Milisec))
                {
                    // Processes pending Windows Forms messages between sleeps so a UI thread stays
                    // responsive while it waits.
                    System.Windows.Forms.Application.DoEvents();
                    // Wait_Time_For_One_Report in miliseconds
                    Thread.Sleep(Wait_Time_For_One_Report);
                    Waited_for_time = Waited_for_time + Wait_Time_For_One_Report;
                }
            }
            catch
            {
            }

            return m_Customers;
        }
        
        /// <summary>
        /// Returns True if communication with the server to retrieve customers is in progress
        /// </summary>
        public bool IsRetrievingCustomers
        {
            get
            {
                // Reflects the worker's IsBusy, so it is true from RunWorkerAsync until the worker
                // completes.
                return m_geCustomersWorker.IsBusy;
            }
        }

        /// <summary>
        /// Time in milliseconds to wait for the customer list to be loaded
        /// </summary>
        public int LoadCustomersTimeout
        {
            get
            {
                // RefreshCustomerCache in WaitAsync mode sets this to 300000, and the worker's
                // completion handler restores 60000, so a value set here lasts only until the next
                // such run.
                return m_WaitTimeout;
            }
            set
            {
                m_WaitTimeout = value;
            }
        }

        public QlmLicenseLib.DbInfo ServerInfo
        {
            get
            {
                // Replaced by InitServerInfo, which GetCustomersInfo calls on each customer
                // request, so a value set here can be overwritten soon after.
                return m_serverInfo;
            }
            set
            {
                m_serverInfo = value;
            }
        }

        /// <summary>
        /// Waits for the customer server retrieval thread to finish.
        /// </summary>
        /// <param name="WaitTimeout"></param>
        /// <returns>False when the thread is still running after the timeout</returns>
        private bool CheckThreadIsAlive( int WaitTimeout )
        {
            // Polls m_dsState every 500 ms and returns true as soon as the worker has flagged
            // itself done. For example, with 60000 the loop gives up after the 121st sleep, when
            // 60500 exceeds the limit.
            int Timed_Out_After_Milisec = WaitTimeout;
            int Wait_Time_For_One_Report = 500;
            int Waited_for_time = 0;

            while ( m_dsState == false )
            {
                // Wait_Time_For_One_Report in miliseconds
                Thread.Sleep(Wait_Time_For_One_Report);
                Waited_for_time = Waited_for_time + Wait_Time_For_One_Report;

                if (Waited_for_time > Timed_Out_After_Milisec)
                    return false;
            }

            return true;
        }
        
        /// <summary>
        ///  Refresh Customer Cache by communicating with the server to retrieve the complete customer list
        /// </summary>
        /// <param name="wait">WaitSync loads the list on the calling thread, WaitAsync blocks until the background load is done.</param>
        public void RefreshCustomerCache(EWaitForProcess wait)
        {
            // A WaitAsync refresh is still waiting on its handle, so this call only clears the
            // cache and leaves that load running.
            if ( loadCustomersWaitHandle != null ) 
            {
                //an update is already in progress let it carry on
                m_Customers = null;
                return;
            }

            // For a busy worker, waits up to 60 seconds. If it finishes in time the call returns
            // without starting a new load. If not, the worker is aborted, disposed and replaced
            // before a new load starts.
            if (m_geCustomersWorker.IsBusy)
            {
                if (!CheckThreadIsAlive( DEFAULT_WAIT_TIMEOUT ))
                {
                    m_geCustomersWorker.Abort();
                    m_geCustomersWorker.Dispose();
                    InitBackgroundWorker();
                }
                else
                    return;
            }

            // Clearing the cache both shows callers that no list is loaded and makes
            // GetCustomersInfo skip its cached copy and download again.
            m_Customers = null;

            if (wait == EWaitForProcess.WaitSync)
            {
                // Runs on the calling thread, and any exception from GetCustomersInfo reaches the
                // caller.
                m_Customers = GetCustomersInfo();
                return;
            }

            if (wait == EWaitForProcess.WaitAsync)
            {
                // 300000 ms is five minutes. The handle is created before the worker starts so
                // DoWork can signal it.
                m_WaitTimeout = 300000;
                loadCustomersWaitHandle = new AutoResetEvent(false);
            }

            // With DoNotWait the method returns right after starting the worker, and callers can
            // use RetrieveCustomers to wait for the result.
            m_geCustomersWorker.RunWorkerAsync();

            if (wait == EWaitForProcess.WaitAsync)
            {
                // Wait for the background worker to complete, for a maximum of m_WaitTimeout milliseconds.
                m_WaitTimeout = 300000;
                // Returns when the worker signals or when the timeout passes. The handle is then
                // cleared so a later refresh is not blocked by the check at the top.
                loadCustomersWaitHandle.WaitOne(m_WaitTimeout);
                loadCustomersWaitHandle = null;
            }
        }

        #endregion // Customers accessor property methods

        #region Customers Background Worker Thread Methods

        /// <summary>
        /// This method is executed by the backround worker m_geCustomersWorker
        /// It performs the actual work of retreiving list of customers from the server.
        /// </summary>
        private void m_bwGetCustomers_DoWork( object sender, DoWorkEventArgs e )
        {
            try
            {
                // Marks the load as running; CheckThreadIsAlive waits on this flag.
                m_dsState = false;
                // Any exception from GetCustomersInfo is swallowed, and the cache stays as
                // RefreshCustomerCache left it, normally null.
                m_Customers = GetCustomersInfo();
            }
            catch
            {
            }
            finally
            {
                // let other sub know we are done.
                if (loadCustomersWaitHandle != null)
                    loadCustomersWaitHandle.Set();

                // Reset in finally, so the flag clears even after an exception.
                m_dsState = true;
            }
        }

        /// <summary>
        /// Background wroker Completed event - called after m_bwGetCustomers_DoWork() run has finished
        /// </summary>
        private void geCustomersWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            // Runs after DoWork returns. It resets the running flag and restores the default
            // timeout, so the next RetrieveCustomers wait uses 60 seconds again.
            Debug.WriteLine("geCustomersWorker_RunWorkerCompleted");

            m_dsState = true;
            m_WaitTimeout = DEFAULT_WAIT_TIMEOUT;
        }

        #endregion
    }
}
