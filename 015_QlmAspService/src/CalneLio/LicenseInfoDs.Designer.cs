namespace CalneLio {
    public partial class LicenseInfoDs : global::System.Data.DataSet {
        public partial class qryLicenseInfoDataTable : global::System.Data.TypedTableBase<qryLicenseInfoRow> {

            /// <summary>
            ///Occurs when a row is being deleted.
            ///</summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event qryLicenseInfoRowChangeEventHandler qryLicenseInfoRowDeleting {
                add {
                    qryLicenseInfoRowChangeEventHandler handler = this.RowDeletingHandler;
                    qryLicenseInfoRowChangeEventHandler tmpEvent;
                    do {
                        tmpEvent = handler;
                        qryLicenseInfoRowChangeEventHandler newEvent = ((qryLicenseInfoRowChangeEventHandler)(global::System.Delegate.Combine(tmpEvent, value)));
                        handler = global::System.Threading.Interlocked.CompareExchange(ref this.RowDeletingHandler, newEvent, tmpEvent);
                    }
                    while ((handler != tmpEvent));
                }
                remove {
                    qryLicenseInfoRowChangeEventHandler handler = this.RowDeletingHandler;
                    qryLicenseInfoRowChangeEventHandler tmpEvent;
                    do {
                        tmpEvent = handler;
                        qryLicenseInfoRowChangeEventHandler newEvent = ((qryLicenseInfoRowChangeEventHandler)(global::System.Delegate.Remove(tmpEvent, value)));
                        handler = global::System.Threading.Interlocked.CompareExchange(ref this.RowDeletingHandler, newEvent, tmpEvent);
                    }
                    while ((handler != tmpEvent));
                }
            }
            
            /// <summary>
            ///Occurs when a row was deleted.
            ///</summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event qryLicenseInfoRowChangeEventHandler qryLicenseInfoRowDeleted {
                add {
                    qryLicenseInfoRowChangeEventHandler handler = this.RowDeletedHandler;
                    qryLicenseInfoRowChangeEventHandler tmpEvent;
                    do {
                        tmpEvent = handler;
                        qryLicenseInfoRowChangeEventHandler newEvent = ((qryLicenseInfoRowChangeEventHandler)(global::System.Delegate.Combine(tmpEvent, value)));
                        handler = global::System.Threading.Interlocked.CompareExchange(ref this.RowDeletedHandler, newEvent, tmpEvent);
                    }
                    while ((handler != tmpEvent));
                }
                remove {
                    qryLicenseInfoRowChangeEventHandler handler = this.RowDeletedHandler;
                    qryLicenseInfoRowChangeEventHandler tmpEvent;
                    do {
                        tmpEvent = handler;
                        qryLicenseInfoRowChangeEventHandler newEvent = ((qryLicenseInfoRowChangeEventHandler)(global::System.Delegate.Remove(tmpEvent, value)));
                        handler = global::System.Threading.Interlocked.CompareExchange(ref this.RowDeletedHandler, newEvent, tmpEvent);
                    }
                    while ((handler != tmpEvent));
                }
            }
            
            /// <summary>
            ///Adds a qryLicenseInfoRow row to the typed table.
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddqryLicenseInfoRow(qryLicenseInfoRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            ///Adds a qryLicenseInfoRow row to the typed table.
            ///</summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public qryLicenseInfoRow AddqryLicenseInfoRow(
                        string ActivationKey, 
                        string ComputerKey, 
                        string ComputerID, 
                        int UserID, 
                        string ProductName, 
                        string MajorVersion, 
                        string MinorVersion, 
                        string OrderID, 
                        System.DateTime OrderDate, 
                        string OrderStatus, 
                        System.DateTime ActivationDate, 
                        System.DateTime LastAccessedDate, 
                        int ActivationCount, 
                        System.DateTime MaintenanceRenewalDate, 
                        bool MaintenancePlanNotification, 
                        bool GenericLicense, 
                        int ReleaseCount, 
                        System.DateTime ReleaseDate, 
                        int NumLicenses, 
                        int AvailableLicenses, 
                        string ComputerName, 
                        string ClientVersion, 
                        bool Disabled, 
                        string UserData1, 
                        string ReceiptID, 
                        string FullName, 
                        string Email, 
                        string Phone, 
                        string Fax, 
                        string Mobile, 
                        string Company, 
                        string Address1, 
                        string Address2, 
                        string State, 
                        string Country, 
                        string IPAddress, 
                        string Zip, 
                        string City, 
                        bool IncludeInMailList, 
                        string Notes, 
                        int CustomerID, 
                        string Comment, 
                        System.DateTime SubscriptionExpiryDate, 
                        int FloatingSeats, 
                        System.DateTime CreationDate, 
                        string FloatingLicenseLocation, 
                        string Properties, 
                        string IP_Address, 
                        string Features, 
                        string AffiliateID, 
                        int ProductID, 
                        string LicenseModel, 
                        string AffiliateName, 
                        string CreatedByAffiliate, 
                        int SubscriptionDuration, 
                        string ComputerType, 
                        string BundleID, 
                        bool PrivacyConsent, 
                        string LegacyKey, 
                        string OrganizationName, 
                        string OrganizationNotes, 
                        int OrganizationID, 
                        int MaxReleaseCount, 
                        int MaxReleasePeriodInDays, 
                        System.DateTime OfflineExpiryDate, 
                        string CustomerOrganizationName) {
                qryLicenseInfoRow rowqryLicenseInfoRow = ((qryLicenseInfoRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        null,
                        ActivationKey,
                        ComputerKey,
                        ComputerID,
                        UserID,
                        ProductName,
                        MajorVersion,
                        MinorVersion,
                        OrderID,
                        OrderDate,
                        OrderStatus,
                        ActivationDate,
                        LastAccessedDate,
                        ActivationCount,
                        MaintenanceRenewalDate,
                        MaintenancePlanNotification,
                        GenericLicense,
                        ReleaseCount,
                        ReleaseDate,
                        NumLicenses,
                        AvailableLicenses,
                        ComputerName,
                        ClientVersion,
                        Disabled,
                        UserData1,
                        ReceiptID,
                        null,
                        FullName,
                        Email,
                        Phone,
                        Fax,
                        Mobile,
                        Company,
                        Address1,
                        Address2,
                        State,
                        Country,
                        IPAddress,
                        Zip,
                        City,
                        IncludeInMailList,
                        Notes,
                        CustomerID,
                        Comment,
                        SubscriptionExpiryDate,
                        FloatingSeats,
                        CreationDate,
                        FloatingLicenseLocation,
                        Properties,
                        IP_Address,
                        Features,
                        AffiliateID,
                        ProductID,
                        LicenseModel,
                        AffiliateName,
                        CreatedByAffiliate,
                        SubscriptionDuration,
                        ComputerType,
                        BundleID,
                        PrivacyConsent,
                        LegacyKey,
                        OrganizationName,
                        OrganizationNotes,
                        OrganizationID,
                        MaxReleaseCount,
                        MaxReleasePeriodInDays,
                        OfflineExpiryDate,
                        CustomerOrganizationName};
                rowqryLicenseInfoRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowqryLicenseInfoRow);
                return rowqryLicenseInfoRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public qryLicenseInfoRow FindByID(int ID) {
                return ((qryLicenseInfoRow)(this.Rows.Find(new object[] {
                            ID})));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                qryLicenseInfoDataTable cln = ((qryLicenseInfoDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new qryLicenseInfoDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.licenseIdColumn = base.Columns["ID"];
                activationKeyColumn = base.Columns["ActivationKey"];
                computerKeyColumn = base.Columns["ComputerKey"];
                computerIdColumn = base.Columns["ComputerID"];
                userIdColumn = base.Columns["UserID"];
                abqu = base.Columns["ProductName"];
                majorVersionColumn = base.Columns["MajorVersion"];
                minorVersionColumn = base.Columns["MinorVersion"];
                orderIdColumn = base.Columns["OrderID"];
                orderDateColumn = base.Columns["OrderDate"];
                orderStatusColumn = base.Columns["OrderStatus"];
                abra = base.Columns["ActivationDate"];
                abrb = base.Columns["LastAccessedDate"];
                abrc = base.Columns["ActivationCount"];
                abrd = base.Columns["MaintenanceRenewalDate"];
                abre = base.Columns["MaintenancePlanNotification"];
                abrf = base.Columns["GenericLicense"];
                abrg = base.Columns["ReleaseCount"];
                abrh = base.Columns["ReleaseDate"];
                abri = base.Columns["NumLicenses"];
                availableLicensesColumn = base.Columns["AvailableLicenses"];
                abrk = base.Columns["ComputerName"];
                abrl = base.Columns["ClientVersion"];
                abrm = base.Columns["Disabled"];
                abrn = base.Columns["UserData1"];
                abro = base.Columns["ReceiptID"];
                abrp = base.Columns[ResourceStrings.GetMessage(123357)];
                fullNameColumn = base.Columns["FullName"];
                abrr = base.Columns["Email"];
                abrs = base.Columns["Phone"];
                abrt = base.Columns["Fax"];
                abru = base.Columns["Mobile"];
                abrv = base.Columns["Company"];
                abrw = base.Columns["Address1"];
                abrx = base.Columns["Address2"];
                abry = base.Columns["State"];
                countryColumn = base.Columns["Country"];
                absa = base.Columns["IPAddress"];
                zipColumn = base.Columns["Zip"];
                absc = base.Columns["City"];
                absd = base.Columns["IncludeInMailList"];
                abse = base.Columns["Notes"];
                absf = base.Columns["CustomerID"];
                absg = base.Columns["Comment"];
                absh = base.Columns["SubscriptionExpiryDate"];
                absi = base.Columns["FloatingSeats"];
                creationDateColumn = base.Columns["CreationDate"];
                absk = base.Columns["FloatingLicenseLocation"];
                absl = base.Columns["Properties"];
                absm = base.Columns["IP_Address"];
                absn = base.Columns["Features"];
                abso = base.Columns["AffiliateID"];
                absp = base.Columns["ProductID"];
                absq = base.Columns["LicenseModel"];
                absr = base.Columns["AffiliateName"];
                abss = base.Columns["CreatedByAffiliate"];
                abst = base.Columns["SubscriptionDuration"];
                absu = base.Columns["ComputerType"];
                bundleIdColumn = base.Columns["BundleID"];
                absw = base.Columns["PrivacyConsent"];
                legacyKeyColumn = base.Columns["LegacyKey"];
                absy = base.Columns["OrganizationName"];
                organizationNotesColumn = base.Columns["OrganizationNotes"];
                abta = base.Columns["OrganizationID"];
                maxReleaseCountColumn = base.Columns["MaxReleaseCount"];
                abtc = base.Columns["MaxReleasePeriodInDays"];
                abtd = base.Columns["OfflineExpiryDate"];
                abte = base.Columns["CustomerOrganizationName"];
            }
        }
    }
}
