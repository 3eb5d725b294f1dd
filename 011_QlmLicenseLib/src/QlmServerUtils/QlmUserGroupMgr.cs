/*
 * Holds user groups in an in-memory list and moves them between that list, the affiliates table,
 * XML documents and serialized datasets. The Load methods fill the list, callers edit it through
 * AddAffiliate, DeleteAffiliate and the Find methods, and TransferAffiliatesToDb writes each entry
 * back by inserting, deleting or updating its row and reporting each change to an audit trail
 * manager. SaveToXml writes UserGroup elements that LoadFromXmlDocument reads back. Each instance
 * method that touches the database builds its own table adapter and takes its connection string
 * from the shared QlmContext when one is set.
 */
namespace QlmServerUtils
{
  using System;
  using System.Data;
  using System.Xml;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Text;
  using System.IO;
  using CalneLio.AffiliatesDsTableAdapters;
  using CalneLio.EventLogDsTableAdapters;
  using QlmServerHelper;

  /// <summary>
  /// Each instance owns one list of user groups. The database and XML methods either fill that list
  /// or read it, so a Load call must run before TransferAffiliatesToDb, SaveToXml(filename) or the
  /// search methods have anything to work on.
  /// </summary>
  public class QlmUserGroupMgr
  {
    /// <summary>
    /// Used as the event source and category by the database methods that log, and passed to
    /// CatchManager by several catch blocks, so log entries from this class can be filtered on this
    /// one value.
    /// </summary>
    private const string Tag = "QlmUserGroupMgr";

    // the context of the server
    private QlmContext qlmContext;

    /// <summary>
    /// The working set read and changed by the Load, Find, Add, Delete, Save and Transfer methods.
    /// UserGroups hands out this same instance, so callers that change it change the manager's
    /// state.
    /// </summary>
    private List<QlmUserGroup> userGroupList;
    /// <summary>
    /// Stays DateTime.MinValue until a load succeeds, so a caller can tell "never loaded" apart
    /// from a real load time.
    /// </summary>
    private DateTime lastUpdateTime = DateTime.MinValue;

    /// <summary>
    /// Static, so every instance and the static LogEvent overload share one level. It is a bitmask:
    /// an event is written only when all bits of its type value are set here.
    /// </summary>
    public static int loggingLevel = 3;

    /// <summary>
    /// The context may be null; every database method then leaves the adapter's own connection
    /// string in place, and the audit trail gets a null context.
    /// </summary>
    public QlmUserGroupMgr( QlmContext qlmContext )
    {
      this.qlmContext = qlmContext;
      userGroupList = new List<QlmUserGroup>();
      if ( qlmContext != null )
      {
        // Overwrites the static level for every instance, so the manager constructed last with a
        // context decides what all of them log.
        loggingLevel = qlmContext.LoggingLevel;
      }
    }

    /// <summary>
    /// Gets updates time for the affiliate list.
    /// </summary>
    public DateTime LastUpdate
    {
      get
      {
        return lastUpdateTime;
      }

      // Public so callers can reset or move the stamp; the Load methods set it to local time after
      // a successful load.
      set
      {
        lastUpdateTime = value;
      }
    }

    /// <summary>
    /// Gets all the affiliate information from database and
    /// puts them in a dataset.
    /// </summary>
    /// <returns></returns>
    public DataSet DbGetAllAfilliates()
    {
      // Only returned when rows were found; the empty case returns null instead of this empty set.
      DataSet retVal = new DataSet(); // the return dataset

      // Create an adapter for the affiliates table.
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      // The connection string is replaced only when a context exists and its string is non-empty;
      // otherwise the adapter keeps the connection string it was built with. The same rule repeats
      // in each database method below.
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }

      // get a typed dataset
      CalneLio.AffiliatesDs.AffiliatesDataTable table = affiliatesTableAdapter.DbGetDataByCompanyVersion();

      DataRow[] rows = null;
      int index = 0;

      // A query that returns no rows is treated as "no affiliates": an information event is logged
      // and null is returned, so callers must check for null rather than for an empty DataSet.
      if ( table.Rows.Count > 0 )
      {
        // Marks all rows as unchanged so that the merged copy carries Unchanged row states instead
        // of Added ones.
        table.AcceptChanges();

        // DataSet.Merge takes an array of rows, so the table's rows are copied one by one into an
        // array of the same length.
        rows = new DataRow[table.Rows.Count];
        foreach ( DataRow row in table.Rows )
        {
          rows[index] = row;
          index++;
        }

        // this will return a dataset
        retVal.Merge( rows );
        // Merge brings over the schema of the rows' table as well as the rows, so the returned set
        // holds one table shaped like the affiliates table.
        return retVal;
      }
      else
      {
        // Event 80 is logged at Information level, so it only reaches the event table when
        // loggingLevel has every bit of that type's value.
        this.LogEvent( Tag, 80, QlmApp.EventType.Information, Tag, "", QlmGeneralResStrings.RID_NO_AFFIL );
      }

      // Reached only when the table was empty.
      return null;
    }

    /// <summary>
    /// Resets the number of keys issued for all affiliates.
    /// </summary>
    /// <returns></returns>
    public bool ResetNumKeysIssues()
    {
      // Create an adapter for the affiliates table.
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }

      // The adapter call returns a count of affected rows; any count above zero gives true, so an
      // empty table gives false even though nothing went wrong.
      return affiliatesTableAdapter.ResetNumKeysIssues() > 0 ? true : false;
    }


    /// <summary>
    /// Get's the information on the affiliate.
    /// </summary>
    /// <param name="affiliateID"></param>
    /// <returns></returns>
    public QlmUserGroup DbFindAffiliate( string affiliateID )
    {
      // A null or empty ID returns null without touching the database; the same null is returned
      // when no row matches.
      if ( String.IsNullOrEmpty( affiliateID ) )
      {
        return null;
      }

      QlmUserGroup userGroup = null;
      // Trimming happens before the query, so " 12 " and "12" find the same row.
      affiliateID = affiliateID.Trim();
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }

      // get a typed dataset
      CalneLio.AffiliatesDs.AffiliatesDataTable table = affiliatesTableAdapter.DbGetDataByAffiliateID( affiliateID );

      if ( table.Rows.Count > 0 )
      {
        // Only the first matching row is used; any further rows with the same ID are ignored.
        CalneLio.AffiliatesDs.AffiliatesRow row = (CalneLio.AffiliatesDs.AffiliatesRow) table.Rows[0];

        // Fallbacks used when the column is null: 1000 keys allowed, -1 lease, DateTime.MinValue
        // activation date, 365 days, and the flags below false except PortModification, which
        // falls back to true.
        long defNumKeysAllowed = 1000;

        if ( row.IsNumWidgetKeysAllowedNull() != true )
        {
          defNumKeysAllowed = row.NumWidgetKeysAllowed;
        }

        long defKeyLease = -1;
        if ( row.IsWidgetTimeoutNull() != true )
        {
          defKeyLease = row.WidgetTimeout;
        }

        DateTime defActivationDate = DateTime.MinValue;
        if ( row.IsActivationDateNull() != true )
        {
          defActivationDate = row.ActivationDate;
        }

        long defExpDays = 365;
        if ( row.IsWidgetDaysAllowedNull() != true )
        {
          defExpDays = row.WidgetDaysAllowed;
        }

        bool defExpToggle = false;
        if ( row.IsWidOpenEndedNull() != true )
        {
          defExpToggle = row.WidOpenEnded;
        }

        bool defSwitchPppoe = false;
        if ( row.IsSwitchPppoeNull() != true )
        {
          defSwitchPppoe = row.SwitchPppoe;
        }

        bool defPortModification = true;
        if ( row.IsPortModificationNull() != true )
        {
          defPortModification = row.PortModification;
        }

        bool defAlertMachineChange = false;
        if ( row.IsAlertMachineChangeNull() != true )
        {
          defAlertMachineChange = row.AlertMachineChange;
        }

        string defCCEmail = string.Empty;
        if ( row.IsDefaultCCNull() != true )
        {
          defCCEmail = row.DefaultCC;
        }

        string defBCCEmail = string.Empty;
        if ( row.IsDefaultBCCNull() != true )
        {
          defBCCEmail = row.DefaultBCC;
        }

        // Null columns are mapped inline. Integer columns become -1 and ExtALong1, 3, 4 and 5
        // become 0. For flags, "IsNull() == true || value" reads a null column as true, while
        // "IsNull() == false && value" reads it as false. The null test must come first in both
        // forms, because a typed row throws when a null column's property is read, and the
        // short-circuit keeps that property from being read.
        userGroup = new QlmUserGroup( this.qlmContext,
                                                            row.AffiliateID,
                                                            row.AffiliateID,
                                                            ( row.IsExtAInt1Null() == true ) ? -1 : row.ExtAInt1,
                                                            ( row.IsExtAInt2Null() == true ) ? -1 : row.ExtAInt2,
                                                            ( row.IsExtAInt3Null() == true ) ? -1 : row.ExtAInt3,
                                                            ( row.IsExtALong1Null() == true ) ? 0 : row.ExtALong1,
                                                            ( row.IsExtAStr1Null() == true ) ? string.Empty : row.ExtAStr1,
                                                            ( row.IsMaxNumKeysNull() == true ) || row.MaxNumKeys,
                                                            ( row.IsQlmAutoLockNull() == true ) || row.QlmAutoLock,
                                                            ( row.IsExtABool2Null() == true ) || row.ExtABool2,
                                                            ( row.IsExtABool3Null() == false ) && row.ExtABool3,
                                                            ( row.IsSetPassPhraseNull() == true ) || row.SetPassPhrase,
                                                            ( row.IsCpuSerialNumNull() == true ) || row.CpuSerialNum,
                                                            ( row.IsMacAddressesNull() == true ) || row.MacAddresses,
                                                            ( row.IsAppPathsNull() == false ) && row.AppPaths,
                                                            ( row.IsTimeZonesNull() == true ) || row.TimeZones,
                                                            defNumKeysAllowed,
                                                            ( row.IsNumKeysIgnoredNull() == true ) || row.NumKeysIgnored,
                                                            defKeyLease,
                                                            ( row.IsKeyTimeoutNull() == true ) || row.KeyTimeout,
                                                            ( row.IsLocIDsNull() == true ) || row.LocIDs,
                                                            defExpDays,
                                                            ( row.IsKeyAgingNull() == false ) && row.KeyAging,
                                                            defExpToggle,
                                                            defSwitchPppoe,
                                                            defAlertMachineChange,
                                                            defPortModification,
                                                            defCCEmail,
                                                            defBCCEmail,
                                                            ( row.IsExtAInt4Null() == true ) ? -1 : row.ExtAInt4,
                                                            ( row.IsExtAInt6Null() == true ) ? -1 : row.ExtAInt6,
                                                            ( row.IsExtAInt9Null() == true ) ? -1 : row.ExtAInt9,
                                                            ( row.IsExtAInt11Null() == true ) ? -1 : row.ExtAInt11,
                                                            ( row.IsExtAInt14Null() == true ) ? -1 : row.ExtAInt14,
                                                            ( row.IsExtAInt17Null() == true ) ? -1 : row.ExtAInt17,
                                                            ( row.IsExtABool7Null() == true ) || row.ExtABool7,
                                                            ( row.IsExtABool8Null() == true ) || row.ExtABool8,
                                                            ( row.IsExtABool9Null() == true ) || row.ExtABool9,
                                                            defActivationDate,
                                                            ( row.IsExtALong2Null() == true ) ? -1 : row.ExtALong2,
                                                            ( row.IsExtAInt21Null() == true ) ? -1 : row.ExtAInt21,
                                                            ( row.IsExtALong3Null() == true ) ? 0 : row.ExtALong3,
                                                            ( row.IsExtALong4Null() == true ) ? 0 : row.ExtALong4,
                                                            ( row.IsExtALong5Null() == true ) ? 0 : row.ExtALong5,
                                                            ( row.IsExtABool10Null() == false ) && row.ExtABool10,
                                                            ( row.IsExtABool11Null() == false ) && row.ExtABool11,
                                                            ( row.IsExtABool12Null() == false ) && row.ExtABool12,
                                                            ( row.IsExtABool13Null() == false ) && row.ExtABool13
                                                            );

        // The group is given the same connection string that was used to load it, but only when
        // the context supplies one.
        if ( qlmContext != null )
        {
          if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
          {
            userGroup.ConnectionString = qlmContext.ECDbConnectionString;
          }
        }
      }

      // Null when the ID was empty or no row matched.
      return userGroup;
    }

    /// <summary>
    /// Get's the affiliate ID of the customer.
    /// </summary>
    /// <param name="customerID"></param>
    /// <returns></returns>
    public string DbFindAffiliate( Int32 customerID )
    {
      string retVal = string.Empty;
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }
      // Negative IDs skip the query and return an empty string, as does a query that finds no row.
      if ( customerID >= 0 )
      {
        CalneLio.AffiliatesDs.AffiliatesDataTable table = affiliatesTableAdapter.DbGetDataByCustomerID( customerID );

        if ( (table != null) && (table.Rows.Count > 0) )
        {
          // The affiliate ID of the first row for this customer is returned without trimming.
          return ((CalneLio.AffiliatesDs.AffiliatesRow) table.Rows[0]).AffiliateID;
        }
      }

      // Empty string means "no affiliate"; callers test for that rather than for null.
      return retVal;
    }

    /// <summary>
    /// Deletes all the affiliates in the database.
    /// </summary>
    public void DbDeleteAllAffiliates()
    {
      // Create an adapter for the affiliates table.
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }

      // Delete all rows in table.
      affiliatesTableAdapter.DbDeleteAllRows();
    }

    /// <summary>
    /// Gets the next affiliate ID from the database.
    /// </summary>
    /// <returns></returns>
    public int DbGetNextAffiliateID()
    {
      // Create an adapter for the affiliates table.
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }

      // Convert.ToString turns a null or DBNull result into an empty string, which is how an empty
      // table is detected on the next line.
      string oldAffiliateID = Convert.ToString( affiliatesTableAdapter.GetMaxAffiliateId() );

      // With a largest ID of 41 this returns 42; with an empty table it returns 0. A non-numeric
      // largest ID makes Int32.Parse throw, and nothing here catches it.
      if ( oldAffiliateID.Length > 0 )
      {
        return (Int32.Parse( oldAffiliateID ) + 1);
      }

      return 0;
    }

    /// <summary>
    /// Adds a affiliate to the database.
    /// </summary>
    /// <param name="affiliate"></param>
    /// <returns></returns>
    public int DbAddUserGroup( QlmUserGroup affiliate )
    {
      // Create an adapter for the affiliates table.
      AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
      if ( qlmContext != null )
      {
        if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
        {
          // Open the connection
          affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
        }
      }

      // Returns the adapter's count of affected rows; TransferAffiliatesToDb treats exactly 1 as a
      // successful insert. The trimmed AffiliateID is passed for both the first two arguments, and
      // long properties are cast to int to match the adapter's parameters.
      return affiliatesTableAdapter.DbInsert( affiliate.AffiliateID.Trim(),
                                              affiliate.AffiliateID.Trim(),
                                              (int) affiliate.ExtAInt1,
                                              (int) affiliate.ExtAInt2,
                                              (int) affiliate.ExtAInt3,
                                              (int) affiliate.ExtALong1,
                                              affiliate.ExtAStr1,
                                              affiliate.MaxNumKeys,
                                              affiliate.QlmAutoLock,
                                              affiliate.ExtABool2,
                                              affiliate.ExtABool3,
                                              affiliate.SetPassPhrase,
                                              affiliate.CpuSerialNum,
                                              affiliate.MacAddresses,
                                              affiliate.AppPaths,
                                              affiliate.TimeZones,
                                              (int) affiliate.NumWidgetKeysAllowed,
                                              affiliate.NumKeysIgnored,
                                              (int) affiliate.WidgetTimeout,
                                              affiliate.KeyTimeout,
                                              affiliate.LocIDs,
                                              (int) affiliate.WidgetDaysAllowed,
                                              affiliate.KeyAging,
                                              affiliate.WidOpenEnded,
                                              affiliate.SwitchPppoe,
                                              affiliate.AlertMachineChange,
                                              affiliate.PortModification,
                                              affiliate.DefaultCC,
                                              affiliate.DefaultBCC,
                                              (int) affiliate.ExtAInt4,
                                              (int) affiliate.ExtAInt6,
                                              (int) affiliate.ExtAInt9,
                                              (int) affiliate.ExtAInt11,
                                              (int) affiliate.ExtAInt14,
                                              (int) affiliate.ExtAInt17,
                                              affiliate.ExtABool7,
                                              affiliate.ExtABool8,
                                              affiliate.ExtABool9,
                                              affiliate.ActivationDate,
                                              (int) affiliate.ExtALong2,
                                              affiliate.ExtAInt21,
                                              affiliate.ExtABool10,
                                              affiliate.ExtABool11,
                                              affiliate.ExtABool12,
                                              affiliate.ExtABool13 );
    }

    /// <summary>
    /// Update affiliate data in the database.
    /// </summary>
    /// <param name="affiliate"></param>
    public void DbUpdateUserGroup( QlmUserGroup affiliate )
    {
      // Any failure, including a null affiliate or a database error, is logged as event 85 under
      // the "UserGroups" category and then swallowed, so callers get no signal that the update did
      // not happen.
      try
      {
        // Create an adapter for the affiliates table.
        AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
        if ( qlmContext != null )
        {
          if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
          {
            // Open the connection
            affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
          }
        }

        // Unlike the insert, this call also passes the untrimmed AffiliateID as its last argument,
        // after the settings.
        affiliatesTableAdapter.DbUpdateAffiliate(
                                          affiliate.AffiliateID.Trim(),
                                          affiliate.AffiliateID.Trim(),
                                          (int) affiliate.ExtAInt1,
                                          (int) affiliate.ExtAInt2,
                                          (int) affiliate.ExtAInt3,
                                          (int) affiliate.ExtALong1,
                                          affiliate.ExtAStr1,
                                          affiliate.MaxNumKeys,
                                          affiliate.QlmAutoLock,
                                          affiliate.ExtABool2,
                                          affiliate.ExtABool3,
                                          affiliate.CpuSerialNum,
                                          affiliate.MacAddresses,
                                          affiliate.AppPaths,
                                          affiliate.TimeZones,
                                          (int) affiliate.NumWidgetKeysAllowed,
                                          affiliate.NumKeysIgnored,
                                          (int) affiliate.WidgetTimeout,
                                          affiliate.KeyTimeout,
                                          affiliate.LocIDs,
                                          (int) affiliate.WidgetDaysAllowed,
                                          affiliate.KeyAging,
                                          affiliate.SetPassPhrase,
                                          affiliate.WidOpenEnded,
                                          affiliate.SwitchPppoe,
                                          affiliate.AlertMachineChange,
                                          affiliate.PortModification,
                                          affiliate.DefaultCC,
                                          affiliate.DefaultBCC,
                                          (int) affiliate.ExtAInt4,
                                          (int) affiliate.ExtAInt6,
                                          (int) affiliate.ExtAInt9,
                                          (int) affiliate.ExtAInt11,
                                          (int) affiliate.ExtAInt14,
                                          (int) affiliate.ExtAInt17,
                                          affiliate.ExtABool7,
                                          affiliate.ExtABool8,
                                          affiliate.ExtABool9,
                                          affiliate.ActivationDate,
                                          (int) affiliate.ExtALong2,
                                          affiliate.ExtAInt21,
                                          affiliate.ExtABool10,
                                          affiliate.ExtABool11,
                                          affiliate.ExtABool12,
                                          affiliate.ExtABool13,
                                          affiliate.AffiliateID );
      }
      catch ( Exception exc )
      {
        // we do nothing, but just continue the processing
        this.LogEvent( Tag, 85, QlmApp.EventType.Information, "UserGroups", "", exc.ToString() );
      }
    }

    /// <summary>
    /// Compares every stored setting of the in-memory group with a database row and returns true if
    /// any differ. All fields are checked rather than stopping at the first mismatch, so sb ends up
    /// holding every difference; TransferAffiliatesToDb uses that text as the audit trail details.
    /// </summary>
    public bool AreDifferent( QlmUserGroup affiliate, CalneLio.AffiliatesDs.AffiliatesRow drow, StringBuilder sb )
    {
      // Only the local Compare function sets this, so it becomes true as soon as one mismatch is
      // recorded.
      bool retVal = false;

      // Local function that captures sb and retVal; each call records one mismatch and marks the
      // result as different.
      void Compare( string attributeName, object userGroupAttribute, object drowAttribute )
      {
        // Entries are appended back to back in the form "Name: Actual: <row value>, Expected:
        // <group value>", where Actual is the database side.
        sb.Append( $"{attributeName}: Actual: {drowAttribute}, Expected: {userGroupAttribute}" );
        retVal = true;
      }

      // A null column is replaced before comparing: integer columns by -1, strings by
      // string.Empty, dates by DateTime.MinValue. A group value of -1 therefore matches a null
      // column, while any other value counts as a change.
      if ( affiliate.WidgetDaysAllowed != ( drow.IsWidgetDaysAllowedNull() ? -1 : drow.WidgetDaysAllowed ) )
      {
        Compare( "WidgetDaysAllowed", affiliate.WidgetDaysAllowed, ( drow.IsWidgetDaysAllowedNull() ? -1 : drow.WidgetDaysAllowed ) );
      }
      if ( affiliate.ExtAInt1 != ( drow.IsExtAInt1Null() ? -1 : drow.ExtAInt1 ) )
      {
        Compare( "ExtAInt1", affiliate.ExtAInt1, ( drow.IsExtAInt1Null() ? -1 : drow.ExtAInt1 ) );
      }
      if ( affiliate.ExtAInt2 != ( drow.IsExtAInt2Null() ? -1 : drow.ExtAInt2 ) )
      {
        Compare( "ExtAInt2", affiliate.ExtAInt2, ( drow.IsExtAInt2Null() ? -1 : drow.ExtAInt2 ) );
      }
      if ( affiliate.ExtAInt3 != ( drow.IsExtAInt3Null() ? -1 : drow.ExtAInt3 ) )
      {
        Compare( "ExtAInt3", affiliate.ExtAInt3, ( drow.IsExtAInt3Null() ? -1 : drow.ExtAInt3 ) );
      }
      if ( affiliate.ExtAStr1 != ( drow.IsExtAStr1Null() ? string.Empty : drow.ExtAStr1 ) )
      {
        Compare( "ExtAStr1", affiliate.ExtAStr1, ( drow.IsExtAStr1Null() ? string.Empty : drow.ExtAStr1 ) );
      }
      // For flags written as "IsNull() || value", a null column compares as true, so a group flag
      // of false is reported as different and a true one is not.
      if ( affiliate.MaxNumKeys != ( drow.IsMaxNumKeysNull() || drow.MaxNumKeys ) )
      {
        Compare( "MaxNumKeys", affiliate.MaxNumKeys, ( drow.IsMaxNumKeysNull() || drow.MaxNumKeys ) );
      }
      if ( affiliate.QlmAutoLock != ( drow.IsQlmAutoLockNull() || drow.QlmAutoLock ) )
      {
        Compare( "QlmAutoLock", affiliate.QlmAutoLock, ( drow.IsQlmAutoLockNull() || drow.QlmAutoLock ) );
      }
      if ( affiliate.ExtABool2 != ( drow.IsExtABool2Null() || drow.ExtABool2 ) )
      {
        Compare( "ExtABool2", affiliate.ExtABool2, ( drow.IsExtABool2Null() || drow.ExtABool2 ) );
      }
      // For flags written as "false == IsNull() && value", a null column compares as false; the
      // null check again guards the typed property from being read.
      if ( affiliate.ExtABool3 != ( false == drow.IsExtABool3Null() && drow.ExtABool3 ) )
      {
        Compare( "ExtABool3", affiliate.ExtABool3, ( false == drow.IsExtABool3Null() && drow.ExtABool3 ) );
      }
      if ( affiliate.CpuSerialNum != ( drow.IsCpuSerialNumNull() || drow.CpuSerialNum ) )
      {
        Compare( "CpuSerialNum", affiliate.CpuSerialNum, ( drow.IsCpuSerialNumNull() || drow.CpuSerialNum ) );
      }
      if ( affiliate.MacAddresses != ( drow.IsMacAddressesNull() || drow.MacAddresses ) )
      {
        Compare( "MacAddresses", affiliate.MacAddresses, ( drow.IsMacAddressesNull() || drow.MacAddresses ) );
      }
      if ( affiliate.AppPaths != ( false == drow.IsAppPathsNull() && drow.AppPaths ) )
      {
        Compare( "AppPaths", affiliate.AppPaths, ( false == drow.IsAppPathsNull() && drow.AppPaths ) );
      }
      if ( affiliate.TimeZones != ( drow.IsTimeZonesNull() || drow.TimeZones ) )
      {
        Compare( "TimeZones", affiliate.TimeZones, ( drow.IsTimeZonesNull() || drow.TimeZones ) );
      }
      if ( affiliate.NumWidgetKeysAllowed != ( drow.IsNumWidgetKeysAllowedNull() ? -1 : drow.NumWidgetKeysAllowed ) )
      {
        Compare( "NumWidgetKeysAllowed", affiliate.NumWidgetKeysAllowed, ( drow.IsNumWidgetKeysAllowedNull() ? -1 : drow.NumWidgetKeysAllowed ) );
      }
      if ( affiliate.NumKeysIgnored != ( drow.IsNumKeysIgnoredNull() || drow.NumKeysIgnored ) )
      {
        Compare( "NumKeysIgnored", affiliate.NumKeysIgnored, ( drow.IsNumKeysIgnoredNull() || drow.NumKeysIgnored ) );
      }
      if ( affiliate.WidgetTimeout != ( drow.IsWidgetTimeoutNull() ? -1 : drow.WidgetTimeout ) )
      {
        Compare( "WidgetTimeout", affiliate.WidgetTimeout, ( drow.IsWidgetTimeoutNull() ? -1 : drow.WidgetTimeout ) );
      }
      if ( affiliate.KeyTimeout != ( drow.IsKeyTimeoutNull() || drow.KeyTimeout ) )
      {
        Compare( "KeyTimeout", affiliate.KeyTimeout, ( drow.IsKeyTimeoutNull() || drow.KeyTimeout ) );
      }
      if ( affiliate.LocIDs != ( drow.IsLocIDsNull() || drow.LocIDs ) )
      {
        Compare( "LocIDs", affiliate.LocIDs, ( drow.IsLocIDsNull() || drow.LocIDs ) );
      }
      if ( affiliate.AlertMachineChange != ( false == drow.IsAlertMachineChangeNull() && drow.AlertMachineChange ) )
      {
        Compare( "AlertMachineChange", affiliate.AlertMachineChange, ( false == drow.IsAlertMachineChangeNull() && drow.AlertMachineChange ) );
      }
      if ( affiliate.KeyAging != ( false == drow.IsKeyAgingNull() && drow.KeyAging ) )
      {
        Compare( "KeyAging", affiliate.KeyAging, ( false == drow.IsKeyAgingNull() && drow.KeyAging ) );
      }
      if ( affiliate.SetPassPhrase != ( drow.IsSetPassPhraseNull() || drow.SetPassPhrase ) )
      {
        Compare( "SetPassPhrase", affiliate.SetPassPhrase, ( drow.IsSetPassPhraseNull() || drow.SetPassPhrase ) );
      }
      if ( affiliate.WidOpenEnded != ( false == drow.IsWidOpenEndedNull() && drow.WidOpenEnded ) )
      {
        Compare( "WidOpenEnded", affiliate.WidOpenEnded, ( false == drow.IsWidOpenEndedNull() && drow.WidOpenEnded ) );
      }
      if ( affiliate.SwitchPppoe != ( drow.IsSwitchPppoeNull() || drow.SwitchPppoe ) )
      {
        Compare( "SwitchPppoe", affiliate.SwitchPppoe, ( drow.IsSwitchPppoeNull() || drow.SwitchPppoe ) );
      }
      if ( affiliate.PortModification != ( drow.IsPortModificationNull() || drow.PortModification ) )
      {
        Compare( "PortModification", affiliate.PortModification, ( drow.IsPortModificationNull() || drow.PortModification ) );
      }
      if ( affiliate.DefaultCC != ( drow.IsDefaultCCNull() ? string.Empty : drow.DefaultCC ) )
      {
        Compare( "DefaultCC", affiliate.DefaultCC, ( drow.IsDefaultCCNull() ? string.Empty : drow.DefaultCC ) );
      }
      if ( affiliate.DefaultBCC != ( drow.IsDefaultBCCNull() ? string.Empty : drow.DefaultBCC ) )
      {
        Compare( "DefaultBCC", affiliate.DefaultBCC, ( drow.IsDefaultBCCNull() ? string.Empty : drow.DefaultBCC ) );
      }
      if ( affiliate.ExtAInt4 != ( drow.IsExtAInt4Null() ? -1 : drow.ExtAInt4 ) )
      {
        Compare( "ExtAInt4", affiliate.ExtAInt4, ( drow.IsExtAInt4Null() ? -1 : drow.ExtAInt4 ) );
      }
      if ( affiliate.ExtAInt6 != ( drow.IsExtAInt6Null() ? -1 : drow.ExtAInt6 ) )
      {
        Compare( "ExtAInt6", affiliate.ExtAInt6, ( drow.IsExtAInt6Null() ? -1 : drow.ExtAInt6 ) );
      }
      if ( affiliate.ExtAInt9 != ( drow.IsExtAInt9Null() ? -1 : drow.ExtAInt9 ) )
      {
        Compare( "ExtAInt9", affiliate.ExtAInt9, ( drow.IsExtAInt9Null() ? -1 : drow.ExtAInt9 ) );
      }
      if ( affiliate.ExtAInt11 != ( drow.IsExtAInt11Null() ? -1 : drow.ExtAInt11 ) )
      {
        Compare( "ExtAInt11", affiliate.ExtAInt11, ( drow.IsExtAInt11Null() ? -1 : drow.ExtAInt11 ) );
      }
      if ( affiliate.ExtAInt14 != ( drow.IsExtAInt14Null() ? -1 : drow.ExtAInt14 ) )
      {
        Compare( "ExtAInt14", affiliate.ExtAInt14, ( drow.IsExtAInt14Null() ? -1 : drow.ExtAInt14 ) );
      }
      if ( affiliate.ExtAInt17 != ( drow.IsExtAInt17Null() ? -1 : drow.ExtAInt17 ) )
      {
        Compare( "ExtAInt17", affiliate.ExtAInt17, ( drow.IsExtAInt17Null() ? -1 : drow.ExtAInt17 ) );
      }
      if ( affiliate.ExtABool7 != ( drow.IsExtABool7Null() || drow.ExtABool7 ) )
      {
        Compare( "ExtABool7", affiliate.ExtABool7, ( drow.IsExtABool7Null() || drow.ExtABool7 ) );
      }
      if ( affiliate.ExtABool8 != ( drow.IsExtABool8Null() || drow.ExtABool8 ) )
      {
        Compare( "ExtABool8", affiliate.ExtABool8, ( drow.IsExtABool8Null() || drow.ExtABool8 ) );
      }
      if ( affiliate.ExtABool9 != ( drow.IsExtABool9Null() || drow.ExtABool9 ) )
      {
        Compare( "ExtABool9", affiliate.ExtABool9, ( drow.IsExtABool9Null() || drow.ExtABool9 ) );
      }
      // DateTime equality compares ticks, so two dates that differ only by a fraction of a second
      // still count as different.
      if ( affiliate.ActivationDate != ( drow.IsActivationDateNull() ? DateTime.MinValue : drow.ActivationDate ) )
      {
        Compare( "ActivationDate", affiliate.ActivationDate, ( drow.IsActivationDateNull() ? DateTime.MinValue : drow.ActivationDate ) );
      }
      if ( affiliate.ExtALong2 != ( drow.IsExtALong2Null() ? -1 : drow.ExtALong2 ) )
      {
        Compare( "ExtALong2", affiliate.ExtALong2, ( drow.IsExtALong2Null() ? -1 : drow.ExtALong2 ) );
      }
      if ( affiliate.ExtAInt21 != ( drow.IsExtAInt21Null() ? -1 : drow.ExtAInt21 ) )
      {
        Compare( "ExtAInt21", affiliate.ExtAInt21, ( drow.IsExtAInt21Null() ? -1 : drow.ExtAInt21 ) );
      }
      if ( affiliate.ExtABool10 != ( false == drow.IsExtABool10Null() && drow.ExtABool10 ) )
      {
        Compare( "ExtABool10", affiliate.ExtABool10, ( false == drow.IsExtABool10Null() && drow.ExtABool10 ) );
      }
      if ( affiliate.ExtABool11 != ( false == drow.IsExtABool11Null() && drow.ExtABool11 ) )
      {
        Compare( "ExtABool11", affiliate.ExtABool11, ( false == drow.IsExtABool11Null() && drow.ExtABool11 ) );
      }
      if ( affiliate.ExtABool12 != ( false == drow.IsExtABool12Null() && drow.ExtABool12 ) )
      {
        Compare( "ExtABool12", affiliate.ExtABool12, ( false == drow.IsExtABool12Null() && drow.ExtABool12 ) );
      }
      if ( affiliate.ExtABool13 != ( false == drow.IsExtABool13Null() && drow.ExtABool13 ) )
      {
        Compare( "ExtABool13", affiliate.ExtABool13, ( false == drow.IsExtABool13Null() && drow.ExtABool13 ) );
      }

      // The ID to expect in the row is the group's former ID when it has one, otherwise its
      // current ID. For example, a group renamed from "7" to "8" is expected to sit in a row whose
      // ID is still "7". Both sides are trimmed so trailing spaces in a fixed-width column do not
      // cause a false mismatch.
      string expectedID = ( string.IsNullOrEmpty( affiliate.WasAffiliateID ) == true ) ? ( affiliate.AffiliateID.Trim() ) : ( affiliate.WasAffiliateID.Trim() );
      if ( expectedID != drow.AffiliateID.Trim() )
      {
        Compare( "AffiliateID", expectedID, drow.AffiliateID.Trim() );
      }

      // True when at least one field or the ID differed.
      return retVal;
    }
    /// <summary>
    /// Transfers information from class to database.
    /// </summary>
    /// <param name="auditTrailMgr"></param>
    public void TransferAffiliatesToDb( QlmAuditTrailMgr auditTrailMgr )
    {
      // Each group in the list is written back on its own: a new adapter, a lookup by AffiliateID,
      // then one of insert, delete or update. A failure in one iteration is not caught here, so it
      // stops the loop and leaves later groups unwritten.
      foreach ( QlmUserGroup affiliate in this.userGroupList )
      {
        // Create an adapter for the affiliates table.
        AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
        if ( null != this.qlmContext )
        {
          if ( false == string.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
          {
            // Open the connection
            affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
          }
        }

        CalneLio.AffiliatesDs.AffiliatesRow drow = null;
        // The lookup uses the current AffiliateID as stored in the list, without trimming.
        CalneLio.AffiliatesDs.AffiliatesDataTable table = affiliatesTableAdapter.DbGetDataByAffiliateID( affiliate.AffiliateID );
        if ( null != table )
        {
          if ( table.Rows.Count > 0 )
          {
            drow = (CalneLio.AffiliatesDs.AffiliatesRow) table.Rows[0];
          }
        }

        // The row lookup comes first, so the Deleted flag is only consulted when a matching row
        // exists; any group without a row goes to the insert branch.
        if ( null == drow )
        {
          // The audit trail entry is sent only when the insert reports exactly one affected row.
          if ( DbAddUserGroup( affiliate ) == 1 )
          {
            SendServerAuditTrail( auditTrailMgr, qlmContext, string.Format( "Affiliate Added: {0}", affiliate.AffiliateID ), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Added );
          }
        }
        else
        {
          if ( affiliate.Deleted )
          {
            // As with the insert, only exactly one deleted row triggers the audit entry; zero or
            // several rows do not.
            if ( 1 == affiliatesTableAdapter.DbDeleteAffiliateByAffiliateID( affiliate.AffiliateID ) )
            {
              SendServerAuditTrail( auditTrailMgr, qlmContext, string.Format( "Affiliate Deleted: {0}", affiliate.AffiliateID ), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Removed );
            }
          }
          else
          {
            string xmlAffilateID = string.Empty;
            // The row to update is addressed by the former ID when the group has one, so a renamed
            // group updates its old row instead of missing it.
            if ( string.IsNullOrEmpty( affiliate.WasAffiliateID ) )
            {
              xmlAffilateID = affiliate.AffiliateID.Trim();
            }
            else
            {
              xmlAffilateID = affiliate.WasAffiliateID.Trim();
            }

            // WidgetDaysAllowed is narrowed to int before the call, as the other long settings are
            // in the argument list.
            int daysAllowed = (Int32) affiliate.WidgetDaysAllowed;
            StringBuilder sb = new StringBuilder();
            // The update runs only when AreDifferent finds a change, so an unchanged group causes
            // no write and no audit entry.
            if ( AreDifferent( affiliate, drow, sb ) )
            {
              // The former or current ID is passed in the first two places and the trimmed current
              // ID last.
              affiliatesTableAdapter.DbUpdateAffiliateSettings( xmlAffilateID,
                                                                xmlAffilateID,
                                                                (int) affiliate.ExtAInt1,
                                                                (int) affiliate.ExtAInt2,
                                                                (int) affiliate.ExtAInt3,
                                                                affiliate.ExtAStr1,
                                                                affiliate.MaxNumKeys,
                                                                affiliate.QlmAutoLock,
                                                                affiliate.ExtABool2,
                                                                affiliate.ExtABool3,
                                                                affiliate.CpuSerialNum,
                                                                affiliate.MacAddresses,
                                                                affiliate.AppPaths,
                                                                affiliate.TimeZones,
                                                                (int) affiliate.NumWidgetKeysAllowed,
                                                                affiliate.NumKeysIgnored,
                                                                (int) affiliate.WidgetTimeout,
                                                                affiliate.KeyTimeout,
                                                                affiliate.LocIDs,
                                                                daysAllowed,
                                                                affiliate.KeyAging,
                                                                affiliate.SetPassPhrase,
                                                                affiliate.WidOpenEnded,
                                                                affiliate.SwitchPppoe,
                                                                affiliate.AlertMachineChange,
                                                                affiliate.PortModification,
                                                                affiliate.DefaultCC,
                                                                affiliate.DefaultBCC,
                                                                (int) affiliate.ExtAInt4,
                                                                (int) affiliate.ExtAInt6,
                                                                (int) affiliate.ExtAInt9,
                                                                (int) affiliate.ExtAInt11,
                                                                (int) affiliate.ExtAInt14,
                                                                (int) affiliate.ExtAInt17,
                                                                affiliate.ExtABool7,
                                                                affiliate.ExtABool8,
                                                                affiliate.ExtABool9,
                                                                affiliate.ActivationDate,
                                                                (int) affiliate.ExtALong2,
                                                                affiliate.ExtAInt21,
                                                                affiliate.ExtABool10,
                                                                affiliate.ExtABool11,
                                                                affiliate.ExtABool12,
                                                                affiliate.ExtABool13,
                                                                affiliate.AffiliateID.Trim()
                                                                );

              // The audit details are the mismatch text built by AreDifferent.
              SendServerAuditTrail( auditTrailMgr, qlmContext, sb.ToString(), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Modified );
            }
          }
        }
      }
    }

    /// <summary>
    /// Check if the affiliate id is already in the list.
    /// </summary>
    /// <param name="affiliateID"></param>
    /// <returns></returns>
    public bool AffiliateIDExistsInXml( string affiliateID )
    {
      // Searches only the in-memory list, not the database; the check is case-insensitive and
      // trims the ID through FindAffiliate.
      if ( null != userGroupList )
      {
        // FindAffiliate trims its argument, so a null ID would throw here; callers must pass a
        // non-null string.
        if ( null != this.FindAffiliate( affiliateID ) )
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Generates the next alphanumeric ID for the database.
    /// </summary>
    /// <returns></returns>
    public string GenerateAffiliateID()
    {
      // Numbering starts at 1 and counts up until the formatted ID is not found in the list. With
      // the IDs for 1 and 2 already present, the ID formatted from 3 is returned. Only the
      // in-memory list is checked, so IDs present only in the database are not seen.
      int num = 1;
      string retVal = string.Empty;
      do
      {
        // Global.ALPHANUM_QPASS_NEXTID is a composite format string that receives the counter as
        // its first argument.
        retVal = string.Format( Global.ALPHANUM_QPASS_NEXTID, num );
        if ( false == AffiliateIDExistsInXml( retVal ) )
        {
          break;
        }

        num++;
      }
      while ( true );

      return retVal;
    }

    /// <summary>
    /// Adds a user group to the list.
    /// </summary>
    /// <param name="affiliate"></param>
    public void AddAffiliate( QlmUserGroup affiliate )
    {
      // No duplicate check is made; adding a group whose ID is already in the list leaves both
      // entries in it.
      this.userGroupList.Add( affiliate );
    }

    /// <summary>
    /// Deletes a user group from the list.
    /// </summary>
    /// <param name="affiliate"></param>
    public void DeleteAffiliate( QlmUserGroup affiliate )
    {
      // List.Remove removes the first element that Equals the argument and does nothing when none
      // does. The row in the database is not touched; marking a group Deleted and calling
      // TransferAffiliatesToDb is what removes it there.
      this.userGroupList.Remove( affiliate );
    }

    /// <summary>
    /// Gets all the user groups.
    /// </summary>
    public List<QlmUserGroup> UserGroups
    {
      get
      {
        // Returns the live list, not a copy.
        return this.userGroupList;
      }
    }

    /// <summary>
    /// Gets all the user groups that can be edited.
    /// </summary>
    public List<QlmUserGroup> EditableUserGroups
    {
      get
      {
        // Builds a new list on each call, so changes to the returned list do not affect the
        // manager, but the groups in it are the same objects.
        List<QlmUserGroup> retVal = new List<QlmUserGroup>();
        foreach ( QlmUserGroup affiliate in this.userGroupList )
        {
          if ( affiliate.Enabled )
          {
            if ( false == affiliate.Deleted )
            {
              // Enabled, not deleted, and an ID that is not Global.ALPHANUM_QPASS_RESELLER_ZERO,
              // compared ignoring case.
              if ( string.Compare( affiliate.AffiliateID, Global.ALPHANUM_QPASS_RESELLER_ZERO, true ) != 0 )
              {
                retVal.Add( affiliate );
              }
            }
          }
        }

        return retVal;
      }
    }

    /// <summary>
    /// Load user group information from XML content.
    /// </summary>
    /// <param name="xmlContent"></param>
    public bool LoadFromXmlContent( string xmlContent )
    {
      // False when the content is empty or parsing fails; otherwise the result of
      // LoadFromXmlDocument.
      bool retVal = false;
      try
      {
        // Empty content returns false before any parsing, and the current list is left as it was.
        if ( false == string.IsNullOrEmpty( xmlContent ) )
        {
          XmlDocument doc = new XmlDocument();
          // With no resolver, the parser does not fetch external DTDs or entities that the content
          // refers to.
          doc.XmlResolver = null;
          doc.LoadXml( xmlContent );

          // Load the XML
          retVal = LoadFromXmlDocument( doc );
        }
        else
        {
          return false;
        }
      }
      catch ( Exception exc )
      {
        // Parse errors are passed to CatchManager and the method returns false;
        // LoadFromXmlDocument is not reached in that case, so the existing list stays unchanged.
        CatchManager.CatchHandler( exc, 25, "Unable to load usergroups from xmldocument." );
      }

      return retVal;
    }

    /// <summary>
    /// Load user group information from an XML file.
    /// </summary>
    /// <param name="filename"></param>
    public bool LoadFromXml( string filename )
    {
      bool retVal = false;
      try
      {
        // A missing file returns false without logging, and the list is left as it was.
        if ( File.Exists( filename ) )
        {

          XmlDocument doc = new XmlDocument();
          doc.XmlResolver = null;
          // The resolver is cleared before loading, as in LoadFromXmlContent, so the file's
          // references to external resources are not followed.
          doc.Load( filename );

          // Load the XML
          retVal = LoadFromXmlDocument( doc );
        }
        else
        {
          return false;
        }
      }
      catch ( Exception exc )
      {
        CatchManager.CatchHandler( exc, 30, "Unable to load user groups from file." );
      }

      return retVal;
    }

    /// <summary>
    /// Load user group information from the database.
    /// </summary>
    public bool LoadFromDb()
    {
      // True only when the query returned at least one row; an empty table or an exception gives
      // false.
      bool retVal = false;

      try
      {
        // Create an adapter for the affiliates table.
        AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
        // Connection string chosen by the same rule as the other database methods.
        if ( qlmContext != null )
        {
          if ( false == String.IsNullOrEmpty( qlmContext.ECDbConnectionString ) )
          {
            // Open the connection
            affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ECDbConnectionString;
          }
        }

        // get a typed dataset
        CalneLio.AffiliatesDs.AffiliatesDataTable table = affiliatesTableAdapter.DbGetDataByCompanyVersion();

        // The existing list is not cleared first, so each call appends every row again; calling
        // this twice without clearing leaves each group in the list twice.
        if ( table.Rows.Count > 0 )
        {
          // Rows are marked unchanged before they are read; the values are then copied out by
          // DataRowToClass.
          table.AcceptChanges();

          foreach ( DataRow row in table.Rows )
          {
            // A row that fails to convert is logged by DataRowToClass and skipped, and the loop
            // continues with the next row.
            DataRowToClass( row );
          }

          // finally, update the lastUpdateTime
          this.LastUpdate = System.DateTime.Now;

          retVal = true;
        }
        else
        {
          // Logs the same event 80 as DbGetAllAfilliates when the table is empty.
          this.LogEvent( Tag, 80, QlmApp.EventType.Information, Tag, "", QlmGeneralResStrings.RID_NO_AFFIL );
        }
      }

      catch ( Exception exc )
      {
        // Any exception, including a failed connection, is handed to CatchManager and the method
        // returns false.
        CatchManager.CatchHandler( exc, QlmRecordIds.RID_EXCEPTION_SRLZ_CUST + " 'LoadFromDb' in 'SMtpChecker.QlmUserGroupMgr.", 70, Tag );
      }

      return retVal;
    }


    /// <summary>
    /// Load user group information from a serialized dataset.
    /// </summary>
    public bool LoadFromDataSet( string dataset )
    {
      bool retVal = false;

      try
      {
        // The dataset string is turned back into a DataSet; only its first table is read.
        DataSet ds = CalneLio.AffiliatesDs.DeserializeXmlToDs( dataset );

        // A null DataSet or one without tables still counts as a successful load: nothing is
        // added, but the method returns true and updates LastUpdate.
        if ( ds != null )
        {
          if ( ds.Tables.Count > 0 )
          {
            foreach ( DataRow dr in ds.Tables[0].Rows )
            {
              DataRowToClass( dr );
            }
          }
        }

        // As in LoadFromDb, rows are appended to the current list without clearing it.
        retVal = true;

        // finally, update the lastUpdateTime
        this.LastUpdate = System.DateTime.Now;
      }

      catch ( Exception exc )
      {
        CatchManager.CatchHandler( exc, String.Format( QlmGeneralResStrings.RID_ERR_RETRVING_PROD_LIC, dataset ), 60, Tag );
      }

      return retVal;
    }

    /// <summary>
    /// Creates a user group from a data row and adds it to the list.
    /// </summary>
    /// <param name="drow"></param>
    /// <returns></returns>
    private QlmUserGroup DataRowToClass( DataRow drow )
    {
      // Converts one row into a group and appends it to the list; returns the new group, or null
      // if something threw before or during construction.
      QlmUserGroup userGroup = null;
      try
      {
        // Every value is read through the Get helpers, so a missing or null column gives that
        // helper's default (empty string, -1, false or DateTime.MinValue) instead of throwing.
        // These defaults differ from those in DbFindAffiliate, where for example null
        // NumWidgetKeysAllowed becomes 1000 and many null flags become true.
        string affiliateID = GetStringData( drow, "AffiliateID" ).Trim();
        // The name is always taken from the ID; the row has no separate name column read here.
        string affiliateName = affiliateID;

        int extAInt1 = GetInt32Data( drow, "ExtAInt1" );
        int extAInt2 = GetInt32Data( drow, "ExtAInt2" );
        int extAInt3 = GetInt32Data( drow, "ExtAInt3" );
        int extAInt4 = GetInt32Data( drow, "ExtAInt4" );
        int extAInt6 = GetInt32Data( drow, "ExtAInt6" );
        // GetInt32Data unboxes to Int32, so a column of any other type falls into its catch and
        // yields -1 for that field.
        int extALong2 = GetInt32Data( drow, "ExtALong2" );
        int extAInt9 = GetInt32Data( drow, "ExtAInt9" );
        int extAInt11 = GetInt32Data( drow, "ExtAInt11" );
        int extAInt14 = GetInt32Data( drow, "ExtAInt14" );
        int extAInt17 = GetInt32Data( drow, "ExtAInt17" );
        string extAStr1 = GetStringData( drow, "ExtAStr1" );
        bool maxNumKeys = GetBoolData( drow, "MaxNumKeys" );
        bool qlmAutoLock = GetBoolData( drow, "QlmAutoLock" );
        bool extABool2 = GetBoolData( drow, "ExtABool2" );
        bool extABool3 = GetBoolData( drow, "ExtABool3" );
        bool setPassPhrase = GetBoolData( drow, "SetPassPhrase" );
        bool macAddresses = GetBoolData( drow, "MacAddresses" );
        bool appPaths = GetBoolData( drow, "AppPaths" );
        bool timeZones = GetBoolData( drow, "TimeZones" );
        int numWidgetKeysAllowed = GetInt32Data( drow, "NumWidgetKeysAllowed" );
        bool numKeysIgnored = GetBoolData( drow, "NumKeysIgnored" );
        int widgetTimeout = GetInt32Data( drow, "WidgetTimeout" );
        DateTime activationDate = GetDateTimeData( drow, "ActivationDate" );
        bool locIDs = GetBoolData( drow, "LocIDs" );
        int widgetDaysAllowed = GetInt32Data( drow, "WidgetDaysAllowed" );
        bool keyAging = GetBoolData( drow, "KeyAging" );
        bool widOpenEnded = GetBoolData( drow, "WidOpenEnded" );
        bool cpuSerialNum = GetBoolData( drow, "CpuSerialNum" );
        bool keyTimeout = GetBoolData( drow, "KeyTimeout" );
        bool switchPppoe = GetBoolData( drow, "SwitchPppoe" );
        bool alertMachineChange = GetBoolData( drow, "AlertMachineChange" );
        bool portModification = GetBoolData( drow, "PortModification" );
        bool extABool7 = GetBoolData( drow, "ExtABool7" );
        bool extABool8 = GetBoolData( drow, "ExtABool8" );
        bool extABool9 = GetBoolData( drow, "ExtABool9" );
        bool extABool10 = GetBoolData( drow, "ExtABool10" );
        bool extABool11 = GetBoolData( drow, "ExtABool11" );
        bool extABool12 = GetBoolData( drow, "ExtABool12" );
        bool extABool13 = GetBoolData( drow, "ExtABool13" );
        string defaultCC = GetStringData( drow, "DefaultCC" );
        string defaultBCC = GetStringData( drow, "DefaultBCC" );
        int extAInt21 = GetInt32Data( drow, "ExtAInt21" );
        int extALong1 = GetInt32Data( drow, "ExtALong1" );
        int extALong3 = GetInt32Data( drow, "ExtALong3" );
        int extALong4 = GetInt32Data( drow, "ExtALong4" );
        int extALong5 = GetInt32Data( drow, "ExtALong5" );

        userGroup = new QlmUserGroup( this.qlmContext, affiliateID, affiliateName,
                                      extAInt1, extAInt2, extAInt3, extALong1, extAStr1,
                                      maxNumKeys, qlmAutoLock, extABool2, extABool3, setPassPhrase,
                                      cpuSerialNum, macAddresses, appPaths, timeZones,
                                      numWidgetKeysAllowed, numKeysIgnored, widgetTimeout, keyTimeout, locIDs,
                                      widgetDaysAllowed, keyAging, widOpenEnded, switchPppoe, alertMachineChange, portModification,
                                      defaultCC, defaultBCC,
                                      extAInt4, extAInt6, extAInt9, extAInt11, extAInt14, extAInt17,
                                      extABool7, extABool8, extABool9, activationDate, extALong2, extAInt21,
                                      extALong3, extALong4, extALong5,
                                      extABool10, extABool11, extABool12, extABool13 );
        // Every group loaded from a row starts enabled; only the XML loader reads an Enabled
        // value.
        userGroup.Enabled = true;

        // Added only after construction succeeded; an exception before this line leaves the list
        // unchanged for this row.
        userGroupList.Add( userGroup );
      }
      catch ( Exception exc )
      {
        // Errors are logged and swallowed so the caller's loop can go on with the next row.
        CatchManager.CatchHandler( exc, "Unable to load user group from data row.", 65, Tag );
      }

      return userGroup;
    }

    /// <summary>
    /// Load user group information from an XmlDocument.
    /// </summary>
    /// <param name="doc"></param>
    public bool LoadFromXmlDocument( XmlDocument doc )
    {
      // Replaces the whole list; false only when an exception escapes the loop.
      bool retVal = false;
      try
      {
        // Clear out the current list because we are loading them from the document.
        userGroupList.Clear();
        // Groups are read from the nodes that the XPath in Global.TAG_USERGROUPLIST_USERGROUP
        // selects; a document with no such nodes leaves the list empty and still returns true.
        foreach ( XmlNode node in doc.SelectNodes( Global.TAG_USERGROUPLIST_USERGROUP ) )
        {
          // ID and Name are read directly, so a node without either attribute throws here; the
          // outer catch then returns false with the list holding only the groups read before that
          // node.
          string affiliateID = node.Attributes["ID"].Value;
          string affiliateName = node.Attributes["Name"].Value;
          // WasID is only present when SaveToXml found a former ID, so an empty string here means
          // the group was not renamed.
          string wasAffiliateID = node.LoadXmlString( "WasID", "" );

          bool deleted = node.LoadXmlBool( "Deleted", false );
          long extAInt1 = node.LoadXmlInt32( "CompanyFlags", -1 );
          long extAInt2 = node.LoadXmlInt32( "LoginFlags", -1 );
          long extAInt3 = node.LoadXmlInt32( "MinClientPlatform", 1000 );
          long extAInt4 = node.LoadXmlInt32( "MaxChatHours", -1 );
          long extAInt6 = node.LoadXmlInt32( "LicenseeActivationDaysMaximum", -1 );
          long extALong2 = node.LoadXmlInt32( "ExtALong2", -1 );
          long extAInt9 = node.LoadXmlInt32( "LicenseeLeaseDurationDefault", -1 );
          long extAInt11 = node.LoadXmlInt32( "LicenseeMaxActivationDaysPerRange", -1 );
          long extAInt14 = node.LoadXmlInt32( "LicenseeLeaseDurationMinimum", -1 );
          long extAInt17 = node.LoadXmlInt32( "LicenseeLeaseDurationMaximum", -1 );
          long extALong1 = node.LoadXmlInt32( "LoginFlagsEx1", 0 );
          long extALong3 = node.LoadXmlInt32( "LicenseeComputerAllowAutoLockTimeout", 0 );
          long extALong4 = node.LoadXmlInt32( "LicenseeComputerDesktopAppExitTimeout", 0 );
          long extALong5 = node.LoadXmlInt32( "UserInactiveSecondsInAppForDesktopAutoLock", 0 );
          // Enabled is read from XML but not passed to the constructor; it is set on the group
          // after construction, together with WasAffiliateID and Deleted.
          bool enabled = node.LoadXmlBool( "Enabled", true );
          string extAStr1 = node.LoadXmlString( "ClientVerString", string.Empty );
          bool maxNumKeys = node.LoadXmlBool( "MaxNumKeys", true );
          bool qlmAutoLock = node.LoadXmlBool( "AllowAutoLock", true );
          bool extABool2 = node.LoadXmlBool( "ACAlwaysAnswer", true );
          bool extABool3 = node.LoadXmlBool( "ACKillUnregisteredApps", true );
          bool setPassPhrase = node.LoadXmlBool( "ACRestrictRegApps", true );
          bool cpuSerialNum = node.LoadXmlBool( "RVPortAccess.Settings.RequireMatchSelect.CpuSerialNumber", true );
          bool macAddresses = node.LoadXmlBool( "RVPortAccess.Settings.RequireMatchSelect.MacAddresses", true );
          bool appPaths = node.LoadXmlBool( "RVPortAccess.Settings.RequireMatchSelect.AppPaths", true );
          bool timeZones = node.LoadXmlBool( "RVPortAccess.Settings.RequireMatchSelect.TimeZones", true );
          long numWidgetKeysAllowed = node.LoadXmlInt32( "NumWidgetKeysAllowed", 1000 );
          long widgetTimeout = node.LoadXmlInt32( "WidgetTimeout", -1 );
          bool keyTimeout = node.LoadXmlBool( "KeyTimeout", true );
          bool locIDs = node.LoadXmlBool( "RVPortAccess.Settings.RequireMatchSelect.LocationIDs", true );
          long widgetDaysAllowed = node.LoadXmlInt32( "WidgetDaysAllowed", 365 );
          bool keyAging = node.LoadXmlBool( "KeyAging", true );
          bool widOpenEnded = node.LoadXmlBool( "WidOpenEnded", false );
          bool switchPppoe = node.LoadXmlBool( "SwitchPppoe", false );
          bool numKeysIgnored = node.LoadXmlBool( "NumKeysIgnored", true );
          bool portModification = node.LoadXmlBool( "RVPortAccess.Settings.PortModification.AllowModificationUsingOnlinePingback", true );
          bool extABool7 = node.LoadXmlBool( "LicenseeComputerAllowAutoLock", true );
          bool extABool8 = node.LoadXmlBool( "RequireWidgetPermission", true );
          bool extABool9 = node.LoadXmlBool( "MassActionsTimeoutBehavior", true );
          bool extABool10 = node.LoadXmlBool( "ExtABool10", false );
          bool extABool11 = node.LoadXmlBool( "ExtABool11", false );
          bool extABool12 = node.LoadXmlBool( "ExtABool12", false );
          bool extABool13 = node.LoadXmlBool( "ExtABool13", false );
          string defaultCC = node.LoadXmlString( "DefaultCC", string.Empty );
          string defaultBCC = node.LoadXmlString( "DefaultBCC", string.Empty );
          bool alertMachineChange = node.LoadXmlBool( "AlertMachineChange", false );

          // Stays DateTime.MinValue when the attribute is absent, empty or not in the expected
          // form.
          DateTime activationDate = DateTime.MinValue;
          string activationDateText = node.LoadXmlString( "ActivationDate", "" );
          if ( false == string.IsNullOrEmpty( activationDateText ) )
          {
            try
            {
              // The "s" pattern is the sortable form yyyy-MM-ddTHH:mm:ss, the same one SaveToXml
              // writes with the invariant culture, so a saved value parses back exactly to the
              // second.
              activationDate = DateTime.ParseExact( activationDateText, "s", CultureInfo.InvariantCulture );
            }
            catch
            {
              // keep the default date
            }
          }

          int extAInt21 = node.LoadXmlInt32( "LicenseeActivationTimeZone", -1 );

          QlmUserGroup userGroup = new QlmUserGroup( this.qlmContext, affiliateID, affiliateName,
                                                     extAInt1, extAInt2, extAInt3, extALong1, extAStr1,
                                                     maxNumKeys, qlmAutoLock, extABool2, extABool3, setPassPhrase,
                                                     cpuSerialNum, macAddresses, appPaths, timeZones,
                                                     numWidgetKeysAllowed, numKeysIgnored, widgetTimeout, keyTimeout, locIDs,
                                                     widgetDaysAllowed, keyAging, widOpenEnded, switchPppoe, alertMachineChange, portModification,
                                                     defaultCC, defaultBCC,
                                                     extAInt4, extAInt6, extAInt9, extAInt11, extAInt14, extAInt17,
                                                     extABool7, extABool8, extABool9, activationDate, extALong2, extAInt21,
                                                     extALong3, extALong4, extALong5,
                                                     extABool10, extABool11, extABool12, extABool13 );
          // Keeping the former ID lets TransferAffiliatesToDb find the old row after a rename, and
          // lets SaveToXml write it back as WasID.
          userGroup.WasAffiliateID = wasAffiliateID;
          userGroup.Enabled = enabled;
          userGroup.Deleted = deleted;

          userGroupList.Add( userGroup );
        } // foreach
        // Reached only after every node was read without an exception.
        retVal = true;

        // finally, update the lastUpdateTime
        this.LastUpdate = System.DateTime.Now;
      }
      catch ( Exception exc )
      {
        // On failure the list keeps whatever groups were added before the exception, since it was
        // cleared at the start.
        CatchManager.CatchHandler( exc, 35, "Unable to load user group from XmlDocument." );
      }

      return retVal;
    }

    /// <summary>
    /// Save user group information to an XML file.
    /// </summary>
    /// <param name="filename"></param>
    public bool SaveToXml( string filename )
    {
      // True when the whole document was written; false after any exception.
      bool retVal = false;

      // Encoding.Default is the platform's default encoding, and XmlTextWriter creates or
      // overwrites the file at filename.
      try
      {
        // Open the xml file.
        XmlTextWriter xtw = new XmlTextWriter( filename, System.Text.Encoding.Default );

        // Specify some details on how to format the file.
        xtw.Formatting = System.Xml.Formatting.Indented;

        // Start the main element.
        xtw.WriteStartElement( Global.XML_TAG_MAIN, Global.XML_MAIN_NAMESPACE );

        // Start the accounts element
        xtw.WriteStartElement( "QlmInformation" );

        // Writes one UserGroup element for each entry in the list, including groups marked
        // Deleted.
        foreach ( QlmUserGroup affiliate in this.userGroupList )
        {
          // All settings are written as attributes of this element rather than as child elements,
          // which is how LoadFromXmlDocument reads them back.
          xtw.WriteStartElement( "UserGroup" );

          // Id
          xtw.WriteAttributeString( "ID", affiliate.AffiliateID );
          // Name
          xtw.WriteAttributeString( "Name", affiliate.AffiliateID );

          // WasID is written only when there is a former ID; an empty one is left out and reads
          // back as empty.
          if ( false == string.IsNullOrEmpty( affiliate.WasAffiliateID ) )
          {
            xtw.WriteAttributeString( "WasID", affiliate.WasAffiliateID );
          }

          // Deleted - write it out so we know to delete the item in the database, and also
          // so the next round of transfer of objects onto the database it will not recreate the item.
          xtw.WriteAttributeString( "Deleted", affiliate.Deleted.ToString() );

          // Several properties are written under other attribute names, for example ExtAInt1 as
          // CompanyFlags; LoadFromXmlDocument reads those same names back into the matching
          // parameters, so a rename here must be made in both places.
          xtw.WriteAttributeString( "CompanyFlags", affiliate.ExtAInt1.ToString() );
          xtw.WriteAttributeString( "LoginFlags", affiliate.ExtAInt2.ToString() );
          xtw.WriteAttributeString( "MinClientPlatform", affiliate.ExtAInt3.ToString() );
          xtw.WriteAttributeString( "MaxChatHours", affiliate.ExtAInt4.ToString() );
          xtw.WriteAttributeString( "LicenseeActivationDaysMaximum", affiliate.ExtAInt6.ToString() );
          xtw.WriteAttributeString( "ExtALong2", affiliate.ExtALong2.ToString() );
          xtw.WriteAttributeString( "LicenseeLeaseDurationDefault", affiliate.ExtAInt9.ToString() );
          xtw.WriteAttributeString( "LicenseeMaxActivationDaysPerRange", affiliate.ExtAInt11.ToString() );
          xtw.WriteAttributeString( "LicenseeLeaseDurationMinimum", affiliate.ExtAInt14.ToString() );
          xtw.WriteAttributeString( "LicenseeLeaseDurationMaximum", affiliate.ExtAInt17.ToString() );
          xtw.WriteAttributeString( "LoginFlagsEx1", affiliate.ExtALong1.ToString() );
          // Booleans are written with bool.ToString, giving "True" or "False".
          xtw.WriteAttributeString( "Enabled", affiliate.Enabled.ToString() );
          xtw.WriteAttributeString( "ClientVerString", affiliate.ExtAStr1 );
          xtw.WriteAttributeString( "MaxNumKeys", affiliate.MaxNumKeys.ToString() );
          xtw.WriteAttributeString( "AllowAutoLock", affiliate.QlmAutoLock.ToString() );
          xtw.WriteAttributeString( "ACAlwaysAnswer", affiliate.ExtABool2.ToString() );
          xtw.WriteAttributeString( "ACKillUnregisteredApps", affiliate.ExtABool3.ToString() );
          xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.CpuSerialNumber", affiliate.CpuSerialNum.ToString() );
          xtw.WriteAttributeString( "ACRestrictRegApps", affiliate.SetPassPhrase.ToString() );
          xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.MacAddresses", affiliate.MacAddresses.ToString() );
          xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.AppPaths", affiliate.AppPaths.ToString() );
          xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.TimeZones", affiliate.TimeZones.ToString() );

          // Keys Metering - Values
          xtw.WriteAttributeString( "NumWidgetKeysAllowed", affiliate.NumWidgetKeysAllowed.ToString() );
          xtw.WriteAttributeString( "NumKeysIgnored", affiliate.NumKeysIgnored.ToString() );
          xtw.WriteAttributeString( "WidgetTimeout", affiliate.WidgetTimeout.ToString() );
          // Uses the sortable "s" pattern with the invariant culture, the form LoadFromXmlDocument
          // parses with ParseExact; a group without a date writes DateTime.MinValue in that form.
          xtw.WriteAttributeString( "ActivationDate", affiliate.ActivationDate.ToString( "s", CultureInfo.InvariantCulture ) );
          xtw.WriteAttributeString( "KeyTimeout", affiliate.KeyTimeout.ToString() );
          xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.LocationIDs", affiliate.LocIDs.ToString() );
          xtw.WriteAttributeString( "WidgetDaysAllowed", affiliate.WidgetDaysAllowed.ToString() );
          xtw.WriteAttributeString( "KeyAging", affiliate.KeyAging.ToString() );
          xtw.WriteAttributeString( "WidOpenEnded", affiliate.WidOpenEnded.ToString() );
          xtw.WriteAttributeString( "SwitchPppoe", affiliate.SwitchPppoe.ToString() );
          xtw.WriteAttributeString( "AlertMachineChange", affiliate.AlertMachineChange.ToString() );
          xtw.WriteAttributeString( "RVPortAccess.Settings.PortModification.AllowModificationUsingOnlinePingback", affiliate.PortModification.ToString() );

          // Extended application protection support - Values
          xtw.WriteAttributeString( "LicenseeComputerAllowAutoLock", affiliate.ExtABool7.ToString() );
          xtw.WriteAttributeString( "RequireWidgetPermission", affiliate.ExtABool8.ToString() );
          xtw.WriteAttributeString( "MassActionsTimeoutBehavior", affiliate.ExtABool9.ToString() );
          xtw.WriteAttributeString( "ExtABool10", affiliate.ExtABool10.ToString() );
          xtw.WriteAttributeString( "ExtABool11", affiliate.ExtABool11.ToString() );
          xtw.WriteAttributeString( "DefaultCC", affiliate.DefaultCC );
          xtw.WriteAttributeString( "DefaultBCC", affiliate.DefaultBCC );
          xtw.WriteAttributeString( "LicenseeActivationTimeZone", affiliate.ExtAInt21.ToString() );
          xtw.WriteAttributeString( "LicenseeComputerAllowAutoLockTimeout", affiliate.ExtALong3.ToString() );
          xtw.WriteAttributeString( "LicenseeComputerDesktopAppExitTimeout", affiliate.ExtALong4.ToString() );
          xtw.WriteAttributeString( "UserInactiveSecondsInAppForDesktopAutoLock", affiliate.ExtALong5.ToString() );
          xtw.WriteAttributeString( "ExtABool12", affiliate.ExtABool12.ToString() );
          xtw.WriteAttributeString( "ExtABool13", affiliate.ExtABool13.ToString() );

          // End the user group element
          xtw.WriteEndElement();
        }

        // End the document
        xtw.WriteEndDocument();

        // Close the stream
        xtw.Close();

        // WriteEndDocument closes the open QlmInformation and root elements before the writer is
        // closed.
        retVal = true;
      }
      catch ( Exception exc )
      {
        // Errors are passed to CatchManager with the file name and the method returns false.
        CatchManager.CatchHandler( exc, string.Format( "Unable to save user groups in file {0}.", filename ), 10, Tag );
      }

      return retVal;
    }

    /// <summary>
    /// Saves a dataset to a file in database format.
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="dataSet"></param>
    /// <returns></returns>
    public bool SaveToXml( string filename, string dataSet )
    {
      // Writes the rows of a serialized dataset straight to XML in the same UserGroup layout,
      // without touching the in-memory list.
      bool retVal = false;

      try
      {
        // Open the xml file.
        XmlTextWriter xtw = new XmlTextWriter( filename, System.Text.Encoding.Default );

        // Specify some details on how to format the file.
        xtw.Formatting = System.Xml.Formatting.Indented;

        // Start the main element.
        xtw.WriteStartElement( Global.XML_TAG_MAIN, Global.XML_MAIN_NAMESPACE );

        // Start the accounts element
        xtw.WriteStartElement( "QlmInformation" );

        // Deserialized after the root elements are started, so a null or tableless dataset still
        // produces a valid file with no UserGroup elements.
        DataSet ds = CalneLio.AffiliatesDs.DeserializeXmlToDs( dataSet );

        if ( ds != null )
        {
          if ( ds.Tables.Count > 0 )
          {
            foreach ( DataRow dr in ds.Tables[0].Rows )
            {
              xtw.WriteStartElement( "UserGroup" );

              // Columns are written through GetStringData, so a missing or null column becomes an
              // empty attribute rather than an error. Unlike the list-based overload, no WasID,
              // Deleted or Enabled attributes are written.
              xtw.WriteAttributeString( "ID", GetStringData( dr, "AffiliateID" ).Trim() );
              xtw.WriteAttributeString( "Name", GetStringData( dr, "AffiliateID" ).Trim() );
              // Integer columns are written in their ToString form, matching what the list-based
              // overload writes for the same attributes.
              xtw.WriteAttributeString( "CompanyFlags", GetStringData( dr, "ExtAInt1" ) );
              xtw.WriteAttributeString( "LoginFlags", GetStringData( dr, "ExtAInt2" ) );
              xtw.WriteAttributeString( "MinClientPlatform", GetStringData( dr, "ExtAInt3" ) );
              xtw.WriteAttributeString( "MaxChatHours", GetStringData( dr, "ExtAInt4" ) );
              xtw.WriteAttributeString( "LicenseeActivationDaysMaximum", GetStringData( dr, "ExtAInt6" ) );
              xtw.WriteAttributeString( "ExtALong2", GetStringData( dr, "ExtALong2" ) );
              xtw.WriteAttributeString( "LicenseeLeaseDurationDefault", GetStringData( dr, "ExtAInt9" ) );
              xtw.WriteAttributeString( "LicenseeMaxActivationDaysPerRange", GetStringData( dr, "ExtAInt11" ) );
              xtw.WriteAttributeString( "LicenseeLeaseDurationMinimum", GetStringData( dr, "ExtAInt14" ) );
              xtw.WriteAttributeString( "LicenseeLeaseDurationMaximum", GetStringData( dr, "ExtAInt17" ) );
              xtw.WriteAttributeString( "LoginFlagsEx1", GetStringData( dr, "ExtALong1" ) );
              xtw.WriteAttributeString( "ClientVerString", GetStringData( dr, "ExtAStr1" ) );
              // Boolean columns are converted by ToString on the boxed value, which gives "True"
              // or "False" as in the other overload.
              xtw.WriteAttributeString( "MaxNumKeys", GetStringData( dr, "MaxNumKeys" ) );
              xtw.WriteAttributeString( "AllowAutoLock", GetStringData( dr, "QlmAutoLock" ) );
              xtw.WriteAttributeString( "ACAlwaysAnswer", GetStringData( dr, "ExtABool2" ) );
              xtw.WriteAttributeString( "ACKillUnregisteredApps", GetStringData( dr, "ExtABool3" ) );
              xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.CpuSerialNumber", GetStringData( dr, "CpuSerialNum" ) );
              xtw.WriteAttributeString( "ACRestrictRegApps", GetStringData( dr, "SetPassPhrase" ) );
              xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.MacAddresses", GetStringData( dr, "MacAddresses" ) );
              xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.AppPaths", GetStringData( dr, "AppPaths" ) );
              xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.TimeZones", GetStringData( dr, "TimeZones" ) );
              xtw.WriteAttributeString( "NumWidgetKeysAllowed", GetStringData( dr, "NumWidgetKeysAllowed" ) );
              xtw.WriteAttributeString( "NumKeysIgnored", GetStringData( dr, "NumKeysIgnored" ) );
              xtw.WriteAttributeString( "WidgetTimeout", GetStringData( dr, "WidgetTimeout" ) );
              // A missing or null date becomes DateTime.MinValue before formatting, so the
              // attribute is never empty.
              xtw.WriteAttributeString( "ActivationDate", GetDateTimeData( dr, "ActivationDate" ).ToString( "s" ) );
              xtw.WriteAttributeString( "KeyTimeout", GetStringData( dr, "KeyTimeout" ) );
              xtw.WriteAttributeString( "RVPortAccess.Settings.RequireMatchSelect.LocationIDs", GetStringData( dr, "LocIDs" ) );
              xtw.WriteAttributeString( "WidgetDaysAllowed", GetStringData( dr, "WidgetDaysAllowed" ) );
              xtw.WriteAttributeString( "KeyAging", GetStringData( dr, "KeyAging" ) );
              xtw.WriteAttributeString( "WidOpenEnded", GetStringData( dr, "WidOpenEnded" ) );
              xtw.WriteAttributeString( "SwitchPppoe", GetStringData( dr, "SwitchPppoe" ) );
              xtw.WriteAttributeString( "AlertMachineChange", GetStringData( dr, "AlertMachineChange" ) );
              xtw.WriteAttributeString( "RVPortAccess.Settings.PortModification.AllowModificationUsingOnlinePingback", GetStringData( dr, "PortModification" ) );
              xtw.WriteAttributeString( "LicenseeComputerAllowAutoLock", GetStringData( dr, "ExtABool7" ) );
              xtw.WriteAttributeString( "RequireWidgetPermission", GetStringData( dr, "ExtABool8" ) );
              xtw.WriteAttributeString( "MassActionsTimeoutBehavior", GetStringData( dr, "ExtABool9" ) );
              xtw.WriteAttributeString( "ExtABool10", GetStringData( dr, "ExtABool10" ) );
              xtw.WriteAttributeString( "ExtABool11", GetStringData( dr, "ExtABool11" ) );
              xtw.WriteAttributeString( "DefaultCC", GetStringData( dr, "DefaultCC" ) );
              xtw.WriteAttributeString( "DefaultBCC", GetStringData( dr, "DefaultBCC" ) );
              xtw.WriteAttributeString( "LicenseeActivationTimeZone", GetStringData( dr, "ExtAInt21" ) );
              xtw.WriteAttributeString( "LicenseeComputerAllowAutoLockTimeout", GetStringData( dr, "ExtALong3" ) );
              xtw.WriteAttributeString( "LicenseeComputerDesktopAppExitTimeout", GetStringData( dr, "ExtALong4" ) );
              xtw.WriteAttributeString( "UserInactiveSecondsInAppForDesktopAutoLock", GetStringData( dr, "ExtALong5" ) );
              xtw.WriteAttributeString( "ExtABool12", GetStringData( dr, "ExtABool12" ) );
              xtw.WriteAttributeString( "ExtABool13", GetStringData( dr, "ExtABool13" ) );

              // End the user group element.
              xtw.WriteEndElement();
            }
          }
        }

        // End the document
        xtw.WriteEndDocument();

        // Close the stream
        xtw.Close();

        // The file is complete and closed at this point.
        retVal = true;
      }
      catch ( Exception exc )
      {
        // Failures are logged with the file name and the method returns false.
        CatchManager.CatchHandler( exc, string.Format( "Unable to save product licensing data in file {0}.", filename ), 40, Tag );
      }

      return retVal;
    }
    #region Private Functions

    /// <summary>
    /// Gets a string - checks if the element exists first.
    /// </summary>
    /// <param name="drow"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    private string GetStringData( DataRow drow, string columnName )
    {
      try
      {
        // The column check avoids the exception DataRow throws for an unknown column name, and the
        // null check avoids reading DBNull.
        if ( drow.Table.Columns.Contains( columnName ) && false == drow.IsNull( columnName ) )
        {
          // Uses the value's ToString, so numbers, booleans and dates also come back as text.
          return drow[columnName].ToString();
        }
      }
      catch
      {
        // do nothing
      }

      // Empty string covers a missing column, a null value and any exception alike, so the caller
      // cannot tell these cases apart.
      return string.Empty;
    }

    /// <summary>
    /// Gets a int32 - checks if the element exists first
    /// </summary>
    /// <param name="drow"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    private Int32 GetInt32Data( DataRow drow, string columnName )
    {
      try
      {
        if ( drow.Table.Columns.Contains( columnName ) && false == drow.IsNull( columnName ) )
        {
          // Unboxing needs the exact type, so a value stored as long or short throws here and ends
          // up as -1.
          return (Int32) drow[columnName];
        }
      }
      catch
      {
        // do nothing
      }

      // -1 stands for missing, null or unconvertible; a stored -1 looks the same.
      return -1;
    }

    /// <summary>
    /// get's a boolean - checks if the element exists first.
    /// </summary>
    /// <param name="drow"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    private bool GetBoolData( DataRow drow, string columnName )
    {
      try
      {
        if ( drow.Table.Columns.Contains( columnName ) && false == drow.IsNull( columnName ) )
        {
          // Unboxing needs a stored bool; any other type falls into the catch.
          return (bool) drow[columnName];
        }
      }
      catch
      {
        // do nothing
      }

      // False for a missing column, a null value or a wrong type.
      return false;
    }

    /// <summary>
    /// get's a datetime - checks if the element exists first.
    /// </summary>
    /// <param name="drow"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    private DateTime GetDateTimeData( DataRow drow, string columnName )
    {
      try
      {
        if ( drow.Table.Columns.Contains( columnName ) && false == drow.IsNull( columnName ) )
        {
          // Unboxing needs a stored DateTime; other types fall into the catch.
          return (DateTime) drow[columnName];
        }
      }
      catch
      {
        // do nothing
      }

      // DateTime.MinValue for a missing column, a null value or a wrong type, the same fallback
      // the other loaders use for an absent activation date.
      return DateTime.MinValue;
    }

    /// <summary>
    /// Search for affiliate in the list.
    /// </summary>
    /// <param name="affiliateID"></param>
    /// <returns></returns>
    public QlmUserGroup FindAffiliate( string affiliateID )
    {
      // The argument is trimmed but the list entries are not, so an entry stored with trailing
      // spaces will not match.
      affiliateID = affiliateID.Trim();
      foreach ( QlmUserGroup affiliate in userGroupList )
      {
        // Comparison ignores case, so "ab" finds "AB"; the first match in list order is returned.
        if ( 0 == string.Compare( affiliateID, affiliate.AffiliateID, true ) )
        {
          return affiliate;
        }
      }

      // Null when no entry matches or the list is empty.
      return null;
    }

    /// <summary>
    /// Search for ID in the list.
    /// </summary>
    /// <param name="affiliateID"></param>
    /// <returns></returns>
    public QlmUserGroup FindAffiliateByID( string affiliateID )
    {
      // Unlike FindAffiliate, the argument is not trimmed and matching is left entirely to
      // WildCaseStringCompare, with the list entry's ID passed first.
      foreach ( QlmUserGroup affiliate in userGroupList )
      {
        if ( true == nCommon.Global.WildCaseStringCompare( affiliate.AffiliateID, affiliateID ) )
        {
          return affiliate;
        }
      }

      return null;
    }

    /// <summary>
    /// Checks if all data in the list is empty.
    /// </summary>
    /// <returns></returns>
    public bool AreAllSearchesEmpty()
    {
      // Only DefaultCC is examined; the first group with a non-empty DefaultCC ends the search
      // with false.
      foreach ( QlmUserGroup affiliate in userGroupList )
      {
        if ( false == string.IsNullOrEmpty( affiliate.DefaultCC ) )
        {
          return false;
        }
      }
      // An empty list also gives true.
      return true;
    }

    /// <summary>
    /// Controls logging messages in the windows log.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="eventID"></param>
    /// <param name="type"></param>
    /// <param name="category"></param>
    /// <param name="user"></param>
    /// <param name="details"></param>
    public void LogEvent( string source, int eventID, QlmApp.EventType type, string category, string user, string details )
    {
      try
      {
        // The event type's numeric value is used as a bit mask. With loggingLevel 3, a type whose
        // value is 2 passes since 3 & 2 is 2, while a type whose value is 4 is dropped since 3 & 4
        // is 0.
        int testLoggingLevel = (Int32) type;

        // Test to see if we wanted to log this level of messages
        if ( ( loggingLevel & testLoggingLevel ) != testLoggingLevel )
        {
          return;
        }

        // A new adapter is created for each event, using the context's connection string when it
        // has one.
        EventLogTableAdapter eventLogTableAdapter = new EventLogTableAdapter();

        if ( null != this.qlmContext )
        {
          if ( false == string.IsNullOrEmpty( this.qlmContext.ECDbConnectionString ) )
          {
            eventLogTableAdapter.Connection.ConnectionString = this.qlmContext.ECDbConnectionString;
          }
        }

        // An empty user name is replaced by QlmRes.RID_SYSTEM so that every row has a user.
        if ( string.IsNullOrEmpty( user ) )
        {
          user = QlmRes.RID_SYSTEM;
        }

        // The time is taken from DateTime.Now, so rows hold local server time. A null details
        // string throws at Trim and, like any database error, is swallowed by the catch below so
        // logging never breaks the caller.
        eventLogTableAdapter.DbInsert( source, eventID, (short) type, DateTime.Now, category, user, details.Trim() );
      }

      catch
      {
        // we do nothing, but just continue the processing
      }
    }


    /// <summary>
    /// Controls logging messages in the windows log.
    /// </summary>
    /// <param name="sqlConnectionString"></param>
    /// <param name="source"></param>
    /// <param name="eventID"></param>
    /// <param name="type"></param>
    /// <param name="category"></param>
    /// <param name="user"></param>
    /// <param name="details"></param>
    static public void LogEvent( string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details )
    {
      try
      {
        // Static version for callers without a manager instance; it still filters on the shared
        // static loggingLevel, set by the last manager constructed with a context.
        int testLoggingLevel = (Int32) type;

        // Test to see if we wanted to log this level of messages
        if ( ( loggingLevel & testLoggingLevel ) != testLoggingLevel )
        {
          return;
        }

        EventLogTableAdapter eventLogTableAdapter = new EventLogTableAdapter();
        // The given connection string is always applied, even an empty one, unlike the instance
        // overload which keeps the adapter's own string in that case.
        eventLogTableAdapter.Connection.ConnectionString = sqlConnectionString;

        if ( string.IsNullOrEmpty( user ) )
        {
          user = QlmRes.RID_SYSTEM;
        }

        // Same insert as the instance overload; any failure is swallowed.
        eventLogTableAdapter.DbInsert( source, eventID, (short) type, DateTime.Now, category, user, details.Trim() );
      }
      catch
      {
        // we do nothing, but just continue the processing
      }
    }

    /// <summary>
    /// The qlmContext parameter hides the field of the same name; callers here pass the field
    /// itself.
    /// </summary>
    private void SendServerAuditTrail( QlmAuditTrailMgr auditTrailMgr, QlmContext qlmContext, string info, QlmAuditTrailMgr.EAuditTrailIdentifier eventType )
    {
      try
      {
        // The enum member's name, with underscores turned into dots, is the description:
        // Server_UserGroup_Added becomes "Server.UserGroup.Added".
        string description = eventType.ToString().Replace( '_', '.' );

        // The enum value is sent as the event ID alongside the computer name that nCommon.Global
        // derives from the context. Every exception, including a null auditTrailMgr, is caught and
        // ignored, so a failed audit entry never undoes or stops the database change that caused
        // it.
        auditTrailMgr.InsertServerRow( (int) eventType, description, info, nCommon.Global.GetLicensingServerComputerName( qlmContext ) );
      }
      catch ( Exception )
      {
      }
    }
    #endregion
  } // QlmUserGroupMgr
} // namespace
