/*
 * Creates e-commerce provider objects by vendor name from plugin assemblies, using descriptors
 * held in a static providers manager that must be assigned through ProvidersMgr first.
 * CreateInstance looks up the vendor's descriptor, resolves its class from the descriptor's
 * assembly file, and caches the type per provider name. It then instantiates the type and copies
 * the descriptor's configuration and metadata onto the new object. InitProvidersMgr reads
 * descriptors from QlmProviders.xml into that same manager, and all state is static and shared
 * across calls.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using Brilanor;
using QlmProviders;

namespace QlmServerUtils
{
	public class QlmClassFactory
	{
		/// <summary>
		/// Serves only as a load flag: once non-null, the XML is never read again. It is set before
		/// parsing begins, so a failure partway through still blocks later loads.
		/// </summary>
		private static Hashtable m_providers = null;

		/// <summary>
		/// Maps provider name to resolved Type, so each assembly is scanned once per name. A failed
		/// lookup is not stored and is retried on the next call.
		/// </summary>
		private static Hashtable m_types = new Hashtable();

		private static QlmProvidersMgr m_providersMgr = null;

		/// <summary>
		/// Resolves a failed load by returning an already loaded assembly with exactly the same
		/// full name, or null so the runtime reports the failure.
		/// </summary>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly[] assembliesLoaded = ((AppDomain)sender).GetAssemblies();
			for (int i = 0; i < assembliesLoaded.Length; i++)
			{
				if (assembliesLoaded[i].FullName == args.Name)
				{
					return assembliesLoaded[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when no manager is set, and throws for an unknown vendor, a missing class
		/// or a failed cast. Each thrown exception is logged before it reaches the caller.
		/// </summary>
		public static ECommerceProvider CreateInstance(string vendor, string providersDir)
		{
			try
			{
				AppDomain currentDomain = AppDomain.CurrentDomain;

				// The handler is removed before it is added, so repeated calls keep a single
				// handler on the current domain.
				currentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
				currentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
				string assemblyFile = string.Empty;
				if (QlmClassFactory.m_providersMgr == null)
				{
					return null;
				}
				QlmProvider provider = QlmClassFactory.m_providersMgr.FindProviderDescriptorByVendor(vendor);
				if (provider == null)
				{
					throw new Exception(string.Format("The provider with vendor name={0} cannot be found.", vendor));
				}
				Type type = null;
				if (QlmClassFactory.m_types != null && QlmClassFactory.m_types.ContainsKey(provider.Name))
				{
					type = (Type)QlmClassFactory.m_types[provider.Name];
				}
				else
				{
					assemblyFile = Path.Combine(providersDir, provider.AssemblyFileName);
					type = QlmClassFactory.GetType(assemblyFile, provider.ClassName);
					if (type != null)
					{
						QlmClassFactory.m_types.Add(provider.Name, type);
					}
				}
				if (type == null)
				{
					throw new Exception(string.Format("A class {0} cannot be found in \"{1}\".", provider.ClassName, assemblyFile));
				}

				// The resolved type needs a public parameterless constructor.
				object oProvider = Activator.CreateInstance(type);
				if (oProvider != null)
				{
					try
					{
						// The cast also fails when ECommerceProvider was loaded from two different
						// files, which is why the message below reports both assembly locations.
						ECommerceProvider provider2 = (ECommerceProvider)oProvider;
						provider2.Configuration = provider.Configuration;
						provider2.Metadata = provider.Metadata;
						return provider2;
					}
					catch (Exception ex)
					{
						string format = "A class cannot be casted to ECommerceProvider as oProvider is {2}. ECommerceProvider is loaded from \"{3}\", oProvider from \"{4}\". {0} {1}";
						throw new Exception(string.Format(format, ex.Message, ex.StackTrace, oProvider.GetType().FullName, typeof(ECommerceProvider).Assembly.Location, oProvider.GetType().Assembly.Location), ex);
					}
				}
				throw new Exception(string.Format("An instance of {0} cannot be created.", type.FullName));
			}
			catch (Exception ex)
			{
				QlmLicenseLib.Log.Error(ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Any exception, including a missing file or a null manager at AddProvider, is logged and
		/// swallowed, so callers get no error signal.
		/// </summary>
		private static void InitProvidersMgr(string configDirectory)
		{
			try
			{
				if (QlmClassFactory.m_providers == null)
				{
					string fileName = Path.Combine(configDirectory, "QlmProviders.xml");
					if (!File.Exists(fileName))
					{
						// The fallback path is relative, so it resolves against the process's
						// current working directory.
						fileName = Path.Combine("Configuration", "QlmProviders.xml");
					}
					XmlDocument doc = new XmlDocument();
					doc.Load(fileName);
					if (!doc.HasChildNodes)
					{
						return;
					}
					XmlNode xmlNode;
					QlmClassFactory.m_providers = new Hashtable(5);
					XmlNode node = doc.SelectSingleNode("QlmProviders");
					// Children of the root that are not elements, such as comments or text
					// nodes, are skipped.
					node = node.FirstChild;
					for (;;)
					{
						if (node.NodeType != XmlNodeType.Element)
						{
							node = node.NextSibling;
							if (node == null)
							{
								break;
							}
							continue;
						}
						XmlNode providerNameNode = node.SelectSingleNode("ProviderName");
						XmlNode vendorNode = node.SelectSingleNode("Vendor");
						XmlNode productNameNode = node.SelectSingleNode("ProductName");
						XmlNode classNameNode = node.SelectSingleNode("ClassName");
						XmlNode descriptionNode = node.SelectSingleNode("Description");
						XmlNode isCommerceNode = node.SelectSingleNode("IsCommerce");
						bool isCommerce = false;
						try
						{
							// A missing IsCommerce node or unparsable text leaves the flag false,
							// because the empty catch absorbs both the null reference and the
							// format error. Disabled below behaves the same way.
							isCommerce = bool.Parse(isCommerceNode.InnerText);
						}
						catch
						{
						}
						XmlNode disabledNode = node.SelectSingleNode("Disabled");
						bool disabled = false;
						try
						{
							disabled = bool.Parse(disabledNode.InnerText);
						}
						catch
						{
						}
						string configuration = string.Empty;
						xmlNode = node.SelectSingleNode("Configuration");
						if (xmlNode != null)
						{
							configuration = xmlNode.InnerText;
						}
						string metadata = string.Empty;
						xmlNode = node.SelectSingleNode("Metadata");
						if (xmlNode != null)
						{
							metadata = xmlNode.InnerText;
						}
						string assemblyFileName = string.Empty;
						xmlNode = node.SelectSingleNode("AssemblyFileName");
						if (xmlNode != null)
						{
							assemblyFileName = xmlNode.InnerText;
						}
						string url = string.Empty;
						xmlNode = node.SelectSingleNode("Url");
						if (xmlNode != null)
						{
							url = xmlNode.InnerText;
						}
						string version = string.Empty;
						xmlNode = node.SelectSingleNode("Version");
						if (xmlNode != null)
						{
							version = xmlNode.InnerText;
						}
						// ProviderName, Vendor, ProductName, ClassName and Description are
						// required. If one is missing, the loop stops with an exception, and
						// providers already added stay in the manager.
						QlmProvider qlmProvider = new QlmProvider(providerNameNode.InnerText, vendorNode.InnerText, productNameNode.InnerText, classNameNode.InnerText, descriptionNode.InnerText, isCommerce, disabled, configuration, metadata, assemblyFileName, url, version);
						QlmClassFactory.m_providersMgr.AddProvider(qlmProvider);
						node = node.NextSibling;
						if (node == null)
						{
							break;
						}
					}
				}
			}
			catch (Exception ex2)
			{
				QlmLicenseLib.Log.Error(ex2.Message);
			}
		}

		/// <summary>
		/// Matches full type names case-insensitively, so "Shop.Provider" matches "shop.provider".
		/// It returns the first match, or null when there is no match or the assembly cannot be
		/// loaded.
		/// </summary>
		private static Type GetType(string dllName, string typeName)
		{
			try
			{
				Type[] types = PluginFactory.Get_Types(QlmLicenseLib.Utils.GetAssembly(dllName));
				for (int i = 0; i < types.Length; i++)
				{ 
					if (string.Compare(types[i].FullName, typeName, true) == 0)
					{
						return types[i];
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicenseLib.Log.Error(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Replacing the manager does not clear the type cache, so cached types keyed by provider
		/// name remain in use.
		/// </summary>
		public static QlmProvidersMgr ProvidersMgr
		{
			get
			{
				return QlmClassFactory.m_providersMgr;
			}
			set
			{
				QlmClassFactory.m_providersMgr = value;
			}
		}
	}
}
