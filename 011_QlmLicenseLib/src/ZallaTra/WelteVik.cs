/*
 * Builds INSERT, UPDATE, DELETE and bare WHERE SQL text from values gathered in two lists:
 * AddEntry fills the list used for inserted or SET values, and AddWhereEntry fills the condition
 * list. The Get methods walk those lists in the order entries were added and join the pieces into
 * one string. Single quotes in values are doubled as each entry is added. String values get an N
 * prefix only when the syntax passed to the constructor is Sql. Nothing shown clears the lists, so
 * entries pile up across calls and every later Get call sees all of them.
 */
using System.Collections;
using System.Text;

namespace ZallaTra;

public class WelteVik(ZallaTraFactory.SqlSyntax sqlSyntax)
{
    private ZallaTraFactory.SqlSyntax syntax = sqlSyntax;
    /// <summary>
    /// When non-empty, any AddEntry value exactly equal to this text (case-sensitive) is dropped;
    /// the empty default turns the check off.
    /// </summary>
    private string doNotSet = string.Empty;
    public string DoNotSet { get => doNotSet; set => doNotSet = value; }
    private readonly ArrayList entries = [];
    private readonly ArrayList whereEntries = [];

    public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue)
    {
        // A maxLength of -1 means no truncation.
        AddEntry(fld, val, sqlType, skipEmptyValue, -1);
    }

    public void AddEntry(string fld, string val, SqlType sqlType, bool skipEmptyValue, int maxLength)
    {
        // Any exception is swallowed, so a failed add simply leaves no entry.
        try
        {
            // Checks run in this order: null, then the DoNotSet match, then empty; a null is
            // dropped even when skipEmptyValue is false.
            if (val is null) return;
            if (!string.IsNullOrEmpty(doNotSet) && string.Equals(val, DoNotSet)) return;
            if (skipEmptyValue && val.Length == 0) return;
            // "(define)", matched ignoring case, is stored as given and skips both truncation and
            // quote doubling.
            if (string.Compare(val, @"(define)", true) == 0)
            {
                SqlEntry i;
                i = new SqlEntry
                {
                    FieldName = fld,
                    Value = val,
                    DataType = sqlType,
                };
                entries.Add(i);
            }
            else
            {
                // A standard entry.
                if (maxLength != -1 && sqlType == SqlType.SqlNVarChar && val.Length > maxLength)
                {
                    // The value is too long, cut it.
                    val = val.Substring(0, maxLength);
                }

                var ie = new SqlEntry
                {
                    DataType = sqlType
                };

                ie.FieldName = fld;

                // Doubling runs after truncation, so with maxLength 3 the value a'b'c is cut to
                // a'b and stored as a''b, four characters.
                ie.Value = val.Replace(@"'", @"''");
                entries.Add(ie);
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
        AddWhereEntry(fld, val, sqlOperator, sqlType, true, @"=");
    }

    public void AddWhereEntry(string fld, string val, string sqlOperator, SqlType sqlType, bool skipEmptyVal, string comparisonOperator)
    {
        try
        {
            // With skipEmptyVal false, a null value is kept and becomes an empty string.
            if (string.IsNullOrEmpty(val) && skipEmptyVal) return;
            var ie = new SqlEntry();
            // normal add
            ie.FieldName = fld;
            ie.Value = (val ?? string.Empty).Replace(@"'", @"''");
            ie.DataType = sqlType;
            // Operator joins this condition to the next one, e.g. AND; the last entry's operator
            // is never written.
            ie.Operator = sqlOperator;
            // Written directly between the field name and the quoted value, with no spaces.
            ie.ComparisonOperator = comparisonOperator;
            whereEntries.Add(ie);
        }
        catch
        {
        }
    }

    public string GetInsertSql(string table)
    {
        StringBuilder sb;
        sb = new StringBuilder();
        // Table and field names are concatenated exactly as given.
        sb.Append(@"INSERT INTO " + table + @" (");
        int lastOne;
        lastOne = entries.Count;
        var index = 0;
        while (index < lastOne)
        {
            sb.Append(((SqlEntry)entries[index]).FieldName);
            // A comma follows every item but the last; with no entries the result is INSERT INTO t
            // () VALUES();.
            if (index != lastOne - 1) sb.Append(@",");
            index++;
        }

        sb.Append(@") VALUES(");
        index = 0;
        while (index < lastOne)
        {
            var ie = (SqlEntry)entries[index];
            // Under Sql syntax, NVarChar O'Neil becomes N'O''Neil'; an Int 5 becomes '5'; a
            // SqlNull entry's Value is written raw, so it must hold literal SQL such as NULL.
            var combo = ie.DataType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql;
            if (combo) sb.Append(@"N'" + ie.Value + @"'");
            else if (ie.DataType != SqlType.SqlNull) sb.Append(@"'" + ie.Value + @"'");
            else sb.Append(ie.Value);
            if (index != lastOne - 1) sb.Append(@",");
            index++;
        }

        // Only the INSERT text ends with a semicolon.
        sb.Append(@");");
        var sqlText = sb.ToString();
        return sqlText;
    }

    public string GetUpdateSql(string table)
    {
        StringBuilder sb;
        sb = new StringBuilder();
        sb.Append(@"UPDATE " + table + @" SET ");
        int lastOne;
        lastOne = entries.Count;
        var index = 0;
        while (index < lastOne)
        {
            var ie = (SqlEntry)entries[index];
            var combo = ie.DataType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql;
            if (combo) sb.Append(ie.FieldName + @"=N'" + ie.Value + @"'");
            else
            {
                if (ie.DataType != SqlType.SqlNull) sb.Append(ie.FieldName + @"='" + ie.Value + @"'");
                else sb.Append(ie.FieldName + @"=" + ie.Value);
            }

            if (index != lastOne - 1) sb.Append(@", ");
            index++;
        }

        // With no conditions no WHERE is appended, so the UPDATE touches every row.
        lastOne = whereEntries.Count;
        var hb = lastOne > 0;
        if (hb) sb.Append(@" WHERE ");
        index = 0;
        while (index < lastOne)
        {
            var ie = (SqlEntry)whereEntries[index];
            var combo = ie.DataType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql;
            // Conditions are quoted whatever their type, SqlNull included. Entries A=1 (AND) and
            // B=2 give A='1' AND B='2'.
            if (combo) sb.Append(ie.FieldName + ie.ComparisonOperator + @"N'" + ie.Value + @"'");
            else sb.Append(ie.FieldName + ie.ComparisonOperator + @"'" + ie.Value + @"'");
            var combo1 = index != lastOne - 1;
            if (combo1) sb.Append(@" " + ie.Operator + @" ");
            index++;
        }

        var sqlText = sb.ToString();
        return sqlText;
    }

    public string GetDeleteSql(string table)
    {
        StringBuilder sb;
        int lastOne;
        int index;
        sb = new StringBuilder();
        // The trailing space lets WHERE follow directly; with no conditions the text ends as
        // DELETE FROM t with a trailing space.
        sb.Append(@"DELETE FROM " + table + @" ");
        lastOne = whereEntries.Count;
        var hb = lastOne > 0;
        if (hb) sb.Append(@"WHERE ");
        index = 0;
        while (index < lastOne)
        {
            var ie = (SqlEntry)whereEntries[index];
            var combo = ie.DataType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql;
            if (combo) sb.Append(ie.FieldName + ie.ComparisonOperator + @"N'" + ie.Value + @"'");
            else sb.Append(ie.FieldName + ie.ComparisonOperator + @"'" + ie.Value + @"'");
            var combo1 = index != lastOne - 1;
            if (combo1) sb.Append(@" " + ie.Operator + @" ");
            index++;
        }

        var sqlText = sb.ToString();
        return sqlText;
    }

    /// <summary>
    /// Returns the conditions without the WHERE keyword, or an empty string when there are none.
    /// </summary>
    public string GetWhereClause()
    {
        StringBuilder sb;
        int lastOne;
        int index;
        sb = new StringBuilder();
        lastOne = whereEntries.Count;
        index = 0;
        while (index < lastOne)
        {
            var ie = (SqlEntry)whereEntries[index];
            var combo = ie.DataType == SqlType.SqlNVarChar && syntax == ZallaTraFactory.SqlSyntax.Sql;
            if (combo) sb.Append(ie.FieldName + ie.ComparisonOperator + @"N'" + ie.Value + @"'");
            else sb.Append(ie.FieldName + ie.ComparisonOperator + @"'" + ie.Value + @"'");
            var combo1 = index != lastOne - 1;
            if (combo1) sb.Append(@" " + ie.Operator + @" ");
            index++;
        }

        var sqlText = sb.ToString();
        return sqlText;
    }

    /// <summary>
    /// Holds one value or condition; the default "=" is replaced whenever AddWhereEntry fills the
    /// entry.
    /// </summary>
    internal class SqlEntry
    {
        public string FieldName { get; set; }

        public string Value { get; set; }

        public string Operator { get; set; }

        public SqlType DataType { get; set; }

        public string ComparisonOperator { get; set; } = @"=";
    }

    /// <summary>
    /// Only affects quoting: NVarChar may get the N prefix, and SqlNull is left unquoted, but only
    /// in INSERT values and SET pairs.
    /// </summary>
    public enum SqlType
    {
        SqlInt,
        SqlNVarChar,
        SqlBit,
        SqlDate,
        SqlNull
    }
}
