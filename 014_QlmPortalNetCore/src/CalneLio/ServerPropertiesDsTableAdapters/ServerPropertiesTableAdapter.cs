using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.ServerPropertiesDsTableAdapters;

[DesignerCategory("code")]
[ToolboxItem(true)]
[DataObject(true)]
[Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[HelpKeyword("vs.data.TableAdapter")]
public class ServerPropertiesTableAdapter : Component
{
	private OleDbDataAdapter _adapter;

	private OleDbConnection _connection;

	private OleDbTransaction _transaction;

	private OleDbCommand[] _commandCollection;

	private bool _clearBeforeFill;

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
			for (int i = IntPool.GetInt32(0); i < CommandCollection.Length; i += IntPool.GetInt32(1))
			{
				if (CommandCollection[i] != null)
				{
					CommandCollection[i].Connection = value;
				}
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	internal OleDbTransaction Transaction
	{
		get
		{
			return _transaction;
		}
		set
		{
			_transaction = value;
			for (int i = IntPool.GetInt32(0); i < CommandCollection.Length; i += IntPool.GetInt32(1))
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
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	public ServerPropertiesTableAdapter()
	{
		ClearBeforeFill = true;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	private void InitAdapter()
	{
		_adapter = new OleDbDataAdapter();
		DataTableMapping dataTableMapping = new DataTableMapping();
		dataTableMapping.SourceTable = StringPool.GetString(302141);
		dataTableMapping.DataSetTable = StringPool.GetString(302188);
		dataTableMapping.ColumnMappings.Add(StringPool.GetString(302497), StringPool.GetString(302497));
		dataTableMapping.ColumnMappings.Add(StringPool.GetString(302526), StringPool.GetString(302526));
		dataTableMapping.ColumnMappings.Add(StringPool.GetString(302556), StringPool.GetString(302556));
		dataTableMapping.ColumnMappings.Add(StringPool.GetString(302381), StringPool.GetString(302381));
		_adapter.TableMappings.Add(dataTableMapping);
		_adapter.DeleteCommand = new OleDbCommand();
		_adapter.DeleteCommand.Connection = Connection;
		_adapter.DeleteCommand.CommandText = StringPool.GetString(302398);
		_adapter.DeleteCommand.CommandType = (CommandType)IntPool.GetInt32(1);
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302497), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(303063), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302881), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(300779), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302556), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(300738), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(300752), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302381), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(300557), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(298138), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(298442), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.DeleteCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(296512), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.InsertCommand = new OleDbCommand();
		_adapter.InsertCommand.Connection = Connection;
		_adapter.InsertCommand.CommandText = StringPool.GetString(296536);
		_adapter.InsertCommand.CommandType = (CommandType)IntPool.GetInt32(1);
		_adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302497), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302526), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(807), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302526), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302556), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.InsertCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302381), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand = new OleDbCommand();
		_adapter.UpdateCommand.Connection = Connection;
		_adapter.UpdateCommand.CommandText = StringPool.GetString(296722);
		_adapter.UpdateCommand.CommandType = (CommandType)IntPool.GetInt32(1);
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302497), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302526), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(807), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302526), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302556), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(302381), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(309949), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(309990), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(309810), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(309844), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(310196), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(310168), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(310218), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(309123), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(309141), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(306498), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302497), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(304174), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302556), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_adapter.UpdateCommand.Parameters.Add(new OleDbParameter(StringPool.GetString(318657), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(302381), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	private void InitConnection()
	{
		_connection = new OleDbConnection();
		_connection.ConnectionString = Properties.Settings.Default.qlmConnectionString;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	private void InitCommandCollection()
	{
		_commandCollection = new OleDbCommand[IntPool.GetInt32(705)];
		_commandCollection[IntPool.GetInt32(0)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(0)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(0)].CommandText = StringPool.GetString(318909);
		_commandCollection[IntPool.GetInt32(0)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(1)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(1)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(1)].CommandText = StringPool.GetString(318729);
		_commandCollection[IntPool.GetInt32(1)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(1)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(1)].Parameters.Add(new OleDbParameter(StringPool.GetString(319216), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(807), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319216), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(1)].Parameters.Add(new OleDbParameter(StringPool.GetString(319176), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(1)].Parameters.Add(new OleDbParameter(StringPool.GetString(319429), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319429), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(4)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(4)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(4)].CommandText = StringPool.GetString(315555);
		_commandCollection[IntPool.GetInt32(4)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(7)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(7)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(7)].CommandText = StringPool.GetString(315528);
		_commandCollection[IntPool.GetInt32(7)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(8)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(8)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(8)].CommandText = StringPool.GetString(315431);
		_commandCollection[IntPool.GetInt32(8)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(8)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(6)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(6)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(6)].CommandText = StringPool.GetString(315518);
		_commandCollection[IntPool.GetInt32(6)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(36)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(36)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(36)].CommandText = StringPool.GetString(316037);
		_commandCollection[IntPool.GetInt32(36)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(36)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(37)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(37)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(37)].CommandText = StringPool.GetString(315909);
		_commandCollection[IntPool.GetInt32(37)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(37)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(37)].Parameters.Add(new OleDbParameter(StringPool.GetString(319176), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(26)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(26)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(26)].CommandText = StringPool.GetString(316390);
		_commandCollection[IntPool.GetInt32(26)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(26)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(142)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(142)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(142)].CommandText = StringPool.GetString(316184);
		_commandCollection[IntPool.GetInt32(142)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(142)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(142)].Parameters.Add(new OleDbParameter(StringPool.GetString(319176), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(141)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(141)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(141)].CommandText = StringPool.GetString(316667);
		_commandCollection[IntPool.GetInt32(141)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(141)].Parameters.Add(new OleDbParameter(StringPool.GetString(319216), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(807), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319216), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(141)].Parameters.Add(new OleDbParameter(StringPool.GetString(316487), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(147)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(147)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(147)].CommandText = StringPool.GetString(316840);
		_commandCollection[IntPool.GetInt32(147)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(147)].Parameters.Add(new OleDbParameter(StringPool.GetString(319216), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(807), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319216), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(147)].Parameters.Add(new OleDbParameter(StringPool.GetString(316487), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(147)].Parameters.Add(new OleDbParameter(StringPool.GetString(316724), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(119)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(119)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(119)].CommandText = StringPool.GetString(317084);
		_commandCollection[IntPool.GetInt32(119)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(119)].Parameters.Add(new OleDbParameter(StringPool.GetString(319176), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(119)].Parameters.Add(new OleDbParameter(StringPool.GetString(316487), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(119)].Parameters.Add(new OleDbParameter(StringPool.GetString(316724), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(139)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(139)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(139)].CommandText = StringPool.GetString(317388);
		_commandCollection[IntPool.GetInt32(139)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(139)].Parameters.Add(new OleDbParameter(StringPool.GetString(319207), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(139)].Parameters.Add(new OleDbParameter(StringPool.GetString(316487), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(139)].Parameters.Add(new OleDbParameter(StringPool.GetString(316724), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(638)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(638)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(638)].CommandText = StringPool.GetString(313506);
		_commandCollection[IntPool.GetInt32(638)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(638)].Parameters.Add(new OleDbParameter(StringPool.GetString(319429), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(29), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319429), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(638)].Parameters.Add(new OleDbParameter(StringPool.GetString(316487), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(271)] = new OleDbCommand();
		_commandCollection[IntPool.GetInt32(271)].Connection = Connection;
		_commandCollection[IntPool.GetInt32(271)].CommandText = StringPool.GetString(315115);
		_commandCollection[IntPool.GetInt32(271)].CommandType = (CommandType)IntPool.GetInt32(1);
		_commandCollection[IntPool.GetInt32(271)].Parameters.Add(new OleDbParameter(StringPool.GetString(319216), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(807), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319216), (DataRowVersion)IntPool.GetInt32(1121), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(271)].Parameters.Add(new OleDbParameter(StringPool.GetString(316487), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319207), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
		_commandCollection[IntPool.GetInt32(271)].Parameters.Add(new OleDbParameter(StringPool.GetString(316724), (OleDbType)IntPool.GetInt32(964), IntPool.GetInt32(33), (ParameterDirection)IntPool.GetInt32(1), (byte)IntPool.GetInt32(0), (byte)IntPool.GetInt32(0), StringPool.GetString(319176), (DataRowVersion)IntPool.GetInt32(1119), IntPool.GetInt32(0) != 0, null));
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Fill, true)]
	public virtual int Fill(ServerPropertiesDs.ServerPropertiesDataTable dataTable)
	{
		Adapter.SelectCommand = CommandCollection[IntPool.GetInt32(0)];
		if (ClearBeforeFill)
		{
			dataTable.Clear();
		}
		return Adapter.Fill(dataTable);
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Select, true)]
	public virtual ServerPropertiesDs.ServerPropertiesDataTable GetData()
	{
		Adapter.SelectCommand = CommandCollection[IntPool.GetInt32(0)];
		ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = new ServerPropertiesDs.ServerPropertiesDataTable();
		Adapter.Fill(serverPropertiesDataTable);
		return serverPropertiesDataTable;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Select, false)]
	public virtual ServerPropertiesDs.ServerPropertiesDataTable GetProperties()
	{
		Adapter.SelectCommand = CommandCollection[IntPool.GetInt32(6)];
		ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = new ServerPropertiesDs.ServerPropertiesDataTable();
		Adapter.Fill(serverPropertiesDataTable);
		return serverPropertiesDataTable;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Select, false)]
	public virtual ServerPropertiesDs.ServerPropertiesDataTable GetValue(string PropertyName)
	{
		Adapter.SelectCommand = CommandCollection[IntPool.GetInt32(36)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311427));
		}
		Adapter.SelectCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = new ServerPropertiesDs.ServerPropertiesDataTable();
		Adapter.Fill(serverPropertiesDataTable);
		return serverPropertiesDataTable;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Select, false)]
	public virtual ServerPropertiesDs.ServerPropertiesDataTable GetValueEx(string PropertyName, string PropertyCategory)
	{
		Adapter.SelectCommand = CommandCollection[IntPool.GetInt32(37)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311506));
		}
		Adapter.SelectCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311351));
		}
		Adapter.SelectCommand.Parameters[IntPool.GetInt32(1)].Value = PropertyCategory;
		ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = new ServerPropertiesDs.ServerPropertiesDataTable();
		Adapter.Fill(serverPropertiesDataTable);
		return serverPropertiesDataTable;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	public virtual int Update(ServerPropertiesDs.ServerPropertiesDataTable dataTable)
	{
		return Adapter.Update(dataTable);
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	public virtual int Update(ServerPropertiesDs dataSet)
	{
		return Adapter.Update(dataSet, StringPool.GetString(311300));
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	public virtual int Update(DataRow dataRow)
	{
		DataRow[] dataRows = new DataRow[IntPool.GetInt32(1)];
		dataRows[IntPool.GetInt32(0)] = dataRow;
		return Adapter.Update(dataRows);
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	public virtual int Update(DataRow[] dataRows)
	{
		return Adapter.Update(dataRows);
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Delete, true)]
	public virtual int Delete(string PropertyName, string PropertyName1, string PropertyName2, string PropertyName3, string PropertyCategory, string PropertyCategory1, string PropertyName4, string PropertyType, string PropertyType1, string PropertyName5, string PropertyCategory2, string PropertyType2)
	{
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311326));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (PropertyName1 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311414));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)].Value = PropertyName1;
		if (PropertyName2 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311360));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)].Value = PropertyName2;
		if (PropertyName3 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311378));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)].Value = PropertyName3;
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(311727));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)].Value = PropertyCategory;
		if (PropertyCategory1 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(322284));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)].Value = PropertyCategory1;
		if (PropertyName4 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269171));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)].Value = PropertyName4;
		if (PropertyType == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269137));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)].Value = PropertyType;
		if (PropertyType1 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269474));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)].Value = PropertyType1;
		if (PropertyName5 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269484));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)].Value = PropertyName5;
		if (PropertyCategory2 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269502));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)].Value = PropertyCategory2;
		if (PropertyType2 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269452));
		}
		Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)].Value = PropertyType2;
		ConnectionState state = Adapter.DeleteCommand.Connection.State;
		if (((int)Adapter.DeleteCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			Adapter.DeleteCommand.Connection.Open();
		}
		try
		{
			return Adapter.DeleteCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				Adapter.DeleteCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Insert, true)]
	public virtual int Insert(string PropertyName, string PropertyValue, string PropertyCategory, string PropertyType)
	{
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269545));
		}
		Adapter.InsertCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (PropertyValue == null)
		{
			Adapter.InsertCommand.Parameters[IntPool.GetInt32(1)].Value = DBNull.Value;
		}
		else
		{
			Adapter.InsertCommand.Parameters[IntPool.GetInt32(1)].Value = PropertyValue;
		}
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269514));
		}
		Adapter.InsertCommand.Parameters[IntPool.GetInt32(4)].Value = PropertyCategory;
		if (PropertyType == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269531));
		}
		Adapter.InsertCommand.Parameters[IntPool.GetInt32(7)].Value = PropertyType;
		ConnectionState state = Adapter.InsertCommand.Connection.State;
		if (((int)Adapter.InsertCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			Adapter.InsertCommand.Connection.Open();
		}
		try
		{
			return Adapter.InsertCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				Adapter.InsertCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, true)]
	public virtual int Update(string PropertyName, string PropertyValue, string PropertyCategory, string PropertyType, string Original_PropertyName, string Original_PropertyName1, string Original_PropertyName2, string Original_PropertyName3, string Original_PropertyCategory, string Original_PropertyCategory1, string Original_PropertyName4, string Original_PropertyType, string Original_PropertyType1, string Original_PropertyName5, string Original_PropertyCategory2, string Original_PropertyType2)
	{
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269348));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (PropertyValue == null)
		{
			Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)].Value = DBNull.Value;
		}
		else
		{
			Adapter.UpdateCommand.Parameters[IntPool.GetInt32(1)].Value = PropertyValue;
		}
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269326));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(4)].Value = PropertyCategory;
		if (PropertyType == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269343));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(7)].Value = PropertyType;
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269416));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(8)].Value = Original_PropertyName;
		if (Original_PropertyName1 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269378));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(6)].Value = Original_PropertyName1;
		if (Original_PropertyName2 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269397));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(36)].Value = Original_PropertyName2;
		if (Original_PropertyName3 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269756));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(37)].Value = Original_PropertyName3;
		if (Original_PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269576));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(26)].Value = Original_PropertyCategory;
		if (Original_PropertyCategory1 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269639));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(142)].Value = Original_PropertyCategory1;
		if (Original_PropertyName4 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(269974));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(141)].Value = Original_PropertyName4;
		if (Original_PropertyType == null)
		{
			throw new ArgumentNullException(StringPool.GetString(270066));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(147)].Value = Original_PropertyType;
		if (Original_PropertyType1 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(270020));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(119)].Value = Original_PropertyType1;
		if (Original_PropertyName5 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(267772));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(139)].Value = Original_PropertyName5;
		if (Original_PropertyCategory2 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(265045));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(638)].Value = Original_PropertyCategory2;
		if (Original_PropertyType2 == null)
		{
			throw new ArgumentNullException(StringPool.GetString(265392));
		}
		Adapter.UpdateCommand.Parameters[IntPool.GetInt32(271)].Value = Original_PropertyType2;
		ConnectionState state = Adapter.UpdateCommand.Connection.State;
		if (((int)Adapter.UpdateCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			Adapter.UpdateCommand.Connection.Open();
		}
		try
		{
			return Adapter.UpdateCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				Adapter.UpdateCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, true)]
	public virtual int Update(string PropertyValue, string PropertyCategory, string PropertyType, string Original_PropertyName, string Original_PropertyName1, string Original_PropertyName2, string Original_PropertyName3, string Original_PropertyCategory, string Original_PropertyCategory1, string Original_PropertyName4, string Original_PropertyType, string Original_PropertyType1, string Original_PropertyName5, string Original_PropertyCategory2, string Original_PropertyType2)
	{
		return Update(Original_PropertyName, PropertyValue, PropertyCategory, PropertyType, Original_PropertyName, Original_PropertyName1, Original_PropertyName2, Original_PropertyName3, Original_PropertyCategory, Original_PropertyCategory1, Original_PropertyName4, Original_PropertyType, Original_PropertyType1, Original_PropertyName5, Original_PropertyCategory2, Original_PropertyType2);
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Insert, false)]
	public virtual int AddValue(string PropertyName, string PropertyValue, string PropertyCategory, string PropertyType)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(1)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(262523));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (PropertyValue == null)
		{
			oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = DBNull.Value;
		}
		else
		{
			oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = PropertyValue;
		}
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(262481));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(4)].Value = PropertyCategory;
		if (PropertyType == null)
		{
			throw new ArgumentNullException(StringPool.GetString(263721));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(7)].Value = PropertyType;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Delete, false)]
	public virtual int DeleteAll()
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(4)];
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Delete, false)]
	public virtual int DeleteCustomProperties()
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(7)];
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Delete, false)]
	public virtual int DeleteProperty(string PropertyName)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(8)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(273894));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	public virtual int? PropertyExists(string PropertyName)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(26)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(273884));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		object obj;
		try
		{
			obj = oleDbCommand.ExecuteScalar();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
		if (obj == null || obj.GetType() == typeof(DBNull))
		{
			return null;
		}
		return (int)obj;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	public virtual int? PropertyExistsEx(string PropertyName, string PropertyCategory)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(142)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(273734));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274097));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = PropertyCategory;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		object obj;
		try
		{
			obj = oleDbCommand.ExecuteScalar();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
		if (obj == null || obj.GetType() == typeof(DBNull))
		{
			return null;
		}
		return (int)obj;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, false)]
	public virtual int SetValue(string PropertyValue, string Original_PropertyName)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(141)];
		if (PropertyValue == null)
		{
			oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = DBNull.Value;
		}
		else
		{
			oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyValue;
		}
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(273921));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = Original_PropertyName;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, false)]
	public virtual int SetValueEx(string PropertyValue, string Original_PropertyName, string Original_PropertyCategory)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(147)];
		if (PropertyValue == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274027));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyValue;
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274045));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = Original_PropertyName;
		if (Original_PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274308));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(4)].Value = Original_PropertyCategory;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, false)]
	public virtual int UpdatePropertyCategory(string PropertyCategory, string Original_PropertyName, string Original_PropertyCategory)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(119)];
		if (PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274402));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyCategory;
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274419));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = Original_PropertyName;
		if (Original_PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274373));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(4)].Value = Original_PropertyCategory;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, false)]
	public virtual int UpdatePropertyName(string PropertyName, string Original_PropertyName, string Original_PropertyCategory)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(139)];
		if (PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274211));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyName;
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274220));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = Original_PropertyName;
		if (Original_PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274182));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(4)].Value = Original_PropertyCategory;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, false)]
	public virtual int UpdatePropertyType(string PropertyType, string Original_PropertyName)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(638)];
		if (PropertyType == null)
		{
			oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = DBNull.Value;
		}
		else
		{
			oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyType;
		}
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274204));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = Original_PropertyName;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[HelpKeyword("vs.data.TableAdapter")]
	[DataObjectMethod(DataObjectMethodType.Update, false)]
	public virtual int UpdateValue(string PropertyValue, string Original_PropertyName, string Original_PropertyCategory)
	{
		OleDbCommand oleDbCommand = CommandCollection[IntPool.GetInt32(271)];
		if (PropertyValue == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274294));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(0)].Value = PropertyValue;
		if (Original_PropertyName == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274240));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(1)].Value = Original_PropertyName;
		if (Original_PropertyCategory == null)
		{
			throw new ArgumentNullException(StringPool.GetString(274266));
		}
		oleDbCommand.Parameters[IntPool.GetInt32(4)].Value = Original_PropertyCategory;
		ConnectionState state = oleDbCommand.Connection.State;
		if (((int)oleDbCommand.Connection.State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
		{
			oleDbCommand.Connection.Open();
		}
		try
		{
			return oleDbCommand.ExecuteNonQuery();
		}
		finally
		{
			if (state == ConnectionState.Closed)
			{
				oleDbCommand.Connection.Close();
			}
		}
	}
}
