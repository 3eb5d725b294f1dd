/*
 * Adds one row to the license key history table by copying 41 arguments into the insert command's
 * parameters at indexes 0 through 40 and then running that command once. Each null string or empty
 * nullable becomes DBNull, so the column receives SQL NULL rather than a default or an empty
 * value. The command's connection is opened only if it is not already open, and it is closed
 * afterwards only if it was closed before the call. A caller that opened the connection itself
 * therefore finds it still open, which lets several inserts share one open connection. The result
 * is the affected-row count that ExecuteNonQuery reports.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters
{
	/// <summary>
	///Represents the connection and commands used to retrieve and save data.
	///</summary>
	public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component
	{
		/// <summary>
		/// The DataObjectMethod attribute with true marks this as the default insert method, so
		/// design-time data sources such as ObjectDataSource pick it automatically. Arguments are
		/// matched to parameters by index, not by name, so the argument order here must stay
		/// aligned with the order of the insert command's parameter collection; reordering either
		/// side silently writes values into the wrong columns.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
		public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string IP_Address, string Features, global::System.Nullable<int> ComputerType, global::System.Nullable<int> SubscriptionDuration, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
			// Only null maps to DBNull; an empty string is not null and is sent as an empty value.
			// For example, ActivationKey = "" stores an empty string, while ActivationKey = null
			// stores NULL. The same rule holds for every string argument below.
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
			// Nullable value types are tested with HasValue instead of a null comparison: UserID =
			// 5 stores 5, while a UserID with no value stores NULL. The explicit cast unwraps the
			// int so the parameter holds a plain boxed int rather than a Nullable.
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
			// DateTime values are passed through as they are, with their Kind and time of day
			// unchanged, so any time-zone normalisation must happen before this call. An OrderDate
			// with no value stores NULL instead of DateTime.MinValue.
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
			// Boolean flags are three-state here: true, false, or NULL when the nullable has no
			// value. The flag columns can therefore record "not specified" as distinct from false.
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
			// Parameter values are written into the adapter's shared insert command and stay there
			// after the call returns. Concurrent calls on the same adapter instance would
			// overwrite each other's values before execution.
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
			// This is the last parameter, index 40. A new column needs a new method argument and a
			// matching parameter at the next index, otherwise the command's parameter count and
			// this method disagree.
			if ((OfflineExpiryDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[40].Value = ((System.DateTime)(OfflineExpiryDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
			}
			// The state is captured before any Open call so the finally block can restore exactly
			// what the caller had. Testing the state after opening would always see Open and never
			// close the connection.
			global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
			// ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
			// an equality check. A connection whose state combines Open with other flags still
			// counts as open and is not reopened.
			if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				// Open runs only when the Open bit is clear. Calling Open on a connection that is
				// already open raises an InvalidOperationException, which this check avoids.
				this.Adapter.InsertCommand.Connection.Open();
			}
			int returnValue;
			try {
				// ExecuteNonQuery returns the number of rows the provider reports as affected. For
				// a single-row insert that is normally 1. Any exception from the database, such as
				// a constraint violation, propagates to the caller after the finally block has
				// run.
				returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
			}
			finally {
				// The connection is closed only when it was exactly Closed before the call.
				// Because this runs in finally, a connection the method opened is also closed when
				// the insert throws. A connection that was already open, for example inside a
				// caller's transaction, is left open in both the success and failure paths.
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					this.Adapter.InsertCommand.Connection.Close();
				}
			}
			// The count comes straight from ExecuteNonQuery, with no check that it equals 1. A
			// caller that needs to confirm the row was written must test this value itself.
			return returnValue;
		}
	}
}
