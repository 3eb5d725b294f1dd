/*
 * Registers the server-side options this module reads and answers two lookups. The constructor
 * adds one constant string option with a default built from the application's company URL.
 * IsFieldRequired checks a field name against a fixed list, and IsComputerIDBlocked reads a
 * pattern list from server properties and logs each stage of the check through QlmDbUtils.
 */
using System;
using System.Text.RegularExpressions;


namespace QlmServerUtils
{
	public class QlmOptions : IsUtils.IsOptions
	{
		const string LOG_SRC = nameof(QlmOptions);

		public enum EAttributeCategory
		{
			Default,
		}

		public const string OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

		public QlmOptions()
		{
			// The attribute's name and display key are both OPTION_KEY_ACTIVATION_URL; its default
			// is IsApp.COMPANY_URL followed by a fixed service path.
			AddStringAttribute( OPTION_KEY_ACTIVATION_URL, OPTION_KEY_ACTIVATION_URL, (int)EAttributeCategory.Default, IsUtils.EAttributeType.Constant, IsUtils.IsApp.COMPANY_URL + "/brilanor/brilanor.asmx" );
		}

		/// <summary>
		/// Matches ignoring case against 17 fixed names, so "email" and "EMAIL" both return true;
		/// null or any other name returns false.
		/// </summary>
		public static bool	IsFieldRequired( string field )
		{
			if( String.Compare( "Email", field, true ) == 0 ||
				String.Compare( "ActivationKey", field, true ) == 0 ||
				String.Compare( "ComputerID", field, true ) == 0 ||
				String.Compare( "Disabled", field, true ) == 0 ||
				String.Compare( "ComputerKey", field, true ) == 0 ||
				String.Compare( "ComputerName", field, true ) == 0 ||
				String.Compare( "MaintenanceRenewalDate", field, true ) == 0 ||
				String.Compare( "GenericLicense", field, true ) == 0 ||
				String.Compare( "NumLicenses", field, true ) == 0 ||
				String.Compare( "AvailableLicenses", field, true ) == 0 ||
				String.Compare( "UserData1", field, true ) == 0 ||
				String.Compare( "Comment", field, true ) == 0 ||
				String.Compare( "AffiliateName", field, true ) == 0 ||
				String.Compare( "OrderID", field, true ) == 0 ||
				String.Compare( "OrderDate", field, true ) == 0 ||
				String.Compare( "ReceiptID", field, true ) == 0 ||
				String.Compare( "Selected", field, true ) == 0 )
			{
				return true;
			}

			return false;
		}

		public static bool	IsComputerIDBlocked( QlmServerHelper.QlmContext qlmContext, QlmServerPropertyMgr spMgr, string computerID, int loggingLevel )
		{
			try
			{
				QlmDbUtils.LogEvent( qlmContext, LOG_SRC, loggingLevel, 5, QlmLicenseLib.QlmEventType.Verbose, "IsComputerIDBlocked", string.Empty, $"Checking if Computer ID {computerID} is blocked." );

				// The blocked list is one string of entries joined by "||"; empty or missing means
				// nothing is blocked.
				var blockedComputerIDs = spMgr.GetServerProperty( string.Empty, "options", "blockComputerIDs", string.Empty );

				if( !String.IsNullOrEmpty( blockedComputerIDs ) )
				{
					// RemoveEmptyEntries drops gaps such as "a||||b", so an empty pattern cannot
					// match every ID.
					var blockedComputerIDsSplit = blockedComputerIDs.Split( new []{ "||" }, StringSplitOptions.RemoveEmptyEntries );

					QlmDbUtils.LogEvent( qlmContext, LOG_SRC, loggingLevel, 10, QlmLicenseLib.QlmEventType.Verbose, "IsComputerIDBlocked", string.Empty, $"Found {blockedComputerIDsSplit.Length} Computer IDs that should be blocked. Blocked IPs: {blockedComputerIDs}. UserIP: {computerID}" );

					foreach( var blockedComputerID in blockedComputerIDsSplit )
					{
						// Each entry is a regular expression matched anywhere in the ID, not an
						// exact string: "^ABC" blocks every ID starting with ABC, and "ABC" alone
						// blocks any ID containing it.
						if( Regex.IsMatch( computerID, blockedComputerID ) )
						{
							return true;
						}
					}
				}
				else
				{
					QlmDbUtils.LogEvent( qlmContext, LOG_SRC, loggingLevel, 15, QlmLicenseLib.QlmEventType.Verbose, "IsComputerIDBlocked", string.Empty, $"There are no Computer IDs configured to be blocked." );
				}
			}
			catch( Exception e )
			{
				// Any exception, for example from an invalid pattern or a null computerID, ends
				// the scan; after it is logged the method reports the ID as not blocked.
				QlmDbUtils.LogEvent( qlmContext, LOG_SRC, loggingLevel, 20, QlmLicenseLib.QlmEventType.Error, "IsComputerIDBlocked", string.Empty, e.Message );
			}

			QlmDbUtils.LogEvent( qlmContext, LOG_SRC, loggingLevel, 25, QlmLicenseLib.QlmEventType.Verbose, "IsComputerIDBlocked", string.Empty, $"Computer ID {computerID} is not blocked." );
			return false;
		}
	}
}
