/*
 * Writes one row through the class's Adapter by copying 41 arguments, in order, into positional
 * slots 0 to 40 of its InsertCommand and then running that command once. Each reference argument
 * that is null and each nullable argument without a value becomes DBNull.Value; every other value
 * is stored as is. Once the parameters are filled, the method opens the command's connection if it
 * is not open, executes the command, and closes the connection again only if it started out
 * closed. The result is the affected-row count from the command.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {

	public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {

		/// <summary>
		/// The attributes make debuggers step over this method and mark it as the default Insert
		/// method for design-time data binding, such as an ObjectDataSource. All 41 slots are
		/// rewritten on every call, so no value from an earlier call is carried over. Each slot's
		/// index must match the order of InsertCommand's parameter collection; reordering the
		/// arguments without reordering that collection would put values in the wrong columns.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
		public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string IP_Address, string Features, global::System.Nullable<int> ComputerType, global::System.Nullable<int> SubscriptionDuration, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
			// Reference-typed arguments are tested against null. Null is sent as DBNull.Value
			// because a parameter whose Value is null is not sent as SQL NULL by ADO.NET. An empty
			// string is not null, so it is stored as an empty string rather than as NULL.
			if ((ActivationKey == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(0))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(0))].Value = ((string)(ActivationKey));
			}
			if ((ComputerKey == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(1))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(1))].Value = ((string)(ComputerKey));
			}
			if ((ComputerID == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(2))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(2))].Value = ((string)(ComputerID));
			}
			// Nullable value-type arguments branch on HasValue instead of a null check. For
			// example, UserID = 42 puts the boxed int 42 into slot 3, while UserID = null puts
			// DBNull.Value there.
			if ((UserID.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(3))].Value = ((int)(UserID.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(3))].Value = global::System.DBNull.Value;
			}
			if ((ProductID.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(4))].Value = ((int)(ProductID.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(4))].Value = global::System.DBNull.Value;
			}
			if ((MajorVersion == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(5))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(5))].Value = ((string)(MajorVersion));
			}
			if ((MinorVersion == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(6))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(6))].Value = ((string)(MinorVersion));
			}
			// Dates follow the same HasValue pattern. The DateTime is passed unchanged, so any
			// conversion to the column's date type is left to the provider.
			if ((OrderDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(7))].Value = ((System.DateTime)(OrderDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(7))].Value = global::System.DBNull.Value;
			}
			if ((ActivationDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(8))].Value = ((System.DateTime)(ActivationDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(8))].Value = global::System.DBNull.Value;
			}
			if ((LastAccessedDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(9))].Value = ((System.DateTime)(LastAccessedDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(9))].Value = global::System.DBNull.Value;
			}
			if ((CreationDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(10))].Value = ((System.DateTime)(CreationDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(10))].Value = global::System.DBNull.Value;
			}
			if ((ActivationCount.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(11))].Value = ((int)(ActivationCount.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(11))].Value = global::System.DBNull.Value;
			}
			if ((OrderID == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(12))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(12))].Value = ((string)(OrderID));
			}
			if ((Comment == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(13))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(13))].Value = ((string)(Comment));
			}
			if ((MaintenanceRenewalDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(14))].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(14))].Value = global::System.DBNull.Value;
			}
			// Boolean flags use the same HasValue pattern. A missing value becomes NULL rather
			// than false, so the stored column can hold three states.
			if ((MaintenancePlanNotification.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(15))].Value = ((bool)(MaintenancePlanNotification.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(15))].Value = global::System.DBNull.Value;
			}
			if ((GenericLicense.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(16))].Value = ((bool)(GenericLicense.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(16))].Value = global::System.DBNull.Value;
			}
			if ((ReleaseCount.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(17))].Value = ((int)(ReleaseCount.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(17))].Value = global::System.DBNull.Value;
			}
			if ((ReleaseDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(18))].Value = ((System.DateTime)(ReleaseDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(18))].Value = global::System.DBNull.Value;
			}
			if ((NumLicenses.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(19))].Value = ((int)(NumLicenses.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(19))].Value = global::System.DBNull.Value;
			}
			if ((AvailableLicenses.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(20))].Value = ((int)(AvailableLicenses.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(20))].Value = global::System.DBNull.Value;
			}
			// String slots and nullable slots are interleaved in the parameter order. A new column
			// must go at the position its parameter holds in InsertCommand, not simply be appended
			// to the end of this method.
			if ((ComputerName == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(21))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(21))].Value = ((string)(ComputerName));
			}
			if ((ClientVersion == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(22))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(22))].Value = ((string)(ClientVersion));
			}
			if ((Disabled.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(23))].Value = ((bool)(Disabled.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(23))].Value = global::System.DBNull.Value;
			}
			if ((UserData1 == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(24))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(24))].Value = ((string)(UserData1));
			}
			if ((AffiliateID == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(25))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(25))].Value = ((string)(AffiliateID));
			}
			if ((ReceiptID == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(26))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(26))].Value = ((string)(ReceiptID));
			}
			if ((SubscriptionExpiryDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(27))].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(27))].Value = global::System.DBNull.Value;
			}
			if ((FloatingSeats.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(28))].Value = ((int)(FloatingSeats.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(28))].Value = global::System.DBNull.Value;
			}
			if ((FloatingLicenseLocation == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(29))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(29))].Value = ((string)(FloatingLicenseLocation));
			}
			if ((Properties == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(30))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(30))].Value = ((string)(Properties));
			}
			if ((IP_Address == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(31))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(31))].Value = ((string)(IP_Address));
			}
			if ((Features == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(32))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(32))].Value = ((string)(Features));
			}
			// From here to slot 40 the pattern repeats. The last index written, 40, is the 41st
			// argument, OfflineExpiryDate.
			if ((ComputerType.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(33))].Value = ((int)(ComputerType.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(33))].Value = global::System.DBNull.Value;
			}
			if ((SubscriptionDuration.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(34))].Value = ((int)(SubscriptionDuration.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(34))].Value = global::System.DBNull.Value;
			}
			if ((BundleID == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(35))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(35))].Value = ((string)(BundleID));
			}
			if ((LegacyKey == null)) {
				this.Adapter.InsertCommand.Parameters[((int)(36))].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(36))].Value = ((string)(LegacyKey));
			}
			if ((MaxReleaseCount.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(37))].Value = ((int)(MaxReleaseCount.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(37))].Value = global::System.DBNull.Value;
			}
			if ((MaxReleasePeriodInDays.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(38))].Value = ((int)(MaxReleasePeriodInDays.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(38))].Value = global::System.DBNull.Value;
			}
			if ((OrganizationID.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(39))].Value = ((int)(OrganizationID.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(39))].Value = global::System.DBNull.Value;
			}
			if ((OfflineExpiryDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[((int)(40))].Value = ((System.DateTime)(OfflineExpiryDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[((int)(40))].Value = global::System.DBNull.Value;
			}
			// The state is captured before anything is opened, so the finally block can tell
			// whether this method or the caller owns the open connection.
			global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
			// The test is bitwise because ConnectionState is a flags enum. For example, Closed (0)
			// & Open (1) gives 0, which is not Open, so the connection is opened; an already open
			// connection gives 1 & 1 = 1, and Open is skipped.
			if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				// Opening happens after all parameters are set, so a parameter assignment that
				// throws never leaves a connection opened by this method.
				this.Adapter.InsertCommand.Connection.Open();
			}
			// The result is declared outside the try block so it can be returned after the finally
			// block has run.
			int returnValue;
			try {
				// ExecuteNonQuery returns the number of rows affected, as reported by the
				// provider. Callers can read it to see whether the row was written.
				returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
			}
			finally {
				// The connection is closed only when it was Closed before the call. A connection
				// the caller opened beforehand stays open for its later work. Because this runs in
				// finally, a connection opened here is closed even when ExecuteNonQuery throws.
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					this.Adapter.InsertCommand.Connection.Close();
				}
			}
			// The affected-row count goes back unchanged; exceptions from opening or executing
			// reach the caller.
			return returnValue;
		}
	}
}
#pragma warning restore 1591
