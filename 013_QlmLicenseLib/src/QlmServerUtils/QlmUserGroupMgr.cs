/*
 * Keeps a list of user groups, which are rows of the Affiliates table, in memory and moves them
 * between the SQL database, XML files and serialized DataSets. Every method that touches the
 * Affiliates table creates its own table adapter. It points that adapter at the context's
 * connection string when one exists; otherwise the adapter keeps the connection it was built with.
 * The loaders fill the shared userGroups list and stamp LastUpdate. TransferAffiliatesToDb then
 * walks that list and inserts, deletes or updates rows, recording an audit-trail entry for each
 * change. Null columns are turned into defaults when read, and AreDifferent applies its own
 * null-to-default mapping before comparing a group with its stored row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CalneLio;

namespace QlmServerUtils{
  /// <summary>
  /// Instance state is the context, the userGroups list and LastUpdate. The logging level is
  /// static, so it is shared by every instance and by the static LogEvent overload. The list is a
  /// plain List with no locking around it.
  /// </summary>
  public class QlmUserGroupMgr{
    const string cClassName = "QlmUserGroupMgr";
    /// <summary>
    /// Pattern used to write LastLowWarningTime in SaveToXml and to read it back with ParseExact in
    /// LoadFromXmlDocument. If the pattern changes, files written with the old pattern fail to
    /// parse and the time silently falls back to DateTime.MinValue.
    /// </summary>
    const string cDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// May be null. In that case every adapter keeps its built-in connection, DbFindAffiliate skips
    /// loading CRM settings, and AddAuditTrailEvent fails internally and drops the entry, because
    /// it reads UserName from this context.
    /// </summary>
    private QlmServerHelper.QlmContext qCtx = null;    
    /// <summary>
    /// Working set that the loaders fill and that TransferAffiliatesToDb and SaveToXml read.
    /// LoadFromXmlDocument clears it first, while LoadFromDb and LoadFromDataSet only append to it.
    /// </summary>
    private List<QlmUserGroup> userGroups = new List<QlmUserGroup>();
    /// <summary>
    /// Stays at DateTime.MinValue until a load succeeds, so a caller can tell that nothing has been
    /// loaded yet.
    /// </summary>
    private DateTime lastUpdate = DateTime.MinValue;

    /// <summary>
    /// Copies the context's level into the static loggingLevel. Constructing any manager with a
    /// non-null context therefore changes the filtering for every instance and for the static
    /// LogEvent overload. A null context leaves the current level as it is.
    /// </summary>
    public QlmUserGroupMgr(QlmServerHelper.QlmContext qlmContext){
      qCtx = qlmContext;
      if(qlmContext != null)
        loggingLevel = qlmContext.VelsaToLevel;
    }

    /// <summary>
    /// Bit mask tested by both LogEvent overloads. An event is written only when all bits of its
    /// EventType value are set here.
    /// </summary>
    public static int loggingLevel = 3;

    /// <summary>
    /// Assigned by LoadFromDb, LoadFromDataSet and LoadFromXmlDocument after a successful load. The
    /// public setter lets callers reset or override it.
    /// </summary>
    public DateTime LastUpdate{
      get{ return lastUpdate; }
      set{ lastUpdate = value; }
    }

    /// <summary>
    /// Reads every Affiliates row and hands it back as a new DataSet. It returns null, not an empty
    /// DataSet, when the table has no rows, so callers must check for null before using the result.
    /// </summary>
    public DataSet DbGetAllAfilliates(){
      DataSet ds = null;
      DataRow [] arrDataRows;

      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      // Only a non-empty connection string replaces the adapter's connection. With a null context
      // or an empty string, the adapter uses whatever connection it was created with. The same
      // guard appears before every adapter call in this class.
      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

      CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesData = affiliatesAdapter.GetData();

      if(affiliatesData.Count == 0){
        // Event 80 is written only if loggingLevel includes the Information bits.
        LogEvent("QlmUserGroupMgr", 80, QlmApp.EventType.Information, "QlmUserGroupMgr", "", "No user group assigned.");

        return null;
      }

      // The array is sized to the row count, and the enumerator fills it in table order. Because
      // the index is bounded by the number of rows, it cannot overrun.
      arrDataRows = new DataRow[affiliatesData.Count];

      int i = 0;
      System.Collections.IEnumerator aRowsEmumerator = affiliatesData.Rows.GetEnumerator();      
      while(aRowsEmumerator.MoveNext()){
        DataRow dRow = (DataRow)aRowsEmumerator.Current;
        arrDataRows[i] = dRow;

        i++;
      }

      ds = new DataSet();
      // Merging a row array adds a table with the rows' schema to the empty DataSet and copies the
      // rows into it. The caller therefore gets rows that are separate from the adapter's
      // DataTable.
      ds.Merge(arrDataRows);
      
      return ds;
    }

    /// <summary>
    /// Runs the adapter's reset command over the Affiliates table. It returns true when at least
    /// one row was affected. If no rows match, the result is false even though nothing went wrong.
    /// </summary>
    public bool ResetNumKeysIssues(){
      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);
      
      int result = affiliatesAdapter.ResetAffiliateIDsToNULL();
      return (result > 0);
    }

    /// <summary>
    /// Looks a group up in the database by ID and builds a QlmUserGroup from the first matching
    /// row. It returns null when the ID is null, empty or not found. Unlike FindAffiliate, it never
    /// reads the in-memory list.
    /// </summary>
    public QlmUserGroup DbFindAffiliate(string affiliateID){
      QlmUserGroup userGroup = null;

      // A null or empty ID returns before any database access. A whitespace-only ID passes this
      // check, becomes empty after Trim, and is then sent to the query.
      if(string.IsNullOrEmpty(affiliateID))
        return userGroup;

      affiliateID = affiliateID.Trim();

      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

      CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesData = new CalneLio.AffiliatesDs.AffiliatesDataTable();
      // FillByID fills a fresh table, and only Rows[0] is used. Any further rows with the same ID
      // are ignored.
      affiliatesAdapter.FillByID(affiliatesData, affiliateID);
      if((affiliatesData.Count > 0)){
        CalneLio.AffiliatesDs.AffiliatesRow dRow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliatesData.Rows[0];

        // Null columns fall back to these defaults: 1000 for the global minimum balance, -1 for
        // days notice, MinValue for the last warning time, 365 for minimum days before reset, and
        // true for using the containing group's settings. LoadUserGroupFromDataRow reads the same
        // null columns as -1 or false instead, so the two paths can build different groups from
        // one row.
        long minBalance = 1000;  // default Global Min Balance
        if(!dRow.IsGlobalMinBalanceNull())
          minBalance = dRow.GlobalMinBalance;

        long daysNotice = -1;
        if(!dRow.IsDaysToLowWarningEmailNull())
          daysNotice = dRow.DaysToLowWarningEmail;

        DateTime lastTimeLowWarning = DateTime.MinValue;
        if(!dRow.IsLastLowWarningTimeNull()){
          lastTimeLowWarning = dRow.LastLowWarningTime;          
        }

        long globalMinDays = 365;        
        if(!dRow.IsGlobalMinDaysBeforeResetNull())
          globalMinDays = dRow.GlobalMinDaysBeforeReset;

        bool globalMinKeysIssued = false;
        if(!dRow.IsGlobalMinNumKeysIssuedNull())
          globalMinKeysIssued = dRow.GlobalMinNumKeysIssued;

        bool globalMinTotalKeysIssued = false;
        if(!dRow.IsGlobalMinTotalKeysIssuedNull())
          globalMinTotalKeysIssued = dRow.GlobalMinTotalKeysIssued;

        bool useContainingGroupMinSettings = true;
        if(!dRow.IsUseContainingGroupMinSettingsNull())
          useContainingGroupMinSettings = dRow.UseContainingGroupMinSettings;

        bool emailEndUserAfterIssueLicense = false;
        if(!dRow.IsEmailEndUserAfterIssueLicenseNull())
          emailEndUserAfterIssueLicense = dRow.EmailEndUserAfterIssueLicense;

        string searchCriteria = string.Empty;
        if(!dRow.IsSearchCriteriaNull())
          searchCriteria = dRow.SearchCriteria;

        string defaultBillToCompanyName = string.Empty;
        if(!dRow.IsDefaultBillToCompanyNameNull())
          defaultBillToCompanyName = dRow.DefaultBillToCompanyName;

        // The row's AffiliateID is passed as both the ID and the name. Two boolean patterns decide
        // how nulls are read. "IsXNull() || X" makes a null column true, so a null
        // EnableBalanceNotice yields true. "!IsXNull() && X" makes a null column false, so a null
        // AllowDelete yields false. Null numeric limits become -1, and the pricing and warning
        // counters become 0. The argument order must match the QlmUserGroup constructor exactly.
        userGroup = new QlmUserGroup(qCtx, dRow.AffiliateID, dRow.AffiliateID,
          dRow.IsMinBalanceNull() ? -1 : dRow.MinBalance,
          dRow.IsWarnBalanceNull() ? -1 : dRow.WarnBalance,
          dRow.IsMaxBalanceNull() ? -1 : dRow.MaxBalance,
          dRow.IsPricePercentageNull() ? 0 : dRow.PricePercentage,
          dRow.IsPriceExceptionsNull() ? string.Empty : dRow.PriceExceptions,
          dRow.IsEnableBalanceNoticeNull() || dRow.EnableBalanceNotice,
          dRow.IsEnableBalanceNoEmailNull() || dRow.EnableBalanceNoEmail,
          dRow.IsEnableIssueLicenseNoticeNull() || dRow.EnableIssueLicenseNotice,
          !dRow.IsEnableIssueLicenseNoEmailNull() && dRow.EnableIssueLicenseNoEmail,
          dRow.IsDeductLicenseNull() || dRow.DeductLicense,
          dRow.IsEnableEvalDeductNull() || dRow.EnableEvalDeduct,
          dRow.IsEnableNonEvalDeductNull() || dRow.EnableNonEvalDeduct,
          !dRow.IsAllowDeleteNull() && dRow.AllowDelete,
          dRow.IsCountOnlySuccessfulNull() || dRow.CountOnlySuccessful,
          minBalance,
          dRow.IsEnableEmailWhenIssueLicenseNull() || dRow.EnableEmailWhenIssueLicense,
          daysNotice,
          dRow.IsEnableCountryLimitsNull() || dRow.EnableCountryLimits,
          dRow.IsEnableCrmModificationNoticeNull() || dRow.EnableCrmModificationNotice,
          globalMinDays,
          !dRow.IsAllowRenewalsNull() && dRow.AllowRenewals,
          globalMinKeysIssued,
          globalMinTotalKeysIssued,
          emailEndUserAfterIssueLicense,
          useContainingGroupMinSettings,
          searchCriteria,
          defaultBillToCompanyName,
          dRow.IsMaxDaysHoldingKeyNull() ? -1 : dRow.MaxDaysHoldingKey,
          dRow.IsHWReqDataMininimumSizeNull() ? -1 : dRow.HWReqDataMininimumSize,
          dRow.IsHardwareVerifyRequestExpirationNull() ? -1 : dRow.HardwareVerifyRequestExpiration,
          dRow.IsTrialLicenseExpirationLimitNull() ? -1 : dRow.TrialLicenseExpirationLimit,
          dRow.IsTrialLicenseExtensionsLimitNull() ? -1 : dRow.TrialLicenseExtensionsLimit,
          dRow.IsRenewalExpirationLimitNull() ? -1 : dRow.RenewalExpirationLimit,
          dRow.IsNoSendCaptchaCodeNull() || dRow.NoSendCaptchaCode,
          dRow.IsVerifyRequestKeyFileNull() || dRow.VerifyRequestKeyFile,
          dRow.IsOverrideDefaultHWIDCheckNull() || dRow.OverrideDefaultHWIDCheck,
          lastTimeLowWarning,
          dRow.IsCrmUpdateIntervalLimitNull() ? -1 : dRow.CrmUpdateIntervalLimit,
          dRow.IsLoggingLevelNull() ? -1 : dRow.LoggingLevel,
          dRow.IsNoCheckCrmIntervalLimitNull() ? 0 : dRow.NoCheckCrmIntervalLimit,
          dRow.IsMaxLowProductNotFoundEmailsNull() ? 0 : dRow.MaxLowProductNotFoundEmails,
          dRow.IsIssuedLicenseWarnLimitNull() ? 0 : dRow.IssuedLicenseWarnLimit,
          !dRow.IsDisableGraceDaysNull() && dRow.DisableGraceDays,
          !dRow.IsSkipProductVersionCheckNull() && dRow.SkipProductVersionCheck,
          !dRow.IsSkipValidSubscriptionCheckNull() && dRow.SkipValidSubscriptionCheck,
          !dRow.IsSendEmailBeforeBalanceDepletedNull() && dRow.SendEmailBeforeBalanceDepleted
        );

        // CRM settings are loaded only when a connection string is available. A group built under
        // a null context keeps whatever CRM settings the constructor gave it.
        if(qCtx != null)
          if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
            userGroup.UpdateCrmSettingsFromDb(qCtx.sqlConnectionString);        
      }

      return userGroup;
    }

    /// <summary>
    /// Returns the AffiliateID of the first row linked to the given customer, or an empty string
    /// when the ID is negative or no row matches. A customer ID of 0 is still queried.
    /// </summary>
    public string DbFindAffiliate(int customerID){
      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

      if(customerID >= 0){
        CalneLio.AffiliatesDs.AffiliatesDataTable affiliateData = affiliatesAdapter.GetDataByCustomer(customerID);
        if((affiliateData != null) && (affiliateData.Count > 0)){
          // Only the first matching row counts, so a customer linked to several groups always
          // resolves to the first one the query returns.
          CalneLio.AffiliatesDs.AffiliatesRow dRow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliateData.Rows[0];
          return dRow.AffiliateID;
        }
      }
      
      return string.Empty;
    }

    // deletes all affiliates records from Affiliates table in DB
    public void DbDeleteAllAffiliates(){
      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

      // Removes every row in the database. The in-memory userGroups list is left untouched, so a
      // later TransferAffiliatesToDb would insert its groups again.
      affiliatesAdapter.DeleteAllAffiliates();
    }

    /// <summary>
    /// Returns the highest stored AffiliateID plus one; for example, a maximum of 41 gives 42. An
    /// empty table gives 0.
    /// </summary>
    public int DbGetNextAffiliateID(){
      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

      // When the maximum comes back as null or DBNull, Convert.ToString yields an empty string,
      // which leads to the 0 result.
      string affiliateID = Convert.ToString(affiliatesAdapter.GetMaxAffiliateID());

      if(affiliateID.Length > 0){
        // Convert.ToInt32 throws FormatException when the maximum is not an integer string.
        // Nothing in this method catches it, so the exception reaches the caller.
        return Convert.ToInt32(affiliateID) + 1;
      }

      return 0;
    }

    /// <summary>
    /// Inserts the group as a new row and returns the adapter's affected-row count.
    /// TransferAffiliatesToDb treats exactly 1 as a successful insert. The trimmed ID is written as
    /// both the ID and the name. The (long) to (int) casts are unchecked, so values outside the int
    /// range wrap instead of failing. Arguments are positional and must follow the adapter's
    /// AddAffiliate signature.
    /// </summary>
    public int DbAddUserGroup(QlmUserGroup affiliate){
      // get Affiliates database object
      CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

      if(qCtx != null)
        if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
          DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

      return affiliatesAdapter.AddAffiliate(affiliate.AffiliateID.Trim(), affiliate.AffiliateID.Trim(), (int)affiliate.MinBalance, (int)affiliate.WarnBalance, (int)affiliate.MaxBalance,
        (int)affiliate.PricePercentage, affiliate.PriceExceptions, affiliate.EnableBalanceNotice, affiliate.EnableBalanceNoEmail, affiliate.EnableIssueLicenseNotice,
        affiliate.EnableIssueLicenseNoEmail, affiliate.DeductLicense, affiliate.EnableEvalDeduct, affiliate.EnableNonEvalDeduct, affiliate.AllowDelete, affiliate.CountOnlySuccessful,
        (int)affiliate.GlobalMinBalance, affiliate.EnableEmailWhenIssueLicense, (int)affiliate.DaysToLowWarningEmail, affiliate.EnableCountryLimits, affiliate.EnableCrmModificationNotice,
        (int)affiliate.GlobalMinDaysToReset, affiliate.AllowKeyRenewals, affiliate.GlobalMinNumKeysIssued, affiliate.GlobalMinTotalKeysIssued, affiliate.EmailEndUserAfterIssueLicense, affiliate.UseContainingGroupMinSettings,
        affiliate.SearchCriteria, affiliate.DefaultBillToCompanyName, (int)affiliate.MaxHoldingPeriodDays, (int)affiliate.HWReqDataMininimumSize, (int)affiliate.HardwareVerifyRequestExpiration,
        (int)affiliate.TrialLicenseExpirationLimit, (int)affiliate.TrialLicenseExtensionsLimit, (int)affiliate.RenewalExpirationLimit, affiliate.NoSendCaptchaCode, affiliate.VerifyRequestKeyFile, affiliate.OverrideDefaultHWIDCheck,
        affiliate.LastLowWarningTime, (int)affiliate.CrmUpdateIntervalLimit, affiliate.LoggingLevel, affiliate.DisableGraceDays, affiliate.SkipProductVersionCheck, affiliate.SkipValidSubscriptionCheck, affiliate.SendEmailBeforeBalanceDepleted);
    }

    /// <summary>
    /// Writes every stored field of the group back to its row. The new ID and name are trimmed,
    /// while the key used to find the row is the untrimmed AffiliateID. DeductLicense sits at a
    /// different position here than in DbAddUserGroup, following this UpdateAffiliate signature.
    /// Any exception is logged as event 85 and swallowed, so the caller cannot tell whether the
    /// update happened.
    /// </summary>
    public void DbUpdateUserGroup(QlmUserGroup affiliate){
      try{
        // get Affiliates database object
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

        if(qCtx != null)
          if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
            DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

        affiliatesAdapter.UpdateAffiliate(affiliate.AffiliateID.Trim(), affiliate.AffiliateID.Trim(), (int)affiliate.MinBalance, (int)affiliate.WarnBalance, (int)affiliate.MaxBalance,
          (int)affiliate.PricePercentage, affiliate.PriceExceptions, affiliate.EnableBalanceNotice, affiliate.EnableBalanceNoEmail, affiliate.EnableIssueLicenseNotice,
          affiliate.EnableIssueLicenseNoEmail, affiliate.EnableEvalDeduct, affiliate.EnableNonEvalDeduct, affiliate.AllowDelete, affiliate.CountOnlySuccessful,
          (int)affiliate.GlobalMinBalance, affiliate.EnableEmailWhenIssueLicense, (int)affiliate.DaysToLowWarningEmail, affiliate.EnableCountryLimits, affiliate.EnableCrmModificationNotice,
          (int)affiliate.GlobalMinDaysToReset, affiliate.AllowKeyRenewals, affiliate.DeductLicense, affiliate.GlobalMinNumKeysIssued, affiliate.GlobalMinTotalKeysIssued, affiliate.EmailEndUserAfterIssueLicense, affiliate.UseContainingGroupMinSettings,
          affiliate.SearchCriteria, affiliate.DefaultBillToCompanyName, (int)affiliate.MaxHoldingPeriodDays, (int)affiliate.HWReqDataMininimumSize, (int)affiliate.HardwareVerifyRequestExpiration,
          (int)affiliate.TrialLicenseExpirationLimit, (int)affiliate.TrialLicenseExtensionsLimit, (int)affiliate.RenewalExpirationLimit, affiliate.NoSendCaptchaCode, affiliate.VerifyRequestKeyFile, affiliate.OverrideDefaultHWIDCheck,
          affiliate.LastLowWarningTime, (int)affiliate.CrmUpdateIntervalLimit, affiliate.LoggingLevel, affiliate.DisableGraceDays, affiliate.SkipProductVersionCheck, affiliate.SkipValidSubscriptionCheck, affiliate.SendEmailBeforeBalanceDepleted,
          affiliate.AffiliateID);
      }catch(Exception ex){
        LogEvent("QlmUserGroupMgr", 85, QlmApp.EventType.Information, "DbUpdateUserGroup", "", ex.Message);
      }
    }

    /// <summary>
    /// Compares the in-memory group with its stored row, field by field. Each mismatch appends one
    /// line to sb, and the method returns true if any field differs. sb must not be null. It is
    /// only appended to, so text already in it is kept.
    /// </summary>
    public bool AreDifferent(QlmUserGroup affiliate, CalneLio.AffiliatesDs.AffiliatesRow drow, StringBuilder sb){
      bool returnValue = false;

      // This local function captures both sb and returnValue. Every reported difference therefore
      // also sets the result to true.
      void AppendDifference(string name, object newValue, object oldValue){
        sb.Append($"{name} changed from '{oldValue}' to '{newValue}'.\n");
        returnValue = true;
      }

      #region Compare every field

      // Each test converts the row's value with a null mapping before comparing: null numbers
      // become -1, null strings become empty, and null booleans become true or false depending on
      // the || or && form. For example, a group with MinBalance 500 against a null MinBalance
      // column appends "Minimum Balance changed from '-1' to '500'."
      if(affiliate.GlobalMinDaysToReset != (drow.IsGlobalMinDaysBeforeResetNull() ? -1 : drow.GlobalMinDaysBeforeReset))
        AppendDifference("Release Grace Days", affiliate.GlobalMinDaysToReset, (drow.IsGlobalMinDaysBeforeResetNull() ? -1 : drow.GlobalMinDaysBeforeReset));
      if(affiliate.MinBalance != (drow.IsMinBalanceNull() ? -1 : drow.MinBalance))
        AppendDifference("Minimum Balance", affiliate.MinBalance, (drow.IsMinBalanceNull() ? -1 : drow.MinBalance));
      if(affiliate.WarnBalance != (drow.IsWarnBalanceNull() ? -1 : drow.WarnBalance))
        AppendDifference("Warn Balance", affiliate.WarnBalance, (drow.IsWarnBalanceNull() ? -1 : drow.WarnBalance));
      if(affiliate.MaxBalance != (drow.IsMaxBalanceNull() ? -1 : drow.MaxBalance))
        AppendDifference("Maximum Balance", affiliate.MaxBalance, (drow.IsMaxBalanceNull() ? -1 : drow.MaxBalance));
      // String comparison uses the == operator, so it is ordinal and case-sensitive. A change only
      // in letter case still counts as a difference.
      if(affiliate.PriceExceptions != (drow.IsPriceExceptionsNull() ? string.Empty : drow.PriceExceptions))
        AppendDifference("PriceExceptions", affiliate.PriceExceptions, (drow.IsPriceExceptionsNull() ? string.Empty : drow.PriceExceptions));
      if(affiliate.EnableBalanceNotice != (drow.IsEnableBalanceNoticeNull() || drow.EnableBalanceNotice))
        AppendDifference("EnableBalanceNotice", affiliate.EnableBalanceNotice, (drow.IsEnableBalanceNoticeNull() || drow.EnableBalanceNotice));
      if(affiliate.EnableBalanceNoEmail != (drow.IsEnableBalanceNoEmailNull() || drow.EnableBalanceNoEmail))
        AppendDifference("EnableBalanceNoEmail", affiliate.EnableBalanceNoEmail, (drow.IsEnableBalanceNoEmailNull() || drow.EnableBalanceNoEmail));
      if(affiliate.EnableIssueLicenseNotice != (drow.IsEnableIssueLicenseNoticeNull() || drow.EnableIssueLicenseNotice))
        AppendDifference("EnableIssueLicenseNotice", affiliate.EnableIssueLicenseNotice, (drow.IsEnableIssueLicenseNoticeNull() || drow.EnableIssueLicenseNotice));
      if(affiliate.EnableIssueLicenseNoEmail != (!drow.IsEnableIssueLicenseNoEmailNull() && drow.EnableIssueLicenseNoEmail))
        AppendDifference("EnableIssueLicenseNoEmail", affiliate.EnableIssueLicenseNoEmail, (!drow.IsEnableIssueLicenseNoEmailNull() && drow.EnableIssueLicenseNoEmail));
      if(affiliate.EnableEvalDeduct != (drow.IsEnableEvalDeductNull() || drow.EnableEvalDeduct))
        AppendDifference("EnableEvalDeduct", affiliate.EnableEvalDeduct, (drow.IsEnableEvalDeductNull() || drow.EnableEvalDeduct));
      if(affiliate.EnableNonEvalDeduct != (drow.IsEnableNonEvalDeductNull() || drow.EnableNonEvalDeduct))
        AppendDifference("EnableNonEvalDeduct", affiliate.EnableNonEvalDeduct, (drow.IsEnableNonEvalDeductNull() || drow.EnableNonEvalDeduct));
      if(affiliate.AllowDelete != (!drow.IsAllowDeleteNull() && drow.AllowDelete))
        AppendDifference("AllowDelete", affiliate.AllowDelete, (!drow.IsAllowDeleteNull() && drow.AllowDelete));
      if(affiliate.CountOnlySuccessful != (drow.IsCountOnlySuccessfulNull() || drow.CountOnlySuccessful))
        AppendDifference("CountOnlySuccessful", affiliate.CountOnlySuccessful, (drow.IsCountOnlySuccessfulNull() || drow.CountOnlySuccessful));
      if(affiliate.GlobalMinBalance != (drow.IsGlobalMinBalanceNull() ? -1 : drow.GlobalMinBalance))
        AppendDifference("Global Minimum Balance", affiliate.GlobalMinBalance, (drow.IsGlobalMinBalanceNull() ? -1 : drow.GlobalMinBalance));
      if(affiliate.EnableEmailWhenIssueLicense != (drow.IsEnableEmailWhenIssueLicenseNull() || drow.EnableEmailWhenIssueLicense))
        AppendDifference("EnableEmailWhenIssueLicense", affiliate.EnableEmailWhenIssueLicense, (drow.IsEnableEmailWhenIssueLicenseNull() || drow.EnableEmailWhenIssueLicense));
      if(affiliate.DaysToLowWarningEmail != (drow.IsDaysToLowWarningEmailNull() ? -1 : drow.DaysToLowWarningEmail))
        AppendDifference("DaysToLowWarningEmail", affiliate.DaysToLowWarningEmail, (drow.IsDaysToLowWarningEmailNull() ? -1 : drow.DaysToLowWarningEmail));
      if(affiliate.EnableCountryLimits != (drow.IsEnableCountryLimitsNull() || drow.EnableCountryLimits))
        AppendDifference("EnableCountryLimits", affiliate.EnableCountryLimits, (drow.IsEnableCountryLimitsNull() || drow.EnableCountryLimits));
      if(affiliate.EnableCrmModificationNotice != (drow.IsEnableCrmModificationNoticeNull() || drow.EnableCrmModificationNotice))
        AppendDifference("EnableCrmModificationNotice", affiliate.EnableCrmModificationNotice, (drow.IsEnableCrmModificationNoticeNull() || drow.EnableCrmModificationNotice));
      if(affiliate.EmailEndUserAfterIssueLicense != (!drow.IsEmailEndUserAfterIssueLicenseNull() && drow.EmailEndUserAfterIssueLicense))
        AppendDifference("EmailEndUserAfterIssueLicense", affiliate.EmailEndUserAfterIssueLicense, (!drow.IsEmailEndUserAfterIssueLicenseNull() && drow.EmailEndUserAfterIssueLicense));
      if(affiliate.AllowKeyRenewals != (!drow.IsAllowRenewalsNull() && drow.AllowRenewals))
        AppendDifference("AllowKeyRenewals", affiliate.AllowKeyRenewals, (!drow.IsAllowRenewalsNull() && drow.AllowRenewals));
      if(affiliate.DeductLicense != (drow.IsDeductLicenseNull() || drow.DeductLicense))
        AppendDifference("DeductLicense", affiliate.DeductLicense, (drow.IsDeductLicenseNull() || drow.DeductLicense));
      if(affiliate.GlobalMinNumKeysIssued != (!drow.IsGlobalMinNumKeysIssuedNull() && drow.GlobalMinNumKeysIssued))
        AppendDifference("GlobalMinNumKeysIssued", affiliate.GlobalMinNumKeysIssued, (!drow.IsGlobalMinNumKeysIssuedNull() && drow.GlobalMinNumKeysIssued));
      if(affiliate.GlobalMinTotalKeysIssued != (drow.IsGlobalMinTotalKeysIssuedNull() || drow.GlobalMinTotalKeysIssued))
        AppendDifference("GlobalMinTotalKeysIssued", affiliate.GlobalMinTotalKeysIssued, (drow.IsGlobalMinTotalKeysIssuedNull() || drow.GlobalMinTotalKeysIssued));
      if(affiliate.UseContainingGroupMinSettings != (drow.IsUseContainingGroupMinSettingsNull() || drow.UseContainingGroupMinSettings))
        AppendDifference("UseContainingGroupMinSettings", affiliate.UseContainingGroupMinSettings, (drow.IsUseContainingGroupMinSettingsNull() || drow.UseContainingGroupMinSettings));
      if(affiliate.SearchCriteria != (drow.IsSearchCriteriaNull() ? string.Empty : drow.SearchCriteria))
        AppendDifference("SearchCriteria", affiliate.SearchCriteria, (drow.IsSearchCriteriaNull() ? string.Empty : drow.SearchCriteria));
      if(affiliate.DefaultBillToCompanyName != (drow.IsDefaultBillToCompanyNameNull() ? string.Empty : drow.DefaultBillToCompanyName))
        AppendDifference("DefaultBillToCompanyName", affiliate.DefaultBillToCompanyName, (drow.IsDefaultBillToCompanyNameNull() ? string.Empty : drow.DefaultBillToCompanyName));
      if(affiliate.MaxHoldingPeriodDays != (drow.IsMaxDaysHoldingKeyNull() ? -1 : drow.MaxDaysHoldingKey))
        AppendDifference("MaxHoldingPeriodDays", affiliate.MaxHoldingPeriodDays, (drow.IsMaxDaysHoldingKeyNull() ? -1 : drow.MaxDaysHoldingKey));
      if(affiliate.HWReqDataMininimumSize != (drow.IsHWReqDataMininimumSizeNull() ? -1 : drow.HWReqDataMininimumSize))
        AppendDifference("HWReqDataMininimumSize", affiliate.HWReqDataMininimumSize, (drow.IsHWReqDataMininimumSizeNull() ? -1 : drow.HWReqDataMininimumSize));
      if(affiliate.HardwareVerifyRequestExpiration != (drow.IsHardwareVerifyRequestExpirationNull() ? -1 : drow.HardwareVerifyRequestExpiration))
        AppendDifference("HardwareVerifyRequestExpiration", affiliate.HardwareVerifyRequestExpiration, (drow.IsHardwareVerifyRequestExpirationNull() ? -1 : drow.HardwareVerifyRequestExpiration));
      if(affiliate.TrialLicenseExpirationLimit != (drow.IsTrialLicenseExpirationLimitNull() ? -1 : drow.TrialLicenseExpirationLimit))
        AppendDifference("TrialLicenseExpirationLimit", affiliate.TrialLicenseExpirationLimit, (drow.IsTrialLicenseExpirationLimitNull() ? -1 : drow.TrialLicenseExpirationLimit));
      if(affiliate.TrialLicenseExtensionsLimit != (drow.IsTrialLicenseExtensionsLimitNull() ? -1 : drow.TrialLicenseExtensionsLimit))
        AppendDifference("TrialLicenseExtensionsLimit", affiliate.TrialLicenseExtensionsLimit, (drow.IsTrialLicenseExtensionsLimitNull() ? -1 : drow.TrialLicenseExtensionsLimit));
      if(affiliate.RenewalExpirationLimit != (drow.IsRenewalExpirationLimitNull() ? -1 : drow.RenewalExpirationLimit))
        AppendDifference("RenewalExpirationLimit", affiliate.RenewalExpirationLimit, (drow.IsRenewalExpirationLimitNull() ? -1 : drow.RenewalExpirationLimit));
      if(affiliate.NoSendCaptchaCode != (drow.IsNoSendCaptchaCodeNull() || drow.NoSendCaptchaCode))
        AppendDifference("NoSendCaptchaCode", affiliate.NoSendCaptchaCode, (drow.IsNoSendCaptchaCodeNull() || drow.NoSendCaptchaCode));
      if(affiliate.VerifyRequestKeyFile != (drow.IsVerifyRequestKeyFileNull() || drow.VerifyRequestKeyFile))
        AppendDifference("VerifyRequestKeyFile", affiliate.VerifyRequestKeyFile, (drow.IsVerifyRequestKeyFileNull() || drow.VerifyRequestKeyFile));
      if(affiliate.OverrideDefaultHWIDCheck != (drow.IsOverrideDefaultHWIDCheckNull() || drow.OverrideDefaultHWIDCheck))
        AppendDifference("OverrideDefaultHWIDCheck", affiliate.OverrideDefaultHWIDCheck, (drow.IsOverrideDefaultHWIDCheckNull() || drow.OverrideDefaultHWIDCheck));
      // DateTime equality compares ticks, so any difference below a second also counts as a
      // change.
      if(affiliate.LastLowWarningTime != (drow.IsLastLowWarningTimeNull() ? DateTime.MinValue : drow.LastLowWarningTime))
        AppendDifference("LastLowWarningTime", affiliate.LastLowWarningTime, (drow.IsLastLowWarningTimeNull() ? DateTime.MinValue : drow.LastLowWarningTime));
      if(affiliate.CrmUpdateIntervalLimit != (drow.IsCrmUpdateIntervalLimitNull() ? -1 : drow.CrmUpdateIntervalLimit))
        AppendDifference("CrmUpdateIntervalLimit", affiliate.CrmUpdateIntervalLimit, (drow.IsCrmUpdateIntervalLimitNull() ? -1 : drow.CrmUpdateIntervalLimit));
      if(affiliate.LoggingLevel != (drow.IsLoggingLevelNull() ? -1 : drow.LoggingLevel))
        AppendDifference("LoggingLevel", affiliate.LoggingLevel, (drow.IsLoggingLevelNull() ? -1 : drow.LoggingLevel));
      if(affiliate.DisableGraceDays != (!drow.IsDisableGraceDaysNull() && drow.DisableGraceDays))
        AppendDifference("DisableGraceDays", affiliate.DisableGraceDays, (!drow.IsDisableGraceDaysNull() && drow.DisableGraceDays));
      if(affiliate.SkipProductVersionCheck != (!drow.IsSkipProductVersionCheckNull() && drow.SkipProductVersionCheck))
        AppendDifference("SkipProductVersionCheck", affiliate.SkipProductVersionCheck, (!drow.IsSkipProductVersionCheckNull() && drow.SkipProductVersionCheck));
      if(affiliate.SkipValidSubscriptionCheck != (!drow.IsSkipValidSubscriptionCheckNull() && drow.SkipValidSubscriptionCheck))
        AppendDifference("SkipValidSubscriptionCheck", affiliate.SkipValidSubscriptionCheck, (!drow.IsSkipValidSubscriptionCheckNull() && drow.SkipValidSubscriptionCheck));
      if(affiliate.SendEmailBeforeBalanceDepleted != (!drow.IsSendEmailBeforeBalanceDepletedNull() && drow.SendEmailBeforeBalanceDepleted))
        AppendDifference("SendEmailBeforeBalanceDepleted", affiliate.SendEmailBeforeBalanceDepleted, (!drow.IsSendEmailBeforeBalanceDepletedNull() && drow.SendEmailBeforeBalanceDepleted));

      #endregion

      // The identity compared against the row is ContactEmail when it is set, otherwise the
      // trimmed AffiliateID. For example, an empty ContactEmail and an AffiliateID of "7 " compare
      // "7" with the stored, trimmed ID. This is the same value TransferAffiliatesToDb writes as
      // the new ID.
      string name = String.IsNullOrEmpty(affiliate.ContactEmail) ? affiliate.AffiliateID.Trim() : affiliate.ContactEmail.Trim();
      if(name != drow.AffiliateID.Trim())
        AppendDifference("AffiliateID", name, drow.AffiliateID.Trim());

      return returnValue;
    }

    /// <summary>
    /// Pushes the in-memory list to the database. A group with no row is inserted. A row whose
    /// group is flagged Deleted is removed. Otherwise the row is updated only when AreDifferent
    /// reports a change. Each successful change is recorded through auditTrailMgr.
    /// </summary>
    public void TransferAffiliatesToDb(QlmAuditTrailMgr auditTrailMgr){
      // Only groups still in userGroups are visited. A group taken out with DeleteAffiliate is
      // never seen here, so its row stays; the group must be flagged Deleted to remove the row.
      foreach(QlmUserGroup affiliate in userGroups){
        // get Affiliates database object
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

        if(qCtx != null)
          if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
            DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);
        
        CalneLio.AffiliatesDs.AffiliatesRow drow = null;
        // The lookup uses the untrimmed AffiliateID, and only the first returned row is compared.
        CalneLio.AffiliatesDs.AffiliatesDataTable dt = affiliatesAdapter.GetDataByID(affiliate.AffiliateID);
        if((dt != null) && (dt.Rows.Count > 0)){
          drow = (CalneLio.AffiliatesDs.AffiliatesRow)dt.Rows[0];
        }
        
        // if no record, then insert
        if(drow == null){
          // The audit entry is written only when exactly one row was inserted.
          if(DbAddUserGroup(affiliate) == 1)
            AddAuditTrailEvent(auditTrailMgr, qCtx, "User group is added: " + affiliate.AffiliateID, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Added);
        }else{
          // if we are to delete it
          if(affiliate.Deleted){
            // The audit entry is written only when exactly one row was deleted.
            if(affiliatesAdapter.DeleteAffiliate(affiliate.AffiliateID) == 1)
              AddAuditTrailEvent(auditTrailMgr, qCtx, "User group is removed: " + affiliate.AffiliateID, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Removed);
          }else{
            // otherwise check for updates
            string col = "";
            // col becomes the new ID and name of the row. A non-empty ContactEmail therefore
            // replaces the stored AffiliateID when the update runs.
            if(String.IsNullOrEmpty(affiliate.ContactEmail))
              col = affiliate.AffiliateID.Trim();
            else
              col = affiliate.ContactEmail.Trim();

            int globalMinDaysToReset = (int)affiliate.GlobalMinDaysToReset;

            StringBuilder returnString = new StringBuilder();

            // returnString collects one line per changed field. Its text becomes the details of
            // the Modified audit entry.
            if(AreDifferent(affiliate, drow, returnString)){
              // This is the UpdateAffiliate form that takes no price percentage argument. It
              // writes col as both ID and name and finds the row by the trimmed AffiliateID.
              // Arguments are positional and must follow that signature.
              affiliatesAdapter.UpdateAffiliate(col, col, (int)affiliate.MinBalance, (int)affiliate.WarnBalance, (int)affiliate.MaxBalance,
                affiliate.PriceExceptions, affiliate.EnableBalanceNotice, affiliate.EnableBalanceNoEmail, affiliate.EnableIssueLicenseNotice,
                affiliate.EnableIssueLicenseNoEmail, affiliate.EnableEvalDeduct, affiliate.EnableNonEvalDeduct, affiliate.AllowDelete, affiliate.CountOnlySuccessful,
                (int)affiliate.GlobalMinBalance, affiliate.EnableEmailWhenIssueLicense, (int)affiliate.DaysToLowWarningEmail, affiliate.EnableCountryLimits, affiliate.EnableCrmModificationNotice,
                globalMinDaysToReset, affiliate.AllowKeyRenewals, affiliate.DeductLicense, affiliate.GlobalMinNumKeysIssued, affiliate.GlobalMinTotalKeysIssued, affiliate.EmailEndUserAfterIssueLicense, affiliate.UseContainingGroupMinSettings,
                affiliate.SearchCriteria, affiliate.DefaultBillToCompanyName, (int)affiliate.MaxHoldingPeriodDays, (int)affiliate.HWReqDataMininimumSize, (int)affiliate.HardwareVerifyRequestExpiration,
                (int)affiliate.TrialLicenseExpirationLimit, (int)affiliate.TrialLicenseExtensionsLimit, (int)affiliate.RenewalExpirationLimit, affiliate.NoSendCaptchaCode, affiliate.VerifyRequestKeyFile, affiliate.OverrideDefaultHWIDCheck,
                affiliate.LastLowWarningTime, (int)affiliate.CrmUpdateIntervalLimit, affiliate.LoggingLevel, affiliate.DisableGraceDays, affiliate.SkipProductVersionCheck, affiliate.SkipValidSubscriptionCheck, affiliate.SendEmailBeforeBalanceDepleted,
                affiliate.AffiliateID.Trim());

              // Unlike the insert and delete branches, this entry is written without checking how
              // many rows the update affected.
              AddAuditTrailEvent(auditTrailMgr, qCtx, returnString.ToString(), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Modified);
            }
          }
        }
      }
    }

    // check if affiliate ID exists in XML
    public bool AffiliateIDExistsInXml(string affiliateID){
      // Returns false instead of throwing when the list is null. A null affiliateID still throws
      // in FindAffiliate, because Trim is called on it.
      if(userGroups == null)
        return false;

      return (FindAffiliate(affiliateID) != null);
    }

    /// <summary>
    /// Returns the smallest positive integer, as a string, that no group in the list uses as its
    /// ID. For example, with IDs "1", "2" and "4" it returns "3". The match is case-insensitive
    /// against untrimmed stored IDs, so a stored " 2" does not block "2".
    /// </summary>
    public string GenerateAffiliateID(){
      int i = 1;
      string affiliateID = "0";

      // The loop always ends, because the list is finite and each pass tries a larger number.
      while(true){
        affiliateID = String.Format("{0}", i);
        if(AffiliateIDExistsInXml(affiliateID) == false)
          break;

        i++;
      }

      return affiliateID;
    }

    public void AddAffiliate(QlmUserGroup affiliate){
      // Changes only the in-memory list. Nothing reaches the database until TransferAffiliatesToDb
      // or one of the Db methods runs. Duplicate IDs are not checked.
      userGroups.Add(affiliate);
    }

    public void DeleteAffiliate(QlmUserGroup affiliate){
      // Removes the group from the list only. Its database row is left alone, because
      // TransferAffiliatesToDb no longer sees the group.
      userGroups.Remove(affiliate);
    }

    /// <summary>
    /// Returns the live list, not a copy. Callers that add or remove items change what
    /// TransferAffiliatesToDb and SaveToXml work on.
    /// </summary>
    public List<QlmUserGroup> UserGroups{
      get { return userGroups; }
    }

    /// <summary>
    /// Builds a new list of the groups that are enabled, not flagged Deleted, and not the reserved
    /// "LICENSE" group. Adding to or removing from the result does not change userGroups, but the
    /// group objects inside it are shared.
    /// </summary>
    public List<QlmUserGroup> EditableUserGroups{
      get{
        List<QlmUserGroup> eugs = new List<QlmUserGroup>();

        foreach(QlmUserGroup ug in userGroups){
          if(ug.Enabled){
            if(!ug.Deleted){
              // The reserved ID is matched with current-culture case-insensitive comparison, so
              // "license" is excluded too.
              if(!String.Equals(ug.AffiliateID, "LICENSE", StringComparison.CurrentCultureIgnoreCase))
                eugs.Add(ug);
            }
          }
        }

        return eugs;
      }
    }

    /// <summary>
    /// Parses XML text and replaces the list through LoadFromXmlDocument. Empty text returns false
    /// without touching the list. Null text throws inside the try and is logged as error 25, so the
    /// method returns false.
    /// </summary>
    public bool LoadFromXmlContent(string xmlContent){
      bool success = false;
      try{
        if(xmlContent.Length == 0)
          return false;

        XmlDocument doc = new XmlDocument();
        // Clearing the resolver stops external DTDs and entities from being fetched while the
        // document is parsed.
        doc.XmlResolver = null;
        doc.LoadXml(xmlContent);

        success = LoadFromXmlDocument(doc);
      }
      catch(Exception ex){
        ErrorLogger.Error(ex, 25, "QlmUserGroupXml.LoadXml");
      }
      
      return success;
    }

    /// <summary>
    /// Loads groups from an XML file through LoadFromXmlDocument. A missing file returns false
    /// before anything is cleared. Parse or read failures are logged as error 30 and also give
    /// false.
    /// </summary>
    public bool LoadFromXml(string filename)
    {
      bool success = false;
      try
      {
        if (File.Exists(filename) == false)
          return false;

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(filename);

        success = LoadFromXmlDocument(doc);
      }
      catch (Exception ex)
      {
        ErrorLogger.Error(ex, 30, "QlmUserGroupXml.LoadXml");
      }

      return success;
    }

    /// <summary>
    /// Appends one group per Affiliates row. The list is not cleared first, so loading twice
    /// duplicates every group. An empty table logs event 80 and returns false, and LastUpdate is
    /// left unchanged.
    /// </summary>
    public bool LoadFromDb(){
      bool success = false;
      try{
        // get Affiliates database object
        CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter affiliatesAdapter = new CalneLio.AffiliatesDsTableAdapters.AffiliatesTableAdapter();

        if(qCtx != null)
          if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
            DataUtils.SetConnection(affiliatesAdapter.Connection, qCtx.sqlConnectionString);

        CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesData = affiliatesAdapter.GetData();

        if(affiliatesData.Count == 0){
          LogEvent("QlmUserGroupMgr", 80, QlmApp.EventType.Information, "QlmUserGroupMgr", "", "No user group assigned.");

          return false;
        }

        System.Collections.IEnumerator aRowsEmumerator;
        aRowsEmumerator = affiliatesData.Rows.GetEnumerator();
        while(aRowsEmumerator.MoveNext()){
          DataRow dRow = (DataRow)aRowsEmumerator.Current;
          // LoadUserGroupFromDataRow catches its own failures, so a bad row is skipped and the
          // load still returns true.
          LoadUserGroupFromDataRow(dRow);
        }
        LastUpdate = MiscFunc.GetCurrentDateTime();
        success = true;
      }
      catch(Exception ex){
        MiscFunc.Error(ex, "LoadFromDb", 70, "QlmUserGroupMgr");
      }
      return success;
    }
    
    /// <summary>
    /// Appends groups from the first table of a serialized DataSet string. Success is true even
    /// when the string yields no DataSet or no tables, in which case nothing is added. Parse
    /// failures are logged with the whole input string embedded in the message.
    /// </summary>
    public bool LoadFromDataSet(string dataset){
      bool success = false;
      try{
        DataSet ds = DataUtils.GetDataSetFromString(dataset);
        if((ds != null) && (ds.Tables.Count > 0)){
          System.Collections.IEnumerator dRowsEmumerator;
          dRowsEmumerator = ds.Tables[0].Rows.GetEnumerator();
          while(dRowsEmumerator.MoveNext()){
            DataRow dRow = (DataRow)dRowsEmumerator.Current;
            LoadUserGroupFromDataRow(dRow);
          }
        }

        success = true;

        LastUpdate = MiscFunc.GetCurrentDateTime();
      }
      catch(Exception ex){
        // The doubled braces in the format string come out as literal braces around the input
        // string.
        MiscFunc.Error(ex, String.Format("UserGroupDataSet{{{0}}}", dataset), 60, "LoadFromDataSet");
      }
      return success;
    }

    /// <summary>
    /// Builds a group from a row by looking columns up by name, so it also works with tables that
    /// lack some columns. It sets the group enabled, adds it to userGroups and returns it. On an
    /// exception it logs the error, and it returns null only if the group was never constructed.
    /// </summary>
    private QlmUserGroup LoadUserGroupFromDataRow(DataRow userGroupRow){
      QlmUserGroup userGroup = null;

      try{
        // A missing or null AffiliateID becomes an empty string, and the group is still added
        // under that empty ID.
        string affiliateID = GetValueFromDataRow(userGroupRow, "AffiliateID").Trim();

        // The int helper returns -1 when the column is missing, null, or not stored as Int32. The
        // result is widened to long for the constructor.
        long minBalance = GetIntValueFromDataRow(userGroupRow, "MinBalance");
        long warnBalance = GetIntValueFromDataRow(userGroupRow, "WarnBalance");
        long maxBalance = GetIntValueFromDataRow(userGroupRow, "MaxBalance");
        long pricePercentage = GetIntValueFromDataRow(userGroupRow, "PricePercentage");
        string priceExceptions = GetValueFromDataRow(userGroupRow, "PriceExceptions");
        // The bool helper returns false for a missing or null column. This differs from
        // DbFindAffiliate, where several null flags, such as EnableBalanceNotice, are read as
        // true.
        bool enableBalanceNotice = GetBoolValueFromDataRow(userGroupRow, "EnableBalanceNotice");
        bool enableBalanceNoEmail = GetBoolValueFromDataRow(userGroupRow, "EnableBalanceNoEmail");
        bool enableIssueLicenseNotice = GetBoolValueFromDataRow(userGroupRow, "EnableIssueLicenseNotice");
        bool enableIssueLicenseNoEmail = GetBoolValueFromDataRow(userGroupRow, "EnableIssueLicenseNoEmail");
        bool deductLicense = GetBoolValueFromDataRow(userGroupRow, "DeductLicense");
        bool enableEvalDeduct = GetBoolValueFromDataRow(userGroupRow, "EnableEvalDeduct");
        bool enableNonEvalDeduct = GetBoolValueFromDataRow(userGroupRow, "EnableNonEvalDeduct");
        bool allowDelete = GetBoolValueFromDataRow(userGroupRow, "AllowDelete");
        bool countOnlySuccessful = GetBoolValueFromDataRow(userGroupRow, "CountOnlySuccessful");
        long globalMinBalance = GetIntValueFromDataRow(userGroupRow, "GlobalMinBalance");
        bool enableEmailWhenIssueLicense = GetBoolValueFromDataRow(userGroupRow, "EnableEmailWhenIssueLicense");
        long daysToLowWarningEmail = GetIntValueFromDataRow(userGroupRow, "DaysToLowWarningEmail");
        bool enableCountryLimits = GetBoolValueFromDataRow(userGroupRow, "EnableCountryLimits");
        bool enableCrmModificationNotice = GetBoolValueFromDataRow(userGroupRow, "EnableCrmModificationNotice");
        long globalMinDaysToReset = GetIntValueFromDataRow(userGroupRow, "GlobalMinDaysBeforeReset");
        bool allowKeyRenewals = GetBoolValueFromDataRow(userGroupRow, "AllowRenewals");
        bool globalMinNumKeysIssued = GetBoolValueFromDataRow(userGroupRow, "GlobalMinNumKeysIssued");
        bool globalMinTotalKeysIssued = GetBoolValueFromDataRow(userGroupRow, "GlobalMinTotalKeysIssued");
        bool emailEndUserAfterIssueLicense = GetBoolValueFromDataRow(userGroupRow, "EmailEndUserAfterIssueLicense");
        bool useContainingGroupMinSettings = GetBoolValueFromDataRow(userGroupRow, "UseContainingGroupMinSettings");
        string searchCriteria = GetValueFromDataRow(userGroupRow, "SearchCriteria");
        string defaultBillToCompanyName = GetValueFromDataRow(userGroupRow, "DefaultBillToCompanyName");
        long maxHoldingPeriodDays = GetIntValueFromDataRow(userGroupRow, "MaxDaysHoldingKey");
        long hwReqDataMininimumSize = GetIntValueFromDataRow(userGroupRow, "HWReqDataMininimumSize");
        long hardwareVerifyRequestExpiration = GetIntValueFromDataRow(userGroupRow, "HardwareVerifyRequestExpiration");
        long trialLicenseExpirationLimit = GetIntValueFromDataRow(userGroupRow, "TrialLicenseExpirationLimit");
        long trialLicenseExtensionsLimit = GetIntValueFromDataRow(userGroupRow, "TrialLicenseExtensionsLimit");
        long renewalExpirationLimit = GetIntValueFromDataRow(userGroupRow, "RenewalExpirationLimit");
        bool noSendCaptchaCode = GetBoolValueFromDataRow(userGroupRow, "NoSendCaptchaCode");
        bool verifyRequestKeyFile = GetBoolValueFromDataRow(userGroupRow, "VerifyRequestKeyFile");
        bool overrideDefaultHWIDCheck = GetBoolValueFromDataRow(userGroupRow, "OverrideDefaultHWIDCheck");
        DateTime lastLowWarningTime = GetDateTimeValueFromDataRow(userGroupRow, "LastLowWarningTime");
        long crmUpdateIntervalLimit = GetIntValueFromDataRow(userGroupRow, "CrmUpdateIntervalLimit");
        int userGroupLoggingLevel = GetIntValueFromDataRow(userGroupRow, "LoggingLevel");
        long noCheckCrmIntervalLimit = GetIntValueFromDataRow(userGroupRow, "NoCheckCrmIntervalLimit");
        long maxLowProductNotFoundEmails = GetIntValueFromDataRow(userGroupRow, "MaxLowProductNotFoundEmails");
        long issuedLicenseWarnLimit = GetIntValueFromDataRow(userGroupRow, "IssuedLicenseWarnLimit");
        bool disableGraceDays = GetBoolValueFromDataRow(userGroupRow, "DisableGraceDays");
        bool skipProductVersionCheck = GetBoolValueFromDataRow(userGroupRow, "SkipProductVersionCheck");
        bool skipValidSubscriptionCheck = GetBoolValueFromDataRow(userGroupRow, "SkipValidSubscriptionCheck");
        bool sendEmailBeforeBalanceDepleted = GetBoolValueFromDataRow(userGroupRow, "SendEmailBeforeBalanceDepleted");

        // The ID is passed as both the ID and the name, and the positional order must match the
        // QlmUserGroup constructor.
        userGroup = new QlmUserGroup(qCtx, affiliateID, affiliateID, minBalance, warnBalance, maxBalance, pricePercentage, priceExceptions,
          enableBalanceNotice, enableBalanceNoEmail, enableIssueLicenseNotice, enableIssueLicenseNoEmail, deductLicense, enableEvalDeduct, enableNonEvalDeduct,
          allowDelete, countOnlySuccessful, globalMinBalance, enableEmailWhenIssueLicense, daysToLowWarningEmail, enableCountryLimits, enableCrmModificationNotice,
          globalMinDaysToReset, allowKeyRenewals, globalMinNumKeysIssued, globalMinTotalKeysIssued, emailEndUserAfterIssueLicense, useContainingGroupMinSettings,
          searchCriteria, defaultBillToCompanyName, maxHoldingPeriodDays, hwReqDataMininimumSize, hardwareVerifyRequestExpiration, trialLicenseExpirationLimit,
          trialLicenseExtensionsLimit, renewalExpirationLimit, noSendCaptchaCode, verifyRequestKeyFile, overrideDefaultHWIDCheck, lastLowWarningTime,
          crmUpdateIntervalLimit, userGroupLoggingLevel, noCheckCrmIntervalLimit, maxLowProductNotFoundEmails, issuedLicenseWarnLimit,
          disableGraceDays, skipProductVersionCheck, skipValidSubscriptionCheck, sendEmailBeforeBalanceDepleted);

        // Every group loaded from a row is enabled. Deleted and ContactEmail are left at whatever
        // the constructor sets, since the table columns read here include neither.
        userGroup.Enabled = true;
        userGroups.Add(userGroup);
      }
      catch(Exception ex){
        MiscFunc.Error(ex, "Unable to load the user group from the data row.", 65, "LoadUserGroupFromDataRow");
      }

      return userGroup;
    }

    /// <summary>
    /// Replaces the list with one group per /UserGroups/UserGroup element, applying a default for
    /// each attribute that is absent. On failure it logs error 35 and returns false. LastUpdate is
    /// set only on success.
    /// </summary>
    public bool LoadFromXmlDocument(XmlDocument doc){
      bool success = false;
      try{
        // The list is cleared before parsing. If an element throws partway through, the list holds
        // only the groups read before that element.
        userGroups.Clear();

        foreach(XmlNode node in doc.SelectNodes("/UserGroups/UserGroup")){
          // AffiliateID and Name are required. A missing one makes Attributes[...] return null,
          // and reading Value then throws, which ends the whole load.
          string affiliateID = node.Attributes["AffiliateID"].Value;
          string name = node.Attributes["Name"].Value;
          string contactEmail = XmlFunc.GetAttribute(node, "ContactEmail", "");
          bool enabled = XmlFunc.GetAttribute(node, "Enabled", true);
          bool deleted = XmlFunc.GetAttribute(node, "Deleted", false);

          // Defaults for absent attributes: MaxBalance and GlobalMinBalance are 1000,
          // GlobalMinDaysToReset is 365, most limits are -1, the three counters are 0, and each
          // boolean takes the default given beside it.
          long minBalance = XmlFunc.GetAttribute(node, "MinBalance", -1);
          long warnBalance = XmlFunc.GetAttribute(node, "WarnBalance", -1);
          long maxBalance = XmlFunc.GetAttribute(node, "MaxBalance", 1000);
          long pricePercentage = XmlFunc.GetAttribute(node, "PricePercentage", 0);
          string priceExceptions = XmlFunc.GetAttribute(node, "PriceExceptions", string.Empty);
          bool enableBalanceNotice = XmlFunc.GetAttribute(node, "EnableBalanceNotice", true);
          bool enableBalanceNoEmail = XmlFunc.GetAttribute(node, "EnableBalanceNoEmail", true);
          bool enableIssueLicenseNotice = XmlFunc.GetAttribute(node, "EnableIssueLicenseNotice", true);
          bool enableIssueLicenseNoEmail = XmlFunc.GetAttribute(node, "EnableIssueLicenseNoEmail", true);
          bool deductLicense = XmlFunc.GetAttribute(node, "DeductLicense", true);
          bool enableEvalDeduct = XmlFunc.GetAttribute(node, "EnableEvalDeduct", true);
          bool enableNonEvalDeduct = XmlFunc.GetAttribute(node, "EnableNonEvalDeduct", true);
          bool allowDelete = XmlFunc.GetAttribute(node, "AllowDelete", true);
          bool countOnlySuccessful = XmlFunc.GetAttribute(node, "CountOnlySuccessful", true);
          long globalMinBalance = XmlFunc.GetAttribute(node, "GlobalMinBalance", 1000);
          bool enableEmailWhenIssueLicense = XmlFunc.GetAttribute(node, "EnableEmailWhenIssueLicense", true);
          long daysToLowWarningEmail = XmlFunc.GetAttribute(node, "DaysToLowWarningEmail", -1);
          bool enableCountryLimits = XmlFunc.GetAttribute(node, "EnableCountryLimits", true);
          bool enableCrmModificationNotice = XmlFunc.GetAttribute(node, "EnableCrmModificationNotice", true);
          long globalMinDaysToReset = XmlFunc.GetAttribute(node, "GlobalMinDaysToReset", 365);
          bool allowKeyRenewals = XmlFunc.GetAttribute(node, "AllowKeyRenewals", true);
          bool globalMinNumKeysIssued = XmlFunc.GetAttribute(node, "GlobalMinNumKeysIssued", false);
          bool globalMinTotalKeysIssued = XmlFunc.GetAttribute(node, "GlobalMinTotalKeysIssued", false);
          bool emailEndUserAfterIssueLicense = XmlFunc.GetAttribute(node, "EmailEndUserAfterIssueLicense", false);
          bool useContainingGroupMinSettings = XmlFunc.GetAttribute(node, "UseContainingGroupMinSettings", true);
          string searchCriteria = XmlFunc.GetAttribute(node, "SearchCriteria", string.Empty);
          string defaultBillToCompanyName = XmlFunc.GetAttribute(node, "DefaultBillToCompanyName", string.Empty);
          long maxHoldingPeriodDays = XmlFunc.GetAttribute(node, "MaxHoldingPeriodDays", -1);
          long hwReqDataMininimumSize = XmlFunc.GetAttribute(node, "HWReqDataMininimumSize", -1);
          long hardwareVerifyRequestExpiration = XmlFunc.GetAttribute(node, "HardwareVerifyRequestExpiration", -1);
          long trialLicenseExpirationLimit = XmlFunc.GetAttribute(node, "TrialLicenseExpirationLimit", -1);
          long trialLicenseExtensionsLimit = XmlFunc.GetAttribute(node, "TrialLicenseExtensionsLimit", -1);
          long renewalExpirationLimit = XmlFunc.GetAttribute(node, "RenewalExpirationLimit", -1);
          bool noSendCaptchaCode = XmlFunc.GetAttribute(node, "NoSendCaptchaCode", true);
          bool verifyRequestKeyFile = XmlFunc.GetAttribute(node, "VerifyRequestKeyFile", true);
          bool overrideDefaultHWIDCheck = XmlFunc.GetAttribute(node, "OverrideDefaultHWIDCheck", true);
          long crmUpdateIntervalLimit = XmlFunc.GetAttribute(node, "CrmUpdateIntervalLimit", -1);
          long noCheckCrmIntervalLimit = XmlFunc.GetAttribute(node, "NoCheckCrmIntervalLimit", 0);
          long maxLowProductNotFoundEmails = XmlFunc.GetAttribute(node, "MaxLowProductNotFoundEmails", 0);
          long issuedLicenseWarnLimit = XmlFunc.GetAttribute(node, "IssuedLicenseWarnLimit", 0);
          bool disableGraceDays = XmlFunc.GetAttribute(node, "DisableGraceDays", false);
          bool skipProductVersionCheck = XmlFunc.GetAttribute(node, "SkipProductVersionCheck", false);
          bool skipValidSubscriptionCheck = XmlFunc.GetAttribute(node, "SkipValidSubscriptionCheck", false);
          bool sendEmailBeforeBalanceDepleted = XmlFunc.GetAttribute(node, "SendEmailBeforeBalanceDepleted", false);

          DateTime lastLowWarningTime = DateTime.MinValue;
          // A missing, empty or malformed value leaves DateTime.MinValue. ParseExact with the
          // invariant culture must see exactly cDateTimeFormat, so the empty catch swallows any
          // mismatch.
          string lastLowWarningTimeValue = XmlFunc.GetAttribute(node, "LastLowWarningTime", "");
          if(!String.IsNullOrEmpty(lastLowWarningTimeValue)){
            try{
              lastLowWarningTime = DateTime.ParseExact(lastLowWarningTimeValue, cDateTimeFormat, CultureInfo.InvariantCulture);
            }
            catch{
            }
          }

          int userGroupLoggingLevel = XmlFunc.GetAttribute(node, "LoggingLevel", -1);

          // Unlike the database paths, the Name attribute is passed as the name, separately from
          // the ID.
          QlmUserGroup userGroup = new QlmUserGroup(qCtx, affiliateID, name, minBalance, warnBalance, maxBalance, pricePercentage, priceExceptions,
            enableBalanceNotice, enableBalanceNoEmail, enableIssueLicenseNotice, enableIssueLicenseNoEmail, deductLicense, enableEvalDeduct, enableNonEvalDeduct,
            allowDelete, countOnlySuccessful, globalMinBalance, enableEmailWhenIssueLicense, daysToLowWarningEmail, enableCountryLimits, enableCrmModificationNotice,
            globalMinDaysToReset, allowKeyRenewals, globalMinNumKeysIssued, globalMinTotalKeysIssued, emailEndUserAfterIssueLicense, useContainingGroupMinSettings,
            searchCriteria, defaultBillToCompanyName, maxHoldingPeriodDays, hwReqDataMininimumSize, hardwareVerifyRequestExpiration, trialLicenseExpirationLimit,
            trialLicenseExtensionsLimit, renewalExpirationLimit, noSendCaptchaCode, verifyRequestKeyFile, overrideDefaultHWIDCheck, lastLowWarningTime,
            crmUpdateIntervalLimit, userGroupLoggingLevel, noCheckCrmIntervalLimit, maxLowProductNotFoundEmails, issuedLicenseWarnLimit,
            disableGraceDays, skipProductVersionCheck, skipValidSubscriptionCheck, sendEmailBeforeBalanceDepleted);

          // These three values are not constructor arguments, so they are set after construction.
          // Enabled defaults to true and Deleted to false when the attributes are absent.
          userGroup.ContactEmail = contactEmail;
          userGroup.Enabled = enabled;
          userGroup.Deleted = deleted;

          userGroups.Add(userGroup);
        }

        success = true;
        LastUpdate = MiscFunc.GetCurrentDateTime();
      }
      catch(Exception ex){
        ErrorLogger.Error(ex, 35, "QlmUserGroupXml.LoadXml");
      }

      return success;
    }

    /// <summary>
    /// Writes every group in the list, including disabled and Deleted ones, as attributes of a
    /// UserGroup element under a UserGroups root. It returns false and logs error 10 on any
    /// exception.
    /// </summary>
    public bool SaveToXml(string filename){
      bool success = false;
      try{
        XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        // The XML declaration is written as a processing instruction by hand, and the root element
        // is opened next, so the root is the first element in the file.
        writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
        writer.WriteStartElement("UserGroups");

        foreach(QlmUserGroup userGroup in userGroups){
          writer.WriteStartElement("UserGroup");
          writer.WriteAttributeString("AffiliateID", userGroup.AffiliateID);
          // Name is written from AffiliateID, so a separate Name read by LoadFromXmlDocument is
          // not kept when the list is saved again.
          writer.WriteAttributeString("Name", userGroup.AffiliateID);
          // ContactEmail is omitted when empty. The loader then falls back to an empty string, so
          // both cases read back the same way.
          if(!String.IsNullOrEmpty(userGroup.ContactEmail))
            writer.WriteAttributeString("ContactEmail", userGroup.ContactEmail);
          // Booleans are written with ToString as "True" or "False".
          writer.WriteAttributeString("Deleted", userGroup.Deleted.ToString());
          writer.WriteAttributeString("MinBalance", userGroup.MinBalance.ToString());
          writer.WriteAttributeString("WarnBalance", userGroup.WarnBalance.ToString());
          writer.WriteAttributeString("MaxBalance", userGroup.MaxBalance.ToString());
          writer.WriteAttributeString("MaxHoldingPeriodDays", userGroup.MaxHoldingPeriodDays.ToString());
          writer.WriteAttributeString("HWReqDataMininimumSize", userGroup.HWReqDataMininimumSize.ToString());
          writer.WriteAttributeString("CrmUpdateIntervalLimit", userGroup.CrmUpdateIntervalLimit.ToString());
          writer.WriteAttributeString("HardwareVerifyRequestExpiration", userGroup.HardwareVerifyRequestExpiration.ToString());
          writer.WriteAttributeString("TrialLicenseExpirationLimit", userGroup.TrialLicenseExpirationLimit.ToString());
          writer.WriteAttributeString("TrialLicenseExtensionsLimit", userGroup.TrialLicenseExtensionsLimit.ToString());
          writer.WriteAttributeString("RenewalExpirationLimit", userGroup.RenewalExpirationLimit.ToString());
          writer.WriteAttributeString("PricePercentage", userGroup.PricePercentage.ToString());
          writer.WriteAttributeString("Enabled", userGroup.Enabled.ToString());
          writer.WriteAttributeString("PriceExceptions", userGroup.PriceExceptions);
          writer.WriteAttributeString("EnableBalanceNotice", userGroup.EnableBalanceNotice.ToString());
          writer.WriteAttributeString("EnableBalanceNoEmail", userGroup.EnableBalanceNoEmail.ToString());
          writer.WriteAttributeString("EnableIssueLicenseNotice", userGroup.EnableIssueLicenseNotice.ToString());
          writer.WriteAttributeString("EnableIssueLicenseNoEmail", userGroup.EnableIssueLicenseNoEmail.ToString());
          writer.WriteAttributeString("EnableEvalDeduct", userGroup.EnableEvalDeduct.ToString());
          writer.WriteAttributeString("DeductLicense", userGroup.DeductLicense.ToString());
          writer.WriteAttributeString("EnableNonEvalDeduct", userGroup.EnableNonEvalDeduct.ToString());
          writer.WriteAttributeString("AllowDelete", userGroup.AllowDelete.ToString());
          writer.WriteAttributeString("CountOnlySuccessful", userGroup.CountOnlySuccessful.ToString());
          writer.WriteAttributeString("GlobalMinBalance", userGroup.GlobalMinBalance.ToString());
          writer.WriteAttributeString("EnableEmailWhenIssueLicense", userGroup.EnableEmailWhenIssueLicense.ToString());
          writer.WriteAttributeString("DaysToLowWarningEmail", userGroup.DaysToLowWarningEmail.ToString());
          // Uses the same pattern and the invariant culture that LoadFromXmlDocument expects, so
          // the value reads back unchanged. DateTime.MinValue is written as well and parses back
          // to MinValue.
          writer.WriteAttributeString("LastLowWarningTime", userGroup.LastLowWarningTime.ToString(cDateTimeFormat, CultureInfo.InvariantCulture));
          writer.WriteAttributeString("EnableCountryLimits", userGroup.EnableCountryLimits.ToString());
          writer.WriteAttributeString("EnableCrmModificationNotice", userGroup.EnableCrmModificationNotice.ToString());
          writer.WriteAttributeString("GlobalMinDaysToReset", userGroup.GlobalMinDaysToReset.ToString());
          writer.WriteAttributeString("AllowKeyRenewals", userGroup.AllowKeyRenewals.ToString());
          writer.WriteAttributeString("GlobalMinNumKeysIssued", userGroup.GlobalMinNumKeysIssued.ToString());
          writer.WriteAttributeString("GlobalMinTotalKeysIssued", userGroup.GlobalMinTotalKeysIssued.ToString());
          writer.WriteAttributeString("EmailEndUserAfterIssueLicense", userGroup.EmailEndUserAfterIssueLicense.ToString());
          writer.WriteAttributeString("UseContainingGroupMinSettings", userGroup.UseContainingGroupMinSettings.ToString());
          writer.WriteAttributeString("NoSendCaptchaCode", userGroup.NoSendCaptchaCode.ToString());
          writer.WriteAttributeString("VerifyRequestKeyFile", userGroup.VerifyRequestKeyFile.ToString());
          writer.WriteAttributeString("OverrideDefaultHWIDCheck", userGroup.OverrideDefaultHWIDCheck.ToString());
          writer.WriteAttributeString("DisableGraceDays", userGroup.DisableGraceDays.ToString());
          writer.WriteAttributeString("SkipProductVersionCheck", userGroup.SkipProductVersionCheck.ToString());
          writer.WriteAttributeString("SearchCriteria", userGroup.SearchCriteria);
          writer.WriteAttributeString("DefaultBillToCompanyName", userGroup.DefaultBillToCompanyName);
          writer.WriteAttributeString("LoggingLevel", userGroup.LoggingLevel.ToString());
          writer.WriteAttributeString("NoCheckCrmIntervalLimit", userGroup.NoCheckCrmIntervalLimit.ToString());
          writer.WriteAttributeString("MaxLowProductNotFoundEmails", userGroup.MaxLowProductNotFoundEmails.ToString());
          writer.WriteAttributeString("IssuedLicenseWarnLimit", userGroup.IssuedLicenseWarnLimit.ToString());
          writer.WriteAttributeString("SkipValidSubscriptionCheck", userGroup.SkipValidSubscriptionCheck.ToString());
          writer.WriteAttributeString("SendEmailBeforeBalanceDepleted", userGroup.SendEmailBeforeBalanceDepleted.ToString());
          writer.WriteEndElement();
        }

        writer.WriteEndDocument();
        // Close flushes the closing root tag and releases the file. It runs only when no exception
        // occurred.
        writer.Close();
        success = true;
      }
      catch(Exception ex){
        MiscFunc.Error(ex, String.Format("SaveToXml: {0}", filename), 10, "QlmUserGroupMgr");
      }

      return success;
    }

    /// <summary>
    /// Converts a serialized DataSet string straight into the same XML layout without going through
    /// the in-memory list. Each attribute value is copied as text from the first table's columns.
    /// </summary>
    public bool SaveToXml(string filename, string dataSet){
      bool success = false;
      try{
        XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
        writer.WriteStartElement("UserGroups");

        // If the string yields no DataSet or no tables, only an empty UserGroups root is written,
        // and the result is still true.
        DataSet ds = DataUtils.GetDataSetFromString(dataSet);
        if((ds != null) && (ds.Tables.Count > 0)){
          foreach(DataRow dRow in ds.Tables[0].Rows){
            writer.WriteStartElement("UserGroup");
            // The trimmed AffiliateID is used for both AffiliateID and Name, matching what
            // SaveToXml writes.
            writer.WriteAttributeString("AffiliateID", GetValueFromDataRow(dRow, "AffiliateID").Trim());
            writer.WriteAttributeString("Name", GetValueFromDataRow(dRow, "AffiliateID").Trim());
            // GetValueFromDataRow turns a missing or null column into an empty attribute value
            // instead of omitting the attribute.
            writer.WriteAttributeString("MinBalance", GetValueFromDataRow(dRow, "MinBalance"));
            writer.WriteAttributeString("WarnBalance", GetValueFromDataRow(dRow, "WarnBalance"));
            writer.WriteAttributeString("MaxBalance", GetValueFromDataRow(dRow, "MaxBalance"));
            // Database column names are renamed to the attribute names LoadFromXmlDocument reads:
            // MaxDaysHoldingKey becomes MaxHoldingPeriodDays, GlobalMinDaysBeforeReset becomes
            // GlobalMinDaysToReset, and AllowRenewals becomes AllowKeyRenewals.
            writer.WriteAttributeString("MaxHoldingPeriodDays", GetValueFromDataRow(dRow, "MaxDaysHoldingKey"));
            writer.WriteAttributeString("GlobalMinDaysToReset", GetValueFromDataRow(dRow, "GlobalMinDaysBeforeReset"));
            writer.WriteAttributeString("PricePercentage", GetValueFromDataRow(dRow, "PricePercentage"));
            writer.WriteAttributeString("PriceExceptions", GetValueFromDataRow(dRow, "PriceExceptions"));
            writer.WriteAttributeString("EnableBalanceNotice", GetValueFromDataRow(dRow, "EnableBalanceNotice"));
            writer.WriteAttributeString("EnableBalanceNoEmail", GetValueFromDataRow(dRow, "EnableBalanceNoEmail"));
            writer.WriteAttributeString("EnableIssueLicenseNotice", GetValueFromDataRow(dRow, "EnableIssueLicenseNotice"));
            writer.WriteAttributeString("EnableIssueLicenseNoEmail", GetValueFromDataRow(dRow, "EnableIssueLicenseNoEmail"));
            writer.WriteAttributeString("DeductLicense", GetValueFromDataRow(dRow, "DeductLicense"));
            writer.WriteAttributeString("EnableEvalDeduct", GetValueFromDataRow(dRow, "EnableEvalDeduct"));
            writer.WriteAttributeString("EnableNonEvalDeduct", GetValueFromDataRow(dRow, "EnableNonEvalDeduct"));
            writer.WriteAttributeString("AllowDelete", GetValueFromDataRow(dRow, "AllowDelete"));
            writer.WriteAttributeString("CountOnlySuccessful", GetValueFromDataRow(dRow, "CountOnlySuccessful"));
            writer.WriteAttributeString("GlobalMinBalance", GetValueFromDataRow(dRow, "GlobalMinBalance"));
            writer.WriteAttributeString("EnableEmailWhenIssueLicense", GetValueFromDataRow(dRow, "EnableEmailWhenIssueLicense"));
            writer.WriteAttributeString("DaysToLowWarningEmail", GetValueFromDataRow(dRow, "DaysToLowWarningEmail"));
            // A missing or null time is written from DateTime.MinValue.
            writer.WriteAttributeString("LastLowWarningTime", GetDateTimeValueFromDataRow(dRow, "LastLowWarningTime").ToString(cDateTimeFormat));
            writer.WriteAttributeString("EnableCountryLimits", GetValueFromDataRow(dRow, "EnableCountryLimits"));
            writer.WriteAttributeString("EnableCrmModificationNotice", GetValueFromDataRow(dRow, "EnableCrmModificationNotice"));
            writer.WriteAttributeString("AllowKeyRenewals", GetValueFromDataRow(dRow, "AllowRenewals"));
            writer.WriteAttributeString("GlobalMinNumKeysIssued", GetValueFromDataRow(dRow, "GlobalMinNumKeysIssued"));
            writer.WriteAttributeString("GlobalMinTotalKeysIssued", GetValueFromDataRow(dRow, "GlobalMinTotalKeysIssued"));
            writer.WriteAttributeString("EmailEndUserAfterIssueLicense", GetValueFromDataRow(dRow, "EmailEndUserAfterIssueLicense"));
            writer.WriteAttributeString("UseContainingGroupMinSettings", GetValueFromDataRow(dRow, "UseContainingGroupMinSettings"));
            writer.WriteAttributeString("SearchCriteria", GetValueFromDataRow(dRow, "SearchCriteria"));
            writer.WriteAttributeString("DefaultBillToCompanyName", GetValueFromDataRow(dRow, "DefaultBillToCompanyName"));
            writer.WriteAttributeString("HWReqDataMininimumSize", GetValueFromDataRow(dRow, "HWReqDataMininimumSize"));
            writer.WriteAttributeString("HardwareVerifyRequestExpiration", GetValueFromDataRow(dRow, "HardwareVerifyRequestExpiration"));
            writer.WriteAttributeString("TrialLicenseExpirationLimit", GetValueFromDataRow(dRow, "TrialLicenseExpirationLimit"));
            writer.WriteAttributeString("TrialLicenseExtensionsLimit", GetValueFromDataRow(dRow, "TrialLicenseExtensionsLimit"));
            writer.WriteAttributeString("RenewalExpirationLimit", GetValueFromDataRow(dRow, "RenewalExpirationLimit"));
            writer.WriteAttributeString("NoSendCaptchaCode", GetValueFromDataRow(dRow, "NoSendCaptchaCode"));
            writer.WriteAttributeString("VerifyRequestKeyFile", GetValueFromDataRow(dRow, "VerifyRequestKeyFile"));
            writer.WriteAttributeString("OverrideDefaultHWIDCheck", GetValueFromDataRow(dRow, "OverrideDefaultHWIDCheck"));
            writer.WriteAttributeString("CrmUpdateIntervalLimit", GetValueFromDataRow(dRow, "CrmUpdateIntervalLimit"));
            writer.WriteAttributeString("LoggingLevel", GetValueFromDataRow(dRow, "LoggingLevel"));
            writer.WriteAttributeString("NoCheckCrmIntervalLimit", GetValueFromDataRow(dRow, "NoCheckCrmIntervalLimit"));
            writer.WriteAttributeString("MaxLowProductNotFoundEmails", GetValueFromDataRow(dRow, "MaxLowProductNotFoundEmails"));
            writer.WriteAttributeString("IssuedLicenseWarnLimit", GetValueFromDataRow(dRow, "IssuedLicenseWarnLimit"));
            writer.WriteAttributeString("DisableGraceDays", GetValueFromDataRow(dRow, "DisableGraceDays"));
            writer.WriteAttributeString("SkipProductVersionCheck", GetValueFromDataRow(dRow, "SkipProductVersionCheck"));
            writer.WriteAttributeString("SkipValidSubscriptionCheck", GetValueFromDataRow(dRow, "SkipValidSubscriptionCheck"));
            writer.WriteAttributeString("SendEmailBeforeBalanceDepleted", GetValueFromDataRow(dRow, "SendEmailBeforeBalanceDepleted"));
            writer.WriteEndElement();
          }
        }

        writer.WriteEndDocument();
        writer.Close();
        success = true;
      }
      catch(Exception ex){
        MiscFunc.Error(ex, String.Format("SaveToXml: {0}", filename), 40, "QlmUserGroupMgr");
      }

      return success;
    }

    #region data set helper functions
    /// <summary>
    /// Returns the column's value as text, or an empty string when the column is absent, null, or
    /// conversion throws. Exceptions never escape.
    /// </summary>
    private string GetValueFromDataRow(DataRow dataRow, string columnName){
      try{
        if(dataRow.Table.Columns.Contains(columnName)){
          if(!dataRow.IsNull(columnName))
            return Convert.ToString(dataRow[columnName]);
        }
      }
      catch(Exception){
      }

      return string.Empty;
    }

    /// <summary>
    /// The cast is an unboxing conversion, so only a value stored as Int32 is returned. A long,
    /// short or decimal column throws InvalidCastException, which is caught, giving -1, the same
    /// result as a missing or null column.
    /// </summary>
    private int GetIntValueFromDataRow(DataRow dataRow, string columnName){
      try{
        if(dataRow.Table.Columns.Contains(columnName)){
          if(!dataRow.IsNull(columnName))
            return (int)dataRow[columnName];
        }
      }
      catch(Exception){
      }

      return -1;
    }

    /// <summary>
    /// Returns the stored DateTime, or DateTime.MinValue when the column is absent, null or not a
    /// DateTime.
    /// </summary>
    private DateTime GetDateTimeValueFromDataRow(DataRow dataRow, string columnName){
      try{
        if(dataRow.Table.Columns.Contains(columnName)){
          if(!dataRow.IsNull(columnName))
            return (DateTime)dataRow[columnName];
        }
      }
      catch(Exception){
      }

      return DateTime.MinValue;
    }

    /// <summary>
    /// Returns the stored bool, or false when the column is absent, null or not a bool. A null
    /// column and a real false are therefore indistinguishable to callers.
    /// </summary>
    private bool GetBoolValueFromDataRow(DataRow dataRow, string columnName){
      try{
        if(dataRow.Table.Columns.Contains(columnName)){
          if(!dataRow.IsNull(columnName))
            return (bool)dataRow[columnName];
        }
      }
      catch(Exception){
      }

      return false;
    }
    #endregion

    /// <summary>
    /// Returns the first group whose ID equals the trimmed argument, ignoring case, or null when
    /// none matches. Stored IDs are not trimmed. A null argument throws NullReferenceException from
    /// Trim.
    /// </summary>
    public QlmUserGroup FindAffiliate(string affiliateID){
      affiliateID = affiliateID.Trim();

      foreach(QlmUserGroup userGroup in userGroups){
        if(String.Compare(affiliateID, userGroup.AffiliateID, true) == 0)
          return userGroup;
      }

      return null;
    }

    /// <summary>
    /// Matches by substring, not equality. String.Contains is ordinal and case-sensitive, so "1"
    /// matches the first of "12" and "21" in list order. An empty string matches the first group,
    /// and a null argument throws.
    /// </summary>
    public QlmUserGroup FindAffiliateByID(string affiliateID){
      foreach(QlmUserGroup userGroup in userGroups){
        if(userGroup.AffiliateID.Contains(affiliateID))
          return userGroup;
      }

      return null;
    }

    /// <summary>
    /// Returns true when no group has a search criteria string, which includes an empty list. It
    /// stops at the first non-empty one.
    /// </summary>
    public bool AreAllSearchesEmpty(){
      foreach(QlmUserGroup userGroup in userGroups){
        if(!String.IsNullOrEmpty(userGroup.SearchCriteria))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Writes an event-log row through a new adapter on the context's connection. The user defaults
    /// to the process user name, and details are trimmed. Every failure, including null details or
    /// an unreachable database, is swallowed, so logging never throws.
    /// </summary>
    public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details){
      try{
        int eventType = (int)type;
        // An event passes only if every bit of its type value is set in loggingLevel. With the
        // default of 3, a type valued 2 passes (3 & 2 = 2), while a type valued 4 is dropped (3 &
        // 4 = 0).
        if((loggingLevel & eventType) != eventType)
          return;

        CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

        if(qCtx != null)
          if(!String.IsNullOrEmpty(qCtx.sqlConnectionString))
            DataUtils.SetConnection(eventLogAdapter.Connection, qCtx.sqlConnectionString);

        if(String.IsNullOrEmpty(user))
          user = Environment.UserName;

        // The timestamp comes from MiscFunc.GetCurrentDateTime, and the type is narrowed to short
        // for the column.
        eventLogAdapter.Insert(source, eventID, (short)type, MiscFunc.GetCurrentDateTime(), category, user, details.Trim());
      }
      catch{
      }
    }

    /// <summary>
    /// Static form of LogEvent for callers without a manager instance. It always applies the given
    /// connection string, even an empty one, and it still filters by the shared static
    /// loggingLevel.
    /// </summary>
    public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details){
      try{
        int eventType = (int)type;
        if((loggingLevel & eventType) != eventType)
          return;

        CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
        DataUtils.SetConnection(eventLogAdapter.Connection, sqlConnectionString);

        if(String.IsNullOrEmpty(user))
          user = Environment.UserName;

        eventLogAdapter.Insert(source, eventID, (short)type, MiscFunc.GetCurrentDateTime(), category, user, details.Trim());
      }
      catch{
      }
    }

    /// <summary>
    /// Records one audit entry under the context's user name. Any exception is swallowed, so a null
    /// auditTrailMgr or a null context drops the entry without notice.
    /// </summary>
    private void AddAuditTrailEvent(QlmAuditTrailMgr auditTrailMgr, QlmServerHelper.QlmContext qlmContext, string details, QlmAuditTrailMgr.EAuditTrailIdentifier identifier){
      try{
        // The event name is the enum member name with underscores turned into dots; for example,
        // Server_UserGroup_Added becomes "Server.UserGroup.Added".
        string eventName = identifier.ToString().Replace('_', '.');
        // The enum's integer value is passed as the identifier, next to the derived name.
        auditTrailMgr.AddAuditTrail((int)identifier, eventName, details, qlmContext.UserName);
      }
      catch(Exception){
      }
    }
  }
}
