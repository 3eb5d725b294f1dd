/*
 * Fills the registration's contact properties from a JSON payload passed in the request's query
 * string, under the parameter name held in settings. An ordered list of configured field names
 * maps the JSON onto Email, the full name, Phone, Company and, when configured, Country. A field
 * name may address one nested level with "::". Each property that comes back empty falls back to a
 * plain is_* query parameter. Any exception is logged and swallowed, so properties assigned before
 * the failure keep their values.
 */
using System;
using Newtonsoft.Json;
namespace QlmCustomerSite
{
    public partial class QlmUserRegistration
    {
        private void LoadContactFromRequest(Microsoft.AspNetCore.Http.HttpRequest req)
        {
            try
            {
                // An absent or empty payload skips the whole mapping and leaves every contact
                // property unchanged.
                string strData = QlmCustomerSiteApp.QueryString(req, QlmWebService.Properties.Settings.Default.thirdPartyJsonTag);
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 225, QlmServerUtils.QlmApp.EventType.Information, "LoadContactFromJSON", QlmCustomerSiteApp.CallingUser(GetHttpContext()), strData);
                if (!String.IsNullOrEmpty(strData))
                {
                    dynamic json = JsonConvert.DeserializeObject<dynamic>(strData);

                    // Email
                    string[] pair = { "::" };
                    // Positions 0 to 4 of the configured list are read without checking its Count,
                    // so a shorter list throws, and the catch below logs it. Only position 5,
                    // Country, is checked.
                    string fldName = QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields[0];
                    // "contact::email" splits into ["contact","email"] and reads
                    // json["contact"]["email"]. Any segments past the second are ignored. Because
                    // empty entries are removed, "::email" yields one element and is looked up
                    // whole.
                    string[] flds = fldName.Split(pair, StringSplitOptions.RemoveEmptyEntries);
                    if (flds.Length > 1)
                        Email = json[flds[0]][flds[1]];
                    else
                        Email = json[fldName];
                    if (String.IsNullOrEmpty(Email))
                        Email = QlmCustomerSiteApp.QueryString(req, "is_email");
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 231, QlmServerUtils.QlmApp.EventType.Information, "LoadContactFromJSON", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Read field Name: {0}, Value: {1}", fldName, Email));


                    // FirstName
                    fldName = QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields[1];
                    flds = fldName.Split(pair, StringSplitOptions.RemoveEmptyEntries);
                    string firstName;
                    if (flds.Length > 1)
                        firstName = json[flds[0]][flds[1]];
                    else
                        firstName = json[fldName];

                    // LastName
                    fldName = QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields[2];
                    flds = fldName.Split(pair, StringSplitOptions.RemoveEmptyEntries);
                    string lastName;
                    if (flds.Length > 1)
                        lastName = json[flds[0]][flds[1]];
                    else
                        lastName = json[fldName];

                    // For "Jane" and "Doe" this builds "Jane Doe". An empty first name gives "Doe"
                    // with no leading space. The is_fullname fallback is used only when both parts
                    // are empty.
                    FullName = firstName;
                    if (!String.IsNullOrEmpty(firstName))
                        FullName += " ";
                    FullName += lastName;
                    if (String.IsNullOrEmpty(FullName))
                        FullName = QlmCustomerSiteApp.QueryString(req, "is_fullname");


                    // Phone
                    fldName = QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields[3];
                    flds = fldName.Split(pair, StringSplitOptions.RemoveEmptyEntries);
                    if (flds.Length > 1)
                        Phone = json[flds[0]][flds[1]];
                    else
                        Phone = json[fldName];
                    if (String.IsNullOrEmpty(Phone))
                        Phone = QlmCustomerSiteApp.QueryString(req, "is_phone");


                    // Company
                    fldName = QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields[4];
                    flds = fldName.Split(pair, StringSplitOptions.RemoveEmptyEntries);
                    if (flds.Length > 1)
                        Company = json[flds[0]][flds[1]];
                    else
                        Company = json[fldName];
                    if (String.IsNullOrEmpty(Company))
                        Company = QlmCustomerSiteApp.QueryString(req, "is_company");


                    // Country
                    if (QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields.Count > 5)
                    {
                        fldName = QlmWebService.Properties.Settings.Default.thirdPartyRegistrationFields[5];
                        flds = fldName.Split(pair, StringSplitOptions.RemoveEmptyEntries);
                        if (flds.Length > 1)
                            Country = json[flds[0]][flds[1]];
                        else
                            Country = json[fldName];
                        if (String.IsNullOrEmpty(Country))
                            Country = QlmCustomerSiteApp.QueryString(req, "is_country");
                    }
                }
            }
            catch(Exception exp)
            {
                // The error is logged without rethrowing, so the caller gets no signal that
                // loading stopped partway.
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 235, QlmServerUtils.QlmApp.EventType.Error, "QlmRegistration", QlmCustomerSiteApp.CallingUser(GetHttpContext()), exp.Message);
            }
        }
    }
}
