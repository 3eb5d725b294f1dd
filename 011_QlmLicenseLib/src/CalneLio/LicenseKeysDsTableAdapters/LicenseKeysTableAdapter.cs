using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.LicenseKeysDsTableAdapters
{
	public partial class LicenseKeysTableAdapter : Component
	{
		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
		private void BuildCommandParameters()
		{
			activeConnection = new OleDbDataAdapter();

			DataTableMapping tableMapping = new DataTableMapping();
			tableMapping.SourceTable = StringTable.Lookup(437417);
			tableMapping.DataSetTable = StringTable.Lookup(437427);
			int[] mappedColumns =
			{
				437383, 437380, 437398, 438112, 438002, 437901, 437904, 434496, 435222, 435228,
				437164, 437259, 437553, 436880, 437706, 437366, 440223, 436685, 439861, 436324, 439979, 436706, 436385,
				437057, 436281, 440013, 436822, 436724, 436496, 440019, 436989, 434137, 434038, 426737, 426707, 426680,
				490526, 490687, 491291, 435364, 435349, 436053, 490921, 434070
			};
			foreach (int columnId in mappedColumns)
			{
				string column = StringTable.Lookup(columnId);
				tableMapping.ColumnMappings.Add(column, column);
			}
			activeConnection.TableMappings.Add(tableMapping);

			activeConnection.DeleteCommand = new OleDbCommand();
			OleDbCommand deleteCommand = activeConnection.DeleteCommand;
			deleteCommand.Connection = this.Connection;
			deleteCommand.CommandText = StringTable.Lookup(485832);
			deleteCommand.CommandType = CommandType.Text;
			AddOriginalParameter(deleteCommand, 427361, OleDbType.Integer, 437383, false);
			AddOriginalParameter(deleteCommand, 427385, OleDbType.Integer, 437380, true);
			AddOriginalParameter(deleteCommand, 427348, OleDbType.VarWChar, 437380, false);
			AddOriginalParameter(deleteCommand, 427309, OleDbType.Integer, 437398, true);
			AddOriginalParameter(deleteCommand, 427288, OleDbType.VarWChar, 437398, false);
			AddOriginalParameter(deleteCommand, 427456, OleDbType.Integer, 438112, true);
			AddOriginalParameter(deleteCommand, 427446, OleDbType.VarWChar, 438112, false);
			AddOriginalParameter(deleteCommand, 427115, OleDbType.Integer, 438002, true);
			AddOriginalParameter(deleteCommand, 427100, OleDbType.Integer, 438002, false);
			AddOriginalParameter(deleteCommand, 427011, OleDbType.Integer, 437901, true);
			AddOriginalParameter(deleteCommand, 427238, OleDbType.Integer, 437901, false);
			AddOriginalParameter(deleteCommand, 427817, OleDbType.Integer, 437904, true);
			AddOriginalParameter(deleteCommand, 427807, OleDbType.VarWChar, 437904, false);
			AddOriginalParameter(deleteCommand, 429945, OleDbType.Integer, 434496, true);
			AddOriginalParameter(deleteCommand, 429916, OleDbType.VarWChar, 434496, false);
			AddOriginalParameter(deleteCommand, 429827, OleDbType.Integer, 435222, true);
			AddOriginalParameter(deleteCommand, 430064, OleDbType.DBTimeStamp, 435222, false);
			AddOriginalParameter(deleteCommand, 430029, OleDbType.Integer, 435228, true);
			AddOriginalParameter(deleteCommand, 429979, OleDbType.DBTimeStamp, 435228, false);
			AddOriginalParameter(deleteCommand, 429683, OleDbType.Integer, 437164, true);
			AddOriginalParameter(deleteCommand, 429606, OleDbType.DBTimeStamp, 437164, false);
			AddOriginalParameter(deleteCommand, 429588, OleDbType.Integer, 436989, true);
			AddOriginalParameter(deleteCommand, 429763, OleDbType.DBTimeStamp, 436989, false);
			AddOriginalParameter(deleteCommand, 429757, OleDbType.Integer, 437259, true);
			AddOriginalParameter(deleteCommand, 426347, OleDbType.Integer, 437259, false);
			AddOriginalParameter(deleteCommand, 426485, OleDbType.Integer, 437553, true);
			AddOriginalParameter(deleteCommand, 433138, OleDbType.VarWChar, 437553, false);
			AddOriginalParameter(deleteCommand, 433062, OleDbType.Integer, 436880, true);
			AddOriginalParameter(deleteCommand, 433080, OleDbType.VarWChar, 436880, false);
			AddOriginalParameter(deleteCommand, 432751, OleDbType.Integer, 437706, true);
			AddOriginalParameter(deleteCommand, 432729, OleDbType.DBTimeStamp, 437706, false);
			AddOriginalParameter(deleteCommand, 432640, OleDbType.Integer, 436822, true);
			AddOriginalParameter(deleteCommand, 432884, OleDbType.Boolean, 436822, false);
			AddOriginalParameter(deleteCommand, 432863, OleDbType.Integer, 437366, true);
			AddOriginalParameter(deleteCommand, 432809, OleDbType.Boolean, 437366, false);
			AddOriginalParameter(deleteCommand, 432769, OleDbType.Integer, 440223, true);
			AddOriginalParameter(deleteCommand, 433475, OleDbType.Integer, 440223, false);
			AddOriginalParameter(deleteCommand, 433456, OleDbType.Integer, 436685, true);
			AddOriginalParameter(deleteCommand, 433427, OleDbType.DBTimeStamp, 436685, false);
			AddOriginalParameter(deleteCommand, 488433, OleDbType.Integer, 439861, true);
			AddOriginalParameter(deleteCommand, 488036, OleDbType.Integer, 439861, false);
			AddOriginalParameter(deleteCommand, 488063, OleDbType.Integer, 436324, true);
			AddOriginalParameter(deleteCommand, 488022, OleDbType.Integer, 436324, false);
			AddOriginalParameter(deleteCommand, 487950, OleDbType.Integer, 439979, true);
			AddOriginalParameter(deleteCommand, 489589, OleDbType.VarWChar, 439979, false);
			AddOriginalParameter(deleteCommand, 489535, OleDbType.Integer, 436706, true);
			AddOriginalParameter(deleteCommand, 489721, OleDbType.VarWChar, 436706, false);
			AddOriginalParameter(deleteCommand, 489682, OleDbType.Integer, 436385, true);
			AddOriginalParameter(deleteCommand, 489634, OleDbType.Boolean, 436385, false);
			AddOriginalParameter(deleteCommand, 489648, OleDbType.Integer, 436281, true);
			AddOriginalParameter(deleteCommand, 489613, OleDbType.VarWChar, 436281, false);
			AddOriginalParameter(deleteCommand, 489624, OleDbType.Integer, 440013, true);
			AddOriginalParameter(deleteCommand, 433653, OleDbType.VarWChar, 440013, false);
			AddOriginalParameter(deleteCommand, 433618, OleDbType.Integer, 436724, true);
			AddOriginalParameter(deleteCommand, 433588, OleDbType.DBTimeStamp, 436724, false);
			AddOriginalParameter(deleteCommand, 433556, OleDbType.Integer, 436496, true);
			AddOriginalParameter(deleteCommand, 433222, OleDbType.Integer, 436496, false);
			AddOriginalParameter(deleteCommand, 433197, OleDbType.Integer, 440019, true);
			AddOriginalParameter(deleteCommand, 433354, OleDbType.VarWChar, 440019, false);
			AddOriginalParameter(deleteCommand, 433293, OleDbType.Integer, 434038, true);
			AddOriginalParameter(deleteCommand, 433970, OleDbType.VarWChar, 434038, false);
			AddOriginalParameter(deleteCommand, 434157, OleDbType.Integer, 434137, true);
			AddOriginalParameter(deleteCommand, 434094, OleDbType.VarWChar, 434137, false);
			AddOriginalParameter(deleteCommand, 434106, OleDbType.Integer, 434070, true);
			AddOriginalParameter(deleteCommand, 433773, OleDbType.BigInt, 434070, false);
			AddOriginalParameter(deleteCommand, 484697, OleDbType.Integer, 426707, true);
			AddOriginalParameter(deleteCommand, 484669, OleDbType.Integer, 426707, false);
			AddOriginalParameter(deleteCommand, 484639, OleDbType.Integer, 490921, true);
			AddOriginalParameter(deleteCommand, 484844, OleDbType.BigInt, 490921, false);
			AddOriginalParameter(deleteCommand, 484807, OleDbType.Integer, 426680, true);
			AddOriginalParameter(deleteCommand, 484819, OleDbType.Integer, 426680, false);
			AddOriginalParameter(deleteCommand, 484781, OleDbType.Integer, 490526, true);
			AddOriginalParameter(deleteCommand, 484797, OleDbType.VarWChar, 490526, false);
			AddOriginalParameter(deleteCommand, 484747, OleDbType.Integer, 490687, true);
			AddOriginalParameter(deleteCommand, 484762, OleDbType.VarWChar, 490687, false);
			AddOriginalParameter(deleteCommand, 484471, OleDbType.Integer, 491291, true);
			AddOriginalParameter(deleteCommand, 484387, OleDbType.Integer, 491291, false);
			AddOriginalParameter(deleteCommand, 484410, OleDbType.Integer, 435364, true);
			AddOriginalParameter(deleteCommand, 435396, OleDbType.Integer, 435364, false);
			AddOriginalParameter(deleteCommand, 435389, OleDbType.Integer, 435349, true);
			AddOriginalParameter(deleteCommand, 436070, OleDbType.Integer, 435349, false);
			AddOriginalParameter(deleteCommand, 436094, OleDbType.Integer, 436053, true);
			AddOriginalParameter(deleteCommand, 436011, OleDbType.DBTimeStamp, 436053, false);

			activeConnection.InsertCommand = new OleDbCommand();
			OleDbCommand insertCommand = activeConnection.InsertCommand;
			insertCommand.Connection = this.Connection;
			insertCommand.CommandText = StringTable.Lookup(436104);
			insertCommand.CommandType = CommandType.Text;
			AddCurrentParameter(insertCommand, 437380, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 437398, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 438112, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 438002, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 437901, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 437904, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 434496, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 435222, OleDbType.Date);
			AddCurrentParameter(insertCommand, 435228, OleDbType.Date);
			AddCurrentParameter(insertCommand, 437164, OleDbType.Date);
			AddCurrentParameter(insertCommand, 436989, OleDbType.Date);
			AddCurrentParameter(insertCommand, 437259, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 437553, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 436880, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 437706, OleDbType.Date);
			AddCurrentParameter(insertCommand, 436822, OleDbType.Boolean);
			AddCurrentParameter(insertCommand, 437366, OleDbType.Boolean);
			AddCurrentParameter(insertCommand, 440223, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 436685, OleDbType.Date);
			AddCurrentParameter(insertCommand, 439861, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 436324, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 439979, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 436706, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 436385, OleDbType.Boolean);
			AddCurrentParameter(insertCommand, 437057, OleDbType.LongVarWChar);
			AddCurrentParameter(insertCommand, 436281, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 440013, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 436724, OleDbType.Date);
			AddCurrentParameter(insertCommand, 436496, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 440019, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 434038, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 434137, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 426737, OleDbType.LongVarWChar);
			AddCurrentParameter(insertCommand, 434070, OleDbType.BigInt);
			AddCurrentParameter(insertCommand, 426707, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 490921, OleDbType.BigInt);
			AddCurrentParameter(insertCommand, 426680, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 490526, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 490687, OleDbType.VarWChar);
			AddCurrentParameter(insertCommand, 491291, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 435364, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 435349, OleDbType.Integer);
			AddCurrentParameter(insertCommand, 436053, OleDbType.Date);

			activeConnection.UpdateCommand = new OleDbCommand();
			OleDbCommand updateCommand = activeConnection.UpdateCommand;
			updateCommand.Connection = this.Connection;
			updateCommand.CommandText = StringTable.Lookup(433735);
			updateCommand.CommandType = CommandType.Text;
			AddCurrentParameter(updateCommand, 437380, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 437398, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 438112, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 438002, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 437901, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 437904, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 434496, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 435222, OleDbType.Date);
			AddCurrentParameter(updateCommand, 435228, OleDbType.Date);
			AddCurrentParameter(updateCommand, 437164, OleDbType.Date);
			AddCurrentParameter(updateCommand, 436989, OleDbType.Date);
			AddCurrentParameter(updateCommand, 437259, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 437553, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 436880, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 437706, OleDbType.Date);
			AddCurrentParameter(updateCommand, 436822, OleDbType.Boolean);
			AddCurrentParameter(updateCommand, 437366, OleDbType.Boolean);
			AddCurrentParameter(updateCommand, 440223, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 436685, OleDbType.DBTimeStamp);
			AddCurrentParameter(updateCommand, 439861, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 436324, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 439979, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 436706, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 436385, OleDbType.Boolean);
			AddCurrentParameter(updateCommand, 437057, OleDbType.LongVarWChar);
			AddCurrentParameter(updateCommand, 436281, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 440013, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 436724, OleDbType.Date);
			AddCurrentParameter(updateCommand, 436496, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 440019, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 434038, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 434137, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 426737, OleDbType.LongVarWChar);
			AddCurrentParameter(updateCommand, 434070, OleDbType.BigInt);
			AddCurrentParameter(updateCommand, 426707, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 490921, OleDbType.BigInt);
			AddCurrentParameter(updateCommand, 426680, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 490526, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 490687, OleDbType.VarWChar);
			AddCurrentParameter(updateCommand, 491291, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 435364, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 435349, OleDbType.Integer);
			AddCurrentParameter(updateCommand, 436053, OleDbType.DBTimeStamp);
			AddOriginalParameter(updateCommand, 427361, OleDbType.Integer, 437383, false);
			AddOriginalParameter(updateCommand, 427385, OleDbType.Integer, 437380, true);
			AddOriginalParameter(updateCommand, 427348, OleDbType.VarWChar, 437380, false);
			AddOriginalParameter(updateCommand, 427309, OleDbType.Integer, 437398, true);
			AddOriginalParameter(updateCommand, 427288, OleDbType.VarWChar, 437398, false);
			AddOriginalParameter(updateCommand, 427456, OleDbType.Integer, 438112, true);
			AddOriginalParameter(updateCommand, 427446, OleDbType.VarWChar, 438112, false);
			AddOriginalParameter(updateCommand, 427115, OleDbType.Integer, 438002, true);
			AddOriginalParameter(updateCommand, 427100, OleDbType.Integer, 438002, false);
			AddOriginalParameter(updateCommand, 427011, OleDbType.Integer, 437901, true);
			AddOriginalParameter(updateCommand, 427238, OleDbType.Integer, 437901, false);
			AddOriginalParameter(updateCommand, 427817, OleDbType.Integer, 437904, true);
			AddOriginalParameter(updateCommand, 427807, OleDbType.VarWChar, 437904, false);
			AddOriginalParameter(updateCommand, 429945, OleDbType.Integer, 434496, true);
			AddOriginalParameter(updateCommand, 429916, OleDbType.VarWChar, 434496, false);
			AddOriginalParameter(updateCommand, 429827, OleDbType.Integer, 435222, true);
			AddOriginalParameter(updateCommand, 430064, OleDbType.Date, 435222, false);
			AddOriginalParameter(updateCommand, 430029, OleDbType.Integer, 435228, true);
			AddOriginalParameter(updateCommand, 429979, OleDbType.Date, 435228, false);
			AddOriginalParameter(updateCommand, 429683, OleDbType.Integer, 437164, true);
			AddOriginalParameter(updateCommand, 429606, OleDbType.Date, 437164, false);
			AddOriginalParameter(updateCommand, 429588, OleDbType.Integer, 436989, true);
			AddOriginalParameter(updateCommand, 429763, OleDbType.Date, 436989, false);
			AddOriginalParameter(updateCommand, 429757, OleDbType.Integer, 437259, true);
			AddOriginalParameter(updateCommand, 426347, OleDbType.Integer, 437259, false);
			AddOriginalParameter(updateCommand, 426485, OleDbType.Integer, 437553, true);
			AddOriginalParameter(updateCommand, 433138, OleDbType.VarWChar, 437553, false);
			AddOriginalParameter(updateCommand, 433062, OleDbType.Integer, 436880, true);
			AddOriginalParameter(updateCommand, 433080, OleDbType.VarWChar, 436880, false);
			AddOriginalParameter(updateCommand, 432751, OleDbType.Integer, 437706, true);
			AddOriginalParameter(updateCommand, 432729, OleDbType.Date, 437706, false);
			AddOriginalParameter(updateCommand, 432640, OleDbType.Integer, 436822, true);
			AddOriginalParameter(updateCommand, 432884, OleDbType.Boolean, 436822, false);
			AddOriginalParameter(updateCommand, 432863, OleDbType.Integer, 437366, true);
			AddOriginalParameter(updateCommand, 432809, OleDbType.Boolean, 437366, false);
			AddOriginalParameter(updateCommand, 432769, OleDbType.Integer, 440223, true);
			AddOriginalParameter(updateCommand, 433475, OleDbType.Integer, 440223, false);
			AddOriginalParameter(updateCommand, 433456, OleDbType.Integer, 436685, true);
			AddOriginalParameter(updateCommand, 433427, OleDbType.Date, 436685, false);
			AddOriginalParameter(updateCommand, 488433, OleDbType.Integer, 439861, true);
			AddOriginalParameter(updateCommand, 488036, OleDbType.Integer, 439861, false);
			AddOriginalParameter(updateCommand, 488063, OleDbType.Integer, 436324, true);
			AddOriginalParameter(updateCommand, 488022, OleDbType.Integer, 436324, false);
			AddOriginalParameter(updateCommand, 487950, OleDbType.Integer, 439979, true);
			AddOriginalParameter(updateCommand, 489589, OleDbType.VarWChar, 439979, false);
			AddOriginalParameter(updateCommand, 489535, OleDbType.Integer, 436706, true);
			AddOriginalParameter(updateCommand, 489721, OleDbType.VarWChar, 436706, false);
			AddOriginalParameter(updateCommand, 489682, OleDbType.Integer, 436385, true);
			AddOriginalParameter(updateCommand, 489634, OleDbType.Boolean, 436385, false);
			AddOriginalParameter(updateCommand, 489648, OleDbType.Integer, 436281, true);
			AddOriginalParameter(updateCommand, 489613, OleDbType.VarWChar, 436281, false);
			AddOriginalParameter(updateCommand, 489624, OleDbType.Integer, 440013, true);
			AddOriginalParameter(updateCommand, 433653, OleDbType.VarWChar, 440013, false);
			AddOriginalParameter(updateCommand, 433618, OleDbType.Integer, 436724, true);
			AddOriginalParameter(updateCommand, 433588, OleDbType.Date, 436724, false);
			AddOriginalParameter(updateCommand, 433556, OleDbType.Integer, 436496, true);
			AddOriginalParameter(updateCommand, 433222, OleDbType.Integer, 436496, false);
			AddOriginalParameter(updateCommand, 433197, OleDbType.Integer, 440019, true);
			AddOriginalParameter(updateCommand, 433354, OleDbType.VarWChar, 440019, false);
			AddOriginalParameter(updateCommand, 433293, OleDbType.Integer, 434038, true);
			AddOriginalParameter(updateCommand, 433970, OleDbType.VarWChar, 434038, false);
			AddOriginalParameter(updateCommand, 434157, OleDbType.Integer, 434137, true);
			AddOriginalParameter(updateCommand, 434094, OleDbType.VarWChar, 434137, false);
			AddOriginalParameter(updateCommand, 434106, OleDbType.Integer, 434070, true);
			AddOriginalParameter(updateCommand, 433773, OleDbType.BigInt, 434070, false);
			AddOriginalParameter(updateCommand, 484697, OleDbType.Integer, 426707, true);
			AddOriginalParameter(updateCommand, 484669, OleDbType.Integer, 426707, false);
			AddOriginalParameter(updateCommand, 484639, OleDbType.Integer, 490921, true);
			AddOriginalParameter(updateCommand, 484844, OleDbType.BigInt, 490921, false);
			AddOriginalParameter(updateCommand, 484807, OleDbType.Integer, 426680, true);
			AddOriginalParameter(updateCommand, 484819, OleDbType.Integer, 426680, false);
			AddOriginalParameter(updateCommand, 484781, OleDbType.Integer, 490526, true);
			AddOriginalParameter(updateCommand, 484797, OleDbType.VarWChar, 490526, false);
			AddOriginalParameter(updateCommand, 484747, OleDbType.Integer, 490687, true);
			AddOriginalParameter(updateCommand, 484762, OleDbType.VarWChar, 490687, false);
			AddOriginalParameter(updateCommand, 484471, OleDbType.Integer, 491291, true);
			AddOriginalParameter(updateCommand, 484387, OleDbType.Integer, 491291, false);
			AddOriginalParameter(updateCommand, 484410, OleDbType.Integer, 435364, true);
			AddOriginalParameter(updateCommand, 435396, OleDbType.Integer, 435364, false);
			AddOriginalParameter(updateCommand, 435389, OleDbType.Integer, 435349, true);
			AddOriginalParameter(updateCommand, 436070, OleDbType.Integer, 435349, false);
			AddOriginalParameter(updateCommand, 436094, OleDbType.Integer, 436053, true);
			AddOriginalParameter(updateCommand, 436011, OleDbType.Date, 436053, false);
		}

		private static void AddCurrentParameter(OleDbCommand command, int columnId, OleDbType type)
		{
			string column = StringTable.Lookup(columnId);
			command.Parameters.Add(new OleDbParameter(column, type, 0, ParameterDirection.Input, 0, 0, column, DataRowVersion.Current, false, null));
		}

		private static void AddOriginalParameter(OleDbCommand command, int nameId, OleDbType type, int columnId, bool sourceColumnNullMapping)
		{
			command.Parameters.Add(new OleDbParameter(StringTable.Lookup(nameId), type, 0, ParameterDirection.Input, 0, 0, StringTable.Lookup(columnId), DataRowVersion.Original, sourceColumnNullMapping, null));
		}
	}
}
