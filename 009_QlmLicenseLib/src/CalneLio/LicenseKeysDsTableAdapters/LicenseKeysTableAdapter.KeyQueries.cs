/*
 * Runs seven fixed database commands, each taken by position from the adapter's shared
 * CommandCollection (slots 38 through 44) and executed with ExecuteNonQuery. Every method with
 * arguments first copies them into the command's parameters by numeric position, turning a null
 * string or an empty Nullable into DBNull.Value. Every method then opens the shared connection
 * only if it is not already open, and afterwards closes it only if it was closed before the call.
 * A caller can open the connection itself to run several of these methods on one connection
 * without reconnecting. Each method returns the affected-row count reported by ExecuteNonQuery.
 */
namespace CalneLio.LicenseKeysDsTableAdapters {
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        ///Update rows in [dbo].[LicenseKeys] matching the specified criteria.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeFeatures(string Features, string Original_ActivationKey) {
            // Slot 38 is fixed, so the command stored there must keep Features at parameter
            // position 0 and Original_ActivationKey at position 1. OleDb binds parameters by
            // position rather than by name, so every assignment below uses a numeric index. If the
            // command's parameter order changes, values would land on the wrong placeholders
            // without any error here.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[38];
            // A null Features string is stored as DBNull.Value, which is how ADO.NET marks a
            // database NULL; a plain C# null on an OleDbParameter is not treated as NULL. Only
            // null is mapped this way: an empty string is bound as an ordinary string.
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(Features));
            }
            // Original_ActivationKey goes to position 1 under the same null-to-DBNull rule. For
            // example, InitializeFeatures(null, "K") binds DBNull.Value at position 0 and "K" at
            // position 1.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(Original_ActivationKey));
            }
            // The state is captured before any Open call so that the finally block can restore the
            // caller's situation. ConnectionState is a flags enum, so the test below masks for the
            // Open bit instead of comparing the whole value for equality.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Open sits outside the try block. If it throws, the exception goes straight to
                // the caller and the finally block never runs, so there is no Close on a
                // connection that never opened.
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of rows the statement affected, so a result
                // of 0 means no row was changed. If the database call throws, the finally block
                // still runs, and then the exception propagates to the caller.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Closing depends on the state saved before Open, not on the current state. Trace:
                // closed on entry → opened → executed → closed again. Already Open on entry →
                // executed → left open for the caller. Without this check, a caller running
                // several adapter methods on one open connection would find it closed after the
                // first call.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // The row count is passed back unchanged; nothing here checks it or turns 0 into an
            // error.
            return returnValue;
        }
        
        /// <summary>
        ///Update rows in [dbo].[LicenseKeys] matching the specified criteria.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeOrderStatus() {
            // Slot 39 is executed with no parameter values assigned. Whatever values its parameter
            // collection already holds are used as they are, and this method only manages the
            // connection and runs the command.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[39];
            // This uses the same connection handling as InitializeFeatures: remember the prior
            // state, then open only when the Open flag is missing.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The count of changed rows is the only result. A caller that needs to know
                // whether anything changed must compare it against 0.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // A connection the caller had already opened stays open here even when
                // ExecuteNonQuery throws, because the close is tied to the state saved before the
                // call.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This returns the affected-row count exactly as ExecuteNonQuery reported it.
            return returnValue;
        }
        
        /// <summary>
        ///Insert a row into [dbo].[LicenseKeys].
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKey(string ActivationKey, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<System.DateTime> OrderDate, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<System.DateTime> CreationDate, string OrderID, global::System.Nullable<System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> FloatingSeats, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<int> OrderStatus, string Comment, global::System.Nullable<System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<int> LicenseModel, string Features, global::System.Nullable<bool> MaintenancePlanNotification, string Properties, string LegacyKey, global::System.Nullable<int> OrganizationID) {
            // Slot 40 expects 28 parameters, positions 0 through 27, in the same order as this
            // method's arguments. Adding, removing or reordering a value means changing the
            // command's parameter collection and these index assignments together. A mismatch
            // shifts every later value by one position.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[40];
            // ActivationKey is bound first, at position 0. A null key becomes DBNull.Value; an
            // empty string is passed through as it is.
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // Nullable value-type arguments use the reverse test from strings: HasValue selects
            // the unwrapped value, and an empty Nullable becomes DBNull.Value. For example, UserID
            // = 42 binds a boxed int 42, while UserID = null binds DBNull.Value.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // MajorVersion and MinorVersion, at positions 3 and 4, are strings, so no numeric
            // parsing or range check is done on them here.
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(MinorVersion));
            }
            // DateTime arguments are boxed as System.DateTime with no adjustment here. A missing
            // OrderDate is sent as NULL, not as DateTime.MinValue or any other default date.
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
            }
            // OrderID at position 8 is a string and follows the null-only mapping to DBNull.Value.
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((string)(OrderID));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = global::System.DBNull.Value;
            }
            // GenericLicense is boxed as bool. An empty Nullable becomes DBNull.Value rather than
            // false, so a caller that means false must pass false explicitly.
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // NumLicenses, FloatingSeats and AvailableLicenses (positions 11 to 13) are bound
            // exactly as given. No range check is done, so zero or negative counts reach the
            // command unchanged.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = global::System.DBNull.Value;
            }
            // Disabled at position 14 follows the same bool rule as GenericLicense: null is stored
            // as DBNull.Value, not as false.
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = ((string)(ReceiptID));
            }
            // OrderStatus is a Nullable<int> here and is boxed as int at position 18.
            // InsertActivationKeyEx1 boxes the same position as long, so the runtime type of the
            // parameter value differs between the two insert methods.
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[18])).Value = ((int)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[19])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[19])).Value = ((string)(Comment));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[20])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // SubscriptionDuration at position 21 is a plain int count. It is not derived from
            // SubscriptionExpiryDate or checked against it; the two are bound independently.
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[21])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[21])).Value = global::System.DBNull.Value;
            }
            // LicenseModel at position 22 is boxed as int. It is the second value whose type
            // differs from InsertActivationKeyEx1, which uses long.
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[22])).Value = ((int)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[22])).Value = global::System.DBNull.Value;
            }
            // Features at position 23, Properties at 25 and LegacyKey at 26 are strings bound
            // without any parsing or length check here.
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[23])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[23])).Value = ((string)(Features));
            }
            // MaintenancePlanNotification is boxed as bool at position 24, with null mapped to
            // DBNull.Value.
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[24])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[24])).Value = global::System.DBNull.Value;
            }
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[25])).Value = ((string)(Properties));
            }
            if ((LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[26])).Value = ((string)(LegacyKey));
            }
            // OrganizationID is the last parameter, at position 27. Its index must stay one below
            // the size of slot 40's parameter collection.
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[27])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[27])).Value = global::System.DBNull.Value;
            }
            // The connection is saved and opened the same way as in the update methods, so an
            // insert can share a connection the caller already opened.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The provider's affected-row count is returned as the method's result. If the
                // insert fails, for example on a constraint, an exception propagates instead of a
                // count.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // This closes only a connection that was closed on entry, so a caller's open
                // connection survives both success and failure.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This returns the affected-row count unchanged.
            return returnValue;
        }
        
        /// <summary>
        ///Insert a row into [dbo].[LicenseKeys].
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKeyEx1(string ActivationKey, global::System.Nullable<int> UserID, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<System.DateTime> OrderDate, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<System.DateTime> CreationDate, string OrderID, global::System.Nullable<System.DateTime> MaintenanceRenewalDate, global::System.Nullable<bool> GenericLicense, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> FloatingSeats, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<bool> Disabled, string UserData1, string AffiliateID, string ReceiptID, global::System.Nullable<long> OrderStatus, string Comment, global::System.Nullable<System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> SubscriptionDuration, global::System.Nullable<long> LicenseModel, string Features, global::System.Nullable<bool> MaintenancePlanNotification, string Properties, string LegacyKey, global::System.Nullable<int> OrganizationID, string IP_Address) {
            // Slot 41 takes 29 parameters: the same 28 as InsertActivationKey at the same
            // positions, plus IP_Address at position 28. Its parameter collection must therefore
            // hold one more entry than slot 40's.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[41];
            // ActivationKey again sits at position 0, with null mapped to DBNull.Value and any
            // other string, including an empty one, bound as it is.
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(ActivationKey));
            }
            // UserID and ProductID, at positions 1 and 2, are boxed as int when present and sent
            // as DBNull.Value when empty, exactly as in InsertActivationKey.
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(MinorVersion));
            }
            // The three date arguments (positions 5 to 7) are bound independently. For example,
            // passing CreationDate but leaving OrderDate empty binds a DateTime at 7 and
            // DBNull.Value at 5.
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((string)(OrderID));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = global::System.DBNull.Value;
            }
            // GenericLicense is bound as bool or DBNull.Value; there is no fallback to false.
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // The license counts at positions 11 to 13 are bound as given with no range check.
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = global::System.DBNull.Value;
            }
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = ((string)(ReceiptID));
            }
            // OrderStatus is a Nullable<long> here and is boxed as long. For example, OrderStatus
            // = 3 binds a boxed Int64 3, whereas InsertActivationKey would bind an Int32 at the
            // same position.
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[18])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[19])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[19])).Value = ((string)(Comment));
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[20])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // SubscriptionDuration stays a Nullable<int> boxed as int, unlike its long-typed
            // neighbours at positions 18 and 22.
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[21])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[21])).Value = global::System.DBNull.Value;
            }
            // LicenseModel is also widened to long here. It is the second of the two values whose
            // type differs from InsertActivationKey.
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[22])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[22])).Value = global::System.DBNull.Value;
            }
            // Features at position 23 is bound as a string, with null mapped to DBNull.Value.
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[23])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[23])).Value = ((string)(Features));
            }
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[24])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[24])).Value = global::System.DBNull.Value;
            }
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[25])).Value = ((string)(Properties));
            }
            if ((LegacyKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[26])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[26])).Value = ((string)(LegacyKey));
            }
            // OrganizationID keeps position 27, so every value shared with InsertActivationKey
            // sits at the same index in both methods.
            if ((OrganizationID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[27])).Value = ((int)(OrganizationID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[27])).Value = global::System.DBNull.Value;
            }
            // IP_Address is the one extra value, at position 28. It is a string bound without any
            // format check, and null becomes DBNull.Value.
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[28])).Value = ((string)(IP_Address));
            }
            // The connection handling matches the other methods: save the state, then open only
            // when the Open flag is not set.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The affected-row count from the provider becomes the result; a database error
                // propagates after the finally block.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was Closed on entry is closed again. Trace: Open on entry
                // → executed → still Open on return.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This returns the affected-row count unchanged.
            return returnValue;
        }
        
        /// <summary>
        ///Update rows in [dbo].[LicenseKeys] matching the specified criteria.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ReleaseLicenseKey(global::System.Nullable<System.DateTime> ReleaseDate, global::System.Nullable<int> ReleaseCount, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<int> AvailableLicenses, string Original_ActivationKey) {
            // Slot 42 takes five parameters: ReleaseDate at 0, ReleaseCount at 1, LastAccessedDate
            // at 2, AvailableLicenses at 3 and Original_ActivationKey at 4. The indexes below must
            // match that order in the command's parameter collection.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[42];
            // ReleaseDate is bound as a DateTime when present and as DBNull.Value when empty. No
            // default date is substituted.
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // ReleaseCount and AvailableLicenses are bound as the exact values passed in. This
            // method does no arithmetic on them, so any increment or decrement happens outside it.
            // For example, ReleaseCount = 2 binds 2, not the stored count plus one.
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            // LastAccessedDate is bound independently of ReleaseDate. Passing one without the
            // other sends NULL for the missing one.
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // AvailableLicenses at position 3 has no range check, so zero or negative numbers
            // reach the command as given.
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // Original_ActivationKey is bound last, at position 4. A null key becomes DBNull.Value
            // rather than raising an error here.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(Original_ActivationKey));
            }
            // This uses the same save-then-open pattern, so several release calls can run on a
            // connection the caller opened once.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The result is the number of rows the update affected. A 0 tells the caller that
                // no row was changed by this call.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Closing follows the saved entry state: it closes when the connection was Closed
                // on entry and leaves it untouched when it was already Open.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This returns the row count unchanged.
            return returnValue;
        }
        
        /// <summary>
        ///Update rows in [dbo].[LicenseKeys] matching the specified criteria.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ReleaseLicenseKeyInstance(global::System.Nullable<System.DateTime> ReleaseDate, global::System.Nullable<int> ReleaseCount, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<int> ActivationCount, string Original_ActivationKey) {
            // Slot 43 has the same five-parameter layout as ReleaseLicenseKey, except that
            // position 3 holds ActivationCount instead of AvailableLicenses. Passing a value meant
            // for the other method still binds without error, because only the position matters.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[43];
            // ReleaseDate is bound at position 0 as a DateTime, or as DBNull.Value when empty.
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // ReleaseCount at position 1 is bound as passed in, with no arithmetic applied.
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            // LastAccessedDate at position 2 follows the same Nullable rule and has no link to
            // ReleaseDate.
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // ActivationCount is bound as the caller's value. It is not incremented or decremented
            // here, and zero or negative values pass through unchanged.
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // Original_ActivationKey stays at position 4, and null is mapped to DBNull.Value.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(Original_ActivationKey));
            }
            // This saves the connection state before the conditional Open so the finally block can
            // tell whether this call opened it.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery reports how many rows changed; 0 means the update touched no
                // row.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // Only a connection that was closed on entry is closed here, and this still
                // happens when the command throws.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This returns the affected-row count unchanged.
            return returnValue;
        }
        
        /// <summary>
        ///Update rows in [dbo].[LicenseKeys] matching the specified criteria.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ReleaseMultipleActivationsLicenseKey(global::System.Nullable<System.DateTime> ReleaseDate, global::System.Nullable<int> ReleaseCount, global::System.Nullable<System.DateTime> LastAccessedDate, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<int> ActivationCount, string Original_ActivationKey) {
            // Slot 44 takes six parameters. AvailableLicenses and ActivationCount sit at positions
            // 3 and 4, which pushes Original_ActivationKey to position 5, one later than in the
            // two other release methods.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[44];
            // ReleaseDate is bound at position 0, with an empty Nullable sent as DBNull.Value.
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // ReleaseCount at position 1 is bound exactly as passed, with no adjustment here.
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            // LastAccessedDate at position 2 is bound independently of the other dates.
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // AvailableLicenses and ActivationCount are both bound as absolute values supplied by
            // the caller. For example, AvailableLicenses = 4 with ActivationCount = 1 binds 4 at
            // position 3 and 1 at position 4, with no check that they agree.
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // Original_ActivationKey is the last value, at position 5. Moving it back to position
            // 4 would overwrite the ActivationCount slot.
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(Original_ActivationKey));
            }
            // The same state capture and conditional Open are used here as in every other method
            // in this class.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The result is the number of rows the update affected. Database exceptions
                // propagate after the finally block runs.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // This closes the connection only when it was Closed before the call, so an
                // already-open connection stays open for the caller.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // This returns the affected-row count exactly as ExecuteNonQuery reported it.
            return returnValue;
        }
    }
}
#pragma warning restore 1591
