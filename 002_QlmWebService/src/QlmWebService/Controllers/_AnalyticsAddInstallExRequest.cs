/*
 * Holds the data of one install record: software, OS and computer details, key values, a trial
 * flag, product name and version, and three free-form custom fields. Every field is private, sits
 * behind a plain get/set property and is stored without checks. No logic or shared state lives
 * here, and the type neither inherits from nor is shared with the activation requests.
 */
using System.Data.SqlClient;
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;

namespace QlmWebService.Controllers
{
    public class _AnalyticsAddInstallExRequest
        {
            string _eSoftwareVersion;
            public string eSoftwareVersion { get { return _eSoftwareVersion; } set { _eSoftwareVersion = value; } }
        
        string _osVersion;
        public string osVersion { get { return _osVersion; } set { _osVersion = value; } }
        
        string _computerName;
        public string computerName { get { return _computerName; } set { _computerName = value; } }
        
        string _computerID;
        public string computerID { get { return _computerID; } set { _computerID = value; } }
        
        string _activationKey;
        public string activationKey { get { return _activationKey; } set { _activationKey = value; } }
        
        string _computerKey;
        public string computerKey { get { return _computerKey; } set { _computerKey = value; } }
        
        /// <summary>
        /// Stays false when omitted, so an install reported without this value counts as not a
        /// trial.
        /// </summary>
        bool _trial;
        public bool trial { get { return _trial; } set { _trial = value; } }
        
        string _productName;
        public string productName { get { return _productName; } set { _productName = value; } }
        
        /// <summary>
        /// Version numbers are ints and default to 0 when unset.
        /// </summary>
        int _majorVersion;
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        
        int _minorVersion;
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        
        /// <summary>
        /// The three custom strings are stored as given; nothing here limits their length or
        /// content.
        /// </summary>
        string _customData1;
        public string customData1 { get { return _customData1; } set { _customData1 = value; } }
        
        string _customData2;
        public string customData2 { get { return _customData2; } set { _customData2 = value; } }
        
        string _customData3;
        public string customData3 { get { return _customData3; } set { _customData3 = value; } }
        }
}
