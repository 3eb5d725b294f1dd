/*
 * Creates e-commerce provider objects by loading their classes from plug-in assemblies listed in
 * an XML provider file. LoadProviders reads that file into the shared manager held in the static
 * ProvidersMgr property, which must be assigned before either loading or creating. CreateInstance
 * looks up a vendor in that manager and loads the configured class from the provider's assembly in
 * the given directory. It caches the resulting type by lowercased provider name, then instantiates
 * it and copies the configured user and password into it. Errors while reading the XML list are
 * only written to the console, while errors during creation are written and rethrown.
 */
using Brilanor;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace QlmServerUtils
{
    public class QlmClassFactory
    {
        /// <summary>
        /// Serves as a once-only flag for LoadProviders: it is given an empty table once the XML
        /// document has child nodes and never receives entries, so later calls skip loading.
        /// </summary>
        static Hashtable providersTable = null;
        /// <summary>
        /// Caches each provider's resolved Type under its lowercased provider name, so each
        /// provider's assembly is loaded and scanned once; it is also the lock object guarding that
        /// cache.
        /// </summary>
        static Hashtable assemblyTable = new Hashtable();
        /// <summary>
        /// Shared provider list; while it is null, CreateInstance returns null and LoadProviders
        /// fails on its first provider.
        /// </summary>
        static QlmProvidersMgr providersMgr = null;

        /// <summary>
        /// Answers assembly resolution requests only from assemblies already loaded in the
        /// requesting domain. The full name must match exactly, including version, culture and
        /// public key token; otherwise null is returned and resolution fails.
        /// </summary>
        private static Assembly AssemblyResolve(object sender, ResolveEventArgs e)
        {
            AppDomain domain = (AppDomain)sender;
            foreach (var asm in domain.GetAssemblies())
            {
                if (asm.FullName == e.Name)
                {
                    return asm;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a configured provider object for a vendor name, or null when no provider manager
        /// has been set. Unknown vendors, a class that cannot be found, or an object that is not an
        /// ECommerceProvider all raise exceptions, which are logged and rethrown.
        /// </summary>
        public static ECommerceProvider CreateInstance(string vendor, string providersDir)
        {
            try
            {
                // Any earlier subscription is removed first, so the event holds a single copy; the
                // handler returns only assemblies already loaded whose full name matches exactly,
                // and null otherwise.
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
                string dllPath = String.Empty;

                if (providersMgr == null)
                {
                    return null;
                }

                QlmProvider prov = providersMgr.GetProvider(vendor);
                if (prov == null)
                {
                    throw new Exception(String.Format("Could not find provider {0} in the list of supported providers.", vendor));
                }

                // classType stays null when the assembly cannot be loaded or holds no matching
                // exported type; since null is never cached, a later call tries the load again.
                Type classType = null;
                lock (assemblyTable)
                if (assemblyTable == null || !assemblyTable.ContainsKey(prov.ProviderName.ToLower()))
                {
                    // The provider's assembly file name is resolved relative to providersDir,
                    // which is only consulted on a cache miss.
                    dllPath = Path.Combine(providersDir, prov.ProviderDll);
                    {
                        classType = GetClassFromAssembly(dllPath, prov.ProviderClass);
                    }

                    if (classType != null)
                    {
                        // The lock above serializes the lookup and the add, so two concurrent
                        // first calls for the same provider do not add a duplicate key.
                        assemblyTable.Add(prov.ProviderName.ToLower(), classType);
                    }
                }
                else
                {
                    classType = (Type)assemblyTable[prov.ProviderName.ToLower()];
                }

                if (classType != null)
                {
                    // Requires a public parameterless constructor; otherwise the exception goes to
                    // the outer catch.
                    Object assemblyClass = Activator.CreateInstance(classType);
                    if (assemblyClass != null)
                    {
                        try
                        {
                            // The cast fails if the class does not derive from ECommerceProvider,
                            // or if the base type it derives from was loaded from a different
                            // assembly file than this one; the message records both assembly
                            // locations to tell these cases apart.
                            ECommerceProvider provClass = (ECommerceProvider)assemblyClass;
                            provClass.ValidUser = prov.User;
                            provClass.ValidPassword = prov.Password;
                            return provClass;
                        }
                        catch (Exception e1)
                        {
                            string msg = $"Exception: {e1.Message}, CallStack: {e1.StackTrace}, object: {assemblyClass.GetType()}, loc1: {typeof(ECommerceProvider).Assembly.Location}, loc2: {assemblyClass.GetType().Assembly.Location}";
                            throw new Exception(msg, e1);
                        }
                    }

                    throw new Exception(String.Format("Could not create intance of class {0}", classType.Name));
                }

                // Reached only when the type lookup failed on a cache miss, so dllPath has been
                // set by this point.
                throw new Exception(String.Format("Could not load assembly {0} from {1}", prov.ProviderClass, dllPath));
            }
            catch (Exception e)
            {
                // Every failure above is logged to the console before being rethrown to the
                // caller.
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Fills the shared provider manager from QlmProviders.xml in providersDir, falling back to
        /// the same file name at the root of the C drive when it is absent. Any failure is logged
        /// and stops the load, leaving providers added before the failure in the manager.
        /// </summary>
        private static void LoadProviders(string providersDir)
        {
            try
            {
                if (providersTable == null)
                {
                    string fileName = Path.Combine(providersDir, "QlmProviders.xml");
                    if (!File.Exists(fileName))
                    {
                        fileName = Path.Combine("c:\\", "QlmProviders.xml");
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileName);
                    // A providers element with no provider element leaves the first node null, and
                    // the loop then throws; the outer catch logs it and loads no providers.
                    if (doc.HasChildNodes)
                    {
                        // If doc.Load throws, providersTable stays null and a later call retries;
                        // a failure after this assignment is not retried.
                        providersTable = new Hashtable(5);
                        // The document's root element must be named providers; otherwise
                        // providersNode is null and the next line throws.
                        XmlNode providersNode = doc.SelectSingleNode("providers");
                        XmlNode providerItemNode = providersNode.FirstChild;

                        // Sibling nodes that are not elements, such as comments, are skipped.
                        while (providerItemNode != null && providerItemNode.NodeType != XmlNodeType.Element)
                        {
                            providerItemNode = providerItemNode.NextSibling;
                        }
                        do
                        {
                            // name, class, dll, user and password are required: a missing one
                            // throws on InnerText below, which ends the whole load rather than
                            // skipping this entry.
                            XmlNode nameNode = providerItemNode.SelectSingleNode("name");
                            XmlNode classNode = providerItemNode.SelectSingleNode("class");
                            XmlNode dllNode = providerItemNode.SelectSingleNode("dll");
                            XmlNode userNode = providerItemNode.SelectSingleNode("user");
                            XmlNode passwordNode = providerItemNode.SelectSingleNode("password");
                            XmlNode passwordEncryptedNode = providerItemNode.SelectSingleNode("passwordEncrypted");
                            bool isPasswordEncrypted = false;
                            try
                            {
                                // A missing node, or text other than true or false compared
                                // without case, leaves the flag false; for example, yes gives
                                // false.
                                isPasswordEncrypted = Convert.ToBoolean(passwordEncryptedNode.InnerText);
                            }
                            catch
                            { }

                            XmlNode enabledNode = providerItemNode.SelectSingleNode("enabled");
                            bool providerEnabled = false;
                            try
                            {
                                // Same rule as above: a provider is disabled unless this element
                                // reads true.
                                providerEnabled = Convert.ToBoolean(enabledNode.InnerText);
                            }
                            catch
                            { }

                            // The remaining elements are optional and default to empty strings.
                            string url = string.Empty;
                            XmlNode urlNode = providerItemNode.SelectSingleNode("url");
                            if (urlNode != null)
                            {
                                url = urlNode.InnerText;
                            }

                            string apiKey = string.Empty;
                            XmlNode apiKeyNode = providerItemNode.SelectSingleNode("apiKey");
                            if (apiKeyNode != null)
                            {
                                apiKey = apiKeyNode.InnerText;
                            }

                            string sharedKey = string.Empty;
                            XmlNode sharedKeyNode = providerItemNode.SelectSingleNode("sharedKey");
                            if (sharedKeyNode != null)
                            {
                                sharedKey = sharedKeyNode.InnerText;
                            }

                            string qlmActivationKey = string.Empty;
                            XmlNode activationkeyNode = providerItemNode.SelectSingleNode("qlmActivationKey");
                            if (activationkeyNode != null)
                            {
                                qlmActivationKey = activationkeyNode.InnerText;
                            }

                            string qlmComputerKey = string.Empty;
                            XmlNode computerKeyNode = providerItemNode.SelectSingleNode("qlmComputerKey");
                            if (computerKeyNode != null)
                            {
                                qlmComputerKey = computerKeyNode.InnerText;
                            }

                            QlmProvider prov = new QlmProvider(nameNode.InnerText,
                                                                classNode.InnerText,
                                                                dllNode.InnerText,
                                                                userNode.InnerText,
                                                                passwordNode.InnerText,
                                                                isPasswordEncrypted,
                                                                providerEnabled,
                                                                url,
                                                                apiKey,
                                                                sharedKey,
                                                                qlmActivationKey,
                                                                qlmComputerKey);
                            // Requires ProvidersMgr to have been set; otherwise this throws and
                            // the outer catch ends the load.
                            providersMgr.AddProvider(prov);

                            // Advances to the next element sibling, skipping comments and text, so
                            // the loop ends after the last provider element.
                            XmlNode nextNode = providerItemNode.NextSibling;
                            while (nextNode != null && nextNode.NodeType != XmlNodeType.Element)
                            {
                                nextNode = nextNode.NextSibling;
                            }
                            providerItemNode = nextNode;
                        } while (providerItemNode != null);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Loads the assembly file by path and returns the exported type whose full name matches
        /// typeName ignoring case, so MyNs.Provider matches myns.provider. Load errors are logged
        /// and, like finding no match, yield null.
        /// </summary>
        private static Type GetClassFromAssembly(string assemblyName, string typeName)
        {
            try
            {
                Assembly assemblyFile = Assembly.LoadFrom(assemblyName);
                Type[] types = assemblyFile.GetExportedTypes();
                foreach (Type exportedType in types)
                {
                    if (String.Compare(exportedType.FullName, typeName, true) == 0)
                    {
                        return exportedType;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Must be assigned before CreateInstance or LoadProviders; being static, the manager is
        /// shared by all callers.
        /// </summary>
        public static QlmProvidersMgr ProvidersMgr
        {
            set
            {
                providersMgr = value;
            }
            get
            {
                return providersMgr;
            }
        }
    }
}
