using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The order that EventHandlerObj posts as JSON to the licence server's webhook
/// (QlmWebHookHandler?is_vendor=fenrivex): the invoice as statements with their line items, and the
/// bookings, which the handler leaves null. It is written in the form the server's FenriVex provider
/// reads (Brilanor.FenriVex.WebHookHandler): {"Orders":[{"OrderNumber", "OrderStatus",
/// "BillingAddress":{...}, "OrderDetails":[{"Name", "Quantity", "Sku", "SubscriptionID",
/// "SubscriptionType"}]}]}, each value taken from the statement field the handler fills with it.
/// </summary>
[JsonConverter(typeof(InvoiceData.OrderWriter))]
internal class InvoiceData
{
    #region Instance Variables

    private List<Booking> _details;
    private List<Statement> _lines;

    #endregion
    #region Public Properties

    public List<Booking> details
    {
        get { return _details; }
        set { _details = value; }
    }

    public List<Statement> lines
    {
        get { return _lines; }
        set { _lines = value; }
    }

    #endregion

    /// <summary>
    /// Writes the statements as the provider's orders. The provider reads every top-level member as
    /// a list of orders, so the bookings (which it does not read) are not written.
    /// </summary>
    internal class OrderWriter : JsonConverter
    {
        public override bool CanConvert(Type objectType) { return objectType == typeof(InvoiceData); }

        public override bool CanRead { get { return false; } }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var orders = new JArray();
            foreach (Statement s in ((InvoiceData)value).lines ?? new List<Statement>())
            {
                orders.Add(new JObject
                {
                    ["OrderNumber"] = s.Status,         // the invoice's RefNumber
                    ["OrderStatus"] = s.Category,       // "Paid"
                    ["BillingAddress"] = Address(s.Contact),
                    ["OrderDetails"] = new JArray((s.Lines ?? new List<LineItem>()).Select(l => new JObject
                    {
                        ["Name"] = l.Notes,             // the item's name
                        ["Quantity"] = l.Total,         // the line's quantity
                        ["Sku"] = l.Unit,               // the item's name
                        ["SubscriptionID"] = l.Barcode,
                        ["SubscriptionType"] = l.Tag,
                    })),
                });
            }
            new JObject { ["Orders"] = orders }.WriteTo(writer);
        }

        // The billing contact, as EventHandlerObj's getSalesOrder fills it.
        static JToken Address(Contact c)
        {
            if (c == null)
                return JValue.CreateNull();
            return new JObject
            {
                ["Address1"] = c.FirstName,
                ["Address2"] = c.LastName,
                ["Address3"] = c.MiddleName,
                ["City"] = c.Title,
                ["Company"] = c.Email,
                ["CountryName"] = c.Phone,
                ["Email"] = c.Mobile,
                ["FullName"] = c.Street,
                ["PhoneNumber"] = c.State,
                ["PostalCode"] = c.Country,
                ["RegionName"] = c.ZipCode,
            };
        }
    }
}
