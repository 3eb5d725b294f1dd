/*
 * Builds the OleDb connection and command set for a customers table adapter component, then reads
 * customer rows through it. InitConnection creates the adab connection and gives it a connection
 * string derived from ConnectionSettings.GetDefault(). InitCommands fills a fixed array of
 * twenty-five text commands. Each command gets a connection from ResolveConnection(this), a
 * statement fetched from StringTable by numeric key and, for some slots, an ordered list of input
 * parameters. Fill and GetData both point the Adapter's SelectCommand at CommandCollection[0] and
 * load rows into a typed customers table: Fill uses a table the caller supplies, and GetData uses
 * a fresh one.
 */
namespace CalneLio.CustomersDsTableAdapters {
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Data.OleDb;
    
    public partial class CustomersTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Sets up the adab connection in two steps. SelfHolder0762.CreateConnection supplies the
        /// connection object, and its connection string is then set from ConnectionStringProvider
        /// applied to the default settings. The DebuggerNonUserCode attribute on this and the other
        /// methods makes a debugger running with Just My Code step over them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // Assigning adab replaces whatever connection the field held before, and this method
            // does nothing further with the previous object.
            adab = SelfHolder0762.CreateConnection();
            // The connection string is computed once, at this call. Nothing in this method keeps
            // adab in step with later changes to the default settings unless InitConnection runs
            // again.
            InstanceHolder357.SetConnectionString(adab, ConnectionStringProvider.GetConnectionString(ConnectionSettings.GetDefault()));
        }
        
        /// <summary>
        /// Fills every slot of adac, indices 0 through 24, each exactly once, with the same four
        /// steps: create the command, bind a connection, set its text from StringTable and mark it
        /// CommandType.Text. Parameterised slots then get their parameters appended one by one.
        /// Slots 0, 4, 7, 11 to 17 and 20 take no parameters, so eleven of the twenty-five commands
        /// run without caller-supplied values.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommands() {
            // The array length fixes how many commands exist. Adding a command means raising 25
            // and filling the new slot, because any slot left unassigned stays null.
            this.adac = new global::System.Data.OleDb.OleDbCommand[25];
            // Slot 0 takes no parameters, so what it reads is fixed entirely by the text behind
            // key 327899.
            this.adac[0] = CommandFactory.CreateCommand();
            // ResolveConnection(this) is called afresh for every slot, and each command keeps
            // whatever connection that call returned at build time.
            ConnectionAssigner.SetConnection(this.adac[0], EventHandlerFactory.ResolveConnection(this));
            // Command text is looked up by key rather than written inline. Slots 10 and 19 both
            // use key 342642, so they run the same statement.
            CommandTextSetter.SetCommandText(this.adac[0], StringTable.GetText(327899));
            // CommandType.Text makes the provider treat the text as a statement to execute, not as
            // a procedure or table name.
            CommandTypeSetter.SetCommandType(this.adac[0], global::System.Data.CommandType.Text);
            // Slot 1 gets 24 input parameters, all read from the row's Current version.
            this.adac[1] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[1], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[1], StringTable.GetText(328284));
            CommandTypeSetter.SetCommandType(this.adac[1], global::System.Data.CommandType.Text);
            // With CommandType.Text, the OleDb provider binds parameters by position, not by name.
            // The order of these AddParameter calls must therefore match the order of placeholders
            // in the command text. Swapping two lines of compatible types would send each value to
            // the other's placeholder without any error. Each CreateParameter call passes, in
            // order: a name key, an OleDbType, a size, the direction, two zeros, a source key, a
            // DataRowVersion, false and null. Here the name and source keys are the same, 343612.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(343612), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343612), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(343065), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(336478), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(336478), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(336439), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(336439), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(333684), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(333684), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(333655), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(333655), global::System.Data.DataRowVersion.Current, false, null));
            // For VarWChar parameters the size is a character limit on what is sent, and the
            // values 100, 50, 255 and 32 recur across this list.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(389913), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(389913), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(390087), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(390087), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(390074), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(390074), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(390030), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(390030), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(385322), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(385322), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(385062), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(385062), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(385080), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(385080), global::System.Data.DataRowVersion.Current, false, null));
            // Boolean, Integer and Date parameters pass size 0, because their width is set by the
            // type and the size plays no part for fixed-length types.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(342456), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342456), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(342250), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342250), global::System.Data.DataRowVersion.Current, false, null));
            // Key 342080 also drives the single parameter of slot 8 and the first parameter of
            // slot 21, always as a Current Integer.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(342080), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342080), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(342218), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342218), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(342026), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342026), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(342116), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342116), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(329112), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329112), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(329421), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329421), global::System.Data.DataRowVersion.Current, false, null));
            // Size 2147483647 is int.MaxValue, which gives this VarWChar parameter no practical
            // length limit, unlike the 100 on the parameters either side of it.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(329378), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329378), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(329384), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329384), global::System.Data.DataRowVersion.Current, false, null));
            // The last parameter of slot 1 has size 2550, ten times the 255 used for several other
            // text parameters.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[1]), ParameterFactory.CreateParameter(StringTable.GetText(329373), global::System.Data.OleDb.OleDbType.VarWChar, 2550, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329373), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 2 repeats slot 1's 24 parameters with the same keys, types, sizes and order,
            // plus one more, for 25 in all. The extra one is an Integer keyed 342049, inserted as
            // the 20th parameter between the two Date parameters keyed 342116 and 329112. Editing
            // one of these two lists without the other lets them drift apart.
            this.adac[2] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[2], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[2], StringTable.GetText(391500));
            CommandTypeSetter.SetCommandType(this.adac[2], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(343612), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343612), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(343065), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(336478), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(336478), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(336439), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(336439), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(333684), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(333684), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(333655), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(333655), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(389913), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(389913), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(390087), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(390087), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(390074), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(390074), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(390030), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(390030), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(385322), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(385322), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(385062), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(385062), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(385080), global::System.Data.OleDb.OleDbType.VarWChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(385080), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342456), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342456), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342250), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342250), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342080), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342080), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342218), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342218), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342026), global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342026), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342116), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342116), global::System.Data.DataRowVersion.Current, false, null));
            // This is the only parameter slot 2 has beyond slot 1. Because binding is positional,
            // its place between the two Date parameters has to match where its placeholder sits in
            // the text behind key 391500.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(342049), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342049), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(329112), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329112), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(329421), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329421), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(329378), global::System.Data.OleDb.OleDbType.VarWChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329378), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(329384), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329384), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[2]), ParameterFactory.CreateParameter(StringTable.GetText(329373), global::System.Data.OleDb.OleDbType.VarWChar, 2550, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(329373), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 3 takes one Integer parameter. Its name key, 329669, differs from its source
            // key, 342049, and it reads the Original row version.
            this.adac[3] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[3], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[3], StringTable.GetText(328895));
            CommandTypeSetter.SetCommandType(this.adac[3], global::System.Data.CommandType.Text);
            // If a data adapter binds this command to a row, DataRowVersion.Original makes it send
            // the value as the row was loaded, not as edited. For example, a row loaded with 7 in
            // that column and later changed to 9 would send 7.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[3]), ParameterFactory.CreateParameter(StringTable.GetText(329669), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342049), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 4 takes no parameters.
            this.adac[4] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[4], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[4], StringTable.GetText(329639));
            CommandTypeSetter.SetCommandType(this.adac[4], global::System.Data.CommandType.Text);
            // Slot 5 takes a single VarWChar(100) keyed 343065 from the Original version. The same
            // key is read from the Current version in slots 1, 2, 9, 10 and 19, so which row state
            // it comes from depends on the slot.
            this.adac[5] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[5], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[5], StringTable.GetText(333768));
            CommandTypeSetter.SetCommandType(this.adac[5], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[5]), ParameterFactory.CreateParameter(StringTable.GetText(343065), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 6 takes one Integer keyed 342922, Original version. The same source key feeds
            // the second parameter of slot 21, under a different name key.
            this.adac[6] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[6], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[6], StringTable.GetText(385033));
            CommandTypeSetter.SetCommandType(this.adac[6], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[6]), ParameterFactory.CreateParameter(StringTable.GetText(342922), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342922), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 7 takes no parameters.
            this.adac[7] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[7], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[7], StringTable.GetText(385279));
            CommandTypeSetter.SetCommandType(this.adac[7], global::System.Data.CommandType.Text);
            // Slot 8 takes one Current Integer keyed 342080, the same parameter that opens slot
            // 21.
            this.adac[8] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[8], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[8], StringTable.GetText(391815));
            CommandTypeSetter.SetCommandType(this.adac[8], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[8]), ParameterFactory.CreateParameter(StringTable.GetText(342080), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342080), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 9 takes one Current VarWChar(100) keyed 343065. It is set up exactly like slots
            // 10 and 19 but uses its own text key, 333610.
            this.adac[9] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[9], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[9], StringTable.GetText(333610));
            CommandTypeSetter.SetCommandType(this.adac[9], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[9]), ParameterFactory.CreateParameter(StringTable.GetText(343065), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Current, false, null));
            // Slots 10 and 19 are built identically, with the same text key 342642 and the same
            // single parameter. They are still separate command objects, so setting a parameter
            // value on one leaves the other unchanged.
            this.adac[10] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[10], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[10], StringTable.GetText(342642));
            CommandTypeSetter.SetCommandType(this.adac[10], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[10]), ParameterFactory.CreateParameter(StringTable.GetText(343065), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Current, false, null));
            // Slots 11 through 17 take no parameters and differ only in their text keys.
            this.adac[11] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[11], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[11], StringTable.GetText(389994));
            CommandTypeSetter.SetCommandType(this.adac[11], global::System.Data.CommandType.Text);
            this.adac[12] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[12], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[12], StringTable.GetText(392052));
            CommandTypeSetter.SetCommandType(this.adac[12], global::System.Data.CommandType.Text);
            this.adac[13] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[13], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[13], StringTable.GetText(392168));
            CommandTypeSetter.SetCommandType(this.adac[13], global::System.Data.CommandType.Text);
            this.adac[14] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[14], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[14], StringTable.GetText(385631));
            CommandTypeSetter.SetCommandType(this.adac[14], global::System.Data.CommandType.Text);
            this.adac[15] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[15], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[15], StringTable.GetText(386520));
            CommandTypeSetter.SetCommandType(this.adac[15], global::System.Data.CommandType.Text);
            this.adac[16] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[16], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[16], StringTable.GetText(327805));
            CommandTypeSetter.SetCommandType(this.adac[16], global::System.Data.CommandType.Text);
            this.adac[17] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[17], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[17], StringTable.GetText(327919));
            CommandTypeSetter.SetCommandType(this.adac[17], global::System.Data.CommandType.Text);
            // Slot 18 takes one Current VarWChar(32) keyed 342218, the same size that key carries
            // in slots 1 and 2.
            this.adac[18] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[18], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[18], StringTable.GetText(385805));
            CommandTypeSetter.SetCommandType(this.adac[18], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[18]), ParameterFactory.CreateParameter(StringTable.GetText(342218), global::System.Data.OleDb.OleDbType.VarWChar, 32, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342218), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 19 mirrors slot 10 line for line.
            this.adac[19] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[19], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[19], StringTable.GetText(342642));
            CommandTypeSetter.SetCommandType(this.adac[19], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[19]), ParameterFactory.CreateParameter(StringTable.GetText(343065), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Current, false, null));
            // Slot 20 takes no parameters.
            this.adac[20] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[20], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[20], StringTable.GetText(343920));
            CommandTypeSetter.SetCommandType(this.adac[20], global::System.Data.CommandType.Text);
            // Slot 21 takes two Integer parameters, and their positional order matters. First
            // comes a Current value keyed 342080. Second comes an Original value sourced from
            // 342922 under name key 342824.
            this.adac[21] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[21], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[21], StringTable.GetText(342166));
            CommandTypeSetter.SetCommandType(this.adac[21], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[21]), ParameterFactory.CreateParameter(StringTable.GetText(342080), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342080), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[21]), ParameterFactory.CreateParameter(StringTable.GetText(342824), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342922), global::System.Data.DataRowVersion.Original, false, null));
            // Slots 22 and 23 have identical parameter lists and differ only in text key. Each
            // list is a Current Integer keyed 342049, followed by an Original VarWChar(255) named
            // 329258 and sourced from 343065.
            this.adac[22] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[22], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[22], StringTable.GetText(392988));
            CommandTypeSetter.SetCommandType(this.adac[22], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[22]), ParameterFactory.CreateParameter(StringTable.GetText(342049), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342049), global::System.Data.DataRowVersion.Current, false, null));
            // Size 255 here is larger than the 100 that source key 343065 carries in the slots
            // where it names its own parameter.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[22]), ParameterFactory.CreateParameter(StringTable.GetText(329258), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 23 repeats slot 22's two parameters against the text behind key 329607.
            this.adac[23] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[23], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[23], StringTable.GetText(329607));
            CommandTypeSetter.SetCommandType(this.adac[23], global::System.Data.CommandType.Text);
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[23]), ParameterFactory.CreateParameter(StringTable.GetText(342049), global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342049), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[23]), ParameterFactory.CreateParameter(StringTable.GetText(329258), global::System.Data.OleDb.OleDbType.VarWChar, 255, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Original, false, null));
            // Slot 24 takes three parameters in this order: a Current Boolean keyed 342026, a
            // Current Date keyed 342116, and an Original VarWChar named 329258 and sourced from
            // 343065. That last one uses the same name key as in slots 22 and 23 but is sized 100
            // instead of 255.
            this.adac[24] = CommandFactory.CreateCommand();
            ConnectionAssigner.SetConnection(this.adac[24], EventHandlerFactory.ResolveConnection(this));
            CommandTextSetter.SetCommandText(this.adac[24], StringTable.GetText(386941));
            CommandTypeSetter.SetCommandType(this.adac[24], global::System.Data.CommandType.Text);
            // This Boolean passes size 2 where the other Booleans in this method pass 0. For a
            // fixed-length type the size is ignored, so what is sent does not change.
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[24]), ParameterFactory.CreateParameter(StringTable.GetText(342026), global::System.Data.OleDb.OleDbType.Boolean, 2, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342026), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[24]), ParameterFactory.CreateParameter(StringTable.GetText(342116), global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(342116), global::System.Data.DataRowVersion.Current, false, null));
            ParameterAdder.AddParameter(ParameterCollectionAccessor.GetParameters(this.adac[24]), ParameterFactory.CreateParameter(StringTable.GetText(329258), global::System.Data.OleDb.OleDbType.VarWChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, StringTable.GetText(343065), global::System.Data.DataRowVersion.Original, false, null));
        }
        
        /// <summary>
        /// Loads rows from the command at CommandCollection[0] into the caller's table and returns
        /// the count that Adapter.Fill reports. The DataObjectMethod attribute marks this as the
        /// default Fill method for design-time data tools.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(CustomersDs.CustomersDataTable dataTable) {
            // SelectCommand is overwritten on every call, so any select command set on Adapter
            // beforehand is replaced before loading.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // When ClearBeforeFill is true, existing rows are dropped first. When it is false,
            // loaded rows are merged into what the table already holds. With no primary key, a
            // table of 3 rows filled from a 3-row result ends with 6. A null dataTable fails at
            // Clear when this branch runs.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // The count covers only rows affected by this load. With ClearBeforeFill off, it can
            // be smaller than the table's final row count, and 0 means the query yielded no rows,
            // not that the table is empty.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Returns a new typed table holding the rows of CommandCollection[0]. Unlike Fill, it
        /// ignores ClearBeforeFill and discards the row count, since the table starts out empty.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual CustomersDs.CustomersDataTable GetData() {
            // Like Fill, this replaces SelectCommand, so both methods read through the same
            // command.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // A new table on each call means results from different calls never share rows, and
            // every call pays for a full load.
            CustomersDs.CustomersDataTable dataTable = new CustomersDs.CustomersDataTable();
            // The count returned here is dropped, because the new table's own row count already
            // gives the same number.
            this.Adapter.Fill(dataTable);
            // The table is returned even when the query yields no rows, so an empty result comes
            // back as an empty table rather than null.
            return dataTable;
        }
    }
}
