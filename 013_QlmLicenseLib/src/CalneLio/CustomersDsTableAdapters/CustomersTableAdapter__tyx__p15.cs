/*
 * Builds and configures an OleDb data adapter for one table: a table mapping with 27 identity
 * column mappings, then a delete, an insert and an update command, each with a connection, text,
 * command type and ordered parameter list. The work runs as a state machine. An integer state is
 * XORed with a constant on every pass and a switch picks the next block, so the order in which
 * blocks run is set by the literal state each block assigns, not by their order in the source. Two
 * values are shared across the blocks: the adapter in this._adapter and the local tableMapping,
 * which stays null until one block creates it. Two blocks run nested machines of the same shape to
 * add a run of parameters before handing control back. OleDb binds text-command parameters by
 * position, so the order of the Add calls on each command matters.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace CalneLio.CustomersDsTableAdapters
{
    public partial class CustomersTableAdapter : System.ComponentModel.Component
    {
        /// <summary>
        /// Rebuilds this._adapter from scratch and wires up its mapping and its three commands. It
        /// returns only after the update command's last parameter is added. Following the literal
        /// state assignments, blocks run in the order -133, -130, -134, -141, -131, -151, -137,
        /// -146, -145, -153, -132, -138, -136, -139, -148, -135, -150, -144, -140, -142, -147,
        /// -152, -143. The state after -143 comes from a helper call, and -149 leads to -129. So
        /// the mapping is finished before any command exists, and each command is created before
        /// parameters are added to it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void ApplyChanges()
        {
            // Stays null until the -133 block assigns it. The blocks that add column mappings
            // (-130, -134, -141) and the one that attaches the mapping to the adapter all read it,
            // so they rely on running after -133.
            DataTableMapping tableMapping = null;
            // A new adapter replaces whatever this._adapter held before. Every command and mapping
            // set below is attached to this new instance, so calling the method again starts over
            // rather than adding to earlier setup.
            this._adapter = InstanceHolder351.Create();

            // The starting state comes from a helper whose value is not visible here. It is XORed
            // with 159 before the first switch, so the case that runs first is that result, not
            // the raw return value.
            int step = QlmServerUtils.MembershipMigrationResult.ResolveCode(104);
            while (true)
            {
                // Each pass turns the literal left by the previous block into the next case label.
                // For example, -18 has low byte 238 (11101110); XOR with 159 (10011111) gives
                // 01110001 = 113, and the upper bits stay set, so 113 - 256 = -143, the case that
                // runs next.
                step ^= 159;
                // Case labels run from -153 to -129, one label per block. Any other value falls to
                // default, which reloads the starting state.
                switch (step)
                {
                    // Adds the first delete parameter, then runs a nested machine that adds more
                    // delete parameters. The nested machine sets the outer step to -29 (next -132)
                    // just before it finishes.
                    case -153:
                    {
                        // Integer parameter with the null-mapping flag set and Original version,
                        // for the column named by StringTable.Get(204390). Its typed partner with
                        // the flag cleared is added in the nested -152 case. The pair lets the
                        // delete condition match a row whose original value was null.
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(204673), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(204390), DataRowVersion.Original, true, null));
                        // The nested state starts from another helper value and, on each pass, is
                        // XORed with 158 rather than 159. The same literal therefore leads to a
                        // different case here than in the outer loop.
                        int deleteStep = QlmAspService.DeleteActivationAttemptsResponse.MapAttemptCode(62);
                        bool deleteDone = false;
                        while (!deleteDone)
                        {
                            // Worked step: -9 has low byte 247 (11110111); XOR 158 (10011110)
                            // gives 01101001 = 105, and 105 - 256 = -151. By the same rule, -16
                            // becomes -146, the case that ends this loop.
                            deleteStep ^= 158;
                            switch (deleteStep)
                            {
                                // Hand-off case. It sets the outer step to -29, which the outer
                                // XOR with 159 turns into -132, and sets deleteStep to -16 so the
                                // next inner pass lands on -146 and stops. Both assignments are
                                // needed, or one of the two loops would go to the wrong place.
                                case -154:
                                    step = -29;
                                    deleteStep = -16;
                                    break;
                                // Null-flag parameter for the column named by
                                // StringTable.Get(199235). Its value partner is added in case
                                // -150. The next inner state comes from the same helper call that
                                // the outer -143 block uses for its step.
                                case -153:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(199671), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(199235), DataRowVersion.Original, true, null));
                                    deleteStep = QlmAspService.ReleaseKeyRequest.SelectConstant(74);
                                    break;
                                // Value partner of the flagged parameter added before the loop,
                                // for the same source column and with the flag cleared. Setting -9
                                // leads to -151.
                                case -152:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(210048), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(204390), DataRowVersion.Original, false, null));
                                    deleteStep = -9;
                                    break;
                                // Null-flag Integer for the timestamp column named by
                                // StringTable.Get(205586). -14 becomes -148, where its DBTimeStamp
                                // value partner follows right away, keeping the pair adjacent in
                                // position.
                                case -151:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(204803), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205586), DataRowVersion.Original, true, null));
                                    deleteStep = -14;
                                    break;
                                // Value partner of the flagged parameter from case -153. -8 XOR
                                // 158 gives -154, the hand-off case, so this is the last parameter
                                // this nested machine adds.
                                case -150:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205580), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(199235), DataRowVersion.Original, false, null));
                                    deleteStep = -8;
                                    break;
                                // Null-flag Integer for the column named by
                                // StringTable.Get(205415). -13 XOR 158 gives -147, which adds the
                                // matching DBTimeStamp value.
                                case -149:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205427), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205415), DataRowVersion.Original, true, null));
                                    deleteStep = -13;
                                    break;
                                // DBTimeStamp value partner for StringTable.Get(205586). -11 XOR
                                // 158 gives -149.
                                case -148:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205384), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205586), DataRowVersion.Original, false, null));
                                    deleteStep = -11;
                                    break;
                                // DBTimeStamp value partner for StringTable.Get(205415). -7 XOR
                                // 158 gives -153.
                                case -147:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205329), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205415), DataRowVersion.Original, false, null));
                                    deleteStep = -7;
                                    break;
                                // Only reached after -154 has already set the outer step, so
                                // leaving here resumes the outer machine at the right place.
                                case -146:
                                    deleteDone = true;
                                    break;
                                // An unmatched state restarts the nested machine from its initial
                                // helper value rather than leaving the loop.
                                default:
                                    deleteStep = QlmAspService.DeleteActivationAttemptsResponse.MapAttemptCode(62);
                                    break;
                            }
                        }
                        // Leaves the outer switch; the outer while then XORs the step set by case
                        // -154 and continues.
                        break;
                    }
                    // Continues the update command's Original-version pairs (null flag set, then
                    // typed value) for several columns. The Integer parameter from
                    // StringTable.Get(228338) has no flagged partner, so its column is compared
                    // without a null check. -18 becomes -143.
                    case -152:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205507), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205474), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227813), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205474), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227413), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227381), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227336), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227381), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227557), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228189), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228148), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228189), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228338), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228304), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228317), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227921), DataRowVersion.Original, true, null));
                        step = -18;
                        break;
                    // Adds more delete parameters. The Integer at the end is the null flag for the
                    // column named by StringTable.Get(233543), and its VarWChar partner is the
                    // first Add in case -137. The pair is split across blocks and relies on -24
                    // (which becomes -137) running next.
                    case -151:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227910), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227895), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227897), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227858), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227862), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227858), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228651), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(224817), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(224826), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(224817), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(224962), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233789), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233765), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233789), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233571), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233543), DataRowVersion.Original, true, null));
                        step = -24;
                        break;
                    // Adds Current-version update parameters with the flag cleared. These supply
                    // the new row values, in the same column order the insert uses. -17 becomes
                    // -144.
                    case -150:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233520), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233520), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234354), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234354), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205474), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205474), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227381), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227381), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228189), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228189), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228304), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228304), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227921), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227921), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234259), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234259), DataRowVersion.Current, false, null));
                        step = -17;
                        break;
                    // Adds the update command's timestamp and text pairs, followed by the pair for
                    // StringTable.Get(234824) and the flagged half for StringTable.Get(235281).
                    // Setting -32 leads to -129, which adds that last value partner.
                    case -149:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205384), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205586), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205427), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205415), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205329), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205415), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(199671), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(199235), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205580), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(199235), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234414), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234824), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234987), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234824), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(235337), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(235281), DataRowVersion.Original, true, null));
                        step = -32;
                        break;
                    // Finishes the insert parameters with two Current-version columns, then
                    // creates and sets up the update command. Insert therefore ends with 26
                    // Current parameters and update starts its list here. -26 becomes -135.
                    case -148:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234824), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234824), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(235281), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(235281), DataRowVersion.Current, false, null));
                        // The update command is created only now; every block that adds update
                        // parameters runs after this one in the literal chain.
                        InstanceHolder396.SetUpdateCommand(this._adapter, CommandFactory.Create());
                        // Each command gets its connection from the same call on this component,
                        // so all three statements run against the same connection source.
                        CommandConnectionSetter.SetConnection(InstanceHolder347.GetUpdateCommand(this._adapter), ComponentConnectionProvider.GetConnection(this));
                        // The command text is taken from the string table; its placeholders must
                        // match the positional order of the parameters added afterwards.
                        CommandTextSetter.SetCommandText(InstanceHolder347.GetUpdateCommand(this._adapter), StringTable.Get(236684));
                        CommandTypeSetter.SetCommandType(InstanceHolder347.GetUpdateCommand(this._adapter), CommandType.Text);
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(231341), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(231341), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(242132), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(242132), DataRowVersion.Current, false, null));
                        step = -26;
                        break;
                    // Adds Original-version update pairs for four columns, each an Integer with
                    // the null-mapping flag set followed by the typed value with it cleared. -9
                    // becomes -152.
                    case -147:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(242120), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(241900), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(241878), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(241900), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(239551), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(239506), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251246), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(239506), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251229), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233520), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251212), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233520), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251169), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234354), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251164), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234354), DataRowVersion.Original, false, null));
                        step = -9;
                        break;
                    // Adds the tail of the 233520 pair, the 234354 and 205474 pairs, a Boolean
                    // pair for 227381, and the flagged half for 228189, whose value partner opens
                    // -145. -16 becomes -145.
                    case -146:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251212), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233520), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251169), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234354), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251164), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234354), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205507), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205474), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227813), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205474), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227413), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227381), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227336), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227381), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227557), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228189), DataRowVersion.Original, true, null));
                        step = -16;
                        break;
                    // Finishes the delete pairs through the DBTimeStamp column
                    // StringTable.Get(252321). Setting -8 leads to -153, whose nested machine adds
                    // the rest.
                    case -145:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228148), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228189), DataRowVersion.Original, false, null));
                        // Unlike its neighbours, this Integer Original parameter has no flagged
                        // partner, matching the same lone parameter in the update command.
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228338), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228304), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228317), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227921), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251088), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227921), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251024), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234259), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252172), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234259), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252374), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252321), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252030), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252321), DataRowVersion.Original, false, null));
                        step = -8;
                        break;
                    // Last run of Current-version update values, including the LongVarWChar column
                    // StringTable.Get(252500). That column never gets an Original parameter in the
                    // delete or update commands, so it is left out of the row-matching conditions.
                    // -21 becomes -140.
                    case -144:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252321), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252321), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(204390), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(204390), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205586), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205586), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205415), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205415), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(199235), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(199235), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252500), OleDbType.LongVarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252500), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234824), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234824), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(235281), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(235281), DataRowVersion.Current, false, null));
                        step = -21;
                        break;
                    // Adds the value partner for StringTable.Get(227921), then a nested machine
                    // adds update Original pairs in the same order the delete command uses. The
                    // outer step after this block comes from a helper call, not a literal.
                    case -143:
                    {
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251088), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227921), DataRowVersion.Original, false, null));
                        // Starts the nested state from a helper value. Each pass XORs it with 154,
                        // the third key used in this method.
                        int updateStep = QlmAspService.UpdateLoggingLevelRequest.MapLoggingLevelCode(81);
                        bool updateDone = false;
                        while (!updateDone)
                        {
                            // Worked step: -16 has low byte 240 (11110000); XOR 154 (10011010)
                            // gives 01101010 = 106, and 106 - 256 = -150. By the same rule, -12
                            // becomes -146.
                            updateStep ^= 154;
                            switch (updateStep)
                            {
                                // DBTimeStamp value partner of the flagged parameter from -150.
                                // -10 XOR 154 gives -148.
                                case -154:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252030), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252321), DataRowVersion.Original, false, null));
                                    updateStep = -10;
                                    break;
                                // Hand-off case. It sets the outer step from the same helper used
                                // in the delete machine, then -12 XOR 154 gives -146 to end this
                                // loop.
                                case -153:
                                    step = QlmAspService.ReleaseKeyRequest.SelectConstant(74);
                                    updateStep = -12;
                                    break;
                                // Null-flag Integer for the Boolean column
                                // StringTable.Get(234259). -9 XOR 154 gives -147, which adds its
                                // Boolean value right after it.
                                case -152:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251024), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234259), DataRowVersion.Original, true, null));
                                    updateStep = -9;
                                    break;
                                // Value partner of the null flag added in -148, with the flag
                                // cleared. -15 XOR 154 gives -149.
                                case -151:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(210048), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(204390), DataRowVersion.Original, false, null));
                                    updateStep = -15;
                                    break;
                                // Null-flag Integer for the timestamp column
                                // StringTable.Get(252321). -4 XOR 154 gives -154, which adds its
                                // value.
                                case -150:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252374), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252321), DataRowVersion.Original, true, null));
                                    updateStep = -4;
                                    break;
                                // Null-flag Integer for StringTable.Get(205586). Its DBTimeStamp
                                // value is the first Add in the outer -149 block, so this pair
                                // also spans two blocks. The next inner state comes from a helper
                                // call.
                                case -149:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(204803), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205586), DataRowVersion.Original, true, null));
                                    updateStep = QlmAspService.UpdateLoggingLevelRequest.MapLoggingLevelCode(87);
                                    break;
                                // Null-flag Integer for StringTable.Get(204390). -13 XOR 154 gives
                                // -151, which adds the typed value.
                                case -148:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(204673), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(204390), DataRowVersion.Original, true, null));
                                    updateStep = -13;
                                    break;
                                // Boolean value partner for StringTable.Get(234259). -16 XOR 154
                                // gives -150.
                                case -147:
                                    ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252172), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234259), DataRowVersion.Original, false, null));
                                    updateStep = -16;
                                    break;
                                // Reached only after -153 has stored the outer step.
                                case -146:
                                    updateDone = true;
                                    break;
                                // An unmatched state restarts this nested machine from its initial
                                // helper value.
                                default:
                                    updateStep = QlmAspService.UpdateLoggingLevelRequest.MapLoggingLevelCode(81);
                                    break;
                            }
                        }
                        // Returns to the outer loop, which XORs the helper-derived step set by
                        // inner case -153.
                        break;
                    }
                    // Original-version update pairs for four more columns, mirroring delete blocks
                    // -151 and -137 in the same order, so both commands' WHERE parts line up with
                    // equal placeholder sequences. -14 becomes -147.
                    case -142:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228651), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(224817), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(224826), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(224817), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(224962), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233789), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233765), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233789), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233571), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233543), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(253050), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233543), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252965), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252938), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(253169), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252938), DataRowVersion.Original, false, null));
                        step = -14;
                        break;
                    // Adds the last six identity column mappings, bringing the mapping to 27
                    // columns. It then registers the mapping on the adapter and creates the delete
                    // command. -30 becomes -131, which sets up that command.
                    case -141:
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(205586), StringTable.Get(205586));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(205415), StringTable.Get(205415));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(199235), StringTable.Get(199235));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(252500), StringTable.Get(252500));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(234824), StringTable.Get(234824));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(235281), StringTable.Get(235281));
                        // The mapping is attached only after all its columns have been added.
                        InstanceHolder358.Add(InstanceHolder357.GetTableMappings(this._adapter), tableMapping);
                        // The delete command exists from here on, but its connection, text and
                        // type are only set in -131.
                        InstanceHolder394.SetDeleteCommand(this._adapter, CommandFactory.Create());
                        step = -30;
                        break;
                    // Start of the update command's Original-version part, following the Current
                    // values added earlier. Its order matches the delete command's list from -131
                    // onward. -19 becomes -142.
                    case -140:
                        // The first-mapped column, StringTable.Get(248911), appears only here and
                        // in the delete command, as an Original Integer with no flagged partner.
                        // It never gets a Current parameter in insert or update.
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(253778), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(248911), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249422), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(231341), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249374), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(231341), DataRowVersion.Original, false, null));
                        // Original VarWChar for StringTable.Get(242132) with no null-flag partner,
                        // the same as in the delete command, so its column is compared without a
                        // null check.
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249521), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(242132), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249506), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227895), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227910), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227895), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227897), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227858), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227862), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227858), DataRowVersion.Original, false, null));
                        step = -19;
                        break;
                    // Third run of insert values: Current-version parameters for eight columns,
                    // including Boolean, DBTimeStamp, Integer and the LongVarWChar column. -13
                    // becomes -148.
                    case -139:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227921), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227921), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234259), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234259), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252321), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252321), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(204390), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(204390), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205586), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205586), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205415), OleDbType.DBTimeStamp, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205415), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(199235), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(199235), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252500), OleDbType.LongVarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252500), DataRowVersion.Current, false, null));
                        step = -13;
                        break;
                    // The first insert parameters. The column order matches the table mapping with
                    // the first-mapped column skipped, and update's Current section uses the same
                    // order. -25 becomes -136.
                    case -138:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(231341), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(231341), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(242132), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(242132), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227895), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227895), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227858), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227858), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(224817), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(224817), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233789), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233789), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233543), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233543), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252938), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252938), DataRowVersion.Current, false, null));
                        step = -25;
                        break;
                    // Delete parameters that complete the 233543 pair begun in -151, then pairs
                    // for 252938, 241900 and 239506, then the flagged half for 233520. -15 becomes
                    // -146.
                    case -137:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(253050), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233543), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252965), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252938), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(253169), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252938), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(242120), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(241900), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(241878), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(241900), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(239551), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(239506), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251246), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(239506), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(251229), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233520), DataRowVersion.Original, true, null));
                        step = -15;
                        break;
                    // Second run of insert values, continuing the mapping order. -22 becomes -139.
                    case -136:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(241900), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(241900), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(239506), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(239506), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233520), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233520), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234354), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234354), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(205474), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(205474), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227381), OleDbType.Boolean, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227381), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228189), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228189), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder344.GetInsertCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(228304), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(228304), DataRowVersion.Current, false, null));
                        step = -22;
                        break;
                    // Continues update Current values in mapping order after the two added in
                    // -148. -11 becomes -150.
                    case -135:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227895), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227895), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(227858), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227858), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(224817), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(224817), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233789), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233789), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(233543), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(233543), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(252938), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(252938), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(241900), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(241900), DataRowVersion.Current, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(239506), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(239506), DataRowVersion.Current, false, null));
                        step = -11;
                        break;
                    // Third group of identity column mappings, each mapping a source column to a
                    // dataset column of the same name. -20 becomes -141.
                    case -134:
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(205474), StringTable.Get(205474));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(227381), StringTable.Get(227381));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(228189), StringTable.Get(228189));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(228304), StringTable.Get(228304));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(227921), StringTable.Get(227921));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(234259), StringTable.Get(234259));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(252321), StringTable.Get(252321));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(204390), StringTable.Get(204390));
                        step = -20;
                        break;
                    // Creates the table mapping used by every later mapping block. It sets the
                    // source and dataset table names and adds the first five column mappings. -31
                    // becomes -130.
                    case -133:
                        // First use of tableMapping; before this point it is null.
                        tableMapping = InstanceHolder352.Create();
                        InstanceHolder353.SetSourceTable(tableMapping, StringTable.Get(260171));
                        InstanceHolder354.SetDataSetTable(tableMapping, StringTable.Get(260114));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(248911), StringTable.Get(248911));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(231341), StringTable.Get(231341));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(242132), StringTable.Get(242132));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(227895), StringTable.Get(227895));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(227858), StringTable.Get(227858));
                        step = -31;
                        break;
                    // Adds the delete pairs for 234824 and 235281, which complete the delete list,
                    // then creates and sets up the insert command. -23 becomes -138, where insert
                    // parameters begin.
                    case -132:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234414), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234824), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(234987), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(234824), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(235337), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(235281), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(260996), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(235281), DataRowVersion.Original, false, null));
                        // The insert command is created only after the delete command is fully set
                        // up, following the order of the literal chain.
                        InstanceHolder360.SetInsertCommand(this._adapter, CommandFactory.Create());
                        CommandConnectionSetter.SetConnection(InstanceHolder344.GetInsertCommand(this._adapter), ComponentConnectionProvider.GetConnection(this));
                        CommandTextSetter.SetCommandText(InstanceHolder344.GetInsertCommand(this._adapter), StringTable.Get(260665));
                        CommandTypeSetter.SetCommandType(InstanceHolder344.GetInsertCommand(this._adapter), CommandType.Text);
                        step = -23;
                        break;
                    // Sets up the delete command created in -141 and adds its first parameters.
                    // The last one is the null flag for StringTable.Get(227895), whose value
                    // partner opens -151. -10 becomes -151.
                    case -131:
                        CommandConnectionSetter.SetConnection(InstanceHolder346.GetDeleteCommand(this._adapter), ComponentConnectionProvider.GetConnection(this));
                        CommandTextSetter.SetCommandText(InstanceHolder346.GetDeleteCommand(this._adapter), StringTable.Get(255915));
                        CommandTypeSetter.SetCommandType(InstanceHolder346.GetDeleteCommand(this._adapter), CommandType.Text);
                        // The delete condition starts with the first-mapped column's Original
                        // value with no null-flag partner, the same as the first Original update
                        // parameter in -140.
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(253778), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(248911), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249422), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(231341), DataRowVersion.Original, true, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249374), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(231341), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249521), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(242132), DataRowVersion.Original, false, null));
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder346.GetDeleteCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(249506), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.Get(227895), DataRowVersion.Original, true, null));
                        step = -10;
                        break;
                    // Second group of identity column mappings. -27 becomes -134.
                    case -130:
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(224817), StringTable.Get(224817));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(233789), StringTable.Get(233789));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(233543), StringTable.Get(233543));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(252938), StringTable.Get(252938));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(241900), StringTable.Get(241900));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(239506), StringTable.Get(239506));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(233520), StringTable.Get(233520));
                        InstanceHolder356.Add(InstanceHolder355.GetColumnMappings(tableMapping), StringTable.Get(234354), StringTable.Get(234354));
                        step = -27;
                        break;
                    // Adds the value partner for StringTable.Get(235281), which completes the
                    // update command. This return is the only normal way out of the outer loop.
                    case -129:
                        ParameterCollectionWriter.Add(ParameterCollectionAccessor.GetParameters(InstanceHolder347.GetUpdateCommand(this._adapter)), ParameterFactory.Create(StringTable.Get(260996), OleDbType.VarWChar, 0, ParameterDirection.Input, 0, 0, StringTable.Get(235281), DataRowVersion.Original, false, null));
                        return;
                    // An unmatched state reloads the starting helper value, so the machine resumes
                    // from its entry point rather than stopping.
                    default:
                        step = QlmServerUtils.MembershipMigrationResult.ResolveCode(104);
                        break;
                }
            }
        }
    }
}
