using System;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.XPath;
using System.Collections;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text;
using QlmLicenseLib;
using QlmEncryptLib;

namespace IsUtils
{ 
    /// <summary>
    /// This is just a set of utilities used to make XML easier to work with.
    /// </summary>
    public class IsXmlUtils
    {
        const string ModuleName = "IsXmlUtils";

		public const string INSTANCE_SEPARATOR = "__";


        public IsXmlUtils()
        {
        }

        /// <summary>	Gets string attribute. </summary>
        /// <remarks>	2015-10-30. </remarks>
        /// <param name="xmlNode">  	The XML node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <param name="strDefault">  	The default. </param>
        /// <returns>	The string attribute. </returns>

        public static string
        GetStringAttribute(
            XmlNode    xmlNode, 
            string  strAttribute,
            string  strDefault)
        {
            // strDefault comes back when the node is null or the attribute is absent. A present
            // but empty attribute returns "" rather than the default.
            string  value = strDefault;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        value = xmlNode.Attributes[strAttribute].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, strAttribute, 5, ModuleName);
            }

            return value;
        }

        /// <summary>	Gets date attribute. </summary>
        /// <remarks>	2015-10-30. </remarks>
        /// <param name="xmlNode">  	The XML node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <param name="dateFormat">  	The date format. </param>
        /// <returns>	The date attribute. </returns>

        public static DateTime 
        GetDateAttribute(
            XmlNode     xmlNode, 
            string      strAttribute,
            string      dateFormat)
        {
            // Unlike the other getters, there is no caller-supplied default. DateTime.MinValue
            // means missing, or failed to convert, with the failure logged.
            DateTime    value = DateTime.MinValue;

            try
            {
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes[strAttribute] != null)
                    {
                        value = DateUtils.ToDateTime(xmlNode.Attributes[strAttribute].Value, dateFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, strAttribute, 125, ModuleName);
            }

            return value;
        }

		/// <summary>	Gets Boolean attribute. </summary>
		/// <remarks>	2015-10-30. </remarks>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="bDefault">  	The default. </param>
		/// <returns>	True if it succeeds, false if it fails. </returns>

		public static bool
		GetBoolAttribute(
			XmlNode	xmlNode, 
			string	strAttribute, 
			bool	bDefault)
		{
			string	strValue = default;

			bool	bValue = bDefault;

			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
                        strValue = xmlNode.Attributes[strAttribute].Value;

                        // An empty value keeps the default without logging. A non-empty value that
                        // bool.Parse rejects also keeps the default, but is logged. bool.Parse
                        // ignores case and surrounding whitespace, so " TRUE " reads as true.
                        if (strValue.Length > 0)
                        {
                            bValue = bool.Parse(strValue);
                        }
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, strAttribute + "=" + ((xmlNode == null) ? "null" : xmlNode.Name), 10, ModuleName);
			}

			return bValue;
		}


        /// <summary>	Gets is bool attribute. </summary>
        /// <remarks>	2015-10-30. </remarks>
        /// <param name="xmlNode">  	The XML node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <param name="bDefault">  	The default. </param>
        /// <returns>	The is bool attribute. </returns>

        public static IsBool
        GetIsBoolAttribute(
            XmlNode	xmlNode,
            string	strAttribute,
            IsBool	bDefault)
        {
            string	strValue = default;

            IsBool	bValue = bDefault;

            try
            {
	            if (xmlNode != null)
	            {
		            if (xmlNode.Attributes[strAttribute] != null)
		            {
			            strValue = xmlNode.Attributes[strAttribute].Value;

			            if (strValue.Length > 0)
			            {
				            // The parsed bool is cast straight to IsBool, so the true and false
				            // values rely on that cast.
				            bValue = (IsBool)bool.Parse(strValue);
			            }
		            }
	            }
            }
            catch (Exception ex)
            {
	            LogManager.ErrorException(ex, strAttribute, 15, ModuleName);
            }

            return bValue;
        }

		/// <summary>	Gets uint 32 attribute. </summary>
		/// <remarks>	2015-10-30. </remarks>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="nDefault">  	The default. </param>
		/// <returns>	The uint 32 attribute. </returns>

		public static uint GetUInt32Attribute(XmlNode xmlNode, string strAttribute, uint nDefault)
		{
            string valueString = default;

			uint value = nDefault;

			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
                        valueString = xmlNode.Attributes[strAttribute].Value;

                        if (valueString.Length > 0)
                        {
                            // Leading sign or out-of-range text such as "-1" or "4294967296" fails
                            // to parse, and the default is kept.
                            value = uint.Parse(valueString);
                        }
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, strAttribute, 20, ModuleName);
			}

			return value;
		}

		/// <summary>	Gets int 32 attribute. </summary>
		/// <remarks>	2015-10-30. </remarks>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="nDefault">  	The default. </param>
		/// <returns>	The int 32 attribute. </returns>

		public static int 
		GetInt32Attribute(
			XmlNode	xmlNode, 
			string	strAttribute, 
			int		nDefault)
		{
			string	valueString = default;

			int		value = nDefault;

			try
			{
				if (xmlNode != null)
				{
					if (xmlNode.Attributes[strAttribute] != null)
					{
                        valueString = xmlNode.Attributes[strAttribute].Value;

                        if (valueString.Length > 0)
                        {
                            // Values outside the int range fail to parse and leave nDefault in
                            // place.
                            value = int.Parse(valueString);
                        }
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, strAttribute, 25, ModuleName);
			}

			return value;
		}

        /// <summary>	Sets a Boolean attribute. </summary>
        /// <remarks>	2015-06-02. </remarks>
        /// <param name="xmlNode">  	The XML node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <param name="bValue">  	The value. </param>

        public static void
        SetBoolAttribute(
            XmlNode xmlNode,
            string strAttribute,
            bool bValue)
        {
            XmlAttribute xmlAttribute = default;
            string        value        = default;

            try
            {
				if (xmlNode != null)
                {
					xmlAttribute = xmlNode.Attributes[strAttribute];

					// Only an attribute that already exists is changed. A missing attribute or a
					// null node is silently ignored, and AddBoolAttribute is the one that creates.
					if (xmlAttribute != null)
                    {
                        value = bValue.ToString();

                        xmlAttribute.Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, strAttribute, 30, ModuleName);
            }
        }


        /// <summary>	Sets a is bool attribute. </summary>
        /// <remarks>	2015-06-02. </remarks>
        /// <param name="xmlNode">  	The XML node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <param name="bValue">  	The value. </param>

        public static void
        SetIsBoolAttribute(
	        XmlNode	xmlNode,
	        string	strAttribute,
	        IsBool	bValue)
        {
	        XmlAttribute	xmlAttribute = default;
	        string			value		 = default;

	        try
	        {
		        if (xmlNode != null)
		        {
			        xmlAttribute = xmlNode.Attributes[strAttribute];

			        if (xmlAttribute != null)
			        {
				        value = bValue.ToString();

				        xmlAttribute.Value = value;
			        }
		        }
	        }
	        catch (Exception ex)
	        {
		        LogManager.ErrorException(ex, strAttribute, 35, ModuleName);
	        }
        }

		/// <summary>	Sets a uint 32 attribute. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="nValue">  	The string value. </param>

		public static void
		SetUInt32Attribute(
			XmlNode xmlNode, 
			string	strAttribute, 
			uint	nValue)
        {
            XmlAttribute xmlAttribute = default;
            string        value        = default;

            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        value = nValue.ToString();

                        xmlAttribute.Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, strAttribute, 40, ModuleName);
            }
        }

		/// <summary>	Sets a string attribute. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="strValue">  	The value. </param>

		public static void 
		SetStringAttribute(
			XmlNode	xmlNode, 
			string	strAttribute, 
			string	strValue)
		{
			XmlAttribute	xmlAttribute = default;

			try
			{
				if (xmlNode != null)
				{
					xmlAttribute = xmlNode.Attributes[strAttribute];

					// As with the other setters, nothing is created when the attribute is absent.
					if (xmlAttribute != null)
					{
						xmlAttribute.Value = strValue;
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, strAttribute, 45, ModuleName);
			}
		}

		/// <summary>	Adds a string attribute. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="doc">			The document. </param>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="strValue">  	The value. </param>

		public static void AddStringAttribute(
            XmlDocument doc,
            XmlNode     xmlNode,
            string      strAttribute,
            string      strValue)
        {
            XmlAttribute xmlAttribute = default;

            try
            {
                // Updates the attribute when present and appends a new one when absent, so calling
                // it twice does not create a duplicate attribute. A null xmlNode does nothing.
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = strValue;
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);

                        xmlAttribute.Value = strValue;

                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch
            {
                xmlAttribute = doc.CreateAttribute(strAttribute);

                xmlAttribute.Value = strValue;

                xmlNode.Attributes.Append(xmlAttribute);
            }
        }

		/// <summary>	Adds an uint 32 attribute. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="doc">		 	The document. </param>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="uValue">  	The value. </param>

		public static void AddUInt32Attribute(
            XmlDocument doc, 
            XmlNode     xmlNode, 
            string      strAttribute, 
            uint        uValue)
        {
            XmlAttribute xmlAttribute = default;

            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = uValue.ToString();
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);

                        xmlAttribute.Value = uValue.ToString();

                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch
            {
                xmlAttribute = doc.CreateAttribute(strAttribute);

                xmlAttribute.Value = uValue.ToString();

                xmlNode.Attributes.Append(xmlAttribute);
            }
        }

		/// <summary>	Adds a Boolean attribute. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="doc">			The document. </param>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="bValue">  	The value. </param>

		public static void AddBoolAttribute(
            XmlDocument doc,
            XmlNode     xmlNode,
            string      strAttribute,
            bool        bValue)
        {
            // The literal lowercase "true"/"false" is written here. SetBoolAttribute and
            // AddIsBoolAttribute use ToString instead, which gives "True"/"False".
            string        value        = (bValue ? "true" : "false");
            XmlAttribute xmlAttribute = default;

            try
            {
                if (xmlNode != null)
                {
                    xmlAttribute = xmlNode.Attributes[strAttribute];

                    if (xmlAttribute != null)
                    {
                        xmlAttribute.Value = value;
                    }
                    else
                    {
                        xmlAttribute = doc.CreateAttribute(strAttribute);

                        xmlAttribute.Value = value;

                        xmlNode.Attributes.Append(xmlAttribute);
                    }
                }
            }
            catch
            {
                xmlAttribute = doc.CreateAttribute(strAttribute);

                xmlAttribute.Value = value;

                xmlNode.Attributes.Append(xmlAttribute);
            }
        }

		/// <summary>	Adds an is bool attribute. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="doc">			The document. </param>
		/// <param name="xmlNode">  	The XML node. </param>
		/// <param name="strAttribute">	The attribute. </param>
		/// <param name="bValue">  	The value. </param>

        public static void AddIsBoolAttribute(
	        XmlDocument doc, 
	        XmlNode     xmlNode, 
	        string      strAttribute, 
	        IsBool      bValue)
        {
	        XmlAttribute xmlAttribute = default;

	        try
	        {
		        if (xmlNode != null)
		        {
			        xmlAttribute = xmlNode.Attributes[strAttribute];

			        if (xmlAttribute != null)
			        {
				        xmlAttribute.Value = bValue.ToString();
			        }
			        else
			        {
				        xmlAttribute = doc.CreateAttribute(strAttribute);

				        xmlAttribute.Value = bValue.ToString();

				        xmlNode.Attributes.Append(xmlAttribute);
			        }
		        }
	        }
	        catch
	        {
		        xmlAttribute = doc.CreateAttribute(strAttribute);

		        xmlAttribute.Value = bValue.ToString();

		        xmlNode.Attributes.Append(xmlAttribute);
	        }
        }

		/// <summary>	Searches for single node. </summary>
		/// <remarks>	2017-12-30. </remarks>
		/// <param name="doc">			The document. </param>
		/// <param name="nodeParent">  	The node parent. </param>
		/// <param name="xpath">		The xpath. </param>
		/// <param name="bCreate">		True to create. </param>
		/// <returns>	The found single node. </returns>

		public static XmlNode 
		SelectSingleNode(
			XmlDocument doc, 
			XmlNode		nodeParent, 
			string		xpath, 
			bool		bCreate)
		{
			string[]	arr = default;

			// The full xpath is tried against the whole document first. Nodes are created only
			// when that finds nothing and bCreate is true. When bCreate is false, a miss returns
			// null.
			var index = doc.SelectSingleNode(xpath);

			if (index == null && bCreate)
			{
                char[] 		chars = "/".ToCharArray();

				// When creating, the path is walked one "/"-separated segment at a time, relative
				// to nodeParent. Each missing segment becomes an element with no namespace. For
				// example, "a/b/c" with only "a" present appends "b" under "a" and "c" under "b",
				// then returns "c".
				arr = xpath.Split(chars, StringSplitOptions.RemoveEmptyEntries);

				if (nodeParent == null)
				{
					// With no parent given, the walk starts at the document itself, so the first
					// segment is matched or created as the root element.
					nodeParent = doc;
				}

				for (var i = 0; i < arr.Length; i++)
				{
					index = nodeParent.SelectSingleNode(arr[i]);

					if (index == null)
					{
						index = doc.CreateNode(XmlNodeType.Element, arr[i], "");

						nodeParent.AppendChild(index);
					}

					// Each found or created node becomes the parent for the next segment. After
					// the loop, index holds the node for the last segment.
					nodeParent = index;
				}
			}
			
			return index;
		}

		/// <summary>	Adds a node. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="doc">			The document. </param>
		/// <param name="nodeParent">  	The node parent. </param>
		/// <param name="name">		The name. </param>
		/// <returns>	The new node. </returns>

		public static XmlNode AddNode(
            XmlDocument doc,
            XmlNode     nodeParent,
            string      name)
        {
            XmlNode value = null;

            try
            {
                // The element is created with no namespace. A null nodeParent makes it the
                // document's root, which fails and is logged if the document already has one, but
                // the created node is still returned.
                value = doc.CreateNode(XmlNodeType.Element, name, "");

                if (nodeParent == null)
                {
	                doc.AppendChild(value);
                }
                else
                {
	                nodeParent.AppendChild(value);
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, "node name=" + name, 50, ModuleName);
            }

            return value;
        }


        /// <summary>	Searches for the first attribute. </summary>
        /// <remarks>	2015-06-02. </remarks>
        /// <param name="startNode">  	The start node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <returns>	null if it fails, else the found attribute. </returns>

        public static XmlNode
        FindAttribute(
            XmlNode startNode,
            string  strAttribute)
        {
            try
            {
                var currentXmlNode = XmlParser.FirstChild(startNode);

                // Only startNode's direct children are scanned, in sibling order from
                // XmlParser.FirstChild. The first match wins, and null means none matched.
                while (currentXmlNode != null)
                {
				
                    // Non-element children such as text or comments have null Attributes. The
                    // resulting exception is swallowed here so the scan moves on to the next
                    // sibling.
                    try
                    {
                        if (currentXmlNode.Attributes[strAttribute] != null)
                        {
						
                            return currentXmlNode;
                    
                        }
                    }
                    catch
                    {
                        
                    }

                    currentXmlNode = XmlParser.NextSibling(currentXmlNode);
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, 55, ModuleName);
            }

            return null;
        }


        /// <summary>	Searches for the first attribute. </summary>
        /// <remarks>	2015-06-02. </remarks>
        /// <param name="startNode">  	The start node. </param>
        /// <param name="strAttribute">	The attribute. </param>
        /// <param name="strValue">  	The value. </param>
        /// <returns>	null if it fails, else the found attribute. </returns>

        public static XmlNode
        FindAttribute(
            XmlNode startNode,
            string  strAttribute, 
            string  strValue)
        {
            try
            {
                var currentXmlNode = XmlParser.FirstChild(startNode);

                while (currentXmlNode != null)
                {
                    try
                    {
                        var xmlAttribute = currentXmlNode.Attributes[strAttribute];

                        if (xmlAttribute != null)
                        {
                            bool isMatch;
                            // The value match ignores case, so "ABC" matches "abc". The attribute
                            // name itself must match exactly.
                            isMatch = string.Compare(xmlAttribute.Value, strValue, true) == 0;

                            if (isMatch)
                            {
                                return currentXmlNode;
                            }
                        }
                    }
                    catch
                    {
                    }

                    currentXmlNode = XmlParser.NextSibling(currentXmlNode);
                }
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, 60, ModuleName);
            }

            return null;
        }

		/// <summary>	Loads a document. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="strFileName">	Filename of the file. </param>
		/// <returns>	The document. </returns>

		public static XmlDocument LoadDocument(string strFileName)
        {
            StreamReader    srXml   = null;
            XmlDocument     xmlDoc  = null;

            LogManager.VerboseFormat("LOAD FILE", 65, ModuleName);

            try
            {
                // The document is created before anything can fail, so a load error returns an
                // empty XmlDocument rather than null.
                xmlDoc = new();

                srXml = FileUtils.OpenStreamReader(strFileName);

                var xmlData = Utils.ReadTextFile(srXml);

                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while parsing.
                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(xmlData);
            }
            catch (XmlException ex)
            {
                LogManager.ErrorException(ex, 70, ModuleName);
            }
            catch (Exception ex)
            {
                LogManager.ErrorException(ex, 75, ModuleName);
            }

            // The reader is closed after both the success and error paths, because every exception
            // from the try block is caught above.
            FileUtils.CloseStreamReader(srXml);

            return xmlDoc;
        }

		/// <summary>	Gets attribute from XML file. </summary>
		/// <remarks>	2016-08-30. </remarks>
		/// <param name="strXmlFile">  	The XML file. </param>
		/// <param name="xpath">		The xpath. </param>
		/// <param name="attribute">	The attribute. </param>
		/// <returns>	The attribute from XML file. </returns>

		public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
		{
			try
			{
				XPathDocument		xpDoc = new XPathDocument(strXmlFile);

				if (xpDoc != null)
				{
					var					iter  = xpDoc.CreateNavigator().Select(xpath);

					if (iter != null && iter.MoveNext())
					{
						XPathNavigator	nav = iter.Current;

						// If the attribute is missing, MoveToAttribute returns false and leaves
						// nav on the selected node, so an empty string is returned below.
						if (nav.MoveToAttribute(attribute, string.Empty))
							return nav.Value;
					}
				}
			}
			catch
			{
			}

			return string.Empty;
		}

		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile, string xpath)
		{
			try
			{
				XPathDocument		xpDoc = new XPathDocument(strXmlFile);

				if (xpDoc != null)
				{
					// Only the first failure path is logged nowhere. A caller receives null for an
					// unreadable file or bad XPath and must check for it.
					return xpDoc.CreateNavigator().Select(xpath);
				}
			}
			catch
			{
				
			}

			return null;
		}

		/// <summary>	Gets attribute from XPath. </summary>
		/// <remarks>	2015-06-02. </remarks>
		/// <param name="nav">			The navigation. </param>
		/// <param name="xpath">		The xpath. </param>
		/// <param name="attribute">	The attribute. </param>
		/// <returns>	The attribute from XPath. </returns>

		public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
		{
			var value = string.Empty;

			try
			{
				var iter = nav.Select(xpath);

				if (iter != null && iter.MoveNext())
				{
					var xpData = iter.Current;

					// As above, a missing attribute leaves the value empty.
					if (xpData.MoveToAttribute(attribute, string.Empty))
						value = xpData.Value;
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, 80, ModuleName);
			}

			return value;
		}


		/// <summary>	Reads a Boolean property. </summary>
		/// <remarks>	2018-02-15. </remarks>
		/// <param name="dictAttributes">	The dictionary attributes. </param>
		/// <param name="strObject">		The object. </param>
		/// <param name="strProperty">  	The property. </param>
		/// <returns>	True if it succeeds, false if it fails. </returns>

		public static bool
		ReadBoolProperty(
			XmlAttributeCollection	dictAttributes,
			string					strObject,
			string					strProperty)
		{
			try
			{
				// A missing attribute returns false, the same as a stored "false". An unparsable
				// value is logged and also yields false.
				var xmlAttribute = dictAttributes[strProperty];

				if (xmlAttribute != null)
				{
					return bool.Parse(xmlAttribute.Value);
				}
			}
			catch (Exception ex)
			{
				var tmp = ex;
				var arg = strObject + "::" + strProperty;

				LogManager.ErrorException(tmp, arg, 85, ModuleName);
			}

			return false;
		}


        /// <summary>	Reads a string property. </summary>
        /// <remarks>	2018-12-22. </remarks>
        /// <param name="dictAttributes">	The dictionary attributes. </param>
        /// <param name="strObject">		The object. </param>
        /// <param name="strProperty">  	The property. </param>
        /// <returns>	The string property. </returns>

        public static string
        ReadStringProperty(
            XmlAttributeCollection	dictAttributes,
            string					strObject,
            string					strProperty)
        {
            try
            {
                // A missing attribute and an empty attribute both return string.Empty.
                var xmlAttribute = dictAttributes[strProperty];

                if (xmlAttribute != null)
                {
	                return xmlAttribute.Value;
                }
				
                return string.Empty;
            }
            catch (Exception ex)
            {
                var str = strObject + "::" + strProperty;

                LogManager.ErrorException(ex, str, 90, ModuleName);
            }

            return string.Empty;
        }

		/// <summary>	Reads an UInt 32 property. </summary>
		/// <remarks>	2018-02-15. </remarks>
		/// <param name="dictAttributes">	The dictionary attributes. </param>
		/// <param name="strObject">		The object. </param>
		/// <param name="strProperty">  	The property. </param>
		/// <returns>	The uint 32 property. </returns>

		public static uint
		ReadUInt32Property(
			XmlAttributeCollection	dictAttributes,
			string					strObject,
			string					strProperty)
		{
			try
			{
				// A missing attribute returns 0, the same as a stored "0". A parse failure,
				// including a value above the ushort or uint range, is logged and gives 0 too.
				var xmlAttribute = dictAttributes[strProperty];

				if (xmlAttribute != null)
				{
					return uint.Parse(xmlAttribute.Value);
				}
			}
			catch (Exception ex)
			{
				var tmp = ex;
				var arg = strObject + "::" + strProperty;

				LogManager.ErrorException(tmp, arg, 95, ModuleName);
			}

			return 0;
		}

		/// <summary>	Reads an UInt 16 property. </summary>
		/// <remarks>	2018-02-15. </remarks>
		/// <param name="dictAttributes">	The dictionary attributes. </param>
		/// <param name="strObject">		The object. </param>
		/// <param name="strProperty">  	The property. </param>
		/// <returns>	The uint 16 property. </returns>

		public static ushort
		ReadUInt16Property(
			XmlAttributeCollection	dictAttributes,
			string					strObject,
			string					strProperty)
		{
			try
			{
				var xmlAttribute = dictAttributes[strProperty];

				if (xmlAttribute != null)
				{
					// For example, "65536" overflows ushort, so it is logged and 0 is returned.
					return ushort.Parse(xmlAttribute.Value);
				}
			}
			catch (Exception ex)
			{
				var tmp = ex;
				var arg = strObject + "::" + strProperty;

				LogManager.ErrorException(tmp, arg, 100, ModuleName);
			}

			return 0;
		}

		/// <summary>	Reads an array property. </summary>
		/// <remarks>	2018-02-15. </remarks>
		/// <param name="dictAttributes">	The dictionary attributes. </param>
		/// <param name="strObject">		The object. </param>
		/// <param name="strProperty">  	The property. </param>
		/// <param name="minItems">  	The minimum items. </param>
		/// <returns>	List of strings. </returns>

		public static string[]
		ReadArrayProperty(
			XmlAttributeCollection	dictAttributes,
			string					strObject,
			string					strProperty,
			int						minItems)
		{
			var arrList  = new ArrayList();
			var attrName = string.Empty;

			try
			{
				var nIdx = 0;

				while (true)
				{
					// Items are stored as numbered attributes, strProperty_0, strProperty_1 and so
					// on. Reading stops at the first index with no attribute, so a gap hides every
					// later item.
					attrName = string.Format("{0}_{1}", strProperty, nIdx);

					var attrValue = string.Empty;

					if (dictAttributes[attrName] == null)
					{
						break;
					}

					attrValue = dictAttributes[attrName].Value;

					if (attrValue == null)
					{
						break;
					}

					// An empty value is skipped but the index still advances. For example,
					// Foo_0="a", Foo_1="", Foo_2="c" reads as ["a","c"].
					if (attrValue.Length > 0)
					{
						arrList.Add(attrValue);
					}

					nIdx++;
				}
			}
			catch (Exception ex)
			{
				var str = strObject + "::" + strProperty;

				LogManager.ErrorException(ex, str, 105, ModuleName);
			}

			var count = arrList.Count;

			// A minItems of -1 or less turns padding off. Otherwise the result is padded with null
			// entries up to minItems. For example, two items read with minItems 4 give
			// ["a","c",null,null]. A list already longer than minItems is never cut down.
			if (minItems > -1 && minItems > count)
			{
				count = minItems;
			}

			var values = new string[count];

			// values is never shorter than arrList, because count only grows above arrList.Count,
			// so CopyTo has room.
			arrList.CopyTo(values);

			return values;
		}

		/// <summary>	Writes an array property. </summary>
		/// <remarks>	2018-02-15. </remarks>
		/// <param name="doc">			The document. </param>
		/// <param name="dictAttributes">	The dictionary attributes. </param>
		/// <param name="strObject">		The object. </param>
		/// <param name="strProperty">  	The property. </param>
		/// <param name="values">  	The values. </param>

		public static void
		WriteArrayProperty(
			XmlDocument				doc,
			XmlAttributeCollection	dictAttributes,
			string					strObject,
			string					strProperty,
			string[]				values)
		{
			string					attrName = default;

			int						nIdx;

			try
			{
				// Only indices 0 through values.Length-1 are written. Numbered attributes already
				// present beyond that are left in place, so a later ReadArrayProperty still
				// returns them.
				for (nIdx = 0; nIdx < values.Length; nIdx++)
				{
					attrName = string.Format("{0}_{1}", strProperty, nIdx);

					// The attribute is created on first write. After this, the indexer below finds
					// it whether it existed before or not.
					if (dictAttributes[attrName] == null)
					{
						var attr = doc.CreateAttribute(attrName);

						dictAttributes.Append(attr);
					}

					// A null entry in values is assigned as the attribute value as it stands.
					dictAttributes[attrName].Value = values[nIdx];
				}
			}
			catch (Exception ex)
			{
				var str = strObject + "::" + strProperty;

				LogManager.ErrorException(ex, str, 110, ModuleName);
			}
		}

		/// <summary>	Clears the array property. </summary>
		/// <remarks>	2018-02-15. </remarks>
		/// <param name="arr">  	The arr. </param>

		public static void
		ClearArrayProperty(string[] arr)
		{
			int		len;
			int		idx=0;

			try
			{
				// The array keeps its length, and every slot becomes string.Empty rather than
				// null. A null array is logged, not thrown.
				len = arr.Length;

				unchecked
				{
					for(; idx < len; idx++)
					{
						arr[idx] = string.Empty;
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, 115, ModuleName);
			}
		}


		/// <summary>	Gets an attribute. </summary>
		/// <remarks>	2016-08-26. </remarks>
		/// <param name="sub">			The sub. </param>
		/// <param name="attribute">	The attribute. </param>
		/// <returns>	The attribute. </returns>

		public static string GetAttribute(XPathNavigator sub, string attribute)
		{
			var value = string.Empty;

			// MoveToAttribute leaves the navigator where it was when the attribute is missing. On
			// success, MoveToParent returns it to the element, so the caller can reuse sub either
			// way.
			if (sub.MoveToAttribute(attribute, string.Empty))
			{
				value = sub.Value;

				sub.MoveToParent();
			}

			return value;
		}

		/// <summary>	Gets node inner text. </summary>
		/// <remarks>	2015-01-24. </remarks>
		/// <param name="parentNode">	The parent node. </param>
		/// <param name="nodeName">  	Name of the node. </param>
		/// <returns>	The node inner text. </returns>

		public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
		{
			var value = string.Empty;

			try
			{
				// nodeName is evaluated as an XPath relative to parentNode. InnerText joins the
				// text of all descendants. A missing node gives string.Empty.
				var node = parentNode.SelectSingleNode(nodeName);

				if (node != null)
				{
					value = node.InnerText;
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, 120, ModuleName);
			}

			return value;
		}

		/// <summary>	Gets node inner text. </summary>
		/// <remarks>	2015-01-24. </remarks>
		/// <param name="parentNode">  	The parent node. </param>
		/// <param name="nodeName">		Name of the node. </param>
		/// <param name="defaultValue">	The default value. </param>
		/// <returns>	The node inner text. </returns>

		public static int GetNodeInnerText(XmlNode parentNode, string nodeName, int defaultValue)
		{
			var value = defaultValue;

			try
			{
				var node = parentNode.SelectSingleNode(nodeName);

				if (node != null)
				{
					// A node that is present but empty or non-numeric is logged, and defaultValue
					// is returned. The default also applies when the node is absent.
					value = int.Parse(node.InnerText);
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, 121, ModuleName);
			}

			return value;
		}

		/// <summary>	Gets node inner text. </summary>
		/// <remarks>	2015-01-24. </remarks>
		/// <param name="parentNode">  	The parent node. </param>
		/// <param name="nodeName">		Name of the node. </param>
		/// <param name="defaultValue">	The default value. </param>
		/// <returns>	The node inner text. </returns>

		public static bool GetNodeInnerText(XmlNode parentNode, string nodeName, bool defaultValue)
		{
			var value = defaultValue;

			try
			{
				var node = parentNode.SelectSingleNode(nodeName);

				if (node != null)
				{
					// As with the int overload, an absent node or text that bool.Parse rejects
					// leaves defaultValue.
					value = bool.Parse(node.InnerText);
				}
			}
			catch (Exception ex)
			{
				LogManager.ErrorException(ex, 121, ModuleName);
			}

			return value;
		}

		/// <summary>	Determines whether the specified XML has bom. </summary>
		/// <remarks>	2015-05-23. </remarks>
		/// <param name="xml">			The XML. </param>
		/// <param name="encoding">	[out] The encoding. </param>
		/// <returns>
		/// True if the BOM (Byte Order Mark) is found, indicating an encoding scheme has been
		/// specified. False otherwise.
		/// </returns>
		/// <seealso href="https://en.wikipedia.org/wiki/Byte_order_mark">https://en.wikipedia.org/wiki/Byte_order_mark</seealso>

		public static bool HasBOM(string xml, out Encoding encoding)
		{
			byte[]	bytes = default;

			var		hasBOM = false;

			// The string is re-encoded as UTF-8 before the checks, so the bytes tested are this
			// re-encoding, not whatever bytes the text was originally read from.
			bytes    = Encoding.UTF8.GetBytes(xml);
			if (bytes.Length < 4)
				Array.Resize(ref bytes, 4);
			// ASCII is what the caller gets back whenever no signature matches and the method
			// returns false.
			encoding = Encoding.ASCII;

			// The leading bytes are compared against known byte-order-mark signatures,
			// longest-specific first within each group. A shorter UTF-8 form is padded with zeros
			// above, so an empty or one-byte string returns false.
			if (bytes[0] == 43 && bytes[1] == 47 && bytes[2] == 118)
			{
				encoding = Encoding.UTF7;
				hasBOM   = true;
			}
			else if (bytes[0] == 239 && bytes[1] == 187 && bytes[2] == 191)
			{
				encoding = Encoding.UTF8;
				hasBOM   = true;
			}
			else if (bytes[0] == 255 && bytes[1] == 254)
			{
				encoding = Encoding.Unicode;
				hasBOM   = true;
			}
			else if (bytes[0] == 254 && bytes[1] == 255)
			{
				encoding = Encoding.BigEndianUnicode;
				hasBOM   = true;
			}
			else if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 254 && bytes[3] == 255)
			{
				encoding = new UTF32Encoding(true, true);
				hasBOM   = true;
			}

			return hasBOM;
		}

		/// <summary>	Replaces the low order ASCII characters. </summary>
		/// <remarks>	2015-05-23. Removes low-order ASCII control characters, keeping tab, line feed
		/// 			and carriage return.</remarks>
		/// <param name="tmp">	The temporary. </param>
		/// <returns>	System.String. </returns>

		public static string ReplaceLowOrderASCIICharacters(string tmp)
		{
			var		builder	  = new StringBuilder();
			var		text	  = tmp;

			for (var idx = 0; idx < text.Length; idx++)
			{
				var ch   = text[idx];
				int code = ch;

				if ((code > 8 && code < 11) || code == 13 || code >= 32)
				{
					builder.Append(ch);
				}
			}

			return builder.ToString();
		}
	}
}
