/*
 * Reads an XML reply from the licensing server, whose root element is Result, into the caller's
 * ILicenseInfo and a message string, and returns whether the reply counts as a success.
 * ParseResults resets a few licenseInfo fields to defaults, may convert the text through
 * ServerMessageReader, and loads it into an XmlDocument. It then looks up one named child of
 * Result at a time and copies its text, inner XML or converted value onto licenseInfo. The message
 * string is built up across these steps: error text, a trial notice, an expiration notice, a
 * formatted summary and parse failure details. Most assignments are guarded by a null check on
 * licenseInfo, and a bad conversion of one field is swallowed, while any other exception goes to
 * the outer catch, which appends details and returns false.
 */
using System;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Returns true unless the input is null or empty, a TrialDaysRemaining element is present,
        /// an ErrorCode element holds a nonzero code, or an exception reaches the outer catch. Both
        /// ref parameters are written through, but licenseInfo itself is never replaced here. Only
        /// its members are set.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            // Starts optimistic; only the paths named above switch it to false, and nothing
            // switches it back to true.
            bool ParseResultsRet = true;
            
#region "   ParseResults          "

//      *****************************************************************************
//      ***                                                                       ***
//      ***    code to parse the xml string returned from the licensing server    ***
//      ***                                                                       ***
//      *****************************************************************************

                System.Text.Encoding byteEncoder = null;

            // Cleared before any check, so the caller's earlier text is dropped even when the
            // method returns at once on empty input. Every later += starts from this empty string.
            message = string.Empty;

            try
            {
               
                // This return comes before the reset below, so for empty input licenseInfo keeps
                // every value it held, and message stays empty.
                if (string.IsNullOrEmpty(results))
                {
                    ParseResultsRet = false;
                    return ParseResultsRet;
                }
                // Gives known defaults that later elements may override: status Success, no
                // offline period, MinValue subscription date, entitlement -1 and model none. No
                // other member is reset, so any field whose element is absent keeps whatever an
                // earlier call left in it.
                if (licenseInfo != null)
                {
                    licenseInfo.LicenseStatus = ReturnStatus.Success;
                    licenseInfo.EstablishedOffLinePeriod = string.Empty;
                    licenseInfo.SubscriptionExpirationDate = DateTime.MinValue;
                    licenseInfo.LicenseEntitlement = -1;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }
                
                System.Xml.XmlDocument newDOM = new System.Xml.XmlDocument();
                
                // With no resolver, loading the document does not fetch external DTDs or entities
                // that the reply might reference.
                newDOM.XmlResolver = null;

                // When isUTF8 reports true, the string is replaced by the result of convertUTF8
                // before it is parsed.
                if (ServerMessageReader.isUTF8(results, ref byteEncoder) == true)  
                {
                    results = ServerMessageReader.convertUTF8(results);
                }
                
                // Malformed XML throws here and lands in the outer catch, which appends the raw
                // reply to message and returns false.
                newDOM.InnerXml = results; // parse the xml string.

                // if the word "error" is used as a key then get the value and display it in the
                // message string.
             
               System.Xml.XmlNode root = newDOM.SelectSingleNode("Result");
                // Without a Result root no further element is read, and the method returns true
                // with only the reset defaults. For example, a reply of "<Other/>" yields true and
                // status Success.
                if (root != null)
                {
                                   
                    
#region "   root                  "
                    
// The Error text replaces message rather than appending to it. Because message is still empty at
// this point, the effect is the same either way. It does not change the status.
System.Xml.XmlNode xmlErrorNode = root.SelectSingleNode("Error");
                    if (xmlErrorNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ErrorMessage = xmlErrorNode.InnerText;
                        }
                        
                        message = xmlErrorNode.InnerText;
                    }
                    
// At this point the status can only be the Success from the reset, so an ErrorInfo element always
// yields Warning here. Later steps may still raise it to Error or set it back to Success.
System.Xml.XmlNode xmlErrorInfoNode = root.SelectSingleNode("ErrorInfo");
                    if ((xmlErrorInfoNode != null) && (licenseInfo != null))
                    {
                        licenseInfo.ErrorInfo = xmlErrorInfoNode.InnerText;
                        if (licenseInfo.LicenseStatus != ReturnStatus.Error)
                        {
                            licenseInfo.LicenseStatus = ReturnStatus.Warning;
                        }
                    }

                    System.Xml.XmlNode xmlEarlyAccessProgram = root.SelectSingleNode("EarlyAccessProgram");
                    if ((xmlEarlyAccessProgram != null) && (licenseInfo != null))
                    {
                        licenseInfo.EarlyAccessProgram = xmlEarlyAccessProgram.InnerText;
                       
                    }

// The element is QlmVersion, but the property it fills is QmslVersion.
System.Xml.XmlNode xmlQlmVersion = root.SelectSingleNode("QlmVersion");
                    if ((xmlQlmVersion != null) && (licenseInfo != null))
                    {
                        licenseInfo.QmslVersion = xmlQlmVersion.InnerText;
                       
                    }

                    System.Xml.XmlNode xmlLicenseKeyValue = root.SelectSingleNode("KeyValue");
                    if ((xmlLicenseKeyValue != null) && (licenseInfo != null))
                    {
                        licenseInfo.KeyValue = xmlLicenseKeyValue.InnerText;
                        
                    }
                    System.Xml.XmlNode xmlLicenseMachineName = root.SelectSingleNode("MachineName");
                    if ((xmlLicenseMachineName != null) && (licenseInfo != null))
                    {
                        licenseInfo.MachineName = xmlLicenseMachineName.InnerText;
                        
                    }
                    System.Xml.XmlNode xmlLicenseUpgradeCode = root.SelectSingleNode("UpgradeCode");
                    if ((xmlLicenseUpgradeCode != null) && (licenseInfo != null))
                    {
                        licenseInfo.UpgradeCode = xmlLicenseUpgradeCode.InnerText;
                        
                    }

// The notice is appended first and the day count after its line break. For example, with "5" and
// an empty message, message ends as the sentence, then "\r\n5". The return becomes false and the
// status becomes Error.
System.Xml.XmlNode xmlTrialDaysRemaining = root.SelectSingleNode("TrialDaysRemaining");
                    if (xmlTrialDaysRemaining != null)
                    {
                        message += " more day(s) in trial period. Contact your account representative to acquire a license for this product.\r\n";
                        message += xmlTrialDaysRemaining.InnerText;
                        ParseResultsRet = false;
                        if (licenseInfo != null)
                        {
                            licenseInfo.TrialDaysRemaining = xmlTrialDaysRemaining.InnerText;
                            licenseInfo.LicenseStatus = ReturnStatus.Error;
                        }
                    }

// ErrorCode takes precedence. ServerErrorCode is read only when ErrorCode is absent, so the two
// are never combined.
System.Xml.XmlNode xmlErrorCode = root.SelectSingleNode("ErrorCode");
                    if (xmlErrorCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // If the text does not parse as an integer, the exception is
                                // swallowed and ServerErrorCode keeps its earlier value. The
                                // status still becomes Error just below.
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xmlErrorCode.InnerText);
                            }
                            catch
                            {
                            }
                            licenseInfo.LicenseStatus = ReturnStatus.Error;

                            // The code is cast to an unsigned value and compared with zero, so any
                            // nonzero code of either sign fails the parse. For example, -1 becomes
                            // 0xFFFFFFFF. A code of "0" leaves the return value true even though
                            // the status is already Error.
                            if (((System.UInt32)((System.Int32)(licenseInfo.ServerErrorCode))) != 0)
                            {
                                licenseInfo.LicenseStatus = ReturnStatus.Error;
                                ParseResultsRet = false;
                            }
                        }
                    }
                    else
                    {
// In this branch an unparsable code becomes NoError, and the status is set to Success whatever the
// code is. That overrides a Warning from ErrorInfo or an Error from TrialDaysRemaining.
System.Xml.XmlNode xmlErrorCode1 = root.SelectSingleNode("ServerErrorCode");
                        if ((xmlErrorCode1 != null) && (licenseInfo != null))
                        {
                            try
                            {
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xmlErrorCode1.InnerText);
                            }
                            catch
                            {
                                licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                            }
                            licenseInfo.LicenseStatus = ReturnStatus.Success;
                        }

                    }
                    
                    // LicenseExpiration fills ExpirationDate. It adds the expiration notice only
                    // when no earlier step has written to message, formatting
                    // Utilities.LicenseExpirationMessage with the element text as its first
                    // argument.
                    System.Xml.XmlNode xmlLicenseExpirationDate = root.SelectSingleNode("LicenseExpiration");
                    
                    if (xmlLicenseExpirationDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ExpirationDate = xmlLicenseExpirationDate.InnerText;
                        }
                        
                        if (string.IsNullOrEmpty(message))
                        {
                            message = string.Format(Utilities.LicenseExpirationMessage, xmlLicenseExpirationDate.InnerText);
                        }
                    }

                    // ExpirationDate is read after LicenseExpiration, so when both are present its
                    // text is what licenseInfo keeps. The message is not affected.
                    xmlLicenseExpirationDate = root.SelectSingleNode("ExpirationDate");

                    if (xmlLicenseExpirationDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ExpirationDate = xmlLicenseExpirationDate.InnerText;
                        }
                    }

                    // InnerXml keeps the child markup, so the caller receives the nested elements
                    // as an XML fragment, not flattened text.
                    System.Xml.XmlNode xmlUserKeyValues = root.SelectSingleNode("UserKeyValues");
                    if ((xmlUserKeyValues != null) && (licenseInfo != null))
                    {
                        licenseInfo.UserKeyValues = xmlUserKeyValues.InnerXml;
                    }
                    
// This element is SubscriptionExpiration and sets SubscriptionActive. It is separate from
// SubscriptionExpirationDate, which is parsed as a date further down. An empty value, or an
// exception from SelfHolder538.ToBool, sets SubscriptionActive to true.
System.Xml.XmlNode xmlSubscriptionExpirationDate = root.SelectSingleNode("SubscriptionExpiration");
                    
                    if ((xmlSubscriptionExpirationDate != null) && (licenseInfo != null))
                    {
                        string sExpDt = xmlSubscriptionExpirationDate.InnerXml;
                        if (!string.IsNullOrEmpty(sExpDt))
                        {
                            try
                            {
                                licenseInfo.SubscriptionActive = SelfHolder538.ToBool(sExpDt);
                            }
                            catch
                            {
                                licenseInfo.SubscriptionActive = true;
                            }
                        }
                        else
                            licenseInfo.SubscriptionActive = true;
                    }
                   
                    System.Xml.XmlNode xmlActivationTransactionID = root.SelectSingleNode("TransactionID");
                    // Becomes true when an activation or release transaction ID, a version, or a
                    // server type other than "Standard" is non-empty. Only then is the summary
                    // appended at the UserMessage step.
                    bool CanDisplayError = false;

                    if (xmlActivationTransactionID != null)
                    {
                        licenseInfo.ActivationTransactionID = xmlActivationTransactionID.InnerText;
                        
                        if (!string.IsNullOrEmpty(licenseInfo.ActivationTransactionID))
                        {
                            CanDisplayError = true;
                        }
                    }

                    System.Xml.XmlNode xmlReleaseTransactionID = root.SelectSingleNode("ReleaseTransactionID");

                    if (xmlReleaseTransactionID != null)
                    {
                        licenseInfo.ReleaseTransactionID = xmlReleaseTransactionID.InnerText;

                        if (!string.IsNullOrEmpty(licenseInfo.ReleaseTransactionID))
                        {
                            CanDisplayError = true;
                        }

                    }

System.Xml.XmlNode xmlBuildVersion = root.SelectSingleNode("BuildVersion");
                    if (xmlBuildVersion != null)
                    {
                        // This conversion has no inner try. Non-numeric text throws to the outer
                        // catch, so the elements after it are never read and the method returns
                        // false.
                        licenseInfo.BuildVersion = Convert.ToInt32(xmlBuildVersion.InnerText);
                    }

System.Xml.XmlNode xmlVersion = root.SelectSingleNode("Version");
                    if (xmlVersion != null)
                    {
                        licenseInfo.Version = xmlVersion.InnerText;

                        if (!string.IsNullOrEmpty(licenseInfo.Version))
                        {
                            CanDisplayError = true;
                        }
                    }

                    System.Xml.XmlNode xmlServerType = root.SelectSingleNode("ServerType");
                    if (xmlServerType != null)
                    {
                        licenseInfo.ServerType = xmlServerType.InnerText;

                        // The third argument makes the comparison ignore case, so "standard" and
                        // "STANDARD" also leave the flag unchanged.
                        if (!string.IsNullOrEmpty(licenseInfo.ServerType) && string.Compare(licenseInfo.ServerType, "Standard", true) != 0)
                        {
                            CanDisplayError = true;
                        }
                    }

                    System.Xml.XmlNode xmlUserMessage = root.SelectSingleNode("UserMessage");
                    if ((xmlUserMessage != null) && (licenseInfo != null))
                    {
                        licenseInfo.UserMessage = xmlUserMessage.InnerText;

                        if (CanDisplayError == true)
                        {
                            // Utilities.StringResource is filled in order with expiration date,
                            // version, transaction ID, server type and machine name. The release
                            // ID is preferred when it is non-empty. For example, an empty release
                            // ID with activation ID "A1" passes "A1". The values come from
                            // licenseInfo, so an element missing from this reply contributes
                            // whatever an earlier call left there.
                            message += string.Format(Utilities.StringResource,
                                licenseInfo.ExpirationDate,
                                licenseInfo.Version,
                                string.IsNullOrEmpty(licenseInfo.ReleaseTransactionID) ? licenseInfo.ActivationTransactionID : licenseInfo.ReleaseTransactionID,
                                licenseInfo.ServerType,
                                licenseInfo.MachineName);
                        }
                    }
                    
System.Xml.XmlNode xmlTransactionNumber = root.SelectSingleNode("TransactionNumber");
                    if (xmlTransactionNumber != null)
                    {
                        licenseInfo.TransactionNumber = xmlTransactionNumber.InnerText;
                    }

                    System.Xml.XmlNode xmlCountryCode = root.SelectSingleNode("CountryCode");
                    if (xmlCountryCode != null)
                    {
                        licenseInfo.CountryCode = xmlCountryCode.InnerText;
                    }

                    // Enum.Parse here accepts a member name with exact case, or a numeric string.
                    // Any failure is swallowed and leaves the none set by the reset.
                    System.Xml.XmlNode xmlLicenseModel = root.SelectSingleNode("LicenseModel");
                    if (xmlLicenseModel != null)
                    {
                        try
                        {
                            licenseInfo.LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), xmlLicenseModel.InnerText);
                        }
                        catch
                        {
                        }
                        
                    }
                    
// The text handed to Utilities.ParseLicenseStatus is read from one of two places. If the IsBase64
// attribute is absent, the element's own inner text is used. Otherwise the attribute's value is
// passed through SelfHolder0302.ToText.
System.Xml.XmlNode xmlLicenseStatus = root.SelectSingleNode("LicenseStatus");
                    
                    if ((xmlLicenseStatus != null) && (licenseInfo != null))
                    {
                        string xmlLicenseStatusText = string.Empty;

                        try
                        {
                            // The cast holds because SelectSingleNode with a plain name matches
                            // only elements.
                            System.Xml.XmlAttribute xmlIsBase64Attribute = ((System.Xml.XmlElement)xmlLicenseStatus).GetAttributeNode("IsBase64");

                            if (xmlIsBase64Attribute == null)
                                xmlLicenseStatusText = xmlLicenseStatus.InnerText;
                            else
                                xmlLicenseStatusText = SelfHolder0302.ToText(xmlIsBase64Attribute.Value);

                            // A fresh DateTimeFormatInfo is created and only its ShortDatePattern
                            // is set, to this.DateFormat. It is the format information passed to
                            // Utilities.ParseLicenseStatus.
                            System.Globalization.DateTimeFormatInfo dtFormatProvider = new System.Globalization.DateTimeFormatInfo();

                            dtFormatProvider.ShortDatePattern = this.DateFormat;

                            licenseInfo.ValidationResult = Utilities.ParseLicenseStatus(xmlLicenseStatusText, dtFormatProvider);
                        }
                        catch (System.Exception e)
                        {
                            // The placeholders are in reverse order, so the exception message
                            // comes first and the raw status text second. This failure changes
                            // neither the status nor the return value.
                            message += string.Format("ParseLicenseStatus - {1}\r\nLicenseStatus value: {0}", xmlLicenseStatusText, e.Message);
                        }
                    }

                    // ServerNotes is preferred and Notes is the fallback. ReservedA and ReservedB
                    // below follow the same pattern with their ReservedValue names.
                    System.Xml.XmlNode xmlServerNotes = root.SelectSingleNode("ServerNotes");
                    if (xmlServerNotes == null)
                    {
                        xmlServerNotes = root.SelectSingleNode("Notes");
                    }
                    if ((xmlServerNotes != null) && (licenseInfo != null))
                    {
                        licenseInfo.ServerNotes = xmlServerNotes.InnerText;
                    }

System.Xml.XmlNode xmlReservedA = root.SelectSingleNode("ReservedA");
                    if (xmlReservedA == null)
                    {
                        xmlReservedA = root.SelectSingleNode("ReservedValueA");
                    }
                    if ((xmlReservedA != null) && (licenseInfo != null))
                    {
                        licenseInfo.ReservedA = xmlReservedA.InnerText;
                    }
                    
System.Xml.XmlNode xmlReservedB = root.SelectSingleNode("ReservedB");
                    if (xmlReservedB == null)
                    {
                        xmlReservedB = root.SelectSingleNode("ReservedValueB");
                    }
                    if ((xmlReservedB != null) && (licenseInfo != null))
                    {
                        licenseInfo.ReservedB = xmlReservedB.InnerText;
                    }

                    // Convert.ToInt32 throws on non-numeric or out-of-range text. The empty catch
                    // then leaves the earlier value, and the same holds for each integer field
                    // below.
                    System.Xml.XmlNode xmlNumberOfLicenses = root.SelectSingleNode("NumberOfLicenses");
                    if ((xmlNumberOfLicenses != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.NumberOfLicenses = Convert.ToInt32(xmlNumberOfLicenses.InnerText);
                        }
                        catch { }
                    }
                    
System.Xml.XmlNode xmlActivationTime = root.SelectSingleNode("ActivationTime");
                    if ((xmlActivationTime != null) && (licenseInfo != null))
                    {
                        try
                        {
                            string sActVal = xmlActivationTime.InnerText;
                            // Parsing needs exactly this ISO-like layout, with no fractional
                            // seconds or time zone suffix. The invariant culture keeps the result
                            // independent of machine settings.
                            licenseInfo.ActivationTime = DateTime.ParseExact(sActVal, "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlSubscriptionExpiration = root.SelectSingleNode("SubscriptionExpirationDate");
                    if ((xmlSubscriptionExpiration != null) && (licenseInfo != null))
                    {
                        try
                        {
                            string sSubVal = xmlSubscriptionExpiration.InnerText;
                            // The pattern requires two-digit month and day. A single-digit month
                            // without a leading zero fails, which leaves the MinValue set by the
                            // reset.
                            licenseInfo.SubscriptionExpirationDate = DateTime.ParseExact(sSubVal, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
					
                    System.Xml.XmlNode xmlUpgradeDate = root.SelectSingleNode("UpgradeDate");
                    if ((xmlUpgradeDate != null) && (licenseInfo != null))
                    {
                            try
                            {
                                string sUpVal = xmlUpgradeDate.InnerText;
                                // Uses the same exact layout as ActivationTime. A failure keeps
                                // the previous UpgradeDate, because this field is not reset at the
                                // start.
                                licenseInfo.UpgradeDate = DateTime.ParseExact(sUpVal, "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            }
							catch{}
                    }
                   
                    System.Xml.XmlNode xmlLastUpdated = root.SelectSingleNode("LastUpdated");
                    if ((xmlLastUpdated != null) && (licenseInfo != null))
                    {
                        try
                        {
                            string str1 = xmlLastUpdated.InnerText;
                            // Uses the same MM/dd/yyyy pattern as SubscriptionExpirationDate. A
                            // failure keeps the previous LastUpdated.
                            licenseInfo.LastUpdated = DateTime.ParseExact(str1, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlReservedC = root.SelectSingleNode("ReservedC");
                    if ((xmlReservedC != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.ReservedC = xmlReservedC.InnerText;
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlAvailableLicenses = root.SelectSingleNode("AvailableLicenses");
                    if ((xmlAvailableLicenses != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.AvailableLicenses = Convert.ToInt32(xmlAvailableLicenses.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlActivationCount = root.SelectSingleNode("ActivationCount");
                    if ((xmlActivationCount != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.ActivationCount = Convert.ToInt32(xmlActivationCount.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlMaxActivations = root.SelectSingleNode("MaxActivations");
                    if ((xmlMaxActivations != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.MaxActivations = Convert.ToInt32(xmlMaxActivations.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlDeactivationCount = root.SelectSingleNode("DeactivationCount");
                    if ((xmlDeactivationCount != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.DeactivationCount = Convert.ToInt32(xmlDeactivationCount.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlMaxDeactivations = root.SelectSingleNode("MaxDeactivations");
                    if ((xmlMaxDeactivations != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.MaxDeactivations = Convert.ToInt32(xmlMaxDeactivations.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlGracePeriod = root.SelectSingleNode("GracePeriod");
                    if ((xmlGracePeriod != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.GracePeriod = Convert.ToInt32(xmlGracePeriod.InnerText);
                        }
                        catch { }
                    }

                    // As with UserKeyValues, InnerXml passes the nested markup through unchanged.
                    System.Xml.XmlNode xmlUpgradeKeyValues = root.SelectSingleNode("UpgradeKeyValues");
                    if ((xmlUpgradeKeyValues != null) && (licenseInfo != null))
                    {
                        licenseInfo.UpgradeKeyValues = xmlUpgradeKeyValues.InnerXml;
                    }

                    System.Xml.XmlNode xmlSubscriptionDays = root.SelectSingleNode("SubscriptionDays");
                    if ((xmlSubscriptionDays != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.SubscriptionDays = Convert.ToInt32(xmlSubscriptionDays.InnerText);
                        }
                        catch { }
                    }

                    // An entitlement that is absent or unparsable stays at the -1 set by the
                    // reset.
                    System.Xml.XmlNode xmlLicenseEntitlement = root.SelectSingleNode("LicenseEntitlement");
                    if ((xmlLicenseEntitlement != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.LicenseEntitlement = Convert.ToInt32(xmlLicenseEntitlement.InnerText);
                        }
                        catch { }
                    }
                    
// The TrialPeriod element fills EstablishedOffLinePeriod, which the reset set to empty.
System.Xml.XmlNode xmlTrialPeriod = root.SelectSingleNode("TrialPeriod");
                    if ((xmlTrialPeriod != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.EstablishedOffLinePeriod = xmlTrialPeriod.InnerText;
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlReservedD = root.SelectSingleNode("ReservedD");
                    if ((xmlReservedD != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.ReservedD = xmlReservedD.InnerText;
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlFloatingSeats = root.SelectSingleNode("FloatingSeats");
                    if ((xmlFloatingSeats != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.FloatingSeats = Convert.ToInt32(xmlFloatingSeats.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlFloatingSeatsUsed = root.SelectSingleNode("FloatingSeatsUsed");
                    if ((xmlFloatingSeatsUsed != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.FloatingSeatsUsed = Convert.ToInt32(xmlFloatingSeatsUsed.InnerText);
                        }
                        catch { }
                    }

                    System.Xml.XmlNode xmlFeatureSet = root.SelectSingleNode("FeatureSet");
                    if ((xmlFeatureSet != null) && (licenseInfo != null))
                    {
                        try
                        {
                            licenseInfo.FeatureSet = xmlFeatureSet.InnerText;
                        }
                        catch { }
                    }
#endregion
                
                }
            }
            catch (System.Exception e)
            {
               // The full raw reply is appended after the exception text. Fields assigned before
               // the exception keep their values.
               message += ((string.Format("WebParseResults - {0}\r\n", e.Message) + "Result value:" + results));

                // Only a Success status is raised to Error. A Warning or an existing Error is left
                // as it is.
                if ((licenseInfo != null) && licenseInfo.LicenseStatus == ReturnStatus.Success)
                    licenseInfo.LicenseStatus = ReturnStatus.Error;

                ParseResultsRet = false;
            }

#endregion

            // Both the early return for empty input and this return hand back the same flag.
            return ParseResultsRet;
        }

    }
}
