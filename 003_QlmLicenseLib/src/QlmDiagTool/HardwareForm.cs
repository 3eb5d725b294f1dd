/*
 * Gathers machine identifiers and shows them as labelled lines in one multiline text box when the
 * button is clicked. OnLoad asks a QlmHardware instance for each value in its own try block. It
 * then appends serial lines from ReportMachineSerial, the manufacturer and model from
 * ReportMachine, and USB drive lines from ReportDisSysVolumeSerial. These helpers run WMI queries
 * and read properties through GetProperty. Errors are swallowed, so the report keeps whatever was
 * gathered before a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Management;
using System.Windows.Forms;
using System.ComponentModel;

namespace QlmDiagTool
{
    public class HardwareForm : System.Windows.Forms.Form
    {
        private const string WmiScope = "root\\CIMV2";
        private const string ComputerSystemQuery = "SELECT * FROM Win32_ComputerSystem";
        private const string OperatingSystemQuery = "SELECT * FROM Win32_OperatingSystem";
        private const string ManufacturerProperty = "Manufacturer";
        private const string MicrosoftVendor = "microsoft";
        private const string VmwareVendor = "vmware";
        private const string ModelProperty = "Model";
        private const string VirtualBoxModel = "virtualbox";
        private const string ProcessorQuery = "Select * FROM WIN32_Processor";
        private const string ProcessorIdProperty = "ProcessorId";
        private const string LogicalDiskClass = "Win32_LogicalDisk";
        private const string ComputerSystemProductClass = "ComputerSystemProduct ";
        private const string NameProperty = "Name";
        private const string VolumeSerialNumberProperty = "VolumeSerialNumber";
        private const string MacAddressProperty = "MACAddress";
        private const string BiosQuery = "Select * FROM Win32_BIOS";
        private const string SerialNumberProperty = "SerialNumber";
        private const string BaseboardQuery = "Select * FROM Win32_Baseboard";
        private const string NetworkAdapterQuery = "select * from Win32_NetworkAdapter where NetConnectionStatus <> null";
        private List<UsbDrive> usbDrives = new List<UsbDrive>();
        /// <summary>
        /// Stays null because InitializeComponent adds no components, which is why Dispose checks
        /// it.
        /// </summary>
        private IContainer components = null;
#pragma warning disable CA2213 // Disposable fields should be disposed
        /// <summary>
        /// Both controls sit in the form's Controls collection, so base.Dispose releases them.
        /// </summary>
        private Button bFind = null;
#pragma warning restore CA2213 // Disposable fields should be disposed
#pragma warning disable CA2213 // Disposable fields should be disposed
        private TextBox tbSE = null;
#pragma warning restore CA2213 // Disposable fields should be disposed

		#region "Methods"

        public HardwareForm() 
        {
            InitializeComponent();
        }

		/// <summary>
		/// Returns the lower-cased manufacturer and model of each Win32_ComputerSystem instance,
		/// each under a string-table heading. If the query throws, the text built so far is
		/// returned, possibly empty.
		/// </summary>
		public string ReportMachine()
		{
			string manufacturer = null;
			string model = null;
			string reply = string.Empty;

			try
			{
				foreach (ManagementObject computerSystem in new ManagementObjectSearcher(WmiScope, ComputerSystemQuery).Get())
				{
					manufacturer = GetProperty(computerSystem, ManufacturerProperty).ToLower();
					reply = reply + StringTable.Get(5739);
					reply = reply + string.Format(StringTable.Get(5776), manufacturer);
					model = GetProperty(computerSystem, ModelProperty).ToLower();
					reply = reply + StringTable.Get(5844);
					reply = reply + string.Format(StringTable.Get(5776), model);
				}
			}
			catch
			{
			}

			return reply;
		}

        /// <summary>
        /// Runs on bFind's Click rather than on form load, so the report is rebuilt on every click.
        /// The local named Text hides the form's Text property, so the caption never changes and
        /// only tbSE.Text receives the result.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
			string bootVolume;
			string systemVolume;
			string Buffer;
			QlmLicenseLib.QlmHardware qlmHardware = new QlmLicenseLib.QlmHardware();
			string Text = string.Empty;
			
			// Each value has its own try so one failing call does not drop the rest. The label is
			// appended before the call, so a failure leaves the label with nothing after it.
			try
			{
				Text = Text + "Operating System Name: ";
				Text = Text + qlmHardware.GetOperatingSystem();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Operating System Version: ";
				Text = Text + qlmHardware.OSVersion;
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Machine Name: ";
				Text = Text + qlmHardware.GetMachineName();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Machine IP Address: ";
				Text = Text + qlmHardware.IpAddress;
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Machine MAC Address: ";
				Text = Text + qlmHardware.GetMACAddresses();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "CPU: ";
				Text = Text + qlmHardware.GetFirstCPUID_Obsolete();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Volume Serial Number: ";
				Text = Text + qlmHardware.GetFirstVolumeSerialNumber();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "BIOS Serial Number: ";
				Text = Text + qlmHardware.GetBIOSSerialNumber();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Baseboard Serial Number: ";
				Text = Text + qlmHardware.GetMotherBoardSerialNumber();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Is Virtual Machine: ";
				Text = Text + qlmHardware.RunningOnVM();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Local Disk ID: ";
				Text = Text + qlmHardware.DiskId;
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "Machine GUID: ";
				Text = Text + qlmHardware.MachineGuid;
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "System ID: ";
				Text = Text + qlmHardware.GetUniqueSystemIdentifier1();
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "BootVolume Serial: ";
				Text = Text + qlmHardware.GetDiskBootVolumeSerial(out bootVolume);
			}
			catch
			{
			}

			try
			{
				Text = Text + Environment.NewLine + "SystemVolume Serial: ";
				Text = Text + qlmHardware.GetDiskSystemVolumeSerial(out systemVolume);
			}
			catch
			{
			}

			try
			{
				// These headings come from the string table with no Environment.NewLine added, so
				// whether they start a new line depends on the table entries.
				Text = Text + StringTable.Get(935);
				Text = Text + qlmHardware.DockerId;
			}
			catch
			{
			}

			try
			{
				Text = Text + StringTable.Get(945);
				Text = Text + qlmHardware.GetActiveDirectoryComputerDomain(out _);
			}
			catch
			{
			}

			try
			{
				Text = Text + StringTable.Get(891);
				Text = Text + qlmHardware.GetActiveDirectoryAppDomain(out _);
			}
			catch
			{
			}

			// Each entry from ReportMachineSerial becomes its own "Machine SN:" line, and the
			// enumerator is disposed in finally, as foreach would do.
			IEnumerator<string> enumerator = this.ReportMachineSerial().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Buffer = enumerator.Current;
					Text = Text + Environment.NewLine + "Machine SN: ";
					Text = Text + Buffer;
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}

			// No separator is added here, so any line breaks must come from the helpers'
			// string-table formats.
			Text = Text + this.ReportMachine();
			Text = Text + this.ReportDisSysVolumeSerial();
			this.tbSE.Text = Text;
        }

		/// <summary>
		/// A null object, a missing or null property, or a non-string value (the cast throws and is
		/// caught) all yield an empty string. Callers can therefore call ToLower on the result
		/// without a null check.
		/// </summary>
		private string GetProperty(ManagementObject HandleToManagementObject, string PropertyName)
		{
			object obj = null;
			string reply = string.Empty;

			try
			{
				if (HandleToManagementObject != null)
				{
					obj = HandleToManagementObject[PropertyName];
					if (obj != null)
					{
						reply = (string)obj;
					}
				}
			}
			catch
			{
				reply = string.Empty;
			}

			if (reply == null)
			{
				reply = string.Empty;
			}

			return reply;
		}

		/// <summary>
		/// Queries the computer system, BIOS and baseboard classes in that order, in a scope built
		/// from the machine name. The first exception is written to the console and skips all
		/// remaining queries, while lines already added are still returned.
		/// </summary>
		private List<string> ReportMachineSerial()
		{
			List<string> list = new List<string>();
			string scope = StringTable.Get(16074) + Environment.MachineName + StringTable.Get(16011);

			try
			{
				foreach (ManagementObject mo in new ManagementObjectSearcher(scope, "SELECT * FROM Win32_ComputerSystem").Get())
				{
					ReportMachineSerial1(list, StringTable.Get(10030), mo);
				}

				foreach (ManagementObject mo in new ManagementObjectSearcher(scope, "SELECT * FROM Win32_BIOS").Get())
				{
					ReportMachineSerial1(list, StringTable.Get(9454), mo);
				}
				
				foreach (ManagementObject mo in new ManagementObjectSearcher(scope, "SELECT * FROM Win32_BaseBoard").Get())
				{
					ReportMachineSerial1(list, StringTable.Get(9347), mo);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return list;
		}

		private void ReportMachineSerial1(List<string> Buffer, string Label, ManagementObject Handle)
		{
			string manufacturer = string.Format(StringTable.Get(9251), GetProperty(Handle, "Manufacturer"));
			// Unboxing straight to uint throws if the property is null or of another type, and
			// ReportMachineSerial's catch handles that.
			object release = Handle[StringTable.Get(9639)];
			string hotfix = ReportDisBootVolumeSerial((uint)release);
			string line = string.Format(StringTable.Get(9668), Label, manufacturer, hotfix);
			Buffer.Add(line);
		}

		/// <summary>
		/// Maps a number to a hotfix switch and a bracketed KB tag, and joins hotfix, number and
		/// tag with no spaces. For example, 397312 gives " /hotfix:KB4598297397312(KB4580325)",
		/// while an unmatched value such as 100 gives just "100".
		/// </summary>
		private string ReportDisBootVolumeSerial(uint DiskBootVolume)
		{
			string kb;
			uint release;
			string hotfix = string.Empty;

			kb = string.Empty;
			release = DiskBootVolume;

			// Values above 393232 use the first table, so 393216 and 393232 are listed in the
			// second, and 262144, 262160 and 266240 are tested singly below it.
			if (release > 393232u)
			{
				switch (release)
				{
					case 393488:
						hotfix = " /hotfix:KB4580632";
						kb = "(KB4517245)";
						break;
					case 397312:
						hotfix = " /hotfix:KB4598297";
						kb = "(KB4580325)";
						break;
					case 397328:
						hotfix = " /hotfix:KB4580632";
						kb = "(KB4580325)";
						break;
					case 397584:
						hotfix = " /hotfix:KB4580632";
						kb = "(KB4580325)";
						break;
					case 397568:
						hotfix = " /hotfix:KB4598297";
						kb = "(KB4580325)";
						break;
					case 462848:
						hotfix = " /hotfix:KB4580632";
						kb = "(KB4517245)";
						break;
					case 393472:
						hotfix = " /hotfix:KB4598297";
						kb = "(KB4517245)";
						break;
				}
			}
			else if (release > 266240u)
			{
				switch (release)
				{
					case 266256:
						hotfix = " /hotfix:KB4580632";
						kb = "(KB4580325)";
						break;
					case 393216:
						hotfix = " /hotfix:KB4598297";
						kb = "(KB4517245)";
						break;
					case 393232:
						hotfix = " /hotfix:KB4580632";
						kb = "(KB4517245)";
						break;
					case 270336:
						hotfix = " /hotfix:KB4598297";
						kb = "(KB4517245)";
						break;
				}
			}
			else if (release == 262144u)
			{
				hotfix = " /hotfix:KB4598297";
				kb = "(KB4517245)";
			}
			else if (release == 262160u)
			{
				hotfix = " /hotfix:KB4580632";
				kb = "(KB4517245)";
			}
			else if (release == 266240u)
			{
				hotfix = " /hotfix:KB4598297";
				kb = "(KB4580325)";
			}

			return $"{hotfix}{release}{kb}";
		}

		/// <summary>
		/// For each USB disk, gets its drive from ReportHD and opens an object at a path built from
		/// the disk's device id. It then appends a line with the drive, a property of that object
		/// and QlmHardware's volume serial for the drive. Any exception ends the loop and returns
		/// the lines built so far.
		/// </summary>
		private string ReportDisSysVolumeSerial()
		{
			string drive = null;
			string reply = string.Empty;

			try
			{
				this.usbDrives.Clear();
				QlmLicenseLib.QlmHardware qlmHardware = new QlmLicenseLib.QlmHardware();
				foreach (ManagementObject disk in new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'").Get())
				{
					string pathPrefix = StringTable.Get(8755);
					object deviceId = disk[StringTable.Get(21206)];
					string deviceIdText;
					// A null device id leaves the path as just the two string-table pieces joined.
					if (deviceId == null)
					{
						deviceIdText = null;
					}
					else
					{
						deviceIdText = deviceId.ToString();
					}
					ManagementObject deviceObject = new ManagementObject(pathPrefix + deviceIdText + StringTable.Get(21237));

					drive = ReportHD(disk);
					UsbDrive usbDrive = new UsbDrive();
					usbDrive.drive = drive;

					// A null property here makes ToString throw, which stops the scan of the
					// remaining disks.
					reply = reply + string.Format(StringTable.Get(21013), drive, deviceObject[StringTable.Get(21442)].ToString(), qlmHardware.GetVolumeSerialNumber(drive));
				}
			}
			catch
			{
			}

			return reply;
		}

		/// <summary>
		/// Goes from the disk to its partitions, then through a second query on each partition id,
		/// and returns the Name of the first associated object. The infinite timeouts make it wait
		/// on WMI without limit. Returns an empty string if nothing is found or any step throws.
		/// </summary>
		private string ReportHD(ManagementObject HandleToManagementObject)
		{
			try
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("Win32_DiskDrive.DeviceID=\"" + HandleToManagementObject.Properties["DeviceID"].Value.ToString() + "\"'} WHERE AssocClass = Win32_DiskPartition");
				searcher.Options.Timeout = ManagementOptions.InfiniteTimeout;

				foreach (ManagementObject partition in searcher.Get())
				{
					Console.WriteLine(StringTable.Get(21328), partition.Properties["DeviceID"].Value.ToString(), partition.Properties[StringTable.Get(21362)].Value.ToString());

					ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(StringTable.Get(21271) + partition.Properties["DeviceID"].Value.ToString() + StringTable.Get(20676));
					searcher1.Options.Timeout = ManagementOptions.InfiniteTimeout;

					foreach (ManagementObject associated in searcher1.Get())
					{
						// The return inside the loop uses only the first associated object of the
						// first partition that has one.
						return associated.Properties["Name"].Value.ToString();
					}
				}
			}
			catch
			{
			}

			return string.Empty;
		}

        /// <summary>
        /// Releases the container only on an explicit Dispose call, not on finalization, and then
        /// lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The button's Click runs OnLoad, and the text box is anchored on all four sides so it
        /// resizes with the window.
        /// </summary>
        private void InitializeComponent()
        {
            bFind = new System.Windows.Forms.Button();
            tbSE = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // 
            // bFind
            // 
            bFind.Location = new System.Drawing.Point(40, 32);
            bFind.Name = "bFind";
            bFind.Size = new System.Drawing.Size(174, 23);
            bFind.TabIndex = 0;
            bFind.Text = "Find System Serial Number";
            bFind.UseVisualStyleBackColor = true;
            bFind.Click += new System.EventHandler(OnLoad);
            // 
            // tbSE
            // 
            tbSE.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbSE.Location = new System.Drawing.Point(40, 77);
            tbSE.Multiline = true;
            tbSE.Name = "tbSE";
            tbSE.Size = new System.Drawing.Size(543, 353);
            tbSE.TabIndex = 1;
            // 
            // HardwareForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(604, 442);
            Controls.Add(tbSE);
            Controls.Add(bFind);
            Name = "HardwareForm";
            Text = "Computer Information";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }

    /// <summary>
    /// ToString returns only drive, so any list control showing a UsbDrive displays that text.
    /// </summary>
    public class UsbDrive
    {
        public string drive;
        public string name;
        public string SerialNumber;
        public override string ToString()
        {
            return this.drive;
        }
    }
}
