using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace CalneLio.AffiliatesDsTableAdapters
{
	public partial class AffiliatesTableAdapter
	{
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitializeCommands()
		{
			this._adapter = new OleDbDataAdapter();

			DataTableMapping tableMapping = new DataTableMapping();
			tableMapping.SourceTable = StringTable.Lookup(373229);
			tableMapping.DataSetTable = StringTable.Lookup(373206);
			MapColumn(tableMapping, 336306);
			MapColumn(tableMapping, 335987);
			MapColumn(tableMapping, 335955);
			MapColumn(tableMapping, 336011);
			MapColumn(tableMapping, 336752);
			MapColumn(tableMapping, 337746);
			MapColumn(tableMapping, 337693);
			MapColumn(tableMapping, 337903);
			MapColumn(tableMapping, 358049);
			MapColumn(tableMapping, 352337);
			MapColumn(tableMapping, 353095);
			MapColumn(tableMapping, 353067);
			MapColumn(tableMapping, 351702);
			MapColumn(tableMapping, 336331);
			MapColumn(tableMapping, 336172);
			MapColumn(tableMapping, 342183);
			MapColumn(tableMapping, 342148);
			MapColumn(tableMapping, 351664);
			MapColumn(tableMapping, 351617);
			MapColumn(tableMapping, 351359);
			MapColumn(tableMapping, 351299);
			MapColumn(tableMapping, 351473);
			MapColumn(tableMapping, 348684);
			MapColumn(tableMapping, 349080);
			MapColumn(tableMapping, 348795);
			MapColumn(tableMapping, 348922);
			MapColumn(tableMapping, 342139);
			MapColumn(tableMapping, 329738);
			MapColumn(tableMapping, 329958);
			MapColumn(tableMapping, 342043);
			MapColumn(tableMapping, 342995);
			MapColumn(tableMapping, 340304);
			MapColumn(tableMapping, 340272);
			this._adapter.TableMappings.Add(tableMapping);

			// Delete command
			this._adapter.DeleteCommand = new OleDbCommand();
			OleDbCommand deleteCommand = this._adapter.DeleteCommand;
			deleteCommand.Connection = this.Connection;
			deleteCommand.CommandText = StringTable.Lookup(366923);
			deleteCommand.CommandType = CommandType.Text;
			AddOriginal(deleteCommand, 381081, OleDbType.VarWChar, 336306, false);
			AddOriginal(deleteCommand, 381688, OleDbType.Integer, 335987, true);
			AddOriginal(deleteCommand, 381603, OleDbType.VarWChar, 335987, false);
			AddOriginal(deleteCommand, 382262, OleDbType.Integer, 336011, true);
			AddOriginal(deleteCommand, 382365, OleDbType.Boolean, 336011, false);
			AddOriginal(deleteCommand, 382506, OleDbType.Integer, 336752, true);
			AddOriginal(deleteCommand, 382689, OleDbType.Boolean, 336752, false);
			AddOriginal(deleteCommand, 382681, OleDbType.Integer, 337746, true);
			AddOriginal(deleteCommand, 382620, OleDbType.Boolean, 337746, false);
			AddOriginal(deleteCommand, 378149, OleDbType.Integer, 337693, true);
			AddOriginal(deleteCommand, 378574, OleDbType.Boolean, 337693, false);
			AddOriginal(deleteCommand, 375229, OleDbType.Integer, 337903, true);
			AddOriginal(deleteCommand, 374901, OleDbType.Boolean, 337903, false);
			AddOriginal(deleteCommand, 357892, OleDbType.Integer, 358049, true);
			AddOriginal(deleteCommand, 358078, OleDbType.Boolean, 358049, false);
			AddOriginal(deleteCommand, 352474, OleDbType.Integer, 352337, true);
			AddOriginal(deleteCommand, 355860, OleDbType.Boolean, 352337, false);
			AddOriginal(deleteCommand, 352394, OleDbType.Integer, 353095, true);
			AddOriginal(deleteCommand, 351578, OleDbType.Boolean, 353095, false);
			AddOriginal(deleteCommand, 351501, OleDbType.Integer, 353067, true);
			AddOriginal(deleteCommand, 353097, OleDbType.Boolean, 353067, false);
			AddOriginal(deleteCommand, 351713, OleDbType.Integer, 351702, true);
			AddOriginal(deleteCommand, 384690, OleDbType.Boolean, 351702, false);
			AddOriginal(deleteCommand, 373488, OleDbType.Integer, 336331, true);
			AddOriginal(deleteCommand, 374302, OleDbType.Boolean, 336331, false);
			AddOriginal(deleteCommand, 369049, OleDbType.Integer, 336172, true);
			AddOriginal(deleteCommand, 368726, OleDbType.Boolean, 336172, false);
			AddOriginal(deleteCommand, 368644, OleDbType.Integer, 342183, true);
			AddOriginal(deleteCommand, 368846, OleDbType.Boolean, 342183, false);
			AddOriginal(deleteCommand, 370387, OleDbType.Integer, 342148, true);
			AddOriginal(deleteCommand, 370326, OleDbType.Boolean, 342148, false);
			AddOriginal(deleteCommand, 366130, OleDbType.Integer, 351664, true);
			AddOriginal(deleteCommand, 387871, OleDbType.Boolean, 351664, false);
			AddOriginal(deleteCommand, 388089, OleDbType.Integer, 351617, true);
			AddOriginal(deleteCommand, 385165, OleDbType.Boolean, 351617, false);
			AddOriginal(deleteCommand, 385908, OleDbType.Integer, 351359, true);
			AddOriginal(deleteCommand, 385872, OleDbType.Boolean, 351359, false);
			AddOriginal(deleteCommand, 385987, OleDbType.Integer, 349080, true);
			AddOriginal(deleteCommand, 385961, OleDbType.Boolean, 349080, false);
			AddOriginal(deleteCommand, 385644, OleDbType.Integer, 348795, true);
			AddOriginal(deleteCommand, 348876, OleDbType.Boolean, 348795, false);
			AddOriginal(deleteCommand, 349845, OleDbType.Integer, 348684, true);
			AddOriginal(deleteCommand, 342334, OleDbType.Boolean, 348684, false);
			AddOriginal(deleteCommand, 342500, OleDbType.Integer, 348922, true);
			AddOriginal(deleteCommand, 342527, OleDbType.DBTimeStamp, 348922, false);
			AddOriginal(deleteCommand, 342422, OleDbType.Integer, 342139, true);
			AddOriginal(deleteCommand, 342101, OleDbType.Integer, 342139, false);
			AddOriginal(deleteCommand, 342066, OleDbType.Integer, 342043, true);
			AddOriginal(deleteCommand, 342260, OleDbType.Boolean, 342043, false);
			AddOriginal(deleteCommand, 330746, OleDbType.Integer, 342995, true);
			AddOriginal(deleteCommand, 329405, OleDbType.Boolean, 342995, false);
			AddOriginal(deleteCommand, 391543, OleDbType.Integer, 340304, true);
			AddOriginal(deleteCommand, 391313, OleDbType.Boolean, 340304, false);
			AddOriginal(deleteCommand, 391940, OleDbType.Integer, 340272, true);
			AddOriginal(deleteCommand, 390767, OleDbType.Boolean, 340272, false);

			// Insert command
			this._adapter.InsertCommand = new OleDbCommand();
			OleDbCommand insertCommand = this._adapter.InsertCommand;
			insertCommand.Connection = this.Connection;
			insertCommand.CommandText = StringTable.Lookup(390696);
			insertCommand.CommandType = CommandType.Text;
			AddCurrent(insertCommand, 336306, OleDbType.VarWChar);
			AddCurrent(insertCommand, 335987, OleDbType.VarWChar);
			AddCurrent(insertCommand, 335955, OleDbType.LongVarWChar);
			AddCurrent(insertCommand, 336011, OleDbType.Boolean);
			AddCurrent(insertCommand, 336752, OleDbType.Boolean);
			AddCurrent(insertCommand, 337746, OleDbType.Boolean);
			AddCurrent(insertCommand, 337693, OleDbType.Boolean);
			AddCurrent(insertCommand, 337903, OleDbType.Boolean);
			AddCurrent(insertCommand, 358049, OleDbType.Boolean);
			AddCurrent(insertCommand, 352337, OleDbType.Boolean);
			AddCurrent(insertCommand, 353095, OleDbType.Boolean);
			AddCurrent(insertCommand, 353067, OleDbType.Boolean);
			AddCurrent(insertCommand, 351702, OleDbType.Boolean);
			AddCurrent(insertCommand, 336331, OleDbType.Boolean);
			AddCurrent(insertCommand, 336172, OleDbType.Boolean);
			AddCurrent(insertCommand, 342183, OleDbType.Boolean);
			AddCurrent(insertCommand, 342148, OleDbType.Boolean);
			AddCurrent(insertCommand, 351664, OleDbType.Boolean);
			AddCurrent(insertCommand, 351617, OleDbType.Boolean);
			AddCurrent(insertCommand, 351359, OleDbType.Boolean);
			AddCurrent(insertCommand, 351299, OleDbType.LongVarWChar);
			AddCurrent(insertCommand, 351473, OleDbType.LongVarWChar);
			AddCurrent(insertCommand, 349080, OleDbType.Boolean);
			AddCurrent(insertCommand, 348795, OleDbType.Boolean);
			AddCurrent(insertCommand, 348684, OleDbType.Boolean);
			AddCurrent(insertCommand, 348922, OleDbType.Date);
			AddCurrent(insertCommand, 342139, OleDbType.Integer);
			AddCurrent(insertCommand, 342043, OleDbType.Boolean);
			AddCurrent(insertCommand, 342995, OleDbType.Boolean);
			AddCurrent(insertCommand, 340304, OleDbType.Boolean);
			AddCurrent(insertCommand, 340272, OleDbType.Boolean);

			// Update command
			this._adapter.UpdateCommand = new OleDbCommand();
			OleDbCommand updateCommand = this._adapter.UpdateCommand;
			updateCommand.Connection = this.Connection;
			updateCommand.CommandText = StringTable.Lookup(340463);
			updateCommand.CommandType = CommandType.Text;
			AddCurrent(updateCommand, 336306, OleDbType.VarWChar);
			AddCurrent(updateCommand, 335987, OleDbType.VarWChar);
			AddCurrent(updateCommand, 335955, OleDbType.LongVarWChar);
			AddCurrent(updateCommand, 336011, OleDbType.Boolean);
			AddCurrent(updateCommand, 336752, OleDbType.Boolean);
			AddCurrent(updateCommand, 337746, OleDbType.Boolean);
			AddCurrent(updateCommand, 337693, OleDbType.Boolean);
			AddCurrent(updateCommand, 337903, OleDbType.Boolean);
			AddCurrent(updateCommand, 358049, OleDbType.Boolean);
			AddCurrent(updateCommand, 352337, OleDbType.Boolean);
			AddCurrent(updateCommand, 353095, OleDbType.Boolean);
			AddCurrent(updateCommand, 353067, OleDbType.Boolean);
			AddCurrent(updateCommand, 351702, OleDbType.Boolean);
			AddCurrent(updateCommand, 336331, OleDbType.Boolean);
			AddCurrent(updateCommand, 336172, OleDbType.Boolean);
			AddCurrent(updateCommand, 342183, OleDbType.Boolean);
			AddCurrent(updateCommand, 342148, OleDbType.Boolean);
			AddCurrent(updateCommand, 351664, OleDbType.Boolean);
			AddCurrent(updateCommand, 351617, OleDbType.Boolean);
			AddCurrent(updateCommand, 351359, OleDbType.Boolean);
			AddCurrent(updateCommand, 351299, OleDbType.LongVarWChar);
			AddCurrent(updateCommand, 351473, OleDbType.LongVarWChar);
			AddCurrent(updateCommand, 349080, OleDbType.Boolean);
			AddCurrent(updateCommand, 348795, OleDbType.Boolean);
			AddCurrent(updateCommand, 348684, OleDbType.Boolean);
			AddCurrent(updateCommand, 348922, OleDbType.Date);
			AddCurrent(updateCommand, 342139, OleDbType.Integer);
			AddCurrent(updateCommand, 342043, OleDbType.Boolean);
			AddCurrent(updateCommand, 342995, OleDbType.Boolean);
			AddCurrent(updateCommand, 340304, OleDbType.Boolean);
			AddCurrent(updateCommand, 340272, OleDbType.Boolean);
			AddOriginal(updateCommand, 381081, OleDbType.VarWChar, 336306, false);
			AddOriginal(updateCommand, 381688, OleDbType.Integer, 335987, true);
			AddOriginal(updateCommand, 381603, OleDbType.VarWChar, 335987, false);
			AddOriginal(updateCommand, 382262, OleDbType.Integer, 336011, true);
			AddOriginal(updateCommand, 382365, OleDbType.Boolean, 336011, false);
			AddOriginal(updateCommand, 382506, OleDbType.Integer, 336752, true);
			AddOriginal(updateCommand, 382689, OleDbType.Boolean, 336752, false);
			AddOriginal(updateCommand, 382681, OleDbType.Integer, 337746, true);
			AddOriginal(updateCommand, 382620, OleDbType.Boolean, 337746, false);
			AddOriginal(updateCommand, 378149, OleDbType.Integer, 337693, true);
			AddOriginal(updateCommand, 378574, OleDbType.Boolean, 337693, false);
			AddOriginal(updateCommand, 375229, OleDbType.Integer, 337903, true);
			AddOriginal(updateCommand, 374901, OleDbType.Boolean, 337903, false);
			AddOriginal(updateCommand, 357892, OleDbType.Integer, 358049, true);
			AddOriginal(updateCommand, 358078, OleDbType.Boolean, 358049, false);
			AddOriginal(updateCommand, 352474, OleDbType.Integer, 352337, true);
			AddOriginal(updateCommand, 355860, OleDbType.Boolean, 352337, false);
			AddOriginal(updateCommand, 352394, OleDbType.Integer, 353095, true);
			AddOriginal(updateCommand, 351578, OleDbType.Boolean, 353095, false);
			AddOriginal(updateCommand, 351501, OleDbType.Integer, 353067, true);
			AddOriginal(updateCommand, 353097, OleDbType.Boolean, 353067, false);
			AddOriginal(updateCommand, 351713, OleDbType.Integer, 351702, true);
			AddOriginal(updateCommand, 384690, OleDbType.Boolean, 351702, false);
			AddOriginal(updateCommand, 373488, OleDbType.Integer, 336331, true);
			AddOriginal(updateCommand, 374302, OleDbType.Boolean, 336331, false);
			AddOriginal(updateCommand, 369049, OleDbType.Integer, 336172, true);
			AddOriginal(updateCommand, 368726, OleDbType.Boolean, 336172, false);
			AddOriginal(updateCommand, 368644, OleDbType.Integer, 342183, true);
			AddOriginal(updateCommand, 368846, OleDbType.Boolean, 342183, false);
			AddOriginal(updateCommand, 370387, OleDbType.Integer, 342148, true);
			AddOriginal(updateCommand, 370326, OleDbType.Boolean, 342148, false);
			AddOriginal(updateCommand, 366130, OleDbType.Integer, 351664, true);
			AddOriginal(updateCommand, 387871, OleDbType.Boolean, 351664, false);
			AddOriginal(updateCommand, 388089, OleDbType.Integer, 351617, true);
			AddOriginal(updateCommand, 385165, OleDbType.Boolean, 351617, false);
			AddOriginal(updateCommand, 385908, OleDbType.Integer, 351359, true);
			AddOriginal(updateCommand, 385872, OleDbType.Boolean, 351359, false);
			AddOriginal(updateCommand, 385987, OleDbType.Integer, 349080, true);
			AddOriginal(updateCommand, 385961, OleDbType.Boolean, 349080, false);
			AddOriginal(updateCommand, 385644, OleDbType.Integer, 348795, true);
			AddOriginal(updateCommand, 348876, OleDbType.Boolean, 348795, false);
			AddOriginal(updateCommand, 349845, OleDbType.Integer, 348684, true);
			AddOriginal(updateCommand, 342334, OleDbType.Boolean, 348684, false);
			AddOriginal(updateCommand, 342500, OleDbType.Integer, 348922, true);
			AddOriginal(updateCommand, 342527, OleDbType.DBTimeStamp, 348922, false);
			AddOriginal(updateCommand, 342422, OleDbType.Integer, 342139, true);
			AddOriginal(updateCommand, 342101, OleDbType.Integer, 342139, false);
			AddOriginal(updateCommand, 342066, OleDbType.Integer, 342043, true);
			AddOriginal(updateCommand, 342260, OleDbType.Boolean, 342043, false);
			AddOriginal(updateCommand, 330746, OleDbType.Integer, 342995, true);
			AddOriginal(updateCommand, 329405, OleDbType.Boolean, 342995, false);
			AddOriginal(updateCommand, 391543, OleDbType.Integer, 340304, true);
			AddOriginal(updateCommand, 391313, OleDbType.Boolean, 340304, false);
			AddOriginal(updateCommand, 391940, OleDbType.Integer, 340272, true);
			AddOriginal(updateCommand, 390767, OleDbType.Boolean, 340272, false);

			void MapColumn(DataTableMapping mapping, int columnId)
			{
				string column = StringTable.Lookup(columnId);
				mapping.ColumnMappings.Add(column, column);
			}

			void AddCurrent(OleDbCommand command, int columnId, OleDbType type)
			{
				string column = StringTable.Lookup(columnId);
				command.Parameters.Add(new OleDbParameter(column, type, 0, ParameterDirection.Input, 0, 0, column, DataRowVersion.Current, false, null));
			}

			void AddOriginal(OleDbCommand command, int nameId, OleDbType type, int columnId, bool sourceColumnNullMapping)
			{
				command.Parameters.Add(new OleDbParameter(StringTable.Lookup(nameId), type, 0, ParameterDirection.Input, 0, 0, StringTable.Lookup(columnId), DataRowVersion.Original, sourceColumnNullMapping, null));
			}
		}
	}
}
