// Stand-in for the Gmail API client library (Google.Apis.Gmail.v1, not served by NuGet here): the members that
// IsUtils.SoGmailApi calls. Users.Messages.Send posts the message to the Gmail API's send endpoint through the
// service's authorised HTTP client and reads the sent message back.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1
{
    public class GmailService : BaseClientService
    {
        public static class Scope
        {
            public const string GmailSend = "https://www.googleapis.com/auth/gmail.send";
        }

        public GmailService(Initializer initializer) : base(initializer)
        {
            Users = new UsersResource(this);
        }

        public UsersResource Users { get; }

        public override string Name => "gmail";
        public override string BaseUri => "https://gmail.googleapis.com/";
        public override string BasePath => "";
        public override IList<string> Features => new string[0];

        public class UsersResource
        {
            public UsersResource(GmailService service)
            {
                Messages = new MessagesResource(service);
            }

            public MessagesResource Messages { get; }
        }

        public class MessagesResource
        {
            private readonly GmailService service;

            public MessagesResource(GmailService service)
            {
                this.service = service;
            }

            public SendRequest Send(Message body, string userId)
            {
                return new SendRequest(service, body, userId);
            }
        }

        public class SendRequest
        {
            private readonly GmailService service;
            private readonly Message body;
            private readonly string userId;

            public SendRequest(GmailService service, Message body, string userId)
            {
                this.service = service;
                this.body = body;
                this.userId = userId;
            }

            public Message Execute()
            {
                string url = service.BaseUri + "gmail/v1/users/" + System.Uri.EscapeDataString(userId) + "/messages/send";
                string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "raw", body.Raw } });
                using (HttpResponseMessage response = service.HttpClient.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result)
                {
                    string text = response.Content.ReadAsStringAsync().Result;
                    response.EnsureSuccessStatusCode();
                    return JsonSerializer.Deserialize<Message>(text);
                }
            }
        }
    }
}

namespace Google.Apis.Gmail.v1.Data
{
    public class Message
    {
        [System.Text.Json.Serialization.JsonPropertyName("raw")]
        public string Raw { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("labelIds")]
        public IList<string> LabelIds { get; set; } = new List<string>();
    }
}
