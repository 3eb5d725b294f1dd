/*
 * Works out the portal user's type, affiliate ID, starting query and SQL row filter from the
 * signed-in user, the session profile and the portal app's query manager. SetUserTypeAsync,
 * GetAffiliateIDAsync and GetQueryAsync each log their start and return a fallback (0 or null)
 * instead of throwing. applyQueryFilter first resolves a query and parses it to SQL. It then
 * narrows the result by organization, affiliate and visible products, and passes it through
 * IsDbUtils.ProcessFilter.
 */
using ZallaTra;
using QlmLicenseLib;
using QlmPortal;
using QlmPortalNetCore.Services;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmServerUtils;
using System.Security.Claims;
using System.Text;

namespace QlmPortalNetCore.Components.Pages
{
	public partial class QlmPortal
	{
		private async Task InitializeAsync()
		{
			// Clears the slot count before re-authenticating, so a nonzero count leads to one
			// AuthenticateAsync call and a later call with the count at 0 does nothing.
			if (ActivationSlotsUsed != 0)
			{
				ActivationSlotsUsed = 0;
				await AuthenticateAsync();
			}
		}
		async Task<int> SetUserTypeAsync()
		{
			// Stays 0 for an unauthenticated request, an unknown user, a user without a profile,
			// or any exception.
			int userType = 0;
			try
			{
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(379), QlmApp.EventType.Information, moduleName, "", "");
				ClaimsPrincipal? _user= HttpContextAccessor?.HttpContext?.User;
				if ((_user != null) && (_user.Identity?.IsAuthenticated==true) )
				{
					ApplicationUser? user = await UserManager.GetUserAsync(_user);
					if (user != null) 
					{
						userType = user?.Profile?.UserType ?? 0;
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(843), QlmApp.EventType.Error, moduleName, "", "Exception: " + ex.Message);
				userType = 0;
			}
			return userType;
		}
		/// <summary>
		/// Gets the affiliateID
		/// </summary>
		/// <returns></returns>
		private async Task<string?> GetAffiliateIDAsync()
		{
			try
			{
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(352), QlmApp.EventType.Information, moduleName, "", "");
				// A non-empty DefaultSearch on the session profile wins; otherwise the PostalCode
				// claim is used, and null is returned when both are empty or an exception is
				// caught.
				string? default_search = PortalSession?.UserProfile?.DefaultSearch;

				if (!string.IsNullOrEmpty(default_search))
				{
					return default_search;
				}
				ClaimsPrincipal? _user = HttpContextAccessor?.HttpContext?.User;
				string? affiliate_id = _user?.FindFirst(ClaimTypes.PostalCode)?.Value;
				if (!string.IsNullOrEmpty(affiliate_id))
				{
					return affiliate_id;
				}
			}
			catch (Exception ex)
			{
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(378), QlmApp.EventType.Error, moduleName, "", "Exception: " + ex.Message);
			}
			return null;
		}
		/// <summary>
		/// Gets the query
		/// </summary>
		/// <returns></returns>
		private async Task<IsQuery?> GetQueryAsync()
		{
			IsQuery? query = null;
			try
			{
				var thisApp = GetPortalApp();
				// Without a session profile no query is chosen and null is returned. DefaultSearch
				// is used as the query name only when the app's useProfileQuery flag is set;
				// otherwise defaultQuery is used.
				if (PortalSession?.UserProfile != null)
				{
					string? default_search = PortalSession?.UserProfile?.DefaultSearch;
					if (!string.IsNullOrEmpty(default_search) && thisApp.useProfileQuery)
					{
						query = thisApp.GetQueriesMgr().GetQuery(default_search);
					}
					else
					{
						query = thisApp.GetQueriesMgr().GetQuery(thisApp.defaultQuery);
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(844), QlmApp.EventType.Error, moduleName, "", ex.Message);
				query = null;
			}
			return query;
		}
		/// <summary>
		/// Applies the AffiliateID Filter
		/// </summary>
		private async Task<string?> applyQueryFilter(string queryName, bool skipLookup)
		{
			string? filter = string.Empty;
			// These two calls are outside the try, so their exceptions reach the caller instead of
			// being logged here.
			string userKey = await ResolveUserKeyAsync();
			QlmUserGroup user_group = GetPortalApp().GetCachedUserGroup(userKey, PortalSession);
			try
			{
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(845), QlmApp.EventType.Debug, moduleName, "", string.Concat(ResourceStrings.GetString(120761), queryName));
				// Query lookup order: the app's CurrentQuery, then BuildQuery(), and only when
				// skipLookup is true, the name in FilterPanelText or else the app's defaultQuery.
				IsQuery? query = GetPortalApp().CurrentQuery;
				if (query == null)
				{
					query = BuildQuery();
					if (query == null && skipLookup)
					{
						string? query_name = FilterPanelText;
						if (string.IsNullOrWhiteSpace(query_name))
						{
							query_name = GetPortalApp().defaultQuery;
						}
						if (!string.IsNullOrWhiteSpace(query_name))
						{
							query = GetPortalApp().GetQueriesMgr().GetQuery(query_name);
						}
					}
				}
				if (query != null)
				{
					LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(448), QlmApp.EventType.Debug, moduleName, "", string.Concat(ResourceStrings.GetString(120728), query.Name));
					if (string.IsNullOrEmpty(queryName))
					{
						try
						{
							filter = GetPortalApp().GetQueriesMgr().ParseSql(query.Sql);
						}
						catch (Exception ex)
						{
							LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(485), QlmApp.EventType.Error, moduleName, "", ex.Message);
						}
					}
					else
					{
						try
						{
							var localDateTimeFormat = GetPortalApp().GetQueriesMgr().sqlSettings.sqlDateTimeFormat;
							// queryName is used as the SQL date-time format for this one parse.
							// The finally block puts the previous format back even if ParseSql
							// throws, so the query manager's shared settings don't carry it into
							// later parses.
							GetPortalApp().GetQueriesMgr().sqlSettings.sqlDateTimeFormat = queryName;
							try
							{
								filter = GetPortalApp().GetQueriesMgr().ParseSql(query.Sql);
							}
							finally
							{
								GetPortalApp().GetQueriesMgr().sqlSettings.sqlDateTimeFormat = localDateTimeFormat;
							}
						}
						catch (Exception ex)
						{
							LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(294), QlmApp.EventType.Error, moduleName, "", ex.Message);
						}
					}
				}
				else
				{
					filter = ResourceStrings.GetString(120815);
				}
				// For user type 2 any existing filter is wrapped and ANDed with an organization
				// clause; for example, filter "A" becomes "(A) AND " followed by the clause built
				// from OrganizationID.
				if (currentUserType == 2)
				{
					int organizationId = GetPortalApp().OrganizationID;
					if (!string.IsNullOrEmpty(filter))
					{
						filter = string.Concat("(", filter, ") AND ");
					}
					filter = string.Concat(filter, ResourceStrings.GetString(117234), organizationId.ToString(), ResourceStrings.GetString(117193));
				}
				else if (!AffiliateService.IsAffiliateValid(user_group, LogInfoReason))
				{
					// When the affiliate check fails, the whole filter is replaced, dropping the
					// query condition.
					filter = ResourceStrings.GetString(117203);
				}
				else
				{
					// The affiliate comparison trims AffiliateID and ignores case; a user group on
					// the default affiliate keeps the query filter unchanged.
					if (string.Compare(user_group.AffiliateID.Trim(), AffiliateService.DefaultAffiliate, true) != 0)
					{
						if (!user_group.CanSeeAllData)
						{
							if (!string.IsNullOrEmpty(filter))
							{
								filter = string.Concat("(", filter, ") AND ");
							}
							filter = string.Concat(filter, ResourceStrings.GetString(117038), user_group.AffiliateID, ResourceStrings.GetString(117053));
						}
						// application product
						StringBuilder app_products = new();



						if (user_group.Products.Length > 0)
						{
							string[] app_products_arr = user_group.GetVisibleProductList();
							foreach (string product_id in app_products_arr)
							{
								try
								{
									QlmServerUtils.QlmProduct? product = QlmApp.productMgr.FindProduct(product_id);
									if (product != null)
									{
										if (app_products.Length > 0)
										{
											app_products.Append(',');
										}
										app_products.Append(
											string.Format("'{0}.{1}'", product.ID, product.MajorVersion + "." + product.MinorVersion + ".0"));
									}
								}
								catch (Exception ex)
								{
									LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(330), QlmApp.EventType.Error, moduleName, "",
										string.Format("Product:{0} Exception:{1}", product_id, ex.Message));

								}
							}
						}
						else
						{
							app_products.Append(string.Format(ResourceStrings.GetString(117203)));
						}
						if (app_products.Length > 0)
						{
							if (!string.IsNullOrEmpty(filter))
							{
								// This clause is added after the existing text without extra
								// parentheses around the earlier filter.
								filter += string.Format("\r\nAND V.PRODUCTID+V.VERSION IN ({0})", app_products.ToString());
							}
							else
							{
								filter = string.Format("V.PRODUCTID+V.VERSION IN ({0})", app_products.ToString());
							}
						}
					}

				}
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(846), QlmApp.EventType.Debug, moduleName, "", string.Concat("Filter: ", filter));
				string outputMessage = "";
				try
				{
					// If ProcessFilter throws, the filter built so far is kept; a message from it
					// is logged as a warning.
					filter = IsDbUtils.ProcessFilter(filter, IsInitialized, IsProductCacheValid, out outputMessage);
				}
				catch (Exception ex)
				{
					LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(276), QlmApp.EventType.Error, moduleName, "", ex.Message);
				}
				if (!string.IsNullOrEmpty(outputMessage))
				{
					LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(303), QlmApp.EventType.Warning, moduleName, string.Empty, outputMessage);
				}
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(88), QlmApp.EventType.Debug, moduleName, "", filter);
			}
			catch (Exception ex)
			{
				// On an error, the filter is returned as it stood when the exception was thrown.
				var message = string.Format("Error building '{0}': {1}", filter, ex.Message);
				LogEvent(PortalLibLogProvider.logName, BlobArrayReader.GetInt32(365), QlmApp.EventType.Error, moduleName, "", message);
			}
			return filter;
		}
	}
}
