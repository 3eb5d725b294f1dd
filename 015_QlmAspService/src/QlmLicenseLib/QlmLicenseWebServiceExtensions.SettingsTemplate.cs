using System.Net.Http;
using System.Net.Http.Json;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using QlmLicense_WinSvc3;
using static QlmAgentSvc.Interop.AgentBridge;

namespace QlmLicenseLib;

/// <summary>
/// Provides extension methods for QlmLicense to communicate with a QLM Web Service.
/// </summary>
public static partial class QlmLicenseWebServiceExtensions
{
    static internal string SendLicenseRequest(QlmLicense qlmLic, string method, string data, string password, bool useEncryption)
    {
        var callParams = new Dictionary<string, object>
        {
            { "data", data },
            { "pwrd", password },  // Keep "pwrd" for backward compatibility
            { "useEncryption", useEncryption }  // Keep camelCase for backward compatibility
        };
        return qlmLic.CallLsWebService(method, callParams).GetAwaiter().GetResult();
    }
}

/// <summary>
/// Represents a QLM license settings profile/template.
/// </summary>
public class QlmLicenseSettingsTemplate
{
    int _templateID;
    string? _templateName;
    string? _templateCategory;
    string? _licenseInfo;

    /// <summary>
    /// Creates an empty license settings template.
    /// </summary>
    public QlmLicenseSettingsTemplate()
    {
    }

    /// <summary>
    /// Creates a license settings template with initial values.
    /// </summary>
    /// <param name="id">Template ID.</param>
    /// <param name="name">Template name.</param>
    /// <param name="category">Category.</param>
    /// <param name="licenseInfoXml">License information XML.</param>
    public QlmLicenseSettingsTemplate(int id, string? name, string? category, string? licenseInfoXml)
    {
        _templateID = id;
        _templateName = name;
        _templateCategory = category;
        _licenseInfo = licenseInfoXml;
    }

    /// <summary>
    /// Create an exact copy of an existing license settings template.
    /// </summary>
    public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
    {
        _templateID = src.TemplateID;
        _templateName = src.TemplateName;
        _templateCategory = src.TemplateCategory;
        _licenseInfo = src.LicenseInfo;
    }

    public override string ToString()
    {
        if (string.IsNullOrEmpty(_templateCategory))
            return _templateName!;
        return _templateCategory + " - " + _templateName;
    }

    public int CompareTo(IQlmProductProperty obj)
    {
        return string.Compare(this.ToString(), obj.ToString());
    }

    /// <summary>
    /// Gets or sets the settings template ID.
    /// </summary>
    public int TemplateID
    {
        set { _templateID = value; updatedProperty(); }
        get { return _templateID; }
    }

    /// <summary>
    /// Gets or sets the settings template name.
    /// </summary>
    public string? TemplateName
    {
        set { _templateName = value; updatedProperty(); }
        get { return _templateName; }
    }

    /// <summary>
    /// Gets or sets the settings template category.
    /// </summary>
    public string? TemplateCategory
    {
        set { _templateCategory = value; updatedProperty(); }
        get { return _templateCategory; }

    }

    /// <summary>
    /// Gets or sets the license information XML
    /// </summary>
    public string? LicenseInfo
    {
        set { _licenseInfo = value; updatedProperty(); }
        get { return _licenseInfo; }
    }

    void updatedProperty()
    {
    }
}
