/*
 * Writes license-key history rows and runs one parameterless update, through OleDb commands held
 * in the adapter's CommandCollection. InsertRow picks one command, fills its parameter slots from
 * its arguments, and executes it. ResetMaintenanceRenewal runs a different command with no values
 * to set. Both methods share the same connection handling: they open the connection only when
 * needed and close it afterward only if it was closed before the call. Each method returns the
 * count that ExecuteNonQuery reports, so a caller can tell whether any row was touched.
 */
#pragma warning disable 1591

namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Sends one history row to the database and returns what ExecuteNonQuery reports, normally
        /// the number of rows inserted. Every argument is optional: a null string or a nullable
        /// without a value becomes a database NULL. A non-null value is copied into its parameter
        /// as given, so "ABC" for ComputerID goes in unchanged. The method does no validation,
        /// trimming or range checks, so length, format and constraint errors come from the provider
        /// at execution time. The command object is shared through CommandCollection, so parameter
        /// values left by the previous call stay on it until overwritten here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertRow(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<System.DateTime> OrderDate, global::System.Nullable<System.DateTime> ActivationDate, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<int> OrderStatus, string IP_Address, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string Features, global::System.Nullable<int> LicenseModel, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<System.DateTime> OfflineExpiryDate) {
            // The command is fetched by a pooled index, not by name. Its parameter collection must
            // already contain every slot addressed below, or the indexer throws before anything
            // runs.
            global::System.Data.OleDb.OleDbCommand command = ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[IntPool.GetInt32(245)]));
            // Null strings are stored as DBNull.Value rather than left null, because an ADO.NET
            // parameter whose Value is null counts as unset instead of as SQL NULL.
            if ((ActivationKey == null)) {
                command.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(0)].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(1)].Value = ((string)(ComputerKey));
            }
            // Slots are not filled in argument order: each argument goes to the slot its IntPool
            // lookup returns. OleDb binds parameters by position, so the slot index, not the
            // argument name, decides which column receives a value. A change here must keep each
            // index matched to its placeholder's position in the command text.
            if ((ComputerID == null)) {
                command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(4)].Value = ((string)(ComputerID));
            }
            // Nullable value types use the opposite test from the strings. HasValue true writes
            // the unwrapped value, and an empty nullable writes DBNull. For example, UserID = 42
            // writes the int 42, and UserID = null writes a database NULL.
            if ((UserID.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(7)].Value = ((int)(UserID.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(8)].Value = ((int)(ProductID.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                command.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(6)].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                command.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(36)].Value = ((string)(MinorVersion));
            }
            // Dates are passed as DateTime values with no conversion or time-zone handling. The
            // provider and the column type decide how they are stored.
            if ((OrderDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(37)].Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(26)].Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(142)].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(141)].Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(147)].Value = ((int)(ActivationCount.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(147)].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                command.Parameters[IntPool.GetInt32(119)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(119)].Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                command.Parameters[IntPool.GetInt32(139)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(139)].Value = ((string)(Comment));
            }
            // MaintenanceRenewalDate is written by this insert. It is separate from
            // ResetMaintenanceRenewal below, which sets no parameters of its own.
            if ((MaintenanceRenewalDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(638)].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
            }
            // Booleans follow the same nullable pattern. A missing value becomes DBNull, not
            // false, so the stored row tells "unknown" apart from an explicit false.
            if ((GenericLicense.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(271)].Value = ((bool)(GenericLicense.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(271)].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(705)].Value = ((int)(ReleaseCount.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
            }
            // ReleaseDate's slot comes from the same pooled lookup as the command index chosen at
            // the top of this method.
            if ((ReleaseDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(245)].Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(245)].Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(509)].Value = ((int)(NumLicenses.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(140)].Value = ((int)(AvailableLicenses.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(140)].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                command.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(148)].Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                command.Parameters[IntPool.GetInt32(169)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(169)].Value = ((string)(ClientVersion));
            }
            // Disabled is nullable like the other flags, so omitting it writes NULL rather than a
            // default enabled or disabled state.
            if ((Disabled.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(260)].Value = ((bool)(Disabled.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(260)].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                command.Parameters[IntPool.GetInt32(254)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(254)].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                command.Parameters[IntPool.GetInt32(146)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(146)].Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                command.Parameters[IntPool.GetInt32(25)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(25)].Value = ((string)(ReceiptID));
            }
            if ((OrderStatus.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(170)].Value = ((int)(OrderStatus.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(170)].Value = global::System.DBNull.Value;
            }
            // IP_Address is written as the caller's string, with no parsing or normalisation.
            if ((IP_Address == null)) {
                command.Parameters[IntPool.GetInt32(327)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(327)].Value = ((string)(IP_Address));
            }
            if ((SubscriptionDuration.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(653)].Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(161)].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(161)].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(23)].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(23)].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(221)].Value = ((int)(FloatingSeats.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(221)].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                command.Parameters[IntPool.GetInt32(29)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(29)].Value = ((string)(FloatingLicenseLocation));
            }
            if ((Properties == null)) {
                command.Parameters[IntPool.GetInt32(171)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(171)].Value = ((string)(Properties));
            }
            // Features and Properties are written as opaque strings. Any structure inside them is
            // left to the caller and the database.
            if ((Features == null)) {
                command.Parameters[IntPool.GetInt32(502)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(502)].Value = ((string)(Features));
            }
            if ((LicenseModel.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(27)].Value = ((int)(LicenseModel.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(27)].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(124)].Value = ((int)(ComputerType.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(124)].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                command.Parameters[IntPool.GetInt32(168)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(168)].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                command.Parameters[IntPool.GetInt32(14)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntPool.GetInt32(14)].Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays are written as given. Nothing here
            // compares them with ReleaseCount or ReleaseDate.
            if ((MaxReleaseCount.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(238)].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(238)].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(31)].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(31)].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(475)].Value = ((int)(OrganizationID.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(475)].Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate is the last value set. Once it is written, every argument has been
            // copied onto the command and the insert is ready to run.
            if ((OfflineExpiryDate.HasValue == true)) {
                command.Parameters[IntPool.GetInt32(121)].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                command.Parameters[IntPool.GetInt32(121)].Value = global::System.DBNull.Value;
            }
            // The state is saved before any change so the finally block can restore it. A
            // connection the caller opened stays open, and one that was closed goes back to
            // closed.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // The state is cast to int and masked with a pooled value. The connection is opened
            // only when the masked result differs from that value, so an already usable connection
            // is not opened a second time.
            if (((((int)(command.Connection.State)) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            // The try/finally makes the connection restore happen even when ExecuteNonQuery
            // throws. The exception still reaches the caller, and no partial count is returned.
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only if it was Closed on entry, so this method never
                // closes a connection its caller is still using, for example inside a transaction.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // The count goes back to the caller unchanged. A result of 0 means the statement ran
            // but affected no row.
            return returnValue;
        }
        
        /// <summary>
        /// Runs another stored command from CommandCollection, selected by a different pooled
        /// index, and returns ExecuteNonQuery's affected-row count. It sets no parameters, so the
        /// command's text decides which rows change. Any parameter values left on that command from
        /// earlier use would be sent again. Connection handling matches InsertRow: open if needed,
        /// then close afterward only if the connection started closed.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ResetMaintenanceRenewal() {
            global::System.Data.OleDb.OleDbCommand command = ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[IntPool.GetInt32(509)]));
            // The entry state is saved first so the finally block can restore it, for the same
            // reason as in InsertRow.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)(command.Connection.State)) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            // If execution fails, the finally block still runs, and the exception then propagates
            // with no count returned.
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // A connection the caller already had open is left open. Only one that was closed
                // on entry is closed again.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
