/*
 * Plain data holder for one news article, filled once through its constructor and changeable
 * afterward through each property setter.
 */
using System;

namespace QlmLicenseLib;

public class QlmNewsArticle : INewsArticle
{
	private string m_title;

	private string m_body;

	private DateTime m_publishedDate;

	private DateTime m_expiryDate;

	private int m_viewOrder;

	private string m_imageUrl;

	private string m_url;

	public string Title
	{
		get
		{
			return m_title;
		}
		set
		{
			m_title = value;
		}
	}

	public string Body
	{
		get
		{
			return m_body;
		}
		set
		{
			m_body = value;
		}
	}

	public DateTime PublishedDate
	{
		get
		{
			return m_publishedDate;
		}
		set
		{
			m_publishedDate = value;
		}
	}

	public DateTime ExpiryDate
	{
		get
		{
			return m_expiryDate;
		}
		set
		{
			m_expiryDate = value;
		}
	}

	public int ViewOrder
	{
		get
		{
			return m_viewOrder;
		}
		set
		{
			m_viewOrder = value;
		}
	}

	/// <summary>
	/// Parameters run title, url, imageUrl, body, unlike the field order, so positional calls must
	/// pass the URL before the image URL and body.
	/// </summary>
	public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
	{
		m_title = title;
		m_body = body;
		m_publishedDate = publishedDate;
		m_expiryDate = expiryDate;
		m_viewOrder = viewOrder;
		m_imageUrl = imageUrl;
		m_url = url;
	}

	public string ImageUrl
	{
		get
		{
			return m_imageUrl;
		}
		set
		{
			m_imageUrl = value;
		}
	}

	public string Url
	{
		get
		{
			return m_url;
		}
		set
		{
			m_url = value;
		}
	}
}
