/*
 * Holds a person's name, contact channels, postal address and department as fifteen independent
 * strings. The only constructor takes every field in this order: first, last and middle name,
 * title, email, phone, mobile, fax, street, city, state, country, zip code, website and
 * department. Callers must pass all fifteen, using null for unknown ones, and because a
 * constructor is declared the compiler supplies no parameterless one. After construction each
 * property can be changed freely, and nothing checks formats, emptiness or consistency between
 * fields.
 */
using System;

internal class Contact
{
    #region Instance Variables

    private String _firstName;
    private String _lastName;
    private String _middleName;
    private String _title;
    private String _email;
    private String _phone;
    private String _mobile;
    private String _fax;
    private String _street;
    private String _city;
    private String _state;
    private String _country;
    private String _zipCode;
    private String _website;
    private String _department;

    #endregion
    #region Constructors

    //Constructor with all properties
    public Contact(String firstName, String lastName, String middleName,
        String title, String email, String phone, String mobile,
        String fax, String street, string city, String state,
        String country, String zipCode, String website, String department)
    {
        // Each argument is stored as passed; because all parameters are strings, swapping two of
        // them at the call site compiles and silently puts values in the wrong fields.
        this._firstName = firstName;
        this._lastName = lastName;
        this._middleName = middleName;
        this._title = title;
        this._email = email;
        this._phone = phone;
        this._mobile = mobile;
        this._fax = fax;
        this._street = street;
        this._city = city;
        this._state = state;
        this._country = country;
        this._zipCode = zipCode;
        this._website = website;
        this._department = department;

    }

    #endregion
    #region Public Properties

    public String FirstName
    {
        get { return _firstName; }
        set { _firstName = value; }
    }

    public String LastName
    {
        get { return _lastName; }
        set { _lastName = value; }
    }

    public String MiddleName
    {
        get { return _middleName; }
        set { _middleName = value; }
    }

    public String Title
    {
        get { return _title; }
        set { _title = value; }
    }
    /// <summary>
    /// Any string is accepted, including empty or malformed text; no address format is enforced.
    /// </summary>
    public String Email
    {
        get { return _email; }
        set { _email = value; }
    }
    public String Phone
    {
        get { return _phone; }
        set { _phone = value; }
    }
    public String Mobile
    {
        get { return _mobile; }
        set { _mobile = value; }
    }

    public String Fax
    {
        get { return _fax; }
        set { _fax = value; }
    }

    public String Street
    {
        get { return _street; }
        set { _street = value; }
    }

    public string City
    {
        get { return _city; }
        set { _city = value; }
    }

    public String State
    {
        get { return _state; }
        set { _state = value; }
    }

    public String Country
    {
        get { return _country; }
        set { _country = value; }
    }

    /// <summary>
    /// Kept as a string, so leading zeros and letters survive as written.
    /// </summary>
    public String ZipCode
    {
        get { return _zipCode; }
        set { _zipCode = value; }
    }

    public String Website
    {
        get { return _website; }
        set { _website = value; }
    }

    public String Department
    {
        get { return _department; }
        set { _department = value; }
    }
    #endregion
}
