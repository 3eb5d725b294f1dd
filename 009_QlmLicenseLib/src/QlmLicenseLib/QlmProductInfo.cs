/*
 * Holds descriptive data for a product: name, id, major and minor version, release date, a
 * features string, details of the latest available version and free-form product data. It is a
 * COM-visible class with a fixed ProgId and GUID that implements IQlmProductInfo. Every property
 * reads and writes its backing field without checks.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    [ProgIdAttribute(ProgId = "Bratelor.QlmProductInfo")]
    [GuidAttribute("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
    [ComVisibleAttribute(true)]
    [ToolboxItem(false)]
    public class QlmProductInfo : IQlmProductInfo
    {
        // Fields

        private string m_name;
        private int m_id;
        private int m_vermaj;
        private int m_vermin;
        private DateTime m_date;
        private string m_features;
        private string m_latestVersion;
        private string m_latestVersionUrl;
        private string m_latestVersionNotes;
        private string m_productData;

        /// <summary>
        /// Leaves every field at its default: null strings, zero numbers and DateTime.MinValue.
        /// </summary>
        public QlmProductInfo()
        {
        }
        /// <summary>
        /// Sets only the name, id and versions; ReleaseDate stays DateTime.MinValue and the string
        /// properties stay null until they are assigned.
        /// </summary>
        public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
        {
            m_name = productName;
            m_id = productID;
            m_vermaj = majorVersion;
            m_vermin = minorVersion;
        }

        public string ProductName
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int ProductID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public int MajorVersion 
        { 
            // There is no range check, so any int, including a negative one, is stored.
            get { return m_vermaj; } 
            set { m_vermaj = value; } 
        }
        
        public int MinorVersion 
        { 
            get { return m_vermin; } 
            set { m_vermin = value; } 
        }
        
        public DateTime ReleaseDate 
        { 
            get { return m_date; } 
            set { m_date = value; } 
        }

        public string Features
        {
            get { return m_features; }
            set { m_features = value; }
        }

        public string LatestVersion
        {
            get { return m_latestVersion; }
            set { m_latestVersion = value; }
        }

        public string LatestVersionUrl
        {
            get { return m_latestVersionUrl; }
            set { m_latestVersionUrl = value; }
        }

        public string LatestVersionNotes
        {
            get { return m_latestVersionNotes; }
            set { m_latestVersionNotes = value; }
        }

        public string ProductData
        {
            get { return m_productData; }
            set { m_productData = value; }
        }
    }
}
