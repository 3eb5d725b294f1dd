/*
 * Declares the shapes that Newtonsoft.Json fills when deserializing a Stripe Checkout Session.
 * Most property names are the lowercase snake_case JSON keys themselves, so they bind without
 * attributes. CheckoutSession holds line items through DisplayItem and Sku, and buyer details
 * through customer_details and address.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace StripeProject.Model { 
    public class CheckoutSession
    {
        public string id { get; set; }
        public string @object { get; set; }
        /// <summary>
        /// Members typed object accept whatever JSON value arrives, such as null, a string or a
        /// nested object, without a fixed schema.
        /// </summary>
        public object billing_address_collection { get; set; }
        public string cancel_url { get; set; }
        public object client_reference_id { get; set; }
        public string customer { get; set; }
        public object customer_email { get; set; }
        public List<DisplayItem> display_items { get; set; }
        public bool livemode { get; set; }
        public object locale { get; set; }
        public string mode { get; set; }
        public string payment_intent { get; set; }
        public List<string> payment_method_types { get; set; }
        public object setup_intent { get; set; }
        public object submit_type { get; set; }
        public object subscription { get; set; }
        public string success_url { get; set; }
        public customer_details customer_details { get; set; }
    }

    public class customer_details
    {
        public address address { get; set; }
        public string email { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public object tax_exempt { get; set; }
        public object tax_ids { get; set; }
    }

    public class address
    {
        public string city { get; set; }
        public string country { get; set; }
        public string line1 { get; set; }
        public string line2 { get; set; }
        public string postal_code { get; set; }
        public string state { get; set; }
    }

    public class Attributes1
    {
        public string name { get; set; }
    }

    public class Inventory1
    {
        public object quantity { get; set; }
        public string type { get; set; }
        public object value { get; set; }
    }

    public class DisplayItem
    {
        public int amount { get; set; }
        public string currency { get; set; }
        public int quantity { get; set; }
        public Sku sku { get; set; }
        public string type { get; set; }
    }

    public class Sku
    {
        /// <summary>
        /// JsonProperty maps the lowercase JSON keys onto PascalCase names, so renaming these C#
        /// properties does not break binding.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("product")]
        public string ProductId { get; set; }
    }
}
