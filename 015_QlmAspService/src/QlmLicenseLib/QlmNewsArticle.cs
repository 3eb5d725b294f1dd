/*
 * Holds one news article's title, body, links, publication and expiry dates and display order.
 * Each value sits behind a plain get/set property, and all of them are set at construction.
 */
using System;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Implements INewsArticle, so it can be passed wherever that interface is expected.
    /// </summary>
    public class QlmNewsArticle : INewsArticle
    {
        #region Private Properties
        private string sTitle;
        private string sBody;
        private DateTime dPublishedDate;
        private DateTime dExpiryDate;
        private int iViewOrder;
        private string sImageUrl;
        private string sUrl;
        #endregion

        #region Public Properties
        public string Title
        {
            get { return sTitle; }
            set { sTitle = value; }
        }
        public string Body
        {
            get { return sBody; }
            set { sBody = value; }
        }
        public DateTime PublishedDate
        {
            get { return dPublishedDate; }
            set { dPublishedDate = value; }
        }
        public DateTime ExpiryDate
        {
            get { return dExpiryDate; }
            set { dExpiryDate = value; }
        }
        public int ViewOrder
        {
            get { return iViewOrder; }
            set { iViewOrder = value; }
        }
        public string ImageUrl
        {
            get { return sImageUrl; }
            set { sImageUrl = value; }
        }
        public string Url
        {
            get { return sUrl; }
            set { sUrl = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The parameters come in the order title, url, imageUrl, body, which differs from the
        /// field order. All four are strings, so swapped arguments still compile. Values are stored
        /// as given, and nulls, an expiry date before the publish date and any ViewOrder are all
        /// accepted.
        /// </summary>
        public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
        {
            sTitle = title; ;
            sUrl = url;
            sImageUrl = imageUrl;
            sBody = body;
            dPublishedDate = publishedDate;
            dExpiryDate = expiryDate;
            iViewOrder = viewOrder;
        }
        #endregion
    }
}
