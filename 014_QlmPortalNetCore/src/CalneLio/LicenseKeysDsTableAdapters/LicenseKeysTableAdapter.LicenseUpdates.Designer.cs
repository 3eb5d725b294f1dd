namespace CalneLio.LicenseKeysDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationKey(string ActivationKey, global::System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, global::System.Nullable<global::System.DateTime> LastAccessedDate, string Comment, global::System.Nullable<long> OrderStatus, string Features, global::System.Nullable<int> NumLicenses, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<global::System.DateTime> SubscriptionExpiryDate, global::System.Nullable<int> SubscriptionDuration, string UserData1, global::System.Nullable<long> LicenseModel, global::System.Nullable<bool> Disabled, string AffiliateID, global::System.Nullable<int> FloatingSeats, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(480)];
            if ((ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((string)(MinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            if ((Comment == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = ((string)(Comment));
            }
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = ((long)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            if ((Features == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(37)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(37)])).Value = ((string)(Features));
            }
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(26)])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(26)])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(142)])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(142)])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(141)])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(141)])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(147)])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(147)])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(119)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(119)])).Value = ((string)(UserData1));
            }
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(139)])).Value = ((long)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(139)])).Value = global::System.DBNull.Value;
            }
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(638)])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(638)])).Value = global::System.DBNull.Value;
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(271)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(271)])).Value = ((string)(AffiliateID));
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(705)])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(705)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(245)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(245)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationTimestampForMAK(global::System.Nullable<int> ActivationCount, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(53)];
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationTimestampForSAK(global::System.Nullable<int> ActivationCount, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, string IP_Address, string ClientVersion, string ComputerName, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(362)];
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((string)(IP_Address));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = ((string)(ClientVersion));
            }
            if ((ComputerName == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = ((string)(ComputerName));
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateAvailableLicenses(global::System.Nullable<int> AvailableLicenses, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(87)];
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerKey(string ComputerKey, global::System.Nullable<global::System.DateTime> ActivationDate, global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(21)];
            if ((ComputerKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ComputerKey));
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerName(string ComputerName, global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(64)];
            if ((ComputerName == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ComputerName));
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateCustomer(global::System.Nullable<int> UserID, global::System.Nullable<int> Original_UserID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(402)];
            if ((UserID.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((int)(Original_UserID.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(346)];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLicenseFromAnalytics(global::System.Nullable<global::System.DateTime> LastAccessedDate, string ClientVersion, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(407)];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(ClientVersion));
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMaintenancePlan(global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(35)];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMaintenancePlanAndReceipt(global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> MaintenanceRenewalDate, string ReceiptID, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(46)];
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(ReceiptID));
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMaintenancePlanNotification(global::System.Nullable<bool> MaintenancePlanNotification, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(441)];
            if ((MaintenancePlanNotification.HasValue == true)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.IDataParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if ((((int)command.Connection.State & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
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
