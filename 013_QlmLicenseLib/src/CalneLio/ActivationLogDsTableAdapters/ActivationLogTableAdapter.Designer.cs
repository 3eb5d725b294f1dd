namespace CalneLio.ActivationLogDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class ActivationLogTableAdapter : global::System.ComponentModel.Component {
        
        private global::System.Data.OleDb.OleDbDataAdapter _adapter;
        
        private global::System.Data.OleDb.OleDbConnection _connection;
        
        private global::System.Data.OleDb.OleDbTransaction _transaction;
        
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;
        
        private bool _clearBeforeFill;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public ActivationLogTableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
               if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public global::System.Data.OleDb.OleDbConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                this._connection = value;
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        internal global::System.Data.OleDb.OleDbTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
                this._transaction = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[i])).Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null))) {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.InsertCommand != null))) {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.UpdateCommand != null))) {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitAdapter() {
            this._adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "ActivationLog";
            tableMapping.ColumnMappings.Add("ID", "ID");
            tableMapping.ColumnMappings.Add("ActivationKey", "ActivationKey");
            tableMapping.ColumnMappings.Add("ComputerKey", "ComputerKey");
            tableMapping.ColumnMappings.Add("ComputerName", "ComputerName");
            tableMapping.ColumnMappings.Add("ComputerID", "ComputerID");
            tableMapping.ColumnMappings.Add("ActivationDate", "ActivationDate");
            tableMapping.ColumnMappings.Add("LastAccessedDate", "LastAccessedDate");
            tableMapping.ColumnMappings.Add("ActivationCount", "ActivationCount");
            tableMapping.ColumnMappings.Add("UserData1", "UserData1");
            tableMapping.ColumnMappings.Add("IP_Address", "IP_Address");
            tableMapping.ColumnMappings.Add("ComputerType", "ComputerType");
            tableMapping.ColumnMappings.Add("PrivacyConsent", "PrivacyConsent");
            tableMapping.ColumnMappings.Add("PrivacyConsentLastUpdate", "PrivacyConsentLastUpdate");
            tableMapping.ColumnMappings.Add("ClientVersion", "ClientVersion");
            tableMapping.ColumnMappings.Add("UserID", "UserID");
            tableMapping.ColumnMappings.Add("OfflineExpiryDate", "OfflineExpiryDate");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [ActivationLog] WHERE (([ID] = ?) AND ((? = 1 AND [ActivationKey] IS N" +
                "ULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([Comp" +
                "uterKey] = ?)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) " +
                "AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [Ac" +
                "tivationDate] IS NULL) OR ([ActivationDate] = ?)) AND ((? = 1 AND [LastAccessedD" +
                "ate] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [ActivationCount] IS " +
                "NULL) OR ([ActivationCount] = ?)) AND ((? = 1 AND [IP_Address] IS NULL) OR ([IP_" +
                "Address] = ?)) AND ((? = 1 AND [ComputerType] IS NULL) OR ([ComputerType] = ?)) " +
                "AND ((? = 1 AND [PrivacyConsent] IS NULL) OR ([PrivacyConsent] = ?)) AND ((? = 1" +
                " AND [PrivacyConsentLastUpdate] IS NULL) OR ([PrivacyConsentLastUpdate] = ?)) AN" +
                "D ((? = 1 AND [ClientVersion] IS NULL) OR ([ClientVersion] = ?)) AND ((? = 1 AND" +
                " [UserID] IS NULL) OR ([UserID] = ?)) AND ((? = 1 AND [OfflineExpiryDate] IS NUL" +
                "L) OR ([OfflineExpiryDate] = ?)))";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param0 = new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param0);
            global::System.Data.OleDb.OleDbParameter param1 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param1);
            global::System.Data.OleDb.OleDbParameter param2 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param2);
            global::System.Data.OleDb.OleDbParameter param3 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param3);
            global::System.Data.OleDb.OleDbParameter param4 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param4);
            global::System.Data.OleDb.OleDbParameter param5 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerName_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param5);
            global::System.Data.OleDb.OleDbParameter param6 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param6);
            global::System.Data.OleDb.OleDbParameter param7 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerID_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param7);
            global::System.Data.OleDb.OleDbParameter param8 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param8);
            global::System.Data.OleDb.OleDbParameter param9 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationDate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param9);
            global::System.Data.OleDb.OleDbParameter param10 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param10);
            global::System.Data.OleDb.OleDbParameter param11 = new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param11);
            global::System.Data.OleDb.OleDbParameter param12 = new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param12);
            global::System.Data.OleDb.OleDbParameter param13 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationCount_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param13);
            global::System.Data.OleDb.OleDbParameter param14 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param14);
            global::System.Data.OleDb.OleDbParameter param15 = new global::System.Data.OleDb.OleDbParameter("Original_IP_Address_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param15);
            global::System.Data.OleDb.OleDbParameter param16 = new global::System.Data.OleDb.OleDbParameter("Original_IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param16);
            global::System.Data.OleDb.OleDbParameter param17 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerType_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param17);
            global::System.Data.OleDb.OleDbParameter param18 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param18);
            global::System.Data.OleDb.OleDbParameter param19 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsent_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param19);
            global::System.Data.OleDb.OleDbParameter param20 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param20);
            global::System.Data.OleDb.OleDbParameter param21 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsentLastUpdate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param21);
            global::System.Data.OleDb.OleDbParameter param22 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param22);
            global::System.Data.OleDb.OleDbParameter param23 = new global::System.Data.OleDb.OleDbParameter("Original_ClientVersion_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param23);
            global::System.Data.OleDb.OleDbParameter param24 = new global::System.Data.OleDb.OleDbParameter("Original_ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param24);
            global::System.Data.OleDb.OleDbParameter param25 = new global::System.Data.OleDb.OleDbParameter("Original_UserID_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param25);
            global::System.Data.OleDb.OleDbParameter param26 = new global::System.Data.OleDb.OleDbParameter("Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param26);
            global::System.Data.OleDb.OleDbParameter param27 = new global::System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.DeleteCommand.Parameters.Add(param27);
            global::System.Data.OleDb.OleDbParameter param28 = new global::System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.DeleteCommand.Parameters.Add(param28);
            this._adapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = @"INSERT INTO [ActivationLog] ([ActivationKey], [ComputerKey], [ComputerName], [ComputerID], [ActivationDate], [LastAccessedDate], [ActivationCount], [UserData1], [IP_Address], [ComputerType], [PrivacyConsent], [PrivacyConsentLastUpdate], [ClientVersion], [UserID], [OfflineExpiryDate]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param29 = new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param29);
            global::System.Data.OleDb.OleDbParameter param30 = new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param30);
            global::System.Data.OleDb.OleDbParameter param31 = new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param31);
            global::System.Data.OleDb.OleDbParameter param32 = new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param32);
            global::System.Data.OleDb.OleDbParameter param33 = new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param33);
            global::System.Data.OleDb.OleDbParameter param34 = new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param34);
            global::System.Data.OleDb.OleDbParameter param35 = new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param35);
            global::System.Data.OleDb.OleDbParameter param36 = new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param36);
            global::System.Data.OleDb.OleDbParameter param37 = new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param37);
            global::System.Data.OleDb.OleDbParameter param38 = new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param38);
            global::System.Data.OleDb.OleDbParameter param39 = new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param39);
            global::System.Data.OleDb.OleDbParameter param40 = new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param40);
            global::System.Data.OleDb.OleDbParameter param41 = new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param41);
            global::System.Data.OleDb.OleDbParameter param42 = new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param42);
            global::System.Data.OleDb.OleDbParameter param43 = new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.InsertCommand.Parameters.Add(param43);
            this._adapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = @"UPDATE [ActivationLog] SET [ActivationKey] = ?, [ComputerKey] = ?, [ComputerName] = ?, [ComputerID] = ?, [ActivationDate] = ?, [LastAccessedDate] = ?, [ActivationCount] = ?, [UserData1] = ?, [IP_Address] = ?, [ComputerType] = ?, [PrivacyConsent] = ?, [PrivacyConsentLastUpdate] = ?, [ClientVersion] = ?, [UserID] = ?, [OfflineExpiryDate] = ? WHERE (([ID] = ?) AND ((? = 1 AND [ActivationKey] IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [ActivationDate] IS NULL) OR ([ActivationDate] = ?)) AND ((? = 1 AND [LastAccessedDate] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [ActivationCount] IS NULL) OR ([ActivationCount] = ?)) AND ((? = 1 AND [IP_Address] IS NULL) OR ([IP_Address] = ?)) AND ((? = 1 AND [ComputerType] IS NULL) OR ([ComputerType] = ?)) AND ((? = 1 AND [PrivacyConsent] IS NULL) OR ([PrivacyConsent] = ?)) AND ((? = 1 AND [PrivacyConsentLastUpdate] IS NULL) OR ([PrivacyConsentLastUpdate] = ?)) AND ((? = 1 AND [ClientVersion] IS NULL) OR ([ClientVersion] = ?)) AND ((? = 1 AND [UserID] IS NULL) OR ([UserID] = ?)) AND ((? = 1 AND [OfflineExpiryDate] IS NULL) OR ([OfflineExpiryDate] = ?)))";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param44 = new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param44);
            global::System.Data.OleDb.OleDbParameter param45 = new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param45);
            global::System.Data.OleDb.OleDbParameter param46 = new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param46);
            global::System.Data.OleDb.OleDbParameter param47 = new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param47);
            global::System.Data.OleDb.OleDbParameter param48 = new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param48);
            global::System.Data.OleDb.OleDbParameter param49 = new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param49);
            global::System.Data.OleDb.OleDbParameter param50 = new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param50);
            global::System.Data.OleDb.OleDbParameter param51 = new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param51);
            global::System.Data.OleDb.OleDbParameter param52 = new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param52);
            global::System.Data.OleDb.OleDbParameter param53 = new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param53);
            global::System.Data.OleDb.OleDbParameter param54 = new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param54);
            global::System.Data.OleDb.OleDbParameter param55 = new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param55);
            global::System.Data.OleDb.OleDbParameter param56 = new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param56);
            global::System.Data.OleDb.OleDbParameter param57 = new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param57);
            global::System.Data.OleDb.OleDbParameter param58 = new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param58);
            global::System.Data.OleDb.OleDbParameter param59 = new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param59);
            global::System.Data.OleDb.OleDbParameter param60 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param60);
            global::System.Data.OleDb.OleDbParameter param61 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param61);
            global::System.Data.OleDb.OleDbParameter param62 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param62);
            global::System.Data.OleDb.OleDbParameter param63 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param63);
            global::System.Data.OleDb.OleDbParameter param64 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerName_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param64);
            global::System.Data.OleDb.OleDbParameter param65 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param65);
            global::System.Data.OleDb.OleDbParameter param66 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerID_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param66);
            global::System.Data.OleDb.OleDbParameter param67 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param67);
            global::System.Data.OleDb.OleDbParameter param68 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationDate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param68);
            global::System.Data.OleDb.OleDbParameter param69 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param69);
            global::System.Data.OleDb.OleDbParameter param70 = new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param70);
            global::System.Data.OleDb.OleDbParameter param71 = new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param71);
            global::System.Data.OleDb.OleDbParameter param72 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationCount_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param72);
            global::System.Data.OleDb.OleDbParameter param73 = new global::System.Data.OleDb.OleDbParameter("Original_ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param73);
            global::System.Data.OleDb.OleDbParameter param74 = new global::System.Data.OleDb.OleDbParameter("Original_IP_Address_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param74);
            global::System.Data.OleDb.OleDbParameter param75 = new global::System.Data.OleDb.OleDbParameter("Original_IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param75);
            global::System.Data.OleDb.OleDbParameter param76 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerType_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param76);
            global::System.Data.OleDb.OleDbParameter param77 = new global::System.Data.OleDb.OleDbParameter("Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param77);
            global::System.Data.OleDb.OleDbParameter param78 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsent_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param78);
            global::System.Data.OleDb.OleDbParameter param79 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param79);
            global::System.Data.OleDb.OleDbParameter param80 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsentLastUpdate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param80);
            global::System.Data.OleDb.OleDbParameter param81 = new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param81);
            global::System.Data.OleDb.OleDbParameter param82 = new global::System.Data.OleDb.OleDbParameter("Original_ClientVersion_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param82);
            global::System.Data.OleDb.OleDbParameter param83 = new global::System.Data.OleDb.OleDbParameter("Original_ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param83);
            global::System.Data.OleDb.OleDbParameter param84 = new global::System.Data.OleDb.OleDbParameter("Original_UserID_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param84);
            global::System.Data.OleDb.OleDbParameter param85 = new global::System.Data.OleDb.OleDbParameter("Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param85);
            global::System.Data.OleDb.OleDbParameter param86 = new global::System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate_IsNull", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, true, null);
            this._adapter.UpdateCommand.Parameters.Add(param86);
            global::System.Data.OleDb.OleDbParameter param87 = new global::System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, false, null);
            this._adapter.UpdateCommand.Parameters.Add(param87);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitConnection() {
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            this._connection.ConnectionString = global::QlmAspService.Properties.Settings.Default.cnApp_CO_ACA;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[23];
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, L" +
                "astAccessedDate, ActivationCount, UserData1, IP_Address, ComputerType, PrivacyCo" +
                "nsent, PrivacyConsentLastUpdate, ClientVersion, UserID, OfflineExpiryDate FROM L" +
                "icenseKey";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = @"SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address, LEFT(ComputerName + \'\', 50) AS ComputerName50, LEFT(ComputerID + \'\', 51) AS ComputerID50, LEFT(ActivationKey + \'\', 51) AS ActivationKey50, LEFT(ComputerKey + \'\', 51) AS ComputerKey50, LEFT(IP_Address + \'\', 51) AS IP_Address50, LEFT(UserData1 + \'\', 255) AS UserData1_50 FROM ActivationLog ORDER BY COALESCE (ComputerID50, \'\'), COALESCE (ComputerKey50, \'\'), COALESCE (ActivationKey50, \'\'), COALESCE (ComputerName50, \'\')";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = "SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, L" +
                "astAccessedDate, ActivationCount, UserData1, IP_Address  \r\n                FRO" +
                "M ActivationLog\r\n                WHERE (ActivationKey = ?)\r\n                OR" +
                "DER BY ID ";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param88 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[2].Parameters.Add(param88);
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = "\r\n                SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, Act" +
                "ivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address \r\n        " +
                "        FROM ActivationLog\r\n                WHERE (ActivationKey + \'\' = ?) AN" +
                "D (ComputerID + \'\' = ?)\r\n                ORDER BY ID ";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param89 = new global::System.Data.OleDb.OleDbParameter("@ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[3].Parameters.Add(param89);
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = "\r\n                SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, Act" +
                "ivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address\r\n          " +
                "      FROM ActivationLog\r\n                WHERE (ComputerKey + \'\' = ?) AND (Co" +
                "mputerID + \'\' = ? OR ? = 1)\r\n                ORDER BY ID ";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param90 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[4].Parameters.Add(param90);
            global::System.Data.OleDb.OleDbParameter param91 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[4].Parameters.Add(param91);
            global::System.Data.OleDb.OleDbParameter param92 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[4].Parameters.Add(param92);
            global::System.Data.OleDb.OleDbParameter param93 = new global::System.Data.OleDb.OleDbParameter("@ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[4].Parameters.Add(param93);
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = @"
                SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address
                FROM ActivationLog
                WHERE (ActivationKey = ?) OR
                      (ActivationKey IS NULL AND ? IS NULL) OR
                      (LastAccessedDate + 0.003 < ?) AND (ComputerName IS NULL AND ? IS NULL) AND (ActivationKey = ?) OR
                      (LastAccessedDate + 0.003 < ?) AND (ComputerName IS NULL OR ComputerName = ?) AND (ActivationKey = ?)
                ORDER BY ActivationDate DESC";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param94 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[5].Parameters.Add(param94);
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = "\r\n                SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID,\r\n  " +
                "                     ActivationDate, LastAccessedDate, ActivationCount, UserData1" +
                ", IP_Address\r\n                FROM ActivationLog\r\n                WHERE (Activ" +
                "ationKey + \'\' = ?)\r\n                ORDER BY ActivationDate DESC";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param102 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[6].Parameters.Add(param102);
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            this._commandCollection[7].CommandText = "SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, L" +
                "astAccessedDate, ActivationCount, UserData1, IP_Address, ClientVersion  \r\n       " +
                "         FROM ActivationLog\r\n                WHERE (ComputerKey = ?) AND (Comp" +
                "uterID + \'\' = ? OR ? = 1)";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param103 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[7].Parameters.Add(param103);
            global::System.Data.OleDb.OleDbParameter param104 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[7].Parameters.Add(param104);
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = @"SELECT TOP 1 ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address, ClientVersion FROM ActivationLog WHERE (ActivationKey = ?) AND (ComputerID + '' = ? OR ? = 1) ORDER BY LastAccessedDate DESC";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param105 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[8].Parameters.Add(param105);
            global::System.Data.OleDb.OleDbParameter param106 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[8].Parameters.Add(param106);
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            this._commandCollection[9].CommandText = "SELECT ID, ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, L" +
                "astAccessedDate, ActivationCount, UserData1, IP_Address, ClientVersion  \r\n       " +
                "         FROM ActivationLog\r\n                WHERE (ActivationKey = ?) AND (Co" +
                "mputerID + \'\' = ? OR ? = 1) AND (ComputerKey = ? OR ? = 1)";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param107 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[9].Parameters.Add(param107);
            global::System.Data.OleDb.OleDbParameter param108 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[9].Parameters.Add(param108);
            global::System.Data.OleDb.OleDbParameter param109 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[9].Parameters.Add(param109);
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            this._commandCollection[10].CommandText = @"INSERT INTO ActivationLog(ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address, ComputerType, PrivacyConsent, PrivacyConsentLastUpdate, ClientVersion, UserID) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param110 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param110);
            global::System.Data.OleDb.OleDbParameter param111 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param111);
            global::System.Data.OleDb.OleDbParameter param112 = new global::System.Data.OleDb.OleDbParameter("@ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param112);
            global::System.Data.OleDb.OleDbParameter param113 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param113);
            global::System.Data.OleDb.OleDbParameter param114 = new global::System.Data.OleDb.OleDbParameter("@ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param114);
            global::System.Data.OleDb.OleDbParameter param115 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param115);
            global::System.Data.OleDb.OleDbParameter param116 = new global::System.Data.OleDb.OleDbParameter("@ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param116);
            global::System.Data.OleDb.OleDbParameter param118 = new global::System.Data.OleDb.OleDbParameter("@IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param118);
            global::System.Data.OleDb.OleDbParameter param119 = new global::System.Data.OleDb.OleDbParameter("@ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param119);
            global::System.Data.OleDb.OleDbParameter param120 = new global::System.Data.OleDb.OleDbParameter("@PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param120);
            global::System.Data.OleDb.OleDbParameter param121 = new global::System.Data.OleDb.OleDbParameter("@PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param121);
            global::System.Data.OleDb.OleDbParameter param122 = new global::System.Data.OleDb.OleDbParameter("@ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param122);
            global::System.Data.OleDb.OleDbParameter param123 = new global::System.Data.OleDb.OleDbParameter("@UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[10].Parameters.Add(param123);
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            this._commandCollection[11].CommandText = @"INSERT INTO ActivationLog(ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address, ComputerType, PrivacyConsent, PrivacyConsentLastUpdate, ClientVersion, UserID) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param124 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param124);
            global::System.Data.OleDb.OleDbParameter param125 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param125);
            global::System.Data.OleDb.OleDbParameter param126 = new global::System.Data.OleDb.OleDbParameter("@ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param126);
            global::System.Data.OleDb.OleDbParameter param127 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param127);
            global::System.Data.OleDb.OleDbParameter param128 = new global::System.Data.OleDb.OleDbParameter("@ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param128);
            global::System.Data.OleDb.OleDbParameter param129 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param129);
            global::System.Data.OleDb.OleDbParameter param130 = new global::System.Data.OleDb.OleDbParameter("@ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param130);
            global::System.Data.OleDb.OleDbParameter param131 = new global::System.Data.OleDb.OleDbParameter("@UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param131);
            global::System.Data.OleDb.OleDbParameter param132 = new global::System.Data.OleDb.OleDbParameter("@IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param132);
            global::System.Data.OleDb.OleDbParameter param133 = new global::System.Data.OleDb.OleDbParameter("@ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param133);
            global::System.Data.OleDb.OleDbParameter param134 = new global::System.Data.OleDb.OleDbParameter("@PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param134);
            global::System.Data.OleDb.OleDbParameter param135 = new global::System.Data.OleDb.OleDbParameter("@PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param135);
            global::System.Data.OleDb.OleDbParameter param136 = new global::System.Data.OleDb.OleDbParameter("@ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param136);
            global::System.Data.OleDb.OleDbParameter param137 = new global::System.Data.OleDb.OleDbParameter("@UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[11].Parameters.Add(param137);
            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            this._commandCollection[12].CommandText = "\r\n                DELETE FROM ActivationLog\r\n                WHERE (ActivationKey " +
                "= ?) AND (ComputerID = ?) AND (ComputerKey = ?)";
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param138 = new global::System.Data.OleDb.OleDbParameter("@ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[12].Parameters.Add(param138);
            global::System.Data.OleDb.OleDbParameter param139 = new global::System.Data.OleDb.OleDbParameter("@ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[12].Parameters.Add(param139);
            global::System.Data.OleDb.OleDbParameter param140 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[12].Parameters.Add(param140);
            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            this._commandCollection[13].CommandText = "UPDATE ActivationLog SET LastAccessedDate = ?, ActivationCount = ? WHERE (Activat" +
                "ionKey = ?) AND (ComputerID = ?) AND (ComputerKey = ?)";
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param141 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[13].Parameters.Add(param141);
            global::System.Data.OleDb.OleDbParameter param142 = new global::System.Data.OleDb.OleDbParameter("@ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[13].Parameters.Add(param142);
            global::System.Data.OleDb.OleDbParameter param143 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[13].Parameters.Add(param143);
            global::System.Data.OleDb.OleDbParameter param144 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[13].Parameters.Add(param144);
            global::System.Data.OleDb.OleDbParameter param145 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[13].Parameters.Add(param145);
            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            this._commandCollection[14].CommandText = "UPDATE ActivationLog SET OfflineExpiryDate = ?, LastAccessedDate = ? WHERE (Activ" +
                "ationKey = ?) AND (ComputerID = ?)";
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param146 = new global::System.Data.OleDb.OleDbParameter("@OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[14].Parameters.Add(param146);
            global::System.Data.OleDb.OleDbParameter param147 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[14].Parameters.Add(param147);
            global::System.Data.OleDb.OleDbParameter param148 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[14].Parameters.Add(param148);
            global::System.Data.OleDb.OleDbParameter param149 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[14].Parameters.Add(param149);
            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            this._commandCollection[15].CommandText = "UPDATE ActivationLog SET LastAccessedDate = ?, ClientVersion = ? WHERE (ActivationK" +
                "ey = ?) AND (ComputerKey = ?) AND (ComputerID = ?)";
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param150 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[15].Parameters.Add(param150);
            global::System.Data.OleDb.OleDbParameter param151 = new global::System.Data.OleDb.OleDbParameter("@ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[15].Parameters.Add(param151);
            global::System.Data.OleDb.OleDbParameter param152 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[15].Parameters.Add(param152);
            global::System.Data.OleDb.OleDbParameter param153 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[15].Parameters.Add(param153);
            global::System.Data.OleDb.OleDbParameter param154 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[15].Parameters.Add(param154);
            this._commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[16].Connection = this.Connection;
            this._commandCollection[16].CommandText = @"
                UPDATE ActivationLog
                SET LastAccessedDate = ?, ActivationCount = ?, ComputerKey = ?, UserData1 = ?, IP_Address = ?, ComputerType = ?, ClientVersion = ?, UserID = ?
                WHERE (ActivationKey = ?) AND (ComputerID = ?)";
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param155 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param155);
            global::System.Data.OleDb.OleDbParameter param156 = new global::System.Data.OleDb.OleDbParameter("@ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param156);
            global::System.Data.OleDb.OleDbParameter param157 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param157);
            global::System.Data.OleDb.OleDbParameter param158 = new global::System.Data.OleDb.OleDbParameter("@UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param158);
            global::System.Data.OleDb.OleDbParameter param159 = new global::System.Data.OleDb.OleDbParameter("@IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param159);
            global::System.Data.OleDb.OleDbParameter param160 = new global::System.Data.OleDb.OleDbParameter("@ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param160);
            global::System.Data.OleDb.OleDbParameter param161 = new global::System.Data.OleDb.OleDbParameter("@ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param161);
            global::System.Data.OleDb.OleDbParameter param162 = new global::System.Data.OleDb.OleDbParameter("@UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[16].Parameters.Add(param162);
            global::System.Data.OleDb.OleDbParameter param163 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[16].Parameters.Add(param163);
            global::System.Data.OleDb.OleDbParameter param164 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[16].Parameters.Add(param164);
            this._commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[17].Connection = this.Connection;
            this._commandCollection[17].CommandText = @"
                UPDATE ActivationLog
                SET LastAccessedDate = ?, ActivationCount = ?, ComputerKey = ?, UserData1 = ?, IP_Address = ?, ComputerType = ?, PrivacyConsent = ?, PrivacyConsentLastUpdate = ?, ClientVersion = ?, UserID = ?
                WHERE (ActivationKey = ?) AND (ComputerID = ?)";
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param165 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param165);
            global::System.Data.OleDb.OleDbParameter param166 = new global::System.Data.OleDb.OleDbParameter("@ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param166);
            global::System.Data.OleDb.OleDbParameter param167 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param167);
            global::System.Data.OleDb.OleDbParameter param168 = new global::System.Data.OleDb.OleDbParameter("@UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param168);
            global::System.Data.OleDb.OleDbParameter param169 = new global::System.Data.OleDb.OleDbParameter("@IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param169);
            global::System.Data.OleDb.OleDbParameter param170 = new global::System.Data.OleDb.OleDbParameter("@ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param170);
            global::System.Data.OleDb.OleDbParameter param171 = new global::System.Data.OleDb.OleDbParameter("@PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param171);
            global::System.Data.OleDb.OleDbParameter param172 = new global::System.Data.OleDb.OleDbParameter("@PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param172);
            global::System.Data.OleDb.OleDbParameter param173 = new global::System.Data.OleDb.OleDbParameter("@ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param173);
            global::System.Data.OleDb.OleDbParameter param174 = new global::System.Data.OleDb.OleDbParameter("@UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[17].Parameters.Add(param174);
            global::System.Data.OleDb.OleDbParameter param175 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[17].Parameters.Add(param175);
            global::System.Data.OleDb.OleDbParameter param176 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[17].Parameters.Add(param176);
            this._commandCollection[18] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[18].Connection = this.Connection;
            this._commandCollection[18].CommandText = @"UPDATE ActivationLog SET ActivationDate = ?, LastAccessedDate = ?, ActivationCount = ?, IP_Address = ?, ClientVersion = ?, ComputerName = ? WHERE (ActivationKey = ?) AND (ComputerID = ?) AND (ComputerKey = ?)";
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param177 = new global::System.Data.OleDb.OleDbParameter("@ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[18].Parameters.Add(param177);
            global::System.Data.OleDb.OleDbParameter param178 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[18].Parameters.Add(param178);
            global::System.Data.OleDb.OleDbParameter param179 = new global::System.Data.OleDb.OleDbParameter("@ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[18].Parameters.Add(param179);
            global::System.Data.OleDb.OleDbParameter param180 = new global::System.Data.OleDb.OleDbParameter("@IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[18].Parameters.Add(param180);
            global::System.Data.OleDb.OleDbParameter param181 = new global::System.Data.OleDb.OleDbParameter("@ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[18].Parameters.Add(param181);
            global::System.Data.OleDb.OleDbParameter param182 = new global::System.Data.OleDb.OleDbParameter("@ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[18].Parameters.Add(param182);
            global::System.Data.OleDb.OleDbParameter param183 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[18].Parameters.Add(param183);
            global::System.Data.OleDb.OleDbParameter param184 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[18].Parameters.Add(param184);
            global::System.Data.OleDb.OleDbParameter param185 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[18].Parameters.Add(param185);
            this._commandCollection[19] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[19].Connection = this.Connection;
            this._commandCollection[19].CommandText = @"
                UPDATE ActivationLog
                SET UserData1 = ?
                WHERE (ActivationKey = ?) AND (ComputerID = ?)";
            this._commandCollection[19].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param186 = new global::System.Data.OleDb.OleDbParameter("@UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[19].Parameters.Add(param186);
            global::System.Data.OleDb.OleDbParameter param187 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[19].Parameters.Add(param187);
            global::System.Data.OleDb.OleDbParameter param188 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[19].Parameters.Add(param188);
            this._commandCollection[20] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[20].Connection = this.Connection;
            this._commandCollection[20].CommandText = "UPDATE ActivationLog SET ComputerKey = ?, LastAccessedDate = ? WHERE (ActivationK" +
                "ey = ?) AND (ComputerID = ?)";
            this._commandCollection[20].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param189 = new global::System.Data.OleDb.OleDbParameter("@ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[20].Parameters.Add(param189);
            global::System.Data.OleDb.OleDbParameter param190 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[20].Parameters.Add(param190);
            global::System.Data.OleDb.OleDbParameter param191 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[20].Parameters.Add(param191);
            global::System.Data.OleDb.OleDbParameter param192 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[20].Parameters.Add(param192);
            this._commandCollection[21] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[21].Connection = this.Connection;
            this._commandCollection[21].CommandText = "UPDATE ActivationLog SET ComputerName = ?, LastAccessedDate = ? WHERE (ActivationK" +
                "ey = ?) AND (ComputerID = ?)";
            this._commandCollection[21].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param193 = new global::System.Data.OleDb.OleDbParameter("@ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[21].Parameters.Add(param193);
            global::System.Data.OleDb.OleDbParameter param194 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[21].Parameters.Add(param194);
            global::System.Data.OleDb.OleDbParameter param195 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[21].Parameters.Add(param195);
            global::System.Data.OleDb.OleDbParameter param196 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[21].Parameters.Add(param196);
            this._commandCollection[22] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[22].Connection = this.Connection;
            this._commandCollection[22].CommandText = "UPDATE ActivationLog SET LastAccessedDate = ?, IP_Address = ? WHERE (ActivationKe" +
                "y = ?) AND (ComputerID = ?)";
            this._commandCollection[22].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.OleDb.OleDbParameter param197 = new global::System.Data.OleDb.OleDbParameter("@LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[22].Parameters.Add(param197);
            global::System.Data.OleDb.OleDbParameter param198 = new global::System.Data.OleDb.OleDbParameter("@IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null);
            this._commandCollection[22].Parameters.Add(param198);
            global::System.Data.OleDb.OleDbParameter param199 = new global::System.Data.OleDb.OleDbParameter("@Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[22].Parameters.Add(param199);
            global::System.Data.OleDb.OleDbParameter param200 = new global::System.Data.OleDb.OleDbParameter("@Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null);
            this._commandCollection[22].Parameters.Add(param200);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(ActivationLogDs.ActivationLogDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual ActivationLogDs.ActivationLogDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillByActivationKey(ActivationLogDs.ActivationLogDataTable dataTable, string ActivationKey) {
            this.Adapter.SelectCommand = this.CommandCollection[5];
            if ((ActivationKey == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetDataByActivationKey(string ActivationKey) {
            this.Adapter.SelectCommand = this.CommandCollection[5];
            if ((ActivationKey == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable FindDuplicateEntries(string ActivationKey) {
            this.Adapter.SelectCommand = this.CommandCollection[6];
            if ((ActivationKey == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationKeyFromComputerKey(string ComputerKey, string ComputerID) {
            this.Adapter.SelectCommand = this.CommandCollection[7];
            if ((ComputerKey == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = ((string)(ComputerID));
            }
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationLogInfo(string ActivationKey, string ComputerID) {
            this.Adapter.SelectCommand = this.CommandCollection[8];
            if ((ActivationKey == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = ((string)(ComputerID));
            }
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationLogInfoEx(string ActivationKey, string ComputerID, string ComputerKey) {
            this.Adapter.SelectCommand = this.CommandCollection[9];
            if ((ActivationKey == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = ((string)(ComputerKey));
            }
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(ActivationLogDs.ActivationLogDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(ActivationLogDs dataSet) {
            return this.Adapter.Update(dataSet, "ActivationLog");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerName, string Original_ComputerID, System.Nullable<System.DateTime> Original_ActivationDate, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<int> Original_ActivationCount, string Original_IP_Address, System.Nullable<int> Original_ComputerType, System.Nullable<bool> Original_PrivacyConsent, System.Nullable<System.DateTime> Original_PrivacyConsentLastUpdate, string Original_ClientVersion, System.Nullable<int> Original_UserID, System.Nullable<System.DateTime> Original_OfflineExpiryDate) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((int)(Original_ID));
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = ((string)(Original_ComputerName));
            }
            if ((Original_ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = ((string)(Original_ComputerID));
            }
            if ((Original_ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = ((object)(((System.DateTime)(Original_ActivationDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[12])).Value = ((object)(((System.DateTime)(Original_LastAccessedDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[13])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[14])).Value = ((object)(((int)(Original_ActivationCount.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[13])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            if ((Original_IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[15])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[15])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[16])).Value = ((string)(Original_IP_Address));
            }
            if ((Original_ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[17])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[18])).Value = ((object)(((int)(Original_ComputerType.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[17])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((Original_PrivacyConsent.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[19])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[20])).Value = ((object)(((bool)(Original_PrivacyConsent.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[19])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            if ((Original_PrivacyConsentLastUpdate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[21])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[22])).Value = ((object)(((System.DateTime)(Original_PrivacyConsentLastUpdate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[21])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            if ((Original_ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[23])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[23])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[24])).Value = ((string)(Original_ClientVersion));
            }
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[25])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[26])).Value = ((object)(((int)(Original_UserID.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[25])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[27])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[28])).Value = ((object)(((System.DateTime)(Original_OfflineExpiryDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[27])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID, System.Nullable<System.DateTime> OfflineExpiryDate) {
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((string)(ComputerKey));
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((string)(ComputerName));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((string)(ComputerID));
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((object)(((System.DateTime)(ActivationDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((string)(UserData1));
            }
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = ((string)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = ((object)(((int)(ComputerType.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsent.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = ((object)(((bool)(PrivacyConsent.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsentLastUpdate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = ((object)(((System.DateTime)(PrivacyConsentLastUpdate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = ((string)(ClientVersion));
            }
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = ((object)(((int)(UserID.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = ((object)(((System.DateTime)(OfflineExpiryDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID, System.Nullable<System.DateTime> OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerName, string Original_ComputerID, System.Nullable<System.DateTime> Original_ActivationDate, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<int> Original_ActivationCount, string Original_IP_Address, System.Nullable<int> Original_ComputerType, System.Nullable<bool> Original_PrivacyConsent, System.Nullable<System.DateTime> Original_PrivacyConsentLastUpdate, string Original_ClientVersion, System.Nullable<int> Original_UserID, System.Nullable<System.DateTime> Original_OfflineExpiryDate) {
            if ((ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((string)(ComputerKey));
            }
            if ((ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((string)(ComputerName));
            }
            if ((ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((string)(ComputerID));
            }
            if ((ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((object)(((System.DateTime)(ActivationDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((string)(UserData1));
            }
            if ((IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((string)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((object)(((int)(ComputerType.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsent.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((object)(((bool)(PrivacyConsent.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsentLastUpdate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((object)(((System.DateTime)(PrivacyConsentLastUpdate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((string)(ClientVersion));
            }
            if ((UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((object)(((int)(UserID.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((object)(((System.DateTime)(OfflineExpiryDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((int)(Original_ID));
            if ((Original_ActivationKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerName == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = ((string)(Original_ComputerName));
            }
            if ((Original_ComputerID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = ((string)(Original_ComputerID));
            }
            if ((Original_ActivationDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = ((object)(((System.DateTime)(Original_ActivationDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = ((object)(((System.DateTime)(Original_LastAccessedDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = ((object)(((int)(Original_ActivationCount.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            if ((Original_IP_Address == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = ((string)(Original_IP_Address));
            }
            if ((Original_ComputerType.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = ((object)(((int)(Original_ComputerType.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            if ((Original_PrivacyConsent.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = ((object)(((bool)(Original_PrivacyConsent.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            if ((Original_PrivacyConsentLastUpdate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = ((object)(((System.DateTime)(Original_PrivacyConsentLastUpdate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            if ((Original_ClientVersion == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = ((string)(Original_ClientVersion));
            }
            if ((Original_UserID.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = ((object)(((int)(Original_UserID.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = global::System.DBNull.Value;
            }
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((object)(((int)(0))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = ((object)(((System.DateTime)(Original_OfflineExpiryDate.Value))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((object)(((int)(1))));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteByActivationKey(string ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ActivationKey));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteByID(int ID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[3];
            command.Parameters[0].Value = ((int)(ID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteDuplicateEntries(string ActivationKey, string ComputerKey, string ComputerID, int ID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[4];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(ComputerID));
            }
            command.Parameters[3].Value = ((int)(ID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKey(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[10];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerName == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(ComputerName));
            }
            if ((ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(ComputerID));
            }
            if ((ActivationDate.HasValue == true)) {
                command.Parameters[4].Value = ((object)(((System.DateTime)(ActivationDate.Value))));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[5].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[6].Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[7].Value = ((string)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[8].Value = ((object)(((int)(ComputerType.Value))));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsent.HasValue == true)) {
                command.Parameters[9].Value = ((object)(((bool)(PrivacyConsent.Value))));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsentLastUpdate.HasValue == true)) {
                command.Parameters[10].Value = ((object)(((System.DateTime)(PrivacyConsentLastUpdate.Value))));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[11].Value = ((string)(ClientVersion));
            }
            if ((UserID.HasValue == true)) {
                command.Parameters[12].Value = ((object)(((int)(UserID.Value))));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKeyWithUserData(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[11];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(ComputerKey));
            }
            if ((ComputerName == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(ComputerName));
            }
            if ((ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(ComputerID));
            }
            if ((ActivationDate.HasValue == true)) {
                command.Parameters[4].Value = ((object)(((System.DateTime)(ActivationDate.Value))));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[5].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[6].Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((UserData1 == null)) {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[7].Value = ((string)(UserData1));
            }
            if ((IP_Address == null)) {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[8].Value = ((string)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[9].Value = ((object)(((int)(ComputerType.Value))));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsent.HasValue == true)) {
                command.Parameters[10].Value = ((object)(((bool)(PrivacyConsent.Value))));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsentLastUpdate.HasValue == true)) {
                command.Parameters[11].Value = ((object)(((System.DateTime)(PrivacyConsentLastUpdate.Value))));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[12].Value = ((string)(ClientVersion));
            }
            if ((UserID.HasValue == true)) {
                command.Parameters[13].Value = ((object)(((int)(UserID.Value))));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int ReleaseLicenseKeyFromActivationLog(string ActivationKey, string ComputerID, string ComputerKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[12];
            if ((ActivationKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ActivationKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(ComputerID));
            }
            if ((ComputerKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(ComputerKey));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ReleaseLicenseKeyInstance(System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string Original_ActivationKey, string Original_ComputerID, string Original_ComputerKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[13];
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(Original_ComputerID));
            }
            if ((Original_ComputerKey == null)) {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[4].Value = ((string)(Original_ComputerKey));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetOfflineExpiryDate(System.Nullable<System.DateTime> OfflineExpiryDate, System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[14];
            if ((OfflineExpiryDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(OfflineExpiryDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogFromAnalytics(System.Nullable<System.DateTime> LastAccessedDate, string ClientVersion, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[15];
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(ClientVersion));
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[4].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogInfo(System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string ComputerKey, string UserData1, string IP_Address, System.Nullable<int> ComputerType, string ClientVersion, System.Nullable<int> UserID, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[16];
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((ComputerKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(ComputerKey));
            }
            if ((UserData1 == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(UserData1));
            }
            if ((IP_Address == null)) {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[4].Value = ((string)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[5].Value = ((object)(((int)(ComputerType.Value))));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[6].Value = ((string)(ClientVersion));
            }
            if ((UserID.HasValue == true)) {
                command.Parameters[7].Value = ((object)(((int)(UserID.Value))));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[8].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[9].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogInfoWithPrivacy(System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string ComputerKey, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[17];
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((ComputerKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(ComputerKey));
            }
            if ((UserData1 == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(UserData1));
            }
            if ((IP_Address == null)) {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[4].Value = ((string)(IP_Address));
            }
            if ((ComputerType.HasValue == true)) {
                command.Parameters[5].Value = ((object)(((int)(ComputerType.Value))));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsent.HasValue == true)) {
                command.Parameters[6].Value = ((object)(((bool)(PrivacyConsent.Value))));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((PrivacyConsentLastUpdate.HasValue == true)) {
                command.Parameters[7].Value = ((object)(((System.DateTime)(PrivacyConsentLastUpdate.Value))));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[8].Value = ((string)(ClientVersion));
            }
            if ((UserID.HasValue == true)) {
                command.Parameters[9].Value = ((object)(((int)(UserID.Value))));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[10].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[11].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogTimestamp(System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string IP_Address, string ClientVersion, string ComputerName, string Original_ActivationKey, string Original_ComputerID, string Original_ComputerKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[18];
            if ((ActivationDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(ActivationDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((ActivationCount.HasValue == true)) {
                command.Parameters[2].Value = ((object)(((int)(ActivationCount.Value))));
            }
            else {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(IP_Address));
            }
            if ((ClientVersion == null)) {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[4].Value = ((string)(ClientVersion));
            }
            if ((ComputerName == null)) {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[5].Value = ((string)(ComputerName));
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[6].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[7].Value = ((string)(Original_ComputerID));
            }
            if ((Original_ComputerKey == null)) {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[8].Value = ((string)(Original_ComputerKey));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogUserData(string UserData1, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[19];
            if ((UserData1 == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(UserData1));
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerKey(string ComputerKey, System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[20];
            if ((ComputerKey == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ComputerKey));
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerName(string ComputerName, System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[21];
            if ((ComputerName == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(ComputerName));
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[1].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(Original_ComputerID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(System.Nullable<System.DateTime> LastAccessedDate, string IP_Address, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[22];
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(((System.DateTime)(LastAccessedDate.Value))));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((IP_Address == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(IP_Address));
            }
            if ((Original_ActivationKey == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((string)(Original_ComputerID));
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
        
        public int InsertCommandTimeout {
            get {
                return ((int)(this.Adapter.InsertCommand.CommandTimeout));
            }
            set {
                this.Adapter.InsertCommand.CommandTimeout = value;
            }
        }
        
        public int UpdateCommandTimeout {
            get {
                return ((int)(this.Adapter.UpdateCommand.CommandTimeout));
            }
            set {
                this.Adapter.UpdateCommand.CommandTimeout = value;
            }
        }
        
        public int DeleteCommandTimeout {
            get {
                return ((int)(this.Adapter.DeleteCommand.CommandTimeout));
            }
            set {
                this.Adapter.DeleteCommand.CommandTimeout = value;
            }
        }
        
        public int SelectCommandTimeout {
            get {
                return ((int)(this.CommandCollection[0].CommandTimeout));
            }
            set {
                foreach (int i in new int[] { 0, 5, 6, 7, 8, 9 }) {
                    this.CommandCollection[i].CommandTimeout = value;
                }
            }
        }
        
        public int SetCommandTimeout {
            set {
                if ((this.CommandCollection == null)) {
                    this.InitCommandCollection();
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::System.Data.OleDb.OleDbCommand)(this.CommandCollection[i])).CommandTimeout = value;
                    }
                }
            }
        }
    }
}
#pragma warning restore 1591
