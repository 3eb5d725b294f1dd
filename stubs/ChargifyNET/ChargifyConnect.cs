// Stand-in for ChargifyNET (the Chargify billing client library, not served by NuGet): the connection and the one
// call that Brilanor.Chargify makes, the components of a subscription, read as JSON from the site's REST API with
// basic authentication (API key as user name, the given password).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ChargifyNET
{
    /// <summary>A component of a subscription as the site reports it.</summary>
    public interface IComponentAttributes
    {
        int ComponentID { get; }
        string Kind { get; }
        decimal AllocatedQuantity { get; }
        bool Enabled { get; }
        string Name { get; }
    }

    internal sealed class ComponentAttributes : IComponentAttributes
    {
        public int ComponentID { get; set; }
        public string Kind { get; set; }
        public decimal AllocatedQuantity { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
    }

    public class ChargifyConnect
    {
        private readonly string url;
        private readonly string apiKey;
        private readonly string password;

        public ChargifyConnect(string url, string apiKey, string password)
        {
            this.url = (url ?? string.Empty).TrimEnd('/');
            this.apiKey = apiKey;
            this.password = password;
        }

        public SecurityProtocolType ProtocolType { get; set; }

        public string SharedKey { get; set; }

        /// <summary>GET {site}/subscriptions/{id}/components.json, keyed by component id.</summary>
        public IDictionary<int, IComponentAttributes> GetComponentsForSubscription(int subscriptionID)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(apiKey + ":" + password)));
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            string json = client.GetStringAsync(url + "/subscriptions/" + subscriptionID + "/components.json").GetAwaiter().GetResult();

            var result = new Dictionary<int, IComponentAttributes>();
            foreach (JToken item in JArray.Parse(json))
            {
                JToken c = item["component"] ?? item;
                var component = new ComponentAttributes
                {
                    ComponentID = (int?)c["component_id"] ?? 0,
                    Kind = (string)c["kind"] ?? string.Empty,
                    AllocatedQuantity = (decimal?)c["allocated_quantity"] ?? 0m,
                    Enabled = (bool?)c["enabled"] ?? false,
                    Name = (string)c["name"] ?? string.Empty,
                };
                result[component.ComponentID] = component;
            }
            return result;
        }
    }
}
