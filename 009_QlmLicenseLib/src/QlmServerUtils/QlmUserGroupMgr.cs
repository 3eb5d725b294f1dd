/*
 * Holds user group (affiliate) definitions, meaning permission flags, key limits, issued-key
 * counters and defaults, in an in-memory list. It moves that list between an XML file or string, a
 * serialized DataSet and the Affiliates database table. Loaders fill the shared _userGroups list
 * and stamp LastUpdate, and the two SaveToXml overloads write an affiliates/affiliate XML tree.
 * TransferAffiliatesToDb reconciles the list with the table group by group: it inserts new groups,
 * deletes groups flagged Deleted and updates changed ones, and passes an audit trail record for
 * each of these to the audit manager. Each table-adapter call builds its own adapter and points it
 * at the context's connection string when one is set. Logging is gated by a static bit mask that
 * constructors overwrite.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Globalization;

using IsUtils;
using CalneLio;
using QlmLicenseLib;
using QlmServerHelper;

namespace QlmServerUtils
{
    //------------------------------------------------------------
    /// <summary>
    /// Class to manage usergroups
    /// </summary>
    //------------------------------------------------------------
    public class QlmUserGroupMgr
    {
        #region ------------------ application definitions -----------------
        /// <summary>
        /// Name used as the event source and category by the instance LogEvent calls in this class,
        /// and as the module tag for the exceptions written in the XML loaders. Events 80 and 85
        /// logged here carry it, so it identifies these messages in the event log table.
        /// </summary>
        private const string MODULE = "QlmUserGroupMgr";
        /// <summary>
        /// Static, so one value is shared by every instance and by the static LogEvent overload. It
        /// is a bit mask: an event is logged only when all bits of its type are set here. With 3
        /// (binary 011), a type whose value is 2 passes because 3 &amp; 2 = 2, while a type whose
        /// value is 4 is dropped because 3 &amp; 4 = 0.
        /// </summary>
        public static int loggingLevel = 3;   // default
        #endregion

        #region ------------------- fields ---------------------------
        /// <summary>
        /// Supplies the connection string and the calling user for audit records. It may be null:
        /// the adapters then keep whatever connection string they were built with, and
        /// DbFindAffiliate leaves the group's ConnectionString unset.
        /// </summary>
        private QlmContext qlmContext=null;                             //qlmContext
        /// <summary>
        /// Working copy of the groups. Loaders fill it, AddAffiliate, DeleteAffiliate and the live
        /// UserGroups list edit it, SaveToXml writes it, and TransferAffiliatesToDb pushes it to
        /// the table. It is never reassigned, so it is never null, and nothing here stops two
        /// groups with the same ID from being added.
        /// </summary>
        private List<QlmUserGroup> _userGroups = new List<QlmUserGroup>();   // usergroup container
        
        /// <summary>
        /// Stays MinValue until a loader succeeds. LoadFromDb, LoadFromDataSet and
        /// LoadFromXmlDocument then set it to DateTime.UtcNow, so a caller can compare it with
        /// another UTC time to see whether the list has been filled since.
        /// </summary>
        private DateTime _lastUpdate = DateTime.MinValue;               // last update datetime
 
        #endregion

        #region ------------------- c'tor/d'tor ---------------------------
        
        //------------------------------------------------------------
        /// <summary>
        /// C'tor
        /// </summary>
        //------------------------------------------------------------
        public QlmUserGroupMgr(QlmContext qlmContext)
        {
            // A null context is accepted. Every database method then uses the adapter's built-in
            // connection, and the logging level stays at its current static value.
            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                // Writes the shared static field, so the most recently constructed manager that
                // has a context decides the logging level for all instances and for the static
                // LogEvent overload.
                loggingLevel = qlmContext.LoggingLevel;
            }
        }

        #endregion

        #region ------------------- properties ---------------------------

        //------------------------------------------------------------
        /// <summary>
        /// LastUpdate
        /// </summary>
        //------------------------------------------------------------
        public DateTime LastUpdate
        {
            // Plain read/write access to _lastUpdate. The loaders in this class always store UTC,
            // but a caller may set any value, and no check ties it to the list's contents.
            set
            {
                _lastUpdate = value;
            }

            get
            {
                return _lastUpdate;
            }
        }

        #endregion

        #region ---------- database read and write methods -------------

        //------------------------------------------------------------
        /// <summary>
        /// DbGetAllAfilliates from  database AffiliatesDsTableAdapters.AffiliatesTableAdapter
        /// </summary>
        /// <returns>returns list of usergroups</returns>
        //------------------------------------------------------------
        public DataSet DbGetAllAfilliates()
        {
            // A fresh adapter is made for each call, and no connection or adapter is kept between
            // calls. Without a usable context the adapter's own default connection string is used.
            AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            // Loads every affiliate row in one query into a typed table. An exception from the
            // database is not caught here and reaches the caller.
            AffiliatesDs.AffiliatesDataTable dt = adapter.GetAllAffiliates();
            // An empty table does not produce an empty DataSet. It logs information event 80 and
            // returns null, so callers must test for null before reading Tables.
            if (dt.Rows.Count > 0)
            {
                IDataReader dr = dt.CreateDataReader();
                DataSet ds = new DataSet();
                // The rows are copied into an array in table order, and Merge then builds a table
                // in the new DataSet from those rows' schema and adds their data, giving a DataSet
                // holding every affiliate row.
                DataRow[] drs = new DataRow[dt.Rows.Count];
                int i = 0;
                foreach (DataRow rec in dt.Rows)
                {
                    drs[i] = rec;
                    i++;
                }
                ds.Merge(drs);

                return ds;
            }
            else
            {
                // Reached only when the query returns no rows. Like every LogEvent call, it is
                // written only when loggingLevel contains the bits of the Information type.
                LogEvent(MODULE, 80, QlmApp.EventType.Information, MODULE, "", "No records found."); 
            }
            return null;
        }

        //------------------------------------------------------------
        /// <summary>
        /// ResetNumKeysIssues
        /// </summary>
        //------------------------------------------------------------
        public bool ResetNumKeysIssues()
        {
            AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            // InitializeNumKeysIssued returns the number of affected rows. The result is true when
            // at least one row was changed, and false for an empty table. Database exceptions are
            // not caught.
            return (adapter.InitializeNumKeysIssued() > 0);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// DbFindAffiliate from database AffiliatesDsTableAdapters.AffiliatesTableAdapter
        /// </summary>
        /// <param name="affiliateID"></param>
        /// <returns></returns>
        //---------------------------------------------------------------------
        public QlmUserGroup DbFindAffiliate(string affiliateID)
        {
            QlmUserGroup aff = null;

            // A null or empty ID returns null without a query. A whitespace-only ID such as three
            // spaces is not empty, so it passes this check, is trimmed to an empty string and is
            // still queried.
            if (string.IsNullOrEmpty(affiliateID)) return aff;
            affiliateID = affiliateID.Trim();

            AffiliatesDsTableAdapters.AffiliatesTableAdapter dataAdapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                dataAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            AffiliatesDs.AffiliatesDataTable affiliateTable = new AffiliatesDs.AffiliatesDataTable();
            // Fills a new typed table with the rows matching the trimmed ID. If several rows
            // match, only the first is used below.
            dataAdapter.FillByAffiliateID(affiliateTable, affiliateID);

            if (affiliateTable.Rows.Count > 0)
            {
                AffiliatesDs.AffiliatesRow affiliateRow = (AffiliatesDs.AffiliatesRow)affiliateTable.Rows[0];

                // A null MaxActivationsPerKey column becomes 1000, passed in the reactivation slot
                // of the constructor.
                long defaultReactivations = 1000;
                if (!affiliateRow.IsMaxActivationsPerKeyNull())
                {
                    defaultReactivations = affiliateRow.MaxActivationsPerKey;
                }

                // A null default expiry duration becomes -1.
                long defExpiryDuration = -1;
                if (!affiliateRow.IsDefaultExpiryDurationNull())
                {
                    defExpiryDuration = affiliateRow.DefaultExpiryDuration;
                }

                // A null maximum expiry date becomes DateTime.MinValue.
                DateTime maxExpiryDate = DateTime.MinValue;
                if (!affiliateRow.IsMaxExpiryDateNull())
                {
                    maxExpiryDate = affiliateRow.MaxExpiryDate;
                }

                // A null default maintenance plan becomes 365.
                long defMaintenancePlan = 365;
                if (!affiliateRow.IsDefaultMaintenancePlanNull())
                {
                    defMaintenancePlan = affiliateRow.DefaultMaintenancePlan;
                }

                // CanSeeAllData and CanEditLicense below default to false when null, CanSendMail
                // to true and MaintenancePlanEnabledByDefault to false. Searches and
                // EmailTemplates become empty strings, never null.
                bool canSeeAllData = false;
                if (!affiliateRow.IsCanSeeAllDataNull())
                {
                    canSeeAllData = affiliateRow.CanSeeAllData;
                }

                bool canEditLicense = false;
                if (!affiliateRow.IsCanEditLicenseNull())
                {
                    canEditLicense = affiliateRow.CanEditLicense;
                }

                bool canSendMail = true;
                if (!affiliateRow.IsCanSendMailNull())
                {
                    canSendMail = affiliateRow.CanSendMail;
                }

                bool maintenancePlanEnabledByDefault = false;
                if (!affiliateRow.IsMaintenancePlanEnabledByDefaultNull())
                {
                    maintenancePlanEnabledByDefault = affiliateRow.MaintenancePlanEnabledByDefault;
                }

                string searches = string.Empty;
                if (!affiliateRow.IsSearchesNull())
                {
                    searches = affiliateRow.Searches;
                }

                string emailTemplates = string.Empty;
                if (!affiliateRow.IsEmailTemplatesNull())
                {
                    emailTemplates = affiliateRow.EmailTemplates;
                }

                // The row ID is passed twice, as ID and as name. Null limit columns become -1 and
                // null issued counters become 0. Null permission flags become true, except delete
                // keys, delete customers, generic license, analytics, all organizations, mobile
                // app and encryption keys, which become false. The argument order must match the
                // QlmUserGroup constructor, which CreateAffiliate and LoadFromXmlDocument also
                // call.
                aff = new QlmUserGroup(qlmContext,
                                                affiliateRow.AffiliateID,
                                                affiliateRow.AffiliateID,
                                                (affiliateRow.IsMaxEvalKeysPerComputerIDNull()) ? -1 : affiliateRow.MaxEvalKeysPerComputerID,
                                                (affiliateRow.IsMaxPermKeysPerComputerIDNull()) ? -1 : affiliateRow.MaxPermKeysPerComputerID,
                                                (affiliateRow.IsMaxTotalKeysNull()) ? -1 : affiliateRow.MaxTotalKeys,
                                                (affiliateRow.IsNumKeysIssuedNull()) ? 0 : affiliateRow.NumKeysIssued,
                                                (affiliateRow.IsProductsNull()) ? string.Empty : affiliateRow.Products,
                                                (affiliateRow.IsCanCreateKeysNull()) ? true : affiliateRow.CanCreateKeys,
                                                (affiliateRow.IsCanActivateKeysNull()) ? true : affiliateRow.CanActivateKeys,
                                                (affiliateRow.IsCanReleaseKeysNull()) ? true : affiliateRow.CanReleaseKeys,
                                                (affiliateRow.IsCanDeleteKeysNull()) ? false : affiliateRow.CanDeleteKeys,
                                                (affiliateRow.IsCanRevokeKeysNull()) ? true : affiliateRow.CanRevokeKeys,
                                                (affiliateRow.IsCanRenewSubscriptionNull()) ? true : affiliateRow.CanRenewSubscription,
                                                (affiliateRow.IsCanCreateCustomersNull()) ? true : affiliateRow.CanCreateCustomers,
                                                (affiliateRow.IsCanDeleteCustomersNull()) ? false : affiliateRow.CanDeleteCustomers,
                                                (affiliateRow.IsCanExportKeysNull()) ? true : affiliateRow.CanExportKeys,
                                                defaultReactivations,
                                                (affiliateRow.IsCanSetExpiryDurationNull()) ? true : affiliateRow.CanSetExpiryDuration,
                                                defExpiryDuration,
                                                (affiliateRow.IsCanSetExpiryDateNull()) ? true : affiliateRow.CanSetExpiryDate,
                                                (affiliateRow.IsCanSetMaintenancePlanNull()) ? true : affiliateRow.CanSetMaintenancePlan,
                                                defMaintenancePlan,
                                                (affiliateRow.IsCanSetGenericLicenseNull()) ? false : affiliateRow.CanSetGenericLicense,
                                                canSeeAllData,
                                                canEditLicense,
                                                maintenancePlanEnabledByDefault,
                                                canSendMail,
                                                searches,
                                                emailTemplates,
                                                (affiliateRow.IsMaxPermKeysNull()) ? -1 : affiliateRow.MaxPermKeys,
                                                (affiliateRow.IsMaxTrialKeysNull()) ? -1 : affiliateRow.MaxTrialKeys,
                                                (affiliateRow.IsMinTrialDurationNull()) ? -1 : affiliateRow.MinTrialDuration,
                                                (affiliateRow.IsMaxTrialDurationNull()) ? -1 : affiliateRow.MaxTrialDuration,
                                                (affiliateRow.IsMaxActivationsInKeyNull()) ? -1 : affiliateRow.MaxActivationsInKey,
                                                (affiliateRow.IsMaxKeysPerCustomerNull()) ? -1 : affiliateRow.MaxKeysPerCustomer,
                                                (affiliateRow.IsCanSetFloatingSeatsNull()) ? true : affiliateRow.CanSetFloatingSeats,
                                                (affiliateRow.IsCanSetFeaturesNull()) ? true : affiliateRow.CanSetFeatures,
                                                (affiliateRow.IsCanSetProductPropertiesNull()) ? true : affiliateRow.CanSetProductProperties,
                                                (affiliateRow.IsMaxExpiryDateNull()) ? DateTime.MinValue : affiliateRow.MaxExpiryDate,
                                                (affiliateRow.IsMaxSubscriptionKeysNull()) ? -1 : affiliateRow.MaxSubscriptionKeys,
                                                (affiliateRow.IsCustomerIDNull()) ? -1 : affiliateRow.CustomerID,
                                                (affiliateRow.IsNumPermKeysIssuedNull()) ? 0 : affiliateRow.NumPermKeysIssued,
                                                (affiliateRow.IsNumTrialKeysIssuedNull()) ? 0 : affiliateRow.NumTrialKeysIssued,
                                                (affiliateRow.IsNumSubscriptionKeysIssuedNull()) ? 0 : affiliateRow.NumSubscriptionKeysIssued,
                                                (affiliateRow.IsCanViewAnalyticsNull()) ? false : affiliateRow.CanViewAnalytics,
                                                (affiliateRow.IsCanSeeAllOrganizationsNull()) ? false : affiliateRow.CanSeeAllOrganizations,
                                                (affiliateRow.IsCanLoginToMobileAppNull()) ? false : affiliateRow.CanLoginToMobileApp,
                                                (affiliateRow.IsCanAccessLicenseServerEncryptionKeysNull()) ? false : affiliateRow.CanAccessLicenseServerEncryptionKeys);
                
				// Patch for 0041142: Trial key limiting does not work in Master Portal
				if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
				{
					// The returned group keeps the context's connection string. It stays unset
					// when the context is null or has an empty connection string.
					aff.ConnectionString = qlmContext.ConnectionString;
				}
            }
            // Null when the ID was empty or no row matched, otherwise a newly built group. It is
            // not added to _userGroups.
            return aff;
        }
        
        //------------------------------------------------------------
        /// <summary>
        /// DbFindAffiliate by CustomerID
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        public string DbFindAffiliate(int customerID)
        {
            string affiliateID = string.Empty;

            AffiliatesDsTableAdapters.AffiliatesTableAdapter dataAdapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                dataAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            // A negative customer ID returns an empty string without a query. Zero and positive
            // IDs are looked up.
            if (customerID >= 0)
            {
                AffiliatesDs.AffiliatesDataTable affiliateTable = dataAdapter.GetAffiliateByCustomerID(customerID);
                if (affiliateTable != null && affiliateTable.Rows.Count > 0)
                {
                    AffiliatesDs.AffiliatesRow affiliateRow = (AffiliatesDs.AffiliatesRow)affiliateTable.Rows[0];
                    // Returns the first matching row's AffiliateID exactly as stored, without
                    // trimming.
                    return affiliateRow.AffiliateID; 
                }
            }
            // Not found and negative input both give an empty string, so a caller cannot tell them
            // apart.
            return string.Empty;
        }

        //------------------------------------------------------------
        /// <summary>
        /// DbDeleteAllAffiliates from database
        /// </summary>
        //------------------------------------------------------------
        public void DbDeleteAllAffiliates()
        {
            AffiliatesDsTableAdapters.AffiliatesTableAdapter dataAdapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                dataAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            // Removes all rows from the Affiliates table and leaves _userGroups untouched. A later
            // TransferAffiliatesToDb finds no rows and re-adds every group in the list that is not
            // flagged Deleted.
            dataAdapter.DeleteAllAffiliates();
        }

        //------------------------------------------------------------
        /// <summary>
        /// DbGetNextAffiliateID from database AffiliatesDsTableAdapters.AffiliatesTableAdapter
        /// </summary>
        /// <returns></returns>
        //------------------------------------------------------------
        public int DbGetNextAffiliateID()
        {
            AffiliatesDsTableAdapters.AffiliatesTableAdapter dataAdapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                dataAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }


            // The scalar from GetLastAffiliateID is turned into text and then parsed. For "41" the
            // method returns 42, and an empty string returns 0. Text that is not a number, such as
            // "abc", makes Convert.ToInt32 throw FormatException, which is not caught here.
            string val = dataAdapter.GetLastAffiliateID().ToString();
            if (val.Length > 0)
            {
                return (Convert.ToInt32(val) + 1);
            }
            return 0;
        }

        //------------------------------------------------------------
        /// <summary>
        /// DbAddUserGroup to database AffiliatesDsTableAdapters.AffiliatesTableAdapter
        /// </summary>
        /// <param name="affiliate"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        public int DbAddUserGroup(QlmUserGroup affiliate)
        {
            // Inserts one group and returns the adapter's affected-row count.
            // TransferAffiliatesToDb treats exactly 1 as success and only then writes an audit
            // record.
            AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            // The trimmed ID goes in as both ID and name, so a null AffiliateID throws
            // NullReferenceException and no row is written. Only the total NumKeysIssued counter
            // is stored. The permanent, trial and subscription issued counters are not among the
            // arguments.
            return adapter.AddAffiliate(affiliate.AffiliateID.Trim(),
                                        affiliate.AffiliateID.Trim(),
                                        affiliate.MaxEvalKeysPerComputerID,
                                        affiliate.MaxPermKeysPerComputerID,
                                        affiliate.MaxTotalKeys,
                                        affiliate.NumKeysIssued,
                                        affiliate.Products,
                                        affiliate.CanCreateKeys,
                                        affiliate.CanActivateKeys,
                                        affiliate.CanReleaseKeys,
                                        affiliate.CanDeleteKeys,
                                        affiliate.CanRevokeKeys,
                                        affiliate.CanRenewSubscription,
                                        affiliate.CanCreateCustomers,
                                        affiliate.CanDeleteCustomers,
                                        affiliate.CanExportKeys,
                                        affiliate.MaxReactivationsPerKey,
                                        affiliate.CanSetExpiryDuration,
                                        affiliate.DefaultExpiryDuration,
                                        affiliate.CanSetExpiryDate,
                                        affiliate.CanSetMaintenancePlan,
                                        affiliate.DefaultMaintenancePlanDuration,
                                        affiliate.CanSetGenericLicense,
                                        affiliate.CanSeeAllData,
                                        affiliate.CanEditLicense,
                                        affiliate.MaintenancePlanEnabledByDefault,
                                        affiliate.CanSendMail,
                                        affiliate.Searches,
                                        affiliate.EmailTemplates,
                                        affiliate.MaxPermKeys,
                                        affiliate.MaxTrialKeys,
                                        affiliate.MinTrialDuration,
                                        affiliate.MaxTrialDuration,
                                        affiliate.MaxActivationsInKey,
                                        affiliate.MaxKeysPerCustomer,
                                        affiliate.CanSetFloatingSeats,
                                        affiliate.CanSetFeatures, 
                                        affiliate.CanSetProductProperties,
                                        affiliate.MaxExpiryDate,
                                        affiliate.MaxSubscriptionKeys,
                                        affiliate.CustomerID,  // default could be -1 if not set
                                        affiliate.CanViewAnalytics,
                                        affiliate.CanSeeAllOrganizations,
                                        affiliate.CanLoginToMobileApp,
                                        affiliate.CanAccessLicenseServerEncryptionKeys
                                       );
        }

        //------------------------------------------------------------
        /// <summary>
        /// DbUpdateUserGroup in database AffiliatesDsTableAdapters.AffiliatesTableAdapter
        /// </summary>
        /// <param name="affiliate"></param>
        //------------------------------------------------------------
        public void DbUpdateUserGroup(QlmUserGroup affiliate)
        {
            // Exceptions from the adapter are caught and logged, not rethrown, so the caller gets
            // no signal that the update failed.
            try
            {
                AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
                if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }


                // The argument order differs from AddAffiliate: CanRevokeKeys comes after
                // CanSetGenericLicense. It must follow UpdateAffiliate's parameter list, so keep
                // the order when adding fields. The ID goes in trimmed twice and then once more as
                // stored.
                adapter.UpdateAffiliate(affiliate.AffiliateID.Trim(),
                                        affiliate.AffiliateID.Trim(),
                                        affiliate.MaxEvalKeysPerComputerID,
                                        affiliate.MaxPermKeysPerComputerID,
                                        affiliate.MaxTotalKeys,
                                        affiliate.NumKeysIssued,
                                        affiliate.Products,
                                        affiliate.CanCreateKeys,
                                        affiliate.CanActivateKeys,
                                        affiliate.CanReleaseKeys,
                                        affiliate.CanDeleteKeys,
                                        affiliate.CanRenewSubscription,
                                        affiliate.CanCreateCustomers,
                                        affiliate.CanDeleteCustomers,
                                        affiliate.CanExportKeys,
                                        affiliate.MaxReactivationsPerKey,
                                        affiliate.CanSetExpiryDuration,
                                        affiliate.DefaultExpiryDuration,
                                        affiliate.CanSetExpiryDate,
                                        affiliate.CanSetMaintenancePlan,
                                        affiliate.DefaultMaintenancePlanDuration,
                                        affiliate.CanSetGenericLicense,
                                        affiliate.CanRevokeKeys,
                                        affiliate.CanSeeAllData,
                                        affiliate.CanEditLicense,
                                        affiliate.MaintenancePlanEnabledByDefault,
                                        affiliate.CanSendMail,
                                        affiliate.Searches,
                                        affiliate.EmailTemplates,
                                        affiliate.MaxPermKeys,
                                        affiliate.MaxTrialKeys,
                                        affiliate.MinTrialDuration,
                                        affiliate.MaxTrialDuration,
                                        affiliate.MaxActivationsInKey,
                                        affiliate.MaxKeysPerCustomer,
                                        affiliate.CanSetFloatingSeats,
                                        affiliate.CanSetFeatures,
                                        affiliate.CanSetProductProperties,
                                        affiliate.MaxExpiryDate,
                                        affiliate.MaxSubscriptionKeys,
                                        affiliate.CustomerID,
                                        affiliate.CanViewAnalytics,
                                        affiliate.CanSeeAllOrganizations,
                                        affiliate.CanLoginToMobileApp,
                                        affiliate.CanAccessLicenseServerEncryptionKeys,
                                        affiliate.AffiliateID
                                       );
            }
            catch (Exception e)
            {
                // Logged as event 85 with the exception message and the Information type, so it is
                // recorded only when loggingLevel includes the Information bits.
                LogEvent(MODULE, 85, QlmApp.EventType.Information, MODULE + ".DbUpdateUserGroup", "", e.Message);
            }
        }

        //------------------------------------------------------------
        /// <summary>
        /// AreDifferent - compare member against a DataRow
        /// </summary>
        /// <param name="affiliate"></param>
        /// <param name="drow"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        public bool AreDifferent(QlmUserGroup affiliate, AffiliatesDs.AffiliatesRow drow, StringBuilder sb)
        {
            // Compares every field of the group with the row and does not stop at the first
            // difference, so sb ends up listing all of them. A null column is compared as -1 for
            // numbers, an empty string for text, MinValue for the date and a per-field default for
            // flags. Each difference adds a line through AppendChange and sets changed.
            bool changed = false;

            // Example: with a group value of 730 and a null column, the row side is -1, so the
            // line "DefaultMaintenancePlanDuration - Old Value: -1, New Value: 730" is appended.
            if (affiliate.DefaultMaintenancePlanDuration != ((drow.IsDefaultMaintenancePlanNull())
                                                            ? -1 : drow.DefaultMaintenancePlan)) { AppendChange("DefaultMaintenancePlanDuration", affiliate.DefaultMaintenancePlanDuration, ((drow.IsDefaultMaintenancePlanNull())
                                                            ? -1 : drow.DefaultMaintenancePlan), sb, ref changed); }
            if (affiliate.MaxEvalKeysPerComputerID != ((drow.IsMaxEvalKeysPerComputerIDNull())
                                                            ? -1 : drow.MaxEvalKeysPerComputerID)) { AppendChange("MaxEvalKeysPerComputerID", affiliate.MaxEvalKeysPerComputerID, ((drow.IsMaxEvalKeysPerComputerIDNull())
                                                            ? -1 : drow.MaxEvalKeysPerComputerID), sb, ref changed); }
            if (affiliate.MaxPermKeysPerComputerID != ((drow.IsMaxPermKeysPerComputerIDNull())
                                                            ? -1 : drow.MaxPermKeysPerComputerID)) { AppendChange("MaxPermKeysPerComputerID", affiliate.MaxPermKeysPerComputerID, ((drow.IsMaxPermKeysPerComputerIDNull())
                                                            ? -1 : drow.MaxPermKeysPerComputerID), sb, ref changed); }
            if (affiliate.MaxTotalKeys != ((drow.IsMaxTotalKeysNull())
                                                ? -1 : drow.MaxTotalKeys)) { AppendChange("MaxTotalKeys", affiliate.MaxTotalKeys, ((drow.IsMaxTotalKeysNull())
                                                            ? -1 : drow.MaxTotalKeys), sb, ref changed); }
            // String comparison with != is ordinal and case-sensitive, so "A;B" and "a;b" count as
            // a change.
            if (affiliate.Products != ((drow.IsProductsNull())
                                                ? string.Empty : drow.Products)) { AppendChange("Products", affiliate.Products, ((drow.IsProductsNull())
                                                            ? string.Empty : drow.Products), sb, ref changed); }

            // The pattern "IsNull || value" treats a null column as true. A group with
            // CanCreateKeys false against a null column is therefore reported as a change.
            if (affiliate.CanCreateKeys != ((drow.IsCanCreateKeysNull()) || drow.CanCreateKeys)) { AppendChange("CanCreateKeys", affiliate.CanCreateKeys, ((drow.IsCanCreateKeysNull()) || drow.CanCreateKeys), sb, ref changed); }
            if (affiliate.CanActivateKeys != ((drow.IsCanActivateKeysNull()) || drow.CanActivateKeys)) { AppendChange("CanActivateKeys", affiliate.CanActivateKeys, ((drow.IsCanActivateKeysNull()) || drow.CanActivateKeys), sb, ref changed); }
            if (affiliate.CanReleaseKeys != ((drow.IsCanReleaseKeysNull()) || drow.CanReleaseKeys)) { AppendChange("CanReleaseKeys", affiliate.CanReleaseKeys, ((drow.IsCanReleaseKeysNull()) || drow.CanReleaseKeys), sb, ref changed); }
            // The pattern "IsNull ? false : value" treats a null column as false, so a group value
            // of false matches a null column here.
            if (affiliate.CanDeleteKeys != ((drow.IsCanDeleteKeysNull()) ? false : drow.CanDeleteKeys)) { AppendChange("CanDeleteKeys", affiliate.CanDeleteKeys, ((drow.IsCanDeleteKeysNull()) ? false : drow.CanDeleteKeys), sb, ref changed); }
            if (affiliate.CanRenewSubscription != ((drow.IsCanRenewSubscriptionNull()) || drow.CanRenewSubscription)) { AppendChange("CanRenewSubscription", affiliate.CanRenewSubscription, ((drow.IsCanRenewSubscriptionNull()) || drow.CanRenewSubscription), sb, ref changed); }
            if (affiliate.CanCreateCustomers != ((drow.IsCanCreateCustomersNull()) || drow.CanCreateCustomers)) { AppendChange("CanCreateCustomers", affiliate.CanCreateCustomers, ((drow.IsCanCreateCustomersNull()) || drow.CanCreateCustomers), sb, ref changed); }
            if (affiliate.CanDeleteCustomers != ((drow.IsCanDeleteCustomersNull()) ? false : drow.CanDeleteCustomers)) { AppendChange("CanDeleteCustomers", affiliate.CanDeleteCustomers, ((drow.IsCanDeleteCustomersNull()) ? false : drow.CanDeleteCustomers), sb, ref changed); }
            if (affiliate.CanExportKeys != ((drow.IsCanExportKeysNull()) || drow.CanExportKeys)) { AppendChange("CanExportKeys", affiliate.CanExportKeys, ((drow.IsCanExportKeysNull()) || drow.CanExportKeys), sb, ref changed); }
            if (affiliate.MaxReactivationsPerKey != ((drow.IsMaxActivationsPerKeyNull()) ? -1 : drow.MaxActivationsPerKey)) { AppendChange("MaxReactivationsPerKey", affiliate.MaxReactivationsPerKey, ((drow.IsMaxActivationsPerKeyNull()) ? -1 : drow.MaxActivationsPerKey), sb, ref changed); }
            if (affiliate.CanSetExpiryDuration != ((drow.IsCanSetExpiryDurationNull()) || drow.CanSetExpiryDuration)) { AppendChange("CanSetExpiryDuration", affiliate.CanSetExpiryDuration, ((drow.IsCanSetExpiryDurationNull()) || drow.CanSetExpiryDuration), sb, ref changed); }
            if (affiliate.DefaultExpiryDuration != ((drow.IsDefaultExpiryDurationNull()) ? -1 : drow.DefaultExpiryDuration)) { AppendChange("DefaultExpiryDuration", affiliate.DefaultExpiryDuration, ((drow.IsDefaultExpiryDurationNull()) ? -1 : drow.DefaultExpiryDuration), sb, ref changed); }
            if (affiliate.CanSetExpiryDate != ((drow.IsCanSetExpiryDateNull()) || drow.CanSetExpiryDate)) { AppendChange("CanSetExpiryDate", affiliate.CanSetExpiryDate, ((drow.IsCanSetExpiryDateNull()) || drow.CanSetExpiryDate), sb, ref changed); }
            if (affiliate.CanSetMaintenancePlan != ((drow.IsCanSetMaintenancePlanNull()) || drow.CanSetMaintenancePlan)) { AppendChange("CanSetMaintenancePlan", affiliate.CanSetMaintenancePlan, ((drow.IsCanSetMaintenancePlanNull()) || drow.CanSetMaintenancePlan), sb, ref changed); }
            if (affiliate.MaintenancePlanEnabledByDefault != ((drow.IsMaintenancePlanEnabledByDefaultNull()) ? false : drow.MaintenancePlanEnabledByDefault)) { AppendChange("MaintenancePlanEnabledByDefault", affiliate.MaintenancePlanEnabledByDefault, ((drow.IsMaintenancePlanEnabledByDefaultNull()) ? false : drow.MaintenancePlanEnabledByDefault), sb, ref changed); }
            if (affiliate.CanSetGenericLicense != ((drow.IsCanSetGenericLicenseNull()) ? false : drow.CanSetGenericLicense)) { AppendChange("CanSetGenericLicense", affiliate.CanSetGenericLicense, ((drow.IsCanSetGenericLicenseNull()) ? false : drow.CanSetGenericLicense), sb, ref changed); }
            if (affiliate.CanRevokeKeys != ((drow.IsCanRevokeKeysNull()) || drow.CanRevokeKeys)) { AppendChange("CanRevokeKeys", affiliate.CanRevokeKeys, ((drow.IsCanRevokeKeysNull()) || drow.CanRevokeKeys), sb, ref changed); }
            if (affiliate.CanSeeAllData != ((drow.IsCanSeeAllDataNull()) ? false : drow.CanSeeAllData)) { AppendChange("CanSeeAllData", affiliate.CanSeeAllData, ((drow.IsCanSeeAllDataNull()) ? false : drow.CanSeeAllData), sb, ref changed); }
            if (affiliate.CanEditLicense != ((drow.IsCanEditLicenseNull()) || drow.CanEditLicense)) { AppendChange("CanEditLicense", affiliate.CanEditLicense, ((drow.IsCanEditLicenseNull()) || drow.CanEditLicense), sb, ref changed); }
            if (affiliate.CanSendMail != ((drow.IsCanSendMailNull()) || drow.CanSendMail)) { AppendChange("CanSendMail", affiliate.CanSendMail, ((drow.IsCanSendMailNull()) || drow.CanSendMail), sb, ref changed); }
            if (affiliate.Searches != ((drow.IsSearchesNull()) ? string.Empty : drow.Searches)) { AppendChange("Searches", affiliate.Searches, ((drow.IsSearchesNull()) ? string.Empty : drow.Searches), sb, ref changed); }
            if (affiliate.EmailTemplates != ((drow.IsEmailTemplatesNull()) ? string.Empty : drow.EmailTemplates)) { AppendChange("EmailTemplates", affiliate.EmailTemplates, ((drow.IsEmailTemplatesNull()) ? string.Empty : drow.EmailTemplates), sb, ref changed); }
            if (affiliate.MaxPermKeys != ((drow.IsMaxPermKeysNull()) ? -1 : drow.MaxPermKeys)) { AppendChange("MaxPermKeys", affiliate.MaxPermKeys, ((drow.IsMaxPermKeysNull()) ? -1 : drow.MaxPermKeys), sb, ref changed); }
            if (affiliate.MaxTrialKeys != ((drow.IsMaxTrialKeysNull()) ? -1 : drow.MaxTrialKeys)) { AppendChange("MaxTrialKeys", affiliate.MaxTrialKeys, ((drow.IsMaxTrialKeysNull()) ? -1 : drow.MaxTrialKeys), sb, ref changed); }
            if (affiliate.MinTrialDuration != ((drow.IsMinTrialDurationNull()) ? -1 : drow.MinTrialDuration)) { AppendChange("MinTrialDuration", affiliate.MinTrialDuration, ((drow.IsMinTrialDurationNull()) ? -1 : drow.MinTrialDuration), sb, ref changed); }
            if (affiliate.MaxTrialDuration != ((drow.IsMaxTrialDurationNull()) ? -1 : drow.MaxTrialDuration)) { AppendChange("MaxTrialDuration", affiliate.MaxTrialDuration, ((drow.IsMaxTrialDurationNull()) ? -1 : drow.MaxTrialDuration), sb, ref changed); }
            if (affiliate.MaxActivationsInKey != ((drow.IsMaxActivationsInKeyNull()) ? -1 : drow.MaxActivationsInKey)) { AppendChange("MaxActivationsInKey", affiliate.MaxActivationsInKey, ((drow.IsMaxActivationsInKeyNull()) ? -1 : drow.MaxActivationsInKey), sb, ref changed); }
            if (affiliate.MaxKeysPerCustomer != ((drow.IsMaxKeysPerCustomerNull()) ? -1 : drow.MaxKeysPerCustomer)) { AppendChange("MaxKeysPerCustomer", affiliate.MaxKeysPerCustomer, ((drow.IsMaxKeysPerCustomerNull()) ? -1 : drow.MaxKeysPerCustomer), sb, ref changed); }
            if (affiliate.CanSetFloatingSeats != ((drow.IsCanSetFloatingSeatsNull()) || drow.CanSetFloatingSeats)) { AppendChange("CanSetFloatingSeats", affiliate.CanSetFloatingSeats, ((drow.IsCanSetFloatingSeatsNull()) || drow.CanSetFloatingSeats), sb, ref changed); }
            if (affiliate.CanSetFeatures != ((drow.IsCanSetFeaturesNull()) || drow.CanSetFeatures)) { AppendChange("CanSetFeatures", affiliate.CanSetFeatures, ((drow.IsCanSetFeaturesNull()) || drow.CanSetFeatures), sb, ref changed); }
            if (affiliate.CanSetProductProperties != ((drow.IsCanSetProductPropertiesNull()) || drow.CanSetProductProperties)) { AppendChange("CanSetProductProperties", affiliate.CanSetProductProperties, ((drow.IsCanSetProductPropertiesNull()) || drow.CanSetProductProperties), sb, ref changed); }
            // DateTime equality compares ticks. A group holding MinValue matches a null column,
            // because the null side is MinValue too.
            if (affiliate.MaxExpiryDate != ((drow.IsMaxExpiryDateNull()) ? DateTime.MinValue : drow.MaxExpiryDate)) { AppendChange("MaxExpiryDate", affiliate.MaxExpiryDate, ((drow.IsMaxExpiryDateNull()) ? DateTime.MinValue : drow.MaxExpiryDate), sb, ref changed); }
            if (affiliate.MaxSubscriptionKeys != ((drow.IsMaxSubscriptionKeysNull()) ? -1 : drow.MaxSubscriptionKeys)) { AppendChange("MaxSubscriptionKeys", affiliate.MaxSubscriptionKeys, ((drow.IsMaxSubscriptionKeysNull()) ? -1 : drow.MaxSubscriptionKeys), sb, ref changed); }
            // CustomerID is compared as an integer, with a null column read as -1, the same value
            // CreateAffiliate and the XML loader use when none is given.
            if (affiliate.CustomerID != ((drow.IsCustomerIDNull()) ? -1 : drow.CustomerID)) { AppendChange("CustomerID", affiliate.CustomerID, ((drow.IsCustomerIDNull()) ? -1 : drow.CustomerID), sb, ref changed); }
            if (affiliate.CanViewAnalytics != ((drow.IsCanViewAnalyticsNull()) ? false : drow.CanViewAnalytics)) { AppendChange("CanViewAnalytics", affiliate.CanViewAnalytics, ((drow.IsCanViewAnalyticsNull()) ? false : drow.CanViewAnalytics), sb, ref changed); }
            if (affiliate.CanSeeAllOrganizations != ((drow.IsCanSeeAllOrganizationsNull()) ? false : drow.CanSeeAllOrganizations)) { AppendChange("CanSeeAllOrganizations", affiliate.CanSeeAllOrganizations, ((drow.IsCanSeeAllOrganizationsNull()) ? false : drow.CanSeeAllOrganizations), sb, ref changed); }
            if (affiliate.CanLoginToMobileApp != ((drow.IsCanLoginToMobileAppNull()) ?  false : drow.CanLoginToMobileApp)) { AppendChange("CanLoginToMobileApp", affiliate.CanLoginToMobileApp, ((drow.IsCanLoginToMobileAppNull()) ? false : drow.CanLoginToMobileApp), sb, ref changed); }
            if (affiliate.CanAccessLicenseServerEncryptionKeys != ((drow.IsCanAccessLicenseServerEncryptionKeysNull()) ? false : drow.CanAccessLicenseServerEncryptionKeys)) { AppendChange("CanAccessLicenseServerEncryptionKeys", affiliate.CanAccessLicenseServerEncryptionKeys, ((drow.IsCanAccessLicenseServerEncryptionKeysNull()) ? false : drow.CanAccessLicenseServerEncryptionKeys), sb, ref changed); }

            // A pending rename counts as a change. With ID "Sales" and new ID "Support", the line
            // "AffiliateID - Old Value: Sales, New Value: Support" is appended. Both sides are
            // trimmed, so trailing spaces alone are not a change, and a null AffiliateID throws.
            string newUserGroup = (string.IsNullOrEmpty(affiliate.AffiliateNewID)) ? affiliate.AffiliateID.Trim() : affiliate.AffiliateNewID.Trim();
            if (newUserGroup != drow.AffiliateID.Trim()) { AppendChange("AffiliateID", newUserGroup, drow.AffiliateID.Trim(), sb, ref changed); }

            // True when at least one line was appended. When it is false, sb has not been touched.
            return changed;
        }

        //------------------------------------------------------------
        /// <summary>
        /// AppendChange - records a changed value and flags the change
        /// </summary>
        //------------------------------------------------------------
        private static void AppendChange(string name, object newValue, object oldValue, StringBuilder sb, ref bool changed)
        {
            // Interpolation formats the values with the current culture. Booleans appear as True
            // or False, dates in the local date format, and null as nothing.
            sb.AppendLine($"{name} - Old Value: {oldValue}, New Value: {newValue}");
            // The flag is only ever set to true and never reset, so one flag can collect results
            // across several calls.
            changed = true;
        }

        //------------------------------------------------------------
        /// <summary>
        /// TransferAffiliatesToDb
        /// </summary>
        /// <param name="auditTrailMgr"></param>
        //------------------------------------------------------------
        public void TransferAffiliatesToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            // Walks the in-memory list in order, with a new adapter for each group. Exceptions
            // from the adapter calls are not caught in this method, so one failing group stops
            // every group after it. Groups are not removed from the list here, even after they are
            // deleted from the table.
            foreach (QlmUserGroup aff in _userGroups)
            {
                AffiliatesDsTableAdapters.AffiliatesTableAdapter ad = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
                if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    ad.Connection.ConnectionString = qlmContext.ConnectionString;
                }

                AffiliatesDs.AffiliatesRow arow = null;
                // Looks the row up by AffiliateID as stored, neither trimmed nor replaced by
                // AffiliateNewID, so a renamed group is found under its old ID.
                AffiliatesDs.AffiliatesDataTable t = ad.GetDataByAffiliateID(aff.AffiliateID);
                if (t != null && t.Rows.Count > 0)
                {
                    arow = (AffiliatesDs.AffiliatesRow)t.Rows[0];
                }
                // A missing row means the group is new, unless it is marked deleted: a group
                // deleted before it was stored, or deleted already, is skipped.
                if (arow == null)
                {
                    // add it
                    if (aff.Deleted == false && DbAddUserGroup(aff) == 1)
                    {
                        // An audit record is added only when the insert reports exactly one row.
                        // Its detail names the group's ID.
                        AddAuditRecord(auditTrailMgr, qlmContext, "Added User Group: " + aff.AffiliateID, (int)QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Added);
                    }
                }
                else
                {
                    // A group flagged Deleted that still has a row is removed by ID, and an audit
                    // record follows only when exactly one row was deleted.
                    if (aff.Deleted == true)
                    {
                        // delete it
                        if (ad.DeleteAffiliate(aff.AffiliateID) == 1)
                        {
                            AddAuditRecord(auditTrailMgr, qlmContext, "Deleted User Group: " + aff.AffiliateID, (int)QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Removed);
                        }
                    }
                    else
                    {
                        // check for change and update it
                        string newUserGroup = string.Empty;

                        // Same rule as in AreDifferent: a non-empty AffiliateNewID, trimmed,
                        // becomes the group's new ID, and otherwise the trimmed current ID is
                        // kept.
                        if (string.IsNullOrEmpty(aff.AffiliateNewID))
                        {
                            newUserGroup = aff.AffiliateID.Trim();
                        }
                        else
                        {
                            newUserGroup = aff.AffiliateNewID.Trim();
                        }

                        // The long duration is narrowed to int because UpdateAffiliateDefinition
                        // takes an int in this slot.
                        int maintenancePlanDuration = (int)aff.DefaultMaintenancePlanDuration;

                        // Collects one line per changed field, and the finished text becomes the
                        // audit detail. When AreDifferent finds nothing, no update is issued and
                        // no audit record is written.
                        StringBuilder sb = new StringBuilder();

                        if (AreDifferent(aff, arow, sb) == true)
                        {
                            // The new ID is passed as both ID and name, and the trimmed old ID is
                            // passed last. The issued-key counters are not among the arguments, so
                            // their table values are left unchanged. The audit record below
                            // follows whatever the update returns.
                            ad.UpdateAffiliateDefinition(newUserGroup, 
                                newUserGroup,
                                aff.MaxEvalKeysPerComputerID,
                                aff.MaxPermKeysPerComputerID,
                                aff.MaxTotalKeys,
                                aff.Products,
                                aff.CanCreateKeys,
                                aff.CanActivateKeys,
                                aff.CanReleaseKeys,
                                aff.CanDeleteKeys,
                                aff.CanRenewSubscription,
                                aff.CanCreateCustomers,
                                aff.CanDeleteCustomers,
                                aff.CanExportKeys,
                                aff.MaxReactivationsPerKey,
                                aff.CanSetExpiryDuration,
                                aff.DefaultExpiryDuration,
                                aff.CanSetExpiryDate,
                                aff.CanSetMaintenancePlan,
                                maintenancePlanDuration,
                                aff.CanSetGenericLicense,
                                aff.CanRevokeKeys,
                                aff.CanSeeAllData,
                                aff.CanEditLicense,
                                aff.MaintenancePlanEnabledByDefault,
                                aff.CanSendMail,
                                aff.Searches,
                                aff.EmailTemplates,
                                aff.MaxPermKeys,
                                aff.MaxTrialKeys,
                                aff.MinTrialDuration,
                                aff.MaxTrialDuration,
                                aff.MaxActivationsInKey,
                                aff.MaxKeysPerCustomer,
                                aff.CanSetFloatingSeats,
                                aff.CanSetFeatures,
                                aff.CanSetProductProperties, 
                                aff.MaxExpiryDate,
                                aff.MaxSubscriptionKeys,
                                aff.CustomerID,
                                aff.CanViewAnalytics,
                                aff.CanSeeAllOrganizations,
                                aff.CanLoginToMobileApp,
                                aff.CanAccessLicenseServerEncryptionKeys,
                                aff.AffiliateID.Trim());

                            // The multi-line change list is stored as the detail of a
                            // Server_UserGroup_Modified event, named "Server.UserGroup.Modified"
                            // by AddAuditRecord.
                            AddAuditRecord(auditTrailMgr, qlmContext, sb.ToString(), (int)QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Modified);
                        }
                    }
                }
            }
        }

        #endregion

        #region ------- xml read and write methods -------

        //------------------------------------------------------------
        /// <summary>
        /// AffiliateIDExistsInXml
        /// </summary>
        /// <param name="affiliateID"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        public bool AffiliateIDExistsInXml(string affiliateID)
        {
            // The list is never null, so the result equals FindAffiliate's: trimmed and
            // case-insensitive, meaning "sales" counts as existing when "Sales" is loaded. A null
            // ID throws from FindAffiliate's Trim, which is not caught.
            if (_userGroups != null)
            {
                return ((FindAffiliate(affiliateID) != null));
            }
            return false;
        }

        //------------------------------------------------------------
        /// <summary>
        /// GenerateAffiliateID
        /// </summary>
        /// <returns></returns>
        //------------------------------------------------------------
        public string GenerateAffiliateID()
        {
            // Counter for the candidate name. It starts at 1 and goes up by one for each name
            // already taken.
            int i = 1;
            string affID = "1";

            while (true)
            {
                // The resource string is formatted with the counter. If the names for 1 and 2 are
                // both in the list, the name for 3 is returned. Only the in-memory list is
                // checked, not the database table.
                affID = string.Format(QlmServerUtilsResources.Res_DefaultAffiliateName, i);
                if (AffiliateIDExistsInXml(affID) == false)
                {
                    break;
                }
                i++;
            }

            return affID;
        }

        //------------------------------------------------------------
        /// <summary>
        /// AddAffiliate to container
        /// </summary>
        /// <param name="affiliate"></param>
        //------------------------------------------------------------
        public void AddAffiliate(QlmUserGroup affiliate)
        {
            // Appends without a duplicate check. FindAffiliate returns the first match, so a later
            // duplicate is hidden behind the earlier one. The table changes only when
            // TransferAffiliatesToDb runs afterwards.
            _userGroups.Add(affiliate);
        }

        //------------------------------------------------------------
        /// <summary>
        /// DeleteAffiliate from container
        /// </summary>
        /// <param name="affiliate"></param>
        //------------------------------------------------------------
        public void DeleteAffiliate(QlmUserGroup affiliate)
        {
            // List.Remove drops the first item equal to the argument and does nothing if there is
            // none. A group removed from the list is never seen by TransferAffiliatesToDb, so its
            // table row stays. Setting Deleted keeps it in the list so that the row is removed.
            _userGroups.Remove(affiliate);
        }

        //------------------------------------------------------------
        /// <summary>
        /// UserGroups container
        /// </summary>
        //------------------------------------------------------------
        public List<QlmUserGroup> UserGroups
        {
            get
            {
                // Returns the live list, not a copy, so callers that add or remove items change
                // this manager's state directly.
                return _userGroups;
            }
        }

        //------------------------------------------------------------
        /// <summary>
        /// EditableUserGroups - filter by editable and not deleted
        /// </summary>
        //------------------------------------------------------------
        public List<QlmUserGroup> EditableUserGroups
        {
            get
            {
                // Builds a new list on each access, holding the same group objects. Changes to the
                // list itself do not affect _userGroups, but changes to its groups do.
                List<QlmUserGroup> temp = new List<QlmUserGroup>();
                foreach (QlmUserGroup aff in _userGroups)
                {
                    // Keeps groups that are editable and not deleted, and drops the ID "none" in
                    // any letter case, so "None" and "NONE" are excluded as well.
                    if ((aff.Editable == true) && (aff.Deleted == false) && (string.Compare(aff.AffiliateID, "none", true) != 0))
                    {
                        temp.Add(aff);
                    }
                }
                return temp;
            }
        }

        //------------------------------------------------------------
        /// <summary>
        /// LoadFromXmlContent
        /// </summary>
        //------------------------------------------------------------
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool ok = false;
            try
            {
                // An empty string returns false without logging. A null string throws on Length,
                // which is caught and logged, and false is returned.
                if (xmlContent.Length == 0)
                {
                    return false; //<-- error ---
                }
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// With no resolver, external DTDs and entities named in the content are not
				// fetched while the string is parsed.
				doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                // The result of LoadFromXmlDocument, which clears the list first. A parse error in
                // LoadXml happens before that, so the list stays as it was.
                ok = LoadFromXmlDocument(doc);
            }
            catch (Exception ee)
            {
                IsApp.WriteException(ee, 25, MODULE);
            }
            return ok;
        }

        //------------------------------------------------------------
        /// <summary>
        /// LoadFromXml
        /// </summary>
        //------------------------------------------------------------
        public bool LoadFromXml(string filename)
        {
            bool ok = false;
            try
            {
                // A missing file returns false with no log entry, and the current list is kept.
                if (!File.Exists(filename)) return false;
                XmlDocument doc = new XmlDocument();
                // The file is parsed before LoadFromXmlDocument clears anything, so malformed XML
                // is logged, returns false and leaves the list as it was.
                doc.Load(filename);
                ok = LoadFromXmlDocument(doc);
            }
            catch (Exception ee)
            {
                IsApp.WriteException(ee, 30, MODULE);
            }
            return ok;
        }

        //--------------------------------------------------------
        /// <summary>
        /// Load from Db 
        /// </summary>
        //--------------------------------------------------------
        public bool LoadFromDb()
        {
            bool ok = false;
            try
            {
                AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
                if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }
            
                // Reads all rows. Unlike LoadFromXmlDocument, the list is not cleared first, so
                // calling this twice adds each row a second time.
                AffiliatesDs.AffiliatesDataTable dt = adapter.GetAllAffiliates();
                if (dt.Rows.Count > 0)
                {
                    IDataReader dr = dt.CreateDataReader();
                    DataRow[] drs = new DataRow[dt.Rows.Count];

                    foreach (System.Data.DataRow rec in dt.Rows)
                    {
                        // CreateAffiliate adds the group itself and catches its own exceptions, so
                        // a row that fails to convert is skipped while the loop goes on.
                        CreateAffiliate(rec);
                    }
                    // LastUpdate and a true result happen only when the table had rows, even if
                    // some rows were skipped.
                    this.LastUpdate = DateTime.UtcNow;
                    ok = true;
                }
                else
                {
                    // An empty table logs information event 80 and returns false, with the list
                    // left unchanged.
                    LogEvent(MODULE, 80, QlmApp.EventType.Information, MODULE, "", "No records found.");
                }
            }
            catch (Exception e)
            {
                // A failed connection or query is caught and logged, and false is returned. Groups
                // added before the failure stay in the list.
                IsApp.WriteException(e, string.Format("Exception loading usergroups from database"), 70, "QlmUserGroupMgr");
            }

            return ok;
        }

        //------------------------------------------------------------
        /// <summary>
        /// LoadFromDataSet
        /// </summary>
        //------------------------------------------------------------
        public bool LoadFromDataSet(string dataset)
        {
            bool ok = false;
            try
            {
                // Parses the serialized DataSet, and only its first table is read. As with
                // LoadFromDb, the list is not cleared, so the rows are appended.
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);
                if ((ds != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        CreateAffiliate(dr);
                    }
                }
                // A null DataSet, or one with no tables, adds nothing but still returns true and
                // stamps LastUpdate. Only an exception gives false.
                ok = true;
                this.LastUpdate = DateTime.UtcNow;

            }
            catch (Exception e)
            {
                IsApp.WriteException(e, string.Format("Exception loading usergroup from dataset {0}", dataset), 60, "QlmUserGroupMgr");
            }

            return ok;
        }

        //------------------------------------------------------------
        /// <summary>
        /// CreateAffiliate
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        private QlmUserGroup CreateAffiliate(System.Data.DataRow dr)
        {
            QlmUserGroup aff = null;
            try
            {
                // Every initial value below is overwritten by a Get helper. The real defaults for
                // a missing or null column are therefore the helpers' values: -1 for numbers,
                // false for flags, an empty string for text and MinValue for dates.
                string affID = string.Empty;
                string afname = string.Empty;
                bool editable = true;
                long maxEvalKeysPerComputerID = 0;
                long maxPermKeysPerComputerID = 0;
                long maxTotalKeys = 0;
                long numKeysIssued = 0;
                long maxPermKeys = -1;
                long maxTrialKeys = -1;
                long maxSubsKeys = -1;
                long minTrialDuration = -1;
                long maxTrialDuration = -1;
                long maxActInKey = -1;
                long maxKeysPerCust = -1;
                string products = string.Empty;
                bool canCreateKeys = true;
                bool canActivateKeys = true;
                bool canReleaseKeys = true;
                bool canDeleteKeys = true;
                bool canRevokeKeys = true;
                bool canCreateCustomers = true;
                bool canDeleteCustomers = true;
                bool canExportKeys = true;
                long maxActivationsPerKey = 1000;
                bool canSetExpiryDuration = true;
                long defExpiryDuration = -1;
                DateTime defExpiryDate = DateTime.MinValue;
                bool canSetMaint = true;
                long defMaintPlanDuration = 365;
                bool canSetGenericLicense = true;
                bool canSeeAllData = false;
                bool canRenewSubscription = true;
                bool canSetExpiryDate = true;
                bool canEditLicense = false;
                bool maintPlanEnabledByDefault = false;
                bool canSendMail = true;
                bool canSetFloatingSeats = true;
                bool canSetFeatures = true;
                bool canSetProductProps = true;
                bool canViewAnalytics = false;
                bool canSeeAllOrganizations = false;
                bool canLoginToMobileApp = false;
                bool canAccessLicenseServerEncryptionKeys = false;
                string searches = string.Empty;
                string emailTemplates = string.Empty;
                int customerID = -1;
                long numPermKeysIssued = 0;
                long numTrialKeysIssued = 0;
                long numSubsKeysIssued = 0;

                // The ID is trimmed and also used as the name. A missing ID column yields an empty
                // string, and a group with an empty ID is still created.
                affID = GetStringData(dr, "AffiliateID").Trim();
                afname = affID;
                // Rows always give editable groups. Deleted and AffiliateNewID are not set here,
                // so those values come only from the XML loader.
                editable = true;


                // GetIntData unboxes to int, so only values stored as Int32 come through. A column
                // holding an Int64 or Int16 fails the cast and loads as -1, for example an Int64
                // MaxTotalKeys of 500.
                maxEvalKeysPerComputerID = GetIntData(dr, "MaxEvalKeysPerComputerID");
                maxPermKeysPerComputerID = GetIntData(dr, "MaxPermKeysPerComputerID");
                maxTotalKeys = GetIntData(dr, "MaxTotalKeys");
                maxPermKeys = GetIntData(dr, "MaxPermKeys");
                maxTrialKeys = GetIntData(dr, "MaxTrialKeys");
                maxSubsKeys = GetIntData(dr, "MaxSubscriptionKeys");
                minTrialDuration = GetIntData(dr, "MinTrialDuration");
                maxTrialDuration = GetIntData(dr, "MaxTrialDuration");
                maxActInKey = GetIntData(dr, "MaxActivationsInKey");
                maxKeysPerCust = GetIntData(dr, "MaxKeysPerCustomer");
                products = GetStringData(dr, "Products");
                canCreateKeys = GetBoolData(dr, "CanCreateKeys");
                canActivateKeys = GetBoolData(dr, "CanActivateKeys");
                canReleaseKeys = GetBoolData(dr, "CanReleaseKeys");
                canDeleteKeys = GetBoolData(dr, "CanDeleteKeys");
                canRevokeKeys = GetBoolData(dr, "CanRevokeKeys");
                canCreateCustomers = GetBoolData(dr, "CanCreateCustomers");
                canDeleteCustomers = GetBoolData(dr, "CanDeleteCustomers");
                canExportKeys = GetBoolData(dr, "CanExportKeys");
                maxActivationsPerKey = GetIntData(dr, "MaxActivationsPerKey");
                canSetExpiryDuration = GetBoolData(dr, "CanSetExpiryDuration");
                defExpiryDuration = GetIntData(dr, "DefaultExpiryDuration");
                defExpiryDate = GetDateTimeData(dr, "DefaultExpiryate");
                canSetMaint = GetBoolData(dr, "CanSetMaintenancePlan");
                defMaintPlanDuration = GetIntData(dr, "DefaultMaintenancePlan");
                canSetGenericLicense = GetBoolData(dr, "CanSetGenericLicense");
                canSeeAllData = GetBoolData(dr, "CanSeeAllData");
                canRenewSubscription = GetBoolData(dr, "CanRenewSubscription");
                canSetExpiryDate = GetBoolData(dr, "CanSetExpiryDate");
                canEditLicense = GetBoolData(dr, "CanEditLicense");
                maintPlanEnabledByDefault = GetBoolData(dr, "MaintenancePlanEnabledByDefault");
                canSendMail = GetBoolData(dr, "CanSendMail");
                canSetFloatingSeats = GetBoolData(dr, "CanSetFloatingSeats");
                canSetFeatures = GetBoolData(dr, "CanSetFeatures");
                canSetProductProps = GetBoolData(dr, "CanSetProductProperties");
                canViewAnalytics = GetBoolData(dr, "CanViewAnalytics");
                canSeeAllOrganizations = GetBoolData(dr, "CanSeeAllOrganizations");
                canLoginToMobileApp = GetBoolData(dr, "CanLoginToMobileApp");
                canAccessLicenseServerEncryptionKeys = GetBoolData(dr, "CanAccessLicenseServerEncryptionKeys");
                searches = GetStringData(dr, "Searches");
                emailTemplates = GetStringData(dr, "EmailTemplates");
                customerID = GetIntData(dr, "CustomerID");
                numKeysIssued = GetIntData(dr, "NumKeysIssued");
                numPermKeysIssued = GetIntData(dr, "NumPermKeysIssued");
                numTrialKeysIssued = GetIntData(dr, "NumTrialKeysIssued");
                numSubsKeysIssued = GetIntData(dr, "NumSubscriptionKeysIssued");

                // The same constructor and argument order as in DbFindAffiliate and
                // LoadFromXmlDocument. The ID is passed as both ID and name.
                aff = new QlmUserGroup(qlmContext, affID, afname, maxEvalKeysPerComputerID,
                                       maxPermKeysPerComputerID,
                                       maxTotalKeys,
                                       numKeysIssued,
                                       products,
                                       canCreateKeys,
                                       canActivateKeys,
                                       canReleaseKeys,
                                       canDeleteKeys,
                                       canRevokeKeys,
                                       canRenewSubscription,
                                       canCreateCustomers,
                                       canDeleteCustomers,
                                       canExportKeys,
                                       maxActivationsPerKey,
                                       canSetExpiryDuration,
                                       defExpiryDuration,
                                       canSetExpiryDate,
                                       canSetMaint,
                                       defMaintPlanDuration,
                                       canSetGenericLicense,
                                       canSeeAllData,
                                       canEditLicense,
                                       maintPlanEnabledByDefault,
                                       canSendMail,
                                       searches,
                                       emailTemplates,
                                       maxPermKeys,
                                       maxTrialKeys,
                                       minTrialDuration,
                                       maxTrialDuration,
                                       maxActInKey,
                                       maxKeysPerCust,
                                       canSetFloatingSeats,
                                       canSetFeatures,
                                       canSetProductProps,
                                       defExpiryDate,
                                       maxSubsKeys,
                                       customerID,
                                       numPermKeysIssued,
                                       numTrialKeysIssued,
                                       numSubsKeysIssued,
                                       canViewAnalytics,
                                       canSeeAllOrganizations,
                                       canLoginToMobileApp,
                                       canAccessLicenseServerEncryptionKeys);
                // Always true for rows, because editable is never read from a column.
                aff.Editable = editable;

                // Added inside the try, so when the constructor throws no group is added and the
                // method returns null.
                _userGroups.Add(aff);

            }
            catch (Exception e)
            {
                // Conversion failures are logged here and not rethrown, which lets the loaders
                // carry on with the next row.
                IsApp.WriteException(e, string.Format("Exception loading from data row"), 65, "QlmUserGroupMgr");
            }
            return aff;
        }

        //------------------------------------------------------------
        /// <summary>
        /// LoadFromXmlDocument
        /// </summary>
        //------------------------------------------------------------
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool ok = false;
            try
            {
                // Clears the list before parsing. An exception part way leaves only the groups
                // read so far, and the method returns false.
                _userGroups.Clear();

                // Only affiliate elements directly under a root named affiliates are read. A
                // different root yields an empty list, a true result and a fresh LastUpdate.
                foreach (XmlNode node in doc.SelectNodes("affiliates/affiliate"))
                {
                    // The id and name attributes are required. If either is missing, Attributes
                    // returns null, Value throws, and the whole load stops with the partial list.
                    string affID = node.Attributes["id"].Value;
                    string afname = node.Attributes["name"].Value;
                    // Optional pending rename. It is empty when absent, and TransferAffiliatesToDb
                    // then keeps the current ID.
                    string newAffiliateID = IsXmlUtils.GetStringAttribute(node, "newid", "");
                    long maxEvalKeysPerComputerID = 2;
                    bool editable = true;
                    long numKeysIssued = 0;
                    long numPermKeysIssued = 0;
                    long numTrialKeysIssued = 0;
                    long numSubsKeysIssued = 0;
                    string products = string.Empty;
                    bool canCreateKeys = true;
                    bool canActivateKeys = true;
                    bool canReleaseKeys = true;
                    bool canDeleteKeys = true;
                    bool canRevokeKeys = true;
                    bool canRenewSubscription = true;
                    bool canCreateCustomer = true;
                    bool canDeleteCustomer = true;
                    bool canExportKeys = true;
                    long maxActivationsPerKey = 1000;
                    long defExpiryDuration = -1;
                    bool canSetExpiryDate = true;
                    bool canSetMaintenancePlan = true;
                    long defMaintenancePlan = 365;
                    bool canSetGenericLicense = true;
                    bool canSeeAllData = false;
                    bool canEditLicense = false;
                    bool canSetExpiryDuration = true;
                    bool canSendMail = true;
                    bool canSetFloatingSeats = true;
                    bool canSetFeatures = true;
                    bool canSetProductProperties = true;
                    bool canViewAnalytics = false;
                    bool canSeeAllOrganizations = false;
                    bool canLoginToMobileApp = false;
                    bool canAccessLicenseServerEncryptionKeys = false;
                    string searches = string.Empty;
                    string emailTemplates = string.Empty;
                    bool maintenancePlanEnabledByDefault = false;
                    DateTime maxExpiryDate = DateTime.MinValue;
                    int customerID = -1;
                    long maxPermKeys = -1;
                    long maxTrialKeys = -1;
                    long maxSubsKeys = -1;
                    long minTrialDuration = -1;
                    long maxTrialDuration = -1;
                    long maxActInKey = -1;
                    long maxKeysPerCust = -1;

                    // Each attribute falls back to the default given here when it is absent. The
                    // names match those SaveToXml writes, including lowercase ones such as
                    // maxTotalKeys and capitalized ones such as CanCreateKeys.
                    bool deleted = IsXmlUtils.GetBoolAttribute(node, "deleted", false);
                    maxEvalKeysPerComputerID = IsXmlUtils.GetInt32Attribute(node, "maxEvalKeysPerComputerID", -1);
                    long maxPermKeysPerComputerID = IsXmlUtils.GetInt32Attribute(node, "maxPermKeysPerComputerID", -1);
                    // maxTotalKeys falls back to 1000, while the other per-group limits read here
                    // fall back to -1.
                    long maxTotalKeys = IsXmlUtils.GetInt32Attribute(node, "maxTotalKeys", 1000);
                    maxPermKeys = IsXmlUtils.GetInt32Attribute(node, "maxPermKeys", -1);
                    maxTrialKeys = IsXmlUtils.GetInt32Attribute(node, "maxTrialKeys", -1);
                    maxSubsKeys = IsXmlUtils.GetInt32Attribute(node, "maxSubscriptionKeys", -1);
                    minTrialDuration = IsXmlUtils.GetInt32Attribute(node, "minTrialDuration", -1);
                    maxTrialDuration = IsXmlUtils.GetInt32Attribute(node, "maxTrialDuration", -1);
                    maxActInKey = IsXmlUtils.GetInt32Attribute(node, "maxActivationsInKey", -1);
                    maxKeysPerCust = IsXmlUtils.GetInt32Attribute(node, "maxKeysPerCustomer", -1);
                    numKeysIssued = IsXmlUtils.GetInt32Attribute(node, "numKeysIssued", 0);
                    // The typed issued counters use capitalized attribute names, while the total
                    // counter uses lowercase numKeysIssued, matching SaveToXml.
                    numPermKeysIssued = IsXmlUtils.GetInt32Attribute(node, "NumPermKeysIssued", 0);
                    numTrialKeysIssued = IsXmlUtils.GetInt32Attribute(node, "NumTrialKeysIssued", 0);
                    numSubsKeysIssued = IsXmlUtils.GetInt32Attribute(node, "NumSubscriptionKeysIssued", 0);                   
                    editable = IsXmlUtils.GetBoolAttribute(node, "editable", true);
                    products = IsXmlUtils.GetStringAttribute(node, "products", string.Empty);
                    canCreateKeys = IsXmlUtils.GetBoolAttribute(node, "CanCreateKeys", true);
                    canActivateKeys = IsXmlUtils.GetBoolAttribute(node, "CanActivateKeys", true);
                    canReleaseKeys = IsXmlUtils.GetBoolAttribute(node, "CanReleaseKeys", true);
                    canDeleteKeys = IsXmlUtils.GetBoolAttribute(node, "CanDeleteKeys", true);
                    canRevokeKeys = IsXmlUtils.GetBoolAttribute(node, "CanRevokeKeys", true);
                    canRenewSubscription = IsXmlUtils.GetBoolAttribute(node, "CanRenewSubscription", true);
                    canCreateCustomer = IsXmlUtils.GetBoolAttribute(node, "CanCreateCustomers", true);
                    canDeleteCustomer = IsXmlUtils.GetBoolAttribute(node, "CanDeleteCustomers", true);
                    canExportKeys = IsXmlUtils.GetBoolAttribute(node, "CanExportKeys", true);
                    // MaxActivationsPerKey feeds the constructor's reactivation slot, the same
                    // value SaveToXml writes from MaxReactivationsPerKey.
                    maxActivationsPerKey = IsXmlUtils.GetInt32Attribute(node, "MaxActivationsPerKey", 1000);
                    defExpiryDuration = IsXmlUtils.GetInt32Attribute(node, "DefaultExpiryDuration", -1);
                    canSetExpiryDate = IsXmlUtils.GetBoolAttribute(node, "CanSetExpiryDate", true);
                    canSetMaintenancePlan = IsXmlUtils.GetBoolAttribute(node, "CanSetMaintenancePlan", true);
                    defMaintenancePlan = IsXmlUtils.GetInt32Attribute(node, "DefaultMaintenancePlan", 365);
                    canSetGenericLicense = IsXmlUtils.GetBoolAttribute(node, "CanSetGenericLicense", true);
                    canSeeAllData = IsXmlUtils.GetBoolAttribute(node, "CanSeeAllData", false);
                    canEditLicense = IsXmlUtils.GetBoolAttribute(node, "CanEditLicense", false);
                    canSetExpiryDuration = IsXmlUtils.GetBoolAttribute(node, "CanSetExpiryDuration", true);
                    canSendMail = IsXmlUtils.GetBoolAttribute(node, "CanSendMail", true);
                    canSetFloatingSeats = IsXmlUtils.GetBoolAttribute(node, "CanSetFloatingSeats", true);
                    canSetFeatures = IsXmlUtils.GetBoolAttribute(node, "CanSetFeatures", true);
                    canSetProductProperties = IsXmlUtils.GetBoolAttribute(node, "CanSetProductProperties", true);
                    canViewAnalytics = IsXmlUtils.GetBoolAttribute(node, "CanViewAnalytics", false);
                    canSeeAllOrganizations = IsXmlUtils.GetBoolAttribute(node, "CanSeeAllOrganizations", false);
                    canLoginToMobileApp = IsXmlUtils.GetBoolAttribute(node, "CanLoginToMobileApp", false);
                    canAccessLicenseServerEncryptionKeys = IsXmlUtils.GetBoolAttribute(node, "CanAccessLicenseServerEncryptionKeys", false);
                    products = IsXmlUtils.GetStringAttribute(node, "products", string.Empty);
                    searches = IsXmlUtils.GetStringAttribute(node, "searches", string.Empty);
                    emailTemplates = IsXmlUtils.GetStringAttribute(node, "EmailTemplates", string.Empty);
                    maintenancePlanEnabledByDefault = IsXmlUtils.GetBoolAttribute(node, "MaintenancePlanEnabledByDefault", false);
                    // Parsed with the exact invariant pattern that SaveToXml writes. A value in
                    // any other layout, for example one without seconds, fails the match, is
                    // silently ignored and leaves MinValue.
                    string mx = IsXmlUtils.GetStringAttribute(node, "MaxExpiryDate", "");
                    if (!string.IsNullOrEmpty(mx))
                    {
                        try
                        {
                            maxExpiryDate = DateTime.ParseExact(mx, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    // A missing CustomerID becomes -1, the same value a null column gives in the
                    // database readers.
                    customerID = IsXmlUtils.GetInt32Attribute(node, "CustomerID", -1);                    

                    QlmUserGroup aff = new QlmUserGroup(qlmContext,
                                       affID,
                                       afname,
                                       maxEvalKeysPerComputerID,
                                       maxPermKeysPerComputerID,
                                       maxTotalKeys,
                                       numKeysIssued,
                                       products,
                                       canCreateKeys,
                                       canActivateKeys,
                                       canReleaseKeys,
                                       canDeleteKeys,
                                       canRevokeKeys,
                                       canRenewSubscription,
                                       canCreateCustomer,
                                       canDeleteCustomer,
                                       canExportKeys,
                                       maxActivationsPerKey,
                                       canSetExpiryDuration,
                                       defExpiryDuration,
                                       canSetExpiryDate,
                                       canSetMaintenancePlan,
                                       defMaintenancePlan,
                                       canSetGenericLicense,
                                       canSeeAllData,
                                       canEditLicense,
                                       maintenancePlanEnabledByDefault,
                                       canSendMail,
                                       searches,
                                       emailTemplates,
                                       maxPermKeys,
                                       maxTrialKeys,
                                       minTrialDuration,
                                       maxTrialDuration,
                                       maxActInKey,
                                       maxKeysPerCust,
                                       canSetFloatingSeats,
                                       canSetFeatures,
                                       canSetProductProperties,
                                       maxExpiryDate,
                                       maxSubsKeys,
                                       customerID,
                                       numPermKeysIssued,
                                       numTrialKeysIssued,
                                       numSubsKeysIssued,
                                       canViewAnalytics,
                                       canSeeAllOrganizations,
                                       canLoginToMobileApp,
                                       canAccessLicenseServerEncryptionKeys);

                    // The new ID, editable and deleted are set after construction. Only the XML
                    // format carries these three values.
                    aff.AffiliateNewID = newAffiliateID;

                    aff.Editable = editable;
                    aff.Deleted = deleted;

                    // Added in document order, with no duplicate check, so repeated ids in the
                    // file produce repeated groups.
                    _userGroups.Add(aff);
                }
                ok = true;
                // LastUpdate is set only after every element has been read without an exception.
                this.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                // Logged under the MODULE name. The method returns false, with the partial list
                // described above.
                IsApp.WriteException(e, 35, MODULE);
            }
            return ok;
        }

        //------------------------------------------------------------
        /// <summary>
        /// SaveToXml
        /// </summary>
        //------------------------------------------------------------
        public bool SaveToXml(string filename)
        {
            bool ok = false;
            try
            {
                // The writer overwrites any existing file. It is closed on every path, so an
                // exception part way does not leave the file handle open.
                using XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
                // Indentation only changes layout. LoadFromXmlDocument reads the same attributes
                // either way.
                writer.Formatting = Formatting.Indented;
                // Writes the XML declaration by hand as a processing instruction.
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                // The root is affiliates and each group becomes an affiliate element, the path
                // LoadFromXmlDocument selects.
                writer.WriteStartElement("affiliates");
                foreach (QlmUserGroup aff in _userGroups)
                {
                    writer.WriteStartElement("affiliate");
                    // Both id and name receive AffiliateID, so a differing name read from XML is
                    // not written back.
                    writer.WriteAttributeString("id", aff.AffiliateID);
                    writer.WriteAttributeString("name", aff.AffiliateID);
                    // newid is written only when a rename is pending, so a reload leaves
                    // AffiliateNewID empty for the other groups.
                    if (!string.IsNullOrEmpty(aff.AffiliateNewID))
                    {
                        writer.WriteAttributeString("newid", aff.AffiliateNewID);
                    }
                    // Booleans are written with ToString, giving True or False.
                    writer.WriteAttributeString("deleted", aff.Deleted.ToString());
                    writer.WriteAttributeString("maxEvalKeysPerComputerID", aff.MaxEvalKeysPerComputerID.ToString());
                    writer.WriteAttributeString("maxPermKeysPerComputerID", aff.MaxPermKeysPerComputerID.ToString());
                    writer.WriteAttributeString("maxTotalKeys", aff.MaxTotalKeys.ToString());
                    writer.WriteAttributeString("maxPermKeys", aff.MaxPermKeys.ToString());
                    writer.WriteAttributeString("maxTrialKeys", aff.MaxTrialKeys.ToString());
                    writer.WriteAttributeString("maxSubscriptionKeys", aff.MaxSubscriptionKeys.ToString());
                    writer.WriteAttributeString("minTrialDuration", aff.MinTrialDuration.ToString());
                    writer.WriteAttributeString("maxTrialDuration", aff.MaxTrialDuration.ToString());
                    writer.WriteAttributeString("maxActivationsInKey", aff.MaxActivationsInKey.ToString());
                    writer.WriteAttributeString("maxKeysPerCustomer", aff.MaxKeysPerCustomer.ToString());
                    // Only the total issued counter uses a lowercase name here. The typed counters
                    // are written further down under capitalized names.
                    writer.WriteAttributeString("numKeysIssued", aff.NumKeysIssued.ToString());                    
                    writer.WriteAttributeString("editable", aff.Editable.ToString());
                    writer.WriteAttributeString("products", aff.Products);
                    writer.WriteAttributeString("CanCreateKeys", aff.CanCreateKeys.ToString());
                    writer.WriteAttributeString("CanActivateKeys", aff.CanActivateKeys.ToString());
                    writer.WriteAttributeString("CanReleaseKeys", aff.CanReleaseKeys.ToString());
                    writer.WriteAttributeString("CanDeleteKeys", aff.CanDeleteKeys.ToString());
                    writer.WriteAttributeString("CanRenewSubscription", aff.CanRenewSubscription.ToString());
                    writer.WriteAttributeString("CanRevokeKeys", aff.CanRevokeKeys.ToString());
                    writer.WriteAttributeString("CanCreateCustomers", aff.CanCreateCustomers.ToString());
                    writer.WriteAttributeString("CanDeleteCustomers", aff.CanDeleteCustomers.ToString());
                    writer.WriteAttributeString("CanExportKeys", aff.CanExportKeys.ToString());
                    // The reactivation limit is stored under the MaxActivationsPerKey attribute,
                    // which the loader reads back into the same constructor slot.
                    writer.WriteAttributeString("MaxActivationsPerKey", aff.MaxReactivationsPerKey.ToString());
                    writer.WriteAttributeString("CanSetExpiryDuration", aff.CanSetExpiryDuration.ToString());
                    writer.WriteAttributeString("DefaultExpiryDuration", aff.DefaultExpiryDuration.ToString());
                    // Invariant culture and an explicit pattern make the text independent of the
                    // machine's locale and match the loader's ParseExact exactly.
                    writer.WriteAttributeString("MaxExpiryDate", aff.MaxExpiryDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("CanSetExpiryDate", aff.CanSetExpiryDate.ToString());
                    writer.WriteAttributeString("CanSetMaintenancePlan", aff.CanSetMaintenancePlan.ToString());
                    writer.WriteAttributeString("DefaultMaintenancePlan", aff.DefaultMaintenancePlanDuration.ToString());
                    writer.WriteAttributeString("CanSetGenericLicense", aff.CanSetGenericLicense.ToString());
                    writer.WriteAttributeString("CanSeeAllData", aff.CanSeeAllData.ToString());
                    writer.WriteAttributeString("CanEditLicense", aff.CanEditLicense.ToString());
                    writer.WriteAttributeString("MaintenancePlanEnabledByDefault", aff.MaintenancePlanEnabledByDefault.ToString());
                    writer.WriteAttributeString("CanSendMail", aff.CanSendMail.ToString());
                    writer.WriteAttributeString("CanSetFloatingSeats", aff.CanSetFloatingSeats.ToString());
                    writer.WriteAttributeString("CanSetFeatures", aff.CanSetFeatures.ToString());
                    writer.WriteAttributeString("CanSetProductProperties", aff.CanSetProductProperties.ToString());
                    writer.WriteAttributeString("CanViewAnalytics", aff.CanViewAnalytics.ToString());
                    writer.WriteAttributeString("CanSeeAllOrganizations", aff.CanSeeAllOrganizations.ToString());
                    writer.WriteAttributeString("searches", aff.Searches);
                    writer.WriteAttributeString("EmailTemplates", aff.EmailTemplates);
                    writer.WriteAttributeString("CustomerID", aff.CustomerID.ToString());
                    writer.WriteAttributeString("NumPermKeysIssued", aff.NumPermKeysIssued.ToString());
                    writer.WriteAttributeString("NumTrialKeysIssued", aff.NumTrialKeysIssued.ToString());
                    writer.WriteAttributeString("NumSubscriptionKeysIssued", aff.NumSubscriptionKeysIssued.ToString());
                    writer.WriteAttributeString("CanLoginToMobileApp", aff.CanLoginToMobileApp.ToString());
                    writer.WriteAttributeString("CanAccessLicenseServerEncryptionKeys", aff.CanAccessLicenseServerEncryptionKeys.ToString());
                    writer.WriteEndElement();
                }
                // WriteFullEndElement writes an explicit closing tag, so an empty list still gives
                // a root element with separate start and end tags.
                writer.WriteFullEndElement();
                writer.Close();
                // True only after every group is written. An exception such as a missing directory
                // is logged and returns false, and the file may then hold only part of the output.
                ok = true;
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, string.Format("Exception saving affiliates {0}", filename), 10, "QlmUserGroupMgr");
            }
            return ok;
        }

        //------------------------------------------------------------
        /// <summary>
        /// SaveToXml
        /// </summary>
        //------------------------------------------------------------
        public bool SaveToXml(string filename, string dataSet)
        {
            bool ok = false;
            try
            {
                using XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("affiliates");
                // The DataSet is parsed after the writer has created the file. A null DataSet, or
                // one without tables, still leaves a file holding an empty affiliates root.
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if ((ds != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // No deleted, editable or newid attributes are written, so reloading this
                        // file gives every group deleted false, editable true and no pending
                        // rename.
                        writer.WriteStartElement("affiliate");
                        // Values are copied as text through GetStringData. Missing or null columns
                        // become empty attributes, and bool columns become True or False.
                        writer.WriteAttributeString("id", GetStringData(dr, "AffiliateID").Trim());
                        writer.WriteAttributeString("name", GetStringData(dr, "AffiliateID").Trim());
                        writer.WriteAttributeString("maxEvalKeysPerComputerID", GetStringData(dr, "MaxEvalKeysPerComputerID"));
                        writer.WriteAttributeString("maxPermKeysPerComputerID", GetStringData(dr, "MaxPermKeysPerComputerID"));
                        writer.WriteAttributeString("maxTotalKeys", GetStringData(dr, "MaxTotalKeys"));
                        writer.WriteAttributeString("numKeysIssued", GetStringData(dr, "NumKeysIssued"));
                        writer.WriteAttributeString("products", GetStringData(dr, "Products"));
                        writer.WriteAttributeString("CanCreateKeys", GetStringData(dr, "CanCreateKeys"));
                        writer.WriteAttributeString("CanActivateKeys", GetStringData(dr, "CanActivateKeys"));
                        writer.WriteAttributeString("CanReleaseKeys", GetStringData(dr, "CanReleaseKeys"));
                        writer.WriteAttributeString("CanDeleteKeys", GetStringData(dr, "CanDeleteKeys"));
                        writer.WriteAttributeString("CanRenewSubscription", GetStringData(dr, "CanRenewSubscription"));
                        writer.WriteAttributeString("CanRevokeKeys", GetStringData(dr, "CanRevokeKeys"));
                        writer.WriteAttributeString("CanCreateCustomers", GetStringData(dr, "CanCreateCustomers"));
                        writer.WriteAttributeString("CanDeleteCustomers", GetStringData(dr, "CanDeleteCustomers"));
                        writer.WriteAttributeString("CanExportKeys", GetStringData(dr, "CanExportKeys"));
                        writer.WriteAttributeString("MaxActivationsPerKey", GetStringData(dr, "MaxActivationsPerKey"));
                        writer.WriteAttributeString("CanSetExpiryDuration", GetStringData(dr, "CanSetExpiryDuration"));
                        writer.WriteAttributeString("DefaultExpiryDuration", GetStringData(dr, "DefaultExpiryDuration"));
                        // The date goes through GetDateTimeData, so a missing or null column is
                        // written as MinValue in the same invariant pattern the loader parses.
                        writer.WriteAttributeString("MaxExpiryDate", GetDateTimeData(dr, "MaxExpiryDate").ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                        writer.WriteAttributeString("CanSetExpiryDate", GetStringData(dr, "CanSetExpiryDate"));
                        writer.WriteAttributeString("CanSetMaintenancePlan", GetStringData(dr, "CanSetMaintenancePlan"));
                        writer.WriteAttributeString("DefaultMaintenancePlan", GetStringData(dr, "DefaultMaintenancePlan"));
                        writer.WriteAttributeString("CanSetGenericLicense", GetStringData(dr, "CanSetGenericLicense"));
                        writer.WriteAttributeString("CanSeeAllData", GetStringData(dr, "CanSeeAllData"));
                        writer.WriteAttributeString("CanEditLicense", GetStringData(dr, "CanEditLicense"));
                        writer.WriteAttributeString("MaintenancePlanEnabledByDefault", GetStringData(dr, "MaintenancePlanEnabledByDefault"));
                        writer.WriteAttributeString("CanSendMail", GetStringData(dr, "CanSendMail"));
                        writer.WriteAttributeString("CanSetFloatingSeats", GetStringData(dr, "CanSetFloatingSeats"));
                        writer.WriteAttributeString("CanSetFeatures", GetStringData(dr, "CanSetFeatures"));
                        writer.WriteAttributeString("CanSetProductProperties", GetStringData(dr, "CanSetProductProperties"));
                        writer.WriteAttributeString("CanViewAnalytics", GetStringData(dr, "CanViewAnalytics"));
                        writer.WriteAttributeString("CanSeeAllOrganizations", GetStringData(dr, "CanSeeAllOrganizations"));
                        writer.WriteAttributeString("CanLoginToMobileApp", GetStringData(dr, "CanLoginToMobileApp"));
                        writer.WriteAttributeString("CanAccessLicenseServerEncryptionKeys", GetStringData(dr, "CanAccessLicenseServerEncryptionKeys"));
                        writer.WriteAttributeString("searches", GetStringData(dr, "Searches"));
                        writer.WriteAttributeString("EmailTemplates", GetStringData(dr, "EmailTemplates"));
                        writer.WriteAttributeString("maxPermKeys", GetStringData(dr, "MaxPermKeys"));
                        writer.WriteAttributeString("maxTrialKeys", GetStringData(dr, "MaxTrialKeys"));
                        writer.WriteAttributeString("maxSubscriptionKeys", GetStringData(dr, "MaxSubscriptionKeys"));
                        writer.WriteAttributeString("minTrialDuration", GetStringData(dr, "MinTrialDuration"));
                        writer.WriteAttributeString("maxTrialDuration", GetStringData(dr, "MaxTrialDuration"));
                        writer.WriteAttributeString("maxActivationsInKey", GetStringData(dr, "MaxActivationsInKey"));
                        writer.WriteAttributeString("maxKeysPerCustomer", GetStringData(dr, "MaxKeysPerCustomer"));
                        writer.WriteAttributeString("CustomerID", GetStringData(dr, "CustomerID"));
                        writer.WriteAttributeString("NumPermKeysIssued", GetStringData(dr, "NumPermKeysIssued"));
                        writer.WriteAttributeString("NumTrialKeysIssued", GetStringData(dr, "NumTrialKeysIssued"));
                        writer.WriteAttributeString("NumSubscriptionKeysIssued", GetStringData(dr, "NumSubscriptionKeysIssued"));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteFullEndElement();
                writer.Close();
                // Reached only when every row has been written, and then the file is complete.
                // Exceptions are logged with event number 40 and return false.
                ok = true;
            }
            catch (Exception e)
            {
                IsApp.WriteException(e, string.Format("Exception saving affiliates {0}", filename), 40, "QlmUserGroupMgr");
            }
            return ok;
        }
        /// <summary>
        /// GetStringData
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        private string GetStringData(System.Data.DataRow dr, string colName)
        {
            try
            {
                // A missing column and a DBNull value both return an empty string, the same as any
                // exception.
                if (dr.Table.Columns.Contains(colName))
                {
                    if (!dr.IsNull(colName))
                    {
                        // ToString on the stored value uses the current culture for numbers and
                        // dates.
                        return dr[colName].ToString();
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        //------------------------------------------------------------
        /// <summary>
        /// GetLongData
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        private long GetLongData(System.Data.DataRow dr, string colName)
        {
            try
            {
                if (dr.Table.Columns.Contains(colName))
                {
                    if (!dr.IsNull(colName))
                    {
                        // Unboxing to long works only for values stored as Int64. Any other type
                        // throws, which is caught, and -1 is returned. A stored -1 and a failure
                        // therefore look the same.
                        return (long)dr[colName];
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        //------------------------------------------------------------
        /// <summary>
        /// GetIntData
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        private int GetIntData(System.Data.DataRow dr, string colName)
        {
            try
            {
                if (dr.Table.Columns.Contains(colName))
                {
                    if (!dr.IsNull(colName))
                    {
                        // Unboxing to int works only for values stored as Int32. Other numeric
                        // types, a missing column and a null all give -1.
                        return (int)dr[colName];
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        //------------------------------------------------------------
        /// <summary>
        /// GetDateTimeData
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        private DateTime GetDateTimeData(System.Data.DataRow dr, string colName)
        {
            try
            {
                if (dr.Table.Columns.Contains(colName))
                {
                    if (!dr.IsNull(colName))
                    {
                        // A missing column, a null, or a value not stored as DateTime gives
                        // MinValue.
                        return (DateTime)dr[colName];
                    }
                }
            }
            catch
            {
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        //------------------------------------------------------------
        /// <summary>
        /// GetBoolData
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        private bool GetBoolData(System.Data.DataRow dr, string colName)
        {
            try
            {
                if (dr.Table.Columns.Contains(colName))
                {
                    if (!dr.IsNull(colName))
                    {
                        // A missing column or a null gives false, so CreateAffiliate's flags that
                        // start as true end up false when their column is absent.
                        return (bool)dr[colName];
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        #endregion

        #region ----------- public methods --------------

        //------------------------------------------------------------
        /// <summary>
        /// FindAffiliate
        /// </summary>
        /// <param name="affiliateID"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        public QlmUserGroup FindAffiliate(string affiliateID)
        {
            // A null ID throws here. The search ID is trimmed but the stored IDs are not, so
            // "Sales" does not match a stored "Sales ".
            affiliateID = affiliateID.Trim();
            foreach (QlmUserGroup aff in _userGroups)
            {
                // string.Compare with ignoreCase uses the current culture. The first match in list
                // order is returned.
                if (string.Compare(affiliateID, aff.AffiliateID, true) == 0)
                {
                    return aff;
                }
            }
            return null;
        }

        //------------------------------------------------------------
        /// <summary>
        /// FindAffiliateByID
        /// </summary>
        /// <param name="affiliateID"></param>
        /// <returns></returns>
        //------------------------------------------------------------
        public QlmUserGroup FindAffiliateByID(string affiliateID)
        {
            foreach (QlmUserGroup aff in _userGroups)
            {
                // Exact ordinal match with no trimming, so "sales" does not find "Sales". Unlike
                // FindAffiliate, a null ID does not throw; it matches a group whose ID is null.
                if (aff.AffiliateID == affiliateID)
                {
                    return aff;
                }
            }
            return null;
        }

        //------------------------------------------------------------
        /// <summary>
        /// AreAllSearchesEmpty
        /// </summary>
        /// <returns></returns>
        //------------------------------------------------------------
        public bool AreAllSearchesEmpty()
        {
            // Returns true for an empty list. It returns false as soon as any group has non-empty
            // Searches text.
            foreach (QlmUserGroup aff in _userGroups)
            {
                if (!string.IsNullOrEmpty(aff.Searches))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region  ---------- logging ------
        //------------------------------------------------------------
        /// <summary>
        /// LogEvent to database
        /// </summary>
        //------------------------------------------------------------
        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                // The enum is cast to its number for the bit test against the static loggingLevel.
                int iType = (int)type;
                if ((loggingLevel & iType) == iType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if ((qlmContext != null) && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    }

                    if (string.IsNullOrEmpty(user))
                    {
                        // GetLocalUser returns an empty string, so an empty user stays empty in
                        // the stored event.
                        user = GetLocalUser();
                    }

                    // The event type is stored as a short, with a UTC timestamp and trimmed
                    // details. A null details string throws on Trim, and the catch below drops
                    // that event silently.
                    adapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }
        //------------------------------------------------------------
        /// <summary>
        /// LogEvent to database
        /// </summary>
        //------------------------------------------------------------
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int iType = (int)type;
                if ((loggingLevel & iType) == iType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    // The caller supplies the connection string directly, since the static
                    // overload has no context. It still uses the shared static loggingLevel.
                    adapter.Connection.ConnectionString = sqlConnectionString;

                    if (string.IsNullOrEmpty(user))
                    {
                        user = GetLocalUser();
                    }

                    adapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }
        //------------------------------------------------------------
        /// <summary>
        /// GetLocalUser
        /// </summary>
        /// <returns></returns>
        //------------------------------------------------------------
        private static string GetLocalUser()
        {
            // Always returns an empty string, whatever the environment.
            return string.Empty;
        }
        //------------------------------------------------------------
        /// <summary>
        /// AddAuditRecord is really an add audit trail event to db using AuditTrailMgr
        /// </summary>
        //------------------------------------------------------------
        private void AddAuditRecord(QlmAuditTrailMgr auditTrailMgr, QlmContext qlmContext, string detail, int eventId)
        {
            try
            {
                // The enum name becomes the event name with underscores turned into dots, so
                // Server_UserGroup_Added gives "Server.UserGroup.Added". An ID with no named
                // member gives its digits, for example "42".
                string evName = ((QlmAuditTrailMgr.EAuditTrailIdentifier)eventId).ToString().Replace('_', '.');

                // Any exception, including one from a null auditTrailMgr, is swallowed, so a lost
                // audit record is not reported to TransferAffiliatesToDb.
                auditTrailMgr.AddAuditTrailRecord(eventId, evName, detail, QlmContext.GetCallingUser(qlmContext));

            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
