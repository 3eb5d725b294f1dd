#pragma warning disable 1591

#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Transactions;
using System.Runtime.CompilerServices;

#endregion

namespace CalneLio.AffiliatesDsTableAdapters
{
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component
    {
        #region Methods

        /// <summary>
        /// Writes one new affiliate row by running the adapter's insert command once. The 31
        /// arguments map by position to command parameters 0 through 30, so the argument order, the
        /// parameter collection order and the command text must stay in step, and a new column
        /// needs a new argument and a new parameter index together. No DataTable is read or changed
        /// here; the values go straight to the database and the method returns what ExecuteNonQuery
        /// reports.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string AffiliateID, string AffiliateName, string Products, bool? CanCreateKeys, bool? CanActivateKeys, bool? CanReleaseKeys, bool? CanDeleteKeys, bool? CanRenewSubscription, bool? CanCreateCustomers, bool? CanDeleteCustomers, bool? CanExportKeys, bool? CanSetExpiryDuration, bool? CanSetExpiryDate, bool? CanSetMaintenancePlan, bool? CanSetGenericLicense, bool? CanRevokeKeys, bool? CanSeeAllData, bool? CanEditLicense, bool? MaintenancePlanEnabledByDefault, bool? CanSendMail, string Searches, string EmailTemplates, bool? CanSetFeatures, bool? CanSetProductProperties, bool? CanSetFloatingSeats, System.DateTime? MaxExpiryDate, int? CustomerID, bool? CanViewAnalytics, bool? CanSeeAllOrganizations, bool? CanLoginToMobileApp, bool? CanAccessLicenseServerEncryptionKeys)
        {
            // AffiliateID is the only argument that may not be null: a null throws
            // ArgumentNullException before any parameter is assigned or any connection is opened,
            // so nothing reaches the database.
            if ((AffiliateID == null))
            {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else
            {
                // The cast does nothing to a string value; it only states the type expected for
                // parameter 0.
                this.Adapter.InsertCommand.Parameters[0].Value = ((string)(AffiliateID));
            }
            // Optional strings follow one rule: null becomes DBNull.Value so the column is sent as
            // SQL NULL, because in ADO.NET a parameter whose Value is null is not the same as one
            // holding DBNull.Value.
            if ((AffiliateName == null))
            {
                this.Adapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[1].Value = ((string)(AffiliateName));
            }
            if ((Products == null))
            {
                this.Adapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[2].Value = ((string)(Products));
            }
            // Nullable flags are tested with HasValue so that false and absent stay distinct:
            // CanCreateKeys = false puts false into parameter 3, while CanCreateKeys = null puts
            // DBNull.Value there and the column is sent as NULL.
            if ((CanCreateKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[3].Value = ((bool)(CanCreateKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[4].Value = ((bool)(CanActivateKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[5].Value = ((bool)(CanReleaseKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[6].Value = ((bool)(CanDeleteKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[7].Value = ((bool)(CanRenewSubscription.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[8].Value = ((bool)(CanCreateCustomers.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[9].Value = ((bool)(CanDeleteCustomers.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[10].Value = ((bool)(CanExportKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[11].Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[12].Value = ((bool)(CanSetExpiryDate.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[13].Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[14].Value = ((bool)(CanSetGenericLicense.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[15].Value = ((bool)(CanRevokeKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[16].Value = ((bool)(CanSeeAllData.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[17].Value = ((bool)(CanEditLicense.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[18].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[19].Value = ((bool)(CanSendMail.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            // Searches and EmailTemplates sit at indexes 20 and 21, between two runs of flags, so
            // inserting a new argument above them shifts every later index and each assignment
            // below has to be renumbered.
            if ((Searches == null))
            {
                this.Adapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[20].Value = ((string)(Searches));
            }
            if ((EmailTemplates == null))
            {
                this.Adapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[21].Value = ((string)(EmailTemplates));
            }
            if ((CanSetFeatures.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[22].Value = ((bool)(CanSetFeatures.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[23].Value = ((bool)(CanSetProductProperties.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[24].Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            // MaxExpiryDate is the only date argument; with no value it is sent as NULL rather
            // than as some default date, so callers that mean no limit should pass null.
            if ((MaxExpiryDate.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[25].Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            // CustomerID at index 26 follows the same HasValue rule, so a caller with no customer
            // passes null; passing 0 would send 0 as a real value.
            if ((CustomerID.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[26].Value = ((int)(CustomerID.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[27].Value = ((bool)(CanViewAnalytics.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[28].Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[29].Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true))
            {
                this.Adapter.InsertCommand.Parameters[30].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else
            {
                this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            // The state is captured before anything changes so the finally block can tell whether
            // this call opened the connection and must therefore close it.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            // The test masks with the Open flag instead of comparing for equality, so a state that
            // combines Open with other flags still counts as open and the connection is not opened
            // a second time.
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open))
            {
                // Reached only when the Open flag is missing, for example on a Closed connection;
                // the snapshot taken above still says Closed, so the finally block will close the
                // connection again after the insert.
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            // The try/finally puts the connection back even when ExecuteNonQuery throws on a
            // database error; the exception still reaches the caller, after the close has run.
            try
            {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally
            {
                // Closing only when the prior state was Closed leaves a caller's open connection
                // alone: a caller that opens it once for several inserts finds it still open after
                // each call.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            // The result is the row count ExecuteNonQuery reports, normally 1 when the command
            // inserts one row; the caller decides what a different count means.
            return returnValue;
        }

        #endregion
    }
}
#pragma warning restore 1591
