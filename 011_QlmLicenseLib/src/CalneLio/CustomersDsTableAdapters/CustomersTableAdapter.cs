namespace CalneLio.CustomersDsTableAdapters
{
    public partial class CustomersTableAdapter : System.ComponentModel.Component
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetCustomerByID(int CustomerID)
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[8]);
            ParameterValueSetter.SetParameterValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(CommandProvider.GetOwnerConnection(ConnectionAccessor3.GetConnection(this))), 0), CustomerID);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetCustomerID(string Email)
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[9]);
            if (Email == null)
            {
                throw InstanceHolder508.CreateArgumentNullException(StringTable.GetText(382467));
            }
            ParameterValueSetter.SetParameterValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(CommandProvider.GetOwnerConnection(ConnectionAccessor3.GetConnection(this))), 0), Email);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetCustomerInfo(string Email)
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[10]);
            if (Email == null)
            {
                throw InstanceHolder508.CreateArgumentNullException(StringTable.GetText(378480));
            }
            ParameterValueSetter.SetParameterValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(CommandProvider.GetOwnerConnection(ConnectionAccessor3.GetConnection(this))), 0), Email);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetCustomersWithNoKeys()
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[11]);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetLastCustomerID()
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[13]);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetNoneCustomerID()
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[14]);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual CustomersDs.CustomersDataTable GetUserID(string Email)
        {
            CommandInitializer2.Prepare(ConnectionAccessor3.GetConnection(this), CommandCatalog2.GetCommands(this)[19]);
            if (Email == null)
            {
                throw InstanceHolder508.CreateArgumentNullException(StringTable.GetText(378595));
            }
            ParameterValueSetter.SetParameterValue(ParameterAccessor.GetParameter(ParameterCollectionAccessor.GetParameters(CommandProvider.GetOwnerConnection(ConnectionAccessor3.GetConnection(this))), 0), Email);
            CustomersDs.CustomersDataTable dataTable = NewDataTableFactory.CreateTable();
            TableFiller.ReleaseCommand(ConnectionAccessor3.GetConnection(this), dataTable);
            return dataTable;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(CustomersDs.CustomersDataTable dataTable)
        {
            return TableUpdater.UpdateTable(ConnectionAccessor3.GetConnection(this), dataTable);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(CustomersDs dataSet)
        {
            return DataSetUpdater.UpdateDataSet(ConnectionAccessor3.GetConnection(this), dataSet, StringTable.GetText(378535));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(System.Data.DataRow dataRow)
        {
            return DataRowUpdater.UpdateRows(ConnectionAccessor3.GetConnection(this), new System.Data.DataRow[] { dataRow });
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(System.Data.DataRow[] dataRows)
        {
            return DataRowUpdater.UpdateRows(ConnectionAccessor3.GetConnection(this), dataRows);
        }
    }
}
