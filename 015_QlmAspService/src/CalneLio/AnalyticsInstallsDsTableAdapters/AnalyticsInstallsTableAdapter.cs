#pragma warning disable 1591

namespace CalneLio.AnalyticsInstallsDsTableAdapters {
    
    
    public partial class AnalyticsInstallsTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Builds the connection object only; nothing opens it here. It must run before anything
        /// reads the connection, because InitCommands attaches every command to it. The attributes
        /// make the debugger step over this method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // A fresh, closed OleDbConnection. The data adapter opens it when a fill needs it and
            // closes it again afterwards if it found it closed.
            this.connection = new global::System.Data.OleDb.OleDbConnection();
            // Read from application settings at the moment this runs. Changing the setting
            // afterwards does not affect a connection that already exists.
            this.connection.ConnectionString = global::CalneLio.Properties.Settings.Default.QlmDatabaseConnectionString;
        }
        
        /// <summary>
        /// Creates all eighteen commands in one pass. Indexes 0 to 17 are each assigned exactly
        /// once, and Fill uses only index 0. Every parameter uses the ten-argument OleDbParameter
        /// constructor: name, type, size, direction, precision, scale, source column, source row
        /// version, null mapping and value. The initial value is always null, so callers must
        /// supply values before running a parameterised command.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommands() {
            // Fixed length of 18, which matches the highest index assigned below, 17. Adding a
            // command means raising this number, or the assignment throws
            // IndexOutOfRangeException.
            this.commandCollection = new global::System.Data.OleDb.OleDbCommand[18];
            this.commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // Reads the Connection property rather than the field, so whatever that property
            // supplies becomes the shared connection for this command.
            this.commandCollection[0].Connection = this.Connection;
            // The SQL comes from the message table by number rather than from a literal. Changing
            // the query means changing the text stored under this number.
            this.commandCollection[0].CommandText = ResourceStrings.GetMessage(322254);
            // Text means the string is run as SQL rather than as a procedure name.
            this.commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            // Command 1 takes fifteen inputs. OLE DB ignores parameter names when binding and
            // matches by order, so the first parameter fills the first placeholder, the second
            // fills the second, and so on. Reordering these Add calls silently shifts values into
            // the wrong columns.
            this.commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[1].Connection = this.Connection;
            this.commandCollection[1].CommandText = ResourceStrings.GetMessage(300139);
            this.commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // For variable-length text, Size caps what is sent: at most 50 characters go to the
            // database, so a 60-character value arrives as its first 50. The source column and
            // Current version matter only when the command is fed from a DataRow, where the
            // parameter then reads the row's current value.
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277052), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277206), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277206), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277221), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277221), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277295), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277295), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277407), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277407), global::System.Data.DataRowVersion.Current, false, null));
            // The only Boolean input in this set. It is the sixth parameter in commands 1 and 2
            // and the fifth in commands 15 and 16, because those two drop the leading parameter.
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277431), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277431), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(320978), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(320978), global::System.Data.DataRowVersion.Current, false, null));
            // Date is a fixed-size type, so the size of 0 does not limit it. In command 12 the
            // same type is declared with size 8.
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(274182), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(274182), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321012), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321012), global::System.Data.DataRowVersion.Current, false, null));
            // The largest bounded text input here, at 255 characters. Only command 11's second
            // parameter shares that limit without mapping to a source column.
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321396), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321396), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321122), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321122), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321040), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321040), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277453), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277453), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271002), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271002), global::System.Data.DataRowVersion.Current, false, null));
            // The last of the fifteen inputs of command 1. This same thirteen-value run, from the
            // second parameter through this one, is repeated for commands 2, 15 and 16, so a
            // change here must be matched in all four.
            this.commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271038), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271038), global::System.Data.DataRowVersion.Current, false, null));
            // Command 2 repeats command 1's fifteen parameters in the same order and then adds
            // three more. Its SQL must therefore have eighteen placeholders in exactly that
            // sequence.
            this.commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[2].Connection = this.Connection;
            this.commandCollection[2].CommandText = ResourceStrings.GetMessage(273751);
            this.commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277052), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277206), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277206), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277221), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277221), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277295), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277295), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277407), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277407), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277431), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277431), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(320978), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(320978), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(274182), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(274182), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321012), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321012), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321396), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321396), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321122), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321122), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321040), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321040), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277453), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277453), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271002), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271002), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271038), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271038), global::System.Data.DataRowVersion.Current, false, null));
            // The three trailing text inputs have Size int.MaxValue, so no practical length cap
            // applies to them. They must stay after the fifteen shared ones to line up with the
            // later placeholders.
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277129), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277129), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277125), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277125), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277137), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277137), global::System.Data.DataRowVersion.Current, false, null));
            // A single-input command whose parameter reuses the first name and 50-character limit
            // from commands 1 and 2.
            this.commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[3].Connection = this.Connection;
            this.commandCollection[3].CommandText = ResourceStrings.GetMessage(277165);
            this.commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277052), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Current, false, null));
            // Takes no parameters, so it can run as soon as the connection is usable.
            this.commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[4].Connection = this.Connection;
            this.commandCollection[4].CommandText = ResourceStrings.GetMessage(322635);
            this.commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            // Declares its one input as WChar, fixed-length, rather than VarWChar. It also uses
            // the Original row version, so a command fed from a DataRow reads the value the row
            // had when loaded, not the edited value.
            this.commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[5].Connection = this.Connection;
            this.commandCollection[5].CommandText = ResourceStrings.GetMessage(277895);
            this.commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277052), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Original, false, null));
            // One Date input read from the Original row version, so when fed from a DataRow it
            // takes the date as first loaded.
            this.commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[6].Connection = this.Connection;
            this.commandCollection[6].CommandText = ResourceStrings.GetMessage(277046);
            this.commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(274182), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(274182), global::System.Data.DataRowVersion.Original, false, null));
            // The only command run as a stored procedure: CommandText is the procedure name rather
            // than SQL.
            this.commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[7].Connection = this.Connection;
            this.commandCollection[7].CommandText = ResourceStrings.GetMessage(272646);
            this.commandCollection[7].CommandType = global::System.Data.CommandType.StoredProcedure;
            // The only parameter with ReturnValue direction. After execution its Value holds the
            // procedure's integer result, and no source column is mapped. Precision and scale are
            // the only non-zero ones in the set.
            this.commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(272695), global::System.Data.OleDb.OleDbType.Integer, int.MaxValue, global::System.Data.ParameterDirection.ReturnValue, 10, 255, null, global::System.Data.DataRowVersion.Current, false, null));
            // Parameterless text command.
            this.commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[8].Connection = this.Connection;
            this.commandCollection[8].CommandText = ResourceStrings.GetMessage(303939);
            this.commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            // Parameterless text command.
            this.commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[9].Connection = this.Connection;
            this.commandCollection[9].CommandText = ResourceStrings.GetMessage(306623);
            this.commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            // One fixed-length WChar input of 50 characters. Unlike command 5, it reads the
            // Current version when fed from a DataRow.
            this.commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[10].Connection = this.Connection;
            this.commandCollection[10].CommandText = ResourceStrings.GetMessage(272762);
            this.commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277052), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Current, false, null));
            // Two text inputs of up to 100 and 255 characters. Neither names a source column, so
            // they cannot be filled from a DataRow and must be set directly by the caller.
            this.commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[11].Connection = this.Connection;
            this.commandCollection[11].CommandText = ResourceStrings.GetMessage(300484);
            this.commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(299215), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(305070), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null));
            // Two inputs, in order a Date and then a text value.
            this.commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[12].Connection = this.Connection;
            this.commandCollection[12].CommandText = ResourceStrings.GetMessage(303517);
            this.commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(273674), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(273674), global::System.Data.DataRowVersion.Current, false, null));
            // Named differently from the first parameter of commands 1 and 2 but mapped to the
            // same source column, read from the Original version. When fed from a DataRow, it
            // sends the value the row had before editing, even if the current value has changed.
            this.commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271058), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Original, false, null));
            // Parameterless text command.
            this.commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[13].Connection = this.Connection;
            this.commandCollection[13].CommandText = ResourceStrings.GetMessage(273688);
            this.commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            // Three inputs in order: an Integer, a Date, and the same original-version text value
            // used as the last input of commands 12, 15, 16 and 17.
            this.commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[14].Connection = this.Connection;
            this.commandCollection[14].CommandText = ResourceStrings.GetMessage(303671);
            this.commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            // Integer is fixed-size, so the size of 0 places no limit on it.
            this.commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(303810), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(303810), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(303829), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(303829), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271058), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Original, false, null));
            // Command 15 takes fourteen inputs: the thirteen shared values from command 1, without
            // its leading text and Date inputs, then one trailing original-version value. With the
            // trailing value last, the fourteenth placeholder receives the row's pre-edit value.
            this.commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[15].Connection = this.Connection;
            this.commandCollection[15].CommandText = ResourceStrings.GetMessage(319973);
            this.commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277206), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277206), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277221), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277221), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277295), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277295), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277407), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277407), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277431), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277431), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(320978), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(320978), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321012), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321012), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321396), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321396), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321122), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321122), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321040), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321040), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277453), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277453), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271002), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271002), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271038), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271038), global::System.Data.DataRowVersion.Current, false, null));
            // Must remain the last parameter so it meets the final placeholder. Like command 12's
            // version it maps the same source column as the first parameter of commands 1 and 2,
            // but reads the Original version. Here it is VarWChar, while commands 12 and 14
            // declare it as WChar.
            this.commandCollection[15].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271058), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Original, false, null));
            // Command 16 takes twenty inputs: the thirteen shared ones, three pairs of unbounded
            // text values, and the trailing original-version value. Its SQL must use placeholders
            // in that exact order.
            this.commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[16].Connection = this.Connection;
            this.commandCollection[16].CommandText = ResourceStrings.GetMessage(271109);
            this.commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277206), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277206), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277221), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277221), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277295), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277295), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277407), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277407), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277431), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277431), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(320978), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(320978), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321012), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321012), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321396), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321396), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321122), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321122), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(321040), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(321040), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277453), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277453), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271002), global::System.Data.OleDb.OleDbType.VarWChar, 16, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271002), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271038), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271038), global::System.Data.DataRowVersion.Current, false, null));
            // Each unbounded column appears twice in a row: once under its own name and once under
            // a second name mapped to the same source column and version. Fed from a DataRow, both
            // placeholders get the identical value. For example, if that column holds "abc",
            // positions 14 and 15 both receive "abc".
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277129), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277129), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(319511), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277129), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277125), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277125), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(319542), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277125), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(277137), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277137), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(319590), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277137), global::System.Data.DataRowVersion.Current, false, null));
            // The twentieth and last input, read from the Original version. Moving it earlier
            // would shift every later value by one placeholder.
            this.commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271058), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Original, false, null));
            // Two inputs: the Date that ends the shared run, read from the Current version, then
            // the original-version text value. Fed from one edited DataRow, it pairs the row's new
            // date with its pre-edit identifying text.
            this.commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this.commandCollection[17].Connection = this.Connection;
            this.commandCollection[17].CommandText = ResourceStrings.GetMessage(306889);
            this.commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271038), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(271038), global::System.Data.DataRowVersion.Current, false, null));
            this.commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(271058), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(277052), global::System.Data.DataRowVersion.Original, false, null));
        }
        
        /// <summary>
        /// Loads rows into the given table using command 0, which has no parameters, so the caller
        /// supplies nothing but the table. The DataObjectMethod attribute marks this as the default
        /// fill method for data-source designers.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(AnalyticsInstallsDs.AnalyticsInstallsDataTable dataTable) {
            // Set on every call, so the fill always uses command 0 whatever the adapter's
            // SelectCommand held before.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // When ClearBeforeFill is false, existing rows stay. The adapter then refreshes rows
            // whose primary key matches, if the table defines one, and otherwise appends. Filling
            // twice without a key and without clearing doubles the rows. A null table fails at
            // Clear when clearing is on.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // DbDataAdapter.Fill opens the connection if it is closed and closes it again
            // afterwards. It returns the number of rows added or refreshed, for example 0 when the
            // query yields no rows.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
    }
}

#pragma warning restore 1591
