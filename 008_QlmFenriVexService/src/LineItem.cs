/*
 * Describes one line of a statement: an identifier, a reference to a TaxCode object held in
 * Product, free-text notes and labels, and three numbers. Quantity, UnitPrice and Total are stored
 * separately, and nothing keeps Total equal to their product, so changing one leaves the others as
 * they were.
 */
using System;

internal class LineItem
{
    #region Instance Variables

    private String _sku;
    private TaxCode _product;
    private String _notes;
    private double _quantity;
    private double _unitPrice;
    /// <summary>
    /// Set only by the constructor or setter; for example, quantity 3 and unit price 2.5 yield a
    /// total of 7.5 only if the caller passes 7.5.
    /// </summary>
    private double _total;
    private String _unit;
    private String _barcode;
    private String _tag;

    #endregion
    #region Constructors

    // Constructor with all properties
    public LineItem(String sku, TaxCode product, String notes,
        double quantity, double unitPrice, double total, String unit,
        String barcode, string tag)
    {
        this._sku = sku;
        // These conditionals store the argument unchanged, null included, so they act as plain
        // assignments; the Product reference is shared with the caller.
        this._product = product == null ? null : product;
        this._notes = notes == null ? null : notes;
        this._quantity = quantity;
        this._unitPrice = unitPrice;
        this._total = total;
        this._unit = unit == null ? null : unit;
        this._barcode = barcode == null ? null : barcode;
        this._tag = tag == null ? null : tag;
    }

    #endregion
    #region Public Properties

    public String Sku
    {
        get { return _sku; }
        set { _sku = value; }
    }

    public TaxCode Product
    {
        get { return _product; }

        set { _product = value; }
    }

    public String Notes
    {
        get { return _notes; }
        set { _notes = value; }
    }

    public double Quantity
    {
        get { return _quantity; }
        set { _quantity = value; }
    }

    public double UnitPrice
    {
        get { return _unitPrice; }
        set { _unitPrice = value; }
    }

    public double Total
    {
        get { return _total; }
        set { _total = value; }
    }

    public string Unit
    {
        get { return _unit; }
        set { _unit = value; }
    }


    public string Barcode { get { return _barcode; }
        set { _barcode = value; }
    }

    public string Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }
    #endregion
}
