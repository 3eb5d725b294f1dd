/*
 * Reads and writes one database table through OLE DB. A lazily built OleDbDataAdapter holds the
 * table mapping and the row-level delete, insert and update commands, and a lazily built array
 * holds the query and custom-statement commands. The connection is created on first use from the
 * application settings, and reassigning Connection or Transaction pushes the new value into the
 * existing commands. Fill and the Get methods point Adapter.SelectCommand at one array entry and
 * load a typed table, while the Update overloads hand changed rows to the adapter. The direct
 * Insert, Update, Delete and custom methods copy their arguments into command parameters by index,
 * open the connection only when needed, run the command, and close the connection again only if it
 * started out Closed.
 */
namespace CalneLio.IllegalComputersDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class IllegalComputersTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Created only by InitAdapter, the first time Adapter is read. It holds the table mapping
        /// plus the delete, insert and update commands. Its SelectCommand is not set there: Fill,
        /// the Get methods and the SelectCommandTimeout fallback each point it at one
        /// CommandCollection entry.
        /// </summary>
        private global::System.Data.OleDb.OleDbDataAdapter _adapter;

        /// <summary>
        /// Null until Connection is read, which runs InitConnection, or until Connection is
        /// assigned. Every command built later takes its connection from the Connection property,
        /// so a connection assigned before first use is the one all lazily built commands end up
        /// with.
        /// </summary>
        private global::System.Data.OleDb.OleDbConnection _connection;

        /// <summary>
        /// Holds whatever was last passed to the Transaction setter, which also copies it onto the
        /// command objects. The direct Insert, Update, Delete and custom methods never read this
        /// field; they rely on the copy already sitting on each command.
        /// </summary>
        private global::System.Data.OleDb.OleDbTransaction _transaction;

        /// <summary>
        /// Built on the first read of CommandCollection and indexed with IntLookup values, one slot
        /// per query or custom statement. The command objects are reused across calls, so parameter
        /// values written by one call stay on a command until the next call overwrites them.
        /// </summary>
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;

        /// <summary>
        /// Backing value for ClearBeforeFill. Only Fill reads it; GetData and the other Get methods
        /// always load into a fresh table, so the flag does not affect them.
        /// </summary>
        private bool _clearBeforeFill;

        /// <summary>
        ///Get or set timeout for inserting row.
        ///</summary>
        public int InsertCommandTimeout {
            // Reading Adapter builds the adapter, and with it the connection, on first use.
            // InitAdapter always assigns an InsertCommand, so a fresh instance has one to read
            // from. The timeout lives on that command object and is not copied anywhere in this
            // class.
            get {
                return ((global::System.Data.Common.DbCommand)(this.Adapter.InsertCommand)).CommandTimeout;
            }
            // Insert and the Update overloads that save added rows share this one InsertCommand,
            // so a value set here applies to both paths.
            set {
                ((global::System.Data.Common.DbCommand)(this.Adapter.InsertCommand)).CommandTimeout = value;
            }
        }

        /// <summary>
        ///Get or set timeout for updating row.
        ///</summary>
        public int UpdateCommandTimeout {
            // The long Update method and the row-based Update overloads share the adapter's
            // UpdateCommand, so one timeout setting covers both ways of sending an update.
            get {
                return ((global::System.Data.Common.DbCommand)(this.Adapter.UpdateCommand)).CommandTimeout;
            }
            set {
                ((global::System.Data.Common.DbCommand)(this.Adapter.UpdateCommand)).CommandTimeout = value;
            }
        }

        /// <summary>
        ///Get or set timeout for deleting row.
        ///</summary>
        public int DeleteCommandTimeout {
            // Delete and the row-based Update overloads, when they save deleted rows, run the same
            // DeleteCommand, so this timeout applies to both. DeleteAllComputers and
            // DeleteComputer use array commands and need SetCommandTimeout instead.
            get {
                return ((global::System.Data.Common.DbCommand)(this.Adapter.DeleteCommand)).CommandTimeout;
            }
            set {
                ((global::System.Data.Common.DbCommand)(this.Adapter.DeleteCommand)).CommandTimeout = value;
            }
        }

        /// <summary>
        ///Get or set timeout for selecting row(s).
        ///</summary>
        public int SelectCommandTimeout {
            get {
                // The Fill and Get methods assign Adapter.SelectCommand, each taking one entry of
                // CommandCollection. Before any of them has run, this property assigns the entry
                // Fill uses. This property reaches whichever select command was
                // assigned last. A timeout set here does not carry over to the other query
                // commands; SetCommandTimeout covers those.
                if ((this.Adapter.SelectCommand == null)) {
                    this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(0)];
                }
                return ((global::System.Data.Common.DbCommand)(this.Adapter.SelectCommand)).CommandTimeout;
            }
            set {
                if ((this.Adapter.SelectCommand == null)) {
                    this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(0)];
                }
                ((global::System.Data.Common.DbCommand)(this.Adapter.SelectCommand)).CommandTimeout = value;
            }
        }

        /// <summary>
        /// The constructor only seeds ClearBeforeFill. The adapter, connection and command array
        /// are built on first access through their properties, so creating the component neither
        /// opens nor creates a connection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public IllegalComputersTableAdapter() {
            // The starting flag comes from comparing IntLookup.GetInt32(1) with zero, so its
            // initial value depends on that lookup. Callers can overwrite ClearBeforeFill at any
            // time before calling Fill.
            this.ClearBeforeFill = (IntLookup.GetInt32(1) != 0);
        }

        /// <summary>
        /// Lazy getter: the first read runs InitAdapter, which reads Connection and may therefore
        /// create the connection as well. Almost every member goes through this property, so
        /// whichever member a caller uses first decides when InitAdapter runs.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                // _adapter is assigned only inside InitAdapter, so after the first read this
                // branch is skipped and the same adapter, with its command objects, is returned
                // every time.
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        /// <summary>
        /// The getter creates the connection from settings on first read. The setter rewires the
        /// existing commands to the given connection, so several adapters can share one connection
        /// and, through Transaction, one transaction on it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public global::System.Data.OleDb.OleDbConnection Connection {
            get {
                // InitConnection creates the object but does not open it; the methods below open
                // and close it around each command as needed.
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                // The new value is stored before Adapter is touched. If the adapter has not been
                // built yet, the Adapter getter runs InitAdapter, which reads this.Connection and
                // so already picks up the value just stored.
                this._connection = value;
                // Each adapter command is rewired only if present. The select command is not in
                // this list because it is always one of the CommandCollection entries, which the
                // loop below covers.
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // Reading CommandCollection here also builds the array if needed, again with the
                // value just stored. Slots that InitCommandCollection never assigns remain null,
                // so each entry is tested before its Connection is set.
                for (int i = IntLookup.GetInt32(0); (i < this.CommandCollection.Length); i = (i + IntLookup.GetInt32(1))) {
                    if ((this.CommandCollection[i] != null)) {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can set it. The setter copies the transaction
        /// onto the command array first and then onto the adapter's delete, insert and update
        /// commands. ADO.NET requires the transaction to belong to the connection the commands run
        /// on.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::System.Data.OleDb.OleDbTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
                // The field is stored first and then copied onto each command. The copy is
                // one-way: commands that are later replaced would not see this field again.
                this._transaction = value;
                // Reading CommandCollection here forces the array to be built, so the transaction
                // reaches the query commands even if none has run yet. This loop assigns every
                // slot of the array in turn.
                for (int i = IntLookup.GetInt32(0); (i < this.CommandCollection.Length); i = (i + IntLookup.GetInt32(1))) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // The delete, insert and update commands get the same transaction, so the
                // row-based Update overloads and the direct Insert, Update and Delete calls all
                // run inside it.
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

        /// <summary>
        /// Protected lazy getter over _commandCollection. The first read runs
        /// InitCommandCollection, which reads Connection, so this property can also trigger
        /// creation of the connection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                // _commandCollection is assigned only by InitCommandCollection, so the array and
                // its command objects are created once per instance and then reused by every query
                // and custom method.
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        /// <summary>
        /// When true, Fill empties the table before loading. When false, Fill adds to the rows
        /// already present, and DbDataAdapter.Fill refreshes rows whose primary key matches instead
        /// of adding duplicates.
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
        /// Builds the adapter in four steps: one table mapping, then the delete, insert and update
        /// commands with their parameter lists. Each parameter names a source column and a row
        /// version, which is how the adapter pulls values out of a DataRow during Update. The
        /// direct Insert, Update and Delete methods overwrite the same parameters by index, so the
        /// order of the Parameters.Add calls here must match the indexes those methods use.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            this._adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            // DataAdapter matches a source table by SourceTable and maps its columns into the
            // DataSetTable. Here the two names come from different StringLookup keys, and
            // Update(IllegalComputersDs) passes a third key as its source-table name.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = StringLookup.GetString(313661);
            tableMapping.DataSetTable = StringLookup.GetString(313625);
            // Twelve column mappings follow, and each lists the same key for source and target, so
            // column names pass through unchanged. A column returned by a query but missing here
            // falls back to the adapter's MissingMappingAction, which defaults to Passthrough.
            tableMapping.ColumnMappings.Add(StringLookup.GetString(313710), StringLookup.GetString(313710));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(313938), StringLookup.GetString(313938));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314279), StringLookup.GetString(314279));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314597), StringLookup.GetString(314597));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314561), StringLookup.GetString(314561));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314581), StringLookup.GetString(314581));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314413), StringLookup.GetString(314413));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314371), StringLookup.GetString(314371));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314378), StringLookup.GetString(314378));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314478), StringLookup.GetString(314478));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314481), StringLookup.GetString(314481));
            tableMapping.ColumnMappings.Add(StringLookup.GetString(314752), StringLookup.GetString(314752));
            // The mapping must be added before any Fill or Update. InitAdapter runs on the first
            // Adapter read, and every Fill and Update goes through Adapter, so this order always
            // holds.
            this._adapter.TableMappings.Add(tableMapping);
            // Every command in this class gets its connection from the Connection property, so it
            // shares the same connection object as the array commands unless Connection is
            // reassigned.
            this._adapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = StringLookup.GetString(312059);
            // Every command in this class takes its CommandType from the same lookup,
            // IntLookup.GetInt32(1), so they are all run the same way.
            this._adapter.DeleteCommand.CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            // The delete command has twenty parameters, all reading row version
            // IntLookup.GetInt32(1119). Columns 313710, 314279, 314597 and 314378 appear once
            // each. The other eight columns appear as a pair bound to the same source column:
            // first one of type lookup(7) whose sourceColumnNullMapping flag comes from
            // IntLookup.GetInt32(1) != 0, then one whose flag comes from IntLookup.GetInt32(0) !=
            // 0. This matches Delete: eight flag/value pairs for its eight nullable arguments and
            // four single slots for the rest.
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(325958), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313710), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(326286), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313938), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(326398), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313938), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(326360), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314279), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(324164), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(37))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314597), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(325116), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314561), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322459), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314561), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322559), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314581), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322521), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314581), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322306), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314413), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322323), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314413), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322406), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314371), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322416), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314371), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            // This is the only parameter tied to column key 314378, and it uses type lookup(148).
            // That column has no slot in the insert list below and appears in the update list only
            // in this original-value form.
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322368), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(148))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314378), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322380), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314478), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322720), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314478), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322698), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314481), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322787), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314481), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322763), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314752), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322611), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314752), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            // The insert command has eleven parameters, one for each mapped column except 314378,
            // all reading row version IntLookup.GetInt32(1121). None of them is paired, so Insert
            // sends DBNull.Value for a null argument and sets no flag.
            this._adapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            // The SQL for each command comes from StringLookup. Its placeholders must line up with
            // the order of the Parameters.Add calls that follow, because every value is set by
            // index.
            this._adapter.InsertCommand.CommandText = StringLookup.GetString(322585);
            this._adapter.InsertCommand.CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(313710), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313710), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(313938), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313938), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314279), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314279), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314597), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(37))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314597), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314561), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314561), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314581), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314581), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314413), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314413), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314371), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314371), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314478), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314478), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314481), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314481), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314752), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314752), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            // The update command's first eleven parameters repeat the insert list one for one:
            // same keys, types and row version. The remaining twenty repeat the delete list the
            // same way. The long Update method therefore fills eleven new-value slots and then the
            // same flag/value and single slots that Delete fills, only at higher indexes.
            this._adapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = StringLookup.GetString(323564);
            this._adapter.UpdateCommand.CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(313710), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313710), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(313938), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313938), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314279), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314279), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314597), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(37))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314597), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314561), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314561), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314581), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314581), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314413), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314413), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314371), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314371), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314478), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314478), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314481), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314481), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(314752), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314752), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            // From here on the parameters read row version IntLookup.GetInt32(1119), the version
            // the delete list uses. The twenty entries that follow copy the delete list exactly,
            // including which columns are paired.
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(325958), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313710), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(326286), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313938), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(326398), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(313938), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(326360), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314279), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(324164), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(37))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314597), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(325116), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314561), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322459), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314561), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322559), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314581), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322521), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314581), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322306), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314413), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322323), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314413), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322406), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314371), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322416), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314371), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322368), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(148))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314378), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322380), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314478), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322720), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314478), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322698), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314481), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322787), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314481), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322763), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314752), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(1) != 0), null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(322611), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(314752), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
        }

        /// <summary>
        /// Creates the connection but does not open it. The connection string is read from the
        /// qlmConnectionString setting at this moment, so a later change to that setting affects
        /// only adapters whose connection has not been created yet.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            this._connection.ConnectionString = CalneLio.Properties.Settings.Default.qlmConnectionString;
        }

        /// <summary>
        /// Creates the array with length IntLookup.GetInt32(26) and fills eight slots. Each slot
        /// gets a new command on the current Connection, with text from StringLookup and its own
        /// parameters. The slot indexes are the link to the public methods: lookup(0) serves Fill
        /// and GetData, lookup(1) DeleteAllComputers, lookup(4) DeleteComputer, lookup(6)
        /// GetIllegalComputersByID, lookup(7) and lookup(8) the activation-key and computer-key
        /// queries, lookup(36) InsertComputer, and lookup(37) UpdateUserID. The array length must
        /// exceed every index used, or an assignment throws.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[IntLookup.GetInt32(26)];
            // The commands at lookup(0) and lookup(1) have no parameters. The first is the default
            // select used by Fill, GetData and the SelectCommandTimeout fallback; the second is
            // run by DeleteAllComputers.
            this._commandCollection[IntLookup.GetInt32(0)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(0)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(0)].CommandText = StringLookup.GetString(320964);
            this._commandCollection[IntLookup.GetInt32(0)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._commandCollection[IntLookup.GetInt32(1)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(1)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(1)].CommandText = StringLookup.GetString(321252);
            this._commandCollection[IntLookup.GetInt32(1)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            // DeleteComputer's command has one parameter, keyed 321468, with type lookup(148),
            // size lookup(26) and row version lookup(1119). The ID query at lookup(6) below
            // declares the same key and type with row version lookup(1121). Both methods write the
            // value directly.
            this._commandCollection[IntLookup.GetInt32(4)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(4)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(4)].CommandText = StringLookup.GetString(321239);
            this._commandCollection[IntLookup.GetInt32(4)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._commandCollection[IntLookup.GetInt32(4)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(321468), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(148))), IntLookup.GetInt32(26), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(321468), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(7)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(7)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(7)].CommandText = StringLookup.GetString(321296);
            this._commandCollection[IntLookup.GetInt32(7)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            // Each of the two by-key queries has one string parameter of type lookup(964) and size
            // lookup(41). Their keys, 269884 and 270290, reappear as the second and third
            // parameters of the InsertComputer command. Key 270290 is also the source column of
            // UpdateUserID's second parameter.
            this._commandCollection[IntLookup.GetInt32(7)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(269884), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(41), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(269884), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(8)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(8)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(8)].CommandText = StringLookup.GetString(269853);
            this._commandCollection[IntLookup.GetInt32(8)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._commandCollection[IntLookup.GetInt32(8)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(270290), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(41), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(270290), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(6)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(6)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(6)].CommandText = StringLookup.GetString(270302);
            this._commandCollection[IntLookup.GetInt32(6)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._commandCollection[IntLookup.GetInt32(6)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(321468), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(148))), IntLookup.GetInt32(26), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(321468), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            // InsertComputer's command has eleven parameters. Their types line up with that
            // method's argument list: lookup(7) in the first and tenth positions, where the method
            // takes an int?; lookup(37) in the sixth, where it takes the DateTime; and lookup(964)
            // for the strings, with sizes lookup(41), lookup(63), lookup(33) or lookup(494).
            this._commandCollection[IntLookup.GetInt32(36)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(36)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(36)].CommandText = StringLookup.GetString(266389);
            this._commandCollection[IntLookup.GetInt32(36)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(266680), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(266680), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(269884), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(41), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(269884), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(270290), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(41), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(270290), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(267943), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(63), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(267943), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(262795), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(41), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(262795), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(262895), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(37))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(262895), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(262861), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(33), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(262861), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(262707), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(63), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(262707), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(262687), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(494), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(262687), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(263073), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(0), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(263073), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(36)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(263099), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(33), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(263099), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            // UpdateUserID's command has two parameters: key 266680 of type lookup(7) with size
            // lookup(8), then key 262978 of type lookup(964), bound to source column 270290 with
            // row version lookup(1119).
            this._commandCollection[IntLookup.GetInt32(37)] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[IntLookup.GetInt32(37)].Connection = this.Connection;
            this._commandCollection[IntLookup.GetInt32(37)].CommandText = StringLookup.GetString(263126);
            this._commandCollection[IntLookup.GetInt32(37)].CommandType = ((global::System.Data.CommandType)(IntLookup.GetInt32(1)));
            this._commandCollection[IntLookup.GetInt32(37)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(266680), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(7))), IntLookup.GetInt32(8), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(266680), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1121))), (IntLookup.GetInt32(0) != 0), null));
            this._commandCollection[IntLookup.GetInt32(37)].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringLookup.GetString(262978), ((global::System.Data.OleDb.OleDbType)(IntLookup.GetInt32(964))), IntLookup.GetInt32(41), ((global::System.Data.ParameterDirection)(IntLookup.GetInt32(1))), ((byte)(IntLookup.GetInt32(0))), ((byte)(IntLookup.GetInt32(0))), StringLookup.GetString(270290), ((global::System.Data.DataRowVersion)(IntLookup.GetInt32(1119))), (IntLookup.GetInt32(0) != 0), null));
        }

        /// <summary>
        ///Fill a <see cref="IllegalComputersDs.IllegalComputersDataTable"/> table.
        ///</summary>
        /// <returns>Returns the number of row(s) filled.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(IllegalComputersDs.IllegalComputersDataTable dataTable) {
            // The select is pointed at slot lookup(0) on every call, so a query method that ran
            // before does not leave its command in place. Any timeout set through
            // SelectCommandTimeout for another entry does not carry over.
            this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(0)];
            // Clear runs before loading, so with the flag set the returned count equals the rows
            // in the table. Without it, old rows stay, and the count covers only the rows this
            // call added or refreshed.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // DbDataAdapter.Fill opens the connection itself when it is closed and closes it again
            // afterwards. That is why this method has none of the open/close handling used by the
            // ExecuteNonQuery methods below.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }

        /// <summary>
        ///Retrieves all rows in the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> table.
        ///</summary>
        /// <returns>Returns an object representing the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> retrieved.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetData() {
            // Uses the same command as Fill, but always loads into a new table. ClearBeforeFill
            // plays no part, and the count returned by Adapter.Fill is discarded; the caller gets
            // only the table.
            this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(0)];
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        ///Retrieves rows in the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> table. The table's <c>ActivationKey</c> field is mapped to the specified parameter.
        ///</summary>
        /// <param name="ActivationKey">The parameter value for the <c>ActivationKey</c> field.</param>
        /// <returns>Returns an object representing the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> retrieved.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetIllegalComputersByActivationKey(string ActivationKey) {
            // SelectCommand is switched before the null check, so a call that throws still leaves
            // slot lookup(7) as the adapter's select, which is the command SelectCommandTimeout
            // then reads.
            this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(7)];
            // A null ActivationKey throws ArgumentNullException instead of being sent as DBNull.
            // Insert, Update and InsertComputer reject a null activation key the same way.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(263301));
            }
            else {
                // The value goes into the command's only parameter. Because the command object is
                // reused, that parameter keeps this value until the next call overwrites it.
                this.Adapter.SelectCommand.Parameters[IntLookup.GetInt32(0)].Value = ((string)(ActivationKey));
            }
            // Each call returns a separate new table, so results of earlier calls are never merged
            // with this one.
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        ///Retrieves rows in the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> table. The table's <c>ComputerKey</c> field is mapped to the specified parameter.
        ///</summary>
        /// <param name="ComputerKey">The parameter value for the <c>ComputerKey</c> field.</param>
        /// <returns>Returns an object representing the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> retrieved.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetIllegalComputersByComputerKey(string ComputerKey) {
            // SelectCommand is switched to slot lookup(8) before the argument is examined, the
            // same order as in the activation-key query.
            this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(8)];
            // Unlike the activation-key query, a null ComputerKey is not rejected but sent as
            // DBNull.Value, so the call always reaches the database. Which rows match DBNull is
            // decided by the command text.
            if ((ComputerKey == null)) {
                this.Adapter.SelectCommand.Parameters[IntLookup.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[IntLookup.GetInt32(0)].Value = ((string)(ComputerKey));
            }
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        ///Retrieves rows in the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> table. The table's <c>ID</c> field is mapped to the specified parameter.
        ///</summary>
        /// <param name="ID">The parameter value for the <c>ID</c> field.</param>
        /// <returns>Returns an object representing the <see cref="IllegalComputersDs.IllegalComputersDataTable"/> retrieved.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual IllegalComputersDs.IllegalComputersDataTable GetIllegalComputersByID(long ID) {
            // ID is a long and cannot be null, so it goes straight into the single parameter of
            // slot lookup(6), boxed, and the result is loaded into a fresh table.
            this.Adapter.SelectCommand = this.CommandCollection[IntLookup.GetInt32(6)];
            this.Adapter.SelectCommand.Parameters[IntLookup.GetInt32(0)].Value = ((long)(ID));
            IllegalComputersDs.IllegalComputersDataTable dataTable = new IllegalComputersDs.IllegalComputersDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        ///Update rows in <see cref="IllegalComputersDs.IllegalComputersDataTable"/> with data in the specified data table.
        ///</summary>
        /// <returns>Returns the number of row(s) updated or inserted.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(IllegalComputersDs.IllegalComputersDataTable dataTable) {
            // The adapter walks the table's rows and, depending on each row's state, runs
            // InsertCommand, UpdateCommand or DeleteCommand, skipping unchanged rows. Parameters
            // are filled from each parameter's source column and row version. After each success
            // the adapter accepts the row's changes. A command that reports zero affected rows
            // raises DBConcurrencyException.
            return this.Adapter.Update(dataTable);
        }

        /// <summary>
        ///Update rows in <see cref="IllegalComputersDs"/> dataset, with the rows in dataset.
        ///</summary>
        /// <returns>Returns the number of row(s) updated or inserted.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(IllegalComputersDs dataSet) {
            // The source-table name comes from StringLookup. DbDataAdapter resolves it through
            // TableMappings to find the table of the data set to save; if it leads to no table in
            // the data set, the adapter throws instead of saving anything.
            return this.Adapter.Update(dataSet, StringLookup.GetString(263214));
        }

        /// <summary>
        ///Update rows in <see cref="IllegalComputersDs"/> dataset, with the rows in data row array.
        ///</summary>
        /// <returns>Returns the number of row(s) updated or inserted.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            // The single row is wrapped in a one-element array and passed to the array overload of
            // the adapter, so the same row-state rules and the same commands apply as for a whole
            // table.
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }

        /// <summary>
        ///Update the <see cref="IllegalComputersDs"/> dataset's rows with, the specified <see cref="global::System.Data.DataRow"/> array.
        ///</summary>
        /// <returns>Returns the number of row(s) updated or inserted.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // Rows are processed in array order, each through the command that matches its
            // RowState. The count returned is the number of rows the adapter saved successfully.
            return this.Adapter.Update(dataRows);
        }

        /// <summary>
        ///Delete a <see cref="IllegalComputersDs.IllegalComputersDataTable"/> row.
        ///</summary>
        /// <returns>Returns the number of row(s) deleted from the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, System.DateTime Original_LastAccessedDate, string Original_QlmVersion, string Original_ComputerName, string Original_IPAddress, string Original_Reason, long Original_ID, System.Nullable<int> Original_UserID, System.Nullable<int> Original_ComputerType, string Original_ClientVersion) {
            // Original_ActivationKey and Original_ComputerID are the two references that throw on
            // null. A throw leaves any slots already written by this call on the shared
            // DeleteCommand.
            if ((Original_ActivationKey == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(273239));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(0)].Value = ((string)(Original_ActivationKey));
            }
            // Each nullable original fills two slots. For null, the first slot gets the boxed
            // IntLookup.GetInt32(1) and the second DBNull.Value; otherwise the first gets
            // IntLookup.GetInt32(0) and the second the value. For example, Original_ComputerKey =
            // null sets slot lookup(1) to GetInt32(1) and slot lookup(4) to DBNull. The same
            // pattern repeats for the seven other nullable arguments.
            if ((Original_ComputerKey == null)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(1)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(1)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(4)].Value = ((string)(Original_ComputerKey));
            }
            // ComputerID is checked only after the ComputerKey slots are written, so a null here
            // leaves those two slots holding this call's values.
            if ((Original_ComputerID == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(273539));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(7)].Value = ((string)(Original_ComputerID));
            }
            // The DateTime here and the long ID further down cannot be null, so each fills a
            // single slot with no flag.
            this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(8)].Value = ((System.DateTime)(Original_LastAccessedDate));
            if ((Original_QlmVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(6)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(6)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(36)].Value = ((string)(Original_QlmVersion));
            }
            if ((Original_ComputerName == null)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(37)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(37)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(26)].Value = ((string)(Original_ComputerName));
            }
            // The same flag/value pattern applies to Original_IPAddress, only at slots lookup(142)
            // and lookup(141). The pairs do not sit at neighbouring lookup values, so each index
            // has to be read from the code.
            if ((Original_IPAddress == null)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(142)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(142)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(141)].Value = ((string)(Original_IPAddress));
            }
            if ((Original_Reason == null)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(147)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(119)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(147)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(119)].Value = ((string)(Original_Reason));
            }
            // Original_ID fills slot lookup(139) directly. This is the single original-version
            // slot of type lookup(148) that InitAdapter added.
            this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(139)].Value = ((long)(Original_ID));
            // For Nullable<int> arguments the test is HasValue instead of a null check, and the
            // branches are in the opposite order. The result is the same pattern: with a value,
            // the first slot gets GetInt32(0) and the second the number.
            if ((Original_UserID.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(638)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(271)].Value = ((object)(Original_UserID.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(638)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(271)].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(705)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(245)].Value = ((object)(Original_ComputerType.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(705)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(245)].Value = global::System.DBNull.Value;
            }
            if ((Original_ClientVersion == null)) {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(509)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(140)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(509)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.DeleteCommand.Parameters[IntLookup.GetInt32(140)].Value = ((string)(Original_ClientVersion));
            }
            // The state is captured before opening so that the finally block can tell whether this
            // call opened the connection. The test masks the state with IntLookup.GetInt32(1) and
            // opens the connection only when that bit is not set.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            if (((((int)(this.Adapter.DeleteCommand.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
                // Open runs outside the try block. If Open throws, nothing is executed and the
                // finally block is never entered.
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery returns the number of affected rows, and that number is the
                // method result. Zero is returned as it is, with no exception, unlike the
                // row-based Update overloads.
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only when it started Closed. A caller that opened it,
                // for instance to work inside a Transaction, still has it open afterwards. If
                // ExecuteNonQuery throws, the close still happens and the exception propagates.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        ///Insert a <see cref="IllegalComputersDs.IllegalComputersDataTable"/> row.
        ///</summary>
        /// <returns>Returns the number of row(s) inserted into the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, System.DateTime LastAccessedDate, string QlmVersion, string ComputerName, string IPAddress, string Reason, System.Nullable<int> UserID, System.Nullable<int> ComputerType, string ClientVersion) {
            // ActivationKey and ComputerID are the two arguments that throw on null. Every other
            // string or nullable argument becomes DBNull.Value in a single slot; there are no flag
            // slots as in Delete.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(273515));
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(0)].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(1)].Value = ((string)(ComputerKey));
            }
            // A throw here leaves the ActivationKey and ComputerKey slots holding this call's
            // values on the shared InsertCommand.
            if ((ComputerID == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(273535));
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(4)].Value = ((string)(ComputerID));
            }
            // LastAccessedDate is a DateTime and is sent exactly as given, including
            // default(DateTime) if the caller passes nothing meaningful.
            this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(7)].Value = ((System.DateTime)(LastAccessedDate));
            if ((QlmVersion == null)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(8)].Value = ((string)(QlmVersion));
            }
            if ((ComputerName == null)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(6)].Value = ((string)(ComputerName));
            }
            if ((IPAddress == null)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(36)].Value = ((string)(IPAddress));
            }
            if ((Reason == null)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(37)].Value = ((string)(Reason));
            }
            // A Nullable<int> is boxed only when HasValue is true; otherwise DBNull.Value is sent.
            // For example, UserID = 5 sends 5, and UserID = null sends DBNull.
            if ((UserID.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(26)].Value = ((object)(UserID.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(142)].Value = ((object)(ComputerType.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[IntLookup.GetInt32(141)].Value = ((string)(ClientVersion));
            }
            // The same pattern as in Delete: open only if needed and close only if the connection
            // was Closed, here on InsertCommand's connection, which is the shared Connection
            // unless it was reassigned.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((((int)(this.Adapter.InsertCommand.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                // The provider's affected-row count is returned as the method result.
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        ///Update a <see cref="IllegalComputersDs.IllegalComputersDataTable"/> row.
        ///</summary>
        /// <returns>Returns the number of row(s) updated in the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerID, System.DateTime LastAccessedDate, string QlmVersion, string ComputerName, string IPAddress, string Reason, System.Nullable<int> UserID, System.Nullable<int> ComputerType, string ClientVersion, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, System.DateTime Original_LastAccessedDate, string Original_QlmVersion, string Original_ComputerName, string Original_IPAddress, string Original_Reason, long Original_ID, System.Nullable<int> Original_UserID, System.Nullable<int> Original_ComputerType, string Original_ClientVersion) {
            // Fills the eleven new-value slots exactly as Insert fills its own, then the twenty
            // original-value slots exactly as Delete does, all on UpdateCommand. Four arguments
            // throw on null: ActivationKey, ComputerID and their Original_ counterparts.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(273798));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(0)].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(1)].Value = ((string)(ComputerKey));
            }
            // A null ComputerID throws after the first two new-value slots have been written, so
            // those slots keep this call's values.
            if ((ComputerID == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(287208));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(4)].Value = ((string)(ComputerID));
            }
            this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(7)].Value = ((System.DateTime)(LastAccessedDate));
            if ((QlmVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(8)].Value = ((string)(QlmVersion));
            }
            if ((ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(6)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(6)].Value = ((string)(ComputerName));
            }
            if ((IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(36)].Value = ((string)(IPAddress));
            }
            if ((Reason == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(37)].Value = ((string)(Reason));
            }
            if ((UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(26)].Value = ((object)(UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            if ((ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(142)].Value = ((object)(ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(141)].Value = ((string)(ClientVersion));
            }
            // From here on the slots hold the original values, filled with the same flag/value
            // pairs Delete uses. A throw at this point leaves all eleven new-value slots already
            // written.
            if ((Original_ActivationKey == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(364802));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(147)].Value = ((string)(Original_ActivationKey));
            }
            // For example, Original_ComputerKey = "K1" sets slot lookup(119) to GetInt32(0) and
            // slot lookup(139) to "K1". Null instead sets GetInt32(1) and DBNull.Value.
            if ((Original_ComputerKey == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(119)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(139)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(119)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(139)].Value = ((string)(Original_ComputerKey));
            }
            if ((Original_ComputerID == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(364918));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(638)].Value = ((string)(Original_ComputerID));
            }
            // Original_LastAccessedDate, like Original_ID further down, always fills a single slot
            // with no flag.
            this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(271)].Value = ((System.DateTime)(Original_LastAccessedDate));
            if ((Original_QlmVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(705)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(245)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(705)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(245)].Value = ((string)(Original_QlmVersion));
            }
            if ((Original_ComputerName == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(509)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(140)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(509)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(140)].Value = ((string)(Original_ComputerName));
            }
            if ((Original_IPAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(148)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(169)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(148)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(169)].Value = ((string)(Original_IPAddress));
            }
            if ((Original_Reason == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(260)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(254)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(260)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(254)].Value = ((string)(Original_Reason));
            }
            this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(146)].Value = ((long)(Original_ID));
            // The Nullable<int> originals use HasValue and fill their flag/value pairs in the same
            // way as Delete, only at the update command's higher indexes.
            if ((Original_UserID.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(25)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(170)].Value = ((object)(Original_UserID.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(25)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(170)].Value = global::System.DBNull.Value;
            }
            if ((Original_ComputerType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(327)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(653)].Value = ((object)(Original_ComputerType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(327)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(653)].Value = global::System.DBNull.Value;
            }
            if ((Original_ClientVersion == null)) {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(161)].Value = ((object)(IntLookup.GetInt32(1)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(23)].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(161)].Value = ((object)(IntLookup.GetInt32(0)));
                this.Adapter.UpdateCommand.Parameters[IntLookup.GetInt32(23)].Value = ((string)(Original_ClientVersion));
            }
            // Same open-if-needed, close-if-it-was-Closed handling as Insert and Delete, on the
            // connection of UpdateCommand.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((((int)(this.Adapter.UpdateCommand.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                // The count is returned as it is. Zero means the command changed no row, and no
                // exception is raised for that.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        ///Delete rows in the database.
        ///</summary>
        /// <returns>Returns the number of row(s) deleted from the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAllComputers() {
            // Runs the parameterless command in slot lookup(1). It takes no arguments, so what it
            // removes depends only on its command text. It bypasses the adapter, so the table
            // mapping and ClearBeforeFill play no part.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntLookup.GetInt32(1)];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // The state is captured and the bit test is applied as in the other direct methods, so
            // a connection the caller already opened is used as it is.
            if (((((int)(command.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only if this call found it Closed, so a caller's open
                // connection or transaction scope is left as it was.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        ///Delete rows in the database.
        ///</summary>
        /// <returns>Returns the number of row(s) deleted from the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteComputer(long ID) {
            // Uses slot lookup(4) and writes the ID into its only parameter. As a long it needs no
            // null handling, and the value stays on the shared command after the call.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntLookup.GetInt32(4)];
            command.Parameters[IntLookup.GetInt32(0)].Value = ((long)(ID));
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)(command.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
                // Opening happens only when the masked state lacks the lookup bit, so the
                // statement can run on a connection the caller opened within a transaction.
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
            // Returns the provider's affected-row count. Zero, meaning no row had that ID, is
            // returned without an exception.
            return returnValue;
        }

        /// <summary>
        ///Insert a row into the database.
        ///</summary>
        /// <returns>Returns the number of row(s) inserted into the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int InsertComputer(System.Nullable<int> UserID, string ActivationKey, string ComputerKey, string ComputerID, string ComputerName, System.DateTime LastAccessedDate, string QlmVersion, string IPAddress, string Reason, System.Nullable<int> ComputerType, string ClientVersion) {
            // Works on slot lookup(36). Its argument order differs from Insert: UserID comes first
            // and LastAccessedDate comes after ComputerName, and values go to slots chosen by
            // their own IntLookup indexes. The checks match Insert: ActivationKey and ComputerID
            // throw on null, and everything else becomes DBNull.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntLookup.GetInt32(36)];
            if ((UserID.HasValue == true)) {
                command.Parameters[IntLookup.GetInt32(0)].Value = ((object)(UserID.Value));
            }
            else {
                command.Parameters[IntLookup.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // A null ActivationKey throws after UserID's slot has already been written for this
            // call.
            if ((ActivationKey == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(375491));
            }
            else {
                command.Parameters[IntLookup.GetInt32(1)].Value = ((string)(ActivationKey));
            }
            if ((ComputerKey == null)) {
                command.Parameters[IntLookup.GetInt32(4)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(4)].Value = ((string)(ComputerKey));
            }
            if ((ComputerID == null)) {
                throw new global::System.ArgumentNullException(StringLookup.GetString(375402));
            }
            else {
                command.Parameters[IntLookup.GetInt32(7)].Value = ((string)(ComputerID));
            }
            if ((ComputerName == null)) {
                command.Parameters[IntLookup.GetInt32(8)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(8)].Value = ((string)(ComputerName));
            }
            // Many arguments here are strings in a different order from Insert, and swapping two
            // of them compiles without any error. Callers must follow this signature exactly.
            command.Parameters[IntLookup.GetInt32(6)].Value = ((System.DateTime)(LastAccessedDate));
            if ((QlmVersion == null)) {
                command.Parameters[IntLookup.GetInt32(36)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(36)].Value = ((string)(QlmVersion));
            }
            if ((IPAddress == null)) {
                command.Parameters[IntLookup.GetInt32(37)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(37)].Value = ((string)(IPAddress));
            }
            if ((Reason == null)) {
                command.Parameters[IntLookup.GetInt32(26)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(26)].Value = ((string)(Reason));
            }
            // ComputerType, like UserID, is boxed only when it has a value; otherwise DBNull.Value
            // is sent.
            if ((ComputerType.HasValue == true)) {
                command.Parameters[IntLookup.GetInt32(142)].Value = ((object)(ComputerType.Value));
            }
            else {
                command.Parameters[IntLookup.GetInt32(142)].Value = global::System.DBNull.Value;
            }
            if ((ClientVersion == null)) {
                command.Parameters[IntLookup.GetInt32(141)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(141)].Value = ((string)(ClientVersion));
            }
            // Same open and close handling as the other direct methods. The finally block closes
            // only a connection that started Closed.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)(command.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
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
            // The result is the affected-row count from ExecuteNonQuery; the method returns no
            // value generated by the database.
            return returnValue;
        }

        /// <summary>
        ///Update rows in the database.
        ///</summary>
        /// <returns>Returns the number of row(s) updated from the database.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateUserID(System.Nullable<int> UserID, string Original_ComputerKey) {
            // Uses slot lookup(37). The first parameter takes UserID or DBNull, and the second
            // takes Original_ComputerKey. A null key is not rejected but sent as DBNull.Value.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[IntLookup.GetInt32(37)];
            if ((UserID.HasValue == true)) {
                command.Parameters[IntLookup.GetInt32(0)].Value = ((object)(UserID.Value));
            }
            else {
                command.Parameters[IntLookup.GetInt32(0)].Value = global::System.DBNull.Value;
            }
            // The key is the only condition value passed in, so every row that matches it is
            // updated. The count can therefore be zero or greater than one, and nothing here
            // checks it.
            if ((Original_ComputerKey == null)) {
                command.Parameters[IntLookup.GetInt32(1)].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[IntLookup.GetInt32(1)].Value = ((string)(Original_ComputerKey));
            }
            // The same open-if-needed and close-if-it-was-Closed handling as the other direct
            // methods.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((((int)(command.Connection.State)) & IntLookup.GetInt32(1)) 
                        != IntLookup.GetInt32(1))) {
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
            // The affected-row count is returned without interpretation; callers decide whether
            // zero or several rows is acceptable.
            return returnValue;
        }
        
        /// <summary>
        ///Update Command Collection Timeout.
        ///</summary>
        public int SetCommandTimeout {
            // Write-only. Applies one timeout to every non-null command in the array, including
            // whichever entry is currently the adapter's SelectCommand. The adapter's delete,
            // insert and update commands keep their own timeouts, set through their own
            // properties.
            set {
                if ((this.CommandCollection == null)) {
                    this.InitCommandCollection();
                }
                // Slots never assigned by InitCommandCollection are null and skipped. For example,
                // setting 60 gives every built array command a 60-second CommandTimeout, while
                // InsertCommandTimeout stays unchanged.
                for (int i = IntLookup.GetInt32(0); (i < this.CommandCollection.Length); i = (i + IntLookup.GetInt32(1))) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::System.Data.Common.DbCommand)(this.CommandCollection[i])).CommandTimeout = value;
                    }
                }
            }
        }
    }
}
