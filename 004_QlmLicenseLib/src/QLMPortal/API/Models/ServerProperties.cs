/*
 * Describes one named server setting; every part, including its value and type, is stored as a
 * string.
 */
namespace QLMPortal.API.Models
{
    public class ServerProperties
    {
        public string PropertyCategory { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        public string PropertyType { get; set; }
    }
}
