/*
 * Binds caller-supplied values to three OleDb commands taken from fixed slots of the adapter's
 * CommandCollection and runs each as a non-query, returning what ExecuteNonQuery reports.
 * UpdateAffiliateDefinition fills 45 positional parameters, while UpdateNumPermKeysIssued and
 * UpdateNumSubscriptionKeysIssued each fill three, the last being the affiliate identifier. Every
 * method follows the same order: take the command, copy each argument into its parameter slot with
 * missing values turned into DBNull.Value, reject null in the required string arguments with
 * ArgumentNullException, open the shared connection only if it is not already open, execute, and
 * close it afterwards only if it had been closed. The commands and their connection are adapter
 * state shared between calls, so parameter values stay on a command until the next call overwrites
 * them.
 */
#pragma warning disable 1591

namespace CalneLio.AffiliatesDsTableAdapters {
    
    
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Copies 44 settings plus Original_Param45 into command 12 and executes it, returning the
        /// ExecuteNonQuery result, which for an update statement is the number of rows affected (0
        /// when nothing matched). Every one of the 45 slots always receives a value, and arguments
        /// without a value become database NULL. A caller that wants to change only a few settings
        /// must therefore pass the current values for all the others.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAffiliateDefinition(string AffiliateID, string AffiliateName, global::System.Nullable<long> MaxEvalKeysPerComputerID, global::System.Nullable<long> MaxPermKeysPerComputerID, global::System.Nullable<long> MaxTotalKeys, string Products, global::System.Nullable<bool> CanCreateKeys, global::System.Nullable<bool> CanActivateKeys, global::System.Nullable<bool> CanReleaseKeys, global::System.Nullable<bool> CanDeleteKeys, global::System.Nullable<bool> CanRenewSubscription, global::System.Nullable<bool> CanCreateCustomers, global::System.Nullable<bool> CanDeleteCustomers, global::System.Nullable<bool> CanExportKeys, global::System.Nullable<long> MaxActivationsPerKey, global::System.Nullable<bool> CanSetExpiryDuration, global::System.Nullable<long> DefaultExpiryDuration, global::System.Nullable<bool> CanSetExpiryDate, global::System.Nullable<bool> CanSetMaintenancePlan, global::System.Nullable<long> DefaultMaintenancePlan, global::System.Nullable<bool> CanSetGenericLicense, global::System.Nullable<bool> CanRevokeKeys, global::System.Nullable<bool> CanSeeAllData, global::System.Nullable<bool> CanEditLicense, global::System.Nullable<bool> MaintenancePlanEnabledByDefault, global::System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, global::System.Nullable<long> MaxPermKeys, global::System.Nullable<long> MaxTrialKeys, global::System.Nullable<long> MinTrialDuration, global::System.Nullable<long> MaxTrialDuration, global::System.Nullable<long> MaxActivationsInKey, global::System.Nullable<long> MaxKeysPerCustomer, global::System.Nullable<bool> CanSetFloatingSeats, global::System.Nullable<bool> CanSetFeatures, global::System.Nullable<bool> CanSetProductProperties, global::System.Nullable<System.DateTime> MaxExpiryDate, global::System.Nullable<long> MaxSubscriptionKeys, global::System.Nullable<int> CustomerID, global::System.Nullable<bool> CanViewAnalytics, global::System.Nullable<bool> CanSeeAllOrganizations, global::System.Nullable<bool> CanLoginToMobileApp, global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_Param45) {
            
			// default(ConnectionState) is Closed, but this is overwritten from the live connection
			// before the try block, so the default itself is never read.
			System.Data.ConnectionState previousConnectionState = default(global::System.Data.ConnectionState);
            // Index 12 picks this method's command from the shared list. The parameter indices
            // used below must match that command's parameter order, because OleDb binds parameters
            // by position, not by name.
            global::System.Data.OleDb.OleDbCommand command = ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[12]));
            // AffiliateID is checked first, so a null identifier fails with ArgumentNullException
            // before any slot is assigned or any connection work begins.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                command.Parameters[0].Value = ((string)(AffiliateID));
            }
            // String arguments are tested with == null, while the value-type settings below are
            // tested with HasValue. Both map a missing value to DBNull.Value, which is how ADO.NET
            // represents a database NULL in a parameter.
            if ((AffiliateName == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(AffiliateName));
            }
            // Each Nullable<long> limit is unwrapped and boxed as a long. For example,
            // MaxEvalKeysPerComputerID = 5 puts 5 in slot 2, and null sends NULL rather than zero.
            if ((MaxEvalKeysPerComputerID.HasValue == true)) {
                command.Parameters[2].Value = ((long)(MaxEvalKeysPerComputerID.Value));
            }
            else {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((MaxPermKeysPerComputerID.HasValue == true)) {
                command.Parameters[3].Value = ((long)(MaxPermKeysPerComputerID.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((MaxTotalKeys.HasValue == true)) {
                command.Parameters[4].Value = ((long)(MaxTotalKeys.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((Products == null)) {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[5].Value = ((string)(Products));
            }
            // Permission flags follow the same rule. CanCreateKeys = false sends false, while
            // CanCreateKeys = null sends NULL, so the three states stay distinct when they reach
            // the command.
            if ((CanCreateKeys.HasValue == true)) {
                command.Parameters[6].Value = ((bool)(CanCreateKeys.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                command.Parameters[7].Value = ((bool)(CanActivateKeys.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                command.Parameters[8].Value = ((bool)(CanReleaseKeys.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true)) {
                command.Parameters[9].Value = ((bool)(CanDeleteKeys.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                command.Parameters[10].Value = ((bool)(CanRenewSubscription.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                command.Parameters[11].Value = ((bool)(CanCreateCustomers.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true)) {
                command.Parameters[12].Value = ((bool)(CanDeleteCustomers.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                command.Parameters[13].Value = ((bool)(CanExportKeys.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsPerKey.HasValue == true)) {
                command.Parameters[14].Value = ((long)(MaxActivationsPerKey.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                command.Parameters[15].Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((DefaultExpiryDuration.HasValue == true)) {
                command.Parameters[16].Value = ((long)(DefaultExpiryDuration.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                command.Parameters[17].Value = ((bool)(CanSetExpiryDate.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                command.Parameters[18].Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((DefaultMaintenancePlan.HasValue == true)) {
                command.Parameters[19].Value = ((long)(DefaultMaintenancePlan.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                command.Parameters[20].Value = ((bool)(CanSetGenericLicense.Value));
            }
            else {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true)) {
                command.Parameters[21].Value = ((bool)(CanRevokeKeys.Value));
            }
            else {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                command.Parameters[22].Value = ((bool)(CanSeeAllData.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                command.Parameters[23].Value = ((bool)(CanEditLicense.Value));
            }
            else {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                command.Parameters[24].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                command.Parameters[25].Value = ((bool)(CanSendMail.Value));
            }
            else {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            // Searches and EmailTemplates are passed through unchanged. No length or format check
            // is applied here.
            if ((Searches == null)) {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[26].Value = ((string)(Searches));
            }
            if ((EmailTemplates == null)) {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[27].Value = ((string)(EmailTemplates));
            }
            if ((MaxPermKeys.HasValue == true)) {
                command.Parameters[28].Value = ((long)(MaxPermKeys.Value));
            }
            else {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialKeys.HasValue == true)) {
                command.Parameters[29].Value = ((long)(MaxTrialKeys.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((MinTrialDuration.HasValue == true)) {
                command.Parameters[30].Value = ((long)(MinTrialDuration.Value));
            }
            else {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialDuration.HasValue == true)) {
                command.Parameters[31].Value = ((long)(MaxTrialDuration.Value));
            }
            else {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsInKey.HasValue == true)) {
                command.Parameters[32].Value = ((long)(MaxActivationsInKey.Value));
            }
            else {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((MaxKeysPerCustomer.HasValue == true)) {
                command.Parameters[33].Value = ((long)(MaxKeysPerCustomer.Value));
            }
            else {
                command.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true)) {
                command.Parameters[34].Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else {
                command.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((CanSetFeatures.HasValue == true)) {
                command.Parameters[35].Value = ((bool)(CanSetFeatures.Value));
            }
            else {
                command.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                command.Parameters[36].Value = ((bool)(CanSetProductProperties.Value));
            }
            else {
                command.Parameters[36].Value = global::System.DBNull.Value;
            }
            // MaxExpiryDate is bound as a DateTime exactly as given, including its time-of-day
            // part. No range check is done here.
            if ((MaxExpiryDate.HasValue == true)) {
                command.Parameters[37].Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else {
                command.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((MaxSubscriptionKeys.HasValue == true)) {
                command.Parameters[38].Value = ((long)(MaxSubscriptionKeys.Value));
            }
            else {
                command.Parameters[38].Value = global::System.DBNull.Value;
            }
            // CustomerID is the only int argument in this method, while the other numeric settings
            // are long. Each value keeps its own CLR type when boxed into its parameter.
            if ((CustomerID.HasValue == true)) {
                command.Parameters[39].Value = ((int)(CustomerID.Value));
            }
            else {
                command.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                command.Parameters[40].Value = ((bool)(CanViewAnalytics.Value));
            }
            else {
                command.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                command.Parameters[41].Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else {
                command.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                command.Parameters[42].Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else {
                command.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                command.Parameters[43].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                command.Parameters[43].Value = global::System.DBNull.Value;
            }
            // Original_Param45 is checked last, after slots 0 to 43 have already been assigned. A
            // null here throws before execution, but those earlier values stay on the shared
            // command until the next call replaces them.
            if ((Original_Param45 == null)) {
                throw new global::System.ArgumentNullException("Original_Param45");
            }
            else {
                command.Parameters[44].Value = ((string)(Original_Param45));
            }
            // Records the state before any opening so the finally block can restore it. A caller
            // who opened the connection beforehand, for example to share it across several adapter
            // calls, finds it still open afterwards.
            previousConnectionState = command.Connection.State;
            // Tests the Open bit with a mask instead of comparing for equality. A connection
            // reporting Open together with another flag, such as Executing or Fetching, is
            // therefore not opened a second time.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
			// Execution sits inside try/finally so the connection is restored even when
			// ExecuteNonQuery throws. The exception itself still propagates to the caller.
			try {
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
			finally {
                // Closes only when the recorded earlier state was exactly Closed. Any other
                // earlier state leaves the connection as it is now.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
			}
        }
        
        /// <summary>
        /// Passes two issued-key counters for one affiliate through command 13. NumKeysIssued goes
        /// to slot 0, NumPermKeysIssued to slot 1, and Original_AffiliateID, which must not be
        /// null, to slot 2. It returns the ExecuteNonQuery result, where 0 means the statement
        /// touched no row.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumPermKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumPermKeysIssued, string Original_AffiliateID) {

			System.Data.ConnectionState previousConnectionState = default(global::System.Data.ConnectionState);
            // Slot 13 of the shared command list. As with command 12, its parameters are bound by
            // position, so the indices below must follow the command's parameter order.
            global::System.Data.OleDb.OleDbCommand command = ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[13]));
            // A counter without a value is sent as NULL, not as 0, so passing null is not the same
            // as passing a count of zero.
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[0].Value = ((long)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumPermKeysIssued.HasValue == true)) {
                command.Parameters[1].Value = ((long)(NumPermKeysIssued.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            // The identifier is validated after both counters are already bound. A null still
            // throws before the connection is opened or anything executes.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[2].Value = ((string)(Original_AffiliateID));
            }
            // Uses the same connection handling as UpdateAffiliateDefinition: open only when the
            // Open bit is missing, and close in finally only if the connection started out Closed.
            previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
			try {
                // The ExecuteNonQuery result is the only output. This method touches no DataTable
                // or DataRow, so any rows already loaded keep their old counter values until they
                // are reloaded.
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
			finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
			}
        }
        
        /// <summary>
        /// Counterpart of UpdateNumPermKeysIssued for subscription keys, using command 14 and the
        /// same three-slot layout. Its counters are Nullable&lt;int&gt; rather than
        /// Nullable&lt;long&gt;, so a total above Int32.MaxValue (2,147,483,647) cannot be passed
        /// through this method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumSubscriptionKeysIssued(global::System.Nullable<int> NumKeysIssued, global::System.Nullable<int> NumSubscriptionKeysIssued, string Original_AffiliateID) {

			System.Data.ConnectionState previousConnectionState = default(global::System.Data.ConnectionState);
            // Index 14 selects this method's command. Slots 0 and 1 take the counters and slot 2
            // takes the identifier, in that positional order.
            global::System.Data.OleDb.OleDbCommand command = ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[14]));
            // Values are boxed as int here. For example, NumKeysIssued = 12 binds the Int32 value
            // 12 in slot 0, and null binds NULL.
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[0].Value = ((int)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumSubscriptionKeysIssued.HasValue == true)) {
                command.Parameters[1].Value = ((int)(NumSubscriptionKeysIssued.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            // A null identifier throws ArgumentNullException before any database work. The
            // counters set just above stay on the shared command.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                command.Parameters[2].Value = ((string)(Original_AffiliateID));
            }
            // The state is captured before opening so the finally block can tell whether this call
            // was the one that opened the connection.
            previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
			try {
                // The count is returned straight to the caller, and the finally block below still
                // runs before control leaves the method.
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
			finally {
                // Closes only when this call did the opening, matching the two methods above. A
                // connection the caller opened is left open for its further use.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
			}
        }
    }
}

#pragma warning restore 1591
