/*
 * Each public method runs one update command picked by a fixed slot in the adapter's
 * CommandCollection, from slot 56 to slot 67, with one slot per method. The method copies its
 * arguments into that command's parameters by position, sending a null string or an empty nullable
 * as DBNull.Value, and then runs the command with ExecuteNonQuery. Before running, a method opens
 * the command's connection only if it is not already open. Afterwards it closes the connection
 * only if it was Closed before the call, so a caller that opens the connection first keeps it open
 * across several calls. The methods share only the command collection and the connections those
 * commands carry, and none of them needs another to run first. Each returns the count that
 * ExecuteNonQuery reports.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Runs command 56 with 18 positional parameters: the seventeen values from ActivationKey
        /// through FloatingSeats at positions 0 to 16, in argument order, then
        /// Original_ActivationKey at position 17. ActivationKey and Original_ActivationKey are
        /// bound independently, so the caller decides whether they differ. No argument means "leave
        /// as is": a null is sent as DBNull rather than left out, and what that does depends on the
        /// command's own text. Being virtual, the method can be overridden to change or wrap this
        /// binding.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationKey(string ActivationKey, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> LastAccessedDate, string Comment, global::System.Nullable<long> OrderStatus, string Features, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> SubscriptionDuration, string UserData1, global::System.Nullable<long> LicenseModel, global::System.Nullable<bool> Disabled, string AffiliateID, global::System.Nullable<int> FloatingSeats, string Original_ActivationKey) {
            // The hard-coded index 56 ties this method to one command. If the collection is
            // reordered, these values go to a different statement, or the call fails with an
            // out-of-range index when that command has fewer than 18 parameters.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[56];
            // A null string becomes DBNull.Value because ADO.NET treats a null parameter Value as
            // "no value supplied". DBNull is how a database NULL is sent.
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // Nullable value types are tested with HasValue. For example, ProductID = 5 puts the
            // int 5 at position 1, and ProductID = null puts DBNull at position 1.
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            // MajorVersion and MinorVersion go to positions 2 and 3 as strings, passed through
            // without any parsing or checks.
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(MinorVersion));
            }
            // DateTime values are passed through unchanged, and no time-zone or Kind conversion
            // happens here. The caller decides whether LastAccessedDate is local or UTC time.
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // Comment at position 5 is sent exactly as given, with no trimming or length check in
            // this method.
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(Comment));
            }
            // OrderStatus is a long, unlike the int fields around it, and is bound at position 6.
            // LicenseModel at position 13 is also a long.
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            // Features at position 7 is sent as one string, and any inner structure it has is not
            // examined here.
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((string)(Features));
            }
            // NumLicenses (position 8) and AvailableLicenses (position 9) are bound separately
            // with no check between them. A caller may pass an AvailableLicenses larger than
            // NumLicenses, or a negative value, and it is sent as is.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = global::System.DBNull.Value;
            }
            // SubscriptionExpiryDate (position 10) and SubscriptionDuration (position 11) are
            // independent arguments. Nothing here derives one from the other, so the caller must
            // keep them consistent.
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = global::System.DBNull.Value;
            }
            // UserData1 at position 12 follows the same null-to-DBNull rule as the other strings.
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((string)(UserData1));
            }
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = global::System.DBNull.Value;
            }
            // Disabled = null sends DBNull, not false, so a caller that means "enabled" must pass
            // false explicitly.
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // AffiliateID (position 15) and FloatingSeats (position 16) are the last column values
            // before the key.
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = ((string)(AffiliateID));
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = global::System.DBNull.Value;
            }
            // OleDb binds parameters by position, not by name, so the key must stay at index 17 to
            // match the last placeholder in command 56's text.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = ((string)(Original_ActivationKey));
            }
            // The state is saved before any Open call so the finally block can tell whether this
            // method or the caller opened the connection.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // ConnectionState is a flags enum, so an open connection may also carry bits such as
            // Executing or Fetching. Testing the Open bit, rather than comparing for equality,
            // avoids calling Open on a connection that is already open, which would throw
            // InvalidOperationException.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the statement changed. A result of 0
                // means the call succeeded but nothing was updated, which callers have to check
                // for themselves.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Only an earlier state of exactly Closed is restored. If the caller had the
                // connection Open, it stays open, so several updates can run on one open
                // connection without reconnecting each time.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This line is reached only when ExecuteNonQuery succeeded. If it throws, the finally
            // block still runs, and the exception goes to the caller with no value returned.
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 57 with four positional parameters: ActivationCount at 0, ActivationDate at
        /// 1, LastAccessedDate at 2 and Original_ActivationKey at 3. The count is written exactly
        /// as passed, so any increment happens in the caller. For example, a caller that read 2 and
        /// passes 3 sends 3 to position 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationTimestampForMAK(global::System.Nullable<int> ActivationCount, global::System.Nullable<System.DateTime> ActivationDate, global::System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            // Slot 57 is the command this method depends on, and its parameter list must have
            // these four entries in this order.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[57];
            // A null ActivationCount sends DBNull, not 0, so passing null does not reset the count
            // to zero.
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // ActivationDate and LastAccessedDate are separate arguments. The caller may pass the
            // same instant for both, or leave one null to send DBNull.
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // The key is bound last, at position 3, which here is the final placeholder.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(Original_ActivationKey));
            }
            // The open-if-needed and close-if-it-was-closed handling works the same way as in
            // UpdateActivationKey.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The affected-row count is returned unchanged, so 0 tells the caller that the
                // statement updated nothing.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 58 with seven positional parameters. The first three match
        /// UpdateActivationTimestampForMAK (count, activation date, last accessed date). Then come
        /// IP_Address at 3, ClientVersion at 4, ComputerName at 5 and Original_ActivationKey at 6.
        /// Because the key sits at 6 here but at 3 in the MAK method, the two methods cannot share
        /// one binding routine without changing the index.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationTimestampForSAK(global::System.Nullable<int> ActivationCount, global::System.Nullable<System.DateTime> ActivationDate, global::System.Nullable<System.DateTime> LastAccessedDate, string IP_Address, string ClientVersion, string ComputerName, string Original_ActivationKey) {
            // Slot 58 must hold a command whose seven parameters follow the order listed above.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[58];
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // IP_Address, ClientVersion and ComputerName are sent as plain strings, with no format
            // or length check in this method. Each null becomes DBNull.
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(IP_Address));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(ClientVersion));
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(ComputerName));
            }
            // The key moves to position 6 here, after the three extra string values.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((string)(Original_ActivationKey));
            }
            // The saved state decides in the finally block whether this call closes the connection
            // again.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The returned count is the rows changed. An exception from the database goes to
                // the caller after the connection is closed, if it was closed before the call.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 59 with two positional parameters: AvailableLicenses at 0 and
        /// Original_ActivationKey at 1. The value is written as given, with no comparison to any
        /// total and no check for negative numbers. For example, a caller that computes 3 - 1 must
        /// pass 2 itself.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAvailableLicenses(global::System.Nullable<int> AvailableLicenses, string Original_ActivationKey) {
            // Slot 59 is the command for this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[59];
            // A null AvailableLicenses sends DBNull, not zero.
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(Original_ActivationKey));
            }
            // Connection handling matches the other methods: open only when the Open bit is clear,
            // and close afterwards only if it was Closed before.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // A result of 0 means no row was changed by this call.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 60 with four positional parameters: ComputerKey at 0, ActivationDate at 1,
        /// LastAccessedDate at 2 and Original_ActivationKey at 3. The ComputerKey string is sent
        /// exactly as given, and a null sends DBNull.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerKey(string ComputerKey, global::System.Nullable<System.DateTime> ActivationDate, global::System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            // Slot 60 must list its parameters in the order above.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[60];
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(ComputerKey));
            }
            // The two dates are bound independently, and the caller chooses their values and their
            // time zone.
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(Original_ActivationKey));
            }
            // The state is saved first so that a connection the caller opened is not closed here.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The caller receives the affected-row count and should treat 0 as "nothing
                // updated".
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 61 with three positional parameters: ComputerName at 0, LastAccessedDate at
        /// 1 and Original_ActivationKey at 2.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerName(string ComputerName, global::System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            // Slot 61 is the command for this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[61];
            // A null ComputerName sends DBNull, and an empty string is sent as it is.
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(ComputerName));
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(Original_ActivationKey));
            }
            // The close-if-it-was-closed handling works as in the other methods.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The returned value is the rows changed by this one statement.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 62 with two positional parameters, UserID at 0 and Original_UserID at 1. It
        /// is the only method here that takes no activation key, and both of its values are
        /// nullable ints.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateCustomer(global::System.Nullable<int> UserID, global::System.Nullable<int> Original_UserID) {
            // Slot 62 is the command for this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[62];
            // A null UserID sends DBNull at position 0, and an int is sent as is.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // Original_UserID is bound last, at position 1. If it is null, DBNull is sent there.
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(Original_UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            // Connection handling matches the other methods.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The count tells the caller how many rows the command changed. It can be more
                // than one, because nothing here limits the command to a single row.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 63 with two positional parameters: LastAccessedDate at 0 and
        /// Original_ActivationKey at 1. Several other methods here also bind LastAccessedDate, so
        /// this one is for callers that have nothing else to change.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(global::System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            // Slot 63 is the command for this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[63];
            // A null date sends DBNull rather than the current time, because no default is filled
            // in here.
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(Original_ActivationKey));
            }
            // The state is saved so that the finally block restores it only from Closed.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // A result of 0 means no row was changed.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 64 with three positional parameters: LastAccessedDate at 0, ClientVersion
        /// at 1 and Original_ActivationKey at 2.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLicenseFromAnalytics(global::System.Nullable<System.DateTime> LastAccessedDate, string ClientVersion, string Original_ActivationKey) {
            // Slot 64 is the command for this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[64];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // ClientVersion is sent as a plain string, and a null sends DBNull.
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(ClientVersion));
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(Original_ActivationKey));
            }
            // Connection handling matches the other methods.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The affected-row count goes straight back to the caller.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 65 with three positional parameters: LastAccessedDate at 0,
        /// MaintenanceRenewalDate at 1 and Original_ActivationKey at 2.
        /// UpdateMaintenancePlanAndReceipt binds the same first two values but adds ReceiptID at 2,
        /// which moves the key to 3.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMaintenancePlan(global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<System.DateTime> MaintenanceRenewalDate, string Original_ActivationKey) {
            // Slot 65 is the command for this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[65];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // The renewal date is sent exactly as passed. Nothing here computes it from
            // LastAccessedDate or from any plan length.
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(Original_ActivationKey));
            }
            // The state is captured before opening, as in the other methods.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The caller should check for 0, which means the statement changed no rows.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 66 with four positional parameters: LastAccessedDate at 0,
        /// MaintenanceRenewalDate at 1, ReceiptID at 2 and Original_ActivationKey at 3. Apart from
        /// the ReceiptID string, it mirrors UpdateMaintenancePlan.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMaintenancePlanAndReceipt(global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<System.DateTime> MaintenanceRenewalDate, string ReceiptID, string Original_ActivationKey) {
            // Slot 66 is the command for this method, and its key placeholder must be the fourth
            // one.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[66];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            // ReceiptID is sent exactly as given, and a null sends DBNull at position 2.
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(ReceiptID));
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(Original_ActivationKey));
            }
            // Connection handling matches the other methods.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The return value is the rows changed, and an exception reaches the caller after
                // the connection state is restored.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs command 67 with two positional parameters: MaintenancePlanNotification at 0 and
        /// Original_ActivationKey at 1.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMaintenancePlanNotification(global::System.Nullable<bool> MaintenancePlanNotification, string Original_ActivationKey) {
            // Slot 67 is the highest slot used here, and it serves this method.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[67];
            // A null flag sends DBNull, not false, so a caller that wants the flag off must pass
            // false.
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(Original_ActivationKey));
            }
            // The open-if-needed and close-if-it-was-closed handling works as in the methods
            // above.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The affected-row count is returned, and 0 means no row took the new flag value.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
