/*
 * Reads and writes rows of the CustomerOrganizations table over OLE DB, returning them as
 * CustomerOrganizationsDS.CustomerOrganizationsDataTable objects or running single statements. One
 * lazily created connection, built from a settings string, is shared by a data adapter and by an
 * array of twelve query commands. The adapter's insert, update and delete commands serve the batch
 * Update overloads and the Insert, Update and Delete methods. The methods that run a command
 * themselves bind values to its '?' placeholders by position and open the connection only when it
 * is not already open. Setting Connection or Transaction pushes that value onto the commands that
 * already exist.
 */
namespace CustomerDataLib.CustomerOrganizationsDSTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class CustomerOrganizationsTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Backing field for Adapter, created on first access by InitAdapter. It holds the mapped
        /// insert, update and delete commands, and its SelectCommand is reassigned by each query
        /// method before filling. As a result, it points at whichever query ran last.
        /// </summary>
        private global::System.Data.OleDb.OleDbDataAdapter m_adapter;
        
        /// <summary>
        /// Backing field for Connection. It stays null until the first access, which builds it from
        /// the settings string. Every command created afterwards takes this same object.
        /// </summary>
        private global::System.Data.OleDb.OleDbConnection _connection;
        
        /// <summary>
        /// Backing field for Transaction. It is null unless a caller sets it. The setter copies the
        /// value onto the commands, so the field alone does not enlist anything.
        /// </summary>
        private global::System.Data.OleDb.OleDbTransaction _transaction;
        
        /// <summary>
        /// Backing field for CommandCollection. The slot order is fixed, because each method reads
        /// its command by index. The slots are: 0 select all, 1 insert, 2 count, 3 delete all, 4
        /// delete by ID, 5 select by ID, 6 select by name, 7 highest ID, 8 all sorted by name, 9
        /// count by ID, 10 update by ID, 11 update contacts. Reordering the slots without changing
        /// the methods would run the wrong SQL.
        /// </summary>
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;
        
        /// <summary>
        /// Read by Fill alone. When true, the target table is emptied before new rows arrive. When
        /// false, fetched rows are added to or merged with what the table already holds.
        /// </summary>
        private bool _clearBeforeFill;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public CustomerOrganizationsTableAdapter() {
            // Defaults to clearing, so a Fill into a reused table replaces its contents unless a
            // caller turns this off.
            this.ClearBeforeFill = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                // Creates the adapter on first use. InitAdapter in turn reads Connection, so
                // touching Adapter also creates the connection if it does not exist yet.
                if ((this.m_adapter == null)) {
                    this.InitAdapter();
                }
                return this.m_adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public global::System.Data.OleDb.OleDbConnection Connection {
            get {
                // On first read, InitConnection creates the connection but does not open it.
                // Opening is left to each method or to the adapter.
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                // The field is assigned before Adapter or CommandCollection is touched. If either
                // is built lazily during this setter, its init code reads Connection and so
                // already receives the new value. The explicit assignments then cover commands
                // that were created earlier with the old connection.
                this._connection = value;
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                // Reading CommandCollection here builds all twelve commands if needed. The null
                // check skips no slot in practice, since InitCommandCollection fills every index
                // from 0 to 11.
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
                // ADO.NET requires a command to carry the transaction that is pending on its
                // connection. For that reason, the value is copied onto every command that can
                // run. Assigning null detaches the commands again.
                this._transaction = value;
                // This loop also forces creation of the twelve query commands. That way, a
                // transaction set before any query still reaches them.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // Reading Adapter builds it if it does not exist, so the non-null test holds. The
                // checks on the individual commands guard the three adapter commands separately.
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
            // Plain flag read by Fill. GetData and the Find methods create a fresh table each
            // time, so it has no effect on them.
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
            // Builds the adapter used for Fill and for the batch Update overloads. It also creates
            // the three parameterised commands that Insert, Delete and the long Update method
            // reuse. Every parameter is added in the order of the '?' marks in its SQL, because
            // OLE DB binds by position and not by name.
            this.m_adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // Maps the provider's default result name "Table" to the DataSet table
            // "CustomerOrganizations". It also maps each of the eight columns one-to-one, so rows
            // filled or saved through the adapter keep the same column names.
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "CustomerOrganizations";
            tableMapping.ColumnMappings.Add("OrganizationID", "OrganizationID");
            tableMapping.ColumnMappings.Add("OrganizationName", "OrganizationName");
            tableMapping.ColumnMappings.Add("PrimaryContactID", "PrimaryContactID");
            tableMapping.ColumnMappings.Add("SecondaryContactID", "SecondaryContactID");
            tableMapping.ColumnMappings.Add("UserGroupID", "UserGroupID");
            tableMapping.ColumnMappings.Add("Notes", "Notes");
            tableMapping.ColumnMappings.Add("Domains", "Domains");
            tableMapping.ColumnMappings.Add("AllowServerUsersToAcquireLicenses", "AllowServerUsersToAcquireLicenses");
            this.m_adapter.TableMappings.Add(tableMapping);
            // Delete statement used when the adapter saves a row marked Deleted and when Delete is
            // called directly. It is created with the shared connection.
            this.m_adapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
            this.m_adapter.DeleteCommand.Connection = this.Connection;
            // Optimistic concurrency check. A row is removed only if every listed column still has
            // its original value. Each nullable column uses a pair of placeholders: a flag, then a
            // value. For example, flag 1 with DBNull reduces the test to "column IS NULL", because
            // "column = NULL" is never true. Flag 0 with 42 reduces it to "column = 42". Notes is
            // not compared, so another writer's change to Notes alone does not stop the delete.
            this.m_adapter.DeleteCommand.CommandText = @"DELETE FROM `CustomerOrganizations` WHERE (`OrganizationID` = ?) AND (`OrganizationName` = ?) AND ((? = 1 AND `PrimaryContactID` IS NULL) OR (`PrimaryContactID` = ?)) AND ((? = 1 AND `SecondaryContactID` IS NULL) OR (`SecondaryContactID` = ?)) AND ((? = 1 AND `UserGroupID` IS NULL) OR (`UserGroupID` = ?)) AND ((? = 1 AND `Domains` IS NULL) OR (`Domains` = ?)) AND ((? = 1 AND `AllowServerUsersToAcquireLicenses` IS NULL) OR (`AllowServerUsersToAcquireLicenses` = ?))";
            this.m_adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // The arguments are, in order: name, OLE DB type, size, direction, precision, scale,
            // source column, source row version, null-mapping flag and initial value. Original
            // means the adapter reads the value the row had when it was loaded, not its edited
            // value.
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Original, false, null));
            // The true null-mapping flag makes this the IS NULL switch. When the adapter fills it
            // from a row, it sends 1 if the row's original PrimaryContactID is null and 0
            // otherwise, rather than the column value itself.
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrimaryContactID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SecondaryContactID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserGroupID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Original, true, null));
            // The flag parameters are Integer whatever their column's type, since they carry only
            // 0 or 1. The paired value parameter uses the column's own type, here VarWChar for
            // UserGroupID.
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserGroupID1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Domains", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Domains1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AllowServerUsersToAcquireLicenses", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowServerUsersToAcquireLicenses", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AllowServerUsersToAcquireLicenses1", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowServerUsersToAcquireLicenses", global::System.Data.DataRowVersion.Original, false, null));
            // Insert statement used for rows in the Added state and by the Insert method. It uses
            // the same shared connection.
            this.m_adapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
            this.m_adapter.InsertCommand.Connection = this.Connection;
            // All eight columns are written, including OrganizationID, so the caller or the row
            // must supply the key. The eight '?' marks match the eight parameters added below in
            // the same order.
            this.m_adapter.InsertCommand.CommandText = "INSERT INTO `CustomerOrganizations` (`OrganizationID`, `OrganizationName`, `Prima" +
                "ryContactID`, `SecondaryContactID`, `UserGroupID`, `Notes`, `Domains`, `AllowSer" +
                "verUsersToAcquireLicenses`) VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
            this.m_adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserGroupID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Current, false, null));
            // Notes is typed LongVarWChar here, the long-text type. Every other string parameter
            // in the adapter uses VarWChar.
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Notes", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Notes", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Domains", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AllowServerUsersToAcquireLicenses", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowServerUsersToAcquireLicenses", global::System.Data.DataRowVersion.Current, false, null));
            // Update statement used for rows in the Modified state and by the two Update methods
            // that take column values.
            this.m_adapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
            this.m_adapter.UpdateCommand.Connection = this.Connection;
            // It takes 20 positional values. The first eight are new values for the SET list,
            // including OrganizationID, so the key itself can change. The next twelve are original
            // values and flags for the WHERE clause, built the same way as the delete. If another
            // writer changed a compared column first, no row matches and the update affects zero
            // rows.
            this.m_adapter.UpdateCommand.CommandText = @"UPDATE `CustomerOrganizations` SET `OrganizationID` = ?, `OrganizationName` = ?, `PrimaryContactID` = ?, `SecondaryContactID` = ?, `UserGroupID` = ?, `Notes` = ?, `Domains` = ?, `AllowServerUsersToAcquireLicenses` = ? WHERE (`OrganizationID` = ?) AND (`OrganizationName` = ?) AND ((? = 1 AND `PrimaryContactID` IS NULL) OR (`PrimaryContactID` = ?)) AND ((? = 1 AND `SecondaryContactID` IS NULL) OR (`SecondaryContactID` = ?)) AND ((? = 1 AND `UserGroupID` IS NULL) OR (`UserGroupID` = ?)) AND ((? = 1 AND `Domains` IS NULL) OR (`Domains` = ?)) AND ((? = 1 AND `AllowServerUsersToAcquireLicenses` IS NULL) OR (`AllowServerUsersToAcquireLicenses` = ?))";
            this.m_adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // SET parameters read the row's Current version, meaning the edited values. They carry
            // no null flag, since a null current value is simply written as NULL.
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserGroupID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Notes", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Notes", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Domains", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Current, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AllowServerUsersToAcquireLicenses", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowServerUsersToAcquireLicenses", global::System.Data.DataRowVersion.Current, false, null));
            // From here on, the parameters feed the WHERE clause and read the Original version.
            // Their order must match the placeholder order in the SQL above.
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_PrimaryContactID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_SecondaryContactID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserGroupID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_UserGroupID1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Domains", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Domains1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Original, false, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AllowServerUsersToAcquireLicenses", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowServerUsersToAcquireLicenses", global::System.Data.DataRowVersion.Original, true, null));
            this.m_adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AllowServerUsersToAcquireLicenses1", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowServerUsersToAcquireLicenses", global::System.Data.DataRowVersion.Original, false, null));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitConnection() {
            // Creates the connection object only. Nothing is opened here.
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            // The connection string comes from the Default2 settings instance's
            // qlmConnectionString property. Changing that setting affects only adapters whose
            // connection has not yet been created.
            this._connection.ConnectionString = global::CustomerDataLib.Properties.Settings.Default2.qlmConnectionString;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitCommandCollection() {
            // Builds the twelve commands that the query and helper methods run directly. Unlike
            // the adapter's commands, these are run with values set on each parameter by the
            // calling method, so their SourceColumn and SourceVersion matter only if an adapter
            // ever binds them from a row.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[12];
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[0].Connection = this.Connection;
            // Used by Fill and GetData. Selecting every column lets the table mapping place all
            // eight columns.
            this._commandCollection[0].CommandText = "SELECT * FROM CustomerOrganizations";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            // The insert used by AddOrganization. Its column list writes the licence flag to
            // AllowOrganizationUsersToAcquireLicenses, whereas the adapter's InsertCommand writes
            // AllowServerUsersToAcquireLicenses. Which column a caller reaches depends on which
            // insert method it uses.
            this._commandCollection[1].CommandText = "INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName, PrimaryConta" +
                "ctID, SecondaryContactID, UserGroupID, Notes, Domains, AllowOrganizationUsersToA" +
                "cquireLicenses) VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Current, false, null));
            // Sizes are given here: 255 for name and domains, 32 for the user group and
            // int.MaxValue for notes. For variable-length types, the size bounds how much of a
            // value is sent.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserGroupID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Notes", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "Notes", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Domains", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AllowOrganizationUsersToAcquireLicenses", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowOrganizationUsersToAcquireLicenses", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            // COUNT over OrganizationID counts rows whose ID is not null. The method reads the
            // result with ExecuteScalar, so only the first column of the first row is used.
            this._commandCollection[2].CommandText = "SELECT COUNT(OrganizationID) AS [Count] FROM CustomerOrganizations";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            // No WHERE clause, so running this removes every row in the table.
            this._commandCollection[3].CommandText = "DELETE FROM CustomerOrganizations";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            // This delete matches on the ID alone, with no concurrency check. The row goes
            // whatever its other columns now hold.
            this._commandCollection[4].CommandText = "DELETE FROM CustomerOrganizations WHERE OrganizationID = ?";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            // DeleteOrganization sets this value directly. The Original source version therefore
            // has no effect on a direct call.
            this._commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            // Returns the rows whose ID equals the single parameter. The result is empty when no
            // row has that ID.
            this._commandCollection[5].CommandText = "SELECT OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, U" +
                "serGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses FROM Custome" +
                "rOrganizations WHERE (OrganizationID = ?)";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            // Exact-match lookup on OrganizationName. The result can hold several rows if names
            // repeat.
            this._commandCollection[6].CommandText = "SELECT OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, U" +
                "serGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses FROM Custome" +
                "rOrganizations WHERE (OrganizationName = ?)";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            // MAX yields NULL on an empty table, which GetLastOrganizationID turns into a null
            // return.
            this._commandCollection[7].CommandText = "SELECT MAX(OrganizationID) AS LastOrgID FROM CustomerOrganizations";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            // Same columns as the ID and name lookups, but with no filter and sorted by
            // OrganizationName.
            this._commandCollection[8].CommandText = "SELECT OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, U" +
                "serGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses FROM Custome" +
                "rOrganizations ORDER BY OrganizationName";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Counts rows with the given ID. The result is 0 when none exist, so a caller reads it
            // as a presence test.
            this._commandCollection[9].CommandText = "SELECT COUNT(OrganizationID) AS Count FROM CustomerOrganizations WHERE OrganizationID = ?";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            // Overwrites the seven non-key columns of the row with the given ID. There is no
            // comparison against old values, and the ID itself is not changed.
            this._commandCollection[10].CommandText = "UPDATE CustomerOrganizations SET OrganizationName = ?, PrimaryContactID = ?, Sec" +
                "ondaryContactID = ?, UserGroupID = ?, Notes = ?, Domains = ?, AllowOrganizationU" +
                "sersToAcquireLicenses = ? WHERE (OrganizationID = ?)";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("OrganizationName", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationName", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("UserGroupID", global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, "UserGroupID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Notes", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "Notes", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Domains", global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "Domains", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AllowOrganizationUsersToAcquireLicenses", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AllowOrganizationUsersToAcquireLicenses", global::System.Data.DataRowVersion.Current, false, null));
            // The key placeholder comes last, matching the WHERE clause at the end of the SQL.
            // UpdateOrganization therefore binds it as parameter 7.
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OrganizationID", global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Original, false, null));
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            // Changes only the two contact columns. The remaining columns keep their stored
            // values.
            this._commandCollection[11].CommandText = "UPDATE CustomerOrganizations SET PrimaryContactID = ?, SecondaryContactID = ? WH" +
                "ERE (OrganizationID = ?)";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("PrimaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "PrimaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("SecondaryContactID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "SecondaryContactID", global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_OrganizationID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "OrganizationID", global::System.Data.DataRowVersion.Original, false, null));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable) {
            // The adapter's SelectCommand is swapped to the select-all command before every fill.
            // Another method may have left a different query there.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // With the default true, the table is emptied first, so it ends up holding exactly the
            // current database rows. Turning it off lets repeated fills accumulate rows.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // The data adapter opens the connection if it is closed and closes it afterwards. The
            // result is the number of rows added or refreshed in the table, for example 3 for a
            // table of three organizations.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable GetData() {
            // Same query as Fill, but into a new table, so there is nothing to clear. The row
            // count is discarded and the table itself is returned.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable = new CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable FindOrganizationByID(long OrganizationID) {
            // Selects the by-ID command and stores the ID on its single parameter. The value stays
            // on that shared command object until the next call overwrites it.
            this.Adapter.SelectCommand = this.CommandCollection[5];
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((long)(OrganizationID));
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable = new CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable FindOrganizationByName(string OrganizationName) {
            this.Adapter.SelectCommand = this.CommandCollection[6];
            // A null name is rejected before any database access. The OrganizationName column is
            // treated as required here, as it is in the insert and update methods.
            if ((OrganizationName == null)) {
                throw new global::System.ArgumentNullException("OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((string)(OrganizationName));
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable = new CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable GetOrganizationsSortedByName() {
            // Runs the sorted select into a fresh table. Rows come back in the database's
            // OrganizationName order.
            this.Adapter.SelectCommand = this.CommandCollection[8];
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable = new CustomerOrganizationsDS.CustomerOrganizationsDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable) {
            // The adapter walks the table's rows and dispatches by row state. Added rows go to
            // InsertCommand, Modified rows to UpdateCommand and Deleted rows to DeleteCommand,
            // while unchanged rows are skipped. It returns how many rows were saved. If a
            // concurrency check matches no row, it throws DBConcurrencyException.
            return this.Adapter.Update(dataTable);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(CustomerOrganizationsDS dataSet) {
            // Saves the table named "CustomerOrganizations" in the given DataSet, with the same
            // row dispatch as the table overload.
            return this.Adapter.Update(dataSet, "CustomerOrganizations");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            // Wraps the single row in a one-element array, so it goes through the same adapter
            // path as the array overload.
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // Saves only the given rows, chosen by each row's state. The return value is the count
            // of rows saved.
            return this.Adapter.Update(dataRows);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(long Original_OrganizationID, string Original_OrganizationName, global::System.Nullable<int> Original_PrimaryContactID, global::System.Nullable<int> Original_SecondaryContactID, string Original_UserGroupID, string Original_Domains, global::System.Nullable<bool> Original_AllowOrganizationUsersToAcquireLicenses) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((long)(Original_OrganizationID));
            // Parameter 0 is already bound with the key. A null original name is rejected here,
            // before any flag is set or the connection is touched.
            if ((Original_OrganizationName == null)) {
                throw new global::System.ArgumentNullException("Original_OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((string)(Original_OrganizationName));
            }
            // Fills the flag and value pair for PrimaryContactID. For example, 42 gives flag 0 and
            // value 42, so the row must still hold 42. A null original gives flag 1 and DBNull, so
            // the row must still hold NULL. ChangeType on an int returns the same int.
            if ((((global::System.Nullable<int>)(Original_PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((object)(((int)(global::System.Convert.ChangeType(Original_PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // Same pairing for SecondaryContactID, at parameter slots 4 and 5.
            if ((((global::System.Nullable<int>)(Original_SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((object)(((int)(global::System.Convert.ChangeType(Original_SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            // String originals use a null test instead of HasValue. A null gives flag 1 and
            // DBNull, while any other string gives flag 0 and the string itself, in slots 6 and 7.
            if ((Original_UserGroupID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((string)(Original_UserGroupID));
            }
            // Same pattern for Domains, at slots 8 and 9.
            if ((Original_Domains == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((string)(Original_Domains));
            }
            // The method's flag argument fills slots 10 and 11. The DeleteCommand SQL compares
            // those slots with the AllowServerUsersToAcquireLicenses column.
            if ((((global::System.Nullable<bool>)(Original_AllowOrganizationUsersToAcquireLicenses)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((object)(((bool)(global::System.Convert.ChangeType(Original_AllowOrganizationUsersToAcquireLicenses, typeof(bool))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            // The state is captured before any open, so the finally block knows whether this
            // method or its caller opened the connection.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // The test uses the Open bit instead of equality, so a connection that is already
            // open, or has that bit set alongside another state, is not opened a second time.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only if it was Closed on entry. That leaves a caller's
                // open connection, and any transaction on it, untouched. Being in finally, this
                // also runs when the execute throws, and the exception then propagates.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            // This is the number of rows deleted. It is 0 when no row still carries all the given
            // original values, which happens if the row was changed by another writer or is
            // already gone.
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(long OrganizationID, string OrganizationName, global::System.Nullable<int> PrimaryContactID, global::System.Nullable<int> SecondaryContactID, string UserGroupID, string Notes, string Domains, global::System.Nullable<bool> AllowOrganizationUsersToAcquireLicenses) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((long)(OrganizationID));
            // OrganizationID is bound from the caller unchanged, and a null name is refused before
            // anything is executed. Every nullable argument below turns into DBNull when absent.
            if ((OrganizationName == null)) {
                throw new global::System.ArgumentNullException("OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((string)(OrganizationName));
            }
            // A missing PrimaryContactID is stored as NULL. There are no flag parameters here,
            // because an insert has nothing to compare against.
            if ((((global::System.Nullable<int>)(PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((object)(((int)(global::System.Convert.ChangeType(PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((((global::System.Nullable<int>)(SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((object)(((int)(global::System.Convert.ChangeType(SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            // Null strings become DBNull. Other strings, including empty ones, are sent as they
            // are.
            if ((UserGroupID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((string)(UserGroupID));
            }
            if ((Notes == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((string)(Notes));
            }
            if ((Domains == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((string)(Domains));
            }
            // The licence flag is written through the adapter's InsertCommand, whose SQL names the
            // AllowServerUsersToAcquireLicenses column.
            if ((((global::System.Nullable<bool>)(AllowOrganizationUsersToAcquireLicenses)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((object)(((bool)(global::System.Convert.ChangeType(AllowOrganizationUsersToAcquireLicenses, typeof(bool))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            // Uses the same open-if-needed and close-only-if-found-closed pattern as Delete. The
            // result is the rows inserted, 1 when the insert succeeds.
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
        public virtual int Update(long OrganizationID, string OrganizationName, global::System.Nullable<int> PrimaryContactID, global::System.Nullable<int> SecondaryContactID, string UserGroupID, string Notes, string Domains, global::System.Nullable<bool> AllowOrganizationUsersToAcquireLicenses, long Original_OrganizationID, string Original_OrganizationName, global::System.Nullable<int> Original_PrimaryContactID, global::System.Nullable<int> Original_SecondaryContactID, string Original_UserGroupID, string Original_Domains, global::System.Nullable<bool> Original_AllowOrganizationUsersToAcquireLicenses) {
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((long)(OrganizationID));
            // Fifteen arguments fill 20 placeholders, because each of the five nullable originals
            // feeds both a flag and a value. Slots 0 to 7 hold the new values, and the key in slot
            // 0 can differ from the original.
            if ((OrganizationName == null)) {
                throw new global::System.ArgumentNullException("OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((string)(OrganizationName));
            }
            // Null new values simply become DBNull in the SET list.
            if ((((global::System.Nullable<int>)(PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((object)(((int)(global::System.Convert.ChangeType(PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((((global::System.Nullable<int>)(SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((object)(((int)(global::System.Convert.ChangeType(SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((UserGroupID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((string)(UserGroupID));
            }
            if ((Notes == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((string)(Notes));
            }
            if ((Domains == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((string)(Domains));
            }
            if ((((global::System.Nullable<bool>)(AllowOrganizationUsersToAcquireLicenses)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((object)(((bool)(global::System.Convert.ChangeType(AllowOrganizationUsersToAcquireLicenses, typeof(bool))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((long)(Original_OrganizationID));
            // Slot 8 already carries the original key. The original name is mandatory like the new
            // one, so either being null stops the call before execution.
            if ((Original_OrganizationName == null)) {
                throw new global::System.ArgumentNullException("Original_OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((string)(Original_OrganizationName));
            }
            // WHERE flags and values occupy slots 10 to 19 in pairs. For example, an original
            // SecondaryContactID of null puts 1 in slot 12 and DBNull in slot 13, so the update
            // applies only while that column is still NULL.
            if ((((global::System.Nullable<int>)(Original_PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((object)(((int)(global::System.Convert.ChangeType(Original_PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((((global::System.Nullable<int>)(Original_SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((object)(((int)(global::System.Convert.ChangeType(Original_SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            if ((Original_UserGroupID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((string)(Original_UserGroupID));
            }
            if ((Original_Domains == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((string)(Original_Domains));
            }
            if ((((global::System.Nullable<bool>)(Original_AllowOrganizationUsersToAcquireLicenses)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((object)(0));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((object)(((bool)(global::System.Convert.ChangeType(Original_AllowOrganizationUsersToAcquireLicenses, typeof(bool))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((object)(1));
                ((global::System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            // Runs with the same connection handling as Delete and Insert. The result is 0 when
            // the row no longer matches its original values, and 1 for a single matching row.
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
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string OrganizationName, global::System.Nullable<int> PrimaryContactID, global::System.Nullable<int> SecondaryContactID, string UserGroupID, string Notes, string Domains, global::System.Nullable<bool> AllowOrganizationUsersToAcquireLicenses, long Original_OrganizationID, string Original_OrganizationName, global::System.Nullable<int> Original_PrimaryContactID, global::System.Nullable<int> Original_SecondaryContactID, string Original_UserGroupID, string Original_Domains, global::System.Nullable<bool> Original_AllowOrganizationUsersToAcquireLicenses) {
            // Passes Original_OrganizationID into the new-ID position, so the key is written back
            // unchanged. For example, an original ID of 7 produces "SET OrganizationID = 7 ...
            // WHERE OrganizationID = 7 AND ...", with the other originals still checked.
            return this.Update(Original_OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, UserGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses, Original_OrganizationID, Original_OrganizationName, Original_PrimaryContactID, Original_SecondaryContactID, Original_UserGroupID, Original_Domains, Original_AllowOrganizationUsersToAcquireLicenses);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int AddOrganization(long OrganizationID, string OrganizationName, global::System.Nullable<int> PrimaryContactID, global::System.Nullable<int> SecondaryContactID, string UserGroupID, string Notes, string Domains, global::System.Nullable<bool> AllowOrganizationUsersToAcquireLicenses) {
            // Runs command slot 1 rather than the adapter's InsertCommand. The parameter order is
            // the same, but the SQL targets AllowOrganizationUsersToAcquireLicenses and the string
            // parameters carry fixed sizes.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[1];
            ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((long)(OrganizationID));
            // The name is required, and a null name throws before the shared command's other
            // parameters are touched. Values from an earlier call therefore remain on the command
            // until they are overwritten.
            if ((OrganizationName == null)) {
                throw new global::System.ArgumentNullException("OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((string)(OrganizationName));
            }
            if ((((global::System.Nullable<int>)(PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((object)(((int)(global::System.Convert.ChangeType(PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((((global::System.Nullable<int>)(SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((object)(((int)(global::System.Convert.ChangeType(SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((UserGroupID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(UserGroupID));
            }
            if ((Notes == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(Notes));
            }
            if ((Domains == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((string)(Domains));
            }
            if ((((global::System.Nullable<bool>)(AllowOrganizationUsersToAcquireLicenses)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((object)(((bool)(global::System.Convert.ChangeType(AllowOrganizationUsersToAcquireLicenses, typeof(bool))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
            }
            // Uses the same connection handling as the other direct commands. Returns the rows
            // inserted.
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
        public virtual global::System.Nullable<int> CountNoneRecord() {
            // Returns how many rows have a non-null OrganizationID. An empty table gives 0, since
            // COUNT yields zero, not NULL. Three rows give 3.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[2];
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
            // A null or DBNull scalar becomes an empty Nullable<int> instead of throwing.
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return new global::System.Nullable<int>();
            }
            else {
                // This is an unboxing cast, so it succeeds only when the provider returned the
                // count boxed as an int.
                return new global::System.Nullable<int>(((int)(returnValue)));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll() {
            // Removes the whole table's rows without any filter or concurrency check. It returns
            // the number removed, which is 0 for an empty table.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[3];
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
        public virtual int DeleteOrganization(int OrganizationID) {
            // Binds only the ID. It returns 1 when one row with that ID existed and 0 when none
            // did.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[4];
            ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((int)(OrganizationID));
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
        public virtual object GetLastOrganizationID() {
            // Returns the highest OrganizationID. For example, IDs 3, 7 and 12 give 12. The value
            // is returned as whatever boxed type the provider produced.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[7];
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
            // An empty table makes MAX return NULL. That DBNull is reported to the caller as a
            // plain null reference.
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual global::System.Nullable<int> OrganizationExists(int OrganizationID) {
            // Returns a count, not a boolean. It is 0 when no row has the ID and 1 when one does,
            // so a caller compares the result with zero.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[9];
            ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((int)(OrganizationID));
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
            // COUNT always yields a row, so this empty branch is reached only if the scalar itself
            // comes back null or DBNull.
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
        public virtual int UpdateOrganization(string OrganizationName, global::System.Nullable<int> PrimaryContactID, global::System.Nullable<int> SecondaryContactID, string UserGroupID, string Notes, string Domains, global::System.Nullable<bool> AllowOrganizationUsersToAcquireLicenses, long Original_OrganizationID) {
            // Binds seven new values in slots 0 to 6, then the key in slot 7. Nothing but the key
            // is checked, so whatever the row held before is overwritten. The name is required and
            // is validated first.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[10];
            if ((OrganizationName == null)) {
                throw new global::System.ArgumentNullException("OrganizationName");
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(OrganizationName));
            }
            if ((((global::System.Nullable<int>)(PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((object)(((int)(global::System.Convert.ChangeType(PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((((global::System.Nullable<int>)(SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((object)(((int)(global::System.Convert.ChangeType(SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((UserGroupID == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((string)(UserGroupID));
            }
            if ((Notes == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(Notes));
            }
            if ((Domains == null)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(Domains));
            }
            if ((((global::System.Nullable<bool>)(AllowOrganizationUsersToAcquireLicenses)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((object)(((bool)(global::System.Convert.ChangeType(AllowOrganizationUsersToAcquireLicenses, typeof(bool))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[7])).Value = ((long)(Original_OrganizationID));
            // Uses the same connection handling as the other direct commands. It returns 0 when no
            // row has Original_OrganizationID, and the count of updated rows otherwise.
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
        public virtual int UpdateOrganizationContacts(global::System.Nullable<int> PrimaryContactID, global::System.Nullable<int> SecondaryContactID, int Original_OrganizationID) {
            // A null contact becomes DBNull, which clears that contact column. For example,
            // PrimaryContactID 10, SecondaryContactID null and Original_OrganizationID 4 set
            // organization 4's primary contact to 10 and its secondary contact to NULL.
            global::System.Data.OleDb.OleDbCommand command = this.CommandCollection[11];
            if ((((global::System.Nullable<int>)(PrimaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((object)(((int)(global::System.Convert.ChangeType(PrimaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((((global::System.Nullable<int>)(SecondaryContactID)).HasValue == true)) {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((object)(((int)(global::System.Convert.ChangeType(SecondaryContactID, typeof(int))))));
            }
            else {
                ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((int)(Original_OrganizationID));
            // Uses the same connection handling as the other direct commands. The key parameter
            // was bound just before this, as the third placeholder.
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
            // This is the number of rows whose contacts were changed: 0 when the ID does not
            // exist.
            return returnValue;
        }
    }
}
