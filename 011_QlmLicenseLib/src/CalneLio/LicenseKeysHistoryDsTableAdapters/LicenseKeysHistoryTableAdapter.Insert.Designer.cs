namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKey(
                    string? ActivationKey, 
                    string? ComputerKey, 
                    string? ComputerID, 
                    global::System.Nullable<int> UserID, 
                    global::System.Nullable<global::System.DateTime> OrderDate, 
                    global::System.Nullable<global::System.DateTime> ActivationDate, 
                    global::System.Nullable<global::System.DateTime> LastAccessedDate, 
                    global::System.Nullable<global::System.DateTime> CreationDate, 
                    global::System.Nullable<int> ActivationCount, 
                    string? OrderID, 
                    string? Comment, 
                    global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, 
                    global::System.Nullable<bool> GenericLicense, 
                    global::System.Nullable<int> ReleaseCount, 
                    global::System.Nullable<global::System.DateTime> ReleaseDate, 
                    global::System.Nullable<int> NumLicenses, 
                    global::System.Nullable<int> AvailableLicenses, 
                    string? ComputerName, 
                    string? ClientVersion, 
                    string? UserData1, 
                    string? AffiliateID, 
                    string? ReceiptID, 
                    global::System.Nullable<int> OrderStatus, 
                    global::System.Nullable<int> ProductID, 
                    string? MajorVersion, 
                    string? MinorVersion, 
                    global::System.Nullable<bool> Disabled, 
                    global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, 
                    string? IP_Address, 
                    global::System.Nullable<int> SubscriptionDuration, 
                    global::System.Nullable<int> LicenseModel, 
                    string? Features, 
                    global::System.Nullable<int> FloatingSeats, 
                    string? FloatingLicenseLocation, 
                    string? Properties, 
                    global::System.Nullable<int> ComputerType, 
                    global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[16];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((object)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((object)(ComputerKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((object)(ComputerID));
            }
            if ((UserID.HasValue == true)) {
                command.Parameters[3].Value = ((object)(UserID.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((OrderDate.HasValue == true)) {
                command.Parameters[4].Value = ((object)(OrderDate.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                command.Parameters[5].Value = ((object)(ActivationDate.Value));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[6].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                command.Parameters[7].Value = ((object)(CreationDate.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[8].Value = ((object)(ActivationCount.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[9].Value = ((object)(OrderID));
            }
            if ((Comment == null)) {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[10].Value = ((object)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                command.Parameters[11].Value = ((object)(MaintenanceRenewalDate.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                command.Parameters[12].Value = ((object)(GenericLicense.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                command.Parameters[13].Value = ((object)(ReleaseCount.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                command.Parameters[14].Value = ((object)(ReleaseDate.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                command.Parameters[15].Value = ((object)(NumLicenses.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                command.Parameters[16].Value = ((object)(AvailableLicenses.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[17].Value = ((object)(ComputerName));
            }
            if ((ClientVersion == null)) {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[18].Value = ((object)(ClientVersion));
            }
            if ((UserData1 == null)) {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[19].Value = ((object)(UserData1));
            }
            if ((AffiliateID == null)) {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[20].Value = ((object)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[21].Value = ((object)(ReceiptID));
            }
            if ((OrderStatus.HasValue == true)) {
                command.Parameters[22].Value = ((object)(OrderStatus.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                command.Parameters[23].Value = ((object)(ProductID.Value));
            }
            else {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[24].Value = ((object)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[25].Value = ((object)(MinorVersion));
            }
            if ((Disabled.HasValue == true)) {
                command.Parameters[26].Value = ((object)(Disabled.Value));
            }
            else {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                command.Parameters[27].Value = ((object)(SubscriptionExpiryDate.Value));
            }
            else {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[28].Value = ((object)(IP_Address));
            }
            if ((SubscriptionDuration.HasValue == true)) {
                command.Parameters[29].Value = ((object)(SubscriptionDuration.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((LicenseModel.HasValue == true)) {
                command.Parameters[30].Value = ((object)(LicenseModel.Value));
            }
            else {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((Features == null)) {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[31].Value = ((object)(Features));
            }
            if ((FloatingSeats.HasValue == true)) {
                command.Parameters[32].Value = ((object)(FloatingSeats.Value));
            }
            else {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                command.Parameters[33].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[33].Value = ((object)(FloatingLicenseLocation));
            }
            if ((Properties == null)) {
                command.Parameters[34].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[34].Value = ((object)(Properties));
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[35].Value = ((object)(ComputerType.Value));
            }
            else {
                command.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                command.Parameters[36].Value = ((object)(OfflineExpiryDate.Value));
            }
            else {
                command.Parameters[36].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertRow(
                    string? ActivationKey, 
                    string? ComputerKey, 
                    string? ComputerID, 
                    global::System.Nullable<int> UserID, 
                    global::System.Nullable<int> ProductID, 
                    string? MajorVersion, 
                    string? MinorVersion, 
                    global::System.Nullable<global::System.DateTime> OrderDate, 
                    global::System.Nullable<global::System.DateTime> ActivationDate, 
                    global::System.Nullable<global::System.DateTime> LastAccessedDate, 
                    global::System.Nullable<global::System.DateTime> CreationDate, 
                    global::System.Nullable<int> ActivationCount, 
                    string? OrderID, 
                    string? Comment, 
                    global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, 
                    global::System.Nullable<bool> GenericLicense, 
                    global::System.Nullable<int> ReleaseCount, 
                    global::System.Nullable<global::System.DateTime> ReleaseDate, 
                    global::System.Nullable<int> NumLicenses, 
                    global::System.Nullable<int> AvailableLicenses, 
                    string? ComputerName, 
                    string? ClientVersion, 
                    global::System.Nullable<bool> Disabled, 
                    string? UserData1, 
                    string? AffiliateID, 
                    string? ReceiptID, 
                    global::System.Nullable<int> OrderStatus, 
                    string? IP_Address, 
                    global::System.Nullable<int> SubscriptionDuration, 
                    global::System.Nullable<bool> MaintenancePlanNotification, 
                    global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, 
                    global::System.Nullable<int> FloatingSeats, 
                    string? FloatingLicenseLocation, 
                    string? Properties, 
                    string? Features, 
                    global::System.Nullable<int> LicenseModel, 
                    global::System.Nullable<int> ComputerType, 
                    string? BundleID, 
                    string? LegacyKey, 
                    global::System.Nullable<int> MaxReleaseCount, 
                    global::System.Nullable<int> MaxReleasePeriodInDays, 
                    global::System.Nullable<int> OrganizationID, 
                    global::System.Nullable<global::System.DateTime> OfflineExpiryDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[17];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((object)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((object)(ComputerKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((object)(ComputerID));
            }
            if ((UserID.HasValue == true)) {
                command.Parameters[3].Value = ((object)(UserID.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                command.Parameters[4].Value = ((object)(ProductID.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[5].Value = ((object)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[6].Value = ((object)(MinorVersion));
            }
            if ((OrderDate.HasValue == true)) {
                command.Parameters[7].Value = ((object)(OrderDate.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                command.Parameters[8].Value = ((object)(ActivationDate.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[9].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                command.Parameters[10].Value = ((object)(CreationDate.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[11].Value = ((object)(ActivationCount.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[12].Value = ((object)(OrderID));
            }
            if ((Comment == null)) {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[13].Value = ((object)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                command.Parameters[14].Value = ((object)(MaintenanceRenewalDate.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                command.Parameters[15].Value = ((object)(GenericLicense.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                command.Parameters[16].Value = ((object)(ReleaseCount.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                command.Parameters[17].Value = ((object)(ReleaseDate.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                command.Parameters[18].Value = ((object)(NumLicenses.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                command.Parameters[19].Value = ((object)(AvailableLicenses.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[20].Value = ((object)(ComputerName));
            }
            if ((ClientVersion == null)) {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[21].Value = ((object)(ClientVersion));
            }
            if ((Disabled.HasValue == true)) {
                command.Parameters[22].Value = ((object)(Disabled.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[23].Value = ((object)(UserData1));
            }
            if ((AffiliateID == null)) {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[24].Value = ((object)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[25].Value = ((object)(ReceiptID));
            }
            if ((OrderStatus.HasValue == true)) {
                command.Parameters[26].Value = ((object)(OrderStatus.Value));
            }
            else {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[27].Value = ((object)(IP_Address));
            }
            if ((SubscriptionDuration.HasValue == true)) {
                command.Parameters[28].Value = ((object)(SubscriptionDuration.Value));
            }
            else {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                command.Parameters[29].Value = ((object)(MaintenancePlanNotification.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                command.Parameters[30].Value = ((object)(SubscriptionExpiryDate.Value));
            }
            else {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                command.Parameters[31].Value = ((object)(FloatingSeats.Value));
            }
            else {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[32].Value = ((object)(FloatingLicenseLocation));
            }
            if ((Properties == null)) {
                command.Parameters[33].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[33].Value = ((object)(Properties));
            }
            if ((Features == null)) {
                command.Parameters[34].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[34].Value = ((object)(Features));
            }
            if ((LicenseModel.HasValue == true)) {
                command.Parameters[35].Value = ((object)(LicenseModel.Value));
            }
            else {
                command.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[36].Value = ((object)(ComputerType.Value));
            }
            else {
                command.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((BundleID == null)) {
                command.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[37].Value = ((object)(BundleID));
            }
            if ((LegacyKey == null)) {
                command.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[38].Value = ((object)(LegacyKey));
            }
            if ((MaxReleaseCount.HasValue == true)) {
                command.Parameters[39].Value = ((object)(MaxReleaseCount.Value));
            }
            else {
                command.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true)) {
                command.Parameters[40].Value = ((object)(MaxReleasePeriodInDays.Value));
            }
            else {
                command.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((OrganizationID.HasValue == true)) {
                command.Parameters[41].Value = ((object)(OrganizationID.Value));
            }
            else {
                command.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                command.Parameters[42].Value = ((object)(OfflineExpiryDate.Value));
            }
            else {
                command.Parameters[42].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
