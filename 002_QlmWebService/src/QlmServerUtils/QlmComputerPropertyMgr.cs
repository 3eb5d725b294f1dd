/*
 * Keeps an in-memory list of computer records, each holding an activation key, a computer ID, a
 * permissions value and a deleted flag, and moves that list between a database table, XML text or
 * files, and serialized datasets. The list is filled by LoadFromDb, LoadFromDataSet or
 * LoadFromXmlDocument (which LoadFromXmlContent and LoadFromXml call), edited through the
 * BindingList, and written back with TransferComputerPropertiesToDb or the save methods. Every
 * database call builds a new table adapter and points it at the context's connection string when
 * one is set. Most failures are caught and reported through LogEvent or
 * IsUtils.IsApp.WriteException, so callers get false or null rather than an exception.
 * IsComputerIDBlocked and IsComputerIDAssigned query the table directly and ignore the in-memory
 * list.
 */
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.ComputerPropertiesDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace QlmServerUtils
{
    public class QlmComputerPropertyMgr
    {
        private const string CLASSNAME = "QlmComputerPropertyMgr";
        /// <summary>
        /// May be null; every adapter built below then keeps its own default connection string,
        /// because each call only overrides it when the context and its connection string are
        /// present.
        /// </summary>
        private QlmContext qlmContext;
        /// <summary>
        /// The working set that every load method appends to, the save methods read, and
        /// TransferComputerPropertiesToDb pushes to the database; items marked Deleted stay in it
        /// until they are removed explicitly.
        /// </summary>
        private BindingList<QlmComputerProperty> computerProperties = new BindingList<QlmComputerProperty>();
        /// <summary>
        /// Stays at DateTime.MinValue until a load from the database, a dataset or an XML document
        /// succeeds, so MinValue means nothing has been loaded yet.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;
        #region Constructors
        public QlmComputerPropertyMgr(QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
            Initialize();
        }

        /// <summary>
        /// Turns on adding, editing and removing so that a bound grid can change the list directly.
        /// </summary>
        private void Initialize()
        {
            computerProperties.AllowNew = true;
            computerProperties.AllowEdit = true;
            computerProperties.AllowRemove = true;
        }
        #endregion

        #region Methods
        public DateTime LastUpdate
        {
            get { return this.lastUpdate; }
            set { this.lastUpdate = value; }
        }
        /// <summary>
        /// Returns every row of the table copied into a new DataSet, or null when the table is
        /// empty; the empty case is logged as event 80 at Information level.
        /// </summary>
        public DataSet DbGetAllComputerProperties()
        {
            ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
            if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable table = adapter.GetAllComputerProperties();
            if (table.Rows.Count > 0)
            {
                // Marks the fetched rows Unchanged, so the merged copies carry no pending inserts.
                table.AcceptChanges();
                DataSet dataSet = new DataSet();
                DataRow[] rows = new DataRow[table.Rows.Count];
                int ctr = 0;
                foreach (DataRow row in table.Rows)
                {
                    rows[ctr] = row;
                    ctr += 1;
                }
                // Merge copies the rows and creates a matching table in the empty DataSet from the
                // rows' own table schema.
                dataSet.Merge(rows);
                return dataSet;
            }
            else
            {
                this.LogEvent("ComputerPropertiesTableAdapter.GetAllComputerProperties()", 80,
                    QlmApp.EventType.Information, "No Record Found", string.Empty,
                    "Error occurs while retrieving all the computer properties.");
            }
            return null;
        }
        /// <summary>
        /// Works like DbGetAllComputerProperties but only for rows that match one activation key;
        /// no match returns null and logs event 90.
        /// </summary>
        public DataSet DbGetComputerProperties(string activationKey)
        {
            ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
            if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable table =
                adapter.GetComputerPropertiesByActivationKey(activationKey);
            if (table.Rows.Count > 0)
            {
                table.AcceptChanges();
                DataSet dataSet = new DataSet();
                DataRow[] rows = new DataRow[table.Rows.Count];
                int ctr = 0;
                foreach (DataRow row in table.Rows)
                {
                    rows[ctr] = row;
                    ctr += 1;
                }
                dataSet.Merge(rows);
                return dataSet;
            }
            else
            {
                this.LogEvent("ComputerPropertiesTableAdapter.GetComputerProperties()", 90,
                    QlmApp.EventType.Information, "No Record Found", string.Empty,
                    "Error occurs while retrieving the specific computer properties.");
            }
            return null;
        }
        /// <summary>
        /// Syncs each in-memory item with the table. An item that ComputerExists reports as absent
        /// (a non-null 0) is inserted, unless it is flagged Deleted. Any other answer, including a
        /// null one, counts as existing: a Deleted item's row is removed and any other row gets new
        /// permissions and the current time. Items already removed from the list with
        /// DeleteComputerProperty are never visited, so their rows stay in the database. Exceptions
        /// are not caught here.
        /// </summary>
        public void TransferComputerPropertiesToDb()
        {
            foreach (QlmComputerProperty computerProperty in ComputerProperties)
            {
                ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
                if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                int? existingComputer = adapter.ComputerExists(
                    computerProperty.ActivationKey, computerProperty.ComputerID);
                // Both checks together mean only a real 0 selects the insert path; for example, a
                // null result has GetValueOrDefault() == 0 but HasValue false, so it falls to the
                // update or delete branch.
                if (existingComputer.GetValueOrDefault() == 0 && existingComputer.HasValue)
                {
                    if (!computerProperty.Deleted)
                        DbAddComputerProperty(computerProperty);
                }
                else
                {
                    if (computerProperty.Deleted)
                        adapter.DeleteComputer(computerProperty.ActivationKey, computerProperty.ComputerID);
                    else
                        adapter.UpdateComputerProperty(
                            computerProperty.Permissions, DateTime.Now,
                            computerProperty.ActivationKey, computerProperty.ComputerID);
                }
            }
        }
        /// <summary>
        /// Inserts one row stamped with the current time; it does not check for an existing row,
        /// which is what TransferComputerPropertiesToDb does before calling it.
        /// </summary>
        public void DbAddComputerProperty(QlmComputerProperty cp)
        {
            ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
            if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            adapter.AddComputer(cp.ActivationKey, cp.ComputerID, cp.Permissions, DateTime.Now);
        }
        /// <summary>
        /// Updates the permissions and timestamp of the row matching the item's activation key and
        /// computer ID; any exception is logged as event 85 and not rethrown.
        /// </summary>
        public void DbUpdateUserGroup(QlmComputerProperty cp)
        {
            try
            {
                ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
                if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                adapter.UpdateComputerProperty(
                    cp.Permissions, DateTime.Now, cp.ActivationKey, cp.ComputerID);
            }
            catch (Exception ex)
            {
                this.LogEvent("ComputerPropertyTableAdapter.UpdateComputerProperty()", 85,
                    QlmApp.EventType.Information, "Error Encountered", string.Empty, ex.ToString());
            }
        }
        /// <summary>
        /// Adds to the in-memory list only; nothing reaches the database until
        /// TransferComputerPropertiesToDb runs.
        /// </summary>
        public void AddComputerProperty(QlmComputerProperty computerProperty)
        {
            computerProperties.Add(computerProperty);
        }
        /// <summary>
        /// Delete the computer property
        /// </summary>
        public void DeleteComputerProperty(QlmComputerProperty computerProperty)
        {
            // Removing the item drops it from later transfers and saves. To delete the database
            // row, set Deleted instead and then run TransferComputerPropertiesToDb.
            computerProperties.Remove(computerProperty);
        }
        /// <summary>
        /// The BindingList of computer properties.
        /// </summary>
        public BindingList<QlmComputerProperty> ComputerProperties
        {
            get { return this.computerProperties; }
        }
        /// <summary>
        /// Return the visible computer properties.
        /// </summary>
        public BindingList<QlmComputerProperty> VisibleComputerProperties
        {
            get
            {
                // A new list is built on every read, so adding to or removing from the result does
                // not change the master list, although the items themselves are the same objects.
                BindingList<QlmComputerProperty> computerProperties = new BindingList<QlmComputerProperty>();
                foreach (QlmComputerProperty cp in ComputerProperties)
                {
                    if (!cp.Deleted) computerProperties.Add(cp);
                }
                return computerProperties;
            }
        }
        /// <summary>
        /// Load computer properties from XML content.
        /// </summary>
        /// <param name="xmlContent"></param>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool result = false;
            try
            {
                // A null string throws here, and the catch below turns that into false; an empty
                // string returns false without logging.
                if (xmlContent.Length == 0) return false;
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser fetches no external DTDs or entities that the XML
                // refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlContent);
                result = this.LoadFromXmlDocument(xmlDoc);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, 25, "QlmConfigUtils.LoadComputerPropertiesFromXmlContent.1");
            }
            return result;
        }
        /// <summary>
        /// Load computer properties from XML file.
        /// </summary>
        /// <param name="filename"></param>
        public bool LoadFromXml(string filename)
        {
            // A missing file returns false without logging; only parse and load errors are
            // reported.
            bool result = false;
            if (File.Exists(filename))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(filename);
                    result = this.LoadFromXmlDocument(xmlDoc);
                }
                catch (Exception ex)
                {
                    IsUtils.IsApp.WriteException(ex, 30, "QlmConfigUtils.LoadComputerPropertiesFromXml.2");
                }
                return result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one item per table row to the existing list, without clearing it first, and sets
        /// LastUpdate only when at least one row was read. An empty table logs event 80 and returns
        /// false, and a database error is written through WriteException and also returns false.
        /// </summary>
        public bool LoadFromDb()
        {
            bool result = false;

            try
            {
                ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
                if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable table = adapter.GetAllComputerProperties();
                if (table.Rows.Count > 0)
                {
                    table.AcceptChanges();
                    foreach (DataRow row in table.Rows)
                    {
                        LoadEachComputerProperty(row);
                    }
                    this.LastUpdate = DateTime.Now;
                    result = true;
                }

                if (!result)
                {
                    this.LogEvent("QlmComputerPropertyMgr.LoadFromDb()", 80,
                        QlmApp.EventType.Information, "No Record Found", string.Empty,
                        "No Record Found");
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "QlmComputerPropertyMgr.LoadFromDb()", 70, "No Record Found");
            }
            return result;
        }
        /// <summary>
        /// Load computer properties from a dataset.
        /// </summary>
        /// <param name="dataset"></param>
        public bool LoadFromDataSet(string dataset)
        {
            bool result = false;
            try
            {
                if (String.IsNullOrEmpty(dataset)) return false;
                DataSet cps = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataset);
                if (cps != null && cps.Tables.Count > 0)
                {
                    foreach (DataRow dr in cps.Tables[0].Rows)
                    {
                        LoadEachComputerProperty(dr);
                    }
                }
                result = true;
                this.LastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("QlmUserMgr.LoadComputerPropertiesFromXmlContent.1 {0}", dataset), 60, "Error loading the computer properties from the dataset.");
            }
            return result;
        }
        /// <summary>
        /// Load the qlm computer property
        /// </summary>
        /// <param name="dr"></param>
        private QlmComputerProperty LoadEachComputerProperty(DataRow dr)
        {
            QlmComputerProperty computerProperty = null;
            try
            {
                string activationKey = GetDataRowStringValue(dr, "ActivationKey").Trim();
                string computerID = GetDataRowStringValue(dr, "ComputerID").Trim();
                int permissions = GetDataRowIntValue(dr, "Permissions");

                computerProperty = new QlmComputerProperty(this.qlmContext, activationKey, computerID, permissions);
                computerProperties.Add(computerProperty);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadComputerProperty()", 65, "DatabaseNotFound");
            }
            return computerProperty;
        }
        /// <summary>
        /// Load the computer properties from an XML document.
        /// </summary>
        /// <param name="doc"></param>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool result = false;
            try
            {
                this.computerProperties.Clear();

                foreach (XmlNode node in doc.SelectNodes("//QlmComputerProperty"))
                {
                    // A node without ActivationKey or ComputerID makes Attributes[...] return
                    // null, so .Value throws. The catch then returns false while the list keeps
                    // the items already added from earlier nodes.
                    string activationKey = node.Attributes["ActivationKey"].Value;
                    string computerID = node.Attributes["ComputerID"].Value;
                    int permissions = IsUtils.IsXmlUtils.GetInt32Attribute(node, "Permissions", -1);
                    bool deleted = IsUtils.IsXmlUtils.GetBoolAttribute(node, "Deleted", false);

                    QlmComputerProperty computerProperty = new QlmComputerProperty(this.qlmContext, activationKey, computerID, permissions);
                    computerProperty.Deleted = deleted;
                    this.computerProperties.Add(computerProperty);
                }
                result = true;
                this.LastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, 35, "DatabaseErrorOccurred");
            }
            return result;
        }
        /// <summary>
        /// Save the computer properties to a string.
        /// </summary>
        /// <param name="xmlContent"></param>
        public bool SaveToXml(out string xmlContent)
        {
            bool result = false;
            xmlContent = String.Empty;
            try
            {
                IsUtils.IsXmlArgument xmlArg = new IsUtils.IsXmlArgument();
                xmlArg.AddFullElement("ComputerProperties");
                foreach (QlmComputerProperty cp in ComputerProperties)
                {
                    xmlArg.AddFullElement("QlmComputerProperty");
                    // Spaces are stripped from keys on output, so "AB CD" is written as "ABCD".
                    // FindComputerProperty only trims, so a key reloaded from this output no
                    // longer matches a search for "AB CD".
                    xmlArg.AddAttribute("ActivationKey", cp.ActivationKey.Replace(" ", string.Empty));
                    xmlArg.AddAttribute("ComputerID", cp.ComputerID);
                    xmlArg.AddAttribute("Permissions", cp.Permissions.ToString());
                    // Deleted is written only when it is true, which round-trips because
                    // LoadFromXmlDocument defaults a missing attribute to false.
                    if (cp.Deleted) xmlArg.AddAttribute("Deleted", cp.Deleted.ToString());
                    xmlArg.EndFullElement();
                }
                xmlArg.EndFullElement();
                xmlContent = xmlArg.GetStringFragment();
                result = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "User.SaveToXmlDocument.ErrorEncountered", 11, "Error saving the computer properties.");
            }
            return result;
        }

        /// <summary>
        /// Save the computer properties to an xml file.
        /// </summary>
        /// <param name="filename"></param>
        public bool SaveToXmlFile(string filename)
        {
            bool result = false;
            try
            {
                XmlTextWriter writer = new XmlTextWriter(filename, new UTF8Encoding(false));
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("version", "0.1");
                writer.WriteStartElement("ComputerProperties");
                {
                    foreach (QlmComputerProperty cp in ComputerProperties)
                    {
                        writer.WriteStartElement("QlmComputerProperty");
                        writer.WriteAttributeString("ActivationKey", cp.ActivationKey.Replace(" ", string.Empty));
                        writer.WriteAttributeString("ComputerID", cp.ComputerID);
                        writer.WriteAttributeString("Permissions", cp.Permissions.ToString());
                        if (cp.Deleted) writer.WriteAttributeString("Deleted", cp.Deleted.ToString());
                        writer.WriteEndElement();
                    }
                }
                // WriteEndDocument closes the still-open ComputerProperties element before the
                // writer is closed and the file is flushed.
                writer.WriteEndDocument();
                writer.Close();
                result = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("QlmUserMgr.SaveToXmlDocument {0}", filename), 10, "Error saving the computer properties to a file.");
            }
            return result;
        }
        /// <summary>
        /// Save the computer properties of a dataset to an xml file.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="dataSet"></param>
        public bool SaveToXml(string filename, string dataSet)
        {
            bool result = false;
            XmlTextWriter writer = null;
            try
            {
                writer = new XmlTextWriter(filename, new UTF8Encoding(false));
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("version", "0.1");
                writer.WriteStartElement("ComputerProperties");
                {
                    DataSet computerProperties = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
                    if (computerProperties != null && computerProperties.Tables.Count > 0)
                    {
                        foreach (DataRow dr in computerProperties.Tables[0].Rows)
                        {
                            writer.WriteStartElement("QlmComputerProperty");
                            writer.WriteAttributeString("ActivationKey", GetDataRowStringValue(dr, "ActivationKey").Trim());
                            writer.WriteAttributeString("ComputerID", GetDataRowStringValue(dr, "ComputerId").Trim());
                            // Permissions is read as text, so a null or missing value is written
                            // as an empty attribute; LoadFromXmlDocument then falls back to -1 for
                            // it.
                            writer.WriteAttributeString("Permissions", GetDataRowStringValue(dr, "Permissions"));

                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndDocument();
                writer.Close();
                result = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("QlmUserMgr.SaveToXml {0}", filename), 40, "Error saving the computer properties dataset to a file.");
            }
            finally
            {
                // Closes the writer if an exception left it open; on success it has already been
                // closed above.
                if (writer != null) writer.Close();
            }
            return result;
        }
        /// <summary>
        /// Returns the column's text, or an empty string when the column is missing, the value is
        /// DBNull, or reading it throws. Callers can therefore call Trim on the result without
        /// checking for null.
        /// </summary>
        private string GetDataRowStringValue(DataRow dr, string property)
        {
            try
            {
                if (dr.Table.Columns.Contains(property))
                {
                    if (!dr.IsNull(property))
                        return dr[property].ToString();
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// This and the int, DateTime and bool readers below use the same pattern. They return the
        /// value only when the column exists, is not DBNull and unboxes to exactly that type. Any
        /// other case returns the fallback (-1, DateTime.MinValue or false), so a Permissions
        /// column stored as a short, for example, reads as -1.
        /// </summary>
        private long GetDataRowLongValue(DataRow dr, string property)
        {
            try
            {
                if (dr.Table.Columns.Contains(property))
                {
                    if (!dr.IsNull(property))
                        return (long)dr[property];
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }
        private int GetDataRowIntValue(DataRow dr, string property)
        {
            try
            {
                if (dr.Table.Columns.Contains(property))
                {
                    if (!dr.IsNull(property))
                        return (int)dr[property];
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }
        private DateTime GetDataRowDateTimeValue(DataRow dr, string property)
        {
            try
            {
                if (dr.Table.Columns.Contains(property))
                {
                    if (!dr.IsNull(property))
                        return (DateTime)dr[property];
                }
            }
            catch
            {
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }
        private bool GetDataRowBoolValue(DataRow dr, string property)
        {
            try
            {
                if (dr.Table.Columns.Contains(property))
                {
                    if (!dr.IsNull(property))
                        return (bool)dr[property];
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Trims both arguments and compares them case-insensitively against each item, including
        /// Deleted ones, returning the first match or null. Null arguments throw on Trim. For
        /// example, (" abc ", "PC1") matches an item holding "ABC" and "pc1".
        /// </summary>
        public QlmComputerProperty FindComputerProperty(string activationKey, string computerID)
        {
            activationKey = activationKey.Trim();
            computerID = computerID.Trim();
            foreach (QlmComputerProperty cp in ComputerProperties)
            {
                if (string.Compare(activationKey, cp.ActivationKey, true) == 0)
                {
                    if (string.Compare(computerID, cp.ComputerID, true) == 0)
                    {
                        return cp;
                    }
                }
            }
            return null;
        }
        #region Logging
        /// <summary>
        /// Log events to underlying database.
        /// </summary>
        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int eventType = (int)type;
                // All bits of the type must be set in loggingLevel. With the default of 3, a type
                // whose value is 1 or 2 passes (3 & 2 == 2), while one whose value is 4 gives 3 &
                // 4 == 0 and is dropped.
                if ((loggingLevel & eventType) == eventType)
                {
                    EventLogTableAdapter adapter = new EventLogTableAdapter();
                    if (this.qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                        adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    if (String.IsNullOrEmpty(user)) user = GetCurrentUser();
                    adapter.AddEvent(source, eventID, (short)type, System.DateTime.Now,
                        category, user, details.Trim());
                }
            }
            catch { }
        }
        /// <summary>
        /// Log events to the database of the given connection string.
        /// </summary>
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type,
            string category, string user, string details)
        {
            try
            {
                int eventType = (int)type;
                if ((loggingLevel & eventType) == eventType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    adapter.Connection.ConnectionString = sqlConnectionString;
                    if (String.IsNullOrEmpty(user)) user = GetCurrentUser();
                    adapter.AddEvent(source, eventID, (short)type, System.DateTime.Now,
                        category, user, details.Trim());
                }
            }
            catch { }
        }

        /// <summary>
        /// Always returns an empty string, so events logged without a user are stored with an empty
        /// user.
        /// </summary>
        private static string GetCurrentUser()
        {
            return String.Empty;
        }

        /// <summary>
        /// Public and static, so changing it affects both LogEvent overloads on every instance.
        /// </summary>
        public static int loggingLevel = 3;
        #endregion

        #region Validation
        /// <summary>
        /// Returns false when either argument is null or empty. If a row exists for this key and
        /// computer, a Permissions value of -1 or 1 counts as not blocked and any other value
        /// counts as blocked; for example, 0 or 2 returns true. If there is no such row, the first
        /// row for the activation key decides: Permissions == 1 returns true and any other value
        /// returns false. A key with no rows returns false. Database errors are not caught.
        /// </summary>
        public bool IsComputerIDBlocked(string activationKey, string computerID)
        {
            if (String.IsNullOrEmpty(activationKey) || String.IsNullOrEmpty(computerID))
            {
                return false;
            }

            ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
            if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable table =
                adapter.GetComputerProperty(activationKey, computerID);
            if (table != null && table.Rows.Count > 0)
            {
                CalneLio.ComputerPropertiesDs.ComputerPropertiesRow row =
                    (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)table.Rows[0];
                if (row != null)
                {
                    int permissions = row.Permissions;
                    switch (permissions)
                    {
                        case -1:
                            return false;
                        case 1:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            else
            {
                table =
                    adapter.GetComputerPropertiesByActivationKey(activationKey);
                if (table != null && table.Rows.Count > 0)
                {
                    CalneLio.ComputerPropertiesDs.ComputerPropertiesRow row =
                        (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)table.Rows[0];
                    if (row != null)
                    {
                        if (row.Permissions == 1)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true only when a row for this exact key and computer exists and its Permissions
        /// equals 1. A missing row, any other value, or any exception returns false; for example,
        /// Permissions -1 gives false.
        /// </summary>
        public bool IsComputerIDAssigned(string activationKey, string computerID)
        {
            try
            {
                ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
                if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable table =
                    adapter.GetComputerProperty(activationKey, computerID);

                if (table == null) return false;
                if (table.Rows.Count <= 0) return false;
                CalneLio.ComputerPropertiesDs.ComputerPropertiesRow row =
                    (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)table.Rows[0];
                if (row != null && row.Permissions == 1) return true;
            }
            catch { }
            return false;
        }
        #endregion
        #endregion
    }
}
