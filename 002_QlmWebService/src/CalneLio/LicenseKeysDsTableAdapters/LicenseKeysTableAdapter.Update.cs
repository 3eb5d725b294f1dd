/*
 * Writes one license-key row back to the database. It fills the positional parameters of the
 * adapter's DataAdapter.UpdateCommand and runs that command once. Parameters 0 to 42 carry the new
 * column values, parameter 43 carries the row's original ID, and parameters 44 to 125 carry the
 * original values of 41 columns as flag/value pairs. A null string, or a nullable value with no
 * value, becomes DBNull throughout. The method opens the command's connection if needed and closes
 * it afterwards only when it was closed on entry, so it works both alone and inside a connection
 * the caller manages.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;

namespace CalneLio.LicenseKeysDsTableAdapters {
	public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
		/// <summary>
		/// Updates from explicit values rather than from a DataRow. Every argument is written into
		/// UpdateCommand.Parameters by a fixed index, so the order used here must match the
		/// command's parameter collection exactly; inserting a column shifts every later index. The
		/// DataObjectMethod attribute with true marks this as the default update method for
		/// data-source designers, and DebuggerNonUserCode makes the debugger step over it. The
		/// return value is whatever ExecuteNonQuery reports.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
		public virtual int Update(
					string ActivationKey, 
					string ComputerKey, 
					string ComputerID, 
					int? UserID, 
					int? ProductID, 
					string MajorVersion, 
					string MinorVersion, 
					System.DateTime? OrderDate, 
					System.DateTime? ActivationDate, 
					System.DateTime? LastAccessedDate, 
					System.DateTime? CreationDate, 
					int? ActivationCount, 
					string OrderID, 
					string Comment, 
					System.DateTime? MaintenanceRenewalDate, 
					bool? MaintenancePlanNotification, 
					bool? GenericLicense, 
					int? ReleaseCount, 
					System.DateTime? ReleaseDate, 
					int? NumLicenses, 
					int? AvailableLicenses, 
					string ComputerName, 
					string ClientVersion, 
					bool? Disabled, 
					string UserData1, 
					string AffiliateID, 
					string ReceiptID, 
					System.DateTime? SubscriptionExpiryDate, 
					int? FloatingSeats, 
					string FloatingLicenseLocation, 
					string Features, 
					string IP_Address, 
					string Properties, 
					long? LicenseModel, 
					int? SubscriptionDuration, 
					long? OrderStatus, 
					int? ComputerType, 
					string BundleID, 
					string LegacyKey, 
					int? MaxReleaseCount, 
					int? MaxReleasePeriodInDays, 
					int? OrganizationID, 
					System.DateTime? OfflineExpiryDate, 
					int Original_ID, 
					string Original_ActivationKey, 
					string Original_ComputerKey, 
					string Original_ComputerID, 
					int? Original_UserID, 
					int? Original_ProductID, 
					string Original_MajorVersion, 
					string Original_MinorVersion, 
					System.DateTime? Original_OrderDate, 
					System.DateTime? Original_ActivationDate, 
					System.DateTime? Original_LastAccessedDate, 
					System.DateTime? Original_CreationDate, 
					int? Original_ActivationCount, 
					string Original_OrderID, 
					string Original_Comment, 
					System.DateTime? Original_MaintenanceRenewalDate, 
					bool? Original_MaintenancePlanNotification, 
					bool? Original_GenericLicense, 
					int? Original_ReleaseCount, 
					System.DateTime? Original_ReleaseDate, 
					int? Original_NumLicenses, 
					int? Original_AvailableLicenses, 
					string Original_ComputerName, 
					string Original_ClientVersion, 
					bool? Original_Disabled, 
					string Original_AffiliateID, 
					string Original_ReceiptID, 
					System.DateTime? Original_SubscriptionExpiryDate, 
					int? Original_FloatingSeats, 
					string Original_FloatingLicenseLocation, 
					string Original_Features, 
					string Original_IP_Address, 
					long? Original_LicenseModel, 
					int? Original_SubscriptionDuration, 
					long? Original_OrderStatus, 
					int? Original_ComputerType, 
					string Original_BundleID, 
					string Original_LegacyKey, 
					int? Original_MaxReleaseCount, 
					int? Original_MaxReleasePeriodInDays, 
					int? Original_OrganizationID, 
					System.DateTime? Original_OfflineExpiryDate) {
			// New-value section, indexes 0 to 42, one per argument in signature order. A null
			// string is sent as DBNull, so the column becomes SQL NULL. An empty string is not
			// null and is sent as "", so passing "" and passing null store different values.
			if ((ActivationKey == null)) {
				this.DataAdapter.UpdateCommand.Parameters[0].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[0].Value = ((string)(ActivationKey));
			}
			// Each if/else writes the same slot on both branches, so every index is assigned
			// exactly once per call. The command object is reused across calls, and this is why a
			// value left from a previous call is always overwritten and never carried over.
			if ((ComputerKey == null)) {
				this.DataAdapter.UpdateCommand.Parameters[1].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[1].Value = ((string)(ComputerKey));
			}
			if ((ComputerID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[2].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[2].Value = ((string)(ComputerID));
			}
			// Nullable value types are tested with HasValue rather than a null check. When a value
			// is present, the underlying int is boxed to object: UserID = 42 sends 42, while
			// UserID = null sends DBNull. The same shape repeats for every int?, DateTime?, bool?
			// and long? argument below.
			if ((UserID.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[3].Value = ((object)(UserID.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[3].Value = System.DBNull.Value;
			}
			if ((ProductID.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[4].Value = ((object)(ProductID.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[4].Value = System.DBNull.Value;
			}
			// Version parts are passed as strings and are not parsed or normalised here, so "10"
			// and "010" are stored as different values.
			if ((MajorVersion == null)) {
				this.DataAdapter.UpdateCommand.Parameters[5].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[5].Value = ((string)(MajorVersion));
			}
			if ((MinorVersion == null)) {
				this.DataAdapter.UpdateCommand.Parameters[6].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[6].Value = ((string)(MinorVersion));
			}
			// Dates are boxed unchanged. No time-zone or Kind conversion happens in this method,
			// so the caller's DateTime is exactly what reaches the parameter.
			if ((OrderDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[7].Value = ((object)(OrderDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[7].Value = System.DBNull.Value;
			}
			if ((ActivationDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[8].Value = ((object)(ActivationDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[8].Value = System.DBNull.Value;
			}
			if ((LastAccessedDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[9].Value = ((object)(LastAccessedDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[9].Value = System.DBNull.Value;
			}
			if ((CreationDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[10].Value = ((object)(CreationDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[10].Value = System.DBNull.Value;
			}
			// ActivationCount is written as given. This method does not increment or check
			// counters, so a caller bumping the count must pass the new total, e.g. 3 after 2.
			if ((ActivationCount.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[11].Value = ((object)(ActivationCount.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[11].Value = System.DBNull.Value;
			}
			// Strings are neither trimmed nor checked here. Whatever the caller passes, including
			// surrounding spaces, goes to the parameter as is.
			if ((OrderID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[12].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[12].Value = ((string)(OrderID));
			}
			if ((Comment == null)) {
				this.DataAdapter.UpdateCommand.Parameters[13].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[13].Value = ((string)(Comment));
			}
			if ((MaintenanceRenewalDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[14].Value = ((object)(MaintenanceRenewalDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[14].Value = System.DBNull.Value;
			}
			// Booleans are boxed as bool. A null bool? sends DBNull, which is a different stored
			// value from false.
			if ((MaintenancePlanNotification.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[15].Value = ((object)(MaintenancePlanNotification.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[15].Value = System.DBNull.Value;
			}
			if ((GenericLicense.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[16].Value = ((object)(GenericLicense.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[16].Value = System.DBNull.Value;
			}
			if ((ReleaseCount.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[17].Value = ((object)(ReleaseCount.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[17].Value = System.DBNull.Value;
			}
			if ((ReleaseDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[18].Value = ((object)(ReleaseDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[18].Value = System.DBNull.Value;
			}
			// NumLicenses and AvailableLicenses are set independently. Nothing here keeps
			// AvailableLicenses within NumLicenses, so any such rule must be kept by the caller.
			if ((NumLicenses.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[19].Value = ((object)(NumLicenses.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[19].Value = System.DBNull.Value;
			}
			if ((AvailableLicenses.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[20].Value = ((object)(AvailableLicenses.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[20].Value = System.DBNull.Value;
			}
			if ((ComputerName == null)) {
				this.DataAdapter.UpdateCommand.Parameters[21].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[21].Value = ((string)(ComputerName));
			}
			if ((ClientVersion == null)) {
				this.DataAdapter.UpdateCommand.Parameters[22].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[22].Value = ((string)(ClientVersion));
			}
			if ((Disabled.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[23].Value = ((object)(Disabled.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[23].Value = System.DBNull.Value;
			}
			// UserData1 is one of two columns, together with Properties at index 32, that take a
			// new value but have no Original_ argument. No original value for it enters the
			// original-value section.
			if ((UserData1 == null)) {
				this.DataAdapter.UpdateCommand.Parameters[24].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[24].Value = ((string)(UserData1));
			}
			if ((AffiliateID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[25].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[25].Value = ((string)(AffiliateID));
			}
			if ((ReceiptID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[26].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[26].Value = ((string)(ReceiptID));
			}
			if ((SubscriptionExpiryDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[27].Value = ((object)(SubscriptionExpiryDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[27].Value = System.DBNull.Value;
			}
			if ((FloatingSeats.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[28].Value = ((object)(FloatingSeats.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[28].Value = System.DBNull.Value;
			}
			if ((FloatingLicenseLocation == null)) {
				this.DataAdapter.UpdateCommand.Parameters[29].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
			}
			if ((Features == null)) {
				this.DataAdapter.UpdateCommand.Parameters[30].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[30].Value = ((string)(Features));
			}
			if ((IP_Address == null)) {
				this.DataAdapter.UpdateCommand.Parameters[31].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[31].Value = ((string)(IP_Address));
			}
			// Properties, like UserData1, has no original counterpart. From here on, original
			// pairs sit two slots earlier than the simple 44 + 2 × index rule would give.
			if ((Properties == null)) {
				this.DataAdapter.UpdateCommand.Parameters[32].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[32].Value = ((string)(Properties));
			}
			// LicenseModel, and OrderStatus at index 35, are long? and are boxed as 64-bit long
			// values, not int.
			if ((LicenseModel.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[33].Value = ((object)(LicenseModel.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[33].Value = System.DBNull.Value;
			}
			if ((SubscriptionDuration.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[34].Value = ((object)(SubscriptionDuration.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[34].Value = System.DBNull.Value;
			}
			if ((OrderStatus.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[35].Value = ((object)(OrderStatus.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[35].Value = System.DBNull.Value;
			}
			if ((ComputerType.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[36].Value = ((object)(ComputerType.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[36].Value = System.DBNull.Value;
			}
			if ((BundleID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[37].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[37].Value = ((string)(BundleID));
			}
			if ((LegacyKey == null)) {
				this.DataAdapter.UpdateCommand.Parameters[38].Value = ((object)(System.DBNull.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[38].Value = ((string)(LegacyKey));
			}
			// MaxReleaseCount and MaxReleasePeriodInDays are stored as given. Nothing here
			// compares ReleaseCount against MaxReleaseCount or checks that the period is positive.
			if ((MaxReleaseCount.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[39].Value = ((object)(MaxReleaseCount.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[39].Value = System.DBNull.Value;
			}
			if ((MaxReleasePeriodInDays.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[40].Value = ((object)(MaxReleasePeriodInDays.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[40].Value = System.DBNull.Value;
			}
			if ((OrganizationID.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[41].Value = ((object)(OrganizationID.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[41].Value = System.DBNull.Value;
			}
			// Last new-value slot. Index 42 closes the first block, so the original section begins
			// immediately at 43.
			if ((OfflineExpiryDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[42].Value = ((object)(OfflineExpiryDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[42].Value = System.DBNull.Value;
			}
			// Original_ID is a non-nullable int, so it is written without a null check. It is the
			// only original value with no flag, so it can never be sent as DBNull.
			this.DataAdapter.UpdateCommand.Parameters[43].Value = ((object)(Original_ID));
			// Original-value section, indexes 44 to 125, as 41 flag/value pairs. The first slot is
			// 1 when the original is null and 0 otherwise, and the second slot holds the original
			// or DBNull, so the two always agree. A separate flag is the usual way such commands
			// match a null original, because an SQL equality test against NULL never matches.
			if ((Original_ActivationKey == null)) {
				this.DataAdapter.UpdateCommand.Parameters[44].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[45].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[44].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[45].Value = ((string)(Original_ActivationKey));
			}
			if ((Original_ComputerKey == null)) {
				this.DataAdapter.UpdateCommand.Parameters[46].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[47].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[46].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[47].Value = ((string)(Original_ComputerKey));
			}
			if ((Original_ComputerID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[48].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[49].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[48].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[49].Value = ((string)(Original_ComputerID));
			}
			// For nullable value types the test runs the other way round from strings: HasValue
			// true gives flag 0. So Original_UserID = 42 sets index 50 to 0 and index 51 to 42,
			// while null sets 50 to 1 and 51 to DBNull.
			if ((Original_UserID.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[50].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[51].Value = ((object)(Original_UserID.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[50].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[51].Value = System.DBNull.Value;
			}
			if ((Original_ProductID.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[52].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[53].Value = ((object)(Original_ProductID.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[52].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[53].Value = System.DBNull.Value;
			}
			// For every column before UserData1, the pair index is 44 + 2 × i, where i is the
			// argument's new-value index. MajorVersion is new index 5, so its pair is 54 and 55.
			if ((Original_MajorVersion == null)) {
				this.DataAdapter.UpdateCommand.Parameters[54].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[55].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[54].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[55].Value = ((string)(Original_MajorVersion));
			}
			if ((Original_MinorVersion == null)) {
				this.DataAdapter.UpdateCommand.Parameters[56].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[57].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[56].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[57].Value = ((string)(Original_MinorVersion));
			}
			if ((Original_OrderDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[58].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[59].Value = ((object)(Original_OrderDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[58].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[59].Value = System.DBNull.Value;
			}
			if ((Original_ActivationDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[60].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[61].Value = ((object)(Original_ActivationDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[60].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[61].Value = System.DBNull.Value;
			}
			if ((Original_LastAccessedDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[62].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[63].Value = ((object)(Original_LastAccessedDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[62].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[63].Value = System.DBNull.Value;
			}
			if ((Original_CreationDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[64].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[65].Value = ((object)(Original_CreationDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[64].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[65].Value = System.DBNull.Value;
			}
			// Original_ arguments carry the values as last read, separately from the new ones, so
			// a caller changing a single column still passes both sets in full. There is no way to
			// skip an original: passing null always means "the original was null" and sends flag
			// 1.
			if ((Original_ActivationCount.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[66].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[67].Value = ((object)(Original_ActivationCount.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[66].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[67].Value = System.DBNull.Value;
			}
			// Original_OrderID = "" sets flag 0 and value "", not flag 1. An original that was
			// read as null must be passed as null, not as an empty string, or the pair describes a
			// different original.
			if ((Original_OrderID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[68].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[69].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[68].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[69].Value = ((string)(Original_OrderID));
			}
			if ((Original_Comment == null)) {
				this.DataAdapter.UpdateCommand.Parameters[70].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[71].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[70].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[71].Value = ((string)(Original_Comment));
			}
			if ((Original_MaintenanceRenewalDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[72].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[73].Value = ((object)(Original_MaintenanceRenewalDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[72].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[73].Value = System.DBNull.Value;
			}
			// False is a present value: Original_MaintenancePlanNotification = false sets index 74
			// to 0 and index 75 to false. Only a missing value gives flag 1, and the same holds
			// for a zero in the int? originals.
			if ((Original_MaintenancePlanNotification.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[74].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[75].Value = ((object)(Original_MaintenancePlanNotification.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[74].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[75].Value = System.DBNull.Value;
			}
			if ((Original_GenericLicense.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[76].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[77].Value = ((object)(Original_GenericLicense.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[76].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[77].Value = System.DBNull.Value;
			}
			if ((Original_ReleaseCount.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[78].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[79].Value = ((object)(Original_ReleaseCount.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[78].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[79].Value = System.DBNull.Value;
			}
			if ((Original_ReleaseDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[80].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[81].Value = ((object)(Original_ReleaseDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[80].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[81].Value = System.DBNull.Value;
			}
			if ((Original_NumLicenses.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[82].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[83].Value = ((object)(Original_NumLicenses.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[82].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[83].Value = System.DBNull.Value;
			}
			if ((Original_AvailableLicenses.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[84].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[85].Value = ((object)(Original_AvailableLicenses.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[84].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[85].Value = System.DBNull.Value;
			}
			// Original_ComputerName at 86 and 87 still follows 44 + 2 × 21 = 86, because no
			// skipped column comes before it.
			if ((Original_ComputerName == null)) {
				this.DataAdapter.UpdateCommand.Parameters[86].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[87].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[86].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[87].Value = ((string)(Original_ComputerName));
			}
			if ((Original_ClientVersion == null)) {
				this.DataAdapter.UpdateCommand.Parameters[88].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[89].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[88].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[89].Value = ((string)(Original_ClientVersion));
			}
			if ((Original_Disabled.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[90].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[91].Value = ((object)(Original_Disabled.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[90].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[91].Value = System.DBNull.Value;
			}
			// Original_AffiliateID is new index 25, but its pair is 92 and 93, that is 44 + 2 ×
			// (25 − 1). The shift comes from UserData1 at new index 24, which has no original
			// pair.
			if ((Original_AffiliateID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[92].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[93].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[92].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[93].Value = ((string)(Original_AffiliateID));
			}
			if ((Original_ReceiptID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[94].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[95].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[94].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[95].Value = ((string)(Original_ReceiptID));
			}
			if ((Original_SubscriptionExpiryDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[96].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[97].Value = ((object)(Original_SubscriptionExpiryDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[96].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[97].Value = System.DBNull.Value;
			}
			if ((Original_FloatingSeats.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[98].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[99].Value = ((object)(Original_FloatingSeats.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[98].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[99].Value = System.DBNull.Value;
			}
			if ((Original_FloatingLicenseLocation == null)) {
				this.DataAdapter.UpdateCommand.Parameters[100].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[101].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[100].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[101].Value = ((string)(Original_FloatingLicenseLocation));
			}
			if ((Original_Features == null)) {
				this.DataAdapter.UpdateCommand.Parameters[102].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[103].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[102].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[103].Value = ((string)(Original_Features));
			}
			if ((Original_IP_Address == null)) {
				this.DataAdapter.UpdateCommand.Parameters[104].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[105].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[104].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[105].Value = ((string)(Original_IP_Address));
			}
			// Original_LicenseModel is new index 33 and its pair is 106 and 107, that is 44 + 2 ×
			// (33 − 2). Both UserData1 and Properties are skipped before it.
			if ((Original_LicenseModel.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[106].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[107].Value = ((object)(Original_LicenseModel.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[106].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[107].Value = System.DBNull.Value;
			}
			if ((Original_SubscriptionDuration.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[108].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[109].Value = ((object)(Original_SubscriptionDuration.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[108].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[109].Value = System.DBNull.Value;
			}
			// As with the new values, the long originals for LicenseModel and OrderStatus are
			// boxed as long at indexes 107 and 111.
			if ((Original_OrderStatus.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[110].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[111].Value = ((object)(Original_OrderStatus.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[110].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[111].Value = System.DBNull.Value;
			}
			if ((Original_ComputerType.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[112].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[113].Value = ((object)(Original_ComputerType.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[112].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[113].Value = System.DBNull.Value;
			}
			if ((Original_BundleID == null)) {
				this.DataAdapter.UpdateCommand.Parameters[114].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[115].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[114].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[115].Value = ((string)(Original_BundleID));
			}
			if ((Original_LegacyKey == null)) {
				this.DataAdapter.UpdateCommand.Parameters[116].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[117].Value = System.DBNull.Value;
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[116].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[117].Value = ((string)(Original_LegacyKey));
			}
			if ((Original_MaxReleaseCount.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[118].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[119].Value = ((object)(Original_MaxReleaseCount.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[118].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[119].Value = System.DBNull.Value;
			}
			if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[120].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[121].Value = ((object)(Original_MaxReleasePeriodInDays.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[120].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[121].Value = System.DBNull.Value;
			}
			if ((Original_OrganizationID.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[122].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[123].Value = ((object)(Original_OrganizationID.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[122].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[123].Value = System.DBNull.Value;
			}
			// Final pair at 124 and 125. Index 125 is the highest used, so the command needs at
			// least 126 parameters or these assignments throw before any SQL runs.
			if ((Original_OfflineExpiryDate.HasValue == true)) {
				this.DataAdapter.UpdateCommand.Parameters[124].Value = ((object)(0));
				this.DataAdapter.UpdateCommand.Parameters[125].Value = ((object)(Original_OfflineExpiryDate.Value));
			}
			else {
				this.DataAdapter.UpdateCommand.Parameters[124].Value = ((object)(1));
				this.DataAdapter.UpdateCommand.Parameters[125].Value = System.DBNull.Value;
			}
			// The state is captured before anything opens the connection, so the finally block can
			// tell whether this method or its caller opened it.
			ConnectionState previousConnectionState = this.DataAdapter.UpdateCommand.Connection.State;
			// The bitwise test treats any state that includes the Open flag as already open, such
			// as Open combined with Executing or Fetching. Open is called only in the remaining
			// cases.
			if (((this.DataAdapter.UpdateCommand.Connection.State & ConnectionState.Open) 
						!= ConnectionState.Open)) {
				// Open runs before the try block, so if it throws, the finally block never runs
				// and there is nothing for it to close.
				this.DataAdapter.UpdateCommand.Connection.Open();
			}
			try {
				// ExecuteNonQuery returns the number of rows the command affected, and that number
				// is returned unchanged. A caller expecting exactly one updated row should check
				// for 1, since 0 means the command changed nothing.
				int returnValue = this.DataAdapter.UpdateCommand.ExecuteNonQuery();
				return returnValue;
			}
			finally {
				// Only a connection that was Closed on entry is closed again. A connection the
				// caller opened, for example to run several updates in a row, stays open. Because
				// this is a finally block, the close also happens when ExecuteNonQuery throws.
				if ((previousConnectionState == ConnectionState.Closed)) {
					this.DataAdapter.UpdateCommand.Connection.Close();
				}
			}
		}
	}
}
