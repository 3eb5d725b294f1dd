/*
 * Reads and writes rows of the affiliates data table through one shared adapter. Each read method
 * first points Adapter.SelectCommand at one entry of CommandCollection and binds any parameter. It
 * then fills either the caller's table (the Fill methods, which honour ClearBeforeFill) or a new
 * table (the Get methods). The Update overloads pass tables, a data set or rows straight to
 * Adapter.Update. Delete binds every original column value to Adapter.DeleteCommand and runs that
 * command itself, opening and closing the connection around the call. SelectCommand and the
 * command parameters live on the shared adapter, so each call overwrites what the previous call
 * left there.
 */
namespace CalneLio.AffiliatesDsTableAdapters {
    
    
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        ///Update the specified DataTable using the Adapter.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(AffiliatesDs.AffiliatesDataTable dataTable) {
            // Selects the query before anything else, because FillAffiliates, FillByAffiliateID
            // and the Get methods reassign the same Adapter.SelectCommand. Without this line, Fill
            // would run whichever query the last call left on the adapter.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(0)];
            // Clearing happens only when ClearBeforeFill is true. When it is false, the new rows
            // are added to whatever the caller's table already holds.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // The result is the count that Adapter.Fill reports for this call, not the table's
            // total row count when rows were kept from earlier fills.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        ///Returns DataTable
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual AffiliatesDs.AffiliatesDataTable GetData() {
            // GetData uses the same command entry as Fill but builds a new table each time.
            // ClearBeforeFill is never consulted here, and the count returned by Adapter.Fill is
            // discarded.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(0)];
            AffiliatesDs.AffiliatesDataTable dataTable = new AffiliatesDs.AffiliatesDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        ///Update the specified DataTable using the Adapter.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillAffiliates(AffiliatesDs.AffiliatesDataTable dataTable) {
            // Uses a different CommandCollection entry from Fill but follows the same steps: set
            // the query, optionally clear the table, fill it, and return the reported count.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(6)];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        ///Returns DataTable
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AffiliatesDs.AffiliatesDataTable GetAllAffiliates() {
            // Same query as FillAffiliates, but the result goes into a new table, so the caller's
            // data and ClearBeforeFill play no part.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(6)];
            AffiliatesDs.AffiliatesDataTable dataTable = new AffiliatesDs.AffiliatesDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        ///Update the specified DataTable using the Adapter.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillByAffiliateID(AffiliatesDs.AffiliatesDataTable dataTable, string AffiliateID) {
            // The command is assigned before the argument check. If AffiliateID is null and the
            // method throws, the adapter is still left pointing at this parameterised query.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(36)];
            // A null AffiliateID is rejected with ArgumentNullException, and no query runs. The
            // method never sends DBNull for this parameter, unlike GetAffiliateByCustomerID does
            // for its argument.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(424764));
            }
            else {
                // The value is written into the parameter at the index from IntPool.GetInt32(0) on
                // the shared SelectCommand. It stays there until the next call that binds that
                // parameter.
                this.Adapter.SelectCommand.Parameters[IntPool.GetInt32(0)].Value = ((string)(AffiliateID));
            }
            // ClearBeforeFill is checked only after the parameter is bound. A null argument
            // therefore throws before the caller's table is touched.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        ///Returns DataTable
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AffiliatesDs.AffiliatesDataTable GetDataByAffiliateID(string AffiliateID) {
            // Same command entry and parameter binding as FillByAffiliateID. The only difference
            // is that the rows go into a new table, which is returned.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(36)];
            // As in FillByAffiliateID, a null AffiliateID throws before any table is created or
            // any query runs. An empty string is not rejected and is sent as the value.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(424812));
            }
            else {
                this.Adapter.SelectCommand.Parameters[IntPool.GetInt32(0)].Value = ((string)(AffiliateID));
            }
            // A new table is filled on every call, so separate calls never share rows. The row
            // count from Adapter.Fill is not returned.
            AffiliatesDs.AffiliatesDataTable dataTable = new AffiliatesDs.AffiliatesDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        ///Returns DataTable
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AffiliatesDs.AffiliatesDataTable GetAffiliateByCustomerID(global::System.Nullable<int> CustomerID) {
            // Uses its own command entry. Unlike the AffiliateID lookups, a missing CustomerID is
            // sent to the database instead of throwing.
            this.Adapter.SelectCommand = this.CommandCollection[IntPool.GetInt32(37)];
            // With a value, for example CustomerID = 42, the parameter gets the int 42. With null,
            // it gets DBNull.Value. How a database null compares in that query depends on the
            // command text, which this method does not control.
            if ((CustomerID.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[IntPool.GetInt32(0)].Value = ((int)(CustomerID.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            AffiliatesDs.AffiliatesDataTable dataTable = new AffiliatesDs.AffiliatesDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        ///Update rows in AffiliatesDs.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(AffiliatesDs.AffiliatesDataTable dataTable) {
            // Passes the whole typed table to Adapter.Update. Which commands run for which rows is
            // left to the adapter. The return value is whatever count Adapter.Update reports.
            return this.Adapter.Update(dataTable);
        }
        
        /// <summary>
        ///Update rows in AffiliatesDs.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(AffiliatesDs dataSet) {
            // Updates only the table that the data set holds under the name returned by
            // StringPool.GetString(424824). Other tables in the same data set are not sent.
            return this.Adapter.Update(dataSet, StringPool.GetString(424824));
        }
        
        /// <summary>
        ///Update rows in AffiliatesDs.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            // Wraps the single row in an array so that it can go through the array overload of
            // Adapter.Update. The array length comes from IntPool.GetInt32(1), and the row is
            // stored at the slot given by IntPool.GetInt32(0).
            global::System.Data.DataRow[] dataRows = new global::System.Data.DataRow[IntPool.GetInt32(1)];
            dataRows[IntPool.GetInt32(0)] = dataRow;
            return this.Adapter.Update(dataRows);
        }
        
        /// <summary>
        ///Update rows in AffiliatesDs.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // Sends exactly the rows supplied, so a caller can push a subset of a table's changes
            // instead of the whole table.
            return this.Adapter.Update(dataRows);
        }
        
        /// <summary>
        ///Delete rows in Affiliates
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_AffiliateID, string Original_AffiliateName, global::System.Nullable<bool> Original_CanCreateKeys, global::System.Nullable<bool> Original_CanActivateKeys, global::System.Nullable<bool> Original_CanReleaseKeys, global::System.Nullable<bool> Original_CanDeleteKeys, global::System.Nullable<bool> Original_CanRenewSubscription, global::System.Nullable<bool> Original_CanCreateCustomers, global::System.Nullable<bool> Original_CanDeleteCustomers, global::System.Nullable<bool> Original_CanExportKeys, global::System.Nullable<bool> Original_CanSetExpiryDuration, global::System.Nullable<bool> Original_CanSetExpiryDate, global::System.Nullable<bool> Original_CanSetMaintenancePlan, global::System.Nullable<bool> Original_CanSetGenericLicense, global::System.Nullable<bool> Original_CanRevokeKeys, global::System.Nullable<bool> Original_CanSeeAllData, global::System.Nullable<bool> Original_CanEditLicense, global::System.Nullable<bool> Original_MaintenancePlanEnabledByDefault, global::System.Nullable<bool> Original_CanSendMail, global::System.Nullable<bool> Original_CanSetFeatures, global::System.Nullable<bool> Original_CanSetProductProperties, global::System.Nullable<bool> Original_CanSetFloatingSeats, global::System.Nullable<System.DateTime> Original_MaxExpiryDate, global::System.Nullable<int> Original_CustomerID, global::System.Nullable<bool> Original_CanViewAnalytics, global::System.Nullable<bool> Original_CanSeeAllOrganizations, global::System.Nullable<bool> Original_CanLoginToMobileApp, global::System.Nullable<bool> Original_CanAccessLicenseServerEncryptionKeys) {
            // Original_AffiliateID is the only argument that may not be null. It is checked first,
            // so a null throws before any DeleteCommand parameter is changed.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException(StringPool.GetString(425198));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(0)].Value = ((string)(Original_AffiliateID));
            }
            // The remaining arguments each fill two parameters. One receives IntPool.GetInt32(1)
            // when the original value is null and IntPool.GetInt32(0) otherwise. Its partner
            // receives the value itself or DBNull.Value. Every branch sets both parameters, so no
            // value from an earlier Delete call survives in them.
            if ((Original_AffiliateName == null)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)].Value = ((string)(Original_AffiliateName));
            }
            // Example: with Original_CanCreateKeys = true, Parameters[IntPool.GetInt32(7)] gets
            // IntPool.GetInt32(0) and Parameters[IntPool.GetInt32(8)] gets true. With null, they
            // get IntPool.GetInt32(1) and DBNull.Value.
            if ((Original_CanCreateKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)].Value = ((bool)(Original_CanCreateKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            // Parameter indexes do not run in order. Each column has its own pair, so changing one
            // column means updating both of its indexes together.
            if ((Original_CanActivateKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)].Value = ((bool)(Original_CanActivateKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanReleaseKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)].Value = ((bool)(Original_CanReleaseKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            // The flag index comes first in this pair as well, at IntPool.GetInt32(142), with the
            // value at IntPool.GetInt32(141). The same pattern applies down to the last pair.
            if ((Original_CanDeleteKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)].Value = ((bool)(Original_CanDeleteKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanRenewSubscription.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)].Value = ((bool)(Original_CanRenewSubscription.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)].Value = global::System.DBNull.Value;
            }
            // The flag and value indexes are unrelated to each other. This pair puts the value at
            // IntPool.GetInt32(638), so the indexes cannot be derived from the argument's
            // position.
            if ((Original_CanCreateCustomers.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)].Value = ((bool)(Original_CanCreateCustomers.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanDeleteCustomers.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)].Value = ((bool)(Original_CanDeleteCustomers.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanExportKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)].Value = ((bool)(Original_CanExportKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetExpiryDuration.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)].Value = ((bool)(Original_CanSetExpiryDuration.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetExpiryDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)].Value = ((bool)(Original_CanSetExpiryDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetMaintenancePlan.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)].Value = ((bool)(Original_CanSetMaintenancePlan.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetGenericLicense.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)].Value = ((bool)(Original_CanSetGenericLicense.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanRevokeKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)].Value = ((bool)(Original_CanRevokeKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            // Same two-parameter binding for the data visibility flag. As with every bool pair
            // here, false and null are told apart: false sets the first pooled flag and sends
            // false, while null sets the other flag and sends DBNull.Value.
            if ((Original_CanSeeAllData.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)].Value = ((bool)(Original_CanSeeAllData.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanEditLicense.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)].Value = ((bool)(Original_CanEditLicense.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)].Value = global::System.DBNull.Value;
            }
            if ((Original_MaintenancePlanEnabledByDefault.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)].Value = ((bool)(Original_MaintenancePlanEnabledByDefault.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSendMail.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)].Value = ((bool)(Original_CanSendMail.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetFeatures.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)].Value = ((bool)(Original_CanSetFeatures.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetProductProperties.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)].Value = ((bool)(Original_CanSetProductProperties.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetFloatingSeats.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)].Value = ((bool)(Original_CanSetFloatingSeats.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)].Value = global::System.DBNull.Value;
            }
            // The one date argument uses the same pattern. A present value is sent as a
            // System.DateTime exactly as given, with no conversion of time zone or precision.
            if ((Original_MaxExpiryDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)].Value = ((System.DateTime)(Original_MaxExpiryDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)].Value = global::System.DBNull.Value;
            }
            // The only int argument. With Original_CustomerID = 42,
            // Parameters[IntPool.GetInt32(32)] gets IntPool.GetInt32(0) and
            // Parameters[IntPool.GetInt32(636)] gets 42. With null, they get IntPool.GetInt32(1)
            // and DBNull.Value.
            if ((Original_CustomerID.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)].Value = ((int)(Original_CustomerID.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanViewAnalytics.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)].Value = ((bool)(Original_CanViewAnalytics.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSeeAllOrganizations.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)].Value = ((bool)(Original_CanSeeAllOrganizations.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)].Value = global::System.DBNull.Value;
            }
            if ((Original_CanLoginToMobileApp.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)].Value = ((bool)(Original_CanLoginToMobileApp.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)].Value = global::System.DBNull.Value;
            }
            // The last pair to be bound. Every parameter must be set before the command runs,
            // because ExecuteNonQuery below uses whatever values the parameters hold.
            if ((Original_CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)].Value = ((object)(IntPool.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)].Value = ((bool)(Original_CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)].Value = ((object)(IntPool.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)].Value = global::System.DBNull.Value;
            }
            // The connection state is recorded before any change, so the finally block can put the
            // connection back the way the caller had it.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // The state is masked with a pooled value and compared with it. The connection is
            // opened only when that bit is not set, so a connection already in that state is not
            // opened a second time.
            if ((((int)this.Adapter.DeleteCommand.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                // The command runs directly on the connection rather than through Adapter.Update.
                // Its result is the affected-row count that ExecuteNonQuery reports.
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only if it was Closed beforehand, and this happens even
                // when ExecuteNonQuery throws. A connection the caller opened stays open for the
                // caller's further use.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            // The count comes back unchanged. A value of zero means no row matched the original
            // values, and it is not turned into an exception here.
            return returnValue;
        }
    }
}
#pragma warning restore 1591
