/*
 * Holds four related text values, named primary through quaternary, for use only inside this
 * assembly.
 */
namespace QlmLicenseLib
{
    /// <summary>
    /// There is no constructor, so all four texts are null until they are assigned through the
    /// properties.
    /// </summary>
    internal class WmiItem
    {
        #region Private Properties
        private string sPrimaryText;
        private string sSecondaryText;
        private string sTertiaryText;
        private string sQuaternaryText;
        #endregion

        #region Public Properties
        public string PrimaryText
        {
            get { return sPrimaryText; }
            set { sPrimaryText = value; }
        }
        public string SecondaryText
        {
            get { return sSecondaryText; }
            set { sSecondaryText = value; }
        }
        public string TertiaryText
        {
            get { return sTertiaryText; }
            set { sTertiaryText = value; }
        }
        public string QuaternaryText
        {
            get { return sQuaternaryText; }
            set { sQuaternaryText = value; }
        }
        #endregion
    }
}
