/*
 * Keeps a set of computer property records (activation key, computer ID, access count, hidden
 * flag) in an in-memory BindingList and in a database table reached through a ComputerProperties
 * table adapter. Records enter the list from XML text, an XML file, a DataSet XML string or the
 * database; loading an XML document replaces the list, while LoadFromDb and LoadFromDataSet append
 * to it. The list can be written out as XML text or a file, or pushed to the database by
 * TransferComputerPropertiesToDb, which inserts or updates each entry. Every database method
 * builds its own adapter and points it at the context's connection string when one is set. Events
 * go to an EventLog table, filtered by a static bitmask shared by all instances, and separate
 * queries read the Status column to report whether a key and computer pair is blocked or assigned.
 */
using QlmCore;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using CalneLio;
using QlmServerHelper;


namespace QlmServerUtils
{
    public class QlmComputerPropertyMgr
    {
        private const string CLASS = "QlmComputerPropertyMgr"; // Used for event logging and exception messages.

		// Logging level defines here for speed
		public static int loggingLevel = 3;
		/// <summary>
		/// May be null; when it is null or its connection string is empty, each adapter keeps its
		/// default connection string.
		/// </summary>
		private QlmServerHelper.QlmContext m_qlmContext = null;

		private BindingList<QlmComputerProperty> m_computerProperties = new BindingList<QlmComputerProperty>(); // For computer properties as determined by the properties files.

		/// <summary>
		/// Stays MinValue until a load succeeds; only the three load paths set it, never the saves
		/// or the database writes.
		/// </summary>
		DateTime m_lastUpdate = DateTime.MinValue;

        public QlmComputerPropertyMgr(QlmServerHelper.QlmContext qlmContext )
        {
            m_qlmContext = qlmContext;
		}

		public DateTime LastUpdate { get { return m_lastUpdate; } set { m_lastUpdate = value; } }

		/// <summary>
		/// Reads every row and copies it into a new DataSet; returns null rather than an empty
		/// DataSet when the table has no rows, and database errors are not caught here.
		/// </summary>
		public DataSet DbGetAllComputerProperties()
		{
			DataSet ret = null;

			CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

			if (m_qlmContext != null)
			{
				if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
				{
					qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
				}
			}

			CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable data = qlmComputerPropertiesTableAdapter.GetData();

			if (data.Count > 0)
			{
				// Marks the rows Unchanged so the copies merged below carry no pending inserts.
				data.AcceptChanges();

				ret = new DataSet();
				// The array is sized to the row count and filled in enumeration order; Merge adds
				// a matching table to the new DataSet from the rows' own schema.
				DataRow[] rows = new DataRow[data.Count];

				int count = 0;

				foreach (DataRow dataRow in data)
				{
					rows[count] = dataRow;
					++count;
				}

				ret.Merge(rows);
			}
			else
			{
				LogEvent("", 80, QlmApp.EventType.Information, "Computer Properties", "", "No computer properties found in the database.");
			}

			return ret;
		}

		// Get the computer properties for the given activation key from the DB.
		public DataSet DbGetComputerProperties(string activationKey)
		{
			// Same copy as DbGetAllComputerProperties, limited to one activation key; no match
			// gives null and logs event 90.
			DataSet ret = null;

			CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

			if (m_qlmContext != null)
			{
				if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
				{
					qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
				}
			}

			CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable data = qlmComputerPropertiesTableAdapter.GetDataByActivationKey(activationKey);

			if (data.Count > 0)
			{
				data.AcceptChanges();

				ret = new DataSet();
				DataRow[] rows = new DataRow[data.Count];

				int count = 0;

				foreach (DataRow dataRow in data)
				{
					rows[count] = dataRow;
					++count;
				}

				ret.Merge(rows);
			}
			else
			{
				LogEvent("", 90, QlmApp.EventType.Information, "Computer Properties", "", "No computer properties found in the database for activation key.");
			}

			return ret;
		}
		
		/// <summary>
		/// For each listed entry, the Sum query for its key and computer ID chooses insert or
		/// update; with no try block, an exception ends the loop and leaves earlier entries already
		/// written.
		/// </summary>
		public void TransferComputerPropertiesToDb()
		{
			foreach (QlmComputerProperty cp in m_computerProperties)
			{
                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

				if (m_qlmContext != null)
				{
					if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
					{
						qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
					}
				}

				int? sum = qlmComputerPropertiesTableAdapter.Sum(cp.ActivationKey, cp.ComputerID);
				// A null sum is not equal to 0, so that case falls through to the update path
				// rather than the insert.
				if (sum == 0)
				{
					// Query returned zero record!
					DbAddComputerProperty(cp);
					continue;
				}

				// Update the computer property in the database.
				if (cp.Hidden)
				{
					qlmComputerPropertiesTableAdapter.Update(cp.ActivationKey, cp.ComputerID);
				}
				else
				{
					// Visible entries write their access count and the current UTC time; hidden
					// entries use the two-argument overload above.
					qlmComputerPropertiesTableAdapter.Update(cp.AccessCount, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
				}
			}
		}

		/// <summary>
		/// Inserts with no existence check of its own; TransferComputerPropertiesToDb calls it only
		/// after the Sum query returned zero. Adapter errors reach the caller.
		/// </summary>
		public void DbAddComputerProperty(QlmComputerProperty cp)
		{
			CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
				{
					qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
				}
			}

			qlmComputerPropertiesTableAdapter.Insert(cp.ActivationKey, cp.ComputerID, 
				cp.AccessCount, DateTime.UtcNow);
		}

		// Update the access count of the given computer property in the database.
		public void DbUpdateUserGroup(QlmComputerProperty cp)
		{
			try
			{
				CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
				if (m_qlmContext != null)
				{
					if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
					{
						qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
					}
				}

				// Unlike the insert, a failure here is logged as event 85 and not thrown; the log
				// entry is written only if loggingLevel admits the Information type.
				qlmComputerPropertiesTableAdapter.Update(cp.AccessCount, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
			}
			catch (Exception x)
			{
				LogEvent(Tools.GetClassAndMethodName(), 85, QlmApp.EventType.Information, "Using Model", "", x.ToString());
			}
		}

		// Add a computer property to the list.
		public void AddComputerProperty(QlmComputerProperty computerProperty)
		{
			// No duplicate check, so the same key and computer ID can appear twice;
			// FindComputerProperty then returns the first.
			m_computerProperties.Add(computerProperty);
		}
		
		// Remove a computer property from the list.
		public void DeleteComputerProperty(QlmComputerProperty computerProperty)
		{
			// Removes the first matching item from the list only, not from the database; an absent
			// item leaves the list unchanged.
			m_computerProperties.Remove(computerProperty);
		}
		
		// Get the computer property list.
		public BindingList<QlmComputerProperty> ComputerProperties
		{
			get 
			{
				// Returns the live list, so adds and removes through it change this manager's
				// state.
				return m_computerProperties;
			}
		}

		// Get the computer properties that are not hidden.
		public BindingList<QlmComputerProperty> VisibleComputerProperties
		{
			get
			{
				// Builds a new list on every get; its items are the same objects, so editing one
				// edits the manager's entry, but adding to the returned list does not.
				BindingList<QlmComputerProperty> ret = new BindingList<QlmComputerProperty>();

				foreach (QlmComputerProperty prop in m_computerProperties)
				{
					if (!prop.Hidden)
					{
						ret.Add(prop);
					}
				}

				return ret;
			}
		}

		//***********************************************************************
		//
		// Load the computer properties from the given XML text.
		//
		public bool LoadFromXmlContent(string xmlContent)
		{
			bool ret = false;

			try
			{
				// An empty string returns false without logging; a null string throws here, is
				// caught below and is logged as error 25.
				if (xmlContent.Length == 0)
				{
					return false;
				}

				XmlDocument doc = new XmlDocument();

				// Clearing the resolver keeps the parser from fetching external DTDs or entities.
				doc.XmlResolver = null;
				doc.LoadXml(xmlContent);
				ret = LoadFromXmlDocument(doc);
			}
			catch (Exception x)
			{
				QMbE.ErrorX(x, 25, "Error loading QLM file. ");
			}

			return ret;
		}


		//***********************************************************************
		//
		// Load the computer properties from the given XML file.
		//
		public bool LoadFromXml(string filename )
		{
			bool ret = false;

			try
			{
				// A missing file returns false without logging anything.
				if ( !File.Exists( filename ) )
				{
					return false;
				}

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load( filename );
				ret = LoadFromXmlDocument( doc );
			}
			catch ( Exception x )
			{
				QMbE.ErrorX(x, 30, "Error loading QLM file.");
			}

			return ret;
		}


		//***********************************************************************
		//
		// Load the computer properties from DB.
		//
		public bool LoadFromDb()
		{
			// Appends without clearing, so calling it twice duplicates every entry; Hidden is not
			// read from the rows, so entries keep the constructor's default.
			bool ret = false;

			try
			{
				// Loading the Computer Properties from the database.
				CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter ta = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();    // the required adapter.
				if (m_qlmContext != null)
				{
					if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
					{
						ta.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
					}
				}

				CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = ta.GetData();    // and get data.

				if (dt.Count > 0)
				{
					dt.AcceptChanges();

					foreach( DataRow row in dt.Rows )
					{
						// LoadComputerProperty catches its own errors, so a bad row is skipped and
						// the loop continues.
						LoadComputerProperty(row);
					}

					LastUpdate = DateTime.UtcNow;
					ret = true;
				}
				else
				{
					// An empty table returns false and leaves LastUpdate unchanged.
					LogEvent(Tools.GetClassAndMethodName(), 80, QlmApp.EventType.Information, "Using Model", "", "No Computer Properties in database at all.  Hoe???");
				}
			}
			catch ( Exception x )
			{
				MbE.Error( x, CLASS + ".LoadFromXml: There was a problem loading the '" + "' XML file.  ", 70, "Using Model" );
			}

			return ret;
		}

		//***********************************************************************
		//
		// Load the computer properties from the given dataset XML.
		//
		public bool LoadFromDataSet( string dataset )
		{
			// Only the first table is read and rows are appended; a string that parses to a
			// DataSet with no tables still returns true and sets LastUpdate.
			bool ret = false;

			try
			{
				if ( Tools.IsNullOrEmpty( dataset ) )
				{
					return false;
				}

				DataSet ds = DataSetExtension.FromXml(dataset);

				if((ds!=null) && ( ds.Tables.Count > 0 ) )
				{
					foreach( DataRow row in ds.Tables[0].Rows )
					{
						LoadComputerProperty(row);
					}
				}

				ret = true;
				LastUpdate = DateTime.UtcNow;
			}
			catch ( Exception x )
			{
				MbE.Error( x, CLASS + ".LoadFromDataSet: There was a problem loading the '" + dataset + "' dataset.", 60, "Computer Properties" );
			}

			return ret;
		}
	

		/// <summary>
		/// Missing or null columns come back as an empty string or -1, so a row is still added with
		/// those values; null is returned only when construction throws.
		/// </summary>
		private QlmComputerProperty LoadComputerProperty(DataRow dr)
		{
			QlmComputerProperty qlmComputerProperty = null;

			try
			{
				// Key and ID are trimmed here, so database entries are held without surrounding
				// spaces.
				string activationKey = Tools.Trim(GetColumnValueAsString(dr, "QlmActivationKey"));
				string computerID = Tools.Trim(GetColumnValueAsString(dr, "QlmComputerID"));
				// The helper casts the boxed value straight to int, so a column holding, say, a
				// long 5 or the string "5" throws inside it and yields -1.
				int accessCount = GetColumnValueAsInt32(dr, "QlmAccessCount");

				qlmComputerProperty = new QlmComputerProperty(  m_qlmContext,
																activationKey,
																computerID,
																accessCount); // which creates a new computer property.

				m_computerProperties.Add(qlmComputerProperty);
			}
			catch ( Exception x )
			{
				MbE.Error(x, CLASS + ".LoadComputerProperty: There was a problem loading a computer property.", 65, "Computer Properties" );
			}

			return qlmComputerProperty;
		}

		// Load the computer properties from the XML document.
		public bool LoadFromXmlDocument( XmlDocument doc )
		{
			QlmComputerProperty qlmComputerProperty = null;
			bool ret = false;
			
			try
			{
				// The list is cleared before parsing, so a failure part way leaves only the
				// entries read so far and returns false.
				m_computerProperties.Clear();
				
				// The pattern matches ComputerProperty elements at any depth, not only under
				// QlmApplication.
				foreach (XmlNode xmlNode in doc.SelectNodes("//ComputerProperty"))
				{
					// A missing key or computer ID attribute makes the indexer return null, and
					// the resulting exception ends the load.
					string key = xmlNode.Attributes["QlmActivationKey"].Value;
					string computerID = xmlNode.Attributes["QlmComputerID"].Value;
					// -1 and false are the fallback values passed for access count and hidden.
					int accessCount = XmlNodeExtension.SelectOrDefault(xmlNode, "QlmAccessCount", -1);
					bool hidden = XmlNodeExtension.SelectOrDefault(xmlNode, "QlmHidden", false);

					qlmComputerProperty = new QlmComputerProperty(
						m_qlmContext,
						key, 
						computerID,
						accessCount);

					qlmComputerProperty.Hidden = hidden;

					m_computerProperties.Add(qlmComputerProperty);
				}

				ret = true;

				LastUpdate = DateTime.UtcNow;
			}
			catch ( Exception x )
			{
				QMbE.ErrorX(x, 35, "Error loading QLM Computername file.");
			}

			return ret;
		}
		
		// Save the computer properties to XML text.
		public bool SaveToXml( out string xmlContent)
		{            
            bool ret = false; 

			xmlContent = string.Empty;

			try
			{
				IsUtils.IsXmlArgument is_xml = new IsUtils.IsXmlArgument();

				is_xml.AddOElement("QlmApplication");

				QlmComputerProperty cp;

				foreach (var item in m_computerProperties)
				{
					cp = (QlmComputerProperty)item;
					
					is_xml.AddOElement("ComputerProperty");
					
					// Dashes are stripped, so "AB-CD-EF" is written as "ABCDEF"; after a reload
					// FindComputerProperty matches only the dashless form, and a null key throws
					// and returns false.
					is_xml.AddNameValue("QlmActivationKey", cp.ActivationKey.Replace("-", ""));
					is_xml.AddNameValue("QlmComputerID", cp.ComputerID);
					is_xml.AddNameValue("QlmAccessCount", cp.AccessCount.ToString());

					// The hidden state is only saved when set.
					if (cp.Hidden)
					{
						is_xml.AddNameValue("QlmHidden", cp.Hidden.ToString());
					}
																
					// This is required because this current node ALWAYS has data so we must explicitly call clos.
					is_xml.CloseElement();
				}

				is_xml.CloseElement();

				xmlContent = is_xml.ToString();
				ret = true;
			}
			catch ( Exception x )
			{
				MbE.Error( x, CLASS + ".SaveToXml: There was a problem saving the license to xml.  ", 11, "Computer Properties" );
			}

			return ret;
		}

		//***********************************************************************
		//
		// Save the computer properties to an xml file.
		public bool SaveToXmlFile(string filename )
		{
			bool ret = false;

			try
			{
				// The file is created or overwritten; unlike the text form, Hidden is never
				// written here.
				XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);

				writer.Formatting = Formatting.Indented;
				writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
				writer.WriteStartElement("QlmApplication");

				QlmComputerProperty cp;

				foreach (var item in m_computerProperties)
				{
					cp = (QlmComputerProperty)item;
					
					writer.WriteStartElement("ComputerProperty");
					
					writer.WriteAttributeString("QlmActivationKey", cp.ActivationKey.Replace("-", ""));
					writer.WriteAttributeString("QlmComputerID", cp.ComputerID);
					writer.WriteAttributeString("QlmAccessCount", cp.AccessCount.ToString());
							
					writer.WriteEndElement();
				}

				// WriteEndDocument closes the still-open QlmApplication element before the writer
				// is closed.
				writer.WriteEndDocument();

				writer.Close();

				ret = true;
			}
			catch ( Exception x )
			{
				MbE.Error( x, CLASS + ".SaveToXml: There was a problem saving the license to '" + filename + "'.  ", 10, "Computer Properties" );
			}

			return ret;
		}

		//***********************************************************************
		//
		public bool SaveToXml( string filename, string dataSet )
		{
			bool ret = false;

			try
			{
				XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);

				writer.Formatting = Formatting.Indented;
				writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
				writer.WriteStartElement("QlmApplication");

				DataSet ds = DataSetExtension.FromXml(dataSet);

				if((ds!=null) && ( ds.Tables.Count > 0 ) )
				{
					foreach( DataRow row in ds.Tables[0].Rows )
					{
						writer.WriteStartElement("ComputerProperty");
					
						writer.WriteAttributeString("QlmActivationKey", Tools.Trim(GetColumnValueAsString(row,"QlmActivationKey")));
						writer.WriteAttributeString("QlmComputerID", Tools.Trim(GetColumnValueAsString(row,"QlmComputerID")));
						// Access count is copied as text, with no trimming or integer conversion.
						writer.WriteAttributeString("QlmAccessCount", GetColumnValueAsString(row,"QlmAccessCount"));
					
						writer.WriteEndElement();
					}
				}

				writer.WriteEndDocument();

				writer.Close();

				ret = true;
			}
			catch ( Exception x )
			{
				MbE.Error( x, CLASS + ".SaveToXml: There was a problem saving the license to '" + filename + "'.  ", 40, "Computer Properties" );
			}

			return ret;
		}


		/// <summary>
		/// Get the value as string from the given column.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <returns></returns>
		private string GetColumnValueAsString(DataRow row, string column)
		{
			// An absent column, a DBNull value or a conversion error each yield an empty string.
			try
			{
				if (row.Table.Columns.Contains(column))
				{
					if (!row.IsNull(column))
					{
						return Convert.ToString(row[column]);
					}
				}
			}
			catch
			{
				return string.Empty;
			}

			return string.Empty;
		}


		/// <summary>
		/// Get the value as int32 from the given column.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <returns></returns>
		private int GetColumnValueAsInt32(DataRow row, string column)
		{
			try
			{
				if (row.Table.Columns.Contains(column))
				{
					if (!row.IsNull(column))
					{
						// An unboxing cast succeeds only for an Int32 value; any other type throws
						// and the catch returns -1, the same value as an absent or null column.
						return (int)row[column];
					}
				}
			}
			catch
			{
				return -1;
			}

			return -1;
		}


		//***********************************************************************
		//
		// FindComputerProperty
		// Currently not very efficience but workable
		public QlmComputerProperty FindComputerProperty( string activationKey, string computerID )
		{
			activationKey = Tools.Trim(activationKey); // avoid null ref if null.
			computerID = Tools.Trim(computerID);

			// Linear scan comparing case-insensitively; the arguments are trimmed but stored
			// values are compared as held, so a stored key with surrounding spaces never matches.
			// Null is returned when nothing matches.
			foreach (var item in m_computerProperties)
			{
				QlmComputerProperty cp = (QlmComputerProperty)item;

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


		// Log an event to the EventLog table if the type is enabled by the logging level.
		public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
            try
			{
				CalneLio.EventLogDsTableAdapters.EventLogTableAdapter qlmEventLogTableAdapter = null;

				int iType = (int)type;

				// Example: with loggingLevel 3, a type of value 2 passes because 3 & 2 == 2, while
				// a type of value 4 gives 3 & 4 == 0 and returns without writing.
				if ((loggingLevel & iType) != iType)
				{
					return;
				}

				qlmEventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

				if (m_qlmContext != null)
				{
					if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
					{
						qlmEventLogTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
					}
				}

				// Not done in this lib so we do it here.
				if (Tools.IsNullOrEmpty(user))
				{
					// GetEventLogUser returns an empty string, so the user column stays empty.
					user = GetEventLogUser();
				}
	
				// The type is stored as a short and details are trimmed; any connection or insert
				// error is swallowed, so logging never throws to the caller.
				qlmEventLogTableAdapter.Insert(source, 
					eventID, 
					(short)type, 
					DateTime.UtcNow,
                    category, 
					user, 
					Tools.Trim(details));
            }
			catch
			{
				return;
			}
		}


        /// <summary>
        /// Log an event to the EventLog table of the given database if the type
        /// is enabled by the logging level.
        /// 
        /// This static method allows usage by functionality that is not QlmComputerProperties but
        /// uses the EventLog table.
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
			// Uses the same shared loggingLevel filter, but sets the given connection string
			// unconditionally instead of reading a context.
			try
			{
				int iType = (int)type;

				if ((loggingLevel & iType) != iType)
				{
					return;
				}

				CalneLio.EventLogDsTableAdapters.EventLogTableAdapter ta = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

				ta.Connection.ConnectionString = sqlConnectionString;

				// Not done in this lib so we do it here.
				if (Tools.IsNullOrEmpty(user))
				{
					user = GetEventLogUser();
                }

				ta.Insert(source, eventID, (short)type, 
					DateTime.UtcNow, category, user, Tools.Trim(details));
            }
			catch
			{
            }
		}


		/// <summary>
		/// Always returns an empty string.
		/// </summary>
		private static string GetEventLogUser()
		{
			return string.Empty;
		}

		/// <summary>
		/// Query to see if the activationkey and computerID is blocked from using license.
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerID"></param>
		/// <returns></returns>
		public bool IsComputerIDBlocked(string activationKey, string computerID)
		{
			// An empty key or computer ID returns false without querying; database errors in the
			// queries below are not caught.
			if (Tools.IsNullOrEmpty(activationKey) || Tools.IsNullOrEmpty(computerID))
			{
				return false;
			}

			CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
				{
					qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
				}
			}

			CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = qlmComputerPropertiesTableAdapter.GetDataByActivationKeyAndComputerID(activationKey, computerID);    // and get data.

			// If there is a result...
			if (dt != null && dt.Count > 0)
			{
                // Only the first returned row is considered. Example: Status 0 returns true, while
                // Status 1 or -1 returns false.
                CalneLio.ComputerPropertiesDs.ComputerPropertiesRow cpRow = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt[0];

                if (cpRow != null)
                {
                    int status = cpRow.Status;

                    // Failed to read the status.
                    if (status == -1)
					{
						return false;
					}

					if (status != 1)
					{
						return true;
					}

					return false;
				}
			}
			else
			{
				// Query for only the activation key, if this exists then the user has a license,
				// is currently waiting for approval, so query only on activation key.
				CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt2 = qlmComputerPropertiesTableAdapter.GetDataByActivationKey(activationKey);    // and get data.

				// If there is a result...
				if (dt2 != null && dt2.Count > 0)
				{
					CalneLio.ComputerPropertiesDs.ComputerPropertiesRow cpRow = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt2[0];

					if (cpRow != null)
					{
						// In this key-only fallback the sense differs from the pair branch: a
						// first row with Status 1 returns true and any other status returns false.
						if (cpRow.Status == 1)
						{
							return true;
						}

						return false;
					}
				}
				else
				{
					// Neither the pair nor the key exists, so the computer is not treated as
					// blocked.
					return false;
				}
			}

			return false;
		}


		/// <summary>
		/// Query if the given activation key and computerID is already
		/// approved for use.
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerID"></param>
		/// <returns></returns>
		public bool IsComputerIDAssigned(string activationKey, string computerID)
		{
			try
			{
				// Returns true only when the first row for the exact pair has Status 1; no row, a
				// null table or any exception gives false. Arguments go to the query untrimmed and
				// unchecked.
				CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter qlmComputerPropertiesTableAdapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
				if (m_qlmContext != null)
				{
					if (!Tools.IsNullOrEmpty(m_qlmContext.SqlConnectionString))
					{
						qlmComputerPropertiesTableAdapter.Connection.ConnectionString = m_qlmContext.SqlConnectionString;
					}
				}

				CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = qlmComputerPropertiesTableAdapter.GetDataByActivationKeyAndComputerID(activationKey, computerID);    // and get data.

				// If there is a result...
				if (dt != null)
				{
                    if (dt.Count > 0)
                    {
                        CalneLio.ComputerPropertiesDs.ComputerPropertiesRow cpRow = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt[0];

                        if (cpRow != null)
                        {
                            if (cpRow.Status == 1)
                            {
                                return true;
                            }
                        }
                    }
				}
            }
			catch
			{
            }

			return false;
        }
    }
}
