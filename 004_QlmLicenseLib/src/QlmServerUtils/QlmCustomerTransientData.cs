using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace QlmServerUtils
{

    /// <summary>
    /// An object for encapsulating transient data (environment) that can be sent to the FulfillmentProvider as required.
    /// </summary>
    [Serializable]
    [ProgId("Bratelor.QlmCustomerTransientData")]
    [Guid("E46E8BC9-2CB8-482E-84D8-809D6D9C9EC7")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmCustomerTransientData : IQlmCustomerTransientData
    {
        private string provider = string.Empty;
        private Dictionary<string, string> transientProperties = new Dictionary<string, string>();

        /// <summary>
        /// The provider.
        /// </summary>
        public string Provider
        {
            get => provider;
            set => provider = value;
        }

        /// <summary>
        /// A collection of name/value pairs for items that are relevant to the execution of the action.
        /// </summary>
        public Dictionary<string, string> TransientProperties
        {
            get => transientProperties;
            // Accepts null as given; the initializer only guarantees a non-null dictionary until
            // this setter is used.
            set => transientProperties = value;
        }

        /// <summary>
        /// Converts the specified object into its json representation
        /// </summary>
        /// <returns>The JSON representation of the class.</returns>
        public string Serialize()
        {
            // Newtonsoft serializes the public Provider and TransientProperties properties, so the
            // JSON round-trips through Deserialize by those names.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Creates an object from the specified json.
        /// </summary>
        /// <param name="data">The JSON that represents the object.</param>
        public static QlmCustomerTransientData Deserialize(string data)
        {
            // Stays null for null, empty or malformed input, since the catch swallows any parse
            // failure.
            QlmCustomerTransientData result = null;

            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    // A null from JsonConvert (e.g. for the literal "null") also falls through as
                    // a null result, so callers must check for null rather than rely on an
                    // exception.
                    result = JsonConvert.DeserializeObject<QlmCustomerTransientData>(data);
                }
            }
            catch { }

            return result;
        }

    }
}
