#pragma warning disable 1591

namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// These two attributes change nothing at run time. The first makes the debugger step over
        /// InitCommands by default under Just My Code. The second tags the method with the
        /// TypedDataSetGenerator tool name.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommands() {
            // The length must be the highest index used below plus one: indices 0 to 18 need 19
            // slots, and writing to index 19 without raising this number throws
            // IndexOutOfRangeException. Any code that picks a command by position depends on these
            // indices, so a new command belongs at the end rather than in the middle, where it
            // would shift every later index.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[19];
            // Every slot is set up in the same four steps: create the command, attach the
            // connection, set the text, set the command type. Command 0 stops there, with no
            // parameters.
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // Stores the object that the Connection property returns at this point. The property
            // is read again for each of the 19 commands.
            this._commandCollection[0].Connection = this.Connection;
            // The statement is not written inline but fetched by integer key, so each slot's SQL
            // can only be read through StringTable. Changing a key here changes which statement
            // the slot runs.
            this._commandCollection[0].CommandText = StringTable.Lookup(447717);
            // CommandType.Text makes the provider run the fetched string as a statement, rather
            // than treat it as a stored procedure or table name.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            // Command 1 also declares no parameters, so the caller can pass no input values to its
            // statement.
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = StringTable.Lookup(444948);
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // Command 2 is the first slot with parameters. It has two strings, and both read the
            // Original row version.
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Each slot has its own text key. Slots with identical parameter lists, such as 5 and
            // 8, still run different statements.
            this._commandCollection[2].CommandText = StringTable.Lookup(455291);
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // The OleDbParameter arguments are, in order: name, OleDbType, size, direction,
            // precision, scale, source column, source row version, source-column null mapping, and
            // initial value. Here the same looked-up key serves as both parameter name and source
            // column. Size 100 caps the string at 100 characters. Precision and scale of 0 matter
            // only for numeric types. The value starts as null.
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Original, false, null));
            // Second positional parameter of command 2, a string of up to 255 characters. If the
            // statement's placeholder order changes, these two Add calls must be reordered to
            // match, since the provider ignores the names when binding.
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455461), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455461), global::System.Data.DataRowVersion.Original, false, null));
            // Command 3 takes a single Integer parameter. Its key, 449316, is used by no other
            // command here.
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = StringTable.Lookup(448665);
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            // Integer is fixed-size, so a size of 0 leaves the length to the type.
            // DataRowVersion.Original means that when the value is pulled from a DataRow through
            // the source column, the row's originally loaded value is used rather than its edited
            // one.
            this._commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(449316), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(449316), global::System.Data.DataRowVersion.Original, false, null));
            // From command 4 on, every parameter is declared with DataRowVersion.Current, unlike
            // the Original version used in commands 2 and 3.
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = StringTable.Lookup(449299);
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            // Declared as OleDbType.WChar, a fixed-length Unicode string, while the same key is
            // VarWChar in commands 2, 5, 7, 8, 9, 10, 16 and 17. Editing the type changes what the
            // provider is told about this value.
            this._commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            // Command 5 takes a string and then a date, in that order.
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = StringTable.Lookup(445171);
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            // Key 455273 is the most widely shared parameter in this method: it appears in
            // commands 2 and 4 through 10, 16 and 17, always with size 100. A change to its width
            // has to be repeated at every one of those declarations.
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            // A Date parameter carries a DateTime value. This one gives size 8, while command 8
            // declares the same key with size 0; for a fixed-length type like Date the provider
            // sets the size itself.
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455505), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455505), global::System.Data.DataRowVersion.Current, false, null));
            // Command 6 has the same single-parameter shape as command 4, one fixed-length WChar
            // of 100 characters, but runs a different statement.
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = StringTable.Lookup(455169);
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            // Command 7 keeps command 5's two parameters in the same order and appends a third,
            // the 255-character string. Its statement therefore binds three placeholders.
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            this._commandCollection[7].CommandText = StringTable.Lookup(455329);
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455505), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455505), global::System.Data.DataRowVersion.Current, false, null));
            // The 255-character limit matches the same key in commands 2, 9, 10, 16 and 17.
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455461), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455461), global::System.Data.DataRowVersion.Current, false, null));
            // Command 8 has the same two parameters as command 5. The only difference is the
            // date's declared size: 0 here, 8 there.
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = StringTable.Lookup(455466);
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455505), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455505), global::System.Data.DataRowVersion.Current, false, null));
            // Command 9 binds four values: the 255-character string first, then a 100-character
            // string, an Integer, and finally key 455273. That key sits last here, though it comes
            // first in commands 2 and 4 through 8.
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            this._commandCollection[9].CommandText = StringTable.Lookup(447203);
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            // For command 9's four placeholders, the first ? receives this parameter's Value, the
            // second ? the next parameter's, and so on to the fourth. The names play no part in
            // the match.
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455461), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455461), global::System.Data.DataRowVersion.Current, false, null));
            // Key 447935 appears only in commands 9, 16 and 17, always as a 100-character string.
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(447935), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(447935), global::System.Data.DataRowVersion.Current, false, null));
            // Integer key 448752 also appears in commands 10, 16 and 17, in a different position
            // in each list.
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448752), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448752), global::System.Data.DataRowVersion.Current, false, null));
            // Last of command 9's four parameters. Moving it would change which value reaches
            // which placeholder.
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            // Command 10 is command 9 without the 100-character string: three parameters in the
            // same relative order.
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            this._commandCollection[10].CommandText = StringTable.Lookup(440592);
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            // First of command 10's three parameters, matching the first of command 9.
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455461), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455461), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448752), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448752), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            // Commands 11 through 15 take no parameters. Each is just a connection, a looked-up
            // text and the Text type.
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            this._commandCollection[11].CommandText = StringTable.Lookup(405024);
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            this._commandCollection[12].CommandText = StringTable.Lookup(405234);
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            this._commandCollection[13].CommandText = StringTable.Lookup(445531);
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            this._commandCollection[14].CommandText = StringTable.Lookup(445675);
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            this._commandCollection[15].CommandText = StringTable.Lookup(441212);
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            // Command 16 carries 37 parameters, mixing strings, dates, integers and booleans. Its
            // list must follow its statement placeholder for placeholder; one missing or extra Add
            // shifts every later value onto the wrong placeholder.
            this._commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[16].Connection = this.Connection;
            this._commandCollection[16].CommandText = StringTable.Lookup(441317);
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            // Commands 16 and 17 open with the same four parameters in the same order: keys
            // 455273, 455991, 455461 and 456271.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455991), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455991), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455461), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455461), global::System.Data.DataRowVersion.Current, false, null));
            // First Integer in command 16. An Integer size of 0 follows the same rule as in
            // command 3.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(456271), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(456271), global::System.Data.DataRowVersion.Current, false, null));
            // Dates in these long lists all give size 0 and leave the size to the provider.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448659), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448659), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(404171), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(404171), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405474), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405474), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405061), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405061), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405064), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405064), global::System.Data.DataRowVersion.Current, false, null));
            // A 50-character string, the most common width in commands 16 and 17.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405080), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405080), global::System.Data.DataRowVersion.Current, false, null));
            // A 4000-character limit. This key is the only parameter of that width in the method,
            // and it has the same size in command 17.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405315), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405315), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405342), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405342), global::System.Data.DataRowVersion.Current, false, null));
            // Boolean parameters give size 2 and take a bool value. Keys 405303 and 445959 are
            // declared this way in both long commands.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405303), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405303), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446056), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446056), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455505), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455505), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446354), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446354), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446422), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446422), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(447935), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(447935), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445706), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445706), global::System.Data.DataRowVersion.Current, false, null));
            // Using int.MaxValue as the size lifts any practical length cap on this string. Key
            // 402220 below is declared the same way in both commands 16 and 17.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445724), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445724), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405141), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405141), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405145), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405145), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401775), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401775), global::System.Data.DataRowVersion.Current, false, null));
            // Integer 448752 is the 24th parameter here but the 5th in command 17, so the two
            // statements order their placeholders differently.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448752), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448752), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448701), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448701), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448640), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448640), global::System.Data.DataRowVersion.Current, false, null));
            // Second Boolean of command 16. It follows the 50-character key 448640 here, but in
            // command 17 it follows 445706.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445959), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445959), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401716), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401716), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401779), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401779), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401784), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401784), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446326), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445587), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445587), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402242), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402242), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402260), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402260), global::System.Data.DataRowVersion.Current, false, null));
            // Second unbounded string in this list, sized int.MaxValue like key 445724.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402220), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402220), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402225), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402225), global::System.Data.DataRowVersion.Current, false, null));
            // Last of command 16's 37 parameters, a date. Command 17 also ends with this key.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(396712), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(396712), global::System.Data.DataRowVersion.Current, false, null));
            // Command 17 has 43 parameters: all 37 keys of command 16 plus six more (401744,
            // 446254, 446261, 446209, 442242 and 442267), arranged in its own order.
            this._commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[17].Connection = this.Connection;
            this._commandCollection[17].CommandText = StringTable.Lookup(458517);
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            // The first four parameters match command 16. From the fifth on the order differs, so
            // a list copied from command 16 would bind values to the wrong placeholders here.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455273), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455273), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455991), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455991), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455461), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455461), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(456271), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(456271), global::System.Data.DataRowVersion.Current, false, null));
            // Integer 448752 moves up to fifth place here, with the 50-character keys 448701 and
            // 448640 right behind it.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448752), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448752), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448701), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448701), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448640), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448640), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(448659), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(448659), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(404171), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(404171), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405474), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405474), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405061), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405061), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405064), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405064), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405080), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405080), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405315), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405315), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405342), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405342), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405303), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405303), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446056), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446056), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(455505), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(455505), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446354), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446354), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446422), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446422), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(447935), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(447935), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445706), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445706), global::System.Data.DataRowVersion.Current, false, null));
            // Boolean 445959 sits directly after 445706 here, a different neighbour from the one
            // it has in command 16.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445959), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445959), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445724), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445724), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405141), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405141), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(405145), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(405145), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401775), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401775), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401779), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401779), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401784), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401784), global::System.Data.DataRowVersion.Current, false, null));
            // Boolean 401744 is one of the six keys only command 17 declares. It is the third
            // Boolean in this list, after 405303 and 445959.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401744), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401744), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(401716), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(401716), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402242), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402242), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402260), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402260), global::System.Data.DataRowVersion.Current, false, null));
            // Unbounded string 402220, with the same int.MaxValue size as in command 16.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402220), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402220), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(445587), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(445587), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446326), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(402225), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(402225), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446254), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446254), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446261), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446261), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(446209), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(446209), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(442242), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(442242), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(442267), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(442267), global::System.Data.DataRowVersion.Current, false, null));
            // Closing date 396712, the last placeholder for both commands 16 and 17.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(StringTable.Lookup(396712), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.Lookup(396712), global::System.Data.DataRowVersion.Current, false, null));
            // Command 18 fills the last index, 18, and takes no parameters.
            this._commandCollection[18] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[18].Connection = this.Connection;
            this._commandCollection[18].CommandText = StringTable.Lookup(441929);
            // After this line every index from 0 to 18 holds a command, so no slot in the array is
            // left null.
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
        }
    }
}

#pragma warning restore 1591
