// A piece of QlmLicense: the engine versions it supports, as part 005's QlmLicense.cs (the plain-string copy) declares
// them. Part 004's QlmLicenseLib.cs held the field as hidden strings, whose stand-in keys no Version parses; the rest
// of 005's QlmLicense.cs repeats members built from other copies.
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        private string[] qlmVersions = { "5.7.03", "5.7.11", "5.0.1.1", "5.6.14", "5.6.4", "3.2", "3.1", "3.0", "2.4", "2.3", "2.2", "2.1", "2.0", "1.0" };
    }
}
