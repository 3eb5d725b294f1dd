/*
 * Sends a message in one of two ways. Send builds one parameter string from the recipient, subject
 * and body and passes it to ProcessLauncher.wqm; the subject and body are first escaped character
 * by character by SeparateQuotes, and the parts are joined with StringTable separators. Any
 * exception in Send is discarded. SendSmtpMail instead builds a MailMessage with one file
 * attachment and sends it through SmtpClient; it logs any failure through ErrorLogger2.vic and
 * disposes each object it created in its finally block.
 */
using System;
using System.Net.Mail;
using System.Diagnostics;

namespace IsUtils
{
    public class IsBasicEmail
    {
        public IsBasicEmail()
        {
        }
        
        //==========================Send==========================
        public static void Send( string strEmail, string strSubject, string strBody )
        {
            // Any exception is swallowed, including one from a null subject or body reaching
            // SeparateQuotes, so callers get no sign that nothing was launched.
            try
            {
                string strParam = "";

                // The recipient goes through MessageFormatter2.viu with a table template and then
                // through TextEncoder.wqi, and the result starts the parameter string.
                strEmail   = TextEncoder.wqi( MessageFormatter2.viu( StringTable.uza(4273), strEmail ) );
                
                strSubject = SeparateQuotes( strSubject );            

                strParam = strEmail + StringTable.uza(4249) + strSubject;

                strBody = SeparateQuotes( strBody );

                strParam += StringTable.uza(4234) + strBody;

                // The launch runs only after all three parts are escaped and joined; a failure
                // inside it is also swallowed by the catch below.
                ProcessLauncher.wqm( strParam, "", false, ProcessWindowStyle.Normal, true );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces every character of strText with a table string, because every branch below
        /// assigns strRet. A null strText throws at Length.
        /// </summary>
        private static string SeparateQuotes( string strText )
        {
            int nLen = 0;
            int i = 0;
            string strRet = null;

            nLen = strText.Length;
            
            // The loop walks from the end so that putting a longer string at position k only
            // shifts characters already handled, while Substring(0, k) still holds untouched
            // originals. For "ab", k=1 rewrites 'b' first, then k=0 rewrites 'a' with an empty
            // prefix.
            for( int k = (nLen-1); k >= 0; k-- )
            {
                i = strText[k];

                // Codes 32, 34, 38, 60 and 62 are space, double quote, ampersand, less-than and
                // greater-than; each has its own table entry. Any other character is placed
                // between two table strings.
                if( i == 32)
                {
                    strRet = StringTable.uza(4929);
                }
                else
                {
                    if( i == 34)
                    {
                        strRet = StringTable.uza(4656);
                    }
                    else
                    {
                        if( i == 38)
                        {
                            strRet = StringTable.uza(4615);
                        }
                        else
                        {
                            if( i == 60)
                            {
                                strRet = StringTable.uza(4623);
                            }
                            else
                            {
                                if( i == 62)
                                {
                                    strRet = StringTable.uza(4853);
                                }
                                else
                                {
                                    if( i>=32 && i<=127)
                                    {
                                        strRet = StringTable.uza(4770) + Convert.ToChar(i) + StringTable.uza(4775);
                                    }
                                    else
                                    {
                                        strRet = StringTable.uza(4770) + Convert.ToChar(i) + StringTable.uza(4775);
                                    }
                                }
                            }
                        }
                    }
                }

                if( strRet.Length > 0)
                {
                    strText = strText.Substring( 0, k ) + strRet + strText.Substring( k+1 );
                    strRet = "";
                }
            }

            // Empty input comes back unchanged because the loop never runs.
            return strText;
        }

        //==========================SendSmtpMail==========================
        public static bool SendSmtpMail( string smtpServer, string to, string from, string subject, string body, string attachment )
        {
            System.Net.Mail.Attachment attachmentObj = null;
            MailMessage mail = null;
            SmtpClient client = null;
            bool bRet = false;

            try
            {
                // The constructor parses from and to, so a malformed address fails here and the
                // method returns false.
                mail = new MailMessage( from, to, subject, body );

                // An attachment is required: a null path throws here, so no mail goes out without
                // one.
                attachmentObj = new System.Net.Mail.Attachment( attachment );
                mail.Attachments.Add( attachmentObj );

                client = new SmtpClient( smtpServer );
                client.Send( mail );
                // This is set only after Send returns, so any exception above leaves the result
                // false.
                bRet = true;
            }
            catch( System.Exception ex )
            {
                ErrorLogger2.vic( ExceptionFormatter.viw( ex ) );
            }
            finally
            {
                // Each object is disposed only if its constructor finished, so a failure partway
                // through never reaches a null reference here.
                if( attachmentObj != null )
                    attachmentObj.Dispose();
                if( mail != null )
                    mail.Dispose();
                if( client != null )
                    client.Dispose();
            }
            
            return bRet;
        }

    } //class
} //namespace
