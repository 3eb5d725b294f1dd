/*
 * Two request types for creating activation keys with an expiry, each a set of private fields
 * behind unchecked get/set properties. _CreateActivationKeyWithExpiryDateEx3Request does not
 * inherit from the Ex2 type; it repeats every Ex2 field and adds numKeysToCreate,
 * numFloatingSeats, maintenance and generic. A field changed in one class is therefore not
 * reflected in the other. Both carry expiryDate and expiryDuration side by side, and nothing here
 * chooses between them.
 */
using System;
using System.Data.SqlClient;
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;

namespace QlmWebService.Controllers
{
    /// <summary>
    /// Superset of the Ex2 request, written out in full rather than derived from it.
    /// </summary>
    public class _CreateActivationKeyWithExpiryDateEx3Request
        {
            string _eEmail;
            public string eEmail { get { return _eEmail; } set { _eEmail = value; } }        
            int _productID;
            public int productID { get { return _productID; } set { _productID = value; } }        
            int _majorVersion;
            public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }        
            int _minorVersion;
            public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }        
            string _features;
            public string features { get { return _features; } set { _features = value; } }         
            /// <summary>
            /// Stays 0 when the caller sets nothing; no minimum or maximum is enforced here.
            /// </summary>
            int _numKeysToCreate;
            public int numKeysToCreate { get { return _numKeysToCreate; } set { _numKeysToCreate = value; } }        
            int _quantity;
            public int quantity { get { return _quantity; } set { _quantity = value; } }        
            /// <summary>
            /// Int like quantity, so an omitted seat count arrives as 0, not as a missing value.
            /// </summary>
            int _numFloatingSeats;
            public int numFloatingSeats { get { return _numFloatingSeats; } set { _numFloatingSeats = value; } }        
            bool _useMultipleActivationsKey;
            public bool useMultipleActivationsKey { get { return _useMultipleActivationsKey; } set { _useMultipleActivationsKey = value; } }        
            string _qlmVersion;
            public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }        
            string _vendor;
            public string vendor { get { return _vendor; } set { _vendor = value; } }        
            string _userData1;
            public string userData1 { get { return _userData1; } set { _userData1 = value; } }        
            string _affiliateID;
            public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }        
            /// <summary>
            /// A DateTime is a value type, so an unset expiryDate holds DateTime.MinValue rather
            /// than null, and callers cannot tell "no date" from that value.
            /// </summary>
            DateTime _expiryDate;
            public DateTime expiryDate { get { return _expiryDate; } set { _expiryDate = value; } }        
            /// <summary>
            /// Defaults to 0; with expiryDate also unset, a request carries no expiry information
            /// that this class could distinguish from zero.
            /// </summary>
            int _expiryDuration;
            public int expiryDuration { get { return _expiryDuration; } set { _expiryDuration = value; } }
        
        bool _maintenance;
        public bool maintenance { get { return _maintenance; } set { _maintenance = value; } }
        
        /// <summary>
        /// Defaults to false, as does maintenance, when a request omits it.
        /// </summary>
        bool _generic;
        public bool generic { get { return _generic; } set { _generic = value; } }
        }
/// <summary>
/// Older, smaller shape of the expiry request: it lacks numKeysToCreate, numFloatingSeats,
/// maintenance and generic, so code reading those values needs the Ex3 type.
/// </summary>
public class _CreateActivationKeyWithExpiryDateEx2Request
        {
            string _eEmail;
            public string eEmail { get { return _eEmail; } set { _eEmail = value; } }        
            int _productID;
            public int productID { get { return _productID; } set { _productID = value; } }        
            int _majorVersion;
            public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }        
            int _minorVersion;
            public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }        
            string _features;
            public string features { get { return _features; } set { _features = value; } }        
            int _quantity;
            public int quantity { get { return _quantity; } set { _quantity = value; } }        
            bool _useMultipleActivationsKey;
            public bool useMultipleActivationsKey { get { return _useMultipleActivationsKey; } set { _useMultipleActivationsKey = value; } }        
            string _qlmVersion;
            public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }        
            string _vendor;
            public string vendor { get { return _vendor; } set { _vendor = value; } }        
            string _userData1;
            public string userData1 { get { return _userData1; } set { _userData1 = value; } }        
            string _affiliateID;
            public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }        
            DateTime _expiryDate;
            public DateTime expiryDate { get { return _expiryDate; } set { _expiryDate = value; } }        
            int _expiryDuration;
            public int expiryDuration { get { return _expiryDuration; } set { _expiryDuration = value; } }
            }
}
