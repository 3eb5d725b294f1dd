/*
 * Saves application settings, rewrites attribute values in the per-user configuration file they
 * produce, and moves older user settings folders into the folder the current executable reads.
 * SaveSettings(ApplicationSettingsBase) saves first, then opens the roaming-and-local user
 * configuration and hands its file path to the XML pass. That pass edits matching attributes on
 * selected nodes, and on their child nodes through the list overload, before saving the file once.
 * The two copy methods search the local application data folder for the highest version-named
 * subfolder, copy it beside the user config location and rename it after the executing assembly.
 * The public methods other than the two typed SaveSettings overloads catch exceptions and then log
 * or ignore them.
 */
using IsUtils;
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmUtils
{
	public class QlmSettings
	{
		/// <summary>
		/// Only calls Save: no attribute rewrite and no logging happen here, and any exception from
		/// Save reaches the caller.
		/// </summary>
		public static void SaveSettings(QlmWeb.Properties.Settings settings)
		{
			settings.Save();
		}

		/// <summary>
		/// Same as the overload above, for the other settings type.
		/// </summary>
		public static void SaveSettings(IsQuickLicenseMgr.Properties.Settings settings)
		{
			settings.Save();
		}

		/// <summary>
		/// Save runs before the configuration is opened, so the rewrite works on the file that was
		/// just written.
		/// </summary>
		public static void SaveSettings(ApplicationSettingsBase settings)
		{
			// Declared outside the try so the catch can tell whether the failure happened before
			// or after the configuration was opened.
			Configuration configuration = null;
			try
			{
				settings.Save();
				configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
				if (configuration != null)
				{
					QlmSettings.FixRelativePathsInConfig(configuration.FilePath);
				}
				else
				{
					IsUtils.IsApp.m_evtLog.LogWarning(StringTable.Lookup(32562), 50, StringTable.Lookup(32538));
				}
			}
			catch (Exception ex)
			{
				// A non-null configuration means Save and the open succeeded, so the failure came
				// from the rewrite, for example from the FileNotFoundException thrown there, and
				// the log message includes the file path.
				if (configuration != null)
				{
					IsUtils.IsApp.m_evtLog.LogException(ex, StringTable.Lookup(32760) + configuration.FilePath + StringTable.Lookup(32663), 45, StringTable.Lookup(32538));
				}
				else
				{
					IsUtils.IsApp.m_evtLog.LogException(ex, StringTable.Lookup(32661), 46, StringTable.Lookup(32538));
				}
			}
		}

		/// <summary>
		/// Loads the whole document and walks the nodes selected by one XPath lookup. An attribute
		/// is rewritten only when its complete value equals one of two exact strings. Every
		/// selected node, matched or not, then has its child nodes passed to the list overload. The
		/// file is saved once at the end, so an exception before that point leaves it unchanged on
		/// disk.
		/// </summary>
		private static void FixRelativePathsInConfig(string p_path)
		{
			if (!File.Exists(p_path))
			{
				throw new FileNotFoundException(StringTable.Lookup(32487), p_path);
			}
			XmlDocument x = new XmlDocument();
			x.Load(p_path);
			IEnumerator enumerator = x.SelectNodes(StringTable.Lookup(32463)).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					XmlNode ndSetting = (XmlNode)enumerator.Current;
					XmlAttribute attribute = ndSetting.Attributes[StringTable.Lookup(27046)];
					if (attribute != null)
					{
						string value = attribute.Value;
						// This is a whole-value equality test, not a substring test, so partial
						// matches are left alone.
						if (value == StringTable.Lookup(27041) || value == StringTable.Lookup(26728))
						{
							// Each replacement after the first builds on the result of the one
							// before it.
							attribute.Value = value.Replace(StringTable.Lookup(24994), StringTable.Lookup(24660));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(25300), StringTable.Lookup(24660));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(24612), StringTable.Lookup(24660));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(27041), StringTable.Lookup(25098));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(25926), StringTable.Lookup(25857));
						}
					}
					// The list overload edits nodes of the same XmlDocument, so its changes are
					// written by the single Save at the end of this method.
					QlmSettings.FixRelativePathsInConfig(ndSetting.SelectNodes(StringTable.Lookup(25842)));
				}
			}
			finally
			{
				// Disposes the enumerator only when it implements IDisposable, as a foreach loop
				// would.
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			// Runs even when no attribute changed, so the file is rewritten on every call.
			x.Save(p_path);
		}

		/// <summary>
		/// Uses the same exact-match-then-replace scheme with its own set of lookups, but on one
		/// level only, and does not save.
		/// </summary>
		private static void FixRelativePathsInConfig(XmlNodeList p_ndlSettings)
		{
			IEnumerator enumerator = p_ndlSettings.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					XmlNode ndSetting = (XmlNode)enumerator.Current;
					XmlAttribute attribute = ndSetting.Attributes[StringTable.Lookup(26128)];
					if (attribute != null)
					{
						string value = attribute.Value;
						if (value == StringTable.Lookup(26288) || value == StringTable.Lookup(22899))
						{
							attribute.Value = value.Replace(StringTable.Lookup(24071), StringTable.Lookup(24087));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(24288), StringTable.Lookup(24087));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(26288), StringTable.Lookup(24295));
							attribute.Value = attribute.Value.Replace(StringTable.Lookup(24304), StringTable.Lookup(24272));
						}
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
		}

		/// <summary>
		/// Returns true after a marker-file delete or after a completed copy. It returns false when
		/// nothing qualifies or when an exception is caught and logged. Null or empty arguments
		/// fall back to defaults taken from the string table.
		/// </summary>
		public static bool CopySettingsFromPreviousVersion(string companyFolder, string appFolder, string tgtFolder)
		{
			bool result = false;
			try
			{
				IsUtils.IsApp.m_evtLog.LogInfo(string.Format(StringTable.Lookup(20809)), 45, StringTable.Lookup(20589));
				if (string.IsNullOrEmpty(companyFolder))
				{
					companyFolder = StringTable.Lookup(20593);
				}
				if (string.IsNullOrEmpty(appFolder))
				{
					appFolder = StringTable.Lookup(20542);
				}
				if (string.IsNullOrEmpty(tgtFolder))
				{
					bool flag;
					// With no target given, the existing user-config folder becomes the target,
					// and the out flag reports whether that folder is present.
					tgtFolder = QlmSettings.GetExistingLocalUserConfigPath(out flag);
					if (flag)
					{
						string folderName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location).ToString();
						string searchPatternDir = Path.Combine(tgtFolder, folderName + StringTable.Lookup(21093));
						// When a file named after the executing assembly plus a suffix exists in
						// that folder, it is deleted and the method returns true without copying
						// anything.
						if (File.Exists(searchPatternDir))
						{
							File.Delete(searchPatternDir);
							IsUtils.IsApp.m_evtLog.LogInfo(StringTable.Lookup(21037) + tgtFolder, 5, StringTable.Lookup(20589));
							result = true;
							return result;
						}
					}
				}
				// Matches only top-level folders under LocalApplicationData\companyFolder.
				string searchPattern = appFolder + StringTable.Lookup(21143);
				string[] array = null;
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				path = Path.Combine(path, companyFolder);
				string text4 = Path.GetFileNameWithoutExtension(executingAssembly.Location).ToString();
				IsUtils.IsApp.m_evtLog.LogInfo(StringTable.Lookup(21847) + path, 10, StringTable.Lookup(20589));
				if (Directory.Exists(path))
				{
					array = Directory.GetDirectories(path, searchPattern, SearchOption.TopDirectoryOnly);
				}
				Version left = new Version(0, 0, 0, 0);
				string text5 = string.Empty;
				if (array != null && array.Length > 0)
				{
					foreach (string text3 in array)
					{
						string[] directories = Directory.GetDirectories(text3, StringTable.Lookup(21143), SearchOption.TopDirectoryOnly);
						foreach (string text6 in directories)
						{
							Version version;
							if (Version.TryParse(Path.GetFileName(text6), out version) && version > left)
							{
								left = version;
								text5 = text6;
							}
						}
					}
					// When no subfolder parsed, text5 is still empty and path2 is the bare file
					// name, resolved against the current directory.
					string path2 = Path.Combine(text5, StringTable.Lookup(22008));
					IsUtils.IsApp.m_evtLog.LogInfo(StringTable.Lookup(21899) + path2, 15, StringTable.Lookup(20589));
					if (File.Exists(path2))
					{
						// The target becomes the version folder's own name under tgtFolder.
						tgtFolder = Path.Combine(tgtFolder, Path.GetFileName(text5));
						// The comparison is case-insensitive and skips the copy when the newest
						// folder already is the target.
						if (string.Compare(text5, tgtFolder, true) != 0)
						{
							// Overwrite is true, so files are merged into an existing target and
							// existing files are replaced.
							Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(text5, tgtFolder, true);
							IsUtils.IsApp.m_evtLog.LogInfo(string.Format(StringTable.Lookup(21551), text5, tgtFolder), 20, StringTable.Lookup(20589));
							// The renamed folder sits beside the copy and is named after the
							// assembly file without its extension.
							string text9 = Path.Combine(Path.GetDirectoryName(tgtFolder), text4);
							IsUtils.IsApp.m_evtLog.LogInfo(string.Format(StringTable.Lookup(21585), tgtFolder, text9), 30, StringTable.Lookup(20589));
							// Directory.Move throws if text9 already exists. The catch then logs
							// the error and the method returns false, although the copy has
							// already been made.
							Directory.Move(tgtFolder, text9);
							// Removes the file whose presence qualified the source folder, this
							// time from the renamed copy.
							File.Delete(Path.Combine(text9, StringTable.Lookup(22008)));
							result = true;
						}
					}
				}
			}
			catch (Exception ex2)
			{
				IsUtils.IsApp.m_evtLog.LogException(ex2, 25, StringTable.Lookup(20589));
			}
			return result;
		}

		/// <summary>
		/// Unlike CopySettingsFromPreviousVersion, the result starts as true. The method returns
		/// false only when an exception is caught, so finding nothing to copy still counts as
		/// success.
		/// </summary>
		public static bool CopyNet4SettingsToNet6(string companyFolder, string appFolder, string tgtFolder)
		{
			bool result = true;
			try
			{
				IsUtils.IsApp.m_evtLog.LogInfo(string.Format(StringTable.Lookup(22216)), 40, StringTable.Lookup(22145));
				if (string.IsNullOrEmpty(companyFolder))
				{
					companyFolder = StringTable.Lookup(22165);
				}
				if (string.IsNullOrEmpty(appFolder))
				{
					appFolder = StringTable.Lookup(18797);
				}
				if (string.IsNullOrEmpty(tgtFolder))
				{
					bool flag;
					tgtFolder = QlmSettings.GetExistingLocalUserConfigPath(out flag);
					if (flag)
					{
						string folderName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location).ToString();
						// Deletes without checking first. File.Delete does not throw for a missing
						// file, so the early return happens whenever the config folder exists.
						File.Delete(Path.Combine(tgtFolder, folderName + StringTable.Lookup(20453)));
						IsUtils.IsApp.m_evtLog.LogInfo(StringTable.Lookup(20456) + tgtFolder, 5, StringTable.Lookup(22145));
						result = true;
						return result;
					}
				}
				string searchPattern = appFolder + StringTable.Lookup(20080);
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				string text2 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				text2 = Path.Combine(text2, companyFolder);
				string text5 = Path.GetFileNameWithoutExtension(executingAssembly.Location).ToString();
				IsUtils.IsApp.m_evtLog.LogInfo(StringTable.Lookup(16477) + text2, 10, StringTable.Lookup(22145));
				string[] array = null;
				if (Directory.Exists(text2))
				{
					array = Directory.GetDirectories(text2, searchPattern, SearchOption.TopDirectoryOnly);
				}
				Version left = new Version(0, 0, 0, 0);
				string text3 = string.Empty;
				if (array != null && array.Length > 0)
				{
					foreach (string text6 in array)
					{
						string[] directories = Directory.GetDirectories(text6, StringTable.Lookup(20080), SearchOption.TopDirectoryOnly);
						foreach (string text7 in directories)
						{
							// Version.Parse throws on a folder name that is not a version. That
							// exception ends the whole search in the catch, which returns false.
							Version version = Version.Parse(Path.GetFileName(text7));
							if (version > left)
							{
								left = version;
								text3 = text7;
							}
						}
					}
					string path = Path.Combine(text3, StringTable.Lookup(15056));
					IsUtils.IsApp.m_evtLog.LogInfo(StringTable.Lookup(15404) + path, 15, StringTable.Lookup(22145));
					if (File.Exists(path))
					{
						// There is no source-equals-target check here, unlike the previous-version
						// copy.
						tgtFolder = Path.Combine(tgtFolder, Path.GetFileName(text3));
						Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(text3, tgtFolder, true);
						IsUtils.IsApp.m_evtLog.LogInfo(string.Format(StringTable.Lookup(15557), text3, tgtFolder), 20, StringTable.Lookup(22145));
						string text4 = Path.Combine(Path.GetDirectoryName(tgtFolder), text5);
						IsUtils.IsApp.m_evtLog.LogInfo(string.Format(StringTable.Lookup(15541), tgtFolder, text4), 30, StringTable.Lookup(22145));
						Directory.Move(tgtFolder, text4);
						File.Delete(Path.Combine(text4, StringTable.Lookup(15056)));
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				IsUtils.IsApp.m_evtLog.LogException(ex, 25, StringTable.Lookup(22145));
			}
			return result;
		}

		/// <summary>
		/// Takes the per-user config file path, replaces one substring in it and goes up two
		/// directory levels. A path of the form A\B\C\file becomes A\B. The path is returned
		/// whether or not the folder exists; the out flag tells which.
		/// </summary>
		private static string GetExistingLocalUserConfigPath(out bool pr_configExists)
		{
			pr_configExists = false;
			string text = Path.GetDirectoryName(Path.GetDirectoryName(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath.Replace(StringTable.Lookup(15988), StringTable.Lookup(15912))));
			pr_configExists = Directory.Exists(text);
			return text;
		}

		/// <summary>
		/// An empty cfgFile resolves to the executable's own config file. The file is written only
		/// when flag shows that a section was added, removed or replaced. Any exception is logged
		/// through TextLogger instead of the event log.
		/// </summary>
		public static void RepairConfigSections(string cfgFile)
		{
			try
			{
				if (string.IsNullOrEmpty(cfgFile))
				{
					cfgFile = ConfigurationManager.OpenExeConfiguration(string.Empty).FilePath;
				}
				ExeConfigurationFileMap exeConfigurationFileMap = new ExeConfigurationFileMap();
				exeConfigurationFileMap.ExeConfigFilename = cfgFile;
				exeConfigurationFileMap.RoamingUserConfigFilename = cfgFile;
				exeConfigurationFileMap.LocalUserConfigFilename = cfgFile;
				bool flag = false;
				// All three map levels point at cfgFile. An exception while opening goes to the
				// catch, and nothing is written.
				ConfigurationManager.OpenMappedExeConfiguration(exeConfigurationFileMap, ConfigurationUserLevel.PerUserRoamingAndLocal);
				if (!string.IsNullOrEmpty(cfgFile))
				{
					if (!File.Exists(cfgFile))
					{
						return;
					}
					XmlDocument xmlDocument = XmlUtils.CreateXmlDocument(cfgFile);
					XmlNode xmlNode = XmlUtils.SelectNode(xmlDocument, null, StringTable.Lookup(16077), false);
					if (xmlNode == null)
					{
						// When the first lookup finds nothing, a second lookup runs and two
						// attributes are appended to the node it returns. flag is not set on this
						// path, so these additions are saved only if a later step also sets flag.
						xmlNode = XmlUtils.SelectNode(xmlDocument, null, StringTable.Lookup(16049), true);
						if (xmlNode != null)
						{
							XmlUtils.AppendAttribute(xmlDocument, xmlNode, StringTable.Lookup(16004), StringTable.Lookup(16025));
							XmlUtils.AppendAttribute(xmlDocument, xmlNode, StringTable.Lookup(8338), StringTable.Lookup(6586));
						}
					}
					else
					{
						XmlAttribute xmlAttribute = xmlNode.Attributes[StringTable.Lookup(8338)];
						if (xmlAttribute != null)
						{
							string text = xmlAttribute.Value;
							// An attribute whose value equals either of two exact strings is
							// removed, and that alone triggers the write.
							if (text == StringTable.Lookup(6386) || text == StringTable.Lookup(6394))
							{
								xmlNode.Attributes.Remove(xmlAttribute);
								flag = true;
							}
						}
					}
					xmlDocument.SelectNodes(StringTable.Lookup(6338));
					XmlNode ndFound;
					// Both sections follow the same rule. A missing section gets a new declaration
					// appended. A section found with one of the two flagged attribute values is
					// removed and replaced by a fresh declaration.
					if (!QlmSettings.FindUserSettingsNode(xmlNode, StringTable.Lookup(6320), out ndFound))
					{
						QlmSettings.CheckForMissingNode(xmlDocument, xmlNode, StringTable.Lookup(6320));
						flag = true;
					}
					else if (ndFound != null)
					{
						XmlAttribute xmlAttribute = ndFound.Attributes[StringTable.Lookup(8338)];
						if (xmlAttribute != null)
						{
							string text2 = xmlAttribute.Value;
							if (text2 == StringTable.Lookup(6386) || text2 == StringTable.Lookup(6394))
							{
								xmlNode.RemoveChild(ndFound);
								QlmSettings.CheckForMissingNode(xmlDocument, xmlNode, StringTable.Lookup(6320));
								flag = true;
							}
						}
					}
					if (!QlmSettings.FindUserSettingsNode(xmlNode, StringTable.Lookup(6836), out ndFound))
					{
						QlmSettings.CheckForMissingNode(xmlDocument, xmlNode, StringTable.Lookup(6836));
						flag = true;
					}
					else if (ndFound != null)
					{
						XmlAttribute xmlAttribute = ndFound.Attributes[StringTable.Lookup(8338)];
						if (xmlAttribute != null)
						{
							string text3 = xmlAttribute.Value;
							if (text3 == StringTable.Lookup(6386) || text3 == StringTable.Lookup(6394))
							{
								xmlNode.RemoveChild(ndFound);
								QlmSettings.CheckForMissingNode(xmlDocument, xmlNode, StringTable.Lookup(6836));
								flag = true;
							}
						}
					}
					// No change means no write, so the file is left byte-for-byte as it was.
					if (!flag)
					{
						return;
					}
					// The document is serialized to an indented string so that a plain text
					// replacement can be applied before the write.
					StringWriter streamWriter = new StringWriter();
					// Passing false omits the UTF-8 byte order mark from the rewritten file.
					Encoding rawEncoding = new UTF8Encoding(false);
					XmlTextWriter xmlTextWriter = new XmlTextWriter(streamWriter);
					xmlTextWriter.Formatting = Formatting.Indented;
					xmlDocument.WriteContentTo(xmlTextWriter);
					string text5 = streamWriter.ToString();
					text5 = text5.Replace(StringTable.Lookup(7517), StringTable.Lookup(7466));
					// Only the already-formatted text is written, raw. Disposing the writer closes
					// the file.
					using (XmlTextWriter fileWriter = new XmlTextWriter(cfgFile, rawEncoding))
					{
						fileWriter.WriteRaw(text5);
					}
				}
			}
			catch (Exception ex)
			{
				TextLogger.LogConfigError(ex, StringTable.Lookup(7431), 35, StringTable.Lookup(7670));
			}
		}

		/// <summary>
		/// Returns the first child whose attribute contains the section name as a substring, so a
		/// longer name that includes it also matches. When there is no match it returns false and
		/// leaves the out value null.
		/// </summary>
		private static bool FindUserSettingsNode(XmlNode p_parent, string pr_SectionName, out XmlNode pr_ndFound)
		{
			pr_ndFound = null;
			IEnumerator enumerator = p_parent.ChildNodes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					XmlNode xmlNode = (XmlNode)enumerator.Current;
					XmlAttribute attributeNodeByName = xmlNode.Attributes[StringTable.Lookup(8007)];
					if (attributeNodeByName != null && attributeNodeByName.Value.Contains(pr_SectionName))
					{
						pr_ndFound = xmlNode;
						return true;
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			return false;
		}

		/// <summary>
		/// Performs no check itself. It always creates a new element with four attributes, one of
		/// them carrying the section name, and appends it as the last child. The callers decide
		/// when to call it.
		/// </summary>
		private static void CheckForMissingNode(XmlDocument pr_doc, XmlNode pr_parent, string pr_MissingSection)
		{
			XmlNode nd = pr_doc.CreateElement(StringTable.Lookup(8175));
			XmlUtils.AppendAttribute(pr_doc, nd, StringTable.Lookup(7719), pr_MissingSection);
			XmlUtils.AppendAttribute(pr_doc, nd, StringTable.Lookup(7714), StringTable.Lookup(7725));
			XmlUtils.AppendAttribute(pr_doc, nd, StringTable.Lookup(7805), StringTable.Lookup(7754));
			XmlUtils.AppendAttribute(pr_doc, nd, StringTable.Lookup(7847), false);
			pr_parent.AppendChild(nd);
		}

		/// <summary>
		/// An empty argument falls back to the existing user-config folder whether or not that
		/// folder exists. The file name is the assembly name plus a suffix.
		/// </summary>
		private static string GetNet6ConfigPath(string configFile)
		{
			string text = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location).ToString();
			if (string.IsNullOrEmpty(configFile))
			{
				bool flag;
				configFile = QlmSettings.GetExistingLocalUserConfigPath(out flag);
			}
			return Path.Combine(configFile, text + StringTable.Lookup(7861));
		}

		/// <summary>
		/// Continues only when the per-user config file exists. Every exception is ignored without
		/// logging.
		/// </summary>
		public static void RepairUserConfigAssemblyReferences()
		{
			try
			{
				string filePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
				if (!File.Exists(filePath))
				{
					return;
				}
				QlmSettings.RepairUserConfigAssemblyReferences(filePath);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Accepts only three exact file names. The regex derives a second name from the file name,
		/// and Config is called only when that name differs from the original. Exceptions are
		/// ignored without logging.
		/// </summary>
		public static void RepairUserConfigAssemblyReferences(string configPath)
		{
			try
			{
				string fileName = Path.GetFileName(configPath);
				if (fileName != StringTable.Lookup(7830) && fileName != StringTable.Lookup(4476) && fileName != StringTable.Lookup(4436))
				{
					return;
				}
				string text = Regex.Replace(fileName, StringTable.Lookup(4396), StringTable.Lookup(2703));
				if (text != fileName)
				{
					Config.UpdateAssemblyReferenceFile(configPath, text);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
