using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;

namespace CalneLio.LicenseKeysHistoryDsTableAdapters {
    public partial class LicenseKeysHistoryTableAdapter : Component
    {
        [DataObjectMethod(DataObjectMethodType.Insert, true)]
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Insert(string ActivationKey, string ComputerKey, string ComputerID, int? UserID, int? ProductID,
            string MajorVersion, string MinorVersion, DateTime? OrderDate, DateTime? ActivationDate, DateTime? LastAccessedDate,
            DateTime? CreationDate, int? ActivationCount, string OrderID, string Comment, DateTime? MaintenanceRenewalDate,
            bool? MaintenancePlanNotification, bool? GenericLicense, int? ReleaseCount, DateTime? ReleaseDate, int? NumLicenses,
            int? AvailableLicenses, string ComputerName, string ClientVersion, bool? Disabled, string UserData1, string AffiliateID,
            string ReceiptID, DateTime? SubscriptionExpiryDate, int? FloatingSeats, string FloatingLicenseLocation, string Properties,
            string IP_Address, string Features, int? ComputerType, int? SubscriptionDuration, string BundleID, string LegacyKey,
            int? MaxReleaseCount, int? MaxReleasePeriodInDays, int? OrganizationID, DateTime? OfflineExpiryDate)
        {
            if (ActivationKey == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(0)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(0)].Value = ActivationKey;
            }
            if (ComputerKey == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(1)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(1)].Value = ComputerKey;
            }
            if (ComputerID == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(4)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(4)].Value = ComputerID;
            }
            if ((UserID.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(7)].Value = ((int)(UserID.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(7)].Value = DBNull.Value;
            }
            if ((ProductID.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(8)].Value = ((int)(ProductID.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(8)].Value = DBNull.Value;
            }
            if (MajorVersion == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(6)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(6)].Value = MajorVersion;
            }
            if (MinorVersion == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(36)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(36)].Value = MinorVersion;
            }
            if ((OrderDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(37)].Value = ((DateTime)(OrderDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(37)].Value = DBNull.Value;
            }
            if ((ActivationDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(26)].Value = ((DateTime)(ActivationDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(26)].Value = DBNull.Value;
            }
            if ((LastAccessedDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(142)].Value = ((DateTime)(LastAccessedDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(142)].Value = DBNull.Value;
            }
            if ((CreationDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(141)].Value = ((DateTime)(CreationDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(141)].Value = DBNull.Value;
            }
            if ((ActivationCount.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(147)].Value = ((int)(ActivationCount.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(147)].Value = DBNull.Value;
            }
            if (OrderID == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(119)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(119)].Value = OrderID;
            }
            if (Comment == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(139)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(139)].Value = Comment;
            }
            if ((MaintenanceRenewalDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(638)].Value = ((DateTime)(MaintenanceRenewalDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(638)].Value = DBNull.Value;
            }
            if ((MaintenancePlanNotification.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(271)].Value = ((bool)(MaintenancePlanNotification.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(271)].Value = DBNull.Value;
            }
            if ((GenericLicense.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(705)].Value = ((bool)(GenericLicense.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(705)].Value = DBNull.Value;
            }
            if ((ReleaseCount.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(245)].Value = ((int)(ReleaseCount.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(245)].Value = DBNull.Value;
            }
            if ((ReleaseDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(509)].Value = ((DateTime)(ReleaseDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(509)].Value = DBNull.Value;
            }
            if ((NumLicenses.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(140)].Value = ((int)(NumLicenses.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(140)].Value = DBNull.Value;
            }
            if ((AvailableLicenses.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(148)].Value = ((int)(AvailableLicenses.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(148)].Value = DBNull.Value;
            }
            if (ComputerName == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(169)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(169)].Value = ComputerName;
            }
            if (ClientVersion == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(260)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(260)].Value = ClientVersion;
            }
            if ((Disabled.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(254)].Value = ((bool)(Disabled.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(254)].Value = DBNull.Value;
            }
            if (UserData1 == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(146)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(146)].Value = UserData1;
            }
            if (AffiliateID == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(25)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(25)].Value = AffiliateID;
            }
            if (ReceiptID == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(170)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(170)].Value = ReceiptID;
            }
            if ((SubscriptionExpiryDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(327)].Value = ((DateTime)(SubscriptionExpiryDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(327)].Value = DBNull.Value;
            }
            if ((FloatingSeats.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(653)].Value = ((int)(FloatingSeats.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(653)].Value = DBNull.Value;
            }
            if (FloatingLicenseLocation == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(161)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(161)].Value = FloatingLicenseLocation;
            }
            if (Properties == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(23)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(23)].Value = Properties;
            }
            if (IP_Address == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(221)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(221)].Value = IP_Address;
            }
            if (Features == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(29)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(29)].Value = Features;
            }
            if ((ComputerType.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(171)].Value = ((int)(ComputerType.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(171)].Value = DBNull.Value;
            }
            if ((SubscriptionDuration.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(502)].Value = ((int)(SubscriptionDuration.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(502)].Value = DBNull.Value;
            }
            if (BundleID == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(27)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(27)].Value = BundleID;
            }
            if (LegacyKey == null)
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(124)].Value = DBNull.Value;
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(124)].Value = LegacyKey;
            }
            if ((MaxReleaseCount.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(168)].Value = ((int)(MaxReleaseCount.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(168)].Value = DBNull.Value;
            }
            if ((MaxReleasePeriodInDays.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(14)].Value = ((int)(MaxReleasePeriodInDays.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(14)].Value = DBNull.Value;
            }
            if ((OrganizationID.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(238)].Value = ((int)(OrganizationID.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(238)].Value = DBNull.Value;
            }
            if ((OfflineExpiryDate.HasValue == true))
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(31)].Value = ((DateTime)(OfflineExpiryDate.Value));
            }
            else
            {
                Adapter.InsertCommand.Parameters[IntPool.GetInt32(31)].Value = DBNull.Value;
            }
            ConnectionState previousConnectionState = Adapter.InsertCommand.Connection.State;
            if ((((int)Adapter.InsertCommand.Connection.State & IntPool.GetInt32(1))
                        != IntPool.GetInt32(1)))
            {
                Adapter.InsertCommand.Connection.Open();
            }
            try
            {
                int returnValue = Adapter.InsertCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally
            {
                if ((previousConnectionState == ConnectionState.Closed))
                {
                    Adapter.InsertCommand.Connection.Close();
                }
            }
        }
    }
}
#pragma warning restore 1591
