using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IsUtils
{
  /// <summary>
  /// IsDisplay utility class for Display related API members.
  /// </summary>
public class IsDisplay
{
		#region Declarations
		/// <summary>
		/// The tag names this component.
		/// </summary>
		private const string ComponentTag= "IsDisplay";								//Component tag.

		//Constant UINTs...
  [Flags]
  public enum DEVMODE_Fields : uint
  {
    None				= 0, //=0x0
    DM_POSITION				= 0x00000020,
    DM_BITSPERPEL			= 0x00040000,
    DM_PELSWIDTH			= 0x00080000,
    DM_PELSHEIGHT			= 0x00100000,
    DM_DISPLAYFLAGS			= 0x00200000,
    DM_DISPLAYFREQUENCY		        = 0x00400000,
  }

  /// <summary>
  /// Display Device State Flags.
  /// </summary>
  [Flags]
  public enum DisplayDeviceState : int
  {
    DISPLAY_DEVICE_ATTACHED_TO_DESKTOP=0x00000001,
    DISPLAY_DEVICE_MULTI_DRIVER		=0x00000002,
    DISPLAY_DEVICE_PRIMARY_DEVICE	=0x00000004,
    DISPLAY_DEVICE_MIRRORING_DRIVER	=0x00000008,
    DISPLAY_DEVICE_VGA_COMPATIBLE	=0x00000010,
    DISPLAY_DEVICE_REMOVABLE		=0x00000020,
    DISPLAY_DEVICE_MODESPRUNED		=0x08000000,
    DISPLAY_DEVICE_REMOTE			=0x04000000,
    DISPLAY_DEVICE_DISCONNECT		=0x02000000,
  }

	//Misc Constants...
  public const int ENUM_CURRENT_SETTINGS=-1;
  public const int ENUM_REGISTRY_SETTINGS=-2;

	//Change Display Settings Flags...
  [Flags]
  public enum ChangeDisplaySettings_Flags : uint
  {
    None					= 0,
    CDS_UPDATEREGISTRY	= 0x00000001,
    CDS_TEST				= 0x00000002,
    CDS_FULLSCREEN		= 0x00000004,
    CDS_GLOBAL			= 0x00000008,
    CDS_SET_PRIMARY		= 0x00000010,
    CDS_VIDEOPARAMETERS	= 0x00000020,
    CDS_RESET				= 0x40000000,
    CDS_NORESET			= 0x10000000,
  }

  /// <summary>
  /// These int copies of the enum values are used directly in SetResolution's calls.
  /// </summary>
  public const int CDS_UPDATEREGISTRY=0x00000001; //Saves settings in the registry.
  public const int CDS_TEST=0x00000002;		      //Tests the change only.

	//Change Display Settings Result Values...
  public const int DISP_CHANGE_SUCCESSFUL = 0;
  public const int DISP_CHANGE_RESTART    = 1;
  public const int DISP_CHANGE_FAILED     = -1;
  public const int DISP_CHANGE_BADMODE    = -2;
  public const int DISP_CHANGE_NOTUPDATED = -3;
  public const int DISP_CHANGE_BADFLAGS   = -4;
  public const int DISP_CHANGE_BADPARAM   = -5;
  public const int DISP_CHANGE_BADDUALVIEW= -6;
		#endregion Declarations

		#region Pointned Functions
		/// <summary>
		/// DLL import for user32.ENumDisplayDevices
		/// </summary>
  [DllImport("user32.dll", CharSet=CharSet.Unicode)]
  public static extern bool EnumDisplayDevices(string lpDevice,
                                               int iDevNum,
                                               byte[] lpDisplayDevice,
                                               int dwFlags);

		/// <summary>
		/// DLL import for user32.EnumDisplaySettings
		/// </summary>
  [DllImport("user32.dll", CharSet=CharSet.Unicode)]
  public static extern int EnumDisplaySettings(string deviceName,
                                               int modeNum,
                                               ref DEVMODE devMode);

		/// <summary>
		/// DLL import for user32.ChangeDisplaySettings
		/// </summary>
  [DllImport("user32.dll", CharSet=CharSet.Unicode)]
  public static extern int ChangeDisplaySettings(ref DEVMODE devMode,
                                                 int flags);

		/// <summary>
		/// DLL import for user32.ChangeDisplaySettingsEx
		/// </summary>
		/// <param name="deviceName"></param>
		/// <param name="devMode"></param>
		/// <param name="hwnd"></param>
		/// <param name="flags"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
  [DllImport("user32.dll", CharSet=CharSet.Unicode)]
  public static extern int ChangeDisplaySettingsEx(String deviceName,
                                               ref DEVMODE devMode,
                                               IntPtr hwnd,
                                               int flags,
                                               IntPtr lParam);
		#endregion Pointned Functions

		#region Constructors
		/// <summary>
		/// The class has only static members, so it is not meant to be created.
		/// </summary>
		private IsDisplay()	{}
		#endregion Constructors

		#region Structs & Classes
		#region Nested Classes...
		/// <summary>
		/// DisplayDevice class.
		/// </summary>
	public class DisplayDevice
	{
    private byte[] m_Data;
    public byte[] Data
					{
						get{return m_Data;}
					}

		/// <summary>
		/// The buffer is 840 bytes to match the wide-character DISPLAY_DEVICE layout: a 4-byte
		/// size, then DeviceName (64 bytes at 4), DeviceString (256 at 68), StateFlags (4 at 324),
		/// DeviceID (256 at 328) and DeviceKey (256 at 584). 584 + 256 = 840.
		/// </summary>
		public DisplayDevice()
    { m_Data=new byte[840];
      // The first field must hold the buffer size before EnumDisplayDevices is called, so every
      // new instance writes 840 into bytes 0 to 3.
      Size=m_Data.Length;
    }

    //Define typed properties to access the data members...
    public Int32 Size
    { get{return BitConverter.ToInt32(m_Data, 0);}
      set{BitConverter.GetBytes(value).CopyTo(m_Data, 0);}
    }

    /// <summary>
    /// The strings are fixed-width UTF-16 fields padded with nulls, so the trailing '\0' characters
    /// are trimmed.
    /// </summary>
    public String DeviceName
    { get{return System.Text.Encoding.Unicode.GetString(m_Data, 4, 64).Trim('\0');}
    }

    public String DeviceString
    { get{return System.Text.Encoding.Unicode.GetString(m_Data, 68, 256).Trim('\0');}
    }

    public DisplayDeviceState StateFlags
    { get{return (DisplayDeviceState)BitConverter.ToInt32(m_Data, 324);}
    }

    public String DeviceID
    { get{return System.Text.Encoding.Unicode.GetString(m_Data, 328, 256).Trim('\0');}
    }

    public String DeviceKey
    { get{return System.Text.Encoding.Unicode.GetString(m_Data, 584, 256).Trim('\0');}
    }

    public override string ToString()
    { return String.Format("DevStr: {0} DevName: {1}", DeviceString, DeviceName);
    }
  }//endclass DisplayDevice..
  #endregion Nested Classes..

  #region Nested Structs..
  //Struct for display info used by GetDisplayModes() member...
	public class DisplayInfo
	{
		public int width;		//Width in pixels
		public int height;		//Height in pixels
		public int freq;		  //Frequency in Hertz (hz)
		public int depth;		  //Bits depth e.g. 32-bit, 16-bit, 6-bit e.t.c.
		public bool extended; //True for extended desktops.

		[DllImport("user32.dll", CharSet=CharSet.Unicode)]
    public static extern int ChangeDisplaySettings(IntPtr devMode, int flags);

		public override string ToString()
		{ 
			String SS;
			SS = "{0}x{1}-{2}c-{3}hz";
			return String.Format(SS, width, height, depth, freq);
		}
	}//endclass..
		#endregion Nested Structs..
		#endregion Structs & Classes

		#region Methods
		#region Methods-Public
		/// <summary>
		/// GetDisplayModes
		/// </summary>
		/// <param name="primaryDevice"></param>
		/// <returns></returns>
  public static ArrayList GetDisplayModes(bool primaryDevice)
  { int iDevNum=0;
    bool bExtended=false;
    ArrayList modes=new ArrayList();

    try
    { DisplayDevice dd=new DisplayDevice();

      while(EnumDisplayDevices(null, iDevNum, dd.Data, 0) && bExtended==false)
      { DEVMODE dm=new DEVMODE();
        int number=0;
        // A device with no state flags is never counted as primary.
        bool isPrimary=(dd.StateFlags!=0)
                       && ((dd.StateFlags & DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE)==
                           DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE);

        // dmSize must be set before the first call, or EnumDisplaySettings cannot tell which
        // DEVMODE version it is filling.
        dm.dmSize=(short)Marshal.SizeOf(dm);
        // Mode indexes start at 0, and the call returns 0 once they run out. Each listed mode is
        // copied out before the next call overwrites dm.
        while(EnumDisplaySettings(dd.DeviceName, number, ref dm)!=0)
        { number+=1;
          // Modes are kept only from devices whose primary status matches primaryDevice. With
          // false, modes from every non-primary device go into the same list.
          if((primaryDevice==true) && (isPrimary==true))
          { DisplayInfo dinfo=new DisplayInfo();

            dinfo.width=dm.dmPelsWidth;
            dinfo.height=dm.dmPelsHeight;
            dinfo.depth=dm.dmBitsPerPel;
            dinfo.freq=dm.dmDisplayFrequency;
            modes.Add(dinfo);
          }
          else if((primaryDevice==false) && (isPrimary==false))
          { DisplayInfo dinfo=new DisplayInfo();

            dinfo.width=dm.dmPelsWidth;
            dinfo.height=dm.dmPelsHeight;
            dinfo.depth=dm.dmBitsPerPel;
            dinfo.freq=dm.dmDisplayFrequency;
            modes.Add(dinfo);
            }
        }//endwhile(EnumDisplaySettings...

        iDevNum++;
        // A fresh buffer for the next device, so no characters of this device's strings remain.
        dd=new DisplayDevice();
      }//endwhile(EnumDisplayDevices(nu...
    }
    catch(Exception eX)
    { IsApp.m_evtLog.WriteException(eX, "L1699. GetDisplayModes", 5, nameof(GetDisplayModes));
    }

    // Returns an empty list if no device matches, or if an exception is logged before any mode is
    // added.
    return modes;
  }//endmethod GetDisplayModes...

  public static void ExtendDesktop(uint extWidth, uint extHeight, uint extDepth,
                                   uint extFreq, bool bEnable,
                                   bool positionExtendedRight)
  { int iDevNum=0;
    bool bExtended=false;

    try
    { DisplayDevice dd=new DisplayDevice();

      while(EnumDisplayDevices(null, iDevNum, dd.Data, 0) && bExtended==false)
      { iDevNum+=1;
        DEVMODE dm=new DEVMODE();

        dm.dmSize=(short)Marshal.SizeOf(dm);
        // Only the first device that has a registry mode, has any state flag set and is not the
        // primary is changed. bExtended then ends the device loop.
        if(EnumDisplaySettings(dd.DeviceName, IsDisplay.ENUM_REGISTRY_SETTINGS, ref dm)!=0
           && dd.StateFlags!=0
           && (dd.StateFlags & IsDisplay.DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE) 
           !=IsDisplay.DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE)
        { bExtended=true;

          if(bEnable==true)
          {	//Position the extended device right of the primary device
            //or left of it.
            int primaryWidth=0;
            int primaryHeight=0;
            int primaryDepth=0;
            int primaryFreq=0;

            GetResolution(ref primaryWidth, ref primaryHeight, ref primaryDepth, ref primaryFreq);

            if(positionExtendedRight==true)
            { dm.dmPosition.x=primaryWidth;
            }
            else
            { dm.dmPosition.x=-(int)extWidth;
            }

            dm.dmPelsWidth=(int)extWidth;
            dm.dmPelsHeight=(int)extHeight;
            dm.dmBitsPerPel=(short)extDepth;
            dm.dmDisplayFrequency=(int)extFreq;
            dm.dmFields=(uint)DEVMODE_Fields.DM_POSITION
                            |(uint)DEVMODE_Fields.DM_BITSPERPEL
                            |(uint)DEVMODE_Fields.DM_PELSWIDTH
                            |(uint)DEVMODE_Fields.DM_PELSHEIGHT
                            |(uint)DEVMODE_Fields.DM_DISPLAYFLAGS
                            |(uint)DEVMODE_Fields.DM_DISPLAYFREQUENCY;
            // CDS_NORESET only writes the new mode to the registry. It takes effect through the
            // ChangeDisplaySettings call after this branch.
            ChangeDisplaySettingsEx(dd.DeviceName, ref dm,
                  			  					  IntPtr.Zero, 
                    							  (int)ChangeDisplaySettings_Flags.CDS_UPDATEREGISTRY
                    							  |(int)ChangeDisplaySettings_Flags.CDS_GLOBAL
                    							  |(int)ChangeDisplaySettings_Flags.CDS_NORESET,
                    						    IntPtr.Zero);
          }
          else
          { dm.dmPelsHeight = 0;
            dm.dmPelsWidth = 0;
            dm.dmPosition.x = 0;
            dm.dmPosition.y = 0;
            dm.dmPanningWidth = 0;
            dm.dmPanningHeight = 0;
            dm.dmFields = (uint)DEVMODE_Fields.DM_POSITION |
                          (uint)DEVMODE_Fields.DM_BITSPERPEL |
                          (uint)DEVMODE_Fields.DM_PELSWIDTH |
                          (uint)DEVMODE_Fields.DM_PELSHEIGHT |
                          (uint)DEVMODE_Fields.DM_DISPLAYFLAGS |
                          (uint)DEVMODE_Fields.DM_DISPLAYFREQUENCY;
            ChangeDisplaySettingsEx(dd.DeviceName, ref dm, IntPtr.Zero,
                                    (int)ChangeDisplaySettings_Flags.CDS_UPDATEREGISTRY |
                                    (int)ChangeDisplaySettings_Flags.CDS_GLOBAL |
                                    (int)ChangeDisplaySettings_Flags.CDS_RESET,
                                    IntPtr.Zero);
          }
          // A null mode with flags 0 applies the changes that were staged in the registry.
          // CDS_NORESET in the call above stages a change without applying it, so this call is
          // what makes it take effect.
          DisplayInfo.ChangeDisplaySettings(IntPtr.Zero, 0);
        }
        // A fresh buffer is made for each device so that no field from the previous device is left
        // over, and so the size prefix is set again before the next call.
        dd=new DisplayDevice();
      }//endwhile(EnumDisplayDevices(null, iDevNum..
    }
    catch(Exception eX)
    { IsApp.m_evtLog.WriteException(eX, 10, "L1844. [ExtendDesktop]");
    }
  }//endmethod ExtendDesktop...

  public static bool IsExtendDesktop()
  { int iDevNum=0;
    bool bExtended=false;

    try
    { DisplayDevice dd=new DisplayDevice();

      while(EnumDisplayDevices(null, iDevNum, dd.Data, 0) && bExtended==false)
      { DEVMODE dm=new DEVMODE();

        iDevNum+=1;
        dm.dmSize=(short)Marshal.SizeOf(dm);
        // The check returns true at the first non-primary device that is attached to the desktop
        // and has a stored registry mode. If none is found, or on an exception, the method returns
        // false.
        if(EnumDisplaySettings(dd.DeviceName, ENUM_REGISTRY_SETTINGS, ref dm)!=0
           && dd.StateFlags!=0
           && (dd.StateFlags & IsDisplay.DisplayDeviceState.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP)
           ==IsDisplay.DisplayDeviceState.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP 
           && (dd.StateFlags & IsDisplay.DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE) 
           != IsDisplay.DisplayDeviceState.DISPLAY_DEVICE_PRIMARY_DEVICE)
          return true;
        dd=new DisplayDevice();
      }
    }
    catch(Exception e)
    { IsApp.m_evtLog.WriteException(e, 15, "L1881. IsExtendDesktop");
    }

    return false;
  }//endmethod IsExtendDesktop..

  public static void GetResolution(ref int width, ref int height, ref int depth, ref int freq)
  {	DEVMODE dm=new DEVMODE();	// Create device mode object

		// Set dmSize member of structure to size of DEVMODE structure
    dm.dmSize=(short)System.Runtime.InteropServices.Marshal.SizeOf(dm);

		// Initialize remaining members of structure	// Zero-initialization
    dm.dmDeviceName=new string(new char[32]);
    dm.dmFormName=new string(new char[32]);

    // A null device name means the display device the calling thread runs on, and
    // ENUM_CURRENT_SETTINGS reads its active mode.
    if(EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref dm)!=0)
    { width=dm.dmPelsWidth;
      height=dm.dmPelsHeight;
      depth=dm.dmBitsPerPel;
      freq=dm.dmDisplayFrequency;
    }
    else
    { Screen screen=System.Windows.Forms.Screen.PrimaryScreen;

      height=screen.Bounds.Height;
      width=screen.Bounds.Width;
    }
  }//endmethod GetResolution..

  /// <summary>
  /// Changes the hardware settings for the given resolution.
  /// </summary>
		/// <param name="width">The new width.</param>
		/// <param name="height">The new height.</param>
		/// <param name="depth">The new color depth.</param>
		/// <param name="freq">The new frequency.</param>
		/// <param name="bRequiresReboot">TRUE if a reboot is required
		/// in order for the new settings to take effect.</param>
		/// <returns>TRUE if the new setting can be used (even if a reboot
		/// is required for them to take effect) and FALSE if the
		/// setting cannot be used.
		/// </returns>
		public static bool SetResolution(uint width, uint height, uint depth, uint freq, ref bool bRequiresReboot)
  { bool bSuccess=false;
    DEVMODE dm=new DEVMODE();	//Create device mode object

		//Set dmSize member of structure to size of DEVMODE structure
    dm.dmSize=(short)System.Runtime.InteropServices.Marshal.SizeOf(dm);

		//Initialize remaining members of structure
    dm.dmDeviceName=new string(new char[32]);	//Zero-initialization
    dm.dmFormName=new string(new char[32]);		//Zero-initialization

		//Zero the flag
    bRequiresReboot=false;

    // The current mode is read first so every field other than the four being changed keeps its
    // present value.
    if(EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref dm)!=0)
    { dm.dmPelsWidth=(int)width;
      dm.dmPelsHeight=(int)height;
      dm.dmBitsPerPel=(short)depth;
      dm.dmDisplayFrequency=(int)freq;

			//See if the settings are valid without actually updating the registry.
			//If the return value is zero, the settings were successfully changed.			
      int ret=ChangeDisplaySettings(ref dm, (int)(CDS_TEST));

      // Every failure code is negative. DISP_CHANGE_RESTART (1) from the test passes through to
      // the real apply.
      if(ret <= -1)
      { IsApp.m_evtLog.WriteWarning("L1987. [SetResolution2]"
                              +" User did not accept resolution.", 20, nameof(SetResolution));
      }
      else
      { //Apply the settings and save them in the registry.
        ret=ChangeDisplaySettings(ref dm, (int)(CDS_UPDATEREGISTRY));

        if(ret==DISP_CHANGE_SUCCESSFUL)
        { IsApp.m_evtLog.WriteInformation("L1990. [SetResolution3]"
                              +" User did accept resolution.", 25, nameof(SetResolution));
          bSuccess=true;
        }
        else if(ret==DISP_CHANGE_RESTART)
        { IsApp.m_evtLog.WriteInformation("L1993. [SetResolution5]"
                              +" Reboot required for resolution.", 30, nameof(SetResolution));
          bSuccess=true;
          // A restart still counts as success, because the mode was accepted even though it is not
          // active yet.
          bRequiresReboot=true;
        }
        else
          IsApp.m_evtLog.WriteWarning("L1997. [SetResolution4]"
                              +" ChangeDisplaySettings failed to"
                              +" apply.", 35, nameof(SetResolution));
      }
    }//endif(EnumDisplaySettings..

    // Also false when the current mode cannot be read. In that case nothing is tested or logged.
    return bSuccess;
  }//endmethod SetResolution..
		#endregion Methods-Public

		#region Methods-Private Static
    //method IsOnScreen...
    public static bool IsOnScreen(Rectangle rectangle, string screenName)
    { int iScreenWithChanges=0;
      Screen screenWithChanges=null;
      Screen[] screens=Screen.AllScreens;
      bool left=false;
      bool top=false;

      foreach(Screen screen in screens)
      { if(screen.DeviceName==screenName)
        { screenWithChanges=screens[iScreenWithChanges];
          // Only the rectangle's top-left corner is tested; the right and bottom edges lie
          // outside. On a screen at X 0 with width 1920, X = 1920 fails.
          if(rectangle.X >= screenWithChanges.Bounds.X
             &&rectangle.X < screenWithChanges.Bounds.X +
                                screenWithChanges.Bounds.Width)
            left=true;

          if(rectangle.Y >= screenWithChanges.Bounds.Y
             &&rectangle.Y < screenWithChanges.Bounds.Y +
                                  screenWithChanges.Bounds.Height)
            top=true;
          break;
        }

        iScreenWithChanges++;
        if(iScreenWithChanges >= screens.Length)
          break;
      }

      // False when no screen has the given device name.
      return left && top;
    }//endmethod IsOnScreen..
		#endregion Methods-Private Static
		#endregion Methods
  }//endclass IsDisplay..
}//endnamespace IsUtils..
