// Interfaces of the QlmLicenseLib API that part 002's QlmArguments, QlmArgument and QlmCustomerInfo implement and
// that stand nowhere in the first commit: each takes the public members of the class that implements it.
using System;
using System.Collections.Generic;
using QlmAspService;

namespace QlmLicenseLib
{
    public interface IQlmArguments
    {
        List<QlmArgument> ArgumentList { get; set; }
        string SerializeArguments();
        T GetArgumentValue<T>(string argumentName, T defaultValue);
        void DeserializeQueryString(string urlArgs);
        string ToQueryString();
    }

    public interface IQlmArgument
    {
        string Name { get; set; }
        string Type { get; set; }
        string Value { get; set; }
    }

    public interface IQlmCustomerInfo
    {
        bool ParseResults(string results, ref string message);
        string FullName { get; set; }
        string Email { get; set; }
        string Phone { get; set; }
        string Fax { get; set; }
        string Mobile { get; set; }
        string Company { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string State { get; set; }
        string Country { get; set; }
        string IpAddress { get; set; }
        string Zip { get; set; }
        string City { get; set; }
        string Notes { get; set; }
        string CreatedByAffiliate { get; set; }
        string CustomerID { get; set; }
        bool IncludeInMailList { get; set; }
        bool PrivacyConsent { get; set; }
        DateTime PrivacyConsentLastUpdate { get; set; }
        ECustomerEvent CustomerEvent { get; set; }
        IQlmOrganizationInfo OrganizationInfo { get; set; }
        int OrganizationID { get; set; }
        DateTime CreationDate { get; set; }
        DateTime ModifiedDate { get; set; }
        string LoginName { get; set; }
        string TransientData { get; set; }
        string UserData1 { get; set; }
        string ExternalID { get; set; }
        string EmailDistributionList { get; set; }
    }
}
