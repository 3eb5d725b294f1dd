using System;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
	/// <summary>
	/// Implementation of INewsArticle interface.
	/// </summary>
	public class QlmNewsArticle: INewsArticle
	{
		private string titlef = null;
		private string body = null;
		/// <summary>
		/// An article built without these dates keeps DateTime.MinValue.
		/// </summary>
		private DateTime publishedDate;
		private DateTime expiryDate;
		private int viewOrder;
		private string imageUrl = null;
		private string url = null;

		/// <summary>
		/// News article short text.
		/// </summary>
		public string Title
		{
			get { return titlef; }
			set { titlef = value; }
		}
		/// <summary>
		/// News article content (may be short), official English, but may be translated.
		/// </summary>
		public string Body
		{
			get { return body; }
			set { body = value; }
		}
		/// <summary>
		/// News article first publish date.
		/// </summary>
		public DateTime PublishedDate
		{
			get { return publishedDate; }
			set { publishedDate = value; }
		}
		/// <summary>
		/// News article expiry date (when it should no longer be displayed).
		/// </summary>
		public DateTime ExpiryDate
		{
			get { return expiryDate; }
			set { expiryDate = value; }
		}
		/// <summary>
		/// News article view order (for display). Items with lower numeric view order are displayed first.
		/// </summary>
		public int ViewOrder
		{
			get { return viewOrder; }
			set { viewOrder = value; }
		}
		/// <summary>
		/// News article image URL. Image may be displayed at the start of the news item.
		/// </summary>
		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value; }
		}
		/// <summary>
		/// News article URL. If defined, then full news item should be available at this URL.
		/// </summary>
		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		/// <summary>
		/// News article constructor.
		/// </summary>
		/// <param name="title">Short description</param>
		/// <param name="url">News article URL</param>
		/// <param name="imageUrl">Image URL to be displayed near the start of the news item</param>
		/// <param name="body">News article full content</param>
		/// <param name="publishedDate">Date news was first published</param>
		/// <param name="expiryDate">Date after which the news should no longer be displayed</param>
		/// <param name="viewOrder">Lower view orders are displayed first</param>
		public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
		{
			// Assignments go through the properties, but they only store values, so a null or
			// empty argument is kept as is.
			Title = title;
			Body = body;
			PublishedDate = publishedDate;
			ExpiryDate = expiryDate;
			// There is no range check, so a negative or duplicate view order is accepted. Ties
			// keep whatever order the display sorting gives them.
			ViewOrder = viewOrder;
			ImageUrl = imageUrl;
			Url = url;
		}
	}
	
	/// <summary>
	/// This is the schema to hold QlmLicense WebService internal database details.
	/// Written primarily for exposing QlmLicense database info from WebService to client tools.
	/// </summary>
	public class NewDataSet
	{
		/// <summary>
		/// QlmLicense WebService internal database info holder.
		/// </summary>
		/// <value>Single DbInfo info holder instance.</value>
		[ XmlElement( "DbInfo" )]
		public DbInfo DbInfo
		{
			get { return dbInfo; }
			set { dbInfo = value; }
		}

		/// <summary>
		/// Single DbInfo info holder instance.
		/// </summary>
		[ System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never ) ]
		private DbInfo dbInfo = null;
	}
		
	/// <summary>
	/// QlmLicense WebService internal database info holder.
	/// </summary>
	public class DbInfo
	{
		/// <summary> Current database version. </summary>
		public string DbVersion;
		/// <summary> Current product version. </summary>
		public string ProductVersion;
		/// <summary> Date/time of last database update. </summary>
		public DateTime LastDbUpdate;
		/// <summary> Date/time of last product update. </summary>
		public DateTime LastProductUpdate;
		/// <summary> Date/time of last update to reseller affiliates. </summary>
		public DateTime LastAffiliatesUpdate;
		/// <summary> Main product license key. </summary>
		public string LicenseKey;
		/// <summary> Portal access license key. </summary>
		public string PortalLicenseKey;
		/// <summary> QlmLicense WebService version. </summary>
		public string WebServiceVersion;
		/// <summary> Portal access license keys (semicolon separated list) of all activated services. </summary>
		public string PortalLicenseKeys;
		/// <summary> History of internal database version changes. </summary>
		public string DbVersionHistory;
		/// <summary> Date/time of last update to customers. </summary>
		public DateTime LastCustomersUpdate;
		/// <summary> Date/time of last update to organizations. </summary>
		public DateTime LastOrganizationsUpdate;
		/// <summary> Date/time of last update to email templates. </summary>
		public DateTime LastEmailTemplatesUpdate;
		/// <summary> Date/time of last update to any email searches. </summary>
		public DateTime LastSearchesUpdate;

		/// <summary> Initialize: copy info from given info holder. </summary>
		/// <param name="si">Source info holder.</param>
		public void Init( DbInfo si )
		{
			// This is a field-by-field copy. A field added to DbInfo must also be added here, or
			// Init silently leaves it at its old value.
			DbVersion               = si.DbVersion;
			ProductVersion          = si.ProductVersion;
			LastDbUpdate            = si.LastDbUpdate;
			LastProductUpdate       = si.LastProductUpdate;
			LastAffiliatesUpdate    = si.LastAffiliatesUpdate;
			LicenseKey 				= si.LicenseKey;
			PortalLicenseKey 		= si.PortalLicenseKey;
			WebServiceVersion		= si.WebServiceVersion;
			PortalLicenseKeys		= si.PortalLicenseKeys;
			DbVersionHistory		= si.DbVersionHistory;
			LastCustomersUpdate		= si.LastCustomersUpdate;
			LastOrganizationsUpdate	= si.LastOrganizationsUpdate;
			LastEmailTemplatesUpdate= si.LastEmailTemplatesUpdate;
			LastSearchesUpdate      = si.LastSearchesUpdate;
		}

		/// <summary> Initialize: copy info from given XML string. </summary>
		/// <param name="xml">Source XML string.</param>
		public void InitFromXml( string xml )
		{
			DbInfo	si = null;
			// The root type is NewDataSet, not DbInfo, so the XML must have a NewDataSet root
			// element that wraps a single DbInfo element.
			var	serializer = new XmlSerializer( typeof( NewDataSet ));
			System.IO.StringReader reader = new System.IO.StringReader( xml );
			try
			{
				// Malformed XML or an unexpected root makes Deserialize throw
				// InvalidOperationException, and this instance is left unchanged.
				NewDataSet ds = ( NewDataSet ) serializer.Deserialize( reader );
				// If the XML has no DbInfo element, this is null and Init throws
				// NullReferenceException before any field is changed.
				si = ds.DbInfo;
				Init( si );
			}
			finally
			{
				if ( reader != null )
					reader.Close();
			}
		}
	}
}
