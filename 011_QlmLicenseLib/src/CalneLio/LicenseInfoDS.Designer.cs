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
            internal void BuildColumns() {
                this.queryColumn1 = base.Columns[global::StringTable.Lookup(254398)];
                this.queryColumn2 = base.Columns[global::StringTable.Lookup(238048)];
                this.queryColumn3 = base.Columns[global::StringTable.Lookup(238710)];
                this.queryColumn4 = base.Columns[global::StringTable.Lookup(238840)];
                this.queryColumn5 = base.Columns[global::StringTable.Lookup(240950)];
                this.productNameColumn = base.Columns[global::StringTable.Lookup(240959)];
                this.majorVersionColumn = base.Columns[global::StringTable.Lookup(241082)];
                this.queryColumn8 = base.Columns[global::StringTable.Lookup(240679)];
                this.orderIdColumn = base.Columns[global::StringTable.Lookup(240682)];
                this.orderDateColumn = base.Columns[global::StringTable.Lookup(240690)];
                this.orderStatusColumn = base.Columns[global::StringTable.Lookup(237913)];
                this.activationDateColumn = base.Columns[global::StringTable.Lookup(237885)];
                this.lastAccessedDateColumn = base.Columns[global::StringTable.Lookup(237838)];
                this.queryColumn14 = base.Columns[global::StringTable.Lookup(231011)];
                this.maintenanceRenewalDateColumn = base.Columns[global::StringTable.Lookup(230988)];
                this.queryColumn16 = base.Columns[global::StringTable.Lookup(292689)];
                this.genericLicenseColumn = base.Columns[global::StringTable.Lookup(248857)];
                this.queryColumn18 = base.Columns[global::StringTable.Lookup(243330)];
                this.queryColumn19 = base.Columns[global::StringTable.Lookup(239908)];
                this.queryColumn20 = base.Columns[global::StringTable.Lookup(253874)];
                this.availableLicensesColumn = base.Columns[global::StringTable.Lookup(253830)];
                this.queryColumn22 = base.Columns[global::StringTable.Lookup(253844)];
                this.clientVersionColumn = base.Columns[global::StringTable.Lookup(251495)];
                this.disabledColumn = base.Columns[global::StringTable.Lookup(247862)];
                this.queryColumn25 = base.Columns[global::StringTable.Lookup(248052)];
                this.queryColumn26 = base.Columns[global::StringTable.Lookup(253543)];
                this.idColumn = base.Columns[global::StringTable.Lookup(253549)];
                this.fullNameColumn = base.Columns[global::StringTable.Lookup(251099)];
                this.queryColumn29 = base.Columns[global::StringTable.Lookup(254907)];
                this.queryColumn30 = base.Columns[global::StringTable.Lookup(254853)];
                this.faxColumn = base.Columns[global::StringTable.Lookup(255458)];
                this.mobileColumn = base.Columns[global::StringTable.Lookup(251862)];
                this.companyColumn = base.Columns[global::StringTable.Lookup(251871)];
                this.queryColumn34 = base.Columns[global::StringTable.Lookup(251835)];
                this.queryColumn35 = base.Columns[global::StringTable.Lookup(255470)];
                this.queryColumn36 = base.Columns[global::StringTable.Lookup(255428)];
                this.countryColumn = base.Columns[global::StringTable.Lookup(252852)];
                this.ipAddressColumn = base.Columns[global::StringTable.Lookup(249338)];
                this.queryColumn39 = base.Columns[global::StringTable.Lookup(248935)];
                this.cityColumn = base.Columns[global::StringTable.Lookup(248862)];
                this.includeInMailListColumn = base.Columns[global::StringTable.Lookup(251696)];
                this.queryColumn42 = base.Columns[global::StringTable.Lookup(251847)];
                this.queryColumn43 = base.Columns[global::StringTable.Lookup(251841)];
                this.queryColumn44 = base.Columns[global::StringTable.Lookup(240820)];
                this.queryColumn45 = base.Columns[global::StringTable.Lookup(240828)];
                this.queryColumn46 = base.Columns[global::StringTable.Lookup(241646)];
                this.queryColumn47 = base.Columns[global::StringTable.Lookup(292615)];
                this.queryColumn48 = base.Columns[global::StringTable.Lookup(292357)];
                this.queryColumn49 = base.Columns[global::StringTable.Lookup(289214)];
                this.queryColumn50 = base.Columns[global::StringTable.Lookup(241291)];
                this.queryColumn51 = base.Columns[global::StringTable.Lookup(237920)];
                this.queryColumn52 = base.Columns[global::StringTable.Lookup(237895)];
                this.queryColumn53 = base.Columns[global::StringTable.Lookup(249195)];
                this.queryColumn54 = base.Columns[global::StringTable.Lookup(249157)];
                this.queryColumn55 = base.Columns[global::StringTable.Lookup(249317)];
                this.queryColumn56 = base.Columns[global::StringTable.Lookup(240895)];
                this.queryColumn57 = base.Columns[global::StringTable.Lookup(240844)];
                this.computerTypeColumn = base.Columns[global::StringTable.Lookup(240807)];
                this.queryColumn59 = base.Columns[global::StringTable.Lookup(252814)];
                this.queryColumn60 = base.Columns[global::StringTable.Lookup(252538)];
                this.queryColumn61 = base.Columns[global::StringTable.Lookup(253868)];
                this.queryColumn62 = base.Columns[global::StringTable.Lookup(240696)];
                this.queryColumn63 = base.Columns[global::StringTable.Lookup(240663)];
                this.queryColumn64 = base.Columns[global::StringTable.Lookup(240878)];
                this.queryColumn65 = base.Columns[global::StringTable.Lookup(238770)];
                this.queryColumn66 = base.Columns[global::StringTable.Lookup(236767)];
                this.queryColumn67 = base.Columns[global::StringTable.Lookup(236730)];
                this.queryColumn68 = base.Columns[global::StringTable.Lookup(289575)];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void ConfigureColumns() {
                this.queryColumn1 = new global::System.Data.DataColumn(global::StringTable.Lookup(289343), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn1);
                this.queryColumn2 = new global::System.Data.DataColumn(global::StringTable.Lookup(264997), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn2);
                this.queryColumn3 = new global::System.Data.DataColumn(global::StringTable.Lookup(265015), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn3);
                this.queryColumn4 = new global::System.Data.DataColumn(global::StringTable.Lookup(265019), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn4);
                this.queryColumn5 = new global::System.Data.DataColumn(global::StringTable.Lookup(265089), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn5);
                this.productNameColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(278104), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.productNameColumn);
                this.majorVersionColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(278258), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.majorVersionColumn);
                this.queryColumn8 = new global::System.Data.DataColumn(global::StringTable.Lookup(274921), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn8);
                this.orderIdColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(274894), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.orderIdColumn);
                this.orderDateColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(327490), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.orderDateColumn);
                this.orderStatusColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(327456), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.orderStatusColumn);
                this.activationDateColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(327641), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.activationDateColumn);
                this.lastAccessedDateColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(324082), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.lastAccessedDateColumn);
                this.queryColumn14 = new global::System.Data.DataColumn(global::StringTable.Lookup(271725), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn14);
                this.maintenanceRenewalDateColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(271700), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.maintenanceRenewalDateColumn);
                this.queryColumn16 = new global::System.Data.DataColumn(global::StringTable.Lookup(270079), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn16);
                this.genericLicenseColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(266695), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.genericLicenseColumn);
                this.queryColumn18 = new global::System.Data.DataColumn(global::StringTable.Lookup(265104), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn18);
                this.queryColumn19 = new global::System.Data.DataColumn(global::StringTable.Lookup(264803), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn19);
                this.queryColumn20 = new global::System.Data.DataColumn(global::StringTable.Lookup(266191), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn20);
                this.availableLicensesColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(266195), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.availableLicensesColumn);
                this.queryColumn22 = new global::System.Data.DataColumn(global::StringTable.Lookup(266165), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn22);
                this.clientVersionColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(266168), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.clientVersionColumn);
                this.disabledColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(265909), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.disabledColumn);
                this.queryColumn25 = new global::System.Data.DataColumn(global::StringTable.Lookup(262758), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn25);
                this.queryColumn26 = new global::System.Data.DataColumn(global::StringTable.Lookup(282571), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn26);
                this.idColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(282577), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.idColumn);
                this.fullNameColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(282590), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.fullNameColumn);
                this.queryColumn29 = new global::System.Data.DataColumn(global::StringTable.Lookup(282167), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn29);
                this.queryColumn30 = new global::System.Data.DataColumn(global::StringTable.Lookup(326379), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn30);
                this.faxColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(326875), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.faxColumn);
                this.mobileColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(326789), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.mobileColumn);
                this.companyColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(326803), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.companyColumn);
                this.queryColumn34 = new global::System.Data.DataColumn(global::StringTable.Lookup(281829), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn34);
                this.queryColumn35 = new global::System.Data.DataColumn(global::StringTable.Lookup(282610), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn35);
                this.queryColumn36 = new global::System.Data.DataColumn(global::StringTable.Lookup(282617), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn36);
                this.countryColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(282563), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.countryColumn);
                this.ipAddressColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(283952), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.ipAddressColumn);
                this.queryColumn39 = new global::System.Data.DataColumn(global::StringTable.Lookup(288367), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn39);
                this.cityColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(283910), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.cityColumn);
                this.includeInMailListColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(281508), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.includeInMailListColumn);
                this.queryColumn42 = new global::System.Data.DataColumn(global::StringTable.Lookup(278565), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn42);
                this.queryColumn43 = new global::System.Data.DataColumn(global::StringTable.Lookup(278575), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn43);
                this.queryColumn44 = new global::System.Data.DataColumn(global::StringTable.Lookup(278580), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn44);
                this.queryColumn45 = new global::System.Data.DataColumn(global::StringTable.Lookup(278588), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn45);
                this.queryColumn46 = new global::System.Data.DataColumn(global::StringTable.Lookup(262770), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn46);
                this.queryColumn47 = new global::System.Data.DataColumn(global::StringTable.Lookup(262747), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn47);
                this.queryColumn48 = new global::System.Data.DataColumn(global::StringTable.Lookup(262658), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn48);
                this.queryColumn49 = new global::System.Data.DataColumn(global::StringTable.Lookup(262894), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn49);
                this.queryColumn50 = new global::System.Data.DataColumn(global::StringTable.Lookup(266654), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn50);
                this.queryColumn51 = new global::System.Data.DataColumn(global::StringTable.Lookup(266492), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn51);
                this.queryColumn52 = new global::System.Data.DataColumn(global::StringTable.Lookup(266376), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn52);
                this.queryColumn53 = new global::System.Data.DataColumn(global::StringTable.Lookup(267062), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn53);
                this.queryColumn54 = new global::System.Data.DataColumn(global::StringTable.Lookup(278825), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn54);
                this.queryColumn55 = new global::System.Data.DataColumn(global::StringTable.Lookup(278984), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn55);
                this.queryColumn56 = new global::System.Data.DataColumn(global::StringTable.Lookup(278653), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn56);
                this.queryColumn57 = new global::System.Data.DataColumn(global::StringTable.Lookup(278602), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn57);
                this.computerTypeColumn = new global::System.Data.DataColumn(global::StringTable.Lookup(267030), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.computerTypeColumn);
                this.queryColumn59 = new global::System.Data.DataColumn(global::StringTable.Lookup(265072), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn59);
                this.queryColumn60 = new global::System.Data.DataColumn(global::StringTable.Lookup(265031), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn60);
                this.queryColumn61 = new global::System.Data.DataColumn(global::StringTable.Lookup(265055), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn61);
                this.queryColumn62 = new global::System.Data.DataColumn(global::StringTable.Lookup(274904), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn62);
                this.queryColumn63 = new global::System.Data.DataColumn(global::StringTable.Lookup(274871), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn63);
                this.queryColumn64 = new global::System.Data.DataColumn(global::StringTable.Lookup(274821), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn64);
                this.queryColumn65 = new global::System.Data.DataColumn(global::StringTable.Lookup(274838), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn65);
                this.queryColumn66 = new global::System.Data.DataColumn(global::StringTable.Lookup(274534), typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn66);
                this.queryColumn67 = new global::System.Data.DataColumn(global::StringTable.Lookup(274525), typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn67);
                this.queryColumn68 = new global::System.Data.DataColumn(global::StringTable.Lookup(271043), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.queryColumn68);
                this.Constraints.Add(new global::System.Data.UniqueConstraint(global::StringTable.Lookup(274559), new global::System.Data.DataColumn[] {
                                this.idColumn}, true));
                this.queryColumn1.Unique = true;
                this.queryColumn1.AllowDBNull = false;
                this.queryColumn2.MaxLength = 100;
                this.queryColumn3.MaxLength = 100;
                this.queryColumn4.MaxLength = 255;
                this.productNameColumn.MaxLength = 100;
                this.majorVersionColumn.MaxLength = 50;
                this.queryColumn8.MaxLength = 50;
                this.orderIdColumn.MaxLength = 50;
                this.orderStatusColumn.MaxLength = 50;
                this.queryColumn22.MaxLength = 100;
                this.clientVersionColumn.MaxLength = 50;
                this.queryColumn26.MaxLength = 50;
                this.idColumn.Unique = true;
                this.idColumn.AllowDBNull = false;
                this.idColumn.ReadOnly = true;
                this.fullNameColumn.MaxLength = 100;
                this.queryColumn29.MaxLength = 100;
                this.queryColumn30.MaxLength = 50;
                this.faxColumn.MaxLength = 50;
                this.mobileColumn.MaxLength = 50;
                this.companyColumn.MaxLength = 50;
                this.queryColumn34.MaxLength = 255;
                this.queryColumn35.MaxLength = 255;
                this.queryColumn36.MaxLength = 50;
                this.countryColumn.MaxLength = 50;
                this.ipAddressColumn.MaxLength = 50;
                this.queryColumn39.MaxLength = 50;
                this.cityColumn.MaxLength = 50;
                this.queryColumn42.MaxLength = 255;
                this.queryColumn44.MaxLength = 4000;
                this.queryColumn48.MaxLength = 255;
                this.queryColumn50.MaxLength = 50;
                this.queryColumn51.MaxLength = 50;
                this.queryColumn52.MaxLength = 32;
                this.queryColumn55.MaxLength = 50;
                this.queryColumn56.MaxLength = 32;
                this.computerTypeColumn.MaxLength = 50;
                this.queryColumn59.MaxLength = 50;
                this.queryColumn61.MaxLength = 255;
                this.queryColumn62.MaxLength = 255;
                this.queryColumn63.MaxLength = 536870910;
                this.queryColumn68.MaxLength = 255;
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
                if ((this.changedHandler != null)) {
                    this.changedHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.qryLicenseInfoRowChangingHandler != null)) {
                    this.qryLicenseInfoRowChangingHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.deletedHandler != null)) {
                    this.deletedHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.deletingHandler != null)) {
                    this.deletingHandler(this, new qryLicenseInfoRowChangeEvent(((qryLicenseInfoRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveqryLicenseInfoRow(qryLicenseInfoRow row) {
                this.Rows.Remove(row);
            }
        }
    }
}
