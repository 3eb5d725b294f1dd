/*
 * Edits configuration XML and HTML files in place during a setup upgrade: each editor loads a
 * file, finds a node or attribute, changes it only when it is missing or differs, and saves only
 * if something changed. The binding-redirect path starts at AddRuntimeDependencies, which combines
 * the UpdateDependentAssembly results for three assemblies in one loaded document before a single
 * save. Most methods catch every exception and return their default result, so a failure looks the
 * same as no change. Other helpers read values from child nodes matched by an expectedValue
 * attribute, and compare a version returned by GetFolders against a target.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace PelreBex;

public partial class IsSetupUpgrade
{
    /// <summary>
    /// Raises the attribute to version but never lowers it. It creates the attribute when missing,
    /// and overwrites it when its text does not parse as a Version or parses to a smaller value.
    /// Example: existing "1.2" with version 1.10 gives 1.2 &lt; 1.10, so it becomes "1.10", while
    /// an existing "2.0" stays. Returns true only when it wrote, and false on any exception.
    /// </summary>
    private static bool SetVersionAttribute(XmlNode node, string attributeName, Version version)
    {
        bool result = false;
        try
        {
            var attr = node.Attributes[attributeName];
            if (attr == null)
            {
                attr = node.OwnerDocument.CreateAttribute(attributeName);
                attr.Value = version.ToString();
                node.Attributes.Append(attr);
                result = true;
            }
            else if (!Version.TryParse(attr.Value, out Version v))
            {
                attr.Value = version.ToString();
                result = true;
            }
            else if (v < version)
            {
                attr.Value = version.ToString();
                result = true;
            }
        }
        catch { }
        return result;
    }

    /// <summary>
    /// Returns true when it created the attribute or replaced a different value. An equal value is
    /// left untouched, so callers can tell whether a save is needed. The comparison is ordinal and
    /// case-sensitive.
    /// </summary>
    private static bool SetAttributeIfChanged(XmlNode node, string attributeName, string attributeValue)
    {
        bool result = false;
        try
        {
            var attr = node.Attributes[attributeName];

            if (attr == null)
            {
                attr = node.OwnerDocument.CreateAttribute(attributeName);
                attr.Value = attributeValue;
                node.Attributes.Append(attr);
                result = true;
            }
            else if (attributeValue != attr.Value)
            {
                attr.Value = attributeValue;
                result = true;
            }
        }
        catch { }
        return result;
    }

    /// <summary>
    /// The attribute is created detached, so the caller must append it to a node's Attributes for
    /// it to appear in the document.
    /// </summary>
    private static XmlAttribute CreateAttributeWithValue(XmlDocument doc, string attrName, string attrValue)
    {
        var attr = doc.CreateAttribute(attrName);
        attr.Value = attrValue;
        return attr;
    }

    public static bool AddRuntimeDependencies(string configFile)
    {
        bool result = false;
        bool changed = false;

        // A missing file returns false without touching anything. No try surrounds Load, so a file
        // that fails to parse throws to the caller.
        if (File.Exists(configFile))
        {
            var doc = new XmlDocument();
            doc.Load(configFile);

            // The non-short-circuit | makes all three updates run even after an earlier one
            // reports a change; with || the later assemblies would be skipped.
            changed = 
                changed |
                UpdateDependentAssembly(
                    doc,
                    "System.ServiceModel.Primitives",
                    "b03f5f7f11d50a3a",
                    "4.0.2.0",
                    "4.10.3.0") |

                UpdateDependentAssembly(
                    doc,
                    "System.ServiceModel.Http",
                    "b03f5f7f11d50a3a",
                    "4.0.1.0",
                    "4.10.3.0") |

                UpdateDependentAssembly(
                    doc,
                    "Microsoft.Extensions.Primitives",
                    "adb9793829ddae60",
                    "10.0.0.0",
                    "10.0.5.0");

            // One save covers all three edits, and an unchanged file is not rewritten.
            if (changed)
            {
                doc.Save(configFile);
            }
            result = changed;
        }
        return result;
    }

    /// <summary>
    /// Finds or creates runtime and its assemblyBinding child, then looks for a dependentAssembly
    /// whose identity matches both name and publicKeyToken. It returns at the first match,
    /// reporting true only if an existing bindingRedirect had a different version pair. A match
    /// without a bindingRedirect returns false and adds nothing. With no match it appends a new
    /// entry.
    /// </summary>
    private static bool UpdateDependentAssembly(XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion)
    {
        bool result = false;

        try
        {
            var sectionNode = doc.SelectSingleNode("/configuration/runtime");
            if (sectionNode == null)
            {
                var groupNode = doc.SelectSingleNode("/configuration");
                sectionNode = doc.AddNodeSection(groupNode, "runtime");
            }
            var nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");
            // assemblyBinding is in the asm.v1 namespace, so it can only be found with a prefixed
            // XPath and a namespace manager; an unprefixed name would not match it.
            var bindingNode = sectionNode.SelectSingleNode("asm:assemblyBinding", nsMgr);
            if (bindingNode == null)
            {
                bindingNode = doc.AddNodeSection(sectionNode, "assemblyBinding");
                doc.SetAttribute(bindingNode, "xmlns", "urn:schemas-microsoft-com:asm.v1");
            }
            // local-name() ignores namespaces, so children match whether or not they carry the
            // asm.v1 namespace.
            var dependentList = bindingNode.SelectNodes("*[local-name()='dependentAssembly']");
            foreach (XmlNode item in dependentList)
            {
                var identity = item.SelectSingleNode("*[local-name()='assemblyIdentity']");
                if (identity == null)
                {
                    continue;
                }

                var nameAttr = identity.Attributes["name"];
                var nameValue = (nameAttr == null) ? null : nameAttr.Value;
                // A missing name attribute gives null, which never equals a non-null name, so that
                // entry is skipped.
                if (!string.Equals(nameValue, name))
                {
                    continue;
                }

                var tokenAttr = identity.Attributes["publicKeyToken"];
                var tokenValue = (tokenAttr == null) ? null : tokenAttr.Value;
                // string.Equals is ordinal here, so a token that differs only in letter case
                // counts as a different assembly.
                if (!string.Equals(tokenValue, publicKeyToken))
                {
                    continue;
                }

                var redirect = item.SelectSingleNode("*[local-name()='bindingRedirect']");
                if (redirect != null)
                {
                    // Both versions are rewritten together whenever either one differs.
                    if (redirect.Attributes["oldVersion"].Value != oldVersion ||
                        redirect.Attributes["newVersion"].Value != newVersion)
                    {
                        redirect.Attributes["oldVersion"].Value = oldVersion;
                        redirect.Attributes["newVersion"].Value = newVersion;
                        result = true;
                    }
                }
                return result;
            }

            // Reached only when no existing entry matched; the new entry goes under the
            // bindingNode found or created above.
            var dependentNode = doc.AddNodeSection(bindingNode, "dependentAssembly");
            var identityNode = doc.AddNodeSection(dependentNode, "assemblyIdentity");
            doc.SetAttribute(identityNode, "name", name);
            doc.SetAttribute(identityNode, "publicKeyToken", publicKeyToken);
            doc.SetAttribute(identityNode, "culture", "neutral");

            var redirectNode = doc.AddNodeSection(dependentNode, "bindingRedirect");
            doc.SetAttribute(redirectNode, "oldVersion", oldVersion);
            doc.SetAttribute(redirectNode, "newVersion", newVersion);
            result = true;
        }
        catch { }
        return result;
    }

    /// <summary>
    /// Unlike UpdateDependentAssembly, this checks for an existing identity by name only, through
    /// an absolute XPath. When none is found, it adds a whole new assemblyBinding under runtime
    /// instead of reusing an existing one. It never edits an existing redirect.
    /// </summary>
    private static bool AddDependentAssembly(XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion)
    {
        bool result = false;

        try
        {
            var sectionNode = doc.SelectSingleNode("/configuration/runtime");
            if (sectionNode == null)
            {
                var groupNode = doc.SelectSingleNode("/configuration");
                sectionNode = doc.AddNodeSection(groupNode, "runtime");
            }
            var nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");
            if (doc.SelectSingleNode(string.Format("/configuration/runtime/asm:assemblyBinding/asm:dependentAssembly/asm:assemblyIdentity[@name='{0}']", name), nsMgr) == null)
            {
                var bindingNode = doc.AddNodeSection(sectionNode, "assemblyBinding");
                doc.SetAttribute(bindingNode, "xmlns", "urn:schemas-microsoft-com:asm.v1");
                var dependentNode = doc.AddNodeSection(bindingNode, "dependentAssembly");
                var identityNode = doc.AddNodeSection(dependentNode, "assemblyIdentity");
                doc.SetAttribute(identityNode, "name", name);
                doc.SetAttribute(identityNode, "publicKeyToken", publicKeyToken);
                doc.SetAttribute(identityNode, "culture", "neutral");
                var redirectNode = doc.AddNodeSection(dependentNode, "bindingRedirect");
                doc.SetAttribute(redirectNode, "oldVersion", oldVersion);
                doc.SetAttribute(redirectNode, "newVersion", newVersion);
                result = true;
            }

        }
        catch { }
        return result;
    }

    /// <summary>
    /// Appends innerXml to the parent node only when the XPath parent/section finds nothing, so
    /// repeated calls do not duplicate the section. Example: parent "/configuration" and section
    /// "appSettings" probe "/configuration/appSettings". A missing parent node throws inside the
    /// try, and the file stays unchanged.
    /// </summary>
    public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
    {
        if (!File.Exists(configFile))
        {
            return;
        }

        try
        {
            var doc = new XmlDocument();
            bool changed = false;
            doc.Load(configFile);

            if (doc.SelectSingleNode(string.Concat(parent, "/", section)) == null)
            {
                var node = doc.SelectSingleNode(parent);
                // Reassigning InnerXml re-parses the existing children together with the new text,
                // so innerXml must be well-formed in that position or the assignment throws.
                node.InnerXml = string.Concat(node.InnerXml, innerXml);
                changed = true;
            }

            if (changed)
            {
                doc.Save(configFile);
            }
        }
        catch { }
    }

    /// <summary>
    /// Returns the inner text of the first child of the section node whose expectedValue equals
    /// propertyName. A missing file, a load error, a missing section node, or an empty or absent
    /// match all give string.Empty.
    /// </summary>
    public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
    {
        if (File.Exists(configFile))
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(configFile);
                var value = FindChildXml(doc.SelectSingleNode(section), propertyName);
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            catch { }
        }
        return string.Empty;
    }

    public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
    {
        bool changed = false;
        if (File.Exists(htmlFile))
        {
            try
            {
                var doc = new HtmlDocument();
                doc.Load(htmlFile);

                // The HTML library's SelectNodes returns null when the page has no div, which
                // makes Where throw. The catch then leaves the file unsaved.
                var recaptchaNode = doc.DocumentNode.SelectNodes("//div").Where(x => x.Id.EqualsInv("rcResponse")).FirstOrDefault();
                if (recaptchaNode != null)
                {
                    // The data-sitekey attribute receives puk and data-secretkey receives prk.
                    recaptchaNode.Attributes["data-sitekey"].Value = puk;
                    // If either attribute is missing, the indexer yields null and the exception
                    // skips the save, so a partial edit never reaches disk.
                    recaptchaNode.Attributes["data-secretkey"].Value = prk;
                    changed = true;
                }

                if (changed)
                {
                    doc.Save(htmlFile);
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Scans direct children only, compares ordinally, and stops at the first child whose
    /// expectedValue equals value.
    /// </summary>
    private static bool HasChildWithAttribute(XmlNode node, string value)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            if (string.Equals(childNode.Attributes["expectedValue"].Value, value))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Null-conditional access makes children without attributes, such as text or comment nodes,
    /// and children lacking expectedValue compare as null, so they are passed over. Returns the
    /// InnerText of the first match.
    /// </summary>
    private static string FindChildXml(XmlNode node, string value)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            if (string.Equals(childNode.Attributes?["expectedValue"]?.Value, value))
            {
                return childNode.InnerText;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Combines rootFolder with Support and a vendor subfolder, then takes the Version that
    /// GetFolders returns for the first two identifiers. CopyFiles runs only when that version is
    /// strictly lower than the target. Example: 1.2.0 against 1.3.0 copies, while equal versions do
    /// nothing. A null version skips the work, and an unparsable target string makes the Version
    /// constructor throw to the caller.
    /// </summary>
    public static void UpgradeDevExpressVersion(string rootFolder, string devExpressIdentifier1, string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion)
    {
        var folder = Path.Combine(Path.Combine(rootFolder, "Support"), "DevExpress");
        var currentVersion = GetFolders(folder, devExpressIdentifier1, devExpressIdentifier2);
        if (currentVersion != null)
        {
            var latestVersion = new Version(latestDevExpressVersion);
            if (currentVersion < latestVersion)
            {
                CopyFiles(folder, currentVersion, devExpressIdentifier3, latestDevExpressVersion);
            }
        }
    }
}
