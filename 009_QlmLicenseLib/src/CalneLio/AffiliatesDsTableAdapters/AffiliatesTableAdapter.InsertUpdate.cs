/*
 * Writes one affiliate's edited values to the database through the adapter's UpdateCommand and
 * returns the row count that command reports. The Update method fills the command's parameters by
 * fixed index: indexes 0–30 get the new column values in argument order, index 31 gets the
 * original ID, and indexes 32–85 get 27 pairs, each a null flag and an original value. Null
 * strings and empty nullables become DBNull, except the two ID arguments, which throw instead. The
 * command runs once on its own connection. That connection is opened only if needed and is closed
 * afterwards only if it was closed before the call.
 */
#pragma warning disable 1591

namespace CalneLio.AffiliatesDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// The method copies each argument into a fixed slot of Adapter.UpdateCommand.Parameters
        /// and runs the command directly, so no DataTable or DataRow is read or changed. Products,
        /// Searches and EmailTemplates take new values but have no Original_ argument, so no
        /// parameter carries their old values. The DataObjectMethod attribute with true marks this
        /// as the default Update method for designer data sources. Every call rewrites all 86
        /// slots, so nothing carries over from an earlier call. Reordering arguments or command
        /// parameters breaks the index mapping.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(
                    string AffiliateID, 
                    string AffiliateName, 
                    string Products, 
                    global::System.Nullable<bool> CanCreateKeys, 
                    global::System.Nullable<bool> CanActivateKeys, 
                    global::System.Nullable<bool> CanReleaseKeys, 
                    global::System.Nullable<bool> CanDeleteKeys, 
                    global::System.Nullable<bool> CanRenewSubscription, 
                    global::System.Nullable<bool> CanCreateCustomers, 
                    global::System.Nullable<bool> CanDeleteCustomers, 
                    global::System.Nullable<bool> CanExportKeys, 
                    global::System.Nullable<bool> CanSetExpiryDuration, 
                    global::System.Nullable<bool> CanSetExpiryDate, 
                    global::System.Nullable<bool> CanSetMaintenancePlan, 
                    global::System.Nullable<bool> CanSetGenericLicense, 
                    global::System.Nullable<bool> CanRevokeKeys, 
                    global::System.Nullable<bool> CanSeeAllData, 
                    global::System.Nullable<bool> CanEditLicense, 
                    global::System.Nullable<bool> MaintenancePlanEnabledByDefault, 
                    global::System.Nullable<bool> CanSendMail, 
                    string Searches, 
                    string EmailTemplates, 
                    global::System.Nullable<bool> CanSetFeatures, 
                    global::System.Nullable<bool> CanSetProductProperties, 
                    global::System.Nullable<bool> CanSetFloatingSeats, 
                    global::System.Nullable<global::System.DateTime> MaxExpiryDate, 
                    global::System.Nullable<int> CustomerID, 
                    global::System.Nullable<bool> CanViewAnalytics, 
                    global::System.Nullable<bool> CanSeeAllOrganizations, 
                    global::System.Nullable<bool> CanLoginToMobileApp, 
                    global::System.Nullable<bool> CanAccessLicenseServerEncryptionKeys, 
                    string Original_AffiliateID, 
                    string Original_AffiliateName, 
                    global::System.Nullable<bool> Original_CanCreateKeys, 
                    global::System.Nullable<bool> Original_CanActivateKeys, 
                    global::System.Nullable<bool> Original_CanReleaseKeys, 
                    global::System.Nullable<bool> Original_CanDeleteKeys, 
                    global::System.Nullable<bool> Original_CanRenewSubscription, 
                    global::System.Nullable<bool> Original_CanCreateCustomers, 
                    global::System.Nullable<bool> Original_CanDeleteCustomers, 
                    global::System.Nullable<bool> Original_CanExportKeys, 
                    global::System.Nullable<bool> Original_CanSetExpiryDuration, 
                    global::System.Nullable<bool> Original_CanSetExpiryDate, 
                    global::System.Nullable<bool> Original_CanSetMaintenancePlan, 
                    global::System.Nullable<bool> Original_CanSetGenericLicense, 
                    global::System.Nullable<bool> Original_CanRevokeKeys, 
                    global::System.Nullable<bool> Original_CanSeeAllData, 
                    global::System.Nullable<bool> Original_CanEditLicense, 
                    global::System.Nullable<bool> Original_MaintenancePlanEnabledByDefault, 
                    global::System.Nullable<bool> Original_CanSendMail, 
                    global::System.Nullable<bool> Original_CanSetFeatures, 
                    global::System.Nullable<bool> Original_CanSetProductProperties, 
                    global::System.Nullable<bool> Original_CanSetFloatingSeats, 
                    global::System.Nullable<global::System.DateTime> Original_MaxExpiryDate, 
                    global::System.Nullable<int> Original_CustomerID, 
                    global::System.Nullable<bool> Original_CanViewAnalytics, 
                    global::System.Nullable<bool> Original_CanSeeAllOrganizations, 
                    global::System.Nullable<bool> Original_CanLoginToMobileApp, 
                    global::System.Nullable<bool> Original_CanAccessLicenseServerEncryptionKeys) {
            // AffiliateID is the only new value that may not be null. The check runs before any
            // parameter is written, so a null ID throws and leaves the command holding whatever
            // the previous call put there.
            if ((AffiliateID == null)) {
                throw new global::System.ArgumentNullException("AffiliateID");
            }
            else {
                // The new ID goes in slot 0 and the original ID in slot 31. Because they are
                // separate parameters, a caller can pass a different new ID from the one the row
                // was read with.
                this.Adapter.UpdateCommand.Parameters[0].Value = ((string)(AffiliateID));
            }
            // A null string becomes DBNull.Value, not a null Value. ADO.NET providers treat a
            // parameter whose Value is null as not supplied, not as SQL NULL.
            if ((AffiliateName == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((string)(AffiliateName));
            }
            // Products is written only as a new value. Its old value is never sent, so a change
            // made to it elsewhere cannot be detected through these parameters.
            if ((Products == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((string)(Products));
            }
            // Every nullable flag follows the same rule. HasValue writes the bool; otherwise the
            // slot gets DBNull. No argument value means "leave unchanged": passing null sends NULL
            // for that column.
            if ((CanCreateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((bool)(CanCreateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((CanActivateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((bool)(CanActivateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((CanReleaseKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((bool)(CanReleaseKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((bool)(CanDeleteKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((CanRenewSubscription.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((bool)(CanRenewSubscription.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((CanCreateCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((bool)(CanCreateCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((CanDeleteCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((bool)(CanDeleteCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((CanExportKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((bool)(CanExportKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((bool)(CanSetExpiryDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((CanSetExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((bool)(CanSetExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((CanSetMaintenancePlan.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((bool)(CanSetMaintenancePlan.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((CanSetGenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((bool)(CanSetGenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((CanRevokeKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((bool)(CanRevokeKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllData.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((bool)(CanSeeAllData.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((CanEditLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((bool)(CanEditLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((MaintenancePlanEnabledByDefault.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((bool)(MaintenancePlanEnabledByDefault.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((CanSendMail.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((bool)(CanSendMail.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            // Searches and EmailTemplates sit at 20 and 21, in argument order between the flag
            // blocks, not grouped by type. Like Products, they are new-value only.
            if ((Searches == null)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((string)(Searches));
            }
            if ((EmailTemplates == null)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((string)(EmailTemplates));
            }
            if ((CanSetFeatures.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((bool)(CanSetFeatures.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((CanSetProductProperties.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((bool)(CanSetProductProperties.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((CanSetFloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((bool)(CanSetFloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            // The new values include one date (slot 25) and one integer (slot 26), set with the
            // same HasValue-or-DBNull rule as the bools.
            if ((MaxExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((System.DateTime)(MaxExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((CustomerID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((int)(CustomerID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((CanViewAnalytics.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((bool)(CanViewAnalytics.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((CanSeeAllOrganizations.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((bool)(CanSeeAllOrganizations.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((CanLoginToMobileApp.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((bool)(CanLoginToMobileApp.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            // Slot 30 is the last new value. From slot 31 on, every slot holds original data, so
            // adding a new column anywhere above would shift every index below.
            if ((CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((bool)(CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            // Unlike the AffiliateID check, this one runs after slots 0–30 are filled. A null here
            // throws with those values left on the shared command, and nothing executes.
            if ((Original_AffiliateID == null)) {
                throw new global::System.ArgumentNullException("Original_AffiliateID");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((string)(Original_AffiliateID));
            }
            // Each original value except the ID uses two slots: a flag at the even index and the
            // value at the next odd index. For example, a null Original_AffiliateName gives 32=1
            // and 33=DBNull, while "North" gives 32=0 and 33="North".
            if ((Original_AffiliateName == null)) {
                // The flag is 1 when the original was null and 0 when present. A SQL comparison
                // with NULL is never true, so the value slot alone cannot say "the column was
                // NULL". The flag gives the command a separate input for that case.
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[33].Value = ((string)(Original_AffiliateName));
            }
            // For nullable originals, the HasValue branch comes first, so the source order is the
            // reverse of the string case above. The meaning is the same: flag 0 with the value, or
            // flag 1 with DBNull. For example, Original_CanCreateKeys = false gives 34=0 and
            // 35=false, which stays distinct from null (34=1, 35=DBNull).
            if ((Original_CanCreateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[35].Value = ((bool)(Original_CanCreateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((Original_CanActivateKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[37].Value = ((bool)(Original_CanActivateKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((Original_CanReleaseKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[39].Value = ((bool)(Original_CanReleaseKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((Original_CanDeleteKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[41].Value = ((bool)(Original_CanDeleteKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((Original_CanRenewSubscription.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[43].Value = ((bool)(Original_CanRenewSubscription.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            if ((Original_CanCreateCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[45].Value = ((bool)(Original_CanCreateCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            if ((Original_CanDeleteCustomers.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[47].Value = ((bool)(Original_CanDeleteCustomers.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            if ((Original_CanExportKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[49].Value = ((bool)(Original_CanExportKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetExpiryDuration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[51].Value = ((bool)(Original_CanSetExpiryDuration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[53].Value = ((bool)(Original_CanSetExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[53].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetMaintenancePlan.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[55].Value = ((bool)(Original_CanSetMaintenancePlan.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[55].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetGenericLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[57].Value = ((bool)(Original_CanSetGenericLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[57].Value = global::System.DBNull.Value;
            }
            if ((Original_CanRevokeKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[59].Value = ((bool)(Original_CanRevokeKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[59].Value = global::System.DBNull.Value;
            }
            // Original pairs follow a fixed rule: the k-th pair, counting AffiliateName as 0, uses
            // slots 32+2k and 33+2k. CanSeeAllData is pair 14, so it lands at 60 and 61.
            if ((Original_CanSeeAllData.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[60].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[61].Value = ((bool)(Original_CanSeeAllData.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[60].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[61].Value = global::System.DBNull.Value;
            }
            if ((Original_CanEditLicense.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[62].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[63].Value = ((bool)(Original_CanEditLicense.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[62].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[63].Value = global::System.DBNull.Value;
            }
            if ((Original_MaintenancePlanEnabledByDefault.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[64].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[65].Value = ((bool)(Original_MaintenancePlanEnabledByDefault.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[64].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[65].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSendMail.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[66].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[67].Value = ((bool)(Original_CanSendMail.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[66].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[67].Value = global::System.DBNull.Value;
            }
            // The originals skip Searches and EmailTemplates, so the pairs go straight from
            // CanSendMail (66, 67) to CanSetFeatures (68, 69). There is no constant offset between
            // new and original slots: CanSetFeatures is new slot 22 but original value slot 69.
            if ((Original_CanSetFeatures.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[68].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[69].Value = ((bool)(Original_CanSetFeatures.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[68].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[69].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetProductProperties.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[70].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[71].Value = ((bool)(Original_CanSetProductProperties.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[70].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[71].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSetFloatingSeats.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[72].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[73].Value = ((bool)(Original_CanSetFloatingSeats.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[72].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[73].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[74].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[75].Value = ((System.DateTime)(Original_MaxExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[74].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[75].Value = global::System.DBNull.Value;
            }
            // The integer original uses the same flag scheme as the bools, so an ID of 0 and a
            // missing ID stay distinct. A value of 0 gives 76=0 and 77=0; null gives 76=1 and
            // 77=DBNull.
            if ((Original_CustomerID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[76].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[77].Value = ((int)(Original_CustomerID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[76].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[77].Value = global::System.DBNull.Value;
            }
            if ((Original_CanViewAnalytics.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[78].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[79].Value = ((bool)(Original_CanViewAnalytics.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[78].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[79].Value = global::System.DBNull.Value;
            }
            if ((Original_CanSeeAllOrganizations.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[80].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[81].Value = ((bool)(Original_CanSeeAllOrganizations.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[80].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[81].Value = global::System.DBNull.Value;
            }
            if ((Original_CanLoginToMobileApp.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[82].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[83].Value = ((bool)(Original_CanLoginToMobileApp.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[82].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[83].Value = global::System.DBNull.Value;
            }
            // Slots 84 and 85 are the highest indexes written. UpdateCommand must hold at least 86
            // parameters, or the collection indexer throws before anything runs.
            if ((Original_CanAccessLicenseServerEncryptionKeys.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[84].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[85].Value = ((bool)(Original_CanAccessLicenseServerEncryptionKeys.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[84].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[85].Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open call changes it. The finally block uses it to
            // decide whether this method, and not the caller, owns closing the connection.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // ConnectionState is a flags enum, so this tests the Open bit, not equality. A state
            // with Open plus other bits counts as open and is not opened again.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open is called outside the try. If opening throws, the finally block never runs,
                // no Close is attempted, and the exception reaches the caller.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            try {
                // For an UPDATE, ExecuteNonQuery returns how many rows the statement changed. That
                // count is passed back as is, so a result of 0 means no row was changed.
                int returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // Only an exactly Closed prior state leads to Close. A connection the caller had
                // already opened stays open for further work. One this method opened is closed
                // even when ExecuteNonQuery throws, because this runs in finally.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
        }
        }
    }
#pragma warning restore 1591
