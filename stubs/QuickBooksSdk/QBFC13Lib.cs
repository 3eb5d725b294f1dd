// Stand-in for the QuickBooks Desktop SDK interop QBFC13Lib: QuickBooks is a host program that is not
// to be had here. It holds only the members that part 008 calls, written from those calls. The company
// is an XML file (the path given to BeginSession, or else the QBFC_COMPANY_FILE environment variable)
// whose root holds ReceivePaymentRet, InvoiceRet, CustomerRet and item (ItemServiceRet, ItemNonInventoryRet,
// ItemInventoryRet...) elements; each query answers with the elements whose TxnID or ListID it asks for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace QBFC13Lib
{
    public enum ENRqOnError { roeStop, roeContinue }
    public enum ENOpenMode { omDontCare }
    public enum ENTxnType { ttInvoice, ttCreditMemo }
    public enum ENResponseType
    {
        rtReceivePaymentQueryRs, rtInvoiceQueryRs, rtCustomerQueryRs, rtItemQueryRs,
        rtItemServiceQueryRs, rtItemNonInventoryQueryRs
    }

    public class QBValue<T>
    {
        T value;
        internal QBValue(T value) { this.value = value; }
        public T GetValue() { return value; }
        public void SetValue(T value) { this.value = value; }
    }

    public class QBList<T>
    {
        internal readonly List<T> items = new List<T>();
        public int Count { get { return items.Count; } }
        public T GetAt(int index) { return items[index]; }
    }

    /// <summary>An element of the company file read as a QuickBooks object.</summary>
    public class QBRet
    {
        internal readonly XmlElement xml;
        internal readonly List<string> ownerIDs;

        internal QBRet(XmlElement xml, List<string> ownerIDs) { this.xml = xml; this.ownerIDs = ownerIDs; }

        internal QBValue<string> Str(string name)
        {
            var e = xml[name];
            return e == null ? null : new QBValue<string>(e.InnerText);
        }

        internal QBValue<double> Num(string name)
        {
            var s = Str(name);
            return s == null ? null : new QBValue<double>(double.Parse(s.GetValue(), CultureInfo.InvariantCulture));
        }

        internal QBValue<DateTime> Date(string name)
        {
            var s = Str(name);
            return s == null ? null : new QBValue<DateTime>(DateTime.Parse(s.GetValue(), CultureInfo.InvariantCulture));
        }

        internal QBValue<bool> Bool(string name)
        {
            var s = Str(name);
            return s == null ? null : new QBValue<bool>(bool.Parse(s.GetValue()));
        }

        internal T Child<T>(string name, Func<XmlElement, T> make) where T : class
        {
            var e = xml[name];
            return e == null ? null : make(e);
        }

        internal QBList<T> Children<T>(string name, Func<XmlElement, T> make)
        {
            var list = new QBList<T>();
            list.items.AddRange(xml.ChildNodes.OfType<XmlElement>().Where(e => e.Name == name).Select(make));
            return list;
        }

        /// <summary>Custom fields come back only for the owners the query named, and null when there are none.</summary>
        public QBList<IDataExtRet> DataExtRetList
        {
            get
            {
                var list = Children("DataExtRet", e => new IDataExtRet(e, ownerIDs));
                list.items.RemoveAll(d => !ownerIDs.Contains(d.Str("OwnerID")?.GetValue() ?? "0"));
                return list.Count == 0 ? null : list;
            }
        }
    }

    public class IDataExtRet : QBRet
    {
        internal IDataExtRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
        public QBValue<string> DataExtName { get { return Str("DataExtName"); } }
        public QBValue<string> DataExtValue { get { return Str("DataExtValue"); } }
    }

    public class QBRef : QBRet
    {
        internal QBRef(XmlElement xml) : base(xml, null) { }
        public QBValue<string> ListID { get { return Str("ListID"); } }
        public QBValue<string> FullName { get { return Str("FullName"); } }
    }

    public class QBAddress : QBRet
    {
        internal QBAddress(XmlElement xml) : base(xml, null) { }
        public QBValue<string> Addr1 { get { return Str("Addr1"); } }
        public QBValue<string> Addr2 { get { return Str("Addr2"); } }
        public QBValue<string> Addr3 { get { return Str("Addr3"); } }
        public QBValue<string> Addr4 { get { return Str("Addr4"); } }
        public QBValue<string> City { get { return Str("City"); } }
        public QBValue<string> State { get { return Str("State"); } }
        public QBValue<string> PostalCode { get { return Str("PostalCode"); } }
        public QBValue<string> Country { get { return Str("Country"); } }
    }

    public class IAppliedToTxnRet : QBRet
    {
        internal IAppliedToTxnRet(XmlElement xml) : base(xml, null) { }
        public QBValue<string> TxnID { get { return Str("TxnID"); } }
        public QBValue<ENTxnType> TxnType
        {
            get { return new QBValue<ENTxnType>((ENTxnType)Enum.Parse(typeof(ENTxnType), "tt" + Str("TxnType").GetValue())); }
        }
    }

    public class IReceivePaymentRet : QBRet
    {
        internal IReceivePaymentRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
        public QBList<IAppliedToTxnRet> AppliedToTxnRetList
        {
            get { var l = Children("AppliedToTxnRet", e => new IAppliedToTxnRet(e)); return l.Count == 0 ? null : l; }
        }
    }

    public class QBInvoiceLineRet : QBRet
    {
        internal QBInvoiceLineRet(XmlElement xml) : base(xml, null) { }
        public QBValue<string> TxnLineID { get { return Str("TxnLineID"); } }
        public QBRef ItemRef { get { return Child("ItemRef", e => new QBRef(e)); } }
        public QBValue<double> Quantity { get { return Num("Quantity"); } }
    }

    public class IORInvoiceLineRet
    {
        internal IORInvoiceLineRet(XmlElement xml) { InvoiceLineRet = new QBInvoiceLineRet(xml); ortype = xml.Name; }
        public QBInvoiceLineRet InvoiceLineRet { get; private set; }
        public string ortype { get; private set; }
    }

    public class IInvoiceRet : QBRet
    {
        internal IInvoiceRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
        public QBValue<string> TxnID { get { return Str("TxnID"); } }
        public QBRef CustomerRef { get { return Child("CustomerRef", e => new QBRef(e)); } }
        public QBRef CurrencyRef { get { return Child("CurrencyRef", e => new QBRef(e)); } }
        public QBRef ShipMethodRef { get { return Child("ShipMethodRef", e => new QBRef(e)); } }
        public QBAddress BillAddress { get { return Child("BillAddress", e => new QBAddress(e)); } }
        public QBAddress ShipAddress { get { return Child("ShipAddress", e => new QBAddress(e)); } }
        public QBList<IORInvoiceLineRet> ORInvoiceLineRetList { get { return Children("InvoiceLineRet", e => new IORInvoiceLineRet(e)); } }
        public QBValue<double> AppliedAmount { get { return Num("AppliedAmount"); } }
        public QBValue<double> BalanceRemaining { get { return Num("BalanceRemaining"); } }
        public QBValue<double> Subtotal { get { return Num("Subtotal"); } }
        public QBValue<DateTime> TimeCreated { get { return Date("TimeCreated"); } }
        public QBValue<DateTime> TimeModified { get { return Date("TimeModified"); } }
        public QBValue<DateTime> DueDate { get { return Date("DueDate"); } }
        public QBValue<DateTime> ShipDate { get { return Date("ShipDate"); } }
        public QBValue<bool> IsTaxIncluded { get { return Bool("IsTaxIncluded"); } }
        public QBValue<string> Memo { get { return Str("Memo"); } }
        public QBValue<string> RefNumber { get { return Str("RefNumber"); } }
    }

    public class ICustomerRet : QBRet
    {
        internal ICustomerRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
        public QBValue<string> CompanyName { get { return Str("CompanyName"); } }
        public QBValue<string> FirstName { get { return Str("FirstName"); } }
        public QBValue<string> MiddleName { get { return Str("MiddleName"); } }
        public QBValue<string> LastName { get { return Str("LastName"); } }
        public QBValue<string> Email { get { return Str("Email"); } }
        public QBValue<string> Phone { get { return Str("Phone"); } }
        public QBValue<string> Fax { get { return Str("Fax"); } }
    }

    public class IItemServiceRet : QBRet
    {
        internal IItemServiceRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
    }

    public class IItemNonInventoryRet : QBRet
    {
        internal IItemNonInventoryRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
    }

    /// <summary>An item of any type: the property of its own type is set, the others are null.</summary>
    public class IORItemRet : QBRet
    {
        internal IORItemRet(XmlElement xml, List<string> ownerIDs) : base(xml, ownerIDs) { }
        public IItemServiceRet ItemServiceRet { get { return xml.Name == "ItemServiceRet" ? new IItemServiceRet(xml, ownerIDs) : null; } }
        public IItemNonInventoryRet ItemNonInventoryRet { get { return xml.Name == "ItemNonInventoryRet" ? new IItemNonInventoryRet(xml, ownerIDs) : null; } }
    }

    public class IReceivePaymentRetList : QBList<IReceivePaymentRet> { }
    public class IInvoiceRetList : QBList<IInvoiceRet> { }
    public class ICustomerRetList : QBList<ICustomerRet> { }
    public class IORItemRetList : QBList<IORItemRet> { }
    public class IItemServiceRetList : QBList<IItemServiceRet> { }
    public class IItemNonInventoryRetList : QBList<IItemNonInventoryRet> { }

    /// <summary>One query of a message set: the elements it reads and the ids it asks for.</summary>
    public class QBQuery
    {
        internal readonly string[] retNames;
        internal readonly ENResponseType type;
        internal readonly Func<List<XmlElement>, List<string>, object> makeList;

        internal QBQuery(ENResponseType type, Func<List<XmlElement>, List<string>, object> makeList, params string[] retNames)
        {
            this.type = type;
            this.makeList = makeList;
            this.retNames = retNames;
        }

        public List<string> TxnIDList { get; } = new List<string>();
        public List<string> ListIDList { get; } = new List<string>();
        public List<string> OwnerIDList { get; } = new List<string>();
        public QBValue<bool> IncludeLineItems { get; } = new QBValue<bool>(false);
        public QBValue<bool> IncludeLinkedTxns { get; } = new QBValue<bool>(false);

        public QBQuery ORTxnQuery { get { return this; } }
        public QBQuery ORInvoiceQuery { get { return this; } }
        public QBQuery ORCustomerListQuery { get { return this; } }
        public QBQuery ORListQuery { get { return this; } }
        public QBQuery ORListQueryWithOwnerIDAndClass { get { return this; } }

        internal bool Matches(XmlElement e)
        {
            if (!retNames.Contains(e.Name))
                return false;
            if (TxnIDList.Count > 0 && !TxnIDList.Contains(e["TxnID"]?.InnerText))
                return false;
            return ListIDList.Count == 0 || ListIDList.Contains(e["ListID"]?.InnerText);
        }

        internal static Func<List<XmlElement>, List<string>, object> Maker<TList, T>(Func<XmlElement, List<string>, T> make)
            where TList : QBList<T>, new()
        {
            return (found, owners) => { var l = new TList(); l.items.AddRange(found.Select(e => make(e, owners))); return l; };
        }
    }

    public class IReceivePaymentQuery : QBQuery
    {
        internal IReceivePaymentQuery() : base(ENResponseType.rtReceivePaymentQueryRs,
            Maker<IReceivePaymentRetList, IReceivePaymentRet>((e, o) => new IReceivePaymentRet(e, o)), "ReceivePaymentRet") { }
    }

    public class IItemServiceQuery : QBQuery
    {
        internal IItemServiceQuery() : base(ENResponseType.rtItemServiceQueryRs,
            Maker<IItemServiceRetList, IItemServiceRet>((e, o) => new IItemServiceRet(e, o)), "ItemServiceRet") { }
    }

    public class IItemNonInventoryQuery : QBQuery
    {
        internal IItemNonInventoryQuery() : base(ENResponseType.rtItemNonInventoryQueryRs,
            Maker<IItemNonInventoryRetList, IItemNonInventoryRet>((e, o) => new IItemNonInventoryRet(e, o)), "ItemNonInventoryRet") { }
    }

    public class QBRequestAttributes
    {
        public ENRqOnError OnError { get; set; }
    }

    public class IMsgSetRequest
    {
        internal readonly List<QBQuery> requests = new List<QBQuery>();

        public QBRequestAttributes Attributes { get; } = new QBRequestAttributes();

        T Append<T>(T query) where T : QBQuery { requests.Add(query); return query; }

        public void ClearRequests() { requests.Clear(); }

        public IReceivePaymentQuery AppendReceivePaymentQueryRq() { return Append(new IReceivePaymentQuery()); }

        public QBQuery AppendInvoiceQueryRq()
        {
            return Append(new QBQuery(ENResponseType.rtInvoiceQueryRs,
                QBQuery.Maker<IInvoiceRetList, IInvoiceRet>((e, o) => new IInvoiceRet(e, o)), "InvoiceRet"));
        }

        public QBQuery AppendCustomerQueryRq()
        {
            return Append(new QBQuery(ENResponseType.rtCustomerQueryRs,
                QBQuery.Maker<ICustomerRetList, ICustomerRet>((e, o) => new ICustomerRet(e, o)), "CustomerRet"));
        }

        public QBQuery AppendItemQueryRq()
        {
            return Append(new QBQuery(ENResponseType.rtItemQueryRs,
                QBQuery.Maker<IORItemRetList, IORItemRet>((e, o) => new IORItemRet(e, o)), "ItemServiceRet", "ItemNonInventoryRet",
                "ItemInventoryRet", "ItemInventoryAssemblyRet", "ItemOtherChargeRet", "ItemDiscountRet", "ItemSubtotalRet", "ItemGroupRet"));
        }

        public IItemServiceQuery AppendItemServiceQueryRq() { return Append(new IItemServiceQuery()); }

        public IItemNonInventoryQuery AppendItemNonInventoryQueryRq() { return Append(new IItemNonInventoryQuery()); }
    }

    public class IResponse
    {
        internal IResponse(ENResponseType type, int statusCode, object detail)
        {
            Type = new QBValue<ENResponseType>(type);
            StatusCode = statusCode;
            Detail = detail;
        }

        public QBValue<ENResponseType> Type { get; private set; }
        /// <summary>0 when objects were found; 1 (a warning) with no Detail when the query matched nothing.</summary>
        public int StatusCode { get; private set; }
        public object Detail { get; private set; }
    }

    public class IResponseList : QBList<IResponse> { }

    public class IMsgSetResponse
    {
        internal IMsgSetResponse(IResponseList list) { ResponseList = list; }
        public IResponseList ResponseList { get; private set; }
    }

    public class QBSessionManager
    {
        string appName;
        XmlDocument company;

        public IMsgSetRequest CreateMsgSetRequest(string country, short majorVersion, short minorVersion)
        {
            return new IMsgSetRequest();
        }

        public void OpenConnection(string appID, string appName) { this.appName = appName; }

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            if (appName == null)
                throw new COMException("OpenConnection must be called before BeginSession.");
            string path = string.IsNullOrEmpty(qbFile) ? Environment.GetEnvironmentVariable("QBFC_COMPANY_FILE") : qbFile;
            if (string.IsNullOrEmpty(path))
                throw new COMException("Could not start QuickBooks: no company file is open.");
            company = new XmlDocument();
            company.Load(path);
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            if (company == null)
                throw new COMException("A session must be begun before requests are sent.");
            var responses = new IResponseList();
            foreach (var query in request.requests)
            {
                var found = company.DocumentElement.ChildNodes.OfType<XmlElement>().Where(query.Matches).ToList();
                responses.items.Add(found.Count == 0
                    ? new IResponse(query.type, 1, null)
                    : new IResponse(query.type, 0, query.makeList(found, query.OwnerIDList)));
            }
            return new IMsgSetResponse(responses);
        }

        public void EndSession() { company = null; }

        public void CloseConnection() { appName = null; }
    }
}
