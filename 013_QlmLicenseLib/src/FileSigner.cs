/*
 * Copies a given file under a derived name and passes the copy, with a product's key, to a signing
 * routine, then logs the outcome. Main reads named arguments, looks up the product by three ids,
 * and stops early when an argument is missing or no product is found. doSign reads a file as text,
 * loads an RSA private key sized from the key file, and overwrites the file with the generated
 * string. updateMembershipData loads an XML file, searches the root's children for a name
 * containing a fixed text, and hands the document and a string to a save step.
 */
using System;
using System.Collections;
using System.Xml;
using IsUtils;
using QlmServerUtils;

internal class FileSigner
{
  private const string	ProgramName = "QlmSignFile";

  /// <summary>
  /// Runs before Main, because a static constructor fires before any static member is first used.
  /// </summary>
  static FileSigner()
  {
    StaticInitializer.vak();
    ConfigLoader.uzz();
  }

  private static void Main(string[] a)
  {
    string				code;
    int				prodid1, prodid2, prodid3;
    string				sourceFile;
    bool					add90day;
    IsRSACrypt.ESignatureAlgorithm	signAlgorithm;
    QlmProduct				qlmProduct;
    string				toBeSigned;
    string				signString = null;
    int				argIndex = 0;

    try
    {
      code = ArgumentFinder.vhi(a, StringTable.uza(4517), ref argIndex);

      // The algorithm and the 90-day flag fall back to defaults (1 and false). The other arguments
      // use null or -1 to mark absence, and the check below tests for that.
      signAlgorithm = (IsRSACrypt.ESignatureAlgorithm)ArgumentIntParser.vhk(a, StringTable.uza(4613), 1, ref argIndex);

      prodid1 = ArgumentIntParser.vhk(a, StringTable.uza(6388), -1, ref argIndex);

      sourceFile = ArgumentFinder.vhi(a, StringTable.uza(6323), ref argIndex);

      prodid3 = ArgumentIntParser.vhk(a, StringTable.uza(6692), -1, ref argIndex);

      add90day = ArgumentBoolParser.vhm(a, StringTable.uza(6701), false, ref argIndex);

      prodid2 = ArgumentIntParser.vhk(a, StringTable.uza(6685), -1, ref argIndex);

      // If any required argument is missing, the run ends through the exit handler without
      // signing.
      if ((StringChecks.vho(code)) || (prodid2 == -1)  	||
          (prodid3 == -1) || (prodid1 == -1)  	||
	   StringChecks.vho(sourceFile))
      {
        ExitHandler.vhq();
        return;
      }

      QlmProductMgr prodMgr = ProductManagerFactory.vhs();
      ProductManagerInitializer.vhu(prodMgr, code);
      // The ids are passed in the order prodid2, prodid3, prodid1, the same order used by the
      // error message below.
      qlmProduct = ProductLoader.vhw(prodMgr, prodid2, prodid3, prodid1);
      if(ObjectNullCheck.vhy(qlmProduct, null))
      {
          ErrorLogger2.vic(MessageFormatter.via(StringTable.uza(6656), prodid2, prodid3, prodid1));
          return;
      }
      string	extension = FileExtensionGetter.vie(sourceFile);
      // Signing is applied to this copy, not to sourceFile itself.
      toBeSigned = PathCombiner.vim(PathResolver2.vig(sourceFile),
                                    StringFormatter.vik(DirectoryNameReader.vii(sourceFile), StringTable.uza(6857), extension));
      FileCopier.vio(sourceFile, toBeSigned);
      // A true result logs a message naming the copy's path. Otherwise, whatever the call left in
      // signString is logged.
      if(SignatureVerifier.vis(toBeSigned, ProductKeyProvider.viq(qlmProduct), add90day, signAlgorithm, ref signString))
      {
        ErrorLogger2.vic(MessageFormatter2.viu(StringTable.uza(7488), toBeSigned));
	return;
      }
      ErrorLogger2.vic(signString);
    }
    catch (Exception ex)
    {
      // Exceptions are logged and then routed to the same exit handler as bad arguments.
      ErrorLogger2.vic(ExceptionFormatter.viw(ex));
      ExitHandler.vhq();
    }
  }

  static void updateMembershipData(string xmlFile, string lkString)
  {
    bool	found = false;
    XmlNode targetNode = null;

    XmlDocument	doc = XmlDocumentFactory.viy();
    try
    {
      XmlTextReader reader = XmlReaderFactory.vja(xmlFile);
      try
      {
        XmlReaderLoader.vjc(reader);
        XmlDocumentLoader4.vje(doc, reader);

        targetNode = RootNodeFetcher.vjg(doc);
        NamespaceRegistrar.vjo(NamespaceManagerFactory.vjk(DocumentNameTables.vji(doc)), StringTable.uza(7557), NodeAttributeReader.vjm(targetNode));

        IEnumerator nodes = ChildNodeEnumerators.vjs(ChildNodeProvider.vjq(targetNode));
        try
        {
          // Only the first matching child is handled, because break stops the scan.
          while (EnumeratorMoveNext4.vke(nodes))
          {
            XmlNode node1 = (XmlNode)EnumeratorCurrent5.vju(nodes);
            if(!StringContainsChecker2.vjy(AttributeNameReader.vjw(node1), StringTable.uza(7565)))
	      continue;
	    XmlNodeAppender2.vka(targetNode, node1);
	    BackupCreator.vkc(doc, lkString);
	    found = true;
	    break;
          }
        }
        finally
        {
          // The child-node enumerator is released only if it implements IDisposable.
          IDisposable disposable = nodes as IDisposable;
          if (disposable != null)
          {
            DisposableReleaser.vkg(disposable);
          }
        }

        // The save step also runs when no child matched, so it is called exactly once on either
        // path.
        if(!found)
        {
          BackupCreator.vkc(doc, lkString);
        }
      }
      finally
      {
        if (reader != null)
        {
          DisposableReleaser.vkg(reader);
        }
      }
    }
    catch (Exception ex)
    {
      ErrorLogger2.vic(ExceptionFormatter.viw(ex));
    }
  }

  internal static bool doSign(string toBeSigned, string privateKeyFile, bool add90day,
                                       IsRSACrypt.ESignatureAlgorithm signAlgorithm, out string err)
  {
    // Stays false unless every step finishes. Any exception leaves it false and puts the formatted
    // exception in err.
    bool 	retRes = false;

    err = string.Empty;
    try
    {
      string ver = FileCipher.vkk(toBeSigned, EncodingCatalog.vki());
      // The key size is read from the key file so that the RSA object matches the key imported
      // next.
      int keySize = SignatureHashCalculator.vkm(privateKeyFile);
      IsRSACrypt rsa = RsaCryptFactory.vko(string.Empty, keySize);
      RsaKeyImporter.vkq(rsa, privateKeyFile);
      string lkString = SignatureGenerator.vks(rsa, ver, add90day, signAlgorithm);
      // Overwrites the input file with the generated string, using the same encoding that was used
      // to read it.
      FileWriter.vku(toBeSigned, lkString, EncodingCatalog.vki());
      retRes = true;
    }
    catch (Exception ex)
    {
      err = ExceptionFormatter.viw(ex);
    }
    return retRes;
  }

  internal static void writeMessage()
  {
    ErrorLogger2.vic(StringTable.uza(7201));
  }
}
