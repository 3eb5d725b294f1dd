/*
 * Edits configuration XML files and one HTML page in place, and reads values from configuration
 * files, for a setup upgrade. Each public method loads the file only if it exists, changes the
 * in-memory document through private helpers that report whether anything changed, and writes the
 * file back only when something did. Almost every method wraps its work in an empty catch, so a
 * failure shows up only as a false or empty result or an unwritten file. Element names, attribute
 * names and XPath expressions all come from StringTable.Lookup keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        private static bool UpdateVersionAttribute(XmlNode sectionNode, string key, Version value)
        {
            Version currentVersion;
            bool hasKey = false;
            try
            {
                var attributeNode = sectionNode.Attributes[key];
                if (attributeNode == null)
                {
                    attributeNode = sectionNode.OwnerDocument.CreateAttribute(key);
                    attributeNode.Value = value.ToString();
                    sectionNode.Attributes.Append(attributeNode);
                    hasKey = true;
                }
                else if (!Version.TryParse(attributeNode.Value, out currentVersion) || currentVersion < value)
                {
                    attributeNode.Value = value.ToString();
                    hasKey = true;
                }
            }
            catch
            {
            }
            return hasKey;
        }

        /// <summary>
        /// Creates the attribute when missing, or replaces it when the text differs by ordinal
        /// string comparison. Returns true only when the node was changed, so callers can skip
        /// saving unchanged documents.
        /// </summary>
        private static bool SetAttributeValue(XmlNode sectionNode, string key, string value)
        {
            var result = false;
            try
            {
                var attributeNode = sectionNode.Attributes[key];
                if (attributeNode == null)
                {
                    attributeNode = sectionNode.OwnerDocument.CreateAttribute(key);
                    attributeNode.Value = value;
                    sectionNode.Attributes.Append(attributeNode);
                    result = true;
                }
                else if (value != attributeNode.Value)
                {
                    attributeNode.Value = value;
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Only creates the attribute with its value; the caller must still attach it to a node.
        /// </summary>
        private static XmlAttribute CreateAttributeWithValue(XmlDocument _doc, string _key, string _value)
        {
            var keyAttr = _doc.CreateAttribute(_key);
            keyAttr.Value = _value;
            return keyAttr;
        }

        /// <summary>
        /// Returns false without touching anything when the file does not exist.
        /// </summary>
        public static bool AddRuntimeDependencies(string configFile)
        {
            var result = false;
            var changed = false;
            if (File.Exists(configFile))
            {
                var doc = new XmlDocument();
                doc.Load(configFile);

                // The non-short-circuit | operator makes all three AddBindingRedirects calls run
                // even after an earlier one reports a change, so every redirect is applied before
                // the single save.
                var hasChanged = result |
                    AddBindingRedirects(doc, StringTable.Lookup(81517), StringTable.Lookup(78152), StringTable.Lookup(78126), StringTable.Lookup(78111)) |
                    AddBindingRedirects(doc, StringTable.Lookup(78311), StringTable.Lookup(78327), StringTable.Lookup(78278), StringTable.Lookup(78293)) |
                    AddBindingRedirects(doc, StringTable.Lookup(78239), StringTable.Lookup(75852), StringTable.Lookup(74096), StringTable.Lookup(74077));

                if (hasChanged)
                    doc.SaveConfig(configFile);
                changed = hasChanged;
            }
            return changed;
        }

        /// <summary>
        /// Makes sure exactly one dependentAssembly with this name and public key token holds the
        /// given redirect versions, and returns true if the document was changed.
        /// </summary>
        private static bool AddBindingRedirects(XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion)
        {
            var hasChanged = false;
            try
            {
                // When the node is missing it is created under the configuration node, so later
                // lookups have a parent to search in.
                var runtimeNode = doc.SelectSingleNode(StringTable.Lookup(74223));
                if (runtimeNode == null)
                {
                    var configurationNode = doc.SelectSingleNode(StringTable.Lookup(74935));
                    runtimeNode = doc.AddSubItem(configurationNode, StringTable.Lookup(74883));
                }

                // The prefix is mapped to a namespace so the prefixed XPath queries below can
                // match the binding elements.
                var nsManager = new XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace(StringTable.Lookup(67796), StringTable.Lookup(67793));

                var assemblyBindingNode = runtimeNode.SelectSingleNode(StringTable.Lookup(68458), nsManager);
                if (assemblyBindingNode == null)
                {
                    // A newly created binding element gets an attribute holding the same namespace
                    // URI that was registered with nsManager, so the prefixed queries can match
                    // it.
                    assemblyBindingNode = doc.AddSubItem(runtimeNode, StringTable.Lookup(68397));
                    doc.AddAttribute(assemblyBindingNode, StringTable.Lookup(68413), StringTable.Lookup(67793));
                }

                // Entries without an identity child, or whose name or public key token differs,
                // are skipped by ordinal comparison, and the first full match decides the result.
                foreach (XmlNode dependentAssembly in assemblyBindingNode.SelectNodes(StringTable.Lookup(68359), nsManager))
                {
                    var assemblyIdentity = dependentAssembly.SelectSingleNode(StringTable.Lookup(68517), nsManager);
                    if (assemblyIdentity == null)
                        continue;

                    var nameAttr = assemblyIdentity.Attributes[StringTable.Lookup(65595)];
                    if (nameAttr?.Value != name)
                        continue;

                    var tokenAttr = assemblyIdentity.Attributes[StringTable.Lookup(65767)];
                    if (tokenAttr?.Value != publicKeyToken)
                        continue;

                    var bindingRedirect = dependentAssembly.SelectSingleNode(StringTable.Lookup(65744), nsManager);
                    if (bindingRedirect != null)
                    {
                        var oldVersionAttr = bindingRedirect.Attributes[StringTable.Lookup(66340)];
                        var newVersionAttr = bindingRedirect.Attributes[StringTable.Lookup(66345)];
                        // Both version attributes are rewritten together when either one differs,
                        // so a matching entry always ends up with exactly the requested pair.
                        if (oldVersionAttr.Value != oldVersion || newVersionAttr.Value != newVersion)
                        {
                            oldVersionAttr.Value = oldVersion;
                            newVersionAttr.Value = newVersion;
                            hasChanged = true;
                        }
                    }
                    // Returns after the first matching entry, even if it has no redirect child, so
                    // no duplicate entry is added for an assembly already listed.
                    return hasChanged;
                }

                // No matching entry was found, so a complete new one is built: an identity
                // carrying name, token and a third fixed attribute, plus a redirect carrying both
                // versions.
                var newDependentAssembly = doc.AddSubItem(assemblyBindingNode, StringTable.Lookup(66540));
                var newIdentity = doc.AddSubItem(newDependentAssembly, StringTable.Lookup(130622));
                doc.AddAttribute(newIdentity, StringTable.Lookup(65595), name);
                doc.AddAttribute(newIdentity, StringTable.Lookup(65767), publicKeyToken);
                doc.AddAttribute(newIdentity, StringTable.Lookup(130485), StringTable.Lookup(130493));
                var newRedirect = doc.AddSubItem(newDependentAssembly, StringTable.Lookup(130606));
                doc.AddAttribute(newRedirect, StringTable.Lookup(66340), oldVersion);
                doc.AddAttribute(newRedirect, StringTable.Lookup(66345), newVersion);
                hasChanged = true;
            }
            catch
            {
            }
            return hasChanged;
        }

        /// <summary>
        /// Checks for the assembly with one formatted XPath query built from name. If none is
        /// found, it adds a new binding element under the runtime node rather than reusing an
        /// existing one, and fills in the identity and redirect.
        /// </summary>
        private static bool AddDevExpressBindingRedirect(XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion)
        {
            var hasChanged = false;
            try
            {
                var runtimeNode = doc.SelectSingleNode(StringTable.Lookup(128067));
                if (runtimeNode == null)
                {
                    var configurationNode = doc.SelectSingleNode(StringTable.Lookup(128046));
                    runtimeNode = doc.AddSubItem(configurationNode, StringTable.Lookup(128002));
                }

                var nsManager = new XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace(StringTable.Lookup(128010), StringTable.Lookup(128023));

                if (doc.SelectSingleNode(String.Format(StringTable.Lookup(128243), name), nsManager) == null)
                {
                    var assemblyBindingNode = doc.AddSubItem(runtimeNode, StringTable.Lookup(128185));
                    doc.AddAttribute(assemblyBindingNode, StringTable.Lookup(129015), StringTable.Lookup(128023));

                    var dependentAssembly = doc.AddSubItem(assemblyBindingNode, StringTable.Lookup(126853));

                    var assemblyIdentity = doc.AddSubItem(dependentAssembly, StringTable.Lookup(126902));
                    doc.AddAttribute(assemblyIdentity, StringTable.Lookup(128609), name);
                    doc.AddAttribute(assemblyIdentity, StringTable.Lookup(128153), publicKeyToken);
                    doc.AddAttribute(assemblyIdentity, StringTable.Lookup(128137), StringTable.Lookup(128145));

                    var bindingRedirect = doc.AddSubItem(dependentAssembly, StringTable.Lookup(129009));
                    doc.AddAttribute(bindingRedirect, StringTable.Lookup(128909), oldVersion);
                    doc.AddAttribute(bindingRedirect, StringTable.Lookup(126873), newVersion);

                    hasChanged = true;
                }
            }
            catch
            {
            }
            return hasChanged;
        }

        /// <summary>
        /// Add a new section to the config file, provided the parent node used for appending.
        /// </summary>
        /// <param name="configFile">The Web.config file</param>
        /// <param name="parent">The parent node that the new value should be appended to</param>
        /// <param name="section">The new section to add</param>
        /// <param name="innerXml">The entire inner xml of the new section</param>
        public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
        {
            // saved records whether a section was appended, so an unchanged file is not rewritten.
            var saved = false;
            if (File.Exists(configFile))
            {
                try
                {
                    var doc = new XmlDocument();
                    doc.Load(configFile);
                    saved = false;

                    // The existence check joins parent, a separator taken from the string table,
                    // and section into one XPath expression, so calling this twice with the same
                    // arguments appends the section only once.
                    if (doc.SelectSingleNode(parent + StringTable.Lookup(123304) + section) == null)
                    {
                        var node = doc.SelectSingleNode(parent);
                        // The inner XML is turned into a node through the ToXml extension and
                        // appended as the last child of the parent node.
                        node.AppendChild(node.ToXml(innerXml));

                        saved = true;
                    }

                    if (saved)
                        doc.SaveConfig(configFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets the Web.config AppSetting from a named property
        /// </summary>
        /// <param name="configFile">The Web.config file</param>
        public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
        {
            // Returns an empty string when the file is missing, when reading or lookup throws, or
            // when the value found is null or empty. Callers therefore cannot tell an unset value
            // from a failure.
            if (File.Exists(configFile))
            {
                try
                {
                    var doc = new XmlDocument();
                    doc.Load(configFile);
                    var value = doc.SelectSingleNode(section).GetValue(propertyName);
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                }
                catch
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Updates the Google Recaptcha public and private keys of the specified Html file.
        /// </summary>
        /// <param name="htmlFile">The specified Html file.</param>
        /// <param name="puk">The public key.</param>
        /// <param name="prk">The private key.</param>
        public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
        {
            var saved = false;
            if (File.Exists(htmlFile))
            {
                try
                {
                    // HtmlAgilityPack parses the page so the script element can be found and
                    // edited.
                    var hap = new HtmlDocument();
                    hap.Load(htmlFile);
                    // Only the first element with the looked-up tag name whose src exactly equals
                    // the fixed reCAPTCHA script address is used. A page that loads the script
                    // with other query parameters is left unchanged.
                    var sci = hap.DocumentNode.Descendants(StringTable.Lookup(123776)).Where(s => s.Attributes["src"]?.Value == "https://www.google.com/recaptcha/api.js?hl=en").FirstOrDefault();
                    if (sci != null)
                    {
                        // HtmlAgilityPack returns null for a missing attribute, so if either key
                        // attribute is absent the assignment throws and the catch stops the file
                        // from being saved.
                        sci.Attributes[StringTable.Lookup(123480)].Value = puk;
                        sci.Attributes[StringTable.Lookup(123460)].Value = prk;
                        saved = true;
                    }
                    if (saved)
                        hap.Save(htmlFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Looks only at direct children and returns true at the first child whose looked-up
        /// attribute equals name.
        /// </summary>
        private static bool HasAssemblyNamed(XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Attributes[StringTable.Lookup(124677)].Value == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the inner text of the first direct child whose looked-up attribute equals name,
        /// or an empty string when no child matches.
        /// </summary>
        private static string FindCodeBase(XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Attributes[StringTable.Lookup(124865)].Value == name)
                {
                    return child.InnerText;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Updates the DevExpress version numbers.
        /// </summary>
        /// <param name="rootFolder">The root folder of the physical site.</param>
        /// <param name="latestDevExpressVersion">The latest version information.</param>
        public static void UpgradeDevExpressVersion(string rootFolder, string devExpressIdentifier1, string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion)
        {
            // The library folder is rootFolder joined with two path segments from the string
            // table.
            var libFolder = Path.Combine(Path.Combine(rootFolder, StringTable.Lookup(124538)), StringTable.Lookup(119429));
            // The first two identifiers are used to find the installed version; a null result
            // means nothing is upgraded.
            var version = DevExpressUtils.GetVersion(libFolder, devExpressIdentifier1, devExpressIdentifier2);
            if (version != null)
            {
                // Version.Parse throws on a malformed latestDevExpressVersion, and this method has
                // no catch around it. Installed 20.1.3 against latest 20.2.4 triggers Upgrade with
                // the third identifier, while equal or higher installed versions are left alone.
                var newVersion = Version.Parse(latestDevExpressVersion);
                if (version < newVersion)
                    DevExpressUtils.Upgrade(libFolder, version, devExpressIdentifier3, latestDevExpressVersion);
            }
        }
    }
}
