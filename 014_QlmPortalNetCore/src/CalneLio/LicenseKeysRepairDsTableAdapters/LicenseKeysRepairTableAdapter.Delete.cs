/*
 * Deletes one license-key row by binding the caller's original column values to the adapter's
 * DeleteCommand parameters and running that command once. Each original value except the integer
 * key is bound as a pair of parameters. The first is a flag that gets one pooled value when the
 * original is null and another when it is present. The second gets either DBNull or the original
 * value. After binding, the method opens the command's connection only when a state check calls
 * for it, runs ExecuteNonQuery, and closes the connection again only if it started closed. The
 * caller receives the affected-row count that ExecuteNonQuery reports, and a count of zero raises
 * no error here.
 */
namespace CalneLio.LicenseKeysRepairDsTableAdapters {
    public partial class LicenseKeysRepairTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Delete takes one original value per column, in the declared parameter order. Strings use
        /// null, and value types use Nullable without a value, to mean the stored value was null,
        /// which selects the DBNull branch in each block below. The DataObjectMethod attribute with
        /// true marks this as the default delete method for components that look for one.
        /// DebuggerNonUserCode makes the debugger step over the body.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(
                    int Original_ID,
                    string Original_ActivationKey,
                    string Original_ComputerKey,
                    string Original_ComputerID,
                    global::System.Nullable<int> Original_UserID,
                    global::System.Nullable<int> Original_ProductID,
                    string Original_MajorVersion,
                    string Original_MinorVersion,
                    global::System.Nullable<global::System.DateTime> Original_OrderDate,
                    global::System.Nullable<global::System.DateTime> Original_ActivationDate,
                    global::System.Nullable<global::System.DateTime> Original_LastAccessedDate,
                    global::System.Nullable<global::System.DateTime> Original_CreationDate,
                    global::System.Nullable<int> Original_ActivationCount,
                    string Original_OrderID,
                    string Original_Comment,
                    global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate,
                    global::System.Nullable<bool> Original_MaintenancePlanNotification,
                    global::System.Nullable<bool> Original_GenericLicense,
                    global::System.Nullable<int> Original_ReleaseCount,
                    global::System.Nullable<global::System.DateTime> Original_ReleaseDate,
                    global::System.Nullable<int> Original_NumLicenses,
                    global::System.Nullable<int> Original_AvailableLicenses,
                    string Original_ComputerName,
                    string Original_ClientVersion,
                    global::System.Nullable<bool> Original_Disabled,
                    string Original_AffiliateID,
                    string Original_ReceiptID,
                    global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate,
                    global::System.Nullable<int> Original_FloatingSeats,
                    string Original_FloatingLicenseLocation,
                    string Original_Features,
                    string Original_IP_Address,
                    global::System.Nullable<long> Original_LicenseModel,
                    global::System.Nullable<int> Original_SubscriptionDuration,
                    global::System.Nullable<long> Original_OrderStatus,
                    global::System.Nullable<int> Original_ComputerType,
                    string Original_BundleID,
                    string Original_LegacyKey,
                    global::System.Nullable<int> Original_MaxReleaseCount,
                    global::System.Nullable<int> Original_MaxReleasePeriodInDays,
                    global::System.Nullable<int> Original_OrganizationID,
                    global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate)
        {      
            // The key is a plain int, so it has no null case and no companion flag parameter; it
            // is boxed and bound directly. Every other original value below goes through a null
            // test first.
            Adapter.DeleteCommand.Parameters[IntPool.GetInt32(0)].Value = ((int)(Original_ID));
            // Pattern for each nullable column: when the original is null, the flag slot gets the
            // value from IntPool.GetInt32(1) and the value slot gets DBNull. Otherwise the flag
            // slot gets IntPool.GetInt32(0) and the value slot gets the original. Only null counts
            // here, so an empty string still takes the else branch and is bound as an empty
            // string, not as DBNull.
            if ((Original_ActivationKey == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)].Value = ((object)(Original_ActivationKey));
            }
            // The two indices of a pair need not be adjacent or follow column order; here the flag
            // slot comes from GetInt32(7) and the value slot from GetInt32(8). Any change to the
            // command's parameter list must keep each pair's two indices pointing at the intended
            // parameters, or values go to the wrong columns with no error raised here.
            if ((Original_ComputerKey == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)].Value = ((object)(Original_ComputerKey));
            }
            // Example: Original_ComputerID = null sets slot GetInt32(6) to the GetInt32(1) flag
            // and slot GetInt32(36) to DBNull. A non-null ComputerID instead sets the flag slot to
            // GetInt32(0) and passes the string through unchanged.
            if ((Original_ComputerID == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)].Value = ((object)(Original_ComputerID));
            }
            // Nullable value types are tested with HasValue instead of a null comparison. .Value
            // is read only in the else branch, where HasValue is known to be true, so that read
            // cannot throw InvalidOperationException.
            if ((Original_UserID.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)].Value = ((object)(Original_UserID.Value));
            }
            // The int inside the Nullable is boxed as object when bound, so the parameter receives
            // an int, not a Nullable<int>. A ProductID of 0 is a real value and is bound as 0,
            // never as DBNull.
            if ((Original_ProductID.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)].Value = ((object)(Original_ProductID.Value));
            }
            // Version strings are compared only with null; empty or whitespace versions are passed
            // exactly as given, so any trimming has to happen before the call.
            if ((Original_MajorVersion == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)].Value = ((object)(Original_MajorVersion));
            }
            // MinorVersion has its own pair, separate from MajorVersion's, so one can be null
            // while the other is set, and each gets its own flag.
            if ((Original_MinorVersion == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)].Value = ((object)(Original_MinorVersion));
            }
            // DateTime originals are bound as the DateTime struct itself; this method applies no
            // time-zone conversion or rounding to it.
            if ((Original_OrderDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)].Value = ((object)(Original_OrderDate.Value));
            }
            // Each date column has an independent flag and value pair, so a null ActivationDate
            // and a set OrderDate are bound separately. None of these blocks depends on another,
            // and their order does not change what is bound.
            if ((Original_ActivationDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)].Value = ((object)(Original_ActivationDate.Value));
            }
            // LastAccessedDate follows the same rule: an empty Nullable binds DBNull with the
            // GetInt32(1) flag, and any present DateTime binds itself with the GetInt32(0) flag.
            if ((Original_LastAccessedDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)].Value = ((object)(Original_LastAccessedDate.Value));
            }
            // The slots here come from GetInt32(169) and GetInt32(260). Every index in this method
            // is resolved through IntPool on each call and used as an ordinal position in
            // Parameters.
            if ((Original_CreationDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)].Value = ((object)(Original_CreationDate.Value));
            }
            // An ActivationCount of 0 is not null, so it takes the else branch and binds 0; only a
            // missing count yields DBNull.
            if ((Original_ActivationCount.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)].Value = ((object)(Original_ActivationCount.Value));
            }
            if ((Original_OrderID == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)].Value = ((object)(Original_OrderID));
            }
            // Comment is bound as the exact string; this method performs no length check or
            // truncation on it.
            if ((Original_Comment == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)].Value = ((object)(Original_Comment));
            }
            // The MaintenanceRenewalDate value is read from the Nullable only after HasValue is
            // confirmed, matching the other Nullable blocks.
            if ((Original_MaintenanceRenewalDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)].Value = ((object)(Original_MaintenanceRenewalDate.Value));
            }
            // For bool? columns, false is a value: MaintenancePlanNotification = false binds false
            // with the GetInt32(0) flag, while only a missing value binds DBNull with the
            // GetInt32(1) flag.
            if ((Original_MaintenancePlanNotification.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)].Value = ((object)(Original_MaintenancePlanNotification.Value));
            }
            // GenericLicense, like the other bool? columns, is boxed as a bool, and both true and
            // false take the else branch.
            if ((Original_GenericLicense.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)].Value = ((object)(Original_GenericLicense.Value));
            }
            // ReleaseCount and ReleaseDate are two unrelated pairs; nothing here checks that a
            // count comes with a date or the reverse.
            if ((Original_ReleaseCount.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)].Value = ((object)(Original_ReleaseCount.Value));
            }
            if ((Original_ReleaseDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)].Value = ((object)(Original_ReleaseDate.Value));
            }
            // NumLicenses and AvailableLicenses are also bound independently. No relation between
            // them, such as one not exceeding the other, is checked before the command runs.
            if ((Original_NumLicenses.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)].Value = ((object)(Original_NumLicenses.Value));
            }
            if ((Original_AvailableLicenses.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)].Value = ((object)(Original_AvailableLicenses.Value));
            }
            // A string original such as ComputerName is cast to object only to fit the Value
            // property, and the cast does not change the string.
            if ((Original_ComputerName == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)].Value = ((object)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)].Value = ((object)(Original_ClientVersion));
            }
            // Disabled follows the bool? rule above: passing null means the stored original was
            // null, which binds differently from passing false.
            if ((Original_Disabled.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)].Value = ((object)(Original_Disabled.Value));
            }
            if ((Original_AffiliateID == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)].Value = ((object)(Original_AffiliateID));
            }
            // The slots here come from GetInt32(700) and GetInt32(177). An index that falls
            // outside the Parameters collection would fail with an exception during binding,
            // before anything is executed.
            if ((Original_ReceiptID == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)].Value = ((object)(Original_ReceiptID));
            }
            // A DateTime such as DateTime.MinValue is still a value and is bound as such; only an
            // empty Nullable produces DBNull.
            if ((Original_SubscriptionExpiryDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)].Value = ((object)(Original_SubscriptionExpiryDate.Value));
            }
            // If any binding step throws, the parameters set before it keep their new values and
            // are not cleared. The command has not yet run at that point, so no row is touched.
            if ((Original_FloatingSeats.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(34)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(480)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(34)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(480)].Value = ((object)(Original_FloatingSeats.Value));
            }
            if ((Original_FloatingLicenseLocation == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(53)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(362)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(53)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(362)].Value = ((object)(Original_FloatingLicenseLocation));
            }
            // Features is bound as a single string, and any structure inside it is passed through
            // without parsing.
            if ((Original_Features == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(87)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(21)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(87)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(21)].Value = ((object)(Original_Features));
            }
            // IP_Address is handled as plain text, and no address format is checked before
            // binding.
            if ((Original_IP_Address == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(64)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(402)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(64)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(402)].Value = ((object)(Original_IP_Address));
            }
            // LicenseModel and OrderStatus are Nullable<long> rather than int, so a present value
            // is boxed as a long.
            if ((Original_LicenseModel.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(346)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(407)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(346)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(407)].Value = ((object)(Original_LicenseModel.Value));
            }
            // A zero or negative SubscriptionDuration is bound as given, because this method
            // enforces no range on any numeric original.
            if ((Original_SubscriptionDuration.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(35)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(46)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(35)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(46)].Value = ((object)(Original_SubscriptionDuration.Value));
            }
            if ((Original_OrderStatus.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(441)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(134)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(441)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(134)].Value = ((object)(Original_OrderStatus.Value));
            }
            // ComputerType is an int? and is bound under the same HasValue rule as the other
            // integer columns.
            if ((Original_ComputerType.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(253)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(43)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(253)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(43)].Value = ((object)(Original_ComputerType.Value));
            }
            if ((Original_BundleID == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(45)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(735)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(45)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(735)].Value = ((object)(Original_BundleID));
            }
            // LegacyKey uses slots GetInt32(634) and GetInt32(1098). As with every string here,
            // only null selects DBNull.
            if ((Original_LegacyKey == null)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(634)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1098)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(634)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1098)].Value = ((object)(Original_LegacyKey));
            }
            // MaxReleaseCount and MaxReleasePeriodInDays are independent pairs, and neither is
            // compared with ReleaseCount or ReleaseDate in this method.
            if ((Original_MaxReleaseCount.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(438)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1142)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(438)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1142)].Value = ((object)(Original_MaxReleaseCount.Value));
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(135)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(633)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(135)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(633)].Value = ((object)(Original_MaxReleasePeriodInDays.Value));
            }
            // OrganizationID is an int?, and an empty value binds DBNull with the GetInt32(1) flag
            // in slot GetInt32(173).
            if ((Original_OrganizationID.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(173)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(175)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(173)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(175)].Value = ((object)(Original_OrganizationID.Value));
            }
            // OfflineExpiryDate is the last pair bound. Once it is set, every parameter this
            // method touches holds a value written during this call, so nothing left from an
            // earlier Delete call is reused for these slots.
            if ((Original_OfflineExpiryDate.HasValue == false)) {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(817)].Value = ((object)(IntPool.GetInt32(1)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(409)].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(817)].Value = ((object)(IntPool.GetInt32(0)));
                Adapter.DeleteCommand.Parameters[IntPool.GetInt32(409)].Value = ((object)(Original_OfflineExpiryDate.Value));
            }
            // The state is captured before any call to Open, and the finally block relies on this
            // snapshot. Capturing it after opening would record the opened state, and a connection
            // opened here would then never be closed.
            global::System.Data.ConnectionState previousConnectionState = Adapter.DeleteCommand.Connection.State;
            // The state is cast to int, masked with the pooled GetInt32(1) value and compared with
            // that same value, and the connection is opened when the two differ. Open runs before
            // the try block, so if it throws, no close is attempted and the exception reaches the
            // caller.
            if (((((int)Adapter.DeleteCommand.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                Adapter.DeleteCommand.Connection.Open();
            }
            // returnValue is assigned only inside the try block. If ExecuteNonQuery throws, the
            // finally block still runs and the exception propagates, so the return statement is
            // never reached without a value.
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows affected, and a result of 0 is passed
                // back unchanged. Callers that need to know whether a row was removed must check
                // the returned count themselves.
                returnValue = Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only when the captured state was exactly Closed. A
                // connection the caller opened, or one found in any other state, is left as it is,
                // so responsibility for it stays with whoever opened it.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    Adapter.DeleteCommand.Connection.Close();
                }
            }
            // The count reaches the caller only after the finally block has run, so if this call
            // found the connection Closed, it is already closed again here.
            return returnValue;
        }
    }
}
