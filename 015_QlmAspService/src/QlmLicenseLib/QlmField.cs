/*
 * Holds one field as a name, a database type string and a value, exposed to COM under a fixed GUID
 * and ProgId; ToString returns only the name, so lists show each field by its name.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

[Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
[ProgId("Bratelor.QlmField")]
[ComVisible(true)]
[ToolboxItem(false)]
public class QlmField
{
    private string name;

    private string dbType;

    private string value;

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public string DbType
    {
        get
        {
            return dbType;
        }
        set
        {
            dbType = value;
        }
    }

    public string Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    public QlmField(string name, string dbtype, string value)
    {
        this.name = name;
        this.dbType = dbtype;
        this.value = value;
    }

    /// <summary>
    /// Copies the name, type and value.
    /// </summary>
    public QlmField(QlmField fi)
    {
        // Name and type come through helper calls, while Value is read directly, so fi must not be
        // null.
        name = SingletonHolder119.bayt(fi);
        dbType = SingletonHolder121.bayx(fi);
        value = fi.Value;
    }

    public override string ToString()
    {
        return name;
    }
}
