/*
 * Converts product feature flags between a four-slot int array and "area:value" text lists,
 * formats license keys, checks whether the current Windows user is an administrator, and loads
 * product settings from XML. Settings can come from a string or a file path; both are parsed into
 * an XmlDocument and handed to LoadSettings(XmlDocument). That method reads child elements of the
 * root element and assigns them to the class's properties and fields. Protected values go through
 * IsLangResource.SetResource with the key from LicenseSecrets. DefineProduct is called with the
 * core product values before the remaining settings are assigned.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Data.Common;
using System.Xml.Serialization;
using System.IO;
using System.Security.AccessControl;
using System.ComponentModel;
using System.Collections.Generic;
using QlmUtils;

namespace QlmLicenseLib
{
public partial class QlmLicense: IQlmLicense, IDisposable
{
/// <summary>
/// Builds a feature string by scanning exactly four areas. For each area it keeps the bits of
/// features[i] that match one of the first eight FEATURES entries and appends
/// BuildFeatureString(area, sum) only when that sum is positive. A null array gives an empty
/// string.
/// </summary>
public string ConvertFeaturesToString(int[] features)
{
if (features == null)
{
    return "";
}
string fs = string.Empty;
try
{
// The area count is fixed at four. An array with fewer elements throws inside the loop, and the
// catch below returns whatever was built for the earlier areas.
for (int i = 0; i < 4; i++)
{
    int val = 0;
    for (int j = 0; j < 8; j++)
    {
        // An entry counts only if all of its bits are set in the area value, so bits outside the
        // first eight FEATURES entries are dropped.
        if ((features[i] & FEATURES[j]) == FEATURES[j])
        {
            val += FEATURES[j];
        }
    }
    if (val > 0)
    {
        fs += BuildFeatureString(i, val);
    }
}
}
catch
{

}
// Any exception is swallowed, so callers get a partial or empty string rather than an error.
return fs;
}
/// <summary>
/// Returns the first entry of a "set:id" list that parses as two integers. For "x:1,2:5" the first
/// entry fails and the result is featureSet 2, featureID 5, true. Both outputs start at -1, and
/// false is returned for null, empty or wholly unparsable input.
/// </summary>
public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
{
char[] areas = new char[] {
    ',',
    ';'};
char[] val = new char[] {
    ':'};
int[] vals = new int[4];
featureSet = -1;
featureID = -1;   
if (!string.IsNullOrEmpty(featureString)) 
{
  // Commas and semicolons both separate entries, and empty entries such as those from ",," are
  // removed before parsing.
  string[] as0 = featureString.Split(areas, StringSplitOptions.RemoveEmptyEntries);   
  for (int i = 0; i < as0.Length; i++)
  {
    string ss = as0[i];
    try 
    {
      string[] featureVals = ss.Split(val, StringSplitOptions.RemoveEmptyEntries);
      // featureSet is written before the second part is parsed. An entry like "3" or "3:x" can
      // leave featureSet at 3 even though the method then continues or returns false.
      featureSet = int.Parse(featureVals[0]);    
      featureID = int.Parse(featureVals[1]);
      return(true);
    }
    catch
    {   
    }
  }   
}  
return(false);
}
/// <summary>
/// Parses an "area:value" list into a four-slot array, OR-ing values that share an area.
/// "0:1;0:4,2:8" yields {5, 0, 8, 0}. Entries that do not parse, or whose area is outside 0 to 3,
/// are skipped without error.
/// </summary>
public int[] ConvertFeaturesToArray(string featureList)
{
char[] areas = new char[] {
    ',',
    ';'};
char[] val = new char[] {
    ':'};

int[] features = new int[4];
if (!string.IsNullOrEmpty(featureList)) 
{
  string[] as0 = featureList.Split(areas, StringSplitOptions.RemoveEmptyEntries);
  for (int i = 0; i < as0.Length; i++)
  {
    string ss = as0[i];
    try 
    {
      string[] featureVals = ss.Split(val, StringSplitOptions.RemoveEmptyEntries);    
      int area = int.Parse(featureVals[0]);    
      int f = int.Parse(featureVals[1]);        
      // OR rather than assignment lets duplicate or repeated areas accumulate bits instead of
      // replacing earlier ones.
      features[area] |= f;   
    }
    catch
    {
    }
  }
}  
return(features);
}
    /// <summary>
    /// Inserts dashes in a license key according to the group sizes specified.
    /// </summary>
    /// <param name="licenseKey">A valid QLM license key.</param>
    /// <param name="groupSize">Key  group size.</param>
    /// <param name="maxGroupSize">Maximum allowed group size in the key.</param>
    /// <returns></returns>
public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
{
    return (QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey,groupSize,maxGroupSize));
}    
    /// <summary>
    /// Inserts dashes in a license key according to the group sizes specified.
    /// </summary>        
    /// <param name="licenseKey">A valid QLM license key.</param>
    /// <param name="groupSize">Key  group size.</param>
    /// <param name="maxGroupSize">Maximum allowed group size in the key.</param>
    /// <returns></returns>
public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
{
    // Instance form of the static FormatLicenseKey above; both pass their arguments straight to
    // LicenseUtils.FormatLicenseKey.
    return (QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey,groupSize,maxGroupSize));
}
    /// <summary>
    /// Returns true if the current Windows user has Administrator privileges.
    /// </summary>
    /// <returns>True if the current Windows user has Administrator privileges, false otherwise.</returns>
public bool IsUserAdministrator()
{
// When Holder168.IsWindowsAuthentication() reports false, the Windows identity is never queried
// and the answer is false.
if (!Holder168.IsWindowsAuthentication())
{
    return(false);
}
try
{
    System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
    System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
    // Checks membership of the built-in Administrators role for the identity of the current
    // process thread.
    return(principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator));
}
catch (UnauthorizedAccessException)
{
    // Access failures and any other exception both produce false, so the method does not throw.
    return(false);
}
catch
{
}
return(false);
}   
    /// <summary>
    /// Allows an external encryption key to override the keys embedded in QLM.
    /// </summary>
public string OverrideEncryptionKey
{
    get { return(overrideEncryptionKey); }
    set { overrideEncryptionKey = value; }
}
    /// <summary>
    /// The max number of days a concurrent license can work offline.
    /// </summary>
public int FloatingLicenseMaxOfflineDuration
{
    get {return floatingLicenseMaxOfflineDuration;}
    set {floatingLicenseMaxOfflineDuration = value;}
}
    /// <summary>
    /// The storage path of the Floating License data.
    /// </summary>
public string FloatingLicenseDbPath
{
    get {return floatingLicenseDbPath;}
    set {floatingLicenseDbPath = value;}
}
    /// <summary>
    /// Sets the license information and properties using a settings XML file (String based)
    /// </summary>
    /// <param name="settingsXml">The XML settings file as a string</param>
public void LoadSettingsXml(string settingsXml)
{
  // Null or empty input is rejected with ArgumentException before anything is logged or parsed.
  if (string.IsNullOrEmpty(settingsXml))
  {
    throw new ArgumentException("Missing parameter "+settingsXml);
  }
  else
  {
    LogEvent(4,270,"LoadSettingsXml","Loading: "+settingsXml.Substring(0,100));
    int byteOrderMarkUtfLength;
    Encoding encoding;
    // When a byte order mark is detected, its preamble is decoded as UTF-8 and that many
    // characters are removed from the front. For UTF-8 the three preamble bytes decode to one
    // character, so one character is stripped. This leaves the string starting with the XML markup
    // itself.
    if (QlmXmlUtils.HasBOM(settingsXml, out encoding))
    {
	    byteOrderMarkUtfLength = Encoding.UTF8.GetString(encoding.GetPreamble()).Length;
	    settingsXml = settingsXml.Remove(0,byteOrderMarkUtfLength);
      LogEvent(4,275,"LoadSettingsXml","Loading: "+settingsXml.Substring(0,100));
    }
    XmlDocument doc = new XmlDocument();
    // With no resolver, external DTDs and entities referenced by the XML are not fetched during
    // parsing.
    doc.XmlResolver = null;
    doc.LoadXml(settingsXml);
    LogEvent(4,280,"LoadSettingsXml","Xml parsed");
    // Exceptions from LoadXml propagate to the caller, but errors while applying settings are
    // caught and logged inside LoadSettings(XmlDocument).
    LoadSettings(doc);
    LogEvent(4,285,"LoadSettingsXml","Settings applied");
  }
}
    /// <summary>
    /// Sets the license information and properties using a settings XML file
    /// </summary>
    /// <param name="settingsXmlFile">The relative or absolute path to the XML settings file</param>
public void LoadSettings(string settingsXmlFile)
{
// Relative paths are resolved first, so the existence check and the reader both use the absolute
// path.
settingsXmlFile = SecurityUtils.MakeFilenameAbsolute(settingsXmlFile);  
// A missing file is logged as an error and then raised as ArgumentException, unlike problems
// inside the XML content, which are only logged.
if (string.IsNullOrEmpty(settingsXmlFile) || (!File.Exists(settingsXmlFile)))
{
    string msg = string.Concat("Missing or bad provided settings XML file:", settingsXmlFile);
    LogEvent(1,315,"LoadSettings",msg);
    throw new ArgumentException(msg);    
}
XmlDocument doc = new XmlDocument();
    using (XmlTextReader xml = new XmlTextReader(settingsXmlFile))
    {
      xml.XmlResolver = null;
      doc.Load(xml);
        LogEvent(4,320,"LoadSettings","Loaded: "+settingsXmlFile);
        // Called while the reader is still open. The document is already fully loaded by this
        // point, so it no longer depends on the reader.
        LoadSettings(doc);
    }
}
/// <summary>
/// Reads xmlEPropName and, if it is non-empty, transforms it with IsLangResource.SetResource and
/// the secure key. If the element is absent or the transform yields an empty string, the plain
/// xmlPropName element is read instead. For PublicKey this falls back to "PublicKey"; an empty
/// xmlPropName disables the fallback.
/// </summary>
private string ReadEncryptedSetting(XmlNamespaceManager nsmgr, XmlNode topNode, string xmlEPropName, string xmlPropName)
{
string rv = ReadXmlString(nsmgr,topNode,xmlEPropName,string.Empty);   
string encryptedValue = string.Empty;
if (!string.IsNullOrEmpty(rv))
{
  encryptedValue = IsLangResource.SetResource(rv,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);   
}
if (string.IsNullOrEmpty(encryptedValue)) {
// fallback on non-encrypted
  if (!string.IsNullOrEmpty(xmlPropName)) {
    encryptedValue = ReadXmlString(nsmgr,topNode,xmlPropName,string.Empty);
  }
}
return (encryptedValue);  
}     
    /// <summary>
    /// Sets the license information and properties using a settings XML file
    /// </summary>
    /// <param name="doc">The XmlDocument containing settings</param>
public void LoadSettings(XmlDocument doc)
{
  // The whole load runs in one try block. Any exception is logged and swallowed, and settings
  // assigned before the failing element keep their new values while later ones keep their old
  // values.
  try
  {
     LogEvent(4,325,"LoadSettings",string.Format("Product Settings"));
     XmlNode productPropsNode;
     string productName;
int productCode;
int offlineDays;
int existingProductCode;
string loadSettingsSecret;
string productKey;
string floatingDbPassword;
XmlNamespaceManager nsmgr;

     productPropsNode = doc.DocumentElement;
     // The Name attribute and the ProductCode, MaxDaysOffline and ExistingProductCode elements are
     // required. If any is missing or not numeric, the exception stops the load before
     // DefineProduct runs.
     productName = productPropsNode.Attributes["Name"].Value;
     nsmgr = new XmlNamespaceManager(doc.NameTable);
     // The manager maps the prefix "ns" to the root's namespace URI and is passed to every lookup,
     // including the Read* helpers.
     nsmgr.AddNamespace("ns",productPropsNode.NamespaceURI);
     // ProductCode is stored transformed and must yield an integer after
     // IsLangResource.SetResource.
     productCode = int.Parse(IsLangResource.SetResource(productPropsNode.SelectSingleNode("ProductCode",nsmgr).InnerText,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding));
     LogEvent(4,335,"LoadSettings",string.Format("Product Code {0}",productCode));
     offlineDays = int.Parse(productPropsNode.SelectSingleNode("MaxDaysOffline",nsmgr).InnerText);
     existingProductCode = int.Parse(productPropsNode.SelectSingleNode("ExistingProductCode",nsmgr).InnerText);
     LogEvent(4,340,"LoadSettings",string.Format("Offline Days {0} ExistingProductCode {1}",offlineDays,existingProductCode));
     loadSettingsSecret = ReadXmlString(nsmgr,productPropsNode,"LoadSettingsSecret",string.Empty);
     if (!string.IsNullOrEmpty(loadSettingsSecret))
     {
       loadSettingsSecret = IsLangResource.SetResource(loadSettingsSecret,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);
     }
     LogEvent(4,345,"LoadSettings",string.Format("LoadSettingsSecret {0}",string.IsNullOrEmpty(loadSettingsSecret)?"not set":"set"));
     productKey = ReadXmlString(nsmgr,productPropsNode,"ProductKey",string.Empty);
     // Unlike LoadSettingsSecret, ProductKey is passed through the transform even when the element
     // is empty.
     productKey = IsLangResource.SetResource(productKey,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);
     LogEvent(4,350,"LoadSettings",string.Format("ProductKey {0}",string.IsNullOrEmpty(productKey)?"not set":"set"));
     // DefineProduct receives the core product values before any other setting is applied, so the
     // later assignments follow it.
     DefineProduct(productCode, productName, offlineDays, existingProductCode, loadSettingsSecret, productKey);
     PublicKey = ReadEncryptedSetting(nsmgr,productPropsNode,"PublicKeyEncrypted","PublicKey");
     // Previous public keys have no plain-text fallback element.
     PreviousPublicKeys = ReadEncryptedSetting(nsmgr,productPropsNode,"PreviousPublicKeysEncrypted",string.Empty);

         floatingDbPassword = ReadXmlString(nsmgr,productPropsNode,"FloatingDbPasswordEncrypted",string.Empty);
         // The password property is only assigned when the element has content. The log line
         // reports on the raw element, not on the transformed result.
         if (!string.IsNullOrEmpty(floatingDbPassword))
         {
           FloatingDbPassword = IsLangResource.SetResource(floatingDbPassword,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);
         }
         LogEvent(4,360,"LoadSettings",string.Format("FloatingDbPassword {0}",string.IsNullOrEmpty(floatingDbPassword)?"not set":"set"));
         XmlNode settingNode;
         settingNode = productPropsNode.SelectSingleNode("StoreKeysOptions",nsmgr);
         if (settingNode != null)
         {
            string storeKeysTo = settingNode.InnerText;
            if (!string.IsNullOrEmpty(storeKeysTo))
            {
              try
              {
                // Enum.Parse accepts a member name or a number, and here matching is
                // case-sensitive. An absent or empty element leaves StoreKeysOptions unchanged.
                StoreKeysOptions = (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions),storeKeysTo);
               LogEvent(4,365,"LoadSettings",string.Format("StoreKeysOptions {0}",StoreKeysOptions.ToString()));              
              }
              catch(Exception)
              { 
               // Only a value that fails to parse resets this to per-user storage.
               StoreKeysOptions = EStoreKeysOptions.EStoreKeysPerUser;
              }
            }
         }
		// Same pattern as StoreKeysOptions: absent or empty leaves StoreKeysLocation unchanged,
		// and an unparsable value falls back to EFileCommonData.
		settingNode = productPropsNode.SelectSingleNode("StoreKeysTo",nsmgr);
		if (settingNode!=null)
		{
			string storeKeysTo = settingNode.InnerText;
			if (!string.IsNullOrEmpty(storeKeysTo))
			{
				try
				{
					StoreKeysLocation = (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo),storeKeysTo);
                    LogEvent(4,370,"LoadSettings",string.Format("StoreKeysTo {0}",StoreKeysLocation.ToString()));
				}
				catch
				{
					StoreKeysLocation = EStoreKeysTo.EFileCommonData; // default
				}
			}
		}
		settingNode = productPropsNode.SelectSingleNode("CommunicationProtocol",nsmgr);
		if (settingNode!=null)
		{
			string commProtocolString = settingNode.InnerText;
			if (!string.IsNullOrEmpty(commProtocolString))
			{
				try
				{
					// A value of 0 or non-numeric text keeps the protocol type that was already
					// set.
					int commProtocol = int.Parse(commProtocolString);
					if (commProtocol!=0)
					{
						communicationProtocolType = commProtocol; // leave default commProtocol unchanged if it isn't specified.
					}
				}
				catch
				{//leave default commProtocol unchanged
				}
			}
		}
		// These two paths are assigned whenever the element exists, even if its text is empty.
		settingNode = productPropsNode.SelectSingleNode("StoreKeysFolder",nsmgr);
		if (settingNode!=null)
		{
			StoreKeysCommonDataFolder = settingNode.InnerText;
		}
		settingNode = productPropsNode.SelectSingleNode("StoreKeysFilename",nsmgr);
		if (settingNode!=null)
		{
			StoreKeysCommonDataFilename = settingNode.InnerText;
		}
		// The key is only replaced when the element exists and its transformed text is non-empty.
		settingNode = productPropsNode.SelectSingleNode("CommunicationEncryptionKeyEncrypted",nsmgr);
		if (settingNode!=null)
		{
                string commEncKey = IsLangResource.SetResource(settingNode.InnerText,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);
				if (!string.IsNullOrEmpty(commEncKey))
				{
					CommunicationEncryptionKey = commEncKey;
				}
		}
		else
		{
			// Consulted only when CommunicationEncryptionKeyEncrypted is absent, and processed the
			// same way.
			settingNode = productPropsNode.SelectSingleNode("CommunicationEncryptionKeyXXXXX",nsmgr);
			if (settingNode!=null)
			{
                string commEncKey = IsLangResource.SetResource(settingNode.InnerText,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);
				if (!string.IsNullOrEmpty(commEncKey))
				{
					CommunicationEncryptionKey = commEncKey;
				}
			}
		}
		DefaultWebServiceUrl = (ReadXmlString(nsmgr,productPropsNode,"DefaultWebServiceUrl",string.Empty));
		// The check reads the field defaultWebServiceUrl, so the fallback to
		// ProductionWebServiceUrlBeta depends on the property setter storing into that field.
		if (string.IsNullOrEmpty(defaultWebServiceUrl))
		{
			DefaultWebServiceUrl = (ReadXmlString(nsmgr,productPropsNode,"ProductionWebServiceUrlBeta",string.Empty));
		}
		RedirectorUrl = (ReadXmlString(nsmgr,productPropsNode,"RedirectorUrl",string.Empty));
		// The DR site is enabled exactly when a redirector URL is configured.
		EnableDRSite = (string.IsNullOrEmpty(RedirectorUrl)?false:true);

            XmlNode machineLevelNode = productPropsNode.SelectSingleNode("MachineLevelLicense",nsmgr);
            if (machineLevelNode != null)
            {
                string machineLevelLK = machineLevelNode.InnerText;
                if (!string.IsNullOrEmpty(machineLevelLK))
                {
                    // Convert.ToBoolean accepts only "true" or "false" in any case. Other text
                    // throws, which stops the load at this point through the outer catch.
                    FavorMachineLevelLicenseKey = Convert.ToBoolean(machineLevelLK);
                }
            }
                    // The last argument of each Read* helper is the value used by that helper as
                    // its default.
                    EvaluationLicenseKey = ReadXmlString(nsmgr, productPropsNode, "EvaluationLicenseKey", "");
                    EvaluationPerUser = ReadXmlBool(nsmgr, productPropsNode, "EvaluationPerUser", true);
                    // Assigned to the field directly rather than through a property.
                    validateIntegrity = ReadXmlBool(nsmgr, productPropsNode, "ValidateIntegrity", true);
                EnableMultibyte = ReadXmlBool(nsmgr,productPropsNode,"EnableMultibyte",true);
                ExpiryDateRoundHoursUp = ReadXmlBool(nsmgr,productPropsNode,"ExpiryDateRoundHoursUp",false);
                EnableClientLanguageDetection = ReadXmlBool(nsmgr,productPropsNode,"EnableClientLanguageDetection",false);
                EnableSoapExtension = ReadXmlBool(nsmgr,productPropsNode,"EnableSoapExtension",true);
                LimitTerminalServerInstances = ReadXmlBool(nsmgr,productPropsNode,"LimitTerminalServerInstances",false);
                    Version = ReadXmlString(nsmgr, productPropsNode, "Version", "v0.0.0.0");
                    OverrideKeyStoreRegistry = ReadXmlString(nsmgr, productPropsNode, "OverrideKeyStoreRegistry", "");
                    ValidateOnServer = ReadXmlBool(nsmgr, productPropsNode, "ValidateOnServer", false);
                MaxServerSideValidationFrequency = ReadXmlInt(nsmgr,productPropsNode,"MaxServerSideValidationFrequency",-1);
                RsaPublicKey = ReadXmlString(nsmgr,productPropsNode,"RsaPublicKey","");         
                    PreviousRsaPublicKeys = ReadXmlString(nsmgr, productPropsNode, "PreviousRsaPublicKeys", "");
                PublishAnalytics = ReadXmlBool(nsmgr,productPropsNode,"PublishAnalytics",false);
                    DownloadLicenseFile = ReadXmlBool(nsmgr, productPropsNode, "DownloadLicenseFile", false);
                DownloadProductProperties = ReadXmlBool(nsmgr,productPropsNode,"DownloadProductProperties",false);
                ApplicationVersion = ReadXmlString(nsmgr,productPropsNode,"ApplicationVersion","");
                Timeout = ReadXmlInt(nsmgr,productPropsNode,"Timeout",-1);
                AllowGenericKeys = ReadXmlBool(nsmgr,productPropsNode,"AllowGenericKeys",false);
                    // This is the same MaxDaysOffline element already parsed for DefineProduct,
                    // now applied to the property.
                    MaxDaysOffline = ReadXmlInt(nsmgr, productPropsNode, "MaxDaysOffline", -1);
                    MaxDaysOfflineDuringTrial = ReadXmlInt(nsmgr, productPropsNode, "MaxDaysOfflineDuringTrial", -1);
                    MaxDaysOfflineTimerEnabled = ReadXmlBool(nsmgr, productPropsNode, "MaxDaysOfflineTimerEnabled", false);
                LicenseBindingPerFeature = ReadXmlString(nsmgr,productPropsNode,"LicenseBindingPerFeature","");
			// The default is the name of ExitApp, so a missing element and an unparsable name both
			// end as ExitApp.
			string offlinePeriodExceededAction = ReadXmlString(nsmgr,productPropsNode,"OfflinePeriodExceededAction",EOfflinePeriodExceededAction.ExitApp.ToString());
			try
			{
				OfflinePeriodExceededAction = (EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction),offlinePeriodExceededAction);
			}
			catch (Exception)
			{
				OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
			}
      // Same approach as the offline action, with QlmUniqueSystemIdentifier1 as both default and
      // fallback.
      string licenseBinding = ReadXmlString(nsmgr,productPropsNode,"LicenseBinding",ELicenseBinding.QlmUniqueSystemIdentifier1.ToString());
      try
      {
        LicenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding),licenseBinding);
      }
      catch (Exception)
      {
        LicenseBinding = ELicenseBinding.QlmUniqueSystemIdentifier1;
      }      
            bool symm = ReadXmlBool(nsmgr, productPropsNode, "Symmetric", true);
            // Symmetric is the default; only an explicit false selects the asymmetric algorithm.
            EncryptionAlgorithm = symm ? QlmEncryptionAlgorigthm.Symmetric : QlmEncryptionAlgorigthm.Asymmetric;
			string ftimeout = ReadXmlString(nsmgr,productPropsNode,"FloatingLicenseMaxOfflineDuration","");
			if (!string.IsNullOrEmpty(ftimeout))
			{
                    // The element is transformed like the other protected values. If the result
                    // does not parse, the duration becomes 24; for example, a transformed "48"
                    // gives 48. An absent or empty element leaves the property unchanged.
                    string ltimeout = IsLangResource.SetResource(ftimeout,LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),encryptionEncoding);
                    int t = 24;
                    try
					{
                        t = int.Parse(ltimeout);
					}
					catch{}
				FloatingLicenseMaxOfflineDuration = t;
			}
         // These three paths default to empty strings when their elements are absent.
         UniqueSystemIdentifierExceptions = ReadXmlString(nsmgr,productPropsNode,"UniqueSystemIdentifierExceptions",String.Empty); 
         LicenseFilePath = (ReadXmlString(nsmgr,productPropsNode,"LicenseFilePath",string.Empty));
         ProductPropertiesFilePath = (ReadXmlString(nsmgr,productPropsNode,"ProductPropertiesFilePath",string.Empty));
   LogEvent(4,400,"LoadSettings",string.Format("Settings Loaded"));
    }
     catch(Exception ex)
     {
         // Errors are logged with the formatted exception text and not rethrown, so callers cannot
         // tell a partial load from a full one.
         LogEvent(1,60,"LoadSettings",ExceptionFormatter.GetExceptionText(ex));
     }
}
        protected bool IsAspNet(string webServiceUrl)
        {
                // Returns true for any argument, including null; the URL is not inspected.
                return(true);
        } 

}
}
