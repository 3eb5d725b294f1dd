/*
 * Builds an e-commerce provider object for a vendor by looking up the vendor's registration in a
 * shared providers manager, loading the named type from a plug-in assembly file and instantiating
 * it. Types found this way are cached in a static table keyed by lower-cased vendor name. An
 * assembly-resolve handler answers load requests from assemblies already in the domain. A private
 * routine reads an XML configuration file and registers each entry with the same manager, and it
 * guards itself so that it loads only once.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Reflection;

namespace QlmServerUtils
{
  public class QlmClassFactory
  {
    /// <summary>
    /// Serves only as a once-only marker: it is set before the entries are parsed, so a later call
    /// returns at once, even if parsing failed partway.
    /// </summary>
    static Hashtable m_htList = null;
    /// <summary>
    /// Holds Type objects keyed by lower-cased vendor name, and is also the lock object for its own
    /// lookups and adds.
    /// </summary>
    static Hashtable m_htTypes = new Hashtable();
    /// <summary>
    /// Must be assigned before CreateInstance is used, because CreateInstance returns null while
    /// this is null.
    /// </summary>
    static private QlmProvidersMgr m_ProvidersMgr = null;
    static public QlmProvidersMgr ProvidersMgr
    {
      get { return m_ProvidersMgr; }
      set { m_ProvidersMgr = value; }
    }

    // Assembly Resolver function
    static private Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
    {
      // Compares the full requested identity (name, version, culture, key token) exactly. If
      // nothing matches, it returns null and the runtime reports the load failure as usual.
      Assembly assembly = null;
      Assembly[] assemblies = ((AppDomain)sender).GetAssemblies();
      for (int i = 0; i < assemblies.Length; i++)
      {
        if (assemblies[i].FullName == args.Name)
        {
          assembly = assemblies[i];
          break;
        }
      }
      return assembly;
    }

    /// <summary>
    /// Creates an instance of ECommerceProvider class for the input vendor
    /// </summary>
    /// <param name="vendor">Name of e-commerce vendor</param>
    /// <param name="providersDir">E-commerce providers directory</param>
    static public Brilanor.ECommerceProvider CreateInstance(string vendor, string providersDir)
    {
      try
      {
        // Making sure that multiple versions of the same binaries are successfully referenced
        AppDomain currentDomain = AppDomain.CurrentDomain;
        // The handler is removed before it is added, so it stays subscribed once however many
        // times this is called.
        currentDomain.AssemblyResolve -= new ResolveEventHandler(ResolveEventHandler);
        currentDomain.AssemblyResolve += new ResolveEventHandler(ResolveEventHandler);

        string path = string.Empty;

        QlmProvider provider;

        // An unset manager gives null, not an exception, so callers must check the result.
        if (m_ProvidersMgr == null)
          return null;

        provider = m_ProvidersMgr.GetProvider(vendor);

        if (provider == null)
          throw new Exception(string.Format(ResourceStrings.GetMessage(16279), vendor));

        Type type = null;

        // Types are cached by lower-cased vendor name, so the plug-in library is loaded at most
        // once per vendor per process; a failed lookup is not cached and is retried on the next
        // call. The lookup and the add are made under one lock, so two concurrent calls for
        // the same vendor do not both add it.
        lock (m_htTypes)
        {
          if (m_htTypes.ContainsKey(provider.vendor.ToLower()))
          {
            type = (Type)m_htTypes[provider.vendor.ToLower()];
          }
          else
          {
            // path is set only on a cache miss. On a hit, type is already non-null, so the message
            // below never uses the empty path.
            path = Path.Combine(providersDir, provider.assemblyFile);
            type = GetProviderTypeFromConfig(path, provider.assembly);

            if (type != null)
              m_htTypes.Add(provider.vendor.ToLower(), type);
          }
        }

        if (type == null)
          throw new Exception(string.Format(ResourceStrings.GetMessage(14490), provider.assembly, path));

        // Needs a public parameterless constructor and throws if the type has none.
        Object obj = Activator.CreateInstance(type);

        if (obj == null)
          throw new Exception(string.Format(ResourceStrings.GetMessage(14370), type.ToString()));

        try
        {
          // The cast fails if the plug-in was built against a different copy of the base class's
          // assembly. The message below records both assembly locations to show this.
          Brilanor.ECommerceProvider eComProvider = (Brilanor.ECommerceProvider)obj;

          eComProvider.CreateArgs(provider.createArgs);
          eComProvider.Vendor = provider.vendor;

          return eComProvider;
        }
        catch (Exception e)
        {
          throw new Exception(string.Format(ResourceStrings.GetMessage(16352),
            Log.getExMessage(e),
            e.Message,
            obj.GetType().ToString(),
            typeof(Brilanor.ECommerceProvider).Assembly.Location,
            obj.GetType().Assembly.Location), e);
        }
      }
      catch (Exception ex)
      {
        // Every failure, including the wrapped cast error, is logged once here and then rethrown
        // with its original stack.
        Log.error(Log.getExMessage(ex));
        throw;
      }
    }

    private static void LoadProvidersFromConfig(string configDir)
    {
      try
      {
        if (m_htList != null)
          return;

        string configFile = Path.Combine(configDir, ResourceStrings.GetMessage(14681));

        if (!File.Exists(configFile))
          configFile = Path.Combine(ResourceStrings.GetMessage(14703), ResourceStrings.GetMessage(14681));

        XmlDocument doc = new XmlDocument();

        doc.Load(configFile);
        if (doc.DocumentElement == null)
          return;
        m_htList = new Hashtable(5);
        XmlNode node = doc.SelectSingleNode(ResourceStrings.GetMessage(14762));
        // If the selected node is missing or has no children, this throws and nothing is
        // registered. The marker is already set, so no retry happens.
        node = node.FirstChild;
        do
        {
          XmlNode nameNode = node.SelectSingleNode(ResourceStrings.GetMessage(14758));
          XmlNode node14768 = node.SelectSingleNode(ResourceStrings.GetMessage(14768));
          XmlNode boolNode1 = node.SelectSingleNode(ResourceStrings.GetMessage(14772));
          XmlNode node14779 = node.SelectSingleNode(ResourceStrings.GetMessage(14779));
          XmlNode node14801 = node.SelectSingleNode(ResourceStrings.GetMessage(14801));
          XmlNode node14808 = node.SelectSingleNode(ResourceStrings.GetMessage(14808));

          // A missing or non-boolean flag node becomes false, because the null or FormatException
          // error is swallowed.
          bool flag1 = false;
          try
          {
            flag1 = bool.Parse(boolNode1.InnerText);
          }
          catch
          {}

          XmlNode boolNode2 = node.SelectSingleNode(ResourceStrings.GetMessage(14807));
          bool flag2 = false;
          try
          {
            flag2 = bool.Parse(boolNode2.InnerText);
          }
          catch
          {}

          // The five optional values default to an empty string when their nodes are absent.
          string value1 = string.Empty;
          XmlNode valueNode1 = node.SelectSingleNode(ResourceStrings.GetMessage(14831));
          if (valueNode1 != null)
            value1 = valueNode1.InnerText;

          string value2 = string.Empty;
          XmlNode valueNode2 = node.SelectSingleNode(ResourceStrings.GetMessage(14819));
          if (valueNode2 != null)
            value2 = valueNode2.InnerText;

          string value3 = string.Empty;
          XmlNode valueNode3 = node.SelectSingleNode(ResourceStrings.GetMessage(14842));
          if (valueNode3 != null)
            value3 = valueNode3.InnerText;

          string value4 = string.Empty;
          XmlNode valueNode4 = node.SelectSingleNode(ResourceStrings.GetMessage(14836));
          if (valueNode4 != null)
            value4 = valueNode4.InnerText;

          string value5 = string.Empty;
          XmlNode valueNode5 = node.SelectSingleNode(ResourceStrings.GetMessage(14877));
          if (valueNode5 != null)
            value5 = valueNode5.InnerText;

          // The name node and the four nodes read with it are required. A missing one throws and
          // stops the loop, but the entries registered before it are kept.
          QlmProvider provider = new QlmProvider(nameNode.InnerText, node14801.InnerText, node14768.InnerText, node14779.InnerText, node14808.InnerText, flag1, flag2, value1, value2, value3, value4, value5);

          m_ProvidersMgr.CreateProvider(provider);
        }
        while ((node = node.NextSibling) != null);
      }
      catch (Exception ex)
      {
        Log.error(Log.getExMessage(ex));
      }
    }

    static private Type GetProviderTypeFromConfig(string path, string assemblyName)
    {
      try
      {
        // A load error or a type-load failure is logged and gives null.
        Type[] types = Assembly.LoadFile(path).GetTypes();

        for (int i = 0; i < types.Length; i++)
        {
          Type type = types[i];

          // The provider's assembly setting is matched against each type's full name, ignoring
          // case. The first match wins.
          if (string.Compare(type.FullName, assemblyName, true) == 0)
          {
            return type;
          }
        }
      }
      catch (Exception ex)
      {
        Log.error(Log.getExMessage(ex));
      }
      // Null here makes CreateInstance throw its "type not found" error.
      return null;
    }
  }
}
