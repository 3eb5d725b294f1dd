/*
 * Writes one licence-key row to the database by loading all 43 values into the adapter's insert
 * command and running it once. Each argument is copied, in declaration order, into the command
 * parameter at the same position, with null strings and empty nullable values turned into DBNull
 * so the column receives a database NULL. The connection is opened only if it is not already open,
 * and it is closed afterward only if it started closed, so a caller that holds an open connection
 * keeps it open.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    
    
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Returns the count that ExecuteNonQuery reports, which is the number of rows affected.
        /// The DataObjectMethod attribute marks this as the default insert method for designers
        /// that bind to data-object components. Arguments are positional: argument n is written to
        /// Parameters[n]. The parameter list of InsertCommand must therefore keep the same order
        /// and count, 43 entries with indexes 0 through 42. Adding or reordering a column means
        /// changing both together, or values land in the wrong columns or an index falls out of
        /// range.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, global::System.Nullable<long> LicenseModel, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> OrderStatus, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            // Reference-type arguments are tested against null only. An empty string is not null,
            // so ActivationKey = "" is stored as an empty string, while ActivationKey = null is
            // stored as a database NULL.
            if ((ActivationKey == null)) {
                this.Adapter.InsertCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                this.Adapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[2].Value = ((string)(ComputerID));
            }
            // Value-type arguments arrive as Nullable, and HasValue decides between the unwrapped
            // value and DBNull. For example, UserID = 7 puts the boxed int 7 into Parameters[3],
            // while UserID = null puts DBNull.Value there. Zero is a real value and is stored as
            // 0, not as NULL.
            if ((UserID.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[3].Value = ((int)(UserID.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[4].Value = ((int)(ProductID.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[5].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[6].Value = ((string)(MinorVersion));
            }
            // DateTime values are passed through as they are, with no time-zone conversion or
            // range check here. Any limit on the column's date range is enforced by the database
            // when the command runs.
            if ((OrderDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[7].Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[8].Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[9].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[10].Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[11].Value = ((int)(ActivationCount.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[12].Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[13].Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[14].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            // Booleans follow the same three-way rule: true, false, or NULL when no value is
            // given, so the column can tell an unset flag apart from false.
            if ((MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[15].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[16].Value = ((bool)(GenericLicense.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[17].Value = ((int)(ReleaseCount.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[18].Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are stored independently. Nothing here checks that
            // one does not exceed the other, or that either is non-negative.
            if ((NumLicenses.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[19].Value = ((int)(NumLicenses.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[20].Value = ((int)(AvailableLicenses.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                this.Adapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[21].Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                this.Adapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[22].Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[23].Value = ((bool)(Disabled.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                this.Adapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[24].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                this.Adapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[25].Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                this.Adapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[26].Value = ((string)(ReceiptID));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[27].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[28].Value = ((int)(FloatingSeats.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                this.Adapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[30].Value = ((string)(Features));
            }
            if ((IP_Address == null)) {
                this.Adapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            if ((Properties == null)) {
                this.Adapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[32].Value = ((string)(Properties));
            }
            // LicenseModel and OrderStatus are the only long-typed arguments. Their values are
            // written as boxed long, so the matching parameters must accept a 64-bit integer.
            if ((LicenseModel.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[33].Value = ((long)(LicenseModel.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[34].Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((OrderStatus.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[35].Value = ((long)(OrderStatus.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[36].Value = ((int)(ComputerType.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                this.Adapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[37].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                this.Adapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[38].Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays, like the other counts, are passed
            // through without range checks. A negative or zero value reaches the database as
            // given.
            if ((MaxReleaseCount.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[39].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[40].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[41].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            // Parameters[42] is the last slot filled. By this point every one of the 43 parameters
            // holds either a value or DBNull, because each slot is assigned on every call, so no
            // value from an earlier call carries over.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[42].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            // The state is captured before any change so the finally block can restore it. A
            // connection that was Closed on entry is closed again, and one that was already open
            // is left open for its owner.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
            // by equality. A state such as Open combined with Executing or Fetching still counts
            // as open, and Open() is not called a second time.
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // If Open() throws, the try block has not been entered, so nothing is executed and
                // no Close() is attempted; the exception goes to the caller.
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                // The statement runs once with the values set above. Any database error, such as a
                // constraint or type violation, propagates out of this method after the finally
                // block has run.
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                // Comparing for equality with Closed means only a connection that was fully closed
                // on entry is closed here. A connection that started in any other state is not
                // closed by this method.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            // This line is reached only when ExecuteNonQuery returned normally. The value is
            // handed back unchanged, so a caller checking for exactly one inserted row compares it
            // with 1.
            return returnValue;
        }
    }
}
