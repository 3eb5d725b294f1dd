/*
 * Builds an XML fragment through one writer that is tied to an in-memory stream, and counts the
 * elements and attributes added to it. It can return the fragment as bytes or as a string. The
 * static Load goes the other way: it parses a fragment and gathers node attributes into a
 * Hashtable. Load reports failures as text in errorMessage instead of throwing.
 */
using System.Xml;
using System.Text;

namespace PelreBex;

public class IsXmlArgument
{
	private const string TypeName = "IsXmlArgument";
	private System.Xml.XmlTextWriter writer;
	private System.IO.MemoryStream stream;
	private int numElements;
	private int numAttributes;

	public int NumElements
	{
		get
		{
			return numElements;
		}
		set
		{
			numElements = value;
		}
	}

	public int NumAttributes
	{
		get
		{
			return numAttributes;
		}
		set
		{
			numAttributes = value;
		}
	}

	/// <summary>
	/// Each instance creates one stream and one writer here, and every Add and Get method shares
	/// them, so the fragment grows across calls.
	/// </summary>
	public IsXmlArgument()
	{
		stream = StreamFactory.wks();
		System.Text.Encoding encoding = EncodingSelector.xgf(false);
		writer = XmlTextWriterFactory.yak(stream, encoding);
		XmlAttributeWriter.xbx(writer, StringTable.uza(13780), StringTable.uza(13784));
	}

	public byte[] GetByteFragment()
	{
		{
			XmlStartWriter.xcj(writer);
			string fragment = SingletonHolder012.yne(this);
			return Utf8Encoder.wds(SingletonHolder013.yng(false, false), fragment);
		}
	}

	public string GetStringFragment()
	{
		{
			XmlStartWriter.xcj(writer);
			// The string is decoded from the stream's contents, starting at offset 0 and running
			// for the stream's length.
			return SingletonHolder015.ynk(EncodingCatalog.vki(), SingletonHolder014.yni(stream), 0, (int)StreamLengthProvider.wso(stream));
		}
	}

	public void AddElement(string tag, string innerText)
	{
		// The count goes up before the write call, so it still rises if that call throws.
		numElements++;
		SingletonHolder016.ynm(writer, tag, innerText);
	}

	public void AddFullElement(string tag)
	{
		numElements++;
		XmlDeclarationWriter.xcf(writer, tag);
	}

	public void EndFullElement()
	{
		// Leaves NumElements unchanged, because only element openings are counted.
		SingletonHolder017.yno(writer);
	}

	public void AddAttribute(string attribute, string val)
	{
		XmlAttributeWriter2.xdd(writer, attribute, val);
		// Unlike the element methods, this count goes up only after the write call has returned.
		numAttributes++;
	}

	public static System.Collections.Hashtable Load(string fragment, out string errorMessage)
	{
		// The caller gets back whatever was collected, even after errors, so an empty table can
		// mean an empty fragment or one that failed to load.
		System.Collections.Hashtable result = HashtableFactory.xbh();
		errorMessage = string.Empty;
		try
		{
			{
				System.Xml.XmlDocument document = XmlDocumentFactory.viy();
				SingletonHolder018.ynq(document, null);
				XmlDocumentLoader2.xct(document, fragment);
				for (System.Xml.XmlNode node = SingletonHolder019.yns(document); node != null; node = SingletonHolder020.ynu(node))
				{
					// A failure on one node is recorded, and the loop then moves on to the next
					// sibling.
					try
					{
						{
							if (XmlNodeWrapper.xos(node) != null)
							{
								System.Collections.IEnumerator enumerator = AttributeEnumeratorSource.xue(XmlNodeWrapper.xos(node));
								try
								{
									while (EnumeratorMoveNext4.vke(enumerator))
									{
										System.Xml.XmlAttribute attribute = (System.Xml.XmlAttribute)EnumeratorCurrent5.vju(enumerator);
										try
										{
											// Stores each attribute under its name, with its value
											// as the entry.
											HashtableSetter.wzv(result, AttributeNameReader.vjw(attribute), AttributeValueReader.ycs(attribute));
										}
										catch (System.Exception attributeException)
										{
											errorMessage = StringConcatenator.vms(errorMessage, ExceptionFormatter.viw(attributeException));
										}
									}
								}
								finally
								{
									System.IDisposable disposable = enumerator as System.IDisposable;
									if (disposable != null)
									{
										DisposableReleaser.vkg(disposable);
									}
								}
							}
						}
					}
					catch (System.Exception nodeException)
					{
						errorMessage = StringConcatenator.vms(errorMessage, ExceptionFormatter.viw(nodeException));
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			errorMessage = StringConcatenator.vms(errorMessage, ExceptionFormatter.viw(ex));
		}
		return result;
	}
}
