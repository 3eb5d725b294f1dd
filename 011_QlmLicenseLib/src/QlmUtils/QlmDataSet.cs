/*
 * Reads and writes single DataRow fields, and turns any failed read into a default value.
 */
using System;
using System.Data;

namespace QlmUtils
{
	public class QlmDataSet
	{
		/// <summary>
		/// Any failure, such as a missing column, DBNull or a non-string value, yields an empty
		/// string.
		/// </summary>
		public static string GetStringValueFromDataSet(DataRow row, String fieldName)
		{
			String strRetVal = string.Empty;

			try
			{
				strRetVal = (string)row[fieldName];
			}
			catch
			{
				strRetVal = string.Empty;
			}

			return strRetVal;
		}
		public static bool GetBoolValueFromDataSet(DataRow row, String fieldName)
		{
			bool bRetVal = false;

			try
			{
				bRetVal = (bool)row[fieldName];
			}
			catch
			{
				bRetVal = false;
			}

			return bRetVal;
		}
		/// <summary>
		/// The cast unboxes exactly, so a field holding a long such as 5L fails it and 0 is
		/// returned.
		/// </summary>
		public static int GetIntValueFromDataSet(DataRow row, String fieldName)
		{
			int nRetVal = 0;

			try
			{
				nRetVal = (int)row[fieldName];
			}
			catch
			{
				nRetVal = 0;
			}

			return nRetVal;
		}
		public static void SetStringValueFromDataSet(DataRow row, String fieldName, String fieldValue)
		{
			try
			{
				row[fieldName] = fieldValue;
			}
			catch
			{
				// If the write fails, the exception is passed on to the caller and the row keeps
				// its previous value.
				throw;
			}
		}
	}
}
