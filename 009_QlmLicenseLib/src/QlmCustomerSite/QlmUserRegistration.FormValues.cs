/*
 * Reads the registration parameters of a customer-site request into this object's properties, then
 * hands off to ProcessRegistration. An optional is_args value names a stored argument string. It
 * is looked up first as a custom server property and then as an index into the registrationArgs
 * setting, and the parsed collection is passed with the request to most query helpers. Server
 * settings then limit the request: the license model can be forced to trial, the trial length and
 * expiry date are capped, and configured CC/BCC recipients are appended. LoadContactFromPost reads
 * contact details from configurable third-party field names, falling back to is_ names.
 */
using IsUtils;
using Microsoft.AspNetCore.Http;
using QlmWebService.Properties;
using QlmLicenseLib;
using QlmServerUtils;
using System;
using System.Collections.Specialized;

namespace QlmCustomerSite;

public partial class QlmUserRegistration
{
    /// <summary>
    /// Ends by calling ProcessRegistration, so every property must be set before that point. When
    /// includeEmailCC is false, CcEmail and BccEmail are not touched here.
    /// </summary>
    public void InitializeValues(HttpRequest request, bool includeEmailCC)
    {
        string argname = QlmCustomerSiteApp.QueryString(request, "is_args");
        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 115, QlmApp.EventType.Information, "InitializeValues", QlmCustomerSiteApp.CallingUser(GetHttpContext()), string.Format("args={0}", (object)argname));

        //IS_ARGS support added, read its value
        NameValueCollection isargs = null;
        // Without is_args, isargs stays null and is passed as null to the helpers below.
        if (!string.IsNullOrEmpty(argname))
        {
            try
            {
                // A named argument set stored under the "custom" server property section takes
                // priority over the numbered settings list.
                string argsfromdb = QlmCustomerSiteApp.GetServerProperty("custom", argname, "");
                if (string.IsNullOrEmpty(argsfromdb))
                {
                    //maybe argname is 1,2,3...
                    try
                    {
                        // A name that is not a number, or an index outside registrationArgs,
                        // throws and is swallowed here, leaving argsfromdb empty.
                        int argindex = Convert.ToInt32(argname);
                        argsfromdb = Settings.Default.registrationArgs[argindex];
                    }
                    catch { }
                }
                isargs = IsMiscPT.ConvertQueryStringToNvc(argsfromdb);
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 120, QlmApp.EventType.Information, "QlmRegistrationForm.Page_Load", QlmCustomerSiteApp.CallingUser(GetHttpContext()), $"Successfully parsed {isargs.Count} arguments in is_args: {argname}. ");
            }
            catch (Exception ex)
            {
                // If parsing throws, isargs keeps its earlier value and reading continues; the
                // failure is only logged.
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 125, QlmApp.EventType.Error, "QlmRegistrationForm.Page_Load", QlmCustomerSiteApp.CallingUser(GetHttpContext()), ex.Message);
            }
        }

        // ProductId and the version numbers default to -1 when not given; they must be read before
        // product properties are parsed further down.
        Features = QlmCustomerSiteApp.QueryString(request, isargs, "is_features");
        ProductName = QlmCustomerSiteApp.QueryString(request, isargs, "is_productname");
        ProductId = QlmCustomerSiteApp.QueryInt(request, isargs, "is_productid", -1);
        MajorVersion = QlmCustomerSiteApp.QueryInt(request, isargs, "is_majorversion", -1);
        MinorVersion = QlmCustomerSiteApp.QueryInt(request, isargs, "is_minorversion", -1);
        // This flag is read with the request-only overload, so is_args does not supply it.
        EmailLicense = QlmCustomerSiteApp.QueryBool(request, "is_sendmail", true);
        RequestSource = QlmCustomerSiteApp.QueryString(request, isargs, "is_requestsource");
        Vendor = QlmCustomerSiteApp.QueryString(request, isargs, "is_vendor");
        Use3PartyFields = QlmCustomerSiteApp.QueryBool(request, isargs, "is_use3partyfields", Settings.Default.useThirdPartyRegistrationFields);
        ELicenseModel licenseModel = ELicenseModel.trial;
        // The default is true, so unless the server property is set to false, the model stays
        // trial whatever the request asks for.
        bool forceLicenseModelToTrial = QlmCustomerSiteApp.GetServerProperty("customerSite", "forceLicenseModelToTrial", true);
        if (!forceLicenseModelToTrial)
        {
            try
            {
                // First read as a number, defaulting to 2 when the parameter is absent.
                licenseModel = (ELicenseModel)QlmCustomerSiteApp.QueryInt(request, isargs, "is_licensemodel", 2);
            }
            catch { }
            try
            {
                // A non-empty string then goes through Enum.Parse, which accepts a member name or
                // a numeric string and overrides the integer read. A parse failure is swallowed,
                // keeping the earlier value.
                string strVal = QlmCustomerSiteApp.QueryString(request, isargs, "is_licensemodel");
                if (!string.IsNullOrEmpty(strVal))
                {
                    licenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), strVal);
                }
            }
            catch { }
        }
        LicenseModel = licenseModel;
        EmailFrom = QlmCustomerSiteApp.QueryString(request, isargs, "is_emailfrom");

        // CC/BCC handling
        if (includeEmailCC)
        {
            CcEmail = QlmCustomerSiteApp.QueryString(request, isargs, "is_ccemail");
            BccEmail = QlmCustomerSiteApp.QueryString(request, isargs, "is_bccemail");

            // do not allow the user to override the server setting
            string bccFromSettings = QlmCustomerSiteApp.GetServerProperty("customerSite", "bccRecipients", "");
            // Server recipients are appended after the request's own list with a ";" separator, so
            // a request can add recipients but cannot drop the configured ones. For example,
            // request "A" and server "B" give "A;B".
            if (!string.IsNullOrEmpty(bccFromSettings))
            {
                if (string.IsNullOrEmpty(bccEmail))
                    BccEmail = bccFromSettings;
                else
                    BccEmail = BccEmail + ";" + bccFromSettings;
            }

            // do not allow the user to override the server setting
            string ccFromSettings = QlmCustomerSiteApp.GetServerProperty("customerSite", "ccRecipients", "");
            // Same rule for CC: configured recipients are always kept, either on their own or
            // after the requested ones.
            if (!string.IsNullOrEmpty(ccFromSettings))
            {
                if (string.IsNullOrEmpty(ccEmail))
                    ccEmail = ccFromSettings;
                else
                    ccEmail = ccEmail + ";" + ccFromSettings;
            }
        }

        EmailSubject = QlmCustomerSiteApp.QueryString(request, isargs, "is_emailsubject");
        EmailTemplate = QlmCustomerSiteApp.QueryString(request, isargs, "is_emailtemplate");
        EmailTemplateFailed = QlmCustomerSiteApp.QueryString(request, isargs, "is_emailtemplate_failed");

        // The maximum duration comes from the server property, with the application setting as the
        // default.
        ExpDuration = QlmCustomerSiteApp.QueryInt(request, isargs, "is_expduration", -1);
        int maxDaysToExpiration = QlmCustomerSiteApp.GetServerProperty("options", "maxTrialDuration", Settings.Default.maxTrialDuration);
        if (maxDaysToExpiration != -1)
        {
            // A cap of -1 means no limit. Otherwise both a missing duration (-1) and a longer one
            // are set to the cap: with a cap of 30, a request of 45 or no request at all gives 30,
            // while 10 stays 10.
            if (ExpDuration > maxDaysToExpiration || ExpDuration == -1)
                ExpDuration = maxDaysToExpiration;
        }

        string strExpDate = QlmCustomerSiteApp.QueryString(request, isargs, "is_expdate");
        if (!string.IsNullOrEmpty(strExpDate))
        {
            ExpDate = QlmCustomerSiteApp.ConvertToDateTime(strExpDate);
            if (maxDaysToExpiration != -1)
            {
                // The cap for an explicit date is measured from the current local time. With a cap
                // of 30 days, a date 60 days ahead is pulled back to 30 days from now.
                DateTime maxAllowed = DateTime.Now.AddDays(maxDaysToExpiration);
                if (ExpDate > maxAllowed)
                    ExpDate = maxAllowed;
            }
        }

        // An empty or missing message falls back to the resource text.
        ConfirmationMessage = QlmCustomerSiteApp.QueryString(request, isargs, "is_confirmationmessage");
        if (string.IsNullOrEmpty(ConfirmationMessage))
            ConfirmationMessage = Resources.LicenseInfoEmailed;

        // NumKeysToCreate
        NumKeysToCreate = QlmCustomerSiteApp.QueryInt(request, isargs, "is_quantity", -1);
        // The quantity and the floating seat count default to -1 when not given. The
        // multiple-activations key flag defaults to true.
        NumFloatingSeats = QlmCustomerSiteApp.QueryInt(request, isargs, "is_floating", -1);
        UseMultipleActivationsKey = QlmCustomerSiteApp.QueryBool(request, isargs, "is_mak", true);
        UserData = QlmCustomerSiteApp.QueryString(request, isargs, "is_userData1");
        ALogUserData = QlmCustomerSiteApp.QueryString(request, isargs, "is_aloguserdata1");
        AffiliateID = QlmCustomerSiteApp.QueryString(request, isargs, "is_affiliateid");

        // Referrer tracking runs only when no affiliate ID was passed and is_trackReferrer is
        // true; an explicit ID always wins.
        if (string.IsNullOrEmpty(AffiliateID))
        {
            bool trackReferrer = QlmCustomerSiteApp.QueryBool(request, "is_trackReferrer", false);
            if (trackReferrer)
            {
                string[] delim1 = ["::"];
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 430, QlmApp.EventType.Information, "InitializeValues", QlmCustomerSiteApp.CallingUser(GetHttpContext()), $"Looping through {Settings.Default.trackReferrerCollection.Count} referrers.");
                foreach (string refer in Settings.Default.trackReferrerCollection)
                {
                    // Each entry splits on "::" into the affiliate ID (before) and the query
                    // parameter name to look for (after).
                    string[] darr = refer.Split(delim1, StringSplitOptions.RemoveEmptyEntries);
                    string rkey = darr[0];
                    string rvalue = darr[1];

                    // Query using the key darr[1] (it's passed in darr[1];darr[0])
                    string yourhostvalue = QlmCustomerSiteApp.QueryString(request, rvalue);

                    // If we got a value for that key then set the referrer id to that found in the datasettings table
                    if (!string.IsNullOrEmpty(yourhostvalue))
                    {
                        // Special: If our referrer key was 'utm_source' and we did find it in the query stirng
                        // then we must check the value of 'utm_source' to see if it does match our refer id
                        if (string.Compare(rvalue, "utm_source", true) == 0)
                        {
                            // For utm_source, the parameter's value must equal the affiliate ID,
                            // ignoring case. An entry "partnerA::utm_source" matches only when
                            // utm_source=PartnerA or similar is present.
                            if (string.Compare(yourhostvalue, rkey, true) == 0)
                            {
                                AffiliateID = rkey;
                                break;
                            }
                        }
                        else
                        {
                            // For any other parameter, a non-empty value is enough. The first
                            // matching entry in collection order sets the ID and stops the loop.
                            AffiliateID = rkey;
                            break;
                        }
                    }
                }
            }
            else
            {
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 420, QlmApp.EventType.Information, "InitializeValues", QlmCustomerSiteApp.CallingUser(GetHttpContext()), "is_trackReferrer is false");

            }
        }
        else
        {
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 425, QlmApp.EventType.Information, "InitializeValues", QlmCustomerSiteApp.CallingUser(GetHttpContext()), "AffiliateID was explicitly set to " + AffiliateID);

        }

        // Maintenance defaults to false and mailing-list subscription defaults to true.
        Maintenance = QlmCustomerSiteApp.QueryBool(request, isargs, "is_maintplan", false);
        SubscribeToMailingList = QlmCustomerSiteApp.QueryBool(request, isargs, "is_subscribeemail", true);
        string productproperties_string = QlmCustomerSiteApp.QueryString(request, isargs, "is_pp");
        // Uses the ProductId and versions resolved above, with no enforcement, and writes the
        // result into the productProperties field.
        QlmProvider.ParseProductProperties(QlmCustomerSiteApp.GetContext(), ProductId, MajorVersion, MinorVersion, productproperties_string, EProductPropertyEnforce.None, out productProperties);

        // Runs only after every value above, including the CC/BCC merge and the caps, has been
        // applied.
        ProcessRegistration(request);

        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 130, QlmApp.EventType.Verbose, "InitializeValues", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
        string.Format("Successfully parsed arguments:  ProductName:{0}, ProductID: {1}, MajorVersion: {2}, MinorVersion: {3}, ExpDuration: {4}, ExpDate: {5}, NumKeysToCreate: {6}, NumFloatingSeats: {7}, UserData: {8}, AffiliateID: {9}",
            ProductName,
            ProductId,
            MajorVersion,
            MinorVersion,
            ExpDuration,
            ExpDate,
            NumKeysToCreate,
            NumFloatingSeats,
            UserData,
            AffiliateID));
    }

    private void WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier traceCode, string vendor, string username, string rawData)
    {
        // Does nothing when no audit trail manager is set.
        auditTrail?.AddAuditTrailRecord((int)traceCode, vendor, username, rawData);
    }

    private bool IsArrayField(string name)
    {
        // Form fields named with a trailing "[]" carry several values in one field.
        return name.EndsWith("[]");
    }

    private void LoadContactFromPost(HttpRequest request)
    {
        // thirdPartyRegistrationFields is read by position: 0 email, 1 first name, 2 last name, 3
        // phone, 4 company, and optionally 5 country. Each is tried first, then the matching is_
        // parameter.
        Email = QlmCustomerSiteApp.QueryString(request, Settings.Default.thirdPartyRegistrationFields[0]);
        if (string.IsNullOrEmpty(Email))
            Email = QlmCustomerSiteApp.QueryString(request, "is_email");

        string firstname = QlmCustomerSiteApp.QueryString(request, Settings.Default.thirdPartyRegistrationFields[1]);
        string lastname = string.Empty;

        // if it's an array then let's split it up
        if (IsArrayField(Settings.Default.thirdPartyRegistrationFields[1]))
        {
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 240, QlmApp.EventType.Information, "LoadContactFromPOST", QlmCustomerSiteApp.CallingUser(GetHttpContext()), "Field is an array");
            char[] delim = new char[] { ',' };
            // A value such as "Jane,Doe" gives first name Jane and last name Doe. With one element
            // or none, firstname keeps the raw value and lastname stays empty.
            string[] ss = firstname.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            if (ss.Length > 1)
            {
                firstname = ss[0];
                lastname = ss[1]; // use lastname from split below if not defined from req
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 241, QlmApp.EventType.Information, "LoadContactFromPOST", QlmCustomerSiteApp.CallingUser(GetHttpContext()), string.Format("Found {0} elements in the array. {1} and {2}", ss.Length, firstname, lastname));
            }
            else
            {
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 242, QlmApp.EventType.Information, "LoadContactFromPOST", QlmCustomerSiteApp.CallingUser(GetHttpContext()), string.Format("Found {0} elements in the array.", ss.Length));
            }
        }
        else
        {
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 245, QlmApp.EventType.Information, "LoadContactFromPOST", QlmCustomerSiteApp.CallingUser(GetHttpContext()), "Field is not an array");
        }

        // The separate last-name field is used only if the split did not supply one.
        if (string.IsNullOrEmpty(lastname))
            lastname = QlmCustomerSiteApp.QueryString(request, Settings.Default.thirdPartyRegistrationFields[2]);

        // The space is added only after a non-empty first name, so "Jane" with no last name gives
        // "Jane " and a last name alone gives "Doe".
        FullName = firstname;
        if (!string.IsNullOrEmpty(firstname))
            FullName += " ";
        FullName += lastname;

        // is_fullname is used only when both name parts are empty.
        if (string.IsNullOrEmpty(FullName))
            FullName = QlmCustomerSiteApp.QueryString(request, "is_fullname");

        Phone = QlmCustomerSiteApp.QueryString(request, Settings.Default.thirdPartyRegistrationFields[3]);
        if (string.IsNullOrEmpty(Phone))
            Phone = QlmCustomerSiteApp.QueryString(request, "is_phone");

        Company = QlmCustomerSiteApp.QueryString(request, Settings.Default.thirdPartyRegistrationFields[4]);
        if (string.IsNullOrEmpty(Company))
            Company = QlmCustomerSiteApp.QueryString(request, "is_company");

        // With five or fewer configured fields, Country is not read here at all, not even from
        // is_country.
        if (Settings.Default.thirdPartyRegistrationFields.Count > 5)
        {
            Country = QlmCustomerSiteApp.QueryString(request, Settings.Default.thirdPartyRegistrationFields[5]);
            if (string.IsNullOrEmpty(Country))
                Country = QlmCustomerSiteApp.QueryString(request, "is_country");
        }
    }
}
