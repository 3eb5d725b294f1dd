/*
 * Wraps SMTP, Graph API and Gmail API account objects from IsUtils in one base type, so that mixed
 * accounts can be sorted together and tagged by provider. Each subclass keeps its wrapped object
 * in a public field, sets EmailProvider in its constructor and supplies the ToString text that the
 * base CompareTo uses as its sort key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QlmUtils
{
    public class SoEmailAccount : IComparable
    {
        /// <summary>
        /// Orders accounts by their ToString text, so a mixed list sorts by display text rather
        /// than by provider. The other argument must not be null, because its ToString is called.
        /// </summary>
        public int CompareTo(object other)
        {
            return Comparer.Default.Compare(ToString(), other.ToString());
        }

        public IsUtils.EmailAccountProvider EmailProvider { get; set; }
    }

    public class SoSmtpEmailAccount : SoEmailAccount
    {
        public IsUtils.SoSmtp soSmtp = null;

        /// <summary>
        /// When soSmtp is null, EmailProvider keeps the enum's default value and ToString returns
        /// an empty string, which sorts before any non-empty text.
        /// </summary>
        public SoSmtpEmailAccount(IsUtils.SoSmtp soSmtp)
        {
            this.soSmtp = soSmtp;

            if (soSmtp != null)
            {
                EmailProvider = IsUtils.EmailAccountProvider.Smtp;
            }
        }

        public override string ToString()
        {
            if (soSmtp != null)
            {
                return soSmtp.ToStringEx();
            }
            return string.Empty;
        }
    }

    public class SoGraphApiEmailAccount : SoEmailAccount
    {
        public IsUtils.SoGraphMail soGraphMail = null;

        public SoGraphApiEmailAccount(IsUtils.SoGraphMail soGraphMail)
        {
            this.soGraphMail = soGraphMail;

            if (soGraphMail != null)
            {
                EmailProvider = IsUtils.EmailAccountProvider.MicrosoftGraphApi;
            }
        }

        public override string ToString()
        {
            if (soGraphMail != null)
            {
                return soGraphMail.ToStringEx();
            }
            return string.Empty;
        }
    }

    public class SoGmailApiEmailAccount : SoEmailAccount
    {
        public IsUtils.SoGmailApi soGmail = null;

        public SoGmailApiEmailAccount(IsUtils.SoGmailApi soGmail)
        {
            this.soGmail = soGmail;

            if (soGmail != null)
            {
                EmailProvider = IsUtils.EmailAccountProvider.GmailApi;
            }
        }

        public override string ToString()
        {
            if (soGmail != null)
            {
                return soGmail.ToStringEx();
            }
            return string.Empty;
        }
    }

}
