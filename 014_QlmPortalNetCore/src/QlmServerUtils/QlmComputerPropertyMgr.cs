/*
 * Keeps an in-memory list of computer property entries, each pairing an activation key with a
 * computer ID, a permissions value and a deleted flag. It moves that list between XML text, XML
 * files, a DataSet serialized as XML and the computer-properties database table. Loaders fill the
 * shared list and stamp LastUpdate, while the savers and TransferComputerPropertiesToDb read it
 * back out. Each method that reaches a table builds a fresh adapter and points it at the context's
 * connection string when one is set. The blocked and assigned checks query the database directly,
 * and events go to the event-log table, filtered by a shared bit mask.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using IsUtils;
using CalneLio;
using CalneLio.ComputerPropertiesDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;

namespace QlmServerUtils
{
	public class QlmComputerPropertyMgr
	{
		private const string ModuleName = "QlmComputerPropertyMgr";
		/// <summary>
		/// May be null, in which case each adapter keeps the connection string it was created with.
		/// It is also passed into every entry this manager builds.
		/// </summary>
		QlmServerHelper.QlmContext _qlmContext;
		/// <summary>
		/// The working set shared by all loaders, savers and TransferComputerPropertiesToDb.
		/// Entries flagged Deleted stay in it so that a later transfer can remove their rows.
		/// </summary>
		BindingList<QlmComputerProperty> _computerProperties = new BindingList<QlmComputerProperty>();
		/// <summary>
		/// Holds tick 0 until a load succeeds, after which loaders set it to the current UTC time.
		/// </summary>
		DateTime _lastUpdate = new DateTime(0L);
		/// <summary>
		/// A bit mask shared by every instance and by the static LogEvent overload. An event is
		/// written only when all bits of its type value are set here: with 7, a type value of 4
		/// passes (7 &amp; 4 = 4) but 8 is dropped (7 &amp; 8 = 0).
		/// </summary>
		public static int loggingLevel = 7;

		public QlmComputerPropertyMgr(QlmServerHelper.QlmContext qlmContext)
		{
			_qlmContext = qlmContext;
			Init();
		}

		/// <summary>
		/// Lets bound list controls edit, remove and add entries in the shared list.
		/// </summary>
		private void Init()
		{
			_computerProperties.AllowEdit = true;
			_computerProperties.AllowRemove = true;
			_computerProperties.AllowNew = true;
		}

		public DateTime LastUpdate
		{
			get
			{
				return _lastUpdate;
			}
			set
			{
				_lastUpdate = value;
			}
		}

		/// <summary>
		/// Returns a new DataSet holding all rows of the table. When the table is empty, it logs an
		/// event and returns null.
		/// </summary>
		public DataSet DbGetAllComputerProperties()
		{
			ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
			if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}
			ComputerPropertiesDs.ComputerPropertiesDataTable allComputerProperties = adapter.GetAllComputerProperties();
			allComputerProperties.CreateDataReader();
			if (allComputerProperties.Rows.Count > 0)
			{
				DataSet dataSet = new DataSet();
				// The rows are gathered into an array because DataSet.Merge takes a DataRow[].
				// Merging also creates the matching table in the new DataSet.
				DataRow[] array = new DataRow[allComputerProperties.Rows.Count];
				int num = 0;
				foreach (DataRow dataRow in allComputerProperties.Rows)
				{
					array[num] = dataRow;
					num += 1;
				}
				dataSet.Merge(array);
				return dataSet;
			}
			LogEvent(ResourceStrings.GetString(194205), 175, QlmApp.EventType.Info, ResourceStrings.GetString(191386), "", ResourceStrings.GetString(191858));
			return null;
		}

		/// <summary>
		/// Works like DbGetAllComputerProperties but is limited to the rows for one activation key.
		/// It returns null after logging when no row matches.
		/// </summary>
		public DataSet DbGetComputerProperties(string activationKey)
		{
			ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
			if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}
			ComputerPropertiesDs.ComputerPropertiesDataTable computerPropertiesByActivationKey = adapter.GetComputerPropertiesByActivationKey(activationKey);
			computerPropertiesByActivationKey.CreateDataReader();
			if (computerPropertiesByActivationKey.Rows.Count > 0)
			{
				DataSet dataSet = new DataSet();
				DataRow[] array = new DataRow[computerPropertiesByActivationKey.Rows.Count];
				int num = 0;
				foreach (DataRow dataRow in computerPropertiesByActivationKey.Rows)
				{
					array[num] = dataRow;
					num += 1;
				}
				dataSet.Merge(array);
				return dataSet;
			}
			LogEvent(ResourceStrings.GetString(192010), 13, QlmApp.EventType.Info, ResourceStrings.GetString(192110), "", ResourceStrings.GetString(192070));
			return null;
		}

		/// <summary>
		/// Writes the list to the table one entry at a time. A missing pair is inserted, a Deleted
		/// entry has its row removed, and any other entry has its permissions and timestamp
		/// updated. Nothing catches exceptions here, so a failure stops the loop after earlier
		/// entries have already been written.
		/// </summary>
		public void TransferComputerPropertiesToDb()
		{
			foreach (QlmComputerProperty current in _computerProperties)
			{
				ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
				if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}
				// Counts the rows for this activation key and computer ID pair. For example, a
				// count of 1 on a non-deleted entry leads to an update.
				int? num3 = adapter.ComputerExists(current.ActivationKey, current.ComputerID);
				// Entries marked Deleted are never inserted. A null count does not
				// equal 0, so it goes on to delete or update.
				if (num3 == 0 && !current.Deleted)
				{
					DbAddComputerProperty(current);
				}
				else if (current.Deleted)
				{
					adapter.DeleteComputer(current.ActivationKey, current.ComputerID);
				}
				else
				{
					adapter.UpdateComputerProperty(current.Permissions, DateTime.UtcNow, current.ActivationKey, current.ComputerID);
				}
			}
		}

		/// <summary>
		/// Inserts one row stamped with the current UTC time. It does not check for an existing
		/// row; TransferComputerPropertiesToDb makes that check before calling it.
		/// </summary>
		public void DbAddComputerProperty(QlmComputerProperty cp)
		{
			ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
			if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}
			adapter.AddComputer(cp.ActivationKey, cp.ComputerID, cp.Permissions, DateTime.UtcNow);
		}

		/// <summary>
		/// Updates the permissions and UTC timestamp of the row that matches the entry's key and
		/// computer ID. Failures are logged and not rethrown, so the caller cannot tell whether the
		/// update happened.
		/// </summary>
		public void DbUpdateUserGroup(QlmComputerProperty cp)
		{
			try
			{
				ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
				if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}
				adapter.UpdateComputerProperty(cp.Permissions, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
			}
			catch (Exception ex)
			{
				LogEvent(ResourceStrings.GetString(192479), 252, QlmApp.EventType.Info, ResourceStrings.GetString(192274), "", ex.Message);
			}
		}

		/// <summary>
		/// Changes only the list. Nothing reaches the database until TransferComputerPropertiesToDb
		/// runs.
		/// </summary>
		public void AddComputerProperty(QlmComputerProperty computerProperty)
		{
			_computerProperties.Add(computerProperty);
		}

		/// <summary>
		/// Removes the entry outright, unlike setting Deleted. A later transfer therefore leaves
		/// that entry's row in the table.
		/// </summary>
		public void DeleteComputerProperty(QlmComputerProperty computerProperty)
		{
			_computerProperties.Remove(computerProperty);
		}

		/// <summary>
		/// Returns the live list, so changes made through it affect this manager directly.
		/// </summary>
		public BindingList<QlmComputerProperty> ComputerProperties
		{
			get
			{
				return _computerProperties;
			}
		}

		/// <summary>
		/// Builds a new list on each read, holding only the non-deleted entries. Adding to or
		/// removing from it leaves the manager's list unchanged, but the entries themselves are
		/// shared.
		/// </summary>
		public BindingList<QlmComputerProperty> VisibleComputerProperties
		{
			get
			{
				BindingList<QlmComputerProperty> bindingList = new BindingList<QlmComputerProperty>();
				foreach (QlmComputerProperty current in _computerProperties)
				{
					if (!current.Deleted)
					{
						bindingList.Add(current);
					}
				}
				return bindingList;
			}
		}

		/// <summary>
		/// Parses XML text and replaces the list through LoadFromXmlDocument. Empty text returns
		/// false without logging; null text throws inside the try block, is logged, and also
		/// returns false.
		/// </summary>
		public bool LoadFromXmlContent(string xmlContent)
		{
			bool flag = false;
			try
			{
				if (xmlContent.Length == 0)
				{
					return false;
				}
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver set, external resources referenced by the XML are not fetched
				// during parsing.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xmlContent);
				flag = LoadFromXmlDocument(xmlDocument);
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, 25, ResourceStrings.GetString(192345));
			}
			return flag;
		}

		/// <summary>
		/// Returns false without logging when the file does not exist. Parse and load errors are
		/// logged and also return false.
		/// </summary>
		public bool LoadFromXml(string filename)
		{
			bool flag = false;
			try
			{
				if (!File.Exists(filename))
				{
					return false;
				}
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(filename);
				flag = LoadFromXmlDocument(xmlDocument);
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, 23, ResourceStrings.GetString(190214));
			}
			return flag;
		}

		/// <summary>
		/// Appends one entry per row without clearing the list first, so calling it after another
		/// load duplicates entries. It returns true only when at least one row exists; an empty
		/// table is logged and leaves LastUpdate unchanged.
		/// </summary>
		public bool LoadFromDb()
		{
			bool flag = false;
			try
			{
				ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
				if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}
				ComputerPropertiesDs.ComputerPropertiesDataTable allComputerProperties = adapter.GetAllComputerProperties();
				allComputerProperties.CreateDataReader();
				if (allComputerProperties.Rows.Count > 0)
				{
					foreach (DataRow dataRow in allComputerProperties.Rows)
					{
						// A row that fails to convert is logged and skipped, and the load still
						// counts as successful.
						LoadComputerPropertyRow(dataRow);
					}
					LastUpdate = DateTime.UtcNow;
					flag = true;
				}
				else
				{
					LogEvent(ResourceStrings.GetString(138336), 175, QlmApp.EventType.Info, ResourceStrings.GetString(138336), "", ResourceStrings.GetString(138363));
				}
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format(ResourceStrings.GetString(138326)), 43, ResourceStrings.GetString(138336));
			}
			return flag;
		}

		/// <summary>
		/// Appends an entry for each row of the first table of a DataSet given as XML, again
		/// without clearing the list. It returns true even when the XML yields no DataSet or no
		/// tables, as long as nothing throws.
		/// </summary>
		public bool LoadFromDataSet(string dataset)
		{
			bool flag = false;
			try
			{
				if (string.IsNullOrEmpty(dataset))
				{
					return false;
				}
				DataSet dataSet = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataset);
				if (dataSet != null && dataSet.Tables.Count > 0)
				{
					foreach (DataRow dataRow in dataSet.Tables[0].Rows)
					{
						LoadComputerPropertyRow(dataRow);
					}
				}
				flag = true;
				LastUpdate = DateTime.UtcNow;
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format(ResourceStrings.GetString(138617), dataset), 21, ResourceStrings.GetString(136668));
			}
			return flag;
		}

		/// <summary>
		/// Builds one entry from a row and adds it to the list, or returns null when conversion
		/// throws. A missing text column gives an empty string, and a missing or non-int
		/// permissions value gives -1. Deleted is not set here.
		/// </summary>
		private QlmComputerProperty LoadComputerPropertyRow(DataRow dr)
		{
			QlmComputerProperty result = null;
			try
			{
				string activationKey = GetStringProperty(dr, ResourceStrings.GetString(136555)).Trim();
				string computerID = GetStringProperty(dr, ResourceStrings.GetString(133623)).Trim();
				int permissions = GetInt32Property(dr, ResourceStrings.GetString(133409));
				result = new QlmComputerProperty(_qlmContext, activationKey, computerID, permissions);
				_computerProperties.Add(result);
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format(ResourceStrings.GetString(133421)), 35, ResourceStrings.GetString(133389));
			}
			return result;
		}

		/// <summary>
		/// Clears the list and refills it from every matched node, so it replaces the contents
		/// rather than appending. When their attributes are absent, permissions default to -1 and
		/// Deleted to false.
		/// </summary>
		public bool LoadFromXmlDocument(XmlDocument doc)
		{
			bool flag = false;
			try
			{
				_computerProperties.Clear();
				foreach (XmlNode xmlNode in doc.SelectNodes(ResourceStrings.GetString(133493)))
				{
					// If a node lacks this attribute or the computer ID attribute, the indexer
					// returns null and reading Value throws. The load then returns false, leaving
					// only the nodes read so far in the list.
					string activationKey = xmlNode.Attributes[ResourceStrings.GetString(133795)].Value;
					string computerID = xmlNode.Attributes[ResourceStrings.GetString(133805)].Value;
					int permissions = IsXmlUtils.GetInt32Attribute(xmlNode, ResourceStrings.GetString(133816), -1);
					bool deleted = IsXmlUtils.GetBoolAttribute(xmlNode, ResourceStrings.GetString(133764), false);
					QlmComputerProperty qlmComputerProperty = new QlmComputerProperty(_qlmContext, activationKey, computerID, permissions);
					qlmComputerProperty.Deleted = deleted;
					_computerProperties.Add(qlmComputerProperty);
				}
				flag = true;
				LastUpdate = DateTime.UtcNow;
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, 27, ResourceStrings.GetString(133777));
			}
			return flag;
		}

		/// <summary>
		/// Serializes every entry, Deleted ones included, as children of one root element. On
		/// failure, xmlContent stays empty and the method returns false.
		/// </summary>
		public bool SaveToXml(out string xmlContent)
		{
			bool flag = false;
			xmlContent = string.Empty;
			try
			{
				IsXmlArgument isXmlArgument = new IsXmlArgument();
				isXmlArgument.AddFullElement(ResourceStrings.GetString(133690));
				foreach (QlmComputerProperty current in _computerProperties)
				{
					isXmlArgument.AddFullElement(ResourceStrings.GetString(133660));
					// Every occurrence of a resource-defined substring is stripped from the
					// written key; the in-memory value is left unchanged.
					isXmlArgument.AddAttribute(ResourceStrings.GetString(133753), current.ActivationKey.Replace(ResourceStrings.GetString(131462), ""));
					isXmlArgument.AddAttribute(ResourceStrings.GetString(133649), current.ComputerID);
					isXmlArgument.AddAttribute(ResourceStrings.GetString(133741), current.Permissions.ToString());
					if (current.Deleted)
					{
						isXmlArgument.AddAttribute(ResourceStrings.GetString(132470), current.Deleted.ToString());
					}
					isXmlArgument.EndFullElement();
				}
				isXmlArgument.EndFullElement();
				xmlContent = isXmlArgument.GetStringFragment();
				flag = true;
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format(ResourceStrings.GetString(132738)), 147, ResourceStrings.GetString(132803));
			}
			return flag;
		}

		/// <summary>
		/// Writes the list to an indented UTF-8 file that starts with a processing instruction and
		/// has one child element per entry. Any error is logged and returns false.
		/// </summary>
		public bool SaveToXmlFile(string filename)
		{
			bool flag = false;
			try
			{
				XmlTextWriter xmlTextWriter = new XmlTextWriter(filename, Encoding.UTF8);
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.WriteProcessingInstruction(ResourceStrings.GetString(132682), ResourceStrings.GetString(146614));
				xmlTextWriter.WriteStartElement(ResourceStrings.GetString(146586));
				// The deletion attribute is written only when true, matching the loader's default
				// of false.
				foreach (QlmComputerProperty current in _computerProperties)
				{
					xmlTextWriter.WriteStartElement(ResourceStrings.GetString(146668));
					xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(146651), current.ActivationKey.Replace(ResourceStrings.GetString(146439), ""));
					xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(146890), current.ComputerID);
					xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(144168), current.Permissions.ToString());
					if (current.Deleted)
					{
						xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(133764), current.Deleted.ToString());
					}
					xmlTextWriter.WriteEndElement();
				}
				xmlTextWriter.WriteFullEndElement();
				xmlTextWriter.Close();
				flag = true;
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format(ResourceStrings.GetString(144130), filename), 141, ResourceStrings.GetString(144203));
			}
			return flag;
		}

		/// <summary>
		/// Converts a DataSet given as XML into the file format, reading three columns from each
		/// row of its first table. Missing or null columns are written as empty strings, and the
		/// finally block closes the writer if an error left it open.
		/// </summary>
		public bool SaveToXml(string filename, string dataSet)
		{
			bool flag = false;
			XmlTextWriter xmlTextWriter = null;
			try
			{
				xmlTextWriter = new XmlTextWriter(filename, Encoding.UTF8);
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.WriteProcessingInstruction(ResourceStrings.GetString(144585), ResourceStrings.GetString(144589));
				xmlTextWriter.WriteStartElement(ResourceStrings.GetString(144624));
				DataSet dataSet2 = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
				if (dataSet2 != null && dataSet2.Tables.Count > 0)
				{
					foreach (DataRow dataRow in dataSet2.Tables[0].Rows)
					{
						xmlTextWriter.WriteStartElement(ResourceStrings.GetString(144857));
						xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(144699), GetStringProperty(dataRow, ResourceStrings.GetString(144646)).Trim());
						xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(144434), GetStringProperty(dataRow, ResourceStrings.GetString(144387)).Trim());
						// Unlike the two values above, this value is not trimmed.
						xmlTextWriter.WriteAttributeString(ResourceStrings.GetString(144397), GetStringProperty(dataRow, ResourceStrings.GetString(144839)));
						xmlTextWriter.WriteEndElement();
					}
				}
				xmlTextWriter.WriteFullEndElement();
				xmlTextWriter.Close();
				flag = true;
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format(ResourceStrings.GetString(144660), filename), 31, ResourceStrings.GetString(142214));
			}
			finally
			{
				if (xmlTextWriter != null && xmlTextWriter.WriteState != WriteState.Closed)
				{
					xmlTextWriter.Close();
				}
			}
			return flag;
		}

		/// <summary>
		/// Returns the column's text, or an empty string when the column is absent, the value is
		/// DBNull, or the access throws.
		/// </summary>
		private string GetStringProperty(DataRow dr, string property)
		{
			try
			{
				if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
				{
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
		/// Returns -1 when the column is absent or null. It also returns -1 when the stored value
		/// is not boxed as a long, because the unboxing cast throws instead of converting.
		/// </summary>
		private long GetInt64Property(DataRow dr, string property)
		{
			try
			{
				if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
				{
					return (long)dr[property];
				}
			}
			catch
			{
				return -1L;
			}
			return -1L;
		}

		/// <summary>
		/// The cast only unboxes an int. For example, a column holding the long value 5 throws
		/// InvalidCastException and yields -1, the same result as a missing column.
		/// </summary>
		private int GetInt32Property(DataRow dr, string property)
		{
			try
			{
				if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
				{
					return (int)dr[property];
				}
			}
			catch
			{
				return -1;
			}
			return -1;
		}

		/// <summary>
		/// Falls back to tick 0 for a missing, null or non-DateTime value.
		/// </summary>
		private DateTime GetDateTimeProperty(DataRow dr, string property)
		{
			try
			{
				if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
				{
					return (DateTime)dr[property];
				}
			}
			catch
			{
				return new DateTime(0L);
			}
			return new DateTime(0L);
		}

		/// <summary>
		/// Falls back to false for a missing, null or non-bool value, so a failed read looks the
		/// same as a stored false.
		/// </summary>
		private bool GetBooleanProperty(DataRow dr, string property)
		{
			try
			{
				if (dr.Table.Columns.Contains(property) && !dr.IsNull(property))
				{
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
		/// Trims both arguments and compares them case-insensitively with the stored values,
		/// returning the first match (Deleted or not) or null. Stored values are not trimmed, so a
		/// stored key with trailing spaces never matches, and null arguments throw.
		/// </summary>
		public QlmComputerProperty FindComputerProperty(string activationKey, string computerID)
		{
			activationKey = activationKey.Trim();
			computerID = computerID.Trim();
			foreach (QlmComputerProperty current in _computerProperties)
			{
				if (string.Compare(activationKey, current.ActivationKey, true) == 0)
				{
					if (string.Compare(computerID, current.ComputerID, true) == 0)
					{
						return current;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Writes an event row when the type passes the loggingLevel mask. An empty user is
		/// replaced by GetUser, which returns an empty string. Every failure, including a null
		/// details value, is swallowed, so logging does not interrupt the caller.
		/// </summary>
		public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			try
			{
				int num = (int)type;
				if ((loggingLevel & num) == num)
				{
					EventLogTableAdapter adapter = new EventLogTableAdapter();
					if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
					{
						adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
					}
					if (string.IsNullOrEmpty(user))
					{
						user = GetUser();
					}
					adapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A static variant that takes the connection string directly. It assigns the string to the
		/// adapter even when it is empty.
		/// </summary>
		public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			try
			{
				int num = (int)type;
				if ((loggingLevel & num) == num)
				{
					EventLogTableAdapter eventLogTableAdapter = new EventLogTableAdapter();
					eventLogTableAdapter.Connection.ConnectionString = sqlConnectionString;
					if (string.IsNullOrEmpty(user))
					{
						user = GetUser();
					}
					eventLogTableAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
			}
		}

		private static string GetUser()
		{
			return string.Empty;
		}

		/// <summary>
		/// Queries the database, not the list, and returns false for empty arguments. If a row
		/// exists for this exact pair, Permissions of -1 or 1 means not blocked, and any other
		/// value, such as 0 or 2, means blocked.
		/// </summary>
		public bool IsComputerIDBlocked(string activationKey, string computerID)
		{
			if (string.IsNullOrEmpty(activationKey) || string.IsNullOrEmpty(computerID))
			{
				return false;
			}
			ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
			if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}
			ComputerPropertiesDs.ComputerPropertiesDataTable computerProperty = adapter.GetComputerProperty(activationKey, computerID);
			if (computerProperty != null && computerProperty.Rows.Count > 0)
			{
				ComputerPropertiesDs.ComputerPropertiesRow computerPropertiesRow = (ComputerPropertiesDs.ComputerPropertiesRow)computerProperty.Rows[0];
				if (computerPropertiesRow != null)
				{
					int permissions = computerPropertiesRow.Permissions;
					if (permissions == -1)
					{
						return false;
					}
					if (permissions != 1)
					{
						return true;
					}
					return false;
				}
			}
			else
			{
				// With no row for this pair, only the first row returned for the key decides:
				// Permissions 1 there means blocked, and any other value, or no row at all, means
				// not blocked.
				ComputerPropertiesDs.ComputerPropertiesDataTable computerPropertiesByActivationKey = adapter.GetComputerPropertiesByActivationKey(activationKey);
				if (computerPropertiesByActivationKey != null && computerPropertiesByActivationKey.Rows.Count > 0)
				{
					ComputerPropertiesDs.ComputerPropertiesRow computerPropertiesRow2 = (ComputerPropertiesDs.ComputerPropertiesRow)computerPropertiesByActivationKey.Rows[0];
					if (computerPropertiesRow2 != null)
					{
						if (computerPropertiesRow2.Permissions == 1)
						{
							return true;
						}
						return false;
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
		/// Returns true only when a row exists for this exact pair with Permissions 1. A missing
		/// row, any other value or a database error gives false.
		/// </summary>
		public bool IsComputerIDAssigned(string activationKey, string computerID)
		{
			try
			{
				ComputerPropertiesTableAdapter adapter = new ComputerPropertiesTableAdapter();
				if (_qlmContext != null && !string.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}
				ComputerPropertiesDs.ComputerPropertiesDataTable computerProperty = adapter.GetComputerProperty(activationKey, computerID);
				if (computerProperty != null && computerProperty.Rows.Count > 0)
				{
					ComputerPropertiesDs.ComputerPropertiesRow computerPropertiesRow = (ComputerPropertiesDs.ComputerPropertiesRow)computerProperty.Rows[0];
					if (computerPropertiesRow != null && computerPropertiesRow.Permissions == 1)
					{
						return true;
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
