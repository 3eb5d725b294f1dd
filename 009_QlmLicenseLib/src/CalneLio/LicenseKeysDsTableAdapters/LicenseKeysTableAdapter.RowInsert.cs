/*
 * Writes one license-key record to the database by filling the data adapter's insert command with
 * the caller's values and running it once. Each argument is copied into the command parameter at a
 * fixed position, from index 0 for ActivationKey to index 42 for OfflineExpiryDate, and a missing
 * value (a null string or an empty nullable) becomes DBNull so the column is stored as SQL NULL.
 * After the parameters are set, the method opens the insert command's connection only if it is not
 * already open, runs the command, and closes the connection afterwards only if it had been closed
 * before the call. The connection is shared with whatever else uses this adapter, so a caller that
 * opened it beforehand, for example to span several inserts, finds it still open when Insert
 * returns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.LicenseKeysDsTableAdapters;

/// <summary>
/// Represents the connection and commands used to retrieve and save data.
/// </summary>
public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {

    /// <summary>
    /// Marked as the default Insert method for design-time data binding, and the debugger steps
    /// over it. The call returns the row count reported by ExecuteNonQuery rather than the new
    /// record. Arguments are bound to InsertCommand.Parameters by index, not by name, so the order
    /// of this signature must match the order of the command's parameter collection. Inserting or
    /// removing a column in one place without the other would shift every later value into the
    /// wrong column.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
    public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, 
                global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, 
                string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, 
                global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, 
                global::System.Nullable<int> ActivationCount, string OrderID, string Comment, 
                global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, 
                global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, 
                global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, 
                global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, 
                global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, 
                string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, 
                global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, 
                string Features, string IP_Address, string Properties, global::System.Nullable<long> LicenseModel, 
                global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> OrderStatus, 
                global::System.Nullable<int> ComputerType, string BundleID, 
                string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, 
                global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
        // Reference-type strings are checked against null. A null ActivationKey is sent as DBNull
        // rather than left as a CLR null, which the data provider does not treat as a database
        // NULL. Any non-null string, including an empty one, is passed through unchanged.
        if ((ActivationKey == null)) {
            this.DataAdapter.InsertCommand.Parameters[0].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[0].Value = ((string)(ActivationKey));
        }
        if ((ComputerKey == null)) {
            this.DataAdapter.InsertCommand.Parameters[1].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[1].Value = ((string)(ComputerKey));
        }
        if ((ComputerID == null)) {
            this.DataAdapter.InsertCommand.Parameters[2].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[2].Value = ((string)(ComputerID));
        }
        // Nullable value types use HasValue instead of a null check. For example, UserID = 5 puts
        // a boxed 5 in parameter 3, while UserID = null puts DBNull there. The same two-branch
        // pattern repeats for every int, long, bool and DateTime argument below.
        if ((UserID.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[3].Value = ((object)(UserID.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[3].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ProductID.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[4].Value = ((object)(ProductID.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[4].Value = ((object)(global::System.DBNull.Value));
        }
        if ((MajorVersion == null)) {
            this.DataAdapter.InsertCommand.Parameters[5].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[5].Value = ((string)(MajorVersion));
        }
        if ((MinorVersion == null)) {
            this.DataAdapter.InsertCommand.Parameters[6].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[6].Value = ((string)(MinorVersion));
        }
        // Dates are passed as DateTime values with no conversion or time-zone adjustment, so
        // whatever Kind and precision the caller supplies reach the provider as is.
        if ((OrderDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[7].Value = ((object)(OrderDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[7].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ActivationDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[8].Value = ((object)(ActivationDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[8].Value = ((object)(global::System.DBNull.Value));
        }
        if ((LastAccessedDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[9].Value = ((object)(LastAccessedDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[9].Value = ((object)(global::System.DBNull.Value));
        }
        if ((CreationDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[10].Value = ((object)(CreationDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[10].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ActivationCount.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[11].Value = ((object)(ActivationCount.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[11].Value = ((object)(global::System.DBNull.Value));
        }
        // OrderID is a string even though UserID and ProductID are ints. A numeric-looking order
        // identifier is stored as text and is not validated here.
        if ((OrderID == null)) {
            this.DataAdapter.InsertCommand.Parameters[12].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[12].Value = ((string)(OrderID));
        }
        if ((Comment == null)) {
            this.DataAdapter.InsertCommand.Parameters[13].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[13].Value = ((string)(Comment));
        }
        if ((MaintenanceRenewalDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[14].Value = ((object)(MaintenanceRenewalDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[14].Value = ((object)(global::System.DBNull.Value));
        }
        // Boolean flags such as MaintenancePlanNotification, GenericLicense and Disabled have
        // three states here. True and false are written as given, and an empty nullable stores
        // NULL instead of defaulting to false.
        if ((MaintenancePlanNotification.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[15].Value = ((object)(MaintenancePlanNotification.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[15].Value = ((object)(global::System.DBNull.Value));
        }
        if ((GenericLicense.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[16].Value = ((object)(GenericLicense.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[16].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ReleaseCount.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[17].Value = ((object)(ReleaseCount.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[17].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ReleaseDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[18].Value = ((object)(ReleaseDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[18].Value = ((object)(global::System.DBNull.Value));
        }
        // NumLicenses and AvailableLicenses are written independently. Nothing in this method
        // checks that the available count stays within the total, or that either count is
        // non-negative.
        if ((NumLicenses.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[19].Value = ((object)(NumLicenses.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[19].Value = ((object)(global::System.DBNull.Value));
        }
        if ((AvailableLicenses.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[20].Value = ((object)(AvailableLicenses.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[20].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ComputerName == null)) {
            this.DataAdapter.InsertCommand.Parameters[21].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[21].Value = ((string)(ComputerName));
        }
        if ((ClientVersion == null)) {
            this.DataAdapter.InsertCommand.Parameters[22].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[22].Value = ((string)(ClientVersion));
        }
        if ((Disabled.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[23].Value = ((object)(Disabled.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[23].Value = ((object)(global::System.DBNull.Value));
        }
        if ((UserData1 == null)) {
            this.DataAdapter.InsertCommand.Parameters[24].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[24].Value = ((string)(UserData1));
        }
        if ((AffiliateID == null)) {
            this.DataAdapter.InsertCommand.Parameters[25].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[25].Value = ((string)(AffiliateID));
        }
        if ((ReceiptID == null)) {
            this.DataAdapter.InsertCommand.Parameters[26].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[26].Value = ((string)(ReceiptID));
        }
        if ((SubscriptionExpiryDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[27].Value = ((object)(SubscriptionExpiryDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[27].Value = ((object)(global::System.DBNull.Value));
        }
        if ((FloatingSeats.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[28].Value = ((object)(FloatingSeats.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[28].Value = ((object)(global::System.DBNull.Value));
        }
        if ((FloatingLicenseLocation == null)) {
            this.DataAdapter.InsertCommand.Parameters[29].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
        }
        if ((Features == null)) {
            this.DataAdapter.InsertCommand.Parameters[30].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[30].Value = ((string)(Features));
        }
        if ((IP_Address == null)) {
            this.DataAdapter.InsertCommand.Parameters[31].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[31].Value = ((string)(IP_Address));
        }
        if ((Properties == null)) {
            this.DataAdapter.InsertCommand.Parameters[32].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[32].Value = ((string)(Properties));
        }
        // LicenseModel and OrderStatus are the only long-typed arguments; their values are boxed
        // as Int64, so the matching parameters must accept a 64-bit value.
        if ((LicenseModel.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[33].Value = ((object)(LicenseModel.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[33].Value = ((object)(global::System.DBNull.Value));
        }
        if ((SubscriptionDuration.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[34].Value = ((object)(SubscriptionDuration.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[34].Value = ((object)(global::System.DBNull.Value));
        }
        if ((OrderStatus.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[35].Value = ((object)(OrderStatus.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[35].Value = ((object)(global::System.DBNull.Value));
        }
        if ((ComputerType.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[36].Value = ((object)(ComputerType.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[36].Value = ((object)(global::System.DBNull.Value));
        }
        if ((BundleID == null)) {
            this.DataAdapter.InsertCommand.Parameters[37].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[37].Value = ((string)(BundleID));
        }
        if ((LegacyKey == null)) {
            this.DataAdapter.InsertCommand.Parameters[38].Value = ((object)(global::System.DBNull.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[38].Value = ((string)(LegacyKey));
        }
        if ((MaxReleaseCount.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[39].Value = ((object)(MaxReleaseCount.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[39].Value = ((object)(global::System.DBNull.Value));
        }
        if ((MaxReleasePeriodInDays.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[40].Value = ((object)(MaxReleasePeriodInDays.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[40].Value = ((object)(global::System.DBNull.Value));
        }
        if ((OrganizationID.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[41].Value = ((object)(OrganizationID.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[41].Value = ((object)(global::System.DBNull.Value));
        }
        // OfflineExpiryDate fills the last slot, index 42, so the insert command needs at least 43
        // parameters. With fewer, this indexer throws before the command ever runs.
        if ((OfflineExpiryDate.HasValue == true)) {
            this.DataAdapter.InsertCommand.Parameters[42].Value = ((object)(OfflineExpiryDate.Value));
        }
        else {
            this.DataAdapter.InsertCommand.Parameters[42].Value = ((object)(global::System.DBNull.Value));
        }
        // The state is captured before any Open call so the finally block can tell a connection
        // this method opened apart from one the caller already had open.
        global::System.Data.ConnectionState previousConnectionState = this.DataAdapter.InsertCommand.Connection.State;
        // The test masks with the Open flag rather than comparing for equality, so a connection
        // whose state includes Open alongside other flags counts as open and is not reopened. A
        // closed connection fails the test and is opened here.
        if (((this.DataAdapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                    != global::System.Data.ConnectionState.Open)) {
            this.DataAdapter.InsertCommand.Connection.Open();
        }
        try {
            // ExecuteNonQuery returns the number of affected rows, normally 1 for a single-row
            // insert. Provider errors such as a constraint violation surface as exceptions from
            // this call, not as a zero return.
            int returnValue = this.DataAdapter.InsertCommand.ExecuteNonQuery();
            return returnValue;
        }
        finally {
            // The connection is closed only if it started out Closed, so ownership stays with
            // whoever opened it. This also runs when ExecuteNonQuery throws, so a failed insert
            // does not leave behind a connection this method opened. A connection that was already
            // open before the call is left open.
            if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                this.DataAdapter.InsertCommand.Connection.Close();
            }
        }
    }
}
