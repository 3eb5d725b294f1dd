using System;
using System.Collections;
using System.Data.Common;
using System.Text;

namespace ZallaTra
{
    /// <summary>
    /// Class WelteVik.
    /// Use this class to create parameterized SQL statements
    /// </summary>
    public class WelteVik
    {
        public enum SqlType
        {
            SqlInt   = 0,
            SqlNVarChar = 1,
            SqlBit  = 2,
            SqlDate = 3,
            SqlNull = 4
        }

        private ZallaTraFactory.SqlSyntax _sqlSyntax = ZallaTraFactory.SqlSyntax.Sql;

        private string doNotSet = "";
        public string DoNotSet { get { return doNotSet; } set { doNotSet = value; } }

        internal class SqlEntry
        {
            public string FieldName;
            public string Value;
            public string Operator;
            public SqlType DataType;
            public string ComparisonOperator = "=";
        }

        private ArrayList sqlFldsAndVals = new ArrayList(10);
        private ArrayList sqlWhereVals = new ArrayList(10);

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            _sqlSyntax = sqlSyntax;
        }
        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
        {
            AddEntry(fld, val, sqlType, skipEmptyValue, -1);
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
        {
            try
            {
                if (val == null)
                {
                    return;
                }
                //Skip values that match the DoNotSet marker.
                if (!string.IsNullOrEmpty(doNotSet) && val == DoNotSet)
                {
                    return;
                }

                //Determine whether we should skip empty values, and if so whether the value is empty
                if (skipEmptyValue == true && val.Length == 0)
                {
                    return;
                }

                if (string.Compare(val, "&nbsp;", true) == 0)
                {
                    SqlEntry nbspEntry = new SqlEntry();
                    nbspEntry.FieldName = fld;
                    nbspEntry.Value = "";
                    nbspEntry.DataType = sqlType;
                    sqlFldsAndVals.Add(nbspEntry);
                    return;
                }

                if (maxLength != -1 && (sqlType == SqlType.SqlNVarChar &&
                    val.Length > maxLength))
                {
                    val = val.Substring(0, maxLength);
                }

                SqlEntry fv = new SqlEntry();
                fv.FieldName = fld;
                fv.Value = val.Replace("'", "''");
                fv.DataType = sqlType;
                sqlFldsAndVals.Add(fv);
            }
            catch (Exception )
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
                if (string.IsNullOrEmpty(val) && skipEmptyVal)
                {
                    return;
                }

                SqlEntry fvo = new SqlEntry();
                fvo.FieldName = fld;
                fvo.Value = val.Replace("'", "''");
                fvo.Operator = sqlOperator;
                fvo.DataType = sqlType;
                fvo.ComparisonOperator = comparisonOperator;
                sqlWhereVals.Add(fvo);
            }
            catch (Exception )
            {
                throw;
            }
        }


        #region "SQL Clause Construction Methods"


        /// <summary>
        /// Method GetInsertSql.
        /// This is one of the workhorse methods for the ZallaTra layer.
        /// The ZallaTra knows the object information it
        /// needs and builds an SQL INSERT statement using this supporting
        /// data access class.
        /// </summary>
        /// <param name="table">Name of table</param>
        /// <returns>SQL INSERT statement</returns>
        public string GetInsertSql(string table)
        {
            StringBuilder bs = null;
            int i=0;
            SqlEntry fv;
            bool bTest;

            int numRows = sqlFldsAndVals.Count;

            bs = new StringBuilder();
            bs.Append("INSERT INTO ");
            bs.Append(table);
            bs.Append(" (");

            for (i = 0; i < numRows; ++i)
            {
                fv = (SqlEntry)sqlFldsAndVals[i];
                bs.Append(fv.FieldName);
                bTest = (i != (numRows - 1));
                //You shouldn't use the ternary operator and a single line, because
                //inclusion of the Append method, when both the format operator and
                //the test clause will subject you to a method overload ambiguity.
                if (bTest)
                {
                    bs.Append(",");
                }

            }
            bs.Append(") VALUES (");

            for (i = 0; i < numRows; ++i)
            {
                fv = (SqlEntry)sqlFldsAndVals[i];
                bool bUseParameter = _sqlSyntax == ZallaTraFactory.SqlSyntax.Sql &&
                    fv.DataType == SqlType.SqlNVarChar;
                if (bUseParameter == true)
                {
                    bs.AppendFormat("N'{0}'", fv.Value);
                }
                else if (fv.DataType == SqlType.SqlNull)
                {
                    bs.Append("NULL" + fv.Value);
                }
                else
                {
                    bs.AppendFormat("'{0}'", fv.Value);
                }
                //You shouldn't use the ternary operator and a single line, because
                //inclusion of the Append method, when both the format operator and
                //the test clause will subject you to a method overload ambiguity.
                bTest = (i != (numRows - 1));
                if (bTest)
                {
                    bs.Append(",");
                }
            }
            bs.Append(")");

            return bs.ToString();
        }


        /// <summary>
        /// Method GetUpdateSql.
        /// This is one of the workhorse methods for the ZallaTra layer.
        /// The ZallaTra knows the object information it needs and builds an SQL UPDATE statement using
        /// this supporting data access class.
        /// </summary>
        /// <param name="table">Name of table</param>
        /// <returns>SQL UPDATE statement</returns>
        public string GetUpdateSql(string table)
        {
            StringBuilder bs = null;
            int i=0;
            SqlEntry fv;
            bool bTest;
            bool bUseParameter;

            int numRows = sqlFldsAndVals.Count;

            bs = new StringBuilder();
            bs.Append("UPDATE [");
            bs.Append(table);
            bs.Append("] SET ");

            for (i = 0; i < numRows; ++i)
            {
                fv = (SqlEntry)sqlFldsAndVals[i];

                bs.Append(fv.FieldName);
                bUseParameter = _sqlSyntax == ZallaTraFactory.SqlSyntax.Sql &&
                    fv.DataType == SqlType.SqlNVarChar;
                if (bUseParameter == true)
                {
                    bs.AppendFormat("=N'{0}'", fv.Value);
                }
                else if (fv.DataType == SqlType.SqlNull)
                {
                    bs.Append("=NULL" + fv.Value);
                }
                else
                {
                    bs.AppendFormat("='{0}'", fv.Value);
                }
                bTest = (i != (numRows - 1));
                if (bTest)
                {
                    bs.Append(',');
                }
            }

            numRows = sqlWhereVals.Count;
            if (numRows > 0)
            {
                bs.Append(" WHERE ");
                for (i = 0; i < numRows; ++i)
                {
                    fv = (SqlEntry)sqlWhereVals[i];
                    bs.Append(fv.FieldName);
                    bs.Append(fv.ComparisonOperator);
                    bUseParameter = _sqlSyntax == ZallaTraFactory.SqlSyntax.Sql &&
                        fv.DataType == SqlType.SqlNVarChar;
                    if (bUseParameter == true)
                    {
                        bs.AppendFormat("N'{0}'", fv.Value);
                    }
                    else
                    {
                        bs.AppendFormat("'{0}'", fv.Value);
                    }
                    if (i != (numRows - 1))
                    {
                        bs.Append(" ");
                        bs.Append(fv.Operator);
                        bs.Append(" ");
                    }
                }
            }

            return bs.ToString();
        }

        /// <summary>
        /// Method GetDeleteSql.
        /// This is one of the workhorse methods for the ZallaTra layer.
        /// The ZallaTra knows the object information it
        /// needs and builds an SQL DELETE statement using this supporting
        /// data access class.
        /// </summary>
        /// <param name="table">Name of table</param>
        /// <returns>SQL DELETE statement</returns>
        public string GetDeleteSql(string table)
        {
            StringBuilder bs = null;
            int i=0;
            SqlEntry fv;
            bool bTest;

            int numRows = sqlWhereVals.Count;
            bs = new StringBuilder();
            bs.Append("DELETE FROM [");
            bs.Append(table);
            bs.Append("]");
            if (numRows > 0)
            {
                bs.Append(" WHERE ");
            }

            for (i = 0; i < numRows; ++i)
            {
                fv = (SqlEntry)sqlWhereVals[i];
                bs.Append(fv.FieldName);
                bs.Append(fv.ComparisonOperator);
                bTest = _sqlSyntax == ZallaTraFactory.SqlSyntax.Sql &&
                    fv.DataType == SqlType.SqlNVarChar;
                if (bTest == true)
                {
                    bs.AppendFormat("N'{0}'", fv.Value);
                }
                else
                {
                    bs.AppendFormat("'{0}'", fv.Value);
                }
                bTest = (i != (numRows - 1));
                if (bTest)
                {
                    bs.Append(" ");
                    bs.Append(fv.Operator);
                    bs.Append(" ");
                }
            }

            return bs.ToString();
        }

        /// <summary>
        /// Method GetWhere.
        /// This is one of the workhorse methods for the ZallaTra layer.
        /// The ZallaTra knows the object information it
        /// needs and builds an SQL WHERE clause using this supporting
        /// data access class.
        /// </summary>
        /// <returns>SQL WHERE clause without the WHERE keyword</returns>
        public string GetWhereClause()
        {
            StringBuilder bs = null;
            int i=0;
            SqlEntry fv;
            bool bTest;
            bool bUseParameter;

            int numRows = sqlWhereVals.Count;

            bs = new StringBuilder();
            for (i = 0; i < numRows; ++i)
            {
                fv = (SqlEntry)sqlWhereVals[i];
                bs.Append(fv.FieldName);
                bs.Append(fv.ComparisonOperator);
                bUseParameter = _sqlSyntax == ZallaTraFactory.SqlSyntax.Sql &&
                    fv.DataType == SqlType.SqlNVarChar;
                if (bUseParameter == true)
                {
                    bs.AppendFormat("N'{0}'", fv.Value);
                }
                else
                {
                    bs.AppendFormat("'{0}'", fv.Value);
                }
                bTest = (i != (numRows - 1));
                if (bTest)
                {
                    bs.Append(" ");
                    bs.Append(fv.Operator);
                    bs.Append(" ");
                }
            }

            return bs.ToString();
        }
        #endregion
    }
}
