/*
 * Sends an update for one license-key record by filling the positional parameters of the adapter's
 * shared UpdateCommand and running that command once. The single Update method takes 43 new column
 * values, then an ID and 41 prior column values, so the command can match the record against what
 * the caller last read. Null inputs become DBNull, and each prior value is paired with a 0/1
 * indicator that says whether it was null. The command's connection is opened on demand and closed
 * again only if it was Closed beforehand, so a connection the caller manages is left as it was
 * found. The returned count of affected rows is the only signal of whether the write took effect.
 */
#pragma warning disable 1591

namespace CalneLio.LicenseKeysDsTableAdapters {
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Returns the number of rows the UpdateCommand reports as affected. Parameters are written
        /// strictly by index. Positions 0 to 42 take the new values in argument order, 43 takes
        /// Original_ID, and 44 to 125 take the prior values as indicator/value pairs. Every slot
        /// from 0 to 125 is reassigned on each call, so no value carries over from an earlier call.
        /// The values live on the shared command, so calls on one instance must not overlap. A null
        /// argument is sent as DBNull like any other new value; it is not skipped. Adding, removing
        /// or reordering a column means changing the command's parameter collection and every index
        /// here together.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, global::System.Nullable<long> LicenseModel, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> OrderStatus, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, global::System.Nullable<long> Original_LicenseModel, global::System.Nullable<int> Original_SubscriptionDuration, global::System.Nullable<long> Original_OrderStatus, global::System.Nullable<int> Original_ComputerType, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            // Strings are tested against null only. Null becomes DBNull.Value, so the column is
            // set to SQL NULL. An empty string is not null and is sent as an empty string. ADO.NET
            // represents a database NULL with DBNull.Value, not with a C# null.
            if ((ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                // The cast does nothing to a string. What matters is the index, which must line up
                // with the UpdateCommand's parameter at position 0, or the key would land in a
                // different column.
                this.Adapter.UpdateCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            // Each argument keeps its own fixed slot: ComputerKey goes to 1 and ComputerID to 2.
            // The slots follow the argument order one for one up to index 42.
            if ((ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((string)(ComputerID));
            }
            // Nullable value types are tested the other way round, HasValue first, but the rule is
            // the same. A present value is stored unwrapped, so UserID 7 becomes the int 7 in
            // parameter 3, and a missing one becomes DBNull. The cast only unwraps and cannot fail
            // once HasValue is true.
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
            // MajorVersion and MinorVersion are strings, not numbers. Values such as "2" and "02"
            // are sent exactly as given, with no numeric normalization here.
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
            // DateTime values are boxed to object before assignment; the parameter's configured
            // type, not this cast, decides how the date is sent. Any DateTime, including
            // DateTime.MinValue, counts as present and is passed through. Any range check happens
            // only when the command runs, not here.
            if ((OrderDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((object)(OrderDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((object)(ActivationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((object)(CreationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            // Counts are passed unchecked: zero or a negative number is sent as it is. Only null
            // maps to DBNull, so 0 and an absent count stay distinct.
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
                this.Adapter.UpdateCommand.Parameters[14].Value = ((object)(MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            // Nullable booleans give three outcomes: true, false, or DBNull when unset. Leaving
            // MaintenancePlanNotification null therefore sends NULL rather than false.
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
                this.Adapter.UpdateCommand.Parameters[18].Value = ((object)(ReleaseDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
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
            // ComputerName and ClientVersion take slots 21 and 22. Their lengths are not checked
            // here, so any size limit of their columns applies only when the command runs.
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
            // UserData1 takes slot 24 but has no Original_ counterpart in the second half of the
            // argument list, so no prior value of it is passed. That gap is why the original pairs
            // from AffiliateID onward no longer follow the order of the new values one for one.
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
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            // FloatingSeats in slot 28 is sent independently of NumLicenses and AvailableLicenses.
            // No relation between these counts is checked here, so AvailableLicenses greater than
            // NumLicenses passes through unchanged.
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
            if ((Features == null)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((string)(Features));
            }
            if ((IP_Address == null)) {
                this.Adapter.UpdateCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            // Properties, like UserData1, is sent only as a new value, at slot 32. The original
            // pairs skip from IP_Address straight to LicenseModel.
            if ((Properties == null)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((string)(Properties));
            }
            // LicenseModel and OrderStatus are the two long-valued columns. They are stored as
            // long, so values beyond the int range pass through intact.
            if ((LicenseModel.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((long)(LicenseModel.Value));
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
            if ((OrderStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((long)(OrderStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((int)(ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays travel as separate ints. This method does
            // not compare them with ReleaseCount or ReleaseDate.
            if ((MaxReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate fills slot 42, the last new value. Slot 43 onward holds the
            // identifying value and the prior values.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            // Original_ID is a plain int that can never be null, so it is written directly with no
            // indicator. It is the only original that needs no null test.
            this.Adapter.UpdateCommand.Parameters[43].Value = ((int)(Original_ID));
            // From here each prior value fills two consecutive slots. The first is an indicator: 1
            // when the original was null, 0 when it was present. The second is the value itself or
            // DBNull. SQL equality never holds against NULL, so the indicator gives the command a
            // separate way to test for a null original. Example: Original_ActivationKey "K1" gives
            // slot 44 = 0 and slot 45 = "K1"; null gives 44 = 1 and 45 = DBNull.
            if ((Original_ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[45].Value = ((string)(Original_ActivationKey));
            }
            // The pair index is 44 plus twice the zero-based position among the originals.
            // ComputerKey, at position 1, uses 46 and 47.
            if ((Original_ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[47].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[49].Value = ((string)(Original_ComputerID));
            }
            // For nullable originals the branches are swapped relative to the string ones, but the
            // indicator keeps the same meaning: 0 with a value, 1 with DBNull. Original_UserID 42
            // gives slot 50 = 0 and slot 51 = 42.
            if ((Original_UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[51].Value = ((int)(Original_UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            if ((Original_ProductID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[53].Value = ((int)(Original_ProductID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[53].Value = global::System.DBNull.Value;
            }
            if ((Original_MajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[55].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[55].Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[57].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[57].Value = ((string)(Original_MinorVersion));
            }
            // Original_OrderDate, at position 7 among the originals, uses slots 58 and 59. A
            // missing date sets 58 to 1 and 59 to DBNull, the same pattern as the string pairs.
            if ((Original_OrderDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[59].Value = ((object)(Original_OrderDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[59].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[60].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[61].Value = ((object)(Original_ActivationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[60].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[61].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[62].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[63].Value = ((object)(Original_LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[62].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[63].Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[64].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[65].Value = ((object)(Original_CreationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[64].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[65].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[66].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[67].Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[66].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[67].Value = global::System.DBNull.Value;
            }
            // Original_OrderID, at position 12, takes 68 and 69, that is 44 plus 2 times 12. An
            // empty string counts as present, so it gives 68 = 0 and 69 = "".
            if ((Original_OrderID == null)) {
                this.Adapter.UpdateCommand.Parameters[68].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[69].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[68].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[69].Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                this.Adapter.UpdateCommand.Parameters[70].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[71].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[70].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[71].Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[72].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[73].Value = ((object)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[72].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[73].Value = global::System.DBNull.Value;
            }
            // Boolean originals also carry an indicator. An original of false (slot 74 = 0, slot
            // 75 = false) stays distinct from a missing original (slot 74 = 1, slot 75 = DBNull).
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[74].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[75].Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[74].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[75].Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[76].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[77].Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[76].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[77].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[78].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[79].Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[78].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[79].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[80].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[81].Value = ((object)(Original_ReleaseDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[80].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[81].Value = global::System.DBNull.Value;
            }
            if ((Original_NumLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[82].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[83].Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[82].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[83].Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[84].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[85].Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[84].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[85].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[86].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[87].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[86].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[87].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[88].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[89].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[88].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[89].Value = ((string)(Original_ClientVersion));
            }
            if ((Original_Disabled.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[90].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[91].Value = ((bool)(Original_Disabled.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[90].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[91].Value = global::System.DBNull.Value;
            }
            // Original_AffiliateID follows Original_Disabled directly in slots 92 and 93. There is
            // no original pair for UserData1 between them.
            if ((Original_AffiliateID == null)) {
                this.Adapter.UpdateCommand.Parameters[92].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[93].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[92].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[93].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                this.Adapter.UpdateCommand.Parameters[94].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[95].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[94].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[95].Value = ((string)(Original_ReceiptID));
            }
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[96].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[97].Value = ((object)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[96].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[97].Value = global::System.DBNull.Value;
            }
            // The prior FloatingSeats goes in slots 98 and 99, and the new value went in slot 28.
            // Swapping the two arguments would put each value into the other's role.
            if ((Original_FloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[98].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[99].Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[98].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[99].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null)) {
                this.Adapter.UpdateCommand.Parameters[100].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[101].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[100].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[101].Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_Features == null)) {
                this.Adapter.UpdateCommand.Parameters[102].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[103].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[102].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[103].Value = ((string)(Original_Features));
            }
            if ((Original_IP_Address == null)) {
                this.Adapter.UpdateCommand.Parameters[104].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[105].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[104].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[105].Value = ((string)(Original_IP_Address));
            }
            // Original_LicenseModel, a long, sits at 106 and 107, right after the IP_Address pair,
            // because Properties has no original.
            if ((Original_LicenseModel.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[106].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[107].Value = ((long)(Original_LicenseModel.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[106].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[107].Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[108].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[109].Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[108].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[109].Value = global::System.DBNull.Value;
            }
            if ((Original_OrderStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[110].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[111].Value = ((long)(Original_OrderStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[110].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[111].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[112].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[113].Value = ((int)(Original_ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[112].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[113].Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null)) {
                this.Adapter.UpdateCommand.Parameters[114].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[115].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[114].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[115].Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null)) {
                this.Adapter.UpdateCommand.Parameters[116].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[117].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[116].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[117].Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[118].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[119].Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[118].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[119].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[120].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[121].Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[120].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[121].Value = global::System.DBNull.Value;
            }
            if ((Original_OrganizationID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[122].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[123].Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[122].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[123].Value = global::System.DBNull.Value;
            }
            // The final pair occupies 124 and 125. The command therefore needs at least 126
            // parameters, since indexing past the end of the collection throws.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[124].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[125].Value = ((object)(Original_OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[124].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[125].Value = global::System.DBNull.Value;
            }
            // The state is recorded before anything is opened, so the finally block can tell
            // whether the caller or this call opened the connection.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // ConnectionState is a flags enum, so the test masks out the Open bit instead of
            // comparing for equality. A state that already includes Open, such as Open combined
            // with Executing or Fetching, is left alone.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Opening happens outside the try. If Open throws, there is nothing to close and
                // the exception reaches the caller directly.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            // Declared outside the try so that it stays in scope for the return after the finally
            // block.
            int returnValue;
            try {
                // ExecuteNonQuery returns the count of affected rows, and 0 means no row was
                // updated. This method raises no error in that case, so a caller that needs the
                // write to land must test the returned value.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was Closed before the call is closed again. A connection
                // the caller opened, for example to run several updates in a row, stays open
                // between calls. The finally runs even when ExecuteNonQuery throws, so a
                // connection opened here is closed on failure too.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            // The count is returned only after the cleanup has run, so by the time the caller sees
            // it, a connection opened by this call has already been closed.
            return returnValue;
        }
    }
}
#pragma warning restore 1591
