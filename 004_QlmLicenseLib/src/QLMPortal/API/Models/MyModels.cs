/*
 * Three plain data holders for news items, order statuses and products. Each public property reads
 * and writes its own private backing field, with no validation, conversion or side effects.
 * Objects can be filled by setting properties in any order, and reading a property returns exactly
 * what was last set. The nullable value types let a missing date, number or flag be held as null
 * instead of falling back to a default such as 0 or false.
 */
using System;
using QLMPortal.API.Models;
namespace QLMPortal.API.Models
{
    /// <summary>
    /// Properties are independent of one another. In particular, nothing ties PublishDate to
    /// ExpiryDate, so either may be null or earlier than the other, and consumers must handle each
    /// case themselves.
    /// </summary>
    public class News
    {
        private int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private string _Url;

        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }
        private string _ImageUrl;

        public string ImageUrl
        {
            get { return _ImageUrl; }
            set { _ImageUrl = value; }
        }
        private string _Body;

        public string Body
        {
            get { return _Body; }
            set { _Body = value; }
        }
        private Nullable<DateTime> _PublishDate;

        public Nullable<DateTime> PublishDate
        {
            get { return _PublishDate; }
            set { _PublishDate = value; }
        }
        private Nullable<DateTime> _ExpiryDate;

        public Nullable<DateTime> ExpiryDate
        {
            get { return _ExpiryDate; }
            set { _ExpiryDate = value; }
        }
        /// <summary>
        /// Being nullable, ViewOrder can distinguish "no order given" (null) from an explicit
        /// position of 0. Sorting code must decide where null entries go.
        /// </summary>
        private Nullable<int> _ViewOrder;

        public Nullable<int> ViewOrder
        {
            get { return _ViewOrder; }
            set { _ViewOrder = value; }
        }

    }
    /// <summary>
    /// The identifier here is a long, while News and Products use int. Moving values between these
    /// ids needs an explicit, range-checked conversion.
    /// </summary>
    public class OrderStatus
    {

        private long _OrderStatusID;

        public long OrderStatusID
        {
            get { return _OrderStatusID; }
            set { _OrderStatusID = value; }
        }
        private string _OrderStatusCaption;

        public string OrderStatusCaption
        {
            get { return _OrderStatusCaption; }
            set { _OrderStatusCaption = value; }
        }

    }
    /// <summary>
    /// Most fields are strings and are stored unchanged, including empty or null values.
    /// </summary>
    public class Products
    {

        private int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ProductName;

        public string ProductName
        {
            get { return _ProductName; }
            set { _ProductName = value; }
        }
        /// <summary>
        /// Major and Minor are strings, so comparing them as text gives a different order from
        /// comparing them as numbers. For example, "10" sorts before "9" as text but after it
        /// numerically.
        /// </summary>
        private string _Major;

        public string Major
        {
            get { return _Major; }
            set { _Major = value; }
        }
        private string _Minor;

        public string Minor
        {
            get { return _Minor; }
            set { _Minor = value; }
        }
        private string _Key;

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        /// <summary>
        /// GUID is held as a plain string, and no format check is made when it is set.
        /// </summary>
        private string _GUID;

        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }
        /// <summary>
        /// Features is a single string. Any structure inside it is interpreted only by the code
        /// that reads it.
        /// </summary>
        private string _Features;

        public string Features
        {
            get { return _Features; }
            set { _Features = value; }
        }
        private string _LatestVersion;

        public string LatestVersion
        {
            get { return _LatestVersion; }
            set { _LatestVersion = value; }
        }
        private string _LatestVersionUrl;

        public string LatestVersionUrl
        {
            get { return _LatestVersionUrl; }
            set { _LatestVersionUrl = value; }
        }
        private string _LatestVersionNotes;

        public string LatestVersionNotes
        {
            get { return _LatestVersionNotes; }
            set { _LatestVersionNotes = value; }
        }
        private Nullable<DateTime> _ReleaseDate;

        public Nullable<DateTime> ReleaseDate
        {
            get { return _ReleaseDate; }
            set { _ReleaseDate = value; }
        }
        /// <summary>
        /// PrK, PuK, MPrK and MPuK are separate string fields. Setting one never changes another.
        /// </summary>
        private string _PrK;

        public string PrK
        {
            get { return _PrK; }
            set { _PrK = value; }
        }
        private string _PuK;

        public string PuK
        {
            get { return _PuK; }
            set { _PuK = value; }
        }
        private string _VendorID;

        public string VendorID
        {
            get { return _VendorID; }
            set { _VendorID = value; }
        }
        private string _VendorProductID;

        public string VendorProductID
        {
            get { return _VendorProductID; }
            set { _VendorProductID = value; }
        }
        private string _MPrK;

        public string MPrK
        {
            get { return _MPrK; }
            set { _MPrK = value; }
        }
        private string _MPuK;

        public string MPuK
        {
            get { return _MPuK; }
            set { _MPuK = value; }
        }
        private string _ProductData;

        public string ProductData
        {
            get { return _ProductData; }
            set { _ProductData = value; }
        }
        private string _ProductProperties;

        public string ProductProperties
        {
            get { return _ProductProperties; }
            set { _ProductProperties = value; }
        }
        /// <summary>
        /// Both inclusion flags have three states: true, false and null. A test like
        /// "IncludeInCheckForUpdates == true" treats null the same as false.
        /// </summary>
        private Nullable<bool> _IncludeInCheckForUpdates;

        public Nullable<bool> IncludeInCheckForUpdates
        {
            get { return _IncludeInCheckForUpdates; }
            set { _IncludeInCheckForUpdates = value; }
        }
        private Nullable<bool> _IncludeOnCustomerSite;

        public Nullable<bool> IncludeOnCustomerSite
        {
            get { return _IncludeOnCustomerSite; }
            set { _IncludeOnCustomerSite = value; }
        }
        /// <summary>
        /// ModifiedDate is not updated automatically when other properties change. It holds only
        /// what a caller assigns.
        /// </summary>
        private Nullable<DateTime> _ModifiedDate;

        public Nullable<DateTime> ModifiedDate
        {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
        }
        /// <summary>
        /// UniqueID is separate from the int ID, and nothing here keeps the two consistent.
        /// </summary>
        private string _UniqueID;

        public string UniqueID
        {
            get { return _UniqueID; }
            set { _UniqueID = value; }
        }

    }
}
