// Written for the build: the QlmLicense members that part 015's QlmUIUtils.CodeGenerator reads and that no
// copy of QlmLicense holds under any name. The licence's settings are plain values the caller sets before it generates a
// product's integration code; the static helpers write each value as the generator puts it into the code's header.
// No form of these encoders stands in any file: each writes the value plainly (the number as text). Nothing here makes
// or checks a key.
using System.Globalization;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        public string SerialNumber { get; set; } = string.Empty;
        public string PacketNumber { get; set; } = string.Empty;
        public string PurchaseCompanyName { get; set; } = string.Empty;
        public string PurchaseEmail { get; set; } = string.Empty;
        public string ClientData { get; set; } = string.Empty;
        public string EncryptionPassword { get; set; } = string.Empty;
        public string EncryptionSalt { get; set; } = string.Empty;
        public string EncryptionLibrary { get; set; } = string.Empty;
        public string ServerActivationKey { get; set; } = string.Empty;
        public string ServerVerificationKey { get; set; } = string.Empty;
        public string AdditionalCommands { get; set; } = string.Empty;
        public string DataBloobServerQueryUrl { get; set; } = string.Empty;
        public int OnServerLicId { get; set; }
        public int AdditionalEncryptBlockMode { get; set; }
        public int AdditionalEncryptFeedbackSize { get; set; }
        public int EncryptionKeyBits { get; set; }
        public int EvaluationDays { get; set; }
        public int LicenseFlags { get; set; }
        public int TimedKeyValidationEnabled { get; set; }
        public int TimedKeyLimitPeriod { get; set; }
        public int TimedKeyLimitFrequency { get; set; }
        public int TimedKeyLimitPeriodUnit { get; set; }
        public int OfflinePeriodCheckInDays { get; set; }
        public int OfflinePeriodGraceDays { get; set; }
        public int ActivationOptionsBits { get; set; }
        public int MachineCodeGenerator { get; set; }
        public int LicenseSessionTimeout { get; set; }
        public int LicenseVersion { get; set; }
        public int WebServiceBondingMethod { get; set; }
        public bool AddOSTypeToWebServiceBonding { get; set; }
        public bool AddComputerNameToWebServiceBonding { get; set; }
        public bool DataBloobEnabled { get; set; }
        public bool UpToDateVersionOnly { get; set; }

        // the name of the licence file the generated code stores its keys in (set by the caller)
        public static string KeyFileExtensionExKeyDash { get; set; } = string.Empty;

        // a number as it is written into generated code
        public static string Cint(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool IsBitFlagSet(long value, long flag)
        {
            return (value & flag) == flag;
        }

        // the licence's key flags and timed-key flags, written into the .NET code as numbers
        public static string SerializeLicenseKeyBits(int licenseKeyBits)
        {
            return Cint(licenseKeyBits);
        }

        public static string SerializeTimedLicenseKeyBits(int timedKeyBits)
        {
            return Cint(timedKeyBits);
        }

        // Web authentication is one bit of the licence's key flags (the generator reads it from them); no file names the
        // bit, so the value below is chosen here.
        public static bool IsWebAuthenticationRequired(ref int flags)
        {
            const int webAuthenticationBit = 0x100;
            return IsBitFlagSet(flags, webAuthenticationBit);
        }
    }
}
