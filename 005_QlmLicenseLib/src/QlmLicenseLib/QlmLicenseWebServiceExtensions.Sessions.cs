/*
 * Wraps licensing web-service calls as extension methods on QlmLicense, covering order counts,
 * offline checkout, user login and the mobile-app session lifecycle. Most methods pass named
 * arguments to ServiceInvoker2.InvokeWebMethod and return its raw response string unchanged. Some
 * of them also parse that response with XmlElementParser, follow an element path with
 * ElementPathFinder and copy the found text into a ref argument. The two internal helpers instead
 * build a parameter dictionary and block on RequestBuilder.SendAsync, then pass non-empty results
 * to DataSetCleaner.ProcessResult.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Returns the raw response and reports the parsed count through the ref argument, so
        /// callers must seed that argument with a sensible default.
        /// </summary>
        public static string GetNonInstalledOrdersCount( this QlmLicense instance, string webServiceUrl,
            int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount )
        {
            // Unlike the other calls here, the remote method and parameter names are literals
            // rather than resource lookups.
            string r = ServiceInvoker2.InvokeWebMethod( instance, webServiceUrl, "GetNonInstalledOrdersAndSubscriptions",
                new (string, object)[]
                {
                    ( "licenseModel", licenseModel ),
                    ( "minDate", minDate ),
                    ( "maxDate", maxDate )
                } );

            XElement root = XmlElementParser.Parse( r );
            // If parsing yields no root element, nonInstalledOrdersCount keeps whatever value the
            // caller passed in.
            if ( root != null )
            {
                // The count is read from a two-level element path beneath the root.
                XElement countNode = ElementPathFinder.FindElement( root, new string[]
                {
                    StringResourceLookup.GetString( 78713 ),
                    StringResourceLookup.GetString( 78609 )
                } );
                // The value is assigned only when the element exists and its text parses as an
                // int: text "12" sets the count to 12, while "", "abc" or a missing element leave
                // it untouched.
                if ( ( countNode != null ) && int.TryParse( ElementTextReader.GetText( countNode ), out var count ) )
                    nonInstalledOrdersCount = count;
            }

            // The response is returned whether or not a count was found, so callers can inspect it
            // themselves.
            return r;
        }

        /// <summary>
        /// Forwards the key, computer ID and expiry date as named parameters and returns the
        /// response without parsing it.
        /// </summary>
        public static string CheckOutForOfflineUsage( this QlmLicense instance, string webServiceUrl,
            string eActivationKey, string computerID, DateTime offlineExpiryDate )
        {
            return ServiceInvoker2.InvokeWebMethod( instance, webServiceUrl, StringResourceLookup.GetString( 78633 ),
                new (string, object)[]
                {
                    ( StringResourceLookup.GetString( 78529 ), eActivationKey ),
                    ( StringResourceLookup.GetString( 78542 ), computerID ),
                    ( StringResourceLookup.GetString( 78555 ), offlineExpiryDate )
                } );
        }

        /// <summary>
        /// Returns the service response as is, so success or failure must be judged by the caller.
        /// </summary>
        public static string LogIn( this QlmLicense instance, string webServiceUrl, string userName, string ePassword )
        {
            return ServiceInvoker2.InvokeWebMethod( instance, webServiceUrl, StringResourceLookup.GetString( 78573 ),
                new (string, object)[]
                {
                    ( StringResourceLookup.GetString( 78579 ), userName ),
                    ( StringResourceLookup.GetString( 78586 ), ePassword )
                } );
        }

        /// <summary>
        /// forceLogin is sent as a bool alongside the credentials and device details, and any
        /// session token in the reply is returned through sessionToken.
        /// </summary>
        public static string MobileAppLogin( this QlmLicense instance, string webServiceUrl, string userName,
            string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken )
        {
            string r = ServiceInvoker2.InvokeWebMethod( instance, webServiceUrl, StringResourceLookup.GetString( 78468 ),
                new (string, object)[]
                {
                    ( StringResourceLookup.GetString( 78485 ), userName ),
                    ( StringResourceLookup.GetString( 78492 ), ePassword ),
                    ( StringResourceLookup.GetString( 78502 ), deviceId ),
                    ( StringResourceLookup.GetString( 78513 ), deviceName ),
                    ( StringResourceLookup.GetString( 78522 ), forceLogin )
                } );

            XElement root = XmlElementParser.Parse( r );
            if ( root != null )
            {
                // The token sits four elements deep, and each step of the path is a looked-up
                // element name.
                XElement node = ElementPathFinder.FindElement( root, new string[]
                {
                    StringResourceLookup.GetString( 78407 ),
                    StringResourceLookup.GetString( 78418 ),
                    StringResourceLookup.GetString( 78433 ),
                    StringResourceLookup.GetString( 78439 )
                } );
                // sessionToken is overwritten only when the element is found, so a failed login
                // leaves the caller's previous token in place.
                if ( node != null )
                    sessionToken = ElementTextReader.GetText( node );
            }

            return r;
        }

        /// <summary>
        /// Follows the same pattern as MobileAppLogin, without forceLogin and with a different
        /// element path to the refreshed session token.
        /// </summary>
        public static string MobileAppVerifySessionEx( this QlmLicense instance, string webServiceUrl, string userName,
            string ePassword, string deviceId, string deviceName, ref string sessionToken )
        {
            string r = ServiceInvoker2.InvokeWebMethod( instance, webServiceUrl, StringResourceLookup.GetString( 78445 ),
                new (string, object)[]
                {
                    ( StringResourceLookup.GetString( 78340 ), userName ),
                    ( StringResourceLookup.GetString( 78351 ), ePassword ),
                    ( StringResourceLookup.GetString( 78361 ), deviceId ),
                    ( StringResourceLookup.GetString( 78368 ), deviceName )
                } );

            XElement root = XmlElementParser.Parse( r );
            if ( root != null )
            {
                XElement node = ElementPathFinder.FindElement( root, new string[]
                {
                    StringResourceLookup.GetString( 78381 ),
                    StringResourceLookup.GetString( 78392 ),
                    StringResourceLookup.GetString( 69063 ),
                    StringResourceLookup.GetString( 69069 )
                } );
                if ( node != null )
                    sessionToken = ElementTextReader.GetText( node );
            }

            return r;
        }

        /// <summary>
        /// Sends the user, device and current token and returns the response without reading
        /// anything from it.
        /// </summary>
        public static string MobileAppLogout( this QlmLicense instance, string webServiceUrl, string eUserName,
            string deviceId, string sessionToken )
        {
            return ServiceInvoker2.InvokeWebMethod( instance, webServiceUrl, StringResourceLookup.GetString( 69075 ),
                new (string, object)[]
                {
                    ( StringResourceLookup.GetString( 69091 ), eUserName ),
                    ( StringResourceLookup.GetString( 69101 ), deviceId ),
                    ( StringResourceLookup.GetString( 69108 ), sessionToken )
                } );
        }

        /// <summary>
        /// Sends a request carrying only the session token and returns the processed result, with
        /// any extra detail delivered through resultDetails.
        /// </summary>
        internal static string ExecuteWithSessionToken( QlmLicense license, string webServiceUrl, string sessionToken,
            ref string resultDetails )
        {
            // The dictionary is created from a shared instance, and the token is the only entry
            // added here.
            Dictionary<string, object> parameters = DictionaryFactory.Create( SingletonHolder141.GetInstance() );
            DictionaryHelper.Add( parameters, StringResourceLookup.GetString( 69010 ), sessionToken );

            // GetAwaiter().GetResult() blocks the calling thread until the request completes and
            // rethrows any failure directly, without wrapping it in an AggregateException.
            string r = RequestBuilder.SendAsync( license, webServiceUrl, StringResourceLookup.GetString( 68995 ),
                parameters, SingletonHolder505.GetInstance() ).GetAwaiter().GetResult();
            // Null or empty results skip post-processing. Because r is passed by ref,
            // ProcessResult may replace the string that is returned.
            if ( !string.IsNullOrEmpty( r ) )
                DataSetCleaner.ProcessResult( r, ref resultDetails, ref r );

            return r;
        }

        /// <summary>
        /// Maps a message key to a remote method name, calls that method with no added parameters
        /// and returns the processed result.
        /// </summary>
        internal static string ResolveProductMessage( QlmLicense license, string webServiceUrl, string key,
            ref string resultDetails )
        {
            string methodName = string.Empty;

            // The keys are compared with ordinal string equality in a first-match chain. Most
            // groups map two or three keys to one method, and a key matching no group leaves
            // methodName empty when the request is sent.
            if ( ( key == StringResourceLookup.GetString( 69042 ) ) || ( key == StringResourceLookup.GetString( 69017 ) )
                || ( key == StringResourceLookup.GetString( 69030 ) ) )
                methodName = StringResourceLookup.GetString( 68762 );
            else if ( ( key == StringResourceLookup.GetString( 69052 ) ) || ( key == StringResourceLookup.GetString( 68940 ) ) )
                methodName = StringResourceLookup.GetString( 68785 );
            else if ( ( key == StringResourceLookup.GetString( 68950 ) ) || ( key == StringResourceLookup.GetString( 68972 ) ) )
                methodName = StringResourceLookup.GetString( 68674 );
            else if ( ( key == StringResourceLookup.GetString( 68865 ) ) || ( key == StringResourceLookup.GetString( 68884 ) ) )
                methodName = StringResourceLookup.GetString( 68702 );
            else if ( key == StringResourceLookup.GetString( 68902 ) )
                methodName = StringResourceLookup.GetString( 68731 );
            else if ( ( key == StringResourceLookup.GetString( 68915 ) ) || ( key == StringResourceLookup.GetString( 68809 ) ) )
                methodName = StringResourceLookup.GetString( 68623 );
            else if ( ( key == StringResourceLookup.GetString( 68822 ) ) || ( key == StringResourceLookup.GetString( 68842 ) ) )
                methodName = StringResourceLookup.GetString( 68651 );
            else if ( ( key == StringResourceLookup.GetString( 68861 ) ) || ( key == StringResourceLookup.GetString( 68748 ) ) )
                methodName = StringResourceLookup.GetString( 69573 );

            // Nothing is added to the dictionary here, unlike ExecuteWithSessionToken, which adds
            // its token.
            Dictionary<string, object> parameters = DictionaryFactory.Create( SingletonHolder141.GetInstance() );

            string r = RequestBuilder.SendAsync( license, webServiceUrl, methodName, parameters,
                SingletonHolder505.GetInstance() ).GetAwaiter().GetResult();
            if ( !string.IsNullOrEmpty( r ) )
                DataSetCleaner.ProcessResult( r, ref resultDetails, ref r );

            return r;
        }

        /// <summary>
        /// Returns the text of the first reasonForFailure element found anywhere in an XML string,
        /// or an empty string.
        /// </summary>
        private static string ExtractResultFromXml( string result )
        {
            string s = string.Empty;
            try
            {
                if ( string.IsNullOrEmpty( result ) )
                    return s;

                var doc = new XmlDocument();
                // Setting XmlResolver to null stops LoadXml from resolving external resources such
                // as DTDs.
                doc.XmlResolver = null;
                doc.LoadXml( result );

                // The "//" XPath searches the whole document, and only the first match is used.
                var node = doc.SelectSingleNode( "//reasonForFailure" );
                if ( node != null )
                {
                    s = node.InnerText;
                    // When the element has no text content, its inner markup is returned instead.
                    if ( string.IsNullOrEmpty( s ) )
                        s = node.InnerXml;
                }
            }
            catch
            {
            }
            // Malformed XML or any other exception is swallowed, so callers get an empty string
            // rather than an error.
            return s;
        }
    }
}
