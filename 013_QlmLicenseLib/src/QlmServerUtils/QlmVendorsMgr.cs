/*
 * Keeps an in-memory list of vendors and moves it between XML files or strings, a remote vendor
 * list and the Vendors database table. InitializeVendors fetches the list through
 * QlmServerUtilsPrivate and rewrites that payload into a temporary file with one Vendor element
 * per row. It then reloads the list from that file through LoadFromXml and LoadFromXmlDocument,
 * which rebuild the list and add an "Unassigned" vendor when none exists. The Db methods each
 * create their own VendorsTableAdapter and use the context's connection string when one is set.
 * The static LogEvent writes to the EventLog table, filtered by the loggingLevel bitmask.
 */
using System;
using System.Collections.Generic;

using System.Data;

using QlmServerHelper;

using System.Xml;
using CalneLio;
using CalneLio.VendorsDSTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using QlmLicenseLib;
using QlmApp;

namespace QlmServerUtils
{
    public class QlmVendorsMgr
    {
        /// <summary>
        /// Used in this class only as a constant.
        /// </summary>
        private const String className = "QlmVendorsMgr";

        /// <summary>
        /// Only the Initialized property reads or writes this flag; no load or database method in
        /// this class changes it.
        /// </summary>
        private bool initialized = false;


        /// <summary>
        /// Supplies the SQL connection string for every Db method and is passed to each QlmVendor
        /// this class creates. It may be null, and then the adapters keep their default connection.
        /// </summary>
        private QlmContext context;

        /// <summary>
        /// The working list that the XML load and save, find, generate-ID and transfer methods
        /// share. Loading from XML clears and refills it.
        /// </summary>
        private List<QlmVendor> vendors = new List<QlmVendor>();

        public QlmVendorsMgr(QlmContext qlmContext)
        {
            context = qlmContext;
        }

        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        /// <summary>
        /// Returns true only when the fetched content was non-empty and reloading it succeeded. On
        /// any exception the details are appended to response, the exception is logged and the
        /// result is false; the previous list may already have been cleared by then.
        /// </summary>
        public bool InitializeVendors(QlmLicense license,
        String webServiceUrl, ref String response)
        {
            String fileUrl;
            DateTime GeneratedOn;

            bool success = false;

            response = String.Empty;
            GeneratedOn = DateTime.Now;

            // Using the current tick count in the name gives each call its own temporary file
            // inside the user directory.
            fileUrl = String.Concat(GeneratedOn.Ticks.ToString(), "Vendors", ".dat");
            fileUrl = System.IO.Path.Combine(IsUtils.IsApp.UserDir, fileUrl);

            try
            {
                DateTime lastGeneratedOn = DateTime.MinValue;

                String fileContent = String.Empty;
                
                // Fills lastGeneratedOn, fileContent and response by reference. Only fileContent
                // is used here, and when it is empty the method returns false without touching the
                // vendor list.
                QlmServerUtilsPrivate.sdpLoadVendorList(license, webServiceUrl,
                    ref lastGeneratedOn, ref fileContent, ref response);
 
                if (fileContent.Length > 0)
                {
                    // The two-argument SaveToXml turns the payload into a file with a Vendors root
                    // and one Vendor element per row. LoadFromXml then reads that file, so the
                    // list is rebuilt from this normalized form.
                    SaveToXml(fileUrl, fileContent);

                    success = LoadFromXml(fileUrl);
                }
            }
            catch (Exception ex)
            {
                response = StringUtils.Concatenate(response, Lex.GetExceptionDetails(ex));
                WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                    "Application Version: " + QlmUtils.AppVersionStr,
                    "Module: " + "ServerUtils",
                    "Namespace: " + "QlmServerUtils",
                    "Function: " + "InitializeVendors")
                    );
            }
            finally
            {
                // The temporary file is removed whether or not loading succeeded. A failed delete
                // is ignored so it cannot replace the method's result or the response text.
                if (System.IO.File.Exists(fileUrl))
                {
                    try
                    {
                        System.IO.File.Delete(fileUrl);
                    }
                    catch (System.Exception  )
                    {
                    }
                }

            }

            return success;
        }

        /// <summary>
        /// Linear search using exact, case-sensitive string equality on VendorID. It returns the
        /// first match, or null when there is none.
        /// </summary>
        public QlmVendor FindVendorByID(String vendorID)
        {
            foreach (QlmVendor vendor in vendors)
            {
                if (vendor.VendorID == vendorID)
                {
                    return vendor;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies every row of the Vendors table into an array and hands it to sblc to build the
        /// returned DataSet. It returns null, not an empty DataSet, when the table has no rows.
        /// </summary>
        public System.Data.DataSet DbGetAllVendors()
        {
            DataSet ds;
            DataRow[] rows;

            VendorsTableAdapter tableAdapter = new VendorsTableAdapter();
            // This connection override appears in every Db method: it applies only when a context
            // exists and its connection string is not blank after trimming.
            if (context != null)
            {
                if (context.SqlConnectionString.Trim() != String.Empty)
                {
                    dLib.SetSqlConnectionString(tableAdapter.Connection, context.SqlConnectionString);
                }
            }
            CalneLio.VendorsDS.VendorsDataTable vendorsTable = tableAdapter.GetData();
            if (vendorsTable.Rows.Count > 0)
            {
                int i = 0;

                rows = new DataRow[vendorsTable.Rows.Count];
                foreach (DataRow dr in vendorsTable.Rows)
                {
                    rows[i] = dr; i++;
                }
                ds = sblc.CreateDataSet();
                sblc.AddRows(ds, rows);

                return ds;
            }
            else
                return null;
        }


        public bool ResetNumKeysIssues()
        {
        
            VendorsTableAdapter tableAdapter = new VendorsTableAdapter();
            if (context != null)
            {
                if( context.SqlConnectionString.Trim() != String.Empty )
                {
                    dLib.SetSqlConnectionString( tableAdapter.Connection, context.SqlConnectionString);
                }
            }
            // True when the adapter reports at least one affected row, so an empty table gives
            // false.
            return ( tableAdapter.ResetNoKeysIssued() > 0 );
        }

        public QlmVendor DbFindVendor(String VendorID)
        {

            VendorsTableAdapter tableAdapter = new VendorsTableAdapter();
            if (context != null)
            {
                if (context.SqlConnectionString.Trim() != String.Empty)
                {
                    dLib.SetSqlConnectionString(tableAdapter.Connection, context.SqlConnectionString);
                }
            }

            CalneLio.VendorsDS.VendorsDataTable vendorsTable =
                new CalneLio.VendorsDS.VendorsDataTable();
            // The ID is trimmed and upper-cased before the query, unlike FindVendorByID, which
            // compares the in-memory IDs exactly.
            tableAdapter.FillByVendorID(vendorsTable, VendorID.Trim().ToUpper() );

            // Only the first matching row is turned into a QlmVendor; any others are ignored.
            if (vendorsTable.Rows.Count > 0)
            {
                CalneLio.VendorsDS.VendorsRow row =
                    (CalneLio.VendorsDS.VendorsRow)(vendorsTable.Rows[0]);

                return new QlmVendor(context,
                    row.VendorID,
                    row.VendorName,
                    row.NoKeysIssued,
                    row.NoKeysIssuedPrinted,
                    row.PercentageCommission,
                    row.CommissionPurchaseValue);


            }
            return null;
        }

        public void DbDeleteAllVendors()
        {
        
            VendorsTableAdapter tableAdapter = new VendorsTableAdapter();
            if (context != null)
            {
                if (context.SqlConnectionString.Trim() != String.Empty)
                {
                    dLib.SetSqlConnectionString(tableAdapter.Connection, context.SqlConnectionString);
                }
            }

            tableAdapter.Delete_All_Vendors();

        }

        /// <summary>
        /// Returns one more than the last stored ID as parsed by Conversion.StrToInt, so "41" gives
        /// 42. An empty result gives 0.
        /// </summary>
        public int DbGetNextVendorID()
        {
            VendorsTableAdapter tableAdapter = new VendorsTableAdapter();
            if (context != null)
            {
                if (context.SqlConnectionString.Trim() != String.Empty)
                {
                    dLib.SetSqlConnectionString(tableAdapter.Connection, context.SqlConnectionString);
                }
            }

            String value = tableAdapter.Get_Last_VendorID();
            if (value.Length > 0)
                return Conversion.StrToInt(value) + 1;
            else
                return 0;
        }

        public void DbAddVendor(QlmVendor Vendor)
        {
            VendorsTableAdapter tableAdapter = new VendorsTableAdapter();
            if (context != null)
            {
                if (context.SqlConnectionString.Trim() != String.Empty)
                {
                    dLib.SetSqlConnectionString(tableAdapter.Connection, context.SqlConnectionString);
                }
            }

            // The ID and name are trimmed before the insert; the numeric fields are stored
            // unchanged.
            tableAdapter.Insert_Into_Vendors(
                        StringUtils.Trim(Vendor.VendorID),
                        StringUtils.Trim(Vendor.VendorName),
                        Vendor.NoKeysIssued,
                        Vendor.NoKeysIssuedPrinted,
                        Vendor.PercentageCommission,
                        Vendor.CommissionPurchaseValue
                        );

        }

        /// <summary>
        /// Inserts every vendor in the list, including the "Unassigned" entry that
        /// LoadFromXmlDocument adds. Nothing here checks for rows already in the table.
        /// </summary>
        public void TransferVendorsToDb()
        {
            foreach (QlmVendor vendor in vendors)
            {
                DbAddVendor(vendor);
            }
        }

    
        /// <summary>
        /// Checks the in-memory list, which is filled from XML, not the database.
        /// </summary>
        public bool VendorIDExistsInXml(String VendorID)
        {
            return (vendors != null && FindVendorByID(VendorID) != null);
        }

        /// <summary>
        /// Tries 1, 2, 3 and upward and returns the hex form of the first number that no vendor in
        /// the list already uses as its VendorID. For example, if the hex forms of 1 and 2 are
        /// taken, the result is the hex form of 3.
        /// </summary>
        public String GenerateVendorID()
        {
            Int32 uniqueKeyStartNo = 1;
            String vendorID = "";

            while (true)
            {
                vendorID = StringUtils.Int32ToHex(uniqueKeyStartNo);
                if ( VendorIDExistsInXml( vendorID ) )
                {
                    uniqueKeyStartNo++;
                }
                else
                    break;
            }
    
            return vendorID;
        }

        public void AddVendor(QlmVendor Vendor)
        {
            // Adds without checking for duplicates, so the same ID or name can appear twice.
            vendors.Add(Vendor);
        }

        public void RemoveVendor(QlmVendor Vendor)
        {
            // List.Remove removes only the first equal entry and does nothing when the vendor is
            // absent.
            vendors.Remove(Vendor);
        }

        public void DeleteVendor(QlmVendor Vendor)
        {
            // Behaves the same as RemoveVendor: it affects only the in-memory list, not the
            // database.
            vendors.Remove(Vendor);

        }

        public List<QlmVendor> Vendors
        {
            // Returns the live list, so changes made by callers change this manager's state.
            get { return vendors; }
        }

        /// <summary>
        /// Empty content returns false and leaves the current list as it is. A parse failure is
        /// logged and also returns false.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool success = false;
            try
            {
                if( xmlContent.Length > 0  )
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver stops the XML parser from fetching external DTDs or
                    // entities.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlContent);
                    success = LoadFromXmlDocument(doc);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {

                WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                    "Application Version: " + QlmUtils.AppVersionStr,
                    "Module: " + "ServerUtils",
                    "Namespace: " + "QlmServerUtils",
                    "Function: " + "LoadFromXmlContent")
                    );

            }
            return success;
        }

        /// <summary>
        /// A missing file returns false before any parsing, so the current list is kept.
        /// </summary>
        public bool LoadFromXml(String filename)
        {
   
            bool success = false;
            try
            {
                if (FileSys.FileExists(filename) == false)
                    return false;

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);

                success = LoadFromXmlDocument( doc );
            }
            catch (Exception ex)
            {
                WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                    "Application Version: " + QlmUtils.AppVersionStr,
                    "Module: " + "ServerUtils",
                    "Namespace: " + "QlmServerUtils",
                    "Function: " + "LoadFromXml")
                    );

            }
            return success;
        }


        /// <summary>
        /// Clears the list first, then adds one vendor per Vendor element anywhere in the document.
        /// If a Vendor element lacks its VendorID or VendorName attribute, the outer catch ends the
        /// load with false. Vendors added before that point stay in the list, and no "Unassigned"
        /// entry is added.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool success = false;
            try
            {
                Vendors.Clear();

                XmlNodeList nodeList = doc.GetElementsByTagName("Vendor");
                foreach (XmlNode node in nodeList)
                {
                    String VendorID = node.Attributes["VendorID"].Value;
                    String VendorName = node.Attributes["VendorName"].Value;


                    // These starting values are replaced by the fApp reads below. The values
                    // passed to fApp differ per field: 2, 2, 100, 0 and true.
                    long NoKeysIssued = 2L;
                    Boolean CommissionEnabled = true;

                    long NoKeysIssuedPrinted = 0L;
                    long PercentageCommission = 0L;
                    long CommissionPurchaseValue = 0L;

                    NoKeysIssued = fApp.GetValueAsLongEx(node,
                        "NoKeysIssued", 2);

                    NoKeysIssuedPrinted = fApp.GetValueAsLongEx(node,
                        "NoKeysIssuedPrinted", 2);


                    PercentageCommission = fApp.GetValueAsLongEx(node,
                        "PercentageCommission", 100);

                    CommissionPurchaseValue = fApp.GetValueAsLongEx(node,
                        "CommissionPurchaseValue", 0);


                    CommissionEnabled = fApp.GetValueAsBoolEx(node,
                        "CommissionEnabled", true);

                    QlmVendor aVendor = new QlmVendor(context,
                        VendorID, VendorName, NoKeysIssued, 
                        NoKeysIssuedPrinted, PercentageCommission, CommissionPurchaseValue);

                    aVendor.CommissionEnabled = CommissionEnabled;

                    // A failure while adding one vendor is logged and the loop goes on to the next
                    // element.
                    try
                    {
                        AddVendor(aVendor);
                    }
                    catch (Exception ex)
                    {
                        WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                            "Application Version: " + QlmUtils.AppVersionStr,
                            "Module: " + "ServerUtils",
                            "Namespace: " + "QlmServerUtils",
                            "Function: " + "LoadFromXmlDocument")
                            );
 
                    }
                }

                // FindVendor compares names without regard to case, so an existing "unassigned"
                // entry also counts. Otherwise an "Unassigned" vendor is added, with -1 in every
                // numeric field and commission disabled, so every successful load ends with one
                // present.
                if ( FindVendor("Unassigned") == null )
                {
                    QlmVendor aVendor = new QlmVendor(context,
                        "Unassigned",
                        "Unassigned", -1, -1, -1, -1);

                    aVendor.CommissionEnabled = false;
                    AddVendor(aVendor);

                }
                success = true;

            }
            catch (Exception ex)
            {
                WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                    "Application Version: " + QlmUtils.AppVersionStr,
                    "Module: " + "ServerUtils",
                    "Namespace: " + "QlmServerUtils",
                    "Function: " + "LoadFromXmlDocument")
                    );
            }
            return success;

        }


        /// <summary>
        /// Overwrites the file with a Vendors root and one Vendor element per list entry. Only
        /// VendorID, VendorName, NoKeysIssued, NoKeysIssuedPrinted and PercentageCommission are
        /// written as attributes.
        /// </summary>
        public bool SaveToXml(String filename)
        {
            bool success = false;

            try
            {
                XmlTextWriter myXmlTextWriter =
                    new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                myXmlTextWriter.Formatting = Formatting.Indented;

                myXmlTextWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");

                myXmlTextWriter.WriteStartElement("Vendors");   // base node
                foreach (QlmVendor vendor in vendors)
                {
                    myXmlTextWriter.WriteStartElement("Vendor");

                    myXmlTextWriter.WriteAttributeString("VendorID", vendor.VendorID);
                    myXmlTextWriter.WriteAttributeString("VendorName", vendor.VendorName);
                    myXmlTextWriter.WriteAttributeString("NoKeysIssued", vendor.NoKeysIssued.ToString());
                    myXmlTextWriter.WriteAttributeString("NoKeysIssuedPrinted", vendor.NoKeysIssuedPrinted.ToString());
                    myXmlTextWriter.WriteAttributeString("PercentageCommission", vendor.PercentageCommission.ToString());

                    myXmlTextWriter.WriteEndElement();
                }

                // WriteEndDocument closes the Vendors element that is still open before the writer
                // is closed.
                myXmlTextWriter.WriteEndDocument();

                myXmlTextWriter.Close();

                success = true;
            }
            catch (Exception ex)
            {
                WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                    "Application Version: " + QlmUtils.AppVersionStr,
                    "Module: " + "ServerUtils",
                    "Namespace: " + "QlmServerUtils",
                    filename,
                    "Function: " + "SaveToXml")
                    );
            }
            return success;
        }

        /// <summary>
        /// Parses dataSet as an XML DataSet and writes a Vendor element for each row of its first
        /// table only. When the string gives no DataSet or no tables, an empty Vendors root is
        /// still written and the result is true.
        /// </summary>
        public bool SaveToXml(String filename, String dataSet)
        {

            bool success = false;

            try
            {
                XmlTextWriter myXmlTextWriter =
                    new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                myXmlTextWriter.Formatting = Formatting.Indented;

                myXmlTextWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");

                DataSet ds = null;

                myXmlTextWriter.WriteStartElement("Vendors");   // base node

                ds = StringUtils.BuildDataSetFromXmlString( dataSet);
               
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            myXmlTextWriter.WriteStartElement("Vendor");

                            // Only the ID and name are trimmed; the numeric fields are written as
                            // the text GetDataRowField returns.
                            myXmlTextWriter.WriteAttributeString("VendorID", StringUtils.Trim( GetDataRowField(dr, "VendorID")));
                            myXmlTextWriter.WriteAttributeString("VendorName", StringUtils.Trim(GetDataRowField(dr, "VendorName")));
                            myXmlTextWriter.WriteAttributeString("NoKeysIssued", GetDataRowField(dr, "NoKeysIssued"));
                            myXmlTextWriter.WriteAttributeString("NoKeysIssuedPrinted", GetDataRowField(dr, "NoKeysIssuedPrinted"));
                            myXmlTextWriter.WriteAttributeString("PercentageCommission", GetDataRowField(dr, "PercentageCommission"));


                            myXmlTextWriter.WriteEndElement();
                        }
                    }
                }

                myXmlTextWriter.WriteEndDocument();

                myXmlTextWriter.Close();

                success = true;
            }
            catch (Exception ex)
            {
                WinApp.EntryPoint.AddException(ex, StringUtils.ConcatenateWithSeparatorAndNewLine(
                    "Application Version: " + QlmUtils.AppVersionStr,
                    "Module: " + "ServerUtils",
                    "Namespace: " + "QlmServerUtils",
                    filename,
                    "Function: " + "SaveToXml")
                    );
            }
            return success;
        }
        
        /// <summary>
        /// Any failure, such as a column missing from the row, turns into an empty string, so a
        /// missing field becomes an empty attribute instead of stopping the save.
        /// </summary>
        private String GetDataRowField(DataRow row, String fieldName)
        {
            try
            {
                return StringUtils.ObjToString(row[fieldName]);
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Trims the requested name and compares it without regard to case, so " acme " matches
        /// "ACME". Stored names are not trimmed.
        /// </summary>
        public QlmVendor FindVendor(String VendorName)
        {
            VendorName = StringUtils.Trim(VendorName);
            foreach (QlmVendor vendor in Vendors)
            {
                if (String.Compare(VendorName, vendor.VendorName, true) == 0)
                {
                    return vendor;
                }
            }

            return null;
        }
 
        public void LogEvent(
            String source,
            Int32 eventID,
            EventType type,
            String category,
            String user,
            String details)
        { 
       
        }

        private static String sqlConnectionString = 
        "Data Source=PCS03532-SG-02;Initial Catalog=QlmLicenseServerData;Persist Security Info=True;User ID=sa;Password=windev";

        /// <summary>
        /// The event is stored only when every bit of the type's numeric value is also set in
        /// loggingLevel. With loggingLevel 15, a type with value 4 passes (15 &amp; 4 = 4), but one
        /// with value 16 is dropped (15 &amp; 16 = 0). Any failure while inserting is swallowed, so
        /// logging never throws to the caller.
        /// </summary>
        public static void LogEvent(
            String sqlConnectionString, 
            String source,
            Int32 eventID,
            EventType type,
            String category,
            String user,
            String details)
        {
            try
            {
                if ((QlmVendorsMgr.loggingLevel & Convert.ToInt32(type)) 
                    != Convert.ToInt32(type))
                {
                    return;
                }

                EventLogTableAdapter tableAdapter = new EventLogTableAdapter();
 
                // Unlike the Db methods, this always applies the connection string passed in,
                // without a blank check.
                dLib.SetSqlConnectionString(tableAdapter.Connection, sqlConnectionString);

 

                // The event type is stored as a 16-bit number, and the time is the local time of
                // the call.
                tableAdapter.Insert_New_Event(source,
                    eventID,
                    Convert.ToInt16((Int32)type),
                    DateTime.Now,
                    category,
                    user,
                    StringUtils.Trim(details));
            }
            catch 
            {

            }
        }


        /// <summary>
        /// A public static bitmask shared by all instances and checked on every static LogEvent
        /// call. The value 15 passes any type whose value uses only the low four bits.
        /// </summary>
        public static Int32 loggingLevel = 15;

    }
}
