namespace CalneLio.LicenseKeysDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, System.Nullable<int> UserID, System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, System.Nullable<System.DateTime> OrderDate, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<System.DateTime> CreationDate, System.Nullable<int> ActivationCount, string OrderID, string Comment, System.Nullable<System.DateTime> MaintenanceRenewalDate, System.Nullable<bool> MaintenancePlanNotification, System.Nullable<bool> GenericLicense, System.Nullable<int> ReleaseCount, System.Nullable<System.DateTime> ReleaseDate, System.Nullable<int> NumLicenses, System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, System.Nullable<System.DateTime> SubscriptionExpiryDate, System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Features, string IP_Address, string Properties, System.Nullable<long> LicenseModel, System.Nullable<int> SubscriptionDuration, System.Nullable<long> OrderStatus, System.Nullable<int> ComputerType, string BundleID, string LegacyKey, System.Nullable<int> MaxReleaseCount, System.Nullable<int> MaxReleasePeriodInDays, System.Nullable<int> OrganizationID, System.Nullable<System.DateTime> OfflineExpiryDate) {
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(1)])).Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(4)])).Value = ((string)(ComputerID));
            }
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(7)])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(8)])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(6)])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(36)])).Value = ((string)(MinorVersion));
            }
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(37)])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(37)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(26)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(26)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(142)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(142)])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(141)])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(141)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(147)])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(147)])).Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(119)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(119)])).Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(139)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(139)])).Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(638)])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(638)])).Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(271)])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(271)])).Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(705)])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(705)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(245)])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(245)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(509)])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(509)])).Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(140)])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(140)])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(148)])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(148)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(169)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(169)])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(260)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(260)])).Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(254)])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(254)])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(146)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(146)])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(25)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(25)])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(170)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(170)])).Value = ((string)(ReceiptID));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(327)])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(327)])).Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(653)])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(653)])).Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(161)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(161)])).Value = ((string)(FloatingLicenseLocation));
            }
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(23)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(23)])).Value = ((string)(Features));
            }
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(221)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(221)])).Value = ((string)(IP_Address));
            }
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(29)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(29)])).Value = ((string)(Properties));
            }
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(171)])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(171)])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(502)])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(502)])).Value = global::System.DBNull.Value;
            }
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(27)])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(27)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(124)])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(124)])).Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(168)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(168)])).Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(14)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(14)])).Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(238)])).Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(238)])).Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(31)])).Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(31)])).Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(475)])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(475)])).Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(121)])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[global::CalneLio.IntPool.GetInt32(121)])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = ((global::System.Data.ConnectionState)(this.Adapter.InsertCommand.Connection.State));
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = ((int)(this.Adapter.InsertCommand.ExecuteNonQuery()));
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
