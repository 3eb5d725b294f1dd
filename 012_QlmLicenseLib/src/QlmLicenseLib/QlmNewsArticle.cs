/*
 * Holds one news item: its title, body, link URL, image URL, publish and expiry dates and a
 * view-order number. Each value sits in a private field behind a read-write property. The one
 * constructor sets all of them, so every article is created fully filled in and can be changed
 * afterwards.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public class QlmNewsArticle : INewsArticle
    {
        private string m_Title;
        private string m_Body;
        private DateTime m_PublishedDate;
        private DateTime m_ExpiryDate;
        private int m_ViewOrder;
        private string m_ImageUrl;
        private string m_Url;

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public string Body
        {
            get { return m_Body; }
            set { m_Body = value; }
        }

        public DateTime PublishedDate
        {
            get { return m_PublishedDate; }
            set { m_PublishedDate = value; }
        }

        public DateTime ExpiryDate
        {
            get { return m_ExpiryDate; }
            set { m_ExpiryDate = value; }
        }

        /// <summary>
        /// Any int is accepted, and no ordering is enforced here.
        /// </summary>
        public int ViewOrder
        {
            get { return m_ViewOrder; }
            set { m_ViewOrder = value; }
        }
        /// <summary>
        /// Values are stored exactly as passed, with no null or date checks, so an expiry earlier
        /// than the publish date is kept. The url, imageUrl and body parameters are all strings in
        /// a different order from the fields, so swapped arguments still compile.
        /// </summary>
        public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
        {
            m_Title = title;
            m_Body = body;
            m_PublishedDate = publishedDate;
            m_ExpiryDate = expiryDate;
            m_ViewOrder = viewOrder;
            m_ImageUrl = imageUrl;
            m_Url = url;
        }
        public string ImageUrl
        {
            get { return m_ImageUrl; }
            set { m_ImageUrl = value; }
        }
        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

    }
}
