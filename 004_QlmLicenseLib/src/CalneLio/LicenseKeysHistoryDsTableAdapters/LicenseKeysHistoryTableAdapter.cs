/*
 * Writes one license-key history row through the adapter's insert command and returns the count
 * that ExecuteNonQuery reports. Each of the 41 arguments is copied, in declaration order, into the
 * positional parameter at index 0 through 40. A null string or an empty nullable becomes DBNull,
 * so the database sees SQL NULL rather than a default such as zero or false. After all values are
 * set, the connection is opened only if it is not already open, the command runs, and the
 * connection is closed again only if it started out closed. The InsertCommand and its parameter
 * collection are shared state, so parameter values stay on the command between calls until the
 * next call overwrites them.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Argument position is the contract: the Nth argument always lands in Parameters[N-1], so
        /// the command's parameter list must stay in the same order as this signature. Reordering
        /// either side silently stores values in the wrong columns, or fails on type conversion if
        /// the column types differ. Because every index from 0 to 40 is assigned on each call, no
        /// value from a previous insert can leak into the next row.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string IP_Address, string Features, global::System.Nullable<int> ComputerType, global::System.Nullable<int> SubscriptionDuration, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            // Reference-type (string) arguments are tested against null. Only null maps to DBNull;
            // an empty string is not null and is stored as an empty string, so Comment "" gives
            // parameter 13 the value "" while Comment null gives it DBNull.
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
            // Value-type arguments arrive as Nullable and are tested with HasValue. Value is read
            // only inside the true branch, so an empty nullable never reaches the .Value getter
            // that would throw InvalidOperationException. A present zero is stored as 0, not NULL:
            // UserID 0 sets parameter 3 to 0, while UserID null sets it to DBNull.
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
            // Dates follow the same rule: a supplied DateTime is boxed into the parameter
            // unchanged, with no conversion to another time zone or kind, and an absent date
            // becomes DBNull instead of DateTime.MinValue.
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
            // Booleans distinguish three states. True and false are both stored as given because
            // HasValue is true for each, and only an empty nullable becomes NULL, so false is
            // never collapsed into a missing value.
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
            // ComputerName and ClientVersion are strings and use the null test, not HasValue, even
            // though they sit between nullable numeric and boolean arguments in the signature.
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
            // SubscriptionExpiryDate fills index 27; the indices continue strictly by argument
            // position, so the gap-free sequence from 0 to 40 must be preserved if an argument is
            // added or removed.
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
            if ((Properties == null)) {
                this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[30].Value = ((string)(Properties));
            }
            if ((IP_Address == null)) {
                this.Adapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            if ((Features == null)) {
                this.Adapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[32].Value = ((string)(Features));
            }
            if ((ComputerType.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[33].Value = ((int)(ComputerType.Value));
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
            if ((BundleID == null)) {
                this.Adapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[35].Value = ((string)(BundleID));
            }
            // LegacyKey at index 36 is the last string before the remaining numeric and date
            // arguments; like every string here, it is passed through as-is with no trimming or
            // length check, so any length limit is enforced only by the database.
            if ((LegacyKey == null)) {
                this.Adapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[36].Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[37].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[38].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[39].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate fills index 40, the final parameter; after this point all 41
            // values have been set, and only then is the connection touched.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[40].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open call so the finally block can restore it.
            // Without this snapshot, the method could not tell whether it or the caller opened the
            // connection, and it would either close a connection the caller still needs or leave
            // open one it opened itself.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
            // equality. Executing is 4 and Open is 1, so a state of Open|Executing is 5, and 5 & 1
            // = 1 counts as already open with no second Open call. Closed is 0, and 0 & 1 = 0
            // triggers Open. Broken is 16, and 16 & 1 = 0 also reaches Open.
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open runs outside the try block, so if it throws, the finally block is not
                // reached and no Close is attempted on a connection that never opened.
                this.Adapter.InsertCommand.Connection.Open();
            }
            try {
                // For an INSERT, ExecuteNonQuery reports the affected row count, which is passed
                // back unchanged. Any database error, such as a constraint violation, propagates
                // to the caller after the finally block has run.
                int returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // The connection is closed only when the snapshot was exactly Closed. A connection
                // the caller had already opened stays open for further work, for example inside a
                // caller-managed transaction. A snapshot of Broken is not Closed, so a connection
                // reopened from Broken is left open here. The close also runs when ExecuteNonQuery
                // throws, so an exception does not leave open a connection this method opened.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
        }
    }
}
