/*
 * Extends QlmLicense with wrappers that each call one web service operation at webServiceUrl
 * through ServiceCaller.CallWebMethod and return its string reply. Every wrapper passes a resolved
 * operation key, then one name/value tuple per argument, in the order the parameters are declared,
 * with each name taken from MessageKeys.Resolve. Three wrappers post-process the reply. One goes
 * through AnalyticsDataSetReader.ReadDataSet and two through DateResultParser.ParseDate, and these
 * helpers write results back through ref parameters, including the reply variable itself. The
 * class holds no fields, so the methods can be called in any order.
 */
using System;
using System.Web;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
	public static partial class QlmLicenseWebServiceExtensions
    {
		/// <summary>
		/// Sends eActivationKey and computerID, then lets ReadDataSet fill dataSet from the reply.
		/// Because client goes in both by value and by ref, the returned string is whatever
		/// ReadDataSet leaves in it, which need not be the raw reply.
		/// </summary>
		public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(175489), (MessageKeys.Resolve(175597), eActivationKey), (MessageKeys.Resolve(175582), computerID));
			AnalyticsDataSetReader.ReadDataSet(client, ref dataSet, ref client);
			return client;
		}

		/// <summary>
		/// Sends only eActivationKey and hands the reply, with a resolved result key, to ParseDate.
		/// </summary>
		public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(175557), (MessageKeys.Resolve(175990), eActivationKey));
			// ParseDate can assign renewalDate and replace client; if it assigns neither,
			// renewalDate keeps the caller's value and the raw reply is returned.
			DateResultParser.ParseDate(client, MessageKeys.Resolve(175975), ref renewalDate, ref client);
			return client;
		}

		/// <summary>
		/// Same flow as GetMaintenancePlanRenewalDate, but the license is identified by
		/// eComputerKey, and both the operation key and the result key are different resolved
		/// values.
		/// </summary>
		public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(175626), (MessageKeys.Resolve(175685), eComputerKey));
			DateResultParser.ParseDate(client, MessageKeys.Resolve(176079), ref renewalDate, ref client);
			return client;
		}

		/// <summary>
		/// Write counterpart of the two getters: the DateTime travels as an argument, and the reply
		/// is returned without parsing.
		/// </summary>
		public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(175792), (MessageKeys.Resolve(175756), eActivationKey), (MessageKeys.Resolve(174462), maintenanceRenewalDate));
			return client;
		}

		/// <summary>
		/// Forwards all five values as separate pairs, with no local checks, so a zero or negative
		/// quantity or a null productProperties reaches the service as given.
		/// </summary>
		public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(174439), (MessageKeys.Resolve(174411), eActivationKey), (MessageKeys.Resolve(174404), expiryDate), (MessageKeys.Resolve(174513), quantity), (MessageKeys.Resolve(174504), floating), (MessageKeys.Resolve(174484), productProperties));
			return client;
		}

		/// <summary>
		/// Same arguments as RenewSubscriptionEx plus qlmVersion as a seventh pair, sent under its
		/// own set of resolved keys.
		/// </summary>
		public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(173983), (MessageKeys.Resolve(173954), eActivationKey), (MessageKeys.Resolve(174033), expiryDate), (MessageKeys.Resolve(174030), quantity), (MessageKeys.Resolve(174021), floating), (MessageKeys.Resolve(173616), productProperties), (MessageKeys.Resolve(173606), qlmVersion));
			return client;
		}

		/// <summary>
		/// Sends the activation key and the new renewal date and returns the reply unparsed, unlike
		/// the renewal-date getters.
		/// </summary>
		public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(173695), (MessageKeys.Resolve(173637), eActivationKey), (MessageKeys.Resolve(173750), renewalDate));
			return client;
		}

		/// <summary>
		/// Sends both activationKey and computerKey together with the machine's ID and name;
		/// interpreting the returned string is left to the caller.
		/// </summary>
		public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(173702), (MessageKeys.Resolve(173812), activationKey), (MessageKeys.Resolve(173785), computerKey), (MessageKeys.Resolve(173781), computerID), (MessageKeys.Resolve(172333), computerName), (MessageKeys.Resolve(172312), qlmVersion));
			return client;
		}

		/// <summary>
		/// Same arguments as IsIllegalComputer plus autoActivate as a sixth pair.
		/// </summary>
		public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(172415), (MessageKeys.Resolve(172384), activationKey), (MessageKeys.Resolve(172369), computerKey), (MessageKeys.Resolve(172465), computerID), (MessageKeys.Resolve(172462), computerName), (MessageKeys.Resolve(172445), qlmVersion), (MessageKeys.Resolve(172426), autoActivate));
			return client;
		}

		/// <summary>
		/// Adds computerType, typed as EComputerType, as an eighth pair after the arguments of
		/// IsIllegalComputerEx.
		/// </summary>
		public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(172512), (MessageKeys.Resolve(172087), activationKey), (MessageKeys.Resolve(172064), computerKey), (MessageKeys.Resolve(172060), computerID), (MessageKeys.Resolve(172046), computerName), (MessageKeys.Resolve(172153), qlmVersion), (MessageKeys.Resolve(172120), autoActivate), (MessageKeys.Resolve(172107), computerType));
			return client;
		}

		/// <summary>
		/// Unlike IsIllegalComputerEx2, computerType is a plain int here, applicationVersion is
		/// appended as a ninth pair, and the first key argument is eActivationKey.
		/// </summary>
		public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(172210), (MessageKeys.Resolve(172197), eActivationKey), (MessageKeys.Resolve(172272), computerKey), (MessageKeys.Resolve(172268), computerID), (MessageKeys.Resolve(172253), computerName), (MessageKeys.Resolve(172232), qlmVersion), (MessageKeys.Resolve(172843), autoActivate), (MessageKeys.Resolve(172838), computerType), (MessageKeys.Resolve(172817), applicationVersion));
			return client;
		}

		/// <summary>
		/// Sends two counts, a filter and affiliateID without checking them locally, so zero,
		/// negative or null values go to the service unchanged.
		/// </summary>
		public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
		{
			var client = ServiceCaller.CallWebMethod(instance, webServiceUrl, MessageKeys.Resolve(172891), (MessageKeys.Resolve(172867), recentOrders), (MessageKeys.Resolve(172724), upcomingRenewals), (MessageKeys.Resolve(172791), filter), (MessageKeys.Resolve(172769), affiliateID));
			return client;
		}
    }
}
