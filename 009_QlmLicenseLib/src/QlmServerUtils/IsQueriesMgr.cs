/*
 * Holds a list of saved search queries (IsQuery) and moves it between XML files, a database table
 * read through a typed table adapter, and DataSet XML text. It writes the list back to XML in the
 * same element layout that LoadQueries reads. It also builds SQL WHERE fragments from a field, an
 * operator and a value, and expands bracketed date tokens such as [today_start-1d] in stored SQL.
 * That formatting reads the date quote, wildcard, date format and engine name held in sqlSettings,
 * so set those through a constructor, InitializeSqlSettings or the settings properties before
 * calling FormatSql, FormatSqlValue or ParseSql. The three load methods clear the list before
 * filling it, and lookups by name ignore case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using IsUtils;
using CalneLio;
using static QlmServerUtils.QlmDbUtils;
using CalneLio.QueriesDsTableAdapters;

namespace QlmServerUtils
{
    /// <summary>
    /// IsQueriesMgr class.
    /// </summary>
    public class IsQueriesMgr
    {
        /// <summary>
        /// Passed as the source tag to every IsApp log call in this class.
        /// </summary>
        private const string classname = "IsQueriesMgr";
        /// <summary>
        /// Only LoadQueriesFromDb reads this, for its connection string; it may be null, as
        /// MergeQueries shows.
        /// </summary>
        private QlmServerHelper.QlmContext qlmContext;

        /// <summary>
        /// Returns the list itself, so a caller that adds to or reorders it changes this manager's
        /// queries directly.
        /// </summary>
        public List<IsQuery> Queries
        {
            get { return queries; }
            set { queries = value; }
        }

        /// <summary>
        /// LoadQueries sets this to the path it loaded and Reload reads it back; SaveQueries takes
        /// its own path argument instead.
        /// </summary>
        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        /// <summary>
        /// QueryExists and GetQuery guard against this being null, since the Queries setter can
        /// replace it with anything.
        /// </summary>
        private List<IsQuery> queries = new List<IsQuery>();
        private string filename = string.Empty;
        /// <summary>
        /// Public, and also reached through SQLSettings and the per-setting properties below, which
        /// all read and write through this field.
        /// </summary>
        public SqlSettings sqlSettings = new SqlSettings();

        /// <summary>
        /// Maps lower-case field names to their correctly cased form; FixSearchesCasing stores its
        /// argument here.
        /// </summary>
        Hashtable htFieldNames;

        /// <summary>
        /// With no context, LoadQueriesFromDb keeps whatever connection string the table adapter
        /// already has.
        /// </summary>
        public IsQueriesMgr()
        {
        }

        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Sets the settings fields as given. The wildcard is not set here, and the date-time
        /// format does not pass through FixTimeFormat as it does in InitializeSqlSettings.
        /// </summary>
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext, string sqlDateQuote, string sqlDateFieldFormat, string sqlDateTimeFormat, string sqlDateValueFormat, string dbEngine)
        {
            this.sqlSettings.sqlDateQuote = sqlDateQuote;
            this.sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;
            this.sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
            this.sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
            this.sqlSettings.dbEngine = dbEngine;
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Takes the given settings in place of the one created by the field initializer.
        /// </summary>
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext, SqlSettings _sqlSettings)
        {
            this.sqlSettings = _sqlSettings;
            this.qlmContext = qlmContext;
        }

        //Copy constructor
        public IsQueriesMgr(QlmServerHelper.QlmContext qlmContext, IsQueriesMgr src)
        {
            // Only the queries are copied; sqlSettings keeps its initial value and filename stays
            // empty.
            this.qlmContext = qlmContext;
            foreach (IsQuery _query in src.queries)
            {
                // Each query is rebuilt from its fields into a new IsQuery, so editing a copy
                // leaves the source's query objects untouched. Only these nine values and the two
                // fields set below carry over.
                IsQuery _newQuery = new IsQuery(_query.Name, _query.Table, _query.Sql, _query.Tooltip, _query.Favorite, _query.Separator, _query.Image, _query.VisibleToUserGroups, _query.LocalizedCaptions);
                _newQuery.DistinctField = _query.DistinctField;
                _newQuery.UniqueIDField = _query.UniqueIDField;
                this.AddQuery(_newQuery);
            }
        }

        /// <summary>
        /// Check if a query exists
        /// </summary>
        /// <param name="queryName"></param>
        /// <returns></returns>
        public bool QueryExists(string queryName)
        {
            if (queries == null)
            {
                return false;
            }

            foreach (IsQuery _query in queries)
            {
                // The third argument makes the match case-insensitive, so "Expired" and "expired"
                // count as the same name.
                if (String.Compare(_query.Name, queryName, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Reload
        /// </summary>
        /// <returns></returns>
        public bool Reload()
        {
            // The && short-circuits, so when the file is missing LoadQueries never runs and the
            // current list is kept. When the file exists, the list is cleared and reloaded from
            // it.
            return File.Exists(filename) && LoadQueries(filename);
        }

        /// <summary>
        /// Load queries from server
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool LoadQueriesFromDb(out string errorMessage)
        {
            bool _ret = true;
            errorMessage = string.Empty;
            // Cleared before any read, so a failing database call leaves the list empty.
            queries.Clear();

            QueriesTableAdapter _queriesTable = new QueriesTableAdapter();

            // The adapter's connection string is overridden only when a context with a non-empty
            // string is present.
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                _queriesTable.Connection.ConnectionString = qlmContext.ConnectionString;

            // GetData sits outside the try, so a connection or query failure propagates to the
            // caller; only per-row failures are caught below.
            foreach (QueriesDs.QueriesRow _row in _queriesTable.GetData().Rows)
            {
                try
                {
                    // Only these nine columns are read here, so DistinctField and UniqueIDField
                    // keep whatever IsQuery sets by default.
                    queries.Add(new IsQuery(_row.queryName,
                                            _row.tableName,
                                            _row.sqlStatement,
                                            _row.tooltip,
                                            _row.favorite,
                                            _row.separator,
                                            _row.image,
                                            _row.visibleToUserGroups,
                                            _row.localizedCaptions));
                }
                catch (Exception ex)
                {
                    // A row that throws is skipped and the loop goes on. Its message is appended
                    // to errorMessage with no separator, so several failures run together in one
                    // string.
                    _ret = false;
                    errorMessage += ex.Message;
                }
            }

            return _ret;
        }

        /*
        <?xml version="1.0" encoding="UTF-8"?>
        <queries>
            <query>
                <name>Unassigned licenses</name>
                <sql>unassigned = 'True'</sql>
                <tooltip>Lists all unassigned licenses.</tooltip>
                <favorite>True</favorite>
            </query>
            <query>
        ...
            </query>
        </queries>
        */
        /// <summary>
        /// Load queries from disk
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadQueries(string filename)
        {
            // Returns true once the document itself parses, even if some query elements were
            // skipped; false means the file was missing or could not be read as XML.
            bool _ret = false;
            string _name = string.Empty;
            // Cleared before the existence check, so a missing file leaves an empty list, not the
            // previous one.
            queries.Clear();

            if (!File.Exists(filename))
            {
                IsApp.WriteError(string.Format("Loading queries from {0} which does not exist.", filename), 40, classname);
                return false;
            };

            // Recorded only after the file is known to exist, so Reload keeps pointing at the last
            // path that was found.
            this.filename = filename;

            try
            {
                XmlDocument _xml = new XmlDocument();
                using (FileStream _stream = File.OpenRead(filename))
                    _xml.Load(_stream);

                // Only query elements directly under a root queries element are read, as in the
                // sample layout above.
                XmlNodeList _queriesNodes = _xml.SelectNodes("/queries/query");

                foreach (XmlNode _node in _queriesNodes)
                {
                    try
                    {
                        // Declared outside the inner try so the catch below can name the query
                        // that failed.
                        _name = IsXmlUtils.GetNodeInnerText(_node, "name");

                        string _favorite = IsXmlUtils.GetNodeInnerText(_node, "favorite");
                        // A query whose favorite text is empty counts as a favorite.
                        // Convert.ToBoolean accepts "True" or "False" in any case and throws on
                        // other text, which skips that query.
                        bool _bFavorite = true;
                        if (_favorite.Length > 0)
                        {
                            _bFavorite = Convert.ToBoolean(_favorite);
                        }

                        string _separator = IsXmlUtils.GetNodeInnerText(_node, "separator");
                        // Unlike favorite, empty separator text means false.
                        bool _bSeparator = false;
                        if (_separator.Length > 0)
                        {
                            _bSeparator = Convert.ToBoolean(_separator);
                        }

                        string _image = IsXmlUtils.GetNodeInnerText(_node, "image");

                        string _table = IsXmlUtils.GetNodeInnerText(_node, "table");
                        // An empty table element falls back to qryLicenseInfo, one of the two
                        // tables FixSearchCasing handles.
                        if (_table.Length == 0)
                        {
                            _table = "qryLicenseInfo";
                        }

                        IsQuery _query = new IsQuery(_name,
                                                     _table,
                                                     IsXmlUtils.GetNodeInnerText(_node, "sql"),
                                                     IsXmlUtils.GetNodeInnerText(_node, "tooltip"),
                                                     _bFavorite,
                                                     _bSeparator,
                                                     _image,
                                                     IsXmlUtils.GetNodeInnerText(_node, "visibleToUserGroups"),
                                                     IsXmlUtils.GetNodeInnerText(_node, "localizedCaptions"));

                        string _distinctField = IsXmlUtils.GetNodeInnerText(_node, "distinctField");

                        // Set only when present, so the IsQuery defaults stay in place for files
                        // that lack these elements.
                        if (!string.IsNullOrEmpty(_distinctField))
                        {
                            _query.DistinctField = _distinctField;
                        }

                        string _uniqueIDField = IsXmlUtils.GetNodeInnerText(_node, "uniqueIDField");

                        if (!string.IsNullOrEmpty(_uniqueIDField))
                        {
                            _query.UniqueIDField = _uniqueIDField;
                        }

                        queries.Add(_query);
                    }
                    catch (Exception ex)
                    {
                        // A bad query element is logged and skipped, and the rest of the file
                        // still loads.
                        IsApp.WriteException(ex, String.Format("Exception loading query {0} from {1}", _name, filename), 60, classname);
                    }
                }

                _ret = true;

            }
            catch (Exception ex)
            {

                IsApp.WriteException(ex, String.Format("Exception loading queries from {0}", filename), 5, classname);
            }

            return _ret;
        }

        /// <summary>
        /// LoadFromDataSet.
        /// </summary>
        /// <param name="dataSet">dataSet</param>
        /// <returns></returns>
        public bool LoadFromDataSet(string dataSet)
        {
            // Expects the text written by DataSet.WriteXml. Only the first table is read, and each
            // of its rows becomes a query.
            bool ret = true;
            try
            {
                // Cleared first, so blank or unparsable input leaves an empty list.
                queries.Clear();

                if (string.IsNullOrWhiteSpace(dataSet))
                {
                    return false;
                }

                DataSet ds = new DataSet();
                using (StringReader stringReader = new StringReader(dataSet))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        ds.ReadXml(xmlReader);
                    }
                }

                if (ds.Tables.Count == 0)
                {
                    //either dataset is not generated by write xml or it is in different namespace
                    return false;
                }

                // Columns are looked up by the database column names (queryName, tableName,
                // sqlStatement and so on), not by the element names LoadQueries uses.
                DataTable dt = ds.Tables[0];

                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        // GetVal and GetBool turn missing columns and DBNull into an empty string
                        // or false, so a sparse row still produces a query.
                        IsQuery _query = new IsQuery(GetVal(dr, "queryName"),
                                                     GetVal(dr, "tableName"),
                                                     GetVal(dr, "sqlStatement"),
                                                     GetVal(dr, "tooltip"),
                                                     GetBool(dr, "favorite"),
                                                     GetBool(dr, "separator"),
                                                     GetVal(dr, "image"),
                                                     GetVal(dr, "visibleToUserGroups"),
                                                     GetVal(dr, "localizedCaptions"));

                        if (dt.Columns.Contains("distinctField"))
                        {
                            _query.DistinctField = GetVal(dr, "distinctField");
                        }

                        if (dt.Columns.Contains("uniqueIDField"))
                        {
                            _query.UniqueIDField = GetVal(dr, "uniqueIDField");
                        }

                        queries.Add(_query);
                    }
                    catch (Exception)
                    {
                        // A failing row is dropped and the result becomes false, but later rows
                        // are still added.
                        ret = false;
                    }
                }

                return ret;
            }
            catch (Exception)
            {
                // Any exception outside the per-row try, such as malformed XML, gives false.
                return false;
            }
        }


        /// <summary>
        /// Example: a row with no image column, or a DBNull image, yields "" instead of throwing.
        /// </summary>
        private string GetVal(DataRow r, string name)
        {
            if (!r.Table.Columns.Contains(name) || r[name] == DBNull.Value)
            {
                return string.Empty;
            }

            return r[name].ToString() ?? string.Empty;
        }

        /// <summary>
        /// bool.TryParse accepts "True" or "false" in any case with surrounding spaces, but not "1"
        /// or "-1", so numeric flags read as false.
        /// </summary>
        private bool GetBool(DataRow r, string name)
        {
            if (!r.Table.Columns.Contains(name) || r[name] == DBNull.Value)
            {
                return false;
            }

            bool b;
            if (!bool.TryParse(r[name].ToString(), out b))
            {
                return false;
            }

            return b;
        }
        /// <summary>
        /// Accepts both spellings, ignoring case; FormatSql and FormatSqlValue use it to choose -1
        /// for true.
        /// </summary>
        private bool IsMsAccess(string dbEngine)
        {
            return String.Compare(dbEngine, "MS-Access", true) == 0 || String.Compare(dbEngine, "MSAccess", true) == 0;
        }

        /// <summary>
        /// Only these two names match, ignoring case, so "MySql" or a name with extra words falls
        /// to the last branch of InitializeSqlSettings.
        /// </summary>
        private bool IsMsSql(string dbEngine)
        {
            return String.Compare(dbEngine, "SQL Server", true) == 0 || String.Compare(dbEngine, "sql", true) == 0;
        }
        /// <summary>
        /// Initialize statement formatting from configuration settings, e.g. MS Access, SQL Server...
        /// </summary>
        /// <param name="dbEngine"></param>
        /// <param name="sqlDateTimeFormat"></param>
        public void InitializeSqlSettings(string dbEngine, string sqlDateTimeFormat)
        {
            // The engine branch does not touch the date-time format, so the format is set
            // separately afterwards, with its colons quoted by FixTimeFormat.
            InitializeSqlSettings(dbEngine);
            sqlSettings.sqlDateTimeFormat = FixTimeFormat(sqlDateTimeFormat);
        }

        /// <summary>
        /// Quotes colons so that DateTime.ToString treats them as literal characters rather than
        /// the culture's time separator. Example: "yyyy-MM-dd HH:mm:ss" becomes "yyyy-MM-dd
        /// HH':'mm':'ss". Only the first colon is checked: if a quote already precedes it, the
        /// format is returned unchanged, so running this again on its own output changes nothing. A
        /// format that begins with a colon is also returned unchanged, and a null format throws.
        /// </summary>
        public string FixTimeFormat(string format)
        {
            int iColon = format.IndexOf(':');

            if (iColon != -1 && iColon != 0)
            {
                if (format[iColon - 1] != '\'')
                {
                    return format.Replace(":", "':'");
                }
            }

            return format;
        }


        /// <summary>
        /// Initialize statement formatting from configuration settings, e.g. MS Access, SQL Server...
        /// </summary>
        /// <param name="dbEngine"></param>
        public void InitializeSqlSettings(string dbEngine)
        {
            // The date quote depends on the engine: "#" for Access, a single quote for SQL Server,
            // and the application's sqlCustomDateQuote setting for any other name. The wildcard is
            // "%" in each case.
            if (IsMsAccess(dbEngine))
            {
                sqlSettings.sqlDateQuote = "#";
                sqlSettings.sqlWildCard = "%";
            }
            else if (IsMsSql(dbEngine))
            {
                sqlSettings.sqlDateQuote = "'";
                sqlSettings.sqlWildCard = "%";
            }
            else //MySql
            {
                sqlSettings.sqlDateQuote = Properties.Settings.Default.sqlCustomDateQuote;
                sqlSettings.sqlWildCard = "%";
            }

            // Stored as given, so FormatSqlValue's "sql" substring test sees the caller's
            // spelling.
            sqlSettings.dbEngine = dbEngine;
        }



        /// <summary>
        /// Add a query
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool AddQuery(IsQuery query)
        {
            // No duplicate-name check is made here; callers use QueryExists first, as MergeQueries
            // does.
            bool ret = false;

            try
            {
                queries.Add(query);
                ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "Exception adding a query.", 10, classname);
            }

            return ret;
        }

        /// <summary>
        /// Set query order
        /// </summary>
        /// <param name="index"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool SetQueryOrder(int index, IsQuery query)
        {
            bool ret = false;

            try
            {
                // Removal happens first, so the clamp uses the shorter count. Example: with [A, B,
                // C], SetQueryOrder(10, A) removes A to leave [B, C], inserts at Math.Min(10, 2) =
                // 2 and ends with [B, C, A]. A query not already in the list is simply inserted. A
                // negative index makes Insert throw; that is logged and the method returns false.
                queries.Remove(query);
                queries.Insert(Math.Min(index, queries.Count), query);
                ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "Exception inserting a query.", 25, classname);
            }

            return ret;
        }

        /// <summary>
        /// Remove all queries
        /// </summary>
        /// <returns></returns>
        public bool Clear()
        {
            bool ret = false;

            try
            {
                queries.Clear();
                ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "Exception clearing all queries.", 30, classname);
            }

            return ret;
        }

        /// <summary>
        /// Remove a query
        /// </summary>
        /// <param name="queryToRemove"></param>
        /// <returns></returns>
        public bool RemoveQuery(IsQuery queryToRemove)
        {
            bool ret = false;

            try
            {
                // Returns true whether or not the query was in the list.
                if (queries.Contains(queryToRemove))
                {
                    queries.Remove(queryToRemove);
                }

                ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, "Exception removing query.", 15, classname);
            }

            return ret;
        }

        /// <summary>
        /// Save queries
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveQueries(string filename)
        {
            // The whole document is built in memory first, so an exception while serializing
            // leaves the existing file unchanged; only the final write touches disk.
            bool _ret = false;
            try
            {
                using (StringWriter _sw = new StringWriter())
                {
                    using (XmlTextWriter _xml = new XmlTextWriter(_sw))
                    {
                        _xml.Formatting = Formatting.Indented;
                        // A processing instruction is used rather than WriteStartDocument, so the
                        // declaration says UTF-8 although the StringWriter itself is UTF-16.
                        // File.WriteAllText then writes the text as UTF-8.
                        _xml.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                        _xml.WriteStartElement("queries");

                        foreach (IsQuery _query in queries)
                        {
                            // Element names mirror those LoadQueries reads, so a saved file loads
                            // back with the same fields. WriteFullEndElement writes an explicit
                            // close tag even for empty values.
                            _xml.WriteStartElement("query");

                            _xml.WriteStartElement("name");
                            _xml.WriteString(_query.Name);
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("table");
                            _xml.WriteString(_query.Table);
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("sql");
                            _xml.WriteString(_query.Sql);
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("tooltip");
                            _xml.WriteString(_query.Tooltip);
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("favorite");
                            // bool.ToString gives "True" or "False", which Convert.ToBoolean in
                            // LoadQueries reads back.
                            _xml.WriteString(_query.Favorite.ToString());
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("separator");
                            _xml.WriteString(_query.Separator.ToString());
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("image");
                            _xml.WriteString(_query.Image.ToString());
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("visibleToUserGroups");
                            _xml.WriteString(_query.VisibleToUserGroups.ToString());
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("localizedCaptions");
                            _xml.WriteString(_query.LocalizedCaptions.ToString());
                            _xml.WriteFullEndElement();

                            // Both optional fields are always written here, even when empty, and
                            // LoadQueries keeps the IsQuery defaults for empty ones.
                            _xml.WriteStartElement("distinctField");
                            _xml.WriteString(_query.DistinctField);
                            _xml.WriteFullEndElement();

                            _xml.WriteStartElement("uniqueIDField");
                            _xml.WriteString(_query.UniqueIDField);
                            _xml.WriteFullEndElement();

                            _xml.WriteFullEndElement();
                        }

                        _xml.WriteFullEndElement();

                        // Closing flushes the writer, so the StringWriter holds the complete
                        // document before it is read below.
                        _xml.Close();
                    }

                    System.IO.File.WriteAllText(filename, _sw.ToString());

                    _ret = true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, String.Format("Exception saving queries from {0}", filename), 20, classname);
            }

            return _ret;
        }

        /// <summary>
        /// Save queries
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public bool SaveQueries(string filename, DataSet ds)
        {
            // Writes the DataSet's first table straight to the file in the same element layout as
            // the other overload, after asking for a backup of the existing file.
            bool _ret = false;
            XmlTextWriter _xml = null;

            try
            {
                string newLocalName = string.Empty;
                // Called before the writer opens the file, so the backup is taken from the
                // previous contents.
                IsPath.BackupFile(filename, "bak", out newLocalName);

                // Unlike the other overload, output goes straight to disk, so an exception partway
                // leaves a partly written file; the finally block still closes it.
                _xml = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                _xml.Formatting = Formatting.Indented;
                _xml.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                _xml.WriteStartElement("queries");

                // A DataSet with no tables produces an empty queries element.
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow _row in ds.Tables[0].Rows)
                    {
                        _xml.WriteStartElement("query");

                        _xml.WriteStartElement("name");
                        // DataRow lookups by name fall back to a case-insensitive match, which is
                        // how "LocalizedCaptions" and "DistinctField" below find columns named in
                        // lower camel case. A missing required column throws, and the whole save
                        // is logged as failed. DBNull cells turn into empty elements because
                        // DBNull.ToString returns an empty string.
                        _xml.WriteString(_row["queryName"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("table");
                        _xml.WriteString(_row["tableName"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("sql");
                        _xml.WriteString(_row["sqlStatement"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("tooltip");
                        _xml.WriteString(_row["tooltip"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("favorite");
                        _xml.WriteString(_row["favorite"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("separator");
                        _xml.WriteString(_row["separator"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("image");
                        _xml.WriteString(_row["image"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("visibleToUserGroups");
                        _xml.WriteString(_row["visibleToUserGroups"].ToString());
                        _xml.WriteFullEndElement();

                        _xml.WriteStartElement("localizedCaptions");
                        _xml.WriteString(_row["LocalizedCaptions"].ToString());
                        _xml.WriteFullEndElement();

                        try
                        {
                            // Columns[...] returns null for an absent column, so these two
                            // optional elements are written only when the table has them. Any
                            // error in this block is ignored, so the rest of the query is still
                            // written.
                            if (_row.Table.Columns["distinctField"] != null)
                            {
                                _xml.WriteStartElement("distinctField");
                                _xml.WriteString(_row["DistinctField"].ToString());
                                _xml.WriteFullEndElement();
                            }

                            if (_row.Table.Columns["uniqueIDField"] != null)
                            {
                                _xml.WriteStartElement("uniqueIDField");
                                _xml.WriteString(_row["UniqueIDField"].ToString());
                                _xml.WriteFullEndElement();
                            }
                        }
                        catch
                        {
                        }

                        _xml.WriteFullEndElement();
                    }
                }

                _xml.WriteFullEndElement();

                _xml.Close();

                _ret = true;
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception saving queries from {0}", filename), 45, classname);
            }
            finally
            {
                // Closes the file if an exception left the writer open; a writer already closed in
                // the try is skipped.
                if (_xml != null && _xml.WriteState != WriteState.Closed)
                {
                    _xml.Close();
                }
            }

            return _ret;
        }

        public string FormatSql(string dataType, string fieldName, string op, string fieldValue)
        {
            // Smart processing turns a single date into a whole-day range.
            return FormatSql(dataType, fieldName, op, fieldValue, true); //Smart by default
        }


        //Unified to use sqlSettings object
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing)
        {
            // SQL-text date formatting is the default; DataView formatting is chosen through the
            // fuller overload.
            return FormatSql(dataType, fieldName, op, fieldValue, smartProcessing, false); //Do not use dataview format
        }

        /// <summary>
        /// Builds a WHERE fragment " field op value" from a field name, an operator and raw text.
        /// The form of the value is chosen by the .NET type name in dataType before the operator is
        /// looked at, so a "like" on an Int32 field takes the Int32 branch. The field name and
        /// operator are inserted as given; only text values pass through EscapeSqlClause.
        /// </summary>
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing, bool useDataViewFormat)
        {
            string _strQuery = string.Empty;

            if (!string.IsNullOrEmpty(fieldValue))
            {
                fieldValue = fieldValue.Trim();
            }

            // The key field names are matched with exact case. For them dashes are stripped, so
            // "AB-CD-EF" is searched as "ABCDEF".
            if (String.Compare(fieldName, "ActivationKey") == 0 || String.Compare(fieldName, "ComputerKey") == 0)
            {
                fieldValue = fieldValue.Replace("-", "");
            }

            // Any casing of "NULL" is written bare, e.g. FormatSql("System.String", "Email", "is",
            // "null") gives " Email is null".
            if (String.Compare(fieldValue, "NULL", true) == 0)
            {
                _strQuery = string.Format(" {0} {1} {2}", fieldName, op, fieldValue);
            }
            else if (dataType == "System.DateTime")
            {
                // The configured format becomes the short date pattern the parse uses, and text
                // that does not parse throws out of this method.
                DateTimeFormatInfo _dtfi = new DateTimeFormatInfo();
                _dtfi.ShortDatePattern = sqlSettings.sqlDateTimeFormat;
                DateTime _dtValue = Convert.ToDateTime(fieldValue, _dtfi);

                if (smartProcessing)
                {
                    DateTime _dtStart;
                    DateTime _dtEnd;
                    // GetStartEndDate turns the parsed day into a start and an end 24 hours apart,
                    // in UTC clock time.
                    GetStartEndDate(_dtValue, out _dtStart, out _dtEnd);

                    // "=" matches the whole day: " (F >= qSTARTq and F <= qENDq)", where q is the
                    // date quote. ">" and "<=" compare against the day's end and "<" and ">="
                    // against its start, so "> day" means after that whole day and "< day" means
                    // before it. Any other operator, such as "<>", matches no branch and leaves
                    // the result empty.
                    if (op == "=")
                    {
                        if (useDataViewFormat)
                        {
                            // With DataView format the dates go through the invariant culture's
                            // default pattern (MM/dd/yyyy HH:mm:ss) instead of sqlDateTimeFormat,
                            // and no leading space is added.
                            DateTimeFormatInfo zDateTimeFormatInfo = CultureInfo.InvariantCulture.DateTimeFormat;
                            _strQuery = String.Format(zDateTimeFormatInfo, "({0} >= {1}{2}{1} and {0} <= {1}{3}{1})", fieldName, sqlSettings.sqlDateQuote, _dtStart, _dtEnd);
                        }
                        else
                        {
                            _strQuery = String.Format(" ({0} >= {1}{2}{1} and {0} <= {1}{3}{1})", fieldName, sqlSettings.sqlDateQuote, _dtStart.ToString(sqlSettings.sqlDateTimeFormat), _dtEnd.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                    else if (op == ">" || op == "<=")
                    {
                        if (useDataViewFormat)
                        {
                            DateTimeFormatInfo zDateTimeFormatInfo = CultureInfo.InvariantCulture.DateTimeFormat;
                            _strQuery = String.Format(zDateTimeFormatInfo, "({0} {1} {2}{3}{2})", fieldName, op, sqlSettings.sqlDateQuote, _dtEnd);
                        }
                        else
                        {
                            _strQuery = String.Format(" ({0} {1} {2}{3}{2})", fieldName, op, sqlSettings.sqlDateQuote, _dtEnd.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                    else if (op == "<" || op == ">=")
                    {
                        if (useDataViewFormat)
                        {
                            DateTimeFormatInfo zDateTimeFormatInfo = CultureInfo.InvariantCulture.DateTimeFormat;
                            _strQuery = String.Format(zDateTimeFormatInfo, "({0} {1} {2}{3}{2})", fieldName, op, sqlSettings.sqlDateQuote, _dtStart);
                        }
                        else
                        {
                            _strQuery = String.Format(" ({0} {1} {2}{3}{2})", fieldName, op, sqlSettings.sqlDateQuote, _dtStart.ToString(sqlSettings.sqlDateTimeFormat));
                        }
                    }
                }
                else
                {
                    // Without smart processing the trimmed text is placed between date quotes as
                    // typed; the parse above only checks that it is a date.
                    _strQuery = String.Format(" ({0} {1} {2}{3}{2})", fieldName, op, sqlSettings.sqlDateQuote, fieldValue);
                }
            }
            else if (dataType == "System.Int32")
            {
                int _n;
                // Example: "42" gives " Count = 42", while "4x" gives " Count = '4x'", with any
                // quotes doubled.
                fieldValue = int.TryParse(fieldValue, out _n) ? _n.ToString(CultureInfo.InvariantCulture) : string.Format("'{0}'", EscapeSqlClause(fieldValue));
                _strQuery = string.Format(" {0} {1} {2}", fieldName, op, fieldValue);
            }
            else if (dataType == "System.Boolean")
            {
                // Convert.ToBoolean throws on text other than "True" or "False", in any case.
                bool _b = Convert.ToBoolean(fieldValue);

                int _i = 0;

                if (IsMsAccess(sqlSettings.dbEngine))
                {
                    // Access stores true as -1; every other engine name gets 1.
                    _i = (_b ? -1 : 0);
                }
                else
                {
                    _i = (_b ? 1 : 0);
                }

                fieldValue = string.Format("{0}", _i);
                _strQuery = string.Format(" {0} {1} {2}", fieldName, op, fieldValue);
            }
            else if (String.Compare(op, "like", true) == 0)
            {
                fieldValue = EscapeSqlClause(fieldValue);
                // Example: with the "%" wildcard, "smith" becomes '%smith%', a contains search.
                fieldValue = string.Format("'{0}{1}{0}'", sqlSettings.sqlWildCard, fieldValue);
                _strQuery = string.Format(" {0} {1} {2}", fieldName, op, fieldValue);
            }
            else
            {
                fieldValue = EscapeSqlClause(fieldValue);
                fieldValue = string.Format("'{0}'", fieldValue);
                _strQuery = string.Format(" {0} {1} {2}", fieldName, op, fieldValue);
            }

            return _strQuery;
        }


        //Does not format date ranges, only the value
        public string FormatSqlValue(string dataType, string fieldValue)
        {
            // Returns only a SQL literal for the value, with no field or operator. Any exception,
            // including a null value failing at Length, is logged and yields an empty string.
            string _strQuery = string.Empty;

            try
            {
                int _nLen = fieldValue.Length;

                if (dataType == "System.DateTime")
                {
                    // The date text is escaped and wrapped in the date quote as typed, without
                    // parsing.
                    _strQuery = string.Format("{0}{1}{0}", sqlSettings.sqlDateQuote, EscapeSqlClause(fieldValue));
                }
                else if (dataType == "System.Int32")
                {
                    // Unlike FormatSql, integers are quoted here as text literals.
                    _strQuery = string.Format("'{0}'", EscapeSqlClause(fieldValue));
                }
                else if (dataType == "System.Boolean")
                {
                    bool _b = Convert.ToBoolean(fieldValue);

                    int _i = 0;

                    if (IsMsAccess(sqlSettings.dbEngine))
                    {
                        _i = (_b ? -1 : 0);
                    }
                    else
                    {
                        _i = (_b ? 1 : 0);
                    }

                    // The 0, 1 or -1 flag is also written inside single quotes.
                    _strQuery = string.Format("'{0}'", _i);
                }
                else
                {
                    fieldValue = EscapeSqlClause(fieldValue);
                    // Any engine name containing "sql" in any case, which includes "SQL Server"
                    // and "MySql", gets the N prefix that marks a Unicode literal.
                    if (this.DbEngine.ToLower().Contains("sql"))
                    {
                        _strQuery = string.Format("N'{0}'", fieldValue);
                    }
                    else
                    {
                        _strQuery = string.Format("'{0}'", fieldValue);
                    }
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception formatting SQL clause with dataType {0} and value {1}.", dataType, fieldValue), 55, classname);
            }
            return _strQuery;
        }

        /// <summary>
        /// Escape SQL clause - doubling single quotes as described on Wikipedia page for SQL escaping 
        /// https://en.wikipedia.org/wiki/SQL_escaping#Doubling_single_quotes
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string EscapeSqlClause(string sql)
        {
            // Example: O'Brien becomes O''Brien; null and empty input are returned unchanged.
            if (!string.IsNullOrEmpty(sql))
            {
                return sql.Replace("'", "''");
            }
            else
            {
                return sql;
            }
        }

        /// <summary>
        /// Parse a SQL statement, including format specifiers
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string ParseSql(string sql)
        {
            // DateTime.MinValue stands for "no date given", which ParseSql replaces with the
            // current UTC time.
            return ParseSql(sql, DateTime.MinValue);
        }

        /// <summary>
        /// Parse a SQL statement, including format specifiers
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dtDateArgument"></param>
        /// <returns></returns>
        public string ParseSql(string sql, DateTime dtDateArgument)
        {
            //Use local date and time (same as what the user sees on his computer)
            DateTime localDate = DateTime.Now.Date;
            // Expands nine tokens in turn: today_start, today_end, date, yesterday_start,
            // yesterday_end, last_month_start, last_month_end, this_month_start and
            // this_month_end. Each token may carry an offset, handled by ResolveFormatSpecifier.
            // Today and yesterday bounds come from GetStartEndDate and are shifted to UTC clock
            // time, while month bounds come from GetLastMonth in local time.
            DateTime dtStart;
            DateTime dtEnd;
            GetStartEndDate(localDate, out dtStart, out dtEnd);

            sql = ResolveFormatSpecifier(sql, dtStart, "today_start"); //today start
            sql = ResolveFormatSpecifier(sql, dtEnd, "today_end"); //today end

            if (dtDateArgument == DateTime.MinValue)
            {
                // Without an argument, [date] resolves to the current UTC time, not local time.
                dtDateArgument = DateTime.UtcNow;
            }
            sql = ResolveFormatSpecifier(sql, dtDateArgument, "date"); //specified date, if any

            DateTime yesterday = localDate.AddDays(-1);
            GetStartEndDate(yesterday, out dtStart, out dtEnd);
            sql = ResolveFormatSpecifier(sql, dtStart, "yesterday_start"); //yesterday start
            sql = ResolveFormatSpecifier(sql, dtEnd, "yesterday_end"); //yesterday end

            GetLastMonth(1, out dtStart, out dtEnd);
            sql = ResolveFormatSpecifier(sql, dtStart, "last_month_start"); //last month start
            sql = ResolveFormatSpecifier(sql, dtEnd, "last_month_end"); //last month end

            GetLastMonth(0, out dtStart, out dtEnd);
            sql = ResolveFormatSpecifier(sql, dtStart, "this_month_start"); //this month start
            sql = ResolveFormatSpecifier(sql, dtEnd, "this_month_end"); //this month end

            return sql;
        }

        /// <summary>
        /// Gives the UTC instants of a local day's midnight and of the next midnight, as plain
        /// DateTime values. ts is UTC minus local. Example: in a UTC+2 zone ts is -2h, so for a
        /// local day D the start is D 00:00 minus 2 hours (22:00 the day before) and the end is 24
        /// hours later. A Utc-kind input gives a zero ts and no shift.
        /// </summary>
        public void GetStartEndDate(DateTime localDate, out DateTime dtStart, out DateTime dtEnd)
        {
            TimeSpan ts = localDate.ToUniversalTime() - localDate;

            dtStart = localDate.Date.AddHours(ts.TotalHours);
            dtEnd = dtStart.AddHours(24);
        }

        public void GetLastMonth(int numberOfMonths, out DateTime dtStart, out DateTime dtEnd)
        {
            // Works in local time from DateTime.Today. numberOfMonths 0 gives the first of this
            // month at 00:00 up to its last day at 23:59:59, and 1 gives the same bounds for the
            // previous month. For larger values the start moves back that many months while the
            // end stays at the end of the previous month, so the range spans several months.
            DateTime today = DateTime.Today;
            DateTime firstDayOfMonth = new DateTime(today.Year, today.Month, 1);

            dtStart = firstDayOfMonth.AddMonths(-numberOfMonths);

            if (numberOfMonths == 0)
            {
                //this month
                dtEnd = firstDayOfMonth.AddMonths(+1).AddDays(-1).AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            else
            {
                //last month
                dtEnd = firstDayOfMonth.AddDays(-1).AddHours(23).AddMinutes(59).AddSeconds(59);
            }
        }

        /// <summary>
        /// Get a query by name
        /// </summary>
        /// <param name="queryName"></param>
        /// <returns></returns>
        public IsQuery GetQuery(string queryName)
        {
            // Returns the first case-insensitive match, so when names are duplicated the later
            // queries are never returned.
            if (queries == null)
            {
                return null;
            }

            foreach (IsQuery _query in queries)
            {
                if (String.Compare(_query.Name, queryName, true) == 0)
                {
                    return _query;
                }
            }

            return null;
        }

        /// <summary>
        /// Create a server-friendly date format
        /// </summary>
        /// <returns></returns>
        public string GetFormattedDate()
        {
            // A new DateTimeFormatInfo is culture-invariant. The "d" standard format uses its
            // ShortDatePattern, which here is the configured SQL format.
            DateTimeFormatInfo dfi = new DateTimeFormatInfo();
            dfi.ShortDatePattern = sqlSettings.sqlDateTimeFormat;
            return DateTime.UtcNow.ToString("d", dfi);
        }

        /// <summary>
        /// Create a server-friendly date format
        /// </summary>
        /// <returns></returns>
        public string GetFormattedDate(DateTime dt)
        {
            DateTimeFormatInfo dfi = new DateTimeFormatInfo();
            dfi.ShortDatePattern = sqlSettings.sqlDateTimeFormat;

            // Local and unspecified-kind values are converted to UTC before formatting.
            return dt.ToUniversalTime().ToString("d", dfi);
        }

        /// <summary>
        /// Check if local base file query is more recent than file queries on server
        /// </summary>
        /// <param name="localQueryFile"></param>
        /// <param name="serverLastUpdate"></param>
        /// <returns></returns>
        public static bool IsLocalQueryFileMoreRecentThanServer(string localQueryFile, DateTime serverLastUpdate)
        {
            // A missing local file counts as not more recent. The file's UTC write time is
            // compared, so serverLastUpdate is expected in UTC. Differences of 3 seconds or less
            // count as equal: a file 5 s newer returns true, one 2 s newer returns false.
            if (File.Exists(localQueryFile))
            {
                DateTime localLastUpdateDateTime = File.GetLastWriteTimeUtc(localQueryFile);

                if (localLastUpdateDateTime == serverLastUpdate)
                {
                    return false;
                }
                else
                {
                    if ((localLastUpdateDateTime - serverLastUpdate).TotalSeconds > 3)
                    {
                        // from local file is more recent than server
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the file queries on server are more recent than a local query file
        /// </summary>
        /// <param name="localQueryFile"></param>
        /// <param name="serverLastUpdate"></param>
        /// <returns></returns>
        public static bool IsServerMoreRecentThanLocalQueryFile(string localQueryFile, DateTime serverLastUpdate)
        {
            // Mirror of the check above with the same 3-second tolerance: the server time must be
            // more than 3 s later than the file's UTC write time. Inside that window both checks
            // return false.
            if (File.Exists(localQueryFile))
            {
                DateTime localLastUpdateDateTime = File.GetLastWriteTimeUtc(localQueryFile);

                if (localLastUpdateDateTime == serverLastUpdate)
                {
                    return false;
                }
                else
                {
                    if ((serverLastUpdate - localLastUpdateDateTime).TotalSeconds > 3)
                    {
                        // from server is more recent than local file
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fix searches with incorrect casing
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public bool FixSearchesCasing(Hashtable ht)
        {
            // Returns true if any query's SQL was changed.
            bool _bModified = false;
            htFieldNames = ht;

            if (HtFieldNames == null)
            {
                return false;
            }

            foreach (IsQuery query in this.Queries)
            {
                // |= evaluates the call every time, so every query is processed even after one has
                // changed.
                _bModified |= FixSearchCasing(query, htFieldNames);
            }

            return _bModified;
        }

        /// <summary>
        /// Rewrites field names in a query's SQL to the casing given in ht, whose keys are expected
        /// in lower case. Only queries on qryLicenseInfo or "&lt;Default&gt;" are touched.
        /// </summary>
        public bool FixSearchCasing(IsQuery query, Hashtable ht)
        {
            bool _bModified = false;

            if (ht == null)
            {
                return false;
            }

            if (query.Table != "qryLicenseInfo" && query.Table != "<Default>")
            {
                return false;
            }

            try
            {
                // Tokens are split only on these characters, so a name next to a comma or a
                // parenthesis is not recognized.
                char[] delimiters = new char[] { ' ', '[', ']', '=', '<', '>' };

                string strSql = query.Sql;

                if (!String.IsNullOrEmpty(strSql))
                {
                    foreach (string _token in strSql.Split(delimiters))
                    {
                        // Example: with ht["email"] = "Email", the token "EMAIL" is looked up as
                        // "email" and differs from "Email", so it is replaced.
                        if (ht[_token.ToLower()] != null)
                        {
                            string _fieldName = ht[_token.ToLower()].ToString();

                            if (_token != _fieldName)
                            {
                                // The lookarounds replace only whole tokens bounded by the same
                                // delimiters or by the ends of the string, so "EMAIL" inside
                                // "EMAILS" stays. Regex.Escape makes the token literal, and "$" is
                                // doubled so the replacement text is taken literally.
                                query.Sql = Regex.Replace(query.Sql, @"(?<=^|[ \[\]=<>])" + Regex.Escape(_token) + @"(?=$|[ \[\]=<>])", _fieldName.Replace("$", "$$"));
                                // Selected marks the query as changed for the caller.
                                query.Selected = true;
                                _bModified = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Replacements made before an exception stay in place and are still reported
                // through the return value.
                IsApp.WriteException(ex, String.Format("Exception FixSearchCasing: {0}", ex.Message), 70, classname);
            }

            return _bModified;
        }

        /// <summary>
        /// Replaces each bracketed token starting with "[" + matchString by a quoted date,
        /// optionally shifted by an offset such as "[today_start-1d]" or "[date+36h]". The search
        /// is ordinal and case-sensitive. Any text after the name up to the next "]" is taken as
        /// part of the token.
        /// </summary>
        private string ResolveFormatSpecifier(string originalString, DateTime localTime, string matchString)
        {
            for (int _index = originalString.IndexOf("[" + matchString, StringComparison.Ordinal); _index != -1; _index = originalString.IndexOf("[" + matchString, StringComparison.Ordinal))
            {
                DateTime dtDateArgument = localTime;
                // Without a closing bracket the loop stops, and this token and any later ones of
                // the same name are left as written.
                int _closingBraceIndex = originalString.IndexOf(']', _index);
                if (_closingBraceIndex == -1)
                {
                    break;
                }
                string _formatString = originalString.Substring(_index, (_closingBraceIndex - _index) + 1);

                char[] _delimiters = new char[] { '+', '-' };

                // The first '+' or '-' starts the offset; a token without one uses localTime
                // unchanged.
                int _startIndex = _formatString.IndexOfAny(_delimiters);

                if (_startIndex != -1)
                {
                    // The offset text runs from after the sign to just before the closing bracket
                    // and is trimmed. Example: "[date+36h]" gives "36h", unit 'h' and count 36, so
                    // AddHours(36).
                    char _sign = _formatString[_startIndex];

                    //last char before ]
                    string _intervalString = _formatString.Substring(_startIndex + 1, _formatString.Length - _startIndex - 2);

                    //trim spaces
                    _intervalString = _intervalString.Trim();

                    //interval unit: default is days
                    char _interval = 'd';

                    // A trailing letter selects the unit: h hours, m minutes, s seconds, M months,
                    // and d days, which is also the default when there is no letter. The check is
                    // case-sensitive, and any other letter leaves the date unshifted.
                    if (Char.IsLetter(_intervalString[_intervalString.Length - 1]))
                    {
                        _interval = _intervalString[_intervalString.Length - 1];

                        //remove char
                        _intervalString = _intervalString.Remove(_intervalString.Length - 1, 1);
                    }

                    // The remaining text must be an integer; otherwise this throws, and nothing in
                    // ParseSql catches it.
                    int _count = Convert.ToInt32(_intervalString);

                    if (_sign == '-')
                    {
                        _count = -_count;
                    }

                    if (_interval == 'd')
                    {
                        dtDateArgument = localTime.AddDays(_count);
                    }
                    else if (_interval == 'h')
                    {
                        dtDateArgument = localTime.AddHours(_count);
                    }
                    else if (_interval == 'm')
                    {
                        dtDateArgument = localTime.AddMinutes(_count);
                    }
                    else if (_interval == 's')
                    {
                        dtDateArgument = localTime.AddSeconds(_count);
                    }
                    else if (_interval == 'M')
                    {
                        dtDateArgument = localTime.AddMonths(_count);
                    }
                }

                // String.Replace swaps every copy of this exact token at once, so the next pass
                // finds a different token or ends. The date is wrapped in the date quote and
                // formatted with FixTimeFormat's colon-quoted pattern in the invariant culture.
                originalString = originalString.Replace(_formatString, string.Format("{0}{1}{0}", this.sqlSettings.sqlDateQuote, dtDateArgument.ToString(FixTimeFormat(this.sqlSettings.sqlDateTimeFormat), CultureInfo.InvariantCulture), this.sqlSettings.sqlDateQuote));
            }

            return originalString;
        }

        /// <summary>
        /// SqlDateQuote property
        /// </summary>
        public string SqlDateQuote
        {
            // The delimiter that FormatSql, FormatSqlValue and ResolveFormatSpecifier put around
            // dates.
            get { return sqlSettings.sqlDateQuote; }
            set { sqlSettings.sqlDateQuote = value; }
        }


        /// <summary>
        /// SqlDateFieldFormat property
        /// </summary>
        public string SqlDateFieldFormat
        {
            get { return sqlSettings.sqlDateFieldFormat; }
            set { sqlSettings.sqlDateFieldFormat = value; }
        }

        /// <summary>
        /// DbEngine property
        /// </summary>
        public string DbEngine
        {
            // Setting this directly changes only the name; unlike InitializeSqlSettings it leaves
            // the date quote and wildcard as they were.
            get { return sqlSettings.dbEngine; }
            set { sqlSettings.dbEngine = value; }
        }

        /// <summary>
        /// SQLDateValueFormat property
        /// </summary>
        public string SqlDateValueFormat
        {
            get { return sqlSettings.sqlDateValueFormat; }
            set { sqlSettings.sqlDateValueFormat = value; }
        }

        /// <summary>
        /// SQLSettings property
        /// </summary>
        public SqlSettings SQLSettings
        {
            // Replacing the settings object changes what all the per-setting properties above read
            // and write.
            get { return sqlSettings; }
            set { sqlSettings = value; }
        }

        /// <summary>
        /// fieldNames property
        /// </summary>
        public Hashtable HtFieldNames
        {
            // FixSearchesCasing overwrites this with its argument.
            get { return htFieldNames; }
            set { htFieldNames = value; }
        }

        /// <summary>
        /// Merge saved search queries from one file to another
        /// </summary>
        /// <param name="srcFile"></param>
        /// <param name="tgtFile"></param>
        /// <param name="queryNames"></param>
        public static bool MergeQueries(string srcFile, string tgtFile, string[] queryNames)
        {
            // Copies queries from srcFile into tgtFile and rewrites tgtFile; the result is the
            // result of that save.
            bool _ret = false;

            try
            {
                // Both files must already exist.
                if (!(File.Exists(srcFile) && File.Exists(tgtFile)))
                {
                    return false;
                }

                IsQueriesMgr isSrcQueriesMgr = new IsQueriesMgr(null);
                IsQueriesMgr isTgtQueriesMgr = new IsQueriesMgr(null);

                // The source's load result is not checked, so an unreadable source adds nothing,
                // but the target is still saved.
                isSrcQueriesMgr.LoadQueries(srcFile);
                if (!isTgtQueriesMgr.LoadQueries(tgtFile))
                {
                    return false;
                }

                foreach (IsQuery _query in isSrcQueriesMgr.queries)
                {
                    // A query is added when no target query has its name, ignoring case, and
                    // queryNames is null or lists it, also ignoring case. The target is checked
                    // again after each add, so a name repeated in the source is added only once.
                    if (!isTgtQueriesMgr.QueryExists(_query.Name) && (queryNames == null || Array.Exists(queryNames, n => String.Compare(n, _query.Name, true) == 0)))
                    {
                        // The source's query object itself is added, not a copy.
                        isTgtQueriesMgr.AddQuery(_query);
                    }
                }

                // Saved through the in-memory overload, which takes no backup of the target.
                _ret = isTgtQueriesMgr.SaveQueries(tgtFile);

            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, string.Format("Exception merging queries from {0} to {1}", srcFile, tgtFile), 35, classname);
            }

            return _ret;
        }
    }
}
