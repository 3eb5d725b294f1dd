/*
 * Reads provider definitions from an XML file into a shared provider manager, and finds public
 * types by name in assemblies loaded from a path. All state is static and shared by every caller.
 * ht1 marks whether providers have been loaded, and pMgr receives each parsed provider, so
 * ProvidersMgr must be assigned before InitProviders runs. Load errors are written to the console
 * and swallowed instead of being thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Reflection;

namespace QlmServerUtils {

    public class QlmClassFactory {
        static Hashtable ht1;
        static Hashtable ht2;
        static QlmProvidersMgr pMgr;

        /// <summary>
        /// Returns the first assembly already loaded in the sending AppDomain whose full name
        /// equals the requested name exactly, or null when none matches; the sender must be an
        /// AppDomain for the cast to succeed.
        /// </summary>
        static System.Reflection.Assembly AssemblyResolve(object sender, ResolveEventArgs args) {
            Assembly[] assems = ((AppDomain)sender).GetAssemblies();
            for (int i = 0; i < assems.Length; i++) {
                Assembly assem = assems[i];
                if (assem.FullName == args.Name) {
                    return assem;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs at most once per successful start: a non-null ht1 means loading already began, and
        /// ht1 is only set after the file loads with child nodes, so an empty file leaves it null
        /// and a later call tries again.
        /// </summary>
        private static void InitProviders(string providersDir) {
            XmlNode root, node1, node2, node3, node4, node5;
            try {
                if (ht1 != null)
                    return;
                
                // Looks in providersDir first and falls back to a fixed directory from the
                // resource table; if neither file exists, doc.Load throws and the outer catch
                // reports it.
                string providersFile = Path.Combine(providersDir, ResourceStrings.GetString(131320));
                if (!File.Exists(providersFile))
                    providersFile = Path.Combine(ResourceStrings.GetString(131283), ResourceStrings.GetString(131320));

                XmlDocument doc = new XmlDocument();
                doc.Load(providersFile);
                if (!doc.HasChildNodes) {
                    return;
                }
                
                // Set before parsing, so an exception partway through still counts as loaded and
                // keeps the providers added up to that point.
                ht1 = new System.Collections.Hashtable(6);

                root = doc.SelectSingleNode(ResourceStrings.GetString(131287));
                // Each element sibling under the selected element describes one provider; other
                // nodes are skipped.
                root = root.FirstChild;

                while (true) {
                    if (root.NodeType != XmlNodeType.Element) {
                        root = root.NextSibling;
                        if (root == null)
                            break;
                        continue;
                    }
                    // node and node1 to node4 are read at the constructor call without null
                    // checks, so a missing one throws and ends the loop for all later siblings.
                    XmlNode node = root.SelectSingleNode(ResourceStrings.GetString(131293));
                    node1 = root.SelectSingleNode(ResourceStrings.GetString(131112));
                    node2 = root.SelectSingleNode(ResourceStrings.GetString(131108));
                    node3 = root.SelectSingleNode(ResourceStrings.GetString(131489));
                    node4 = root.SelectSingleNode(ResourceStrings.GetString(131498));
                    node5 = root.SelectSingleNode(ResourceStrings.GetString(131155));

                    // set defaults
                    bool bReqDevName = false;
                    // A missing node or unparsable text leaves the default false; "True" or "true"
                    // gives true, while "yes" throws inside the try and stays false.
                    try {
                        bReqDevName = Convert.ToBoolean(node5.InnerText);
                    } catch {
                    }

                    XmlNode node6 = root.SelectSingleNode(ResourceStrings.GetString(131507));
                    bool bOptionalFlag = false;
                    try {
                        bOptionalFlag = Convert.ToBoolean(node6.InnerText);
                    } catch {
                    }
                    
                    // get optional settings
                    string settings1 = string.Empty;
                    // The five settings are optional and become empty strings when their nodes are
                    // absent.
                    XmlNode n1 = root.SelectSingleNode(ResourceStrings.GetString(131515));
                    if (n1 != null)
                        settings1 = n1.InnerText;
                    string settings2 = string.Empty;
                    XmlNode n2 = root.SelectSingleNode(ResourceStrings.GetString(131519));
                    if (n2 != null)
                        settings2 = n2.InnerText;
                    string settings3 = string.Empty;
                    XmlNode n3 = root.SelectSingleNode(ResourceStrings.GetString(131460));
                    if (n3 != null)
                        settings3 = n3.InnerText;
                    string settings4 = string.Empty;
                    XmlNode n4 = root.SelectSingleNode(ResourceStrings.GetString(131474));
                    if (n4 != null)
                        settings4 = n4.InnerText;
                    string settings5 = string.Empty;
                    XmlNode n5 = root.SelectSingleNode(ResourceStrings.GetString(131555));
                    if (n5 != null)
                        settings5 = n5.InnerText;
                    
                    QlmProvider provider = new QlmProvider(node.InnerText, node1.InnerText, node2.InnerText, node3.InnerText, node4.InnerText, bReqDevName, bOptionalFlag, settings1, settings2, settings3, settings4, settings5);
                    // Providers are added in document order.
                    QlmClassFactory.pMgr.AddProvider(provider);
                    
                    root = root.NextSibling;
                    if (root == null)
                        break;
                }
            } catch (System.Exception e) { 
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Loads the assembly at the given path and returns its first exported type whose full name
        /// matches className ignoring case, so "qlm.provider" matches "Qlm.Provider"; load errors
        /// and names with no match both return null.
        /// </summary>
        private static System.Type InitAssembly(string assembly, string className) {
            int i;
                
            try {
                Type[] types = System.Reflection.Assembly.LoadFrom(assembly).GetExportedTypes();
                for (i = 0; i < types.Length; i++) {
                    Type classType = types[i];
                    if (String.Compare(classType.FullName, className, true) == 0) {
                        return classType;
                    }
                }
            } catch (System.Exception e) {
                Console.WriteLine(e.Message);
            }

            return null;
        }

        /// <summary>
        /// The manager that InitProviders fills; callers assign it before providers are loaded.
        /// </summary>
        public static QlmProvidersMgr ProvidersMgr {
            get { return QlmClassFactory.pMgr; }
            set { QlmClassFactory.pMgr = value; }
        }

        public QlmClassFactory() {
        }

        /// <summary>
        /// ht1 starts null so that the first InitProviders call performs the load.
        /// </summary>
        static QlmClassFactory(){
            ht1 = null;
            ht2 = new Hashtable();
            pMgr = null;
        }
    }

}
