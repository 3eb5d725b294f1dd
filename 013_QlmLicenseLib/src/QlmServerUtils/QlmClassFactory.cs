/*
 * Creates e-commerce provider objects at run time by loading their types from assemblies in a
 * providers directory. CreateInstance looks up a provider record in the shared providersMgr,
 * builds the assembly path from a hash of the provider's GUID, and finds a type whose full name
 * matches that GUID. It caches the type under the upper-cased engine name, instantiates it and
 * copies the connection string and alias onto it. LoadProviders fills providersMgr from a
 * providers.xml file, and ResolveAssembly lets the runtime reuse assemblies already loaded in the
 * domain. All state is static, and ProvidersMgr must be set before either method can do useful
 * work.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Collections;
using Brilanor;
using Utils.Cryptography;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Static-only factory; every field below is shared by all callers in the process.
    /// </summary>
    public class QlmClassFactory
    {
        /// <summary>
        /// Non-null once LoadProviders has begun parsing, which makes later LoadProviders calls
        /// return immediately.
        /// </summary>
        static Hashtable loadedProviders = null;
        /// <summary>
        /// Maps an upper-cased engine name to the Type found for it, so each assembly is searched
        /// only on the first request for that engine.
        /// </summary>
        static Hashtable typeCache = new Hashtable ();
        static QlmProvidersMgr providersMgr = null;
        
        /// <summary>
        /// Runs when the runtime fails to bind an assembly, and answers with an already-loaded
        /// assembly whose full or short name equals the requested name.
        /// </summary>
        static Assembly ResolveAssembly ( Object sender , ResolveEventArgs args )
        {
            Assembly[] assemblies = ((AppDomain) sender).GetAssemblies ();

            for (int i = 0; i < assemblies.Length; i++)
            {
                Assembly assembly = assemblies[i];
                // Matches when the requested name equals a loaded assembly's full name or its
                // short name.
                if (assembly.FullName == args.Name || assembly.GetName ().Name == args.Name)
                    return assembly;
            }
            // Returning null means no loaded assembly matched, and the load fails as it would
            // without this handler.
            return null;
        }

        /// <summary>
        /// Throws on an unknown vendor, a type that cannot be found, or an instance that cannot be
        /// cast; each error is logged before it is rethrown.
        /// </summary>
        public static ECommerceProvider CreateInstance ( string vendor , string providersDir )
        {
            try
            {
                // The handler is removed before it is added, so the resolver stays registered
                // only once however many times this is called.
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler ( ResolveAssembly );
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler ( ResolveAssembly );

                string providerDir = string.Empty;

                // With no manager assigned there is nothing to look up, so null is returned
                // instead of an exception.
                if (providersMgr == null)
                    return null;

                var provider = providersMgr.GetProvider ( vendor );
                if (provider == null)
                    throw new Exception ( string.Format ( (("WrongProviderGuid")) , vendor ) );

                Type providerType = null;
                // Because the key is upper-cased, engines whose names differ only in case share
                // one cached type.
                if (typeCache == null || !typeCache.ContainsKey ( provider.Engine.ToUpper () ))
                {
                    // The assembly file is named by the hash of the provider GUID, not by the GUID
                    // itself.
                    providerDir = System.IO.Path.Combine ( providersDir , Hash.FromText ( provider.Guid ) );
                    // The GUID doubles as the type's full name that is searched for inside that
                    // assembly.
                    providerType = QlmClassFactory.FindProviderType ( providerDir , provider.Guid );
                    // A failed lookup is not cached, so the next call for that engine searches the
                    // assembly again.
                    if (providerType != null)
                        typeCache [provider.Engine.ToUpper ()] = providerType;
                }
                else
                    providerType = (Type) typeCache [provider.Engine.ToUpper ()];

                if (providerType == null)
                    throw new Exception ((string.Format ( "UnableToInstantiateProvider" , provider.Guid , providerDir )));

                // Needs a public parameterless constructor on the provider type.
                Object instance = Activator.CreateInstance ( providerType );
                if (instance != null)
                {
                    try
                    {
                        // A cast can fail when ECommerceProvider is loaded from two different
                        // assembly files, so the message records both locations.
                        ECommerceProvider ecommerceProvider = (ECommerceProvider) instance;
                        ecommerceProvider.ConnectionString = provider.ConnectionString;
                        ecommerceProvider.Alias = provider.Alias;

                        return ecommerceProvider;
                    }
                    catch (Exception castException )
                    {
                        StringBuilder stringBuilder = new StringBuilder
                        ().AppendLine ( "Exception Casting Type" ).AppendLine ( castException.Message ).AppendLine ( castException.StackTrace ).AppendLine ( instance.GetType ().ToString () ).AppendLine ( typeof ( ECommerceProvider ).Assembly.Location ).AppendLine ( instance.GetType ().Assembly.Location );
                        throw new Exception ( stringBuilder.ToString () , castException );
                    }
                }
                else
                    throw new Exception ( (((string.Format ( (("ErrorInstantiating") ) , providerType.FullName ) ) ) ));
            }
            catch (Exception ex)
            {
                // Only the message is logged; the exception still reaches the caller.
                QlmLicenseLib.Logger.LogError ( ex.Message );
                throw ex;
            }
        }

        

        /// <summary>
        /// Needs providersMgr to be assigned, since each parsed entry is added to it.
        /// </summary>
        static void LoadProviders ( string folder )
        {
            try
            {
                if (loadedProviders != null)
                    return;
                                
                string fileName = System.IO.Path.Combine ( folder , "providers.xml" );
                // Falls back to a second location when the folder has no providers.xml.
                if (!System.IO.File.Exists ( fileName ))
                    fileName = System.IO.Path.Combine ( "?" , "providers.xml" );
                
                XmlDocument xmlDocument = new XmlDocument ();
                xmlDocument.Load ( fileName );
                if (!xmlDocument.HasChildNodes)
                    return;

                
                // Set before the entries are read, so a failure partway through still marks the
                // file as loaded.
                loadedProviders = new Hashtable  ( 5 );
                
                XmlNode providerNode = xmlDocument.SelectSingleNode ( "Providers" );
                // Each child of the root Providers element is one provider entry, walked in
                // document order by the loop.
                providerNode = providerNode.FirstChild;
                do
                {
                    var guidNode = providerNode.SelectSingleNode ( "ProviderGuid" );
                    var vendorNode = providerNode.SelectSingleNode ( "ProviderVendor" );
                    var nameNode = providerNode.SelectSingleNode ( "ProviderName" );
                    var connectionStringNode = providerNode.SelectSingleNode ( "ConnectionString" );
                    var machineKeyNode = providerNode.SelectSingleNode ( "Default-MachineKey" );
                    var userKeyNode = providerNode.SelectSingleNode ( "Default-UserKey" );
                    var extraKeyNode = providerNode.SelectSingleNode ( "Default-ExtraKey" );
                    var macKeyNode = providerNode.SelectSingleNode ( "Default-MacKey" );
                    var licenseFilenameNode = providerNode.SelectSingleNode ( "Default-LicenseFilename" );
                    var invalidProviderNode = providerNode.SelectSingleNode ( "Default-BuyOnlineUrl" );

                    // Missing nodes or text that is not "true" or "false" (case-insensitive) throw
                    // inside the try and leave the flag false.
                    var invalidProvider = false;
                    try
                    {
                        invalidProvider = Convert.ToBoolean ( invalidProviderNode.InnerText );
                    }
                    catch { }

                    var demoNode = providerNode.SelectSingleNode ( "Default-CallHomeUrl" );
                    var demo = false;
                    try
                    {
                        demo = Convert.ToBoolean ( demoNode.InnerText );
                    }
                    catch { }


                    // Connection string, extra key, MAC key, license file name and wallpaper file
                    // name are optional and default to empty.
                    string connectionString = String.Empty;
                    if (connectionStringNode != null) connectionString = connectionStringNode.InnerText;
                    
                    string defaultExtraKey = string.Empty;
                    if (extraKeyNode != null) defaultExtraKey = extraKeyNode.InnerText;

                    string defaultMacKey = string.Empty;
                    if (macKeyNode != null) defaultMacKey = macKeyNode.InnerText;

                    string defaultLicenseFilename = string.Empty;
                    if (licenseFilenameNode != null) defaultLicenseFilename = licenseFilenameNode.InnerText;

                    var wallpaperFilenameNode = providerNode.SelectSingleNode ( "Default-WallpaperFilename" );
                    string defaultWallpaperFilename = string.Empty;
                    if (wallpaperFilenameNode != null) defaultWallpaperFilename = wallpaperFilenameNode.InnerText;
                    
                   
                    // GUID, vendor, name, machine key and user key are required; a missing one
                    // throws, ends the loop and is logged below.
                    QlmProvider item = new QlmProvider ( guidNode.InnerText , vendorNode.InnerText , nameNode.InnerText , machineKeyNode.InnerText , userKeyNode.InnerText , invalidProvider , demo , connectionString , defaultExtraKey , defaultMacKey , defaultLicenseFilename , defaultWallpaperFilename );
                    providersMgr.AddProvider ( item );
                } while ((providerNode = providerNode.NextSibling) != null);
            }
            catch ( Exception _ex )
            {
                // Errors are logged and swallowed, and any providers added before the failure stay
                // in the manager.
                QlmLicenseLib.Logger.LogError ( _ex.Message );
            }
            
        }

        static Type FindProviderType ( string assemblyPath , string typeName )
        {
            try
            {
                // Loading an assembly or reading its types can throw; that is logged and reported
                // as null.
                Type[] typeArray = Assembly.LoadFrom ( assemblyPath ).GetTypes ();                

                for (int i = 0;i < typeArray.Length; i++)
                {
                    Type type = typeArray[i];
                    // The comparison ignores case, and the first type that matches is returned.
                    if (String.Compare ( type.FullName , typeName , true ) == 0)
                        return type;
                }
            }
            catch (Exception ex)
            {
                QlmLicenseLib.Logger.LogError ( ex.Message );
            }
            return null;
        }


        /// <summary>
        /// Must be assigned before CreateInstance or LoadProviders is called, because both read the
        /// shared manager.
        /// </summary>
        public static QlmProvidersMgr ProvidersMgr { set => providersMgr = value; get => providersMgr; }
    }
}
