// Written for part 002: the typed DataSet ProductsDs is missing from the code base. Its table Products (database table
// Products) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ProductsDs : DataSet
    {
        public ProductsDs()
        {
            DataSetName = "ProductsDs";
            Tables.Add(Products = new ProductsDataTable());
        }

        public ProductsDataTable Products { get; }

        public partial class ProductsDataTable : QlmDataTable<ProductsRow>
        {
            public ProductsDataTable() : base("Products", "ID:int,ProductName,Major,Minor,Key,GUID,Features,LatestVersion,LatestVersionUrl,LatestVersionNotes,ReleaseDate:date,PrivateKey,PublicKey,VendorID,VendorProductID,MasterPrivateKey,MasterPublicKey,ProductData,ProductProperties,IncludeInCheckForUpdates:bool,IncludeOnCustomerSite:bool,ModifiedDate:date,UniqueID,Previous_EncryptionKeys,Previous_MEncryptionKeys,PuK,PrK,MPuK,MPrK,Description,Author,Category,SKU,ReleaseCode,WebSiteUrl,License,Requirements,Platform,Language,Price,Price2,Price3,ProductUrl,Enabled:bool,Visible:bool,RegistryKey") { }
        }

        public partial class ProductsRow : QlmDataRow
        {
            public ProductsRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get => Get<int>("ID"); set => Set("ID", value); }
            public string ProductName { get => Get<string>("ProductName"); set => Set("ProductName", value); }
            public string Major { get => Get<string>("Major"); set => Set("Major", value); }
            public string Minor { get => Get<string>("Minor"); set => Set("Minor", value); }
            public string Key { get => Get<string>("Key"); set => Set("Key", value); }
            public bool IsKeyNull() => IsNull("Key");
            public string GUID { get => Get<string>("GUID"); set => Set("GUID", value); }
            public bool IsGUIDNull() => IsNull("GUID");
            public string Features { get => Get<string>("Features"); set => Set("Features", value); }
            public bool IsFeaturesNull() => IsNull("Features");
            public string LatestVersion { get => Get<string>("LatestVersion"); set => Set("LatestVersion", value); }
            public bool IsLatestVersionNull() => IsNull("LatestVersion");
            public string LatestVersionUrl { get => Get<string>("LatestVersionUrl"); set => Set("LatestVersionUrl", value); }
            public bool IsLatestVersionUrlNull() => IsNull("LatestVersionUrl");
            public string LatestVersionNotes { get => Get<string>("LatestVersionNotes"); set => Set("LatestVersionNotes", value); }
            public bool IsLatestVersionNotesNull() => IsNull("LatestVersionNotes");
            public System.DateTime ReleaseDate { get => Get<System.DateTime>("ReleaseDate"); set => Set("ReleaseDate", value); }
            public bool IsReleaseDateNull() => IsNull("ReleaseDate");
            public string VendorID { get => Get<string>("VendorID"); set => Set("VendorID", value); }
            public bool IsVendorIDNull() => IsNull("VendorID");
            public string ProductData { get => Get<string>("ProductData"); set => Set("ProductData", value); }
            public bool IsProductDataNull() => IsNull("ProductData");
            public string ProductProperties { get => Get<string>("ProductProperties"); set => Set("ProductProperties", value); }
            public bool IsProductPropertiesNull() => IsNull("ProductProperties");
            public bool IncludeInCheckForUpdates { get => Get<bool>("IncludeInCheckForUpdates"); set => Set("IncludeInCheckForUpdates", value); }
            public bool IsIncludeInCheckForUpdatesNull() => IsNull("IncludeInCheckForUpdates");
            public bool IncludeOnCustomerSite { get => Get<bool>("IncludeOnCustomerSite"); set => Set("IncludeOnCustomerSite", value); }
            public bool IsIncludeOnCustomerSiteNull() => IsNull("IncludeOnCustomerSite");
            public System.DateTime ModifiedDate { get => Get<System.DateTime>("ModifiedDate"); set => Set("ModifiedDate", value); }
            public bool IsModifiedDateNull() => IsNull("ModifiedDate");
            public string UniqueID { get => Get<string>("UniqueID"); set => Set("UniqueID", value); }
            public bool IsUniqueIDNull() => IsNull("UniqueID");
            public string Previous_EncryptionKeys { get => Get<string>("Previous_EncryptionKeys"); set => Set("Previous_EncryptionKeys", value); }
            public bool IsPrevious_EncryptionKeysNull() => IsNull("Previous_EncryptionKeys");
            public string Previous_MEncryptionKeys { get => Get<string>("Previous_MEncryptionKeys"); set => Set("Previous_MEncryptionKeys", value); }
            public bool IsPrevious_MEncryptionKeysNull() => IsNull("Previous_MEncryptionKeys");
            public string PuK { get => Get<string>("PuK"); set => Set("PuK", value); }
            public bool IsPuKNull() => IsNull("PuK");
            public string PrK { get => Get<string>("PrK"); set => Set("PrK", value); }
            public bool IsPrKNull() => IsNull("PrK");
            public string MPuK { get => Get<string>("MPuK"); set => Set("MPuK", value); }
            public bool IsMPuKNull() => IsNull("MPuK");
            public string MPrK { get => Get<string>("MPrK"); set => Set("MPrK", value); }
            public bool IsMPrKNull() => IsNull("MPrK");
        }
    }
}

namespace CalneLio.ProductsDsTableAdapters
{
    public partial class ProductsTableAdapter : QlmTableAdapter
    {
        public ProductsTableAdapter() : base("Products", "ID,Major,Minor", false) { }
        private ProductsDs.ProductsDataTable Get(string where, params object[] args) => GetWith<ProductsDs.ProductsDataTable>(where, args);
        public virtual int DeleteAllProducts() => Execute("DELETE FROM Products");
        public virtual int DeleteProduct(int ID, string Major, string Minor) => Execute("DELETE FROM Products WHERE ID = ? AND Major = ? AND Minor = ?", ID, Major, Minor);
        public virtual ProductsDs.ProductsDataTable GetAllProducts() => Get("ORDER BY ProductName");
        public virtual ProductsDs.ProductsDataTable GetAllVersionsOfAProduct(int ID) => Get("WHERE ID = ?", ID);
        public virtual ProductsDs.ProductsDataTable GetProductByVendorProductID(string VendorProductID) => Get("WHERE VendorProductID = ?", VendorProductID);
        public virtual ProductsDs.ProductsDataTable GetProductForCustomerSite_Sql() => Get("SELECT ID, ProductName, Major AS MajorVersion, Minor AS MinorVersion, '' AS `All Products` FROM Products WHERE IncludeOnCustomerSite = ? ORDER BY ProductName", true);
        public virtual ProductsDs.ProductsDataTable GetProductForCustomerSite_MsAccess() => GetProductForCustomerSite_Sql();
        public virtual ProductsDs.ProductsDataTable GetProductInfo(int ID, int Major, int Minor) => Get("WHERE ID = ? AND Major = ? AND Minor = ?", ID, Major, Minor);
        public virtual ProductsDs.ProductsDataTable GetProductInfo2(int ID, int Major, int Minor) => GetProductInfo(ID, Major, Minor);
        /// <summary>The same look-up with the product id and version as the request passes them (text).</summary>
        public virtual ProductsDs.ProductsDataTable GetProductInfo(int ID, string Major, string Minor) => GetProductInfo(ID, int.Parse(Major), int.Parse(Minor));
        public virtual ProductsDs.ProductsDataTable GetProductInfo2(int ID, string Major, string Minor) => GetProductInfo(ID, int.Parse(Major), int.Parse(Minor));
        public virtual ProductsDs.ProductsDataTable GetProductInfo2(string ID, string Major, string Minor) => GetProductInfo(int.Parse(ID), int.Parse(Major), int.Parse(Minor));
        public virtual int InsertProduct(int ID, string ProductName, string Major, string Minor, string Description, string Author, string Category, string SKU, string ReleaseCode, string WebSiteUrl, System.DateTime? ReleaseDate, string License, string Requirements, string Platform, string Language, string Price, string Price2, string Price3, string ProductUrl, System.DateTime? ModifiedDate, string UniqueID) =>
            InsertValues("ID,ProductName,Major,Minor,Description,Author,Category,SKU,ReleaseCode,WebSiteUrl,ReleaseDate,License,Requirements,Platform,Language,Price,Price2,Price3,ProductUrl,ModifiedDate,UniqueID", ID, ProductName, Major, Minor, Description, Author, Category, SKU, ReleaseCode, WebSiteUrl, ReleaseDate, License, Requirements, Platform, Language, Price, Price2, Price3, ProductUrl, ModifiedDate, UniqueID);
        public virtual int InsertProduct2(int ID, string ProductName, string Major, string Minor, string Description, string Author, string Category, string SKU, string ReleaseCode, string WebSiteUrl, System.DateTime? ReleaseDate, string License, string Requirements, string Platform, string Language, string Price, string Price2, string Price3, string ProductUrl, bool Enabled, bool Visible, System.DateTime? ModifiedDate, string UniqueID, string ProductProperties, string RegistryKey) =>
            InsertValues("ID,ProductName,Major,Minor,Description,Author,Category,SKU,ReleaseCode,WebSiteUrl,ReleaseDate,License,Requirements,Platform,Language,Price,Price2,Price3,ProductUrl,Enabled,Visible,ModifiedDate,UniqueID,ProductProperties,RegistryKey", ID, ProductName, Major, Minor, Description, Author, Category, SKU, ReleaseCode, WebSiteUrl, ReleaseDate, License, Requirements, Platform, Language, Price, Price2, Price3, ProductUrl, Enabled, Visible, ModifiedDate, UniqueID, ProductProperties, RegistryKey);
    }
}
