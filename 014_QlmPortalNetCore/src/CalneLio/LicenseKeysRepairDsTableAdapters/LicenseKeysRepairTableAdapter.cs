/*
 * Sets up an OleDb data adapter whose table mapping and delete, insert and update commands are all
 * built from numeric ids resolved through StringPool and IntPool. InitializeAdapter maps each id
 * in MappedColumnIds to a column of the same name, then creates the three commands with
 * CreateAdapterCommand. It fills their parameter collections from the two id tables through
 * AddParameter, binding current row values with AddCurrentParameters and original row values with
 * AddOriginalParameters. The update command receives both sets, current first.
 */
namespace CalneLio.LicenseKeysRepairDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysRepairTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// These are pool ids, not enum values. AddParameter passes them to IntPool.GetInt32 and
        /// casts the result to DataRowVersion, so the version a parameter reads is whatever the
        /// pool holds at 1119 or 1121.
        /// </summary>
        private const int OriginalVersionId = 1119;
        private const int CurrentVersionId = 1121;

        /// <summary>
        /// Column name ids for the table mapping. Every id here except the first, 321850, also
        /// appears in CurrentParameterIds, so insert and update never write that column. It appears
        /// only once in OriginalParameterIds, as its single unpaired entry.
        /// </summary>
        private static readonly int[] MappedColumnIds = new int[] {
            321850, 321807, 321817, 264622, 264794, 264797, 263340, 263319, 263414, 274054, 285165,
            285584, 286124, 286132, 286140, 286237, 282762, 280618, 280598, 281150, 291523, 289953,
            288121, 288087, 288430, 288505, 288291, 288319, 288366, 288376, 288676, 288651, 288741,
            366730, 368415, 368465, 364684, 364790, 364595, 364570, 364621, 364990, 365029, 364996 };

        // Column id and type id of each parameter bound to the current row values.
        private static readonly int[,] CurrentParameterIds = new int[,] {
            { 321807, 964 }, { 321817, 964 }, { 264622, 964 }, { 264794, 7 }, { 264797, 7 },
            { 263340, 964 }, { 263319, 964 }, { 263414, 50 }, { 274054, 50 }, { 285165, 50 },
            { 288676, 50 }, { 285584, 7 }, { 286124, 964 }, { 286132, 964 }, { 286140, 50 },
            { 288291, 147 }, { 286237, 147 }, { 282762, 7 }, { 280618, 50 }, { 280598, 7 },
            { 281150, 7 }, { 291523, 964 }, { 289953, 964 }, { 288121, 147 }, { 288087, 1200 },
            { 288430, 964 }, { 288505, 964 }, { 288319, 50 }, { 288366, 7 }, { 288376, 964 },
            { 288741, 964 }, { 288651, 964 }, { 366730, 1200 }, { 364996, 148 }, { 368415, 7 },
            { 365029, 148 }, { 368465, 7 }, { 364684, 964 }, { 364790, 964 }, { 364595, 7 },
            { 364570, 7 }, { 364621, 7 }, { 364990, 50 } };

        // Name id, type id, column id and null mapping id of each parameter bound to the original row values.
        private static readonly int[,] OriginalParameterIds = new int[,] {
            { 361460, 7, 321850, 0 },
            { 374996, 7, 321807, 1 }, { 374803, 964, 321807, 0 },
            { 374890, 7, 321817, 1 }, { 374905, 964, 321817, 0 },
            { 374866, 7, 264622, 1 }, { 375200, 964, 264622, 0 },
            { 375174, 7, 264794, 1 }, { 375043, 7, 264794, 0 },
            { 375146, 7, 264797, 1 }, { 375558, 7, 264797, 0 },
            { 375581, 7, 263340, 1 }, { 375677, 964, 263340, 0 },
            { 375982, 7, 263319, 1 }, { 376491, 964, 263319, 0 },
            { 369530, 7, 263414, 1 }, { 369666, 50, 263414, 0 },
            { 369771, 7, 274054, 1 }, { 369923, 50, 274054, 0 },
            { 370029, 7, 285165, 1 }, { 381113, 50, 285165, 0 },
            { 381138, 7, 288676, 1 }, { 381344, 50, 288676, 0 },
            { 381338, 7, 285584, 1 }, { 381421, 7, 285584, 0 },
            { 381294, 7, 286124, 1 }, { 381611, 964, 286124, 0 },
            { 377538, 7, 286132, 1 }, { 377779, 964, 286132, 0 },
            { 392370, 7, 286140, 1 }, { 392285, 50, 286140, 0 },
            { 392492, 7, 288291, 1 }, { 390047, 147, 288291, 0 },
            { 390086, 7, 286237, 1 }, { 389920, 147, 286237, 0 },
            { 389950, 7, 282762, 1 }, { 389904, 7, 282762, 0 },
            { 390011, 7, 280618, 1 }, { 390305, 50, 280618, 0 },
            { 390300, 7, 280598, 1 }, { 390604, 7, 280598, 0 },
            { 390436, 7, 281150, 1 }, { 390431, 7, 281150, 0 },
            { 390493, 7, 291523, 1 }, { 388939, 964, 291523, 0 },
            { 385535, 7, 289953, 1 }, { 385284, 964, 289953, 0 },
            { 385311, 7, 288121, 1 }, { 385397, 147, 288121, 0 },
            { 385800, 7, 288430, 1 }, { 386212, 964, 288430, 0 },
            { 386261, 7, 288505, 1 }, { 386101, 964, 288505, 0 },
            { 386071, 7, 288319, 1 }, { 386134, 50, 288319, 0 },
            { 386441, 7, 288366, 1 }, { 386342, 7, 288366, 0 },
            { 333188, 7, 288376, 1 }, { 333270, 964, 288376, 0 },
            { 333111, 7, 288741, 1 }, { 333157, 964, 288741, 0 },
            { 333144, 7, 288651, 1 }, { 333453, 964, 288651, 0 },
            { 340648, 7, 364996, 1 }, { 340632, 148, 364996, 0 },
            { 340682, 7, 368415, 1 }, { 338455, 7, 368415, 0 },
            { 338504, 7, 365029, 1 }, { 338861, 148, 365029, 0 },
            { 338737, 7, 368465, 1 }, { 352222, 7, 368465, 0 },
            { 348412, 7, 364684, 1 }, { 348815, 964, 364684, 0 },
            { 348788, 7, 364790, 1 }, { 349278, 964, 364790, 0 },
            { 349578, 7, 364595, 1 }, { 349472, 7, 364595, 0 },
            { 349551, 7, 364570, 1 }, { 349852, 7, 364570, 0 },
            { 349998, 7, 364621, 1 }, { 346276, 7, 364621, 0 },
            { 346198, 7, 364990, 1 }, { 346621, 50, 364990, 0 } };

        /// <summary>
        /// Replaces dataAdapter with a new instance and builds its table mapping and its delete,
        /// insert and update commands; no select command is set here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitializeAdapter() {
            this.dataAdapter = new global::System.Data.OleDb.OleDbDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = StringPool.GetString(322005);
            tableMapping.DataSetTable = StringPool.GetString(321828);
            // Each source column maps to a DataSet column with the identical name, so one pooled
            // string decides both sides of the mapping.
            foreach (int columnId in MappedColumnIds) {
                string columnName = StringPool.GetString(columnId);
                tableMapping.ColumnMappings.Add(columnName, columnName);
            }
            this.dataAdapter.TableMappings.Add(tableMapping);
            // Delete binds only original values. In OriginalParameterIds each column after the
            // first has a pair: an entry with type id 7 and null mapping id 1, then an entry with
            // the column's own type and null mapping id 0. The two columns bound with type id 1200
            // in CurrentParameterIds have no original entries.
            this.dataAdapter.DeleteCommand = this.CreateAdapterCommand(366010);
            AddOriginalParameters(this.dataAdapter.DeleteCommand);
            this.dataAdapter.InsertCommand = this.CreateAdapterCommand(345483);
            AddCurrentParameters(this.dataAdapter.InsertCommand);
            // OleDb matches parameters to placeholders by position rather than by name. The
            // current set must therefore be added before the original set, and the row order of
            // each table must follow the placeholder order in the pooled command text.
            this.dataAdapter.UpdateCommand = this.CreateAdapterCommand(359276);
            AddCurrentParameters(this.dataAdapter.UpdateCommand);
            AddOriginalParameters(this.dataAdapter.UpdateCommand);
        }

        /// <summary>
        /// The command takes the adapter's Connection when it is created and its command type from
        /// pool id 1.
        /// </summary>
        private global::System.Data.OleDb.OleDbCommand CreateAdapterCommand(int commandTextId) {
            global::System.Data.OleDb.OleDbCommand command = new global::System.Data.OleDb.OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = StringPool.GetString(commandTextId);
            command.CommandType = (global::System.Data.CommandType)IntPool.GetInt32(1);
            return command;
        }

        /// <summary>
        /// Adds one parameter per row, 43 in all. The column id also serves as the parameter name
        /// id, and every parameter gets null mapping id 0.
        /// </summary>
        private static void AddCurrentParameters(global::System.Data.OleDb.OleDbCommand command) {
            for (int i = 0; i < CurrentParameterIds.GetLength(0); i++) {
                AddParameter(command, CurrentParameterIds[i, 0], CurrentParameterIds[i, 1], CurrentParameterIds[i, 0], CurrentVersionId, 0);
            }
        }

        /// <summary>
        /// Unlike the current set, parameter names come from separate ids, so several parameters
        /// can share one source column.
        /// </summary>
        private static void AddOriginalParameters(global::System.Data.OleDb.OleDbCommand command) {
            for (int i = 0; i < OriginalParameterIds.GetLength(0); i++) {
                AddParameter(command, OriginalParameterIds[i, 0], OriginalParameterIds[i, 1], OriginalParameterIds[i, 2], OriginalVersionId, OriginalParameterIds[i, 3]);
            }
        }

        /// <summary>
        /// Builds one input parameter. Size, precision and scale all come from pool id 0, and the
        /// direction comes from pool id 1. The source column null mapping flag is true only when
        /// the pooled value at nullMappingId is nonzero. Example: the entry {374996, 7, 321807, 1}
        /// takes its name from 374996 and its type from 7, reads column 321807 at the version given
        /// by 1119, and sets the flag from IntPool.GetInt32(1) != 0.
        /// </summary>
        private static void AddParameter(global::System.Data.OleDb.OleDbCommand command, int nameId, int typeId, int sourceColumnId, int versionId, int nullMappingId) {
            command.Parameters.Add(new global::System.Data.OleDb.OleDbParameter(
                StringPool.GetString(nameId),
                (global::System.Data.OleDb.OleDbType)IntPool.GetInt32(typeId),
                IntPool.GetInt32(0),
                (global::System.Data.ParameterDirection)IntPool.GetInt32(1),
                (byte)IntPool.GetInt32(0),
                (byte)IntPool.GetInt32(0),
                StringPool.GetString(sourceColumnId),
                (global::System.Data.DataRowVersion)IntPool.GetInt32(versionId),
                IntPool.GetInt32(nullMappingId) != 0,
                null));
        }
    }
}
