/*
 * Writes one license-key history row back to the database by filling the adapter's UpdateCommand
 * from explicit arguments and running it directly. The single Update overload takes the new value
 * of every column first, then Original_ID, then the prior values of most columns. Each argument
 * lands in a fixed numeric slot of UpdateCommand.Parameters, so these positions must stay in step
 * with that command's parameter list. Null strings and empty nullables become DBNull, and each
 * prior value is paired with a flag saying whether it was null. The connection is opened only when
 * it is not already open and closed afterwards only when it started closed, and the affected-row
 * count is returned.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Fills 120 slots of the adapter's UpdateCommand and runs it once, returning the count
        /// that ExecuteNonQuery reports. Slots 0 to 40 take the 41 new column values in argument
        /// order. Slot 41 takes Original_ID. Slots 42 to 119 take 39 pairs, a flag and then a
        /// value, one pair per remaining Original_ argument. UserData1 and Properties have
        /// new-value slots (24 and 30) but no Original_ argument, so they appear only in the first
        /// block. The attributes mark this as the default update method for design-time data
        /// binding and let the debugger step over it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string IP_Address, string Features, global::System.Nullable<int> ComputerType, global::System.Nullable<int> SubscriptionDuration, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_IP_Address, string Original_Features, global::System.Nullable<int> Original_ComputerType, global::System.Nullable<int> Original_SubscriptionDuration, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            // Reference-type arguments are tested against null. A null string goes out as
            // DBNull.Value, while an empty string is not null and is written as an empty string.
            // Every string column in slots 0 to 40 follows this same shape.
            if ((ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                // Strings are passed through with no trimming, casing or length check here. Any
                // limit on length is left to the command and the database when it runs.
                this.Adapter.UpdateCommand.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((string)(ComputerID));
            }
            // Nullable arguments are tested the other way round, with HasValue first. A present
            // value is unwrapped with .Value and stored, and an empty nullable becomes
            // DBNull.Value. For example, UserID = 7 puts 7 in slot 3, and UserID = null puts
            // DBNull there.
            if ((UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((int)(UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((int)(ProductID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            // Slot numbers in this block follow the argument list exactly, so MajorVersion, the
            // sixth argument, sits at index 5. Adding or removing an argument means renumbering
            // every later slot, including Original_ID and all the flag and value pairs.
            if ((MajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((string)(MinorVersion));
            }
            // Date arguments are cast to System.DateTime and stored in the parameter unchanged,
            // with no conversion or time-zone adjustment. Whatever Kind and precision the caller
            // supplies is what the parameter holds.
            if ((OrderDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((int)(ActivationCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            // Boolean columns use the same HasValue test, so a nullable bool has three outcomes
            // here: true, false, or DBNull when the caller passes null.
            if ((MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((bool)(GenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((int)(ReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are stored independently. Nothing here checks one
            // against the other, so any relation between them must already hold before the call.
            if ((NumLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((int)(NumLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((int)(AvailableLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((bool)(Disabled.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            // UserData1 occupies slot 24 but has no matching Original_ argument. It shifts the
            // later new-value slots by one, yet it leaves no pair in the block of prior values.
            if ((UserData1 == null)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((string)(ReceiptID));
            }
            // SubscriptionExpiryDate at slot 27 is written independently of SubscriptionDuration
            // at slot 34. Neither is derived from or checked against the other here.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((int)(FloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
            }
            // Properties, like UserData1, exists only as a new value, here at slot 30. The block
            // of prior values jumps from the FloatingLicenseLocation pair (98, 99) straight to the
            // IP_Address pair (100, 101).
            if ((Properties == null)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((string)(Properties));
            }
            if ((IP_Address == null)) {
                this.Adapter.UpdateCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            if ((Features == null)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((string)(Features));
            }
            if ((ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((int)(ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays are written as given. There is no range
            // check here, so zero or negative values reach the command unchanged.
            if ((MaxReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate at slot 40 is the last new value. The block of 41 new values ends
            // here, and Original_ID begins the second part at slot 41.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            // Original_ID is a plain int, so it has no null branch and no flag slot, and it is
            // always written. A default of 0 is sent as 0, not as DBNull.
            this.Adapter.UpdateCommand.Parameters[41].Value = ((int)(Original_ID));
            // From here each prior value takes two consecutive slots: an even-numbered flag, then
            // the value itself or DBNull. The k-th Original_ argument after Original_ID uses slots
            // 42 + 2k and 43 + 2k. For example, Original_ActivationKey (k = 0) uses 42 and 43.
            if ((Original_ActivationKey == null)) {
                // Flags are boxed ints, with 1 meaning the prior value was null and 0 meaning it
                // was present. Every pair below keeps this 1-for-null, 0-for-present meaning.
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[43].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[45].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[47].Value = ((string)(Original_ComputerID));
            }
            // For nullable prior values the branches are reversed relative to the string pairs
            // above: HasValue true writes flag 0 and the value, and otherwise writes flag 1 and
            // DBNull. With Original_UserID = 42, slots 48 and 49 become 0 and 42; with null, they
            // become 1 and DBNull. When editing, note that the 0 and the 1 sit in opposite
            // branches for the two kinds of argument.
            if ((Original_UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[49].Value = ((int)(Original_UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            if ((Original_ProductID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[51].Value = ((int)(Original_ProductID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            // Original_MajorVersion is the sixth Original_ argument after the ID (k = 5). That
            // gives 42 + 10 = 52 for its flag and 53 for its value.
            if ((Original_MajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[53].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[53].Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[55].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[55].Value = ((string)(Original_MinorVersion));
            }
            // Dates pair the same way, and Original_OrderDate at k = 7 uses slots 56 and 57. An
            // original date of DateTime.MinValue is still a value, not null, so it gets flag 0.
            if ((Original_OrderDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[57].Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[57].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[59].Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[59].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[60].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[61].Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[60].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[61].Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[62].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[63].Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[62].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[63].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[64].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[65].Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[64].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[65].Value = global::System.DBNull.Value;
            }
            // Original_OrderID (k = 12) uses slots 66 and 67. As in every string pair, the null
            // test comes first, so the 1 flag sits in the first branch.
            if ((Original_OrderID == null)) {
                this.Adapter.UpdateCommand.Parameters[66].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[67].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[66].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[67].Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                this.Adapter.UpdateCommand.Parameters[68].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[69].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[68].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[69].Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[70].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[71].Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[70].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[71].Value = global::System.DBNull.Value;
            }
            // Boolean prior values follow the same pattern. An original false is still a value and
            // gets flag 0; only a null original gets flag 1.
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[72].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[73].Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[72].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[73].Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[74].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[75].Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[74].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[75].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[76].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[77].Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[76].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[77].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[78].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[79].Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[78].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[79].Value = global::System.DBNull.Value;
            }
            // Up to Original_Disabled, the k-th prior value matches new slot k, so its pair starts
            // at 42 + 2 × that slot. Here NumLicenses is new slot 19, and 42 + 38 = 80. After
            // UserData1 the offset is one, and after Properties it is two. For example,
            // Original_IP_Address, at new slot 31, is k = 29 and starts at 100.
            if ((Original_NumLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[80].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[81].Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[80].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[81].Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[82].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[83].Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[82].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[83].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[84].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[85].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[84].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[85].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[86].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[87].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[86].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[87].Value = ((string)(Original_ClientVersion));
            }
            // The Original_Disabled pair at 88 and 89 is followed directly by Original_AffiliateID
            // at 90, because UserData1 has no pair. In the new-value block, by contrast, UserData1
            // sits between them at slot 24.
            if ((Original_Disabled.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[88].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[89].Value = ((bool)(Original_Disabled.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[88].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[89].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null)) {
                this.Adapter.UpdateCommand.Parameters[90].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[91].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[90].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[91].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                this.Adapter.UpdateCommand.Parameters[92].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[93].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[92].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[93].Value = ((string)(Original_ReceiptID));
            }
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[94].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[95].Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[94].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[95].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[96].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[97].Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[96].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[97].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null)) {
                this.Adapter.UpdateCommand.Parameters[98].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[99].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[98].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[99].Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_IP_Address == null)) {
                this.Adapter.UpdateCommand.Parameters[100].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[101].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[100].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[101].Value = ((string)(Original_IP_Address));
            }
            // Original_Features (k = 30) fills slots 102 and 103. An empty-string prior value is
            // not null, so it gets flag 0 and the empty string.
            if ((Original_Features == null)) {
                this.Adapter.UpdateCommand.Parameters[102].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[103].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[102].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[103].Value = ((string)(Original_Features));
            }
            if ((Original_ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[104].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[105].Value = ((int)(Original_ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[104].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[105].Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[106].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[107].Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[106].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[107].Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null)) {
                this.Adapter.UpdateCommand.Parameters[108].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[109].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[108].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[109].Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null)) {
                this.Adapter.UpdateCommand.Parameters[110].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[111].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[110].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[111].Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[112].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[113].Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[112].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[113].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[114].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[115].Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[114].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[115].Value = global::System.DBNull.Value;
            }
            if ((Original_OrganizationID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[116].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[117].Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[116].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[117].Value = global::System.DBNull.Value;
            }
            // The last pair, Original_OfflineExpiryDate at k = 38, fills slots 118 and 119. The
            // command's parameter collection must therefore hold at least 120 entries, or setting
            // these slots fails.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[118].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[119].Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[118].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[119].Value = global::System.DBNull.Value;
            }
            // The state is captured before any open so the finally block can restore it. A
            // connection the caller already holds open is left open, and one found Closed is
            // returned to Closed.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // Open is tested as a bit flag rather than by equality, because ConnectionState is a
            // flags enum. A state that includes the Open bit along with another flag still counts
            // as open and is not reopened.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open is called outside the try. If opening throws, the finally never runs and no
                // close is attempted on a connection that did not open.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            // returnValue is declared outside the try so it is still in scope after the finally
            // block has run.
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the update changed, and 0 means no
                // row was changed. The method passes that count on without raising an error, so
                // callers must check it themselves.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // Only a starting state of exactly Closed triggers Close. This runs whether
                // ExecuteNonQuery succeeded or threw, so an exception still propagates with the
                // connection put back to Closed.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            // The count is returned unchanged. This overload works only from its arguments and
            // touches no DataTable or DataRow, so no row state is accepted or changed here.
            return returnValue;
        }
    }
}
