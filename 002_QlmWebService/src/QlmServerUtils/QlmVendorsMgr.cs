/*
 * Keeps an in-memory list of vendor records and moves it between XML text, temporary XML files and
 * a vendors database table reached through a generated table adapter. InitializeVendors downloads
 * vendor data through the license object, rewrites it into a temporary file with SaveToXml, reads
 * that file back with LoadFromXml, then deletes the file. LoadFromXmlDocument replaces the whole
 * list and appends a non-editable placeholder vendor when no vendor has that name;
 * TransferVendorsToDb then inserts each list entry into the table. Each Db method builds a fresh
 * adapter and points it at the context's connection string when one is set. A static LogEvent
 * writes rows to an event table, filtered by a shared bit mask.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using QlmLicenseLib;
using System.IO;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// A collection of Vendors, including utilities to save and load Vendors from XML,
    /// add and remove Vendors, etc.
    /// </summary>

    public class QlmVendorsMgr        // Manager of a collection of Vendors
    {
        private const string szModuleName = "QlmVendorsMgr";
        /// <summary>
        /// The class never sets this flag itself; callers set and read it through Initialized.
        /// </summary>
        private bool bInitialized = false;
        /// <summary>
        /// May be null, in which case the Db methods keep the adapter's default connection; it is
        /// also handed to every QlmVendor built here.
        /// </summary>
        private QlmContext qlmContext = null;
        /// <summary>
        /// Holds vendors in load or add order; AddVendor does no duplicate check, so the lookups
        /// return the first match.
        /// </summary>
        private List<QlmVendor> vendors = new List<QlmVendor>();// Collection of Vendors

        public QlmVendorsMgr (QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        public bool Initialized
        {
            get { return bInitialized; }
            set { bInitialized = value; }
        }

        /// <summary>
        /// Returns true only when the download produced non-empty XML and loading it into the list
        /// succeeded; response is cleared first, then holds the download's message, with any
        /// exception message appended.
        /// </summary>
        public bool InitializeVendors(QlmLicense license, string webServiceUrl, ref string response)
        {
            string localFile;
            DateTime localLastWriteTime = DateTime.MinValue;
            string downloadedXmlFile;
            bool bConv = false;
            response = string.Empty;
            // The name is built from the current tick count, so calls made at different moments
            // write to different temporary files.
            localFile = IsUtils.IsPath.ConstructPath(DateTime.Now.Ticks.ToString(), "Temp", "VEN");
            string fileName = Path.Combine(IsUtils.IsApp.UserDir, localFile);
            try
            {
                localLastWriteTime = DateTime.MinValue;
                downloadedXmlFile = "";
                license.DownloadVendors(webServiceUrl, ref localLastWriteTime, ref downloadedXmlFile, out response);
                if (downloadedXmlFile != null &&  downloadedXmlFile.Length > 0)
                {
                    // The downloaded text is passed through SaveToXml(string, string), which
                    // rewrites it into the dataset/Vendor element shape that LoadFromXml reads.
                    SaveToXml(fileName, downloadedXmlFile);
                    bConv = LoadFromXml(fileName);
                }
            }
            catch (Exception ex)
            {
                response += ex.Message;
                IsUtils.IsApp.WriteException(ex, QlmServerUtilsResources.Res_DownloadVendorFile, 5, QlmServerUtilsResources.Res_VendorSource);
            }
            finally
            {
                // Runs whether loading succeeded or threw; a failed delete is ignored so it cannot
                // change the return value or replace the exception already logged.
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
            }
            return bConv;
        }

        /// <summary>
        /// Compares IDs with string equality, so the match is exact and case-sensitive; no trimming
        /// or upper-casing is done here, unlike DbFindVendor.
        /// </summary>
        public QlmVendor FindVendorByID(string vendorID)
        {
            foreach (QlmVendor vendor in vendors)
            {
                if (vendor.VendorID == vendorID)
                    return vendor;
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty DataSet when the table has no rows; otherwise the rows
        /// are merged into a new DataSet, which creates a table with the same name and columns.
        /// </summary>
        public DataSet DbGetAllVendors()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (qlmContext != null)
            {
                if (IsUtils.IsString.StringIsEmptyOrNull(qlmContext.ConnectionString).Equals(false))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            CalneLio.VendorsDS.VendorsDataTable ds = adapter.GetData();
            if (ds.Rows.Count > 0)
            {
                // Marks every row Unchanged so the merged copies carry that state instead of Added
                // or Modified.
                ds.AcceptChanges();
                DataSet dsRes = new DataSet();
                DataRow[] drs = new DataRow[ds.Rows.Count];
                int ii = 0;
                foreach (DataRow dr in ds.Rows)
                {
                    drs[ii] = dr;
                    ii++;
                }
                dsRes.Merge(drs);
                return dsRes;
            }
            else
                return null;
        }

        /// <summary>
        /// Reports true when the adapter's query says it affected at least one row, so an empty
        /// vendors table gives false.
        /// </summary>
        public bool ResetNumKeysIssues()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (qlmContext != null)
            {
                if (IsUtils.IsString.StringIsEmptyOrNull(qlmContext.ConnectionString).Equals(false))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            return adapter.InitializeNumKeysIssued() > 0;
        }


        public QlmVendor DbFindVendor(string VendorID)
        {
            QlmVendor vendor = null;
            // The lookup key is trimmed and upper-cased, so an argument of " abc " is searched as
            // "ABC".
            VendorID = IsUtils.IsString.StringTrim(VendorID).ToUpper();

            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (qlmContext != null)
            {
                if (IsUtils.IsString.StringIsEmptyOrNull(qlmContext.ConnectionString).Equals(false))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            CalneLio.VendorsDS.VendorsDataTable ds = new CalneLio.VendorsDS.VendorsDataTable();
            adapter.FillByVendorID(ds, VendorID);
            // When several rows come back, only the first is turned into a QlmVendor; with no rows
            // the result stays null.
            if (ds.Rows.Count > 0)
            {
                CalneLio.VendorsDS.VendorsRow row = (CalneLio.VendorsDS.VendorsRow)ds.Rows[0];
                vendor = new QlmVendor(qlmContext, row.VendorID, row.VendorName,
                                    row.MaxEvalKeysPerComputerID, row.MaxPermKeysPerComputerID,
                                    row.MaxTotalKeys, row.NumKeysIssued);
            }
            return vendor;
        }

        public void DbDeleteAllVendors()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (qlmContext != null)
            {
                if (IsUtils.IsString.StringIsEmptyOrNull(qlmContext.ConnectionString).Equals(false))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            adapter.DeleteAllVendors();
        }

        /// <summary>
        /// Returns the last stored ID parsed as a number plus one, for example "41" gives 42; an
        /// empty or null result from the query gives 0.
        /// </summary>
        public int DbGetNextVendorID()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (qlmContext != null)
            {
                if (IsUtils.IsString.StringIsEmptyOrNull(qlmContext.ConnectionString).Equals(false))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            string szMax = adapter.GetLastVendorID();
            if (IsUtils.IsString.StringIsEmptyOrNull(szMax) == false)
                return (IsUtils.IsNumeric.ToInt32(szMax) + 1);
            else
                return 0;
        }

        public void DbAddVendor(QlmVendor Vendor)
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (qlmContext != null)
            {
                if (IsUtils.IsString.StringIsEmptyOrNull(qlmContext.ConnectionString).Equals(false))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }
            // ID and name are trimmed before insert; the limits and counter are passed as the
            // vendor holds them.
            adapter.AddVendor(IsUtils.IsString.StringTrim(Vendor.VendorID),
                        IsUtils.IsString.StringTrim(Vendor.VendorName),
                        Vendor.MaxEvalKeysPerComputerID,
                        Vendor.MaxPermKeysPerComputerID,
                        Vendor.MaxTotalKeys,
                        Vendor.NumKeysIssued);
        }

        /// <summary>
        /// Inserts every list entry in order, including the placeholder when the list came from
        /// LoadFromXmlDocument; it does not check the table first, and an exception from one insert
        /// stops the rest.
        /// </summary>
        public void TransferVendorsToDb()
        {
            foreach (QlmVendor vendor in vendors)
            {
                DbAddVendor(vendor);
            }
        }

        /// <summary>
        /// Uses FindVendorByID, so the check is against the in-memory list only and is exact and
        /// case-sensitive.
        /// </summary>
        public bool VendorIDExistsInXml(string VendorID)
        {
            if (vendors != null)
                return (FindVendorByID(VendorID) != null);
            else
                return false;
        }

        /// <summary>
        /// Formats the resource pattern with 1, 2, 3 and so on, and returns the first result not
        /// already used as an ID in the list; for example, if the values for 1 and 2 are taken, the
        /// value for 3 is returned.
        /// </summary>
        public string GenerateVendorID()
        {
            int ii = 1;
            string szDateSuffix = string.Empty;
            while (true)
            {
                szDateSuffix = String.Format(QlmServerUtilsResources.Res_DefaultVendorName, ii);
                if (VendorIDExistsInXml(szDateSuffix) == false)
                    break;
                ii++;
            }
            return szDateSuffix;
        }

        /// <summary>
        /// Appends without checking for an existing ID or name.
        /// </summary>
        public void AddVendor(QlmVendor Vendor)
        {
            vendors.Add(Vendor);
            return;
        }
        /// <summary>
        /// Removes the first entry that List.Remove finds equal; if there is none, the list is
        /// unchanged.
        /// </summary>
        public void RemoveVendor(QlmVendor Vendor)
        {
            vendors.Remove(Vendor);
            return;
        }
        public void DeleteVendor(QlmVendor Vendor)
        {
            vendors.Remove(Vendor);
            return;
        }
        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers affect this manager
        /// and everything that later reads it.
        /// </summary>
        public List<QlmVendor> Vendors
        {
            get { return vendors; }
        }

        /// <summary>
        /// Null or empty content returns false without logging; parse errors are logged and also
        /// give false. A null XmlResolver stops the parser from fetching external DTDs or entities.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(xmlContent) == false)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlContent);
                    result = LoadFromXmlDocument(doc);
                }
                else
                    return false;
            }
            catch (Exception ex) { IsUtils.IsApp.WriteException(ex, 25, QlmServerUtilsResources.Res_ImportXml); }
            return result;
        }

        /// <summary>
        /// A missing file returns false without logging; read and parse errors are logged and give
        /// false.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            bool result = false;
            try
            {
                if (File.Exists(filename) == true)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(filename);
                    result = LoadFromXmlDocument(doc);
                }
                else
                    return false;
            }
            catch (Exception ex) { IsUtils.IsApp.WriteException(ex, 30, QlmServerUtilsResources.Res_ImportXml); }
            return result;
        }

        /// <summary>
        /// Clears the list before reading, so an exception partway through leaves only the vendors
        /// read so far. A document with no matching nodes still returns true, leaving just the
        /// placeholder.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            QlmVendor vd;
            bool result = false;
            try
            {
                Vendors.Clear();
                foreach (XmlNode note in doc.SelectNodes("//dataset/Vendor"))
                {
                    // A Vendor element lacking either attribute gives a null attribute, and the
                    // resulting exception ends the whole load through the outer catch.
                    string VendorID = note.Attributes["VendorID"].Value;
                    string VendorName = note.Attributes["VendorName"].Value;
                    long MaxEvalKeysPerComputerID = 2;
                    long MaxPermKeysPerComputerID = 2;
                    long MaxTotalKeys = 100;
                    long NumKeysIssued = 0;
                    bool bEditable = true;

                    // Attribute names start in lower case, matching what both SaveToXml overloads
                    // write; when an attribute is missing, the defaults 2, 2, 100, 0 and editable
                    // true apply.
                    MaxEvalKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(note, "maxEvalKeysPerComputerId", 2);
                    MaxPermKeysPerComputerID = IsUtils.IsXmlUtils.GetInt32Attribute(note, "maxPermKeysPerComputerId", 2);
                    MaxTotalKeys = IsUtils.IsXmlUtils.GetInt32Attribute(note, "maxTotalKeys", 100);
                    NumKeysIssued = IsUtils.IsXmlUtils.GetInt32Attribute(note, "numKeysIssued", 0);
                    bEditable = IsUtils.IsXmlUtils.GetBoolAttribute(note, "editable", true);

                    vd = new QlmVendor(qlmContext, VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued);
                    vd.Editable = bEditable;
                    try
                    {
                        Vendors.Add(vd);
                    }
                    catch (Exception ex) { IsUtils.IsApp.WriteException(ex, 45, QlmServerUtilsResources.Res_ImportXml); }
                }
                // The name check uses FindVendor, so a vendor named like the placeholder in any
                // case or with surrounding spaces prevents the addition; otherwise the placeholder
                // is appended last with -1 for every limit and counter.
                if (FindVendor(QlmServerUtilsResources.Res_VendorNameNone) == null)
                {
                    vd = new QlmVendor(qlmContext, QlmServerUtilsResources.Res_VendorNameNone, QlmServerUtilsResources.Res_VendorNameNone, -1L, -1L, -1L, -1L);
                    vd.Editable = false;
                    Vendors.Add(vd);
                }
                result = true;
            }
            catch (Exception ex) { IsUtils.IsApp.WriteException(ex, 35, QlmServerUtilsResources.Res_ImportXml); }
            return result;
        }

        /// <summary>
        /// Writes the list as a dataset element holding one Vendor element per entry, with the ID,
        /// name and three limits as attributes. Exceptions are logged and give false.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool result = false;
            try
            {
                XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                IsUtils.IsXmlUtils.WriteXmlSchemaTo(writer);
                // Header
                writer.WriteStartElement("dataset");
                // Rows
                foreach (QlmVendor vd in Vendors)
                {
                    writer.WriteStartElement("Vendor");

                    writer.WriteAttributeString("VendorID", vd.VendorID);

                    writer.WriteAttributeString("VendorName", vd.VendorName);

                    writer.WriteAttributeString("maxEvalKeysPerComputerId", vd.MaxEvalKeysPerComputerID.ToString());

                    writer.WriteAttributeString("maxPermKeysPerComputerId", vd.MaxPermKeysPerComputerID.ToString());

                    writer.WriteAttributeString("maxTotalKeys", vd.MaxTotalKeys.ToString());

                    writer.WriteEndElement();
                }
                // Footer
                writer.WriteEndDocument();
                // Closing flushes the buffered output and releases the file, which
                // InitializeVendors reads back straight after this call.
                writer.Close();
                result = true;
            }
            catch (Exception ex) { IsUtils.IsApp.WriteException(ex, String.Format(QlmServerUtilsResources.Res_TransferXML, filename), 10, QlmServerUtilsResources.Res_ExportXml); }
            return result;
        }

        /// <summary>
        /// Parses the string into a DataSet and copies only its first table, mapping columns to the
        /// attributes LoadFromXmlDocument reads. If parsing yields no tables, an empty dataset
        /// element is written and true is still returned.
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            DataSet ds = null;
            bool result = false;
            try
            {
                XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                IsUtils.IsXmlUtils.WriteXmlSchemaTo(writer);
                // Header
                writer.WriteStartElement("dataset");

                if (ds == null)
                    ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // Rows
                        writer.WriteStartElement("Vendor");

                        // ID and name are trimmed; numeric columns are written as their text form,
                        // and a missing column gives an empty attribute.
                        writer.WriteAttributeString("VendorID", IsUtils.IsString.StringTrim(GetXmlValue(row, "VendorID")));

                        writer.WriteAttributeString("VendorName", IsUtils.IsString.StringTrim(GetXmlValue(row, "VendorName")));

                        writer.WriteAttributeString("maxEvalKeysPerComputerId", GetXmlValue(row, "MaxEvalKeysPerComputerID"));

                        writer.WriteAttributeString("maxPermKeysPerComputerId", GetXmlValue(row, "MaxPermKeysPerComputerID"));

                        writer.WriteAttributeString("maxTotalKeys", GetXmlValue(row, "MaxTotalKeys"));

                        writer.WriteEndElement();
                    }
                }
                // Footer
                writer.WriteEndDocument();
                writer.Close();
                result = true;
            }
            catch (Exception ex) { IsUtils.IsApp.WriteException(ex, String.Format(QlmServerUtilsResources.Res_TransferXML, filename), 40, QlmServerUtilsResources.Res_ExportXml); }
            return result;
        }

        /// <summary>
        /// Any failure reading the column, such as the ArgumentException a DataRow throws for an
        /// unknown column name, yields an empty string.
        /// </summary>
        private string GetXmlValue(DataRow dr, string property)
        {
            try
            {
                return IsUtils.IsString.ToString(dr[property]);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Trims only the argument, not the stored names, and returns the first vendor for which
        /// CompareStrings returns 0 with its flag set to true; no match gives null.
        /// </summary>
        public QlmVendor FindVendor(string VendorName)
        {
            VendorName = IsUtils.IsString.StringTrim(VendorName);
            foreach (QlmVendor vendor in Vendors)
            {
                if (IsUtils.IsString.CompareStrings(VendorName, vendor.VendorName, true) == 0)
                    return vendor;
            }
            return null;
        }

        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
        }

        /// <summary>
        /// Writes only when every bit of the type's numeric value is also set in loggingLevel: with
        /// the default 15 (binary 1111), the values 1, 2, 4 and 8 and their combinations pass,
        /// while 16 is dropped. The connection string is applied as given, the time is local, and
        /// every exception is swallowed, so logging never throws to the caller.
        /// </summary>
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int nnType = (int)type;
                if ((loggingLevel & nnType) != nnType)
                {
                    return;
                }

                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                adapter.Connection.ConnectionString = sqlConnectionString;

                adapter.AddEvent(
                      source,
                      eventID,
                      (short)type,
                      DateTime.Now,
                      category,
                      user,
                      IsUtils.IsString.StringTrim(details));
            }
            catch
            {
            }
        }

        private static string m_szSqlConnectionString = QlmServerUtilsResources.Res_VendorSource;

        /// <summary>
        /// Shared by all callers of the static LogEvent, so changing it changes filtering
        /// everywhere in the process.
        /// </summary>
        public static int loggingLevel = 15;
    }
}
