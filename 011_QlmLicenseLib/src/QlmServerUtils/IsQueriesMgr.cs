/*
 * Keeps an in-memory list of IsQuery records and turns user-entered values into SQL condition text
 * for them. The list can be filled from an XML queries file, from a database table through a
 * CalneLio table adapter, or from a DataSet serialized as an XML string, and SaveQueries writes it
 * back to XML. Each loader clears the list before filling it. FormatSql, FormatSqlValue and
 * ParseSql all read the shared sqlSettings object, so the date quote, date-time format, wildcard
 * and engine must be set before any formatting. They can be set through a constructor,
 * InitializeSqlSettings or the forwarding properties. ParseSql replaces bracketed date directives
 * with quoted date literals, and MergeQueries combines two query files by query name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Globalization;
using System.Xml;
using QlmDbUtils;
using QlmServerHelper;
using CalneLio;

namespace QlmServerUtils
{
    public partial class IsQueriesMgr
    {
        private const string THIS = "IsQueriesMgr";
        /// <summary>
        /// LoadQueriesFromDb reads this context's ConnectionString. The field may be null, as it is
        /// after the parameterless constructor; the table adapter then keeps its own connection
        /// string.
        /// </summary>
        private QlmContext m_QlmContext = null;
        private Hashtable m_htFieldNames;

        /// <summary>
        /// List order matters, because SetQueryOrder moves entries and SaveQueries writes them in
        /// list order. AddQuery does not keep names unique, so QueryExists and GetQuery act on the
        /// first case-insensitive name match.
        /// </summary>
        private List<IsQuery> m_Queries = new List<IsQuery>();

        public List<IsQuery> Queries
        {
            get { return m_Queries; }
            set { m_Queries = value; }
        }
        /// <summary>
        /// Set by LoadQueries only after the file has been found, and reused by Reload. It stays
        /// empty until a file load gets that far.
        /// </summary>
        private string m_filename = string.Empty;
        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }
        /// <summary>
        /// Every SQL formatting method and the directive parser read this one settings object. The
        /// public properties below read and write its members directly.
        /// </summary>
        public SqlSettings sqlSettings = new SqlSettings();

        #region Constructors
        public IsQueriesMgr()
        {
        }

        public IsQueriesMgr(QlmContext qlmContext)
        {
            this.m_QlmContext = qlmContext;
        }

        /// <summary>
        /// Takes the date and engine settings as given. Unlike InitializeSqlSettings(string,
        /// string), it does not pass the date-time format through FixTimeFormat, and it leaves
        /// sqlWildCard at its default.
        /// </summary>
        public IsQueriesMgr(QlmContext qlmContext, string sqlDateQuote, string sqlDateFieldFormat, string sqlDateTimeFormat, string sqlDateValueFormat, string dbEngine)
        {
            sqlSettings.sqlDateQuote = sqlDateQuote;
            sqlSettings.dbEngine = dbEngine;
            sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
            this.m_QlmContext = qlmContext;
            sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
            sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;
        }

        public IsQueriesMgr(QlmContext qlmContext, SqlSettings _sqlSettings)
        {
            sqlSettings = _sqlSettings;
            this.m_QlmContext = qlmContext;
        }

        // Copy constructor.
        public IsQueriesMgr(QlmContext qlmContext, IsQueriesMgr src)
        {
            this.m_QlmContext = qlmContext;
            // Each query is rebuilt from its fields, so this manager holds its own IsQuery
            // objects. sqlSettings and the file name are not taken from src and keep their
            // defaults.
            foreach (IsQuery q in src.m_Queries)
            {
                IsQuery _new = new IsQuery(q.QueryName, q.EditorConfig, q.Description, q.SQLClause, q.Active, q.IsFavorite, q.Level, q.IdUser, q.IdGroupUser);
                _new.OrderBy = q.OrderBy;
                _new.IdPortal = q.IdPortal;
                this.AddQuery(_new);
            }
        }
        #endregion Constructors

        /// <summary>
        /// Matching ignores case, so "Sales" and "SALES" count as the same query. A null list
        /// answers false instead of throwing.
        /// </summary>
        public bool QueryExists(string queryName)
        {
            if (m_Queries == null)
            {
                return false;
            }

            foreach (IsQuery q in m_Queries)
            {
                if (string.Compare(q.QueryName, queryName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reloads from the file remembered by the last LoadQueries call. If that file is now
        /// missing, the list is left untouched and false is returned.
        /// </summary>
        public bool Reload()
        {
            if (!System.IO.File.Exists(m_filename))
            {
                return false;
            }
            else
            {
                return LoadQueries(m_filename);
            }
        }               

        /// <summary>
        /// Replaces the list with every row of the queries table. Rows whose IsQuery construction
        /// throws are skipped, and the method then returns false with their messages collected in
        /// errorMessage.
        /// </summary>
        public bool LoadQueriesFromDb(out string errorMessage)
        {
            bool bRes = true;
            CalneLio.QueriesDsTableAdapters.QueriesTableAdapter da;

            errorMessage = string.Empty;

            m_Queries.Clear();

            da = new CalneLio.QueriesDsTableAdapters.QueriesTableAdapter();

            // The context's connection string overrides the adapter's own only when a context
            // exists and its string is non-empty.
            if (m_QlmContext != null)
            {
                if (!string.IsNullOrEmpty(m_QlmContext.ConnectionString))
                {
                    da.Connection.ConnectionString = m_QlmContext.ConnectionString;
                }
            }

            // An exception thrown by GetData itself is outside the per-row try and reaches the
            // caller. By then the list has already been cleared.
            foreach (QueriesDs.QueriesRow _qr in da.GetData().Rows)
            {
                try
                {
                    m_Queries.Add(new IsQuery(_qr.QueryName, _qr.EditorConfig, _qr.Description, _qr.SQLClause, _qr.Active, _qr.IsFavorite,
                                              _qr.QueryLevel, _qr.IdUser, _qr.IdGroupUser));
                }
                catch (Exception ex)
                {
                    bRes = false;
                    // Messages are appended with no separator between them, so two failing rows
                    // give one run-on string.
                    errorMessage += ex.Message;
                }
            }
            return bRes;
        }

        // Loads a queries xml file
        public bool LoadQueries(string filename)
        {
            string name = string.Empty;
            bool bActive = false;
            bool bIsFavorite = false;
            bool bRes = false;

            // Clearing first means a missing file, or one that fails to parse as XML, leaves the
            // manager with no queries at all.
            m_Queries.Clear();

            // A missing file is reported through NotificationLogger. Returning before m_filename
            // is set keeps Reload pointing at the last file that did exist.
            if (!System.IO.File.Exists(filename))
            {
                NotificationLogger.Show(string.Format(StringResources.QueryFileNotFound, filename), 40, StringResources.ApplicationTitle);
                return false;
            }

            m_filename = filename;
            try
            {
                //Parse the queries file and
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);

                //Retrieve a list of queries
                IEnumerator ienum = doc.SelectNodes(StringResources.XmlTagQueriesQuery).GetEnumerator();

                // Each query node is read inside its own try, so one bad entry is reported and
                // skipped while the rest still load.
                while (ienum.MoveNext())
                {
                    XmlNode qr = (XmlNode)ienum.Current;
                    try
                    {                        
                        name = Xml.GetNodeText(qr, StringResources.XmlTagName);
                        string activeExposed = Xml.GetNodeText(qr, StringResources.XmlTagActive);
                        // An empty or absent Active element means active, while an empty
                        // IsFavorite element means not a favourite. bool.Parse accepts "True" or
                        // "false" in any case, and any other text throws and skips the query.
                        bActive = true;
                        if (activeExposed.Length > 0)
                            bActive = bool.Parse(activeExposed);
                        string isFavorite = Xml.GetNodeText(qr, StringResources.XmlTagIsFavorite);
                        bIsFavorite = false;
                        if (isFavorite.Length > 0)
                            bIsFavorite = bool.Parse(isFavorite);

                        string level = Xml.GetNodeText(qr, StringResources.XmlTagQueryLevel);

                        string editorConfig = Xml.GetNodeText(qr, StringResources.XmlTagEditorConfig);
                        // Queries saved without an editor configuration get the default one, so
                        // loaded queries never carry an empty EditorConfig.
                        if (editorConfig.Length == 0)
                        {
                            editorConfig = StringResources.DefaultEditorConfig;
                        }
                        IsQuery newQuery = new IsQuery(name,
                                                editorConfig,
                                                Xml.GetNodeText(qr, StringResources.XmlTagDescription),
                                                Xml.GetNodeText(qr, StringResources.XmlTagSQLClause),
                                                bActive,
                                                bIsFavorite,
                                                level,
                                                Xml.GetNodeText(qr, StringResources.XmlTagIdUser),
                                                Xml.GetNodeText(qr, StringResources.XmlTagIdGroupUser));

                        // OrderBy and IdPortal are assigned only when non-empty. Empty elements
                        // therefore leave whatever defaults IsQuery gives these properties.
                        string orderBy = Xml.GetNodeText(qr, StringResources.XmlTagOrderBy);
                        if (!string.IsNullOrEmpty(orderBy))
                            newQuery.OrderBy = orderBy;

                        string idPortal = Xml.GetNodeText(qr, StringResources.XmlTagIdPortal);
                        if (!string.IsNullOrEmpty(idPortal))
                            newQuery.IdPortal = idPortal;

                        m_Queries.Add(newQuery);

                    }
                    catch (Exception ex)
                    {
                        // name still holds the value read for the failing node, so the message
                        // identifies which query could not be imported.
                        CustomizableMessageBox.Show(
                            ex,
                            string.Format(StringResources.QueryImportError, name, filename),
                            60,
                            StringResources.ApplicationTitle);
                    }
                }
                // True means the document was read, even if some queries were skipped by the inner
                // catch.
                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(
                    ex,
                    string.Format(StringResources.QueryFileImportError, filename),
                    5,
                    StringResources.ApplicationTitle);
            }
            return bRes;
        }

        /// <summary>
        /// Builds the list from a DataSet serialized as XML, using only its first table. It returns
        /// false on empty input, a missing table, a parse failure or any row that could not be
        /// turned into a query.
        /// </summary>
        public bool LoadFromDataSet(string dataSet)
        {
            DataTable dt;
            DataSet ds;
            bool result = true;

            try
            {
                // The clear runs before the empty check, so a null or empty argument also leaves
                // the list empty.
                m_Queries.Clear();
                if (String.IsNullOrEmpty(dataSet))
                {
                    return false;
                }
                ds = new DataSet();

                using (StringReader stringReader = new StringReader(dataSet))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        ds.ReadXml(xmlReader);
                    }
                }
                if (ds.Tables.Count <= 0)
                {
                    return false;
                }
                dt = ds.Tables[0];

                // Missing columns or DBNull cells become empty strings or false through the two
                // helpers below, so a sparse table still yields queries.
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        IsQuery queryToAdd = new IsQuery(GetFieldValue(dr, StringResources.XmlTagName),
                                                         GetFieldValue(dr, StringResources.XmlTagEditorConfig),
                                                         GetFieldValue(dr, StringResources.XmlTagDescription),
                                                         GetFieldValue(dr, StringResources.XmlTagSQLClause),
                                                         GetFieldValueAsbool(dr, StringResources.XmlTagActive),
                                                         GetFieldValueAsbool(dr, StringResources.XmlTagIsFavorite),
                                                         GetFieldValue(dr, StringResources.XmlTagQueryLevel),
                                                         GetFieldValue(dr, StringResources.XmlTagIdUser),
                                                         GetFieldValue(dr, StringResources.XmlTagIdGroupUser));

                        // These two columns are optional in the table. Without them, the IsQuery
                        // defaults stay in place.
                        if (dt.Columns.Contains(StringResources.XmlTagOrderBy))
                        {
                            queryToAdd.OrderBy = GetFieldValue(dr, StringResources.XmlTagOrderBy);
                        }

                        if (dt.Columns.Contains(StringResources.XmlTagIdPortal))
                        {
                            queryToAdd.IdPortal = GetFieldValue(dr, StringResources.XmlTagIdPortal);
                        }

                        m_Queries.Add(queryToAdd);
                    }
                    catch (Exception)
                    {
                        // Just skip this query, and report the load as incomplete
                        result = false;
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when the column is absent or the cell is DBNull.
        /// Otherwise it returns the cell's ToString text.
        /// </summary>
        private string GetFieldValue(DataRow dr, string strFieldName)
        {
            if (dr.Table.Columns.Contains(strFieldName) && (dr[strFieldName] != DBNull.Value))
            {
                string s = dr[strFieldName].ToString();
                if (s == null)
                    s = string.Empty;
                return s;
            }
            return string.Empty;
        }

        /// <summary>
        /// Only text that bool.TryParse accepts counts, so a cell holding "1" or "yes" yields
        /// false, the same as a missing or null cell.
        /// </summary>
        private bool GetFieldValueAsbool(DataRow dr, string strFieldName)
        {
            if (dr.Table.Columns.Contains(strFieldName) && (dr[strFieldName] != DBNull.Value))
            {
                bool s = false;
                if (!bool.TryParse(dr[strFieldName].ToString(), out s))
                    return false;
                else
                    return s;
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive match against either of two resource names, so the engine name may come
        /// from either spelling.
        /// </summary>
        private bool IsAccessDb(string dbEngine)
        {
            return string.Compare(dbEngine, StringResources.DbEngineAccess, true) == 0 ||
                   string.Compare(dbEngine, StringResources.DbEngineAccessAlias, true) == 0;
        }

        private bool IsSqlServerDb(string dbEngine)
        {
            return string.Compare(dbEngine, StringResources.DbEngineSqlServer, true) == 0 ||
                   string.Compare(dbEngine, StringResources.DbEngineSqlServerAlias, true) == 0;
        }

        /// <summary>
        /// The wildcard is the same in every branch, and only the date quote depends on the engine.
        /// Engines that are neither Access nor SQL Server take their delimiter from AccessTools for
        /// GlobalProperties.dbDefault.
        /// </summary>
        public void InitializeSqlSettings(string dbEngine)
        {
            if (IsAccessDb(dbEngine))
            {
                sqlSettings.sqlDateQuote = StringResources.OleDateQuote;
                sqlSettings.sqlWildCard = StringResources.MySqlWildcard;
            }
            else if (IsSqlServerDb(dbEngine))
            {
                sqlSettings.sqlDateQuote = StringResources.SqlDateQuote;
                sqlSettings.sqlWildCard = StringResources.MySqlWildcard;
            }
            else
            {
                sqlSettings.sqlDateQuote = AccessTools.GetDatabaseDelimiter(GlobalProperties.dbDefault);
                sqlSettings.sqlWildCard = StringResources.MySqlWildcard;
            }

            sqlSettings.dbEngine = dbEngine;
        }

        /// <summary>
        /// Only the first colon is examined. "HH:mm:ss" has a letter before its first colon, so
        /// every colon is replaced with the quoted separator. "HH':'mm" and a format that starts
        /// with a colon are returned unchanged. A null format throws.
        /// </summary>
        public string FixTimeFormat(string format)
        {
            int i = format.IndexOf(':');

            if (i != -1 &&
                i != 0 &&
                format[i - 1] != '\'')
            {
                return format.Replace(":", StringResources.TimeFormatSeparatorQuoted);
            }
            return format;
        }

        /// <summary>
        /// Applies the engine defaults first, then stores the date-time format after passing it
        /// through FixTimeFormat.
        /// </summary>
        public void InitializeSqlSettings(string dbEngine, string sqlDateTimeFormat)
        {
            InitializeSqlSettings(dbEngine);
            sqlSettings.sqlDateTimeFormat = FixTimeFormat(sqlDateTimeFormat);
        }

        /// <summary>
        /// Adds a new query to the queries list.
        /// </summary>
        /// <param name="query">The Query object to be added.</param>
        public bool AddQuery(IsQuery query)
        {
            bool bRes = false;
            try
            {
                // No name check is made here, so duplicate names can be added. MergeQueries calls
                // QueryExists first for that reason.
                m_Queries.Add(query);
                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, StringResources.AddQueryErrorMessage, 10, StringResources.ApplicationTitle);
            }
            return bRes;
        }

        /// <summary>
        /// The index refers to the list after the query is removed. With [A, B, C],
        /// SetQueryOrder(2, A) removes A to give [B, C], then inserts it to give [B, C, A]. A query
        /// not yet in the list is simply inserted.
        /// </summary>
        public bool SetQueryOrder(int index, IsQuery query)
        {
            bool bRes = false;
            try
            {
                m_Queries.Remove(query);

                // If the index is out of range, Insert throws after Remove has already run. The
                // query then stays out of the list and false is returned.
                m_Queries.Insert(index, query);
                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, StringResources.SetQueryOrderErrorMessage, 25, StringResources.ApplicationTitle);
            }
            return bRes;
        }

        /// <summary>
        /// Removes the contents of the queries lists.
        /// </summary>
        public bool Clear()
        {
            bool bRes = false;
            try
            {
                m_Queries.Clear();
                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, StringResources.ClearQueriesErrorMessage, 30, StringResources.ApplicationTitle);
            }
            return bRes;
        }

        /// <summary>
        /// Remove a query item from the query list
        /// </summary>
        /// <param name="queryToRemove">Query to be removed</param>
        /// <returns>true, if removal succeeds, false otherwise</returns>
        public bool RemoveQuery(IsQuery queryToRemove)
        {
            bool bRes = false;
            try
            {
                // Returns true whether or not the query was present. Presence is decided by the
                // list's equality comparison, not by name.
                if (m_Queries.Contains(queryToRemove))
                {
                    m_Queries.Remove(queryToRemove);
                }
                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, StringResources.RemoveQueryErrorMessage, 15, StringResources.ApplicationTitle);
            }
            return bRes;
        }

        /// <summary>
        /// Serialize the queries to a queries file.
        /// </summary>
        /// <param name="filename">Filename of the queries file to be produced.</param>
        public bool SaveQueries(string filename)
        {
            bool bRes = false;
            try
            {
                // The whole document is built in memory and written with one File.WriteAllText
                // call. An exception during serialization therefore leaves the existing file as it
                // was.
                using (StringWriter swOut = new StringWriter())
                {
                    using (XmlTextWriter tw = new XmlTextWriter(swOut))
                    {
                        tw.Formatting = Formatting.Indented;

                        tw.WriteProcessingInstruction(StringResources.XmlDeclarationName, StringResources.XmlDeclarationText);

                        tw.WriteStartElement(StringResources.XmlTagQueriesQuery);

                        foreach (IsQuery qr in m_Queries)
                        {
                            tw.WriteStartElement(StringResources.XmlTagQuery);
                            tw.WriteElementString(StringResources.XmlTagName, qr.QueryName);
                            tw.WriteElementString(StringResources.XmlTagEditorConfig, qr.EditorConfig);
                            tw.WriteElementString(StringResources.XmlTagDescription, qr.Description);
                            tw.WriteElementString(StringResources.XmlTagSQLClause, qr.SQLClause);
                            // bool.ToString writes "True" or "False", which the bool.Parse calls
                            // in LoadQueries read back.
                            tw.WriteStartElement(StringResources.XmlTagActive);
                            tw.WriteString(qr.Active.ToString());
                            tw.WriteEndElement();
                            tw.WriteStartElement(StringResources.XmlTagIsFavorite);
                            tw.WriteString(qr.IsFavorite.ToString());
                            tw.WriteEndElement();
                            tw.WriteStartElement(StringResources.XmlTagQueryLevel);
                            tw.WriteString(qr.Level.ToString());
                            tw.WriteEndElement();
                            tw.WriteElementString(StringResources.XmlTagIdUser, qr.IdUser.ToString());
                            tw.WriteElementString(StringResources.XmlTagIdGroupUser, qr.IdGroupUser.ToString());
                            // These two elements are always written, even when empty. LoadQueries
                            // skips empty values on reading.
                            tw.WriteElementString(StringResources.XmlTagOrderBy, qr.OrderBy);
                            tw.WriteElementString(StringResources.XmlTagIdPortal, qr.IdPortal);

                            tw.WriteEndElement();
                        }

                        tw.WriteEndElement();

                        tw.Flush();
                    }

                    File.WriteAllText(filename, swOut.ToString());
                }

                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, string.Format(StringResources.SaveQueriesErrorMessage, filename), 20, StringResources.ApplicationTitle);
            }
            return bRes;
        }

        /// <summary>
        /// Saves a set of queries to a new query file.
        /// </summary>
        /// <param name="filename">Filename of the query file to be created.</param>
        /// <param name="ds">Application dataset from which the queries will be generated</param>
        public bool SaveQueries(string filename, DataSet ds)
        {
            string originalFilename;
            XmlTextWriter textWriter = null;
            bool bRes = false;

            try
            {
                Utilities.GenerateOriginalName(filename, "queries_", out originalFilename);

                // Unlike the other overload, this writes straight into the file, so a failure part
                // way can leave an incomplete file behind.
                textWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                textWriter.Formatting = Formatting.Indented;
                textWriter.WriteProcessingInstruction(StringResources.XmlDeclarationName, StringResources.XmlDeclarationText);
                textWriter.WriteStartElement(StringResources.XmlTagQueriesQuery);
                // Only the first table is used. A DataSet with no tables produces a root element
                // with no queries in it.
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow qrRow in ds.Tables[0].Rows)
                    {
                        textWriter.WriteStartElement(StringResources.XmlTagQuery);
                        // The required columns are read by name, and a missing one throws into the
                        // outer catch, which fails the whole save.
                        textWriter.WriteElementString(StringResources.XmlTagName, qrRow[StringResources.XmlTagName].ToString());
                        textWriter.WriteElementString(StringResources.XmlTagEditorConfig, qrRow[StringResources.XmlTagEditorConfig].ToString());
                        textWriter.WriteElementString(StringResources.XmlTagDescription, qrRow[StringResources.XmlTagDescription].ToString());
                        textWriter.WriteElementString(StringResources.XmlTagSQLClause, qrRow[StringResources.XmlTagSQLClause].ToString());
                        textWriter.WriteElementString(StringResources.XmlTagActive, qrRow[StringResources.XmlTagActive].ToString());
                        textWriter.WriteElementString(StringResources.XmlTagIsFavorite, qrRow[StringResources.XmlTagIsFavorite].ToString());
                        textWriter.WriteStartElement(StringResources.XmlTagQueryLevel);
                        textWriter.WriteString(qrRow[StringResources.XmlTagQueryLevel].ToString());
                        textWriter.WriteEndElement();
                        textWriter.WriteElementString(StringResources.XmlTagIdUser, qrRow[StringResources.XmlTagIdUser].ToString());
                        textWriter.WriteElementString(StringResources.XmlTagIdGroupUser, qrRow[StringResources.XmlTagIdGroupUser].ToString());

                        // OrderBy and IdPortal are optional, and any error writing them is ignored
                        // so that the query element is still closed.
                        try
                        {
                            if (qrRow.Table.Columns.Contains(StringResources.XmlTagOrderBy))
                            {
                                textWriter.WriteElementString(StringResources.XmlTagOrderBy, qrRow[StringResources.XmlTagOrderBy].ToString());
                            }
                            if (qrRow.Table.Columns.Contains(StringResources.XmlTagIdPortal))
                            {
                                textWriter.WriteElementString(StringResources.XmlTagIdPortal, qrRow[StringResources.XmlTagIdPortal].ToString());
                            }
                        }
                        catch
                        {
                        }
                        textWriter.WriteEndElement();
                    }
                }

                textWriter.WriteEndElement();
                textWriter.Flush();

                bRes = true;
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, string.Format(StringResources.SaveQueriesErrorMessage, filename), 45, StringResources.ApplicationTitle);
            }
            finally
            {
                // Closing in finally releases the file handle even when writing failed.
                if (textWriter != null)
                {
                    textWriter.Close();
                }
            }
            return bRes;
        }

        /// <summary>
        /// Format a date value to a correct date value applicable for direct SQL
        /// </summary>
        /// <param name="dataType">The data type</param>
        /// <param name="fieldName">The field name</param>
        /// <param name="op">The SQL operator</param>
        /// <param name="fieldValue">The date value provided by the user</param>
        /// <returns>the formatted SQL date</returns>
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue)
        {
            // Defaults to smart date processing and to strings that are formatted for SQL rather
            // than for a data view.
            return FormatSql(dataType, fieldName, op, fieldValue, true);
        }

        public string FormatSql(string dataType, string fieldName, string op, string fieldValue,
                                 bool smartProcessing)
        {
            return FormatSql(dataType, fieldName, op, fieldValue, smartProcessing, false);
        }

        /// <summary>
        /// Chooses the branch by the exact data type string first and by operator second. A
        /// string-typed LIKE therefore takes the string branch and gets no wildcards. Dates,
        /// strings and booleans have their own rules, and any other type is quoted after
        /// ToSqlLikeFormat.
        /// </summary>
        public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing, bool useDataViewFormat)
        {
            DateTime enteredTime;
            DateTime startTime;
            DateTime endTime;

            string strResult = string.Empty;

            // Trimming makes "  5 " compare and format the same as "5". A null value is left as it
            // is.
            if (!string.IsNullOrEmpty(fieldValue))
            {
                fieldValue = fieldValue.Trim();
            }

            // For these two fields the reservation marker is removed from the value before any
            // other processing.
            if ((string.CompareOrdinal(fieldName, StringResources.ACUsage) == 0) ||
                (string.CompareOrdinal(fieldName, StringResources.ACReservation) == 0))
            {
                fieldValue = fieldValue.Replace(StringResources.ACReservation, string.Empty);
            }

            // The placeholder is inserted unquoted and unconverted, whatever the data type.
            if (string.Compare(fieldValue, StringResources.AllwaysPlaceHolder, true) == 0)
            {
                strResult = string.Format(StringResources.ConditionFormat, fieldName, op, fieldValue);
            }
            else if (dataType.Equals(StringResources.DatatypeDatetime))
            {
                // The value is parsed with a format info whose full date-time pattern is the
                // configured SQL format. Text that DateTime.Parse cannot read throws to the
                // caller.
                DateTimeFormatInfo DateTimeFormat = new DateTimeFormatInfo();
                DateTimeFormat.FullDateTimePattern = sqlSettings.sqlDateTimeFormat;
                enteredTime = DateTime.Parse(fieldValue, DateTimeFormat);

                if (smartProcessing)
                {
                    // Turns the entered day into its UTC start and end, as worked through in
                    // GetStartEndDate. With smart processing, operators other than the five
                    // handled below leave the result empty.
                    GetStartEndDate(enteredTime, out startTime, out endTime);

                    // Equality means "anywhere within that day", so it becomes a range from the
                    // day's start to its end.
                    if (string.Compare(op, StringResources.EqualOperator) == 0)
                    {
                        if (useDataViewFormat)
                        {
                            // The data-view form passes the DateTime values themselves and lets
                            // the UI culture format them. The SQL form below writes them as text
                            // using sqlDateTimeFormat.
                            DateTimeFormatInfo formatInfo = CultureInfo.CurrentUICulture.DateTimeFormat;
                            const string DateInCondition2 = StringResources.DqDateInCondition2;
                            strResult = string.Format(formatInfo, DateInCondition2, fieldName, sqlSettings.sqlDateQuote,
                                                       startTime,
                                                       endTime);
                        }
                        else
                        {
                           strResult = string.Format(StringResources.DateRangeCondition,
                                            fieldName,
                                            sqlSettings.sqlDateQuote,
                                            startTime.ToString(sqlSettings.sqlDateTimeFormat, CultureInfo.CurrentCulture.DateTimeFormat),
                                            endTime.ToString(sqlSettings.sqlDateTimeFormat, CultureInfo.CurrentCulture.DateTimeFormat));
                        }
                    }
                    else if ((string.Compare(op, StringResources.LessEqualOperator) == 0) ||
                                (string.Compare(op, StringResources.GreaterOperator) == 0))
                    {
                        // "On or before" and "after" a day both compare against the end of that
                        // day. So "<= day" includes all of it, and "> day" starts after it.
                        if (useDataViewFormat)
                        {
                            DateTimeFormatInfo formatInfo = CultureInfo.CurrentUICulture.DateTimeFormat;
                            const string DateInCondition = StringResources.DqDateInCondition;
                            strResult = string.Format(formatInfo, DateInCondition, fieldName, op,
                                                          sqlSettings.sqlDateQuote,
                                                          endTime);
                        }
                        else
                        {
                            strResult = string.Format(StringResources.DateInCondition,
                                            fieldName,
                                            op,
                                            sqlSettings.sqlDateQuote,
                                            endTime.ToString(sqlSettings.sqlDateTimeFormat, CultureInfo.CurrentCulture.DateTimeFormat));
                        }
                    }
                    else if ((string.Compare(op, StringResources.GreaterEqualOperator) == 0) ||
                        (string.Compare(op, StringResources.LessOperator) == 0))
                    {
                        // "On or after" and "before" a day compare against the start of that day.
                        // So ">= day" includes all of it, and "< day" ends before it.
                        if (useDataViewFormat)
                        {
                            DateTimeFormatInfo formatInfo = CultureInfo.CurrentUICulture.DateTimeFormat;
                            const string DateInCondition = StringResources.DqDateInCondition;
                            strResult = string.Format(formatInfo, DateInCondition, fieldName, op, sqlSettings.sqlDateQuote,
                                                       startTime);
                        }
                        else
                        {
                            strResult = string.Format(StringResources.DateInCondition,
                                            fieldName,
                                            op,
                                            sqlSettings.sqlDateQuote,
                                            startTime.ToString(sqlSettings.sqlDateTimeFormat, CultureInfo.CurrentCulture.DateTimeFormat));
                        }
                    }
                }
                else
                {
                    // Without smart processing, the trimmed text goes into the condition as typed,
                    // inside the date quotes.
                    strResult = string.Format(StringResources.DateInCondition,
                                            fieldName,
                                            op,
                                            sqlSettings.sqlDateQuote,
                                            fieldValue);
                }
            }
            else if (dataType.Equals(StringResources.DatatypeString))
            {
                // Single quotes inside the value are doubled before quoting, so "it's" becomes
                // "it''s".
                fieldValue = string.Format(StringResources.QuoteMarks, EscapeSqlClause(fieldValue));
                strResult = string.Format(StringResources.ConditionFormat, fieldName, op, fieldValue);
            }
            else if (dataType.Equals(StringResources.DatatypeBool))
            {
                bool booleanFieldValue = Boolean.Parse(fieldValue);

                int boolValue = 0;

                // Access stores true as -1, while other engines use 1. So "true" becomes -1 or 1,
                // and "false" becomes 0 everywhere.
                if (IsAccessDb(sqlSettings.dbEngine))
                {
                    boolValue = booleanFieldValue ? -1 : 0;
                }
                else
                {
                    boolValue = booleanFieldValue ? 1 : 0;
                }
                fieldValue = string.Format(StringResources.QuoteMarks, boolValue);
                strResult = string.Format(StringResources.ConditionFormat, fieldName, op, fieldValue);
            }
            else if (string.Compare(op, StringResources.LikeOperator, true) == 0)
            {
                // Puts the wildcard on both sides of the value, so the condition matches the value
                // anywhere in the field.
                fieldValue = ToSqlLikeFormat(fieldValue);
                fieldValue = string.Format(@"'{0}{1}{0}'", sqlSettings.sqlWildCard, fieldValue); 
                strResult = string.Format(StringResources.ConditionFormat, fieldName, op, fieldValue);
            }
            else
            {
                fieldValue = ToSqlLikeFormat(fieldValue); 
                fieldValue = string.Format(@"'{0}'", fieldValue);
                strResult = string.Format(StringResources.ConditionFormat, fieldName, op, fieldValue);
            }
            
            return strResult;
        }

        /// <summary>
        /// Formats one value for use in SQL. Any exception is reported through a message box, and
        /// an empty string is then returned.
        /// </summary>
        public string FormatSqlValue(string dataType, string fieldValue)
        {
            bool isBool;
            int intVal;
            string strResult = string.Empty;

            try
            {
                // Reading Length makes a null fieldValue throw at once, so null input ends in the
                // catch with an empty result.
                intVal = fieldValue.Length;

                if (dataType.Equals(StringResources.DatatypeDatetime))
                {
                    strResult = string.Format(StringResources.QuotedDateValue, sqlSettings.sqlDateQuote, fieldValue);
                }
                else if (dataType.Equals(StringResources.DatatypeString))
                {
                    strResult = string.Format(StringResources.QuoteMarks, EscapeSqlClause(fieldValue));
                }
                else if (dataType.Equals(StringResources.DatatypeBool))
                {
                    isBool = Boolean.Parse(fieldValue);
                    intVal = 0;

                    if (IsAccessDb(sqlSettings.dbEngine))
                    {
                        intVal = isBool ? -1 : 0;
                    }
                    else
                    {
                        intVal = isBool ? 1 : 0;
                    }

                    strResult = string.Format(StringResources.QuoteMarks, intVal);
                }
                else
                {
                    fieldValue = ToSqlLikeFormat(fieldValue);
                    // The DbEngine property reads sqlSettings.dbEngine. When the upper-cased
                    // engine name matches the resource, the value is written with the Null format
                    // instead of quote marks.
                    if (string.Equals(DbEngine.ToUpper(), StringResources.NullValueDbEngine))
                    {
                        strResult = string.Format(StringResources.Null, fieldValue);
                    }
                    else
                    {
                        strResult = string.Format(StringResources.QuoteMarks, fieldValue);
                    }
                }
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(
                    ex,
                    string.Format(StringResources.ExceptionOnFormatSQLValue, dataType, fieldValue),
                    55,
                    StringResources.ApplicationTitle);
            }

            return strResult;
        }

        /// <summary>
        /// Doubles every single quote so that the text can sit inside a quoted SQL literal. Null
        /// and empty strings are returned unchanged.
        /// </summary>
        public static string EscapeSqlClause(string sql)
        {
            if (!string.IsNullOrEmpty(sql))
            {
                return sql.Replace("'", "''");
            }
            return sql;
        }
        /// <summary>
        /// DateTime.MinValue tells the main overload to use the current time for the date argument
        /// directive.
        /// </summary>
        public string ParseSql(string sql)
        {
            return ParseSql(sql, DateTime.MinValue);
        }

        /// <summary>
        /// Parses a string containing special date directives and generates an sql date filter.
        /// </summary>
        /// <param name="sql">The input string to be parsed (typically an sql clause containing the special directives</param>
        /// <param name="dtDateArgument">A parameter for the directives having an Arg argument.</param>
        /// <returns>returns a string containg a date filter written as standard SQL</returns>
        public string ParseSql(string sql, DateTime dtDateArgument)
        {
            DateTime today;
            DateTime yesterday;
            DateTime startTime;
            DateTime endTime;
            DateTime dtNow;

            // Each directive family is replaced in turn, and each replacement works on the text
            // produced by the previous one.
            dtNow = DateTime.Now;
            today = dtNow.Date;

            // Today's directives get the UTC bounds of the local day from GetStartEndDate. The
            // month directives below use local calendar times with no UTC shift.
            GetStartEndDate(today, out startTime, out endTime);
            sql = ReplaceSqlDateComponent(sql, startTime, SqlParserTokens.TODAY_START);
            sql = ReplaceSqlDateComponent(sql, endTime, SqlParserTokens.TODAY_END);

            // MinValue works as the "not given" marker, so a caller cannot ask for MinValue
            // itself.
            if (dtDateArgument == DateTime.MinValue)
            {
                dtDateArgument = DateTime.Now;
            }
            sql = ReplaceSqlDateComponent(sql, dtDateArgument, SqlParserTokens.DATE_ARGUMENT);

            yesterday = today.AddDays(-1);
            GetStartEndDate(yesterday, out startTime, out endTime);
            sql = ReplaceSqlDateComponent(sql, startTime, SqlParserTokens.YESTERDAY_START);
            sql = ReplaceSqlDateComponent(sql, endTime, SqlParserTokens.YESTERDAY_END);

            // One month back gives last month's first day through its last day at 23:59:59. Zero
            // gives the same span for the current month.
            GetLastMonth(1, out startTime, out endTime);
            sql = ReplaceSqlDateComponent(sql, startTime, SqlParserTokens.LAST_MONTH_START);
            sql = ReplaceSqlDateComponent(sql, endTime, SqlParserTokens.LAST_MONTH_END);

            GetLastMonth(0, out startTime, out endTime);
            sql = ReplaceSqlDateComponent(sql, startTime, SqlParserTokens.THIS_MONTH_START);
            sql = ReplaceSqlDateComponent(sql, endTime, SqlParserTokens.THIS_MONTH_END);

            return sql;
        }

        /// <summary>
        /// The offset t is UTC minus local time for the given moment. At UTC+2, t is -2 h, so a day
        /// starts at 22:00 on the previous date and dtEnd comes 24 hours later. These are the UTC
        /// instants bounding the local day.
        /// </summary>
        public void GetStartEndDate(DateTime localDate, out DateTime dtStart, out DateTime dtEnd)
        {
            TimeSpan t = localDate.ToUniversalTime() - localDate;
            dtStart = localDate.Date.AddHours(t.TotalHours);
            dtEnd = dtStart.AddHours(24);
        }

        /// <summary>
        /// dtStart is the first of the month numberOfMonths back. dtEnd is the last second of the
        /// previous month, or of this month when the count is zero. A count of 2 therefore spans
        /// two full months ending with last month.
        /// </summary>
        public void GetLastMonth(int numberOfMonths, out DateTime dtStart, out DateTime dtEnd)
        {
            DateTime actual = DateTime.Today;
            DateTime current = new DateTime(actual.Year, actual.Month, 1);
            DateTime calEnd;
            dtStart = current.AddMonths(-numberOfMonths);
            if (numberOfMonths == 0)
            {
                calEnd = current.AddMonths(1);
                calEnd = calEnd.AddDays(-1);
            }
            else
            {
                calEnd = current.AddDays(-1);
            }
            calEnd = calEnd.AddHours(23);
            calEnd = calEnd.AddMinutes(59);
            dtEnd = calEnd.AddSeconds(59);
        }

        /// <summary>
        /// Returns the first query whose name matches ignoring case, or null when none matches or
        /// the list is null.
        /// </summary>
        public IsQuery GetQuery(string queryName)
        {
            if (m_Queries == null)
            {
                return null;
            }

            foreach (IsQuery q in m_Queries)
            {
                if (String.Compare(q.QueryName, queryName, true) == 0)
                {
                    return q;
                }
            }

            return null;
        }

        #region Data conversion helpers

        /// <summary>
        /// Converts the current date to a date filter format
        /// </summary>
        /// <returns>The converted date time</returns>
        public string GetFormattedDate()
        {
            // The format info carries sqlDateTimeFormat as its full pattern. The resource
            // specifier decides whether that pattern is used. The current local time is formatted
            // as it is.
            DateTime enteredTime;

            DateTimeFormatInfo DateTimeFormat = new DateTimeFormatInfo();

            DateTimeFormat.FullDateTimePattern = sqlSettings.sqlDateTimeFormat;
            enteredTime = DateTime.Now;
            return enteredTime.ToString(StringResources.DateTimeFormatSpecifier, DateTimeFormat);
        }

        /// <summary>
        /// Converts a date time to a string compatible with a date filter format
        /// </summary>
        /// <param name="dt">The date that should be converted</param>
        /// <returns>The converted date time</returns>
        public string GetFormattedDate(DateTime dt)
        {
            DateTime enteredTime;

            DateTimeFormatInfo DateTimeFormat = new DateTimeFormatInfo();

            DateTimeFormat.FullDateTimePattern = sqlSettings.sqlDateTimeFormat;
            // Unlike the parameterless overload, this one converts the given date to UTC before
            // formatting it.
            enteredTime = dt.ToUniversalTime();
            return enteredTime.ToString(StringResources.DateTimeFormatSpecifier, DateTimeFormat);
        }
        #endregion

        /// <summary>
        /// Returns true only when the local file exists and was written more than 3 seconds after
        /// the server time. File.GetLastWriteTime returns local time, so serverLastUpdate must be
        /// local too.
        /// </summary>
        public static bool IsLocalQueryFileMoreRecentThanServer(string localQueryFile, DateTime serverLastUpdate)
        {
            if (File.Exists(localQueryFile))
            {
                DateTime localLastUpdateQuery = File.GetLastWriteTime(localQueryFile);

                if (localLastUpdateQuery == serverLastUpdate)
                {
                    return false;
                }

                // A local file at 10:00:05 against a server time of 10:00:01 gives 4 s and true. A
                // gap of exactly 3 s, or a local file older than the server time, gives false.
                TimeSpan ts = localLastUpdateQuery - serverLastUpdate;
                // On tolere un ecart de 3 sec ? 
                if (ts.TotalSeconds > 3)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of the check above: true only when the server time is more than 3 seconds newer
        /// than the local file's write time. A missing file gives false.
        /// </summary>
        public static bool IsServerMoreRecentThanLocalQueryFile(string localQueryFile, DateTime serverLastUpdate)
        {
            if (File.Exists(localQueryFile))
            {
                DateTime localLastUpdateQuery = File.GetLastWriteTime(localQueryFile);

                if (localLastUpdateQuery == serverLastUpdate)
                {
                    return false;
                }

                TimeSpan ts = serverLastUpdate - localLastUpdateQuery;
                // On tolere un ecart de 3 sec ? 
                if (ts.TotalSeconds > 3)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces every directive that starts with the prefix plus the identifier and runs to the
        /// next ']'. Each one becomes a quoted date, optionally shifted by an offset written inside
        /// the brackets.
        /// </summary>
        private string ReplaceSqlDateComponent(string sql, DateTime dtArgument, string strDateIdentifier)
        {
            int directiveIndex = sql.IndexOf(StringResources.SqlDateDirectivePrefix + strDateIdentifier);

            while (directiveIndex != -1)
            {
                DateTime dtDate = dtArgument;

                // The directive is assumed to be closed by a ']' somewhere after its start.
                int closingBracketIndex = sql.IndexOf(']', directiveIndex);

                string strChoppedPortion;
                strChoppedPortion = sql.Substring(directiveIndex, closingBracketIndex - directiveIndex + 1);

                char[] operators = new char[] { '+', '-' };
                // The first '+' or '-' anywhere in the directive text marks the offset. Without
                // one, the base date is used unchanged.
                int plusMinusPos = strChoppedPortion.IndexOfAny(operators);
                if (plusMinusPos != -1)
                {
                    char signOperator = strChoppedPortion[plusMinusPos];

                    // The text after the sign, minus the closing bracket, is the operand. For a
                    // directive ending in "+ 3d]" this gives "3d" once trimmed.
                    string strOperandPortion = strChoppedPortion.Substring(plusMinusPos + 1, strChoppedPortion.Length - plusMinusPos - 2);
                    strOperandPortion = strOperandPortion.Trim();

                    // A trailing letter picks the unit, and days are used when there is none.
                    // Units are case-sensitive: 'm' means minutes and 'M' means months. A letter
                    // outside d, h, m, s and M leaves the date unshifted.
                    char unit = 'd';
                    if (char.IsLetter(strOperandPortion[strOperandPortion.Length - 1]))
                    {
                        unit = strOperandPortion[strOperandPortion.Length - 1];
                        strOperandPortion = strOperandPortion.Remove(strOperandPortion.Length - 1, 1);
                    }

                    int operand = int.Parse(strOperandPortion);
                    if (signOperator == '-')
                    {
                        operand = -operand;
                    }

                    if (unit == 'd')
                    {
                        dtDate = dtArgument.AddDays(operand);
                    }
                    else if (unit == 'h')
                    {
                        dtDate = dtArgument.AddHours(operand);
                    }
                    else if (unit == 'm')
                    {
                        dtDate = dtArgument.AddMinutes(operand);
                    }
                    else if (unit == 's')
                    {
                        dtDate = dtArgument.AddSeconds(operand);
                    }
                    else if (unit == 'M')
                    {
                        dtDate = dtArgument.AddMonths(operand);
                    }
                }

                // Replace swaps every copy of this exact directive text at once. The date is
                // written with the FixTimeFormat pattern in the UI culture and wrapped in the date
                // quote on both sides.
                sql = sql.Replace(strChoppedPortion,
                                  string.Format(StringResources.QuotedDateFormat,
                                                sqlSettings.sqlDateQuote,
                                                dtDate.ToString(FixTimeFormat(sqlSettings.sqlDateTimeFormat), CultureInfo.CurrentUICulture),
                                                sqlSettings.sqlDateQuote));

                // The search restarts from the beginning, so the same directive written with
                // different offsets is handled one form at a time until none remains.
                directiveIndex = sql.IndexOf(StringResources.SqlDateDirectivePrefix + strDateIdentifier);
            }
            return sql;
        }

        /// <summary>
        /// These properties read and write members of the shared sqlSettings object directly.
        /// </summary>
        public string SqlDateQuote
        {
            get
            {
                return sqlSettings.sqlDateQuote;
            }
            set
            {
                sqlSettings.sqlDateQuote = value;
            }
        }

        public string SqlDateFieldFormat
        {
            get
            {
                return sqlSettings.sqlDateFieldFormat;
            }
            set
            {
                sqlSettings.sqlDateFieldFormat = value;
            }
        }

        public string DbEngine
        {
            get
            {
                return sqlSettings.dbEngine;
            }
            set
            {
                sqlSettings.dbEngine = value;
            }
        }

        public string SqlDateValueFormat
        {
            get
            {
                return sqlSettings.sqlDateValueFormat;
            }
            set
            {
                sqlSettings.sqlDateValueFormat = value;
            }
        }

        /// <summary>
        /// Replacing the whole object changes how every later format and parse call builds its SQL.
        /// </summary>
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

        public Hashtable HtFieldNames
        {
            get
            {
                return m_htFieldNames;
            }
            set
            {
                m_htFieldNames = value;
            }
        }

        /// <summary>
        /// Adds queries from srcFile to tgtFile and saves tgtFile. A query is added only when its
        /// name is not yet in the target, so existing target queries are never overwritten.
        /// </summary>
        public static bool MergeQueries(string srcFile, string tgtFile, string[] queryNames)
        {
            bool bRes = false;
            try
            {
                // Both files must already exist, and the target is rewritten in place.
                if (!File.Exists(srcFile) || !File.Exists(tgtFile))
                {
                    return false;
                }
                IsQueriesMgr srcQueryMgr = new IsQueriesMgr();
                // This load's result is not checked. A source that fails to load has an empty
                // list, and the target is then saved with its own queries only.
                srcQueryMgr.LoadQueries(srcFile);

                IsQueriesMgr tgtQueryMgr = new IsQueriesMgr();
                if (!tgtQueryMgr.LoadQueries(tgtFile))
                {
                    return false;
                }
                foreach (IsQuery queryToMerge in srcQueryMgr.m_Queries)
                {
                    // A null queryNames merges every source query. Otherwise only names listed in
                    // it, compared ignoring case, are considered.
                    if (queryNames != null && !Array.Exists(queryNames, n => string.Compare(n, queryToMerge.QueryName, true) == 0))
                    {
                        continue;
                    }
                    if (tgtQueryMgr.QueryExists(queryToMerge.QueryName) == false)
                    {
                        tgtQueryMgr.AddQuery(queryToMerge);
                    }
                }
                // The result is that of SaveQueries, which rewrites the target even when no query
                // was added.
                bRes = tgtQueryMgr.SaveQueries(tgtFile);
            }
            catch (Exception ex)
            {
                CustomizableMessageBox.Show(ex, string.Format(StringResources.ErrorWhenMergingQueries, srcFile, tgtFile), 35, StringResources.ApplicationTitle);
            }
            return bRes;
        }
    }
}
