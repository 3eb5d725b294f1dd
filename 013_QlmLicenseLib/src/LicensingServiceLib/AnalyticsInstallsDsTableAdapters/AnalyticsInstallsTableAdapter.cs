#pragma warning disable 1591

namespace LicensingServiceLib.AnalyticsInstallsDsTableAdapters {
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Binds 59 positional parameters and runs UpdateCommand once, returning ExecuteNonQuery's
        /// count of affected rows. Positions 0 to 21 take the new values in declaration order, and
        /// positions 22 to 58 take the originals. Because binding is purely by index, the argument
        /// order must match UpdateCommand's parameter order exactly, and adding or reordering a
        /// column means shifting every later index. Adapter, its UpdateCommand and that command's
        /// Connection are all dereferenced, so they must already exist before the call.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, System.Nullable<System.DateTime> UninstallDate, System.Nullable<System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, System.Nullable<System.DateTime> DaysUsedUpdated, string Original_InstallID, string Original_IPAddress, string Original_IPAddress1, string Original_SoftwareVersion, string Original_SoftwareVersion1, string Original_OS, string Original_OS1, string Original_Country, string Original_Country1, bool Original_Trial, bool Original_Trial1, string Original_ComputerName, string Original_ComputerName1, System.Nullable<System.DateTime> Original_InstalledDate, System.Nullable<System.DateTime> Original_InstalledDate1, System.Nullable<System.DateTime> Original_UninstallDate, System.Nullable<System.DateTime> Original_UninstallDate1, System.Nullable<System.DateTime> Original_ExpiryDate, System.Nullable<System.DateTime> Original_ExpiryDate1, string Original_ActivationKey, string Original_ActivationKey1, string Original_ComputerID, string Original_ComputerID1, string Original_ComputerKey, string Original_ComputerKey1, string Original_ProductMajorVersion, string Original_ProductMajorVersion1, string Original_ProductMinorVersion, string Original_ProductMinorVersion1, string Original_ProductName, string Original_ProductName1, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<System.DateTime> Original_LastAccessedDate1, System.Nullable<int> Original_DaysUsed, System.Nullable<int> Original_DaysUsed1, System.Nullable<System.DateTime> Original_DaysUsedUpdated, System.Nullable<System.DateTime> Original_DaysUsedUpdated1) {
            // InstallID is the only new value that may not be null. It is checked first, so a null
            // key throws ArgumentNullException before any parameter is assigned, whereas every
            // other null string becomes DBNull.
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[0].Value = ((string)(InstallID));
            }
            // Each nullable string follows the same pattern: null maps to DBNull.Value, which is
            // how ADO.NET parameters carry SQL NULL, and any other string, including an empty one,
            // is passed unchanged. For example, a null IPAddress sets Parameters[1] to DBNull,
            // while "" stays an empty string.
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
            // Trial is a non-nullable bool, so it has no null branch and this method can never set
            // that column to NULL; false is written as false.
            this.Adapter.UpdateCommand.Parameters[5].Value = ((bool)(Trial));
            if ((ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((string)(ComputerName));
            }
            // Nullable dates test HasValue instead of comparing with null. An InstalledDate with
            // no value writes DBNull to position 7; otherwise the unwrapped DateTime is stored.
            // The branch order is the reverse of the string checks, but the effect is the same.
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
            // ActivationKey, ComputerID and ComputerKey at positions 10 to 12 are stored exactly
            // as given, with no trimming or format check, so any normalisation must happen before
            // this call.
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
            // ProductMajorVersion and ProductMinorVersion are taken as strings and written as text
            // at positions 13 and 14; null becomes DBNull like the other strings.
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
            // DaysUsed is the only integer among the new values. An empty Nullable<int> becomes
            // DBNull rather than 0, so a missing count stays distinct from a count of zero.
            if ((DaysUsed.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((int)(DaysUsed.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            // The three custom data fields at positions 18 to 20 are free strings with the same
            // null-to-DBNull rule; their content is not inspected here.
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
            // DaysUsedUpdated closes the new-value block at position 21; index 22 starts the
            // original values.
            if ((DaysUsedUpdated.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((System.DateTime)(DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            // The original key, bound at position 22, is the second required argument. A null
            // throws ArgumentNullException even though parameters 0 to 21 have already been
            // assigned, and those values stay on the command object until the next call overwrites
            // them.
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((string)(Original_InstallID));
            }
            // From here, each original column other than InstallID takes two adjacent parameter
            // slots, filled from a pair of arguments such as Original_IPAddress at 23 and
            // Original_IPAddress1 at 24. This method binds each slot from its own argument and
            // never copies one into the other, so the caller supplies both; the command text
            // decides how each slot is used.
            if ((Original_IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((string)(Original_IPAddress));
            }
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
            // The original Trial pair is bound without a null branch, like the new Trial value, so
            // both slots at 31 and 32 always carry a boolean.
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
            // Original dates follow the HasValue rule slot by slot. For example, an
            // Original_InstalledDate with a value and an empty Original_InstalledDate1 store a
            // DateTime at 35 and DBNull at 36.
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
            // Original key-like strings are paired in the same way as the other originals, one
            // argument per slot, with null becoming DBNull in each slot independently.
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
            // Original_DaysUsed and Original_DaysUsed1 fill positions 55 and 56 as int or DBNull.
            // The DaysUsedUpdated pair after them ends the list at 58, giving 59 parameters in
            // all.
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
            // The connection state is recorded before any change, so the finally block can tell
            // whether this method opened the connection and must close it again.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // ConnectionState is a flags enum, so the test masks the Open bit rather than
            // comparing the whole value. A connection that is open and also executing or fetching
            // counts as open and is not reopened.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Opening here lets callers pass a closed connection. If Open throws, nothing has
                // executed, and the parameter values set above remain on the command.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            // ExecuteNonQuery returns the number of rows the statement affected, and that count
            // goes straight back to the caller, so a result of 0 means no row was changed. Any
            // database exception propagates after the finally block runs.
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed here only if it was exactly Closed before the call, and
                // this runs even when ExecuteNonQuery throws. A connection the caller had already
                // opened, for example to run several updates in a row, is left open for the caller
                // to manage.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            // The count is returned only after the connection handling completes, so the caller
            // receives it only when execution succeeded.
            return returnValue;
        }
        
        /// <summary>
        /// Overload for callers that do not change the key: it takes the same parameters as the
        /// first overload, minus the leading InstallID.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, System.Nullable<System.DateTime> UninstallDate, System.Nullable<System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, System.Nullable<System.DateTime> DaysUsedUpdated, string Original_InstallID, string Original_IPAddress, string Original_IPAddress1, string Original_SoftwareVersion, string Original_SoftwareVersion1, string Original_OS, string Original_OS1, string Original_Country, string Original_Country1, bool Original_Trial, bool Original_Trial1, string Original_ComputerName, string Original_ComputerName1, System.Nullable<System.DateTime> Original_InstalledDate, System.Nullable<System.DateTime> Original_InstalledDate1, System.Nullable<System.DateTime> Original_UninstallDate, System.Nullable<System.DateTime> Original_UninstallDate1, System.Nullable<System.DateTime> Original_ExpiryDate, System.Nullable<System.DateTime> Original_ExpiryDate1, string Original_ActivationKey, string Original_ActivationKey1, string Original_ComputerID, string Original_ComputerID1, string Original_ComputerKey, string Original_ComputerKey1, string Original_ProductMajorVersion, string Original_ProductMajorVersion1, string Original_ProductMinorVersion, string Original_ProductMinorVersion1, string Original_ProductName, string Original_ProductName1, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<System.DateTime> Original_LastAccessedDate1, System.Nullable<int> Original_DaysUsed, System.Nullable<int> Original_DaysUsed1, System.Nullable<System.DateTime> Original_DaysUsedUpdated, System.Nullable<System.DateTime> Original_DaysUsedUpdated1) {
            // Original_InstallID is passed twice, first as the new InstallID and again as the
            // original key, so the row keeps its key. A null Original_InstallID therefore throws
            // ArgumentNullException naming InstallID, because the first overload checks that
            // argument first.
            return this.Update(Original_InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, InstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated, Original_InstallID, Original_IPAddress, Original_IPAddress1, Original_SoftwareVersion, Original_SoftwareVersion1, Original_OS, Original_OS1, Original_Country, Original_Country1, Original_Trial, Original_Trial1, Original_ComputerName, Original_ComputerName1, Original_InstalledDate, Original_InstalledDate1, Original_UninstallDate, Original_UninstallDate1, Original_ExpiryDate, Original_ExpiryDate1, Original_ActivationKey, Original_ActivationKey1, Original_ComputerID, Original_ComputerID1, Original_ComputerKey, Original_ComputerKey1, Original_ProductMajorVersion, Original_ProductMajorVersion1, Original_ProductMinorVersion, Original_ProductMinorVersion1, Original_ProductName, Original_ProductName1, Original_LastAccessedDate, Original_LastAccessedDate1, Original_DaysUsed, Original_DaysUsed1, Original_DaysUsedUpdated, Original_DaysUsedUpdated1);
        }
    }
}

#pragma warning restore 1591
