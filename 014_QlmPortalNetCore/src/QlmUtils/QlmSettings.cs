/*
 * Static helpers that save application settings and keep the per-version user.config files of the
 * portal usable across upgrades. Saving through the ApplicationSettingsBase overload saves first,
 * then rewrites the executable's config file to strip placeholder tokens from setting names and
 * build markers from value names. The two copy methods find the folder that holds the versioned
 * settings folders. They pick the highest-versioned build folder under matching application
 * folders in local application data, copy it into the target and rename the copy to the running
 * assembly's version. They then call RepairConfigSections, which makes sure the two template
 * section groups exist without a deprecated description and writes the file back only when
 * something changed. RepairUserConfigAssemblyReferences adds a fixed version attribute to matching
 * assemblyIdentity elements; no mutable state is kept between calls.
 */
using QlmWeb.Properties;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmUtils
{
    /// <summary>
    /// Used to access/update QlmWeb settings, shared by QlmWeb, QlmAdmin and QlmUser
    /// Also used to access QlmAdmin settings, shared by QlmAdmin and QlmUser
    /// </summary>
    public class QlmSettings
    {
        private const string SourceName = "QlmSettings";

        /// <summary>
        /// Save the QlmWeb settings
        /// </summary>
        /// <param name="settings">QlmWeb settings, as read from Store</param>
        public static void SaveSettings(Settings settings)
        {
            // A call with a QlmWeb Settings object binds to this overload rather than the
            // ApplicationSettingsBase one, so it only saves and never cleans setting names in the
            // config file.
            settings.Save();
        }

        /// <summary>
        /// Save the QlmAdmin settings
        /// </summary>
        /// <param name="settings">QlmAdmin settings, as read from Store</param>
        public static void SaveSettings(IsQuickLicenseMgr.Properties.Settings settings)
        {
            // For QlmAdmin settings this more specific overload also wins over the
            // ApplicationSettingsBase one, so no name clean-up follows the save.
            settings.Save();
        }

        /// <summary>
        /// Save the settings for any application
        /// </summary>
        /// <param name="settings">Settings loaded from the settings file for the target application</param>
        /// <remarks>Calls Save() on the ApplicationSettingsBase object, then opens the
        /// configuration file of the application and cleans up the setting names in it.</remarks>
        public static void SaveSettings(ApplicationSettingsBase settings)
        {
            // Declared outside the try so the catch can tell a failure while opening the
            // configuration (still null) from one while cleaning it, and log the file path only in
            // the second case.
            Configuration configFile = null;
            try
            {
                //Save user level settings
                settings.Save();

                //Open settings file to clean up the setting names
                configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (configFile != null)
                {
                    // CleanSettingNames throws FileNotFoundException when no file exists at
                    // FilePath; that lands in the catch below with configFile already set, so the
                    // path is logged.
                    CleanSettingNames(configFile.FilePath);
                }
                else
                {
                    IsUtils.IsApp.m_evtLog.WriteError(
                    @"Unable to find the settings file for this application. Some new setting options may not " +
                    "have been added to the settings file, making it necessary to manually edit the file.", 33,
                        "QlmSettings");
                }
            }
            catch (Exception ex)
            {
                if (configFile != null)
                {
                    IsUtils.IsApp.m_evtLog.WriteException(
                        ex, "Exception finding or updating the configuration file: " + configFile.FilePath +
                    "The most common error is that the application does not have rights to read or write this file." +
                    " Some new setting options may not have been added to the settings file, making it necessary " +
                    "to manually edit the file.", 20, "QlmSettings");
                }
                else
                {
                    IsUtils.IsApp.m_evtLog.WriteException(
                        ex, "Exception opening the configuration file before updating settings. " +
                    "The most common error is that the application does not have rights to read or write this file.",
                        548, "QlmSettings");
                }
            }
        }

        /// <summary>
        /// Remove placeholder tokens from the setting names in a settings file
        /// </summary>
        /// <param name="configFilePath"></param>
        private static void CleanSettingNames(string configFilePath)
        {
            // The existence check turns a missing path into a FileNotFoundException carrying the
            // path, which SaveSettings catches and logs.
            if (!File.Exists(configFilePath))
                throw new FileNotFoundException(@"File was not found", configFilePath);

            XmlDocument settingsDoc = new();
            settingsDoc.Load(configFilePath);
            // The // XPath picks setting elements at any depth in the file.
            foreach (XmlNode node in settingsDoc.SelectNodes(@"//setting"))
            {
                // A setting element without a name attribute keeps its name but still triggers the
                // value pass below.
                if (node.Attributes[@"name"] != null)
                {
                    string name = node.Attributes[@"name"].Value;
                    if (name.Contains(@".%IP%") ||
                        name.Contains(@".%CUST%") ||
                        name.Contains(@".%DATE%"))
                    {
                        // Each token is removed wherever it appears, so for example
                        // "Host.%CUST%.%DATE%" becomes "Host".
                        node.Attributes[@"name"].Value = name
                            .Replace(@".%IP%", @"")
                            .Replace(@".%CUST%", "")
                            .Replace(@".%DATE%", "");
                    }
                }
                // The query starts with //, so it selects every value element of the whole
                // document, not only those inside this setting; after the first setting the
                // markers are already gone and later passes change nothing. With no setting
                // elements this pass never runs.
                EmptyBuildValues(node.SelectNodes(@"//value"));
            }
            // The document is written back even when no name changed.
            settingsDoc.Save(configFilePath);
        }

        /// <summary>
        /// Remove build markers from the names of the given nodes
        /// </summary>
        /// <param name="nodes"></param>
        private static void EmptyBuildValues(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                // Only elements with a name attribute are considered; others are left as they are.
                if (node.Attributes["name"] != null)
                {
                    string name = node.Attributes["name"].Value;
                    {
                        // A name is rewritten only if it holds one of these two markers, and
                        // both markers are then removed from it.
                        if (name.Contains(@"MarkedMachineMarked@") ||
                            name.Contains(@"BuildReleaseValue@"))
                        {
                            // For example "BuildReleaseValue@MainDb" becomes "MainDb".
                            node.Attributes["name"].Value = name
                                .Replace(@"MarkedMachineMarked@", "")
                                .Replace(@"BuildReleaseValue@", "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy settings to the latest version of the settings file
        /// </summary>
        /// <param name="companyFolder"></param>
        /// <param name="appFolder"></param>
        /// <param name="tgtFolder"></param>
        /// <returns>Returns true if the settings file of the current version already exists
        /// or if settings were copied from a previous version. Returns false otherwise
        /// or on exceptions.</returns>
        public static bool CopySettingsFromPreviousVersion(string companyFolder, string appFolder, string tgtFolder)
        {
            // Stays false unless a previous build folder is actually copied and renamed; the early
            // return is the only other way to report true.
            bool gotAnAnswer = false;

            try
            {
                IsUtils.IsApp.m_evtLog.WriteInformation(
                    string.Format("Running CopySettingsFromPreviousVersion"),
                    32, "CopySettingsFromPreviousVersion");

                // Null or empty folder names fall back to fixed defaults; an empty target folder
                // comes from PortalConfigFolder instead.
                if (string.IsNullOrEmpty(companyFolder))
                    companyFolder = @"GalsaZa";

                if (string.IsNullOrEmpty(appFolder))
                    appFolder = @"QuickLicenseMgrApps";

                if (string.IsNullOrEmpty(tgtFolder))
                {
                    bool configFileAlreadyExists;
                    // When tgtFolder is passed in, this shortcut is skipped and the search below
                    // always runs.
                    tgtFolder = PortalConfigFolder(out configFileAlreadyExists);
                    // configFileAlreadyExists reports only that the parent folder exists; the
                    // version-specific file is checked separately, and if it is missing the method
                    // falls through to searching for an older build.
                    if (configFileAlreadyExists)
                    {
                        string strAssmVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        // The current settings file is in a folder named after the assembly
                        // version, for example "3.1.0.0\user.config".
                        string destConfigFile = Path.Combine(tgtFolder, strAssmVer, @"user.config");
                        if (File.Exists(destConfigFile))
                        {
                            //First repair config sections, if any.
                            RepairConfigSections(destConfigFile);

                            IsUtils.IsApp.m_evtLog.WriteInformation(
                                $"New settings file found: {tgtFolder}",
                                6, "CopySettingsFromPreviousVersion");
                            // The current version's file wins over any previous build, so no copy
                            // takes place.
                            return ((true));
                        }
                    }
                }

                //Take a guess where the app and company exist
                string appFolderVer = appFolder + @"_*";
                // Stays null when the company folder is missing, which skips the whole search and
                // leaves the result false.
                string[] appVerPaths = null;
                string appCompanyPath = Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData), companyFolder);
                // The running assembly's version names the folder the copied settings are renamed
                // to.
                string strAssmFolder = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                if (Directory.Exists(appCompanyPath))
                {
                    // The pattern matches application folders with an underscore suffix: for
                    // appFolder "App" it matches "App_1" or "App_x", but not "App" itself.
                    appVerPaths = Directory.GetDirectories(appCompanyPath, appFolderVer);
                }
                else
                {
                    IsUtils.IsApp.m_evtLog.WriteInformation(
                        $"Path not found: {appCompanyPath}",
                        260, "CopySettingsFromPreviousVersion");
                }
                //Find the most recent previous release with a valid user.config file.
                string maxVerPath = string.Empty;
                Version maxVerNum = new(0, 0, 0, 0); //Find max build version
                if (appVerPaths != null &&
                    appVerPaths.Length > 0)
                {
                    foreach (string appVerPath in appVerPaths)
                    {
                        // Every subfolder is taken as a candidate build folder.
                        string[] appBldCnfgPaths = Directory.GetDirectories(appVerPath);
                        if (appBldCnfgPaths.Length > 0)
                        {
                            string[] appBldPaths = appBldCnfgPaths;
                            foreach (string appBldPath in appBldPaths)
                            {
                                try
                                {
                                    Version bldVerNum = new Version(Path.GetFileName(appBldPath));
                                    // The strict comparison keeps the first folder found when two
                                    // application folders hold builds with equal versions.
                                    if (bldVerNum > maxVerNum)
                                    {
                                        maxVerNum = bldVerNum;
                                        maxVerPath = appBldPath;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    // If no subfolder parsed, maxVerPath is still empty and this is a bare
                    // relative "user.config", checked against the current working directory.
                    string sourceSettingsFile = Path.Combine(maxVerPath, @"user.config");
                    IsUtils.IsApp.m_evtLog.WriteInformation(
                        string.Format("Found folders for settings file: {0}", sourceSettingsFile),
                        271, "CopySettingsFromPreviousVersion");
                    // Only the highest build is checked; if it has no user.config, older builds
                    // are not tried and the result stays false.
                    if (File.Exists(sourceSettingsFile))
                    {
                        //Get the target path
                        tgtFolder = Path.Combine(tgtFolder, Path.GetFileName(maxVerPath));

                        // tgtFolder now ends in the build folder's name; the case-insensitive
                        // comparison skips both copy and rename when the chosen build folder is
                        // the target itself, leaving the result false.
                        if (string.Compare(maxVerPath, tgtFolder, true) != 0)
                        {
                            IsUtils.IsPath.CopyDirectory(maxVerPath, tgtFolder, true);
                            //Rename the copied folder to the current version and repair its config sections.
                            string newVersionFolder = Path.Combine(Path.GetDirectoryName(tgtFolder), strAssmFolder);
                            IsUtils.IsApp.m_evtLog.WriteInformation(
                                string.Format("Settings folder found from a previous installation: {0}" +
                                    Environment.NewLine + "Renamed to: {1}", tgtFolder, newVersionFolder),
                                23, "CopySettingsFromPreviousVersion");
                            // Directory.Move throws if the destination folder already exists; the
                            // outer catch then logs it and the method returns false, with the
                            // copied old-version folder left in place.
                            Directory.Move(tgtFolder, newVersionFolder);
                            RepairConfigSections(Path.Combine(newVersionFolder, @"user.config"));
                            IsUtils.IsApp.m_evtLog.WriteInformation(
                                string.Format("Copy Old Settings Success!" + Environment.NewLine + "From: {0}, " +
                                    Environment.NewLine + "To: {1}", maxVerPath, tgtFolder),
                                148, "CopySettingsFromPreviousVersion");
                            gotAnAnswer = true;
                        }
                    }
                }// End Find the most recent previous release with a valid user.config file.

            }
            catch (Exception ex)
            {
                // Any failure in the search, copy or rename ends here and the method returns
                // false.
                IsUtils.IsApp.m_evtLog.WriteException(ex,
                    11, "CopySettingsFromPreviousVersion");
            }

            return gotAnAnswer;
        }

        /// <summary>
        /// Copy settings to the latest version of the settings file
        /// </summary>
        /// <param name="companyFolder"></param>
        /// <param name="appFolder"></param>
        /// <param name="tgtFolder"></param>
        /// <returns>Returns true unless an exception prevented the settings from being checked or copied.</returns>
        public static bool CopyNet4SettingsToNet6(string companyFolder, string appFolder, string tgtFolder)
        {
            // Starts true and only an exception sets it false, so true is returned even when no
            // previous build was found or copied.
            bool needsConfigUpdate = true;

            try
            {
                IsUtils.IsApp.m_evtLog.WriteInformation(
                    string.Format("Running CopyNet4SettingsToNet6"),
                    31, "CopyNet4SettingsToNet6");

                // Same defaulting as CopySettingsFromPreviousVersion, but with a different default
                // company folder.
                if (string.IsNullOrEmpty(companyFolder))
                    companyFolder = @"QuickLicenseMgr";

                if (string.IsNullOrEmpty(appFolder))
                    appFolder = @"QuickLicenseMgrApps";

                if (string.IsNullOrEmpty(tgtFolder))
                {
                    bool configFileAlreadyExists;
                    tgtFolder = PortalConfigFolder(out configFileAlreadyExists);
                    // Unlike CopySettingsFromPreviousVersion, this returns true once the parent
                    // folder exists, without checking that the version-specific user.config is
                    // there; RepairConfigSections checks for the file itself.
                    if (configFileAlreadyExists)
                    {
                        string strAssmVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        string destConfigFile = Path.Combine(tgtFolder, strAssmVer, @"user.config");
                        IsUtils.IsApp.m_evtLog.WriteInformation(
                            $"New settings file found: {tgtFolder}",
                            6, "CopyNet4SettingsToNet6");

                        // RepairConfigSections catches and logs its own exceptions, so a failure
                        // inside it still lets this method return true.
                        RepairConfigSections(destConfigFile);

                        return (true);
                    }
                }

                //Take a guess where the app and company exist
                string appFolderVer = appFolder + @"_*";
                // Stays null when the company folder is missing, which skips the copy; the method
                // still returns true.
                string[] appVerPaths = null;
                string appCompanyPath = Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData), companyFolder);
                string strAssmFolder = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                if (Directory.Exists(appCompanyPath))
                {
                    appVerPaths = Directory.GetDirectories(appCompanyPath, appFolderVer);
                }
                else
                {
                    IsUtils.IsApp.m_evtLog.WriteInformation(
                        $"Path not found: {appCompanyPath}",
                        149, "CopyNet4SettingsToNet6");
                }

                //Find the next previous .Net 4 release with a valid user.config file.
                string maxVerPath = string.Empty;
                Version maxVerNum = new (0, 0, 0, 0); //Find max build version
                if (appVerPaths != null &&
                    appVerPaths.Length > 0)
                {
                    foreach (string appVerPath in appVerPaths)
                    {
                        string[] appBldCnfgPaths = Directory.GetDirectories(appVerPath);
                        if (appBldCnfgPaths.Length > 0)
                        {
                            string[] appBldPaths = appBldCnfgPaths;
                            // Unlike the try/catch in CopySettingsFromPreviousVersion, TryParse
                            // skips bad names without an exception; a name such as "2.0" still
                            // parses, with undefined build and revision, and compares below
                            // 2.0.0.0.
                            foreach (string appBldPath in appBldPaths)
                            {
                                // A build folder whose name is not a Version is skipped.
                                if (Version.TryParse(Path.GetFileName(appBldPath), out Version bldVerNum) &&
                                    bldVerNum > maxVerNum)
                                {
                                    maxVerNum = bldVerNum;
                                    maxVerPath = appBldPath;
                                }
                            }
                        }
                    }
                    // With no parsable build folder this becomes a bare relative "user.config".
                    string sourceSettingsFile = Path.Combine(maxVerPath, @"user.config");
                    IsUtils.IsApp.m_evtLog.WriteInformation(
                        $"Found folders for settings file: {sourceSettingsFile}",
                        271, "CopyNet4SettingsToNet6");
                    // Only the highest build is considered; if it has no user.config nothing is
                    // copied.
                    if (File.Exists(sourceSettingsFile))
                    {
                        //Get the target path
                        tgtFolder = Path.Combine(tgtFolder, Path.GetFileName(maxVerPath));
                        IsUtils.IsApp.m_evtLog.WriteInformation(
                            $"Copy Old Settings!{Environment.NewLine}From: {maxVerPath}{Environment.NewLine}To: {tgtFolder}",
                            148, "CopyNet4SettingsToNet6");
                        IsUtils.IsPath.CopyDirectory(maxVerPath, tgtFolder, true);

                        //Rename the copied folder to the current version.
                        string newVersionFolder = Path.Combine(Path.GetDirectoryName(tgtFolder), strAssmFolder);
                        IsUtils.IsApp.m_evtLog.WriteInformation(
                            $"Old folder setup found from a previous installation: {tgtFolder}{Environment.NewLine}Renamed to: {newVersionFolder}",
                            23, "CopyNet4SettingsToNet6");
                        // A move onto an existing folder throws and ends in the catch, which makes
                        // the method return false.
                        Directory.Move(tgtFolder, newVersionFolder);

                        string destConfigFile = Path.Combine(newVersionFolder, @"user.config");
                        // Repair runs on the renamed copy, so the old-version source folder is
                        // never modified.
                        RepairConfigSections(destConfigFile);
                    }
                }

            }
            catch (Exception ex)
            {
                // The only place the result turns false; the exception is logged and not rethrown.
                needsConfigUpdate = false;
                IsUtils.IsApp.m_evtLog.WriteException(ex,
                    11, "CopyNet4SettingsToNet6");
            }

            return needsConfigUpdate;
        }

        /// <summary>
        /// Get the folder that holds the versioned settings folders of the product
        /// and report whether that folder exists
        /// </summary>
        /// <param name="configFileAlreadyExists"></param>
        /// <returns></returns>
        private static string PortalConfigFolder(out bool configFileAlreadyExists)
        {
            configFileAlreadyExists = false;

            // Takes the executable configuration's file path, removes any "\QlmUtils.dll" text
            // from it, then goes up two levels; for "C:\a\b\c.config" the result is "C:\a".
            string portalConfigFolder = Path.GetDirectoryName(
                Path.GetDirectoryName(ConfigurationManager.OpenExeConfiguration(
                    ConfigurationUserLevel.None).FilePath.Replace(@"\QlmUtils.dll", "")));
            // Only the folder's existence is reported; no file inside it is checked.
            configFileAlreadyExists = Directory.Exists(portalConfigFolder);

            return (portalConfigFolder);
        }

        /// <summary>
        /// Add missing section groups to the configSections element and replace
        /// outdated ones; save the config file when something changed.
        /// </summary>
        /// <param name="cfgFile"></param>
        public static void RepairConfigSections(string cfgFile)
        {
            // Declared before the try; both stay null when the file is missing.
            XmlDocument cfgDoc = null;
            XmlNode configSections = null;
            try
            {
                if (string.IsNullOrEmpty(cfgFile))
                {
                    // An empty path becomes <portal folder>\<assembly version>.config from
                    // GetConfigFilePath.
                    cfgFile = GetConfigFilePath(String.Empty);
                }

                ExeConfigurationFileMap configMap = new();
                configMap.ExeConfigFilename = cfgFile;
                configMap.LocalUserConfigFilename = cfgFile;
                configMap.RoamingUserConfigFilename = cfgFile;

                bool dataChanged = false;

                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configMap, 
                    ConfigurationUserLevel.None);
                // A missing file skips every repair step, so no file is created.
                if (cfgFile.Length > 0 &&
                    File.Exists(cfgFile))
                {
                    cfgDoc = IsUtils.IsXmlUtils.LoadDocument(cfgFile);
                    configSections = IsUtils.IsXmlUtils.SelectSingleNode(cfgDoc,
                        null, @"configuration/configSections", false);
                    // When no configSections element sits under the configuration root, a second
                    // lookup of the bare path runs with its last argument true; any node it
                    // returns gets version and description attributes. These additions do not set
                    // dataChanged, so they are saved only if a section group is also added or
                    // replaced below.
                    if (configSections == null)
                    {
                        configSections = IsUtils.IsXmlUtils.SelectSingleNode(cfgDoc,
                            null, @"configSections", true);
                        if (configSections != null)
                        {
                            //Add version and description attributes to the element
                            IsUtils.IsXmlUtils.AddStringAttribute(
                                cfgDoc, configSections, @"version", @"8.1.0.0");
                            IsUtils.IsXmlUtils.AddStringAttribute(
                                cfgDoc, configSections, @"description",
                                @"Configuration Sections in this element are no longer in a " +
                                    "QlmWeb, QlmUser or QlmAdmin configuration file (QlmSettings.RepairConfigSection");
                        }
                    }
                    else
                    {
                        // An existing configSections whose description marks it as deprecated or
                        // moved loses that description, and the file will be saved.
                        XmlAttribute descAttr = configSections.Attributes[@"description"];
                        if (descAttr != null)
                        {
                            string strDesc = descAttr.Value;
                            if (strDesc.Contains(@"DEPRECATED (") ||
                                strDesc.Contains(@"Configuration Sections in this element " +
                                "are no longer in a QlmWeb, QlmUser or QlmAdmin configuration file"))
                            {
                                configSections.Attributes.Remove(descAttr);
                                dataChanged = true;
                            }
                        }
                    }

                    XmlNodeList sectionNodes = cfgDoc.SelectNodes(@"configuration/configSections/sectionGroup");
                    // If configSections is still null here, FindSectionNode throws on its
                    // ChildNodes and the catch below logs the error.
                    if (!FindSectionNode(configSections, @"Property Templates",
                        out XmlNode productOrganizationSectionNode))
                    {
                        // A missing group is appended as a new empty sectionGroup.
                        AddSectionGroup(cfgDoc, configSections, @"Property Templates");
                        dataChanged = true;
                    }
                    else
                    {
                        if (productOrganizationSectionNode != null)
                        {
                            XmlAttribute descAttr = productOrganizationSectionNode.Attributes[@"description"];
                            if (descAttr != null)
                            {
                                string strDesc = descAttr.Value;
                                if (strDesc.Contains(@"DEPRECATED (") ||
                                    strDesc.Contains(@"Configuration Sections in this element " +
                                    "are no longer in a QlmWeb, QlmUser or QlmAdmin configuration file"))
                                {
                                    // A group with a deprecated description is replaced by a fresh
                                    // one without a description, appended at the end of
                                    // configSections; a later run finds the group without that
                                    // text and leaves it alone, so a second run saves nothing.
                                    configSections.RemoveChild(productOrganizationSectionNode);
                                    AddSectionGroup(cfgDoc, configSections, @"Property Templates");
                                    dataChanged = true;
                                }
                            }
                        }
                    }
                    if (!FindSectionNode(configSections, @"Localization Templates",
                        out XmlNode localTemplatesSectionNode))
                    {
                        // Same handling as the Property Templates group, applied to the
                        // localization group.
                        AddSectionGroup(cfgDoc, configSections, @"Localization Templates");
                        dataChanged = true;
                    }
                    else
                    {
                        if (localTemplatesSectionNode != null)
                        {
                            XmlAttribute descAttr = localTemplatesSectionNode.Attributes[@"description"];
                            if (descAttr != null)
                            {
                                string strDesc = descAttr.Value;
                                if (strDesc.Contains(@"DEPRECATED (") ||
                                    strDesc.Contains(@"Configuration Sections in this element " +
                                    "are no longer in a QlmWeb, QlmUser or QlmAdmin configuration file"))
                                {
                                    configSections.RemoveChild(localTemplatesSectionNode);
                                    AddSectionGroup(cfgDoc, configSections, @"Localization Templates");
                                    dataChanged = true;
                                }
                            }
                        }
                    }

                    // Returning here leaves the file untouched when both groups already exist
                    // without deprecated descriptions.
                    if (!dataChanged)
                        return;

                    // Saving through a StringWriter makes the XML declaration read utf-16, because
                    // that writer's encoding is UTF-16; the text is patched to utf-8 below. A
                    // document without a declaration passes through the patch unchanged.
                    StringWriter stringWriter = new();
                    UTF8Encoding utfEncoding = new(false); // instantiate object to get rid of utf BOM

                    // create writer to formatt in XML
                    XmlTextWriter writer = new(stringWriter)
                    {
                        Formatting = Formatting.Indented
                    };
                    cfgDoc.Save(writer);

                    // get result from writer
                    string resultString = stringWriter.ToString();

                    // Declare utf-8 instead of utf-16
                    resultString = resultString.Replace(@" encoding=""utf-16""",
                        @" encoding=""utf-8""");

                    // using is used to close the stream
                    using XmlTextWriter textWriterWrite = new XmlTextWriter(cfgFile, utfEncoding);
                    // Opening the writer on the path replaces the file's earlier content; the
                    // using declaration disposes the writer at the end of the enclosing block,
                    // which flushes and closes the file.
                    textWriterWrite.WriteRaw(resultString);
                }
            }
            catch(Exception ex)
            {
                // Any error, including a write without permission, is logged and swallowed, so
                // callers never see it.
                IsUtils.IsApp.WriteException(ex, "Error repairing the config file: " + 
                    "This is usually caused by the application not having permission to update this file. " +
                    "The application can still work without any update to the config file. " +
                    "It should be updated for encrypting database connections, web sites and email configurations, " +
                    "or to support newer versions of this application." + "Please grant read/write permission to " +
                        "this application for future updates and run it again as administrator.",
                            127, "RepairConfigSections");
            }
        }

        /// <summary>
        /// Find the section node by its name attribute if it exists
        /// </summary>
        /// <param name="sectionGroup"></param>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        private static bool FindSectionNode(XmlNode sectionGroup, string sectionName, out XmlNode sectionNode)
        {
            // Only direct children of sectionGroup are searched, and the name must match exactly,
            // case included.
            bool foundSectionNode = false;
            sectionNode = null;
            foreach (XmlNode node in sectionGroup.ChildNodes)
            {
                // Attributes is null for non-element children such as comments or whitespace, so
                // the null-conditional skips them.
                XmlAttribute idAttr = node.Attributes?[@"name"];
                if (idAttr != null)
                {
                    if (idAttr.Value == sectionName)
                    {
                        sectionNode = node;
                        foundSectionNode = true;
                        // The first match wins; later children with the same name are ignored.
                        break;
                    }
                }
            }
            return foundSectionNode;
        }

        /// <summary>
        /// Add an empty version of the section group
        /// </summary>
        /// <param name="sectionGroup"></param>
        /// <param name="sectionName"></param>
        private static void AddSectionGroup(XmlDocument doc, XmlNode sectionGroup, string sectionName)
        {
            XmlNode sectionNode = doc.CreateElement(@"sectionGroup");
            IsUtils.IsXmlUtils.AddStringAttribute(doc, sectionNode,
                @"xmlns", @"urn:schemas-microsoft-com:schema600");
            IsUtils.IsXmlUtils.AddBoolAttribute(doc, sectionNode, @"mapped", false);
            IsUtils.IsXmlUtils.AddStringAttribute(doc, sectionNode, @"name", sectionName);
            IsUtils.IsXmlUtils.AddStringAttribute(doc, sectionNode,
                @"type", @"ExClassLib.UserTemplateSetup, ExClassLib, Version=19.1.9.8, " +
                    "Culture=neutral, PublicKeyToken=40ffbaca5d94da44");
            // Appended as the last child, so a replaced group moves to the end of configSections.
            sectionGroup.AppendChild(sectionNode);
        }

        /// <summary>
        /// Get the application.exe.config file path for the current version
        /// This has the version in the path
        /// </summary>
        /// <returns></returns>
        private static string GetConfigFilePath(string configFolder)
        {

            string strAssmVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (string.IsNullOrEmpty(configFolder))
            {
                bool configFileAlreadyExists;
                // configFileAlreadyExists is not checked, so a path is returned even when the
                // folder does not exist.
                configFolder = PortalConfigFolder(out configFileAlreadyExists);
            }
            return Path.Combine(configFolder, strAssmVer + @".config");
        }

        /// <summary>
        /// Repair user.config files where the assembly reference
        /// changed from 4.0.0.0 to 10.1.3.0
        /// </summary>
        public static void RepairUserConfigAssemblyReferences()
        {
            // All exceptions here are swallowed without logging; the string overload logs its own
            // errors.
            try
            {
                // ConfigurationUserLevel.None yields the path of the application's own config
                // file.
                string userSettingsPath = ConfigurationManager
                    .OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
                //Repair user settings from the previous version
                if (File.Exists(userSettingsPath))
                {
                    RepairUserConfigAssemblyReferences(userSettingsPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Repair specific configuration file from the previous version
        /// </summary>
        /// <param name="configPath">Location of the app.config or web.config file to repair</param>
        public static void RepairUserConfigAssemblyReferences(string configPath)
        {
            string repairedSettings = null;
            try
            {
                // Any read, regex or write error is logged, and the file keeps its previous
                // content.
                string userSettings = File.ReadAllText(configPath);
                // Any of these three texts triggers the pass; the rewrite itself only touches
                // assemblyIdentity elements that match the pattern below.
                if (userSettings.Contains(@"Version=4.0.0.0") ||
                    userSettings.Contains(@"Version=10.1.3.0") ||
                    userSettings.Contains(@"Version><assemblyIdentity"))
                {
                    repairedSettings = Regex.Replace(userSettings,
                        @"<assemblyIdentity name=""(\w+)"" publicKeyToken=""(\w+)"" culture=""(\w+)"" />",
                        @"<assemblyIdentity name=""$1"" publicKeyToken=""$2"" culture=""$3"" version=""10.1.3.0"" />");
                    if (repairedSettings != userSettings)
                    {
                        // The file is written only when the text actually changed, so a run after
                        // a successful repair leaves it untouched.
                        File.WriteAllText(configPath, repairedSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read, regex or write error is logged here and the method returns normally,
                // so callers never see it.
                IsUtils.IsApp.m_evtLog.WriteException(ex, "Error repairing assembly references in the config file: " +
                    configPath, 127, "RepairUserConfigAssemblyReferences");
            }
        }

    }
}
