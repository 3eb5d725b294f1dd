/*
 * Represents one booking record whose properties only read and write their backing fields, with no
 * validation or derived values. A booking can be built empty and filled through setters, or built
 * in one call through the twelve-argument constructor. Either way, Detail holds a reference to a
 * Statement object, so changes made to that statement through any other holder show up here too.
 */
using System;

internal class Booking
{
    #region Instance Variables

    private int _number;
    private String _name;
    private String _code;
    private String _label;
    private Statement _detail;
    private double _amount;
    private DateTime _createdOn;
    private String _note;
    private bool _isActive;
    private String _reference;
    private DateTime _updatedOn;
    private String _comment;

    #endregion
    #region Constructors

    // Parameterless constructor
    public Booking() { }

    // Constructor with all properties
    public Booking(int number, String name, String code,
        String label, Statement detail, double amount, DateTime createdOn,
        String note, bool isActive, String reference,
        DateTime updatedOn, string comment)
    {
        // Arguments are copied into fields in declaration order with no checks, so null strings
        // and default dates are kept as passed.
        this._number = number;
        this._name = name;
        this._code = code;
        this._label = label;
        this._detail = detail;
        this._amount = amount;
        this._createdOn = createdOn;
        this._note = note;
        this._isActive = isActive;
        this._reference = reference;
        this._updatedOn = updatedOn;
        // The conditional stores exactly the argument it tests, so a null comment stays null and
        // any other value is stored unchanged.
        this._comment = comment == null ? null : comment;
    }

    #endregion
    #region Public Properties

    public int Number
    {
        get { return _number; }
        set { _number = value; }
    }

    public String Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public String Code
    {
        get { return _code; }
        set { _code = value; }
    }

    public String Label
    {
        get { return _label; }
        set { _label = value; }
    }

    public Statement Detail
    {
        get { return _detail; }
        set { _detail = value; }
    }

    public double Amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    public DateTime CreatedOn
    {
        get { return _createdOn; }
        set { _createdOn = value; }
    }

    public String Note
    {
        get { return _note; }
        set { _note = value; }
    }

    public bool IsActive
    {
        get { return _isActive; }
        set { _isActive = value; }
    }

    public String Reference
    {
        get { return _reference; }
        set { _reference = value; }
    }

    /// <summary>
    /// Not refreshed when other properties change; it holds whatever the caller last set.
    /// </summary>
    public DateTime UpdatedOn
    {
        get { return _updatedOn; }
        set { _updatedOn = value; }
    }

    public string Comment
    {
        get { return _comment; }
        set { _comment = value; }
    }

    #endregion
}
