/*
 * Gathers field/value pairs and turns them into SQL text for INSERT, UPDATE, DELETE or a bare
 * WHERE clause. Callers first fill one list with AddEntry (SET and VALUES pairs) and another with
 * AddWhereEntry (conditions). Then they call a Get*Sql method, which joins these lists in the
 * order the entries were added. Values are put straight into the text as quoted literals with
 * single quotes doubled, and the syntax passed to the constructor decides whether NVarChar
 * literals get the N prefix. The lists are never cleared, so each call sees every entry added so
 * far.
 */
using System;
using System.Linq;
using System.Text;

namespace ZallaTra
{
    public class WelteVik
    {
        /// <summary>
        /// Only the Sql value changes output: NVarChar literals become N'...' instead of '...'.
        /// </summary>
        private ZallaTraFactory.SqlSyntax sqlSyntax;

        /// <summary>
        /// SqlNull entries are written without quotes in INSERT values and UPDATE SET pairs, so
        /// their Value must already be valid SQL. Every other type is wrapped in single quotes.
        /// </summary>
        public enum SqlType
        {
            SqlInt,
            SqlNVarChar,
            SqlBit,
            SqlDate,
            SqlNull,
        }

        /// <summary>
        /// When non-empty, any AddEntry value exactly equal to this string is dropped. The match is
        /// ordinal and case-sensitive. AddWhereEntry ignores it.
        /// </summary>
        public string DoNotSet { get; set; } = string.Empty;

        /// <summary>
        /// types holds the INSERT/UPDATE column entries and whereTypes holds the condition entries.
        /// Both keep insertion order, which becomes column and condition order in the output.
        /// </summary>
        System.Collections.ArrayList types = new System.Collections.ArrayList(10);
        System.Collections.ArrayList whereTypes = new System.Collections.ArrayList(10);

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            this.sqlSyntax = sqlSyntax;
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
        {
            AddEntry(fld, val, sqlType, skipEmptyValue, -1); // length -1 == no length qualifier
        }

        /// <summary>
        /// Null values are always dropped. Empty values are dropped only when skipEmptyValue is
        /// true. A maxLength of -1 means no truncation.
        /// </summary>
        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
        {
            if (val == null)
                return;
            
            if(!String.IsNullOrEmpty(DoNotSet))
            {
                // if the string is no to be set directly skip it
                if(String.Equals(val, DoNotSet))
                    return;
            }
            if (skipEmptyValue)
            {
                if (val.Length==0)
                    return;
            }

            // A value equal to "#", compared ignoring case, is stored unchanged: no truncation and
            // no quote doubling.
            if (String.Compare(val, "#", true) != 0)
            {
                // apply maxLength if set
                if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength)
                    val = val.Substring(0, maxLength);

                val = val.Replace(@"'", @"''");
            }

            try
            {
                SqlEntry jk = new SqlEntry();
                jk.FieldName = fld;
                jk.Value = val;
                jk.DataType = sqlType;

                this.types.Add(jk);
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
            AddWhereEntry(fld, val, sqlOperator, sqlType, true, " = ");
        }
        
        /// <summary>
        /// Entries are skipped when the value is null or empty and skipEmptyVal is true. With
        /// skipEmptyVal false and a null value, the Replace call throws a NullReferenceException,
        /// which is rethrown. sqlOperator is the joiner written after this condition and before the
        /// next one.
        /// </summary>
        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
        {
            try
            {
                if (String.IsNullOrEmpty(val) && skipEmptyVal)
                    return;

                SqlEntry jk = new SqlEntry();

                jk.FieldName = fld;

                val = val.Replace("'", "''");

                jk.Value = val;

                jk.SqlOperator = sqlOperator;
                jk.DataType = sqlType;
                jk.ComparisonOperator = comparisonOperator;

                this.whereTypes.Add(jk);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// ComparisonOperator defaults to " = " with surrounding spaces. Callers passing their own
        /// operator must include the spacing, because the builders put it directly between the
        /// field name and the literal.
        /// </summary>
        private class SqlEntry
        {
            public string FieldName;
            public string Value;
            public string SqlOperator;
            public SqlType DataType;
            public String ComparisonOperator = " = ";
        }

        /// <summary>
        /// For example, with Name as NVarChar "Ann" and Age as SqlInt "5" under Sql syntax, the
        /// result is "INSERT INTO T(Name, Age) VALUES (N'Ann', '5')". With no entries, it gives
        /// "INSERT INTO T() VALUES ()".
        /// </summary>
        public string GetInsertSql(string table)
        {
            var sb = new StringBuilder();
            int types_count = types.Count; SqlEntry jk;
            sb.Append("INSERT INTO ");
            sb.Append(table);
            sb.Append("(");

            for (int i = 0, count = types_count; i < count; ++i)
            {
                if (i != 0)
                    sb.Append(", ");

                jk = (SqlEntry)types[i];
                sb.Append(jk.FieldName);
            }

            sb.Append(") VALUES (");

            for (int i = 0, count = types_count; i < count; ++i)
            {
                jk = (SqlEntry)types[i];

                // Outside Sql syntax, NVarChar takes the same plain quoting as Int, Bit and Date.
                if (jk.DataType == SqlType.SqlNVarChar)
                {
                    if (sqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                    {
                        sb.Append("N'");
                        sb.Append(jk.Value);
                        sb.Append("'");
                    }
                    else
                    {
                        sb.Append("'");
                        sb.Append(jk.Value);
                        sb.Append("'");
                    }
                }
                else if (jk.DataType == SqlType.SqlNull)
                {
                    sb.Append(jk.Value);
                }
                else
                {
                    sb.Append("'");
                    sb.Append(jk.Value);
                    sb.Append("'");
                }

                // A comma is added after every value except the last, so the VALUES list has no
                // trailing separator.
                if (i != (types_count - 1))
                    sb.Append(", ");
            }

            sb.Append(")");

            return sb.ToString();
        }
        
        /// <summary>
        /// SET pairs follow the same quoting rules as insert, except that here the N prefix and
        /// plain quoting are chosen in one test. In the WHERE part every value is quoted, including
        /// SqlNull.
        /// </summary>
        public string GetUpdateSql(string table)
        {
            var sb = new StringBuilder();
            int types_count = types.Count; SqlEntry jk;
            int whereTypes_count = whereTypes.Count; SqlEntry jk2;
            sb.Append("UPDATE ");
            sb.Append(table);
            sb.Append(" SET ");

            for (int i = 0, count = types_count; i < count; ++i)
            {
                jk = (SqlEntry)types[i];

                sb.Append(jk.FieldName);

                if (jk.DataType == SqlType.SqlNVarChar && sqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sb.Append(" = N'");
                    sb.Append(jk.Value);
                    sb.Append("'");
                }
                else if(jk.DataType == SqlType.SqlNull)
                {
                    sb.Append(" = ");
                    sb.Append(jk.Value);
                }
                else
                {
                    sb.Append(" = '");
                    sb.Append(jk.Value);
                    sb.Append("'");
                }

                if (i != (types_count - 1))
                    sb.Append(", ");
            }

            // WHERE is written only when there is at least one condition. Otherwise the statement
            // updates without a filter.
            if (whereTypes.Count > 0)
                sb.Append(" WHERE ");

            for (int i = 0, count = whereTypes_count; i < count; ++i)
            {
                jk2 = (SqlEntry)whereTypes[i];
                sb.Append(jk2.FieldName);

                if (jk2.DataType == SqlType.SqlNVarChar && sqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sb.Append(jk2.ComparisonOperator + "N'");
                    sb.Append(jk2.Value);
                    sb.Append("'");
                }
                else
                {
                    sb.Append(jk2.ComparisonOperator + "'");
                    sb.Append(jk2.Value);
                    sb.Append("'");
                }

                // The joiner comes from the current entry and goes before the next one, so the
                // last entry's SqlOperator is never used. For example, A = '1' with operator AND,
                // followed by B, gives "A = '1' AND B = ...".
                if (i != (whereTypes_count - 1))
                {
                    sb.Append(" ");
                    sb.Append(jk2.SqlOperator);
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// With no conditions, the output is just "DELETE FROM table". Conditions are built exactly
        /// as in GetUpdateSql.
        /// </summary>
        public string GetDeleteSql(string table)
        {
            var sb = new StringBuilder();
            int whereTypes_count = whereTypes.Count; SqlEntry jk2;
            sb.Append("DELETE FROM ");
            sb.Append(table);

            if (whereTypes_count > 0)
                sb.Append(" WHERE ");

            for (int i = 0, count = whereTypes_count; i < count; ++i)
            {
                jk2 = (SqlEntry)whereTypes[i];
                sb.Append(jk2.FieldName);

                if (jk2.DataType == SqlType.SqlNVarChar && sqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {                 
                    sb.Append(jk2.ComparisonOperator + "N'");
                    sb.Append(jk2.Value);
                    sb.Append("'");
                }
                else
                {                    
                    sb.Append(jk2.ComparisonOperator + "'");
                    sb.Append(jk2.Value);
                    sb.Append("'");
                }

                if (i != (whereTypes_count - 1))
                {
                    sb.Append(" ");
                    sb.Append(jk2.SqlOperator);
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns only the joined conditions, without the WHERE keyword, and an empty string when
        /// there are none. Callers add the keyword themselves.
        /// </summary>
        public string GetWhereClause()
        {
            var sb = new StringBuilder();
            int whereTypes_count = whereTypes.Count; SqlEntry jk2;

            for (int i = 0, count = whereTypes_count; i < count; ++i)
            {
                jk2 = (SqlEntry)whereTypes[i];
                sb.Append(jk2.FieldName);
                sb.Append(jk2.ComparisonOperator);

                if (jk2.DataType == SqlType.SqlNVarChar && sqlSyntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    sb.Append("N'");
                    sb.Append(jk2.Value);
                    sb.Append("'");
                }
                else
                {
                    sb.Append("'");
                    sb.Append(jk2.Value);
                    sb.Append("'");
                }

                if (i != (whereTypes_count - 1))
                {
                    sb.Append(" ");
                    sb.Append(jk2.SqlOperator);
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }
    }
}
