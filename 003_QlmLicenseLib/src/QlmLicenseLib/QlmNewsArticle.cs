/*
 * A settable data holder for one news item: title, body, links, display order and the dates it is
 * published and expires, all assigned by the constructor.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmNewsArticle : INewsArticle
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime PublishedDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int ViewOrder { get; set; }

        /// <summary>
        /// Arguments are stored as given, with no null or date-order checks; url and imageUrl land
        /// in the properties declared below.
        /// </summary>
        public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
        {
            this.Title = title;
            this.ImageUrl = imageUrl;
            this.Body = body;
            this.ViewOrder = viewOrder;
            this.Url = url;
            this.PublishedDate = publishedDate;
            this.ExpiryDate = expiryDate;
        }

        public string ImageUrl { get; set; }
        public string Url { get; set; }
    }
}
