/*
 * Holds one product property's definition (ID, name, category, type, default, help, enforcement)
 * and its current value, expiry and per-property operation, and writes them as one XML node
 * through AppendXmlValue. Setters for definition fields stamp LastDefinitionUpdate, and setters
 * for the value and expiry stamp LastValueUpdate, unless SerializingInProgress is true. SetValue
 * turns a string into a value according to Type.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
 /// <summary>
 /// A single property of a product.
 ///<seealso cref="IQlmProductProperty"/>
 ///</summary>
#pragma warning disable CS0618
 [ProgId("Bratelor.QlmProductProperty")]
#pragma warning restore CS0618
 [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
 [ComVisible(true)]
 public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
 {
  #region private members
  private string id;
  private string name;
  private string category;
  private string type;
  private object defaultvalue;
  private string help;
  private object propvalue;
  private DateTime lastdefnupd;
  private DateTime expirydate;
  private DateTime lastvalupd;
  private EProductPropertyOperation operation = EProductPropertyOperation.None;
  private EProductPropertyEnforce enforce = EProductPropertyEnforce.None;
  private bool _selected;
  /// <summary>
  /// When true, the Assert helpers skip stamping, so setters store values without touching the
  /// update timestamps.
  /// </summary>
  private bool _xmlser = false;
  #endregion

  /// <summary>
  /// Constructor
  /// </summary>
  public QlmProductProperty()
  {
  }

  /// <summary>
  /// Constructor
  /// </summary>
  public QlmProductProperty(string guid,
   string name,
   string category,
   object val,
   string type,
   string help,
   EProductPropertyEnforce enforce
   )
  {
   // Assigns fields directly rather than through the setters, so both update timestamps stay at
   // DateTime.MinValue.
   this.id = guid;
   this.name = name;
   this.category = category;
   this.type = type;
   this.help = help;
   this.enforce = enforce;
   this.propvalue = val;
  }

  /// <summary>
  /// Constructor
  /// </summary>
  public QlmProductProperty(IQlmProductProperty src)
  {
   // Copies fields directly, so the source's timestamps are kept rather than restamped with the
   // current time.
   this.id = src.ID;
   this.name = src.Name;
   this.category = src.Category;
   this.type = src.Type;
   this.defaultvalue = src.DefaultValue;
   this.help = src.Help;
   this.propvalue = src.PropValue;
   this.lastdefnupd = src.LastDefinitionUpdate;
   this.lastvalupd = src.LastValueUpdate;
   this.expirydate = src.ExpiryDate;
   this.enforce = src.Enforce;
  }

  public override string ToString()
  {
   // For example, category "Limits" and name "Seats" give "Limits/Seats"; a null part becomes
   // empty text.
   return $"{category}/{name}";
  }

  /// <summary>
  /// Compare two properties by ID
  /// </summary>
  public int CompareTo(IQlmProductProperty obj)
  {
   // Uses string.CompareTo on the IDs, so a null ID on this instance, or a null obj, throws.
   return this.ID.CompareTo(obj.ID);
  }

  /// <summary>
  /// Serialization.
  /// </summary>
  public void AppendXmlValue(IsXmlArgument arg)
  {
   // The node is opened before the try, so the finally closes it whether or not the attributes
   // succeed.
   arg.AppendNode(StringTable.Resolve(188774));

   try
   {
    // Any failure while adding attributes is swallowed: attributes written before it stay, the
    // rest are skipped, and the node still closes.
    try
    {
     arg.AppendAttribute(StringTable.Resolve(188765), this.id);
     arg.AppendAttribute(StringTable.Resolve(188811), this.name);
     arg.AppendAttribute(StringTable.Resolve(188447), this.category);
     arg.AppendAttribute(StringTable.Resolve(188923), this.defaultvalue);
     arg.AppendAttribute(StringTable.Resolve(188507), this.propvalue);
     arg.AppendAttribute(StringTable.Resolve(188451), this.type);
     arg.AppendAttribute(StringTable.Resolve(188497), this.help);

     // All three dates share one format string and the invariant culture, so the output does not
     // depend on the machine's locale.
     arg.AppendAttribute(StringTable.Resolve(188872), this.lastdefnupd.ToString(StringTable.Resolve(188846), CultureInfo.InvariantCulture));
     arg.AppendAttribute(StringTable.Resolve(188754), this.lastvalupd.ToString(StringTable.Resolve(188846), CultureInfo.InvariantCulture));
     arg.AppendAttribute(StringTable.Resolve(188467), this.expirydate.ToString(StringTable.Resolve(188846), CultureInfo.InvariantCulture));

     // Enums are written by their names.
     arg.AppendAttribute(StringTable.Resolve(188533), this.operation.ToString());

     arg.AppendAttribute(StringTable.Resolve(188515), this.enforce.ToString());
    }
    catch
    {
    }
   }
   finally
   {
    arg.CloseNode();
   }
  }

  public string ID
  {
   get { return id; }
   set
   {
    // Each definition setter stamps LastDefinitionUpdate before it stores the value.
    AssertLastDefinitionUpdate();
    id = value;
   }
  }

  public string Name
  {
   get { return name; }
   set
   {
    AssertLastDefinitionUpdate();
    name = value;
   }
  }

  public string Category
  {
   get { return category; }
   set
   {
    AssertLastDefinitionUpdate();
    category = value;
   }
  }

  public string Type
  {
   get { return type; }
   set
   {
    AssertLastDefinitionUpdate();
    type = value;
   }
  }

  public object DefaultValue
  {
   get { return defaultvalue; }
   set
   {
    AssertLastDefinitionUpdate();
    defaultvalue = value;
   }
  }

  public string Help
  {
   get { return help; }
   set
   {
    AssertLastDefinitionUpdate();
    help = value;
   }
  }

  public object PropValue
  {
   get { return propvalue; }
   set
   {
    // Value-side setters stamp LastValueUpdate instead.
    AssertLastValueUpdate();
    propvalue = value;
   }
  }

  public DateTime LastDefinitionUpdate
  {
   get { return lastdefnupd; }
   // The timestamp setters themselves stamp nothing, so loaded timestamps can be set back as they
   // were.
   set { lastdefnupd = value; }
  }

  public DateTime LastValueUpdate
  {
   get { return lastvalupd; }
   set { lastvalupd = value; }
  }

  public DateTime ExpiryDate
  {
   get { return expirydate; }
   set
   {
    AssertLastValueUpdate();
    expirydate = value;
   }
  }

  public bool Expired
  {
   get
   {
    // DateTime.MinValue means no expiry, so the property never counts as expired.
    if (expirydate == DateTime.MinValue)
     return false;
    // Compares with local time: an expiry one hour ago gives a negative span, so the result is
    // true. An expiry equal to now gives zero, so the result is false.
    var ret = (this.expirydate - DateTime.Now < TimeSpan.Zero);
    return ret;
   }
  }

  public EProductPropertyOperation Operation
  {
   get { return operation; }
   set
   {
    // Unlike the other setters, this one does not stamp either timestamp.
    operation = value;
   }
  }

  public EProductPropertyEnforce Enforce
  {
   get { return enforce; }
   set
   {
    AssertLastDefinitionUpdate();
    enforce = value;
   }
  }

  public bool Select
  {
   get { return _selected; }
   set { _selected = value; }
  }

  public bool SerializingInProgress
  {
   get { return _xmlser; }
   set { _xmlser = value; }
  }

  private void AssertLastDefinitionUpdate()
  {
   if (!_xmlser)
    lastdefnupd = DateTime.Now;
  }

  private void AssertLastValueUpdate()
  {
   if (!_xmlser)
    lastvalupd = DateTime.Now;
  }

  public void SetValue(string val)
  {
   // Lowercasing makes the type match case-insensitive; a null Type throws here. The value is
   // written to the field directly, so LastValueUpdate is not stamped, and an unmatched type keeps
   // the raw string.
   string w = Type.ToLower();

   if (w == StringTable.Resolve(188648))
    propvalue = IntParser.Parse(val);
   else if (w == StringTable.Resolve(188652) || w == StringTable.Resolve(188644))
    propvalue = SelfHolder538.ToBool(val);
   else
    propvalue = val;
  }
 }
}
