/*
 * Binds arguments to fixed, pre-built OleDb commands taken by index from CommandCollection and
 * runs them against the affiliates data: one insert, one delete by ID, one delete of all rows, an
 * existence check, a last-ID lookup and two parameterless update statements, plus an Update
 * overload that forwards to another Update overload. Every command method follows the same
 * sequence: fill the positional parameters, remember the connection state, open the connection if
 * needed, execute, and close the connection in a finally block only when it had been closed before
 * the call. This lets a caller that already opened the shared connection run several of these
 * methods in a row without the connection being closed between them.
 */
#pragma warning disable 1591

namespace CustomerDataLib.AffiliatesDsTableAdapters {
    public partial class AffiliatesTableAdapter : System.ComponentModel.Component {
        /// <summary>
        /// Convenience form of Update that takes no separate new key. It returns whatever the other
        /// Update overload returns, normally the number of rows the statement changed. The
        /// DataObjectMethod attribute with true marks this as the default update method for
        /// data-bound controls that discover methods through that attribute.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string AffiliateName, string Products, System.Nullable<bool> CanCreateKeys, System.Nullable<bool> CanActivateKeys, System.Nullable<bool> CanReleaseKeys, System.Nullable<bool> CanDeleteKeys, System.Nullable<bool> CanRenewSubscription, System.Nullable<bool> CanCreateCustomers, System.Nullable<bool> CanDeleteCustomers, System.Nullable<bool> CanExportKeys, System.Nullable<bool> CanSetExpiryDuration, System.Nullable<bool> CanSetExpiryDate, System.Nullable<bool> CanSetMaintenancePlan, System.Nullable<bool> CanSetGenericLicense, System.Nullable<bool> CanRevokeKeys, System.Nullable<bool> CanSeeAllData, System.Nullable<bool> CanEditLicense, System.Nullable<bool> MaintenancePlanEnabledByDefault, System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, System.Nullable<bool> CanSetFeatures, System.Nullable<bool> CanSetProductProperties, System.Nullable<bool> CanSetFloatingSeats, System.Nullable<System.DateTime> MaxExpiryDate, System.Nullable<int> CustomerID, System.Nullable<bool> CanViewAnalytics, System.Nullable<bool> CanSeeAllOrganizations, System.Nullable<bool> CanLoginToMobileApp, System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_AffiliateID, string Original_AffiliateName, System.Nullable<bool> Original_CanCreateKeys, System.Nullable<bool> Original_CanActivateKeys, System.Nullable<bool> Original_CanReleaseKeys, System.Nullable<bool> Original_CanDeleteKeys, System.Nullable<bool> Original_CanRenewSubscription, System.Nullable<bool> Original_CanCreateCustomers, System.Nullable<bool> Original_CanDeleteCustomers, System.Nullable<bool> Original_CanExportKeys, System.Nullable<bool> Original_CanSetExpiryDuration, System.Nullable<bool> Original_CanSetExpiryDate, System.Nullable<bool> Original_CanSetMaintenancePlan, System.Nullable<bool> Original_CanSetGenericLicense, System.Nullable<bool> Original_CanRevokeKeys, System.Nullable<bool> Original_CanSeeAllData, System.Nullable<bool> Original_CanEditLicense, System.Nullable<bool> Original_MaintenancePlanEnabledByDefault, System.Nullable<bool> Original_CanSendMail, System.Nullable<bool> Original_CanSetFeatures, System.Nullable<bool> Original_CanSetProductProperties, System.Nullable<bool> Original_CanSetFloatingSeats, System.Nullable<System.DateTime> Original_MaxExpiryDate, System.Nullable<int> Original_CustomerID, System.Nullable<bool> Original_CanViewAnalytics, System.Nullable<bool> Original_CanSeeAllOrganizations, System.Nullable<bool> Original_CanLoginToMobileApp, System.Nullable<bool> Original_CanAccessLicenseServerEncryptionKeys) {
            // Original_AffiliateID is passed twice: once in the first slot, where a new
            // AffiliateID would go, and again among the original values. The update therefore
            // writes the same ID back and matches the row by that ID, so the key cannot be changed
            // through this overload. The argument order must match the other overload's parameter
            // list exactly, because every argument is positional.
            return this.Update(Original_AffiliateID, AffiliateName, Products, CanCreateKeys, CanActivateKeys, CanReleaseKeys, CanDeleteKeys, CanRenewSubscription, CanCreateCustomers, CanDeleteCustomers, CanExportKeys, CanSetExpiryDuration, CanSetExpiryDate, CanSetMaintenancePlan, CanSetGenericLicense, CanRevokeKeys, CanSeeAllData, CanEditLicense, MaintenancePlanEnabledByDefault, CanSendMail, Searches, EmailTemplates, CanSetFeatures, CanSetProductProperties, CanSetFloatingSeats, MaxExpiryDate, CustomerID, CanViewAnalytics, CanSeeAllOrganizations, CanLoginToMobileApp, CanAccessLicenseServerEncryptionKeys, Original_AffiliateID, Original_AffiliateName, Original_CanCreateKeys, Original_CanActivateKeys, Original_CanReleaseKeys, Original_CanDeleteKeys, Original_CanRenewSubscription, Original_CanCreateCustomers, Original_CanDeleteCustomers, Original_CanExportKeys, Original_CanSetExpiryDuration, Original_CanSetExpiryDate, Original_CanSetMaintenancePlan, Original_CanSetGenericLicense, Original_CanRevokeKeys, Original_CanSeeAllData, Original_CanEditLicense, Original_MaintenancePlanEnabledByDefault, Original_CanSendMail, Original_CanSetFeatures, Original_CanSetProductProperties, Original_CanSetFloatingSeats, Original_MaxExpiryDate, Original_CustomerID, Original_CanViewAnalytics, Original_CanSeeAllOrganizations, Original_CanLoginToMobileApp, Original_CanAccessLicenseServerEncryptionKeys);
        }

        /// <summary>
        /// Inserts one affiliate row with the command at index 1 and returns the row count from
        /// ExecuteNonQuery, normally 1. It fills 45 parameters, indexes 0 through 44. OleDb binds
        /// parameters by position, not by name, so each index must match the placeholder order in
        /// the command text. In a few places this order differs from the C# argument order, so a
        /// new column has to be added at the same position in both the command and this method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int AddAffiliate(string AffiliateID, string AffiliateName, System.Nullable<long> MaxEvalKeysPerComputerID, System.Nullable<long> MaxPermKeysPerComputerID, System.Nullable<long> MaxTotalKeys, System.Nullable<long> NumKeysIssued, string Products, System.Nullable<bool> CanCreateKeys, System.Nullable<bool> CanActivateKeys, System.Nullable<bool> CanReleaseKeys, System.Nullable<bool> CanDeleteKeys, System.Nullable<bool> CanRevokeKeys, System.Nullable<bool> CanRenewSubscription, System.Nullable<bool> CanCreateCustomers, System.Nullable<bool> CanDeleteCustomers, System.Nullable<bool> CanExportKeys, System.Nullable<long> MaxActivationsPerKey, System.Nullable<bool> CanSetExpiryDuration, System.Nullable<long> DefaultExpiryDuration, System.Nullable<bool> CanSetExpiryDate, System.Nullable<bool> CanSetMaintenancePlan, System.Nullable<long> DefaultMaintenancePlan, System.Nullable<bool> CanSetGenericLicense, System.Nullable<bool> CanSeeAllData, System.Nullable<bool> CanEditLicense, System.Nullable<bool> MaintenancePlanEnabledByDefault, System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, System.Nullable<long> MaxPermKeys, System.Nullable<long> MaxTrialKeys, System.Nullable<long> MinTrialDuration, System.Nullable<long> MaxTrialDuration, System.Nullable<long> MaxActivationsInKey, System.Nullable<long> MaxKeysPerCustomer, System.Nullable<bool> CanSetFloatingSeats, System.Nullable<bool> CanSetFeatures, System.Nullable<bool> CanSetProductProperties, System.Nullable<System.DateTime> MaxExpiryDate, System.Nullable<long> MaxSubscriptionKeys, System.Nullable<int> CustomerID, System.Nullable<bool> CanViewAnalytics, System.Nullable<bool> CanSeeAllOrganizations, System.Nullable<bool> CanLoginToMobileApp, System.Nullable<bool> CanAccessLicenseServerEncryptionKeys) {
            // The index into CommandCollection is fixed. Inserting or reordering commands in that
            // collection would make this method run a different statement with the wrong
            // parameters.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            // AffiliateID is the only argument that cannot be null. A null ID throws before
            // anything is executed, while every other reference or nullable argument falls back to
            // DBNull.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                // Parameters that were set by an earlier call on this shared command object are
                // overwritten here. Each call assigns all 45 values, so nothing is left over from
                // the previous insert.
                command.Parameters[0].Value = ((string)(AffiliateID));
            }
            if ((AffiliateName == null)) {
                // A null string becomes DBNull.Value, because ADO.NET treats a parameter whose
                // Value is null as unset rather than as SQL NULL. An empty string is still sent as
                // a real value.
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(AffiliateName));
            }
            // For nullable numbers, a value is unwrapped and stored, and a missing value becomes
            // SQL NULL. For example, MaxEvalKeysPerComputerID = 3 sends 3, and an empty
            // Nullable<long> sends DBNull.Value.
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
            if ((NumKeysIssued.HasValue == true)) {
                command.Parameters[5].Value = ((long)(NumKeysIssued.Value));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            // Products is a plain string slot at position 6, placed between the count columns and
            // the first permission flag.
            if ((Products == null)) {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[6].Value = ((string)(Products));
            }
            // Each permission flag is a three-state value: true or false is sent as a boolean, and
            // an unset flag is stored as NULL rather than false. Code reading these columns back
            // must be prepared for all three states.
            if ((CanCreateKeys.HasValue == true)) {
                command.Parameters[7].Value = ((bool)(CanCreateKeys.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                command.Parameters[8].Value = ((bool)(CanActivateKeys.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                command.Parameters[9].Value = ((bool)(CanReleaseKeys.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true)) {
                command.Parameters[10].Value = ((bool)(CanDeleteKeys.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            // CanRevokeKeys sits at index 11, ahead of CanRenewSubscription at 12, following its
            // position in the argument list. The order in the Update overload above is different,
            // so the two lists cannot be aligned by copying.
            if ((CanRevokeKeys.HasValue == true)) {
                command.Parameters[11].Value = ((bool)(CanRevokeKeys.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                command.Parameters[12].Value = ((bool)(CanRenewSubscription.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                command.Parameters[13].Value = ((bool)(CanCreateCustomers.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true)) {
                command.Parameters[14].Value = ((bool)(CanDeleteCustomers.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                command.Parameters[15].Value = ((bool)(CanExportKeys.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            // MaxActivationsPerKey is a long count placed among the flags at index 16. The long
            // and boolean parameters are interleaved, so the index counts every column regardless
            // of its type.
            if ((MaxActivationsPerKey.HasValue == true)) {
                command.Parameters[16].Value = ((long)(MaxActivationsPerKey.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                command.Parameters[17].Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            // DefaultExpiryDuration follows directly after its CanSetExpiryDuration flag, just as
            // DefaultMaintenancePlan follows CanSetMaintenancePlan further down.
            if ((DefaultExpiryDuration.HasValue == true)) {
                command.Parameters[18].Value = ((long)(DefaultExpiryDuration.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                command.Parameters[19].Value = ((bool)(CanSetExpiryDate.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                command.Parameters[20].Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((DefaultMaintenancePlan.HasValue == true)) {
                command.Parameters[21].Value = ((long)(DefaultMaintenancePlan.Value));
            }
            else {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                command.Parameters[22].Value = ((bool)(CanSetGenericLicense.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                command.Parameters[23].Value = ((bool)(CanSeeAllData.Value));
            }
            else {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                command.Parameters[24].Value = ((bool)(CanEditLicense.Value));
            }
            else {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                command.Parameters[25].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                command.Parameters[26].Value = ((bool)(CanSendMail.Value));
            }
            else {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            // Searches and EmailTemplates are free-form strings that get the same null-to-DBNull
            // treatment as AffiliateName.
            if ((Searches == null)) {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[27].Value = ((string)(Searches));
            }
            if ((EmailTemplates == null)) {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[28].Value = ((string)(EmailTemplates));
            }
            // Indexes 29 through 34 hold six long limits in a row. A NULL here means the limit is
            // unset, not zero, so a caller that wants zero must pass 0 explicitly.
            if ((MaxPermKeys.HasValue == true)) {
                command.Parameters[29].Value = ((long)(MaxPermKeys.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialKeys.HasValue == true)) {
                command.Parameters[30].Value = ((long)(MaxTrialKeys.Value));
            }
            else {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((MinTrialDuration.HasValue == true)) {
                command.Parameters[31].Value = ((long)(MinTrialDuration.Value));
            }
            else {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialDuration.HasValue == true)) {
                command.Parameters[32].Value = ((long)(MaxTrialDuration.Value));
            }
            else {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsInKey.HasValue == true)) {
                command.Parameters[33].Value = ((long)(MaxActivationsInKey.Value));
            }
            else {
                command.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((MaxKeysPerCustomer.HasValue == true)) {
                command.Parameters[34].Value = ((long)(MaxKeysPerCustomer.Value));
            }
            else {
                command.Parameters[34].Value = global::System.DBNull.Value;
            }
            // CanSetFloatingSeats at 35 comes before CanSetFeatures at 36, which is the reverse of
            // the order in the Update overload.
            if ((CanSetFloatingSeats.HasValue == true)) {
                command.Parameters[35].Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else {
                command.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((CanSetFeatures.HasValue == true)) {
                command.Parameters[36].Value = ((bool)(CanSetFeatures.Value));
            }
            else {
                command.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                command.Parameters[37].Value = ((bool)(CanSetProductProperties.Value));
            }
            else {
                command.Parameters[37].Value = global::System.DBNull.Value;
            }
            // MaxExpiryDate is passed as a DateTime, and the provider converts it to the column's
            // date type. A missing date is stored as NULL.
            if ((MaxExpiryDate.HasValue == true)) {
                command.Parameters[38].Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else {
                command.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((MaxSubscriptionKeys.HasValue == true)) {
                command.Parameters[39].Value = ((long)(MaxSubscriptionKeys.Value));
            }
            else {
                command.Parameters[39].Value = global::System.DBNull.Value;
            }
            // CustomerID is the only int parameter. The other numeric columns use long, so the
            // unboxed type must stay int to match how the command declares this parameter.
            if ((CustomerID.HasValue == true)) {
                command.Parameters[40].Value = ((int)(CustomerID.Value));
            }
            else {
                command.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                command.Parameters[41].Value = ((bool)(CanViewAnalytics.Value));
            }
            else {
                command.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                command.Parameters[42].Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else {
                command.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                command.Parameters[43].Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else {
                command.Parameters[43].Value = global::System.DBNull.Value;
            }
            // Index 44 is the last parameter. A command with a different parameter count would
            // fail here with an out-of-range index or leave trailing parameters unset.
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                command.Parameters[44].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                command.Parameters[44].Value = global::System.DBNull.Value;
            }
            // The state is captured before opening so the finally block can restore it. Only a
            // connection that was Closed on entry is closed again afterwards.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask. Any state
            // without that bit, such as Closed, leads to Open().
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The result is the number of rows affected by the insert.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // If the caller had the connection open before the call, it is left open,
                // including after an exception. In that case, closing or disposing the connection
                // is the caller's job.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Runs the scalar query at index 2 for one ID. It returns an empty Nullable&lt;int&gt;
        /// when the query yields no row or a NULL, and otherwise returns the first column of the
        /// first row as an int. Callers can use HasValue, or the value itself, to decide whether
        /// the affiliate exists.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual System.Nullable<int> AffiliateExists(string AffiliateID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            // As in AddAffiliate, a null ID is rejected with ArgumentNullException before the
            // connection is touched.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                command.Parameters[0].Value = ((string)(AffiliateID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                // ExecuteScalar returns null when the result set has no rows, and DBNull when the
                // first cell holds NULL. The check below treats both the same way.
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new System.Nullable<int>();
            }
            else {
                // The cast is an unboxing conversion, so the scalar must be boxed as Int32. A
                // different numeric type, such as Int64, would make this cast throw
                // InvalidCastException. For example, a count query returning 1 as Int32 yields 1,
                // and an empty result yields no value.
                return new System.Nullable<int>(((int)(returnValue)));
            }
        }

        /// <summary>
        /// Deletes the rows matching one AffiliateID using the command at index 3, and returns how
        /// many rows were removed. A result of 0 means no row had that ID, which is not reported as
        /// an error.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAffiliate(string AffiliateID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[3];
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                // The ID is the command's only parameter, at position 0. Any value except null is
                // passed on as is, including an empty string.
                command.Parameters[0].Value = ((string)(AffiliateID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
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
        /// Runs the parameterless delete at index 4 and returns the number of rows removed. That is
        /// 0 for an empty table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAllAffiliates() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[4];
            // With no parameters to bind, this method only opens the connection if needed,
            // executes, and restores the previous connection state.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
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
        /// Returns the raw scalar from the command at index 8, with both a missing row and a
        /// database NULL mapped to a C# null. The result is typed as object, so the caller must
        /// cast it to whatever type the query actually returns.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetLastAffiliateID() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[8];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                // A scalar from a query with no rows comes back as null, and a NULL cell comes
                // back as DBNull. The test below folds both into null.
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                // Any other value, such as a boxed string or number, is returned unchanged without
                // conversion.
                return returnValue;
            }
        }

        /// <summary>
        /// Runs the parameterless update at index 9 and returns the number of rows it changed.
        /// Running it again re-executes the same statement, so the count can be non-zero each time.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeDefaultValues() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[9];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery reports the rows affected by the update. For some statement
                // kinds, ADO.NET providers report -1 instead.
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
        /// Runs the parameterless update at index 10 and returns the affected row count. Like the
        /// methods above, it closes the connection afterwards only if it found it closed on entry.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeNumKeysIssued() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[10];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // If execution throws, the exception propagates after the finally block has
                // restored the connection state. No row count is returned in that case.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
