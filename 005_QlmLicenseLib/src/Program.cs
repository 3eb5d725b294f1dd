/*
 * Builds one text report of machine-identification data from the QlmFingerPrint library and prints
 * it to the console. It runs two passes, each calling GenerateSystemIdParts and then
 * GenerateFingerPrint with the same one-element array. Each value is written as a label, the
 * separator character and the value, followed by a newline. If a call returns null, the report
 * gets a short message in place of that block. The second pass also reports administrator status
 * and a generated hash, and nothing is printed until the whole report is built.
 */
using System.Text;
using QlmLicenseLib;
using QlmFingerPrintLib;


// Placed between every label and its value, so a reader of the output can split each line on it.
// Code point 25 is a non-printing control character, so it never appears in the fixed labels.
char seperator = (char)25;
// Every line break in the report comes from this value, so the output uses the platform's own line
// ending.
String nl = Environment.NewLine;


// The single buffer that collects both passes; it is written out only once, at the very end.
StringBuilder sb = new StringBuilder();

sb.Append(nl);
sb.Append("QlmFingerPrint V20.1");
sb.Append(nl);

// The argument is a one-element string array. The result may be null, and the branch below checks
// for that before reading any field.
SystemIdPart sip = QlmFingerPrintLib.QlmFingerPrint.GenerateSystemIdParts(new string[1] { "Contoso Traders Inc" });


// The else branch appends its message with no newline after it. The following fingerprint block
// starts with its own newline, so the report's lines stay separate.
if (sip != null)
{
    sb.Append(nl);

    // Every field from here on follows the same four appends. If a value is null,
    // StringBuilder.Append adds nothing, so the label and separator still appear with an empty
    // value after them.
    sb.Append("transpositionString");
    sb.Append(seperator);
    sb.Append(sip.transpositionString);
    sb.Append(nl);

    sb.Append("hashValue");
    sb.Append(seperator);
    sb.Append(sip.hashValue);
    sb.Append(nl);

    sb.Append("ramSlotNumber");
    sb.Append(seperator);
    sb.Append(sip.ramSlotNumber);
    sb.Append(nl);

    sb.Append("ramCapacity");
    sb.Append(seperator);
    sb.Append(sip.ramCapacity);
    sb.Append(nl);

    sb.Append("ramClockSpeed");
    sb.Append(seperator);
    sb.Append(sip.ramClockSpeed);
    sb.Append(nl);

    sb.Append("ramFormfactor");
    sb.Append(seperator);
    sb.Append(sip.ramFormFactor);
    sb.Append(nl);

    sb.Append("ramMemoryType");
    sb.Append(seperator);
    sb.Append(sip.ramMemoryType);
    sb.Append(nl);

    sb.Append("ramSerialNumber");
    sb.Append(seperator);
    sb.Append(sip.ramSerialNumber);
    sb.Append(nl);

    sb.Append("ramManufacturer");
    sb.Append(seperator);
    sb.Append(sip.ramManufacturer);
    sb.Append(nl);

    sb.Append("hddCapacity");
    sb.Append(seperator);
    sb.Append(sip.hddCapacity);
    sb.Append(nl);

    sb.Append("biosBManufacturer");
    sb.Append(seperator);
    sb.Append(sip.biosManufacturer);
    sb.Append(nl);

}
else
	sb.Append("SystemIdPart is null with userName Alpha");
	

// Reads a second object from the same library with the same array argument, and checks it for null
// separately from the system-id parts above. One result being null does not skip the other block.
QlmLicenseLib.FingerPrint fp = QlmFingerPrintLib.QlmFingerPrint.GenerateFingerPrint(new string[1] { "Contoso Traders Inc" });
if (fp != null)
{

    // This leading newline leaves a blank line between the system-id block and the fingerprint
    // block.
    sb.Append(nl);
    // The same label is also written in the system-id block above. Labels are therefore not unique
    // in the output, and a consumer that keys on them must allow for duplicates.
    sb.Append("hashValue");
    sb.Append(seperator);
    sb.Append(fp.hashValue);
    sb.Append(nl);
    sb.Append("fingerPrintFormat");
    sb.Append(seperator);
    sb.Append(fp.fingerPrintFormat);
    sb.Append(nl);
    sb.Append("fpOperatingSystem");
    sb.Append(seperator);
    sb.Append(fp.fpOperatingSystem);
    sb.Append(nl);
    sb.Append("fpCpuName");
    sb.Append(seperator);
    sb.Append(fp.fpCpuName);
    sb.Append(nl);
    sb.Append("fpVideoAdapterName");
    sb.Append(seperator);
    sb.Append(fp.fpVideoAdapterName);
    sb.Append(nl);
    sb.Append("fpSystemGuids");
    sb.Append(seperator);
    sb.Append(fp.fpSystemGuids);
    sb.Append(nl);
    sb.Append("fpSystemSerialNumber");
    sb.Append(seperator);
    sb.Append(fp.fpSystemSerialNumber);
    sb.Append(nl);
    sb.Append("fpProcessorID");
    sb.Append(seperator);
    sb.Append(fp.fpProcessorID);
    sb.Append(nl);
    sb.Append("fpProcessorManufacturer");
    sb.Append(seperator);
    sb.Append(fp.fpProcessorManufacturer);
    sb.Append(nl);
    sb.Append("fpMACAddress");
    sb.Append(seperator);
    sb.Append(fp.fpMACAddress);
    sb.Append(nl);
    sb.Append("fpSDSerialNumber");
    sb.Append(seperator);
    sb.Append(fp.fpSDSerialNumber);
    sb.Append(nl);
    sb.Append("fpDiskDriveSerial");
    sb.Append(seperator);
    sb.Append(fp.fpDiskDriveSerial);
    sb.Append(nl);
    sb.Append("fpVolumeSerial");
    sb.Append(seperator);
    sb.Append(fp.fpVolumeSerial);
    sb.Append(nl);
    sb.Append("fpMACAddress2");
    sb.Append(seperator);
    sb.Append(fp.fpMACAddress2);
    sb.Append(nl);
    sb.Append("fpMotherboardSerial");
    sb.Append(seperator);
    sb.Append(fp.fpMotherboardSerial);
    sb.Append(nl);
    sb.Append("fpMotherboardModel");
    sb.Append(seperator);
    sb.Append(fp.fpMotherboardModel);
    sb.Append(nl);
    sb.Append("fpMotherboardManufacturer");
    sb.Append(seperator);
    sb.Append(fp.fpMotherboardManufacturer);
    sb.Append(nl);
    sb.Append("fpAvailableRAM");
    sb.Append(seperator);
    sb.Append(fp.fpAvailableRAM);
    sb.Append(nl);
    sb.Append("fpProcessorCount");
    sb.Append(seperator);
    sb.Append(fp.fpProcessorCount);
    sb.Append(nl);
    sb.Append("fpProcessorBits");
    sb.Append(seperator);
    sb.Append(fp.fpProcessorBits);
    sb.Append(nl);
    sb.Append("fpProcessorCores");
    sb.Append(seperator);
    sb.Append(fp.fpProcessorCores);
    sb.Append(nl);
    sb.Append("fpProcessorSpeed");
    sb.Append(seperator);
    sb.Append(fp.fpProcessorSpeed);
    sb.Append(nl);
    sb.Append("fpTotalNumberOfPhysicalProcessors");
    sb.Append(seperator);
    sb.Append(fp.fpTotalNumberOfPhysicalProcessors);
    sb.Append(nl);
    }
else
    sb.Append("fp is null with userName Alpha");


// Ends the first pass; in the null case, it also closes the line opened by the message above.
sb.Append(nl);

// A fixed heading only. No user, identity or setting is changed between the passes, and both calls
// below receive the same array as the first pass.
sb.Append("UserName Beta");
sb.Append(nl);
// Unlike the other lines, this one uses no separator. The administrator result follows the dash
// text directly.
sb.Append("Is User an Admin - ");
sb.Append(QlmUtilities.IsAdministrator());
sb.Append(nl);
sb.Append("AppIdX");
sb.Append(seperator);
// Writes a hash of PreFix.preFixPlusAppId under the label AppIdX, using the same
// label-and-separator layout as the hardware fields.
sb.Append(QlmFingerPrint.GenerateHash(PreFix.preFixPlusAppId));
sb.Append(nl);

// Repeats the first pass's system-id call. The result is held in its own variable and null-checked
// on its own, so one pass's outcome does not change the other's.
SystemIdPart sip2 = QlmFingerPrintLib.QlmFingerPrint.GenerateSystemIdParts(new string[1] { "Contoso Traders Inc" });


if (sip2 != null)
{
    sb.Append(nl);

    sb.Append("transpositionString");
    sb.Append(seperator);
    sb.Append(sip2.transpositionString);
    sb.Append(nl);

    sb.Append("hashValue");
    sb.Append(seperator);
    sb.Append(sip2.hashValue);
    sb.Append(nl);

    sb.Append("ramSlotNumber");
    sb.Append(seperator);
    sb.Append(sip2.ramSlotNumber);
    sb.Append(nl);

    sb.Append("ramCapacity");
    sb.Append(seperator);
    sb.Append(sip2.ramCapacity);
    sb.Append(nl);

    sb.Append("ramClockSpeed");
    sb.Append(seperator);
    sb.Append(sip2.ramClockSpeed);
    sb.Append(nl);

    sb.Append("ramFormfactor");
    sb.Append(seperator);
    sb.Append(sip2.ramFormFactor);
    sb.Append(nl);

    sb.Append("ramMemoryType");
    sb.Append(seperator);
    sb.Append(sip2.ramMemoryType);
    sb.Append(nl);

    sb.Append("ramSerialNumber");
    sb.Append(seperator);
    sb.Append(sip2.ramSerialNumber);
    sb.Append(nl);

    sb.Append("ramManufacturer");
    sb.Append(seperator);
    sb.Append(sip2.ramManufacturer);
    sb.Append(nl);

    sb.Append("hddCapacity");
    sb.Append(seperator);
    sb.Append(sip2.hddCapacity);
    sb.Append(nl);

    sb.Append("biosBManufacturer");
    sb.Append(seperator);
    sb.Append(sip2.biosManufacturer);
    sb.Append(nl);

}
else
	sb.Append("SystemIdPart is null with userName Beta");



// Second fingerprint call. If it returns null, the else branch appends its message without a
// newline, and that message becomes the last text in the report.
QlmLicenseLib.FingerPrint fp2 = QlmFingerPrint.GenerateFingerPrint(new string[1] { "Contoso Traders Inc" });
if (fp2 != null)
{

sb.Append(nl);
sb.Append("hashValue");
sb.Append(seperator);
sb.Append(fp2.hashValue);
sb.Append(nl);
sb.Append("fingerPrintFormat");
sb.Append(seperator);
sb.Append(fp2.fingerPrintFormat);
sb.Append(nl);
sb.Append("fpOperatingSystem");
sb.Append(seperator);
sb.Append(fp2.fpOperatingSystem);
sb.Append(nl);
sb.Append("fpCpuName");
sb.Append(seperator);
sb.Append(fp2.fpCpuName);
sb.Append(nl);
sb.Append("fpVideoAdapterName");
sb.Append(seperator);
sb.Append(fp2.fpVideoAdapterName);
sb.Append(nl);
sb.Append("fpSystemGuids");
sb.Append(seperator);
sb.Append(fp2.fpSystemGuids);
sb.Append(nl);
sb.Append("fpSystemSerialNumber");
sb.Append(seperator);
sb.Append(fp2.fpSystemSerialNumber);
sb.Append(nl);
sb.Append("fpProcessorID");
sb.Append(seperator);
sb.Append(fp2.fpProcessorID);
sb.Append(nl);
sb.Append("fpProcessorManufacturer");
sb.Append(seperator);
sb.Append(fp2.fpProcessorManufacturer);
sb.Append(nl);
sb.Append("fpMACAddress");
sb.Append(seperator);
sb.Append(fp2.fpMACAddress);
sb.Append(nl);
sb.Append("fpSDSerialNumber");
sb.Append(seperator);
sb.Append(fp2.fpSDSerialNumber);
sb.Append(nl);
sb.Append("fpDiskDriveSerial");
sb.Append(seperator);
sb.Append(fp2.fpDiskDriveSerial);
sb.Append(nl);
sb.Append("fpVolumeSerial");
sb.Append(seperator);
sb.Append(fp2.fpVolumeSerial);
sb.Append(nl);
sb.Append("fpMACAddress2");
sb.Append(seperator);
sb.Append(fp2.fpMACAddress2);
sb.Append(nl);
sb.Append("fpMotherboardSerial");
sb.Append(seperator);
sb.Append(fp2.fpMotherboardSerial);
sb.Append(nl);
sb.Append("fpMotherboardModel");
sb.Append(seperator);
sb.Append(fp2.fpMotherboardModel);
sb.Append(nl);
sb.Append("fpMotherboardManufacturer");
sb.Append(seperator);
sb.Append(fp2.fpMotherboardManufacturer);
sb.Append(nl);
sb.Append("fpAvailableRAM");
sb.Append(seperator);
sb.Append(fp2.fpAvailableRAM);
sb.Append(nl);
sb.Append("fpProcessorCount");
sb.Append(seperator);
sb.Append(fp2.fpProcessorCount);
sb.Append(nl);
sb.Append("fpProcessorBits");
sb.Append(seperator);
sb.Append(fp2.fpProcessorBits);
sb.Append(nl);
sb.Append("fpProcessorCores");
sb.Append(seperator);
sb.Append(fp2.fpProcessorCores);
sb.Append(nl);
sb.Append("fpProcessorSpeed");
sb.Append(seperator);
sb.Append(fp2.fpProcessorSpeed);
sb.Append(nl);
sb.Append("fpTotalNumberOfPhysicalProcessors");
sb.Append(seperator);
sb.Append(fp2.fpTotalNumberOfPhysicalProcessors);
sb.Append(nl);
}
else
	sb.Append("fp is null with userName Beta");


// The only output step. The report is written once, after both passes, so a failure partway
// through prints nothing.
Console.WriteLine(sb.ToString());
