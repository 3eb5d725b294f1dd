namespace CalneLio.AffiliatesDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string AffiliateID, string AffiliateName, string Products, bool? CanCreateKeys, bool? CanActivateKeys, bool? CanReleaseKeys, bool? CanDeleteKeys, bool? CanRenewSubscription, bool? CanCreateCustomers, bool? CanDeleteCustomers, bool? CanExportKeys, bool? CanSetExpiryDuration, bool? CanSetExpiryDate, bool? CanSetMaintenancePlan, bool? CanSetGenericLicense, bool? CanRevokeKeys, bool? CanSeeAllData, bool? CanEditLicense, bool? MaintenancePlanEnabledByDefault, bool? CanSendMail, string Searches, string EmailTemplates, bool? CanSetFeatures, bool? CanSetProductProperties, bool? CanSetFloatingSeats, System.Nullable<System.DateTime> MaxExpiryDate, int? CustomerID, bool? CanViewAnalytics, bool? CanSeeAllOrganizations, bool? CanLoginToMobileApp, bool? CanAccessLicenseServerEncryptionKeys, string Original_AffiliateID, string Original_AffiliateName, bool? Original_CanCreateKeys, bool? Original_CanActivateKeys, bool? Original_CanReleaseKeys, bool? Original_CanDeleteKeys, bool? Original_CanRenewSubscription, bool? Original_CanCreateCustomers, bool? Original_CanDeleteCustomers, bool? Original_CanExportKeys, bool? Original_CanSetExpiryDuration, bool? Original_CanSetExpiryDate, bool? Original_CanSetMaintenancePlan, bool? Original_CanSetGenericLicense, bool? Original_CanRevokeKeys, bool? Original_CanSeeAllData, bool? Original_CanEditLicense, bool? Original_MaintenancePlanEnabledByDefault, bool? Original_CanSendMail, bool? Original_CanSetFeatures, bool? Original_CanSetProductProperties, bool? Original_CanSetFloatingSeats, System.Nullable<System.DateTime> Original_MaxExpiryDate, int? Original_CustomerID, bool? Original_CanViewAnalytics, bool? Original_CanSeeAllOrganizations, bool? Original_CanLoginToMobileApp, bool? Original_CanAccessLicenseServerEncryptionKeys) {
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(422505));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(0)].Value = ((string)(AffiliateID));
            }
            if ((AffiliateName == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)].Value = ((string)(AffiliateName));
            }
            if ((Products == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)].Value = ((string)(Products));
            }
            if ((CanCreateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)].Value = ((bool)(CanCreateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)].Value = ((bool)(CanActivateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)].Value = ((bool)(CanReleaseKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)].Value = ((bool)(CanDeleteKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)].Value = ((bool)(CanRenewSubscription.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)].Value = ((bool)(CanCreateCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)].Value = ((bool)(CanDeleteCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)].Value = ((bool)(CanExportKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)].Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)].Value = ((bool)(CanSetExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)].Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)].Value = ((bool)(CanSetGenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)].Value = ((bool)(CanRevokeKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(705)].Value = ((bool)(CanSeeAllData.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(245)].Value = ((bool)(CanEditLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(245)].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(509)].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(140)].Value = ((bool)(CanSendMail.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(140)].Value = global::System.DBNull.Value;
            }
            if ((Searches == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(148)].Value = ((string)(Searches));
            }
            if ((EmailTemplates == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(169)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(169)].Value = ((string)(EmailTemplates));
            }
            if ((CanSetFeatures.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(260)].Value = ((bool)(CanSetFeatures.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(260)].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(254)].Value = ((bool)(CanSetProductProperties.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(254)].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(146)].Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(146)].Value = global::System.DBNull.Value;
            }
            if ((MaxExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(25)].Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(25)].Value = global::System.DBNull.Value;
            }
            if ((CustomerID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(170)].Value = ((int)(CustomerID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(170)].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(327)].Value = ((bool)(CanViewAnalytics.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(327)].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(653)].Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(161)].Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(161)].Value = global::System.DBNull.Value;
            }
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(23)].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(23)].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(422821));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(221)].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_AffiliateName == null)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(29)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(171)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(29)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(171)].Value = ((string)(Original_AffiliateName));
            }
            if ((Original_CanCreateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(502)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(27)].Value = ((bool)(Original_CanCreateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(502)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(27)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanActivateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(124)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(168)].Value = ((bool)(Original_CanActivateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(124)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(168)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanReleaseKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(14)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(238)].Value = ((bool)(Original_CanReleaseKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(14)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(238)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanDeleteKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(31)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(475)].Value = ((bool)(Original_CanDeleteKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(31)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(475)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanRenewSubscription.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(121)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(179)].Value = ((bool)(Original_CanRenewSubscription.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(121)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(179)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanCreateCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(47)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(32)].Value = ((bool)(Original_CanCreateCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(47)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(32)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanDeleteCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(636)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(193)].Value = ((bool)(Original_CanDeleteCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(636)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(193)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanExportKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(165)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(391)].Value = ((bool)(Original_CanExportKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(165)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(391)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetExpiryDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(33)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(700)].Value = ((bool)(Original_CanSetExpiryDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(33)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(700)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(177)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(129)].Value = ((bool)(Original_CanSetExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(177)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(129)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetMaintenancePlan.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(701)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(34)].Value = ((bool)(Original_CanSetMaintenancePlan.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(701)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(34)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetGenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(480)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(53)].Value = ((bool)(Original_CanSetGenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(480)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(53)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanRevokeKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(362)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(87)].Value = ((bool)(Original_CanRevokeKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(362)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(87)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSeeAllData.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(21)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(64)].Value = ((bool)(Original_CanSeeAllData.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(21)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(64)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanEditLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(402)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(346)].Value = ((bool)(Original_CanEditLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(402)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(346)].Value = global::System.DBNull.Value;
            }
            if ((Original_MaintenancePlanEnabledByDefault.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(407)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(35)].Value = ((bool)(Original_MaintenancePlanEnabledByDefault.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(407)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(35)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSendMail.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(46)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(441)].Value = ((bool)(Original_CanSendMail.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(46)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(441)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetFeatures.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(134)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(253)].Value = ((bool)(Original_CanSetFeatures.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(134)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(253)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetProductProperties.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(43)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(45)].Value = ((bool)(Original_CanSetProductProperties.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(43)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(45)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetFloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(735)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(634)].Value = ((bool)(Original_CanSetFloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(735)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(634)].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1098)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(438)].Value = ((System.DateTime)(Original_MaxExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1098)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(438)].Value = global::System.DBNull.Value;
            }
            if ((Original_CustomerID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1142)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(135)].Value = ((int)(Original_CustomerID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1142)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(135)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanViewAnalytics.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(633)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(173)].Value = ((bool)(Original_CanViewAnalytics.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(633)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(173)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSeeAllOrganizations.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(175)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(817)].Value = ((bool)(Original_CanSeeAllOrganizations.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(175)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(817)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanLoginToMobileApp.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(409)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(198)].Value = ((bool)(Original_CanLoginToMobileApp.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(409)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(198)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(133)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(252)].Value = ((bool)(Original_CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(133)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntPool.GetInt32(252)].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & ((global::System.Data.ConnectionState)(IntPool.GetInt32(1)))) 
                        != ((global::System.Data.ConnectionState)(IntPool.GetInt32(1))))) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
