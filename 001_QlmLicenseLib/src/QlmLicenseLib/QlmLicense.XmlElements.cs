/*
 * Reads a named child element's text from XML, falling back to a caller-supplied default when that
 * child is absent.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{

    #region Parse XML data

    /// <summary>
    /// Only the first direct child with this name is checked, and deeper descendants are ignored; a
    /// child that exists but is empty returns an empty string rather than the default.
    /// </summary>
    private string GetElementValue(XElement node, string elementName, string defaultValue)
    {
        XElement elem = node.Element(elementName);
        if (elem != null)
            return elem.Value;
        else
        {
            return defaultValue;
        }
    }

    #endregion
    #region Helper Functions
    #endregion
    #region [Get] Product Info
    #endregion
    #region ValidateMachineLicense

    #endregion
    #region Store & Erase keys

    #endregion
}
