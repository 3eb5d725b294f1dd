/*
 * Creates e-commerce provider objects by vendor name from plug-in assemblies. CreateInstance looks
 * the vendor up in the shared providers manager, loads the configured DLL from the providers
 * directory, finds the configured class by full name, caches that Type per provider name, then
 * instantiates it and copies the provider's user and password onto it. ProvidersMgr must be
 * assigned before CreateInstance can return an object. LoadProviders fills that manager from
 * providers.xml, and every error along these paths is written to the error log.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Brilanor;
using System.Xml;
using System.Security.Cryptography;


namespace QlmServerUtils
{
    public class QlmClassFactory
    {
        /// <summary>
        /// Starts null; LoadProviders reads the XML only while this is null and assigns it once the
        /// root element is found, so later calls skip the file.
        /// </summary>
        private static Hashtable htProviders = null;
        /// <summary>
        /// Cache from provider name to the resolved Type, so each DLL is searched once per
        /// provider; access goes through a lock on this table.
        /// </summary>
        private static Hashtable htClassProviders = null;
        /// <summary>
        /// Shared provider registry read by CreateInstance and filled by LoadProviders; a null
        /// value makes CreateInstance return null.
        /// </summary>
        private static QlmProvidersMgr _providersMgr = null;

        /// <summary>
        /// Creates the type cache once per process, before any static member is used, so
        /// CreateInstance can lock on it.
        /// </summary>
        static QlmClassFactory()
        {
            htClassProviders = new Hashtable();
        }

        /// <summary>
        /// Answers a resolve request with an assembly already loaded in the domain whose full name
        /// matches exactly, such as one loaded by LoadFrom in FindType; returning null leaves the
        /// request unresolved by this handler.
        /// </summary>
        static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            Assembly[] assemblies = ((AppDomain)sender).GetAssemblies();
            for( int i = 0; i < assemblies.Length; i++ )
            {
                if (assemblies[i].FullName == args.Name)
                {
                    result = assemblies[i];
                    break;
                }
            }
            return result;
        }

        public static Brilanor.ECommerceProvider CreateInstance(string vendor, string providersDir)
        {
            try
            {
                // Any previous registration is removed before adding, so the event holds a single
                // copy of OnAssemblyResolve.
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(OnAssemblyResolve);
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
                string dllPath = string.Empty;

                // Without a manager there is nothing to look up, so the caller gets null rather
                // than an exception.
                if (_providersMgr == null)
                {
                    return null;
                }

                QlmProvider provider = _providersMgr.GetProvider(vendor);
                if (provider == null)
                {
                    // Thrown inside the outer try, so it is also logged before it reaches the
                    // caller.
                    throw new System.Exception("Unknown provider : " + vendor);
                }

                Type myType = null;
                if (htClassProviders != null)
                lock (htClassProviders)
                {
                    // The cache key is the provider's name, not the vendor string passed in.
                    if (htClassProviders.ContainsKey(provider.ProviderName))
                    {
                        myType = (Type)htClassProviders[provider.ProviderName];
                    }
                    else
                    {
                        dllPath = Path.Combine(providersDir, provider.ProviderDll);
                        // A Type is cached only when it is found, so a failed lookup retries the
                        // DLL load on the next call.
                        myType = FindType(dllPath, provider.ProviderClass);
                        if (myType != null)
                        {
                            // Access is serialized by the lock above, so concurrent first calls
                            // for the same provider do not add a duplicate key.
                            htClassProviders.Add(provider.ProviderName, myType);
                        }
                    }
                }
                if( myType != null )
                {
                    // Needs a public parameterless constructor; without one the exception goes to
                    // the outer catch.
                    object oRetVal = Activator.CreateInstance(myType);
                    if (oRetVal != null)
                    {
                        try
                        {
                            // The credential assignments share this try, so a failure in either
                            // setter is also reported with the cast message.
                            Brilanor.ECommerceProvider ecs = (Brilanor.ECommerceProvider)oRetVal;
                            ecs.ValidUser = provider.User;
                            ecs.ValidPassword = provider.Password;
                            return ecs;
                        }
                        catch (Exception ex)
                        {
                            // The message names the created object and both type names, e.g. which
                            // plug-in class failed to derive from ECommerceProvider, and keeps the
                            // original as the inner exception.
                            throw new System.Exception("Error during cast, message = " + ex.Message + ", innerException = " + ex.InnerException + " from object: " + oRetVal.ToString() + " to object:" + typeof(Brilanor.ECommerceProvider).FullName + " " +
                                                        "(type of source object:" + oRetVal.GetType().FullName + ")", ex);
                        }
                    }
                    // Reached only if Activator returned null.
                    throw new System.Exception("Unable to create class instance: " + myType.FullName);
                }
                // Reached when FindType found no matching class or could not load the DLL.
                throw new System.Exception( string.Format("Unknow provider class, class = {0}, assembly = {1}", provider.ProviderClass, dllPath) );
            }
            catch (System.Exception ex0)
            {
                // Only the message is logged; the same exception then goes on to the caller.
                QlmLicenseLib.ErrorLog.CError.Write(ex0.Message);
                throw ex0;
            }
        }

        private static void LoadProviders(string providersDir)
        {
            try
            {
                if (htProviders == null)
                {
                    string fileName;
                    // A providers.xml in the given directory takes precedence over the one in the
                    // library's providers folder.
                    if (Path.Exists( Path.Combine(providersDir,"providers.xml") ))
                    {
                        fileName = Path.Combine(providersDir, "providers.xml");
                    }
                    else
                    {
                        fileName = Path.Combine(QlmLicenseLib.FileUtil.Licenses.ProvidersFolder(), @"providers.xml");
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileName);

                    // A file without a Providers root leaves htProviders null, so the next call
                    // reads the file again.
                    if (doc == null || doc.SelectSingleNode("/Providers") == null)
                    {
                        return;
                    }

                    htProviders = new Hashtable(5);

                    // If the root has no Provider child this node is null, and the first lookup
                    // inside the loop throws into the outer catch.
                    XmlNode xmlNodeProvider = doc.SelectSingleNode("/Providers/Provider");

                    do
                    {
                        XmlNode xmlNode1 = xmlNodeProvider.SelectSingleNode(@"Vendor");
                        // Vendor, DllFileName, ClassName, ValidUser and ValidPassword must exist;
                        // a missing one throws on InnerText and stops the loop, keeping providers
                        // already added.
                        XmlNode xmlNode2 = xmlNodeProvider.SelectSingleNode(@"DllFileName");
                        XmlNode xmlNode3 = xmlNodeProvider.SelectSingleNode(@"ClassName");
                        XmlNode xmlNode4 = xmlNodeProvider.SelectSingleNode(@"ValidUser");
                        XmlNode xmlNode5 = xmlNodeProvider.SelectSingleNode(@"ValidPassword");
                        XmlNode xmlNodeUserOA1 = xmlNodeProvider.SelectSingleNode(@"UserOA1");

                        bool bUserOA1 = false;
                        // A missing or unparsable UserOA1 element leaves the flag false instead of
                        // aborting the file.
                        try
                        {
                            bUserOA1 = QlmLicenseLib.GDIPlusUtil.Convert.ToBoolean(xmlNodeUserOA1.InnerText);
                        }
                        catch 
                        {
                        }


                        XmlNode xmlNode6 = xmlNodeProvider.SelectSingleNode(@"LogCredential");

                        bool bLogCredential = false;
                        // LogCredential follows the same rule: absent or unreadable means false.
                        try
                        {
                            bLogCredential = QlmLicenseLib.GDIPlusUtil.Convert.ToBoolean(xmlNode6.InnerText);
                        }
                        catch
                        {
                        }

                        string strKeyFile = string.Empty;
                        XmlNode xmlNodeP_key = xmlNodeProvider.SelectSingleNode(@"P_key");
                        // P_key and the AA_SSO elements below are optional and default to an empty
                        // string.
                        if (xmlNodeP_key != null)
                        {
                            strKeyFile = QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNodeP_key.InnerText);
                        }                        

                        string strSSOHashMethod = string.Empty;
                        XmlNode xmlNodeSSOHashingMethod = xmlNodeProvider.SelectSingleNode(@"AA_SSOHashingMethod");
                        if (xmlNodeSSOHashingMethod != null)
                        {
                            strSSOHashMethod = QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNodeSSOHashingMethod.InnerText);
                        }

                        string strSSOSerpent = string.Empty;
                        XmlNode xmlNodeSSOSerpent = xmlNodeProvider.SelectSingleNode(@"AA_SSOSerpent");
                        if (xmlNodeSSOSerpent != null)
                        {
                            strSSOSerpent = QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNodeSSOSerpent.InnerText);
                        }

                        string strSSOMarlin = string.Empty;
                        XmlNode xmlNodeSSOMarlin = xmlNodeProvider.SelectSingleNode(@"AA_SSOMarlin");
                        if (xmlNodeSSOMarlin != null)
                        {
                            strSSOMarlin = QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNodeSSOMarlin.InnerText);
                        }

                        string strSSOProvider = string.Empty;
                        XmlNode xmlNodeSSOProvider = xmlNodeProvider.SelectSingleNode(@"AA_SSOProvider");
                        if (xmlNodeSSOProvider != null)
                        {
                            strSSOProvider = QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNodeSSOProvider.InnerText);
                        }

                        QlmProvider provider = new QlmProvider(
                                    QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNode1.InnerText), //Vendor
                                    QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNode2.InnerText), //Dll file name
                                    QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNode3.InnerText), //Class name
                                    QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNode4.InnerText), //User
                                    QlmLicenseLib.GDIPlusUtil.Convert.ToString(xmlNode5.InnerText), //Password
                                    bUserOA1,
                                    bLogCredential,
                                    strKeyFile,
                                    strSSOHashMethod,
                                    strSSOSerpent,
                                    strSSOMarlin,
                                    strSSOProvider
                                    );

                        // Throws into the outer catch if ProvidersMgr has not been assigned.
                        _providersMgr.AddProvider(provider);

                        // NextSibling walks every sibling node after the first Provider; nodes that
                        // are not Provider elements are skipped.
                        xmlNodeProvider = xmlNodeProvider.NextSibling;
                        while (xmlNodeProvider != null && xmlNodeProvider.Name != "Provider")
                        {
                            xmlNodeProvider = xmlNodeProvider.NextSibling;
                        }
                    } while (xmlNodeProvider != null);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, so callers get no sign that loading stopped
                // early.
                QlmLicenseLib.ErrorLog.CError.Write(ex.Message);
            }
        }

        /// <summary>
        /// Loads the assembly at the given path and returns its first type whose full name matches
        /// className ignoring case, e.g. "Shop.Provider" matches "shop.provider".
        /// </summary>
        private static Type FindType(string assembly, string className)
        {
            try
            {
                // GetTypes throws if any type in the DLL cannot be loaded; that failure and a
                // missing file both end in the catch and a null result.
                Type[] array = System.Reflection.Assembly.LoadFrom(assembly).GetTypes();
                int i = 0;
                while (i >= 0 && i < array.Length)
                {
                    if (string.Compare(array[i].FullName, className, true) == 0)
                    {
                        Type result = array[i];
                        return result;
                    }
                    i++;
                }
            }
            catch (System.Exception ex0)
            {
                QlmLicenseLib.ErrorLog.CError.Write(ex0.Message);
            }
            return null;
        }

        /// <summary>
        /// Replacing the manager does not clear the type cache, so Types already resolved under a
        /// provider name are reused with the new manager's settings.
        /// </summary>
        public static QlmProvidersMgr ProvidersMgr
        {
            get
            {
                return _providersMgr;
            }
            set
            {
                _providersMgr = value;
            }
        }
    }
}
