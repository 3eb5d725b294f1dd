using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;

namespace CalneLio.ActivationLogDsTableAdapters
{
    [DesignerCategory("code")]
    [ToolboxItem(true)]
    [DataObject(true)]
    [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
    public class ActivationLogTableAdapter : Component
    {
        private OleDbDataAdapter _adapter;
        private OleDbConnection _connection;
        private OleDbTransaction _transaction;
        private OleDbCommand[] _commandCollection;
        private bool _clearBeforeFill;

        public int InsertCommandTimeout
        {
            get { return this.Adapter.InsertCommand.CommandTimeout; }
            set { this.Adapter.InsertCommand.CommandTimeout = value; }
        }

        public int UpdateCommandTimeout
        {
            get { return this.Adapter.UpdateCommand.CommandTimeout; }
            set { this.Adapter.UpdateCommand.CommandTimeout = value; }
        }

        public int DeleteCommandTimeout
        {
            get { return this.Adapter.DeleteCommand.CommandTimeout; }
            set { this.Adapter.DeleteCommand.CommandTimeout = value; }
        }

        public int SelectCommandTimeout
        {
            get { return this.CommandCollection[0].CommandTimeout; }
            set
            {
                foreach (int i in new int[] { 0, 5, 6, 7, 8, 9 })
                {
                    this.CommandCollection[i].CommandTimeout = value;
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public ActivationLogTableAdapter()
        {
            this.ClearBeforeFill = true;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        protected internal OleDbDataAdapter Adapter
        {
            get
            {
                if (this._adapter == null)
                    this.InitAdapter();
                return this._adapter;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public OleDbConnection Connection
        {
            get
            {
                if (this._connection == null)
                    this.InitConnection();
                return this._connection;
            }
            set
            {
                this._connection = value;
                if (this.Adapter.InsertCommand != null)
                    this.Adapter.InsertCommand.Connection = value;
                if (this.Adapter.DeleteCommand != null)
                    this.Adapter.DeleteCommand.Connection = value;
                if (this.Adapter.UpdateCommand != null)
                    this.Adapter.UpdateCommand.Connection = value;
                for (int i = 0; i < this.CommandCollection.Length; i++)
                {
                    if (this.CommandCollection[i] != null)
                        this.CommandCollection[i].Connection = value;
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        internal OleDbTransaction Transaction
        {
            get
            {
                return this._transaction;
            }
            set
            {
                this._transaction = value;
                for (int i = 0; i < this.CommandCollection.Length; i++)
                {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                if (this.Adapter != null && this.Adapter.DeleteCommand != null)
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                if (this.Adapter != null && this.Adapter.InsertCommand != null)
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                if (this.Adapter != null && this.Adapter.UpdateCommand != null)
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        protected OleDbCommand[] CommandCollection
        {
            get
            {
                if (this._commandCollection == null)
                    this.InitCommandCollection();
                return this._commandCollection;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public bool ClearBeforeFill
        {
            get { return this._clearBeforeFill; }
            set { this._clearBeforeFill = value; }
        }

        private static void AddParameter(OleDbCommand command, int nameId, OleDbType type, int size, int sourceColumnId, DataRowVersion version, bool sourceColumnNullMapping)
        {
            command.Parameters.Add(new OleDbParameter(ResourceStrings.GetMessage(nameId), type, size, ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(sourceColumnId), version, sourceColumnNullMapping, null));
        }

        private static void SetParameter(OleDbCommand command, int index, object value)
        {
            command.Parameters[index].Value = value ?? DBNull.Value;
        }

        private static void SetOriginalParameter(OleDbCommand command, int index, object value)
        {
            command.Parameters[index].Value = (object)(value == null ? 1 : 0);
            command.Parameters[index + 1].Value = value ?? DBNull.Value;
        }

        private static int ExecuteCommand(OleDbCommand command)
        {
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
                command.Connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (previousConnectionState == ConnectionState.Closed)
                    command.Connection.Close();
            }
        }

        private OleDbCommand CreateCommand(int commandTextId)
        {
            OleDbCommand command = new OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = ResourceStrings.GetMessage(commandTextId);
            command.CommandType = CommandType.Text;
            return command;
        }

        private static void AddCurrentColumnParameters(OleDbCommand command)
        {
            AddParameter(command, 219319, OleDbType.VarWChar, 0, 219319, DataRowVersion.Current, false);
            AddParameter(command, 219350, OleDbType.VarWChar, 0, 219350, DataRowVersion.Current, false);
            AddParameter(command, 219379, OleDbType.VarWChar, 0, 219379, DataRowVersion.Current, false);
            AddParameter(command, 227182, OleDbType.VarWChar, 0, 227182, DataRowVersion.Current, false);
            AddParameter(command, 223426, OleDbType.Date, 0, 223426, DataRowVersion.Current, false);
            AddParameter(command, 223482, OleDbType.Date, 0, 223482, DataRowVersion.Current, false);
            AddParameter(command, 223535, OleDbType.Integer, 0, 223535, DataRowVersion.Current, false);
            AddParameter(command, 223556, OleDbType.LongVarWChar, 0, 223556, DataRowVersion.Current, false);
            AddParameter(command, 219412, OleDbType.VarWChar, 0, 219412, DataRowVersion.Current, false);
            AddParameter(command, 219460, OleDbType.Integer, 0, 219460, DataRowVersion.Current, false);
            AddParameter(command, 219536, OleDbType.Boolean, 0, 219536, DataRowVersion.Current, false);
            AddParameter(command, 226838, OleDbType.Date, 0, 226838, DataRowVersion.Current, false);
            AddParameter(command, 215537, OleDbType.VarWChar, 0, 215537, DataRowVersion.Current, false);
            AddParameter(command, 226973, OleDbType.Integer, 0, 226973, DataRowVersion.Current, false);
            AddParameter(command, 202321, OleDbType.Date, 0, 202321, DataRowVersion.Current, false);
        }

        private static void AddOriginalColumnParameters(OleDbCommand command, OleDbType dateType)
        {
            AddParameter(command, 210255, OleDbType.Integer, 0, 210273, DataRowVersion.Original, false);
            AddParameter(command, 210276, OleDbType.Integer, 0, 219319, DataRowVersion.Original, true);
            AddParameter(command, 210320, OleDbType.VarWChar, 0, 219319, DataRowVersion.Original, false);
            AddParameter(command, 210379, OleDbType.Integer, 0, 219350, DataRowVersion.Original, true);
            AddParameter(command, 246905, OleDbType.VarWChar, 0, 219350, DataRowVersion.Original, false);
            AddParameter(command, 246934, OleDbType.Integer, 0, 219379, DataRowVersion.Original, true);
            AddParameter(command, 210465, OleDbType.VarWChar, 0, 219379, DataRowVersion.Original, false);
            AddParameter(command, 210542, OleDbType.Integer, 0, 227182, DataRowVersion.Original, true);
            AddParameter(command, 210656, OleDbType.VarWChar, 0, 227182, DataRowVersion.Original, false);
            AddParameter(command, 206541, OleDbType.Integer, 0, 223426, DataRowVersion.Original, true);
            AddParameter(command, 206572, dateType, 0, 223426, DataRowVersion.Original, false);
            AddParameter(command, 205033, OleDbType.Integer, 0, 223482, DataRowVersion.Original, true);
            AddParameter(command, 205041, dateType, 0, 223482, DataRowVersion.Original, false);
            AddParameter(command, 205147, OleDbType.Integer, 0, 223535, DataRowVersion.Original, true);
            AddParameter(command, 198386, OleDbType.Integer, 0, 223535, DataRowVersion.Original, false);
            AddParameter(command, 210191, OleDbType.Integer, 0, 219412, DataRowVersion.Original, true);
            AddParameter(command, 219392, OleDbType.VarWChar, 0, 219412, DataRowVersion.Original, false);
            AddParameter(command, 219439, OleDbType.Integer, 0, 219460, DataRowVersion.Original, true);
            AddParameter(command, 220059, OleDbType.Integer, 0, 219460, DataRowVersion.Original, false);
            AddParameter(command, 220121, OleDbType.Integer, 0, 219536, DataRowVersion.Original, true);
            AddParameter(command, 219508, OleDbType.Boolean, 0, 219536, DataRowVersion.Original, false);
            AddParameter(command, 215567, OleDbType.Integer, 0, 226838, DataRowVersion.Original, true);
            AddParameter(command, 226879, dateType, 0, 226838, DataRowVersion.Original, false);
            AddParameter(command, 214454, OleDbType.Integer, 0, 215537, DataRowVersion.Original, true);
            AddParameter(command, 226899, OleDbType.VarWChar, 0, 215537, DataRowVersion.Original, false);
            AddParameter(command, 226953, OleDbType.Integer, 0, 226973, DataRowVersion.Original, true);
            AddParameter(command, 223687, OleDbType.Integer, 0, 226973, DataRowVersion.Original, false);
            AddParameter(command, 202302, OleDbType.Integer, 0, 202321, DataRowVersion.Original, true);
            AddParameter(command, 202358, dateType, 0, 202321, DataRowVersion.Original, false);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitAdapter()
        {
            this._adapter = new OleDbDataAdapter();
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = ResourceStrings.GetMessage(246767);
            tableMapping.DataSetTable = ResourceStrings.GetMessage(236915);
            int[] columns = { 210273, 219319, 219350, 219379, 227182, 223426, 223482, 223535, 223556, 219412, 219460, 219536, 226838, 215537, 226973, 202321 };
            foreach (int column in columns)
            {
                tableMapping.ColumnMappings.Add(ResourceStrings.GetMessage(column), ResourceStrings.GetMessage(column));
            }
            this._adapter.TableMappings.Add(tableMapping);

            this._adapter.DeleteCommand = this.CreateCommand(247054);
            AddOriginalColumnParameters(this._adapter.DeleteCommand, OleDbType.DBTimeStamp);

            this._adapter.InsertCommand = this.CreateCommand(221022);
            AddCurrentColumnParameters(this._adapter.InsertCommand);

            this._adapter.UpdateCommand = this.CreateCommand(237435);
            AddCurrentColumnParameters(this._adapter.UpdateCommand);
            AddOriginalColumnParameters(this._adapter.UpdateCommand, OleDbType.Date);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitConnection()
        {
            this._connection = new OleDbConnection();
            this._connection.ConnectionString = ConnectionStringProvider2.GetConnectionString(ConnectionStringProvider.GetSettings());
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitCommandCollection()
        {
            this._commandCollection = new OleDbCommand[23];
            OleDbCommand command;

            this._commandCollection[0] = this.CreateCommand(287420);

            this._commandCollection[1] = this.CreateCommand(289871);

            command = this._commandCollection[2] = this.CreateCommand(280687);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);

            command = this._commandCollection[3] = this.CreateCommand(280721);
            AddParameter(command, 287149, OleDbType.Integer, 0, 287149, DataRowVersion.Original, false);

            command = this._commandCollection[4] = this.CreateCommand(287233);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Original, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);
            AddParameter(command, 287149, OleDbType.Integer, 0, 287149, DataRowVersion.Original, false);

            command = this._commandCollection[5] = this.CreateCommand(289940);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Current, false);

            command = this._commandCollection[6] = this.CreateCommand(289044);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Current, false);

            command = this._commandCollection[7] = this.CreateCommand(267149);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Current, false);

            command = this._commandCollection[8] = this.CreateCommand(293983);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Current, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Current, false);

            command = this._commandCollection[9] = this.CreateCommand(280770);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Current, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Current, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);

            command = this._commandCollection[10] = this.CreateCommand(292390);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Current, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);
            AddParameter(command, 282607, OleDbType.VarWChar, 100, 282607, DataRowVersion.Current, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Current, false);
            AddParameter(command, 285358, OleDbType.Date, 0, 285358, DataRowVersion.Current, false);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 244206, OleDbType.Integer, 0, 244206, DataRowVersion.Current, false);
            AddParameter(command, 282497, OleDbType.VarWChar, 50, 282497, DataRowVersion.Current, false);
            AddParameter(command, 282589, OleDbType.Integer, 0, 282589, DataRowVersion.Current, false);
            AddParameter(command, 281515, OleDbType.Boolean, 0, 281515, DataRowVersion.Current, false);
            AddParameter(command, 281336, OleDbType.Date, 0, 281336, DataRowVersion.Current, false);
            AddParameter(command, 284487, OleDbType.VarWChar, 50, 284487, DataRowVersion.Current, false);
            AddParameter(command, 284501, OleDbType.Integer, 0, 284501, DataRowVersion.Current, false);

            command = this._commandCollection[11] = this.CreateCommand(291911);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Current, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);
            AddParameter(command, 282607, OleDbType.VarWChar, 100, 282607, DataRowVersion.Current, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Current, false);
            AddParameter(command, 285358, OleDbType.Date, 0, 285358, DataRowVersion.Current, false);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 244206, OleDbType.Integer, 0, 244206, DataRowVersion.Current, false);
            AddParameter(command, 282460, OleDbType.VarWChar, int.MaxValue, 282460, DataRowVersion.Current, false);
            AddParameter(command, 282497, OleDbType.VarWChar, 50, 282497, DataRowVersion.Current, false);
            AddParameter(command, 282589, OleDbType.Integer, 0, 282589, DataRowVersion.Current, false);
            AddParameter(command, 281515, OleDbType.Boolean, 0, 281515, DataRowVersion.Current, false);
            AddParameter(command, 281336, OleDbType.Date, 0, 281336, DataRowVersion.Current, false);
            AddParameter(command, 284487, OleDbType.VarWChar, 50, 284487, DataRowVersion.Current, false);
            AddParameter(command, 284501, OleDbType.Integer, 0, 284501, DataRowVersion.Current, false);

            command = this._commandCollection[12] = this.CreateCommand(284626);
            AddParameter(command, 284159, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282673, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Original, false);

            command = this._commandCollection[13] = this.CreateCommand(244004);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 244206, OleDbType.Integer, 0, 244206, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);
            AddParameter(command, 286673, OleDbType.VarWChar, 100, 244008, DataRowVersion.Original, false);

            command = this._commandCollection[14] = this.CreateCommand(293779);
            AddParameter(command, 288251, OleDbType.Date, 0, 288251, DataRowVersion.Current, false);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[15] = this.CreateCommand(282955);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 284487, OleDbType.VarWChar, 50, 284487, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 286673, OleDbType.VarWChar, 100, 244008, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[16] = this.CreateCommand(284681);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 244206, OleDbType.Integer, 0, 244206, DataRowVersion.Current, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);
            AddParameter(command, 282460, OleDbType.VarWChar, int.MaxValue, 282460, DataRowVersion.Current, false);
            AddParameter(command, 282497, OleDbType.VarWChar, 50, 282497, DataRowVersion.Current, false);
            AddParameter(command, 282589, OleDbType.Integer, 0, 282589, DataRowVersion.Current, false);
            AddParameter(command, 284487, OleDbType.VarWChar, 50, 284487, DataRowVersion.Current, false);
            AddParameter(command, 284501, OleDbType.Integer, 0, 284501, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[17] = this.CreateCommand(269868);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 244206, OleDbType.Integer, 0, 244206, DataRowVersion.Current, false);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);
            AddParameter(command, 282460, OleDbType.VarWChar, int.MaxValue, 282460, DataRowVersion.Current, false);
            AddParameter(command, 282497, OleDbType.VarWChar, 50, 282497, DataRowVersion.Current, false);
            AddParameter(command, 282589, OleDbType.Integer, 0, 282589, DataRowVersion.Current, false);
            AddParameter(command, 281515, OleDbType.Boolean, 0, 281515, DataRowVersion.Current, false);
            AddParameter(command, 281336, OleDbType.Date, 0, 281336, DataRowVersion.Current, false);
            AddParameter(command, 284487, OleDbType.VarWChar, 50, 284487, DataRowVersion.Current, false);
            AddParameter(command, 284501, OleDbType.Integer, 0, 284501, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[18] = this.CreateCommand(284956);
            AddParameter(command, 285358, OleDbType.Date, 0, 285358, DataRowVersion.Current, false);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 244206, OleDbType.Integer, 0, 244206, DataRowVersion.Current, false);
            AddParameter(command, 282497, OleDbType.VarWChar, 50, 282497, DataRowVersion.Current, false);
            AddParameter(command, 284487, OleDbType.VarWChar, 50, 284487, DataRowVersion.Current, false);
            AddParameter(command, 282607, OleDbType.VarWChar, 100, 282607, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);
            AddParameter(command, 286673, OleDbType.VarWChar, 100, 244008, DataRowVersion.Original, false);

            command = this._commandCollection[19] = this.CreateCommand(288337);
            AddParameter(command, 282460, OleDbType.VarWChar, int.MaxValue, 282460, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[20] = this.CreateCommand(286772);
            AddParameter(command, 244008, OleDbType.VarWChar, 100, 244008, DataRowVersion.Current, false);
            AddParameter(command, 244189, OleDbType.Date, 8, 244189, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[21] = this.CreateCommand(281192);
            AddParameter(command, 282607, OleDbType.VarWChar, 100, 282607, DataRowVersion.Current, false);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);

            command = this._commandCollection[22] = this.CreateCommand(269706);
            AddParameter(command, 244189, OleDbType.Date, 0, 244189, DataRowVersion.Current, false);
            AddParameter(command, 282497, OleDbType.VarWChar, 50, 282497, DataRowVersion.Current, false);
            AddParameter(command, 284065, OleDbType.VarWChar, 100, 284159, DataRowVersion.Original, false);
            AddParameter(command, 282757, OleDbType.VarWChar, 255, 282673, DataRowVersion.Original, false);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(ActivationLogDs.ActivationLogDataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if (this.ClearBeforeFill)
                dataTable.Clear();
            return this.Adapter.Fill(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public virtual ActivationLogDs.ActivationLogDataTable GetData()
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByActivationKey(ActivationLogDs.ActivationLogDataTable dataTable, string ActivationKey)
        {
            this.Adapter.SelectCommand = this.CommandCollection[5];
            SetParameter(this.Adapter.SelectCommand, 0, ActivationKey);
            if (this.ClearBeforeFill)
                dataTable.Clear();
            return this.Adapter.Fill(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetDataByActivationKey(string ActivationKey)
        {
            this.Adapter.SelectCommand = this.CommandCollection[5];
            SetParameter(this.Adapter.SelectCommand, 0, ActivationKey);
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable FindDuplicateEntries(string ActivationKey)
        {
            this.Adapter.SelectCommand = this.CommandCollection[6];
            SetParameter(this.Adapter.SelectCommand, 0, ActivationKey);
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationKeyFromComputerKey(string ComputerKey, string ComputerID)
        {
            this.Adapter.SelectCommand = this.CommandCollection[7];
            SetParameter(this.Adapter.SelectCommand, 0, ComputerKey);
            SetParameter(this.Adapter.SelectCommand, 1, ComputerID);
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationLogInfo(string ActivationKey, string ComputerID)
        {
            this.Adapter.SelectCommand = this.CommandCollection[8];
            SetParameter(this.Adapter.SelectCommand, 0, ActivationKey);
            SetParameter(this.Adapter.SelectCommand, 1, ComputerID);
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationLogInfoEx(string ActivationKey, string ComputerID, string ComputerKey)
        {
            this.Adapter.SelectCommand = this.CommandCollection[9];
            SetParameter(this.Adapter.SelectCommand, 0, ActivationKey);
            SetParameter(this.Adapter.SelectCommand, 1, ComputerID);
            SetParameter(this.Adapter.SelectCommand, 2, ComputerKey);
            ActivationLogDs.ActivationLogDataTable dataTable = new ActivationLogDs.ActivationLogDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(ActivationLogDs.ActivationLogDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(ActivationLogDs dataSet)
        {
            return this.Adapter.Update(dataSet, ResourceStrings.GetMessage(274928));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
            return this.Adapter.Update(new DataRow[] { dataRow });
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
            return this.Adapter.Update(dataRows);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerName, string Original_ComputerID, DateTime? Original_ActivationDate, DateTime? Original_LastAccessedDate, int? Original_ActivationCount, string Original_IP_Address, int? Original_ComputerType, bool? Original_PrivacyConsent, DateTime? Original_PrivacyConsentLastUpdate, string Original_ClientVersion, int? Original_UserID, DateTime? Original_OfflineExpiryDate)
        {
            OleDbCommand command = this.Adapter.DeleteCommand;
            command.Parameters[0].Value = (object)Original_ID;
            SetOriginalParameter(command, 1, Original_ActivationKey);
            SetOriginalParameter(command, 3, Original_ComputerKey);
            SetOriginalParameter(command, 5, Original_ComputerName);
            SetOriginalParameter(command, 7, Original_ComputerID);
            SetOriginalParameter(command, 9, Original_ActivationDate);
            SetOriginalParameter(command, 11, Original_LastAccessedDate);
            SetOriginalParameter(command, 13, Original_ActivationCount);
            SetOriginalParameter(command, 15, Original_IP_Address);
            SetOriginalParameter(command, 17, Original_ComputerType);
            SetOriginalParameter(command, 19, Original_PrivacyConsent);
            SetOriginalParameter(command, 21, Original_PrivacyConsentLastUpdate);
            SetOriginalParameter(command, 23, Original_ClientVersion);
            SetOriginalParameter(command, 25, Original_UserID);
            SetOriginalParameter(command, 27, Original_OfflineExpiryDate);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, true)]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, DateTime? ActivationDate, DateTime? LastAccessedDate, int? ActivationCount, string UserData1, string IP_Address, int? ComputerType, bool? PrivacyConsent, DateTime? PrivacyConsentLastUpdate, string ClientVersion, int? UserID, DateTime? OfflineExpiryDate)
        {
            OleDbCommand command = this.Adapter.InsertCommand;
            SetParameter(command, 0, ActivationKey);
            SetParameter(command, 1, ComputerKey);
            SetParameter(command, 2, ComputerName);
            SetParameter(command, 3, ComputerID);
            SetParameter(command, 4, ActivationDate);
            SetParameter(command, 5, LastAccessedDate);
            SetParameter(command, 6, ActivationCount);
            SetParameter(command, 7, UserData1);
            SetParameter(command, 8, IP_Address);
            SetParameter(command, 9, ComputerType);
            SetParameter(command, 10, PrivacyConsent);
            SetParameter(command, 11, PrivacyConsentLastUpdate);
            SetParameter(command, 12, ClientVersion);
            SetParameter(command, 13, UserID);
            SetParameter(command, 14, OfflineExpiryDate);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, true)]
        public virtual int Update(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, DateTime? ActivationDate, DateTime? LastAccessedDate, int? ActivationCount, string UserData1, string IP_Address, int? ComputerType, bool? PrivacyConsent, DateTime? PrivacyConsentLastUpdate, string ClientVersion, int? UserID, DateTime? OfflineExpiryDate, int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerName, string Original_ComputerID, DateTime? Original_ActivationDate, DateTime? Original_LastAccessedDate, int? Original_ActivationCount, string Original_IP_Address, int? Original_ComputerType, bool? Original_PrivacyConsent, DateTime? Original_PrivacyConsentLastUpdate, string Original_ClientVersion, int? Original_UserID, DateTime? Original_OfflineExpiryDate)
        {
            OleDbCommand command = this.Adapter.UpdateCommand;
            SetParameter(command, 0, ActivationKey);
            SetParameter(command, 1, ComputerKey);
            SetParameter(command, 2, ComputerName);
            SetParameter(command, 3, ComputerID);
            SetParameter(command, 4, ActivationDate);
            SetParameter(command, 5, LastAccessedDate);
            SetParameter(command, 6, ActivationCount);
            SetParameter(command, 7, UserData1);
            SetParameter(command, 8, IP_Address);
            SetParameter(command, 9, ComputerType);
            SetParameter(command, 10, PrivacyConsent);
            SetParameter(command, 11, PrivacyConsentLastUpdate);
            SetParameter(command, 12, ClientVersion);
            SetParameter(command, 13, UserID);
            SetParameter(command, 14, OfflineExpiryDate);
            command.Parameters[15].Value = (object)Original_ID;
            SetOriginalParameter(command, 16, Original_ActivationKey);
            SetOriginalParameter(command, 18, Original_ComputerKey);
            SetOriginalParameter(command, 20, Original_ComputerName);
            SetOriginalParameter(command, 22, Original_ComputerID);
            SetOriginalParameter(command, 24, Original_ActivationDate);
            SetOriginalParameter(command, 26, Original_LastAccessedDate);
            SetOriginalParameter(command, 28, Original_ActivationCount);
            SetOriginalParameter(command, 30, Original_IP_Address);
            SetOriginalParameter(command, 32, Original_ComputerType);
            SetOriginalParameter(command, 34, Original_PrivacyConsent);
            SetOriginalParameter(command, 36, Original_PrivacyConsentLastUpdate);
            SetOriginalParameter(command, 38, Original_ClientVersion);
            SetOriginalParameter(command, 40, Original_UserID);
            SetOriginalParameter(command, 42, Original_OfflineExpiryDate);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteAll()
        {
            OleDbCommand command = this.CommandCollection[1];
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteByActivationKey(string ActivationKey)
        {
            OleDbCommand command = this.CommandCollection[2];
            SetParameter(command, 0, ActivationKey);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteByID(int ID)
        {
            OleDbCommand command = this.CommandCollection[3];
            command.Parameters[0].Value = (object)ID;
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteDuplicateEntries(string ActivationKey, string ComputerKey, string ComputerID, int ID)
        {
            OleDbCommand command = this.CommandCollection[4];
            SetParameter(command, 0, ActivationKey);
            SetParameter(command, 1, ComputerKey);
            SetParameter(command, 2, ComputerID);
            command.Parameters[3].Value = (object)ID;
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKey(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, DateTime? ActivationDate, DateTime? LastAccessedDate, int? ActivationCount, string IP_Address, int? ComputerType, bool? PrivacyConsent, DateTime? PrivacyConsentLastUpdate, string ClientVersion, int? UserID)
        {
            OleDbCommand command = this.CommandCollection[10];
            SetParameter(command, 0, ActivationKey);
            SetParameter(command, 1, ComputerKey);
            SetParameter(command, 2, ComputerName);
            SetParameter(command, 3, ComputerID);
            SetParameter(command, 4, ActivationDate);
            SetParameter(command, 5, LastAccessedDate);
            SetParameter(command, 6, ActivationCount);
            SetParameter(command, 7, IP_Address);
            SetParameter(command, 8, ComputerType);
            SetParameter(command, 9, PrivacyConsent);
            SetParameter(command, 10, PrivacyConsentLastUpdate);
            SetParameter(command, 11, ClientVersion);
            SetParameter(command, 12, UserID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, false)]
        public virtual int InsertActivationKeyWithUserData(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, DateTime? ActivationDate, DateTime? LastAccessedDate, int? ActivationCount, string UserData1, string IP_Address, int? ComputerType, bool? PrivacyConsent, DateTime? PrivacyConsentLastUpdate, string ClientVersion, int? UserID)
        {
            OleDbCommand command = this.CommandCollection[11];
            SetParameter(command, 0, ActivationKey);
            SetParameter(command, 1, ComputerKey);
            SetParameter(command, 2, ComputerName);
            SetParameter(command, 3, ComputerID);
            SetParameter(command, 4, ActivationDate);
            SetParameter(command, 5, LastAccessedDate);
            SetParameter(command, 6, ActivationCount);
            SetParameter(command, 7, UserData1);
            SetParameter(command, 8, IP_Address);
            SetParameter(command, 9, ComputerType);
            SetParameter(command, 10, PrivacyConsent);
            SetParameter(command, 11, PrivacyConsentLastUpdate);
            SetParameter(command, 12, ClientVersion);
            SetParameter(command, 13, UserID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int ReleaseLicenseKeyFromActivationLog(string ActivationKey, string ComputerID, string ComputerKey)
        {
            OleDbCommand command = this.CommandCollection[12];
            SetParameter(command, 0, ActivationKey);
            SetParameter(command, 1, ComputerID);
            SetParameter(command, 2, ComputerKey);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int ReleaseLicenseKeyInstance(DateTime? LastAccessedDate, int? ActivationCount, string Original_ActivationKey, string Original_ComputerID, string Original_ComputerKey)
        {
            OleDbCommand command = this.CommandCollection[13];
            SetParameter(command, 0, LastAccessedDate);
            SetParameter(command, 1, ActivationCount);
            SetParameter(command, 2, Original_ActivationKey);
            SetParameter(command, 3, Original_ComputerID);
            SetParameter(command, 4, Original_ComputerKey);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int SetOfflineExpiryDate(DateTime? OfflineExpiryDate, DateTime? LastAccessedDate, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[14];
            SetParameter(command, 0, OfflineExpiryDate);
            SetParameter(command, 1, LastAccessedDate);
            SetParameter(command, 2, Original_ActivationKey);
            SetParameter(command, 3, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogFromAnalytics(DateTime? LastAccessedDate, string ClientVersion, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[15];
            SetParameter(command, 0, LastAccessedDate);
            SetParameter(command, 1, ClientVersion);
            SetParameter(command, 2, Original_ActivationKey);
            SetParameter(command, 3, Original_ComputerKey);
            SetParameter(command, 4, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogInfo(DateTime? LastAccessedDate, int? ActivationCount, string ComputerKey, string UserData1, string IP_Address, int? ComputerType, string ClientVersion, int? UserID, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[16];
            SetParameter(command, 0, LastAccessedDate);
            SetParameter(command, 1, ActivationCount);
            SetParameter(command, 2, ComputerKey);
            SetParameter(command, 3, UserData1);
            SetParameter(command, 4, IP_Address);
            SetParameter(command, 5, ComputerType);
            SetParameter(command, 6, ClientVersion);
            SetParameter(command, 7, UserID);
            SetParameter(command, 8, Original_ActivationKey);
            SetParameter(command, 9, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogInfoWithPrivacy(DateTime? LastAccessedDate, int? ActivationCount, string ComputerKey, string UserData1, string IP_Address, int? ComputerType, bool? PrivacyConsent, DateTime? PrivacyConsentLastUpdate, string ClientVersion, int? UserID, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[17];
            SetParameter(command, 0, LastAccessedDate);
            SetParameter(command, 1, ActivationCount);
            SetParameter(command, 2, ComputerKey);
            SetParameter(command, 3, UserData1);
            SetParameter(command, 4, IP_Address);
            SetParameter(command, 5, ComputerType);
            SetParameter(command, 6, PrivacyConsent);
            SetParameter(command, 7, PrivacyConsentLastUpdate);
            SetParameter(command, 8, ClientVersion);
            SetParameter(command, 9, UserID);
            SetParameter(command, 10, Original_ActivationKey);
            SetParameter(command, 11, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogTimestamp(DateTime? ActivationDate, DateTime? LastAccessedDate, int? ActivationCount, string IP_Address, string ClientVersion, string ComputerName, string Original_ActivationKey, string Original_ComputerID, string Original_ComputerKey)
        {
            OleDbCommand command = this.CommandCollection[18];
            SetParameter(command, 0, ActivationDate);
            SetParameter(command, 1, LastAccessedDate);
            SetParameter(command, 2, ActivationCount);
            SetParameter(command, 3, IP_Address);
            SetParameter(command, 4, ClientVersion);
            SetParameter(command, 5, ComputerName);
            SetParameter(command, 6, Original_ActivationKey);
            SetParameter(command, 7, Original_ComputerID);
            SetParameter(command, 8, Original_ComputerKey);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateActivationLogUserData(string UserData1, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[19];
            SetParameter(command, 0, UserData1);
            SetParameter(command, 1, Original_ActivationKey);
            SetParameter(command, 2, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerKey(string ComputerKey, DateTime? LastAccessedDate, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[20];
            SetParameter(command, 0, ComputerKey);
            SetParameter(command, 1, LastAccessedDate);
            SetParameter(command, 2, Original_ActivationKey);
            SetParameter(command, 3, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateComputerName(string ComputerName, DateTime? LastAccessedDate, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[21];
            SetParameter(command, 0, ComputerName);
            SetParameter(command, 1, LastAccessedDate);
            SetParameter(command, 2, Original_ActivationKey);
            SetParameter(command, 3, Original_ComputerID);
            return ExecuteCommand(command);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateLastAccessedDate(DateTime? LastAccessedDate, string IP_Address, string Original_ActivationKey, string Original_ComputerID)
        {
            OleDbCommand command = this.CommandCollection[22];
            SetParameter(command, 0, LastAccessedDate);
            SetParameter(command, 1, IP_Address);
            SetParameter(command, 2, Original_ActivationKey);
            SetParameter(command, 3, Original_ComputerID);
            return ExecuteCommand(command);
        }

        public int SetCommandTimeout
        {
            set
            {
                if (this.CommandCollection == null)
                    this.InitCommandCollection();
                for (int i = 0; i < this.CommandCollection.Length; i++)
                {
                    if (this.CommandCollection[i] != null)
                        this.CommandCollection[i].CommandTimeout = value;
                }
            }
        }
    }
}
