/*
 * Maps stored database types to drop-down positions, and defines the drop-down item that pairs a
 * display name with a database format.
 */
namespace DorleNor.v10
{
    public partial class wizardPageFloatingLicense
    {
        /// <summary>
        /// DbXml maps to 0, DbMsAccess to 1 and DbSql to 2; any other value stays at 0, the XML
        /// entry.
        /// </summary>
        private int GetDbTypeIndex(QlmLicenseLib.FloatingDbType dbType)
        {
            int index = 0;
            if (dbType == QlmLicenseLib.FloatingDbType.DbXml)
                index = 0;
            else if (dbType == QlmLicenseLib.FloatingDbType.DbMsAccess)
                index = 1;
            else if (dbType == QlmLicenseLib.FloatingDbType.DbSql)
                index = 2;
            return index;
        }

        /// <summary>
        /// ToString returns the name, so the drop-down shows it and browseButton_Click compares it.
        /// </summary>
        public class ItemData
        {
            public string name;
            public QlmLicenseLib.FloatingDbFormat dbType;

            public ItemData(string name, QlmLicenseLib.FloatingDbFormat dbt)
            {
                this.name = name;
                dbType = dbt;
            }

            public override string ToString()
            {
                return name;
            }
        }
    }
}
