/*
 * Holds one license record and moves it between three forms: ADO.NET DataRows (read by Initialize
 * and InitializeFromActivationLog, and by the two DataSet loaders built on them), a server reply
 * read node by node in LoadLicenseXml, and XmlSerializer XML written by SerializeToXml and read
 * back by DeserializeFromXml after element names and the root have been normalized. Each DateTime
 * value is kept in a field, and XML carries it through a string twin property, while
 * System.Text.Json sees the DateTime property instead. Status decisions combine the integer
 * licenseStatus flags through IsTrue and IsKeyValid. LoadLicenseXml must load every field before
 * it sets returnStatus, because IsLicenseValid reads those fields and can rewrite licenseStatus
 * and ErrorMessage. Most failures are swallowed, so fields keep their defaults instead of the call
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;


namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under the ProgId and Guid above, so COM callers create it through the public
    /// parameterless constructor. XmlRoot sets ZenvoTor as the root element name for both
    /// SerializeToXml and DeserializeFromXml. PropertyChanged is raised only by setters that call
    /// OnPropertyChanged, and only when the new value differs from the old one. Direct field writes
    /// and alias properties such as Keys, PcKey, SubscriptionID and ComputerID never raise it, even
    /// when they change the same value.
    /// </summary>
    [ProgId("Bratelor.LicenseInfo")]
    [Guid("D40AFCE9-0904-4C99-9E25-4D98901DB4D6")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [Serializable]
    [XmlRoot("ZenvoTor")]
    public class LicenseInfo : ILicenseInfo, INotifyPropertyChanged
    {
        #region LicenseInfo_Members
        /// <summary>
        /// Backing field shared by ActivationKey, which notifies, and Keys, which writes it
        /// silently. Initialize passes the current value as its default, so a row without an
        /// ActivationKey column leaves it as it was.
        /// </summary>
        String activationKey = String.Empty;
        /// <summary>
        /// Written straight to the field by Initialize, bypassing the LicenseID property; a missing
        /// or unreadable column gives -1.
        /// </summary>
        int licenseID = -1;
        String computerKey = String.Empty;
        String fullName = String.Empty;
        String company = String.Empty;
        String country = String.Empty;
        String email = String.Empty;
        String affiliateID = String.Empty;

        String latestVersion = String.Empty;
        String eligibleVersion = String.Empty;
        String latestVersionUrl = String.Empty;
        String latestVersionNotes = String.Empty;
        //Date/time of the License Server
        DateTime serverDate = DateTime.MinValue;
        /// <summary>
        /// Set only from the serverVersion node in LoadLicenseXml or from the serverVersion element
        /// during deserialization.
        /// </summary>
        String serverVersion = String.Empty;
        /// <summary>
        /// Overall result of LoadLicenseXml: Error on any exception or failed check, Success
        /// otherwise. The Status property serializes it under the element name status.
        /// </summary>
        ReturnStatus returnStatus = ReturnStatus.NotSet;
        /// <summary>
        /// Holds LicenseStatus values as bit flags, tested with IsTrue rather than compared for
        /// equality. IsLicenseValid can overwrite it with ComputerIDMismatch, which changes the
        /// result of every later IsKeyValid check on this instance.
        /// </summary>
        int licenseStatus = (int)QlmLicenseLib.LicenseStatus.NotSet;
        /// <summary>
        /// -1 is the default here, in Initialize (no default given) and in LoadLicenseXml when the
        /// duration node is absent.
        /// </summary>
        int duration = -1;
        //Cannot have a DateTime Nullable in COM Add-In objects, so it will be a MinValue Date is there is no Expiry Date
        DateTime expiryDate = DateTime.MinValue;
        /// <summary>
        /// Together with newFeatures and newFloatingSeats this drives LicenseUpdatedOnServer:
        /// MinValue, empty and -1 mean that the server sent no change for that value.
        /// </summary>
        DateTime newExpiryDate = DateTime.MinValue;
        //Cannot have a DateTime Nullable in COM Add-In objects, so it will be a MinValue Date is there is no Release Date
        DateTime releaseDate = DateTime.MinValue;
        //Date/Time that the license was activated on the client computer
        DateTime activationDate = DateTime.MinValue;
        DateTime maintenanceRenewalDate = DateTime.MinValue;
        /// <summary>
        /// Like the other date fields, it is written from a DataRow only when the column holds a
        /// real DateTime, and from XML only through OfflineExpiryDateString or LoadLicenseXml.
        /// </summary>
        DateTime offlineExpiryDate = DateTime.MinValue;
        //Last accessed date/time
        DateTime lastAccessedDate = DateTime.MinValue;
        String registeredComputerName = String.Empty;
        String registeredComputerKey = String.Empty;
        /// <summary>
        /// Shared by RegisteredComputerID and ComputerID, so the registeredComputerID and
        /// computerID XML elements and the ComputerID DataRow column all land here. IsLicenseValid
        /// compares it with the caller's computer ID.
        /// </summary>
        String registeredComputerID = String.Empty;
        String vendorID = String.Empty;
        bool usesAdminEncryption = false;
        String warningMessage = String.Empty;
        /// <summary>
        /// Written by IsLicenseValid, LoadLicenseXml and the error element. The DataSet loaders
        /// have an out parameter with the same name, which shadows this field, so those loaders
        /// never write it.
        /// </summary>
        String errorMessage = String.Empty;
        String infoMessage = String.Empty;
        String floatingLicenseLocation = String.Empty;
        String features = String.Empty;
        String newFeatures = String.Empty;
        String userData = String.Empty;
        String orderID = String.Empty;
        String receiptID = String.Empty;
        /// <summary>
        /// Initialize parses this from text with a default of none, so a missing column resets it
        /// to ELicenseModel.none instead of keeping the previous model.
        /// </summary>
        ELicenseModel licenseModel = ELicenseModel.none;
        EComputerType computerType = EComputerType.None;
        int productID = -1;
        int majorVersion = -1;
        int minorVersion = -1;
        String productName = String.Empty;
        int numLicenses = -1;
        int floatingSeats = -1;
        int newFloatingSeats = -1;
        int activationCount = -1;
        /// <summary>
        /// One field backs ServerErrorCode, ServerResultCode and both integer twins, so errorCode
        /// and resultCode in XML overwrite each other.
        /// </summary>
        EServerErrorCode errorCode = EServerErrorCode.NoError;
        string authorizationCode = string.Empty;
        ELicenseEvent licenseEvent = ELicenseEvent.license_none;
        /// <summary>
        /// Assigned directly by both initializers and by the OrderStatus setter; no change
        /// notification is raised for it.
        /// </summary>
        EOrderStatus orderStatus = EOrderStatus.ENone;
        String comment = string.Empty;
        string legacyKey = string.Empty;
        bool genericLicense = false;
        /// <summary>
        /// The field starts at -1, but Initialize and InitializeFromActivationLog fall back to 1
        /// when the column is missing, and LoadLicenseXml falls back to -1.
        /// </summary>
        int availableLicenses = -1;
        bool revokedLicense = false;
        DateTime orderDate = DateTime.MinValue;
        string productProperties = string.Empty;
        string bundleID = string.Empty;
        /// <summary>
        /// Starts at -2 rather than -1, and Initialize uses the same -2 fallback, so -1 read from a
        /// row stays distinct from an absent value.
        /// </summary>
        int maxReleaseCount = -2;
        int maxReleasePeriodInDays = -2;
        int organizationID = -1;
        string organizationName = string.Empty;
        string userAccountPwd = string.Empty;
        int userID = -1;
        int nonInstalledOrdersCount = -1;

        /// <summary>
        /// The current client version
        /// </summary>
        string clientVersion = string.Empty;

        /// <summary>
        /// The IPv4/IPv6 address of the client consuming the license
        /// </summary>
        string ip_address = string.Empty;

        /// <summary>
        /// The maximum number of remaining server-side deactivations
        /// </summary>
        int remainingDeactivations = -1;

        /// <summary>
        /// (Default: false) Set whether or not the license(s) have Scheduled Maintenance Plan activated on the Floating License server, server-side deactivation is not supported.
        /// </summary>
        bool enableMaintenancePlan = false;

        /// <summary>
        /// Array list of email addresses to receive reminder notification for server-side deactivations when License Server is configured to enable this feature.
        /// </summary>
        string emailDistributionList = string.Empty;

        /// <summary>
        /// Used only by the ServerDateString setter. The T and Z have no format meaning in .NET
        /// custom date patterns and must appear literally in the input text.
        /// </summary>
        string pingDateFormat = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// Email address that was used to activate the online license
        /// </summary>
        string activationEmail = string.Empty;

        /// <summary>
        /// Full Name that was used to activate the online license
        /// </summary>
        string activationFullName = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build instances in
        /// DeserializeFromXml and to create its serializer. Every field takes its value from the
        /// initializers above.
        /// </summary>
        public LicenseInfo(){ }

        #endregion

        /// <summary>
        /// Copies one DataRow from a license query into this instance, column by column. Each
        /// GetValue, GetIntValue, GetDateValue and GetBoolValue call returns its default when the
        /// column is absent, DBNull or unconvertible, so a row with few columns still loads. A null
        /// row makes every helper hit its own catch and return defaults, so the outer catch matters
        /// mainly for the string handling in the OrderStatus block.
        /// </summary>
        public void Initialize(DataRow dr)
        {
            try
            {
                ActivationDate = GetDateValue(dr, "ActivationDate");

                licenseID = GetIntValue(dr, "LicenseID");

                // Defaulting to the current key means that loading a row without this column keeps
                // any key already set.
                ActivationKey = GetValue(dr,"ActivationKey", this.activationKey);

                MaintenanceRenewalDate = GetDateValue(dr, "MaintenanceRenewalDate");

                OfflineExpiryDate = GetDateValue(dr, "OfflineExpiryDate");

                ReleaseDate = GetDateValue(dr, "ReleaseDate");

                LastAccessedDate = GetDateValue(dr, "LastAccessedDate");

                Company = GetValue(dr, "Company", string.Empty);

                Country = GetValue(dr, "Country", string.Empty);

                ComputerKey = GetValue(dr, "ComputerKey", string.Empty);

                // ComputerID and ComputerName are aliases, so these two columns fill
                // registeredComputerID and registeredComputerName.
                ComputerID = GetValue(dr, "ComputerID", "");

                ComputerName = GetValue(dr, "ComputerName", "");

                // SubscriptionDuration and SubscriptionExpiryDate are the column names that feed
                // Duration and ExpiryDate; the row carries no columns named Duration or
                // ExpiryDate.
                Duration = GetIntValue(dr, "SubscriptionDuration");

                Email = GetValue(dr, "Email", string.Empty);

                ExpiryDate = GetDateValue(dr, "SubscriptionExpiryDate");

                Features = GetValue(dr, "Features", string.Empty);

                FloatingLicenseLocation = GetValue(dr, "FloatingLicenseLocation", string.Empty);

                FullName = GetValue(dr, "FullName", string.Empty);

                string val = GetValue(dr, "LicenseModel", "none");
                try
                {
                    // Enum.Parse here is case-sensitive and also accepts numeric text, so a column
                    // holding 2 yields (ELicenseModel)2 even if no member has that value. A name
                    // that does not match throws, the empty catch swallows it, and the model set
                    // just before by the setter stays as it was.
                    LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), val);
                }
                catch { }

                OrderID = GetValue(dr, "OrderID", string.Empty);

                ReceiptID = GetValue(dr, "ReceiptID", string.Empty);

                ProductID = GetIntValue(dr,"ProductID", -1);

                MajorVersion = GetIntValue(dr, "MajorVersion", -1);

                MinorVersion = GetIntValue(dr, "MinorVersion", -1);

                NumLicenses = GetIntValue(dr, "NumLicenses", -1);

                FloatingSeats = GetIntValue(dr, "FloatingSeats",-1);

                // The UserData1 column, not UserData, feeds the UserData property.
                UserData = GetValue(dr, "UserData1", "");

                AffiliateID = GetValue(dr, "AffiliateID", "");

                UserID = GetIntValue(dr, "UserID", -1);

                string val1 = GetValue(dr, "ComputerType", "");
                try
                {
                    // An empty column is skipped instead of parsed, so computerType keeps its
                    // previous value.
                    if (!string.IsNullOrEmpty(val1))
                        ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), val1);
                }
                catch { }

                // Status text may arrive either as an EOrderStatus name, with its leading E, or as
                // an OrderStatus name or number, possibly containing spaces.
                val = GetValue(dr, "OrderStatus", "");
                //It will have a leading E
                try
                {
                    // A value without a leading E is parsed as OrderStatus and cast to
                    // EOrderStatus by number. This keeps the same meaning only while both enums
                    // share their numeric values.
                    if (val.StartsWith("E"))
                        orderStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), val);
                    else
                        orderStatus = (EOrderStatus)((OrderStatus)Enum.Parse(typeof(OrderStatus), val));
                }
                catch
                {
                    // If both parses fail, spaces are removed and an E is added: a value "A B" is
                    // retried as "EAB". If that also fails, orderStatus keeps its previous value.
                    val = "E" + val.Trim().Replace(" ", "");//Retrying EOrderStatus
                    try
                    {
                        orderStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), val);
                    }
                    catch { }
                }

                Comment = GetValue(dr, "Comment", "");

                LegacyKey = GetValue(dr, "LegacyKey", "");

                GenericLicense = GetBoolValue(dr, "GenericLicense", false);

                // A missing column gives 1 here, although the field default is -1.
                AvailableLicenses = GetIntValue(dr, "AvailableLicenses", 1);

                // The Disabled column is what sets RevokedLicense; a value that Convert.ToBoolean
                // cannot read, such as 1 stored as text, falls back to false.
                RevokedLicense = GetBoolValue(dr, "Disabled", false);

                OrderDate = GetDateValue(dr, "OrderDate");

                ActivationCount = GetIntValue(dr, "ActivationCount",-1);

                // The Properties column maps to ProductProperties.
                ProductProperties = GetValue(dr, "Properties", "");

                BundleID = GetValue(dr, "BundleID", "");

                ProductName = GetValue(dr, "ProductName", "");

                // -2 is the fallback for both release limits, matching their field defaults.
                MaxReleaseCount = GetIntValue(dr, "MaxReleaseCount", -2);

                MaxReleasePeriodInDays = GetIntValue(dr, "MaxReleasePeriodInDays", -2);

                OrganizationID = GetIntValue(dr, "OrganizationID", -1);

                OrganizationName = GetValue(dr, "OrganizationName", "");

                ClientVersion = GetValue(dr, "ClientVersion", "");

                IP_Address = GetValue(dr, "IP_Address", "");
                // An empty IP_Address column value counts as absent, so the IPAddress column is
                // tried next.
                if (string.IsNullOrEmpty(ip_address))
                {
                    //Alternate name for License Client ActivationLogReportInfo
                    IP_Address = GetValue(dr, "IPAddress", "");
                }

                EmailDistributionList = GetValue(dr, "EmailDistributionList", "");
            }
            catch { }
        }

        /// <summary>
        /// Loads a row from an activation log. The column set differs from Initialize: it adds
        /// ActivationEmail and ActivationFullName, and it does not read LicenseID, Company,
        /// Country, Comment, LegacyKey, BundleID or the organization and release-limit columns, so
        /// those fields keep whatever value they held before. Failures are swallowed in the same
        /// way as in Initialize.
        /// </summary>
        public void InitializeFromActivationLog(DataRow dr)
        {
            try
            {
                ActivationDate = GetDateValue(dr, "ActivationDate");

                ActivationKey = GetValue(dr, "ActivationKey", this.activationKey);

                ComputerKey = GetValue(dr, "ComputerKey", string.Empty);

                ComputerID = GetValue(dr, "ComputerID", "");

                ComputerName = GetValue(dr, "ComputerName", "");

                Duration = GetIntValue(dr, "SubscriptionDuration");

                Email = GetValue(dr, "Email", string.Empty);

                ExpiryDate = GetDateValue(dr, "SubscriptionExpiryDate");

                Features = GetValue(dr, "Features", string.Empty);

                FloatingLicenseLocation = GetValue(dr, "FloatingLicenseLocation", string.Empty);

                FullName = GetValue(dr, "FullName", string.Empty);

                // Only this loader fills ActivationEmail and ActivationFullName; Initialize leaves
                // them unchanged.
                ActivationEmail = GetValue(dr, "ActivationEmail", string.Empty);

                ActivationFullName = GetValue(dr, "ActivationFullName", string.Empty);

                string val = GetValue(dr, "LicenseModel", "none");
                try
                {
                    LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), val);
                }
                catch { }

                OrderID = GetValue(dr, "OrderID", string.Empty);

                ReceiptID = GetValue(dr, "ReceiptID", string.Empty);

                ProductID = GetIntValue(dr, "ProductID", -1);

                MajorVersion = GetIntValue(dr, "MajorVersion", -1);

                MinorVersion = GetIntValue(dr, "MinorVersion", -1);

                NumLicenses = GetIntValue(dr, "NumLicenses", -1);

                FloatingSeats = GetIntValue(dr, "FloatingSeats", -1);

                MaintenanceRenewalDate = GetDateValue(dr, "MaintenanceRenewalDate");

                OfflineExpiryDate = GetDateValue(dr, "OfflineExpiryDate");

                UserData = GetValue(dr, "UserData1", "");

                AffiliateID = GetValue(dr, "AffiliateID", "");

                MajorVersion = GetIntValue(dr, "MajorVersion", -1);

                MinorVersion = GetIntValue(dr, "MinorVersion", -1);

                UserID = GetIntValue(dr, "UserID", -1);

                string val1 = GetValue(dr, "ComputerType", "");

                try
                {
                    // No empty check here: empty text makes Enum.Parse throw, the catch swallows
                    // it, and computerType stays unchanged.
                    ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), val1);
                }
                catch { }

                val = GetValue(dr, "OrderStatus", "");
                //It will have a leading E
                try
                {
                    // Only the EOrderStatus parse and the E-prefixed retry are tried; a plain
                    // OrderStatus name without a leading E is not mapped the way Initialize maps
                    // it.
                    orderStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), val);
                }
                catch
                {
                    val = "E" + val.Trim().Replace(" ", "");//Retrying EOrderStatus
                    try
                    {
                        orderStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), val);
                    }
                    catch { }
                }

                GenericLicense = GetBoolValue(dr, "GenericLicense", false);

                AvailableLicenses = GetIntValue(dr, "AvailableLicenses", 1);

                RevokedLicense = GetBoolValue(dr, "Disabled", false);

                OrderDate = GetDateValue(dr, "OrderDate");

                ActivationCount = GetIntValue(dr, "ActivationCount", -1);

                ProductProperties = GetValue(dr, "Properties", "");

                ProductName = GetValue(dr, "ProductName", "");
            }
            catch { }
        }

        /// <summary>
        /// Parse a String order status value into an EOrderStatus
        /// </summary>
        /// <param name="orderStatus"></param>
        /// <returns></returns>
        public static EOrderStatus ParseOrderStatus(String orderStatus)
        {
            // ENone is returned when neither the text as given nor its E-prefixed, space-stripped
            // form names an EOrderStatus member; numeric text parses directly.
            EOrderStatus eStatus = EOrderStatus.ENone;
            try
            {
                eStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), orderStatus);
            }
            catch
            {
                orderStatus = "E" + orderStatus.Trim().Replace(" ", "");//Retrying EOrderStatus
                try
                {
                    eStatus = (EOrderStatus)Enum.Parse(typeof(EOrderStatus), orderStatus);
                }
                catch { }
            }
            return eStatus;
        }

        DateTime ParseDate(String date)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                // Empty or null input skips parsing and returns MinValue. The server date layout
                // is tried with seconds and then without; when both fail, TryParseExact leaves dt
                // at MinValue.
                if (!string.IsNullOrEmpty(date))
                {
                    // Format yyyy-MM-dd HH:mm:ss
                    if (!DateTime.TryParseExact(date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    {
                        //Second version of DateTime without the seconds
                        DateTime.TryParseExact(date, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                    }
                }
            }
            catch { }
            return dt;
        }

        #region Public Methods
        /// <summary>
        /// Loads the first row of the XML DataSet provided into this LicenseInfo.
        /// </summary>
        /// <param name="dataSet"></param>
        public bool LoadLicenseInfoFromDataset(string dataSet, out string errorMessage)
        {
            // Returns true only when a first table with at least one row exists; extra rows and
            // tables are ignored.
            bool ok = false;
            // This is the out parameter, which shadows the errorMessage field, so the instance's
            // ErrorMessage stays untouched even on failure.
            errorMessage = string.Empty;
            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null)
                {
                    // An empty DataSet or a null result from LoadDataSetFromXml leaves ok false
                    // with no error message.
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];
                        this.Initialize(dr);
                        ok = true;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return ok;
        }

        /// <summary>
        /// Builds one new LicenseInfo per row of the first table, each filled by Initialize. If an
        /// exception occurs partway, the rows added so far are still returned together with the
        /// exception message.
        /// </summary>
        public static List<ILicenseInfo> LoadLicenseInfoListFromDataset(string dataSet, out string errorMessage)
        {
            errorMessage = string.Empty;
            List<ILicenseInfo> list = new List<ILicenseInfo>();
            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        DataRowCollection rows = ds.Tables[0].Rows;
                        if (rows != null)
                        {
                            foreach (DataRow dr in rows)
                            {
                                ILicenseInfo info = new LicenseInfo();
                                info.Initialize(dr);
                                list.Add(info);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return list;
        }

        /// <summary>
        /// Fills this instance from a server reply whose root element is ZenvoTor, then decides
        /// returnStatus. The statements run in order inside one try, so an exception, for example
        /// from an unknown enum name, stops loading at that point: later fields keep their old
        /// values and returnStatus becomes Error. The computerID argument is used only in the final
        /// validity check.
        /// </summary>
        public void LoadLicenseXml(string licenseXml, string computerID)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml fetches no external DTD or entity while parsing the
                // reply.
                doc.XmlResolver = null;
                doc.LoadXml(licenseXml);
                // Elements are looked up under a root named ZenvoTor, the same root
                // name that XmlRoot gives the serialized form.
                XmlNode parentNode = doc.SelectSingleNode("ZenvoTor");

                // The status node feeds LicenseStatus, the integer flag field, and an absent node
                // gives 0. In SerializeToXml output the element named status carries the
                // ReturnStatus instead.
                LicenseStatus = QlmXmlUtils.GetIntNodeValue(parentNode, "status", 0);
                ServerErrorCode = (EServerErrorCode)QlmXmlUtils.GetIntNodeValue(parentNode, "errorCode", 0);

                string val = QlmXmlUtils.GetStringNodeValue(parentNode, "licenseModel", "");
                // These parses are not wrapped in their own try, so an unrecognized model name
                // aborts the whole load.
                if (!string.IsNullOrEmpty(val))
                    LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "computerType", "");
                if (!string.IsNullOrEmpty(val))
                    computerType = (EComputerType)Enum.Parse(typeof(EComputerType), val);

                // Date nodes go through the server ParseDate overload, so text in any layout other
                // than the two it accepts becomes MinValue rather than an exception.
                val = QlmXmlUtils.GetStringNodeValue(parentNode, "expiryDate", "");
                if (!string.IsNullOrEmpty(val))
                    ExpiryDate = ParseDate(val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "maintenanceRenewalDate", "");
                if (!string.IsNullOrEmpty(val))
                    MaintenanceRenewalDate = ParseDate(val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "offlineExpiryDate", "");
                if (!string.IsNullOrEmpty(val))
                    OfflineExpiryDate = ParseDate(val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "lastAccessedDate", "");
                if (!string.IsNullOrEmpty(val))
                    LastAccessedDate = ParseDate(val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "releaseDate", "");
                if (!string.IsNullOrEmpty(val))
                    ReleaseDate = ParseDate(val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "activationDate", "");
                if (!string.IsNullOrEmpty(val))
                    ActivationDate = ParseDate(val);

                val = QlmXmlUtils.GetStringNodeValue(parentNode, "serverDate", "");
                if (!string.IsNullOrEmpty(val))
                    serverDate = ParseDate(val);
                serverVersion = QlmXmlUtils.GetStringNodeValue(parentNode, "serverVersion", "");

                // Absent-node defaults here (0 seats, 1 license, -1 available) differ from the
                // field and DataRow defaults.
                FloatingSeats = QlmXmlUtils.GetIntNodeValue(parentNode, "floatingSeats", 0);
                NumLicenses = QlmXmlUtils.GetIntNodeValue(parentNode, "numLicenses", 1);
                AvailableLicenses = QlmXmlUtils.GetIntNodeValue(parentNode, "availableLicenses", -1);

                UserData = QlmXmlUtils.GetStringNodeValue(parentNode, "userData", "");
                // The computerID node fills the registered ID that IsLicenseValid later compares
                // with the caller's ID.
                RegisteredComputerID = QlmXmlUtils.GetStringNodeValue(parentNode, "computerID", "");

                //Non encapsulated data
                infoMessage = QlmXmlUtils.GetStringNodeValue(parentNode, "result", "");
                // The errorMessage field is assigned here directly, so the server's error text
                // replaces any earlier message, including with empty text when the node is absent.
                errorMessage = QlmXmlUtils.GetStringNodeValue(parentNode, "error", "");

                //Other properties
                Features = QlmXmlUtils.GetStringNodeValue(parentNode, "features", "");
                Duration = QlmXmlUtils.GetIntNodeValue(parentNode, "duration", -1);
                // The reply uses avkey and pckey for the two keys, the same names that
                // ActivationKey and PcKey use in serialized XML.
                ActivationKey = QlmXmlUtils.GetStringNodeValue(parentNode, "avkey", "");
                ComputerKey = QlmXmlUtils.GetStringNodeValue(parentNode, "pckey", "");

                Company = QlmXmlUtils.GetStringNodeValue(parentNode, "userCompany", "");
                FullName = QlmXmlUtils.GetStringNodeValue(parentNode, "userFullName", "");
                Email = QlmXmlUtils.GetStringNodeValue(parentNode, "userEmail", "");
                OrganizationName = QlmXmlUtils.GetStringNodeValue(parentNode, "userOrganizationName", "");
                Country = QlmXmlUtils.GetStringNodeValue(parentNode, "country", "");

                ProductID = QlmXmlUtils.GetIntNodeValue(parentNode, "productID", -1);
                MajorVersion = QlmXmlUtils.GetIntNodeValue(parentNode, "majorVersion", -1);
                MinorVersion = QlmXmlUtils.GetIntNodeValue(parentNode, "minorVersion", -1);

                ProductProperties = QlmXmlUtils.GetStringNodeValue(parentNode, "productProperties", "");

                // The decision runs in this order: a blocking flag from IsKeyValid gives Error; a
                // status that IsTrue matches with OK gives Success; anything else is decided by
                // IsLicenseValid against the caller's computer ID.
                if (!IsKeyValid(LicenseStatus))
                    returnStatus = ReturnStatus.Error;
                else if (IsTrue(LicenseStatus, (int)QlmLicenseLib.LicenseStatus.OK))
                    returnStatus = ReturnStatus.Success;
                else
                {
                    // IsLicenseValid may change licenseStatus and ErrorMessage, so after this call
                    // those fields reflect the local check rather than the raw server values.
                    bool valid = IsLicenseValid(computerID);
                    if (valid)
                        returnStatus = ReturnStatus.Success;
                    else
                        returnStatus = ReturnStatus.Error;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the load as an Error, and the exception text replaces the
                // error message.
                returnStatus = ReturnStatus.Error;
                errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Writes every public read/write property that is not marked XmlIgnore, under the
        /// XmlElement names, inside a ZenvoTor root. Dates travel only through their string twins.
        /// </summary>
        public string SerializeToXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LicenseInfo));
            string xml = "";
            using (StringWriter writer = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                {
                    serializer.Serialize(xmlWriter, this);
                    // The text is taken from the StringWriter while the XmlWriter is still open,
                    // inside both using blocks.
                    xml = writer.ToString();
                }
            }
            return xml;
        }

        // Deserialize ignoring the root element name
        public static LicenseInfo DeserializeFromXml(string xml)
        {
            //First attempt for user account payload, correct weird named elements that generate errors
            string sanitizeXmlGen1 = NormalizeXmlElementNames(xml);

            // Replace the root element name with the expected one
            sanitizeXmlGen1 = ReplaceRootElement(sanitizeXmlGen1, "ZenvoTor");

            // Deserialize using XmlSerializer
            XmlSerializer serializer = new XmlSerializer(typeof(LicenseInfo));
            // Malformed XML has already thrown in XDocument.Parse. A root other than
            // ZenvoTor or licenseInfo makes Deserialize throw. Nothing here catches
            // either exception.
            using (StringReader reader = new StringReader(sanitizeXmlGen1))
            {
                // XmlSerializer assigns elements in document order, so when two elements share one
                // field (avkey and keys, error and result codes, receiptID and subscriptionID,
                // computerID and registeredComputerID), the later one wins.
                return (LicenseInfo)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Renames the root only when it is exactly licenseInfo with no namespace; any other root
        /// is returned unchanged.
        /// </summary>
        private static string ReplaceRootElement(string xmlFragment, string newRootName)
        {
            var doc = XDocument.Parse(xmlFragment);

            var rootElement = doc.Root;

            if (rootElement != null && rootElement.Name == "licenseInfo")
            {
                rootElement.Name = newRootName;
            }

            // XDocument.ToString omits the XML declaration and indents the output.
            return doc.ToString();
        }

        /// <summary>
        /// Lower-cases the first letter of every element name below the root, at any depth, and
        /// keeps only the local name, so any namespace on a renamed element is dropped. Names that
        /// already start in lower case are left alone.
        /// </summary>
        private static string NormalizeXmlElementNames(string xmlFragment)
        {
            var doc = XDocument.Parse(xmlFragment);

            // Traverse all elements in the document
            foreach (var element in doc.Descendants())
            {
                // Skip the root element
                if (element == doc.Root) continue;

                // UserFullName becomes userFullName, which matches FullName's XmlElement name;
                // names that then match no XmlElement name are still ignored by the serializer.
                if (char.IsUpper(element.Name.LocalName[0])) // Check if the first letter is uppercase
                {
                    // Rename the element to lowercase first letter
                    element.Name = element.Name.LocalName.Substring(0, 1).ToLower() + element.Name.LocalName.Substring(1);
                }
            }

            return doc.ToString();
        }

        #endregion

        /// <summary>
        /// Runs the local checks in priority order and returns at the first one that applies: a
        /// blocking status flag, then a computer ID mismatch, then expiry, then a plain OK flag. A
        /// status that matches none of these returns false without setting any message.
        /// </summary>
        public bool IsLicenseValid(String computerID)
        {
            bool valid = false;
            if (!IsKeyValid(licenseStatus))
            {
                // The message names the computer key when one is present and the activation key
                // otherwise.
                if (string.IsNullOrEmpty(computerKey))
                    ErrorMessage = String.Format(Resources.LocalizedText69, ActivationKey);
                else
                    ErrorMessage = String.Format(Resources.LocalizedText69, ComputerKey);
                valid = false;
            }
            else if (String.Compare(computerID, registeredComputerID, true) != 0)
            {
                // The compare ignores case, so "ABC" matches "abc". A null computerID differs from
                // every non-null registered ID, including an empty one. The status is replaced
                // with the mismatch flag, so this instance then fails IsKeyValid.
                licenseStatus = (int)QlmLicenseLib.LicenseStatus.ComputerIDMismatch;
                valid = false;
            }
            else if (IsTrue(licenseStatus, (int)QlmLicenseLib.LicenseStatus.Expired))
            {
                // Uses local time and rounds away from zero. An expiry 0.4 days ago gives -0.4,
                // which rounds to 0 and stays valid; 0.5 days ago gives -0.5, which rounds to -1
                // and fails; 1.4 days ago rounds to -1 and fails.
                DateTime now = DateTime.Now;
                TimeSpan ts = expiryDate - now;
                long days = (long)Math.Round(ts.TotalDays, MidpointRounding.AwayFromZero);
                if (days < 0)
                {
                    ErrorMessage = String.Format(Resources.LocalizedText62, expiryDate.ToString("d"));
                    valid = false;
                }
                else
                    valid = true;
            }
            else if (IsTrue(licenseStatus, (int)QlmLicenseLib.LicenseStatus.OK))
                valid = true;
            // valid is true only on the expiry and OK branches that did not fail.
            return valid;
        }

        #region Public Properties

        /// <summary>
        /// Defines whether the License Info pertains to the latest server command. Use this property to synchronize
        /// the UI with licenses that have changed on the server.
        /// </summary>
        public bool LicenseUpdatedOnServer
        {
            get
            {
                // True as soon as any of the three new values has moved off its "no change"
                // marker: a real NewExpiryDate, non-empty NewFeatures, or NewFloatingSeats other
                // than -1.
                bool value = ((NewExpiryDate != DateTime.MinValue) || (!String.IsNullOrEmpty(NewFeatures)) || (NewFloatingSeats != -1));
                return value;
            }
        }

        /// <summary>
        /// A status is blocking when IsTrue matches it against any of the five listed flags
        /// (revoked, computer ID mismatch, key blacklisted, maintenance blacklisted, computer ID
        /// blacklisted); otherwise it counts as valid.
        /// </summary>
        bool IsKeyValid(int _status)
        {
            bool valid = false;
            if (IsTrue(_status, (int)QlmLicenseLib.LicenseStatus.RevokedByDistributor) || IsTrue(_status, (int)QlmLicenseLib.LicenseStatus.ComputerIDMismatch)
                || IsTrue(_status, (int)QlmLicenseLib.LicenseStatus.KeyBlacklisted) || IsTrue(_status, (int)QlmLicenseLib.LicenseStatus.MaintenanceBlacklisted)
                || IsTrue(_status, (int)QlmLicenseLib.LicenseStatus.ComputerIDBlacklisted))
                valid = false;
            else
                valid = true;
            return valid;
        }
        /// <summary>
        /// True when one value's bits are a subset of the other's. With 5 and 4: 5&amp;4 = 4 equals
        /// the second value, so true. With 6 and 1: 6&amp;1 = 0 equals neither, so false. With 0 as
        /// either argument, the AND is 0 and the result is always true.
        /// </summary>
        bool IsTrue(int nVal1, int nVal2)
        {
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the column's ToString text, or the default when the column is absent or DBNull.
        /// Any exception, including a null row, also yields the default.
        /// </summary>
        public string GetValue(DataRow dr, string property, string defaultValue)
        {
            try
            {
                if (((dr.Table.Columns[property] != null) && (!dr.IsNull(property))))
                {
                    return dr[property].ToString();
                }
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// The column value must already be a DateTime; a string column throws on the cast, and the
        /// catch returns MinValue.
        /// </summary>
        public DateTime GetDateValue(DataRow dr, string property)
        {
            try
            {
                if (((dr.Table.Columns[property] != null) && (!dr.IsNull(property))))
                    return (DateTime)dr[property];
            }
            catch { }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Same as the overload below but with -1 as the fixed default.
        /// </summary>
        public int GetIntValue(DataRow dr, string property)
        {
            try
            {
                if (((dr.Table.Columns[property] != null) && (!dr.IsNull(property))))
                {
                    object val = dr[property];
                    if (val is int)
                        return (int)dr[property];
                    // Boxed ints are returned directly; other types go through their text. A long
                    // 5 becomes "5" and then 5, while a decimal 3.0 becomes "3.0", fails
                    // Convert.ToInt32 and returns -1.
                    return Convert.ToInt32(val.ToString());
                }
            }
            catch { }
            return -1;
        }

        /// <summary>
        /// Reads an integer column the same way, with a caller-chosen fallback for an absent,
        /// DBNull or unconvertible value.
        /// </summary>
        public int GetIntValue(DataRow dr, string property, int defaultValue)
        {
            try
            {
                if (((dr.Table.Columns[property] != null) && (!dr.IsNull(property))))
                {
                    object val = dr[property];
                    if (val is int)
                        return (int)dr[property];
                    return Convert.ToInt32(val.ToString());
                }
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// Boxed bools are returned directly; anything else is parsed from text.
        /// </summary>
        public bool GetBoolValue(DataRow dr, string property, bool defaultValue)
        {
            try
            {
                if (((dr.Table.Columns[property] != null) && (!dr.IsNull(property))))
                {
                    object val = dr[property];
                    if (val is bool)
                        return (bool)dr[(property)];
                    // Convert.ToBoolean on text accepts only true or false in any letter case, so
                    // a value such as "1" or "Y" throws and the default is returned.
                    return Convert.ToBoolean(val.ToString());
                }
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// WarningMessage
        /// </summary>
        [XmlElement("warning")]
        public string WarningMessage
        {
            get { return warningMessage; }
            set { warningMessage = value; }
        }

        /// <summary>
        /// ErrorMessage
        /// </summary>
        [XmlElement("error")]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// InfoMessage
        /// </summary>
        [XmlElement("result")]
        public string InfoMessage
        {
            get { return infoMessage; }
            set { infoMessage = value; }
        }

        /// <summary>
        /// ActivationKey
        /// </summary>
        [XmlElement("avkey")]
        public string ActivationKey
        {
            get { return activationKey; }
            // Notifies only on an actual change; the Keys property writes the same field without
            // notifying.
            set
            {
                if (this.activationKey != value)
                {
                    this.activationKey = value;
                    OnPropertyChanged("ActivationKey");
                }
            }
        }

        /// <summary>
        /// ComputerKey
        /// </summary>
        [XmlElement("computerKey")]
        public string ComputerKey
        {
            get { return computerKey; }
            // This serializes as computerKey, and PcKey serializes the same field as pckey, so
            // both elements appear in the output.
            set { computerKey = value; }
        }

        /// <summary>
        /// RegisteredComputerName
        /// </summary>
        [XmlElement("registeredComputerName")]
        public string RegisteredComputerName
        {
            get { return registeredComputerName; }
            set { registeredComputerName = value; }
        }

        /// <summary>
        /// RegisteredComputerKey
        /// </summary>
        [XmlElement("registeredComputerKey")]
        public string RegisteredComputerKey
        {
            get { return registeredComputerKey; }
            set { registeredComputerKey = value; }
        }

        /// <summary>
        /// RegisteredComputerID
        /// </summary>
        [XmlElement("registeredComputerID")]
        public string RegisteredComputerID
        {
            get { return registeredComputerID; }
            // Same field as ComputerID, so setting either changes both.
            set { registeredComputerID = value; }
        }

        /// <summary>
        /// FullName
        /// </summary>
        [XmlElement("userFullName")]
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        /// <summary>
        /// Company
        /// </summary>
        [XmlElement("userCompany")]
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        /// <summary>
        /// Country
        /// </summary>
        [XmlElement("country")]
        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        /// <summary>
        /// AffiliateID
        /// </summary>
        [XmlElement("affiliateID")]
        public string AffiliateID
        {
            get { return affiliateID; }
            set { affiliateID = value; }
        }

        /// <summary>
        /// Email
        /// </summary>
        [XmlElement("userEmail")]
        public string Email
        {
            get { return email; }
            set
            {
                // Ordinal comparison, so a change in letter case alone still counts as a change
                // and raises the event.
                if (!String.Equals(this.email, value, StringComparison.Ordinal))
                {
                    this.email = value;
                    OnPropertyChanged("Email");
                }
            }
        }

        /// <summary>
        /// LatestVersion
        /// </summary>
        [XmlElement("latestVersion")]
        public string LatestVersion
        {
            get { return latestVersion; }
            set { latestVersion = value; }
        }

        /// <summary>
        /// EligibleVersion
        /// </summary>
        [XmlElement("eligibleVersion")]
        public string EligibleVersion
        {
            get { return eligibleVersion; }
            set { eligibleVersion = value; }
        }

        /// <summary>
        /// LatestVersionUrl
        /// </summary>
        [XmlElement("latestVersionUrl")]
        public string LatestVersionUrl
        {
            get { return latestVersionUrl; }
            set { latestVersionUrl = value; }
        }

        /// <summary>
        /// LatestVersionNotes
        /// </summary>
        [XmlElement("latestVersionNotes")]
        public string LatestVersionNotes
        {
            get { return latestVersionNotes; }
            set { latestVersionNotes = value; }
        }

        /// <summary>
        /// ServerDate
        /// </summary>
        [XmlIgnore]
        public DateTime ServerDate
        {
            get { return serverDate; }
            set { serverDate = value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        [XmlElement("status")]
        public ReturnStatus Status
        {
            // ReturnStatus of the last LoadLicenseXml run, not the license flags held in
            // LicenseStatus.
            get { return returnStatus; }
            set { returnStatus = value; }
        }

        /// <summary>
        /// LicenseStatus
        /// </summary>
        [XmlElement("licenseStatus")]
        public int LicenseStatus
        {
            // Raw flag value; test individual flags with IsTrue-style bit checks rather than ==.
            get { return licenseStatus; }
            set { licenseStatus = value; }
        }

        /// <summary>
        /// Duration
        /// </summary>
        [XmlElement("duration")]
        public int Duration
        {
            get { return duration; }
            set { this.duration = value; }
        }

        /// <summary>
        /// ExpiryDate
        /// </summary>
        [XmlIgnore]
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set
            {
                // ExpiryDateString writes through this setter, so deserialization raises the event
                // as well.
                if (expiryDate != value)
                {
                    expiryDate = value;
                    OnPropertyChanged("ExpiryDate");
                }
            }
        }

        /// <summary>
        /// ReleaseDate
        /// </summary>
        [XmlIgnore]
        public DateTime ReleaseDate
        {
            get { return releaseDate; }
            set { releaseDate = value; }
        }

        /// <summary>
        /// Vendor ID (GUID)
        /// </summary>
        [XmlElement("vendorID")]
        public string VendorID
        {
            get { return vendorID; }
            set { vendorID = value; }
        }

        /// <summary>
        /// UsesAdminEncryption
        /// </summary>
        [XmlElement("usesAdminEncryption")]
        public bool UsesAdminEncryption
        {
            get { return usesAdminEncryption; }
            set { usesAdminEncryption = value; }
        }

        /// <summary>
        /// FloatingLicenseLocation
        /// </summary>
        [XmlElement("floatingLicenseLocation")]
        public string FloatingLicenseLocation
        {
            get { return floatingLicenseLocation; }
            set { floatingLicenseLocation = value; }
        }

        /// <summary>
        /// ActivationDate
        /// </summary>
        [XmlIgnore]
        public DateTime ActivationDate
        {
            get { return activationDate; }
            set { activationDate = value; }
        }

        /// <summary>
        /// LicenseID
        /// </summary>
        [XmlElement("licenseID")]
        public int LicenseID
        {
            get { return licenseID; }
            set { licenseID = value; }
        }

        /// <summary>
        /// MaintenanceRenewalDate
        /// </summary>
        [XmlIgnore]
        public DateTime MaintenanceRenewalDate
        {
            get { return maintenanceRenewalDate; }
            set { maintenanceRenewalDate = value; }
        }

        /// <summary>
        /// Features
        /// </summary>
        [XmlElement("features")]
        public string Features
        {
            get { return features; }
            set { features = value; }
        }

        /// <summary>
        /// OrderID
        /// </summary>
        [XmlElement("orderID")]
        public string OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }

        [XmlElement("receiptID")]
        public string ReceiptID
        {
            // Null, empty and untrimmed values all read back as trimmed text or an empty string;
            // the field itself keeps the untrimmed value.
            get
            {
                if (!string.IsNullOrEmpty(receiptID))
                    return receiptID.Trim();

                return string.Empty;
            }
            set { receiptID = value; }
        }

        [XmlElement("subscriptionID")]
        public string SubscriptionID
        {
            // Reads through ReceiptID, so the result is trimmed too, while the setter stores raw
            // text in the same field.
            get { return ReceiptID; }
            set { receiptID = value; }
        }

        /// <summary>
        /// LicenseModel
        /// </summary>
        [XmlElement("licenseModel")]
        public ELicenseModel LicenseModel
        {
            get { return licenseModel; }
            set
            {
                // Because of this check, reassigning the same model from Initialize raises no
                // event.
                if (licenseModel != value)
                {
                    licenseModel = value;
                    OnPropertyChanged("LicenseModel");
                }
            }
        }

        /// <summary>
        /// ProductID
        /// </summary>
        [XmlElement("productID")]
        public int ProductID
        {
            get { return productID; }
            set { productID = value; }
        }

        /// <summary>
        /// MajorVersion
        /// </summary>
        [XmlElement("majorVersion")]
        public int MajorVersion
        {
            get { return majorVersion; }
            set
            {
                if (majorVersion != value)
                {
                    majorVersion = value;
                    OnPropertyChanged("MajorVersion");
                }
            }
        }

        /// <summary>
        /// MinorVersion
        /// </summary>
        [XmlElement("minorVersion")]
        public int MinorVersion
        {
            get { return minorVersion; }
            set
            {
                if (minorVersion != value)
                {
                    minorVersion = value;
                    OnPropertyChanged("MinorVersion");
                }
            }
        }

        /// <summary>
        /// NumLicenses
        /// </summary>
        [XmlElement("numLicenses")]
        public int NumLicenses
        {
            get { return numLicenses; }
            set
            {
                if (numLicenses != value)
                {
                    numLicenses = value;
                    OnPropertyChanged("NumLicenses");
                }
            }
        }

        /// <summary>
        /// FloatingSeats
        /// </summary>
        [XmlElement("floatingSeats")]
        public int FloatingSeats
        {
            get { return floatingSeats; }
            set { floatingSeats = value; }
        }

        /// <summary>
        /// ServerErrorCode (EServerErrorCode)
        /// </summary>
        [XmlIgnore]
        public EServerErrorCode ServerErrorCode
        {
            // ServerResultCode and the two integer properties below read and write this same
            // field.
            get { return errorCode; }
            set { errorCode = value; }
        }

        /// <summary>
        /// ServerResultCode (EServerErrorCode)
        /// </summary>
        [XmlIgnore]
        public EServerErrorCode ServerResultCode
        {
            // Reads and writes the same field as ServerErrorCode, so setting either one changes
            // both.
            get { return errorCode; }
            set { errorCode = value; }
        }

        /// <summary>
        /// AuthorizationCode from the License Server
        /// </summary>
        [XmlElement("authorizationCode")]
        public string AuthorizationCode
        {
            get { return authorizationCode; }
            set { authorizationCode = value; }
        }

        /// <summary>
        /// LicenseEvent from the License Server
        /// </summary>
        [XmlElement("licenseEvent")]
        public ELicenseEvent LicenseEvent
        {
            get { return licenseEvent; }
            set { licenseEvent = value; }
        }

        /// <summary>
        /// UserData, populated usually by datamigration or external custom code
        /// </summary>
        [XmlElement("userData")]
        public string UserData
        {
            get { return userData; }
            set { userData = value; }
        }

        /// <summary>
        /// ComputerType - what type of computer the license is activated on, Floating or Closed Network mode
        /// </summary>
        [XmlElement("computerType")]
        public EComputerType ComputerType
        {
            get { return computerType; }
            set { computerType = value; }
        }

        /// <summary>
        /// New Added features from a distributor action, usually UpdateSubscription
        /// </summary>
        [XmlElement("newFeatures")]
        public string NewFeatures
        {
            get { return newFeatures; }
            set { newFeatures = value; }
        }

        /// <summary>
        /// New Expiry Date from a distributor action, usually UpdateSubscription
        /// </summary>
        [XmlIgnore]
        public DateTime NewExpiryDate
        {
            get { return newExpiryDate; }
            set { newExpiryDate = value; }
        }

        /// <summary>
        /// New number of seats for floating licenses from a distributor action, usually UpdateSubscription
        /// </summary>
        [XmlElement("newFloatingSeats")]
        public int NewFloatingSeats
        {
            get { return newFloatingSeats; }
            set { newFloatingSeats = value; }
        }
        #endregion

        /// <summary>
        /// For consistence, ComputerID is an alias to the registeredComputerID.
        /// </summary>
        [XmlElement("computerID")]
        public string ComputerID
        {
            // Alias of RegisteredComputerID; both are serialized, as computerID and
            // registeredComputerID.
            get { return registeredComputerID; }
            set { registeredComputerID = value; }
        }

        /// <summary>
        /// For consistence, ComputerName is an alias to the registeredComputerName.
        /// </summary>
        [XmlElement("computerName")]
        public string ComputerName
        {
            // Alias of RegisteredComputerName, also serialized under both names.
            get { return registeredComputerName; }
            set { registeredComputerName = value; }
        }

        /// <summary>
        /// OrderStatus
        /// </summary>
        [XmlElement("orderStatus")]
        public EOrderStatus OrderStatus
        {
            get { return orderStatus; }
            set { orderStatus = value; }
        }

        [XmlElement("comment")]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Legacy Key
        /// </summary>
        [XmlElement("legacyKey")]
        public String LegacyKey
        {
            get { return legacyKey; }
            set { legacyKey = value; }
        }

        /// <summary>
        /// Generic license that can be activated multiple times.
        /// </summary>
        [XmlElement("genericLicense")]
        public bool GenericLicense
        {
            get { return genericLicense; }
            set { genericLicense = value; }
        }

        /// <summary>
        /// Generic licenses: available number of licenses left.
        /// </summary>
        [XmlElement("availableLicenses")]
        public int AvailableLicenses
        {
            get { return availableLicenses; }
            set
            {
                // Change-checked, so the fallback of 1 applied on repeated Initialize calls
                // notifies only once.
                if (availableLicenses != value)
                {
                    availableLicenses = value;
                    OnPropertyChanged("AvailableLicenses");
                }
            }
        }

        /// <summary>
        /// Is the license is RevokedLicense or refuned?
        /// </summary>
        [XmlElement("disabled")]
        public bool RevokedLicense
        {
            get { return revokedLicense; }
            set
            {
                // Set from the Disabled column and the disabled element.
                if (revokedLicense != value)
                {
                    revokedLicense = value;
                    OnPropertyChanged("RevokedLicense");
                }
            }
        }

        /// <summary>
        /// Order Date
        /// </summary>
        [XmlIgnore]
        public DateTime OrderDate
        {
            get { return orderDate; }
            set { orderDate = value; }
        }

        /// <summary>
        /// ActivationCount
        /// </summary>
        [XmlElement("activationCount")]
        public int ActivationCount
        {
            get { return activationCount; }
            set { activationCount = value; }
        }

        /// <summary>
        /// Properties
        /// </summary>
        [XmlElement("productProperties")]
        public string ProductProperties
        {
            get { return productProperties; }
            set { productProperties = value; }
        }

        /// <summary>
        /// Customer defined value
        /// </summary>
        [XmlElement("bundleID")]
        public string BundleID
        {
            get { return bundleID; }
            set { bundleID = value; }
        }

        /// <summary>
        /// Product Name
        /// </summary>
        [XmlElement("productName")]
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        /// <summary>
        /// Product Release Max Count
        /// </summary>
        [XmlElement("maxReleaseCount")]
        public int MaxReleaseCount
        {
            get { return maxReleaseCount; }
            set { maxReleaseCount = value; }
        }

        /// <summary>
        /// Max Release Period in Days
        /// </summary>
        [XmlElement("maxReleasePeriodInDays")]
        public int MaxReleasePeriodInDays
        {
            get { return maxReleasePeriodInDays; }
            set { maxReleasePeriodInDays = value; }
        }

        /// <summary>
        /// The ID of the Organization
        /// </summary>
        [XmlElement("organizationID")]
        public int OrganizationID
        {
            get { return organizationID; }
            set { organizationID = value; }
        }

        /// <summary>
        /// Organization Name
        /// </summary>
        [XmlElement("userOrganizationName")]
        public string OrganizationName
        {
            get { return organizationName; }
            set { organizationName = value; }
        }

        /// <summary>
        /// User Account Password
        /// </summary>
        [XmlElement("userAccountPwd")]
        public string UserAccountPwd
        {
            get { return userAccountPwd; }
            set { userAccountPwd = value; }
        }

        /// <summary>
        /// The ID of the user assigned to this recrod
        /// </summary>
        [XmlElement("userID")]
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        /// <summary>
        /// Number of Non-Installed Orders
        /// </summary>
        [XmlElement("nonInstalledOrdersCount")]
        public int NonInstalledOrdersCount
        {
            get { return nonInstalledOrdersCount; }
            set { nonInstalledOrdersCount = value; }
        }

        /// <summary>
        /// The Client Version used by the system with the license was activated
        /// </summary>
        [XmlElement("clientVersion")]
        public String ClientVersion
        {
            get
            {

                return clientVersion;
            }
            set
            {
                // Ordinal comparison, as with Email, so a case-only change notifies.
                if (!String.Equals(this.clientVersion, value, StringComparison.Ordinal))
                {
                    clientVersion = value;
                    OnPropertyChanged("ClientVersion");
                }
            }
        }

        /// <summary>
        /// Offline Expiry Date
        /// </summary>
        [XmlIgnore]
        public DateTime OfflineExpiryDate
        {
            get { return offlineExpiryDate; }
            set { offlineExpiryDate = value; }
        }

        /// <summary>
        /// IP Address of the client application
        /// </summary>
        [XmlElement("ip_address")]
        public string IP_Address
        {
            get { return ip_address; }
            set { ip_address = value; }
        }
        /// <summary>
        /// Last Accessed Date
        /// </summary>
        [XmlIgnore]
        public DateTime LastAccessedDate
        {
            get { return lastAccessedDate; }
            set { lastAccessedDate = value; }
        }

        /// <summary>
        /// Returns the maximum number of Server-Side Deactivations the Floating Client can perform, defaults to -1.
        /// </summary>
        [XmlElement("remainingDeactivations")]
        public int RemainingDeactivations
        {
            get { return remainingDeactivations; }
            set { remainingDeactivations = value; }
        }

        /// <summary>
        /// (Default: false) Set whether or not the license(s) have Scheduled Maintenance Plan activated on the Floating License server, server-side deactivation is not supported.
        /// </summary>
        [XmlElement("enableMaintenancePlan")]
        public bool EnableMaintenancePlan
        {
            get { return enableMaintenancePlan; }
            set { enableMaintenancePlan = value; }
        }

        /// <summary>
        /// Array list of email addresses to receive reminder notification for server-side deactivations when License Server is configured to enable this feature.
        /// </summary>
        [XmlElement("emailDistributionList")]
        public string EmailDistributionList
        {
            get { return emailDistributionList; }
            set { emailDistributionList = value; }
        }

        /// <summary>
        /// Returns the last server sync date. Only applicipy to Online and Cloud activations.
        /// </summary>
        [XmlElement("serverDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string ServerDateString
        {
            // Written with minute precision, but read back only in the pingDateFormat layout. Text
            // in any other layout, or null, leaves ServerDate at MinValue.
            get
            {
                return ServerDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                // The two-argument ParseDate is used here, not the one-argument server-date
                // parser.
                ServerDate = ParseDate(value, pingDateFormat);
            }
        }

        /// <summary>
        /// ExpiryDate
        /// </summary>
        [XmlElement("expiryDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string ExpiryDateString
        {
            get
            {
                // MinValue is written out as its formatted text; it is never omitted.
                return ExpiryDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                ExpiryDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// ReleaseDate
        /// </summary>
        [XmlElement("releaseDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string ReleaseDateString
        {
            get
            {
                return ReleaseDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                ReleaseDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// ActivationDate
        /// </summary>
        [XmlElement("activationDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string ActivationDateString
        {
            get
            {
                return ActivationDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                ActivationDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// MaintenanceRenewalDate
        /// </summary>
        [XmlElement("maintenanceRenewalDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string MaintenanceRenewalDateString
        {
            get
            {
                // The only string twin that writes and reads seconds.
                return MaintenanceRenewalDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            set
            {
                // Text without seconds fails this exact format and becomes MinValue.
                MaintenanceRenewalDate = ParseDate(value, "yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// ServerErrorCode (EServerErrorCode)
        /// </summary>
        [XmlElement("errorCode")]
        public int ServerErrorCodeValue
        {
            // Integer view of errorCode for XML; any int is accepted by the cast, even one without
            // a named member.
            get { return (int)errorCode; }
            set { errorCode = (EServerErrorCode)value; }
        }

        /// <summary>
        /// ServerResultCode (EServerErrorCode)
        /// </summary>
        [XmlElement("resultCode")]
        public int ServerResultCodeValue
        {
            // The resultCode element writes the same errorCode field as errorCode.
            get { return (int)errorCode; }
            set { errorCode = (EServerErrorCode)value; }
        }

        /// <summary>
        /// NewExpiryDate
        /// </summary>
        [XmlElement("newExpiryDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string NewExpiryDateString
        {
            get
            {
                return NewExpiryDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                NewExpiryDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// OrderDate
        /// </summary>
        [XmlElement("orderDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string OrderDateString
        {
            get
            {
                return OrderDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                OrderDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }


        /// <summary>
        /// OfflineExpiryDate
        /// </summary>
        [XmlElement("offlineExpiryDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string OfflineExpiryDateString
        {
            get
            {
                return OfflineExpiryDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                OfflineExpiryDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// LastAccessedDate
        /// </summary>
        [XmlElement("lastAccessedDate")]
        [System.Text.Json.Serialization.JsonIgnore]
        public string LastAccessedDateString
        {
            get
            {
                return LastAccessedDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            set
            {
                LastAccessedDate = ParseDate(value, "yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// ServerVersion
        /// </summary>
        [XmlElement("serverVersion")]
        public String ServerVersion
        {
            get { return serverVersion; }
            set { serverVersion = value; }
        }

        /// <summary>
        /// Alias for the Activation Key
        /// </summary>
        [XmlElement("keys")]
        public string Keys
        {
            // Writes activationKey directly, so no PropertyChanged event is raised for
            // ActivationKey.
            get { return activationKey; }
            set { activationKey = value; }
        }

        /// <summary>
        /// Alias for the Computer Key
        /// </summary>
        [XmlElement("pckey")]
        public string PcKey
        {
            // Same field as ComputerKey, serialized a second time under pckey.
            get { return computerKey; }
            set { computerKey = value; }
        }

        /// <summary>
        /// Email address used to validate the activation key, which may be different from the license holder's email.
        /// </summary>
        public String ActivationEmail
        {
            // Has no XmlElement attribute, so XmlSerializer uses the property name ActivationEmail
            // as the element name.
            get { return activationEmail; }
            set { activationEmail = value; }
        }

        /// <summary>
        /// Full Name used to validate the activation key, which is different from the one used to validate the account
        /// </summary>
        public String ActivationFullName
        {
            get { return activationFullName; }
            set { activationFullName = value; }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Returns early when no handler is attached; callers pass the property name
            // explicitly, so CallerMemberName only supplies the name when it is omitted.
            if (PropertyChanged == null)
                return;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Parses exact text for the XML string twins. The null provider means the current
        /// culture's settings apply, including the time separator that ':' stands for in the
        /// pattern.
        /// </summary>
        private DateTime ParseDate(string dateValue, String dateFormat)
        {
            DateTime formattedDate;

            // Ensure the combination of date and format string can be interpreted
            if (!DateTime.TryParseExact(dateValue, dateFormat, null, DateTimeStyles.None, out formattedDate))
                return DateTime.MinValue;

            // Null, empty or mismatched text fails TryParseExact, and MinValue is returned
            // instead.
            return formattedDate;
        }

    }
}
