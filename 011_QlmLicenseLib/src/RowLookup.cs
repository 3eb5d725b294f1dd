/*
 * Pairs a data row with a column name; Lookup puts that name in front of the given text.
 */
using System;
using System.Data;

internal class RowLookup
{
    public DataRow Row;
    public string ColumnName;
    public string Lookup(String a)
    {
        return this.ColumnName + a;
    }
}
