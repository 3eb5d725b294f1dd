/*
 * Keeps an in-memory BindingList of computer properties, each pairing an activation key with a
 * computer ID and a user group, and moves it between the database, XML text or files, and
 * serialized data sets. Each database method builds a fresh table adapter and points it at the
 * context's connection string when that string is non-empty. The load methods fill the list
 * through AddComputerProperty and stamp LastUpdate. TransferComputerPropertiesToDb pushes the list
 * back, inserting or updating each entry. Blocking and assignment checks query the database
 * directly and decide from the row's UserGroup value, and events go to an event-log table filtered
 * by a bitmask level.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using QlmServerUtils;

using QlmServerDataType;
using CalneLio;

namespace QlmServerUtils
{
	public class QlmComputerPropertyMgr
	{
		private const string ClassName = "QlmComputerPropertyMgr";
		
		/// <summary>
		/// Supplies the database connection string; may be null, in which case every adapter keeps
		/// its default connection.
		/// </summary>
		private QlmServerHelper.QlmContext qlmContext;
		/// <summary>
		/// Shared by every load, save and lookup method; loads append to it and only
		/// LoadFromXmlDocument clears it first.
		/// </summary>
		private BindingList< QlmComputerProperty > computerProperties = new BindingList<QlmComputerProperty>();
		/// <summary>
		/// MinValue until a successful load sets it to the current time.
		/// </summary>
		private DateTime mLastUpdate = DateTime.MinValue;

		/// <summary>
		/// Bitmask shared by both LogEvent overloads; an event is stored only if every bit of its
		/// type value is also set here.
		/// </summary>
		public static int loggingLevel = 3;

		public QlmComputerPropertyMgr(QlmServerHelper.QlmContext qlmContext)
		{
			this.qlmContext = qlmContext;
			IsUtils.LogMethod(this);
		}

		public DateTime LastUpdate
		{
			get
			{
				return mLastUpdate;
			}
			set
			{
				mLastUpdate = value;
			}
		}
		
        /// <summary>
        /// Returns all rows copied into a new DataSet, or null after logging event 80 when the
        /// table is empty. Rows are gathered into an array first because DataSet.Merge takes a
        /// DataRow array, and the merge creates a matching table inside the new DataSet.
        /// </summary>
        public DataSet DbGetAllComputerProperties()
        {
			DataSet ds;
			DataRow[] dataRows;
			int rowCount;
			
			ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

			// make sure our connection string is set in the sql adapter
			if (qlmContext != null)
			{
				if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
				{
					U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
				}
			}
			
			ComputerPropertiesDs.ComputerPropertiesDataTable dataTable = adapter.GetAllComputerPropertiesData();

			if (dataTable.Rows.Count > 0)
			{
				dataRows = new DataRow[dataTable.Rows.Count];
				rowCount = 0;
				foreach (DataRow dataRow in dataTable.Rows)
				{
					dataRows[rowCount] = dataRow;
					rowCount += 1;
				}
				ds = new DataSet();
				ds.Merge(dataRows);
				return ds;
			}
			else
			{
                LogEvent(ClassName + ".GetAllComputerProperties", 80, QlmApp.EventType.Information, "Database", "", "no computer ids were found");
			}

			return null;
		}

		
  
		/// <summary>
		/// Same as DbGetAllComputerProperties but limited to rows for one activation key; an empty
		/// result logs event 90 and returns null.
		/// </summary>
		public DataSet DbGetComputerProperties(string activationKey)
		{
			DataSet ds;
			DataRow[] dataRows;
			int rowCount;

			ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

			// make sure our connection string is set in the sql adapter
			if (qlmContext != null)
			{
				if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
				{
					U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
				}
			}

			ComputerPropertiesDs.ComputerPropertiesDataTable dataTable = adapter.GetComputerPropertiesDataByActivationKey(activationKey);

			if (dataTable.Rows.Count > 0)
			{
				dataRows = new DataRow[dataTable.Rows.Count];
				rowCount = 0;
				foreach (DataRow dataRow in dataTable.Rows)
				{
					dataRows[rowCount] = dataRow;
					rowCount += 1;
				}
				ds = new DataSet();
				ds.Merge(dataRows);
				return ds;
			}
			else
			{
				LogEvent(ClassName + ".GetComputerProperties", 90, QlmApp.EventType.Information, "Database", "", "no computer ids were found");
			}
			
			return null;
		}

       /// <summary>
       /// Pushes every in-memory entry to the database, building one adapter per entry. The
       /// adapter's IsComputerIDAssigned query result is cast to int?. A result of 0 inserts the
       /// entry. Otherwise visible entries are only marked visible, and the others get their user
       /// group and timestamp rewritten.
       /// </summary>
       public void TransferComputerPropertiesToDb()
        {
            // for each license, add it in our db if it
            // doesn't already exist.

           foreach (QlmComputerProperty cp in computerProperties)
		   {
				ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
				
				// make sure our connection string is set in the data adapter
				if (qlmContext != null)
				{
					if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
					{
						U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
					}
				}

               int? computerID = (int?)adapter.IsComputerIDAssigned(cp.ActivationKey, cp.ComputerID);
				// A null query result compares unequal to 0, so it takes the update branch rather
				// than the insert.
				if (computerID == 0)
                   DbAddComputerProperty(cp);
               else
               {
				   if (cp.isVisible)
				   {
					   // make sure it's marked visible
					   adapter.MarkComputerPropertyVisible(cp.ActivationKey, cp.ComputerID);
				   }
				   else
				   {
					   // update the user group
					   adapter.UpdateUserGroup(cp.UserGroup, DateTime.Now, cp.ActivationKey, cp.ComputerID);
				   }
               }
			}
		}

		/// <summary>
		/// Inserts one row stamped with the current time, with no existence check;
		/// TransferComputerPropertiesToDb does its check before calling this.
		/// </summary>
		public void DbAddComputerProperty(QlmComputerProperty cp)
        {
			ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

			// make sure our connection string is set in the sql adapter
			if (qlmContext != null)
			{
				if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
				{
					U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
				}
			}

			adapter.AddComputerPropertyData(cp.ActivationKey, cp.ComputerID, cp.UserGroup, DateTime.Now);
        }

        /// <summary>
        /// Rewrites the user group and timestamp for the row matching the key and computer ID; any
        /// exception, including a connection failure, is logged as event 85 and not rethrown.
        /// </summary>
        public void DbUpdateUserGroup(QlmComputerProperty cp)
        {
            try
            {
				ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

				// make sure our connection string is set in the sql adapter
				if (qlmContext != null)
				{
					if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
					{
						U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
					}
				}
				
				adapter.UpdateUserGroup(cp.UserGroup, DateTime.Now, cp.ActivationKey, cp.ComputerID);
            }
            catch (Exception ex)
            {
                LogEvent(ClassName + ".DbUpdateUserGroup", 85, QlmApp.EventType.Information, "Database", "", ex.Message);
            }
        }

		/// <summary>
		/// Appends without checking for an existing entry with the same key and ID.
		/// </summary>
		public void AddComputerProperty(QlmComputerProperty computerProperty)
		{
			computerProperties.Add(computerProperty);
		}
		
		/// <summary>
		/// Removes the first entry the list's equality check matches; nothing happens if none
		/// matches.
		/// </summary>
		public void DeleteComputerProperty(QlmComputerProperty computerProperty)
		{
			computerProperties.Remove(computerProperty);
		}
		
		public BindingList< QlmComputerProperty > ComputerProperties
		{
			get
			{
				return computerProperties;
			}
		}
		
		/// <summary>
		/// Builds a new list on every read, so adding to the result does not change the stored
		/// list, though the entries themselves are shared.
		/// </summary>
		public BindingList< QlmComputerProperty > VisibleComputerProperties
		{
			get
			{
				BindingList <QlmComputerProperty> visibleComputerProperties = new BindingList<QlmComputerProperty>();
				
				foreach (QlmComputerProperty computerProperty in computerProperties)
				{
					if (computerProperty.isVisible)
					{
						visibleComputerProperties.Add(computerProperty);
					}
				}
				return visibleComputerProperties;
			}
		}

		/// <summary>
		/// Parses XML text and hands the document to LoadFromXmlDocument. Null or empty text, or a
		/// parse error, returns false without touching the list.
		/// </summary>
		public bool LoadFromXmlContent(string xmlContent)
		{
			bool isValid = false;
			XmlDocument doc;
			
			try
			{
				if (!string.IsNullOrEmpty(xmlContent))
				{
					//create an xml document in memory
					doc = new XmlDocument();
					// With no resolver, external DTDs and entities referenced by the text are not
					// fetched while loading.
					doc.XmlResolver = null;
					//load the XML file
					doc.LoadXml(xmlContent);
					isValid = LoadFromXmlDocument(doc);
				}
			}
			catch (Exception ex)
			{
				IsUtils.TraceException(ex, 25, "loading from XmlDocument");
			}
			return isValid;
		}

		/// <summary>
		/// Like LoadFromXmlContent but reads a file; a missing file returns false, and errors are
		/// traced with code 30 rather than thrown.
		/// </summary>
		public bool LoadFromXml(string filename)
		{
			bool isValid = false;
			XmlDocument doc;
			
			try
			{
				if (File.Exists(filename))
				{
					//create an xml document in memory
					doc = new XmlDocument();

					//load the XML file
					doc.Load(filename);
					isValid = LoadFromXmlDocument(doc);
				}
			}
			catch (Exception ex)
			{
				IsUtils.TraceException(ex, 30, "loading from file");
			}
			return isValid;
		}
		
		/// <summary>
		/// Reads every row into the list through UpdateComputerProperty, appending after existing
		/// entries without clearing. Returns true and stamps LastUpdate only when at least one row
		/// came back. An empty table logs event 80 and returns false, and exceptions are written
		/// with code 70.
		/// </summary>
		public bool LoadFromDb()
		{
            bool isValid = false;

            try
            {
                ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
				
				// make sure our connection string is set in the data adapter
				if (qlmContext != null)
				{
					if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
					{
						U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
					}
				}
				
                ComputerPropertiesDs.ComputerPropertiesDataTable dataTable = adapter.GetAllComputerPropertiesData();
                
                if (dataTable.Rows.Count > 0)
                {
                    DataRow[] rows = new DataRow[dataTable.Rows.Count];
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
						UpdateComputerProperty(dataRow);
                    }
                    LastUpdate = DateTime.Now;
                    isValid = true; 
                }

				if (!isValid)
				{
					LogEvent(ClassName + ".LoadComputerPropertiesFromDb", 80, QlmApp.EventType.Information, ClassName + ".LoadComputerPropertiesFromDb", "", "no computer ids were found so we created the table");
				}
            }
            catch (Exception ex)
            {
                IsExceptionManager.WriteException(ex, "Could not get license info from database " + "", 70, ClassName + ".LoadComputerPropertiesFromDb");
            }

            return isValid;
		}

        /// <summary>
        /// Rebuilds a DataSet from its string form and adds each row of the first table. Empty
        /// input returns false, but a null or table-less result still returns true and stamps
        /// LastUpdate, since only an exception leaves the result false.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
        {
            bool isValid = false;

            try
            {
                if (string.IsNullOrEmpty(dataset))
                {
                    return false;
                }

                DataSet ds = IsDataSetHelper.FromString(dataset);
                
                if ((ds != null) && (ds.Tables.Count > 0))
                {
					foreach (DataRow dataRow in ds.Tables[0].Rows)
					{
						UpdateComputerProperty(dataRow);
					}
                }
                isValid = true;
                LastUpdate = DateTime.Now;

            }
            catch (Exception ex)
            {
                IsExceptionManager.WriteException(ex, string.Format("Could not get license info from dataset {0}", dataset), 60, ClassName + ".LoadLicenseInfoFromDataSet");
            }

            return isValid;
        }

		/// <summary>
		/// Creates an entry from one row's ActivationKey, ComputerID and ComputerName and appends
		/// it. Missing or null columns come back as empty text or -1, and any exception is logged
		/// with code 65 and yields null.
		/// </summary>
		private QlmComputerProperty UpdateComputerProperty(DataRow dataRow)
		{
			QlmComputerProperty computerProperty = null;
			
			try
			{
				string activationKey = U.RemoveNullChars(GetDataRowField(dataRow, "ActivationKey"));
				int computerID = GetDataRowIntField(dataRow, "ComputerID");
				string computerName = U.RemoveNullChars(GetDataRowField(dataRow, "ComputerName"));
				
				computerProperty = new QlmComputerProperty(qlmContext, activationKey, computerName, computerID);
				AddComputerProperty(computerProperty);
			}
			catch (Exception ex)
			{
				IsExceptionManager.WriteException(ex, "Could not update license info in data grid" + "", 65, ClassName + ".LoadLicenseFromDataRow");
			}

			return computerProperty;
		}
		
		/// <summary>
		/// Clears the list, then builds one entry per selected cp node from its activation_key, id,
		/// name and v attributes. A missing name reads as -1 and a missing v as false. A missing
		/// activation_key or id throws on .Value; the catch then returns false, and the list keeps
		/// only the nodes read before that one.
		/// </summary>
		public bool LoadFromXmlDocument(XmlDocument doc)
		{
			QlmComputerProperty cp = null;
			bool isValid = false;
			try
			{
				computerProperties.Clear();

				foreach (XmlNode node in doc.SelectNodes("cp"))
				{
                    string activationKey = node.Attributes["activation_key"].Value;
                    string computerID = node.Attributes["id"].Value;
                    int userGroup = XmlUtils.XmlGetAttributeIntValue(node, "name", -1);
                    bool isVisible = XmlUtils.GetBooleanAttributeValue(node, "v", false);
					
					cp = new QlmComputerProperty(qlmContext, activationKey, computerID, userGroup);
					cp.isVisible = isVisible;

					AddComputerProperty(cp);
				}
				
				isValid = true;
				
                LastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                IsUtils.TraceException(ex, 35, "LoadFromXmlDocument exception in xml doc");
            }

            return isValid;
        }

		/// <summary>
		/// Serializes the list as a qlm element holding one cp element per entry, using the
		/// attribute names LoadFromXmlDocument reads; xmlContent stays empty on failure.
		/// </summary>
		public bool SaveToXml(out string xmlContent)
		{
			bool isValid = false;
			xmlContent = string.Empty;

			try
			{
				IsUtils.IsXmlArgument writer = new IsUtils.IsXmlArgument();
				writer.WriteStartElement("qlm");

				foreach (QlmComputerProperty cp in computerProperties)
				{
					writer.WriteStartElement("cp");
					writer.WriteAttributeString("activation_key", XmlUtils.RemoveNullChars(cp.ActivationKey));
					writer.WriteAttributeString("id", cp.ComputerID);
					writer.WriteAttributeString("name", cp.UserGroup.ToString());
					// v is written only for visible entries, and the loader's false default covers
					// its absence.
					if (cp.isVisible)
					{
						writer.WriteAttributeString("v", cp.isVisible.ToString());
					}
					writer.WriteEndElement(); // cp
				}
				writer.WriteEndElement();        // QLM

				xmlContent = writer.ToString();
				isValid = true;
			}
			catch (Exception ex)
			{
				IsExceptionManager.WriteException(ex, "saving xml content", 11, ClassName + ".SaveToXml");
			}
			return isValid;
		}

        /// <summary>
        /// Writes the list to a UTF-8 indented file; the key goes in a ck attribute and no
        /// visibility flag is stored.
        /// </summary>
        public bool SaveToXmlFile(string filename)
        {
            XmlTextWriter xmlWriter;
            bool isValid = false;

            try
            {
                xmlWriter = new XmlTextWriter(filename, Encoding.UTF8);
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("qlm");

                foreach (QlmComputerProperty cp in computerProperties)
                {
					xmlWriter.WriteStartElement("cp");
					xmlWriter.WriteAttributeString("ck", XmlUtils.RemoveNullChars(cp.ActivationKey));
					xmlWriter.WriteAttributeString("id", cp.ComputerID);
					xmlWriter.WriteAttributeString("name", cp.UserGroup.ToString());
					xmlWriter.WriteEndElement(); // cp
                }
                // WriteEndDocument closes the still-open qlm element before the file is closed.
                xmlWriter.WriteEndDocument();     // QLM
                xmlWriter.Close();
                isValid = true;
            }
            catch (Exception e)
            {
                IsExceptionManager.WriteException(e, string.Format("Exception serializing user data to {0}", filename), 10, ClassName + ".SaveToXmlFile");
            }
            return isValid;
        }

		/// <summary>
		/// Writes rows from a serialized data set straight to a file, without touching the list.
		/// Each row gives id, ck and comments attributes, which are empty when the column is absent
		/// or null.
		/// </summary>
		public bool SaveToXml(string filename, string dataSet)
		{
			XmlTextWriter xmlWriter;
			DataSet ds = null;
			bool isValid = false;

			try
			{
				xmlWriter = new XmlTextWriter(filename, Encoding.UTF8);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("qlm");
				ds = IsDataSetHelper.FromString(dataSet);
				if ((ds != null) && (ds.Tables.Count > 0))
				{
					foreach (DataRow dataRow in ds.Tables[0].Rows)
					{
						xmlWriter.WriteStartElement("cp");
	                    xmlWriter.WriteAttributeString("id", XmlUtils.RemoveNullChars(GetDataRowField(dataRow, "ComputerID")));
						xmlWriter.WriteAttributeString("ck", XmlUtils.RemoveNullChars(GetDataRowField(dataRow, "ActivationKey")));
						xmlWriter.WriteAttributeString("comments", GetDataRowField(dataRow, "comments"));
						xmlWriter.WriteEndElement(); // cp
					}
				}
				xmlWriter.WriteEndDocument();  // QLM
				xmlWriter.Close();
				isValid = true;
			}
			catch (Exception e)
			{
				IsExceptionManager.WriteException(e, string.Format("Exception serializing user data to {0}", filename), 40, ClassName + ".SaveAsXml");
			}
			return isValid;
		}

		/// <summary>
		/// Returns the column's text, or an empty string when the column is missing, the value is
		/// DBNull, or the conversion throws.
		/// </summary>
		private string GetDataRowField(DataRow dataRow, string field)
		{
			try
			{
				if (dataRow.Table.Columns.Contains(field))
				{
					if (!dataRow.IsNull(field))
					{
						return dataRow[field].ToString();
					}
				}
				return "";
			}
			catch
			{
				return "";
			}
		}
		
		/// <summary>
		/// Unboxes directly, so the stored value must already be a long. An int column, for
		/// example, makes the cast throw and the method returns -1, the same as for a missing or
		/// null column.
		/// </summary>
		private long GetDataRowLongField(DataRow dataRow, string field)
		{
			try
			{
				if (dataRow.Table.Columns.Contains(field))
				{
					if (!dataRow.IsNull(field))
					{
						return (long)dataRow[field];
					}
				}
				return -1;
			}
			catch
			{
				return -1;
			}
		}
		
		/// <summary>
		/// Same pattern with int: a column holding a long, or a string such as "5", fails the
		/// unboxing cast and yields -1.
		/// </summary>
		private int GetDataRowIntField(DataRow dataRow, string field)
		{
			try
			{
				if (dataRow.Table.Columns.Contains(field))
				{
					if (!dataRow.IsNull(field))
					{
						return (int)dataRow[field];
					}
				}
				return -1;
			}
			catch
			{
				return -1;
			}
		}
		
		/// <summary>
		/// Returns DateTime.MinValue for a missing, null or non-DateTime value.
		/// </summary>
		private DateTime GetDataRowDateField(DataRow dataRow, string field)
		{
			try
			{
				if (dataRow.Table.Columns.Contains(field))
				{
					if (!dataRow.IsNull(field))
					{
						return (DateTime)dataRow[field];
					}
				}
				return DateTime.MinValue;
			}
			catch
			{
				return DateTime.MinValue;
			}
		}
		
		/// <summary>
		/// Returns false for a missing, null or non-boolean value, so a stored false cannot be told
		/// apart from an absent one.
		/// </summary>
		private bool GetDataRowBoolField(DataRow dataRow, string field)
		{
			try
			{
				if (dataRow.Table.Columns.Contains(field))
				{
					if (!dataRow.IsNull(field))
					{
						return (bool)dataRow[field];
					}
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		
		/// <summary>
		/// Returns the first entry whose key and computer ID both match ignoring case, or null.
		/// Both inputs pass through IsUtils.SafeString before comparing.
		/// </summary>
		public QlmComputerProperty FindComputerProperty(string activationKey, string computerID)
		{
			activationKey = IsUtils.SafeString(activationKey);
			computerID = IsUtils.SafeString(computerID);
			
			foreach (QlmComputerProperty cp in computerProperties)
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

		/// <summary>
		/// Writes one event row, using the context's connection string when it is set. With
		/// loggingLevel 3, a type value of 2 passes (3 &amp; 2 = 2) while 4 is dropped (3 &amp; 4 =
		/// 0). An empty user is replaced by GetRunningAccount, and every exception, including
		/// database failures, is swallowed inside the method.
		/// </summary>
		public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			try
			{
				// discard the event if not configured to handle it
				if ((loggingLevel & (int)type) != (int)type)
				{
					return;
				}
				
				EventLogDsTableAdapters.EventLogTableAdapter adapter = new EventLogDsTableAdapters.EventLogTableAdapter();

				// make sure our connection string is set in the adapter
				if (qlmContext != null)
				{
					if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
					{
						U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
					}
				}

				if (string.IsNullOrEmpty(user))
				{
					user = GetRunningAccount();
				}
				
				adapter.AddEventData(source, (int?)eventID, (short?)(short)type, DateTime.Now, category, user, IsUtils.SafeString(details));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Static variant for callers without an instance; the given connection string is applied
		/// unconditionally rather than only when non-empty.
		/// </summary>
		public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			try
			{
				// discard the event if not configured to handle it
				if ((loggingLevel & (int)type) != (int)type)
				{
					return;
				}

				EventLogDsTableAdapters.EventLogTableAdapter adapter = new EventLogDsTableAdapters.EventLogTableAdapter();

                // make sure our connection string is set in the sql adapter
                U.SetAdapterConnection(adapter.Connection, sqlConnectionString);

                if (string.IsNullOrEmpty(user))
					{
					user = GetRunningAccount();
				}

				adapter.AddEventData(source, (int?)(int)eventID, (short?)(short)type, DateTime.Now, category, user, IsUtils.SafeString(details));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns an empty string, so an empty user stays empty in the stored event.
		/// </summary>
		private static string GetRunningAccount()
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Answers from the database, not the list, and an empty key or ID returns false. If a row
		/// exists for the exact pair, its UserGroup decides: -1 or 1 gives false, any other value
		/// true. Otherwise the first row for the key alone is used, where only UserGroup 1 gives
		/// true, and no row at all gives false. Example: an exact row with UserGroup 0 returns
		/// true; with no exact row, a key row with UserGroup 1 also returns true.
		/// </summary>
		public bool IsComputerIDBlocked(string activationKey, string computerID)
		{
			if (string.IsNullOrEmpty(activationKey) || string.IsNullOrEmpty(computerID))
			{
				return false;
			}

			ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

			// make sure our connection string is set in the data adapter
			if (qlmContext != null)
			{
				if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
				{
					U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
				}
			}

			ComputerPropertiesDs.ComputerPropertiesDataTable dataTable = adapter.GetComputerPropertiesData(activationKey, computerID);

			if ((dataTable != null) && (dataTable.Rows.Count > 0))
			{

				ComputerPropertiesDs.ComputerPropertiesRow comp = (ComputerPropertiesDs.ComputerPropertiesRow)dataTable.Rows[0];
				if (comp != null)
				{
					int computerIDAssigned = comp.UserGroup;
					if (computerIDAssigned == -1)
					{
						return false;
					}
					else if (computerIDAssigned == 1)
					{
						return false;
					}
					return true;
				}
			}
			else
			{
				// Fallback when the pair has no row: the first row stored for the activation key
				// stands in for it.
				ComputerPropertiesDs.ComputerPropertiesDataTable defaultDataTable = adapter.GetComputerPropertiesDataByActivationKey(activationKey);
				if ((defaultDataTable != null) && (defaultDataTable.Rows.Count > 0))
				{

					ComputerPropertiesDs.ComputerPropertiesRow defaultCp = (ComputerPropertiesDs.ComputerPropertiesRow)defaultDataTable.Rows[0];
					if (defaultCp != null)
					{
						if (defaultCp.UserGroup == 1)
						{
							return true;
						}
						return false;
					}
				}
				else
				{
					// if the computerID is not found, assume it hasn't been blocked
					return false;
				}
			}
			return false;
		}
		
		
		// We return true only if explicitly found, otherwise return false, meaning the
		// computerID has not been assigned to this activation key.
		public bool IsComputerIDAssigned(string activationKey, string computerID)
		{
			// Only the first row for the pair is checked, and only UserGroup 1 counts as assigned.
			// Any other value, including -1, falls through to false, as does any exception from
			// the adapter or the query.
			ComputerPropertiesDs.ComputerPropertiesRow comp;

			try
			{
				ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

				// make sure our connection string is set in the data adapter
				if (qlmContext != null)
				{
					if (!string.IsNullOrEmpty(qlmContext.DbConnectionString))
					{
						U.SetAdapterConnection(adapter.Connection, qlmContext.DbConnectionString);
					}
				}

				ComputerPropertiesDs.ComputerPropertiesDataTable dataTable = adapter.GetComputerPropertiesData(activationKey, computerID);

				if ((dataTable != null) && (dataTable.Rows.Count > 0))
				{
					comp = (ComputerPropertiesDs.ComputerPropertiesRow) dataTable.Rows[0];

					if ((comp != null) && (comp.UserGroup == 1))
					{
						return true;
					}
				}
			}
			catch
			{}
			
			// the computerID is not listed, return false
			return false;
		}
	}

}
