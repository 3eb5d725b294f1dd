namespace IsUtils
{
    using System;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Sets a version attribute when it is missing, unreadable or older than the specified version.
        /// </summary>
        /// <param name="node">The node holding the attribute.</param>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="version">The version to write.</param>
        /// <returns><see langword="true"/> if the attribute was changed.</returns>
        private static bool UpdateVersionAttribute(System.Xml.XmlNode node, string attributeName, Version version)
        {
            bool updated = false;
            // Any exception leaves the result false, even if the attribute was already appended or
            // changed. The caller may therefore see false for a modified node.
            try
            {
                System.Xml.XmlAttribute attribute = node.Attributes[attributeName];
                if (attribute == null)
                {
                    attribute = node.OwnerDocument.CreateAttribute(attributeName);
                    attribute.Value = version.ToString();
                    node.Attributes.Append(attribute);
                    updated = true;
                }
                else
                {
                    Version currentVersion;
                    // A value that does not parse is overwritten, as is an older one. For example,
                    // "1.2" becomes "2.0" when version is 2.0, while "3.0" or "2.0" is kept.
                    if (!Version.TryParse(attribute.Value, out currentVersion) || currentVersion < version)
                    {
                        attribute.Value = version.ToString();
                        updated = true;
                    }
                }
            }
            catch
            {
            }

            return updated;
        }

        /// <summary>
        /// Sets an attribute when it is missing or holds a different value.
        /// </summary>
        /// <param name="node">The node holding the attribute.</param>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="value">The value to write.</param>
        /// <returns><see langword="true"/> if the attribute was changed.</returns>
        private static bool UpdateStringAttribute(System.Xml.XmlNode node, string attributeName, string value)
        {
            bool updated = false;
            try
            {
                System.Xml.XmlAttribute attribute = node.Attributes[attributeName];
                if (attribute == null)
                {
                    attribute = node.OwnerDocument.CreateAttribute(attributeName);
                    attribute.Value = value;
                    node.Attributes.Append(attribute);
                    updated = true;
                }
                else if (value != attribute.Value)
                {
                    // The comparison is ordinal, so a value differing only in case is rewritten
                    // and reported as changed.
                    attribute.Value = value;
                    updated = true;
                }
            }
            catch
            {
            }

            return updated;
        }

        /// <summary>
        /// Creates an attribute holding the specified value.
        /// </summary>
        /// <param name="document">The owner document.</param>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        /// <returns>The new attribute.</returns>
        private static System.Xml.XmlAttribute CreateAttributeWithValue(System.Xml.XmlDocument document, string attributeName, string value)
        {
            // The attribute is created but not attached; the caller must add it to a node's
            // attribute collection.
            System.Xml.XmlAttribute attribute = document.CreateAttribute(attributeName);
            attribute.Value = value;
            return attribute;
        }

        public static bool AddRuntimeDependencies(string configFile)
        {
            var myVersion = false;

            // A missing file yields false and is not created.
            if (System.IO.File.Exists(configFile))
            {
                System.Xml.XmlDocument XmlNode = new System.Xml.XmlDocument();
                XmlNode.Load(configFile);
                // The single | operators are deliberate: every AddRuntimeDependency call runs even
                // after an earlier one returns true, so all three dependencies are checked on each
                // pass. Short-circuit || would skip the later ones.
                var AddedVersion = myVersion | RuntimeDependencyPatcher.AddRuntimeDependency(XmlNode, ResourceStrings.GetMessage(49526),
                        ResourceStrings.GetMessage(49634), ResourceStrings.GetMessage(49678), ResourceStrings.GetMessage(49891))
                    | RuntimeDependencyPatcher.AddRuntimeDependency(XmlNode, ResourceStrings.GetMessage(49915),
                        ResourceStrings.GetMessage(49931), ResourceStrings.GetMessage(49948), ResourceStrings.GetMessage(50098))
                    | RuntimeDependencyPatcher.AddRuntimeDependency(XmlNode, ResourceStrings.GetMessage(52489),
                        ResourceStrings.GetMessage(53116), ResourceStrings.GetMessage(51211), ResourceStrings.GetMessage(51227));
                // The file is saved only when at least one dependency was added or changed, so an
                // unchanged file is left untouched on disk.
                if (AddedVersion)
                {
                    XmlNode.Save(configFile);
                }

                myVersion = AddedVersion;
            }

            return myVersion;
        }

        /// <summary>
        /// Changes an existing dependent assembly's binding redirect version numbers, or adds the dependent assembly when none matches.
        /// </summary>
        /// <param name="XmlNode">The configuration XML Document.</param>
        /// <param name="AttributeName">The assembly identity name to search for.</param>
        /// <param name="attributeValue">The assembly identity public key token to search for.</param>
        /// <param name="OldVersion">The old version attribute value.</param>
        /// <param name="NewVersion">The new version attribute value.</param>
        /// <returns><see langword="true"/> the bindings were changed or added.</returns>
        private static bool UpdateDependentAssemblyBindings(System.Xml.XmlDocument XmlNode, string AttributeName, string attributeValue,
            string OldVersion, string NewVersion)
        {
            var hasLoaded = false;

            try
            {
                System.Xml.XmlNode LocalNode = XmlNode.SelectSingleNode(ResourceStrings.GetMessage(51319));

                // When the first lookup finds nothing, a new child is created under the node found
                // by the second lookup. If that node is also missing, the call fails into the
                // catch.
                if (LocalNode == null)
                {
                    var fileNode = XmlNode.SelectSingleNode(ResourceStrings.GetMessage(51377));

                    LocalNode = ChildElementCreator.AddChildElement(XmlNode, fileNode, ResourceStrings.GetMessage(63076));
                }

                System.Xml.XmlNamespaceManager v = new System.Xml.XmlNamespaceManager(XmlNode.NameTable);
                // The registered prefix lets the following XPath lookups match elements in that
                // namespace. The same URI string is written onto any binding element created
                // below.
                v.AddNamespace(ResourceStrings.GetMessage(63139), ResourceStrings.GetMessage(63142));

                System.Xml.XmlNode assemblyBindings = LocalNode.SelectSingleNode(ResourceStrings.GetMessage(63175), v);
                if (assemblyBindings == null)
                {
                    assemblyBindings = ChildElementCreator.AddChildElement(XmlNode, LocalNode, ResourceStrings.GetMessage(63210));
                    ElementAttributeSetter.SetAttribute(XmlNode, assemblyBindings, ResourceStrings.GetMessage(63230), ResourceStrings.GetMessage(63142));
                }

                foreach (System.Xml.XmlNode node in assemblyBindings.SelectNodes(ResourceStrings.GetMessage(63261)))
                {
                    System.Xml.XmlNode dependentNode = node.SelectSingleNode(ResourceStrings.GetMessage(63310));
                    if (dependentNode != null)
                    {
                        System.Xml.XmlAttribute attrName = dependentNode.Attributes[ResourceStrings.GetMessage(61605)];

                        // if its name attribute was found
                        string name3 = (attrName == null)
                            ? null
                            : attrName.Value;

                        // A plain string comparison, so it is ordinal and case-sensitive. An entry
                        // with no name attribute matches only when AttributeName is null.
                        if (name3 == AttributeName)
                        {
                            System.Xml.XmlAttribute attrPublicKeyToken = dependentNode.Attributes[ResourceStrings.GetMessage(62236)];

                            string publicKeyToken = (attrPublicKeyToken == null)
                                ? null
                                : attrPublicKeyToken.Value;

                            // The token must match exactly as well. The same name with a different
                            // token falls through and gets its own new entry.
                            if (publicKeyToken == attributeValue)
                            {
                                // retrieve the bindingRedirect node
                                System.Xml.XmlNode nodeRedirect = node.SelectSingleNode(ResourceStrings.GetMessage(62275));
                                if (nodeRedirect != null)
                                {
                                    // and finally set the old and new version binding...
                                    if (nodeRedirect.Attributes[ResourceStrings.GetMessage(62326)].Value != OldVersion
                                        || nodeRedirect.Attributes[ResourceStrings.GetMessage(62434)].Value != NewVersion)
                                    {
                                        // Both version attributes are rewritten together whenever
                                        // either differs. A redirect node missing one of them
                                        // throws, the catch swallows it, and the method returns
                                        // false.
                                        nodeRedirect.Attributes[ResourceStrings.GetMessage(62326)].Value = OldVersion;
                                        nodeRedirect.Attributes[ResourceStrings.GetMessage(62434)].Value = NewVersion;
                                        hasLoaded = true;
                                    }
                                }

                                // The search stops at the first dependent assembly matching both
                                // name and token, and later duplicates are left alone. If that
                                // match has no redirect node, nothing is added and the result is
                                // false.
                                return hasLoaded;
                            }
                        }
                    }
                }

                // Reached only when no existing dependent assembly matched both name and public
                // key token, so a complete new entry with identity and redirect is appended.
                System.Xml.XmlNode newDependentNode = ChildElementCreator.AddChildElement(XmlNode, assemblyBindings, ResourceStrings.GetMessage(64589));
                System.Xml.XmlNode identityNode = ChildElementCreator.AddChildElement(XmlNode, newDependentNode, ResourceStrings.GetMessage(65034));
                ElementAttributeSetter.SetAttribute(XmlNode, identityNode, ResourceStrings.GetMessage(61605), AttributeName);
                ElementAttributeSetter.SetAttribute(XmlNode, identityNode, ResourceStrings.GetMessage(62236), attributeValue);
                ElementAttributeSetter.SetAttribute(XmlNode, identityNode, ResourceStrings.GetMessage(64596), ResourceStrings.GetMessage(64664));
                System.Xml.XmlNode redirectNode = ChildElementCreator.AddChildElement(XmlNode, newDependentNode, ResourceStrings.GetMessage(64656));
                ElementAttributeSetter.SetAttribute(XmlNode, redirectNode, ResourceStrings.GetMessage(62326), OldVersion);
                ElementAttributeSetter.SetAttribute(XmlNode, redirectNode, ResourceStrings.GetMessage(62434), NewVersion);
                hasLoaded = true;
            }
            catch
            {
            }

            return hasLoaded;
        }

        /// <summary>
        /// Adds an assembly binding when none exists yet for the specified assembly.
        /// </summary>
        /// <param name="document">The configuration XML Document.</param>
        /// <param name="assemblyName">The assembly identity name.</param>
        /// <param name="publicKeyToken">The assembly identity public key token.</param>
        /// <param name="oldVersion">The old version attribute value.</param>
        /// <param name="newVersion">The new version attribute value.</param>
        /// <returns><see langword="true"/> the binding was added.</returns>
        private static bool AddAssemblyBinding(System.Xml.XmlDocument document, string assemblyName, string publicKeyToken,
            string oldVersion, string newVersion)
        {
            bool added = false;

            try
            {
                System.Xml.XmlNode runtimeNode = document.SelectSingleNode(ResourceStrings.GetMessage(63628));
                if (runtimeNode == null)
                {
                    System.Xml.XmlNode parentNode = document.SelectSingleNode(ResourceStrings.GetMessage(63665));
                    runtimeNode = ChildElementCreator.AddChildElement(document, parentNode, ResourceStrings.GetMessage(63685));
                }

                System.Xml.XmlNamespaceManager v = new System.Xml.XmlNamespaceManager(document.NameTable);
                v.AddNamespace(ResourceStrings.GetMessage(63746), ResourceStrings.GetMessage(63749));

                // This lookup checks the assembly name only, not the public key token. An existing
                // entry is never updated, even if its versions differ, so repeat runs add nothing.
                if (document.SelectSingleNode(string.Format(ResourceStrings.GetMessage(63782), assemblyName), v) == null)
                {
                    // Each added binding gets its own new binding element under the runtime node
                    // rather than joining an existing one.
                    System.Xml.XmlNode bindingNode = ChildElementCreator.AddChildElement(document, runtimeNode, ResourceStrings.GetMessage(63833));
                    ElementAttributeSetter.SetAttribute(document, bindingNode, ResourceStrings.GetMessage(63960), ResourceStrings.GetMessage(63749));
                    System.Xml.XmlNode dependentNode = ChildElementCreator.AddChildElement(document, bindingNode, ResourceStrings.GetMessage(63914));
                    System.Xml.XmlNode identityNode = ChildElementCreator.AddChildElement(document, dependentNode, ResourceStrings.GetMessage(63865));
                    ElementAttributeSetter.SetAttribute(document, identityNode, ResourceStrings.GetMessage(63877), assemblyName);
                    ElementAttributeSetter.SetAttribute(document, identityNode, ResourceStrings.GetMessage(63927), publicKeyToken);
                    ElementAttributeSetter.SetAttribute(document, identityNode, ResourceStrings.GetMessage(63849), ResourceStrings.GetMessage(63841));
                    System.Xml.XmlNode redirectNode = ChildElementCreator.AddChildElement(document, dependentNode, ResourceStrings.GetMessage(63898));
                    ElementAttributeSetter.SetAttribute(document, redirectNode, ResourceStrings.GetMessage(63932), oldVersion);
                    ElementAttributeSetter.SetAttribute(document, redirectNode, ResourceStrings.GetMessage(63882), newVersion);
                    added = true;
                }
            }
            catch
            {
            }

            return added;
        }

        /// <summary>
        /// Adds a Section to a configFile.
        /// </summary>
        /// <param name="configFile">The specified file.</param>
        /// <param name="parent">The parent node where the section will be added.</param>
        /// <param name="section">The new section to be added.</param>
        /// <param name="innerXml">The section's innerXml value.</param>
        public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
        {
            bool hasLoaded = false;

            // if config file exists...
            if (System.IO.File.Exists(configFile))
            {
                try
                {
                    System.Xml.XmlDocument XmlNode = new System.Xml.XmlDocument();
                    XmlNode.Load(configFile);

                    // The section counts as present when the path formed from parent, a separator
                    // and section already matches a node. Only then is the append skipped.
                    hasLoaded = false;

                    // if the section hasn't already been added...
                    if (XmlNode.SelectSingleNode(parent + ResourceStrings.GetMessage(64409) + section) == null)
                    {
                        // append the section to the parent's inner XML...
                        System.Xml.XmlNode hostNode = XmlNode.SelectSingleNode(parent);
                        // innerXml is appended as text, so it must be a well-formed fragment, or
                        // the setter throws. A parent that does not match leaves hostNode null;
                        // either way the catch swallows the failure and the file is not saved.
                        hostNode.InnerXml = hostNode.InnerXml + innerXml;
                        hasLoaded = true;
                    }

                    // Save the WebConfig file...
                    if (hasLoaded)
                    {
                        // Saving only after an append keeps repeat runs from rewriting an
                        // unchanged file.
                        XmlNode.Save(configFile);
                    }
                }
                catch
                {
                    // suppress exception...
                }
            }
        }

        /// <summary>
        /// Gets an existing WebConfig application-setting value.
        /// </summary>
        /// <param name="configFile">The specified file.</param>
        /// <param name="section">The XPath of the section node.</param>
        /// <param name="propertyName">The name of the setting.</param>
        /// <returns>The application-setting value string.</returns>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
        {
            // if config file exists...
            if (System.IO.File.Exists(configFile))
            {
                try
                {
                    System.Xml.XmlDocument XmlNode = new System.Xml.XmlDocument();
                    XmlNode.Load(configFile);

                    // grab the value from the specified section/propertyName
                    string properValue =
                        GetMatchingChildText(XmlNode.SelectSingleNode(section), propertyName);
                    // A setting that is missing, empty, or in an unreadable file all give the same
                    // empty-string result. Callers cannot tell these cases apart.
                    if (!string.IsNullOrEmpty(properValue))
                    {
                        return properValue;
                    }
                }
                catch
                {
                    // suppress exception...
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Updates the public and private reCAPTCHA keys in an existing file.
        /// </summary>
        /// <param name="htmlFile">The specified file.</param>
        /// <param name="puk">The public key string value.</param>
        /// <param name="prk">The private key string value.</param>
        public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
        {
            bool hasLoaded = false;

            // if config file exists...
            if (System.IO.File.Exists(htmlFile))
            {
                try
                {
                    HtmlAgilityPack.HtmlDocument XmlNode = new HtmlAgilityPack.HtmlDocument();
                    XmlNode.Load(htmlFile);

                    System.Collections.Generic.IEnumerable<HtmlAgilityPack.HtmlNode> nodes =
                        XmlNode.DocumentNode.Descendants(ResourceStrings.GetMessage(58911));

                    // Only the first element that passes HasMatchingAttribute is updated; any
                    // further matches are left unchanged.
                    var nodeRecaptcha = nodes.Where(HasMatchingAttribute).FirstOrDefault();
                    if (nodeRecaptcha != null)
                    {
                        // Both key attributes must already exist on the element. If either is
                        // missing, the assignment fails into the catch and the file is not saved.
                        nodeRecaptcha.Attributes[ResourceStrings.GetMessage(58278)].Value = puk;
                        nodeRecaptcha.Attributes[ResourceStrings.GetMessage(58288)].Value = prk;
                        hasLoaded = true;
                    }

                    // Save the WebConfig file...
                    if (hasLoaded)
                    {
                        // The page is written back only after both keys were set.
                        XmlNode.Save(htmlFile);
                    }
                }
                catch
                {
                    // suppress exception...
                }
            }
        }

        #region Helper Methods

        /// <summary>
        /// Searches the child nodes for one whose key attribute matches the specified value.
        /// </summary>
        /// <param name="xmlNode">The parent node.</param>
        /// <param name="attValue">The attribute value to search for.</param>
        /// <returns><see langword="true"/> if a matching child node exists.</returns>
        private static bool HasMatchingChild(System.Xml.XmlNode xmlNode, string attValue)
        {
            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                // Every child node is expected to carry the key attribute. A child without it, or
                // one with no attributes at all, throws, and the caller's catch decides the
                // outcome.
                var name18 = node.Attributes[ResourceStrings.GetMessage(60550)].Value;

                if (name18 == attValue)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the inner text of the child node whose key attribute matches the specified value.
        /// </summary>
        /// <param name="xmlNode">The parent node.</param>
        /// <param name="attValue">The attribute value to search for.</param>
        /// <returns>The matching node's inner text, or an empty string.</returns>
        private static string GetMatchingChildText(System.Xml.XmlNode xmlNode, string attValue)
        {
            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                if (node.Attributes == null)
                {
                    continue;
                }

                // The same rule applies here: one element child lacking the key attribute ends the
                // search with an exception rather than skipping it.
                var name13 = node.Attributes[ResourceStrings.GetMessage(60560)].Value;
                if (name13 == attValue)
                {
                    // The first matching child wins, and its full inner text is returned,
                    // including text from any nested elements.
                    return node.InnerText;
                }
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Upgrades the DevExpress version in the project properties file.
        /// </summary>
        /// <param name="rootFolder">The root folder.</param>
        /// <param name="devExpressIdentifier1">The first identifier used to read the current version.</param>
        /// <param name="devExpressIdentifier2">The second identifier used to read the current version.</param>
        /// <param name="devExpressIdentifier3">The identifier of the value to update.</param>
        /// <param name="latestDevExpressVersion">The latest version.</param>
        public static void UpgradeDevExpressVersion(string rootFolder, string devExpressIdentifier1,
            string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion)
        {
            // The properties file path is the root folder joined with two fixed segments.
            var path = System.IO.Path.Combine(System.IO.Path.Combine(rootFolder, ResourceStrings.GetMessage(60847)), ResourceStrings.GetMessage(60857));

            // retrieve the current version number
            var v = VersionReader.ReadVersion(path, devExpressIdentifier1, devExpressIdentifier2);
            // A null result means the current version could not be read, and the file is left
            // unchanged.
            if (v != null)
            {
                // only update the file if the current version is older
                var versionValue = Version.Parse(latestDevExpressVersion);
                // The file is updated only when strictly older. For example, 19.1 against 19.2
                // updates, while 19.2 or 20.1 leaves it as is.
                if (v < versionValue)
                {
                    DevExpressUpdater.UpdateVersion(path, v, devExpressIdentifier3, latestDevExpressVersion);
                }
            }
        }
    }
}
