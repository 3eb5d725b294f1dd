// Missing class of the project's own, written from its caller (the fingerprint report, Program.cs of this part):
// the memory, disk and BIOS parts of a system id, their transposition for a user and its hash.
namespace QlmFingerPrintLib
{
	public class SystemIdPart
	{
		public string transpositionString;
		public string hashValue;
		public string ramSlotNumber;
		public string ramCapacity;
		public string ramClockSpeed;
		public string ramFormFactor;
		public string ramMemoryType;
		public string ramSerialNumber;
		public string ramManufacturer;
		public string hddCapacity;
		public string biosManufacturer;
	}
}
