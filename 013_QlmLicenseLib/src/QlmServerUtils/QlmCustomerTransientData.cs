/*
 * Carries a provider string and a string-to-string property map, and round-trips them through JSON
 * with Newtonsoft.Json: Serialize writes the public properties and Deserialize rebuilds an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmServerUtils;

[Serializable]
[Guid("E46E8BC9-2CB8-482E-84D8-809D6D9C9EC7")]
[ProgId("Bratelor.QlmCustomerTransientData")]
[ComVisible(true)]
[ToolboxItem(false)]
public class QlmCustomerTransientData : IQlmCustomerTransientData
{
    private string provider = string.Empty;

    private Dictionary<string, string> transientProperties = new Dictionary<string, string>();

    public string Provider
    {
        get => provider;
        set => provider = value;
    }

    public Dictionary<string, string> TransientProperties
    {
        get => transientProperties;
        // The setter stores whatever is assigned, including null.
        set => transientProperties = value;
    }

    public string Serialize()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    public static QlmCustomerTransientData? Deserialize(string data)
    {
        QlmCustomerTransientData? obj = null;
        try
        {
            // A null or empty input skips parsing, so the method returns null. Any parse exception
            // is swallowed by the empty catch, which also yields null.
            if (!string.IsNullOrEmpty(data)) obj = Newtonsoft.Json.JsonConvert.DeserializeObject<QlmCustomerTransientData>(data);
        }
        catch
        {
        }
        return obj;
    }
}
