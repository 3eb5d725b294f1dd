/*
 * Saves application settings and keeps per-user configuration files usable when the program moves
 * to a new version. The general SaveSettings overload saves, then passes the per-user config path
 * to RepairConfigSections, which loads the file as XML, makes sure the assemblies node holds two
 * named section entries (found by findSectionNode, added by documentNode) and rewrites the file
 * only when something changed. CopySettingsFromPreviousVersion and CopyNet4SettingsToNet6 search
 * the local application data folder for the highest-versioned settings folder. They copy it next
 * to the current settings and then into a folder named after the running assembly's version, and
 * finally rewrite assembly references in the copied config. GetLatestUserFolder and
 * GetUserConfigPath derive these folders from the current per-user config path. The general save,
 * repair and copy methods log or swallow their errors instead of throwing.
 */
using System;
using System.Configuration;
using System.Linq;
using System.IO;
using System.Reflection;

using IsUtils;

using QlmUtils;


namespace QlmUtils
{
	public class QlmSettings
	{
		const string msClassname = "QlmSettings";


		/*
		 * this function saves the settings object
		 */
		public static void SaveSettings(QlmWeb.Properties.Settings settings)
		{
			// A caller holding this exact settings type gets this overload rather than the
			// ApplicationSettingsBase one, so these settings are saved without the config-section
			// repair.
			settings.Save();		
		}


		/*
		 * this function saves the settings object
		 */
		public static void SaveSettings(IsQuickLicenseMgr.Properties.Settings settings)
		{
			// As with the overload above, only saving happens here; the user config file is not
			// repaired afterwards.
			settings.Save();		
			
		}

	

		/*
		   * this function saves the settings of any application's settings object and
		   * then repairs the config sections of the user's configuration file
		   */
		public static void SaveSettings(ApplicationSettingsBase settings)
		{
			// Declared outside the try so the catch can put the file path into the log message
			// when opening succeeded before the failure.
			System.Configuration.Configuration config = default;
			try
			{				
				// Saving first puts the new values on disk, because the repair step reloads and
				// rewrites that same file.
				settings.Save();						
				config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
				if (config != null) {
					RepairConfigSections(config.FilePath);
				} else {
					IsEventLog.LogToEventLog_Error(global::IsUtils.IsApp.m_evtLog, "No configruation exists for user ", 50, ResourceStrings.GetMessage(270185));
				}
			}
			catch (Exception ex)
			{
				if (config != null) {
					IsEventLog.LogToEventLog_Error(global::IsUtils.IsApp.m_evtLog, ex, string.Concat("Error while saving user settings for user ", config.FilePath, "."), 45, ResourceStrings.GetMessage(270185));
				} else {
					IsEventLog.LogToEventLog_Error(global::IsUtils.IsApp.m_evtLog, ex, "Error while saving user settings for user ", 46, ResourceStrings.GetMessage(270185));
				}
			}
		}

		
		/*
		 * This function reads a config file as an xml file and updates the type attribute
		 * of its member nodes, then does the same for the nodes below each member
		 */
		static private void ReadConfig(string configFile)
		{
			// A missing file throws here; RepairUserConfigAssemblyReferences() catches and ignores
			// this exception.
			if (!IsFile.DoesFileExist(configFile))
			{
				throw new FileNotFoundException(@"The config file was not found" , configFile);
			}

			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.Load(configFile);

			System.Collections.IEnumerator enumerator = default;
			System.Xml.XmlNode node = default;
			string type = default;
			System.IDisposable disposable = default;
			try
			{
				// The // path selects member elements at any depth, not just the top level.
				enumerator = doc.SelectNodes("//member").GetEnumerator();
				while ((enumerator.MoveNext() ? 1 : 0) != 0)
				{
					node = (System.Xml.XmlNode)enumerator.Current;
					if (node.Attributes["type"] != null)
					{
						type = node.Attributes["type"].Value;
						// Only type values containing one of two markers are rewritten, and the
						// replacements run in order, so each later replacement works on the output
						// of the earlier ones.
						if (type.Contains(ResourceStrings.GetMessage(268458)) || type.Contains(ResourceStrings.GetMessage(274789)))
						{
							node.Attributes["type"].Value = type.Replace(ResourceStrings.GetMessage(274875), ResourceStrings.GetMessage(274906));
							// Only the replacement above starts from the original type value;
							// this one and the later lines build on the current attribute value.
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(276810), ResourceStrings.GetMessage(274906));
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(274922), ResourceStrings.GetMessage(274906));
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(268458), ResourceStrings.GetMessage(276973));
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(276964), ResourceStrings.GetMessage(276996));
						}
					}
					// The implements children of every member are processed, whether or not the
					// member's own type was changed.
					ReadConfig(node.SelectNodes("implements"));
				}
			}
			finally
			{
				disposable = enumerator as System.IDisposable;
				if ((disposable != null ? 1 : 0) != 0)
				{
					disposable.Dispose();
				}
			}

			// The document is written back even when no attribute changed.
			doc.Save(configFile);
		}


		/*
		 * This function updates the type attribute of the given nodes
		 */
		static private void ReadConfig(System.Xml.XmlNodeList nodes)
		{
			// Handles only the nodes it is given, with no recursion and no saving; the caller's
			// document save persists the changes.
			System.Collections.IEnumerator enumerator = default;
			System.Xml.XmlNode node = default;
			string type = default;
			System.IDisposable disposable = default;
			try
			{
				enumerator = nodes.GetEnumerator();
				while (enumerator.MoveNext())
				{
					node = (System.Xml.XmlNode)enumerator.Current;
					if (node.Attributes["type"] != null)
					{
						type = node.Attributes["type"].Value;
						// Same pattern as for member nodes: rewrite only on a marker match, with
						// the replacements chained in order.
						if (type.Contains(ResourceStrings.GetMessage(277237)) || type.Contains(ResourceStrings.GetMessage(277282)))
						{
							node.Attributes["type"].Value = type.Replace(ResourceStrings.GetMessage(277341), ResourceStrings.GetMessage(277346));
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(277362), ResourceStrings.GetMessage(277346));
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(277237), ResourceStrings.GetMessage(277400));
							node.Attributes["type"].Value = node.Attributes["type"].Value.Replace(ResourceStrings.GetMessage(277399), ResourceStrings.GetMessage(271077));
						}
					}
				}
			}
			finally
			{
				disposable = enumerator as System.IDisposable;
				if ((disposable != null ? 1 : 0) != 0)
				{
					disposable.Dispose();
				}
			}
		}


		/*
		 * This function copies the user settings of the most recent previous version
		 * into the folder of the current version
		 */
		public static bool CopySettingsFromPreviousVersion(string companyFolder, string appFolder, string tgtFolder)
		{
			string newFolder = string.Empty, newDir = string.Empty;
			string[] dirs = default;
			bool exactpath = false;
			string userFolder = default;
			bool bRslt = false;

			try
			{
				IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Format("Copying previous installation's settings:"), 45, "CopySettingsFromPreviousVersion");

				// A blank company or application folder falls back to fixed default names, which
				// form the search root below.
				if (companyFolder.isRqdBlank())
				{
					companyFolder = "SELRORA Limited";
				}

				if (appFolder.isRqdBlank())
				{
					appFolder = "SELRORA-QuickLicense-Mgr";
				}

				if (tgtFolder.isRqdBlank())
				{
					// The target becomes the folder above the version folders of the current
					// per-user config; exactpath reports whether that folder exists.
					tgtFolder = GetLatestUserFolder(out exactpath);

					if (exactpath)
					{
						string newVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
						string newPath = IsStr.joinFldPath(IsStr.joinFldPath(tgtFolder, $"{newVer}\\net6.0-windows\\win-x86"), Path.GetFileName(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath));

						// If the running version already has its own config, only its references
						// are repaired, nothing is copied, and the method reports success.
						if (IsFile.DoesFileExist(newPath))
						{
							RepairUserConfigAssemblyReferences(newPath);
							IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Concat("Copying most recent Net6 directory", tgtFolder), 5, "CopySettingsFromPreviousVersion");

							return true;
						}
					}
				}


				// Matches every top-level folder whose name starts with the application folder
				// name, so variants with suffixes are searched too.
				string searchPattern = $"{appFolder}*";

				newFolder = WinUtils.WinEnvUtils.getSpecialFolderPath(Environment.SpecialFolder.LocalApplicationData);
				newFolder = IsStr.joinFldPath(newFolder, companyFolder);
				// The running version string becomes the name of the final destination folder.
				newDir = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Concat(ResourceStrings.GetMessage(316179), newFolder), 10, "CopySettingsFromPreviousVersion");

				dirs = null;
				if (IsFile.DoesDirectoryExist(newFolder))
				{
					dirs = System.IO.Directory.GetDirectories(newFolder, searchPattern, SearchOption.TopDirectoryOnly);
				}

				Version ver = new Version(0, 0, 0, 0);
				string ctrlFolder = string.Empty;
				if (dirs != null)
				{
					if (dirs.Length > 0)
					{
						string[] dirs2 = default;

						foreach (string dir in dirs)
						{
							dirs2 = System.IO.Directory.GetDirectories(dir, "*", SearchOption.TopDirectoryOnly);
							if (dirs2.Length > 0)
							{
								foreach (string dir2 in dirs2)
								{

									try
									{
										// The Version constructor throws on names not in
										// major.minor[.build[.revision]] form, and the catch below
										// skips those folders.
										var curr = new Version(Path.GetFileName(dir2));
										if (ver.CompareTo(curr) < 0)
										{
											ver = curr;
											ctrlFolder = dir2;
										}
									}
									catch
									{
										// not a version folder
									}
								}
							}
						}

						// Copying goes ahead only when the chosen version folder contains the
						// expected config file.
						var str = IsStr.joinFldPath(ctrlFolder, ResourceStrings.GetMessage(318587));
						IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Concat("most recent folder: ", str), 15, "CopySettingsFromPreviousVersion");

						if (IsFile.DoesFileExist(str))
						{
							// The target gains the chosen folder's name, e.g. target\5.2.1.0.
							tgtFolder = IsStr.joinFldPath(tgtFolder, Path.GetFileName(ctrlFolder));
							// The case-insensitive comparison prevents copying a folder onto
							// itself; in that case nothing is copied and the result stays false.
							if (string.Compare(ctrlFolder, tgtFolder, true) != 0)
							{
								IsFile.CopyDirectory(ctrlFolder, tgtFolder, true);
								IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Format("Copying older Net6 directory to newer: {0} to {1}", ctrlFolder, tgtFolder), 20, "CopySettingsFromPreviousVersion");

								userFolder = IsStr.joinFldPath(Path.GetDirectoryName(tgtFolder), newDir);
								IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Format("Copying older Net6 directory to newer: {0} to {1}", tgtFolder, userFolder), 30, "CopySettingsFromPreviousVersion");

								IsFile.CopyDirectory(tgtFolder, userFolder);

								// Fixes references in the config now under the running version's
								// folder, so the new version can read the old settings.
								RepairUserConfigAssemblyReferences(IsStr.joinFldPath(userFolder, ResourceStrings.GetMessage(318587)));

								bRslt = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged and the result stays false, because bRslt is set to true
				// only after the final repair.
				IsEventLog.LogToEventLog_Error(global::IsUtils.IsApp.m_evtLog, ex, 25, "CopySettingsFromPreviousVersion");
			}
			// False when no version folder, no config file or no distinct target was found, or
			// when an exception occurred.
			return bRslt;
		}


		/*
		 * This function copies the user settings of the most recent Net4 version
		 * into the folder of the current Net6 version
		 */
		public static bool CopyNet4SettingsToNet6(string companyFolder, string appFolder, string tgtFolder)
		{
			string newFolder = string.Empty, newDir = string.Empty;
			string[] dirs = default;
			bool exactpath = false;
			string userFolder = default;
			// Starts as true, so only an exception makes it false; true is also returned when
			// nothing was found or copied.
			bool bRslt = true;

			try
			{
				IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Format("Copying Net4 settings to Net6 "), 40, "CopyNet4SettingsToNet6");

				if (companyFolder.isRqdBlank())
				{
					companyFolder = "SELRORA Limited";
				}

				if (appFolder.isRqdBlank())
				{
					appFolder = "SELRORA-QuickLicense-Mgr";
				}

				if (tgtFolder.isRqdBlank())
				{
					tgtFolder = GetLatestUserFolder(out exactpath);

					if (exactpath)
					{
						string newVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();

						// Unlike the method above, this repairs without first checking that the
						// file exists; a missing file makes the read inside that method throw, the
						// exception is swallowed there, and this method still returns true.
						RepairUserConfigAssemblyReferences(IsStr.joinFldPath(tgtFolder, $"{newVer}{ResourceStrings.GetMessage(324641)}"));
						IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Concat("Copying most recent Net6 directory", tgtFolder), 5, "CopyNet4SettingsToNet6");

						return true;
					}
				}


				// Same folder search as in CopySettingsFromPreviousVersion: folders starting with
				// the application name under the company folder in local application data.
				string searchPattern = $"{appFolder}*";

				newFolder = WinUtils.WinEnvUtils.getSpecialFolderPath(Environment.SpecialFolder.LocalApplicationData);
				newFolder = IsStr.joinFldPath(newFolder, companyFolder);
				newDir = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Concat(ResourceStrings.GetMessage(324755), newFolder), 10, "CopyNet4SettingsToNet6");

				dirs = null;
				if (IsFile.DoesDirectoryExist(newFolder))
				{
					dirs = System.IO.Directory.GetDirectories(newFolder, searchPattern, SearchOption.TopDirectoryOnly);
				}

				string[] dirs2;
				Version ver = new Version(0, 0, 0, 0);
				string assemblyFolder = string.Empty;
				if (dirs != null)
				{
					if (dirs.Length > 0)
					{

						foreach (string dir in dirs)
						{
							dirs2 = System.IO.Directory.GetDirectories(dir, "*", SearchOption.TopDirectoryOnly);
							if (dirs2.Length > 0)
							{
								foreach (string dir2 in dirs2)
								{
									// Any subfolder whose name is not a version is skipped.
									if (Version.TryParse(Path.GetFileName(dir2), out var curr) && ver.CompareTo(curr) < 0)
									{
										ver = curr;
										assemblyFolder = dir2;
									}
								}
							}
						}

						// The highest version folder is used only if it contains this named file;
						// otherwise nothing is copied.
						var str = IsStr.joinFldPath(assemblyFolder, ResourceStrings.GetMessage(324833));
						IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Concat("most recent Net6 assembly folder: ", str), 15, "CopyNet4SettingsToNet6");
						if (IsFile.DoesFileExist(str))
						{
							// Unlike CopySettingsFromPreviousVersion, there is no same-folder
							// check before this copy.
							tgtFolder = IsStr.joinFldPath(tgtFolder, Path.GetFileName(assemblyFolder));

							IsFile.CopyDirectory(assemblyFolder, tgtFolder, true);
							IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Format("Copying newer Net4 directory to older Net6 folder: {0} to {1}", assemblyFolder, tgtFolder), 20, "CopyNet4SettingsToNet6");

							userFolder = IsStr.joinFldPath(Path.GetDirectoryName(tgtFolder), newDir);
							IsEventLog.LogToEventLog_Information(global::IsUtils.IsApp.m_evtLog, string.Format("Copying older Net6 directory to newer: {0} to {1}", tgtFolder, userFolder), 30, "CopyNet4SettingsToNet6");

							// Second copy into the sibling folder named after the running version,
							// followed by the reference repair in that copy.
							IsFile.CopyDirectory(tgtFolder, userFolder);

							RepairUserConfigAssemblyReferences(IsStr.joinFldPath(userFolder, ResourceStrings.GetMessage(324833)));
						}
					}
				}
			}
			catch (Exception ex)
			{
				bRslt = false;
				IsEventLog.LogToEventLog_Error(global::IsUtils.IsApp.m_evtLog, ex, 25, "CopyNet4SettingsToNet6");
			}

			return bRslt;
		}


		/*
		 * This function figures out the folder in which the user settings of the
		 * installed versions are kept, and whether that folder exists
		 */
		static string GetLatestUserFolder(out bool bExists)
		{
			string bRslt = default;
			bExists = false;
			bRslt = Path.GetDirectoryName(Path.GetDirectoryName(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath.Replace(ResourceStrings.GetMessage(323883), ResourceStrings.GetMessage(323916))));
			// The path is returned even when the folder does not exist; only bExists tells the
			// caller.
			bExists = IsFile.DoesDirectoryExist(bRslt);

			return bRslt;
		}


		/*
		 * This function attempts to repair the config sections in a configuration file
		 * and writes the file back when anything was changed
		 */
		public static void RepairConfigSections(string cfgFile)
		{
			System.Xml.XmlNode sectionNode = default;
			string tmpString = default;
			System.Xml.XmlTextWriter xmlWriter = default;
			try
			{
				// A blank path falls back to the running version's config path under the latest
				// user folder.
				if (cfgFile.isRqdBlank())
				{
					cfgFile = GetUserConfigPath(string.Empty);
				}

				// All three configuration levels are mapped to the same file.
				System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
				fileMap.ExeConfigFilename = cfgFile;
				fileMap.LocalUserConfigFilename = cfgFile;
				fileMap.RoamingUserConfigFilename = cfgFile;

				bool replace = false;
				ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.PerUserRoamingAndLocal);


				if (cfgFile.Length > 0)
				{
					if (IsFile.DoesFileExist(cfgFile))
					{
						System.Xml.XmlDocument configDoc = new System.Xml.XmlDocument();
						configDoc.Load(cfgFile);

						// Tries system.web/assemblies first and then compilation/assemblies. If
						// neither exists, assemblyNode stays null, findSectionNode throws on it,
						// and the catch logs the error with the file left unchanged.
						System.Xml.XmlNode assemblyNode = configDoc.SelectSingleNode("/configuration/system.web/assemblies");
						if (assemblyNode == null)
						{
							assemblyNode = configDoc.SelectSingleNode("/configuration/system.web/compilation/assemblies");

							if (assemblyNode != null)
							{
								// These two added attributes do not set replace, so they reach the
								// file only if a later step also sets replace.
								assemblyNode.Attributes.Append(configDoc.CreateAttribute(ResourceStrings.GetMessage(320355)));
								assemblyNode.Attributes[ResourceStrings.GetMessage(320355)].Value = ResourceStrings.GetMessage(320373);
								assemblyNode.Attributes.Append(configDoc.CreateAttribute("version"));
								assemblyNode.Attributes["version"].Value = ResourceStrings.GetMessage(320442);
							}
						}
						else
						{
							var typeAttrib = assemblyNode.Attributes["version"];
							if (typeAttrib != null)
							{
								string typeValue = typeAttrib.Value;
								// Any version text containing 2.0 matches; the second test adds
								// nothing, since 2.0.50727 already contains 2.0.
								if (typeValue.Contains("2.0") || typeValue.Contains("2.0.50727"))
								{
									assemblyNode.Attributes.Remove(typeAttrib);
									replace = true;
								}
							}
						}

						configDoc.SelectNodes("/configuration");

						// A missing section is added, and an existing one whose version attribute
						// contains 2.0 is removed and added again fresh.
						if (!findSectionNode(assemblyNode, "QuickLicenseMgr", out sectionNode))
						{
							documentNode(configDoc, assemblyNode, "QuickLicenseMgr");
							replace = true;
						}
						else
						{
							var typeAttrib = sectionNode.Attributes["version"];
							if (typeAttrib != null)
							{
								string typeValue = typeAttrib.Value;
								if (typeValue.Contains("2.0") || typeValue.Contains("2.0.50727"))
								{
									assemblyNode.RemoveChild(sectionNode);
									documentNode(configDoc, assemblyNode, "QuickLicenseMgr");
									replace = true;
								}
							}
						}

						// Same check and rebuild for the second section name.
						if (!findSectionNode(assemblyNode, ResourceStrings.GetMessage(300473), out sectionNode))
						{
							documentNode(configDoc, assemblyNode, ResourceStrings.GetMessage(300473));
							replace = true;
						}
						else
						{
							var typeAttrib = sectionNode.Attributes["version"];
							if (typeAttrib != null)
							{
								string typeValue = typeAttrib.Value;
								if (typeValue.Contains("2.0") || typeValue.Contains("2.0.50727"))
								{
									assemblyNode.RemoveChild(sectionNode);
									documentNode(configDoc, assemblyNode, ResourceStrings.GetMessage(300473));
									replace = true;
								}
							}
						}

						// The file is rewritten only when a section was added or a version
						// attribute or old section was removed.
						if (replace)
						{
							// Serialising to a string first lets a text substitution run on the
							// whole document before anything is written.
							System.IO.StringWriter sw = new System.IO.StringWriter();
							System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);
							System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(sw);
							xw.Formatting = System.Xml.Formatting.Indented;
							configDoc.WriteTo(xw);
							tmpString = sw.ToString();

							// Renames one settings class name to another everywhere in the text,
							// including inside section and element names.
							tmpString = tmpString.Replace("QuickLicenseMgr4.Properties.Settings", "Telbetec.QuickLicenseMgr.Properties.Settings");
							// Overwrites cfgFile as UTF-8 without a byte order mark; WriteRaw
							// writes the text as-is, keeping the indentation of the first writer.
							xmlWriter = new System.Xml.XmlTextWriter(cfgFile, encoding);

							try
							{
								xmlWriter.WriteRaw(tmpString);
							}
							finally
							{
								if (xmlWriter != null)
								{
									xmlWriter.Dispose();
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and not rethrown; a failure before the write leaves the file
				// as it was.
				IsEventLog.LogToEventLog_Error(ex, "Error trying to repair config sections in configuration file ", 35, ResourceStrings.GetMessage(299324));
			}
		}


		/*
		 * This function finds the child node whose name attribute matches the given name
		 */
		static bool findSectionNode(System.Xml.XmlNode configFileNode, string attribName, out System.Xml.XmlNode newConfigNode)
		{
			// Looks only at direct children of the given node and returns on the first match,
			// leaving newConfigNode null when there is none.
			bool i = default;
			newConfigNode = null;

			System.Collections.IEnumerator enumAssemblyXmlNodes = default;
			System.Xml.XmlNode assemblyNode = default;
			System.Xml.XmlAttribute typeAttrib = default;
			System.IDisposable disposable = default;
			try
			{
				enumAssemblyXmlNodes = configFileNode.ChildNodes.GetEnumerator();
				while ((enumAssemblyXmlNodes.MoveNext() ? 1 : 0) != 0)
				{
					assemblyNode = (System.Xml.XmlNode)enumAssemblyXmlNodes.Current;
					// Child nodes with no attributes, such as text or comments, give null here and
					// are skipped; matching is by exact, case-sensitive name.
					typeAttrib = assemblyNode.Attributes?["name"];
					if ((typeAttrib != null) && (string.Equals(typeAttrib.Value, attribName)))
					{
						i = true;
						newConfigNode = assemblyNode;
						return i;
					}
				}
			}
			finally
			{
				disposable = enumAssemblyXmlNodes as System.IDisposable;
				if ((disposable != null ? 1 : 0) != 0)
				{
					disposable.Dispose();
				}
			}
			return false;
		}


		/*
		 * this function adds a section node with the given name to a config node
		 */
		static void documentNode(System.Xml.XmlDocument configDoc, System.Xml.XmlNode newConfigNode, string newNodeValue)
		{
			// Appends a new section element as the last child without checking for duplicates, so
			// callers first use findSectionNode and remove any old entry.
			System.Xml.XmlNode newNode = configDoc.CreateElement("section");

			newNode.Attributes.Append(configDoc.CreateAttribute("name"));
			newNode.Attributes.Append(configDoc.CreateAttribute("type"));
			newNode.Attributes.Append(configDoc.CreateAttribute(ResourceStrings.GetMessage(302823)));
			newNode.Attributes.Append(configDoc.CreateAttribute("requirePermission"));

			newNode.Attributes["name"].Value = newNodeValue;
			// The new section carries no version attribute, so on later runs the version checks in
			// RepairConfigSections leave it in place instead of rebuilding it.
			newNode.Attributes["type"].Value = "System.Configuration.ClientSettingsSection, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089";
			newNode.Attributes[ResourceStrings.GetMessage(302823)].Value = ResourceStrings.GetMessage(301242);
			newNode.Attributes["requirePermission"].Value = "false";

			newConfigNode.AppendChild(newNode);
		}


		/*
		 * this function returns the path of the user configuration file of the current version
		 * in the given folder, or in the latest user folder when no folder is given
		 */
		static string GetUserConfigPath(string userFolder)
		{
			string newVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			bool bExists = default;
			if (userFolder.isRqdBlank())
			{
				userFolder = GetLatestUserFolder(out bExists);
			}

			return IsStr.joinFldPath(userFolder, $"{newVer}{ResourceStrings.GetMessage(301731)}");
		}


		/// <summary>
		/// this function renames assembly references in the user config file if one exists
		/// </summary>
		public static void RepairUserConfigAssemblyReferences()
		{
			try
			{
				string cfgFile;
				// Uses the per-user config path of the running program; when that file is absent,
				// nothing happens.
				cfgFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
				if (!IsFile.DoesFileExist(cfgFile))
				{
					return;
				}

				// ReadConfig rewrites member type attributes and saves the file; any exception,
				// including a missing file, is swallowed below.
				ReadConfig(cfgFile);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		///  this function renames assembly references in the given config file
		/// </summary>
		/// <param name="configPath"></param>
		public static void RepairUserConfigAssemblyReferences(string configPath)
		{
			string s = default;
			try
			{
				string configText = File.ReadAllText(configPath);
				// Files that contain none of the three marker names are left untouched; the second
				// test alone covers the other two, since both contain it.
				if (!(configText.Contains("IsAdminApp.exe") || configText.Contains("IsAdminApp") || configText.Contains("IsAdminAppDebugX")))
				{
					return;
				}

				s = IsStr.replace(configText, ResourceStrings.GetMessage(301871), ResourceStrings.GetMessage(296439));
				// Writing happens only when the replacement changed the text, so unchanged files
				// keep their timestamps; read or write errors are ignored by the catch.
				if (s != configText)
				{
					File.WriteAllText(configPath, s);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
