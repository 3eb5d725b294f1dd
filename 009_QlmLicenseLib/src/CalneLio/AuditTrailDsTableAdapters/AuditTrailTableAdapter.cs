/*
 * Reads and writes rows of an AuditTrail table through OleDb and maps them to a typed
 * AuditTrailDs.AuditTrailDataTable. One connection is built lazily from the qlmConnectionString
 * setting and shared by two sets of commands. The first is an OleDbDataAdapter holding
 * parameterised INSERT, UPDATE and DELETE commands. The second is a three-entry command array
 * holding the full SELECT, a delete of every row and a category rewrite. Fill, GetData and the
 * row-based Update overloads go through the adapter, while the typed Delete, Insert and Update
 * methods, DeleteAll and UpgradePrivacyCategory fill parameters and run one command directly. Each
 * direct call opens the connection only if it is not open and afterwards closes it only if it was
 * closed before, so a caller can hold it open across calls, for example under a transaction set
 * through Transaction.
 */
namespace CalneLio.AuditTrailDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class AuditTrailTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Created on first read of Adapter. It holds the table mapping and the insert, update and
        /// delete commands, and Fill and GetData give it its select command from
        /// CommandCollection[0] on each call.
        /// </summary>
        private global::System.Data.OleDb.OleDbDataAdapter adapter;
        /// <summary>
        /// Shared by every command in this class; it stays null until Connection is first read or a
        /// caller assigns one.
        /// </summary>
        private global::System.Data.OleDb.OleDbConnection connection;
        /// <summary>
        /// Last transaction assigned through Transaction; the setter copies it onto every command,
        /// and nothing else here reads it.
        /// </summary>
        private global::System.Data.OleDb.OleDbTransaction transaction;
        /// <summary>
        /// Built by InitCommandCollection. Index 0 is the full SELECT, 1 deletes every row and 2
        /// rewrites the privacy category, and the calling methods address them only by these
        /// positions.
        /// </summary>
        private global::System.Data.OleDb.OleDbCommand[] commandCollection;
        /// <summary>
        /// When true, Fill empties the target table before loading, so the table ends up holding
        /// only what the query returns.
        /// </summary>
        private bool clearBeforeFill;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public AuditTrailTableAdapter() {
            // By default Fill replaces the rows in the table; set this false to let Fill add to,
            // or refresh, the rows already there.
            this.ClearBeforeFill = true;
        }
        /// <summary>
        /// Lazy accessor, so constructing the component builds no commands and does not touch the
        /// database.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                if ((this.adapter == null)) {
                    this.InitAdapter();
                }
                return this.adapter;
            }
        }

        /// <summary>
        /// Setting this redirects the adapter's commands and the command array to one connection at
        /// once.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public global::System.Data.OleDb.OleDbConnection Connection {
            // Reading the property only builds the connection object from settings; it does not
            // open it.
            get {
                if ((this.connection == null)) {
                    this.InitConnection();
                }
                return this.connection;
            }
            set {
                // The field is stored before the adapter is touched. If Adapter or
                // CommandCollection is built for the first time below, its init code reads
                // Connection and so picks up this new value.
                this.connection = value;
                // Each adapter command that exists gets the new connection; a command a caller has
                // set to null is skipped.
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // The SELECT, delete-all and category commands move too, so every call keeps
                // sharing one connection; reading CommandCollection builds the array here if it
                // does not exist yet.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }

        /// <summary>
        /// Internal, so only this assembly can enlist the commands in a transaction.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::System.Data.OleDb.OleDbTransaction Transaction {
            get {
                return this.transaction;
            }
            set {
                // A transaction applies only to commands that carry it, so the setter pushes it
                // onto every command; assigning null detaches them all.
                this.transaction = value;
                // InitCommandCollection fills all three slots of the array, so each of the three
                // commands receives the transaction.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this.transaction;
                }
                // Reading Adapter here builds the adapter and its three row-change commands if
                // they do not exist yet.
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null))) {
                    this.Adapter.DeleteCommand.Transaction = this.transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.InsertCommand != null))) {
                    this.Adapter.InsertCommand.Transaction = this.transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.UpdateCommand != null))) {
                    this.Adapter.UpdateCommand.Transaction = this.transaction;
                }
            }
        }

        /// <summary>
        /// Protected, so derived adapters can reach the stand-alone commands by index.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                // Built once; later reads reuse the same command objects together with their
                // parameters and connection.
                if ((this.commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this.commandCollection;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this.clearBeforeFill;
            }
            set {
                this.clearBeforeFill = value;
            }
        }
        /// <summary>
        /// Sets up the adapter's table mapping and its three row-change commands. The row-based
        /// Update overloads depend on these, and the typed Delete, Insert and Update methods fill
        /// their parameters by index.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            this.adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            // Maps the adapter's default source table name 'Table' to the dataset table
            // 'AuditTrail'. Each column maps to the same name, so only the table name changes.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "AuditTrail";
            tableMapping.ColumnMappings.Add("ID", "ID");
            tableMapping.ColumnMappings.Add("EventID", "EventID");
            tableMapping.ColumnMappings.Add("EventDescription", "EventDescription");
            tableMapping.ColumnMappings.Add("EventDate", "EventDate");
            tableMapping.ColumnMappings.Add("EventOwner", "EventOwner");
            tableMapping.ColumnMappings.Add("EventCategory", "EventCategory");
            this.adapter.TableMappings.Add(tableMapping);
            // The adapter uses this for rows in Deleted state, and the typed Delete method also
            // runs it directly.
            this.adapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            this.adapter.DeleteCommand.Connection = this.Connection;
            // Optimistic concurrency: the row is removed only if ID and every other column still
            // match the values it was read with. Each column test takes two placeholders, and a
            // row matches when the first value equals 1 and the column is null, or when the column
            // equals the second value.
            this.adapter.DeleteCommand.CommandText = "DELETE FROM AuditTrail\r\nWHERE        (ID = ?) AND (? = 1 AND EventID IS NULL OR\r\n" +
                "                         EventID = ?) AND (? = 1 AND EventCategory IS NULL OR\r\n" +
                "                         EventCategory = ?) AND (? = 1 AND EventDescription IS NULL OR\r\n" +
                "                         EventDescription = ?) AND (? = 1 AND EventDate IS NULL OR\r\n" +
                "                         EventDate = ?) AND (? = 1 AND EventOwner IS NULL OR\r\n" +
                "                         EventOwner = ?)";
            this.adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // OleDb binds '?' placeholders by position, not by name, so these eleven parameters
            // must stay in placeholder order: ID, then a pair each for EventID, EventCategory,
            // EventDescription, EventDate and EventOwner. All of them read the row's Original
            // version, so the WHERE clause tests the values as loaded.
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventCategory", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "EventCategory", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventCategory1", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "EventCategory", global::System.Data.DataRowVersion.Original, false, null));
            // The size 2147483647 is int.MaxValue, which gives the description parameter no length
            // limit of its own, whereas category is capped at 50 characters and owner at 255.
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDescription", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "EventDescription", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDescription1", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "EventDescription", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventDate", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventDate", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventOwner", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "EventOwner", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventOwner1", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "EventOwner", global::System.Data.DataRowVersion.Original, false, null));
            // ID is left out of the column list, so the database supplies the new row's ID. The
            // parameters read Current values, since an added row has no original version.
            this.adapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this.adapter.InsertCommand.Connection = this.Connection;
            this.adapter.InsertCommand.CommandText = "INSERT INTO AuditTrail\r\n                         (EventID, EventCategory, EventDescription, EventDate, EventOwner)\r\n" +
                "VALUES        (?, ?, ?, ?, ?)";
            this.adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // Parameter order must match the VALUES list: EventID, EventCategory,
            // EventDescription, EventDate, EventOwner.
            this.adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventCategory", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "EventCategory", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDescription", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "EventDescription", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventDate", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventOwner", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "EventOwner", global::System.Data.DataRowVersion.Current, false, null));
            // The adapter uses this for rows in Modified state, and the typed Update method also
            // runs it directly.
            this.adapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this.adapter.UpdateCommand.Connection = this.Connection;
            // SET takes the Current values and WHERE takes the Original ones, so the UPDATE
            // changes the row only if its stored values are still the ones that were read.
            this.adapter.UpdateCommand.CommandText = "UPDATE       AuditTrail\r\nSET                EventID = ?, EventCategory = ?, EventDescription = ?, EventDate = ?, EventOwner = ?\r\n" +
                "WHERE        (ID = ?) AND (? = 1 AND EventID IS NULL OR\r\n" +
                "                         EventID = ?) AND (? = 1 AND EventCategory IS NULL OR\r\n" +
                "                         EventCategory = ?) AND (? = 1 AND EventDescription IS NULL OR\r\n" +
                "                         EventDescription = ?) AND (? = 1 AND EventDate IS NULL OR\r\n" +
                "                         EventDate = ?) AND (? = 1 AND EventOwner IS NULL OR\r\n" +
                "                         EventOwner = ?)";
            this.adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // There are sixteen positional parameters: 0 to 4 are the new values in SET order, 5
            // is the original ID, and 6 to 15 are the original-value pairs in the same column
            // order as the DELETE. For example, Original_EventCategory and Original_EventCategory1
            // sit at 8 and 9 and feed the two placeholders of the EventCategory test.
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventCategory", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "EventCategory", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDescription", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "EventDescription", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventDate", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventOwner", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "EventOwner", global::System.Data.DataRowVersion.Current, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventCategory", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "EventCategory", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventCategory1", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "EventCategory", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventDescription", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "EventDescription", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventDescription1", global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "EventDescription", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventDate", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventDate", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventOwner", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "EventOwner", global::System.Data.DataRowVersion.Original, false, null));
            this.adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventOwner1", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "EventOwner", global::System.Data.DataRowVersion.Original, false, null));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // Only builds the connection object. It is opened later, per call, by the methods that
            // run commands or by the adapter during Fill and Update.
            this.connection = new global::System.Data.OleDb.OleDbConnection();
            this.connection.ConnectionString = global::CalneLio.Properties.Settings.Default.qlmConnectionString;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array has a fixed size of three. Fill and GetData use index 0, DeleteAll uses 1
            // and UpgradePrivacyCategory uses 2, so changing the order or size breaks those
            // methods.
            this.commandCollection = new global::System.Data.OleDb.OleDbCommand[3];
            this.commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[0].Connection = this.Connection;
            // Selects every audit row with no filter; the column list matches the names in the
            // table mapping built by InitAdapter.
            this.commandCollection[0].CommandText = "SELECT        ID, EventID, EventCategory, EventDescription, EventDate, Even" +
                "tOwner\r\nFROM            AuditTrail";
            this.commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[1].Connection = this.Connection;
            // With no WHERE clause, this command removes every row of the table.
            this.commandCollection[1].CommandText = "DELETE FROM [AuditTrail] ";
            this.commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[2].Connection = this.Connection;
            // Renames the category value 'privacy' to 'General.Privacy' on every row that has it.
            // Afterwards no row holds 'privacy', so running it again changes nothing.
            this.commandCollection[2].CommandText = "UPDATE       AuditTrail\r\nSET                EventCategory = \'General.Privac" +
                "y\' \r\nWHERE        EventCategory = \'privacy\'";
            this.commandCollection[2].CommandType = global::System.Data.CommandType.Text;
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(CalneLio.AuditTrailDs.AuditTrailDataTable dataTable) {
            // The select command is assigned on each call, so Fill always runs
            // CommandCollection[0] whatever SelectCommand held before.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // With the default ClearBeforeFill of true, old rows are dropped first. With false,
            // fetched rows are added to the existing ones, or refresh them where the table has a
            // primary key.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // Returns the number of rows added or refreshed. If the connection is closed, the
            // adapter opens it for the fill and closes it again.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual CalneLio.AuditTrailDs.AuditTrailDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // A fresh table is always empty, so ClearBeforeFill plays no part here, and the caller
            // owns the returned table.
            CalneLio.AuditTrailDs.AuditTrailDataTable dataTable = new CalneLio.AuditTrailDs.AuditTrailDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(CalneLio.AuditTrailDs.AuditTrailDataTable dataTable) {
            // The adapter checks each row's state and runs InsertCommand, UpdateCommand or
            // DeleteCommand for it. If an update or delete affects no row because the original
            // values no longer match, the adapter raises a concurrency exception. Returns the
            // number of rows saved.
            return this.Adapter.Update(dataTable);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(CalneLio.AuditTrailDs dataSet) {
            // Saves only the 'AuditTrail' table of the data set; other tables in it are left
            // untouched.
            return this.Adapter.Update(dataSet, "AuditTrail");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            // Wraps the single row in an array so the same state-based dispatch runs; an unchanged
            // row sends nothing and adds nothing to the count.
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // Saves only these rows, each according to its own row state.
            return this.Adapter.Update(dataRows);
        }
        
        /// <summary>
        /// Deletes a row directly with the DELETE command, without a DataTable, putting each
        /// argument into the parameter at its position. For example, to delete row 12 whose EventID
        /// is 7, pass ID 12, then EventID 7 and EventID1 7: the test becomes (7 = 1 AND EventID IS
        /// NULL OR EventID = 7), and only the equality branch can match.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int ID, int EventID, int EventID1, string EventCategory, string EventCategory1, string EventDescription, string EventDescription1, System.DateTime EventDate, System.DateTime EventDate1, string EventOwner, string EventOwner1) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((int)(ID));
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((int)(EventID));
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = ((int)(EventID1));
            // A null string is rejected before the query runs. Values already written to
            // parameters 0 to 2 stay on the shared command until the next call overwrites them.
            if ((EventCategory == null)) {
                throw new global::System.ArgumentNullException("EventCategory");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((string)(EventCategory));
            }
            if ((EventCategory1 == null)) {
                throw new global::System.ArgumentNullException("EventCategory1");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = ((string)(EventCategory1));
            }
            if ((EventDescription == null)) {
                throw new global::System.ArgumentNullException("EventDescription");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((string)(EventDescription));
            }
            if ((EventDescription1 == null)) {
                throw new global::System.ArgumentNullException("EventDescription1");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = ((string)(EventDescription1));
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((System.DateTime)(EventDate));
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = ((System.DateTime)(EventDate1));
            if ((EventOwner == null)) {
                throw new global::System.ArgumentNullException("EventOwner");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((string)(EventOwner));
            }
            if ((EventOwner1 == null)) {
                throw new global::System.ArgumentNullException("EventOwner1");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = ((string)(EventOwner1));
            }
            // Records the state first so the finally block can restore it: a connection the caller
            // had open stays open, and one that was closed is closed again.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // Tests the Open flag bitwise, so any state lacking that flag leads to an Open call.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the number of rows deleted; 0 means no row matched the ID together with
                // every given column value.
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // This runs even if the command throws, so a connection opened here is not left
                // open after a failure.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Adds one audit row from plain values through InsertCommand, without a DataTable. EventID
        /// and EventDate are value types, so only the three strings can be null, and each null is
        /// rejected with ArgumentNullException.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(int EventID, string EventCategory, string EventDescription, System.DateTime EventDate, string EventOwner) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((int)(EventID));
            if ((EventCategory == null)) {
                throw new global::System.ArgumentNullException("EventCategory");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((string)(EventCategory));
            }
            if ((EventDescription == null)) {
                throw new global::System.ArgumentNullException("EventDescription");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((string)(EventDescription));
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((System.DateTime)(EventDate));
            if ((EventOwner == null)) {
                throw new global::System.ArgumentNullException("EventOwner");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((string)(EventOwner));
            }
            // Uses the same open-if-closed, close-if-opened-here handling as Delete, so the insert
            // can run inside a connection and transaction the caller holds open.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the number of rows inserted, which is 1 when the insert succeeds.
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
        /// The new values come first in SET order, then the original ID and the original-value
        /// pairs that must match the stored row. For example, to change the category of row 12,
        /// pass the new category and the other current values, then Original_ID 12 and each
        /// original value twice, once per placeholder of its test.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int EventID, string EventCategory, string EventDescription, System.DateTime EventDate, string EventOwner, int Original_ID, int Original_EventID, int Original_EventID1, string Original_EventCategory, string Original_EventCategory1, string Original_EventDescription, string Original_EventDescription1, System.DateTime Original_EventDate, System.DateTime Original_EventDate1, string Original_EventOwner, string Original_EventOwner1) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((int)(EventID));
            // Each string is checked before its parameter is written, so a null argument throws
            // with its own parameter name and the UPDATE does not run.
            if ((EventCategory == null)) {
                throw new global::System.ArgumentNullException("EventCategory");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((string)(EventCategory));
            }
            if ((EventDescription == null)) {
                throw new global::System.ArgumentNullException("EventDescription");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((string)(EventDescription));
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((System.DateTime)(EventDate));
            if ((EventOwner == null)) {
                throw new global::System.ArgumentNullException("EventOwner");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((string)(EventOwner));
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((int)(Original_ID));
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((int)(Original_EventID));
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((int)(Original_EventID1));
            // Original values are null-checked just like the new ones; a stored null therefore
            // cannot be matched through this method.
            if ((Original_EventCategory == null)) {
                throw new global::System.ArgumentNullException("Original_EventCategory");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((string)(Original_EventCategory));
            }
            if ((Original_EventCategory1 == null)) {
                throw new global::System.ArgumentNullException("Original_EventCategory1");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((string)(Original_EventCategory1));
            }
            if ((Original_EventDescription == null)) {
                throw new global::System.ArgumentNullException("Original_EventDescription");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((string)(Original_EventDescription));
            }
            if ((Original_EventDescription1 == null)) {
                throw new global::System.ArgumentNullException("Original_EventDescription1");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((string)(Original_EventDescription1));
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((System.DateTime)(Original_EventDate));
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((System.DateTime)(Original_EventDate1));
            if ((Original_EventOwner == null)) {
                throw new global::System.ArgumentNullException("Original_EventOwner");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((string)(Original_EventOwner));
            }
            if ((Original_EventOwner1 == null)) {
                throw new global::System.ArgumentNullException("Original_EventOwner1");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((string)(Original_EventOwner1));
            }
            // Same connection handling as Delete and Insert: the connection is opened only if
            // needed and closed only if it was closed on entry.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the rows affected, which is 1 when all original values matched and 0
                // otherwise. This method raises no concurrency exception, so the caller must check
                // the count.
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
        /// Empties the AuditTrail table through CommandCollection[1] and returns how many rows were
        /// removed. A DataTable that was already filled is not changed, so refill it afterwards to
        /// match.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            // CommandCollection is built on first access if needed, and its commands share
            // Connection.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // Runs outside the adapter, so no row states or concurrency checks are involved.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Runs CommandCollection[2] to move rows from the old category name to the new one and
        /// returns how many rows changed.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpgradePrivacyCategory() {
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
            // The state captured here decides whether the finally block closes the connection.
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
                // Closes the connection only if it was closed on entry; a connection the caller
                // opened, for example for a transaction, stays open.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // Returns the count from ExecuteNonQuery: the number of rows renamed, or 0 when none
            // still had the old name.
            return returnValue;
        }
    }
}
