using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.VendorsDSTableAdapters
{
    [DesignerCategory("code")]
    [ToolboxItem(true)]
    [DataObject(true)]
    [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [HelpKeyword("vs.data.TableAdapter")]
    public class VendorsTableAdapter : Component
    {
        private OleDbDataAdapter _adapter;
        private OleDbConnection _connection;
        private OleDbTransaction _transaction;
        private OleDbCommand[] _commandCollection;
        private bool _clearBeforeFill;

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public VendorsTableAdapter()
        {
            ClearBeforeFill = true;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected internal OleDbDataAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                {
                    InitAdapter();
                }
                return _adapter;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public OleDbConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    InitConnection();
                }
                return _connection;
            }
            set
            {
                _connection = value;
                if (Adapter.InsertCommand != null)
                {
                    Adapter.InsertCommand.Connection = value;
                }
                if (Adapter.DeleteCommand != null)
                {
                    Adapter.DeleteCommand.Connection = value;
                }
                if (Adapter.UpdateCommand != null)
                {
                    Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; i < CommandCollection.Length; i++)
                {
                    if (CommandCollection[i] != null)
                    {
                        CommandCollection[i].Connection = value;
                    }
                }
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal OleDbTransaction Transaction
        {
            get
            {
                return _transaction;
            }
            set
            {
                _transaction = value;
                for (int i = 0; i < CommandCollection.Length; i++)
                {
                    CommandCollection[i].Transaction = _transaction;
                }
                if (Adapter != null && Adapter.DeleteCommand != null)
                {
                    Adapter.DeleteCommand.Transaction = _transaction;
                }
                if (Adapter != null && Adapter.InsertCommand != null)
                {
                    Adapter.InsertCommand.Transaction = _transaction;
                }
                if (Adapter != null && Adapter.UpdateCommand != null)
                {
                    Adapter.UpdateCommand.Transaction = _transaction;
                }
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected OleDbCommand[] CommandCollection
        {
            get
            {
                if (_commandCollection == null)
                {
                    InitCommandCollection();
                }
                return _commandCollection;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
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

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitAdapter()
        {
            _adapter = new OleDbDataAdapter();
            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = StringTable.Get(202706);
            tableMapping.DataSetTable = StringTable.Get(202624);
            tableMapping.ColumnMappings.Add(StringTable.Get(166971), StringTable.Get(166971));
            tableMapping.ColumnMappings.Add(StringTable.Get(167737), StringTable.Get(167737));
            tableMapping.ColumnMappings.Add(StringTable.Get(179486), StringTable.Get(179486));
            tableMapping.ColumnMappings.Add(StringTable.Get(179695), StringTable.Get(179695));
            tableMapping.ColumnMappings.Add(StringTable.Get(180038), StringTable.Get(180038));
            tableMapping.ColumnMappings.Add(StringTable.Get(179737), StringTable.Get(179737));
            _adapter.TableMappings.Add(tableMapping);

            _adapter.DeleteCommand = new OleDbCommand();
            _adapter.DeleteCommand.Connection = Connection;
            _adapter.DeleteCommand.CommandText = StringTable.Get(166432);
            _adapter.DeleteCommand.CommandType = CommandType.Text;
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(167037), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(166971), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(188393), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(167737), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(182718), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(167737), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(174954), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179486), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(175023), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179486), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(185245), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179695), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(173715), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179695), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(174443), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(180038), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(174406), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(180038), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(191811), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179737), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.Get(182378), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179737), DataRowVersion.Original, false, null));

            _adapter.InsertCommand = new OleDbCommand();
            _adapter.InsertCommand.Connection = Connection;
            _adapter.InsertCommand.CommandText = StringTable.Get(184928);
            _adapter.InsertCommand.CommandType = CommandType.Text;
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.Get(166971), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(166971), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.Get(167737), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(167737), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.Get(179486), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179486), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.Get(179695), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179695), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.Get(180038), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(180038), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.Get(179737), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179737), DataRowVersion.Current, false, null));

            _adapter.UpdateCommand = new OleDbCommand();
            _adapter.UpdateCommand.Connection = Connection;
            _adapter.UpdateCommand.CommandText = StringTable.Get(164235);
            _adapter.UpdateCommand.CommandType = CommandType.Text;
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(166971), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(166971), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(167737), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(167737), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(179486), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179486), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(179695), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179695), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(180038), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(180038), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(179737), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179737), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(167037), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(166971), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(188393), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(167737), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(182718), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(167737), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(174954), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179486), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(175023), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179486), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(185245), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179695), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(173715), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179695), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(174443), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(180038), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(174406), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(180038), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(191811), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179737), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.Get(182378), OleDbType.BigInt, 0, ParameterDirection.Input, 0, 0, StringTable.Get(179737), DataRowVersion.Original, false, null));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitConnection()
        {
            _connection = new OleDbConnection();
            _connection.ConnectionString = StaticHolder185.GetConnectionString(StaticHolder184.GetSettings());
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection()
        {
            _commandCollection = new OleDbCommand[7];

            _commandCollection[0] = new OleDbCommand();
            _commandCollection[0].Connection = Connection;
            _commandCollection[0].CommandText = StringTable.Get(204114);
            _commandCollection[0].CommandType = CommandType.Text;

            _commandCollection[1] = new OleDbCommand();
            _commandCollection[1].Connection = Connection;
            _commandCollection[1].CommandText = StringTable.Get(211840);
            _commandCollection[1].CommandType = CommandType.Text;
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.Get(203405), OleDbType.WChar, 32, ParameterDirection.Input, 0, 0, StringTable.Get(203405), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.Get(204148), OleDbType.WChar, 50, ParameterDirection.Input, 0, 0, StringTable.Get(204148), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.Get(204251), OleDbType.BigInt, 8, ParameterDirection.Input, 0, 0, StringTable.Get(204251), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.Get(204205), OleDbType.BigInt, 8, ParameterDirection.Input, 0, 0, StringTable.Get(204205), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.Get(212569), OleDbType.BigInt, 8, ParameterDirection.Input, 0, 0, StringTable.Get(212569), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.Get(203518), OleDbType.BigInt, 8, ParameterDirection.Input, 0, 0, StringTable.Get(203518), DataRowVersion.Current, false, null));

            _commandCollection[2] = new OleDbCommand();
            _commandCollection[2].Connection = Connection;
            _commandCollection[2].CommandText = StringTable.Get(203287);
            _commandCollection[2].CommandType = CommandType.Text;

            _commandCollection[3] = new OleDbCommand();
            _commandCollection[3].Connection = Connection;
            _commandCollection[3].CommandText = StringTable.Get(198426);
            _commandCollection[3].CommandType = CommandType.Text;
            _commandCollection[3].Parameters.Add(new OleDbParameter(StringTable.Get(203405), OleDbType.WChar, 32, ParameterDirection.Input, 0, 0, StringTable.Get(203405), DataRowVersion.Current, false, null));

            _commandCollection[4] = new OleDbCommand();
            _commandCollection[4].Connection = Connection;
            _commandCollection[4].CommandText = StringTable.Get(204174);
            _commandCollection[4].CommandType = CommandType.Text;

            _commandCollection[5] = new OleDbCommand();
            _commandCollection[5].Connection = Connection;
            _commandCollection[5].CommandText = StringTable.Get(203650);
            _commandCollection[5].CommandType = CommandType.Text;

            _commandCollection[6] = new OleDbCommand();
            _commandCollection[6].Connection = Connection;
            _commandCollection[6].CommandText = StringTable.Get(211662);
            _commandCollection[6].CommandType = CommandType.Text;
            _commandCollection[6].Parameters.Add(new OleDbParameter(StringTable.Get(203518), OleDbType.BigInt, 8, ParameterDirection.Input, 0, 0, StringTable.Get(203518), DataRowVersion.Current, false, null));
            _commandCollection[6].Parameters.Add(new OleDbParameter(StringTable.Get(212548), OleDbType.WChar, 32, ParameterDirection.Input, 0, 0, StringTable.Get(203405), DataRowVersion.Original, false, null));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(VendorsDS.VendorsDataTable dataTable)
        {
            Adapter.SelectCommand = CommandCollection[0];
            if (ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return Adapter.Fill(dataTable);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public virtual VendorsDS.VendorsDataTable GetData()
        {
            Adapter.SelectCommand = CommandCollection[0];
            VendorsDS.VendorsDataTable dataTable = new VendorsDS.VendorsDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByVendorID(VendorsDS.VendorsDataTable dataTable, string VendorID)
        {
            Adapter.SelectCommand = CommandCollection[3];
            if (VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(205597));
            }
            Adapter.SelectCommand.Parameters[0].Value = VendorID;
            if (ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return Adapter.Fill(dataTable);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual VendorsDS.VendorsDataTable GetDataByVendorID(string VendorID)
        {
            Adapter.SelectCommand = CommandCollection[3];
            if (VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(207603));
            }
            Adapter.SelectCommand.Parameters[0].Value = VendorID;
            VendorsDS.VendorsDataTable dataTable = new VendorsDS.VendorsDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(VendorsDS.VendorsDataTable dataTable)
        {
            return Adapter.Update(dataTable);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(VendorsDS dataSet)
        {
            return Adapter.Update(dataSet, StringTable.Get(217862));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
            return Adapter.Update(new DataRow[] { dataRow });
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
            return Adapter.Update(dataRows);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_VendorID, string Original_VendorName, long? Original_MaxEvalKeysPerComputerID, long? Original_MaxPermKeysPerComputerID, long? Original_MaxTotalKeys, long? Original_NumKeysIssued)
        {
            OleDbCommand command = Adapter.DeleteCommand;
            if (Original_VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(219076));
            }
            command.Parameters[0].Value = Original_VendorID;
            if (Original_VendorName == null)
            {
                command.Parameters[1].Value = 1;
                command.Parameters[2].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = 0;
                command.Parameters[2].Value = Original_VendorName;
            }
            if (Original_MaxEvalKeysPerComputerID.HasValue)
            {
                command.Parameters[3].Value = 0;
                command.Parameters[4].Value = Original_MaxEvalKeysPerComputerID.Value;
            }
            else
            {
                command.Parameters[3].Value = 1;
                command.Parameters[4].Value = DBNull.Value;
            }
            if (Original_MaxPermKeysPerComputerID.HasValue)
            {
                command.Parameters[5].Value = 0;
                command.Parameters[6].Value = Original_MaxPermKeysPerComputerID.Value;
            }
            else
            {
                command.Parameters[5].Value = 1;
                command.Parameters[6].Value = DBNull.Value;
            }
            if (Original_MaxTotalKeys.HasValue)
            {
                command.Parameters[7].Value = 0;
                command.Parameters[8].Value = Original_MaxTotalKeys.Value;
            }
            else
            {
                command.Parameters[7].Value = 1;
                command.Parameters[8].Value = DBNull.Value;
            }
            if (Original_NumKeysIssued.HasValue)
            {
                command.Parameters[9].Value = 0;
                command.Parameters[10].Value = Original_NumKeysIssued.Value;
            }
            else
            {
                command.Parameters[9].Value = 1;
                command.Parameters[10].Value = DBNull.Value;
            }
            return ExecuteNonQuery(command);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, true)]
        public virtual int Insert(string VendorID, string VendorName, long? MaxEvalKeysPerComputerID, long? MaxPermKeysPerComputerID, long? MaxTotalKeys, long? NumKeysIssued)
        {
            OleDbCommand command = Adapter.InsertCommand;
            if (VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(220009));
            }
            SetVendorValues(command, VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued);
            return ExecuteNonQuery(command);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, true)]
        public virtual int Update(string VendorID, string VendorName, long? MaxEvalKeysPerComputerID, long? MaxPermKeysPerComputerID, long? MaxTotalKeys, long? NumKeysIssued, string Original_VendorID, string Original_VendorName, long? Original_MaxEvalKeysPerComputerID, long? Original_MaxPermKeysPerComputerID, long? Original_MaxTotalKeys, long? Original_NumKeysIssued)
        {
            OleDbCommand command = Adapter.UpdateCommand;
            if (VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(220514));
            }
            SetVendorValues(command, VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued);
            if (Original_VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(220507));
            }
            command.Parameters[6].Value = Original_VendorID;
            if (Original_VendorName == null)
            {
                command.Parameters[7].Value = 1;
                command.Parameters[8].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[7].Value = 0;
                command.Parameters[8].Value = Original_VendorName;
            }
            if (Original_MaxEvalKeysPerComputerID.HasValue)
            {
                command.Parameters[9].Value = 0;
                command.Parameters[10].Value = Original_MaxEvalKeysPerComputerID.Value;
            }
            else
            {
                command.Parameters[9].Value = 1;
                command.Parameters[10].Value = DBNull.Value;
            }
            if (Original_MaxPermKeysPerComputerID.HasValue)
            {
                command.Parameters[11].Value = 0;
                command.Parameters[12].Value = Original_MaxPermKeysPerComputerID.Value;
            }
            else
            {
                command.Parameters[11].Value = 1;
                command.Parameters[12].Value = DBNull.Value;
            }
            if (Original_MaxTotalKeys.HasValue)
            {
                command.Parameters[13].Value = 0;
                command.Parameters[14].Value = Original_MaxTotalKeys.Value;
            }
            else
            {
                command.Parameters[13].Value = 1;
                command.Parameters[14].Value = DBNull.Value;
            }
            if (Original_NumKeysIssued.HasValue)
            {
                command.Parameters[15].Value = 0;
                command.Parameters[16].Value = Original_NumKeysIssued.Value;
            }
            else
            {
                command.Parameters[15].Value = 1;
                command.Parameters[16].Value = DBNull.Value;
            }
            return ExecuteNonQuery(command);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, true)]
        public virtual int Update(string VendorName, long? MaxEvalKeysPerComputerID, long? MaxPermKeysPerComputerID, long? MaxTotalKeys, long? NumKeysIssued, string Original_VendorID, string Original_VendorName, long? Original_MaxEvalKeysPerComputerID, long? Original_MaxPermKeysPerComputerID, long? Original_MaxTotalKeys, long? Original_NumKeysIssued)
        {
            return Update(Original_VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued, Original_VendorID, Original_VendorName, Original_MaxEvalKeysPerComputerID, Original_MaxPermKeysPerComputerID, Original_MaxTotalKeys, Original_NumKeysIssued);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, false)]
        public virtual int AddVendor(string VendorID, string VendorName, long? MaxEvalKeysPerComputerID, long? MaxPermKeysPerComputerID, long? MaxTotalKeys, long? NumKeysIssued)
        {
            OleDbCommand command = CommandCollection[1];
            if (VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(221103));
            }
            SetVendorValues(command, VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued);
            return ExecuteNonQuery(command);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteAllVendors()
        {
            return ExecuteNonQuery(CommandCollection[2]);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual string GetLastVendorID()
        {
            OleDbCommand command = CommandCollection[4];
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            object returnValue;
            try
            {
                returnValue = command.ExecuteScalar();
            }
            finally
            {
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            if (returnValue == null || returnValue.GetType() == typeof(DBNull))
            {
                return null;
            }
            return (string)returnValue;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int InitializeNumKeysIssued()
        {
            return ExecuteNonQuery(CommandCollection[5]);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateNumKeysIssued(long? NumKeysIssued, string Original_VendorID)
        {
            OleDbCommand command = CommandCollection[6];
            if (NumKeysIssued.HasValue)
            {
                command.Parameters[0].Value = NumKeysIssued.Value;
            }
            else
            {
                command.Parameters[0].Value = DBNull.Value;
            }
            if (Original_VendorID == null)
            {
                throw new ArgumentNullException(StringTable.Get(216994));
            }
            command.Parameters[1].Value = Original_VendorID;
            return ExecuteNonQuery(command);
        }

        private static void SetVendorValues(OleDbCommand command, string vendorId, string vendorName, long? maxEvalKeysPerComputerId, long? maxPermKeysPerComputerId, long? maxTotalKeys, long? numKeysIssued)
        {
            command.Parameters[0].Value = vendorId;
            command.Parameters[1].Value = vendorName == null ? DBNull.Value : vendorName;
            command.Parameters[2].Value = maxEvalKeysPerComputerId.HasValue ? maxEvalKeysPerComputerId.Value : DBNull.Value;
            command.Parameters[3].Value = maxPermKeysPerComputerId.HasValue ? maxPermKeysPerComputerId.Value : DBNull.Value;
            command.Parameters[4].Value = maxTotalKeys.HasValue ? maxTotalKeys.Value : DBNull.Value;
            command.Parameters[5].Value = numKeysIssued.HasValue ? numKeysIssued.Value : DBNull.Value;
        }

        private static int ExecuteNonQuery(OleDbCommand command)
        {
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
        }
    }
}
