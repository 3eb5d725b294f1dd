using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using QlmDbUtils;
using QlmBusinessLibrary;
using QlmBaseLibrary;
using QlmVersioningUtils;

using QlmServerHelper;
using CalneLio;
using CalneLio.QueriesDsTableAdapters;


namespace QlmServerUtils
{
	/// <summary>
	/// A class that reads all the queries from the database and provides
	/// utility functions based on the queries
	/// </summary>
	public partial class IsQueriesMgr
	{
		private const string	CLASS_NAME = "IsQueriesMgr";

		private List<IsQuery> queries = new List<IsQuery>();
		private string			filename = string.Empty;

		private QlmContext		qlmContext;
		public SqlSettings		sqlSettings = new SqlSettings();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QlmServerUtils.IsQueriesMgr"></see> class.
		/// </summary>
		public IsQueriesMgr()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QlmServerUtils.IsQueriesMgr"></see> class.
		/// </summary>
		/// <param name="qlmContext">QLM context.</param>
		public IsQueriesMgr(QlmContext qlmContext)
		{
			this.qlmContext = qlmContext;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QlmServerUtils.IsQueriesMgr"></see> class.
		/// </summary>
		/// <param name="qlmContext">QLM context.</param>
		/// <param name="sqlDateQuote">Sql date quote.</param>
		/// <param name="sqlDateFieldFormat">Sql date field format.</param>
		/// <param name="sqlDateTimeFormat">Sql date time format.</param>
		/// <param name="sqlDateValueFormat">Sql date value format.</param>
		/// <param name="dbEngine">Db engine.</param>
		public IsQueriesMgr(QlmContext qlmContext, string sqlDateQuote,
			string sqlDateFieldFormat, string sqlDateTimeFormat,
			string sqlDateValueFormat, string dbEngine)
		{
			this.sqlSettings.sqlDateQuote = sqlDateQuote;
			this.sqlSettings.dbEngine = dbEngine;
			this.sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
			this.qlmContext = qlmContext;
			this.sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;
			this.sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QlmServerUtils.IsQueriesMgr"></see> class.
		/// </summary>
		/// <param name="qlmContext">QLM context.</param>
		/// <param name="_sqlSettings">Sql settings.</param>
		public IsQueriesMgr(QlmContext qlmContext, SqlSettings _sqlSettings)
		{
			this.sqlSettings = _sqlSettings;
			this.qlmContext = qlmContext;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QlmServerUtils.IsQueriesMgr"></see> class.
		/// Copy constructor
		/// </summary>
		/// <param name="qlmContext">QLM context.</param>
		/// <param name="src">Source.</param>
		public IsQueriesMgr(QlmContext qlmContext, IsQueriesMgr src)
		{
			this.qlmContext = qlmContext;

			// Each query is rebuilt field by field so that the new manager does not share IsQuery
			// instances with the source. The SQL settings are not copied and keep their defaults.
			foreach (IsQuery sqry in src.queries)
			{
				IsQuery qry = new(sqry.Name, sqry.SelectClause, sqry.From, sqry.Where, sqry.SmartProcessing, sqry.IsRef, sqry.UserID, sqry.OrgID, sqry.Id);
				qry.LoggedOnUser = sqry.LoggedOnUser;
				qry.CommissionGroup = sqry.CommissionGroup;
				this.AddQuery(qry);
			}
		}

		/// <summary>
		/// Determines whether a query with the given name exists.
		/// </summary>
		/// <returns><c>true</c> if the query exists; otherwise, <c>false</c>.</returns>
		/// <param name="queryName">Query name.</param>
		public bool QueryExists(string queryName)
		{
			if (queries == null) return false;

			foreach (IsQuery qry in queries)
			{
				if (string.Compare(qry.Name, queryName, true) == 0) return true;
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the queries.
		/// </summary>
		/// <value>The queries.</value>
		public List<IsQuery> Queries
		{
			get
			{
				return queries;
			}
			set
			{
				queries = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the file the queries were loaded from.
		/// </summary>
		public string Filename
		{
			get
			{
				return filename;
			}
			set
			{
				filename = value;
			}
		}

		/// <summary>
		/// Reloads this instance from a XML file
		/// The file must have been loaded by LoadQueries
		/// </summary>
		/// <returns><c>true</c> if this instance reload; otherwise, <c>false</c>.</returns>
		public bool Reload()
		{
			if (File.Exists(filename) && LoadQueries(filename))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Loads queries saved into the database as a QlmDataSet
		/// </summary>
		/// <returns><c>true</c> if this instance load queries from db; otherwise, <c>false</c>.</returns>
		/// <param name="errorMessage">Error message.</param>
		public bool LoadQueriesFromDb(out string errorMessage)
		{
			errorMessage = string.Empty;
			bool bRet = true;

			QueriesTableAdapter ta = new();
			// The adapter keeps its built-in connection string unless the context supplies one.
			if (qlmContext != null)
			{

				if (!string.IsNullOrEmpty(qlmContext.SrvDbConnString))
				{
					ta.Connection.ConnectionString = qlmContext.SrvDbConnString;
				}
			}

			// Existing queries are dropped before reading, so a failure partway through leaves
			// only the rows read so far.
			if (queries == null) queries = new List<IsQuery>();
			else queries.Clear();

			foreach (QueriesDs.QueriesRow row in ta.GetData())
			{
				// A bad row is skipped and its message is appended to the others. The method then
				// returns false, but the good rows stay loaded.
				try
				{
					IsQuery qry = new(row.QueryName, row.SelectClause, row.MainViewName, row.WhereClause, row.SmartProcessing, row.IsRef, row.UserID, row.OrganizationID, row.ID);
					queries.Add(qry);
				}
				catch (Exception ex)
				{
					bRet = false;
					errorMessage = QlmStringUtils.ConcatenateWithSeparator(errorMessage, ex.Message);
				}
			}

			return bRet;
		}

		/// <summary>
		/// Loads the queries from a QLM file
		/// </summary>
		/// <returns><c>true</c>, if queries was loaded, <c>false</c> otherwise.</returns>
		/// <param name="filename">Filename.</param>
		public bool LoadQueries(string filename)
		{
			bool bRet = false;
			string qryname = string.Empty;

			// The list is cleared even when the file is missing, so a failed load always leaves
			// the manager empty.
			queries.Clear();

			if (!File.Exists(filename))
			{
				Logger2.Log(string.Format(QlmString.IS_QUERIES_FILE_NOT_FOUND, filename), 40, QlmString.IS_QUERIES_LOAD_QUERIES_SRC);
				return false;
			}
			else
			{
				// The file name is only recorded when the file exists, so Reload keeps pointing at
				// the last file that was found.
				this.filename = filename;
			}

			try
			{
				XmlDocument xdoc = new();
				// With no resolver, external DTDs and entities are not fetched while loading.
				xdoc.XmlResolver = null;
				xdoc.Load(filename);
				foreach (XmlNode node in xdoc.SelectNodes(QlmString.IS_QUERIES_QUERY_PATH))
				{
					string uid = string.Empty, cg = null, seldef = null, loggedOnUser = null;
					bool smartProcessing = false, isRef = false;
					try
					{
						qryname = Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_QRY_NAME);
						// An absent smart-processing node defaults to true, while an absent IsRef
						// node defaults to false.
						if (Tools.HasValue(node, QlmString.IS_QUERY_SAVED_SMART_PROCESSING, out string stemp)) smartProcessing = QlmStringUtils.StringToBool(stemp);
						else smartProcessing = true;

						// This property is used for backwards compatibility.
						// When true, it indicates the value have been saved with the { } and that we must not process them
						// When false (==the value does not exists or is different from "true"), it means that the values have
						// been saved without { } and that we have to process them (for query 'Expiring Licenses', for example)
						if (Tools.HasValue(node, QlmString.IS_QUERY_SAVED_IS_REF, out stemp)) isRef = QlmStringUtils.StringToBool(stemp);
						else isRef = false;

						uid = Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_USER_ID);

						// New to 20.0
						seldef = Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_SELECT_CLAUSE);
						// When the select clause is empty, as in files without that node, the
						// default select clause is used.
						if (seldef.Length == 0) seldef = QlmString.IS_QUERY_SAVED_SELECT_CLAUSE_DEF;

						IsQuery qry = new(
							qryname,
							seldef,
							Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_MAIN_VIEW_NAME),
							Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_WHERE_CLAUSE),
							smartProcessing,
							isRef,
							uid,
							Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_ORG_ID),
							Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_ID));

						cg = Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_COMMISSION_GROUP);
						if (!string.IsNullOrEmpty(cg)) qry.CommissionGroup = cg;

						loggedOnUser = Tools.GetNodeValue(node, QlmString.IS_QUERY_SAVED_LOGGED_ON_USER);
						if (!string.IsNullOrEmpty(loggedOnUser)) qry.LoggedOnUser = loggedOnUser;

						queries.Add(qry);
					}
					catch (Exception ex) { ErrorLogger.LogException(ex, string.Format(QlmString.IS_QUERIES_UNABLE_TO_LOAD_QUERY, qryname, filename), 60, QlmString.IS_QUERIES_LOAD_QUERIES_SRC); }
				}

				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, string.Format(QlmString.IS_QUERIES_UNABLE_TO_LOAD_QUERIES, filename), 5, QlmString.IS_QUERIES_LOAD_QUERIES_SRC);
			}

			return bRet;
		}

		/// <summary>
		/// Loads the queries from a dataset
		/// This function is the only one used to load queries from the server,
		/// hence the list of required fields
		/// </summary>
		/// <returns><c>true</c>, if from data set was loaded, <c>false</c> otherwise.</returns>
		/// <param name="dataSet">Data set.</param>
		public bool LoadFromDataSet(string dataSet)
		{
			DataTable dataTable = null;
			bool bRet = true;

			try
			{
				// Clear the queries
				queries.Clear();
				if (string.IsNullOrEmpty(dataSet)) return false;

				DataSet ds = new();
				using (StringReader sr = new(dataSet))
				{
					using (XmlReader reader = XmlReader.Create(sr))
					{
						ds.ReadXml(reader);
					}
				}

				// Only the first table is read, and any other tables are ignored.
				if (ds.Tables.Count == 0) return false;

				// The queries are in the first table
				dataTable = ds.Tables[0];

				foreach (DataRow dr in dataTable.Rows)
				{
					try
					{
						IsQuery qry = new(
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_QRY_NAME),
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_SELECT_CLAUSE),
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_MAIN_VIEW_NAME),
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_WHERE_CLAUSE),
							GetDrBoolValue(dr, QlmString.IS_QUERY_SAVED_SMART_PROCESSING),
							GetDrBoolValue(dr, QlmString.IS_QUERY_SAVED_IS_REF),
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_USER_ID),
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_ORG_ID),
							GetDrValue(dr, QlmString.IS_QUERY_SAVED_ID)
						);
						// The optional columns are only assigned when they are present, so a
						// missing column leaves the query's own defaults in place.
						if (dataTable.Columns.Contains(QlmString.IS_QUERY_SAVED_COMMISSION_GROUP)) qry.CommissionGroup = GetDrValue(dr, QlmString.IS_QUERY_SAVED_COMMISSION_GROUP);
						if (dataTable.Columns.Contains(QlmString.IS_QUERY_SAVED_LOGGED_ON_USER)) qry.LoggedOnUser = GetDrValue(dr, QlmString.IS_QUERY_SAVED_LOGGED_ON_USER);
						queries.Add(qry);
					}
					catch
					{
						bRet = false;
					}
				}

				return bRet;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the dataset row value.
		/// </summary>
		/// <returns>The value, or an empty string.</returns>
		/// <param name="row">Row.</param>
		/// <param name="colName">Col name.</param>
		private string GetDrValue(DataRow row, string colName)
		{
			if (!row.Table.Columns.Contains(colName) || row[colName] == DBNull.Value) return string.Empty;
			string s = Convert.ToString(row[colName]);
			if (s == null) s = string.Empty;
			return s;
		}

		/// <summary>
		/// Gets the dataset row value as a Boolean.
		/// </summary>
		/// <returns>The value, or false when missing or invalid.</returns>
		/// <param name="row">Row.</param>
		/// <param name="colName">Col name.</param>
		private bool GetDrBoolValue(DataRow row, string colName)
		{
			if (!row.Table.Columns.Contains(colName) || row[colName] == DBNull.Value) return false;
			bool b;
			// Only "true" and "false", in any case, parse as booleans. Other text such as "1"
			// yields false.
			if (!bool.TryParse(Convert.ToString(row[colName]), out b)) return false;
			return b;
		}

		private bool IsQueryForIntFld(string f)
		{
			return string.Compare(f, QlmString.QLM_VIEW_FLD_ID, true) == 0
				|| string.Compare(f, QlmString.QLM_VIEW_FLD_CUSTOMERID, true) == 0;
		}

		private bool IsQueryForDbl(string f)
		{
			return string.Compare(f, QlmString.QLM_VIEW_FLD_PONUMBER, true) == 0
				|| string.Compare(f, QlmString.QLM_VIEW_FLD_PONUMBER_NF, true) == 0;
		}

		/// <summary>
		/// Sets the sql date quote, the sql wildcard and the engine
		/// according to the database engine
		/// </summary>
		/// <param name="dbEngine"></param>
		public void InitializeSqlSettings(string dbEngine)
		{
			// Determine / set sql properties
			if (IsEngineJetOrAce(dbEngine))
			{
				// Jet and ACE delimit date literals with '#', and SQL CE uses a single quote.
				this.sqlSettings.sqlDateQuote = "#";
				this.sqlSettings.sqlWildCard = "%";
			}
			else if (IsMsSqlCe2005(dbEngine))
			{
				this.sqlSettings.sqlDateQuote = "'";
				this.sqlSettings.sqlWildCard = "%";
			}
			else
			{
				// Every other engine delimits date literals with a single quote.
				this.sqlSettings.sqlDateQuote = "'";
				this.sqlSettings.sqlWildCard = "%";
			}
			//
			this.sqlSettings.dbEngine = dbEngine;
		}

		/// <summary>
		/// If the format contains a colon that is not preceded by a quote,
		/// quotes the minutes part of the format
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public string FixTimeFormat(string format)
		{
			// When a colon has a character before it that is not a single quote, every "nn" in the
			// format is wrapped in double quotes. A colon in the first position leaves the format
			// unchanged.
			int pos = format.IndexOf(':');
			if (pos != -1 && pos != 0 && format[pos - 1] != '\'')
			{
				return format.Replace("nn", "\"nn\"");
			}
			return format;
		}

		/// <summary>
		/// Sets the sql settings that depend upon the database engine
		/// and the sql date time format
		/// </summary>
		/// <param name="dbEngine"></param>
		/// <param name="sqlDateTimeFormat"></param>
		public void InitializeSqlSettings(string dbEngine, string sqlDateTimeFormat)
		{
			InitializeSqlSettings(dbEngine);
			this.sqlSettings.sqlDateTimeFormat = FixTimeFormat(sqlDateTimeFormat);
		}

		/// <summary>
		/// Adds a query at the end of the query list.
		/// </summary>
		/// <param name="query">. A IsQueryClass instance.</param>
		public bool AddQuery(IsQuery query)
		{
			bool bRet = false;
			try
			{
				queries.Add(query);
				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, QlmString.IS_QUERIES_ERROR_ADDING_QUERY_TO_LIST, 10, QlmString.IS_QUERIES_ADD_QUERY_SRC);
			}

			return bRet;
		}

		/// <summary>
		/// Moves the query to the given position in the query list.
		/// </summary>
		/// <param name="index">. Index of the query in the collection.</param>
		/// <param name="query">. A IsQueryClass instance.</param>
		public bool SetQueryOrder(int index, IsQuery query)
		{
			bool bRet = false;
			try
			{
				// Remove returns false when the query is not in the list, and the query is then
				// inserted anyway. An index beyond the count after removal throws and is logged as
				// a failure.
				queries.Remove(query);
				queries.Insert(index, query);
				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, QlmString.IS_QUERIES_ERROR_SETTING_QUERY_ORDER, 25, QlmString.IS_QUERIES_SET_QUERY_ORDER_SRC);
			}

			return bRet;
		}

		/// <summary>Remove all queries</summary>
		public bool Clear()
		{
			bool bRet = false;
			try
			{
				queries.Clear();
				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, QlmString.IS_QUERIES_CLEAR_ERROR, 30, QlmString.IS_QUERIES_CLEAR_SRC);
			}

			return bRet;
		}

		/// <summary>Removes a specified query from the list.</summary>
		/// <param name="queryToRemove">. A IsQueryClass instance to remove.</param>
		/// <returns>True on successfull update.</returns>
		public bool RemoveQuery(IsQuery queryToRemove)
		{
			bool bRet = false;
			try
			{
				// Removal matches by reference or by IsQuery's equality, not by name, and a query
				// that is not found still counts as success.
				if (queries.Contains(queryToRemove)) queries.Remove(queryToRemove);
				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, QlmString.IS_QUERIES_REMOVE_QUERY_ERROR, 15, QlmString.IS_QUERIES_REMOVE_QUERY_SRC);
			}

			return bRet;
		}

		/// <summary>
		/// Saves all queries
		/// </summary>
		/// <param name="filename">. The name of the file.</param>
		/// <returns>True on successfull update.</returns>
		public bool SaveQueries(string filename)
		{
			bool bRet = false;

			try
			{
				// The XML is built in memory and written only after the document is complete, so
				// an exception partway through leaves the target file untouched.
				using (StringWriter sw = new())
				{
					using (XmlTextWriter writer = new(sw))
					{
						writer.Formatting = Formatting.Indented;
						writer.WriteProcessingInstruction(QlmString.IS_QUERIES_XML_PI_NAME, QlmString.IS_QUERIES_XML_PI_TEXT);
						writer.WriteStartElement(QlmString.IS_QUERIES_QLM_DATA_ELEMENT);

						foreach (IsQuery qry in queries)
						{
							writer.WriteStartElement(QlmString.IS_QUERIES_QUERY_ELEMENT);
							{
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_QRY_NAME); writer.WriteString(qry.Name); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_SELECT_CLAUSE); writer.WriteString(qry.SelectClause); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_MAIN_VIEW_NAME); writer.WriteString(qry.From); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_WHERE_CLAUSE); writer.WriteString(qry.Where); writer.WriteEndElement();

								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_SMART_PROCESSING); writer.WriteString(qry.SmartProcessing.ToString()); writer.WriteEndElement();

								// The next field is for backwards compatibility.
								// When the field is not present (for old queries), it is considered to be false.
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_IS_REF); writer.WriteString(qry.IsRef.ToString()); writer.WriteEndElement();

								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_USER_ID); writer.WriteString(Convert.ToString(qry.UserID)); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_ORG_ID); writer.WriteString(Convert.ToString(qry.OrgID)); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_ID); writer.WriteString(Convert.ToString(qry.Id)); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_COMMISSION_GROUP); writer.WriteString(qry.CommissionGroup); writer.WriteEndElement();
								writer.WriteStartElement(QlmString.IS_QUERY_SAVED_LOGGED_ON_USER); writer.WriteString(qry.LoggedOnUser); writer.WriteEndElement();
							}
							writer.WriteEndElement(); // query

						}

						writer.WriteEndElement(); // QlmData

						writer.Close();
					}

					// The file is written after the writer is closed, and bRet is only set once
					// the write has succeeded.
					QlmFileUtilities.WriteTextFile(filename, sw.ToString());
					bRet = true;
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, string.Format(QlmString.IS_QUERIES_ERROR_SAVING, filename), 20, QlmString.IS_QUERIES_SAVE_QUERIES_SRC);
			}

			return bRet;
		}

		/// <summary>Saves all queries from a dataset.</summary>
		/// <param name="filename"> The name of the file.</param>
		/// <param name="ds"> A dataset instance.</param>
		/// <returns>True on successfull update.</returns>
		public bool SaveQueries(string filename, DataSet ds)
		{
			string cgSym = null;
			XmlTextWriter writer = null;
			bool bRet = false;

			try
			{
				// This reads the commission group symbol from the target file before the writer
				// below recreates and truncates that file.
				QlmDatabaseUtils.GetCommissionGroupSymbol(filename, "commissiongroup", ref cgSym);

				// Writing straight to the file means that an exception partway through leaves a
				// truncated file behind.
				writer = new XmlTextWriter(filename, QlmTextEncoding.Utf8WithoutBom);
				writer.Formatting = Formatting.Indented;
				writer.WriteProcessingInstruction(QlmString.IS_QUERIES_XML_PI_NAME, QlmString.IS_QUERIES_XML_PI_TEXT);

				writer.WriteStartElement(QlmString.IS_QUERIES_QLM_DATA_ELEMENT);
				if (ds.Tables.Count > 0)
				{
					foreach (DataRow dr in ds.Tables[0].Rows)
					{
						writer.WriteStartElement(QlmString.IS_QUERIES_QUERY_ELEMENT);
						{
							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_QRY_NAME);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_QRY_NAME]));
							writer.WriteEndElement();

							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_SELECT_CLAUSE);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_SELECT_CLAUSE]));
							writer.WriteEndElement();

							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_MAIN_VIEW_NAME);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_MAIN_VIEW_NAME]));
							writer.WriteEndElement();
							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_WHERE_CLAUSE);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_WHERE_CLAUSE]));
							writer.WriteEndElement();

							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_SMART_PROCESSING);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_SMART_PROCESSING]));
							writer.WriteEndElement();

							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_IS_REF);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_IS_REF]));
							writer.WriteEndElement();

							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_USER_ID);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_USER_ID]));
							writer.WriteEndElement();
							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_ORG_ID);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_ORG_ID]));
							writer.WriteEndElement();
							writer.WriteStartElement(QlmString.IS_QUERY_SAVED_ID);
							writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_ID]));
							writer.WriteEndElement();
							try
							{
								// Older datasets may lack these columns, so they are written only
								// when they are present.
								if (ds.Tables[0].Columns[QlmString.IS_QUERY_SAVED_COMMISSION_GROUP] != null)
								{
									writer.WriteStartElement(QlmString.IS_QUERY_SAVED_COMMISSION_GROUP);
									writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_COMMISSION_GROUP]));
									writer.WriteEndElement();
								}
								if (ds.Tables[0].Columns[QlmString.IS_QUERY_SAVED_LOGGED_ON_USER] != null)
								{
									writer.WriteStartElement(QlmString.IS_QUERY_SAVED_LOGGED_ON_USER);
									writer.WriteString(Convert.ToString(dr[QlmString.IS_QUERY_SAVED_LOGGED_ON_USER]));
									writer.WriteEndElement();
								}
							}
							catch
							{
							}
						}

						writer.WriteEndElement();
					}
				}

				writer.WriteEndElement();
				writer.Close();
				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, string.Format(QlmString.IS_QUERIES_ERROR_SAVING, filename), 45, QlmString.IS_QUERIES_SAVE_QUERIES_DS_SRC);
			}
			finally
			{
				if (writer != null) writer.Close();
			}

			return bRet;
		}

		/// <summary>
		/// Formats the sql clause clause using the specified field name, operand,
		/// and field value. The resulting string will
		/// depend on the value of the sql settings
		/// </summary>
		/// <returns>The let clause.</returns>
		/// <param name="dataType">Data type.</param>
		/// <param name="fieldName">Field name.</param>
		/// <param name="op">Op.</param>
		/// <param name="fieldValue">Field value.</param>
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue)
		{
			return FormatSql(dataType, fieldName, op, fieldValue, true);
		}


		/// <summary>
		/// Formats the sql clause clause using the specified field name, operand,
		/// and field value. The resulting string will
		/// depend on the value of the sql settings
		/// </summary>
		/// <returns>The let clause.</returns>
		/// <param name="dataType">Data type.</param>
		/// <param name="fieldName">Field name.</param>
		/// <param name="op">Op.</param>
		/// <param name="fieldValue">Field value.</param>
		/// <param name="smartProcessing">If set to <c>true</c> smart processing.</param>
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing)
		{
			return FormatSql(dataType, fieldName, op, fieldValue, smartProcessing, false);
		}

		/// <returns>The let clause.</returns>
		/// <param name="dataType">Data type.</param>
		/// <param name="fieldName">Field name.</param>
		/// <param name="op">Op.</param>
		/// <param name="fieldValue">Field value.</param>
		/// <param name="smartProcessing">If set to <c>true</c> smart processing.</param>
		/// <param name="useDataViewFormat">If set to <c>true</c> use data view format.</param>
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing, bool useDataViewFormat)
		{
			string funcRes = string.Empty;

			if (!string.IsNullOrEmpty(fieldValue)) fieldValue = fieldValue.Trim();

			// Only postcode values get their quotes doubled here. This comparison is
			// case-sensitive and expects fieldValue to be non-null, unlike the other fields, which
			// are escaped in the type branches below.
			if (string.Compare(fieldName, QlmString.QLM_VIEW_FLD_POSTCODE) == 0 || string.Compare(fieldName, QlmString.QLM_VIEW_FLD_POSTCODE_NF) == 0)
			{
				fieldValue = fieldValue.Replace("'", "''");
			}

			// The trade-in bundles keyword is passed through verbatim, with no quoting or
			// escaping, ahead of all type handling.
			if (string.Compare(fieldValue, QlmString.ACT_INC_CSNS_TRADE_IN_BUNDLES, true) == 0)
			{
				funcRes = QlmStringUtils.ConcatenateWithSeparator(
					string.Empty,
					fieldName,
					op,
					fieldValue
				);
			}
			else
			{
				if (string.Compare(dataType, QlmString.CONFIG_DATA_DATE) == 0)
				{
					DateTimeFormatInfo dtinfo = Tools.GetDateTimeFormatInfo();
					dtinfo.ShortDatePattern = this.sqlSettings.sqlDateTimeFormat;
					// The value is parsed with the configured date-time format as the short date
					// pattern. A value that cannot be parsed throws out of FormatSql.
					DateTime dtStart = DateTime.Parse(fieldValue, dtinfo);

					if (smartProcessing)
					{
						// With smart processing a date becomes a whole-day window, so BETWEEN
						// covers the full day of the given date.
						GetStartEndDate(dtStart, out DateTime start, out DateTime end);
						if (string.Compare(op, QlmString.CONFIG_SQL_OPERAND_DATETIME_BETWEEN) == 0)
						{
							if (useDataViewFormat)
							{
								// The data-view branch formats the DateTime through the invariant
								// culture's default pattern instead of sqlDateTimeFormat.
								funcRes = string.Format(
									DateTimeFormatInfo.GetInstance(CultureInfo.InvariantCulture),
									"{0} {1} {2}{3}{2} AND {2}{4}{2}",
									fieldName,
									op,
									this.sqlSettings.sqlDateQuote,
									start, end
								);
							}
							else
							{
								funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
									"{0} {1} {2}{3}{2} AND {2}{4}{2}",
									fieldName,
									op,
									this.sqlSettings.sqlDateQuote,
									start.ToString(sqlSettings.sqlDateTimeFormat),
									end.ToString(sqlSettings.sqlDateTimeFormat)
								);
							}

						}
						else if (string.Compare(op, QlmString.CONFIG_SQL_OPERAND_DATETIME_GRT) == 0
							|| string.Compare(op, QlmString.CONFIG_SQL_OPERAND_DATETIME_LSET) == 0)
						{
							// Compare against the end of the day
							if (useDataViewFormat)
							{
								funcRes = string.Format(
									DateTimeFormatInfo.GetInstance(CultureInfo.InvariantCulture),
									QlmString.SQL_DATAVIEW_DATE_CLAUSE_FORMAT,
									fieldName,
									op,
									this.sqlSettings.sqlDateQuote,
									end
								);
							}
							else
							{
								funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
									"{0} {1} {2}{3}{2}",
									fieldName,
									op,
									this.sqlSettings.sqlDateQuote,
									end.ToString(sqlSettings.sqlDateTimeFormat)
								);
							}
						}
						else if (string.Compare(op, QlmString.CONFIG_SQL_OPERAND_DATETIME_LST) == 0
							|| string.Compare(op, QlmString.CONFIG_SQL_OPERAND_DATETIME_GRET) == 0)
						{
							// Compare against the start of the day
							if (useDataViewFormat)
							{
								funcRes = string.Format(
									DateTimeFormatInfo.GetInstance(CultureInfo.InvariantCulture),
									QlmString.SQL_DATAVIEW_DATE_CLAUSE_FORMAT,
									fieldName,
									op,
									this.sqlSettings.sqlDateQuote,
									start
								);
							}
							else
							{
								funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
									"{0} {1} {2}{3}{2}",
									fieldName,
									op,
									this.sqlSettings.sqlDateQuote,
									start.ToString(sqlSettings.sqlDateTimeFormat)
								);
							}
						}
					}
					else
					{
						// Without smart processing the value is used as typed, escaped and wrapped
						// in the date quote, and no whole-day window is applied.
						funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
							"{0} {1} {2}{3}{2}",
							fieldName,
							op,
							this.sqlSettings.sqlDateQuote,
							QlmStringUtils.EscapeSqlString(fieldValue)
						);
					}
				}
				else if (string.Compare(dataType, QlmString.CONFIG_DATA_BOOL) == 0)
				{
					fieldValue = "N'" + QlmStringUtils.EscapeSqlString(fieldValue) + "'";
					funcRes = QlmStringUtils.ConcatenateWithSeparator(string.Empty, fieldName, op, fieldValue);
				}
				else if (string.Compare(dataType, QlmString.CONFIG_DATA_INTEGER) == 0)
				{
					// Integer fields are treated as flags. Jet and ACE store true as -1, while
					// other engines use 1.
					bool b = QlmStringUtils.StringToBool(fieldValue);
					int n = 0;
					if (IsEngineJetOrAce(this.sqlSettings.dbEngine))
						n = b ? -1 : 0;
					else
						n = b ? 1 : 0;
					fieldValue = QlmStringUtils.ConcatenateWithSeparator(string.Empty, "N'", n, "'");
					funcRes = QlmStringUtils.ConcatenateWithSeparator(string.Empty, fieldName, op, fieldValue);
				}
				else
				{
					// For LIKE the value is escaped first and then wrapped with the engine
					// wildcard using the shared format.
					if (QlmStringUtils.SameText(op, QlmString.CONFIG_SQL_OPERAND_LIKE))
					{
						fieldValue = QlmStringUtils.EscapeSqlString(fieldValue);
						fieldValue = string.Format(QlmString.SQL_LIKE_VALUE_FORMAT, this.sqlSettings.sqlWildCard, fieldValue);
						funcRes = QlmStringUtils.ConcatenateWithSeparator(string.Empty, fieldName, op, fieldValue);
					}
					else
					{
						fieldValue = QlmStringUtils.EscapeSqlString(fieldValue);
						fieldValue = QlmStringUtils.ConcatenateWithSeparator(string.Empty, "N'", fieldValue, "'");
						funcRes = QlmStringUtils.ConcatenateWithSeparator(string.Empty, fieldName, op, fieldValue);
					}
				}
			}

			return funcRes;
		}

		/// <summary>
		/// Formats the value part of querysettings in sql format.
		/// </summary>
		/// <returns>The sql value.</returns>
		/// <param name="dataType">Data type.</param>
		/// <param name="fieldValue">Field value.</param>
		public string FormatSqlValue(string dataType, string fieldValue)
		{
			bool b;
			string funcRes = string.Empty;

			try
			{
				// This dereferences fieldValue so that a null value throws here and is logged, and
				// the method returns an empty string.
				string f = fieldValue.ToString();

				if (string.Compare(dataType, QlmString.CONFIG_DATA_DATE) == 0)
				{
					funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
						"{0}{1}{0}",
						this.sqlSettings.sqlDateQuote,
						QlmStringUtils.EscapeSqlString(fieldValue)
					);
				}
				else if (string.Compare(dataType, QlmString.CONFIG_DATA_BOOL) == 0)
				{
					funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
						"N'{0}'",
						QlmStringUtils.EscapeSqlString(fieldValue)
					);
				}
				else if (string.Compare(dataType, QlmString.CONFIG_DATA_INTEGER) == 0)
				{
					b = QlmStringUtils.StringToBool(fieldValue);
					int bi = 0;
					if (IsEngineJetOrAce(this.sqlSettings.dbEngine))
						bi = b ? -1 : 0;
					else
						bi = b ? 1 : 0;

					funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
						"N'{0}'",
						bi
					);
				}
				else
				{
					fieldValue = QlmStringUtils.EscapeSqlString(fieldValue);
					// Engines whose name contains the no-unicode marker get a plain quoted
					// literal, while all others get the N prefix. DbEngine must be set, or this
					// line throws and an empty string is returned.
					if (this.DbEngine.ToLower().Contains(QlmString.IS_QUERIES_NO_UNICODE_PREFIX_ENGINE))
					{
						funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
							"'{0}'",
							fieldValue
						);
					}
					else
					{
						funcRes = QlmStringUtils.FormatSimpleWithInvariantCulture(
							"N'{0}'",
							fieldValue
						);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, QlmStringUtils.FormatSimpleWithInvariantCulture("{0} - {1}", dataType, fieldValue), 55, QlmString.IS_QUERIES_FORMAT_SQL_VALUE_ERROR);
			}

			return funcRes;
		}

		/// <summary>
		/// Escapes the given SQL clause.
		/// </summary>
		/// <param name="sql"></param>
		/// <returns>The escaped clause, or the argument itself when it is null or empty</returns>
		public static string EscapeSqlClause(string sql)
		{
			if (!string.IsNullOrEmpty(sql))
			{
				return sql.Replace(@"\", @"\\");
			}
			return sql;
		}

		/// <summary>
		/// Parses the sql statement. It will basically replace parameters by
		/// formatted provided values. Formatting depends on the database type.
		/// </summary>
		/// <returns>A parsed string containing the parsed clause.</returns>
		/// <param name="sql">Clause.</param>
		public string ParseSql(string sql)
		{
			return ParseSql(sql, DateTime.MinValue);
		}

		/// <summary>
		/// Parses the sql statement. It will basically replace parameters by
		/// formatted provided values. Formatting depends on the database type.
		/// </summary>
		/// <returns>A parsed string containing the parsed clause.</returns>
		/// <param name="sql">Clause.</param>
		/// <param name="dtDateArgument">Date used for the date parameter; today when not set.</param>
		public string ParseSql(string sql, DateTime dtDateArgument)
		{
			DateTime start, end;

			// "Today" comes from the local clock here, while the date argument and the month
			// ranges use QlmFileUtilities.Today. The two sources can disagree if they use
			// different clocks.
			DateTime now = DateTime.Now;
			DateTime today = now.Date;

			// Today
			GetStartEndDate(today, out start, out end);
			// The start and end placeholders are replaced separately because each keys on its own
			// pattern. Replacing the start first keeps a shorter pattern from consuming a longer
			// one only if the patterns are distinct.
			sql = ParseDate(sql, start, QlmString.CONFIG_SQL_PARAM_TODAY_START);
			sql = ParseDate(sql, end, QlmString.CONFIG_SQL_PARAM_TODAY_END);

			// Date argument
			if (dtDateArgument == DateTime.MinValue)
			{
				dtDateArgument = QlmFileUtilities.Today;
			}
			sql = ParseDate(sql, dtDateArgument, QlmString.CONFIG_SQL_PARAM_DATE);

			// Yesterday
			DateTime yesterday = today.AddDays(-1);
			GetStartEndDate(yesterday, out start, out end);
			sql = ParseDate(sql, start, QlmString.CONFIG_SQL_PARAM_YESTERDAY_START);
			sql = ParseDate(sql, end, QlmString.CONFIG_SQL_PARAM_YESTERDAY_END);

			// Last month
			GetLastMonth(1, out start, out end);
			sql = ParseDate(sql, start, QlmString.CONFIG_SQL_PARAM_LAST_MONTH_START);
			sql = ParseDate(sql, end, QlmString.CONFIG_SQL_PARAM_LAST_MONTH_END);

			// Current month
			GetLastMonth(0, out start, out end);
			sql = ParseDate(sql, start, QlmString.CONFIG_SQL_PARAM_THIS_MONTH_START);
			sql = ParseDate(sql, end, QlmString.CONFIG_SQL_PARAM_THIS_MONTH_END);

			return sql;
		}

		/// <summary>
		/// Gets the start and end date for the given local date.
		/// </summary>
		/// <param name="localDate"></param>
		/// <param name="dtStart"></param>
		/// <param name="dtEnd"></param>
		/// <returns></returns>
		public void GetStartEndDate(DateTime localDate, out DateTime dtStart, out DateTime dtEnd)
		{
			// The offset is the gap between the converted date and the given local date. It shifts
			// local midnight onto the storage clock, so the day window always spans exactly 24
			// hours starting at the shifted midnight.
			TimeSpan ts = Tools.Subtract(Tools.GetDateFromDateTime(localDate), localDate);
			DateTime start = localDate.Date;
			dtStart = Tools.AddHours(start, ts.TotalHours);
			dtEnd = Tools.AddHours(dtStart, 24);
		}

		/// <summary>
		/// Gets the start date, numberOfMonths months before the first day of the current month,
		/// and the end date, the last day of the current month (numberOfMonths is 0) or of the
		/// previous month (otherwise) at 23:59:59.
		/// </summary>
		/// <param name="numberOfMonths"></param>
		/// <param name="dtStart"></param>
		/// <param name="dtEnd"></param>
		public void GetLastMonth(int numberOfMonths, out DateTime dtStart, out DateTime dtEnd)
		{
			DateTime start;
			// All month ranges are relative to QlmFileUtilities.Today. For example, if that date
			// is 15 March, numberOfMonths 0 gives 1 March to 31 March 23:59:59.
			DateTime tempEnd = QlmFileUtilities.Today;

			DateTime temp = new(tempEnd.Year, tempEnd.Month, 1);
			dtStart = Tools.AddMonths(temp, -numberOfMonths);
			if (numberOfMonths == 0)
			{
				// Adding one month to the first day and then stepping back one day gives the last
				// day of the month whatever its length.
				start = Tools.AddMonths(temp, 1);
				start = Tools.AddDays(start, -1);
				start = Tools.AddHours(start, 23);
				start = Tools.AddMinutes(start, 59);
				dtEnd = Tools.AddSeconds(start, 59);
				return;
			}

			// For any non-zero count the end is always the last second of the previous month. With
			// numberOfMonths 1 and today in March, that gives 1 February to 28 or 29 February
			// 23:59:59.
			start = Tools.AddDays(temp, -1);
			start = Tools.AddHours(start, 23);
			start = Tools.AddMinutes(start, 59);
			dtEnd = Tools.AddSeconds(start, 59);
		}

		/// <summary>
		/// Gets the query.
		/// </summary>
		/// <returns>The query.</returns>
		/// <param name="queryName">Query name.</param>
		public IsQuery GetQuery(string queryName)
		{
			if (queries == null) return null;

			foreach (IsQuery qry in queries)
			{
				if (string.Compare(qry.Name, queryName, true) == 0) return qry;
			}

			return null;
		}

		/// <summary>
		/// Gets the formatted date.
		/// </summary>
		/// <returns>The formatted date.</returns>
		public string GetFormattedDate()
		{
			DateTimeFormatInfo info = Tools.GetDateTimeFormatInfo();
			info.ShortDatePattern = this.sqlSettings.sqlDateTimeFormat;
			DateTime dt = QlmFileUtilities.Today;

			return dt.ToString(QlmString.IS_QUERIES_DATE_FORMAT, info);
		}


		/// <summary>
		/// Gets the formatted date.
		/// </summary>
		/// <returns>The formatted date.</returns>
		/// <param name="dt">Dt.</param>
		public string GetFormattedDate(DateTime dt)
		{
			DateTime localDt;

			DateTimeFormatInfo info = Tools.GetDateTimeFormatInfo();
			info.ShortDatePattern = this.sqlSettings.sqlDateTimeFormat;
			localDt = Tools.GetDateFromDateTime(dt);

			return localDt.ToString(QlmString.IS_QUERIES_DATE_FORMAT_ARG, info);
		}

		/// <summary>
		/// Determines if the local query file is more recent than the server.
		/// </summary>
		/// <returns><c>true</c> if local file is more recent than server; otherwise, <c>false</c>.</returns>
		/// <param name="localQueryFile">Local query file.</param>
		/// <param name="serverLastUpdate">Server last update.</param>
		public static bool IsLocalQueryFileMoreRecentThanServer(string localQueryFile, DateTime serverLastUpdate)
		{
			if (File.Exists(localQueryFile))
			{
				DateTime lastLocalUpdate = QlmFileUtilities.GetDateTimeLastWriteFileInfo(localQueryFile);
				if (lastLocalUpdate == serverLastUpdate) return false; // Same date as the server
				TimeSpan sec = lastLocalUpdate - serverLastUpdate;
				// A gap of up to 3 seconds in either direction counts as unchanged, which absorbs
				// timestamp rounding between the file system and the server value.
				if (sec.TotalSeconds > 3)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines if the server is more recent than the local query file.
		/// </summary>
		/// <returns><c>true</c> if server is more recent than the local file; otherwise, <c>false</c>.</returns>
		/// <param name="localQueryFile">Local query file.</param>
		/// <param name="serverLastUpdate">Server last update.</param>
		public static bool IsServerMoreRecentThanLocalQueryFile(string localQueryFile, DateTime serverLastUpdate)
		{
			if (File.Exists(localQueryFile))
			{
				DateTime lastLocalUpdate = QlmFileUtilities.GetDateTimeLastWriteFileInfo(localQueryFile);
				if (lastLocalUpdate == serverLastUpdate) return false; // Same date as the server
				// This mirrors the other check with the operands swapped, so for any pair at most
				// one of the two checks returns true.
				TimeSpan sec = serverLastUpdate - lastLocalUpdate;
				if (sec.TotalSeconds > 3)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Replaces every occurrence of the given date parameter, with an optional relative
		/// offset (e.g. +3d, -2M), by the resulting date formatted according to the sql settings.
		/// </summary>
		/// <returns>The clause with the parameter replaced.</returns>
		/// <param name="sql">Sql.</param>
		/// <param name="date">Base date.</param>
		/// <param name="pattern">Pattern.</param>
		private string ParseDate(string sql, DateTime date, string pattern)
		{
			// Find
			string toSub;
			// Each pass replaces every copy of the exact token found, then searches again from the
			// start, so a token with a different offset is handled on a later pass. The loop ends
			// only when no token with this pattern remains, which holds because each replacement
			// removes the matched text.
			int i = sql.IndexOf(string.Concat(QlmString.CONFIG_SQL_PARAM_RELATIVE_DATE, pattern));
			while (i != -1)
			{
				DateTime result = date;
				// The token runs from the relative-date prefix to the first closing bracket after
				// it. With no closing bracket, end is -1 and Substring throws, so a malformed
				// token aborts the whole parse.
				int end = sql.IndexOf(']', i);
				toSub = sql.Substring(i, end - i + 1);

				// Calculate the value of the difference
				int charToSearch = toSub.IndexOfAny(new char[] {'+', '-'});
				if (charToSearch != -1)
				{
					char relPosNeg = toSub[charToSearch];
					// This takes the text between the sign and the closing bracket, which it
					// drops. For a token ending in "+3d]" the text is "3d", giving unit 'd' and an
					// offset of 3.
					string timeText = toSub.Substring(charToSearch + 1, toSub.Length - charToSearch - 2);
					timeText = timeText.Trim();
					// A bare number such as "-2" counts as days. The unit letters are
					// case-sensitive: 'm' adds minutes and 'M' adds months.
					char unit = 'd';
					if (char.IsLetter(timeText[timeText.Length - 1]))
					{
						unit = timeText[timeText.Length - 1];
						timeText = timeText.Remove(timeText.Length - 1, 1);
					}

					// A non-numeric offset makes int.Parse throw, and nothing in this method
					// catches it. Any letter other than d, h, m, s or M is stripped and then
					// ignored, leaving the base date unchanged.
					int temp = int.Parse(timeText);
					if (relPosNeg == '-')
					{
						temp = -temp;
					}

					if (unit == 'd')
					{
						result = date.AddDays(temp);
					}
					else if (unit == 'h')
					{
						result = date.AddHours(temp);
					}
					else if (unit == 'm')
					{
						result = date.AddMinutes(temp);
					}
					else if (unit == 's')
					{
						result = date.AddSeconds(temp);
					}
					else if (unit == 'M')
					{
						result = date.AddMonths(temp);
					}
				}

				// Substitute relative date and query by absolute date
				sql = sql.Replace(toSub, this.sqlSettings.sqlDateQuote + result.ToString(FixTimeFormat(sqlSettings.sqlDateTimeFormat), CultureInfo.InvariantCulture) + this.sqlSettings.sqlDateQuote);
				i = sql.IndexOf(string.Concat(QlmString.CONFIG_SQL_PARAM_RELATIVE_DATE, pattern));
			}

			return sql;
		}

		/// <summary>
		/// These properties pass straight through to the shared sqlSettings instance, so any
		/// manager handed the same settings object sees the change.
		/// </summary>
		public string SqlDateQuote
		{
			get { return sqlSettings.sqlDateQuote; }
			set { sqlSettings.sqlDateQuote = value; }
		}

		public string SqlDateFieldFormat
		{
			get { return sqlSettings.sqlDateFieldFormat; }
			set { sqlSettings.sqlDateFieldFormat = value; }
		}

		public string DbEngine
		{
			get { return sqlSettings.dbEngine; }
			set { sqlSettings.dbEngine = value; }
		}

		public string SqlDateValueFormat
		{
			get { return sqlSettings.sqlDateValueFormat; }
			set { sqlSettings.sqlDateValueFormat = value; }
		}

		public SqlSettings SQLSettings
		{
			get
			{
				return sqlSettings;
			}
			set
			{
				sqlSettings = value;
			}
		}

		// A collection whose keys are the name of the fields as used in the
		// from-where clauses and whose values are the the friendly names of
		// the corresponding fields as used in the report
		private Hashtable htFieldNames = null;

		public Hashtable HtFieldNames
		{
			get { return htFieldNames; }
			set { htFieldNames = value; }
		}

		public static bool MergeQueries(string srcFile, string tgtFile, string[] queryNames)
		{
			bool bRet = false;

			try
			{
				// Both files must already exist, and merging never creates the target file.
				if (!File.Exists(srcFile) || !File.Exists(tgtFile)) return false;

				// Create a new query manager
				IsQueriesMgr qmSrc = new(null);

				// Load the resource qlm file
				qmSrc.LoadQueries(srcFile);

				// Load the target qlm file
				IsQueriesMgr qmTgt = new(null);
				if (!qmTgt.LoadQueries(tgtFile)) return false;

				// For every query in the resource manager
				foreach (IsQuery serverQmQuery in qmSrc.queries)
				{
					// Add the query at the end of the list unless the
					// target manager already contains such a query
					if (!qmTgt.QueryExists(serverQmQuery.Name))
					{
						qmTgt.AddQuery(serverQmQuery);
					}
				}

				// Save the content of the target manager
				qmTgt.SaveQueries(tgtFile);
				bRet = true;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex, QlmStringUtils.FormatSimpleWithInvariantCulture("{0} - {1}", srcFile, tgtFile), 35, QlmString.IS_QUERIES_MERGE_QUERIES_ERROR);
			}

			return bRet;
		}

	}


}
