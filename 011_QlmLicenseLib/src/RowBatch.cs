/*
 * Groups a list of data rows under a title.
 */
using System;
using System.Collections.Generic;
using System.Data;

internal class RowBatch
{
    public List<DataRow> Rows;
    public String Title;
}
