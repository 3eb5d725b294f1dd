/*
 * Holds a provider string and a map of string properties, and converts them to and from JSON with
 * Newtonsoft.Json.
 */
namespace QlmServerUtils
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Newtonsoft.Json;

	[Serializable]
	[ProgId("Bratelor.QlmCustomerTransientData")]
	[Guid("E46E8BC9-2CB8-482E-84D8-809D6D9C9EC7")]
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class QlmCustomerTransientData : IQlmCustomerTransientData
	{
		private string provider = string.Empty;

		/// <summary>
		/// Starts as an empty map rather than null, so callers can add entries without a check,
		/// though the setter still accepts any value.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> transientProperties = new System.Collections.Generic.Dictionary< string, string >();

		public QlmCustomerTransientData()
		{
		}

		public string Provider
		{
			get
			{
				return this.provider;
			}
			set
			{
				this.provider = value;
			}
		}

		public System.Collections.Generic.Dictionary<string, string> TransientProperties
		{
			get
			{
				return this.transientProperties;
			}
			set
			{
				this.transientProperties = value;
			}
		}

		public string Serialize()
		{
			return JsonConvert.SerializeObject(this);
		}
		/// <summary>
		/// Returns null for null or empty input and for any exception thrown while parsing, so
		/// callers must check the result instead of catching.
		/// </summary>
		public static QlmCustomerTransientData Deserialize(string data)
		{
            QlmCustomerTransientData result = null;
			try
			{
				if (!string.IsNullOrEmpty(data))
				{
					result = JsonConvert.DeserializeObject<QlmCustomerTransientData>(data);
				}
			}
			catch
			{
			}
			
			return result;
		}
	}
}
