/*
 * Collects column/value pairs and filter conditions, then renders them as SQL text for insert,
 * update, delete or a bare filter clause. Callers fill two lists through AddEntry (values to
 * write) and AddWhereEntry (conditions), then call one or more Get methods. Those methods only
 * read the lists and nothing clears them, so repeated calls give the same text and entries keep
 * accumulating for the object's lifetime. The syntax passed at construction decides whether
 * NVarChar values get their own leading fragment. Every keyword, separator and wrapping fragment
 * comes from ResourceStrings.kol lookups.
 */
using System.Collections;
using System.Text;

namespace ZallaTra
{
    public class WelteVik
    {
        /// <summary>
        /// Pairs from AddEntry, read by GetInsertSql and the SET part of GetUpdateSql; 10 is only
        /// the initial capacity.
        /// </summary>
        private ArrayList entries = new ArrayList(10);

        /// <summary>
        /// Conditions from AddWhereEntry, read by GetUpdateSql, GetDeleteSql and GetWhereClause but
        /// never by GetInsertSql.
        /// </summary>
        private ArrayList whereEntries = new ArrayList(10);

        /// <summary>
        /// Each Get method compares this with SqlSyntax.Sql to choose NVarChar formatting; the
        /// constructor always replaces this initial value.
        /// </summary>
        private ZallaTraFactory.SqlSyntax syntax = ZallaTraFactory.SqlSyntax.Sql;

        private string doNotSetValue = string.Empty;

        /// <summary>
        /// Only AddEntry consults this: it drops a value when StringChecks.lny returns false for
        /// this setting and StringMatcher.mfa returns true for the value against it.
        /// </summary>
        public string DoNotSet
        {
            get
            {
                return doNotSetValue;
            }
            set
            {
                doNotSetValue = value;
            }
        }

        public WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
        {
            syntax = sqlSyntax;
        }

        /// <summary>
        /// Passes maxLength -1, which turns truncation off.
        /// </summary>
        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
        {
            AddEntry(fld, val, sqlType, skipEmptyValue, -1);
        }

        public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
        {
            SqlEntry rawEntry = default(SqlEntry);
            // Any exception in the steps below is caught and discarded, so the entry is not added
            // and the call returns normally.
            try
            {
                // A null value adds nothing, even when skipEmptyValue is false.
                if (val == null)
                {
                    return;
                }
                if (!StringChecks.lny(doNotSetValue) && StringMatcher.mfa(val, doNotSetValue))
                {
                    return;
                }
                if (skipEmptyValue && (StringLengthHelper.kwz(val) == 0))
                {
                    return;
                }
                // A value that StringComparer.mja (third argument true) reports equal to this
                // resource string is stored exactly as given, bypassing truncation and the
                // replacement step below.
                if (StringComparer.mja(val, ResourceStrings.kol(38742), true) == 0)
                {
                    rawEntry = new SqlEntry();
                    rawEntry.fieldName = fld;
                    rawEntry.valueType = sqlType;
                    rawEntry.fieldValue = val;
                    entries.Add(rawEntry);
                    return;
                }
                // Only NVarChar values with a limit are cut; for example maxLength 10 and a
                // 14-character value call StringSlicer.mcm(val, 0, 10), while other types keep
                // their full length.
                if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && StringLengthHelper.kwz(val) > maxLength)
                {
                    val = StringSlicer.mcm(val, 0, maxLength);
                }
                SqlEntry entry = new SqlEntry();
                entry.fieldName = fld;
                entry.valueType = sqlType;
                // Truncation runs before this StringReplacer.lzs pass, and the Get methods then
                // insert the stored value unchanged.
                entry.fieldValue = StringReplacer.lzs(val, ResourceStrings.kol(38760), ResourceStrings.kol(38656));
                entries.Add(entry);
            }
            catch
            {
            }
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType)
        {
            // Uses a resource default for the comparison operator and skips empty values.
            AddWhereEntry(fld, val, sqlOperator, sqlType, skipEmptyVal: true, ResourceStrings.kol(37320));
        }

        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, string comparisonOperator)
        {
            AddWhereEntry(fld, val, sqlOperator, sqlType, skipEmptyVal: true, comparisonOperator);
        }

        /// <summary>
        /// Unlike AddEntry there is no DoNotSet check, truncation or raw-value path, and the catch
        /// rethrows, so exceptions reach the caller.
        /// </summary>
        public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
        {
            SqlEntry entry = default(SqlEntry);
            try
            {
                // With skipEmptyVal false, the value is stored even when StringChecks.lny would
                // have caused a skip.
                if (skipEmptyVal && StringChecks.lny(val))
                {
                    return;
                }
                entry = new SqlEntry();
                entry.fieldName = fld;
                entry.valueType = sqlType;
                entry.fieldValue = StringReplacer.lzs(val, ResourceStrings.kol(37285), ResourceStrings.kol(37297));
                entry.comparisonOperator = comparisonOperator;
                whereEntries.Add(entry);
                // SqlEntry is a class, so setting sqlOperator after Add still changes the stored
                // entry.
                entry.sqlOperator = sqlOperator;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes all column names in list order, then all values in the same order, so the nth
        /// name pairs with the nth value; with no entries the surrounding fragments are still
        /// emitted.
        /// </summary>
        public string GetInsertSql(string table)
        {
            StringBuilder sql = StringBuilderPool.loa();
            StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(37828), table, ResourceStrings.kol(37843)));
            int count = ListCounter.mia(entries);
            for (int i = 0; i < count; i++)
            {
                SqlEntry entry = (SqlEntry)ListItemReader.mic(entries, i);
                StringBuilderAppender.kzv(sql, entry.fieldName);
                // The separator goes between items only, never after the last one.
                if (i != count - 1)
                {
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(37668));
                }
            }
            StringBuilderAppender.kzv(sql, ResourceStrings.kol(37504));
            for (int i = 0; i < count; i++)
            {
                SqlEntry entry = (SqlEntry)ListItemReader.mic(entries, i);
                // NVarChar under Sql syntax starts with fragment 92246 instead of 92260; every
                // other type, SqlNull included, is wrapped in 92260 on both sides.
                if (entry.valueType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92246), entry.fieldValue, ResourceStrings.kol(92260)));
                }
                else
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92260), entry.fieldValue, ResourceStrings.kol(92260)));
                }
                if (i != count - 1)
                {
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(37668));
                }
            }
            StringBuilderAppender.kzv(sql, ResourceStrings.kol(92164));
            return StringConverter.lal(sql);
        }

        /// <summary>
        /// Renders SET pairs from entries, then a filter from whereEntries; the comparisonOperator
        /// stored on conditions is ignored here in favour of fixed fragments.
        /// </summary>
        public string GetUpdateSql(string table)
        {
            StringBuilder sql = StringBuilderPool.loa();
            StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92974), table, ResourceStrings.kol(92990)));
            int count = ListCounter.mia(entries);
            for (int i = 0; i < count; i++)
            {
                SqlEntry entry = (SqlEntry)ListItemReader.mic(entries, i);
                StringBuilderAppender.kzv(sql, entry.fieldName);
                if (entry.valueType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92871), entry.fieldValue, ResourceStrings.kol(92875)));
                }
                else if (entry.valueType == SqlType.SqlNull)
                {
                    // SqlNull gets fragment 92877 before the value and no closing fragment, unlike
                    // the other branches.
                    StringBuilderAppender.kzv(sql, StringConcatenator.lxc(ResourceStrings.kol(92877), entry.fieldValue));
                }
                else
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92884), entry.fieldValue, ResourceStrings.kol(92875)));
                }
                if (i != count - 1)
                {
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(92805));
                }
            }
            count = ListCounter.mia(whereEntries);
            // The filter keyword is written only when at least one condition exists, so an empty
            // whereEntries gives no filter part.
            if (count > 0)
            {
                StringBuilderAppender.kzv(sql, ResourceStrings.kol(92806));
            }
            for (int i = 0; i < count; i++)
            {
                SqlEntry entry = (SqlEntry)ListItemReader.mic(whereEntries, i);
                StringBuilderAppender.kzv(sql, entry.fieldName);
                if (entry.valueType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92871), entry.fieldValue, ResourceStrings.kol(92875)));
                }
                else
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(92884), entry.fieldValue, ResourceStrings.kol(92875)));
                }
                // Entry i's sqlOperator joins it to entry i+1, so the last operator is never
                // written: conditions A (op X) and B (op Y) render as A, separator, X, separator,
                // B.
                if (i != count - 1)
                {
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(92814));
                    StringBuilderAppender.kzv(sql, entry.sqlOperator);
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(92814));
                }
            }
            return StringConverter.lal(sql);
        }

        /// <summary>
        /// Uses only whereEntries; with none the statement carries no filter, and AddEntry values
        /// are ignored.
        /// </summary>
        public string GetDeleteSql(string table)
        {
            StringBuilder sql = StringBuilderPool.loa();
            StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(91639), table, ResourceStrings.kol(91552)));
            int count = ListCounter.mia(whereEntries);
            if (count > 0)
            {
                StringBuilderAppender.kzv(sql, ResourceStrings.kol(91556));
            }
            for (int i = 0; i < count; i++)
            {
                SqlEntry entry = (SqlEntry)ListItemReader.mic(whereEntries, i);
                StringBuilderAppender.kzv(sql, entry.fieldName);
                if (entry.valueType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(91564), entry.fieldValue, ResourceStrings.kol(91568)));
                }
                else
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(91570), entry.fieldValue, ResourceStrings.kol(91568)));
                }
                if (i != count - 1)
                {
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(91575));
                    StringBuilderAppender.kzv(sql, entry.sqlOperator);
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(91575));
                }
            }
            return StringConverter.lal(sql);
        }

        /// <summary>
        /// Returns just the conditions with no leading keyword, and is the only renderer that
        /// writes each entry's comparisonOperator between name and value; an empty list gives empty
        /// text.
        /// </summary>
        public string GetWhereClause()
        {
            StringBuilder sql = StringBuilderPool.loa();
            int count = ListCounter.mia(whereEntries);
            for (int i = 0; i < count; i++)
            {
                SqlEntry entry = (SqlEntry)ListItemReader.mic(whereEntries, i);
                StringBuilderAppender.kzv(sql, entry.fieldName);
                StringBuilderAppender.kzv(sql, entry.comparisonOperator);
                if (entry.valueType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql)
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(91399), entry.fieldValue, ResourceStrings.kol(90506)));
                }
                else
                {
                    StringBuilderAppender.kzv(sql, MessageFormatter.mro(ResourceStrings.kol(90506), entry.fieldValue, ResourceStrings.kol(90506)));
                }
                if (i != count - 1)
                {
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(90508));
                    StringBuilderAppender.kzv(sql, entry.sqlOperator);
                    StringBuilderAppender.kzv(sql, ResourceStrings.kol(90508));
                }
            }
            return StringConverter.lal(sql);
        }

        internal class SqlEntry
        {
            public string fieldName;

            public string fieldValue;

            public string sqlOperator;

            public SqlType valueType;

            /// <summary>
            /// AddWhereEntry always overwrites this, and entries from AddEntry never read it.
            /// </summary>
            public string comparisonOperator = ResourceStrings.kol(90409);

            public SqlEntry()
            {
            }
        }

        /// <summary>
        /// Only SqlNVarChar and SqlNull change rendering; SqlInt, SqlBit and SqlDate always take
        /// the default branch.
        /// </summary>
        public enum SqlType
        {
            SqlInt = 0,
            SqlNVarChar = 1,
            SqlBit = 2,
            SqlDate = 3,
            SqlNull = 4
        }
    }
}
