namespace CalneLio.AffiliatesDsTableAdapters
{
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAffiliateDefinition(string AffiliateID, string AffiliateName, global::System.Nullable<long> MaxEvalKeysPerComputerID, global::System.Nullable<long> MaxPermKeysPerComputerID, global::System.Nullable<long> MaxTotalKeys, string Products, global::System.Nullable<bool> CanCreateKeys, global::System.Nullable<bool> CanActivateKeys, global::System.Nullable<bool> CanReleaseKeys, global::System.Nullable<bool> CanDeleteKeys, global::System.Nullable<bool> CanRenewSubscription, global::System.Nullable<bool> CanCreateCustomers, global::System.Nullable<bool> CanDeleteCustomers, global::System.Nullable<bool> CanExportKeys, global::System.Nullable<long> MaxActivationsPerKey, global::System.Nullable<bool> CanSetExpiryDuration, global::System.Nullable<long> DefaultExpiryDuration, global::System.Nullable<bool> CanSetExpiryDate, global::System.Nullable<bool> CanSetMaintenancePlan, global::System.Nullable<long> DefaultMaintenancePlan, global::System.Nullable<bool> CanSetGenericLicense, global::System.Nullable<bool> CanRevokeKeys, global::System.Nullable<bool> CanSeeAllData, global::System.Nullable<bool> CanEditLicense, global::System.Nullable<bool> MaintenancePlanEnabledByDefault, global::System.Nullable<bool> CanSendMail, string Searches, string EmailTemplates, global::System.Nullable<long> MaxPermKeys, global::System.Nullable<long> MaxTrialKeys, global::System.Nullable<long> MinTrialDuration, global::System.Nullable<long> MaxTrialDuration, global::System.Nullable<long> MaxActivationsInKey, global::System.Nullable<long> MaxKeysPerCustomer, global::System.Nullable<bool> CanSetFloatingSeats, global::System.Nullable<bool> CanSetFeatures, global::System.Nullable<bool> CanSetProductProperties, global::System.Nullable<global::System.DateTime> MaxExpiryDate, global::System.Nullable<long> MaxSubscriptionKeys, global::System.Nullable<int> CustomerID, global::System.Nullable<bool> CanViewAnalytics, global::System.Nullable<bool> CanSeeAllOrganizations, global::System.Nullable<bool> CanLoginToMobileApp, global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, string Original_Param45)
        {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[12];
            if ((AffiliateID == null))
            {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else
            {
                command.Parameters[0].Value = ((string)(AffiliateID));
            }
            if ((AffiliateName == null))
            {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = ((string)(AffiliateName));
            }
            if ((MaxEvalKeysPerComputerID.HasValue == true))
            {
                command.Parameters[2].Value = ((long)(MaxEvalKeysPerComputerID.Value));
            }
            else
            {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((MaxPermKeysPerComputerID.HasValue == true))
            {
                command.Parameters[3].Value = ((long)(MaxPermKeysPerComputerID.Value));
            }
            else
            {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((MaxTotalKeys.HasValue == true))
            {
                command.Parameters[4].Value = ((long)(MaxTotalKeys.Value));
            }
            else
            {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((Products == null))
            {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[5].Value = ((string)(Products));
            }
            if ((CanCreateKeys.HasValue == true))
            {
                command.Parameters[6].Value = ((bool)(CanCreateKeys.Value));
            }
            else
            {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true))
            {
                command.Parameters[7].Value = ((bool)(CanActivateKeys.Value));
            }
            else
            {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true))
            {
                command.Parameters[8].Value = ((bool)(CanReleaseKeys.Value));
            }
            else
            {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true))
            {
                command.Parameters[9].Value = ((bool)(CanDeleteKeys.Value));
            }
            else
            {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true))
            {
                command.Parameters[10].Value = ((bool)(CanRenewSubscription.Value));
            }
            else
            {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true))
            {
                command.Parameters[11].Value = ((bool)(CanCreateCustomers.Value));
            }
            else
            {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true))
            {
                command.Parameters[12].Value = ((bool)(CanDeleteCustomers.Value));
            }
            else
            {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true))
            {
                command.Parameters[13].Value = ((bool)(CanExportKeys.Value));
            }
            else
            {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsPerKey.HasValue == true))
            {
                command.Parameters[14].Value = ((long)(MaxActivationsPerKey.Value));
            }
            else
            {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true))
            {
                command.Parameters[15].Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else
            {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((DefaultExpiryDuration.HasValue == true))
            {
                command.Parameters[16].Value = ((long)(DefaultExpiryDuration.Value));
            }
            else
            {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true))
            {
                command.Parameters[17].Value = ((bool)(CanSetExpiryDate.Value));
            }
            else
            {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true))
            {
                command.Parameters[18].Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else
            {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((DefaultMaintenancePlan.HasValue == true))
            {
                command.Parameters[19].Value = ((long)(DefaultMaintenancePlan.Value));
            }
            else
            {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true))
            {
                command.Parameters[20].Value = ((bool)(CanSetGenericLicense.Value));
            }
            else
            {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true))
            {
                command.Parameters[21].Value = ((bool)(CanRevokeKeys.Value));
            }
            else
            {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true))
            {
                command.Parameters[22].Value = ((bool)(CanSeeAllData.Value));
            }
            else
            {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true))
            {
                command.Parameters[23].Value = ((bool)(CanEditLicense.Value));
            }
            else
            {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true))
            {
                command.Parameters[24].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else
            {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true))
            {
                command.Parameters[25].Value = ((bool)(CanSendMail.Value));
            }
            else
            {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((Searches == null))
            {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[26].Value = ((string)(Searches));
            }
            if ((EmailTemplates == null))
            {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[27].Value = ((string)(EmailTemplates));
            }
            if ((MaxPermKeys.HasValue == true))
            {
                command.Parameters[28].Value = ((long)(MaxPermKeys.Value));
            }
            else
            {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialKeys.HasValue == true))
            {
                command.Parameters[29].Value = ((long)(MaxTrialKeys.Value));
            }
            else
            {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((MinTrialDuration.HasValue == true))
            {
                command.Parameters[30].Value = ((long)(MinTrialDuration.Value));
            }
            else
            {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((MaxTrialDuration.HasValue == true))
            {
                command.Parameters[31].Value = ((long)(MaxTrialDuration.Value));
            }
            else
            {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((MaxActivationsInKey.HasValue == true))
            {
                command.Parameters[32].Value = ((long)(MaxActivationsInKey.Value));
            }
            else
            {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((MaxKeysPerCustomer.HasValue == true))
            {
                command.Parameters[33].Value = ((long)(MaxKeysPerCustomer.Value));
            }
            else
            {
                command.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true))
            {
                command.Parameters[34].Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else
            {
                command.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((CanSetFeatures.HasValue == true))
            {
                command.Parameters[35].Value = ((bool)(CanSetFeatures.Value));
            }
            else
            {
                command.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true))
            {
                command.Parameters[36].Value = ((bool)(CanSetProductProperties.Value));
            }
            else
            {
                command.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((MaxExpiryDate.HasValue == true))
            {
                command.Parameters[37].Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else
            {
                command.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((MaxSubscriptionKeys.HasValue == true))
            {
                command.Parameters[38].Value = ((long)(MaxSubscriptionKeys.Value));
            }
            else
            {
                command.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((CustomerID.HasValue == true))
            {
                command.Parameters[39].Value = ((int)(CustomerID.Value));
            }
            else
            {
                command.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true))
            {
                command.Parameters[40].Value = ((bool)(CanViewAnalytics.Value));
            }
            else
            {
                command.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true))
            {
                command.Parameters[41].Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else
            {
                command.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true))
            {
                command.Parameters[42].Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else
            {
                command.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true))
            {
                command.Parameters[43].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else
            {
                command.Parameters[43].Value = global::System.DBNull.Value;
            }
            if ((Original_Param45 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param45");
            }
            else
            {
                command.Parameters[44].Value = ((string)(Original_Param45));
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
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumPermKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumPermKeysIssued, string Original_AffiliateID)
        {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[13];
            if ((NumKeysIssued.HasValue == true))
            {
                command.Parameters[0].Value = ((long)(NumKeysIssued.Value));
            }
            else
            {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumPermKeysIssued.HasValue == true))
            {
                command.Parameters[1].Value = ((long)(NumPermKeysIssued.Value));
            }
            else
            {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null))
            {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else
            {
                command.Parameters[2].Value = ((string)(Original_AffiliateID));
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
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumSubscriptionKeysIssued(global::System.Nullable<int> NumKeysIssued, global::System.Nullable<int> NumSubscriptionKeysIssued, string Original_AffiliateID)
        {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[14];
            if ((NumKeysIssued.HasValue == true))
            {
                command.Parameters[0].Value = ((int)(NumKeysIssued.Value));
            }
            else
            {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumSubscriptionKeysIssued.HasValue == true))
            {
                command.Parameters[1].Value = ((int)(NumSubscriptionKeysIssued.Value));
            }
            else
            {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null))
            {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else
            {
                command.Parameters[2].Value = ((string)(Original_AffiliateID));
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
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateNumTrialKeysIssued(global::System.Nullable<long> NumKeysIssued, global::System.Nullable<long> NumTrialKeysIssued, string Original_AffiliateID)
        {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[15];
            if ((NumKeysIssued.HasValue == true))
            {
                command.Parameters[0].Value = ((long)(NumKeysIssued.Value));
            }
            else
            {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((NumTrialKeysIssued.HasValue == true))
            {
                command.Parameters[1].Value = ((long)(NumTrialKeysIssued.Value));
            }
            else
            {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null))
            {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else
            {
                command.Parameters[2].Value = ((string)(Original_AffiliateID));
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
    }
}

#pragma warning restore 1591
