/*
 * Defines plain request containers for license-validation calls. Each class keeps caller-supplied
 * values in private fields behind public get/set properties, with no constructor logic, validation
 * or methods that act on the data. Nothing here shares state between instances or needs any order
 * of calls. Code that reads a request sees exactly what was assigned: null for unset strings, 0
 * for unset Int32 values and false for unset Boolean values. One class extends another by
 * inheritance, and several classes are empty and carry no data at all.
 */
using System;
using System.Xml.Serialization;
using QlmLicenseLib;

namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Groups an extension key and name with a product number, a major/minor version pair and a
    /// public key string. The setters store values unchanged, so a null key or a version of 0
    /// reaches the consumer as is, and any range or format check has to happen where the request is
    /// read.
    /// </summary>
    public class ValidateExtensionLicenseRequest
    {
        private System.String _eLicenseKey;
        private System.String _extensionName;
        private System.Int32 _productID;
        private System.Int32 _majorVersion;
        private System.Int32 _minorVersion;
        private System.String _publicKey;
        public System.String eLicenseKey
        {
            get { return this._eLicenseKey; }
            set { this._eLicenseKey = value; }
        }
        public System.String extensionName
        {
            get { return this._extensionName; }
            set { this._extensionName = value; }
        }
        public System.Int32 productID
        {
            get { return this._productID; }
            set { this._productID = value; }
        }
        public System.Int32 majorVersion
        {
            get { return this._majorVersion; }
            set { this._majorVersion = value; }
        }
        public System.Int32 minorVersion
        {
            get { return this._minorVersion; }
            set { this._minorVersion = value; }
        }
        public System.String publicKey
        {
            get { return this._publicKey; }
            set { this._publicKey = value; }
        }
    }
    /// <summary>
    /// Declares no members, so an instance carries no input and only its type sets it apart from
    /// the other request classes.
    /// </summary>
    public class ValidateLicenseRequest
    {
    }
    /// <summary>
    /// Carries eight strings describing a key, a machine and the caller, all null by default.
    /// ValidateLicenseKeyExRequest repeats these same eight properties with identical names instead
    /// of inheriting them, so a change to one list is not reflected in the other.
    /// </summary>
    public class ValidateLicenseKeyRequest
    {
        private System.String _activationKey;
        private System.String _computerKey;
        private System.String _computerID;
        private System.String _computerName;
        private System.String _qlmVersion;
        private System.String _userData1;
        private System.String _affiliateID;
        private System.String _email;
        public System.String activationKey
        {
            get { return this._activationKey; }
            set { this._activationKey = value; }
        }
        public System.String computerKey
        {
            get { return this._computerKey; }
            set { this._computerKey = value; }
        }
        public System.String computerID
        {
            get { return this._computerID; }
            set { this._computerID = value; }
        }
        public System.String computerName
        {
            get { return this._computerName; }
            set { this._computerName = value; }
        }
        public System.String qlmVersion
        {
            get { return this._qlmVersion; }
            set { this._qlmVersion = value; }
        }
        public System.String userData1
        {
            get { return this._userData1; }
            set { this._userData1 = value; }
        }
        public System.String affiliateID
        {
            get { return this._affiliateID; }
            set { this._affiliateID = value; }
        }
        public System.String email
        {
            get { return this._email; }
            set { this._email = value; }
        }
    }
    /// <summary>
    /// Adds a product number, a major/minor version pair and two flags to the eight strings of
    /// ValidateLicenseKeyRequest. Because it is a separate class, an instance cannot be passed
    /// where a ValidateLicenseKeyRequest is expected without copying the values across.
    /// </summary>
    public class ValidateLicenseKeyExRequest
    {
        private System.String _activationKey;
        private System.String _computerKey;
        private System.String _computerID;
        private System.String _computerName;
        private System.String _qlmVersion;
        private System.String _userData1;
        private System.String _affiliateID;
        private System.String _email;
        /// <summary>
        /// Int32 members read 0 when never assigned, so a receiver cannot tell an explicit 0 from a
        /// missing value.
        /// </summary>
        private System.Int32 _productID;
        private System.Int32 _majorVersion;
        private System.Int32 _minorVersion;

        /// <summary>
        /// Both flags default to false, so a caller that omits them gets false for oaep and sign
        /// alike.
        /// </summary>
        private System.Boolean _oaep;
        private System.Boolean _sign;
        public System.String activationKey
        {
            get { return this._activationKey; }
            set { this._activationKey = value; }
        }
        public System.String computerKey
        {
            get { return this._computerKey; }
            set { this._computerKey = value; }
        }
        public System.String computerID
        {
            get { return this._computerID; }
            set { this._computerID = value; }
        }
        public System.String computerName
        {
            get { return this._computerName; }
            set { this._computerName = value; }
        }
        public System.String qlmVersion
        {
            get { return this._qlmVersion; }
            set { this._qlmVersion = value; }
        }
        public System.String userData1
        {
            get { return this._userData1; }
            set { this._userData1 = value; }
        }
        public System.String affiliateID
        {
            get { return this._affiliateID; }
            set { this._affiliateID = value; }
        }
        public System.String email
        {
            get { return this._email; }
            set { this._email = value; }
        }
        public System.Int32 productID
        {
            get { return this._productID; }
            set { this._productID = value; }
        }
        public System.Int32 majorVersion
        {
            get { return this._majorVersion; }
            set { this._majorVersion = value; }
        }
        public System.Int32 minorVersion
        {
            get { return this._minorVersion; }
            set { this._minorVersion = value; }
        }
        public System.Boolean oaep
        {
            get { return this._oaep; }
            set { this._oaep = value; }
        }
        public System.Boolean sign
        {
            get { return this._sign; }
            set { this._sign = value; }
        }
    }
    /// <summary>
    /// Inherits all thirteen properties of ValidateLicenseKeyExRequest and adds one string. An
    /// instance can therefore be passed wherever the base type is expected, but aLogUserData1 is
    /// not visible through a base-type reference.
    /// </summary>
    public class ValidateLicenseKeyEx2Request : ValidateLicenseKeyExRequest
    {
        private System.String _aLogUserData1;
        public System.String aLogUserData1
        {
            get { return this._aLogUserData1; }
            set { this._aLogUserData1 = value; }
        }
    }
    /// <summary>
    /// Like the two empty classes after it, declares no members and carries no input.
    /// </summary>
    public class ValidateProductsXmlRequest
    {
    }
    public class ValidateQlmDllRequest
    {
    }
    public class ValidateQlmProvidersRequest
    {
    }
}
