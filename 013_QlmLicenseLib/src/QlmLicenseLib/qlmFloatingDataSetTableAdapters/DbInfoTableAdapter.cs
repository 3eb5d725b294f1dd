using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace QlmLicenseLib.qlmFloatingDataSetTableAdapters
{
    [System.ComponentModel.DesignerCategory("code")]
    [System.ComponentModel.ToolboxItem(true)]
    [System.ComponentModel.DataObject(true)]
    [System.ComponentModel.Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
    public class DbInfoTableAdapter : System.ComponentModel.Component
    {
        private OleDbDataAdapter _adapter;
        private OleDbConnection _connection;
        private OleDbTransaction _transaction;
        private OleDbCommand[] _commandCollection;
        private bool _clearBeforeFill;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public DbInfoTableAdapter()
        {
            ClearBeforeFill = true;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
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

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal OleDbConnection Connection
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

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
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

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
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

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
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

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitAdapter()
        {
            _adapter = new OleDbDataAdapter();
            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = StringTable.uza(36577);
            tableMapping.DataSetTable = StringTable.uza(45328);
            tableMapping.ColumnMappings.Add(StringTable.uza(35110), StringTable.uza(35110));
            tableMapping.ColumnMappings.Add(StringTable.uza(35291), StringTable.uza(35291));
            tableMapping.ColumnMappings.Add(StringTable.uza(35225), StringTable.uza(35225));
            tableMapping.ColumnMappings.Add(StringTable.uza(35204), StringTable.uza(35204));
            tableMapping.ColumnMappings.Add(StringTable.uza(34934), StringTable.uza(34934));
            tableMapping.ColumnMappings.Add(StringTable.uza(40755), StringTable.uza(40755));
            tableMapping.ColumnMappings.Add(StringTable.uza(40746), StringTable.uza(40746));
            tableMapping.ColumnMappings.Add(StringTable.uza(34914), StringTable.uza(34914));
            _adapter.TableMappings.Add(tableMapping);

            _adapter.DeleteCommand = new OleDbCommand();
            _adapter.DeleteCommand.Connection = Connection;
            _adapter.DeleteCommand.CommandText = StringTable.uza(35429);
            _adapter.DeleteCommand.CommandType = CommandType.Text;
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(32866), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35110), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35083), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35291), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35265), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35291), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35254), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35225), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35022), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35225), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34976), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35204), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34971), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35204), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35780), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34934), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(36731), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34934), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40785), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40755), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(33202), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40755), DataRowVersion.Original, false, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40760), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40746), DataRowVersion.Original, true, null));
            _adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40728), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40746), DataRowVersion.Original, false, null));

            _adapter.InsertCommand = new OleDbCommand();
            _adapter.InsertCommand.Connection = Connection;
            _adapter.InsertCommand.CommandText = StringTable.uza(36248);
            _adapter.InsertCommand.CommandType = CommandType.Text;
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35110), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35110), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35291), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35291), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35225), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35225), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35204), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35204), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34934), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34934), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40755), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40755), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40746), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40746), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34914), OleDbType.LongVarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34914), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35061), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35061), DataRowVersion.Current, false, null));
            _adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35028), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35028), DataRowVersion.Current, false, null));

            _adapter.UpdateCommand = new OleDbCommand();
            _adapter.UpdateCommand.Connection = Connection;
            _adapter.UpdateCommand.CommandText = StringTable.uza(45517);
            _adapter.UpdateCommand.CommandType = CommandType.Text;
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35110), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35110), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35291), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35291), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35225), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35225), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35204), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35204), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34934), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34934), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40755), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40755), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40746), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40746), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34914), OleDbType.LongVarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34914), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35061), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35110), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35028), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35110), DataRowVersion.Current, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(32866), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35110), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35083), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35291), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35265), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35291), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35254), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35225), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35022), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35225), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34976), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35204), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(34971), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(35204), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(35780), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34934), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(36731), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(34934), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40785), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40755), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(33202), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40755), DataRowVersion.Original, false, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40760), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40746), DataRowVersion.Original, true, null));
            _adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringTable.uza(40728), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.uza(40746), DataRowVersion.Original, false, null));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitConnection()
        {
            _connection = new OleDbConnection();
            _connection.ConnectionString = FloatingConnectionStringReader.GetConnectionString(LibrarySettingsProvider.GetSettings());
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection()
        {
            _commandCollection = new OleDbCommand[7];
            _commandCollection[0] = new OleDbCommand();
            _commandCollection[0].Connection = Connection;
            _commandCollection[0].CommandText = StringTable.uza(46473);
            _commandCollection[0].CommandType = CommandType.Text;

            _commandCollection[1] = new OleDbCommand();
            _commandCollection[1].Connection = Connection;
            _commandCollection[1].CommandText = StringTable.uza(48721);
            _commandCollection[1].CommandType = CommandType.Text;
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(46260), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46260), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(46944), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.uza(46944), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(46215), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46215), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(46998), OleDbType.VarWChar, 128, ParameterDirection.Input, 0, 0, StringTable.uza(46998), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(46976), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.uza(46976), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(46988), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.uza(46988), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(47021), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.uza(47021), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(41204), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46260), DataRowVersion.Current, false, null));
            _commandCollection[1].Parameters.Add(new OleDbParameter(StringTable.uza(41198), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46260), DataRowVersion.Current, false, null));

            _commandCollection[2] = new OleDbCommand();
            _commandCollection[2].Connection = Connection;
            _commandCollection[2].CommandText = StringTable.uza(48902);
            _commandCollection[2].CommandType = CommandType.Text;
            _commandCollection[2].Parameters.Add(new OleDbParameter(StringTable.uza(47021), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.uza(47021), DataRowVersion.Current, false, null));

            _commandCollection[3] = new OleDbCommand();
            _commandCollection[3].Connection = Connection;
            _commandCollection[3].CommandText = StringTable.uza(41371);
            _commandCollection[3].CommandType = CommandType.Text;
            _commandCollection[3].Parameters.Add(new OleDbParameter(StringTable.uza(46998), OleDbType.WChar, 128, ParameterDirection.Input, 0, 0, StringTable.uza(46998), DataRowVersion.Current, false, null));
            _commandCollection[3].Parameters.Add(new OleDbParameter(StringTable.uza(46976), OleDbType.WChar, 50, ParameterDirection.Input, 0, 0, StringTable.uza(46976), DataRowVersion.Current, false, null));
            _commandCollection[3].Parameters.Add(new OleDbParameter(StringTable.uza(46988), OleDbType.WChar, 255, ParameterDirection.Input, 0, 0, StringTable.uza(46988), DataRowVersion.Current, false, null));
            _commandCollection[3].Parameters.Add(new OleDbParameter(StringTable.uza(41204), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46988), DataRowVersion.Current, false, null));
            _commandCollection[3].Parameters.Add(new OleDbParameter(StringTable.uza(41198), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46988), DataRowVersion.Current, false, null));

            _commandCollection[4] = new OleDbCommand();
            _commandCollection[4].Connection = Connection;
            _commandCollection[4].CommandText = StringTable.uza(46938);
            _commandCollection[4].CommandType = CommandType.Text;

            _commandCollection[5] = new OleDbCommand();
            _commandCollection[5].Connection = Connection;
            _commandCollection[5].CommandText = StringTable.uza(48790);
            _commandCollection[5].CommandType = CommandType.Text;

            _commandCollection[6] = new OleDbCommand();
            _commandCollection[6].Connection = Connection;
            _commandCollection[6].CommandText = StringTable.uza(49107);
            _commandCollection[6].CommandType = CommandType.Text;
            _commandCollection[6].Parameters.Add(new OleDbParameter(StringTable.uza(46902), OleDbType.VarWChar, 1024, ParameterDirection.Input, 0, 0, StringTable.uza(46902), DataRowVersion.Current, false, null));
            _commandCollection[6].Parameters.Add(new OleDbParameter(StringTable.uza(46215), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.uza(46215), DataRowVersion.Current, false, null));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(qlmFloatingDataSet.DbInfoDataTable dataTable)
        {
            Adapter.SelectCommand = CommandCollection[0];
            if (ClearBeforeFill)
            {
                dataTable.Clear();
            }
            int returnValue = Adapter.Fill(dataTable);
            return returnValue;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual qlmFloatingDataSet.DbInfoDataTable GetData()
        {
            Adapter.SelectCommand = CommandCollection[0];
            qlmFloatingDataSet.DbInfoDataTable dataTable = new qlmFloatingDataSet.DbInfoDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual qlmFloatingDataSet.DbInfoDataTable GetUserData1()
        {
            Adapter.SelectCommand = CommandCollection[5];
            qlmFloatingDataSet.DbInfoDataTable dataTable = new qlmFloatingDataSet.DbInfoDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(qlmFloatingDataSet.DbInfoDataTable dataTable)
        {
            return Adapter.Update(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(qlmFloatingDataSet dataSet)
        {
            return Adapter.Update(dataSet, StringTable.uza(41594));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
            return Adapter.Update(new DataRow[] { dataRow });
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
            return Adapter.Update(dataRows);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_ID, string Original_DbVersion, DateTime? Original_LastDbUpdate, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, string Original_DbPath)
        {
            OleDbCommand command = Adapter.DeleteCommand;
            command.Parameters[0].Value = Original_ID;
            if (Original_DbVersion == null)
            {
                command.Parameters[1].Value = 1;
                command.Parameters[2].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = 0;
                command.Parameters[2].Value = Original_DbVersion;
            }
            if (Original_LastDbUpdate.HasValue)
            {
                command.Parameters[3].Value = 0;
                command.Parameters[4].Value = Original_LastDbUpdate.Value;
            }
            else
            {
                command.Parameters[3].Value = 1;
                command.Parameters[4].Value = DBNull.Value;
            }
            if (Original_ActivationKey == null)
            {
                command.Parameters[5].Value = 1;
                command.Parameters[6].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[5].Value = 0;
                command.Parameters[6].Value = Original_ActivationKey;
            }
            if (Original_ComputerKey == null)
            {
                command.Parameters[7].Value = 1;
                command.Parameters[8].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[7].Value = 0;
                command.Parameters[8].Value = Original_ComputerKey;
            }
            if (Original_ComputerID == null)
            {
                command.Parameters[9].Value = 1;
                command.Parameters[10].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[9].Value = 0;
                command.Parameters[10].Value = Original_ComputerID;
            }
            if (Original_DbPath == null)
            {
                command.Parameters[11].Value = 1;
                command.Parameters[12].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[11].Value = 0;
                command.Parameters[12].Value = Original_DbPath;
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(int ID, string DbVersion, DateTime? LastDbUpdate, string ActivationKey, string ComputerKey, string ComputerID, string DbPath, string UserData1)
        {
            OleDbCommand command = Adapter.InsertCommand;
            command.Parameters[0].Value = ID;
            if (DbVersion == null)
            {
                command.Parameters[1].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = DbVersion;
            }
            if (LastDbUpdate.HasValue)
            {
                command.Parameters[2].Value = LastDbUpdate.Value;
            }
            else
            {
                command.Parameters[2].Value = DBNull.Value;
            }
            if (ActivationKey == null)
            {
                command.Parameters[3].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[3].Value = ActivationKey;
            }
            if (ComputerKey == null)
            {
                command.Parameters[4].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[4].Value = ComputerKey;
            }
            if (ComputerID == null)
            {
                command.Parameters[5].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[5].Value = ComputerID;
            }
            if (DbPath == null)
            {
                command.Parameters[6].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[6].Value = DbPath;
            }
            if (UserData1 == null)
            {
                command.Parameters[7].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[7].Value = UserData1;
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int ID, string DbVersion, DateTime? LastDbUpdate, string ActivationKey, string ComputerKey, string ComputerID, string DbPath, string UserData1, int Original_ID, string Original_DbVersion, DateTime? Original_LastDbUpdate, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, string Original_DbPath)
        {
            OleDbCommand command = Adapter.UpdateCommand;
            command.Parameters[0].Value = ID;
            if (DbVersion == null)
            {
                command.Parameters[1].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = DbVersion;
            }
            if (LastDbUpdate.HasValue)
            {
                command.Parameters[2].Value = LastDbUpdate.Value;
            }
            else
            {
                command.Parameters[2].Value = DBNull.Value;
            }
            if (ActivationKey == null)
            {
                command.Parameters[3].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[3].Value = ActivationKey;
            }
            if (ComputerKey == null)
            {
                command.Parameters[4].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[4].Value = ComputerKey;
            }
            if (ComputerID == null)
            {
                command.Parameters[5].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[5].Value = ComputerID;
            }
            if (DbPath == null)
            {
                command.Parameters[6].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[6].Value = DbPath;
            }
            if (UserData1 == null)
            {
                command.Parameters[7].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[7].Value = UserData1;
            }
            command.Parameters[8].Value = Original_ID;
            if (Original_DbVersion == null)
            {
                command.Parameters[9].Value = 1;
                command.Parameters[10].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[9].Value = 0;
                command.Parameters[10].Value = Original_DbVersion;
            }
            if (Original_LastDbUpdate.HasValue)
            {
                command.Parameters[11].Value = 0;
                command.Parameters[12].Value = Original_LastDbUpdate.Value;
            }
            else
            {
                command.Parameters[11].Value = 1;
                command.Parameters[12].Value = DBNull.Value;
            }
            if (Original_ActivationKey == null)
            {
                command.Parameters[13].Value = 1;
                command.Parameters[14].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[13].Value = 0;
                command.Parameters[14].Value = Original_ActivationKey;
            }
            if (Original_ComputerKey == null)
            {
                command.Parameters[15].Value = 1;
                command.Parameters[16].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[15].Value = 0;
                command.Parameters[16].Value = Original_ComputerKey;
            }
            if (Original_ComputerID == null)
            {
                command.Parameters[17].Value = 1;
                command.Parameters[18].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[17].Value = 0;
                command.Parameters[18].Value = Original_ComputerID;
            }
            if (Original_DbPath == null)
            {
                command.Parameters[19].Value = 1;
                command.Parameters[20].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[19].Value = 0;
                command.Parameters[20].Value = Original_DbPath;
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string DbVersion, DateTime? LastDbUpdate, string ActivationKey, string ComputerKey, string ComputerID, string DbPath, string UserData1, int Original_ID, string Original_DbVersion, DateTime? Original_LastDbUpdate, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, string Original_DbPath)
        {
            return Update(Original_ID, DbVersion, LastDbUpdate, ActivationKey, ComputerKey, ComputerID, DbPath, UserData1, Original_ID, Original_DbVersion, Original_LastDbUpdate, Original_ActivationKey, Original_ComputerKey, Original_ComputerID, Original_DbPath);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Insert, false)]
        public virtual int DbRegisterLicense(int ID, string DbVersion, DateTime? LastDbUpdate, string ActivationKey, string ComputerKey, string ComputerID, string DbPath, int MajorVersion, int MinorVersion)
        {
            OleDbCommand command = CommandCollection[1];
            command.Parameters[0].Value = ID;
            if (DbVersion == null)
            {
                command.Parameters[1].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = DbVersion;
            }
            if (LastDbUpdate.HasValue)
            {
                command.Parameters[2].Value = LastDbUpdate.Value;
            }
            else
            {
                command.Parameters[2].Value = DBNull.Value;
            }
            if (ActivationKey == null)
            {
                command.Parameters[3].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[3].Value = ActivationKey;
            }
            if (ComputerKey == null)
            {
                command.Parameters[4].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[4].Value = ComputerKey;
            }
            if (ComputerID == null)
            {
                command.Parameters[5].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[5].Value = ComputerID;
            }
            if (DbPath == null)
            {
                command.Parameters[6].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[6].Value = DbPath;
            }
            command.Parameters[7].Value = MajorVersion;
            command.Parameters[8].Value = MinorVersion;
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int DbUpdateDbPath(string DbPath)
        {
            OleDbCommand command = CommandCollection[2];
            if (DbPath == null)
            {
                command.Parameters[0].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[0].Value = DbPath;
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int DbUpdateLicense(string ActivationKey, string ComputerKey, string ComputerID, int MajorVersion, int MinorVersion)
        {
            OleDbCommand command = CommandCollection[3];
            if (ActivationKey == null)
            {
                command.Parameters[0].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[0].Value = ActivationKey;
            }
            if (ComputerKey == null)
            {
                command.Parameters[1].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = ComputerKey;
            }
            if (ComputerID == null)
            {
                command.Parameters[2].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[2].Value = ComputerID;
            }
            command.Parameters[3].Value = MajorVersion;
            command.Parameters[4].Value = MinorVersion;
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int? GetNumberOfRecords()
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
                return new int?();
            }
            else
            {
                return new int?((int)returnValue);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int SetUserData1(string UserData1, DateTime? LastDbUpdate)
        {
            OleDbCommand command = CommandCollection[6];
            if (UserData1 == null)
            {
                command.Parameters[0].Value = DBNull.Value;
            }
            else
            {
                command.Parameters[0].Value = UserData1;
            }
            if (LastDbUpdate.HasValue)
            {
                command.Parameters[1].Value = LastDbUpdate.Value;
            }
            else
            {
                command.Parameters[1].Value = DBNull.Value;
            }
            ConnectionState previousConnectionState = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
                if (previousConnectionState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
