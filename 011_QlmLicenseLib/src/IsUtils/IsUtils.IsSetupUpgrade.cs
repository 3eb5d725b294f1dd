/*
 * Reads the web service URL, two encryption keys and a connection string from an appsettings.json
 * file or from one of three Web.config layouts, and upgrades a Web.config in place. Each reader
 * first sets every out value to empty, checks that the file exists and parses it. It then looks up
 * each value on its own and returns true only when every required value is non-whitespace; parse
 * and lookup exceptions become a false result. The upgrade loads the document once and collects a
 * changed flag from its own profile-property additions and from the secret-key and authentication
 * helpers. It writes the file back only when that flag is set.
 */
using System;
using System.Xml;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Qlm4UpdateService;
using System.ServiceProcess;
using Microsoft.Win32;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// Passed to Update_SecretKey on every run of UpgradeWebConfigProfileProperties, so
        /// changing it changes the value that helper receives for every upgraded file.
        /// </summary>
        private const string DefaultSecretKey = "YOUR_DEFAULT_SECRET_KEY";
        /// <summary>
        /// Extract WebServiceUrl from appsettings.json file
        /// </summary>
        /// <param name="appSettingsPath"></param>
        /// <param name="webServiceUrl"></param>
        /// <returns></returns>
        public static bool TryExtractWebServiceUrlFromAppSettings(string appSettingsPath, out string webServiceUrl)
        {
            // The out value must be assigned before any return, so a missing file still yields an
            // empty string rather than an unassigned value.
            webServiceUrl = string.Empty;
            // A missing file gives false with no message and no exception, unlike the Web.config
            // readers, which also report a message.
            if (!File.Exists(appSettingsPath))
            {
                return false;
            }

            try
            {
                string json = File.ReadAllText(appSettingsPath);
                // These options let a hand-edited appsettings.json with // comments or a trailing
                // comma parse; without them JsonNode.Parse throws and the catch turns that into
                // false.
                JsonDocumentOptions options = new JsonDocumentOptions
                {
                    CommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true
                };
                // Parse returns null when the whole document is the JSON literal null, which the
                // next check turns into false.
                JsonNode root = JsonNode.Parse(json, null, options);
                if (root == null)
                {
                    return false;
                }

                // Indexing by name works only when the root is a JSON object; an array root
                // throws, and the catch below returns false.
                JsonNode qlmSettingsNode = root[StaticData.Constants.SECTION_QLM_SETTINGS];
                // AsObject throws if the section exists but is not an object, for example a
                // string, so that case also ends in the catch and returns false.
                JsonObject qlmSettings = qlmSettingsNode == null ? null : qlmSettingsNode.AsObject();
                if (qlmSettings != null)
                {
                    // The first non-null key wins, in this order: KEY_WEB_SERVICE_URL, then
                    // KEY_WEB_DOMAIN, then KEY_WEB_DOMAIN_LEGACY. The string cast throws for a
                    // number or object value, which the catch turns into false.
                    webServiceUrl = (string)qlmSettings[StaticData.Constants.KEY_WEB_SERVICE_URL];
                    if (webServiceUrl == null)
                    {
                        webServiceUrl = (string)qlmSettings[StaticData.Constants.KEY_WEB_DOMAIN];
                        if (webServiceUrl == null)
                        {
                            webServiceUrl = (string)qlmSettings[StaticData.Constants.KEY_WEB_DOMAIN_LEGACY];
                            if (webServiceUrl == null)
                            {
                                webServiceUrl = string.Empty;
                            }
                        }
                    }
                }

                // This uses a whitespace test while the chain above tests only for null. So a
                // section value of "" stops the chain, because it is not null, yet still sends the
                // lookup on to the root level.
                if (string.IsNullOrWhiteSpace(webServiceUrl))
                {
                    // The root level is tried with only two keys; the legacy key is looked up only
                    // inside the section.
                    JsonObject rootObject = root.AsObject();
                    webServiceUrl = (string)rootObject[StaticData.Constants.KEY_WEB_SERVICE_URL];
                    if (webServiceUrl == null)
                    {
                        webServiceUrl = (string)rootObject[StaticData.Constants.KEY_WEB_DOMAIN];
                        if (webServiceUrl == null)
                        {
                            webServiceUrl = string.Empty;
                        }
                    }
                }

                // The value is returned as found, untrimmed; success only requires that it contain
                // a non-whitespace character.
                return !string.IsNullOrWhiteSpace(webServiceUrl);
            }
            catch (Exception)
            {
                // webServiceUrl keeps whatever was last assigned before the exception, such as an
                // empty or whitespace section value, so callers should go by the return value.
                return false;
            }
        }

        /// <summary>
        /// Extract Qlm Settings From Web Config
        /// </summary>
        /// <param name="webConfigPath"></param>
        /// <param name="communicationEncryptionKey"></param>
        /// <param name="adminEncryptionKey"></param>
        /// <param name="connectionString"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool ExtractQlmSettingsFromWebConfig(string webConfigPath,
            out string communicationEncryptionKey,
            out string adminEncryptionKey,
            out string connectionString,
            out string message)
        {
            // Clearing all four outputs first means no failure path can leave a caller's earlier
            // values in place.
            communicationEncryptionKey = string.Empty;
            adminEncryptionKey = string.Empty;
            connectionString = string.Empty;
            message = string.Empty;

            try
            {
                // A missing file is reported through message with the path, and nothing is thrown.
                if (!File.Exists(webConfigPath))
                {
                    message = string.Format(
                        "ExtractQlmSettingsFromWebConfig: Web.config file not found: \n{0}", webConfigPath);
                    return false;
                }

                // Load throws on malformed XML; the catch below puts the exception text into
                // message.
                XmlDocument doc = new XmlDocument();
                doc.Load(webConfigPath);

                // Search for <add key="QlmCommunicationEncryptionKey" value="..."/>
                XmlNode communicationEncryptionKeyNode = doc.SelectSingleNode("//add[@key='QlmCommunicationEncryptionKey']");
                // The // XPath matches anywhere in the document, so if the key appears in more
                // than one add element, the first one in document order is used.
                if (communicationEncryptionKeyNode != null)
                {
                    // A missing node leaves the key empty, which later makes the method return
                    // false.
                    communicationEncryptionKey = Qlm4UpdateService.IsSetup.XmlGetAttributeValue(communicationEncryptionKeyNode);
                }

                // Search for <add key="QlmAdminEncryptionKey" value="..."/>
                XmlNode adminEncryptionKeyNode = doc.SelectSingleNode("//add[@key='QlmAdminEncryptionKey']");
                if (adminEncryptionKeyNode != null)
                {
                    adminEncryptionKey = Qlm4UpdateService.IsSetup.XmlGetAttributeValue(adminEncryptionKeyNode);
                }

                // Search for <add name="qlmData" connectionString="..."/>
                XmlNode connectionStringNode = doc.SelectSingleNode("//add[@name='qlmData']");
                // This entry is matched by its name attribute, not by key, and is read with the
                // connection-string reader rather than the generic attribute reader.
                if (connectionStringNode != null)
                {
                    connectionString = IsConfigurationUtils.XmlGetConnectionStringValue(connectionStringNode);
                }

                // The message is built whether or not every value was found, so a caller can see
                // which value was empty, for example ConnectionString= when there is no qlmData
                // entry.
                message = $"Web.config: {webConfigPath} => CommunicationEncryptionKey={communicationEncryptionKey}, AdminEncryptionKey={adminEncryptionKey}, ConnectionString={connectionString}";

                // All three values are required; two keys without a qlmData entry still give
                // false.
                return !string.IsNullOrWhiteSpace(communicationEncryptionKey)
                    && !string.IsNullOrWhiteSpace(adminEncryptionKey)
                    && !string.IsNullOrWhiteSpace(connectionString);
            }
            catch (Exception ex)
            {
                // Any exception, including one from Load or the XPath queries, ends here, and
                // control falls through to return false.
                message = string.Format("ExtractQlmSettingsFromWebConfig: Error processing web.config: {0}", Qlm4UpdateService.IsSetup.GetExceptionMessages(ex));
            }

            return false;
        }

        /// <summary>
        /// Extract Qlm Settings From Customer Site Web Config
        /// </summary>
        /// <param name="webConfigPath"></param>
        /// <param name="applicationName"></param>
        /// <param name="communicationEncryptionKey"></param>
        /// <param name="adminEncryptionKey"></param>
        /// <param name="connectionString"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool ExtractQlmSettingsFromCustomerSiteWebConfig(
            string webConfigPath,
            string applicationName,
            out string communicationEncryptionKey,
            out string adminEncryptionKey,
            out string connectionString,
            out string webServiceUrl,
            out string message)
        {
            // All five outputs are cleared before any return path, as in the other readers.
            communicationEncryptionKey = string.Empty;
            adminEncryptionKey = string.Empty;
            connectionString = string.Empty;
            webServiceUrl = string.Empty;
            message = string.Empty;

            try
            {
                // A missing file gives false with a message naming the path; no exception is
                // raised.
                if (!File.Exists(webConfigPath))
                {
                    message = string.Format(
                        "Customer-site Web.config file not found: {0}", webConfigPath);
                    return false;
                }

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(webConfigPath);

                // For example:
                //
                // <configuration>
                //     <applicationSettings>
                //         <MyApplication.Properties.Settings>
                //             <setting name="QlmCommunicationEncryptionKey" serializeAs="String">
                //                <value>...</value>
                //             </setting>

                // Search for <setting name="QlmCommunicationEncryptionKey" value="..."/>
                System.Xml.XmlNode qlmCommunicationEncryptionKeyNode = doc.SelectSingleNode(
                    string.Format("//{0}.Properties.Settings/setting[@name='QlmCommunicationEncryptionKey']",
                        applicationName));
                // The XPath embeds applicationName as an element-name prefix: MyApplication gives
                // //MyApplication.Properties.Settings/setting[@name='...']. A name that is not
                // valid in XPath makes SelectSingleNode throw, which the catch handles.
                if (qlmCommunicationEncryptionKeyNode != null)
                {
                    communicationEncryptionKey = Qlm4UpdateService.IsSetup.XmlGetAttributeValue(qlmCommunicationEncryptionKeyNode);
                }

                // Search for <setting name="QlmAdminEncryptionKey" value="..."/>
                System.Xml.XmlNode qlmAdminEncryptionKeyNode = doc.SelectSingleNode(
                    string.Format("//{0}.Properties.Settings/setting[@name='QlmAdminEncryptionKey']",
                        applicationName));
                if (qlmAdminEncryptionKeyNode != null)
                {
                    adminEncryptionKey = Qlm4UpdateService.IsSetup.XmlGetAttributeValue(qlmAdminEncryptionKeyNode);
                }

                // Search for <setting name="QlmWebServiceUrl" value="..."/>
                System.Xml.XmlNode qlmWebUrlNode = doc.SelectSingleNode(
                    string.Format("//{0}.Properties.Settings/setting[@name='QlmWebServiceUrl']",
                        applicationName));
                // Unlike ExtractQlmSettingsFromWebConfig, this layout also requires the web
                // service URL, read from the QlmWebServiceUrl setting.
                if (qlmWebUrlNode != null)
                {
                    webServiceUrl = Qlm4UpdateService.IsSetup.XmlGetAttributeValue(qlmWebUrlNode);
                }

                // Search for <add name="qlmData" connectionString="..."/>
                System.Xml.XmlNode qlmDataConnectionNode = doc.SelectSingleNode(
                    string.Format("//connectionStrings/add[@name='qlmData']",
                        applicationName));
                // The node's presence decides the branch: if a qlmData entry exists, the
                // appSettings fallback is not tried, even when the entry gives an empty connection
                // string.
                if (qlmDataConnectionNode != null)
                {
                    connectionString = IsConfigurationUtils.XmlGetConnectionStringValue(qlmDataConnectionNode);
                }
                else
                {
                    //Search for <add key="QlmConnectionString" value="..."/>
                    qlmDataConnectionNode = doc.SelectSingleNode(
                        string.Format("//appSettings/add[@key='QlmConnectionString']"));
                    if (qlmDataConnectionNode != null)
                    {
                        // The fallback reads the value with the generic attribute reader rather
                        // than the connection-string reader used for the qlmData entry.
                        connectionString = Qlm4UpdateService.IsSetup.XmlGetAttributeValue(qlmDataConnectionNode);
                    }
                }

                // The message lists all four values, including empty ones, so a caller can see
                // which lookup failed.
                message = string.Format(
                    "Web.config: {0} => CommunicationEncryptionKey={1}, AdminEncryptionKey={2}, WebServiceUrl={3}, ConnectionString={4}",
                    webConfigPath, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, connectionString);

                // All four values must be non-whitespace; a missing URL alone gives false.
                return !string.IsNullOrWhiteSpace(communicationEncryptionKey)
                    && !string.IsNullOrWhiteSpace(adminEncryptionKey)
                    && !string.IsNullOrWhiteSpace(connectionString)
                    && !string.IsNullOrWhiteSpace(webServiceUrl);
            }
            catch (Exception ex)
            {
                // Exceptions from loading, XPath or value reading are turned into a message, and
                // control falls through to return false.
                message = string.Format(
                    "Error processing customer-site web.config: {0}",
                    Qlm4UpdateService.IsSetup.GetExceptionMessages(ex));
            }

            return false;
        }

        /// <summary>
        /// Extract Qlm Settings From Portal Web Config
        /// </summary>
        /// <param name="webConfigPath"></param>
        /// <param name="communicationEncryptionKey"></param>
        /// <param name="adminEncryptionKey"></param>
        /// <param name="connectionString"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool ExtractQlmSettingsFromPortalWebConfig(string webConfigPath,
            out string communicationEncryptionKey,
            out string adminEncryptionKey,
            out string connectionString,
            out string webServiceUrl,
            out string message)
        {
            // Outputs are cleared first, so a failed call returns empty values rather than stale
            // ones.
            communicationEncryptionKey = string.Empty;
            adminEncryptionKey = string.Empty;
            connectionString = string.Empty;
            webServiceUrl = string.Empty;
            message = string.Empty;

            try
            {
                // A missing file gives false with a message naming the path.
                if (!File.Exists(webConfigPath))
                {
                    message = string.Format(
                        "ExtractQlmSettingsFromPortalWebConfig: Web.config file not found: \n{0}", webConfigPath);
                    return false;
                }

                XmlDocument doc = new XmlDocument();
                doc.Load(webConfigPath);

                // Search for <add key="QlmCommunicationEncryptionKey" value="..."/>
                XmlNode communicationEncryptionKeyNode = doc.SelectSingleNode("//add[@key='QlmCommunicationEncryptionKey']");
                // In this layout all four values are read with XmlGetSimpleConnectionStringValue,
                // including the two encryption keys and the URL.
                if (communicationEncryptionKeyNode != null)
                {
                    communicationEncryptionKey = IsConfigurationUtils.XmlGetSimpleConnectionStringValue(communicationEncryptionKeyNode);
                }

                // Search for <add key="QlmAdminEncryptionKey" value="..."/>
                XmlNode adminEncryptionKeyNode = doc.SelectSingleNode("//add[@key='QlmAdminEncryptionKey']");
                if (adminEncryptionKeyNode != null)
                {
                    adminEncryptionKey = IsConfigurationUtils.XmlGetSimpleConnectionStringValue(adminEncryptionKeyNode);
                }

                // Search for <add key="QlmWebUrl" value="..."/>
                XmlNode qlmWebServiceUrlNode = doc.SelectSingleNode("//add[@key='QlmWebUrl']");
                // The portal layout stores the URL under the key QlmWebUrl, not under the
                // QlmWebServiceUrl setting name used in the customer-site layout.
                if (qlmWebServiceUrlNode != null)
                {
                    webServiceUrl = IsConfigurationUtils.XmlGetSimpleConnectionStringValue(qlmWebServiceUrlNode);
                }

                // Search for <add key="QlmConnectionString" value="..."/>
                XmlNode connectionStringNode = doc.SelectSingleNode("//add[@key='QlmConnectionString']");
                // Here the connection string comes from an add element with key
                // QlmConnectionString, not from a qlmData connection-string entry.
                if (connectionStringNode != null)
                {
                    connectionString = IsConfigurationUtils.XmlGetSimpleConnectionStringValue(connectionStringNode);
                }

                message = string.Format(
                    "Web.config: {0} => CommunicationEncryptionKey={1}, AdminEncryptionKey={2}, QlmWebUrl={3}, QlmConnectionString={4}",
                    webConfigPath, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, connectionString);

                // All four values are required; the message built above shows which of them came
                // back empty.
                return !string.IsNullOrWhiteSpace(communicationEncryptionKey)
                    && !string.IsNullOrWhiteSpace(adminEncryptionKey)
                    && !string.IsNullOrWhiteSpace(connectionString)
                    && !string.IsNullOrWhiteSpace(webServiceUrl);
            }
            catch (Exception ex)
            {
                // The exception text goes into message, and control falls through to return false.
                message = string.Format("ExtractQlmSettingsFromPortalWebConfig: Error processing web.config: {0}", Qlm4UpdateService.IsSetup.GetExceptionMessages(ex));
            }

            return false;
        }

        /// <summary>
        /// Upgrade Web Config Profile Properties
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="message"></param>
        public static void UpgradeWebConfigProfileProperties(string configFile, ref string message)
        {
            // A missing file is reported only through message, together with the CONTINUE_ANYWAY
            // text; the method returns normally without throwing.
            if (File.Exists(configFile))
            {
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(configFile);

                    // This flag gathers every change from the property additions and both helpers;
                    // the file is saved only if it ends up true.
                    bool changed = false;
                    // Only the first profile element is examined. Without one, no properties are
                    // added, but the secret-key and authentication updates below still run.
                    XmlNode profileNode = doc.SelectSingleNode("//profile");
                    if (profileNode != null)
                    {
                        // Each property is appended only when XmlHasPropertyName finds it missing,
                        // so running the upgrade again adds no duplicates, and existing entries
                        // keep their attributes untouched.
                        if (!IsConfigurationUtils.XmlHasPropertyName(profileNode, "DomainName"))
                        {
                            // The element name and the name-attribute name both come from
                            // StringTable, so every property added in this block has the same
                            // shape: that element, a name attribute and serializeAs="String".
                            XmlNode domainNameNode = IsConfigurationUtils.XmlAppendProfileAddNode(doc, profileNode, StringTable.Lookup(87353));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, domainNameNode, StringTable.Lookup(87301), "DomainName");
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, domainNameNode, "serializeAs", "String");
                            changed = true;
                        }

                        // The same check-then-append pattern is repeated for each property; each
                        // one sets changed on its own, so a partly upgraded file gets only its
                        // missing entries.
                        if (!IsConfigurationUtils.XmlHasPropertyName(profileNode, "QlmWebServiceUrl"))
                        {
                            XmlNode qlmWebUrlNode = IsConfigurationUtils.XmlAppendProfileAddNode(doc, profileNode, StringTable.Lookup(87353));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmWebUrlNode, StringTable.Lookup(87301), "QlmWebServiceUrl");
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmWebUrlNode, "serializeAs", "String");
                            changed = true;
                        }

                        if (!IsConfigurationUtils.XmlHasPropertyName(profileNode, "QlmTrayLocalUrl"))
                        {
                            XmlNode qlmTrayLocalUrlNode = IsConfigurationUtils.XmlAppendProfileAddNode(doc, profileNode, StringTable.Lookup(87353));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmTrayLocalUrlNode, StringTable.Lookup(87301), "QlmTrayLocalUrl");
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmTrayLocalUrlNode, "serializeAs", "String");
                            changed = true;
                        }

                        // Only the property entry is added here; no value for the password is
                        // written into the profile.
                        if (!IsConfigurationUtils.XmlHasPropertyName(profileNode, "QlmWebServiceQueryStringPassword"))
                        {
                            XmlNode qlmWebServiceQueryStringPasswordNode = IsConfigurationUtils.XmlAppendProfileAddNode(doc, profileNode, StringTable.Lookup(87353));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmWebServiceQueryStringPasswordNode, StringTable.Lookup(87301), "QlmWebServiceQueryStringPassword");
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmWebServiceQueryStringPasswordNode, "serializeAs", "String");
                            changed = true;
                        }

                        if (!IsConfigurationUtils.XmlHasPropertyName(profileNode, "QlmWebServiceSecurePassword"))
                        {
                            XmlNode qlmWebServiceSecurePasswordNode = IsConfigurationUtils.XmlAppendProfileAddNode(doc, profileNode, StringTable.Lookup(87353));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmWebServiceSecurePasswordNode, StringTable.Lookup(87301), "QlmWebServiceSecurePassword");
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, qlmWebServiceSecurePasswordNode, "serializeAs", "String");
                            changed = true;
                        }

                        // The same looked-up string is used both in the presence check and as the
                        // new name attribute, so the check will find the entry on the next run.
                        if (!IsConfigurationUtils.XmlHasPropertyName(profileNode, StringTable.Lookup(84862)))
                        {
                            XmlNode additionalPropertyNode = IsConfigurationUtils.XmlAppendProfileAddNode(doc, profileNode, StringTable.Lookup(87353));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, additionalPropertyNode, StringTable.Lookup(87301), StringTable.Lookup(84862));
                            Qlm4UpdateService.IsSetup.XmlSetAttributeValue(doc, additionalPropertyNode, "serializeAs", "String");
                            changed = true;
                        }
                    }

                    // Update SecretKey when needed
                    changed |= Update_SecretKey(doc, DefaultSecretKey, ref message);

                    // Update Authentication Settings when needed
                    changed |= Update_AuthenticationSettings(doc, ref message);

                    // Because the helpers above are combined with |= rather than ||, both always
                    // run, even after an earlier step has already changed the document.
                    if (changed)
                    {
                        // The document is written back to the same path it was loaded from.
                        IsConfigurationUtils.XmlSaveDoc(doc, configFile);
                    }
                }
                catch (Exception ex)
                {
                    // Any error while loading, editing or saving replaces message, including any
                    // text the helpers put there. If the error comes before the save, the file on
                    // disk is left as it was.
                    message = string.Format("{0}: {1}, {2}", 
                        "Error updating Web.config", configFile, Qlm4UpdateService.IsSetup.GetExceptionMessages(ex));
                }
            }
            else
            {
                // The missing-file message is built from the path and the CONTINUE_ANYWAY text.
                message = string.Format("Web.config file not found: {0} {1}", configFile, StaticData.Message.CONTINUE_ANYWAY);
            }
        }

        /// <summary>
        /// Update Authentication Settings when needed
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static bool Update_AuthenticationSettings(System.Xml.XmlDocument doc, ref string message)
        {
            // Returns true only when a new element is appended; the helper never edits an existing
            // element.
            bool changed = false;
            // The section path comes from StringTable. When the section is absent, that is logged,
            // false is returned and message is left unchanged.
            System.Xml.XmlNode sectionNode = doc.SelectSingleNode(StringTable.Lookup(84625));
            if (sectionNode == null)
            {
                Qlm4UpdateLite.Logger.Log(StringTable.Lookup(85262));
                return false;
            }

            // A missing parent also gives false, but here nothing is logged.
            System.Xml.XmlNode parentNode = sectionNode.SelectSingleNode(StringTable.Lookup(85438));
            if (parentNode == null)
            {
                return false;
            }

            // An existing element is left as it is, and its attributes are not checked; the
            // element is created only when the lookup finds nothing.
            XmlElement authenticationNode = (XmlElement)parentNode.SelectSingleNode(StringTable.Lookup(85378));
            if (authenticationNode == null)
            {
                // The new element gets two attributes, with names and values from StringTable, and
                // is appended as the last child of the parent.
                authenticationNode = doc.CreateElement(StringTable.Lookup(85113));
                authenticationNode.SetAttribute(StringTable.Lookup(85061), StringTable.Lookup(85057));
                authenticationNode.SetAttribute(StringTable.Lookup(85054), StringTable.Lookup(85048));
                parentNode.AppendChild(authenticationNode);
                changed = true;
            }

            // The caller adds this result to its changed flag with |=, which decides whether the
            // file is saved.
            return changed;
        }

        /// <summary>
        /// Add or update the version settings elements
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="version"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static bool Update_VersionSettings(System.Xml.XmlDocument doc, Version version, ref string message)
        {
            // Collects whether any element was created or any attribute changed, so the caller can
            // skip saving when the version settings are already current.
            bool changed = false;
            // Without the root node this sets message from StringTable and returns false without
            // changing the document.
            XmlNode rootNode = doc.SelectSingleNode(StringTable.Lookup(85000));
            if (rootNode == null)
            {
                message = StringTable.Lookup(85016);
                return false;
            }

            XmlNode sectionNode = rootNode.SelectSingleNode(StringTable.Lookup(85196));
            if (sectionNode == null)
            {
                // A missing section is created and appended under the document element, and
                // changed is set so the addition is saved.
                sectionNode = doc.CreateElement(StringTable.Lookup(85196));
                doc.DocumentElement.AppendChild(sectionNode);
                changed = true;
            }

            // The first node is either created with four attributes or, if it exists, brought up
            // to date attribute by attribute, each update adding to changed through |=.
            XmlNode firstNode = sectionNode.SelectSingleNode(StringTable.Lookup(85201));
            if (firstNode == null)
            {
                firstNode = doc.CreateElement(StringTable.Lookup(85201));
                // A newly created node gets the fixed string-table value for its version
                // attribute; the version argument is applied only through
                // XmlUpdateVersionAttribute on a node that already exists.
                firstNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(85848), StringTable.Lookup(85810)));
                firstNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(85144), StringTable.Lookup(85879)));
                firstNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(85124), StringTable.Lookup(85148)));
                firstNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(85885), StringTable.Lookup(85832)));
                sectionNode.AppendChild(firstNode);
                changed = true;
            }
            else
            {
                // Each XmlUpdateAttribute call reports its own result and every call runs, so one
                // attribute already being correct does not stop the others from being updated.
                changed |= XmlUpdateAttribute(firstNode, StringTable.Lookup(85848), StringTable.Lookup(85810));
                changed |= XmlUpdateAttribute(firstNode, StringTable.Lookup(85144), StringTable.Lookup(85879));
                changed |= XmlUpdateAttribute(firstNode, StringTable.Lookup(85124), StringTable.Lookup(85148));
                changed |= XmlUpdateVersionAttribute(firstNode, StringTable.Lookup(85885), version);
            }

            // The second node follows the same create-or-update pattern, but only its version
            // attribute is updated when it already exists.
            XmlNode secondNode = sectionNode.SelectSingleNode(StringTable.Lookup(85760));
            if (secondNode == null)
            {
                secondNode = doc.CreateElement(StringTable.Lookup(85760));
                secondNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(85778), StringTable.Lookup(83406)));
                secondNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(83390), StringTable.Lookup(81729)));
                secondNode.Attributes.Append(XmlCreateAttribute(doc, StringTable.Lookup(85885), StringTable.Lookup(85832)));
                sectionNode.AppendChild(secondNode);
                changed = true;
            }
            else
            {
                changed |= XmlUpdateVersionAttribute(secondNode, StringTable.Lookup(85885), version);
            }

            // True when the section, either node or any updated attribute changed, so the document
            // needs saving.
            return changed;
        }
    }
}
