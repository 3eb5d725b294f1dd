/*
 * Writes one row into a license-key history table by copying the method's 41 arguments into the
 * positional parameters of the adapter's insert command and running that command once. Each string
 * argument that is null, and each nullable argument with no value, is bound as DBNull so the
 * database receives SQL NULL; every other argument is bound with its own value. After binding, the
 * method opens the command's connection only if it is not already open, executes the insert, and
 * closes the connection again only if it was closed on entry. The number returned is the row count
 * reported by ExecuteNonQuery.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Inserts one row and returns the affected-row count from ExecuteNonQuery. Binding is
        /// purely by index: the argument at 0-based position k goes to InsertCommand.Parameters[k].
        /// For example, Comment is the fourteenth argument and lands in Parameters[13]. The insert
        /// command must therefore hold at least 41 parameters in exactly this order, or values land
        /// in the wrong columns or indexing throws. No argument is validated, trimmed or
        /// range-checked here; whatever the database rejects surfaces as an exception from the
        /// execute call. The DataObjectMethod attribute marks this as the default insert method for
        /// designer data binding.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<System.DateTime> OrderDate, global::System.Nullable<System.DateTime> ActivationDate, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string IP_Address, string Features, global::System.Nullable<int> ComputerType, global::System.Nullable<int> SubscriptionDuration, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<System.DateTime> OfflineExpiryDate) {
            // Strings are tested only against null. An empty string is not null, so "" is stored
            // as an empty string and not as NULL. The same rule holds for every string argument
            // below.
            if ((ActivationKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // Same pattern at index 1: a null ComputerKey is bound as DBNull, and any other value
            // is bound unchanged.
            if ((ComputerKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((string)(ComputerKey));
            }
            // Index 2 holds ComputerID; it is a string here, unlike UserID and ProductID, which
            // follow as nullable ints.
            if ((ComputerID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((string)(ComputerID));
            }
            // Nullable ints are tested with HasValue, so only a missing value becomes NULL. UserID
            // = null binds DBNull, but UserID = 0 binds the integer 0, which the database stores
            // as a real zero.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // ProductID follows the same HasValue rule at index 4; zero or a negative number is
            // passed through unchanged.
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // MajorVersion and MinorVersion are bound as strings, so no numeric parsing or
            // comparison happens at this point.
            if ((MajorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((string)(MinorVersion));
            }
            // Dates are bound as the DateTime value they hold, with no conversion of time zone or
            // Kind. A local time and a UTC time with the same clock reading are stored
            // identically.
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            // ActivationDate at index 8 follows the same rule; an unset date becomes NULL rather
            // than DateTime.MinValue.
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            // CreationDate is supplied by the caller like every other column; this method does not
            // fill in the current time.
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // ActivationCount is copied as given; nothing here increments it or checks it against
            // any limit.
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            // OrderID is a string at index 12 even though several other IDs in the list are
            // nullable ints.
            if ((OrderID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = ((string)(OrderID));
            }
            // Comment at index 13 is bound as-is; no length check happens here, so an over-long
            // value fails only if the column rejects it.
            if ((Comment == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = ((string)(Comment));
            }
            // MaintenanceRenewalDate at index 14 is an unset-or-value date, bound as NULL when
            // absent.
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // Nullable bools use the same HasValue test. false is a real value and is bound as
            // false, while null becomes NULL, so the column can hold three distinct states.
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            // ReleaseCount and ReleaseDate are bound separately, so any consistency between them
            // rests with the caller.
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are not compared with each other. A value such as
            // 5 total with 7 available is passed through unchanged.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // ComputerName at index 21 follows the string rule: null becomes NULL and an empty
            // string stays empty.
            if ((ComputerName == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = ((string)(ClientVersion));
            }
            // Disabled at index 23 is a nullable bool, so the inserted row can record it as true,
            // false or NULL.
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = global::System.DBNull.Value;
            }
            // UserData1, AffiliateID and ReceiptID are free-form strings bound at indexes 24 to
            // 26.
            if ((UserData1 == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = ((string)(ReceiptID));
            }
            // SubscriptionExpiryDate at index 27 is stored as given; nothing here relates it to
            // SubscriptionDuration at index 34.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            // FloatingSeats is an int and FloatingLicenseLocation a string; each is nulled
            // independently of the other.
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = ((string)(FloatingLicenseLocation));
            }
            // Properties and Features are bound as opaque strings; their contents are not parsed
            // or checked here.
            if ((Properties == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = ((string)(Properties));
            }
            // IP_Address is bound as plain text at index 31; no address format is checked.
            if ((IP_Address == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = ((string)(IP_Address));
            }
            if ((Features == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = ((string)(Features));
            }
            // ComputerType at index 33 is a nullable int, bound as its numeric value with no
            // mapping to names.
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            // BundleID and LegacyKey at indexes 35 and 36 follow the string rule.
            if ((BundleID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays are bound as raw integers; zero is stored
            // as zero, not as NULL.
            if ((MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            // OrganizationID at index 39 follows the nullable int rule.
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            // Index 40 is the last parameter bound. Every index from 0 through 40 is assigned on
            // every call, so values left on the command by an earlier call never leak into this
            // insert.
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            // The state is captured before any change so the finally block can restore it. A
            // caller that opened the connection, for example to share it across several commands,
            // gets it back still open.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask instead of
            // equality. A state of Open combined with Executing still counts as open, and no
            // second Open call is made for it.
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // If Open throws, the exception leaves the method before the try block. Nothing
                // has been opened in that case, so nothing needs closing.
                this.Adapter.InsertCommand.Connection.Open();
            }
            // The variable is declared outside the try so it can be returned after the finally
            // block has run.
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the database reports as affected. A
                // failed insert throws here instead of returning a count.
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only when it was exactly Closed on entry, and this runs
                // whether or not the insert threw. A connection that was already open when the
                // call began is left open.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            // The count is returned only when the insert completed. If it failed, the exception
            // propagates after the connection cleanup above.
            return returnValue;
        }
    }
}
