/*
 * Removes rows from a license-keys history table through the adapter's delete command, returning
 * the affected-row count. The caller passes every original column value of the row. The method
 * writes each value into the command's parameter collection by position, then runs the command
 * once on its connection. Apart from the integer ID, each column fills two adjacent slots: a flag
 * of 1 with DBNull when the original is null, or a flag of 0 followed by the value itself. The
 * connection's open or closed state is checked before the command runs and put back afterwards.
 * Warning 1591, the missing XML comment warning, is turned off for the file and back on at its
 * end.
 */
#pragma warning disable 1591

namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// The debugger steps over this method instead of stopping in it, so exceptions appear at
        /// the caller's line when stepping.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, global::System.Nullable<global::System.DateTime> Original_OrderDate, global::System.Nullable<global::System.DateTime> Original_ActivationDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_CreationDate, global::System.Nullable<int> Original_ActivationCount, string Original_OrderID, string Original_Comment, global::System.Nullable<global::System.DateTime> Original_MaintenanceRenewalDate, global::System.Nullable<bool> Original_MaintenancePlanNotification, global::System.Nullable<bool> Original_GenericLicense, global::System.Nullable<int> Original_ReleaseCount, global::System.Nullable<global::System.DateTime> Original_ReleaseDate, global::System.Nullable<int> Original_NumLicenses, global::System.Nullable<int> Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, global::System.Nullable<bool> Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, global::System.Nullable<global::System.DateTime> Original_SubscriptionExpiryDate, global::System.Nullable<int> Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_IP_Address, string Original_Features, global::System.Nullable<int> Original_ComputerType, global::System.Nullable<int> Original_SubscriptionDuration, string Original_BundleID, string Original_LegacyKey, global::System.Nullable<int> Original_MaxReleaseCount, global::System.Nullable<int> Original_MaxReleasePeriodInDays, global::System.Nullable<int> Original_OrganizationID, global::System.Nullable<global::System.DateTime> Original_OfflineExpiryDate) {
            // ID is a plain int with no null case, so it takes only slot 0 and no flag. Every
            // later column takes two slots, which puts the n-th column after ID in slots 2n-1 and
            // 2n. For example, ActivationKey is n=1 and uses slots 1 and 2, and OfflineExpiryDate
            // is n=39 and uses slots 77 and 78.
            Adapter.DeleteCommand.Parameters[0].Value = ((int)(Original_ID));
            // Strings are checked against null directly. Only a null reference counts as missing,
            // so an empty string "" goes through the else branch with flag 0 and an empty value.
            // It is not sent as DBNull.
            if ((Original_ActivationKey == null)) {
                // Flag 1 together with DBNull in the value slot tells the command that the
                // original was null, rather than leaving whatever value an earlier call wrote into
                // the slot.
                Adapter.DeleteCommand.Parameters[1].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                // Flag 0 says a real value follows in the next slot. The cast to string only
                // changes the static type before boxing into Value, and the text is not altered.
                Adapter.DeleteCommand.Parameters[1].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                Adapter.DeleteCommand.Parameters[3].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[3].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[4].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                Adapter.DeleteCommand.Parameters[5].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[5].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[6].Value = ((string)(Original_ComputerID));
            }
            // Nullable value types are tested with HasValue, so the branch order is flipped
            // compared with the string columns, but the encoding is the same. For example, UserID
            // = 42 writes 0 to slot 7 and 42 to slot 8, and an empty UserID writes 1 and DBNull.
            if ((Original_UserID.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[7].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[8].Value = ((object)(Original_UserID.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[7].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((Original_ProductID.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[9].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[10].Value = ((object)(Original_ProductID.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[9].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            // Version parts are stored as strings here, so "1" and "01" are passed as different
            // values. No parsing or trimming is done before they reach the command.
            if ((Original_MajorVersion == null)) {
                Adapter.DeleteCommand.Parameters[11].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[11].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[12].Value = ((string)(Original_MajorVersion));
            }
            if ((Original_MinorVersion == null)) {
                Adapter.DeleteCommand.Parameters[13].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[13].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[14].Value = ((string)(Original_MinorVersion));
            }
            // Dates are boxed as DateTime just as passed. Kind and sub-second precision are not
            // adjusted here, so any rounding or time-zone difference between the caller and the
            // stored column comes through unchanged.
            if ((Original_OrderDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[15].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[16].Value = ((object)(Original_OrderDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[15].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[17].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[18].Value = ((object)(Original_ActivationDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[17].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[19].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[20].Value = ((object)(Original_LastAccessedDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[19].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((Original_CreationDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[21].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[22].Value = ((object)(Original_CreationDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[21].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            // A count of 0 is a value and not a null, so ActivationCount = 0 produces flag 0 and
            // value 0 in slots 23 and 24. Only a Nullable with no value yields flag 1.
            if ((Original_ActivationCount.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[23].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[24].Value = ((object)(Original_ActivationCount.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[23].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            // OrderID is a string column even though other IDs in this row are ints, so it follows
            // the reference-null check with the same two-slot pattern in slots 25 and 26.
            if ((Original_OrderID == null)) {
                Adapter.DeleteCommand.Parameters[25].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[25].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[26].Value = ((string)(Original_OrderID));
            }
            if ((Original_Comment == null)) {
                Adapter.DeleteCommand.Parameters[27].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[27].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[28].Value = ((string)(Original_Comment));
            }
            if ((Original_MaintenanceRenewalDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[29].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[30].Value = ((object)(Original_MaintenanceRenewalDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[29].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            // Booleans are Nullable<bool>, and false counts as a value.
            // MaintenancePlanNotification = false writes flag 0 and false, while only an absent
            // value writes flag 1 and DBNull. The same holds for GenericLicense and Disabled
            // further down.
            if ((Original_MaintenancePlanNotification.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[31].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[32].Value = ((object)(Original_MaintenancePlanNotification.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[31].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((Original_GenericLicense.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[33].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[34].Value = ((object)(Original_GenericLicense.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[33].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseCount.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[35].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[36].Value = ((object)(Original_ReleaseCount.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[35].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((Original_ReleaseDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[37].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[38].Value = ((object)(Original_ReleaseDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[37].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            // NumLicenses and AvailableLicenses are written independently. No relation between the
            // two counts is checked here, and each is passed straight through into slots 40 and
            // 42.
            if ((Original_NumLicenses.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[39].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[40].Value = ((object)(Original_NumLicenses.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[39].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((Original_AvailableLicenses.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[41].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[42].Value = ((object)(Original_AvailableLicenses.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[41].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerName == null)) {
                Adapter.DeleteCommand.Parameters[43].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[43].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[44].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ClientVersion == null)) {
                Adapter.DeleteCommand.Parameters[45].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[45].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[46].Value = ((string)(Original_ClientVersion));
            }
            if ((Original_Disabled.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[47].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[48].Value = ((object)(Original_Disabled.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[47].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            if ((Original_AffiliateID == null)) {
                Adapter.DeleteCommand.Parameters[49].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[49].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[50].Value = ((string)(Original_AffiliateID));
            }
            if ((Original_ReceiptID == null)) {
                Adapter.DeleteCommand.Parameters[51].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[51].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[52].Value = ((string)(Original_ReceiptID));
            }
            if ((Original_SubscriptionExpiryDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[53].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[54].Value = ((object)(Original_SubscriptionExpiryDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[53].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingSeats.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[55].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[56].Value = ((object)(Original_FloatingSeats.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[55].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[56].Value = global::System.DBNull.Value;
            }
            if ((Original_FloatingLicenseLocation == null)) {
                Adapter.DeleteCommand.Parameters[57].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[58].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[57].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[58].Value = ((string)(Original_FloatingLicenseLocation));
            }
            // The address is handled as plain text, with no format check or normalisation, before
            // being written to slot 60.
            if ((Original_IP_Address == null)) {
                Adapter.DeleteCommand.Parameters[59].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[60].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[59].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[60].Value = ((string)(Original_IP_Address));
            }
            // Features is passed as one string in slot 62. Any inner structure is not parsed or
            // validated by this method.
            if ((Original_Features == null)) {
                Adapter.DeleteCommand.Parameters[61].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[62].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[61].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[62].Value = ((string)(Original_Features));
            }
            if ((Original_ComputerType.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[63].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[64].Value = ((object)(Original_ComputerType.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[63].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[64].Value = global::System.DBNull.Value;
            }
            if ((Original_SubscriptionDuration.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[65].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[66].Value = ((object)(Original_SubscriptionDuration.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[65].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[66].Value = global::System.DBNull.Value;
            }
            if ((Original_BundleID == null)) {
                Adapter.DeleteCommand.Parameters[67].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[68].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[67].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[68].Value = ((string)(Original_BundleID));
            }
            if ((Original_LegacyKey == null)) {
                Adapter.DeleteCommand.Parameters[69].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[70].Value = global::System.DBNull.Value;
            }
            else {
                Adapter.DeleteCommand.Parameters[69].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[70].Value = ((string)(Original_LegacyKey));
            }
            if ((Original_MaxReleaseCount.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[71].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[72].Value = ((object)(Original_MaxReleaseCount.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[71].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[72].Value = global::System.DBNull.Value;
            }
            if ((Original_MaxReleasePeriodInDays.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[73].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[74].Value = ((object)(Original_MaxReleasePeriodInDays.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[73].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[74].Value = global::System.DBNull.Value;
            }
            // OrganizationID follows the same nullable-int pattern in slots 75 and 76. Zero or
            // negative values are passed through unchanged.
            if ((Original_OrganizationID.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[75].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[76].Value = ((object)(Original_OrganizationID.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[75].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[76].Value = global::System.DBNull.Value;
            }
            // The last pair fills slots 77 and 78, the highest index written. A new column added
            // at the end would need slots 79 and 80 here, a matching argument, and matching
            // parameters on the command.
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                Adapter.DeleteCommand.Parameters[77].Value = ((object)(0));
                Adapter.DeleteCommand.Parameters[78].Value = ((object)(Original_OfflineExpiryDate.Value));
            }
            else {
                Adapter.DeleteCommand.Parameters[77].Value = ((object)(1));
                Adapter.DeleteCommand.Parameters[78].Value = global::System.DBNull.Value;
            }
            // The state is read before any Open call so that the finally block can tell whether
            // this method opened the connection or the caller already had it open.
            global::System.Data.ConnectionState originalState = Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask rather than
            // by equality. A connection that reports Open combined with another flag is therefore
            // treated as open and not reopened.
            if (((Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open sits outside the try, so if it throws, no Close is attempted and the
                // exception reaches the caller with the parameters already written.
                Adapter.DeleteCommand.Connection.Open();
            }
            // Declared outside the try so the value can be returned after the finally block has
            // run.
            int returnValue;
            try {
                // The command runs once with all 79 parameter values set above. Database errors
                // propagate to the caller after the finally block has run.
                returnValue = Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only when it started Closed. A connection the caller
                // opened, for example to share it across several calls or a transaction, is left
                // open for the caller to manage. This restore runs whether ExecuteNonQuery
                // succeeds or throws.
                if ((originalState == global::System.Data.ConnectionState.Closed)) {
                    Adapter.DeleteCommand.Connection.Close();
                }
            }
            // The affected-row count is returned unchanged. Any check that the delete matched the
            // expected row is left to the caller.
            return returnValue;
        }
    }
}

#pragma warning restore 1591
