using System;
using System.Web;
using System.Collections.Generic;
using System.Collections;
using System.Web.Services;
using System.Configuration;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Security.Permissions;
using System.Reflection;
using System.Resources;
using Microsoft.CSharp;
using MailKit.Security;

namespace QlmLicenseLib
{
    /// <summary>
    /// Adds a QlmSoapHeader to outgoing client calls and reads a password from the headers of
    /// incoming server messages. The header is only added when this type appears among the
    /// configured SoapExtensionTypes.
    /// </summary>
    public class QlmSoapHeaderExtension : System.Web.Services.Protocols.SoapExtension
    {
        /// <summary>
        /// Only passed on to each QlmSoapHeader this extension creates. The parameterless
        /// constructor leaves it false.
        /// </summary>
        bool _useClientCulture;

        public string CultureName
        {
            get { return _cultureName; }
            set { _cultureName = value; }
        }
        /// <summary>
        /// Starts empty rather than null, so a caller that never sets it still reads a string.
        /// </summary>
        string _cultureName = string.Empty;

        /// <summary>
        /// Create new SOAP header extension
        /// </summary>
        public QlmSoapHeaderExtension() { }

        /// <summary>
        /// Create a new header extension.
        /// </summary>
        /// <param name="useClientCulture">Passed on to the SOAP header that
        /// this extension creates.</param>
        public QlmSoapHeaderExtension(bool useClientCulture)
        {
            _useClientCulture = useClientCulture;
        }

        /// <summary>
        /// Gets or sets a pre-made SOAP header that is used instead of
        /// a newly created one.
        /// </summary>
        public static QlmSoapHeader SoapHeader
        {
            get { return _soapHeader; } set { _soapHeader = value; }
        }
        /// <summary>
        /// When set, every outgoing call gets this same instance instead of a new header. It is
        /// static, so it applies to all extension instances in the process.
        /// </summary>
        static QlmSoapHeader _soapHeader = null;

        /// <summary>
        /// Registers the specified SoapExtension type dynamically, at run time.
        /// </summary>
        /// <param name="type">The Type of a SoapExtension. The Type must 
        /// derive from System.Web.Services.Protocols.SoapExtension.</param>
        /// <param name="priority"> A positive Integer that denotes where this 
        /// SoapExtension is in the chain of SoapExtension instances for this Web service.</param>
        /// <param name="group">One of the PriorityGroup values that specifies 
        /// whether the priority denotes the relative order of execution with 
        /// respect to other SoapExtension instances in that group.</param>
        /// <returns>A populated SoapExtensionTypeElement, or null if the 
        /// SoapExtension could not be registered.</returns>
        [ReflectionPermission(SecurityAction.Demand, Unrestricted = true)]
        public static System.Web.Services.Configuration.SoapExtensionTypeElement RegisterSoapExtension(Type type, int priority, 
            System.Web.Services.Configuration.PriorityGroup group)
        {
            // Stays null unless every reflection lookup below succeeds. In that case the method
            // falls through and returns null.
            System.Web.Services.Configuration.SoapExtensionTypeElement newSoapExtension = null;

            // Validate input values.
            if (!type.IsSubclassOf(typeof(System.Web.Services.Protocols.SoapExtension)))
                throw new ArgumentException("type");

            // A priority of zero or less is rejected before any configuration is touched.
            if (priority < 1)
                throw new ArgumentOutOfRangeException("priority", priority, "priority must be greater than zero.");


            // Get the collection of configured SoapExtension types from the Web services 
            // ConfigurationSection.
            System.Web.Services.Configuration.WebServicesSection ws = System.Web.Services.Configuration.WebServicesSection.Current;


            // Create a new, populated SoapExtensionTypeElement object.
            newSoapExtension = new System.Web.Services.Configuration.SoapExtensionTypeElement(type, priority, group);

            // Get the protected Unrecognized property of the ConfigurationElement base class.
            // This property gets the ConfigurationElementCollection containing custom elements
            // that do not correspond to ConfigurationElement properties. ConfigurationElement.Unrecognized
            // allows the extensibility of the SoapExtensionTypeElement configuration element.
            System.Reflection.PropertyInfo UnrecognizedPropertyInfo = typeof(System.Configuration.ConfigurationElement).GetProperty("Unrecognized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // Each reflection lookup is guarded by a null check. A missing member makes the method
            // return null instead of throwing.
            if (UnrecognizedPropertyInfo != null)
            {
                // Use the configured SoapExtensionTypes collection as the target of the add.
                System.Configuration.ConfigurationElementCollection coll = (System.Configuration.ConfigurationElementCollection)ws.SoapExtensionTypes;
                if (coll != null)
                {
                    // LockItem has to be cleared before BaseAdd. Otherwise the collection
                    // refuses changes.
                    System.Reflection.PropertyInfo LockItemPropertyInfo = typeof(System.Configuration.ConfigurationElement).GetProperty("LockItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    if (LockItemPropertyInfo != null)
                    {
                        // Set the ConfigurationElement.IsReadOnly property of the WebServicesSection object
                        // to false as the ConfigurationElementCollection exposed by the Unrecognized property
                        // is read-only.
                        LockItemPropertyInfo.SetValue(ws, false, null);


                        // Get the type (System.Configuration.ConfigurationElementCollection) of the 
                        // ConfigurationElementCollection exposed by the Unrecognized property.
                        Type ConfigurationElementCollectionType = coll.GetType();

                        // Get the protected BaseAdd method of System.Configuration.ConfigurationElementCollection
                        // that takes a ConfigurationElement.
                        System.Reflection.MethodInfo BaseAddMethodInfo =
                            ConfigurationElementCollectionType.GetMethod("BaseAdd",
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                            null,
                            new Type[] { typeof(System.Configuration.ConfigurationElement) },
                            null);
                        // The element is returned once BaseAdd has run, even if the IsModified and
                        // SetReadOnly lookups fail and the collection stays writable.
                        if (BaseAddMethodInfo != null)
                        {
                            // Invoke System.Configuration.ConfigurationElementCollection.BaseAdd(System.Configuration.ConfigurationElement)
                            // on the System.Web.Configuration.WebServicesSection.Unrecognized property 
                            // (that is, add the new SoapExtensionTypeElement instance to the collection).
                            BaseAddMethodInfo.Invoke(coll, new object[] { newSoapExtension });
                            // Get the protected IsModified method of System.Configuration.ConfigurationElementCollection.
                            System.Reflection.MethodInfo IsModifiedMethodInfo = ConfigurationElementCollectionType.
                                GetMethod("IsModified",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                            // Get the protected SetReadOnly method of System.Configuration.ConfigurationElementCollection.
                            System.Reflection.MethodInfo SetReadOnlyMethodInfo = ConfigurationElementCollectionType.
                                GetMethod("SetReadOnly",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                            // These two calls run only after the add. Calling SetReadOnly first
                            // would make BaseAdd fail.
                            if ((IsModifiedMethodInfo != null) &&
                                (SetReadOnlyMethodInfo != null))
                            {
                                // Set the ConfigurationElementCollection.IsModified property to false.
                                IsModifiedMethodInfo.Invoke(coll, null);

                                // Set the IsReadOnly property of the System.Configuration.ConfigurationElementCollection
                                // to true.
                                SetReadOnlyMethodInfo.Invoke(coll, null);
                            }
                            //return the added SoapExtensionTypeElement
                            return newSoapExtension;
                        }
                    }
                }
            }
            // Reached whenever any reflected member or the collection is missing, so null means
            // nothing was registered.
            return null;
        }

        /// <summary>
        /// Unregisters the specified SoapExtension type.
        /// </summary>
        /// <param name="soapExtension">A populated SoapExtensionTypeElement.</param>
        [ReflectionPermission(SecurityAction.Demand, Unrestricted = true)]
        public static void UnregisterSoapExtension(System.Web.Services.Configuration.SoapExtensionTypeElement soapExtension)
        {
            // A null element, such as a failed RegisterSoapExtension result, is ignored rather
            // than treated as an error.
            if (soapExtension == null)
                return;

            // Get the collection of configured SoapExtension types from the 
            // Web services ConfigurationSection.
            System.Web.Services.Configuration.WebServicesSection ws = System.Web.Services.Configuration.WebServicesSection.Current;

            // Get the protected Unrecognized property of the ConfigurationElement base class.
            // This property gets the ConfigurationElementCollection containing custom elements
            // that do not correspond to ConfigurationElement properties. ConfigurationElement.Unrecognized
            // allows the extensibility of the SoapExtensionTypeElement configuration element.
            System.Reflection.PropertyInfo UnrecognizedPropertyInfo = typeof(System.Configuration.ConfigurationElement).GetProperty("Unrecognized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            if (UnrecognizedPropertyInfo != null)
            {
                // Use the configured SoapExtensionTypes collection, the one the add went to.
                System.Configuration.ConfigurationElementCollection coll = (System.Configuration.ConfigurationElementCollection)ws.SoapExtensionTypes;

                if (coll != null)
                {
                    // Get the protected LockItem property of the System.Configuration.ConfigurationElement
                    // base class. This property gets a value that indicates whether an configuration
                    // element is locked. 
                    System.Reflection.PropertyInfo LockItemPropertyInfo = typeof(System.Configuration.ConfigurationElement).GetProperty("LockItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                    // This mirrors the registration path. The lock is cleared before BaseRemove,
                    // and the collection is made read-only again only after it.
                    if (LockItemPropertyInfo != null)
                    {
                        // Set the System.Configuration.ConfigurationElement.LockItem property of the System.Web.Configuration.WebServicesSection 
                        // object  to false as the System.Configuration.ConfigurationElementCollection exposed by the 
                        // Unrecognized property is read-only.
                        LockItemPropertyInfo.SetValue(ws, false, null);

                        // Get the type (System.Configuration.ConfigurationElementCollection) of the 
                        // ConfigurationElementCollection exposed by the Unrecognized property.
                        Type ConfigurationElementCollectionType = coll.GetType();

                        // Get the protected BaseRemove method of System.Configuration.ConfigurationElementCollection
                        // that takes a System.Configuration.ConfigurationElement.
                        System.Reflection.MethodInfo BaseRemoveMethodInfo = ConfigurationElementCollectionType.
                            GetMethod("BaseRemove",
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                        // If BaseRemove cannot be found, the method returns silently, and the
                        // caller cannot tell that nothing was removed.
                        if (BaseRemoveMethodInfo != null)
                        {
                            // Invoke System.Configuration.ConfigurationElementCollection.BaseRemove(System.Configuration.ConfigurationElement)
                            // on the System.Web.Configuration.WebServicesSection.Unrecognized property 
                            // (that is, remove the new SoapExtensionTypeElement instance from the collection).
                            BaseRemoveMethodInfo.Invoke(coll, new object[] { soapExtension });

                            // Get the protected IsModified method of System.Configuration.ConfigurationElementCollection.
                            System.Reflection.MethodInfo IsModifiedMethodInfo = ConfigurationElementCollectionType.
                                GetMethod("IsModified",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                            // Get the protected SetReadOnly method of System.Configuration.ConfigurationElementCollection.
                            System.Reflection.MethodInfo SetReadOnlyMethodInfo = ConfigurationElementCollectionType.
                                GetMethod("SetReadOnly",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                            if ((IsModifiedMethodInfo != null) &&
                                (SetReadOnlyMethodInfo != null))
                            {
                                // Set the ConfigurationElementCollection.IsModified property to false.
                                IsModifiedMethodInfo.Invoke(coll, null);


                                // Set the IsReadOnly property of the System.Configuration.ConfigurationElementCollection
                                // to true.
                                SetReadOnlyMethodInfo.Invoke(coll, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, provides an initializer.
        /// </summary>
        /// <param name="serviceType"></param>
        public override object GetInitializer(Type serviceType)
        {
            // Returning null means Initialize receives nothing for type-level registration.
            return null;
        }

        /// <summary>
        /// When overridden in a derived class, provides an initializer.
        /// </summary>
        public override object GetInitializer(System.Web.Services.Protocols.LogicalMethodInfo methodInfo, System.Web.Services.Protocols.SoapExtensionAttribute attribute)
        {
            // The attribute itself becomes the initializer object that is handed to Initialize.
            return attribute;
        }

        /// <summary>
        /// When overridden in a derived class, used to initialize data.
        /// </summary>
        /// <param name="initializer"></param>
        public override void Initialize(object initializer) { }

        /// <summary>
        /// Called at each SoapMessageStage: BeforeSerialize, AfterSerialize,
        /// BeforeDeserialize and AfterDeserialize.
        /// </summary>
        /// <param name="message">The message to process.</param>
        public override void ProcessMessage(System.Web.Services.Protocols.SoapMessage message)
        {
            //Determine the stage of execution
            switch (message.Stage)
            {
                //This indicates that the pipeline is going to serialize the CALL (In .NET
                //speak that means build a SOAP message from a C# Web method)
                case System.Web.Services.Protocols.SoapMessageStage.BeforeSerialize:
                    // Headers are only added to client requests. On the server, BeforeSerialize
                    // builds the response, and it is left alone.
                    if ((message is System.Web.Services.Protocols.SoapClientMessage) == false)
                        break;
                    //Add our SOAP header, and populate its fields
                    AddSoapHeaderExtension(message as System.Web.Services.Protocols.SoapClientMessage);
                    break;
                //This indicates that the pipeline has deserialized the message
                //(In .NET speak that means build a C# object from the SOAP message)
                case System.Web.Services.Protocols.SoapMessageStage.AfterDeserialize:
                    // Incoming headers are only inspected on the server side, after the request
                    // has been deserialized.
                    if ((message is System.Web.Services.Protocols.SoapServerMessage) == false)
                        break;
                    //Look for our SOAP header
                    FetchSoapHeader(((System.Web.Services.Protocols.SoapServerMessage)(message)).Headers);
                    break;
                // AfterSerialize and BeforeDeserialize must stay as explicit cases. Without them
                // they would reach the default branch and throw.
                case System.Web.Services.Protocols.SoapMessageStage.AfterSerialize:
                    break;
                case System.Web.Services.Protocols.SoapMessageStage.BeforeDeserialize:
                    break;
                default:
                    // Only an unknown stage reaches this point. It throws with an empty message.
                    throw new System.Exception("");
            }
        }

        /// <summary>
        /// Add a SOAP header to a new outgoing SOAP message.
        /// </summary>
        /// <param name="message">The SOAP message about to be serialized</param>
        void AddSoapHeaderExtension(System.Web.Services.Protocols.SoapClientMessage message)
        {
            if (message == null)
                return;

            // Get the collection of configured SoapExtension types from the 
            // Web services ConfigurationSection.
            System.Web.Services.Configuration.WebServicesSection ws = System.Web.Services.Configuration.WebServicesSection.Current;

            // With no extensions configured there is nothing to match, so no header is added.
            if (ws.SoapExtensionTypes.Count <= 0)
                return;

            // This instance exists only so its runtime type can be compared with the configured
            // entries. Its constructor argument is never read here.
            QlmSoapHeaderExtension extension = new QlmSoapHeaderExtension(_useClientCulture);
            System.Collections.IEnumerator myEnumerator = ws.SoapExtensionTypes.GetEnumerator();
            QlmSoapHeader soapHeader = null;

            // Loop through the collection to determine if the Type of this custom SoapExtension has been
            // registered in configuration.
            while (myEnumerator.MoveNext())
            {
                System.Web.Services.Configuration.SoapExtensionTypeElement element = (System.Web.Services.Configuration.SoapExtensionTypeElement)myEnumerator.Current;
                // The comparison is by exact type. A subclass registered in configuration would
                // not match a QlmSoapHeaderExtension instance, and the reverse also holds.
                if (element.Type == extension.GetType())
                {
                    // This custom SoapExtension is configured. Create the
                    // SoapHeader instance, and insert it into the SOAP pipeline.
                    if (_soapHeader == null)
                    {                        
                        // A fresh header is built for each message when no shared header has been
                        // set.
                        soapHeader = new QlmSoapHeader(_useClientCulture);                        
                        // Insert the SoapHeader instance into the SOAP pipeline.                                                
                        message.Headers.Add(soapHeader);
                    }
                    else
                    {
                        // User pre-built soap header
                        // Insert the pre-built SoapHeader instance into the SOAP pipeline.                                                
                        message.Headers.Add(_soapHeader);
                    }
                    // Only the first matching entry counts, so a type configured twice still adds
                    // just one header.
                    break;
                }
            }
        }

        /// <summary>
        /// Fetch a QlmSoapHeader that arrived in an incoming SOAP message.
        /// Should only be called by custom SoapExtensions.
        /// </summary>
        /// <param name="headers">The SoapHeaderCollection associated with the message.</param>

        static void FetchSoapHeader(System.Web.Services.Protocols.SoapHeaderCollection headers)
        {
            // Iterate through the SoapHeaderCollection object
            // passed to this method, and look for our custom SOAP header
            // or an unknown header that carries the password.

            System.Web.Services.Protocols.SoapUnknownHeader unknownSoapHeader = null;
            // Both casts are redone for every header, so the previous header's result never
            // carries over. The password value, however, does carry over.
            QlmSoapHeader qlmSoapHeader = null;
            String pwPassword = null;
            System.Collections.IEnumerator myEnumerator = headers.GetEnumerator();

            while (myEnumerator.MoveNext())
            {
                System.Web.Services.Protocols.SoapHeader header = (System.Web.Services.Protocols.SoapHeader)myEnumerator.Current;

                qlmSoapHeader = header as QlmSoapHeader;
                unknownSoapHeader = header as System.Web.Services.Protocols.SoapUnknownHeader;

                // A typed QlmSoapHeader takes priority. An unknown header is used only when its
                // element is named exactly "Password", and the match is case-sensitive.
                if (qlmSoapHeader != null)
                    pwPassword = qlmSoapHeader.Password;
                else if (unknownSoapHeader != null)
                {
                    if (unknownSoapHeader.Element.Name.Equals("Password"))
                        pwPassword = unknownSoapHeader.Element.InnerText;
                }

                // Headers with no usable password are skipped, so the loop stops at the first
                // header that carries one.
                if (string.IsNullOrWhiteSpace(pwPassword))
                    continue;

                try
                {                    
                        // Setting DidUnderstand marks the header as handled, so the server does
                        // not reject the message for an unprocessed mandatory header.
                        header.DidUnderstand = true;
                    
                    break;
                }
                catch
                {
                    // Any failure while marking the header still ends the search. The exception is
                    // swallowed.
                    break;
                }
            }            
        }
    }
}
