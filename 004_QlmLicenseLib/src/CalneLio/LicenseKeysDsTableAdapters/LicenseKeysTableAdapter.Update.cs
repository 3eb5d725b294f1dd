/*
 * Writes one license-key row back to the database by filling the adapter's UpdateCommand
 * parameters by position and running that command once. Slots 0–42 take the 43 new column values
 * and slot 43 takes Original_ID. Slots 44–125 take 41 pairs, each a null flag followed by an
 * original value, so the command's parameter collection must hold at least 126 entries in exactly
 * this order. Every null string or valueless nullable is bound as DBNull.Value rather than a CLR
 * null. The connection is opened only if needed and closed afterward only if it started closed,
 * and the affected-row count from ExecuteNonQuery is returned unchanged.
 */
#pragma warning disable 1591

namespace CalneLio.LicenseKeysDsTableAdapters {
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// DataObjectMethod with Update and true marks this as the default update method that
        /// data-source tooling such as ObjectDataSource offers, and DebuggerNonUserCode makes the
        /// debugger step over it. The arguments map one to one onto positional slots: those before
        /// Original_ID are the values to write, and the Original_ ones describe the row as it was
        /// read. The method calls ExecuteNonQuery directly rather than DataAdapter.Update, so a
        /// zero count comes back as 0 and no DBConcurrencyException is raised here. The caller must
        /// check the returned number itself.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerID, int? UserID, int? ProductID, string MajorVersion, string MinorVersion, System.DateTime? OrderDate, System.DateTime? ActivationDate, System.DateTime? LastAccessedDate, System.DateTime? CreationDate, int? ActivationCount, string OrderID, string Comment, System.DateTime? MaintenanceRenewalDate, bool? MaintenancePlanNotification, bool? GenericLicense, int? ReleaseCount, System.DateTime? ReleaseDate, int? NumLicenses, int? AvailableLicenses, string ComputerName, string ClientVersion, bool? Disabled, string UserData1, string AffiliateID, string ReceiptID, System.DateTime? SubscriptionExpiryDate, int? FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, long? LicenseModel, int? SubscriptionDuration, long? OrderStatus, int? ComputerType, string BundleID, string LegacyKey, int? MaxReleaseCount, int? MaxReleasePeriodInDays, int? OrganizationID, System.DateTime? OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, int? Original_UserID, int? Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, System.DateTime? Original_OrderDate, System.DateTime? Original_ActivationDate, System.DateTime? Original_LastAccessedDate, System.DateTime? Original_CreationDate, int? Original_ActivationCount, string Original_OrderID, string Original_Comment, System.DateTime? Original_MaintenanceRenewalDate, bool? Original_MaintenancePlanNotification, bool? Original_GenericLicense, int? Original_ReleaseCount, System.DateTime? Original_ReleaseDate, int? Original_NumLicenses, int? Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, bool? Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, System.DateTime? Original_SubscriptionExpiryDate, int? Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, long? Original_LicenseModel, int? Original_SubscriptionDuration, long? Original_OrderStatus, int? Original_ComputerType, string Original_BundleID, string Original_LegacyKey, int? Original_MaxReleaseCount, int? Original_MaxReleasePeriodInDays, int? Original_OrganizationID, System.DateTime? Original_OfflineExpiryDate) {
            // OLE DB text commands bind their ? placeholders by position, not by name, so index 0
            // must stay the ActivationKey slot. Adding or removing a column means renumbering
            // every later index in this method. A null string is stored as DBNull.Value because a
            // parameter whose Value is a CLR null counts as having no value, not as SQL NULL.
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // Slot 1. Strings are bound unchanged, with no trimming and no length check, so any
            // column length limit is enforced only by the provider or database when the command
            // runs.
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((string)(ComputerKey));
            }
            // Slot 2. As in every string slot, only the reference is tested, so an empty or
            // whitespace ComputerID is bound as a real value rather than as NULL.
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((string)(ComputerID));
            }
            // Nullable value types test HasValue first, the reverse of the string branches, but
            // the mapping is the same. UserID 42 puts a boxed Int32 42 in slot 3, and a UserID
            // with no value puts DBNull.Value there.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // Slot 4. The cast only unwraps the nullable. The parameter's own OleDbType decides
            // how the boxed Int32 is converted for the column.
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // Slot 5. Versions travel as strings, so "10" and "9" are bound as text. No numeric
            // parsing or ordering happens here, and the same holds when the original pair is
            // compared later.
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((string)(MajorVersion));
            }
            // Slot 6, handled the same way as MajorVersion: null becomes DBNull.Value and any
            // other text is bound verbatim.
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((string)(MinorVersion));
            }
            // Slot 7. DateTime values are bound with their Kind untouched. Nothing converts them
            // to UTC or local time first, so the caller decides which clock the stored date
            // reflects.
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            // Slot 8. ActivationDate with no value binds DBNull.Value. No argument means "keep the
            // current value", so null is written like any other value.
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            // Slot 9. LastAccessedDate is taken wholly from the argument; nothing here stamps the
            // current time.
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            // Slot 10. Even CreationDate is bound from the argument: passing null binds DBNull
            // here exactly as for any other column.
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // Slot 11. The count is bound as given and nothing here increments it. To bump it, a
            // caller reads 3, passes ActivationCount 4 and passes Original_ActivationCount 3.
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            // Slot 12. OrderID is text, so a numeric order number must be formatted by the caller
            // before the call.
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((string)(OrderID));
            }
            // Slot 13. A null Comment binds DBNull.Value, while an empty one binds the empty text.
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((string)(Comment));
            }
            // Slot 14. The renewal date is bound as given, with no check that it falls after
            // OrderDate or any other date.
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // Slot 15. A bool? has three states here: true, false and no value. Only no value
            // becomes DBNull, so false is stored as a real value and is not the same as unset.
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            // Slot 16. This flag follows the same three-state bool mapping as slot 15.
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            // Slot 17. ReleaseCount is bound as given. No comparison with MaxReleaseCount in slot
            // 39 happens in this method, so 5 and 3 are both bound unchanged.
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            // Slot 18. ReleaseDate with no value binds DBNull.Value.
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            // Slot 19. NumLicenses and AvailableLicenses in slot 20 are bound independently.
            // Passing 5 and 7 binds both without any check that the second fits within the first.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            // Slot 20. Negative counts are not rejected here either; -1 is bound as a boxed Int32
            // -1.
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // Slot 21. ComputerName is text bound verbatim or as DBNull when null.
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = ((string)(ComputerName));
            }
            // Slot 22. ClientVersion is text, like Major and MinorVersion, and is not parsed.
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((string)(ClientVersion));
            }
            // Slot 23. Disabled follows the three-state bool mapping, so false and no value reach
            // the database differently.
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = global::System.DBNull.Value;
            }
            // Slot 24. UserData1 is written here but has no Original_ argument. Its prior value
            // therefore takes no part in the pairs bound from slot 44 on.
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((string)(UserData1));
            }
            // Slot 25. AffiliateID is a string, bound verbatim or as DBNull.
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = ((string)(AffiliateID));
            }
            // Slot 26. ReceiptID is a string, bound verbatim or as DBNull.
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((string)(ReceiptID));
            }
            // Slot 27. The expiry date is bound as given. Nothing here derives it from
            // SubscriptionDuration in slot 34.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            // Slot 28. FloatingSeats is bound independently of NumLicenses, and no relation
            // between them is enforced.
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            // Slot 29. FloatingLicenseLocation is text, bound verbatim or as DBNull.
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = ((string)(FloatingLicenseLocation));
            }
            // Slot 30. Features is a single string; any structure inside it is not parsed or
            // validated here.
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((string)(Features));
            }
            // Slot 31. The address is held as text, and no address parsing or validation happens
            // before binding.
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = ((string)(IP_Address));
            }
            // Slot 32. Properties, like UserData1, has no Original_ counterpart. These are the
            // only two of the 43 new columns without an original pair, which is why there are 41
            // pairs.
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((string)(Properties));
            }
            // Slot 33. LicenseModel and OrderStatus in slot 35 are the only long? columns. They
            // are boxed as Int64, so a value above int.MaxValue, such as 3000000000, is passed
            // whole rather than overflowing.
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            // Slot 34. SubscriptionDuration is an int bound as given; no unit is applied or
            // converted here.
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            // Slot 35. OrderStatus is an Int64 bound as given.
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            // Slot 36. ComputerType is an int bound as given, with no range check against a known
            // set of values.
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            // Slot 37. BundleID is text, bound verbatim or as DBNull.
            if ((BundleID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = ((string)(BundleID));
            }
            // Slot 38. LegacyKey is text, bound verbatim or as DBNull.
            if ((LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((string)(LegacyKey));
            }
            // Slot 39. MaxReleaseCount is an int bound as given.
            if ((MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            // Slot 40. MaxReleasePeriodInDays is a plain day count bound as an int. Nothing
            // converts it to a date here.
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            // Slot 41. OrganizationID is an int bound as given.
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = global::System.DBNull.Value;
            }
            // Slot 42 is the last new-value slot. The next slot, 43, takes Original_ID. It is the
            // only original bound without a null flag, because the argument is a plain int that
            // can never be null.
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = ((int)(Original_ID));
            // From here each original column takes two adjacent slots: a boxed int flag, then the
            // original value or DBNull. The flag is 1 when the original was null and 0 when it had
            // a value, which lets the command tell a null original from a stored one, since SQL
            // equality with NULL is never true. For a null Original_ActivationKey, slot 44 is 1
            // and slot 45 is DBNull. For "ABC", slot 44 is 0 and slot 45 is "ABC".
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[45])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[45])).Value = ((string)(Original_ActivationKey));
            }
            // Pair 46/47. The string form sets flag 1 in the then-branch and flag 0 in the
            // else-branch.
            if ((Original_ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[46])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[47])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[46])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[47])).Value = ((string)(Original_ComputerKey));
            }
            // Pair 48/49. Up to this point pair indices equal 44 plus twice the new-value index:
            // ComputerID at new slot 2 gives 44 + 4 = 48.
            if ((Original_ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[48])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[48])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = ((string)(Original_ComputerID));
            }
            // Pair 50/51. For nullable originals the 0 flag comes from the then-branch because
            // HasValue is tested. Swapping branches while editing would invert every flag in the
            // block.
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[50])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[51])).Value = ((int)(Original_UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[50])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[51])).Value = global::System.DBNull.Value;
            }
            // Pair 52/53. A ProductID original of 7 binds flag 0 and Int32 7. A valueless one
            // binds flag 1 and DBNull.
            if ((Original_ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[52])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[53])).Value = ((int)(Original_ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[52])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[53])).Value = global::System.DBNull.Value;
            }
            // Pair 54/55. The original version text must be exactly what was read, because it is
            // bound unchanged and compared as text.
            if ((Original_MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[54])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[55])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[54])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[55])).Value = ((string)(Original_MajorVersion));
            }
            // Pair 56/57 carries Original_MinorVersion with the same flag rule as the other
            // strings.
            if ((Original_MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[56])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[57])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[56])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[57])).Value = ((string)(Original_MinorVersion));
            }
            // Pair 58/59. The original DateTime is bound exactly as passed in, so the caller must
            // supply the value as it was read, not a reformatted one.
            if ((Original_OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[58])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[59])).Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[58])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[59])).Value = global::System.DBNull.Value;
            }
            // Pair 60/61 carries Original_ActivationDate; flag 1 with DBNull when it has no value.
            if ((Original_ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[60])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[61])).Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[60])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[61])).Value = global::System.DBNull.Value;
            }
            // Pair 62/63 carries Original_LastAccessedDate.
            if ((Original_LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[62])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[63])).Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[62])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[63])).Value = global::System.DBNull.Value;
            }
            // Pair 64/65 carries Original_CreationDate.
            if ((Original_CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[64])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[65])).Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[64])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[65])).Value = global::System.DBNull.Value;
            }
            // Pair 66/67. With Original_ActivationCount 3, slot 66 gets 0 and slot 67 gets 3. If
            // the stored count has since moved on, the values bound here no longer describe the
            // current row.
            if ((Original_ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[66])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[67])).Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[66])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[67])).Value = global::System.DBNull.Value;
            }
            // Pair 68/69 carries Original_OrderID with the string flag rule.
            if ((Original_OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[68])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[69])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[68])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[69])).Value = ((string)(Original_OrderID));
            }
            // Pair 70/71 carries Original_Comment. A null comment and an empty one bind different
            // flags: 1 and 0 respectively.
            if ((Original_Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[70])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[71])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[70])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[71])).Value = ((string)(Original_Comment));
            }
            // Pair 72/73 carries Original_MaintenanceRenewalDate.
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[72])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[73])).Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[72])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[73])).Value = global::System.DBNull.Value;
            }
            // Pair 74/75. An original bool of false binds flag 0 and false. Only a valueless
            // original binds flag 1.
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[74])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[75])).Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[74])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[75])).Value = global::System.DBNull.Value;
            }
            // Pair 76/77 carries Original_GenericLicense with the same bool handling.
            if ((Original_GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[76])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[77])).Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[76])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[77])).Value = global::System.DBNull.Value;
            }
            // Pair 78/79 carries Original_ReleaseCount.
            if ((Original_ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[78])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[79])).Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[78])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[79])).Value = global::System.DBNull.Value;
            }
            // Pair 80/81 carries Original_ReleaseDate.
            if ((Original_ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[80])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[81])).Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[80])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[81])).Value = global::System.DBNull.Value;
            }
            // Pair 82/83 carries Original_NumLicenses.
            if ((Original_NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[82])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[83])).Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[82])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[83])).Value = global::System.DBNull.Value;
            }
            // Pair 84/85 carries Original_AvailableLicenses.
            if ((Original_AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[84])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[85])).Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[84])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[85])).Value = global::System.DBNull.Value;
            }
            // Pair 86/87 carries Original_ComputerName.
            if ((Original_ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[86])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[87])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[86])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[87])).Value = ((string)(Original_ComputerName));
            }
            // Pair 88/89 carries Original_ClientVersion.
            if ((Original_ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[88])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[89])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[88])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[89])).Value = ((string)(Original_ClientVersion));
            }
            // Pair 90/91. Disabled, at new slot 23, still follows the rule 44 + 2 × 23 = 90.
            if ((Original_Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[90])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[91])).Value = ((bool)(Original_Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[90])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[91])).Value = global::System.DBNull.Value;
            }
            // Pair 92/93 comes directly after Disabled because UserData1 has no pair. From here
            // the pair index falls one column behind: AffiliateID at new slot 25 maps to 44 + 2 ×
            // 24 = 92, not 94.
            if ((Original_AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[92])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[93])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[92])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[93])).Value = ((string)(Original_AffiliateID));
            }
            // Pair 94/95 carries Original_ReceiptID.
            if ((Original_ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[94])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[95])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[94])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[95])).Value = ((string)(Original_ReceiptID));
            }
            // Pair 96/97 carries Original_SubscriptionExpiryDate.
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[96])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[97])).Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[96])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[97])).Value = global::System.DBNull.Value;
            }
            // Pair 98/99 carries Original_FloatingSeats.
            if ((Original_FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[98])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[99])).Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[98])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[99])).Value = global::System.DBNull.Value;
            }
            // Pair 100/101 carries Original_FloatingLicenseLocation.
            if ((Original_FloatingLicenseLocation == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[100])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[101])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[100])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[101])).Value = ((string)(Original_FloatingLicenseLocation));
            }
            // Pair 102/103 carries Original_Features.
            if ((Original_Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[102])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[103])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[102])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[103])).Value = ((string)(Original_Features));
            }
            // Pair 104/105 carries Original_IP_Address, the last pair before the Properties gap.
            if ((Original_IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[104])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[105])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[104])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[105])).Value = ((string)(Original_IP_Address));
            }
            // Pair 106/107. Properties has no pair either, so the offset is now two columns:
            // LicenseModel at new slot 33 maps to 44 + 2 × 31 = 106. The original is bound as
            // Int64.
            if ((Original_LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[106])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[107])).Value = ((long)(Original_LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[106])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[107])).Value = global::System.DBNull.Value;
            }
            // Pair 108/109 carries Original_SubscriptionDuration.
            if ((Original_SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[108])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[109])).Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[108])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[109])).Value = global::System.DBNull.Value;
            }
            // Pair 110/111 carries Original_OrderStatus as Int64.
            if ((Original_OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[110])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[111])).Value = ((long)(Original_OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[110])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[111])).Value = global::System.DBNull.Value;
            }
            // Pair 112/113 carries Original_ComputerType.
            if ((Original_ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[112])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[113])).Value = ((int)(Original_ComputerType.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[112])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[113])).Value = global::System.DBNull.Value;
            }
            // Pair 114/115 carries Original_BundleID.
            if ((Original_BundleID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[114])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[115])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[114])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[115])).Value = ((string)(Original_BundleID));
            }
            // Pair 116/117 carries Original_LegacyKey.
            if ((Original_LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[116])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[117])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[116])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[117])).Value = ((string)(Original_LegacyKey));
            }
            // Pair 118/119 carries Original_MaxReleaseCount.
            if ((Original_MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[118])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[119])).Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[118])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[119])).Value = global::System.DBNull.Value;
            }
            // Pair 120/121 carries Original_MaxReleasePeriodInDays.
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[120])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[121])).Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[120])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[121])).Value = global::System.DBNull.Value;
            }
            // Pair 122/123 carries Original_OrganizationID.
            if ((Original_OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[122])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[123])).Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[122])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[123])).Value = global::System.DBNull.Value;
            }
            // Pair 124/125 is the final one. Index 125 is the highest slot touched, so the
            // collection needs at least 126 parameters; indexing past its end throws before
            // anything runs.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[124])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[125])).Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[124])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[125])).Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open so the finally block can restore it. A
            // connection the caller had already opened is left open afterward.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a bitwise AND rather
            // than equality. A state such as Open combined with Executing still counts as open and
            // is not reopened.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // If Open throws, the try below has not been entered, so nothing is closed. The
                // exception reaches the caller with all parameters already filled.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            try {
                // ExecuteNonQuery returns the number of rows the statement affected. A result of 0
                // means nothing was written, and that value is returned as is rather than raised
                // as an error.
                int returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // Only a connection that started Closed is closed again. This runs whether
                // ExecuteNonQuery returns or throws, so an opened connection is not left behind on
                // failure.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    // The parameter values set above stay on the UpdateCommand after return. Two
                    // overlapping calls on one adapter instance would therefore overwrite each
                    // other's slots before execution.
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
        }
    }
}

#pragma warning restore 1591
