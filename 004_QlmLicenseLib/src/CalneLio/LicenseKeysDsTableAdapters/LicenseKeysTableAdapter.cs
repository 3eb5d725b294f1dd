/*
 * Copies forty-three optional values for one license-key record into the positional parameters of
 * the adapter's insert command, runs that command once, and returns the affected-row count the
 * data source reports. The Insert method maps each argument to the parameter at the same position.
 * A null string or an empty nullable becomes DBNull, so that column receives a database NULL. The
 * insert command and its connection are reached through the Adapter property and reused across
 * calls, so values set here stay on the command until the next call replaces them. The connection
 * is opened only when needed and closed afterwards only if this call found it closed.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        ///Insert a new row into the data source using the command object's Connection property to provide the connection
        ///string.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, int? UserID, int? ProductID
            , string MajorVersion, string MinorVersion, System.DateTime? OrderDate, System.DateTime? ActivationDate
            , System.DateTime? LastAccessedDate, System.DateTime? CreationDate, int? ActivationCount, string OrderID
            , string Comment, System.DateTime? MaintenanceRenewalDate, bool? MaintenancePlanNotification, bool? GenericLicense
            , int? ReleaseCount, System.DateTime? ReleaseDate, int? NumLicenses, int? AvailableLicenses, string ComputerName
            , string ClientVersion, bool? Disabled, string UserData1, string AffiliateID, string ReceiptID, System.DateTime? SubscriptionExpiryDate
            , int? FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties
            , long? LicenseModel, int? SubscriptionDuration, long? OrderStatus, int? ComputerType, string BundleID
            , string LegacyKey, int? MaxReleaseCount, int? MaxReleasePeriodInDays, int? OrganizationID, System.DateTime? OfflineExpiryDate) {
            // Argument order and parameter index must stay aligned: ActivationKey goes to index 0,
            // ComputerKey to 1, and so on up to OfflineExpiryDate at 42. Reordering either side
            // silently puts values in the wrong columns. An empty string is not null, so "" is
            // written as an empty value rather than NULL.
            if ((ActivationKey == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // String arguments are tested against null directly. Only a null reference becomes
            // DBNull; whitespace and empty strings pass through unchanged.
            if ((ComputerKey == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((string)(ComputerID));
            }
            // Nullable value arguments use the opposite branch order from the strings: when
            // HasValue is true the unwrapped int is written, otherwise DBNull. For example, UserID
            // = 5 sets index 3 to the boxed int 5, while UserID = null stores DBNull.Value.
            if ((UserID.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((int)(UserID.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((int)(ProductID.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // Version parts are taken as strings, so a value such as "10" is passed through
            // unchanged, with no numeric parsing or range check on the way to the parameter.
            if ((MajorVersion == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((string)(MinorVersion));
            }
            // Date arguments are written exactly as supplied, including their Kind. Nothing here
            // converts between local and universal time or rounds to a column's precision.
            if ((OrderDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // An ActivationCount of 0 is a real value and is stored as 0. Only a missing value
            // maps to NULL, so callers must pass null, not 0, to leave the column empty.
            if ((ActivationCount.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            // OrderID is a string, not a number like UserID and ProductID, so it is stored as text
            // under the same null-to-DBNull rule.
            if ((OrderID == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // For nullable bool arguments, false and null differ: false is written as the boolean
            // false, while null leaves the column NULL. Disabled and GenericLicense follow the
            // same rule.
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are written independently, as given. No comparison
            // between the two counts and no sign check happens before the command runs.
            if ((NumLicenses.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // ComputerName, ClientVersion and the other free-text strings are not length-checked
            // here. A value longer than its column allows fails only when the command executes,
            // after all parameters have been set.
            if ((ComputerName == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = ((string)(ReceiptID));
            }
            // SubscriptionExpiryDate and, later, OfflineExpiryDate are independent nullable dates.
            // They are not ordered or compared against CreationDate or ActivationDate here.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            // FloatingLicenseLocation, Features, IP_Address and Properties are passed as opaque
            // strings. Any structure they carry is neither parsed nor validated before storage.
            if ((FloatingLicenseLocation == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = ((string)(Features));
            }
            if ((IP_Address == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = ((string)(IP_Address));
            }
            if ((Properties == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = ((string)(Properties));
            }
            // LicenseModel is a long?, so its unwrapped value is boxed as a 64-bit long, unlike
            // the int-valued neighbours. OrderStatus at index 35 is handled the same way, so
            // callers passing values above int range keep them intact.
            if ((LicenseModel.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            if ((OrderStatus.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays are stored as given. No relation to
            // ReleaseCount or ReleaseDate is enforced by this method.
            if ((MaxReleaseCount.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[41])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[41])).Value = global::System.DBNull.Value;
            }
            // Index 42 is the last parameter written, so the insert command must hold at least 43
            // parameters. With fewer, the collection indexer throws before any SQL runs, leaving
            // the earlier indices already overwritten.
            if ((OfflineExpiryDate.HasValue == true)) {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((System.Data.Common.DbParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open call so the finally block can restore it. A
            // caller that opened the connection itself, for example to run several inserts in a
            // row, gets it back still open.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            // ConnectionState is a flags enum, so this test masks out only the Open bit. Closed
            // (0) masks to 0 and triggers Open, while Open combined with Executing or Fetching
            // still has the bit set and skips the call.
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open runs before the try block, so if it throws, the finally block is never
                // entered and no Close is attempted on a connection this call failed to open.
                this.Adapter.InsertCommand.Connection.Open();
            }
            // Everything from here on runs inside try so that a failing insert still reaches the
            // cleanup that undoes this call's own Open.
            try {
                // The count returned by ExecuteNonQuery is passed straight to the caller without
                // inspection. A constraint violation or type mismatch surfaces as an exception
                // from this call rather than as a particular return value, and the finally block
                // still runs.
                return this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                // Only the exact Closed state triggers Close, so a connection found in any other
                // state is left as it was. The check applies on both the success and the exception
                // path.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    // This Close pairs with the Open above. Without it, each call made on an
                    // initially closed connection would leave that connection open afterwards.
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
        }

    }
}
#pragma warning restore 1591
