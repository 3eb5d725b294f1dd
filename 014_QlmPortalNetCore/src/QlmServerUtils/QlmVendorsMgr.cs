/*
 * Keeps an in-memory list of license vendors and mirrors it to a SQL Server Vendors table through
 * a generated table adapter. InitializeVendors downloads vendor data through the license, rewrites
 * it as a temporary Vendors/Vendor XML file, loads that file into the list and then deletes it.
 * Every load goes through LoadFromXmlDocument, which clears the list, rebuilds it and appends an
 * "Evaluation Version" vendor when none is present. Each database method builds its own adapter
 * and uses the context's connection string when one is set, otherwise the adapter's default. A
 * static LogEvent writes filtered events to an event log table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using System.Data.SqlTypes;
using QlmUtils;
using IsUtils;
using CalneLio;
using CalneLio.VendorsDSTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using ClosedXML.Excel;
using QlmLicenseLib;
using QlmServerHelper;

namespace QlmServerUtils
{
	public class QlmVendorsMgr
	{
		#region Variable and Property Declarations

		// Define private backings for properties
		private const string logSource = "QlmVendorsMgr";
		private bool _initialized = false;
		/// <summary>
		/// Supplies the connection string for every adapter and is handed to each QlmVendor built
		/// here; it may be null, in which case adapters keep their default connection.
		/// </summary>
		QlmContext _qlmContext = null;		

		public bool Initialized
		{
			get { return this._initialized; }
			set { this._initialized = value; }
		}

		/// <summary>
		/// Vendors returns this same list, so changes callers make through that property act
		/// directly on the manager's state.
		/// </summary>
		List<QlmVendor> _vendors = new List<QlmVendor>();

		#endregion

		#region Constructor and Initialization
		public QlmVendorsMgr(QlmContext qlmContext)
		{
			this._qlmContext = qlmContext;
		}

		/// <summary>
		/// Returns true only when the download produced non-empty content and loading it succeeded.
		/// response holds the download message, with any exception message appended after it.
		/// </summary>
		public bool InitializeVendors(QlmLicenseLib.QlmLicense license, String webServiceUrl, ref String response)
		{
			Boolean result = false;
			DateTime cachedVensorsFileDate = DateTime.Now;
			// The current tick count names the temporary file, so calls made at different moments
			// resolve to different paths under the user directory.
			long cachedVendorsFileTicks = cachedVensorsFileDate.Ticks;
			response = String.Empty;

			String cachedVendorsFilePath = IsPath.ConstructPath(cachedVendorsFileTicks.ToString(), IsXmlUtils.ManagerDataDir,
                IsXmlUtils.VendorDataDir);

			String cachedVendorsFileName = Path.Combine(IsApp.UserDir, cachedVendorsFilePath);
			String cachedVendorsFile = String.Empty;

			try
			{
                DateTime downloadedVendorsFileDate = DateTime.MinValue;
                // cachedVendorsFile receives downloaded content, not a path: SaveToXml parses it
                // as data set XML. When it is empty nothing is loaded and the result stays false.
                license.DownloadVendors(webServiceUrl, ref downloadedVendorsFileDate, ref cachedVendorsFile, out response);
                if (!String.IsNullOrEmpty(cachedVendorsFile))
    			{
	    			// Converts the downloaded data set rows into the attribute format that
	    			// LoadFromXmlDocument reads.
	    			SaveToXml(cachedVendorsFileName, cachedVendorsFile);
		    		result = LoadFromXml(cachedVendorsFileName);
			    }
			    
			} catch (Exception exc)
			{
				response += exc.Message;
				IsApp.WriteException(exc, @"QlmServer", 5, @"Cannot Download and Load license Vendors");
			} 
			finally 
			{
                // The temporary file is removed whether the load succeeded or failed; a failed
                // delete is ignored so the result still returns.
                if (File.Exists(cachedVendorsFileName))
                {
                    try
                    {
                        File.Delete(cachedVendorsFileName);
                    }
                    catch { } // don't care if this fails
				}
			}
			
			return result;
		}

		#endregion

        #region Find Vendor

        /// <summary>
        /// Uses exact, case-sensitive string equality on the in-memory list and returns the first
        /// match, or null; FindVendor matches by name ignoring case instead.
        /// </summary>
        public QlmVendor FindVendorByID(String vendorID)
		{
			foreach(QlmVendor v in _vendors)
			{
				if (v.VendorID == vendorID)
					return v;
			}

			// not found
			return null;
		}
		#endregion

		#region SQLServer Database Stuff

		#region Select, Delete 

		// select all Vendors record from Db
		public System.Data.DataSet DbGetAllVendors()
		{
			System.Data.DataSet dsVendors = null;
			System.Data.DataRow[] rows;
			int iRow;
            VendorsTableAdapter vendorsAdapter = new VendorsTableAdapter();

            // Without a context connection string the adapter keeps its built-in connection, so
            // these queries may then target a different database.
            if ((this._qlmContext != null && (!String.IsNullOrEmpty(this._qlmContext.ConnectionString))))
            {
                vendorsAdapter.Connection.ConnectionString = this._qlmContext.ConnectionString;
            }

            VendorsDS.VendorsDataTable vendorsData = vendorsAdapter.GetData();

            if (vendorsData.Rows.Count > 0)
			{
				vendorsData.CreateDataReader();

				dsVendors = new System.Data.DataSet();
				rows = new System.Data.DataRow[vendorsData.Rows.Count];

				iRow = 0;
				foreach (System.Data.DataRow row in vendorsData.Rows)
				{
					rows[iRow] = row;
					iRow++;
				}

				dsVendors.Merge(rows);
				return dsVendors;

			} else {
				return null;
			}
		}

        /// <summary>
        /// True when the adapter command affected at least one row, so an empty Vendors table also
        /// gives false.
        /// </summary>
        public Boolean ResetNumKeysIssues()
        {
            VendorsTableAdapter vendorsAdapter = new VendorsTableAdapter();

            if ((this._qlmContext != null && (!String.IsNullOrEmpty(this._qlmContext.ConnectionString))))
            {
                vendorsAdapter.Connection.ConnectionString = this._qlmContext.ConnectionString;
            }
            
            return (vendorsAdapter.InitializeNumKeysIssued() > 0); 
        }
        
		/// <summary>
		/// The ID is trimmed and lowercased before the query, unlike the case-sensitive in-memory
		/// lookup. Only the first matching row is used, null means no row, and a null ID throws at
		/// Trim.
		/// </summary>
		public QlmVendor DbFindVendor(String VendorID)
		{
			QlmVendor qlmVendor = null; // preset to failure	

			VendorID = VendorID.Trim().ToLower();
			VendorsTableAdapter vendorsAdapter = new VendorsTableAdapter();
			if ((this._qlmContext != null) && !String.IsNullOrEmpty(this._qlmContext.ConnectionString))
			{
                vendorsAdapter.Connection.ConnectionString = this._qlmContext.ConnectionString;
			}

			VendorsDS.VendorsDataTable vendorsDataTable = new VendorsDS.VendorsDataTable();
			vendorsAdapter.FillByVendorID(vendorsDataTable, VendorID);
			if (vendorsDataTable.Rows.Count > 0) 
			{
				VendorsDS.VendorsRow vendorRow = (VendorsDS.VendorsRow)vendorsDataTable.Rows[0];
				qlmVendor = new QlmVendor(this._qlmContext, vendorRow.VendorID, vendorRow.VendorName, vendorRow.MaxEvalKeysPerComputerID, 
					vendorRow.MaxPermKeysPerComputerID, vendorRow.MaxTotalKeys, vendorRow.NumKeysIssued);
			}
			return qlmVendor; 
		}

		// delete ALL vendors
		public void DbDeleteAllVendors()
		{
			VendorsTableAdapter vendorsAdapter = new VendorsTableAdapter();

			if ((this._qlmContext != null && (!String.IsNullOrEmpty(this._qlmContext.ConnectionString))))
			{
                vendorsAdapter.Connection.ConnectionString = this._qlmContext.ConnectionString;
			}

			vendorsAdapter.DeleteAllVendors();
		}

		#endregion

		// get the next number in the Vendors table
		public int DbGetNextVendorID()
		{
			String lastVendorID;

			VendorsTableAdapter vendorsAdapter = new VendorsTableAdapter();

			if ((this._qlmContext != null && (!String.IsNullOrEmpty(this._qlmContext.ConnectionString))))
			{
				vendorsAdapter.Connection.ConnectionString = this._qlmContext.ConnectionString;
			}

			lastVendorID = vendorsAdapter.GetLastVendorID();
			if (lastVendorID.Length > 0) 
			{
				return Convert.ToInt32(lastVendorID) + 1;
			} else {
				return 0;
			}
		}


		#region Insert
		public void DbAddVendor(QlmVendor Vendor)
		{
			VendorsTableAdapter vendorsAdapter = new VendorsTableAdapter();
            if ((this._qlmContext != null && (!String.IsNullOrEmpty(this._qlmContext.ConnectionString))))
            {
                vendorsAdapter.Connection.ConnectionString = this._qlmContext.ConnectionString;
            }

            // ID and name are trimmed before insert; a null ID or name throws here.
            vendorsAdapter.AddVendor(Vendor.VendorID.Trim(), Vendor.VendorName.Trim(), Vendor.MaxEvalKeysPerComputerID,
                                     Vendor.MaxPermKeysPerComputerID, Vendor.MaxTotalKeys, Vendor.NumKeysIssued);   
		}

		/// <summary>
		/// Inserts every in-memory vendor one at a time without removing existing rows first, so
		/// DbDeleteAllVendors must run beforehand to replace the table's contents.
		/// </summary>
		public void TransferVendorsToDb()
		{
			foreach(QlmVendor v in this.Vendors)
			{
				DbAddVendor(v);
			}
		}
		#endregion

		#endregion

		#region XML Stuff

		// Miscellaneous stuff
		public bool VendorIDExistsInXml(String VendorID)
		{
			// Checks only the in-memory list loaded from XML, with the same case-sensitive match
			// as FindVendorByID.
			if (this._vendors != null) 
			{
				return FindVendorByID(VendorID) != null;
			} else {
				return false;
			}
		}

		// try to create a unique new VendorID name
		public String GenerateVendorID()
		{
			// Formats the resource pattern with 1, 2, 3 and so on until the result is not a vendor
			// ID in the list. For example, if the IDs for 1 and 2 exist, the one for 3 is
			// returned. The "vendor1" initial value is always replaced on the first pass.
			int suffixNumber = 1;
			String proposedVendorID = "vendor1";

			do {
				proposedVendorID = String.Format(QlmServerUtilsResources.Res_DefaultVendorName, suffixNumber);
				if (!VendorIDExistsInXml(proposedVendorID))
				{
					break;
				}
				suffixNumber++;
			} while (true);
			return proposedVendorID;
		}
		
		// Add, Remove, Delete Vendor
		public void AddVendor(QlmVendor Vendor)
		{
			// No duplicate check is made, so two vendors with the same ID can coexist and
			// FindVendorByID returns the earlier one.
			_vendors.Add(Vendor);
		}

		public void RemoveVendor(QlmVendor Vendor)
		{
			_vendors.Remove(Vendor);
		}

		public void DeleteVendor(QlmVendor Vendor)
		{
			_vendors.Remove(Vendor);
		}

		public List<QlmVendor> Vendors
		{
			get { return _vendors; }
		}

        /// <summary>
        /// An empty string returns false and leaves the list untouched; a null string throws inside
        /// the try, is logged and gives false.
        /// </summary>
        public bool LoadFromXmlContent(String xmlContent)
        {
            Boolean result = false;
            try
            {
                if (xmlContent.Length == 0)
                    return false;

                // load XML
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities in the content are not fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                result = this.LoadFromXmlDocument(doc);
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, 3, @"Cannot Load license Vendors");
            }
            return result;
        }

		public bool LoadFromXml(String filename)
		{
			Boolean result = false;
			try 
			{
				// A missing file returns false and keeps the current list.
				if (!File.Exists(filename))
					return false;

				// load XML
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(filename);
				result = LoadFromXmlDocument(doc);
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, 5, @"Cannot Load license Vendors");
			}
			return result;
		}

		/// <summary>
		/// The list is cleared first, so an exception partway through leaves it partly filled and
		/// returns false. The root must be Vendors with Vendor children. A missing VendorID or
		/// VendorName attribute throws and aborts the whole load, while missing numeric or Editable
		/// attributes fall back to defaults.
		/// </summary>
		public bool LoadFromXmlDocument(XmlDocument doc)
		{
		    QlmVendor qlmVendor = null;
		    Boolean result = false;
			try 
			{
				// clear collection
				Vendors.Clear();

				// get Vendors list
				foreach (XmlNode xnVendor in doc.SelectNodes(@"Vendors/Vendor"))
				{
					String VendorID = xnVendor.Attributes[@"VendorID"].Value;
					String VendorName = xnVendor.Attributes[@"VendorName"].Value;
					long MaxEvalKeysPerComputerID = (Int32) 2;
					long NumKeysIssued = (Int32) 0;
					bool Editable = (Convert.ToInt32(@"1") == 1);

					// Defaults when absent: 2 eval and 2 permanent keys per computer ID, 40 total
					// keys, 0 keys issued and Editable true.
					MaxEvalKeysPerComputerID = IsXmlUtils.GetInt32Attribute(xnVendor, @"MaxEvalKeysPerComputerID", 2);
					long MaxPermKeysPerComputerID = IsXmlUtils.GetInt32Attribute(xnVendor, @"MaxPermKeysPerComputerID", 2);
					long MaxTotalKeys = IsXmlUtils.GetInt32Attribute(xnVendor, @"MaxTotalKeys", 40);
					NumKeysIssued = IsXmlUtils.GetInt32Attribute(xnVendor, @"NumKeysIssued", 0);
					Editable = IsXmlUtils.GetBoolAttribute(xnVendor, @"Editable", Convert.ToInt32(@"1") == 1);

					// add Vendor
					QlmVendor v = new QlmVendor(this._qlmContext, VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued);
					v.Editable = Editable;
					try 
					{
						// A failure adding one vendor is logged and the loop continues with the
						// next.
						Vendors.Add(v);
					} catch (Exception e) 
					{
						IsApp.WriteException(e, 2, @"Cannot add vendors to list");
					}
				}
				// add Trial Vendor
				if (FindVendor(@"Evaluation Version") == null)
				{
					qlmVendor = new QlmVendor(this._qlmContext, "Evaluation Version", "Evaluation Version", -1, -1, -1, -1);
					qlmVendor.Editable = false;
					Vendors.Add(qlmVendor);
				}
				result = true;
			} catch (Exception e) 
			{
				IsApp.WriteException(e, 7, @"Cannot add vendors to list");
			}
			return result;
		}

		// save XML
		public bool SaveToXml(String filename)
		{
			Boolean result = false;
			try 
			{
				// The writer creates the file, replacing any existing one.
				XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
				writer.WriteProcessingInstruction(@"xml", @"version='1.0' encoding='UTF-8'");
				writer.Formatting = Formatting.Indented;

				// Formatting with an empty string leaves the names as plain "Vendors" and
				// "Vendor".
				writer.WriteStartElement(String.Format(@"Vendors{0}", string.Empty));
				foreach (QlmVendor ThisVendor in Vendors)
				{
					writer.WriteStartElement(String.Format(@"Vendor{0}", string.Empty));
					writer.WriteAttributeString(@"VendorID", ThisVendor.VendorID);
					writer.WriteAttributeString(@"VendorName", ThisVendor.VendorName);
					writer.WriteAttributeString(@"MaxEvalKeysPerComputerID", ThisVendor.MaxEvalKeysPerComputerID.ToString());
					writer.WriteAttributeString(@"MaxPermKeysPerComputerID", ThisVendor.MaxPermKeysPerComputerID.ToString());
					writer.WriteAttributeString(@"MaxTotalKeys", ThisVendor.MaxTotalKeys.ToString());
					writer.WriteEndElement();
				}
				// Closes the root with an explicit end tag even when no vendor was written.
				writer.WriteFullEndElement();
				writer.Close();
				result = true;
			} catch (Exception exc)
			{
			    IsApp.WriteException(exc, String.Format(@"Vendor file {0}.", filename), 10, @"Cannot save license Vendors");
			}
			return result;
		}

        /// <summary>
        /// dataSet is data set XML text; each row of its first table becomes a Vendor element. If
        /// parsing yields null or no tables, an empty Vendors root is still written and true is
        /// returned. The output file is created before parsing, so a parse exception leaves a
        /// partial file and returns false.
        /// </summary>
        public bool SaveToXml(String filename, string dataSet)
        {
            Boolean result = false;
            DataSet vendorsDataSet = null;
            try
            {
                XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
                writer.WriteProcessingInstruction(@"xml", @"version='1.0' encoding='UTF-8'");
                writer.Formatting = Formatting.Indented;

                vendorsDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSet);    
                
                writer.WriteStartElement(@"Vendors");
                    
                if ((vendorsDataSet != null) && vendorsDataSet.Tables.Count > 0)
                {
                    foreach (DataRow drVendor in vendorsDataSet.Tables[0].Rows)
                    {
                        writer.WriteStartElement(String.Format(@"Vendor{0}", string.Empty));

                        writer.WriteAttributeString(@"VendorID", GetProperty(drVendor, @"VendorID"));
                        writer.WriteAttributeString(@"VendorName", GetProperty(drVendor, @"VendorName"));
                        // The per-computer limits are trimmed; ID, name and total keys are written
                        // as the row gives them.
                        writer.WriteAttributeString(@"MaxEvalKeysPerComputerID", GetProperty(drVendor, @"MaxEvalKeysPerComputerID").Trim());
                        writer.WriteAttributeString(@"MaxPermKeysPerComputerID", GetProperty(drVendor, @"MaxPermKeysPerComputerID").Trim());
                        writer.WriteAttributeString(@"MaxTotalKeys", GetProperty(drVendor, @"MaxTotalKeys"));

                        writer.WriteEndElement();
                    }
                }

                writer.WriteFullEndElement();
                writer.Close();
                result = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, String.Format(@"Vendor file {0}.", filename), 30, @"Cannot save license Vendors");
            }
            return result;
        }

        /// <summary>
        /// A missing column makes the indexer throw, which becomes an empty string, so absent
        /// fields turn into empty attributes instead of stopping the save.
        /// </summary>
        private String GetProperty(System.Data.DataRow dr, String property)
        {
            try
            {
                return dr[property].ToString();
            }
            catch
            {
                return String.Empty;
            }
        }
        #endregion

        #region Other Stuff

        // find a vendor by name, ignoring case
        public QlmVendor FindVendor(String VendorName)
		{
			// Only the argument is trimmed. Vendor names are compared as stored, ignoring case, so
			// " evaluation version " matches "Evaluation Version".
			VendorName = VendorName.Trim();
			foreach(QlmVendor v in Vendors)
			{
				if (String.Compare(VendorName, v.VendorName, true) == 0)
				{
					return v;
				}
			}
			return null;
		}
		
		#endregion 

        #region QLM Database Logging Stuff

        // logging properties
        private static string SqlConnectionString = null;
        /// <summary>
        /// Bit mask checked by the static LogEvent: an event passes only if every bit of its type's
        /// value is set here. With 0x03, a type of 4 gives 3 &amp; 4 = 0, which differs from 4, so
        /// it is skipped; 0xFF passes any type within the low eight bits.
        /// </summary>
        public static int loggingLevel = 0xFF;

        // Add an event to the Event Log based on event info
        public void LogEvent(String source, Int32 eventID, QlmApp.EventType type,
            String category, String user, String details)
        {

        }

        // Add an event to the Event Log based on event info
        public static void LogEvent(string sqlConnectionString, String source, Int32 eventID, QlmApp.EventType type,
            String category, String user, String details)
        {
            // Every exception, including a null details string or a failed connection, is
            // swallowed, so logging never fails its caller.
            try
            {
                int intType = (int)type;

                if ((loggingLevel & intType) != intType)
                    return;

                EventLogTableAdapter eventLog = new EventLogTableAdapter();
                eventLog.Connection.ConnectionString = sqlConnectionString;

                // The timestamp is stored in UTC and the type as a short; the connection string
                // comes from each call, not from the context.
                eventLog.AddEvent(source, eventID, (short)type, DateTime.Now.ToUniversalTime(),
                    category, user, details.Trim());
            }
            catch
            {
            }
        }
        #endregion 

    }
}
