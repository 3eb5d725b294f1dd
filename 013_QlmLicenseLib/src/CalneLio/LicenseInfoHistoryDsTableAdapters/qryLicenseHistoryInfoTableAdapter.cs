using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace CalneLio.LicenseInfoHistoryDsTableAdapters {
    [System.ComponentModel.DesignerCategory("code")]
    [System.ComponentModel.ToolboxItem(true)]
    [System.ComponentModel.DataObject(true)]
    [System.ComponentModel.Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
    public class qryLicenseHistoryInfoTableAdapter : System.ComponentModel.Component
    {
        private OleDbDataAdapter _adapter;
        private OleDbConnection _connection;
        private OleDbCommand[] _commandCollection;
        private bool _clearBeforeFill;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public qryLicenseHistoryInfoTableAdapter()
        {
            ClearBeforeFill = true;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private OleDbDataAdapter Adapter
        {
            get {
                if (_adapter == null) {
                    InitAdapter();
                }
                return _adapter;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public OleDbConnection Connection
        {
            get {
                if (_connection == null) {
                    InitConnection();
                }
                return _connection;
            }
            set {
                _connection = value;
                if (Adapter.InsertCommand != null) {
                    Adapter.InsertCommand.Connection = value;
                }
                if (Adapter.DeleteCommand != null) {
                    Adapter.DeleteCommand.Connection = value;
                }
                if (Adapter.UpdateCommand != null) {
                    Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; i < CommandCollection.Length; i++) {
                    if (CommandCollection[i] != null) {
                        CommandCollection[i].Connection = value;
                    }
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected OleDbCommand[] CommandCollection
        {
            get {
                if (_commandCollection == null) {
                    InitCommandCollection();
                }
                return _commandCollection;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill
        {
            get {
                return _clearBeforeFill;
            }
            set {
                _clearBeforeFill = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter()
        {
            _adapter = new OleDbDataAdapter();
            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = StringTable.uza(405933);
            tableMapping.DataSetTable = StringTable.uza(405911);
            tableMapping.ColumnMappings.Add(StringTable.uza(396984), StringTable.uza(396984));
            tableMapping.ColumnMappings.Add(StringTable.uza(396966), StringTable.uza(396966));
            tableMapping.ColumnMappings.Add(StringTable.uza(396944), StringTable.uza(396944));
            tableMapping.ColumnMappings.Add(StringTable.uza(396895), StringTable.uza(396895));
            tableMapping.ColumnMappings.Add(StringTable.uza(396848), StringTable.uza(396848));
            tableMapping.ColumnMappings.Add(StringTable.uza(396868), StringTable.uza(396868));
            tableMapping.ColumnMappings.Add(StringTable.uza(397044), StringTable.uza(397044));
            tableMapping.ColumnMappings.Add(StringTable.uza(397031), StringTable.uza(397031));
            tableMapping.ColumnMappings.Add(StringTable.uza(397010), StringTable.uza(397010));
            tableMapping.ColumnMappings.Add(StringTable.uza(405563), StringTable.uza(405563));
            tableMapping.ColumnMappings.Add(StringTable.uza(405537), StringTable.uza(405537));
            tableMapping.ColumnMappings.Add(StringTable.uza(405549), StringTable.uza(405549));
            tableMapping.ColumnMappings.Add(StringTable.uza(397191), StringTable.uza(397191));
            tableMapping.ColumnMappings.Add(StringTable.uza(396918), StringTable.uza(396918));
            tableMapping.ColumnMappings.Add(StringTable.uza(396902), StringTable.uza(396902));
            tableMapping.ColumnMappings.Add(StringTable.uza(405716), StringTable.uza(405716));
            tableMapping.ColumnMappings.Add(StringTable.uza(405680), StringTable.uza(405680));
            tableMapping.ColumnMappings.Add(StringTable.uza(405665), StringTable.uza(405665));
            tableMapping.ColumnMappings.Add(StringTable.uza(405613), StringTable.uza(405613));
            tableMapping.ColumnMappings.Add(StringTable.uza(405593), StringTable.uza(405593));
            tableMapping.ColumnMappings.Add(StringTable.uza(405573), StringTable.uza(405573));
            tableMapping.ColumnMappings.Add(StringTable.uza(405897), StringTable.uza(405897));
            tableMapping.ColumnMappings.Add(StringTable.uza(405620), StringTable.uza(405620));
            tableMapping.ColumnMappings.Add(StringTable.uza(405606), StringTable.uza(405606));
            tableMapping.ColumnMappings.Add(StringTable.uza(405975), StringTable.uza(405975));
            tableMapping.ColumnMappings.Add(StringTable.uza(405981), StringTable.uza(405981));
            tableMapping.ColumnMappings.Add(StringTable.uza(405963), StringTable.uza(405963));
            tableMapping.ColumnMappings.Add(StringTable.uza(406012), StringTable.uza(406012));
            tableMapping.ColumnMappings.Add(StringTable.uza(405995), StringTable.uza(405995));
            tableMapping.ColumnMappings.Add(StringTable.uza(405997), StringTable.uza(405997));
            tableMapping.ColumnMappings.Add(StringTable.uza(396857), StringTable.uza(396857));
            tableMapping.ColumnMappings.Add(StringTable.uza(396861), StringTable.uza(396861));
            tableMapping.ColumnMappings.Add(StringTable.uza(396838), StringTable.uza(396838));
            tableMapping.ColumnMappings.Add(StringTable.uza(405941), StringTable.uza(405941));
            tableMapping.ColumnMappings.Add(StringTable.uza(405948), StringTable.uza(405948));
            tableMapping.ColumnMappings.Add(StringTable.uza(405931), StringTable.uza(405931));
            tableMapping.ColumnMappings.Add(StringTable.uza(405730), StringTable.uza(405730));
            tableMapping.ColumnMappings.Add(StringTable.uza(405738), StringTable.uza(405738));
            tableMapping.ColumnMappings.Add(StringTable.uza(405712), StringTable.uza(405712));
            tableMapping.ColumnMappings.Add(StringTable.uza(405761), StringTable.uza(405761));
            tableMapping.ColumnMappings.Add(StringTable.uza(405764), StringTable.uza(405764));
            tableMapping.ColumnMappings.Add(StringTable.uza(406010), StringTable.uza(406010));
            tableMapping.ColumnMappings.Add(StringTable.uza(396846), StringTable.uza(396846));
            tableMapping.ColumnMappings.Add(StringTable.uza(396827), StringTable.uza(396827));
            tableMapping.ColumnMappings.Add(StringTable.uza(396803), StringTable.uza(396803));
            tableMapping.ColumnMappings.Add(StringTable.uza(405534), StringTable.uza(405534));
            tableMapping.ColumnMappings.Add(StringTable.uza(405512), StringTable.uza(405517));
            tableMapping.ColumnMappings.Add(StringTable.uza(405745), StringTable.uza(405745));
            tableMapping.ColumnMappings.Add(StringTable.uza(396956), StringTable.uza(396956));
            tableMapping.ColumnMappings.Add(StringTable.uza(396943), StringTable.uza(396943));
            tableMapping.ColumnMappings.Add(StringTable.uza(405877), StringTable.uza(405877));
            tableMapping.ColumnMappings.Add(StringTable.uza(405866), StringTable.uza(405866));
            tableMapping.ColumnMappings.Add(StringTable.uza(405847), StringTable.uza(405847));
            tableMapping.ColumnMappings.Add(StringTable.uza(405852), StringTable.uza(405852));
            tableMapping.ColumnMappings.Add(StringTable.uza(397018), StringTable.uza(397018));
            tableMapping.ColumnMappings.Add(StringTable.uza(396993), StringTable.uza(396993));
            tableMapping.ColumnMappings.Add(StringTable.uza(397004), StringTable.uza(397004));
            tableMapping.ColumnMappings.Add(StringTable.uza(405835), StringTable.uza(405835));
            tableMapping.ColumnMappings.Add(StringTable.uza(405814), StringTable.uza(405814));
            tableMapping.ColumnMappings.Add(StringTable.uza(405801), StringTable.uza(405801));
            _adapter.TableMappings.Add(tableMapping);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection()
        {
            _connection = new OleDbConnection();
            _connection.ConnectionString = StaticHolder185.atoc(StaticHolder184.atoa());
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection()
        {
            _commandCollection = new OleDbCommand[1];
            _commandCollection[0] = new OleDbCommand();
            _commandCollection[0].Connection = Connection;
            _commandCollection[0].CommandText = StringTable.uza(405676);
            _commandCollection[0].CommandType = CommandType.Text;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(LicenseInfoHistoryDs.qryLicenseHistoryInfoDataTable dataTable)
        {
            Adapter.SelectCommand = CommandCollection[0];
            if (ClearBeforeFill) {
                dataTable.Clear();
            }
            return Adapter.Fill(dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual LicenseInfoHistoryDs.qryLicenseHistoryInfoDataTable GetData()
        {
            Adapter.SelectCommand = CommandCollection[0];
            LicenseInfoHistoryDs.qryLicenseHistoryInfoDataTable dataTable = new LicenseInfoHistoryDs.qryLicenseHistoryInfoDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }
    }
}
