/*
 * Keeps an ordered list of IsQuery search definitions and moves it between three sources: an XML
 * query file, an XML DataSet string and a database table read through QueriesTableAdapter. It can
 * write the list back to an XML file. LoadQueries, LoadFromDataSet and LoadQueriesFromDb (once it
 * has a context) clear the list before filling it, so the list holds only the last source read.
 * Alongside the list it holds a SqlSettings object with the date quote, wildcard, date formats and
 * engine name. FormatSql, FormatSqlValue, ParseSql and GetFormattedDate read those settings to
 * build WHERE-clause fragments, to turn bracketed date placeholders in stored SQL into quoted
 * literals and to format dates, so the settings should be filled by a constructor or
 * InitializeSqlSettings first. Static helpers compare a local query file's write time with a
 * server time and merge missing queries from one file into another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using QlmDbUtils;
using CalneLio.QueriesDsTableAdapters;
using QlmServerHelper;
using System.Xml;
using IsUtils;

namespace QlmServerUtils
{
    //****************************************************************************
    /// <summary>
    ///     IsQueriesMgr
    ///
    /// A class that loads and manages a list of LicenseMgr Desktop Queries.  
    /// </summary>
    //****************************************************************************
    public class IsQueriesMgr
    {
        /// <summary>
        /// Class name passed as the source tag to the IsApp.WriteError and WriteException calls in
        /// this class.
        /// </summary>
        private const string XCN="IsQueriesMgr";            //class name
        /// <summary>
        /// Context whose connection string LoadQueriesFromDb uses; it stays null for managers built
        /// by the default constructor or by MergeQueries, and LoadQueriesFromDb then returns false.
        /// </summary>
        private QlmServerHelper.QlmContext m_QlmContext;
        /// <summary>
        /// The ordered query list shared by the load, save, edit and lookup methods; its order is
        /// the order SaveQueries writes.
        /// </summary>
        private List<IsQuery> m_colQueries = new List<IsQuery>();
        /// <summary>
        /// Path of the last file LoadQueries found on disk; Reload reads it again and the
        /// LoadQueries error messages quote it.
        /// </summary>
        private string m_strFilename = string.Empty;
        /// <summary>
        /// Public settings field; the property wrappers at the end of the class and SQLSettings
        /// read and replace this same field, and the formatting methods read it on each call.
        /// </summary>
        public QlmDbUtils.SqlSettings sqlSettings = new SqlSettings();
		//**********************************************************************
		         
        #region Attributes

        /// <summary>
        /// Queries property.  Gets or sets the Queries Array List.
        /// </summary>
        public List<IsQuery> Queries
        {
            get { return m_colQueries; }
            set { m_colQueries = value; }
        }
		
        /// <summary>
        /// Filename property.  Gets or sets the Filename.
        /// </summary>
        public string Filename {
            get { return m_strFilename; }
            set { m_strFilename = value; }
        }
        #endregion

        //**********************************************************************
        #region Constructors
                
        /// <summary>
        /// Default Constructor
        /// </summary>
        public IsQueriesMgr()
        {
        }

        /// <summary>
        /// Stores the context only; the SQL settings keep their defaults until
        /// InitializeSqlSettings or the setters fill them.
        /// </summary>
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext)
        {
            m_QlmContext = qlmContext;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsQueriesMgr"/> class.
        /// </summary>
        /// <param name="sqlDateQuote">The SQL date quote.</param>
        /// <param name="sqlDateFieldFormat">The SQL date field format.</param>
        /// <param name="sqlDateTimeFormat">The SQL date time format.</param>
        /// <param name="sqlDateValueFormat">The SQL date value format.</param>
        /// <param name="dbEngine">The db engine.</param>
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext, string sqlDateQuote,
            string sqlDateFieldFormat, string sqlDateTimeFormat, string sqlDateValueFormat, string dbEngine
            )
        {
            // Only the date settings and the engine name are set here; sqlWildCard keeps the
            // SqlSettings default, so LIKE fragments depend on InitializeSqlSettings also being
            // called.
            sqlSettings.sqlDateQuote = sqlDateQuote;
            sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
            sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
            sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;

            sqlSettings.dbEngine = dbEngine;

            m_QlmContext = qlmContext;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsQueriesMgr"/> class.
        /// </summary>
        /// <param name="qlmContext">The context.</param>
        /// <param name="_sqlSettings">The SQL settings.</param>
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext, SqlSettings _sqlSettings)
        {
            // Takes the given settings as they are, without applying any engine defaults.
            sqlSettings = _sqlSettings;

            m_QlmContext = qlmContext;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="src">Source.</param>
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext, IsQueriesMgr src)
        {
            // Builds a new IsQuery from each source query's fields, then sets UniqueIDField and
            // DistinctField separately after construction. The SQL settings and Filename are not
            // carried over, so the copy starts with default settings and no file name.
            m_QlmContext = qlmContext;
            foreach (IsQuery query in src.m_colQueries) {
                IsQuery newIsQuery =
                        new IsQuery(query.Name, query.Table, query.Sql, query.Tooltip,
                        query.Favorite, query.Separator, query.Image,
                        query.VisibleToUserGroups,
                        query.LocalizedCaptions);

                newIsQuery.UniqueIDField = query.UniqueIDField;
                newIsQuery.DistinctField = query.DistinctField;

                // Goes through AddQuery, so a failure is logged and the loop continues with the
                // next query.
                this.AddQuery(newIsQuery);
            }
        }


        #endregion

        #region Add/Remove Queries
        //**********************************************************************


        public bool QueryExists(string queryName) 
        {
            // The name match ignores case, so "Expired" and "expired" count as the same query;
            // MergeQueries uses this test to skip duplicates.
            if (m_colQueries == null) return false;
            foreach (IsQuery query in m_colQueries)
            {
                if (0 == string.Compare(query.Name, queryName, true)) 
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Load All Queries
        /// </summary>
        //**********************************************************************
        public bool Reload() 
        {
            // Reloads only when the recorded file still exists; otherwise the current list is left
            // as it is and false is returned.
            if (File.Exists(m_strFilename)) {
                return LoadQueries(m_strFilename);        
            }
            return false;
        }

        //**********************************************************************
        /// <summary>
        /// LoadQueries From Db
        /// </summary>
        //**********************************************************************
        public bool LoadQueriesFromDb(out string errorMessage) 
        {
            // errorMessage stays empty on success; when rows fail, each exception message is
            // appended straight onto it in the order met.
            errorMessage = string.Empty;

            const string XM="LoadQueriesFromDb";    //method name

            bool bStatus = true;
            try {            

                // Without a context the method returns false before touching the list and leaves
                // errorMessage empty.
                if (m_QlmContext == null)
                    return false;

                QueriesTableAdapter queryAdapter = new QueriesTableAdapter();

                // An empty context connection string keeps the adapter's own configured
                // connection.
                if (!string.IsNullOrEmpty(m_QlmContext.ConnectionString))
                {
                    queryAdapter.Connection.ConnectionString =
                        m_QlmContext.ConnectionString;
                }

                // The list is cleared before GetData runs, so a failure while reading the table
                // leaves the list empty and returns false with that message.
                m_colQueries.Clear();
                foreach (CalneLio.QueriesDs.QueriesRow row in queryAdapter.GetData().Rows)
                {
                    // A bad row sets the result to false but does not stop the loop, so the list
                    // can end up partly filled; DistinctField and UniqueIDField are not read from
                    // rows and keep their IsQuery defaults.
                    try
                    {
                        m_colQueries.Add(new IsQuery(
                            row.queryName,
                            row.tableName,
                            row.sqlStatement,
                            row.tooltip,
                            row.favorite,
                            row.separator,
                            row.image,
                            row.visibleToUserGroups,
                            row.localizedCaptions));
                    }
                    catch (Exception e)
                    {
                        bStatus = false;
                        errorMessage += e.Message;
                    }
                }                         
            }
            
            catch (Exception e)
            {
                bStatus = false;
                errorMessage += e.Message;
            }
        
            return bStatus;
        }

        /// <summary>
        /// Loads the queries.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public bool LoadQueries(string filename) 
        {
            const string XM="LoadQueries";    //method name
            string title = String.Empty;
            string s = String.Empty;
            bool separator;
            bool favorite;

            bool bStatus = false;
            
            // The list is cleared before the existence check, so a missing file leaves the manager
            // empty rather than holding its previous queries.
            m_colQueries.Clear();
            
            if(!File.Exists(filename)) {
                IsApp.WriteError(string.Format("Could not find the specified file '{0}'", filename), 40, XCN);
                return false;
            }
            
            // The name is recorded only for an existing file, which is what Reload relies on
            // later.
            m_strFilename = filename;
            
            try {
                
                XmlDocument doc	= new XmlDocument();
                doc.Load(filename);
    
                // Each queries/query element becomes one IsQuery; child elements are looked up by
                // name, so their order in the file does not matter.
                foreach (XmlNode node in doc.SelectNodes("queries/query")) {
                    // Per-node try: a node that fails, such as one whose favorite text
                    // Convert.ToBoolean rejects, is logged and skipped while the rest still load.
                    try {
                        title = IsXmlUtils.GetNodeInnerText(node, "title");

                        // An absent favorite element means true while an absent separator means
                        // false; e.g. a node with only title and data loads as a favorite without
                        // a separator.
                        s = IsXmlUtils.GetNodeInnerText(node, "favorite");
                        if(s.Length > 0)
                            favorite = Convert.ToBoolean(s);
                        else
                            favorite = true;

                        s = IsXmlUtils.GetNodeInnerText(node, "separator");
                        if(s.Length > 0)
                            separator = Convert.ToBoolean(s);
                        else
                            separator = false;

                        string image =  IsXmlUtils.GetNodeInnerText(node, "image");
                        string table =  IsXmlUtils.GetNodeInnerText(node, "table");

                        // A query with no table element is treated as a Users query, which also
                        // makes it eligible for FixSearchCasing.
                        if (table.Length == 0)
                            table = "Users";

                        IsQuery query = new IsQuery(title,table,
                            IsXmlUtils.GetNodeInnerText(node,"data"),
                            IsXmlUtils.GetNodeInnerText(node,"tooltip"),
                            favorite,separator,image,
                            IsXmlUtils.GetNodeInnerText(node,"visibleToUserGroups"),
                            IsXmlUtils.GetNodeInnerText(node,"localizedCaptions")
                            );

                        // Optional fields are set only when present, so IsQuery keeps its defaults
                        // otherwise.
                        string distinctField = IsXmlUtils.GetNodeInnerText(node,"distinctField");

                        if (!string.IsNullOrEmpty(distinctField))
                            query.DistinctField = distinctField;

                        string uniqueIDField = IsXmlUtils.GetNodeInnerText(node, "uniqueIDField");

                        if (!string.IsNullOrEmpty(uniqueIDField))
                            query.UniqueIDField = uniqueIDField;
                        
                        m_colQueries.Add(query);
                    }
                    catch (Exception exc) 
                    {
                        IsApp.WriteException(exc, string.Format("Error in LoadQueries  query (title={0}) filename={1}", title, m_strFilename), 60, XCN);
                    }
                }	

                // True means the document itself was read; nodes skipped by the inner catch do not
                // change it.
                bStatus = true;
            }
            catch (Exception exc) {
                // An unreadable or malformed file lands here before any node is added, so the list
                // stays empty and false is returned.
                IsApp.WriteException(exc, string.Format("Error in LoadQueries filename={0}", m_strFilename), 5, XCN);
            }
            return bStatus;
        }

        //**********************************************************************            
        ///<summary> LoadFromDataSet() 
        /// Loads the query list from a QlmQueries.queries file passed as a Dataset string.
        ///</summary>
        //**********************************************************************
        public bool LoadFromDataSet(string dataSet) 
        {
            // Defaults differ from LoadQueries: a missing favorite column gives false here, not
            // true, and a missing table gives an empty string, not "Users".
            bool result = true;
            try
            {
                // Cleared before the blank check, so passing a null or blank string empties the
                // list and returns false.
                m_colQueries.Clear();

                DataTable dt;
                if (string.IsNullOrWhiteSpace(dataSet))return false;
                
                DataSet ds = new DataSet();
                // ReadXml builds the tables from the XML text; only the first table is used, and
                // text that yields no table returns false.
                using (StringReader sread = new StringReader(dataSet)) {
                    using (XmlReader reader = XmlReader.Create(sread)) {
                        ds.ReadXml(reader);
                    }
                }
                if (ds.Tables.Count == 0) return false;

				dt = ds.Tables[0];

				foreach (DataRow row in dt.Rows)
                {
                    // A row that fails marks the whole result false, but the remaining rows are
                    // still added.
                    try
                    {
                        IsQuery query = new IsQuery(
                            GetRowString(row, "title"),
                            GetRowString(row, "table"),
                            GetRowString(row, "data"),
                            GetRowString(row, "tooltip"),
                            GetRowBool(row, "favorite"),
                            GetRowBool(row, "separator"),
                            GetRowString(row, "image"),
                            GetRowString(row, "visibleToUserGroups"),
                            GetRowString(row, "localizedCaptions")
                            );

                        // Optional columns are read only when the table has them, so IsQuery keeps
                        // its default when the column is absent instead of getting an empty
                        // string.
                        if (dt.Columns.Contains("distinctField"))
                            query.DistinctField = GetRowString(row, "distinctField");

                        if (dt.Columns.Contains("uniqueIDField")) 
                            query.UniqueIDField = GetRowString(row, "uniqueIDField");
						
                        m_colQueries.Add(query);
                    }
                    catch (Exception) { result = false; }
                }
                return result;
            }
            catch(Exception)
            {
                // An error outside the row loop, such as XML that ReadXml cannot parse, returns
                // false; rows already added stay in the list.
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string for a missing column or a DBNull cell, and otherwise the cell's
        /// ToString text.
        /// </summary>
        string GetRowString(DataRow row, string columnName)
        {
            if (row.Table.Columns.Contains(columnName) == false || row[columnName] == System.DBNull.Value)
                return string.Empty;

			string value;
			value = row[columnName].ToString();

            if (value == null)
                value = string.Empty;
            return value;
        }

        /// <summary>
        /// Returns false for a missing column, for DBNull and for any text bool.TryParse rejects,
        /// so "1" or "yes" read as false and only "true" or "false" in any letter case are
        /// honoured.
        /// </summary>
        bool GetRowBool(DataRow row, string columnName)
        {
            if (row.Table.Columns.Contains(columnName) == false || row[columnName] == System.DBNull.Value)
                return false;

            bool rowValue;
            if(bool.TryParse(row[columnName].ToString(), out rowValue) == false)
                return false;

            return rowValue;
        }

        #endregion

        #region Sql
        //**********************************************************************
        private bool IsDbEngineSql(string dbEngine)
        {
            // Engine names match ignoring case; "sql" and "mssql" select the SQL Server handling
            // that writes true as -1 in FormatSql and FormatSqlValue.
            return (string.Compare(dbEngine, "sql", true) == 0) ||
                    (string.Compare(dbEngine, "mssql", true) == 0);
        }

        /// <summary>
        /// "oracle" and "orasql" match ignoring case; InitializeSqlSettings is the only caller.
        /// </summary>
        private bool IsDbEngineOracle(string dbEngine)
        {
            return (string.Compare(dbEngine, "oracle", true) == 0) ||
                    (string.Compare(dbEngine, "orasql", true) == 0);
        }

        /// <summary>
        /// Initializes the SQL settings.
        /// </summary>
        /// <param name="dbEngine">The db engine.</param>
        //**********************************************************************
        public void InitializeSqlSettings(string dbEngine)
        {
            // Every engine gets % as the LIKE wildcard. SQL Server and Oracle quote dates with a
            // single quote, while any other engine name takes its date quote from the application
            // setting sqlCustomDateQuote.
            if (IsDbEngineSql(dbEngine))
            {
                sqlSettings.sqlDateQuote = "'";
                sqlSettings.sqlWildCard = "%";
            }
            else if (IsDbEngineOracle(dbEngine))
            {   
                sqlSettings.sqlDateQuote = "'";
                sqlSettings.sqlWildCard = "%";
            }
            else // Access
            {
                sqlSettings.sqlDateQuote = Properties.Settings.Default.sqlCustomDateQuote;
                sqlSettings.sqlWildCard = "%";
            }
            // The engine name is stored so that FormatSql and FormatSqlValue can pick the boolean
            // mapping and the N prefix from it.
            sqlSettings.dbEngine = dbEngine;
        }

        /// <summary>
        /// Quotes the colons of a format string so DateTime.ToString writes a literal ':' instead
        /// of the culture's time separator; e.g. "yyyy-MM-dd HH:mm:ss" becomes "yyyy-MM-dd
        /// HH':'mm':'ss". Only the first colon is checked: if it starts the string or already
        /// follows a quote, the format is returned unchanged.
        /// </summary>
        public string FixTimeFormat(string format)
        {
            int pos = format.IndexOf(':');
            if (pos != -1 && pos != 0 && format[pos - 1] != '\'')
                return format.Replace(":", "':'");
            return format;
        }

        /// <summary>
        /// Initializes the SQL settings.
        /// </summary>
        /// <param name="dbEngine">The db engine.</param>
        /// <param name="sqlDateTimeFormat">The SQL date time format.</param>
        //**********************************************************************
        public void InitializeSqlSettings(string dbEngine, string sqlDateTimeFormat)
        {
            // The engine defaults are applied first, then the date-time format is stored with its
            // colons quoted by FixTimeFormat.
            InitializeSqlSettings(dbEngine);
            sqlSettings.sqlDateTimeFormat = FixTimeFormat(sqlDateTimeFormat);
        }
        /// <summary>
        /// Adds the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>True if successful.</returns>
        //**********************************************************************
        public bool AddQuery(IsQuery query)
        {
            bool bStatus = false;
            try 
            {
                // Duplicate names are allowed here; MergeQueries checks QueryExists before calling
                // this.
                m_colQueries.Add(query);
                bStatus = true;
            }
            catch(Exception exc) 
            {
                IsApp.WriteException(exc, "AddQuery", 10, XCN);
            }
            return bStatus;
        }
        /// <summary>
        /// Sets the query.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="query">The query.</param>
        /// <returns>True if successful</returns>
        //**********************************************************************
        public bool SetQueryOrder(int index, IsQuery query)
        {
            bool bStatus = false;
            try {
                // The query is removed first, so index counts positions in the list without it;
                // e.g. moving the first of three queries to index 2 puts it last. A query not in
                // the list is simply inserted. If Insert throws for an out-of-range index, the
                // removal has already happened and false is returned.
                m_colQueries.Remove(query);
                m_colQueries.Insert(index,query);
                bStatus = true;
            }
            catch (Exception exc) 
            {
                IsApp.WriteException(exc, "SetQueryOrder", 25, XCN);
            }
            return bStatus;
        }

		/// <summary>
        /// Clears the list of queries.
        /// </summary>
        /// <returns>True if successful</returns>
        //**********************************************************************
        public bool Clear()
        {
            bool bStatus = false;
            try 
            {
                m_colQueries.Clear();
                bStatus = true;
            }
            catch (Exception exc) 
            {
                IsApp.WriteException(exc, "Clear", 30, XCN);
            }
            return bStatus;
        }
        /// <summary>
        /// Removes the query.
        /// </summary>
        /// <param name="queryToRemove">The query to remove.</param>
        /// <returns>True if successful.</returns>
        //**********************************************************************
        public bool RemoveQuery(IsQuery queryToRemove)
        {
            bool bStatus = false;
            try 
            {
                // Returns true whether or not the query was in the list; only an exception gives
                // false.
                if (m_colQueries.Contains(queryToRemove)) 
                {
                    m_colQueries.Remove(queryToRemove);
                }
                bStatus = true;
            }
            catch (Exception exc) 
            {
                IsApp.WriteException(exc, "RemoveQuery", 15, XCN);
            }
            return bStatus;
        }
        /// <summary>
        /// Saves the queries to the specified file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>True if successful.</returns>
        //**********************************************************************
        public bool SaveQueries(string filename) 
        {
            const string XM="SaveQueries";    //method name
            bool bStatus = false;
            try 
            {
                // The XML is built in memory and written to disk in one step at the end, so a
                // failure while building it leaves the existing file as it was.
                using (StringWriter sw = new StringWriter())
                {
                    using (XmlTextWriter xtw = new XmlTextWriter(sw))
                    {
                        xtw.Formatting = Formatting.Indented;
                        xtw.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                        xtw.WriteStartElement("queries");
                        // Queries are written in list order and every element is written even when
                        // empty, so LoadQueries reads back the same fields; Image,
                        // VisibleToUserGroups and LocalizedCaptions pass through ToString.
                        foreach(IsQuery query in m_colQueries) 
                        {
                            xtw.WriteStartElement("query");
            
                            xtw.WriteStartElement("title");
                            xtw.WriteString(query.Name);
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("table");
                            xtw.WriteString(query.Table);
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("data");
                            xtw.WriteString(query.Sql);
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("tooltip");
                            xtw.WriteString(query.Tooltip);
                            xtw.WriteFullEndElement();
                        
                            xtw.WriteStartElement("favorite");
                            xtw.WriteString(query.Favorite.ToString());
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("separator");
                            xtw.WriteString(query.Separator.ToString());
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("image");
                            xtw.WriteString(query.Image.ToString());
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("visibleToUserGroups");
                            xtw.WriteString(query.VisibleToUserGroups.ToString());
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("localizedCaptions");
                            xtw.WriteString(query.LocalizedCaptions.ToString());
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("distinctField");
                            xtw.WriteString(query.DistinctField);
                            xtw.WriteFullEndElement();

                            xtw.WriteStartElement("uniqueIDField");
                            xtw.WriteString(query.UniqueIDField);
                            xtw.WriteFullEndElement();

                            xtw.WriteFullEndElement();
                        }
                        xtw.WriteFullEndElement();
                        // Closing the writer flushes the closing tags into the StringWriter before
                        // its text is taken below.
                        xtw.Close();
                        bStatus = true;
                    }
                    // File.WriteAllText replaces any existing file at that path.
                    File.WriteAllText(filename, sw.ToString());
                }
            }
            catch (Exception exc) 
            {
                IsApp.WriteException(exc, string.Format("Error saving queries in {0}", filename), 20, XCN);
            }
            return bStatus;
        }

        /// <summary>
        /// Writes the first table of ds straight to a query file. Each row must have title, data,
        /// tooltip, favorite, separator, image, visibleToUserGroups, localizedCaptions and
        /// distinctField columns, while uniqueIDField and table are written only when the table has
        /// those columns.
        /// </summary>
        public bool SaveQueries(string filename, DataSet ds)
        {
            const string XM = "SaveQueries";    //method name

            XmlTextWriter xtw = null;
            bool bStatus = false;
            try
            {
                string backupFile;
                // IsPath.BackupFile is called before the writer is created, because opening an
                // XmlTextWriter on the path overwrites the file.
                IsPath.BackupFile(filename,".xml",out backupFile);

                xtw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;
                xtw.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xtw.WriteStartElement("queries");

                // A DataSet with no tables still produces a file holding an empty queries element.
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        xtw.WriteStartElement("query");
						
                        xtw.WriteStartElement("title");
                        xtw.WriteString(row["title"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("data");
                        xtw.WriteString(row["data"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("tooltip");
                        xtw.WriteString(row["tooltip"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("favorite");
                        xtw.WriteString(row["favorite"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("separator");
                        xtw.WriteString(row["separator"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("image");
                        xtw.WriteString(row["image"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("visibleToUserGroups");
                        xtw.WriteString(row["visibleToUserGroups"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("localizedCaptions");
                        xtw.WriteString(row["localizedCaptions"].ToString());
                        xtw.WriteFullEndElement();

                        xtw.WriteStartElement("distinctField");
                        xtw.WriteString(row["distinctField"].ToString());
                        xtw.WriteFullEndElement();

                        // Here table is written after distinctField, unlike the other SaveQueries;
                        // LoadQueries reads by element name, so either order loads.
                        try
                        {
							if (row.Table.Columns["uniqueIDField"] != null)
							{
								xtw.WriteStartElement("uniqueIDField");
								xtw.WriteString(row["uniqueIDField"].ToString());
								xtw.WriteFullEndElement();
							}
							if (row.Table.Columns["table"] != null)
							{
								xtw.WriteStartElement("table");
								xtw.WriteString(row["table"].ToString());
								xtw.WriteFullEndElement();
							}
                        }
                        catch { }

                        // Closes the query element; a row missing a required column throws before
                        // this, jumps to the outer catch and leaves a partly written file that the
                        // finally block closes.
                        xtw.WriteFullEndElement();
                    }
                }

                xtw.WriteFullEndElement();
                xtw.Close();
                bStatus = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, string.Format("SaveQueries filename=[{0}]", filename), 45, XCN);
            }
            finally
            {
                // Closes the writer when an exception skipped the Close call above, so the file
                // handle is released.
                if (xtw != null && xtw.WriteState != WriteState.Closed)
                {
                    try { xtw.Close(); }
                    catch { }
                }
            }
            return bStatus;
        }
        #endregion

        #region SQL Formatter
		/// <summary>
		/// Defaults to smart date handling with the engine's own date format.
		/// </summary>
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue)
        {
            return FormatSql(dataType, fieldName, op, fieldValue, true);
        }

        /// <summary>
        /// Defaults to the engine's date format rather than the DataView format.
        /// </summary>
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing)
        {
            return FormatSql(dataType, fieldName, op, fieldValue, smartProcessing, false);
        }

        /// <summary>
        /// Builds one "field op value" WHERE fragment from a value given as text, choosing the
        /// quoting by dataType, a .NET type name such as "System.String". Most results end with a
        /// space so fragments can be joined; the date branches add none.
        /// </summary>
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing, bool useDataViewFormat)
        {
            string value = string.Empty;
            DateTime dtLocalDate = DateTime.Now;
            DateTime dt1, dt2;

            if (!string.IsNullOrEmpty(fieldValue))
            {
                fieldValue = fieldValue.Trim();
            }

            // Only these two exact, case-sensitive field names drop every "S_" from the value
            // before it is used.
            if ((string.Compare(fieldName, "lastuse") == 0) ||
                (string.Compare(fieldName, "U.lastUse") == 0))
            {
                fieldValue = fieldValue.Replace("S_", "");
            }

            // The word NULL in any case passes through unquoted; e.g. ("U.email", "IS", "null")
            // gives "U.email IS null ".
            if (0 == string.Compare(fieldValue, "NULL", true))
            {
                value = string.Format("{0} {1} {2} ", fieldName, op, fieldValue);
            }
            else if (dataType == "System.DateTime")
            {
                // The text is parsed with sqlDateTimeFormat as the short date pattern, so values
                // must be typed in the same format the settings write.
                DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
                dtfi.ShortDatePattern = sqlSettings.sqlDateTimeFormat;
                dtLocalDate = Convert.ToDateTime(fieldValue, dtfi);

                // Smart processing turns the date into the 24-hour window [dt1, dt2) from
                // GetStartEndDate and picks the bound that fits the operator.
                if (smartProcessing)
                {
                    GetStartEndDate(dtLocalDate, out dt1, out dt2);

                    // "=" becomes a range, e.g. "field >= 'start of D' AND field < 'start of
                    // D+1'", which matches any time on day D.
                    if (op == "=")
                    {
                        if (useDataViewFormat)
                        {
                            // The DataView form writes an invariant yyyy-MM-dd HH:mm:ss timestamp;
                            // the other form uses sqlDateTimeFormat. Both are wrapped in
                            // sqlDateQuote.
                            value = string.Format(CultureInfo.InvariantCulture.DateTimeFormat, "{0} >= {1}{2:yyyy-MM-dd HH:mm:ss}{1} AND {0} < {1}{3:yyyy-MM-dd HH:mm:ss}{1}", fieldName, sqlSettings.sqlDateQuote, dt1, dt2);
                        }
                        else
                        {
                            value = string.Format("{0} >= {1}{2}{1} AND {0} < {1}{3}{1}", fieldName, sqlSettings.sqlDateQuote, dt1.ToString(sqlSettings.sqlDateTimeFormat), dt2.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                    else if ((op == ">") || (op == "<="))
                    {
                        // ">" and "<=" compare with the end bound, so "> D" excludes all of day D
                        // and "<= D" takes in all of it.
                        if (useDataViewFormat)
                        {
                            value = string.Format(CultureInfo.InvariantCulture.DateTimeFormat, "{0} {1} {2}{3:yyyy-MM-dd HH:mm:ss}{2}", fieldName, op, sqlSettings.sqlDateQuote, dt2);
                        }
                        else 
                        {
                            value = string.Format("{0} {1} {2}{3}{2}", fieldName, op, sqlSettings.sqlDateQuote, dt2.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                    else if ((op == ">=") || (op == "<"))
                    {
                        // ">=" and "<" compare with the start bound, so ">= D" includes day D and
                        // "< D" stops before it; any other operator under smart processing leaves
                        // the result empty.
                        if (useDataViewFormat)
                        {
                            value = string.Format(CultureInfo.InvariantCulture.DateTimeFormat, "{0} {1} {2}{3:yyyy-MM-dd HH:mm:ss}{2}", fieldName, op, sqlSettings.sqlDateQuote, dt1);
                        }
                        else
                        {
                            value = string.Format("{0} {1} {2}{3}{2}", fieldName, op, sqlSettings.sqlDateQuote, dt1.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                }
                else
                {
                    // Without smart processing the parse above only validates the value; the
                    // trimmed text itself is quoted with sqlDateQuote as typed.
                    value = string.Format("{0} {1} {2}{3}{2}", fieldName, op, sqlSettings.sqlDateQuote, fieldValue);
                }
            }
            else if (dataType == "System.String")
            {
                // Single quotes are doubled before the value is quoted, e.g. it's becomes 'it''s'.
                fieldValue = EscapeSqlClause(fieldValue);
                fieldValue = string.Format("'{0}'", fieldValue);
                value = string.Format("{0} {1} {2} ", fieldName, op, fieldValue);
            }
            else if (dataType == "System.Boolean")
            {
                // Convert.ToBoolean accepts "True" and "False" in any case. SQL Server engines
                // write true as '-1' and other engines as '1'; false is '0' on every engine.
                bool nvalue = Convert.ToBoolean(fieldValue);
                int newValue = 0;
                if (IsDbEngineSql(sqlSettings.dbEngine))
                    newValue = nvalue ? -1 : 0;
                else 
                    newValue = nvalue ? 1 : 0;

                fieldValue = string.Format("'{0}'", newValue);
                value = string.Format("{0} {1} {2} ", fieldName, op, fieldValue);
            }
            else if (0 == string.Compare(op, "LIKE", true))
            {
                // LIKE is reached only for types other than DateTime, String and Boolean; the
                // value is wrapped in the wildcard on both sides, so "abc" with % gives "field
                // LIKE '%abc%' ".
                fieldValue = EscapeSqlClause(fieldValue);
                fieldValue = string.Format("'{0}{1}{0}'", sqlSettings.sqlWildCard, fieldValue);
                value = string.Format("{0} {1} {2} ", fieldName, op, fieldValue);
            }
            else
            {
                // Any other type and operator is compared against a quoted, escaped literal.
                fieldValue = EscapeSqlClause(fieldValue);
                fieldValue = string.Format("'{0}'", fieldValue);
                value = string.Format("{0} {1} {2} ", fieldName, op, fieldValue);
            }
            return value;
        }

        /// <summary>
        /// Formats the value of the SQL.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="fieldValue">The field value.</param>
        /// <returns></returns>
        public string FormatSqlValue(string dataType, string fieldValue)
        {
            string value = string.Empty;
            int nValue = 0;
            bool bValue = false;
            try
            {
                // A null fieldValue throws here and is caught below, so the method returns an
                // empty string.
                int len = fieldValue.Length;
                if (dataType == "System.DateTime")
                {
                    // Dates are wrapped in sqlDateQuote as given, with no parsing or escaping.
                    value = string.Format("{0}{1}{0}", sqlSettings.sqlDateQuote, fieldValue);
                }
                else if (dataType == "System.String")
                {
                    value = string.Format("'{0}'", EscapeSqlClause(fieldValue));
                }
                else if (dataType == "System.Boolean")
                {
                    bValue = Convert.ToBoolean(fieldValue);
                    nValue = 0;
                    if (IsDbEngineSql(sqlSettings.dbEngine))
                        nValue = bValue ? -1 : 0;
                    else
                        nValue = bValue ? 1 : 0;
                    // Booleans follow the same -1, 1 or 0 mapping as FormatSql.
                    value = string.Format("'{0}'", nValue);
                }
                else
                {
                    fieldValue = EscapeSqlClause(fieldValue);
                    // Any engine name containing "sql", ignoring case, gets an N'...' Unicode
                    // literal; that covers "sql", "mssql" and "orasql".
                    if (DbEngine.ToLower().Contains("sql"))
                    {
                        value = string.Format("N'{0}'", fieldValue);
                    }
                    else
                    {
                        value = string.Format("'{0}'", fieldValue);
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors such as an unconvertible boolean are logged, and the empty string is
                // returned.
                IsApp.WriteException(exc, string.Format("FormatSqlValue type=[{0}] value=[{1}]", dataType, fieldValue), 55,
                    XCN);
            }
            return value;
        }

        /// <summary>
        /// Escapes the SQL clause.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <returns></returns>
        //**********************************************************************
        public static string EscapeSqlClause(string sql)
        {
            // Null and empty strings come back unchanged; otherwise each ' becomes '' so the text
            // can sit inside a single-quoted SQL literal.
            if (!string.IsNullOrEmpty(sql))
            {
                return sql.Replace("'", "''");
            }
            return sql;
        }

        /// <summary>
        /// Passes MinValue, which the overload below replaces with the current UTC time for the
        /// DateArgument placeholder.
        /// </summary>
        public string ParseSql(string sql)
        {
            return this.ParseSql(sql, DateTime.MinValue);
        }

        /// <summary>
        /// Parses the SQL.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="dtDateArgument">The DateTime argument which is updated .</param>
        /// <returns></returns>
        public string ParseSql(string sql, DateTime dtDateArgument)
        {
            DateTime date;
            DateTime dtStart;
            DateTime dtEnd;
            DateTime dtMonthlyStart;
            DateTime dtMonthlyEnd;

            // Replaces placeholders of the form ['Name'] or ['Name+N<unit>'] in stored SQL with
            // quoted dates; e.g. "EXPIRY < ['TodayStart+30d']" compares EXPIRY with the start of
            // today plus 30 days.
            DateTime dtLocalDate = DateTime.Now;
            date = dtLocalDate.Date;
            DateTime yesterday;

            // Today and Yesterday bounds come from GetStartEndDate, so they are local midnight
            // shifted by the whole hours of the UTC offset.
            GetStartEndDate(date, out dtStart, out dtEnd);
            sql = ParseSqlDateVariable(sql, dtStart, "TodayStart");
            sql = ParseSqlDateVariable(sql, dtEnd, "TodayEnd");

            // MinValue stands for "no argument given".
            if (dtDateArgument == DateTime.MinValue)
                dtDateArgument = DateTime.UtcNow;
            sql = ParseSqlDateVariable(sql, dtDateArgument, "DateArgument");

            yesterday = date.AddDays(-1);
            GetStartEndDate(yesterday, out dtStart, out dtEnd);
            sql = ParseSqlDateVariable(sql, dtStart, "YesterdayStart");
            sql = ParseSqlDateVariable(sql, dtEnd, "YesterdayEnd");

            // A count of 1 gives the whole previous calendar month and 0 the current one, each
            // ending at 23:59:59 on its last day; unlike the day bounds, these stay in local time.
            GetLastMonth(1, out dtMonthlyStart, out dtMonthlyEnd);
            sql = ParseSqlDateVariable(sql, dtMonthlyStart, "LastMonthStart");
            sql = ParseSqlDateVariable(sql, dtMonthlyEnd, "LastMonthEnd");

            GetLastMonth(0, out dtMonthlyStart, out dtMonthlyEnd);
            sql = ParseSqlDateVariable(sql, dtMonthlyStart, "ThisMonthStart");
            sql = ParseSqlDateVariable(sql, dtMonthlyEnd, "ThisMonthEnd");

            return sql;
        }


        /// <summary>
        /// Shifts local midnight to UTC by the whole-hour part of the offset and adds 24 hours;
        /// e.g. at UTC+2, ts is -2 h, so dtStart is 22:00 on the previous day and dtEnd 22:00 on
        /// the given day. Only ts.Hours is used, so minutes of an offset are dropped, and a date of
        /// DateTimeKind.Utc gives no shift.
        /// </summary>
        public void GetStartEndDate(DateTime localDate, out DateTime dtStart, out DateTime dtEnd)
        {
            TimeSpan ts = localDate.ToUniversalTime() - localDate;
            dtStart = localDate.Date;
            dtStart = dtStart.AddHours(ts.Hours);
            dtEnd = dtStart.AddHours(24);
        }

        /// <summary>
        /// Works from the first day of the current month. With 0 it returns this month's first day
        /// and its last day at 23:59:59. With N above 0 the start moves back N months, while the
        /// end is the last day of the previous month at 23:59:59; e.g. in month M, N=2 spans the
        /// first of M-2 to the end of M-1.
        /// </summary>
        public void GetLastMonth(int numberOfMonths, out DateTime dtStart, out DateTime dtEnd)
        {
            DateTime dtBegin;
            DateTime dtToday = DateTime.Today;

            if (numberOfMonths == 0)
            {
                dtBegin = new DateTime(dtToday.Year, dtToday.Month, 1);
                dtStart = dtBegin.AddMonths(-numberOfMonths);
                dtEnd = dtBegin.AddMonths(1);
                dtEnd = dtEnd.AddDays(-1);
                dtEnd = dtEnd.AddHours(23);
                dtEnd = dtEnd.AddMinutes(59);
                dtEnd = dtEnd.AddSeconds(59);
            }
            else
            {
                dtBegin = new DateTime(dtToday.Year, dtToday.Month, 1);
                dtStart = dtBegin.AddMonths(-numberOfMonths);
                dtEnd = dtBegin.AddDays(-1);
                dtEnd = dtEnd.AddHours(23);
                dtEnd = dtEnd.AddMinutes(59);
                dtEnd = dtEnd.AddSeconds(59);
            }
        }

        /// <summary>
        /// Returns the first query whose name matches ignoring case, or null when none does.
        /// </summary>
        public IsQuery GetQuery(string queryName)
        {
            if (m_colQueries == null) return null;
            foreach (IsQuery query in m_colQueries)
            {
                if (0 == string.Compare(query.Name, queryName, true))
                {
                    return query;
                }
            }
            return null;
        }

        //**********************************************************************
        /// <summary>
        /// Get the current formatted date
        /// </summary>
        /// <returns>The current formatted date</returns>
        /// //**********************************************************************
        public string GetFormattedDate()
        {
            // "G" joins ShortDatePattern with the long time pattern, so the result is the current
            // UTC time in sqlDateTimeFormat followed by the default DateTimeFormatInfo time,
            // HH:mm:ss.
            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            dtfi.ShortDatePattern = sqlSettings.sqlDateTimeFormat;

            DateTime dtNow = DateTime.UtcNow;
            return dtNow.ToString("G", dtfi);
        }

        //**********************************************************************
        /// <summary>
        /// Get the current formatted date
        /// </summary>
        /// <param name="dt">The DateTime object that needs to be formatted.</param>
        /// <returns>The current formatted date</returns>
        /// //**********************************************************************
        public string GetFormattedDate(DateTime dt)
        {
            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            dtfi.ShortDatePattern = sqlSettings.sqlDateTimeFormat;

            // A DateTime of Kind Unspecified or Local is treated as local and converted, while a
            // Utc value stays as it is.
            dt = dt.ToUniversalTime();
            return dt.ToString("G", dtfi);
        }

        #endregion

        #region File
        //**********************************************************************
        /// <summary>
        /// Determines whether is modified the specified local query file.
        /// </summary>
        /// <param name="localQueryFile">The local query file.</param>
        /// <param name="serverLastUpdate">The server last update.</param>
        /// <returns>
        /// 	<c>True</c> if the local query file is more recent than the server 
        ///     <c>False</c> if the associated time.
        /// </returns>
        //**********************************************************************
        public static bool IsLocalQueryFileMoreRecentThanServer(string localQueryFile, DateTime serverLastUpdate)
        {
            // The write time is read in UTC, so serverLastUpdate is compared as a UTC time. The
            // file counts as newer only when it is more than 3 seconds ahead, e.g. 10 s ahead
            // gives true and 2 s gives false; a missing file gives false.
            if (File.Exists(localQueryFile))
            {
                DateTime localQueryLastUpdateTime = System.IO.File.GetLastWriteTimeUtc(localQueryFile);
                if (localQueryLastUpdateTime == serverLastUpdate)
                {
                    return false;
                }
                else if ((localQueryLastUpdateTime - serverLastUpdate).TotalSeconds > 3)
                {
                    return true;
                }
            }
            return false;
        }

        //**********************************************************************
        /// <summary>
        /// Determines whether the specified local query file is older than the server 
        /// a specific time.
        /// </summary>
        /// <param name="localQueryFile">The local query file.</param>
        /// <param name="serverLastUpdate">The server last update.</param>
        /// <returns>
        /// 	<c>True</c> if the local query file is older than the server 
        ///     <c>False</c> if the associated time.
        /// </returns>
        //**********************************************************************
        public static bool IsServerMoreRecentThanLocalQueryFile(string localQueryFile, DateTime serverLastUpdate)
        {
            // Mirror of the check above: true only when the server time is more than 3 seconds
            // after the file's UTC write time; a missing file or a gap of 3 seconds or less gives
            // false.
            if (File.Exists(localQueryFile))
            {
                DateTime localQueryLastUpdateTime = File.GetLastWriteTimeUtc(localQueryFile);
                if (localQueryLastUpdateTime == serverLastUpdate)
                {
                    return false;
                }
                else if ((serverLastUpdate - localQueryLastUpdateTime).TotalSeconds > 3)
                {
                    return true;
                }
            }
            return false;
        }

        //**********************************************************************
        /// <summary>
        /// Fixes the queries' letter casing.
        /// </summary>
        /// <param name="ht">A map from the lower case field name to the actual letter casing.</param>
        /// <returns></returns>
        public bool FixSearchesCasing(Hashtable ht)
        {
            // The map is stored in HtFieldNames as well as used here; a null map returns false.
            bool changeMade = false;
            HtFieldNames = ht;

            if (HtFieldNames == null) return false;

            char[] delims = { ' ', '[', ']', '=', '<', '>' };

            foreach (IsQuery query in Queries)
            {
                // |= runs FixSearchCasing on every query instead of stopping at the first change;
                // the result is true if any query changed.
                changeMade |= FixSearchCasing(query, HtFieldNames);
            }
            return changeMade;
        }

        /// <summary>
        /// Rewrites field names in one query's SQL to the casing given by ht, keyed by lower-case
        /// name; only queries whose Table is exactly "Computers" or "Users" are touched.
        /// </summary>
        public bool FixSearchCasing(IsQuery query, Hashtable ht)
        {
            bool changeMade = false; ;
            if (ht == null) return false;

            if (query.Table != ("Computers") && query.Table != ("Users"))
            {
                return false;
            }

            try
            {
                char[] delims = { ' ', '[', ']', '=', '<', '>' };
                // Break the SQL statement string into tokens.
                string sqlStatementDuringSave = query.Sql;
                if (!string.IsNullOrEmpty(sqlStatementDuringSave))
                {
                    // Tokens are split on space, brackets, =, < and >, so "[email]='x'" yields "",
                    // "email", "" and "'x'".
                    string[] tokens = sqlStatementDuringSave.Split(delims);
                    int i;
                    string lower,s;
                    for (i = 0; i < tokens.Length; i++)
                    {
                        s = tokens[i];
                        lower = tokens[i].ToLower();
                        // E.g. with ht["email"] = "Email", the token "email" is found and every
                        // "email" in the SQL becomes "Email"; Replace is ordinal across the whole
                        // string, so it also hits matches inside longer words or literals.
                        if (ht[lower] != null)
                        {
                            string newToken = ht[lower].ToString();
                            if (s != newToken)
                            {
                                query.Sql = query.Sql.Replace(s, newToken);
                                // A changed query is flagged through Selected as well as counted
                                // in the return value.
                                query.Selected = true;
                                changeMade = true;
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and changes made before the failure are kept.
                IsApp.WriteException(ex, string.Format("FixSearchesCasing  message={0}", ex.Message), 70, XCN);
            }
            return changeMade;
        }
        #endregion

        #region Private - Future

        /// <summary>
        /// Finds each "['" + varName placeholder and reads an optional signed offset. It replaces
        /// the whole bracketed text with dt shifted by that offset, formatted with the colon-quoted
        /// sqlDateTimeFormat in the invariant culture and wrapped in sqlDateQuote.
        /// </summary>
        private string ParseSqlDateVariable(string sql, DateTime dt, string varName)
        {
            //EXPIRY IN ['TodayStart+30d']
            int pos = sql.IndexOf("['" + varName);
            while (pos != -1)
            {
                DateTime value = dt;
                // The placeholder runs up to the first ']' after its start.
                int end = sql.IndexOf(']', pos);
                string s = sql.Substring(pos, end - pos + 1);
                char[] c = new char[] { '+', '-' };
                int i = s.IndexOfAny(c);
                if (i != -1)
                {
                    char c1 = s[i];
                    // Takes the text between the sign and the closing "']"; e.g.
                    // "['TodayStart+30d']" has length 18 and '+' at 12, so it reads Substring(13,
                    // 3) = "30d".
                    string s1 = s.Substring(i + 1, s.Length - i - 3);
                    s1 = s1.Trim();
                    // A trailing letter picks the unit: d for days (also the default with no
                    // letter), h hours, m minutes, s seconds and M months; any other letter leaves
                    // the date unshifted.
                    char letter = 'd';
                    if (char.IsLetter(s1[s1.Length - 1]))
                    {
                        letter = s1[s1.Length - 1];
                        s1 = s1.Remove(s1.Length - 1, 1);
                    }
                    int iNum = Convert.ToInt32(s1);
                    // A minus sign negates the amount, so "-2h" moves the date back two hours.
                    if (c1 == '-')
                        iNum = -iNum;

                    if (letter == 'd')
                        value = dt.AddDays(iNum);
                    else if (letter == 'h')
                        value = dt.AddHours(iNum);
                    else if (letter == 'm')
                        value = dt.AddMinutes(iNum);
                    else if (letter == 's')
                        value = dt.AddSeconds(iNum);
                    else if (letter == 'M')
                        value = dt.AddMonths(iNum);
                }

                // Replace swaps every identical copy of the placeholder at once; the search then
                // restarts from the beginning and ends when no "['" + varName remains.
                sql = sql.Replace(s, string.Format("{0}{1}{0}", sqlSettings.sqlDateQuote, value.ToString(FixTimeFormat(sqlSettings.sqlDateTimeFormat), CultureInfo.InvariantCulture)));
                pos = sql.IndexOf("['" + varName);
            }
            return sql;
        }
        #endregion

		/// <summary>
		/// Pass-through wrappers over the shared sqlSettings field, so a change here is seen by
		/// every formatting method.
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
            get { return sqlSettings.dbEngine;}
            set { sqlSettings.dbEngine = value; }
        }
        public string SqlDateValueFormat
        {
            get { return sqlSettings.sqlDateValueFormat; }
            set { sqlSettings.sqlDateValueFormat = value; }
        }
        /// <summary>
        /// Replaces the whole settings object that the formatting methods read.
        /// </summary>
        public QlmDbUtils.SqlSettings SQLSettings
        {
            get { return sqlSettings; }
            set { sqlSettings = value; }
        }
        /// <summary>
        /// Map from lower-case to actual field names, last stored by FixSearchesCasing.
        /// </summary>
        Hashtable m_htFieldNames;
        public Hashtable HtFieldNames 
        {
            get { return m_htFieldNames; }
            set { m_htFieldNames = value; }
        }

        /// <summary>
        /// Copies into tgtFile each query of srcFile whose name is not already there, ignoring
        /// case, then saves tgtFile; both files must exist.
        /// </summary>
        public static bool MergeQueries(string srcFile, string tgtFile, string[] queryNames)
        {
            bool bStatus = false;
            try
            {
                if (!File.Exists(srcFile) || !File.Exists(tgtFile))
                    return false;

                IsQueriesMgr srcMgr = new IsQueriesMgr(null);
                // If the source fails to load, its list is empty, so nothing is added, but the
                // target is still rewritten.
                srcMgr.LoadQueries(srcFile);

                IsQueriesMgr tgtMgr = new IsQueriesMgr(null);
                // A target that fails to load stops the merge before anything is written.
                if (!tgtMgr.LoadQueries(tgtFile))
                    return false;

                foreach (IsQuery query in srcMgr.m_colQueries) 
                {
                    // New queries keep their source order and are appended after the target's own.
                    if (tgtMgr.QueryExists(query.Name) == false)
                        tgtMgr.AddQuery(query);
                }

                // The result is that of SaveQueries on the target, which regenerates the file from
                // the merged list.
                bStatus = tgtMgr.SaveQueries(tgtFile);
            }
            catch(Exception exc)
            {
                IsApp.WriteException(exc, String.Format("MergeQueries error: src={0}, tgt={1}", srcFile, tgtFile), 35, XCN);
            }
            return bStatus;                        
        }
    }
}
