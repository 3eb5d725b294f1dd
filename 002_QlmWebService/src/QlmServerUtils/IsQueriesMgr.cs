using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Xml;
using System.IO;

using static QlmServerUtils.QlmDbUtils;
using QlmServerUtils.Properties;
using CalneLio;
using CalneLio.QueriesDsTableAdapters;
using QlmServerHelper;
using IsUtils;

namespace QlmServerUtils
{
    /// <summary>
    /// Manages a list of query definitions.
    /// </summary>
    public class IsQueriesMgr
    {
        //**********************************************************************
        /// <summary>
        /// Constant - name of the application area for this utility (used for error logging).
        /// </summary>
        //**********************************************************************
        private const string moduleName = "IsQueriesMgr";

        //**********************************************************************
        /// <summary>
        /// Local copy of the QlmContext.
        /// </summary>
        //**********************************************************************
        private QlmContext qlmContext;
        //**********************************************************************
        /// <summary>
        /// Hashtable to easily get fieldnames from a sql where clause.
        /// This is used to cleanup queries, for the "quick-search".
        /// </summary>
        //**********************************************************************
        private Hashtable htFieldNames;

        //**********************************************************************
        /// <summary>
        /// List of IsQueries.
        /// </summary>
        //**********************************************************************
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
        private List<IsQuery> queries = new List<IsQuery>();

        //**********************************************************************
        /// <summary>
        /// File name of the file containing the query definitions.
        /// </summary>
        //**********************************************************************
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
        private string filename = string.Empty;

        /// <summary>
        /// SQL settings used to format queries.
        /// </summary>
        public SqlSettings sqlSettings = new SqlSettings();

        #region constructor

        //**********************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        //**********************************************************************
        public IsQueriesMgr()
        {
        }
        //**********************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        //**********************************************************************
        public IsQueriesMgr(QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }
        //**********************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        //**********************************************************************
        public IsQueriesMgr(QlmContext qlmContext, string sqlDateQuote, string sqlDateFieldFormat
            , string sqlDateTimeFormat, string sqlDateValueFormat, string dbEngine)
        {
            this.sqlSettings.sqlDateQuote = sqlDateQuote;
            this.sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;
            this.qlmContext = qlmContext;
            this.sqlSettings.dbEngine = dbEngine;
            this.sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
            this.sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
        }
        //**********************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        //**********************************************************************
        public IsQueriesMgr(QlmContext qlmContext, SqlSettings _sqlSettings)
        {
            this.sqlSettings = _sqlSettings;
            this.qlmContext = qlmContext;
        }
        //**********************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        //**********************************************************************
        public IsQueriesMgr(QlmContext qlmContext, IsQueriesMgr src)
        {
            this.qlmContext = qlmContext;
            foreach (IsQuery q in src.queries)
            {
                IsQuery query = new IsQuery(q.Name, q.Table, q.Sql, q.Tooltip, q.Favorite, q.Separator, q.Image
                    , q.VisibleToUserGroups, q.LocalizedCaptions);
                query.UniqueIDField = q.UniqueIDField;
                query.DistinctField = q.DistinctField;
                this.AddQuery(query);
            }
        }

        #endregion

        #region QueryExists
        //**********************************************************************
        /// <summary>
        /// Determine if a query exists
        /// </summary>
        /// <param name="queryName">Name of the query</param>
        /// <returns>True if a query was found</returns>
        //**********************************************************************
        public bool QueryExists(string queryName)
        {
            bool queryExists = false;

            if (queries != null)
            {
                foreach (IsQuery q in queries)
                {
                    if (String.Compare(q.Name, queryName, true) == 0)
                    {
                        queryExists = true;
                        break;
                    }
                }
            }

            return queryExists;
        }
        #endregion

        #region Reload
        //**********************************************************************
        /// <summary>
        /// Used to reload a queries' file. Useful in case the file was changed.
        /// </summary>
        /// <returns>True if the reload was successful</returns>
        //**********************************************************************
        public bool Reload()
        {
            //--- check params
            if (String.IsNullOrEmpty(filename) == true)
            {
                return false;
            }
            return LoadQueries(filename);
        }
        //**********************************************************************
        /// <summary>
        /// Load Queries from DB directly
        /// </summary>
        /// <returns>True if all queries were loaded</returns>
        //**********************************************************************
        public bool LoadQueriesFromDb(out string errorMessage)
        {
            bool status = true;
            errorMessage = string.Empty;

            queries.Clear();
            QueriesTableAdapter queriesTableAdapter = new QueriesTableAdapter();

            if (qlmContext != null)
            {
                if (!qlmContext.ConnectionString.IsNullOrBlank())
                {
                    queriesTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }
            }

            QueriesDs.QueriesDataTable list = (QueriesDs.QueriesDataTable)queriesTableAdapter.GetData();
            foreach (QueriesDs.QueriesRow row in list)
            {
                try
                {
                    IsQuery isQuery = new IsQuery(row.queryName, row.tableName, row.sqlStatement, row.tooltip, row.favorite
                        , row.separator, row.image, row.visibleToUserGroups, row.localizedCaptions);

                    queries.Add(isQuery);
                }
                catch (Exception exc)
                {
                    status = false;
                    errorMessage += exc.ToDetailedString();
                }
            }

            return status;
        }

        #endregion

        #region LoadQueries
        //**********************************************************************
        /// <summary>
        /// Load query definitions from a file.
        /// </summary>
        /// <param name="filename">Name of the file containing the query definitions</param>
        /// <returns>True if loading was successful</returns>
        //**********************************************************************
        public bool LoadQueries(string filename)
        {
            bool status = false;

            string name = string.Empty;
            bool visible;
            bool favorite;

            //--- clear the current queries list
            queries.Clear();

            //--- check params
            if (String.IsNullOrEmpty(filename) == true)
            {
                IsApp.WriteError(String.Format(StringTable.GetResourceString(86109), filename), 40, StringTable.GetResourceString(86056));
                return false;
            }
            //--- save the file name
            this.filename = filename;

            //--- we will be reading the whole file
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(filename);
                //--- each query is a "query" node
                XmlNodeList xmlNodeList = xmlDocument.SelectNodes(StringTable.GetResourceString(86035));
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    try
                    {
                        name = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89718));
                        var visibleString = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89672));
                        visible = true;
                        if (visibleString.Length > 0)
                        {
                            visible = Boolean.Parse(visibleString);
                        }

                        var favoriteString = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89573));
                        favorite = false;
                        if (favoriteString.Length > 0)
                        {
                            favorite = Boolean.Parse(favoriteString);
                        }

                        //--- queries element are new and thus optional
                        string newFilterSeparator = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89532));

                        //--- note: we cannot pass a null for newFilterBy because the constructor will not due its job correctly
                        string newFilterBy = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89507));
                        if (String.IsNullOrEmpty(newFilterBy))
                        {
                            newFilterBy = StringTable.GetResourceString(89498);
                        }

                        IsQuery isQuery = new IsQuery(name, newFilterBy
                            , IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89283))
                            , IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89269))
                            , visible, favorite, newFilterSeparator
                            , IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89261))
                            , IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(89229))
                        );

                        //--- check if we have an optional Distinct value
                        var newDistinct = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(82811));
                        if (!String.IsNullOrEmpty(newDistinct))
                        {
                            isQuery.DistinctField = newDistinct;
                        }

                        //--- check if we have an optional UniqueID value
                        var newUniqueID = IsXmlUtils.GetNodeInnerText(xmlNode, StringTable.GetResourceString(83612));
                        if (!String.IsNullOrEmpty(newUniqueID))
                        {
                            isQuery.UniqueIDField = newUniqueID;
                        }

                        queries.Add(isQuery);
                    }
                    catch (Exception exc)
                    {
                        IsApp.WriteException(exc, String.Format(StringTable.GetResourceString(83598), name, filename), 60, StringTable.GetResourceString(86056));
                    }
                }

                status = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, String.Format(StringTable.GetResourceString(83295), filename), 5, StringTable.GetResourceString(86056));
            }

            return status;
        }
        #endregion

        #region LoadFromDataSet
        //**********************************************************************
        /// <summary>
        /// Load queries and their properties from a DataSet.
        /// </summary>
        /// <param name="dataSet">DataSet as string</param>
        /// <returns>True if the operation was successful</returns>
        //**********************************************************************
        public bool LoadFromDataSet(string dataSet)
        {
            //--- we will store all queries in this table
            DataTable dataTable;
            bool result = true;

            try
            {
                //--- clear the current queries list
                queries.Clear();

                //--- convert the databale from xml to dataset
                if (!String.IsNullOrEmpty(dataSet))
                {
                    DataSet ds = new DataSet();
                    using (StringReader reader = new StringReader(dataSet))
                    {
                        using (XmlReader xmlreader = XmlReader.Create(reader))
                        {
                            ds.ReadXml(xmlreader);
                        }
                    }

                    if (ds.Tables.Count == 0)
                    {
                        return false;
                    }

                    dataTable = ds.Tables[0];
                }
                else
                {
                    return false;
                }

                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        IsQuery isQuery = new IsQuery(
                            Cbn(row, StringTable.GetResourceString(82970)),
                            Cbn(row, StringTable.GetResourceString(82960)),
                            Cbn(row, StringTable.GetResourceString(82950)),
                            Cbn(row, StringTable.GetResourceString(83188)),
                            CbnB(row, StringTable.GetResourceString(83180)),
                            CbnB(row, StringTable.GetResourceString(83171)),
                            Cbn(row, StringTable.GetResourceString(83161)),
                            Cbn(row, StringTable.GetResourceString(83155)),
                            Cbn(row, StringTable.GetResourceString(83122)));

                        if (dataTable.Columns[StringTable.GetResourceString(84680)] != null)
                        {
                            isQuery.DistinctField = Cbn(row, StringTable.GetResourceString(84680));
                        }

                        if (dataTable.Columns[StringTable.GetResourceString(84666)] != null)
                        {
                            isQuery.UniqueIDField = Cbn(row, StringTable.GetResourceString(84666));
                        }
                        queries.Add(isQuery);
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return result;
        }

        #region Cbn
        //**********************************************************************
        /// <summary>
        /// Retrieves a string from a columnName from a given row
        /// </summary>
        /// <param name="row">Row to read</param>
        /// <param name="columnName">Name of the column</param>
        /// <returns>Column value, or an empty string</returns>
        //**********************************************************************
        private string Cbn(DataRow row, string columnName)
        {
            if (row.Table.Columns[columnName] == null)
            {
                return string.Empty;
            }
            else
            {
                if (row[columnName] == DBNull.Value)
                {
                    return string.Empty;
                }

                string returnValue = row[columnName].ToString();
                if (returnValue == null)
                {
                    returnValue = string.Empty;
                }
                return returnValue;
            }
        }
        #endregion
        #region CbnB
        //**********************************************************************
        /// <summary>
        /// Retrieves a bool from a columnName from a given row
        /// </summary>
        /// <param name="row">Row to read</param>
        /// <param name="columnName">Name of the column</param>
        /// <returns>Column value, or false</returns>
        //**********************************************************************
        private bool CbnB(DataRow row, string columnName)
        {
            if (row.Table.Columns[columnName] == null)
            {
                return false;
            }
            else
            {
                if (row[columnName] == DBNull.Value)
                {
                    return false;
                }

                bool theBool;
                if (Boolean.TryParse(row[columnName].ToString(), out theBool) == false)
                {
                    return false;
                }

                return theBool;
            }
        }
        #endregion

        #endregion

        #region SetSqlSettings
        private bool IsMSAccess(string dbEngine)
        {
            if (String.Compare(dbEngine, StringTable.GetResourceString(84341), true) == 0
                || String.Compare(dbEngine, StringTable.GetResourceString(84331), true) == 0)
            {
                return true;
            }
            return false;
        }

        private bool IsMSSQL(string dbEngine)
        {
            if (String.Compare(dbEngine, StringTable.GetResourceString(84311), true) == 0
                || String.Compare(dbEngine, StringTable.GetResourceString(84422), true) == 0)
            {
                return true;
            }
            return false;
        }

        //**********************************************************************
        /// <summary>
        /// Initialize the date quote and wildcard for the given database engine.
        /// </summary>
        /// <param name="dbEngine">Database engine</param>
        //**********************************************************************
        public void InitializeSqlSettings(string dbEngine)
        {
            if (IsMSAccess(dbEngine))
            {
                sqlSettings.sqlDateQuote = StringTable.GetResourceString(84406);
                sqlSettings.sqlWildCard = StringTable.GetResourceString(84408);
            }
            else if (IsMSSQL(dbEngine))
            {
                sqlSettings.sqlDateQuote = StringTable.GetResourceString(84404);
                sqlSettings.sqlWildCard = StringTable.GetResourceString(84408);
            }
            else
            {
                sqlSettings.sqlDateQuote = Settings.Default.sqlCustomDateQuote;
                sqlSettings.sqlWildCard = StringTable.GetResourceString(84408);
            }
            sqlSettings.dbEngine = dbEngine;
        }

        //**********************************************************************
        /// <summary>
        /// Fix a date/time format containing a time separator.
        /// </summary>
        /// <param name="format">Date/time format</param>
        /// <returns>Fixed format</returns>
        //**********************************************************************
        public string FixTimeFormat(string format)
        {
            //--- if you have h:mm tt then the "m" will probably replace all occurences of ":m" for some reason, hence this fix
            int pos = format.IndexOf(':');
            if (pos != -1 && pos > 0)
            {
                if (format[pos - 1] != '\'')
                {
                    return format.Replace(StringTable.GetResourceString(84055), StringTable.GetResourceString(83968));
                }
            }
            return format;
        }

        //**********************************************************************
        /// <summary>
        /// Initialize the SQL settings and the date/time format.
        /// </summary>
        /// <param name="dbEngine">Database engine</param>
        /// <param name="sqlDateTimeFormat">Date/time format</param>
        //**********************************************************************
        public void InitializeSqlSettings(string dbEngine, string sqlDateTimeFormat)
        {
            InitializeSqlSettings(dbEngine);
            this.sqlSettings.sqlDateTimeFormat = FixTimeFormat(sqlDateTimeFormat);
        }


        #endregion

        #region AddQuery
        //**********************************************************************
        /// <summary>
        /// Add a query into the list
        /// </summary>
        /// <param name="query">Query to add</param>
        /// <returns>True if query is successfully added to list</returns>
        //**********************************************************************
        public bool AddQuery(IsQuery query)
        {
            bool status = false;

            try
            {
                queries.Add(query);
                status = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, StringTable.GetResourceString(84217), 10, StringTable.GetResourceString(84153));
            }

            return status;
        }
        #endregion

        #region SetQuery
        //**********************************************************************
        /// <summary>
        /// Move a query to the given position in the list
        /// </summary>
        /// <param name="index">New position of the query</param>
        /// <param name="query">Query to move</param>
        /// <returns>True if query is successfully moved</returns>
        //**********************************************************************
        public bool SetQueryOrder(int index, IsQuery query)
        {
            bool status = false;

            try
            {
                queries.Remove(query);
                queries.Insert(Math.Min(index, queries.Count), query);
                status = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, StringTable.GetResourceString(85886), 25, StringTable.GetResourceString(85854));
            }

            return status;
        }

        #endregion

        #region Clear
        //**********************************************************************
        /// <summary>
        /// Clear the queres
        /// </summary>
        /// <returns>True if successful</returns>
        //**********************************************************************
        public bool Clear()
        {
            bool status = false;

            try
            {
                queries.Clear();
                status = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, StringTable.GetResourceString(85809), 30, StringTable.GetResourceString(86004));
            }

            return status;
        }
        #endregion

        #region RemoveQuery
        //**********************************************************************
        /// <summary>
        /// Remove a query from the list
        /// </summary>
        /// <param name="queryToRemove">Query to remove</param>
        /// <returns>True if query is successfully removed from list</returns>
        //**********************************************************************
        public bool RemoveQuery(IsQuery queryToRemove)
        {
            bool status = false;

            try
            {
                if (queries.Contains(queryToRemove) == true)
                {
                    queries.Remove(queryToRemove);
                }

                status = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, StringTable.GetResourceString(85991), 15, StringTable.GetResourceString(85965));
            }

            return status;
        }
        #endregion

        #region SaveQueries
        //**********************************************************************
        /// <summary>
        /// Save the list of queries to a file
        /// </summary>
        /// <param name="filename">Name of the file to which queries will be written</param>
        /// <returns>True if successful</returns>
        //**********************************************************************
        public bool SaveQueries(string filename)
        {
            //--- convert to xml
            bool status = false;

            try
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                    {
                        //--- indent
                        xmlWriter.Formatting = Formatting.Indented;

                        xmlWriter.WriteProcessingInstruction(StringTable.GetResourceString(85952), StringTable.GetResourceString(85597));

                        //--- queryset is the top element
                        xmlWriter.WriteStartElement(StringTable.GetResourceString(85566));

                        //--- iterate the list of queries
                        foreach (IsQuery q in queries)
                        {
                            //--- each query is a "query" node...
                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85746));

                            //--- ...composed of
                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85650));
                            xmlWriter.WriteString(q.Name);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85636));
                            xmlWriter.WriteString(q.Table);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85558));
                            xmlWriter.WriteString(q.Sql);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85554));
                            xmlWriter.WriteString(q.Tooltip);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85645));
                            xmlWriter.WriteString(q.Favorite.ToString());
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85546));
                            xmlWriter.WriteString(q.Separator.ToString());
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85514));
                            xmlWriter.WriteString(q.Image);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85304));
                            xmlWriter.WriteString(q.VisibleToUserGroups);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85508));
                            xmlWriter.WriteString(q.LocalizedCaptions);
                            xmlWriter.WriteEndElement();

                            //--- optional Distinct value
                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85490));
                            xmlWriter.WriteString(q.DistinctField);
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement(StringTable.GetResourceString(85536));
                            xmlWriter.WriteString(q.UniqueIDField);
                            xmlWriter.WriteEndElement();

                            //--- close the query node
                            xmlWriter.WriteEndElement();

                        }
                        //--- close queryset node
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                    }

                    File.WriteAllText(filename, stringWriter.ToString());
                    status = true;
                }
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, String.Format(StringTable.GetResourceString(85476), filename), 20, StringTable.GetResourceString(85442));
            }

            return status;
        }
        #endregion
        #region SaveQueries
        //**********************************************************************
        /// <summary>
        /// Save the list of queries to a file
        /// </summary>
        /// <param name="filename">File to which to write the queries</param>
        /// <param name="ds">Dataset containing the queries</param>
        /// <returns>True if successful</returns>
        //**********************************************************************
        public bool SaveQueries(string filename, DataSet ds)
        {
            bool status = false;

            //--- convert to xml
            XmlTextWriter xtw = null;

            try
            {
                //--- backup the file....
                string backupFilename;
                IsPath.BackupFile(filename, StringTable.GetResourceString(85168), out backupFilename);

                xtw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                //--- we will indent
                xtw.Formatting = Formatting.Indented;

                xtw.WriteProcessingInstruction(StringTable.GetResourceString(85150), StringTable.GetResourceString(95507));

                //--- queryset is the top element
                xtw.WriteStartElement(StringTable.GetResourceString(95732));

                //--- If there are rows in the queriesDataTable...
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //--- iterate each query row..
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        //--- each query is a "query" node...
                        xtw.WriteStartElement(StringTable.GetResourceString(95714));

                        //--- ...composed of
                        xtw.WriteStartElement(StringTable.GetResourceString(95708));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95724)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(95336));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95330)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(98005));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95642)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(95650));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95650)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(95293));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95293)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(95346));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95346)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(95678));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(95678)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(97820));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(97820)]));
                        xtw.WriteEndElement();

                        xtw.WriteStartElement(StringTable.GetResourceString(97889));
                        xtw.WriteString(Convert.ToString(row[StringTable.GetResourceString(98001)]));
                        xtw.WriteEndElement();

                        try
                        {
                            //--- Distinct
                            if (row.Table.Columns[StringTable.GetResourceString(97983)] != null)
                            {
                                var distinctValue = Convert.ToString(row[StringTable.GetResourceString(97954)]);
                                xtw.WriteStartElement(StringTable.GetResourceString(97983));
                                xtw.WriteString(distinctValue);
                                xtw.WriteEndElement();
                            }

                            //--- UniqueID
                            if (row.Table.Columns[StringTable.GetResourceString(90684)] != null)
                            {
                                var uniqueIdValue = Convert.ToString(row[StringTable.GetResourceString(90684)]);
                                xtw.WriteStartElement(StringTable.GetResourceString(97930));
                                xtw.WriteString(uniqueIdValue);
                                xtw.WriteEndElement();
                            }
                        }
                        catch
                        {
                            //--- usually means the original queries.xml has changed since the opening of the management screen
                        }
                        //--- close the query node
                        xtw.WriteEndElement();
                    }
                }

                //--- close queryset node
                xtw.WriteEndElement();
                xtw.WriteEndDocument();

                status = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, String.Format(StringTable.GetResourceString(90847), filename), 45, StringTable.GetResourceString(90756));
            }
            finally
            {
                if (xtw != null)
                {
                    xtw.Close();
                }
            }
            return status;
        }
        #endregion

        #region FormatSql
        //**********************************************************************
        /// <summary>
        /// Format the SQL based on the DataType and Operator.
        ///     e.g.:
        ///         FormatSql ("System.String", "computerName", "=", "MyComputer");
        ///         FormatSql ("System.Int32", "daysSinceLastDetected", ">=", "30"); 
        /// </summary>
        /// <param name="dataType">Type of the data this filter will apply to</param>
        /// <param name="fieldName">Name of the column to filter in the SQL query</param>
        /// <param name="op">Operator to use for the filtering</param>
        /// <param name="fieldValue">Value to find with the sql query</param>
        /// <returns>SQL clause</returns>
        //**********************************************************************
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue)
        {
            return (FormatSql(dataType, fieldName, op, fieldValue, true));
        }

        //**********************************************************************
        /// <summary>
        /// Format the SQL based on the datatype and operator.
        /// </summary>
        /// <param name="dataType">Type of the data this filter will apply to (defined in the datatype namespace) (i.e. "System.String")</param>
        /// <param name="fieldName">Name of the column to filter in the SQL query</param>
        /// <param name="op">Operator to use for the filtering</param>
        /// <param name="fieldValue">Value to find with the sql query</param>
        /// <param name="smartProcessing">True = process including logic for date..False = do not attempt to process dates or take the ' wildcard into account</param>
        /// <returns>SQL clause</returns>
        //**********************************************************************
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing)
        {
            return (FormatSql(dataType, fieldName, op, fieldValue, smartProcessing, false));
        }

        //**********************************************************************
        /// <summary>
        /// Format the SQL based on the datatype and operator.
        /// </summary>
        /// <param name="dataType">Type of the data this filter will apply to (defined in the datatype namespace) (i.e. "System.String")</param>
        /// <param name="fieldName">Name of the column to filter in the SQL query</param>
        /// <param name="op">Operator to use for the filtering</param>
        /// <param name="fieldValue">Value to find with the sql query</param>
        /// <param name="smartProcessing">True = process including logic for date..False = do not attempt to process dates or take the ' wildcard into account</param>
        /// <param name="useDataViewFormat">True to format dates using the current culture</param>
        /// <returns>SQL clause</returns>
        //**********************************************************************
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing, bool useDataViewFormat)
        {
            DateTime dtDate;
            string sql = String.Empty;

            //--- remove the surrounding quotes
            if (String.IsNullOrEmpty(fieldValue) == false)
            {
                fieldValue = fieldValue.Unquote();
            }

            if (fieldName.CompareTo(StringTable.GetResourceString(90543)) == 0
                || fieldName.CompareTo(StringTable.GetResourceString(90496)) == 0)
            {
                fieldValue = fieldValue.Replace(StringTable.GetResourceString(90157), "");
            }

            if (String.Compare(fieldValue, StringTable.GetResourceString(90119), true) == 0)
            {
                //--- this filter will retrieve all rows
                sql = String.Format(StringTable.GetResourceString(90361), fieldName, op, fieldValue);
            }
            else if (dataType == StringTable.GetResourceString(92596)) //--- it is a date
            {
                DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
                dateTimeFormat.ShortDatePattern = sqlSettings.sqlDateTimeFormat;

                dtDate = DateTimeUtils.TryParse(fieldValue, dateTimeFormat);

                if (smartProcessing)
                {
                    DateTime dtStart;
                    DateTime dtEnd;
                    GetStartEndDate(dtDate, out dtStart, out dtEnd);

                    if (op == StringTable.GetResourceString(168449))
                    {
                        if (useDataViewFormat)
                        {
                            sql = String.Format(CultureInfo.CurrentCulture.DateTimeFormat, StringTable.GetResourceString(168703)
                                , fieldName, sqlSettings.sqlDateQuote, dtStart, dtEnd);
                        }
                        else
                        {
                            sql = String.Format(StringTable.GetResourceString(168663)
                                , fieldName, sqlSettings.sqlDateQuote, dtStart.ToString(sqlSettings.sqlDateTimeFormat), dtEnd.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                    else if (op == StringTable.GetResourceString(168303) || op == StringTable.GetResourceString(168255))
                    {
                        if (useDataViewFormat)
                        {
                            sql = String.Format(CultureInfo.CurrentCulture.DateTimeFormat, StringTable.GetResourceString(168221)
                                , fieldName, op, sqlSettings.sqlDateQuote, dtEnd);
                        }
                        else
                        {
                            sql = String.Format(StringTable.GetResourceString(167951)
                                , fieldName, op, sqlSettings.sqlDateQuote, dtEnd.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                    else if (op == StringTable.GetResourceString(168186) || op == StringTable.GetResourceString(168184))
                    {
                        if (useDataViewFormat)
                        {
                            sql = String.Format(CultureInfo.CurrentCulture.DateTimeFormat, StringTable.GetResourceString(168221)
                                , fieldName, op, sqlSettings.sqlDateQuote, dtStart);
                        }
                        else
                        {
                            sql = String.Format(StringTable.GetResourceString(167951)
                                , fieldName, op, sqlSettings.sqlDateQuote, dtStart.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                }
                else
                {
                    //--- no smart dates processing : date as is
                    sql = String.Format(StringTable.GetResourceString(167951), fieldName, op, sqlSettings.sqlDateQuote, EscapeSqlClause(fieldValue));
                }
            }
            else if (dataType == StringTable.GetResourceString(168181))
            {
                fieldValue = String.Format(StringTable.GetResourceString(170567), long.Parse(fieldValue, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                sql = String.Format(StringTable.GetResourceString(90361), fieldName, op, fieldValue);
            }
            else if (dataType == StringTable.GetResourceString(170748))
            {
                //--- bool is special in this regard
                bool b = Boolean.Parse(fieldValue);
                int switcher = 0;
                if (IsMSAccess(sqlSettings.dbEngine))
                {
                    switcher = b ? -1 : 0;
                }
                else
                {
                    switcher = b ? 1 : 0;
                }

                fieldValue = String.Format(StringTable.GetResourceString(170567), switcher);
                sql = String.Format(StringTable.GetResourceString(90361), fieldName, op, fieldValue);

            }
            else
            {
                if (String.Compare(op, StringTable.GetResourceString(164854), true) == 0)
                {
                    //--- LIKE clause are a bit different (they use the wildcard)
                    fieldValue = EscapeSqlClause(fieldValue);
                    fieldValue = String.Format(StringTable.GetResourceString(164806), sqlSettings.sqlWildCard, fieldValue);
                }
                else
                {
                    fieldValue = EscapeSqlClause(fieldValue);
                    fieldValue = String.Format(StringTable.GetResourceString(164737), fieldValue);
                }
                sql = String.Format(StringTable.GetResourceString(90361), fieldName, op, fieldValue);
            }

            return sql;
        }
        #endregion

        #region FormatSqlValue
        //**********************************************************************
        /// <summary>
        /// Format a value for SQL based on the DataType.
        /// </summary>
        /// <param name="dataType">Type of the data</param>
        /// <param name="fieldValue">Value to format</param>
        /// <returns>SQL value</returns>
        //**********************************************************************
        public string FormatSqlValue(string dataType, string fieldValue)
        {
            bool bValue;

            string sqlValue = String.Empty;

            try
            {
                //--- check params
                if (String.IsNullOrEmpty(fieldValue))
                {
                    fieldValue = "";
                }

                if (dataType == StringTable.GetResourceString(163854))
                {
                    sqlValue = String.Format(StringTable.GetResourceString(164039), sqlSettings.sqlDateQuote, EscapeSqlClause(fieldValue));
                }
                else if (dataType == StringTable.GetResourceString(165746))
                {
                    sqlValue = String.Format(StringTable.GetResourceString(165733), EscapeSqlClause(fieldValue));
                }
                else if (dataType == StringTable.GetResourceString(165727))
                {
                    //--- bool is special in this regard
                    bValue = Boolean.Parse(fieldValue);
                    int switcher = 0;
                    if (IsMSAccess(sqlSettings.dbEngine))
                    {
                        switcher = bValue ? -1 : 0;
                    }
                    else
                    {
                        switcher = bValue ? 1 : 0;
                    }
                    sqlValue = String.Format(StringTable.GetResourceString(165733), switcher);
                }
                else
                {
                    fieldValue = EscapeSqlClause(fieldValue);
                    var dbEngine = DbUtils.GetShortDbEngine(DbEngine);
                    if (dbEngine.IsOneOf(StringTable.GetResourceString(165712)))
                    {
                        //--- the engine supports unicode (nvarchar datatype)
                        sqlValue = String.Format(StringTable.GetResourceString(165708), fieldValue);
                    }
                    else
                    {
                        sqlValue = String.Format(StringTable.GetResourceString(165733), fieldValue);
                    }
                }
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, String.Format(StringTable.GetResourceString(165701), dataType, fieldValue), 55, StringTable.GetResourceString(165987));
            }

            return sqlValue;
        }
        #endregion

        #region EscapeSqlClause
        //**********************************************************************
        /// <summary>
        /// Replace single quote by 2 single quotes to fix cases like "it's".
        /// </summary>
        /// <param name="sql">SQL part of the statement</param>
        /// <returns>SQL part of the SQL statement</returns>
        //**********************************************************************
        public static string EscapeSqlClause(string sql)
        {
            if (String.IsNullOrEmpty(sql) == false)
            {
                return sql.Replace(StringTable.GetResourceString(166130), StringTable.GetResourceString(166108));
            }
            return sql;
        }

        #endregion

        #region ParseSql
        //**********************************************************************
        /// <summary>
        /// Replace date variables with the actual value
        /// </summary>
        /// <param name="sql">SQL string argument</param>
        /// <returns>Sql string</returns>
        //**********************************************************************
        public string ParseSql(string sql)
        {
            return ParseSql(sql, DateTime.MinValue);
        }

        //**********************************************************************
        /// <summary>
        /// Replace date variables with the actual value
        /// </summary>
        /// <param name="sql">SQL string argument</param>
        /// <param name="dtDateArgument">Date/Time argument received (i.e. "BeforeDate")</param>
        /// <returns>Sql string</returns>
        //**********************************************************************
        public string ParseSql(string sql, DateTime dtDateArgument)
        {
            DateTime dtLocalStart;
            DateTime dtLocalEnd;
            DateTime dtToday;
            DateTime dtYesterday;

            //--- today
            DateTime dtNow = DateTime.Now;
            dtToday = dtNow.Date;
            GetStartEndDate(dtToday, out dtLocalStart, out dtLocalEnd);
            sql = ProcessSmartVariable(sql, dtLocalStart, StringTable.GetResourceString(167452));
            sql = ProcessSmartVariable(sql, dtLocalEnd, StringTable.GetResourceString(166088));

            //--- date argument
            if (dtDateArgument == DateTime.MinValue)
            {
                dtDateArgument = DateTime.UtcNow;
            }
            sql = ProcessSmartVariable(sql, dtDateArgument, StringTable.GetResourceString(167440));

            //--- yesterday
            dtYesterday = dtToday.AddDays(-1);
            GetStartEndDate(dtYesterday, out dtLocalStart, out dtLocalEnd);
            sql = ProcessSmartVariable(sql, dtLocalStart, StringTable.GetResourceString(167674));
            sql = ProcessSmartVariable(sql, dtLocalEnd, StringTable.GetResourceString(176789));

            //--- last month
            GetLastMonth(1, out dtLocalStart, out dtLocalEnd);
            sql = ProcessSmartVariable(sql, dtLocalStart, StringTable.GetResourceString(167435));
            sql = ProcessSmartVariable(sql, dtLocalEnd, StringTable.GetResourceString(179173));

            //--- this month
            GetLastMonth(0, out dtLocalStart, out dtLocalEnd);
            sql = ProcessSmartVariable(sql, dtLocalStart, StringTable.GetResourceString(176500));
            sql = ProcessSmartVariable(sql, dtLocalEnd, StringTable.GetResourceString(167637));

            return sql;
        }
        #endregion

        #region GetStartEndDate
        //**********************************************************************
        /// <summary>
        /// Get the start and end date.
        /// </summary>
        /// <param name="localDate">Date and time for whic to get the start and end date time</param>
        /// <param name="dtStart">Start date/time</param>
        /// <param name="dtEnd">End date/time</param>
        //**********************************************************************
        public void GetStartEndDate(DateTime localDate, out DateTime dtStart, out DateTime dtEnd)
        {
            DateTime sTmpDte;

            TimeSpan ts = localDate.ToUniversalTime() - localDate;

            //--- 00:00:00.0000
            sTmpDte = localDate.Date;
            dtStart = sTmpDte.AddHours(ts.TotalHours);
            dtEnd = dtStart.AddHours(24);
        }
        #endregion

        #region GetLastMonth
        //**********************************************************************
        /// <summary>
        /// Get the start and end date of a month range.
        /// </summary>
        /// <param name="numberOfMonths">Number of months back (0 = current month)</param>
        /// <param name="dtStart">Start date/time</param>
        /// <param name="dtEnd">End date/time</param>
        //**********************************************************************
        public void GetLastMonth(int numberOfMonths, out DateTime dtStart, out DateTime dtEnd)
        {
            DateTime dtTempLocalStart;
            DateTime dtTempLocalEnd;

            DateTime dtNow = DateTime.Now;

            dtTempLocalStart = new DateTime(dtNow.Year, dtNow.Month, 1);
            dtStart = dtTempLocalStart.AddMonths(-numberOfMonths);

            if (numberOfMonths == 0)
            {
                dtTempLocalEnd = dtTempLocalStart.AddMonths(1);
                dtTempLocalEnd = dtTempLocalEnd.AddDays(-1);
                dtTempLocalEnd = dtTempLocalEnd.AddHours(23);
                dtTempLocalEnd = dtTempLocalEnd.AddMinutes(59);
                dtEnd = dtTempLocalEnd.AddSeconds(59);
                return;
            }

            dtTempLocalEnd = dtTempLocalStart.AddDays(-1);
            dtTempLocalEnd = dtTempLocalEnd.AddHours(23);
            dtTempLocalEnd = dtTempLocalEnd.AddMinutes(59);
            dtEnd = dtTempLocalEnd.AddSeconds(59);
        }
        #endregion

        #region GetQuery
        //**********************************************************************
        /// <summary>
        /// Get a query
        /// </summary>
        /// <param name="queryName">Name of the query</param>
        /// <returns>Query if found, or null</returns>
        //**********************************************************************
        public IsQuery GetQuery(string queryName)
        {
            if (queries != null)
            {
                foreach (IsQuery q in queries)
                {
                    if (String.Compare(q.Name, queryName, true) == 0)
                    {
                        return q;
                    }
                }
            }

            return null;
        }

        #endregion

        #region GetFormattedDate()
        //**********************************************************************
        /// <summary>
        /// Get a string representing the current date formatted using the
        /// sqlDateTimeFormat
        /// </summary>
        /// <returns>Formatted date</returns>
        //**********************************************************************
        public string GetFormattedDate()
        {
            DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
            dateTimeFormat.ShortDatePattern = sqlSettings.sqlDateTimeFormat;

            DateTime d = DateTime.UtcNow;
            return d.ToString(StringTable.GetResourceString(178773), dateTimeFormat);
        }

        //**********************************************************************
        /// <summary>
        /// Get a formatted of a string representing a date.
        /// </summary>
        /// <param name="dt">Date to format</param>
        /// <returns>Formatted date</returns>
        //**********************************************************************
        public string GetFormattedDate(DateTime dt)
        {
            DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
            dateTimeFormat.ShortDatePattern = sqlSettings.sqlDateTimeFormat;

            DateTime d = dt.ToUniversalTime();
            return d.ToString(StringTable.GetResourceString(178748), dateTimeFormat);
        }
        #endregion

        #region IsLocalQueryFileMoreRecentThanServer
        //**********************************************************************
        /// <summary>
        /// Determine if the local query file is more recent than the server's copy.
        /// </summary>
        /// <param name="localQueryFile">Local query file</param>
        /// <param name="serverLastUpdate">Last update of the server's copy</param>
        /// <returns>True if the local file is more recent</returns>
        //**********************************************************************
        public static bool IsLocalQueryFileMoreRecentThanServer(string localQueryFile, DateTime serverLastUpdate)
        {
            if (!String.IsNullOrEmpty(localQueryFile))
            {
                DateTime localQueryDate = File.GetLastWriteTime(localQueryFile);
                //--- same date
                if (localQueryDate == serverLastUpdate)
                {
                    return false;
                }

                TimeSpan ts = localQueryDate - serverLastUpdate;
                //--- only return true if more than 3 seconds newer
                if (ts.TotalSeconds > 3)
                {
                    return true;
                }
            }

            return false;
        }

        //**********************************************************************
        /// <summary>
        /// Determine if the server's copy is more recent than the local query file.
        /// </summary>
        /// <param name="localQueryFile">Local query file</param>
        /// <param name="serverLastUpdate">Last update of the server's copy</param>
        /// <returns>True if the server's copy is more recent</returns>
        //**********************************************************************
        public static bool IsServerMoreRecentThanLocalQueryFile(string localQueryFile, DateTime serverLastUpdate)
        {
            if (!String.IsNullOrEmpty(localQueryFile))
            {
                DateTime localQueryDate = File.GetLastWriteTime(localQueryFile);
                //--- same date
                if (localQueryDate == serverLastUpdate)
                {
                    return false;
                }

                TimeSpan ts = serverLastUpdate - localQueryDate;
                //--- only return true if more than 3 seconds newer
                if (ts.TotalSeconds > 3)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region ProcessSmartVariable
        //**********************************************************************
        /// <summary>
        /// Process a "smart" variable in a SQL statement, using the supplied
        /// DateTime base.
        /// </summary>
        /// <param name="sql">SQL statement</param>
        /// <param name="dt">Base date/time</param>
        /// <param name="varName">Name of the variable</param>
        /// <returns>SQL statement with the variable replaced</returns>
        //**********************************************************************
        private string ProcessSmartVariable(string sql, DateTime dt, string varName)
        {
            DateTime dtTmp;

            int pos = sql.IndexOf(StringTable.GetResourceString(173578) + varName);
            while (pos != -1)
            {
                dtTmp = dt;

                //--- get to the closing ]
                var pos2 = sql.IndexOf(']', pos);
                if (pos2 == -1)
                {
                    break;
                }

                //--- get all of it (the whole (+ or -)2 days..3 months,etc.
                //--- that way we can replace it by the appropriate value)
                string varValue = sql.Substring(pos, pos2 - pos + 1);

                //--- find the + or -
                char[] plusMinus = new Char[] { '+', '-' };
                var posSigne = varValue.IndexOfAny(plusMinus);

                if (posSigne != -1)
                {
                    char plusOrMinus = varValue[posSigne];

                    string addValue = varValue.Substring(posSigne + 1, varValue.Length - posSigne - 2);

                    //--- unquote
                    addValue = addValue.Unquote();

                    //--- the letter (i.e. d,h,m,s.M)
                    char addDWMS = 'd';

                    //--- is there a letter?
                    if (Char.IsLetter(addValue[addValue.Length - 1]))
                    {
                        addDWMS = addValue[addValue.Length - 1];
                        addValue = addValue.Remove(addValue.Length - 1, 1);
                    }

                    int addInt = addValue.AsInt();

                    //--- take sign into account
                    if (plusOrMinus == '-')
                    {
                        addInt = -addInt;
                    }

                    //--- add d,h,m,s,M
                    if (addDWMS == 'd')
                    {
                        dtTmp = dt.AddDays(addInt);
                    }
                    else if (addDWMS == 'h')
                    {
                        dtTmp = dt.AddHours(addInt);
                    }
                    else if (addDWMS == 'm')
                    {
                        dtTmp = dt.AddMinutes(addInt);
                    }
                    else if (addDWMS == 's')
                    {
                        dtTmp = dt.AddSeconds(addInt);
                    }
                    else if (addDWMS == 'M')
                    {
                        dtTmp = dt.AddMonths(addInt);
                    }
                }

                sql = sql.Replace(varValue, String.Format(StringTable.GetResourceString(173822), sqlSettings.sqlDateQuote
                    , dtTmp.ToString(FixTimeFormat(sqlSettings.sqlDateTimeFormat), CultureInfo.CurrentCulture), sqlSettings.sqlDateQuote));
                pos = sql.IndexOf(StringTable.GetResourceString(173578) + varName);
            }

            return sql;
        }
        #endregion

        #region Properties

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
            get { return sqlSettings; }
            set { sqlSettings = value; }
        }

        public Hashtable HtFieldNames
        {
            get { return htFieldNames; }
            set { htFieldNames = value; }
        }

        #endregion

        //**********************************************************************
        /// <summary>
        /// Merge two different queries files.
        /// Queries of the source file that do not exist in the target file are added to it.
        /// </summary>
        /// <param name="srcFile">Source queries file</param>
        /// <param name="tgtFile">Target queries file</param>
        /// <param name="queryNames">Names of the queries</param>
        /// <returns>True if successful</returns>
        //**********************************************************************
        public static bool MergeQueries(string srcFile, string tgtFile, string[] queryNames)
        {
            bool status = false;

            try
            {
                if (String.IsNullOrEmpty(srcFile) == true
                    || String.IsNullOrEmpty(tgtFile) == true)
                {
                    status = false;
                    return status;
                }

                IsQueriesMgr srcQueriesMgr = new IsQueriesMgr();
                srcQueriesMgr.LoadQueries(srcFile);

                IsQueriesMgr tgtQueriesMgr = new IsQueriesMgr();
                if (tgtQueriesMgr.LoadQueries(tgtFile) == false && File.Exists(tgtFile))
                {
                    return status;
                }

                foreach (IsQuery srcQuery in srcQueriesMgr.queries)
                {
                    // --- check if it already exists
                    if (tgtQueriesMgr.QueryExists(srcQuery.Name) == false)
                    {
                        // --- it does not exist, thus add it
                        tgtQueriesMgr.AddQuery(srcQuery);
                    }
                }

                // --- and save it all
                status = tgtQueriesMgr.SaveQueries(tgtFile);
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, String.Format(StringTable.GetResourceString(173410), srcFile, tgtFile), 35, StringTable.GetResourceString(173335));
            }

            return status;
        }
    }
}
