/*
 * Holds one news article: its title, links, body, publication and expiry dates and view order.
 * Every value is set through the constructor and can be changed afterward through plain
 * properties. ParseLicenseInfo in DashboardLicenseInfo builds these from server XML with both
 * dates at DateTime.MinValue and a view order of 0.
 */
using System;


namespace QlmLicenseLib
{
    public class QlmNewsArticle : INewsArticle
    {
        /// <summary>
        /// Copies each argument without checks, so null strings stay null and any DateTime,
        /// including MinValue, is accepted.
        /// </summary>
        public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
        {
            this.Title = title;
            this.Url = url;
            this.ImageUrl = imageUrl;
            this.Body = body;
            this.PublishedDate = publishedDate;
            this.ExpiryDate = expiryDate;
            this.ViewOrder = viewOrder;
        }

        #region Public Properties

        /// <summary>
        /// ImageUrl and Url are auto-properties while the others use explicit backing fields; both
        /// kinds behave the same.
        /// </summary>
        public string ImageUrl { get; set; }

        public string Url { get; set; }
	
		string title;
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        string body;
        public string Body
        {
            get { return body; }
            set { body = value; }
        }
		
		DateTime publishedDate;
        public DateTime PublishedDate
        {
            get { return publishedDate; }
            set { publishedDate = value; }
        }
		
		DateTime expiryDate;
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }
		
		int viewOrder;
        public int ViewOrder
        {
            get { return viewOrder; }
            set { viewOrder = value; }
        }
        #endregion   
    }
}
