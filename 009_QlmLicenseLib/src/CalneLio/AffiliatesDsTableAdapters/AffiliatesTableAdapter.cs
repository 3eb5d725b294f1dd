/*
 * Sets up the OleDb data adapter that moves rows between the database table Affiliates and the
 * typed DataSet table of the same name. The method here builds four pieces in turn: a table
 * mapping for reads, then parameterized DELETE, INSERT and UPDATE commands that DataAdapter.Update
 * runs for deleted, added and modified rows. All three write commands use the class's Connection
 * and positional "?" placeholders, so each command's parameter list must stay in the same order as
 * the placeholders in its SQL text. DELETE and UPDATE also compare the row's original values, so a
 * row changed by someone else since it was read is left alone.
 */
namespace CalneLio.AffiliatesDsTableAdapters {

	public partial class AffiliatesTableAdapter {

	/// <summary>
	/// Replaces dataAdapter with a fresh OleDbDataAdapter and gives it a table mapping plus delete,
	/// insert and update commands, in that order. Any earlier adapter object held in the field is
	/// dropped rather than changed, so commands or mappings added to it are lost after a call. The
	/// three commands pick up this.Connection at the moment this runs. The debugger attribute makes
	/// the debugger step over this body by default, so breakpoints set inside it may not be hit
	/// unless that behaviour is turned off.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	private void ConfigureAdapter() {
		// A new adapter starts with no commands and no mappings. Every command and mapping that
		// follows is attached to this object, so this assignment has to come first.
		this.dataAdapter = new global::System.Data.OleDb.OleDbDataAdapter();
		// A DataTableMapping tells the adapter how to rename a source result set and its columns
		// when filling a DataSet. Here it is built fully before being attached to the adapter.
		global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
		// "Table" is the name a DataAdapter gives the first result set when Fill is called without
		// a source table name. Matching it here makes a plain Fill land in the Affiliates table
		// instead of a new table called "Table".
		tableMapping.SourceTable = "Table";
		// Rows from the source result set are loaded into the DataSet table named "Affiliates".
		// This name has to match the typed table's name, or Fill would create or fill a different
		// table.
		tableMapping.DataSetTable = "Affiliates";
		// Each column mapping pairs a source column name with a DataSet column name. Here both
		// names are always the same, so the mappings rename nothing, but they fix which source
		// columns are expected in the Affiliates table.
		tableMapping.ColumnMappings.Add("AffiliateID", "AffiliateID");
		tableMapping.ColumnMappings.Add("AffiliateName", "AffiliateName");
		// Products, Searches and EmailTemplates are later bound as LongVarWChar (long text). They
		// are mapped here like any other column, but they never appear in the WHERE clauses of the
		// delete and update commands.
		tableMapping.ColumnMappings.Add("Products", "Products");
		tableMapping.ColumnMappings.Add("CanCreateKeys", "CanCreateKeys");
		tableMapping.ColumnMappings.Add("CanActivateKeys", "CanActivateKeys");
		tableMapping.ColumnMappings.Add("CanReleaseKeys", "CanReleaseKeys");
		tableMapping.ColumnMappings.Add("CanDeleteKeys", "CanDeleteKeys");
		tableMapping.ColumnMappings.Add("CanRenewSubscription", "CanRenewSubscription");
		tableMapping.ColumnMappings.Add("CanCreateCustomers", "CanCreateCustomers");
		tableMapping.ColumnMappings.Add("CanDeleteCustomers", "CanDeleteCustomers");
		tableMapping.ColumnMappings.Add("CanExportKeys", "CanExportKeys");
		tableMapping.ColumnMappings.Add("CanSetExpiryDuration", "CanSetExpiryDuration");
		tableMapping.ColumnMappings.Add("CanSetExpiryDate", "CanSetExpiryDate");
		tableMapping.ColumnMappings.Add("CanSetMaintenancePlan", "CanSetMaintenancePlan");
		tableMapping.ColumnMappings.Add("CanSetGenericLicense", "CanSetGenericLicense");
		tableMapping.ColumnMappings.Add("CanRevokeKeys", "CanRevokeKeys");
		tableMapping.ColumnMappings.Add("CanSeeAllData", "CanSeeAllData");
		tableMapping.ColumnMappings.Add("CanEditLicense", "CanEditLicense");
		tableMapping.ColumnMappings.Add("MaintenancePlanEnabledByDefault", "MaintenancePlanEnabledByDefault");
		tableMapping.ColumnMappings.Add("CanSendMail", "CanSendMail");
		// Searches and EmailTemplates are long text columns. Like Products, they are written by
		// INSERT and UPDATE but never compared when matching a row for change or removal.
		tableMapping.ColumnMappings.Add("Searches", "Searches");
		tableMapping.ColumnMappings.Add("EmailTemplates", "EmailTemplates");
		// The mapping order here (CanSetFloatingSeats before CanSetFeatures) differs from the
		// order in the SQL statements. That is harmless for mappings, which match by name, but
		// parameter lists below must follow the SQL order instead.
		tableMapping.ColumnMappings.Add("CanSetFloatingSeats", "CanSetFloatingSeats");
		tableMapping.ColumnMappings.Add("CanSetFeatures", "CanSetFeatures");
		tableMapping.ColumnMappings.Add("CanSetProductProperties", "CanSetProductProperties");
		// MaxExpiryDate is the only date column in the mapping. It is bound as Date in INSERT and
		// UPDATE and as DBTimeStamp when its original value is compared.
		tableMapping.ColumnMappings.Add("MaxExpiryDate", "MaxExpiryDate");
		// CustomerID is the only integer column in the mapping besides the two counters below. Its
		// original value takes part in the concurrency checks like the boolean flags.
		tableMapping.ColumnMappings.Add("CustomerID", "CustomerID");
		// MaxSubscriptionKeys and NumSubscriptionKeysIssued are mapped for reading, so Fill loads
		// them. None of the insert, update or delete commands built here names these two columns,
		// so changes to them in the DataSet are not written back by this adapter.
		tableMapping.ColumnMappings.Add("MaxSubscriptionKeys", "MaxSubscriptionKeys");
		tableMapping.ColumnMappings.Add("NumSubscriptionKeysIssued", "NumSubscriptionKeysIssued");
		tableMapping.ColumnMappings.Add("CanViewAnalytics", "CanViewAnalytics");
		tableMapping.ColumnMappings.Add("CanSeeAllOrganizations", "CanSeeAllOrganizations");
		tableMapping.ColumnMappings.Add("CanLoginToMobileApp", "CanLoginToMobileApp");
		tableMapping.ColumnMappings.Add("CanAccessLicenseServerEncryptionKeys", "CanAccessLicenseServerEncryptionKeys");
		// Attaching the finished mapping makes it active for every Fill and Update on this adapter
		// that uses the "Table" source name.
		this.dataAdapter.TableMappings.Add(tableMapping);
		// The delete command runs once for each DataRow whose state is Deleted when
		// DataAdapter.Update is called. A deleted row has no current values, which is why every
		// parameter of this command reads the Original version.
		this.dataAdapter.DeleteCommand = new global::System.Data.OleDb.OleDbCommand();
		// Binds the command to whatever object this.Connection returns right now. If no connection
		// is open, the adapter opens and closes this one around Update.
		this.dataAdapter.DeleteCommand.Connection = this.Connection;
		// The row to delete is matched on the original AffiliateID and on 27 other original column
		// values (all but Products, Searches and EmailTemplates). Each nullable column uses the
		// pattern "(? = 1 AND col IS NULL) OR (col = ?)", because "col = NULL" is never true in
		// SQL. For example, if CustomerID was read as NULL, its flag is 1 and the first branch
		// matches a still-NULL column. If it was read as 7, the flag is 0 and only CustomerID = 7
		// matches. If no row matches, the adapter treats the delete as a concurrency conflict.
		this.dataAdapter.DeleteCommand.CommandText = "DELETE FROM [Affiliates] WHERE (([AffiliateID] = ?) AND ((? = 1 AND [AffiliateNa" +
			"me] IS NULL) OR ([AffiliateName] = ?)) AND ((? = 1 AND [CanCreateKeys] IS NULL)" +
			" OR ([CanCreateKeys] = ?)) AND ((? = 1 AND [CanActivateKeys] IS NULL) OR ([CanA" +
			"ctivateKeys] = ?)) AND ((? = 1 AND [CanReleaseKeys] IS NULL) OR ([CanReleaseKey" +
			"s] = ?)) AND ((? = 1 AND [CanDeleteKeys] IS NULL) OR ([CanDeleteKeys] = ?)) AND" +
			" ((? = 1 AND [CanRenewSubscription] IS NULL) OR ([CanRenewSubscription] = ?)) A" +
			"ND ((? = 1 AND [CanCreateCustomers] IS NULL) OR ([CanCreateCustomers] = ?)) AND " +
			"((? = 1 AND [CanDeleteCustomers] IS NULL) OR ([CanDeleteCustomers] = ?)) AND ((?" +
			" = 1 AND [CanExportKeys] IS NULL) OR ([CanExportKeys] = ?)) AND ((? = 1 AND [Ca" +
			"nSetExpiryDuration] IS NULL) OR ([CanSetExpiryDuration] = ?)) AND ((? = 1 AND [" +
			"CanSetExpiryDate] IS NULL) OR ([CanSetExpiryDate] = ?)) AND ((? = 1 AND [CanSet" +
			"MaintenancePlan] IS NULL) OR ([CanSetMaintenancePlan] = ?)) AND ((? = 1 AND [Can" +
			"SetGenericLicense] IS NULL) OR ([CanSetGenericLicense] = ?)) AND ((? = 1 AND [Ca" +
			"nRevokeKeys] IS NULL) OR ([CanRevokeKeys] = ?)) AND ((? = 1 AND [CanSeeAllData]" +
			" IS NULL) OR ([CanSeeAllData] = ?)) AND ((? = 1 AND [CanEditLicense] IS NULL) OR" +
			" ([CanEditLicense] = ?)) AND ((? = 1 AND [MaintenancePlanEnabledByDefault] IS N" +
			"ULL) OR ([MaintenancePlanEnabledByDefault] = ?)) AND ((? = 1 AND [CanSendMail] " +
			"IS NULL) OR ([CanSendMail] = ?)) AND ((? = 1 AND [CanSetFeatures] IS NULL) OR ([" +
			"CanSetFeatures] = ?)) AND ((? = 1 AND [CanSetProductProperties] IS NULL) OR ([Ca" +
			"nSetProductProperties] = ?)) AND ((? = 1 AND [CanSetFloatingSeats] IS NULL) OR ([" +
			"CanSetFloatingSeats] = ?)) AND ((? = 1 AND [MaxExpiryDate] IS NULL) OR ([MaxExpi" +
			"ryDate] = ?)) AND ((? = 1 AND [CustomerID] IS NULL) OR ([CustomerID] = ?)) AND (" +
			"(? = 1 AND [CanViewAnalytics] IS NULL) OR ([CanViewAnalytics] = ?)) AND ((? = 1 A" +
			"ND [CanSeeAllOrganizations] IS NULL) OR ([CanSeeAllOrganizations] = ?)) AND ((? " +
			"= 1 AND [CanLoginToMobileApp] IS NULL) OR ([CanLoginToMobileApp] = ?)) AND ((? = " +
			"1 AND [CanAccessLicenseServerEncryptionKeys] IS NULL) OR ([CanAccessLicenseServe" +
			"rEncryptionKeys] = ?)))";
		// Text means CommandText is sent as a SQL statement, not as a stored procedure or table
		// name.
		this.dataAdapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
		// OleDb binds "?" placeholders by position, not by name, so this parameter fills the first
		// "?" (the AffiliateID test) because it is added first. The name "Original_AffiliateID" is
		// only a label. DataRowVersion.Original takes the key as it was read, so a row whose key
		// was edited before deletion is still found by its old key.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AffiliateID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", global::System.Data.DataRowVersion.Original, false, null));
		// The sourceColumnNullMapping argument is true, so the adapter does not send the column's
		// value here. It sends 1 when the original AffiliateName is DBNull and 0 otherwise. This
		// feeds the "? = 1" half of the AffiliateName test and is the second placeholder, ahead of
		// the value itself.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_AffiliateName", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateName", global::System.Data.DataRowVersion.Original, true, null));
		// Third placeholder: the original AffiliateName value for the "[AffiliateName] = ?"
		// branch. When the original is null, this branch yields unknown and the flag parameter
		// above decides the match.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AffiliateName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateName", global::System.Data.DataRowVersion.Original, false, null));
		// From here each checked column adds a pair in the order its test appears in the SQL: the
		// null flag first, then the original value. Swapping any pair or moving a column would
		// shift every later placeholder by position.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanCreateKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateKeys", global::System.Data.DataRowVersion.Original, true, null));
		// Boolean columns are compared by their original true or false value. A flag whose
		// original value is null still matches through the IS NULL branch controlled by the
		// previous parameter.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanCreateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanActivateKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanActivateKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanActivateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanActivateKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanReleaseKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanReleaseKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanReleaseKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanReleaseKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanDeleteKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanDeleteKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanRenewSubscription", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRenewSubscription", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanRenewSubscription", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRenewSubscription", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanCreateCustomers", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateCustomers", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanCreateCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateCustomers", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanDeleteCustomers", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteCustomers", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanDeleteCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteCustomers", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanExportKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanExportKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanExportKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanExportKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetExpiryDuration", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDuration", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetExpiryDuration", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDuration", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetExpiryDate", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDate", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetExpiryDate", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetMaintenancePlan", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetMaintenancePlan", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetMaintenancePlan", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetMaintenancePlan", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetGenericLicense", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetGenericLicense", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetGenericLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetGenericLicense", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanRevokeKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRevokeKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanRevokeKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRevokeKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSeeAllData", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllData", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSeeAllData", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllData", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanEditLicense", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanEditLicense", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanEditLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanEditLicense", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_MaintenancePlanEnabledByDefault", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanEnabledByDefault", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_MaintenancePlanEnabledByDefault", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanEnabledByDefault", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSendMail", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSendMail", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSendMail", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSendMail", global::System.Data.DataRowVersion.Original, false, null));
		// CanSetFeatures, CanSetProductProperties and CanSetFloatingSeats are added in this order
		// because that is their order in the DELETE text, not their order in the table mapping.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetFeatures", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFeatures", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetFeatures", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFeatures", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetProductProperties", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetProductProperties", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetProductProperties", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetProductProperties", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetFloatingSeats", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFloatingSeats", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetFloatingSeats", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFloatingSeats", global::System.Data.DataRowVersion.Original, false, null));
		// The null flag is always an Integer, whatever the column's own type. Here it tells the
		// WHERE clause whether MaxExpiryDate was originally null.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_MaxExpiryDate", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxExpiryDate", global::System.Data.DataRowVersion.Original, true, null));
		// The original date is bound as DBTimeStamp for this comparison, while INSERT and UPDATE
		// bind new values as Date. The equality test therefore depends on how the provider
		// converts the stored date against this timestamp.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_MaxExpiryDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
		// For CustomerID, both the flag and the value parameter are Integer. They still differ in
		// meaning: this one carries 1 or 0 for "was null", and the next carries the actual
		// original id.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CustomerID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerID", global::System.Data.DataRowVersion.Original, true, null));
		// With an original CustomerID of 42, the flag above is 0 and this parameter is 42, so the
		// clause reduces to "[CustomerID] = 42".
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CustomerID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerID", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanViewAnalytics", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanViewAnalytics", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanViewAnalytics", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanViewAnalytics", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSeeAllOrganizations", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllOrganizations", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSeeAllOrganizations", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllOrganizations", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanLoginToMobileApp", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanLoginToMobileApp", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanLoginToMobileApp", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanLoginToMobileApp", global::System.Data.DataRowVersion.Original, false, null));
		// The last pair closes the WHERE clause. In total the command has 1 key parameter plus 27
		// pairs, that is 55 parameters, one for each "?" in the delete text.
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanAccessLicenseServerEncryptionKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanAccessLicenseServerEncryptionKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.DeleteCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanAccessLicenseServerEncryptionKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanAccessLicenseServerEncryptionKeys", global::System.Data.DataRowVersion.Original, false, null));
		// The insert command runs for each DataRow whose state is Added. Unlike delete and update,
		// it needs no original values, only the row's current ones.
		this.dataAdapter.InsertCommand = new global::System.Data.OleDb.OleDbCommand();
		// Uses the same connection as the delete command, so all three write commands go to the
		// same database.
		this.dataAdapter.InsertCommand.Connection = this.Connection;
		// Lists 31 target columns and 31 placeholders, filled in the same order by the 31
		// parameters that follow. The placeholder count and parameter count must stay equal. One
		// more or one fewer would make the provider report a missing or unused value.
		this.dataAdapter.InsertCommand.CommandText = @"INSERT INTO [Affiliates] ([AffiliateID], [AffiliateName], [Products], [CanCreateKeys], [CanActivateKeys], [CanReleaseKeys], [CanDeleteKeys], [CanRenewSubscription], [CanCreateCustomers], [CanDeleteCustomers], [CanExportKeys], [CanSetExpiryDuration], [CanSetExpiryDate], [CanSetMaintenancePlan], [CanSetGenericLicense], [CanRevokeKeys], [CanSeeAllData], [CanEditLicense], [MaintenancePlanEnabledByDefault], [CanSendMail], [Searches], [EmailTemplates], [CanSetFeatures], [CanSetProductProperties], [CanSetFloatingSeats], [MaxExpiryDate], [CustomerID], [CanViewAnalytics], [CanSeeAllOrganizations], [CanLoginToMobileApp], [CanAccessLicenseServerEncryptionKeys]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
		// Sent as plain SQL text, the same as the delete command.
		this.dataAdapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
		// DataRowVersion.Current takes the value as it stands in the new row. AffiliateID is
		// inserted as a string (VarWChar), so the caller must set it. Nothing here generates a
		// key.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AffiliateID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", global::System.Data.DataRowVersion.Current, false, null));
		// Size 0 on a variable-length type lets the provider take the size from the actual value,
		// so names of any length are sent without truncation at this layer.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AffiliateName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateName", global::System.Data.DataRowVersion.Current, false, null));
		// Products is bound as LongVarWChar, a long text type, so large values are not limited by
		// the size used for AffiliateName.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Products", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Products", global::System.Data.DataRowVersion.Current, false, null));
		// Each permission flag is sent as a Boolean from the row's current value. A DBNull in the
		// row is sent as a database NULL.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanCreateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanActivateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanActivateKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanReleaseKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanReleaseKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanDeleteKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanRenewSubscription", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRenewSubscription", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanCreateCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateCustomers", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanDeleteCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteCustomers", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanExportKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanExportKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetExpiryDuration", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDuration", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetExpiryDate", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetMaintenancePlan", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetMaintenancePlan", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetGenericLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetGenericLicense", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanRevokeKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRevokeKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSeeAllData", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllData", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanEditLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanEditLicense", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaintenancePlanEnabledByDefault", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanEnabledByDefault", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSendMail", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSendMail", global::System.Data.DataRowVersion.Current, false, null));
		// Searches and EmailTemplates sit between CanSendMail and CanSetFeatures here because that
		// is their position in the INSERT column list. Their order must match that list, not the
		// mapping.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Searches", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Searches", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EmailTemplates", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EmailTemplates", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetFeatures", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFeatures", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetProductProperties", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetProductProperties", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetFloatingSeats", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFloatingSeats", global::System.Data.DataRowVersion.Current, false, null));
		// New expiry dates are bound with OleDbType.Date, while original dates in the concurrency
		// checks use DBTimeStamp.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaxExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
		// CustomerID is sent as an Integer. A row with no customer holds DBNull, which is sent as
		// NULL.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerID", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanViewAnalytics", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanViewAnalytics", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSeeAllOrganizations", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllOrganizations", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanLoginToMobileApp", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanLoginToMobileApp", global::System.Data.DataRowVersion.Current, false, null));
		// The last insert parameter matches the 31st column, CanAccessLicenseServerEncryptionKeys.
		// The two counter columns that were mapped for reading are not inserted.
		this.dataAdapter.InsertCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanAccessLicenseServerEncryptionKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanAccessLicenseServerEncryptionKeys", global::System.Data.DataRowVersion.Current, false, null));
		// The update command runs for each DataRow whose state is Modified. It combines the
		// insert's current values, for SET, with the delete's original-value tests, for WHERE.
		this.dataAdapter.UpdateCommand = new global::System.Data.OleDb.OleDbCommand();
		// Shares the connection with the other two commands, so one Update call writes deletes,
		// inserts and updates through the same connection.
		this.dataAdapter.UpdateCommand.Connection = this.Connection;
		// The SET part assigns all 31 columns, including AffiliateID, so the key can be changed.
		// The WHERE part finds the row by its original AffiliateID plus the same 27 null-aware
		// tests as the delete command. The text therefore has 31 + 55 = 86 placeholders. If
		// another writer changed any checked column after the row was read, no row matches and the
		// update is reported as a concurrency conflict. Changes made elsewhere to Products,
		// Searches or EmailTemplates alone do not block it.
		this.dataAdapter.UpdateCommand.CommandText = "UPDATE [Affiliates] SET [AffiliateID] = ?, [AffiliateName] = ?, [Products] = ?, " +
			"[CanCreateKeys] = ?, [CanActivateKeys] = ?, [CanReleaseKeys] = ?, [CanDeleteKeys" +
			"] = ?, [CanRenewSubscription] = ?, [CanCreateCustomers] = ?, [CanDeleteCustomers" +
			"] = ?, [CanExportKeys] = ?, [CanSetExpiryDuration] = ?, [CanSetExpiryDate] = ?, " +
			"[CanSetMaintenancePlan] = ?, [CanSetGenericLicense] = ?, [CanRevokeKeys] = ?, [C" +
			"anSeeAllData] = ?, [CanEditLicense] = ?, [MaintenancePlanEnabledByDefault] = ?, " +
			"[CanSendMail] = ?, [Searches] = ?, [EmailTemplates] = ?, [CanSetFeatures] = ?, [C" +
			"anSetProductProperties] = ?, [CanSetFloatingSeats] = ?, [MaxExpiryDate] = ?, [Cus" +
			"tomerID] = ?, [CanViewAnalytics] = ?, [CanSeeAllOrganizations] = ?, [CanLoginToMo" +
			"bileApp] = ?, [CanAccessLicenseServerEncryptionKeys] = ? WHERE (([AffiliateID] =" +
			" ?) AND ((? = 1 AND [AffiliateName] IS NULL) OR ([AffiliateName] = ?)) AND ((? = " +
			"1 AND [CanCreateKeys] IS NULL) OR ([CanCreateKeys] = ?)) AND ((? = 1 AND [CanActi" +
			"vateKeys] IS NULL) OR ([CanActivateKeys] = ?)) AND ((? = 1 AND [CanReleaseKeys] I" +
			"S NULL) OR ([CanReleaseKeys] = ?)) AND ((? = 1 AND [CanDeleteKeys] IS NULL) OR ([" +
			"CanDeleteKeys] = ?)) AND ((? = 1 AND [CanRenewSubscription] IS NULL) OR ([CanRene" +
			"wSubscription] = ?)) AND ((? = 1 AND [CanCreateCustomers] IS NULL) OR ([CanCreate" +
			"Customers] = ?)) AND ((? = 1 AND [CanDeleteCustomers] IS NULL) OR ([CanDeleteCust" +
			"omers] = ?)) AND ((? = 1 AND [CanExportKeys] IS NULL) OR ([CanExportKeys] = ?)) A" +
			"ND ((? = 1 AND [CanSetExpiryDuration] IS NULL) OR ([CanSetExpiryDuration] = ?)) A" +
			"ND ((? = 1 AND [CanSetExpiryDate] IS NULL) OR ([CanSetExpiryDate] = ?)) AND ((? = " +
			"1 AND [CanSetMaintenancePlan] IS NULL) OR ([CanSetMaintenancePlan] = ?)) AND ((? =" +
			" 1 AND [CanSetGenericLicense] IS NULL) OR ([CanSetGenericLicense] = ?)) AND ((? = " +
			"1 AND [CanRevokeKeys] IS NULL) OR ([CanRevokeKeys] = ?)) AND ((? = 1 AND [CanSeeA" +
			"llData] IS NULL) OR ([CanSeeAllData] = ?)) AND ((? = 1 AND [CanEditLicense] IS NU" +
			"LL) OR ([CanEditLicense] = ?)) AND ((? = 1 AND [MaintenancePlanEnabledByDefault] " +
			"IS NULL) OR ([MaintenancePlanEnabledByDefault] = ?)) AND ((? = 1 AND [CanSendMail" +
			"] IS NULL) OR ([CanSendMail] = ?)) AND ((? = 1 AND [CanSetFeatures] IS NULL) OR (" +
			"[CanSetFeatures] = ?)) AND ((? = 1 AND [CanSetProductProperties] IS NULL) OR ([Ca" +
			"nSetProductProperties] = ?)) AND ((? = 1 AND [CanSetFloatingSeats] IS NULL) OR ([" +
			"CanSetFloatingSeats] = ?)) AND ((? = 1 AND [MaxExpiryDate] IS NULL) OR ([MaxExpir" +
			"yDate] = ?)) AND ((? = 1 AND [CustomerID] IS NULL) OR ([CustomerID] = ?)) AND ((?" +
			" = 1 AND [CanViewAnalytics] IS NULL) OR ([CanViewAnalytics] = ?)) AND ((? = 1 AND" +
			" [CanSeeAllOrganizations] IS NULL) OR ([CanSeeAllOrganizations] = ?)) AND ((? = 1" +
			" AND [CanLoginToMobileApp] IS NULL) OR ([CanLoginToMobileApp] = ?)) AND ((? = 1 A" +
			"ND [CanAccessLicenseServerEncryptionKeys] IS NULL) OR ([CanAccessLicenseServerEnc" +
			"ryptionKeys] = ?)))";
		// Sent as plain SQL text, like the other two commands.
		this.dataAdapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
		// The first 31 parameters fill the SET list in order, using Current values. Their order
		// repeats the insert parameter order because the SET list names the columns in the same
		// sequence.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AffiliateID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("AffiliateName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateName", global::System.Data.DataRowVersion.Current, false, null));
		// Products is written with LongVarWChar in SET, but it has no parameter in the WHERE
		// section because it is not compared.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Products", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Products", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanCreateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanActivateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanActivateKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanReleaseKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanReleaseKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanDeleteKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanRenewSubscription", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRenewSubscription", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanCreateCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateCustomers", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanDeleteCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteCustomers", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanExportKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanExportKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetExpiryDuration", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDuration", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetExpiryDate", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetMaintenancePlan", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetMaintenancePlan", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetGenericLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetGenericLicense", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanRevokeKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRevokeKeys", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSeeAllData", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllData", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanEditLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanEditLicense", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaintenancePlanEnabledByDefault", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanEnabledByDefault", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSendMail", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSendMail", global::System.Data.DataRowVersion.Current, false, null));
		// Searches and EmailTemplates are set from current values. A concurrent change to either
		// is overwritten without being detected.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Searches", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Searches", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("EmailTemplates", global::System.Data.OleDb.OleDbType.LongVarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "EmailTemplates", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetFeatures", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFeatures", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetProductProperties", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetProductProperties", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSetFloatingSeats", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFloatingSeats", global::System.Data.DataRowVersion.Current, false, null));
		// The new MaxExpiryDate is sent as Date, the same as in the insert command.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("MaxExpiryDate", global::System.Data.OleDb.OleDbType.Date, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxExpiryDate", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CustomerID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerID", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanViewAnalytics", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanViewAnalytics", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanSeeAllOrganizations", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllOrganizations", global::System.Data.DataRowVersion.Current, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanLoginToMobileApp", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanLoginToMobileApp", global::System.Data.DataRowVersion.Current, false, null));
		// Last SET parameter, the 31st placeholder. Everything added after this binds to the WHERE
		// clause.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("CanAccessLicenseServerEncryptionKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanAccessLicenseServerEncryptionKeys", global::System.Data.DataRowVersion.Current, false, null));
		// The 32nd placeholder, the first one in WHERE, is the original AffiliateID. For example,
		// if a row's key was edited from "A1" to "B2", SET writes "B2" from the parameter above
		// while this one still locates the stored row by "A1".
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AffiliateID", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateID", global::System.Data.DataRowVersion.Original, false, null));
		// From here the WHERE parameters repeat the delete command's list exactly: a null flag,
		// then an original value, for each checked column. The flag sends 1 when the original
		// AffiliateName was DBNull and 0 otherwise.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_AffiliateName", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateName", global::System.Data.DataRowVersion.Original, true, null));
		// Original AffiliateName for the equality branch. This is placeholder 34, after the key
		// and the flag.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_AffiliateName", global::System.Data.OleDb.OleDbType.VarWChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "AffiliateName", global::System.Data.DataRowVersion.Original, false, null));
		// Boolean columns follow the same flag-then-value pattern, in the same order as their
		// tests in the UPDATE text.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanCreateKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanCreateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanActivateKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanActivateKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanActivateKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanActivateKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanReleaseKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanReleaseKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanReleaseKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanReleaseKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanDeleteKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanDeleteKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanRenewSubscription", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRenewSubscription", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanRenewSubscription", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRenewSubscription", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanCreateCustomers", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateCustomers", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanCreateCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanCreateCustomers", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanDeleteCustomers", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteCustomers", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanDeleteCustomers", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanDeleteCustomers", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanExportKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanExportKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanExportKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanExportKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetExpiryDuration", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDuration", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetExpiryDuration", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDuration", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetExpiryDate", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDate", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetExpiryDate", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetMaintenancePlan", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetMaintenancePlan", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetMaintenancePlan", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetMaintenancePlan", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetGenericLicense", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetGenericLicense", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetGenericLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetGenericLicense", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanRevokeKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRevokeKeys", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanRevokeKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanRevokeKeys", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSeeAllData", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllData", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSeeAllData", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllData", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanEditLicense", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanEditLicense", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanEditLicense", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanEditLicense", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_MaintenancePlanEnabledByDefault", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanEnabledByDefault", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_MaintenancePlanEnabledByDefault", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenancePlanEnabledByDefault", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSendMail", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSendMail", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSendMail", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSendMail", global::System.Data.DataRowVersion.Original, false, null));
		// CanSetFeatures, CanSetProductProperties and CanSetFloatingSeats follow their WHERE
		// order, which here matches their SET order.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetFeatures", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFeatures", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetFeatures", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFeatures", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetProductProperties", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetProductProperties", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetProductProperties", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetProductProperties", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSetFloatingSeats", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFloatingSeats", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSetFloatingSeats", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSetFloatingSeats", global::System.Data.DataRowVersion.Original, false, null));
		// Integer flag for whether MaxExpiryDate was originally null, feeding the "? = 1" half of
		// its test.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_MaxExpiryDate", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxExpiryDate", global::System.Data.DataRowVersion.Original, true, null));
		// Original MaxExpiryDate compared as DBTimeStamp, while the SET value for the same column
		// above is sent as Date.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_MaxExpiryDate", global::System.Data.OleDb.OleDbType.DBTimeStamp, 0, global::System.Data.ParameterDirection.Input, 0, 0, "MaxExpiryDate", global::System.Data.DataRowVersion.Original, false, null));
		// Flag and value for CustomerID. With an original of NULL, the flag is 1 and the row
		// matches only if CustomerID is still NULL in the database.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CustomerID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerID", global::System.Data.DataRowVersion.Original, true, null));
		// Original CustomerID value for the "[CustomerID] = ?" branch. It has no effect on the
		// match when the flag above is 1 and the stored column is NULL.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CustomerID", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CustomerID", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanViewAnalytics", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanViewAnalytics", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanViewAnalytics", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanViewAnalytics", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanSeeAllOrganizations", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllOrganizations", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanSeeAllOrganizations", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanSeeAllOrganizations", global::System.Data.DataRowVersion.Original, false, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanLoginToMobileApp", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanLoginToMobileApp", global::System.Data.DataRowVersion.Original, true, null));
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanLoginToMobileApp", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanLoginToMobileApp", global::System.Data.DataRowVersion.Original, false, null));
		// Last null flag. After this pair, the count is 31 SET parameters plus 55 WHERE
		// parameters, which equals the 86 placeholders in the UPDATE text.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("IsNull_CanAccessLicenseServerEncryptionKeys", global::System.Data.OleDb.OleDbType.Integer, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanAccessLicenseServerEncryptionKeys", global::System.Data.DataRowVersion.Original, true, null));
		// Final placeholder, the original CanAccessLicenseServerEncryptionKeys value. Adding a
		// column to any statement means adding its parameters at the matching position in this
		// list and in the SQL.
		this.dataAdapter.UpdateCommand.Parameters.Add(new global::System.Data.OleDb.OleDbParameter("Original_CanAccessLicenseServerEncryptionKeys", global::System.Data.OleDb.OleDbType.Boolean, 0, global::System.Data.ParameterDirection.Input, 0, 0, "CanAccessLicenseServerEncryptionKeys", global::System.Data.DataRowVersion.Original, false, null));
	}
	}
}
