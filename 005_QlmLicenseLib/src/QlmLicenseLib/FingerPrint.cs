// Missing class of the project's own, written from its caller (the fingerprint report, Program.cs of this part):
// the parts of a machine fingerprint and the hash over them.
namespace QlmLicenseLib
{
	public class FingerPrint
	{
		public string hashValue;
		public string fingerPrintFormat;
		public string fpOperatingSystem;
		public string fpCpuName;
		public string fpVideoAdapterName;
		public string fpSystemGuids;
		public string fpSystemSerialNumber;
		public string fpProcessorID;
		public string fpProcessorManufacturer;
		public string fpMACAddress;
		public string fpSDSerialNumber;
		public string fpDiskDriveSerial;
		public string fpVolumeSerial;
		public string fpMACAddress2;
		public string fpMotherboardSerial;
		public string fpMotherboardModel;
		public string fpMotherboardManufacturer;
		public string fpAvailableRAM;
		public string fpProcessorCount;
		public string fpProcessorBits;
		public string fpProcessorCores;
		public string fpProcessorSpeed;
		public string fpTotalNumberOfPhysicalProcessors;
	}
}
