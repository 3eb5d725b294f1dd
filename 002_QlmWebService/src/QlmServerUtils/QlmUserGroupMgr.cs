/*
 * Keeps an in-memory list of user groups (affiliates), each with key quotas, issued-key counters
 * and permission flags, and moves that list between XML text or files, serialized DataSets and the
 * Affiliates database table. The loaders build QlmUserGroup objects from XML attributes or
 * DataRows, putting a default in place of each absent value, and append them to the shared
 * userGroupList; only LoadFromXmlDocument clears the list first. TransferAffiliatesToDb writes the
 * list back to the table: it inserts groups that have no row, deletes rows for groups flagged
 * Deleted and updates rows that changed, adding an audit record after each change. Every database
 * call creates a fresh table adapter and points it at the context's connection string when one is
 * set. Event logging passes through a static bitmask that all instances share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using QlmLicenseLib;

namespace QlmServerUtils;

/// <summary>
/// One instance owns one userGroupList. The list changes only through the loaders, AddAffiliate,
/// DeleteAffiliate, or the live list returned by UserGroups. TransferAffiliatesToDb, both SaveToXml
/// overloads and the lookup methods read it back.
/// </summary>
public class QlmUserGroupMgr
{
    const string ModuleName = "QlmUserGroupMgr";

    /// <summary>
    /// May be null. Every method that opens an adapter checks both the context and its connection
    /// string before overriding the adapter's connection. The context is also handed, null or not,
    /// to each QlmUserGroup built here.
    /// </summary>
    QlmServerHelper.QlmContext context;

    /// <summary>
    /// Working set of groups. The loaders append to it. Entries flagged Deleted stay in it until
    /// TransferAffiliatesToDb removes their rows, and they remain in it even after that.
    /// DeleteAffiliate drops an entry outright instead, so no database delete ever follows for that
    /// group.
    /// </summary>
    List<QlmUserGroup> userGroupList = [];

    /// <summary>
    /// Starts at DateTime.MinValue. It is set to the local DateTime.Now after a successful
    /// LoadFromDb, LoadFromDataSet or LoadFromXmlDocument. Only the LastUpdate property reads it in
    /// this class.
    /// </summary>
    DateTime lastUpdate = DateTime.MinValue;

    /// <summary>
    /// Copies the context's LoggingLevel into the static loggingLevel field. Constructing a manager
    /// therefore changes the filter for every instance and for the static LogEvent overload. A null
    /// context leaves the previous level in place, which starts at 3.
    /// </summary>
    public QlmUserGroupMgr(QlmServerHelper.QlmContext qlmContext)
    {
        context = qlmContext;

        if (qlmContext is not null)
        {
            loggingLevel = qlmContext.LoggingLevel;
        }
    }

    /// <summary>
    /// Has a public setter, so callers can reset it. The loaders overwrite it on success.
    /// </summary>
    public DateTime LastUpdate
    {
        get { return lastUpdate; }
        set { lastUpdate = value; }
    }

    /// <summary>
    /// Returns every Affiliates row wrapped in a new DataSet built by DsUtils. When the table is
    /// empty it logs event 80 and returns null instead, so callers must handle null.
    /// </summary>
    public DataSet DbGetAllAfilliates()
    {
        DataSet dataset;
        DataRow[] rows;

        int i;

        // The adapter's connection is redirected only when the context carries a non-blank
        // connection string; otherwise the adapter keeps the connection it was created with. Every
        // database method below uses this same setup.
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = affiliatesTableAdapter.GetAllAffiliates();
        if (affiliatesDataTable.Rows.Count > 0)
        {
            dataset = DsUtils.NewDataSet();

            i = 0;
            // The rows are copied into an array of exactly Rows.Count entries because
            // DsUtils.AddDataTable takes a DataRow array. For 3 rows, i runs 0, 1, 2 and ends at
            // 3.
            rows = new DataRow[affiliatesDataTable.Rows.Count];
            foreach (DataRow row in affiliatesDataTable.Rows)
            {
                rows[i] = row;
                i++;
            }

            DsUtils.AddDataTable(dataset, rows);
            return dataset;
        }

        // Event 80 at Information level is written only if the logging bitmask includes that
        // level's bits.
        LogEvent("DbGetAllAffiliates", 80, QlmApp.EventType.Information, "DbGetAllAffiliates", "", "No affiliates found");
        return null;
    }

    /// <summary>
    /// Runs the adapter's InitializeNumKeysIssued command and returns true when it affected at
    /// least one row. On an empty table it returns false even though nothing threw. Adapter
    /// exceptions reach the caller.
    /// </summary>
    public bool ResetNumKeysIssues()
    {
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        return affiliatesTableAdapter.InitializeNumKeysIssued() > 0;
    }

    /// <summary>
    /// Looks up one group directly in the database, not in userGroupList. A blank ID, or an ID with
    /// no matching row, returns null. The result is a new object and is not added to the list.
    /// </summary>
    public QlmUserGroup DbFindAffiliate(string affiliateID)
    {
        CalneLio.AffiliatesDs.AffiliatesRow affiliatesRow;
        long maxReactivationsPerKey;

        long defaultMaintenancePlan;
        bool canSeeAllData;
        bool canEditLicense;
        bool canSendMail;
        bool maintenancePlanEnabledByDefault;
        string searches;
        string emailTemplates;

        QlmUserGroup affiliate = null;

        if (String.IsNullOrWhiteSpace(affiliateID))
        {
            return affiliate;
        }

        // The ID is sanitized before the query. DbAddUserGroup and DbUpdateUserGroup apply the
        // same transform when they write the ID, so the lookup key has the form in which IDs are
        // stored.
        affiliateID = StringUtils.CIMakeSafeForFileSystem(affiliateID);

        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = new CalneLio.AffiliatesDs.AffiliatesDataTable();
        affiliatesTableAdapter.FillByAffiliateID(affiliatesDataTable, affiliateID);
        // An unmatched ID leaves zero rows, and the method returns null.
        if (affiliatesDataTable is null || affiliatesDataTable.Rows.Count <= 0)
        {
            return affiliate;
        }

        // If several rows share the ID, only the first one is used.
        affiliatesRow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliatesDataTable.Rows[0];

        // Null columns are replaced by defaults here: MaxActivationsPerKey becomes 1000,
        // DefaultExpiryDuration -1, DefaultMaintenancePlan 365 and CanSendMail true.
        // CanSeeAllData, CanEditLicense and MaintenancePlanEnabledByDefault become false.
        if (affiliatesRow.IsMaxActivationsPerKeyNull())
        {
            maxReactivationsPerKey = 1000;
        }
        else
        {
            maxReactivationsPerKey = affiliatesRow.MaxActivationsPerKey;
        }

        // -1 is kept when the column is null.
        long defaultExpiryDuration = -1;
        if (!affiliatesRow.IsDefaultExpiryDurationNull())
        {
            defaultExpiryDuration = affiliatesRow.DefaultExpiryDuration;
        }

        defaultMaintenancePlan = 365L;
        if (!affiliatesRow.IsDefaultMaintenancePlanNull())
        {
            defaultMaintenancePlan = affiliatesRow.DefaultMaintenancePlan;
        }

        canSeeAllData = false;
        if (!affiliatesRow.IsCanSeeAllDataNull())
        {
            canSeeAllData = affiliatesRow.CanSeeAllData;
        }

        canEditLicense = false;
        if (!affiliatesRow.IsCanEditLicenseNull())
        {
            canEditLicense = affiliatesRow.CanEditLicense;
        }

        // CanSendMail is the only one of these four flags that becomes true when its column is
        // null.
        canSendMail = true;
        if (!affiliatesRow.IsCanSendMailNull())
        {
            canSendMail = affiliatesRow.CanSendMail;
        }

        maintenancePlanEnabledByDefault = false;
        if (!affiliatesRow.IsMaintenancePlanEnabledByDefaultNull())
        {
            maintenancePlanEnabledByDefault = affiliatesRow.MaintenancePlanEnabledByDefault;
        }

        // Searches and EmailTemplates fall back to string.Empty, so the group never receives null
        // for them from this path.
        searches = string.Empty;
        if (!affiliatesRow.IsSearchesNull())
        {
            searches = affiliatesRow.Searches;
        }

        emailTemplates = string.Empty;
        if (!affiliatesRow.IsEmailTemplatesNull())
        {
            emailTemplates = affiliatesRow.EmailTemplates;
        }

        // Within the constructor call, null quota columns become -1, null issued counters become 0
        // and a null MaxExpiryDate becomes DateTime.MinValue. Flags written as IsXNull() ? true :
        // X become true when null. Flags written as !IsXNull() && X become false when null: delete
        // keys, delete customers, generic license, analytics, all organizations, mobile app and
        // encryption keys. AffiliateID fills both the ID and the name, and CustomerID is narrowed
        // to int.
        affiliate = new QlmUserGroup(context, affiliatesRow.AffiliateID, affiliatesRow.AffiliateID,
            affiliatesRow.IsMaxEvalKeysPerComputerIDNull() ? -1 : affiliatesRow.MaxEvalKeysPerComputerID,
            affiliatesRow.IsMaxPermKeysPerComputerIDNull() ? -1 : affiliatesRow.MaxPermKeysPerComputerID,
            affiliatesRow.IsMaxTotalKeysNull() ? -1 : affiliatesRow.MaxTotalKeys,
            affiliatesRow.IsNumKeysIssuedNull() ? 0 : affiliatesRow.NumKeysIssued,
            affiliatesRow.IsProductsNull() ? string.Empty : affiliatesRow.Products,
            affiliatesRow.IsCanCreateKeysNull() ? true : affiliatesRow.CanCreateKeys,
            affiliatesRow.IsCanActivateKeysNull() ? true : affiliatesRow.CanActivateKeys,
            affiliatesRow.IsCanReleaseKeysNull() ? true : affiliatesRow.CanReleaseKeys,
            !affiliatesRow.IsCanDeleteKeysNull() && affiliatesRow.CanDeleteKeys,
            affiliatesRow.IsCanRevokeKeysNull() ? true : affiliatesRow.CanRevokeKeys,
            affiliatesRow.IsCanRenewSubscriptionNull() ? true : affiliatesRow.CanRenewSubscription,
            affiliatesRow.IsCanCreateCustomersNull() ? true : affiliatesRow.CanCreateCustomers,
            !affiliatesRow.IsCanDeleteCustomersNull() && affiliatesRow.CanDeleteCustomers,
            affiliatesRow.IsCanExportKeysNull() ? true : affiliatesRow.CanExportKeys,
            maxReactivationsPerKey,
            affiliatesRow.IsCanSetExpiryDurationNull() ? true : affiliatesRow.CanSetExpiryDuration,
            defaultExpiryDuration,
            affiliatesRow.IsCanSetExpiryDateNull() ? true : affiliatesRow.CanSetExpiryDate,
            affiliatesRow.IsCanSetMaintenancePlanNull() ? true : affiliatesRow.CanSetMaintenancePlan,
            defaultMaintenancePlan,
            !affiliatesRow.IsCanSetGenericLicenseNull() && affiliatesRow.CanSetGenericLicense,
            canSeeAllData,
            canEditLicense,
            maintenancePlanEnabledByDefault,
            canSendMail,
            searches,
            emailTemplates,
            affiliatesRow.IsMaxPermKeysNull() ? -1 : affiliatesRow.MaxPermKeys,
            affiliatesRow.IsMaxTrialKeysNull() ? -1 : affiliatesRow.MaxTrialKeys,
            affiliatesRow.IsMinTrialDurationNull() ? -1 : affiliatesRow.MinTrialDuration,
            affiliatesRow.IsMaxTrialDurationNull() ? -1 : affiliatesRow.MaxTrialDuration,
            affiliatesRow.IsMaxActivationsInKeyNull() ? -1 : affiliatesRow.MaxActivationsInKey,
            affiliatesRow.IsMaxKeysPerCustomerNull() ? -1 : affiliatesRow.MaxKeysPerCustomer,
            affiliatesRow.IsCanSetFloatingSeatsNull() ? true : affiliatesRow.CanSetFloatingSeats,
            affiliatesRow.IsCanSetFeaturesNull() ? true : affiliatesRow.CanSetFeatures,
            affiliatesRow.IsCanSetProductPropertiesNull() ? true : affiliatesRow.CanSetProductProperties,
            affiliatesRow.IsMaxExpiryDateNull() ? DateTime.MinValue : affiliatesRow.MaxExpiryDate,
            affiliatesRow.IsMaxSubscriptionKeysNull() ? -1 : affiliatesRow.MaxSubscriptionKeys,
            affiliatesRow.IsCustomerIDNull() ? -1 : (int)affiliatesRow.CustomerID,
            affiliatesRow.IsNumPermKeysIssuedNull() ? 0 : affiliatesRow.NumPermKeysIssued,
            affiliatesRow.IsNumTrialKeysIssuedNull() ? 0 : affiliatesRow.NumTrialKeysIssued,
            affiliatesRow.IsNumSubscriptionKeysIssuedNull() ? 0 : affiliatesRow.NumSubscriptionKeysIssued,
            !affiliatesRow.IsCanViewAnalyticsNull() && affiliatesRow.CanViewAnalytics,
            !affiliatesRow.IsCanSeeAllOrganizationsNull() && affiliatesRow.CanSeeAllOrganizations,
            !affiliatesRow.IsCanLoginToMobileAppNull() && affiliatesRow.CanLoginToMobileApp,
            !affiliatesRow.IsCanAccessLicenseServerEncryptionKeysNull() && affiliatesRow.CanAccessLicenseServerEncryptionKeys);

        // The group receives the context's connection string only when one is set; otherwise
        // ConnectionString is not assigned here.
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                affiliate.ConnectionString = context.ConnectionString;
            }
        }

        return affiliate;
    }

    /// <summary>
    /// Reverse lookup from a customer ID to the AffiliateID of the first matching row. A negative
    /// ID skips the query. Both a negative ID and an ID with no match return string.Empty, not
    /// null.
    /// </summary>
    public string DbFindAffiliate(int customerID)
    {
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        // Zero is accepted as a customer ID; only negative values are rejected.
        if (customerID >= 0)
        {
            CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = affiliatesTableAdapter.GetAffiliateByCustomerID(customerID);
            if (affiliatesDataTable is not null && affiliatesDataTable.Rows.Count > 0)
            {
                CalneLio.AffiliatesDs.AffiliatesRow affiliatesRow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliatesDataTable.Rows[0];

                // The stored AffiliateID is returned as the database holds it, without sanitizing.
                return affiliatesRow.AffiliateID;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Removes every row through the adapter's DeleteAllAffiliates command and does not touch
    /// userGroupList. The in-memory list and the table disagree until one of them is reloaded or
    /// transferred. Exceptions reach the caller.
    /// </summary>
    public void DbDeleteAllAffiliates()
    {
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        affiliatesTableAdapter.DeleteAllAffiliates();
    }

    /// <summary>
    /// Derives the next ID from the adapter's GetLastAffiliateID scalar. A result of 41 becomes the
    /// string "41", and the method returns 42. A null result converts to an empty string, and the
    /// method returns 0. Int32.Parse throws for non-numeric text, and that exception is not caught
    /// here.
    /// </summary>
    public int DbGetNextAffiliateID()
    {
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        string num = Convert.ToString(affiliatesTableAdapter.GetLastAffiliateID());
        if (num.Length > 0)
        {
            return Int32.Parse(num) + 1;
        }

        return 0;
    }

    /// <summary>
    /// Inserts one row from the group's properties. The sanitized AffiliateID is passed as both the
    /// ID and the name. The adapter's result is returned, and TransferAffiliatesToDb treats exactly
    /// 1 as success. Exceptions reach the caller.
    /// </summary>
    public int DbAddUserGroup(QlmUserGroup affiliate)
    {
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
        if (context is not null)
        {
            if (!string.IsNullOrWhiteSpace(context.ConnectionString))
            {
                DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
            }
        }

        return affiliatesTableAdapter.AddAffiliate(StringUtils.CIMakeSafeForFileSystem(affiliate.AffiliateID), StringUtils.CIMakeSafeForFileSystem(affiliate.AffiliateID), affiliate.MaxEvalKeysPerComputerID, affiliate.MaxPermKeysPerComputerID, affiliate.MaxTotalKeys, affiliate.NumKeysIssued, affiliate.Products, affiliate.CanCreateKeys, affiliate.CanActivateKeys, affiliate.CanReleaseKeys, affiliate.CanDeleteKeys, affiliate.CanRevokeKeys, affiliate.CanRenewSubscription, affiliate.CanCreateCustomers, affiliate.CanDeleteCustomers, affiliate.CanExportKeys, affiliate.MaxReactivationsPerKey, affiliate.CanSetExpiryDuration, affiliate.DefaultExpiryDuration, affiliate.CanSetExpiryDate, affiliate.CanSetMaintenancePlan, affiliate.DefaultMaintenancePlanDuration, affiliate.CanSetGenericLicense, affiliate.CanSeeAllData, affiliate.CanEditLicense, affiliate.MaintenancePlanEnabledByDefault, affiliate.CanSendMail, affiliate.Searches, affiliate.EmailTemplates, affiliate.MaxPermKeys, affiliate.MaxTrialKeys, affiliate.MinTrialDuration, affiliate.MaxTrialDuration, affiliate.MaxActivationsInKey, affiliate.MaxKeysPerCustomer, affiliate.CanSetFloatingSeats, affiliate.CanSetFeatures, affiliate.CanSetProductProperties, affiliate.MaxExpiryDate, affiliate.MaxSubscriptionKeys, affiliate.CustomerID, affiliate.CanViewAnalytics, affiliate.CanSeeAllOrganizations, affiliate.CanLoginToMobileApp, affiliate.CanAccessLicenseServerEncryptionKeys);
    }

    /// <summary>
    /// Writes the group's properties, including NumKeysIssued, to its row. Any exception, including
    /// one from adapter creation inside the try, is logged as event 85 and swallowed. Callers get
    /// no signal that the update failed.
    /// </summary>
    public void DbUpdateUserGroup(QlmUserGroup affiliate)
    {
        try
        {
            CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if (context is not null)
            {
                if (!string.IsNullOrWhiteSpace(context.ConnectionString))
                {
                    DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
                }
            }

            // The first two arguments are the sanitized ID, used as the new ID and as the name;
            // the last argument is the raw AffiliateID. Here CanRevokeKeys comes after
            // CanSetGenericLicense, not in the position it takes in DbAddUserGroup, so this list
            // must follow UpdateAffiliate's own parameter order.
            affiliatesTableAdapter.UpdateAffiliate(StringUtils.CIMakeSafeForFileSystem(affiliate.AffiliateID),
                StringUtils.CIMakeSafeForFileSystem(affiliate.AffiliateID),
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
                affiliate.AffiliateID);
        }
        catch (Exception exp)
        {
            // Event 85 uses the Information level, so it is stored only if loggingLevel includes
            // those bits. LogEvent sanitizes the exception text before storing it.
            LogEvent("DbUpdateUserGroup", 85, QlmApp.EventType.Information, "DbUpdateUserGroup", "", ExceptionUtils.ExceptionAsString(exp));
        }
    }

    /// <summary>
    /// Compares a group with a database row property by property and returns true when any property
    /// differs, appending one description per difference to sb. Each row value is normalized with
    /// the same null default in the test and in the logged value, so a null column matches a group
    /// that holds that default. For example, a null MaxTotalKeys reads as -1 and matches a group
    /// whose MaxTotalKeys is -1. Entries are appended to sb back to back, with no separator.
    /// </summary>
    public bool AreDifferent(QlmUserGroup affiliate, CalneLio.AffiliatesDs.AffiliatesRow drow, StringBuilder sb)
    {
        // Set only by the local Append through its ref parameter. It starts false, so an identical
        // group and row return false and leave sb untouched.
        bool and = false;

        #region Test equality of each property

        // Each block below tests one property. On a mismatch it logs the row value as before and
        // the group value as after. For example, group 365 against row 30 appends
        // "DefaultMaintenancePlanDuration, before:30, after: 365".
        if (affiliate.DefaultMaintenancePlanDuration != (drow.IsDefaultMaintenancePlanNull() ? -1 : drow.DefaultMaintenancePlan))
        {
            Append("DefaultMaintenancePlanDuration", affiliate.DefaultMaintenancePlanDuration, (drow.IsDefaultMaintenancePlanNull() ? -1 : drow.DefaultMaintenancePlan), ref and);
        }

        if (affiliate.MaxEvalKeysPerComputerID != (drow.IsMaxEvalKeysPerComputerIDNull() ? -1 : drow.MaxEvalKeysPerComputerID))
        {
            Append("MaxEvalKeysPerComputerID", affiliate.MaxEvalKeysPerComputerID, (drow.IsMaxEvalKeysPerComputerIDNull() ? -1 : drow.MaxEvalKeysPerComputerID), ref and);
        }

        if (affiliate.MaxPermKeysPerComputerID != (drow.IsMaxPermKeysPerComputerIDNull() ? -1 : drow.MaxPermKeysPerComputerID))
        {
            Append("MaxPermKeysPerComputerID", affiliate.MaxPermKeysPerComputerID, (drow.IsMaxPermKeysPerComputerIDNull() ? -1 : drow.MaxPermKeysPerComputerID), ref and);
        }

        if (affiliate.MaxTotalKeys != (drow.IsMaxTotalKeysNull() ? -1 : drow.MaxTotalKeys))
        {
            Append("MaxTotalKeys", affiliate.MaxTotalKeys, (drow.IsMaxTotalKeysNull() ? -1 : drow.MaxTotalKeys), ref and);
        }

        // String properties are compared with StringUtils.Equals, with a null column read as
        // string.Empty.
        if (!StringUtils.Equals(affiliate.Products, (drow.IsProductsNull() ? string.Empty : drow.Products)))
        {
            Append("Products", affiliate.Products, (drow.IsProductsNull() ? string.Empty : drow.Products), ref and);
        }

        // Permission flags in the IsXNull() ? true : X form treat a null column as true.
        if (affiliate.CanCreateKeys != (drow.IsCanCreateKeysNull() ? true : drow.CanCreateKeys))
        {
            Append("CanCreateKeys", affiliate.CanCreateKeys, (drow.IsCanCreateKeysNull() ? true : drow.CanCreateKeys), ref and);
        }

        if (affiliate.CanActivateKeys != (drow.IsCanActivateKeysNull() ? true : drow.CanActivateKeys))
        {
            Append("CanActivateKeys", affiliate.CanActivateKeys, (drow.IsCanActivateKeysNull() ? true : drow.CanActivateKeys), ref and);
        }

        if (affiliate.CanReleaseKeys != (drow.IsCanReleaseKeysNull() ? true : drow.CanReleaseKeys))
        {
            Append("CanReleaseKeys", affiliate.CanReleaseKeys, (drow.IsCanReleaseKeysNull() ? true : drow.CanReleaseKeys), ref and);
        }

        if (affiliate.CanDeleteKeys != (!drow.IsCanDeleteKeysNull() && drow.CanDeleteKeys))
        {
            Append("CanDeleteKeys", affiliate.CanDeleteKeys, (!drow.IsCanDeleteKeysNull() && drow.CanDeleteKeys), ref and);
        }

        if (affiliate.CanRenewSubscription != (drow.IsCanRenewSubscriptionNull() ? true : drow.CanRenewSubscription))
        {
            Append("CanRenewSubscription", affiliate.CanRenewSubscription, (drow.IsCanRenewSubscriptionNull() ? true : drow.CanRenewSubscription), ref and);
        }

        if (affiliate.CanCreateCustomers != (drow.IsCanCreateCustomersNull() ? true : drow.CanCreateCustomers))
        {
            Append("CanCreateCustomers", affiliate.CanCreateCustomers, (drow.IsCanCreateCustomersNull() ? true : drow.CanCreateCustomers), ref and);
        }

        if (affiliate.CanDeleteCustomers != (!drow.IsCanDeleteCustomersNull() && drow.CanDeleteCustomers))
        {
            Append("CanDeleteCustomers", affiliate.CanDeleteCustomers, (!drow.IsCanDeleteCustomersNull() && drow.CanDeleteCustomers), ref and);
        }

        if (affiliate.CanExportKeys != (drow.IsCanExportKeysNull() ? true : drow.CanExportKeys))
        {
            Append("CanExportKeys", affiliate.CanExportKeys, (drow.IsCanExportKeysNull() ? true : drow.CanExportKeys), ref and);
        }

        // The group's MaxReactivationsPerKey is compared with the MaxActivationsPerKey column,
        // with a null column read as -1, and is logged under the column's name.
        if (affiliate.MaxReactivationsPerKey != (drow.IsMaxActivationsPerKeyNull() ? -1 : drow.MaxActivationsPerKey))
        {
            Append("MaxActivationsPerKey", affiliate.MaxReactivationsPerKey, (drow.IsMaxActivationsPerKeyNull() ? -1 : drow.MaxActivationsPerKey), ref and);
        }

        if (affiliate.CanSetExpiryDuration != (drow.IsCanSetExpiryDurationNull() ? true : drow.CanSetExpiryDuration))
        {
            Append("CanSetExpiryDuration", affiliate.CanSetExpiryDuration, (drow.IsCanSetExpiryDurationNull() ? true : drow.CanSetExpiryDuration), ref and);
        }

        if (affiliate.DefaultExpiryDuration != (drow.IsDefaultExpiryDurationNull() ? -1 : drow.DefaultExpiryDuration))
        {
            Append("DefaultExpiryDuration", affiliate.DefaultExpiryDuration, (drow.IsDefaultExpiryDurationNull() ? -1 : drow.DefaultExpiryDuration), ref and);
        }

        if (affiliate.CanSetExpiryDate != (drow.IsCanSetExpiryDateNull() ? true : drow.CanSetExpiryDate))
        {
            Append("CanSetExpiryDate", affiliate.CanSetExpiryDate, (drow.IsCanSetExpiryDateNull() ? true : drow.CanSetExpiryDate), ref and);
        }

        if (affiliate.CanSetMaintenancePlan != (drow.IsCanSetMaintenancePlanNull() ? true : drow.CanSetMaintenancePlan))
        {
            Append("CanSetMaintenancePlan", affiliate.CanSetMaintenancePlan, (drow.IsCanSetMaintenancePlanNull() ? true : drow.CanSetMaintenancePlan), ref and);
        }

        if (affiliate.MaintenancePlanEnabledByDefault != (!drow.IsMaintenancePlanEnabledByDefaultNull() && drow.MaintenancePlanEnabledByDefault))
        {
            Append("MaintenancePlanEnabledByDefault", affiliate.MaintenancePlanEnabledByDefault, (!drow.IsMaintenancePlanEnabledByDefaultNull() && drow.MaintenancePlanEnabledByDefault), ref and);
        }

        if (affiliate.CanSetGenericLicense != (!drow.IsCanSetGenericLicenseNull() && drow.CanSetGenericLicense))
        {
            Append("CanSetGenericLicense", affiliate.CanSetGenericLicense, (!drow.IsCanSetGenericLicenseNull() && drow.CanSetGenericLicense), ref and);
        }

        if (affiliate.CanRevokeKeys != (drow.IsCanRevokeKeysNull() ? true : drow.CanRevokeKeys))
        {
            Append("CanRevokeKeys", affiliate.CanRevokeKeys, (drow.IsCanRevokeKeysNull() ? true : drow.CanRevokeKeys), ref and);
        }

        if (affiliate.CanSeeAllData != (!drow.IsCanSeeAllDataNull() && drow.CanSeeAllData))
        {
            Append("CanSeeAllData", affiliate.CanSeeAllData, (!drow.IsCanSeeAllDataNull() && drow.CanSeeAllData), ref and);
        }

        // CanEditLicense treats a null column as true in this comparison.
        if (affiliate.CanEditLicense != (drow.IsCanEditLicenseNull() ? true : drow.CanEditLicense))
        {
            Append("CanEditLicense", affiliate.CanEditLicense, (drow.IsCanEditLicenseNull() ? true : drow.CanEditLicense), ref and);
        }

        if (affiliate.CanSendMail != (drow.IsCanSendMailNull() ? true : drow.CanSendMail))
        {
            Append("CanSendMail", affiliate.CanSendMail, (drow.IsCanSendMailNull() ? true : drow.CanSendMail), ref and);
        }

        if (!StringUtils.Equals(affiliate.Searches, (drow.IsSearchesNull() ? string.Empty : drow.Searches)))
        {
            Append("Searches", affiliate.Searches, (drow.IsSearchesNull() ? string.Empty : drow.Searches), ref and);
        }

        if (!StringUtils.Equals(affiliate.EmailTemplates, (drow.IsEmailTemplatesNull() ? string.Empty : drow.EmailTemplates)))
        {
            Append("EmailTemplates", affiliate.EmailTemplates, (drow.IsEmailTemplatesNull() ? string.Empty : drow.EmailTemplates), ref and);
        }

        if (affiliate.MaxPermKeys != (drow.IsMaxPermKeysNull() ? -1 : drow.MaxPermKeys))
        {
            Append("MaxPermKeys", affiliate.MaxPermKeys, (drow.IsMaxPermKeysNull() ? -1 : drow.MaxPermKeys), ref and);
        }

        if (affiliate.MaxTrialKeys != (drow.IsMaxTrialKeysNull() ? -1 : drow.MaxTrialKeys))
        {
            Append("MaxTrialKeys", affiliate.MaxTrialKeys, (drow.IsMaxTrialKeysNull() ? -1 : drow.MaxTrialKeys), ref and);
        }

        if (affiliate.MinTrialDuration != (drow.IsMinTrialDurationNull() ? -1 : drow.MinTrialDuration))
        {
            Append("MinTrialDuration", affiliate.MinTrialDuration, (drow.IsMinTrialDurationNull() ? -1 : drow.MinTrialDuration), ref and);
        }

        if (affiliate.MaxTrialDuration != (drow.IsMaxTrialDurationNull() ? -1 : drow.MaxTrialDuration))
        {
            Append("MaxTrialDuration", affiliate.MaxTrialDuration, (drow.IsMaxTrialDurationNull() ? -1 : drow.MaxTrialDuration), ref and);
        }

        if (affiliate.MaxActivationsInKey != (drow.IsMaxActivationsInKeyNull() ? -1 : drow.MaxActivationsInKey))
        {
            Append("MaxActivationsInKey", affiliate.MaxActivationsInKey, (drow.IsMaxActivationsInKeyNull() ? -1 : drow.MaxActivationsInKey), ref and);
        }

        if (affiliate.MaxKeysPerCustomer != (drow.IsMaxKeysPerCustomerNull() ? -1 : drow.MaxKeysPerCustomer))
        {
            Append("MaxKeysPerCustomer", affiliate.MaxKeysPerCustomer, (drow.IsMaxKeysPerCustomerNull() ? -1 : drow.MaxKeysPerCustomer), ref and);
        }

        if (affiliate.CanSetFloatingSeats != (drow.IsCanSetFloatingSeatsNull() ? true : drow.CanSetFloatingSeats))
        {
            Append("CanSetFloatingSeats", affiliate.CanSetFloatingSeats, (drow.IsCanSetFloatingSeatsNull() ? true : drow.CanSetFloatingSeats), ref and);
        }

        if (affiliate.CanSetFeatures != (drow.IsCanSetFeaturesNull() ? true : drow.CanSetFeatures))
        {
            Append("CanSetFeatures", affiliate.CanSetFeatures, (drow.IsCanSetFeaturesNull() ? true : drow.CanSetFeatures), ref and);
        }

        if (affiliate.CanSetProductProperties != (drow.IsCanSetProductPropertiesNull() ? true : drow.CanSetProductProperties))
        {
            Append("CanSetProductProperties", affiliate.CanSetProductProperties, (drow.IsCanSetProductPropertiesNull() ? true : drow.CanSetProductProperties), ref and);
        }

        // Dates are compared through DateUtils.AreEqual, with a null column read as
        // DateTime.MinValue.
        if (!DateUtils.AreEqual(affiliate.MaxExpiryDate, (drow.IsMaxExpiryDateNull() ? DateTime.MinValue : drow.MaxExpiryDate)))
        {
            Append("MaxExpiryDate", affiliate.MaxExpiryDate, (drow.IsMaxExpiryDateNull() ? DateTime.MinValue : drow.MaxExpiryDate), ref and);
        }

        if (affiliate.MaxSubscriptionKeys != (drow.IsMaxSubscriptionKeysNull() ? -1 : drow.MaxSubscriptionKeys))
        {
            Append("MaxSubscriptionKeys", affiliate.MaxSubscriptionKeys, (drow.IsMaxSubscriptionKeysNull() ? -1 : drow.MaxSubscriptionKeys), ref and);
        }

        // The test uses the column value directly; only the logged old value is cast to int.
        if (affiliate.CustomerID != (drow.IsCustomerIDNull() ? -1 : drow.CustomerID))
        {
            Append("CustomerID", affiliate.CustomerID, (drow.IsCustomerIDNull() ? -1 : (int)drow.CustomerID), ref and);
        }

        // Flags in the !IsXNull() && X form, like this one, treat a null column as false.
        if (affiliate.CanViewAnalytics != (!drow.IsCanViewAnalyticsNull() && drow.CanViewAnalytics))
        {
            Append("CanViewAnalytics", affiliate.CanViewAnalytics, (!drow.IsCanViewAnalyticsNull() && drow.CanViewAnalytics), ref and);
        }

        if (affiliate.CanSeeAllOrganizations != (!drow.IsCanSeeAllOrganizationsNull() && drow.CanSeeAllOrganizations))
        {
            Append("CanSeeAllOrganizations", affiliate.CanSeeAllOrganizations, (!drow.IsCanSeeAllOrganizationsNull() && drow.CanSeeAllOrganizations), ref and);
        }

        if (affiliate.CanLoginToMobileApp != (!drow.IsCanLoginToMobileAppNull() && drow.CanLoginToMobileApp))
        {
            Append("CanLoginToMobileApp", affiliate.CanLoginToMobileApp, (!drow.IsCanLoginToMobileAppNull() && drow.CanLoginToMobileApp), ref and);
        }

        if (affiliate.CanAccessLicenseServerEncryptionKeys != (!drow.IsCanAccessLicenseServerEncryptionKeysNull() && drow.CanAccessLicenseServerEncryptionKeys))
        {
            Append("CanAccessLicenseServerEncryptionKeys", affiliate.CanAccessLicenseServerEncryptionKeys, (!drow.IsCanAccessLicenseServerEncryptionKeysNull() && drow.CanAccessLicenseServerEncryptionKeys), ref and);
        }

        // AffiliateID and AffiliateNewID
        string drowAffId = StringUtils.IsNullOrWhiteSpace(affiliate.AffiliateNewID) ? StringUtils.CIMakeSafeForFileSystem(affiliate.AffiliateID) : StringUtils.CIMakeSafeForFileSystem(affiliate.AffiliateNewID);

        // The ID check compares the ID the group will be stored under with the sanitized row ID.
        // That ID is AffiliateNewID when set, otherwise AffiliateID, sanitized in both cases. A
        // pending rename alone therefore makes the method return true.
        if (!StringUtils.Equals(drowAffId, StringUtils.CIMakeSafeForFileSystem(drow.AffiliateID)))
        {
            Append("AffiliateID", drowAffId, StringUtils.CIMakeSafeForFileSystem(drow.AffiliateID), ref and);
        }

        #endregion Test equality of each property

        return and;

        // Local helper that captures sb. It writes "name, before:old, after: new" and sets the
        // caller's flag through ref, so a single call is enough for AreDifferent to return true.
        void Append(string propertyName, object newValue, object oldValue, ref bool and)
        {
            sb.Append($"{propertyName}, before:{oldValue}, after: {newValue}");

            and = true;
        }
    }

    /// <summary>
    /// Reconciles the table with userGroupList one group at a time. A group with no row is
    /// inserted. A group that has a row and the Deleted flag has that row deleted. Any other group
    /// is updated only when AreDifferent reports a change. Each change adds an audit record through
    /// auditTrailMgr. Adapter exceptions are not caught here, so one failure stops the loop for the
    /// remaining groups.
    /// </summary>
    public void TransferAffiliatesToDb(QlmAuditTrailMgr auditTrailMgr)
    {
        foreach (QlmUserGroup ug in userGroupList)
        {
            // A fresh adapter is created for each group, with the same connection override as the
            // other database methods.
            CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if (context is not null)
            {
                if (!string.IsNullOrWhiteSpace(context.ConnectionString))
                {
                    DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
                }
            }

            CalneLio.AffiliatesDs.AffiliatesRow drow = null;
            // The lookup uses the group's in-memory AffiliateID, not AffiliateNewID, so a group
            // being renamed is found under its old ID.
            CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = affiliatesTableAdapter.GetDataByAffiliateID(ug.AffiliateID);
            if (affiliatesDataTable is not null && affiliatesDataTable.Rows.Count > 0)
            {
                drow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliatesDataTable.Rows[0];
            }

            // The Deleted flag is consulted only when a row already exists.
            if (drow is null)
            {
                // Only a result of exactly 1 produces the "User Group added" audit record.
                if (DbAddUserGroup(ug) == 1)
                {
                    AddAuditTrailRecord(auditTrailMgr, context, String.Concat("User Group added: ", ug.AffiliateID), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Added);
                }
            }
            else
            {
                if (ug.Deleted)
                {
                    // DeleteAffiliate receives the unsanitized ID. The group stays in
                    // userGroupList with Deleted still set, and the audit record is written only
                    // when exactly one row was removed.
                    if (affiliatesTableAdapter.DeleteAffiliate(ug.AffiliateID) == 1)
                    {
                        AddAuditTrailRecord(auditTrailMgr, context, String.Concat("User Group removed: ", ug.AffiliateID), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Removed);
                    }
                }
                else
                {
                    // The target ID is AffiliateNewID when set, otherwise AffiliateID, sanitized
                    // in both cases. It fills both the new-ID and the name arguments, while the
                    // sanitized old AffiliateID goes last to select the row.
                    string affiliateIdToUse = string.Empty;
                    if (StringUtils.IsNullOrWhiteSpace(ug.AffiliateNewID))
                    {
                        affiliateIdToUse = StringUtils.CIMakeSafeForFileSystem(ug.AffiliateID);
                    }
                    else
                    {
                        affiliateIdToUse = StringUtils.CIMakeSafeForFileSystem(ug.AffiliateNewID);
                    }

                    // Narrowed from long to int because it is passed to UpdateAffiliateDefinition
                    // as an int, so the duration must fit in int range.
                    int defaultMaintenancePlanDurationNew = (int)ug.DefaultMaintenancePlanDuration;

                    // The builder collects the change list that becomes the audit message, so a
                    // new one is made for each group.
                    StringBuilder sb = new StringBuilder();
                    if (AreDifferent(ug, drow, sb))
                    {
                        // Unlike DbUpdateUserGroup, this call passes no NumKeysIssued value.
                        affiliatesTableAdapter.UpdateAffiliateDefinition(affiliateIdToUse,
                            affiliateIdToUse,
                            ug.MaxEvalKeysPerComputerID,
                            ug.MaxPermKeysPerComputerID,
                            ug.MaxTotalKeys,
                            ug.Products,
                            ug.CanCreateKeys,
                            ug.CanActivateKeys,
                            ug.CanReleaseKeys,
                            ug.CanDeleteKeys,
                            ug.CanRenewSubscription,
                            ug.CanCreateCustomers,
                            ug.CanDeleteCustomers,
                            ug.CanExportKeys,
                            ug.MaxReactivationsPerKey,
                            ug.CanSetExpiryDuration,
                            ug.DefaultExpiryDuration,
                            ug.CanSetExpiryDate,
                            ug.CanSetMaintenancePlan,
                            defaultMaintenancePlanDurationNew,
                            ug.CanSetGenericLicense,
                            ug.CanRevokeKeys,
                            ug.CanSeeAllData,
                            ug.CanEditLicense,
                            ug.MaintenancePlanEnabledByDefault,
                            ug.CanSendMail,
                            ug.Searches,
                            ug.EmailTemplates,
                            ug.MaxPermKeys,
                            ug.MaxTrialKeys,
                            ug.MinTrialDuration,
                            ug.MaxTrialDuration,
                            ug.MaxActivationsInKey,
                            ug.MaxKeysPerCustomer,
                            ug.CanSetFloatingSeats,
                            ug.CanSetFeatures,
                            ug.CanSetProductProperties,
                            ug.MaxExpiryDate,
                            ug.MaxSubscriptionKeys,
                            ug.CustomerID,
                            ug.CanViewAnalytics,
                            ug.CanSeeAllOrganizations,
                            ug.CanLoginToMobileApp,
                            ug.CanAccessLicenseServerEncryptionKeys,
                            StringUtils.CIMakeSafeForFileSystem(ug.AffiliateID));

                        // The audit record carries the text built by AreDifferent. It is written
                        // after the update call whatever number of rows that call reports.
                        AddAuditTrailRecord(auditTrailMgr, context, sb.ToString(), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Modified);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks only the in-memory list, never the database. FindAffiliate sanitizes the ID and
    /// ignores case.
    /// </summary>
    public bool AffiliateIDExistsInXml(string affiliateID)
    {
        // The null test guards FindAffiliate. The field starts as an empty list and is never set
        // to null in this class.
        return ((userGroupList is not null) && FindAffiliate(affiliateID) is not null);
    }

    /// <summary>
    /// Formats QlmServerUtilsResources.Res_DefaultAffiliateName with 1, 2, 3 and so on until the
    /// result is not yet in userGroupList. With names for 1 and 2 present, it returns the name for
    /// 3. The starting Res_BlankLicenseOwner value is replaced before the first check, and only the
    /// in-memory list is consulted.
    /// </summary>
    public string GenerateAffiliateID()
    {
        int i = 1;
        string uniqueAffiliateID = Res.Res_BlankLicenseOwner;
        do
        {
            uniqueAffiliateID = string.Format(QlmServerUtilsResources.Res_DefaultAffiliateName, i);
            if (!AffiliateIDExistsInXml(uniqueAffiliateID))
            {
                break;
            }

            i++;
        }
        while (true);

        return uniqueAffiliateID;
    }

    /// <summary>
    /// Appends without checking for a duplicate ID; FindAffiliate returns the first match.
    /// </summary>
    public void AddAffiliate(QlmUserGroup affiliate)
    {
        userGroupList.Add(affiliate);
    }

    /// <summary>
    /// Removes the first list entry equal to the argument. No database row is touched, and
    /// TransferAffiliatesToDb will not see the group afterwards.
    /// </summary>
    public void DeleteAffiliate(QlmUserGroup affiliate)
    {
        userGroupList.Remove(affiliate);
    }

    /// <summary>
    /// Returns the live list, so changes made by callers show up in every later method of this
    /// manager.
    /// </summary>
    public List<QlmUserGroup> UserGroups
    {
        get
        {
            return userGroupList;
        }
    }

    /// <summary>
    /// Builds a new list on each access. It keeps groups that are editable, not flagged Deleted,
    /// and whose AffiliateID differs, ignoring case, from StringUtils.Empty. Adding to or removing
    /// from the returned list does not affect userGroupList, but the group objects in it are
    /// shared.
    /// </summary>
    public List<QlmUserGroup> EditableUserGroups
    {
        get
        {
            List<QlmUserGroup> userGroups = [];

            foreach (QlmUserGroup ug in userGroupList)
            {
                if (ug.Editable)
                {
                    if (!ug.Deleted)
                    {
                        // The comparison ignores case, and groups whose ID equals
                        // StringUtils.Empty are left out.
                        if (string.Compare(ug.AffiliateID, StringUtils.Empty, true) != 0)
                        {
                            userGroups.Add(ug);
                        }
                    }
                }
            }

            return userGroups;
        }
    }

    /// <summary>
    /// Parses XML text and hands it to LoadFromXmlDocument. Blank input returns false without
    /// touching the list. A parse error is logged with code 25 and returns false.
    /// </summary>
    public bool LoadFromXmlContent(string xmlContent)
    {
        bool success = false;
        try
        {
            if (StringUtils.IsNullOrWhiteSpace(xmlContent))
            {
                return false;
            }

            XmlDocument doc = new XmlDocument();
            {
                // Clearing XmlResolver stops the parser from fetching external DTDs or entities
                // referenced by the content.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                // Malformed text fails in LoadXml, before LoadFromXmlDocument runs, so the
                // existing list is kept. Once LoadFromXmlDocument starts, it clears the list
                // first.
                success = LoadFromXmlDocument(doc);
            }
        }
        catch (Exception ex)
        {
            IsUtils.IsApp.WriteException(ex, 25, "Catch bloc of QlmUserGroupMgr.LoadFromXmlContent");
        }

        return success; // return
    }

    /// <summary>
    /// Works like LoadFromXmlContent but reads from a path. A blank path returns false, and load or
    /// parse failures are logged with code 30.
    /// </summary>
    public bool LoadFromXml(string filename)
    {
        bool success = false;
        try
        {
            if (StringUtils.IsNullOrWhiteSpace(filename))
            {
                return false;
            }

            XmlDocument doc = new XmlDocument();
            {
                doc.XmlResolver = null;
                // XmlDocument.Load takes a path or URI string. A missing file throws, and the
                // catch below logs it.
                doc.Load(filename);
                success = LoadFromXmlDocument(doc);
            }
        }
        catch (Exception exp)
        {
            IsUtils.IsApp.WriteException(exp, 30, "Catch bloc of QlmUserGroupMgr.LoadFromXml");
        }

        return success; // return
    }

    /// <summary>
    /// Appends one group per Affiliates row through ReadAffiliate without clearing userGroupList
    /// first, so calling it twice duplicates every group. An empty table logs event 80 and returns
    /// false with LastUpdate unchanged.
    /// </summary>
    public bool LoadFromDb()
    {
        bool success = false;
        try
        {
            CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesTableAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            if (context is not null)
            {
                if (!string.IsNullOrWhiteSpace(context.ConnectionString))
                {
                    DbUtils.SetSqlConnection(affiliatesTableAdapter.Connection, context.ConnectionString);
                }
            }

            CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = affiliatesTableAdapter.GetAllAffiliates();
            if (affiliatesDataTable.Rows.Count > 0)
            {
                foreach (DataRow row in affiliatesDataTable.Rows)
                {
                    // ReadAffiliate catches its own errors, so a bad row is skipped, the loop
                    // continues, and success is still reported.
                    ReadAffiliate(row);
                }

                // LastUpdate is stamped with local time.
                LastUpdate = DateTime.Now;
                success = true;
            }
            else
            {
                // The details argument is the resource Res.Res_MODULE, not a message built from
                // this call.
                LogEvent("LoadFromDb", 80, QlmApp.EventType.Information, "LoadFromDb", "", Res.Res_MODULE);
            }
        }
        catch (Exception exp)
        {
            IsUtils.IsApp.WriteException(exp, "Catch bloc of QlmUserGroupMgr.LoadFromDb ()", 70, "LoadFromDb");
        }

        return success;
    }

    /// <summary>
    /// Parses a serialized DataSet string and appends one group per row of its first table, without
    /// clearing the list. A null DataSet or an empty table still counts as success and updates
    /// LastUpdate; only an exception returns false.
    /// </summary>
    public bool LoadFromDataSet(string dataset)
    {
        bool success = false;
        try
        {
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);
            if (ds is not null)
            {
                if (DsUtils.DsTableCountRows(DsUtils.GetDsTable(ds)) > 0)
                {
                    foreach (DataRow row in DsUtils.GetDsTable(ds, 0).Rows)
                    {
                        ReadAffiliate(row);
                    }
                }
            }

            success = true;
            LastUpdate = DateTime.Now;
        }
        catch (Exception exp)
        {
            IsUtils.IsApp.WriteException(exp, "Catch bloc of QlmUserGroupMgr.LoadFromDataSet: " + dataset, 60, "QlmUserGroupMgr.LoadFromDataSet");
        }

        return success;
    }

    /// <summary>
    /// Builds a group from a DataRow, adds it to userGroupList and returns it. If anything throws,
    /// it logs the error and returns null. Column names come from Res.Res_AffiliatePropertyList by
    /// position. Missing or null columns come back from the helpers as -1, false, string.Empty or
    /// DateTime.MinValue.
    /// </summary>
    private QlmUserGroup ReadAffiliate(DataRow dr)
    {
        QlmUserGroup affiliate = null;
        try
        {
            // Every local here except editable is overwritten by a Read call below, so these
            // starting values do not reach the group. editable keeps true, so every group built
            // here is marked editable.
            string affiliateID = string.Empty;
            string name = string.Empty;
            bool editable = true;
            long maxEvalKeysPerComputerID = 0;
            long maxPermKeysPerComputerID = 0;
            long maxTotalKeys = 0;
            long maxPermKeys = 0;
            long maxTrialKeys = 0;
            long minTrialDuration = 0;
            long maxTrialDuration = 0;
            long maxActivationsInKey = 0;
            long maxKeysPerCustomer = 0;
            string products = string.Empty;
            bool canCreateKeys = true;
            bool canActivateKeys = true;
            bool canReleaseKeys = true;
            bool canDeleteKeys = false;
            bool canRevokeKeys = true;
            bool canRenewSubscription = true;
            bool canCreateCustomers = true;
            bool canDeleteCustomers = false;
            bool canExportKeys = true;
            long maxReactivationsPerKey = 1000;
            bool canSetExpiryDuration = true;
            long defaultExpiryDuration = -1;
            bool canSetExpiryDate = true;
            bool canSetMaintenancePlan = true;
            long defaultMaintenancePlanDuration = 365;
            bool canSetGenericLicense = false;
            bool canSeeAllData = true;
            bool canEditLicense = true;
            bool maintenancePlanEnabledByDefault = false;
            bool canSendMail = true;
            string searches = string.Empty;
            string emailTemplates = string.Empty;
            bool canSetFloatingSeats = true;
            bool canSetFeatures = true;
            bool canSetProductProperties = true;

            DateTime maxExpiryDate = new DateTime(1970, 1, 1);

            int numKeysIssued = 0;
            long maxSubscriptionKeys = -1;
            int customerID = -1;
            int numPermKeysIssued = 0;
            int numTrialKeysIssued = 0;
            int numSubscriptionKeysIssued = 0;

            bool canViewAnalytics = false;
            bool canSeeAllOrganizations = false;
            bool canLoginToMobileApp = false;
            bool canAccessLicenseServerEncryptionKeys = false;

            // Only the ID is sanitized; name is copied from it below, and the other string columns
            // are used as read.
            affiliateID = StringUtils.CIMakeSafeForFileSystem(ReadString(dr, Res.Res_AffiliatePropertyList[0]));

            // Each read picks its column name by index, so reordering
            // Res.Res_AffiliatePropertyList changes which column feeds which field. The indices
            // used here skip some positions and are not read in order.
            maxEvalKeysPerComputerID = ReadInt(dr, Res.Res_AffiliatePropertyList[4]);

            maxPermKeysPerComputerID = ReadInt(dr, Res.Res_AffiliatePropertyList[5]);

            maxTotalKeys = ReadInt(dr, Res.Res_AffiliatePropertyList[6]);

            maxPermKeys = ReadInt(dr, Res.Res_AffiliatePropertyList[7]);

            maxTrialKeys = ReadInt(dr, Res.Res_AffiliatePropertyList[8]);

            minTrialDuration = ReadInt(dr, Res.Res_AffiliatePropertyList[9]);

            maxTrialDuration = ReadInt(dr, Res.Res_AffiliatePropertyList[10]);

            maxActivationsInKey = ReadInt(dr, Res.Res_AffiliatePropertyList[11]);

            maxKeysPerCustomer = ReadInt(dr, Res.Res_AffiliatePropertyList[12]);

            numKeysIssued = ReadInt(dr, Res.Res_AffiliatePropertyList[13]);

            // The name always equals the sanitized ID.
            name = affiliateID;

            products = ReadString(dr, Res.Res_AffiliatePropertyList[14]);

            canCreateKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[15]);

            canActivateKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[16]);

            canReleaseKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[17]);

            canDeleteKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[18]);

            canRevokeKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[19]);

            canRenewSubscription = ReadBool(dr, Res.Res_AffiliatePropertyList[20]);

            canCreateCustomers = ReadBool(dr, Res.Res_AffiliatePropertyList[21]);

            canDeleteCustomers = ReadBool(dr, Res.Res_AffiliatePropertyList[22]);

            canExportKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[23]);

            // A missing or null column at index 24 gives -1 for maxReactivationsPerKey, because
            // ReadInt's default is -1.
            maxReactivationsPerKey = ReadInt(dr, Res.Res_AffiliatePropertyList[24]);

            canSetExpiryDuration = ReadBool(dr, Res.Res_AffiliatePropertyList[25]);

            defaultExpiryDuration = ReadInt(dr, Res.Res_AffiliatePropertyList[26]);

            canSetExpiryDate = ReadBool(dr, Res.Res_AffiliatePropertyList[27]);

            canSetMaintenancePlan = ReadBool(dr, Res.Res_AffiliatePropertyList[28]);

            defaultMaintenancePlanDuration = ReadInt(dr, Res.Res_AffiliatePropertyList[29]);

            canSetFloatingSeats = ReadBool(dr, Res.Res_AffiliatePropertyList[32]);

            canSetGenericLicense = ReadBool(dr, Res.Res_AffiliatePropertyList[30]);

            canSeeAllData = ReadBool(dr, Res.Res_AffiliatePropertyList[33]);

            canEditLicense = ReadBool(dr, Res.Res_AffiliatePropertyList[34]);

            maintenancePlanEnabledByDefault = ReadBool(dr, Res.Res_AffiliatePropertyList[35]);

            canSendMail = ReadBool(dr, Res.Res_AffiliatePropertyList[36]);

            searches = ReadString(dr, Res.Res_AffiliatePropertyList[37]);

            emailTemplates = ReadString(dr, Res.Res_AffiliatePropertyList[38]);

            canSetFeatures = ReadBool(dr, Res.Res_AffiliatePropertyList[39]);

            canSetProductProperties = ReadBool(dr, Res.Res_AffiliatePropertyList[40]);

            // A missing or null date column gives DateTime.MinValue.
            maxExpiryDate = ReadDateTime(dr, Res.Res_AffiliatePropertyList[41]);

            maxSubscriptionKeys = ReadInt(dr, Res.Res_AffiliatePropertyList[44]);

            // As with every ReadInt call, a value boxed as a type other than int, such as long,
            // fails the unboxing cast inside ReadInt and comes back as -1.
            customerID = ReadInt(dr, Res.Res_AffiliatePropertyList[43]);

            numPermKeysIssued = ReadInt(dr, Res.Res_AffiliatePropertyList[46]);

            numTrialKeysIssued = ReadInt(dr, Res.Res_AffiliatePropertyList[47]);

            numSubscriptionKeysIssued = ReadInt(dr, Res.Res_AffiliatePropertyList[48]);

            canViewAnalytics = ReadBool(dr, Res.Res_AffiliatePropertyList[49]);

            canSeeAllOrganizations = ReadBool(dr, Res.Res_AffiliatePropertyList[51]);

            canLoginToMobileApp = ReadBool(dr, Res.Res_AffiliatePropertyList[50]);

            canAccessLicenseServerEncryptionKeys = ReadBool(dr, Res.Res_AffiliatePropertyList[52]);

            affiliate = new QlmUserGroup(context, affiliateID, name,
                maxEvalKeysPerComputerID,
                maxPermKeysPerComputerID,
                maxTotalKeys,
                numKeysIssued,
                products,
                canCreateKeys, canActivateKeys, canReleaseKeys, canDeleteKeys, canRevokeKeys, canRenewSubscription,
                canCreateCustomers, canDeleteCustomers, canExportKeys, maxReactivationsPerKey,
                canSetExpiryDuration, defaultExpiryDuration, canSetExpiryDate,
                canSetMaintenancePlan, defaultMaintenancePlanDuration,
                canSetGenericLicense, canSeeAllData, canEditLicense, maintenancePlanEnabledByDefault, canSendMail,
                searches, emailTemplates, maxPermKeys, maxTrialKeys, minTrialDuration, maxTrialDuration,
                maxActivationsInKey, maxKeysPerCustomer,
                canSetFloatingSeats, canSetFeatures, canSetProductProperties,
                maxExpiryDate, maxSubscriptionKeys, customerID, numPermKeysIssued, numTrialKeysIssued,
                numSubscriptionKeysIssued,
                canViewAnalytics, canSeeAllOrganizations, canLoginToMobileApp, canAccessLicenseServerEncryptionKeys);
            // Set after construction, and always true on this path.
            affiliate.Editable = editable;
            // The group is added inside the try, so a failure anywhere above leaves the list
            // unchanged.
            AddAffiliate(affiliate);
        }
        catch (Exception exp)
        {
            IsUtils.IsApp.WriteException(exp, "QlmCustomerMgr.ReadAffiliate(row)", 65, "QlmUserGroupMgr.ReadAffiliate");
        }

        return affiliate;
    }

    /// <summary>
    /// Replaces userGroupList with one group per node matched by
    /// FormConfiguration.USERGROUPS.Value, reading each property from an attribute with its own
    /// default. Unlike the DataRow loaders, it also restores editable, Deleted and AffiliateNewID,
    /// which SaveToXml writes, so a save followed by a load keeps pending deletes and renames.
    /// </summary>
    public bool LoadFromXmlDocument(XmlDocument doc)
    {
        bool success = false;
        try
        {
            // The list is cleared before any node is read. A failure part-way through leaves only
            // the groups read so far and returns false.
            userGroupList.Clear();

            foreach (XmlNode node in doc.SelectNodes(FormConfiguration.USERGROUPS.Value))
            {
                // These locals are reset for each node and then overwritten by the attribute reads
                // below, whose defaults decide the value of an absent attribute. The exception is
                // maxExpiryDate, which keeps DateTime.MinValue when its attribute is absent or
                // cannot be parsed.
                string affiliateID = string.Empty;
                string affiliateNewID = string.Empty;
                string name = string.Empty;
                bool editable = true;
                bool deleted = false;
                long maxEvalKeysPerComputerID = 0;
                long maxPermKeysPerComputerID = 0;
                long maxTotalKeys = 0;
                long maxPermKeys = 0;
                long maxTrialKeys = 0;
                long minTrialDuration = 0;
                long maxTrialDuration = 0;
                long maxActivationsInKey = 0;
                long maxKeysPerCustomer = 0;
                string products = string.Empty;
                bool canCreateKeys = true;
                bool canActivateKeys = true;
                bool canReleaseKeys = true;
                bool canDeleteKeys = false;
                bool canRevokeKeys = true;
                bool canRenewSubscription = true;
                bool canCreateCustomers = true;
                bool canDeleteCustomers = false;
                bool canExportKeys = true;
                long maxReactivationsPerKey = 1;
                bool canSetExpiryDuration = true;
                long defaultExpiryDuration = -1;
                bool canSetExpiryDate = true;
                bool canSetMaintenancePlan = true;
                long defaultMaintenancePlanDuration = 365;
                bool canSetGenericLicense = false;
                bool canSeeAllData = true;
                bool canEditLicense = true;
                bool maintenancePlanEnabledByDefault = false;
                bool canSendMail = true;
                string searches = string.Empty;
                string emailTemplates = string.Empty;
                bool canSetFloatingSeats = true;
                bool canSetFeatures = true;
                bool canSetProductProperties = true;
                DateTime maxExpiryDate = DateTime.MinValue;

                int numKeysIssued = 0;
                long maxSubscriptionKeys = -1;
                int customerID = -1;
                int numPermKeysIssued = 0;
                int numTrialKeysIssued = 0;
                int numSubscriptionKeysIssued = 0;

                bool canViewAnalytics = false;
                bool canSeeAllOrganizations = false;
                bool canLoginToMobileApp = false;
                bool canAccessLicenseServerEncryptionKeys = false;

                // The lower-case attribute name editable matches what SaveToXml writes.
                editable = IsUtils.IsXmlUtils.GetBoolAttribute(node, "editable", true);
                // AffiliateID and Name are required. Attributes[...] gives null for a missing
                // attribute, and reading Value from null throws, which ends the whole load through
                // the outer catch.
                affiliateID = node.Attributes["AffiliateID"].Value;
                name = node.Attributes["Name"].Value;
                affiliateNewID = IsUtils.IsXmlUtils.GetStringAttribute(node, "AffiliateNewID", "");
                // Deleted defaults to false. Groups read with Deleted set stay in the list, so
                // TransferAffiliatesToDb can remove their rows.
                deleted = IsUtils.IsXmlUtils.GetBoolAttribute(node, "Deleted", false);
                canLoginToMobileApp = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanLoginToMobileApp", false);

                maxEvalKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxEvalKeysPerComputerID", -1);
                maxPermKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxPermKeysPerComputerID", -1);
                // Defaults for absent attributes differ from those of the database loaders.
                // MaxTotalKeys and MaxActivationsPerKey default to 1000. CanDeleteKeys,
                // CanDeleteCustomers and CanSetGenericLicense default to true, while CanSeeAllData
                // and CanEditLicense default to false.
                maxTotalKeys = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxTotalKeys", 1000);
                maxPermKeys = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxPermKeys", -1);
                maxTrialKeys = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxTrialKeys", -1);
                minTrialDuration = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MinTrialDuration", -1);
                maxTrialDuration = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxTrialDuration", -1);
                maxActivationsInKey = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxActivationsInKey", -1);
                maxKeysPerCustomer = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxKeysPerCustomer", -1);
                // NumKeysIssued and the three per-type issued counters default to 0. The other
                // numeric limits default to -1, except MaxTotalKeys, MaxActivationsPerKey and
                // DefaultMaintenancePlanDuration.
                numKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(node, "NumKeysIssued", 0);
                products = IsUtils.IsXmlUtils.GetStringAttribute(node, "Products", string.Empty);
                canCreateKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanCreateKeys", true);
                canActivateKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanActivateKeys", true);
                canReleaseKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanReleaseKeys", true);
                canDeleteKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanDeleteKeys", true);
                canRevokeKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanRevokeKeys", true);
                canRenewSubscription = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanRenewSubscription", true);
                canCreateCustomers = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanCreateCustomers", true);
                canDeleteCustomers = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanDeleteCustomers", true);
                canExportKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanExportKeys", true);
                maxReactivationsPerKey = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxActivationsPerKey", 1000);
                canSetExpiryDuration = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetExpiryDuration", true);
                defaultExpiryDuration = IsUtils.IsXmlUtils.GetInt32Attribute(node, "DefaultExpiryDuration", -1);
                canSetExpiryDate = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetExpiryDate", true);
                canSetMaintenancePlan = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetMaintenancePlan", true);
                defaultMaintenancePlanDuration = IsUtils.IsXmlUtils.GetInt32Attribute(node, "DefaultMaintenancePlanDuration", 365);
                canSetGenericLicense = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetGenericLicense", true);
                canSeeAllData = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSeeAllData", false);
                canEditLicense = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanEditLicense", false);
                maintenancePlanEnabledByDefault = IsUtils.IsXmlUtils.GetBoolAttribute(node, "MaintenancePlanEnabledByDefault", false);
                canSendMail = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSendMail", true);
                searches = IsUtils.IsXmlUtils.GetStringAttribute(node, "Searches", string.Empty);
                emailTemplates = IsUtils.IsXmlUtils.GetStringAttribute(node, "EmailTemplates", string.Empty);
                canSetFloatingSeats = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetFloatingSeats", true);
                canSetFeatures = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetFeatures", true);
                canSetProductProperties = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSetProductProperties", true);

                {
                    // MaxExpiryDate must use the round-trip "o" pattern that SaveToXml writes. Any
                    // other text is dropped by the empty catch, and the date stays
                    // DateTime.MinValue.
                    string readAttributeValue = IsUtils.IsXmlUtils.GetStringAttribute(node, "MaxExpiryDate", string.Empty);
                    if (!StringUtils.IsNullOrWhiteSpace(readAttributeValue))
                    {
                        try
                        {
                            // ParseExact with "o" accepts only the full round-trip pattern;
                            // DateUtils.EnglishCulture is passed as the format provider.
                            maxExpiryDate = DateTime.ParseExact(readAttributeValue, "o", DateUtils.EnglishCulture);
                        }
                        catch
                        {
                        }
                    }
                }

                maxSubscriptionKeys = IsUtils.IsXmlUtils.GetInt32Attribute(node, "MaxSubscriptionKeys", -1);
                customerID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "CustomerID", -1);
                numPermKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(node, "NumPermKeysIssued", 0);
                numTrialKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(node, "NumTrialKeysIssued", 0);
                numSubscriptionKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(node, "NumSubscriptionKeysIssued", 0);
                canViewAnalytics = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanViewAnalytics", false);
                canSeeAllOrganizations = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanSeeAllOrganizations", false);
                canAccessLicenseServerEncryptionKeys = IsUtils.IsXmlUtils.GetBoolAttribute(node, "CanAccessLicenseServerEncryptionKeys", false);

                QlmUserGroup affiliate = new QlmUserGroup(context, affiliateID, name,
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
                    canCreateCustomers,
                    canDeleteCustomers,
                    canExportKeys,
                    maxReactivationsPerKey,
                    canSetExpiryDuration,
                    defaultExpiryDuration,
                    canSetExpiryDate,
                    canSetMaintenancePlan,
                    defaultMaintenancePlanDuration,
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
                    maxActivationsInKey,
                    maxKeysPerCustomer,
                    canSetFloatingSeats,
                    canSetFeatures,
                    canSetProductProperties,
                    maxExpiryDate,
                    maxSubscriptionKeys,
                    customerID,
                    numPermKeysIssued,
                    numTrialKeysIssued,
                    numSubscriptionKeysIssued,
                    canViewAnalytics,
                    canSeeAllOrganizations,
                    canLoginToMobileApp,
                    canAccessLicenseServerEncryptionKeys);

                // Editable, AffiliateNewID and Deleted are not constructor arguments, so they are
                // set afterwards. AffiliateNewID is an empty string when its attribute is absent.
                affiliate.Editable = editable;
                affiliate.AffiliateNewID = affiliateNewID;
                affiliate.Deleted = deleted;

                // Groups are appended in document order; duplicate IDs are not detected.
                AddAffiliate(affiliate);
            }

            // Success and LastUpdate are set only after every node has been read.
            success = true;
            LastUpdate = DateTime.Now;
        }
        catch (Exception exp)
        {
            // Errors are logged with code 35, and the list keeps the groups read before the
            // failure.
            IsUtils.IsApp.WriteException(exp, 35, "QlmUserGroupMgr.LoadFromXmlDocument");
        }

        return success; // return
    }

    /// <summary>
    /// Writes userGroupList as a QlmUserGroupList element with one QlmUserGroup element per group,
    /// using the attribute names that LoadFromXmlDocument reads. Groups flagged Deleted are written
    /// too, with their Deleted value. If writing fails, the method logs the error and returns
    /// false.
    /// </summary>
    public bool SaveToXml(string filename)
    {
        bool success = false;
        try
        {
            // The writer creates or overwrites the file and encodes it as UTF-8.
            XmlTextWriter objStreamWriter = new XmlTextWriter(filename, Encoding.UTF8);
            objStreamWriter.Formatting = Formatting.Indented;
            // The XML declaration is written as a processing instruction named xml.
            objStreamWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            objStreamWriter.WriteStartElement("QlmUserGroupList");
            foreach (QlmUserGroup ug in userGroupList)
            {
                objStreamWriter.WriteStartElement("QlmUserGroup");
                objStreamWriter.WriteAttributeString("AffiliateID", ug.AffiliateID);
                // Name is always written from AffiliateID, so a separate name value is not kept.
                objStreamWriter.WriteAttributeString("Name", ug.AffiliateID);
                // AffiliateNewID is left out when blank; the loader then reads it back as an empty
                // string.
                if (!StringUtils.IsNullOrWhiteSpace(ug.AffiliateNewID))
                {
                    objStreamWriter.WriteAttributeString("AffiliateNewID", ug.AffiliateNewID);
                }

                // Booleans are written with bool.ToString, which gives "True" or "False".
                objStreamWriter.WriteAttributeString("Deleted", ug.Deleted.ToString());
                objStreamWriter.WriteAttributeString("editable", ug.Editable.ToString());
                objStreamWriter.WriteAttributeString("MaxEvalKeysPerComputerID", ug.MaxEvalKeysPerComputerID.ToString());
                objStreamWriter.WriteAttributeString("MaxPermKeysPerComputerID", ug.MaxPermKeysPerComputerID.ToString());
                objStreamWriter.WriteAttributeString("MaxTotalKeys", ug.MaxTotalKeys.ToString());
                objStreamWriter.WriteAttributeString("MaxPermKeys", ug.MaxPermKeys.ToString());
                objStreamWriter.WriteAttributeString("MaxTrialKeys", ug.MaxTrialKeys.ToString());
                objStreamWriter.WriteAttributeString("MinTrialDuration", ug.MinTrialDuration.ToString());
                objStreamWriter.WriteAttributeString("MaxTrialDuration", ug.MaxTrialDuration.ToString());
                objStreamWriter.WriteAttributeString("MaxActivationsInKey", ug.MaxActivationsInKey.ToString());
                objStreamWriter.WriteAttributeString("MaxKeysPerCustomer", ug.MaxKeysPerCustomer.ToString());
                objStreamWriter.WriteAttributeString("Products", ug.Products);
                objStreamWriter.WriteAttributeString("CanCreateKeys", ug.CanCreateKeys.ToString());
                objStreamWriter.WriteAttributeString("CanActivateKeys", ug.CanActivateKeys.ToString());
                objStreamWriter.WriteAttributeString("CanReleaseKeys", ug.CanReleaseKeys.ToString());
                objStreamWriter.WriteAttributeString("CanDeleteKeys", ug.CanDeleteKeys.ToString());
                objStreamWriter.WriteAttributeString("CanRevokeKeys", ug.CanRevokeKeys.ToString());
                objStreamWriter.WriteAttributeString("CanRenewSubscription", ug.CanRenewSubscription.ToString());
                objStreamWriter.WriteAttributeString("CanCreateCustomers", ug.CanCreateCustomers.ToString());
                objStreamWriter.WriteAttributeString("CanDeleteCustomers", ug.CanDeleteCustomers.ToString());
                objStreamWriter.WriteAttributeString("CanExportKeys", ug.CanExportKeys.ToString());
                objStreamWriter.WriteAttributeString("MaxActivationsPerKey", ug.MaxReactivationsPerKey.ToString());
                objStreamWriter.WriteAttributeString("CanSetExpiryDuration", ug.CanSetExpiryDuration.ToString());
                objStreamWriter.WriteAttributeString("DefaultExpiryDuration", ug.DefaultExpiryDuration.ToString());
                objStreamWriter.WriteAttributeString("CanSetExpiryDate", ug.CanSetExpiryDate.ToString());
                objStreamWriter.WriteAttributeString("CanSetMaintenancePlan", ug.CanSetMaintenancePlan.ToString());
                objStreamWriter.WriteAttributeString("DefaultMaintenancePlanDuration", ug.DefaultMaintenancePlanDuration.ToString());
                objStreamWriter.WriteAttributeString("CanSetFloatingSeats", ug.CanSetFloatingSeats.ToString());
                objStreamWriter.WriteAttributeString("CanSetGenericLicense", ug.CanSetGenericLicense.ToString());
                objStreamWriter.WriteAttributeString("CanSeeAllData", ug.CanSeeAllData.ToString());
                objStreamWriter.WriteAttributeString("CanEditLicense", ug.CanEditLicense.ToString());
                objStreamWriter.WriteAttributeString("MaintenancePlanEnabledByDefault", ug.MaintenancePlanEnabledByDefault.ToString());
                objStreamWriter.WriteAttributeString("CanSendMail", ug.CanSendMail.ToString());
                objStreamWriter.WriteAttributeString("Searches", ug.Searches);
                objStreamWriter.WriteAttributeString("EmailTemplates", ug.EmailTemplates);
                objStreamWriter.WriteAttributeString("CanSetFeatures", ug.CanSetFeatures.ToString());
                objStreamWriter.WriteAttributeString("CanSetProductProperties", ug.CanSetProductProperties.ToString());
                // The date uses the round-trip "o" format, which LoadFromXmlDocument parses back
                // with ParseExact.
                objStreamWriter.WriteAttributeString("MaxExpiryDate", ug.MaxExpiryDate.ToString("o", DateUtils.EnglishCulture));
                objStreamWriter.WriteAttributeString("MaxSubscriptionKeys", ug.MaxSubscriptionKeys.ToString());
                objStreamWriter.WriteAttributeString("CustomerID", ug.CustomerID.ToString());
                objStreamWriter.WriteAttributeString("NumSubscriptionKeysIssued", ug.NumSubscriptionKeysIssued.ToString());
                objStreamWriter.WriteAttributeString("NumPermKeysIssued", ug.NumPermKeysIssued.ToString());
                objStreamWriter.WriteAttributeString("NumTrialKeysIssued", ug.NumTrialKeysIssued.ToString());
                objStreamWriter.WriteAttributeString("NumKeysIssued", ug.NumKeysIssued.ToString());
                objStreamWriter.WriteAttributeString("CanViewAnalytics", ug.CanViewAnalytics.ToString());
                objStreamWriter.WriteAttributeString("CanSeeAllOrganizations", ug.CanSeeAllOrganizations.ToString());
                objStreamWriter.WriteAttributeString("CanLoginToMobileApp", ug.CanLoginToMobileApp.ToString());
                objStreamWriter.WriteAttributeString("CanAccessLicenseServerEncryptionKeys", ug.CanAccessLicenseServerEncryptionKeys.ToString());

                objStreamWriter.WriteEndElement();
            }

            objStreamWriter.WriteEndElement();
            // Close flushes and releases the file. It is reached only when every write above
            // succeeded.
            objStreamWriter.Close();
            success = true;
        }
        catch (Exception exp)
        {
            IsUtils.IsApp.WriteException(exp, "Catch bloc of QlmUserGroupMgr.SaveToXml() ()" + filename, 10, "QlmUserGroupMgr.SaveToXml");
        }

        return success;
    }

    /// <summary>
    /// Writes the same layout from a serialized DataSet string instead of userGroupList. Each row
    /// of the first table becomes one element, with values copied as text through ReadString, so a
    /// missing or null column is written as an empty attribute. No Deleted, editable or
    /// AffiliateNewID attributes are written, so loading this file yields groups that are editable
    /// and not flagged Deleted.
    /// </summary>
    public bool SaveToXml(string filename, string dataSet)
    {
        bool success = false;
        try
        {
            XmlTextWriter objStreamWriter = new XmlTextWriter(filename, Encoding.UTF8);
            objStreamWriter.Formatting = Formatting.Indented;
            objStreamWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            // The root element is opened before the DataSet is parsed. A null DataSet or an empty
            // table therefore still produces a file containing an empty root element.
            objStreamWriter.WriteStartElement("QlmUserGroupList");

            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds is not null)
            {
                if (DsUtils.DsTableCountRows(DsUtils.GetDsTable(ds)) > 0)
                {
                    foreach (DataRow dr in DsUtils.GetDsTable(ds, 0).Rows)
                    {
                        objStreamWriter.WriteStartElement("QlmUserGroup");
                        // Column names here are literal strings, unlike ReadAffiliate, which takes
                        // them from Res.Res_AffiliatePropertyList. The ID is sanitized for both
                        // AffiliateID and Name.
                        objStreamWriter.WriteAttributeString("AffiliateID", StringUtils.CIMakeSafeForFileSystem(ReadString(dr, "AffiliateID")));
                        objStreamWriter.WriteAttributeString("Name", StringUtils.CIMakeSafeForFileSystem(ReadString(dr, "AffiliateID")));
                        objStreamWriter.WriteAttributeString("MaxEvalKeysPerComputerID", ReadString(dr, "MaxEvalKeysPerComputerID"));
                        objStreamWriter.WriteAttributeString("MaxPermKeysPerComputerID", ReadString(dr, "MaxPermKeysPerComputerID"));
                        objStreamWriter.WriteAttributeString("MaxTotalKeys", ReadString(dr, "MaxTotalKeys"));
                        objStreamWriter.WriteAttributeString("MaxPermKeys", ReadString(dr, "MaxPermKeys"));
                        objStreamWriter.WriteAttributeString("MaxTrialKeys", ReadString(dr, "MaxTrialKeys"));
                        objStreamWriter.WriteAttributeString("MinTrialDuration", ReadString(dr, "MinTrialDuration"));
                        objStreamWriter.WriteAttributeString("MaxTrialDuration", ReadString(dr, "MaxTrialDuration"));
                        objStreamWriter.WriteAttributeString("MaxActivationsInKey", ReadString(dr, "MaxActivationsInKey"));
                        objStreamWriter.WriteAttributeString("MaxKeysPerCustomer", ReadString(dr, "MaxKeysPerCustomer"));
                        objStreamWriter.WriteAttributeString("Products", ReadString(dr, "Products"));
                        objStreamWriter.WriteAttributeString("CanCreateKeys", ReadString(dr, "CanCreateKeys"));
                        objStreamWriter.WriteAttributeString("CanActivateKeys", ReadString(dr, "CanActivateKeys"));
                        objStreamWriter.WriteAttributeString("CanReleaseKeys", ReadString(dr, "CanReleaseKeys"));
                        objStreamWriter.WriteAttributeString("CanDeleteKeys", ReadString(dr, "CanDeleteKeys"));
                        objStreamWriter.WriteAttributeString("CanRevokeKeys", ReadString(dr, "CanRevokeKeys"));
                        objStreamWriter.WriteAttributeString("CanRenewSubscription", ReadString(dr, "CanRenewSubscription"));
                        objStreamWriter.WriteAttributeString("CanCreateCustomers", ReadString(dr, "CanCreateCustomers"));
                        objStreamWriter.WriteAttributeString("CanDeleteCustomers", ReadString(dr, "CanDeleteCustomers"));
                        objStreamWriter.WriteAttributeString("CanExportKeys", ReadString(dr, "CanExportKeys"));
                        objStreamWriter.WriteAttributeString("MaxActivationsPerKey", ReadString(dr, "MaxActivationsPerKey"));
                        objStreamWriter.WriteAttributeString("CanSetExpiryDuration", ReadString(dr, "CanSetExpiryDuration"));
                        objStreamWriter.WriteAttributeString("DefaultExpiryDuration", ReadString(dr, "DefaultExpiryDuration"));
                        objStreamWriter.WriteAttributeString("CanSetExpiryDate", ReadString(dr, "CanSetExpiryDate"));
                        objStreamWriter.WriteAttributeString("CanSetMaintenancePlan", ReadString(dr, "CanSetMaintenancePlan"));
                        objStreamWriter.WriteAttributeString("DefaultMaintenancePlanDuration", ReadString(dr, "DefaultMaintenancePlanDuration"));
                        objStreamWriter.WriteAttributeString("CanSetFloatingSeats", ReadString(dr, "CanSetFloatingSeats"));
                        objStreamWriter.WriteAttributeString("CanSetGenericLicense", ReadString(dr, "CanSetGenericLicense"));
                        objStreamWriter.WriteAttributeString("CanSeeAllData", ReadString(dr, "CanSeeAllData"));
                        objStreamWriter.WriteAttributeString("CanEditLicense", ReadString(dr, "CanEditLicense"));
                        objStreamWriter.WriteAttributeString("MaintenancePlanEnabledByDefault", ReadString(dr, "MaintenancePlanEnabledByDefault"));
                        objStreamWriter.WriteAttributeString("CanSendMail", ReadString(dr, "CanSendMail"));
                        objStreamWriter.WriteAttributeString("Searches", ReadString(dr, "Searches"));
                        objStreamWriter.WriteAttributeString("EmailTemplates", ReadString(dr, "EmailTemplates"));
                        objStreamWriter.WriteAttributeString("CanSetFeatures", ReadString(dr, "CanSetFeatures"));
                        objStreamWriter.WriteAttributeString("CanSetProductProperties", ReadString(dr, "CanSetProductProperties"));
                        // A missing date column becomes DateTime.MinValue and is still written.
                        // The "o" pattern produces the same text whatever culture is passed.
                        objStreamWriter.WriteAttributeString("MaxExpiryDate", ReadDateTime(dr, "MaxExpiryDate").ToString("o", CultureInfo.CurrentCulture));
                        objStreamWriter.WriteAttributeString("MaxSubscriptionKeys", ReadString(dr, "MaxSubscriptionKeys"));
                        objStreamWriter.WriteAttributeString("CustomerID", ReadString(dr, "CustomerID"));
                        objStreamWriter.WriteAttributeString("NumSubscriptionKeysIssued", ReadString(dr, "NumSubscriptionKeysIssued"));
                        objStreamWriter.WriteAttributeString("NumPermKeysIssued", ReadString(dr, "NumPermKeysIssued"));
                        objStreamWriter.WriteAttributeString("NumTrialKeysIssued", ReadString(dr, "NumTrialKeysIssued"));
                        objStreamWriter.WriteAttributeString("NumKeysIssued", ReadString(dr, "NumKeysIssued"));
                        objStreamWriter.WriteAttributeString("CanViewAnalytics", ReadString(dr, "CanViewAnalytics"));
                        objStreamWriter.WriteAttributeString("CanSeeAllOrganizations", ReadString(dr, "CanSeeAllOrganizations"));
                        objStreamWriter.WriteAttributeString("CanLoginToMobileApp", ReadString(dr, "CanLoginToMobileApp"));
                        objStreamWriter.WriteAttributeString("CanAccessLicenseServerEncryptionKeys", ReadString(dr, "CanAccessLicenseServerEncryptionKeys"));
                        objStreamWriter.WriteEndElement();
                    }
                }
            }

            // Closes the root element. With no rows, the file holds just the declaration and an
            // empty QlmUserGroupList element.
            objStreamWriter.WriteEndElement();
            objStreamWriter.Close();

            success = true;
        }
        catch (Exception exp)
        {
            IsUtils.IsApp.WriteException(exp, "Catch bloc of QlmUserGroupMgr.SaveToXml() ()" + filename, 40, "QlmUserGroupMgr.SaveToXml");
        }

        return success;
    }

    /// <summary>
    /// Returns the column as text through Convert.ToString. Returns string.Empty when the column is
    /// absent or null, or when the conversion throws.
    /// </summary>
    private string ReadString(DataRow dr, string property)
    {
        try
        {
            // The column check lets the same reader serve tables that lack some columns.
            if (dr.Table.Columns.Contains(property))
            {
                if (!dr.IsNull(property))
                {
                    return Convert.ToString(dr[property]);
                }
            }

            return string.Empty;
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Unboxes the column as long. An absent or null column, or a value boxed as any other type
    /// such as int, returns -1.
    /// </summary>
    private long ReadLong(DataRow dr, string property)
    {
        try
        {
            if (dr.Table.Columns.Contains(property))
            {
                if (!dr.IsNull(property))
                {
                    return (long)dr[property];
                }
            }
        }
        catch (Exception)
        {
        }

        return -1;
    }

    /// <summary>
    /// Unboxes the column as int. An absent or null column, or a value of another type, returns -1.
    /// For example, a column holding the long 5 fails the cast and gives -1, not 5.
    /// </summary>
    private int ReadInt(DataRow dr, string property)
    {
        try
        {
            if (dr.Table.Columns.Contains(property))
            {
                if (!dr.IsNull(property))
                {
                    return (int)dr[property];
                }
            }
        }
        catch (Exception)
        {
        }

        return -1;
    }

    /// <summary>
    /// Unboxes the column as DateTime, or returns DateTime.MinValue when the column is absent, null
    /// or of another type.
    /// </summary>
    private DateTime ReadDateTime(DataRow dr, string property)
    {
        try
        {
            if (dr.Table.Columns.Contains(property))
            {
                if (!dr.IsNull(property))
                {
                    return (DateTime)dr[property];
                }
            }
        }
        catch (Exception)
        {
        }

        return DateTime.MinValue;
    }

    /// <summary>
    /// Unboxes the column as bool. Absent, null or non-bool values give false, so a column holding
    /// the text "true" reads as false.
    /// </summary>
    private bool ReadBool(DataRow dr, string property)
    {
        try
        {
            if (dr.Table.Columns.Contains(property))
            {
                if (!dr.IsNull(property))
                {
                    return (bool)dr[property];
                }
            }
        }
        catch (Exception)
        {
        }

        return false;
    }

    /// <summary>
    /// Sanitizes the requested ID, then returns the first group whose stored AffiliateID matches it
    /// ignoring case, or null. Stored IDs are compared as they are, so a group added through
    /// AddAffiliate with an unsanitized ID may not match.
    /// </summary>
    public QlmUserGroup FindAffiliate(string affiliateID)
    {
        affiliateID = StringUtils.CIMakeSafeForFileSystem(affiliateID);

        foreach (QlmUserGroup affiliate in userGroupList)
        {
            if (string.Compare(affiliateID, affiliate.AffiliateID, true) == 0)
            {
                return affiliate;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares the raw ID with StringUtils.Equals, without sanitizing, and returns the first match
    /// or null.
    /// </summary>
    public QlmUserGroup FindAffiliateByID(string affiliateID)
    {
        foreach (QlmUserGroup ug in userGroupList)
        {
            if (StringUtils.Equals(ug.AffiliateID, affiliateID))
            {
                return ug;
            }
        }

        return null;
    }

    /// <summary>
    /// An empty list returns true; any group with non-blank Searches makes it return false.
    /// </summary>
    public bool AreAllSearchesEmpty()
    {
        foreach (QlmUserGroup ug in userGroupList)
        {
            if (!StringUtils.IsNullOrWhiteSpace(ug.Searches))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Writes one event row when every bit of the event type's numeric value is set in
    /// loggingLevel. With loggingLevel 3, a type valued 2 gives 3 &amp; 2 = 2 and is logged, while
    /// a type valued 4 gives 3 &amp; 4 = 0 and is skipped; a type valued 0 always passes. Any
    /// failure is swallowed, so logging never throws to the caller.
    /// </summary>
    public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
    {
        try
        {
            int tp = (int)type;
            if ((loggingLevel & tp) == tp)
            {
                // Each logged event opens a new EventLog adapter, with the same connection
                // override rule as the affiliate methods.
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                if (context is not null)
                {
                    if (!string.IsNullOrWhiteSpace(context.ConnectionString))
                    {
                        DbUtils.SetSqlConnection(eventLogTableAdapter.Connection, context.ConnectionString);
                    }
                }

                // A blank user is replaced by GetCallingUser's result.
                if (StringUtils.IsNullOrWhiteSpace(user))
                {
                    user = GetCallingUser();
                }

                // The event type is narrowed to short for AddEvent, stamped with local
                // DateTime.Now, and the details are sanitized before storage.
                eventLogTableAdapter.AddEvent(source, eventID, (short)type, DateTime.Now, category, user, StringUtils.CIMakeSafeForFileSystem(details));
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Applies the same filter and write as the instance overload, but takes an explicit connection
    /// string and needs no manager instance. It still uses the static loggingLevel last set by a
    /// constructor.
    /// </summary>
    public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
    {
        try
        {
            int tp = (int)type;
            // Returns early when any bit of the type is missing from loggingLevel; the test is the
            // same as in the instance overload.
            if (((loggingLevel & tp) != tp))
            {
                return;
            }

            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
            // The given connection string is applied even if it is blank; any resulting failure
            // ends in the empty catch.
            DbUtils.SetSqlConnection(eventLogTableAdapter.Connection, sqlConnectionString);

            if (StringUtils.IsNullOrWhiteSpace(user))
            {
                user = GetCallingUser();
            }

            eventLogTableAdapter.AddEvent(source, eventID, (short)type, DateTime.Now, category, user, StringUtils.CIMakeSafeForFileSystem(details));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Shared by all instances and both LogEvent overloads. It starts at 3 and is overwritten by
    /// each constructor that receives a non-null context.
    /// </summary>
    public static int loggingLevel = 3;

    /// <summary>
    /// Returns string.Empty, so events logged with a blank user keep an empty user.
    /// </summary>
    private static string GetCallingUser()
    {
        return string.Empty;
    }

    /// <summary>
    /// Builds the audit identifier text from the enum name by turning underscores into dots, so
    /// Server_UserGroup_Added becomes "Server.UserGroup.Added". The enum's numeric value is passed
    /// alongside it. Any exception, including one from a null auditTrailMgr, is swallowed.
    /// </summary>
    private void AddAuditTrailRecord(QlmAuditTrailMgr auditTrailMgr, QlmServerHelper.QlmContext ctx, string message, QlmAuditTrailMgr.EAuditTrailIdentifier eAuditTrailIdentifier)
    {
        try
        {
            string strEAuditTrailIdentifier = eAuditTrailIdentifier.ToString().Replace('_', '.');
            auditTrailMgr.AddAuditTrailRecord((int)eAuditTrailIdentifier, strEAuditTrailIdentifier, message, QlmServerHelper.QlmContext.GetCallingUser(ctx));
        }
        catch (Exception)
        {
        }
    }
}
