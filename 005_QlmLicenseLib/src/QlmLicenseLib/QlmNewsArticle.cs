using System;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Plain data holder for one news item; no property validates or links its dates, so nothing
    /// here stops an expiry date that falls before the published date.
    /// </summary>
    public class QlmNewsArticle: INewsArticle
    {
        private string _title;

        private string _body;

        private DateTime _publishedDate;

        private DateTime _expiryDate;

        /// <summary>
        /// Stored as given; negative values and duplicates are accepted, so any ordering of several
        /// articles is left to the caller.
        /// </summary>
        private int _viewOrder;

        private string _imageUrl;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get { return _title; } set { _title = value; } }

        /// <summary>
        /// Backing field for Url, the article link, kept apart from ImageUrl.
        /// </summary>
        private string _url;
        /// <summary>
        /// Gets or sets the image url.
        /// </summary>
        public string ImageUrl { get { return _imageUrl; } set { _imageUrl = value; } }

        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        public string Body { get { return _body; } set { _body = value; } }

        /// <summary>
        /// Gets or sets the published date.
        /// </summary>
        public DateTime PublishedDate { get { return _publishedDate; } set { _publishedDate = value; } }

        /// <summary>
        /// Gets or sets the expiry date.
        /// </summary>
        public DateTime ExpiryDate { get { return _expiryDate; } set { _expiryDate = value; } }

        /// <summary>
        /// Gets or sets the view order.
        /// </summary>
        public int ViewOrder { get { return _viewOrder; } set { _viewOrder = value; } }

        /// <summary>
        /// Gets or sets the url.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmNewsArticle"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="url">The url.</param>
        /// <param name="imageUrl">The img url.</param>
        /// <param name="body">The body.</param>
        /// <param name="publishedDate">The publish date.</param>
        /// <param name="expiryDate">The expiry date.</param>
        /// <param name="viewOrder">The view order.</param>
        public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
        {
            // Each argument is stored as passed, so null strings and DateTime.MinValue stay in
            // place until a setter replaces them.
            _title = title;
            _url = url;
            _imageUrl = imageUrl;
            _body = body;
            _publishedDate = publishedDate;
            _expiryDate = expiryDate;
            _viewOrder = viewOrder;
        }
    }
}
