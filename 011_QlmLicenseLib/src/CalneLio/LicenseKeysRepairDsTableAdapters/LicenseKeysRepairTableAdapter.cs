using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace CalneLio.LicenseKeysRepairDsTableAdapters
{
    public partial class LicenseKeysRepairTableAdapter : System.ComponentModel.Component
    {
        private static readonly int[] MappedColumnIds = new int[]
        {
            357136, 313175, 313120, 313103, 313328, 313306, 313273, 309889, 310653, 308827,
            270497, 269544, 269509, 269529, 269501, 270176, 270144, 270127, 270093, 270335,
            270246, 270249, 269932, 262698, 326201, 326373, 326965, 327149, 327124, 321815,
            322034, 321952, 321927, 322689, 279852, 280141, 280536, 280432, 280458, 270590,
            323146, 318064, 280351, 323527
        };

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitializeAdapterCommands()
        {
            this._adapter = new OleDbDataAdapter();

            // map every column of the table onto the column of the same name
            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = StringTable.Lookup(356499);
            tableMapping.DataSetTable = StringTable.Lookup(357153);
            foreach (int columnId in MappedColumnIds)
            {
                tableMapping.ColumnMappings.Add(StringTable.Lookup(columnId), StringTable.Lookup(columnId));
            }
            this._adapter.TableMappings.Add(tableMapping);

            // delete: matches the row on its original values
            OleDbCommand deleteCommand = new OleDbCommand();
            this._adapter.DeleteCommand = deleteCommand;
            deleteCommand.Connection = this.Connection;
            deleteCommand.CommandText = StringTable.Lookup(334442);
            deleteCommand.CommandType = CommandType.Text;
            AddOriginalParameters(deleteCommand);

            // insert: takes the current values
            OleDbCommand insertCommand = new OleDbCommand();
            this._adapter.InsertCommand = insertCommand;
            insertCommand.Connection = this.Connection;
            insertCommand.CommandText = StringTable.Lookup(304378);
            insertCommand.CommandType = CommandType.Text;
            AddCurrentParameters(insertCommand);

            // update: sets the current values where the original values still match
            OleDbCommand updateCommand = new OleDbCommand();
            this._adapter.UpdateCommand = updateCommand;
            updateCommand.Connection = this.Connection;
            updateCommand.CommandText = StringTable.Lookup(317178);
            updateCommand.CommandType = CommandType.Text;
            AddCurrentParameters(updateCommand);
            AddOriginalParameters(updateCommand);
        }

        private static void AddParameter(OleDbCommand command, int nameId, OleDbType type, int sourceColumnId, DataRowVersion version, bool sourceColumnNullMapping)
        {
            command.Parameters.Add(new OleDbParameter(StringTable.Lookup(nameId), type, 0, ParameterDirection.Input, 0, 0, StringTable.Lookup(sourceColumnId), version, sourceColumnNullMapping, null));
        }

        private static void AddCurrentParameter(OleDbCommand command, int columnId, OleDbType type)
        {
            AddParameter(command, columnId, type, columnId, DataRowVersion.Current, false);
        }

        private static void AddOriginalParameter(OleDbCommand command, int nameId, OleDbType type, int sourceColumnId, bool sourceColumnNullMapping)
        {
            AddParameter(command, nameId, type, sourceColumnId, DataRowVersion.Original, sourceColumnNullMapping);
        }

        private static void AddCurrentParameters(OleDbCommand command)
        {
            AddCurrentParameter(command, 313175, OleDbType.VarWChar);
            AddCurrentParameter(command, 313120, OleDbType.VarWChar);
            AddCurrentParameter(command, 313103, OleDbType.VarWChar);
            AddCurrentParameter(command, 313328, OleDbType.Integer);
            AddCurrentParameter(command, 313306, OleDbType.Integer);
            AddCurrentParameter(command, 313273, OleDbType.VarWChar);
            AddCurrentParameter(command, 309889, OleDbType.VarWChar);
            AddCurrentParameter(command, 310653, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 308827, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 270497, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 322034, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 269544, OleDbType.Integer);
            AddCurrentParameter(command, 269509, OleDbType.VarWChar);
            AddCurrentParameter(command, 269529, OleDbType.VarWChar);
            AddCurrentParameter(command, 269501, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 326965, OleDbType.Boolean);
            AddCurrentParameter(command, 270176, OleDbType.Boolean);
            AddCurrentParameter(command, 270144, OleDbType.Integer);
            AddCurrentParameter(command, 270127, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 270093, OleDbType.Integer);
            AddCurrentParameter(command, 270335, OleDbType.Integer);
            AddCurrentParameter(command, 270246, OleDbType.VarWChar);
            AddCurrentParameter(command, 270249, OleDbType.VarWChar);
            AddCurrentParameter(command, 269932, OleDbType.Boolean);
            AddCurrentParameter(command, 262698, OleDbType.LongVarWChar);
            AddCurrentParameter(command, 326201, OleDbType.VarWChar);
            AddCurrentParameter(command, 326373, OleDbType.VarWChar);
            AddCurrentParameter(command, 327149, OleDbType.DBTimeStamp);
            AddCurrentParameter(command, 327124, OleDbType.Integer);
            AddCurrentParameter(command, 321815, OleDbType.VarWChar);
            AddCurrentParameter(command, 321927, OleDbType.VarWChar);
            AddCurrentParameter(command, 321952, OleDbType.VarWChar);
            AddCurrentParameter(command, 322689, OleDbType.LongVarWChar);
            AddCurrentParameter(command, 323527, OleDbType.BigInt);
            AddCurrentParameter(command, 279852, OleDbType.Integer);
            AddCurrentParameter(command, 280351, OleDbType.BigInt);
            AddCurrentParameter(command, 280141, OleDbType.Integer);
            AddCurrentParameter(command, 280536, OleDbType.VarWChar);
            AddCurrentParameter(command, 280432, OleDbType.VarWChar);
            AddCurrentParameter(command, 280458, OleDbType.Integer);
            AddCurrentParameter(command, 270590, OleDbType.Integer);
            AddCurrentParameter(command, 323146, OleDbType.Integer);
            AddCurrentParameter(command, 318064, OleDbType.DBTimeStamp);
        }

        private static void AddOriginalParameters(OleDbCommand command)
        {
            AddOriginalParameter(command, 347940, OleDbType.Integer, 357136, false);
            AddOriginalParameter(command, 347935, OleDbType.Integer, 313175, true);
            AddOriginalParameter(command, 344332, OleDbType.VarWChar, 313175, false);
            AddOriginalParameter(command, 344964, OleDbType.Integer, 313120, true);
            AddOriginalParameter(command, 344977, OleDbType.VarWChar, 313120, false);
            AddOriginalParameter(command, 351329, OleDbType.Integer, 313103, true);
            AddOriginalParameter(command, 351306, OleDbType.VarWChar, 313103, false);
            AddOriginalParameter(command, 351451, OleDbType.Integer, 313328, true);
            AddOriginalParameter(command, 351423, OleDbType.Integer, 313328, false);
            AddOriginalParameter(command, 351850, OleDbType.Integer, 313306, true);
            AddOriginalParameter(command, 351794, OleDbType.Integer, 313306, false);
            AddOriginalParameter(command, 348500, OleDbType.Integer, 313273, true);
            AddOriginalParameter(command, 348549, OleDbType.VarWChar, 313273, false);
            AddOriginalParameter(command, 301046, OleDbType.Integer, 309889, true);
            AddOriginalParameter(command, 301017, OleDbType.VarWChar, 309889, false);
            AddOriginalParameter(command, 300957, OleDbType.Integer, 310653, true);
            AddOriginalParameter(command, 300634, OleDbType.DBTimeStamp, 310653, false);
            AddOriginalParameter(command, 300705, OleDbType.Integer, 308827, true);
            AddOriginalParameter(command, 300731, OleDbType.DBTimeStamp, 308827, false);
            AddOriginalParameter(command, 300691, OleDbType.Integer, 270497, true);
            AddOriginalParameter(command, 297323, OleDbType.DBTimeStamp, 270497, false);
            AddOriginalParameter(command, 297281, OleDbType.Integer, 322034, true);
            AddOriginalParameter(command, 297269, OleDbType.DBTimeStamp, 322034, false);
            AddOriginalParameter(command, 359174, OleDbType.Integer, 269544, true);
            AddOriginalParameter(command, 359415, OleDbType.Integer, 269544, false);
            AddOriginalParameter(command, 358945, OleDbType.Integer, 269509, true);
            AddOriginalParameter(command, 353043, OleDbType.VarWChar, 269509, false);
            AddOriginalParameter(command, 353229, OleDbType.Integer, 269529, true);
            AddOriginalParameter(command, 352967, OleDbType.VarWChar, 269529, false);
            AddOriginalParameter(command, 352935, OleDbType.Integer, 269501, true);
            AddOriginalParameter(command, 353649, OleDbType.DBTimeStamp, 269501, false);
            AddOriginalParameter(command, 353545, OleDbType.Integer, 326965, true);
            AddOriginalParameter(command, 350526, OleDbType.Boolean, 326965, false);
            AddOriginalParameter(command, 350626, OleDbType.Integer, 270176, true);
            AddOriginalParameter(command, 350237, OleDbType.Boolean, 270176, false);
            AddOriginalParameter(command, 351597, OleDbType.Integer, 270144, true);
            AddOriginalParameter(command, 351539, OleDbType.Integer, 270144, false);
            AddOriginalParameter(command, 351737, OleDbType.Integer, 270127, true);
            AddOriginalParameter(command, 351653, OleDbType.DBTimeStamp, 270127, false);
            AddOriginalParameter(command, 317979, OleDbType.Integer, 270093, true);
            AddOriginalParameter(command, 318147, OleDbType.Integer, 270093, false);
            AddOriginalParameter(command, 318115, OleDbType.Integer, 270335, true);
            AddOriginalParameter(command, 318944, OleDbType.Integer, 270335, false);
            AddOriginalParameter(command, 318935, OleDbType.Integer, 270246, true);
            AddOriginalParameter(command, 318468, OleDbType.VarWChar, 270246, false);
            AddOriginalParameter(command, 318641, OleDbType.Integer, 270249, true);
            AddOriginalParameter(command, 318613, OleDbType.VarWChar, 270249, false);
            AddOriginalParameter(command, 319345, OleDbType.Integer, 269932, true);
            AddOriginalParameter(command, 319297, OleDbType.Boolean, 269932, false);
            AddOriginalParameter(command, 317036, OleDbType.Integer, 326201, true);
            AddOriginalParameter(command, 316998, OleDbType.VarWChar, 326201, false);
            AddOriginalParameter(command, 316954, OleDbType.Integer, 326373, true);
            AddOriginalParameter(command, 300466, OleDbType.VarWChar, 326373, false);
            AddOriginalParameter(command, 300434, OleDbType.Integer, 327149, true);
            AddOriginalParameter(command, 300115, OleDbType.DBTimeStamp, 327149, false);
            AddOriginalParameter(command, 300047, OleDbType.Integer, 327124, true);
            AddOriginalParameter(command, 300804, OleDbType.Integer, 327124, false);
            AddOriginalParameter(command, 343224, OleDbType.Integer, 321815, true);
            AddOriginalParameter(command, 343555, OleDbType.VarWChar, 321815, false);
            AddOriginalParameter(command, 343733, OleDbType.Integer, 321927, true);
            AddOriginalParameter(command, 337244, OleDbType.VarWChar, 321927, false);
            AddOriginalParameter(command, 337345, OleDbType.Integer, 321952, true);
            AddOriginalParameter(command, 337783, OleDbType.VarWChar, 321952, false);
            AddOriginalParameter(command, 337665, OleDbType.Integer, 323527, true);
            AddOriginalParameter(command, 337914, OleDbType.BigInt, 323527, false);
            AddOriginalParameter(command, 279913, OleDbType.Integer, 279852, true);
            AddOriginalParameter(command, 280390, OleDbType.Integer, 279852, false);
            AddOriginalParameter(command, 272468, OleDbType.Integer, 280351, true);
            AddOriginalParameter(command, 280408, OleDbType.BigInt, 280351, false);
            AddOriginalParameter(command, 280183, OleDbType.Integer, 280141, true);
            AddOriginalParameter(command, 274347, OleDbType.Integer, 280141, false);
            AddOriginalParameter(command, 280520, OleDbType.Integer, 280536, true);
            AddOriginalParameter(command, 274333, OleDbType.VarWChar, 280536, false);
            AddOriginalParameter(command, 279579, OleDbType.Integer, 280432, true);
            AddOriginalParameter(command, 280474, OleDbType.VarWChar, 280432, false);
            AddOriginalParameter(command, 272417, OleDbType.Integer, 280458, true);
            AddOriginalParameter(command, 280495, OleDbType.Integer, 280458, false);
            AddOriginalParameter(command, 270349, OleDbType.Integer, 270590, true);
            AddOriginalParameter(command, 305368, OleDbType.Integer, 270590, false);
            AddOriginalParameter(command, 303431, OleDbType.Integer, 323146, true);
            AddOriginalParameter(command, 303827, OleDbType.Integer, 323146, false);
            AddOriginalParameter(command, 303754, OleDbType.Integer, 318064, true);
            AddOriginalParameter(command, 304520, OleDbType.DBTimeStamp, 318064, false);
        }
    }
}
