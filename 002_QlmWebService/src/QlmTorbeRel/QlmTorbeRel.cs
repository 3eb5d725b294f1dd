/*
 * Pushes QLM customer and license records into the TorbeRel CRM through a TorbeRelApi client. Each
 * public operation builds a fresh client from the stored key and maps QLM data into a derived DTO
 * before sending it. Failure is reported as a false result plus the exception message rather than
 * thrown. AddUser creates or updates a contact. AddDeal creates a deal and links it to the contact
 * found by the license email, and to that contact's company when one is set. Deal pipeline, stage
 * and owner are instance settings read on each AddDeal call.
 */
using TorbeRel.NET.Core;
using TorbeRel.NET.Core.Interfaces;
using QlmServerUtils;
using QlmWebService.Model.SOAP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QlmTorbeRel
{
    public class QlmTorbeRel
    {
        /// <summary>
        /// Stored as given; GetTorbeRelApi places it in the token's AccessToken on every call.
        /// </summary>
        private string torbeRelApiKey;
        private string dealPipeline = "default";
        private string dealStage = "appointmentscheduled";
        /// <summary>
        /// Only values above zero are copied onto new deals, so the default of zero leaves the deal
        /// without an owner.
        /// </summary>
        private long dealOwnerId = 0;

        public long DealOwnerId
        {
            get { return dealOwnerId; }
            set { dealOwnerId = value; }
        }

        public string DealPipeline
        {
            get { return dealPipeline; }
            set { dealPipeline = value; }
        }

        public string DealStage
        {
            get { return dealStage; }
            set { dealStage = value; }
        }

        public QlmTorbeRel(string apiKey)
        {
            torbeRelApiKey = apiKey;
        }

        /// <summary>
        /// The client receives only the token carrying the key; its three other constructor
        /// arguments are empty strings.
        /// </summary>
        private TorbeRelApi GetTorbeRelApi()
        {
            TorbeRel.NET.Api.OAuth.Dto.TorbeRelToken token = new TorbeRel.NET.Api.OAuth.Dto.TorbeRelToken();
            token.AccessToken = torbeRelApiKey;
            TorbeRelApi hub = new TorbeRelApi(string.Empty, string.Empty, string.Empty, token);
            return hub;
        }

        /// <summary>
        /// Returns true only when CreateOrUpdate finishes without an exception. Any exception from
        /// any step is caught and its message returned through errorMessage, including a null
        /// FullName reaching SplitFullName or a null ci. cd is read only when the contact is
        /// treated as new.
        /// </summary>
        public bool AddUser(QlmLicenseLib.IQlmCustomerInfo ci, QlmTorbeRelContactData cd, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                TorbeRelApi hub = GetTorbeRelApi();

                // Transient fields can only target properties of QlmTorbeRelContact, matched by
                // description.
                PropertyInfo[] fields = typeof(QlmTorbeRelContact).GetProperties();

                string fn = string.Empty;
                string ln = string.Empty;
                SplitFullName(ci.FullName, out fn, out ln);

                // Falls back to ci.Company both when OrganizationInfo is missing and when its name
                // is null or empty.
                string organizationName = string.Empty;
                if (ci.OrganizationInfo != null)
                {
                    if (!string.IsNullOrEmpty(ci.OrganizationInfo.OrganizationName))
                    {
                        organizationName = ci.OrganizationInfo.OrganizationName;
                    }
                    else
                    {
                        organizationName = ci.Company;
                    }
                }
                else
                {
                    organizationName = ci.Company;
                }

                // Without an email no lookup is made and the contact counts as new. A contact
                // found by email keeps LeadStatus and LifecycleStage unset on the outgoing model.
                bool isNew = true;
                if (!string.IsNullOrEmpty(ci.Email))
                {
                    TorbeRel.NET.Api.Contact.Dto.ContactTorbeRelModel nh = hub.Contact.GetByEmail(ci.Email, true);
                    if (nh != null) isNew = false;
                }

                // Address joins Address1 and Address2 with a space, so an empty Address2 leaves a
                // trailing space.
                QlmTorbeRelContact nch = new QlmTorbeRelContact()
                {
                    Email = ci.Email,
                    FirstName = fn,
                    LastName = ln,
                    Phone = ci.Phone,
                    Company = organizationName,
                    Country = ci.Country,
                    Address = ci.Address1 + " " + ci.Address2,
                    City = ci.City,
                    State = ci.State,
                    ZipCode = ci.Zip,
                    Fax = ci.Fax,
                    Mobile = ci.Mobile
                };

                if (isNew)
                {
                    nch.LeadStatus = cd.leadStatus;
                    nch.LifecycleStage = cd.lifecycleState;
                }

                string transientData = ci.TransientData;

                // Runs after the standard fields are filled, so a transient value whose key
                // matches one of those properties overwrites it.
                AddTransientData(transientData, fields, nch);

                hub.Contact.CreateOrUpdate(nch);

                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Acts only when the deserialized data's Provider equals "CRMFields", ignoring case. Each
        /// key is matched to a property by description, and unmatched keys are skipped. Any
        /// exception is swallowed, so values set before a failure stay applied and the rest are
        /// dropped.
        /// </summary>
        private void AddTransientData(string td_value, PropertyInfo[] fields, TorbeRel.NET.Core.Interfaces.ITorbeRelModel nch)
        {            
            if(!string.IsNullOrEmpty(td_value))
            {
                try
                {
                    QlmServerUtils.QlmCustomerTransientData ctd = (QlmServerUtils
                        .QlmCustomerTransientData)QlmServerUtils.QlmCustomerTransientData.Deserialize(td_value);

                    if (ctd != null)
                    {
                        if (string.Compare(ctd.Provider, "CRMFields", true) == 0)
                        {
                            foreach (KeyValuePair<string, string> entry in ctd.TransientProperties)
                            {
                                PropertyInfo pi = GetPropertyByName(fields, entry.Key);
                                if (pi != null)
                                {
                                    // The value is a string, so a matched property of another type
                                    // throws here; the outer catch then ends the loop for the
                                    // remaining entries.
                                    pi.SetValue(nch, entry.Value);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }            
        }

        /// <summary>
        /// The deal name falls back from Company to FullName to Email. A null licenseInfo yields
        /// "New Deal" with empty fields and no associations. An exception during association is
        /// caught and returns false, but the deal created at Create already exists in the CRM.
        /// </summary>
        public bool AddDeal(QlmLicenseLib.ILicenseInfo licenseInfo, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                TorbeRelApi hub = GetTorbeRelApi();

                PropertyInfo[] fields = typeof(QlmTorbeRelDeal).GetProperties();

                string productName = string.Empty;
                string activationKey = string.Empty;
                QlmLicenseLib.ELicenseModel licenseModel = QlmLicenseLib.ELicenseModel.none;
                string customerEmail = string.Empty;

                string dealName = "New Deal";

                if (licenseInfo != null)
                {
                    productName = licenseInfo.ProductName;
                    activationKey = licenseInfo.ActivationKey;
                    licenseModel = licenseInfo.LicenseModel;
                    customerEmail = licenseInfo.Email;

                    dealName = licenseInfo.Company;
                    if (string.IsNullOrEmpty(dealName))
                    {
                        dealName = licenseInfo.FullName;
                        if (string.IsNullOrEmpty(dealName))
                        {
                            dealName = licenseInfo.Email;
                        }
                    }
                }

                // LicenseModel carries the enum's numeric value, not its name.
                QlmTorbeRelDeal nch = new QlmTorbeRelDeal()
                {
                    Name = dealName,
                    ActivationKey = activationKey,
                    LicenseModel = (int)licenseModel,
                    ProductName = productName,
                    Pipeline = DealPipeline,
                    Stage = DealStage
                };

                if (DealOwnerId > 0) nch.OwnerId = DealOwnerId;

                // The returned Id is read for both associations, so Create must return a model
                // with an Id when an email is present.
                TorbeRel.NET.Api.Deal.Dto.DealTorbeRelModel dHub = hub.Deal.Create(nch);

                if (!string.IsNullOrEmpty(customerEmail))
                {
                    TorbeRel.NET.Api.Contact.Dto.ContactTorbeRelModel nHub = hub.Contact.GetByEmail(customerEmail, true);
                    if (nHub != null)
                    { 
                        TorbeRel.NET.Api.Associations.Dto.AssociationsTorbeRelModel mdl = 
                            new TorbeRel.NET.Api.Associations.Dto.AssociationsTorbeRelModel();

                        // The deal is the source of the association and the contact its target.
                        mdl.FromObjectId = dHub.Id.Value;
                        mdl.ToObjectId = nHub.Id.Value;
                        mdl.Category = "TORBEREL_DEFINED";
                        // TorbeRel-defined association type used here for deal to contact.
                        mdl.DefinitionId = 3;

                        hub.Associations.SetAssociation(mdl);

                        // The company link is made only for a company id greater than zero; a
                        // missing or zero id skips it.
                        if(nHub.AssociatedCompanyId.HasValue)
                        {
                            if (nHub.AssociatedCompanyId.Value > 0)
                            {
                                TorbeRel.NET.Api.Associations.Dto.AssociationsTorbeRelModel cmdl =
                                    new TorbeRel.NET.Api.Associations.Dto.AssociationsTorbeRelModel();

                                cmdl.FromObjectId = dHub.Id.Value;
                                cmdl.ToObjectId = nHub.AssociatedCompanyId.Value;
                                cmdl.Category = "TORBEREL_DEFINED";
                                // TorbeRel-defined association type used here for deal to company.
                                cmdl.DefinitionId = 5;

                                hub.Associations.SetAssociation(cmdl);
                            }
                        }
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Example: "Ann Marie Lee" gives firstName "Ann", and lastName is built by ConcatToString
        /// from "Marie" then "Lee". A single word such as "Cher" leaves firstName empty, and the
        /// loop starting at 0 puts it in lastName. A null fullName throws on Split.
        /// </summary>
        private void SplitFullName(string fullName, out string firstName, out string lastName)
        {
            string[] names = fullName.Split(' ');
            int i = 0;

            firstName = string.Empty;
            lastName = string.Empty;

            if (names.Length > 1)
            {
                i = 1;
                firstName = names[0];
            }

            for (; i < names.Length; i++)
            {
                lastName = Utils.ConcatToString(lastName, names[i]);
            }
        }

        /// <summary>
        /// Compares each property's GetDescription result with fieldName, ignoring case, and
        /// returns the first match. Any exception is swallowed, and null comes back when nothing
        /// matches.
        /// </summary>
        private PropertyInfo GetPropertyByName(PropertyInfo[] fields, string fieldName)
        {
            try
            {
                foreach(PropertyInfo fi in fields)
                {
                    if (StringUtils.IgnoreCaseEquals(fi.GetDescription(), fieldName))
                    {
                        return fi;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Uses the same description lookup as the transient path and does nothing when no property
        /// matches.
        /// </summary>
        private void SetFieldValue(PropertyInfo[] fields, string fieldName, object fieldValue, TorbeRel.NET.Core.Interfaces.ITorbeRelModel nch)
        {
            PropertyInfo fi = GetPropertyByName(fields, fieldName);
            if (fi != null)
            {
                fi.SetValue(nch, fieldValue);
            }
        }
    }
}
