/*
 * Builds an XML fragment in memory under an "IBM" root element and counts the elements and
 * attributes added. It can also parse a fragment back into a table of attribute names and values.
 * The writer stays open for the object's whole life, so the getters flush it but never write the
 * root's end tag. Nested elements are opened with AddFullElement and closed with EndFullElement,
 * and attributes must follow a start tag before any content.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace IsUtils
{
	/// <summary>
	/// Summary description for IsXmlArgument.
	/// </summary>
	public class IsXmlArgument
	{
		const string ClassName = "IsXmlArgument";

		//fragment
		private XmlTextWriter _writer;
		private MemoryStream _stream;
		private int _iNumElements;
		private int _iNumAttributes;

		public int NumElements
		{
			get { return _iNumElements; }
			set { _iNumElements = value; }
		}

		public int NumAttributes
		{
			get { return _iNumAttributes; }
			set { _iNumAttributes = value; }
		}

		public IsXmlArgument()
		{
			// Leaving out the byte order mark makes the buffer begin directly with markup.
			Encoding encode = new UTF8Encoding(false);

			_stream = new MemoryStream();
			_writer = new XmlTextWriter(_stream, encode);
			_writer.WriteStartElement("IBM");

		}

		//require a get on fragment instead since writer is not closed by this point
		public byte [] GetByteFragment()
		{
			_writer.Flush();
			string fragment = GetStringFragment();
			// The false throwOnInvalid flag makes invalid characters get replaced instead of
			// raising an exception.
			return new UTF8Encoding(false, false).GetBytes(fragment);
		}

		public string GetStringFragment()
		{
			_writer.Flush();
			return Encoding.UTF8.GetString(_stream.ToArray(), 0, (int)_stream.Length);
		}

		public void AddElement(string tag, string innerText)
		{
			// Each opened element counts once, and EndFullElement never decrements the count.
			_iNumElements++;
			_writer.WriteElementString(tag, innerText);
		}

		public void AddFullElement(string tag)
		{
			_iNumElements++;
			_writer.WriteStartElement(tag);
		}

		public void EndFullElement()
		{
			_writer.WriteEndElement();
		}

		public void AddAttribute(string attribute, string val)
		{
			// The count rises only after the writer accepts the attribute, which it refuses once
			// content follows the start tag.
			_writer.WriteAttributeString(attribute, val);
			_iNumAttributes++;
		}

		public static Hashtable Load(string fragment, out string errorMessage)
		{
			Hashtable retVal = new Hashtable();
			errorMessage = string.Empty;

			try
			{
				//load fragment as an xml document
				XmlDocument document = new XmlDocument();
				// A null resolver stops the parser from fetching external resources.
				document.XmlResolver = null;
				document.LoadXml(fragment);

				//get the docs head node
				XmlNode currentNode = document.DocumentElement;        

				//knowing that all current fragments are 1 level deep, process directly
				while(null != currentNode)
				{
					try
					{
						//are we dealing with an element
						if(null != currentNode.Attributes)
						{
							//process the attributes
							foreach(XmlAttribute attrib in currentNode.Attributes)
							{
								try
								{
									// Hashtable.Add throws on a repeated name, so the first value
									// is kept and the failure is added to errorMessage.
									retVal.Add(attrib.Name, attrib.Value);
								}
								catch (Exception e)
								{
									errorMessage += IsError.GetExceptionMessage(e);
								}
							}
						}
					}
					catch (Exception e)
					{
						errorMessage += IsError.GetExceptionMessage(e);
					}
					// This moves across siblings and not into children, so only the root's
					// attributes are collected.
					currentNode = currentNode.NextSibling;
				}
			}
			catch (Exception e)
			{
				// When parsing fails, the caller gets an empty table along with the message.
				errorMessage += IsError.GetExceptionMessage(e);
			}

			return retVal;
		}

	}
}
