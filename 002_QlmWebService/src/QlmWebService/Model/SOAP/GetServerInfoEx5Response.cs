namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Standalone class holding a single string named serverInfoXml; nothing here parses it, and it
    /// reads null until set.
    /// </summary>
    public class GetServerInfoEx5Response
    {
        private string _serverInfoXml;
        
        public string serverInfoXml
        {
            get
            {
                return _serverInfoXml;
            }
            set
            {
                _serverInfoXml = value;
            }
        }
    }
}
