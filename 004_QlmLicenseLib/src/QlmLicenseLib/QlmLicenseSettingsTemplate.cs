/*
 * Holds one named license-settings template: a numeric id, a name, an optional category and the
 * license information as an XML string. The values are set through a constructor, a copy
 * constructor or the property setters.
 */
using System;

namespace QlmLicenseLib {

  public class QlmLicenseSettingsTemplate {

    private int templateId;
    private string templateName, templateCategory, licenseInfo;


    public QlmLicenseSettingsTemplate()
    {
    }

    public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
    {
      templateId = id;
      templateName = name;
      templateCategory = category;
      licenseInfo = licenseInfoXml;
    }

    /// <summary>
    /// Copies through the source's properties, so a null src throws; the copy shares the source's
    /// string instances, which are immutable.
    /// </summary>
    public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
    {
      templateId = src.TemplateID;
      templateName = src.TemplateName;
      templateCategory = src.TemplateCategory;
      licenseInfo = src.LicenseInfo;
    }


    /// <summary>
    /// Qualifies the name with the category when there is one: category "Pro" and name "Annual"
    /// give "Pro.Annual". A null or empty category returns the bare name.
    /// </summary>
    public override string ToString()
    {
      if (String.IsNullOrEmpty(templateCategory))
      {
        return templateName;
      }

      return String.Format("{0}.{1}", templateCategory, templateName);
    }

    /// <summary>
    /// Orders by name with String.CompareTo, which is culture-sensitive. TemplateName must be
    /// non-null, and obj must not be null.
    /// </summary>
    public int CompareTo(IQlmProductProperty obj)
    {
      return TemplateName.CompareTo(obj.Name);
    }

    
    public int TemplateID
    {
      get { return templateId; }
      set { templateId = value; RaisePropertyChanged(); }
    }

    public string TemplateName
    {
      get { return templateName; }
      set { templateName = value; RaisePropertyChanged(); }
    }

    public string TemplateCategory
    {
      get { return templateCategory; }
      set { templateCategory = value; RaisePropertyChanged(); }
    }

    public string LicenseInfo
    {
      get { return licenseInfo; }
      set { licenseInfo = value; RaisePropertyChanged(); }
    }


    private void RaisePropertyChanged()
    {
    }

  } // class QlmLicenseSettingsTemplate

} // namespace QlmLicenseLib
