/*
 * Keeps an in-memory list of vendors, each with per-computer and total key limits, fills it from
 * XML, writes it back to XML, and reads and writes a vendors table and an event log through table
 * adapters. InitializeVendors drives the XML path: it downloads vendor content, has
 * SaveToXml(filename, dataSet) rewrite that content as vendor elements in a temporary file, loads
 * the file with LoadFromXml, and then deletes the file. Each Db method builds its own adapter and
 * swaps in the context's connection string only when the context and that string are present. The
 * lookup, add and remove methods work on the list alone, not the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Xml;
using IsUtils;

namespace QlmServerUtils
{
    public class QlmVendorsMgr
    {
        private const string rs = "QlmVendorsMgr";
        /// <summary>
        /// Static bitmask shared by all instances; the static LogEvent writes an event only when
        /// every bit of the event type is set here.
        /// </summary>
        public static int loggingLevel = 15;

        /// <summary>
        /// Changed only through the Initialized property; InitializeVendors does not set it.
        /// </summary>
        private bool bInitialized = false;
        /// <summary>
        /// Handed to every QlmVendor this class builds, and the source of the connection string for
        /// the Db methods.
        /// </summary>
        private QlmServerHelper.QlmContext qlmServerContext = null;
        /// <summary>
        /// Returned as is by Vendors, so callers that change that list change this one.
        /// </summary>
        private System.Collections.Generic.List<QlmVendor> myVendorsList = new List<QlmVendor>();

        public QlmVendorsMgr(QlmServerHelper.QlmContext qlmContext)
        {
            this.qlmServerContext = qlmContext;
        }

        public bool Initialized
        {
            get { return bInitialized; }
            set { bInitialized = value; }
        }

        /// <summary>
        /// Returns true only when downloaded content was non-empty and the temporary file loaded;
        /// empty content returns false and leaves the list untouched.
        /// </summary>
        public bool InitializeVendors(QlmLicenseLib.QlmLicense license, string webServiceUrl, ref string response)
        {
            string xmlVendorsFile = string.Empty;
            DateTime dt = DateTime.Now;
            long ticks = dt.Ticks;
            string xmlFilePath;
            bool b = false;

            // The current tick count makes the temporary file name differ between calls.
            xmlFilePath = IsUtils.IsPath.ConstructPath(ticks.ToString(), ik.a(97979), ik.a(98060));

            string xmlFile = System.IO.Path.Combine(IsUtils.IsApp.UserDir, xmlFilePath);

            try
            {
                // Cleared so that the response holds only text from this call.
                response = string.Empty;

                xmlVendorsFile = string.Empty;
                DateTime dtFileContents = DateTime.MinValue;

                license.DownloadVendors(webServiceUrl, ref dtFileContents, ref xmlVendorsFile, out response);

                if (!String.IsNullOrEmpty(xmlVendorsFile))
                {
                    // The save result is not checked; if the file was not written, LoadFromXml
                    // finds no file and returns false.
                    SaveToXml(xmlFile, xmlVendorsFile);
                    b = LoadFromXml(xmlFile);
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended after whatever the download put in the response.
                response += ex.Message;
                IsApp.WriteException(ex, ik.a(98057), 5, ik.a(98071));
                return false;
            }
            finally
            {
                // delete the temp files we created
                if (File.Exists(xmlFile))
                {
                    try
                    {
                        // Delete errors are swallowed so that cleanup cannot replace the method's
                        // result or exception.
                        File.Delete(xmlFile);
                    }
                    catch
                    {
                    }
                }
            }

            return b;
        }

        public QlmVendor FindVendorByID(string vendorID)
        {
            // find the vendor
            foreach (QlmVendor v in this.myVendorsList)
            {
                // Exact, case-sensitive match; the first vendor with that ID wins, and null means
                // no match.
                if (v.VendorID == vendorID)
                    return v;
            }

            return null;
        }

        public DataSet DbGetAllVendors()
        {
            // Without a context connection string, the adapter keeps its own default connection.
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmServerContext != null)
                if (!string.IsNullOrEmpty(this.qlmServerContext.ConnectionString))
                    adapter.Connection.ConnectionString = this.qlmServerContext.ConnectionString;

            CalneLio.VendorsDS.VendorsDataTable vendors = adapter.GetData();

            // An empty table returns null rather than an empty DataSet, so callers must check for
            // null.
            if (vendors.Rows.Count > 0)
            {
                vendors.CreateDataReader();

                DataRow[] vendorRows = new DataRow[vendors.Rows.Count];
                DataSet theDataSet = new System.Data.DataSet();
                int j = 0;

                foreach (DataRow r in vendors.Rows)
                {
                    vendorRows[j] = r;
                    j++;
                }

                // Merging the copied rows gives the new DataSet its own table holding those rows.
                theDataSet.Merge(vendorRows);

                return theDataSet;
            }
            else
            {
                return null;
            }
        }

        public bool ResetNumKeysIssues()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmServerContext != null)
                if (!string.IsNullOrEmpty(this.qlmServerContext.ConnectionString))
                    adapter.Connection.ConnectionString = this.qlmServerContext.ConnectionString;

            // True when the adapter command affects at least one row.
            return (adapter.InitializeNumKeysIssued() > 0) ? true : false;
        }

        public QlmVendor DbFindVendor(string VendorID)
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            QlmVendor theVendor = null;

            // The ID is trimmed and lower-cased before the query, so " ABC " is looked up as
            // "abc".
            VendorID = VendorID.Trim().ToLower();

            if (this.qlmServerContext != null)
                if (!string.IsNullOrEmpty(this.qlmServerContext.ConnectionString))
                    adapter.Connection.ConnectionString = this.qlmServerContext.ConnectionString;

            CalneLio.VendorsDS.VendorsDataTable vendors = new CalneLio.VendorsDS.VendorsDataTable();

            adapter.FillByVendorID(vendors, VendorID);

            if (vendors.Rows.Count > 0)
            {
                // Only the first matching row is used.
                CalneLio.VendorsDS.VendorsRow vendor = (CalneLio.VendorsDS.VendorsRow)vendors.Rows[0];

                theVendor = new QlmServerUtils.QlmVendor(this.qlmServerContext, vendor.VendorID, vendor.VendorName,
                                                        vendor.MaxEvalKeysPerComputerID, vendor.MaxPermKeysPerComputerID,
                                                        vendor.MaxTotalKeys, vendor.NumKeysIssued);
            }

            return theVendor;
        }

        public void DbDeleteAllVendors()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmServerContext != null)
                if (!string.IsNullOrEmpty(this.qlmServerContext.ConnectionString))
                    adapter.Connection.ConnectionString = this.qlmServerContext.ConnectionString;

            adapter.DeleteAllVendors();
        }

        public int DbGetNextVendorID()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmServerContext != null)
                if (!string.IsNullOrEmpty(this.qlmServerContext.ConnectionString))
                    adapter.Connection.ConnectionString = this.qlmServerContext.ConnectionString;

            // The last ID is parsed as an integer and increased by one, so "41" gives 42; an empty
            // string gives 0.
            string lastVendorID = adapter.GetLastVendorID();
            int nextID = 0;

            if (lastVendorID.Length > 0)
                return (Convert.ToInt32(lastVendorID) + 1);

            return nextID;
        }

        public void DbAddVendor(QlmVendor Vendor)
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            if (this.qlmServerContext != null)
                if (!string.IsNullOrEmpty(this.qlmServerContext.ConnectionString))
                    adapter.Connection.ConnectionString = this.qlmServerContext.ConnectionString;

            // ID and name are trimmed before insert; the issued-key count is stored as it stands.
            adapter.AddVendor(Vendor.VendorID.Trim(), Vendor.VendorName.Trim(), Vendor.MaxEvalKeysPerComputerID, Vendor.MaxPermKeysPerComputerID, Vendor.MaxTotalKeys, Vendor.NumKeysIssued);
        }

        public void TransferVendorsToDb()
        {
            // it takes whatever info is present in the xml and saves it to the database
            foreach (QlmVendor v in this.myVendorsList)
            {
                // Each in-memory vendor is inserted in list order.
                this.DbAddVendor(v);
            }
        }

        /// <summary>
        /// Checks the in-memory list, not a file, using the exact match of FindVendorByID.
        /// </summary>
        public bool VendorIDExistsInXml(string VendorID)
        {
            if (this.myVendorsList != null)
                return (FindVendorByID(VendorID) != null) ? true : false;

            return false;
        }

        public string GenerateVendorID()
        {
            int nextID = 1;
            string nextName = string.Empty;

            // Tries numbers from 1 upward and stops at the first formatted name not in use; if the
            // names for 1 and 2 exist, the one for 3 is returned.
            while (true)
            {
                nextName = string.Format(QlmServerUtilsResources.Res_DefaultVendorName, nextID);

                if (!VendorIDExistsInXml(nextName))
                    break;

                nextID++;
            }

            return nextName;
        }

        public void AddVendor(QlmVendor Vendor)
        {
            // No duplicate check; the same vendor or ID can be added twice.
            this.myVendorsList.Add(Vendor);
        }

        public void RemoveVendor(QlmVendor Vendor)
        {
            // Removes only the first equal entry from the list; the database is not touched.
            this.myVendorsList.Remove(Vendor);
        }

        public void DeleteVendor(QlmVendor Vendor)
        {
            // Same list removal as RemoveVendor.
            this.myVendorsList.Remove(Vendor);
        }

        public List<QlmVendor> Vendors
        {
            get
            {
                return this.myVendorsList;
            }
        }

        public bool LoadFromXmlContent(string xmlContent)
        {
            bool bProductsAreLoaded = false;

            try
            {
                // Empty content returns false before parsing; null content throws here, and the
                // catch logs it and returns false.
                if (xmlContent.Length == 0)
                    return false;

                XmlDocument doc = new XmlDocument();
                // With no resolver, the document does not fetch external resources while it loads.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);

                bProductsAreLoaded = LoadFromXmlDocument(doc);
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 25, ik.a(98215));
            }

            return bProductsAreLoaded;
        }

        public bool LoadFromXml(string filename)
        {
            bool bVendorsAreLoaded = false;

            try
            {
                // A missing file returns false without logging.
                if (!File.Exists(filename))
                    return false;

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);
                bVendorsAreLoaded = LoadFromXmlDocument(doc);

            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 30, ik.a(98284));
            }

            return bVendorsAreLoaded;
        }

        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool bVendorsAreLoaded = false;

            try
            {
                // The list is cleared first, so a failure part way through leaves it holding only
                // the vendors read before the failure.
                this.Vendors.Clear();

                // get all the vendors
                foreach (XmlNode node in doc.SelectNodes(ik.a(96311)))
                {
                    // A missing ID or name attribute throws here, and the outer catch ends the
                    // whole load with false.
                    string VendorID = node.Attributes[ik.a(91969)].Value;
                    string VendorName = node.Attributes[ik.a(90540)].Value;
                    long MaxEvalKeysPerComputerID = 2;
                    long MaxPermKeysPerComputerID = 2;
                    long MaxTotalKeys = 100;
                    long NumKeysIssued = 0;
                    bool Editable = true;

                    // get the key attributes

                    MaxEvalKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(node, ik.a(90763), 2);
                    MaxPermKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(node, ik.a(93907), 2);
                    MaxTotalKeys = IsUtils.IsXmlUtils.GetInt32Attribute(node, ik.a(92411), 100);
                    NumKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(node, ik.a(92428), 0);
                    Editable = IsUtils.IsXmlUtils.GetBoolAttribute(node, ik.a(92446), true);

                    // create the vendor
                    QlmVendor theVendor = new QlmVendor(this.qlmServerContext, VendorID, VendorName,
                                                            MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID,
                                                            MaxTotalKeys, NumKeysIssued);
                    // Editable is set after construction because the constructor does not take it.
                    theVendor.Editable = Editable;

                    try
                    {
                        // add it
                        this.Vendors.Add(theVendor);
                    }
                    catch (Exception ex)
                    {
                        IsApp.WriteException(ex, 45, ik.a(92432));
                    }
                }

                // After the file's vendors are read, a non-editable vendor with -1 for every limit
                // and count is added when FindVendor finds no vendor by the looked-up name.
                if (FindVendor(ik.a(92450)) == null)
                {
                    QlmVendor theVendor = new QlmVendor(this.qlmServerContext, ik.a(92730), ik.a(92730),
                                                        -1, -1, -1, -1);
                    theVendor.Editable = false;

                    this.Vendors.Add(theVendor);
                }

                bVendorsAreLoaded = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 35, ik.a(92432));
            }

            return bVendorsAreLoaded;
        }

        /// <summary>
        /// Writes one element per vendor with ID, name and the three limits; NumKeysIssued and
        /// Editable are not written, so a reload sets them to their defaults.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool b_bResult = false;
            XmlTextWriter xmlw = null;

            try
            {
                // The writer is closed in the finally block, whether or not a write throws.
                xmlw = new XmlTextWriter(filename, Encoding.UTF8);
                xmlw.Formatting = Formatting.Indented;
                xmlw.WriteProcessingInstruction(ik.a(79725), ik.a(77837));

                xmlw.WriteStartElement(ik.a(86633));

                foreach (QlmVendor theVendor in this.Vendors)
                {
                    xmlw.WriteStartElement(ik.a(78455));
                    xmlw.WriteAttributeString(ik.a(73732), theVendor.VendorID);
                    xmlw.WriteAttributeString(ik.a(81285), theVendor.VendorName);
                    xmlw.WriteAttributeString(ik.a(75218), theVendor.MaxEvalKeysPerComputerID.ToString());
                    xmlw.WriteAttributeString(ik.a(78446), theVendor.MaxPermKeysPerComputerID.ToString());
                    xmlw.WriteAttributeString(ik.a(78218), theVendor.MaxTotalKeys.ToString());
                    xmlw.WriteEndElement();
                }

                xmlw.WriteFullEndElement();

                xmlw.Close();

                // Set only after the writer closes, so any earlier failure returns false.
                b_bResult = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format(ik.a(73849), filename), 10, ik.a(77547));
            }
            finally
            {
                if (xmlw != null)
                    xmlw.Close();
            }

            return b_bResult;
        }

        /// <summary>
        /// Turns the data set XML in dataSet into the vendor element layout that
        /// LoadFromXmlDocument reads, using only the rows of the first table.
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            DataSet ds = null;
            bool b = false;
            XmlTextWriter xmlw = null;

            try
            {
                xmlw = new XmlTextWriter(filename, Encoding.UTF8);
                xmlw.Formatting = Formatting.Indented;
                xmlw.WriteProcessingInstruction(ik.a(77693), ik.a(77689));

                xmlw.WriteStartElement(ik.a(77654));

                // If this yields null or no tables, only the empty root element is written and the
                // method still returns true.
                ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);

                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            xmlw.WriteStartElement(ik.a(75846));
                            // ID and name are trimmed; the limit columns are written as stored.
                            xmlw.WriteAttributeString(ik.a(75935), GetValue(dr, ik.a(75930)).Trim());
                            xmlw.WriteAttributeString(ik.a(77810), GetValue(dr, ik.a(75827)).Trim());
                            xmlw.WriteAttributeString(ik.a(77720), GetValue(dr, ik.a(77759)));
                            xmlw.WriteAttributeString(ik.a(77764), GetValue(dr, ik.a(77805)));
                            xmlw.WriteAttributeString(ik.a(75841), GetValue(dr, ik.a(75914)));
                            xmlw.WriteEndElement();
                        }
                    }
                }

                xmlw.WriteFullEndElement();

                xmlw.Close();

                b = true;

            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format(ik.a(75923), filename), 40, ik.a(75956));
            }
            finally
            {
                if (xmlw != null)
                    xmlw.Close();
            }

            return b;
        }
        /// <summary>
        /// Returns an empty string when the column cannot be read, so a missing column writes an
        /// empty attribute instead of failing the whole save.
        /// </summary>
        private string GetValue(DataRow dr, string property)
        {
            try
            {
                return dr[property].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Trims the requested name and compares case-insensitively, so " acme " matches "ACME";
        /// the first match is returned, or null.
        /// </summary>
        public QlmVendor FindVendor(string VendorName)
        {
            VendorName = VendorName.Trim();

            foreach (QlmVendor item in this.Vendors)
            {
                if (string.Compare(VendorName, item.VendorName, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }

        private static string logMessage = ik.a(75997);
        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details) { }

        /// <summary>
        /// The event type is checked against loggingLevel as a bitmask: with 15 (binary 1111), a
        /// type with value 4 is logged and one with value 16 is skipped.
        /// </summary>
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int nType = (int)type;

                if ((loggingLevel & nType) != nType)
                    return;

                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter elta = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                elta.Connection.ConnectionString = sqlConnectionString;
                // Stored with the current UTC time and trimmed details; any failure is swallowed
                // so that logging never throws to the caller.
                elta.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
            }
            catch
            { }
        }
    }
}
