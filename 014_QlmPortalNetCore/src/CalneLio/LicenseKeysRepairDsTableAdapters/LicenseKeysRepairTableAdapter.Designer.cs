namespace CalneLio.LicenseKeysRepairDsTableAdapters {
    public partial class LicenseKeysRepairTableAdapter : global::System.ComponentModel.Component {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
            if ((ActivationKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)])).Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)])).Value = ((string)(ComputerID));
            }
            if ((UserID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)])).Value = ((string)(MinorVersion));
            }
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)])).Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)])).Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)])).Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)])).Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)])).Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(705)])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(705)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(245)])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(245)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(509)])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(509)])).Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(140)])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(140)])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(148)])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(148)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(169)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(169)])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(260)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(260)])).Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(254)])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(254)])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(146)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(146)])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(25)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(25)])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(170)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(170)])).Value = ((string)(ReceiptID));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(327)])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(327)])).Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(653)])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(653)])).Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(161)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(161)])).Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(23)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(23)])).Value = ((string)(Features));
            }
            if ((IP_Address == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(221)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(221)])).Value = ((string)(IP_Address));
            }
            if ((Properties == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(29)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(29)])).Value = ((string)(Properties));
            }
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(171)])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(171)])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(502)])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(502)])).Value = global::System.DBNull.Value;
            }
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(27)])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(27)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(124)])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(124)])).Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(168)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(168)])).Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(14)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(14)])).Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(238)])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(238)])).Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(31)])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(31)])).Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(475)])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(475)])).Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(121)])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(121)])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(179)])).Value = ((int)(Original_ID));
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(47)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(32)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(47)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(32)])).Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(636)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(193)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(636)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(193)])).Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(165)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(391)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(165)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(391)])).Value = ((string)(Original_ComputerID));
            }
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(33)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(700)])).Value = ((int)(Original_UserID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(33)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(700)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ProductID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(177)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(129)])).Value = ((int)(Original_ProductID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(177)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(129)])).Value = global::System.DBNull.Value;
            }
            if ((Original_MajorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(701)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(34)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(701)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(34)])).Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(480)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(53)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(480)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(53)])).Value = ((string)(Original_MinorVersion));
            }
            if ((Original_OrderDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(362)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(87)])).Value = ((System.DateTime)(Original_OrderDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(362)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(87)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(21)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(64)])).Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(21)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(64)])).Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(402)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(346)])).Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(402)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(346)])).Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(407)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(35)])).Value = ((System.DateTime)(Original_CreationDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(407)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(35)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(46)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(441)])).Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(46)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(441)])).Value = global::System.DBNull.Value;
            }
            if ((Original_OrderID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(134)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(253)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(134)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(253)])).Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(43)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(45)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(43)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(45)])).Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(735)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(634)])).Value = ((System.DateTime)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(735)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(634)])).Value = global::System.DBNull.Value;
            }
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1098)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(438)])).Value = ((bool)(Original_MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1098)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(438)])).Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1142)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(135)])).Value = ((bool)(Original_GenericLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1142)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(135)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(633)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(173)])).Value = ((int)(Original_ReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(633)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(173)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(175)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(817)])).Value = ((System.DateTime)(Original_ReleaseDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(175)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(817)])).Value = global::System.DBNull.Value;
            }
            if ((Original_NumLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(409)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(198)])).Value = ((int)(Original_NumLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(409)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(198)])).Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(133)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(252)])).Value = ((int)(Original_AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(133)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(252)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1180)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(191)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1180)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(191)])).Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1181)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(137)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1181)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(137)])).Value = ((string)(Original_ClientVersion));
            }
            if ((Original_Disabled.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(13)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(745)])).Value = ((bool)(Original_Disabled.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(13)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(745)])).Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(310)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(678)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(310)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(678)])).Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(436)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(12)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(436)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(12)])).Value = ((string)(Original_ReceiptID));
            }
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1238)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1074)])).Value = ((System.DateTime)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1238)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1074)])).Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingSeats.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(606)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1054)])).Value = ((int)(Original_FloatingSeats.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(606)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1054)])).Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(41)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(42)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(41)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(42)])).Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_Features == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(15)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(136)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(15)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(136)])).Value = ((string)(Original_Features));
            }
            if ((Original_IP_Address == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(971)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(28)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(971)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(28)])).Value = ((string)(Original_IP_Address));
            }
            if ((Original_LicenseModel.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(188)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(550)])).Value = ((long)(Original_LicenseModel.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(188)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(550)])).Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(172)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(138)])).Value = ((int)(Original_SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(172)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(138)])).Value = global::System.DBNull.Value;
            }
            if ((Original_OrderStatus.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(30)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(174)])).Value = ((long)(Original_OrderStatus.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(30)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(174)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(607)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(849)])).Value = ((int)(Original_ComputerType.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(607)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(849)])).Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1239)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(38)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1239)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(38)])).Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(39)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(40)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(39)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(40)])).Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1190)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(631)])).Value = ((int)(Original_MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1190)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(631)])).Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(44)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1216)])).Value = ((int)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(44)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1216)])).Value = global::System.DBNull.Value;
            }
            if ((Original_OrganizationID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1240)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(644)])).Value = ((int)(Original_OrganizationID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1240)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(644)])).Value = global::System.DBNull.Value;
            }
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1123)])).Value = ((object)(IntPool.GetInt32(0)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(49)])).Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1123)])).Value = ((object)(IntPool.GetInt32(1)));
                ((global::System.Data.Common.DbParameter)(this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(49)])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if ((((int)(this.Adapter.UpdateCommand.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            try {
                int returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
        }
    }
}
#pragma warning restore 1591
