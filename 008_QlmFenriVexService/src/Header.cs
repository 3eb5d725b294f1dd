/*
 * Holds the presentation settings of a document header as eighteen strings, with no behaviour
 * beyond getting and setting them. The single constructor requires every value from heading
 * through signature, so creating a Header means supplying all eighteen positions, with null for
 * unused ones; there is no parameterless constructor. Nothing here interprets the values:
 * Encoding, Timezone, Language and Version are plain text that is not parsed or checked, so any
 * format problem surfaces only where other code reads them.
 */
using System;

internal class Header
{
    #region Instance Variables

    private String _heading;
    private String _subheading;
    private String _logo;
    private String _banner;
    private String _footer;
    private String _watermark;
    private String _sender;
    private String _recipient;
    private String _copyrightNotice;
    /// <summary>
    /// Stored as text, so nothing here orders or compares versions numerically.
    /// </summary>
    private String _version;
    private String _language;
    private String _timezone;
    /// <summary>
    /// A name held as text, not a System.Text.Encoding object, so it is not resolved or validated
    /// when set.
    /// </summary>
    private String _encoding;
    private String _template;
    private String _theme;
    private String _layoutName;
    private String _styleSheet;
    /// <summary>
    /// The last constructor argument lands here; miscounting positions in the long argument list
    /// shifts values into neighbouring fields without a compile error, since all are strings.
    /// </summary>
    private String _signature;
    #endregion
    #region Constructors

    //Constructor with all properties
    public Header(String heading, String subheading,
        String logo, String banner, String footer, String watermark,
        String sender, String recipient, String copyrightNotice, String version,
        String language, String timezone, String encoding, String template,
        String theme, String layoutName, String styleSheet, String signature)
    {
        // Each conditional returns the same value it tests, so null stays null and any other
        // string is stored unchanged; every one of these eighteen lines therefore acts as a plain
        // assignment.
        this._heading = heading == null ? null : heading;
        this._subheading = subheading == null ? null : subheading;
        this._logo = logo == null ? null : logo;
        this._banner = banner == null ? null : banner;
        this._footer = footer == null ? null : footer;
        this._watermark = watermark == null ? null : watermark;
        this._sender = sender == null ? null : sender;
        this._recipient = recipient == null ? null : recipient;
        this._copyrightNotice = copyrightNotice == null ? null : copyrightNotice;
        this._version = version == null ? null : version;
        this._language = language == null ? null : language;
        this._timezone = timezone == null ? null : timezone;
        this._encoding = encoding == null ? null : encoding;
        this._template = template == null ? null : template;
        this._theme = theme == null ? null : theme;
        this._layoutName = layoutName == null ? null : layoutName;
        this._styleSheet = styleSheet == null ? null : styleSheet;
        this._signature = signature == null ? null : signature;

    }

    #endregion
    #region Public Properties

    /// <summary>
    /// Like every property here, the setter replaces the value with no checks, so null and empty
    /// strings are allowed after construction too.
    /// </summary>
    public String Heading
    {
        get { return _heading; }
        set { _heading = value; }
    }

    public String Subheading
    {
        get { return _subheading; }
        set { _subheading = value; }
    }

    public String Logo
    {
        get { return _logo; }
        set { _logo = value; }
    }

    public String Banner
    {
        get { return _banner; }
        set { _banner = value; }
    }

    public String Footer
    {
        get { return _footer; }
        set { _footer = value; }
    }

    public String Watermark
    {
        get { return _watermark; }
        set { _watermark = value; }
    }

    public String Sender
    {
        get { return _sender; }
        set { _sender = value; }
    }

    public String Recipient
    {
        get { return _recipient; }
        set { _recipient = value; }
    }

    public String CopyrightNotice
    {
        get { return _copyrightNotice; }
        set { _copyrightNotice = value; }
    }

    public String Version
    {
        get { return _version; }
        set { _version = value; }
    }

    public String Language
    {
        get { return _language; }
        set { _language = value; }
    }

    public String Timezone
    {
        get { return _timezone; }
        set { _timezone = value; }
    }

    public String Encoding
    {
        get { return _encoding; }
        set { _encoding = value; }
    }

    public String Template
    {
        get { return _template; }
        set { _template = value; }
    }

    public String Theme
    {
        get { return _theme; }
        set { _theme = value; }
    }

    public String LayoutName
    {
        get { return _layoutName; }
        set { _layoutName = value; }
    }

    public String StyleSheet
    {
        get { return _styleSheet; }
        set { _styleSheet = value; }
    }

    public String Signature
    {
        get { return _signature; }
        set { _signature = value; }
    }
    #endregion
}
