/*
 * Holds one key pair as a public and a private key string, plus the date the pair was rotated. The
 * properties are plain get/set wrappers over the private fields and do no checks.
 */
using System;

namespace QlmServerUtils
{
    public class QlmKeyPair
    {
        string privateKey;
        string publicKey;
        /// <summary>
        /// Stays at DateTime.MinValue unless a rotation date is set.
        /// </summary>
        DateTime rotationDate = DateTime.MinValue;

        public QlmKeyPair() { }

        /// <summary>
        /// Takes the public key before the private key, which is the reverse of the field order.
        /// </summary>
        public QlmKeyPair(string puk, string prk, DateTime rotationDate)
        {
            this.Puk = puk;
            this.Prk = prk;
            this.RotationDate = rotationDate;
        }

        /// <summary>
        /// Public key
        /// </summary>
        public string Puk
        {
            get { return publicKey; }
            set { publicKey = value; }
        }

        /// <summary>
        /// Private key
        /// </summary>
        public string Prk
        {
            get { return privateKey; }
            set { privateKey = value; }
        }

        /// <summary>
        /// Date of key rotation.
        /// </summary>
        public DateTime RotationDate
        {
            get { return rotationDate; }
            set { rotationDate = value; }
        }
    }
}
