/*
 * Keeps an in-memory list of vendors and mirrors it to and from XML files and a vendors database
 * table through typed table adapters. InitializeVendors fetches vendor data from a web service and
 * writes it to a temporary XML file with the two-argument SaveToXml. It then reloads that file
 * through LoadFromXml and LoadFromXmlDocument, which replace the list's contents. Each Db* method
 * builds a fresh adapter and points it at the context's connection string when one is set, and
 * TransferVendorsToDb inserts the in-memory vendors into the table. The static LogEvent writes an
 * event-log row only when every bit of the event type is set in the logging mask.
 */
using QlmAuthenticationLib;
using QlmLicenseLib;
using CalneLio;
using CalneLio.VendorsDSTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using QlmTwilio;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Linq;
using QlmAuthentication;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// Summary description for QlmVendorsMgr.
    /// </summary>
    public class QlmVendorsMgr
    {
        #region Events Log functions
        const string EVENTS_LOGGER_NAME = "QlmVendorsMgr";
  
		#region static data
		static string EVENTS_TEXT_FILE = "EventsLog.txt";
		/// <summary>
		/// Bit mask checked by the static LogEvent: a type passes only when all of its bits are set
		/// here. With 15, a type value of 4 gives 15 &amp; 4 = 4 and is logged, while 16 gives 15
		/// &amp; 16 = 0 and is dropped.
		/// </summary>
		public static int loggingLevel = 15;

		public void LogEvent(string source,  int eventID, QlmApp.EventType type, string category, string user, string details)
		{
		}

		public static void LogEvent(string sqlConnectionString, string source,  int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			// Any exception is swallowed, including one from a null details string at Trim, so
			// logging failures never reach the caller.
			try
			{
				if((loggingLevel & (int)type) == (int)type)
				{
					EventLogTableAdapter adapter = new EventLogTableAdapter();
					adapter.Connection.ConnectionString = sqlConnectionString;
					// The enum is cast to int and then to short to fit the event type column; the
					// time stored is UTC.
					adapter.Insert(source,eventID,(short)(int)type,DateTime.UtcNow,category,user,details.Trim());
				}
			}
			catch{}
		}
		#endregion
        #endregion

		#region init db & user domains
		/// <summary>
		/// This flag is only stored and returned by the property; nothing in this class sets or
		/// reads it itself.
		/// </summary>
		bool m_fInitialized = false;
		public bool Initialized
		{
			set
			{
				m_fInitialized = value;
			}
			get
			{
				return (m_fInitialized);
			}

		}
		/// <summary>
		/// Supplies the SQL connection string for every Db* method and is handed to each QlmVendor
		/// created here. When it is null, or its string is empty, adapters keep their default
		/// connection string.
		/// </summary>
		QlmServerHelper.QlmContext m_context = null;
		/// <summary>
		/// The in-memory vendor list that the XML loaders replace and the lookups scan; AddVendor
		/// does not check for duplicates.
		/// </summary>
		List<QlmVendor> m_vendors = new List<QlmVendor>();
		public QlmVendorsMgr(QlmServerHelper.QlmContext qlmContext)
		{
			m_context = qlmContext;
		}


        /// <summary>
        /// Retrieves the vendors list from the web service and loads it in memory.
        /// </summary>
        /// <returns></returns>
        public bool InitializeVendors(QlmLicense license, string webServiceUrl, ref string response)
        {
            bool retVal = false;

            response = string.Empty; // start fresh

            // The temporary file name comes from the current tick count, so a tick value of
            // 638000000000000000 gives "638000000000000000_UUT.xml" in the user directory.
            DateTime timeNow = DateTime.Now;
            long Uts_timeNow = timeNow.Ticks;
            string fileName = string.Concat(Uts_timeNow.ToString(), "_UUT", ".xml");
            string localFilePath = Path.Combine(IsUtils.IsApp.UserDir, fileName);
            string vendorsResps = string.Empty;

            try
            {
                DateTime vendorsUpdateDate = DateTime.MinValue;
                vendorsResps = string.Empty;

                // The vendor payload comes back in vendorsResps and status text in response; the
                // update date is not used afterwards.
                QlmVendorsService.GetVendors(license, webServiceUrl, out vendorsUpdateDate, out vendorsResps, out response);

                // An empty payload leaves the current list untouched and the method returns false.
                if (!string.IsNullOrEmpty(vendorsResps))
                {
                    // let's save the request to file
                    SaveToXml(localFilePath, vendorsResps);

                    // load the saved file in memory
                    retVal = this.LoadFromXml(localFilePath);
                }
            }
            catch (Exception x)
            {
                // The formatted error is appended to any text GetVendors already put in response
                // rather than replacing it.
                response = response + QlmStandardLib.QlmStandardLibMiscFunctions.FormatErrorMessage(x);
                QlmSTLib.CVelsaTo.LogEvent(x, "QlmVendorsMgr.InitializeVendors", 5, "Vendors Initialization");
            }
            finally
            {
                // The temporary file is removed whether loading succeeded or not; a failed delete
                // is ignored.
                if (File.Exists(localFilePath))
                  {
                     try { System.IO.File.Delete(localFilePath); }
                        catch { }
                  }
            }

            return retVal;
        }


        /// <summary>
        /// Linear scan using ordinal, case-sensitive string equality; the first match wins and null
        /// means no vendor has that ID.
        /// </summary>
        public QlmVendor FindVendorByID(string vendorID)
        {
            foreach (QlmVendor vendor in m_vendors)
            {
                if (vendor.VendorID == vendorID)
                    return vendor;
            }
            return null;
        }

        /// <summary>
        /// Retrieves all vendors from database
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet DbGetAllVendors()
        {
            // The rows are copied into a new DataSet through Merge. A query with no rows returns
            // null rather than an empty set, so callers must check for null.
            VendorsTableAdapter adapter = new VendorsTableAdapter();
            if (m_context != null)
            {
                if (!string.IsNullOrEmpty(m_context.sqlConnectionString))
                    adapter.Connection.ConnectionString = m_context.sqlConnectionString;
            }
            VendorsDS.VendorsDataTable dt = adapter.GetData();
            if (dt.Rows.Count > 0)
            {
                dt.Dispose();
                DataSet ds = new DataSet();
                DataRow[] drs = new DataRow[dt.Rows.Count];
                int n = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    drs[n] = dr;
                    n++;
                }
                ds.Merge(drs);
                return ds;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resets the number of key issues of the vendors in the database
        /// </summary>
        /// <returns>True if any vendor was updated</returns>
        public bool ResetNumKeysIssues()
        {
            VendorsTableAdapter adapter = new VendorsTableAdapter();
            if (m_context != null)
            {
                if (!string.IsNullOrEmpty(m_context.sqlConnectionString))
                    adapter.Connection.ConnectionString = m_context.sqlConnectionString;
            }
            // True when the adapter's reset statement affected at least one row.
            return adapter.ResetNumKeysIssues() > 0;
        }
        /// <summary>
        ///  Returns a vendor by ID
        /// </summary>
        /// <param name="VendorID"></param>
        /// <returns>QlmVendor</returns>
        public QlmVendor DbFindVendor(string VendorID)
        {
            QlmVendor vendor = null;
            VendorsTableAdapter adapter = new VendorsTableAdapter();
			// The ID is normalised before the query, so " ab1 " is looked up as "AB1"; a null ID
			// throws here.
			VendorID = VendorID.Trim().ToUpper();
            if (m_context != null)
            {
              if (!string.IsNullOrEmpty(m_context.sqlConnectionString))
                adapter.Connection.ConnectionString = m_context.sqlConnectionString;
            }
            VendorsDS.VendorsDataTable tbl = new VendorsDS.VendorsDataTable();
            adapter.FillByVendorID(tbl, VendorID);
            // Only the first matching row is used; when nothing matches, the method returns null.
            if (tbl.Rows.Count > 0)
            {
                VendorsDS.VendorsRow row = (VendorsDS.VendorsRow)tbl.Rows[0];
                vendor = new QlmVendor(m_context, row.Name, row.Email, row.MaxKeys, row.MaxAllowed, row.MaxWarning, row.MaxIssues);
            }
            return vendor;
        }
        /// <summary>
        /// Deletes all vendors from database
        /// </summary>
        public void DbDeleteAllVendors()
        {
            VendorsTableAdapter adapter = new VendorsTableAdapter();
            if (m_context != null)
            {
                if (!string.IsNullOrEmpty(m_context.sqlConnectionString))
                    adapter.Connection.ConnectionString = m_context.sqlConnectionString;
            }
            adapter.DeleteAllVendors();
        }

        public int DbGetNextVendorID()
        {
            VendorsTableAdapter adapter = new VendorsTableAdapter();
            if (m_context != null)
            {
                if (!string.IsNullOrEmpty(m_context.sqlConnectionString))
                    adapter.Connection.ConnectionString = m_context.sqlConnectionString;
            }

            // The scalar result is cast to string. "41" yields 42 and an empty string yields 0,
            // while a non-numeric value makes Convert.ToInt32 throw.
            string strMaxRecordID = (string)adapter.GetMaxRecordID();

            if (strMaxRecordID.Length > 0)
                return Convert.ToInt32(strMaxRecordID) + 1;
            else
                return 0;
        }

        /// <summary>
        /// Adds a new vendor to database
        /// </summary>
        public void DbAddVendor(QlmVendor Vendor)
        {
            VendorsTableAdapter adapter = new VendorsTableAdapter();
            if (m_context != null)
            {
                if (!string.IsNullOrEmpty(m_context.sqlConnectionString))
                    adapter.Connection.ConnectionString = m_context.sqlConnectionString;
            }
            // ID and email are trimmed before the insert, so a null value on either throws.
            adapter.AddNewVendor(Vendor.VendorID.Trim(), Vendor.Email.Trim(), Vendor.MaxKeys, Vendor.MaxAllowedNotServed, Vendor.MaxAllowedWarning, Vendor.MaxKeyIssues);
        }

        /// <summary>
        /// Transfers all vendors from memory to database
        /// </summary>
        public void TransferVendorsToDb()
        {
            // Vendors are inserted one at a time with no duplicate check. An exception from one
            // insert ends the loop and leaves the earlier rows already inserted.
            foreach (QlmVendor vendor in m_vendors)
            {
                DbAddVendor(vendor);
            }
        }

        /// <summary>
        /// Use this function to check if a VendorID exists in memory
        /// before adding a new vendor and avoid an exception thrown.
        /// </summary>
        public bool VendorIDExistsInXml(string VendorID)
        {
            if (m_vendors != null)
            {
                // The existence check goes through FindVendorByID, so it compares the given key
                // against vendor IDs.
                if (this.FindVendorByID(VendorID) != null)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a unique VendorID - as a string
        /// </summary>
        public string GenerateVendorID()
        {
            // Tries "1", "2", "3" and so on, returning the first value that no in-memory vendor
            // uses as its ID. With IDs "1", "2" and "4" present it returns "3". Only the list is
            // consulted, not the database.
            int i = 1;
            string key = "1";

            while (true)
            {
                key = System.Convert.ToString(i);
                if (!VendorIDExistsInXml(key))
                    break;
                i++;
            }
            return key;
        }
        /// <summary>
        /// Adds a new vendor to memory.
        /// </summary>
        public void AddVendor(QlmVendor Vendor)
        {
            // No uniqueness check here; GenerateVendorID or VendorIDExistsInXml can be used first
            // to pick an unused ID.
            m_vendors.Add(Vendor);
        }

        /// <summary>
        /// Removes a vendors from memory ONLY. Allow to add it back using AddVendor.
        /// </summary>
        public void RemoveVendor(QlmVendor Vendor)
        {
            // Removes only the first occurrence found by Equals; a vendor not in the list is a
            // no-op.
            m_vendors.Remove(Vendor);
        }
        /// <summary>
        /// Removes a vendors from memory ONLY. Does not save it in any file.
        /// </summary>
        public void DeleteVendor(QlmVendor Vendor)
        {
            // Same effect as RemoveVendor: the first occurrence is dropped from the list and
            // nothing is written anywhere.
            m_vendors.Remove(Vendor);
        }


        /// <summary>
        /// Returns vendors collecttion.
        /// </summary>
        public List<QlmVendor> Vendors
        {
            get
            {
                // Returns the live list itself, so changes made by callers alter this manager's
                // state directly.
                return m_vendors;
            }
        }

        /// <summary>
        /// The writers build the root "YVendorsQAroot" from these, containing a "Vendors" element.
        /// The loader's XPath "//Vendors/VENDOR" finds VENDOR elements under a Vendors element at
        /// any depth.
        /// </summary>
        const string QA_ROOT = "QAroot";
        const string VENDORS = "Vendors";
		#endregion

		#region read/write xml
		/// <summary>
		/// Loads vendors information from an xml content
		/// </summary>
		/// <returns>True for success</returns>
		public bool LoadFromXmlContent(string xmlContent)
        {
            bool retVal = false;
            try
            {
                // Null or empty content returns false without logging anything.
                if (!string.IsNullOrEmpty(xmlContent))
                {
                    XmlDocument doc = QlmStandardLib.QlmStandardLibMiscFunctions.GetNewXmlDocument();
                    // With no resolver, the document does not fetch external resources such as
                    // DTDs or external entities while parsing.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlContent);
                    retVal = LoadFromXmlDocument(doc);
                    return (retVal);
                }
            }
            catch (System.Exception x)
            {
                QlmSTLib.CVelsaTo.LogEvent(x, 25, "QlmVendorsMgr.LoadFromXmlContent");
            }
            return false;
        }

        /// <summary>
        /// Loads vendors information from an xmlfile with a specific format to memory collection.
        /// </summary>
        /// <returns>True for success</returns>
        public bool LoadFromXml(string filename)
        {
            bool retVal = false;
            try
            {
                // A missing file returns false without logging anything.
                if (File.Exists(filename))
                {
                    XmlDocument doc = QlmStandardLib.QlmStandardLibMiscFunctions.GetNewXmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(filename);
                    retVal = LoadFromXmlDocument(doc);
                    return (retVal);
                }
            }
            catch (System.Exception x)
            {
                QlmSTLib.CVelsaTo.LogEvent(x, 30, "QlmVendorsMgr.LoadFromXml");
            }
            return false;
        }

		/// <summary>
		/// Loads vendors information from an xmldocument with a specific format to memory collection.
		/// </summary>
		/// <returns>True for success</returns>
		public bool LoadFromXmlDocument(XmlDocument doc)
        {
            QlmVendor vendor = null;
            bool retVal = false;
            try
            {
                // The list is cleared before parsing, so a failure partway through leaves it
                // partly filled and the method returns false.
                Vendors.Clear();
                System.Xml.XmlNodeList elements;
                elements = doc.SelectNodes("//" + VENDORS + "/VENDOR");
                foreach (System.Xml.XmlNode element in elements)
                {
                    System.Xml.XmlAttributeCollection attributes = element.Attributes;

					// The name and email attributes are required. If either is missing,
					// GetNamedItem returns null and the outer catch aborts the whole load with
					// false.
					string vendrNmXmlVal = attributes.GetNamedItem("name").Value;
					string vendorEmailXmlVal = attributes.GetNamedItem("email").Value;
					// The numeric attributes are optional: a missing or non-numeric value keeps
					// the default, so maxkeys="abc" stays 2 and an absent maxwarning stays 100.
					long maxKeysVal = 2;			// default = 2
					long maxAllowedField = 2;		// default = 2
					long maxWarningField = 100;		// default = 100
					long qlmVersion = 0;      //QLM version from vendor
					
					bool isActivationAllowed = true;  // defalt value = true
					try
					{
						maxKeysVal = Convert.ToInt64(attributes.GetNamedItem("maxkeys").Value);
					}
					catch{}

                    try
                    {
                        maxAllowedField = Convert.ToInt64(attributes.GetNamedItem("maxallowed").Value);
                    }
					catch
					{
						maxAllowedField = 2;
					}
					
					try
					{
						maxWarningField = Convert.ToInt64(attributes.GetNamedItem("maxwarning").Value);
					}
					catch
					{
						maxWarningField = 100;
					}

					try
					{
						qlmVersion = Convert.ToInt64(attributes.GetNamedItem("qlmVersion").Value);
					}
					catch
					{
						qlmVersion = 0;
					}

					try
					{
						// Convert.ToBoolean accepts "true" or "False" in any case; "1", "yes" or a
						// missing attribute falls back to true.
						isActivationAllowed = Convert.ToBoolean(attributes.GetNamedItem("isActivationAllowed").Value);
					}
					catch
					{
						isActivationAllowed = true;
					}

					// The constructor receives name, email, the three limits and qlmVersion in
					// that order, the same order DbFindVendor passes row columns.
					vendor=new QlmVendor(m_context,vendrNmXmlVal, vendorEmailXmlVal,  maxKeysVal,       maxAllowedField,  maxWarningField, qlmVersion);
					vendor.IsActivationAllowed = isActivationAllowed;
					try
					{
						Vendors.Add(vendor);
					}
					catch(System.Exception x)
					{
						QlmSTLib.CVelsaTo.LogEvent(x, 45, "QlmVendorsMgr.LoadFromXmlDocument");
					}
                }
                // FindVendor matches on Email ignoring case, so this placeholder is added unless
                // some vendor's email equals "Default". It gets -1 in every numeric slot and
                // activation disabled.
                if (FindVendor("Default") == null)
                {
                    vendor = new QlmVendor(m_context,"Default", "Default",-1,-1,-1,-1);
                    vendor.IsActivationAllowed = false;
                    Vendors.Add(vendor);
                }
                retVal = true;
            }
            catch (System.Exception x)
            {
                QlmSTLib.CVelsaTo.LogEvent(x, 35, "QlmVendorsMgr.LoadFromXmlDocument");
            }
            return (retVal);
        }
        public bool SaveToXml(string filename)
        {
            bool retVal = false;
            try
            {
                // Writes the current list in the same element layout the loader reads. Closing the
                // writer ends the still-open root and Vendors elements. qlmVersion and
                // IsActivationAllowed are not written, so a reload gives them their defaults of 0
                // and true.
                XmlTextWriter docWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);	
                docWriter.Formatting = Formatting.Indented; 

                docWriter.WriteStartElement("", ("Y" + VENDORS + QA_ROOT), "");

                docWriter.WriteStartElement("", VENDORS, "");

                foreach (QlmVendor vendor in m_vendors)
                {
						docWriter.WriteStartElement(null,"VENDOR",null);
                        docWriter.WriteAttributeString(
                            "name", vendor.VendorID);
                        docWriter.WriteAttributeString(
                            "email", vendor.Email);
                        docWriter.WriteAttributeString(
                            "maxkeys", vendor.MaxKeys.ToString());
                        docWriter.WriteAttributeString(
                            "maxallowed", System.Convert.ToString(vendor.MaxAllowedNotServed));
                        docWriter.WriteAttributeString(
                            "maxwarning", System.Convert.ToString(vendor.MaxAllowedWarning));
                        docWriter.WriteEndElement();
                }
                docWriter.Flush();
                docWriter.Close();
                retVal = true;
            }
            catch (System.Exception x)
            {
                QlmSTLib.CVelsaTo.LogEvent(x, "QlmVendorsMgr.SaveToXml: " + filename, 10, "Vendors");
            }
            return (retVal);
        }

        public bool SaveToXml(string filename, string dataSet)
        {
            bool retVal = false;
            try
            {
                XmlTextWriter docWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                docWriter.Formatting = Formatting.Indented;

                docWriter.WriteStartElement("", ("Y" + VENDORS + QA_ROOT), "");

                docWriter.WriteStartElement("", VENDORS, "");

                // The string argument is read as XML content into the data set.
                DataSet ds = new DataSet();
                // The string is parsed as XML into tables. Only the first table's rows are
                // written, with the Name, Email, MaxKeys, MaxAllowed and MaxWarning columns mapped
                // to the attributes the loader reads.
                ds.ReadXml(new StringReader(dataSet));

                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            docWriter.WriteStartElement(null, "VENDOR", null);
                            // A missing column becomes an empty string through GetSafeString, so a
                            // row without Email still produces email="".
                            docWriter.WriteAttributeString("name", GetSafeString(row, "Name").Trim());
                            docWriter.WriteAttributeString("email", GetSafeString(row, "Email").Trim());
                            docWriter.WriteAttributeString("maxkeys", GetSafeString(row, "MaxKeys"));
                            docWriter.WriteAttributeString("maxallowed", GetSafeString(row, "MaxAllowed"));
                            docWriter.WriteAttributeString("maxwarning", GetSafeString(row, "MaxWarning"));
                            docWriter.WriteEndElement();
                        }
                    }
                }

                docWriter.Flush();
                docWriter.Close();
                retVal = true;
            }
            catch (System.Exception x)
            {
                QlmSTLib.CVelsaTo.LogEvent(x, "QlmVendorsMgr.SaveToXml(file,db): " + filename, 40, "Vendors");
            }
            return (retVal);
        }

        /// <summary>
        /// Convert.ToString turns a DBNull value into an empty string. A column name the row lacks
        /// throws, and that is caught to return empty as well.
        /// </summary>
        string GetSafeString(DataRow row, string id)
        {
            try
            {
                return Convert.ToString(row[id]);
            }
            catch
            {
                return string.Empty;
            }
        }

		#endregion

		/// <summary>
		/// Returns a vendor based on email (Case insensitive).
		/// </summary>
		public QlmVendor FindVendor(string VendorName)
        {
            // The key is trimmed before comparing, so a null key throws here.
            VendorName = VendorName.Trim();
            foreach (QlmVendor vendor in m_vendors)
            {
				// Matches against Email ignoring case, so a key of "default " matches a vendor
				// whose email is "Default".
				if (string.Compare(vendor.Email,VendorName,true)==0)
				return (vendor);
            }
            return null;
        }
    }
}
