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

        /// <summary>
        /// Gets or sets the timeout value in seconds for all Insert commands in the TableAdapter.
        /// </summary>
        public int InsertCommandTimeout {
            get {
                return this.Adapter.InsertCommand.CommandTimeout;
            }
            set {
                this.Adapter.InsertCommand.CommandTimeout = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the timeout value in seconds for all Update commands in the TableAdapter.
        /// </summary>
        public int UpdateCommandTimeout {
            get {
                return this.Adapter.UpdateCommand.CommandTimeout;
            }
            set {
                this.Adapter.UpdateCommand.CommandTimeout = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the timeout value in seconds for all Delete commands in the TableAdapter.
        /// </summary>
        public int DeleteCommandTimeout {
            get {
                return this.Adapter.DeleteCommand.CommandTimeout;
            }
            set {
                this.Adapter.DeleteCommand.CommandTimeout = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the timeout value in seconds for all Select commands in the TableAdapter.
        /// </summary>
        public int SelectCommandTimeout {
            get {
                return this.CommandCollection[0].CommandTimeout;
            }
            set {
                foreach (int i in new int[] { 0, 5, 6, 7, 8, 9 }) {
                    this.CommandCollection[i].CommandTimeout = value;
                }
            }
        }
        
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
                        this.CommandCollection[i].Connection = value;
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
                    this.CommandCollection[i].Transaction = this._transaction;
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
                "ULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([Compu" +
                "terKey] = ?)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) A" +
                "ND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [Act" +
                "ivationDate] IS NULL) OR ([ActivationDate] = ?)) AND ((? = 1 AND [LastAccessedDa" +
                "te] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [ActivationCount] IS N" +
                "ULL) OR ([ActivationCount] = ?)) AND ((? = 1 AND [IP_Address] IS NULL) OR ([IP_Ad" +
                "dress] = ?)) AND ((? = 1 AND [ComputerType] IS NULL) OR ([ComputerType] = ?)) AN" +
                "D ((? = 1 AND [PrivacyConsent] IS NULL) OR ([PrivacyConsent] = ?)) AND ((? = 1 A" +
                "ND [PrivacyConsentLastUpdate] IS NULL) OR ([PrivacyConsentLastUpdate] = ?)) AND " +
                "((? = 1 AND [ClientVersion] IS NULL) OR ([ClientVersion] = ?)) AND ((? = 1 AND [" +
                "UserID] IS NULL) OR ([UserID] = ?)) AND ((? = 1 AND [OfflineExpiryDate] IS NULL)" +
                " OR ([OfflineExpiryDate] = ?)))";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470999), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470925), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470784), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470834), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470673), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470938), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470600), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470584), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(468545), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470550), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470776), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470662), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(468030), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(467984), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = "INSERT INTO [ActivationLog] ([ActivationKey], [ComputerKey], [ComputerName], [Comp" +
                "uterID], [ActivationDate], [LastAccessedDate], [ActivationCount], [UserData1], [" +
                "IP_Address], [ComputerType], [PrivacyConsent], [PrivacyConsentLastUpdate], [Clien" +
                "tVersion], [UserID], [OfflineExpiryDate]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" +
                ", ?, ?, ?, ?)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = @"UPDATE [ActivationLog] SET [ActivationKey] = ?, [ComputerKey] = ?, [ComputerName] = ?, [ComputerID] = ?, [ActivationDate] = ?, [LastAccessedDate] = ?, [ActivationCount] = ?, [UserData1] = ?, [IP_Address] = ?, [ComputerType] = ?, [PrivacyConsent] = ?, [PrivacyConsentLastUpdate] = ?, [ClientVersion] = ?, [UserID] = ?, [OfflineExpiryDate] = ? WHERE (([ID] = ?) AND ((? = 1 AND [ActivationKey] IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [ActivationDate] IS NULL) OR ([ActivationDate] = ?)) AND ((? = 1 AND [LastAccessedDate] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [ActivationCount] IS NULL) OR ([ActivationCount] = ?)) AND ((? = 1 AND [IP_Address] IS NULL) OR ([IP_Address] = ?)) AND ((? = 1 AND [ComputerType] IS NULL) OR ([ComputerType] = ?)) AND ((? = 1 AND [PrivacyConsent] IS NULL) OR ([PrivacyConsent] = ?)) AND ((? = 1 AND [PrivacyConsentLastUpdate] IS NULL) OR ([PrivacyConsentLastUpdate] = ?)) AND ((? = 1 AND [ClientVersion] IS NULL) OR ([ClientVersion] = ?)) AND ((? = 1 AND [UserID] IS NULL) OR ([UserID] = ?)) AND ((? = 1 AND [OfflineExpiryDate] IS NULL) OR ([OfflineExpiryDate] = ?)))";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470999), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470925), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470784), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470834), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470673), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470938), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470600), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470584), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(468545), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470550), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470776), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(470662), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(468030), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.Lookup(467984), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, true, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitConnection() {
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            this._connection.ConnectionString = global::ConnectionStringProvider.GetConnectionString(global::ConnectionSettings.GetDefault());
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[23];
            global::System.Data.OleDb.OleDbCommand command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(458779);
            command.CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[0] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(459725);
            command.CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(463143);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[2] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(463125);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[3] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(466652);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[4] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(464874);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[5] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(463921);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[6] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(464717);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(462463);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[8] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(459680);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[9] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(461221);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(523732);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(464427);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[12] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(459800);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[13] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(464169);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OfflineExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OfflineExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[14] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(463610);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[15] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(464607);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[16] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(460069);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsent", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsent", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrivacyConsentLastUpdate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrivacyConsentLastUpdate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[17] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(463269);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationCount", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationCount", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[18] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(459034);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserData1", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "UserData1", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[19] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(459158);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[20] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(464301);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[21] = command;
            command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.Lookup(524264);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IP_Address", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "IP_Address", global::System.Data.DataRowVersion.Current, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[22] = command;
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
            global::System.Data.OleDb.OleDbCommand command = this.Adapter.DeleteCommand;
            command.Parameters[0].Value = ((int)(Original_ID));
            if ((Original_ActivationKey == null)) {
                command.Parameters[1].Value = ((object)(1));
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((object)(0));
                command.Parameters[2].Value = ((string)(Original_ActivationKey));
            }
            if ((Original_ComputerKey == null)) {
                command.Parameters[3].Value = ((object)(1));
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((object)(0));
                command.Parameters[4].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerName == null)) {
                command.Parameters[5].Value = ((object)(1));
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[5].Value = ((object)(0));
                command.Parameters[6].Value = ((string)(Original_ComputerName));
            }
            if ((Original_ComputerID == null)) {
                command.Parameters[7].Value = ((object)(1));
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[7].Value = ((object)(0));
                command.Parameters[8].Value = ((string)(Original_ComputerID));
            }
            if ((Original_ActivationDate.HasValue == true)) {
                command.Parameters[9].Value = ((object)(0));
                command.Parameters[10].Value = ((System.DateTime)(Original_ActivationDate.Value));
            }
            else {
                command.Parameters[9].Value = ((object)(1));
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                command.Parameters[11].Value = ((object)(0));
                command.Parameters[12].Value = ((System.DateTime)(Original_LastAccessedDate.Value));
            }
            else {
                command.Parameters[11].Value = ((object)(1));
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((Original_ActivationCount.HasValue == true)) {
                command.Parameters[13].Value = ((object)(0));
                command.Parameters[14].Value = ((int)(Original_ActivationCount.Value));
            }
            else {
                command.Parameters[13].Value = ((object)(1));
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((Original_IP_Address == null)) {
                command.Parameters[15].Value = ((object)(1));
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[15].Value = ((object)(0));
                command.Parameters[16].Value = ((string)(Original_IP_Address));
            }
            if ((Original_ComputerType.HasValue == true)) {
                command.Parameters[17].Value = ((object)(0));
                command.Parameters[18].Value = ((int)(Original_ComputerType.Value));
            }
            else {
                command.Parameters[17].Value = ((object)(1));
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((Original_PrivacyConsent.HasValue == true)) {
                command.Parameters[19].Value = ((object)(0));
                command.Parameters[20].Value = ((bool)(Original_PrivacyConsent.Value));
            }
            else {
                command.Parameters[19].Value = ((object)(1));
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((Original_PrivacyConsentLastUpdate.HasValue == true)) {
                command.Parameters[21].Value = ((object)(0));
                command.Parameters[22].Value = ((System.DateTime)(Original_PrivacyConsentLastUpdate.Value));
            }
            else {
                command.Parameters[21].Value = ((object)(1));
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((Original_ClientVersion == null)) {
                command.Parameters[23].Value = ((object)(1));
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[23].Value = ((object)(0));
                command.Parameters[24].Value = ((string)(Original_ClientVersion));
            }
            if ((Original_UserID.HasValue == true)) {
                command.Parameters[25].Value = ((object)(0));
                command.Parameters[26].Value = ((int)(Original_UserID.Value));
            }
            else {
                command.Parameters[25].Value = ((object)(1));
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((Original_OfflineExpiryDate.HasValue == true)) {
                command.Parameters[27].Value = ((object)(0));
                command.Parameters[28].Value = ((System.DateTime)(Original_OfflineExpiryDate.Value));
            }
            else {
                command.Parameters[27].Value = ((object)(1));
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID, System.Nullable<System.DateTime> OfflineExpiryDate) {
            global::System.Data.OleDb.OleDbCommand command = this.Adapter.InsertCommand;
            SetValue(command, 0, ActivationKey);
            SetValue(command, 1, ComputerKey);
            SetValue(command, 2, ComputerName);
            SetValue(command, 3, ComputerID);
            SetValue(command, 4, ActivationDate);
            SetValue(command, 5, LastAccessedDate);
            SetValue(command, 6, ActivationCount);
            SetValue(command, 7, UserData1);
            SetValue(command, 8, IP_Address);
            SetValue(command, 9, ComputerType);
            SetValue(command, 10, PrivacyConsent);
            SetValue(command, 11, PrivacyConsentLastUpdate);
            SetValue(command, 12, ClientVersion);
            SetValue(command, 13, UserID);
            SetValue(command, 14, OfflineExpiryDate);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID, System.Nullable<System.DateTime> OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerName, string Original_ComputerID, System.Nullable<System.DateTime> Original_ActivationDate, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<int> Original_ActivationCount, string Original_IP_Address, System.Nullable<int> Original_ComputerType, System.Nullable<bool> Original_PrivacyConsent, System.Nullable<System.DateTime> Original_PrivacyConsentLastUpdate, string Original_ClientVersion, System.Nullable<int> Original_UserID, System.Nullable<System.DateTime> Original_OfflineExpiryDate) {
            global::System.Data.OleDb.OleDbCommand command = this.Adapter.UpdateCommand;
            SetValue(command, 0, ActivationKey);
            SetValue(command, 1, ComputerKey);
            SetValue(command, 2, ComputerName);
            SetValue(command, 3, ComputerID);
            SetValue(command, 4, ActivationDate);
            SetValue(command, 5, LastAccessedDate);
            SetValue(command, 6, ActivationCount);
            SetValue(command, 7, UserData1);
            SetValue(command, 8, IP_Address);
            SetValue(command, 9, ComputerType);
            SetValue(command, 10, PrivacyConsent);
            SetValue(command, 11, PrivacyConsentLastUpdate);
            SetValue(command, 12, ClientVersion);
            SetValue(command, 13, UserID);
            SetValue(command, 14, OfflineExpiryDate);
            command.Parameters[15].Value = ((int)(Original_ID));
            SetOriginalValue(command, 16, Original_ActivationKey);
            SetOriginalValue(command, 18, Original_ComputerKey);
            SetOriginalValue(command, 20, Original_ComputerName);
            SetOriginalValue(command, 22, Original_ComputerID);
            SetOriginalValue(command, 24, Original_ActivationDate);
            SetOriginalValue(command, 26, Original_LastAccessedDate);
            SetOriginalValue(command, 28, Original_ActivationCount);
            SetOriginalValue(command, 30, Original_IP_Address);
            SetOriginalValue(command, 32, Original_ComputerType);
            SetOriginalValue(command, 34, Original_PrivacyConsent);
            SetOriginalValue(command, 36, Original_PrivacyConsentLastUpdate);
            SetOriginalValue(command, 38, Original_ClientVersion);
            SetOriginalValue(command, 40, Original_UserID);
            SetOriginalValue(command, 42, Original_OfflineExpiryDate);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteByActivationKey(string ActivationKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            SetValue(command, 0, ActivationKey);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteByID(int ID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[3];
            command.Parameters[0].Value = ((int)(ID));
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteDuplicateEntries(string ActivationKey, string ComputerKey, string ComputerID, int ID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[4];
            SetValue(command, 0, ActivationKey);
            SetValue(command, 1, ComputerKey);
            SetValue(command, 2, ComputerID);
            command.Parameters[3].Value = ((int)(ID));
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKey(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[10];
            SetValue(command, 0, ActivationKey);
            SetValue(command, 1, ComputerKey);
            SetValue(command, 2, ComputerName);
            SetValue(command, 3, ComputerID);
            SetValue(command, 4, ActivationDate);
            SetValue(command, 5, LastAccessedDate);
            SetValue(command, 6, ActivationCount);
            SetValue(command, 7, IP_Address);
            SetValue(command, 8, ComputerType);
            SetValue(command, 9, PrivacyConsent);
            SetValue(command, 10, PrivacyConsentLastUpdate);
            SetValue(command, 11, ClientVersion);
            SetValue(command, 12, UserID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKeyWithUserData(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[11];
            SetValue(command, 0, ActivationKey);
            SetValue(command, 1, ComputerKey);
            SetValue(command, 2, ComputerName);
            SetValue(command, 3, ComputerID);
            SetValue(command, 4, ActivationDate);
            SetValue(command, 5, LastAccessedDate);
            SetValue(command, 6, ActivationCount);
            SetValue(command, 7, UserData1);
            SetValue(command, 8, IP_Address);
            SetValue(command, 9, ComputerType);
            SetValue(command, 10, PrivacyConsent);
            SetValue(command, 11, PrivacyConsentLastUpdate);
            SetValue(command, 12, ClientVersion);
            SetValue(command, 13, UserID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int ReleaseLicenseKeyFromActivationLog(string ActivationKey, string ComputerID, string ComputerKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[12];
            SetValue(command, 0, ActivationKey);
            SetValue(command, 1, ComputerID);
            SetValue(command, 2, ComputerKey);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int ReleaseLicenseKeyInstance(System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string Original_ActivationKey, string Original_ComputerID, string Original_ComputerKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[13];
            SetValue(command, 0, LastAccessedDate);
            SetValue(command, 1, ActivationCount);
            SetValue(command, 2, Original_ActivationKey);
            SetValue(command, 3, Original_ComputerID);
            SetValue(command, 4, Original_ComputerKey);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetOfflineExpiryDate(System.Nullable<System.DateTime> OfflineExpiryDate, System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[14];
            SetValue(command, 0, OfflineExpiryDate);
            SetValue(command, 1, LastAccessedDate);
            SetValue(command, 2, Original_ActivationKey);
            SetValue(command, 3, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogFromAnalytics(System.Nullable<System.DateTime> LastAccessedDate, string ClientVersion, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[15];
            SetValue(command, 0, LastAccessedDate);
            SetValue(command, 1, ClientVersion);
            SetValue(command, 2, Original_ActivationKey);
            SetValue(command, 3, Original_ComputerKey);
            SetValue(command, 4, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogInfo(System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string ComputerKey, string UserData1, string IP_Address, System.Nullable<int> ComputerType, string ClientVersion, System.Nullable<int> UserID, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[16];
            SetValue(command, 0, LastAccessedDate);
            SetValue(command, 1, ActivationCount);
            SetValue(command, 2, ComputerKey);
            SetValue(command, 3, UserData1);
            SetValue(command, 4, IP_Address);
            SetValue(command, 5, ComputerType);
            SetValue(command, 6, ClientVersion);
            SetValue(command, 7, UserID);
            SetValue(command, 8, Original_ActivationKey);
            SetValue(command, 9, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogInfoWithPrivacy(System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string ComputerKey, string UserData1, string IP_Address, System.Nullable<int> ComputerType, System.Nullable<bool> PrivacyConsent, System.Nullable<System.DateTime> PrivacyConsentLastUpdate, string ClientVersion, System.Nullable<int> UserID, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[17];
            SetValue(command, 0, LastAccessedDate);
            SetValue(command, 1, ActivationCount);
            SetValue(command, 2, ComputerKey);
            SetValue(command, 3, UserData1);
            SetValue(command, 4, IP_Address);
            SetValue(command, 5, ComputerType);
            SetValue(command, 6, PrivacyConsent);
            SetValue(command, 7, PrivacyConsentLastUpdate);
            SetValue(command, 8, ClientVersion);
            SetValue(command, 9, UserID);
            SetValue(command, 10, Original_ActivationKey);
            SetValue(command, 11, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogTimestamp(System.Nullable<System.DateTime> ActivationDate, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> ActivationCount, string IP_Address, string ClientVersion, string ComputerName, string Original_ActivationKey, string Original_ComputerID, string Original_ComputerKey) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[18];
            SetValue(command, 0, ActivationDate);
            SetValue(command, 1, LastAccessedDate);
            SetValue(command, 2, ActivationCount);
            SetValue(command, 3, IP_Address);
            SetValue(command, 4, ClientVersion);
            SetValue(command, 5, ComputerName);
            SetValue(command, 6, Original_ActivationKey);
            SetValue(command, 7, Original_ComputerID);
            SetValue(command, 8, Original_ComputerKey);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogUserData(string UserData1, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[19];
            SetValue(command, 0, UserData1);
            SetValue(command, 1, Original_ActivationKey);
            SetValue(command, 2, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerKey(string ComputerKey, System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[20];
            SetValue(command, 0, ComputerKey);
            SetValue(command, 1, LastAccessedDate);
            SetValue(command, 2, Original_ActivationKey);
            SetValue(command, 3, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerName(string ComputerName, System.Nullable<System.DateTime> LastAccessedDate, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[21];
            SetValue(command, 0, ComputerName);
            SetValue(command, 1, LastAccessedDate);
            SetValue(command, 2, Original_ActivationKey);
            SetValue(command, 3, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(System.Nullable<System.DateTime> LastAccessedDate, string IP_Address, string Original_ActivationKey, string Original_ComputerID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[22];
            SetValue(command, 0, LastAccessedDate);
            SetValue(command, 1, IP_Address);
            SetValue(command, 2, Original_ActivationKey);
            SetValue(command, 3, Original_ComputerID);
            return this.ExecuteCommand(command);
        }
        
        public int SetCommandTimeout {
            set {
                if ((this.CommandCollection == null)) {
                    this.InitCommandCollection();
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        this.CommandCollection[i].CommandTimeout = value;
                    }
                }
            }
        }

        private static void SetValue(global::System.Data.OleDb.OleDbCommand command, int index, object value) {
            if ((value == null)) {
                command.Parameters[index].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[index].Value = value;
            }
        }

        private static void SetOriginalValue(global::System.Data.OleDb.OleDbCommand command, int index, object value) {
            if ((value == null)) {
                command.Parameters[index].Value = ((object)(1));
                command.Parameters[(index + 1)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[index].Value = ((object)(0));
                command.Parameters[(index + 1)].Value = value;
            }
        }

        private int ExecuteCommand(global::System.Data.OleDb.OleDbCommand command) {
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }
    }
}

#pragma warning restore 1591
