/*
 * Holds a provider string and a string-to-string property map, and round-trips them through JSON
 * with Newtonsoft.Json; the class is also exposed to COM.
 */
using System;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace QlmServerUtils
{
    [Serializable]
    [ProgId("Bratelor.QlmCustomerTransientData")]
    [Guid("E46E8BC9-2CB8-482E-84D8-809D6D9C9EC7")]
    [ComVisible(true)]
	[ToolboxItem(false)]
    public class QlmCustomerTransientData : IQlmCustomerTransientData
    {
        public string Provider { get => provider; set => provider = value; }
        public Dictionary<string, string> TransientProperties 
        {
            get { return transientProperties; } 
            set { transientProperties = value; } 
        }

        private string provider = string.Empty;
        private Dictionary<string, string> transientProperties = new();

        /// <summary>
        /// Newtonsoft writes the public Provider and TransientProperties properties, so those names
        /// become the JSON keys that Deserialize reads back.
        /// </summary>
        public string Serialize() => JsonConvert.SerializeObject(this);
        
        public static QlmCustomerTransientData Deserialize(string data)
        {
            // Stays null when data is null or empty, or when parsing throws, because the empty
            // catch discards the exception, so callers must check for null.
            QlmCustomerTransientData value = null;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    value = JsonConvert.DeserializeObject<QlmCustomerTransientData>(data);
                }
            }
            catch
            {
            }
            return value;
        }
    }
}
