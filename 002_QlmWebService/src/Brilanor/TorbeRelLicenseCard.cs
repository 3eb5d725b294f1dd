/*
 * Builds an in-memory card of result records, where each TorbeRelResult carries ordered labelled
 * properties and a list of actions that are either iframe or HTTP-hook actions. Callers fill a
 * result through its Add methods, which create the properties and actions lists on first use, and
 * then place results into TorbeRelLicenseCard.results.
 */
using System;
using System.Collections.Generic;

namespace Brilanor
{
    public class TorbeRelLicenseCard
    {
        /// <summary>
        /// Starts as an empty list, so callers can add results without a null check.
        /// </summary>
        public List<TorbeRelResult> results = [];

        public TorbeRelLicenseCard() { }
    }

    public class TorbeRelResults
    {

        private List<TorbeRelResult> results;
        public TorbeRelResults(){
        }
    }
    public class TorbeRelResult
    {
        public int objectId;
        public string title;
        public string link;
        public string ticket_ype;
        public DateTime created;
        public string Status;
        public DateTime updated;
        /// <summary>
        /// Null until the first AddProperty call, so a result that never gets a property keeps null
        /// here rather than an empty list.
        /// </summary>
        public List<TorbeRelProperty> properties;
        public List<TorbeRelAction> actions;
        /// <summary>
        /// Appends a new property at the end, so the order of calls is kept; a repeated label adds
        /// a second entry and does not replace the first.
        /// </summary>
        public void AddProperty(string label, string dataType, string value)
        {
            if (properties == null)
            {
                properties = new List<TorbeRelProperty>();
            }
            TorbeRelProperty op = new TorbeRelProperty();
            op.label = label;
            op.dataType = dataType;
            op.value = value;
            properties.Add(op);

        }

        /// <summary>
        /// Fixes the action type to "IFRAME"; width and height are copied unchecked, so zero or
        /// negative sizes pass through as given.
        /// </summary>
        public void AddActionIframe(string uri, string label, int width, int height)
        {
            if (actions == null)
            {
                actions = new List<TorbeRelAction>();
            }
            TorbeRelActionIframe op = new TorbeRelActionIframe();
            op.label = label;
            op.type = "IFRAME";
            op.uri = uri;
            op.width = width;
            op.height = height;
            actions.Add(op);
        }

        /// <summary>
        /// Stores a TorbeRelActionHook typed "TORBEREL_HTTP_REQUEST"; this method sets neither
        /// width, height nor associatedObjectProperties, so they keep 0, 0 and an empty list.
        /// </summary>
        public void AddActionHook(string uri, string label, string confirmationMessage, string confirmButtonText, string cancelButtonText, string httpMethod)
        {
            if (actions == null)
            {
                actions = new List<TorbeRelAction>();
            }
            TorbeRelActionHook op = new TorbeRelActionHook();
            op.type = "TORBEREL_HTTP_REQUEST";
            op.uri = uri;
            op.label = label;
            op.confirmationMessage = confirmationMessage;
            op.confirmButtonText = confirmButtonText;
            op.cancelButtonText = cancelButtonText;
            op.httpMethod = httpMethod;
            actions.Add(op);
        }
    }
    public class TorbeRelProperty
    {
        public string label;
        public string dataType;
        public string value;
    }
    /// <summary>
    /// Shared base for both action kinds; the type string set by the Add methods tells a reader of
    /// the actions list which subclass an entry holds.
    /// </summary>
    public class TorbeRelAction
    {
        public string type;
        public string uri;
        public string label;

    }
    public class TorbeRelActionIframe : TorbeRelAction
    {
        public int width;
        public int height;

    }
    public class TorbeRelActionHook : TorbeRelAction
    {
        public int width;
        public int height;
        public string confirmationMessage;
        public string confirmButtonText;
        public string cancelButtonText;
        public string httpMethod;
        public List<TorbeRelSssociatedObjectProperty> associatedObjectProperties = new List<TorbeRelSssociatedObjectProperty>();

    }

    public class TorbeRelSssociatedObjectProperty
    {
        private string name;
    }
}
