/*
 * Links an activation key and a computer identifier to an integer permissions value and a
 * modification time; all four are plain stored fields with no checks.
 */
using System;

namespace QlmDbContext.Models
{

    public class ComputerProperty
    {

        string activationKey;
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }


        string computerId;
        public string ComputerId
        {
            get { return computerId; }
            set { computerId = value; }
        }


        int permissions;
        public int Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }


        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until set.
        /// </summary>
        DateTime modifiedDate;
        public DateTime ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }


    }

}
