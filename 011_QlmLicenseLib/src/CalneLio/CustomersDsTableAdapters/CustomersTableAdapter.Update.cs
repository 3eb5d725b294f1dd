namespace CalneLio.CustomersDsTableAdapters
{
    public partial class CustomersTableAdapter : System.ComponentModel.Component
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string FullName, string Email, string Phone, string Fax, string Mobile, string Company, string Address1, string Address2, string State, string Country, string IPAddress, string Zip, string City, System.Nullable<bool> IncludeInMailList, string Notes, int CustomerID, string CreatedByAffiliate, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, System.Nullable<int> OrganizationID, System.Nullable<System.DateTime> CreationDate, System.Nullable<System.DateTime> ModifiedDate, string LoginName, string UserData1, string ExternalID, string EmailDistributionList, int Original_ID, string Original_FullName, string Original_Email, string Original_Phone, string Original_Fax, string Original_Mobile, string Original_Company, string Original_Address1, string Original_Address2, string Original_State, string Original_Country, string Original_IPAddress, string Original_Zip, string Original_City, System.Nullable<bool> Original_IncludeInMailList, string Original_Notes, int Original_CustomerID, string Original_CreatedByAffiliate, System.Nullable<bool> Original_PrivacyConsent, System.Nullable<System.DateTime> Original_PrivacyConsentLastUpdate, System.Nullable<int> Original_OrganizationID, System.Nullable<System.DateTime> Original_CreationDate, System.Nullable<System.DateTime> Original_ModifiedDate, string Original_LoginName, string Original_ExternalID, string Original_EmailDistributionList)
        {
            System.Data.IDataParameterCollection parameters = this.Adapter.UpdateCommand.Parameters;

            SetValue(parameters, 0, FullName);
            if (Email == null)
            {
                throw new System.ArgumentNullException(StringTable.GetText(374189));
            }
            SetValue(parameters, 1, Email);
            SetValue(parameters, 2, Phone);
            SetValue(parameters, 3, Fax);
            SetValue(parameters, 4, Mobile);
            SetValue(parameters, 5, Company);
            SetValue(parameters, 6, Address1);
            SetValue(parameters, 7, Address2);
            SetValue(parameters, 8, State);
            SetValue(parameters, 9, Country);
            SetValue(parameters, 10, IPAddress);
            SetValue(parameters, 11, Zip);
            SetValue(parameters, 12, City);
            SetValue(parameters, 13, IncludeInMailList.HasValue ? (object)IncludeInMailList.Value : null);
            SetValue(parameters, 14, Notes);
            SetValue(parameters, 15, CustomerID);
            SetValue(parameters, 16, CreatedByAffiliate);
            SetValue(parameters, 17, PrivacyConsent.HasValue ? (object)PrivacyConsent.Value : null);
            SetValue(parameters, 18, PrivacyConsentLastUpdate.HasValue ? (object)PrivacyConsentLastUpdate.Value : null);
            SetValue(parameters, 19, OrganizationID.HasValue ? (object)OrganizationID.Value : null);
            SetValue(parameters, 20, CreationDate.HasValue ? (object)CreationDate.Value : null);
            SetValue(parameters, 21, ModifiedDate.HasValue ? (object)ModifiedDate.Value : null);
            SetValue(parameters, 22, LoginName);
            SetValue(parameters, 23, UserData1);
            SetValue(parameters, 24, ExternalID);
            SetValue(parameters, 25, EmailDistributionList);
            SetValue(parameters, 26, Original_ID);

            SetOriginal(parameters, 27, Original_FullName);
            if (Original_Email == null)
            {
                throw new System.ArgumentNullException(StringTable.GetText(374205));
            }
            SetValue(parameters, 29, Original_Email);
            SetOriginal(parameters, 30, Original_Phone);
            SetOriginal(parameters, 32, Original_Fax);
            SetOriginal(parameters, 34, Original_Mobile);
            SetOriginal(parameters, 36, Original_Company);
            SetOriginal(parameters, 38, Original_Address1);
            SetOriginal(parameters, 40, Original_Address2);
            SetOriginal(parameters, 42, Original_State);
            SetOriginal(parameters, 44, Original_Country);
            SetOriginal(parameters, 46, Original_IPAddress);
            SetOriginal(parameters, 48, Original_Zip);
            SetOriginal(parameters, 50, Original_City);
            SetOriginal(parameters, 52, Original_IncludeInMailList.HasValue ? (object)Original_IncludeInMailList.Value : null);
            SetOriginal(parameters, 54, Original_Notes);
            SetValue(parameters, 56, Original_CustomerID);
            SetOriginal(parameters, 57, Original_CreatedByAffiliate);
            SetOriginal(parameters, 59, Original_PrivacyConsent.HasValue ? (object)Original_PrivacyConsent.Value : null);
            SetOriginal(parameters, 61, Original_PrivacyConsentLastUpdate.HasValue ? (object)Original_PrivacyConsentLastUpdate.Value : null);
            SetOriginal(parameters, 63, Original_OrganizationID.HasValue ? (object)Original_OrganizationID.Value : null);
            SetOriginal(parameters, 65, Original_CreationDate.HasValue ? (object)Original_CreationDate.Value : null);
            SetOriginal(parameters, 67, Original_ModifiedDate.HasValue ? (object)Original_ModifiedDate.Value : null);
            SetOriginal(parameters, 69, Original_LoginName);
            SetOriginal(parameters, 71, Original_ExternalID);
            SetOriginal(parameters, 73, Original_EmailDistributionList);

            System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if ((this.Adapter.UpdateCommand.Connection.State & System.Data.ConnectionState.Open) != System.Data.ConnectionState.Open)
            {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            try
            {
                int returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally
            {
                if (previousConnectionState == System.Data.ConnectionState.Closed)
                {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
        }

        // Sets a parameter to the value, or to DBNull when the value is null.
        private static void SetValue(System.Data.IDataParameterCollection parameters, int index, object value)
        {
            ((System.Data.IDataParameter)parameters[index]).Value = value ?? System.DBNull.Value;
        }

        // Sets the "is null" flag at index and the original value at index + 1.
        private static void SetOriginal(System.Data.IDataParameterCollection parameters, int index, object value)
        {
            SetValue(parameters, index, value == null ? 1 : 0);
            SetValue(parameters, index + 1, value);
        }
    }
}
