/*
 * Collects field/value pairs and where-conditions, then renders them as literal SQL text for
 * insert, update, delete or a bare where clause. Callers first fill two lists: AddEntry adds
 * set/insert values and AddWhereEntry adds conditions, and both double single quotes before
 * storing a SqlEntry. The Get methods then walk those lists in the order entries were added. The
 * syntax passed to the constructor decides whether NVarChar values get the N prefix, which happens
 * only under SqlSyntax.Sql. Nothing here clears the lists, so each render includes every entry
 * added so far on this instance.
 */
using System;
using System.Collections;
using System.Text;

namespace ZallaTra
{
    /// <summary>
	/// Summary description for WelteVik.
	/// </summary>
	public class WelteVik
	{
        #region Properties

        /// <summary>
        /// Marker substring: when it is non-empty, AddEntry drops any value that contains it.
        /// Where-entries ignore it.
        /// </summary>
        public string DoNotSet
        {
            get { return sDoNotSet; }
            set { sDoNotSet = value; }
        }

        #endregion
        #region Enums

        /// <summary>
        /// Under Sql syntax SqlNVarChar gets the N prefix, and in set/insert rendering SqlNull
        /// becomes an unquoted NULL. Every other type, SqlInt and SqlBit included, is written
        /// inside single quotes.
        /// </summary>
        public enum SqlType
        {
            SqlInt, SqlNVarChar, SqlBit, SqlDate, SqlNull
        }

        #endregion
        #region Members

        /// <summary>
        /// Each renderer compares this against SqlSyntax.Sql; the constructor always overwrites
        /// this default.
        /// </summary>
        private ZallaTraFactory.SqlSyntax iSqlSyntax = ZallaTraFactory.SqlSyntax.Sql;
        private string sDoNotSet = String.Empty;
        /// <summary>
        /// Set/insert values in the order they were added; GetInsertSql and GetUpdateSql render
        /// them.
        /// </summary>
        private ArrayList aEntries = new ArrayList(10);
        /// <summary>
        /// Conditions read by GetUpdateSql, GetDeleteSql and GetWhereClause.
        /// </summary>
        private ArrayList aWhereEntries = new ArrayList(10);

        #endregion
        #region Constructor

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            iSqlSyntax = sqlSyntax;
        }

		#endregion
		#region Methods
		
        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
        {
            // -1 means no length limit.
            this.AddEntry(fld, val, sqlType, skipEmptyValue, -1);
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
        {
            // Any exception is swallowed and simply leaves the entry out.
            try
            {
                // Skips null values, values containing the DoNotSet marker, and empty strings when
                // skipEmptyValue is set. A skipped value adds no entry, so that field is left out
                // of the statement entirely.
                if (val != null &&
                    (String.IsNullOrEmpty(sDoNotSet) || !val.Contains(this.DoNotSet)) &&
                    (!skipEmptyValue || (skipEmptyValue && val.Length != 0)))
                {

                    // The literal "(Null)", matched without regard to case, is stored untouched,
                    // with no truncation or quote doubling. It renders as NULL only if sqlType is
                    // SqlNull; otherwise it is written as a quoted string.
                    if (val != null && String.Compare(val, "(Null)", true) == 0)
                    {
                        SqlEntry entry = new SqlEntry();
                        entry.fieldName = fld;
                        entry.Value = val;
                        entry.valueType = sqlType;
                        aEntries.Add(entry);
                    }
                    else
                    {
                        // Truncation applies only to NVarChar with a limit: "abcdef" with
                        // maxLength 4 becomes "abcd". It runs before quote doubling, so "ab'c"
                        // with maxLength 4 is stored as "ab''c", which is five characters.
                        if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength)
                        {
                            val = val.Substring(0, maxLength);
                        }
                        SqlEntry entry = new SqlEntry
                        {
                            fieldName = fld,
                            Value = val.Replace("'", "''"),
                            valueType = sqlType
                        };
                        aEntries.Add(entry);
                    }
                }
            }
            catch
            {
            }
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, string comparisonOperator)
        {
            // skipEmptyVal is always true through this overload.
            this.AddWhereEntry(fld, val, sqlOperator, sqlType, true, comparisonOperator);
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType)
        {
            // The comparison defaults to IsOperator.EqualTo.
            this.AddWhereEntry(fld, val, sqlOperator, sqlType, true, IsOperator.EqualTo);
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
        {
            try
            {
                // When skipEmptyVal is false, a null val makes Replace throw; the catch swallows
                // it and no condition is added. An empty val is kept and renders as a comparison
                // against an empty quoted string.
                if (String.IsNullOrEmpty(val) && skipEmptyVal)
                {
                    return;
                }

                SqlEntry entry = new SqlEntry();
                // comparisonOperator is concatenated straight between field and value. sqlOperator
                // is written after this condition to join it to the next one.
                entry.comparisonOperator = comparisonOperator;
                entry.fieldName = fld;
                entry.Value = val.Replace("'", "''");
                entry.SqlOperator = sqlOperator;
                entry.valueType = sqlType;
                aWhereEntries.Add(entry);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the field list and the value list in the same order, so position i in both refers
        /// to one entry. Example: Name NVarChar "Bob" and Age SqlInt "5" under Sql syntax give
        /// "insert into T ( \nName, \nAge\n) \nvalues \n( N'Bob', \n'5'\n)". With no entries both
        /// parentheses are empty.
        /// </summary>
        public string GetInsertSql(string table)
        {
            StringBuilder sql = new StringBuilder();
            int i = 0;
            int iCount = aEntries.Count;
            bool doComma;
            SqlEntry entry;

            // table
            sql.Append("insert into " + table);

            // fields

            sql.Append(" ( \n");
            for (i = 0; i < iCount; i++)
            {
                entry = (SqlEntry)aEntries[i];
                sql.Append(entry.fieldName); // Field

                // A comma follows every item except the last one.
                doComma = (i != iCount - 1) ? true : false;
                if (doComma)
                {
                    sql.Append(", \n");
                }
            }
            sql.Append("\n)"); // end fields...

            // values
            sql.Append(" \nvalues \n( ");
            for (i = 0; i < iCount; i++)
            {
                entry = (SqlEntry)aEntries[i];
                // NVarChar is tested first, so under Sql syntax an NVarChar entry is never
                // rendered as NULL. Under other syntaxes NVarChar falls through to the plain
                // quoted form.
                if (entry.valueType == SqlType.SqlNVarChar && iSqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append("N'" + entry.Value + "'"); // Value with N Prefix (for NVarChar)
                }
                else
                {
                    if (entry.valueType == SqlType.SqlNull)
                        sql.Append("NULL"); // Null Value w/o single quotes
                    else
                        sql.Append("'" + entry.Value + "'"); // Value
                }

                doComma = (i != iCount - 1) ? true : false;
                if (doComma)
                {
                    sql.Append(", \n");
                }
            }
            sql.Append("\n)");

            return sql.ToString();
        }

        public string GetUpdateSql(string table)
        {
            StringBuilder sql = new StringBuilder();
            int i = 0;
            int iCount = aEntries.Count;
            int iCountWhere;
            bool doComma;
            // Only the Sql-syntax flag that chooses the N prefix.
            bool notTouch = iSqlSyntax == ZallaTraFactory.SqlSyntax.Sql;
            string sqlVal;
            SqlEntry entry;
            SqlEntry whereEntry;

            // table
            sql.Append("update " + table);

            // fields...
            sql.Append(" set \n");

            for (i = 0; i < iCount; i++)
            {
                entry = (SqlEntry)aEntries[i];
                if (entry.valueType == SqlType.SqlNVarChar && notTouch)
                {
                    sqlVal = entry.Value;
                    sql.Append(entry.fieldName + "=N'" + sqlVal + "'"); // Value with N Prefix (for NVarChar)
                }
                else
                {
                    if (entry.valueType == SqlType.SqlNull)
                        sql.Append(entry.fieldName + "=NULL"); // Null Value w/o single quotes
                    else
                        sql.Append(entry.fieldName + "='" + entry.Value + "'"); // Value
                }

                doComma = (i != iCount - 1) ? true : false;
                if (doComma)
                {
                    sql.Append(", \n");
                }
            }

            // where clause...

            iCountWhere = aWhereEntries.Count;

            // The where keyword is written only when conditions exist; with none, the statement
            // has no where clause.
            if (iCountWhere > 0)
            {
                sql.Append("\nwhere\n");
            }

            for (i = 0; i < iCountWhere; i++)
            {
                whereEntry = (SqlEntry)aWhereEntries[i];
                if (whereEntry.valueType == SqlType.SqlNVarChar && notTouch)
                {
                    sqlVal = whereEntry.Value;
                    sql.Append(whereEntry.fieldName + whereEntry.comparisonOperator + "N'" + sqlVal + "'"); // Value with N Prefix (for NVarChar)
                }
                else
                {
                    // Conditions have no NULL case: a SqlNull entry is written quoted like any
                    // other value.
                    sql.Append(whereEntry.fieldName + whereEntry.comparisonOperator + "'" + whereEntry.Value + "'"); // Value
                }

                // Each condition's own SqlOperator joins it to the next one, so the last entry's
                // operator is never used. Example: condition A added with "and", then B added with
                // "or", yields A… and B…, and the "or" is dropped.
                if (i != iCountWhere - 1)
                {
                    sql.Append(" " + whereEntry.SqlOperator + " "); // sqlOperator
                }
            }

            return sql.ToString();
        }

        /// <summary>
        /// Renders conditions exactly as GetUpdateSql does, but the keywords come from
        /// IsRecordHandler.DeleteFrom and IsRecordHandler.InnerWhere, and set entries are ignored.
        /// </summary>
        public string GetDeleteSql(string table)
        {
            StringBuilder sql = new StringBuilder();
            bool strQw;
            SqlEntry whereEntry;

            // table
            sql.Append(IsRecordHandler.DeleteFrom + " " + table + " ");

            int iCount = aWhereEntries.Count;

            // where clause...
            strQw = iCount > 0;

            if (strQw)
            {
                sql.Append(IsRecordHandler.InnerWhere);
            }

            for (int i = 0; i < iCount; i++)
            {
                whereEntry = (SqlEntry)aWhereEntries[i];
                if (whereEntry.valueType == SqlType.SqlNVarChar && iSqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append(whereEntry.fieldName + whereEntry.comparisonOperator + "N'" + whereEntry.Value + "'"); // Value with N Prefix (for NVarChar)
                }
                else
                {
                    sql.Append(whereEntry.fieldName + whereEntry.comparisonOperator + "'" + whereEntry.Value + "'"); // Value
                }
                
                if (i != iCount - 1)
                {
                    sql.Append(" " + whereEntry.SqlOperator + " "); // sqlOperator
                }
            }
            // end where...

            return sql.ToString();
        }



        /// <summary>
        /// Returns only the joined conditions, with no where keyword, and an empty string when no
        /// conditions were added.
        /// </summary>
        public string GetWhereClause()
        {
            StringBuilder sql = new StringBuilder();
            int iCountWhere;
            SqlEntry whereEntry;

            iCountWhere = aWhereEntries.Count;
            for (int i = 0; i < iCountWhere; i++)
            {
                whereEntry = (SqlEntry)aWhereEntries[i];
                if (whereEntry.valueType == SqlType.SqlNVarChar && iSqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append(whereEntry.fieldName + whereEntry.comparisonOperator + "N'" + whereEntry.Value + "'"); // Value with N Prefix (for NVarChar)
                }
                else
                {
                    sql.Append(whereEntry.fieldName + whereEntry.comparisonOperator + "'" + whereEntry.Value + "'"); // Value
                }
                if (i != iCountWhere - 1)
                {
                    sql.Append(" " + whereEntry.SqlOperator + " "); // sqlOperator
                }

            }

            return sql.ToString();
        }

        #endregion
        #region Internal Classes

        /// <summary>
        /// One field/value pair. SqlOperator and comparisonOperator matter only for where entries.
        /// </summary>
        internal class SqlEntry
        {
            public string fieldName;
            public string Value;
            public string SqlOperator;
            public SqlType valueType;
            /// <summary>
            /// Set entries keep this default, which the set/insert renderers never read.
            /// </summary>
            public string comparisonOperator = IsOperator.EqualTo;
        }

        #endregion
    }
}
