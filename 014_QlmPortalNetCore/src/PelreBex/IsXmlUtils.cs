using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using QlmLicenseLib;

namespace PelreBex
{
	/// <summary>
	/// Classe di utilità di gestione dei file Xml
	/// </summary>
	public class IsXmlUtils
	{
		private const string ModuleName = "IsXmlUtils";
		public const string INSTANCE_SEPARATOR = "__";
		public IsXmlUtils()
		{
		}

		/// <summary>
		/// Ricupera il valore di un attributo stringa associato una tag Xml dalla struttura dom
		/// </summary>
		/// <param name="xmlNode">il nodo su cui cercare</param>
		/// <param name="strAttribute">il nome del tag in formato xpath</param>
		/// <param name="strDefault">il valore restituito se l'attributo non viene trovato</param>
		public static string GetStringAttribute(XmlNode xmlNode,string strAttribute,string  strDefault)
		{
			string    strReturn = strDefault;
			try
			{
				if(xmlNode!=null)	// se passo un nulla dovrebbe ritornare il valore di default
				{
					// A node with no attribute collection throws here. Like a read failure, it is
					// logged and strDefault is returned.
					if(xmlNode.Attributes[strAttribute]!=null)
					{
						strReturn = xmlNode.Attributes[strAttribute].Value;
					} // if
				} // if
			}
			catch(Exception ex)
			{
				IsApp.WriteWarning(ex,strAttribute,BlobArrayReader.GetInt32(6),ResourceStrings.GetString(422322));
			} // try
			return strReturn;
		} // GetStringAttribute

		/// <summary>
		/// Ricupera un attributo di tipo data
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="strAttribute">il nome del tag in formato xpath</param>
		/// <param name="dateFormat"></param>
		/// <returns></returns>
		public static DateTime GetDateAttribute(XmlNode xmlNode,string strAttribute,string dateFormat)
		{
			DateTime  dtReturn = DateTime.MinValue;
			try
			{
				if(xmlNode!=null)	// se passo un nulla dovrebbe ritornare il valore di default
				{
					if(xmlNode.Attributes[strAttribute]!=null)
					{
						// The only default is DateTime.MinValue, returned for a null node, a
						// missing attribute or a value ParseDate rejects.
						dtReturn = IsDate.ParseDate(xmlNode.Attributes[strAttribute].Value, dateFormat);		
					} // if
				} // if
			}
			catch(Exception ex)
			{
				IsApp.WriteWarning(ex,strAttribute,BlobArrayReader.GetInt32(49),ResourceStrings.GetString(422255));
			} // try
			return dtReturn;
		}

		/// <summary>
		/// Ricupera il valore di un attributo booleano associato una tag Xml dalla struttura dom
		/// </summary>
		/// <param name="xmlNode">il nodo su cui cercare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="bDefault">Valore di default</param>
		/// <returns>Il valore richiesto</returns>
		public static bool GetBoolAttribute(XmlNode xmlNode,string strAttribute,bool  bDefault)
		{
			string defValue;
			bool returnValue = bDefault;
			try
			{
				if(xmlNode!=null)	// se passo un nulla dovrebbe ritornare il valore di default
				{
					if(xmlNode.Attributes[strAttribute]!=null)
					{
						defValue =  xmlNode.Attributes[strAttribute].Value;
						// Values not longer than the BlobArrayReader threshold keep bDefault.
						// Convert.ToBoolean accepts "true" or "False" in any case with surrounding
						// spaces, but "1" or "yes" throws and the default is kept.
						if ((defValue != null) && (defValue.Length > BlobArrayReader.GetInt32(0)))
						{
							returnValue = Convert.ToBoolean(defValue);
						}
					} // if
				} // if	
			}
			catch(Exception e)
			{
                                IsApp.WriteWarning(e, string.Format(ResourceStrings.GetString(422585),xmlNode.Name,strAttribute),BlobArrayReader.GetInt32(141),ResourceStrings.GetString(422529));
			} // try
			return returnValue;
		} // GetBoolAttribute

		/// <summary>
		/// Ricupera il valore di un attributo 3tag associato una tag Xml dalla struttura dom
		/// </summary>
		/// <param name="xmlNode">il nodo su cui cercare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="bDefault">Valore di default</param>
		/// <returns>Il valore richiesto</returns>
		public static IsBool GetIsBoolAttribute(XmlNode xmlNode,string strAttribute,IsBool  bDefault)
		{
			string defValue;
			IsBool returnValue = bDefault;
			try
			{
				if(xmlNode!=null)	// se passo un nulla dovrebbe ritornare il valore di default
				{
					if(xmlNode.Attributes[strAttribute]!=null)
					{
						defValue =  xmlNode.Attributes[strAttribute].Value;
						// Same length rule as GetBoolAttribute. A conversion failure is logged and
						// bDefault is kept.
						if((defValue!=null) && (defValue.Length>BlobArrayReader.GetInt32(0)))
								returnValue = IsBool.ConvertToIsBool(defValue);
					} // if
				} // if	
			}
			catch(Exception e)
			{
				IsApp.WriteWarning(e,strAttribute,BlobArrayReader.GetInt32(271),ResourceStrings.GetString(422628));
			} // try
			return returnValue;
		} // GetIsBoolAttribute

		/// <summary>
		/// Ricupera il valore di un attributo 32 bit senza segno associato una tag Xml dalla struttura dom
		/// </summary>
		/// <param name="xmlNode">il nodo su cui cercare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="nDefault">Valore di default</param>
		/// <returns>Il valore richiesto</returns>
		public static uint GetUInt32Attribute(XmlNode xmlNode,string strAttribute,uint  nDefault)
		{
			string defValue;
			uint returnValue = nDefault;
			try
			{
				if(xmlNode!=null)	// se passo un nulla dovrebbe ritornare il valore di default
				{
					if(xmlNode.Attributes[strAttribute]!=null)
					{
						defValue =  xmlNode.Attributes[strAttribute].Value;
						// A negative or too large value throws OverflowException, which is logged,
						// and nDefault is returned.
						if((defValue!=null) && (defValue.Length>BlobArrayReader.GetInt32(0)))
							returnValue = Convert.ToUInt32(defValue);
					} // if
				} // if	
			}
			catch(Exception e)
			{
				IsApp.WriteWarning(e,strAttribute,BlobArrayReader.GetInt32(148),ResourceStrings.GetString(422602));
			} // try
			return returnValue;
		} // GetUInt32Attribute;

		/// <summary>
		/// Ricupera il valore di un attributo 32 bit con segno associato una tag Xml dalla struttura dom
		/// </summary>
		/// <param name="xmlNode">il nodo su cui cercare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="nDefault">Valore di default</param>
		/// <returns>Il valore richiesto</returns>
		public static int GetInt32Attribute(XmlNode xmlNode,string strAttribute,Int32  nDefault)
		{
			string defValue;
			int returnValue = nDefault;
			try
			{
				if(xmlNode!=null)	// se passo un nulla dovrebbe ritornare il valore di default
				{
					if(xmlNode.Attributes[strAttribute]!=null)
					{
						defValue =  xmlNode.Attributes[strAttribute].Value;
						// Parsed with the current culture. Any failure keeps nDefault.
						if((defValue!=null) && (defValue.Length>BlobArrayReader.GetInt32(0)))
							returnValue = Convert.ToInt32(defValue);
					} // if
				} // if	
			}
			catch(Exception e)
			{
				IsApp.WriteWarning(e,strAttribute,BlobArrayReader.GetInt32(25),ResourceStrings.GetString(422441));
			} // try
			return returnValue;
		} // GetInt32Attribute;


		/// <summary>
		/// Imposta il valore di un attributo associato una tag Xml dalla struttura object model in memoria
		/// </summary>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="bValue">il valore da settare</param>
		public static void SetBoolAttribute(XmlNode xmlNode,string strAttribute,bool bValue)
		{
			try
			{
	            if(xmlNode!=null)
		            {
						XmlAttribute attr = xmlNode.Attributes[strAttribute];
						string       strAttribValue;

						if(attr!=null)
						{
							// Writes "True" or "False". Only an existing attribute is updated; a
							// missing one stays absent, which is what separates this from
							// AddBoolAttribute.
							strAttribValue = Convert.ToString(bValue);
							attr.Value = strAttribValue;
						}
					} // if
			} 
			catch(Exception e)
			{
				IsApp.WriteException(e,strAttribute,BlobArrayReader.GetInt32(23),ResourceStrings.GetString(422414));
			} // try
		} // SetBoolAttribute

		/// <summary>
		/// Imposta il valore di un attributo associato una tag Xml dalla struttura object model in memoria
		/// </summary>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="bValue">il valore da settare</param>
		public static void SetIsBoolAttribute(XmlNode xmlNode,string strAttribute,IsBool bValue)
		{
			try
			{
	            if(xmlNode!=null)
		            {
						XmlAttribute attr = xmlNode.Attributes[strAttribute];
						string       strAttribValue;

						if(attr!=null)
						{
							strAttribValue = bValue.ToString();
							attr.Value = strAttribValue;
						}
					} // if
			} 
			catch(Exception e)
			{
				IsApp.WriteException(e,strAttribute,BlobArrayReader.GetInt32(27),ResourceStrings.GetString(422517));
			} // try
		} // SetIsBoolAttribute

		/// <summary>
		/// Imposta il valore di un attributo associato una tag Xml dalla struttura object model in memoria
		/// </summary>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="nValue">il valore da settare</param>
		public static void SetUInt32Attribute(XmlNode xmlNode,string strAttribute,uint nValue)
		{
			try
			{
	            if(xmlNode!=null)
		            {
						XmlAttribute attr = xmlNode.Attributes[strAttribute];
						string       strAttribValue;

						if(attr!=null)
						{
							strAttribValue = Convert.ToString(nValue);
							attr.Value = strAttribValue;
						}
					} // if

			} // try
			catch(Exception e)
			{
				IsApp.WriteException(e,strAttribute,BlobArrayReader.GetInt32(31),ResourceStrings.GetString(418206));
			} // try
		} // SetUInt32Attribute

		/// <summary>
		/// Imposta il valore di un attributo associato una tag Xml dalla struttura object model in memoria
		/// </summary>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="strValue">il valore da settare</param>
		public static void SetStringAttribute(XmlNode xmlNode,string strAttribute,string strValue)
		{
			try
			{
				if(xmlNode!=null)
				{
					XmlAttribute attr = xmlNode.Attributes[strAttribute];

					// Only an existing attribute is changed. AddStringAttribute is the one that
					// creates it.
					if(attr!=null)
					{
						attr.Value = strValue;
					}
				} // if
			} 
			catch(Exception e)
			{
				IsApp.WriteException(e,strAttribute,BlobArrayReader.GetInt32(32),ResourceStrings.GetString(418277));
			} // try
		} // SetStringAttribute

		/// <summary>
		/// Aggiunge un attributo di tipo stringa
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="strValue">il valore da settare</param>
		public static void AddStringAttribute(XmlDocument doc, XmlNode xmlNode,string strAttribute,string strValue)
		{
			XmlAttribute attr;
			try
			{
				if(xmlNode!=null)
				{
					attr = xmlNode.Attributes[strAttribute];
					if(attr!=null)
					{
						attr.Value = strValue;
					} else
					{
						attr = doc.CreateAttribute(strAttribute);
						attr.Value = strValue;
						xmlNode.Attributes.Append(attr);
					}
				} // if
			} // try
			catch
			{
				// The catch repeats the create-and-append without a guard, so a second failure
				// here propagates to the caller. A null xmlNode never reaches this point, since
				// the try does nothing for it.
				attr = doc.CreateAttribute(strAttribute);
				attr.Value = strValue;
				xmlNode.Attributes.Append(attr);
			} // try
		}

		/// <summary>
		/// Aggiunge un attributo di tipo unsigned 32 al formato stringa
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="uValue">il valore da settare</param>
		public static void AddUInt32Attribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,uint uValue)
		{
			XmlAttribute attr;
			try
			{
				if(xmlNode!=null)
				{
					attr = xmlNode.Attributes[strAttribute];
					if(attr!=null)
					{
						attr.Value = Convert.ToString(uValue);
					} else
					{
						attr= doc.CreateAttribute(strAttribute);
						attr.Value = Convert.ToString(uValue);
						xmlNode.Attributes.Append(attr);
					}
				} // if
			}
			catch
			{
				attr = doc.CreateAttribute(strAttribute);
				attr.Value = Convert.ToString(uValue);
				xmlNode.Attributes.Append(attr);
			} // try
		} // AddUInt32Attribute

		/// <summary>
		/// Aggiunge un attributo booleano al nodo XMl
		/// </summary>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="bValue">il valore da settare</param>
		public static void AddBoolAttribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,bool bValue)
		{
			// Stored in lower case ("true"/"false"), whereas SetBoolAttribute writes
			// "True"/"False". Convert.ToBoolean reads both.
			string       strAttribValue = Convert.ToString(bValue).ToLower();
			try
			{
				if(xmlNode!=null)
				{
					XmlAttribute attr = xmlNode.Attributes[strAttribute];

					if(attr!=null)
					{
						attr.Value = strAttribValue;
					}
					else
					{
						attr= doc.CreateAttribute(strAttribute);
						attr.Value = strAttribValue;
						xmlNode.Attributes.Append(attr);
					}
				} // if	
			}
			catch
			{
				XmlAttribute attr;
				attr= doc.CreateAttribute(strAttribute);
				attr.Value = strAttribValue;
				xmlNode.Attributes.Append(attr);
			} //try
		} // AddBoolAttribute

		/// <summary>
		/// Aggiunge un attributo 3tags al nodo XMl
		/// </summary>
		/// <param name="xmlNode">il nodo da settare</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="bValue">il valore da settare</param>
		public static void AddIsBoolAttribute(XmlDocument doc,XmlNode xmlNode,string strAttribute,IsBool bValue)
		{
			try
			{
				if(xmlNode!=null)
				{
					XmlAttribute attr = xmlNode.Attributes[strAttribute];

					if(attr!=null)
					{
						attr.Value = bValue.ToString();
					}
					else
					{
						attr= doc.CreateAttribute(strAttribute);
						attr.Value = bValue.ToString();
						xmlNode.Attributes.Append(attr);
					}
				} // if	
			}
			catch
			{
				XmlAttribute attr;
				attr= doc.CreateAttribute(strAttribute);
				attr.Value = bValue.ToString();
				xmlNode.Attributes.Append(attr);
			} //try
		} // AddIsBoolAttribute

		/// <summary>
		/// Dato un nodo iniziale ( di tipo Element) ed una stringa
		/// xpath relativa, esegue una SelectSingleNode. Se la chiamata fallisce
		/// e bCreate = true, congiunge costruire tutta la struttura ad hoc!
		/// </summary>
		/// <param name="nodeParent"></param>
		/// <param name="xpath"></param>
		/// <param name="bCreate"></param>
		/// <returns></returns>
		public static XmlNode SelectSingleNode( XmlDocument doc,XmlNode nodeParent, string xpath,bool bCreate)
		{
			XmlNode	n;
			// The first lookup evaluates the whole path against nodeParent, or against the document
			// when nodeParent is null. Any match is returned as is. With bCreate false, a miss
			// returns null.
			n = ( nodeParent != null ? nodeParent : doc ).SelectSingleNode ( xpath );
			if ( n == null && bCreate )
			{
				char [] separators = new char[] { (char)BlobArrayReader.GetInt32(193) };
				// Each segment is both queried and used as an element name, so it must be a valid
				// XML name. Anything else makes CreateElement throw, and nothing here catches it.
				string [] arrPath = xpath.Split ( separators, StringSplitOptions.RemoveEmptyEntries );
				if ( nodeParent == null )
					nodeParent = doc;
				foreach ( string str in arrPath )
				{
					// Existing segments are reused and only missing ones are created, so repeated
					// calls do not duplicate the path.
					n = nodeParent.SelectSingleNode ( str );
					if ( n == null )
					{
						n = doc.CreateElement ( str );
						nodeParent.AppendChild ( n );
					} // if
					nodeParent = n;
				} // foreach
			} // if
			return n;
		} // SelectSingleNode

		/// <summary>
		/// Metodo di utilità per l'aggiunta di un nodo e di settarne i parametri
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="nodeParent"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static XmlNode AddNode(XmlDocument doc, XmlNode nodeParent, string name)
		{
			XmlNode n = null;
			try
			{
				n = doc.CreateElement ( name );
				// A document takes a single root element, so a second call with a null parent
				// throws. The exception is logged and the created but unattached element is still
				// returned.
				if(nodeParent==null)
					doc.AppendChild ( n );
				else
					nodeParent.AppendChild ( n );
			} // try
			catch(Exception e)
			{
				IsApp.WriteException(e,ResourceStrings.GetString(418158),BlobArrayReader.GetInt32(33),ResourceStrings.GetString(418481));
			} // try
			return n;
		} // AddNode

		/// <summary>
		/// Metodo di utilità di ricerca di un tag specifico di una gerarchia xml
		/// </summary>
		/// <param name="startNode">il nodo da cui partire</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <returns></returns>
		public static XmlNode FindAttribute( XmlNode startNode, string strAttribute)
		{
			try
			{
				// A null startNode throws here. The exception is logged and null is returned.
				XmlNode nextNode = startNode.FirstChild;
				while(nextNode!=null)
				{
					try
					{
						// Nodes without an attribute collection, such as text or comments, throw
						// here and are skipped by the empty catch. Only direct children are
						// scanned, not deeper descendants.
						if ( nextNode.Attributes[strAttribute] != null  )
						{
							return nextNode;
						} // if
					}
					catch
					{
					} // try
					nextNode = nextNode.NextSibling;
				} // while
			}
			catch (Exception e)
			{
				IsApp.WriteException(e,BlobArrayReader.GetInt32(34),ResourceStrings.GetString(418519));
			} // try
			return null; 
		} // FindAttribute

		/// <summary>
		/// Metodo di utilità di ricerca di un tag specifico di una gerarchia xml
		/// </summary>
		/// <param name="startNode">il nodo da cui partire</param>
		/// <param name="strAttribute">il tag da ricercare</param>
		/// <param name="strValue">Il valore da ricercare</param>
		/// <returns></returns>
		public static XmlNode FindAttribute( XmlNode startNode, string strAttribute, string strValue)
		{
			try
			{
				XmlNode nextNode = startNode.FirstChild;
				while(nextNode!=null)
				{
					try
					{
						XmlAttribute attr = nextNode.Attributes[strAttribute];
						if ( attr!=null )
						{
							// The comparison ignores case, so a value "ABC" matches "abc".
							if(string.Compare(attr.Value,strValue,true)==0)
							{
								return nextNode;
							} // if
						} // if
					}
					catch
					{
					} // try
					nextNode = nextNode.NextSibling;
				} // while
			}
			catch (Exception e)
			{
				IsApp.WriteException(e,BlobArrayReader.GetInt32(21),ResourceStrings.GetString(418347));
			} // try
			return null; 
		} // FindAttribute

		/// <summary>
		/// Carica l'intero file Xml nella struttura Dom
		/// </summary>
		/// <param name="strFileName"></param>
		/// <returns></returns>
		public static XmlDocument LoadDocument(string strFileName)
		{
			string strFile=null;
			StreamReader reader = null;

			IsApp.WriteInformation(ResourceStrings.GetString(418312),BlobArrayReader.GetInt32(35), ResourceStrings.GetString(418403));
			XmlDocument xmlDocument = null;
			try 
			{
				xmlDocument = new XmlDocument();
				// A null resolver stops external DTDs and entities from being fetched while
				// loading.
				xmlDocument.XmlResolver=null;
				// Read in the file
				reader = File.OpenText(strFileName);
				strFile = reader.ReadToEnd();
				// Load in the file
				xmlDocument.LoadXml(strFile);
			} 
			catch (XmlException ex) 
			{
				IsApp.WriteException(ex,BlobArrayReader.GetInt32(43),ResourceStrings.GetString(418403));
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex,BlobArrayReader.GetInt32(438),ResourceStrings.GetString(418403));
			} // try
			// Every exception is caught above, so this close is always reached. On failure the
			// XmlDocument object is still returned, not null.
			if (reader != null)
				reader.Close();
			return xmlDocument;
		}

		/// <summary>
		/// Legge il valore di un attributo da un file Xml tramite xpath
		/// </summary>
		/// <param name="strXmlFile"></param>
		/// <param name="xpath"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public static string GetAttributeFromXmlFile(string strXmlFile, string xpath, string attribute)
		{
			try 
			{
				// Any failure, whether a missing file, unparsable XML or a bad xpath, gives an
				// empty string. The file is parsed again on every call.
				XPathDocument xPathDocument = new XPathDocument(strXmlFile);
				if(xPathDocument!=null)
				{
					XPathNodeIterator xPathIterator = xPathDocument.CreateNavigator().Select(xpath);

					if (xPathIterator.MoveNext())
					{
						XPathNavigator xPathNavigator = xPathIterator.Current;
						// If the attribute is missing, MoveToAttribute returns false and the
						// navigator stays on the element, so an empty string is returned below.
						if (xPathNavigator.MoveToAttribute(attribute, string.Empty))
							return xPathNavigator.Value;
					} // if
				} // if
			} 
			catch 
			{ }
			// return empty on failure
			return string.Empty;
		} // GetAttributeFromXmlFile

		/// <summary>
		/// Ricerca un file Xml eseguendo un elenco di nodi
		/// </summary>
		/// <param name="strXmlFile"></param>
		/// <param name="xpath"></param>
		/// <returns></returns>
		public static XPathNodeIterator GetXPathNodeIterator(string strXmlFile,string xpath)
		{
			try 
			{
				// Any failure gives null, so callers must check before iterating.
				XPathDocument xPathDocument = new XPathDocument(strXmlFile);
				if(xPathDocument!=null)
				{
					return xPathDocument.CreateNavigator().Select(xpath);
				}
			} 
			catch 
			{ }
			// return null on failure
			return null;
		} // GetXPathNodeIterator

		/// <summary>
		/// Estrae l'attributo di un elemento
		/// </summary>
		/// <param name="nav"></param>
		/// <param name="xpath"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public static string GetAttributeFromXPath(XPathNavigator nav, string xpath, string attribute)
		{
			string strValue = string.Empty;
			try
			{
				XPathNodeIterator xPathIterator=nav.Select(xpath);
				if(xPathIterator.MoveNext())
				{
					XPathNavigator xPathNavigator = xPathIterator.Current;
					// As in GetAttributeFromXmlFile, a missing attribute leaves the value empty.
					if (xPathNavigator.MoveToAttribute( attribute, string.Empty))
						strValue=xPathNavigator.Value;
				} // if
			}
			catch(Exception ex)
			{
				IsApp.WriteException(ex,BlobArrayReader.GetInt32(175),ResourceStrings.GetString(418735));
			} // try
			return strValue;
		} // GetAttributeFromXPath

		/// <summary>
		/// Legge una proprietà Bool da un attributo XmL
		/// </summary>
		/// <param name="dictAttributes"></param>
		/// <param name="strObject"></param>
		/// <param name="strProperty"></param>
		/// <returns></returns>
		public static bool ReadBoolProperty(XmlAttributeCollection dictAttributes, string strObject,string strProperty)
		{
			try
			{
				// Missing, short and unparsable values all give false, so the result does not tell
				// them apart.
				XmlAttribute attr=dictAttributes[strProperty];
				if
				(
				 (attr!=null)&&
				 	(attr.Value!=null)&&
					(attr.Value.Length>BlobArrayReader.GetInt32(0))
				)
				{
					return Convert.ToBoolean(attr.Value);
				} // if
			}
			catch(Exception ex)
			{
				string strMessage=string.Format(ResourceStrings.GetString(499548),strObject,strProperty);
				IsApp.WriteInformation(ex,strMessage,BlobArrayReader.GetInt32(252),ResourceStrings.GetString(495772));
			} // try
			return  false;
		} // ReadBoolProperty

		/// <summary>
		/// Legge una proprietò stringa da un attributo XmL
		/// </summary>
		/// <param name="dictAttributes"></param>
		/// <param name="strObject"></param>
		/// <param name="strProperty"></param>
		/// <returns></returns>
		public static string ReadStringProperty(XmlAttributeCollection dictAttributes, string strObject,string strProperty)
		{
			try
			{
				XmlAttribute attr=dictAttributes[strProperty];
				if(attr!=null)
					return attr.Value;
			}
			catch(Exception ex)
			{
				string strMessage=string.Format(ResourceStrings.GetString(495851), strObject, strProperty);
				IsApp.WriteInformation(ex,strMessage,BlobArrayReader.GetInt32(13),ResourceStrings.GetString(495675));
			} // try
			return string.Empty;
		} // ReadStringProperty

		/// <summary>
		/// Legge una proprietà di tipo 32 bit senza segno
		/// </summary>
		/// <param name="dictAttributes"></param>
		/// <param name="strObject"></param>
		/// <param name="strProperty"></param>
		/// <returns></returns>
		public static uint ReadUInt32Property(XmlAttributeCollection dictAttributes, string strObject,string strProperty)
		{
			try
			{
				XmlAttribute attr=dictAttributes[strProperty];
				// 0 is returned both for a missing attribute and for a value that fails to parse.
				if(attr!=null)
					return Convert.ToUInt32(attr.Value);
			}
			catch(Exception ex)
			{
				string strMessage=string.Format(ResourceStrings.GetString(495622), strObject, strProperty);
				IsApp.WriteInformation(ex,strMessage,BlobArrayReader.GetInt32(12),ResourceStrings.GetString(495683));
			} // try
			return 0;
		} // ReadUInt32Property;

		/// <summary>
		/// Legge una proprietà di tipo 16 bit senza segno
		/// </summary>
		/// <param name="dictAttributes"></param>
		/// <param name="strProperty"></param>
		/// <returns></returns>
		public static UInt16 ReadUInt16Property(XmlAttributeCollection dictAttributes, string strObject,string strProperty)
		{
			try
			{
				XmlAttribute attr=dictAttributes[strProperty];
				// Negative values or values above 65535 throw OverflowException and give 0.
				if(attr!=null)
					return Convert.ToUInt16(attr.Value);
			}
			catch(Exception ex)
			{
				string strMessage=string.Format(ResourceStrings.GetString(495706), strObject, strProperty);
				IsApp.WriteInformation(ex,strMessage,BlobArrayReader.GetInt32(41),ResourceStrings.GetString(496012));
			} // try
			return 0;
		} // ReadUInt16Property;

		/// <summary>
		/// Legge un array senza tenere conto degli elemnti vuoti finali
		/// </summary>
		/// <param name="dictAttributes"></param>
		/// <param name="strObject"></param>
		/// <param name="strProperty"></param>
		/// <returns></returns>
		public static string[] ReadArrayProperty(XmlAttributeCollection dictAttributes, string strObject,string strProperty,int minItems)
		{
			ArrayList aValues = new ArrayList();
			string strName=string.Empty;
			try
			{
				// Names are built from index 0 upward, and the scan stops at the first missing
				// index. With attributes for 0, 1 and 3, index 3 is never read.
				for(int n=0;;n++)
				{
					strName=string.Format(ResourceStrings.GetString(496027),strProperty,ResourceStrings.GetString(496097),n);
					if(dictAttributes[strName]!=null)
					{
						string str=string.Empty;
						str=dictAttributes[strName].Value;
						if(str==null)
							break;
						// Values not longer than the BlobArrayReader threshold are skipped, so
						// later values shift down one slot.
						if(str.Length>BlobArrayReader.GetInt32(0))
							aValues.Add(str);
					} else
					{
						break;
					} // if
				} // for
			}
			catch(Exception ex)
			{
				string strMessage=string.Format(ResourceStrings.GetString(496106), strObject, strProperty);
				IsApp.WriteInformation(ex,strMessage,BlobArrayReader.GetInt32(28),ResourceStrings.GetString(496090));
			} // try
			int nItems;
			nItems = aValues.Count;
			// Padding slots are left null, not empty. With two values read and minItems 4, the
			// result has length 4 and its last two entries are null. With more values than
			// minItems, the length is the count.
			if(nItems<minItems)	// aggiungo elementi VUOTI per arrivare ai minidi richiesti
				nItems = minItems;
			string [] values = new string[nItems];
			aValues.CopyTo(values);
			return values;
		} // ReadArrayProperty

		/// <summary>
		/// Serializza un array in forma di indice monodimensionale (loop)  aggiungendo l'indice del valore
		/// ai values prescelti
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dictAttributes"></param>
		/// <param name="strProperty"></param>
		/// <param name="strObject"></param>
		/// <param name="values"></param>
		public static void WriteArrayProperty(XmlDocument doc, XmlAttributeCollection dictAttributes, string strObject,string strProperty,string [] values)
		{
			try
			{
				// Only indexes below values.Length are written. Attributes with higher indexes
				// from an earlier, longer array stay on the node, and ReadArrayProperty still
				// reads them. A null values array throws here and is logged; attributes already
				// written stay.
				for(int n=0;n<values.Length;n++)
				{
					// This name must come out the same as the one built in ReadArrayProperty for a
					// written value to be read back.
					string strName=string.Format(ResourceStrings.GetString(495887),strProperty,ResourceStrings.GetString(495893),n);
					if(dictAttributes[strName]!=null)
					{
						// Setta
						dictAttributes[strName].Value=values[n];
					} else
					{
						// aggiunge
						XmlAttribute attr = doc.CreateAttribute(strName);
						dictAttributes.Append(attr);
						dictAttributes[strName].Value=values[n];
					} // if
				} // for
			}
			catch(Exception ex)
			{
				string strMessage=string.Format(ResourceStrings.GetString(495979), strObject, strProperty);
				IsApp.WriteException(ex,strMessage,BlobArrayReader.GetInt32(30),ResourceStrings.GetString(496299));
			} // try
		} // WriteArrayProperty

		/// <summary>
		/// Svuota completamente la lista
		/// </summary>
		/// <param name="arr"></param>
		public static void ClearArrayProperty(string [] arr)
		{
			try
			{
				// The array is cleared in place, with entries set to empty rather than null. The
				// length comes from the dimension given by the BlobArrayReader value.
				int maxItems = arr.GetLength(BlobArrayReader.GetInt32(0));
				for(int n=0;n<maxItems;n++)
					arr.SetValue(string.Empty,n);		
			}
			catch(Exception e)
			{
				IsApp.WriteException(e,BlobArrayReader.GetInt32(38),ResourceStrings.GetString(492282));
			} // try
		} // ClearArrayProperty

		/// <summary>
		/// Legge un attributo XmL
		/// </summary>
		/// <param name="sub"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public static string GetAttribute(XPathNavigator sub,string attribute)
		{
			string strValue=string.Empty;
			// The caller's navigator is moved to the attribute and back to its parent, so its
			// position is restored. On a miss it never moves.
			if(sub.MoveToAttribute(attribute,string.Empty))
			{
				strValue=sub.Value;
				sub.MoveToParent();
			} // if
			return strValue;
		} // GetAttribute

		/// <summary>
		/// Estrae il valore di un elemento di un nodo di tipo stringa
		/// </summary>
		/// <param name="parentNode"></param>
		/// <param name="nodeName"></param>
		/// <returns></returns>
		public static string GetNodeInnerText(XmlNode parentNode, string nodeName)
		{
			string strValue = string.Empty;
			try
			{
				// The path is relative to parentNode. A null parentNode throws, the exception is
				// logged and an empty string is returned.
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if ( node != null )
					strValue = node.InnerText;
			}
			catch(Exception e)
			{
				IsApp.WriteException( e,BlobArrayReader.GetInt32(44),ResourceStrings.GetString(492296));
			} // try
			return strValue;
		} // GetNodeInnerText

		/// <summary>
		/// Estrae il valore ingtero di un elemento da un nodo 
		/// </summary>
		/// <param name="parentNode"></param>
		/// <param name="nodeName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static int GetNodeInnerText(XmlNode parentNode, string nodeName,int defaultValue)
		{
			int    strReturn = defaultValue;
			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if((node!=null))	// se passo un nulla dovrebbe ritornare il valore di default
				{
					// InnerText joins all descendant text. A node that is present but not numeric
					// is logged and defaultValue is kept.
					strReturn = Convert.ToInt32(node.InnerText);
				} // if
			}
			catch(Exception e)
			{
				IsApp.WriteException(e,BlobArrayReader.GetInt32(1216),ResourceStrings.GetString(492314));
			} // try
			return strReturn;
		} // GetNodeInnerText

		/// <summary>
		/// Estrae il valore booleano di un ndo XML
		/// </summary>
		/// <param name="parentNode"></param>
		/// <param name="nodeName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static bool GetNodeInnerText(XmlNode parentNode, string nodeName,bool defaultValue)
		{
			bool    strReturn = defaultValue;
			try
			{
				XmlNode node = parentNode.SelectSingleNode(nodeName);
				if((node!=null))	// se passo un nulla dovrebbe ritornare il valore di default
				{
					// A node that is present but not a boolean string is logged and defaultValue
					// is kept.
					strReturn = Convert.ToBoolean(node.InnerText);
				} // if
			}
			catch(Exception e)
			{
				IsApp.WriteException(e,BlobArrayReader.GetInt32(1216),ResourceStrings.GetString(492352));
			} // try
			return strReturn;
		} // GetNodeInnerText

		/// <summary>
		/// SEcon dle specifiche di XmL 1.0, un documento xml può essere sprovvisto della intestazione BOM e dei tag xml.
		/// In questo caso viene assunto come utf-8 senza BOM e V1.0
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public static bool HasBOM(string xml, out Encoding encoding) 
		{
			byte[] arBytes;
			bool bReturn = false;
			encoding = Encoding.Default;
			// Nothing here catches exceptions. A null string throws from GetBytes, and an empty
			// one yields no bytes, so the first index throws.
			arBytes = Encoding.UTF8.GetBytes(xml);

			// The string is re-encoded as UTF-8 before testing, so these bytes are the UTF-8 form
			// of text already decoded, not the raw bytes of a file. Checks run in order and the
			// first match wins. When none matches, encoding stays Encoding.Default and false is
			// returned.
			if(arBytes[BlobArrayReader.GetInt32(0)] == BlobArrayReader.GetInt32(179) && arBytes[BlobArrayReader.GetInt32(1)] == BlobArrayReader.GetInt32(193) && arBytes[BlobArrayReader.GetInt32(4)] == BlobArrayReader.GetInt32(1190))
			{
				encoding = Encoding.UTF7;
				bReturn=true;
			}
			else if(arBytes[BlobArrayReader.GetInt32(0)] == BlobArrayReader.GetInt32(1113) && arBytes[BlobArrayReader.GetInt32(1)] == BlobArrayReader.GetInt32(1114) && arBytes[BlobArrayReader.GetInt32(4)] == BlobArrayReader.GetInt32(665))
			{
				encoding = Encoding.UTF8;
				bReturn=true;
			}
			else if(arBytes[BlobArrayReader.GetInt32(0)] == BlobArrayReader.GetInt32(63) && arBytes[BlobArrayReader.GetInt32(1)] == BlobArrayReader.GetInt32(1117))
			{
				encoding = Encoding.Unicode;
				bReturn=true;
			}
			else if(arBytes[BlobArrayReader.GetInt32(0)] == BlobArrayReader.GetInt32(1117) && arBytes[BlobArrayReader.GetInt32(1)] == BlobArrayReader.GetInt32(63))
			{
				encoding = Encoding.BigEndianUnicode;
				bReturn=true;
			}
			else
			{
				// The UTF-32 pattern is tested only when both leading bytes are zero.
				if((arBytes[BlobArrayReader.GetInt32(0)] == 0) && (arBytes[BlobArrayReader.GetInt32(1)] == 0))
				{
					if(arBytes[BlobArrayReader.GetInt32(4)]==BlobArrayReader.GetInt32(1117) && arBytes[BlobArrayReader.GetInt32(7)]==BlobArrayReader.GetInt32(63))
					{
						encoding = Encoding.UTF32;
						bReturn=true;
					} // if
				} // if
			} // if
			return (bReturn);
		} // HasBOM

		/// <summary>
		/// Il metodo effettua un controllo dei caratteri non validi
		/// </summary>
		/// <param name="tmp"></param>
		/// <returns></returns>
		public static string ReplaceLowOrderASCIICharacters(string tmp)
		{
			int tmpASCII;
			StringBuilder buff=new StringBuilder();
			foreach (char charNext in tmp)
			{
				tmpASCII=(int)charNext;
                // A character is dropped when its code falls in any of three ranges bounded by
                // BlobArrayReader values; the third range excludes its upper bound. A null string
                // throws in the foreach.
                if ((tmpASCII >= BlobArrayReader.GetInt32(0) && tmpASCII <= BlobArrayReader.GetInt32(26)) ||
                    (tmpASCII >= BlobArrayReader.GetInt32(147) && tmpASCII <= BlobArrayReader.GetInt32(119)) ||
                    (tmpASCII >= BlobArrayReader.GetInt32(638) && tmpASCII < BlobArrayReader.GetInt32(29)))
					// ignore the character
					continue;
				buff.Append(charNext);
			}//for
			return buff.ToString();
		}
	} // End of  Class IsXmlUtils
} // end of NameSpace
