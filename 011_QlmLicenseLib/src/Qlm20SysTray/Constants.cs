namespace Qlm20SysTray
{
    /// <summary>
    /// This class holds constants used throughout the application.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Registry key to location of qlmsys.exe
        /// </summary>
        public static readonly string RegKeyQlmSysExe = @"Software\Interactive Studios, Inc.\QLM Server 20\ServerProperties";

        /// <summary>
        /// Private constructor to hide the implicit public one.
        /// </summary>
        private Constants()
        {
        }
    }
}
