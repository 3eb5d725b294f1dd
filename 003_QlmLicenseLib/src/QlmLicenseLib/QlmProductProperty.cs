/*
 * Represents one named, categorised product property that carries a value, a default, help text,
 * an expiry date and enforcement and operation settings, and can be exposed to COM. The setters
 * for definition fields stamp LastDefinitionUpdate, and the setters for the value and expiry stamp
 * LastValueUpdate, using ClockProvider.nqt. The SerializingInProgress flag turns that stamping
 * off. AppendXmlValue writes every field as an attribute, and SetValue turns text into an integer,
 * a boolean or a string according to the property's type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
[ProgId("Bratelor.QlmProductProperty")]
public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
{
    string _guid;
    string _name;
    string _category;
    string _type;
    object _defaultValue;
    string _help;
    object _propValue;
    /// <summary>
    /// Timestamp of the last definition change, exposed as LastDefinitionUpdate.
    /// </summary>
    DateTime _uldate;
    /// <summary>
    /// Expiry date. DateTime.MinValue means the property has no expiry, as Expired shows.
    /// </summary>
    DateTime _date;
    /// <summary>
    /// Timestamp of the last value or expiry change, exposed as LastValueUpdate.
    /// </summary>
    DateTime _modified;
    bool _sel;
    EProductPropertyOperation _op = EProductPropertyOperation.None;
    EProductPropertyEnforce _en = EProductPropertyEnforce.None;
    /// <summary>
    /// While true, MarkValueUpdate and MarkDefinitionUpdate leave the timestamps alone.
    /// </summary>
    bool _serializing = false;

    public QlmProductProperty() { }

    public QlmProductProperty(string guid, string name, string category, object val, string type, string help, EProductPropertyEnforce enforce)
    {
        // Fields are assigned directly rather than through the setters, so both timestamps and the
        // expiry stay DateTime.MinValue and DefaultValue stays null.
        _guid = guid;
        _en = enforce;
        _category = category;
        _name = name;
        _propValue = val;
        _type = type;
        _help = help;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public QlmProductProperty(IQlmProductProperty src)
    {
        // The timestamps are copied from src instead of being restamped. Operation and Select are
        // not copied, so they start as None and false.
        _propValue = src.PropValue;
        _date = src.ExpiryDate;
        _guid = src.ID;
        _en = src.Enforce;
        _category = src.Category;
        _name = src.Name;
        _help = src.Help;
        _modified = src.LastValueUpdate;
        _uldate = src.LastDefinitionUpdate;
        _defaultValue = src.DefaultValue;
        _type = src.Type;
    }

    public override string ToString()
    {
        return string.Format("{0} : {1}", _category, _name);
    }

    public int CompareTo(IQlmProductProperty obj)
    {
        // The comparison is ordinal and case-sensitive, so "Zeta" sorts before "alpha" because
        // uppercase letters have lower code points.
        int ret = string.CompareOrdinal(Name, obj.Name);
        return ret;
    }

    /// <summary>
    /// Append values to an IsXmlArgument
    /// </summary>
    public void AppendXmlValue(IsXmlArgument arg)
    {
        Holder012.qzj(arg, ResourceStringLookup.jkz(19524));
        try
        {
            try
            {
                // Any exception from these writes is swallowed, so the attributes after a failing
                // write are left out. The call after the finally block still runs on arg.
                Holder013.qzl(arg, ResourceStringLookup.jkz(19546), _guid);
                Holder013.qzl(arg, ResourceStringLookup.jkz(19543), this._type);
                Holder013.qzl(arg, ResourceStringLookup.jkz(19785), this._name);

                Holder013.qzl(arg, ResourceStringLookup.jkz(19538), this._help);
                // DefaultValue and PropValue are passed as objects, while every other attribute is
                // passed as a string.
                arg.WriteAttributeString(ResourceStringLookup.jkz(19820), _defaultValue);
                arg.WriteAttributeString(ResourceStringLookup.jkz(19955), _propValue);
                Holder013.qzl(arg, ResourceStringLookup.jkz(19811), this._category);
                // All three dates use the same format string and the culture from
                // CultureProvider.kqm. A date that was never set is written as DateTime.MinValue
                // in that format.
                Holder013.qzl(arg, ResourceStringLookup.jkz(19030), _date.ToString(ResourceStringLookup.jkz(19860), CultureProvider.kqm()));
                Holder013.qzl(arg, ResourceStringLookup.jkz(19804), _modified.ToString(ResourceStringLookup.jkz(19860), CultureProvider.kqm()));
                Holder013.qzl(arg, ResourceStringLookup.jkz(19849), _uldate.ToString(ResourceStringLookup.jkz(19860), CultureProvider.kqm()));
                Holder013.qzl(arg, ResourceStringLookup.jkz(19040), _en.ToString());

                Holder013.qzl(arg, ResourceStringLookup.jkz(19764), _op.ToString());
            }
            catch
            {
            }
        }
        finally
        {
            Holder017.qzt(arg);
        }
    }

    /// <summary>
    /// The ID of the property.
    /// </summary>
    public string ID
    {
        get { return _guid; }
        set
        {
            _guid = value;
            // ID, Name, Category, Type, DefaultValue, Help and Enforce all count as definition
            // changes.
            MarkDefinitionUpdate();
        }
    }

    /// <summary>
    /// The property name.
    /// </summary>
    public string Name
    {
        get { return _name; }
        set
        {
            _name = value;
            MarkDefinitionUpdate();
        }
    }

    /// <summary>
    /// The property category.
    /// </summary>
    public string Category
    {
        get { return _category; }
        set
        {
            _category = value;
            MarkDefinitionUpdate();
        }
    }

    /// <summary>
    /// The property type
    /// </summary>
    public string Type
    {
        get { return _type; }
        set
        {
            _type = value;
            MarkDefinitionUpdate();
        }
    }

    /// <summary>
    /// Default value
    /// </summary>
    public object DefaultValue
    {
        get { return _defaultValue; }
        set
        {
            _defaultValue = value;
            MarkDefinitionUpdate();
        }
    }

    /// <summary>
    /// Property help
    /// </summary>
    public string Help
    {
        get { return _help; }
        set
        {
            _help = value;
            MarkDefinitionUpdate();
        }
    }

    /// <summary>
    /// Property value
    /// </summary>
    public object PropValue
    {
        get { return _propValue; }
        set
        {
            _propValue = value;
            MarkValueUpdate();
        }
    }

    /// <summary>
    /// Date the product property definition was last updated
    /// </summary>
    public DateTime LastDefinitionUpdate
    {
        get { return _uldate; }
        // This plain setter lets a caller restore a stored timestamp, since it does not restamp
        // anything.
        set => _uldate = value;
    }

    /// <summary>
    /// Date the product property value was last updated
    /// </summary>
    public DateTime LastValueUpdate
    {
        get { return _modified; }
        set => _modified = value;
    }

    /// <summary>
    /// Expiry date
    /// </summary>
    public DateTime ExpiryDate
    {
        get { return _date; }
        set
        {
            _date = value;
            // Changing the expiry counts as a value change, not a definition change.
            MarkValueUpdate();
        }
    }

    /// <summary>
    /// Return true if the item is expired.
    /// </summary>
    public bool Expired
    {
        get
        {
            // With no expiry set the result is false. If _date is one hour ahead, remaining is
            // 3600 seconds and the result is false. If _date is one second behind the clock,
            // remaining is -1 second and the result is true.
            if (_date != DateTime.MinValue)
            {
                var now = ClockProvider.nqt();
                TimeSpan remaining = _date - now;
                return remaining.TotalSeconds < 0;
            }

            return false;
        }
    }

    /// <summary>
    /// Current operation
    /// </summary>
    public EProductPropertyOperation Operation
    {
        get => _op;
        set => _op = value;
    }

    public EProductPropertyEnforce Enforce
    {
        get => _en;
        set
        {
            _en = value;
            MarkDefinitionUpdate();
        }
    }

    public bool Select
    {
        get => _sel;
        set => _sel = value;
    }

    /// <summary>
    /// Assigning properties while this is true changes their fields without moving either
    /// timestamp, so timestamps assigned in the same pass stay as given.
    /// </summary>
    public bool SerializingInProgress
    {
        get => _serializing;
        set => _serializing = value;
    }

    void MarkValueUpdate()
    {
        if (!_serializing)
        {
            _modified = ClockProvider.nqt();
        }
    }

    void MarkDefinitionUpdate()
    {
        if (!_serializing)
        {
            _uldate = ClockProvider.nqt();
        }
    }

    public void SetValue(string val)
    {
        // The stored type is first passed through ServerUrlResolver.jtt and then compared with the
        // lookup strings.
        string type = ServerUrlResolver.jtt(this._type);

        if (type == ResourceStringLookup.jkz(18841))
        {
            // One type string selects integer parsing. Because _propValue is set directly,
            // LastValueUpdate does not change, unlike when PropValue is assigned.
            _propValue = IntegerParser.leq(val);
        }
        else if (type == ResourceStringLookup.jkz(32717) || type == ResourceStringLookup.jkz(32751))
        {
            // Either of two type strings selects boolean parsing.
            _propValue = BoolParser.ogo(val);
        }
        else
        {
            // Any other type keeps the text as a string.
            _propValue = val;
        }
    }
}
