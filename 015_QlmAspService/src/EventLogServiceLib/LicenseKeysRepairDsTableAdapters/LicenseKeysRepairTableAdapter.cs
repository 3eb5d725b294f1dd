using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace EventLogServiceLib.LicenseKeysRepairDsTableAdapters
{
    public partial class LicenseKeysRepairTableAdapter : System.ComponentModel.Component
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter()
        {
            this.currentCommand = new OleDbDataAdapter();

            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = ResourceStrings.GetMessage(178267);
            tableMapping.DataSetTable = ResourceStrings.GetMessage(178393);

            int[] mappedColumns =
            {
                178525, 179567, 179581, 179589, 179600, 179032, 179176, 173058, 173100, 173156,
                226303, 228385, 187889, 187940, 182638, 193590, 192842, 190363, 188441, 170644,
                170751, 147142, 140700, 145908, 147186, 140858, 182764, 140643, 146428, 145992,
                210643, 140759, 140931, 141032, 146026, 139358, 141202, 141244, 142166, 187802,
                178091, 176352, 187524, 145960
            };

            foreach (int column in mappedColumns)
            {
                tableMapping.ColumnMappings.Add(ResourceStrings.GetMessage(column), ResourceStrings.GetMessage(column));
            }

            this.currentCommand.TableMappings.Add(tableMapping);

            // Parameters that carry the new value of a column (insert and update)
            var currentParameters = new (int Column, OleDbType Type)[]
            {
                (179567, OleDbType.VarWChar),
                (179581, OleDbType.VarWChar),
                (179589, OleDbType.VarWChar),
                (179600, OleDbType.Integer),
                (179032, OleDbType.Integer),
                (179176, OleDbType.VarWChar),
                (173058, OleDbType.VarWChar),
                (173100, OleDbType.DBTimeStamp),
                (173156, OleDbType.DBTimeStamp),
                (226303, OleDbType.DBTimeStamp),
                (210643, OleDbType.DBTimeStamp),
                (228385, OleDbType.Integer),
                (187889, OleDbType.VarWChar),
                (187940, OleDbType.VarWChar),
                (182638, OleDbType.DBTimeStamp),
                (182764, OleDbType.Boolean),
                (193590, OleDbType.Boolean),
                (192842, OleDbType.Integer),
                (190363, OleDbType.DBTimeStamp),
                (188441, OleDbType.Integer),
                (170644, OleDbType.Integer),
                (170751, OleDbType.VarWChar),
                (147142, OleDbType.VarWChar),
                (140700, OleDbType.Boolean),
                (145908, OleDbType.LongVarWChar),
                (147186, OleDbType.VarWChar),
                (140858, OleDbType.VarWChar),
                (140643, OleDbType.DBTimeStamp),
                (146428, OleDbType.Integer),
                (145992, OleDbType.VarWChar),
                (140931, OleDbType.VarWChar),
                (140759, OleDbType.VarWChar),
                (141032, OleDbType.LongVarWChar),
                (145960, OleDbType.BigInt),
                (146026, OleDbType.Integer),
                (187524, OleDbType.BigInt),
                (139358, OleDbType.Integer),
                (141202, OleDbType.VarWChar),
                (141244, OleDbType.VarWChar),
                (142166, OleDbType.Integer),
                (187802, OleDbType.Integer),
                (178091, OleDbType.Integer),
                (176352, OleDbType.DBTimeStamp)
            };

            // Parameters that carry the original value of a column (delete and update)
            var originalParameters = new (int Name, OleDbType Type, int SourceColumn, bool NullMapping)[]
            {
                (174069, OleDbType.Integer, 178525, false),
                (175866, OleDbType.Integer, 179567, true),
                (174334, OleDbType.VarWChar, 179567, false),
                (174730, OleDbType.Integer, 179581, true),
                (174738, OleDbType.VarWChar, 179581, false),
                (174790, OleDbType.Integer, 179589, true),
                (174863, OleDbType.VarWChar, 179589, false),
                (174881, OleDbType.Integer, 179600, true),
                (174919, OleDbType.Integer, 179600, false),
                (174968, OleDbType.Integer, 179032, true),
                (174996, OleDbType.Integer, 179032, false),
                (218137, OleDbType.Integer, 179176, true),
                (217132, OleDbType.VarWChar, 179176, false),
                (214551, OleDbType.Integer, 173058, true),
                (225618, OleDbType.VarWChar, 173058, false),
                (225667, OleDbType.Integer, 173100, true),
                (225724, OleDbType.DBTimeStamp, 173100, false),
                (226254, OleDbType.Integer, 173156, true),
                (206847, OleDbType.DBTimeStamp, 173156, false),
                (204969, OleDbType.Integer, 226303, true),
                (205083, OleDbType.DBTimeStamp, 226303, false),
                (251291, OleDbType.Integer, 210643, true),
                (245986, OleDbType.DBTimeStamp, 210643, false),
                (246237, OleDbType.Integer, 228385, true),
                (246287, OleDbType.Integer, 228385, false),
                (246736, OleDbType.Integer, 187889, true),
                (187841, OleDbType.VarWChar, 187889, false),
                (187908, OleDbType.Integer, 187940, true),
                (182545, OleDbType.VarWChar, 187940, false),
                (182567, OleDbType.Integer, 182638, true),
                (182671, OleDbType.DBTimeStamp, 182638, false),
                (182692, OleDbType.Integer, 182764, true),
                (182862, OleDbType.Boolean, 182764, false),
                (183033, OleDbType.Integer, 193590, true),
                (192756, OleDbType.Boolean, 193590, false),
                (192789, OleDbType.Integer, 192842, true),
                (192868, OleDbType.Integer, 192842, false),
                (189847, OleDbType.Integer, 190363, true),
                (190359, OleDbType.DBTimeStamp, 190363, false),
                (190424, OleDbType.Integer, 188441, true),
                (188697, OleDbType.Integer, 188441, false),
                (169556, OleDbType.Integer, 170644, true),
                (170698, OleDbType.Integer, 170644, false),
                (170731, OleDbType.Integer, 170751, true),
                (170756, OleDbType.VarWChar, 170751, false),
                (170794, OleDbType.Integer, 147142, true),
                (170807, OleDbType.VarWChar, 147142, false),
                (170838, OleDbType.Integer, 140700, true),
                (170879, OleDbType.Boolean, 140700, false),
                (177368, OleDbType.Integer, 147186, true),
                (177387, OleDbType.VarWChar, 147186, false),
                (177760, OleDbType.Integer, 140858, true),
                (202544, OleDbType.VarWChar, 140858, false),
                (202636, OleDbType.Integer, 140643, true),
                (200713, OleDbType.DBTimeStamp, 140643, false),
                (199930, OleDbType.Integer, 146428, true),
                (198889, OleDbType.Integer, 146428, false),
                (198939, OleDbType.Integer, 145992, true),
                (199081, OleDbType.VarWChar, 145992, false),
                (199126, OleDbType.Integer, 140931, true),
                (199187, OleDbType.VarWChar, 140931, false),
                (199318, OleDbType.Integer, 140759, true),
                (199364, OleDbType.VarWChar, 140759, false),
                (210171, OleDbType.Integer, 145960, true),
                (210220, OleDbType.BigInt, 145960, false),
                (141100, OleDbType.Integer, 146026, true),
                (187703, OleDbType.Integer, 146026, false),
                (187488, OleDbType.Integer, 187524, true),
                (187536, OleDbType.BigInt, 187524, false),
                (187668, OleDbType.Integer, 139358, true),
                (139273, OleDbType.Integer, 139358, false),
                (141153, OleDbType.Integer, 141202, true),
                (187636, OleDbType.VarWChar, 141202, false),
                (141227, OleDbType.Integer, 141244, true),
                (142210, OleDbType.VarWChar, 141244, false),
                (139581, OleDbType.Integer, 142166, true),
                (187608, OleDbType.Integer, 142166, false),
                (187753, OleDbType.Integer, 187802, true),
                (177870, OleDbType.Integer, 187802, false),
                (177980, OleDbType.Integer, 178091, true),
                (176158, OleDbType.Integer, 178091, false),
                (176265, OleDbType.Integer, 176352, true),
                (176455, OleDbType.DBTimeStamp, 176352, false)
            };

            OleDbParameter CreateParameter(int name, OleDbType type, int sourceColumn, DataRowVersion version, bool nullMapping)
            {
                return new OleDbParameter(ResourceStrings.GetMessage(name), type, 0, ParameterDirection.Input, 0, 0,
                    ResourceStrings.GetMessage(sourceColumn), version, nullMapping, null);
            }

            void AddCurrentParameters(OleDbCommand command)
            {
                foreach (var parameter in currentParameters)
                {
                    command.Parameters.Add(CreateParameter(parameter.Column, parameter.Type, parameter.Column, DataRowVersion.Current, false));
                }
            }

            void AddOriginalParameters(OleDbCommand command)
            {
                foreach (var parameter in originalParameters)
                {
                    command.Parameters.Add(CreateParameter(parameter.Name, parameter.Type, parameter.SourceColumn, DataRowVersion.Original, parameter.NullMapping));
                }
            }

            this.currentCommand.DeleteCommand = new OleDbCommand();
            this.currentCommand.DeleteCommand.Connection = this.Connection;
            this.currentCommand.DeleteCommand.CommandText = ResourceStrings.GetMessage(244259);
            this.currentCommand.DeleteCommand.CommandType = CommandType.Text;
            AddOriginalParameters(this.currentCommand.DeleteCommand);

            this.currentCommand.InsertCommand = new OleDbCommand();
            this.currentCommand.InsertCommand.Connection = this.Connection;
            this.currentCommand.InsertCommand.CommandText = ResourceStrings.GetMessage(176579);
            this.currentCommand.InsertCommand.CommandType = CommandType.Text;
            AddCurrentParameters(this.currentCommand.InsertCommand);

            this.currentCommand.UpdateCommand = new OleDbCommand();
            this.currentCommand.UpdateCommand.Connection = this.Connection;
            this.currentCommand.UpdateCommand.CommandText = ResourceStrings.GetMessage(258282);
            this.currentCommand.UpdateCommand.CommandType = CommandType.Text;
            AddCurrentParameters(this.currentCommand.UpdateCommand);
            AddOriginalParameters(this.currentCommand.UpdateCommand);
        }
    }
}
