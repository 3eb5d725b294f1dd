/*
 * Wraps one IllegalComputers table behind OleDb commands and fills, reads and writes that table
 * through a typed IllegalComputersDataTable. The adapter, the connection and an array of eight
 * commands are all built lazily, the first time a property reads its backing field and finds it
 * null. Fill and the Get methods point the adapter's select command at one entry of that array
 * before filling. The Update overloads hand rows to the adapter's own insert, update and delete
 * commands. The direct query methods instead set parameter values by position, open the shared
 * connection only if needed, and restore its earlier closed state afterwards.
 */
namespace CustomerDataLib.IllegalComputersDsTableAdapters {
    /// <summary>
    /// Every command built here, in the adapter and in the command array, is given the same
    /// connection object, and the Connection and Transaction setters push new values onto all of
    /// them. State therefore lives in this one instance. The select command of the adapter is
    /// switched by each read method, so two threads sharing an instance can overwrite each other's
    /// parameters and select command. Use one instance per unit of work when calls can overlap.
    /// </summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class IllegalComputersTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Holds the data adapter built by InitAdapter on first use of the Adapter property. It
        /// carries the table mapping and the insert, update and delete commands that the Update
        /// overloads use. Its select command is not set there; it is assigned from
        /// CommandCollection by each read method.
        /// </summary>
        private global::System.Data.OleDb.OleDbDataAdapter _adapter;
        
        /// <summary>
        /// Backing field for Connection. It stays null until Connection is first read, when
        /// InitConnection creates it from the settings value, or until a caller assigns one through
        /// the setter.
        /// </summary>
        private global::System.Data.OleDb.OleDbConnection _connection;
        
        /// <summary>
        /// Last transaction assigned through the Transaction setter. The getter only returns this
        /// field; nothing in this class begins, commits or rolls back the transaction.
        /// </summary>
        private global::System.Data.OleDb.OleDbTransaction _transaction;
        
        /// <summary>
        /// Eight prepared commands built by InitCommandCollection: index 0 selects all rows, 1
        /// deletes all rows, 2 deletes by ID, 3 selects by ActivationKey, 4 selects by ComputerKey,
        /// 5 selects by ID, 6 inserts a row, and 7 sets UserID by ComputerKey. The query methods
        /// refer to them by these fixed indexes, so inserting or reordering entries would silently
        /// bind methods to the wrong SQL.
        /// </summary>
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;
        
        /// <summary>
        /// Read by Fill only; the constructor sets it to true, so Fill empties the target table
        /// before loading unless a caller turns it off to append rows.
        /// </summary>
        private bool _clearBeforeFill;
        
        /// <summary>
        /// Reads and writes the timeout of the adapter's insert command, which is used by Insert
        /// and by the Update overloads. Reading Adapter here builds the adapter on first use, so
        /// this property never sees a missing insert command unless InitAdapter changes.
        /// </summary>
        public int InsertCommandTimeout {
            // Goes through the Adapter property, not the field, so the adapter and its insert
            // command exist before the timeout is read.
            get {
                return CommandTimeoutGetter.GetCommandTimeout(InsertCommandAccessor.GetInsertCommand(Adapter));
            }
            // Only the adapter's insert command changes here; command 6 in CommandCollection, used
            // by InsertComputer, keeps its own timeout, which SetCommandTimeout covers.
            set {
                CommandTimeoutSetter.SetCommandTimeout(InsertCommandAccessor.GetInsertCommand(Adapter), value);
            }
        }
        
        /// <summary>
        /// Same pattern as InsertCommandTimeout but for the adapter's update command, used by the
        /// Update method with explicit values and by the row-based Update overloads; UpdateUserID
        /// uses command 7 instead and is not affected.
        /// </summary>
        public int UpdateCommandTimeout {
            get {
                return CommandTimeoutGetter.GetCommandTimeout(UpdateCommandAccessor.GetUpdateCommand(Adapter));
            }
            set {
                CommandTimeoutSetter.SetCommandTimeout(UpdateCommandAccessor.GetUpdateCommand(Adapter), value);
            }
        }
        
        /// <summary>
        /// Same pattern for the adapter's delete command, used by Delete and by the row-based
        /// Update overloads for deleted rows. DeleteAllComputers and DeleteComputer use commands 1
        /// and 2 from CommandCollection, which this setting does not reach.
        /// </summary>
        public int DeleteCommandTimeout {
            get {
                return CommandTimeoutGetter.GetCommandTimeout(DeleteCommandAccessor.GetDeleteCommand(Adapter));
            }
            set {
                CommandTimeoutSetter.SetCommandTimeout(DeleteCommandAccessor.GetDeleteCommand(Adapter), value);
            }
        }
        
        /// <summary>
        /// Acts on whichever command is currently the adapter's select command. Each read method
        /// reassigns it, so after GetIllegalComputersByID, for example, a value set here lands on
        /// command 5, and the next call to Fill switches back to command 0, whose timeout was not
        /// changed.
        /// </summary>
        public int SelectCommandTimeout {
            get {
                // The adapter is created without a select command, so on first use this assigns
                // command 0, the unfiltered select, giving the property something to read or
                // change.
                if ((SelectCommandAccessor.GetSelectCommand(Adapter) == null)) {
                    SelectCommandAssigner.SetSelectCommand(Adapter, CommandCollection[0]);
                }
                // Reads back through the accessor rather than using CommandCollection[0], because
                // an earlier read method may have assigned a different command.
                return CommandTimeoutGetter.GetCommandTimeout(SelectCommandAccessor.GetSelectCommand(Adapter));
            }
            set {
                // Same fallback as the getter: without it a timeout set before any read method ran
                // would have no command to attach to.
                if ((SelectCommandAccessor.GetSelectCommand(Adapter) == null)) {
                    SelectCommandAssigner.SetSelectCommand(Adapter, CommandCollection[0]);
                }
                CommandTimeoutSetter.SetCommandTimeout(SelectCommandAccessor.GetSelectCommand(Adapter), value);
            }
        }
        
        /// <summary>
        /// Creates the adapter without touching the database; the connection, the adapter and the
        /// commands are built later, on first access of their properties.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public IllegalComputersTableAdapter() {
            // Sets the default through the property, so Fill clears the target table before
            // loading until a caller sets ClearBeforeFill to false.
            this.ClearBeforeFill = true;
        }
        
        /// <summary>
        /// Lazy accessor for the data adapter. The first read runs InitAdapter, which in turn reads
        /// Connection, so the connection is created at that point too if it did not exist yet.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                // A null check, not a lock: two threads reading this at the same time on a new
                // instance could each run InitAdapter.
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        /// <summary>
        /// The shared connection for every command in this class. Reading it creates a connection
        /// from the settings string the first time; setting it rebinds all existing commands so
        /// that they keep using one connection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public global::System.Data.OleDb.OleDbConnection Connection {
            // InitConnection only assigns the connection string; the connection is not opened
            // here. The query methods open it when they find it closed.
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            // Assigning here rebinds the adapter's insert, delete and update commands and every
            // entry of CommandCollection. The adapter's select command is always one of those
            // entries, so it follows as well.
            set {
                // Stored before the commands are touched: if Adapter or CommandCollection are
                // built during this setter, InitAdapter and InitCommandCollection read Connection
                // and so pick up the new value rather than creating one from settings.
                this._connection = value;
                // The null checks guard against an adapter whose commands are absent; with
                // InitAdapter as written all three commands exist once Adapter has been read.
                if ((InsertCommandAccessor.GetInsertCommand(this.Adapter) != null)) {
                    CommandConnectionSetter.SetConnection(InsertCommandAccessor.GetInsertCommand(this.Adapter), value);
                }
                if ((DeleteCommandAccessor.GetDeleteCommand(this.Adapter) != null)) {
                    CommandConnectionSetter.SetConnection(DeleteCommandAccessor.GetDeleteCommand(this.Adapter), value);
                }
                if ((UpdateCommandAccessor.GetUpdateCommand(this.Adapter) != null)) {
                    CommandConnectionSetter.SetConnection(UpdateCommandAccessor.GetUpdateCommand(this.Adapter), value);
                }
                // Reading CommandCollection builds all eight commands if needed, so assigning a
                // connection forces their creation. Entries are checked for null before being
                // rebound.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        CommandConnectionSetter.SetConnection(this.CommandCollection[i], value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Lets code in this assembly enlist every command of this adapter in one transaction. The
        /// setter stores the value and copies it onto each command; it does not change the
        /// connection, so the transaction has to belong to the same connection these commands use.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::System.Data.OleDb.OleDbTransaction Transaction {
            get {
                return this._transaction;
            }
            // The copy happens only at assignment time: a command built later by a lazy
            // initializer would not get the transaction, which is why the setter forces both
            // Adapter and CommandCollection to exist first.
            set {
                this._transaction = value;
                // Covers all eight commands, including the one currently serving as the adapter's
                // select command; unlike the Connection setter this loop does not skip null
                // entries.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    CommandTransactionSetter.SetTransaction(this.CommandCollection[i], this._transaction);
                }
                // Reading Adapter here creates the adapter if it does not exist yet, so these
                // checks go on to the command accessors and set the transaction on each adapter
                // command that is present.
                if (((this.Adapter != null) 
                            && (DeleteCommandAccessor.GetDeleteCommand(this.Adapter) != null))) {
                    CommandTransactionSetter.SetTransaction(DeleteCommandAccessor.GetDeleteCommand(this.Adapter), this._transaction);
                }
                if (((this.Adapter != null) 
                            && (InsertCommandAccessor.GetInsertCommand(this.Adapter) != null))) {
                    CommandTransactionSetter.SetTransaction(InsertCommandAccessor.GetInsertCommand(this.Adapter), this._transaction);
                }
                if (((this.Adapter != null) 
                            && (UpdateCommandAccessor.GetUpdateCommand(this.Adapter) != null))) {
                    CommandTransactionSetter.SetTransaction(UpdateCommandAccessor.GetUpdateCommand(this.Adapter), this._transaction);
                }
            }
        }
        
        /// <summary>
        /// Lazy accessor for the eight prepared commands. The first read runs
        /// InitCommandCollection, which reads Connection and so may create the connection as well.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                // After initialization the field is never set back to null in this class, so later
                // reads return the same command objects and any parameter values left on them from
                // the previous call.
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        /// <summary>
        /// When true, Fill empties the table passed to it before loading; when false, fetched rows
        /// are added to those already present. The Get methods always create a new table, so this
        /// flag has no effect on them.
        /// </summary>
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
        
        /// <summary>
        /// Builds the data adapter used by the Update overloads, Insert, Update and Delete: a table
        /// mapping plus an insert, a delete and an update command. Parameter order in each command
        /// must follow the order of the ? markers in its SQL, because OleDb binds positionally and
        /// ignores the parameter names.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            // The adapter is assigned to the field first because the remaining steps read it back
            // through the field; they do not go through the Adapter property.
            this._adapter = AdapterFactory.CreateAdapter();
            // The mapping links the default source table name Table to the IllegalComputers table
            // of the typed data set, so results and updates line up with the typed table's
            // columns.
            global::System.Data.Common.DataTableMapping tableMapping = TableMappingFactory.CreateTableMapping();
            // Table is the name the adapter gives the first result set when filling, so this
            // mapping applies to every select command used with this adapter.
            SourceTableSetter.SetSourceTable(tableMapping, "Table");
            ColumnMappingSetter.SetDataSetTable(tableMapping, "IllegalComputers");
            // All twelve columns are mapped to identical names; a column added to the database
            // table without a matching entry here and in the typed table would not be carried by
            // these mappings.
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ActivationKey", "ActivationKey");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ComputerKey", "ComputerKey");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ComputerID", "ComputerID");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "LastAccessedDate", "LastAccessedDate");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "QlmVersion", "QlmVersion");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ComputerName", "ComputerName");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "IPAddress", "IPAddress");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "Reason", "Reason");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ID", "ID");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "UserID", "UserID");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ComputerType", "ComputerType");
            ColumnMappingAdder.AddColumnMapping(ColumnMappingsAccessor.GetColumnMappings(tableMapping), "ClientVersion", "ClientVersion");
            // The mapping is only registered after all column entries exist; the same object is
            // then used for every fill and update through this adapter.
            TableMappingAdder.AddTableMapping(TableMappingsAccessor.GetTableMappings(this._adapter), tableMapping);
            // The delete command is given its connection from the Connection property, so this
            // step creates the connection from settings if none was assigned before.
            DeleteCommandAssigner.SetDeleteCommand(this._adapter, CommandFactory.CreateCommand());
            CommandConnectionSetter.SetConnection(DeleteCommandAccessor.GetDeleteCommand(this._adapter), this.Connection);
            // Matches a row only when every column still holds the value it had when the row was
            // read. Nullable columns use a pair of markers: a flag that is 1 when the original was
            // null, then the original value. With flag 1 and value DBNull the clause reduces to
            // column IS NULL; with flag 0 and value X it reduces to column = X. ActivationKey,
            // ComputerID, LastAccessedDate and ID are compared directly and have no flag.
            InstanceHolder009.SetCommandText(DeleteCommandAccessor.GetDeleteCommand(this._adapter), "DELETE FROM [IllegalComputers] WHERE (([ActivationKey] = ?)) AND (((? = 1 AND [Co" +
                    "mputerKey] IS NULL) OR ([ComputerKey] = ?))) AND ([ComputerID] = ?) AND ([LastA" +
                    "ccessedDate] = ?) AND (((? = 1 AND [QlmVersion] IS NULL) OR ([QlmVersion] = ?))" +
                    ") AND (((? = 1 AND [ComputerName] IS NULL) OR ([ComputerName] = ?))) AND (((? =" +
                    " 1 AND [IPAddress] IS NULL) OR ([IPAddress] = ?))) AND (((? = 1 AND [Reason] IS" +
                    " NULL) OR ([Reason] = ?))) AND ([ID] = ?) AND (((? = 1 AND [UserID] IS NULL) OR" +
                    " ([UserID] = ?))) AND (((? = 1 AND [ComputerType] IS NULL) OR ([ComputerType] =" +
                    " ?))) AND (((? = 1 AND [ClientVersion] IS NULL) OR ([ClientVersion] = ?)))");
            // Plain SQL text, not a stored procedure name, so the ? markers are resolved
            // positionally by the OleDb provider.
            CommandTypeSetter.SetCommandType(DeleteCommandAccessor.GetDeleteCommand(this._adapter), global::System.Data.CommandType.Text);
            // Twenty parameters follow, one per ? marker in the delete text. Each takes its value
            // from the Original version of its source column, so a row whose values were edited
            // after loading is still located by what was read from the database.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            // Each Is_Null_ parameter shares its source column with the value parameter after it;
            // the two must stay adjacent and in this order, matching the (? = 1 AND col IS NULL)
            // OR (col = ?) pattern in the SQL.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ComputerKey", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_QlmVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_QlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ComputerName", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_IPAddress", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_Reason", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_Reason", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Original, false, null));
            // ID is sent as BigInt, the same type used for ID in commands 2 and 5 and the long
            // parameters of the methods below.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ClientVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, false, null));
            // The insert command lists eleven columns and no ID, so the table itself has to supply
            // ID for new rows; rows sent through Update are inserted without one.
            InsertCommandSetter.SetInsertCommand(this._adapter, CommandFactory.CreateCommand());
            CommandConnectionSetter.SetConnection(InsertCommandAccessor.GetInsertCommand(this._adapter), this.Connection);
            // Eleven ? markers in column order: ActivationKey, ComputerKey, ComputerID,
            // LastAccessedDate, QlmVersion, ComputerName, IPAddress, Reason, UserID, ComputerType,
            // ClientVersion. The eleven parameters below follow the same order, and the Insert
            // method sets indexes 0 to 10 in that order.
            InstanceHolder009.SetCommandText(InsertCommandAccessor.GetInsertCommand(this._adapter), "INSERT INTO [IllegalComputers] ([ActivationKey], [ComputerKey], [ComputerID], [L" +
                    "astAccessedDate], [QlmVersion], [ComputerName], [IPAddress], [Reason], [UserID]" +
                    ", [ComputerType], [ClientVersion]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");
            CommandTypeSetter.SetCommandType(InsertCommandAccessor.GetInsertCommand(this._adapter), global::System.Data.CommandType.Text);
            // Insert parameters read the Current version of each column, so the values sent are
            // the row's values as edited in memory.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("QlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("Reason", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this._adapter)), ParameterFactory.CreateParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            // The update command combines a SET list with the same concurrency filter used by the
            // delete command.
            UpdateCommandSetter.SetUpdateCommand(this._adapter, CommandFactory.CreateCommand());
            CommandConnectionSetter.SetConnection(UpdateCommandAccessor.GetUpdateCommand(this._adapter), this.Connection);
            // Eleven SET markers come first, then the twenty filter markers, thirty-one in all. A
            // change to the filter here has to be made both to the delete text and to the
            // parameter lists of both commands, or positions will no longer line up.
            InstanceHolder009.SetCommandText(UpdateCommandAccessor.GetUpdateCommand(this._adapter), "UPDATE [IllegalComputers] SET [ActivationKey] = ?, [ComputerKey] = ?, [ComputerI" +
                    "D] = ?, [LastAccessedDate] = ?, [QlmVersion] = ?, [ComputerName] = ?, [IPAddres" +
                    "s] = ?, [Reason] = ?, [UserID] = ?, [ComputerType] = ?, [ClientVersion] = ? WHE" +
                    "RE (([ActivationKey] = ?)) AND (((? = 1 AND [ComputerKey] IS NULL) OR ([Compute" +
                    "rKey] = ?))) AND ([ComputerID] = ?) AND ([LastAccessedDate] = ?) AND (((? = 1 A" +
                    "ND [QlmVersion] IS NULL) OR ([QlmVersion] = ?))) AND (((? = 1 AND [ComputerName" +
                    "] IS NULL) OR ([ComputerName] = ?))) AND (((? = 1 AND [IPAddress] IS NULL) OR (" +
                    "[IPAddress] = ?))) AND (((? = 1 AND [Reason] IS NULL) OR ([Reason] = ?))) AND ([" +
                    "ID] = ?) AND (((? = 1 AND [UserID] IS NULL) OR ([UserID] = ?))) AND (((? = 1 AN" +
                    "D [ComputerType] IS NULL) OR ([ComputerType] = ?))) AND (((? = 1 AND [ClientVer" +
                    "sion] IS NULL) OR ([ClientVersion] = ?)))");
            CommandTypeSetter.SetCommandType(UpdateCommandAccessor.GetUpdateCommand(this._adapter), global::System.Data.CommandType.Text);
            // Indexes 0 to 10 carry the new values from the Current row version, in the same
            // column order as the SET list.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("QlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Reason", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            // Indexes 11 to 30 repeat the delete command's twenty filter parameters, reading the
            // Original version; for example Original_ID ends up at index 24, which is where the
            // Update method writes it.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Original, false, null));
            // As in the delete command, this flag and the value after it together test
            // ComputerKey, so a row whose original ComputerKey was null is matched with IS NULL
            // instead of an equality that would never be true.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ComputerKey", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_QlmVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_QlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ComputerName", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_IPAddress", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_Reason", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_Reason", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Original, false, null));
            // The row's identity in the filter; because ID is never in the SET list, the update
            // never changes it.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Original, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Is_Null_Original_ClientVersion", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, true, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this._adapter)), ParameterFactory.CreateParameter("Original_ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Original, false, null));
        }
        
        /// <summary>
        /// Creates the shared connection and gives it the connection string from the
        /// qlmConnectionString setting of Settings.Default2. The connection is left closed.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // Called only from the Connection getter when the field is null, so a connection
            // assigned by a caller is never replaced here.
            this._connection = ConnectionFactory.CreateConnection();
            ConnectionStringSetter.SetConnectionString(this._connection, global::CustomerDataLib.Properties.Settings.Default2.qlmConnectionString);
        }
        
        /// <summary>
        /// Builds the eight commands behind the query methods. Every command is bound to Connection
        /// at build time; a later change of connection reaches them only through the Connection
        /// setter.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array length fixes how many commands exist; SetCommandTimeout, the Transaction
            // setter and the Connection setter all loop over exactly these entries.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[8];
            // Command 0 selects every column of every row with no filter. Fill and GetData use it,
            // and SelectCommandTimeout falls back to it.
            this._commandCollection[0] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[0], this.Connection);
            // The column list is in a different order from the insert and update commands; the
            // adapter's column mappings match by name, so the order here does not affect filling.
            InstanceHolder009.SetCommandText(this._commandCollection[0], "SELECT ID, ComputerKey, ComputerID, LastAccessedDate, QlmVersion, ComputerName" +
                    ", IPAddress, Reason, UserID, ComputerType, ActivationKey, ClientVersion FROM Il" +
                    "legalComputers");
            CommandTypeSetter.SetCommandType(this._commandCollection[0], global::System.Data.CommandType.Text);
            // Command 1 carries no WHERE clause and no parameters; DeleteAllComputers runs it and
            // returns the value its execution helper reports.
            this._commandCollection[1] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[1], this.Connection);
            InstanceHolder009.SetCommandText(this._commandCollection[1], "DELETE FROM IllegalComputers");
            CommandTypeSetter.SetCommandType(this._commandCollection[1], global::System.Data.CommandType.Text);
            // Command 2 deletes one row by ID. The single parameter is set by DeleteComputer at
            // index 0.
            this._commandCollection[2] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[2], this.Connection);
            InstanceHolder009.SetCommandText(this._commandCollection[2], "DELETE FROM IllegalComputers WHERE (ID = @Original_ID)");
            CommandTypeSetter.SetCommandType(this._commandCollection[2], global::System.Data.CommandType.Text);
            // Declared as BigInt with size 8, which matches the long passed by DeleteComputer.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[2]), ParameterFactory.CreateParameter("ID", global::System.Data.OleDb.OleDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            // Command 3 selects rows for one ActivationKey, ordered by ID so that results come
            // back in ascending ID order.
            this._commandCollection[3] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[3], this.Connection);
            InstanceHolder009.SetCommandText(this._commandCollection[3], "SELECT ID, ComputerKey, ComputerID, LastAccessedDate, QlmVersion, ComputerName" +
                    ", IPAddress, Reason, UserID, ComputerType, ActivationKey, ClientVersion FROM Il" +
                    "legalComputers WHERE (ActivationKey = @Param1) ORDER BY ID");
            CommandTypeSetter.SetCommandType(this._commandCollection[3], global::System.Data.CommandType.Text);
            // Bound positionally as the only parameter; GetIllegalComputersByActivationKey writes
            // it at index 0 after rejecting null.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[3]), ParameterFactory.CreateParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            // Command 4 selects by ComputerKey and also matches rows whose ComputerKey is NULL
            // when the parameter is NULL. GetIllegalComputersByComputerKey passes DBNull for a
            // null key.
            this._commandCollection[4] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[4], this.Connection);
            InstanceHolder009.SetCommandText(this._commandCollection[4], "SELECT ID, ComputerKey, ComputerID, LastAccessedDate, QlmVersion, ComputerName" +
                    ", IPAddress, Reason, UserID, ComputerType, ActivationKey, ClientVersion FROM Il" +
                    "legalComputers WHERE (ComputerKey = @Param1) OR (@Param1 IS NULL AND Computer" +
                    "Key IS NULL)");
            CommandTypeSetter.SetCommandType(this._commandCollection[4], global::System.Data.CommandType.Text);
            // Only one parameter is declared for this command; the method sets it at index 0.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[4]), ParameterFactory.CreateParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            // Command 5 selects a single row by its ID, used by GetIllegalComputersByID.
            this._commandCollection[5] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[5], this.Connection);
            InstanceHolder009.SetCommandText(this._commandCollection[5], "SELECT ID, ComputerKey, ComputerID, LastAccessedDate, QlmVersion, ComputerName" +
                    ", IPAddress, Reason, UserID, ComputerType, ActivationKey, ClientVersion FROM Il" +
                    "legalComputers WHERE (ID = @Param1)");
            CommandTypeSetter.SetCommandType(this._commandCollection[5], global::System.Data.CommandType.Text);
            // Current is the row version here, but since the method sets the value explicitly, the
            // version only matters if this command is used with row data.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[5]), ParameterFactory.CreateParameter("ID", global::System.Data.OleDb.OleDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Current, false, null));
            // Command 6 holds an INSERT followed by a SELECT of the same table. InsertComputer
            // runs it and returns the int its execution helper reports.
            this._commandCollection[6] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[6], this.Connection);
            // Parameter order is UserID first, then ActivationKey, ComputerKey, ComputerID,
            // ComputerName, LastAccessedDate and so on. This differs from the adapter's insert
            // command, so the two must not be filled with the same index plan.
            InstanceHolder009.SetCommandText(this._commandCollection[6], @"INSERT INTO IllegalComputers (UserID, ActivationKey, ComputerKey, ComputerID, ComputerName, LastAccessedDate, QlmVersion, IPAddress, Reason, ComputerType, ClientVersion) VALUES (@UserID, @ActivationKey, @ComputerKey, @ComputerID, @ComputerName, @LastAccessedDate, @QlmVersion, @IPAddress, @Reason, @ComputerType, @ClientVersion);
SELECT ID, ComputerKey, ComputerID, LastAccessedDate, QlmVersion, ComputerName, IPAddress, Reason, UserID, ComputerType, ActivationKey, ClientVersion FROM IllegalComputers WHERE (ID = @@IDENTITY) AND (ActivationKey = @Param1)");
            CommandTypeSetter.SetCommandType(this._commandCollection[6], global::System.Data.CommandType.Text);
            // The eleven parameters below follow the VALUES list order exactly; InsertComputer
            // writes them at indexes 0 to 10 in that order.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("ActivationKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ActivationKey", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("ComputerID", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("ComputerName", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerName", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("LastAccessedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LastAccessedDate", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("QlmVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "QlmVersion", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("IPAddress", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "IPAddress", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("Reason", global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, "Reason", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("ComputerType", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerType", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[6]), ParameterFactory.CreateParameter("ClientVersion", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "ClientVersion", global::System.Data.DataRowVersion.Current, false, null));
            // Command 7 changes only the UserID column of the rows whose ComputerKey equals the
            // given key; all other columns are left alone.
            this._commandCollection[7] = CommandFactory.CreateCommand();
            CommandConnectionSetter.SetConnection(this._commandCollection[7], this.Connection);
            // Two markers: the new UserID, then the ComputerKey to match. UpdateUserID writes
            // index 0 and index 1 in that order.
            InstanceHolder009.SetCommandText(this._commandCollection[7], "UPDATE IllegalComputers SET UserID = @UserID WHERE (ComputerKey = @Original_" +
                    "ComputerKey)");
            CommandTypeSetter.SetCommandType(this._commandCollection[7], global::System.Data.CommandType.Text);
            // UserID is declared as Integer with size 4, the width of the int carried by the
            // nullable argument of UpdateUserID.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[7]), ParameterFactory.CreateParameter("UserID", global::System.Data.OleDb.OleDbType.Integer, 4, global::System.Data.ParameterDirection.Input, 0, 0, "UserID", global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this._commandCollection[7]), ParameterFactory.CreateParameter("@Original_ComputerKey", global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "ComputerKey", global::System.Data.DataRowVersion.Original, false, null));
        }
        
        /// <summary>
        /// Loads every row into a caller-supplied typed table through command 0 and returns the
        /// number reported by AdapterFiller.Fill.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(IllegalComputersDs.IllegalComputersDataTable dataTable) {
            // The select command is switched on every call because the other read methods leave a
            // different command assigned.
            SelectCommandAssigner.SetSelectCommand(this.Adapter, this.CommandCollection[0]);
            // With ClearBeforeFill true, existing rows are removed first, so repeated calls return
            // a fresh snapshot rather than accumulating rows.
            if ((this.ClearBeforeFill == true)) {
                TableClearer.Clear(dataTable);
            }
            // The adapter uses the table mapping from InitAdapter, so results land in the
            // IllegalComputers columns of the typed table.
            int returnValue = AdapterFiller.Fill(this.Adapter, dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Same query as Fill but returns a newly created typed table, so the ClearBeforeFill flag
        /// plays no part here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetData() {
            // Reassigns command 0 because a previous Get call may have left a filtered command on
            // the adapter.
            SelectCommandAssigner.SetSelectCommand(this.Adapter, this.CommandCollection[0]);
            // A fresh table on every call; callers get an object they own and earlier results are
            // untouched.
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            AdapterFiller.Fill(this.Adapter, dataTable);
            return dataTable;
        }
        
        /// <summary>
        /// Returns the rows whose ActivationKey equals the argument, in ascending ID order. An
        /// empty table is returned when nothing matches.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetIllegalComputersByActivationKey(string ActivationKey) {
            // The select command is swapped before the argument check, so a call that throws still
            // leaves command 3 on the adapter for the next SelectCommandTimeout access.
            SelectCommandAssigner.SetSelectCommand(this.Adapter, this.CommandCollection[3]);
            // ActivationKey is required: null throws ArgumentNullException before any value is
            // written or any query runs.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException("ActivationKey");
            }
            else {
                // Writes the key into parameter 0 of the command just assigned, replacing whatever
                // value a previous call left there.
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(SelectCommandAccessor.GetSelectCommand(this.Adapter)), 0), ((string)(ActivationKey)));
            }
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            AdapterFiller.Fill(this.Adapter, dataTable);
            return dataTable;
        }
        
        /// <summary>
        /// Returns rows with the given ComputerKey. Passing null asks for the rows whose
        /// ComputerKey column is NULL instead of throwing.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetIllegalComputersByComputerKey(string ComputerKey) {
            // Command 4 goes onto the adapter here; its SQL pairs an equality test with an IS NULL
            // branch for the null case.
            SelectCommandAssigner.SetSelectCommand(this.Adapter, this.CommandCollection[4]);
            // Null becomes DBNull.Value, because a .NET null is not sent as a database NULL by the
            // parameter.
            if ((ComputerKey == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(SelectCommandAccessor.GetSelectCommand(this.Adapter)), 0), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(SelectCommandAccessor.GetSelectCommand(this.Adapter)), 0), ((string)(ComputerKey)));
            }
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            AdapterFiller.Fill(this.Adapter, dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetIllegalComputersByID(long ID) {
            // Looks up by primary ID. The argument is a non-nullable long, so there is no null
            // branch; an unknown ID gives an empty table.
            SelectCommandAssigner.SetSelectCommand(this.Adapter, this.CommandCollection[5]);
            // The cast to long matches the BigInt type declared for this parameter in
            // InitCommandCollection.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(SelectCommandAccessor.GetSelectCommand(this.Adapter)), 0), ((long)(ID)));
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            AdapterFiller.Fill(this.Adapter, dataTable);
            return dataTable;
        }
        
        /// <summary>
        /// Sends every pending change in the typed table to the database, using the adapter's
        /// insert, update and delete commands according to each row's state.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(IllegalComputersDs.IllegalComputersDataTable dataTable) {
            // Rows are matched by the concurrency filter in the update and delete commands, so a
            // row changed in the database since it was read is not matched by its filter.
            return AdapterUpdater.Update(this.Adapter, dataTable);
        }
        
        /// <summary>
        /// Same as the table overload, but picks the IllegalComputers table out of the data set by
        /// name; that name has to match the data set's table name.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(IllegalComputersDs dataSet) {
            // The name passed here is the table name used to select rows from the data set; it
            // matches the mapping target set in InitAdapter.
            return DataSetUpdater.Update(this.Adapter, dataSet, "IllegalComputers");
        }
        
        /// <summary>
        /// Saves one row by wrapping it in a one-element array and handing it to the rows-based
        /// path.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            // The row's RowState decides which adapter command runs; an unchanged row causes no
            // command to run.
            return RowsUpdater.Update(this.Adapter, new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        /// <summary>
        /// Saves the given rows, which may come from any table shaped like IllegalComputers,
        /// through the adapter's insert, update and delete commands.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // An empty array reaches the adapter with nothing to send; the value returned is
            // whatever RowsUpdater.Update reports.
            return RowsUpdater.Update(this.Adapter, dataRows);
        }
        
        /// <summary>
        /// Deletes one row by matching every original column value, using the adapter's delete
        /// command. The returned int is the value reported by InstanceHolder121.CancelCommand for
        /// that command.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, System.DateTime Original_LastAccessedDate, string Original_QlmVersion, string Original_ComputerName, string Original_IPAddress, string Original_Reason, long Original_ID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ComputerType, string Original_ClientVersion) {
            // Parameters are written at fixed indexes 0 to 19 that follow the ? order in the
            // delete SQL; an index shift here would compare columns against the wrong values.
            if ((Original_ActivationKey == null)) {
                throw new global::System.ArgumentNullException("Original_ActivationKey");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 0), ((string)(Original_ActivationKey)));
            }
            // Nullable string pair: flag at index 1, value at index 2. For example a null key
            // writes 1 and DBNull, so the filter becomes ComputerKey IS NULL; the key ABC writes 0
            // and ABC, so it becomes ComputerKey = ABC.
            if ((Original_ComputerKey == null)) {
                // The flag is boxed to object because the parameter was declared as Integer and
                // takes a plain numeric value.
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 1), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 2), global::System.DBNull.Value);
            }
            else {
                // Flag 0 disables the IS NULL branch, leaving only the equality test on the
                // original value.
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 1), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 2), ((string)(Original_ComputerKey)));
            }
            // ComputerID is compared without a null branch in the SQL, so null is rejected here
            // with ArgumentNullException instead of producing a filter that could never match.
            if ((Original_ComputerID == null)) {
                throw new global::System.ArgumentNullException("Original_ComputerID");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 3), ((string)(Original_ComputerID)));
            }
            // LastAccessedDate is a non-nullable DateTime parameter and is compared for exact
            // equality, so the value must equal the stored date as read, including its time part.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 4), ((System.DateTime)(Original_LastAccessedDate)));
            if ((Original_QlmVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 5), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 6), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 5), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 6), ((string)(Original_QlmVersion)));
            }
            if ((Original_ComputerName == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 7), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 8), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 7), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 8), ((string)(Original_ComputerName)));
            }
            if ((Original_IPAddress == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 9), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 10), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 9), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 10), ((string)(Original_IPAddress)));
            }
            if ((Original_Reason == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 11), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 12), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 11), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 12), ((string)(Original_Reason)));
            }
            // Original_ID sits at index 13, between the Reason pair and the UserID pair, matching
            // its position in the delete SQL.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 13), ((long)(Original_ID)));
            // For the nullable ints the test is reversed from the strings: having a value writes
            // flag 0 and the value, no value writes flag 1 and DBNull.
            if ((InstanceHolder086.HasValue(ref Original_UserID) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 14), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 15), ((object)(InstanceHolder141.GetValue(ref Original_UserID))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 14), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 15), global::System.DBNull.Value);
            }
            if ((InstanceHolder086.HasValue(ref Original_ComputerType) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 16), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 17), ((object)(InstanceHolder141.GetValue(ref Original_ComputerType))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 16), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 17), global::System.DBNull.Value);
            }
            if ((Original_ClientVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 18), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 19), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 18), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)), 19), ((string)(Original_ClientVersion)));
            }
            // The state is captured before opening so the finally block can tell whether this call
            // or the caller opened the connection.
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)));
            // The test masks with Open, so any state that includes Open counts as open. A
            // connection in another non-Closed state would be opened here but not closed
            // afterwards, because the close check below compares with Closed only.
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(DeleteCommandAccessor.GetDeleteCommand(this.Adapter))) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)));
            }
            // The int returned by InstanceHolder121.CancelCommand is passed back unchanged as this
            // method's result.
            try {
                int returnValue = InstanceHolder121.CancelCommand(DeleteCommandAccessor.GetDeleteCommand(this.Adapter));
                return returnValue;
            }
            finally {
                // Closes only a connection that was Closed on entry, so a caller who opened it,
                // for example to run a transaction across several calls, keeps it open. The
                // finally block runs even when execution throws.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(DeleteCommandAccessor.GetDeleteCommand(this.Adapter)));
                }
            }
        }
        
        /// <summary>
        /// Adds one row through the adapter's insert command, writing arguments to indexes 0 to 10
        /// in the column order of that command's SQL. ActivationKey and ComputerID are required;
        /// the other strings and nullable ints become DBNull when absent.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, System.DateTime LastAccessedDate, string QlmVersion, string ComputerName, string IPAddress, string Reason, global::System.Nullable<int> UserID, global::System.Nullable<int> ComputerType, string ClientVersion) {
            // A null ActivationKey throws before the connection is touched, so nothing is sent to
            // the database.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException("ActivationKey");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 0), ((string)(ActivationKey)));
            }
            // Optional strings map null to DBNull.Value so the column is stored as NULL.
            if ((ComputerKey == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 1), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 1), ((string)(ComputerKey)));
            }
            if ((ComputerID == null)) {
                throw new global::System.ArgumentNullException("ComputerID");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 2), ((string)(ComputerID)));
            }
            // LastAccessedDate has no null form in this signature, so a value is always written at
            // index 3.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 3), ((System.DateTime)(LastAccessedDate)));
            if ((QlmVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 4), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 4), ((string)(QlmVersion)));
            }
            if ((ComputerName == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 5), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 5), ((string)(ComputerName)));
            }
            if ((IPAddress == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 6), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 6), ((string)(IPAddress)));
            }
            if ((Reason == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 7), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 7), ((string)(Reason)));
            }
            // A nullable int without a value becomes DBNull; with a value, the int is boxed into
            // the parameter at index 8.
            if ((InstanceHolder086.HasValue(ref UserID) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 8), ((object)(InstanceHolder141.GetValue(ref UserID))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 8), global::System.DBNull.Value);
            }
            if ((InstanceHolder086.HasValue(ref ComputerType) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 9), ((object)(InstanceHolder141.GetValue(ref ComputerType))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 9), global::System.DBNull.Value);
            }
            if ((ClientVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 10), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(InsertCommandAccessor.GetInsertCommand(this.Adapter)), 10), ((string)(ClientVersion)));
            }
            // Same open-if-needed and close-if-it-was-closed pattern as Delete, so a connection
            // left open by the caller stays open.
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(InsertCommandAccessor.GetInsertCommand(this.Adapter)));
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(InsertCommandAccessor.GetInsertCommand(this.Adapter))) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(InsertCommandAccessor.GetInsertCommand(this.Adapter)));
            }
            // The result of InstanceHolder121.CancelCommand is returned as the method's count.
            try {
                int returnValue = InstanceHolder121.CancelCommand(InsertCommandAccessor.GetInsertCommand(this.Adapter));
                return returnValue;
            }
            finally {
                // Closing only from the Closed state keeps the connection as the caller left it.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(InsertCommandAccessor.GetInsertCommand(this.Adapter)));
                }
            }
        }
        
        /// <summary>
        /// Updates one row by setting eleven new values at indexes 0 to 10 and matching the row by
        /// twenty original values at indexes 11 to 30. ActivationKey, ComputerID and their original
        /// values must not be null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerID, System.DateTime LastAccessedDate, string QlmVersion, string ComputerName, string IPAddress, string Reason, global::System.Nullable<int> UserID, global::System.Nullable<int> ComputerType, string ClientVersion, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, System.DateTime Original_LastAccessedDate, string Original_QlmVersion, string Original_ComputerName, string Original_IPAddress, string Original_Reason, long Original_ID, global::System.Nullable<int> Original_UserID, global::System.Nullable<int> Original_ComputerType, string Original_ClientVersion) {
            // New and original values are checked separately, so a null in either required pair
            // throws ArgumentNullException before any database work.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException("ActivationKey");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 0), ((string)(ActivationKey)));
            }
            if ((ComputerKey == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 1), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 1), ((string)(ComputerKey)));
            }
            if ((ComputerID == null)) {
                throw new global::System.ArgumentNullException("ComputerID");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 2), ((string)(ComputerID)));
            }
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 3), ((System.DateTime)(LastAccessedDate)));
            if ((QlmVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 4), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 4), ((string)(QlmVersion)));
            }
            if ((ComputerName == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 5), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 5), ((string)(ComputerName)));
            }
            if ((IPAddress == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 6), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 6), ((string)(IPAddress)));
            }
            if ((Reason == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 7), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 7), ((string)(Reason)));
            }
            if ((InstanceHolder086.HasValue(ref UserID) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 8), ((object)(InstanceHolder141.GetValue(ref UserID))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 8), global::System.DBNull.Value);
            }
            if ((InstanceHolder086.HasValue(ref ComputerType) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 9), ((object)(InstanceHolder141.GetValue(ref ComputerType))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 9), global::System.DBNull.Value);
            }
            if ((ClientVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 10), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 10), ((string)(ClientVersion)));
            }
            // From here on the indexes follow the WHERE part of the update SQL, shifted by the
            // eleven SET parameters: the delete command's index 0 becomes 11 here.
            if ((Original_ActivationKey == null)) {
                throw new global::System.ArgumentNullException("Original_ActivationKey");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 11), ((string)(Original_ActivationKey)));
            }
            // Same pair rule as in Delete: a null original ComputerKey writes flag 1 and DBNull at
            // indexes 12 and 13, a non-null one writes 0 and the key.
            if ((Original_ComputerKey == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 12), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 13), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 12), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 13), ((string)(Original_ComputerKey)));
            }
            if ((Original_ComputerID == null)) {
                throw new global::System.ArgumentNullException("Original_ComputerID");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 14), ((string)(Original_ComputerID)));
            }
            // Exact equality on the original date at index 15, so a date that has changed in the
            // database since it was read leaves the filter without a match.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 15), ((System.DateTime)(Original_LastAccessedDate)));
            if ((Original_QlmVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 16), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 17), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 16), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 17), ((string)(Original_QlmVersion)));
            }
            if ((Original_ComputerName == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 18), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 19), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 18), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 19), ((string)(Original_ComputerName)));
            }
            if ((Original_IPAddress == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 20), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 21), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 20), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 21), ((string)(Original_IPAddress)));
            }
            if ((Original_Reason == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 22), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 23), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 22), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 23), ((string)(Original_Reason)));
            }
            // Original_ID at index 24: the eleven SET values plus thirteen filter values come
            // before it.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 24), ((long)(Original_ID)));
            if ((InstanceHolder086.HasValue(ref Original_UserID) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 25), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 26), ((object)(InstanceHolder141.GetValue(ref Original_UserID))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 25), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 26), global::System.DBNull.Value);
            }
            if ((InstanceHolder086.HasValue(ref Original_ComputerType) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 27), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 28), ((object)(InstanceHolder141.GetValue(ref Original_ComputerType))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 27), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 28), global::System.DBNull.Value);
            }
            if ((Original_ClientVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 29), ((object)(1)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 30), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 29), ((object)(0)));
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)), 30), ((string)(Original_ClientVersion)));
            }
            // Connection handling matches Delete and Insert: open if not open, return the value
            // from InstanceHolder121.CancelCommand, and close only if it was Closed on entry.
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)));
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(UpdateCommandAccessor.GetUpdateCommand(this.Adapter))) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)));
            }
            try {
                int returnValue = InstanceHolder121.CancelCommand(UpdateCommandAccessor.GetUpdateCommand(this.Adapter));
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(UpdateCommandAccessor.GetUpdateCommand(this.Adapter)));
                }
            }
        }
        
        /// <summary>
        /// Runs command 1, which has no WHERE clause, against the IllegalComputers table and
        /// returns the int reported by InstanceHolder121.CancelCommand. No arguments and no
        /// confirmation are involved.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAllComputers() {
            // Uses the command object from CommandCollection directly rather than the adapter, so
            // the adapter's select command stays as it was.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command));
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command)) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(command));
            }
            try {
                int returnValue = InstanceHolder121.CancelCommand(command);
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(command));
                }
            }
        }
        
        /// <summary>
        /// Runs command 2 for the given ID and returns the int reported by
        /// InstanceHolder121.CancelCommand. Unlike Delete it checks no other column, so changes
        /// made since the row was read do not prevent the delete.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteComputer(long ID) {
            // The command instance is shared: its parameter keeps this ID until the next call
            // overwrites it.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 0), ((long)(ID)));
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command));
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command)) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(command));
            }
            try {
                int returnValue = InstanceHolder121.CancelCommand(command);
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(command));
                }
            }
        }
        
        /// <summary>
        /// Runs command 6 with eleven values and returns the int reported by
        /// InstanceHolder121.CancelCommand. Argument order follows that command's VALUES list,
        /// which starts with UserID and differs from Insert.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertComputer(global::System.Nullable<int> UserID, string ActivationKey, string ComputerKey, string ComputerID, string ComputerName, System.DateTime LastAccessedDate, string QlmVersion, string IPAddress, string Reason, global::System.Nullable<int> ComputerType, string ClientVersion) {
            // Parameter indexes below refer to command 6 only; for example index 4 is ComputerName
            // here but QlmVersion in the adapter's insert command.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[6];
            // UserID is optional: without a value DBNull is written at index 0.
            if ((InstanceHolder086.HasValue(ref UserID) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 0), ((object)(InstanceHolder141.GetValue(ref UserID))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 0), global::System.DBNull.Value);
            }
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException("ActivationKey");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 1), ((string)(ActivationKey)));
            }
            if ((ComputerKey == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 2), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 2), ((string)(ComputerKey)));
            }
            if ((ComputerID == null)) {
                throw new global::System.ArgumentNullException("ComputerID");
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 3), ((string)(ComputerID)));
            }
            if ((ComputerName == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 4), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 4), ((string)(ComputerName)));
            }
            // LastAccessedDate goes to index 5 because command 6 lists it after ComputerName.
            ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 5), ((System.DateTime)(LastAccessedDate)));
            if ((QlmVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 6), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 6), ((string)(QlmVersion)));
            }
            if ((IPAddress == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 7), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 7), ((string)(IPAddress)));
            }
            if ((Reason == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 8), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 8), ((string)(Reason)));
            }
            if ((InstanceHolder086.HasValue(ref ComputerType) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 9), ((object)(InstanceHolder141.GetValue(ref ComputerType))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 9), global::System.DBNull.Value);
            }
            if ((ClientVersion == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 10), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 10), ((string)(ClientVersion)));
            }
            // Same connection handling as the other direct commands: the connection is opened only
            // if needed and closed again only if it was Closed on entry.
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command));
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command)) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(command));
            }
            try {
                int returnValue = InstanceHolder121.CancelCommand(command);
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(command));
                }
            }
        }
        
        /// <summary>
        /// Sets UserID, or NULL when the nullable has no value, on the rows whose ComputerKey
        /// equals Original_ComputerKey, through command 7, returning the int reported by
        /// InstanceHolder121.CancelCommand.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateUserID(global::System.Nullable<int> UserID, string Original_ComputerKey) {
            // Index 0 is the new UserID and index 1 the ComputerKey to match, the same order as
            // the markers in command 7's SQL.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[7];
            if ((InstanceHolder086.HasValue(ref UserID) == true)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 0), ((object)(InstanceHolder141.GetValue(ref UserID))));
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 0), global::System.DBNull.Value);
            }
            // A null key is written as DBNull; command 7 compares with = and has no IS NULL
            // branch, so under standard SQL that comparison matches no row.
            if ((Original_ComputerKey == null)) {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 1), global::System.DBNull.Value);
            }
            else {
                ParameterValueSetter.SetValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(command), 1), ((string)(Original_ComputerKey)));
            }
            // The connection is opened only if needed and closed only if it was Closed before this
            // call.
            global::System.Data.ConnectionState previousConnectionState = ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command));
            if (((ConnectionStateReader.GetState(CommandConnectionAccessor.GetConnection(command)) & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                InstanceHolder156.Open(CommandConnectionAccessor.GetConnection(command));
            }
            try {
                int returnValue = InstanceHolder121.CancelCommand(command);
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    ConnectionCloser.CloseConnection(CommandConnectionAccessor.GetConnection(command));
                }
            }
        }
        
        /// <summary>
        /// Write-only property that applies one timeout to all eight commands in CommandCollection.
        /// The adapter's insert, update and delete commands are separate objects and keep their
        /// timeouts; use the Insert, Update and DeleteCommandTimeout properties for those.
        /// </summary>
        public int SetCommandTimeout {
            set {
                // The CommandCollection getter already builds the array when it is missing, so by
                // the time this check runs the array exists.
                if ((this.CommandCollection == null)) {
                    this.InitCommandCollection();
                }
                // Null entries are skipped, matching the check in the Connection setter.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        CommandTimeoutSetter.SetCommandTimeout(this.CommandCollection[i], value);
                    }
                }
            }
        }
    }
}
