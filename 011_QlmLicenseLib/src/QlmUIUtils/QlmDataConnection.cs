/*
 * Connects a client to one licensing web service profile and caches the reference data fetched
 * from that server: organizations, vendors, affiliates, user accounts and customers. Each
 * Initialize method first checks ConnectionOk. When not forced, it skips the fetch if its manager
 * already holds data, judged by timestamps in _dbInfo or by the manager's FormInitialized flag.
 * Otherwise it builds a fresh manager from a QlmLicense made by GetLicenseObject. Assigning a
 * different object to CurrentWebServiceProfile reruns InitServerInfo and all four Initialize
 * methods with force set. Customers come from GetCustomersInfo, called directly or on a background
 * worker that RefreshCustomerCache starts and that RetrieveCustomers and KeepWaiting poll. The
 * remaining methods build one-off client objects, configured by SetupProxyServer, for field lists,
 * email templates, database version checks and queries.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;

using QlmConstants;
using QlmLicenseLib;
using QlmServerUtils;

namespace QlmUIUtils
{
    /// <summary>
    /// Holds the managers, caches and server timestamps for the profile in _wsp. The customer cache
    /// is shared between the calling thread and the background worker thread.
    /// </summary>
    public class QlmDataConnection
    {
        /// <summary>
        /// Tag passed to the log calls. Several methods declare a local const of the same name
        /// holding their own method name, which hides this one inside them.
        /// </summary>
        private const string INF = "QlmDataConnection";

        /// <summary>
        /// Created once in the constructor. With a profile it gets the SQL date quoting and
        /// formatting settings and the engine from QlmHandlerInfo for that profile; without a
        /// profile it gets defaults.
        /// </summary>
        public IsQueriesMgr queriesMgr;
        /// <summary>
        /// Null until InitializeAffiliates runs. A fetch assigns a new QlmUserGroupMgr, so a
        /// reference taken earlier keeps pointing at the old manager.
        /// </summary>
        public QlmUserGroupMgr affiliatesMgr;
        /// <summary>
        /// Replaced by InitializeOrganizations on each fetch. RefreshOrganizations instead clears
        /// and reloads its DataTable in place, so existing references see the new rows.
        /// </summary>
        public QlmOrganizationMgr orgMgr;
        /// <summary>
        /// Replaced by InitializeVendors. It is reused only through its FormInitialized flag, not
        /// through timestamps.
        /// </summary>
        public QlmVendorsMgr vendorsMgr;
        /// <summary>
        /// Replaced by InitializeUserAccounts. That method also copies the matching login user's
        /// data back into the current profile.
        /// </summary>
        public QlmUserAccountsMgr userAccountsMgr;

        /// <summary>
        /// Backing field for CurrentWebServiceProfile. The constructor writes it directly, so
        /// building an instance does not trigger the reload that the property setter performs.
        /// </summary>
        private WebServiceProfile _wsp;
        /// <summary>
        /// Starts false. Every Initialize method and GetDashboardLicenseInfo log
        /// ConnectionObjectMissing and return early until a caller sets ConnectionOk to true.
        /// </summary>
        private bool m_connectionOk = false;
        /// <summary>
        /// Proxy and certificate settings given to the constructor. They are used by GetFieldList,
        /// the email template methods and the database maintenance methods; GetLicenseObject and
        /// ExecuteQuery read QlmProxyData.proxyData instead.
        /// </summary>
        private QlmProxyData _proxyData;
        /// <summary>
        /// The customer cache, where null means no cached customers. It is written by the worker
        /// thread and by RefreshCustomerCache, and read by RetrieveCustomers, DsCustomers and
        /// GetCustomersInfo.
        /// </summary>
        private DataSet _dsCustomers = null;
        /// <summary>
        /// 60000 ms, that is 60 seconds. WaitAsync refreshes use five times this, 300000 ms.
        /// </summary>
        const int DefaultLoadCustomersTimeout = 60000;
        /// <summary>
        /// How long RetrieveCustomers keeps polling the worker. RefreshCustomerCache raises it to
        /// 300000 ms for WaitAsync, and the worker's completion handler puts it back to 60000.
        /// </summary>
        private int _lLoadCustomersTimeout = DefaultLoadCustomersTimeout;
        /// <summary>
        /// Non-null only while a WaitAsync refresh is in progress. The worker sets it when it
        /// finishes, and RefreshCustomerCache treats a non-null value as a refresh already under
        /// way.
        /// </summary>
        private AutoResetEvent m_aeRetrieveCustomers = null;
        /// <summary>
        /// True when no worker fetch is running. DoWork sets it false on entry and true in its
        /// finally block, and KeepWaiting polls it.
        /// </summary>
        private bool _fCustomersRetriever = true;
        /// <summary>
        /// Server-side last-update timestamps used to decide whether cached data is still current.
        /// It starts as an empty DbInfo, and InitServerInfo replaces it.
        /// </summary>
        private DbInfo _dbInfo = new DbInfo();
        /// <summary>
        /// Time of the last real customer fetch, taken from the client's UtcNow. GetCustomersInfo
        /// compares it with _dbInfo.LastCustomersUpdate; DateTime.MinValue means no fetch has
        /// happened yet.
        /// </summary>
        private DateTime _dtCachedCustomersTime = DateTime.MinValue;

        /// <summary>
        /// Sets up the worker, stores the profile and proxy data, and builds queriesMgr. Any
        /// exception is logged and swallowed, so construction itself never throws.
        /// </summary>
        public QlmDataConnection(WebServiceProfile wsp, QlmProxyData proxyData)
        {
            string errorMessage = string.Empty;

            try
            {
                IsUtils.IsApp.m_evtLog.DebugLog(ENT.Msg.CreatingDataMgr, 115, INF);
                // The worker is created before anything that can throw, so RefreshCustomerCache
                // and IsRetrievingCustomers find it even when the rest of the constructor fails.
                this.InitializeRetrieveCustomersBackgroundWorker();
                _wsp = wsp;
                _proxyData = proxyData;

                // QlmHandlerInfo.GetInfo(wsp) is called once for each setting handed to the
                // queries manager.
                if (wsp != null)
                {
                    queriesMgr = IsQueriesMgr.CreateInstance(null,
                                QlmHandlerInfo.GetInfo(wsp).sqlDateQuote,
                                QlmHandlerInfo.GetInfo(wsp).sqlDateFieldFormat,
                                QlmHandlerInfo.GetInfo(wsp).sqlDateTimeFormat,
                                QlmHandlerInfo.GetInfo(wsp).sqlDateValueFormat,
                                QlmHandlerInfo.GetInfo(wsp).dbEngine);
                    // ConnectionOk is still false on a new instance, so this call and the next one
                    // only log and return false. Organizations and vendors are loaded by a later
                    // call made after ConnectionOk is set.
                    this.InitializeOrganizations(false, ref errorMessage);
                    this.InitializeVendors(false, ref errorMessage);
                }
                else
                    queriesMgr = IsQueriesMgr.CreateInstance(null);
            }
            catch (Exception exc)
            {
                // After a logged failure, queriesMgr may be null, while the worker, _wsp and
                // _proxyData are already set.
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, INF, 110, INF);
            }
        }

        //*******************************************************************
        // Background worker
        //*******************************************************************
        #region Background Worker

        // Worker thread to retrieve all customers asynchronously
        AbortableBackgroundWorker m_retrieveCustomersWorker;

        // Routine to Initialize retrieve customers background worker and eventhandlers.
        private void InitializeRetrieveCustomersBackgroundWorker()
        {
            // Also called by RefreshCustomerCache after it aborts and disposes a stuck worker, so
            // the handlers below are attached to every new worker.
            m_retrieveCustomersWorker = new AbortableBackgroundWorker();
            // Hook up the appropriate event handlers.
            m_retrieveCustomersWorker.DoWork +=
                new DoWorkEventHandler(m_retrieveCustomersWorker_DoWork);
            // Completion is reported separately from DoWork, so the timeout reset happens after
            // the fetch, whatever its result.
            m_retrieveCustomersWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler
                    (m_retrieveCustomersWorker_RunWorkerCompleted);
        }

        // This method will run on a thread other than the UI thread.
        // Be sure not to manipulate any Windows Forms controls created
        // on the UI thread from this method.
        void m_retrieveCustomersWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            // Runs GetCustomersInfo on the worker thread. Exceptions are swallowed here, so a
            // failed fetch leaves _dsCustomers as it was; RefreshCustomerCache has set it to null
            // before starting, so after a failure it stays null.
            try
            {
                // Lets KeepWaiting block until this fetch finishes.
                _fCustomersRetriever = false;
                // GetCustomersInfo returns its own cache only when _dsCustomers is non-null. After
                // RefreshCustomerCache cleared it, this call always asks the server.
                this._dsCustomers = GetCustomersInfo();
            }
            catch
            {
            }
            finally
            {
                // Wakes a RefreshCustomerCache call blocked in WaitOne. The null check covers
                // Sync-free DoNotWait runs, where no event is created.
                if (m_aeRetrieveCustomers != null)
                    m_aeRetrieveCustomers.Set();

                // Runs in finally, so KeepWaiting stops waiting even when the fetch threw.
                _fCustomersRetriever = true;
            }
        }

        // This method will run on the main thread.
        void m_retrieveCustomersWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Raised on the worker's completion, after DoWork's finally block.
            Trace.WriteLine(Msg.RetrievingCustomers_RunWorkerCompleted);
            this._fCustomersRetriever = true;
            // Undoes the 300000 ms raise made for WaitAsync, so later RetrieveCustomers calls poll
            // for at most 60 seconds.
            this._lLoadCustomersTimeout = DefaultLoadCustomersTimeout;
        }
        #endregion

        //*******************************************************************
        // InitServerInfo
        //*******************************************************************
        public void InitServerInfo(WebServiceProfile wsp)
        {
            // Any exception is swallowed and _dbInfo keeps its previous value, so freshness checks
            // then compare against older timestamps.
            try
            {
                // The license object is built from CurrentWebServiceProfile, not from wsp. The wsp
                // parameter supplies only the URL sent to GetDatabaseInfo.
                QlmLicense license = GetLicenseObject();
                // Replaces every timestamp that the Initialize methods and GetCustomersInfo
                // compare against.
                _dbInfo = license.GetDatabaseInfo(wsp.ServiceURL);
            }
            catch
            {
            }
        }

        //*******************************************************************
        // InitializeAffiliates
        //*******************************************************************
        public bool InitializeAffiliates(bool force, ref string response)
        {
            string fileName;
            string filePath;
            string dataSet;
            long ticks;
            // Hides the class-level INF, so this method's log entries are tagged with its own
            // name.
            const string INF="InitializeAffiliates";
            bool formInitialized = false;

            // Cleared up front, so callers never see a response left over from an earlier call,
            // even on the early returns.
            response = string.Empty;

            // Without a connection nothing is fetched and affiliatesMgr stays as it was.
            if (ConnectionOk == false)
            {
                IsUtils.IsApp.m_evtLog.DebugLog(Msg.ConnectionObjectMissing,
                                            140, INF);
                return false;
            }

            // When not forced, the fetch is skipped only if a manager exists, its table has at
            // least one row, and its LastLocalUpdate matches the server's LastAffiliatesUpdate
            // under CompareDatesNoMilliseconds. An empty table always leads to a refetch.
            if (force == false)
            {
                if (_dbInfo != null)
                {
                    if (affiliatesMgr != null)
                    {
                        if (affiliatesMgr.DataTable != null)
                        {
                            if (affiliatesMgr.DataTable.Rows.Count > 0)
                            {
                                if (IsUtils.CompareDatesNoMilliseconds(affiliatesMgr.LastLocalUpdate, _dbInfo.LastAffiliatesUpdate) == true)
                                {
                                    IsUtils.IsApp.m_evtLog.DebugLog(Msg.AffiliatesAlreadyRetrieved,
                                                                120, INF);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // The temporary file name is the current tick count followed by two string-table
            // parts, placed in the user directory. Ticks count 100-ns intervals, so two calls
            // rarely produce the same name.
            DateTime now = DateTime.Now;
            ticks = now.Ticks;
            fileName = string.Concat(ticks.ToString(), StringTable.Lookup(29197), StringTable.Lookup(29202));
            filePath = IsUtils.CombinePath(IsUtils.IsApp.UserDir, fileName);

            try
            {
                // The new manager is assigned before the fetch. If the fetch fails, affiliatesMgr
                // is left empty rather than holding the earlier data.
                affiliatesMgr = QlmUserGroupMgr.CreateInstance(null);

                QlmLicense license = GetLicenseObject();
                DateTime affiliatesLastLocalUpdate = DateTime.MinValue;
                // The lastLocalUpdate output of GetAffiliates is received but not stored;
                // freshness is later read from affiliatesMgr.LastLocalUpdate.
                dataSet = string.Empty;

                // Retrieve Affiliates
                license.GetAffiliates(CurrentWebServiceProfile.ServiceURL,
                                      out affiliatesLastLocalUpdate,
                                      out dataSet,
                                      out response);
                // The dataset text goes through a file because the manager loads affiliates with
                // LoadFromFile. LoadFromFile's result becomes the return value.
                affiliatesMgr.SaveDataSet(filePath, dataSet);
                formInitialized = affiliatesMgr.LoadFromFile(filePath);
            }
            catch (Exception exc)
            {
                // The exception text is appended to whatever response the server had already
                // returned, so both reach the caller.
                response = string.Concat(response, IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, Msg.Retrieving_Affiliates, 5, INF);
            }
            finally
            {
                // Delete the temporary data file.
                if (File.Exists(filePath))
                {
                    // Failures to delete are ignored, so a locked temporary file can remain in the
                    // user directory.
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                    }
                }
            }
            // False when the connection is missing, when loading fails, or when an exception
            // occurs. True when the cached data was still current or the reload succeeded.
            return formInitialized;
        }
        
        //*******************************************************************
        // InitializeOrganizations
        //*******************************************************************
        public bool InitializeOrganizations(bool force, ref string response)
        {
            string fileName;
            string filePath;
            string dataSet;
            long ticks;
            // Hides the class-level INF for this method's log entries.
            const string INF="InitializeOrganizations";
            bool formInitialized = false;

            response = string.Empty;

            if (ConnectionOk == false)
            {
                IsUtils.IsApp.m_evtLog.DebugLog(Msg.ConnectionObjectMissing,
                                            140, INF);
                return false;
            }

            // Same freshness rule as InitializeAffiliates, using _dbInfo.LastOrganizationsUpdate:
            // not forced, a non-empty table, and matching timestamps.
            if (force == false)
            {
                if (orgMgr != null)
                {
                    if (_dbInfo != null)
                    {
                        if (orgMgr.DataTable != null)
                        {
                            if (orgMgr.DataTable.Rows.Count > 0)
                            {
                                if (IsUtils.CompareDatesNoMilliseconds(orgMgr.LastLocalUpdate, _dbInfo.LastOrganizationsUpdate) == true)
                                {
                                    IsUtils.IsApp.m_evtLog.DebugLog(Msg.OrganizationAlreadyRetrieved,
                                                                120, INF);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Builds a temporary path the same way as InitializeAffiliates, from ticks and
            // string-table parts, in the user directory.
            DateTime now = DateTime.Now;
            ticks = now.Ticks;
            fileName = string.Concat(ticks.ToString(), StringTable.Lookup(27743), StringTable.Lookup(27738));
            filePath = IsUtils.CombinePath(IsUtils.IsApp.UserDir, fileName);

            try
            {
                // Replaced before the fetch, so a failed fetch leaves an empty manager.
                orgMgr = QlmOrganizationMgr.CreateInstance(null);

                QlmLicense license = GetLicenseObject();
                DateTime organizationsLastLocalUpdate = DateTime.MinValue;
                dataSet = string.Empty;

                // Retrieve organizations
                license.GetOrganizations(CurrentWebServiceProfile.ServiceURL,
                                         out organizationsLastLocalUpdate,
                                         out dataSet,
                                         out response);
                // Loads directly from the dataset text. The raw server response goes back through
                // the ref parameter, which InitializeUserAccounts parses.
                formInitialized = orgMgr.LoadDataSet(dataSet);
            }
            catch (Exception exc)
            {
                // The exception text follows the server response in the returned message.
                response = string.Concat(response, IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, Msg.Retrieving_Organizations, 5, INF);
            }
            finally
            {
                // Delete the temporary data file.
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                    }
                }
            }
            return formInitialized;
        }

        //*******************************************************************
        // InitializeVendors
        //*******************************************************************
        public bool InitializeVendors(bool force, ref string response)
        {
            QlmLicense license;
            bool formInitialized = false;

            response = string.Empty;

            // The connection check sits inside the try block. The early returns still happen
            // before any manager is replaced.
            try
            {
                if (ConnectionOk == false)
                {
                    IsUtils.IsApp.m_evtLog.DebugLog(Msg.ConnectionObjectMissing,
                                                145, Msg.VendorsInitializationTitle);
                    return false;
                }

                // Vendors have no server timestamp to compare. An existing manager whose
                // FormInitialized is true is reused unless force is set.
                if (force == false)
                {
                    if (vendorsMgr != null)
                    {
                        if (vendorsMgr.FormInitialized == true)
                        {
                            IsUtils.IsApp.m_evtLog.DebugLog(Msg.VendorsAlreadyInitialized,
                                                        125, Msg.VendorsInitializationTitle);
                            return true;
                        }
                    }
                }

                // A new manager is assigned before retrieval, so any earlier vendor data is
                // dropped even if retrieval fails.
                vendorsMgr = QlmVendorsMgr.CreateInstance(null);
                license = GetLicenseObject();
                formInitialized = vendorsMgr.RetrieveVendors(license, CurrentWebServiceProfile.ServiceURL, ref response);
                // Runs only after RetrieveVendors returned without throwing, whatever its boolean
                // result.
                vendorsMgr.SetLicensedVendorFontNames(true);
            }
            catch (Exception exc)
            {
                response = string.Concat(response, IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, Msg.Retrieving_Vendors,
                                                        5, Msg.VendorsInitializationTitle);
            }

            // Returns the result of RetrieveVendors; any exception yields false.
            if (formInitialized == true)
                return true;

            return false;
        }

        //*******************************************************************
        // InitializeUserAccounts
        //*******************************************************************
        public bool InitializeUserAccounts(bool force, ref string errorMessage)
        {
            string accountsResponse, response;
            string dataSet = string.Empty;
            QlmLicense license;
            ILicenseInfo licInfo;

            // Starts true so that the &= below can only lower it.
            bool formInitialized = true;
            errorMessage = string.Empty;
            // Hides the class-level INF for this method's log entries.
            const string INF="InitializeUserAccounts";

            if (ConnectionOk == false)
            {
                IsUtils.IsApp.m_evtLog.DebugLog(Msg.ConnectionObjectMissing,
                                            150, INF);
                return false;
            }

            // When not forced, an existing accounts manager with FormInitialized set is returned
            // at once, without refreshing organizations either.
            if (force == false)
            {
                if (userAccountsMgr != null)
                {
                    if (userAccountsMgr.FormInitialized == true)
                    {
                        IsUtils.IsApp.m_evtLog.DebugLog(Msg.UserAccountsAlreadyRetrieved,
                                    130, INF);
                        return true;
                    }
                }
            }

            string organizationsResponse = string.Empty;
            accountsResponse = string.Empty;
            response = string.Empty;
            // Created outside the try block, so an exception while building the license object
            // reaches the caller instead of being logged here.
            license = GetLicenseObject();
            licInfo = LicenseInfoFactory.GetInstance();

            // Organizations are refreshed first with the same force flag. Their server response is
            // parsed, and any parse message is appended to errorMessage.
            formInitialized &= InitializeOrganizations(force, ref organizationsResponse);
            if (license.ParseResults(organizationsResponse, ref licInfo, ref response) == false)
                errorMessage = string.Concat(errorMessage, response);

            try
            {
                // The accounts manager is replaced before the fetch, so a failure leaves an empty
                // manager.
                userAccountsMgr = QlmUserAccountsMgr.CreateInstance(null, -1, 3);

                // Retrieve user accounts.
                dataSet = string.Empty;
                license.GetUserAccounts(CurrentWebServiceProfile.ServiceURL,
                                        out dataSet,
                                        out accountsResponse);

                // response is cleared again so that only the accounts parse message is appended
                // below.
                response = string.Empty;
                // The result now depends on whether the accounts response parses. This assignment
                // replaces the value built up so far.
                if (license.ParseResults(accountsResponse, ref licInfo, ref response) == false)
                {
                    errorMessage = string.Concat(errorMessage, response);
                    formInitialized = false;
                }
                else
                    formInitialized = true;

                // An empty dataset is not loaded, which leaves the manager empty while the result
                // still reflects the parse outcome.
                if (string.IsNullOrEmpty(dataSet) == false)
                {
                    string loadError = string.Empty;
                    // A load failure lowers the result, and its message is appended after any
                    // parse message.
                    formInitialized &= userAccountsMgr.LoadDataSet(dataSet, ref loadError);
                    errorMessage = string.Concat(errorMessage, loadError);
                }

                // Updates authenticating info
                userAccountsMgr.UpdateUsersUnlockStatus(true);

                // Verify if a login user was provided
                if (IsUtils.GetWSCredentialsFromWSP(CurrentWebServiceProfile) != null)
                {
                    // Search for the login user in the manager
                    QlmUserAccount userFound = userAccountsMgr.FindUserByLoginName(
                                                        IsUtils.GetWSCredentialsFromWSP(CurrentWebServiceProfile).userName);
                    // The login name comes from the profile's web service credentials. When a
                    // matching account exists, its data becomes the profile's default login user
                    // data.
                    if (userFound != null)
                    {
                        // Update login user data
                        CurrentWebServiceProfile.SetDefaultLoginUserData(QlmUserAccountsMgr.GetUserData(userFound));
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception here makes the whole call report failure, with the exception text
                // appended to errorMessage.
                formInitialized = false;
                errorMessage = string.Concat(errorMessage,
                                             IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, Msg.Retrieving_Accounts,
                                65, INF);
            }
            return formInitialized;            
        }

        //***************************************************************
        // GetDashBoardLicenseInfo
        //
        // Retieves the dashboard license info from server
        //***************************************************************
        public IDashboardLicenseInfo GetDashboardLicenseInfo(
                        string activationKey,
                        string computerKey,
                        string computerID)
        {
            // Stays null unless construction succeeds.
            IDashboardLicenseInfo dashboardInfo = null;
            // Hides the class-level INF for this method's log entries.
            const string INF = "GetDashboardLicenseInfo";
            
            // Needs ConnectionOk, yet the info built below does not use the profile or the
            // connection.
            if (ConnectionOk == false)
            {
                IsUtils.IsApp.m_evtLog.DebugLog(Msg.ConnectionObjectMissing,
                                            160, INF);
                return null;
            }
            try
            {
                // Built from new factory instances and the three keys passed in, without a profile
                // or a proxy.
                dashboardInfo = new DashboardLicenseInfo(
                                    LicenseInfoFactory.GetInstance(false, false),
                                    LicenseFactory.GetInstance(new LicenseSettings()),
                                    activationKey,
                                    computerKey,
                                    computerID);
            }
            catch (Exception exc)
            {
                // Failures are logged as errors, not rethrown, and the caller receives null.
                IsUtils.IsApp.m_evtLog.ErrorLog(IsUtils.RemoveList(exc),
                                                    15,
                                                    INF);
            }
            return dashboardInfo;
        }

        //*******************************************************************
        // ConnectionOk
        //
        // Property used to determine whether a workstation is connected
        //*******************************************************************
        public bool ConnectionOk
        {
            get
            {
                // A plain flag. Reading it does not test the server.
                return m_connectionOk;
            }
            set
            {
                // Setting it true fetches nothing by itself; the data arrives on the next
                // Initialize call or profile change.
                m_connectionOk = value;
            }
        }       

        //***************************************************************
        // Get Connection settings
        //***************************************************************
        #region SvrconnSettings
        //***************************************************************
        // CommunicationEncryptionKey
        //***************************************************************
        public string CommunicationEncryptionKey
        {
            get
            {
                // Read from the EncryptionKey store for the current profile, and an empty string
                // when there is no profile.
                if (this.CurrentWebServiceProfile != null)
                    return EncryptionKey.GetCommunicationKey(this.CurrentWebServiceProfile);
                else
                    return string.Empty;
            }
            set
            {
                // Ignored when there is no current profile.
                if (this.CurrentWebServiceProfile != null)
                    EncryptionKey.SaveCommunicationKey(this.CurrentWebServiceProfile, value);
            }
        }


        //***************************************************************
        // AdminEncryptionKey
        //***************************************************************
        public string AdminEncryptionKey
        {
            get
            {
                // Read from the EncryptionKey store for the current profile, and an empty string
                // when there is no profile. ExecuteQuery reads this property.
                if (this.CurrentWebServiceProfile != null)
                    return EncryptionKey.GetAdminKey(this.CurrentWebServiceProfile);
                else
                    return string.Empty;
            }
            set
            {
                // Ignored when there is no current profile.
                if (this.CurrentWebServiceProfile != null)
                    EncryptionKey.SaveAdminKey(this.CurrentWebServiceProfile, value);
            }
        }

        //*******************************************************************
        // CurrentWebServiceProfile
        //
        // Property used to set the WSP which is currently used to connect
        // to the licensing server
        //*******************************************************************
        public WebServiceProfile CurrentWebServiceProfile
        {
            get
            {
                return _wsp;
            }
            set
            {
                // Compares references; the casts to object bypass any overloaded == operator.
                // Assigning the same instance again does nothing, while a different instance with
                // identical settings still triggers a full reload.
                bool changed = ((object)this._wsp != (object)value);
                _wsp = value;
                if (changed)
                {
                    // One response variable is shared by the reload calls. Each call clears it at
                    // its start, and the final text is discarded.
                    string response = string.Empty;
                    // Server timestamps are fetched first so the loads below compare against
                    // current values. Organizations load before user accounts, and all loads are
                    // forced.
                    this.InitServerInfo(value);
                    this.InitializeOrganizations(true, ref response);
                    this.InitializeVendors(true, ref response);
                    this.InitializeAffiliates(true, ref response);
                    this.InitializeUserAccounts(true, ref response);
                }
            }
        }
        #endregion

        //*******************************************************************
        // SetupProxyServer()
        //*******************************************************************
        public static void SetupProxyServer(QlmLicense license,
                                            QlmProxyData proxyData,
                                            WebServiceCredentials wsc)
        {
            int port;

            // A proxy is applied only when proxyData exists, UseProxy is set, and IP is non-empty.
            // Otherwise the license's proxy properties are left untouched.
            if (proxyData != null)
            {
                if (proxyData.UseProxy)
                {
                    if ((proxyData.IP != null) && (proxyData.IP.Length > 0))
                    {
                        license.WebServiceProxyIP = proxyData.IP;
                        license.WebServiceProxyUser = proxyData.User;
                        // The stored proxy password is decrypted with IsUtils.IsApp.ISGUIDE before
                        // it is handed to the license object.
                        license.WebServiceProxyPassword = IsUtils.Decrypt(proxyData.Password, IsUtils.IsApp.ISGUIDE);
                    }
                }
            }

            // The client certificate is configured independently of the proxy settings and needs a
            // non-empty File path.
            if ((proxyData != null) && proxyData.UseClientCertificate)
            {
                if (!string.IsNullOrEmpty(proxyData.File))
                {
                    license.WebServicesClientCertFilePath = proxyData.File;

                    // A Port that does not parse as an integer leaves WebServicesClientCertPort
                    // unchanged. For example, "8443" sets 8443, while "abc" sets nothing.
                    port = -1;
                    if (int.TryParse(proxyData.Port, out port) == true)
                    {
                        license.WebServicesClientCertPort = port;
                    }
                }
            }

            // Runs on every call, even when proxyData is null. AdminLicenseClient objects are also
            // passed in as the license, so they go through the same setup.
            license.SetServiceCredentials(wsc);
        }

        //*******************************************************************
        // GetFieldList()
        //*******************************************************************
        public string GetFieldList(WebServiceProfile wsp,
                                    string table, ref string errorMessage)
        {
            // Field list text returned to the caller; empty on failure or when wsp is null.
            string response = string.Empty;

            AdminLicenseClient svcClient = new AdminLicenseClient();
            // A null profile returns an empty string and leaves errorMessage as the caller set it.
            if (wsp == null)
                return string.Empty;
            try
            {
                // An empty ServiceURL on wsp falls back to the current profile's URL.
                if (wsp.ServiceURL.Length != 0)
                    svcClient.WebServiceURL = wsp.ServiceURL;
                else
                    svcClient.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;
                // The admin key always comes from the current profile, while the credentials below
                // come from wsp.
                svcClient.AdminEncryptionKey = EncryptionKey.GetAdminKey(this.CurrentWebServiceProfile);
                SetupProxyServer(svcClient, _proxyData,
                                IsUtils.GetWSCredentialsFromWSP(wsp));

                // The server's error text is written straight into errorMessage.
                svcClient.RetrieveFieldList(string.Empty, table, out response, out errorMessage);
            }

            catch (Exception exc)
            {
                // The message names the URL that was tried, together with the exception text.
                errorMessage = string.Format(Msg.Retrieving_Fields_From_Table,
                                            svcClient.WebServiceURL,
                                            IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage,
                                            15, Msg.Retrieving_Fields_From_Table_Title);
            }
            return response;
        }

        //*******************************************************************
        // GetLicensesFieldList()
        //*******************************************************************
        public string GetLicensesFieldList(WebServiceProfile wsp, ref string errorMessage)
        {
            return this.GetFieldList(wsp, Queries.QLM_Licenses_TABLE, ref errorMessage);
        }
            
        //*******************************************************************
        // GetCustomersFieldList()
        //*******************************************************************
        public string GetCustomersFieldList(WebServiceProfile wsp, ref string errorMessage)
        {
            return GetFieldList(wsp, Queries.QLM_Customers_TABLE, ref errorMessage);
        }
        //***************************************************************
        // GetCustomerEmails
        //
        // Retieves all emails for the customers.
        //***************************************************************
        public DataSet GetCustomerEmails()
        {
            DataSet dsResult = null;
            try
            {
                // Uses a new license object for the current profile. Failures are logged and then
                // rethrown to the caller.
                dsResult = GetLicenseObject(this.CurrentWebServiceProfile).GetCustomerEmails(string.Empty);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, 30, Msg.Retrieving_Customers_Title);
                throw;
            }
            return dsResult;
        }

        //***************************************************************
        // GetCustomersInfo
        //
        // Retieves all customers
        //***************************************************************
        public DataSet GetCustomersInfo()
        {
            string response;
            DataSet dsResult = null;

            // InitServerInfo refreshes _dbInfo first, so the cache check below compares against
            // the server's latest LastCustomersUpdate.
            try
            {
                // Refresh the server info to validate the cached customers.
                this.InitServerInfo(_wsp);

                // The cache is returned only when _dsCustomers is non-null and the time of the
                // last fetch matches the server's LastCustomersUpdate under
                // CompareDatesNoMilliseconds. Clearing _dsCustomers therefore forces a server
                // fetch.
                if (_dsCustomers != null)
                {
                    if (IsUtils.CompareDatesNoMilliseconds(_dtCachedCustomersTime, _dbInfo.LastCustomersUpdate) == true)
                    {
                        return _dsCustomers;
                    }
                }

                QlmLicense license = GetLicenseObject(this.CurrentWebServiceProfile);

                response = string.Empty;
                // Empty strings are passed for the URL and for the three remaining parameters; the
                // URL comes from the license object.
                dsResult = license.RetrieveCustomers(string.Empty, 
                                                "", "", "", out response);
                // Stamped with the client's UtcNow after the fetch. The next call reuses the cache
                // only if this value matches the server's timestamp.
                _dtCachedCustomersTime = DateTime.UtcNow;
                // Organizations are refreshed with the same license object. An exception raised
                // there fails the whole call.
                RefreshOrganizations(license);

                // The result is not stored here. The worker and RefreshCustomerCache assign it to
                // _dsCustomers.
                return dsResult;
            }
            catch (Exception exc)
            {
                // Logged and then rethrown. The worker swallows the exception, while a WaitSync
                // refresh passes it to its caller.
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, 30, Msg.Retrieving_Customers_Title);
                throw;
            }
        }

        //***************************************************************
        // RefreshOrganizations
        //
        // Reloads the organizations when the server holds newer ones.
        //***************************************************************
        private void RefreshOrganizations(QlmLicense license)
        {
            string dataSet, response, message;
            ILicenseInfo licInfo;

            // Skips the reload when orgMgr's LastLocalUpdate already matches the server's
            // LastOrganizationsUpdate.
            if (orgMgr != null)
            {
                if (IsUtils.CompareDatesNoMilliseconds(orgMgr.LastLocalUpdate, _dbInfo.LastOrganizationsUpdate) == true)
                    return;
            }

            // Lets callers pass null and get a license object for the current profile.
            if (license == null)
                license = GetLicenseObject(this.CurrentWebServiceProfile);

            DateTime dlu = DateTime.MinValue;
            dataSet = string.Empty;
            response = string.Empty;
            // An empty URL is passed, so the license object's own WebServiceURL is used. The
            // returned update time is not stored.
            license.GetOrganizations(string.Empty, out dlu, out dataSet, out response);

            licInfo = LicenseInfoFactory.GetInstance();
            message = string.Empty;

            // The table is cleared and reloaded in place only when the response parses, so a
            // failed call keeps the current organizations.
            if (license.ParseResults(response, ref licInfo, ref message))
            {
                orgMgr.DataTable.Clear();
                orgMgr.LoadDataSet(dataSet);
            }
        }

        //***************************************************************
        // UploadEmailTemplates
        //
        // Uploads email templates
        //***************************************************************
        public bool UploadEmailTemplates(string emailTemplatesFolder)
        {
            string templatesFilePath;
            string response = string.Empty;
            bool formInitialized = false;

            try
            {
                // The client takes the current profile's URL and admin key, and the proxy and
                // credentials come from _proxyData and that profile.
                AdminLicenseClient svcClient = new AdminLicenseClient();
                svcClient.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;

                svcClient.AdminEncryptionKey = EncryptionKey.GetAdminKey(this.CurrentWebServiceProfile);

                SetupProxyServer(svcClient, _proxyData,
                                    IsUtils.GetWSCredentialsFromWSP(this.CurrentWebServiceProfile));

                // The package file is written inside the templates folder itself, under a file
                // name from the string table.
                templatesFilePath = IsUtils.CombinePath(emailTemplatesFolder, StringTable.Lookup(22542));

                // The package is keyed with the current profile's communication key. Pack writes
                // all of emailTemplatesFolder into templatesFilePath.
                EmailTemplatesPackage package = new EmailTemplatesPackage(null,
                                    EncryptionKey.GetCommunicationKey(this.CurrentWebServiceProfile),
                                    string.Empty);
                package.Pack(templatesFilePath, emailTemplatesFolder);

                using (StreamReader reader = new StreamReader(templatesFilePath))
                {
                    // The whole package file is read into memory and uploaded in a single call.
                    byte[] templatesBytes = File.ReadAllBytes(templatesFilePath);
                    // A false result is turned into a QlmException carrying the server response.
                    // It is caught below, logged and rethrown, so this method returns true or
                    // throws.
                    if (svcClient.UploadEmailTemplates(string.Empty, templatesBytes, out response) == false)
                    {
                        throw new QlmException(response);
                    }
                    formInitialized = true;
                }
            }
            catch (Exception exc)
            {
                // Logged and rethrown, so callers must handle the exception.
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, 80,
                                                    Msg.Uploading_Email_Templates_Title);
                throw;
            }

            return formInitialized;
        }

        //***************************************************************
        // DownloadEmailTemplates
        //
        // Download email templates
        //***************************************************************
        public bool DownloadEmailTemplates(string emailTemplatesFolder)
        {
            bool formInitialized = false;
            
            try
            {
                // Configured like the upload client: current profile URL and admin key, plus
                // _proxyData.
                AdminLicenseClient svcClient = new AdminLicenseClient();
                svcClient.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;

                svcClient.AdminEncryptionKey = EncryptionKey.GetAdminKey(this.CurrentWebServiceProfile);

                SetupProxyServer(svcClient, _proxyData,
                                    IsUtils.GetWSCredentialsFromWSP(this.CurrentWebServiceProfile));

                byte[] servicesFileBytes = null;
                string response;
                // The server returns the package bytes. A false result throws a QlmException
                // carrying its response, so this method returns true or throws.
                if (svcClient.PrepareEmailTemplatesDownload(string.Empty,
                                    out servicesFileBytes,
                                    out response) == false)
                {
                    throw new QlmException(response);
                }

                bool fEncrypted = false;
                // fEncrypted is set only when a SYS_INFO_KEYS.REPORTS_TEMPLATE file already exists
                // in the target folder, and it is passed to Unpack.
                if (File.Exists(IsUtils.CombinePath(emailTemplatesFolder, SYS_INFO_KEYS.REPORTS_TEMPLATE)))
                    fEncrypted = true;

                // Unpack writes the package contents into emailTemplatesFolder using the current
                // profile's communication key.
                EmailTemplatesPackage package = new EmailTemplatesPackage(null,
                                    EncryptionKey.GetCommunicationKey(this.CurrentWebServiceProfile),
                                    string.Empty);
                package.Unpack(servicesFileBytes, emailTemplatesFolder, fEncrypted);
                formInitialized = true;
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, 85,
                                                    Msg.Downloading_Email_Templates_Title);
                throw;
            }
            
            return formInitialized;
        }
        
        //*******************************************************************
        // DatabaseNeedsUpgrade()
        //*******************************************************************
        public bool DatabaseNeedsUpgrade(WebServiceProfile wsp, ref string errorMessage)
        {
            bool upgradeNeeded = false;
            const string INF = "DatabaseNeedsUpgrade";

            errorMessage = string.Empty;
            // Built before the try block, so a null wsp throws to the caller instead of filling
            // errorMessage.
            QlmLicense license = GetLicenseObject(wsp);
            try
            {
                string response;
                string license_Database_Version = string.Empty;
                string license_Database_Version_Ex = string.Empty;
                DateTime license_Database_Save_Date = DateTime.MinValue;
                DateTime license_Database_Patch_Date = DateTime.MinValue;
                string license_Client_LastUpdate;
                string license_Server_LastUpdate;
                string license_DLU_fieldvaluedelimiter;

                // Check whether versions on the database match with versions in the client
                try
                {
                    // The extended TestConnection overload also returns the extended database
                    // version. If it throws, the shorter overload is tried with an empty URL, and
                    // its base version is copied into the extended one.
                    license.TestConnection(wsp.ServiceURL,
                                out license_Database_Version,
                                out response,
                                out license_Database_Save_Date,
                                out license_Database_Patch_Date,
                                out license_Client_LastUpdate,
                                out license_Server_LastUpdate,
                                out license_Database_Version_Ex,
                                out license_DLU_fieldvaluedelimiter);
                }
                catch
                {
                    license.TestConnection(string.Empty,
                                out license_Database_Version,
                                out response,
                                out license_Database_Save_Date,
                                out license_Database_Patch_Date);
                    license_Database_Version_Ex = license_Database_Version;
                }

                // An empty extended version means the version cannot be read, which is treated as
                // needing an upgrade.
                if (license_Database_Version_Ex.Length == 0)
                {
                    upgradeNeeded = true;
                    IsUtils.IsApp.m_evtLog.ErrorLog(Msg.DatabaseVersionUnknown,
                                                70,
                                                INF);
                }
                // Compare client product versions with the ones in the database.
                else if (string.IsNullOrWhiteSpace(license_Database_Version) == false)
                {
                    // Both strings must be in Version format, such as "1.2" or "1.2.3". Other text
                    // throws, is caught below, and the method returns false with errorMessage set.
                    Version versionDatabase;
                    Version versionServer;

                    versionDatabase = new Version(license_Database_Version_Ex);
                    versionServer = new Version(license_Database_Version);

                    // Example: an extended version "1.2.3" and a base version "1.3" compare as
                    // 1.2.3 < 1.3, which means an upgrade is needed. Equal or higher values mean
                    // no upgrade is needed.
                    upgradeNeeded = (versionDatabase < versionServer);

                    if (upgradeNeeded == true)
                    {
                        string txtLog = string.Format(Msg.LicenseAtDatabaseNewer,
                                            versionServer,
                                            versionDatabase);
                        IsUtils.IsApp.m_evtLog.WarningLog(txtLog,
                                                    75,
                                                    INF);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure reports no upgrade needed and puts the URL and exception text into
                // errorMessage.
                errorMessage = string.Format(Msg.Error_License_Database_ServiceURL,
                                    license.WebServiceURL,
                                    IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage,
                                                35, INF);
            }
            return upgradeNeeded;            
        }

        //*******************************************************************
        // GetProductsState()
        //*******************************************************************
        public ProductsSynchronization GetProductsState(WebServiceProfile wsp,
                                                        DateTime lastLocalUpdate, out System.Version serverVersion)
        {
            // Stays 0.0 when the server gives no extended version or one that does not parse.
            serverVersion = new System.Version(0, 0);
            // The default, which is also the result whenever the checks below throw.
            ProductsSynchronization productsState = ProductsSynchronization.NeedsUpload;

            QlmLicense license = GetLicenseObject(wsp);
            const string INF = "GetProductsState";
            try
            {
                string response;
                string license_Database_Version = string.Empty;
                string license_Database_Version_Ex = string.Empty;
                DateTime license_Database_Save_Date = DateTime.MinValue;
                DateTime license_Database_Patch_Date = DateTime.MinValue;
                string license_Client_LastUpdate;
                string license_Server_LastUpdate;
                string license_DLU_fieldvaluedelimiter;

                try
                {
                    // Same two-step TestConnection as in DatabaseNeedsUpgrade. The fallback
                    // overload here does not copy anything into license_Database_Version_Ex.
                    license.TestConnection(wsp.ServiceURL,
                                out license_Database_Version,
                                out response,
                                out license_Database_Save_Date,
                                out license_Database_Patch_Date,
                                out license_Client_LastUpdate,
                                out license_Server_LastUpdate,
                                out license_Database_Version_Ex,
                                out license_DLU_fieldvaluedelimiter);
                }
                catch
                {
                    license.TestConnection(string.Empty,
                                out license_Database_Version,
                                out response,
                                out license_Database_Save_Date,
                                out license_Database_Patch_Date);
                }

                if (string.IsNullOrEmpty(license_Database_Version_Ex) == false)
                {
                    try
                    {
                        // An unparseable version is ignored and serverVersion stays 0.0.
                        serverVersion = new Version(license_Database_Version_Ex);
                    }
                    catch
                    {
                    }
                }

                // A server save date of DateTime.MinValue means the server has no saved products
                // yet, so they need uploading.
                if (DateTime.Compare(license_Database_Save_Date, DateTime.MinValue) == 0)
                {
                    productsState = ProductsSynchronization.NeedsUpload;
                }
                else
                {
                    // Local minus server save time, with a one-second tolerance. For example,
                    // local 5 s later gives +5 and NeedsUpload, local 2 s earlier gives -2 and
                    // NeedsDownload, and anything from -1 to +1 inclusive gives Synchronized.
                    TimeSpan diffTime = lastLocalUpdate - license_Database_Save_Date;
                    // If local database changed notably
                    if (diffTime.TotalSeconds < -1)
                    {
                        productsState = ProductsSynchronization.NeedsDownload;
                    }
                    else if (diffTime.TotalSeconds > 1)
                    {
                        productsState = ProductsSynchronization.NeedsUpload;
                    }
                    else
                    {
                        productsState = ProductsSynchronization.Synchronized;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are only logged. The caller still receives NeedsUpload and any
                // serverVersion already parsed.
                string errorMessage = string.Format(Msg.Error_License_Database_ServiceURL,
                                    license.WebServiceURL,
                                    IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage,
                                                40, INF);
            }
            return productsState;  
        }

        //*******************************************************************
        // RepairActivationIconsistencies()
        // Reads the license records to verify their consistency.
        //*******************************************************************
        public bool RepairActivationIconsistencies(string serviceUrl, ref string errorMessage)
        {
            // Not changed anywhere below.
            bool isRepaired = false;
            const string INF = "RepairActivationIconsistencies";
            string dataSet, response;
            DataSet ds = null;
            errorMessage = string.Empty;

            // An AdminLicenseClient is used so that the client can run queries.
            AdminLicenseClient license = new AdminLicenseClient();
            try
            {
                // Set the WSP for this connection
                if (serviceUrl.Length != 0)
                    license.WebServiceURL = serviceUrl;
                else
                    license.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;
                SetupProxyServer(license, _proxyData,
                                 IsUtils.GetWSCredentialsFromWSP(this.CurrentWebServiceProfile));

                dataSet = string.Empty;
                response = string.Empty;
                // Queries the whole licenses table with no filter. The serviceUrl argument is
                // passed as given, even when empty.
                license.ExecuteQuery(serviceUrl, FIELDS_LICENSE.TABLE_NAME, string.Empty,
                                     out dataSet, out response);
                ds = DataSetUtils.FromXml(dataSet);

                if ((ds != null) && (ds.Tables.Count > 0)
                    && (ds.Tables[0].Rows.Count > 0))
                {
                    DataRowCollection rows = ds.Tables[0].Rows;
                    if (rows != null)
                    {
                        foreach (DataRow row in rows)
                        {
                            // Converts each row's activation date. A value that cannot be
                            // converted throws and is reported through errorMessage with the URL.
                            Convert.ToDateTime(row[FIELDS_LICENSE.FIELD_ACTIVATION_DATE]);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                errorMessage = string.Format(Msg.Error_License_Database_ServiceURL,
                                    license.WebServiceURL,
                                    IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage,
                                                45, INF);
            }
            return isRepaired;
        }

        /// <summary>
        /// Upgrade the server database.
        /// </summary>
        public string UpgradeDatabase(string serviceUrl, ERepairOptions repairOptions, 
                                        ref string errorMessage)
        {
            // The server's maintenance log is returned; it is empty on failure.
            string maintenanceLog = string.Empty;
            const string INF = "UpgradeDatabase";
            errorMessage = string.Empty;

            AdminLicenseClient license = new AdminLicenseClient();
            try
            {
                // An empty serviceUrl falls back to the current profile's URL, and credentials
                // come from the current profile.
                if (serviceUrl.Length != 0)
                    license.WebServiceURL = serviceUrl;
                else
                    license.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;
                SetupProxyServer(license, _proxyData,
                                 IsUtils.GetWSCredentialsFromWSP(this.CurrentWebServiceProfile));

                // Sends the client's SOFTWARE_VERSION and the chosen repair options. The server's
                // returned text becomes errorMessage, and the log comes back through the out
                // parameter.
                errorMessage = license.CheckDatabase(string.Empty,
                                    IsUtils.IsApp.SOFTWARE_VERSION,
                                    repairOptions,
                                    out maintenanceLog);
            }
            catch (Exception exc)
            {
                // An exception overwrites errorMessage with the URL and exception text, and
                // maintenanceLog stays empty.
                errorMessage = string.Format(Msg.Error_License_Database_ServiceURL,
                                    license.WebServiceURL,
                                    IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage,
                                                45, INF);
            }
            return maintenanceLog;
        }

        /// <summary>
        /// Download products from the server database.
        /// </summary>
        public string DownloadProducts(string serviceUrl, ref string errorMessage)
        {
            string maintenanceLog = string.Empty;
            const string INF = "DownloadProducts";
            errorMessage = string.Empty;

            AdminLicenseClient license = new AdminLicenseClient();
            try
            {
                // An empty serviceUrl falls back to the current profile's URL.
                if (serviceUrl.Length != 0)
                    license.WebServiceURL = serviceUrl;
                else
                    license.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;
                SetupProxyServer(license, _proxyData,
                                 IsUtils.GetWSCredentialsFromWSP(this.CurrentWebServiceProfile));

                // The same database check with ERepairOptions.NoRepair. Its returned text is
                // discarded, so errorMessage reports only exceptions.
                license.CheckDatabase(string.Empty,
                                    IsUtils.IsApp.SOFTWARE_VERSION,
                                    ERepairOptions.NoRepair,
                                    out maintenanceLog);
            }
            catch (Exception exc)
            {
                errorMessage = string.Format(Msg.Error_License_Database_ServiceURL,
                                    license.WebServiceURL,
                                    IsUtils.RemoveList(exc));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage,
                                                50, INF);
            }
            return maintenanceLog;
        }

        //***************************************************************
        // Methods to retrieve data from the database
        //***************************************************************
        #region DatabaseAccess

        //***************************************************************
        // GetFirstRecordId
        // Returns the id of the first record matching the filter.
        //***************************************************************
        private long GetFirstRecordId(QlmLicense license, string table,
                                      string filter, string idField)
        {
            string dataSet;
            string response = string.Empty;
            string message = string.Empty;
            ILicenseInfo licInfo;
            DataSet ds;

            // Returned when nothing matches, when the response fails to parse, or when an error
            // occurs.
            long recordId = -1;
            string query = string.Empty;

            try
            {
                // The id condition is formatted with idField and the starting value -1. It is used
                // alone when there is no filter, or appended to the filter.
                if (string.IsNullOrEmpty(filter))
                    query = string.Format(StringTable.Lookup(6700), idField, (object)recordId);
                else
                    query = string.Concat(filter, string.Format(StringTable.Lookup(6670), idField, (object)recordId));

                dataSet = string.Empty;
                // Limited to one row, so only the first matching id is fetched.
                license.ExecuteQueryWithLimit(string.Empty, table, query, 1, out dataSet, out response);
                licInfo = LicenseInfoFactory.GetInstance();
                message = string.Empty;
                IsUtils.IsApp.m_evtLog.DebugLog(string.Format(StringTable.Lookup(6892), response),
                                                65, StringTable.Lookup(6876));

                // The dataset is read only when the response parses successfully.
                if (license.ParseResults(response, ref licInfo, ref message))
                {
                    ds = DataSetUtils.FromXml(dataSet);
                    if ((ds != null) && (ds.Tables.Count > 0))
                    {
                        DataTable dt = ds.Tables[0];
                        if ((dt != null) && (dt.Rows.Count > 0))
                        {
                            // Taken from the first row's idField column and converted to long.
                            recordId = Convert.ToInt64(ds.Tables[0].Rows[0][idField]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry includes the built query, and the method still returns -1.
                string errorMessage = string.Format(StringTable.Lookup(6793), query, IsUtils.RemoveList(ex));
                IsUtils.IsApp.m_evtLog.ErrorLog(errorMessage, 70, StringTable.Lookup(6876));
            }
            return recordId;
        }

        //*******************************************************************
        // ExecuteQueryInBatches()
        //
        // Executes a query in pages and merges the results.
        //*******************************************************************
        private bool ExecuteQueryInBatches(QlmLicense license, string table, string query,
                                           out string dataSet, out string result)
        {
            DataSet dsMerged;
            string idField;
            ILicenseInfo licInfo;
            string message;
            bool success = false;

            result = string.Empty;
            dataSet = string.Empty;
            dsMerged = null;
            // The id column name comes from the string table, and one specific table uses a
            // different column name.
            idField = StringTable.Lookup(7640);

            if (string.Equals(table, StringTable.Lookup(7629)))
            {
                idField = StringTable.Lookup(3123);
            }

            long lastId = 0;
            // Looked up once before the loop and used in every batch condition.
            long firstId = GetFirstRecordId(license, table, query, idField);
            string batchQuery = string.Empty;
            try
            {
                do
                {
                    // Each pass rebuilds its query from the original, appending a joiner only when
                    // the original is non-empty.
                    batchQuery = query;
                    if (string.IsNullOrEmpty(batchQuery) == false)
                    {
                        batchQuery = string.Concat(batchQuery, StringTable.Lookup(3075));
                    }

                    // The first pass uses firstId. Later passes use the previous batch's last id
                    // together with firstId, then reset lastId to 0 so the loop ends unless this
                    // batch returns rows.
                    if (lastId == 0)
                    {
                        batchQuery = string.Concat(batchQuery,
                                        string.Format(StringTable.Lookup(3082), idField, (object)firstId));
                    }
                    else
                    {
                        batchQuery = string.Concat(batchQuery,
                                        string.Format(StringTable.Lookup(3297), idField, (object)lastId, (object)firstId));
                        lastId = 0;
                    }

                    // At most 10000 rows per batch. dataSet and result are overwritten by every
                    // call.
                    license.ExecuteQueryWithLimit(string.Empty, table, batchQuery, 10000, out dataSet, out result);

                    licInfo = LicenseInfoFactory.GetInstance();
                    IsUtils.IsApp.m_evtLog.DebugLog(string.Format(StringTable.Lookup(3274), result),
                                                    75, StringTable.Lookup(3201));
                    message = string.Empty;

                    // success becomes true once any batch parses, so a later failing batch does
                    // not turn it back to false.
                    if (license.ParseResults(result, ref licInfo, ref message))
                    {
                        success = true;
                        DataSet ds = DataSetUtils.FromXml(dataSet);
                        if ((ds != null) && (ds.Tables.Count > 0))
                        {
                            DataTable dt = ds.Tables[0];
                            if ((dt != null) && (dt.Rows.Count > 0))
                            {
                                int lastRow = ds.Tables[0].Rows.Count - 1;
                                // Unboxed as int, so idField values must be Int32. Any other type
                                // throws, and the loop stops in the catch below.
                                lastId = (int)ds.Tables[0].Rows[lastRow][idField];

                                // The first non-empty batch becomes the merge target, and later
                                // batches are merged into it.
                                if (dsMerged == null)
                                    dsMerged = ds;
                                else
                                    dsMerged.Merge(ds);
                            }
                        }
                        IsUtils.IsApp.m_evtLog.DebugLog(string.Format(StringTable.Lookup(3812)),
                                                        80, StringTable.Lookup(3201));
                    }
                }
                while (lastId > 0);

                // When no batch returned rows, dataSet keeps the raw text of the last batch
                // response.
                if (dsMerged != null)
                {
                    dataSet = DataSetUtils.ToXml(dsMerged);
                }
            }
            catch (Exception exc)
            {
                // Logged only. The caller receives the success value and the dataSet reached
                // before the exception.
                IsUtils.IsApp.m_evtLog.ExceptionLog(exc, StringTable.Lookup(438), 85, StringTable.Lookup(3201));
            }
            return success;
        }

        //*******************************************************************
        // GetLicenseObject()
        // Retrieves the object to use in the communication with the
        // web server for the current profile.
        //*******************************************************************
        public QlmLicense GetLicenseObject()
        {
            // The current profile must be set, because the overload dereferences it.
            return GetLicenseObject(this.CurrentWebServiceProfile);
        }
        
        //*******************************************************************
        // GetLicenseObject(WebServiceProfile wsp)
        // Retrieves the object to use in the communication with the
        // web server for the given profile.
        //*******************************************************************
        public QlmLicense GetLicenseObject(WebServiceProfile wsp)
        {
            // A new license object on every call; nothing is cached.
            QlmLicense license = QlmLicense.Create(false, string.Empty,
                                    string.Empty, string.Empty, false);

            // wsp must be non-null; it is dereferenced without a check.
            license.Owner = wsp.Owner;
            // The communication key serves as the web service password, and the admin key is set
            // separately.
            license.WebServicePassword = EncryptionKey.GetCommunicationKey(wsp);
            license.AdminEncryptionKey = EncryptionKey.GetAdminKey(wsp);
            license.WebServiceURL = wsp.ServiceURL;

            // Uses the global QlmProxyData.proxyData rather than this instance's _proxyData.
            SetupProxyServer(license, QlmProxyData.proxyData,
                                IsUtils.GetWSCredentialsFromWSP(wsp));
            return license;
        }

        //*******************************************************************
        // DsCustomers
        //  Cached customers.
        //*******************************************************************
        public DataSet DsCustomers
        {
            get
            {
                // Returns the cache as it is. It may be null while a refresh runs or after a
                // failed fetch.
                return _dsCustomers;
            }
            set
            {
                // Assigning does not change _dtCachedCustomersTime, so GetCustomersInfo may return
                // the assigned set while that stamp still matches the server.
                _dsCustomers = value;
            }
        }

        //*******************************************************************
        // RetrieveCustomers()
        //
        // Waits for the background retrieval of customers, up to the
        // customers load timeout, and returns the cached customers.
        //*******************************************************************
        public DataSet RetrieveCustomers()
        {
            try
            {
                // Polls every 500 ms. With the 60000 ms default that is at most 120 polls; after a
                // WaitAsync raise it is at most 600.
                int timeout = _lLoadCustomersTimeout;
                int waitPeriod = 500;
                int waited = 0;

                while (BackgroundWorkerUtils.IsBusy(m_retrieveCustomersWorker) && (waited < timeout))
                {
                    // Keeps the calling thread's message loop running between sleeps, so a window
                    // on that thread stays responsive while it waits.
                    Application.DoEvents();
                    Thread.Sleep(waitPeriod);
                    waited += waitPeriod;
                }
            }
            catch
            {
            }
            // Returns whatever is cached, which is null if the worker is still running after the
            // timeout or has failed.
            return _dsCustomers;
        }

        //*******************************************************************
        // IsRetrievingCustomers
        //
        // Checks whether the customers are still being retrieved
        //*******************************************************************
        public bool IsRetrievingCustomers
        {
            get
            {
                // Reports the worker's busy state, unlike KeepWaiting, which watches
                // _fCustomersRetriever.
                return BackgroundWorkerUtils.IsBusy(m_retrieveCustomersWorker);
            }
        }

        //*******************************************************************
        // LoadCustomersTimeout
        //
        // The query running when updating customer cache must be time limited.
        // This is the timeout for that query in milliseconds.
        //*******************************************************************
        public int LoadCustomersTimeout
        {
            get
            {
                return _lLoadCustomersTimeout;
            }
            set
            {
                // Later overwritten by a WaitAsync refresh and reset to 60000 when the worker
                // completes.
                _lLoadCustomersTimeout = value;
            }
        }

        //*******************************************************************
        // ServerInfo
        //  Property to retrieve or set _dbInfo
        //*******************************************************************
        public DbInfo ServerInfo
        {
            get
            {
                return _dbInfo;
            }
            set
            {
                // Replaces the timestamps used by the freshness checks until the next
                // InitServerInfo call.
                _dbInfo = value;
            }
        }

        #endregion

        //*******************************************************************
        // KeepWaiting()
        //  Waits for the customers retriever to finish, up to timeout.
        //*******************************************************************
        private bool KeepWaiting(int timeout)
        {
            // Sleep interval in milliseconds.
            const int WAIT_PERIOD = 500;
            int i = 0;

            // Returns true at once when no fetch is running.
            while (this._fCustomersRetriever == false)
            {
                System.Threading.Thread.Sleep(WAIT_PERIOD);
                i += WAIT_PERIOD;

                // Example with timeout 60000: i first exceeds it at 60500, after 121 sleeps, and
                // the method returns false.
                if (i > timeout)
                    return false;
            }

            return true;
        }

        //*******************************************************************
        // RefreshCustomerCache
        //  Refreshes cached customers. This method only has meaning when
        // running on the client. On the server cache is updated constantly.
        //*******************************************************************
        public void RefreshCustomerCache(EWaitForProcess wait)
        {
            // A WaitAsync refresh is already waiting. The cache is cleared and no new fetch is
            // started.
            if (m_aeRetrieveCustomers != null)
            {
                this._dsCustomers = null;
                return;
            }

            // If a worker is already running don't fire another thread.
            if (BackgroundWorkerUtils.IsBusy(m_retrieveCustomersWorker))
            {
                // Waits up to 60 s for the running worker. If it finishes in time, its result is
                // kept and no new fetch starts.
                if (this.KeepWaiting(DefaultLoadCustomersTimeout) == true)
                    return;

                // The worker did not finish in time: abort it and create a new one.
                BackgroundWorkerUtils.AbortWorkerThread(m_retrieveCustomersWorker);
                // A worker still running after the wait is aborted and disposed, and a new worker
                // is built with fresh handlers before the new fetch.
                m_retrieveCustomersWorker.Dispose();
                this.InitializeRetrieveCustomersBackgroundWorker();
            }

            // Clearing the cache forces GetCustomersInfo to ask the server instead of returning
            // cached data. Readers see null until the fetch completes.
            this._dsCustomers = null;

            // WaitSync fetches on the calling thread, and exceptions from GetCustomersInfo reach
            // the caller.
            if (wait == EWaitForProcess.WaitSync)
            {
                this._dsCustomers = GetCustomersInfo();
                return;
            }

            // The event is created before the worker starts, so DoWork finds it and sets it when
            // done.
            if (wait == EWaitForProcess.WaitAsync)
            {
                this._lLoadCustomersTimeout = DefaultLoadCustomersTimeout*5;
                m_aeRetrieveCustomers = new AutoResetEvent(false);
            }

            // Start this executing in another thread.
            m_retrieveCustomersWorker.RunWorkerAsync();

            // WaitAsync blocks this thread for up to 300000 ms, then clears the event whether or
            // not the worker has finished. DoNotWait returns right after starting the worker.
            if (wait == EWaitForProcess.WaitAsync)
            {
                this._lLoadCustomersTimeout = DefaultLoadCustomersTimeout*5;

                m_aeRetrieveCustomers.WaitOne(this._lLoadCustomersTimeout);
                m_aeRetrieveCustomers = null;
            }
        }

        //*******************************************************************
        // Query execution
        //*******************************************************************
        #region QueryExecution

        //***************************************************************
        // ExecuteQuery
        //***************************************************************
        public bool ExecuteQuery(string table, string query, 
                bool searchHistoricalData, bool searchActivationLog,
                bool getDataSetInBatches,
                out string dataSet, out string result)
        {
            QlmLicense license;
            bool success = false;

            dataSet = string.Empty;
            result = string.Empty;

            // An empty name, or the licenses or customers table name in any letter case, counts as
            // the default table.
            bool useDefaultTable = string.IsNullOrEmpty(table) ||
                                   (string.Compare(table, FIELDS_LICENSE.TABLE_NAME, true) == 0) ||
                                   (string.Compare(table, FIELDS_CUSTOMER.TABLE_NAME, true) == 0);

            if (useDefaultTable)
            {
                // Historical data takes priority. Every other default case, including a request
                // for the customers table, queries the licenses table.
                if (searchHistoricalData == true)
                {
                    table = FIELDS_HISTORICAL.TABLE_NAME;
                }
                else if (searchActivationLog == true)
                {
                    table = FIELDS_LICENSE.TABLE_NAME;
                }
                else
                    table = FIELDS_LICENSE.TABLE_NAME;
            }

            try
            {
                // Built here rather than through GetLicenseObject, so only the URL and admin key
                // are set, together with the global proxy data and the profile's credentials.
                license = QlmLicense.Create(false, string.Empty, string.Empty, string.Empty, false);

                license.WebServiceURL = this.CurrentWebServiceProfile.ServiceURL;
                license.AdminEncryptionKey = this.AdminEncryptionKey;

                SetupProxyServer(license, QlmProxyData.proxyData,
                                 IsUtils.GetWSCredentialsFromWSP(this.CurrentWebServiceProfile));

                // Writes the query text and table name to the debug log.
                IsUtils.IsApp.m_evtLog.DebugLog(
                    string.Format("ExecuteQuery, AfterGetCnn (q,fullnm from) = {0}, {1}", query, table),
                    55, Msg.Query_Execution_Failed_Title);

                // The batch helper's own success result is not used; success below reflects only
                // the absence of exceptions.
                if (getDataSetInBatches)
                    ExecuteQueryInBatches(license, table, query, out dataSet, out result);
                else
                    license.ExecuteQuery(string.Empty, table, query, out dataSet, out result);

                success = true;
            }

            catch (Exception exc)
            {
                // On failure, result is replaced by a message built from the query, the exception
                // text, and whatever result and dataSet held.
                string msg = Msg.Query_Execution_Failed;
                object[] oArr = new object[4] {
                    (object) query, (object) IsUtils.RemoveList(exc),
                    (object) result, (object) dataSet };

                result = string.Format(msg, oArr);
                IsUtils.IsApp.m_evtLog.ErrorLog(result, 60, Msg.Query_Execution_Failed_Title);
            }
            return success;
        }

        #endregion

        /// <summary>
        /// Selects how RefreshCustomerCache runs a customer fetch.
        /// </summary>
        public enum EWaitForProcess
        {
            /// <summary>
            /// Fetches on the calling thread and returns when the fetch is done.
            /// </summary>
            WaitSync=0,
            /// <summary>
            /// Starts the worker, then blocks for up to 300000 ms until the worker signals.
            /// </summary>
            WaitAsync=1,
            /// <summary>
            /// Starts the worker and returns at once; the same happens for any value other than the
            /// two above.
            /// </summary>
            DoNotWait=2
        }
    }
}
