/*
 * Builds INSERT, UPDATE and DELETE statement text, and bare WHERE clauses, by joining strings.
 * Callers first fill two lists: AddEntry adds column/value pairs for INSERT and the UPDATE SET
 * part, and AddWhereEntry adds conditions for UPDATE, DELETE and GetWhereClause. They then call a
 * Get method, which reads the lists but never clears them, so one instance can render several
 * statements from the same entries. Values are stored with single quotes doubled and are quoted
 * when rendered. Nvarchar values get an N prefix only when the syntax passed to the constructor is
 * ZallaTraFactory.SqlSyntax.Sql.
 */
#nullable enable

namespace ZallaTra
{
    using System;
    using System.Collections;
    using System.Text;

    using ZallaTra;


    public class WelteVik
    {
        // properties
        public string DoNotSet
        {
            // Sentinel value. While it is non-empty, AddEntry drops any value equal to it, using
            // an ordinal, case-sensitive comparison.
            get { return this._DoNotSet; }
            set { this._DoNotSet = value; }
        }

        /// <summary>
        /// Set once in the constructor; it decides whether nvarchar values render as N'...' or as
        /// '...'.
        /// </summary>
        private ZallaTraFactory.SqlSyntax _SqlSyntax = ZallaTraFactory.SqlSyntax.Sql;
        private string _DoNotSet = String.Empty;
        /// <summary>
        /// Holds INSERT columns and UPDATE SET pairs in the order they were added. Duplicates are
        /// kept, so a field added twice is emitted twice.
        /// </summary>
        private ArrayList fieldAndValueList = new ArrayList(10);
        /// <summary>
        /// Holds conditions for WHERE output. Each entry's SqlOperator joins it to the entry that
        /// follows.
        /// </summary>
        private ArrayList whereList = new ArrayList(10);

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            _SqlSyntax = sqlSyntax;
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
        {
            // A maxLength of -1 means there is no length limit.
            AddEntry(fld, val, sqlType, skipEmptyValue, -1);
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
        {
            try
            {
                if (val == null)
                    return;

                if (!(String.IsNullOrEmpty(_DoNotSet)) && val == DoNotSet)
                    return;

                if (skipEmptyValue && val.Length == 0)
                    return;

                // The match ignores case, so "null" or "Null" is stored as is, with no quote
                // doubling or truncation. It renders bare only when sqlType is SqlNull; otherwise
                // it is quoted, so an NVarChar entry gives N'NULL'.
                if (String.Compare(val, "NULL", true) == 0)
                {
                    StatementEntry fav = new StatementEntry();
                    fav.FieldName = fld;
                    fav.Value = val;
                    fav.Type = sqlType;
                    fieldAndValueList.Add(fav);
                }
                else
                {
                    // Truncation applies only to nvarchar and happens before quotes are doubled.
                    // With maxLength 5, "ab'cdef" becomes "ab'cd" and is stored as "ab''cd", which
                    // is six characters.
                    if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength)
                    {
                        val = val.Substring(0, maxLength);
                    }

                    StatementEntry fav = new StatementEntry();
                    fav.FieldName = fld;
                    fav.Value = val.Replace("'", "''"); // Poor SQL injection attack counter
                    fav.Type = sqlType;
                    fieldAndValueList.Add(fav);
                }
            }
            catch
            {
            }
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, string comparisonOperator)
        {
            AddWhereEntry(fld, val, sqlOperator, sqlType, true, comparisonOperator);
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType)
        {
            AddWhereEntry(fld, val, sqlOperator, sqlType, true, "=");
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
        {
            try
            {
                // With skipEmptyVal false, a null val reaches Replace and throws
                // NullReferenceException, which the catch rethrows. An empty string is kept and
                // renders as ''.
                if (String.IsNullOrEmpty(val) && skipEmptyVal)
                    return;

                StatementEntry fav = new StatementEntry();
                fav.FieldName = fld;
                fav.Value = val.Replace("'", "''"); // Poor SQL injection attack counter
                fav.SqlOperator = sqlOperator;
                fav.Type = sqlType;
                fav.ComparisonOperator = comparisonOperator;
                whereList.Add(fav);
            }
            catch
            {
                throw;
            }
        }

        public string GetInsertSql(string table)
        {
            var sql = new StringBuilder();

            // Example: entries Name (NVarChar, "O'Neil") and Age (SqlInt, "5") under Sql syntax
            // give INSERT INTO T ( Name, Age) VALUES (N'O''Neil', '5').
            sql.Append("INSERT INTO " + table + " ( ");
            int len = fieldAndValueList.Count;

            for (int i = 0; i < len; ++i)
            {
                StatementEntry fav = (StatementEntry)fieldAndValueList[i];
                sql.Append(fav.FieldName);

                if (i != len - 1)
                    sql.Append(", ");
            }

            sql.Append(") VALUES (");

            for (int i = 0; i < len; ++i)
            {
                StatementEntry fav = (StatementEntry)fieldAndValueList[i];
                // The nvarchar test comes first, so an NVarChar entry holding "NULL" is quoted
                // rather than left bare.
                if (fav.Type == WelteVik.SqlType.SqlNVarChar && _SqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append("N'" + fav.Value + "'");
                }
                else if (fav.Type == WelteVik.SqlType.SqlNull && String.Compare(fav.Value, "NULL", true) == 0)
                {
                    sql.Append(fav.Value);
                }
                else
                {
                    sql.Append("'" + fav.Value + "'");
                }
                if (i != len - 1)
                    sql.Append(", ");
            }

            sql.Append(")");

            string result = sql.ToString();
            return result;
        }

        public string GetUpdateSql(string table)
        {
            var sql = new StringBuilder();

            // The table name is wrapped in brackets here and in GetDeleteSql, but not in
            // GetInsertSql.
            sql.Append("Update [" + table + "] Set ");
            int len = fieldAndValueList.Count;

            for (int i = 0; i < len; ++i)
            {
                StatementEntry fav = (StatementEntry)fieldAndValueList[i];
                sql.Append(fav.FieldName);
                if (fav.Type == WelteVik.SqlType.SqlNVarChar && _SqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append("=N'" + fav.Value + "'");
                }
                else
                    if (fav.Type == WelteVik.SqlType.SqlNull && String.Compare(fav.Value, "NULL", true) == 0)
                    sql.Append("=" + fav.Value);
                else
                    sql.Append("='" + fav.Value + "'");

                if (i != len - 1)
                    sql.Append(", ");
            }

            // len is reused for the where list. When that list is empty, no where keyword is
            // written and the statement carries no condition.
            len = whereList.Count;
            if (len > 0)
                sql.Append(" where ");

            for (int i = 0; i < len; ++i)
            {
                StatementEntry fav = (StatementEntry)whereList[i];
                sql.Append(fav.FieldName);

                // Where values have no NULL case, so a SqlNull entry still renders quoted, as
                // Col='NULL'.
                if (fav.Type == WelteVik.SqlType.SqlNVarChar && _SqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append(fav.ComparisonOperator + "N'" + fav.Value + "'");
                }
                else
                    sql.Append(fav.ComparisonOperator + "'" + fav.Value + "'");

                // Entry i's SqlOperator sits between entry i and entry i+1. For a (AND), b (OR)
                // and c, the output is a='1' AND b='2' OR c='3', and the last entry's operator is
                // never used.
                if (i != len - 1)
                {
                    sql.Append(" ");
                    sql.Append(fav.SqlOperator);
                    sql.Append(" ");
                }
            }

            string result = sql.ToString();
            return result;
        }

        public string GetDeleteSql(string table)
        {
            var sql = new StringBuilder();

            sql.Append("Delete from [" + table + "]  ");

            int len = whereList.Count;

            // The conditions render exactly as in GetUpdateSql, including the operator placement
            // between entries.
            if (len > 0)
                sql.Append(" where ");

            for (int i = 0; i < len; ++i)
            {
                StatementEntry fav = (StatementEntry)whereList[i];
                sql.Append(fav.FieldName);

                if (fav.Type == WelteVik.SqlType.SqlNVarChar && _SqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append(fav.ComparisonOperator + "N'" + fav.Value + "'");
                }
                else
                    sql.Append(fav.ComparisonOperator + "'" + fav.Value + "'");

                if (i != len - 1)
                {
                    sql.Append(" ");
                    sql.Append(fav.SqlOperator);
                    sql.Append(" ");
                }
            }

            string result = sql.ToString();
            return result;
        }

        /// <summary>
        /// Renders the same conditions as the update and delete methods but without the where
        /// keyword, so the caller can embed it. It returns an empty string when no conditions were
        /// added.
        /// </summary>
        public string GetWhereClause()
        {
            var sql = new StringBuilder();
            int len = whereList.Count;

            for (int i = 0; i < len; ++i)
            {
                StatementEntry fav = (StatementEntry)whereList[i];
                sql.Append(fav.FieldName);
                sql.Append(fav.ComparisonOperator);

                if (fav.Type == WelteVik.SqlType.SqlNVarChar && _SqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sql.Append("N'" + fav.Value + "'");
                }
                else
                    sql.Append("'" + fav.Value + "'");

                if (i != len - 1)
                {
                    sql.Append(" ");
                    sql.Append(fav.SqlOperator);
                    sql.Append(" ");
                }
            }

            string result = sql.ToString();
            return result;
        }

        /// <summary>
        /// Holds one pending column value or condition. SqlOperator and ComparisonOperator are read
        /// only for where entries.
        /// </summary>
        private class StatementEntry
        {
            public string? FieldName = null;
            public string? Value = null;
            public string? SqlOperator = null;
            public SqlType Type;
            public string ComparisonOperator = "=";
        }

        /// <summary>
        /// Only SqlNVarChar and SqlNull change how a value is rendered; every other member renders
        /// as quoted text.
        /// </summary>
        public enum SqlType
        {
            SqlInt,
            SqlNVarChar,
            SqlBit,
            SqlDate,
            SqlNull,
        };
    }
}
