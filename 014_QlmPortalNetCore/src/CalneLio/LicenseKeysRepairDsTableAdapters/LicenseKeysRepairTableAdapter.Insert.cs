/*
 * Writes one new row through the OleDb insert command held by the table adapter's Adapter. The
 * Insert method copies each of its 43 arguments into a parameter of Adapter.InsertCommand, turning
 * a null string or an empty Nullable into DBNull.Value, and then runs the command. Every parameter
 * is rebound on each call, so no value from an earlier insert is reused. The connection is opened
 * only when its state test shows it is not open. It is closed afterwards only if it was Closed
 * before the call, so a caller that opened the connection itself keeps it open across several
 * inserts.
 */
namespace CalneLio.LicenseKeysRepairDsTableAdapters {
    using System;
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysRepairTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Adds one row and returns the count that ExecuteNonQuery reports. Any argument may be
        /// null. A null string or an empty Nullable is sent as DBNull.Value, so that column gets
        /// SQL NULL. An empty string is passed through unchanged. Adapter, its InsertCommand and
        /// that command's Connection are dereferenced without checks, so they must already be set.
        /// An exception from the command reaches the caller only after the cleanup in the finally
        /// block has run.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, global::System.Nullable<long> LicenseModel, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> OrderStatus, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            // A string argument is tested only for null, and every reference-type argument below
            // follows this pattern. For example, ActivationKey = null stores DBNull.Value,
            // ActivationKey = "" stores "" and ActivationKey = "ABC" stores "ABC". The slot comes
            // from IntPool.GetInt32 with a constant, not from the argument's position. The pairing
            // of argument and parameter therefore lives in these constants, and changing one sends
            // the value to a different parameter.
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            // Both arms of each branch write the same slot, so every call overwrites this
            // parameter. A value left from a previous Insert never survives into this one.
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(1)])).Value = ((string)(ComputerKey));
            }
            // The constants passed to IntPool.GetInt32 do not rise in step with the argument list:
            // ComputerID is the third argument but uses constant 4. Find a parameter by following
            // the constant in its block, not by counting arguments.
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(4)])).Value = ((string)(ComputerID));
            }
            // Value-type arguments arrive as Nullable and are tested with HasValue, so the value
            // branch comes first, the reverse of the string test. UserID = 42 binds the boxed int
            // 42. UserID = null binds DBNull.Value, never 0.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(7)])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            // A null ProductID becomes DBNull.Value rather than a default zero, so a missing
            // product stays distinct from product 0. If the column rejects NULL, the failure
            // surfaces from ExecuteNonQuery, not here.
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(8)])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            // MajorVersion is a string, bound as given with no parsing or trimming. For example,
            // "1" and "01" reach the database as different values.
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(6)])).Value = ((string)(MajorVersion));
            }
            // MinorVersion is handled independently of MajorVersion. Either may be null while the
            // other is set.
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(36)])).Value = ((string)(MinorVersion));
            }
            // A DateTime is bound exactly as held in the Nullable, with its Kind and time of day
            // unchanged. No conversion to UTC or local time happens in this method.
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(37)])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(37)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(26)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(26)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(142)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(142)])).Value = global::System.DBNull.Value;
            }
            // CreationDate is not filled in by this method. A null here binds DBNull.Value like
            // any other empty Nullable.
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(141)])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(141)])).Value = global::System.DBNull.Value;
            }
            // ActivationCount has no range check, so a negative or very large int is bound
            // unchanged.
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(147)])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(147)])).Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(119)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(119)])).Value = ((string)(OrderID));
            }
            // Comment is bound with no length check or truncation in this method.
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(139)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(139)])).Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(638)])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(638)])).Value = global::System.DBNull.Value;
            }
            // A Nullable<bool> gives three outcomes: true, false, or DBNull.Value when the caller
            // passes null. Null is never turned into false.
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(271)])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(271)])).Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(705)])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(705)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(245)])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(245)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(509)])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(509)])).Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are bound independently, and no relation between
            // them is enforced here. For example, NumLicenses = 5 with AvailableLicenses = 8 is
            // written as given.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(140)])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(140)])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(148)])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(148)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(169)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(169)])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(260)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(260)])).Value = ((string)(ClientVersion));
            }
            // Disabled follows the same three-way rule as the other bool flags. Passing false is
            // not the same as passing null.
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(254)])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(254)])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(146)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(146)])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(25)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(25)])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(170)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(170)])).Value = ((string)(ReceiptID));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(327)])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(327)])).Value = global::System.DBNull.Value;
            }
            // FloatingSeats is bound as an int with no check against the other license counts.
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(653)])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(653)])).Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(161)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(161)])).Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(23)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(23)])).Value = ((string)(Features));
            }
            // IP_Address is plain text with no format check. Any non-null string, including "", is
            // bound as given.
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(221)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(221)])).Value = ((string)(IP_Address));
            }
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(29)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(29)])).Value = ((string)(Properties));
            }
            // LicenseModel is a Nullable<long> and is boxed as a long, unlike the int arguments. A
            // value above int.MaxValue, such as 3000000000, is therefore kept intact.
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(171)])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(171)])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(502)])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(502)])).Value = global::System.DBNull.Value;
            }
            // OrderStatus is also bound as a long, under the same rule as LicenseModel.
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(27)])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(27)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(124)])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(124)])).Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(168)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(168)])).Value = ((string)(BundleID));
            }
            // LegacyKey is handled like every other string: only null becomes DBNull.Value.
            if ((LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(14)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(14)])).Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(238)])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(238)])).Value = global::System.DBNull.Value;
            }
            // MaxReleasePeriodInDays is bound as a plain int count with no unit conversion and no
            // range check.
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(31)])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(31)])).Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(475)])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(475)])).Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate is the last parameter bound. After this block all 43 slots hold
            // this call's values, which the command reads only when it executes below.
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(121)])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[IntPool.GetInt32(121)])).Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open call so the finally block can tell whether
            // this method opened the connection. A connection passed in Closed is opened and then
            // closed again. A connection already Open is used and left Open.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            // The numeric connection state is masked with a value from IntPool and compared with
            // that same value. When they differ, the connection counts as not open and is opened
            // before executing.
            if ((((int)this.Adapter.InsertCommand.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                // An exception thrown by Open leaves the method before the try block is entered,
                // so the finally close does not run. The parameters keep the values just bound.
                this.Adapter.InsertCommand.Connection.Open();
            }
            // The try starts only after the connection is usable, so the finally block runs
            // exactly when ExecuteNonQuery was attempted, whether it succeeded or threw.
            try {
                // ExecuteNonQuery sends the INSERT with the parameters bound above and returns the
                // number of rows it affected. Any database error, such as a rejected NULL or a
                // duplicate key, is thrown from here.
                int returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // Only an exact Closed state before the call leads to a close. Any other earlier
                // state is left for the caller to manage.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    // Closing here returns the connection to the state the caller handed in. The
                    // finally placement makes this happen on both a normal return and an exception
                    // from ExecuteNonQuery.
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
        }
    }
}
