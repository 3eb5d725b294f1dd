/*
 * Builds the 75 OleDb commands that the adapter keeps in the _commandCollection array, one per
 * slot from 0 to 74. Every command gets the same setup: the object this.Connection returns at call
 * time, CommandType.Text, and SQL text fetched from ResourceStrings.GetMessage by integer key.
 * Parameter names and source columns come from the same lookup. Parameters are added in the order
 * they must bind, because OleDb matches Text-command parameters to placeholders by position, not
 * by name. Each parameter is an input with no initial value, so a value must be assigned, or
 * copied from a DataRow by a data adapter, before the command runs.
 */
namespace EventLogServiceLib.LicenseKeysDsTableAdapters {
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.ComponentModel;

    public partial class LicenseKeysTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Must run before any slot of _commandCollection is read. It allocates a fresh array and
        /// overwrites whatever the field held, so a second call discards the earlier command
        /// objects along with any parameter values already set on them. DebuggerNonUserCode makes
        /// the debugger step over this method when only user code is being debugged. GeneratedCode
        /// names the typed DataSet generator as the method's producer.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        private void InitCommandCollection() {
            // The array length must match the slots filled below. The highest index assigned is
            // 74, so a length of 75 leaves no slot null. Adding a command means raising this
            // number and appending at index 75. Inserting in the middle would shift every later
            // index, and anything that reads a slot by number would then get a different command.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[75];
            // Slot 0 takes no parameters, so it can run once the connection is usable without
            // anything being assigned first. Its text key, 461290, appears in no other slot.
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // The command stores a reference to the connection object returned at this moment. If
            // the adapter later points Connection at a different object, this command keeps the
            // earlier one unless its Connection is assigned again.
            this._commandCollection[0].Connection = this.Connection;
            // The string is fetched once, when this method runs, and stored in CommandText. If the
            // lookup would later return different text for the same key, a command that is already
            // built keeps the old text until this method runs again.
            this._commandCollection[0].CommandText = ResourceStrings.GetMessage(461290);
            // Text means the provider runs the fetched string as a SQL statement, not as a
            // procedure or table name. Under this setting OleDb fills placeholders strictly in
            // parameter-collection order.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            // Slot 1 carries 15 parameters. The first 14 bind current row values and the 15th
            // binds an original value. Slot 2 repeats this list but inserts one long-text
            // parameter (key 482621) at position 7, so every later position is one higher there.
            // Values must be assigned in the order of the slot being used.
            this._commandCollection[1] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = ResourceStrings.GetMessage(472349);
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // Constructor arguments, in order: parameter name, OleDb type, size, direction,
            // precision, scale, source column, row version, source-column null mapping, and
            // initial value. Here the name and the source column use the same key, so a row-driven
            // bind reads the column of the same name. Precision and scale of 0 play no part for
            // text. The null initial value means nothing is sent until a value is assigned.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(431353), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(431353), global::System.Data.DataRowVersion.Current, false, null));
            // Size 255 lets this text reach 255 characters, while the parameter above stops at
            // 100. Size limits the data sent for variable-length types, so a 300-character value
            // here would go out as its first 255 characters.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428929), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428929), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436445), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436445), global::System.Data.DataRowVersion.Current, false, null));
            // Integer is a fixed-width type, and the provider ignores Size for fixed-length types.
            // The 0 passed here therefore changes nothing, and the same holds for the Date
            // parameters that follow.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            // Size 32 is the tightest text cap in this list. A 40-character value for key 482021
            // would be sent as its first 32 characters, in this slot and in slots 2, 40, 41, 54
            // and 56, which use the same cap.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482021), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // Two Date parameters sit next to each other here, at positions 8 and 9. Both accept
            // any DateTime, so swapping their assignments raises no error; the provider simply
            // gets the two dates in reversed roles.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438141), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438141), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482239), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482239), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475159), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475159), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475200), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475200), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436397), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436397), global::System.Data.DataRowVersion.Current, false, null));
            // This parameter's name (key 454359) is not its source column (key 454398), and it
            // uses DataRowVersion.Original. Filled from an edited DataRow, it gets the column
            // value as it stood before the pending edit, while the 14 parameters above get the
            // edited values. A lookup by ParameterName has to use key 454359, not the column key.
            this._commandCollection[1].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 2 has 16 parameters. The only change from slot 1 is key 482621 at position 7.
            // Worked example: the 32-character text for key 482021 is 7th in slot 1 but 8th here,
            // and the original-value parameter moves from 15th to 16th.
            this._commandCollection[2] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = ResourceStrings.GetMessage(481390);
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(431353), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(431353), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428929), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428929), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436445), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436445), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            // A size of int.MaxValue sets no practical cap on this text, unlike the 32-, 50-, 100-
            // and 255-character caps on the other text parameters of this slot.
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482021), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438141), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438141), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482239), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482239), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475159), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475159), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475200), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475200), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436397), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436397), global::System.Data.DataRowVersion.Current, false, null));
            // As in slot 1, the last position binds the pre-edit value of column 454398 under the
            // name from key 454359. Its index here is 15, zero-based.
            this._commandCollection[2].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 3 has one parameter. Its name and source column are both key 454398, and it
            // uses the Current version, so a row-driven bind sends the edited value. Many later
            // slots read the same column as an Original value in their last position.
            this._commandCollection[3] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = ResourceStrings.GetMessage(475330);
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            // With the Current version, an adapter bind reads the row's edited value. When the
            // command is executed directly, row version and source column play no part, and only
            // the value assigned to this position is sent.
            this._commandCollection[3].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 4 binds two values, in this order: an integer for key 481971, then the original
            // value of column 454398. The integer's size of 4 equals the fixed 4-byte width of
            // OleDbType.Integer, so it behaves exactly like the size 0 used for integers
            // elsewhere.
            this._commandCollection[4] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = ResourceStrings.GetMessage(477459);
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 4, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[4].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 5 binds a date (key 454326), an integer (key 452794), and the original value of
            // column 454398. That last parameter is capped at 255 characters, where most slots cap
            // the same name at 100. Example: a 150-character value goes through whole here but
            // would be cut to 100 in slot 4.
            this._commandCollection[5] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = ResourceStrings.GetMessage(477628);
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[5].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 6 binds two values: a date for key 454326 at position 0, then the original
            // column-454398 value at position 1. Assigning them the other way round would put a
            // string where the provider expects a Date.
            this._commandCollection[6] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = ResourceStrings.GetMessage(477895);
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[6].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 7 has the same shape as slot 6, a date followed by an original value of column
            // 454398. Its second parameter, however, is named by key 454398 itself rather than key
            // 454359. Binding is positional, so the difference only shows when a parameter is
            // looked up by name.
            this._commandCollection[7] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[7].Connection = this.Connection;
            this._commandCollection[7].CommandText = ResourceStrings.GetMessage(475398);
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // Here the name and the source column share one key, but the version is Original. Code
            // that fetches this parameter by the name used in other slots' last position (key
            // 454359) will not find it in this slot.
            this._commandCollection[7].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 8 has one parameter, the original column-454398 value. Its type is WChar, the
            // fixed-length Unicode type, where other slots use the variable-length VarWChar for
            // the same name and size. The provider therefore receives a different string type from
            // this slot.
            this._commandCollection[8] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = ResourceStrings.GetMessage(475621);
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 9 runs with no parameters. Its text key, 475759, appears nowhere else, so it is
            // not a variant of any parameterised slot.
            this._commandCollection[9] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[9].Connection = this.Connection;
            this._commandCollection[9].CommandText = ResourceStrings.GetMessage(475759);
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            // Slot 10 uses text key 426316, which slots 11, 22, 24, 28 and 30 also use. All six
            // have one current-value parameter for key 454398. Slot 10 is the only one that caps
            // it at 255 characters instead of 100, so a 200-character value reaches the provider
            // whole only through this slot.
            this._commandCollection[10] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[10].Connection = this.Connection;
            this._commandCollection[10].CommandText = ResourceStrings.GetMessage(426316);
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[10].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 11 is set up exactly like slots 22, 24, 28 and 30: the same text key and one
            // 100-character parameter. They are separate objects, so a value assigned on one
            // slot's parameter is not seen by the others.
            this._commandCollection[11] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[11].Connection = this.Connection;
            this._commandCollection[11].CommandText = ResourceStrings.GetMessage(426316);
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[11].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 12 binds two text values: key 431353 up to 100 characters, then key 428929 up
            // to 255. These are the same first two parameters as slots 1 and 2, with the same
            // caps.
            this._commandCollection[12] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[12].Connection = this.Connection;
            this._commandCollection[12].CommandText = ResourceStrings.GetMessage(436631);
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(431353), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(431353), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[12].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428929), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428929), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 13 takes a single text value for key 480537, capped at 255 characters. Slots 40
            // and 41 also bind this name, at position 27, with the same cap.
            this._commandCollection[13] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[13].Connection = this.Connection;
            this._commandCollection[13].CommandText = ResourceStrings.GetMessage(436783);
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[13].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(480537), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(480537), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 14 gives key 482621 a 4000-character cap, while slots 2, 40, 41, 53, 54 and 56
            // give the same name int.MaxValue. Example: a 5000-character value goes whole through
            // those slots but is cut to its first 4000 characters here.
            this._commandCollection[14] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[14].Connection = this.Connection;
            this._commandCollection[14].CommandText = ResourceStrings.GetMessage(479849);
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[14].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 15 needs no parameter values. Its text key, 482629, is not shared with any
            // other slot.
            this._commandCollection[15] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[15].Connection = this.Connection;
            this._commandCollection[15].CommandText = ResourceStrings.GetMessage(482629);
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            // Slot 16 takes one 50-character text value for key 428956, as a current value. Slots
            // 47 and 70 read the same column as an original value, under the name from key 491331.
            this._commandCollection[16] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[16].Connection = this.Connection;
            this._commandCollection[16].CommandText = ResourceStrings.GetMessage(482682);
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428956), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428956), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 17 sends key 438635 as a fixed-length WChar of 50, while slots 40, 41 and 66
            // send it as VarWChar of the same size. Slot 48 reads that column's original value
            // under another name.
            this._commandCollection[17] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[17].Connection = this.Connection;
            this._commandCollection[17].CommandText = ResourceStrings.GetMessage(428984);
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[17].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438635), global::System.Data.OleDb.OleDbType.WChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438635), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 18 runs without parameters, under text key 438629, which no other slot uses.
            this._commandCollection[18] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[18].Connection = this.Connection;
            this._commandCollection[18].CommandText = ResourceStrings.GetMessage(438629);
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
            // Slot 19 binds three dates: key 442243 first, then column 427295 twice, once under
            // its own name and once under key 429821. Filled from a DataRow, positions 1 and 2 get
            // the same date. A direct caller sets the two separately, for example a start and an
            // end value.
            this._commandCollection[19] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[19].Connection = this.Connection;
            this._commandCollection[19].CommandText = ResourceStrings.GetMessage(441413);
            this._commandCollection[19].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[19].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[19].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427295), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            // The name comes from key 429821 but the source column from key 427295. This second
            // parameter reads the same row column as the one above, so only its position and name
            // tell them apart.
            this._commandCollection[19].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(429821), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 20 needs no parameter values. Its text key is 442289.
            this._commandCollection[20] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[20].Connection = this.Connection;
            this._commandCollection[20].CommandText = ResourceStrings.GetMessage(442289);
            this._commandCollection[20].CommandType = global::System.Data.CommandType.Text;
            // Slot 21 binds two integers (keys 481971 and 484510), then two dates. The fourth
            // parameter, named by key 484586, reads the same column as the third (key 442243). A
            // row-driven bind therefore repeats one date, while a direct caller may pass two
            // different ones.
            this._commandCollection[21] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[21].Connection = this.Connection;
            this._commandCollection[21].CommandText = ResourceStrings.GetMessage(489774);
            this._commandCollection[21].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[21].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[21].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[21].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[21].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484586), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 22 repeats slot 11's setup: text key 426316 and one 100-character current value
            // for key 454398. Choosing one slot over the other changes which object holds the
            // parameter values, not what the command carries.
            this._commandCollection[22] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[22].Connection = this.Connection;
            this._commandCollection[22].CommandText = ResourceStrings.GetMessage(426316);
            this._commandCollection[22].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[22].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 23 binds integers for keys 483388 and 484510, then a date for key 442243. The
            // integers are 32-bit, so values above 2,147,483,647 do not fit in either.
            this._commandCollection[23] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[23].Connection = this.Connection;
            this._commandCollection[23].CommandText = ResourceStrings.GetMessage(484634);
            this._commandCollection[23].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[23].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483388), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483388), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[23].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[23].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 24 is another instance of the text-key-426316 setup, identical to slots 11, 22,
            // 28 and 30. Its parameter collection is its own.
            this._commandCollection[24] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[24].Connection = this.Connection;
            this._commandCollection[24].CommandText = ResourceStrings.GetMessage(426316);
            this._commandCollection[24].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[24].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 25 shares text key 453179 with slot 31 and has the same single parameter: key
            // 431353 as a fixed-length WChar of 100. Slots 1, 2, 12 and 60 send that name as
            // VarWChar instead.
            this._commandCollection[25] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[25].Connection = this.Connection;
            this._commandCollection[25].CommandText = ResourceStrings.GetMessage(453179);
            this._commandCollection[25].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[25].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(431353), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(431353), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 26 binds two timestamps and a 64-bit integer. Both timestamps read column
            // 427295 when filled from a row, though they are named by keys 427275 and 427305.
            // DBTimeStamp sends a DateTime as a date-time structure that includes fractional
            // seconds, unlike the OleDbType.Date used for the same names in slot 27.
            this._commandCollection[26] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[26].Connection = this.Connection;
            this._commandCollection[26].CommandText = ResourceStrings.GetMessage(430240);
            this._commandCollection[26].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[26].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427275), global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[26].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427305), global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            // BigInt carries a 64-bit integer. A count such as 5,000,000,000 fits here, although
            // it exceeds the 2,147,483,647 limit of Integer.
            this._commandCollection[26].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427324), global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427324), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 27 matches slot 26 name for name and in order. The only difference is that its
            // two date parameters are OleDbType.Date, the automation-date encoding, so the
            // provider receives a different date representation from each slot.
            this._commandCollection[27] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[27].Connection = this.Connection;
            this._commandCollection[27].CommandText = ResourceStrings.GetMessage(425997);
            this._commandCollection[27].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[27].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427275), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[27].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427305), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[27].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427324), global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427324), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 28 is configured like slot 11: text key 426316, with key 454398 as a
            // 100-character current value.
            this._commandCollection[28] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[28].Connection = this.Connection;
            this._commandCollection[28].CommandText = ResourceStrings.GetMessage(426316);
            this._commandCollection[28].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[28].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 29 binds two dates, both reading column 427295 when filled from a row. Slot 19
            // has the same pair in positions 1 and 2, after a leading date for key 442243.
            this._commandCollection[29] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[29].Connection = this.Connection;
            this._commandCollection[29].CommandText = ResourceStrings.GetMessage(426995);
            this._commandCollection[29].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[29].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427295), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[29].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(429821), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 30 is the last of the five identical text-key-426316 slots that use a
            // 100-character parameter; slot 10 is the 255-character variant.
            this._commandCollection[30] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[30].Connection = this.Connection;
            this._commandCollection[30].CommandText = ResourceStrings.GetMessage(426316);
            this._commandCollection[30].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[30].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 31 is configured exactly like slot 25: text key 453179 and a WChar of 100 for
            // key 431353.
            this._commandCollection[31] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[31].Connection = this.Connection;
            this._commandCollection[31].CommandText = ResourceStrings.GetMessage(453179);
            this._commandCollection[31].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[31].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(431353), global::System.Data.OleDb.OleDbType.WChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(431353), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 32 binds four values: text for key 428929 (255), text for key 436445 (100), an
            // integer for key 484510, and key 454398 as a current value. Because that last one is
            // not Original, a row-driven bind sends the edited value of column 454398.
            this._commandCollection[32] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[32].Connection = this.Connection;
            this._commandCollection[32].CommandText = ResourceStrings.GetMessage(428146);
            this._commandCollection[32].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[32].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428929), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428929), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[32].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436445), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436445), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[32].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[32].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 33 is slot 32 without the key-436445 parameter. The three remaining values keep
            // their order, so the integer for key 484510 moves from position 2 to position 1.
            this._commandCollection[33] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[33].Connection = this.Connection;
            this._commandCollection[33].CommandText = ResourceStrings.GetMessage(463980);
            this._commandCollection[33].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[33].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428929), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428929), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[33].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[33].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            // Slots 34 through 37 take no parameters. Each has its own text key (462852, 466498,
            // 466600, 471711), so none needs values set before it runs.
            this._commandCollection[34] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[34].Connection = this.Connection;
            this._commandCollection[34].CommandText = ResourceStrings.GetMessage(462852);
            this._commandCollection[34].CommandType = global::System.Data.CommandType.Text;
            // Slot 35 is parameterless, under text key 466498.
            this._commandCollection[35] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[35].Connection = this.Connection;
            this._commandCollection[35].CommandText = ResourceStrings.GetMessage(466498);
            this._commandCollection[35].CommandType = global::System.Data.CommandType.Text;
            // Slot 36 is parameterless, under text key 466600.
            this._commandCollection[36] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[36].Connection = this.Connection;
            this._commandCollection[36].CommandText = ResourceStrings.GetMessage(466600);
            this._commandCollection[36].CommandType = global::System.Data.CommandType.Text;
            // Slot 37 is parameterless, under text key 471711.
            this._commandCollection[37] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[37].Connection = this.Connection;
            this._commandCollection[37].CommandText = ResourceStrings.GetMessage(471711);
            this._commandCollection[37].CommandType = global::System.Data.CommandType.Text;
            // Slot 38 binds a 50-character text for key 486961, then the original value of column
            // 454398. Slots 40, 41 and 56 also bind key 486961, with the same cap.
            this._commandCollection[38] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[38].Connection = this.Connection;
            this._commandCollection[38].CommandText = ResourceStrings.GetMessage(474531);
            this._commandCollection[38].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[38].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486961), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486961), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[38].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 39 needs no parameter values. Its text key, 474748, is used nowhere else.
            this._commandCollection[39] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[39].Connection = this.Connection;
            this._commandCollection[39].CommandText = ResourceStrings.GetMessage(474748);
            this._commandCollection[39].CommandType = global::System.Data.CommandType.Text;
            // Slot 40 has 28 parameters, all current values, starting with key 454398. Slot 41
            // uses the same names in the same order and adds key 438141 as a 29th. Some types
            // differ: keys 491320 and 427324 are Integer here and BigInt there, and key 486293 is
            // capped at 255 here and 4000 there. Example: 3,000,000,000 fits those positions only
            // in slot 41, since Integer tops out at 2,147,483,647.
            this._commandCollection[40] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[40].Connection = this.Connection;
            this._commandCollection[40].CommandText = ResourceStrings.GetMessage(474958);
            this._commandCollection[40].CommandType = global::System.Data.CommandType.Text;
            // Unlike most slots with parameters, slot 40 has no Original-version parameter. A
            // row-driven bind therefore sends only edited values, and column 454398 appears once,
            // as its current value.
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475159), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475159), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475200), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475200), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427295), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // Key 487109 is bound only by slots 40 and 41, in both cases as a Date at position 7.
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487109), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487109), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428956), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428956), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            // Boolean is fixed-width, so the provider ignores this size of 2. Slot 41 passes 0 for
            // the same names, and the value sent is the same.
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486207), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486207), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(485968), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(485968), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486993), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486993), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(453161), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(453161), global::System.Data.DataRowVersion.Current, false, null));
            // This position (15) and position 25 (key 489521) have no practical length cap. The
            // other text parameters in this slot are capped at 32, 50 or 255 characters.
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482021), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438635), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438635), global::System.Data.DataRowVersion.Current, false, null));
            // Key 491320 is a 32-bit Integer at position 18 here. In slot 41 the same position is
            // BigInt, which is one of the type differences between the two slots.
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491320), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(491320), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486293), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486293), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487025), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487025), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427324), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427324), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486961), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486961), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483808), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483808), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(489521), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(489521), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(480537), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(480537), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[40].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483388), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483388), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 41 binds 29 values. The first 28 line up one to one with slot 40, so values
            // assigned by position for slot 40 land on the same names here. Position 28 (key
            // 438141) still has to be set separately.
            this._commandCollection[41] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[41].Connection = this.Connection;
            this._commandCollection[41].CommandText = ResourceStrings.GetMessage(459340);
            this._commandCollection[41].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475159), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475159), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475200), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475200), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427295), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427295), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487109), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487109), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(428956), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428956), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            // This Boolean uses size 0 where slot 40 uses 2. The provider ignores size for
            // fixed-length types, so both send the same flag.
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486207), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486207), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(485968), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(485968), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486993), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486993), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(453161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(453161), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482021), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438635), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438635), global::System.Data.DataRowVersion.Current, false, null));
            // BigInt at position 18 accepts 64-bit values that slot 40's Integer at the same
            // position cannot represent.
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491320), global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(491320), global::System.Data.DataRowVersion.Current, false, null));
            // A cap of 4000 characters here, against 255 in slot 40 for the same name. A
            // 1000-character value passes whole here but would be cut to 255 there.
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486293), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486293), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487025), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487025), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427324), global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427324), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486961), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486961), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483808), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483808), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(489521), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(489521), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(480537), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(480537), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483388), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483388), global::System.Data.DataRowVersion.Current, false, null));
            // Position 28 exists only in this slot, not in slot 40. Key 438141 is a 50-character
            // text, as in slots 1, 2 and 58.
            this._commandCollection[41].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438141), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438141), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 42 binds a date (key 452642), an integer (key 454310), a date (key 454326), an
            // integer (key 452794), and then the original value of column 454398. Slot 43 replaces
            // the fourth with key 454343, and slot 44 carries both integers, so it has six
            // parameters.
            this._commandCollection[42] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[42].Connection = this.Connection;
            this._commandCollection[42].CommandText = ResourceStrings.GetMessage(468697);
            this._commandCollection[42].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[42].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452642), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452642), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[42].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454310), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454310), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[42].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[42].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[42].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 43 differs from slot 42 only in its fourth value: an integer for key 454343
            // instead of key 452794. The date and integer order before it is the same.
            this._commandCollection[43] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[43].Connection = this.Connection;
            this._commandCollection[43].CommandText = ResourceStrings.GetMessage(467079);
            this._commandCollection[43].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[43].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452642), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452642), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[43].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454310), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454310), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[43].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[43].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[43].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 44 puts key 452794 at position 3 and key 454343 at position 4. The original
            // value moves to position 5, one later than in slots 42 and 43, so it must be assigned
            // there.
            this._commandCollection[44] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[44].Connection = this.Connection;
            this._commandCollection[44].CommandText = ResourceStrings.GetMessage(454438);
            this._commandCollection[44].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[44].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452642), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452642), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[44].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454310), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454310), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[44].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[44].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[44].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[44].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 45 runs with no parameters, under text key 452892.
            this._commandCollection[45] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[45].Connection = this.Connection;
            this._commandCollection[45].CommandText = ResourceStrings.GetMessage(452892);
            this._commandCollection[45].CommandType = global::System.Data.CommandType.Text;
            // Slots 46, 47 and 48 all start with a Boolean for key 453161 and a date for key
            // 454326. They differ only in the third value: the original value of column 454398
            // here, of column 428956 in slot 47, and of column 438635 in slot 48.
            this._commandCollection[46] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[46].Connection = this.Connection;
            this._commandCollection[46].CommandText = ResourceStrings.GetMessage(453086);
            this._commandCollection[46].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[46].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(453161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(453161), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[46].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[46].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 47 matches slot 46 at positions 0 and 1. Its third parameter is named by key
            // 491331 but reads column 428956 as an original value; slot 70 uses the same pairing.
            this._commandCollection[47] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[47].Connection = this.Connection;
            this._commandCollection[47].CommandText = ResourceStrings.GetMessage(460559);
            this._commandCollection[47].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[47].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(453161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(453161), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[47].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // Here the name and the source column come from different keys. A lookup by
            // ParameterName must use key 491331, while an adapter reads column 428956 from the
            // row's original version.
            this._commandCollection[47].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491331), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428956), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 48's third parameter, named by key 458880, reads column 438635 as an original
            // value. Slots 17 and 66 bind that same column as a current value.
            this._commandCollection[48] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[48].Connection = this.Connection;
            this._commandCollection[48].CommandText = ResourceStrings.GetMessage(460739);
            this._commandCollection[48].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[48].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(453161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(453161), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[48].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // A row-driven bind fills this position with column 438635 as it was before edits, so
            // changing that column in the row does not change what this slot sends.
            this._commandCollection[48].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(458880), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438635), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 49 binds a 255-character text for key 459005, then the original value of column
            // 454398. No other slot uses key 459005.
            this._commandCollection[49] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[49].Connection = this.Connection;
            this._commandCollection[49].CommandText = ResourceStrings.GetMessage(458899);
            this._commandCollection[49].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[49].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(459005), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(459005), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[49].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 50 binds a date for key 477326, then the original value of column 454398. Slots
            // 65, 66, 68 and 72 also bind key 477326, but in later positions.
            this._commandCollection[50] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[50].Connection = this.Connection;
            this._commandCollection[50].CommandText = ResourceStrings.GetMessage(484241);
            this._commandCollection[50].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[50].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[50].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 51 binds two dates, key 486535 and then key 454326, followed by the original
            // value of column 454398. Key 486535 appears only here.
            this._commandCollection[51] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[51].Connection = this.Connection;
            this._commandCollection[51].CommandText = ResourceStrings.GetMessage(486411);
            this._commandCollection[51].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[51].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486535), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486535), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[51].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[51].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 52 binds the uncapped text for key 489521, then the original value of column
            // 454398. Slot 71 has an identical parameter list under a different text key.
            this._commandCollection[52] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[52].Connection = this.Connection;
            this._commandCollection[52].CommandText = ResourceStrings.GetMessage(486582);
            this._commandCollection[52].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[52].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(489521), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(489521), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[52].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 53 binds the uncapped text for key 482621, then the original value of column
            // 454398. Slot 14 uses the same name with a 4000-character cap.
            this._commandCollection[53] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[53].Connection = this.Connection;
            this._commandCollection[53].CommandText = ResourceStrings.GetMessage(486782);
            this._commandCollection[53].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[53].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[53].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 54 binds eight values: integers for keys 454343, 452794 and 481971; long text
            // for key 482621; 32-character text for key 482021; dates for keys 440542 and 454326;
            // and then the original value of column 454398. Slot 55 also has eight values but in a
            // different order, so a value list built for one slot does not line up with the other.
            this._commandCollection[54] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[54].Connection = this.Connection;
            this._commandCollection[54].CommandText = ResourceStrings.GetMessage(465901);
            this._commandCollection[54].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482021), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // Position 7 is the last of eight. It carries the column-454398 value from before the
            // row's pending edits, while positions 0 to 6 carry current values.
            this._commandCollection[54].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 55 puts the dates for keys 440542 and 454326 at positions 2 and 3, and the
            // integer for key 481971 at position 4; slot 54 had that integer at position 2.
            // Positions 5 and 6 take 50-character text for keys 475159 and 475200.
            this._commandCollection[55] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[55].Connection = this.Connection;
            this._commandCollection[55].CommandText = ResourceStrings.GetMessage(460208);
            this._commandCollection[55].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475159), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475159), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475200), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475200), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[55].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 56 binds 18 values. It starts with column 454398 as a current value and ends
            // with that column as an original value under key 454359. A row-driven bind therefore
            // sends both the edited and the pre-edit value of one column. Its types follow slot
            // 41, not slot 40: BigInt for keys 491320 and 427324, and 4000 characters for key
            // 486293.
            this._commandCollection[56] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[56].Connection = this.Connection;
            this._commandCollection[56].CommandText = ResourceStrings.GetMessage(466714);
            this._commandCollection[56].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454398), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(484510), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(484510), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475159), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475159), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475200), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(475200), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486293), global::System.Data.OleDb.OleDbType.VarWChar, 4000, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486293), global::System.Data.DataRowVersion.Current, false, null));
            // BigInt matches slot 41 for key 491320. Slots 40, 68 and 70 send the same name as a
            // 32-bit Integer, so values above 2,147,483,647 pass only through the BigInt slots.
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491320), global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(491320), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486961), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486961), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(485968), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(485968), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487025), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487025), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482621), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482621), global::System.Data.DataRowVersion.Current, false, null));
            // Key 427324 is BigInt here, as in slots 26, 27 and 41. Only slot 40 types it as
            // Integer.
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(427324), global::System.Data.OleDb.OleDbType.BigInt, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(427324), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(453161), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(453161), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(482021), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(482021), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(486993), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(486993), global::System.Data.DataRowVersion.Current, false, null));
            // The last of 18 positions binds the same column as position 0, but from the Original
            // version. Example: a row whose column 454398 was edited from "A" to "B" sends "B" at
            // position 0 and "A" at position 17.
            this._commandCollection[56].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 57 binds an integer for key 454343, dates for keys 440542 and 454326, and the
            // original value of column 454398. Slot 58 starts with the same three and inserts
            // three text values before the original value.
            this._commandCollection[57] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[57].Connection = this.Connection;
            this._commandCollection[57].CommandText = ResourceStrings.GetMessage(440339);
            this._commandCollection[57].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[57].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[57].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[57].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[57].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 58 binds seven values. Its three text values are capped at 50, 50 and 100
            // characters. Example: a 60-character value for key 436397 is cut to 50, while the
            // same length goes through whole for key 436445.
            this._commandCollection[58] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[58].Connection = this.Connection;
            this._commandCollection[58].CommandText = ResourceStrings.GetMessage(440874);
            this._commandCollection[58].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454343), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454343), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438141), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438141), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436397), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436397), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436445), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436445), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[58].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 59 binds an integer for key 452794, then the original value of column 454398.
            this._commandCollection[59] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[59].Connection = this.Connection;
            this._commandCollection[59].CommandText = ResourceStrings.GetMessage(436485);
            this._commandCollection[59].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[59].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(452794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(452794), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[59].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 60 binds text for key 431353, two dates, and the original value of column
            // 454398. Its dates carry size 8, as in slots 61 and 66, while most slots pass 0. For
            // the fixed-width Date type, both sizes give the same result.
            this._commandCollection[60] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[60].Connection = this.Connection;
            this._commandCollection[60].CommandText = ResourceStrings.GetMessage(462425);
            this._commandCollection[60].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[60].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(431353), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(431353), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[60].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(440542), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(440542), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[60].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[60].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 61 binds a 100-character text for key 436445, a date for key 454326, and the
            // original value of column 454398. Slot 60's first parameter is key 431353 instead.
            this._commandCollection[61] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[61].Connection = this.Connection;
            this._commandCollection[61].CommandText = ResourceStrings.GetMessage(462811);
            this._commandCollection[61].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[61].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436445), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436445), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[61].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[61].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 62 binds column 481971 twice: first its current value, then its original value
            // under key 475794. Example: filled from a row whose column 481971 was edited from 3
            // to 5, position 0 gets 5 and position 1 gets 3.
            this._commandCollection[62] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[62].Connection = this.Connection;
            this._commandCollection[62].CommandText = ResourceStrings.GetMessage(461150);
            this._commandCollection[62].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[62].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(481971), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Current, false, null));
            // The source column is the same as the parameter above, and only the row version
            // differs. Looking this parameter up by name needs key 475794.
            this._commandCollection[62].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(475794), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(481971), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 63 binds a date for key 454326, then the original value of column 454398. Slots
            // 64 and 65 keep these two at the ends and insert one value between them.
            this._commandCollection[63] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[63].Connection = this.Connection;
            this._commandCollection[63].CommandText = ResourceStrings.GetMessage(478895);
            this._commandCollection[63].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[63].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[63].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 64 puts a 50-character text for key 436397 in the middle position, between the
            // date and the original value.
            this._commandCollection[64] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[64].Connection = this.Connection;
            this._commandCollection[64].CommandText = ResourceStrings.GetMessage(479008);
            this._commandCollection[64].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[64].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[64].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(436397), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(436397), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[64].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 65 puts a date for key 477326 in the middle position. Slot 66 has the same two
            // leading dates, sized 8, and adds text for key 438635 before the original value.
            this._commandCollection[65] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[65].Connection = this.Connection;
            this._commandCollection[65].CommandText = ResourceStrings.GetMessage(479153);
            this._commandCollection[65].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[65].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[65].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[65].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 66 binds four values: dates for keys 454326 and 477326, a 50-character VarWChar
            // for key 438635, and the original value of column 454398. Slot 17 sends key 438635 as
            // WChar instead.
            this._commandCollection[66] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[66].Connection = this.Connection;
            this._commandCollection[66].CommandText = ResourceStrings.GetMessage(483455);
            this._commandCollection[66].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[66].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[66].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[66].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(438635), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(438635), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[66].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 67 binds a Boolean for key 483808, then the original value of column 454398.
            // Slot 68 has the same Boolean at position 3, after two dates and an integer.
            this._commandCollection[67] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[67].Connection = this.Connection;
            this._commandCollection[67].CommandText = ResourceStrings.GetMessage(483721);
            this._commandCollection[67].CommandType = global::System.Data.CommandType.Text;
            // The size of 2 has no effect on a Boolean. Slots 41 and 68 bind the same name, and
            // only slot 41 passes 0 instead.
            this._commandCollection[67].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483808), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483808), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[67].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 68 binds five values. Its integer for key 491320 is 32-bit here, as in slots 40
            // and 70, whereas slots 41 and 56 send that name as BigInt.
            this._commandCollection[68] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[68].Connection = this.Connection;
            this._commandCollection[68].CommandText = ResourceStrings.GetMessage(483912);
            this._commandCollection[68].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[68].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[68].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[68].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491320), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(491320), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[68].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(483808), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(483808), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[68].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 69 binds integers for keys 487652 and 490793, neither of which is used in any
            // other slot, then the original value of column 454398.
            this._commandCollection[69] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[69].Connection = this.Connection;
            this._commandCollection[69].CommandText = ResourceStrings.GetMessage(488961);
            this._commandCollection[69].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[69].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487652), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487652), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[69].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(490793), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(490793), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[69].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 70 binds an integer for key 491320 and the original value of column 428956
            // under key 491331. Slot 47 uses the same name and column pairing as its third value.
            this._commandCollection[70] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[70].Connection = this.Connection;
            this._commandCollection[70].CommandText = ResourceStrings.GetMessage(491186);
            this._commandCollection[70].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[70].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491320), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(491320), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[70].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(491331), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(428956), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 71 has the same two parameters as slot 52, the uncapped text for key 489521 and
            // the original value of column 454398, but uses text key 491457.
            this._commandCollection[71] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[71].Connection = this.Connection;
            this._commandCollection[71].CommandText = ResourceStrings.GetMessage(491457);
            this._commandCollection[71].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[71].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(489521), global::System.Data.OleDb.OleDbType.VarWChar, int.MaxValue, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(489521), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[71].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 72 binds dates for keys 442243, 477326 and 454326, in that order, then the
            // original value of column 454398. Each of the three date positions accepts any
            // DateTime, so an assignment to the wrong position raises no error.
            this._commandCollection[72] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[72].Connection = this.Connection;
            this._commandCollection[72].CommandText = ResourceStrings.GetMessage(489548);
            this._commandCollection[72].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[72].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[72].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(477326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(477326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[72].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[72].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 73 binds an integer for key 487025, a date for key 454326, and the original
            // value of column 454398. Slots 40, 41 and 56 also bind key 487025 as an Integer.
            this._commandCollection[73] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[73].Connection = this.Connection;
            this._commandCollection[73].CommandText = ResourceStrings.GetMessage(467291);
            this._commandCollection[73].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[73].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(487025), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(487025), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[73].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[73].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 74 is the last slot the 75-element array has room for. It binds a date for key
            // 442243, a date for key 454326, and the original value of column 454398.
            this._commandCollection[74] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[74].Connection = this.Connection;
            this._commandCollection[74].CommandText = ResourceStrings.GetMessage(467473);
            this._commandCollection[74].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[74].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(442243), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(442243), global::System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[74].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454326), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454326), global::System.Data.DataRowVersion.Current, false, null));
            // This is the final Parameters.Add of the method. After it, indices 0 to 74 all hold a
            // configured command, each with its own parameter collection.
            this._commandCollection[74].Parameters.Add(new global::System.Data.OleDb.OleDbParameter(ResourceStrings.GetMessage(454359), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, ResourceStrings.GetMessage(454398), global::System.Data.DataRowVersion.Original, false, null));
        }
    }
}
