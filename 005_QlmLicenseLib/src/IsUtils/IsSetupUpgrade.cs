/*
 * Edits XML configuration files and an HTML page during a setup upgrade: a document is loaded from
 * a path, changed in place through small helpers that add or overwrite attributes and elements,
 * and written back to the same path only when something changed. The file-based entry points first
 * check the path with FileHelper.kxf and do nothing when that check fails. The private helpers
 * return a bool that says whether they wrote to the document. Many methods wrap their work in try
 * blocks with empty catch clauses, so a failure shows up as "no change" or an empty result instead
 * of an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Returns true only when it wrote the attribute. Either the attribute was missing and a
        /// new one holding version's text was added to node, or the existing value could not be
        /// read as a Version (the ref helper returned false), or the comparison helper held for the
        /// current and requested versions. An existing value that reads fine and fails the
        /// comparison is left alone. Exceptions are swallowed, and because updated is set only
        /// after each write, a failure gives false.
        /// </summary>
        private static bool UpdateVersionAttribute(XmlNode node, string attributeName, Version version)
        {
            Version currentVersion = default;
            bool updated = false;
            try
            {
                XmlAttribute attribute = SingletonHolder076.nec(SingletonHolder075.nea(node), attributeName);
                if (attribute == null)
                {
                    // The attribute is built, given its value and then handed to the node's
                    // attribute collection; updated is set only after all three steps succeed.
                    attribute = SingletonHolder289.nuo(SingletonHolder288.num(node), attributeName);
                    SingletonHolder077.nee(attribute, StringConverter.lal(version));
                    SingletonHolder285.nug(SingletonHolder075.nea(node), attribute);
                    updated = true;
                }
                else if (!SingletonHolder290.nuq(SingletonHolder277.ntq(attribute), ref currentVersion) || SingletonHolder291.nus(currentVersion, version))
                {
                    SingletonHolder077.nee(attribute, StringConverter.lal(version));
                    updated = true;
                }
            }
            catch
            {
            }
            return updated;
        }

        /// <summary>
        /// Same create-or-overwrite pattern as UpdateVersionAttribute, but for a plain string. A
        /// missing attribute is created with value. An existing one is overwritten when the helper
        /// comparison of value against its current text holds. Returns true only when a write
        /// happened, and any exception gives false.
        /// </summary>
        private static bool EnsureAttributeValue(XmlNode node, string attributeName, string value)
        {
            bool updated = false;
            try
            {
                XmlAttribute attribute = SingletonHolder076.nec(SingletonHolder075.nea(node), attributeName);
                if (attribute == null)
                {
                    attribute = SingletonHolder289.nuo(SingletonHolder288.num(node), attributeName);
                    SingletonHolder077.nee(attribute, value);
                    SingletonHolder285.nug(SingletonHolder075.nea(node), attribute);
                    updated = true;
                }
                else if (SingletonHolder292.nuu(value, SingletonHolder277.ntq(attribute)))
                {
                    SingletonHolder077.nee(attribute, value);
                    updated = true;
                }
            }
            catch
            {
            }
            return updated;
        }

        /// <summary>
        /// Neither call takes a node, so the returned attribute is not on any element yet;
        /// attaching it is left to the caller.
        /// </summary>
        private static XmlAttribute CreateAttributeWithValue(XmlDocument document, string attributeName, string value)
        {
            XmlAttribute attribute = SingletonHolder289.nuo(document, attributeName);
            SingletonHolder077.nee(attribute, value);
            return attribute;
        }

        /// <summary>
        /// Applies three fixed entries, each described by four resource strings, to the config file
        /// and saves the file once if any of them reports a change. When the path check fails, it
        /// returns false without reading or writing anything.
        /// </summary>
        public static bool AddRuntimeDependencies(string configFile)
        {
            bool changed = false;
            if (FileHelper.kxf(configFile))
            {
                XmlDocument document = XmlDocumentFactory.mwd();
                SingletonHolder058.ncs(document, configFile);
                // The non-short-circuit | makes all three calls run. With ||, a true from the
                // first call would skip the other two entries.
                changed = SingletonHolder293.nuw(document, ResourceStrings.kol(8481), ResourceStrings.kol(8405), ResourceStrings.kol(8222), ResourceStrings.kol(9194))
                    | SingletonHolder293.nuw(document, ResourceStrings.kol(9133), ResourceStrings.kol(9149), ResourceStrings.kol(9036), ResourceStrings.kol(9075))
                    | SingletonHolder293.nuw(document, ResourceStrings.kol(9016), ResourceStrings.kol(8918), ResourceStrings.kol(8937), ResourceStrings.kol(8953));
                if (changed)
                {
                    // Saving only on change leaves the file untouched when all three entries were
                    // already in place.
                    SingletonHolder049.nca(document, configFile);
                }
            }
            return changed;
        }

        /// <summary>
        /// Ensures one dependentAssembly entry for assemblyName and publicKeyToken, with a
        /// bindingRedirect from oldVersion to newVersion. The first child whose identity name and
        /// token both match settles the call: its redirect is rewritten when the helper comparison
        /// flags either version, and the method returns there. Only when no child matches is a
        /// complete new entry appended. Exceptions are swallowed and give false.
        /// </summary>
        private static bool UpdateAssemblyBindings(XmlDocument document, string assemblyName, string publicKeyToken, string oldVersion, string newVersion)
        {
            bool updated = false;
            try
            {
                // When no runtime node is found, one is created under the configuration node so
                // the binding section always has a parent.
                XmlNode runtime = SingletonHolder045.nbs(document, ResourceStrings.kol(8856));
                if (runtime == null)
                {
                    XmlNode configuration = SingletonHolder045.nbs(document, ResourceStrings.kol(16333));
                    runtime = SingletonHolder051.nce(document, configuration, ResourceStrings.kol(16380));
                }
                // The prefix registered on this manager is what lets the XPath lookup for
                // assemblyBinding reach a namespaced element.
                XmlNamespaceManager namespaceManager = SingletonHolder295.nva(SingletonHolder294.nuy(document));
                SingletonHolder296.nvc(namespaceManager, ResourceStrings.kol(16192), ResourceStrings.kol(16197));
                XmlNode assemblyBinding = SingletonHolder297.nve(runtime, ResourceStrings.kol(16303), namespaceManager);
                if (assemblyBinding == null)
                {
                    // A newly made assemblyBinding gets an attribute whose value is the same
                    // resource string (16197) that was registered as the namespace above.
                    assemblyBinding = SingletonHolder051.nce(document, runtime, ResourceStrings.kol(16228));
                    SingletonHolder052.ncg(document, assemblyBinding, ResourceStrings.kol(16133), ResourceStrings.kol(16197));
                }

                // The local-name() test matches children whatever their namespace, which a plain
                // element name in the path would not.
                IEnumerator enumerator = SingletonHolder041.nbk(assemblyBinding.SelectNodes("*[local-name()='" + ResourceStrings.kol(16153) + "']"));
                try
                {
                    while (EnumeratorMoveNext.mud(enumerator))
                    {
                        XmlNode dependentAssembly = (XmlNode)EnumeratorCurrent.mtr(enumerator);
                        XmlNode identity = dependentAssembly.SelectSingleNode("*[local-name()='" + ResourceStrings.kol(16190) + "']");
                        if (identity == null)
                        {
                            // An entry without an identity child cannot be matched, so it is
                            // skipped and the search goes on.
                            continue;
                        }

                        XmlAttribute nameAttribute = SingletonHolder076.nec(SingletonHolder075.nea(identity), ResourceStrings.kol(16099));
                        string name = nameAttribute == null ? null : SingletonHolder277.ntq(nameAttribute);
                        // A missing name attribute yields null, and that null is passed to
                        // StringMatcher.mfa as it is.
                        if (!global::StringMatcher.mfa(name, assemblyName))
                        {
                            continue;
                        }

                        XmlAttribute tokenAttribute = SingletonHolder076.nec(SingletonHolder075.nea(identity), ResourceStrings.kol(16102));
                        string token = tokenAttribute == null ? null : SingletonHolder277.ntq(tokenAttribute);
                        if (!global::StringMatcher.mfa(token, publicKeyToken))
                        {
                            continue;
                        }

                        XmlNode bindingRedirect = dependentAssembly.SelectSingleNode("*[local-name()='" + ResourceStrings.kol(16119) + "']");
                        if (bindingRedirect != null)
                        {
                            // Both values are read before any write, so the comparison sees the
                            // existing redirect.
                            string currentOldVersion = SingletonHolder277.ntq(SingletonHolder076.nec(SingletonHolder075.nea(bindingRedirect), ResourceStrings.kol(16025)));
                            string currentNewVersion = SingletonHolder277.ntq(SingletonHolder076.nec(SingletonHolder075.nea(bindingRedirect), ResourceStrings.kol(16034)));
                            if (SingletonHolder292.nuu(currentOldVersion, oldVersion) || SingletonHolder292.nuu(currentNewVersion, newVersion))
                            {
                                SingletonHolder077.nee(SingletonHolder076.nec(SingletonHolder075.nea(bindingRedirect), ResourceStrings.kol(16025)), oldVersion);
                                SingletonHolder077.nee(SingletonHolder076.nec(SingletonHolder075.nea(bindingRedirect), ResourceStrings.kol(16034)), newVersion);
                                updated = true;
                            }
                        }
                        // Reached for the first matching entry whether or not its redirect
                        // changed, and it skips the append below so no second entry is made. A
                        // matching entry with no bindingRedirect returns false and gets none.
                        return updated;
                    }
                }
                finally
                {
                    // The enumerator is disposed if it supports IDisposable, both on the early
                    // return and when the loop ends normally.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        DisposeHelper.lpw(disposable);
                    }
                }

                // Reached only when no existing entry matched. Builds a dependentAssembly with an
                // identity (name, token and a fixed third attribute) and a bindingRedirect holding
                // both versions.
                XmlNode newDependentAssembly = SingletonHolder051.nce(document, assemblyBinding, ResourceStrings.kol(16047));
                XmlNode newIdentity = SingletonHolder051.nce(document, newDependentAssembly, ResourceStrings.kol(14547));
                SingletonHolder052.ncg(document, newIdentity, ResourceStrings.kol(16099), assemblyName);
                SingletonHolder052.ncg(document, newIdentity, ResourceStrings.kol(16102), publicKeyToken);
                SingletonHolder052.ncg(document, newIdentity, ResourceStrings.kol(15948), ResourceStrings.kol(14823));
                XmlNode newBindingRedirect = SingletonHolder051.nce(document, newDependentAssembly, ResourceStrings.kol(14616));
                SingletonHolder052.ncg(document, newBindingRedirect, ResourceStrings.kol(16025), oldVersion);
                SingletonHolder052.ncg(document, newBindingRedirect, ResourceStrings.kol(16034), newVersion);
                updated = true;
            }
            catch
            {
            }
            return updated;
        }

        /// <summary>
        /// Adds a binding entry only when the lookup below finds nothing. Unlike
        /// UpdateAssemblyBindings, it always creates a new assemblyBinding under runtime instead of
        /// reusing one, and it never edits an existing redirect. Returns true only when the entry
        /// was added.
        /// </summary>
        private static bool AddAssemblyBinding(XmlDocument document, string assemblyName, string publicKeyToken, string oldVersion, string newVersion)
        {
            bool added = false;
            try
            {
                XmlNode runtime = SingletonHolder045.nbs(document, ResourceStrings.kol(14943));
                if (runtime == null)
                {
                    XmlNode configuration = SingletonHolder045.nbs(document, ResourceStrings.kol(13803));
                    runtime = SingletonHolder051.nce(document, configuration, ResourceStrings.kol(13816));
                }
                XmlNamespaceManager namespaceManager = SingletonHolder295.nva(SingletonHolder294.nuy(document));
                SingletonHolder296.nvc(namespaceManager, ResourceStrings.kol(13530), ResourceStrings.kol(13471));
                // The query comes from formatting resource string 13502 with assemblyName alone,
                // so publicKeyToken and the versions play no part in deciding whether to add.
                if (SingletonHolder297.nve(document, MessageFormatter2.kxh(ResourceStrings.kol(13502), assemblyName), namespaceManager) == null)
                {
                    XmlNode assemblyBinding = SingletonHolder051.nce(document, runtime, ResourceStrings.kol(13411));
                    SingletonHolder052.ncg(document, assemblyBinding, ResourceStrings.kol(14249), ResourceStrings.kol(13471));
                    XmlNode dependentAssembly = SingletonHolder051.nce(document, assemblyBinding, ResourceStrings.kol(14218));
                    XmlNode identity = SingletonHolder051.nce(document, dependentAssembly, ResourceStrings.kol(14255));
                    SingletonHolder052.ncg(document, identity, ResourceStrings.kol(14215), assemblyName);
                    SingletonHolder052.ncg(document, identity, ResourceStrings.kol(13427), publicKeyToken);
                    SingletonHolder052.ncg(document, identity, ResourceStrings.kol(14274), ResourceStrings.kol(14335));
                    XmlNode bindingRedirect = SingletonHolder051.nce(document, dependentAssembly, ResourceStrings.kol(14165));
                    SingletonHolder052.ncg(document, bindingRedirect, ResourceStrings.kol(14152), oldVersion);
                    SingletonHolder052.ncg(document, bindingRedirect, ResourceStrings.kol(14236), newVersion);
                    added = true;
                }
            }
            catch
            {
            }
            return added;
        }

        /// <summary>
        /// Appends innerXml under parent when nothing is found at the path built from parent, a
        /// separator resource string and section. Saving is the last step, so an exception at any
        /// earlier point lands in the empty catch and leaves the file unchanged.
        /// </summary>
        public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
        {
            if (FileHelper.kxf(configFile))
            {
                try
                {
                    XmlDocument document = XmlDocumentFactory.mwd();
                    SingletonHolder058.ncs(document, configFile);
                    bool changed = false;
                    if (SingletonHolder045.nbs(document, MessageFormatter.mro(parent, ResourceStrings.kol(14045), section)) == null)
                    {
                        XmlNode parentNode = SingletonHolder045.nbs(document, parent);
                        // The value written back is what is read from parentNode with innerXml
                        // concatenated after it, so the new section follows the existing content.
                        SingletonHolder088.nfb(parentNode, StringConcatenator.lxc(SingletonHolder092.nfj(parentNode), innerXml));
                        changed = true;
                    }
                    if (changed)
                    {
                        SingletonHolder049.nca(document, configFile);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns string.Empty when the path check fails, when the value fails the
        /// StringChecks.lny test, or when any step throws, so callers cannot tell a missing file
        /// from a missing setting.
        /// </summary>
        public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
        {
            if (FileHelper.kxf(configFile))
            {
                try
                {
                    XmlDocument document = XmlDocumentFactory.mwd();
                    SingletonHolder058.ncs(document, configFile);
                    string value = SingletonHolder298.nvg(SingletonHolder045.nbs(document, section), propertyName);
                    if (!StringChecks.lny(value))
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
        /// Writes puk and prk into two attributes of the first HTML node that is in the
        /// resource-string selection and also passes HtmlNodeFilter.Instance.MatchesNode. The file
        /// is rewritten only when such a node exists, and exceptions are swallowed.
        /// </summary>
        public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
        {
            if (FileHelper.kxf(htmlFile))
            {
                try
                {
                    HtmlDocument document = SingletonHolder299.nvi();
                    SingletonHolder300.nvk(document, htmlFile);
                    IEnumerable<HtmlNode> nodes = SingletonHolder302.nvo(SingletonHolder301.nvm(document), ResourceStrings.kol(13977));
                    // FirstOrDefault gives null when no node passes the filter, and only the first
                    // passing node is edited even if several pass.
                    HtmlNode node = nodes.Where(HtmlNodeFilter.Instance.MatchesNode).FirstOrDefault();
                    bool updated = false;
                    if (node != null)
                    {
                        SingletonHolder305.nvu(SingletonHolder304.nvs(SingletonHolder303.nvq(node), ResourceStrings.kol(13997)), puk);
                        SingletonHolder305.nvu(SingletonHolder304.nvs(SingletonHolder303.nvq(node), ResourceStrings.kol(14007)), prk);
                        updated = true;
                    }
                    if (updated)
                    {
                        SingletonHolder306.nvw(document, htmlFile);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns true at the first child whose attribute named by resource string 12799 matches
        /// key through StringMatcher.mfa. Returns false when no child matches or the node has no
        /// children.
        /// </summary>
        private static bool HasMatchingChild(XmlNode node, string key)
        {
            IEnumerator enumerator = SingletonHolder041.nbk(SingletonHolder059.ncu(node));
            try
            {
                while (EnumeratorMoveNext.mud(enumerator))
                {
                    XmlNode child = (XmlNode)EnumeratorCurrent.mtr(enumerator);
                    if (global::StringMatcher.mfa(SingletonHolder277.ntq(SingletonHolder076.nec(SingletonHolder075.nea(child), ResourceStrings.kol(12799))), key))
                    {
                        return true;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    DisposeHelper.lpw(disposable);
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as HasMatchingChild, but the attribute name comes from resource string 12726
        /// and it returns what SingletonHolder276.nto yields for the first match. string.Empty
        /// stands for no match, so a match with empty text looks the same.
        /// </summary>
        private static string GetMatchingChildText(XmlNode node, string key)
        {
            IEnumerator enumerator = SingletonHolder041.nbk(SingletonHolder059.ncu(node));
            try
            {
                while (EnumeratorMoveNext.mud(enumerator))
                {
                    XmlNode child = (XmlNode)EnumeratorCurrent.mtr(enumerator);
                    if (global::StringMatcher.mfa(SingletonHolder277.ntq(SingletonHolder076.nec(SingletonHolder075.nea(child), ResourceStrings.kol(12726))), key))
                    {
                        return SingletonHolder276.nto(child);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    DisposeHelper.lpw(disposable);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the current version from rootFolder joined with two resource-string segments. The
        /// upgrade helper is called only when the null check on that version passes and the
        /// comparison helper holds for current against latest. There is no try/catch here, so
        /// exceptions from these helpers reach the caller.
        /// </summary>
        public static void UpgradeDevExpressVersion(string rootFolder, string devExpressIdentifier1, string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion)
        {
            string folder = PathCombiner.miq(PathCombiner.miq(rootFolder, ResourceStrings.kol(12624)), ResourceStrings.kol(12597));
            Version currentVersion = SingletonHolder307.nvy(folder, devExpressIdentifier1, devExpressIdentifier2);
            if (SingletonHolder308.nwa(currentVersion, null))
            {
                Version latestVersion = SingletonHolder280.ntw(latestDevExpressVersion);
                if (SingletonHolder291.nus(currentVersion, latestVersion))
                {
                    // The helper receives latestDevExpressVersion as the original string, not the
                    // parsed latestVersion.
                    SingletonHolder309.nwc(folder, currentVersion, devExpressIdentifier3, latestDevExpressVersion);
                }
            }
        }
    }
}
