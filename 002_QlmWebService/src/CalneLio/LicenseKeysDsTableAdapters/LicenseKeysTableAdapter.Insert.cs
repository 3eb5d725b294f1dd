/*
 * Writes one new row through the adapter's InsertCommand, taking each column as its own argument.
 * Insert copies its 43 arguments, in order, into positional parameters 0 through 42 of that
 * command, turning every null string or empty Nullable into DBNull.Value so the database receives
 * SQL NULL. It then makes sure the command's connection is open, runs the statement with
 * ExecuteNonQuery, and returns the row count the provider reports. A connection the caller had
 * already opened is left open, and one that was Closed on entry is closed again, even when the
 * statement throws.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {

    
        /// <summary>
        /// Insert is virtual, so a subclass can wrap or replace it. DebuggerNonUserCode makes the
        /// debugger step over its body. DataObjectMethod with Insert and true marks it as the
        /// default insert method that data-binding designers such as ObjectDataSource pick for this
        /// component. The method needs DataAdapter and its InsertCommand, with 43 parameters and a
        /// connection, to be set up before the call; it only fills in and runs that command.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, global::System.Nullable<long> LicenseModel, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> OrderStatus, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            // Only null maps to DBNull. An empty string is not null, so it is sent as an empty
            // string, and callers who want SQL NULL must pass null. The cast to string just
            // restates the argument's type.
            if ((ActivationKey == null)) {
                // DBNull.Value is the ADO.NET marker for SQL NULL in a parameter value, so this
                // column is stored as NULL for a null argument.
                this.DataAdapter.InsertCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                this.DataAdapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                this.DataAdapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[2].Value = ((string)(ComputerID));
            }
            // For Nullable arguments the branches run the other way round from the string checks:
            // HasValue true sends the unwrapped value, and otherwise DBNull is sent. For example,
            // UserID = null with ProductID = 5 leaves Parameters[3] as DBNull.Value and puts the
            // boxed int 5 in Parameters[4].
            if ((UserID.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[3].Value = ((int)(UserID.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[4].Value = ((int)(ProductID.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                this.DataAdapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[5].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                this.DataAdapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[6].Value = ((string)(MinorVersion));
            }
            // Dates are passed as DateTime values unchanged. No time-zone or Kind conversion
            // happens here, so the provider receives whatever Kind the caller built.
            if ((OrderDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[7].Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[8].Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[9].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[10].Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[11].Value = ((int)(ActivationCount.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                this.DataAdapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[12].Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                this.DataAdapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[13].Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[14].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            // Flags have three states: true, false, or no value. Only the third becomes NULL in
            // the row; false is sent as a real false.
            if ((MaintenancePlanNotification.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[15].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[16].Value = ((bool)(GenericLicense.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[17].Value = ((int)(ReleaseCount.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[18].Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[19].Value = ((int)(NumLicenses.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[20].Value = ((int)(AvailableLicenses.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                this.DataAdapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[21].Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                this.DataAdapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[22].Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[23].Value = ((bool)(Disabled.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                this.DataAdapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[24].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                this.DataAdapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[25].Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                this.DataAdapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[26].Value = ((string)(ReceiptID));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[27].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[28].Value = ((int)(FloatingSeats.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                this.DataAdapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                this.DataAdapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[30].Value = ((string)(Features));
            }
            if ((IP_Address == null)) {
                this.DataAdapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            if ((Properties == null)) {
                this.DataAdapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[32].Value = ((string)(Properties));
            }
            // LicenseModel and OrderStatus (index 35) are the only two arguments typed as long, so
            // their parameters carry 64-bit values while the other numeric ones carry int.
            if ((LicenseModel.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[33].Value = ((long)(LicenseModel.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[34].Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((OrderStatus.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[35].Value = ((long)(OrderStatus.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[36].Value = ((int)(ComputerType.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                this.DataAdapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[37].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                this.DataAdapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[38].Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[39].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[40].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[41].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            // Index 42 is the last parameter. By this point every slot from 0 to 42 has been
            // assigned on this call, so no value left on the shared command by an earlier Insert
            // can carry into this row.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.DataAdapter.InsertCommand.Parameters[42].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                this.DataAdapter.InsertCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            // The state is captured before anything changes so the finally block can restore it:
            // only a connection that was Closed on entry is closed on exit.
            global::System.Data.ConnectionState previousConnectionState = this.DataAdapter.InsertCommand.Connection.State;
            // The test masks the Open bit rather than comparing for equality, because
            // ConnectionState is a flags enum. A connection already Open, even if also flagged as
            // Executing or Fetching, is reused rather than opened again.
            if (((this.DataAdapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Opening happens before the try. If Open throws, there is nothing to close, and
                // the exception reaches the caller with the parameter values still set on the
                // command.
                this.DataAdapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the statement affected, which is 1
                // for a single-row insert. Some providers or server settings report -1 instead, so
                // callers should not read the value as a strict success flag.
                returnValue = this.DataAdapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                // This compares with Closed exactly instead of masking. A connection the caller
                // had open beforehand stays open for the caller's further commands, so this method
                // never closes a connection it did not open.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.DataAdapter.InsertCommand.Connection.Close();
                }
            }
            // The count is returned only after the finally block has run. An exception from
            // ExecuteNonQuery skips this line and propagates to the caller once the connection
            // cleanup is done.
            return returnValue;
        }
    }
}
