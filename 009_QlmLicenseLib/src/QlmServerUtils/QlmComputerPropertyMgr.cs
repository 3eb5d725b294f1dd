/*
 * Keeps an in-memory BindingList of computer-ID permission entries, each tied to an activation
 * key, and moves that list between XML, DataSets and a database table reached through typed table
 * adapters. The loaders fill the list: the XML path clears it first, while the DataRow-based
 * loaders append to it. The savers write it as a computerProperties/computerProperty XML tree, and
 * TransferComputerPropertiesToDb pushes it back to the database, using each entry's Deleted flag
 * to decide when to remove a row. Every database call builds a new adapter and puts in the
 * context's connection string when one is set. IsComputerIDBlocked and IsComputerIDAssigned query
 * the database directly instead of the list, and events go to the database through LogEvent,
 * filtered by the shared static loggingLevel mask.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Data.OleDb;
using System.Xml;
using System.Data;
using System.IO;
using IsUtils;
using CalneLio;
using QlmContext = QlmServerHelper.QlmContext;

namespace QlmServerUtils
{
    /// <summary>
    /// Class to hold manage computer id properties
    /// </summary>
    public class QlmComputerPropertyMgr
    {
        /// <summary>
        /// Passed as the source tag to LogEvent and IsApp.WriteException, so log entries from this
        /// class can be told apart.
        /// </summary>
        private const string QlmComputerPropertyMgrTag = "QlmComputerPropertyMgr";
        #region Member Variables

        /// <summary>
        /// May be null. Each database method then keeps the adapter's own built-in connection
        /// string, because the override happens only for a non-null context with a non-empty
        /// ConnectionString. It is also handed to every QlmComputerProperty this manager creates.
        /// </summary>
        private QlmContext _qlmContext;
        /// <summary>
        /// Holds the live list that all loaders, savers, lookups and TransferComputerPropertiesToDb
        /// work on. ComputerProperties exposes the same instance, so outside edits change what gets
        /// saved.
        /// </summary>
        private BindingList<QlmComputerProperty> m_ComputerPropertyList = new BindingList<QlmComputerProperty>();
        /// <summary>
        /// Stays at DateTime.MinValue until a load succeeds. It is set to UtcNow by LoadFromDb,
        /// LoadFromDataSet and LoadFromXmlDocument, but never by the save methods or
        /// TransferComputerPropertiesToDb.
        /// </summary>
        private DateTime m_LastUpdate = DateTime.MinValue;

        #endregion

        #region Publics

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmComputerPropertyMgr(QlmContext qlmContext)
        {
            _qlmContext = qlmContext;
            // Must run before the list is handed out, so that bound views see the edit, add and
            // remove permissions from the start.
            Init();         //call internal initialization
        }

        /// <summary>
        /// Internal initialization
        /// </summary>
        private void Init()
        {
            m_ComputerPropertyList.AllowEdit = true;        // enable editing of items in the property list
            // With AllowNew on, a bound view that calls AddNew builds an item through
            // QlmComputerProperty's parameterless constructor, so that item has no context and
            // Undefined permissions until it is filled in.
            m_ComputerPropertyList.AllowNew = true;         // enable new additions to the property list
            m_ComputerPropertyList.AllowRemove = true;      // enable removing items from the property list
        }

        /// <summary>
        /// Get or set the time of the last update
        /// </summary>
        /// <value></value>
        public DateTime LastUpdate
        {
            get
            {
                // Returns UTC whenever it was set by one of this class's loaders; a value assigned
                // through the setter is stored as given.
                return m_LastUpdate;
            }
            set
            {
                m_LastUpdate = value;
            }
        }

        #region database

        /// <summary>
        /// Get all of the computerid properties from the database and 
        /// return a merged dataset of all the records
        /// </summary>
        /// <returns></returns>
        public DataSet DbGetAllComputerProperties()
        {
            // Each call gets a new adapter. The context only replaces its connection string when
            // one is set, so an empty context string falls back to the adapter's default.
            ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter cpAdapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (_qlmContext != null)
            {
                if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                {
                    cpAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                }
            }
            
            // Any database exception here is not caught and reaches the caller.
            ComputerPropertiesDs.ComputerPropertiesDataTable cpTable = cpAdapter.GetAllComputerProperties();

            if (cpTable.Rows.Count > 0)
            {
                IDataReader reader = cpTable.CreateDataReader();

                // The matching rows are copied into a new DataSet. The caller therefore gets a
                // separate set with a table shaped like the adapter's table, not the adapter's
                // table itself.
                DataSet returnSet = new DataSet();
                DataRow[] rows = new DataRow[cpTable.Rows.Count];

                int rowCount = 0;
                foreach (DataRow row in cpTable.Rows)
                {
                    rows[rowCount] = row;
                    rowCount += 1;
                }

                // Merging a DataRow array creates the table in the empty DataSet from the rows'
                // own table schema, then adds the rows.
                returnSet.Merge(rows);

                return returnSet;
            }
            else
            {
                // When no rows are found, the method writes an Information event with ID 80 and
                // then returns null, so callers must handle null rather than an empty DataSet.
                LogEvent(QlmComputerPropertyMgrTag, 80, QlmApp.EventType.Information, "DbGetAllComputerProperties", "", "No records found.");
            }
            return null;
        }

        /// <summary>
        /// Reaturn all computerid properties for a specific activationkey
        /// </summary>
        /// <param name="activationKey"></param>
        /// <returns></returns>
        public DataSet DbGetComputerProperties(string activationKey)
        {
            ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter cpAdapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (_qlmContext != null)
            {
                if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                {
                    cpAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                }
            }
            // Behaves like DbGetAllComputerProperties, but is filtered by the given activation
            // key. It logs event ID 90 and returns null when the key has no rows.
            ComputerPropertiesDs.ComputerPropertiesDataTable cpTable = cpAdapter.GetComputerPropertiesByActivationKey(activationKey);

            if (cpTable.Rows.Count > 0)
            {
                IDataReader reader = cpTable.CreateDataReader();

                DataSet returnSet = new DataSet();
                DataRow[] rows = new DataRow[cpTable.Rows.Count];

                int rowCount = 0;
                foreach (DataRow row in cpTable.Rows)
                {
                    rows[rowCount] = row;
                    rowCount += 1;
                }

                returnSet.Merge(rows);

                return returnSet;
            }
            else
            {
                LogEvent(QlmComputerPropertyMgrTag, 90, QlmApp.EventType.Information, "DbGetComputerProperties", "", "No records found.");
            }
            return null;
        }

        /// <summary>
        /// Transfer local computer properties to the Database
        /// </summary>
        public void TransferComputerPropertiesToDb()
        {
            // Pushes every in-memory entry to the database. A missing row is inserted (not one flagged
            // Deleted), an existing row flagged Deleted is removed, and any other gets its permissions and
            // a UTC timestamp updated.
            foreach (QlmComputerProperty cp in m_ComputerPropertyList)
            {
                // A new adapter is built for each list item. No exception is caught in the loop,
                // so a failure partway leaves earlier items already written and later ones
                // untouched.
                ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter cpAdapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        cpAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                // A zero result means no row exists for this key and computer ID pair. Any other
                // value means one does.
                if (cpAdapter.ComputerExists(cp.ActivationKey, cp.ComputerID) == 0)
                {
                    // DbAddComputerProperty builds its own adapter, so the insert uses the same
                    // connection-string rule as the rest of this class.
                    if (cp.Deleted == false) DbAddComputerProperty(cp);
                }
                else
                {
                    if (cp.Deleted)
                    {
                        // Only the database row is removed. The entry stays in the in-memory list
                        // with Deleted set, so the next transfer finds no row and skips it.
                        cpAdapter.DeleteComputer(cp.ActivationKey, cp.ComputerID);
                    }
                    else
                    {
                        cpAdapter.UpdateComputerProperty(cp.Permissions, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
                    }
                }
            }
        }

        /// <summary>
        /// Add a new computer id to the list
        /// </summary>
        /// <param name="cp"></param>
        public void DbAddComputerProperty(QlmComputerProperty cp)
        {
            // Callers that want to skip existing rows must check first, as
            // TransferComputerPropertiesToDb does through ComputerExists. This method always calls
            // AddComputer directly.
            ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (_qlmContext != null)
            {
                if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                {
                    adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                }
            }
            // The timestamp is DateTime.UtcNow at the moment of the call. Exceptions from the
            // insert are not caught.
            adapter.AddComputer(cp.ActivationKey, cp.ComputerID, cp.Permissions, DateTime.UtcNow);
        }

        /// <summary>
        /// Update the computer property in the database
        /// </summary>
        /// <param name="cp"></param>
        public void DbUpdateUserGroup(QlmComputerProperty cp)
        {
            // Unlike DbAddComputerProperty, errors here are written to the event log through
            // LogEvent with ID 85 instead of being thrown. A failed update is therefore silent to
            // the caller.
            try
            {
                ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                // The row is matched by activation key and computer ID. Only permissions and the
                // UTC timestamp are written.
                adapter.UpdateComputerProperty(cp.Permissions, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
            }
            catch (Exception ex)
            {
                // LogEvent swallows its own errors as well, so a failure with an unreachable
                // database leaves no trace.
                LogEvent(QlmComputerPropertyMgrTag, 85, QlmApp.EventType.Information, "QlmUserGroupMgr.DbUpdateUserGroup", "", ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Add a computer ability to the list
        /// </summary>
        /// <param name="computerProperty"></param>
        public void AddComputerProperty(QlmComputerProperty computerProperty)
        {
            // There is no duplicate check. Adding the same key and computer ID twice gives two
            // entries, and FindComputerProperty returns only the first.
            m_ComputerPropertyList.Add(computerProperty);
        }

        /// <summary>
        /// Delete a computer ability from the list
        /// </summary>
        /// <param name="computerProperty"></param>
        public void DeleteComputerProperty(QlmComputerProperty computerProperty)
        {
            // Remove matches by reference, because QlmComputerProperty does not override Equals.
            // Once an item is removed, TransferComputerPropertiesToDb never sees it and leaves its
            // database row in place; set Deleted instead to have the row removed.
            m_ComputerPropertyList.Remove(computerProperty);
        }

        /// <summary>
        /// get a refrence to the full list
        /// </summary>
        /// <value></value>
        public BindingList<QlmComputerProperty> ComputerProperties
        {
            get
            {
                // This is the live list, not a copy. Adding, removing or editing through it
                // changes what is saved and transferred.
                return m_ComputerPropertyList;
            }
        }

        /// <summary>
        /// Get a list of all the computerid that have not be Deleted
        /// </summary>
        /// <value></value>
        public BindingList<QlmComputerProperty> VisibleComputerProperties
        {
            get
            {
                // A new list is built on every read, holding the same item objects. Edits to items
                // show through, but adding to or removing from this list does not affect the
                // manager.
                BindingList<QlmComputerProperty> allVisibleProperties = new BindingList<QlmComputerProperty>();
                foreach (QlmComputerProperty prop in m_ComputerPropertyList)
                {
                    if (!prop.Deleted)
                    {
                        allVisibleProperties.Add(prop);
                    }
                }
                return allVisibleProperties;
            }
        }

        /// <summary>
        /// Load from xml contents
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool bSuccess = false;
            try
            {
                // A null xmlContent throws here. The exception is caught below, logged, and the
                // method returns false.
                if (xmlContent.Length == 0)
                    return false;               //no content

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the document are not
                // fetched while it is parsed.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(xmlContent);

                // Success depends entirely on LoadFromXmlDocument, which clears the current list
                // before reading.
                bSuccess = LoadFromXmlDocument(xmldoc);
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, 25, QlmComputerPropertyMgrTag);
            }
            return bSuccess;
        }

        /// <summary>
        /// Load all content from an xml file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadFromXml(string filename)
        {
            bool bSuccess = false;
            try
            {
                // A missing file returns false without logging anything and leaves the current
                // list untouched.
                if (!File.Exists(filename))
                {
                    return false;
                }
                XmlDocument xmldoc = new XmlDocument();
                // The resolver is cleared here too, so loading from a file and loading from a
                // string handle external references the same way.
                xmldoc.XmlResolver = null;
                xmldoc.Load(filename);

                bSuccess = LoadFromXmlDocument(xmldoc);
            }

            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, 30, QlmComputerPropertyMgrTag);
            }
            return bSuccess;
        }

        /// <summary>
        /// Load the computer properties from the current database connection
        /// </summary>
        /// <returns></returns>
        public bool LoadFromDb()
        {
            bool bRet = false;
            try
            {
                ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter cpAdapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        cpAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                // This line is inside the try block, so a database failure is logged with ID 70
                // and the method returns false instead of throwing.
                ComputerPropertiesDs.ComputerPropertiesDataTable cpTable = cpAdapter.GetAllComputerProperties();

                if (cpTable.Rows.Count > 0)
                {
                    IDataReader reader = cpTable.CreateDataReader();

                    DataRow[] rows = new DataRow[cpTable.Rows.Count];

                    // Rows are appended to the current list without clearing it first. Calling
                    // LoadFromDb twice therefore holds each database row twice.
                    foreach (DataRow row in cpTable.Rows)
                    {
                        LoadFromDataRow(row);
                    }
                    // LastUpdate only moves forward when at least one row was read. With no rows,
                    // event 80 is logged, false is returned and LastUpdate keeps its old value.
                    LastUpdate = DateTime.UtcNow;
                    bRet = true;
                }
                else
                {
                    LogEvent(QlmComputerPropertyMgrTag, 80, QlmApp.EventType.Information, "QlmComputerPropertyMgr", "", "No records found.");
                }
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, "Exception loading usergroups from database", 70, QlmComputerPropertyMgrTag);
            }
            return bRet;
        }

        /// <summary>
        /// Load the computer property list from a dataset
        /// </summary>
        /// <param name="dataset"></param>
        /// <returns></returns>
        public bool LoadFromDataSet(string dataset)
        {
            bool bSuccess = false;
            try
            {
                // A null or empty string returns false before anything is parsed.
                if (String.IsNullOrEmpty(dataset)) return false;

                // The string is treated as serialized DataSet XML and parsed by the library
                // helper. Only the first table is read below.
                DataSet dataSet = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataset);

                // A null DataSet or one with no tables still falls through to success. For
                // example, XML that yields no tables returns true, adds nothing and still sets
                // LastUpdate.
                if (dataSet != null) {
                    if (dataSet.Tables.Count > 0) {
                        foreach (DataRow row in dataSet.Tables[0].Rows) {
                            // Rows are appended, not replaced, and the deleted state is not read.
                            // Every entry loaded here starts with Deleted false.
                            LoadFromDataRow(row);
                        }
                    }
                }
                bSuccess = true;
                LastUpdate = DateTime.UtcNow;
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, String.Format("Exception loading usergroup from dataset {0}", dataset), 60, QlmComputerPropertyMgrTag);
            }
            return bSuccess;
        }

        /// <summary>
        /// Load data from a DataRow (i.e. data base row)
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private QlmComputerProperty LoadFromDataRow(DataRow row)
        {
            QlmComputerProperty user = null;
            try
            {
                // A missing or null column gives an empty string here rather than throwing, so a
                // row without ActivationKey still produces an entry with an empty key.
                string activationKey = GetDataString(row, "ActivationKey").Trim();
                string computerID = GetDataString(row, "ComputerID").Trim();
                // GetDataInt returns -1 when the column is missing, null or not stored as a 32-bit
                // int. -1 matches EPermissions.Undefined, so such rows load with undefined
                // permissions.
                int permissions = GetDataInt(row, "permissions");

                // The constructor trims again and copies the context. The values were already
                // trimmed above, so that second trim changes nothing.
                user = new QlmComputerProperty(_qlmContext, activationKey, computerID, permissions);

                m_ComputerPropertyList.Add(user);
            }
            catch (System.Exception exc)
            {
                // When an exception occurs, it is logged with ID 65, null is returned and nothing
                // is added. The callers ignore the return value, so a bad row is skipped.
                IsApp.WriteException(exc, "Exception loading from data row", 65, QlmComputerPropertyMgrTag);
            }

            return user;
        }

        /// <summary>
        /// Load all the computer properities from an xml document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool bSuccess = false;
            try
            {
                // The list is cleared before parsing any node. If a later node fails, the list
                // keeps only the entries read before that failure.
                m_ComputerPropertyList.Clear();

                // The path is relative to the document node, so the root element must be named
                // computerProperties. A different root yields zero nodes, an empty list and a true
                // result.
                XmlNodeList list = doc.SelectNodes("computerProperties/computerProperty");

                foreach (XmlNode node in list)
                {
                    // A node without activationKey or computerID makes Attributes[...] null, and
                    // reading Value throws. The catch then logs ID 35 and returns false, and
                    // LastUpdate is not updated.
                    string activationKey = node.Attributes["activationKey"].Value;
                    string computerID = node.Attributes["computerID"].Value;
                    // A missing permissions attribute defaults to -1, which is
                    // EPermissions.Undefined. A missing deleted attribute defaults to false,
                    // matching the savers, which only write deleted when it is true.
                    int permissions = IsXmlUtils.GetInt32Attribute(node, "permissions", -1);
                    bool deleted = IsXmlUtils.GetBoolAttribute(node, "deleted", false);

                    QlmComputerProperty prop = new QlmComputerProperty(_qlmContext, activationKey, computerID, permissions);
                    // The Deleted flag is set after construction because the constructor does not
                    // take it. That setter raises PropertyChanged only when the value changes from
                    // the default false.
                    prop.Deleted = deleted;
                    m_ComputerPropertyList.Add(prop);
                }
                bSuccess = true;

                LastUpdate = DateTime.UtcNow;
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, 35, QlmComputerPropertyMgrTag);
            }
            return bSuccess;
        }

        /// <summary>
        /// Save contents to an xml string
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
        public bool SaveToXml(out string xmlContent)
        {
            bool bSuccess = false;
            // Set before the try so the out parameter is always assigned, even when an exception
            // makes the method return false.
            xmlContent = string.Empty;
            try
            {
                IsXmlArgument xml = new IsXmlArgument();

                // The root element opened here is closed after the loop by the last
                // EndFullElement. Each computerProperty element gets its own matching close inside
                // the loop.
                xml.AddFullElement("computerProperties");

                foreach (QlmComputerProperty prop in m_ComputerPropertyList)
                {
                    xml.AddFullElement("computerProperty");
                    // Hyphens are removed from the activation key on output. For example, a key
                    // "AB-CD" is written as "ABCD" and loads back as "ABCD" through
                    // LoadFromXmlDocument.
                    xml.AddAttribute("activationKey", prop.ActivationKey.Replace("-", ""));
                    xml.AddAttribute("computerID", prop.ComputerID);
                    xml.AddAttribute("permissions", prop.Permissions.ToString());
                    // The deleted attribute is written only for deleted entries, as bool.ToString
                    // gives "True". Loading treats an absent attribute as false, so the round trip
                    // keeps the flag.
                    if (prop.Deleted)
                    {
                        xml.AddAttribute("deleted", prop.Deleted.ToString());
                    }
                    xml.EndFullElement();
                }

                xml.EndFullElement();

                // The result is built as a fragment from IsXmlArgument and can be fed back into
                // LoadFromXmlContent.
                xmlContent = xml.GetStringFragment();

                bSuccess = true;
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, "Exception saving computer properties", 11, QlmComputerPropertyMgrTag);
            }
            return bSuccess;
        }

        /// <summary>
        /// Save all contents to an xml filename
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveToXmlFile(string filename)
        {
            bool bSuccess = false;
            XmlTextWriter xmlWriter = null;
            try
            {
                // This creates or overwrites the file at once. If an exception is thrown later,
                // the finally block closes the writer, and whatever was written so far stays on
                // disk.
                xmlWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                xmlWriter.Formatting = Formatting.Indented;
                // The declaration is written by hand as a processing instruction, so the file
                // starts with an XML header naming UTF-8.
                xmlWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xmlWriter.WriteStartElement("computerProperties");

                foreach (QlmComputerProperty prop in m_ComputerPropertyList)
                {
                    xmlWriter.WriteStartElement("computerProperty");
                    xmlWriter.WriteAttributeString("activationKey", prop.ActivationKey.Replace("-", ""));
                    xmlWriter.WriteAttributeString("computerID", prop.ComputerID);
                    xmlWriter.WriteAttributeString("permissions", prop.Permissions.ToString());
                    // As in the string save, deleted appears only when it is true, and hyphens are
                    // removed from the activation key above.
                    if (prop.Deleted) xmlWriter.WriteAttributeString("deleted", prop.Deleted.ToString());
                    xmlWriter.WriteEndElement();
                }

                // WriteFullEndElement forces an explicit closing tag. An empty list therefore
                // gives <computerProperties></computerProperties> rather than a self-closing root.
                xmlWriter.WriteFullEndElement();

                xmlWriter.Close();
                bSuccess = true;
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, String.Format("Exception saving computer properties {0}", filename), 10, QlmComputerPropertyMgrTag);
            }
            finally
            {
                // This is the close that matters when an exception left the writer open. On the
                // success path the writer was already closed above.
                if (xmlWriter != null) xmlWriter.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Save all contents to an xml file from a DataSet
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        public bool SaveToXml(string filename, string dataSet)
        {
            bool bSuccess = false;
            XmlTextWriter xmlWriter = null;
            try
            {
                // This converts DataSet XML straight into the computerProperties file format
                // without touching the in-memory list or its Deleted flags.
                xmlWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xmlWriter.WriteStartElement("computerProperties");

                // A null result or a DataSet with no tables still writes an empty root element and
                // returns true.
                DataSet returnSet = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (returnSet != null)
                {
                    if (returnSet.Tables.Count > 0)
                    {
                        foreach (DataRow row in returnSet.Tables[0].Rows)
                        {                        
                            xmlWriter.WriteStartElement("computerProperty");
                            // Unlike the list-based savers, hyphens in the activation key are kept
                            // here; the value is only trimmed.
                            xmlWriter.WriteAttributeString("activationKey", GetDataString(row, "ActivationKey").Trim());
                            xmlWriter.WriteAttributeString("computerID", GetDataString(row, "ComputerID").Trim());
                            // Permissions is read through GetDataString, so any column type is
                            // written as text. A missing column gives an empty attribute, which
                            // LoadFromXmlDocument's GetInt32Attribute then has to handle.
                            xmlWriter.WriteAttributeString("permissions", GetDataString(row, "Permissions"));
                            xmlWriter.WriteEndElement();
                        }
                    }
                }
                xmlWriter.WriteFullEndElement();

                xmlWriter.Close();
                bSuccess = true;
            }
            catch (System.Exception exc)
            {
                IsApp.WriteException(exc, String.Format("Exception saving computer properties {0}", filename), 40, QlmComputerPropertyMgrTag);
            }
            finally
            {
                if (xmlWriter != null) xmlWriter.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Get the DataSet value as a string (returns empty string if the element is null or does not exist
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private string GetDataString(DataRow row, string columnName)
        {
            try
            {
                // Checking Contains first lets a DataSet built from partial XML miss a column
                // without causing an exception.
                if (row.Table.Columns.Contains(columnName))
                {
                    if (row.IsNull(columnName) == false)
                    {
                        // ToString works for any column type, so this helper never fails on a type
                        // mismatch, unlike the typed helpers below.
                        return row[columnName].ToString();
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Get the DataSet value as a long (returns -1 if the element is null or does not exist
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private long GetDataLong(DataRow row, string columnName)
        {
            try
            {
                if (row.Table.Columns.Contains(columnName))
                {
                    if (row.IsNull(columnName) == false)
                    {
                        // The cast unboxes, so it needs a boxed Int64 exactly. An Int32 column
                        // holding 5 throws, is caught, and returns -1.
                        return (long)row[columnName];
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Get the DataSet value as an int (returns -1 if the element is null or does not exist
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int GetDataInt(DataRow row, string columnName)
        {
            try
            {
                if (row.Table.Columns.Contains(columnName))
                {
                    if (row.IsNull(columnName) == false)
                    {
                        // Unboxing needs a boxed Int32 exactly. For example, an Int16 or Int64
                        // column holding 1 throws, is caught and gives -1, the same value as a
                        // missing column.
                        return (int)row[columnName];
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Get the DataSet value as a DateTime (returns DateTime.MinValue if the element is null or does not exist
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private DateTime GetDataDate(DataRow row, string columnName)
        {
            try
            {
                if (row.Table.Columns.Contains(columnName))
                {
                    if (row.IsNull(columnName) == false)
                    {
                        // Only a value stored as DateTime works. A date kept as text, such as one
                        // loaded from XML without a schema, falls to DateTime.MinValue.
                        return (DateTime)row[columnName];
                    }
                }
            }
            catch
            {
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Get the DataSet value as a bool (returns false if the element is null or does not exist
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private bool GetDataBool(DataRow row, string columnName)
        {
            try
            {
                if (row.Table.Columns.Contains(columnName))
                {
                    if (row.IsNull(columnName) == false)
                    {
                        // Only a value stored as Boolean works. A text "True" from untyped XML
                        // throws, is caught and returns false.
                        return (bool)row[columnName];
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        #endregion




        /// <summary>
        /// Find a computer property by activation key and computer ID
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <returns></returns>
        public QlmComputerProperty FindComputerProperty(string activationKey, string computerID)
        {
            // Null arguments throw here, because Trim is called without a check.
            activationKey = activationKey.Trim();
            computerID = computerID.Trim();

            foreach (QlmComputerProperty detail in m_ComputerPropertyList)
            {
                // Both parts are compared case-insensitively against the trimmed stored values.
                // Deleted entries are not skipped, and the first match in list order is returned.
                if ((String.Compare(activationKey, detail.ActivationKey, true) == 0) && (String.Compare(computerID, detail.ComputerID, true) == 0))
                {
                    return detail;
                }
            }
            return null;
        }

        #region QlmServerConfiguration Event Database support methods

        /// <summary>
        /// Perform server event logging to the database
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventID"></param>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="details"></param>
        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int evtInt = (int)type;
                // An event is logged only when every bit of its type value is set in loggingLevel.
                // With loggingLevel 3, a type value of 2 gives 3 & 2 = 2 and is written, while a
                // value of 4 gives 3 & 4 = 0 and is dropped.
                if ((loggingLevel & evtInt) == evtInt)
                {
                    EventLogDsTableAdapters.EventLogTableAdapter adapter = new EventLogDsTableAdapters.EventLogTableAdapter();
                    if (_qlmContext != null)
                    {
                        if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                        {
                            adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                        }
                    }
                    if (String.IsNullOrEmpty(user))
                    {
                        // GetCurrentUserName always returns an empty string, so an empty user
                        // stays empty in the stored event.
                        user = GetCurrentUserName();
                    }
                    // A null details string throws on Trim. Like any database error, that lands in
                    // the empty catch, so the event is silently lost.
                    adapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Perform server event logging to the database (uses passed in connection string)
        /// </summary>
        /// <param name="sqlConnectionString"></param>
        /// <param name="source"></param>
        /// <param name="eventID"></param>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="details"></param>
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int evtInt = (int)type;
                // It reads the same static mask as the instance overload, so changing loggingLevel
                // affects both.
                if ((QlmComputerPropertyMgr.loggingLevel & evtInt) == evtInt)
                {
                    EventLogDsTableAdapters.EventLogTableAdapter adapter = new EventLogDsTableAdapters.EventLogTableAdapter();
                    // The given connection string is applied without a null or empty check, unlike
                    // the instance overload, which keeps the adapter default when the context has
                    // none.
                    adapter.Connection.ConnectionString = sqlConnectionString;
                    if (String.IsNullOrEmpty(user))
                    {
                        user = GetCurrentUserName();
                    }
                    adapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get the current user name (always empty)
        /// </summary>
        /// <returns></returns>
        private static string GetCurrentUserName()
        {
            return String.Empty;
        }
        #endregion

        /// <summary>
        /// Check to see if the supplied computerid is blocked from running
        /// the supplied activationkey
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <returns></returns>
        public bool IsComputerIDBlocked(string activationKey, string computerID) {
            // A null or empty key or computer ID is treated as not blocked, without touching the
            // database.
            if (String.IsNullOrEmpty(activationKey) || String.IsNullOrEmpty(computerID)) return false;

            // This method has no try block, so adapter or connection errors reach the caller
            // instead of being read as not blocked.
            ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter cpAdapter
                = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

            if (_qlmContext != null)
            {
                if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                {
                    cpAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                }
            }
            ComputerPropertiesDs.ComputerPropertiesDataTable cpTable
                    = cpAdapter.GetComputerProperty(activationKey, computerID);

            if (cpTable != null && cpTable.Rows.Count > 0) {
                ComputerPropertiesDs.ComputerPropertiesRow cpRow = (ComputerPropertiesDs.ComputerPropertiesRow)cpTable.Rows[0];
                if (cpRow != null) {
                    int Permissions = cpRow.Permissions;
                    // An exact row is blocking unless its permissions are Undefined (-1) or
                    // Allowed (1). For example, Denied (0) or any other stored value returns true.
                    if (Permissions == (int)QlmComputerProperty.EPermissions.Undefined || Permissions == (int)QlmComputerProperty.EPermissions.Allowed) { 
                        return false;
                    }
                    return true;
                }
            }
            else {   // computer ID record not found: blocked if the first record of the activation key is allowed
                // For example, if key K has only the row (PC1, Allowed), asking about (K, PC2)
                // finds no exact row, sees the first row is Allowed and returns true. Asking about
                // (K, PC1) returns false from the branch above.
                ComputerPropertiesDs.ComputerPropertiesDataTable autoGeneratedTable
                        = cpAdapter.GetComputerPropertiesByActivationKey(activationKey);
                if (autoGeneratedTable != null) {
                    if (autoGeneratedTable.Rows.Count > 0) {
                        ComputerPropertiesDs.ComputerPropertiesRow autoGeneratedRow = (ComputerPropertiesDs.ComputerPropertiesRow)autoGeneratedTable.Rows[0];
                        if (autoGeneratedRow != null) {
                            // Only the first row returned for the key is checked, so the answer
                            // depends on the order the adapter's query returns rows in.
                            if (autoGeneratedRow.Permissions == (int)QlmComputerProperty.EPermissions.Allowed) {
                                return true;
                            }
                            return false;
                        }
                    }
                    else {
                        // A key with no rows at all blocks nothing, so every computer is allowed.
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// if specified activation key has computerid explicitly allowed
        /// then return true
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <returns></returns>
        public bool IsComputerIDAssigned(string activationKey, string computerID) {
            // Any exception is swallowed and reported as false, so a database failure looks the
            // same as an unassigned computer.
            try {
                ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter cpAdapter
                    = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (_qlmContext != null)
                {
                    if (!String.IsNullOrEmpty(_qlmContext.ConnectionString))
                    {
                        cpAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                    }
                }
                ComputerPropertiesDs.ComputerPropertiesDataTable cpTable
                    = cpAdapter.GetComputerProperty(activationKey, computerID);
                
                if (cpTable != null) {
                    if (cpTable.Rows.Count > 0) {
                        ComputerPropertiesDs.ComputerPropertiesRow cpRow = (ComputerPropertiesDs.ComputerPropertiesRow)cpTable.Rows[0];
                        if (cpRow != null) {
                            // Only an exact key and computer ID row with Allowed counts. A missing
                            // row, Denied or Undefined all return false.
                            if (cpRow.Permissions == (int)QlmComputerProperty.EPermissions.Allowed) { 
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }


        /// <summary>
        /// This public mutable static is shared by every instance and both LogEvent overloads.
        /// Changing it at runtime changes filtering everywhere at once.
        /// </summary>
        public static int loggingLevel = 3;

    }
}
