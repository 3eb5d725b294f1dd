using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

namespace QlmServerUtils
{
    /// <summary>
    /// COM clients locate this class by its GUID and ProgId, so changing either breaks existing
    /// registrations.
    /// </summary>
    [Guid("E46E8BC9-2CB8-482E-84D8-809D6D9C9EC7")]
    [ProgId("Bratelor.QlmCustomerTransientData")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [Serializable]
    public class QlmCustomerTransientData : IQlmCustomerTransientData
    {
        string provider = string.Empty;
        /// <summary>
        /// The name of the Provider
        /// </summary>
        public string Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        Dictionary<string, string> transientProperties = new Dictionary<string, string>();
        /// <summary>
        /// Dictionary of transient properties
        /// </summary>
        public Dictionary<string, string> TransientProperties
        {
            get { return transientProperties; }
            set { transientProperties = value; }
        }

        /// <summary>
        /// Serialize this instance.
        /// </summary>
        /// <returns>The serialized instance.</returns>
        public string Serialize()
        {
            // Newtonsoft writes the public Provider and TransientProperties properties; the
            // private backing fields are not written separately.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserialize the specified data.
        /// </summary>
        /// <returns>The deserialized instance or null if deserialization fails.</returns>
        /// <param name="data">Serialized data.</param>
        public static QlmCustomerTransientData Deserialize(String data)
        {
            QlmCustomerTransientData result = null;
            // Any exception thrown while parsing, such as one from malformed JSON, is swallowed,
            // so callers get null instead of an exception.
            try
            {
                // Null or empty input skips parsing and returns null.
                if (!String.IsNullOrEmpty(data))
                    result = JsonConvert.DeserializeObject<QlmCustomerTransientData>(data);
            }
            catch { }
            return result;
        }
    }
}
