/*
 * Plain data holder for one node's activation: names, activation date, offline state with start
 * and duration, and a user field.
 */
namespace QlmLicenseLib
{
    public class NodeInfo
    {
        public string NodeName { get; set; }
        public string ComputerName { get; set; }
        public System.DateTime ActivationDate { get; set; }
        public bool Offline { get; set; }
        /// <summary>
        /// Holds default(DateTime) until assigned, whatever Offline says.
        /// </summary>
        public System.DateTime OfflineStartDate { get; set; }
        public int OfflineDuration { get; set; }
        public string UserData1 { get; set; }
    }
}
