/*
 * A mutable holder for two key strings, Puk and Prk, plus a rotation date, which the key manager
 * writes to and reads back from its delimited text format.
 */
using System;

namespace QlmServerUtils
{
    public class QlmKeyPair
    {
        private string _puk;
        private string _prk;
        /// <summary>
        /// DateTime.MinValue marks a pair with no known rotation date.
        /// </summary>
        private DateTime _rotationDate = DateTime.MinValue;

        public QlmKeyPair() { }
        public QlmKeyPair(string puk, string prk, DateTime rotationDate)
        {
            Puk = puk;
            Prk = prk;
            RotationDate = rotationDate;
        }
        public string Puk
        {
            get { return _puk; }
            set { _puk = value; }
        }
        public string Prk
        {
            get { return _prk; }
            set { _prk = value; }
        }
        public DateTime RotationDate
        {
            get { return _rotationDate; }
            set { _rotationDate = value; }
        }
    };
    
}
