/*
 * Static helpers read, write and create attributes and child elements on System.Xml nodes, load
 * XML files, run XPath queries over files or navigators, and clean up XML text. Most methods wrap
 * their work in try/catch, log failures through IsApp and return a caller-supplied default, an
 * empty string, zero or null instead of throwing, so callers cannot tell a missing value from a
 * bad one. Get and Read methods convert attribute text with Convert. Set methods only change
 * attributes that already exist, while Add methods create the attribute when it is missing.
 * Indexed array properties are stored as attributes named property__0, property__1 and so on, and
 * are read back until the first missing index.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.IO;
using System.Text;

namespace IsUtils {
	public class IsXmlUtils {
		#region Constant and Readonly Declarations
		private const     string lpn=nameof(IsXmlUtils);
		#endregion Constant and Readonly Declarations

		public IsXmlUtils() {
		}

		/// <summary>
		/// Same text as the literal "__" that ReadArrayProperty and WriteArrayProperty put between
		/// a property name and its index, as in "Path__0".
		/// </summary>
		public const string INSTANCE_SEPARATOR="__";
		// Methods
		public static string GetStringAttribute(XmlNode xmlNode,string strAttribute,string strDefault) {
			// Starts from the caller's default, so a null node, a missing attribute or a node
			// whose Attributes is null (caught and logged) all return strDefault; a present but
			// empty attribute returns an empty string, not the default.
			string retValue=strDefault;

			try {
				if(xmlNode!=null) {
					if(xmlNode.Attributes[strAttribute]!=null) {
						retValue=xmlNode.Attributes[strAttribute].Value;
					}
				}
			} catch(Exception exception) {
				IsApp.WriteWarning(exception,strAttribute,5,"IsXmlUtils::GetStringAttribute()");
			}
			return retValue;
		}

		public static DateTime GetDateAttribute(XmlNode xmlNode,string strAttribute,string dateFormat) {
			// DateTime.MinValue is the result when the node or attribute is missing or when
			// IsDate.ParseDate throws; dateFormat is passed through unchanged.
			DateTime retValue=DateTime.MinValue;

			try {
				if(xmlNode!=null) {
					if(xmlNode.Attributes[strAttribute]!=null) {
						retValue=IsDate.ParseDate(xmlNode.Attributes[strAttribute].Value,dateFormat);
					}
				}
			} catch(Exception exception) {
				IsApp.WriteWarning(exception,strAttribute,125,"IsXmlUtils::GetDateAttribute()");
			}
			return retValue;
		}

		public static bool GetBoolAttribute(XmlNode xmlNode,string strAttribute,bool bDefault) {
			bool retValue=bDefault;

			try {
				if(xmlNode!=null) {
					if(xmlNode.Attributes[strAttribute]!=null) {
						string strValue=xmlNode.Attributes[strAttribute].Value;

						// Empty text keeps the default instead of reaching Convert.ToBoolean; text
						// other than "True" or "False" in any case, such as "1" or "yes", throws
						// FormatException, and the catch returns bDefault.
						if(strValue.Length>0)
							retValue=Convert.ToBoolean(strValue);
					}
				}
			} catch(Exception exception) {
				// Every call that can throw sits inside the null check, so xmlNode is non-null
				// here and its Name can go into the message without another check.
				IsApp.WriteWarning(exception,string.Format("IsXmlUtils::GetBoolAttribute({0},'{1}'",xmlNode.Name,strAttribute),10,"Error");
			}
			return retValue;
		}

		public static IsBool GetIsBoolAttribute(XmlNode xmlNode,string strAttribute,IsBool bDefault) {
			IsBool retValue=bDefault;

			try {
				if(xmlNode!=null) {
					if(xmlNode.Attributes[strAttribute]!=null) {
						string strValue=xmlNode.Attributes[strAttribute].Value;

						// As in GetBoolAttribute, an empty value keeps bDefault, and any exception
						// from IsBool.ConvertToIsBool is logged and bDefault is returned.
						if(strValue.Length>0)
							retValue=IsBool.ConvertToIsBool(strValue);
					}
				}
			} catch(Exception exception) {
				IsApp.WriteWarning(exception,strAttribute,15,"IsXmlUtils::GetIsBoolAttribute()");
			}
			return retValue;
		}

		public static uint GetUInt32Attribute(XmlNode xmlNode,string strAttribute,uint nDefault) {
			uint retValue=nDefault;

			try {
				if(xmlNode!=null) {
					if(xmlNode.Attributes[strAttribute]!=null) {
						string strValue=xmlNode.Attributes[strAttribute].Value;

						// Example: "42" gives 42, while "-1" or "4294967296" make Convert.ToUInt32
						// throw OverflowException, so nDefault comes back.
						if(strValue.Length>0)
							retValue=Convert.ToUInt32(strValue);
					}
				}
			} catch(Exception exception) {
				IsApp.WriteWarning(exception,strAttribute,20,"IsXmlUtils::GetUInt32Attribute()");
			}
			return retValue;
		}

		public static int GetInt32Attribute(XmlNode xmlNode,string strAttribute,int nDefault) {
			int retValue=nDefault;

			try {
				if(xmlNode!=null) {
					if(xmlNode.Attributes[strAttribute]!=null) {
						string strValue=xmlNode.Attributes[strAttribute].Value;

						// Convert.ToInt32 accepts surrounding whitespace such as " 7 " but throws
						// on "7.5" or "abc", which returns nDefault.
						if(strValue.Length>0)
							retValue=Convert.ToInt32(strValue);
					}
				}
			} catch(Exception exception) {
				IsApp.WriteWarning(exception,strAttribute,25,"IsXmlUtils::GetInt32Attribute()");
			}
			return retValue;
		}

		public static void SetBoolAttribute(XmlNode xmlNode,string strAttribute,bool bValue) {
			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					// Only an attribute that already exists is updated; a missing one stays
					// missing, and AddBoolAttribute is the method that creates it. bool.ToString
					// writes "True" or "False", which GetBoolAttribute reads back.
					if(xmlAttribute!=null) {
						string strValue=bValue.ToString();

						xmlAttribute.Value=strValue;
					}
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,strAttribute,30,"IsXmlUtils::SetBoolAttribute()");
			}
		}

		public static void SetIsBoolAttribute(XmlNode xmlNode,string strAttribute,IsBool bValue) {
			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					// As in SetBoolAttribute, nothing is written unless the attribute is already
					// present; the stored text is whatever IsBool.ToString returns.
					if(xmlAttribute!=null) {
						string strValue=bValue.ToString();

						xmlAttribute.Value=strValue;
					}
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,strAttribute,35,"IsXmlUtils::SetIsBoolAttribute()");
			}
		}

		public static void SetUInt32Attribute(XmlNode xmlNode,string strAttribute,uint nValue) {
			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					if(xmlAttribute!=null) {
						string strValue=nValue.ToString();

						xmlAttribute.Value=strValue;
					}
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,strAttribute,40,"IsXmlUtils::SetUInt32Attribute()");
			}
		}

		public static void SetStringAttribute(XmlNode xmlNode,string strAttribute,string strValue) {
			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					// A missing attribute is not created. Failures here go through WriteException,
					// whereas the Get methods log warnings.
					if(xmlAttribute!=null) {
						xmlAttribute.Value=strValue;
					}
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,strAttribute,45,"IsXmlUtils::SetStringAttribute()");
			}
		}

		public static void AddStringAttribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,string strValue) {
			try {
				if(xmlNode!=null) {
					// An existing attribute is updated in place; otherwise a new one is created
					// through doc, so it belongs to the same document, and is appended. A null
					// node does nothing.
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					if(xmlAttribute!=null) {
						xmlAttribute.Value=strValue;
					} else {
						XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

						_xmlAttribute.Value=strValue;
						xmlNode.Attributes.Append(_xmlAttribute);
					}
				}
			} catch {
				// The catch repeats the create-and-append with no try of its own, so an exception
				// raised here propagates to the caller, for example an attribute name that
				// CreateAttribute rejects.
				XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

				_xmlAttribute.Value=strValue;
				xmlNode.Attributes.Append(_xmlAttribute);
				return;
			}
		}

		public static void AddUInt32Attribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,uint uValue) {
			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					if(xmlAttribute!=null) {
						xmlAttribute.Value=uValue.ToString();
					} else {
						XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

						_xmlAttribute.Value=uValue.ToString();
						xmlNode.Attributes.Append(_xmlAttribute);
					}
				}
			} catch {
				// Same retry as in AddStringAttribute's catch; exceptions raised in this block are
				// not caught.
				XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

				_xmlAttribute.Value=uValue.ToString();
				xmlNode.Attributes.Append(_xmlAttribute);
				return;
			}
		}

		public static void AddBoolAttribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,bool bValue) {
			// Converted once before the try, so the normal path and the catch path write the same
			// "True" or "False" text.
			string strValue=bValue.ToString().Trim();

			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];

					if(xmlAttribute!=null) {
						xmlAttribute.Value=strValue;
					} else {
						XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

						_xmlAttribute.Value=strValue;
						xmlNode.Attributes.Append(_xmlAttribute);
					}
				}
			} catch {
				XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

				_xmlAttribute.Value=strValue;
				xmlNode.Attributes.Append(_xmlAttribute);
				return;
			}
		}

		public static void AddIsBoolAttribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,IsBool bValue) {
			try {
				if(xmlNode!=null) {
					XmlAttribute xmlAttribute=xmlNode.Attributes[strAttribute];
					// Converted inside the null check, so a null node never calls IsBool.ToString;
					// the catch converts again for its own retry.
					string strValue=bValue.ToString();

					if(xmlAttribute!=null) {
						xmlAttribute.Value=strValue;
					} else {
						XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);

						_xmlAttribute.Value=strValue;
						xmlNode.Attributes.Append(_xmlAttribute);
					}
				}
			} catch {
				XmlAttribute _xmlAttribute=doc.CreateAttribute(strAttribute);
				string strValue=bValue.ToString();

				_xmlAttribute.Value=strValue;
				xmlNode.Attributes.Append(_xmlAttribute);
				return;
			}
		}

		/// <summary>
		/// The full path is looked up from nodeParent (or the document) first. Only when that fails and
		/// bCreate is set is the path walked segment by segment under nodeParent, creating each
		/// missing element. For example, "a/b/c" where only "a" exists appends "b" under "a" and
		/// then "c" under "b", and returns "c".
		/// </summary>
		public static XmlNode SelectSingleNode(XmlDocument doc,XmlNode nodeParent,string xpath,bool bCreate) {
			// With a parent, the path is evaluated relative to it; with no parent, it is run from
			// the document node.
			XmlNode xmlNode=(nodeParent!=null ? nodeParent : doc).SelectSingleNode(xpath);

			if(xmlNode==null && bCreate) {
				string[] arrSlashes=null;
				char[]   separators=new char[]{'/'};

				// Empty segments are dropped, so "/a//b" becomes "a" then "b", and the walk is
				// done relative to the starting parent.
				arrSlashes=xpath.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				if(nodeParent==null) {
					nodeParent=doc;
				}
				for(int i=0; i<arrSlashes.Length; i++) {
					// Each segment is itself evaluated as an XPath expression against the current
					// parent, and a matching child is reused instead of a new sibling being
					// created.
					xmlNode=nodeParent.SelectSingleNode(arrSlashes[i]);
					if(xmlNode==null) {
						// CreateElement needs a valid XML name, so a segment with a predicate such
						// as "b[@id='1']" throws XmlException, which is not caught here; appending
						// a second element directly under the document also throws, because a
						// document holds one root element.
						xmlNode=doc.CreateElement(arrSlashes[i]);
						nodeParent.AppendChild(xmlNode);
					}
					nodeParent=xmlNode;
				}
			}
			// When bCreate is false, a failed lookup returns null.
			return xmlNode;
		}

		public static XmlNode AddNode(XmlDocument doc,XmlNode nodeParent,string name) {
			XmlNode xmlElement=null;

			try {
				// With no parent, the element becomes the document's root, which fails if the
				// document already has one.
				xmlElement=doc.CreateElement(name);
				if(nodeParent==null) {
					doc.AppendChild(xmlElement);
				} else {
					nodeParent.AppendChild(xmlElement);
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,"IsXmlUtils::AddNode(nodeParent,name,0)",50,"IsXmlUtils::AddNode()");
			}
			// xmlElement is assigned before AppendChild, so when only the append fails the
			// detached element is still returned; null comes back only if CreateElement itself
			// failed.
			return xmlElement;
		}

		public static XmlNode FindAttribute(XmlNode startNode,string strAttribute) {
			try {
				// Only direct children of startNode are scanned, in document order; startNode
				// itself and deeper descendants are not checked, and the first child carrying the
				// attribute wins.
				XmlNode childNode=startNode.FirstChild;

				while(childNode!=null) {
					try {
						// Text and comment nodes have a null Attributes collection and are
						// skipped. An exception on one child is swallowed, so the scan continues
						// with its next sibling.
						if(childNode.Attributes!=null) {
							if(childNode.Attributes[strAttribute]!=null) {
								return childNode;
							}
						}
					} catch {
					}
					childNode=childNode.NextSibling;
				}
			} catch(Exception exception) {
				// A null startNode lands here, and null is returned just as for a failed search.
				IsApp.WriteException(exception,55,"IsXmlUtils::FindAttribute()");
			}
			return null;
		}

		public static XmlNode FindAttribute(XmlNode startNode,string strAttribute,string strValue) {
			try {
				XmlNode childNode=startNode.FirstChild;

				while(childNode!=null) {
					try {
						if(childNode.Attributes!=null) {
							XmlAttribute xmlAttribute=childNode.Attributes[strAttribute];

							if(xmlAttribute!=null) {
								string xmlAttributeValue=xmlAttribute.Value;

								// The value comparison ignores case, so "ABC" matches "abc"; the
								// attribute name lookup itself stays case-sensitive.
								if(String.Compare(xmlAttributeValue,strValue,true)==0) {
									return childNode;
								}
							}
						}
					} catch {
					}
					childNode=childNode.NextSibling;
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,60,"IsXmlUtils::FindAttribute()");
			}
			return null;
		}

		public static XmlDocument LoadDocument(string strFileName) {
			StreamReader    sr           =null;
			XmlDocument     xmlDocument  =null;

			IsApp.WriteInformation("Loading document",65,"IsXmlUtils::LoadDocument()");
			try {
				xmlDocument=new XmlDocument();
				// The whole file is read as text by File.OpenText's reader, which decodes UTF-8 or
				// follows a byte order mark; LoadXml then parses the string, so the XML
				// declaration's encoding is not used for decoding.
				sr=File.OpenText(strFileName);
				string          _xmlDocumentText=sr.ReadToEnd();
				// A null resolver stops LoadXml from fetching external DTDs or entities.
				xmlDocument.XmlResolver=null;
				xmlDocument.LoadXml(_xmlDocumentText);
			} catch(XmlException xmlException) {
				// XmlException is caught separately only so it is logged with its own code; in
				// both cases execution continues below.
				IsApp.WriteException(xmlException,70,"IsXmlUtils::LoadDocument()");
			} catch(Exception exception) {
				IsApp.WriteException(exception,75,"IsXmlUtils::LoadDocument()");
			}
			// Neither catch rethrows, so this close runs after a successful load and after a
			// logged failure.
			if(sr!=null) {
				sr.Close();
			}
			// If opening or reading the file fails, the caller gets the new, empty XmlDocument
			// rather than null.
			return xmlDocument;
		}

		public static string GetAttributeFromXmlFile(string strXmlFile,string xpath,string attribute) {
			try {
				// The file is opened and parsed on every call, and only the first node selected by
				// xpath is examined.
				XPathDocument     xmlDocumentXPath=new XPathDocument(strXmlFile);
				XPathNavigator    xpathNav        =xmlDocumentXPath.CreateNavigator();
				XPathNodeIterator xpathIterator   =xpathNav.Select(xpath);

				if(xpathIterator!=null && xpathIterator.MoveNext()) {
					XPathNavigator subNav=xpathIterator.Current;

					// Value is read only when the navigator has moved onto the attribute.
					if(subNav.MoveToAttribute(attribute,string.Empty)) {
						return subNav.Value;
					}
				}
			} catch {
			}
			// A missing file, a bad XPath, no match and an absent attribute all return the same
			// empty string.
			return string.Empty;
		}

		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile,string xpath) {
			try {
				XPathDocument xmlDocumentXPath=new XPathDocument(strXmlFile);

				if(xmlDocumentXPath!=null) {
					XPathNavigator xpathNav=xmlDocumentXPath.CreateNavigator();

					// Returned before its first node, so callers call MoveNext before reading
					// Current; null is returned when loading or selecting throws.
					return xpathNav.Select(xpath);
				}
			} catch {
			}
			return null;
		}

		public static string GetAttributeFromXPath(XPathNavigator nav,string xpath,string attribute) {
			string strValue=string.Empty;

			try {
				// Selection starts from nav's current position, and nav itself is not moved by
				// Select.
				XPathNodeIterator xpathIterator=nav.Select(xpath);

				if(xpathIterator.MoveNext()) {
					XPathNavigator subNav=xpathIterator.Current;

					// The empty namespace URI matches only attributes with no namespace; if the
					// attribute is absent, the result stays an empty string.
					if(subNav.MoveToAttribute(attribute,string.Empty)) {
						strValue=subNav.Value;
					}
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,80,"IsXmlUtils::GetAttributeFromXPath()");
			}
			return strValue;
		}

		public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes,string strObject,string strProperty) {
			try {
				XmlAttribute xmlNode=dictAttributes[strProperty];

				// A missing attribute reads as false; a present value other than "True" or "False"
				// throws, is logged as information, and also reads as false.
				if(xmlNode!=null) {
					return Convert.ToBoolean(xmlNode.Value);
				}
				return false;
			} catch(Exception exception) {
				string strMessage=string.Format("ReadBoolProperty(dictAttributes,'{0}','{1}')",strObject,strProperty);

				IsApp.WriteInformation(exception,strMessage,85,"IsXmlUtils::ReadBoolProperty()");
				return false;
			}
		}

		public static string ReadStringProperty(XmlAttributeCollection dictAttributes,string strObject,string strProperty) {
			try {
				XmlAttribute xmlNode=dictAttributes[strProperty];

				// An absent attribute and a null collection both give an empty string, so an empty
				// value and a missing one look alike.
				if(xmlNode!=null) {
					return xmlNode.Value;
				}
				return string.Empty;
			} catch(Exception exception) {
				string strMessage=string.Format("ReadStringProperty(dictAttributes,'{0}','{1}')",strObject,strProperty);

				IsApp.WriteInformation(exception,strMessage,90,"IsXmlUtils::ReadStringProperty()");
				return string.Empty;
			}
		}

		public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes,string strObject,string strProperty) {
			try {
				XmlAttribute xmlNode=dictAttributes[strProperty];

				if(xmlNode!=null) {
					// A missing attribute and text such as "-5" or "abc" both yield 0, so 0 cannot
					// be told apart from an error here.
					return Convert.ToUInt32(xmlNode.Value);
				}
				return 0;
			} catch(Exception exception) {
				string strMessage=string.Format("ReadUInt32Property(dictAttributes,'{0}','{1}')",strObject,strProperty);

				IsApp.WriteInformation(exception,strMessage,95,"IsXmlUtils::ReadUInt32Property()");
				return 0;
			}
		}

		public static ushort ReadUInt16Property(XmlAttributeCollection dictAttributes,string strObject,string strProperty) {
			try {
				XmlAttribute xmlNode=dictAttributes[strProperty];

				if(xmlNode!=null) {
					// Values above 65535, such as "70000", overflow Convert.ToUInt16 and are
					// returned as 0.
					return Convert.ToUInt16(xmlNode.Value);
				}
				return 0;
			} catch(Exception exception) {
				string strMessage=string.Format("ReadUInt16Property(dictAttributes,'{0}','{1}')",strObject,strProperty);

				IsApp.WriteInformation(exception,strMessage,100,"IsXmlUtils::ReadUInt16Property()");
				return 0;
			}
		}

		public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes,string strObject,string strProperty,int minItems) {
			ArrayList arlValues  =new ArrayList();
			string    strPropName=string.Empty;

			try {
				// Indices are read in order from 0 until the first missing attribute, so a gap
				// ends the scan: with x__0 and x__2 present, only x__0 is read.
				for(int i=0; ; i++) {
					strPropName=string.Format("{0}{1}{2}",strProperty,"__",i);
					string strValue=string.Empty;
					if(dictAttributes[strPropName]==null) {
						break;
					}
					strValue=dictAttributes[strPropName].Value;
					if(strValue==null) {
						break;
					}
					// Empty values are skipped but do not stop the scan, so later entries shift
					// down in the result.
					if(strValue.Length>0) {
						arlValues.Add(strValue);
					}
				}
			} catch(Exception exception) {
				string strMessage=string.Format("QlmInstall::ReadArrayProperty(dictAttributes,'{0}','{1}')",strObject,strProperty);

				IsApp.WriteInformation(exception,strMessage,105,"IsXmlUtils::ReadArrayProperty()");
			}
			// The result length is the larger of the found count and minItems, and padding slots
			// stay null. Example: x__0="a", x__1="", x__2="c" with minItems 4 gives
			// ["a","c",null,null].
			int       indexer=arlValues.Count;
			if(minItems>indexer) {
				indexer=minItems;
			}
			string[] arrValues=new string[indexer];

			arlValues.CopyTo(arrValues);
			return arrValues;
		}

		public static void WriteArrayProperty(XmlDocument doc,XmlAttributeCollection dictAttributes,string strObject,string strProperty,string[] values) {
			int    i=0;
			string strPropName=string.Empty;

			try {
				// Names follow the scheme ReadArrayProperty reads; missing attributes are created
				// through doc before their value is set, and attributes at or past values.Length
				// are left untouched, so a shorter array does not remove old entries.
				for(; i<values.Length; i++) {
					strPropName=string.Format("{0}{1}{2}",strProperty,"__",i);
					if(dictAttributes[strPropName]==null) {
						XmlAttribute xmlAttribute=doc.CreateAttribute(strPropName);

						dictAttributes.Append(xmlAttribute);
					}
					dictAttributes[strPropName].Value=values[i];
				}
			} catch(Exception exception) {
				string strMessage;

				strMessage=string.Format("QlmInstall::WriteArrayProperty(dictAttributes,'{0}','{1}')",strObject,strProperty);

				IsApp.WriteException(exception,strMessage,110,"IsXmlUtils::WriteArrayProperty()");
			}
		}

		public static void ClearArrayProperty(string[] arr) {
			int i=0;

			try {
				int max=arr.Length;

				for(; i<max; i++) {
					// Entries become empty strings rather than null, and the array keeps its
					// length; a null array is handled by the catch.
					arr[i]=string.Empty;
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,115,"IsXmlUtils::ClearArrayProperty()");
			}
		}

		public static string GetAttribute(XPathNavigator sub,string attribute) {
			string strValue=string.Empty;

			// When the attribute exists, the navigator is moved back to its parent after reading,
			// so sub ends where it started; when it does not exist, MoveToAttribute leaves sub
			// unmoved.
			if(sub.MoveToAttribute(attribute,string.Empty)) {
				strValue=sub.Value;
				sub.MoveToParent();
			}
			return strValue;
		}

		public static string GetNodeInnerText(XmlNode parentNode,string nodeName) {
			string strValue=string.Empty;

			try {
				// nodeName is an XPath relative to parentNode, and InnerText joins the text of all
				// descendants of the first match.
				XmlNode node=parentNode.SelectSingleNode(nodeName);

				if(node!=null) {
					strValue=node.InnerText;
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,120,"IsXmlUtils::GetNodeInnerText()");
			}
			return strValue;
		}

		public static int GetNodeInnerText(XmlNode parentNode,string nodeName,int defaultValue) {
			int nValue=defaultValue;

			try {
				XmlNode node=parentNode.SelectSingleNode(nodeName);

				if(node!=null) {
					// A missing node keeps defaultValue; empty or non-numeric text throws, is
					// logged, and also returns defaultValue.
					nValue=Convert.ToInt32(node.InnerText);
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,121,"IsXmlUtils::GetNodeInnerText()");
			}
			return nValue;
		}

		public static bool GetNodeInnerText(XmlNode parentNode,string nodeName,bool defaultValue) {
			bool bValue=defaultValue;

			try {
				XmlNode node=parentNode.SelectSingleNode(nodeName);

				if(node!=null) {
					// A missing node keeps defaultValue; text other than "True" or "False" in any
					// case throws and returns defaultValue after logging.
					bValue=Convert.ToBoolean(node.InnerText);
				}
			} catch(Exception exception) {
				IsApp.WriteException(exception,121,"IsXmlUtils::GetNodeInnerText() [b]");
			}
			return bValue;
		}

		public static bool HasBOM(string xml, out Encoding encoding)
        {
            encoding = null;
            bool hasBOM = false;  // default
            // Unicode's preamble is two bytes long; it is used only as a non-null guard and a
            // length test in the UTF-32 checks, never compared with the text.
            byte[] preamble = Encoding.Unicode.GetPreamble();

            // Check parameter
            if (xml == null)
                    return hasBOM;  // if there's nothing to examine, there's no BOM

            // check UTF-8
            encoding = Encoding.UTF8;
            // Each check compares the start of already decoded text with a preamble decoded to a
            // string, in the order UTF-8, UTF-16 little-endian, UTF-16 big-endian, UTF-32
            // little-endian, UTF-32 big-endian; the first match that returns decides the result.
            if (xml.StartsWith(Encoding.UTF8.GetString(encoding.GetPreamble())))
            {
                    hasBOM = true;
                    return hasBOM;
            }

            // check Unicode
            encoding = Encoding.Unicode;
            if (xml.StartsWith(Encoding.Unicode.GetString(encoding.GetPreamble())))
            {
                    hasBOM = true;
                    return hasBOM;
            }

            // utf-16 Big Endian
            encoding = new UnicodeEncoding(true, true);  // this is the constructor for utf-16 BE with a BOM
            if (xml.StartsWith(encoding.GetString(encoding.GetPreamble())))  // check for just the first 16 bits which is also the preamble
            {
                    hasBOM = true;
                    return hasBOM;
            }

            // check UTF32 LE (Little Endian)
            encoding = new UTF32Encoding(false, true);
            // These last two checks decode the preamble with Encoding.Default, so the compared
            // string depends on the system's default encoding; because preamble has length 2, the
            // inner length test passes whenever the outer test does.
            if (preamble != null && xml.StartsWith(Encoding.Default.GetString(encoding.GetPreamble())))
            {
                if (preamble.Length != 4)  
                {
                        hasBOM = true;
                        return hasBOM;
                }
            }

            // check utf-32 BE (Big Endian)
            encoding = new UTF32Encoding(true, true);
            // This check does not return early, so on a match hasBOM is true but encoding is reset
            // to null before the method returns.
            if (preamble != null && xml.StartsWith(Encoding.Default.GetString(encoding.GetPreamble())))
            {
                hasBOM = true;
            }

            // cannot determine
            encoding = null;

            return hasBOM;
        }

        public static string ReplaceLowOrderASCIICharacters(string tmp)
        {
            string value = tmp;
            int k;
            StringBuilder builder = new StringBuilder();
            // Tab, line feed and carriage return are kept, every other character below the space
            // character is dropped, and all others are copied unchanged. Example: "a\x01b\tc"
            // becomes "ab\tc". A null argument throws on value.Length.
            for (k = 0; k < value.Length; k++)
            {
                char ch = value[k];
                switch (ch)
                {
                    case '\x0009':
                    {
                        break;
                    }
                    case '\x000A':
                    {
                        break;
                    }
                    case '\x000D':
                    {
                        break;
                    }
                    default:
                    {
                        if (ch < ' ')
                        {
                            // continue skips the Append below, which is how a control character is
                            // removed; each break only leaves the switch and reaches the Append.
                            continue;
                        }
                        break;
                    }
                }
                builder.Append(ch);
            }
            return builder.ToString();
        }
	}
}
