/*
 * Sorts the trial and purchase activation records fetched for a license into converted trials,
 * unconverted trials and purchases without a trial. It also builds counts, conversion-period
 * statistics and a text report. Load zeroes the totals, fetches rows sorted by email and creation
 * date, and counts each dated row as a purchase or a trial. It passes each such row to FindTrials,
 * which groups consecutive rows by activation code or, for rows without a code, by email. Each
 * finished group goes to ExamineTrialConversions, which uses FindRecordForActivationCode to pick
 * one trial row and one non-trial row and compares their creation dates. The counters, the period
 * statistics and the three result tables are instance state shared by these steps, so they reflect
 * a query only after Load returns.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class QlmTrialAnalytics
    {
        /// <summary>
        /// Load appends formatted lines here and ZeroTotals does not clear it, so calling Load
        /// again on the same instance adds to the earlier text.
        /// </summary>
        private string analysisReport;
        public string AnalysisReport
        {
            get { return analysisReport; }
            set { analysisReport = value; }
        }

        private int numTrials = 0;
        public int NumTrials
        {
            get { return numTrials; }
            set { numTrials = value; }
        }

		private int numPurchases = 0;
        public int NumPurchases
        {
            get { return numPurchases; }
            set { numPurchases = value; }
        }

		private int numUnconvertedTrials = 0;
        public int NumUnconvertedTrials
        {
            get { return numUnconvertedTrials; }
            set { numUnconvertedTrials = value; }
        }

        private int numPurchasesWithoutTrial = 0;
        public int NumPurchasesWithoutTrial
        {
            get { return numPurchasesWithoutTrial; }
            set { numPurchasesWithoutTrial = value; }
        }

		private int numConvertedTrials = 0;
        public int NumConvertedTrials
        {
            get { return numConvertedTrials; }
            set { numConvertedTrials = value; }
        }

        private int numErrors = 0;
        public int NumErrors
        {
            get { return numErrors; }
            set { numErrors = value; }
        }

		/// <summary>
		/// Purchases per trial as a fraction: 3 purchases over 12 trials gives 0.25. It is 0.0 when
		/// there are trials but no purchases, and -1.0 when NumTrials is zero, which keeps "no
		/// data" apart from a zero rate.
		/// </summary>
		public double ConversionRate
		{
			get 
			{
				double conversionRate = -1.0;

				try
				{
					if (NumTrials != 0)
					{
						if (NumPurchases != 0)
							conversionRate = ((double)NumPurchases) / ((double)NumTrials);
						else
							conversionRate = 0.0;
					}
					else
						conversionRate = -1.0;
				}
				catch { }
				
				return conversionRate;
			}
		}

		private int averageConversionPeriod = 0;
        public int AverageConversionPeriod
        {
            get { return averageConversionPeriod; }
            set { averageConversionPeriod = value; }
        }

		private int minConversionPeriod = 0;
		/// <summary>
		/// False until the first valid conversion period is seen; this lets that first period
		/// become the minimum even though minConversionPeriod starts at 0.
		/// </summary>
		private bool hasConversionPeriod = false;
        public int MinConversionPeriod
        {
            get { return minConversionPeriod; }
            set { minConversionPeriod = value; }
        }

		private int maxConversionPeriod = 0;
        public int MaxConversionPeriod
        {
            get { return maxConversionPeriod; }
            set { maxConversionPeriod = value; }
        }

        private int numTrialsAfterPurchase = 0;
        public int NumTrialsAfterPurchase
        {
            get { return numTrialsAfterPurchase; }
            set { numTrialsAfterPurchase = value; }
        }

        private int numPurchasesWithTrial = 0;
        public int NumPurchasesWithTrial
        {
            get { return numPurchasesWithTrial; }
            set { numPurchasesWithTrial = value; }
        }

        private DataTable convertedTrials = new DataTable();
        public DataTable ConvertedTrials
        {
            get { return convertedTrials; }
            set { convertedTrials = value; }
        }

		private DataTable unConvertedTrials = new DataTable();
        public DataTable UnConvertedTrials
		{
			get { return unConvertedTrials; }
			set {  unConvertedTrials = value; }
		}
		
		
		private DataTable purchasesWithoutTrial = new DataTable();
        public DataTable PurchasesWithoutTrial
		{
			get { return purchasesWithoutTrial; }
			set {  purchasesWithoutTrial = value; }
		}

        /// <summary>
        /// Set by Load to the parsed query result and also returned by it; it may be null, which
        /// Load checks before reading tables.
        /// </summary>
        public DataSet dsTrials = null;

        /// <summary>
        /// Reads the field as a boxed DateTime. DBNull, a missing column or any other type throws
        /// inside the try and yields DateTime.MinValue, which Load treats as no date.
        /// </summary>
        private DateTime ConvertWithFormatMDY_HMS(DataRow row, string fieldName)
        {
            DateTime retval = DateTime.MinValue;

            try
            {
                retval = (DateTime)row[fieldName];
            }
            catch{}

            return retval;
        }

        /// <summary>
        /// Resets every counter and the conversion-period statistics before a load; analysisReport
        /// and the result tables are not touched here.
        /// </summary>
        private void ZeroTotals()
        {
            NumTrials = 0;
            numPurchases = 0;

            numUnconvertedTrials = 0;
            numConvertedTrials = 0;

            numPurchasesWithoutTrial = 0;
            numPurchasesWithTrial = 0;

            numTrialsAfterPurchase = 0;
            maxConversionPeriod = 0;
            minConversionPeriod = 0;
            hasConversionPeriod = false;
            averageConversionPeriod = 0;

            numErrors = 0;
        }


        /// <summary>
        /// Classifies one group of rows. Counters grow by the number of matching records, not by
        /// one per group: a group with two trial rows and one purchase adds 2 converted trials and
        /// 1 purchase with trial. An empty group finds neither row and changes nothing.
        /// </summary>
        private void ExamineTrialConversions(List<DataRow> trialActivationRecords, ref List<QlmTrialInfo> qlmTrialInfo, ref int totalConversion)
        {
            string errorInfo = "";
            
            int numTrialRecords = 0;
            DataRow activationRow = FindRecordForActivationCode(trialActivationRecords, true, out numTrialRecords, out errorInfo);
            
            if (!string.IsNullOrEmpty(errorInfo))
            {
                numErrors++;
                Console.WriteLine(errorInfo);
            }

            int numPurchaseRecords = 0;
            DataRow purchaseRow = FindRecordForActivationCode(trialActivationRecords, false, out numPurchaseRecords, out errorInfo);
            if (!string.IsNullOrEmpty(errorInfo))
            {
                numErrors++;
                Console.WriteLine(errorInfo);
            }

			// With both rows present, the purchase's DateCreated minus the trial's decides. A
			// negative span means the purchase came first, so the group's trials count as trials
			// after purchase and the whole group is filed under purchases without trial.
			if ((activationRow != null) && (purchaseRow != null))
			{
				DateTime trialDateTime = ConvertWithFormatMDY_HMS(activationRow, "DateCreated");
				DateTime purchaseDateTime = ConvertWithFormatMDY_HMS(purchaseRow, "DateCreated");

				TimeSpan ts = purchaseDateTime - trialDateTime;
				bool bErrCondition = ts.TotalDays < 0;

				if (bErrCondition)
                {
					numTrialsAfterPurchase += numTrialRecords;
					numPurchasesWithoutTrial += numPurchaseRecords;
					AddActivationRecords(purchasesWithoutTrial, trialActivationRecords);
				}
				else
				{
					numConvertedTrials += numTrialRecords;
					numPurchasesWithTrial += numPurchaseRecords;
					AddActivationRecords(convertedTrials, trialActivationRecords);

                    // Customer info comes from the purchase row, and the trial and purchase
                    // creation dates go to QlmTrialInfo; a ConversionPeriod of -1 is left out of
                    // the statistics below.
                    QlmCustomerInfo ci = QlmLicenseOps.FillCustomerInfoFromTrialActivationDataRow(purchaseRow);
					QlmTrialInfo qlmTrialInfoItem = new QlmTrialInfo(ci, trialDateTime, purchaseDateTime);
					qlmTrialInfo.Add(qlmTrialInfoItem);
                            
                    int conversionPeriod = qlmTrialInfoItem.ConversionPeriod;
                    bool bInfo = (conversionPeriod != -1);
				    if (bInfo)
				    {
					    if (conversionPeriod > maxConversionPeriod)
					    {
						    maxConversionPeriod = conversionPeriod;
					    }
					    // Periods 12 then 5 give max 12 and min 5, and add 17 to totalConversion.
					    // The first period, 12, sets min because hasConversionPeriod was still
					    // false.
					    if (!hasConversionPeriod || conversionPeriod < minConversionPeriod)
					    {
						    minConversionPeriod = conversionPeriod;
					    }
					    hasConversionPeriod = true;

					    totalConversion += conversionPeriod;
				    }
				}
			}
			else
			{
				// Only a trial row means the group is unconverted, and only a non-trial row means
				// a purchase without trial. With neither, nothing is recorded.
				if (activationRow != null && purchaseRow == null)
				{
					numUnconvertedTrials += numTrialRecords;
					AddActivationRecords(unConvertedTrials, trialActivationRecords);
				}
                else if (activationRow == null && purchaseRow != null)
				{
					numPurchasesWithoutTrial += numPurchaseRecords;
					AddActivationRecords(purchasesWithoutTrial, trialActivationRecords);
				}
			}
		}

		private void AddActivationRecords(BindingList<DataRow> activationRecords, List<DataRow> records)
		{
            foreach (DataRow record in records)
			{
                activationRecords.Add(record);
			}
						
			return;
		}

		private void AddActivationRecords(DataTable activationTable, List<DataRow> records)
		{
			foreach(DataRow record in records)
			{
			    activationTable.ImportRow(record);
			}
					
			return;
		}

		
		/// <summary>
		/// When bTrials is true it selects rows whose Type equals "Trial" exactly (case-sensitive);
		/// when false it selects every other row, not only purchases. instanceCount counts all
		/// selected rows. The result is a selected row whose DateCreated is later than
		/// DateTime.MinValue, or null when none qualifies.
		/// </summary>
		private DataRow FindRecordForActivationCode(List<DataRow> activationRecords, bool bTrials, out int instanceCount, out string errorInfo)
		{
			errorInfo = string.Empty;
			instanceCount = 0;

			DataRow retval = null;
			DateTime dateCreatedMax = DateTime.MinValue;

			foreach(DataRow activationRow in activationRecords)
			{
                // Convert.ToString turns DBNull into an empty string, so a row without a Type
                // counts as non-trial.
                string activationType = Convert.ToString(activationRow["Type"]);

                bool bIsTrial = activationType.Equals("Trial");
                if (!bTrials)
                    bIsTrial = !bIsTrial;
                
                if(bIsTrial)
				{
					try
					{
						instanceCount++;

                        DateTime dateCreated = ConvertWithFormatMDY_HMS(activationRow, "DateCreated");
						if(dateCreated > dateCreatedMax)
						{
							retval = activationRow;
						}
					}
					catch(System.Exception exc)
					{
                        errorInfo = exc.Message;
					}
				}
			}
			
			return retval;
		}

		/// <summary>
		/// Adds one row to the current group, first flushing the group through
		/// ExamineTrialConversions when a new group begins. A row with an activation code of 0 or
		/// more starts a group when its code differs from the previous coded row's, so codes 7, 7,
		/// 9 give groups {7, 7} and {9}. A row with code -1 starts one when its email differs from
		/// the previous code-less row's non-empty email. Setting flagTrialsWithNoCode always forces
		/// a flush.
		/// </summary>
		private void FindTrials(DataRow theRow, int activationCode, string email, bool flagTrialsWithNoCode, ref int lastActivationCode, ref string lastEmail, ref List<DataRow> trialActivationRecords, 
								ref List<QlmTrialInfo> trialInfos, ref int totalConversions)
		{
			if(activationCode >= 0)
			{
				bool bNewGroup = flagTrialsWithNoCode || (activationCode != lastActivationCode);

				if(bNewGroup)
				{
					ExamineTrialConversions(trialActivationRecords, ref trialInfos, ref totalConversions);
					trialActivationRecords.Clear();
				}

				trialActivationRecords.Add(theRow);
				lastActivationCode = activationCode;
			}
			else
			{
				bool bNewGroup = flagTrialsWithNoCode;

				if(!bNewGroup)
				{
					bool bLhs = !string.Equals(email, lastEmail);
					// An empty lastEmail means no code-less row with an email has been seen yet,
					// so such a row joins the current group instead of flushing it.
					bool bRhs = !string.IsNullOrEmpty(lastEmail);

					bNewGroup = bLhs && bRhs;
				}

				if(bNewGroup)
				{
					ExamineTrialConversions(trialActivationRecords, ref trialInfos, ref totalConversions);
					trialActivationRecords.Clear();
				}

				trialActivationRecords.Add(theRow);
				lastEmail = email;
			}

			return;
		}

		/// <summary>
		/// The filter is appended after an AND to the base condition, so it must be a valid
		/// condition fragment. Rows come back ordered by EmailAddress and then newest DateCreated
		/// first, which keeps each email's rows adjacent for grouping.
		/// </summary>
		public System.Data.DataSet Load(QlmLicense license, string filter)
		{
			DataTable theTable = null;
			DataRowCollection rows = null;
			TimeSpan ts;

			List<QlmTrialInfo> qlmTrialInfo = new List<QlmTrialInfo>();

			ZeroTotals();

			string dataSetXml = string.Empty;
			string response = string.Empty;

			string queryConds = "ActivationType <> 0";

            if(!string.IsNullOrEmpty(filter))
            {
				queryConds += " AND ";
				queryConds += filter;
            }

			queryConds += " ORDER BY EmailAddress, DateCreated desc";

            Datalet.SelectTrialActivationRecords(license, string.Empty, "SubmissionManager/ESD", queryConds, -1, string.Empty, string.Empty, out dataSetXml, out response);

			dsTrials = DataSetDeserializer.ParseDataSet(dataSetXml);

            bool bIsNull = (dsTrials == null);
            // The result tables and the row loop are set up only when the first table has at least
            // one row. Otherwise rows stays null, every counter stays zero and dsTrials is
            // returned as parsed.
            bool bPred = !bIsNull && dsTrials.Tables.Count > 0 && dsTrials.Tables[0].Rows.Count > 0;

            if (bPred)
            {
				theTable = dsTrials.Tables[0];
				// Clone copies the schema without rows, so AddActivationRecords can import the
				// classified rows into matching columns.
				convertedTrials = theTable.Clone();
				unConvertedTrials = theTable.Clone();
				purchasesWithoutTrial = theTable.Clone();
				rows = theTable.Rows;
				analysisReport += string.Format(StringTable.Resolve(19331), rows.Count);
			}

            if (rows != null)
            {
                List<DataRow> trialActivationRecords = new List<DataRow>();
				string lastEmail = string.Empty;
				int totalConversions = 0;
				int activationCode = -1;
				int lastActivationCode = -1;
				string curEmail = "";
                foreach (DataRow row in rows)
                {
                    activationCode = ActivationAsInt(row, "ActivationCode");
                    curEmail = ValueAsString(row, "EmailAddress");
                    string type = ValueAsString(row, "Type");

                    // A row whose DateActivated is missing or not a DateTime only raises numErrors
                    // and is left out of both the counts and the grouping. Any other row counts as
                    // a purchase when Type is exactly "Purchase" and as a trial otherwise.
                    DateTime dateTime = ConvertWithFormatMDY_HMS(row, "DateActivated");
                    bool bNoDate = (dateTime == DateTime.MinValue);
                    if (bNoDate)
                        numErrors++;
                    else
                    {
                        bool bPred2 = string.Equals(type, "Purchase");
                        if(bPred2)
                            NumPurchases += 1;
                        else
                            NumTrials++;

                        FindTrials(row, activationCode, curEmail, flagTrialsWithNoCode: false, ref lastActivationCode, ref lastEmail, ref trialActivationRecords, 
                                        ref qlmTrialInfo,  ref totalConversions);
                    }
                }

                // Called with a null row and the flag set, FindTrials examines the final group,
                // which the loop alone never closes.
                FindTrials(null, activationCode, curEmail, flagTrialsWithNoCode: true, ref lastActivationCode, ref lastEmail, ref trialActivationRecords, 
								        ref qlmTrialInfo, ref totalConversions);

                // totalConversions holds one period per converted group, while numConvertedTrials
                // counts trial records. Periods 10 and 19 with two trial records give 14.5, and
                // Math.Round's default to-even rounding turns that into 14.
                if (numConvertedTrials > 0)
                {
                    double averageConversion = (double)totalConversions / (double)numConvertedTrials;
                    averageConversionPeriod = (int)Math.Round(averageConversion);
                }
                else
                {
                    averageConversionPeriod = 0;
                }

                analysisReport += string.Format(StringTable.Resolve(19175), numTrials, numPurchases);
                analysisReport += string.Format(StringTable.Resolve(17725), numConvertedTrials, numUnconvertedTrials, numPurchasesWithoutTrial);
				analysisReport += string.Format(StringTable.Resolve(17746), numErrors);

                foreach (QlmTrialInfo qlmTrialInfoItem in qlmTrialInfo)
                {
                    // Days from each entry's ActivationDate to its ExpirationDate, as a fractional
                    // TotalDays value.
                    ts = qlmTrialInfoItem.ExpirationDate - qlmTrialInfoItem.ActivationDate;

                    analysisReport += string.Format(StringTable.Resolve(17734), qlmTrialInfoItem.Email, qlmTrialInfoItem.ActivationDate, qlmTrialInfoItem.ExpirationDate, ts.TotalDays);
                }
            }
            
            return dsTrials;
		}
		
		/// <summary>
		/// Returns an empty string when the field is DBNull or the column is absent; row.IsNull
		/// throws on an unknown column, and the exception is caught here.
		/// </summary>
		private string ValueAsString(DataRow row, string fieldName)
		{
			string retVal = string.Empty;

            try
            {
                bool bHasValue = !row.IsNull(fieldName);
                if(bHasValue)
                {
                    retVal = Convert.ToString(row[fieldName]);
                }
            }
            catch { }
		
			return retVal;
		}

		/// <summary>
		/// Returns -1, meaning no code, for DBNull, a missing column, or a value not boxed as int.
		/// Unboxing needs the exact type, so a long or a string throws and is caught.
		/// </summary>
		private int ActivationAsInt(DataRow row, string fieldName)
		{
			int retVal = -1;
			
            try
            {
                bool bHasValue = !row.IsNull(fieldName);
                if(bHasValue)
                {
                    retVal = (int)row[fieldName];
                }
            }
            catch { }
			
			return retVal;
		}
    }
}
