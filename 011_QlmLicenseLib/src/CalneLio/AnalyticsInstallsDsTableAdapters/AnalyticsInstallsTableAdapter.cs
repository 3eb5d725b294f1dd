#pragma warning disable 1591

namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    
    
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Writes the days-used count and its timestamp for the install matched by
        /// Original_InstallID, using command slot 14, and returns the affected-row count from
        /// ExecuteNonQuery. For example, DaysUsed = 30 with DaysUsedUpdated = null puts 30 in
        /// parameter 0 and DBNull in parameter 1, so the timestamp is sent as a database NULL
        /// rather than skipped.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateDaysUsed(global::System.Nullable<int> DaysUsed, global::System.Nullable<global::System.DateTime> DaysUsedUpdated, string Original_InstallID) {
            // The property is read once here; every parameter assignment and the execution below
            // go through this reference at index 14.
            global::System.Data.OleDb.OleDbCommand[] commandCollection = this.CommandCollection;
            // A nullable is unwrapped only when it has a value; otherwise DBNull.Value, the
            // ADO.NET marker for a database NULL, takes its place.
            if ((DaysUsed.HasValue == true)) {
                commandCollection[14].Parameters[0].Value = ((int)(DaysUsed.Value));
            }
            else {
                commandCollection[14].Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((DaysUsedUpdated.HasValue == true)) {
                commandCollection[14].Parameters[1].Value = ((System.DateTime)(DaysUsedUpdated.Value));
            }
            else {
                commandCollection[14].Parameters[1].Value = global::System.DBNull.Value;
            }
            // The key is checked only after parameters 0 and 1 are already set. A null key
            // therefore throws with those values left on the command, but before any connection is
            // opened or any query runs.
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                commandCollection[14].Parameters[2].Value = ((string)(Original_InstallID));
            }
            // The state is captured before opening so the finally block can restore it. A caller
            // who opened the connection beforehand keeps it open. One that started Closed gets it
            // closed again, even if the query throws.
            global::System.Data.ConnectionState previousConnectionState = commandCollection[14].Connection.State;
            // This is a flag test. Only the Open bit matters, so a state that combines Open with
            // another flag counts as already open and Open() is not called again.
            if (((commandCollection[14].Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                commandCollection[14].Connection.Open();
            }
            int returnValue;
            try {
                // If ExecuteNonQuery throws, the finally block still runs and the exception
                // reaches the caller with no return value.
                returnValue = commandCollection[14].ExecuteNonQuery();
            }
            finally {
                // Only an exact Closed starting state leads to Close. A connection the caller had
                // open stays open for the caller's further use.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    commandCollection[14].Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Rewrites the descriptive fields of one install through command slot 15. The twelve
        /// strings and the Trial flag fill parameters 0 to 12, and the key goes into parameter 13.
        /// Each string may be null and is then sent as DBNull, while Trial is a plain bool and is
        /// always sent as true or false.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateInstall(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand[] commandCollection = this.CommandCollection;
            // Each parameter index equals the argument's position in the signature. Values are
            // placed by index, not by name, so reordering either the arguments or the command's
            // parameter list without the other would put values in the wrong columns.
            if ((IPAddress == null)) {
                commandCollection[15].Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[0].Value = ((string)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                commandCollection[15].Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[1].Value = ((string)(SoftwareVersion));
            }
            if ((OS == null)) {
                commandCollection[15].Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[2].Value = ((string)(OS));
            }
            if ((Country == null)) {
                commandCollection[15].Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[3].Value = ((string)(Country));
            }
            // There is no null branch, because a bool cannot be null. Parameter 4 therefore always
            // carries a real value and never DBNull.
            commandCollection[15].Parameters[4].Value = ((bool)(Trial));
            if ((ComputerName == null)) {
                commandCollection[15].Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[5].Value = ((string)(ComputerName));
            }
            if ((ActivationKey == null)) {
                commandCollection[15].Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[6].Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                commandCollection[15].Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[7].Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                commandCollection[15].Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[8].Value = ((string)(ComputerKey));
            }
            if ((ProductName == null)) {
                commandCollection[15].Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[9].Value = ((string)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                commandCollection[15].Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[10].Value = ((string)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                commandCollection[15].Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[15].Parameters[11].Value = ((string)(ProductMinorVersion));
            }
            // The date goes into index 12. An empty nullable sends NULL for the stored date
            // instead of leaving it out of the update.
            if ((LastAccessedDate.HasValue == true)) {
                commandCollection[15].Parameters[12].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                commandCollection[15].Parameters[12].Value = global::System.DBNull.Value;
            }
            // The key takes the last slot, 13. If it is null, the exception comes after all twelve
            // earlier slots have already been written on the command.
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                commandCollection[15].Parameters[13].Value = ((string)(Original_InstallID));
            }
            // Connection handling matches the days-used update: the connection is opened only when
            // the Open bit is clear, and Close runs in finally only if the starting state was
            // Closed.
            global::System.Data.ConnectionState previousConnectionState = commandCollection[15].Connection.State;
            if (((commandCollection[15].Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                commandCollection[15].Connection.Open();
            }
            int returnValue;
            try {
                returnValue = commandCollection[15].ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    commandCollection[15].Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Takes the same thirteen values as UpdateInstall in parameters 0 to 12 of command slot
        /// 16, adds six custom values in parameters 13 to 18, and moves the key to parameter 19.
        /// The twenty arguments map one-to-one onto twenty parameters in signature order, and the
        /// method returns the affected-row count.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateInstallWithCustomData(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, global::System.Nullable<global::System.DateTime> LastAccessedDate, string CustomData1, string CustomData1If, string CustomData2, string CustomData2If, string CustomData3, string CustomData3If, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand[] commandCollection = this.CommandCollection;
            if ((IPAddress == null)) {
                commandCollection[16].Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[0].Value = ((string)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                commandCollection[16].Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[1].Value = ((string)(SoftwareVersion));
            }
            if ((OS == null)) {
                commandCollection[16].Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[2].Value = ((string)(OS));
            }
            if ((Country == null)) {
                commandCollection[16].Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[3].Value = ((string)(Country));
            }
            // As in UpdateInstall, Trial is always assigned directly and cannot become DBNull.
            commandCollection[16].Parameters[4].Value = ((bool)(Trial));
            if ((ComputerName == null)) {
                commandCollection[16].Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[5].Value = ((string)(ComputerName));
            }
            if ((ActivationKey == null)) {
                commandCollection[16].Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[6].Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                commandCollection[16].Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[7].Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                commandCollection[16].Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[8].Value = ((string)(ComputerKey));
            }
            if ((ProductName == null)) {
                commandCollection[16].Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[9].Value = ((string)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                commandCollection[16].Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[10].Value = ((string)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                commandCollection[16].Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[11].Value = ((string)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                commandCollection[16].Parameters[12].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                commandCollection[16].Parameters[12].Value = global::System.DBNull.Value;
            }
            // Each custom value alternates with its If partner: CustomData1 at 13, CustomData1If
            // at 14, CustomData2 at 15, CustomData2If at 16, CustomData3 at 17 and CustomData3If
            // at 18. Each one is mapped to DBNull on its own, so CustomData2 = "x" with
            // CustomData2If = null sends "x" and NULL.
            if ((CustomData1 == null)) {
                commandCollection[16].Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[13].Value = ((string)(CustomData1));
            }
            if ((CustomData1If == null)) {
                commandCollection[16].Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[14].Value = ((string)(CustomData1If));
            }
            if ((CustomData2 == null)) {
                commandCollection[16].Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[15].Value = ((string)(CustomData2));
            }
            if ((CustomData2If == null)) {
                commandCollection[16].Parameters[16].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[16].Value = ((string)(CustomData2If));
            }
            if ((CustomData3 == null)) {
                commandCollection[16].Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[17].Value = ((string)(CustomData3));
            }
            if ((CustomData3If == null)) {
                commandCollection[16].Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                commandCollection[16].Parameters[18].Value = ((string)(CustomData3If));
            }
            // The key sits at index 19, after all the custom slots. Passing null throws before the
            // connection is touched.
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                commandCollection[16].Parameters[19].Value = ((string)(Original_InstallID));
            }
            // The open-if-needed and close-if-it-was-Closed handling is the same as in the other
            // updates, but applied to command slot 16's connection.
            global::System.Data.ConnectionState previousConnectionState = commandCollection[16].Connection.State;
            if (((commandCollection[16].Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                commandCollection[16].Connection.Open();
            }
            int returnValue;
            try {
                // The returned count comes directly from ExecuteNonQuery for this command and is
                // not checked or adjusted before it is returned.
                returnValue = commandCollection[16].ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    commandCollection[16].Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Sets only the last-accessed date, or NULL when the nullable is empty, for one install
        /// through command slot 17, and returns the count from ExecuteNonQuery. The date is
        /// parameter 0 and the key is parameter 1.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand[] commandCollection = this.CommandCollection;
            if ((LastAccessedDate.HasValue == true)) {
                commandCollection[17].Parameters[0].Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                commandCollection[17].Parameters[0].Value = global::System.DBNull.Value;
            }
            // A null key throws after the date has already been written to parameter 0, and before
            // any connection work happens.
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                commandCollection[17].Parameters[1].Value = ((string)(Original_InstallID));
            }
            // The state is captured before any open so the finally block can tell whether this
            // method or the caller owns the open connection.
            global::System.Data.ConnectionState previousConnectionState = commandCollection[17].Connection.State;
            if (((commandCollection[17].Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                commandCollection[17].Connection.Open();
            }
            int returnValue;
            try {
                returnValue = commandCollection[17].ExecuteNonQuery();
            }
            finally {
                // Closing here only undoes this method's own Open call. A connection that was open
                // on entry is left open for the caller.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    commandCollection[17].Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
