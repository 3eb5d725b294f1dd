/*
 * Creates e-commerce provider objects by vendor name. It looks the vendor up in a shared provider
 * manager, loads the provider's class from its DLL under a providers directory by reflection, and
 * caches the resolved type under the lower-cased provider name. The manager must be assigned
 * through ProvidersMgr before CreateInstance is called, or CreateInstance returns null. The type
 * cache is built once by the static constructor and shared by all callers. LoadProviders reads an
 * XML configuration, builds one QlmProvider per child element of a selected node and adds each to
 * the manager.
 */
namespace QlmServerUtils;

public class QlmClassFactory
{
    /// <summary>
    /// Only whether this is null is used. It is set just before parsing, so later LoadProviders
    /// calls return at once, even if that parse stopped partway.
    /// </summary>
    private static System.Collections.Hashtable providersTable;
    /// <summary>
    /// Maps each lower-cased provider name to the System.Type found in its DLL. It lives for the
    /// whole process and is never cleared.
    /// </summary>
    private static System.Collections.Hashtable providerTypes;
    /// <summary>
    /// Maps vendors to QlmProvider entries. It is set through ProvidersMgr and filled by
    /// LoadProviders.
    /// </summary>
    private static QlmProvidersMgr providersMgr;

    #region Events

    /// <summary>
    /// Attempts to find assembly in current AppDomain.
    /// </summary>
    /// <param name="sender">AppDomain which raised the event</param>
    /// <param name="args">Event arguments</param>
    /// <returns>Returns the loaded assembly if it was found. Otherwise returns null</returns>
    private static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args)
    {
        // The match is an exact, case-sensitive comparison of full display names, so a request
        // naming another version or key token gets null and the runtime's load fails as usual.
        System.Reflection.Assembly[] loadedAssemblies = ((System.AppDomain)sender).GetAssemblies();
        for (int index = 0; index < loadedAssemblies.Length; index++)
        {
            System.Reflection.Assembly loadedAssembly = loadedAssemblies[index];
            if (loadedAssembly.FullName == args.Name)
            {
                return loadedAssembly;
            }
        }
        return null;
    }
    #endregion

    public static Brilanor.ECommerceProvider CreateInstance(string vendor, string providersDir)
    {
        try
        {
            // The handler is removed before being added, so repeated calls keep a single
            // subscription; it only returns an assembly that is already loaded in the domain.
            System.AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            System.AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            string assemblyPath = string.Empty;
            // Without a manager no vendor can be looked up, so the caller gets null. Every failure
            // after this point throws instead.
            if (providersMgr == null)
            {
                return null;
            }

            // An unknown vendor throws, with the vendor passed to the message format.
            QlmProvider provider = providersMgr.GetProvider(vendor);
            if (provider == null)
            {
                throw new System.Exception(string.Format(ik.a(46075), vendor));
            }

            System.Type providerType = null;
            // The key is the provider's own name, not the vendor string. Hashtable allows these
            // unlocked reads alongside a single writer, which the lock on writes below provides.
            if (providerTypes != null && providerTypes.ContainsKey(provider.ProviderName.ToLower()))
            {
                providerType = (System.Type)providerTypes[provider.ProviderName.ToLower()];
            }
            else
            {
                // assemblyPath is filled only on a cache miss. On a hit it stays empty.
                assemblyPath = System.IO.Path.Combine(providersDir, provider.ProviderDll);
                providerType = FindType(assemblyPath, provider.ProviderClass);
                if (providerType != null)
                {
                    // The cache key is the lower-cased provider name, so vendor names differing
                    // only in case share one cached type; writes are serialised and overwrite an
                    // entry stored by a caller that missed the cache at the same time.
                    lock (providerTypes.SyncRoot)
                    {
                        providerTypes[provider.ProviderName.ToLower()] = providerType;
                    }
                }
            }

            // The type is null here only after a miss where FindType could not load the DLL or
            // found no matching public type.
            if (providerType == null)
            {
                throw new System.Exception(string.Format(ik.a(47362), provider.ProviderClass, assemblyPath));
            }

            // Activator.CreateInstance needs a public parameterless constructor. Without one it
            // throws, and the outer catch prints and rethrows.
            object instance = System.Activator.CreateInstance(providerType);
            if (instance == null)
            {
                throw new System.Exception(string.Format(ik.a(47310), providerType.Name));
            }

            try
            {
                // The cast fails when the loaded class does not derive from ECommerceProvider as
                // this assembly sees it. The wrapper then carries the instance type, the locations
                // of both assemblies and the original exception as inner exception.
                Brilanor.ECommerceProvider eCommerceProvider = (Brilanor.ECommerceProvider)instance;
                // Each call builds a new instance with the provider's configured user and
                // password. Only the type is cached, never the instance.
                eCommerceProvider.ValidUser = provider.User;
                eCommerceProvider.ValidPassword = provider.Password;
                return eCommerceProvider;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(string.Format(ik.a(47226),
                    ex.Message,
                    ex.StackTrace,
                    instance.GetType().ToString(),
                    typeof(Brilanor.ECommerceProvider).Assembly.Location,
                    instance.GetType().Assembly.Location), ex);
            }
        }
        catch (System.Exception ex)
        {
            // Every exception, including the ones thrown above, is written to the console and then
            // passed on to the caller.
            System.Console.WriteLine(ex.Message);
            throw ex;
        }
    }

    private static void LoadProviders(string providersDir)
    {
        try
        {
            if (providersTable != null)
            {
                return;
            }

            // The config file is first looked for in providersDir, then under a second fixed
            // directory with the same file name. If neither exists, Load throws and the outer
            // catch only prints.
            string configPath = System.IO.Path.Combine(providersDir, ik.a(42421));
            if (!System.IO.File.Exists(configPath))
            {
                configPath = System.IO.Path.Combine(ik.a(42778), ik.a(42421));
            }

            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.Load(configPath);
            // An empty document leaves providersTable null, so a later call tries again.
            if (!document.HasChildNodes)
            {
                return;
            }

            // From here on providersTable is non-null, so this is the only parse attempt even if
            // an entry fails below.
            providersTable = new System.Collections.Hashtable(5);
            System.Xml.XmlNode providerNode = document.SelectSingleNode(ik.a(44274));
            // Each child of the selected node is read as one provider entry, in document order.
            providerNode = providerNode.FirstChild;
            do
            {
                System.Xml.XmlNode nameNode = providerNode.SelectSingleNode(ik.a(43242));
                System.Xml.XmlNode secondNode = providerNode.SelectSingleNode(ik.a(43408));
                System.Xml.XmlNode thirdNode = providerNode.SelectSingleNode(ik.a(43361));
                System.Xml.XmlNode fourthNode = providerNode.SelectSingleNode(ik.a(43374));
                System.Xml.XmlNode fifthNode = providerNode.SelectSingleNode(ik.a(43405));
                System.Xml.XmlNode firstFlagNode = providerNode.SelectSingleNode(ik.a(43394));

                bool firstFlag = false;
                try
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case. For example, "True"
                    // gives true, while "1" or a missing node throws, which is swallowed and
                    // leaves false.
                    firstFlag = System.Convert.ToBoolean(firstFlagNode.InnerText);
                }
                catch
                {
                }

                System.Xml.XmlNode secondFlagNode = providerNode.SelectSingleNode(ik.a(43434));
                bool secondFlag = false;
                try
                {
                    secondFlag = System.Convert.ToBoolean(secondFlagNode.InnerText);
                }
                catch
                {
                }

                // Each of the five optional values is an empty string when its node is missing.
                string firstOptional = string.Empty;
                System.Xml.XmlNode firstOptionalNode = providerNode.SelectSingleNode(ik.a(43463));
                if (firstOptionalNode != null)
                {
                    firstOptional = firstOptionalNode.InnerText;
                }

                string secondOptional = string.Empty;
                System.Xml.XmlNode secondOptionalNode = providerNode.SelectSingleNode(ik.a(43498));
                if (secondOptionalNode != null)
                {
                    secondOptional = secondOptionalNode.InnerText;
                }

                string thirdOptional = string.Empty;
                System.Xml.XmlNode thirdOptionalNode = providerNode.SelectSingleNode(ik.a(43542));
                if (thirdOptionalNode != null)
                {
                    thirdOptional = thirdOptionalNode.InnerText;
                }

                string fourthOptional = string.Empty;
                System.Xml.XmlNode fourthOptionalNode = providerNode.SelectSingleNode(ik.a(43588));
                if (fourthOptionalNode != null)
                {
                    fourthOptional = fourthOptionalNode.InnerText;
                }

                string fifthOptional = string.Empty;
                System.Xml.XmlNode fifthOptionalNode = providerNode.SelectSingleNode(ik.a(43600));
                if (fifthOptionalNode != null)
                {
                    fifthOptional = fifthOptionalNode.InnerText;
                }

                // The five nodes read at the top of the loop are required. A missing one throws on
                // InnerText, ending the loop in the outer catch while keeping providers already
                // added.
                QlmProvider provider = new QlmProvider(nameNode.InnerText, secondNode.InnerText, thirdNode.InnerText, fourthNode.InnerText, fifthNode.InnerText, firstFlag, secondFlag, firstOptional, secondOptional, thirdOptional, fourthOptional, fifthOptional);
                // ProvidersMgr must be set before loading. Otherwise the first entry throws and
                // nothing is added.
                providersMgr.AddProvider(provider);
            }
            while ((providerNode = providerNode.NextSibling) != null);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(ex.Message);
        }
    }

    private static System.Type FindType(string assembly, string className)
    {
        try
        {
            // LoadFrom loads the DLL from its path, and GetExportedTypes lists only its public
            // types.
            System.Type[] exportedTypes = System.Reflection.Assembly.LoadFrom(assembly).GetExportedTypes();
            for (int index = 0; index < exportedTypes.Length; index++)
            {
                System.Type type = exportedTypes[index];
                // The match ignores case on the namespace-qualified name, and the first match
                // wins. For example, "Ns.ShopProvider" matches "ns.shopprovider" but not
                // "ShopProvider".
                if (string.Compare(type.FullName, className, true) == 0)
                {
                    return type;
                }
            }
        }
        catch (System.Exception ex)
        {
            // A load or lookup failure is printed and null is returned. CreateInstance turns that
            // null into an exception.
            System.Console.WriteLine(ex.Message);
        }
        return null;
    }

    #region Properties

    public static QlmProvidersMgr ProvidersMgr
    {
        get { return providersMgr; }
        set { providersMgr = value; }
    }

    #endregion

    static QlmClassFactory()
    {
        providersTable = null;
        providersMgr = null;
        // The cache is created here so that the lock in CreateInstance always has a table to lock
        // on.
        providerTypes = new System.Collections.Hashtable();
    }
}
