/*
 * Keeps an XML license store at dbPath. It can add an entry for a node name, delete one or several
 * entries whose stored name matches without regard to case, look up one entry while counting
 * entries, and collect entries that have gone stale. The write paths load an XmlDocument through
 * LicenseDocumentReader.qrl while holding a handle from ctz.qtb keyed by dbDigest, and a finally
 * block disposes that handle before the method returns or throws. The read paths open dbPath as a
 * read-only XPathDocument. Most methods report exceptions through ErrorReporter.neb and rethrow
 * them, but the retry wrappers swallow them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
	public partial class QlmFloatingLicenseMgr : QlmFloatingBase
	{
		/// <summary>
		/// Adds a new license element for nodeName with five attributes and hands the document to
		/// bvf.ovl. It returns true on success and also when ctb.qrf says no entry should be added,
		/// so failures show up only as rethrown exceptions.
		/// </summary>
		private bool SaveLicenseXml(string nodeName)
		{
			StoreHandle storeHandle = null;
			int existingCount = 0;
			try
			{
				string path = StringJoiner.jtx(dbPath, ResourceStringLookup.jkz(48998));
				// When FileChecker.lod rejects the joined path, csi.qpt(this) runs before the
				// handle is taken.
				if (!FileChecker.lod(path))
				{
					csi.qpt(this);
				}
				storeHandle = ctz.qtb(dbDigest, nodeName);
				try
				{
					// An early return here still passes through the inner finally, so the handle
					// is disposed.
					if (ctb.qrf(this, nodeName, false, ref existingCount))
					{
						return true;
					}
					XmlDocument doc = LicenseDocumentReader.qrl(this);
					XmlNode licensesNode = XmlChildSelector.ofm(doc, ResourceStringLookup.jkz(46741));
					XmlElement licenseElement = XmlNodeSelector.ouo(doc, ResourceStringLookup.jkz(46663));
					XmlDocumentSaver.oum(licensesNode, licenseElement);

					// Each of the five blocks creates an attribute, sets its value and attaches it
					// through bvk.ovv. They hold the node name, the current time in a fixed
					// format, a qrv-wrapped constant, a qrv-wrapped DateTime.MinValue formatted
					// with the kqm culture, and a second qrv-wrapped constant.
					XmlAttribute xmlAttribute = bvi.ovr(doc, ResourceStringLookup.jkz(46211));
					bvj.ovt(xmlAttribute, nodeName);
					bvk.ovv(OwnerDocumentResolver.ogg(licenseElement), xmlAttribute);

					xmlAttribute = bvi.ovr(doc, ResourceStringLookup.jkz(46601));
					DateTime now = ClockProvider.nqt();
					bvj.ovt(xmlAttribute, TimestampFormatter.las(ref now, ResourceStringLookup.jkz(46823)));
					bvk.ovv(OwnerDocumentResolver.ogg(licenseElement), xmlAttribute);

					xmlAttribute = bvi.ovr(doc, ResourceStringLookup.jkz(46238));
					bvj.ovt(xmlAttribute, ValueWrapper.qrv(this, ResourceStringLookup.jkz(46701)));
					bvk.ovv(OwnerDocumentResolver.ogg(licenseElement), xmlAttribute);

					xmlAttribute = bvi.ovr(doc, ResourceStringLookup.jkz(46658));
					DateTime minValue = DateTime.MinValue;
					bvj.ovt(xmlAttribute, ValueWrapper.qrv(this, DateFormatter.llj(ref minValue, ResourceStringLookup.jkz(46823), CultureProvider.kqm())));
					bvk.ovv(OwnerDocumentResolver.ogg(licenseElement), xmlAttribute);

					xmlAttribute = bvi.ovr(doc, ResourceStringLookup.jkz(46728));
					bvj.ovt(xmlAttribute, ValueWrapper.qrv(this, ResourceStringLookup.jkz(46744)));
					bvk.ovv(OwnerDocumentResolver.ogg(licenseElement), xmlAttribute);

					bvf.ovl(doc, dbPath);
				}
				finally
				{
					if (storeHandle != null)
					{
						DisposeHelper.jud(storeHandle);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.neb(1, 65, ResourceStringLookup.jkz(46230), ExceptionDescriber.jwp(ex));
				throw;
			}
			return true;
		}

		/// <summary>
		/// Removes the first entry whose selected name equals nodeName, ignoring case, and passes
		/// the document to bvf.ovl at once. It returns false and writes nothing if no entry
		/// matches.
		/// </summary>
		private bool RemoveLicenseNode(string nodeName)
		{
			bool operationSucceeded = false;
			try
			{
				StoreHandle storeHandle = ctz.qtb(dbDigest, nodeName);
				try
				{
					XmlDocument doc = LicenseDocumentReader.qrl(this);
					XPathNavigator xpathNavigator = cuo.quf(doc);
					XPathNodeIterator xpathNodeIterator = NodeMatcher.quh(xpathNavigator, ResourceStringLookup.jkz(46573));
					while (NodeExistsChecker.qup(xpathNodeIterator))
					{
						// This logs once for every entry visited, not only for the match.
						ErrorReporter.neb(4, 205, ResourceStringLookup.jkz(46491), StringFormatter2.jtz(ResourceStringLookup.jkz(46497), nodeName));
						XPathNavigator current = NavigatorSelector.quj(xpathNodeIterator);
						string text = XPathStringSelector.qul(current, ResourceStringLookup.jkz(46492), "");
						if (CaseInsensitiveMatcher.lkx(text, nodeName, true) == 0)
						{
							ErrorReporter.neb(4, 210, ResourceStringLookup.jkz(46491), StringFormatter2.jtz(ResourceStringLookup.jkz(46418), nodeName));
							cus.qun(current);
							bvf.ovl(doc, dbPath);
							operationSucceeded = true;
							// Stopping here means duplicate entries for the same name survive, and
							// only one write happens.
							break;
						}
					}
				}
				finally
				{
					if (storeHandle != null)
					{
						DisposeHelper.jud(storeHandle);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.neb(1, 70, ResourceStringLookup.jkz(46491), ExceptionDescriber.jwp(ex));
				throw;
			}
			return operationSucceeded;
		}

		/// <summary>
		/// Removes entries named in nodes and changes the caller's list: each matched name is taken
		/// out, so the names left over are the ones that found no entry.
		/// </summary>
		private bool RemoveLicenses(List<string> nodes)
		{
			bool operationSucceeded = false;
			try
			{
				// The handle is keyed by the _nodeName field, not by any name in the list.
				StoreHandle storeHandle = ctz.qtb(dbDigest, _nodeName);
				try
				{
					XmlDocument doc = LicenseDocumentReader.qrl(this);
					XPathNavigator xpathNavigator = cuo.quf(doc);
					XPathNodeIterator xpathNodeIterator = NodeMatcher.quh(xpathNavigator, ResourceStringLookup.jkz(45777));
					while (NodeExistsChecker.qup(xpathNodeIterator))
					{
						XPathNavigator current = NavigatorSelector.quj(xpathNodeIterator);
						string text = XPathStringSelector.qul(current, ResourceStringLookup.jkz(45701), "");
						int index = 0;
						List<string>.Enumerator enumerator = ListEnumerator.jvt(nodes);
						try
						{
							while (EnumeratorMoveNext.jvx(ref enumerator))
							{
								string name = EnumeratorCurrent3.jvv(ref enumerator);
								if (CaseInsensitiveMatcher.lkx(text, name, true) == 0)
								{
									cus.qun(current);
									// Deleting the current entry leaves the old iterator
									// unreliable, so the query restarts from the top. For example,
									// with nodes ["A","B"] and entries a, c, b: a is removed and
									// the list becomes ["B"]; the restart skips c and removes b;
									// the list is then empty.
									xpathNodeIterator = NodeMatcher.quh(xpathNavigator, ResourceStringLookup.jkz(45777));
									operationSucceeded = true;
									// index counts how far the enumerator has gone, so the matched
									// name is removed by its position.
									cuu.qur(nodes, index);
									// Breaking right after the list changes is required, because
									// the next MoveNext on a List<T> enumerator throws
									// InvalidOperationException once the list has been modified.
									break;
								}
								index++;
							}
						}
						finally
						{
							enumerator.Dispose();
						}
					}
					// The document is written only if at least one entry was removed.
					if (operationSucceeded)
					{
						bvf.ovl(doc, dbPath);
					}
				}
				finally
				{
					if (storeHandle != null)
					{
						DisposeHelper.jud(storeHandle);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.neb(1, 75, ResourceStringLookup.jkz(45696), ExceptionDescriber.jwp(ex));
				throw;
			}
			return operationSucceeded;
		}

		/// <summary>
		/// Calls NodeLookup.qsj up to LicenseCounter.qsz(this) times. After each exception,
		/// ContextSaver.qsx runs before the next attempt. It returns false when every attempt
		/// throws or the limit is zero or less, and it drops the found info.
		/// </summary>
		private bool ExecuteWithRetries(string nodeName, bool countAll, out int counter)
		{
			NodeInfo info = null;
			counter = 0;
			for (int attempt = 0; attempt < LicenseCounter.qsz(this); attempt++)
			{
				try
				{
					return NodeLookup.qsj(this, nodeName, countAll, ref info, ref counter);
				}
				catch
				{
					ContextSaver.qsx(ContextProvider2.qsv(this));
				}
			}
			return false;
		}

		private bool TryRequestWithRetries(string nodeName, bool countAll, out NodeInfo info, out int counter)
		{
			counter = 0;
			info = null;
			for (int attempt = 0; attempt < LicenseCounter.qsz(this); attempt++)
			{
				try
				{
					// This logs the _nodeName field on each attempt, not the nodeName parameter.
					ErrorReporter.neb(4, 115, ResourceStringLookup.jkz(45921), StringFormatter2.jtz(ResourceStringLookup.jkz(45843), _nodeName));
					return NodeLookup.qsj(this, nodeName, countAll, ref info, ref counter);
				}
				catch
				{
					ContextSaver.qsx(ContextProvider2.qsv(this));
				}
			}
			return false;
		}

		/// <summary>
		/// Collects the names of stale entries. It returns their count after passing the list to
		/// cvd.qvj, or -1 when none qualify. The ckp.qah setting is forced to false for the scan
		/// and put back to its previous value in the finally, even if the scan throws.
		/// </summary>
		private int CountActiveEntries()
		{
			int result = -1;
			bool previousState = cko.qaf(this);
			ckp.qah(this, false);
			try
			{
				try
				{
					XPathDocument xPathDocument = XmlDocumentOpener.qut(dbPath);
					XPathNavigator xPathNavigator = DocumentNavigatorFactory.quv(xPathDocument);
					List<string> list = ListFactory3.jwh();
					XPathNodeIterator xPathNodeIterator = NodeMatcher.quh(xPathNavigator, ResourceStringLookup.jkz(45165));
					while (NodeExistsChecker.qup(xPathNodeIterator))
					{
						XPathNavigator current = NavigatorSelector.quj(xPathNodeIterator);
						bool flag = cux.qux(this, current, ResourceStringLookup.jkz(43479), false, true);
						string text = XPathStringSelector.qul(current, ResourceStringLookup.jkz(41738), "");
						bool added = false;
						// A value of -1 from cuy.quz turns off the last-access test.
						if (cuy.quz(this) != -1)
						{
							string lastAccess = XPathStringSelector.qul(current, ResourceStringLookup.jkz(41744), "");
							if (!StringChecks.kqi(lastAccess))
							{
								try
								{
									DateTime lastAccessDate;
									try
									{
										lastAccessDate = DateParser.lkj(lastAccess, ResourceStringLookup.jkz(41098), CultureProvider.kqm());
									}
									catch
									{
										// If the culture-specific format fails, a second format is
										// tried with a null provider. If that also fails, the
										// outer catch treats the entry as stale.
										lastAccessDate = DateParser.lkj(lastAccess, ResourceStringLookup.jkz(41135), null);
									}
									TimeSpan timeSpan = DateDifference.llv(ClockProvider.nqt(), lastAccessDate);
									// The comparison is strict: when quz returns 30, a span that
									// qvb measures as 45 qualifies, but one of exactly 30 does
									// not.
									if (DurationCalculator.qvb(ref timeSpan) > cuy.quz(this))
									{
										ListAdder2.jwx(list, text);
										added = true;
									}
								}
								catch
								{
									ListAdder2.jwx(list, text);
									added = true;
								}
							}
						}
						// The age test runs only for entries not already added and whose flag
						// attribute reads true. This keeps any name from being listed twice.
						if (!added & flag)
						{
							DateTime startDate = cva.qvd(this, current, ResourceStringLookup.jkz(41055), DateTime.MinValue, true);
							int limit = cvb.qvf(this, current, ResourceStringLookup.jkz(41084), -1, true);
							TimeSpan age = DateDifference.llv(ClockProvider.nqt(), startDate);
							// Here the test is inclusive: an entry whose age in days equals the
							// limit qualifies. When the attributes are missing, the defaults
							// DateTime.MinValue and -1 are used.
							if (DaysElapsedReader.nqv(ref age) >= limit)
							{
								ListAdder2.jwx(list, text);
							}
						}
					}
					if (ListCounter.qvh(list) > 0)
					{
						result = ListCounter.qvh(list);
						cvd.qvj(this, list);
					}
				}
				catch (Exception ex)
				{
					ErrorReporter.neb(1, 80, ResourceStringLookup.jkz(41359), ExceptionDescriber.jwp(ex));
					throw;
				}
			}
			finally
			{
				ckp.qah(this, previousState);
			}
			return result;
		}

		/// <summary>
		/// Finds the first entry matching nodeName, ignoring case, and fills info from its
		/// attributes. counter counts every entry visited. With 5 entries and a match at the 2nd,
		/// counter is 2 when countAll is false and 5 when it is true. With no match, info stays
		/// null and counter is the total.
		/// </summary>
		private bool FindLicenseNode(string nodeName, bool countAll, out NodeInfo info, out int counter)
		{
			bool operationSucceeded = false;
			counter = 0;
			info = null;
			try
			{
				XPathDocument xPathDocument = XmlDocumentOpener.qut(dbPath);
				XPathNavigator xpathNavigator = DocumentNavigatorFactory.quv(xPathDocument);
				XPathNodeIterator xpathNodeIterator = NodeMatcher.quh(xpathNavigator, ResourceStringLookup.jkz(57173));
				while (NodeExistsChecker.qup(xpathNodeIterator))
				{
					counter = counter + 1;
					if (!operationSucceeded)
					{
						XPathNavigator current = NavigatorSelector.quj(xpathNodeIterator);
						string text = XPathStringSelector.qul(current, ResourceStringLookup.jkz(57097), "");
						if (CaseInsensitiveMatcher.lkx(text, nodeName, true) == 0)
						{
							operationSucceeded = true;
							info = cve.qvl();
							cvf.qvn(info, text);
							cvg.qvp(info, cux.qux(this, current, ResourceStringLookup.jkz(57092), false, true));
							cvh.qvr(info, cva.qvd(this, current, ResourceStringLookup.jkz(57116), DateTime.MinValue, true));
							cvi.qvt(info, cvb.qvf(this, current, ResourceStringLookup.jkz(57121), -1, true));
							string userData = cvj.qvv(this, current, ResourceStringLookup.jkz(57135), "", false);
							cvk.qvx(info, UserDataDecoder.qsb(this, userData));
							// When countAll is true, the loop keeps going only to count. Later
							// matches are not read, because operationSucceeded is already set.
							if (!countAll)
							{
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.neb(1, 85, ResourceStringLookup.jkz(56523), ExceptionDescriber.jwp(ex));
				throw;
			}
			return operationSucceeded;
		}
	}
}
