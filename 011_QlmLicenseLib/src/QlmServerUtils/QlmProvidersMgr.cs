/*
 * Holds the provider list and SQL connection string shared by every part of the manager, and
 * converts the list to and from XML. Loading parses a Qlm root element with Provider children, one
 * attribute per field, and rebuilds the list through QlmProvider.Create. SaveToXml writes the same
 * element and attribute names, so its output can be read back by LoadFromXmlContent. The load
 * methods report failure by returning false and logging, not by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneLio;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using QlmLicenseLib;
using Newtonsoft.Json.Linq;

using Newtonsoft.Json;

using System.Net.Http.Headers;

using System.Net.Http.Json;

namespace QlmServerUtils
{
    public partial class QlmProvidersMgr
    {
        private const string className = "QlmProvidersMgr";

        /// <summary>
        /// Stays empty unless the second constructor is used; the database readers pass it straight
        /// to their connections.
        /// </summary>
        private string connectionString = string.Empty;

        List<QlmProvider> providers = new List<QlmProvider>();



        public QlmProvidersMgr()
        {
           

        }

        public QlmProvidersMgr(string connectionString)
        {
            this.connectionString = connectionString;
            
        }

       
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool retval = false;
            try
            {
                // A null string throws at Length and is caught below, so both null and empty
                // content return false without touching the list.
                if (xmlContent.Length == 0)
                    return false;


                XmlDocument doc = new XmlDocument();
                // With no resolver, external entity and DTD references in the text are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                retval = LoadFromXmlDocument(doc);

            }
            catch (Exception ex)
            {

                IQlmLogger.LogException(ex, 25, "Error loading from XML content");

            }
            return retval;
        }


        public bool LoadFromXml(string filename)
        {
            bool retval = false;
            try
            {
                // A missing file returns false and leaves the current list untouched.
                if (!File.Exists(filename))
                    return false;

                
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                retval = LoadFromXmlDocument(doc);

            }
            catch (Exception ex)
            {

                IQlmLogger.LogException(ex, 30, "Error reading XML Ars Server file.");

            }
            return retval;
        }

        public bool LoadFromXmlDocument(System.Xml.XmlDocument doc)
        {
            
            bool retval = false;
            try
            {
                // The list is emptied first. If a node lacks a required attribute, the indexer
                // returns null and the Value access throws. The method then returns false with
                // only the earlier providers loaded.
                providers.Clear();

                foreach (XmlNode node in doc.SelectNodes("Qlm/Provider"))
                {
                    string name = node.Attributes["Name"].Value;
                    string friendlyName = node.Attributes["FriendlyName"].Value;
                    string adminEmail = node.Attributes["AdminEmail"].Value;
                    string compName = node.Attributes["CompanyName"].Value;
                    string twilioAuthToken = node.Attributes["TwilioAuthToken"].Value;
                    // The token and its IsEncrypted flag are stored as read; unlike the database
                    // readers, nothing is decrypted here.
                    bool isEncrypted = QlmStrUtils.ConvertStrToBool(node.Attributes["IsEncrypted"].Value);
                    string address = node.Attributes["Address"].Value;
                    string phone = node.Attributes["PhoneNumber"].Value;
                    string publicEmail = node.Attributes["PublicEmail"].Value;

                    // WebAddress and Country are optional: a missing attribute leaves an empty
                    // string.
                    string webAddress = string.Empty;
                    try
                    {
                        webAddress = node.Attributes["WebAddress"].Value;
                    }
                    catch { }
                    string country = string.Empty;
                    try
                    {
                        country = node.Attributes["Country"].Value;
                    }
                    catch { }

                   

                    // A missing Enabled attribute means disabled.
                    bool enabled = false;
                    if (node.Attributes["Enabled"] != null)
                    {
                        enabled = QlmStrUtils.ConvertStrToBool(node.Attributes["Enabled"].Value);
                    }


                    QlmProvider retVal = QlmProvider.Create(name, friendlyName, adminEmail, compName, twilioAuthToken, isEncrypted, enabled, address, phone, publicEmail, webAddress, country);
                    
                    providers.Add(retVal);


                }
                retval = true;
            }
            catch (Exception ex)
            {

                IQlmLogger.LogException(ex, 35, "LoadPartnersXml");


            }

            return retval;

        }



        public string SaveToXml()
        {
            // Stays empty if any exception is thrown while writing, so callers receive an empty
            // string on failure.
            string retval = string.Empty;
            
            try
            {


                using (var sw = new System.IO.StringWriter())
                {

                    // Use a XmlTextWriter to create the XML
                    XmlTextWriter objXmlWriter = new XmlTextWriter(sw);
                    objXmlWriter.Formatting = System.Xml.Formatting.Indented;

                    //Opens the document
                    objXmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\"");

                    // Write root node
                    objXmlWriter.WriteStartElement("Qlm");


                    foreach (QlmProvider provider in Providers)
                    {
                        objXmlWriter.WriteStartElement("Provider");
                        
                        objXmlWriter.WriteAttributeString("Name", provider.Name);
                        objXmlWriter.WriteAttributeString("FriendlyName", provider.FriendlyName);
                        objXmlWriter.WriteAttributeString("AdminEmail", provider.AdminEmail);
                        objXmlWriter.WriteAttributeString("CompanyName", provider.CompanyName);
                        objXmlWriter.WriteAttributeString("TwilioAuthToken", provider.TwilioAuthToken);

                        // Booleans are written with bool.ToString, giving "True" or "False", and
                        // are read back through ConvertStrToBool.
                        objXmlWriter.WriteAttributeString("IsEncrypted", provider.IsEncrypted.ToString());
                        objXmlWriter.WriteAttributeString("Enabled", provider.Enabled.ToString());


                        objXmlWriter.WriteAttributeString("Address", provider.Address);
                        objXmlWriter.WriteAttributeString("PhoneNumber", provider.PhoneNumber);
                        objXmlWriter.WriteAttributeString("PublicEmail", provider.PublicEmail);
                        objXmlWriter.WriteAttributeString("WebAddress", provider.WebAddress);
                        objXmlWriter.WriteAttributeString("Country", provider.Country);


                        objXmlWriter.WriteEndElement();

                    }

                    objXmlWriter.WriteEndElement();
                    objXmlWriter.WriteEndDocument();

                    // Read after WriteEndDocument has closed every open element, so the string
                    // holds the complete document.
                    retval = sw.ToString();
                }
               
            }
            catch (Exception ex)
            {

                IQlmLogger.LogException(ex, 45, "");

            }

            return retval;

        }


    }
}
