/*
 * Holds the nested data types of the QlmPortal component: a flat row model for the Licences grid,
 * collapsible groups of navigation entries that each carry a filter key, and a render-mode
 * attribute. The row and navigation types only hold values and have no behaviour of their own. The
 * attribute fixes interactive server rendering for whatever it is applied to.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal
{
    /// <summary>View-model of one Licences grid row.</summary>
    public class DataViewRecord
    {
        public string? InstallID { get; set; }
        public string? ActivationKey { get; set; }
        public string? ComputerID { get; set; }
        public string? ComputerKey { get; set; }
        public string? ProductName { get; set; }
        /// <summary>
        /// The version numbers and other int fields are not nullable, so a missing value reads as 0
        /// rather than null.
        /// </summary>
        public int ProductMajorVersion { get; set; }
        public int ProductMinorVersion { get; set; }
        public string? FullName { get; set; }
        public string? Email { get; set; }
        public string? Company { get; set; }
        public string? OrganizationName { get; set; }
        /// <summary>
        /// Nullable dates let a row leave a date empty instead of holding DateTime.MinValue.
        /// </summary>
        public DateTime? OrderDate { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? LastAccessedDate { get; set; }
        public DateTime? InstalledDate { get; set; }
        public DateTime? MaintenanceRenewalDate { get; set; }
        public DateTime? SubscriptionExpiryDate { get; set; }
        public string? LicenseModel { get; set; }
        public string? ComputerName { get; set; }
        public string? Country { get; set; }
        public string? OS { get; set; }
        public bool IncludeInMailList { get; set; }
        public string? IpAddress { get; set; }
        public string? IPAddress { get => IpAddress; set => IpAddress = value; }
        public string? SoftwareVersion { get; set; }
        public string? Trial { get; set; }
        public DateTime? UninstallDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string? CustomData1 { get; set; }
        public string? CustomData2 { get; set; }
        public string? CustomData3 { get; set; }
        public string? Features { get; set; }
        public int ProductID { get; set; }
        public int AffiliateID { get; set; }
        public int LicenseID { get; set; }
        public bool Disabled { get; set; }
        public int DaysUsed { get; set; }
        public DateTime? DaysUsedUpdated { get; set; }
        public string? EnabledFeatures { get; set; }
        public int DaysInstalled { get; set; }
        public int IdleDays { get; set; }
    }

    /// <summary>
    /// One named, collapsible group of navigation items.
    /// </summary>
    private sealed class CollapsibleItem
    {
        public CollapsibleItem(string title, List<NavItem> items)
        {
            Title = title;
            // The list reference is kept as given, not copied, so later changes to the caller's
            // list show up in Items.
            Items = items;
        }
        public string Title { get; }
        public List<NavItem> Items { get; }
        /// <summary>
        /// Starts false, so a new group is not collapsed until something sets this.
        /// </summary>
        public bool Collapsed { get; set; }
    }

    /// <summary>
    /// One navigation entry in a group, with its filter key and an optional icon.
    /// </summary>
    private sealed record NavItem(
        string DisplayName,
        string FilterKey,
        string? IconPath = null);

    private sealed class PortalAccessAttribute : RenderModeAttribute
    {
        /// <summary>
        /// Each read returns RenderMode.InteractiveServer, so a component marked with this
        /// attribute renders interactively on the server.
        /// </summary>
        public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
    }
}
