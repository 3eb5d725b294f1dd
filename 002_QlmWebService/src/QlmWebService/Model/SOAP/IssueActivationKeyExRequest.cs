/*
 * Carries the parameters for issuing keys: an email string, a product ID and major/minor version,
 * and counts of keys, seats and floating seats. It also holds maintenance, generic and
 * multiple-activation flags, a version string, a feature array, user data, an affiliate ID, an
 * expiry date and duration, and an order ID and status. Every property is a pass-through to its
 * private field with no validation, so unset ints are 0, bools are false, and strings and the
 * array are null.
 */
using System;
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IssueActivationKeyExRequest
    {
        private string _eEmail;
        private int _productId;
        private int _majorVersion;
        private int _minorVersion;
        /// <summary>
        /// numKeysToIssue, numSeats and numFloatingSeats are independent ints. Nothing here
        /// requires them to be positive or relates them to one another.
        /// </summary>
        private int _numKeysToIssue;
        private int _numSeats;
        private int _numFloatingSeats;
        private bool _maintenance;
        private bool _generic;


        private bool _multipleActivationsKey;
        private string _qlmVersion;

        /// <summary>
        /// The features setter keeps the caller's array reference and the getter returns it.
        /// Changing the array's elements after assignment therefore changes what this request
        /// holds.
        /// </summary>
        private int[] _features;
        private string _userData1;
        private string _affiliateID;
        /// <summary>
        /// expiryDate is a public field, not a property over a backing field like the other
        /// members. If it is never assigned, it holds DateTime.MinValue.
        /// </summary>
        public DateTime expiryDate;

        private int _expiryDuration;
        private string _orderID;
        private int _orderStatus;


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

        public int numKeysToIssue
        {
            get { return this._numKeysToIssue; }
            set { this._numKeysToIssue = value; }
        }

        public int numSeats
        {
            get { return this._numSeats; }
            set { this._numSeats = value; }
        }

        public int numFloatingSeats
        {
            get { return this._numFloatingSeats; }
            set { this._numFloatingSeats = value; }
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

        public int expiryDuration
        {
            get { return this._expiryDuration; }
            set { this._expiryDuration = value; }
        }

        public string orderID
        {
            get { return this._orderID; }
            set { this._orderID = value; }
        }

        public int orderStatus
        {
            get { return this._orderStatus; }
            set { this._orderStatus = value; }
        }
    }
}
