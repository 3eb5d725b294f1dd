/*
 * Sets up a table adapter for an installs table in the Qlm3Database. It takes its connection and
 * connection string from the shared DataAccess helper and builds eighteen OLE DB commands. Their
 * text and parameter names are looked up by number in StringTable. Most parameters are tied to
 * table columns: some take a row's current value, and the key parameters take its original value.
 * Fill hands entry 0 of the command collection to the data adapter as its select command, can
 * empty the target table first, and loads the query's rows into it.
 */
namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    using System;
    using System.Data;
    using System.Data.OleDb;
    
    
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// DebuggerNonUserCode makes the debugger step over this method. The method builds the
        /// connection from the shared DataAccess helper instead of from a connection string written
        /// here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // The connection object comes from DataAccess, so how it is created is decided there.
            // This method only stores the result in the adapter's connection field.
            this.connection = global::CalneLio.DataAccess.GetConnection();
            // The connection string is assigned after the object is obtained, so it replaces any
            // string the object arrived with. Passing the Qlm3Database selector points this
            // adapter at that database every time InitConnection runs.
            this.connection.ConnectionString = global::CalneLio.DataAccess.GetConnectionString(global::CalneLio.DataAccess.Qlm3Database);
        }
        
        /// <summary>
        /// Builds the full command set at once. Each command gets the adapter's Connection, a
        /// looked-up command text and a parameter list that must line up with that text.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommands() {
            // The array has eighteen slots, indices 0 to 17. Every slot is filled below in index
            // order, so no entry is left null once this method returns.
            this.commands = new global::System.Data.OleDb.OleDbCommand[18];
            // Command 0 is plain text with no parameters, so it can run without any values being
            // supplied before execution.
            this.commands[0] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[0].Connection = this.Connection;
            // The number only picks an entry from StringTable. The parameters added after each
            // such lookup must match the placeholders in the text it returns, in count and order.
            this.commands[0].CommandText = global::StringTable.GetText(449582);
            this.commands[0].CommandType = global::System.Data.CommandType.Text;
            this.commands[1] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[1].Connection = this.Connection;
            // Command 1 takes fifteen inputs. Nearly all of them are text of bounded length, and
            // each is tied to a column by the same looked-up name that serves as its parameter
            // name.
            this.commands[1].CommandText = global::StringTable.GetText(450466);
            this.commands[1].CommandType = global::System.Data.CommandType.Text;
            // OLE DB binds parameters by position, not by name. These Add calls must therefore
            // stay in the order the placeholders appear in the command text, or each value lands
            // in the wrong column. The ten arguments are name, type, size, direction, precision,
            // scale, source column, row version, null mapping and initial value. With
            // DataRowVersion.Current, a command driven from a DataRow sends the column's edited
            // value.
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453931), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453661), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453661), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453859), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453859), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453836), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453836), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452696), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452696), global::System.Data.DataRowVersion.Current, false, null));
            // A Boolean column is passed as OleDbType.Boolean with a size of 2. The value then
            // travels as the provider's boolean type rather than as text.
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452815), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452815), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452826), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452826), global::System.Data.DataRowVersion.Current, false, null));
            // Date is a fixed-length type, so a size of 0 here leaves the length to the type. This
            // is the first of two date inputs in this command.
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(454139), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(454139), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452747), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452747), global::System.Data.DataRowVersion.Current, false, null));
            // At 255 characters, this is the widest bounded text input in the command. The
            // neighbouring inputs are limited to 100, and longer values are cut to that size when
            // sent.
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452742), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452742), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452781), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452781), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452765), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452765), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453452), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453452), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453488), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453488), global::System.Data.DataRowVersion.Current, false, null));
            // The second date input closes the list, so this command carries fifteen parameters in
            // total.
            this.commands[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453473), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453473), global::System.Data.DataRowVersion.Current, false, null));
            // Command 2 repeats command 1's fifteen parameters with the same names, types, sizes
            // and order. It then adds three more, so its text must hold eighteen placeholders.
            this.commands[2] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[2].Connection = this.Connection;
            this.commands[2].CommandText = global::StringTable.GetText(454632);
            this.commands[2].CommandType = global::System.Data.CommandType.Text;
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453931), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453661), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453661), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453859), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453859), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453836), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453836), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452696), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452696), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452815), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452815), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452826), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452826), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(454139), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(454139), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452747), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452747), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452742), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452742), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452781), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452781), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452765), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452765), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453452), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453452), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453488), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453488), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453473), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453473), global::System.Data.DataRowVersion.Current, false, null));
            // A size of 2147483647 is int.MaxValue, so this and the next two inputs have no
            // practical length limit. They suit long text, which the 50- to 255-character inputs
            // above would cut short.
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448561), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448561), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448523), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448523), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448748), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448748), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[3] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[3].Connection = this.Connection;
            this.commands[3].CommandText = global::StringTable.GetText(448710);
            this.commands[3].CommandType = global::System.Data.CommandType.Text;
            // Command 3 takes one input: the same name and column as the first input of commands 1
            // and 2, sent as its current value.
            this.commands[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453931), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Current, false, null));
            // Commands 4, 8, 9 and 13 add no parameters, so their texts must contain no
            // placeholders.
            this.commands[4] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[4].Connection = this.Connection;
            this.commands[4].CommandText = global::StringTable.GetText(450900);
            this.commands[4].CommandType = global::System.Data.CommandType.Text;
            this.commands[5] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[5].Connection = this.Connection;
            this.commands[5].CommandText = global::StringTable.GetText(446790);
            this.commands[5].CommandType = global::System.Data.CommandType.Text;
            // DataRowVersion.Original makes an adapter read the column's value as it was when the
            // row was loaded or last accepted. An edit made in memory therefore does not change
            // the value sent here. WChar is the fixed-length form of the text type used by the
            // other inputs.
            this.commands[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453931), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Original, false, null));
            this.commands[6] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[6].Connection = this.Connection;
            this.commands[6].CommandText = global::StringTable.GetText(446921);
            this.commands[6].CommandType = global::System.Data.CommandType.Text;
            // Command 6 takes a single date that also comes from the row's original version, not
            // from its edited value.
            this.commands[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(454139), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(454139), global::System.Data.DataRowVersion.Original, false, null));
            this.commands[7] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[7].Connection = this.Connection;
            this.commands[7].CommandText = global::StringTable.GetText(454036);
            // With CommandType.StoredProcedure, the looked-up text is run as the name of a
            // procedure rather than as a statement.
            this.commands[7].CommandType = global::System.Data.CommandType.StoredProcedure;
            // ReturnValue direction makes the provider write the procedure's return code into this
            // parameter after execution. Read it from the parameter's Value once the call
            // completes. The source column is null, so no table column is tied to it. With OLE DB
            // the return value parameter has to be first in the collection, and here it is the
            // only one.
            this.commands[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453639), global::System.Data.OleDb.OleDbType.Integer, 2147483647, global::System.Data.ParameterDirection.ReturnValue, 10, 255, null, global::System.Data.DataRowVersion.Current, false, null));
            this.commands[8] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[8].Connection = this.Connection;
            this.commands[8].CommandText = global::StringTable.GetText(455995);
            this.commands[8].CommandType = global::System.Data.CommandType.Text;
            this.commands[9] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[9].Connection = this.Connection;
            this.commands[9].CommandText = global::StringTable.GetText(456264);
            this.commands[9].CommandType = global::System.Data.CommandType.Text;
            this.commands[10] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[10].Connection = this.Connection;
            this.commands[10].CommandText = global::StringTable.GetText(446594);
            this.commands[10].CommandType = global::System.Data.CommandType.Text;
            // Command 10 uses the same fixed-length key input as command 5. It sends the current
            // value instead of the original, so an edited key is what gets passed.
            this.commands[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453931), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[11] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[11].Connection = this.Connection;
            this.commands[11].CommandText = global::StringTable.GetText(451721);
            this.commands[11].CommandType = global::System.Data.CommandType.Text;
            // Command 11 takes two text inputs of 100 and 255 characters. Their looked-up names
            // differ from those in commands 1 and 2.
            this.commands[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448608), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448617), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            this.commands[12] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[12].Connection = this.Connection;
            this.commands[12].CommandText = global::StringTable.GetText(448626);
            this.commands[12].CommandType = global::System.Data.CommandType.Text;
            // Unlike the other date inputs, this one gives an explicit size of 8. Its name and
            // source column are the same lookup, so it reads that column's current value.
            this.commands[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(446874), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(446874), global::System.Data.DataRowVersion.Current, false, null));
            // The parameter name and the source column come from different lookups. The source is
            // the same column as the first input of commands 1 and 2, but read in its Original
            // version. As the last parameter, it must match the last placeholder in the command
            // text.
            this.commands[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453260), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Original, false, null));
            this.commands[13] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[13].Connection = this.Connection;
            this.commands[13].CommandText = global::StringTable.GetText(446537);
            this.commands[13].CommandType = global::System.Data.CommandType.Text;
            this.commands[14] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[14].Connection = this.Connection;
            this.commands[14].CommandText = global::StringTable.GetText(453619);
            this.commands[14].CommandType = global::System.Data.CommandType.Text;
            // Command 14 sends an integer and a date, both current values, and then the original
            // key as its last input.
            this.commands[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453154), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453154), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453362), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453362), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453260), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Original, false, null));
            this.commands[15] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[15].Connection = this.Connection;
            this.commands[15].CommandText = global::StringTable.GetText(451037);
            this.commands[15].CommandType = global::System.Data.CommandType.Text;
            // Command 15 takes thirteen of command 1's inputs in the same relative order. It skips
            // the first input and the first date input, then ends with the key's original value,
            // for fourteen parameters in all.
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453661), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453661), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453859), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453859), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453836), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453836), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452696), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452696), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452815), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452815), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452826), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452826), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452747), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452747), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452742), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452742), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452781), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452781), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452765), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452765), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453452), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453452), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453488), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453488), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453473), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453473), global::System.Data.DataRowVersion.Current, false, null));
            // The closing key parameter reads the Original version of the first column bound in
            // commands 1 and 2. Here it is declared as VarWChar, whereas commands 12 and 14
            // declare the same key as fixed-length WChar.
            this.commands[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453260), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Original, false, null));
            this.commands[16] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[16].Connection = this.Connection;
            // Command 16 starts with the same thirteen inputs as command 15. It adds the three
            // unbounded text columns of command 2, each bound twice, and ends with the original
            // key, for twenty parameters.
            this.commands[16].CommandText = global::StringTable.GetText(451184);
            this.commands[16].CommandType = global::System.Data.CommandType.Text;
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453661), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453661), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453859), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453859), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453836), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453836), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452696), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452696), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452815), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452815), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452826), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452826), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452747), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452747), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452742), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452742), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452781), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452781), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(452765), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(452765), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453452), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453452), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453488), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453488), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453473), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453473), global::System.Data.DataRowVersion.Current, false, null));
            // First use of this long-text column, sent as its current value.
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448561), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448561), global::System.Data.DataRowVersion.Current, false, null));
            // This parameter has its own name but reads the same source column as the one before
            // it, so both carry the same value. Because binding goes by position, text that uses a
            // value twice needs one parameter for each use.
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(446659), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448561), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448523), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448523), global::System.Data.DataRowVersion.Current, false, null));
            // The second long-text column is bound twice in the same way. The duplicate shares the
            // source column and Current version of the parameter just above it.
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(446638), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448523), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(448748), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448748), global::System.Data.DataRowVersion.Current, false, null));
            // The third long-text column also appears twice, keeping the pairs in matching order:
            // first use, then repeat.
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(446640), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(448748), global::System.Data.DataRowVersion.Current, false, null));
            // The original key value comes last, after all twenty-odd current values. Inputs added
            // to this command must therefore go before it to keep the final placeholder bound to
            // the key.
            this.commands[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453260), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Original, false, null));
            this.commands[17] = new global::System.Data.OleDb.OleDbCommand();
            this.commands[17].Connection = this.Connection;
            // Command 17 takes only two inputs: the current value of the second date column, and
            // then the original key.
            this.commands[17].CommandText = global::StringTable.GetText(447602);
            this.commands[17].CommandType = global::System.Data.CommandType.Text;
            // This date column is the same one that ends the fifteen-input lists of commands 1 and
            // 2, read here as its current value.
            this.commands[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453473), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453473), global::System.Data.DataRowVersion.Current, false, null));
            this.commands[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(global::StringTable.GetText(453260), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, global::StringTable.GetText(453931), global::System.Data.DataRowVersion.Original, false, null));
        }
        
        /// <summary>
        ///Represents the method to fill a data table with data from the database.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(global::CalneLio.AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            // The select command is reassigned on every call, so Fill always runs entry 0 of
            // CommandCollection, even if another command was set on the adapter before. The
            // command at index 0 in InitCommands has no parameters, so nothing needs to be set
            // before it runs.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // When ClearBeforeFill is true, the table is emptied so that only the rows from this
            // query remain. When it is false, loaded rows are added to existing ones. Rows whose
            // primary key matches an existing row update that row rather than duplicate it. The
            // dataTable argument must not be null.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // DataAdapter.Fill opens the connection if it is closed and closes it again when done.
            // It returns the number of rows added or refreshed in the table, which is 0 when the
            // query yields no rows.
            return this.Adapter.Fill(dataTable);
        }
    }
}
