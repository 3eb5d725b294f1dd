/*
 * Reads, upgrades and migrates the configuration files of a set of installed web applications, and
 * creates or removes IIS application pools and applications through the command-line tool at
 * AppCmdPath. The XML helpers load a web.config into an XmlDocument, look nodes up by XPath
 * strings taken from StringResources.GetString, and append whatever is missing. Each upgrade saves
 * the file only when an updated flag has been raised along the way. The migration methods copy
 * web.config values into an appsettings JSON file through the SetJsonValue overloads, then set a
 * flag in that JSON so that a later run stops before changing anything. The IIS methods run the
 * tool through RunAppCmd and read its text output line by line to decide what already exists. The
 * class keeps no state between calls apart from the AppCmdPath computed once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
    public class IsSetupUpgrade
    {
        /// <summary>
        /// Resolved once, when the type is initialised, from the Windows system folder plus a
        /// resource file name. Every public IIS method checks File.Exists on this path before it
        /// runs a command. CreateParentApplications relies on its caller, CreateIISApplication,
        /// having made that check already.
        /// </summary>
        private static readonly string AppCmdPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), StringResources.GetString(143047));

        #region Public functions
        /// <summary>
        /// Reads two keys and a connection string from a web.config by three fixed XPath queries.
        /// It returns true only when all three are non-empty. Every path through the method leaves
        /// message filled, with the secret values masked.
        /// </summary>
        public static bool ExtractQlmSettingsFromWebConfig(string webConfigPath, out string  communicationEncryptionKey, out string adminEncryptionKey, out string  connectionString, out string message)
        {
            // Starts false, so a missing file falls through to the final return with false and
            // only the message set.
            bool rc = false;
            // Every out value is set to empty before anything else, so each one is defined on
            // every return path, including after an exception.
            communicationEncryptionKey = String.Empty;
            adminEncryptionKey = String.Empty;
            connectionString = String.Empty;
            message = String.Empty;

            try
            {
                // A missing file is reported through message rather than thrown. The out values
                // stay empty.
                if (!File.Exists(webConfigPath))
                {
                    message = String.Concat(StringResources.GetString(59660), webConfigPath);
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // Load throws on XML that is not well formed. The catch below turns that into
                    // the message, and the method returns false.
                    doc.Load(webConfigPath);

                    XmlNode node = doc.SelectSingleNode(StringResources.GetString(60363));
                    if (node != null)
                    {
                        // InnerText joins the text of every descendant, so an element with nested
                        // children yields all of their text run together.
                        communicationEncryptionKey = node.InnerText;
                    }

                    XmlNode adminKeyNode = doc.SelectSingleNode(StringResources.GetString(60203));
                    if (adminKeyNode != null)
                    {
                        adminEncryptionKey = adminKeyNode.InnerText;
                    }

                    XmlNode connectionStringNode = doc.SelectSingleNode(StringResources.GetString(60081));
                    if (connectionStringNode != null)
                    {
                        // The connection string is read through Value, unlike the keys above.
                        // Value holds text only for attribute and text-like nodes. For an element
                        // it is null, and the IsNullOrEmpty check below treats null like a missing
                        // value.
                        connectionString = connectionStringNode.Value;
                    }

                    // The message lists the path and each value through MaskSecret. A missing
                    // value stays blank in the message, while a found one shows as asterisks, so a
                    // reader can see which setting was absent without seeing any secret.
                    message = String.Concat(new string[] { StringResources.GetString(59936), webConfigPath, StringResources.GetString(58864), MaskSecret(communicationEncryptionKey), StringResources.GetString(58859), MaskSecret(adminEncryptionKey), StringResources.GetString(58800), MaskSecret(connectionString) });
                    // All three must be present. For example, if both keys are found but the
                    // connection string is not, the result is false, yet the two keys are still
                    // handed back through their out parameters.
                    rc = ((String.IsNullOrEmpty(communicationEncryptionKey) == false) &&
                          (String.IsNullOrEmpty(adminEncryptionKey) == false) &&
                          (String.IsNullOrEmpty(connectionString) == false));
                }
            }
            catch (Exception e)
            {
                // Any failure in file access or XPath evaluation ends here. Out values read before
                // the exception keep what was read, and rc is forced to false.
                message = String.Concat(StringResources.GetString(58695), e.Message);
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Extracts key properties from customer specific site web.config
        /// </summary>
        /// <param name="webConfigPath">the web.config to read from</param>
        /// <param name="applicationName">the application name</param>
        /// <param name="communicationEncryptionKey">output: the communication key</param>
        /// <param name="adminEncryptionKey">output: the admin key</param>
        /// <param name="connectionString">output: the connection string</param>
        /// <param name="webServiceUrl">output: the web service URL</param>
        /// <param name="message">output: status message</param>
        /// <returns>True if file was read successfully and all settings found</returns>
        public static bool ExtractQlmSettingsFromCustomerSiteWebConfig(string webConfigPath, string applicationName, out string communicationEncryptionKey, out string adminEncryptionKey, out string connectionString, out string webServiceUrl, out string message)
        {
            // Same contract as ExtractQlmSettingsFromWebConfig, but the lookups are scoped to one
            // named application. The web service URL is a fourth required value.
            bool rc = false;
            communicationEncryptionKey = String.Empty;
            adminEncryptionKey = String.Empty;
            connectionString = String.Empty;
            webServiceUrl = String.Empty;
            message = String.Empty;

            try
            {
                // A missing file gives false and a message that names the path. No exception is
                // raised.
                if (!File.Exists(webConfigPath))
                {
                    message = String.Concat(StringResources.GetString(58600), webConfigPath);
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webConfigPath);

                    // The XPath is built by splicing applicationName between two resource
                    // fragments. The three key lookups share the same prefix and differ only in
                    // the suffix, so all three come from that application's section. The name is
                    // inserted as is, so a quote character in it changes the expression.
                    XmlNode node = doc.SelectSingleNode(String.Concat(StringResources.GetString(58516), applicationName, StringResources.GetString(58555)));
                    if (node != null)
                    {
                        communicationEncryptionKey = node.InnerText;
                    }

                    XmlNode adminNode = doc.SelectSingleNode(String.Concat(StringResources.GetString(58516), applicationName, StringResources.GetString(59284)));
                    if (adminNode != null)
                    {
                        adminEncryptionKey = adminNode.InnerText;
                    }

                    XmlNode webServiceNode = doc.SelectSingleNode(String.Concat(StringResources.GetString(58516), applicationName, StringResources.GetString(59156)));
                    if (webServiceNode != null)
                    {
                        // InnerText is used for the URL as well, so any whitespace around it
                        // inside the element is kept in the result.
                        webServiceUrl = webServiceNode.InnerText;
                    }

                    // The connection string lookup uses its own prefix and suffix around
                    // applicationName, and reads Value, so it expects the query to select an
                    // attribute.
                    XmlNode connectionNode = doc.SelectSingleNode(String.Concat(StringResources.GetString(59102), applicationName, StringResources.GetString(57873)));
                    if (connectionNode != null)
                    {
                        connectionString = connectionNode.Value;
                    }
                    else
                    {
                        // Older version
                        connectionNode = doc.SelectSingleNode(StringResources.GetString(73201));
                        // Fallback query that does not depend on applicationName. It runs only
                        // when the application-specific connection entry is missing.
                        if (connectionNode != null)
                        {
                            connectionString = connectionNode.Value;
                        }
                    }

                    // The web service URL is shown in the message unmasked, while both keys and
                    // the connection string go through MaskSecret.
                    message = String.Concat(new string[] { StringResources.GetString(73015), webConfigPath, StringResources.GetString(72848), MaskSecret(communicationEncryptionKey), StringResources.GetString(72799), MaskSecret(adminEncryptionKey), StringResources.GetString(72774), webServiceUrl, StringResources.GetString(73676), MaskSecret(connectionString) });
                    // All four values must be non-empty for true. ExtractLegacySettings still uses
                    // the URL from a false result, as long as the URL itself was found.
                    rc = (String.IsNullOrEmpty(communicationEncryptionKey) == false) &&
                         (String.IsNullOrEmpty(adminEncryptionKey) == false) &&
                         (String.IsNullOrEmpty(connectionString) == false) &&
                         (String.IsNullOrEmpty(webServiceUrl) == false);
                }
            }
            catch (Exception e)
            {
                // An exception overrides any partial success. Out values already read are kept,
                // but the result is false.
                message = String.Concat(StringResources.GetString(73307), e.Message);
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Extracts required settings from Portal web.config file
        /// </summary>
        /// <param name="webConfigPath">the web.config to read from</param>
        /// <param name="communicationEncryptionKey">output: the communication key</param>
        /// <param name="adminEncryptionKey">output: the admin key</param>
        /// <param name="connectionString">output: the connection string</param>
        /// <param name="webServiceUrl">output: the web service URL</param>
        /// <param name="message">output: status message</param>
        /// <returns>True if file was read successfully and all settings found</returns>
        public static bool ExtractQlmSettingsFromPortalWebConfig(string webConfigPath, out string communicationEncryptionKey, out string adminEncryptionKey, out string connectionString, out string webServiceUrl, out string message)
        {
            // Portal variant: the four lookups use fixed XPath strings with no application name,
            // and every value is read through Value rather than InnerText.
            bool rc = false;
            communicationEncryptionKey = String.Empty;
            adminEncryptionKey = String.Empty;
            connectionString = String.Empty;
            webServiceUrl = String.Empty;
            message = String.Empty;

            try
            {
                // A missing file is reported only through message, and the result stays false.
                if (!File.Exists(webConfigPath))
                {
                    message = String.Concat(StringResources.GetString(71959), webConfigPath);
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webConfigPath);

                    XmlNode node = doc.SelectSingleNode(StringResources.GetString(71751));
                    if (node != null)
                    {
                        // Value is non-null only for attribute-like nodes, so each of these four
                        // queries must select an attribute for its value to be found.
                        communicationEncryptionKey = node.Value;
                    }

                    XmlNode adminKeyNode = doc.SelectSingleNode(StringResources.GetString(71170));
                    if (adminKeyNode != null)
                    {
                        adminEncryptionKey = adminKeyNode.Value;
                    }

                    XmlNode webServiceNode = doc.SelectSingleNode(StringResources.GetString(70102));
                    if (webServiceNode != null)
                    {
                        webServiceUrl = webServiceNode.Value;
                    }

                    XmlNode connectionStringNode = doc.SelectSingleNode(StringResources.GetString(70044));
                    if (connectionStringNode != null)
                    {
                        connectionString = connectionStringNode.Value;
                    }

                    // Builds the message with the path, both keys masked, the URL in clear text
                    // and the connection string masked.
                    message = String.Concat(new string[] { StringResources.GetString(70005), webConfigPath, StringResources.GetString(69918), MaskSecret(communicationEncryptionKey), StringResources.GetString(69897), MaskSecret(adminEncryptionKey), StringResources.GetString(69893), webServiceUrl, StringResources.GetString(69933), MaskSecret(connectionString) });
                    // True requires all four values. An exception from Load or SelectSingleNode
                    // lands in the catch and forces false.
                    rc = ((String.IsNullOrEmpty(communicationEncryptionKey) == false) &&
                          (String.IsNullOrEmpty(adminEncryptionKey) == false) &&
                          (String.IsNullOrEmpty(connectionString) == false) &&
                          (String.IsNullOrEmpty(webServiceUrl) == false));
                }
            }
            catch (Exception e)
            {
                message = String.Concat(StringResources.GetString(69832), e.Message);
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Upgrades the application settings of a configuration file
        /// </summary>
        /// <param name="configFile">configuration file</param>
        /// <param name="message">updated, if an error occurs</param>
        public static void UpgradeWebConfigProfileProperties(string configFile, ref string message)
        {
            // message is written only on a missing file, on an exception, or by
            // UpgradeVersionElements when the root node is absent. On success it is left as the
            // caller passed it.
            if (File.Exists(configFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // The whole file is parsed into memory. Nothing is written back until the
                    // single Save at the end, so a failure part-way leaves the file on disk
                    // untouched.
                    doc.Load(configFile);

                    // Raised by any step that changes the document. It decides whether the file is
                    // rewritten.
                    bool updated = false;
                    // Container for the six settings below. If it is missing, all six are skipped,
                    // but the version and security-section upgrades still run.
                    XmlNode node = doc.SelectSingleNode(StringResources.GetString(69327));
                    if (node != null)
                    {
                        XmlNode settingNode;
                        // Each of the six blocks has the same shape. IsApplicationSettingExists
                        // scans the container's direct children for an exact, case-sensitive key
                        // match, and only an absent key gets a new element. Existing entries keep
                        // their values, so a second run adds nothing.
                        if (!IsApplicationSettingExists(node, StringResources.GetString(69260)))
                        {
                            settingNode = AppendElement(doc, node, StringResources.GetString(69192));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69196), StringResources.GetString(69260));
                            // The second attribute gets the same resource value in all six blocks.
                            // Only the key attribute differs between them.
                            AppendAttribute(doc, settingNode, StringResources.GetString(69185), StringResources.GetString(69190));
                            updated = true;
                        }

                        if (!IsApplicationSettingExists(node, StringResources.GetString(69236)))
                        {
                            settingNode = AppendElement(doc, node, StringResources.GetString(69192));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69196), StringResources.GetString(69236));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69185), StringResources.GetString(69190));
                            updated = true;
                        }

                        if (!IsApplicationSettingExists(node, StringResources.GetString(69150)))
                        {
                            settingNode = AppendElement(doc, node, StringResources.GetString(69192));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69196), StringResources.GetString(69150));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69185), StringResources.GetString(69190));
                            updated = true;
                        }

                        if (!IsApplicationSettingExists(node, StringResources.GetString(69141)))
                        {
                            settingNode = AppendElement(doc, node, StringResources.GetString(69192));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69196), StringResources.GetString(69141));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69185), StringResources.GetString(69190));
                            updated = true;
                        }

                        if (!IsApplicationSettingExists(node, StringResources.GetString(69179)))
                        {
                            settingNode = AppendElement(doc, node, StringResources.GetString(69192));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69196), StringResources.GetString(69179));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69185), StringResources.GetString(69190));
                            updated = true;
                        }

                        if (!IsApplicationSettingExists(node, StringResources.GetString(69157)))
                        {
                            settingNode = AppendElement(doc, node, StringResources.GetString(69192));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69196), StringResources.GetString(69157));
                            AppendAttribute(doc, settingNode, StringResources.GetString(69185), StringResources.GetString(69190));
                            updated = true;
                        }
                    }

                    // The target version comes from parsing a resource string. Version.Parse
                    // throws on malformed text, and the catch below turns that into the message.
                    // Using |= means both upgrade helpers always run, whatever the earlier steps
                    // returned.
                    updated |= UpgradeVersionElements(doc, Version.Parse(StringResources.GetString(68040)), ref message);

                    updated |= UpgradeWebConfigAddWebServiceSecuritySection(doc, ref message);

                    // Saving only on change leaves the file, and its timestamp, untouched when
                    // everything was already present.
                    if (updated)
                    {
                        doc.Save(configFile);
                    }
                }
                catch (Exception e)
                {
                    // The exception text goes into message together with the file name. The
                    // in-memory document is discarded unsaved.
                    message = String.Concat(StringResources.GetString(68004), configFile, StringResources.GetString(67953), e.Message);
                }
            }
            else
            {
                // A missing file is reported through message, and nothing else happens.
                message = String.Concat(StringResources.GetString(67891), configFile, StringResources.GetString(67885));
            }
        }

        /// <summary>
        /// Adds one child element under the settings node, only when that element is absent. An
        /// existing element is never changed. Returns true only when it added the element, which
        /// lets the caller decide whether to save.
        /// </summary>
        private static bool UpgradeWebConfigAddWebServiceSecuritySection(XmlDocument doc, ref string message)
        {
            bool rc = false;

            XmlNode configNode = doc.SelectSingleNode(StringResources.GetString(67655));
            if (configNode == null)
            {
                // Unlike the other failure paths, a missing configuration node is reported on the
                // console only, not through message.
                Console.WriteLine(StringResources.GetString(80501));
                return false;
            }

            // The settings node is searched relative to the configuration node, so its XPath is
            // relative too.
            XmlNode settingsNode = configNode.SelectSingleNode(StringResources.GetString(80395));
            if (settingsNode == null)
            {
                return false;
            }

            XmlElement webServiceSecurityNode = (XmlElement)settingsNode.SelectSingleNode(StringResources.GetString(80391));
            if (webServiceSecurityNode == null)
            {
                // The new element gets two attributes set from resource values. It is appended as
                // the last child of the settings node.
                webServiceSecurityNode = doc.CreateElement(StringResources.GetString(79296));
                webServiceSecurityNode.SetAttribute(StringResources.GetString(79160), StringResources.GetString(79164));
                webServiceSecurityNode.SetAttribute(StringResources.GetString(79271), StringResources.GetString(79107));
                settingsNode.AppendChild(webServiceSecurityNode);
                rc = true;
            }

            return rc;
        }

        /// <summary>
        /// Ensures a section with two child elements exists, and that their version attributes are
        /// at least the given version. Missing pieces are created with fixed resource values.
        /// Returns true if anything was added or changed.
        /// </summary>
        private static bool UpgradeVersionElements(XmlDocument doc, Version version, ref string message)
        {
            bool updated = false;

            // Without the root node nothing can be added. The message set here reaches the
            // caller's message even if other upgrades in the same call succeed.
            XmlNode rootNode = doc.SelectSingleNode(StringResources.GetString(78938));
            if (rootNode == null)
            {
                message = StringResources.GetString(78925);
                return false;
            }

            XmlNode sectionNode = rootNode.SelectSingleNode(StringResources.GetString(78947));
            if (sectionNode == null)
            {
                // A newly created section is appended to DocumentElement. The first and second
                // elements below are then created inside it.
                sectionNode = doc.CreateElement(StringResources.GetString(78947));
                doc.DocumentElement.AppendChild(sectionNode);
                updated = true;
            }

            // The first element carries four attributes: three fixed values and a version.
            XmlNode firstNode = sectionNode.SelectSingleNode(StringResources.GetString(78878));
            if (firstNode == null)
            {
                firstNode = doc.CreateElement(StringResources.GetString(78878));
                // A newly created element gets a fixed resource value for its version attribute,
                // not the version argument. Only an existing element is compared against the
                // argument, through SetVersionAttribute.
                firstNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(78848), StringResources.GetString(79864)));
                firstNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(79721), StringResources.GetString(79642)));
                firstNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(79853), StringResources.GetString(79765)));
                firstNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(79791), StringResources.GetString(79681)));
                sectionNode.AppendChild(firstNode);
                updated = true;
            }
            else
            {
                // On an existing element the three fixed attributes are overwritten when they
                // differ, while the version attribute can only be raised. Each helper returns
                // whether it changed something, and |= collects that.
                updated |= SetAttributeValue(firstNode, StringResources.GetString(78848), StringResources.GetString(79864));
                updated |= SetAttributeValue(firstNode, StringResources.GetString(79721), StringResources.GetString(79642));
                updated |= SetAttributeValue(firstNode, StringResources.GetString(79853), StringResources.GetString(79765));
                updated |= SetVersionAttribute(firstNode, StringResources.GetString(79791), version);
            }

            // The second element follows the same create-or-update pattern, with three attributes
            // instead of four.
            XmlNode secondNode = sectionNode.SelectSingleNode(StringResources.GetString(79647));
            if (secondNode == null)
            {
                secondNode = doc.CreateElement(StringResources.GetString(79647));
                secondNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(79562), StringResources.GetString(79610)));
                secondNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(79662), StringResources.GetString(79573)));
                secondNode.Attributes.Append(CreateAttribute(doc, StringResources.GetString(79791), StringResources.GetString(79681)));
                sectionNode.AppendChild(secondNode);
                updated = true;
            }
            else
            {
                // Only the version attribute of an existing second element is checked. Its other
                // two attributes are left as found.
                updated |= SetVersionAttribute(secondNode, StringResources.GetString(79791), version);
            }

            return updated;
        }

        /// <summary>
        /// Makes sure a version attribute is at least the given version. A missing or unparseable
        /// attribute is set to version.ToString(). A lower one is raised, and an equal or higher
        /// one is kept. Any exception leaves the node unchanged and returns false.
        /// </summary>
        private static bool SetVersionAttribute(XmlNode node, string name, Version version)
        {
            bool updated = false;

            try
            {
                // The Attributes indexer returns null for an absent attribute. It would throw only
                // if Attributes itself were null, as on non-element nodes, and the catch below
                // handles that case.
                XmlAttribute attribute = node.Attributes[name];
                if (attribute == null)
                {
                    attribute = node.OwnerDocument.CreateAttribute(name);
                    attribute.Value = version.ToString();
                    node.Attributes.Append(attribute);
                    updated = true;
                }
                else
                {
                    Version currentVersion;
                    // Version.TryParse needs two to four numeric parts, so text such as "latest"
                    // fails and is overwritten below.
                    if (Version.TryParse(attribute.Value, out currentVersion))
                    {
                        // Values are only ever raised. With a target of 2.0, an existing "1.9.5"
                        // becomes "2.0", while "2.5" or "2.0" is kept.
                        if (currentVersion < version)
                        {
                            attribute.Value = version.ToString();
                            updated = true;
                        }
                    }
                    else
                    {
                        // Text that cannot be parsed as a version is replaced outright, since it
                        // cannot be compared.
                        attribute.Value = version.ToString();
                        updated = true;
                    }
                }
            }
            catch
            {
                /* Do not update */
            }

            return updated;
        }

        /// <summary>
        /// Sets an attribute to a fixed value and reports whether anything changed. The comparison
        /// is ordinal and case-sensitive, so "True" and "true" count as different and the value is
        /// rewritten.
        /// </summary>
        private static bool SetAttributeValue(XmlNode node, string name, string value)
        {
            bool updated = false;

            try
            {
                // The Attributes indexer gives null for a missing attribute, which leads to the
                // create branch.
                XmlAttribute attribute = node.Attributes[name];
                if (attribute == null)
                {
                    // The new attribute is created by the node's own document, because
                    // XmlAttribute objects from another document cannot be appended.
                    attribute = node.OwnerDocument.CreateAttribute(name);
                    attribute.Value = value;
                    node.Attributes.Append(attribute);
                    updated = true;
                }
                else if (attribute.Value != value)
                {
                    attribute.Value = value;
                    updated = true;
                }
            }
            catch
            {
                /* Do not update */
            }

            return updated;
        }

        /// <summary>
        /// Creates an attribute that is not attached to anything. The caller appends it to an
        /// element's Attributes.
        /// </summary>
        private static XmlAttribute CreateAttribute(XmlDocument doc, string name, string value)
        {
            XmlAttribute attribute = doc.CreateAttribute(name);
            attribute.Value = value;
            return attribute;
        }

        /// <summary>
        /// CreateElement with only a name creates an element in no namespace. It is appended as the
        /// last child of parent and returned, so callers can add attributes to it.
        /// </summary>
        private static XmlNode AppendElement(XmlDocument doc, XmlNode parent, string name)
        {
            XmlNode element = doc.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Appends to the end of the attribute list. An attribute of the same name already on the
        /// node is replaced by this one.
        /// </summary>
        private static void AppendAttribute(XmlDocument doc, XmlNode node, string name, string value)
        {
            node.Attributes.Append(CreateAttribute(doc, name, value));
        }

        /// <summary>
        /// Null and empty values are passed through, so missing settings still look missing in
        /// messages. Any other value becomes exactly eight asterisks, which also hides its length.
        /// For example, "abc" and a 64-character key look the same.
        /// </summary>
        private static string MaskSecret(string value)
        {
            return String.IsNullOrEmpty(value) ? value : "********";
        }
        #endregion


        #region Runtime dependencies
        /// <summary>
        /// Adds runtime dependencies to .config file's dependentAssembly elements (if necessary)
        /// </summary>
        /// <param name="configFile"></param>
        public static bool AddRuntimeDependencies(string configFile)
        {
            // Load is outside any try, so malformed XML throws to the caller. A missing file
            // simply returns false.
            bool updated = false;

            if (File.Exists(configFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(configFile);

                // Three fixed assembly entries are processed. |= makes sure all three run even
                // after an earlier one reports a change, and the file is saved once at the end.
                updated |= AddBindingRedirect(doc, StringResources.GetString(78221), StringResources.GetString(78052), StringResources.GetString(77991), StringResources.GetString(77946));
                updated |= AddBindingRedirect(doc, StringResources.GetString(77938), StringResources.GetString(77922), StringResources.GetString(77843), StringResources.GetString(77828));
                updated |= AddBindingRedirect(doc, StringResources.GetString(77885), StringResources.GetString(78811), StringResources.GetString(78796), StringResources.GetString(78844));

                if (updated)
                {
                    doc.Save(configFile);
                }
            }

            return updated;
        }

        /// <summary>
        /// Add or update a dependentAssembly element with its bindingRedirect element
        /// </summary>
        private static bool AddBindingRedirect(XmlDocument doc, string identityName, string publicKeyToken, string oldVersion, string newVersion)
        {
            // Adds a binding redirect for one assembly, or updates an existing one. Any exception,
            // including missing parent nodes, ends in the silent catch and returns false.
            bool updated = false;

            try
            {
                // If the runtime node is missing, it is created under the node returned by the
                // configuration query. When that query also returns nothing, AppendElement throws
                // on the null parent and the catch returns false.
                XmlNode runtimeNode = doc.SelectSingleNode(StringResources.GetString(78723));
                if (runtimeNode == null)
                {
                    XmlNode configurationNode = doc.SelectSingleNode(StringResources.GetString(78676));
                    runtimeNode = AppendElement(doc, configurationNode, StringResources.GetString(78659));
                }

                // In XPath 1.0 an unprefixed name matches only elements in no namespace. The
                // assemblyBinding lookup therefore goes through a prefix bound to the namespace
                // string.
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
                namespaceManager.AddNamespace(StringResources.GetString(78715), StringResources.GetString(78718));
                XmlNode assemblyBindingNode = runtimeNode.SelectSingleNode(StringResources.GetString(77344), namespaceManager);
                if (assemblyBindingNode == null)
                {
                    // A newly created assemblyBinding element gets an attribute carrying that same
                    // namespace string, so that it serialises with the namespace declaration.
                    assemblyBindingNode = AppendElement(doc, runtimeNode, StringResources.GetString(76243));
                    AppendAttribute(doc, assemblyBindingNode, StringResources.GetString(76227), StringResources.GetString(78718));
                }

                // Walks every dependentAssembly entry looking for one whose identity matches both
                // name and token.
                foreach (XmlNode dependentAssemblyNode in assemblyBindingNode.SelectNodes(StringResources.GetString(76281)))
                {
                    XmlNode identityNode = dependentAssemblyNode.SelectSingleNode(StringResources.GetString(75755));
                    if (identityNode != null)
                    {
                        XmlAttribute nameAttribute = identityNode.Attributes[StringResources.GetString(75689)];
                        string name = nameAttribute == null ? null : nameAttribute.Value;
                        // String.Equals with two strings is ordinal and case-sensitive, and
                        // handles a missing name attribute (null) without throwing.
                        if (String.Equals(name, identityName))
                        {
                            XmlAttribute tokenAttribute = identityNode.Attributes[StringResources.GetString(88890)];
                            string token = tokenAttribute == null ? null : tokenAttribute.Value;
                            // The token must match as well. An entry with the same name but
                            // another token is not treated as a match, so a new entry gets
                            // appended for this token.
                            if (String.Equals(token, publicKeyToken))
                            {
                                XmlNode bindingRedirectNode = dependentAssemblyNode.SelectSingleNode(StringResources.GetString(88865));
                                if (bindingRedirectNode != null)
                                {
                                    // Both redirect attributes must exist. A missing one makes the
                                    // indexer return null, reading Value then throws, and the
                                    // catch returns false with no change.
                                    if ((bindingRedirectNode.Attributes[StringResources.GetString(88828)].Value != oldVersion) ||
                                        (bindingRedirectNode.Attributes[StringResources.GetString(87499)].Value != newVersion))
                                    {
                                        bindingRedirectNode.Attributes[StringResources.GetString(88828)].Value = oldVersion;
                                        bindingRedirectNode.Attributes[StringResources.GetString(87499)].Value = newVersion;
                                        updated = true;
                                    }
                                }

                                // Returns at the first match, even when that entry has no redirect
                                // child. This keeps the method from appending a duplicate entry
                                // for the same assembly.
                                return updated;
                            }
                        }
                    }
                }

                // No match was found, so a complete dependentAssembly is built under the existing
                // or newly created assemblyBinding. It holds an identity with name, token and a
                // third fixed attribute, plus a redirect with both version bounds.
                XmlNode newDependentAssemblyNode = AppendElement(doc, assemblyBindingNode, StringResources.GetString(87494));
                XmlNode assemblyIdentityNode = AppendElement(doc, newDependentAssemblyNode, StringResources.GetString(87326));
                AppendAttribute(doc, assemblyIdentityNode, StringResources.GetString(75689), identityName);
                AppendAttribute(doc, assemblyIdentityNode, StringResources.GetString(88890), publicKeyToken);
                AppendAttribute(doc, assemblyIdentityNode, StringResources.GetString(87423), StringResources.GetString(87398));
                XmlNode newBindingRedirectNode = AppendElement(doc, newDependentAssemblyNode, StringResources.GetString(87593));
                AppendAttribute(doc, newBindingRedirectNode, StringResources.GetString(88828), oldVersion);
                AppendAttribute(doc, newBindingRedirectNode, StringResources.GetString(87499), newVersion);
                updated = true;
            }
            catch
            {
                /* Do not update */
            }

            return updated;
        }

        /// <summary>
        /// Add a complete assemblyBinding element if the assembly is not yet referenced
        /// </summary>
        private static bool AddAssemblyBinding(XmlDocument doc, string identityName, string publicKeyToken, string oldVersion, string newVersion)
        {
            // Unlike AddBindingRedirect, this appends a whole new assemblyBinding element under
            // runtime for each assembly that is missing, instead of reusing an existing one.
            bool updated = false;

            try
            {
                // The runtime node is created under the configuration node when absent. If the
                // configuration node is missing too, the exception is swallowed and the result is
                // false.
                XmlNode runtimeNode = doc.SelectSingleNode(StringResources.GetString(86224));
                if (runtimeNode == null)
                {
                    XmlNode configurationNode = doc.SelectSingleNode(StringResources.GetString(86248));
                    runtimeNode = AppendElement(doc, configurationNode, StringResources.GetString(86182));
                }

                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
                namespaceManager.AddNamespace(StringResources.GetString(85775), StringResources.GetString(85762));
                // identityName is inserted into the resource format string to build the query. The
                // search runs over the whole document, so a matching identity anywhere blocks the
                // addition.
                if (doc.SelectSingleNode(String.Format(StringResources.GetString(85795), identityName), namespaceManager) == null)
                {
                    XmlNode assemblyBindingNode = AppendElement(doc, runtimeNode, StringResources.GetString(85743));
                    AppendAttribute(doc, assemblyBindingNode, StringResources.GetString(85680), StringResources.GetString(85762));
                    XmlNode dependentAssemblyNode = AppendElement(doc, assemblyBindingNode, StringResources.GetString(83155));
                    XmlNode assemblyIdentityNode = AppendElement(doc, dependentAssemblyNode, StringResources.GetString(85518));
                    AppendAttribute(doc, assemblyIdentityNode, StringResources.GetString(83247), identityName);
                    AppendAttribute(doc, assemblyIdentityNode, StringResources.GetString(83236), publicKeyToken);
                    AppendAttribute(doc, assemblyIdentityNode, StringResources.GetString(83730), StringResources.GetString(83719));
                    XmlNode bindingRedirectNode = AppendElement(doc, dependentAssemblyNode, StringResources.GetString(83750));
                    AppendAttribute(doc, bindingRedirectNode, StringResources.GetString(83775), oldVersion);
                    AppendAttribute(doc, bindingRedirectNode, StringResources.GetString(85637), newVersion);
                    // Set only after every node and attribute has been appended. An exception
                    // part-way leaves some nodes added in memory but returns false.
                    updated = true;
                }
            }
            catch
            {
                /* Do not update */
            }

            return updated;
        }
        #endregion

        #region AddSectionToConfig
        /// <summary>
        /// Add section group in .config file
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="parent"></param>
        /// <param name="section"></param>
        /// <param name="innerXml"></param>
        public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
        {
            // Guards against adding the same section twice. Only a save that actually follows an
            // addition writes the file.
            bool updated = false;

            if (File.Exists(configFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();

                    doc.Load(configFile);
                    // The existence check joins parent, a resource separator and section into one
                    // XPath, so parent must itself be a valid XPath expression.
                    if (doc.SelectSingleNode(String.Concat(parent, StringResources.GetString(83501), section)) == null)
                    {
                        XmlNode parentNode = doc.SelectSingleNode(parent);
                        // Reassigning InnerXml serialises the existing children, appends the new
                        // text and parses the result again. innerXml must therefore be a
                        // well-formed fragment. Invalid XML, or a parent that is not found, throws
                        // and is swallowed with the file unchanged.
                        parentNode.InnerXml = parentNode.InnerXml + innerXml;
                        updated = true;
                    }

                    if (updated)
                    {
                        doc.Save(configFile);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region GetWebConfigApplicationSetting
        /// <summary>
        /// Gets an application setting from a web.config file
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="section"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
        {
            // The caller gets an empty string for a missing file, a missing section, a missing
            // setting, an empty value or any exception alike, so these cases cannot be told apart.
            if (File.Exists(configFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(configFile);
                    // section is an XPath. When it selects nothing, GetApplicationSetting receives
                    // null, its foreach throws, and the empty catch leads to the empty return.
                    string element = GetApplicationSetting(doc.SelectSingleNode(section), propertyName);
                    if (!String.IsNullOrEmpty(element))
                    {
                        return element;
                    }
                }
                catch
                {
                }
            }

            return String.Empty;
        }
        #endregion

        #region UpdateRecaptchaKeys
        /// <summary>
        /// Updates the key values in the recaptcha element of an html file.
        /// </summary>
        /// <param name="htmlFile">File to be updated</param>
        /// <param name="puk">Replacement public key</param>
        /// <param name="prk">Replacement private key</param>
        public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
        {
            // Edits only the first matching element. Any exception, such as a missing key
            // attribute, is swallowed and the file is not saved.
            bool updated = false;

            if (File.Exists(htmlFile))
            {
                try
                {
                    HtmlDocument doc = new HtmlDocument();
                    // HtmlAgilityPack parses the file leniently, so HTML that is not well formed
                    // still loads.
                    doc.Load(htmlFile);

                    // Picks the first element, in document order, whose tag matches and whose
                    // attribute contains a resource substring. Contains is ordinal and
                    // case-sensitive.
                    HtmlNode recaptchaNode = doc.DocumentNode.Descendants(StringResources.GetString(82429)).Where(n => n.Attributes.Contains(StringResources.GetString(143076)) && n.Attributes[StringResources.GetString(143076)].Value.Contains(StringResources.GetString(143079))).FirstOrDefault();
                    if (recaptchaNode != null)
                    {
                        // Both key attributes must already exist. A missing one makes the indexer
                        // return null, the assignment throws, and the catch skips the save.
                        recaptchaNode.Attributes[StringResources.GetString(97609)].Value = puk;
                        recaptchaNode.Attributes[StringResources.GetString(96385)].Value = prk;
                        updated = true;
                    }

                    if (updated)
                    {
                        doc.Save(htmlFile);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Application settings
        /// <summary>
        /// Determines if an application setting is present
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool IsApplicationSettingExists(XmlNode parent, string key)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlAttribute keyAttribute = node.Attributes == null ? null : node.Attributes[StringResources.GetString(97245)];
                if ((keyAttribute != null) && String.Equals(keyAttribute.Value, key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the value of an application setting
        /// </summary>
        private static string GetApplicationSetting(XmlNode parent, string name)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlAttribute nameAttribute = node.Attributes == null ? null : node.Attributes[StringResources.GetString(97263)];
                if ((nameAttribute != null) && String.Equals(nameAttribute.Value, name))
                {
                    return node.InnerText;
                }
            }

            return String.Empty;
        }
        #endregion

        #region Upgrade DevExpress
        /// <summary>
        /// Upgrades to a new version of the DevExpress package references.
        /// </summary>
        /// <param name="rootFolder">The solution directory</param>
        /// <param name="devExpressIdentifier1">Identifier of the line holding the DevExpress version</param>
        /// <param name="devExpressIdentifier2">Text preceding the DevExpress version</param>
        /// <param name="devExpressIdentifier3">DevExpress package to upgrade</param>
        /// <param name="latestDevExpressVersion">The latest DevExpress version</param>
        public static void UpgradeDevExpressVersion(string rootFolder, string devExpressIdentifier1, string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion)
        {
            // The project file path is the root folder plus two fixed resource path parts. Nothing
            // happens if no version can be read from it.
            string projectFile = Path.Combine(Path.Combine(rootFolder, StringResources.GetString(97155)), StringResources.GetString(97148));
            Version originalVersion = GetDevExpressVersion(projectFile, devExpressIdentifier1, devExpressIdentifier2);
            if (originalVersion != null)
            {
                // Version.Parse throws on malformed text. Nothing here catches it, so the
                // exception reaches the caller.
                Version latestVersion = Version.Parse(latestDevExpressVersion);
                // Only a strictly lower version triggers the rewrite, and Version compares part by
                // part. For example, 21.2.5 is below 22.1.3, so the file is rewritten, while
                // 22.1.3 against itself leaves it alone.
                if (originalVersion < latestVersion)
                {
                    // We now have both versions set.  Make the changes
                    UpgradeVsProjectEntries(projectFile, originalVersion, devExpressIdentifier3, latestDevExpressVersion);
                }
            }
        }

        /// <summary>
        /// Replaces the DevExpress version in the lines of a file that reference the package, keeping a backup of the file.
        /// </summary>
        /// <param name="projectFile">The file to update</param>
        /// <param name="originalVersion">The existing version</param>
        /// <param name="devExpressPackageIdentifier">The package whose lines are updated</param>
        /// <param name="latestDevExpressVersion">The latest version to update to</param>
        private static void UpgradeVsProjectEntries(string projectFile, Version originalVersion, string devExpressPackageIdentifier, string latestDevExpressVersion)
        {
            // Lower-casing both sides makes the line filter below case-insensitive.
            string identifier = devExpressPackageIdentifier.ToLower();
            // The latest version is parsed again here from its text form, so this method needs the
            // same valid version text as its caller.
            Version latestVersion = Version.Parse(latestDevExpressVersion);

            if (File.Exists(projectFile))
            {
                // ReadAllLines drops the line breaks. The content is rebuilt with
                // Environment.NewLine after every line, so mixed line endings become uniform and
                // the file always ends with a newline.
                string[] lines = File.ReadAllLines(projectFile);
                string content = String.Empty;
                if (lines != null)
                {
                    foreach (string line in lines)
                    {
                        // Only lines that mention the package are rewritten. Every other line is
                        // copied as it was.
                        if (line.ToLower().Contains(identifier))
                        {
                            // Two replacements are made: a short form from Major and Minor, then a
                            // four-part form. A version parsed from only two parts has Build and
                            // Revision of -1, and those then appear in the four-part text.
                            string originalShortVersion = String.Format(StringResources.GetString(97123), originalVersion.Major, originalVersion.Minor);
                            string latestShortVersion = String.Format(StringResources.GetString(97123), latestVersion.Major, latestVersion.Minor);
                            // The short form is replaced first, and the four-part replacement then
                            // runs on that already changed line.
                            string updatedLine = line.Replace(originalShortVersion, latestShortVersion);
                            string originalFullVersion = String.Format(StringResources.GetString(97036), originalVersion.Major, originalVersion.Minor, originalVersion.Build, originalVersion.Revision);
                            string latestFullVersion = String.Format(StringResources.GetString(97036), latestVersion.Major, latestVersion.Minor, latestVersion.Build, latestVersion.Revision);
                            updatedLine = updatedLine.Replace(originalFullVersion, latestFullVersion);
                            content = String.Concat(content, updatedLine, Environment.NewLine);
                        }
                        else
                        {
                            content = String.Concat(content, line, Environment.NewLine);
                        }
                    }

                    // The backup goes into the same directory, named with a resource prefix plus
                    // DateTime.Now.Ticks. File.Copy without overwrite throws if that name already
                    // exists.
                    string backupFile = Path.Combine(Path.GetDirectoryName(projectFile), String.Concat(StringResources.GetString(97063), DateTime.Now.Ticks.ToString()));
                    File.Copy(projectFile, backupFile);
                    // The backup is taken before the project file is overwritten, so the original
                    // content survives a failed or unwanted rewrite.
                    File.WriteAllText(projectFile, content);
                }
            }
        }

        /// <summary>
        /// Reads the DevExpress version from the first matching line of a file
        /// </summary>
        private static Version GetDevExpressVersion(string projectFile, string devExpressIdentifier, string versionPrefix)
        {
            // Stays null when the file is missing or no matching line yields version text.
            // UpgradeDevExpressVersion then does nothing.
            Version version = null;
            string identifier = devExpressIdentifier.ToLower();

            if (File.Exists(projectFile))
            {
                string[] lines = File.ReadAllLines(projectFile);
                if (lines != null)
                {
                    foreach (string line in lines)
                    {
                        if (line.ToLower().Contains(identifier))
                        {
                            // The identifier check above ignores case, but this IndexOf is
                            // case-sensitive, so versionPrefix must match the line's case exactly.
                            // A line without the prefix is skipped.
                            int start = line.IndexOf(versionPrefix, 0);
                            if (start == -1)
                            {
                                continue;
                            }

                            // The terminator is searched from start + 1 onward, so it has to
                            // follow the prefix on the same line.
                            int end = line.IndexOf(StringResources.GetString(95460), start + 1);
                            // The text between prefix and terminator is cut out. For example, with
                            // a prefix "V=" and a terminator ";", the line "x V=1.2.3; y" gives
                            // start 2, end 9, and Substring(4, 5) yields "1.2.3".
                            string versionText = line.Substring(start + versionPrefix.Length, end - start - versionPrefix.Length);
                            if (!String.IsNullOrEmpty(versionText))
                            {
                                // Stops at the first line with non-empty text. Version.Parse
                                // throws if that text is not a version, and nothing here catches
                                // it.
                                version = Version.Parse(versionText);
                                break;
                            }
                        }
                    }
                }
            }

            return version;
        }
        #endregion

        #region Update CustomerPortal index.html and AppSettings.json
        /// <summary>
        /// Update the CustomerPortal index.html file
        /// </summary>
        /// <param name="indexFile"></param>
        /// <param name="baseUrl"></param>
        public static void UpdateCustomerPortalIndexFile(string indexFile, string baseUrl)
        {
            bool updated = false;

            // Load the document
            HtmlDocument doc = new HtmlDocument();
            // Load is not wrapped, so a missing or unreadable file throws to the caller.
            doc.Load(indexFile);

            // Takes the first element with the resource tag name, in document order.
            HtmlNode baseNode = (from n in doc.DocumentNode.Descendants(StringResources.GetString(93630))
                                    select n).First();
            if (baseNode != null)
            {
                HtmlAttribute hrefAttribute = baseNode.Attributes[StringResources.GetString(93615)];
                if (hrefAttribute != null)
                {
                    // Only the href value is replaced. The element and its other attributes stay
                    // as they were.
                    hrefAttribute.Value = baseUrl;
                    updated = true;
                }
            }

            // The file is saved only when an href attribute was actually found and set.
            if (updated)
            {
                doc.Save(indexFile);
            }
        }

        /// <summary>
        /// Adds the health urls derived from the license server url to the AppSettings.json file
        /// </summary>
        /// <param name="filename">The file to update</param>
        /// <param name="licenseServerUrl">The license server url</param>
        public static void UpdateCustomerPortalAppSettings(string filename, string licenseServerUrl)
        {
            // Unlike most methods here, a missing file throws ArgumentException, with the file
            // name as the parameter name.
            if (!File.Exists(filename))
            {
                throw new ArgumentException(StringResources.GetString(93470), filename);
            }

            string licenseServerBaseUrl = licenseServerUrl.ToLower().Replace(StringResources.GetString(93494), StringResources.GetString(92290));
            // Both health URLs are the same base with different resource suffixes appended.
            string apiHealthUrl = String.Concat(licenseServerBaseUrl, StringResources.GetString(92878));
            string managerhealthUrl = String.Concat(licenseServerBaseUrl, StringResources.GetString(92860));

            // JObject.Parse throws on invalid JSON or on a root that is not an object. Nothing
            // here catches that.
            JObject json = JObject.Parse(File.ReadAllText(filename));
            bool updated = false;

            // The JObject indexer matches names exactly. Keys are only added when missing, so an
            // existing value, even an outdated one, is never overwritten.
            if (json[StringResources.GetString(92773)] == null)
            {
                json[StringResources.GetString(92773)] = new JValue(apiHealthUrl);
                updated = true;
            }

            if (json[StringResources.GetString(92687)] == null)
            {
                json[StringResources.GetString(92687)] = new JValue(managerhealthUrl);
                updated = true;
            }

            if (updated)
            {
                // The whole document is rewritten with indentation. The console line reports
                // whether the file changed.
                File.WriteAllText(filename, json.ToString(Newtonsoft.Json.Formatting.Indented));
                Console.WriteLine(String.Concat(filename, StringResources.GetString(92721)));
            }
            else
            {
                Console.WriteLine(String.Concat(filename, StringResources.GetString(92710)));
            }
        }

        private static string ReplaceLegacyToken(string value)
        {
            // The cheap case-insensitive IndexOf check avoids running the regex on values that
            // cannot match. Null and empty values are returned as they are.
            if (!String.IsNullOrEmpty(value) && (value.IndexOf(StringResources.GetString(91632), StringComparison.OrdinalIgnoreCase) >= 0))
            {
                // The same resource string serves as the search text above and as the regex
                // pattern here, so any regex metacharacters in it act as pattern syntax.
                value = Regex.Replace(value, StringResources.GetString(91632), StringResources.GetString(91539), RegexOptions.IgnoreCase);
            }

            return value;
        }
        #endregion

        #region Migrate WebConfigurations to appsettings.json
        /// <summary>
        /// Migrates web.config settings to appsettings.json
        /// </summary>
        /// <param name="webConfigFile">Path to the web.config file</param>
        /// <param name="appSettingsFile">Path to the appsettings.json file to update</param>
        /// <param name="message">Output message describing the result</param>
        /// <returns>True if settings were migrated</returns>
        public static bool MigrateWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // Stays false unless at least one JSON value differs. That controls both the write and
            // the return value.
            bool updated = false;

            // Both files must already exist. The appsettings file is never created here, only
            // edited.
            if (!File.Exists(webConfigFile))
            {
                message = String.Concat(StringResources.GetString(91561), webConfigFile, StringResources.GetString(91468));
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = String.Concat(StringResources.GetString(91516), appSettingsFile, StringResources.GetString(91468));
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(webConfigFile);

                // Parse errors in the JSON land in the catch below, and the method returns false.
                JObject appJson = JObject.Parse(File.ReadAllText(appSettingsFile));

                // Sections created here exist only in memory. They are persisted only if some
                // value below also changes.
                if (appJson[StringResources.GetString(91495)] == null)
                {
                    appJson[StringResources.GetString(91495)] = new JObject();
                }

                JObject generalSettings = (JObject)appJson[StringResources.GetString(91495)];

                // A true migration flag stops the run before anything changes, so each appsettings
                // file is migrated once. A flag value that cannot convert to bool throws and is
                // caught below.
                if ((generalSettings[StringResources.GetString(91411)] != null) && generalSettings[StringResources.GetString(91411)].Value<bool>())
                {
                    message = String.Concat(StringResources.GetString(91451), appSettingsFile, StringResources.GetString(91430));
                    return false;
                }

                if (appJson[StringResources.GetString(91340)] == null)
                {
                    appJson[StringResources.GetString(91340)] = new JObject();
                }

                JObject connectionSettings = (JObject)appJson[StringResources.GetString(91340)];
                XmlNode settingsNode = doc.SelectSingleNode(StringResources.GetString(91390));

                if (settingsNode != null)
                {
                    // Six web.config setting names are read. One of them is treated as a boolean
                    // below, and the rest are copied as strings.
                    string[] settingNames = new string[] { StringResources.GetString(91270), StringResources.GetString(91297), StringResources.GetString(91220), StringResources.GetString(104707), StringResources.GetString(104555), StringResources.GetString(104448) };

                    // A fixed value is written before any web.config value. SetJsonValue returns
                    // true whenever it differs, so a first run counts as updated even if no other
                    // setting is found.
                    updated |= SetJsonValue(generalSettings, StringResources.GetString(104483), StringResources.GetString(105436));

                    for (int i = 0; i < settingNames.Length; i++)
                    {
                        string settingName = settingNames[i];
                        // GetSettingValue returns null when the setting is absent. Null and empty
                        // values are skipped, so existing JSON values are kept for settings the
                        // web.config lacks.
                        string settingValue = GetSettingValue(settingsNode, settingName);
                        if (!String.IsNullOrEmpty(settingValue))
                        {
                            string jsonName = MapSettingName(settingName);
                            // bool.TryParse accepts "true" or "False" in any case, with
                            // surrounding whitespace. Other text such as "yes" is skipped rather
                            // than written.
                            if (String.Equals(settingName, StringResources.GetString(91220)))
                            {
                                bool boolValue;
                                if (bool.TryParse(settingValue, out boolValue))
                                {
                                    updated |= SetJsonValue(generalSettings, jsonName, boolValue);
                                }
                            }
                            else
                            {
                                // MapSettingName renames two of the names. The rest keep their
                                // web.config name as the JSON property name.
                                updated |= SetJsonValue(generalSettings, jsonName, settingValue);
                            }
                        }
                    }
                }

                XmlNode connectionStringsNode = doc.SelectSingleNode(StringResources.GetString(105415));
                if (connectionStringsNode != null)
                {
                    // Only the first matching connection entry is used. Its connection attribute
                    // is read, and a missing attribute yields null.
                    XmlNode connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(105373));
                    if (connectionNode != null)
                    {
                        XmlAttribute connectionAttribute = connectionNode.Attributes[StringResources.GetString(105282)];
                        string connectionString = connectionAttribute == null ? null : connectionAttribute.Value;
                        if (!String.IsNullOrEmpty(connectionString))
                        {
                            // A case-insensitive regex replacement with resource pattern and
                            // replacement adjusts the connection string before it is stored.
                            connectionString = Regex.Replace(connectionString, StringResources.GetString(104111), StringResources.GetString(104008), RegexOptions.IgnoreCase);
                            updated |= SetJsonValue(connectionSettings, StringResources.GetString(104060), connectionString);
                        }
                    }
                }

                if (updated)
                {
                    // The flag is set only when something changed. If nothing changed, the file is
                    // not written and the flag stays unset, so a later run tries again.
                    generalSettings[StringResources.GetString(91411)] = new JValue(true);

                    // Write AppSettings file
                    File.WriteAllText(appSettingsFile, appJson.ToString(Newtonsoft.Json.Formatting.Indented));
                    // The message names both the source and the target file.
                    message = String.Concat(new string[] { StringResources.GetString(102972), webConfigFile, StringResources.GetString(100472), appSettingsFile, StringResources.GetString(100235) });
                }
                else
                {
                    message = StringResources.GetString(100282);
                }
            }
            catch (Exception e)
            {
                // Any exception, from parsing, casting or writing, returns false with the
                // exception text in the message.
                message = String.Concat(StringResources.GetString(100166), e.Message);
                return false;
            }

            return updated;
        }

        private static string GetSettingValue(XmlNode settingsNode, string name)
        {
            // The setting name is spliced into the XPath between two resource fragments, so a
            // quote in the name changes the query.
            XmlNode node = settingsNode.SelectSingleNode(String.Concat(StringResources.GetString(98796), name, StringResources.GetString(98689)));
            if (node == null)
            {
                return null;
            }

            // InnerText may be empty, and callers treat empty like missing.
            return node.InnerText;
        }

        /// <summary>
        /// Only the first two checks rename. The next four return the name unchanged, which is the
        /// same result as the final return.
        /// </summary>
        private static string MapSettingName(string name)
        {
            if (String.Equals(name, StringResources.GetString(98746)))
            {
                return StringResources.GetString(98463);
            }

            if (String.Equals(name, StringResources.GetString(98725)))
            {
                return StringResources.GetString(98490);
            }

            if (String.Equals(name, StringResources.GetString(98632)))
            {
                return StringResources.GetString(98632);
            }

            if (String.Equals(name, StringResources.GetString(98659)))
            {
                return StringResources.GetString(98659);
            }

            if (String.Equals(name, StringResources.GetString(98599)))
            {
                return StringResources.GetString(98599);
            }

            if (String.Equals(name, StringResources.GetString(98556)))
            {
                return StringResources.GetString(98556);
            }

            return name;
        }

        /// <summary>
        /// Migrates the Portal web.config settings to appsettings.json
        /// </summary>
        public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // Same flow as MigrateWebConfigToAppSettings, but values are read from attributes
            // through GetAppSettingValue, and a mapping table sets the JSON names.
            bool updated = false;

            if (!File.Exists(webConfigFile))
            {
                message = String.Concat(StringResources.GetString(98471), webConfigFile, StringResources.GetString(99282));
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = String.Concat(StringResources.GetString(99212), appSettingsFile, StringResources.GetString(99282));
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(webConfigFile);

                JObject appJson = JObject.Parse(File.ReadAllText(appSettingsFile));

                if (appJson[StringResources.GetString(99153)] == null)
                {
                    appJson[StringResources.GetString(99153)] = new JObject();
                }

                JObject generalSettings = (JObject)appJson[StringResources.GetString(99153)];

                // A true migration flag makes the method return false with a message, so a
                // migrated file is never processed twice.
                if ((generalSettings[StringResources.GetString(99172)] != null) && generalSettings[StringResources.GetString(99172)].Value<bool>())
                {
                    message = String.Concat(StringResources.GetString(98950), appSettingsFile, StringResources.GetString(98977));
                    return false;
                }

                if (appJson[StringResources.GetString(98895)] == null)
                {
                    appJson[StringResources.GetString(98895)] = new JObject();
                }

                JObject connectionSettings = (JObject)appJson[StringResources.GetString(98895)];
                XmlNode settingsNode = doc.SelectSingleNode(StringResources.GetString(98929));

                if (settingsNode != null)
                {
                    // The collection initializer calls Add, so two equal keys would throw
                    // ArgumentException at run time, which the catch reports. Two pairs rename the
                    // setting, and three keep the name.
                    var settingMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(114152), StringResources.GetString(114067) },
                        { StringResources.GetString(114110), StringResources.GetString(114081) },
                        { StringResources.GetString(113876), StringResources.GetString(113876) },
                        { StringResources.GetString(113871), StringResources.GetString(113871) },
                        { StringResources.GetString(113913), StringResources.GetString(113913) }
                    };

                    foreach (var mapping in settingMappings)
                    {
                        // The key is lower-cased before the comparison, so the legacy-token
                        // treatment applies regardless of how the key is cased in the table.
                        string key = mapping.Key.ToLower();
                        string value = String.Empty;
                        if (String.Equals(key, StringResources.GetString(114464)))
                        {
                            // GetAppSettingValue returns null for a missing node or attribute, and
                            // ReplaceLegacyToken passes null through to the empty check below.
                            value = ReplaceLegacyToken(GetAppSettingValue(settingsNode, mapping.Key));
                        }
                        else
                        {
                            value = GetAppSettingValue(settingsNode, mapping.Key);
                        }

                        if (!String.IsNullOrEmpty(value))
                        {
                            // Values land in the general section under the mapped name.
                            // SetJsonValue finds an existing property case-insensitively.
                            updated |= SetJsonValue(generalSettings, mapping.Value, value);
                        }
                    }
                }

                XmlNode connectionStringsNode = doc.SelectSingleNode(StringResources.GetString(114398));
                if (connectionStringsNode != null)
                {
                    XmlNode connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(114370));
                    if (connectionNode != null)
                    {
                        XmlAttribute connectionAttribute = connectionNode.Attributes[StringResources.GetString(114309)];
                        string connectionString = connectionAttribute == null ? null : connectionAttribute.Value;
                        if (!String.IsNullOrEmpty(connectionString))
                        {
                            // The portal connection string is copied as it is, without the regex
                            // or normalisation used by the other migrations.
                            updated |= SetJsonValue(connectionSettings, StringResources.GetString(114358), connectionString);
                        }
                    }
                }

                if (updated)
                {
                    // Set only after a real change, and written in the same write as the migrated
                    // values.
                    generalSettings[StringResources.GetString(99172)] = new JValue(true);
                    File.WriteAllText(appSettingsFile, appJson.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = String.Concat(new string[] { StringResources.GetString(114264), webConfigFile, StringResources.GetString(114301), appSettingsFile, StringResources.GetString(114290) });
                }
                else
                {
                    message = StringResources.GetString(114292);
                }
            }
            catch (Exception e)
            {
                message = String.Concat(StringResources.GetString(114224), e.Message);
                return false;
            }

            return updated;
        }

        /// <summary>
        /// Migrates a customer site web.config settings to appsettings.json
        /// </summary>
        public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // Migrates a customer site web.config into appsettings JSON, reading string, boolean
            // and integer settings by element text. Connection-related string settings are
            // included only when includeConnectionSettings is true.
            bool updated = false;

            if (!File.Exists(webConfigFile))
            {
                message = String.Concat(StringResources.GetString(112702), webConfigFile, StringResources.GetString(113629));
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = String.Concat(StringResources.GetString(113605), appSettingsFile, StringResources.GetString(113629));
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(webConfigFile);

                JObject appJson = JObject.Parse(File.ReadAllText(appSettingsFile));

                if (appJson[StringResources.GetString(113561)] == null)
                {
                    appJson[StringResources.GetString(113561)] = new JObject();
                }

                JObject generalSettings = (JObject)appJson[StringResources.GetString(113561)];

                // Stops early for a file that is already migrated. The message names the
                // appsettings file.
                if ((generalSettings[StringResources.GetString(113536)] != null) && generalSettings[StringResources.GetString(113536)].Value<bool>())
                {
                    message = String.Concat(StringResources.GetString(113583), appSettingsFile, StringResources.GetString(113474));
                    return false;
                }

                if (appJson[StringResources.GetString(113367)] == null)
                {
                    appJson[StringResources.GetString(113367)] = new JObject();
                }

                JObject connectionSettings = (JObject)appJson[StringResources.GetString(113367)];
                XmlNode settingsNode = doc.SelectSingleNode(StringResources.GetString(113283));

                if (settingsNode != null)
                {
                    // Fifteen string settings copied under their own names.
                    var stringMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(113174), StringResources.GetString(113174) },
                        { StringResources.GetString(113214), StringResources.GetString(113214) },
                        { StringResources.GetString(112092), StringResources.GetString(112092) },
                        { StringResources.GetString(112109), StringResources.GetString(112109) },
                        { StringResources.GetString(112005), StringResources.GetString(112005) },
                        { StringResources.GetString(112042), StringResources.GetString(112042) },
                        { StringResources.GetString(111058), StringResources.GetString(111058) },
                        { StringResources.GetString(111090), StringResources.GetString(111090) },
                        { StringResources.GetString(111004), StringResources.GetString(111004) },
                        { StringResources.GetString(110978), StringResources.GetString(110978) },
                        { StringResources.GetString(110884), StringResources.GetString(110884) },
                        { StringResources.GetString(110794), StringResources.GetString(110794) },
                        { StringResources.GetString(110844), StringResources.GetString(110844) },
                        { StringResources.GetString(110818), StringResources.GetString(110818) },
                        { StringResources.GetString(110721), StringResources.GetString(110721) }
                    };

                    // Five extra string settings. Three of them are stored under a different JSON
                    // name.
                    if (includeConnectionSettings)
                    {
                        stringMappings.Add(StringResources.GetString(110764), StringResources.GetString(110764));
                        stringMappings.Add(StringResources.GetString(110601), StringResources.GetString(110644));
                        stringMappings.Add(StringResources.GetString(110686), StringResources.GetString(110657));
                        stringMappings.Add(StringResources.GetString(110708), StringResources.GetString(110690));
                        stringMappings.Add(StringResources.GetString(111583), StringResources.GetString(111583));
                    }

                    // Twenty-six boolean settings. Each is written only when its text parses as a
                    // bool, so text like "1" or "yes" is skipped.
                    var boolMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(111561), StringResources.GetString(111561) },
                        { StringResources.GetString(111157), StringResources.GetString(111157) },
                        { StringResources.GetString(109881), StringResources.GetString(109881) },
                        { StringResources.GetString(109445), StringResources.GetString(109445) },
                        { StringResources.GetString(109426), StringResources.GetString(109426) },
                        { StringResources.GetString(109320), StringResources.GetString(109320) },
                        { StringResources.GetString(109367), StringResources.GetString(109367) },
                        { StringResources.GetString(109310), StringResources.GetString(109310) },
                        { StringResources.GetString(109139), StringResources.GetString(109139) },
                        { StringResources.GetString(109126), StringResources.GetString(109126) },
                        { StringResources.GetString(109174), StringResources.GetString(109174) },
                        { StringResources.GetString(109080), StringResources.GetString(109080) },
                        { StringResources.GetString(106545), StringResources.GetString(106545) },
                        { StringResources.GetString(107464), StringResources.GetString(107464) },
                        { StringResources.GetString(107507), StringResources.GetString(107507) },
                        { StringResources.GetString(107488), StringResources.GetString(107488) },
                        { StringResources.GetString(107414), StringResources.GetString(107414) },
                        { StringResources.GetString(107453), StringResources.GetString(107453) },
                        { StringResources.GetString(107426), StringResources.GetString(107426) },
                        { StringResources.GetString(107338), StringResources.GetString(107338) },
                        { StringResources.GetString(107370), StringResources.GetString(107370) },
                        { StringResources.GetString(107323), StringResources.GetString(107323) },
                        { StringResources.GetString(107300), StringResources.GetString(107300) },
                        { StringResources.GetString(107204), StringResources.GetString(107204) },
                        { StringResources.GetString(107235), StringResources.GetString(107235) },
                        { StringResources.GetString(107140), StringResources.GetString(107140) }
                    };

                    // Four integer settings. int.TryParse rejects "10.5" and values above
                    // 2147483647, and those are skipped.
                    var intMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(107191), StringResources.GetString(107191) },
                        { StringResources.GetString(107172), StringResources.GetString(107172) },
                        { StringResources.GetString(107081), StringResources.GetString(107081) },
                        { StringResources.GetString(107121), StringResources.GetString(107121) }
                    };

                    foreach (var mapping in stringMappings)
                    {
                        string key = mapping.Key.ToLower();
                        string value = String.Empty;
                        // Key lower-cased before comparing with the resource, so only that one
                        // setting goes through ReplaceLegacyToken.
                        if (String.Equals(key, StringResources.GetString(107024)))
                        {
                            value = ReplaceLegacyToken(GetSettingValue(settingsNode, mapping.Key));
                        }
                        else
                        {
                            value = GetSettingValue(settingsNode, mapping.Key);
                        }

                        if (!String.IsNullOrEmpty(value))
                        {
                            updated |= SetJsonValue(generalSettings, mapping.Value, value);
                        }
                    }

                    foreach (var mapping in boolMappings)
                    {
                        string value = GetSettingValue(settingsNode, mapping.Key);
                        if (!String.IsNullOrEmpty(value))
                        {
                            bool boolValue;
                            if (bool.TryParse(value, out boolValue))
                            {
                                // The boolean overload stores a real JSON boolean, not the text.
                                updated |= SetJsonValue(generalSettings, mapping.Value, boolValue);
                            }
                        }
                    }

                    foreach (var mapping in intMappings)
                    {
                        string value = GetSettingValue(settingsNode, mapping.Key);
                        if (!String.IsNullOrEmpty(value))
                        {
                            int intValue;
                            if (int.TryParse(value, out intValue))
                            {
                                // The int overload stores a JSON number.
                                updated |= SetJsonValue(generalSettings, mapping.Value, intValue);
                            }
                        }
                    }

                    // Runs after all loops and writes a fixed value to the first optional key.
                    // Even when includeConnectionSettings copied that key from web.config, the
                    // value ends up fixed. For example, a copied "X" is first written and then
                    // replaced.
                    updated |= SetJsonValue(generalSettings, StringResources.GetString(110764), StringResources.GetString(107022));
                }

                XmlNode connectionStringsNode = doc.SelectSingleNode(StringResources.GetString(107064));
                if (connectionStringsNode != null)
                {
                    // Two connection entry queries are tried in turn. The first one found is used.
                    XmlNode connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(122330));
                    if (connectionNode == null)
                    {
                        connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(122253));
                    }

                    if (connectionNode != null)
                    {
                        XmlAttribute connectionAttribute = connectionNode.Attributes[StringResources.GetString(122222)];
                        string connectionString = connectionAttribute == null ? null : connectionAttribute.Value;
                        if (!String.IsNullOrEmpty(connectionString))
                        {
                            // NormalizeConnectionString tidies the separators and appends a
                            // resource part when it is missing, before the value is stored.
                            connectionString = NormalizeConnectionString(connectionString);
                            updated |= SetJsonValue(connectionSettings, StringResources.GetString(122143), connectionString);
                        }
                    }
                }

                if (updated)
                {
                    generalSettings[StringResources.GetString(113536)] = new JValue(true);
                    File.WriteAllText(appSettingsFile, appJson.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = String.Concat(new string[] { StringResources.GetString(122113), webConfigFile, StringResources.GetString(122053), appSettingsFile, StringResources.GetString(122106) });
                }
                else
                {
                    message = StringResources.GetString(122108);
                }
            }
            catch (Exception e)
            {
                message = String.Concat(StringResources.GetString(122040), e.Message);
                return false;
            }

            return updated;
        }

        /// <summary>
        /// Migrates the CustomerPortal API web.config settings to appsettings.json
        /// </summary>
        public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // Migrates the customer portal API web.config into appsettings JSON. One setting goes
            // to the JSON root and the rest to the general section. The connection string is read
            // only when includeConnectionSettings is true.
            bool updated = false;

            if (!File.Exists(webConfigFile))
            {
                message = String.Concat(StringResources.GetString(121194), webConfigFile, StringResources.GetString(121144));
                return false;
            }

            if (!File.Exists(appSettingsFile))
            {
                message = String.Concat(StringResources.GetString(120010), appSettingsFile, StringResources.GetString(121144));
                return false;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(webConfigFile);

                JObject appJson = JObject.Parse(File.ReadAllText(appSettingsFile));

                if (appJson[StringResources.GetString(119079)] == null)
                {
                    appJson[StringResources.GetString(119079)] = new JObject();
                }

                JObject generalSettings = (JObject)appJson[StringResources.GetString(119079)];

                if ((generalSettings[StringResources.GetString(118981)] != null) && generalSettings[StringResources.GetString(118981)].Value<bool>())
                {
                    message = String.Concat(StringResources.GetString(118927), appSettingsFile, StringResources.GetString(118954));
                    return false;
                }

                if (appJson[StringResources.GetString(118864)] == null)
                {
                    appJson[StringResources.GetString(118864)] = new JObject();
                }

                JObject connectionSettings = (JObject)appJson[StringResources.GetString(118864)];
                XmlNode settingsNode = doc.SelectSingleNode(StringResources.GetString(118850));

                if (settingsNode != null)
                {
                    // Two string settings that are always copied. The first of them goes to the
                    // JSON root rather than the general section.
                    var stringMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(118896), StringResources.GetString(118896) },
                        { StringResources.GetString(119797), StringResources.GetString(119797) }
                    };

                    // Six more settings when connection settings are included. Three of them are
                    // renamed.
                    if (includeConnectionSettings)
                    {
                        stringMappings.Add(StringResources.GetString(119696), StringResources.GetString(119696));
                        stringMappings.Add(StringResources.GetString(119689), StringResources.GetString(119588));
                        stringMappings.Add(StringResources.GetString(119438), StringResources.GetString(119473));
                        stringMappings.Add(StringResources.GetString(119528), StringResources.GetString(119526));
                        stringMappings.Add(StringResources.GetString(119444), StringResources.GetString(119444));
                        stringMappings.Add(StringResources.GetString(119372), StringResources.GetString(119372));
                    }

                    var intMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(119352), StringResources.GetString(119352) }
                    };

                    var boolMappings = new Dictionary<string, string>
                    {
                        { StringResources.GetString(117984), StringResources.GetString(117984) },
                        { StringResources.GetString(117893), StringResources.GetString(117893) }
                    };

                    foreach (var mapping in stringMappings)
                    {
                        string key = mapping.Key.ToLower();
                        string value = String.Empty;
                        // Only the key equal to the resource after lower-casing gets
                        // ReplaceLegacyToken.
                        if (String.Equals(key, StringResources.GetString(117855)))
                        {
                            value = ReplaceLegacyToken(GetAppSettingValue(settingsNode, mapping.Key));
                        }
                        else
                        {
                            value = GetAppSettingValue(settingsNode, mapping.Key);
                        }

                        if (!String.IsNullOrEmpty(value))
                        {
                            // Keys are matched here with ordinal, case-sensitive equality against
                            // the first mapping key, sending that one value to the root object.
                            if (String.Equals(mapping.Key, StringResources.GetString(118896)))
                            {
                                updated |= SetJsonValue(appJson, mapping.Value, value);
                            }
                            else
                            {
                                updated |= SetJsonValue(generalSettings, mapping.Value, value);
                            }
                        }
                    }

                    foreach (var mapping in intMappings)
                    {
                        string value = GetAppSettingValue(settingsNode, mapping.Key);
                        if (!String.IsNullOrEmpty(value))
                        {
                            int intValue;
                            if (int.TryParse(value, out intValue))
                            {
                                updated |= SetJsonValue(generalSettings, mapping.Value, intValue);
                            }
                        }
                    }

                    foreach (var mapping in boolMappings)
                    {
                        string value = GetAppSettingValue(settingsNode, mapping.Key);
                        if (!String.IsNullOrEmpty(value))
                        {
                            bool boolValue;
                            if (bool.TryParse(value, out boolValue))
                            {
                                updated |= SetJsonValue(generalSettings, mapping.Value, boolValue);
                            }
                        }
                    }

                    // Runs after the mapping loops and forces the first optional key in the
                    // general section to a fixed value, overriding any copied value.
                    updated |= SetJsonValue(generalSettings, StringResources.GetString(119696), StringResources.GetString(117880));
                }

                // The connection string is read only when requested, unlike the customer site
                // migration, which always reads it.
                if (includeConnectionSettings)
                {
                    XmlNode connectionStringsNode = doc.SelectSingleNode(StringResources.GetString(117876));
                    if (connectionStringsNode != null)
                    {
                        // The lookups run in order, and the first node found wins.
                        XmlNode connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(117763));
                        if (connectionNode == null)
                        {
                            connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(117763));
                        }

                        if (connectionNode == null)
                        {
                            connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(117599));
                        }

                        if (connectionNode == null)
                        {
                            connectionNode = connectionStringsNode.SelectSingleNode(StringResources.GetString(117517));
                        }

                        if (connectionNode != null)
                        {
                            XmlAttribute connectionAttribute = connectionNode.Attributes[StringResources.GetString(117464)];
                            string connectionString = connectionAttribute == null ? null : connectionAttribute.Value;
                            if (!String.IsNullOrEmpty(connectionString))
                            {
                                // Stored as read, with no normalisation.
                                updated |= SetJsonValue(connectionSettings, StringResources.GetString(117440), connectionString);
                            }
                        }
                    }
                }

                if (updated)
                {
                    generalSettings[StringResources.GetString(118981)] = new JValue(true);
                    File.WriteAllText(appSettingsFile, appJson.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = String.Concat(new string[] { StringResources.GetString(117490), webConfigFile, StringResources.GetString(117399), appSettingsFile, StringResources.GetString(117388) });
                }
                else
                {
                    message = StringResources.GetString(117376);
                }
            }
            catch (Exception e)
            {
                message = String.Concat(StringResources.GetString(117275), e.Message);
                return false;
            }

            return updated;
        }

        /// <summary>
        /// Returns an attribute of the first matching node. The result is null when either the node
        /// or the attribute is missing, and an empty attribute gives "", which callers skip.
        /// </summary>
        private static string GetAppSettingValue(XmlNode settingsNode, string key)
        {
            // key is spliced between two resource fragments to form the XPath, so quote characters
            // in it alter the query.
            XmlNode node = settingsNode.SelectSingleNode(String.Concat(StringResources.GetString(116380), key, StringResources.GetString(116410)));
            if (node == null)
            {
                return null;
            }

            XmlAttribute valueAttribute = node.Attributes[StringResources.GetString(116282)];
            if (valueAttribute == null)
            {
                return null;
            }

            return valueAttribute.Value;
        }
        #endregion

        #region AppSettings files
        /// <summary>
        /// Updates the connection and key settings of the appsettings files below a root folder
        /// </summary>
        public static bool UpdateAppSettingsFiles(string rootFolder, string dbServer, string dbName, string dbUser, string dbPassword, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out List<string> messages)
        {
            // One message is added per file, in the order of the files array, whether or not the
            // file changed.
            messages = new List<string>();
            bool updated = false;
            // An empty result, when the server or database is missing, makes UpdateAppSettingsFile
            // leave existing connection strings alone.
            string connectionString = BuildConnectionString(dbServer, dbName, dbUser, dbPassword, azureService);
            string customerPortalBaseUrl = String.Empty;

            if (!String.IsNullOrEmpty(customerPortalAppUrl))
            {
                try
                {
                    customerPortalBaseUrl = new Uri(customerPortalAppUrl).GetLeftPart(UriPartial.Authority);
                }
                catch
                {
                }
            }

            // Four fixed relative paths under rootFolder. A missing file only yields a message and
            // does not stop the others.
            string[] files = new string[]
            {
                Path.Combine(rootFolder, StringResources.GetString(114690)),
                Path.Combine(rootFolder, StringResources.GetString(115680)),
                Path.Combine(rootFolder, StringResources.GetString(115542)),
                Path.Combine(rootFolder, StringResources.GetString(115464))
            };

            for (int i = 0; i < files.Length; i++)
            {
                string message;
                bool fileUpdated = UpdateAppSettingsFile(files[i], rootFolder, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, azureService, customerPortalBaseUrl, out message);
                messages.Add(message);
                // True if any one file changed. A failure in one file does not reset this.
                updated |= fileUpdated;
            }

            return updated;
        }

        private static bool UpdateAppSettingsFile(string appSettingsFile, string rootFolder, string connectionString, string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalBaseUrl, out string message)
        {
            // Applies connection string, keys, URL and base path to one appsettings file, and
            // reports what happened through message.
            message = String.Empty;
            bool updated = false;

            if (!File.Exists(appSettingsFile))
            {
                message = String.Concat(StringResources.GetString(115274), appSettingsFile);
                return false;
            }

            try
            {
                JObject json = JObject.Parse(File.ReadAllText(appSettingsFile));

                // The top-level section is looked up case-insensitively through FindProperty.
                JProperty connectionStringsProperty = FindProperty(json, StringResources.GetString(115308));
                if (connectionStringsProperty != null)
                {
                    if (!String.IsNullOrEmpty(connectionString))
                    {
                        // Casting a non-object value to JObject throws, and the catch then reports
                        // the file and returns false without writing.
                        JProperty connectionProperty = FindProperty((JObject)connectionStringsProperty.Value, StringResources.GetString(130525));
                        if (connectionProperty != null)
                        {
                            // Only an existing connection property is replaced. A missing one is
                            // never added.
                            if (connectionProperty.Value.Value<string>() != connectionString)
                            {
                                connectionProperty.Value = new JValue(connectionString);
                                updated = true;
                            }
                        }
                    }
                }

                JProperty settingsProperty = FindProperty(json, StringResources.GetString(130388));
                if (settingsProperty != null)
                {
                    JObject settings = (JObject)settingsProperty.Value;
                    // The keys and URL are written even when empty, so passing an empty key
                    // replaces a stored one with "".
                    updated |= SetJsonValue(settings, StringResources.GetString(129139), communicationEncryptionKey);
                    updated |= SetJsonValue(settings, StringResources.GetString(129118), adminEncryptionKey);
                    updated |= SetJsonValue(settings, StringResources.GetString(130368), webServiceUrl);
                    // bool.ToString gives "True" or "False", so this setting is stored as text,
                    // not as a JSON boolean.
                    updated |= SetJsonValue(settings, StringResources.GetString(130325), azureService.ToString());

                    if (azureService)
                    {
                        // Azure deployments get an empty base path.
                        updated |= SetJsonValue(settings, StringResources.GetString(129054), "");
                    }
                    else
                    {
                        string customerFolder = GetCustomerFolderPrefix(webServiceUrl);
                        // Trailing separators are trimmed so GetFileName returns the last folder.
                        // For example, "C:\sites\Root\" gives "Root", which ExtractPathAfterFolder
                        // then looks for inside the file's path.
                        string rootFolderName = Path.GetFileName(rootFolder.TrimEnd(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }));
                        string relativePath = ExtractPathAfterFolder(appSettingsFile, rootFolderName);
                        // With a customer folder from the URL, the base path is a resource prefix,
                        // the folder and the relative path. Without one, it is the relative path
                        // alone.
                        string basePath = String.IsNullOrEmpty(customerFolder) ? relativePath : String.Concat(StringResources.GetString(129086), customerFolder, relativePath);
                        updated |= SetJsonValue(settings, StringResources.GetString(129054), basePath);
                    }
                }

                if (!String.IsNullOrEmpty(customerPortalBaseUrl))
                {
                    // Ordinal, case-sensitive substring checks on the file path decide whether the
                    // portal base URL goes into this file's root object. Both substrings must be
                    // present.
                    if (appSettingsFile.Contains(StringResources.GetString(130010)))
                    {
                        if (appSettingsFile.Contains(StringResources.GetString(129007)))
                        {
                            updated |= SetJsonValue(json, StringResources.GetString(128907), customerPortalBaseUrl);
                        }
                    }
                }

                if (updated)
                {
                    // Written only on change, with indentation.
                    File.WriteAllText(appSettingsFile, json.ToString(Newtonsoft.Json.Formatting.Indented));
                    message = String.Concat(StringResources.GetString(128943), appSettingsFile);
                }
                else
                {
                    message = String.Concat(StringResources.GetString(128857), appSettingsFile);
                }
            }
            catch (Exception e)
            {
                // The message names the file and the exception text. The file is left as it was,
                // because the write happens last.
                message = String.Concat(StringResources.GetString(128845), appSettingsFile, StringResources.GetString(127940), e.Message);
                return false;
            }

            return updated;
        }

        private static JProperty FindProperty(JObject json, string name)
        {
            // JSON allows names that differ only in case. The first such property in document
            // order wins. Only direct properties are searched, not nested ones.
            return json.Properties().FirstOrDefault(property => String.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns true when it added or changed the property. An existing property keeps its
        /// original casing. For example, with {"Key":"a"}, setting "key" to "a" returns false,
        /// while setting it to "b" changes the value and the name stays "Key".
        /// </summary>
        private static bool SetJsonValue(JObject json, string name, string value)
        {
            JProperty property = FindProperty(json, name);
            if (property != null)
            {
                if (property.Value.Value<string>() != value)
                {
                    property.Value = new JValue(value);
                    return true;
                }
            }
            else
            {
                // A missing property is added at the end of the object under the casing the caller
                // passed.
                json.Add(name, new JValue(value));
                return true;
            }

            return false;
        }

        /// <summary>
        /// An existing value is converted with Value&lt;bool&gt;(). If it cannot be converted, that
        /// throws to the caller's catch.
        /// </summary>
        private static bool SetJsonValue(JObject json, string name, bool value)
        {
            JProperty property = FindProperty(json, name);
            if (property != null)
            {
                if (property.Value.Value<bool>() == value)
                {
                    return false;
                }

                property.Value = new JValue(value);
                return true;
            }

            json.Add(name, new JValue(value));
            return true;
        }

        /// <summary>
        /// Same add-or-replace rule for integers. An existing value that cannot be converted to int
        /// throws to the caller.
        /// </summary>
        private static bool SetJsonValue(JObject json, string name, int value)
        {
            JProperty property = FindProperty(json, name);
            if (property != null)
            {
                if (property.Value.Value<int>() == value)
                {
                    return false;
                }

                property.Value = new JValue(value);
                return true;
            }

            json.Add(name, new JValue(value));
            return true;
        }

        /// <summary>
        /// Both server and database are required, and either one missing gives an empty string.
        /// User and password are inserted as given, even when empty.
        /// </summary>
        private static string BuildConnectionString(string dbServer, string dbName, string dbUser, string dbPassword, bool azureService)
        {
            if (String.IsNullOrEmpty(dbServer) || String.IsNullOrEmpty(dbName))
            {
                return String.Empty;
            }

            // azureService picks one of two resource prefixes. The rest of the string has the same
            // shape in both cases.
            string prefix = azureService ? StringResources.GetString(127719) : StringResources.GetString(127724);
            // The parts go in a fixed order: resource text, prefix, server, database, user,
            // password, resource text. Each value is joined to the next by a resource separator.
            return String.Concat(new string[] { StringResources.GetString(127632), prefix, StringResources.GetString(127626), dbServer, StringResources.GetString(127672), dbName, StringResources.GetString(127658), dbUser, StringResources.GetString(127652), dbPassword, StringResources.GetString(127558) });
        }
        #endregion

        #region Url and path helpers
        /// <summary>
        /// Returns a resource prefix plus the URL path segment that comes just before the first
        /// segment starting with a resource marker. The result is empty when there is no marker,
        /// when the marker has no preceding folder, or when the URL is invalid.
        /// </summary>
        private static string GetCustomerFolderPrefix(string webServiceUrl)
        {
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return String.Empty;
            }

            try
            {
                string[] segments = new Uri(webServiceUrl).Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    if (segments[i].TrimEnd(new char[] { '/' }).StartsWith(StringResources.GetString(126401), StringComparison.OrdinalIgnoreCase))
                    {
                        // Index 0 is always the root "/", so a marker at index 1 has no folder
                        // before it and the search ends with an empty result.
                        if (i <= 1)
                        {
                            break;
                        }

                        // For example, if the marker segment is at index 2 and segment 1 is
                        // "cust/", the folder is "cust".
                        string folder = segments[i - 1].TrimEnd(new char[] { '/' });
                        return String.Concat(StringResources.GetString(125186), folder);
                    }
                }

                return String.Empty;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Same search as GetCustomerFolderPrefix, but it uses its own resource marker and returns
        /// the bare folder name without the prefix.
        /// </summary>
        public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
        {
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return String.Empty;
            }

            try
            {
                string[] segments = new Uri(webServiceUrl).Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    if (segments[i].TrimEnd(new char[] { '/' }).StartsWith(StringResources.GetString(125176), StringComparison.OrdinalIgnoreCase))
                    {
                        if (i <= 1)
                        {
                            break;
                        }

                        // Returns the segment before the marker without its trailing slash. For
                        // example, "cust/" becomes "cust".
                        return segments[i - 1].TrimEnd(new char[] { '/' });
                    }
                }

                return String.Empty;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Turns the directory of filePath into a path relative to the first folder named
        /// rootFolder, built with a resource separator. The name match ignores case. The result is
        /// empty on empty input or an error.
        /// </summary>
        public static string ExtractPathAfterFolder(string filePath, string rootFolder)
        {
            if (String.IsNullOrEmpty(filePath) || String.IsNullOrEmpty(rootFolder))
            {
                return String.Empty;
            }

            try
            {
                // Only the directory part is used, so the file name itself never appears in the
                // result.
                string directory = Path.GetDirectoryName(filePath);
                if (String.IsNullOrEmpty(directory))
                {
                    return String.Empty;
                }

                // Both separator kinds are split on, and empty entries are dropped, so
                // "C:\x\\Root" gives C:, x and Root.
                string[] parts = directory.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                int rootIndex = -1;
                for (int i = 0; i < parts.Length; i++)
                {
                    if (String.Equals(parts[i], rootFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        rootIndex = i;
                        break;
                    }
                }

                // If rootFolder is not found, or is the last directory, the result is the
                // separator plus the last directory name. A file directly in "Root" therefore
                // gives separator + "Root".
                if ((rootIndex < 0) || (rootIndex >= parts.Length - 1))
                {
                    return String.Concat(StringResources.GetString(125063), Path.GetFileName(directory));
                }

                List<string> remainingParts = new List<string>();
                for (int i = rootIndex + 1; i < parts.Length; i++)
                {
                    remainingParts.Add(parts[i]);
                }

                // Every part after the root is joined. For "C:\x\Root\api\v1\appsettings.json" and
                // "Root", the parts are C:, x, Root, api and v1, the root index is 2, and the
                // result is separator, "api", separator, "v1".
                return String.Concat(StringResources.GetString(125063), String.Join(StringResources.GetString(125063), remainingParts));
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Collects old settings from up to three legacy config files under mainDirectory. The keys
        /// and connection string come only from the main web.config. The site and portal configs
        /// contribute only the web service URL.
        /// </summary>
        public static bool ExtractLegacySettings(string mainDirectory, out string connectionString, out string communicationEncryptionKey, out string adminEncryptionKey, out string webServiceUrl, out List<string> messages)
        {
            connectionString = String.Empty;
            communicationEncryptionKey = String.Empty;
            adminEncryptionKey = String.Empty;
            webServiceUrl = String.Empty;
            messages = new List<string>();

            // Two candidate names. The first one that exists is used, and if neither exists this
            // step is skipped.
            string webConfigFile = Path.Combine(mainDirectory, StringResources.GetString(125901));
            if (!File.Exists(webConfigFile))
            {
                webConfigFile = Path.Combine(mainDirectory, StringResources.GetString(125848));
            }

            if (File.Exists(webConfigFile))
            {
                messages.Add(String.Concat(StringResources.GetString(124549), webConfigFile));

                string legacyCommunicationKey, legacyAdminKey, legacyConnectionString, legacyMessage;
                // Only a fully successful read, with both keys and the connection string present,
                // is copied to the out values. A partial read adds just a message.
                if (ExtractQlmSettingsFromWebConfig(webConfigFile, out legacyCommunicationKey, out legacyAdminKey, out legacyConnectionString, out legacyMessage))
                {
                    communicationEncryptionKey = legacyCommunicationKey;
                    adminEncryptionKey = legacyAdminKey;
                    connectionString = legacyConnectionString;
                    messages.Add(String.Concat(StringResources.GetString(124511), legacyMessage));
                }
                else
                {
                    messages.Add(String.Concat(StringResources.GetString(124535), legacyMessage));
                }
            }

            // Each site config candidate comes with its own application name, which scopes the
            // XPath lookups in that file.
            string applicationName = StringResources.GetString(124513);
            string siteConfigFile = Path.Combine(mainDirectory, StringResources.GetString(124433));
            if (!File.Exists(siteConfigFile))
            {
                siteConfigFile = Path.Combine(mainDirectory, StringResources.GetString(124476));
                applicationName = StringResources.GetString(123353);
            }

            string siteCommunicationKey, siteAdminKey, siteConnectionString, siteWebServiceUrl, siteMessage;
            if (File.Exists(siteConfigFile))
            {
                messages.Add(String.Concat(StringResources.GetString(123339), siteConfigFile));
                // The site result is accepted when every value was found or, failing that, when at
                // least the URL was found. The site file's keys and connection string are not
                // used.
                if (ExtractQlmSettingsFromCustomerSiteWebConfig(siteConfigFile, applicationName, out siteCommunicationKey, out siteAdminKey, out siteConnectionString, out siteWebServiceUrl, out siteMessage) || !String.IsNullOrEmpty(siteWebServiceUrl))
                {
                    if (!String.IsNullOrEmpty(siteWebServiceUrl))
                    {
                        webServiceUrl = siteWebServiceUrl;
                    }

                    messages.Add(siteMessage);
                }
            }

            // The portal config is consulted only when no URL has been found yet.
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                string portalConfigFile = Path.Combine(mainDirectory, StringResources.GetString(123364));
                if (File.Exists(portalConfigFile))
                {
                    messages.Add(String.Concat(StringResources.GetString(123273), portalConfigFile));

                    string portalCommunicationKey, portalAdminKey, portalConnectionString, portalWebServiceUrl, portalMessage;
                    // Here the URL is used only when the portal read fully succeeded, unlike the
                    // site step above.
                    if (ExtractQlmSettingsFromPortalWebConfig(portalConfigFile, out portalCommunicationKey, out portalAdminKey, out portalConnectionString, out portalWebServiceUrl, out portalMessage))
                    {
                        if (!String.IsNullOrEmpty(portalWebServiceUrl))
                        {
                            webServiceUrl = portalWebServiceUrl;
                        }

                        messages.Add(portalMessage);
                    }
                }
            }

            if (!String.IsNullOrEmpty(webServiceUrl))
            {
                // ReplaceLegacyToken is applied only when the whole URL equals a resource value,
                // compared ignoring case. The rewritten URL is then logged.
                if (String.Equals(webServiceUrl, StringResources.GetString(123307), StringComparison.OrdinalIgnoreCase))
                {
                    webServiceUrl = ReplaceLegacyToken(webServiceUrl);
                    messages.Add(String.Concat(StringResources.GetString(123228), webServiceUrl));
                }
            }

            // Success needs the connection string and both keys. The web service URL is optional.
            return !String.IsNullOrEmpty(connectionString) && !String.IsNullOrEmpty(communicationEncryptionKey) && !String.IsNullOrEmpty(adminEncryptionKey);
        }

        /// <summary>
        /// Runs two case-insensitive regex replacements, but only when the whole URL equals a
        /// resource value, ignoring case. Any other URL, including null or empty, is returned
        /// unchanged.
        /// </summary>
        private static string NormalizeLegacyUrl(string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                if (String.Equals(url, StringResources.GetString(123034), StringComparison.OrdinalIgnoreCase))
                {
                    url = Regex.Replace(url, StringResources.GetString(123055), StringResources.GetString(122945), RegexOptions.IgnoreCase);
                    url = Regex.Replace(url, StringResources.GetString(122983), StringResources.GetString(122945), RegexOptions.IgnoreCase);
                }
            }

            return url;
        }

        /// <summary>
        /// Two cases, decided by a resource marker. Without the marker, the string is kept as is
        /// apart from possibly appending a resource part. With it, the string is split on ';', each
        /// part is trimmed, and the parts are rejoined before that append.
        /// </summary>
        private static string NormalizeConnectionString(string connectionString)
        {
            if (String.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }

            if (connectionString.IndexOf(StringResources.GetString(122892), StringComparison.OrdinalIgnoreCase) < 0)
            {
                // The appended part is added only when it is not already present,
                // case-insensitively. Trailing ';' characters are trimmed first so the joint does
                // not double up.
                if (connectionString.IndexOf(StringResources.GetString(122933), StringComparison.OrdinalIgnoreCase) < 0)
                {
                    connectionString = String.Concat(connectionString.TrimEnd(new char[] { ';' }), StringResources.GetString(136445));
                }

                return connectionString;
            }

            // Empty entries are dropped by the split, and whitespace-only entries are dropped
            // after trimming. For "a=1; ;b=2;" the parts "a=1", " " and "b=2" become "a=1" and
            // "b=2".
            string[] parts = connectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> values = new List<string>();
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (!String.IsNullOrEmpty(part))
                {
                    values.Add(part);
                }
            }

            // The kept parts are rejoined with a resource separator, and the same append rule then
            // applies to the joined text.
            string result = String.Join(StringResources.GetString(136346), values);
            if (result.IndexOf(StringResources.GetString(122933), StringComparison.OrdinalIgnoreCase) < 0)
            {
                result = String.Concat(result.TrimEnd(new char[] { ';' }), StringResources.GetString(136445));
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the URL from scheme and authority plus every path segment before the first one
        /// that starts with a resource marker, without a trailing slash. The result is empty on
        /// null, empty or invalid input.
        /// </summary>
        public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
        {
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return String.Empty;
            }

            try
            {
                Uri uri = new Uri(webServiceUrl);
                string[] segments = uri.Segments;
                string path = "";
                for (int i = 0; i < segments.Length; i++)
                {
                    if (segments[i].TrimEnd(new char[] { '/' }).StartsWith(StringResources.GetString(137211), StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }

                    path = String.Concat(path, segments[i]);
                }

                // Authority includes any non-default port. When no marker is found, the whole
                // path, including any file name, is kept.
                return String.Concat(uri.Scheme, StringResources.GetString(137091), uri.Authority, path.TrimEnd(new char[] { '/' }));
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the URL's host as the site name, unless the host equals a resource name, starts
        /// with a resource prefix or parses as an IP address. In those cases, and for empty or
        /// invalid input, a resource default is returned.
        /// </summary>
        public static string GetIISSiteNameFromUrl(string webServiceUrl)
        {
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return StringResources.GetString(137038);
            }

            try
            {
                string host = new Uri(webServiceUrl).Host;
                IPAddress address;
                if (!String.Equals(host, StringResources.GetString(136963), StringComparison.OrdinalIgnoreCase) &&
                    !host.StartsWith(StringResources.GetString(137021)) &&
                    !IPAddress.TryParse(host, out address))
                {
                    return host;
                }

                return StringResources.GetString(137038);
            }
            catch
            {
                return StringResources.GetString(137038);
            }
        }

        /// <summary>
        /// Copies a file next to itself as name, separator, timestamp and extension, overwriting a
        /// backup of the same name, and returns the backup's path. For example, "app.config"
        /// becomes "app", separator, timestamp, ".config".
        /// </summary>
        private static string BackupFile(string file)
        {
            string directory = Path.GetDirectoryName(file);
            // GetDirectoryName returns null for a root path. The directory then falls back to a
            // resource value.
            if (directory == null)
            {
                directory = StringResources.GetString(137015);
            }

            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file);
            string timestamp = DateTime.Now.ToString(StringResources.GetString(137001));
            string backupName = String.Concat(name, StringResources.GetString(137015), timestamp, extension);
            string backupFile = Path.Combine(directory, backupName);
            File.Copy(file, backupFile, true);
            return backupFile;
        }
        #endregion

        #region IIS
        /// <summary>
        /// Attempts all four pools even after a failure, so every pool is tried and every message
        /// collected. The success message is added only if every pool succeeded.
        /// </summary>
        public static bool CreateIISPools(string poolNamePrefix, out List<string> messages)
        {
            messages = new List<string>();
            bool rc = true;
            string[] poolNames = new string[] { StringResources.GetString(136925), StringResources.GetString(136901), StringResources.GetString(136950), StringResources.GetString(136861) };

            for (int i = 0; i < poolNames.Length; i++)
            {
                string poolName = poolNames[i];
                // An empty prefix uses the bare resource pool name. Otherwise the prefix is joined
                // directly in front, with no separator.
                if (!CreateIISPool(String.IsNullOrEmpty(poolNamePrefix) ? poolName : String.Concat(poolNamePrefix, poolName), messages))
                {
                    rc = false;
                }
            }

            if (rc)
            {
                messages.Add(StringResources.GetString(136838));
            }

            return rc;
        }

        /// <summary>
        /// Creates the pool if it is not listed yet, and in either case applies the settings in
        /// ConfigureIISPool. messages may be null, and every Add goes through ?. for that reason.
        /// </summary>
        public static bool CreateIISPool(string poolName, List<string> messages = null)
        {
            messages?.Add(String.Concat(StringResources.GetString(136771), poolName));

            try
            {
                // Without the tool nothing can be done, and the method returns false.
                if (!File.Exists(AppCmdPath))
                {
                    messages?.Add(StringResources.GetString(136759));
                    return false;
                }

                var listResult = RunAppCmd(String.Concat(StringResources.GetString(135668), poolName));
                // The list output is checked with Contains, so any output text that includes
                // poolName, such as a longer pool name containing it, counts as existing. An
                // existing pool still gets reconfigured.
                if ((listResult.ExitCode == 0) && listResult.Output.Contains(poolName))
                {
                    messages?.Add(String.Concat(StringResources.GetString(135576), poolName, StringResources.GetString(135583)));
                    return ConfigureIISPool(poolName, messages);
                }

                var addResult = RunAppCmd(String.Concat(StringResources.GetString(135606), poolName));
                // A failed add reports the tool's error output and skips configuration.
                if (addResult.ExitCode != 0)
                {
                    messages?.Add(String.Concat(StringResources.GetString(135513), addResult.Error));
                    return false;
                }

                return ConfigureIISPool(poolName, messages);
            }
            catch (Exception e)
            {
                messages?.Add(String.Concat(StringResources.GetString(135450), e.Message));
                return false;
            }
        }

        /// <summary>
        /// Runs four setting commands on the pool. Only the first two exit codes choose which
        /// message is logged, and the method returns true either way unless an exception occurs.
        /// </summary>
        private static bool ConfigureIISPool(string poolName, List<string> messages)
        {
            try
            {
                var firstResult = RunAppCmd(String.Concat(StringResources.GetString(135442), poolName, StringResources.GetString(135478)));
                var secondResult = RunAppCmd(String.Concat(StringResources.GetString(135442), poolName, StringResources.GetString(135364)));
                // The third and fourth commands run without their results being checked.
                RunAppCmd(String.Concat(StringResources.GetString(135442), poolName, StringResources.GetString(135397)));
                RunAppCmd(String.Concat(StringResources.GetString(135442), poolName, StringResources.GetString(135299)));

                if ((firstResult.ExitCode == 0) && (secondResult.ExitCode == 0))
                {
                    messages?.Add(String.Concat(StringResources.GetString(135255), poolName, StringResources.GetString(135246)));
                    return true;
                }

                messages?.Add(StringResources.GetString(135273));
                return true;
            }
            catch (Exception e)
            {
                messages?.Add(String.Concat(StringResources.GetString(135216), e.Message));
                return false;
            }
        }

        /// <summary>
        /// A missing tool counts as success, with nothing to delete. Otherwise the result is true
        /// only when the delete command exits with code 0.
        /// </summary>
        public static bool DeleteIISPool(string poolName, List<string> messages = null)
        {
            messages?.Add(String.Concat(StringResources.GetString(136136), poolName));

            try
            {
                if (!File.Exists(AppCmdPath))
                {
                    return true;
                }

                return RunAppCmd(String.Concat(StringResources.GetString(136168), poolName)).ExitCode == 0;
            }
            catch (Exception e)
            {
                messages?.Add(String.Concat(StringResources.GetString(136086), e.Message));
                return false;
            }
        }

        /// <summary>
        /// Makes sure every intermediate level of a nested application path exists as an IIS
        /// application, creating folders and pools as needed. It always returns true, and problems
        /// are reported only through messages.
        /// </summary>
        private static bool CreateParentApplications(string siteName, string applicationPath, string parentPhysicalPath, string poolName, List<string> messages)
        {
            // For "/a/b/c" the parts are "a", "b" and "c". A single part has no parents, so the
            // method returns at once.
            string[] parts = applicationPath.Trim(new char[] { '/' }).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 1)
            {
                return true;
            }

            string currentPath = "";
            string physicalPath = parentPhysicalPath;

            // The last part is left to the caller. For "/a/b/c" this loop handles "a" and then "a"
            // followed by "b", extending both the site path and the physical path by one level
            // each time.
            for (int i = 0; i < parts.Length - 1; i++)
            {
                currentPath = String.Concat(currentPath, StringResources.GetString(136042), parts[i]);
                physicalPath = Path.Combine(physicalPath, parts[i]);
                // All applications are listed on each pass, and existence is decided by a line
                // that starts with a prefix built from site name and current path, ignoring case.
                var listResult = RunAppCmd(StringResources.GetString(136106));
                string applicationPrefix = String.Concat(StringResources.GetString(136044), siteName, currentPath, StringResources.GetString(136034));

                bool applicationExists = (listResult.ExitCode == 0) &&
                                         !String.IsNullOrWhiteSpace(listResult.Output) &&
                                         listResult.Output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Any(line => line.StartsWith(applicationPrefix, StringComparison.OrdinalIgnoreCase));

                if (applicationExists)
                {
                    messages?.Add(String.Concat(StringResources.GetString(136036), siteName, currentPath, StringResources.GetString(135945)));
                }
                else
                {
                    string directoryPath = String.Concat(siteName, currentPath, StringResources.GetString(136042));
                    // If a virtual directory already exists at this path, it is deleted first, so
                    // that an application can be created in its place.
                    var directoryResult = RunAppCmd(String.Concat(StringResources.GetString(135995), directoryPath, StringResources.GetString(136034)));
                    bool isVirtualDirectory = (directoryResult.ExitCode == 0) &&
                                              !String.IsNullOrWhiteSpace(directoryResult.Output) &&
                                              (directoryResult.Output.IndexOf(String.Concat(StringResources.GetString(135991), directoryPath, StringResources.GetString(136034)), StringComparison.OrdinalIgnoreCase) >= 0);

                    if (isVirtualDirectory)
                    {
                        messages?.Add(String.Concat(StringResources.GetString(135982), siteName, currentPath, StringResources.GetString(135885)));
                        var deleteResult = RunAppCmd(String.Concat(StringResources.GetString(135921), directoryPath, StringResources.GetString(136034)));
                        // A failed delete is only logged, and the application add below is still
                        // attempted.
                        if (deleteResult.ExitCode != 0)
                        {
                            messages?.Add(String.Concat(StringResources.GetString(135919), deleteResult.Error));
                        }
                    }

                    // The physical folder is created when missing. A failure is logged and does
                    // not stop the add.
                    if (!Directory.Exists(physicalPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(physicalPath);
                            messages?.Add(String.Concat(StringResources.GetString(135865), physicalPath));
                        }
                        catch (Exception e)
                        {
                            messages?.Add(String.Concat(StringResources.GetString(135846), physicalPath, StringResources.GetString(135796), e.Message));
                        }
                    }

                    if (!String.IsNullOrEmpty(poolName))
                    {
                        // A named pool is created or reconfigured before use. Without a name, a
                        // resource default pool is used and no pool is created.
                        CreateIISPool(poolName, messages);
                    }

                    string parentPoolName = String.IsNullOrEmpty(poolName) ? StringResources.GetString(135799) : poolName;
                    messages?.Add(String.Concat(new string[] { StringResources.GetString(135782), siteName, currentPath, StringResources.GetString(135684), parentPoolName, StringResources.GetString(135741) }));

                    // The add command combines site, current path, physical path and pool. A
                    // non-zero exit code is only logged.
                    var addResult = RunAppCmd(String.Concat(new string[] { StringResources.GetString(135743), siteName, StringResources.GetString(135716), currentPath, StringResources.GetString(134621), physicalPath, StringResources.GetString(134606), parentPoolName, StringResources.GetString(136034) }));
                    if (addResult.ExitCode != 0)
                    {
                        messages?.Add(String.Concat(StringResources.GetString(134643), addResult.Error));
                    }
                    else
                    {
                        messages?.Add(String.Concat(StringResources.GetString(134530), siteName, currentPath));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates or updates one IIS application under a site, first creating any parent
        /// applications for nested paths. An existing application is recreated only when
        /// forceRecreate is true. Otherwise its pool and physical path are updated in place.
        /// </summary>
        public static bool CreateIISApplication(string siteName, string applicationPath, string physicalPath, string poolName, List<string> messages = null, bool forceRecreate = false, string parentPoolName = null)
        {
            messages?.Add(String.Concat(new string[] { StringResources.GetString(134326), siteName, applicationPath, StringResources.GetString(134225), physicalPath, StringResources.GetString(134230), poolName, StringResources.GetString(134223) }));

            try
            {
                if (!File.Exists(AppCmdPath))
                {
                    messages?.Add(StringResources.GetString(134209));
                    return false;
                }

                // The path is given a leading resource prefix if it lacks one, so both "app" and
                // the prefixed form are accepted.
                if (!applicationPath.StartsWith(StringResources.GetString(134158)))
                {
                    applicationPath = String.Concat(StringResources.GetString(134158), applicationPath);
                }

                // The parent physical path is found by walking up one folder per extra path level.
                // For physicalPath "C:\w\a\b\c" and "/a/b/c" it starts at "C:\w\a\b" and goes up
                // twice to "C:\w", from which CreateParentApplications builds "C:\w\a" and
                // "C:\w\a\b".
                string parentPhysicalPath = Path.GetDirectoryName(physicalPath) ?? physicalPath;
                string[] parts = applicationPath.Trim(new char[] { '/' }).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    for (int i = 0; i < parts.Length - 1; i++)
                    {
                        parentPhysicalPath = Path.GetDirectoryName(parentPhysicalPath) ?? parentPhysicalPath;
                    }

                    // Parent applications use parentPoolName, which may be null, and then get the
                    // default pool.
                    CreateParentApplications(siteName, applicationPath, parentPhysicalPath, parentPoolName, messages);
                }

                string applicationName = String.Concat(siteName, applicationPath);
                var listResult = RunAppCmd(StringResources.GetString(134144));
                messages?.Add(String.Concat(StringResources.GetString(134201), applicationName, StringResources.GetString(135149)));

                bool exists = false;
                if ((listResult.ExitCode == 0) && !String.IsNullOrWhiteSpace(listResult.Output))
                {
                    // The existence test looks for an output line that starts with a resource
                    // fragment plus the full site and path name, ignoring case. The first such
                    // line is logged.
                    string applicationPrefix = String.Concat(StringResources.GetString(135151), applicationName, StringResources.GetString(135149));
                    string[] lines = listResult.Output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i];
                        if (line.StartsWith(applicationPrefix, StringComparison.OrdinalIgnoreCase))
                        {
                            messages?.Add(String.Concat(StringResources.GetString(135141), line));
                            exists = true;
                            break;
                        }
                    }
                }

                // When forceRecreate is set, the existing application is deleted first. Only a
                // successful delete clears exists, so a failed delete falls back to updating the
                // application in place.
                if (exists & forceRecreate)
                {
                    messages?.Add(String.Concat(StringResources.GetString(135042), applicationName, StringResources.GetString(135018)));
                    var deleteResult = RunAppCmd(String.Concat(StringResources.GetString(135023), applicationName, StringResources.GetString(135149)));
                    if (deleteResult.ExitCode == 0)
                    {
                        messages?.Add(String.Concat(StringResources.GetString(134940), applicationName, StringResources.GetString(134975)));
                        exists = false;
                    }
                    else
                    {
                        messages?.Add(String.Concat(StringResources.GetString(134870), deleteResult.Error));
                    }
                }

                if (exists)
                {
                    messages?.Add(String.Concat(StringResources.GetString(134810), applicationName, StringResources.GetString(134792)));
                    // The pool is reassigned on every update. A failure is logged, but the method
                    // still returns true.
                    var poolResult = RunAppCmd(String.Concat(new string[] { StringResources.GetString(134831), applicationName, StringResources.GetString(134745), poolName, StringResources.GetString(135149) }));
                    if (poolResult.ExitCode != 0)
                    {
                        messages?.Add(String.Concat(StringResources.GetString(134761), poolResult.Error));
                    }

                    // The physical path is changed only when the new directory exists, so an
                    // application is never pointed at a missing folder.
                    if (!String.IsNullOrEmpty(physicalPath) && Directory.Exists(physicalPath))
                    {
                        var pathResult = RunAppCmd(String.Concat(new string[] { StringResources.GetString(133587), applicationName, StringResources.GetString(132126), physicalPath, StringResources.GetString(135149) }));
                        if (pathResult.ExitCode != 0)
                        {
                            messages?.Add(String.Concat(StringResources.GetString(132148), pathResult.Error));
                        }
                    }

                    messages?.Add(String.Concat(StringResources.GetString(134810), applicationName, StringResources.GetString(133105)));
                    return true;
                }

                messages?.Add(String.Concat(StringResources.GetString(134810), applicationName, StringResources.GetString(133017)));
                // A missing physical folder is noted, but the add is still attempted. The folder
                // is not created here.
                if (!String.IsNullOrEmpty(physicalPath) && !Directory.Exists(physicalPath))
                {
                    messages?.Add(String.Concat(StringResources.GetString(133047), physicalPath));
                }

                var addResult = RunAppCmd(String.Concat(new string[] { StringResources.GetString(132943), siteName, StringResources.GetString(131645), applicationPath, StringResources.GetString(145526), physicalPath, StringResources.GetString(134745), poolName, StringResources.GetString(135149) }));
                // Only the final add command's exit code can make this method fail. Failures in
                // the earlier steps are only logged.
                if (addResult.ExitCode != 0)
                {
                    messages?.Add(String.Concat(StringResources.GetString(145511), addResult.Error));
                    return false;
                }

                messages?.Add(String.Concat(StringResources.GetString(134810), applicationName, StringResources.GetString(145412)));
                return true;
            }
            catch (Exception e)
            {
                messages?.Add(String.Concat(StringResources.GetString(146386), e.Message));
                return false;
            }
        }

        /// <summary>
        /// Reads the pool name out of the listing line for one application, between a resource
        /// start marker and a terminator. Returns null with errorMessage set on any failure, and
        /// errorMessage is empty on success.
        /// </summary>
        public static string GetIISApplicationPool(string siteName, string applicationPath, out string errorMessage)
        {
            try
            {
                if (!File.Exists(AppCmdPath))
                {
                    errorMessage = StringResources.GetString(145098);
                    return null;
                }

                if (!applicationPath.StartsWith(StringResources.GetString(145030)))
                {
                    applicationPath = String.Concat(StringResources.GetString(145030), applicationPath);
                }

                string applicationName = String.Concat(siteName, applicationPath);
                var listResult = RunAppCmd(StringResources.GetString(145080));
                // A failed or empty listing is treated as an error and returns the tool's error
                // output.
                if (!((listResult.ExitCode == 0) && !String.IsNullOrWhiteSpace(listResult.Output)))
                {
                    errorMessage = String.Concat(StringResources.GetString(145073), listResult.Error);
                    return null;
                }

                string applicationPrefix = String.Concat(StringResources.GetString(144990), applicationName, StringResources.GetString(144980));
                string[] lines = listResult.Output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    if (line.StartsWith(applicationPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        // The start marker is found ignoring case, and the pool name begins right
                        // after it.
                        int start = line.IndexOf(StringResources.GetString(144982), StringComparison.OrdinalIgnoreCase);
                        if (start >= 0)
                        {
                            start += StringResources.GetString(144982).Length;
                            int end = line.IndexOf(StringResources.GetString(145016), start);
                            // end must be past start, so an empty pool name is not accepted, and
                            // the search moves on to later lines.
                            if (end > start)
                            {
                                errorMessage = String.Empty;
                                return line.Substring(start, end - start);
                            }
                        }
                    }
                }

                // No line matched, or no line held a readable pool name. The error names the
                // application.
                errorMessage = String.Concat(StringResources.GetString(145018), applicationName, StringResources.GetString(145000));
                return null;
            }
            catch (Exception e)
            {
                errorMessage = String.Concat(StringResources.GetString(144997), e.Message);
                return null;
            }
        }

        /// <summary>
        /// Same contract as DeleteIISPool: a missing tool counts as success, and otherwise the
        /// result is whether the delete command exits with code 0.
        /// </summary>
        public static bool DeleteIISApplication(string siteName, string applicationPath, List<string> messages = null)
        {
            messages?.Add(String.Concat(StringResources.GetString(143783), siteName, applicationPath));

            try
            {
                if (!File.Exists(AppCmdPath))
                {
                    return true;
                }

                if (!applicationPath.StartsWith(StringResources.GetString(143738)))
                {
                    applicationPath = String.Concat(StringResources.GetString(143738), applicationPath);
                }

                return RunAppCmd(String.Concat(StringResources.GetString(143712), siteName, applicationPath, StringResources.GetString(143163))).ExitCode == 0;
            }
            catch (Exception e)
            {
                messages?.Add(String.Concat(StringResources.GetString(143165), e.Message));
                return false;
            }
        }

        /// <summary>
        /// Runs the tool with the given arguments and no window, capturing standard output and
        /// standard error as text. Returns the exit code with both texts. Process.Start can return
        /// null, which is reported as exit code -1 with a resource error text.
        /// </summary>
        private static (int ExitCode, string Output, string Error) RunAppCmd(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = AppCmdPath;
            startInfo.Arguments = arguments;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.CreateNoWindow = true;

            using (Process process = Process.Start(startInfo))
            {
                if (process == null)
                {
                    return (-1, String.Empty, StringResources.GetString(143159));
                }

                // Both streams are read to the end before WaitForExit. The returned ExitCode is
                // read only after the process has exited.
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, error);
            }
        }
        #endregion
    }
}
