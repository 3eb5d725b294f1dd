/*
 * Stores a license string as the default value of a per-key registry path, reads it back with
 * fallbacks across hives and across the 32-bit and 64-bit views, and deletes it again. Every
 * public method builds the same base path: the given base key, or Software\Classes\CLSID when none
 * is given, then the key name, then an Elevation subkey. Writes and reads go first through the
 * managed Registry API via IsRegistryKey and then through RegistryNative for explicit views, and
 * several methods choose that view from the process pointer size. Problems are reported through
 * LogEvent and, in several write and delete paths, appended to an out error string rather than
 * thrown.
 */
using System;
using Microsoft.Win32;
using System.Runtime.Versioning;
using QlmLicenseLib;


//
// Stores, reads and deletes license data in the registry.
//
[SupportedOSPlatform("windows")]
internal class RegistryStore
{
    /// <summary>
    /// Source name attached to every entry that LogEvent writes.
    /// </summary>
    private const string LogSource = "IsRegistryStore";
    private const string ClassesClsidKey = "Software\\Classes\\CLSID";
    /// <summary>
    /// Last segment of every built path; the license data is the default (unnamed) value of this
    /// subkey.
    /// </summary>
    private const string ElevationKey = "Elevation";
    /// <summary>
    /// Win32 access-denied code; DeleteStoreKeys treats only this result from RegDeleteKeyEx as a
    /// failure.
    /// </summary>
    private const int AccessDenied = 5;

    /// <summary>
    /// Same root handle values as RegHive; DeleteStoreKeys passes these to
    /// RegistryNative.DeleteKeyForView.
    /// </summary>
    public static nuint LocalMachineHive = new UIntPtr( 0x80000002u );
    public static nuint CurrentUserHive = new UIntPtr( 0x80000001u );

    /// <summary>
    /// Writes aLicFile into the selected hives and returns true if at least one per-user or
    /// per-machine write was recorded. For each hive it first writes through the managed API and
    /// then writes one explicit view: a 64-bit process writes the 32-bit view only when aElevated
    /// is true, while a 32-bit process always writes the 64-bit view. aUserStored and
    /// aMachineStored report each hive separately, and aRegistryError gathers messages from some of
    /// the failure paths.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static bool StoreData( string aKey
                                , string aLicFile
                                , EStoreKeysOptions aStoreKeysOptions
                                , bool aElevated
                                , string aBaseKey
                                , out bool aUserStored
                                , out bool aMachineStored
                                , out string aRegistryError
                                )
    {
        // retval is never changed in this method, so each aUserStored || retval below simply sets
        // the flag to true after a successful write.
        var retval = true;

        aUserStored = false;
        aMachineStored = false;
        aRegistryError = string.Empty;


        var baseKey = string.Empty;

        // Path example: aKey "X" with no base key gives Software\Classes\CLSID\X\Elevation, and
        // with aBaseKey "Software\Y" it gives Software\Y\X\Elevation. Path.Combine returns aKey
        // alone if aKey is rooted.
        if ( string.IsNullOrEmpty( aBaseKey ) == true )
        {
            baseKey = System.IO.Path.Combine( ClassesClsidKey, aKey );
        }
        else
        {
            baseKey = System.IO.Path.Combine( aBaseKey, aKey );
        }

        baseKey = System.IO.Path.Combine( baseKey, ElevationKey );

        // The per-user bit is tested on its own; when both bits are set, the user writes and then
        // the machine writes both run.
        if( (aStoreKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser )
        {
            try 
            {
                if( IsRegistryKey.SetValue( Registry.CurrentUser 
                                          , baseKey
                                          , string.Empty
                                          , aLicFile 
                                          ) == false
                  ){
                    // A failed managed write is only logged; the explicit-view write below still
                    // runs and can still set aUserStored.
                    LogEvent( 230
                            , "Failed to write to Registry.CurrentUser."
                            , baseKey
                            , aBaseKey
                            );
                }
                else
                {
                    aUserStored = aUserStored || retval;
                }

                var regKey = Registry.CurrentUser.OpenSubKey( baseKey  );
                if( IsProcess64BitOnWindows64Bit() == true )
                {
                    if ( aElevated  == true )
                    {
                        string wow64RegistryLocation;
                        // With a custom base key, every occurrence of Software in the path gains a
                        // Wow6432Node segment, so Software\Y\X\Elevation becomes
                        // Software\Wow6432Node\Y\X\Elevation; the default CLSID path is used
                        // unchanged.
                        if( string.IsNullOrEmpty( aBaseKey ) == false )
                            wow64RegistryLocation =  baseKey.Replace( "Software", @"Software\Wow6432Node" );
                        else
                            wow64RegistryLocation =  baseKey;

                        if ( RegistryNative.SetStringValue( QlmLicenseLib.RegHive.HKEY_CURRENT_USER
                                                          , wow64RegistryLocation
                                                          , QlmLicenseLib.RegSAM.WOW64_32Key
                                                          , string.Empty
                                                          , aLicFile 
                                                          ) == false
                        ){
                            // Unlike the 32-bit-process branch, this failure is appended to
                            // aRegistryError, and the message includes the license data.
                            aRegistryError = aRegistryError + string.Format( "Error writing HKCU 32 bit registry entry {0}. Data: {1}" 
                                                                           , wow64RegistryLocation
                                                                           , aLicFile 
                                                                           );

                            LogEvent( 235
                                    , aRegistryError
                                    , wow64RegistryLocation
                                    , aBaseKey
                                    );

                        }
                        else
                        {
                            aUserStored = aUserStored || retval;
                        }
                    }
                }
                else
                {
                    // A 32-bit process writes the 64-bit view here. Its own try/catch keeps a
                    // failure from reaching the outer catch, so an earlier successful write keeps
                    // aUserStored true and no text is added to aRegistryError.
                    try 
                    {
                        if ( RegistryNative.SetStringValue( QlmLicenseLib.RegHive.HKEY_CURRENT_USER
                                                          , baseKey
                                                          , QlmLicenseLib.RegSAM.WOW64_64Key
                                                          , string.Empty
                                                          , aLicFile 
                                                          ) == false
                            ){
                            LogEvent( 240
                                    , "Failed to write 64 bit entries to Registry.CurrentUser."
                                    , baseKey
                                    , aBaseKey
                                    );
                        }
                        else
                        {
                            aUserStored = aUserStored || retval;
                        }
                    }
                    catch ( Exception e )
                    {
                        LogEvent( 241
                                , string.Format( "Failed to write 64 bit entries to Registry.CurrentUser. Exception: {0}", e.Message )
                                , baseKey
                                , aBaseKey
                                );
                    }
                }
            }
            catch ( Exception e ) 
            {
                // An exception from the managed write or from the 32-bit-view write lands here and
                // clears aUserStored, even if an earlier write in this block succeeded.
                aRegistryError = aRegistryError + string.Format( "Error storing data per user. Exception: {0}", e.Message );

                LogEvent( 245
                        , aRegistryError
                        , baseKey
                        , aBaseKey
                        );

                aUserStored = false;
            }
        }


        // Repeats the per-user steps against LocalMachine and HKEY_LOCAL_MACHINE, setting
        // aMachineStored instead; it runs whatever happened in the per-user block.
        if( (aStoreKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine )
        {
            try 
            {
                if( IsRegistryKey.SetValue( Registry.LocalMachine 
                                          , baseKey
                                          , string.Empty 
                                          , aLicFile 
                                          ) == false
                  ){
                    LogEvent( 250
                            , "Failed to write to Registry.LocalMachine."
                            , baseKey
                            , aBaseKey
                            );
                }
                else
                {
                    aMachineStored = aMachineStored || retval;
                }


                // Same view choice as for the user hive: only an elevated 64-bit process writes
                // the 32-bit view.
                if( IsProcess64BitOnWindows64Bit() == true )
                {
                    if ( aElevated  == true )
                    {
                        string wow64RegistryLocation;
                        if( string.IsNullOrEmpty( aBaseKey ) == false )
                            wow64RegistryLocation =  baseKey.Replace( "Software", @"Software\Wow6432Node" );
                        else
                            wow64RegistryLocation =  baseKey;

                        if ( RegistryNative.SetStringValue( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE
                                                          , wow64RegistryLocation
                                                          , QlmLicenseLib.RegSAM.WOW64_32Key
                                                          , string.Empty
                                                          , aLicFile 
                                                          ) == false
                        ){
                            // As in the user block, the message includes the rewritten path and
                            // the license data, and it accumulates after any per-user error text.
                            aRegistryError = aRegistryError + string.Format( "Error writing HKLM 32 bit registry entry {0}. Data: {1}" 
                                                                           , wow64RegistryLocation
                                                                           , aLicFile 
                                                                           );

                            LogEvent( 255
                                    , aRegistryError
                                    , wow64RegistryLocation
                                    , aBaseKey
                                    );
                        }
                        else
                        {
                            aMachineStored = aMachineStored || retval;
                        }
                    }
                }
                else
                {
                    // As in the user block, this inner catch only logs and touches neither
                    // aRegistryError nor aMachineStored.
                    try 
                    {
                        if ( RegistryNative.SetStringValue( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE
                                                          , baseKey
                                                          , QlmLicenseLib.RegSAM.WOW64_64Key
                                                          , string.Empty
                                                          , aLicFile 
                                                          ) == false
                            ){
                            LogEvent( 260
                                    , "Failed to write 64 bit entries to Registry.LocalMachine."
                                    , baseKey
                                    , aBaseKey
                                    );
                        }
                        else
                        {
                            aMachineStored = aMachineStored || retval;
                        }
                    }
                    catch ( Exception e )
                    {
                        LogEvent( 261
                                , string.Format( "Failed to write 64 bit entries to Registry.LocalMachine. Exception: {0}", e.Message )
                                , baseKey
                                , aBaseKey
                                );
                    }
                }

            }
            catch ( Exception e ) 
            {
                aRegistryError = aRegistryError + string.Format( "Error storing data per machine. Exception: {0}", e.Message );

                LogEvent( 265
                        , aRegistryError
                        , baseKey
                        , aBaseKey
                        );

                // Clears the machine flag even if the managed write above succeeded.
                aMachineStored = false;
            }
        }


        // True when any write was recorded; aRegistryError may still hold text, for example when
        // the managed write succeeded but the 32-bit-view write failed.
        return aUserStored || aMachineStored;
    }

    /// <summary>
    /// Writes the same path as StoreData without checking any write result or the process bitness:
    /// each selected hive gets a managed write and then a 32-bit-view write of the unchanged path.
    /// The out flags start true, also for hives that were not selected, and are cleared only when
    /// an exception occurs; nothing is logged.
    /// </summary>
    [SupportedOSPlatform("windows")]
    static public bool StoreDataQuietly( string aKey
                                       , string aLicFile
                                       , EStoreKeysOptions aStoreKeysOptions
                                       , string aBaseKey
                                       , out bool aUserStored
                                       , out bool aMachineStored
                                       , out string aRegistryError
                                       )
    {
        var retval = true;
        aUserStored = true;
        aMachineStored = true;
        aRegistryError = string.Empty;


        var baseKey = string.Empty;

        if ( string.IsNullOrEmpty( aBaseKey ) == true )
        {
            baseKey = System.IO.Path.Combine( ClassesClsidKey, aKey );
        }
        else
        {
            baseKey = System.IO.Path.Combine( aBaseKey, aKey );
        }

        baseKey = System.IO.Path.Combine( baseKey, ElevationKey );


        if( (aStoreKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser )
        {
            try 
            {
                // Both results are ignored, and the native write uses the path as built, with no
                // Wow6432Node rewrite.
                IsRegistryKey.SetValue( Registry.CurrentUser , baseKey, string.Empty , aLicFile );
                RegistryNative.SetStringValue( QlmLicenseLib.RegHive.HKEY_CURRENT_USER, baseKey, QlmLicenseLib.RegSAM.WOW64_32Key, string.Empty, aLicFile );
            }
            catch ( Exception )
            {
                aRegistryError = aRegistryError + string.Format( "Error storing data per user." );
                // An exception in either write skips any remaining write for this hive and makes
                // the method return false.
                retval = false;
                aUserStored = false;
            }
        }


        if( (aStoreKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine )
        {
            try 
            {
                IsRegistryKey.SetValue( Registry.LocalMachine , baseKey, string.Empty , aLicFile );
                RegistryNative.SetStringValue( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, baseKey, QlmLicenseLib.RegSAM.WOW64_32Key, string.Empty, aLicFile );
            }
            catch ( Exception e ) 
            {
                // The per-machine block runs even after a per-user failure, and errors from both
                // blocks add up in aRegistryError.
                aRegistryError = aRegistryError + string.Format( "Error storing data per machine.", e.Message );
                retval = false;
                aMachineStored = false;
            }
        }


        // False only if an exception occurred for a selected hive; a write that merely returned
        // false still counts as success.
        return retval;
    }

    /// <summary>
    /// Non-admin read, so the current-user hive is searched before the local-machine hive.
    /// </summary>
    public static string ReadValue( string aKey
                                  , string aBaseKey
                                  )
    {
        return ReadValueFromRegistry( aKey, false, aBaseKey );
    }

    // Get the license file location from the registry location.
    public static string ReadValueFromRegistry( string aKey
                                              , bool aIsAdmin
                                              , string aBaseKey
                                              )
    {
        // Looks in up to four places and stops at the first non-empty result. For admins the order
        // is HKLM via the managed API, HKLM in the other view, HKCU via the managed API, then HKCU
        // in the other view; for non-admins HKCU and HKLM swap places. The other view depends on
        // bitness: a 32-bit process calls ReadValueWow6432, which reads the 64-bit view, and a
        // 64-bit process calls ReadValueWow6464, which reads the 32-bit view.
        string strRtn = string.Empty;

        // Any exception in the search is swallowed and leaves strRtn at whatever the last
        // completed read returned.
        try
        {
            string baseRegKey = string.Empty;

            if (string.IsNullOrEmpty(aBaseKey))
            {
                baseRegKey = System.IO.Path.Combine(ClassesClsidKey, aKey);
            }
            else
            {
                baseRegKey = System.IO.Path.Combine(aBaseKey, aKey);
            }

            baseRegKey = System.IO.Path.Combine(baseRegKey, ElevationKey);

            if (aIsAdmin)
            {
                // The empty value name reads the key's default value, the same value the store
                // methods write.
                strRtn = IsRegistryKey.GetStringValue( Registry.LocalMachine , baseRegKey , string.Empty );
                if( string.IsNullOrEmpty( strRtn ) == true )
                {
                    LogEvent( 5
                            , "Did not find data in registry key local machine."
                            , baseRegKey
                            , aBaseKey
                            );

                    if ( IsProcess32BitOnWindows64Bit() == true )
                    {
                        LogEvent( 10
                                , "Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys."
                                , baseRegKey
                                , aBaseKey
                                );

                        // Passing true keeps this explicit read in HKLM.
                        strRtn = ReadValueWow6432( aKey , true , aBaseKey );
                    }
                    else
                    {
                        LogEvent( 130
                                , "Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys."
                                , baseRegKey
                                , aBaseKey
                                );

                        strRtn = ReadValueWow6464( aKey , true , aBaseKey );
                    }


                    if( string.IsNullOrEmpty( strRtn ) == true )
                    {
                        // HKCU is tried only after both HKLM reads came back empty.
                        strRtn = IsRegistryKey.GetStringValue( Registry.CurrentUser , baseRegKey , string.Empty );
                        if( string.IsNullOrEmpty( strRtn ) == true )
                        {
                            LogEvent( 15
                                    , "Did not find data in registry key current user."
                                    , baseRegKey
                                    , aBaseKey
                                    );

                            if ( IsProcess32BitOnWindows64Bit() == true )
                            {
                                LogEvent( 20
                                        , "Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys."
                                        , baseRegKey
                                        , aBaseKey
                                        );

                                strRtn = ReadValueWow6432( aKey , false , aBaseKey );
                            }
                            else
                            {
                                LogEvent( 130
                                        , "Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys."
                                        , baseRegKey
                                        , aBaseKey
                                        );

                                strRtn = ReadValueWow6464( aKey , false , aBaseKey );
                            }
                        }
                        else
                        {
                            LogEvent( 25
                                    , "Found registry key current user."
                                    , baseRegKey
                                    , aBaseKey
                                    );
                        }
                    }
                }
                else
                {
                    // A hit in HKLM ends the admin search, and HKCU is not read.
                    LogEvent( 30
                            , "Found registry key local machine."
                            , baseRegKey
                            , aBaseKey
                            );
                }
            }
            else
            {
                // The non-admin order starts with HKCU, so a per-user value shadows a per-machine
                // one.
                strRtn = IsRegistryKey.GetStringValue( Registry.CurrentUser , baseRegKey  , string.Empty );
                if( string.IsNullOrEmpty( strRtn ) == true )
                {
                    LogEvent( 35
                            , "Did not find data in registry key current user."
                            , baseRegKey
                            , aBaseKey
                            );

                    if ( IsProcess32BitOnWindows64Bit() == true )
                    {
                        LogEvent( 40
                                , "Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys."
                                , baseRegKey
                                , aBaseKey
                                );

                        strRtn = ReadValueWow6432( aKey , false , aBaseKey );
                    }
                    else
                    {
                        LogEvent( 135
                                , "Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys."
                                , baseRegKey
                                , aBaseKey
                                );

                        strRtn = ReadValueWow6464( aKey , false , aBaseKey );
                    }


                    if( string.IsNullOrEmpty( strRtn ) == true )
                    {
                        // HKLM is read only after both HKCU reads came back empty.
                        strRtn = IsRegistryKey.GetStringValue( Registry.LocalMachine , baseRegKey , string.Empty );
                        if( string.IsNullOrEmpty( strRtn ) == true )
                        {
                            LogEvent( 45
                                    , "Did not find data in registry key local machine."
                                    , baseRegKey
                                    , aBaseKey
                                    );

                            if ( IsProcess32BitOnWindows64Bit() == true )
                            {
                                LogEvent( 50
                                        , "Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys."
                                        , baseRegKey
                                        , aBaseKey
                                        );

                                strRtn = ReadValueWow6432( aKey , true , aBaseKey );
                            }
                            else
                            {
                                LogEvent( 140
                                        , "Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys."
                                        , baseRegKey
                                        , aBaseKey
                                        );

                                strRtn = ReadValueWow6464( aKey , true , aBaseKey );
                            }
                        }
                        else
                        {
                            LogEvent( 185
                                    , "Found key in LocalMachine 64 bit."
                                    , baseRegKey
                                    , aBaseKey
                                    );
                        }
                    }
                }
                else
                {
                    // A hit in HKCU ends the search, and HKLM is not read.
                    LogEvent( 55
                            , "Found registry key current user."
                            , baseRegKey
                            , aBaseKey
                            );
                }
            }
        }
        catch
        {
        }

        // Last resort for 32-bit processes only. ReadValueFromRegistryView reads the 64-bit view
        // in the hive order given by aIsAdmin, which repeats reads already made through
        // ReadValueWow6432; it also runs when an exception cut the search above short.
        if(  string.IsNullOrEmpty( strRtn ) == true
          && IsProcess32BitOnWindows64Bit() == true 
          )
        {
            LogEvent( 66
                    , "Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys."
                    , string.Empty
                    , aBaseKey
                    );

            strRtn = ReadValueFromRegistryView( aKey , aIsAdmin , aBaseKey );
        }

        return strRtn;
    }

    /// <summary>
    /// Reads only the 64-bit view through RegistryNative.ReadString64, in the hive order set by
    /// aIsAdmin: HKLM then HKCU for admins, HKCU then HKLM otherwise. Exceptions are swallowed and
    /// give the empty string.
    /// </summary>
    public static string ReadValueFromRegistryView( string aKey
                                                  , bool aIsAdmin
                                                  , string aBaseKey
                                                  )
    {
        string strRtn = string.Empty;

        try
        {
            string baseRegKey = string.Empty;
            if (string.IsNullOrEmpty(aBaseKey))
            {
                baseRegKey = System.IO.Path.Combine(ClassesClsidKey, aKey);
            }
            else
            {
                baseRegKey = System.IO.Path.Combine(aBaseKey, aKey);
            }

            baseRegKey = System.IO.Path.Combine( baseRegKey, ElevationKey );

            // The second hive is read only when the first gave an empty string.
            if( aIsAdmin )
            {
                strRtn = RegistryNative.ReadString64( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, baseRegKey, string.Empty );
                if(  string.IsNullOrEmpty( strRtn ) == true )
                {
                    LogEvent( 65
                            , "Did not find data in registry key local machine (32bit)."
                            , baseRegKey
                            , aBaseKey
                            );

                    strRtn = RegistryNative.ReadString64( QlmLicenseLib.RegHive.HKEY_CURRENT_USER, baseRegKey, string.Empty );
                    if( string.IsNullOrEmpty( strRtn ) == true )
                    {
                        LogEvent( 70
                                , "Did not find data in registry key current user (32bit)."
                                , baseRegKey
                                , aBaseKey
                                );
                    }
                    else
                    {
                        LogEvent( 75
                                , "Found registry key current user (32bit)(0). Value: " + strRtn
                                , baseRegKey
                                , aBaseKey
                                );
                    }
                }
                else
                {
                    LogEvent( 80
                            , "Found registry key local machine (32bit)."
                            , baseRegKey
                            , aBaseKey
                            );
                }
            }
            else
            {
                strRtn = RegistryNative.ReadString64( QlmLicenseLib.RegHive.HKEY_CURRENT_USER, baseRegKey, string.Empty );
                if( string.IsNullOrEmpty( strRtn ) == true )
                {
                    LogEvent( 85
                            , "Did not find data in registry key current user (32 bit)."
                            , baseRegKey
                            , aBaseKey
                            );

                    strRtn = RegistryNative.ReadString64( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, baseRegKey, string.Empty );
                    if( string.IsNullOrEmpty( strRtn ) == true )
                    {
                        LogEvent( 90
                                , "Did not find data in registry key local machine (32 bit)."
                                , baseRegKey
                                , aBaseKey
                                );
                    }
                    else
                    {
                        LogEvent( 95
                                , "Found registry key local machine (32bit)."
                                , baseRegKey
                                , aBaseKey
                                );
                    }
                }
                else
                {
                    LogEvent( 100
                            , "Found registry key current user (32bit)(1). Value: " + strRtn
                            , baseRegKey
                            , aBaseKey
                            );
                }
            }
        }
        catch
        {
        }

        return strRtn;
    }

    /// <summary>
    /// Passes true, so ReadValueFromView reads the 64-bit view.
    /// </summary>
    public static string ReadValueWow6432( string aKey
                                         , bool aIsAdmin
                                         , string aBaseKey
                                         )
    {
        return ReadValueFromView( aKey
                                , aIsAdmin
                                , aBaseKey
                                , true
                                );
    }

    /// <summary>
    /// Passes false, so ReadValueFromView reads the 32-bit view.
    /// </summary>
    public static string ReadValueWow6464( string aKey
                                         , bool aIsAdmin
                                         , string aBaseKey
                                         )
    {
        return ReadValueFromView( aKey
                                , aIsAdmin
                                , aBaseKey
                                , false
                                );
    }

    /// <summary>
    /// aFlag picks the view: true reads the 64-bit view and false the 32-bit view. Admin callers
    /// read HKLM only and never fall back. Others read HKCU and, if that is empty, read the 32-bit
    /// view of HKCU again as a fallback. Exceptions are written to the console and give the empty
    /// string.
    /// </summary>
    public static string ReadValueFromView( string aKey
                                          , bool aIsAdmin
                                          , string aBaseKey
                                          , bool aFlag
                                          )
    {
        string strRtn = string.Empty;

        try
        {
            string baseRegKey = string.Empty;

            if (string.IsNullOrEmpty(aBaseKey))
            {
                baseRegKey = System.IO.Path.Combine(ClassesClsidKey, aKey);
            }
            else
            {
                baseRegKey = System.IO.Path.Combine(aBaseKey, aKey);
            }

            baseRegKey = System.IO.Path.Combine(baseRegKey, ElevationKey);

            if ( aIsAdmin )
            {
                if( aFlag == true )
                {
                    strRtn = RegistryNative.ReadString64( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE
                                                        , baseRegKey
                                                        , string.Empty
                                                        );
                }
                else
                {
                    strRtn = RegistryNative.ReadString32( QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, baseRegKey, string.Empty );
                }

                if (string.IsNullOrEmpty(strRtn))
                {
                    LogEvent( 105
                            , "Did not find data in registry key local machine (32bit)."
                            , baseRegKey
                            , aBaseKey
                            );
                }
                else
                {
                    LogEvent( 110
                            , "Found registry key local machine (32bit)."
                            , baseRegKey
                            , aBaseKey
                            );
                }
            }
            else
            {
                if( aFlag == true )
                {
                    strRtn = RegistryNative.ReadString64( QlmLicenseLib.RegHive.HKEY_CURRENT_USER
                                                        , baseRegKey
                                                        , string.Empty
                                                        );
                }
                else
                {
                    strRtn = RegistryNative.ReadString32( QlmLicenseLib.RegHive.HKEY_CURRENT_USER, baseRegKey, string.Empty );
                }

                if( string.IsNullOrEmpty( strRtn ) == true )
                {
                    // With aFlag true this falls back from the 64-bit to the 32-bit view; with
                    // aFlag false it repeats the same 32-bit read.
                    strRtn = RegistryNative.ReadString32( QlmLicenseLib.RegHive.HKEY_CURRENT_USER
                                                        , baseRegKey
                                                        , string.Empty
                                                        );
                }

                if( string.IsNullOrEmpty( strRtn ) == true )
                {
                    LogEvent( 115
                            , "Did not find data in registry key current user (32 bit)."
                            , baseRegKey
                            , aBaseKey
                            );
                }
                else
                {
                    LogEvent( 120
                            , "Found registry key current user (32bit)(2). Value: " + strRtn
                            , baseRegKey
                            , aBaseKey
                            );
                }
            }
        }
        catch ( Exception e )
        {
            Console.WriteLine(e.Message);
        }

        return strRtn;
    }

    /// <summary>
    /// Deletes the Elevation subkey path from each selected hive. It returns false if any deletion
    /// was refused or threw, except that an exception caught by the outer per-user handler leaves
    /// the result true. A 64-bit process deletes natively in the 32-bit view and then in the 64-bit
    /// view; a 32-bit process deletes through the managed API and then in the 64-bit view. The key
    /// named by aKey itself is not targeted.
    /// </summary>
    public static bool DeleteStoreKeys( string aKey
                                      , string aBaseKey
                                      , EStoreKeysOptions aStoreKeysOptions
                                      , out string aRegistryError
                                      )
    {
        var retval = true;
        var baseKey = string.Empty;
        // Holds the message for the current failure; each message is also appended to
        // aRegistryError, so several failures give one joined string.
        var strError = string.Empty; 
        
        aRegistryError = string.Empty;


        if ( string.IsNullOrEmpty( aBaseKey ) == true )
        {
            baseKey = System.IO.Path.Combine( ClassesClsidKey, aKey );
        }
        else
        {
            baseKey = System.IO.Path.Combine( aBaseKey, aKey );
        }

        baseKey = System.IO.Path.Combine( baseKey, ElevationKey );

        if( (aStoreKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser )
        {
            try 
            {
                if ( IsProcess64BitOnWindows64Bit() == true )
                {
                    try 
                    {
                        var hresult = RegistryNative.DeleteKeyForView( CurrentUserHive, baseKey, QlmLicenseLib.RegSAM.WOW64_32Key );
                        // Only access denied (5) counts as a failure; any other nonzero code, such
                        // as a key that does not exist in this view, is ignored, so deleting an
                        // absent key still returns true.
                        if( hresult == AccessDenied )
                        {
                            strError = string.Format( "Error deleting per user WOW64_32Key on 64 bit OS. Error: {0}. ", hresult );
                            aRegistryError = aRegistryError + strError;

                            LogEvent( 205
                                    , strError 
                                    , baseKey
                                    , aBaseKey
                                    );

                            retval = false;
                        }
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per user WOW64_32Key on 64 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 145
                                , strError
                                , baseKey
                                , aBaseKey
                                );

                        retval = false;
                    }


                    // Runs even if the 32-bit-view deletion failed, so both views are always
                    // attempted.
                    try 
                    {
                        var hresult = RegistryNative.DeleteKeyForView( CurrentUserHive, baseKey, QlmLicenseLib.RegSAM.WOW64_64Key );
                        if( hresult == AccessDenied )
                        {
                            strError = string.Format( "Error deleting per user WOW64_64Key on 64 bit OS. Error: {0}. ", hresult );
                            aRegistryError = aRegistryError + strError;

                            LogEvent( 210
                                    , strError
                                    , baseKey
                                    , aBaseKey
                                    );
                        
                            retval = false;
                        }
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per user WOW64_64Key on 64 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 150
                                , strError
                                , baseKey
                                , aBaseKey
                                );
                        
                        retval = false;
                    }
                }
                else
                {
                    try
                    {
                        // The result of the managed deletion is not checked, and an exception here
                        // does not stop the 64-bit-view deletion below.
                        IsRegistryKey.DeleteKey( Registry.CurrentUser , baseKey );
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per user key on 32 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 155
                                , strError
                                , baseKey
                                , aBaseKey
                                );
                        
                        retval = false;
                    }

                    try 
                    {
                        // A 32-bit process also removes the copy in the 64-bit view, under the
                        // same access-denied rule as above.
                        var hresult = RegistryNative.DeleteKeyForView( CurrentUserHive, baseKey, QlmLicenseLib.RegSAM.WOW64_64Key );
                        if( hresult == AccessDenied )
                        {
                            strError = string.Format( "Error deleting per user WOW64_64Key for 32 bit app. Error: {0}. ", hresult );
                            aRegistryError = aRegistryError + strError;

                            LogEvent( 210
                                    , strError
                                    , baseKey
                                    , aBaseKey
                                    );

                            retval = false;
                        }
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per machine WOW64_64Key for 32 bit app. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 190
                                , strError
                                , baseKey
                                , aBaseKey
                                );

                        retval = false;
                    }
                }
            }
            catch ( Exception e ) 
            {
                // Unlike the per-machine handler, this one leaves retval unchanged.
                strError = string.Format( "Error deleting per user key. Exception: {0}. ", e.Message );
                aRegistryError = aRegistryError + strError;

                LogEvent( 175
                        , strError
                        , baseKey
                        , aBaseKey
                        );
            }
        }


        // Repeats the per-user steps against LocalMachineHive and Registry.LocalMachine; it runs
        // whatever happened in the per-user block.
        if( (aStoreKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine )
        {
            try 
            {
                if ( IsProcess64BitOnWindows64Bit() == true )
                {
                    try 
                    {
                        var hresult = RegistryNative.DeleteKeyForView( LocalMachineHive, baseKey, QlmLicenseLib.RegSAM.WOW64_32Key );
                        if( hresult == AccessDenied )
                        {
                            strError = string.Format( "Error deleting per machine WOW64_32Key on 64 bit OS. Error: {0}. ", hresult );
                            aRegistryError = aRegistryError + strError;

                            LogEvent( 215
                                    , strError
                                    , baseKey
                                    , aBaseKey
                                    );
                        
                            retval = false;
                        }
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per machine WOW64_32Key on 64 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 160
                                , strError
                                , baseKey
                                , aBaseKey
                                );

                        retval = false;
                    }


                    try 
                    {
                        var hresult = RegistryNative.DeleteKeyForView( LocalMachineHive, baseKey, QlmLicenseLib.RegSAM.WOW64_64Key );
                        if( hresult == AccessDenied )
                        {
                            strError = string.Format( "Error deleting per machine WOW64_64Key on 64 bit OS. Error: {0}. ", hresult );
                            aRegistryError = aRegistryError + strError;

                            LogEvent( 220
                                    , strError
                                    , baseKey
                                    , aBaseKey
                                    );
                        
                            retval = false;
                        }
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per machine WOW64_64Key on 64 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 165
                                , strError
                                , baseKey
                                , aBaseKey
                                );
                        
                        retval = false;
                    }
                }
                else
                {
                    try
                    {
                        IsRegistryKey.DeleteKey( Registry.LocalMachine , baseKey );
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per machine key on 64 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 170
                                , strError
                                , baseKey
                                , aBaseKey
                                );
                        
                        retval = false;
                    }

                    try
                    {
                        // Same access-denied rule as in the other native deletions; other error
                        // codes are ignored.
                        var hresult = RegistryNative.DeleteKeyForView( LocalMachineHive, baseKey, QlmLicenseLib.RegSAM.WOW64_64Key );
                        if( hresult == AccessDenied )
                        {
                            strError = string.Format( "Error deleting per machine WOW64_64Key for 32 bit app. Error: {0}. ", hresult );
                            aRegistryError = aRegistryError + strError;

                            LogEvent( 220
                                    , strError
                                    , baseKey
                                    , aBaseKey
                                    );

                            retval = false;
                        }
                    }
                    catch (Exception e)
                    {
                        strError = string.Format( "Error deleting per machine WOW64_64Key on 64 bit OS. Exception: {0}. ", e.Message );
                        aRegistryError = aRegistryError + strError;

                        LogEvent( 195
                                , strError
                                , baseKey
                                , aBaseKey
                                );

                        retval = false;
                    }
                }
            }
            catch ( Exception e ) 
            {
                strError = string.Format( "Error deleting per machine key. Exception: {0}. ", e.Message );
                aRegistryError = aRegistryError + strError;

                LogEvent( 180
                        , strError
                        , baseKey
                        , aBaseKey
                        );

                retval = false;
            }
        }


        // True when no selected deletion was refused or threw, apart from exceptions caught by the
        // per-user outer handler.
        return retval;
    }


    /// <summary>
    /// Decides from pointer size alone: a 4-byte UIntPtr gives true and an 8-byte one false, so any
    /// 32-bit process counts, and the OS bitness is not checked.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static bool IsProcess32BitOnWindows64Bit()
    {
        if( UIntPtr.Size >= 8 )
        {
            return false;
        }
        else
        {
            return true;
        }
    }


    /// <summary>
    /// Exact opposite of IsProcess32BitOnWindows64Bit: true only for an 8-byte pointer size, that
    /// is, a 64-bit process.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static bool IsProcess64BitOnWindows64Bit()
    {
        if( UIntPtr.Size >= 8 )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Forwards to QlmLicense.LogEvent with event type ERROR for every message, including the
    /// found-key messages, formatted as "message - Registry Path: path". Both branches make the
    /// same call, so aBaseKey does not change the entry.
    /// </summary>
    private static void LogEvent( int aLogMsgNo
                                , string aLogMsg
                                , string aRegistryPath
                                , string aBaseKey
                                )
    {
        if ( string.IsNullOrEmpty( aBaseKey ) == true )
        {
            QlmLicenseLib.QlmLicense.LogEvent( QlmLicense.EEventType.ERROR
                                             , aLogMsgNo
                                             , LogSource
                                             , string.Format( "{0} - Registry Path: {1}", aLogMsg, aRegistryPath )
                                             );
        }
        else
        {
            QlmLicenseLib.QlmLicense.LogEvent( QlmLicense.EEventType.ERROR
                                             , aLogMsgNo
                                             , LogSource
                                             , string.Format( "{0} - Registry Path: {1}", aLogMsg, aRegistryPath )
                                             );
        }
    }
}
