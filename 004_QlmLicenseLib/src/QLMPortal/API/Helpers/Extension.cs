/*
 * Maps every row of a DataTable to a new T built by its parameterless constructor, copying each
 * column into the public property whose name matches it exactly.
 */
using System;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using QlmLicenseLib;

namespace QLMPortal.API.Helpers
{
    public class Extension
    {
        public static List<T> ConvertDataTable<T>(DataTable dt)
        {
            List<T> data = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                T item = GetItem<T>(row);
                data.Add(item);
            }
            return data;
        }
        public static T GetItem<T>(DataRow dr)
        {
            Type temp = typeof(T);
            // T needs a public parameterless constructor, or CreateInstance throws.
            T obj = Activator.CreateInstance<T>();
            foreach (DataColumn column in dr.Table.Columns)
            {
                foreach (PropertyInfo pro in temp.GetProperties())
                {
                    // Matching is case-sensitive; columns without a property are skipped, and a
                    // DBNull value is written as null.
                    if (pro.Name == column.ColumnName)
                    {
                        object val = dr[column.ColumnName];
                        if (val == DBNull.Value)
                            val = null;
                        pro.SetValue(obj, val, null);
                    }
                }
            }
            return obj;
        }
    }
}
