/*
 * Edits installed configuration and HTML files during setup or upgrade: each public method loads a
 * file, changes nodes or attributes in memory, and in most cases writes the file back only when
 * something changed. AddRuntimeDependencies passes one shared XmlDocument to xAddNetFxAssembly
 * three times, so a single Save covers every redirect edit. The redirect helpers work under
 * configuration/runtime in the asm.v1 namespace and build new elements through IsXmlUtils.AddNode
 * and AddStringAttribute. Many methods swallow exceptions and return false, empty or nothing, so
 * callers see a failure only as "no change".
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using HtmlAgilityPack;



namespace IsUtils
{
	#region IsSetupUpgrade (CLASS)
	public partial class IsSetupUpgrade
	{
		#region xAddOrSetUpdateApp (METHOD - HELPER METHOD)
		/// <summary>
		/// Raises a version attribute to targetVersion but never lowers it. A missing attribute is
		/// created, an unparsable value is overwritten, and a parsable one is replaced only when
		/// older: with target 1.3, "1.2.0" becomes "1.3" while "2.0" stays. Returns true only when
		/// it writes, and false on any exception.
		/// </summary>
		private static bool xAddOrSetUpdateApp(XmlNode node, string attributeName, Version targetVersion)
		{
			Version currentVersion;
			bool done = false;

			XmlAttribute attr;
			try
			{
				attr = node.Attributes[attributeName];
				if (attr == null)
				{
					attr = node.OwnerDocument.CreateAttribute(attributeName);
					node.Attributes.Append(attr);
					attr.Value = targetVersion.ToString();
					done = true;
				}
				else
				{
					// The comparison uses System.Version ordering, so "1.10" counts as newer than
					// "1.9", unlike a plain string comparison.
					if (Version.TryParse(attr.Value, out currentVersion))
					{
						if (currentVersion < targetVersion)
						{
							attr.Value = targetVersion.ToString();
							done = true;
						}
					}
					else
					{
						attr.Value = targetVersion.ToString();
						done = true;
					}
				}
			}
			catch { }

			return done;
		}
		#endregion

		#region xAddOrSetUpdateAppVersion (METHOD - HELPER METHOD)
		/// <summary>
		/// Unlike xAddOrSetUpdateApp, this writes any differing string, so it can move the value
		/// backward. Returns true when the attribute was created or its text changed, and false
		/// when the value already matches or an exception occurs.
		/// </summary>
		private static bool xAddOrSetUpdateAppVersion(XmlNode node, string attributeName, string attributeValue)
		{
			bool done = false;
			XmlAttribute attr;

			try
			{
				attr = node.Attributes[attributeName];
				if (attr == null)
				{
					attr = node.OwnerDocument.CreateAttribute(attributeName);
					node.Attributes.Append(attr);
					attr.Value = attributeValue;
					done = true;
				}
				else
				{
					if (attributeValue != attr.Value)
					{
						attr.Value = attributeValue;
						done = true;
					}
				}
			}
			catch { }

			return done;
		}
		#endregion

		#region xAddStringAttribute (METHOD - HELPER METHOD)
		/// <summary>
		/// Only creates a detached attribute; it does not appear in the document until the caller
		/// appends it to a node's Attributes.
		/// </summary>
		private static XmlAttribute xAddStringAttribute(XmlDocument doc, string name, string value)
		{
			XmlAttribute attr = doc.CreateAttribute(name);
			attr.Value = value;
			return attr;
		}
		#endregion

		#region AddRuntimeDependencies (METHOD)
		/// <summary>
		/// Returns true only when at least one of the three redirects was added or changed and the
		/// file was saved. A missing file returns false, and Load or Save exceptions are not caught
		/// here.
		/// </summary>
		public static bool AddRuntimeDependencies(string configFile)
		{
			bool done = false;
			if (File.Exists(configFile))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(configFile);

				// The non-short-circuit | runs all three helpers even after one reports a change,
				// so every redirect is checked in the same in-memory document. done is still false
				// at this point and adds nothing.
				bool changesMade =
					//update Microsoft.Data.SqlClient BindingRedirect				
					done | xAddNetFxAssembly(doc, "Microsoft.Data.SqlClient", "23ec7fc2d6eaa4a5", "0.0.0.0-7.0.0.0", "7.0.0.3") |
					//update System.Memory BindingRedirect				
					xAddNetFxAssembly(doc, "System.Memory", "cc7b13ffcd2ddd51", "0.0.0.0-4.0.1.2", "4.0.1.2") |
					//update Azure.Identity BindingRedirect				
					xAddNetFxAssembly(doc, "Azure.Identity", "92742159e12e44c8", "0.0.0.0-1.13.2.0", "1.13.2.0");

				// When all redirects already match, the file is not rewritten, so its timestamp
				// and formatting stay unchanged.
				if (changesMade) doc.Save(configFile);

				done = changesMade;
			}

			return done;
		}
		#endregion

		#region xAddNetFxAssembly (METHOD - HELPER METHOD)
		/// <summary>
		/// Ensures a dependentAssembly for name and publicKeyToken inside the first asm.v1
		/// assemblyBinding, creating runtime and assemblyBinding when absent. A matching entry has
		/// its bindingRedirect rewritten only if either version string differs, and a matching
		/// entry with no bindingRedirect is left alone. When nothing matches, an assemblyIdentity
		/// with culture neutral and a bindingRedirect are appended. Returns true when anything was
		/// added or changed.
		/// </summary>
		private static bool xAddNetFxAssembly(XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion)
		{
			bool done = false;
			try
			{
				XmlNode node = doc.SelectSingleNode("configuration/runtime");
				if (node == null)
				{
					XmlNode parentNode = doc.SelectSingleNode("configuration");
					node = IsXmlUtils.AddNode(doc, parentNode, "runtime");
				}

				// assemblyBinding content is matched in the asm.v1 namespace, so XPath needs a
				// prefix bound to that URI to select those elements.
				XmlNamespaceManager xns = new XmlNamespaceManager(doc.NameTable);
				xns.AddNamespace("asmv1", "urn:schemas-microsoft-com:asm.v1");

				XmlNode assemblyBinding = node.SelectSingleNode("asmv1:assemblyBinding", xns);
				if (assemblyBinding == null)
				{
					assemblyBinding = IsXmlUtils.AddNode(doc, node, "assemblyBinding");
					IsXmlUtils.AddStringAttribute(doc, assemblyBinding, "xmlns", "urn:schemas-microsoft-com:asm.v1");
				}

				foreach (XmlNode da in assemblyBinding.SelectNodes("asmv1:dependentAssembly", xns))
				{
					XmlNode assemblyIdentity = da.SelectSingleNode("asmv1:assemblyIdentity", xns);
					if (assemblyIdentity == null) continue;

					// Skip if assemblyIdentity doesn't target the requested assembly.
					if (assemblyIdentity.Attributes["name"]?.Value != name ||
						assemblyIdentity.Attributes["publicKeyToken"]?.Value != publicKeyToken) continue;

					XmlNode bindingRedirect = da.SelectSingleNode("asmv1:bindingRedirect", xns);
					if (bindingRedirect != null)
					{
						// Update the existing bindingRedirect so the assembly can be upgraded.
						if (bindingRedirect.Attributes["oldVersion"].Value != oldVersion ||
							bindingRedirect.Attributes["newVersion"].Value != newVersion)
						{
							bindingRedirect.Attributes["oldVersion"].Value = oldVersion;
							bindingRedirect.Attributes["newVersion"].Value = newVersion;
							done = true;
						}
					}

					// Returns at the first matching entry, so later entries for the same assembly
					// are never examined and no new entry is added.
					return done;
				}

				XmlNode newDependentAssembly = IsXmlUtils.AddNode(doc, assemblyBinding, "dependentAssembly");

				XmlNode newAssemblyIdentity;
				XmlNode newBindingRedirect;
				newAssemblyIdentity = IsXmlUtils.AddNode(doc, newDependentAssembly, "assemblyIdentity");
				IsXmlUtils.AddStringAttribute(doc, newAssemblyIdentity, "name", name);
				IsXmlUtils.AddStringAttribute(doc, newAssemblyIdentity, "publicKeyToken", publicKeyToken);
				IsXmlUtils.AddStringAttribute(doc, newAssemblyIdentity, "culture", "neutral");

				newBindingRedirect = IsXmlUtils.AddNode(doc, newDependentAssembly, "bindingRedirect");
				IsXmlUtils.AddStringAttribute(doc, newBindingRedirect, "oldVersion", oldVersion);
				IsXmlUtils.AddStringAttribute(doc, newBindingRedirect, "newVersion", newVersion);

				done = true;
			}
			catch { }

			return done;
		}
		#endregion

		#region xAddNetFxAssemblyBinding (METHOD - HELPER METHOD)
		/// <summary>
		/// Adds a binding only when no assemblyIdentity with this name exists under
		/// configuration/runtime/assemblyBinding. The publicKeyToken is not part of that check, and
		/// existing redirects are never updated. Each successful call appends a new assemblyBinding
		/// element rather than reusing an existing one.
		/// </summary>
		private static bool xAddNetFxAssemblyBinding(XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion)
		{
			bool done = false;
			try
			{
				XmlNode node = doc.SelectSingleNode("configuration/runtime");
				if (node == null)
				{
					XmlNode parentNode = doc.SelectSingleNode("configuration");
					node = IsXmlUtils.AddNode(doc, parentNode, "runtime");
				}

				XmlNamespaceManager xns = new XmlNamespaceManager(doc.NameTable);
				xns.AddNamespace("asmv1", "urn:schemas-microsoft-com:asm.v1");

				// name goes into the XPath literal as is, so it must not contain a single quote.
				if (doc.SelectSingleNode(string.Format("configuration/runtime/asmv1:assemblyBinding/asmv1:dependentAssembly/asmv1:assemblyIdentity[@name='{0}']", name), xns) == null)
				{
					XmlNode assemblyBinding = IsXmlUtils.AddNode(doc, node, "assemblyBinding");
					IsXmlUtils.AddStringAttribute(doc, assemblyBinding, "xmlns", "urn:schemas-microsoft-com:asm.v1");

					XmlNode newDependentAssembly = IsXmlUtils.AddNode(doc, assemblyBinding, "dependentAssembly");

					XmlNode newAssemblyIdentity = IsXmlUtils.AddNode(doc, newDependentAssembly, "assemblyIdentity");
					IsXmlUtils.AddStringAttribute(doc, newAssemblyIdentity, "name", name);
					IsXmlUtils.AddStringAttribute(doc, newAssemblyIdentity, "publicKeyToken", publicKeyToken);
					IsXmlUtils.AddStringAttribute(doc, newAssemblyIdentity, "culture", "neutral");

					XmlNode newBindingRedirect = IsXmlUtils.AddNode(doc, newDependentAssembly, "bindingRedirect");
					IsXmlUtils.AddStringAttribute(doc, newBindingRedirect, "oldVersion", oldVersion);
					IsXmlUtils.AddStringAttribute(doc, newBindingRedirect, "newVersion", newVersion);

					done = true;
				}
			}
			catch { }

			return done;
		}
		#endregion

		#region AddSectionToConfig (METHOD)
		/// <summary>
		/// Appends innerXml to the node at the parent XPath only when parent/section is absent, so
		/// repeated runs add it once. innerXml must be a well-formed fragment because assigning
		/// InnerXml reparses all of the parent's content. A missing parent or any parse or save
		/// error is swallowed, leaving the file untouched.
		/// </summary>
		public static void AddSectionToConfig(string configFile, string parent, string section, string innerXml)
		{
			if (File.Exists(configFile))
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(configFile);

					if (doc.SelectSingleNode(parent + "/" + section) == null)
					{
						doc.SelectSingleNode(parent).InnerXml += innerXml;
						doc.Save(configFile);
					}
				}
				catch { }

			}
		}
		#endregion

		#region GetWebConfigApplicationSetting (METHOD)
		/// <summary>
		/// Returns the text of the first child under the section XPath whose name attribute equals
		/// propertyName. A missing file, a missing section (whose null node makes the helper throw,
		/// which is caught) or a missing setting all yield an empty string.
		/// </summary>
		public static string GetWebConfigApplicationSetting(string configFile, string section, string propertyName)
		{
			if (System.IO.File.Exists(configFile))
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(configFile);

					string rtn = xGetApplicationSetting(doc.SelectSingleNode(section), propertyName);
					if (!string.IsNullOrEmpty(rtn)) return rtn;

				}
				catch { return string.Empty; }
			}

			return string.Empty;
		}
		#endregion

		#region UpdateRecaptchaKeys (METHOD)
		/// <summary>
		/// Sets data-puk and data-prk on the first div whose id contains ctrlGoogleReCaptcha; it is
		/// a substring match, so longer ids also qualify. The file is saved only when such a div is
		/// found. A div lacking either attribute causes an exception that is swallowed, so nothing
		/// is saved.
		/// </summary>
		public static void UpdateRecaptchaKeys(string htmlFile, string puk, string prk)
		{
			bool done = false;
			if (File.Exists(htmlFile))
			{
				try
				{
					var doc = new HtmlDocument();
					doc.Load(htmlFile);

					var recaptcha = doc.DocumentNode.Descendants("div")
								.Where(x => x.Attributes.Contains("id") && x.Attributes["id"].Value.Contains("ctrlGoogleReCaptcha"))
								.FirstOrDefault();

					if (recaptcha != null)
					{
						recaptcha.Attributes["data-puk"].Value = puk;
						recaptcha.Attributes["data-prk"].Value = prk;
						done = true;
					}

					if (done) doc.Save(htmlFile);
				}
				catch { }
			}
		}
		#endregion

		#region xHasConfigurationKey (METHOD - HELPER METHOD)
		/// <summary>
		/// Checks the key attribute of direct children only. The null-conditional access skips
		/// comment and text nodes, whose Attributes is null.
		/// </summary>
		private static bool xHasConfigurationKey(XmlNode node, string propertyName)
		{
			foreach (XmlNode childNode in node.ChildNodes)
			{
				if (childNode.Attributes?["key"]?.Value == propertyName) return true;
			}

			return false;
		}
		#endregion

		#region xGetApplicationSettings (METHOD - HELPER METHOD)
		/// <summary>
		/// Returns the InnerText of the first direct child whose name attribute matches, or an
		/// empty string when none does. node must not be null, since ChildNodes is read directly.
		/// </summary>
		private static string xGetApplicationSetting(XmlNode node, string propertyName)
		{
			foreach (XmlNode childNode in node.ChildNodes)
			{
				if (childNode.Attributes?["name"]?.Value == propertyName) return childNode.InnerText;
			}

			return string.Empty;
		}
		#endregion

		#region UpgradeDevExpressVersion (METHOD)
		/// <summary>
		/// Reads only rootFolder/Source/Web.config. A null version from xGetDevExpressVersionNumber
		/// skips all work, and the upgrade runs only when the found version is strictly older, for
		/// example 21.1.5 against 22.2.3.
		/// </summary>
		public static void UpgradeDevExpressVersion(string rootFolder, string devExpressIdentifier1, string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion)
		{
			// Upgrade Web.config dependent assemblies
			string configFile = Path.Combine(Path.Combine(rootFolder, "Source"), "Web.config");

			Version v = xGetDevExpressVersionNumber(configFile, devExpressIdentifier1, devExpressIdentifier2);

			if (v != null)
			{
				// new Version throws for a malformed string, and nothing in this method catches
				// it.
				Version latestVersion = new Version(latestDevExpressVersion);
				if (v < latestVersion)
				{
					xUpgradeDevExpressVersion(configFile, v, devExpressIdentifier3, latestDevExpressVersion);
				}

			}

		}
		#endregion
	}
	#endregion
}
