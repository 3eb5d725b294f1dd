/*
 * Request types that carry the inputs of key activation calls, each built from private fields
 * exposed through public get/set properties with no checks, so any value, null included, is stored
 * as given. The key-based requests form one inheritance chain: _ActivateKeyExRequest holds the
 * key, machine, product and version data, and each subclass down to _ActivateKeyForUserEx5Request
 * adds a field or two, so an instance of a later class carries every field of the earlier ones.
 * The authorization-code requests form a shorter chain of their own. The by-field and
 * basic-authentication requests stand alone and repeat the shared fields instead of inheriting
 * them. No type holds logic or shared state.
 */
using System.Data.SqlClient;
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;

namespace QlmWebService.Controllers
{
    /// <summary>
    /// Root of the key activation chain: the key plus the computer, product and version fields that
    /// every subclass down to _ActivateKeyForUserEx5Request inherits without change.
    /// </summary>
    public class _ActivateKeyExRequest
        {
            string _eActivationKey;
            public string eActivationKey { get { return _eActivationKey; } set { _eActivationKey = value; } }
        
        string _pcid;
        public string pcid { get { return _pcid; } set { _pcid = value; } }
        
        string _computerName;
        public string computerName { get { return _computerName; } set { _computerName = value; } }
        
        /// <summary>
        /// Int properties stay 0 when never set, so an unset product or version cannot be told
        /// apart from an explicit 0 by this class alone.
        /// </summary>
        int _productID;
        public int productID { get { return _productID; } set { _productID = value; } }
        
        int _majorVersion;
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        
        int _minorVersion;
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        string _qlmVersion;
        public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }        
        string _userData1;
        public string userData1 { get { return _userData1; } set { _userData1 = value; } }
        
        string _affiliateID;
        public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }
        }
          
        /// <summary>
        /// Adds only email; the backing fields are private to each level, so subclasses reach
        /// inherited values only through the public properties.
        /// </summary>
        public class _ActivateKeyForUserRequest : _ActivateKeyExRequest
        {
            string _email;
            public string email { get { return _email; } set { _email = value; } }
        }
/// <summary>
/// Adds computerType, which the by-field and authorization-code requests declare separately rather
/// than sharing through this chain.
/// </summary>
public class _ActivateKeyForUserExRequest : _ActivateKeyForUserRequest
            {
            int _computerType;
            public int computerType { get { return _computerType; } set { _computerType = value; } }
        }
public class _ActivateKeyForUserEx2Request : _ActivateKeyForUserExRequest
            {
            /// <summary>
            /// Stays false unless set, so an omitted flag is indistinguishable from an explicit
            /// false.
            /// </summary>
            bool _privacyConsent;
            public bool privacyConsent { get { return _privacyConsent; } set { _privacyConsent = value; } }
        }

public class _ActivateKeyForUserEx3Request : _ActivateKeyForUserEx2Request
            {
            string _clientVersion;
            public string clientVersion { get { return _clientVersion; } set { _clientVersion = value; } }
        }
public class _ActivateKeyForUserEx4Request : _ActivateKeyForUserEx3Request
            {
            /// <summary>
            /// Like privacyConsent, this defaults to false, so a request that leaves it out reads
            /// the same as one that sets it to false.
            /// </summary>
            bool _incrementActivationCount;
            public bool incrementActivationCount { get { return _incrementActivationCount; } set { _incrementActivationCount = value; } }
        }

        public class _ActivateKeyForUserEx5Request : _ActivateKeyForUserEx4Request
            {
            /// <summary>
            /// Held as a string, not a bool; nothing in this class parses or checks its content.
            /// </summary>
            string _enforceProductProperties;
            public string enforceProductProperties { get { return _enforceProductProperties; } set { _enforceProductProperties = value; } }
        }

/// <summary>
/// Stands outside the key chain and copies its fields by hand, so a field added to
/// _ActivateKeyExRequest does not appear here unless it is added again.
/// </summary>
public class _ActivateKeyByFieldRequest
        {
            string _eFieldName;
            public string eFieldName { get { return _eFieldName; } set { _eFieldName = value; } }
        
        string _fieldValue;
        public string fieldValue { get { return _fieldValue; } set { _fieldValue = value; } }
        
        string _email;
        public string email { get { return _email; } set { _email = value; } }
        
        string _pcid;
        public string pcid { get { return _pcid; } set { _pcid = value; } }        
        string _computerName;
        public string computerName { get { return _computerName; } set { _computerName = value; } }        
        int _productID;
        public int productID { get { return _productID; } set { _productID = value; } }        
        int _majorVersion;
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }        
        int _minorVersion;
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }        
        string _qlmVersion;
        public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }        
        string _userData1;
        public string userData1 { get { return _userData1; } set { _userData1 = value; } }        
        string _affiliateID;
        public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }        
        int _computerType;
        public int computerType { get { return _computerType; } set { _computerType = value; } }
        }
        
        /// <summary>
        /// Base of the authorization-code chain; it repeats the machine, product and version fields
        /// of _ActivateKeyExRequest but shares no type with it.
        /// </summary>
        public class _ActivateKeyByAuthorizationCodeRequest
        {
            string _eAuthCode;
            public string eAuthCode { get { return _eAuthCode; } set { _eAuthCode = value; } }        
            string _pcid;
            public string pcid { get { return _pcid; } set { _pcid = value; } }        
            string _computerName;
            public string computerName { get { return _computerName; } set { _computerName = value; } }        
            int _productID;
            public int productID { get { return _productID; } set { _productID = value; } }        
            int _majorVersion;
            public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }        
            int _minorVersion;
            public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }        
            string _qlmVersion;
            public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }        
            string _userData1;
            public string userData1 { get { return _userData1; } set { _userData1 = value; } }        
            string _affiliateID;
            public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }        
            int _computerType;
            public int computerType { get { return _computerType; } set { _computerType = value; } }
        }
/// <summary>
/// Adds email and appVersion on top of the authorization-code fields; appVersion here plays the
/// part that clientVersion plays in the key chain, as a separate string.
/// </summary>
public class _ActivateKeyByAuthorizationCodeExRequest : _ActivateKeyByAuthorizationCodeRequest
            {
            string _email;
            public string email { get { return _email; } set { _email = value; } }        
            string _appVersion;
            public string appVersion { get { return _appVersion; } set { _appVersion = value; } }
        }
public class _ActivateKeyByAuthorizationCodeEx2Request : _ActivateKeyByAuthorizationCodeExRequest
            {
            bool _incrementActivationCount;
            public bool incrementActivationCount { get { return _incrementActivationCount; } set { _incrementActivationCount = value; } }
        
        /// <summary>
        /// Explicit parameterless constructor that only calls the base one, so the type can still
        /// be created without arguments and have its properties set afterwards.
        /// </summary>
        public _ActivateKeyByAuthorizationCodeEx2Request() : base() { }
        }
/// <summary>
/// Standalone request that pairs username and ePwd with the same machine, product and version
/// fields plus appVersion and incrementActivationCount; it inherits from none of the other
/// requests, so each field here must be kept in step by hand.
/// </summary>
public class _ActivateKeyByBasicAuthenticationRequest
        {
            string _username;
            public string username { get { return _username; } set { _username = value; } }        
            string _ePwd;
            public string ePwd { get { return _ePwd; } set { _ePwd = value; } }        
            string _pcid;
            public string pcid { get { return _pcid; } set { _pcid = value; } }        
            string _computerName;
            public string computerName { get { return _computerName; } set { _computerName = value; } }        
            int _productID;
            public int productID { get { return _productID; } set { _productID = value; } }        
            int _majorVersion;
            public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }        
            int _minorVersion;
            public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }        
            string _qlmVersion;
            public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }        
            string _userData1;
            public string userData1 { get { return _userData1; } set { _userData1 = value; } }        
            string _affiliateID;
            public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }        
            int _computerType;
            public int computerType { get { return _computerType; } set { _computerType = value; } }        
            string _appVersion;
            public string appVersion { get { return _appVersion; } set { _appVersion = value; } }        
            bool _incrementActivationCount;
            public bool incrementActivationCount { get { return _incrementActivationCount; } set { _incrementActivationCount = value; } }
        }
}
