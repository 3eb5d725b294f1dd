/*
 * Plain data holders for a call-and-response exchange: a request naming a token endpoint, a call
 * endpoint and an order number; an access-token reply; and a result carrying a success flag, error
 * text, the raw response text and an order parsed from XML. The types share no state and hold no
 * logic. Each property only reads or writes its own private backing field, so every value is
 * whatever the caller assigns, and defaults to null or false.
 */
using System.Xml.Serialization;

namespace Brilanor
{
    /// <summary>
    /// Groups the two endpoint addresses with the order number; nothing here checks that any of
    /// them is set or well formed.
    /// </summary>
    public class CallResponseRequest
    {
        private string tokenEndPointValue;
        public string tokenEndPoint { get { return this.tokenEndPointValue; } set { this.tokenEndPointValue = value; } }

        private string callEndPointValue;
        public string callEndPoint { get { return this.callEndPointValue; } set { this.callEndPointValue = value; } }

        private string orderNumberValue;
        public string orderNumber { get { return this.orderNumberValue; } set { this.orderNumberValue = value; } }
    }

    /// <summary>
    /// Holds the raw responseText beside the parsed orderResult, so each can be read on its own;
    /// success is false and the other members null until assigned.
    /// </summary>
    public class CallResponseResult
    {
        private string errorValue;
        public string error { get { return this.errorValue; } set { this.errorValue = value; } }

        private bool successValue;
        public bool success { get { return this.successValue; } set { this.successValue = value; } }

        private OrderResult orderResultValue;
        public OrderResult orderResult { get { return this.orderResultValue; } set { this.orderResultValue = value; } }

        private string responseTextValue;
        public string responseText { get { return this.responseTextValue; } set { this.responseTextValue = value; } }
    }

    /// <summary>
    /// Property names are lowercase with underscores rather than PascalCase, so any serializer that
    /// binds by member name needs keys spelled exactly this way, and renaming a property changes
    /// what it binds to.
    /// </summary>
    public class AccessTokenResult
    {
        private string access_tokenValue;
        public string access_token { get { return this.access_tokenValue; } set { this.access_tokenValue = value; } }
        private string instance_urlValue;
        public string instance_url { get { return this.instance_urlValue; } set { this.instance_urlValue = value; } }
        private string token_typeValue;
        public string token_type { get { return this.token_typeValue; } set { this.token_typeValue = value; } }
        private string issued_atValue;
        public string issued_at { get { return this.issued_atValue; } set { this.issued_atValue = value; } }
        private string signatureValue;
        public string signature { get { return this.signatureValue; } set { this.signatureValue = value; } }

        private string errorValue;
        public string error { get { return this.errorValue; } set { this.errorValue = value; } }
    }

    /// <summary>
    /// XmlSerializer accepts this type only when the root element is named Order, and element names
    /// are case-sensitive, so a reply using orderId instead of OrderId leaves that property null.
    /// </summary>
    [XmlRoot(ElementName = "Order")]
    public class OrderResult
    {
        private string orderIdValue;
        [XmlElement(ElementName = "OrderId")]
        public string OrderId { get { return this.orderIdValue; } set { this.orderIdValue = value; } }
        private string orderNumberValue;
        [XmlElement(ElementName = "OrderNumber")]
        public string OrderNumber { get { return this.orderNumberValue; } set { this.orderNumberValue = value; } }
        private string customerIdValue;
        [XmlElement(ElementName = "CustomerId")]
        public string CustomerId { get { return this.customerIdValue; } set { this.customerIdValue = value; } }
        private string customerNameValue;
        [XmlElement(ElementName = "CustomerName")]
        public string CustomerName { get { return this.customerNameValue; } set { this.customerNameValue = value; } }
        private string customerEmailValue;
        [XmlElement(ElementName = "CustomerEmail")]
        public string CustomerEmail { get { return this.customerEmailValue; } set { this.customerEmailValue = value; } }
        private string mailingStreetValue;
        [XmlElement(ElementName = "MailingStreet")]
        public string MailingStreet { get { return this.mailingStreetValue; } set { this.mailingStreetValue = value; } }
        private string mailingCityValue;
        [XmlElement(ElementName = "MailingCity")]
        public string MailingCity { get { return this.mailingCityValue; } set { this.mailingCityValue = value; } }
        private string mailingStateValue;
        [XmlElement(ElementName = "MailingState")]
        public string MailingState { get { return this.mailingStateValue; } set { this.mailingStateValue = value; } }
        private string mailingPostalCodeValue;
        [XmlElement(ElementName = "MailingPostalCode")]
        public string MailingPostalCode { get { return this.mailingPostalCodeValue; } set { this.mailingPostalCodeValue = value; } }
        private string mailingCountryValue;
        [XmlElement(ElementName = "MailingCountry")]
        public string MailingCountry { get { return this.mailingCountryValue; } set { this.mailingCountryValue = value; } }
        private OrderItems[] orderItemsValue;
        /// <summary>
        /// With XmlElement on an array, XmlSerializer reads repeated OrderItems elements that sit
        /// directly under Order, with no wrapping element; three sibling OrderItems elements give
        /// an array of length three.
        /// </summary>
        [XmlElement(ElementName = "OrderItems")]
        public OrderItems[] OrderItems { get { return this.orderItemsValue; } set { this.orderItemsValue = value; } }

        private string errorValue;
        /// <summary>
        /// Having no XmlElement attribute, this binds to an element named error, in lowercase, by
        /// XmlSerializer's default naming.
        /// </summary>
        public string error { get { return this.errorValue; } set { this.errorValue = value; } }
    }

    /// <summary>
    /// Declares no members, so XmlSerializer creates one empty instance per OrderItems element and
    /// ignores any child content inside it.
    /// </summary>
    public class OrderItems
    {
    }

    /// <summary>
    /// Holds only an order number, the same value CallResponseRequest carries beside its two
    /// endpoints.
    /// </summary>
    public class orderRequest
    {
        private string orderNumberValue;
        public string orderNumber { get { return this.orderNumberValue; } set { this.orderNumberValue = value; } }
    }
}
