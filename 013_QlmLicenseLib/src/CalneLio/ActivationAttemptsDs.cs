using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CalneLio
{
    [Serializable]
    [DesignerCategory("code")]
    [ToolboxItem(true)]
    [XmlSchemaProvider("GetTypedDataSetSchema")]
    [XmlRoot("ActivationAttemptsDs")]
    [System.ComponentModel.Design.HelpKeyword("vs.data.DataSet")]
    public class ActivationAttemptsDs : DataSet
    {
        private ActivationAttemptsDataTable tableActivationAttempts;

        private SchemaSerializationMode _schemaSerializationMode = SchemaSerializationMode.IncludeSchema;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public ActivationAttemptsDs()
        {
            BeginInit();
            InitClass();
            CollectionChangeEventHandler schemaChangedHandler = new CollectionChangeEventHandler(SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            EndInit();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected ActivationAttemptsDs(SerializationInfo info, StreamingContext context) : base(info, context, false)
        {
            if (IsBinarySerialized(info, context))
            {
                InitVars(false);
                CollectionChangeEventHandler binaryChangedHandler = new CollectionChangeEventHandler(SchemaChanged);
                Tables.CollectionChanged += binaryChangedHandler;
                Relations.CollectionChanged += binaryChangedHandler;
                return;
            }

            string schemaText = (string)info.GetValue(StringTable.uza(97027), typeof(string));
            if (DetermineSchemaSerializationMode(info, context) == SchemaSerializationMode.IncludeSchema)
            {
                DataSet source = new DataSet();
                source.ReadXmlSchema(new XmlTextReader(new StringReader(schemaText)));
                if (source.Tables[StringTable.uza(97244)] != null)
                {
                    base.Tables.Add(new ActivationAttemptsDataTable(source.Tables[StringTable.uza(97244)]));
                }
                DataSetName = source.DataSetName;
                Prefix = source.Prefix;
                Namespace = source.Namespace;
                Locale = source.Locale;
                CaseSensitive = source.CaseSensitive;
                EnforceConstraints = source.EnforceConstraints;
                Merge(source, false, MissingSchemaAction.Add);
                InitVars();
            }
            else
            {
                ReadXmlSchema(new XmlTextReader(new StringReader(schemaText)));
            }
            GetSerializationData(info, context);
            CollectionChangeEventHandler schemaChangedHandler = new CollectionChangeEventHandler(SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            Relations.CollectionChanged += schemaChangedHandler;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActivationAttemptsDataTable ActivationAttempts
        {
            get { return tableActivationAttempts; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override SchemaSerializationMode SchemaSerializationMode
        {
            get { return _schemaSerializationMode; }
            set { _schemaSerializationMode = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataTableCollection Tables
        {
            get { return base.Tables; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataRelationCollection Relations
        {
            get { return base.Relations; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override void InitializeDerivedDataSet()
        {
            BeginInit();
            InitClass();
            EndInit();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public override DataSet Clone()
        {
            ActivationAttemptsDs copy = (ActivationAttemptsDs)base.Clone();
            copy.InitVars();
            copy.SchemaSerializationMode = SchemaSerializationMode;
            return copy;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override bool ShouldSerializeTables()
        {
            return false;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override bool ShouldSerializeRelations()
        {
            return false;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override void ReadXmlSerializable(XmlReader reader)
        {
            if (DetermineSchemaSerializationMode(reader) == SchemaSerializationMode.IncludeSchema)
            {
                Reset();
                DataSet source = new DataSet();
                source.ReadXml(reader);
                if (source.Tables[StringTable.uza(96775)] != null)
                {
                    base.Tables.Add(new ActivationAttemptsDataTable(source.Tables[StringTable.uza(96775)]));
                }
                DataSetName = source.DataSetName;
                Prefix = source.Prefix;
                Namespace = source.Namespace;
                Locale = source.Locale;
                CaseSensitive = source.CaseSensitive;
                EnforceConstraints = source.EnforceConstraints;
                Merge(source, false, MissingSchemaAction.Add);
                InitVars();
            }
            else
            {
                ReadXml(reader);
                InitVars();
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override XmlSchema GetSchemaSerializable()
        {
            MemoryStream stream = new MemoryStream();
            WriteXmlSchema(new XmlTextWriter(stream, null));
            stream.Position = 0L;
            return XmlSchema.Read(new XmlTextReader(stream), null);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars()
        {
            InitVars(true);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars(bool initTable)
        {
            tableActivationAttempts = (ActivationAttemptsDataTable)base.Tables[StringTable.uza(96941)];
            if (initTable)
            {
                if (tableActivationAttempts != null)
                {
                    tableActivationAttempts.InitVars();
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitClass()
        {
            DataSetName = StringTable.uza(97656);
            Prefix = "";
            Namespace = StringTable.uza(97617);
            EnforceConstraints = true;
            SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            tableActivationAttempts = new ActivationAttemptsDataTable();
            base.Tables.Add(tableActivationAttempts);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeActivationAttempts()
        {
            return false;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void SchemaChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove)
            {
                InitVars();
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public static XmlSchemaComplexType GetTypedDataSetSchema(XmlSchemaSet xs)
        {
            ActivationAttemptsDs dataSet = new ActivationAttemptsDs();
            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            XmlSchemaSequence sequence = new XmlSchemaSequence();
            XmlSchemaAny any = new XmlSchemaAny();
            any.Namespace = dataSet.Namespace;
            sequence.Items.Add(any);
            complexType.Particle = sequence;
            XmlSchema dataSetSchema = dataSet.GetSchemaSerializable();
            if (xs.Contains(dataSetSchema.TargetNamespace))
            {
                MemoryStream ownStream = new MemoryStream();
                MemoryStream otherStream = new MemoryStream();
                try
                {
                    dataSetSchema.Write(ownStream);
                    IEnumerator schemas = xs.Schemas(dataSetSchema.TargetNamespace).GetEnumerator();
                    while (schemas.MoveNext())
                    {
                        XmlSchema schema = (XmlSchema)schemas.Current;
                        otherStream.SetLength(0L);
                        schema.Write(otherStream);
                        if (ownStream.Length != otherStream.Length)
                        {
                            continue;
                        }
                        ownStream.Position = 0L;
                        otherStream.Position = 0L;
                        while (ownStream.Position != ownStream.Length && ownStream.ReadByte() == otherStream.ReadByte())
                        {
                        }
                        if (ownStream.Position == ownStream.Length)
                        {
                            return complexType;
                        }
                    }
                }
                finally
                {
                    if (ownStream != null)
                    {
                        ownStream.Close();
                    }
                    if (otherStream != null)
                    {
                        otherStream.Close();
                    }
                }
            }
            xs.Add(dataSetSchema);
            return complexType;
        }

        [Serializable]
        [XmlSchemaProvider("GetTypedTableSchema")]
        public class ActivationAttemptsDataTable : TypedTableBase<ActivationAttemptsRow>
        {
            private DataColumn columnActivationKey;

            private DataColumn columnComputerName;

            private DataColumn columnComputerID;

            private DataColumn columnActivationDate;

            private DataColumn columnAttemptID;

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsDataTable()
            {
                TableName = StringTable.uza(97537);
                BeginInit();
                InitClass();
                EndInit();
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal ActivationAttemptsDataTable(DataTable table)
            {
                TableName = table.TableName;
                if (table.CaseSensitive != table.DataSet.CaseSensitive)
                {
                    CaseSensitive = table.CaseSensitive;
                }
                if (table.Locale.ToString() != table.DataSet.Locale.ToString())
                {
                    Locale = table.Locale;
                }
                if (table.Namespace != table.DataSet.Namespace)
                {
                    Namespace = table.Namespace;
                }
                Prefix = table.Prefix;
                MinimumCapacity = table.MinimumCapacity;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected ActivationAttemptsDataTable(SerializationInfo info, StreamingContext context) : base(info, context)
            {
                InitVars();
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DataColumn ActivationKeyColumn
            {
                get { return columnActivationKey; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DataColumn ComputerNameColumn
            {
                get { return columnComputerName; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DataColumn ComputerIDColumn
            {
                get { return columnComputerID; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DataColumn ActivationDateColumn
            {
                get { return columnActivationDate; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DataColumn AttemptIDColumn
            {
                get { return columnAttemptID; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [Browsable(false)]
            public int Count
            {
                get { return Rows.Count; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsRow this[int index]
            {
                get { return (ActivationAttemptsRow)Rows[index]; }
            }

            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event ActivationAttemptsRowChangeEventHandler ActivationAttemptsRowChanging;

            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event ActivationAttemptsRowChangeEventHandler ActivationAttemptsRowChanged;

            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event ActivationAttemptsRowChangeEventHandler ActivationAttemptsRowDeleting;

            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event ActivationAttemptsRowChangeEventHandler ActivationAttemptsRowDeleted;

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddActivationAttemptsRow(ActivationAttemptsRow row)
            {
                Rows.Add(row);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsRow AddActivationAttemptsRow(string ActivationKey, string ComputerName, string ComputerID, DateTime ActivationDate)
            {
                ActivationAttemptsRow row = (ActivationAttemptsRow)NewRow();
                object[] values = new object[] { ActivationKey, ComputerName, ComputerID, ActivationDate, null };
                row.ItemArray = values;
                Rows.Add(row);
                return row;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsRow FindByAttemptID(int AttemptID)
            {
                return (ActivationAttemptsRow)Rows.Find(new object[] { AttemptID });
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override DataTable Clone()
            {
                ActivationAttemptsDataTable copy = (ActivationAttemptsDataTable)base.Clone();
                copy.InitVars();
                return copy;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override DataTable CreateInstance()
            {
                return new ActivationAttemptsDataTable();
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars()
            {
                columnActivationKey = Columns[StringTable.uza(97497)];
                columnComputerName = Columns[StringTable.uza(97425)];
                columnComputerID = Columns[StringTable.uza(98061)];
                columnActivationDate = Columns[StringTable.uza(98076)];
                columnAttemptID = Columns[StringTable.uza(98123)];
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass()
            {
                columnActivationKey = new DataColumn(StringTable.uza(98258), typeof(string), null, MappingType.Element);
                Columns.Add(columnActivationKey);
                columnComputerName = new DataColumn(StringTable.uza(93370), typeof(string), null, MappingType.Element);
                Columns.Add(columnComputerName);
                columnComputerID = new DataColumn(StringTable.uza(93452), typeof(string), null, MappingType.Element);
                Columns.Add(columnComputerID);
                columnActivationDate = new DataColumn(StringTable.uza(94047), typeof(DateTime), null, MappingType.Element);
                Columns.Add(columnActivationDate);
                columnAttemptID = new DataColumn(StringTable.uza(93610), typeof(int), null, MappingType.Element);
                Columns.Add(columnAttemptID);
                Constraints.Add(new UniqueConstraint(StringTable.uza(93218), new DataColumn[] { columnAttemptID }, true));
                columnActivationKey.MaxLength = 100;
                columnComputerName.MaxLength = 100;
                columnComputerID.MaxLength = 255;
                columnAttemptID.AutoIncrement = true;
                columnAttemptID.AutoIncrementSeed = -1L;
                columnAttemptID.AutoIncrementStep = -1L;
                columnAttemptID.AllowDBNull = false;
                columnAttemptID.Unique = true;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsRow NewActivationAttemptsRow()
            {
                return (ActivationAttemptsRow)NewRow();
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ActivationAttemptsRow(builder);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override Type GetRowType()
            {
                return typeof(ActivationAttemptsRow);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                if (ActivationAttemptsRowChanged != null)
                {
                    ActivationAttemptsRowChanged(this, new ActivationAttemptsRowChangeEvent((ActivationAttemptsRow)e.Row, e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(DataRowChangeEventArgs e)
            {
                base.OnRowChanging(e);
                if (ActivationAttemptsRowChanging != null)
                {
                    ActivationAttemptsRowChanging(this, new ActivationAttemptsRowChangeEvent((ActivationAttemptsRow)e.Row, e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(DataRowChangeEventArgs e)
            {
                base.OnRowDeleted(e);
                if (ActivationAttemptsRowDeleted != null)
                {
                    ActivationAttemptsRowDeleted(this, new ActivationAttemptsRowChangeEvent((ActivationAttemptsRow)e.Row, e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(DataRowChangeEventArgs e)
            {
                base.OnRowDeleting(e);
                if (ActivationAttemptsRowDeleting != null)
                {
                    ActivationAttemptsRowDeleting(this, new ActivationAttemptsRowChangeEvent((ActivationAttemptsRow)e.Row, e.Action));
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveActivationAttemptsRow(ActivationAttemptsRow row)
            {
                Rows.Remove(row);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public static XmlSchemaComplexType GetTypedTableSchema(XmlSchemaSet xs)
            {
                XmlSchemaComplexType complexType = new XmlSchemaComplexType();
                XmlSchemaSequence sequence = new XmlSchemaSequence();
                ActivationAttemptsDs dataSet = new ActivationAttemptsDs();

                XmlSchemaAny schemaAny = new XmlSchemaAny();
                schemaAny.Namespace = StringTable.uza(93761);
                schemaAny.MinOccurs = new decimal(0);
                schemaAny.MaxOccurs = decimal.MaxValue;
                schemaAny.ProcessContents = XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(schemaAny);

                XmlSchemaAny diffgramAny = new XmlSchemaAny();
                diffgramAny.Namespace = StringTable.uza(93980);
                diffgramAny.MinOccurs = new decimal(1);
                diffgramAny.ProcessContents = XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(diffgramAny);

                XmlSchemaAttribute namespaceAttribute = new XmlSchemaAttribute();
                namespaceAttribute.Name = StringTable.uza(104220);
                namespaceAttribute.FixedValue = dataSet.Namespace;
                complexType.Attributes.Add(namespaceAttribute);

                XmlSchemaAttribute tableTypeAttribute = new XmlSchemaAttribute();
                tableTypeAttribute.Name = StringTable.uza(104210);
                tableTypeAttribute.FixedValue = StringTable.uza(104243);
                complexType.Attributes.Add(tableTypeAttribute);

                complexType.Particle = sequence;
                XmlSchema dataSetSchema = dataSet.GetSchemaSerializable();
                if (xs.Contains(dataSetSchema.TargetNamespace))
                {
                    MemoryStream ownStream = new MemoryStream();
                    MemoryStream otherStream = new MemoryStream();
                    try
                    {
                        dataSetSchema.Write(ownStream);
                        IEnumerator schemas = xs.Schemas(dataSetSchema.TargetNamespace).GetEnumerator();
                        while (schemas.MoveNext())
                        {
                            XmlSchema schema = (XmlSchema)schemas.Current;
                            otherStream.SetLength(0L);
                            schema.Write(otherStream);
                            if (ownStream.Length != otherStream.Length)
                            {
                                continue;
                            }
                            ownStream.Position = 0L;
                            otherStream.Position = 0L;
                            while (ownStream.Position != ownStream.Length && ownStream.ReadByte() == otherStream.ReadByte())
                            {
                            }
                            if (ownStream.Position == ownStream.Length)
                            {
                                return complexType;
                            }
                        }
                    }
                    finally
                    {
                        if (ownStream != null)
                        {
                            ownStream.Close();
                        }
                        if (otherStream != null)
                        {
                            otherStream.Close();
                        }
                    }
                }
                xs.Add(dataSetSchema);
                return complexType;
            }
        }

        public class ActivationAttemptsRow : DataRow
        {
            private ActivationAttemptsDataTable tableActivationAttempts;

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal ActivationAttemptsRow(DataRowBuilder builder) : base(builder)
            {
                tableActivationAttempts = (ActivationAttemptsDataTable)Table;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ActivationKey
            {
                get
                {
                    try
                    {
                        return (string)this[tableActivationAttempts.ActivationKeyColumn];
                    }
                    catch (InvalidCastException e)
                    {
                        throw new StrongTypingException(StringTable.uza(104328), e);
                    }
                }
                set { this[tableActivationAttempts.ActivationKeyColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ComputerName
            {
                get
                {
                    try
                    {
                        return (string)this[tableActivationAttempts.ComputerNameColumn];
                    }
                    catch (InvalidCastException e)
                    {
                        throw new StrongTypingException(StringTable.uza(103960), e);
                    }
                }
                set { this[tableActivationAttempts.ComputerNameColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ComputerID
            {
                get
                {
                    try
                    {
                        return (string)this[tableActivationAttempts.ComputerIDColumn];
                    }
                    catch (InvalidCastException e)
                    {
                        throw new StrongTypingException(StringTable.uza(104822), e);
                    }
                }
                set { this[tableActivationAttempts.ComputerIDColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DateTime ActivationDate
            {
                get
                {
                    try
                    {
                        return (DateTime)this[tableActivationAttempts.ActivationDateColumn];
                    }
                    catch (InvalidCastException e)
                    {
                        throw new StrongTypingException(StringTable.uza(104492), e);
                    }
                }
                set { this[tableActivationAttempts.ActivationDateColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int AttemptID
            {
                get { return (int)this[tableActivationAttempts.AttemptIDColumn]; }
                set { this[tableActivationAttempts.AttemptIDColumn] = value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsActivationKeyNull()
            {
                return IsNull(tableActivationAttempts.ActivationKeyColumn);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetActivationKeyNull()
            {
                this[tableActivationAttempts.ActivationKeyColumn] = Convert.DBNull;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsComputerNameNull()
            {
                return IsNull(tableActivationAttempts.ComputerNameColumn);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetComputerNameNull()
            {
                this[tableActivationAttempts.ComputerNameColumn] = Convert.DBNull;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsComputerIDNull()
            {
                return IsNull(tableActivationAttempts.ComputerIDColumn);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetComputerIDNull()
            {
                this[tableActivationAttempts.ComputerIDColumn] = Convert.DBNull;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsActivationDateNull()
            {
                return IsNull(tableActivationAttempts.ActivationDateColumn);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetActivationDateNull()
            {
                this[tableActivationAttempts.ActivationDateColumn] = Convert.DBNull;
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class ActivationAttemptsRowChangeEvent : EventArgs
        {
            private ActivationAttemptsRow eventRow;

            private DataRowAction eventAction;

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsRowChangeEvent(ActivationAttemptsRow row, DataRowAction action)
            {
                eventRow = row;
                eventAction = action;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public ActivationAttemptsRow Row
            {
                get { return eventRow; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DataRowAction Action
            {
                get { return eventAction; }
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void ActivationAttemptsRowChangeEventHandler(object sender, ActivationAttemptsRowChangeEvent e);
    }
}
