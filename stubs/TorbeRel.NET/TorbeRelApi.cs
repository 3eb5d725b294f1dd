// Stand-in for the CRM's client library TorbeRel.NET (not served by NuGet under this name): the API object, the
// contact, deal and association calls and their models, as part 009's QlmTorbeRel calls them. Each call sends the
// model as JSON (its DataMember names) to TorbeRelApi.BaseUrl with the access token or API key, and reads the answer.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json.Linq;
using TorbeRel.NET.Api.Associations;
using TorbeRel.NET.Api.Associations.Dto;
using TorbeRel.NET.Api.Contact;
using TorbeRel.NET.Api.Deal;
using TorbeRel.NET.Api.OAuth.Dto;
using TorbeRel.NET.Core;
using TorbeRel.NET.Core.Interfaces;

namespace TorbeRel.NET.Api.OAuth.Dto
{
    public class TorbeRelToken
    {
        public string AccessToken { get; set; }
    }

    public class TorbeRelError
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public override string ToString() => Status + ": " + Message;
    }
}

// Namespaces the callers import and use nothing of: each holds one internal marker so that it exists.
namespace TorbeRel.NET.Api.OAuth { internal static class NamespaceMarker { } }
namespace TorbeRel.NET.Api.Owner { internal static class NamespaceMarker { } }
namespace TorbeRel.NET.Api.Company { internal static class NamespaceMarker { } }

namespace TorbeRel.NET.Core
{
    /// <summary>The HTTP client of the stand-in: JSON in and out, the CRM's errors as TorbeRelException.</summary>
    public class TorbeRelClient
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly string apiKey;
        private readonly string accessToken;

        public TorbeRelClient(string apiKey, string accessToken)
        {
            this.apiKey = apiKey;
            this.accessToken = accessToken;
        }

        public JObject Send(HttpMethod method, string path, JObject body)
        {
            string url = TorbeRelApi.BaseUrl.TrimEnd('/') + path;
            if (string.IsNullOrEmpty(accessToken) && !string.IsNullOrEmpty(apiKey))
                url += (url.Contains('?') ? "&" : "?") + "apikey=" + Uri.EscapeDataString(apiKey);
            using var request = new HttpRequestMessage(method, url);
            if (!string.IsNullOrEmpty(accessToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            if (body != null)
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            using HttpResponseMessage response = http.Send(request);
            string text = response.Content.ReadAsStringAsync().Result;
            if (method == HttpMethod.Get && response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            if (!response.IsSuccessStatusCode)
                throw new TorbeRelException("Error from the CRM: " + (int)response.StatusCode, new TorbeRelError { Status = response.StatusCode.ToString(), Message = text }, text);
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }

        /// <summary>The model's properties as the CRM's name/value pairs (DataMember names where given).</summary>
        public static JObject ToProperties(object model)
        {
            var properties = new JArray();
            foreach (PropertyInfo p in model.GetType().GetProperties())
            {
                if (p.Name == "Id" || p.Name == "IsNameValue" || !p.CanRead) continue;
                object value = p.GetValue(model);
                if (value == null) continue;
                string name = p.GetCustomAttribute<DataMemberAttribute>()?.Name ?? p.Name.ToLowerInvariant();
                properties.Add(new JObject { ["property"] = name, ["name"] = name, ["value"] = JToken.FromObject(value) });
            }
            return new JObject { ["properties"] = properties };
        }

        public static string Property(JObject answer, string name)
        {
            JToken props = answer?["properties"];
            JToken value = props?[name]?["value"] ?? props?[name];
            return value?.Type == JTokenType.Object ? null : value?.ToString();
        }
    }
}

namespace TorbeRel.NET.Core
{
    public class TorbeRelApi
    {
        /// <summary>Where the CRM answers; runs and tests point it at this machine.</summary>
        public static string BaseUrl { get; set; } = Environment.GetEnvironmentVariable("TORBEREL_API_URL") ?? "http://127.0.0.1:9";

        public TorbeRelContactApi Contact { get; }
        public TorbeRelDealApi Deal { get; }
        public TorbeRelAssociationsApi Associations { get; }

        public TorbeRelApi(string apiKey) : this(new TorbeRelClient(apiKey, null)) { }

        public TorbeRelApi(string clientId, string clientSecret, string appId, TorbeRelToken token)
            : this(new TorbeRelClient(null, token?.AccessToken)) { }

        private TorbeRelApi(TorbeRelClient client)
        {
            Contact = new TorbeRelContactApi(client);
            Deal = new TorbeRelDealApi(client);
            Associations = new TorbeRelAssociationsApi(client);
        }
    }
}

namespace TorbeRel.NET.Api.Contact.Dto
{
    [DataContract]
    public class ContactTorbeRelModel : ITorbeRelModel
    {
        [DataMember(Name = "vid")] public long? Id { get; set; }
        [DataMember(Name = "email")] public string Email { get; set; }
        [DataMember(Name = "firstname")] public string FirstName { get; set; }
        [DataMember(Name = "lastname")] public string LastName { get; set; }
        [DataMember(Name = "phone")] public string Phone { get; set; }
        [DataMember(Name = "company")] public string Company { get; set; }
        [DataMember(Name = "address")] public string Address { get; set; }
        [DataMember(Name = "city")] public string City { get; set; }
        [DataMember(Name = "state")] public string State { get; set; }
        [DataMember(Name = "zip")] public string ZipCode { get; set; }
        [DataMember(Name = "associatedcompanyid")] public long? AssociatedCompanyId { get; set; }
        public virtual bool IsNameValue => false;
    }
}

namespace TorbeRel.NET.Api.Contact
{
    using TorbeRel.NET.Api.Contact.Dto;

    public class TorbeRelContactApi
    {
        private readonly TorbeRelClient client;
        public TorbeRelContactApi(TorbeRelClient client) { this.client = client; }

        /// <summary>The contact of that address, or null when the CRM knows none.</summary>
        public ContactTorbeRelModel GetByEmail(string email, bool includeHistory = true)
        {
            JObject answer = client.Send(HttpMethod.Get, "/contacts/" + Uri.EscapeDataString(email), null);
            if (answer == null) return null;
            string company = TorbeRelClient.Property(answer, "associatedcompanyid");
            return new ContactTorbeRelModel
            {
                Id = answer["vid"]?.Value<long?>(),
                Email = TorbeRelClient.Property(answer, "email") ?? email,
                FirstName = TorbeRelClient.Property(answer, "firstname"),
                LastName = TorbeRelClient.Property(answer, "lastname"),
                AssociatedCompanyId = long.TryParse(company, out long id) ? id : null,
            };
        }

        public void CreateOrUpdate(ContactTorbeRelModel contact)
        {
            client.Send(HttpMethod.Post, "/contacts/" + Uri.EscapeDataString(contact.Email ?? string.Empty), TorbeRelClient.ToProperties(contact));
        }
    }
}

namespace TorbeRel.NET.Api.Deal.Dto
{
    [DataContract]
    public class DealTorbeRelModel : ITorbeRelModel
    {
        [DataMember(Name = "dealId")] public long? Id { get; set; }
        [DataMember(Name = "dealname")] public string Name { get; set; }
        [DataMember(Name = "pipeline")] public string Pipeline { get; set; }
        [DataMember(Name = "dealstage")] public string Stage { get; set; }
        [DataMember(Name = "owner_id")] public long? OwnerId { get; set; }
        public virtual bool IsNameValue => true;
    }
}

namespace TorbeRel.NET.Api.Deal
{
    using TorbeRel.NET.Api.Deal.Dto;

    public class TorbeRelDealApi
    {
        private readonly TorbeRelClient client;
        public TorbeRelDealApi(TorbeRelClient client) { this.client = client; }

        /// <summary>Creates the deal; the answer carries its new ID.</summary>
        public T Create<T>(T deal) where T : DealTorbeRelModel
        {
            JObject answer = client.Send(HttpMethod.Post, "/deals", TorbeRelClient.ToProperties(deal));
            deal.Id = answer["dealId"]?.Value<long?>();
            return deal;
        }
    }
}

namespace TorbeRel.NET.Api.Associations.Dto
{
    public class AssociationsTorbeRelModel : ITorbeRelModel
    {
        public long FromObjectId { get; set; }
        public long ToObjectId { get; set; }
        public string Category { get; set; }
        public long DefinitionId { get; set; }
        public bool IsNameValue => false;
    }
}

namespace TorbeRel.NET.Api.Associations
{
    public class TorbeRelAssociationsApi
    {
        private readonly TorbeRelClient client;
        public TorbeRelAssociationsApi(TorbeRelClient client) { this.client = client; }

        public void SetAssociation(AssociationsTorbeRelModel association)
        {
            client.Send(HttpMethod.Put, "/associations", new JObject
            {
                ["fromObjectId"] = association.FromObjectId,
                ["toObjectId"] = association.ToObjectId,
                ["category"] = association.Category,
                ["definitionId"] = association.DefinitionId,
            });
        }
    }
}
