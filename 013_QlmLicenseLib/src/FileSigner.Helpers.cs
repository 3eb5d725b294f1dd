// Missing classes of the project's own, written from their one caller (FileSigner.cs of this part): each holds the
// single call that FileSigner makes through it. StaticInitializer and ConfigLoader are the set-up of the hidden-string
// lookup (StringTable, whose decoder and data are missing; see StringTable.uza.cs): the stand-in has nothing to set up.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using IsUtils;
using QlmServerUtils;

internal static class StaticInitializer
{
  public static void vak()
  {
  }
}

internal static class ConfigLoader
{
  public static void uzz()
  {
  }
}

internal static class ArgumentFinder
{
  /// <summary>The value after the switch (found as UtArgs finds it, argIndex gets its position), or null.</summary>
  public static string vhi(string[] a, string name, ref int argIndex)
  {
    int pos = UtArgs.GetArgValue(a, name, ref argIndex);
    if (pos < 0 || pos + 1 >= a.Length)
      return null;
    return a[pos + 1];
  }
}

internal static class ArgumentIntParser
{
  /// <summary>The number after the switch, or defaultValue when the switch or a number is absent.</summary>
  public static int vhk(string[] a, string name, int defaultValue, ref int argIndex)
  {
    int value;
    if (!int.TryParse(ArgumentFinder.vhi(a, name, ref argIndex), out value))
      return defaultValue;
    return value;
  }
}

internal static class ArgumentBoolParser
{
  /// <summary>The true/false after the switch, or defaultValue when the switch or such a value is absent.</summary>
  public static bool vhm(string[] a, string name, bool defaultValue, ref int argIndex)
  {
    bool value;
    if (!bool.TryParse(ArgumentFinder.vhi(a, name, ref argIndex), out value))
      return defaultValue;
    return value;
  }
}

internal static class ExitHandler
{
  public static void vhq()
  {
    FileSigner.writeMessage();
  }
}

internal static class ProductManagerFactory
{
  public static QlmProductMgr vhs()
  {
    return new QlmProductMgr();
  }
}

internal static class ProductManagerInitializer
{
  /// <summary>Loads the products from the products file named by the code argument.</summary>
  public static void vhu(QlmProductMgr prodMgr, string code)
  {
    prodMgr.Load(code);
  }
}

internal static class ProductLoader
{
  public static QlmProduct vhw(QlmProductMgr prodMgr, int productID, int majorVersion, int minorVersion)
  {
    return prodMgr.FindProduct(productID, majorVersion, minorVersion);
  }
}

internal static class ObjectNullCheck
{
  public static bool vhy(object a, object b)
  {
    return ReferenceEquals(a, b);
  }
}

internal static class ErrorLogger2
{
  public static void vic(string message)
  {
    Console.WriteLine(message);
  }
}

internal static class MessageFormatter
{
  public static string via(string format, object arg0, object arg1, object arg2)
  {
    return string.Format(format, arg0, arg1, arg2);
  }
}

internal static class MessageFormatter2
{
  public static string viu(string format, object arg0)
  {
    return string.Format(format, arg0);
  }
}

internal static class ExceptionFormatter
{
  public static string viw(Exception ex)
  {
    return ex.Message;
  }
}

internal static class FileExtensionGetter
{
  public static string vie(string path)
  {
    return Path.GetExtension(path);
  }
}

internal static class PathResolver2
{
  public static string vig(string path)
  {
    return Path.GetDirectoryName(path);
  }
}

internal static class DirectoryNameReader
{
  public static string vii(string path)
  {
    return Path.GetFileNameWithoutExtension(path);
  }
}

internal static class StringFormatter
{
  public static string vik(string a, string b, string c)
  {
    return string.Concat(a, b, c);
  }
}

internal static class PathCombiner
{
  public static string vim(string a, string b)
  {
    return Path.Combine(a, b);
  }
}

internal static class FileCopier
{
  public static void vio(string source, string destination)
  {
    File.Copy(source, destination);
  }
}

internal static class ProductKeyProvider
{
  public static string viq(QlmProduct product)
  {
    return product.MobilePrivateKey;
  }
}

internal static class SignatureVerifier
{
  public static bool vis(string toBeSigned, string privateKey, bool add90day, IsRSACrypt.ESignatureAlgorithm signAlgorithm, ref string err)
  {
    return FileSigner.doSign(toBeSigned, privateKey, add90day, signAlgorithm, out err);
  }
}

internal static class XmlDocumentFactory
{
  public static XmlDocument viy()
  {
    return new XmlDocument();
  }
}

internal static class XmlReaderFactory
{
  public static XmlTextReader vja(string xmlFile)
  {
    return new XmlTextReader(xmlFile);
  }
}

internal static class XmlReaderLoader
{
  public static void vjc(XmlTextReader reader)
  {
    reader.MoveToContent();
  }
}

internal static class XmlDocumentLoader4
{
  public static void vje(XmlDocument doc, XmlReader reader)
  {
    doc.Load(reader);
  }
}

internal static class RootNodeFetcher
{
  public static XmlNode vjg(XmlDocument doc)
  {
    return doc.DocumentElement;
  }
}

internal static class DocumentNameTables
{
  public static XmlNameTable vji(XmlDocument doc)
  {
    return doc.NameTable;
  }
}

internal static class NamespaceManagerFactory
{
  public static XmlNamespaceManager vjk(XmlNameTable nameTable)
  {
    return new XmlNamespaceManager(nameTable);
  }
}

internal static class NodeAttributeReader
{
  public static string vjm(XmlNode node)
  {
    return node.NamespaceURI;
  }
}

internal static class NamespaceRegistrar
{
  public static void vjo(XmlNamespaceManager manager, string prefix, string uri)
  {
    manager.AddNamespace(prefix, uri);
  }
}

internal static class ChildNodeProvider
{
  public static XmlNodeList vjq(XmlNode node)
  {
    return node.ChildNodes;
  }
}

internal static class ChildNodeEnumerators
{
  public static IEnumerator vjs(XmlNodeList nodes)
  {
    return nodes.GetEnumerator();
  }
}

internal static class EnumeratorCurrent5
{
  public static object vju(IEnumerator e)
  {
    return e.Current;
  }
}

internal static class AttributeNameReader
{
  public static string vjw(XmlNode node)
  {
    return node.Name;
  }
}

internal static class StringContainsChecker2
{
  public static bool vjy(string text, string value)
  {
    return text.Contains(value);
  }
}

internal static class XmlNodeAppender2
{
  public static XmlNode vka(XmlNode parent, XmlNode child)
  {
    return parent.AppendChild(child);
  }
}

internal static class BackupCreator
{
  public static void vkc(XmlDocument doc, string filename)
  {
    doc.Save(filename);
  }
}

internal static class EnumeratorMoveNext4
{
  public static bool vke(IEnumerator e)
  {
    return e.MoveNext();
  }
}

internal static class DisposableReleaser
{
  public static void vkg(IDisposable disposable)
  {
    disposable.Dispose();
  }
}

internal static class EncodingCatalog
{
  public static Encoding vki()
  {
    return new UTF8Encoding(false);
  }
}

internal static class FileCipher
{
  public static string vkk(string path, Encoding encoding)
  {
    return File.ReadAllText(path, encoding);
  }
}

internal static class SignatureHashCalculator
{
  /// <summary>The key size of the private key (IsRSACrypt's judgement from its length).</summary>
  public static int vkm(string privateKey)
  {
    return IsRSACrypt.GetBitStrengthFromPrivateKey(privateKey);
  }
}

internal static class RsaCryptFactory
{
  public static IsRSACrypt vko(string containerName, int bitStrength)
  {
    return new IsRSACrypt(containerName, bitStrength);
  }
}

internal static class RsaKeyImporter
{
  public static void vkq(IsRSACrypt rsa, string privateKey)
  {
    rsa.PrivateKey = privateKey;
  }
}

internal static class SignatureGenerator
{
  public static string vks(IsRSACrypt rsa, string text, bool writeBOM, IsRSACrypt.ESignatureAlgorithm signAlgorithm)
  {
    return rsa.SignXml(text, writeBOM, signAlgorithm);
  }
}

internal static class FileWriter
{
  public static void vku(string path, string text, Encoding encoding)
  {
    File.WriteAllText(path, text, encoding);
  }
}
