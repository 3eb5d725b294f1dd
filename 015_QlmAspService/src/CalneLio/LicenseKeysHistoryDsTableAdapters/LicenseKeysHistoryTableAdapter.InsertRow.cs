/*
 * Binds caller values to a prebuilt OLE DB insert command and runs it, and separately runs a
 * second prebuilt command with no arguments, both taken by index from the adapter's
 * CommandCollection. InsertRow copies each of its 43 arguments into the matching positional
 * parameter of command 17, turning a null argument into DBNull.Value, then executes it once.
 * ResetMaintenanceRenewal executes command 18 with whatever parameters and values it already
 * holds. Both use the same connection handling: open the command's connection only when its Open
 * bit is not set, execute, and close it afterwards only if it was Closed before the call, so a
 * connection the caller opened is left open.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {

    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Runs the insert at CommandCollection[17] and returns the number of affected rows that
        /// ExecuteNonQuery reports. Arguments are bound only by index, 0 through 42, in the order
        /// they appear in the signature. OLE DB matches parameters to placeholders by position, not
        /// by name. Adding, removing or reordering an argument therefore has to be matched in the
        /// command's parameter list, or values land in the wrong columns or fail type conversion.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertRow(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<int> OrderStatus, string IP_Address, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string Features, global::System.Nullable<int> LicenseModel, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            // The command keeps whatever parameter values it held before this call; each of slots
            // 0 to 42 is overwritten below, so values from an earlier call do not carry into this
            // insert.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[17];
            // String arguments test for null: null becomes DBNull.Value, so the column receives
            // SQL NULL. An empty string is not null and is stored as an empty string.
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // Each block writes exactly one slot, and the slot number rises by one per argument;
            // here ComputerKey goes to slot 1 directly after ActivationKey in slot 0.
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(ComputerID));
            }
            // Nullable value types test HasValue instead: UserID = 5 puts the int 5 in slot 3,
            // while a null UserID puts DBNull.Value there rather than 0.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((string)(MinorVersion));
            }
            // Dates follow the same rule; a DateTime that has a value is passed through with no
            // conversion or rounding in this method.
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // An ActivationCount of 0 has a value and is stored as 0; only a null count becomes
            // NULL, so zero and unknown stay distinct.
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // Booleans pass as bool; a missing GenericLicense becomes NULL rather than false, so
            // the column can hold three states.
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are bound independently, with no check here that
            // one does not exceed the other; the database receives exactly what the caller passed.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[18])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[19])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[19])).Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[20])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[20])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[21])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[21])).Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[22])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[22])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[23])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[23])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[24])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[24])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[25])).Value = ((string)(ReceiptID));
            }
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[26])).Value = ((int)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[26])).Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[27])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[27])).Value = ((string)(IP_Address));
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[28])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[28])).Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[29])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[29])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[30])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[30])).Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[31])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[31])).Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[32])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[32])).Value = ((string)(FloatingLicenseLocation));
            }
            // Properties and Features are bound as whole strings with no parsing or length check
            // in this method; any size limit is applied by the provider or the column definition.
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[33])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[33])).Value = ((string)(Properties));
            }
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[34])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[34])).Value = ((string)(Features));
            }
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[35])).Value = ((int)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[35])).Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[36])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[36])).Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[37])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[37])).Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[38])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[38])).Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[39])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[39])).Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[40])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[40])).Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[41])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[41])).Value = global::System.DBNull.Value;
            }
            // Slot 42 is the last parameter this method binds, completing the positional list that
            // runs from 0 to 42 in signature order.
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[42])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[42])).Value = global::System.DBNull.Value;
            }
            // The state is read before any Open call so the finally block can tell a connection
            // this method opened apart from one the caller already had open.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // ConnectionState is a flags enum, so only the Open bit is tested: a state such as
            // Open combined with Executing still counts as open and is not reopened.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Opening here lets the method be called with a closed connection. If Open throws,
                // that happens before the try, so the finally does not run and nothing is closed.
                command.Connection.Open();
            }
            int returnValue;
            // returnValue is assigned only inside the try; if ExecuteNonQuery throws, the
            // exception leaves the method once the finally has run, so the unassigned variable is
            // never returned.
            try {
                // ExecuteNonQuery returns the provider's affected-row count, which is passed back
                // unchanged; database errors surface as exceptions, not as a zero count.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Only a connection that began in the Closed state is closed again, and this runs
                // whether execution succeeded or threw. A connection the caller had open stays
                // open for further commands on it.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs CommandCollection[18] without setting any parameters, so the command executes with
        /// the text and parameter values it already holds. The result is the affected-row count
        /// from ExecuteNonQuery.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ResetMaintenanceRenewal() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[18];
            // This uses the same connection handling as InsertRow: the state is captured first,
            // the connection is opened only when its Open bit is clear, and it is closed only if
            // it started Closed.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // Any exception from the update propagates to the caller once the finally has
                // restored the connection's prior closed state.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Closing in the finally means a connection this method opened is not left open
                // after a failed update, while a caller's open connection is never closed here.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
#pragma warning restore 1591
