using System;

using System.Collections.Generic;

using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmServerUtils
{

    /// <summary>
    ///  client wishes to specify transient data, e.g. identifying a user
    /// this limits the number of concurrent activations for a single user, as oppposed to
    /// limiting the number of times an executable runs (perhaps under many different users)
    /// 
    /// </summary>
    [Serializable, ProgId("Bratelor.QlmCustomerTransientData"), Guid("E46E8BC9-2CB8-482E-84D8-809D6D9C9EC7")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmCustomerTransientData : IQlmCustomerTransientData
    {
        private string provider = string.Empty;
        /// <summary>
        /// Starts empty rather than null, so a new instance can add entries right away.
        /// </summary>
        private Dictionary<string, string> transientProperties = new Dictionary<string, string>();

        public QlmCustomerTransientData()
        {
        }

        public string Provider
        {
            get
            {
                return provider;
            }

            set
            {
                provider = value;
            }
        }

        public Dictionary<string, string> TransientProperties
        {
            get
            {
                return transientProperties;
            }
            set
            {
                // Null can be assigned here, and callers reading the property must allow for it.
                transientProperties = value;
            }
        }

        public string Serialize()
        {
            // Writes the public Provider and TransientProperties properties as JSON, which
            // Deserialize reads back.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static QlmCustomerTransientData Deserialize(string data)
        {
            QlmCustomerTransientData result = null;
            try
            {
                // Null input, empty input and malformed JSON all return null; callers must check
                // for null before use.
                if (data != null)
                {
                    if (data != "") {
                        result = (QlmCustomerTransientData)Newtonsoft.Json.JsonConvert.DeserializeObject<QlmCustomerTransientData>(data);
                    }
                }
            }
            catch
            {
                ;
            }
            return result;
        }

    }
}
