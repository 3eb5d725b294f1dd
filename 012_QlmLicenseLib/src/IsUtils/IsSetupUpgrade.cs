/*
 * Edits XML configuration files and one HTML file in place, and compares a folder's version
 * against a target. The entry points that write (AddRuntimeDependencies, AddSectionToConfig,
 * UpdateRecaptchaKeys) load a file, apply changes through helpers that report whether anything was
 * modified, and save only when a change was reported, so an unchanged file is not rewritten.
 * AddRuntimeDependencies drives EnsureBindingRedirect, which either updates a matching
 * dependentAssembly entry or appends a new one. Element names, XPath expressions and attribute
 * names all come from StringTable.Resolve, and most methods catch every exception and carry on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace IsUtils
{
    // ReSharper disable once UnusedMember.Global
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Sets the attribute only when it is missing, unparsable or older than version, so a newer
        /// value already in the file is kept. Version compares field by field as numbers: an
        /// existing "1.2" against 1.10 is older (2 &lt; 10) and is replaced, while "2.0" against
        /// 1.5 is left alone and false is returned. Exceptions, such as a null node, are caught and
        /// the flag as set so far is returned.
        /// </summary>
        private static bool UpdateVersionAttribute(XmlNode node, string attributeName, Version version)
        {
            var changesMade = false;

            try
            {
                var attribute = node.Attributes[attributeName];

                if (attribute == null)
                {
                    attribute = node.OwnerDocument.CreateAttribute(attributeName);
                    attribute.Value = version.ToString();
                    node.Attributes.Append(attribute);
                    changesMade = true;
                }
                else if (!Version.TryParse(attribute.Value, out var existingVersion) || existingVersion < version)
                {
                    attribute.Value = version.ToString();
                    changesMade = true;
                }
            }
            catch { }

            return changesMade;
        }

        /// <summary>
        /// Unlike UpdateVersionAttribute, any difference causes an overwrite: != is an ordinal,
        /// case-sensitive comparison, so an existing "True" is replaced by "true" and reported as a
        /// change.
        /// </summary>
        private static bool UpdateStringAttribute(XmlNode node, string attributeName, string attributeValue)
        {
            var changesMade = false;

            try
            {
                var attribute = node.Attributes[attributeName];

                if (attribute == null)
                {
                    attribute = node.OwnerDocument.CreateAttribute(attributeName);
                    attribute.Value = attributeValue;
                    node.Attributes.Append(attribute);
                    changesMade = true;
                }
                else if (attributeValue != attribute.Value)
                {
                    attribute.Value = attributeValue;
                    changesMade = true;
                }
            }
            catch { }

            return changesMade;
        }

        /// <summary>
        /// Only creates the attribute; the caller must append it to an element of the same owner
        /// document, as every call site here does.
        /// </summary>
        private static XmlAttribute CreateNamedAttribute(XmlDocument owner, string attributeName, string attributeValue)
        {
            var attribute = owner.CreateAttribute(attributeName);
            attribute.Value = attributeValue;

            return attribute;
        }
        
        /// <summary>
        /// Returns false without touching the disk when configFile is null or empty. Load and Save
        /// sit outside any try block, so a missing or malformed file throws to the caller.
        /// </summary>
        public static bool AddRuntimeDependencies(string configFile)
        {
            var changesMade = false;

            if (!string.IsNullOrEmpty(configFile))
            {
                var config = new XmlDocument();
                config.Load(configFile);

                // The non-short-circuit | runs all three EnsureBindingRedirect calls even after
                // one returns true; with || a change from the first would skip the other two. The
                // combined flag is true if any call changed the document.
                var packageChange =
                      EnsureBindingRedirect(config, StringTable.Resolve(74130), StringTable.Resolve(74198),
                          StringTable.Resolve(74181), StringTable.Resolve(73763)) |
                      EnsureBindingRedirect(config, StringTable.Resolve(73808), StringTable.Resolve(74554),
                          StringTable.Resolve(74532), StringTable.Resolve(74504)) |
                      EnsureBindingRedirect(config, StringTable.Resolve(74503), StringTable.Resolve(74597),
                          StringTable.Resolve(74672), StringTable.Resolve(74661));

                if (packageChange)
                {
                    config.Save(configFile);
                }

                changesMade = packageChange;
            }

            return changesMade;
        }

        /// <summary>
        /// Finds or creates the container nodes, then handles the first dependentAssembly whose
        /// identity matches name and publicKeyToken, both compared case-insensitively under the
        /// current culture. A match ends the method: its redirect attributes are overwritten if
        /// either differs, and if it has no redirect element nothing is added and false is
        /// returned. Only when no entry matches is a new dependentAssembly with identity and
        /// redirect appended.
        /// </summary>
        private static bool EnsureBindingRedirect(XmlDocument config, string name, string publicKeyToken,
            string oldVersion, string newVersion)
        {
            var changesMade = false;

            try
            {
                // A missing runtime node is appended under the node found by a second XPath; if
                // that one is also absent, AppendChild on null throws and the catch returns false.
                var runtime = config.SelectSingleNode(StringTable.Resolve(74733));
                if (runtime == null)
                {
                    var configurationElement = config.SelectSingleNode(StringTable.Resolve(74710));
                    runtime = configurationElement.AppendChild(config.CreateElement(StringTable.Resolve(74299)));
                }

                // XPath queries that pass nsmgr must use this prefix to reach namespaced elements;
                // an unprefixed name in XPath only matches elements with no namespace.
                var nsmgr = new XmlNamespaceManager(config.NameTable);
                nsmgr.AddNamespace(StringTable.Resolve(74285), StringTable.Resolve(74276));

                var assemblyBinding = runtime.SelectSingleNode(StringTable.Resolve(74363), nsmgr);
                if (assemblyBinding == null)
                {
                    // A newly created container gets an attribute whose value is the same resolved
                    // string registered above as the namespace URI.
                    assemblyBinding = runtime.AppendChild(config.CreateElement(StringTable.Resolve(74348)));
                    assemblyBinding.Attributes.Append(
                        CreateNamedAttribute(config, StringTable.Resolve(74430), StringTable.Resolve(74276)));
                }

                foreach (XmlNode dependentAssembly in assemblyBinding.SelectNodes(StringTable.Resolve(74420), nsmgr))
                {
                    var assemblyIdentity = dependentAssembly.SelectSingleNode(StringTable.Resolve(74490), nsmgr);
                    if (assemblyIdentity == null)
                    {
                        continue;
                    }

                    // ?.Value yields null when the identity lacks the attribute;
                    // string.Equals(null, name) is false for a non-null name, so such entries are
                    // skipped.
                    var identityName = assemblyIdentity.Attributes[StringTable.Resolve(74441)]?.Value;
                    if (!string.Equals(identityName, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    var identityToken = assemblyIdentity.Attributes[StringTable.Resolve(74444)]?.Value;
                    if (!string.Equals(identityToken, publicKeyToken, StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    var bindingRedirect = dependentAssembly.SelectSingleNode(StringTable.Resolve(81213), nsmgr);
                    // Both attributes must exist on an existing redirect: if either is missing,
                    // its indexer returns null, .Value throws and the catch returns false. When
                    // only the new-version value differs, both attributes are still rewritten and
                    // true is returned.
                    if (bindingRedirect != null
                        && (bindingRedirect.Attributes[StringTable.Resolve(81171)].Value != oldVersion
                            || bindingRedirect.Attributes[StringTable.Resolve(81160)].Value != newVersion))
                    {
                        bindingRedirect.Attributes[StringTable.Resolve(81171)].Value = oldVersion;
                        bindingRedirect.Attributes[StringTable.Resolve(81160)].Value = newVersion;
                        changesMade = true;
                    }

                    // Returning inside the loop means only the first matching entry is examined;
                    // later entries with the same name and token are left as they are.
                    return changesMade;
                }

                var newDependentAssembly =
                    assemblyBinding.AppendChild(config.CreateElement(StringTable.Resolve(81157)));

                var newIdentity = newDependentAssembly.AppendChild(config.CreateElement(StringTable.Resolve(81227)));
                newIdentity.Attributes.Append(CreateNamedAttribute(config, StringTable.Resolve(74441), name));
                newIdentity.Attributes.Append(CreateNamedAttribute(config, StringTable.Resolve(74444), publicKeyToken));
                // The identity also receives a third attribute with a fixed value from the string
                // table, independent of the arguments.
                newIdentity.Attributes.Append(
                    CreateNamedAttribute(config, StringTable.Resolve(81259), StringTable.Resolve(81251)));

                var newRedirect = newDependentAssembly.AppendChild(config.CreateElement(StringTable.Resolve(81243)));
                newRedirect.Attributes.Append(CreateNamedAttribute(config, StringTable.Resolve(81171), oldVersion));
                newRedirect.Attributes.Append(CreateNamedAttribute(config, StringTable.Resolve(81160), newVersion));

                changesMade = true;
            }
            catch
            {
                // ignored
            }

            return changesMade;
        }

        /// <summary>
        /// Add-only counterpart of EnsureBindingRedirect: it formats name into an XPath and, when
        /// that finds nothing, appends a complete new container holding one dependentAssembly,
        /// identity and redirect. An existing entry is never updated even if its versions differ,
        /// and each call that adds creates its own container rather than reusing one already under
        /// runtime.
        /// </summary>
        private static bool EnsureDependencyEntry(XmlDocument config, string name, string publicKeyToken,
            string oldVersion, string newVersion)
        {
            var changesMade = false;

            try
            {
                var runtime = config.SelectSingleNode(StringTable.Resolve(80912));
                if (runtime == null)
                {
                    var configurationElement = config.SelectSingleNode(StringTable.Resolve(81021));
                    runtime = configurationElement.AppendChild(config.CreateElement(StringTable.Resolve(80982)));
                }

                var nsmgr = new XmlNamespaceManager(config.NameTable);
                nsmgr.AddNamespace(StringTable.Resolve(80963), StringTable.Resolve(81084));

                if (config.SelectSingleNode(string.Format(StringTable.Resolve(81047), name), nsmgr) == null)
                {
                    var assemblyBinding = runtime.AppendChild(config.CreateElement(StringTable.Resolve(81107)));
                    assemblyBinding.Attributes.Append(
                        CreateNamedAttribute(config, StringTable.Resolve(81708), StringTable.Resolve(81084)));

                    var dependentAssembly =
                        assemblyBinding.AppendChild(config.CreateElement(StringTable.Resolve(81791)));

                    var assemblyIdentity =
                        dependentAssembly.AppendChild(config.CreateElement(StringTable.Resolve(81702)));
                    assemblyIdentity.Attributes.Append(CreateNamedAttribute(config, StringTable.Resolve(81773), name));
                    assemblyIdentity.Attributes.Append(
                        CreateNamedAttribute(config, StringTable.Resolve(81091), publicKeyToken));
                    assemblyIdentity.Attributes.Append(
                        CreateNamedAttribute(config, StringTable.Resolve(81724), StringTable.Resolve(81716)));

                    var bindingRedirect =
                        dependentAssembly.AppendChild(config.CreateElement(StringTable.Resolve(81760)));
                    bindingRedirect.Attributes.Append(
                        CreateNamedAttribute(config, StringTable.Resolve(81666), oldVersion));
                    bindingRedirect.Attributes.Append(
                        CreateNamedAttribute(config, StringTable.Resolve(81685), newVersion));

                    changesMade = true;
                }
            }
            catch
            {
                // ignored
            }

            return changesMade;
        }

        /// <summary>
        /// Adds innerXml as raw markup under parent only when the XPath formed by parent, a
        /// separator and section finds nothing, so repeating a call with the same arguments appends
        /// once.
        /// </summary>
        public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
        {
            if (!string.IsNullOrEmpty(configFile))
            {
                try
                {
                    var config = new XmlDocument();
                    config.Load(configFile);

                    var changesMade = false;

                    if (config.SelectSingleNode(string.Concat(parent, StringTable.Resolve(81845), section)) == null)
                    {
                        var parentNode = config.SelectSingleNode(parent);
                        // Assigning InnerXml reparses the parent's existing content plus the
                        // appended text; malformed innerXml, or a parent XPath that matches
                        // nothing, throws and the catch leaves the file unsaved.
                        parentNode.InnerXml = string.Concat(parentNode.InnerXml, innerXml);
                        changesMade = true;
                    }

                    if (changesMade)
                    {
                        config.Save(configFile);
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }
        
        /// <summary>
        /// Returns the inner text of the first child of the section node whose resolved attribute
        /// matches propertyName. An empty string stands for every failure: empty configFile, an
        /// unreadable file, a section XPath that finds nothing (FindChildValue then throws on null
        /// and the catch applies), no matching child, or a match whose text is empty.
        /// </summary>
        public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
        {
            if (!string.IsNullOrEmpty(configFile))
            {
                try
                {
                    var config = new XmlDocument();
                    config.Load(configFile);

                    var setting = FindChildValue(config.SelectSingleNode(section), propertyName);
                    if (!string.IsNullOrEmpty(setting))
                    {
                        return setting;
                    }
                }
                catch
                {
                    // ignored
                }
            }

            return string.Empty;
        }
        
        // ReSharper disable once UnusedMember.Global
        public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
        {
            // Uses HtmlAgilityPack, which parses markup that XmlDocument would reject, and writes
            // puk and prk into two attributes of the first descendant with the resolved name that
            // passes NodeFilter.Default.Matches.
            bool changesMade = false;

            if (!string.IsNullOrEmpty(htmlFile))
            {
                try
                {
                    var htmlDoc = new HtmlDocument();
                    htmlDoc.Load(htmlFile);

                    var recaptchaNode = htmlDoc.DocumentNode.Descendants(StringTable.Resolve(81423))
                        .Where(NodeFilter.Default.Matches)
                        .FirstOrDefault();

                    if (recaptchaNode != null)
                    {
                        recaptchaNode.Attributes[StringTable.Resolve(81526)].Value = puk;
                        recaptchaNode.Attributes[StringTable.Resolve(81516)].Value = prk;
                        // The flag is set whenever a node is found, even if both values were
                        // already equal, so the file is then rewritten.
                        changesMade = true;
                    }

                    if (changesMade)
                    {
                        htmlDoc.Save(htmlFile);
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }
        
        /// <summary>
        /// Precondition: every child must carry the attribute, since there is no null check; a
        /// child without it, or a non-element child whose Attributes is null, makes the lookup
        /// throw to the caller.
        /// </summary>
        private static bool HasChildWithValue(XmlNode assemblyBinding, string name)
        {
            foreach (XmlNode binding in assemblyBinding.ChildNodes)
            {
                if (string.Equals(binding.Attributes[StringTable.Resolve(81567)].Value, name,
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Children whose Attributes is null, such as text or comment nodes, are skipped; an
        /// element child without the attribute makes the indexer return null and .Value throw to
        /// the caller. The first match wins when keys repeat, and an empty string means no match.
        /// </summary>
        private static string FindChildValue(XmlNode assemblyBinding, string name)
        {
            foreach (XmlNode binding in assemblyBinding.ChildNodes)
            {
                if (binding.Attributes != null && string.Equals(binding.Attributes[StringTable.Resolve(81636)].Value, name,
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    return binding.InnerText;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Joins rootFolder with two fixed segments, reads the folder's current version through
        /// GetDevExpressVersionFromFolder and calls UpgradeDevExpressFolder only when that version
        /// is older. A null current version means nothing is done. There is no exception handling,
        /// so a latestDevExpressVersion that Version.Parse rejects throws to the caller.
        /// </summary>
        public static void UpgradeDevExpressVersion(string rootFolder, 
            string devExpressIdentifier1, string devExpressIdentifier2, 
            string devExpressIdentifier3, string latestDevExpressVersion)
        {
            var devExpressFolder = Path.Combine(Path.Combine(rootFolder, StringTable.Resolve(81623)),
                StringTable.Resolve(81613));
            var currentDevExpressVersion = 
                devExpressFolder.GetDevExpressVersionFromFolder(devExpressIdentifier1, devExpressIdentifier2);

            if (currentDevExpressVersion != null)
            {
                var latestVersion = Version.Parse(latestDevExpressVersion);
                // Example: current 21.1.5 against latest "21.2.3" upgrades, while an equal or
                // newer current version is left alone. The target is passed on as the original
                // string, not the parsed Version.
                if (currentDevExpressVersion < latestVersion)
                {
                    devExpressFolder.UpgradeDevExpressFolder(currentDevExpressVersion, devExpressIdentifier3, 
                        latestDevExpressVersion);
                }
            }
        }
    }
}
