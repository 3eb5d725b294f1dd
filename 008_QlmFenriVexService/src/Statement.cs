/*
 * Aggregates everything about one statement: an Adjustment summary, a Contact, a Header, a list of
 * LineItem objects, and many dates, amounts and labels. It declares no constructor, so a new
 * instance has null references, zero numbers, false flags and default DateTime values until
 * callers set them. Lines in particular must be assigned before items can be added. Every property
 * is a direct field accessor, so objects and the list are shared by reference with whoever set
 * them.
 */
using System;
using System.Collections.Generic;

internal class Statement
{
    #region Instance Variables
    private Adjustment _summary;
    /// <summary>
    /// Opening and closing balances are independent; nothing derives one from the other using the
    /// amounts below.
    /// </summary>
    private Double _openingBalance;
    private Double _closingBalance;
    private Contact _contact;
    private string _currency;
    private DateTime _issuedOn;
    private string _region;
    private string _postcode;
    /// <summary>
    /// An int, unlike the double Quantity on LineItem, and nothing relates it to the count or
    /// quantities of Lines.
    /// </summary>
    private int _quantity;
    private int _rank;
    private DateTime _dueOn;
    private string _description;
    /// <summary>
    /// Independent of PaidOn; setting IsPaid to true does not set a payment date, and PaidOn keeps
    /// default(DateTime) until assigned.
    /// </summary>
    private bool _isPaid;
    private DateTime _paidOn;
    private string _owner;
    /// <summary>
    /// The getter returns this same list instance, so callers can add or remove items in place and
    /// the change is visible to every holder of the list.
    /// </summary>
    private List<LineItem> _lines;
    private string _status;
    private string _category;
    private Header _header;
    private DateTime _expiresOn;
    private string _prefix;
    private string _suffix;
    private string _memo;
    private string _footnote;
    private double _rate;
    private double _tax;
    private double _subtotal;
    private double _total;
    private double _discount;
    private double _fee;
    private string _symbol;
    private double _weight;
    private double _margin;

    #endregion
    #region Properties
    public Adjustment Summary
    {
        get { return _summary; }
        set { _summary = value; }
    }

    public Double OpeningBalance
    {
        get { return _openingBalance; }
        set { _openingBalance = value; }
    }

    public Double ClosingBalance
    {
        get { return _closingBalance; }
        set { _closingBalance = value; }
    }

    public Contact Contact
    {
        get { return _contact; }
        set { _contact = value; }
    }

    public string Currency
    {
        get { return _currency; }
        set { _currency = value; }
    }

    public DateTime IssuedOn
    {
        get { return _issuedOn; }
        set { _issuedOn = value; }
    }

    public string Region
    {
        get { return _region; }
        set { _region = value; }
    }

    public string Postcode
    {
        get { return _postcode; }

        set { _postcode = value; }
    }

    public int Quantity
    {
        get { return _quantity; }
        set { _quantity = value; }
    }

    public int Rank
    {
        get { return _rank; }
        set { _rank = value; }
    }

    public DateTime DueOn { get { return _dueOn; } set { _dueOn = value; } }

    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    public bool IsPaid { get { return _isPaid; } set { _isPaid = value; } }

    public DateTime PaidOn { get { return _paidOn; } set { _paidOn = value; } }

    public string Owner
    {
        get { return _owner; }
        set { _owner = value; }
    }

    public List<LineItem> Lines { get { return _lines; } set { _lines = value; } }
    public string Status { get { return _status; } set { _status = value; } }
    public string Category
    {
        get { return _category; }
        set { _category = value; }
    }
    public Header Header { get { return _header; } set { _header = value; } }
    public DateTime ExpiresOn
    {
        get { return _expiresOn; }
        set { _expiresOn = value; }
    }

    public string Prefix { get { return _prefix; } set { _prefix = value; } }
    public string Suffix { get { return _suffix; } set { _suffix = value; } }
    public string Memo { get { return _memo; } set { _memo = value; } }
    public string Footnote { get { return _footnote; } set { _footnote = value; } }
    public double Rate { get { return _rate; } set { _rate = value; } }
    public double Tax { get { return _tax; } set { _tax = value; } }
    public double Subtotal { get { return _subtotal; } set { _subtotal = value; } }
    /// <summary>
    /// Not computed from Subtotal, Tax, Discount or Fee; it keeps whatever value was last assigned,
    /// starting at 0.
    /// </summary>
    public double Total { get { return _total; } set { _total = value; } }
    public double Discount { get { return _discount; } set { _discount = value; } }
    public double Fee { get { return _fee; } set { _fee = value; } }
    public string Symbol { get { return _symbol; } set { _symbol = value; } }
    public double Weight { get { return _weight; } set { _weight = value; } }
    public double Margin { get { return _margin; } set { _margin = value; } }

    #endregion
}
