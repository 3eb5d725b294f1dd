/*
 * Static helpers that read typed column values from a DataRow, returning a default instead of
 * throwing on any error, and write a string value to a column.
 */
using System.Data;

namespace QlmUtils
{
    public class QlmDataSet
    {

        public static string GetStringValueFromDataSet(DataRow row, string fieldName)
        {
            string fieldValue = string.Empty;

            try
            {
                // A missing column, a DBNull value or a non-string value makes this fail and gives
                // an empty string.
                fieldValue = (string)row[fieldName];

            }
            catch
            {
                fieldValue = string.Empty;
            }
            return fieldValue;
        }
        
        public static bool GetBoolValueFromDataSet(DataRow row, string fieldName)
        {
            bool fieldValue = false;

            try
            {
                // A missing column, a DBNull value or a non-bool value gives false.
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
                // This is an unboxing cast, so only a boxed int succeeds; a long or short value,
                // for example, gives 0.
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
