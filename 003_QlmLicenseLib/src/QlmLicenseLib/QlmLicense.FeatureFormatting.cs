using System;//For Format function
using MelleVio;

namespace QlmLicenseLib
{
	public partial class QlmLicense: IQlmLicense, IDisposable
	{
		//External methods

		public bool EvaluationPerUser
		{
			get
			{
				return netLicenseMgr.EvaluationPerUser;
			}

			set
			{
				netLicenseMgr.EvaluationPerUser = value;
			}
		}
		public int DateTamperingGracePeriod
		{
			get 
			{
				return netLicenseMgr.DateTamperingGracePeriod;
			}

			set
			{
				netLicenseMgr.DateTamperingGracePeriod = value;
			}
		}
		public WebServiceCredentials WSCredentials
		{
			get 
			{
				// Returns null whenever no web service helper exists.
				if (null != wsUtils)
					return wsUtils.getWSCredentials();

				return null;
			}
			set 
			{
				// Without a web service helper the assigned credentials are dropped with no error.
				if (null != wsUtils)
					wsUtils.setWSCredentials(value);
			}
		}

		//+++++++ Utility functions:

		// Returns true if features match, false if any feature element differs
		// between the two arrays.
		public bool CompareFeatures(int[] features1, int[] features2)
		{
			bool match = false;
			int count;
			bool foundNonMatch;
			
			// Two null arrays count as matching; a single null never matches.
			if ((features1 == null) && (features2 == null)) 
			{
				match = true;
				goto complete;
			}

			if ((features1 == null) && (features2 != null)) 
			{
				match = false;
				goto complete;
			}

			if ((features1 != null) && (features2 == null)) 
			{
				match = false;
				goto complete;
			}
			
			// Arrays of different lengths never match, even if their shared elements are equal.
			if (features1.Length != features2.Length) 
			{
				match = false;
				goto complete;
			}
			
			// The loop checks every element rather than stopping at the first difference; the
			// result is the same either way.
			for (count = 0, foundNonMatch = false; count < features1.Length; count++)
			{
				if (features1[count] != features2[count]) 
				{
					foundNonMatch = true;
				}
			}
			match = foundNonMatch != true;   
complete:
			return match;
		}

				// Converts the features array int int set:value string of format d:d,d;d:d.
				// Format is comma-separated string for feature set value and feature excluded
				// with semicolon separator.
				public string ConvertFeaturesToString(int[] features)

		{
			string featureString = String.Empty;//d:d[,d[;d:d[,d]]]
			
			if (features == null)
			{
				featureString = String.Empty;
			}
			else
			{
				try
				{
					int setIndex = 0;//Start at first features set
					int bitIndex, bitValue;

					for (setIndex = 0; setIndex < 4; setIndex++)
					{
						for (bitIndex = 0, bitValue = 0; bitIndex < 8; bitIndex++)
						{
							// Only bits that appear among the first eight FEATURES entries
							// survive. The array must hold at least four sets; a shorter one
							// throws inside the try, and the text built so far is returned.
							if ((features[setIndex] & FEATURES[bitIndex]) == FEATURES[bitIndex])
							{
								bitValue += FEATURES[bitIndex];
							}
						}
						// A set with no matching bits is left out of the string entirely.
						if (bitValue > 0)
						{
							// For example, set 2 with bitValue 5 produces "2:5".
							featureString += string.Format("{0}:{1}", setIndex, bitValue);//Features bits
						}
					}
				}
				catch
				{
				}
			}
			
			return featureString;
		}//ConvertFeaturesToString

				// Convert semicolon-separateed set:value string to int pair, return false
				// if it is an invalid string.
				public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)

		{
			const char PAIR_SEPARATOR = ',';
			const char SET_SEPARATOR = ':';
			string[] idSets;
			string[] idValues;
			int setCount;
			bool returnVal = false;
			
			// Both outputs start at -1, so a false return always leaves the caller with -1 and -1.
			featureSet = featureID = -1;
			
			if (!Utilities.IsStringEmpty(featureString))
			{
				// This splits into feature set and feature value strings,
				// and the loop performs the same work on each instance.
				char[] separators =  new char[2];
				separators[0] = PAIR_SEPARATOR;
				separators[1] = ';';
				
				//Break into peces
				idSets = featureString.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				// Pairs are tried in order and the first one that parses wins; later pairs are
				// never read.
				for (setCount = 0, returnVal = false; setCount < idSets.Length; setCount++) 
				{
					string idPair = idSets[setCount];
					
					char[] idSeparators =  new char[1];
					idSeparators[0] = SET_SEPARATOR;
					
					try 
					{
						// A pair with no number on one side of the colon throws while indexing or
						// parsing. The catch then skips it and the loop goes on to the next pair.
						idValues = idPair.Split(idSeparators, StringSplitOptions.RemoveEmptyEntries);
						featureSet = int.Parse(idValues[0]);
						featureID = int.Parse(idValues[1]);
						returnVal = true;
						break;
					}
					catch
					{
					}
				}
			}
			
			return returnVal;
		}


				// Convert set:value ID string to feature array. Set value indicates the index into the
				// array, then ID is ORed into that element: set:id,set:id...
				public int[] ConvertFeaturesToArray(string featureList)

		{
			const char PAIR_SEPARATOR = ',';
			const char SET_SEPARATOR = ':';
			int[] features = null;
			
			try
			{
				string[] idSets;
				string[] idValues;
				int setCount;
				
				// This splits into feature set and feature value strings,
				// and the loop performs the same work on each instance.
				char[] separators =  new char[2];
				separators[0] = PAIR_SEPARATOR;
				separators[1] = ';';

				//Features array - one integer per feature set, contains one bit per feature
				features = new int[4];

				if (Utilities.IsStringEmpty(featureList))
				{
					goto cleanUp;
				}
				
				//Break into peces
				idSets = featureList.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				for (setCount = 0; setCount < idSets.Length; setCount++) 
				{
					string idPair = idSets[setCount];
					
					char[] idSeparators =  new char[1];
					idSeparators[0] = SET_SEPARATOR;
					
					try 
					{
						idValues = idPair.Split(idSeparators, StringSplitOptions.RemoveEmptyEntries);
						int set = int.Parse(idValues[0]);
						int bits = int.Parse(idValues[1]);
						// A set index outside 0..3 throws and that pair is dropped. A repeated set
						// ORs its bits in, so "1:3,1:4" leaves features[1] at 7.
						features[set] |= bits;
					}
					catch
					{
					}
				}
			cleanUp: ;
			}
			catch
			{
			}
			
			return features;
		}


				// Given an unformatted product key whose length (without the hyphens) is
				// greater than maxGroupSize, it is returned with the hyphens separating
				// groups of size groupSize.
				public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)

		{
		    string formattedKey = string.Empty;
            // The instance method FormatLicenseKeyEx makes the same call, so the two always give
            // identical output.
            formattedKey = MelleVio.LicenceManager.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
			return formattedKey;
		}//Format


			// Given an unformatted product key whose length (without the hyphens) is
			// greater than maxGroupSize, it is returned with the hyphens separating
			// groups of size groupSize.
			public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
		{
			string formattedKey = string.Empty;

			formattedKey = MelleVio.LicenceManager.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
			
			return formattedKey;
		}//FormatLicenseKeyEx

	}//QlmLicense
}//QlmLicenseLib
