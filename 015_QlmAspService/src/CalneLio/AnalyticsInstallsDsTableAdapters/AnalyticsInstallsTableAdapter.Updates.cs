/*
 * Sends one row's new column values, along with its previously read values, into the positional
 * parameters of the adapter's UpdateCommand, then runs that command directly against the database
 * and returns its affected-row count. It is one part of a partial table adapter class. The long
 * overload fills all 59 parameter slots in a fixed order and opens and closes the connection as
 * needed. The short overload takes no separate new key and forwards to the long one, reusing the
 * original key as the new key. Null strings and empty nullable values become DBNull, except the
 * two key arguments, which are rejected with ArgumentNullException.
 */
#pragma warning disable 1591

namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Fills UpdateCommand.Parameters strictly by index. Slots 0 to 21 take the 22 new column
        /// values, and slot 22 takes the original key. Slots 23 to 58 take the remaining original
        /// values in pairs, each column's two arguments landing in adjacent slots; for example,
        /// Original_OS goes to 27 and Original_OS1 to 28. CustomData1 to CustomData3 have new-value
        /// slots only, with no original counterparts. The command's parameter collection must be
        /// built in this same order, or values will land in the wrong columns. After all slots are
        /// set, the command runs once and its result is returned; the adapter's DataTable is not
        /// read or changed.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, global::System.Nullable<global::System.DateTime> InstalledDate, global::System.Nullable<global::System.DateTime> UninstallDate, global::System.Nullable<global::System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, global::System.Nullable<global::System.DateTime> DaysUsedUpdated, string Original_InstallID, string Original_IPAddress, string Original_IPAddress1, string Original_SoftwareVersion, string Original_SoftwareVersion1, string Original_OS, string Original_OS1, string Original_Country, string Original_Country1, bool Original_Trial, bool Original_Trial1, string Original_ComputerName, string Original_ComputerName1, global::System.Nullable<global::System.DateTime> Original_InstalledDate, global::System.Nullable<global::System.DateTime> Original_InstalledDate1, global::System.Nullable<global::System.DateTime> Original_UninstallDate, global::System.Nullable<global::System.DateTime> Original_UninstallDate1, global::System.Nullable<global::System.DateTime> Original_ExpiryDate, global::System.Nullable<global::System.DateTime> Original_ExpiryDate1, string Original_ActivationKey, string Original_ActivationKey1, string Original_ComputerID, string Original_ComputerID1, string Original_ComputerKey, string Original_ComputerKey1, string Original_ProductMajorVersion, string Original_ProductMajorVersion1, string Original_ProductMinorVersion, string Original_ProductMinorVersion1, string Original_ProductName, string Original_ProductName1, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate1, global::System.Nullable<int> Original_DaysUsed, global::System.Nullable<int> Original_DaysUsed1, global::System.Nullable<global::System.DateTime> Original_DaysUsedUpdated, global::System.Nullable<global::System.DateTime> Original_DaysUsedUpdated1) {
            // The new key is the one new value that refuses null. Because this check runs first, a
            // null key throws before any slot is written, so every parameter keeps whatever value
            // it held from a previous call.
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                // The cast only restates the parameter's declared type; the string itself is what
                // gets stored in slot 0.
                this.Adapter.UpdateCommand.Parameters[0].Value = ((string)(InstallID));
            }
            // The same pattern repeats for each nullable string below. A null reference is stored
            // as DBNull.Value, the ADO.NET marker for SQL NULL. An empty string is not null and is
            // sent as an empty string.
            if ((IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((string)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((string)(SoftwareVersion));
            }
            if ((OS == null)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((string)(OS));
            }
            if ((Country == null)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((string)(Country));
            }
            // Trial is a non-nullable bool, so slot 5 always gets true or false and can never hold
            // DBNull.
            this.Adapter.UpdateCommand.Parameters[5].Value = ((bool)(Trial));
            if ((ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((string)(ComputerName));
            }
            // For each nullable DateTime, HasValue chooses between the unwrapped value and DBNull.
            // For example, passing UninstallDate with no value sends NULL in slot 8, while a set
            // date is sent as that DateTime.
            if ((InstalledDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((System.DateTime)(InstalledDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((UninstallDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((System.DateTime)(UninstallDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((ExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((System.DateTime)(ExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((string)(ComputerKey));
            }
            if ((ProductMajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((string)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((string)(ProductMinorVersion));
            }
            if ((ProductName == null)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((string)(ProductName));
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            // DaysUsed is an int?, so a value of 0 has HasValue true and is sent as 0, which is
            // different from an empty value that sends NULL in slot 17.
            if ((DaysUsed.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((int)(DaysUsed.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((CustomData1 == null)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((string)(CustomData1));
            }
            if ((CustomData2 == null)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((string)(CustomData2));
            }
            if ((CustomData3 == null)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((string)(CustomData3));
            }
            // DaysUsedUpdated is the last new value and fills slot 21, the final slot before the
            // original-value block starts at 22.
            if ((DaysUsedUpdated.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((System.DateTime)(DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            // The original key also may not be null. By this point slots 0 to 21 already hold this
            // call's new values, so throwing here leaves them set on the shared command object.
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((string)(Original_InstallID));
            }
            // From here on, each original column has two arguments written to neighbouring slots.
            // They are converted independently, so a caller can pass different values to the pair,
            // or null to only one of them, and each slot gets its own value or DBNull.
            if ((Original_IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((string)(Original_IPAddress));
            }
            // Original_IPAddress1 fills slot 24, right after its partner in 23; every later pair
            // follows the same even-then-odd offset from slot 23.
            if ((Original_IPAddress1 == null)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((string)(Original_IPAddress1));
            }
            if ((Original_SoftwareVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((string)(Original_SoftwareVersion));
            }
            if ((Original_SoftwareVersion1 == null)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((string)(Original_SoftwareVersion1));
            }
            if ((Original_OS == null)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((string)(Original_OS));
            }
            if ((Original_OS1 == null)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((string)(Original_OS1));
            }
            if ((Original_Country == null)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((string)(Original_Country));
            }
            if ((Original_Country1 == null)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((string)(Original_Country1));
            }
            // The Trial originals are plain bools, so slots 31 and 32 are never DBNull. They are
            // the only original pair that cannot carry NULL.
            this.Adapter.UpdateCommand.Parameters[31].Value = ((bool)(Original_Trial));
            this.Adapter.UpdateCommand.Parameters[32].Value = ((bool)(Original_Trial1));
            if ((Original_ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ComputerName1 == null)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((string)(Original_ComputerName1));
            }
            // Original date pairs use the same HasValue test as the new dates. Slots 35 and 36
            // here are followed by UninstallDate in 37 and 38, and ExpiryDate in 39 and 40.
            if ((Original_InstalledDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((System.DateTime)(Original_InstalledDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((Original_InstalledDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((System.DateTime)(Original_InstalledDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((Original_UninstallDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((System.DateTime)(Original_UninstallDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((Original_UninstallDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((System.DateTime)(Original_UninstallDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((Original_ExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((System.DateTime)(Original_ExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((Original_ExpiryDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((System.DateTime)(Original_ExpiryDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            // The string pairs for ActivationKey, ComputerID, ComputerKey and the product fields
            // fill slots 41 through 52 in that order, two slots per column.
            if ((Original_ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ActivationKey1 == null)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((string)(Original_ActivationKey1));
            }
            if ((Original_ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((string)(Original_ComputerID));
            }
            if ((Original_ComputerID1 == null)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((string)(Original_ComputerID1));
            }
            if ((Original_ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerKey1 == null)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((string)(Original_ComputerKey1));
            }
            if ((Original_ProductMajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((string)(Original_ProductMajorVersion));
            }
            if ((Original_ProductMajorVersion1 == null)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((string)(Original_ProductMajorVersion1));
            }
            if ((Original_ProductMinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((string)(Original_ProductMinorVersion));
            }
            if ((Original_ProductMinorVersion1 == null)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((string)(Original_ProductMinorVersion1));
            }
            if ((Original_ProductName == null)) {
                this.Adapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((string)(Original_ProductName));
            }
            if ((Original_ProductName1 == null)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((string)(Original_ProductName1));
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[53].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((System.DateTime)(Original_LastAccessedDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            // The DaysUsed originals are int? values, so 0 is sent as 0 in slots 55 and 56, and
            // only an empty value becomes NULL.
            if ((Original_DaysUsed.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((int)(Original_DaysUsed.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[55].Value = global::System.DBNull.Value;
            }
            if ((Original_DaysUsed1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((int)(Original_DaysUsed1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = global::System.DBNull.Value;
            }
            // DaysUsedUpdated's pair takes slots 57 and 58, the last two of the 59 parameters. Any
            // parameter added to the command would need a matching slot and argument here.
            if ((Original_DaysUsedUpdated.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((System.DateTime)(Original_DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[57].Value = global::System.DBNull.Value;
            }
            if ((Original_DaysUsedUpdated1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((System.DateTime)(Original_DaysUsedUpdated1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = global::System.DBNull.Value;
            }
            // The state is captured before the connection is touched, because the finally block
            // later uses it to decide whether to close the connection again.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // ConnectionState is a flags enumeration, so this masks the Open bit instead of
            // testing for equality. Any state without that bit set leads to Open being called.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open is called outside the try block. If it throws, the finally block never runs
                // and no Close is attempted.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the provider's count of affected rows, which for an
                // UPDATE statement is the number of rows changed. A result of 0 raises no
                // exception here, so the caller must check for it.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was Closed before the call is closed again. A connection
                // the caller had already opened stays open, so several calls can share one open
                // connection. If the connection started Closed, it is opened above and closed
                // here, even when ExecuteNonQuery throws.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            // If ExecuteNonQuery throws, the exception passes through the finally block and this
            // line is never reached. When it is reached, returnValue always holds the command's
            // result.
            return returnValue;
        }
        
        /// <summary>
        /// This overload is for callers who keep the row's key unchanged. It has the same parameter
        /// list as the long one, minus the leading InstallID.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, global::System.Nullable<global::System.DateTime> InstalledDate, global::System.Nullable<global::System.DateTime> UninstallDate, global::System.Nullable<global::System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, global::System.Nullable<global::System.DateTime> DaysUsedUpdated, string Original_InstallID, string Original_IPAddress, string Original_IPAddress1, string Original_SoftwareVersion, string Original_SoftwareVersion1, string Original_OS, string Original_OS1, string Original_Country, string Original_Country1, bool Original_Trial, bool Original_Trial1, string Original_ComputerName, string Original_ComputerName1, global::System.Nullable<global::System.DateTime> Original_InstalledDate, global::System.Nullable<global::System.DateTime> Original_InstalledDate1, global::System.Nullable<global::System.DateTime> Original_UninstallDate, global::System.Nullable<global::System.DateTime> Original_UninstallDate1, global::System.Nullable<global::System.DateTime> Original_ExpiryDate, global::System.Nullable<global::System.DateTime> Original_ExpiryDate1, string Original_ActivationKey, string Original_ActivationKey1, string Original_ComputerID, string Original_ComputerID1, string Original_ComputerKey, string Original_ComputerKey1, string Original_ProductMajorVersion, string Original_ProductMajorVersion1, string Original_ProductMinorVersion, string Original_ProductMinorVersion1, string Original_ProductName, string Original_ProductName1, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate, global::System.Nullable<global::System.DateTime> Original_LastAccessedDate1, global::System.Nullable<int> Original_DaysUsed, global::System.Nullable<int> Original_DaysUsed1, global::System.Nullable<global::System.DateTime> Original_DaysUsedUpdated, global::System.Nullable<global::System.DateTime> Original_DaysUsedUpdated1) {
            // Original_InstallID is passed twice, first as the new key and then as the original
            // key. For example, a key of "A" ends up in both slot 0 and slot 22. If it is null,
            // the long overload's first check fires, so the ArgumentNullException names
            // "InstallID" rather than "Original_InstallID". All other arguments are forwarded
            // unchanged and in the same order, and the long overload's result is returned.
            return this.Update(Original_InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, InstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated, Original_InstallID, Original_IPAddress, Original_IPAddress1, Original_SoftwareVersion, Original_SoftwareVersion1, Original_OS, Original_OS1, Original_Country, Original_Country1, Original_Trial, Original_Trial1, Original_ComputerName, Original_ComputerName1, Original_InstalledDate, Original_InstalledDate1, Original_UninstallDate, Original_UninstallDate1, Original_ExpiryDate, Original_ExpiryDate1, Original_ActivationKey, Original_ActivationKey1, Original_ComputerID, Original_ComputerID1, Original_ComputerKey, Original_ComputerKey1, Original_ProductMajorVersion, Original_ProductMajorVersion1, Original_ProductMinorVersion, Original_ProductMinorVersion1, Original_ProductName, Original_ProductName1, Original_LastAccessedDate, Original_LastAccessedDate1, Original_DaysUsed, Original_DaysUsed1, Original_DaysUsedUpdated, Original_DaysUsedUpdated1);
        }
    }
}

#pragma warning restore 1591
