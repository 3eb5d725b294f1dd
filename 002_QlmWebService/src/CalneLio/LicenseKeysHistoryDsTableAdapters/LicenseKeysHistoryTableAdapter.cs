/*
 * Deletes one license key history row by handing every original column value of that row to the
 * adapter's delete command and running it once. Delete fills DeleteCommand's parameters by
 * position: the ID goes in slot 0, and each of the 39 nullable columns gets a pair of slots, a
 * flag that is 1 when the original is null and 0 otherwise, followed by the value or DBNull. It
 * then opens the command's connection if it is not open, executes, and closes it afterwards only
 * if it was closed to begin with. MainAdapter, its DeleteCommand, that command's Connection and at
 * least 79 parameters must all exist before Delete is called.
 */
namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Delete returns the number of rows the delete command reports as affected, so 0 means
        /// nothing was removed. It throws if the command fails. DataObjectMethodAttribute(Delete,
        /// true) marks this as the default delete method for designer data-source controls.
        /// DebuggerNonUserCode makes the debugger step over it. Every argument is an original value
        /// the caller read earlier, and the method has no default values, so all 40 arguments must
        /// be supplied.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_IP_Address, string Original_Features, global::System.Nullable<int> Original_ComputerType, global::System.Nullable<int> Original_SubscriptionDuration, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[0])).Value = ((int)(Original_ID));
            // First flag/value pair, slots 1 and 2. Strings are tested with == null. For example,
            // a null ActivationKey sets slot 1 to 1 and slot 2 to DBNull. "ABC" sets slot 1 to 0
            // and slot 2 to "ABC". The flag is boxed as object so the parameter holds an int, not
            // a bool.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[1])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[1])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[2])).Value = ((string)(Original_ActivationKey));
            }
            // Slots 3 and 4. The slot index depends only on where the column falls in this
            // sequence, so adding or reordering a pair means renumbering every later index to
            // match the command's parameter list.
            if ((Original_ComputerKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[3])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[3])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[4])).Value = ((string)(Original_ComputerKey));
            }
            // Slots 5 and 6. Only null counts as missing. Any non-null string, even an empty one,
            // takes the else branch with flag 0 and is passed through unchanged.
            if ((Original_ComputerID == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[5])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[5])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[6])).Value = ((string)(Original_ComputerID));
            }
            // Slots 7 and 8. For Nullable<T> arguments the branches swap order: the HasValue case
            // comes first and writes flag 0. The result matches the string blocks. For example,
            // UserID 42 gives slot 7 = 0 and slot 8 = 42, and no value gives slot 7 = 1 and slot 8
            // = DBNull.
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[7])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[8])).Value = ((int)(Original_UserID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[7])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            // Slots 9 and 10. ProductID is handled the same way as UserID. The Value property is
            // read only inside the HasValue branch, so no InvalidOperationException can come from
            // an empty Nullable here.
            if ((Original_ProductID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[9])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[10])).Value = ((int)(Original_ProductID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[9])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // Slots 11 and 12. MajorVersion is typed as a string, not a number, so it goes to the
            // command exactly as text and is not parsed or normalised.
            if ((Original_MajorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[11])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[11])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[12])).Value = ((string)(Original_MajorVersion));
            }
            // Slots 13 and 14. MinorVersion is text like MajorVersion. The two versions are
            // matched independently, each with its own null flag.
            if ((Original_MinorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[13])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[13])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[14])).Value = ((string)(Original_MinorVersion));
            }
            // Slots 15 and 16. DateTime values are passed as they are, with no conversion of time
            // zone or precision, so the caller has to supply the exact value it read.
            if ((Original_OrderDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[15])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[16])).Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[15])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            // Slots 17 and 18. The k-th nullable column has its flag at 2k-1 and its value at 2k.
            // ActivationDate is the 9th, giving 17 and 18.
            if ((Original_ActivationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[17])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[18])).Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[17])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            // Slots 19 and 20. LastAccessedDate is the 10th nullable column: 2·10-1 = 19 for the
            // flag and 2·10 = 20 for the value.
            if ((Original_LastAccessedDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[19])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[20])).Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[19])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // Slots 21 and 22. CreationDate follows the same DateTime pattern, with DBNull
            // standing in for a missing original.
            if ((Original_CreationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[21])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[22])).Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[21])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            // Slots 23 and 24. Zero is a value, not null. An ActivationCount of 0 has HasValue
            // true, so slot 23 = 0 and slot 24 = 0. Only a Nullable with no value sets the flag to
            // 1.
            if ((Original_ActivationCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[23])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[24])).Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[23])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            // Slots 25 and 26. OrderID is a string and uses the null-first form of the branch.
            if ((Original_OrderID == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[25])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[25])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[26])).Value = ((string)(Original_OrderID));
            }
            // Slots 27 and 28. A null Comment gives slot 27 = 1 and slot 28 = DBNull.Value. A
            // non-null comment of any length is passed as is in slot 28.
            if ((Original_Comment == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[27])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[27])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[28])).Value = ((string)(Original_Comment));
            }
            // Slots 29 and 30. MaintenanceRenewalDate is the 15th nullable column, and its pair
            // sits at 29 and 30.
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[29])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[30])).Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[29])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            // Slots 31 and 32. For bool? arguments false is a present value: false gives flag 0
            // and value false, which is different from a missing value (flag 1, DBNull).
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[31])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[32])).Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[31])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            // Slots 33 and 34. GenericLicense follows the same three-way bool? handling: true,
            // false, or no value.
            if ((Original_GenericLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[33])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[34])).Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[33])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            // Slots 35 and 36. ReleaseCount is an int? and handled like ActivationCount.
            if ((Original_ReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[35])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[36])).Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[35])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            // Slots 37 and 38. ReleaseDate is a DateTime?, and a missing value becomes flag 1 with
            // DBNull.
            if ((Original_ReleaseDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[37])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[38])).Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[37])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            // Slots 39 and 40. NumLicenses is the 20th nullable column, so 2·20-1 = 39 and 2·20 =
            // 40.
            if ((Original_NumLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[39])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[40])).Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[39])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            // Slots 41 and 42. AvailableLicenses is passed as given and not checked against
            // NumLicenses.
            if ((Original_AvailableLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[41])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[42])).Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[41])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            // Slots 43 and 44. ComputerName is a string and uses the null-first branch.
            if ((Original_ComputerName == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[43])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[44])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[43])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[44])).Value = ((string)(Original_ComputerName));
            }
            // Slots 45 and 46. ClientVersion is text, as the major and minor versions are.
            if ((Original_ClientVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[45])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[46])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[45])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[46])).Value = ((string)(Original_ClientVersion));
            }
            // Slots 47 and 48. Disabled is a bool? with the three cases: true, false, and no
            // value.
            if ((Original_Disabled.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[47])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[48])).Value = ((bool)(Original_Disabled.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[47])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[48])).Value = global::System.DBNull.Value;
            }
            // Slots 49 and 50. AffiliateID is a string, so null maps to flag 1 and DBNull.
            if ((Original_AffiliateID == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[49])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[50])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[49])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[50])).Value = ((string)(Original_AffiliateID));
            }
            // Slots 51 and 52. ReceiptID is handled the same way as the other string columns.
            if ((Original_ReceiptID == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[51])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[52])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[51])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[52])).Value = ((string)(Original_ReceiptID));
            }
            // Slots 53 and 54. SubscriptionExpiryDate is a DateTime? and is passed without
            // conversion.
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[53])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[54])).Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[53])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[54])).Value = global::System.DBNull.Value;
            }
            // Slots 55 and 56. FloatingSeats is an int?, and 0 counts as a present value.
            if ((Original_FloatingSeats.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[55])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[56])).Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[55])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[56])).Value = global::System.DBNull.Value;
            }
            // Slots 57 and 58. FloatingLicenseLocation is a string and is passed as is.
            if ((Original_FloatingLicenseLocation == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[57])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[58])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[57])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[58])).Value = ((string)(Original_FloatingLicenseLocation));
            }
            // Slots 59 and 60. IP_Address is a plain string with no format check before it is
            // bound.
            if ((Original_IP_Address == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[59])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[60])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[59])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[60])).Value = ((string)(Original_IP_Address));
            }
            // Slots 61 and 62. Features is a single string value, not split or parsed here.
            if ((Original_Features == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[61])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[62])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[61])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[62])).Value = ((string)(Original_Features));
            }
            // Slots 63 and 64. ComputerType is passed as its raw int, with no mapping to any named
            // type.
            if ((Original_ComputerType.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[63])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[64])).Value = ((int)(Original_ComputerType.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[63])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[64])).Value = global::System.DBNull.Value;
            }
            // Slots 65 and 66. SubscriptionDuration is an int? and handled like the other
            // counters.
            if ((Original_SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[65])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[66])).Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[65])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[66])).Value = global::System.DBNull.Value;
            }
            // Slots 67 and 68. BundleID is a string with the null-first branch.
            if ((Original_BundleID == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[67])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[68])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[67])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[68])).Value = ((string)(Original_BundleID));
            }
            // Slots 69 and 70. LegacyKey follows the same string pattern.
            if ((Original_LegacyKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[69])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[70])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[69])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[70])).Value = ((string)(Original_LegacyKey));
            }
            // Slots 71 and 72. MaxReleaseCount is an int?, and no value gives flag 1 with DBNull.
            if ((Original_MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[71])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[72])).Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[71])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[72])).Value = global::System.DBNull.Value;
            }
            // Slots 73 and 74. MaxReleasePeriodInDays is passed as a bare int, with no date
            // arithmetic done here.
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[73])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[74])).Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[73])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[74])).Value = global::System.DBNull.Value;
            }
            // Slots 75 and 76. OrganizationID is the 38th nullable column: 75 and 76.
            if ((Original_OrganizationID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[75])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[76])).Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[75])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[76])).Value = global::System.DBNull.Value;
            }
            // Last pair, slots 77 and 78. Index 78 is the highest one written, so the delete
            // command's parameter collection needs at least 79 entries or this indexer throws.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[77])).Value = ((object)(0));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[78])).Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[77])).Value = ((object)(1));
                ((global::System.Data.Common.DbParameter)(this.MainAdapter.DeleteCommand.Parameters[78])).Value = global::System.DBNull.Value;
            }
            // The state is captured before anything is opened, so the finally block can tell a
            // connection this method opened from one the caller had already opened.
            global::System.Data.ConnectionState previousConnectionState = this.MainAdapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask. A state that
            // includes Open, such as Open combined with Executing, skips the Open call.
            if (((this.MainAdapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // This Open sits outside the try. If it throws, the exception leaves Delete
                // directly and no Close is attempted.
                this.MainAdapter.DeleteCommand.Connection.Open();
            }
            // The variable is declared before the try so it can still be read after the finally
            // block.
            int returnValue;
            // The try/finally ensures that the connection state is restored whether
            // ExecuteNonQuery succeeds or throws.
            try {
                // ExecuteNonQuery returns the affected-row count. The count is not checked here,
                // so a result of 0 is returned quietly and the caller has to check it.
                returnValue = this.MainAdapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only if it was exactly Closed beforehand. A connection
                // the caller opened stays open for its own later commands.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    // This runs on success and on exception alike. On exception the error still
                    // propagates after the close.
                    this.MainAdapter.DeleteCommand.Connection.Close();
                }
            }
            // The row count from the command is returned as is. For example, 1 means one row
            // matched and was removed.
            return returnValue;
        }
    }
}

#pragma warning restore 1591
