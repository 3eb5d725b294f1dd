/*
 * Writes affiliate records back to the database through OleDb commands stored in one shared array
 * that is built on first use. Each update method picks one command by a fixed index (12 through
 * 15) and copies its arguments into that command's parameters by position, turning a null argument
 * into DBNull. It then runs the command with ExecuteNonQuery and returns the affected-row count.
 * One method rewrites a whole affiliate definition; the other three each set a total issued-key
 * count along with a count for one kind of key: permanent, subscription or trial. All four handle
 * the connection the same way: open it only if it is not already open, and afterwards close it
 * only if it started out closed.
 */
namespace CustomerDataLib.AffiliatesDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Builds the command array on first access by calling InitCommandCollection, then returns
        /// that same array on every later access. Every update method below therefore reuses the
        /// same command objects, and parameter values from one call stay on them until the next
        /// call overwrites them.
        /// </summary>
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                // A null backing field is the only signal that the array has not been built yet,
                // so building it happens once per adapter instance unless the field is cleared
                // again.
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                // Returns the cached array itself, not a copy, so a caller that indexes it changes
                // the live command objects.
                return this._commandCollection;
            }
        }
        
        /// <summary>
        /// Rewrites one affiliate's full set of limits, permissions and settings with command 12
        /// and returns the number of rows the database reports as changed. A result of 0 means no
        /// row matched the key given in the last argument. The 45 arguments map in order onto
        /// parameter slots 0 through 44. OleDb binds parameters by position rather than by name, so
        /// the argument order must match the parameter order of command 12 exactly.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAffiliateDefinition(string AffiliateID, string AffiliateName, global::System.Nullable<long> MaxEvalKeysPerComputerID, global::System.Nullable<long> MaxPermKeysPerComputerID, global::System.Nullable<long> MaxTotalKeys, string Products, global::System.Nullable<bool> CanCreateKeys, global::System.Nullable<bool> CanActivateKeys, global::System.Nullable<bool> CanReleaseKeys, global::System.Nullable<bool> CanDeleteKeys, global::System.Nullable<bool> CanRenewSubscription, global::System.Nullable<bool> CanCreateCustomers, global::System.Nullable<bool> CanDeleteCustomers, global::System.Nullable<bool> CanExportKeys, global::System.Nullable<long> MaxActivationsPerKey, global::System.Nullable<bool> CanSetExpiryDuration, global::System.Nullable<long> DefaultExpiryDuration, global::System.Nullable<bool> CanSetExpiryDate, global::System.Nullable<bool> CanSetMaintenancePlan, global::System.Nullable<long> DefaultMaintenancePlan, global::System.Nullable<bool> CanSetGenericLicense, global::System.Nullable<bool> CanRevokeKeys, global::System.Nullable<bool> CanSeeAllData, global::System.Nullable<bool> CanEditLicense, global::System.Nullable<bool> MaintenancePlanEnabledByDefault, global::System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, global::System.Nullable<long> MaxPermKeys, global::System.Nullable<long> MaxTrialKeys, global::System.Nullable<long> MinTrialDuration, global::System.Nullable<long> MaxTrialDuration, global::System.Nullable<long> MaxActivationsInKey, global::System.Nullable<long> MaxKeysPerCustomer, global::System.Nullable<bool> CanSetFloatingSeats, global::System.Nullable<bool> CanSetFeatures, global::System.Nullable<bool> CanSetProductProperties, global::System.Nullable<System.DateTime> MaxExpiryDate, global::System.Nullable<long> MaxSubscriptionKeys, global::System.Nullable<int> CustomerID, global::System.Nullable<bool> CanViewAnalytics, global::System.Nullable<bool> CanSeeAllOrganizations, global::System.Nullable<bool> CanLoginToMobileApp, global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_Param45) {
            // Index 12 is fixed; if the command array is rebuilt in a different order, this method
            // will fill and run the wrong command.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[12];
            // AffiliateID is the one leading argument that may not be null. A null throws
            // ArgumentNullException before any parameter is touched or any connection is opened.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                command.Parameters[0].Value = ((object)(AffiliateID));
            }
            // Optional string columns take a different route from AffiliateID: null becomes
            // DBNull.Value, so the column is written as SQL NULL rather than the call being
            // rejected.
            if ((AffiliateName == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((object)(AffiliateName));
            }
            // Each Nullable argument follows one rule. With a value, the unwrapped value is boxed
            // into the slot; with no value, DBNull.Value goes in. For example,
            // MaxEvalKeysPerComputerID = 5 stores a boxed long 5 in slot 2, and
            // MaxEvalKeysPerComputerID = null stores DBNull, which writes NULL.
            if ((MaxEvalKeysPerComputerID.HasValue == true)) {
                command.Parameters[2].Value = ((object)(MaxEvalKeysPerComputerID.Value));
            }
            else {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((MaxPermKeysPerComputerID.HasValue == true)) {
                command.Parameters[3].Value = ((object)(MaxPermKeysPerComputerID.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((MaxTotalKeys.HasValue == true)) {
                command.Parameters[4].Value = ((object)(MaxTotalKeys.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((Products == null)) {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[5].Value = ((object)(Products));
            }
            // Permission flags are three-valued. True and false are stored as boxed bools, and a
            // missing value writes NULL, so callers must pass an explicit false if they do not
            // want the column left NULL.
            if ((CanCreateKeys.HasValue == true)) {
                command.Parameters[6].Value = ((object)(CanCreateKeys.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                command.Parameters[7].Value = ((object)(CanActivateKeys.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                command.Parameters[8].Value = ((object)(CanReleaseKeys.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true)) {
                command.Parameters[9].Value = ((object)(CanDeleteKeys.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                command.Parameters[10].Value = ((object)(CanRenewSubscription.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                command.Parameters[11].Value = ((object)(CanCreateCustomers.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true)) {
                command.Parameters[12].Value = ((object)(CanDeleteCustomers.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                command.Parameters[13].Value = ((object)(CanExportKeys.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            // The long limits are boxed as Int64, so the provider sees a 64-bit value whatever the
            // column type is declared as.
            if ((MaxActivationsPerKey.HasValue == true)) {
                command.Parameters[14].Value = ((object)(MaxActivationsPerKey.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                command.Parameters[15].Value = ((object)(CanSetExpiryDuration.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((DefaultExpiryDuration.HasValue == true)) {
                command.Parameters[16].Value = ((object)(DefaultExpiryDuration.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                command.Parameters[17].Value = ((object)(CanSetExpiryDate.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                command.Parameters[18].Value = ((object)(CanSetMaintenancePlan.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((DefaultMaintenancePlan.HasValue == true)) {
                command.Parameters[19].Value = ((object)(DefaultMaintenancePlan.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                command.Parameters[20].Value = ((object)(CanSetGenericLicense.Value));
            }
            else {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true)) {
                command.Parameters[21].Value = ((object)(CanRevokeKeys.Value));
            }
            else {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                command.Parameters[22].Value = ((object)(CanSeeAllData.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                command.Parameters[23].Value = ((object)(CanEditLicense.Value));
            }
            else {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                command.Parameters[24].Value = ((object)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                command.Parameters[25].Value = ((object)(CanSendMail.Value));
            }
            else {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            // Searches and EmailTemplates are free strings passed through unchanged. An empty
            // string is stored as an empty string; only null becomes NULL.
            if ((Searches == null)) {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[26].Value = ((object)(Searches));
            }
            if ((EmailTemplates == null)) {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[27].Value = ((object)(EmailTemplates));
            }
            if ((MaxPermKeys.HasValue == true)) {
                command.Parameters[28].Value = ((object)(MaxPermKeys.Value));
            }
            else {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialKeys.HasValue == true)) {
                command.Parameters[29].Value = ((object)(MaxTrialKeys.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((MinTrialDuration.HasValue == true)) {
                command.Parameters[30].Value = ((object)(MinTrialDuration.Value));
            }
            else {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialDuration.HasValue == true)) {
                command.Parameters[31].Value = ((object)(MaxTrialDuration.Value));
            }
            else {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsInKey.HasValue == true)) {
                command.Parameters[32].Value = ((object)(MaxActivationsInKey.Value));
            }
            else {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((MaxKeysPerCustomer.HasValue == true)) {
                command.Parameters[33].Value = ((object)(MaxKeysPerCustomer.Value));
            }
            else {
                command.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true)) {
                command.Parameters[34].Value = ((object)(CanSetFloatingSeats.Value));
            }
            else {
                command.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((CanSetFeatures.HasValue == true)) {
                command.Parameters[35].Value = ((object)(CanSetFeatures.Value));
            }
            else {
                command.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                command.Parameters[36].Value = ((object)(CanSetProductProperties.Value));
            }
            else {
                command.Parameters[36].Value = global::System.DBNull.Value;
            }
            // MaxExpiryDate is stored as a boxed DateTime when present. No check is made against
            // the other duration arguments here.
            if ((MaxExpiryDate.HasValue == true)) {
                command.Parameters[37].Value = ((object)(MaxExpiryDate.Value));
            }
            else {
                command.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((MaxSubscriptionKeys.HasValue == true)) {
                command.Parameters[38].Value = ((object)(MaxSubscriptionKeys.Value));
            }
            else {
                command.Parameters[38].Value = global::System.DBNull.Value;
            }
            // CustomerID is the only Nullable<int> argument in this method, so slot 39 holds a
            // boxed Int32 rather than the Int64 used for the other numeric limits.
            if ((CustomerID.HasValue == true)) {
                command.Parameters[39].Value = ((object)(CustomerID.Value));
            }
            else {
                command.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                command.Parameters[40].Value = ((object)(CanViewAnalytics.Value));
            }
            else {
                command.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                command.Parameters[41].Value = ((object)(CanSeeAllOrganizations.Value));
            }
            else {
                command.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                command.Parameters[42].Value = ((object)(CanLoginToMobileApp.Value));
            }
            else {
                command.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                command.Parameters[43].Value = ((object)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                command.Parameters[43].Value = global::System.DBNull.Value;
            }
            // The final argument fills slot 44, the forty-fifth parameter. Like AffiliateID it is
            // mandatory, and a null throws ArgumentNullException after slots 0 through 43 have
            // already been written.
            if ((Original_Param45 == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[44].Value = ((object)(Original_Param45));
            }
            // The state is recorded before anything is opened, so the finally block can tell a
            // connection this method opened apart from one the caller already had open.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
            // an equality check. Closed (value 0) masked with Open gives 0, which leads to Open()
            // being called. A state that already includes the Open bit leaves the connection as it
            // is.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the statement affected. Any database
                // error propagates out of the method after the finally block has run.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Only an exact Closed starting state causes a close. A connection that arrived
                // open is left open for the caller, even if the command threw.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Sets the total issued-key count and the permanent-key count for one affiliate with
        /// command 13 and returns the affected-row count. The two counts are written as given and
        /// are not checked against each other, so a caller incrementing them must read the current
        /// values first and pass both new totals.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumPermKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumPermKeysIssued, string Original_AffiliateID) {
            // Command 13 expects exactly three positional parameters, in this order: total count,
            // permanent count, affiliate key.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[13];
            // A null count writes NULL rather than zero. For example, NumKeysIssued = null and
            // NumPermKeysIssued = 3 store DBNull in slot 0 and a boxed long 3 in slot 1.
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[0].Value = ((object)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumPermKeysIssued.HasValue == true)) {
                command.Parameters[1].Value = ((object)(NumPermKeysIssued.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            // The affiliate key is mandatory. A null throws before the connection is touched, but
            // only after slots 0 and 1 have been filled on the shared command.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[2].Value = ((object)(Original_AffiliateID));
            }
            // Uses the same open-if-needed, close-if-it-was-closed handling as the definition
            // update, so calls may run on a connection the caller keeps open.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // A result of 0 means no affiliate row matched Original_AffiliateID, and no
                // exception is raised in that case.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Restores the caller's connection state on both success and failure.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Sets the total issued-key count and the subscription-key count with command 14 and
        /// returns the affected-row count. Unlike the permanent and trial variants, both counts
        /// here are Nullable&lt;int&gt;.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumSubscriptionKeysIssued(global::System.Nullable<int> NumKeysIssued, global::System.Nullable<int> NumSubscriptionKeysIssued, string Original_AffiliateID) {
            // Command 14 takes the same three positional slots as command 13: total count,
            // subscription count, affiliate key.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[14];
            // Values are boxed as Int32 here, so a count above 2,147,483,647 cannot be passed
            // through this method, while the long-based siblings accept it.
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[0].Value = ((object)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumSubscriptionKeysIssued.HasValue == true)) {
                command.Parameters[1].Value = ((object)(NumSubscriptionKeysIssued.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            // A null key throws ArgumentNullException after slots 0 and 1 have already been
            // assigned.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[2].Value = ((object)(Original_AffiliateID));
            }
            // The starting state is recorded so that only a connection opened here is closed
            // again.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the provider's affected-row count, normally 1 when the key matches a
                // single affiliate and 0 when it matches none.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Closing happens in finally, so an exception from ExecuteNonQuery does not leave
                // a connection open that this method opened.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Sets the total issued-key count and the trial-key count with command 15 and returns the
        /// affected-row count. The shape matches UpdateNumPermKeysIssued, with long counts and a
        /// mandatory affiliate key.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumTrialKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumTrialKeysIssued, string Original_AffiliateID) {
            // Command 15 must declare its parameters in the order total count, trial count,
            // affiliate key, because they are matched by position.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[15];
            // A missing total writes NULL instead of leaving the stored total unchanged, so
            // callers that only want to change the trial count must still pass the current total.
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[0].Value = ((object)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumTrialKeysIssued.HasValue == true)) {
                command.Parameters[1].Value = ((object)(NumTrialKeysIssued.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            // A null key is rejected with ArgumentNullException before the connection is opened.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[2].Value = ((object)(Original_AffiliateID));
            }
            // The same connection-state capture is used as in the sibling methods, so all four
            // methods behave the same on an open or a closed connection.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The affected-row count returned here is the method's only result; no updated
                // values are read back.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // A connection that arrived open stays open after the call for the caller to
                // close.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
