/*
 * Writes one edited license-key row back to the database through the table adapter's update
 * command. New column values and the row's previously read values come in as separate arguments.
 * The method fills the command's parameter collection slot by slot, turning null strings and empty
 * Nullable values into DBNull. For each original value it also sets a companion flag that records
 * whether that original was null. It then opens the shared connection only if needed, runs the
 * command once, closes the connection again only if it started closed, and returns the
 * affected-row count from ExecuteNonQuery.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Binds the new values first, then the originals, and only then executes, so every slot is
        /// filled before ExecuteNonQuery runs. Every parameter slot named here is written on each
        /// call, in both branches of each test, so a value left from an earlier call cannot linger
        /// in these slots. The adapter's single UpdateCommand object is reused and changed in
        /// place, so overlapping calls on the same instance would overwrite each other's
        /// parameters. The DataObjectMethod attribute marks this overload as the default Update for
        /// design-time data binding.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, global::System.Nullable<long> LicenseModel, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> OrderStatus, global::System.Nullable<int> ComputerType, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, global::System.Nullable<long> Original_LicenseModel, global::System.Nullable<int> Original_SubscriptionDuration, global::System.Nullable<long> Original_OrderStatus, global::System.Nullable<int> Original_ComputerType, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            // String arguments are tested against null only. Null becomes DBNull.Value, so the
            // column is written as SQL NULL. An empty string is a real value and is sent
            // unchanged; for example, ActivationKey = "" stores an empty string, not NULL.
            if ((ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(0)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(0)].Value = ((string)(ActivationKey));
            }
            // Each argument writes to its own parameter slot, chosen through IntPool.GetInt32. The
            // slots do not follow the argument order, so a new or moved argument must be matched
            // to the slot its column uses, or its value would land in another column's parameter.
            if ((ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)].Value = ((string)(ComputerKey));
            }
            // ComputerID follows the same null-to-DBNull rule. The (string) cast in the else
            // branch only restates the type; the value is passed as it arrived.
            if ((ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)].Value = ((string)(ComputerID));
            }
            // Nullable integers are tested with HasValue, not against a default. UserID = 0 is a
            // real value and is written as 0; only a Nullable without a value becomes DBNull. For
            // Nullable arguments the value case is the if branch, the reverse of the string tests
            // above, which matters when copying one block to make another.
            if ((UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)].Value = ((int)(UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            // ProductID is bound like UserID: the unwrapped int is boxed into the parameter's
            // object Value, and a Nullable with no value clears the column.
            if ((ProductID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)].Value = ((int)(ProductID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            // MajorVersion is a string, not a number. "2" and "02" are different values, and no
            // numeric parsing or normalising happens here.
            if ((MajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)].Value = ((string)(MajorVersion));
            }
            // MinorVersion has its own slot, separate from MajorVersion's, so either one can be
            // null without affecting the other.
            if ((MinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)].Value = ((string)(MinorVersion));
            }
            // DateTime arguments pass through unchanged, including their Kind. No conversion to
            // UTC or local time is done here, so the caller decides which clock the stored dates
            // use. A default DateTime inside a Nullable that has a value is still written as a
            // value, not as NULL.
            if ((OrderDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)].Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            // ActivationDate uses the same HasValue rule. To clear it, the caller passes a
            // Nullable without a value, which writes NULL.
            if ((ActivationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)].Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            // LastAccessedDate is written from its argument like every other column. A caller that
            // passes no value overwrites the stored date with NULL, because nothing here keeps the
            // old value.
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            // CreationDate gets no special treatment. It is updated like any other column, so the
            // caller must pass the existing date back to keep it.
            if ((CreationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)].Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            // ActivationCount is taken exactly as given. This method does no arithmetic on counts,
            // so any increment must already be applied by the caller before the call.
            if ((ActivationCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)].Value = ((int)(ActivationCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)].Value = global::System.DBNull.Value;
            }
            // OrderID is a string column. Null clears it, and any other text, including whitespace
            // only, is stored as passed.
            if ((OrderID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)].Value = ((string)(OrderID));
            }
            // Comment follows the string rule. No length or content check is made here before the
            // value is bound.
            if ((Comment == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)].Value = ((string)(Comment));
            }
            // MaintenanceRenewalDate, like the other dates, is bound as a DateTime object, not as
            // formatted text, so no culture-dependent date format is involved.
            if ((MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
            }
            // Boolean columns use the same HasValue test, so a Nullable<bool> carries three
            // states: true, false, and NULL when it has no value. Passing false writes false; it
            // does not clear the column.
            if ((MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)].Value = global::System.DBNull.Value;
            }
            // GenericLicense has the same three-state rule as MaintenancePlanNotification.
            if ((GenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(705)].Value = ((bool)(GenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
            }
            // ReleaseCount is bound as given, with no check against MaxReleaseCount further down;
            // any limit must be enforced before this call.
            if ((ReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(245)].Value = ((int)(ReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(245)].Value = global::System.DBNull.Value;
            }
            // ReleaseDate follows the date rule, and is independent of ReleaseCount: either may be
            // set or cleared on its own.
            if ((ReleaseDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(509)].Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are bound independently. Nothing here checks that
            // AvailableLicenses stays at or below NumLicenses, so any such rule must already hold
            // in the values the caller passes.
            if ((NumLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(140)].Value = ((int)(NumLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(140)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(148)].Value = ((int)(AvailableLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
            }
            // ComputerName is a plain string: null clears it, and any other text is stored as
            // passed.
            if ((ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(169)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(169)].Value = ((string)(ComputerName));
            }
            // ClientVersion is stored as text and is not compared with MajorVersion or
            // MinorVersion here.
            if ((ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(260)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(260)].Value = ((string)(ClientVersion));
            }
            // Disabled is a Nullable<bool>. false writes false, true writes true, and a Nullable
            // with no value writes NULL.
            if ((Disabled.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(254)].Value = ((bool)(Disabled.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(254)].Value = global::System.DBNull.Value;
            }
            // UserData1 is written as a new value, but it has no Original_ argument, so its
            // previous content plays no part in the original-value parameters below.
            if ((UserData1 == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(146)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(146)].Value = ((string)(UserData1));
            }
            // AffiliateID follows the string rule; an empty string is stored as empty, not as
            // NULL.
            if ((AffiliateID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(25)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(25)].Value = ((string)(AffiliateID));
            }
            // ReceiptID is bound the same way as OrderID and AffiliateID.
            if ((ReceiptID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(170)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(170)].Value = ((string)(ReceiptID));
            }
            // SubscriptionExpiryDate is bound as given. Nothing here derives it from
            // SubscriptionDuration or from any other date.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(327)].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(327)].Value = global::System.DBNull.Value;
            }
            // FloatingSeats is a Nullable<int>. A value of 0 is written as 0, and only a missing
            // value becomes NULL.
            if ((FloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(653)].Value = ((int)(FloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            // FloatingLicenseLocation is a string, stored as passed or cleared when null.
            if ((FloatingLicenseLocation == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(161)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(161)].Value = ((string)(FloatingLicenseLocation));
            }
            // Features is stored as one string; it is not split or validated here.
            if ((Features == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(23)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(23)].Value = ((string)(Features));
            }
            // IP_Address is kept as a string. No address parsing or validation happens before it
            // is bound.
            if ((IP_Address == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(221)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(221)].Value = ((string)(IP_Address));
            }
            // Properties, like UserData1, gets a new value but has no matching Original_ argument
            // below.
            if ((Properties == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(29)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(29)].Value = ((string)(Properties));
            }
            // LicenseModel is a Nullable<long>, so its value is cast to long, not int. A value
            // above Int32.MaxValue, such as 3000000000, reaches the parameter intact.
            if ((LicenseModel.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(171)].Value = ((long)(LicenseModel.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(171)].Value = global::System.DBNull.Value;
            }
            // SubscriptionDuration is an int. This method does not interpret its unit or combine
            // it with any date.
            if ((SubscriptionDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(502)].Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(502)].Value = global::System.DBNull.Value;
            }
            // OrderStatus is also a Nullable<long> and is bound with a long cast, like
            // LicenseModel.
            if ((OrderStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(27)].Value = ((long)(OrderStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(27)].Value = global::System.DBNull.Value;
            }
            // ComputerType is an int, bound as given or cleared to NULL.
            if ((ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(124)].Value = ((int)(ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(124)].Value = global::System.DBNull.Value;
            }
            // BundleID follows the string rule.
            if ((BundleID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(168)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(168)].Value = ((string)(BundleID));
            }
            // LegacyKey is stored as passed; it is not checked against ActivationKey.
            if ((LegacyKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(14)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(14)].Value = ((string)(LegacyKey));
            }
            // MaxReleaseCount is bound as a plain int, independent of the ReleaseCount value set
            // earlier.
            if ((MaxReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(238)].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(238)].Value = global::System.DBNull.Value;
            }
            // MaxReleasePeriodInDays is bound as a plain int. This method does not compare it with
            // ReleaseDate or compute any period from it.
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(31)].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(31)].Value = global::System.DBNull.Value;
            }
            // OrganizationID is a Nullable<int>; a missing value clears the column.
            if ((OrganizationID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(475)].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(475)].Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate is the last new value. After this block, every new-value slot
            // named above has been assigned for this call.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(121)].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(121)].Value = global::System.DBNull.Value;
            }
            // The original-value section starts here. Original_ID is a non-nullable int, so it is
            // the only original bound directly, with no null test and no companion flag. Every
            // call therefore supplies an ID.
            this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(179)].Value = ((int)(Original_ID));
            // Each nullable original is bound as a pair. A flag slot receives one of two
            // IntPool.GetInt32 values depending on whether the original is null, and a value slot
            // receives the original or DBNull. Both slots are always set together, so the flag and
            // the value for a column cannot disagree. For example, Original_ActivationKey = null
            // takes the first branch with DBNull, while "ABC" takes the else branch with the value
            // "ABC".
            if ((Original_ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(47)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(32)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(47)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(32)].Value = ((string)(Original_ActivationKey));
            }
            // Original_ComputerKey uses its own flag and value slots. They are distinct calls from
            // those used for the new ComputerKey above.
            if ((Original_ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(636)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(193)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(636)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(193)].Value = ((string)(Original_ComputerKey));
            }
            // Original_ComputerID follows the same paired rule. An empty string counts as non-null
            // and takes the else branch.
            if ((Original_ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(165)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(391)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(165)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(391)].Value = ((string)(Original_ComputerID));
            }
            // For Nullable originals the value case comes first, but the pairing stays the same as
            // for strings: IntPool.GetInt32(0) goes with a real value and IntPool.GetInt32(1) goes
            // with DBNull. For example, Original_UserID = 42 sets the flag from GetInt32(0) and
            // the value 42. A UserID with no value sets the flag from GetInt32(1) and DBNull.
            if ((Original_UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(33)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(700)].Value = ((int)(Original_UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(33)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(700)].Value = global::System.DBNull.Value;
            }
            // Original_ProductID is bound with the same pairing as Original_UserID.
            if ((Original_ProductID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(177)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(129)].Value = ((int)(Original_ProductID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(177)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(129)].Value = global::System.DBNull.Value;
            }
            // Original_MajorVersion is bound as text, exactly as passed, with its own flag.
            if ((Original_MajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(701)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(34)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(701)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(34)].Value = ((string)(Original_MajorVersion));
            }
            // Original_MinorVersion is paired independently of Original_MajorVersion, so one may
            // be null while the other holds a value.
            if ((Original_MinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(480)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(53)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(480)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(53)].Value = ((string)(Original_MinorVersion));
            }
            // Original dates are sent back exactly as passed. This method does no rounding or
            // conversion, so any change made to them by the caller goes into the command as is.
            if ((Original_OrderDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(362)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(87)].Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(362)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(87)].Value = global::System.DBNull.Value;
            }
            // Original_ActivationDate follows the Nullable pairing: value first, DBNull with the
            // other flag otherwise.
            if ((Original_ActivationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(21)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(64)].Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(21)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(64)].Value = global::System.DBNull.Value;
            }
            // Original_LastAccessedDate is paired the same way. Its flag slot is separate from the
            // one for the new LastAccessedDate.
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(402)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(346)].Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(402)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(346)].Value = global::System.DBNull.Value;
            }
            // Original_CreationDate is bound the same way as the other original dates.
            if ((Original_CreationDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(407)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(35)].Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(407)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(35)].Value = global::System.DBNull.Value;
            }
            // Original_ActivationCount carries the count as it was read. A count of 0 is a value
            // and takes the value-present flag, not the null flag.
            if ((Original_ActivationCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(46)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(441)].Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(46)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(441)].Value = global::System.DBNull.Value;
            }
            // Original_OrderID uses the string pairing, with the null case first.
            if ((Original_OrderID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(134)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(253)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(134)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(253)].Value = ((string)(Original_OrderID));
            }
            // Original_Comment is bound like the other string originals. Long text is passed
            // whole, with no trimming.
            if ((Original_Comment == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(43)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(45)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(43)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(45)].Value = ((string)(Original_Comment));
            }
            // Original_MaintenanceRenewalDate follows the date pairing.
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(735)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(634)].Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(735)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(634)].Value = global::System.DBNull.Value;
            }
            // Boolean originals keep false and no value apart. false sets the value-present flag
            // with false, while no value sets the null flag with DBNull.
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1098)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(438)].Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1098)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(438)].Value = global::System.DBNull.Value;
            }
            // Original_GenericLicense has the same three-state pairing as
            // Original_MaintenancePlanNotification.
            if ((Original_GenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1142)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(135)].Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1142)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(135)].Value = global::System.DBNull.Value;
            }
            // Original_ReleaseCount is paired on its own and is not tied to
            // Original_MaxReleaseCount.
            if ((Original_ReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(633)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(173)].Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(633)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(173)].Value = global::System.DBNull.Value;
            }
            // Original_ReleaseDate follows the date pairing.
            if ((Original_ReleaseDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(175)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(817)].Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(175)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(817)].Value = global::System.DBNull.Value;
            }
            // Original_NumLicenses and Original_AvailableLicenses each get their own flag and
            // value slots.
            if ((Original_NumLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(409)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(198)].Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(409)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(198)].Value = global::System.DBNull.Value;
            }
            // Original_AvailableLicenses, like its new-value counterpart, is not checked against
            // Original_NumLicenses.
            if ((Original_AvailableLicenses.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(133)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(252)].Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(133)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(252)].Value = global::System.DBNull.Value;
            }
            // Original_ComputerName uses the string pairing.
            if ((Original_ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1180)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(191)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1180)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(191)].Value = ((string)(Original_ComputerName));
            }
            // Original_ClientVersion uses the string pairing.
            if ((Original_ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1181)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(137)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1181)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(137)].Value = ((string)(Original_ClientVersion));
            }
            // Original_Disabled is a three-state boolean original, bound the same way as
            // Original_GenericLicense.
            if ((Original_Disabled.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(13)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(745)].Value = ((bool)(Original_Disabled.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(13)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(745)].Value = global::System.DBNull.Value;
            }
            // The originals skip UserData1 and Properties, so the pair after Original_Disabled is
            // Original_AffiliateID.
            if ((Original_AffiliateID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(310)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(678)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(310)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(678)].Value = ((string)(Original_AffiliateID));
            }
            // Original_ReceiptID follows the string pairing.
            if ((Original_ReceiptID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(436)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(12)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(436)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(12)].Value = ((string)(Original_ReceiptID));
            }
            // Original_SubscriptionExpiryDate follows the date pairing.
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1238)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1074)].Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1238)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1074)].Value = global::System.DBNull.Value;
            }
            // Original_FloatingSeats uses the Nullable pairing; 0 takes the value-present flag.
            if ((Original_FloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(606)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1054)].Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(606)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1054)].Value = global::System.DBNull.Value;
            }
            // Original_FloatingLicenseLocation uses the string pairing.
            if ((Original_FloatingLicenseLocation == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(41)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(42)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(41)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(42)].Value = ((string)(Original_FloatingLicenseLocation));
            }
            // Original_Features is passed as one string with its null flag.
            if ((Original_Features == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(15)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(136)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(15)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(136)].Value = ((string)(Original_Features));
            }
            // Original_IP_Address is passed as text with its null flag.
            if ((Original_IP_Address == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(971)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(28)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(971)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(28)].Value = ((string)(Original_IP_Address));
            }
            // Original_LicenseModel is cast to long, matching the long new value, so large values
            // are not narrowed.
            if ((Original_LicenseModel.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(188)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(550)].Value = ((long)(Original_LicenseModel.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(188)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(550)].Value = global::System.DBNull.Value;
            }
            // Original_SubscriptionDuration uses the int pairing.
            if ((Original_SubscriptionDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(172)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(138)].Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(172)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(138)].Value = global::System.DBNull.Value;
            }
            // Original_OrderStatus is cast to long, like Original_LicenseModel.
            if ((Original_OrderStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(30)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(174)].Value = ((long)(Original_OrderStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(30)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(174)].Value = global::System.DBNull.Value;
            }
            // Original_ComputerType uses the int pairing.
            if ((Original_ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(607)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(849)].Value = ((int)(Original_ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(607)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(849)].Value = global::System.DBNull.Value;
            }
            // Original_BundleID uses the string pairing.
            if ((Original_BundleID == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1239)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(38)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1239)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(38)].Value = ((string)(Original_BundleID));
            }
            // Original_LegacyKey uses the string pairing.
            if ((Original_LegacyKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(39)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(40)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(39)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(40)].Value = ((string)(Original_LegacyKey));
            }
            // Original_MaxReleaseCount uses the int pairing.
            if ((Original_MaxReleaseCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1190)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(631)].Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1190)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(631)].Value = global::System.DBNull.Value;
            }
            // Original_MaxReleasePeriodInDays uses the int pairing.
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(44)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1216)].Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(44)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1216)].Value = global::System.DBNull.Value;
            }
            // Original_OrganizationID uses the int pairing.
            if ((Original_OrganizationID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1240)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(644)].Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1240)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(644)].Value = global::System.DBNull.Value;
            }
            // Original_OfflineExpiryDate is the last pair. After it, every flag and value slot for
            // the originals has been assigned, and the command is ready to run.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1123)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(49)].Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1123)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(49)].Value = global::System.DBNull.Value;
            }
            // The connection's state is read before anything is opened, so the finally block can
            // tell whether this method opened it. A connection the caller had already opened is
            // left open afterwards.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // The state is converted to int, masked with IntPool.GetInt32(1) and compared with
            // that same value. When the masked bit is not set, the connection is opened here. If
            // Open throws, the exception leaves the method before the try block, so no close is
            // attempted.
            if ((((int)this.Adapter.UpdateCommand.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            // returnValue is declared outside the try so it is still in scope for the return after
            // the finally block.
            int returnValue;
            try {
                // ExecuteNonQuery runs the command once and yields the number of rows it affected.
                // For example, it is 1 when one row was updated and 0 when none was.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was Closed on entry is closed here, whether
                // ExecuteNonQuery returned or threw. An exception still propagates to the caller
                // after the close.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            // The affected-row count is returned unchanged. This method raises no error when the
            // count is 0, so callers that treat zero as a failure must test the result themselves.
            return returnValue;
        }
    }
}
