/*
 * Holds the parameters for issuing keys: an email string, a product ID, major and minor version, a
 * quantity, and maintenance, generic and multiple-activation flags. It also holds a version
 * string, a feature array, user data, an affiliate ID, an expiry date and an expiry duration. Each
 * property reads and writes its private field directly without validation.
 */
using System;
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IssueActivationKeyRequest
    {
        private string _eEmail;
        private int _productId;
        private int _majorVersion;
        private int _minorVersion;
        /// <summary>
        /// quantity is an unchecked int that defaults to 0. This request has a single count,
        /// whereas IssueActivationKeyExRequest has separate key, seat and floating-seat counts.
        /// </summary>
        private int _quantity;
        private bool _maintenance;
        private bool _generic;
        private bool _multipleActivationsKey;
        private string _qlmVersion;
        /// <summary>
        /// The array reference is stored and returned as-is, so callers that keep it can still
        /// change its elements.
        /// </summary>
        private int[] _features;
        private string _userData1;
        private string _affiliateID;
        /// <summary>
        /// Unlike in IssueActivationKeyExRequest, expiryDate here sits behind a property, and it is
        /// DateTime.MinValue when unset. expiryDuration beside it is a separate int, and no link
        /// between the two is enforced.
        /// </summary>
        private DateTime _expiryDate;
        private int _expiryDuration;

        public string eEmail
        {
            get { return this._eEmail; }
            set { this._eEmail = value; }
        }

        public int productId
        {
            get { return this._productId; }
            set { this._productId = value; }
        }

        public int majorVersion
        {
            get { return this._majorVersion; }
            set { this._majorVersion = value; }
        }

        public int minorVersion
        {
            get { return this._minorVersion; }
            set { this._minorVersion = value; }
        }

        public int quantity
        {
            get { return this._quantity; }
            set { this._quantity = value; }
        }

        public bool maintenance
        {
            get { return this._maintenance; }
            set { this._maintenance = value; }
        }

        public bool generic
        {
            get { return this._generic; }
            set { this._generic = value; }
        }

        public bool multipleActivationsKey
        {
            get { return this._multipleActivationsKey; }
            set { this._multipleActivationsKey = value; }
        }

        public string qlmVersion
        {
            get { return this._qlmVersion; }
            set { this._qlmVersion = value; }
        }

        public int[] features
        {
            get { return this._features; }
            set { this._features = value; }
        }

        public string userData1
        {
            get { return this._userData1; }
            set { this._userData1 = value; }
        }

        public string affiliateID
        {
            get { return this._affiliateID; }
            set { this._affiliateID = value; }
        }

        public DateTime expiryDate
        {
            get { return this._expiryDate; }
            set { this._expiryDate = value; }
        }

        public int expiryDuration
        {
            get { return this._expiryDuration; }
            set { this._expiryDuration = value; }
        }
    }
}
