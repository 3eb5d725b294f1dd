/*
 * Builds an XML fragment that carries only the license fields the user changed, by comparing each
 * Model value with the stored LicenseToEdit record. BuildLicenseXml opens a "Data" element and
 * adds one attribute per differing field. Along the way it resolves organization names to IDs,
 * parses the license model enum, converts dates from the portal time zone to UTC, and
 * re-serializes product properties for comparison. It then closes the element, stores the result
 * of BuildReasonXml in lastError, and returns the fragment string.
 */
using Microsoft.AspNetCore.Components;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Pages;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Shared;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

public partial class QlmEditLicenseControl : ComponentBase
{
    private string BuildLicenseXml()
    {
        // The element is opened before the null check, so an early return simply discards it.
        var arguments = new IsUtils.IsXmlArgument();
        arguments.AddFullElement("Data");

        // Without a stored license there is nothing to compare against, so the caller gets an
        // empty string instead of a fragment.
        if (LicenseToEdit == null)
            return String.Empty;

        // The right side is coalesced to a non-null string, so a null Model.Email always counts as
        // a change and yields Email="".
        if (Model.Email != (LicenseToEdit.Email ?? string.Empty))
        {
            QlmPortal.LogEvent("QlmEditLicenseControl", 194, EventType.Info, "", "",
                $"Email changed from {LicenseToEdit.Email} to {Model.Email}");
            arguments.AddAttribute("Email", $"\"{Model.Email}\"");
        }
        else
            QlmPortal.LogEvent("QlmEditLicenseControl", 473, EventType.Error, "", "",
                $"Failed to find licence for {LicenseToEdit.ActivationKey}");

        var orgName = LicenseToEdit.OrganizationName ?? string.Empty;
        var ModelOrgName = Model.Organization ?? string.Empty;
        // Both sides are coalesced, so a null and an empty organization name count as equal and
        // add nothing.
        if (ModelOrgName != orgName)
        {
            {
                var application = GetPortalApp();
                // If no organization manager is returned, no OrganizationID attribute is added and
                // the change is only logged.
                var orgMgr = application.GetOrgMgr(true);
                if (orgMgr != null)
                {
                    // -1 is what gets sent when the new name is empty or matches no organization.
                    // For example, clearing the organization field writes OrganizationID -1.
                    var orgId = -1;
                    if (!string.IsNullOrEmpty(ModelOrgName))
                    {
                        var org = orgMgr.FindOrganization(ModelOrgName);
                        if (org != null)
                            orgId = org.OrganizationID;
                    }

                    // Unlike most attributes here, the ID is written without surrounding quotes.
                    arguments.AddAttribute("OrganizationID", orgId.ToString());
                    QlmPortal.LogEvent("QlmEditLicenseControl", 474, EventType.Info, "", "",
                        $"Organization changed from '{orgName}' to '{ModelOrgName}', Org ID: {orgId}");
                }
                else
                    QlmPortal.LogEvent("QlmEditLicenseControl", 476, EventType.Error, "", "",
                        $"Failed to find org manager");
            }
        }


        // For this and the later text fields, an empty form value means "leave as is", so these
        // fields cannot be cleared through this method.
        if (!string.IsNullOrEmpty(Model.UserGroup))
            if (Model.UserGroup != (LicenseToEdit.UserGroup ?? string.Empty))
                arguments.AddAttribute("UserGroup", $"\"{Model.UserGroup}\"");

        // Stored counts are nullable and default to 0 here. A stored null NumLicenses with a form
        // value of 0 is therefore treated as unchanged and adds nothing.
        if (Model.NumLicenses != LicenseToEdit.NumLicenses.GetValueOrDefault())
            arguments.AddAttribute("NumLicenses", $"\"{Model.NumLicenses}\"");
        if (Model.AvailableLicenses != LicenseToEdit.AvailableLicenses.GetValueOrDefault())
            arguments.AddAttribute("AvailableLicenses", $"\"{Model.AvailableLicenses}\"");
        if (Model.FloatingSeats != LicenseToEdit.FloatingSeats.GetValueOrDefault())
            arguments.AddAttribute("FloatingSeats", $"\"{Model.FloatingSeats}\"");
        if (Model.ActivationCount != LicenseToEdit.ActivationCount.GetValueOrDefault())
            arguments.AddAttribute("ActivationCount", $"\"{Model.ActivationCount}\"");
        if (Model.MaxReleaseCount != LicenseToEdit.MaxReleaseCount.GetValueOrDefault())
            arguments.AddAttribute("MaxReleaseCount", $"\"{Model.MaxReleaseCount}\"");
        if (Model.MaxReleasePeriodInDays != LicenseToEdit.MaxReleasePeriodInDays.GetValueOrDefault())
            arguments.AddAttribute("MaxReleasePeriodInDays", $"\"{Model.MaxReleasePeriodInDays}\"");
        // Boolean attributes are written as bare true/false rather than quoted strings.
        if (Model.IsGenericLicense != LicenseToEdit.GenericLicense.GetValueOrDefault())
            arguments.AddAttribute("GenericLicense", Model.IsGenericLicense ? "true" : "false");
        if (Model.Revoked != LicenseToEdit.Revoked.GetValueOrDefault())
            arguments.AddAttribute("Revoked", Model.Revoked ? "true" : "false");
        if (!string.IsNullOrEmpty(Model.LicenseModel))
            if (Model.LicenseModel != (LicenseToEdit.LicenseModel ?? string.Empty))
            {
                try
                {
                    // Enum.Parse maps the form's name to an ELicenseModel member. Its integer
                    // value is then formatted by the queries manager for the LicenseModel column.
                    var LicenseModelValue = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), Model.LicenseModel!);
                    arguments.AddAttribute("LicenseModel",
                        GetPortalApp().queriesMgr!.FormatSqlValue("LicenseModel", ((int)LicenseModelValue).ToString()));
                }
                catch (Exception ex)
                {
                    // A parse failure only logs a warning and drops this attribute; the remaining
                    // fields are still processed.
                    QlmPortal.LogEvent("QlmEditLicenseControl", 477, EventType.Warning, "", "",
                        "LicenseModel, " + Model.LicenseModel + ", could not be parsed : " + ex.Message);
                }
            }

        if (!string.IsNullOrEmpty(Model.ComputerName))
            if (Model.ComputerName != (LicenseToEdit.ComputerName ?? string.Empty))
                arguments.AddAttribute("ComputerName", $"\"{Model.ComputerName}\"");
        if (!string.IsNullOrEmpty(Model.UserData))
            if (Model.UserData != (LicenseToEdit.UserData ?? string.Empty))
                arguments.AddAttribute("UserData", $"\"{Model.UserData}\"");
        if (!string.IsNullOrEmpty(Model.Comments))
            if (Model.Comments != (LicenseToEdit.Comment ?? string.Empty))
                arguments.AddAttribute("Comments", $"\"{Model.Comments}\"");
        // When both dates exist, the form value is read as wall-clock time in the portal's
        // configured zone and converted to UTC before comparing. For example, 10:00 in a UTC+2
        // zone becomes 08:00 UTC.
        if (Model.OrderDate != null && LicenseToEdit.OrderDate != null)
        {
            var application = GetPortalApp();
            // Forcing Kind to Unspecified lets ConvertTimeToUtc accept the value for any source
            // zone; a Local or Utc kind that disagrees with that zone makes it throw.
            var openDate = DateTime.SpecifyKind((DateTime)Model.OrderDate, DateTimeKind.Unspecified);
            var UTCopenDate = TimeZoneInfo.ConvertTimeToUtc(openDate, application.TimeZoneInfo);

            // The comparison uses the full DateTime, but the written value is cut to minutes. A
            // stored value with nonzero seconds therefore differs from a form value with the same
            // minute.
            if (UTCopenDate != LicenseToEdit.OrderDate)
            {
                arguments.AddAttribute("OrderDate", $"\"{UTCopenDate:yyyy-MM-dd HH:mm}\"");
                QlmPortal.LogEvent("QlmEditLicenseControl", 478, EventType.Info, "", "",
                    $"OrderDate changed from: {UTCopenDate:yyyy-MM-dd HH:mm} to: {Model.OrderDate:yyyy-MM-dd HH:mm}");
            }
        }
        else if (Model.OrderDate != LicenseToEdit.OrderDate)
        {
            // This branch runs when exactly one side is null. Only a newly set date adds an
            // attribute; clearing an existing date adds nothing.
            if (Model.OrderDate != null)
            {
                var application = GetPortalApp();
                var openDate = DateTime.SpecifyKind((DateTime)Model.OrderDate, DateTimeKind.Unspecified);
                var UTCopenDate = TimeZoneInfo.ConvertTimeToUtc(openDate, application.TimeZoneInfo);
                arguments.AddAttribute("OrderDate", $"\"{UTCopenDate:yyyy-MM-dd HH:mm}\"");
                QlmPortal.LogEvent("QlmEditLicenseControl", 326, EventType.Info, "", "",
                    $"OrderDate changed from: {UTCopenDate:yyyy-MM-dd HH:mm} to: {Model.OrderDate:yyyy-MM-dd HH:mm}");
            }
        }

        // Same pattern as the order date: convert from the portal zone to UTC and compare when
        // both dates exist.
        if (Model.MaintenanceRenewalDate != null && LicenseToEdit.MaintenanceRenewalDate != null)
        {
            var application = GetPortalApp();
            var openDate = DateTime.SpecifyKind((DateTime)Model.MaintenanceRenewalDate, DateTimeKind.Unspecified);
            var UTCopenDate = TimeZoneInfo.ConvertTimeToUtc(openDate, application.TimeZoneInfo);

            if (UTCopenDate != LicenseToEdit.MaintenanceRenewalDate)
            {
                arguments.AddAttribute("MaintenanceRenewalDate", $"\"{UTCopenDate:yyyy-MM-dd HH:mm}\"");
                QlmPortal.LogEvent("QlmEditLicenseControl", 479, EventType.Info, "", "",
                    $"MaintenanceRenewalDate changed from: {UTCopenDate:yyyy-MM-dd HH:mm} to: {Model.MaintenanceRenewalDate:yyyy-MM-dd HH:mm}");
            }
        }
        else if (Model.MaintenanceRenewalDate != LicenseToEdit.MaintenanceRenewalDate)
        {
            // As with the order date, only setting a date that was previously null is sent;
            // removing one is not.
            if (Model.MaintenanceRenewalDate != null)
            {
                var application = GetPortalApp();
                var openDate = DateTime.SpecifyKind((DateTime)Model.MaintenanceRenewalDate, DateTimeKind.Unspecified);
                var UTCopenDate = TimeZoneInfo.ConvertTimeToUtc(openDate, application.TimeZoneInfo);
                arguments.AddAttribute("MaintenanceRenewalDate", $"\"{UTCopenDate:yyyy-MM-dd HH:mm}\"");
                QlmPortal.LogEvent("QlmEditLicenseControl", 334, EventType.Info, "", "",
                    $"MaintenanceRenewalDate changed from: {UTCopenDate:yyyy-MM-dd HH:mm} to: {Model.MaintenanceRenewalDate:yyyy-MM-dd HH:mm}");
            }
        }

        // Order and subscription IDs follow the same rule as the text fields: an empty form value
        // is skipped.
        if (!string.IsNullOrEmpty(Model.OrderID))
            if (Model.OrderID != (LicenseToEdit.OrderId ?? string.Empty))
                arguments.AddAttribute("OrderID", $"\"{Model.OrderID}\"");
        if (!string.IsNullOrEmpty(Model.SubscriptionID))
            if (Model.SubscriptionID != (LicenseToEdit.SubscriptionId ?? string.Empty))
                arguments.AddAttribute("SubscriptionID", $"\"{Model.SubscriptionID}\"");

        if (!string.IsNullOrEmpty(Model.FloatingLicenseLocation))
            if (Model.FloatingLicenseLocation != (LicenseToEdit.FloatingLicenseLocation ?? string.Empty))
                arguments.AddAttribute("FloatingLicenseLocation", $"\"{Model.FloatingLicenseLocation}\"");
        if (!string.IsNullOrEmpty(Model.LegacyKey))
            if (Model.LegacyKey != (LicenseToEdit.LegacyKey ?? string.Empty))
                arguments.AddAttribute("LegacyKey", $"\"{Model.LegacyKey}\"");
        // CompareFeatures decides whether the features differ. When it does, its ReasonXml output
        // is wrapped in quotes and sent as an attribute.
        bool b = (CompareFeatures(out string? result, out string? ReasonXml));
        if (b == true)
        {
            string addThis = $"\"{ReasonXml}\"";
            arguments.AddAttribute("ReasonXml", addThis);
        }

        // Compare the ProductProperty
        if (ProductPropertiesList.Any())
        {
            // The properties XML is rebuilt from the editable list so it can be compared with the
            // stored XML as a single string.
            QlmProductProperties productProperties = new QlmProductProperties();

            foreach (var item in ProductPropertiesList)
            {
                string id;
                if (!string.IsNullOrWhiteSpace(item.PropertyId))
                {
                    id = item.PropertyId;
                }
                else
                {
                    // An item without an ID gets a fresh GUID on every call. Any such item
                    // therefore makes the serialized XML differ from the stored copy.
                    id = Guid.NewGuid().ToString();
                }

                // A missing property type falls back to System.String.
                string valueType = string.IsNullOrEmpty(item.PropertyType) ? "System.String" : item.PropertyType;

                var property =
                    productProperties.AddProductProperty(id, item.Category, item.Name, valueType, string.Empty,
                        item.Value);
                if (item.ExpiryDate != null)
                    property.ExpiryDate = (DateTime)item.ExpiryDate;
            }

            var PropertiesXML = productProperties.Serialize();

            string inProps = LicenseToEdit.Properties ?? string.Empty;
            // This is an exact string comparison, so any difference in ordering or formatting
            // counts as a change. An empty list skips this block entirely, so removing every
            // property adds no attribute.
            if (PropertiesXML != inProps)
                arguments.AddAttribute("Properties", $"\"{PropertiesXML}\"");
        }

        arguments.EndFullElement();

        // BuildReasonXml runs on the completed arguments, after the element is closed, and its
        // result is kept in lastError before the fragment text is returned.
        lastError = BuildReasonXml(arguments);
        return arguments.GetStringFragment();
    }
}
