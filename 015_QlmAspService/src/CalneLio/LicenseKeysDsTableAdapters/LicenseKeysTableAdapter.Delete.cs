/*
 * Deletes one license-key row through the adapter's shared delete command, matching on the row's
 * original column values. Each original value is written into DeleteCommand.Parameters by fixed
 * position. Nullable columns use a pair of slots: a flag set to 1 for a null original or 0 for a
 * present one, followed by the value or DBNull. After binding, the method opens the command's
 * connection only if it is not already open. It runs the command and returns its affected-row
 * count. It closes the connection again only when it found it closed, so a caller's open
 * connection stays open.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
	
	
	public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
		/// <summary>
		/// Parameters map to DeleteCommand.Parameters purely by position. Original_ID takes slot 0,
		/// and each of the 41 following columns takes two slots, so the k-th of them uses flag slot
		/// 2k-1 and value slot 2k. ActivationKey (k=1) uses slots 1 and 2, and OfflineExpiryDate
		/// (k=41) uses 81 and 82, for 83 slots in all. Every call rewrites all 83 slots, so no
		/// value from an earlier call on the shared command survives. The Delete/true attribute
		/// marks this as the default delete method for designer-driven data binding.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
		public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, global::System.Nullable<long> Original_LicenseModel, global::System.Nullable<int> Original_SubscriptionDuration, global::System.Nullable<long> Original_OrderStatus, global::System.Nullable<int> Original_ComputerType, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
			// The ID is a non-nullable int, so it has no flag slot and is always bound directly
			// into slot 0.
			this.Adapter.DeleteCommand.Parameters[0].Value = ((int)(Original_ID));
			// For reference-type columns the null test comes first: null gives flag 1 and DBNull,
			// anything else gives flag 0 and the string. An empty string is not null, so it binds
			// as flag 0 with an empty value rather than as a null original.
			if ((Original_ActivationKey == null)) {
				this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[2].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[2].Value = ((string)(Original_ActivationKey));
			}
			// The same null-flag pattern fills slots 3 and 4, and then 5 and 6 for ComputerID
			// below. Each string column advances the slot pair by two.
			if ((Original_ComputerKey == null)) {
				this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[4].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[4].Value = ((string)(Original_ComputerKey));
			}
			if ((Original_ComputerID == null)) {
				this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[6].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[6].Value = ((string)(Original_ComputerID));
			}
			// For Nullable<T> columns the test is on HasValue, so the branches appear in the
			// opposite order to the string columns. The mapping is unchanged: a present value
			// gives flag 0 and the unwrapped value, and an absent one gives flag 1 and DBNull.
			if ((Original_UserID.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[8].Value = ((object)(Original_UserID.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[8].Value = global::System.DBNull.Value;
			}
			// ProductID is the fifth column after the ID, so by the 2k-1/2k rule it lands in slots
			// 9 and 10.
			if ((Original_ProductID.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[9].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[10].Value = ((object)(Original_ProductID.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[9].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[10].Value = global::System.DBNull.Value;
			}
			// Version numbers are carried as strings here, so they use the reference-null test,
			// not HasValue.
			if ((Original_MajorVersion == null)) {
				this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[12].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[12].Value = ((string)(Original_MajorVersion));
			}
			if ((Original_MinorVersion == null)) {
				this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[14].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[14].Value = ((string)(Original_MinorVersion));
			}
			// Date columns bind the unwrapped DateTime, boxed as object. Whether an original value
			// still matches the stored one depends on the command text and the column type,
			// neither of which this method controls.
			if ((Original_OrderDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[16].Value = ((object)(Original_OrderDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[16].Value = global::System.DBNull.Value;
			}
			if ((Original_ActivationDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[18].Value = ((object)(Original_ActivationDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[18].Value = global::System.DBNull.Value;
			}
			if ((Original_LastAccessedDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[20].Value = ((object)(Original_LastAccessedDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[20].Value = global::System.DBNull.Value;
			}
			if ((Original_CreationDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[22].Value = ((object)(Original_CreationDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[22].Value = global::System.DBNull.Value;
			}
			// ActivationCount is the twelfth column after the ID, giving slots 23 and 24, which
			// agrees with 2×12-1 and 2×12.
			if ((Original_ActivationCount.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[24].Value = ((object)(Original_ActivationCount.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[24].Value = global::System.DBNull.Value;
			}
			// OrderID is a string even though ProductID and UserID are nullable ints, so it
			// follows the reference-null branch order.
			if ((Original_OrderID == null)) {
				this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[26].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[26].Value = ((string)(Original_OrderID));
			}
			if ((Original_Comment == null)) {
				this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[28].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[28].Value = ((string)(Original_Comment));
			}
			if ((Original_MaintenanceRenewalDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[30].Value = ((object)(Original_MaintenanceRenewalDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[30].Value = global::System.DBNull.Value;
			}
			// Boolean columns bind the unwrapped bool. A null original still goes through the
			// flag-1/DBNull branch, not as false.
			if ((Original_MaintenancePlanNotification.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[32].Value = ((object)(Original_MaintenancePlanNotification.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[32].Value = global::System.DBNull.Value;
			}
			if ((Original_GenericLicense.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[34].Value = ((object)(Original_GenericLicense.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[34].Value = global::System.DBNull.Value;
			}
			if ((Original_ReleaseCount.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[36].Value = ((object)(Original_ReleaseCount.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[36].Value = global::System.DBNull.Value;
			}
			if ((Original_ReleaseDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[37].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[38].Value = ((object)(Original_ReleaseDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[37].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[38].Value = global::System.DBNull.Value;
			}
			// NumLicenses and AvailableLicenses fill slots 39–40 and 41–42, the twentieth and
			// twenty-first columns.
			if ((Original_NumLicenses.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[39].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[40].Value = ((object)(Original_NumLicenses.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[39].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[40].Value = global::System.DBNull.Value;
			}
			if ((Original_AvailableLicenses.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[41].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[42].Value = ((object)(Original_AvailableLicenses.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[41].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[42].Value = global::System.DBNull.Value;
			}
			// ComputerName and ClientVersion continue the string pattern in slots 43–46.
			if ((Original_ComputerName == null)) {
				this.Adapter.DeleteCommand.Parameters[43].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[44].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[43].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[44].Value = ((string)(Original_ComputerName));
			}
			if ((Original_ClientVersion == null)) {
				this.Adapter.DeleteCommand.Parameters[45].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[46].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[45].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[46].Value = ((string)(Original_ClientVersion));
			}
			// A Disabled value of false is still a present value, so it binds flag 0 and false.
			// Only a missing value gives flag 1.
			if ((Original_Disabled.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[47].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[48].Value = ((object)(Original_Disabled.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[47].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[48].Value = global::System.DBNull.Value;
			}
			if ((Original_AffiliateID == null)) {
				this.Adapter.DeleteCommand.Parameters[49].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[50].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[49].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[50].Value = ((string)(Original_AffiliateID));
			}
			if ((Original_ReceiptID == null)) {
				this.Adapter.DeleteCommand.Parameters[51].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[52].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[51].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[52].Value = ((string)(Original_ReceiptID));
			}
			// SubscriptionExpiryDate is the twenty-seventh column, so it uses slots 53 and 54.
			if ((Original_SubscriptionExpiryDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[53].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[54].Value = ((object)(Original_SubscriptionExpiryDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[53].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[54].Value = global::System.DBNull.Value;
			}
			if ((Original_FloatingSeats.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[55].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[56].Value = ((object)(Original_FloatingSeats.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[55].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[56].Value = global::System.DBNull.Value;
			}
			if ((Original_FloatingLicenseLocation == null)) {
				this.Adapter.DeleteCommand.Parameters[57].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[58].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[57].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[58].Value = ((string)(Original_FloatingLicenseLocation));
			}
			// Features and IP_Address are strings in slots 59–62. As with every string column,
			// null is the only case that produces DBNull.
			if ((Original_Features == null)) {
				this.Adapter.DeleteCommand.Parameters[59].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[60].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[59].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[60].Value = ((string)(Original_Features));
			}
			if ((Original_IP_Address == null)) {
				this.Adapter.DeleteCommand.Parameters[61].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[62].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[61].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[62].Value = ((string)(Original_IP_Address));
			}
			// LicenseModel and, below, OrderStatus are Nullable<long>, so the boxed value placed
			// in their slots is an Int64 rather than an Int32.
			if ((Original_LicenseModel.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[63].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[64].Value = ((object)(Original_LicenseModel.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[63].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[64].Value = global::System.DBNull.Value;
			}
			if ((Original_SubscriptionDuration.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[65].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[66].Value = ((object)(Original_SubscriptionDuration.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[65].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[66].Value = global::System.DBNull.Value;
			}
			if ((Original_OrderStatus.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[67].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[68].Value = ((object)(Original_OrderStatus.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[67].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[68].Value = global::System.DBNull.Value;
			}
			if ((Original_ComputerType.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[69].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[70].Value = ((object)(Original_ComputerType.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[69].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[70].Value = global::System.DBNull.Value;
			}
			// BundleID and LegacyKey fill slots 71–74 with the string null-flag pattern.
			if ((Original_BundleID == null)) {
				this.Adapter.DeleteCommand.Parameters[71].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[72].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[71].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[72].Value = ((string)(Original_BundleID));
			}
			if ((Original_LegacyKey == null)) {
				this.Adapter.DeleteCommand.Parameters[73].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[74].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.DeleteCommand.Parameters[73].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[74].Value = ((string)(Original_LegacyKey));
			}
			// MaxReleaseCount, MaxReleasePeriodInDays and OrganizationID take slots 75–80 as
			// nullable ints.
			if ((Original_MaxReleaseCount.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[75].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[76].Value = ((object)(Original_MaxReleaseCount.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[75].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[76].Value = global::System.DBNull.Value;
			}
			if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[77].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[78].Value = ((object)(Original_MaxReleasePeriodInDays.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[77].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[78].Value = global::System.DBNull.Value;
			}
			if ((Original_OrganizationID.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[79].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[80].Value = ((object)(Original_OrganizationID.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[79].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[80].Value = global::System.DBNull.Value;
			}
			// OfflineExpiryDate is the last column and fills slots 81 and 82. Adding or reordering
			// a column means shifting these indices to keep them in step with the command's
			// parameter collection, because nothing here looks parameters up by name.
			if ((Original_OfflineExpiryDate.HasValue == true)) {
				this.Adapter.DeleteCommand.Parameters[81].Value = ((object)(0));
				this.Adapter.DeleteCommand.Parameters[82].Value = ((object)(Original_OfflineExpiryDate.Value));
			}
			else {
				this.Adapter.DeleteCommand.Parameters[81].Value = ((object)(1));
				this.Adapter.DeleteCommand.Parameters[82].Value = global::System.DBNull.Value;
			}
			// The state is read before any Open call so that the finally block can tell whether
			// the connection was already open or was opened here.
			global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
			// The test uses a bitwise AND against the Open flag, since ConnectionState is a flags
			// enum and an open connection may carry other bits such as Executing or Fetching
			// alongside Open.
			if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				// If Open throws, control never reaches the try block. The exception then
				// propagates without the finally block running.
				this.Adapter.DeleteCommand.Connection.Open();
			}
			int returnValue;
			try {
				// ExecuteNonQuery returns the number of rows the command affected. A result of 0
				// means no row met the command's conditions for the bound original values.
				returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
			}
			finally {
				// The connection is closed only when it started out Closed. If the caller held it
				// open, for example to share it across several adapter calls, it is left open. The
				// finally block also closes a connection this method opened when ExecuteNonQuery
				// throws.
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					this.Adapter.DeleteCommand.Connection.Close();
				}
			}
			// The affected-row count is returned unchanged. Callers decide for themselves whether
			// 0 or more than 1 row counts as a problem.
			return returnValue;
		}
	}
}
