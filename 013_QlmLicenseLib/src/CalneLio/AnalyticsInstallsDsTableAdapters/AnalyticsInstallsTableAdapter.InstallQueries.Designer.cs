#pragma warning disable 1591

namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int AddInstall(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, global::System.Nullable<bool> Trial, string ComputerName, global::System.Nullable<global::System.DateTime> InstalledDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, global::System.Nullable<global::System.DateTime> LastAccessedDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(SoftwareVersion));
            }
            if ((OS == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(OS));
            }
            if ((Country == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(Country));
            }
            if ((Trial.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((object)(Trial.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((string)(ComputerName));
            }
            if ((InstalledDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((object)(InstalledDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((string)(ComputerKey));
            }
            if ((ProductName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((string)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((string)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((string)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((object)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((object)(global::System.DBNull.Value));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int AddInstallWithCustomData(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, global::System.Nullable<bool> Trial, string ComputerName, global::System.Nullable<global::System.DateTime> InstalledDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, global::System.Nullable<global::System.DateTime> LastAccessedDate, string CustomData1, string CustomData2, string CustomData3) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((string)(SoftwareVersion));
            }
            if ((OS == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(OS));
            }
            if ((Country == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(Country));
            }
            if ((Trial.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((object)(Trial.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((string)(ComputerName));
            }
            if ((InstalledDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((object)(InstalledDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[8])).Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[9])).Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[10])).Value = ((string)(ComputerKey));
            }
            if ((ProductName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[11])).Value = ((string)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[12])).Value = ((string)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[13])).Value = ((string)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((object)(LastAccessedDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[14])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((CustomData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[15])).Value = ((string)(CustomData1));
            }
            if ((CustomData2 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[16])).Value = ((string)(CustomData2));
            }
            if ((CustomData3 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = ((object)(global::System.DBNull.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[17])).Value = ((string)(CustomData3));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual global::System.Nullable<int> CountInstallsByID(string InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[3];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(InstallID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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
                return new global::System.Nullable<int>();
            }
            else {
                return new global::System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[4];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteInstall(string InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[5];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(InstallID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteInstallByDate(global::System.Nullable<global::System.DateTime> InstalledDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[6];
            if ((InstalledDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((object)(InstalledDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((object)(global::System.DBNull.Value));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int RemoveInstall(global::System.Nullable<global::System.DateTime> UninstallDate, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[12];
            if ((UninstallDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((object)(UninstallDate.Value));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(Original_InstallID));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int StripDashesFromActivationKey() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[13];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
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

#pragma warning restore 1591
