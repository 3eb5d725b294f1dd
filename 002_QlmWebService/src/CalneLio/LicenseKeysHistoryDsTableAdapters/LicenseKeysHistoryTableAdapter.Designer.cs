namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> OrderDate, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> CreationDate, global::System.Nullable<int> ActivationCount, string OrderID, string Comment, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> MaintenancePlanNotification, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> ReleaseCount, global::System.Nullable<global::System.DateTime> ReleaseDate, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, string IP_Address, string Features, global::System.Nullable<int> ComputerType, global::System.Nullable<int> SubscriptionDuration, string BundleID, string LegacyKey, global::System.Nullable<int> MaxReleaseCount, global::System.Nullable<int> MaxReleasePeriodInDays, global::System.Nullable<int> OrganizationID, global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            if ((ActivationKey == null)) {
                this.MainAdapter.InsertCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                this.MainAdapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                this.MainAdapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[2].Value = ((string)(ComputerID));
            }
            if ((UserID.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[3].Value = ((int)(UserID.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[4].Value = ((int)(ProductID.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                this.MainAdapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[5].Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                this.MainAdapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[6].Value = ((string)(MinorVersion));
            }
            if ((OrderDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[7].Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[8].Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[9].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[10].Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[11].Value = ((int)(ActivationCount.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                this.MainAdapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[12].Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                this.MainAdapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[13].Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[14].Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[15].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[16].Value = ((bool)(GenericLicense.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[17].Value = ((int)(ReleaseCount.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[18].Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[19].Value = ((int)(NumLicenses.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[20].Value = ((int)(AvailableLicenses.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                this.MainAdapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[21].Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                this.MainAdapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[22].Value = ((string)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[23].Value = ((bool)(Disabled.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                this.MainAdapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[24].Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                this.MainAdapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[25].Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                this.MainAdapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[26].Value = ((string)(ReceiptID));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[27].Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[28].Value = ((int)(FloatingSeats.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                this.MainAdapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[29].Value = ((string)(FloatingLicenseLocation));
            }
            if ((Properties == null)) {
                this.MainAdapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[30].Value = ((string)(Properties));
            }
            if ((IP_Address == null)) {
                this.MainAdapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[31].Value = ((string)(IP_Address));
            }
            if ((Features == null)) {
                this.MainAdapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[32].Value = ((string)(Features));
            }
            if ((ComputerType.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[33].Value = ((int)(ComputerType.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[34].Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                this.MainAdapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[35].Value = ((string)(BundleID));
            }
            if ((LegacyKey == null)) {
                this.MainAdapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[36].Value = ((string)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[37].Value = ((int)(MaxReleaseCount.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[38].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[39].Value = ((int)(OrganizationID.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                this.MainAdapter.InsertCommand.Parameters[40].Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                this.MainAdapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.MainAdapter.InsertCommand.Connection.State;
            if (((this.MainAdapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.MainAdapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.MainAdapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.MainAdapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
