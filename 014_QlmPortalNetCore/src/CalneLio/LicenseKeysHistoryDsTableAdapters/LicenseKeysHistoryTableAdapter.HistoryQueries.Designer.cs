namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(1)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteOneRecord(string ActivationKey, string ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(4)];
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(ComputerID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteRecordByID(int ID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(7)];
            ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((int)(ID));
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual System.Nullable<int> GetNumberOfReleases(string ActivationKey, System.Nullable<System.DateTime> ReleaseDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(6)];
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new System.Nullable<int>();
            }
            else {
                return new System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual System.Nullable<int> GetNumberOfReleasesPerActivationKey(string ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(36)];
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new System.Nullable<int>();
            }
            else {
                return new System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual System.Nullable<int> GetNumberOfReleasesPerClient(string ActivationKey, System.Nullable<System.DateTime> ReleaseDate, string ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(37)];
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(ComputerID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new System.Nullable<int>();
            }
            else {
                return new System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeActivationCount() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(147)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeAffiliateID() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(119)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeCreationDate() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(139)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeDisabled() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(638)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeOrderStatus() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(271)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKey(string ActivationKey, string ComputerKey, string ComputerID, System.Nullable<int> UserID, System.Nullable<System.DateTime> OrderDate, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<System.DateTime> CreationDate, System.Nullable<int> ActivationCount, string OrderID, string Comment, System.Nullable<System.DateTime> MaintenanceRenewalDate, System.Nullable<bool> GenericLicense, System.Nullable<int> ReleaseCount, System.Nullable<System.DateTime> ReleaseDate, System.Nullable<int> NumLicenses, System.Nullable<int> AvailableLicenses, string ComputerName, string ClientVersion, string UserData1, string AffiliateID, string ReceiptID, System.Nullable<int> OrderStatus, System.Nullable<int> ProductID, string MajorVersion, string MinorVersion, System.Nullable<bool> Disabled, System.Nullable<System.DateTime> SubscriptionExpiryDate, string IP_Address, System.Nullable<int> SubscriptionDuration, System.Nullable<int> LicenseModel, string Features, System.Nullable<int> FloatingSeats, string FloatingLicenseLocation, string Properties, System.Nullable<int> ComputerType, System.Nullable<System.DateTime> OfflineExpiryDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntPool.GetInt32(705)];
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(0)])).Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(1)])).Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(4)])).Value = ((string)(ComputerID));
            }
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = ((int)(UserID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(7)])).Value = global::System.DBNull.Value;
            }
            if ((OrderDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = ((System.DateTime)(OrderDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(8)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = ((System.DateTime)(ActivationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(6)])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = ((System.DateTime)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(36)])).Value = global::System.DBNull.Value;
            }
            if ((CreationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(37)])).Value = ((System.DateTime)(CreationDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(37)])).Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(26)])).Value = ((int)(ActivationCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(26)])).Value = global::System.DBNull.Value;
            }
            if ((OrderID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(142)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(142)])).Value = ((string)(OrderID));
            }
            if ((Comment == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(141)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(141)])).Value = ((string)(Comment));
            }
            if ((MaintenanceRenewalDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(147)])).Value = ((System.DateTime)(MaintenanceRenewalDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(147)])).Value = global::System.DBNull.Value;
            }
            if ((GenericLicense.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(119)])).Value = ((bool)(GenericLicense.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(119)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(139)])).Value = ((int)(ReleaseCount.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(139)])).Value = global::System.DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(638)])).Value = ((System.DateTime)(ReleaseDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(638)])).Value = global::System.DBNull.Value;
            }
            if ((NumLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(271)])).Value = ((int)(NumLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(271)])).Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(705)])).Value = ((int)(AvailableLicenses.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(705)])).Value = global::System.DBNull.Value;
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(245)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(245)])).Value = ((string)(ComputerName));
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(509)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(509)])).Value = ((string)(ClientVersion));
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(140)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(140)])).Value = ((string)(UserData1));
            }
            if ((AffiliateID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(148)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(148)])).Value = ((string)(AffiliateID));
            }
            if ((ReceiptID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(169)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(169)])).Value = ((string)(ReceiptID));
            }
            if ((OrderStatus.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(260)])).Value = ((int)(OrderStatus.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(260)])).Value = global::System.DBNull.Value;
            }
            if ((ProductID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(254)])).Value = ((int)(ProductID.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(254)])).Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(146)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(146)])).Value = ((string)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(25)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(25)])).Value = ((string)(MinorVersion));
            }
            if ((Disabled.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(170)])).Value = ((bool)(Disabled.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(170)])).Value = global::System.DBNull.Value;
            }
            if ((SubscriptionExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(327)])).Value = ((System.DateTime)(SubscriptionExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(327)])).Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(653)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(653)])).Value = ((string)(IP_Address));
            }
            if ((SubscriptionDuration.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(161)])).Value = ((int)(SubscriptionDuration.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(161)])).Value = global::System.DBNull.Value;
            }
            if ((LicenseModel.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(23)])).Value = ((int)(LicenseModel.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(23)])).Value = global::System.DBNull.Value;
            }
            if ((Features == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(221)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(221)])).Value = ((string)(Features));
            }
            if ((FloatingSeats.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(29)])).Value = ((int)(FloatingSeats.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(29)])).Value = global::System.DBNull.Value;
            }
            if ((FloatingLicenseLocation == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(171)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(171)])).Value = ((string)(FloatingLicenseLocation));
            }
            if ((Properties == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(502)])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(502)])).Value = ((string)(Properties));
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(27)])).Value = ((int)(ComputerType.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(27)])).Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(124)])).Value = ((System.DateTime)(OfflineExpiryDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[IntPool.GetInt32(124)])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)command.Connection.State) & IntPool.GetInt32(1)) 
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
