using System;
using System.IO;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace PelreBex {
public partial class IsSetupUpgrade {
	/// <summary>
	/// Brings the attribute up to targetVersion: it adds the attribute when absent, and overwrites
	/// it when its text does not parse as a Version or parses lower. It returns true only when the
	/// node was written, and any exception is swallowed and reported as false.
	/// </summary>
	static bool UpdateVersionAttributeIfOlder( XmlNode node, string attributeName, Version targetVersion ) {
		bool res = false;
		try {
			XmlAttribute attr = node.Attributes[ attributeName ];
			if ( attr == null ) {
				attr = node.OwnerDocument.CreateAttribute( attributeName );
				attr.Value = targetVersion.ToString();
				node.Attributes.Append( attr );
				res = true;
			} else {
				Version nodeVersion;
				// Unparseable text counts as older and is replaced. Unset Version components
				// compare lower, so an existing "2.0" is still rewritten for a target of 2.0.0.0.
				if ( !Version.TryParse( attr.Value, out nodeVersion ) || nodeVersion < targetVersion ) {
					attr.Value = targetVersion.ToString();
					res = true;
				}
			}
		} catch {
		}
		return res;
	}

	/// <summary>
	/// Writes the exact string, creating the attribute if it is missing. It returns true only when
	/// a write happened, so callers can combine results to decide whether to save. The comparison
	/// is ordinal string equality.
	/// </summary>
	static bool SetAttributeIfChanged( XmlNode node, string attributeName, string attributeValue ) {
		bool res = false;
		try {
			XmlAttribute attr = node.Attributes[ attributeName ];
			if ( attr == null ) {
				attr = node.OwnerDocument.CreateAttribute( attributeName );
				attr.Value = attributeValue;
				node.Attributes.Append( attr );
				res = true;
			} else {
				if ( attributeValue != attr.Value ) {
					attr.Value = attributeValue;
					res = true;
				}
			}
		} catch {
		}
		return res;
	}

	static XmlAttribute CreateAttributeWithValue( XmlDocument doc, string name, string value ) {
		XmlAttribute a = doc.CreateAttribute( name );
		a.Value = value;
		return a;
	}

	/// <summary>
	/// A null or empty path returns false without touching disk. Load and Save are not wrapped
	/// here, so file errors reach the caller. The file is saved only when at least one redirect
	/// reports a change.
	/// </summary>
	public static bool AddRuntimeDependencies( string configFile ) {
		bool modified = false;
	
		if ( !string.IsNullOrEmpty( configFile ) ) {
			XmlDocument doc = new XmlDocument();
			doc.Load( configFile );
	
			// The non-short-circuit | evaluates every call, so all three redirects are applied
			// even after an earlier one has returned true.
			modified = modified | UpdateAssemblyBindingRedirect( doc, "System.Memory", "cc7b13ffcd2ddd51", "4.0.1.1", "4.0.1.2" );
			modified = modified | UpdateAssemblyBindingRedirect( doc, "System.Runtime.CompilerServices.Unsafe", "b03f5f7f11d50a3a", "4.0.4.0", "4.0.4.1" );
			modified = modified | UpdateAssemblyBindingRedirect( doc, "System.Buffers", "cc7b13ffcd2ddd51", "4.0.4.0", "4.0.4.1" );
			
			if ( modified )
				doc.Save( configFile );
		}
		return modified;
	}

	/// <summary>
	/// Finds the dependentAssembly whose identity matches both name and publicKeyToken, and
	/// rewrites its redirect range if either bound differs. Otherwise it appends a complete new
	/// entry, creating runtime and assemblyBinding first if needed. Exceptions are swallowed and
	/// the current modified value is returned.
	/// </summary>
	static bool UpdateAssemblyBindingRedirect( XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion ) {
		XmlNode assemblyBinding = null, dependentAssembly = null, bindingRedirect = null;
		bool modified = false;

		try {
			// This path has no namespace prefix, so configuration and runtime are matched only as
			// elements without a namespace.
			XmlNode runtimeNode = doc.SelectSingleNode( "configuration/runtime" );
			if ( runtimeNode == null ) {
				XmlNode configNode = doc.SelectSingleNode( "configuration" );
				runtimeNode = IsXmlUtils.AddNode( doc, configNode, "runtime" );
			}
			// The binding elements live in the asm.v1 namespace, so XPath needs a prefix bound to
			// it; unprefixed names would match only elements without a namespace.
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager( doc.NameTable );
			namespaceManager.AddNamespace( "ns", "urn:schemas-microsoft-com:asm.v1" );
			XmlNode root = runtimeNode.SelectSingleNode( "ns:assemblyBinding", namespaceManager );
			if ( root == null ) {
				assemblyBinding = IsXmlUtils.AddNode( doc, runtimeNode, "ns:assemblyBinding" );
				IsXmlUtils.AddStringAttribute( doc, assemblyBinding, "xmlns", "urn:schemas-microsoft-com:asm.v1" );
			} else
				assemblyBinding = root;
			// Matches dependentAssembly children in the binding namespace; when none matches,
			// a fresh entry is appended instead.
			foreach ( XmlNode n in assemblyBinding.SelectNodes( "ns:dependentAssembly", namespaceManager ) ) {
				XmlNode identityNode = n.SelectSingleNode( "ns:assemblyIdentity", namespaceManager );
				if ( identityNode != null ) {
					XmlAttribute nameAttr = identityNode.Attributes[ "name" ];
					// Reading the value through the null check lets an identity with no name
					// attribute fall through as a non-match instead of throwing.
					if ( ( nameAttr == null ? null : nameAttr.Value ) == name ) {
						XmlAttribute publicKeyTokenAttr = identityNode.Attributes[ "publicKeyToken" ];
						if ( ( publicKeyTokenAttr == null ? null : publicKeyTokenAttr.Value ) == publicKeyToken ) {
							XmlNode bindingRedirectNode = n.SelectSingleNode( "ns:bindingRedirect", namespaceManager );
							// A matching identity without a bindingRedirect is left alone but
							// still returns false here, so no second entry for the same assembly
							// is appended.
							if ( bindingRedirectNode != null ) {
								if ( bindingRedirectNode.Attributes[ "oldVersion" ].Value != oldVersion || bindingRedirectNode.Attributes[ "newVersion" ].Value != newVersion ) {
									bindingRedirectNode.Attributes[ "oldVersion" ].Value = oldVersion;
									bindingRedirectNode.Attributes[ "newVersion" ].Value = newVersion;
									modified = true;
								}
							}
							// Returns at the first match, so later entries for the same assembly
							// and token are never inspected.
							return modified;
						}
					}
				}
			}

			// New elements take assemblyBinding's namespace URI, so the "ns:" queries find them on
			// the next run and do not append a duplicate.
			dependentAssembly = assemblyBinding.AppendChild( doc.CreateElement( "dependentAssembly", assemblyBinding.NamespaceURI ) );

			XmlNode assemblyIdentityNode = dependentAssembly.AppendChild( doc.CreateElement( "assemblyIdentity", assemblyBinding.NamespaceURI ) );
			IsXmlUtils.AddStringAttribute( doc, assemblyIdentityNode, "name", name );
			IsXmlUtils.AddStringAttribute( doc, assemblyIdentityNode, "publicKeyToken", publicKeyToken );

			bindingRedirect = dependentAssembly.AppendChild( doc.CreateElement( "bindingRedirect", assemblyBinding.NamespaceURI ) );
			IsXmlUtils.AddStringAttribute( doc, bindingRedirect, "oldVersion", oldVersion );
			IsXmlUtils.AddStringAttribute( doc, bindingRedirect, "newVersion", newVersion );
			modified = true;
		} catch {
		}
		return modified;
	}

	/// <summary>
	/// Adds a whole new assemblyBinding block holding one redirect, but only when no
	/// dependentAssembly anywhere in the document names this assembly. The match is by name alone,
	/// ignoring token and version range, and existing entries are never edited.
	/// </summary>
	static bool EnsureAssemblyBindingRedirect( XmlDocument doc, string name, string publicKeyToken, string oldVersion, string newVersion ) {
		XmlNode dependentAssembly = null, bindingRedirection = null, assemblyIdentity = null;
		bool modified = false;

		try {
			XmlNode runtimeNode = doc.SelectSingleNode( "configuration/runtime" );
			if ( runtimeNode == null ) {
				XmlNode configNode = doc.SelectSingleNode( "configuration" );
				runtimeNode = IsXmlUtils.AddNode( doc, configNode, "runtime" );
			}
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager( doc.NameTable );
			namespaceManager.AddNamespace( "ns", "urn:schemas-microsoft-com:asm.v1" );
			// The leading "//" searches the entire document, not just the runtime node.
			if ( doc.SelectSingleNode( string.Format( "//ns:dependentAssembly[ns:assemblyIdentity/@name='{0}']", name ), namespaceManager ) == null ) {
				XmlNode assemblyBinding = IsXmlUtils.AddNode( doc, runtimeNode, "assemblyBinding" );
				IsXmlUtils.AddStringAttribute( doc, assemblyBinding, "xmlns", "urn:schemas-microsoft-com:asm.v1" );
				dependentAssembly = IsXmlUtils.AddNode( doc, assemblyBinding, "dependentAssembly" );
				assemblyIdentity = IsXmlUtils.AddNode( doc, dependentAssembly, "assemblyIdentity" );
				IsXmlUtils.AddStringAttribute( doc, assemblyIdentity, "name", name );
				IsXmlUtils.AddStringAttribute( doc, assemblyIdentity, "publicKeyToken", publicKeyToken );
				bindingRedirection = IsXmlUtils.AddNode( doc, dependentAssembly, "bindingRedirect" );
				IsXmlUtils.AddStringAttribute( doc, bindingRedirection, "oldVersion", oldVersion );
				IsXmlUtils.AddStringAttribute( doc, bindingRedirection, "newVersion", newVersion );
				modified = true;
			}
		} catch {
		}
		return modified;
	}

	/// <summary>
	/// Appends innerXml as raw markup under the node at XPath parent, only when parent/section is
	/// absent, and saves only in that case. A missing file, an unmatched parent or malformed markup
	/// ends in the empty catch and leaves the file untouched.
	/// </summary>
	public static void AddSectionToConfig( string configFile, string parent, string section, string innerXml )
		{
			if (!string.IsNullOrEmpty(configFile))
				try
				{
					var doc = new XmlDocument();
					doc.Load(configFile);
					var modified = false;
					if (doc.SelectSingleNode(parent + "/" + section) == null)
					{
						var node = doc.SelectSingleNode(parent);
						node.InnerXml += innerXml;
						modified = true;
					}
					if (modified)
						doc.Save(configFile);
				}
				catch
				{
				}
		}

	/// <summary>
	/// Returns the text of the first child under the section node whose name attribute equals
	/// propertyName. An empty string comes back for an empty path, an unreadable file, or a missing
	/// section or property.
	/// </summary>
	public static string GetWebConfigApplicationSetting( string configFile, string section, string propertyName ) {
		if ( !string.IsNullOrEmpty( configFile ) ) {
			try {
				XmlDocument doc = new XmlDocument();
				doc.Load( configFile );
				XmlNode settings = doc.SelectSingleNode( section );
				string t = GetChildValueByName( settings, propertyName );
				if ( !string.IsNullOrEmpty( t ) )
					return t;
			} catch {
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Sets data-sitekey on the first div whose id contains "ctrlGoogleReCaptcha" and saves only
	/// when such a div exists. A div lacking data-sitekey throws inside the try, so nothing is
	/// saved.
	/// </summary>
	public static void UpdateRecaptchaKeys( string htmlFile, string puk, string prk ){
		bool modified = false;

		if ( !string.IsNullOrEmpty( htmlFile ) ) {
			try {
				HtmlDocument doc = new HtmlDocument();
				doc.Load( htmlFile );
				// Contains is a substring test, so ids carrying a prefix or suffix around the
				// marker still match.
				HtmlNode recaptchaNode = doc.DocumentNode.Descendants("div").Where(x => x.Attributes.Contains("id") && x.Attributes["id"].Value.Contains("ctrlGoogleReCaptcha" ) ).FirstOrDefault() as HtmlNode;
				if ( recaptchaNode != null ) {
					recaptchaNode.Attributes[ "data-sitekey" ].Value = puk;
					modified = true;
				}
				if ( modified )
					doc.Save( htmlFile );
			} catch {
			}
		}
	}

	static bool HasChildWithValue( XmlNode node, string propertyName ) {
		foreach ( XmlNode e in node.ChildNodes ) {
			if ( e.Attributes[ "name" ].Value == propertyName )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Children whose Attributes is null, such as text and comment nodes, are skipped. The first
	/// match wins, and an empty string is returned when none matches.
	/// </summary>
	static string GetChildValueByName( XmlNode node, string propertyName ) {
		foreach ( XmlNode e in node.ChildNodes )
			if ( e.Attributes != null && e.Attributes[ "name" ].Value == propertyName )
				return e.InnerText;
		return string.Empty;
	}

	/// <summary>
	/// Reads the current version from rootFolder/Config/Web.config using the first two identifiers.
	/// The update runs only when that version is strictly lower than the latest, and it uses the
	/// third identifier. A null result or an equal or newer version leaves the file unchanged.
	/// </summary>
	public static void UpgradeDevExpressVersion( string rootFolder, string devExpressIdentifier1, string devExpressIdentifier2, string devExpressIdentifier3, string latestDevExpressVersion ) {
		string configFile = Path.Combine( Path.Combine( rootFolder, "Config" ), "Web.config" );
		Version existingVersion = FindDevExpressVersion( configFile, devExpressIdentifier1, devExpressIdentifier2 );
		if ( existingVersion != null ) {
			// Version.Parse throws on malformed input, and nothing here catches it.
			Version targetVersion = Version.Parse( latestDevExpressVersion );
			if ( existingVersion < targetVersion )
				UpdateDevExpressVersionInWebConfig( configFile, existingVersion, devExpressIdentifier3, latestDevExpressVersion );
		}
	}
}
}
