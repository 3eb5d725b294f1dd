/*
 * Builds INSERT, UPDATE, DELETE and WHERE text from field and value pairs collected beforehand.
 * AddEntry fills values, the assignments read by GetInsertSql and GetUpdateSql. AddWhereEntry
 * fills updates, the conditions read by GetUpdateSql, GetDeleteSql and GetWhereClause. Both lists
 * keep add order and nothing in the class clears them, so entries from earlier calls remain in
 * later statements. Single quotes are doubled when a value is added, every value except a SqlNull
 * assignment is written as a quoted literal, and with TSQL syntax SqlNVarChar literals get an N
 * prefix.
 */
using System;
using System.Text;
using System.Collections;

namespace Dal
{
	public class WelteVik
	{
		/// <summary>
		/// Holds one assignment or one condition; LogicalOperator and ComparisonOperator are used
		/// only for where entries.
		/// </summary>
		private class StatementEntry
		{
			public string FieldName;
			public string Value;
			public string LogicalOperator;
			public SqlType ValueKind;
            public string ComparisonOperator = "=";
		}

		/// <summary>
		/// values holds the assignments from AddEntry; updates holds the where conditions from
		/// AddWhereEntry.
		/// </summary>
		private ArrayList values = new ArrayList(10);
		private ArrayList updates = new ArrayList(10);
		/// <summary>
		/// When this is non-empty, AddEntry drops any value equal to it, so callers can pass it to
		/// leave a field out.
		/// </summary>
		private string doNotSet =string.Empty;
        public string DoNotSet
        {
            get
            {
                return doNotSet;
            }
            set
            {
                doNotSet = value;
            }
        }
        public enum SqlType
        {
            SqlInt = 0,
            SqlNVarChar,
            SqlBit,
            SqlDate,
            SqlNull
        }
        /// <summary>
        /// Only TSQL changes the output, by adding N before SqlNVarChar literals.
        /// </summary>
        ZallaTraFactory.SqlSyntax syntax;

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            syntax = sqlSyntax;
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
        {
            AddEntry(fld, val, sqlType, skipEmptyValue, -1);
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
		{
			try
			{
				// A null value, a value equal to DoNotSet, or an empty value with skipEmptyValue
				// adds nothing.
				if(val == null)
					return;
			
				if (!string.IsNullOrEmpty(doNotSet) && val == DoNotSet)
					return;

				if(skipEmptyValue && val.Length == 0)
					return;

				// A value equal to NULL in any letter case is stored unescaped with the caller's
				// type. It is written as a bare NULL only when sqlType is SqlNull; otherwise it
				// comes out as the quoted text 'NULL'.
				if( string.Compare(val, "NULL", true) == 0)
				{
					StatementEntry entry = new StatementEntry();
					entry.FieldName = fld;
					entry.Value = val;
					entry.ValueKind = sqlType;

					this.values.Add(entry);
				}
				else
				{
                    // Truncation runs before quotes are doubled, so a doubled pair is never split;
                    // e.g. maxLength 5 turns abcdefg into abcde. A maxLength of -1 or a type other
                    // than SqlNVarChar keeps the full length.
                    if (maxLength != -1 && sqlType == SqlType.SqlNVarChar)
                    {
                        if (val.Length > maxLength)
                        {
                            val = val.Substring(0, maxLength);
                        }
                    }
                    StatementEntry entry = new StatementEntry();
					entry.FieldName = fld;
					entry.Value = val.Replace("'", "''");
					entry.ValueKind = sqlType;

					this.values.Add(entry);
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
				// With skipEmptyVal, a null or empty value adds nothing; otherwise a null is
				// stored as an empty string. The two shorter overloads pass skipEmptyVal as true.
				if(string.IsNullOrEmpty(val) & skipEmptyVal)
					return;

				StatementEntry entry = new StatementEntry();
				entry.FieldName = fld;
				entry.Value = (val ?? string.Empty).Replace("'", "''");
				// LogicalOperator joins this entry to the next one, so the last entry's operator
				// is never written.
				entry.LogicalOperator = sqlOperator;
				entry.ValueKind = sqlType;
                entry.ComparisonOperator = comparisonOperator;

				this.updates.Add(entry);
			}
			catch
			{
			}
		}

		public string GetInsertSql(string table)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("INSERT INTO " + table + " ( ");

			// The column list and the value list both walk values in the same order, so the nth
			// name lines up with the nth literal. Example: Name Bob (SqlNVarChar, TSQL) and Age 3
			// (SqlInt) give INSERT INTO t ( Name, Age) VALUES (N'Bob', '3').
			int n = values.Count;
			for(int i = 0; i < n; i++)
			{
				StatementEntry entry = (StatementEntry) values[i];
				sb.Append(entry.FieldName);
				if(i != n-1)
				{
					sb.Append(", ");
				}
			}

			sb.Append(") VALUES (");

			for(int i = 0; i < n; i++)
			{
				StatementEntry entry = (StatementEntry) values[i];

                if (entry.ValueKind == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.TSQL)
                {
                    sb.Append("N'" + entry.Value + "'");
                }
                else if (entry.ValueKind == SqlType.SqlNull)
                {
                    sb.Append(entry.Value);
                }
                else
                {
                    sb.Append("'" + entry.Value + "'");
                }

                if (i != n - 1)
				{
					sb.Append(", ");
				}
			}

			sb.Append(")");
			return sb.ToString();
		}
        public string GetUpdateSql(string table)
        {
            StringBuilder sb = new StringBuilder();
            // The table name is bracketed here and in GetDeleteSql, but not in GetInsertSql.
            sb.Append("Update [" + table + "] Set ");

            int n = values.Count;
            for (int i = 0; i < n; i++)
            {
                StatementEntry entry = (StatementEntry)values[i];
                sb.Append(entry.FieldName);

                if (entry.ValueKind == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.TSQL)
                {
                    sb.Append("=N'" + entry.Value + "'");
                }
                else if (entry.ValueKind == SqlType.SqlNull)
                {
                    sb.Append("=" + entry.Value + "");
                }
                else
                {
                    sb.Append("='" + entry.Value + "'");
                }
                if (i != n - 1)
                {
                    sb.Append(", ");
                }
            }

            n = updates.Count;
            // With no where entries, no where clause is written and the statement covers every row
            // of the table.
            if (n > 0)
                sb.Append(" where ");

            for (int i = 0; i < n; i++)
            {
                StatementEntry entry = (StatementEntry)updates[i];

                sb.Append(entry.FieldName);
                sb.Append(entry.ComparisonOperator);

                // Where values are always quoted, SqlNull included, unlike the SET list.
                if (entry.ValueKind == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.TSQL)
                {
                    sb.Append("N'" + entry.Value + "'");
                }
                else
                {
                    sb.Append("'" + entry.Value + "'");
                }

                // Example: entries A=1 with and and B=2 with or give A='1' and B='2'.
                if (i != n - 1)
                {
                    sb.Append(" ");
                    sb.Append(entry.LogicalOperator);
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }
        public string GetDeleteSql(string table)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Delete from [" + table + "]  ");

            int n = updates.Count;
            // As in GetUpdateSql, with no where entries the delete covers every row.
            if (n > 0)
                sb.Append(" where ");

            for (int i = 0; i < n; i++)
            {
                StatementEntry entry = (StatementEntry)updates[i];

                sb.Append(entry.FieldName);
                sb.Append(entry.ComparisonOperator);

                if (entry.ValueKind == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.TSQL)
                {
                    sb.Append("N'" + entry.Value + "'");
                }
                else
                {
                    sb.Append("'" + entry.Value + "'");
                }

                if (i != n - 1)
                {
                    sb.Append(" ");
                    sb.Append(entry.LogicalOperator);
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gives the same condition text as GetUpdateSql and GetDeleteSql, but without the where
        /// keyword; the result is empty when there are no conditions.
        /// </summary>
        public string GetWhereClause()
        {
            StringBuilder sb = new StringBuilder();

            int n = updates.Count;

            for (int i = 0; i < n; i++)
            {
                StatementEntry entry = (StatementEntry)updates[i];

                sb.Append(entry.FieldName);
                sb.Append(entry.ComparisonOperator);

                if (entry.ValueKind == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.TSQL)
                {
                    sb.Append("N'" + entry.Value + "'");
                }
                else
                {
                    sb.Append("'" + entry.Value + "'");
                }

                if (i != n - 1)
                {
                    sb.Append(" ");
                    sb.Append(entry.LogicalOperator);
                    sb.Append(" ");
                }
            }
            return sb.ToString();
        }
    }
}
