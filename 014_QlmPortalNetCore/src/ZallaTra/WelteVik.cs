/*
 * Collects field/value entries and condition entries, then renders them as SQL insert, update or
 * delete text, or as a bare condition clause. AddEntry fills the value list and AddWhereEntry
 * fills the condition list, and both double single quotes before storing a value. The Get methods
 * read both lists without clearing them, so entries build up on one instance across calls. The
 * syntax passed to the constructor decides whether string values get an N prefix, which happens
 * only for SqlClient.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace ZallaTra
{
	public class WelteVik
	{
		public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
		{
			m_SqlSyntax = sqlSyntax;
		}

		public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
		{
			AddEntry(fld, val, sqlType, skipEmptyValue, -1);
		}

		/// <summary>
		/// Drops null values, drops values equal to a non-empty DoNotSet, and drops empty values
		/// when skipEmptyValue is set. Any exception is caught and the entry is simply not added.
		/// </summary>
		public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
		{
			try
			{
				if (val == null)
					return;
				//skip empty value if skipEmptyValue='true'
				if (!string.IsNullOrEmpty(m_DoNotSet))
					if (val == this.m_DoNotSet)
						return;
				if (skipEmptyValue)
					if (val.Length == 0)
						return;

				// The match ignores case, so "null" also counts; such values are stored unescaped
				// and never truncated.
				if (String.Compare(val, "NULL", true) == 0)
				{
					SqlEntry loc_Fld = new SqlEntry();
					loc_Fld.FieldName = fld;
					loc_Fld.Value = val;
					loc_Fld.DataType = sqlType;
					this.m_FldValNames.Add(loc_Fld);
					return;
				}

				// A maxLength of -1 turns truncation off. Truncation runs before quote doubling,
				// so "O'Neil" with maxLength 3 becomes "O'N" and then "O''N", and the stored text
				// can exceed maxLength.
				if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength)
				{
					val = val.Substring(0, maxLength);
				}

				SqlEntry fld_ValueName = new SqlEntry();
				fld_ValueName.FieldName = fld;
				fld_ValueName.Value = val.Replace("'", "''");
				fld_ValueName.DataType = sqlType;
				m_FldValNames.Add (fld_ValueName);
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

		/// <summary>
		/// When skipEmptyVal is false, an empty string is kept as a condition with an empty value.
		/// </summary>
		public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
		{
			try
			{
				if ((string.IsNullOrEmpty(val)) && skipEmptyVal)
					return;

				SqlEntry whereFldVal = new SqlEntry();
				whereFldVal.FieldName = fld;
				whereFldVal.Value = val.Replace("'", "''");
				whereFldVal.DataType = sqlType;
				// Operator joins this condition to the next one, while ComparisonOperator sits
				// between the field and the value.
				whereFldVal.Operator = sqlOperator;
				whereFldVal.ComparisonOperator = comparisonOperator;
				m_WhereFldValNames.Add (whereFldVal);
			}
			catch 
			{
				throw;
			}
		}

		/// <summary>
		/// Field names come out in list order, followed by the values in the same order. For
		/// example, (Name,"Bob",SqlNVarChar) and (Age,"5",SqlInt) under SqlClient give "insert into
		/// T (Name, Age) values (N'Bob', '5');".
		/// </summary>
		public string GetInsertSql(string table)
		{
			int i,j;
			j = m_FldValNames.Count;
			StringBuilder sb = new StringBuilder ();
			
			sb.Append ("insert into " + table + " (");
			for (i=0; i<j; i++)
			{
				SqlEntry loc_InsertRow = (SqlEntry) m_FldValNames[i];
				sb.Append(loc_InsertRow.FieldName);
				if ((i)!= (j-1)) sb.Append(", ");
			}
			sb.Append (") values (");
			for (i=0; i<j; i++)
			{
				SqlEntry loc_InsertRow = (SqlEntry) m_FldValNames[i];

				// A "NULL" value in any case is written bare, whatever its type.
				if (String.Compare(loc_InsertRow.Value, "NULL", true) == 0)
				{
					sb.Append("NULL");
				}
				else if (loc_InsertRow.DataType == WelteVik.SqlType.SqlNVarChar)
				{
					if (m_SqlSyntax == ZallaTraFactory.SqlSyntax.SqlClient)
					{
						sb.Append ("N'" + loc_InsertRow.Value + "'");
					}
					else
					{
						sb.Append("'" + loc_InsertRow.Value + "'");
					}
				}
				else
				{
					sb.Append("'" + loc_InsertRow.Value + "'");
				}

				if ((i)!= (j-1)) sb.Append(", ");
			}
			sb.Append (");");

			return sb.ToString ();
		}
	
		/// <summary>
		/// Unlike GetInsertSql, a bare NULL appears only for SqlInt entries. A "NULL" value in an
		/// nvarchar field under SqlClient becomes N'NULL', and in other types it becomes 'NULL'.
		/// </summary>
		public string GetUpdateSql (string table)
		{
			int i,j,k,l;
			j = m_FldValNames.Count;
			StringBuilder sb = new StringBuilder ();

			sb.Append("update " + table + " set ");
			for (i=0; i<j; i++)
			{
				SqlEntry loc_UpdateFldPair = (SqlEntry)m_FldValNames[i];

				if (loc_UpdateFldPair.DataType == SqlType.SqlNVarChar && m_SqlSyntax == ZallaTraFactory.SqlSyntax.SqlClient)
				{
					sb.Append (loc_UpdateFldPair.FieldName + " = N'" + loc_UpdateFldPair.Value + "'"); 
				}
				else if (loc_UpdateFldPair.DataType == SqlType.SqlInt && IsNumberOrNull(loc_UpdateFldPair.Value))
				{
					sb.Append (loc_UpdateFldPair.FieldName + " = " + loc_UpdateFldPair.Value); 
				}
				else
				{
					sb.Append (loc_UpdateFldPair.FieldName + " = '" + loc_UpdateFldPair.Value + "'"); 
				}
				if ((i)!= (j-1)) sb.Append(", ");
			}

			k = this.m_WhereFldValNames.Count;
			if (k > 0)
			{
				sb.Append (" where ");
			}

			for (l=0; l<k; l++)
			{
				SqlEntry loc_WhereFldPair = (SqlEntry) this.m_WhereFldValNames[l];

				if (loc_WhereFldPair.DataType == SqlType.SqlNVarChar)	
				{
					if (m_SqlSyntax == ZallaTraFactory.SqlSyntax.SqlClient)
						sb.Append (loc_WhereFldPair.FieldName + " " + loc_WhereFldPair.ComparisonOperator + " N'" + loc_WhereFldPair.Value + "'");
					else
						sb.Append (loc_WhereFldPair.FieldName + " " + loc_WhereFldPair.ComparisonOperator + " '" + loc_WhereFldPair.Value + "'");
				}
				else
				{
					sb.Append (loc_WhereFldPair.FieldName + " " + loc_WhereFldPair.ComparisonOperator + " '" + loc_WhereFldPair.Value + "'");
				}

				// The joining operator comes from the current entry, so the last entry's Operator
				// is never written. For example, (A,"1",AND) and (B,"2",OR) give "A = '1' AND B =
				// '2'".
				if (l != (k-1))
				{
					sb.Append (" "); 
					sb.Append (loc_WhereFldPair.Operator);
					sb.Append (" ");
				}
			}

			return sb.ToString ();
		}

		public string GetDeleteSql(string table)
		{
			int i,j;
			j = m_WhereFldValNames.Count;
			StringBuilder sb = new StringBuilder ();

			sb.Append ("delete from " + table + " ");
			// With no conditions, no where clause is added, so the statement has no row filter.
			if (j > 0)
			{
				sb.Append (" where ");
			}
			
			for (i=0; i<j; i++)
			{
				SqlEntry loc_UpdateFldPair = (SqlEntry)m_WhereFldValNames[i];

				if (loc_UpdateFldPair.DataType == SqlType.SqlNVarChar)
				{
					if (m_SqlSyntax == ZallaTraFactory.SqlSyntax.SqlClient)
						sb.Append (loc_UpdateFldPair.FieldName + " " + loc_UpdateFldPair.ComparisonOperator + " N'" + loc_UpdateFldPair.Value + "'"); 
					else
						sb.Append (loc_UpdateFldPair.FieldName + " " + loc_UpdateFldPair.ComparisonOperator + " '" + loc_UpdateFldPair.Value + "'"); 
				}
				else
				{
					sb.Append (loc_UpdateFldPair.FieldName + " " + loc_UpdateFldPair.ComparisonOperator + " '" + loc_UpdateFldPair.Value + "'"); 
				}

				if ((i)!= (j-1))
				{
					sb.Append(" ");
					sb.Append(loc_UpdateFldPair.Operator);
					sb.Append (" "); 
				}
			}

			return sb.ToString ();
		}

		/// <summary>
		/// Returns only the conditions, with no "where" keyword and no spaces around the comparison
		/// operator. For example, it gives "Id='5' AND Name=N'x'" under SqlClient.
		/// </summary>
		public string GetWhereClause()
		{
			int i,j;
			j = m_WhereFldValNames.Count;
			StringBuilder sb = new StringBuilder ();
			
			for (i=0; i<j; i++)
			{
				SqlEntry loc_WhereFldPair = (SqlEntry) m_WhereFldValNames[i];

				sb.Append (loc_WhereFldPair.FieldName);
				sb.Append (loc_WhereFldPair.ComparisonOperator);
				if (loc_WhereFldPair.DataType == SqlType.SqlNVarChar)
				{
					if (m_SqlSyntax == ZallaTraFactory.SqlSyntax.SqlClient)
						sb.Append ("N'" + loc_WhereFldPair.Value + "'");
					else
						sb.Append ("'" + loc_WhereFldPair.Value + "'");
				}
				else
				{
					sb.Append ("'" + loc_WhereFldPair.Value + "'");
				}

				if (i != (j-1))
				{
					sb.Append (" ");
					sb.Append (loc_WhereFldPair.Operator);
					sb.Append (" "); 
				}
			}
			return sb.ToString ();
		}

		private static bool IsNumberOrNull(string value)
		{
			// Uses invariant culture, so only "." is accepted as the decimal point.
			if (String.Compare(value, "NULL", true) == 0)
				return true;
			decimal number;
			return decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number);
		}
		
		class SqlEntry
		{
			public string FieldName;
			public string Value;
			public string Operator;
			public SqlType DataType;
			/// <summary>
			/// Every AddWhereEntry call replaces this default.
			/// </summary>
			public string ComparisonOperator = "AND";

			public SqlEntry()
			{
			}
		}

		public enum SqlType
		{
			SqlInt = 0,
			SqlNVarChar = 1,
			SqlBit = 2,
			SqlDate = 3,
			SqlNull = 4
		}

		private ZallaTraFactory.SqlSyntax m_SqlSyntax;
		/// <summary>
		/// When the value is empty, AddEntry skips the DoNotSet comparison entirely.
		/// </summary>
		private string m_DoNotSet = string.Empty;
		public string DoNotSet
		{
			get { return m_DoNotSet;}
			set { m_DoNotSet = value; }
		}

		/// <summary>
		/// The capacity is only an initial size, and both lists grow as entries are added.
		/// </summary>
		private ArrayList m_FldValNames = new ArrayList (141);
		private ArrayList m_WhereFldValNames = new ArrayList (141);

	}
}
