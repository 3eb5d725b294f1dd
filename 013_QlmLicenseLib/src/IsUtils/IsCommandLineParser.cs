/*
 * Finds switches in an argument array by case-insensitive ordinal comparison. The first match
 * wins, and its position comes back through nIndex. The typed getters read the token after the
 * switch through GetCommandLineValue and keep a caller default when that token is missing or fails
 * to convert. GetCommandLineArgs joins all tokens back into one string.
 */
using System;

namespace IsUtils
{
    //===============================IsCommandLineParser===============================
    public class IsCommandLineParser
    {

        /// <summary>
        /// The private constructor prevents instances; every member is static.
        /// </summary>
        private IsCommandLineParser()
        {
        }

        //strArg = "--package"
        public static string GetCommandLineArgument( string[] args, string strArg, out int nIndex )
        {
            // nIndex stays -1 when args is null, empty or lacks the switch, and the empty string
            // is returned.
            nIndex = -1;
        
            if( args != null )
            {
                if( args.Length > 0 )
                {
                    for( int i = 0; i < args.Length; i++)
                    {
                        if( String.Equals(args[i], strArg, StringComparison.OrdinalIgnoreCase) )
                        {
                            nIndex = i;
                            return args[i];
                        }
                    }
                }
            }

            return System.String.Empty;
        }

        //strArg = "--package"
        public static string GetCommandLineValue( string[] args, string strArg, out int nIndex )
        {
            nIndex = -1;

            // Unlike GetCommandLineArgument, this method throws when args is null.
            if( args.Length > 0 )
            {
                for( int i = 0; i < args.Length; i++)
                {
                    if( String.Equals(args[i], strArg, StringComparison.OrdinalIgnoreCase) )
                    {
                        // nIndex is set to the value position even when that runs past the end.
                        // For {"--package"}, nIndex is 1 and the result is empty; for
                        // {"--package","3"}, nIndex is 1 and the result is "3". The next token is
                        // taken as it is, even if it is another switch.
                        nIndex = i+1;

                        if( nIndex < args.Length )
                            return args[i+1];
                        else
                            return String.Empty;
                    }
                }
            }

            return String.Empty;
        }

        //int nPackage = IsCommandLineParser.GetIntCommandLineValue( args, "--package", 0, out nIndex );
        public static int GetIntCommandLineValue( string[] args, string strArg, int defaultVal, out int nIndex  )
        {
            string strVal = IsCommandLineParser.GetCommandLineValue( args, strArg, out nIndex );
            
            int nRet = defaultVal;
                        
            if( IsString.IsNonEmpty(strVal) )
            {
                try
                {
                    // A non-numeric or out-of-range value such as "99999999999" makes Parse throw.
                    // The default is then kept, while nIndex still points at the value.
                    nRet = Int32.Parse( strVal );                    
                }
                catch
                {                    
                }
            }

            return nRet;
        }

        //bool bPackage = IsCommandLineParser.GetBoolCommandLineValue( args, "--package", false, out nIndex );
        public static bool GetBoolCommandLineValue( string[] args, string strArg, bool defaultVal, out int nIndex )
        {
            string strVal = IsCommandLineParser.GetCommandLineValue( args, strArg, out nIndex );
            
            bool bRet = defaultVal;
                        
            if( IsString.IsNonEmpty(strVal) )
            {
                try
                {
                    // Convert.ToBoolean accepts only "true" or "false" in any letter case; "1" or
                    // "yes" throws and leaves the default.
                    bRet = Convert.ToBoolean( strVal );                    
                }
                catch
                {                    
                }
            }

            return bRet;
        }

        public static string GetCommandLineArgs( string[] args )
        {
            String strArgs = String.Empty;
        
            if( args.Length > 0 )
            {
                for( int i = 0; i < args.Length; i++)
                {
                    strArgs += args[i];

                    // The separator follows every token, the last one included, so {"a","b"} gives
                    // a, separator, b, separator. An empty array gives an empty string, and a null
                    // one throws.
                    strArgs += StringTable.uza(4251);
                }
            }

            return strArgs;
        }

    } //class
}
