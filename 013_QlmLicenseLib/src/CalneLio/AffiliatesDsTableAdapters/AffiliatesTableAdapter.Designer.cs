using System.Data;
using System.Data.OleDb;

namespace CalneLio.AffiliatesDsTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class AffiliatesTableAdapter : global::System.ComponentModel.Component {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommands() {
            this.commands = new OleDbCommand[16];
            this.commands[0] = this.CreateTextCommand(306683);
            this.commands[1] = this.CreateTextCommand(306808);
            AddCommandParameter(this.commands[1], 300771, OleDbType.VarWChar, 32);
            AddCommandParameter(this.commands[1], 301390, OleDbType.VarWChar, 50);
            AddCommandParameter(this.commands[1], 301353, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 301179, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 301326, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 300607, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 302080, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[1], 301524, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 301140, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 301368, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 297708, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 298401, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 297632, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 297608, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 298322, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 298262, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 298451, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 298076, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 298021, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 296234, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 296434, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 296420, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 296413, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 296333, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 296043, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 296031, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 295978, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 295961, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[1], 310031, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[1], 310178, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 310165, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 309860, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 309851, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 309818, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 302095, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 302598, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 302745, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 303025, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 302893, OleDbType.Date, 0);
            AddCommandParameter(this.commands[1], 302753, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[1], 302856, OleDbType.Integer, 0);
            AddCommandParameter(this.commands[1], 302668, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 302627, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 300826, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[1], 301055, OleDbType.Boolean, 0);
            this.commands[2] = this.CreateTextCommand(314233);
            AddCommandParameter(this.commands[2], 300771, OleDbType.VarWChar, 32);
            this.commands[3] = this.CreateTextCommand(314133);
            AddCommandParameter(this.commands[3], 300771, OleDbType.VarWChar, 32, 300771, DataRowVersion.Original);
            this.commands[4] = this.CreateTextCommand(312208);
            this.commands[5] = this.CreateTextCommand(311940);
            this.commands[6] = this.CreateTextCommand(316154);
            AddCommandParameter(this.commands[6], 300771, OleDbType.VarWChar, 32, 317665, DataRowVersion.Current);
            this.commands[7] = this.CreateTextCommand(318934);
            AddCommandParameter(this.commands[7], 302856, OleDbType.Integer, 0);
            this.commands[8] = this.CreateTextCommand(295281);
            this.commands[9] = this.CreateTextCommand(295257);
            this.commands[10] = this.CreateTextCommand(296917);
            this.commands[11] = this.CreateTextCommand(296865);
            AddCommandParameter(this.commands[11], 300771, OleDbType.VarWChar, 32);
            AddCommandParameter(this.commands[11], 301390, OleDbType.VarWChar, 50);
            AddCommandParameter(this.commands[11], 301353, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 301179, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 301326, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 300607, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 302080, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[11], 301524, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 301140, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 301368, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 297708, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 297632, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 297608, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 298322, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 298262, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 298451, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 298076, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 298021, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 296234, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 296434, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 296420, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 296413, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 298401, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 296333, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 296043, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 296031, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 295978, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 295961, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[11], 310031, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[11], 310178, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 310165, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 309860, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 309851, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 309818, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 302095, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 302598, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 302745, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 303025, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 302893, OleDbType.Date, 0);
            AddCommandParameter(this.commands[11], 302753, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[11], 302856, OleDbType.Integer, 0);
            AddCommandParameter(this.commands[11], 302668, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 302627, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 300826, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 301055, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[11], 296934, OleDbType.VarChar, 1024, -1, DataRowVersion.Original);
            this.commands[12] = this.CreateTextCommand(298618);
            AddCommandParameter(this.commands[12], 300771, OleDbType.VarWChar, 32);
            AddCommandParameter(this.commands[12], 301390, OleDbType.VarWChar, 50);
            AddCommandParameter(this.commands[12], 301353, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 301179, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 301326, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 302080, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[12], 301524, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 301140, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 301368, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 297708, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 297632, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 297608, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 298322, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 298262, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 298451, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 298076, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 298021, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 296234, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 296434, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 296420, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 296413, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 298401, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 296333, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 296043, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 296031, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 295978, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 295961, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[12], 310031, OleDbType.VarWChar, int.MaxValue);
            AddCommandParameter(this.commands[12], 310178, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 310165, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 309860, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 309851, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 309818, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 302095, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 302598, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 302745, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 303025, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 302893, OleDbType.Date, 0);
            AddCommandParameter(this.commands[12], 302753, OleDbType.BigInt, 0);
            AddCommandParameter(this.commands[12], 302856, OleDbType.Integer, 0);
            AddCommandParameter(this.commands[12], 302668, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 302627, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 300826, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 301055, OleDbType.Boolean, 0);
            AddCommandParameter(this.commands[12], 300981, OleDbType.VarChar, 1024, -1, DataRowVersion.Original);
            this.commands[13] = this.CreateTextCommand(300964);
            AddCommandParameter(this.commands[13], 300607, OleDbType.BigInt, 8);
            AddCommandParameter(this.commands[13], 300585, OleDbType.BigInt, 8);
            AddCommandParameter(this.commands[13], 300575, OleDbType.VarWChar, 32, 300771, DataRowVersion.Original);
            this.commands[14] = this.CreateTextCommand(300783);
            AddCommandParameter(this.commands[14], 300607, OleDbType.Integer, 0);
            AddCommandParameter(this.commands[14], 301418, OleDbType.Integer, 0);
            AddCommandParameter(this.commands[14], 300575, OleDbType.VarWChar, 32, 300771, DataRowVersion.Original);
            this.commands[15] = this.CreateTextCommand(314280);
            AddCommandParameter(this.commands[15], 300607, OleDbType.BigInt, 8);
            AddCommandParameter(this.commands[15], 314071, OleDbType.BigInt, 8);
            AddCommandParameter(this.commands[15], 300575, OleDbType.VarWChar, 32, 300771, DataRowVersion.Original);
            return;
        }

        private OleDbCommand CreateTextCommand(int textId) {
            OleDbCommand command = new OleDbCommand();
            command.Connection = this.Connection;
            command.CommandText = global::StringTable.uza(textId);
            command.CommandType = CommandType.Text;
            return command;
        }

        private static void AddCommandParameter(OleDbCommand command, int nameId, OleDbType type, int size) {
            AddCommandParameter(command, nameId, type, size, nameId, DataRowVersion.Current);
        }

        // A negative source column id stands for an empty source column.
        private static void AddCommandParameter(OleDbCommand command, int nameId, OleDbType type, int size, int sourceColumnId, DataRowVersion version) {
            string name = global::StringTable.uza(nameId);
            string sourceColumn = sourceColumnId < 0 ? "" : global::StringTable.uza(sourceColumnId);
            command.Parameters.Add(new OleDbParameter(name, type, size, ParameterDirection.Input, 0, 0, sourceColumn, version, false, null));
        }
    }
}
#pragma warning restore 1591
