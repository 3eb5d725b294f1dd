/*
 * Collects column/value pairs through AddEntry and conditions through AddWhereEntry into two
 * lists, then joins them with resource-string fragments into statement text for a table.
 * GetInsertSql and GetUpdateSql read the value list, while GetUpdateSql, GetDeleteSql and
 * GetWhereClause read the condition list. The syntax passed to the constructor decides whether
 * SqlNVarChar values get a separate opening fragment under MsSql. Nothing in the class clears
 * either list, so each build reflects every entry added since construction, and entries must be
 * added before the Get methods are called.
 */
using System;
using System.Text;
using System.Collections;

namespace ZallaTra
{
	public class WelteVik
	{
		/// <summary>
		/// One column or condition; SqlOperator and ComparisonOperator are set only by
		/// AddWhereEntry and read only when building condition text.
		/// </summary>
		internal class SqlEntry
		{
			public string FieldName;

			public string Value;

			public string SqlOperator;

			public SqlType Type;

			public string ComparisonOperator = ResourceStrings.GetMessage(366139);
		}

		public enum SqlType : int
		{
			SqlInt,
			SqlNVarChar,
			SqlBit,
			SqlDate,
			SqlNull
		}

		private ZallaTraFactory.SqlSyntax sqlSyntax;

		/// <summary>
		/// When non-empty, AddEntry drops any value equal to this, so callers can mark fields that
		/// must be left out.
		/// </summary>
		private string doNotSet = string.Empty;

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

		/// <summary>
		/// Column/value pairs, read in insertion order by GetInsertSql and GetUpdateSql.
		/// </summary>
		private ArrayList entries = new ArrayList(10);

		/// <summary>
		/// Conditions, read in insertion order by GetUpdateSql, GetDeleteSql and GetWhereClause.
		/// </summary>
		private ArrayList whereEntries = new ArrayList(10);

		public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
		{
			this.sqlSyntax = sqlSyntax;
		}

		public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
		{
			// A maxLength of -1 turns truncation off.
			AddEntry(fld, val, sqlType, skipEmptyValue, -1);
		}

		public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
		{
			try
			{
				// A null value is never stored, whatever skipEmptyValue says.
				if (val != null)
				{
					if (!string.IsNullOrEmpty(doNotSet) && val == DoNotSet)
					{
						return;
					}
					if (skipEmptyValue && val.Length == 0)
					{
						return;
					}
					SqlEntry value;
					// A value matching this resource string, ignoring case, is stored as given,
					// skipping both the truncation and the replacement below.
					if (string.Compare(val, ResourceStrings.GetMessage(338457), true) == 0)
					{
						value = new SqlEntry
						{
							FieldName = fld,
							Value = val,
							Type = sqlType
						};
					}
					else
					{
						// Only SqlNVarChar values are cut; for example, maxLength 5 turns
						// "abcdefgh" into "abcde". Truncation runs before the replacement, so the
						// length limit is checked on the unreplaced text.
						if (maxLength != -1 && sqlType == WelteVik.SqlType.SqlNVarChar && val.Length > maxLength)
						{
							val = val.Substring(0, maxLength);
						}
						value = new SqlEntry
						{
							FieldName = fld,
							Value = val.Replace(ResourceStrings.GetMessage(338507), ResourceStrings.GetMessage(338527)),
							Type = sqlType
						};
					} // end if
					entries.Add(value);
				} // end if
			}
			catch (Exception)
			{
			} // end try
		}

		public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, string comparisonOperator)
		{
			AddWhereEntry(fld, val, sqlOperator, sqlType, true, comparisonOperator);
		}

		public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType)
		{
			AddWhereEntry(fld, val, sqlOperator, sqlType, true, ResourceStrings.GetMessage(382338));
		}

		public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
		{
			try
			{
				// With skipEmptyVal true, null and empty values are dropped. With false, a null
				// val reaches Replace and the resulting exception is rethrown to the caller.
				if (!(skipEmptyVal && string.IsNullOrEmpty(val)))
				{
					SqlEntry value = new SqlEntry
					{
						FieldName = fld,
						Value = val.Replace(ResourceStrings.GetMessage(380979), ResourceStrings.GetMessage(381019)),
						SqlOperator = sqlOperator,
						Type = sqlType,
						ComparisonOperator = comparisonOperator
					};
					whereEntries.Add(value);
				} // end if
			}
			catch (Exception)
			{
				throw;
			} // end try
		}

		public string GetInsertSql(string table)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(ResourceStrings.GetMessage(381045) + table + ResourceStrings.GetMessage(381075));
			// Both loops use the same count, so the column list and the value list line up
			// position by position.
			int count = entries.Count;

			for (int i = 0; i < count; i++)
			{
				SqlEntry entryDetails = (SqlEntry)entries[i];
				stringBuilder.Append(entryDetails.FieldName);
				if (i != count - 1)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(377642));
				}
			}

			stringBuilder.Append(ResourceStrings.GetMessage(377659));

			for (int i = 0; i < count; i++)
			{
				SqlEntry theEntryDetails = (SqlEntry)entries[i];
				// The MsSql check runs first, so an SqlNVarChar entry never reaches the SqlNull
				// branch. SqlNull values are written bare, with no fragments around them.
				if (sqlSyntax == ZallaTraFactory.SqlSyntax.MsSql && theEntryDetails.Type == SqlType.SqlNVarChar)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(377654) + theEntryDetails.Value + ResourceStrings.GetMessage(377673));
				}
				else if (theEntryDetails.Type == SqlType.SqlNull)
				{
					stringBuilder.Append(theEntryDetails.Value);
				}
				else
				{
					stringBuilder.Append(ResourceStrings.GetMessage(377673) + theEntryDetails.Value + ResourceStrings.GetMessage(377673));
				}
				if (i != count - 1)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(377642));
				}
			}

			stringBuilder.Append(ResourceStrings.GetMessage(380039));
			return stringBuilder.ToString();
		}

		public string GetUpdateSql(string table)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(ResourceStrings.GetMessage(380161) + table + ResourceStrings.GetMessage(390159));
			int count = entries.Count;

			for (int i = 0; i < count; i++)
			{
				SqlEntry entryDetails = (SqlEntry)entries[i];
				stringBuilder.Append(entryDetails.FieldName);
				if (sqlSyntax == ZallaTraFactory.SqlSyntax.MsSql && entryDetails.Type == SqlType.SqlNVarChar)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(390150) + entryDetails.Value + ResourceStrings.GetMessage(390170));
				}
				else if (entryDetails.Type == WelteVik.SqlType.SqlNull)
				{
					// An SqlNull value gets a leading fragment only, with no closing one.
					stringBuilder.Append(ResourceStrings.GetMessage(390208) + entryDetails.Value);
				}
				else
				{
					stringBuilder.Append(ResourceStrings.GetMessage(392217) + entryDetails.Value + ResourceStrings.GetMessage(390170));
				}
				if (i != count - 1)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(391903));
				}
			}

			// count is reused for the condition list. The prefix fragment is written only when at
			// least one condition exists, so an update with none has no filter part.
			count = whereEntries.Count;
			if (count > 0)
			{
				stringBuilder.Append(ResourceStrings.GetMessage(391890));
			}

			for (int j = 0; j < count; j++)
			{
				SqlEntry whereEntry = (SqlEntry)whereEntries[j];
				stringBuilder.Append(whereEntry.FieldName);
				if (sqlSyntax == ZallaTraFactory.SqlSyntax.MsSql && whereEntry.Type == WelteVik.SqlType.SqlNVarChar)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(390150) + whereEntry.Value + ResourceStrings.GetMessage(390170));
				}
				else
				{
					stringBuilder.Append(ResourceStrings.GetMessage(392217) + whereEntry.Value + ResourceStrings.GetMessage(390170));
				}
				// The joining operator comes from the current entry, so entry i's SqlOperator sits
				// between entries i and i+1 and the last entry's operator is never written. For
				// example, A (op X) followed by B (op Y) gives A X B.
				if (j != count - 1)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(391910));
					stringBuilder.Append(whereEntry.SqlOperator);
					stringBuilder.Append(ResourceStrings.GetMessage(391910));
				}
			}
			return stringBuilder.ToString();
		}

		public string GetDeleteSql(string table)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(ResourceStrings.GetMessage(392129) + table + ResourceStrings.GetMessage(386212));
			int count = whereEntries.Count;
			// As in GetUpdateSql, the filter prefix appears only when conditions exist; with none,
			// the text has just the leading fragments and the table name.
			if (count > 0)
			{
				stringBuilder.Append(ResourceStrings.GetMessage(388327));
			}

			for (int i = 0; i < count; i++)
			{
				SqlEntry entryDetails = (SqlEntry)whereEntries[i];
				stringBuilder.Append(entryDetails.FieldName);
				if (sqlSyntax == ZallaTraFactory.SqlSyntax.MsSql && entryDetails.Type == SqlType.SqlNVarChar)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(388351) + entryDetails.Value + ResourceStrings.GetMessage(388410));
				}
				else
				{
					stringBuilder.Append(ResourceStrings.GetMessage(388412) + entryDetails.Value + ResourceStrings.GetMessage(388410));
				}
				if (i != count - 1)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(388472));
					stringBuilder.Append(entryDetails.SqlOperator);
					stringBuilder.Append(ResourceStrings.GetMessage(388472));
				}
			}
			return stringBuilder.ToString();
		}

		public string GetWhereClause()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// With no conditions this returns an empty string, and no leading fragment is written
			// in any case, unlike GetUpdateSql and GetDeleteSql.
			int count = whereEntries.Count;

			for (int i = 0; i < count; i++)
			{
				SqlEntry entryDetails = (SqlEntry)whereEntries[i];
				stringBuilder.Append(entryDetails.FieldName);
				// Only this builder writes each entry's ComparisonOperator; the other builders put
				// fixed resource fragments in its place.
				stringBuilder.Append(entryDetails.ComparisonOperator);
				if (sqlSyntax == ZallaTraFactory.SqlSyntax.MsSql && entryDetails.Type == SqlType.SqlNVarChar)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(388660) + entryDetails.Value + ResourceStrings.GetMessage(366031));
				}
				else
				{
					stringBuilder.Append(ResourceStrings.GetMessage(366031) + entryDetails.Value + ResourceStrings.GetMessage(366031));
				}
				// Same joining rule as GetUpdateSql: the last entry's SqlOperator is never
				// written.
				if (i != count - 1)
				{
					stringBuilder.Append(ResourceStrings.GetMessage(366017));
					stringBuilder.Append(entryDetails.SqlOperator);
					stringBuilder.Append(ResourceStrings.GetMessage(366017));
				}
			}
			return stringBuilder.ToString();
		}
	}
}
