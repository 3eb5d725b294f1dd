/*
 * Writes one edited license-key row back to the database through the data adapter's update
 * command. The caller passes every new column value, then the row's original ID, then its original
 * values. Update loads these into the command's parameters by fixed position, sending C# nulls and
 * empty nullables as DBNull. Each original value goes in as a null-flag and value pair. It then
 * opens the command's connection only if it is not already open, runs the command once, and closes
 * the connection again only if it was closed before the call. The integer returned is the
 * affected-row count that ExecuteNonQuery reports.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// This overload takes plain values instead of a row object. The first 43 arguments become
        /// parameters 0 to 42 in declaration order, Original_ID becomes parameter 43, and the
        /// remaining Original_ arguments fill parameters 44 to 125 in pairs. Arguments are matched
        /// to slots only by index, so reordering the arguments or the command's parameter
        /// collection sends values into the wrong columns without any error.
        /// DataObjectMethodAttribute with true marks this as the default update method for designer
        /// data-source tools, and DebuggerNonUserCode makes the debugger step over it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(
                    string ActivationKey, 
                    string ComputerKey, 
                    string ComputerID, 
                    global::System.Nullable<int> UserID, 
                    global::System.Nullable<int> ProductID, 
                    string MajorVersion, 
                    string MinorVersion, 
                    global::System.Nullable<global::System.DateTime> OrderDate, 
                    global::System.Nullable<global::System.DateTime> ActivationDate, 
                    global::System.Nullable<global::System.DateTime> LastAccessedDate, 
                    global::System.Nullable<global::System.DateTime> CreationDate, 
                    global::System.Nullable<int> ActivationCount, 
                    string OrderID, 
                    string Comment, 
                    global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, 
                    global::System.Nullable<bool> MaintenancePlanNotification, 
                    global::System.Nullable<bool> GenericLicense, 
                    global::System.Nullable<int> ReleaseCount, 
                    global::System.Nullable<global::System.DateTime> ReleaseDate, 
                    global::System.Nullable<int> NumLicenses, 
                    global::System.Nullable<int> AvailableLicenses, 
                    string ComputerName, 
                    string ClientVersion, 
                    global::System.Nullable<bool> Disabled, 
                    string UserData1, 
                    string AffiliateID, 
                    string ReceiptID, 
                    global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, 
                    global::System.Nullable<int> FloatingSeats, 
                    string FloatingLicenseLocation, 
                    string Features, 
                    string IP_Address, 
                    string Properties, 
                    global::System.Nullable<long> LicenseModel, 
                    global::System.Nullable<int> SubscriptionDuration, 
                    global::System.Nullable<long> OrderStatus, 
                    global::System.Nullable<int> ComputerType, 
                    string BundleID, 
                    string LegacyKey, 
                    global::System.Nullable<int> MaxReleaseCount, 
                    global::System.Nullable<int> MaxReleasePeriodInDays, 
                    global::System.Nullable<int> OrganizationID, 
                    global::System.Nullable<global::System.DateTime> OfflineExpiryDate, 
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
                    global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            // A null string becomes DBNull.Value because ADO.NET providers read a parameter whose
            // Value is a C# null as "no value supplied", not as SQL NULL. An empty string is not
            // null, so "" is stored as an empty string rather than as NULL.
            if ((ActivationKey == null)) {
                // All values are written onto the adapter's single UpdateCommand, so they remain
                // there after the call returns. Two overlapping calls on one adapter instance
                // would write into the same parameter slots.
                this.DataAdapter.UpdateCommand.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                // Each new value occupies exactly one slot, so its index equals its position in
                // the argument list counting from zero: ActivationKey is first and lands in index
                // 0.
                this.DataAdapter.UpdateCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            // The string is written whole, with no trimming or length check in this method. Any
            // size limit is met only when the database receives it.
            if ((ComputerKey == null)) {
                this.DataAdapter.UpdateCommand.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[1].Value = ((string)(ComputerKey));
            }
            // String blocks and nullable blocks alternate through the list, so the kind of null
            // test changes from block to block. Each block must keep the test that matches its
            // argument's type.
            if ((ComputerID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[2].Value = ((string)(ComputerID));
            }
            // Nullable arguments test HasValue instead of comparing with null. For example, UserID
            // = 42 puts the boxed int 42 into Parameters[3], while a UserID with no value puts
            // DBNull.Value there.
            if ((UserID.HasValue == true)) {
                // .Value is read only after HasValue is true, so it cannot throw
                // InvalidOperationException here. The cast to object boxes the int.
                this.DataAdapter.UpdateCommand.Parameters[3].Value = ((object)(UserID.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            // ProductID at index 4 has its own slot next to UserID at 3. Swapping two int
            // arguments of the same type still compiles and stores each value in the other's
            // column, because only position links an argument to its slot.
            if ((ProductID.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[4].Value = ((object)(ProductID.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            // Version parts arrive as strings, so "2" and "02" reach the database as different
            // values. No parsing or normalising happens here.
            if ((MajorVersion == null)) {
                this.DataAdapter.UpdateCommand.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[5].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                this.DataAdapter.UpdateCommand.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[6].Value = ((string)(MinorVersion));
            }
            // Dates are boxed exactly as passed, with their DateTime Kind untouched. This method
            // does no conversion to UTC or local time, so the stored value reflects whatever clock
            // the caller used.
            if ((OrderDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[7].Value = ((object)(OrderDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            // Only a DateTime? with no value sends NULL for a date. DateTime.MinValue has a value
            // and is sent as that date, not as NULL.
            if ((ActivationDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[8].Value = ((object)(ActivationDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[9].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[10].Value = ((object)(CreationDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            // A count of 0 has a value and is sent as 0. Only an absent value becomes NULL, so 0
            // and NULL stay distinct in the stored column.
            if ((ActivationCount.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[11].Value = ((object)(ActivationCount.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            // OrderID is a string, unlike the int identifiers such as UserID. It is passed through
            // as text, with no numeric check.
            if ((OrderID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[12].Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                this.DataAdapter.UpdateCommand.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[13].Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[14].Value = ((object)(MaintenanceRenewalDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            // For the nullable bools, false is a value and is sent as false. Three states can
            // therefore reach the database: true, false and NULL.
            if ((MaintenancePlanNotification.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[15].Value = ((object)(MaintenancePlanNotification.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[16].Value = ((object)(GenericLicense.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            // ReleaseCount at 17 and MaxReleaseCount at 39 are written independently. Nothing here
            // compares them, so a ReleaseCount of 6 with a MaxReleaseCount of 5 passes through
            // unchanged.
            if ((ReleaseCount.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[17].Value = ((object)(ReleaseCount.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[18].Value = ((object)(ReleaseDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            // No check here ties AvailableLicenses at index 20 to NumLicenses at 19. A call with 3
            // total and 5 available is written exactly as given.
            if ((NumLicenses.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[19].Value = ((object)(NumLicenses.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[20].Value = ((object)(AvailableLicenses.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                this.DataAdapter.UpdateCommand.Parameters[21].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[21].Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                this.DataAdapter.UpdateCommand.Parameters[22].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[22].Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[23].Value = ((object)(Disabled.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            // UserData1 at index 24 is set as a new value. However, it gets no null-flag and value
            // pair in the original-value section below, so it takes no part in the original-value
            // parameters.
            if ((UserData1 == null)) {
                this.DataAdapter.UpdateCommand.Parameters[24].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[24].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[25].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[25].Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[26].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[26].Value = ((string)(ReceiptID));
            }
            // SubscriptionExpiryDate at 27 and SubscriptionDuration at 34 are separate arguments,
            // and neither is derived from the other here. Changing one leaves the other exactly as
            // the caller passed it.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[27].Value = ((object)(SubscriptionExpiryDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[28].Value = ((object)(FloatingSeats.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                this.DataAdapter.UpdateCommand.Parameters[29].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                this.DataAdapter.UpdateCommand.Parameters[30].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[30].Value = ((string)(Features));
            }
            // The address is kept as text in whatever form the caller formatted it. No parsing or
            // validation happens here.
            if ((IP_Address == null)) {
                this.DataAdapter.UpdateCommand.Parameters[31].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            // Properties at index 32, like UserData1, is written only as a new value and has no
            // pair among the original values.
            if ((Properties == null)) {
                this.DataAdapter.UpdateCommand.Parameters[32].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[32].Value = ((string)(Properties));
            }
            // LicenseModel, like OrderStatus at index 35, is a long rather than an int, so it is
            // boxed as a long. Changing either argument's type also changes the boxed type the
            // parameter receives.
            if ((LicenseModel.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[33].Value = ((object)(LicenseModel.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[34].Value = ((object)(SubscriptionDuration.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((OrderStatus.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[35].Value = ((object)(OrderStatus.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[36].Value = ((object)(ComputerType.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[37].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[37].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                this.DataAdapter.UpdateCommand.Parameters[38].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[38].Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[39].Value = ((object)(MaxReleaseCount.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[40].Value = ((object)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[41].Value = ((object)(OrganizationID.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            // Index 42 is the last new-value slot. The new-value block therefore has 43 entries,
            // and the original-value block starts right after it at 43.
            if ((OfflineExpiryDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[42].Value = ((object)(OfflineExpiryDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            // Original_ID is a plain int, so it has no null branch and is always written. It is
            // the only original value sent without a flag.
            this.DataAdapter.UpdateCommand.Parameters[43].Value = ((object)(Original_ID));
            // From here each original value takes two slots. The first is a flag, set to 1 when
            // the caller passed no original value and 0 when it did. The second holds the value or
            // DBNull. A parameter holding DBNull never compares equal in SQL, so the flag is what
            // lets a command recognise a null original. For example, a null Original_ActivationKey
            // gives [44] = 1 and [45] = DBNull, while "K1" gives [44] = 0 and [45] = "K1".
            if ((Original_ActivationKey == null)) {
                // A flag of 1 always means the original was null. For strings the null branch is
                // written first, while for nullables the HasValue branch comes first. The 0 and 1
                // therefore swap places in the source but never in meaning.
                this.DataAdapter.UpdateCommand.Parameters[44].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[44].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[45].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                this.DataAdapter.UpdateCommand.Parameters[46].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[46].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[47].Value = ((string)(Original_ComputerKey));
            }
            // For every string original, the flag and value slots are always written together in
            // both branches. A pair can never hold a flag of 0 with DBNull, or a flag of 1 with a
            // value.
            if ((Original_ComputerID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[48].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[48].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[49].Value = ((string)(Original_ComputerID));
            }
            // The test here is HasValue, so the present-value branch comes first. Original_UserID
            // = 7 gives [50] = 0 and [51] = 7, and no value gives [50] = 1 and [51] = DBNull.
            if ((Original_UserID.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[50].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[51].Value = ((object)(Original_UserID.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[50].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            // Pair slots sit at 44 + 2k, where k counts the original columns in argument order.
            // ProductID is the fifth original, so k = 4 and its pair occupies 52 and 53.
            if ((Original_ProductID.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[52].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[53].Value = ((object)(Original_ProductID.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[52].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[53].Value = global::System.DBNull.Value;
            }
            if ((Original_MajorVersion == null)) {
                this.DataAdapter.UpdateCommand.Parameters[54].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[55].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[54].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[55].Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                this.DataAdapter.UpdateCommand.Parameters[56].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[57].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[56].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[57].Value = ((string)(Original_MinorVersion));
            }
            // Original dates are boxed exactly as given, like the new ones. An original read back
            // with a different DateTime Kind or precision is still sent exactly as passed.
            if ((Original_OrderDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[58].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[59].Value = ((object)(Original_OrderDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[58].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[59].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[60].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[61].Value = ((object)(Original_ActivationDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[60].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[61].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[62].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[63].Value = ((object)(Original_LastAccessedDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[62].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[63].Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[64].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[65].Value = ((object)(Original_CreationDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[64].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[65].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[66].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[67].Value = ((object)(Original_ActivationCount.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[66].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[67].Value = global::System.DBNull.Value;
            }
            // Up to this point, the pair for new-value index i sits at 44 + 2i. OrderID is
            // new-value index 12 and its pair is 68 and 69.
            if ((Original_OrderID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[68].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[69].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[68].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[69].Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                this.DataAdapter.UpdateCommand.Parameters[70].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[71].Value = global::System.DBNull.Value;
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
                this.DataAdapter.UpdateCommand.Parameters[73].Value = global::System.DBNull.Value;
            }
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[74].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[75].Value = ((object)(Original_MaintenancePlanNotification.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[74].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[75].Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[76].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[77].Value = ((object)(Original_GenericLicense.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[76].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[77].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[78].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[79].Value = ((object)(Original_ReleaseCount.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[78].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[79].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[80].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[81].Value = ((object)(Original_ReleaseDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[80].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[81].Value = global::System.DBNull.Value;
            }
            if ((Original_NumLicenses.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[82].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[83].Value = ((object)(Original_NumLicenses.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[82].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[83].Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[84].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[85].Value = ((object)(Original_AvailableLicenses.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[84].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[85].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null)) {
                this.DataAdapter.UpdateCommand.Parameters[86].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[87].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[86].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[87].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                this.DataAdapter.UpdateCommand.Parameters[88].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[89].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[88].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[89].Value = ((string)(Original_ClientVersion));
            }
            // Disabled is new-value index 23 and its pair is at 44 + 2 × 23 = 90. This is the last
            // original pair whose position still follows the new-value index.
            if ((Original_Disabled.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[90].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[91].Value = ((object)(Original_Disabled.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[90].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[91].Value = global::System.DBNull.Value;
            }
            // AffiliateID is new-value index 25, but its pair is at 92 = 44 + 2 × 24. The
            // positions shift by one because UserData1 has no pair, so the earlier formula no
            // longer holds from here.
            if ((Original_AffiliateID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[92].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[93].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[92].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[93].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[94].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[95].Value = global::System.DBNull.Value;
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
                this.DataAdapter.UpdateCommand.Parameters[97].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingSeats.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[98].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[99].Value = ((object)(Original_FloatingSeats.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[98].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[99].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null)) {
                this.DataAdapter.UpdateCommand.Parameters[100].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[101].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[100].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[101].Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_Features == null)) {
                this.DataAdapter.UpdateCommand.Parameters[102].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[103].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[102].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[103].Value = ((string)(Original_Features));
            }
            if ((Original_IP_Address == null)) {
                this.DataAdapter.UpdateCommand.Parameters[104].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[105].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[104].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[105].Value = ((string)(Original_IP_Address));
            }
            // LicenseModel is new-value index 33, but its pair starts at 106 = 44 + 2 × 31. It is
            // two columns behind because neither UserData1 nor Properties has an original-value
            // pair.
            if ((Original_LicenseModel.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[106].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[107].Value = ((object)(Original_LicenseModel.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[106].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[107].Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[108].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[109].Value = ((object)(Original_SubscriptionDuration.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[108].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[109].Value = global::System.DBNull.Value;
            }
            if ((Original_OrderStatus.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[110].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[111].Value = ((object)(Original_OrderStatus.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[110].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[111].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[112].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[113].Value = ((object)(Original_ComputerType.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[112].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[113].Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null)) {
                this.DataAdapter.UpdateCommand.Parameters[114].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[115].Value = global::System.DBNull.Value;
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[114].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[115].Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null)) {
                this.DataAdapter.UpdateCommand.Parameters[116].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[117].Value = global::System.DBNull.Value;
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
                this.DataAdapter.UpdateCommand.Parameters[119].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[120].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[121].Value = ((object)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[120].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[121].Value = global::System.DBNull.Value;
            }
            if ((Original_OrganizationID.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[122].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[123].Value = ((object)(Original_OrganizationID.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[122].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[123].Value = global::System.DBNull.Value;
            }
            // Indices 124 and 125 are the last writes. Every if/else above writes the same slots
            // on both branches, so each call sets all indices 0 to 125 and no value from an
            // earlier call can carry over.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                this.DataAdapter.UpdateCommand.Parameters[124].Value = ((object)(0));
                this.DataAdapter.UpdateCommand.Parameters[125].Value = ((object)(Original_OfflineExpiryDate.Value));
            }
            else {
                this.DataAdapter.UpdateCommand.Parameters[124].Value = ((object)(1));
                this.DataAdapter.UpdateCommand.Parameters[125].Value = global::System.DBNull.Value;
            }
            // The state is captured before any change so the finally block can tell whether the
            // connection was closed on entry. A caller that opened the connection itself, for
            // example to run several updates on it, finds it still open when Update returns.
            global::System.Data.ConnectionState previousConnectionState = this.DataAdapter.UpdateCommand.Connection.State;
            // ConnectionState is a flags enum, so the test masks out the Open bit instead of
            // comparing for equality. A closed connection has no Open bit, so it is opened here.
            if (((this.DataAdapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open() sits before the try. If it throws, the finally block is never entered and
                // no Close is attempted, and the exception reaches the caller with the parameters
                // already set.
                this.DataAdapter.UpdateCommand.Connection.Open();
            }
            // returnValue is declared outside the try so it can still be returned after the
            // finally block has run.
            int returnValue;
            try {
                // ExecuteNonQuery runs the command once and returns the number of rows the
                // database reports as affected. A result of 0 means no row was changed, and this
                // method returns it without throwing.
                returnValue = this.DataAdapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was exactly Closed before the call is closed again. This
                // runs even when ExecuteNonQuery throws, and the exception still propagates after
                // the close.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.DataAdapter.UpdateCommand.Connection.Close();
                }
            }
            // The count is returned as reported, so callers that need to know whether a row
            // changed must compare it with 0 themselves. returnValue is always assigned by this
            // point, because the only path that skips the assignment leaves through an exception.
            return returnValue;
        }
    }
}
