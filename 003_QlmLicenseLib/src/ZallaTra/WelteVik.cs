/*
 * Collects column values and condition entries, then builds INSERT, UPDATE or DELETE statements,
 * or bare condition text, from them by string concatenation. Callers add values with AddEntry and
 * conditions with AddWhereEntry, then call a Get method. Both lists live as long as the instance
 * and nothing here clears them, so every statement reflects all entries added so far. The syntax
 * given to the constructor decides whether NVarChar values get the SQL Server N prefix.
 */
using System;
using System.Text;
using System.Collections;

namespace ZallaTra
{
	public class WelteVik
	{
		/// <summary>
		/// Only SqlNVarChar and SqlNull change the emitted text; SqlInt, SqlBit and SqlDate values
		/// are written in single quotes like plain strings.
		/// </summary>
		public enum SqlType
		{
			SqlInt = 0, 
			SqlNVarChar,
			SqlBit,
			SqlDate,
			SqlNull
		};

		#region Private Members
		private ZallaTraFactory.SqlSyntax syntax = ZallaTraFactory.SqlSyntax.Sql;
		/// <summary>
		/// When non-empty, AddEntry drops any value equal to this text, compared case-sensitively
		/// with Equals.
		/// </summary>
		private	string doNotSet = String.Empty;
		/// <summary>
		/// entries feeds the column lists of INSERT and UPDATE; whereEntries feeds the conditions
		/// of UPDATE, DELETE and GetWhereClause.
		/// </summary>
		private ArrayList entries = new ArrayList (10);
		private ArrayList whereEntries = new ArrayList (10);
		#endregion

		#region Internal Class - SqlFieldEntry
		/// <summary>
		/// Operator is only used for conditions and joins an entry to the one after it;
		/// ComparisonOperator defaults to "=".
		/// </summary>
		internal class SqlFieldEntry
		{
			public string ColumnName = null;
			public string Value = null;
			public string Operator = null;
			public SqlType Type;
			public string ComparisonOperator = "=";
		}
		#endregion

		#region Constructor
		public WelteVik (ZallaTraFactory.SqlSyntax sqlSyntax)
		{
			syntax = sqlSyntax;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// A maxLength of -1 turns truncation off.
		/// </summary>
		public void AddEntry (string fld, string val, SqlType sqlType, bool skipEmptyValue)
		{
			AddEntry (fld, val, sqlType, skipEmptyValue, -1);
		}

		public void AddEntry (string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
		{
			// Any exception is caught and discarded, so a failed add leaves the list unchanged and
			// the caller gets no signal.
			try
			{
				if (val == null) return;
				if (!String.IsNullOrEmpty (doNotSet) && val.Equals (doNotSet)) return;
				if (skipEmptyValue && val.Length <= 0) return;

				SqlFieldEntry dataItem;
				// "NULL" in any letter case is stored as given, without truncation or quote
				// escaping and with the caller's type; GetInsertSql writes it as a bare NULL.
				if (String.Compare (val, "NULL", true) == 0)
				{
					dataItem = new SqlFieldEntry ();
					dataItem.ColumnName = fld;
					dataItem.Value = val;
					dataItem.Type = sqlType;

					entries.Add (dataItem);
					return;
				}

				// Truncation runs before escaping, so the stored text can exceed maxLength. For
				// example, maxLength 3 and "a'bc" give "a'b", which is stored as "a''b" (4 chars).
				if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength) val = val.Substring (0, maxLength);
					
				dataItem = new SqlFieldEntry ();
				dataItem.ColumnName = fld;
				dataItem.Value = val.Replace ("'", "''");	// Escape single quotes
				dataItem.Type = sqlType;

				entries.Add (dataItem);
			}
			catch (Exception)
			{
				// Do nothing
			}
		}

		public void AddWhereEntry (string fld, string val, string sqlOperator, SqlType sqlType, string comparisonOperator)
		{
			AddWhereEntry (fld, val, sqlOperator, sqlType, true, comparisonOperator);
		}

		public void AddWhereEntry (string fld, string val, string sqlOperator, SqlType sqlType)
		{
			// Compare with "="
			AddWhereEntry (fld, val, sqlOperator, sqlType, true, "=");
		}

		public void AddWhereEntry (string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
		{
			try
			{
				// An empty or null value is only kept when skipEmptyVal is false. A null value
				// then throws NullReferenceException at Replace, and the catch rethrows it to the
				// caller.
				if (String.IsNullOrEmpty (val) && skipEmptyVal) return;
	
				SqlFieldEntry dataItem;
				dataItem = new SqlFieldEntry ();
				dataItem.ColumnName = fld;
				dataItem.Value = val.Replace ("'", "''");		// Escape single quotes
				dataItem.Operator = sqlOperator;
				dataItem.Type = sqlType;
				dataItem.ComparisonOperator = comparisonOperator;

				whereEntries.Add (dataItem);
			}
			catch(Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Example with Sql syntax, Name "O''Brien" as NVarChar and Age "5" as SqlInt: INSERT INTO
		/// T(Name, Age) VALUES ( N'O''Brien', '5'). With no entries the result is "INSERT INTO T()
		/// VALUES ()".
		/// </summary>
		public string GetInsertSql (string table)
		{
			int numInsertItems, index;
			string returnStatement;
			SqlFieldEntry dataItem;
			StringBuilder builder = new StringBuilder ();

			builder.Append ("INSERT INTO " + table + "(");

			// Add column names
			numInsertItems = entries.Count;
			for (index = 0; index < numInsertItems; index++)
			{
				if (index > 0) builder.Append (", ");
				dataItem = (SqlFieldEntry) entries[index];
				builder.Append (dataItem.ColumnName);
			}

			builder.Append (") VALUES (");

			// Add values
			for (index = 0; index < numInsertItems; index++)
			{
				if (index > 0) builder.Append (", ");

				dataItem = (SqlFieldEntry) entries[index];
				bool isSqlServer = syntax == ZallaTraFactory.SqlSyntax.Sql;
				if (dataItem.Type == SqlType.SqlNull || String.Compare (dataItem.Value, "NULL", true) == 0)
				{
					builder.Append ("NULL");
				}
				else if (dataItem.Type == SqlType.SqlNVarChar && isSqlServer)
				{
					builder.Append (" N'" + dataItem.Value + "'");
				}
				else
				{
					builder.Append ("'" + dataItem.Value + "'");
				}
			}

			builder.Append (")");
			returnStatement = builder.ToString ();
			return returnStatement;
		}

		public string GetUpdateSql (string table)
		{
			int numUpdateItems, index;
			string returnStatement;
			SqlFieldEntry dataItem;
			StringBuilder builder = new StringBuilder ();

			builder.Append ("UPDATE " + table + " SET ");

			// Add column names to update
			numUpdateItems = entries.Count;

			for (index = 0; index < numUpdateItems; index++)
			{
				if (index > 0) builder.Append (", ");

				dataItem = (SqlFieldEntry) entries[index];
				bool isSqlServer = syntax == ZallaTraFactory.SqlSyntax.Sql;
				// NVarChar is tested first and the value text is not checked here, so an NVarChar
				// entry holding "NULL" becomes Col = N'NULL' under Sql syntax, while GetInsertSql
				// writes NULL for it.
				if (dataItem.Type == SqlType.SqlNVarChar && isSqlServer)
				{
					builder.Append (dataItem.ColumnName + " = N'" + dataItem.Value + "'");
				}
				else if (dataItem.Type != SqlType.SqlNull)
				{
					builder.Append (dataItem.ColumnName + " = '" + dataItem.Value + "'");	
				}
				else
				{
					builder.Append (dataItem.ColumnName + " = NULL");
				}
			}
			
			// Add where clause
			numUpdateItems = whereEntries.Count;
			// With no conditions the statement ends after the SET list and carries no WHERE.
			if (numUpdateItems > 0)
			{
				builder.Append (" WHERE ");
			}

			for (index = 0; index < numUpdateItems; index++)
			{
				dataItem = (SqlFieldEntry) whereEntries[index];
				bool isSqlServer = syntax == ZallaTraFactory.SqlSyntax.Sql;
				if (dataItem.Type == SqlType.SqlNVarChar && isSqlServer)					
				{
					builder.Append (dataItem.ColumnName + " " + dataItem.ComparisonOperator + " N'" + dataItem.Value + "'");
				}
				else
				{
					builder.Append (dataItem.ColumnName + " " + dataItem.ComparisonOperator + " '" + dataItem.Value + "'");	
				}

				// Each entry's Operator joins it to the next one, and the last entry's Operator is
				// never written. For example, (A,'1',AND) and (B,'2',OR) give A = '1' AND B = '2'.
				if (index != numUpdateItems - 1)
				{
					builder.Append (" " + dataItem.Operator + " ");
				}
			}

			returnStatement = builder.ToString ();
			return returnStatement;
		}

		public string GetDeleteSql (string table)
		{
			int numDeleteItems, index;
			string returnStatement;
			SqlFieldEntry dataItem;
			StringBuilder builder = new StringBuilder ();

			// With no conditions the result is "DELETE FROM T " with a trailing space and no
			// WHERE.
			builder.Append ("DELETE FROM " + table + " ");
			numDeleteItems = whereEntries.Count;
			if (numDeleteItems > 0)
			{
				builder.Append ("WHERE ");
			}

			for (index = 0; index < numDeleteItems; index++)
			{
				dataItem = (SqlFieldEntry) whereEntries[index];
				bool isSqlServer = syntax == ZallaTraFactory.SqlSyntax.Sql;
				if (dataItem.Type == SqlType.SqlNVarChar && isSqlServer)
				{
					builder.Append (dataItem.ColumnName + " " + dataItem.ComparisonOperator + " N'" + dataItem.Value + "'");
				}
				else
				{
					builder.Append (dataItem.ColumnName + " " + dataItem.ComparisonOperator + " '" + dataItem.Value + "'");
				}

				if (index != numDeleteItems - 1)
				{
					builder.Append (" " + dataItem.Operator + " ");
				}
			}

			returnStatement = builder.ToString ();
			return returnStatement;
		}

		/// <summary>
		/// Returns conditions without the WHERE keyword and without spaces around the comparison.
		/// For example, Id "7" as SqlInt gives Id='7', and NVarChar Name "x" under Sql syntax gives
		/// Name= N'x'.
		/// </summary>
		public string GetWhereClause ()
		{
			int numWhereItems, index;
			string returnStatement;
			SqlFieldEntry dataItem;
			StringBuilder builder = new StringBuilder ();

			numWhereItems = whereEntries.Count;

			for (index = 0; index < numWhereItems; index++)
			{
				dataItem = (SqlFieldEntry) whereEntries[index];
				builder.Append (dataItem.ColumnName);
				builder.Append (dataItem.ComparisonOperator);
				bool isSqlServer = syntax == ZallaTraFactory.SqlSyntax.Sql;
				if (dataItem.Type == SqlType.SqlNVarChar && isSqlServer)
				{
					builder.Append (" N'" + dataItem.Value + "'");
				}
				else
				{
					builder.Append ("'" + dataItem.Value + "'");
				}

				if (index != numWhereItems - 1)
				{
					builder.Append (" " + dataItem.Operator + " ");
				}
			}

			returnStatement = builder.ToString ();
			return returnStatement;
		}
		#endregion

		/// <summary>
		/// Only read while AddEntry runs, so changing it later does not remove entries already
		/// added.
		/// </summary>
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
	}
}
