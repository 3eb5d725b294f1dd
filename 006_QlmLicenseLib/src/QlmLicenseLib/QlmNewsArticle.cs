/*
 * Plain data holder for one news item implementing INewsArticle: title, body, link and image URLs,
 * publication and expiry dates, and a display order. The constructor takes every value at once, in
 * the order title, url, imageUrl, body, dates, view order. That order differs from the field
 * order. All properties can be reassigned later without checks.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmNewsArticle : 
        INewsArticle
    {
        #region data members
        private string _title;
        private string _body;
        private DateTime _publishedDate;
        private DateTime _expiryDate;
        private int _viewOrder;
        private string _imageUrl;
        private string _url;
        #endregion

        #region common public methods
        /// <summary>
        /// Stores the arguments as given and accepts nulls. DashboardLicenseInfo's parser passes
        /// DateTime.MinValue for both dates and 0 for the view order, so those values mark items
        /// whose dates and order the reply did not supply.
        /// </summary>
        public QlmNewsArticle(
            string title,
            string url,
            string imageUrl,
            string body,
            DateTime publishedDate,
            DateTime expiryDate,
            int viewOrder)
        {
            _title = title;
            _body = body;
            _publishedDate = publishedDate;
            _expiryDate = expiryDate;
            _viewOrder = viewOrder;
            _imageUrl = imageUrl;
            _url = url;
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        public DateTime PublishedDate
        {
            get { return _publishedDate; }
            set { _publishedDate = value; }
        }

        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set { _expiryDate = value; }
        }

        public int ViewOrder
        {
            get { return _viewOrder; }
            set { _viewOrder = value; }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        #endregion
    }
}
