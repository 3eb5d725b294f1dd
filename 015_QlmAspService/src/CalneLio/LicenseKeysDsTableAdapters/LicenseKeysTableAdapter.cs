using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter : System.ComponentModel.Component
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitializeAdapter()
        {
            void AddCurrent(OleDbCommand command, int columnId, OleDbType type)
            {
                command.Parameters.Add(new OleDbParameter(ResourceStrings.GetMessage(columnId), type, 0, ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(columnId), DataRowVersion.Current, false, null));
            }

            void AddOriginal(OleDbCommand command, int nameId, OleDbType type, int columnId, bool sourceColumnNullMapping)
            {
                command.Parameters.Add(new OleDbParameter(ResourceStrings.GetMessage(nameId), type, 0, ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(columnId), DataRowVersion.Original, sourceColumnNullMapping, null));
            }

            _adapter = new OleDbDataAdapter();

            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = ResourceStrings.GetMessage(443695);
            tableMapping.DataSetTable = ResourceStrings.GetMessage(443801);
            int[] columnIds =
            {
                423206, 423052, 423162, 420189, 420213, 420260, 420478, 420515, 420601, 397377,
                375927, 375963, 370284, 370293, 370304, 370327, 370367, 370380, 370395, 370410, 370431, 370437, 370478,
                415290, 369166, 370707, 368794, 370788, 415206, 414492, 414536, 417558, 417592, 417609, 417668, 417727,
                411898, 412160, 412271, 422936, 423285, 422965, 410731, 425873
            };
            foreach (int columnId in columnIds)
            {
                tableMapping.ColumnMappings.Add(ResourceStrings.GetMessage(columnId), ResourceStrings.GetMessage(columnId));
            }
            _adapter.TableMappings.Add(tableMapping);

            _adapter.DeleteCommand = new OleDbCommand();
            _adapter.DeleteCommand.Connection = this.Connection;
            _adapter.DeleteCommand.CommandText = ResourceStrings.GetMessage(407074);
            _adapter.DeleteCommand.CommandType = CommandType.Text;
            OleDbCommand delete = _adapter.DeleteCommand;
            AddOriginal(delete, 423187, OleDbType.Integer, 423206, false);
            AddOriginal(delete, 423010, OleDbType.Integer, 423052, true);
            AddOriginal(delete, 423066, OleDbType.VarWChar, 423052, false);
            AddOriginal(delete, 423158, OleDbType.Integer, 423162, true);
            AddOriginal(delete, 423116, OleDbType.VarWChar, 423162, false);
            AddOriginal(delete, 446535, OleDbType.Integer, 420189, true);
            AddOriginal(delete, 446599, OleDbType.VarWChar, 420189, false);
            AddOriginal(delete, 449928, OleDbType.Integer, 420213, true);
            AddOriginal(delete, 450027, OleDbType.Integer, 420213, false);
            AddOriginal(delete, 450089, OleDbType.Integer, 420260, true);
            AddOriginal(delete, 450193, OleDbType.Integer, 420260, false);
            AddOriginal(delete, 450347, OleDbType.Integer, 420478, true);
            AddOriginal(delete, 449382, OleDbType.VarWChar, 420478, false);
            AddOriginal(delete, 404278, OleDbType.Integer, 420515, true);
            AddOriginal(delete, 404361, OleDbType.VarWChar, 420515, false);
            AddOriginal(delete, 447501, OleDbType.Integer, 420601, true);
            AddOriginal(delete, 447603, OleDbType.DBTimeStamp, 420601, false);
            AddOriginal(delete, 447666, OleDbType.Integer, 397377, true);
            AddOriginal(delete, 408345, OleDbType.DBTimeStamp, 397377, false);
            AddOriginal(delete, 401522, OleDbType.Integer, 375927, true);
            AddOriginal(delete, 401684, OleDbType.DBTimeStamp, 375927, false);
            AddOriginal(delete, 401739, OleDbType.Integer, 414536, true);
            AddOriginal(delete, 403610, OleDbType.DBTimeStamp, 414536, false);
            AddOriginal(delete, 403620, OleDbType.Integer, 375963, true);
            AddOriginal(delete, 403721, OleDbType.Integer, 375963, false);
            AddOriginal(delete, 403857, OleDbType.Integer, 370284, true);
            AddOriginal(delete, 370471, OleDbType.VarWChar, 370284, false);
            AddOriginal(delete, 370600, OleDbType.Integer, 370293, true);
            AddOriginal(delete, 368976, OleDbType.VarWChar, 370293, false);
            AddOriginal(delete, 370544, OleDbType.Integer, 370304, true);
            AddOriginal(delete, 370637, OleDbType.DBTimeStamp, 370304, false);
            AddOriginal(delete, 368904, OleDbType.Integer, 368794, true);
            AddOriginal(delete, 368654, OleDbType.Boolean, 368794, false);
            AddOriginal(delete, 370514, OleDbType.Integer, 370327, true);
            AddOriginal(delete, 368826, OleDbType.Boolean, 370327, false);
            AddOriginal(delete, 368849, OleDbType.Integer, 370367, true);
            AddOriginal(delete, 370599, OleDbType.Integer, 370367, false);
            AddOriginal(delete, 368869, OleDbType.Integer, 370380, true);
            AddOriginal(delete, 370669, OleDbType.DBTimeStamp, 370380, false);
            AddOriginal(delete, 423361, OleDbType.Integer, 370395, true);
            AddOriginal(delete, 423456, OleDbType.Integer, 370395, false);
            AddOriginal(delete, 423477, OleDbType.Integer, 370410, true);
            AddOriginal(delete, 423554, OleDbType.Integer, 370410, false);
            AddOriginal(delete, 423587, OleDbType.Integer, 370431, true);
            AddOriginal(delete, 368997, OleDbType.VarWChar, 370431, false);
            AddOriginal(delete, 369035, OleDbType.Integer, 370437, true);
            AddOriginal(delete, 369040, OleDbType.VarWChar, 370437, false);
            AddOriginal(delete, 369083, OleDbType.Integer, 370478, true);
            AddOriginal(delete, 369099, OleDbType.Boolean, 370478, false);
            AddOriginal(delete, 369130, OleDbType.Integer, 369166, true);
            AddOriginal(delete, 369210, OleDbType.VarWChar, 369166, false);
            AddOriginal(delete, 372702, OleDbType.Integer, 370707, true);
            AddOriginal(delete, 370733, OleDbType.VarWChar, 370707, false);
            AddOriginal(delete, 370758, OleDbType.Integer, 370788, true);
            AddOriginal(delete, 370827, OleDbType.DBTimeStamp, 370788, false);
            AddOriginal(delete, 370850, OleDbType.Integer, 415206, true);
            AddOriginal(delete, 415256, OleDbType.Integer, 415206, false);
            AddOriginal(delete, 422224, OleDbType.Integer, 414492, true);
            AddOriginal(delete, 422291, OleDbType.VarWChar, 414492, false);
            AddOriginal(delete, 422349, OleDbType.Integer, 417592, true);
            AddOriginal(delete, 422623, OleDbType.VarWChar, 417592, false);
            AddOriginal(delete, 425696, OleDbType.Integer, 417558, true);
            AddOriginal(delete, 425719, OleDbType.VarWChar, 417558, false);
            AddOriginal(delete, 425811, OleDbType.Integer, 425873, true);
            AddOriginal(delete, 425948, OleDbType.BigInt, 425873, false);
            AddOriginal(delete, 417730, OleDbType.Integer, 417668, true);
            AddOriginal(delete, 410656, OleDbType.Integer, 417668, false);
            AddOriginal(delete, 410712, OleDbType.Integer, 410731, true);
            AddOriginal(delete, 410737, OleDbType.BigInt, 410731, false);
            AddOriginal(delete, 411764, OleDbType.Integer, 417727, true);
            AddOriginal(delete, 411800, OleDbType.Integer, 417727, false);
            AddOriginal(delete, 411830, OleDbType.Integer, 411898, true);
            AddOriginal(delete, 412054, OleDbType.VarWChar, 411898, false);
            AddOriginal(delete, 412119, OleDbType.Integer, 412160, true);
            AddOriginal(delete, 412191, OleDbType.VarWChar, 412160, false);
            AddOriginal(delete, 412217, OleDbType.Integer, 412271, true);
            AddOriginal(delete, 412304, OleDbType.Integer, 412271, false);
            AddOriginal(delete, 412381, OleDbType.Integer, 422936, true);
            AddOriginal(delete, 400380, OleDbType.Integer, 422936, false);
            AddOriginal(delete, 396304, OleDbType.Integer, 423285, true);
            AddOriginal(delete, 396465, OleDbType.Integer, 423285, false);
            AddOriginal(delete, 396880, OleDbType.Integer, 422965, true);
            AddOriginal(delete, 396973, OleDbType.DBTimeStamp, 422965, false);

            _adapter.InsertCommand = new OleDbCommand();
            _adapter.InsertCommand.Connection = this.Connection;
            _adapter.InsertCommand.CommandText = ResourceStrings.GetMessage(443198);
            _adapter.InsertCommand.CommandType = CommandType.Text;
            OleDbCommand insert = _adapter.InsertCommand;
            AddCurrent(insert, 423052, OleDbType.VarWChar);
            AddCurrent(insert, 423162, OleDbType.VarWChar);
            AddCurrent(insert, 420189, OleDbType.VarWChar);
            AddCurrent(insert, 420213, OleDbType.Integer);
            AddCurrent(insert, 420260, OleDbType.Integer);
            AddCurrent(insert, 420478, OleDbType.VarWChar);
            AddCurrent(insert, 420515, OleDbType.VarWChar);
            AddCurrent(insert, 420601, OleDbType.Date);
            AddCurrent(insert, 397377, OleDbType.Date);
            AddCurrent(insert, 375927, OleDbType.Date);
            AddCurrent(insert, 414536, OleDbType.Date);
            AddCurrent(insert, 375963, OleDbType.Integer);
            AddCurrent(insert, 370284, OleDbType.VarWChar);
            AddCurrent(insert, 370293, OleDbType.VarWChar);
            AddCurrent(insert, 370304, OleDbType.Date);
            AddCurrent(insert, 368794, OleDbType.Boolean);
            AddCurrent(insert, 370327, OleDbType.Boolean);
            AddCurrent(insert, 370367, OleDbType.Integer);
            AddCurrent(insert, 370380, OleDbType.Date);
            AddCurrent(insert, 370395, OleDbType.Integer);
            AddCurrent(insert, 370410, OleDbType.Integer);
            AddCurrent(insert, 370431, OleDbType.VarWChar);
            AddCurrent(insert, 370437, OleDbType.VarWChar);
            AddCurrent(insert, 370478, OleDbType.Boolean);
            AddCurrent(insert, 415290, OleDbType.LongVarWChar);
            AddCurrent(insert, 369166, OleDbType.VarWChar);
            AddCurrent(insert, 370707, OleDbType.VarWChar);
            AddCurrent(insert, 370788, OleDbType.Date);
            AddCurrent(insert, 415206, OleDbType.Integer);
            AddCurrent(insert, 414492, OleDbType.VarWChar);
            AddCurrent(insert, 417592, OleDbType.VarWChar);
            AddCurrent(insert, 417558, OleDbType.VarWChar);
            AddCurrent(insert, 417609, OleDbType.LongVarWChar);
            AddCurrent(insert, 425873, OleDbType.BigInt);
            AddCurrent(insert, 417668, OleDbType.Integer);
            AddCurrent(insert, 410731, OleDbType.BigInt);
            AddCurrent(insert, 417727, OleDbType.Integer);
            AddCurrent(insert, 411898, OleDbType.VarWChar);
            AddCurrent(insert, 412160, OleDbType.VarWChar);
            AddCurrent(insert, 412271, OleDbType.Integer);
            AddCurrent(insert, 422936, OleDbType.Integer);
            AddCurrent(insert, 423285, OleDbType.Integer);
            AddCurrent(insert, 422965, OleDbType.Date);

            _adapter.UpdateCommand = new OleDbCommand();
            _adapter.UpdateCommand.Connection = this.Connection;
            _adapter.UpdateCommand.CommandText = ResourceStrings.GetMessage(424525);
            _adapter.UpdateCommand.CommandType = CommandType.Text;
            OleDbCommand update = _adapter.UpdateCommand;
            AddCurrent(update, 423052, OleDbType.VarWChar);
            AddCurrent(update, 423162, OleDbType.VarWChar);
            AddCurrent(update, 420189, OleDbType.VarWChar);
            AddCurrent(update, 420213, OleDbType.Integer);
            AddCurrent(update, 420260, OleDbType.Integer);
            AddCurrent(update, 420478, OleDbType.VarWChar);
            AddCurrent(update, 420515, OleDbType.VarWChar);
            AddCurrent(update, 420601, OleDbType.Date);
            AddCurrent(update, 397377, OleDbType.Date);
            AddCurrent(update, 375927, OleDbType.Date);
            AddCurrent(update, 414536, OleDbType.Date);
            AddCurrent(update, 375963, OleDbType.Integer);
            AddCurrent(update, 370284, OleDbType.VarWChar);
            AddCurrent(update, 370293, OleDbType.VarWChar);
            AddCurrent(update, 370304, OleDbType.Date);
            AddCurrent(update, 368794, OleDbType.Boolean);
            AddCurrent(update, 370327, OleDbType.Boolean);
            AddCurrent(update, 370367, OleDbType.Integer);
            AddCurrent(update, 370380, OleDbType.DBTimeStamp);
            AddCurrent(update, 370395, OleDbType.Integer);
            AddCurrent(update, 370410, OleDbType.Integer);
            AddCurrent(update, 370431, OleDbType.VarWChar);
            AddCurrent(update, 370437, OleDbType.VarWChar);
            AddCurrent(update, 370478, OleDbType.Boolean);
            AddCurrent(update, 415290, OleDbType.LongVarWChar);
            AddCurrent(update, 369166, OleDbType.VarWChar);
            AddCurrent(update, 370707, OleDbType.VarWChar);
            AddCurrent(update, 370788, OleDbType.Date);
            AddCurrent(update, 415206, OleDbType.Integer);
            AddCurrent(update, 414492, OleDbType.VarWChar);
            AddCurrent(update, 417592, OleDbType.VarWChar);
            AddCurrent(update, 417558, OleDbType.VarWChar);
            AddCurrent(update, 417609, OleDbType.LongVarWChar);
            AddCurrent(update, 425873, OleDbType.BigInt);
            AddCurrent(update, 417668, OleDbType.Integer);
            AddCurrent(update, 410731, OleDbType.BigInt);
            AddCurrent(update, 417727, OleDbType.Integer);
            AddCurrent(update, 411898, OleDbType.VarWChar);
            AddCurrent(update, 412160, OleDbType.VarWChar);
            AddCurrent(update, 412271, OleDbType.Integer);
            AddCurrent(update, 422936, OleDbType.Integer);
            AddCurrent(update, 423285, OleDbType.Integer);
            AddCurrent(update, 422965, OleDbType.DBTimeStamp);
            AddOriginal(update, 423187, OleDbType.Integer, 423206, false);
            AddOriginal(update, 423010, OleDbType.Integer, 423052, true);
            AddOriginal(update, 423066, OleDbType.VarWChar, 423052, false);
            AddOriginal(update, 423158, OleDbType.Integer, 423162, true);
            AddOriginal(update, 423116, OleDbType.VarWChar, 423162, false);
            AddOriginal(update, 446535, OleDbType.Integer, 420189, true);
            AddOriginal(update, 446599, OleDbType.VarWChar, 420189, false);
            AddOriginal(update, 449928, OleDbType.Integer, 420213, true);
            AddOriginal(update, 450027, OleDbType.Integer, 420213, false);
            AddOriginal(update, 450089, OleDbType.Integer, 420260, true);
            AddOriginal(update, 450193, OleDbType.Integer, 420260, false);
            AddOriginal(update, 450347, OleDbType.Integer, 420478, true);
            AddOriginal(update, 449382, OleDbType.VarWChar, 420478, false);
            AddOriginal(update, 404278, OleDbType.Integer, 420515, true);
            AddOriginal(update, 404361, OleDbType.VarWChar, 420515, false);
            AddOriginal(update, 447501, OleDbType.Integer, 420601, true);
            AddOriginal(update, 447603, OleDbType.Date, 420601, false);
            AddOriginal(update, 447666, OleDbType.Integer, 397377, true);
            AddOriginal(update, 408345, OleDbType.Date, 397377, false);
            AddOriginal(update, 401522, OleDbType.Integer, 375927, true);
            AddOriginal(update, 401684, OleDbType.Date, 375927, false);
            AddOriginal(update, 401739, OleDbType.Integer, 414536, true);
            AddOriginal(update, 403610, OleDbType.Date, 414536, false);
            AddOriginal(update, 403620, OleDbType.Integer, 375963, true);
            AddOriginal(update, 403721, OleDbType.Integer, 375963, false);
            AddOriginal(update, 403857, OleDbType.Integer, 370284, true);
            AddOriginal(update, 370471, OleDbType.VarWChar, 370284, false);
            AddOriginal(update, 370600, OleDbType.Integer, 370293, true);
            AddOriginal(update, 368976, OleDbType.VarWChar, 370293, false);
            AddOriginal(update, 370544, OleDbType.Integer, 370304, true);
            AddOriginal(update, 370637, OleDbType.Date, 370304, false);
            AddOriginal(update, 368904, OleDbType.Integer, 368794, true);
            AddOriginal(update, 368654, OleDbType.Boolean, 368794, false);
            AddOriginal(update, 370514, OleDbType.Integer, 370327, true);
            AddOriginal(update, 368826, OleDbType.Boolean, 370327, false);
            AddOriginal(update, 368849, OleDbType.Integer, 370367, true);
            AddOriginal(update, 370599, OleDbType.Integer, 370367, false);
            AddOriginal(update, 368869, OleDbType.Integer, 370380, true);
            AddOriginal(update, 370669, OleDbType.Date, 370380, false);
            AddOriginal(update, 423361, OleDbType.Integer, 370395, true);
            AddOriginal(update, 423456, OleDbType.Integer, 370395, false);
            AddOriginal(update, 423477, OleDbType.Integer, 370410, true);
            AddOriginal(update, 423554, OleDbType.Integer, 370410, false);
            AddOriginal(update, 423587, OleDbType.Integer, 370431, true);
            AddOriginal(update, 368997, OleDbType.VarWChar, 370431, false);
            AddOriginal(update, 369035, OleDbType.Integer, 370437, true);
            AddOriginal(update, 369040, OleDbType.VarWChar, 370437, false);
            AddOriginal(update, 369083, OleDbType.Integer, 370478, true);
            AddOriginal(update, 369099, OleDbType.Boolean, 370478, false);
            AddOriginal(update, 369130, OleDbType.Integer, 369166, true);
            AddOriginal(update, 369210, OleDbType.VarWChar, 369166, false);
            AddOriginal(update, 372702, OleDbType.Integer, 370707, true);
            AddOriginal(update, 370733, OleDbType.VarWChar, 370707, false);
            AddOriginal(update, 370758, OleDbType.Integer, 370788, true);
            AddOriginal(update, 370827, OleDbType.Date, 370788, false);
            AddOriginal(update, 370850, OleDbType.Integer, 415206, true);
            AddOriginal(update, 415256, OleDbType.Integer, 415206, false);
            AddOriginal(update, 422224, OleDbType.Integer, 414492, true);
            AddOriginal(update, 422291, OleDbType.VarWChar, 414492, false);
            AddOriginal(update, 422349, OleDbType.Integer, 417592, true);
            AddOriginal(update, 422623, OleDbType.VarWChar, 417592, false);
            AddOriginal(update, 425696, OleDbType.Integer, 417558, true);
            AddOriginal(update, 425719, OleDbType.VarWChar, 417558, false);
            AddOriginal(update, 425811, OleDbType.Integer, 425873, true);
            AddOriginal(update, 425948, OleDbType.BigInt, 425873, false);
            AddOriginal(update, 417730, OleDbType.Integer, 417668, true);
            AddOriginal(update, 410656, OleDbType.Integer, 417668, false);
            AddOriginal(update, 410712, OleDbType.Integer, 410731, true);
            AddOriginal(update, 410737, OleDbType.BigInt, 410731, false);
            AddOriginal(update, 411764, OleDbType.Integer, 417727, true);
            AddOriginal(update, 411800, OleDbType.Integer, 417727, false);
            AddOriginal(update, 411830, OleDbType.Integer, 411898, true);
            AddOriginal(update, 412054, OleDbType.VarWChar, 411898, false);
            AddOriginal(update, 412119, OleDbType.Integer, 412160, true);
            AddOriginal(update, 412191, OleDbType.VarWChar, 412160, false);
            AddOriginal(update, 412217, OleDbType.Integer, 412271, true);
            AddOriginal(update, 412304, OleDbType.Integer, 412271, false);
            AddOriginal(update, 412381, OleDbType.Integer, 422936, true);
            AddOriginal(update, 400380, OleDbType.Integer, 422936, false);
            AddOriginal(update, 396304, OleDbType.Integer, 423285, true);
            AddOriginal(update, 396465, OleDbType.Integer, 423285, false);
            AddOriginal(update, 396880, OleDbType.Integer, 422965, true);
            AddOriginal(update, 396973, OleDbType.Date, 422965, false);
        }
    }
}
