#pragma warning disable 1591

using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace CalneLio.AffiliatesDsTableAdapters
{
	public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component
	{
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[DataObjectMethodAttribute(DataObjectMethodType.Update, true)]
		[HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int Update(string AffiliateName, string Products, Nullable<bool> CanCreateKeys, Nullable<bool> CanActivateKeys, Nullable<bool> CanReleaseKeys, Nullable<bool> CanDeleteKeys, Nullable<bool> CanRenewSubscription, Nullable<bool> CanCreateCustomers, Nullable<bool> CanDeleteCustomers, Nullable<bool> CanExportKeys, Nullable<bool> CanSetExpiryDuration, Nullable<bool> CanSetExpiryDate, Nullable<bool> CanSetMaintenancePlan, Nullable<bool> CanSetGenericLicense, Nullable<bool> CanRevokeKeys, Nullable<bool> CanSeeAllData, Nullable<bool> CanEditLicense, Nullable<bool> MaintenancePlanEnabledByDefault, Nullable<bool> CanSendMail, string Searches, string EmailTemplates, Nullable<bool> CanSetFeatures, Nullable<bool> CanSetProductProperties, Nullable<bool> CanSetFloatingSeats, Nullable<global::System.DateTime> MaxExpiryDate, Nullable<int> CustomerID, Nullable<bool> CanViewAnalytics, Nullable<bool> CanSeeAllOrganizations, Nullable<bool> CanLoginToMobileApp, Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_AffiliateID, string Original_AffiliateName, Nullable<bool> Original_CanCreateKeys, Nullable<bool> Original_CanActivateKeys, Nullable<bool> Original_CanReleaseKeys, Nullable<bool> Original_CanDeleteKeys, Nullable<bool> Original_CanRenewSubscription, Nullable<bool> Original_CanCreateCustomers, Nullable<bool> Original_CanDeleteCustomers, Nullable<bool> Original_CanExportKeys, Nullable<bool> Original_CanSetExpiryDuration, Nullable<bool> Original_CanSetExpiryDate, Nullable<bool> Original_CanSetMaintenancePlan, Nullable<bool> Original_CanSetGenericLicense, Nullable<bool> Original_CanRevokeKeys, Nullable<bool> Original_CanSeeAllData, Nullable<bool> Original_CanEditLicense, Nullable<bool> Original_MaintenancePlanEnabledByDefault, Nullable<bool> Original_CanSendMail, Nullable<bool> Original_CanSetFeatures, Nullable<bool> Original_CanSetProductProperties, Nullable<bool> Original_CanSetFloatingSeats, Nullable<global::System.DateTime> Original_MaxExpiryDate, Nullable<int> Original_CustomerID, Nullable<bool> Original_CanViewAnalytics, Nullable<bool> Original_CanSeeAllOrganizations, Nullable<bool> Original_CanLoginToMobileApp, Nullable<bool> Original_CanAccessLicenseServerEncryptionKeys)
		{
			return this.Update(Original_AffiliateID, AffiliateName, Products, CanCreateKeys, CanActivateKeys, CanReleaseKeys, CanDeleteKeys, CanRenewSubscription, CanCreateCustomers, CanDeleteCustomers, CanExportKeys, CanSetExpiryDuration, CanSetExpiryDate, CanSetMaintenancePlan, CanSetGenericLicense, CanRevokeKeys, CanSeeAllData, CanEditLicense, MaintenancePlanEnabledByDefault, CanSendMail, Searches, EmailTemplates, CanSetFeatures, CanSetProductProperties, CanSetFloatingSeats, MaxExpiryDate, CustomerID, CanViewAnalytics, CanSeeAllOrganizations, CanLoginToMobileApp, CanAccessLicenseServerEncryptionKeys, Original_AffiliateID, Original_AffiliateName, Original_CanCreateKeys, Original_CanActivateKeys, Original_CanReleaseKeys, Original_CanDeleteKeys, Original_CanRenewSubscription, Original_CanCreateCustomers, Original_CanDeleteCustomers, Original_CanExportKeys, Original_CanSetExpiryDuration, Original_CanSetExpiryDate, Original_CanSetMaintenancePlan, Original_CanSetGenericLicense, Original_CanRevokeKeys, Original_CanSeeAllData, Original_CanEditLicense, Original_MaintenancePlanEnabledByDefault, Original_CanSendMail, Original_CanSetFeatures, Original_CanSetProductProperties, Original_CanSetFloatingSeats, Original_MaxExpiryDate, Original_CustomerID, Original_CanViewAnalytics, Original_CanSeeAllOrganizations, Original_CanLoginToMobileApp, Original_CanAccessLicenseServerEncryptionKeys);
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int AddAffiliate(string AffiliateID, string AffiliateName, Nullable<long> MaxEvalKeysPerComputerID, Nullable<long> MaxPermKeysPerComputerID, Nullable<long> MaxTotalKeys, Nullable<long> NumKeysIssued, string Products, Nullable<bool> CanCreateKeys, Nullable<bool> CanActivateKeys, Nullable<bool> CanReleaseKeys, Nullable<bool> CanDeleteKeys, Nullable<bool> CanRevokeKeys, Nullable<bool> CanRenewSubscription, Nullable<bool> CanCreateCustomers, Nullable<bool> CanDeleteCustomers, Nullable<bool> CanExportKeys, Nullable<long> MaxActivationsPerKey, Nullable<bool> CanSetExpiryDuration, Nullable<long> DefaultExpiryDuration, Nullable<bool> CanSetExpiryDate, Nullable<bool> CanSetMaintenancePlan, Nullable<long> DefaultMaintenancePlan, Nullable<bool> CanSetGenericLicense, Nullable<bool> CanSeeAllData, Nullable<bool> CanEditLicense, Nullable<bool> MaintenancePlanEnabledByDefault, Nullable<bool> CanSendMail, string Searches, string EmailTemplates, Nullable<long> MaxPermKeys, Nullable<long> MaxTrialKeys, Nullable<long> MinTrialDuration, Nullable<long> MaxTrialDuration, Nullable<long> MaxActivationsInKey, Nullable<long> MaxKeysPerCustomer, Nullable<bool> CanSetFloatingSeats, Nullable<bool> CanSetFeatures, Nullable<bool> CanSetProductProperties, Nullable<global::System.DateTime> MaxExpiryDate, Nullable<long> MaxSubscriptionKeys, Nullable<int> CustomerID, Nullable<bool> CanViewAnalytics, Nullable<bool> CanSeeAllOrganizations, Nullable<bool> CanLoginToMobileApp, Nullable<bool> CanAccessLicenseServerEncryptionKeys)
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(1)];
			if ((AffiliateID == null))
			{
				throw new global::System.ArgumentNullException(StringPool.GetString(418771));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(0)].Value = ((string)(AffiliateID));
			}
			if ((AffiliateName == null))
			{
				command.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
			}
			else
			{
				command.Parameters[IntPool.GetInt32(1)].Value = ((string)(AffiliateName));
			}
			if ((MaxEvalKeysPerComputerID.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(4)].Value = ((long)(MaxEvalKeysPerComputerID.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
			}
			if ((MaxPermKeysPerComputerID.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(7)].Value = ((long)(MaxPermKeysPerComputerID.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
			}
			if ((MaxTotalKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(8)].Value = ((long)(MaxTotalKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
			}
			if ((NumKeysIssued.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(6)].Value = ((long)(NumKeysIssued.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
			}
			if ((Products == null))
			{
				command.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
			}
			else
			{
				command.Parameters[IntPool.GetInt32(36)].Value = ((string)(Products));
			}
			if ((CanCreateKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(37)].Value = ((bool)(CanCreateKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
			}
			if ((CanActivateKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(26)].Value = ((bool)(CanActivateKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
			}
			if ((CanReleaseKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(142)].Value = ((bool)(CanReleaseKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(142)].Value = global::System.DBNull.Value;
			}
			if ((CanDeleteKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(141)].Value = ((bool)(CanDeleteKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
			}
			if ((CanRevokeKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(147)].Value = ((bool)(CanRevokeKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(147)].Value = global::System.DBNull.Value;
			}
			if ((CanRenewSubscription.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(119)].Value = ((bool)(CanRenewSubscription.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(119)].Value = global::System.DBNull.Value;
			}
			if ((CanCreateCustomers.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(139)].Value = ((bool)(CanCreateCustomers.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(139)].Value = global::System.DBNull.Value;
			}
			if ((CanDeleteCustomers.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(638)].Value = ((bool)(CanDeleteCustomers.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
			}
			if ((CanExportKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(271)].Value = ((bool)(CanExportKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(271)].Value = global::System.DBNull.Value;
			}
			if ((MaxActivationsPerKey.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(705)].Value = ((long)(MaxActivationsPerKey.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
			}
			if ((CanSetExpiryDuration.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(245)].Value = ((bool)(CanSetExpiryDuration.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(245)].Value = global::System.DBNull.Value;
			}
			if ((DefaultExpiryDuration.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(509)].Value = ((long)(DefaultExpiryDuration.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
			}
			if ((CanSetExpiryDate.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(140)].Value = ((bool)(CanSetExpiryDate.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(140)].Value = global::System.DBNull.Value;
			}
			if ((CanSetMaintenancePlan.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(148)].Value = ((bool)(CanSetMaintenancePlan.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
			}
			if ((DefaultMaintenancePlan.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(169)].Value = ((long)(DefaultMaintenancePlan.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(169)].Value = global::System.DBNull.Value;
			}
			if ((CanSetGenericLicense.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(260)].Value = ((bool)(CanSetGenericLicense.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(260)].Value = global::System.DBNull.Value;
			}
			if ((CanSeeAllData.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(254)].Value = ((bool)(CanSeeAllData.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(254)].Value = global::System.DBNull.Value;
			}
			if ((CanEditLicense.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(146)].Value = ((bool)(CanEditLicense.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(146)].Value = global::System.DBNull.Value;
			}
			if ((MaintenancePlanEnabledByDefault.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(25)].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(25)].Value = global::System.DBNull.Value;
			}
			if ((CanSendMail.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(170)].Value = ((bool)(CanSendMail.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(170)].Value = global::System.DBNull.Value;
			}
			if ((Searches == null))
			{
				command.Parameters[IntPool.GetInt32(327)].Value = global::System.DBNull.Value;
			}
			else
			{
				command.Parameters[IntPool.GetInt32(327)].Value = ((string)(Searches));
			}
			if ((EmailTemplates == null))
			{
				command.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
			}
			else
			{
				command.Parameters[IntPool.GetInt32(653)].Value = ((string)(EmailTemplates));
			}
			if ((MaxPermKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(161)].Value = ((long)(MaxPermKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(161)].Value = global::System.DBNull.Value;
			}
			if ((MaxTrialKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(23)].Value = ((long)(MaxTrialKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(23)].Value = global::System.DBNull.Value;
			}
			if ((MinTrialDuration.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(221)].Value = ((long)(MinTrialDuration.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(221)].Value = global::System.DBNull.Value;
			}
			if ((MaxTrialDuration.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(29)].Value = ((long)(MaxTrialDuration.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(29)].Value = global::System.DBNull.Value;
			}
			if ((MaxActivationsInKey.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(171)].Value = ((long)(MaxActivationsInKey.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(171)].Value = global::System.DBNull.Value;
			}
			if ((MaxKeysPerCustomer.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(502)].Value = ((long)(MaxKeysPerCustomer.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(502)].Value = global::System.DBNull.Value;
			}
			if ((CanSetFloatingSeats.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(27)].Value = ((bool)(CanSetFloatingSeats.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(27)].Value = global::System.DBNull.Value;
			}
			if ((CanSetFeatures.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(124)].Value = ((bool)(CanSetFeatures.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(124)].Value = global::System.DBNull.Value;
			}
			if ((CanSetProductProperties.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(168)].Value = ((bool)(CanSetProductProperties.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(168)].Value = global::System.DBNull.Value;
			}
			if ((MaxExpiryDate.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(14)].Value = ((System.DateTime)(MaxExpiryDate.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(14)].Value = global::System.DBNull.Value;
			}
			if ((MaxSubscriptionKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(238)].Value = ((long)(MaxSubscriptionKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(238)].Value = global::System.DBNull.Value;
			}
			if ((CustomerID.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(31)].Value = ((int)(CustomerID.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(31)].Value = global::System.DBNull.Value;
			}
			if ((CanViewAnalytics.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(475)].Value = ((bool)(CanViewAnalytics.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(475)].Value = global::System.DBNull.Value;
			}
			if ((CanSeeAllOrganizations.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(121)].Value = ((bool)(CanSeeAllOrganizations.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(121)].Value = global::System.DBNull.Value;
			}
			if ((CanLoginToMobileApp.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(179)].Value = ((bool)(CanLoginToMobileApp.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(179)].Value = global::System.DBNull.Value;
			}
			if ((CanAccessLicenseServerEncryptionKeys.HasValue == true))
			{
				command.Parameters[IntPool.GetInt32(47)].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(47)].Value = global::System.DBNull.Value;
			}
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			int returnValue;
			try
			{
				returnValue = command.ExecuteNonQuery();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual Nullable<int> AffiliateExists(string AffiliateID)
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(4)];
			if ((AffiliateID == null))
			{
				throw new global::System.ArgumentNullException(StringPool.GetString(498636));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(0)].Value = ((string)(AffiliateID));
			}
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			object returnValue;
			try
			{
				returnValue = command.ExecuteScalar();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			if (((returnValue == null) 
						|| (returnValue.GetType() == typeof(global::System.DBNull))))
			{
				return new Nullable<int>();
			}
			else
			{
				return new Nullable<int>(((int)(returnValue)));
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int DeleteAffiliate(string AffiliateID)
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(7)];
			if ((AffiliateID == null))
			{
				throw new global::System.ArgumentNullException(StringPool.GetString(498478));
			}
			else
			{
				command.Parameters[IntPool.GetInt32(0)].Value = ((string)(AffiliateID));
			}
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			int returnValue;
			try
			{
				returnValue = command.ExecuteNonQuery();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int DeleteAllAffiliates()
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(8)];
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			int returnValue;
			try
			{
				returnValue = command.ExecuteNonQuery();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual object GetLastAffiliateID()
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(26)];
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			object returnValue;
			try
			{
				returnValue = command.ExecuteScalar();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			if (((returnValue == null) 
						|| (returnValue.GetType() == typeof(global::System.DBNull))))
			{
				return null;
			}
			else
			{
				return returnValue;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int InitializeDefaultValues()
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(142)];
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			int returnValue;
			try
			{
				returnValue = command.ExecuteNonQuery();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int InitializeNumKeysIssued()
		{
			global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(141)];
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open))
			{
				command.Connection.Open();
			}
			int returnValue;
			try
			{
				returnValue = command.ExecuteNonQuery();
			}
			finally
			{
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
	}
}
#pragma warning restore 1591
