// Written for the build: what the tray program (SysTrayFrm.QlmMenu_ConfigClicked) reads back from its
// options window. The window is another version (queries file, web service URL, encryption key, engine): the tray
// hands its licence database, transfer folder and trace log folder into the 3rd, 4th and 5th places, and reads each
// back from the same place: the two text boxes that show them, and the value handed in where only a list of engines
// stands.
namespace GarmeFen
{
    public partial class OptionsFrm
    {
        public string GetDbLicAdministrator()
        {
            return WebServiceUrl;
        }

        public string GetStrFilesDir()
        {
            return CommunicationEncryptionKey;
        }

        public string GetTraceLogDir()
        {
            return _dbEngine;
        }
    }
}
