/*
 * Builds the adapter's fixed set of 19 OLE DB text commands, all on the adapter's connection, and
 * stores them in the `_commandCollection` array for the rest of the class to use by array index.
 * Every SQL text, parameter name and source-column name comes from `ResourceStrings.GetMessage`,
 * keyed by a numeric id. A parameter and its source column always use the same id. Eight commands
 * take no input. The others declare typed input parameters whose values start as null. Because OLE
 * DB text commands bind parameters by position, the order of each `Parameters.Add` sequence must
 * match the placeholders in that command's resolved SQL text.
 */
namespace EventLogServiceLib.LicenseKeysHistoryDsTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class LicenseKeysHistoryTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// `DebuggerNonUserCode` makes a debugger with Just My Code enabled step over this method.
        /// `InitCommandCollection` has no return value. Its only effect is to replace
        /// `_commandCollection` with a new, fully populated array, so any command objects built by
        /// an earlier call are no longer referenced from that field. Each run also repeats every
        /// `ResourceStrings.GetMessage` lookup, one per command text plus two per parameter. For
        /// example, command 16 alone costs 1 + 37 × 2 = 75 lookups.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array has exactly 19 slots, and the statements below fill every index from 0 to
            // 18 with no gaps. A command has no name here, only its position. Removing or
            // inserting a block changes the index of every later command for any code that reads
            // `_commandCollection[n]`. Adding a command means raising this length as well;
            // otherwise the extra assignment throws `IndexOutOfRangeException` at run time.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[19];

            // Command 0 has no parameters, so its resolved SQL text must contain no positional
            // placeholders. Executing it needs only an open connection. The same four-step pattern
            // repeats for every slot: create the command, attach the connection, set the text, set
            // the command type.
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // The command gets whatever object `this.Connection` returns at the moment this method
            // runs. All 19 commands share that one connection object, so opening, closing or
            // replacing the connection affects every one of them. Commands built earlier keep the
            // connection reference they were given here.
            this._commandCollection[0].Connection = this.Connection;
            // The SQL is not written in this file. It is the string returned for id 381802 at
            // initialization time, so what this command does can only be read from that resource.
            this._commandCollection[0].CommandText = ResourceStrings.GetMessage(381802);
            // `CommandType.Text` sends the resolved string as literal SQL. The OLE DB provider
            // binds parameters to `?` placeholders in order of appearance, not by name, which is
            // why the parameter order in later blocks matters.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;

            // Command 1 also has no parameters. It differs from command 0 only in its resource id,
            // 384500.
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = ResourceStrings.GetMessage(384500);
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;

            // Command 2 takes two string parameters. Both use `DataRowVersion.Original`, which
            // only matters when the parameters are filled from a `DataRow`. In that case they read
            // the row's values from before any edits. A value assigned directly to `Value` ignores
            // `SourceVersion`.
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = ResourceStrings.GetMessage(362254);
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // The constructor arguments are, in order: name, OLE DB type, size, direction,
            // precision, scale, source column, source version, source-column null mapping, and
            // initial value. With `VarWChar` and size 100, at most 100 characters of the value are
            // sent to the provider. Precision and scale are 0 because they do not apply to
            // strings. The initial value is null, so a value must be supplied before execution.
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Original, false, null));
            // This second parameter binds to the second placeholder in command 2's text. Its size
            // of 255 caps the characters sent at 255. The same resource id, 339715, appears with
            // size 255 in commands 7, 9, 10, 16 and 17.
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339715), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339715), global::System.Data.DataRowVersion.Original, false, null));

            // Command 3 takes a single integer parameter. Like command 2, it reads the `Original`
            // row version when filled from a `DataRow`.
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = ResourceStrings.GetMessage(383764);
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            // For a fixed-width type such as `Integer`, the provider takes the width from the
            // type. The size argument of 0 therefore places no limit on the value.
            this._commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383875), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383875), global::System.Data.DataRowVersion.Original, false, null));

            // Command 4 takes the parameter named by resource 339000 alone, now with the `Current`
            // row version.
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = ResourceStrings.GetMessage(383936);
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            // This parameter is declared `WChar`, a fixed-length wide-character type, while every
            // other use of resource 339000 here is `VarWChar`. Commands 4 and 6 are the only two
            // that differ this way. Any edit that unifies the types changes what is sent to the
            // provider for these two commands.
            this._commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));

            // Command 5 takes two parameters: the same 100-character string used across most
            // commands, then a date.
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = ResourceStrings.GetMessage(379756);
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));
            // The date parameter is given size 8, while the same resource id 339624 gets size 0 in
            // commands 8, 16 and 17. Because `Date` is fixed-width, the size value does not cap
            // the data, so both settings bind the same way.
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339624), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339624), global::System.Data.DataRowVersion.Current, false, null));

            // Command 6 repeats command 4's single-parameter shape, including the `WChar` type.
            // Only the SQL resource id, 337032, differs.
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = ResourceStrings.GetMessage(337032);
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));

            // Command 7 takes three parameters in this order: the 100-character string, the date
            // (339624, size 8), then the 255-character string (339715). Its SQL text must place
            // its three `?` markers in that same sequence.
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            this._commandCollection[7].CommandText = ResourceStrings.GetMessage(339486);
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339624), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339624), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339715), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339715), global::System.Data.DataRowVersion.Current, false, null));

            // Command 8 takes the same two parameters as command 5, with a different SQL text
            // (339819) and a date size of 0 instead of 8.
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = ResourceStrings.GetMessage(339819);
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));
            // Because the size is ignored for `Date`, this parameter binds the same way as its
            // size-8 counterpart in command 5.
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339624), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339624), global::System.Data.DataRowVersion.Current, false, null));

            // Command 9 takes four parameters in this order: 339715 (string, 255), 342759 (string,
            // 100), 336902 (integer), then 339000 (string, 100).
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            this._commandCollection[9].CommandText = ResourceStrings.GetMessage(379270);
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339715), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339715), global::System.Data.DataRowVersion.Current, false, null));
            // This is the only parameter command 9 has that command 10 lacks. Command 10 otherwise
            // repeats the same names in the same relative order.
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342759), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342759), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336902), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336902), global::System.Data.DataRowVersion.Current, false, null));
            // Resource 339000 comes last here and in command 10, although it comes first in
            // commands 2, 5, 7, 8, 16 and 17. Its position follows where its placeholder sits in
            // each command's SQL, not any fixed rule.
            this._commandCollection[9].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));

            // Command 10 takes three parameters: 339715, 336902 and 339000. Its fourth line from
            // command 9 is absent, so each value here binds one placeholder earlier than its
            // counterpart in command 9 after the first.
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            this._commandCollection[10].CommandText = ResourceStrings.GetMessage(383307);
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            // Same type and 255 size as the first parameter of command 9. A string longer than 255
            // characters is cut to that length when sent.
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339715), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339715), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336902), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336902), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));

            // Commands 11 through 15 are all parameterless text commands, like 0 and 1. Each one's
            // behavior is defined entirely by its resolved SQL resource.
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            this._commandCollection[11].CommandText = ResourceStrings.GetMessage(381612);
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;

            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            this._commandCollection[12].CommandText = ResourceStrings.GetMessage(381690);
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;

            // Command 13 is another parameterless text command, resolved from resource 362364.
            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            this._commandCollection[13].CommandText = ResourceStrings.GetMessage(362364);
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;

            // Command 14, resolved from resource 363890, takes no parameters.
            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            this._commandCollection[14].CommandText = ResourceStrings.GetMessage(363890);
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;

            // Command 15, resolved from resource 378519, takes no parameters.
            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            this._commandCollection[15].CommandText = ResourceStrings.GetMessage(378519);
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;

            // Command 16 declares 37 input parameters, so its SQL text must contain 37 positional
            // placeholders in matching order. The first parameter binds to the first `?`, the
            // fifth (382571, a date) to the fifth, and so on. It shares all 37 resource ids with
            // command 17 but in a different order.
            this._commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[16].Connection = this.Connection;
            this._commandCollection[16].CommandText = ResourceStrings.GetMessage(378684);
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            // The first three parameters, 339000, 382530 and 339715, are the same and in the same
            // order in commands 16 and 17. After that the two orders diverge.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382530), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382530), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339715), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339715), global::System.Data.DataRowVersion.Current, false, null));
            // The parameter named by 382461 is an integer. The size argument of 0 is ignored
            // because the type is fixed-width.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382461), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382461), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382571), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382571), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381004), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381004), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381058), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381058), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381120), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381120), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381528), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381528), global::System.Data.DataRowVersion.Current, false, null));
            // String sizes in this command vary: 50, 4000, 32, 100, 255 and `int.MaxValue`. Each
            // sets the most characters the provider receives for that value, so a longer value is
            // cut at that length.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(377529), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(377529), global::System.Data.DataRowVersion.Current, false, null));
            // Size 4000 is the largest finite cap in this method. Resource 377540 uses it in both
            // command 16 and command 17.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(377540), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(377540), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(377559), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(377559), global::System.Data.DataRowVersion.Current, false, null));
            // `Boolean` is fixed-width, so the size argument of 2 does not limit the value.
            // Resources 379007 and 379061 use the same `Boolean`, size 2 setting in both large
            // commands.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379007), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379007), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(391841), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(391841), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339624), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339624), global::System.Data.DataRowVersion.Current, false, null));
            // Resources 391914 and 391928 are adjacent integer parameters. They keep this
            // adjacency and relative order in command 17 as well.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(391914), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(391914), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(391928), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(391928), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342759), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342759), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342892), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342892), global::System.Data.DataRowVersion.Current, false, null));
            // A size of `int.MaxValue` puts no practical cap on the string length. Resources
            // 336994 and 388587 use this setting in both large commands, so their values are sent
            // in full.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336994), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336994), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336972), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336972), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342853), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342853), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(337020), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(337020), global::System.Data.DataRowVersion.Current, false, null));
            // Resource 336902 here is the 24th parameter. In command 17 it is the 5th. The same
            // name therefore binds to a different placeholder position in each command.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336902), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336902), global::System.Data.DataRowVersion.Current, false, null));
            // Resources 342879 and 382558 come near the end here (25th and 26th) but directly
            // after 336902 near the start of command 17 (6th and 7th). This shows the two lists
            // cannot be edited as one block.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342879), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342879), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382558), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382558), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379061), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379061), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383107), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383107), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383021), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383056), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383056), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379142), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379142), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379241), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379241), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383181), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383181), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(386343), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(386343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(388587), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(388587), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(366068), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(366068), global::System.Data.DataRowVersion.Current, false, null));
            // The last parameter, 364064 (a date), is the final entry in both commands 16 and 17.
            // It binds to the last placeholder in each SQL text.
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(364064), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(364064), global::System.Data.DataRowVersion.Current, false, null));

            // Command 17 declares 43 input parameters: the 37 names used by command 16 plus six
            // more (383079, 368512, 362090, 362232, 363054 and 363195). Its resolved SQL text must
            // contain 43 placeholders in this exact order.
            this._commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[17].Connection = this.Connection;
            this._commandCollection[17].CommandText = ResourceStrings.GetMessage(364150);
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            // These first three parameters match command 16's opening three exactly, in name,
            // type, size and order.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339000), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339000), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382530), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382530), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339715), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339715), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382461), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382461), global::System.Data.DataRowVersion.Current, false, null));
            // Here 336902 and then 342879 and 382558 move forward to positions 5 to 7. As a
            // result, the date group starting with 382571 binds at position 8 instead of 5.
            // Swapping this line with the next would send an integer value to a placeholder whose
            // parameter is declared as a 50-character string.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336902), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336902), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342879), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342879), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382558), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382558), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(382571), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(382571), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381004), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381004), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381058), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381058), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381120), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381120), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(381528), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(381528), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(377529), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(377529), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(377540), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(377540), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(377559), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(377559), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379007), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379007), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(391841), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(391841), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(339624), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(339624), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(391914), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(391914), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(391928), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(391928), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342759), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342759), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342892), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342892), global::System.Data.DataRowVersion.Current, false, null));
            // Resource 379061, a Boolean, comes right after 342892 here. In command 16 it follows
            // 382558, which is another point where the orders differ.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379061), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379061), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336994), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336994), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(336972), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(336972), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(342853), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(342853), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(337020), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(337020), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383021), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383056), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383056), global::System.Data.DataRowVersion.Current, false, null));
            // 383079 is a Boolean parameter that appears only in command 17. It sits between
            // 383056 and 383107, so it shifts every later parameter one position relative to the
            // same names' order.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383079), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383079), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383107), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383107), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(383181), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(383181), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(386343), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(386343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(388587), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(388587), global::System.Data.DataRowVersion.Current, false, null));
            // Here 379241 comes before 379142. Command 16 puts 379142 first, so the two commands
            // reverse this pair's order.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379241), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379241), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(379142), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(379142), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(366068), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(366068), global::System.Data.DataRowVersion.Current, false, null));
            // The five parameters from 368512 to 363195 exist only in command 17. They sit after
            // 366068 and before the final date, 364064, which keeps 364064 in last position as in
            // command 16.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(368512), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(368512), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(362090), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(362090), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(362232), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(362232), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(363054), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(363054), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(363195), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(363195), global::System.Data.DataRowVersion.Current, false, null));
            // The 43rd and last parameter. Adding a parameter after this line also requires one
            // more trailing placeholder in the SQL resource for command 17.
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(364064), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(364064), global::System.Data.DataRowVersion.Current, false, null));

            // Command 18 is the last slot of the 19-element array and takes no parameters. After
            // this block every index from 0 to 18 holds a command bound to the same connection.
            this._commandCollection[18] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[18].Connection = this.Connection;
            // Its text comes from resource 363458, resolved once here like all the others. A later
            // change to that resource's content is not picked up until this method runs again.
            this._commandCollection[18].CommandText = ResourceStrings.GetMessage(363458);
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
        }
    }
}
