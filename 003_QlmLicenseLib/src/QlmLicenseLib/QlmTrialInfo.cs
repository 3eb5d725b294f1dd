/*
 * Holds a customer record together with trial-start and purchase timestamps, and derives the whole
 * number of days between them. DateTime.MinValue in either date means "not set". The constructor
 * and setters store values as given without checks, and ConversionPeriod recomputes from the
 * current fields on every read.
 */
using QlmLicenseLib;
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// トライアル開始日時と購入日時を保持する
    /// </summary>
    public class QlmTrialInfo
    {
        /// <summary>
        /// May be null; nothing in this class checks it.
        /// </summary>
        private IQlmCustomerInfo customerInfo;
        /// <summary>
        /// MinValue is the unset marker tested by ConversionPeriod; the constructor always
        /// overwrites these initial values.
        /// </summary>
        private DateTime trialDate = DateTime.MinValue;
        private DateTime purchaseDate = DateTime.MinValue;

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="customerInfo">顧客情報</param>
        /// <param name="trialDate">トライアルを開始した日時</param>
        /// <param name="purchaseDate">ライセンスを購入した日時</param>
        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            this.customerInfo = customerInfo;
            this.trialDate = trialDate;
            this.purchaseDate = purchaseDate;
        }

        /// <summary>
        /// 後日購入時の情報を取得もしくは設定する
        /// </summary>
        public IQlmCustomerInfo CustomerInfo
        {
            get
            {
                return customerInfo;
            }
            set
            {
                customerInfo = value;
            }
        }

        /// <summary>
        /// トライアルを開始した日時を取得もしくは設定する
        /// </summary>
        public DateTime TrialDate
        {
            get
            {
                return trialDate;
            }
            set
            {
                trialDate = value;
            }
        }

        /// <summary>
        /// ライセンスを購入した日時を取得もしくは設定する
        /// </summary>
        public DateTime PurchaseDate
        {
            get
            {
                return purchaseDate;
            }
            set
            {
                purchaseDate = value;
            }
        }

        /// <summary>
        /// トライアル開始から購入までの期間を日単位で取得する（求められない場合は -1）
        /// </summary>
        public int ConversionPeriod
        {
            get
            {
                // Either date unset gives -1 rather than a span measured from MinValue.
                if (trialDate == DateTime.MinValue || purchaseDate == DateTime.MinValue)
                {
                    return -1;
                }

                TimeSpan span = purchaseDate - trialDate;
                // The cast truncates fractional days: a purchase 2.5 days after trial start gives
                // 2, one 6 hours later gives 0, and an equal or earlier purchase gives -1.
                return (span.TotalDays > 0d) ? (int)span.TotalDays : -1;
            }
        }
    }
}
