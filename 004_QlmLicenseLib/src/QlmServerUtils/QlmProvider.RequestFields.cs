using System;

namespace QlmServerUtils;

public partial class QlmProvider
{
	/// <summary>
	/// Single quotes are replaced with spaces in form values only, not in query values. Returns an
	/// empty string, never null, on a missing field or on a request without form content.
	/// </summary>
	public static string RequestForm(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
	{
		string RequestFormStr = string.Empty;

		try
		{
			RequestFormStr = (string)request.Form[strField];
		}
		catch
		{
			RequestFormStr = string.Empty;
		}

		if (RequestFormStr == null)
		{
			RequestFormStr = string.Empty;
		}
		else
		{
			RequestFormStr = RequestFormStr.Replace("'", " ");
		}

		return (RequestFormStr);
	} // *** END OF FUNCTION RequestForm

	//combined query string ex and form data
	public static string RequestGetFieldValue(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
	{
		// 1. Try Query String
		string val = RequestQueryStringEx(request, strField);
		if (!string.IsNullOrEmpty(val))
		{
			return val;
		}

		// 2. Fallback to Form Data
		return RequestForm(request, strField);
	} // *** END OF FUNCTION RequestGetFieldValue

	//extracts the value of the requested boolean field from both query string and form data
	public static bool RequestGetFieldValue(Microsoft.AspNetCore.Http.HttpRequest request, string strField, bool defaultValue)
	{
		bool retVal = defaultValue;
		string val = RequestGetFieldValue(request, strField);
		if (!string.IsNullOrEmpty(val))
		{
			try
			{
				retVal = Convert.ToBoolean(val);
			}
			catch
			{ }
		}

		return retVal;
	} // *** END OF FUNCTION RequestGetFieldValue

	public static void TransferNvcToHashtable(System.Collections.Specialized.NameValueCollection nvc, System.Collections.Hashtable hashArguments)
	{
		// Existing keys are kept, so values already parsed win over the collection's values.
		foreach (string key in nvc)
		{
			try
			{
				if (!hashArguments.Contains(key)) // Only fill empty values
				{
					hashArguments[key] = nvc[key];
				}
			}
			catch
			{
			}
		}
	} // *** END OF TransferNvcToHashtable

	public static System.Collections.Specialized.NameValueCollection MergeNamedValueCollection(System.Collections.Specialized.NameValueCollection nvc1, System.Collections.Specialized.NameValueCollection nvc2)
	{
		if (nvc1 == null)
		{
			return nvc2;
		}

		if (nvc2 == null)
		{
			return nvc1;
		}

		// Create the merged collection starting with values from nvc1		
		System.Collections.Specialized.NameValueCollection mergedValues = new System.Collections.Specialized.NameValueCollection(nvc1);

		// Add just the missing values from the other query
		foreach (string key in nvc2)
		{
			if (mergedValues[key] == null)
			{
				mergedValues[key] = nvc2[key];
			}
		}

		return mergedValues;
	} // *** END OF MergeNamedValueCollection
}
