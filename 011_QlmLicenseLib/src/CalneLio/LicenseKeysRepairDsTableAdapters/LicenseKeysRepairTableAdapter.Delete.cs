/*
 * Sends a delete to the database for one license-key row through the table adapter's delete
 * command, and passes the caller's values for every column into that command's parameters. The
 * Delete method fills the parameter collection by position. The ID goes first, and every other
 * column follows as a pair: a null-flag parameter and then a value parameter. After that it
 * executes the command once. The connection is opened only if it is not already open, and it is
 * closed afterwards only if it was closed on entry. This leaves a connection the caller opened,
 * for example inside a transaction, in the same state it was in before. The method returns the row
 * count reported by the command.
 */
namespace CalneLio.LicenseKeysRepairDsTableAdapters {
    
    public partial class LicenseKeysRepairTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Delete takes one argument per column and writes all 83 parameters of DeleteCommand on
        /// every call, whichever branch each column takes. Values left on the shared command by an
        /// earlier call therefore never leak into this one. Parameters are addressed by index, not
        /// by name, so the argument order and the index pairs below must stay in step with the
        /// order of the command's parameter collection. If a column is inserted or removed in one
        /// place and not the other, values silently land in the wrong parameters.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, System.Nullable<int> Original_UserID, System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, System.Nullable<System.DateTime> Original_OrderDate, System.Nullable<System.DateTime> Original_ActivationDate, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<System.DateTime> Original_CreationDate, System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, System.Nullable<System.DateTime> Original_MaintenanceRenewalDate, System.Nullable<bool> Original_MaintenancePlanNotification, System.Nullable<bool> Original_GenericLicense, System.Nullable<int> Original_ReleaseCount, System.Nullable<System.DateTime> Original_ReleaseDate, System.Nullable<int> Original_NumLicenses, System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, System.Nullable<System.DateTime> Original_SubscriptionExpiryDate, System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_Features, string Original_IP_Address, System.Nullable<long> Original_LicenseModel, System.Nullable<int> Original_SubscriptionDuration, System.Nullable<long> Original_OrderStatus, System.Nullable<int> Original_ComputerType, string Original_BundleID, string Original_LegacyKey, System.Nullable<int> Original_MaxReleaseCount, System.Nullable<int> Original_MaxReleasePeriodInDays, System.Nullable<int> Original_OrganizationID, System.Nullable<System.DateTime> Original_OfflineExpiryDate) {
            // The ID is a plain int with no null case, so it takes only parameter 0 and has no
            // flag. Every later column shifts the indices by one pair: the n-th column after the
            // ID uses flag index 2n-1 and value index 2n.
            this.Adapter.DeleteCommand.Parameters[0].Value = ((int)(Original_ID));
            // Reference-typed (string) columns test for null directly. When the argument is null,
            // the flag is set to 1 and the value is set to DBNull. Otherwise the flag is 0 and the
            // value carries the string. ActivationKey, the first column after the ID, therefore
            // occupies indices 1 and 2.
            if ((Original_ActivationKey == null)) {
                // The flag is a boxed int, 1 for a missing value and 0 for a present one, not a
                // bool. The command receives an integer in the flag slot.
                this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(1));
                // DBNull.Value is assigned rather than a C# null because ADO.NET providers treat a
                // parameter whose Value is null as not supplied, rather than as a database NULL.
                // Using DBNull keeps the value slot populated and explicitly null.
                this.Adapter.DeleteCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            // ComputerKey is the second column after the ID and follows the same string pattern in
            // indices 3 and 4. The flag/value pairing is identical for every string column in this
            // method.
            if ((Original_ComputerKey == null)) {
                this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[4].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[6].Value = ((string)(Original_ComputerID));
            }
            // Nullable value-type columns test HasValue, so the branch order is the reverse of the
            // string columns. The present case comes first and sets the flag to 0. The flag
            // meaning is unchanged: 1 still means the original value is absent.
            if ((Original_UserID.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(0));
                // Value unwraps the nullable and the result is boxed. The parameter receives a
                // plain int, never a Nullable wrapper, which a provider could not map.
                this.Adapter.DeleteCommand.Parameters[8].Value = ((object)(Original_UserID.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((Original_ProductID.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[9].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[10].Value = ((object)(Original_ProductID.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[9].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((Original_MajorVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[12].Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[14].Value = ((string)(Original_MinorVersion));
            }
            // Date columns pass the DateTime exactly as given. No time-zone or Kind conversion
            // happens here, so whatever the caller supplies, local or UTC, is what the command
            // receives.
            if ((Original_OrderDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[16].Value = ((object)(Original_OrderDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[18].Value = ((object)(Original_ActivationDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[20].Value = ((object)(Original_LastAccessedDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[22].Value = ((object)(Original_CreationDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            // ActivationCount is the 12th column after the ID, so by the 2n-1/2n rule it lands on
            // indices 23 and 24, which matches the assignments below.
            if ((Original_ActivationCount.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[24].Value = ((object)(Original_ActivationCount.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            // OrderID and Comment are string columns and revert to the null-first branch order.
            // Because the two kinds of check look different, it is easy to invert a flag by
            // mistake when editing. Check that null always produces 1.
            if ((Original_OrderID == null)) {
                this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[26].Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[28].Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[30].Value = ((object)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            // Boolean columns box the bool itself into the value slot. The flag beside it is still
            // an int 0/1, so the two parameters of a pair carry different CLR types.
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[32].Value = ((object)(Original_MaintenancePlanNotification.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[34].Value = ((object)(Original_GenericLicense.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[36].Value = ((object)(Original_ReleaseCount.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[37].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[38].Value = ((object)(Original_ReleaseDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[37].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            // Worked example of the index rule: NumLicenses is the 20th column after the ID,
            // giving 2×20−1 = 39 for its flag and 2×20 = 40 for its value, as used here.
            if ((Original_NumLicenses.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[39].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[40].Value = ((object)(Original_NumLicenses.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[39].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[41].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[42].Value = ((object)(Original_AvailableLicenses.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[41].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null)) {
                this.Adapter.DeleteCommand.Parameters[43].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[43].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[44].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[45].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[45].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[46].Value = ((string)(Original_ClientVersion));
            }
            // Disabled is nullable bool. A null argument yields flag 1 with DBNull, and false
            // yields flag 0 with a boxed false. This keeps "unknown" and "false" distinct in the
            // parameters.
            if ((Original_Disabled.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[47].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[48].Value = ((object)(Original_Disabled.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[47].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null)) {
                this.Adapter.DeleteCommand.Parameters[49].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[49].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[50].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                this.Adapter.DeleteCommand.Parameters[51].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[51].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[52].Value = ((string)(Original_ReceiptID));
            }
            // SubscriptionExpiryDate uses the same nullable-date handling as the earlier dates.
            // Its pair is 53/54, the 27th column after the ID.
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[53].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[54].Value = ((object)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[53].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingSeats.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[55].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[56].Value = ((object)(Original_FloatingSeats.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[55].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[56].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null)) {
                this.Adapter.DeleteCommand.Parameters[57].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[58].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[57].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[58].Value = ((string)(Original_FloatingLicenseLocation));
            }
            if ((Original_Features == null)) {
                this.Adapter.DeleteCommand.Parameters[59].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[60].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[59].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[60].Value = ((string)(Original_Features));
            }
            // IP_Address keeps its underscore name as declared. It is handled as any other string
            // column, at indices 61 and 62.
            if ((Original_IP_Address == null)) {
                this.Adapter.DeleteCommand.Parameters[61].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[62].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[61].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[62].Value = ((string)(Original_IP_Address));
            }
            // LicenseModel is a nullable long, not an int, so the boxed value is an Int64.
            // OrderStatus below is also a long. Changing either argument type changes the CLR type
            // the parameter receives.
            if ((Original_LicenseModel.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[63].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[64].Value = ((object)(Original_LicenseModel.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[63].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[64].Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[65].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[66].Value = ((object)(Original_SubscriptionDuration.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[65].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[66].Value = global::System.DBNull.Value;
            }
            if ((Original_OrderStatus.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[67].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[68].Value = ((object)(Original_OrderStatus.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[67].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[68].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[69].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[70].Value = ((object)(Original_ComputerType.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[69].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[70].Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null)) {
                this.Adapter.DeleteCommand.Parameters[71].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[72].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[71].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[72].Value = ((string)(Original_BundleID));
            }
            // LegacyKey is the 37th column after the ID, giving indices 73 and 74. This is one of
            // the last string columns before the remaining nullable int and date columns.
            if ((Original_LegacyKey == null)) {
                this.Adapter.DeleteCommand.Parameters[73].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[74].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[73].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[74].Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[75].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[76].Value = ((object)(Original_MaxReleaseCount.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[75].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[76].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[77].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[78].Value = ((object)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[77].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[78].Value = global::System.DBNull.Value;
            }
            if ((Original_OrganizationID.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[79].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[80].Value = ((object)(Original_OrganizationID.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[79].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[80].Value = global::System.DBNull.Value;
            }
            // OfflineExpiryDate is the 41st and final column after the ID, so its pair 81/82 uses
            // the last two of the 83 parameters (indices 0 through 82). Any column added after it
            // would need indices 83 and 84 here and in the command.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[81].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[82].Value = ((object)(Original_OfflineExpiryDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[81].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[82].Value = global::System.DBNull.Value;
            }
            // The state is captured before anything touches the connection, because the finally
            // block needs to know whether this method, rather than the caller, was responsible for
            // opening it.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
            // equality. Only a connection without that bit is opened here.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            // returnValue is assigned only inside the try. If ExecuteNonQuery throws, the
            // exception propagates after the finally block runs and no value is returned.
            int returnValue;
            try {
                // For a delete, ExecuteNonQuery returns the number of rows affected. A result of 0
                // means no row matched the supplied values, and this method reports that count
                // without raising an error.
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only when it was Closed on entry, meaning this method
                // opened it. A connection the caller had already opened stays open, so a caller's
                // transaction or batch can continue after this call. The close also runs when the
                // command throws.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            // The caller receives the affected-row count unchanged and must decide for itself what
            // a count of 0 means.
            return returnValue;
        }
    }
}
