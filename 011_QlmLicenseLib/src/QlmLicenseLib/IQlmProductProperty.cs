/*
 * Declares the COM-visible, dual-dispatch contract for one product property: its definition
 * fields, current value, update and expiry dates, the flags used while editing and loading, and
 * methods that set the value from text and write the property as XML.
 */
using System;
using QlmLicenseLib.Properties;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// IQlmProductProperty Class Interface
    /// </summary>
    [Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IQlmProductProperty
    {
        string ID { get; set; }
        string Name { get; set; }
        string Category { get; set; }
        string Type { get; set; }
        object DefaultValue { get; set; }
        string Help { get; set; }
        object PropValue { get; set; }
        DateTime LastDefinitionUpdate { get; set; }
        DateTime LastValueUpdate { get; set; }
        DateTime ExpiryDate { get; set; }
        bool Expired { get; }
        EProductPropertyOperation Operation { get; set; }
        EProductPropertyEnforce Enforce { get; set; }
        bool Select { get; set; }

        /// <summary>
        /// In QlmProductProperty, setting this to true stops the setters from restamping either
        /// update date.
        /// </summary>
        bool SerializingInProgress { get; set; }
             
        void SetValue(string val);
        void AppendXmlValue(IsXmlArgument arg);
    }
}
