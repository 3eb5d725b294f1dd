/*
 * Declares an empty Module class with no fields or methods.
 */
using QlmLicenseLib;

class Module
{
}
