/// <summary>
/// Plain holder for one disk drive's model, interface type, serial number and device ID; each
/// property reads and writes its own field without checks.
/// </summary>
internal class DiskDriveInfo
{
	private string model;

	private string type;

	private string serialNumber;

	private string deviceId;

	public string Model
	{
		get
		{
			return model;
		}
		set
		{
			model = value;
		}
	}

	public string InterfaceType
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public string SerialNumber
	{
		get
		{
			return serialNumber;
		}
		set
		{
			serialNumber = value;
		}
	}

	public string DeviceId
	{
		get
		{
			return deviceId;
		}
		set
		{
			deviceId = value;
		}
	}
}
