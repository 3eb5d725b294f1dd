namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        
        private global::System.Data.OleDb.OleDbDataAdapter _adapter;
        
        private global::System.Data.OleDb.OleDbConnection _connection;
        
        private global::System.Data.OleDb.OleDbTransaction _transaction;
        
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;

        private bool _clearBeforeFill;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public AnalyticsInstallsTableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            this._adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "AnalyticsInstalls";
            tableMapping.ColumnMappings.Add("InstallID", "InstallID");
            tableMapping.ColumnMappings.Add("IPAddress", "IPAddress");
            tableMapping.ColumnMappings.Add("SoftwareVersion", "SoftwareVersion");
            tableMapping.ColumnMappings.Add("OS", "OS");
            tableMapping.ColumnMappings.Add("Country", "Country");
            tableMapping.ColumnMappings.Add("Trial", "Trial");
            tableMapping.ColumnMappings.Add("ComputerName", "ComputerName");
            tableMapping.ColumnMappings.Add("InstalledDate", "InstalledDate");
            tableMapping.ColumnMappings.Add("UninstallDate", "UninstallDate");
            tableMapping.ColumnMappings.Add("ExpiryDate", "ExpiryDate");
            tableMapping.ColumnMappings.Add("ActivationKey", "ActivationKey");
            tableMapping.ColumnMappings.Add("ComputerID", "ComputerID");
            tableMapping.ColumnMappings.Add("ComputerKey", "ComputerKey");
            tableMapping.ColumnMappings.Add("ProductName", "ProductName");
            tableMapping.ColumnMappings.Add("ProductMajorVersion", "ProductMajorVersion");
            tableMapping.ColumnMappings.Add("ProductMinorVersion", "ProductMinorVersion");
            tableMapping.ColumnMappings.Add("LastAccessedDate", "LastAccessedDate");
            tableMapping.ColumnMappings.Add("DaysUsed", "DaysUsed");
            tableMapping.ColumnMappings.Add("CustomData1", "CustomData1");
            tableMapping.ColumnMappings.Add("CustomData2", "CustomData2");
            tableMapping.ColumnMappings.Add("CustomData3", "CustomData3");
            tableMapping.ColumnMappings.Add("DaysUsedUpdated", "DaysUsedUpdated");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [AnalyticsInstalls] WHERE (([InstallID] = ?) AND ((? = 1 AND [IPAddres" +
                "s] IS NULL) OR ([IPAddress] = ?)) AND ((? = 1 AND [IPAddress1] IS NULL) OR ([IPA" +
                "ddress1] = ?)) AND ((? = 1 AND [SoftwareVersion] IS NULL) OR ([SoftwareVersion] " +
                "= ?)) AND ((? = 1 AND [SoftwareVersion1] IS NULL) OR ([SoftwareVersion1] = ?)) A" +
                "ND ((? = 1 AND [OS] IS NULL) OR ([OS] = ?)) AND ((? = 1 AND [OS1] IS NULL) OR ([" +
                "OS1] = ?)) AND ((? = 1 AND [Country] IS NULL) OR ([Country] = ?)) AND ((? = 1 AN" +
                "D [Country1] IS NULL) OR ([Country1] = ?)) AND ((? = 1 AND [Trial] = ?) OR ([Tri" +
                "al] = ?) OR ([Trial1] = ?) OR ([Trial] IS NULL AND ? = 1 AND [Trial1] IS NULL)) " +
                "AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND" +
                " [ComputerName1] IS NULL) OR ([ComputerName1] = ?)) AND ((? = 1 AND [InstalledDa" +
                "te] IS NULL) OR ([InstalledDate] = ?)) AND ((? = 1 AND [InstalledDate1] IS NULL)" +
                " OR ([InstalledDate1] = ?)) AND ((? = 1 AND [UninstallDate] IS NULL) OR ([Uninst" +
                "allDate] = ?)) AND ((? = 1 AND [UninstallDate1] IS NULL) OR ([UninstallDate1] = " +
                "?)) AND ((? = 1 AND [ExpiryDate] IS NULL) OR ([ExpiryDate] = ?)) AND ((? = 1 AND" +
                " [ExpiryDate1] IS NULL) OR ([ExpiryDate1] = ?)) AND ((? = 1 AND [ActivationKey] " +
                "IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ActivationKey1] IS NULL) OR " +
                "([ActivationKey1] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] =" +
                " ?)) AND ((? = 1 AND [ComputerID1] IS NULL) OR ([ComputerID1] = ?)) AND ((? = 1 " +
                "AND [ComputerKey] IS NULL) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerKey1" +
                "] IS NULL) OR ([ComputerKey1] = ?)) AND ((? = 1 AND [ProductMajorVersion] IS NULL" +
                ") OR ([ProductMajorVersion] = ?)) AND ((? = 1 AND [ProductMajorVersion1] IS NULL" +
                ") OR ([ProductMajorVersion1] = ?)) AND ((? = 1 AND [ProductMinorVersion] IS NULL" +
                ") OR ([ProductMinorVersion] = ?)) AND ((? = 1 AND [ProductMinorVersion1] IS NULL" +
                ") OR ([ProductMinorVersion1] = ?)) AND ((? = 1 AND [ProductName] IS NULL) OR ([P" +
                "roductName] = ?)) AND ((? = 1 AND [ProductName1] IS NULL) OR ([ProductName1] = ?" +
                ")) AND ((? = 1 AND [LastAccessedDate] IS NULL) OR ([LastAccessedDate] = ?)) AND (" +
                "(? = 1 AND [LastAccessedDate1] IS NULL) OR ([LastAccessedDate1] = ?)) AND ((? = " +
                "1 AND [DaysUsed] IS NULL) OR ([DaysUsed] = ?)) AND ((? = 1 AND [DaysUsed1] IS NU" +
                "LL) OR ([DaysUsed1] = ?)) AND ((? = 1 AND [DaysUsedUpdated] IS NULL) OR ([DaysUse" +
                "dUpdated] = ?)) AND ((? = 1 AND [DaysUsedUpdated1] IS NULL) OR ([DaysUsedUpdated" +
                "1] = ?)))";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_IPAddress1", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SoftwareVersion1", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.WChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OS1", global::System.Data.OleDb.OleDbType.WChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.WChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Country1", global::System.Data.OleDb.OleDbType.WChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Trial1", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerName1", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstalledDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UninstallDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UninstallDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ExpiryDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.WChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey1", global::System.Data.OleDb.OleDbType.WChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.WChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID1", global::System.Data.OleDb.OleDbType.WChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.WChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey1", global::System.Data.OleDb.OleDbType.WChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductMajorVersion1", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductMinorVersion1", global::System.Data.OleDb.OleDbType.WChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.WChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductName1", global::System.Data.OleDb.OleDbType.WChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsed", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_DaysUsed1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsedUpdated", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_DaysUsedUpdated1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = @"INSERT INTO [AnalyticsInstalls] ([InstallID], [IPAddress], [SoftwareVersion], [OS], [Country], [Trial], [ComputerName], [InstalledDate], [UninstallDate], [ExpiryDate], [ActivationKey], [ComputerID], [ComputerKey], [ProductMajorVersion], [ProductMinorVersion], [ProductName], [LastAccessedDate], [DaysUsed], [CustomData1], [CustomData2], [CustomData3], [DaysUsedUpdated]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UninstallDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsed", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData1", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData1", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData2", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData2", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData3", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData3", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsedUpdated", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = @"UPDATE [AnalyticsInstalls] SET [InstallID] = ?, [IPAddress] = ?, [SoftwareVersion] = ?, [OS] = ?, [Country] = ?, [Trial] = ?, [ComputerName] = ?, [InstalledDate] = ?, [UninstallDate] = ?, [ExpiryDate] = ?, [ActivationKey] = ?, [ComputerID] = ?, [ComputerKey] = ?, [ProductMajorVersion] = ?, [ProductMinorVersion] = ?, [ProductName] = ?, [LastAccessedDate] = ?, [DaysUsed] = ?, [CustomData1] = ?, [CustomData2] = ?, [CustomData3] = ?, [DaysUsedUpdated] = ? WHERE (([InstallID] = ?) AND ((? = 1 AND [IPAddress] IS NULL) OR ([IPAddress] = ?)) AND ((? = 1 AND [IPAddress1] IS NULL) OR ([IPAddress1] = ?)) AND ((? = 1 AND [SoftwareVersion] IS NULL) OR ([SoftwareVersion] = ?)) AND ((? = 1 AND [SoftwareVersion1] IS NULL) OR ([SoftwareVersion1] = ?)) AND ((? = 1 AND [OS] IS NULL) OR ([OS] = ?)) AND ((? = 1 AND [OS1] IS NULL) OR ([OS1] = ?)) AND ((? = 1 AND [Country] IS NULL) OR ([Country] = ?)) AND ((? = 1 AND [Country1] IS NULL) OR ([Country1] = ?)) AND ((? = 1 AND [Trial] = ?) OR ([Trial] = ?) OR ([Trial1] = ?) OR ([Trial] IS NULL AND ? = 1 AND [Trial1] IS NULL)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ComputerName1] IS NULL) OR ([ComputerName1] = ?)) AND ((? = 1 AND [InstalledDate] IS NULL) OR ([InstalledDate] = ?)) AND ((? = 1 AND [InstalledDate1] IS NULL) OR ([InstalledDate1] = ?)) AND ((? = 1 AND [UninstallDate] IS NULL) OR ([UninstallDate] = ?)) AND ((? = 1 AND [UninstallDate1] IS NULL) OR ([UninstallDate1] = ?)) AND ((? = 1 AND [ExpiryDate] IS NULL) OR ([ExpiryDate] = ?)) AND ((? = 1 AND [ExpiryDate1] IS NULL) OR ([ExpiryDate1] = ?)) AND ((? = 1 AND [ActivationKey] IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ActivationKey1] IS NULL) OR ([ActivationKey1] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [ComputerID1] IS NULL) OR ([ComputerID1] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerKey1] IS NULL) OR ([ComputerKey1] = ?)) AND ((? = 1 AND [ProductMajorVersion] IS NULL) OR ([ProductMajorVersion] = ?)) AND ((? = 1 AND [ProductMajorVersion1] IS NULL) OR ([ProductMajorVersion1] = ?)) AND ((? = 1 AND [ProductMinorVersion] IS NULL) OR ([ProductMinorVersion] = ?)) AND ((? = 1 AND [ProductMinorVersion1] IS NULL) OR ([ProductMinorVersion1] = ?)) AND ((? = 1 AND [ProductName] IS NULL) OR ([ProductName] = ?)) AND ((? = 1 AND [ProductName1] IS NULL) OR ([ProductName1] = ?)) AND ((? = 1 AND [LastAccessedDate] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [LastAccessedDate1] IS NULL) OR ([LastAccessedDate1] = ?)) AND ((? = 1 AND [DaysUsed] IS NULL) OR ([DaysUsed] = ?)) AND ((? = 1 AND [DaysUsed1] IS NULL) OR ([DaysUsed1] = ?)) AND ((? = 1 AND [DaysUsedUpdated] IS NULL) OR ([DaysUsedUpdated] = ?)) AND ((? = 1 AND [DaysUsedUpdated1] IS NULL) OR ([DaysUsedUpdated1] = ?)))";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UninstallDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsed", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData1", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData1", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData2", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData2", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData3", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData3", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsedUpdated", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_IPAddress1", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SoftwareVersion1", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OS1", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Country1", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Trial1", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerName1", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstalledDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UninstallDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UninstallDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ExpiryDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ActivationKey1", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerID1", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ComputerKey1", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductMajorVersion1", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductMinorVersion1", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ProductName1", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LastAccessedDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_DaysUsed", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_DaysUsed1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_DaysUsedUpdated", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_DaysUsedUpdated1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Original, false, null));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            this._connection.ConnectionString = global::CalneLio.Properties.Settings.Default.qlmConnectionString;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[18];

            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, I" +
                @"nstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated FROM AnalyticsInstalls";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;

            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = "SELECT InstalledDate, COUNT(InstallID) AS TotalInstallsForDay FROM AnalyticsInsta" +
                "lls GROUP BY InstalledDate ORDER BY InstalledDate";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));

            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = "SELECT DISTINCT InstalledDate FROM AnalyticsInstalls WHERE (InstalledDate IS NOT" +
                " NULL) ORDER BY InstalledDate DESC";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData1", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData1", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData2", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData2", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData3", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData3", global::System.Data.DataRowVersion.Current, false, null));

            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = "SELECT COUNT(InstallID) AS TotalInstalls FROM AnalyticsInstalls";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Current, false, null));

            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = "DELETE FROM AnalyticsInstalls";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;

            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = "DELETE FROM AnalyticsInstalls WHERE (InstallID = ?)";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));

            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = "DELETE FROM AnalyticsInstalls WHERE (InstalledDate = ?)";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstalledDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "InstalledDate", global::System.Data.DataRowVersion.Original, false, null));

            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            this._commandCollection[7].CommandText = "{? = procGetTotalInstallsForToday}";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.StoredProcedure;
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("RETURN_VALUE", global::System.Data.OleDb.OleDbType.Integer, 807, global::System.Data.ParameterDirection.ReturnValue, 10, 63, null, global::System.Data.DataRowVersion.Current, false, null));

            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = "SELECT InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, I" +
                @"nstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated, ISNULL(DaysUsed * (CASE WHEN ProductMajorVersion >= 17 THEN 200 ELSE 100 END), 0) / (CASE WHEN DaysUsed" +
                " > 0 AND DATEDIFF(day, InstalledDate, GETDATE()) > 0 THEN DATEDIFF(day, InstalledD" +
                "ate, GETDATE()) ELSE NULL END) AS PercentileUsed FROM AnalyticsInstalls";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;

            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            this._commandCollection[9].CommandText = "SELECT InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, I" +
                @"nstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated, ISNULL(DaysUsed * (CASE WHEN ProductMajorVersion < 16 THEN 100 ELSE 200 END),0) / (CASE WHEN DaysUsed > 0 AND DATEDIFF(day, InstalledDate, GETDATE()) > 0 THEN DATEDIFF(day, InstalledDate, GETDATE()) ELSE NULL END) AS PercentileUsed FROM AnalyticsInstalls ORDER BY InstalledDate";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;

            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            this._commandCollection[10].CommandText = "SELECT InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, I" +
                @"nstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated, ISNULL(DaysUsed * (CASE WHEN ProductMajorVersion < 16 THEN 100 ELSE 200 END),0) / (CASE WHEN DaysUsed > 0 AND DATEDIFF(day, InstalledDate, GETDATE()) > 0 THEN DATEDIFF(day, InstalledDate, GETDATE()) ELSE NULL END) AS PercentileUsed FROM AnalyticsInstalls WHERE (InstallID = ?) ORDER BY InstalledDate";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("InstallID", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Current, false, null));

            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            this._commandCollection[11].CommandText = "SELECT TOP(1) * FROM LicenseKeys WHERE LicenseKey = ? AND ProductID = 17 ORDER BY" +
                " Licenses DESC";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Param1", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Param2", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));

            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            this._commandCollection[12].CommandText = "UPDATE AnalyticsInstalls SET UninstallDate = ? WHERE (InstallID = ?)";
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UninstallDate", global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "UninstallDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallID", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));

            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            this._commandCollection[13].CommandText = "UPDATE AnalyticsInstalls SET ComputerKey = REPLACE(ComputerKey, \'-\', \'\') WHERE " +
                "(ProductMajorVersion IS NOT NULL) AND (DaysUsed IS NOT NULL)";
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;

            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            this._commandCollection[14].CommandText = "UPDATE AnalyticsInstalls SET DaysUsed = ?, DaysUsedUpdated = ? WHERE (InstallID =" +
                " ?)";
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsed", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsed", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("DaysUsedUpdated", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "DaysUsedUpdated", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallID", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));

            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            this._commandCollection[15].CommandText = @"UPDATE AnalyticsInstalls SET IPAddress = ?, SoftwareVersion = ?, OS = ?, Country = ?, Trial = ?, ComputerName = ?, ActivationKey = ?, ComputerID = ?, ComputerKey = ?, ProductName = ?, ProductMajorVersion = ?, ProductMinorVersion = ?, LastAccessedDate = ? WHERE (InstallID = ?) AND ((? = 1 AND [IPAddress] IS NULL) OR ([IPAddress] = ?)) AND ((? = 1 AND [IPAddress1] IS NULL) OR ([IPAddress1] = ?)) AND ((? = 1 AND [SoftwareVersion] IS NULL) OR ([SoftwareVersion] = ?)) AND ((? = 1 AND [SoftwareVersion1] IS NULL) OR ([SoftwareVersion1] = ?)) AND ((? = 1 AND [OS] IS NULL) OR ([OS] = ?)) AND ((? = 1 AND [OS1] IS NULL) OR ([OS1] = ?)) AND ((? = 1 AND [Country] IS NULL) OR ([Country] = ?)) AND ((? = 1 AND [Country1] IS NULL) OR ([Country1] = ?)) AND ((? = 1 AND [Trial] = ?) OR ([Trial] = ?) OR ([Trial1] = ?) OR ([Trial] IS NULL AND ? = 1 AND [Trial1] IS NULL)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ComputerName1] IS NULL) OR ([ComputerName1] = ?)) AND ((? = 1 AND [ActivationKey] IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ActivationKey1] IS NULL) OR ([ActivationKey1] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [ComputerID1] IS NULL) OR ([ComputerID1] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerKey1] IS NULL) OR ([ComputerKey1] = ?)) AND ((? = 1 AND [ProductName] IS NULL) OR ([ProductName] = ?)) AND ((? = 1 AND [ProductName1] IS NULL) OR ([ProductName1] = ?)) AND ((? = 1 AND [ProductMajorVersion] IS NULL) OR ([ProductMajorVersion] = ?)) AND ((? = 1 AND [ProductMajorVersion1] IS NULL) OR ([ProductMajorVersion1] = ?)) AND ((? = 1 AND [ProductMinorVersion] IS NULL) OR ([ProductMinorVersion] = ?)) AND ((? = 1 AND [ProductMinorVersion1] IS NULL) OR ([ProductMinorVersion1] = ?)) AND ((? = 1 AND [LastAccessedDate] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [LastAccessedDate1] IS NULL) OR ([LastAccessedDate1] = ?)) AND ((? = 1 AND [DaysUsed] IS NULL) OR ([DaysUsed] = ?)) AND ((? = 1 AND [DaysUsed1] IS NULL) OR ([DaysUsed1] = ?)) AND ((? = 1 AND [DaysUsedUpdated] IS NULL) OR ([DaysUsedUpdated] = ?)) AND ((? = 1 AND [DaysUsedUpdated1] IS NULL) OR ([DaysUsedUpdated1] = ?))";
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));

            this._commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[16].Connection = this.Connection;
            this._commandCollection[16].CommandText = @"UPDATE AnalyticsInstalls SET IPAddress = ?, SoftwareVersion = ?, OS = ?, Country = ?, Trial = ?, ComputerName = ?, ActivationKey = ?, ComputerID = ?, ComputerKey = ?, ProductName = ?, ProductMajorVersion = ?, ProductMinorVersion = ?, LastAccessedDate = ?, CustomData1 = ?, CustomData2 = ?, CustomData3 = ?, DaysUsedUpdated = ? WHERE (InstallID = ?) AND ((? = 1 AND [IPAddress] IS NULL) OR ([IPAddress] = ?)) AND ((? = 1 AND [IPAddress1] IS NULL) OR ([IPAddress1] = ?)) AND ((? = 1 AND [SoftwareVersion] IS NULL) OR ([SoftwareVersion] = ?)) AND ((? = 1 AND [SoftwareVersion1] IS NULL) OR ([SoftwareVersion1] = ?)) AND ((? = 1 AND [OS] IS NULL) OR ([OS] = ?)) AND ((? = 1 AND [OS1] IS NULL) OR ([OS1] = ?)) AND ((? = 1 AND [Country] IS NULL) OR ([Country] = ?)) AND ((? = 1 AND [Country1] IS NULL) OR ([Country1] = ?)) AND ((? = 1 AND [Trial] = ?) OR ([Trial] = ?) OR ([Trial1] = ?) OR ([Trial] IS NULL AND ? = 1 AND [Trial1] IS NULL)) AND ((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?)) AND ((? = 1 AND [ComputerName1] IS NULL) OR ([ComputerName1] = ?)) AND ((? = 1 AND [ActivationKey] IS NULL) OR ([ActivationKey] = ?)) AND ((? = 1 AND [ActivationKey1] IS NULL) OR ([ActivationKey1] = ?)) AND ((? = 1 AND [ComputerID] IS NULL) OR ([ComputerID] = ?)) AND ((? = 1 AND [ComputerID1] IS NULL) OR ([ComputerID1] = ?)) AND ((? = 1 AND [ComputerKey] IS NULL) OR ([ComputerKey] = ?)) AND ((? = 1 AND [ComputerKey1] IS NULL) OR ([ComputerKey1] = ?)) AND ((? = 1 AND [ProductName] IS NULL) OR ([ProductName] = ?)) AND ((? = 1 AND [ProductName1] IS NULL) OR ([ProductName1] = ?)) AND ((? = 1 AND [ProductMajorVersion] IS NULL) OR ([ProductMajorVersion] = ?)) AND ((? = 1 AND [ProductMajorVersion1] IS NULL) OR ([ProductMajorVersion1] = ?)) AND ((? = 1 AND [ProductMinorVersion] IS NULL) OR ([ProductMinorVersion] = ?)) AND ((? = 1 AND [ProductMinorVersion1] IS NULL) OR ([ProductMinorVersion1] = ?)) AND ((? = 1 AND [LastAccessedDate] IS NULL) OR ([LastAccessedDate] = ?)) AND ((? = 1 AND [LastAccessedDate1] IS NULL) OR ([LastAccessedDate1] = ?)) AND ((? = 1 AND [DaysUsed] IS NULL) OR ([DaysUsed] = ?)) AND ((? = 1 AND [DaysUsed1] IS NULL) OR ([DaysUsed1] = ?)) AND ((? = 1 AND [DaysUsedUpdated] IS NULL) OR ([DaysUsedUpdated] = ?)) AND ((? = 1 AND [DaysUsedUpdated1] IS NULL) OR ([DaysUsedUpdated1] = ?))";
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SoftwareVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "SoftwareVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OS", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "OS", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Country", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "Country", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Trial", global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, "Trial", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 63, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductName", global::System.Data.OleDb.OleDbType.VarWChar, 41, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMajorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMajorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ProductMinorVersion", global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ProductMinorVersion", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData1", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData1", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData1If", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData1", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData2", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData2", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData2If", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData2", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData3", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData3", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomData3If", global::System.Data.OleDb.OleDbType.VarWChar, 807, global::System.Data.ParameterDirection.Input, 0, 0, "CustomData3", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));

            this._commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[17].Connection = this.Connection;
            this._commandCollection[17].CommandText = "UPDATE AnalyticsInstalls SET LastAccessedDate = ? WHERE (InstallID = ?)";
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_InstallID", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "InstallID", global::System.Data.DataRowVersion.Original, false, null));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable = new AnalyticsInstallsDs.AnalyticsInstallsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillBy(AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[7];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetInstalledTrialsPerDay() {
            this.Adapter.SelectCommand = this.CommandCollection[7];
            AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable = new AnalyticsInstallsDs.AnalyticsInstallsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillByWithCalculatedFields(AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[8];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetDataWithCalculatedFields() {
            this.Adapter.SelectCommand = this.CommandCollection[8];
            AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable = new AnalyticsInstallsDs.AnalyticsInstallsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetAllInstalls() {
            this.Adapter.SelectCommand = this.CommandCollection[9];
            AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable = new AnalyticsInstallsDs.AnalyticsInstallsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetInstallInfo(string InstallID) {
            this.Adapter.SelectCommand = this.CommandCollection[10];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(InstallID));
            }
            AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable = new AnalyticsInstallsDs.AnalyticsInstallsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetLicenseInfoByActivationKey(string Param1, string Param2) {
            this.Adapter.SelectCommand = this.CommandCollection[11];
            if ((Param1 == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((string)(Param1));
            }
            if ((Param2 == null)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = ((string)(Param2));
            }
            AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable = new AnalyticsInstallsDs.AnalyticsInstallsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(AnalyticsInstallsDs dataSet) {
            return this.Adapter.Update(dataSet, "AnalyticsInstalls");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(string InstallID, string IPAddress, string IPAddress1, string SoftwareVersion, string SoftwareVersion1, string OS, string OS1, string Country, string Country1, bool Trial, bool Trial1, string ComputerName, string ComputerName1, System.Nullable<System.DateTime> InstalledDate, System.Nullable<System.DateTime> InstalledDate1, System.Nullable<System.DateTime> UninstallDate, System.Nullable<System.DateTime> UninstallDate1, System.Nullable<System.DateTime> ExpiryDate, System.Nullable<System.DateTime> ExpiryDate1, string ActivationKey, string ActivationKey1, string ComputerID, string ComputerID1, string ComputerKey, string ComputerKey1, string ProductMajorVersion, string ProductMajorVersion1, string ProductMinorVersion, string ProductMinorVersion1, string ProductName, string ProductName1, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<System.DateTime> LastAccessedDate1, System.Nullable<int> DaysUsed, System.Nullable<int> DaysUsed1, System.Nullable<System.DateTime> DaysUsedUpdated, System.Nullable<System.DateTime> DaysUsedUpdated1) {
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                this.Adapter.DeleteCommand.Parameters[0].Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(IPAddress));
            }
            if ((IPAddress1 == null)) {
                this.Adapter.DeleteCommand.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[2].Value = ((object)(IPAddress1));
            }
            if ((SoftwareVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(SoftwareVersion));
            }
            if ((SoftwareVersion1 == null)) {
                this.Adapter.DeleteCommand.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[4].Value = ((object)(SoftwareVersion1));
            }
            if ((OS == null)) {
                this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(OS));
            }
            if ((OS1 == null)) {
                this.Adapter.DeleteCommand.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[6].Value = ((object)(OS1));
            }
            if ((Country == null)) {
                this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(Country));
            }
            if ((Country1 == null)) {
                this.Adapter.DeleteCommand.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[8].Value = ((object)(Country1));
            }
            this.Adapter.DeleteCommand.Parameters[9].Value = ((object)(Trial));
            this.Adapter.DeleteCommand.Parameters[10].Value = ((object)(Trial1));
            if ((ComputerName == null)) {
                this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(ComputerName));
            }
            if ((ComputerName1 == null)) {
                this.Adapter.DeleteCommand.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[12].Value = ((object)(ComputerName1));
            }
            if ((InstalledDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(InstalledDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            if ((InstalledDate1.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[14].Value = ((object)(InstalledDate1.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            if ((UninstallDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(UninstallDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            if ((UninstallDate1.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[16].Value = ((object)(UninstallDate1.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ExpiryDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(ExpiryDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ExpiryDate1.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[18].Value = ((object)(ExpiryDate1.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(ActivationKey));
            }
            if ((ActivationKey1 == null)) {
                this.Adapter.DeleteCommand.Parameters[20].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[20].Value = ((object)(ActivationKey1));
            }
            if ((ComputerID == null)) {
                this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(ComputerID));
            }
            if ((ComputerID1 == null)) {
                this.Adapter.DeleteCommand.Parameters[22].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[22].Value = ((object)(ComputerID1));
            }
            if ((ComputerKey == null)) {
                this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(ComputerKey));
            }
            if ((ComputerKey1 == null)) {
                this.Adapter.DeleteCommand.Parameters[24].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[24].Value = ((object)(ComputerKey1));
            }
            if ((ProductMajorVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMajorVersion1 == null)) {
                this.Adapter.DeleteCommand.Parameters[26].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[26].Value = ((object)(ProductMajorVersion1));
            }
            if ((ProductMinorVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(ProductMinorVersion));
            }
            if ((ProductMinorVersion1 == null)) {
                this.Adapter.DeleteCommand.Parameters[28].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[28].Value = ((object)(ProductMinorVersion1));
            }
            if ((ProductName == null)) {
                this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(ProductName));
            }
            if ((ProductName1 == null)) {
                this.Adapter.DeleteCommand.Parameters[30].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[30].Value = ((object)(ProductName1));
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(global::System.DBNull.Value));
            }
            if ((LastAccessedDate1.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[32].Value = ((object)(LastAccessedDate1.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[32].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsed.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(DaysUsed.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsed1.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[34].Value = ((object)(DaysUsed1.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[34].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsedUpdated.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsedUpdated1.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[36].Value = ((object)(DaysUsedUpdated1.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[36].Value = ((object)(global::System.DBNull.Value));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, System.Nullable<System.DateTime> UninstallDate, System.Nullable<System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, System.Nullable<System.DateTime> DaysUsedUpdated) {
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                this.Adapter.InsertCommand.Parameters[0].Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                this.Adapter.InsertCommand.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = ((object)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                this.Adapter.InsertCommand.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[2].Value = ((object)(SoftwareVersion));
            }
            if ((OS == null)) {
                this.Adapter.InsertCommand.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[3].Value = ((object)(OS));
            }
            if ((Country == null)) {
                this.Adapter.InsertCommand.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = ((object)(Country));
            }
            this.Adapter.InsertCommand.Parameters[5].Value = ((object)(Trial));
            if ((ComputerName == null)) {
                this.Adapter.InsertCommand.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[6].Value = ((object)(ComputerName));
            }
            if ((InstalledDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[7].Value = ((object)(InstalledDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((UninstallDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[8].Value = ((object)(UninstallDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ExpiryDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[9].Value = ((object)(ExpiryDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                this.Adapter.InsertCommand.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[10].Value = ((object)(ActivationKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.InsertCommand.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = ((object)(ComputerID));
            }
            if ((ComputerKey == null)) {
                this.Adapter.InsertCommand.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[12].Value = ((object)(ComputerKey));
            }
            if ((ProductMajorVersion == null)) {
                this.Adapter.InsertCommand.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[13].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                this.Adapter.InsertCommand.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[14].Value = ((object)(ProductMinorVersion));
            }
            if ((ProductName == null)) {
                this.Adapter.InsertCommand.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = ((object)(ProductName));
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[16].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsed.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[17].Value = ((object)(DaysUsed.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            if ((CustomData1 == null)) {
                this.Adapter.InsertCommand.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = ((object)(CustomData1));
            }
            if ((CustomData2 == null)) {
                this.Adapter.InsertCommand.Parameters[19].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[19].Value = ((object)(CustomData2));
            }
            if ((CustomData3 == null)) {
                this.Adapter.InsertCommand.Parameters[20].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[20].Value = ((object)(CustomData3));
            }
            if ((DaysUsedUpdated.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[21].Value = ((object)(DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[21].Value = ((object)(global::System.DBNull.Value));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, System.Nullable<System.DateTime> UninstallDate, System.Nullable<System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, System.Nullable<System.DateTime> DaysUsedUpdated, string Original_InstallID, string Original_IPAddress, string Original_IPAddress1, string Original_SoftwareVersion, string Original_SoftwareVersion1, string Original_OS, string Original_OS1, string Original_Country, string Original_Country1, bool Original_Trial, bool Original_Trial1, string Original_ComputerName, string Original_ComputerName1, System.Nullable<System.DateTime> Original_InstalledDate, System.Nullable<System.DateTime> Original_InstalledDate1, System.Nullable<System.DateTime> Original_UninstallDate, System.Nullable<System.DateTime> Original_UninstallDate1, System.Nullable<System.DateTime> Original_ExpiryDate, System.Nullable<System.DateTime> Original_ExpiryDate1, string Original_ActivationKey, string Original_ActivationKey1, string Original_ComputerID, string Original_ComputerID1, string Original_ComputerKey, string Original_ComputerKey1, string Original_ProductMajorVersion, string Original_ProductMajorVersion1, string Original_ProductMinorVersion, string Original_ProductMinorVersion1, string Original_ProductName, string Original_ProductName1, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<System.DateTime> Original_LastAccessedDate1, System.Nullable<int> Original_DaysUsed, System.Nullable<int> Original_DaysUsed1, System.Nullable<System.DateTime> Original_DaysUsedUpdated, System.Nullable<System.DateTime> Original_DaysUsedUpdated1) {
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[0].Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((object)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((object)(SoftwareVersion));
            }
            if ((OS == null)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((object)(OS));
            }
            if ((Country == null)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((object)(Country));
            }
            this.Adapter.UpdateCommand.Parameters[5].Value = ((object)(Trial));
            if ((ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((object)(ComputerName));
            }
            if ((InstalledDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((object)(InstalledDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((UninstallDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((object)(UninstallDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((object)(ExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((object)(ActivationKey));
            }
            if ((ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((object)(ComputerID));
            }
            if ((ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((object)(ComputerKey));
            }
            if ((ProductMajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((object)(ProductMinorVersion));
            }
            if ((ProductName == null)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((object)(ProductName));
            }
            if ((LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsed.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((object)(DaysUsed.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            if ((CustomData1 == null)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((object)(CustomData1));
            }
            if ((CustomData2 == null)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((object)(CustomData2));
            }
            if ((CustomData3 == null)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((object)(CustomData3));
            }
            if ((DaysUsedUpdated.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((object)(DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((string)(Original_InstallID));
            }
            if ((Original_IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(Original_IPAddress));
            }
            if ((Original_IPAddress1 == null)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((object)(Original_IPAddress1));
            }
            if ((Original_SoftwareVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((object)(Original_SoftwareVersion));
            }
            if ((Original_SoftwareVersion1 == null)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(Original_SoftwareVersion1));
            }
            if ((Original_OS == null)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(Original_OS));
            }
            if ((Original_OS1 == null)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(Original_OS1));
            }
            if ((Original_Country == null)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(Original_Country));
            }
            if ((Original_Country1 == null)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((object)(Original_Country1));
            }
            this.Adapter.UpdateCommand.Parameters[31].Value = ((object)(Original_Trial));
            this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(Original_Trial1));
            if ((Original_ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((object)(Original_ComputerName));
            }
            if ((Original_ComputerName1 == null)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(Original_ComputerName1));
            }
            if ((Original_InstalledDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(Original_InstalledDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstalledDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(Original_InstalledDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_UninstallDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(Original_UninstallDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_UninstallDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(Original_UninstallDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ExpiryDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(Original_ExpiryDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ExpiryDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(Original_ExpiryDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_ActivationKey == null)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(Original_ActivationKey));
            }
            if ((Original_ActivationKey1 == null)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(Original_ActivationKey1));
            }
            if ((Original_ComputerID == null)) {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(Original_ComputerID));
            }
            if ((Original_ComputerID1 == null)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(Original_ComputerID1));
            }
            if ((Original_ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(Original_ComputerKey));
            }
            if ((Original_ComputerKey1 == null)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(Original_ComputerKey1));
            }
            if ((Original_ProductMajorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(Original_ProductMajorVersion));
            }
            if ((Original_ProductMajorVersion1 == null)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(Original_ProductMajorVersion1));
            }
            if ((Original_ProductMinorVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(Original_ProductMinorVersion));
            }
            if ((Original_ProductMinorVersion1 == null)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(Original_ProductMinorVersion1));
            }
            if ((Original_ProductName == null)) {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(Original_ProductName));
            }
            if ((Original_ProductName1 == null)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(Original_ProductName1));
            }
            if ((Original_LastAccessedDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(Original_LastAccessedDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_LastAccessedDate1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(Original_LastAccessedDate1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_DaysUsed.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(Original_DaysUsed.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_DaysUsed1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(Original_DaysUsed1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_DaysUsedUpdated.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(Original_DaysUsedUpdated.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_DaysUsedUpdated1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(Original_DaysUsedUpdated1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(global::System.DBNull.Value));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, System.Nullable<System.DateTime> UninstallDate, System.Nullable<System.DateTime> ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductMajorVersion, string ProductMinorVersion, string ProductName, System.Nullable<System.DateTime> LastAccessedDate, System.Nullable<int> DaysUsed, string CustomData1, string CustomData2, string CustomData3, System.Nullable<System.DateTime> DaysUsedUpdated, string Original_InstallID, string Original_IPAddress, string Original_IPAddress1, string Original_SoftwareVersion, string Original_SoftwareVersion1, string Original_OS, string Original_OS1, string Original_Country, string Original_Country1, bool Original_Trial, bool Original_Trial1, string Original_ComputerName, string Original_ComputerName1, System.Nullable<System.DateTime> Original_InstalledDate, System.Nullable<System.DateTime> Original_InstalledDate1, System.Nullable<System.DateTime> Original_UninstallDate, System.Nullable<System.DateTime> Original_UninstallDate1, System.Nullable<System.DateTime> Original_ExpiryDate, System.Nullable<System.DateTime> Original_ExpiryDate1, string Original_ActivationKey, string Original_ActivationKey1, string Original_ComputerID, string Original_ComputerID1, string Original_ComputerKey, string Original_ComputerKey1, string Original_ProductMajorVersion, string Original_ProductMajorVersion1, string Original_ProductMinorVersion, string Original_ProductMinorVersion1, string Original_ProductName, string Original_ProductName1, System.Nullable<System.DateTime> Original_LastAccessedDate, System.Nullable<System.DateTime> Original_LastAccessedDate1, System.Nullable<int> Original_DaysUsed, System.Nullable<int> Original_DaysUsed1, System.Nullable<System.DateTime> Original_DaysUsedUpdated, System.Nullable<System.DateTime> Original_DaysUsedUpdated1) {
            return this.Update(Original_InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, InstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductMajorVersion, ProductMinorVersion, ProductName, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated, Original_InstallID, Original_IPAddress, Original_IPAddress1, Original_SoftwareVersion, Original_SoftwareVersion1, Original_OS, Original_OS1, Original_Country, Original_Country1, Original_Trial, Original_Trial1, Original_ComputerName, Original_ComputerName1, Original_InstalledDate, Original_InstalledDate1, Original_UninstallDate, Original_UninstallDate1, Original_ExpiryDate, Original_ExpiryDate1, Original_ActivationKey, Original_ActivationKey1, Original_ComputerID, Original_ComputerID1, Original_ComputerKey, Original_ComputerKey1, Original_ProductMajorVersion, Original_ProductMajorVersion1, Original_ProductMinorVersion, Original_ProductMinorVersion1, Original_ProductName, Original_ProductName1, Original_LastAccessedDate, Original_LastAccessedDate1, Original_DaysUsed, Original_DaysUsed1, Original_DaysUsedUpdated, Original_DaysUsedUpdated1);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int AddInstall(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, System.Nullable<bool> Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.Nullable<System.DateTime> LastAccessedDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                command.Parameters[0].Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                command.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[1].Value = ((object)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                command.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[2].Value = ((object)(SoftwareVersion));
            }
            if ((OS == null)) {
                command.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[3].Value = ((object)(OS));
            }
            if ((Country == null)) {
                command.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[4].Value = ((object)(Country));
            }
            if ((Trial.HasValue == true)) {
                command.Parameters[5].Value = ((object)(Trial.Value));
            }
            else {
                command.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ComputerName == null)) {
                command.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[6].Value = ((object)(ComputerName));
            }
            if ((InstalledDate.HasValue == true)) {
                command.Parameters[7].Value = ((object)(InstalledDate.Value));
            }
            else {
                command.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                command.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[8].Value = ((object)(ActivationKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[9].Value = ((object)(ComputerID));
            }
            if ((ComputerKey == null)) {
                command.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[10].Value = ((object)(ComputerKey));
            }
            if ((ProductName == null)) {
                command.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[11].Value = ((object)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                command.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[12].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                command.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[13].Value = ((object)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[14].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[14].Value = ((object)(global::System.DBNull.Value));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int AddInstallWithCustomData(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, System.Nullable<bool> Trial, string ComputerName, System.Nullable<System.DateTime> InstalledDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.Nullable<System.DateTime> LastAccessedDate, string CustomData1, string CustomData2, string CustomData3) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                command.Parameters[0].Value = ((string)(InstallID));
            }
            if ((IPAddress == null)) {
                command.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[1].Value = ((object)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                command.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[2].Value = ((object)(SoftwareVersion));
            }
            if ((OS == null)) {
                command.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[3].Value = ((object)(OS));
            }
            if ((Country == null)) {
                command.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[4].Value = ((object)(Country));
            }
            if ((Trial.HasValue == true)) {
                command.Parameters[5].Value = ((object)(Trial.Value));
            }
            else {
                command.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ComputerName == null)) {
                command.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[6].Value = ((object)(ComputerName));
            }
            if ((InstalledDate.HasValue == true)) {
                command.Parameters[7].Value = ((object)(InstalledDate.Value));
            }
            else {
                command.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ActivationKey == null)) {
                command.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[8].Value = ((object)(ActivationKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[9].Value = ((object)(ComputerID));
            }
            if ((ComputerKey == null)) {
                command.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[10].Value = ((object)(ComputerKey));
            }
            if ((ProductName == null)) {
                command.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[11].Value = ((object)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                command.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[12].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                command.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[13].Value = ((object)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[14].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            if ((CustomData1 == null)) {
                command.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[15].Value = ((object)(CustomData1));
            }
            if ((CustomData2 == null)) {
                command.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[16].Value = ((object)(CustomData2));
            }
            if ((CustomData3 == null)) {
                command.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[17].Value = ((object)(CustomData3));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual System.Nullable<int> CountInstallsByID(string InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[3];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                command.Parameters[0].Value = ((string)(InstallID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteInstall(string InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[5];
            if ((InstallID == null)) {
                throw new global::System.ArgumentNullException("InstallID");
            }
            else {
                command.Parameters[0].Value = ((string)(InstallID));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteInstallByDate(System.Nullable<System.DateTime> InstalledDate) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[6];
            if ((InstalledDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(InstalledDate.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(global::System.DBNull.Value));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int RemoveInstall(System.Nullable<System.DateTime> UninstallDate, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[12];
            if ((UninstallDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(UninstallDate.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                command.Parameters[1].Value = ((string)(Original_InstallID));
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateDaysUsed(System.Nullable<int> DaysUsed, System.Nullable<System.DateTime> DaysUsedUpdated, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[14];
            if ((DaysUsed.HasValue == true)) {
                command.Parameters[0].Value = ((object)(DaysUsed.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DaysUsedUpdated.HasValue == true)) {
                command.Parameters[1].Value = ((object)(DaysUsedUpdated.Value));
            }
            else {
                command.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                command.Parameters[2].Value = ((string)(Original_InstallID));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateInstall(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.Nullable<System.DateTime> LastAccessedDate, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[15];
            if ((IPAddress == null)) {
                command.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                command.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[1].Value = ((object)(SoftwareVersion));
            }
            if ((OS == null)) {
                command.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[2].Value = ((object)(OS));
            }
            if ((Country == null)) {
                command.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[3].Value = ((object)(Country));
            }
            command.Parameters[4].Value = ((object)(Trial));
            if ((ComputerName == null)) {
                command.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[5].Value = ((object)(ComputerName));
            }
            if ((ActivationKey == null)) {
                command.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[6].Value = ((object)(ActivationKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[7].Value = ((object)(ComputerID));
            }
            if ((ComputerKey == null)) {
                command.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[8].Value = ((object)(ComputerKey));
            }
            if ((ProductName == null)) {
                command.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[9].Value = ((object)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                command.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[10].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                command.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[11].Value = ((object)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[12].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                command.Parameters[13].Value = ((string)(Original_InstallID));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateInstallWithCustomData(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.Nullable<System.DateTime> LastAccessedDate, string CustomData1, string CustomData1If, string CustomData2, string CustomData2If, string CustomData3, string CustomData3If, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[16];
            if ((IPAddress == null)) {
                command.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(IPAddress));
            }
            if ((SoftwareVersion == null)) {
                command.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[1].Value = ((object)(SoftwareVersion));
            }
            if ((OS == null)) {
                command.Parameters[2].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[2].Value = ((object)(OS));
            }
            if ((Country == null)) {
                command.Parameters[3].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[3].Value = ((object)(Country));
            }
            command.Parameters[4].Value = ((object)(Trial));
            if ((ComputerName == null)) {
                command.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[5].Value = ((object)(ComputerName));
            }
            if ((ActivationKey == null)) {
                command.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[6].Value = ((object)(ActivationKey));
            }
            if ((ComputerID == null)) {
                command.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[7].Value = ((object)(ComputerID));
            }
            if ((ComputerKey == null)) {
                command.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[8].Value = ((object)(ComputerKey));
            }
            if ((ProductName == null)) {
                command.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[9].Value = ((object)(ProductName));
            }
            if ((ProductMajorVersion == null)) {
                command.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[10].Value = ((object)(ProductMajorVersion));
            }
            if ((ProductMinorVersion == null)) {
                command.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[11].Value = ((object)(ProductMinorVersion));
            }
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[12].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            if ((CustomData1 == null)) {
                command.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[13].Value = ((object)(CustomData1));
            }
            if ((CustomData1If == null)) {
                command.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[14].Value = ((object)(CustomData1If));
            }
            if ((CustomData2 == null)) {
                command.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[15].Value = ((object)(CustomData2));
            }
            if ((CustomData2If == null)) {
                command.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[16].Value = ((object)(CustomData2If));
            }
            if ((CustomData3 == null)) {
                command.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[17].Value = ((object)(CustomData3));
            }
            if ((CustomData3If == null)) {
                command.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            }
            else {
                command.Parameters[18].Value = ((object)(CustomData3If));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                command.Parameters[19].Value = ((string)(Original_InstallID));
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(System.Nullable<System.DateTime> LastAccessedDate, string Original_InstallID) {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[17];
            if ((LastAccessedDate.HasValue == true)) {
                command.Parameters[0].Value = ((object)(LastAccessedDate.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Original_InstallID == null)) {
                throw new global::System.ArgumentNullException("Original_InstallID");
            }
            else {
                command.Parameters[1].Value = ((string)(Original_InstallID));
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
    }
}
