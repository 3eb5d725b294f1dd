/*
 * Holds the settings of one web service site in WebServiceProfile, and one named SQL query with
 * its display attributes in IsQuery. A profile carries the primary and disaster-recovery URLs,
 * encryption keys, database connection details, logging level and customer portal settings, and
 * ActiveUrl chooses between the two URLs from the UsePrimarySite flag. The copy constructor gives
 * a new profile its own credentials object while the other values are assigned over. Profiles sort
 * by the text ValueConverter.ToText gives for each, and queries sort by name. IsQuery can grow its
 * SQL with AddQuery and test it for field names with ContainsField.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using QlmSharedLib;
using static QlmServerUtils.QlmDbUtils;
using QlmLicenseLib;

namespace QlmServerUtils
{
public partial class WebServiceProfile : IComparable
{
	
	/// <summary>
	/// Each level above None adds one bit to the level below it (1, 3 = 1|2, 7 = 3|4, 15 = 7|8), so
	/// a higher level's value contains every bit of each lower level.
	/// </summary>
	public enum ELoggingLevel { 
		None = 0, 
		Error = 1, 
		Warning = 3,
		Informational = 7,
		Verbose = 15
	}

	const string cnClass = "WebServiceProfile";
	
	private string name = "";
	/// <summary>
	/// These fields start as null, unlike the many string settings below that start as
	/// String.Empty, so readers of Url, Guid or the keys must allow for null on a fresh profile.
	/// </summary>
	private string guid;
	private string url;
	private string drUrl;
	private string commKey;
	private string adminKey;
	private string dataKey;
	private string engine;
	private string productsFile = String.Empty;
	private string affiliatesFile = String.Empty;
	private string queriesFile = String.Empty;
	private string vendorId = String.Empty;
	private SqlSettings sqlSettings = new SqlSettings();
	private WebServiceCredentials wsCredentials;
	private string portalLicenseKey = String.Empty;
	private string portalLicenseKeys = String.Empty;
	private string profileAssignmentUserGroups = string.Empty;
	private bool usePrimarySite = true;
	private string dbServer = "localhost";
	private string dbName = "QlmLicenseWebServices";
	private string dbUser = "QlmLicenseWebServices";
	private string dbPwd = String.Empty;
	/// <summary>
	/// Kept as an int, not the enum, so LoggingLevel accepts any integer; the default is Warning,
	/// 3.
	/// </summary>
	private int loggingLevel = (int)ELoggingLevel.Warning ;
	private bool enabled = true;
	private string emailTemplatesFolder = String.Empty;
	private int licenseKeyFormatGroupSize = 5;
	private int licenseKeyFormatMaxGroupSize = 5;
	private int deleteLogsAfterXDays = 30;
	private string recaptchaSiteKey = String.Empty;
	private string recaptchaSecretKey = String.Empty;
	private string customerPortalAPIUrl = String.Empty;
	private string customerPortalAppUrl = String.Empty;
	private string customerSiteUrl = String.Empty;
	private string googleClientID = String.Empty;
	private string facebookAppID = String.Empty;
	private string azureClientID = String.Empty;
	private string qlmVersion = "trial-1.0";

	public WebServiceProfile()
	{
		// Creating the credentials here means WSCredentials is not null on a profile built with
		// the default constructor.
		this.wsCredentials = new WebServiceCredentials();
	}

	// Copy constructor.
	public WebServiceProfile(WebServiceProfile source)
	{
		this.name = source.name;
		this.url = source.url;
		this.drUrl = source.drUrl;
		this.guid = source.guid;
		this.commKey = source.commKey;
		this.adminKey = source.adminKey;
		this.dataKey = source.dataKey;
		this.engine = source.engine;
		this.productsFile = source.productsFile;
		this.affiliatesFile = source.affiliatesFile;
		this.queriesFile = source.queriesFile;
		this.vendorId = source.vendorId;
		this.sqlSettings = source.sqlSettings;
		this.portalLicenseKey = source.portalLicenseKey;
		this.portalLicenseKeys = source.portalLicenseKeys;
		// Builds a separate WebServiceCredentials from the source's rather than sharing the
		// reference, so the copy has its own credentials object.
		this.wsCredentials = new WebServiceCredentials(source.wsCredentials);
		this.usePrimarySite = source.usePrimarySite;
		this.dbServer = source.dbServer;
		this.dbName = source.dbName;
		this.dbUser = source.dbUser;
		this.dbPwd = source.dbPwd;
		this.enabled = source.enabled;
		this.emailTemplatesFolder = source.emailTemplatesFolder;
		this.deleteLogsAfterXDays = source.deleteLogsAfterXDays;
		this.customerPortalAPIUrl = source.customerPortalAPIUrl;
		this.customerPortalAppUrl = source.customerPortalAppUrl;
		this.customerSiteUrl = source.customerSiteUrl;
		this.recaptchaSiteKey = source.recaptchaSiteKey;
		this.recaptchaSecretKey = source.recaptchaSecretKey;
		this.googleClientID = source.googleClientID;
		this.facebookAppID = source.facebookAppID;
		this.azureClientID = source.azureClientID;
		this.qlmVersion = source.qlmVersion;
	}

	public int CompareTo(Object other)
	{
		// Converts both this profile and the other object with ValueConverter.ToText and orders
		// them with Comparer.Default on the results.
		return Comparer.Default.Compare(ValueConverter.ToText(this), ValueConverter.ToText(other));
	}

	public override string ToString()
	{
		return name;
	}

	public string Name
	{
		get { return this.name; }
		set { this.name = value; }
	}

	public string Url
	{
		get { return this.url; }
		set { this.url = value; }
	}

	public string DisasterRecoveryUrl
	{
		get { return this.drUrl; }
		set { this.drUrl = value; }
	}

	/// <summary>
	/// Read-only and computed on every read: true in UsePrimarySite returns Url, false returns
	/// DisasterRecoveryUrl, with no fallback if the chosen one is null or empty.
	/// </summary>
	public string ActiveUrl {
		get {
			if (this.usePrimarySite == true)
				return this.Url;
			else
				return this.DisasterRecoveryUrl;
		}
	}

	public string CommunicationEncryptionKey
	{
		get { return this.commKey; }
		set { this.commKey = value; }
	}

	public string AdminEncryptionKey
	{
		get { return this.adminKey; }
		set { this.adminKey = value; }
	}

	public string DataEncryptionKey
	{
		get { return this.dataKey; }
		set { this.dataKey = value; }
	}

	public string DbEngine
	{
		get { return this.engine; }
		set { this.engine = value; }
	}

	public string ProductsFile
	{
		get { return this.productsFile; }
		set { this.productsFile = value; }
	}

	public string AffiliatesFile
	{
		get { return this.affiliatesFile; }
		set { this.affiliatesFile = value; }
	}

	public string QueriesFile
	{
		get { return this.queriesFile; }
		set { this.queriesFile = value; }
	}

	public string VendorID
	{
		get { return this.vendorId; }
		set { this.vendorId = value; }
	}

	public SqlSettings SQLSettings
	{
		get { return this.sqlSettings; }
		set { this.sqlSettings = value; }
	}

	public WebServiceCredentials WSCredentials
	{
		get { return this.wsCredentials; }
		set { this.wsCredentials = value; }
	}

	public string PortalLicenseKey {
		get { return this.portalLicenseKey; }
		set { this.portalLicenseKey = value; }
	}

	public string PortalLicenseKeys {
		get { return this.portalLicenseKeys; }
		set { this.portalLicenseKeys = value; }
	}

	public bool UsePrimarySite {
		get { return this.usePrimarySite; }
		set { this.usePrimarySite = value; }
	}

	public string DbServer {
		get { return this.dbServer; }
		set { this.dbServer = value; }
	}

	public string DbName {
		get { return this.dbName; }
		set { this.dbName = value; }
	}

	public string DbUser {
		get { return this.dbUser; }
		set { this.dbUser = value; }
	}

	public string DbPassword {
		get { return this.dbPwd; }
		set { this.dbPwd = value; }
	}

	public int LoggingLevel {
		get { return this.loggingLevel; }
		set { this.loggingLevel = value; }
	}

	public bool Enabled {
		get { return this.enabled; }
		set { this.enabled = value; }
	}

	public int LicenseKeyFormatGroupSize {
		get { return this.licenseKeyFormatGroupSize; }
		set { this.licenseKeyFormatGroupSize = value; }
	}

	public int LicenseKeyFormatMaxGroupSize {
		get { return this.licenseKeyFormatMaxGroupSize; }
		set { this.licenseKeyFormatMaxGroupSize = value; }
	}

	public int DeleteLogsAfterXDays {
		get { return this.deleteLogsAfterXDays; }
		set { this.deleteLogsAfterXDays = value; }
	}

	public string EmailTemplatesFolder
	{
		get { return this.emailTemplatesFolder;	}
		set { this.emailTemplatesFolder = value; }
	}

	public string RecaptchaSiteKey {
		get { return this.recaptchaSiteKey; }
		set { this.recaptchaSiteKey = value; }
	}

	public string RecaptchaSecretKey {
		get { return this.recaptchaSecretKey; }
		set { this.recaptchaSecretKey = value; }
	}

	public string Guid {
		get { return this.guid; }
		set { this.guid = value; }
	}

	public string CustomerPortalAPIUrl {
		get { return this.customerPortalAPIUrl; }
		set { this.customerPortalAPIUrl = value; }
	}

	public string CustomerPortalAppUrl {
		get { return this.customerPortalAppUrl; }
		set { this.customerPortalAppUrl = value; }
	}

	public string CustomerSiteUrl {
		get { return this.customerSiteUrl; }
		set { this.customerSiteUrl = value; }
	}

	public string GoogleClientID {
		get { return this.googleClientID; }
		set { this.googleClientID = value; }
	}

	public string FacebookAppID {
		get { return this.facebookAppID; }
		set { this.facebookAppID = value; }
	}

	public string AzureClientID {
		get { return this.azureClientID; }
		set { this.azureClientID = value; }
	}

	public string QlmVersion {
		get { return this.qlmVersion; }
		set { this.qlmVersion = value; }
	}

}

public class IsQuery : IComparable
{
	const string cnClass = "IsQuery";
	
	private string name = "";
	private string sql = "";
	private string table = "";
	private string tooltip = "";
	private string image = "";
	private bool favorite = false;
	private bool separator = false;
	private string visibleToUserGroups;
	private string localizedCaptions;
	private bool selected;
	private string distinctField;
	private string uniqueIdField;

	public IsQuery(string name, string table, string sql, string tooltip, 
		bool favorite, bool separator, string image,
		string visibleToUserGroups, string localizedCaptions)
	{
		this.name = name;
		this.sql = sql;
		this.table = table;
		this.tooltip = tooltip;
		this.favorite = favorite;
		this.separator = separator;
		this.image = image;
		this.visibleToUserGroups = visibleToUserGroups;
		this.localizedCaptions = localizedCaptions;
	}

	/// <summary>
	/// Appends the operator and clause with single spaces and no check of the existing text:
	/// "SELECT * FROM T", "WHERE", "A=1" gives "SELECT * FROM T WHERE A=1", and an empty Sql gives
	/// " WHERE A=1".
	/// </summary>
	public void AddQuery(string sqlOperator, string query)
	{
		// The query to be added or modified.
		this.sql = this.sql + " " + sqlOperator + " " + query;
	}

	/// <summary>
	/// Returns true when any of the given names occurs, ignoring case, in the part of Sql from its
	/// first "FROM" onward. Fields named only in the SELECT list are missed, and matching is by
	/// substring, so "ID" also matches "USERID". With "SELECT Email FROM L WHERE Email='x'" and
	/// ["email"], the part kept is "FROM L WHERE EMAIL='X'", which contains "EMAIL", so the result
	/// is true.
	/// </summary>
	public bool ContainsField(string[] fields)
	{
		try
		{
			string sql = this.sql.ToUpper();
			// With no "FROM" in the text, the whole statement is searched.
			int fromLocation = sql.IndexOf("FROM");
			if (fromLocation >= 0)
				sql = sql.Substring(fromLocation);
			foreach (string field in fields)
			{
				if (sql.IndexOf(field.ToUpper()) >= 0)
					return true;
			}
		}
		catch (Exception ex)
		{
			// Any exception, such as a null Sql or a null entry in fields, is logged at warning
			// level and the method falls through to return false.
			IsUtils.IsApp.WriteException(ex, LogLevels.logWARNING, MethodBase.GetCurrentMethod().Name);
		}
		// Also reached when fields is empty.
		return false;
	}
	
	public override string ToString()
	{
		return Name;
	}

	public string Name
	{
		get { return this.name; }
		set { this.name = value; }
	}

	public string Table
	{
		get {
			// The getter stores this default back into the field, so reading Table on a query with
			// a null or empty table changes its state.
			if (String.IsNullOrEmpty(this.table)) this.table = "QlmLicenseWebServices";
			return this.table;
		}
		set { this.table = value; }
	}
	
	public string Sql
	{
		get { return this.sql; }
		set { this.sql = value; }
	}
	
	public string Tooltip
	{
		get { return this.tooltip; }
		set { this.tooltip = value; }
	}
	
	public string Image
	{
		get { return this.image; }
		set { this.image = value; }
	}
	
	public bool Favorite
	{
		get { return this.favorite; }
		set { this.favorite = value; }
	}
	
	public bool Separator
	{
		get { return this.separator; }
		set { this.separator = value; }
	}
	
	public string VisibleToUserGroups
	{
		get { return this.visibleToUserGroups; }
		set { this.visibleToUserGroups = value; }
	}
	
	public string LocalizedCaptions
	{
		get { return this.localizedCaptions; }
		set { this.localizedCaptions = value; }
	}
	
	public bool Selected
	{
		get { return this.selected; }
		set { this.selected = value; }
	}
	
	public string DistinctField
	{
		get { return this.distinctField; }
		set { this.distinctField = value; }
	}
	
	public string UniqueIDField
	{
		get { return this.uniqueIdField; }
		set { this.uniqueIdField = value; }
	}

	/// <summary>
	/// Casts with "as", so an argument that is not an IsQuery reaches CompareQuery as null.
	/// </summary>
	public int CompareTo(Object x)
		{ return IsQuery.CompareQuery(this, x as IsQuery); }
		
	private static int CompareQuery(IsQuery profile1, IsQuery profile2)
	{
		// Orders by Name with String.Compare, which is culture-sensitive and ranks a null name
		// before any string.
		return String.Compare(profile1.Name, profile2.Name);
	}
}

}
