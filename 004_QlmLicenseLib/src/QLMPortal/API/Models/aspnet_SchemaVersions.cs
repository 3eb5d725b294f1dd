/*
 * Pairs a feature name with a schema version string and an is-current flag, as three plain
 * properties with no checks; the version is kept as text, not parsed.
 */
namespace QLMPortal.API.Models
{
    public class aspnet_SchemaVersions
    {
        private string _Feature;
        public string Feature
        {
            get { return _Feature; }
            set { _Feature = value; }
        }
        private string _CompatibleSchemaVersion;
        public string CompatibleSchemaVersion
        {
            get { return _CompatibleSchemaVersion; }
            set { _CompatibleSchemaVersion = value; }
        }
        private bool _IsCurrentVersion;
        public bool IsCurrentVersion
        {
            get { return _IsCurrentVersion; }
            set { _IsCurrentVersion = value; }
        }
    }
}
