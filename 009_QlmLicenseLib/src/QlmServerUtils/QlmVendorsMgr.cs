/*
 * Keeps an in-memory list of QlmVendor objects, which it fills from vendor XML (downloaded through
 * a license, read from a file or given as a string) and can write back to an XML file, and it also
 * reads and writes the vendors table of the database through table adapters. Each load clears the
 * list, builds one vendor per Vendors/Vendor element, then appends a non-editable "<All>" vendor
 * unless a vendor with that name, in any case, is already present. Every database method creates
 * its own adapter and switches it to the context's connection string when that string is
 * non-empty; otherwise the adapter keeps its default connection. The static LogEvent and
 * loggingLevel are shared by all instances and are also called by QlmVendor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Data.Common;
using System.Data;
using System.Resources;

using IsUtils;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// The QlmVendorsMgr class manages a set of QlmVendor objects and provides methods for 
    /// loading the set from xml, saving it back to xml and storing vendors in the database.
    /// </summary>
    public class QlmVendorsMgr
    {
        private const string Tag = "QlmVendorsMgr";
        /// <summary>
        /// Compared by FindVendor without regard to case, so it matches the "&lt;All&gt;" vendor
        /// that LoadFromXmlDocument adds.
        /// </summary>
        private static string AllVendors = "<all>";
        private bool initialized = false;
        private QlmServerHelper.QlmContext qlmContext;

        /// <summary>
        /// Bit mask checked by the static LogEvent: an event is written only when every bit of its
        /// type value is also set here. With 15, type values 1 to 15 pass and 16 does not.
        /// </summary>
        public static int loggingLevel = 15;

        /// <summary>
        /// Cleared and refilled on every load; FindVendorByID, FindVendor, the add and remove
        /// methods and the XML writer all work on this one list.
        /// </summary>
        private List<QlmVendor> vendors = new List<QlmVendor>();

        public QlmVendorsMgr(QlmServerHelper.QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Indicates if the manager has been initialized.
        /// </summary>
        public bool Initialized
        {
            // Only a flag for callers: no method in this class sets it, including
            // InitializeVendors.
            get { return initialized; }
            set { this.initialized = value; }
        }

        /// <summary>
        /// Downloads the vendors from the server, saves them to a temporary file and then loads it.
        /// </summary>
        public bool InitializeVendors(QlmLicenseLib.QlmLicense license, string webServiceUrl, ref string response)
        {
            bool retVal = false;
            response = string.Empty;
            // The file name is built from the current tick count and placed in the user directory;
            // the finally block removes it whether or not loading worked.
            string path = IsPath.ConstructPath(DateTime.Now.Ticks.ToString(), ".vendors", ".xml");
            string filename = Path.Combine(IsApp.UserDir, path);
            try
            {
                DateTime dateLastUpdated = DateTime.MinValue;
                string sVendorsXml = string.Empty;
                // When the download yields no XML, the method returns false and response holds
                // only what the download reported.
                license.DownloadVendors(webServiceUrl, ref dateLastUpdated, ref sVendorsXml, out response);
                if (!string.IsNullOrEmpty(sVendorsXml))
                {
                    SaveToXml(filename, sVendorsXml);
                    retVal = LoadFromXml(filename);
                }
            }
            catch (Exception ex)
            {
                // Appended, so the download's own response text stays in front of the exception
                // message.
                response = response + ex.Message;
                IsApp.WriteException(ex, "InitializeVendors", 5, "QlmVendorsMgr");
            }
            finally
            {
                // Removal runs even after an exception; a failed delete is ignored so it cannot
                // hide the result.
                if (File.Exists(filename))
                {
                    try
                    {
                        File.Delete(filename);
                    }
                    catch { }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Finds a vendor by VendorID.
        /// </summary>
        public QlmVendor FindVendorByID(string vendorID)
        {
            foreach (QlmVendor vendor in this.vendors)
            {
                // Exact, case-sensitive match on the trimmed stored ID; the argument itself is not
                // trimmed, so " 12" does not find "12". The first match wins.
                if (vendor.VendorID == vendorID)
                    return vendor;
            }
            return null;
        }

        /// <summary>
        /// Returns all vendors of the database in a dataset.
        /// </summary>
        public System.Data.DataSet DbGetAllVendors()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            // Same rule as in the other Db methods: with no context or an empty connection string
            // the adapter's default connection is used.
            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.qlmContext.ConnectionString;
            }

            CalneLio.VendorsDS.VendorsDataTable table = adapter.GetData();
            // An empty table gives null rather than an empty DataSet, so callers must check for
            // null.
            if (table.Rows.Count > 0)
            {
                System.Data.IDataReader reader = table.CreateDataReader();
                DataSet ds = new DataSet();
                DataRow[] rows = new DataRow[table.Rows.Count];
                int nCount = 0;
                foreach (DataRow row in table.Rows)
                {
                    rows[nCount] = row;
                    nCount++;
                }
                // Merging the rows copies them and their table schema into the new DataSet, which
                // then holds one vendors table.
                ds.Merge(rows);
                return ds;
            }

            return null;
        }



        /// <summary>
        /// Resets the number of issued keys of the vendors in the db
        /// </summary>
        public bool ResetNumKeysIssues()
        {
            bool retVal = false;

            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.qlmContext.ConnectionString;
            }

            int res = adapter.InitializeNumKeysIssued();
            // True only if at least one row was changed, so an empty vendors table reports false.
            retVal = res > 0;

            return retVal;
        }

        /// <summary>
        /// Find the vendor with the specified vendor id in the db
        /// </summary>
        public QlmVendor DbFindVendor(string VendorID)
        {
            QlmVendor vendor = null;

            // The ID is trimmed and lowercased before the query, so the lookup uses the lowercased
            // text.
            VendorID = VendorID.Trim().ToLower();

            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.qlmContext.ConnectionString;
            }

            CalneLio.VendorsDS.VendorsDataTable table = new CalneLio.VendorsDS.VendorsDataTable();
            
            adapter.FillByVendorID(table, VendorID);
            
            if (table.Rows.Count > 0)
            {
                CalneLio.VendorsDS.VendorsRow row = (CalneLio.VendorsDS.VendorsRow)table.Rows[0];
                // Only the first matching row is used; the new vendor copies the context's
                // connection string once in its constructor.
                vendor = new QlmVendor(this.qlmContext,
                    row.VendorID,
                    row.VendorName,
                    row.MaxEvalKeysPerComputerID,
                    row.MaxPermKeysPerComputerID,
                    row.MaxTotalKeys,
                    row.NumKeysIssued);
            }

            return vendor;
        }

        /// <summary>
        /// Delete all vendors from the database.
        /// </summary>
        public void DbDeleteAllVendors()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.qlmContext.ConnectionString;
            }

            adapter.DeleteAllVendors();
  
        }

        /// <summary>
        /// Returns a number suitable for use as the next vendor id.
        /// </summary>
        public int DbGetNextVendorID()
        {
            int nextID = 0;

            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.qlmContext.ConnectionString;
            }

            string lastVendorID = adapter.GetLastVendorID();
            // An empty last ID gives 0; otherwise the value must parse as an integer, e.g. "41"
            // gives 42, while a non-numeric ID makes Convert.ToInt32 throw.
            if (lastVendorID.Length > 0)
            {
                nextID = Convert.ToInt32(lastVendorID) + 1;
            }

            return nextID;
        }

        /// <summary>
        /// Adds a new vendor ot the database.
        /// </summary>
        public void DbAddVendor(QlmVendor Vendor)
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.qlmContext.ConnectionString;
            }

            // Writes the vendor's current issued-key count as well, so a vendor loaded from XML
            // keeps its numKeysIssued value in the table.
            adapter.AddVendor(Vendor.VendorID.Trim(),
                Vendor.VendorName.Trim(), 
                Vendor.MaxEvalKeysPerComputerID, 
                Vendor.MaxPermKeysPerComputerID,
                Vendor.MaxTotalKeys,
                Vendor.NumKeysIssued);
        }

        /// <summary>
        /// Adds all vendors of the list to the database.
        /// </summary>
        public void TransferVendorsToDb()
        {
             // Every vendor in the list is written, including the "<All>" vendor added by a load.
             // An exception from DbAddVendor stops the loop, leaving the vendors before it already
             // in the table.
             foreach (QlmVendor Vendor in this.vendors)
            {
                DbAddVendor(Vendor);
            }
        }

        /// <summary>
        /// Test if a vendor ID exists in the list of vendors.
        /// </summary>
        public bool VendorIDExistsInXml(string VendorID)
        {
            if (this.vendors == null) return false;
            return (this.FindVendorByID(VendorID) != null);
        }

        /// <summary>
        /// Generate a unique Vendor ID.
        /// </summary>
        public string GenerateVendorID()
        {
            int n = 1;
            string s = "1";
            while (true)
            {
                // Tries n = 1, 2, 3 and so on against the in-memory list only, not the database;
                // if the IDs for 1 and 2 exist, the string for 3 is returned.
                s = string.Format(QlmServerUtilsResources.Res_DefaultVendorName, n);
                if (!VendorIDExistsInXml(s))
                {
                    break;
                }
                n++;
            }
            return s;
        }


        /// <summary>
        /// Adds a Vendor at the end of the list.
        /// </summary>
        public void AddVendor(QlmVendor Vendor)
        {
            this.vendors.Add(Vendor);
        }

        /// <summary>
        /// Removes the vendor.
        /// </summary>
        public void RemoveVendor(QlmVendor Vendor)
        {
            // Removes only the first entry equal to the given object and does not touch the
            // database; DeleteVendor does exactly the same.
            this.vendors.Remove(Vendor);
        }
        /// <summary>
        /// Removes the vendor from the list.
        /// </summary>
        public void DeleteVendor(QlmVendor Vendor)
        {
            this.vendors.Remove(Vendor);
        }
       
        /// <summary>
        /// The list of vendors.
        /// </summary>
        public List<QlmVendor> Vendors
        {
            // The live list is returned, not a copy, so changes by callers change what this
            // manager finds, saves and transfers.
            get { return this.vendors; }
        }

        /// <summary>
        /// Loads the vendors from the specified xml content.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool retVal = false;
            try
            {
                // Empty content returns false without logging; a null string throws, which the
                // catch logs before returning false.
                if (xmlContent.Length == 0)
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while parsing.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                retVal = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 25, "QlmVendorsMgr");
            }

            return retVal;
        }

        /// <summary>
        /// Loads the vendors from the specified file.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            bool retVal = false;
            try
            {
                if (!File.Exists(filename))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);
                retVal = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 30, "QlmVendorsMgr");
            }

            return retVal;
        }


        /// <summary>
        /// Loads the vendors from the specified xml document into a 
        /// list specific to this instance.
        /// Each Vendors/Vendor element holds the attributes id, name, maxEvalKeysPerComputerID,
        /// maxPermKeysPerComputerID, maxTotalKeys, numKeysIssued and editable.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool retVal = false;
            try
            {
                // Clearing first means a failure part way through leaves only the vendors read so
                // far, and the method returns false.
                this.Vendors.Clear();
                foreach (XmlNode product in doc.SelectNodes("Vendors/Vendor"))
                {
                    // The id and name attributes are required: if either is missing, Attributes
                    // returns null, the whole load stops in the outer catch and no "<All>" vendor
                    // is added.
                    string vid = product.Attributes["id"].Value;
                    string name = product.Attributes["name"].Value;
                    long maxEvalKeysPerComputerID = 2;
                    bool editable = true;
                    long numKeysIssued = 0;

                    // Missing optional attributes fall back to 2 trial keys, 2 permanent keys, 100
                    // total keys, 0 issued keys and editable true.
                    maxEvalKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(product, "maxEvalKeysPerComputerID", 2);
                    long maxPermKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(product, "maxPermKeysPerComputerID", 2);
                    long maxTotalKeys = IsUtils.IsXmlUtils.GetInt32Attribute(product, "maxTotalKeys", 100);
                    numKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(product, "numKeysIssued", 0);

                    editable = IsUtils.IsXmlUtils.GetBoolAttribute(product, "editable", true);

                    QlmVendor license = new QlmVendor(this.qlmContext, vid, name, maxEvalKeysPerComputerID, maxPermKeysPerComputerID, maxTotalKeys, numKeysIssued);
                    license.Editable = editable;
                    try
                    {
                        this.Vendors.Add(license);
                    }
                    catch (Exception ex)
                    {
                        IsApp.WriteException(ex, 45, "QlmVendorsMgr");
                    }

                }

                //
                // Add the non-editable virtual <all> vendor
                //
                if (this.FindVendor(QlmVendorsMgr.AllVendors) == null)
                {
                    // Every limit and count is -1 for this virtual vendor, and it is marked
                    // non-editable so it can be told apart from real vendors.
                    QlmVendor vendor = new QlmVendor(this.qlmContext, "<All>", "<All>", -1, -1, -1, -1);
                    vendor.Editable = false;
                    this.Vendors.Add(vendor);
                }


                retVal = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 35, "QlmVendorsMgr");
            }

            return retVal;
        }



        /// <summary>
        /// Saves Vendors to the specified xml file.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool retVal = false;
            try
            {
                using XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                // A processing instruction is written in place of WriteStartDocument.
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("Vendors");
                foreach (QlmVendor license in this.Vendors)
                {
                    writer.WriteStartElement("Vendor");
                    // The getters return trimmed values; editable is written with bool.ToString,
                    // giving "True" or "False", and the "<All>" vendor is written too when
                    // present.
                    writer.WriteAttributeString("id", license.VendorID);
                    writer.WriteAttributeString("name", license.VendorName);
                    writer.WriteAttributeString("maxEvalKeysPerComputerID", license.MaxEvalKeysPerComputerID.ToString());
                    writer.WriteAttributeString("maxPermKeysPerComputerID", license.MaxPermKeysPerComputerID.ToString());
                    writer.WriteAttributeString("maxTotalKeys", license.MaxTotalKeys.ToString());
                    writer.WriteAttributeString("numKeysIssued", license.NumKeysIssued.ToString());
                    writer.WriteAttributeString("editable", license.Editable.ToString());
                    writer.WriteEndElement();
                }
                // WriteFullEndElement writes an explicit closing tag, so an empty list still
                // produces <Vendors></Vendors>.
                writer.WriteFullEndElement();
                writer.Close();
                retVal = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception saving Vendors {0}", filename), 10, "QlmVendorsMgr");
            }

            return retVal;
        }


        /// <summary>
        /// Saves Vendors to the specified xml file from the specified dataset.
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            bool retVal = false;
            try
            {
                using XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("Vendors");
                // Only the first table of the data set is used; a null data set or one without
                // tables still yields a valid, empty Vendors element and returns true.
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        writer.WriteStartElement("Vendor");
                        writer.WriteAttributeString("id", SafeGetTableValue(row, "VendorID").Trim());
                        writer.WriteAttributeString("name", SafeGetTableValue(row, "VendorName").Trim());
                        writer.WriteAttributeString("maxEvalKeysPerComputerID", SafeGetTableValue(row, "MaxEvalKeysPerComputerID"));
                        writer.WriteAttributeString("maxPermKeysPerComputerID", SafeGetTableValue(row, "MaxPermKeysPerComputerID"));
                        writer.WriteAttributeString("maxTotalKeys", SafeGetTableValue(row, "MaxTotalKeys"));
                        // No editable attribute is written here, so loading this file marks every
                        // vendor editable by default.
                        writer.WriteAttributeString("numKeysIssued", SafeGetTableValue(row, "NumKeysIssued"));
                        writer.WriteEndElement();
                    }

                }
                writer.WriteFullEndElement();
                writer.Close();
                retVal = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception saving Vendors {0}", filename), 
                    40, "QlmVendorsMgr");
            }

            return retVal;
        }

        private string SafeGetTableValue(DataRow row, string attrib)
        {
            try
            {
                // A missing column throws and yields an empty string; a DBNull value also converts
                // to an empty string.
                return row[attrib].ToString();
            }
            catch { }

            return string.Empty;
        }


        /// <summary>
        /// Locates a vendor by Vendor name
        /// </summary>
        public QlmVendor FindVendor(string VendorName)
        {
            // The argument is trimmed and compared without regard to case against each trimmed
            // name; the first match is returned.
            VendorName = VendorName.Trim();
            foreach (QlmVendor license in Vendors)
            {
                if (string.Compare(VendorName, license.VendorName, true) == 0)
                {
                    return license;
                }
            }
            return null;

        }



        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
        }

        /// <summary>
        /// Writes an event to the event log table of the database if the logging level allows it.
        /// </summary>
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            // Check the logging type
            try
            {
                int etype = (int)type;
                // Example with loggingLevel 15: type 4 gives 15 & 4 = 4 and is written; type 16
                // gives 0 and is skipped.
                if ((loggingLevel & etype) == etype)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                    ((DbConnection)adapter.Connection).ConnectionString = sqlConnectionString;
                    
                    // The time is stored in UTC and details are trimmed; any failure, including
                    // null details or a database error, is swallowed so logging never throws to
                    // callers such as QlmVendor.
                    adapter.AddEvent(
                        source,
                        eventID,
                        (short)type,
                        DateTime.UtcNow,
                        category,
                        user,
                        details.Trim());
                }
      
            }
            catch { }

        }


    }


}  // namespace QlmServerUtils
