/*
 * Keeps an in-memory list of computer property entries, each pairing an activation key and a
 * computer ID with a permissions value and a Deleted flag, and moves that list between the
 * database, XML strings or files, and DataSet XML. Entries come in through the Load methods or
 * AddComputerProperty and are edited through the bindable list. They go out through SaveToXml,
 * SaveToXmlFile or TransferComputerPropertiesToDb, which inserts, updates or deletes rows to match
 * the list. Every database call builds a fresh table adapter and gives it the context's connection
 * string only when a context with a non-empty string exists; otherwise the adapter keeps its own
 * default connection. IsComputerIDBlocked and IsComputerIDAssigned query the database directly and
 * ignore the in-memory list.
 */
using IsUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
namespace QlmServerUtils
{
    /// <summary>
    /// Summary description for QlmComputerPropertyMgr.
    /// </summary>
    public class QlmComputerPropertyMgr
    {
        private const string m_ClassName = "QlmComputerPropertyMgr";
        /// <summary>
        /// Bit mask shared by both LogEvent overloads and every instance. An event is written only
        /// when all bits of its type value are also set here.
        /// </summary>
        public static int loggingLevel = 3;

        /// <summary>
        /// May be null. Every adapter creation checks it before taking its connection string, and
        /// the loaders pass it on to each QlmComputerProperty they build.
        /// </summary>
        private QlmServerHelper.QlmContext m_Context;
        /// <summary>
        /// The live list behind ComputerProperties. Loaders add to it, LoadFromXmlDocument clears
        /// it first, and the savers and TransferComputerPropertiesToDb read it. Entries flagged
        /// Deleted stay in it until DeleteComputerProperty removes them, so the savers and the
        /// transfer still see them.
        /// </summary>
        private BindingList<QlmComputerProperty> mComputerProperties = new BindingList<QlmComputerProperty>();

        /// <summary>
        /// Stays at DateTime.MinValue until a load succeeds; saves and transfers never change it.
        /// </summary>
        private DateTime m_LastUpdate = DateTime.MinValue;

        public QlmComputerPropertyMgr(QlmServerHelper.QlmContext qlmContext)
        {
            m_Context = qlmContext;
            SetProperties();
        }

        private void SetProperties()
        {
            // Lets data-bound controls edit, remove and add items in the list.
            mComputerProperties.AllowEdit = true;
            mComputerProperties.AllowRemove = true;
            mComputerProperties.AllowNew = true;
        }

        /// <summary>
        /// Gets and sets the date and time of last update.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return m_LastUpdate; }
            set { m_LastUpdate = value; }
        }

        // Methods for Database stuff
        #region DB methods
        public DataSet DbGetAllComputerProperties()
        {
            // Reads every row through the adapter and copies the rows into a new DataSet with
            // Merge. When the table is empty it logs event 80 and returns null rather than an
            // empty set, so callers must test for null. Adapter exceptions are not caught here.
            DataSet ds = new DataSet();
            DataRow[] rows;

            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
            {
                adp.Connection.ConnectionString = m_Context.ConnectionString;
            }
            CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = adp.GetAllComputerProperties();

            if (dt.Rows.Count > 0)
            {
                dt.CreateDataReader();

                rows = new DataRow[dt.Rows.Count];

                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    rows[i] = dr;
                    i++;
                }
                ds.Merge(rows);
                return ds;
            }
            LogEvent("DbGetAllComputerProperties", 80, QlmApp.EventType.Information,
            "QlmComputerPropertyMgr", "", "No computer properties found.");
            return null;
        }

        public DataSet DbGetComputerProperties(string activationKey)
        {
            // Same shape as DbGetAllComputerProperties but filtered by activation key; an
            // unmatched key logs event 90 and yields null.
            DataSet ds = new DataSet();
            DataRow[] rows;

            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
            {
                adp.Connection.ConnectionString = m_Context.ConnectionString;
            }
            CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt =
                adp.GetComputerPropertiesByActivationKey(activationKey);

            if (dt.Rows.Count > 0)
            {
                dt.CreateDataReader();

                rows = new DataRow[dt.Rows.Count];

                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    rows[i] = dr;
                    i++;
                }
                ds.Merge(rows);
                return ds;
            }
            LogEvent("DbGetComputerProperties", 90, QlmApp.EventType.Information,
                "QlmComputerPropertyMgr", "", "No computer properties found.");
            return null;
        }

        public void TransferComputerPropertiesToDb()
        {
            // Walks the in-memory list in order with no exception handling. A database error stops
            // the loop, and the entries before it are already written.
            foreach (QlmComputerProperty cp in mComputerProperties)
            {
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
                {
                    adp.Connection.ConnectionString = m_Context.ConnectionString;
                }

                // ComputerExists returning 0 means there is no row for this key and ID pair. Only
                // then is a new row inserted, and entries already flagged Deleted are skipped so
                // they never reach the table. Any other result, including null, takes the else
                // branch: a deleted entry removes the row, otherwise Permissions and a UTC
                // timestamp are written over it.
                int? ret = adp.ComputerExists(cp.ActivationKey, cp.ComputerID);

                if (ret == 0)
                {
                    // need to add to DB
                    if (!cp.Deleted)
                        DbAddComputerProperty(cp);
                }
                else
                {
                    if (cp.Deleted)
                        adp.DeleteComputer(cp.ActivationKey, cp.ComputerID);
                    else
                        adp.UpdateComputerProperty(cp.Permissions, System.DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
                }
            }
        }

        public void DbAddComputerProperty(QlmComputerProperty cp)
        {
            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
            {
                adp.Connection.ConnectionString = m_Context.ConnectionString;
            }
            // Inserts the row stamped with the current UTC time. No existence check is made here,
            // unlike TransferComputerPropertiesToDb.
            adp.AddComputer(cp.ActivationKey, cp.ComputerID, cp.Permissions, System.DateTime.UtcNow);
        }

        public void DbUpdateUserGroup(QlmComputerProperty cp)
        {
            try
            {
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
                {
                    adp.Connection.ConnectionString = m_Context.ConnectionString;
                }

                // Overwrites the Permissions of the row matching the entry's activation key and
                // computer ID and stamps it with UTC now.
                adp.UpdateComputerProperty(cp.Permissions, System.DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
            }
            catch (Exception ex)
            {
                // Failures are not rethrown. Their message is logged as event 85 of type
                // Information, so it is recorded only when loggingLevel lets that type through.
                LogEvent("DbUpdateUserGroup", 85, QlmApp.EventType.Information,
                    "QlmComputerPropertyMgr", "", ex.Message);
            }
        }
        #endregion

        #region Add,Delete methods 
        public void AddComputerProperty(QlmComputerProperty computerProperty)
        {
            // No duplicate check: adding an entry whose key and ID pair already exists gives two
            // entries, and FindComputerProperty returns the earlier one.
            mComputerProperties.Add(computerProperty);
        }
        public void DeleteComputerProperty(QlmComputerProperty computerProperty)
        {
            // Removes the entry outright, unlike setting Deleted. A later
            // TransferComputerPropertiesToDb then neither updates nor deletes its database row.
            mComputerProperties.Remove(computerProperty);
        }
        #endregion

        #region Data Properties
        public BindingList<QlmComputerProperty> ComputerProperties
        {
            // Returns the live list, so changes made through it act on the manager directly.
            get { return mComputerProperties; }
        }
        public BindingList<QlmComputerProperty> VisibleComputerProperties
        {
            get
            {
                // Builds a new list on each call holding the entries not flagged Deleted. Adding
                // to or removing from the returned list does not change the manager's list.
                BindingList<QlmComputerProperty> cpsCol = new BindingList<QlmComputerProperty>();

                foreach (QlmComputerProperty cp in mComputerProperties)
                {
                    if (!cp.Deleted)
                    {
                        cpsCol.Add(cp);
                    }
                }
                return cpsCol;
            }
        }
        #endregion

        #region XML Loading and saving
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool ret = false;
            try
            {
                // A null string throws here and ends in the catch, so both null and empty content
                // return false.
                if (xmlContent.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver keeps the parser from fetching external DTDs or
                    // entities that the content refers to.
                    doc.XmlResolver = null;

                    doc.LoadXml(xmlContent);
                    // Returns whatever LoadFromXmlDocument returns, and that call clears the list
                    // before reading.
                    return LoadFromXmlDocument(doc);
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 25, "LoadFromXml");
            }
            return ret;
        }
        public bool LoadFromXml(string filename)
        {
            bool ret = false;
            try
            {
                // A missing file returns false without logging anything, and the list is left
                // untouched.
                if (File.Exists(filename))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;

                    doc.Load(filename);
                    return LoadFromXmlDocument(doc);
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 30, "LoadFromXml");
            }
            return ret;
        }

        public bool LoadFromDb()
        {
            bool bRet = false;
            try
            {
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
                {
                    adp.Connection.ConnectionString = m_Context.ConnectionString;
                }
                CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = adp.GetAllComputerProperties();

                // Each row is appended through LoadFromXmlRequest without clearing the list first,
                // so entries already present stay and a second call doubles them. LastUpdate moves
                // and true is returned only when at least one row was read.
                if (dt.Rows.Count > 0)
                {
                    dt.CreateDataReader();

                    DataRow[] rows = new DataRow[dt.Rows.Count];

                    foreach (DataRow dr in dt.Rows)
                    {
                        LoadFromXmlRequest(dr);
                    }
                    LastUpdate = System.DateTime.UtcNow;
                    bRet = true;
                }
                if (bRet == false)
                {
                    // An empty table is logged as event 80, with both source and category set to
                    // LoadFromDb.
                    LogEvent("LoadFromDb", 80, QlmApp.EventType.Information, "LoadFromDb",
                                "", "No computer properties found.");
                }
            }
            catch (Exception ex)
            {
                // Connection or query failures land here and return false; rows appended before
                // the failure remain in the list.
                IsApp.WriteException(ex, String.Format("{0}: LoadFromDb", m_ClassName), 70, "LoadFromDb");
            }
            return bRet;
        }

        /// <summary>
        /// Loads computer property entries from XML dataset.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
        {
            bool bRet = false;
            try
            {
                // Null or empty input returns false without touching LastUpdate.
                if (String.IsNullOrEmpty(dataset))
                {
                    return false;
                }
                DataSet computerpropertysDS = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataset);

                // Only the first table is read, and its rows are appended as in LoadFromDb.
                if (computerpropertysDS != null && computerpropertysDS.Tables.Count > 0)
                {
                    foreach (DataRow dr in computerpropertysDS.Tables[0].Rows)
                    {
                        LoadFromXmlRequest(dr);
                    }
                }
                // Reached even when the parsed result is null or has no tables, so such input
                // still returns true and moves LastUpdate.
                bRet = true;

                LastUpdate = System.DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                // The failure text embeds the whole dataset string rather than the class name.
                IsApp.WriteException(ex, String.Format("{0}: LoadFromDataSet", dataset),
                        60, "CompPropMgr.LoadFromDataSet");
            }
            return bRet;
        }

        /// <summary>
        /// Loads a computer property entry from given dataset row.
        /// </summary>
        private QlmComputerProperty LoadFromXmlRequest(System.Data.DataRow dr)
        {
            QlmComputerProperty cp = null;
            try
            {
                // Key and ID are trimmed. A missing or null column gives an empty string, and a
                // missing, null or non-Int32 Permissions value gives -1. For example, a row whose
                // QlmActivationKey is "  K1 " and which has no Permissions column becomes an entry
                // with key "K1" and permissions -1.
                string activationKey = GetString(dr, "QlmActivationKey").Trim();
                string computerID = GetString(dr, "QlmComputerID").Trim();
                Int32 permissions = GetInt(dr, "Permissions");

                cp = new QlmComputerProperty(m_Context, activationKey, computerID, permissions);

                // If construction or adding throws, nothing is added and null is returned after
                // logging.
                mComputerProperties.Add(cp);

            }

            catch (Exception ex)
            {
                IsApp.WriteException(ex, String.Format("{0}: LoadFromXmlRequest XML exception",
                        m_ClassName), 65, "LoadFromXmlRequest");
            }
            return cp;
        }


        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            QlmComputerProperty cp = null;
            bool bRet = false;
            try
            {
                // The list is cleared before parsing. A failure partway leaves it holding only the
                // entries read before the bad node, and LastUpdate unchanged.
                mComputerProperties.Clear();
                // Only QlmComputerProperty children of a BrilaNorRequest root are read, which is
                // the shape SaveToXml and SaveToXmlFile write. Other nodes are ignored, and a
                // document with none of these nodes leaves the list empty and returns true.
                foreach (XmlNode node in doc.SelectNodes("BrilaNorRequest/QlmComputerProperty"))
                {
                    // Both key attributes are required: a node lacking either one throws on Value,
                    // and the whole load returns false. Permissions defaults to -1 and Deleted to
                    // false when absent. Keys are taken as written, so hyphens that SaveToXml put
                    // in place of spaces are kept.
                    string activationKey = node.Attributes["QlmActivationKey"].Value;
                    string computerID = node.Attributes["QlmComputerID"].Value;
                    Int32 permissions = IsXmlUtils.GetInt32Attribute(node, "Permissions", -1);

                    bool deleted = IsXmlUtils.GetBoolAttribute(node, "Deleted", false);

                    cp = new QlmComputerProperty(m_Context, activationKey, computerID, permissions);
                    cp.Deleted = deleted;
                    mComputerProperties.Add(cp);
                }
                bRet = true;
                LastUpdate = System.DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 35, "LoadFromXmlDocument");
            }
            return bRet;
        }


        /// <summary>
        /// Saves the computer property entries to a string of XML requests.
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
        public bool SaveToXml(out string xmlContent)
        {
            bool ret = false;
            xmlContent = string.Empty;

            try
            {
                IsXmlArgument xmlIn = new IsXmlArgument();

                xmlIn.AddFullElement("BrilaNorRequest");

                foreach (QlmComputerProperty cp in mComputerProperties)
                {
                    xmlIn.AddFullElement("QlmComputerProperty");
                    // Spaces in the activation key become hyphens, so "AB CD" is written as
                    // "AB-CD". The computer ID is written unchanged.
                    xmlIn.AddAttribute("QlmActivationKey", cp.ActivationKey.Replace(" ", "-"));
                    xmlIn.AddAttribute("QlmComputerID", cp.ComputerID);
                    xmlIn.AddAttribute("Permissions", cp.Permissions.ToString());

                    // Deleted is written only when true; an absent attribute loads back through
                    // LoadFromXmlDocument as false.
                    if (cp.Deleted)
                    {
                        xmlIn.AddAttribute("Deleted", cp.Deleted.ToString());
                    }
                    xmlIn.EndFullElement();
                }
                xmlIn.EndFullElement();

                // Each AddFullElement is paired with an EndFullElement, so the QlmComputerProperty
                // elements nest inside the single BrilaNorRequest root. On failure, xmlContent
                // stays empty and false is returned.
                xmlContent = xmlIn.GetStringFragment();
                ret = true;

            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, String.Format("{0}: SaveToXml exception", m_ClassName),
                        11, "SaveToXml");
            }

            return ret;
        }

        /// <summary>
        /// This writer emits Deleted only for entries marked deleted, as SaveToXml does. The
        /// writer is closed on success and on failure.
        /// </summary>
        public bool SaveToXmlFile(string filename)
        {
            bool ret = false;
            XmlTextWriter writer = null;
            try
            {
                // The constructor creates or overwrites the file, so a failure later in the method
                // can leave a partial file behind.
                writer = new XmlTextWriter(filename, Encoding.UTF8);

                writer.Formatting = Formatting.Indented;

                // The declaration is written as a processing instruction and names utf-8 to match
                // the writer's encoding.
                writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                writer.WriteStartElement("BrilaNorRequest");

                foreach (QlmComputerProperty cp in mComputerProperties)
                {
                    writer.WriteStartElement("QlmComputerProperty");

                    writer.WriteAttributeString("QlmActivationKey",
                                        cp.ActivationKey.Replace(" ", "-"));
                    writer.WriteAttributeString("QlmComputerID", cp.ComputerID);

                    writer.WriteAttributeString("Permissions", cp.Permissions.ToString());
                    if (cp.Deleted)
                    {
                        writer.WriteAttributeString("Deleted", cp.Deleted.ToString());
                    }
                    writer.WriteEndElement();
                }
                // WriteFullEndElement gives the root an explicit end tag, so an empty list still
                // yields a matching open and close pair.
                writer.WriteFullEndElement();

                writer.Close();

                ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, String.Format("{0}: SaveToXml exception to {1}", m_ClassName, filename),
                        10, "SaveToXmlFile");
                if (writer != null)
                {
                    try { writer.Close(); } catch { }
                }
            }
            return ret;
        }

        /// <param name="filename">The file to save the XML to.</param>
        public bool SaveToXml(string filename, string dataSet)
        {
            bool ret = false;
            XmlTextWriter writer = null;
            try
            {
                writer = new XmlTextWriter(filename, Encoding.UTF8);

                writer.Formatting = Formatting.Indented;

                writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                writer.WriteStartElement("BrilaNorRequest");

                // Entries come from the parsed dataset string, not from the in-memory list, which
                // is neither read nor changed.
                DataSet computerpropertysDS = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);

                // A null or table-less parse result still produces a file with an empty root and
                // returns true.
                if (null != computerpropertysDS && computerpropertysDS.Tables.Count > 0)
                {
                    foreach (DataRow dr in computerpropertysDS.Tables[0].Rows)
                    {
                        writer.WriteStartElement("QlmComputerProperty");

                        // Key and Permissions are trimmed but the computer ID is not, spaces are
                        // not replaced with hyphens, and no Deleted attribute is written. Missing
                        // columns give empty attribute values.
                        writer.WriteAttributeString("QlmActivationKey", GetString(dr, "QlmActivationKey").Trim());

                        writer.WriteAttributeString("Permissions", GetString(dr, "Permissions").Trim());
                        writer.WriteAttributeString("QlmComputerID", GetString(dr, "QlmComputerID"));

                        writer.WriteEndElement();
                    }
                }
                writer.WriteFullEndElement();

                writer.Close();

                ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, String.Format("{0}: SaveToXml exception to {1}", m_ClassName, filename),
                        40, "SaveToXml");
                if (writer != null)
                {
                    try { writer.Close(); } catch { }
                }
            }
            return ret;
        }

        #endregion

        #region Misc

        private string GetString(DataRow dr, string property)
        {
            try
            {
                // Returns the column's text, or an empty string when the column is absent, holds
                // DBNull, or reading it throws.
                if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
                    return dr[property].ToString();
            }
            catch
            {
                return string.Empty;
            }
            return string.Empty;
        }

        private long GetLongInt(DataRow dr, string property)
        {
            try
            {
                // The cast unboxes, so it succeeds only when the stored value is exactly Int64.
                // Any other type, or a missing or null column, gives -1.
                if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
                    return (Int64)dr[property];
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        private int GetInt(DataRow dr, string property)
        {
            try
            {
                // Same rules for Int32: a Permissions column typed as Int64, decimal or string
                // falls into the catch and yields -1, not a converted value.
                if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
                    return (Int32)dr[property];
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        private DateTime GetDateTime(DataRow dr, string property)
        {
            try
            {
                // DateTime.MinValue stands for a missing, null or wrongly typed value.
                if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
                    return (DateTime)dr[property];
            }
            catch
            {
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        private bool GetBool(DataRow dr, string property)
        {
            try
            {
                // Missing, null or non-boolean values give false, so a stored false cannot be told
                // apart from an absent value.
                if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
                    return (bool)dr[property];
            }
            catch
            {
                return false;
            }
            return false;
        }

        public QlmComputerProperty FindComputerProperty(string activationKey, string computerID)
        {
            // Null arguments throw here, since Trim is called before any check.
            activationKey = activationKey.Trim();
            computerID = computerID.Trim();

            foreach (QlmComputerProperty cp in mComputerProperties)
            {
                // Both comparisons ignore case, and the stored values are compared untrimmed.
                // Entries flagged Deleted still match, the first match in list order wins, and
                // null is returned when none match.
                if (String.Compare(activationKey, cp.ActivationKey, true) == 0)
                {
                    if (String.Compare(computerID, cp.ComputerID, true) == 0)
                    {
                        return cp;
                    }
                }
            }
            return null;
        }

        public void LogEvent(string source, Int32 eventID, QlmApp.EventType type,
            string category, string user, string details)
        {
            try
            {
                Int32 typeInt32 = (Int32)type;
                // Example: with loggingLevel 3, a type whose value is 2 gives 3 & 2 = 2 and is
                // logged. A value of 5 gives 3 & 5 = 1, which differs from 5, so it is dropped.
                if (((int)(loggingLevel & typeInt32)) != typeInt32)
                    return;

                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter evtAdapt =
                    new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
                {
                    evtAdapt.Connection.ConnectionString = m_Context.ConnectionString;
                }
                // GetUserName returns an empty string, so an empty user stays empty.
                if (String.IsNullOrEmpty(user))
                {
                    user = GetUserName();
                }

                // A null details throws on Trim. The empty catch swallows this and every database
                // error, so logging never throws to the caller.
                evtAdapt.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
            }
            catch { }
        }

        public static void LogEvent(string sqlConnectionString, string source, Int32 eventID,
                QlmApp.EventType type, string category,
                string user, string details)
        {
            try
            {
                Int32 typeInt32 = (Int32)type;
                if (((int)(loggingLevel & typeInt32)) != typeInt32)
                    return;

                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter evtAdapt =
                    new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                // The given connection string is always applied, even when empty, unlike the
                // instance overload, which falls back to the adapter's default.
                evtAdapt.Connection.ConnectionString = sqlConnectionString;

                if (String.IsNullOrEmpty(user))
                {
                    user = GetUserName();
                }
                evtAdapt.AddEvent(source, eventID, (short)type, DateTime.UtcNow,
                        category, user, details.Trim());
            }
            catch { }
        }
        private static string GetUserName()
        {
            return String.Empty;
        }
        #endregion

        #region Checking Activation and Computer IDs
        /// <summary>
        /// Checks if a Computer ID is blocked using the info from the Computer Properties table.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <returns>true if blocked, false otherwise</returns>
        public bool IsComputerIDBlocked(string activationKey, string computerID)
        {
            // A null or empty key or ID is treated as not blocked without touching the database.
            if (string.IsNullOrEmpty(activationKey) || string.IsNullOrEmpty(computerID))
            {
                return false;
            }
            // Database errors are not caught in this method and reach the caller.
            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
            CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
            if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
            {
                adp.Connection.ConnectionString = m_Context.ConnectionString;
            }
            CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt =
                adp.GetComputerProperty(activationKey, computerID);

            // When a row exists for this exact key and ID pair, its Permissions decides: -1 means
            // not blocked, GoldUsers means not blocked, and any other value means blocked.
            if (dt != null && dt.Rows.Count > 0)
            {
                CalneLio.ComputerPropertiesDs.ComputerPropertiesRow dr = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt.Rows[0];

                if (dr != null)
                {
                    int permissions = dr.Permissions;
                    if (permissions == -1)
                        return false;

                    else if (permissions != (int)QlmComputerProperty.UserGroups.GoldUsers)
                    {
                        return true;
                    }
                    return false;
                }
            }
            else
            {
                // With no row for the pair, the first row stored for the activation key is checked
                // instead, and the test is reversed: if that row's Permissions equals GoldUsers
                // the computer ID is reported blocked, otherwise it is not. A key with no rows at
                // all returns false.
                CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt2 =
                    adp.GetComputerPropertiesByActivationKey(activationKey);

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    CalneLio.ComputerPropertiesDs.ComputerPropertiesRow dr = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt2.Rows[0];
                    if (dr != null)
                    {
                        if (dr.Permissions == (int)QlmComputerProperty.UserGroups.GoldUsers)
                            return true;
                        else
                            return false;
                    }
                }
                else // This is the new computerID.
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the computerID is assigned to the given user.
        /// </summary>
        /// <param name="activationKey">The user, as defined by the activation key.</param>
        /// <param name="computerID">The computerID to check.</param>
        /// <returns>true if computerID is assigned to the given user, false otherwise.</returns>
        public bool IsComputerIDAssigned(string activationKey, string computerID)
        {
            try
            {
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adp = new
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                if (m_Context != null && !String.IsNullOrEmpty(m_Context.ConnectionString))
                {
                    adp.Connection.ConnectionString = m_Context.ConnectionString;
                }
                CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt =
                    adp.GetComputerProperty(activationKey, computerID);

                // True only when a row exists for this key and ID pair and its Permissions equals
                // GoldUsers. No row, any other value, or any exception gives false.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // See if there is a record of this. 
                    CalneLio.ComputerPropertiesDs.ComputerPropertiesRow dr =
                        (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt.Rows[0];

                    if (dr != null && dr.Permissions == (int)QlmComputerProperty.UserGroups.GoldUsers)
                        return true; // computerID was previously assigned to this user
                }
            }
            catch { }
            return false;
        }
        #endregion
    }
}
