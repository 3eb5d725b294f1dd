/*
 * Builds INSERT, UPDATE and DELETE statement text, and a bare condition fragment, by string
 * concatenation from two lists of entries. Callers first fill the lists through AddEntry (columns
 * and values) and AddWhereEntry (conditions), then call one of the Get methods, which only read
 * the lists. Values have single quotes doubled when stored, and NVarChar values get an N prefix
 * only under SQL Server syntax. Column entries feed the insert and update text, and condition
 * entries feed the update, delete and fragment text.
 */
using System;
using System.Collections;
using System.Text;

namespace ZallaTra
{
    public class WelteVik
    {
        /// <summary>
        /// Fixed at construction; every Get method checks it to decide whether NVarChar values are
        /// written as N'...'.
        /// </summary>
        private ZallaTraFactory.SqlSyntax _sqlSyntax;
        /// <summary>
        /// Sentinel value: AddEntry drops any value exactly equal to it (case-sensitive). An empty
        /// string turns the check off.
        /// </summary>
        public string DoNotSet { get; set; } = string.Empty;
        /// <summary>
        /// Both lists hold SqlEntry objects and only ever grow. Each Get method walks them in
        /// insertion order, so the order of Add calls is the order of columns and conditions in the
        /// output.
        /// </summary>
        private ArrayList _columns, _whereClauses;

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            _sqlSyntax = sqlSyntax;
            _columns = new ArrayList(10);
            _whereClauses = new ArrayList(10);
        }

        /// <summary>
        /// A maxLength of -1 means the value is never truncated.
        /// </summary>
        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue) => AddEntry(fld, val, sqlType, skipEmptyValue, -1);

        /// <summary>
        /// Checks run in a fixed order: null, sentinel, optional empty skip, a case-insensitive
        /// match against a resource string, truncation, then quote doubling. Any exception is
        /// swallowed, so the entry is simply not added.
        /// </summary>
        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
        {
            try
            {
                if (val == null) return;
                if (!string.IsNullOrEmpty(DoNotSet) && val.Equals(DoNotSet)) return;
                if (skipEmptyValue && val.Length == 0) return;

                // A value matching this resource string, ignoring case, is stored as given, with
                // no truncation and no quote doubling.
                if (string.Compare(val, StringResources.GetString(26834), true) == 0)
                {
                    SqlEntry skipEntry = new SqlEntry();
                    skipEntry.FieldName = fld;
                    skipEntry.Value = val;
                    skipEntry.DataType = sqlType;
                    _columns.Add(skipEntry);
                    return;
                }

                // Truncation applies only to NVarChar and happens before quotes are doubled, so
                // "O'Neil" with maxLength 3 becomes "O'N" and is stored as "O''N", four
                // characters.
                if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength)
                {
                    val = val.Substring(0, maxLength);
                }

                SqlEntry sqlEntry = new SqlEntry();
                sqlEntry.FieldName = fld;
                sqlEntry.Value = val.Replace("'", "''");
                sqlEntry.DataType = sqlType;
                _columns.Add(sqlEntry);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empty or null values are skipped by default.
        /// </summary>
        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, string comparisonOperator) => AddWhereEntry(fld, val, sqlOperator, sqlType, true, comparisonOperator);

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType) => AddWhereEntry(fld, val, sqlOperator, sqlType, true, "=");

        /// <summary>
        /// SqlOperator is the joining word written between this condition and the next one. The
        /// last condition's operator is never written. With skipEmptyVal false, a null value is
        /// stored as an empty string.
        /// </summary>
        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
        {
            try
            {
                if (string.IsNullOrEmpty(val) && skipEmptyVal)
                {
                    return;
                }

                SqlEntry sqlEntry = new SqlEntry();
                sqlEntry.FieldName = fld;
                sqlEntry.SqlOperator = sqlOperator;
                sqlEntry.Value = (val ?? string.Empty).Replace("'", "''");
                sqlEntry.DataType = sqlType;
                sqlEntry.ComparisonOperator = comparisonOperator;
                _whereClauses.Add(sqlEntry);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes two passes over the same column list: first the field names separated by commas,
        /// then the values in the same order, so names and values line up by position. For example,
        /// A (Int "5") and B (NVarChar "x") under SQL Server give "A,B" and then "'5',N'x'".
        /// </summary>
        public string GetInsertSql(string table)
        {
            int count = _columns.Count;
            int index = 0;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(StringResources.GetString(25281) + table + StringResources.GetString(25216));
            while (index < count)
            {
                SqlEntry col = (SqlEntry)_columns[index];
                stringBuilder.Append(col.FieldName);
                if (index != count - 1)
                {
                    stringBuilder.Append(",");
                }
                ++index;
            }
            stringBuilder.Append(StringResources.GetString(25223));

            index = 0;
            while (index < count)
            {
                SqlEntry col = (SqlEntry)_columns[index];
                if (col.DataType == SqlType.SqlNVarChar && this._sqlSyntax == ZallaTraFactory.SqlSyntax.SqlServer)
                {
                    stringBuilder.Append("N'" + col.Value + "'");
                }
                else if (col.DataType == SqlType.SqlNull)
                {
                    // A SqlNull entry's value is written without quotes.
                    stringBuilder.Append(col.Value);
                }
                else
                {
                    stringBuilder.Append("'" + col.Value + "'");
                }

                if (index != count - 1)
                {
                    stringBuilder.Append(",");
                }
                ++index;
            }
            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Each column is written as "Name = 'value'". A SqlNull entry instead gets a space and its
        /// raw value, with no equals sign. Conditions follow without parentheses, each joined to
        /// the next by its own SqlOperator.
        /// </summary>
        public string GetUpdateSql(string table)
        {
            int count1 = _columns.Count;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(StringResources.GetString(39492) + table + StringResources.GetString(38667));
            int index1 = 0;
            while (index1 < count1)
            {
                SqlEntry col = (SqlEntry)_columns[index1];
                stringBuilder.Append(col.FieldName);
                if (col.DataType == SqlType.SqlNVarChar && this._sqlSyntax == ZallaTraFactory.SqlSyntax.SqlServer)
                {
                    stringBuilder.Append(" = N'" + col.Value + "'");
                }
                else if (col.DataType == SqlType.SqlNull)
                {
                    stringBuilder.Append(" " + col.Value);
                }
                else
                {
                    stringBuilder.Append(" = '" + col.Value + "'");
                }
                if (index1 != count1 - 1)
                    stringBuilder.Append(",");
                ++index1;
            }
            int count2 = _whereClauses.Count;
            // The WHERE keyword is added only when at least one condition exists; otherwise the
            // statement updates with no condition.
            if (count2 > 0)
                stringBuilder.Append(" WHERE ");
            int index2 = 0;
            while (index2 < count2)
            {
                SqlEntry col1 = (SqlEntry)_whereClauses[index2];
                stringBuilder.Append(col1.FieldName);
                if (col1.DataType == SqlType.SqlNVarChar && this._sqlSyntax == ZallaTraFactory.SqlSyntax.SqlServer)
                {
                    stringBuilder.Append(" " + col1.ComparisonOperator + " N'" + col1.Value + "'");
                }
                else
                {
                    stringBuilder.Append(" " + col1.ComparisonOperator + " '" + col1.Value + "'");
                }
                if (index2 != count2 - 1)
                {
                    stringBuilder.Append(" ");
                    stringBuilder.Append(col1.SqlOperator);
                    stringBuilder.Append(" ");
                }
                ++index2;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same condition rendering as GetUpdateSql, except that the list is wrapped in "( ... )"
        /// only when there is at least one condition.
        /// </summary>
        public string GetDeleteSql(string table)
        {
            int count1 = _whereClauses.Count;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("DELETE FROM " + table + " WHERE");
            if (count1 > 0)
                stringBuilder.Append(" ( ");
            int index2 = 0;
            while (index2 < count1)
            {
                SqlEntry sqlEntry = (SqlEntry)_whereClauses[index2];
                // Records whether the N-prefixed form was written, so the plain quoted form is
                // used for every other case.
                bool flag = false;
                stringBuilder.Append(sqlEntry.FieldName);
                if (sqlEntry.DataType == SqlType.SqlNVarChar)
                {
                    if (this._sqlSyntax == ZallaTraFactory.SqlSyntax.SqlServer)
                    {
                        flag = true;
                        stringBuilder.Append(" " + sqlEntry.ComparisonOperator + " N'" + sqlEntry.Value + "'");
                    }
                }
                if (!flag)
                {
                    stringBuilder.Append(" " + sqlEntry.ComparisonOperator + " '" + sqlEntry.Value + "'");
                }
                if (index2 != count1 - 1)
                {
                    stringBuilder.Append(" ");
                    stringBuilder.Append(sqlEntry.SqlOperator);
                    stringBuilder.Append(" ");
                }
                ++index2;
            }
            if (count1 > 0)
                stringBuilder.Append(" )");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns only the conditions, with no WHERE keyword, and an empty string when there are
        /// none. The comparison operator follows the field name with no spaces, so Id (Int "7") and
        /// Name (NVarChar "x") joined by AND under SQL Server give "Id='7' AND Name= N'x'".
        /// </summary>
        public string GetWhereClause()
        {
            int count1 = _whereClauses.Count;
            StringBuilder stringBuilder = new StringBuilder();
            int index2 = 0;
            while (index2 < count1)
            {
                SqlEntry whereClause = (SqlEntry)_whereClauses[index2];
                bool flag = false;
                stringBuilder.Append(whereClause.FieldName);
                stringBuilder.Append(whereClause.ComparisonOperator);
                if (whereClause.DataType == SqlType.SqlNVarChar)
                {
                    if (this._sqlSyntax == ZallaTraFactory.SqlSyntax.SqlServer)
                    {
                        flag = true;
                        stringBuilder.Append(" N'" + whereClause.Value + "'");
                    }
                }
                if (!flag)
                {
                    stringBuilder.Append("'" + whereClause.Value + "'");
                }
                if (index2 != count1 - 1)
                {
                    stringBuilder.Append(" ");
                    stringBuilder.Append(whereClause.SqlOperator);
                    stringBuilder.Append(" ");
                }
                ++index2;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// One column assignment or one condition. ComparisonOperator defaults to "=", and
        /// SqlOperator stays null for column entries because only AddWhereEntry sets it.
        /// </summary>
        internal class SqlEntry
        {
            public string FieldName;
            public string Value;
            public string SqlOperator;
            public SqlType DataType;
            public string ComparisonOperator = "=";
        }

        /// <summary>
        /// Only SqlNVarChar and SqlNull change how a value is written. SqlInt, SqlBit and SqlDate
        /// values are all written in single quotes the same way.
        /// </summary>
        public enum SqlType
        {
            SqlInt,
            SqlNVarChar,
            SqlBit,
            SqlDate,
            SqlNull,
        }
    }
}
