/*
 * Turns XML result strings into message lists or product details, and checks a machine license
 * from stored keys and status bit flags. ParseAllResults walks the children of one selected node,
 * filing each by element name as an information, warning or error item, and can add one activation
 * summary built from title, license and detail values collected during the walk.
 * ParseProductResults copies chosen element texts onto the object passed in as pi.
 * ValidateMachineLicense gets keys through GetFromRegistry and hands them to
 * ValidateMachineLicenseEx, which sets errorMsg and then turns the GetStatus bits into a boolean.
 */
using System.Data;
using System.Globalization;
using System;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Runs the full overload with no activation message; keys ends up with whatever that
		/// overload assigns.
		/// </summary>
		public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
		{
			keys = string.Empty;
			return ParseAllResults(results, prefix, encKey, addActivationMessage: false, out keys, ref hasErrors);
		}

		public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
		{
			keys = string.Empty;

			var result = new ResultDataMgr();

			try
			{
				if (string.IsNullOrEmpty(results))
				{
					hasErrors = true;
					result.Add(string.Format(StringTable.Lookup(282064)), ResultData.EItemType.Error);
					return result;
				}

				var xmlDocument = new XmlDocument();
				// With a null resolver, the parser does not fetch external DTDs or entities named
				// in the input.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(results);

				XmlNode parentNode = xmlDocument.SelectSingleNode(StringTable.Lookup(281989));

				string title = string.Empty;
				string fallbackTitle = string.Empty;
				string fallbackLicense = string.Empty;
				string license = string.Empty;
				string firstDetail = string.Empty;
				string thirdDetail = string.Empty;
				string secondDetail = string.Empty;
				bool success = true;

				// If the selector at 37 matches nothing, parentNode is null and this line throws;
				// the catch below turns that into an error item.
				XmlNodeList childNodes = parentNode.ChildNodes;

				if (childNodes != null)
				{
					foreach (XmlNode itemNode in childNodes)
					{
						// The prefix is added to the node text used for messages and keys, but the
						// title, license and fallback fields read raw InnerText.
						string rkey = itemNode.InnerText;

						if (!String.IsNullOrEmpty(prefix))
							rkey = prefix + rkey;

						if (itemNode.Name == StringTable.Lookup(282001))
							result.Add(rkey, ResultData.EItemType.Information);

						if (itemNode.Name == StringTable.Lookup(281697))
							result.Add(rkey, ResultData.EItemType.Warning);

						// Any error element clears success, which turns off the activation
						// summary.
						if (itemNode.Name == StringTable.Lookup(280006))
						{
							success = false;
							result.Add(rkey, ResultData.EItemType.Error);
						}

						if (itemNode.Name == StringTable.Lookup(280021))
							title = itemNode.InnerText;

						if (itemNode.Name == StringTable.Lookup(279699))
							fallbackTitle = itemNode.InnerText;

						if (itemNode.Name == StringTable.Lookup(279709))
							fallbackLicense = itemNode.InnerText;

						if (itemNode.Name == StringTable.Lookup(280418))
							license = itemNode.InnerText;

						if (itemNode.Name == StringTable.Lookup(280437))
						{
							// When several matching elements appear, the last one in document
							// order sets keys.
							keys = rkey;
							result.Add(string.Format(StringTable.Lookup(280371), rkey), ResultData.EItemType.Information);
						}

						if (itemNode.Name == StringTable.Lookup(279699))
						{
							var secondItem = parentNode.SelectSingleNode(StringTable.Lookup(280547));
							if (secondItem != null)
								secondDetail = secondItem.InnerText;

							var firstItem = parentNode.SelectSingleNode(StringTable.Lookup(280517));
							if (firstItem != null)
								firstDetail = firstItem.InnerText;

							var thirdItem = parentNode.SelectSingleNode(StringTable.Lookup(276826));
							if (thirdItem != null)
								thirdDetail = thirdItem.InnerText;

							keys = rkey;
						}
					}

					// The non-short-circuit & evaluates both bools, but the result matches &&.
					if (addActivationMessage & success)
					{
						// A non-empty title wins, so an empty title and a fallbackTitle of "A"
						// give name "A".
						var name = string.IsNullOrEmpty(title) ? fallbackTitle : title;
						var licenseText = string.IsNullOrEmpty(license) ? fallbackLicense : license;

						var msg = string.Concat(StringTable.Lookup(276763), name, StringTable.Lookup(276605), licenseText);

						// Each detail gets the same lead text, and the joiner goes in only when an
						// earlier detail exists; with only the first and third present the order
						// is header, first, joiner, third.
						if (!string.IsNullOrEmpty(firstDetail) || !string.IsNullOrEmpty(secondDetail) || !string.IsNullOrEmpty(thirdDetail))
						{
							msg += StringTable.Lookup(276518);

							if (!string.IsNullOrEmpty(firstDetail))
								msg = msg + StringTable.Lookup(276523) + firstDetail;

							if (!string.IsNullOrEmpty(secondDetail))
							{
								if (!string.IsNullOrEmpty(firstDetail))
									msg += StringTable.Lookup(276541);
								msg = msg + StringTable.Lookup(276523) + secondDetail;
							}

							if (!string.IsNullOrEmpty(thirdDetail))
							{
								if (!string.IsNullOrEmpty(firstDetail) || !string.IsNullOrEmpty(secondDetail))
									msg += StringTable.Lookup(276541);
								msg = msg + StringTable.Lookup(276523) + thirdDetail;
							}
						}

						result.Add(msg, ResultData.EItemType.Information);
					}
				}
			}
			catch (Exception e)
			{
				result.Add(string.Format(StringTable.Lookup(276539), e.Message, results), ResultData.EItemType.Error);
				hasErrors = true;
			}
			finally
			{
				// The finally block also runs after the early return at 30, so hasErrors always
				// ends up equal to result.HasErrors.
				hasErrors = result.HasErrors;
			}
			return result;
		}

		private string ReadElementValue(XElement element, string name, string defaultValue)
		{
			// Only the first direct child with this name is read, and a missing child gives
			// defaultValue.
			XElement child = element.Element(name);
			bool found = child != null;
			string value;
			if (found)
			{
				value = child.Value;
			}
			else
			{
				value = defaultValue;
			}
			return value;
		}

		public DataRowCollection ReadDataSet(string dataSet)
		{
			DataRowCollection result = null;
			// Gives null when deserializing yields null, there are no tables, or the first table
			// has no rows; otherwise it returns the rows of the first table only.
			DataSet dataSet2 = DeserializeDataSetFromBase64(dataSet);
			if (dataSet2 != null && dataSet2.Tables.Count > 0 && dataSet2.Tables[0].Rows.Count > 0)
			{
				result = dataSet2.Tables[0].Rows;
			}
			return result;
		}

		public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
		{
			bool result = true;
			message = string.Empty;
			try
			{
				// Empty input returns false and leaves message empty; a missing parent node still
				// returns true with pi unchanged.
				if (string.IsNullOrEmpty(results))
				{
					return false;
				}

				var xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(results);

				var parentNode = xmlDocument.SelectSingleNode(StringTable.Lookup(274717));

				if (parentNode != null)
				{
					var rc = parentNode.SelectSingleNode(StringTable.Lookup(274494));
					if (rc != null)
					{
						try
						{
							// A failure while applying the mask is ignored, so the fields after it
							// are still read.
							QlmLicenseRCS.ApplyMask(pi, rc.InnerText);
						}
						catch { }
					}

					var vi = parentNode.SelectSingleNode(StringTable.Lookup(274441));
					if (vi != null)
						pi.ProductA2X = vi.InnerText;

					var pn = parentNode.SelectSingleNode(StringTable.Lookup(274671));
					if (pn != null)
						pi.ProductName2 = pn.InnerText;

					var pa = parentNode.SelectSingleNode(StringTable.Lookup(274626));
					if (pa != null)
						pi.QlmProducMg = pa.InnerText;

					var stamp = parentNode.SelectSingleNode(StringTable.Lookup(274595));
					if (stamp != null)
					{
						try
						{
							var s = stamp.InnerText;
							// The text must match the looked-up format exactly; a mismatch is
							// ignored and QlmTransactionID keeps its old value.
							pi.QlmTransactionID = DateTime.ParseExact(s, StringTable.Lookup(274619), CultureInfo.CurrentCulture);
						}
						catch { }
					}

					var s_key = parentNode.SelectSingleNode(StringTable.Lookup(274570));
					if (s_key != null)
						pi.ActivationKey = s_key.InnerText;
				}
			}
			catch (Exception e)
			{
				message = message + string.Format(StringTable.Lookup(275298), e.Message, results);
				result = false;
			}
			return result;
		}

		public bool ValidateMachineLicense(string machineID, ref string errorMsg)
		{
			string activationKey = string.Empty;
			string computerKey = string.Empty;
			bool result;
			// If GetFromRegistry fails, the result is false and errorMsg is left as it was.
			if (GetFromRegistry(ref activationKey, ref computerKey))
			{
				result = ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
		{
			// A non-empty computerKey takes priority over activationKey; errorMsg is set either
			// way, yet the result below depends only on GetStatus.
			if (computerKey.Length > 0)
			{
				errorMsg = InvalidActivationKey(computerKey, machineID);
			}
			else
			{
				errorMsg = InvalidActivationKey(activationKey, machineID);
			}

			bool result = false;
			int status = (int)GetStatus();

			// Bits 8, 16, 32, 128 or 256 deny. Otherwise bit 4 allows unless bit 64 is set, and
			// failing that bit 2 allows. For example, 6 gives true and 68 gives false.
			if ((status & 8) == 8 || (status & 16) == 16 || (status & 32) == 32 || (status & 256) == 256 || (status & 128) == 128)
			{
				result = false;
			}
			else if ((status & 4) == 4)
			{
				result = (status & 64) != 64;
			}
			else if ((status & 2) == 2)
			{
				result = true;
			}

			// Bit 512 overrides every branch above, so status 514 gives false even though bit 2 is
			// set.
			if ((status & 512) == 512)
			{
				result = false;
			}

			return result;
		}
	}
}
