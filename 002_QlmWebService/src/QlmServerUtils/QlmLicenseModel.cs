/*
 * Pairs a numeric license model id with a display caption. ToString shows the caption. The typed
 * CompareTo orders by id, while the object CompareTo compares captions as text.
 */
using QlmLicenseLib;
using System;

namespace QlmServerUtils
{
    public class QlmLicenseModel : IComparable<QlmLicenseModel>
    {
        private string caption;
        private int id;

        public QlmLicenseModel(int id, string caption)
        {
            this.id = id;
            this.caption = caption;
        }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// A null other sorts first, so with ids 2 and 5, 2 comes first, and any model comes after
        /// null.
        /// </summary>
        public int CompareTo(QlmLicenseModel other)
        {
            if (other == null)
                return 1;
            return this.id.CompareTo(other.id);
        }

        /// <summary>
        /// Compares by caption text: a positive result means this caption sorts after obj.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(this.Caption, Convert.ToString(obj));
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Ids 0, 1, 4 and 7 are the permanent entries built by QlmLicenseModelMgr and need no
        /// expiry. Every other id, including the blank -1 entry, returns true.
        /// </summary>
        public bool LicenseModelRequiresExpiryCriteria()
        {
            switch (id)
            {
                case 0:
                case 1:
                case 4:
                case 7:
                    return false;
            }
            return true;
        }
    }
}
