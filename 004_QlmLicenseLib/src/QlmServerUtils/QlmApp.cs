/*
 * Static application layer for a license-server portal, built on IsUtils.IsApp. Initialize fills
 * the base class's product identity, opens the event log and loads QlmOptions, and it should run
 * before GetQlmWebServiceUrl because that method reads qlmOptions. Proxy setup, license
 * validation, analytics and update checks all share one lazily created LicenseCheck instance, and
 * SetupProxyServer copies the stored proxy settings into it before network calls. Server replies
 * arrive as XML text and are turned into display messages paired with IMG_OK, IMG_WARNING or
 * IMG_ERROR indexes by the ParseResults family, which can also write a license file under UserDir.
 * License keys are kept in the Windows registry, CheckLicenseEx maps validation outcomes to
 * ELicenseState and to feature flags in public static fields, and further helpers classify server
 * URLs, email values and theme names and merge settings into the per-user configuration file.
 */
using System;
using System.Xml;
using System.Text;
using System.ComponentModel;
using Microsoft.Data.SqlClient;
using System.Configuration;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;

namespace QlmServerUtils
{
    /// <summary>
    /// Everything here is static, so all state lives in static fields of this class and of
    /// IsUtils.IsApp, and every caller in the process shares it.
    /// </summary>
    public class QlmApp : IsUtils.IsApp
    {
        private const string um = "QlmApp";

        // ########## pure static methods & properties below ##########

        public const string IS_APP_FILENAME = "products.xml";

        /// <summary>
        /// Status image indexes placed beside each output message. ParseResults1 writes the literal
        /// values 0 and 2, which match IMG_OK and IMG_ERROR.
        /// </summary>
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        public const string SYSTRAY_EXE_NAME = "GarmeFen.exe";
        public const string QLM_AGENT_SERVICE = "QlmAgentSvcNetCore";

        private static string _productsFile = string.Empty;

        private static XmlDocument _doc = null;

        /// <summary>
        /// Set only by Initialize. Until that runs it stays null, and GetQlmWebServiceUrl would
        /// throw when it reads an attribute from it.
        /// </summary>
        public static QlmOptions qlmOptions = null;
        public static QlmProductMgr productMgr = new QlmProductMgr();

        /// <summary>
        /// Feature flags that CheckLicenseEx recomputes only after a successful validation. A
        /// failed validation leaves whatever values an earlier call produced.
        /// </summary>
        public static bool qlmProEnabled = false;
        public static bool qlmEntEnabled = false;
        public static bool qlmDocProtectionEnabled = false;
        public static bool qlmExpressEnabled = false;
        private static QLM.Internal.LicenseCheck _licenseCheck = null;

        #region "Group By Declarations"
        private static string _encryptionKey = "ENCRYPTION_KEY";

        /// <summary>
        /// Key prefixes that IsRestrictedLicenseKey tests. CheckLicenseEx refuses any activation
        /// key that matches one of them before validation starts.
        /// </summary>
        private static string[] _aggregatePrefixes = new string[] { ik.a(336234), ik.a(336233) };

        /// <summary>
        /// Apart from DoNotAggregate, every value is a distinct power of two, so a bitwise
        /// combination of several options stays distinguishable.
        /// </summary>
        public enum EAggregateEmails
        {
            [Description("Do Not Aggregate")]
            DoNotAggregate = 0,
            [Description("Per Subscription")]
            PerSubscription = 1,
            [Description("Per Order")]
            PerOrder = 2,
            [Description("Per Email")]
            PerEmail = 4,
            [Description("Per UserGroup")]
            PerUserGroup = 8
        }

        /// <summary>
        /// Recipients are distinct powers of two, so several of them can be OR-ed into one value
        /// and tested bit by bit.
        /// </summary>
        public enum ESendMailTo
        {
            [Description("Customer")]
            Customer = 1,
            [Description("User Group Owner")]
            UserGroupOwner = 2,
            [Description("Organization Primary Contact")]
            OrganizationPrimaryContact = 4,
            [Description("Organization Secondary Contact")]
            OrganizationSecondaryContact = 8,
            [Description("Email Distribution List")]
            EmailDistributionList = 16,
        }
        #endregion
        #region "map names"

        /// <summary>
        /// Feature bits passed to LicenseCheck.IsFeatureEnabled by CheckLicenseEx. Each one is a
        /// separate power of two.
        /// </summary>
        public const int FEATURE_QLM_PRO = 1;
        public const int FEATURE_QLM_ENT = 2;
        public const int FEATURE_QLM_DOC = 4;
        public const int FEATURE_QLM_SDK = 8;

        #endregion

        private static bool _useNewEncryption = false;
        private static bool _useClientCulture = false;
        private static bool _encMultiByte = true;

        /// <summary>
        /// Dashboard sizing values that can be set publicly. Each starts at the number shown.
        /// </summary>
        public static int dashboardRecentOrders = 10;
        public static int dashboardUpcomingRenewals = 10;
        public static int activeCustomerThreshold = 5;
        private static string _defaultEngineVersion = "DEFAULT";

        #region "Web Service Declarations"
        // QLM .NET Core WebAPI
        private const string _WEB_SERVICE_URL_2 = "https://license-demo.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";

        // QLM 6 Web Service
        private const string _WEB_SERVICE_URL_6 = "http://vendor-demo.example/qlmdemov6/qlmservice.asmx";

        // QLM 8 Web Service
        private const string _WEB_SERVICE_URL_8 = "http://vendor-demo.example/qlmdemov8/qlmservice.asmx";

        // QLM 9 Web Service
        private const string _WEB_SERVICE_URL_9 = "http://vendor-demo.example/qlmdemov9/qlmservice.asmx";

        // QLM 10 Web Service
        private const string _WEB_SERVICE_URL_10 = "http://vendor-demo.example/qlmdemov10/QlmLicenseServer/qlmservice.asmx";

        // HTTPS versions of QLM 10 Web Services
        private const string _WEB_SERVICE_URL_10_H = "https://vendor-demo.example/qlmdemov10/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_11_H = "https://vendor-demo.example/qlmdemov11/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_12_H = "https://vendor-demo.example/qlmdemov12/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_14_H = "https://vendor-demo.example/qlmdemov14/QlmLicenseServer/qlmservice.asmx";

        // QLM 14 and later
        private const string _WEB_SERVICE_URL_14_HH = "https://license-demo.example/qlmdemov14/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_15_HH = "https://license-demo.example/qlmdemov15/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_16_HH = "https://license-demo.example/qlmdemov16/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_17_HH = "https://license-demo.example/qlmdemov17/QlmLicenseServer/qlmservice.asmx";
        private const string _WEB_SERVICE_URL_18_HH = "https://license-demo.example/qlmdemov18/QlmLicenseServer/qlmservice.asmx";

        // .NET Core API
        private const string _WEB_SERVICE_URL_QLM700_NetCore = "https://license-demo.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";

        // Higher QLM 7 Web Service => 601-609
        private const string _HIGHER_WEB_SERVICE_URL_7 = "https://qlmdemo";

        // Working Install of QLM 7 on Premises
        private const string _ON_PREMISES_WEB_SERVICE_URL_7 = "https://vendor-demo.example/portal/QlmPortalNetCore/QlmPortal";

        #endregion

        #region "Theme Declarations"

        private static string[] _lightThemes = new string[] { ik.a(336231) };
        private static string[] _mediumThemes = new string[] { ik.a(337782), ik.a(336206), ik.a(336220) };
        private static string[] _darkThemes = new string[] { ik.a(336247) };


        /// <summary>
        /// Result type of ThemeDarkness.
        /// </summary>
        public enum EThemeDarkness
        {
            Light = 0,
            Medium = 1,
            Dark = 2
        }

        /// <summary>
        /// Event severities use separate bits, like the feature constants above.
        /// </summary>
        public enum EventType
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8,
        }

        public enum EProductOverwriteOptions
        {
            [Description("Not Set")]
            None = 0,
            [Description("Overwrite Existing Products")]
            Overwrite = 1,
            [Description("Overwrite All Products, discard new products")]
            OverwriteAndDiscard = 2,
            [Description("Do not Overwrite")]
            DoNotOverwrite = 3
        }

        /// <summary>
        /// Pairs one display message with an IMG_ index. The List-based ParseResults overload
        /// returns a list of these.
        /// </summary>
        public class OutputStatus
        {
            public string message;
            public int imageIndex;

            public OutputStatus(string message, int imageIndex)
            {
                this.message = message;
                this.imageIndex = imageIndex;
            }
        }

        /// <summary>
        /// Returns true only if every step below finishes without an exception. On failure errorMsg
        /// holds the message and stack trace, and the exception is also logged when the event log
        /// already exists.
        /// </summary>
        public static bool Initialize(int logLevel, ref string errorMsg)
        {
            errorMsg = string.Empty;
            bool ret = false;

            try
            {
                // The base-class identity fields must be set before m_evtLog is built, because
                // LOG_FILE and EVENT_LOG_SOURCE are passed to its constructor.
                IsUtils.IsApp.PRODUCT_NAME = ik.a(298010); // "QlmPortal";
                PRODUCT_ID = 3;

                MAJOR_VERSION = QLM.Internal.LicenseCheck.QlmMajorVersion;
                MINOR_VERSION = QLM.Internal.LicenseCheck.QlmMinorVersion;

                // SOFTWARE_VERSION is later parsed with new System.Version in both CheckForUpdates
                // overloads, so this format has to give a string that System.Version accepts.
                SOFTWARE_VERSION = string.Format(ik.a(298235), MAJOR_VERSION, MINOR_VERSION);

                EXE_NAME = ik.a(298037);// "QlmPortal.exe";
                HELP_FILE= ik.a(298019); // "QlmPortalHelp.chm";

                LOG_FILE = ik.a(298216);// "QlmPortalLog.txt";
                EVENT_LOG_SOURCE = ik.a(298010); // "QlmPortal";

                // The log is created before the base Initialize and before the options load, so
                // exceptions those steps throw can be logged in the catch block.
                m_evtLog = new IsEventLog(IsUtils.IsApp.LOG_FILE, IsUtils.IsApp.EVENT_LOG_SOURCE, logLevel);
                m_evtLog.LogToNTEventLog = true;

                ret = IsUtils.IsApp.Initialize();

                // Options are loaded last. If an earlier step throws, qlmOptions stays null.
                qlmOptions = new QlmOptions();
                qlmOptions.Load();

                // The value from the base Initialize is overwritten here, so success depends only
                // on nothing throwing.
                ret = true;
            }
            catch (System.Exception e)
            {
                errorMsg = string.Format(ik.a(298268), e.Message, e.StackTrace); // "Exception encountered while initializing:\r\nMessage: {0}\r\nStack Trace:\r\n{1}"
                // An exception thrown while building the log leaves m_evtLog null, so this check
                // keeps the handler from throwing in turn.
                if (IsUtils.IsApp.m_evtLog != null)
                {
                    IsUtils.IsApp.m_evtLog.WriteException(e, errorMsg, 65, ik.a(298309)); // "QlmStandaloneApp.Initialize"
                }
            }

            return ret;
        }
        #endregion


        #region "Group By Methods"

        private static bool UseNewEncryption
        {
            get { return _useNewEncryption; }
        }

        /// <summary>
        /// The new scheme encrypts data, a separator and the current UTC tick count with
        /// encryptionKey. Because the tick count is part of the plaintext, the same data encrypted
        /// at different moments gives different ciphertext. The old scheme runs when
        /// UseNewEncryption is false.
        /// </summary>
        public static string EncryptData(string data, string encryptionKey)
        {
            DateTime dtLd = DateTime.UtcNow;

            if (UseNewEncryption)
            {
                return IsUtils.IsCrypt.Encrypt_New(data + ik.a(357146) + dtLd.Ticks.ToString(), encryptionKey);
            }
            // Use Old Encryption otherwise...
            return IsUtils.IsCrypt.Encrypt(QlmLicenseLib.QlmLanguageEncoding.b(QlmLicenseLib.QlmLanguageEncoding.a())
                                            + ik.a(357146) + encryptionKey + ik.a(357146) 
                                            + data + ik.a(357146) 
                                            + dtLd.Ticks.ToString(), QlmLicenseLib.QlmLanguageEncoding.b(QlmLicenseLib.QlmLanguageEncoding.a()));
        }

        /// <summary>
        /// Same as the two-argument overload, except the caller picks the scheme through
        /// newEncryption and a different separator string is used between the fields.
        /// </summary>
        public static string EncryptData(string data, string encryptionKey, bool newEncryption)
        {
            DateTime dtLd = DateTime.UtcNow;

            if (newEncryption)
            {
                return IsUtils.IsCrypt.Encrypt_New(data + ik.a(357163) + dtLd.Ticks.ToString(), encryptionKey);
            }
            // Use Old Encryption otherwise...
            return IsUtils.IsCrypt.Encrypt(QlmLicenseLib.QlmLanguageEncoding.b(QlmLicenseLib.QlmLanguageEncoding.a())
                                            + ik.a(357163) + encryptionKey + ik.a(357163) 
                                            + data + ik.a(357163) 
                                            + dtLd.Ticks.ToString(), QlmLicenseLib.QlmLanguageEncoding.b(QlmLicenseLib.QlmLanguageEncoding.a()));
        }


        /// <summary>
        /// Reads a reply element by element. The results are output text, an image index (-1 when
        /// nothing is recognised), data, and hasErrors, which is only ever set to true here, so the
        /// caller must start it at false. Later elements overwrite imageIndex. For example, a reply
        /// with both an error element and a data-result element ends with imageIndex 0 while
        /// hasErrors stays true.
        /// </summary>
        public static void ParseResults1(string results, string encKey, bool saveLicenseXml, out string output, out int imageIndex, out string data, ref bool hasErrors)
        {
            output = string.Empty;
            string newKey = string.Empty;
            string macAddress = string.Empty;

            data = string.Empty;
            imageIndex = -1;
            
            try
            {
                // A null reply is reported only through hasErrors. output and data stay empty, and
                // imageIndex stays -1.
                if ( results == null)
                {
                    hasErrors = true;
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser does not fetch external entities or DTDs named in
                // the reply text.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(results);

                XmlNode qlmEleNode = xmlDoc.SelectSingleNode(ik.a(357230)); // "QlmApiResponse"
                // If the root element is missing, none of the branches run and the method returns
                // with its initial values and no error flag.
                if (qlmEleNode != null)
                {
                    XmlNode node = qlmEleNode.SelectSingleNode(ik.a(357258)); // "QlmResponse"
                    if (node != null)
                    {
                        output = node.InnerText;
                        imageIndex = 0;
                    }

                    node = qlmEleNode.SelectSingleNode(ik.a(357253)); // "ReturnMessage"

                    if (node != null)
                    {
                        // The return-message element is written to the log as a warning. It does
                        // not affect output or imageIndex.
                        IsUtils.IsApp.WriteWarning(node.InnerText, 55, ik.a(357277)); // "QlmApp.ParseResults1"
                    }

                    node = qlmEleNode.SelectSingleNode(ik.a(357268)); // "ErrorMessage"

                    if (node != null)
                    {
                        output += ik.a(357294); // "Errors(s) while communicating with QlmService:\r\n"
                        output += node.InnerText;
                        // Error text is appended after any response text already placed in output,
                        // so both stay visible.
                        imageIndex = 2;
                        hasErrors = true;
                    }

                    node = qlmEleNode.SelectSingleNode(ik.a(357292)); // "DataResult"
                    if (node != null)
                    {
                        data = node.InnerText;
                        output += String.Format(ik.a(357289), data); // "Result of operation: {0}"
                        imageIndex = 0;
                    }

                    // The info branch reads its sibling values from the root element, not from
                    // inside the info node, so they must be direct children of the root.
                    node = qlmEleNode.SelectSingleNode(ik.a(357317)); // "Info"
                    if (node != null)
                    {
                        string lst = string.Empty;

                        XmlNode makeNode = qlmEleNode.SelectSingleNode(ik.a(357346)); // "lst"
                        if (makeNode != null)
                        {
                            lst = makeNode.InnerText;
                        }

                        XmlNode subNode = qlmEleNode.SelectSingleNode(ik.a(357366)); // "MacAddress"
                        if (subNode != null)
                        {
                            macAddress = subNode.InnerText;
                        }

                        XmlNode modNode = qlmEleNode.SelectSingleNode(ik.a(359454)); // "ProductName"
                        if (modNode != null)
                        {
                            newKey = modNode.InnerText;
                            if (saveLicenseXml)
                            {
                                // The license file name comes from the server-supplied product
                                // name plus an extension. The containment check below stops a name
                                // holding directory separators or ".." from writing outside
                                // UserDir.
                                string licenseFile = System.IO.Path.Combine(UserDir, newKey + ik.a(359996)); // ".qlf"
                                if (IsPathInsideFolder(UserDir, licenseFile))
                                {
                                    IsUtils.IsApp.CreateLicenseFile(licenseFile, lst, macAddress, newKey, encKey);
                                }
                            }
                        }

                        // data is replaced with the info text, so in a reply that also had a
                        // data-result element, the value set last wins.
                        data = node.InnerText;
                        output += String.Format(ik.a(360116), data, macAddress, lst, newKey); // "Return Info from QlmService:\r\nCKey = {0}\r\nmac address = {1}\r\nlist = {2}\r\nnewKey = {3}"
                        imageIndex = 0;
                    }
                }

            }
            catch (Exception exc)
            {
                // Any parse failure, such as malformed XML, replaces all earlier output with one
                // message that includes the raw reply, and sets the error image.
                imageIndex = 2;
                hasErrors = true;
                output = String.Format(ik.a(358411), exc.Message, results); // "Exception encountered while parsing results:\r\n{0}\r\n\r\nResults of the online validation are:\r\n{1}"
                return;
            }
        }

        /// <summary>
        /// Delegates parsing to QlmLicense.ParseResults. It returns null only for a null reply.
        /// Otherwise it returns the LicenseInfo object even when parsing fails or throws, so
        /// callers must check hasErrors. Unlike ParseResults1, this method resets hasErrors to
        /// false on success.
        /// </summary>
        public static QlmLicenseLib.ILicenseInfo ParseResults(string results, string encKey, bool saveLicenseXml, out string output, out string data, ref bool hasErrors)
        {
            output = string.Empty;
            data = string.Empty;

            QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();

            try
            {
                if ( results == null)
                {
                    hasErrors = true;
                    return null;
                }
                QlmLicenseLib.QlmLicense qLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

                string curOutput = string.Empty;
                if (qLicense.ParseResults(results, ref licenseInfo, ref curOutput))
                {
                    output = curOutput;

                    hasErrors = false;

                    // The computer key is preferred as data. The activation key is used only when
                    // the computer key is empty.
                    if (licenseInfo.ComputerKey.Length > 0)
                    {
                        data = licenseInfo.ComputerKey;
                    }
                    else
                    {
                        data = licenseInfo.ActivationKey;
                    }
                }
                else
                {
                    output = curOutput;
                    hasErrors = true;
                }
            }

            catch (Exception exc)
            {
                hasErrors = true;
                // After an exception the partly filled licenseInfo is still returned at the end of
                // the method.
                output = String.Format(ik.a(353638), exc.Message, results); // "Exception encountered while parsing results:\r\n{0}\r\n\r\nResults of the online validation are:\r\n{1}"
            }

            return licenseInfo;
        }

        /// <summary>
        /// Builds the output as a list of OutputStatus entries. On success it adds the parser's
        /// text with IMG_OK and, if the license carries a warning, a second IMG_OK entry. On
        /// failure or exception it adds one IMG_ERROR entry. The list is created first, so it is
        /// never null when the method returns, and it is empty for a null reply.
        /// </summary>
        public static void ParseResults(string results, string encKey, bool saveLicenseXml, out List<OutputStatus> output, out string data, ref bool hasErrors)
        {
            output = new List<OutputStatus>();
            data = string.Empty;

            try
            {
                if (results == null)
                {
                    hasErrors = true;
                    return;
                }
                QlmLicenseLib.QlmLicense qLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                string curOutput = string.Empty;

                if (qLicense.ParseResults(results, ref licenseInfo, ref curOutput))
                {
                    OutputStatus optputStatus = new OutputStatus(curOutput, IMG_OK);

                    output.Add(optputStatus);

                    if (licenseInfo.WarningMessage.Length > 0)
                    {
                        output.Add(optputStatus = new OutputStatus(licenseInfo.WarningMessage, IMG_OK));
                    }
                    hasErrors = false;

                    // data follows the same rule as the overload above: the computer key when it
                    // is non-empty, otherwise the activation key.
                    if (licenseInfo.ComputerKey.Length > 0)
                    {
                        data = licenseInfo.ComputerKey;
                    }
                    else
                    {
                        data = licenseInfo.ActivationKey;
                    }
                }
                else
                {
                    OutputStatus optputStatus = new OutputStatus(curOutput, IMG_ERROR);
                    output.Add(optputStatus);
                    hasErrors = true;
                }
            }

            catch (Exception exc)
            {
                OutputStatus optputStatus = new OutputStatus(String.Format(ik.a(353731), exc.Message, results), IMG_ERROR); // "Exception encountered while parsing results:\r\n{0}\r\n\r\nResults of the online validation are:\r\n{1}"
                hasErrors = true;
                output.Add(optputStatus);
            }
        }

        /// <summary>
        /// The caller's lists are passed on by ref. ArrayList is a reference type, so entries added
        /// inside are visible through the caller's own references.
        /// </summary>
        public static void ParseAllResults(string results, string encKey, bool saveLicenseXml, System.Collections.ArrayList output, System.Collections.ArrayList imageIndex, out string data, ref bool hasErrors)
        {
            ParseAllResults(results, string.Empty, encKey, saveLicenseXml, ref output, ref imageIndex, out data, ref hasErrors);
        }

        /// <summary>
        /// output and imageIndex are kept as parallel lists. Each branch adds exactly one entry to
        /// both, so index i of one list describes index i of the other. Both lists are appended to
        /// and never cleared. hasErrors is only set to true, never reset.
        /// </summary>
        public static void ParseAllResults(string results, string prefix, string encKey, bool saveLicenseXml, ref System.Collections.ArrayList output, ref System.Collections.ArrayList imageIndex, out string data, ref bool hasErrors)
        {
            data = string.Empty;
            try
            {
                // Unlike the other parsers, an empty reply also counts as an error here, and it
                // adds one message with IMG_ERROR.
                if (string.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    output.Add(string.Format(ik.a(352798)));
                    imageIndex.Add(IMG_ERROR);
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(results);

                XmlNode qlmEleNode = xmlDoc.SelectSingleNode(ik.a(352874)); // "QlmApiResponse"
                // A reply without the expected root element makes qlmEleNode null, so this line
                // throws and the catch block records the error entry.
                System.Xml.XmlNodeList xnodes = qlmEleNode.ChildNodes;

                if (xnodes != null)
                {
                    // Child elements are handled in document order, so the output entries appear
                    // in the order the server sent them. Child names that match none of the tests
                    // add nothing.
                    foreach (XmlNode node in xnodes)
                    {
                        string valueStr = node.InnerText;
                        // The prefix is put in front of every child's text, including the value
                        // stored in data. For example, prefix "[A] " and an error child with text
                        // "x" give the output "[A] x" with index 2.
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            valueStr = prefix + valueStr;
                        }

                        if (node.Name.Equals(ik.a(352886))) // "QlmResponse"
                        {
                            output.Add(valueStr);
                            imageIndex.Add(IMG_OK);
                        }

                        if (node.Name.Equals(ik.a(352881))) // "ReturnMessage"
                        {
                            output.Add(valueStr);
                            imageIndex.Add(IMG_WARNING);
                        }

                        if (node.Name.Equals(ik.a(352905))) // "ErrorMessage"
                        {
                            output.Add(valueStr);
                            imageIndex.Add(IMG_ERROR);
                            hasErrors = true;
                        }

                        if (node.Name.Equals(ik.a(355450))) // "DataResult"
                        {
                            data = valueStr;
                            output.Add(String.Format(ik.a(349759), data)); // "Result of operation: {0}"
                            imageIndex.Add(IMG_OK);
                        }

                        // As in ParseResults1, the list, MAC address and product name are looked
                        // up as direct children of the root element.
                        if (node.Name.Equals(ik.a(349787))) // "Info"
                        {
                            string lst = string.Empty;

                            XmlNode makeNode = qlmEleNode.SelectSingleNode(ik.a(349781)); // "lst"
                            if (makeNode != null)
                            {
                                lst = makeNode.InnerText;
                            }

                            string macAddress = string.Empty;
                            XmlNode subNode = qlmEleNode.SelectSingleNode(ik.a(349801)); // "MacAddress"
                            if (subNode != null)
                            {
                                macAddress = subNode.InnerText;
                            }

                            string newKey = string.Empty;
                            XmlNode modNode = qlmEleNode.SelectSingleNode(ik.a(349818)); // "ProductName"
                            if (modNode != null)
                            {
                                newKey = modNode.InnerText;
                                if (saveLicenseXml)
                                {
                                    string licenseFile = System.IO.Path.Combine(IsUtils.IsApp.UserDir, newKey + ik.a(349808)); // ".qlf"
                                    // The license file is written only when the server-supplied
                                    // name resolves to a path inside UserDir. Otherwise nothing is
                                    // written and no message is added.
                                    if (IsPathInsideFolder(IsUtils.IsApp.UserDir, licenseFile))
                                    {
                                        IsUtils.IsApp.CreateLicenseFile(licenseFile, lst, macAddress, newKey, encKey);
                                    }
                                }
                            }
                            // data ends up holding the value from whichever data-result or info
                            // child came last.
                            data = valueStr;
                            output.Add(String.Format(ik.a(349829), data, macAddress, lst, newKey)); // "Return Info from QlmService:\r\nCKey = {0}\r\nmac address = {1}\r\nlist = {2}\r\nnewKey = {3}"
                            imageIndex.Add(IMG_OK);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception adds one more entry pair after any entries already added, so
                // earlier messages are kept.
                imageIndex.Add(IMG_ERROR);
                hasErrors = true;
                output.Add(String.Format(ik.a(349881), exc.Message, results)); // "Exception encountered while parsing results:\r\n{0}\r\n\r\nResults of the online validation are:\r\n{1}"
                return;
            }
        }

        /// <summary>
        /// Both paths are resolved to absolute form, so ".." segments are collapsed before the
        /// comparison. A separator is appended to the base so that a sibling folder sharing the
        /// same leading text does not match. With base C:\App\Data, the path C:\App\Data\k.qlf
        /// passes, while C:\App\Data2\k.qlf and C:\App\Data\..\k.qlf fail. The test ignores case.
        /// </summary>
        private static bool IsPathInsideFolder(string baseDir, string path)
        {
            // An empty or null baseDir means the current working directory.
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            string fullPath = System.IO.Path.GetFullPath(path);
            string prefix = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies the stored proxy settings into the shared LicenseCheck. Nothing changes when no
        /// proxy data has been loaded. Both CheckForUpdates overloads call this before contacting
        /// the server.
        /// </summary>
        public static void SetupProxyServer()
        {
            if (QlmLicenseLib.QlmProxyData.proxyData != null)
            {
                LicenseCheck.UseProxy = QlmLicenseLib.QlmProxyData.proxyData.UseProxy;
                if (QlmLicenseLib.QlmProxyData.proxyData.UseProxy == true)
                {
                    // Credentials are copied only when a user name is present. The stored password
                    // is decrypted with ISGUIDE as the key.
                    if (!string.IsNullOrEmpty(QlmLicenseLib.QlmProxyData.proxyData.ProxyUser))
                    {
                        LicenseCheck.ProxyUser = QlmLicenseLib.QlmProxyData.proxyData.ProxyUser;
                        LicenseCheck.ProxyDomain = QlmLicenseLib.QlmProxyData.proxyData.ProxyDomain;
                        string pwd = IsUtils.IsCrypt.Decrypt(QlmLicenseLib.QlmProxyData.proxyData.ProxyPwd, IsUtils.IsApp.ISGUIDE);
                        LicenseCheck.ProxyPassword = pwd;
                    }
                }

                LicenseCheck.UseProxyHost = QlmLicenseLib.QlmProxyData.proxyData.UseProxyHost;
                if (QlmLicenseLib.QlmProxyData.proxyData.UseProxyHost == true)
                {
                    LicenseCheck.ProxyHost = QlmLicenseLib.QlmProxyData.proxyData.ProxyHost;
                    // int.TryParse sets port to 0 when parsing fails. So "8080" gives 8080, and a
                    // non-numeric value gives 0, not -1. An empty port string leaves
                    // LicenseCheck.ProxyPort unchanged.
                    int port = -1;

                    if (!string.IsNullOrEmpty(QlmLicenseLib.QlmProxyData.proxyData.ProxyPort))
                    {
                        int.TryParse(QlmLicenseLib.QlmProxyData.proxyData.ProxyPort, out port);
                        LicenseCheck.ProxyPort = port;
                    }
                }
                else
                {
                    // With no proxy host, the host and port are cleared to empty and -1.
                    LicenseCheck.ProxyHost = string.Empty;
                    LicenseCheck.ProxyPort = -1;
                }
            }
        }

        /// <summary>
        /// Writes both keys under Software\&lt;manufacturer&gt;\&lt;product&gt;, first in
        /// HKEY_LOCAL_MACHINE and then in HKEY_CURRENT_USER. It returns true if either write
        /// succeeded. The in-memory keys are updated at the end whatever the registry outcome.
        /// </summary>
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            bool ret = false;

            // HKEY_LOCAL_MACHINE
            string key = "Software\\" + MANUFACTURER_NAME + "\\" + PRODUCT_NAME;
            Microsoft.Win32.RegistryKey installKey = Microsoft.Win32.Registry.LocalMachine;
            try
            {
                Microsoft.Win32.RegistryKey regKey = installKey.OpenSubKey(key, true);
                if (regKey == null)
                {
                    // The machine-wide key is created when it is missing. Writing here usually
                    // needs administrator rights, and a failure is logged, after which the
                    // per-user write is still tried.
                    regKey = installKey.CreateSubKey(key);
                }

                if (regKey != null)
                {
                    regKey.SetValue(ACTIVATIONKEY, activationKey);
                    regKey.SetValue(LICENSEKEY, computerKey);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                WriteException(e, string.Format(ik.a(298428), computerKey), 85, ik.a(298462)); // "SaveValues with key = '{0}'", "QlmApp.RegisterLicense"
            }

            // HKEY_CURRENT_USER
            try
            {
                // The per-user key is opened but never created, so nothing is written to
                // HKEY_CURRENT_USER unless that key already exists.
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true);
                if (regKey != null)
                {
                    regKey.SetValue(ACTIVATIONKEY, activationKey);
                    regKey.SetValue(LICENSEKEY, computerKey);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                WriteException(e, string.Format(ik.a(298428), computerKey), 90, ik.a(298462)); // "SaveValues with key = '{0}'", "QlmApp.RegisterLicense"
            }

            // The app-level fields and LicenseCheck receive the new keys even if both registry
            // writes failed, so the current session can use them.
            appActivationKey = activationKey;
            appLicenseKey = computerKey;
            LicenseCheck.ActivationKey = activationKey;
            LicenseCheck.ComputerKey = computerKey;

            return ret;
        }

        /// <summary>
        /// Reads the per-user values first and the machine-wide values second. Any value present in
        /// HKEY_LOCAL_MACHINE therefore overwrites the per-user one. The result is true if at least
        /// one value was found in either hive.
        /// </summary>
        public static bool GetRegisteredLicense(out string activationKey, out string computerKey)
        {
            bool ret = false;
            computerKey = string.Empty;
            activationKey = string.Empty;
            // HKEY_CURRENT_USER
            string key = "Software\\" + MANUFACTURER_NAME + "\\" + PRODUCT_NAME;
            object regObj;

            // HKEY_CURRENT_USER
            try
            {
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key);
                if (regKey != null)
                {
                    regObj = regKey.GetValue(LICENSEKEY);
                    if (regObj != null)
                    {
                        computerKey = regObj.ToString();
                        ret = true;
                    }
                    regObj = regKey.GetValue(ACTIVATIONKEY);
                    if (regObj != null)
                    {
                        activationKey = regObj.ToString();
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                WriteException(e, string.Format(ik.a(298663)), 95, ik.a(298719)); // "GetRegisteredLicense with key = '{0}'", "QlmApp.GetRegisteredLicense()"
            }

            // HKEY_LOCAL_MACHINE
            try
            {
                // Each hive has its own try block, so a failure reading one hive does not stop the
                // other from being read.
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
                if (regKey != null)
                {
                    regObj = regKey.GetValue(LICENSEKEY);
                    if (regObj != null)
                    {
                        computerKey = regObj.ToString();
                        ret = true;
                    }
                    regObj = regKey.GetValue(ACTIVATIONKEY);
                    if (regObj != null)
                    {
                        activationKey = regObj.ToString();
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                WriteException(e, string.Format(ik.a(298710)), 100, ik.a(298719)); // "GetRegisteredLicense with key = '{0}'", "QlmApp.GetRegisteredLicense()"
            }

            return ret;
        }

        /// <summary>
        /// Gives the roaming ApplicationData folder with the manufacturer and product names
        /// appended as subfolders. For manufacturer M and product P on Windows, that is
        /// ...\AppData\Roaming\M\P. The folder is not created here.
        /// </summary>
        public static string GetApplicationDataFolder()
        {
            return (System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME), PRODUCT_NAME));
        }
        #endregion

        public static XmlDocument GetDoc()
        {
            return _doc;
        }

        public static string ProductsFile
        {
            get { return _productsFile; }
            set { _productsFile = value; }
        }

        public static bool UseClientCulture
        {
            get { return _useClientCulture; }
            set { _useClientCulture = value; }
        }

        public static string DefaultEngineVersion
        {
            get { return _defaultEngineVersion; }
            set { _defaultEngineVersion = value; }
        }

        public static bool EnableMultiByte
        {
            get { return _encMultiByte; }
            set { _encMultiByte = value; }
        }

        /// <summary>
        /// Validation succeeds only when ValidateFile returns the one expected constant tested
        /// below. Any other value, or an exception, marks the license invalid, sets strMsg to a
        /// resource message, and logs the returned value as an error code.
        /// </summary>
        public static bool CheckLicenseFile(ref string strMsg)
        {
            bool ret = false;

            ulong nLicenseSecretKey1 = 0;
            QlmLicenseLib.QlmLicense qlmLicense = null;

            try
            {
                if (qlmLicense == null)
                {
                    qlmLicense = new QlmLicenseLib.QlmLicense(true, string.Empty, string.Empty, string.Empty, false);

                    nLicenseSecretKey1 = qlmLicense.ValidateFile(string.Empty, IsUtils.IsApp.ISGUIDE);
                }

                // This is the only value that makes ret true. For example, a return of 0 goes to
                // the failure branch below.
                if (nLicenseSecretKey1 == 2594505779UL)
                { 
                    ret = true; 
                }
            }
            catch (System.Exception e)
            {
                WriteException(e, ik.a(356752), 40, ik.a(356953)); // "Checking License and Product Files", "QlmStandaloneApp.CheckLicenseFile"
                ret = false;
            }

            if (!ret)
            {
                strMsg = QlmServerUtilsResources.Res_Bad_LicenseDll;
                WriteError(string.Format(ik.a(356987), nLicenseSecretKey1), 45, ik.a(356953)); // "Invalid LicenseFile, Could not Validate License for Product in License File ErrorCode = {0}", "QlmStandaloneApp.CheckLicenseFile"
                // A failed file check also sets the shared license status and evaluation message,
                // so later status displays show the failure.
                LicenseStatus = ELicenseState.LicenseInvalid;
                licenseEvaluationMessage = strMsg;
            }
            return ret;
        }

        /// <summary>
        /// Returns true when the key equals a listed prefix (ignoring case) or starts with one. The
        /// StartsWith test is case-sensitive, so a key that differs from a prefix only in case
        /// matches only when it equals that prefix exactly.
        /// </summary>
        private static bool IsRestrictedLicenseKey(string licenseKey)
        {
            string[] prefixes = _aggregatePrefixes;

            for (int i = 0; i < prefixes.Length; ++i)
            {
                string prefix = prefixes[i];
                if (string.Compare(prefix, licenseKey, true) == 0 || licenseKey.StartsWith(prefix))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Status starts as LicenseInvalid and is changed only as the checks pass. It returns true
        /// only when ValidateQlmLicense succeeds. The ref licenseKey is updated to the validated
        /// activation key only on success. Any exception leaves the status as it stood and returns
        /// false.
        /// </summary>
        public static bool CheckLicenseEx(ref string licenseKey, string strComputerID, ref string strMac, ref QlmLicenseLib.ELicenseType eType, ref string strMsg)
        {
            bool bRet = false;
            try
            {
                // Default License Status
                m_eLicenseStatus = ELicenseState.LicenseInvalid;

                // A key already held by LicenseCheck takes priority. The caller's licenseKey is
                // used only when none is set.
                if (string.IsNullOrEmpty(LicenseCheck.ActivationKey))
                {
                    LicenseCheck.ActivationKey = licenseKey;
                }

                ActivationKey = LicenseCheck.ActivationKey;

                // Restricted keys return before validation, with the status still LicenseInvalid
                // and without updating licenseEvaluationMessage.
                if (IsRestrictedLicenseKey(LicenseCheck.ActivationKey))
                {
                    WriteError(ik.a(296970), 80, ik.a(297011)); // "License Expired locally.  To re-validate, connect to the Internet", "QlmStandaloneApp.CheckLicenseEx"
                    return false;
                }

                bool InitialActivationNeeded = false;

                LicenseCheck.EvaluationPerUser = true;
                if (LicenseCheck.ValidateQlmLicense(ref InitialActivationNeeded, ref strMsg))
                {
                    LicenseKey = LicenseCheck.ComputerKey;
                    ActivationKey = LicenseCheck.ActivationKey;

                    // The cases are tested in order: an evaluation license is reported as
                    // LicenseEvalOK even when initial activation is also needed.
                    if (LicenseCheck.IsEvaluation == true)
                    {
                        m_eLicenseStatus = ELicenseState.LicenseEvalOK; // License Successfully Validated
                        bRet = true;
                    }
                    else if (InitialActivationNeeded == true)
                    {
                        m_eLicenseStatus = ELicenseState.LicenseNeedsActivation;
                        bRet = true;
                    }
                    else
                    {
                        m_eLicenseStatus = ELicenseState.LicenseOK;
                        bRet = true;
                    }
                    licenseKey = LicenseCheck.ActivationKey;
                    // Pro is also enabled by the enterprise feature. For example, a license with
                    // only the ENT bit gives pro true, ent true, doc false and express false.
                    qlmProEnabled = LicenseCheck.IsFeatureEnabled(QlmApp.FEATURE_QLM_PRO) || LicenseCheck.IsFeatureEnabled(QlmApp.FEATURE_QLM_ENT);
                    qlmEntEnabled = LicenseCheck.IsFeatureEnabled(QlmApp.FEATURE_QLM_ENT);
                    qlmDocProtectionEnabled = LicenseCheck.IsFeatureEnabled(QlmApp.FEATURE_QLM_DOC);

                    // Express is the fallback and is true only when none of the pro,
                    // document-protection or enterprise features are enabled.
                    if (!qlmProEnabled && !qlmDocProtectionEnabled && !qlmEntEnabled)
                    {
                        qlmExpressEnabled = true;
                    }
                    else
                    {
                        qlmExpressEnabled = false;
                    }
                }
                else
                {
                    // Failure causes are tested in this order, and the first one that matches sets
                    // the status. A missing key wins over expiry, expiry over the instance limit,
                    // and the instance limit over offline.
                    if (LicenseCheck.NoLicenseKeyFound == true)
                    {
                        m_eLicenseStatus = ELicenseState.LicenseNotSet;
                    }
                    else if ((LicenseCheck.IsEvaluation == true || LicenseCheck.IsSubscription == true) && LicenseCheck.LicenseExpired == true)
                    {
                        m_eLicenseStatus = ELicenseState.LicenseExpired;
                    }
                    else if (IsUtils.IsMiscPT.IsTrue((int)LicenseCheck.LicenseStatus, (int)QLM.Internal.EErrorLicenseStatus.LicenseStatusExceededAllowedInstances))
                    {
                        m_eLicenseStatus = ELicenseState.LicenseExceededAllowedInstances;
                    }
                    else if (LicenseCheck.ServerErrorCode == QlmLicenseLib.EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded)
                    {
                        m_eLicenseStatus = ELicenseState.LicenseOffline;
                    }
                    else
                    {
                        m_eLicenseStatus = ELicenseState.LicenseInvalid;
                    }
                }

                // The activation key and message are stored on both the success and failure paths,
                // so the UI shows the latest validation attempt.
                ActivationKey = LicenseCheck.ActivationKey;
                WriteInformation(String.Format(ik.a(297034), licenseKey, strComputerID, m_eLicenseStatus, strMsg), 5, ik.a(297011)); // "QlmStandaloneApp.CheckLicenseEx"
                licenseEvaluationMessage = strMsg;
            }
            catch (System.Exception e)
            {
                WriteException(e, ik.a(297081), 35, ik.a(297011)); // "Verifying License", "QlmStandaloneApp.CheckLicenseEx"
                bRet = false;
            }
            return bRet;
        }

        #region public methods
        /// <summary>
        /// Wraps the LicenseCheck call so that an exception is logged and reported as false.
        /// </summary>
        public static bool AnalyticsUpdateLastAccessedDate()
        {
            bool ret = false;

            try
            {
                ret = LicenseCheck.AnalyticsUpdateLastAccessedDate();
            }
            catch (System.Exception e)
            {
                WriteException(e, ik.a(297350), 35, ik.a(297515)); // "QlmStandaloneApp.AnalyticsUpdateLastAccessedDate"
            }
            return ret;
        }

        /// <summary>
        /// Asks the server at COMPANY_URL for a service location through any configured proxy. When
        /// the reply is empty, it returns the default URL stored in qlmOptions, which falls back to
        /// COMPANY_URL plus a fixed suffix. strErrors receives any error text from the request.
        /// </summary>
        public static string GetQlmWebServiceUrl(ref string strErrors)
        {
            string strUrl = IsUtils.IsApp.COMPANY_URL + ik.a(297506); // + "/QlmService/qlmservice.asmx";

            string strDefaultServerUrl = qlmOptions.GetAttributeValue(ik.a(297555), IsUtils.IsApp.COMPANY_URL + ik.a(297568)); // "/QlmService/qlmservice.asmx/GetLocation"

            strErrors = string.Empty;
            string proxyUser, proxyDomain, proxyPwd;
            proxyUser = proxyDomain = proxyPwd = string.Empty;

            if (QlmLicenseLib.QlmProxyData.proxyData != null)
            {
                if (QlmLicenseLib.QlmProxyData.proxyData.UseProxy == true)
                {
                    if (!string.IsNullOrEmpty(QlmLicenseLib.QlmProxyData.proxyData.ProxyUser))
                    {
                        proxyUser = QlmLicenseLib.QlmProxyData.proxyData.ProxyUser;
                        proxyDomain = QlmLicenseLib.QlmProxyData.proxyData.ProxyDomain;
                        // Proxy credentials are decrypted here the same way SetupProxyServer does
                        // it, but this method passes them straight to the request instead of
                        // changing LicenseCheck.
                        proxyPwd = IsUtils.IsCrypt.Decrypt(QlmLicenseLib.QlmProxyData.proxyData.ProxyPwd, IsUtils.IsApp.ISGUIDE);
                    }
                }
            }

            string ret = QlmLicenseLib.IsLicense.GetResponseFromURL(strUrl, proxyUser, proxyPwd, proxyDomain, out strErrors);

            if (ret.Length == 0)
            {
                ret = strDefaultServerUrl;
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when the server reports a version strictly greater than
        /// SOFTWARE_VERSION. For example, 7.0 against 7.1 gives true, and 7.0 against 7.0 gives
        /// false. An empty reply copies the error text and sets lastVersion to thisVersion. A reply
        /// that cannot be parsed as a version throws and is logged, and the method returns false.
        /// </summary>
        public static bool CheckForUpdates(ref System.Version thisVersion, ref System.Version lastVersion,
                                            ref string downloadUrl, ref string notes, ref string error)
        {
            string tempError;
            bool ret = false;

            string newVersion = string.Empty;
            tempError = string.Empty;
            error = string.Empty;

            try
            {
                thisVersion = new System.Version(SOFTWARE_VERSION);

                // Proxy settings must be in LicenseCheck before the network call below.
                SetupProxyServer();

                newVersion = LicenseCheck.GetLatestVersion(string.Empty, PRODUCT_ID, MAJOR_VERSION, MINOR_VERSION, out downloadUrl, out notes, out tempError);

                if (newVersion.Length > 0)
                {
                    lastVersion = new System.Version(newVersion);
                    if (lastVersion > thisVersion)
                    {
                        ret = true;
                    }
                }
                else
                {
                    error = tempError;
                    lastVersion = thisVersion;
                    WriteError(ik.a(297661) + tempError, 75, ik.a(357839)); //"GetLatestVersion Error: ", "QlmStandaloneApp.CheckForUpdates()"
                }

            }
            catch (System.Exception e)
            {
                WriteException(e, string.Format(ik.a(357871), SOFTWARE_VERSION, newVersion), 60, ik.a(357839)); // "Error checking newer version\r\nThis Version: {0}\r\nNew Version: {1}", "QlmStandaloneApp.CheckForUpdates()"
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Same as the overload above, but it asks for the newest version the given activation and
        /// computer keys are eligible for. The comparison happens after both branches, so it also
        /// runs when no version came back, in which case lastVersion equals thisVersion and the
        /// result is false.
        /// </summary>
        public static bool CheckForUpdates(string activationKey, string computerKey, ref System.Version thisVersion, ref System.Version lastVersion,
                                            ref string downloadUrl, ref string notes, ref string error)
        {
            bool ret = false;
            string tempError;
            QlmLicenseLib.ILicenseInfo licenseInfo;

            string newVersion = string.Empty;
            tempError = error = string.Empty;

            try
            {
                thisVersion = new System.Version(SOFTWARE_VERSION);


                SetupProxyServer();

                newVersion = LicenseCheck.GetEligibleVersion(string.Empty, activationKey, computerKey, PRODUCT_ID, MAJOR_VERSION, MINOR_VERSION, out newVersion, out downloadUrl, out notes, out tempError);

                if (newVersion.Length > 0)
                {
                    lastVersion = new System.Version(newVersion);
                }
                else
                {
                    lastVersion = thisVersion;

                    licenseInfo = new QlmLicenseLib.LicenseInfo();
                    QlmLicenseLib.QlmLicense qLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

                    // When no version comes back, tempError is parsed as a server reply through
                    // QlmLicense.ParseResults, and the parser's text replaces error, so the caller
                    // and the log get that text.
                    qLicense.ParseResults(tempError, ref licenseInfo, ref error);

                    WriteError("GetEligibleVersion Error: " + error, 105, ik.a(358022)); // "QlmStandaloneApp.CheckForUpdates()"
                }

                if (lastVersion > thisVersion)
                {
                    ret = true;
                }
            }
            catch (System.Exception e)
            {
                WriteException(e, string.Format(ik.a(358017), SOFTWARE_VERSION, newVersion), 110, ik.a(358022)); // "Error checking newer version\r\nThis Version: {0}\r\nNew Version: {1}", "QlmStandaloneApp.CheckForUpdates()"
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Edits the per-user configuration file as raw XML when it exists. It makes sure an
        /// appSettings element exists as the first child of the root and contains a DataDirectory
        /// entry. It then calls config.Save and overwrites the file with the indented document.
        /// </summary>
        public static void UpdateConfig1()
        {
            try
            {
                System.Reflection.Assembly assembly;
                System.Configuration.Configuration config;

                assembly = System.Reflection.Assembly.GetExecutingAssembly();

                string appDataFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), ik.a(350179)); // "QlmSTandaloneApp"
                string appPath = System.IO.Path.Combine( appDataFolder, assembly.GetName().Version.ToString() );

                // PerUserRoamingAndLocal points at the per-user configuration file. Nothing is
                // done when that file does not exist yet.
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                string configPath = config.FilePath;

                if (configPath.Length > 0 && System.IO.File.Exists(configPath))
                {
                    XmlDocument xDoc = IsUtils.IsXmlUtils.LoadDocument(configPath);
                    XmlNode xConfig = IsUtils.IsXmlUtils.SelectSingleNode(xDoc, xDoc, ik.a(348317), true); // "configuration"
                    XmlNode xAppSettings = IsUtils.IsXmlUtils.SelectSingleNode(xDoc, xConfig, ik.a(352127), false); // "appSettings"

                    // A new appSettings element goes before the first existing child, or is
                    // appended when the root is empty.
                    if (xAppSettings == null)
                    {
                        XmlNode xFirstChild = xConfig.FirstChild;
                        xAppSettings = xDoc.CreateElement(ik.a(352127)); // "appSettings"
                        if (xFirstChild != null)
                        {
                            xConfig.InsertBefore(xAppSettings, xFirstChild);
                        }
                        else
                        {
                            xConfig.AppendChild(xAppSettings);
                        }
                    }
                    XmlNode xAddDataDir = IsUtils.IsXmlUtils.SelectSingleNode(xDoc, xAppSettings, ik.a(352172), false); // "add[@key='DataDirectory']"
                    if (xAddDataDir == null)
                    {
                        xAddDataDir = IsUtils.IsXmlUtils.SelectSingleNode(xDoc, xAppSettings, ik.a(352172), true); // "add[@key='DataDirectory']"
                        IsUtils.IsXmlUtils.AddStringAttribute(xDoc, xAddDataDir, ik.a(352218), ik.a(350214)); // "key", "DataDirectory"
                        IsUtils.IsXmlUtils.AddStringAttribute(xDoc, xAddDataDir, ik.a(350286), ik.a(350344)); // "value", "|DataDirectory|"
                    }

                    XmlNodeList nodeRecordsToUpdate = xDoc.SelectNodes(ik.a(350454)); // ".//add"
                    if (nodeRecordsToUpdate == null || nodeRecordsToUpdate.Count == 0)
                    {
                        XmlNode newNode = xDoc.CreateElement(ik.a(350543)); // gcConcurrent

                        IsUtils.IsXmlUtils.AddStringAttribute(xDoc, newNode, ik.a(352218), ik.a(350713)); // "key", "gcConcurrent"
                        IsUtils.IsXmlUtils.AddStringAttribute(xDoc, newNode, ik.a(350286), ik.a(350549)); // "value", "false"
                        IsUtils.IsXmlUtils.AddStringAttribute(xDoc, newNode, ik.a(350687), ik.a(350698)); // "xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance"
                        IsUtils.IsXmlUtils.AddBoolAttribute(xDoc, newNode, ik.a(350535), false); // "enabled"

                        xAddDataDir.AppendChild(newNode);
                    }
                    // The raw-XML rewrite below runs after config.Save, so the edited document is
                    // what remains in the file.
                    config.Save();

                    System.IO.StringWriter sw = new System.IO.StringWriter();

                    // UTF-8 without a byte-order mark is used for the final write.
                    Encoding encoding = new UTF8Encoding(false);
                    XmlTextWriter tx = new XmlTextWriter(sw);
                    tx.Formatting = Formatting.Indented;

                    xDoc.Save(tx);
                    string outString = sw.ToString();
                    using (var writer = new System.Xml.XmlTextWriter(configPath, encoding))
                    {
                        writer.WriteRaw(outString);
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteException(e, ik.a(350774), 70, ik.a(350823)); // "Updating Configruation File", "QlmSTandaloneApp.UpdateConfig()"
            }
        }

        /// <summary>
        /// Copies each applicationSettings section found in the executable's own .config file into
        /// the per-user configuration when that section is missing there. It then saves the full
        /// per-user file in place. Sections already present per user are left unchanged.
        /// </summary>
        public static void UpdateConfig()
        {
            try
            {
                string appDataFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), ik.a(345882)); // "QlmSTandaloneApp"
                System.Reflection.Assembly assembly;
                System.Configuration.Configuration config;
                System.Configuration.Configuration configOutside;
                System.Configuration.ConfigurationSectionGroup sectionGroupOutside;
                System.Configuration.ConfigurationSectionGroup sectionGroup;

                assembly = System.Reflection.Assembly.GetEntryAssembly();
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                // The executable's own configuration is opened by mapping the entry assembly's
                // path plus the .config suffix. GetEntryAssembly is used here, unlike
                // UpdateConfig1, which uses GetExecutingAssembly.
                configOutside = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap() { ExeConfigFilename = assembly.Location + ik.a(345942) }, ConfigurationUserLevel.None); // ".config"

                string configPath = config.FilePath;

                if (configPath.Length > 0 && System.IO.File.Exists(configPath))
                {
                    var xx = config.SectionGroups[ik.a(345981)]; // "userSettings"
                    sectionGroupOutside = config.SectionGroups[ik.a(347976)]; // "applicationSettings"

                    var x = sectionGroupOutside.Sections[ik.a(346012)]; // "SecurityLib509.Properties.Settings"

                    sectionGroup = configOutside.SectionGroups[ik.a(347976)]; // "applicationSettings"

                    foreach (ConfigurationSection section in sectionGroup.Sections)
                    {
                        if (config.SectionGroups[ik.a(347976)].Sections[section.SectionInformation.Name] == null)
                        {
                            // Each copy is a new instance of the same section type, filled from
                            // the source section's raw XML, so the per-user file gets that
                            // section's current contents.
                            ConfigurationSection copy = (ConfigurationSection)Activator.CreateInstance(section.GetType());
                            copy.SectionInformation.SetRawXml(section.SectionInformation.GetRawXml());
                            config.SectionGroups[ik.a(347976)].Sections.Add(section.SectionInformation.Name, copy);
                        }
                    }

                    // ConfigurationSaveMode.Full writes every property, and the final true forces
                    // the save even when nothing was marked as modified.
                    config.SaveAs(configPath, ConfigurationSaveMode.Full, true);
                }
            }
            catch (System.Exception e)
            {
                WriteException(e, ik.a(347997), 70, ik.a(348042)); // "Updating Configruation File", "QlmSTandaloneApp.UpdateConfig()"
            }
        }

        /// <summary>
        /// Created on first read and then shared by every method that uses it. Assigning null
        /// through the setter makes the next read create a fresh instance.
        /// </summary>
        public static QLM.Internal.LicenseCheck LicenseCheck
        {
            get
            {
                if (_licenseCheck == null)
                {
                    _licenseCheck = new QLM.Internal.LicenseCheck(true, false, true);
                }
                return _licenseCheck;
            }
            set { _licenseCheck = value; }
        }

        /// <summary>
        /// Returns true only for a non-empty URL, with internalUse false, whose lowercased text
        /// contains one of three markers. Whenever internalUse is true the result is false.
        /// </summary>
        public static bool IsDemoLicenseServer(string url, bool internalUse)
        {
            var ret = false;

            if (!string.IsNullOrEmpty(url))
            {
                if (!internalUse)
                {
                    if (url.ToLower().Contains(ik.a(343931))
                        || url.ToLower().Contains(ik.a(342392))
                        || url.ToLower().Contains(ik.a(342478)))
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// A null or empty value counts as none, and so does a value that, once trimmed, equals the
        /// marker string ignoring case.
        /// </summary>
        public static bool IsEmailNone(string email)
        {
            if (string.IsNullOrEmpty(email) || string.Compare(email.Trim(), ik.a(343542), true)==0) // "none"
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for a non-empty value whose lowercased text contains the marker string.
        /// Null or empty values give false.
        /// </summary>
        public static bool IsBratelorData(string email)
        {
            if ((!string.IsNullOrEmpty(email)) && email.ToLower().Contains(ik.a(342533)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each comparison is whole-string and ignores case. A URL differing only in letter case
        /// matches, while one with an extra trailing slash or path does not. The final test accepts
        /// any URL whose lowercased text starts with the given marker.
        /// </summary>
        public static bool IsDemoLicenseServer(string url)
        {
            if (string.Compare(url, ik.a(342548), true) == 0
            || string.Compare(url, ik.a(342686), true) == 0
            || string.Compare(url, ik.a(342727), true) == 0
            || string.Compare(url, ik.a(342796), true) == 0
            || string.Compare(url, ik.a(342837), true) == 0
            || string.Compare(url, ik.a(342920), true) == 0
            || string.Compare(url, ik.a(343004), true) == 0
            || string.Compare(url, ik.a(336912), true) == 0
            || string.Compare(url, ik.a(336996), true) == 0
            || string.Compare(url, ik.a(337080), true) == 0
            || string.Compare(url, ik.a(337149), true) == 0
            || string.Compare(url, ik.a(337214), true) == 0
            || string.Compare(url, ik.a(337251), true) == 0
            || string.Compare(url, ik.a(337316), true) == 0
            || string.Compare(url, ik.a(342548), true) == 0
            || url.ToLower().StartsWith(ik.a(337592))) // Higher Version Number
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exact, case-insensitive matches against the three name lists are tried first, in list
        /// order, and they take precedence over the substring test. A name in none of the lists
        /// falls through to the test below.
        /// </summary>
        public static EThemeDarkness ThemeDarkness(string theme)
        {
            for (int i = 0; i < _lightThemes.Length; ++i)
            {
                if (string.Compare(_lightThemes[i], theme, true) == 0)
                {
                    return EThemeDarkness.Dark;
                }
            }

            for (int i = 0; i < _mediumThemes.Length; ++i)
            {
                if (string.Compare(_mediumThemes[i], theme, true) == 0)
                {
                    return EThemeDarkness.Medium;
                }
            }

            for (int i = 0; i < _darkThemes.Length; ++i)
            {
                if (string.Compare(_darkThemes[i], theme, true) == 0)
                {
                    return EThemeDarkness.Light;
                }
            }
            // Lowercasing makes the substring test case-insensitive. A null theme matches none of
            // the lists and throws NullReferenceException here.
            theme = theme.ToLower();

            if (theme.Contains(ik.a(343680)) || theme.Contains(ik.a(343709))) // "dark" // "ultraviolet")
            {
                return EThemeDarkness.Dark;
            }

            // A name that is in no list and contains neither marker is treated as light.
            return EThemeDarkness.Light;
        }
        #endregion
    }
}
