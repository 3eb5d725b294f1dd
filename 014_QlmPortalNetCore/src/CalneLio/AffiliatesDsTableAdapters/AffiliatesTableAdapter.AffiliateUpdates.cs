/*
 * Writes affiliate settings and issued-key counters to the database through the OleDb commands
 * held in the adapter's CommandCollection. Each of the four update methods takes the same path. It
 * picks a command by an index from IntPool.GetInt32 and copies every argument into a parameter
 * slot found the same way, turning a null string or an empty Nullable into DBNull.Value. It then
 * runs the command with ExecuteNonQuery and returns the affected-row count. Required arguments
 * that are null throw ArgumentNullException before the connection is opened. A connection that was
 * closed beforehand is opened for the call and closed again afterwards, so a caller can keep one
 * connection open across several calls.
 */
namespace CalneLio.AffiliatesDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// DebuggerNonUserCode makes the debugger step over this method, and DataObjectMethod lists
        /// it for data-source designers as an Update operation that is not the default one.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAffiliateDefinition(string AffiliateID, string AffiliateName, global::System.Nullable<long> MaxEvalKeysPerComputerID, global::System.Nullable<long> MaxPermKeysPerComputerID, global::System.Nullable<long> MaxTotalKeys, string Products, global::System.Nullable<bool> CanCreateKeys, global::System.Nullable<bool> CanActivateKeys, global::System.Nullable<bool> CanReleaseKeys, global::System.Nullable<bool> CanDeleteKeys, global::System.Nullable<bool> CanRenewSubscription, global::System.Nullable<bool> CanCreateCustomers, global::System.Nullable<bool> CanDeleteCustomers, global::System.Nullable<bool> CanExportKeys, global::System.Nullable<long> MaxActivationsPerKey, global::System.Nullable<bool> CanSetExpiryDuration, global::System.Nullable<long> DefaultExpiryDuration, global::System.Nullable<bool> CanSetExpiryDate, global::System.Nullable<bool> CanSetMaintenancePlan, global::System.Nullable<long> DefaultMaintenancePlan, global::System.Nullable<bool> CanSetGenericLicense, global::System.Nullable<bool> CanRevokeKeys, global::System.Nullable<bool> CanSeeAllData, global::System.Nullable<bool> CanEditLicense, global::System.Nullable<bool> MaintenancePlanEnabledByDefault, global::System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, global::System.Nullable<long> MaxPermKeys, global::System.Nullable<long> MaxTrialKeys, global::System.Nullable<long> MinTrialDuration, global::System.Nullable<long> MaxTrialDuration, global::System.Nullable<long> MaxActivationsInKey, global::System.Nullable<long> MaxKeysPerCustomer, global::System.Nullable<bool> CanSetFloatingSeats, global::System.Nullable<bool> CanSetFeatures, global::System.Nullable<bool> CanSetProductProperties, global::System.Nullable<System.DateTime> MaxExpiryDate, global::System.Nullable<long> MaxSubscriptionKeys, global::System.Nullable<int> CustomerID, global::System.Nullable<bool> CanViewAnalytics, global::System.Nullable<bool> CanSeeAllOrganizations, global::System.Nullable<bool> CanLoginToMobileApp, global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_Param45) {
            // The command is chosen by the index IntPool.GetInt32 returns for key 119, and every
            // parameter below is addressed the same way, so the real position of each slot is
            // whatever IntPool yields for its key.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(119)];
            // Checked first, so a null AffiliateID throws before any parameter is written or the
            // connection is touched.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                // The cast boxes the string as object, the type OleDbParameter.Value takes.
                command.Parameters[IntPool.GetInt32(0)].Value = ((object)(AffiliateID));
            }
            // Reference-type arguments are tested for null directly. A null is replaced with
            // DBNull.Value because ADO.NET expects DBNull.Value, not a C# null, to stand for a
            // database NULL.
            if ((AffiliateName == null)) {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else {
                // OleDb binds parameters by their position in the Parameters collection, so the
                // index IntPool yields here must line up with the matching placeholder in the
                // command text.
                command.Parameters[IntPool.GetInt32(1)].Value = ((object)(AffiliateName));
            }
            // MaxEvalKeysPerComputerID is long?. When HasValue is true the unwrapped long is sent,
            // so 3 goes out as a boxed 3L; when it is false, DBNull.Value is sent.
            if ((MaxEvalKeysPerComputerID.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(4)].Value = ((object)(MaxEvalKeysPerComputerID.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            if ((MaxPermKeysPerComputerID.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(7)].Value = ((object)(MaxPermKeysPerComputerID.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            // MaxTotalKeys follows the same long? rule. A value of 0 counts as a real value and is
            // sent as 0, not as DBNull.Value.
            if ((MaxTotalKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(8)].Value = ((object)(MaxTotalKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            // Products is a string, so only null becomes DBNull.Value; any other string, an empty
            // one included, is passed through unchanged.
            if ((Products == null)) {
                command.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(6)].Value = ((object)(Products));
            }
            // The permission flags from here on are bool?. True and false are sent as boxed bools,
            // so false is an explicit value while null sends DBNull.Value, giving each flag three
            // possible parameter values.
            if ((CanCreateKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(36)].Value = ((object)(CanCreateKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(37)].Value = ((object)(CanActivateKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(26)].Value = ((object)(CanReleaseKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            // Parameter keys do not follow argument order. CanDeleteKeys uses key 142 while the
            // flag before it used 26, so an argument that is added or moved needs the key of its
            // intended slot, not its neighbour's.
            if ((CanDeleteKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(142)].Value = ((object)(CanDeleteKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(141)].Value = ((object)(CanRenewSubscription.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(147)].Value = ((object)(CanCreateCustomers.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(147)].Value = global::System.DBNull.Value;
            }
            // CanDeleteCustomers uses key 119, the same key that picked the command at the top.
            // The two lookups index different collections: one of commands, the other of this
            // command's parameters.
            if ((CanDeleteCustomers.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(119)].Value = ((object)(CanDeleteCustomers.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(119)].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(139)].Value = ((object)(CanExportKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(139)].Value = global::System.DBNull.Value;
            }
            // MaxActivationsPerKey switches back to long?, and an unset value becomes DBNull.Value
            // just as with the flags.
            if ((MaxActivationsPerKey.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(638)].Value = ((object)(MaxActivationsPerKey.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(271)].Value = ((object)(CanSetExpiryDuration.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(271)].Value = global::System.DBNull.Value;
            }
            // DefaultExpiryDuration pairs with CanSetExpiryDuration above but is written
            // independently, so a duration passed alongside a false flag is still sent.
            if ((DefaultExpiryDuration.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(705)].Value = ((object)(DefaultExpiryDuration.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(245)].Value = ((object)(CanSetExpiryDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(245)].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(509)].Value = ((object)(CanSetMaintenancePlan.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
            }
            // DefaultMaintenancePlan is a long? like the other numeric settings. It is written
            // whatever CanSetMaintenancePlan holds, so both values reach the command together.
            if ((DefaultMaintenancePlan.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(140)].Value = ((object)(DefaultMaintenancePlan.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(140)].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(148)].Value = ((object)(CanSetGenericLicense.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(169)].Value = ((object)(CanRevokeKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(169)].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(260)].Value = ((object)(CanSeeAllData.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(260)].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(254)].Value = ((object)(CanEditLicense.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(254)].Value = global::System.DBNull.Value;
            }
            // MaintenancePlanEnabledByDefault is another bool?; null sends DBNull.Value, not
            // false.
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(146)].Value = ((object)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(146)].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(25)].Value = ((object)(CanSendMail.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(25)].Value = global::System.DBNull.Value;
            }
            // Searches and EmailTemplates are strings and follow the same null-to-DBNull rule as
            // AffiliateName and Products.
            if ((Searches == null)) {
                command.Parameters[IntPool.GetInt32(170)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(170)].Value = ((object)(Searches));
            }
            if ((EmailTemplates == null)) {
                command.Parameters[IntPool.GetInt32(327)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(327)].Value = ((object)(EmailTemplates));
            }
            // MaxPermKeys and MaxTrialKeys, which follow, are limits passed through as given, with
            // no comparison against MaxTotalKeys in this method.
            if ((MaxPermKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(653)].Value = ((object)(MaxPermKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(161)].Value = ((object)(MaxTrialKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(161)].Value = global::System.DBNull.Value;
            }
            // MinTrialDuration and MaxTrialDuration are not compared here; for example, 30 and 10
            // are both passed through unchanged.
            if ((MinTrialDuration.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(23)].Value = ((object)(MinTrialDuration.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(23)].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialDuration.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(221)].Value = ((object)(MaxTrialDuration.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(221)].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsInKey.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(29)].Value = ((object)(MaxActivationsInKey.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(29)].Value = global::System.DBNull.Value;
            }
            if ((MaxKeysPerCustomer.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(171)].Value = ((object)(MaxKeysPerCustomer.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(171)].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(502)].Value = ((object)(CanSetFloatingSeats.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(502)].Value = global::System.DBNull.Value;
            }
            if ((CanSetFeatures.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(27)].Value = ((object)(CanSetFeatures.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(27)].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(124)].Value = ((object)(CanSetProductProperties.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(124)].Value = global::System.DBNull.Value;
            }
            // MaxExpiryDate is DateTime?. The DateTime is boxed with its full date and time, and
            // this method does no conversion to the database's date form.
            if ((MaxExpiryDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(168)].Value = ((object)(MaxExpiryDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(168)].Value = global::System.DBNull.Value;
            }
            if ((MaxSubscriptionKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(14)].Value = ((object)(MaxSubscriptionKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(14)].Value = global::System.DBNull.Value;
            }
            // CustomerID is int?, unlike the long? limits, so the boxed value is an Int32.
            if ((CustomerID.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(238)].Value = ((object)(CustomerID.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(238)].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(31)].Value = ((object)(CanViewAnalytics.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(31)].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(475)].Value = ((object)(CanSeeAllOrganizations.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(475)].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(121)].Value = ((object)(CanLoginToMobileApp.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(121)].Value = global::System.DBNull.Value;
            }
            // This is the last optional flag; only the mandatory Original_Param45 remains after
            // it.
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(179)].Value = ((object)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(179)].Value = global::System.DBNull.Value;
            }
            // Original_Param45 is checked last, so when it is null the exception comes after every
            // earlier parameter value has already been assigned to the command, although the
            // command never runs.
            if ((Original_Param45 == null)) {
                throw new global::System.ArgumentNullException("Original_Param45");
            }
            else {
                command.Parameters[IntPool.GetInt32(47)].Value = ((object)(Original_Param45));
            }
            // Records the state before opening so the finally block can tell whether this call
            // opened the connection.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // Tests the Open bit rather than equality, so any state that includes Open counts as
            // already open and the connection is used as it is.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Opening happens only here, so a connection the caller opened stays under the
                // caller's control.
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the statement affected; 0 means it
                // changed no rows.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Closes only when the connection started as Closed. Doing this in finally means
                // an exception from ExecuteNonQuery still closes a connection this call opened,
                // while a connection that was already open is left open.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // The affected-row count is returned as is; the method does not check it against an
            // expected value.
            return returnValue;
        }
        
        /// <summary>
        /// Same attributes as above: the debugger steps over the method, and designers see an
        /// Update operation that is not the default.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumPermKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumPermKeysIssued, string Original_AffiliateID) {
            // The command is chosen by key 139. Parameter keys 0, 1 and 4 are the same in all
            // three counter updates.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(139)];
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(0)].Value = ((object)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((NumPermKeysIssued.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(1)].Value = ((object)(NumPermKeysIssued.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // A null Original_AffiliateID throws, but only after both counter slots have been
            // filled.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[IntPool.GetInt32(4)].Value = ((object)(Original_AffiliateID));
            }
            // Uses the same open-if-needed, close-only-if-opened-here pattern as
            // UpdateAffiliateDefinition.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The row count from ExecuteNonQuery is the method's result.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Attributes match the other update methods.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumSubscriptionKeysIssued(global::System.Nullable<int> NumKeysIssued, global::System.Nullable<int> NumSubscriptionKeysIssued, string Original_AffiliateID) {
            // The command is chosen by key 638; the parameter keys below match the other counter
            // updates.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(638)];
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(0)].Value = ((object)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // A null NumSubscriptionKeysIssued sends DBNull.Value, the same as the total counter.
            if ((NumSubscriptionKeysIssued.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(1)].Value = ((object)(NumSubscriptionKeysIssued.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // Original_AffiliateID is required here too, and a null throws before the connection
            // is opened.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[IntPool.GetInt32(4)].Value = ((object)(Original_AffiliateID));
            }
            // Connection handling matches the methods above: the connection is opened only if
            // needed and closed only if it started closed.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the affected-row count, which is 0 if the statement changed nothing.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Attributes match the other update methods.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumTrialKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumTrialKeysIssued, string Original_AffiliateID) {
            // The command is chosen by key 271.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(271)];
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(0)].Value = ((object)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // NumTrialKeysIssued goes to the slot for key 1; null sends DBNull.Value.
            if ((NumTrialKeysIssued.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(1)].Value = ((object)(NumTrialKeysIssued.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            // A null Original_AffiliateID throws after both counters have been assigned but before
            // anything runs.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[IntPool.GetInt32(4)].Value = ((object)(Original_AffiliateID));
            }
            // The previous state decides whether the finally block closes the connection.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The affected-row count from ExecuteNonQuery is kept for the return.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was Closed before the call is closed; an open one stays
                // open for the caller.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // Passes the row count back unchanged.
            return returnValue;
        }
    }
}
