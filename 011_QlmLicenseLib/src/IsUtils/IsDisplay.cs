using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IsUtils
{
	/// <summary>
	///  Support for Changing, querying, and enabling (extending) the desktop resolution via dynamic, runtime procedures.
	/// </summary>
    public class IsDisplay
    {
        const string wmo = "IsDisplay";

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool EnumDisplayDevices(string lpDevice, int iDevNum, byte[] lpDisplayDevice, int dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int ChangeDisplaySettingsEx(string deviceName, ref DEVMODE devMode, IntPtr hwnd, int flags, IntPtr lParam);

        public const int ENUM_CURRENT_SETTINGS = -1;
        public const int ENUM_REGISTRY_SETTINGS = -2;

        public const int CDS_UPDATEREGISTRY = 0x01;
        public const int CDS_TEST = 0x02;

        public const int DISP_CHANGE_SUCCESSFUL = 0;
        public const int DISP_CHANGE_RESTART = 1;
        public const int DISP_CHANGE_FAILED = -1;
        public const int DISP_CHANGE_BADMODE = -2;
        public const int DISP_CHANGE_NOTUPDATED = -3;
        public const int DISP_CHANGE_BADFLAGS = -4;
        public const int DISP_CHANGE_BADPARAM = -5;
        public const int DISP_CHANGE_BADDUALVIEW = -6;

       [Flags]
		public enum ChangeDisplaySettings_Flags : uint
		{
			None      = 0,
			CDS_UPDATEREGISTRY = 0x00000001,
			CDS_TEST          = 0x00000002,
			CDS_FULLSCREEN
							  = 0x00000004,
			CDS_GLOBAL        = 0x00000008,
			CDS_SET_PRIMARY   = 0x00000010,
			CDS_VIDEOPARAMETERS
							  = 0x00000020,
			CDS_RESET         = 0x40000000,
			CDS_NORESET       = 0x10000000
		}

		[Flags]
		public enum DisplayDeviceState : int
		{
			DISPLAY_DEVICE_ATTACHED_TO_DESKTOP
								= 0x00000001,
			DISPLAY_DEVICE_MULTI_DRIVER
								= 0x00000002,
			DISPLAY_DEVICE_PRIMARY_DEVICE
								= 0x00000004,
			DISPLAY_DEVICE_MIRRORING_DRIVER
								= 0x00000008,
			DISPLAY_DEVICE_VGA_COMPATIBLE
								= 0x00000010,
			DISPLAY_DEVICE_REMOVABLE
								= 0x00000020,
			DISPLAY_DEVICE_MODESPRUNED
								= 0x08000000,
			DISPLAY_DEVICE_REMOTE
								= 0x04000000,
			DISPLAY_DEVICE_DISCONNECT
								= 0x02000000
		}

        [Flags]
		public enum DEVMODE_Fields : uint
		{
			None      = 0x00000000,
			DM_POSITION           = 0x00000020,
			DM_BITSPERPEL         = 0x00040000,
			DM_PELSWIDTH          = 0x00080000,
			DM_PELSHEIGHT         = 0x00100000,
			DM_DISPLAYFLAGS       = 0x00200000,
			DM_DISPLAYFREQUENCY   = 0x00400000
		}

        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private IsDisplay(){}

		/// <summary>
		/// Get a list of available display modes as enumerated on the primary or aux. devices
		/// </summary>
		/// <param name="primaryDevice">set to true to fetch the mode list on the primary display</param>
		/// <seealso cref="IsDisplay.DisplayInfo">DisplayInfo class</seealso>
		/// <returns>an arraylist of DisplayInfo objects</returns>
		public static ArrayList GetDisplayModes(bool primaryDevice)
		{
			// Returns an empty list when no matching device exists or an exception is logged;
			// callers get no null.
			ArrayList modes = new ();
	
			try
			{
				int device = 0;
				DisplayDevice d = new ();
                // A fresh buffer is created for every device, so no characters from the previous
                // adapter remain in the fields read below.
                while (EnumDisplayDevices(null, device, (d = new DisplayDevice()).Data, 0))
				{
					// Incremented before the filters, because the continue statements below would
					// otherwise repeat the same index forever.
					device++;
					bool isPrimary = d.StateFlags.HasFlag(DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE);
					
					if (primaryDevice && !isPrimary) 
						continue;
					
					if (!primaryDevice && isPrimary) 
						continue;
					
					int nMode = 0;
					DEVMODE dm = new();
					// dmSize must be set before the call, or EnumDisplaySettings rejects the
					// structure.
					dm.dmSize = (short) Marshal.SizeOf(dm);

					// Mode indices start at 0 and the call returns 0 once they are exhausted,
					// which ends the loop; a device without modes adds nothing.
					while (EnumDisplaySettings(d.DeviceName, nMode, ref dm) != 0)
					{
						nMode++;

						DisplayInfo di = new();

						di.height = dm.dmPelsHeight;
						di.width = dm.dmPelsWidth;
						di.depth = dm.dmBitsPerPel;
						di.freq = dm.dmDisplayFrequency;
						modes.Add(di);
					}
				}
			}
			catch (Exception e)
			{
                IsApp.m_evtLog.HandleException(e, wmo, 5, "peekable");
			}

			return modes;
		}

		/// <summary>
		/// Resize the desktop for the aux. display
		/// </summary>
		/// <param name="extWidth">the width to set</param>
		/// <param name="extHeight">the height to set</param>
		/// <param name="extDepth">the color depth to set</param>
		/// <param name="extFreq">the frequency to use. Set to 0 to use the default from the registry </param>
		/// <param name="bEnable">Set to true to extend the destop, false to revert </param>
		/// <param name="positionExtendedRight">Set the positionExtendedRight to true to extend the desktop to the right of the current desktop.<br>
		/// Otherwise it'll extend to the left </param>
		public static void ExtendDesktop(uint extWidth, uint extHeight, uint extDepth, uint extFreq, bool bEnable, bool positionExtendedRight)
		{
			try
			{
                int device = 0;
				bool isExtendedDisplayAvailable = false;
				DisplayDevice d = new (); 
				// A fresh DisplayDevice is created after each pass so no state from the previous
				// adapter remains in the buffer; the loop stops after the first non-primary device
				// that is handled.
				for (; EnumDisplayDevices(null, device, d.Data, 0) && !isExtendedDisplayAvailable; d = new DisplayDevice())
				{
					device++;

                    DEVMODE dm = new();
                    dm.dmSize = (short) Marshal.SizeOf(dm);
					// Devices that have no stored registry mode are skipped; dm then holds that
					// stored mode, which the changes below start from.
					if (EnumDisplaySettings(d.DeviceName, IsDisplay.ENUM_REGISTRY_SETTINGS, ref dm) == 0)
						continue;

					// A device with no state flags set is taken as not present.
					if (d.StateFlags == 0)
						continue;

					if ((d.StateFlags & DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE) == DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE)
						continue;

                    isExtendedDisplayAvailable = true;
                    if (bEnable)
                    {
                        // just modify the extended desktop, not the primary desktop
                        int width = 0, height = 0, depth = 0, freq = 0;

                        // GetResolution reads the current mode of the primary display, so the
                        // primary width is the x offset, e.g. a 1920-wide primary puts the
                        // extended screen at x = 1920.
                        GetResolution(ref width, ref height, ref depth, ref freq);

                        if (positionExtendedRight)
                        {
                            dm.dmPosition.x = width;
                        }
                        else
                        {
                            // Placing it to the left uses a negative origin equal to the new
                            // width, e.g. 1280 gives x = -1280, so its right edge meets the
                            // primary at x = 0.
                            dm.dmPosition.x =  -(int)extWidth;
                        }

                        dm.dmPelsWidth = (int) extWidth;
                        dm.dmPelsHeight = (int) extHeight;
                        dm.dmBitsPerPel = (short) extDepth;
                        dm.dmFields = (uint) (DEVMODE_Fields.DM_PELSWIDTH | DEVMODE_Fields.DM_PELSHEIGHT | DEVMODE_Fields.DM_BITSPERPEL | DEVMODE_Fields.DM_POSITION | DEVMODE_Fields.DM_DISPLAYFLAGS | DEVMODE_Fields.DM_DISPLAYFREQUENCY);
                        dm.dmDisplayFrequency = (int) extFreq;
                        // CDS_NORESET stores the mode without applying it; the later
                        // ChangeDisplaySettings call with a null mode applies all pending changes
                        // together.
                        ChangeDisplaySettingsEx(d.DeviceName, ref dm, (IntPtr)0, (int) (ChangeDisplaySettings_Flags.CDS_NORESET | ChangeDisplaySettings_Flags.CDS_GLOBAL | ChangeDisplaySettings_Flags.CDS_UPDATEREGISTRY), (IntPtr)0);
                    }
					else
					{
                        // restore original registry settings
                        dm.dmPelsWidth = 0;
                        dm.dmPelsHeight = 0;
                        dm.dmPosition.x = 0;
                        dm.dmPosition.y = 0;
                        dm.dmPanningHeight = 0;
                        dm.dmPanningWidth = 0;
                        dm.dmFields = (uint) DEVMODE_Fields.DM_POSITION;
                        dm.dmFields = (uint) (DEVMODE_Fields.DM_PELSWIDTH | DEVMODE_Fields.DM_PELSHEIGHT | DEVMODE_Fields.DM_BITSPERPEL | DEVMODE_Fields.DM_POSITION | DEVMODE_Fields.DM_DISPLAYFLAGS | DEVMODE_Fields.DM_DISPLAYFREQUENCY);
                        ChangeDisplaySettingsEx(d.DeviceName, ref dm, (IntPtr) 0, (int) ChangeDisplaySettings_Flags.CDS_RESET | (int) ChangeDisplaySettings_Flags.CDS_GLOBAL | (int) ChangeDisplaySettings_Flags.CDS_UPDATEREGISTRY, (IntPtr)0);
					}
                    // A null DEVMODE with flags 0 applies the settings saved in the registry by
                    // the calls above.
                    DisplayInfo.ChangeDisplaySettings(IntPtr.Zero, 0);
				}

            }
			catch (Exception e)
			{
                IsApp.m_evtLog.HandleException(e, 10, "peekable");
			}
		}


		/// <summary>
		/// Check for an extended desktop active
		/// </summary>
		/// <returns>Returns true if an extended desktop is active instead of being in Mirror Mode</returns>
		public static bool IsExtendDesktop()
		{
			try
			{
                int device = 0;
				DisplayDevice d = new ();
				for (; EnumDisplayDevices(null, device, d.Data, 0); d = new DisplayDevice())
				{
					device++;

                    DEVMODE dm = new();
                    dm.dmSize = (short) Marshal.SizeOf(dm);
					// IsExtendDesktop returns true for the first device that is attached to the
					// desktop and not primary; otherwise false, including after a logged
					// exception.
					if (EnumDisplaySettings(d.DeviceName, IsDisplay.ENUM_REGISTRY_SETTINGS, ref dm) == 0)
						continue;

					if ((d.StateFlags & DisplayDeviceState.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) != DisplayDeviceState.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP)
						continue;

					if ((d.StateFlags & DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE) == DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE)
						continue;
                    return true;
				}
			}
			catch (Exception e)
			{
                IsApp.m_evtLog.HandleException(e, 15, "peekable");
			}

			return false;
		}

		/// <summary>
		/// Get the height, width, and pixel depth of the current display
		/// </summary>
		/// <param name="width">width of desktop in pixels display area </param>
		/// <param name="height">height of desktop in pixels display area </param>
		/// <param name="depth">number of colour bits per pixel </param>
		/// <param name="freq">frequency setting.</param>
		public static void GetResolution(ref int width, ref int height, ref int depth, ref int freq)
		{
            DEVMODE dm = new()
            {
                dmDeviceName = new string(new char[32]),
                dmFormName = new string(new char[32]),
                dmSize = (short) Marshal.SizeOf<DEVMODE>()
            };
            // A null device name queries the display the calling thread runs on.
            if (EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref dm) != 0)
            {
                width = dm.dmPelsWidth;
                height = dm.dmPelsHeight;
                freq = dm.dmDisplayFrequency;
                depth = dm.dmBitsPerPel;
                return;
            }

			// fall back to the bounds of the primary screen
            Screen screen = Screen.PrimaryScreen;
            width = screen.Bounds.Width;
            height = screen.Bounds.Height;
		}

		/// <summary>
		/// Change the resolution and/or depth and refresh freq. of the current desktop
		/// </summary>
		/// <param name="width">the desired width of the screen in pixels</param>
		/// <param name="height">the desired height of the screen in pixels</param>
		/// <param name="depth">the desired color depth in pixels</param>
		/// <param name="freq">the refresh frequency desired</param>
		/// <param name="bRequiresReboot">this param is set to true if a reboot is required for the change to take effect </param>
		/// <returns>true if the resolution Win32 function call was successful</returns>
		public static bool SetResolution(uint width, uint height, uint depth, uint freq, ref bool bRequiresReboot)
		{
            // use Win32 calls first to set. 
            // Specifically the ChangeDisplaySettings API returns a failure code if not acceptable. This acts as a great
            // test function. If the mode/depth is not supported by this API, it won't be supported
            // by much else either and the caller can revert to something else on failure. Better than hacking
            // into the registry directly

            bRequiresReboot = false;
            DEVMODE dm = new()
            {
                dmDeviceName = new string(new char[32]),
                dmFormName = new string(new char[32]),
                dmSize = (short)Marshal.SizeOf<DEVMODE>()
            };
            if (EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref dm) != 0)
            {
                dm.dmPelsWidth = (int) width;
                dm.dmPelsHeight = (int) height;
                dm.dmBitsPerPel = (short) depth;
                dm.dmDisplayFrequency = (int) freq;
                // CDS_TEST only validates the mode; nothing changes on screen. Negative codes are
                // the DISP_CHANGE failures.
                int nRet = ChangeDisplaySettings(ref dm, CDS_TEST);

                if (nRet < DISP_CHANGE_SUCCESSFUL)
                {
                    IsApp.m_evtLog.WriteEntry("SetResolution call to Win32 resolution API failed ..using alternate (probably broken)API instead.",
                        20, "peekable");
                    return false;
                }

                // set it for real
                nRet = ChangeDisplaySettings(ref dm, CDS_UPDATEREGISTRY);
                if (nRet == DISP_CHANGE_SUCCESSFUL)
                {
                    IsApp.m_evtLog.LogInformation("SetResolution changed the display resolution.",
                        25, "peekable");
                    return true;
                }
                else
                {
                    // DISP_CHANGE_RESTART counts as success: the mode is stored but only takes
                    // effect after a restart.
                    if (nRet == DISP_CHANGE_RESTART)
                    {
                        IsApp.m_evtLog.LogInformation("SetResolution changed the display resolution; a restart is required.",
                            30, "peekable");
                        bRequiresReboot = true;
                        return true;
                    }
                    else
                    {
                        IsApp.m_evtLog.WriteEntry("SetResolution call to Win32 resolution API failed ..using alternate (probably broken and bogus) API instead",
                            35, "peekable");
                    }
                }
            }
            // Reached also when the current mode cannot be read; no change was attempted then.
            return false;
           
		}


		/// <summary>
		/// returns true if the rectangle is visible on any screen. Uses System.Windows.Forms.Screen to do the job
		/// </summary>
		/// <param name="rectangle">rectangle to check </param>
		/// <param name="screenName">display name to check off - VGA ..as known to Win32. </param>
		public static bool IsOnScreen(System.Drawing.Rectangle rectangle, string screenName)
		{
			bool isCompletelyOnScreen = false, isTopLeftCornerInArea = false;
            Screen []screens = Screen.AllScreens;

            for (int i = 0; i < screens.Length; i++)
            {
                Screen screen = screens[i];

                // Only the screen whose DeviceName matches counts; when no name matches, the
                // result is false.
                if (screen.DeviceName != screenName)
                    continue;

                // The left edge is inclusive and the right edge exclusive, so X equal to the right
                // edge does not count as on screen.
                if (rectangle.X < screen.Bounds.X + screen.Bounds.Width)
                {
                    if (rectangle.X >= screen.Bounds.X)
                        isCompletelyOnScreen = true;
                }

                // Each vertical failure leaves isTopLeftCornerInArea false, so the result is
                // false.
                if (rectangle.Y >= screen.Bounds.Y + screen.Bounds.Height)
                    break;

                if (rectangle.Y < screen.Bounds.Y)
                    break;

                isTopLeftCornerInArea = true;
                break;
            }
			// True only when the top-left corner of the rectangle lies within the named screen's
			// bounds; width and height are not checked.
			return isCompletelyOnScreen && isTopLeftCornerInArea;
		}


		public class DisplayInfo
		{
			[DllImport("user32.dll", CharSet = CharSet.Unicode)]
			public static extern int ChangeDisplaySettings(IntPtr devMode, int flags);

            public int width;
            public int height;
            public int freq;
            public int depth;
            public bool extended;

			public override string ToString()
			{
				return string.Format("{0} {1} {2} {3} Two-Square Space", width, height, freq, depth);
			}
		}

		  

		

		public class DisplayDevice
		{
			byte[] _data;

			public byte[] Data
			{
				get { return _data; }
			}

            public DisplayDevice()
            {
                // 840 bytes is the Unicode DISPLAY_DEVICE size: 4 (cb) + 64 (name) + 256 (string)
                // + 4 (flags) + 256 (ID) + 256 (key) = 840; the offsets used by the getters below
                // follow from this layout.
                _data = new byte[840];
                // EnumDisplayDevices reads cb from the first four bytes, so the size must be
                // written before the buffer is passed in.
                StructSize = _data.Length;
            }

			public int StructSize
			{
				get { return BitConverter.ToInt32(_data, 0); }
                set { BitConverter.GetBytes(value).CopyTo(_data, 0); }
			}

			public string DeviceName
			{
				// 64 bytes at offset 4 hold 32 UTF-16 characters; trailing NULs are trimmed so the
				// name can be compared and passed back to Win32.
				get { return System.Text.Encoding.Unicode.GetString(_data, 4, 64).TrimEnd('\0'); }
			}

			public string DeviceString
			{
				get { return System.Text.Encoding.Unicode.GetString(_data, 68, 256).TrimEnd('\0'); }
			}

			public DisplayDeviceState StateFlags
			{
				// Offset 324 = 4 + 64 + 256, the first byte after DeviceString.
				get { return (DisplayDeviceState)BitConverter.ToInt32(_data, 324); }
			}

			public string DeviceID
			{
				get { return System.Text.Encoding.Unicode.GetString(_data, 328, 256).TrimEnd('\0'); }
			}

			public string DeviceKey
			{
				get { return System.Text.Encoding.Unicode.GetString(_data, 584, 256).TrimEnd('\0'); }
			}

			public override string ToString()
			{
				return $"{DeviceName}\t{StateFlags}";
			}
		}
    }
}
