using System;
using System.Data.SqlClient;

using QlmDbContext.Models;
using Microsoft.EntityFrameworkCore;

namespace QlmDbContext.Models
{
    /*
     Query Class Code
     */
    /// <summary>
    /// model class for: QryActivationAttempt
    /// </summary>
    public class QryActivationAttempt
    {
        private string _activationKey;
        private String _computerName;
        private String _computerId;
        private DateTime? _activationDate;
        private int _id;
        private String _email;
        private String _fullName;
        private String _company;
        private String _productName;
        private String _major;
        private String _minor;
        private int _licenseId;
        private String _licenseModel;
        /// <summary>
        /// ActivationKey
        /// </summary>
        public string ActivationKey { get { return _activationKey; } set { _activationKey = value; } }
        /// <summary>
        /// ComputerName
        /// </summary>
        public String ComputerName { get { return _computerName; } set { _computerName = value; } }
        /// <summary>
        /// ComputerId
        /// </summary>
        public String ComputerId { get { return _computerId; } set { _computerId = value; } }
        /// <summary>
        /// ActivationDate
        /// </summary>
        public DateTime? ActivationDate { get { return _activationDate; } set { _activationDate = value; } }
        /// <summary>
        /// Id
        /// </summary>
        public int Id { get { return _id; } set { _id = value; } }
        /// <summary>
        /// Email
        /// </summary>
        public String Email { get { return _email; } set { _email = value; } }
        /// <summary>
        /// FullName
        /// </summary>
        public String FullName { get { return _fullName; } set { _fullName = value; } }
        /// <summary>
        /// Company
        /// </summary>
        public String Company { get { return _company; } set { _company = value; } }
        /// <summary>
        /// ProductName
        /// </summary>
        public String ProductName { get { return _productName; } set { _productName = value; } }
        /// <summary>
        /// Major
        /// </summary>
        public String Major { get { return _major; } set { _major = value; } }
        /// <summary>
        /// Minor
        /// </summary>
        public String Minor { get { return _minor; } set { _minor = value; } }
        /// <summary>
        /// LicenseId
        /// </summary>
        public int LicenseId { get { return _licenseId; } set { _licenseId = value; } }
        /// <summary>
        /// LicenseModel
        /// </summary>
        public String LicenseModel { get { return _licenseModel; } set { _licenseModel = value; } }
    } // End of Query Class Code
} // end of namespace
