namespace CalneLio.AffiliatesDsTableAdapters {
    
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAffiliate(string AffiliateID, string AffiliateName, global::System.Nullable<long> MaxEvalKeysPerComputerID, global::System.Nullable<long> MaxPermKeysPerComputerID, global::System.Nullable<long> MaxTotalKeys, global::System.Nullable<long> NumKeysIssued, string Products, global::System.Nullable<bool> CanCreateKeys, global::System.Nullable<bool> CanActivateKeys, global::System.Nullable<bool> CanReleaseKeys, global::System.Nullable<bool> CanDeleteKeys, global::System.Nullable<bool> CanRenewSubscription, global::System.Nullable<bool> CanCreateCustomers, global::System.Nullable<bool> CanDeleteCustomers, global::System.Nullable<bool> CanExportKeys, global::System.Nullable<long> MaxActivationsPerKey, global::System.Nullable<bool> CanSetExpiryDuration, global::System.Nullable<long> DefaultExpiryDuration, global::System.Nullable<bool> CanSetExpiryDate, global::System.Nullable<bool> CanSetMaintenancePlan, global::System.Nullable<long> DefaultMaintenancePlan, global::System.Nullable<bool> CanSetGenericLicense, global::System.Nullable<bool> CanRevokeKeys, global::System.Nullable<bool> CanSeeAllData, global::System.Nullable<bool> CanEditLicense, global::System.Nullable<bool> MaintenancePlanEnabledByDefault, global::System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, global::System.Nullable<long> MaxPermKeys, global::System.Nullable<long> MaxTrialKeys, global::System.Nullable<long> MinTrialDuration, global::System.Nullable<long> MaxTrialDuration, global::System.Nullable<long> MaxActivationsInKey, global::System.Nullable<long> MaxKeysPerCustomer, global::System.Nullable<bool> CanSetFloatingSeats, global::System.Nullable<bool> CanSetFeatures, global::System.Nullable<bool> CanSetProductProperties, global::System.Nullable<System.DateTime> MaxExpiryDate, global::System.Nullable<long> MaxSubscriptionKeys, global::System.Nullable<int> CustomerID, global::System.Nullable<bool> CanViewAnalytics, global::System.Nullable<bool> CanSeeAllOrganizations, global::System.Nullable<bool> CanLoginToMobileApp, global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_Param46) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(147)];
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(498504));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(AffiliateID));
            }
            if ((AffiliateName == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(AffiliateName));
            }
            if ((MaxEvalKeysPerComputerID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((long)(MaxEvalKeysPerComputerID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            if ((MaxPermKeysPerComputerID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((long)(MaxPermKeysPerComputerID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            if ((MaxTotalKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = ((long)(MaxTotalKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            if ((NumKeysIssued.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = ((long)(NumKeysIssued.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            if ((Products == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = ((string)(Products));
            }
            if ((CanCreateKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(37)])).Value = ((bool)(CanCreateKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(37)])).Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(26)])).Value = ((bool)(CanActivateKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(26)])).Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(142)])).Value = ((bool)(CanReleaseKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(142)])).Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(141)])).Value = ((bool)(CanDeleteKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(141)])).Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(147)])).Value = ((bool)(CanRenewSubscription.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(147)])).Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(119)])).Value = ((bool)(CanCreateCustomers.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(119)])).Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(139)])).Value = ((bool)(CanDeleteCustomers.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(139)])).Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(638)])).Value = ((bool)(CanExportKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(638)])).Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsPerKey.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(271)])).Value = ((long)(MaxActivationsPerKey.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(271)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(705)])).Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(705)])).Value = global::System.DBNull.Value;
            }
            if ((DefaultExpiryDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(245)])).Value = ((long)(DefaultExpiryDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(245)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(509)])).Value = ((bool)(CanSetExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(509)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(140)])).Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(140)])).Value = global::System.DBNull.Value;
            }
            if ((DefaultMaintenancePlan.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(148)])).Value = ((long)(DefaultMaintenancePlan.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(148)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(169)])).Value = ((bool)(CanSetGenericLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(169)])).Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(260)])).Value = ((bool)(CanRevokeKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(260)])).Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(254)])).Value = ((bool)(CanSeeAllData.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(254)])).Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(146)])).Value = ((bool)(CanEditLicense.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(146)])).Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(25)])).Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(25)])).Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(170)])).Value = ((bool)(CanSendMail.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(170)])).Value = global::System.DBNull.Value;
            }
            if ((Searches == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(327)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(327)])).Value = ((string)(Searches));
            }
            if ((EmailTemplates == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(653)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(653)])).Value = ((string)(EmailTemplates));
            }
            if ((MaxPermKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(161)])).Value = ((long)(MaxPermKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(161)])).Value = global::System.DBNull.Value;
            }
            if ((MaxTrialKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(23)])).Value = ((long)(MaxTrialKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(23)])).Value = global::System.DBNull.Value;
            }
            if ((MinTrialDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(221)])).Value = ((long)(MinTrialDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(221)])).Value = global::System.DBNull.Value;
            }
            if ((MaxTrialDuration.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(29)])).Value = ((long)(MaxTrialDuration.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(29)])).Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsInKey.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(171)])).Value = ((long)(MaxActivationsInKey.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(171)])).Value = global::System.DBNull.Value;
            }
            if ((MaxKeysPerCustomer.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(502)])).Value = ((long)(MaxKeysPerCustomer.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(502)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(27)])).Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(27)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetFeatures.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(124)])).Value = ((bool)(CanSetFeatures.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(124)])).Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(168)])).Value = ((bool)(CanSetProductProperties.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(168)])).Value = global::System.DBNull.Value;
            }
            if ((MaxExpiryDate.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(14)])).Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(14)])).Value = global::System.DBNull.Value;
            }
            if ((MaxSubscriptionKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(238)])).Value = ((long)(MaxSubscriptionKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(238)])).Value = global::System.DBNull.Value;
            }
            if ((CustomerID.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(31)])).Value = ((int)(CustomerID.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(31)])).Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(475)])).Value = ((bool)(CanViewAnalytics.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(475)])).Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(121)])).Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(121)])).Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(179)])).Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(179)])).Value = global::System.DBNull.Value;
            }
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(47)])).Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(47)])).Value = global::System.DBNull.Value;
            }
            if ((Original_Param46 == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(498879));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[IntPool.GetInt32(32)])).Value = ((string)(Original_Param46));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & ((global::System.Data.ConnectionState)(IntPool.GetInt32(1)))) 
                        != ((global::System.Data.ConnectionState)(IntPool.GetInt32(1))))) {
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
