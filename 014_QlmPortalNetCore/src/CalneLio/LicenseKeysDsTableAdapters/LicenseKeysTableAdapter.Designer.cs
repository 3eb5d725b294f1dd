namespace CalneLio.LicenseKeysDsTableAdapters {
    public partial class LicenseKeysTableAdapter {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, global::System.Nullable<long> Original_LicenseModel, global::System.Nullable<int> Original_SubscriptionDuration, global::System.Nullable<long> Original_OrderStatus, global::System.Nullable<int> Original_ComputerType, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(0)])).Value = ((int)(Original_ID));
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)])).Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)])).Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)])).Value = ((string)(Original_ComputerID));
            }
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)])).Value = ((int)(Original_UserID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ProductID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)])).Value = ((int)(Original_ProductID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_MajorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)])).Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)])).Value = ((string)(Original_MinorVersion));
            }
            if ((Original_OrderDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)])).Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ActivationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)])).Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)])).Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_CreationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)])).Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ActivationCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)])).Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_OrderID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)])).Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)])).Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)])).Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)])).Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_GenericLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)])).Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)])).Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)])).Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_NumLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)])).Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)])).Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ComputerName == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)])).Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)])).Value = ((string)(Original_ClientVersion));
            }
            if ((Original_Disabled.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)])).Value = ((bool)(Original_Disabled.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_AffiliateID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)])).Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)])).Value = ((string)(Original_ReceiptID));
            }
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)])).Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_FloatingSeats.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(34)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(480)])).Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(34)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(480)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_FloatingLicenseLocation == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(53)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(362)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(53)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(362)])).Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_Features == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(87)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(21)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(87)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(21)])).Value = ((string)(Original_Features));
            }
            if ((Original_IP_Address == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(64)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(402)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(64)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(402)])).Value = ((string)(Original_IP_Address));
            }
            if ((Original_LicenseModel.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(346)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(407)])).Value = ((long)(Original_LicenseModel.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(346)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(407)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(35)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(46)])).Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(35)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(46)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_OrderStatus.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(441)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(134)])).Value = ((long)(Original_OrderStatus.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(441)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(134)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ComputerType.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(253)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(43)])).Value = ((int)(Original_ComputerType.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(253)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(43)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_BundleID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(45)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(735)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(45)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(735)])).Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(634)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1098)])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(634)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1098)])).Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(438)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1142)])).Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(438)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1142)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(135)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(633)])).Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(135)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(633)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_OrganizationID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(173)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(175)])).Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(173)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(175)])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(817)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(409)])).Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(817)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(409)])).Value = ((object)(global::System.DBNull.Value));
            }
            global::System.Data.ConnectionState previousConnectionState = ((global::System.Data.Common.DbConnection)(this.Adapter.DeleteCommand.Connection)).State;
            if (((((int)(((global::System.Data.Common.DbConnection)(this.Adapter.DeleteCommand.Connection)).State)) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                ((global::System.Data.Common.DbConnection)(this.Adapter.DeleteCommand.Connection)).Open();
            }
            try {
                return ((int)(((global::System.Data.Common.DbCommand)(this.Adapter.DeleteCommand)).ExecuteNonQuery()));
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ((global::System.Data.Common.DbConnection)(this.Adapter.DeleteCommand.Connection)).Close();
                }
            }
        }
    }
}

#pragma warning restore 1591
