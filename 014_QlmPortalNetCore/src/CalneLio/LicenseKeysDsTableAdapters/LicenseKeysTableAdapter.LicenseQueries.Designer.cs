namespace CalneLio.LicenseKeysDsTableAdapters {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    
    
    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ActivateOneLicense(string ComputerKey, string ComputerID, string ComputerName, global::System.Nullable<int> ActivationCount, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<int> UserID, string AffiliateID, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> ActivationDate, string IP_Address, global::System.Nullable<int> ComputerType, string MajorVersion, string MinorVersion, string ClientVersion, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(1)];
            if ((ComputerKey == null)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(ComputerKey));
            }
            if ((ComputerID == null)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(ComputerID));
            }
            if ((ComputerName == null)) {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(ComputerName));
            }
            if ((ActivationCount.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(7)].Value = ((object)(ActivationCount.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(8)].Value = ((object)(AvailableLicenses.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            if ((UserID.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(6)].Value = ((object)(UserID.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            if ((AffiliateID == null)) {
                g.Parameters[IntPool.GetInt32(36)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(36)].Value = ((object)(AffiliateID));
            }
            if ((LastAccessedDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(37)].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(26)].Value = ((object)(ActivationDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                g.Parameters[IntPool.GetInt32(142)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(142)].Value = ((object)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(141)].Value = ((object)(ComputerType.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                g.Parameters[IntPool.GetInt32(147)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(147)].Value = ((object)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                g.Parameters[IntPool.GetInt32(119)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(119)].Value = ((object)(MinorVersion));
            }
            if ((ClientVersion == null)) {
                g.Parameters[IntPool.GetInt32(139)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(139)].Value = ((object)(ClientVersion));
            }
            if ((Original_ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(638)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(638)].Value = ((object)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ActivateOneLicenseWithUserData(string ComputerKey, string ComputerID, string ComputerName, global::System.Nullable<int> ActivationCount, global::System.Nullable<int> AvailableLicenses, global::System.Nullable<int> UserID, string UserData1, string AffiliateID, global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<global::System.DateTime> ActivationDate, string IP_Address, global::System.Nullable<int> ComputerType, string MajorVersion, string MinorVersion, string ClientVersion, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(4)];
            if ((ComputerKey == null)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(ComputerKey));
            }
            if ((ComputerID == null)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(ComputerID));
            }
            if ((ComputerName == null)) {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(ComputerName));
            }
            if ((ActivationCount.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(7)].Value = ((object)(ActivationCount.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(7)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(8)].Value = ((object)(AvailableLicenses.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            if ((UserID.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(6)].Value = ((object)(UserID.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                g.Parameters[IntPool.GetInt32(36)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(36)].Value = ((object)(UserData1));
            }
            if ((AffiliateID == null)) {
                g.Parameters[IntPool.GetInt32(37)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(37)].Value = ((object)(AffiliateID));
            }
            if ((LastAccessedDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(26)].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            if ((ActivationDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(142)].Value = ((object)(ActivationDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                g.Parameters[IntPool.GetInt32(141)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(141)].Value = ((object)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(147)].Value = ((object)(ComputerType.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(147)].Value = global::System.DBNull.Value;
            }
            if ((MajorVersion == null)) {
                g.Parameters[IntPool.GetInt32(119)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(119)].Value = ((object)(MajorVersion));
            }
            if ((MinorVersion == null)) {
                g.Parameters[IntPool.GetInt32(139)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(139)].Value = ((object)(MinorVersion));
            }
            if ((ClientVersion == null)) {
                g.Parameters[IntPool.GetInt32(638)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(638)].Value = ((object)(ClientVersion));
            }
            if ((Original_ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(271)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(271)].Value = ((object)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual global::System.Nullable<int> ActivationKeyExists(string ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(7)];
            if ((ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = g.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new global::System.Nullable<int>();
            }
            else {
                return new global::System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int AssociateUserToLicense(global::System.Nullable<int> UserID, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(8)];
            if ((UserID.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(UserID.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ClearActivation(global::System.Nullable<global::System.DateTime> LastAccessedDate, global::System.Nullable<int> AvailableLicenses, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(6)];
            if ((LastAccessedDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(AvailableLicenses.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ClearExpiryCriteria(global::System.Nullable<global::System.DateTime> LastAccessedDate, string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(36)];
            if ((LastAccessedDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ClearMaintenancePlan(global::System.Nullable<global::System.DateTime> LastAccessedDate, string ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(37)];
            if ((LastAccessedDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int DecrementReleaseCount(string Original_ActivationKey) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(26)];
            if ((Original_ActivationKey == null)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(Original_ActivationKey));
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(142)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual global::System.Nullable<int> GetCount() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(271)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = g.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new global::System.Nullable<int>();
            }
            else {
                return new global::System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual global::System.Nullable<int> GetFastCountSQL() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(148)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = g.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new global::System.Nullable<int>();
            }
            else {
                return new global::System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual global::System.Nullable<int> GetNonInstalledOrdersCount(global::System.Nullable<global::System.DateTime> MinOrderDate, global::System.Nullable<global::System.DateTime> MaxOrderDate, global::System.Nullable<long> LicenseModel) {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(327)];
            if ((MinOrderDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(0)].Value = ((object)(MinOrderDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            if ((MaxOrderDate.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(1)].Value = ((object)(MaxOrderDate.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            if ((LicenseModel.HasValue == true)) {
                g.Parameters[IntPool.GetInt32(4)].Value = ((object)(LicenseModel.Value));
            }
            else {
                g.Parameters[IntPool.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = g.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new global::System.Nullable<int>();
            }
            else {
                return new global::System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeActivationCount() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(502)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeAffiliateID() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(27)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeCreationDate() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(124)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int InitializeDisabled() {
            global::System.Data.OleDb.OleDbCommand g = this.CommandCollection[IntPool.GetInt32(168)];
            global::System.Data.ConnectionState previousConnectionState = g.Connection.State;
            if (((((int)g.Connection.State) & IntPool.GetInt32(1)) 
                        != IntPool.GetInt32(1))) {
                g.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = g.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    g.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
