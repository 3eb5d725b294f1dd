/*
 * Holds one news item behind the INewsArticle interface: title, link, image link, body text,
 * publication and expiry dates, and display order. Each property reads or writes its private
 * backing field directly.
 */
namespace QlmLicenseLib;

public class QlmNewsArticle : INewsArticle
    {
    #region Private Variables

    private string m_Title;
    private string m_Body;
    private System.DateTime m_PublishedDate;
    private System.DateTime m_ExpiryDate;
    private int m_ViewOrder;
    private string m_ImageUrl;
    private string m_Url;

    #endregion

    #region Public accessor methods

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

    public System.DateTime PublishedDate
        {
        get { return m_PublishedDate; }
        set { m_PublishedDate = value; }
        }

    public System.DateTime ExpiryDate
        {
        get { return m_ExpiryDate; }
        set { m_ExpiryDate = value; }
        }

    public int ViewOrder
        {
        get { return m_ViewOrder; }
        set { m_ViewOrder = value; }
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

    #endregion

    /// <summary>
    ///  Constructor
    /// </summary>
    public QlmNewsArticle(string title, string url, string imageUrl, string body, System.DateTime publishedDate, System.DateTime expiryDate, int viewOrder)
        {
        // Arguments are stored as given, with no checks, so a null title or an expiryDate earlier
        // than publishedDate is accepted. The parameter order (title, url, imageUrl, body) differs
        // from the field order, so positional callers must follow the signature.
        m_Title = title;
        m_Body = body;
        m_PublishedDate = publishedDate;
        m_ExpiryDate = expiryDate;
        m_ViewOrder = viewOrder;
        m_ImageUrl = imageUrl;
        m_Url = url;
        }
    }
