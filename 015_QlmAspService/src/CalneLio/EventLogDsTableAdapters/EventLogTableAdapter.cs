namespace CalneLio.EventLogDsTableAdapters
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.CodeDom.Compiler;

    [DesignerCategory("code"), ToolboxItem(true), DataObject(true), HelpKeyword("vs.data.TableAdapter"), Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class EventLogTableAdapter : System.ComponentModel.Component
    {
        private OleDbDataAdapter _adapter;
        private OleDbConnection _connection = null;
        private OleDbCommand[] _commandCollection;
        private bool _clearBeforeFill;

        public int InsertCommandTimeout
        {
            get
            {
                return Adapter.InsertCommand.CommandTimeout;
            }
            set
            {
                Adapter.InsertCommand.CommandTimeout = value;
            }
        }

        public int UpdateCommandTimeout
        {
            get
            {
                return Adapter.UpdateCommand.CommandTimeout;
            }
            set
            {
                Adapter.UpdateCommand.CommandTimeout = value;
            }
        }

        public int DeleteCommandTimeout
        {
            get
            {
                return Adapter.DeleteCommand.CommandTimeout;
            }
            set
            {
                Adapter.DeleteCommand.CommandTimeout = value;
            }
        }

        public int SelectCommandTimeout
        {
            get
            {
                if (Adapter.SelectCommand == null)
                    Adapter.SelectCommand = CommandCollection[0];
                return Adapter.SelectCommand.CommandTimeout;
            }
            set
            {
                if (Adapter.SelectCommand == null)
                    Adapter.SelectCommand = CommandCollection[0];
                Adapter.SelectCommand.CommandTimeout = value;
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        public EventLogTableAdapter()
        {
            ClearBeforeFill = true;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        private OleDbDataAdapter Adapter
        {
            get
            {
                if (ReferenceEquals(_adapter, null))
                    InitAdapter();
                return _adapter;
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        public OleDbConnection Connection
        {
            get
            {
                if (ReferenceEquals(_connection, null))
                    InitConnection();
                return _connection;
            }
            set
            {
                _connection = value;
                if (! ReferenceEquals(Adapter.InsertCommand, null))
                    Adapter.InsertCommand.Connection = value;
                if (! ReferenceEquals(Adapter.DeleteCommand, null))
                    Adapter.DeleteCommand.Connection = value;
                if (! ReferenceEquals(Adapter.UpdateCommand, null))
                    Adapter.UpdateCommand.Connection = value;
                for (int i = 0; i < CommandCollection.Length; i++)
                {
                    if (! ReferenceEquals(CommandCollection[i], null))
                        CommandCollection[i].Connection = value;
                }
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        protected OleDbCommand[] CommandCollection
        {
            get
            {
                if (ReferenceEquals(_commandCollection, null))
                    InitCommandCollection();
                return _commandCollection;
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        public bool ClearBeforeFill
        {
            get
            {
                return _clearBeforeFill;
            }
            set
            {
                _clearBeforeFill = value;
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        private void InitAdapter()
        {
            _adapter = new OleDbDataAdapter();
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "EventLog";
            tableMapping.ColumnMappings.Add("ID", "ID");
            tableMapping.ColumnMappings.Add("Source", "Source");
            tableMapping.ColumnMappings.Add("EventID", "EventID");
            tableMapping.ColumnMappings.Add("Type", "Type");
            tableMapping.ColumnMappings.Add("LoggedDate", "LoggedDate");
            tableMapping.ColumnMappings.Add("Category", "Category");
            tableMapping.ColumnMappings.Add("User", "User");
            tableMapping.ColumnMappings.Add("Details", "Details");
            _adapter.TableMappings.Add(tableMapping);
            _adapter.DeleteCommand = new OleDbCommand();
            _adapter.DeleteCommand.Connection = Connection;
            _adapter.DeleteCommand.CommandText = "DELETE FROM [EventLog] WHERE (([ID] = ?) AND ((? = 1 AND [Source] IS NULL) OR ([" +
                "Source] = ?)) AND ((? = 1 AND [EventID] IS NULL) OR ([EventID] = ?)) AND ((? =" +
                " 1 AND [Type] IS NULL) OR ([Type] = ?)) AND ((? = 1 AND [LoggedDate] IS NULL) O" +
                "R ([LoggedDate] = ?)) AND ((? = 1 AND [Category] IS NULL) OR ([Category] = ?)) " +
                "AND ((? = 1 AND [User] IS NULL) OR ([User] = ?)))";
            _adapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Source", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Source", global::System.Data.DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Source1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Source", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Type", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Type1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LoggedDate", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LoggedDate", global::System.Data.DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LoggedDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LoggedDate", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Category", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Category", global::System.Data.DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Category1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Category", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_User", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "User", global::System.Data.DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_User1", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "User", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.InsertCommand = new OleDbCommand();
            _adapter.InsertCommand.Connection = Connection;
            _adapter.InsertCommand.CommandText = "INSERT INTO [EventLog] ([Source], [EventID], [Type], [LoggedDate], [Category], [" +
                "User], [Details]) VALUES (?, ?, ?, ?, ?, ?, ?)";
            _adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Source", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Source", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Type", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LoggedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LoggedDate", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Category", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Category", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("User", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "User", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Details", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "Details", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand = new OleDbCommand();
            _adapter.UpdateCommand.Connection = Connection;
            _adapter.UpdateCommand.CommandText = @"UPDATE [EventLog] SET [Source] = ?, [EventID] = ?, [Type] = ?, [LoggedDate] = ?, [Category] = ?, [User] = ?, [Details] = ? WHERE (([ID] = ?) AND (([Source] = ?) OR ([Source] IS NULL AND ? IS NULL)) AND (([EventID] = ?) OR ([EventID] IS NULL AND ? IS NULL)) AND (([Type] = ?) OR ([Type] IS NULL AND ? IS NULL)) AND (([LoggedDate] = ?) OR ([LoggedDate] IS NULL AND ? IS NULL)) AND (([Category] = ?) OR ([Category] IS NULL AND ? IS NULL)) AND (([User] = ?) OR ([User] IS NULL AND ? IS NULL)))";
            _adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Source", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Source", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Type", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LoggedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LoggedDate", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Category", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Category", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("User", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "User", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Details", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "Details", global::System.Data.DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_ID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Source", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Source1", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Source", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventID", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_EventID1", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Type", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Type1", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LoggedDate", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_LoggedDate1", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LoggedDate", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Category", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_Category1", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Category", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_User", global::System.Data.OleDb.OleDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_User1", global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "User", global::System.Data.DataRowVersion.Original, false, null));
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        private void InitConnection()
        {
            _connection = new OleDbConnection();
            _connection.ConnectionString = global::CalneLio.Settings.Default.CsLogFile;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
        private void InitCommandCollection()
        {
            _commandCollection = new OleDbCommand[3];
            _commandCollection[0] = new OleDbCommand();
            _commandCollection[0].Connection = Connection;
            _commandCollection[0].CommandText = "SELECT ID, [Source], EventID, [Type], LoggedDate, Category, [User], Details FROM EventLog";
            _commandCollection[0].CommandType = System.Data.CommandType.Text;
            _commandCollection[1] = new OleDbCommand();
            _commandCollection[1].Connection = Connection;
            _commandCollection[1].CommandText = "INSERT INTO EventLog ([Source], EventID, [Type], LoggedDate, Category, [User], De" +
                "tails) VALUES (@Source, @EventID, @Type, @LoggedDate, @Category, @User, @Detail" +
                "s)";
            _commandCollection[1].CommandType = System.Data.CommandType.Text;
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Source", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Source", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EventID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EventID", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Type", global::System.Data.OleDb.OleDbType.SmallInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("LoggedDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "LoggedDate", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Category", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "Category", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("User", global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "User", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Details", global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, "Details", global::System.Data.DataRowVersion.Current, false, null));
            _commandCollection[2] = new OleDbCommand();
            _commandCollection[2].Connection = Connection;
            _commandCollection[2].CommandText = "DELETE FROM EventLog";
            _commandCollection[2].CommandType = System.Data.CommandType.Text;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Fill, true), DebuggerNonUserCode()]
        public virtual int Fill(EventLogDs.EventLogDataTable dataTable)
        {
            this.Adapter.SelectCommand = CommandCollection[0];
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Select, true), DebuggerNonUserCode()]
        public virtual EventLogDs.EventLogDataTable GetData()
        {
            this.Adapter.SelectCommand = CommandCollection[0];
            EventLogDs.EventLogDataTable dataTable = new EventLogDs.EventLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DebuggerNonUserCode()]
        public virtual int Update(EventLogDs.EventLogDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DebuggerNonUserCode()]
        public virtual int Update(EventLogDs dataSet)
        {
            return this.Adapter.Update(dataSet, "EventLog");
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DebuggerNonUserCode()]
        public virtual int Update(DataRow dataRow)
        {
            return this.Adapter.Update(new DataRow[] {
                        dataRow});
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DebuggerNonUserCode()]
        public virtual int Update(DataRow[] dataRows)
        {
            return this.Adapter.Update(dataRows);
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Delete, true), DebuggerNonUserCode()]
        public virtual int Delete(int Original_ID, string Original_Source, System.Nullable<int> Original_EventID, System.Nullable<int> Original_Type, System.Nullable<System.DateTime> Original_LoggedDate, string Original_Category, string Original_User)
        {
            ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((int)(Original_ID));
            if ((Original_Source == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((int)(1));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((int)(0));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = ((string)(Original_Source));
            }
            if ((Original_EventID.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((int)(0));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = ((int)(Original_EventID.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[3])).Value = ((int)(1));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            if ((Original_Type.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((int)(0));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = ((int)(Original_Type.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[5])).Value = ((int)(1));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            if ((Original_LoggedDate.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((int)(0));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = ((System.DateTime)(Original_LoggedDate.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[7])).Value = ((int)(1));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((Original_Category == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((int)(1));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[9])).Value = ((int)(0));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[10])).Value = ((string)(Original_Category));
            }
            if ((Original_User == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((int)(1));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[11])).Value = ((int)(0));
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.DeleteCommand.Parameters[12])).Value = ((string)(Original_User));
            }
            System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            if (((this.Adapter.DeleteCommand.Connection.State & System.Data.ConnectionState.Open) 
                        != System.Data.ConnectionState.Open))
            {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == System.Data.ConnectionState.Closed))
                {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Insert, true), DebuggerNonUserCode()]
        public virtual int Insert(string Source, System.Nullable<int> EventID, System.Nullable<short> Type, System.Nullable<System.DateTime> LoggedDate, string Category, string User, string Details)
        {
            if ((Source == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((string)(Source));
            }
            if ((EventID.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((int)(EventID.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((Type.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((short)(Type.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((LoggedDate.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((System.DateTime)(LoggedDate.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((Category == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((string)(Category));
            }
            if ((User == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((string)(User));
            }
            if ((Details == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((string)(Details));
            }
            System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & System.Data.ConnectionState.Open) 
                        != System.Data.ConnectionState.Open))
            {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == System.Data.ConnectionState.Closed))
                {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Update, true), DebuggerNonUserCode()]
        public virtual int Update(string Source, System.Nullable<int> EventID, System.Nullable<short> Type, System.Nullable<System.DateTime> LoggedDate, string Category, string User, string Details, int Original_ID, string Original_Param9, string Original_Source, string Original_Param11, System.Nullable<int> Original_EventID, string Original_Param13, System.Nullable<short> Original_Type, string Original_Param15, System.Nullable<System.DateTime> Original_LoggedDate, string Original_Param17, string Original_Category, string Original_Param19, string Original_User)
        {
            if ((Source == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((string)(Source));
            }
            if ((EventID.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((int)(EventID.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((Type.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((short)(Type.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((LoggedDate.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((System.DateTime)(LoggedDate.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((Category == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((string)(Category));
            }
            if ((User == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((string)(User));
            }
            if ((Details == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((string)(Details));
            }
            ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((int)(Original_ID));
            if ((Original_Param9 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param9");
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((string)(Original_Param9));
            }
            if ((Original_Source == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((string)(Original_Source));
            }
            if ((Original_Param11 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param11");
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((string)(Original_Param11));
            }
            if ((Original_EventID.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((int)(Original_EventID.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((Original_Param13 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param13");
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((string)(Original_Param13));
            }
            if ((Original_Type.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((short)(Original_Type.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            if ((Original_Param15 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param15");
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((string)(Original_Param15));
            }
            if ((Original_LoggedDate.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((System.DateTime)(Original_LoggedDate.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((Original_Param17 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param17");
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((string)(Original_Param17));
            }
            if ((Original_Category == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((string)(Original_Category));
            }
            if ((Original_Param19 == null))
            {
                throw new global::System.ArgumentNullException("Original_Param19");
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((string)(Original_Param19));
            }
            if ((Original_User == null))
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((string)(Original_User));
            }
            System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & System.Data.ConnectionState.Open) 
                        != System.Data.ConnectionState.Open))
            {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == System.Data.ConnectionState.Closed))
                {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Insert, false), DebuggerNonUserCode()]
        public virtual int AddEvent(string Source, System.Nullable<int> EventID, System.Nullable<short> Type, System.Nullable<System.DateTime> LoggedDate, string Category, string User, string Details)
        {
            OleDbCommand command = CommandCollection[1];
            if ((Source == null))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[0])).Value = ((string)(Source));
            }
            if ((EventID.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = ((int)(EventID.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((Type.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = ((short)(Type.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((LoggedDate.HasValue == true))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = ((System.DateTime)(LoggedDate.Value));
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((Category == null))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[4])).Value = ((string)(Category));
            }
            if ((User == null))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[5])).Value = ((string)(User));
            }
            if ((Details == null))
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((System.Data.OleDb.OleDbParameter)(command.Parameters[6])).Value = ((string)(Details));
            }
            System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & System.Data.ConnectionState.Open) 
                        != System.Data.ConnectionState.Open))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == System.Data.ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Delete, false), DebuggerNonUserCode()]
        public virtual int DeleteAllEvents()
        {
            OleDbCommand command = CommandCollection[2];
            System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & System.Data.ConnectionState.Open) 
                        != System.Data.ConnectionState.Open))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == System.Data.ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
