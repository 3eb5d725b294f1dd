using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Diagnostics;

namespace CalneLio.LicenseKeysHistoryDsTableAdapters
{
	public partial class LicenseKeysHistoryTableAdapter : Component
	{
		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Delete, true)]
		public virtual int Delete(int Original_ID, string Original_ActivationKey, string Original_ComputerKey, string Original_ComputerID, int? Original_UserID, int? Original_ProductID, string Original_MajorVersion, string Original_MinorVersion, DateTime? Original_OrderDate, DateTime? Original_ActivationDate, DateTime? Original_LastAccessedDate, DateTime? Original_CreationDate, int? Original_ActivationCount, string Original_OrderID, string Original_Comment, DateTime? Original_MaintenanceRenewalDate, bool? Original_MaintenancePlanNotification, bool? Original_GenericLicense, int? Original_ReleaseCount, DateTime? Original_ReleaseDate, int? Original_NumLicenses, int? Original_AvailableLicenses, string Original_ComputerName, string Original_ClientVersion, bool? Original_Disabled, string Original_AffiliateID, string Original_ReceiptID, DateTime? Original_SubscriptionExpiryDate, int? Original_FloatingSeats, string Original_FloatingLicenseLocation, string Original_IP_Address, string Original_Features, int? Original_ComputerType, int? Original_SubscriptionDuration, string Original_BundleID, string Original_LegacyKey, int? Original_MaxReleaseCount, int? Original_MaxReleasePeriodInDays, int? Original_OrganizationID, DateTime? Original_OfflineExpiryDate)
		{
			((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(0)]).Value = Original_ID;
			if (Original_ActivationKey == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(4)]).Value = Original_ActivationKey;
			}
			if (Original_ComputerKey == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(7)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(8)]).Value = Original_ComputerKey;
			}
			if (Original_ComputerID == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(6)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(36)]).Value = Original_ComputerID;
			}
			if (Original_UserID.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)]).Value = Original_UserID.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(37)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(26)]).Value = DBNull.Value;
			}
			if (Original_ProductID.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)]).Value = Original_ProductID.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(142)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(141)]).Value = DBNull.Value;
			}
			if (Original_MajorVersion == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(147)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(119)]).Value = Original_MajorVersion;
			}
			if (Original_MinorVersion == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(139)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(638)]).Value = Original_MinorVersion;
			}
			if (Original_OrderDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)]).Value = Original_OrderDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(271)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(705)]).Value = DBNull.Value;
			}
			if (Original_ActivationDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)]).Value = Original_ActivationDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(245)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(509)]).Value = DBNull.Value;
			}
			if (Original_LastAccessedDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)]).Value = Original_LastAccessedDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(140)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(148)]).Value = DBNull.Value;
			}
			if (Original_CreationDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)]).Value = Original_CreationDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(169)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(260)]).Value = DBNull.Value;
			}
			if (Original_ActivationCount.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)]).Value = Original_ActivationCount.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(254)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(146)]).Value = DBNull.Value;
			}
			if (Original_OrderID == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(25)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(170)]).Value = Original_OrderID;
			}
			if (Original_Comment == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(327)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(653)]).Value = Original_Comment;
			}
			if (Original_MaintenanceRenewalDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)]).Value = Original_MaintenanceRenewalDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(161)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(23)]).Value = DBNull.Value;
			}
			if (Original_MaintenancePlanNotification.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)]).Value = Original_MaintenancePlanNotification.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(221)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(29)]).Value = DBNull.Value;
			}
			if (Original_GenericLicense.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)]).Value = Original_GenericLicense.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(171)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(502)]).Value = DBNull.Value;
			}
			if (Original_ReleaseCount.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)]).Value = Original_ReleaseCount.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(27)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(124)]).Value = DBNull.Value;
			}
			if (Original_ReleaseDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)]).Value = Original_ReleaseDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(168)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(14)]).Value = DBNull.Value;
			}
			if (Original_NumLicenses.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)]).Value = Original_NumLicenses.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(238)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(31)]).Value = DBNull.Value;
			}
			if (Original_AvailableLicenses.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)]).Value = Original_AvailableLicenses.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(475)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(121)]).Value = DBNull.Value;
			}
			if (Original_ComputerName == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(179)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(47)]).Value = Original_ComputerName;
			}
			if (Original_ClientVersion == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(32)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(636)]).Value = Original_ClientVersion;
			}
			if (Original_Disabled.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)]).Value = Original_Disabled.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(193)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(165)]).Value = DBNull.Value;
			}
			if (Original_AffiliateID == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(391)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(33)]).Value = Original_AffiliateID;
			}
			if (Original_ReceiptID == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(700)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(177)]).Value = Original_ReceiptID;
			}
			if (Original_SubscriptionExpiryDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)]).Value = Original_SubscriptionExpiryDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(129)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(701)]).Value = DBNull.Value;
			}
			if (Original_FloatingSeats.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(34)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(480)]).Value = Original_FloatingSeats.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(34)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(480)]).Value = DBNull.Value;
			}
			if (Original_FloatingLicenseLocation == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(53)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(362)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(53)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(362)]).Value = Original_FloatingLicenseLocation;
			}
			if (Original_IP_Address == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(87)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(21)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(87)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(21)]).Value = Original_IP_Address;
			}
			if (Original_Features == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(64)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(402)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(64)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(402)]).Value = Original_Features;
			}
			if (Original_ComputerType.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(346)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(407)]).Value = Original_ComputerType.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(346)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(407)]).Value = DBNull.Value;
			}
			if (Original_SubscriptionDuration.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(35)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(46)]).Value = Original_SubscriptionDuration.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(35)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(46)]).Value = DBNull.Value;
			}
			if (Original_BundleID == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(441)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(134)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(441)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(134)]).Value = Original_BundleID;
			}
			if (Original_LegacyKey == null)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(253)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(43)]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(253)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(43)]).Value = Original_LegacyKey;
			}
			if (Original_MaxReleaseCount.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(45)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(735)]).Value = Original_MaxReleaseCount.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(45)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(735)]).Value = DBNull.Value;
			}
			if (Original_MaxReleasePeriodInDays.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(634)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1098)]).Value = Original_MaxReleasePeriodInDays.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(634)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1098)]).Value = DBNull.Value;
			}
			if (Original_OrganizationID.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(438)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1142)]).Value = Original_OrganizationID.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(438)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(1142)]).Value = DBNull.Value;
			}
			if (Original_OfflineExpiryDate.HasValue)
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(135)]).Value = IntPool.GetInt32(0);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(633)]).Value = Original_OfflineExpiryDate.Value;
			}
			else
			{
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(135)]).Value = IntPool.GetInt32(1);
				((DbParameter)Adapter.DeleteCommand.Parameters[IntPool.GetInt32(633)]).Value = DBNull.Value;
			}
			ConnectionState state = ((DbConnection)Adapter.DeleteCommand.Connection).State;
			if (((int)((DbConnection)Adapter.DeleteCommand.Connection).State & IntPool.GetInt32(1)) != IntPool.GetInt32(1))
			{
				((DbConnection)Adapter.DeleteCommand.Connection).Open();
			}
			try
			{
				int result = ((DbCommand)Adapter.DeleteCommand).ExecuteNonQuery();
				return result;
			}
			finally
			{
				if (state == ConnectionState.Closed)
				{
					((DbConnection)Adapter.DeleteCommand.Connection).Close();
				}
			}
		}
	}
}
