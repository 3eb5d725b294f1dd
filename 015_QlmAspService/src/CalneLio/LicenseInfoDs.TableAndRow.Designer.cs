#pragma warning disable 1591

namespace CalneLio {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class LicenseInfoDs : global::System.Data.DataSet {
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class qryLicenseInfoDataTable : global::System.Data.TypedTableBase<qryLicenseInfoRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.licenseIdColumn = new global::System.Data.DataColumn("LicenseID", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.licenseIdColumn);
                this.activationKeyColumn = new global::System.Data.DataColumn("ActivationKey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.activationKeyColumn);
                this.computerKeyColumn = new global::System.Data.DataColumn("ComputerKey", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.computerKeyColumn);
                this.computerIdColumn = new global::System.Data.DataColumn("ComputerID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.computerIdColumn);
                this.userIdColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131302), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.userIdColumn);
                this.column6 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(162750), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column6);
                this.majorVersionColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(162485), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.majorVersionColumn);
                this.minorVersionColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(162759), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.minorVersionColumn);
                this.orderIdColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156762), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.orderIdColumn);
                this.orderDateColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132524), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.orderDateColumn);
                this.orderStatusColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132600), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.orderStatusColumn);
                this.column12 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132609), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column12);
                this.column13 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(133078), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column13);
                this.column14 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156932), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column14);
                this.column15 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156948), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column15);
                this.column16 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(159180), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column16);
                this.column17 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(159258), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column17);
                this.column18 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134614), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column18);
                this.column19 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134664), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column19);
                this.column20 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134841), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column20);
                this.availableLicensesColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134849), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.availableLicensesColumn);
                this.column22 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157939), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column22);
                this.column23 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157952), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column23);
                this.column24 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157982), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column24);
                this.column25 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157975), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column25);
                this.column26 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131490), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column26);
                this.column27 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131555), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column27);
                this.fullNameColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131558), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.fullNameColumn);
                this.column29 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131583), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column29);
                this.column30 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134555), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column30);
                this.column31 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134572), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column31);
                this.column32 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134589), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column32);
                this.column33 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(134592), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column33);
                this.column34 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(158113), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column34);
                this.column35 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(136490), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column35);
                this.column36 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(136483), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column36);
                this.countryColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(136505), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.countryColumn);
                this.column38 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(159307), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column38);
                this.zipColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(159301), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.zipColumn);
                this.column40 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157932), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column40);
                this.column41 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157921), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column41);
                this.column42 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(133095), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column42);
                this.column43 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(133117), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column43);
                this.column44 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131080), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column44);
                this.column45 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131072), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column45);
                this.column46 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156754), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column46);
                this.creationDateColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156785), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.creationDateColumn);
                this.column48 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156828), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column48);
                this.column49 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(156836), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column49);
                this.column50 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(157985), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column50);
                this.column51 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(158019), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column51);
                this.column52 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(158054), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column52);
                this.column53 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(158087), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column53);
                this.column54 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131573), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column54);
                this.column55 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131586), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column55);
                this.column56 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131600), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column56);
                this.column57 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131704), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column57);
                this.column58 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132431), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column58);
                this.bundleIdColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132454), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.bundleIdColumn);
                this.column60 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132479), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column60);
                this.legacyKeyColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(132487), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.legacyKeyColumn);
                this.column62 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(136521), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column62);
                this.organizationNotesColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(135518), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.organizationNotesColumn);
                this.column64 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(135696), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column64);
                this.maxReleaseCountColumn = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(135732), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.maxReleaseCountColumn);
                this.column66 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131325), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column66);
                this.column67 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131472), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column67);
                this.column68 = new global::System.Data.DataColumn(global::ResourceStrings.GetMessage(131451), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column68);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.column27}, true));
                this.licenseIdColumn.AutoIncrement = true;
                this.licenseIdColumn.AllowDBNull = false;
                this.activationKeyColumn.MaxLength = 100;
                this.computerKeyColumn.MaxLength = 100;
                this.computerIdColumn.MaxLength = 255;
                this.column6.MaxLength = 100;
                this.majorVersionColumn.MaxLength = 50;
                this.minorVersionColumn.MaxLength = 50;
                this.orderIdColumn.MaxLength = 50;
                this.orderStatusColumn.MaxLength = 50;
                this.column22.MaxLength = 100;
                this.column23.MaxLength = 50;
                this.column26.MaxLength = 50;
                this.column27.AutoIncrement = true;
                this.column27.AllowDBNull = false;
                this.column27.ReadOnly = true;
                this.fullNameColumn.MaxLength = 100;
                this.column29.MaxLength = 100;
                this.column30.MaxLength = 50;
                this.column31.MaxLength = 50;
                this.column32.MaxLength = 50;
                this.column33.MaxLength = 50;
                this.column34.MaxLength = 255;
                this.column35.MaxLength = 255;
                this.column36.MaxLength = 50;
                this.countryColumn.MaxLength = 50;
                this.column38.MaxLength = 50;
                this.zipColumn.MaxLength = 50;
                this.column40.MaxLength = 50;
                this.column42.MaxLength = 255;
                this.column44.MaxLength = 4000;
                this.column48.MaxLength = 255;
                this.column50.MaxLength = 50;
                this.column51.MaxLength = 50;
                this.column52.MaxLength = 32;
                this.column55.MaxLength = 50;
                this.column56.MaxLength = 32;
                this.column58.MaxLength = 50;
                this.bundleIdColumn.MaxLength = 50;
                this.legacyKeyColumn.MaxLength = 255;
                this.column62.MaxLength = 255;
                this.organizationNotesColumn.MaxLength = 536870910;
                this.column68.MaxLength = 255;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public qryLicenseInfoRow NewqryLicenseInfoRow() {
                return ((qryLicenseInfoRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new qryLicenseInfoRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(qryLicenseInfoRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.rowChangedHandler2 != null)) {
                    this.rowChangedHandler2(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.rowChangedHandler != null)) {
                    this.rowChangedHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.RowDeletedHandler != null)) {
                    this.RowDeletedHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.RowDeletingHandler != null)) {
                    this.RowDeletingHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveqryLicenseInfoRow(qryLicenseInfoRow row) {
                this.Rows.Remove(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
                global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                LicenseInfoDs ds = new LicenseInfoDs();
                global::System.Xml.Schema.XmlSchemaAny any1 = new global::System.Xml.Schema.XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                global::System.Xml.Schema.XmlSchemaAny any2 = new global::System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = global::ResourceStrings.GetMessage(147026);
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                global::System.Xml.Schema.XmlSchemaAttribute attribute2 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = global::ResourceStrings.GetMessage(134096);
                attribute2.FixedValue = global::ResourceStrings.GetMessage(147005);
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
                if (xs.Contains(dsSchema.TargetNamespace)) {
                    global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                    global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                    try {
                        global::System.Xml.Schema.XmlSchema schema = null;
                        dsSchema.Write(s1);
                        for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                            schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                            s2.SetLength(0);
                            schema.Write(s2);
                            if ((s1.Length == s2.Length)) {
                                s1.Position = 0;
                                s2.Position = 0;
                                for (; ((s1.Position != s1.Length) 
                                            && (s1.ReadByte() == s2.ReadByte())); ) {
                                    ;
                                }
                                if ((s1.Position == s1.Length)) {
                                    return type;
                                }
                            }
                        }
                    }
                    finally {
                        if ((s1 != null)) {
                            s1.Close();
                        }
                        if ((s2 != null)) {
                            s2.Close();
                        }
                    }
                }
                xs.Add(dsSchema);
                return type;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class qryLicenseInfoRow : global::System.Data.DataRow {
            
            private qryLicenseInfoDataTable table;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal qryLicenseInfoRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.table = ((qryLicenseInfoDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int LicenseID {
                get {
                    return ((int)(this[this.table.LicenseIDColumn2]));
                }
                set {
                    this[this.table.LicenseIDColumn2] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ActivationKey {
                get {
                    try {
                        return ((string)(this[this.table.ActivationKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Se produce una excepción de escritura dinámica porque el valor es DBNull.", e);
                    }
                }
                set {
                    this[this.table.ActivationKeyColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ComputerKey {
                get {
                    try {
                        return ((string)(this[this.table.ComputerKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Se produce una excepción de escritura dinámica porque el valor es DBNull.", e);
                    }
                }
                set {
                    this[this.table.ComputerKeyColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ComputerID {
                get {
                    try {
                        return ((string)(this[this.table.ComputerIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Se produce una excepción de escritura dinámica porque el valor es DBNull.", e);
                    }
                }
                set {
                    this[this.table.ComputerIDColumn] = value;
                }
            }
        }
    }
}

#pragma warning restore 1591
