using System;

namespace QlmLicenseLib
{
	/// <summary>A news and events article that will be shown in the Dashboard section. The news articles are retrieved from a blog pointed to by the ProductNewsUrl referenced from the ProductNewsUrl object.</summary>
	public class QlmNewsArticle : INewsArticle
	{
		#region Declarations

		private string title;
		private string body;
		private DateTime publishedDate;
		private DateTime expiryDate;
		private int viewOrder;
		private string imageUrl;
		private string url;

		#endregion Declarations

		#region Constructors
		/// <summary>
		/// Values are stored as given with no checks. Null strings and MinValue dates are kept.
		/// </summary>
		public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
		{
			this.title = title;
			this.url = url;
			this.imageUrl = imageUrl;
			this.body = body;
			this.publishedDate = publishedDate;
			this.expiryDate = expiryDate;
			this.viewOrder = viewOrder;
		}
		#endregion

		#region Properties

		/// <summary>The title of the news article.</summary>
		public string Title
		{
			get { return title; }
			set { title = value; }
		}
		/// <summary>The body of the news article.</summary>
		public string Body
		{
			get { return body; }
			set { body = value; }
		}
		/// <summary>The date when the article was published.</summary>
		public DateTime PublishedDate
		{
			get { return publishedDate; }
			set { publishedDate = value; }
		}
		/// <summary>The date when the article will no longer be published.</summary>
		public DateTime ExpiryDate
		{
			get { return expiryDate; }
			set { expiryDate = value; }
		}
		/// <summary>The order in which to show the article.</summary>
		public int ViewOrder
		{
			// Nothing in this class sorts by this value. Articles built from the license XML all
			// get 0.
			get { return viewOrder; }
			set { viewOrder = value; }
		}
		/// <summary>An optional graphic that will be shown above the news headline.</summary>
		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value; }
		}
		/// <summary>An optional URL to go to if the news article is clicked on.</summary>
		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		#endregion
	}
}
