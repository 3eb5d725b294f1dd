/*
 * Reads string, bool and int column values from a DataRow, returning an empty string, false or
 * zero whenever the lookup or cast throws, and writes a string value back into a row.
 */
using System.Data;

namespace QlmUtils
{
    public class QlmDataSet
    {
        public static string GetStringValueFromDataSet(DataRow row, string fieldName)
        {
            string fieldValue = "";

            try
            {
                // A DBNull value, a missing column or a non-string value makes this cast throw, so
                // each of these cases returns "".
                fieldValue = (string)row[fieldName];
            }
            catch
            {
                fieldValue = "";
            }

            return fieldValue;
        }
        public static bool GetBoolValueFromDataSet(DataRow row, string fieldName)
        {
            bool fieldValue = false;

            try
            {
                // As above, DBNull or a non-bool value throws here and yields false.
                fieldValue = (bool)row[fieldName];
            }
            catch
            {
                fieldValue = false;
            }

            return fieldValue;
        }
        public static int GetIntValueFromDataSet(DataRow row, string fieldName)
        {
            int fieldValue = 0;

            try
            {
                // Unboxing needs an exact Int32, so a long or short column value throws and
                // returns 0.
                fieldValue = (int)row[fieldName];
            }
            catch
            {
                fieldValue = 0;
            }

            return fieldValue;
        }
        public static void SetStringValueFromDataSet(DataRow row, string fieldName, string fieldValue)
        {
            try
            {
                row[fieldName] = fieldValue;
            }
            catch
            {
                // If the assignment fails, the exception is passed on to the caller and the row
                // keeps its previous value.
                throw;
            }
        }
    }
}
