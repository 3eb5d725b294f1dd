namespace CalneLio.AffiliatesDsTableAdapters {
	
	public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component
	{
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
		public virtual int Insert(string AffiliateID, string AffiliateName, string Products, global::System.Nullable<bool> CanCreateKeys, global::System.Nullable<bool> CanActivateKeys, global::System.Nullable<bool> CanReleaseKeys, global::System.Nullable<bool> CanDeleteKeys, global::System.Nullable<bool> CanRenewSubscription, global::System.Nullable<bool> CanCreateCustomers, global::System.Nullable<bool> CanDeleteCustomers, global::System.Nullable<bool> CanExportKeys, global::System.Nullable<bool> CanSetExpiryDuration, global::System.Nullable<bool> CanSetExpiryDate, global::System.Nullable<bool> CanSetMaintenancePlan, global::System.Nullable<bool> CanSetGenericLicense, global::System.Nullable<bool> CanRevokeKeys, global::System.Nullable<bool> CanSeeAllData, global::System.Nullable<bool> CanEditLicense, global::System.Nullable<bool> MaintenancePlanEnabledByDefault, global::System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, global::System.Nullable<bool> CanSetFeatures, global::System.Nullable<bool> CanSetProductProperties, global::System.Nullable<bool> CanSetFloatingSeats, global::System.Nullable<System.DateTime> MaxExpiryDate, global::System.Nullable<int> CustomerID, global::System.Nullable<bool> CanViewAnalytics, global::System.Nullable<bool> CanSeeAllOrganizations, global::System.Nullable<bool> CanLoginToMobileApp, global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys) {
			if ((AffiliateID == null)) {
				throw new global::System.ArgumentNullException("AffiliateID");
			}
			else {
				this.Adapter.InsertCommand.Parameters[0].Value = ((string)(AffiliateID));
			}
			if ((AffiliateName == null)) {
				this.Adapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[1].Value = ((string)(AffiliateName));
			}
			if ((Products == null)) {
				this.Adapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[2].Value = ((string)(Products));
			}
			if ((CanCreateKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[3].Value = ((bool)(CanCreateKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
			}
			if ((CanActivateKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[4].Value = ((bool)(CanActivateKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
			}
			if ((CanReleaseKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[5].Value = ((bool)(CanReleaseKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
			}
			if ((CanDeleteKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[6].Value = ((bool)(CanDeleteKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
			}
			if ((CanRenewSubscription.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[7].Value = ((bool)(CanRenewSubscription.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
			}
			if ((CanCreateCustomers.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[8].Value = ((bool)(CanCreateCustomers.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
			}
			if ((CanDeleteCustomers.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[9].Value = ((bool)(CanDeleteCustomers.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
			}
			if ((CanExportKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[10].Value = ((bool)(CanExportKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
			}
			if ((CanSetExpiryDuration.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[11].Value = ((bool)(CanSetExpiryDuration.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
			}
			if ((CanSetExpiryDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[12].Value = ((bool)(CanSetExpiryDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
			}
			if ((CanSetMaintenancePlan.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[13].Value = ((bool)(CanSetMaintenancePlan.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
			}
			if ((CanSetGenericLicense.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[14].Value = ((bool)(CanSetGenericLicense.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
			}
			if ((CanRevokeKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[15].Value = ((bool)(CanRevokeKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
			}
			if ((CanSeeAllData.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[16].Value = ((bool)(CanSeeAllData.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
			}
			if ((CanEditLicense.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[17].Value = ((bool)(CanEditLicense.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
			}
			if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[18].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
			}
			if ((CanSendMail.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[19].Value = ((bool)(CanSendMail.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
			}
			if ((Searches == null)) {
				this.Adapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[20].Value = ((string)(Searches));
			}
			if ((EmailTemplates == null)) {
				this.Adapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
			}
			else {
				this.Adapter.InsertCommand.Parameters[21].Value = ((string)(EmailTemplates));
			}
			if ((CanSetFeatures.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[22].Value = ((bool)(CanSetFeatures.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
			}
			if ((CanSetProductProperties.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[23].Value = ((bool)(CanSetProductProperties.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
			}
			if ((CanSetFloatingSeats.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[24].Value = ((bool)(CanSetFloatingSeats.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
			}
			if ((MaxExpiryDate.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[25].Value = ((System.DateTime)(MaxExpiryDate.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
			}
			if ((CustomerID.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[26].Value = ((int)(CustomerID.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
			}
			if ((CanViewAnalytics.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[27].Value = ((bool)(CanViewAnalytics.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
			}
			if ((CanSeeAllOrganizations.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[28].Value = ((bool)(CanSeeAllOrganizations.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
			}
			if ((CanLoginToMobileApp.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[29].Value = ((bool)(CanLoginToMobileApp.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
			}
			if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
				this.Adapter.InsertCommand.Parameters[30].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
			}
			else {
				this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
			}
			global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
			if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				this.Adapter.InsertCommand.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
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
