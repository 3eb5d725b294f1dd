using System;

namespace IsUtils
{
    /// <summary>
    /// 프로그램에서 사용하는 명령어는
    /// -arg1 -arg2 name -arg3 344 와 같이 "-"를 잡고 씁니다.
    /// 이 헬퍼는 Arg리스트를 가져오거나, 특정 문자열에 대한 인수, 지정한 인수에 대한 값
    /// 등을 쉽게 추출하도록 도와주는 헬퍼 메서드들입니다.
    /// </summary>
    public class IsCommandLineParser
    {
        /// <summary>
        /// Only static helpers; no instances.
        /// </summary>
        private IsCommandLineParser() { }

        /// <summary>
        /// 현재 프로세스에 주어진 명령행 인수 중에서 strArg를 가진 문자열을 얻어온다.
        /// ex) cre.exe dd -gui ; strArg에 "-gui"가 입력되면 "-gui"가 반환.
        /// </summary>
        /// <param name="strArg">주어진 인수 중에서 검색할 인자. '-' 포함</param>
        /// <param name="nIndex">인수의 위치 index</param>
        public static string GetCommandLineArgument(string[] args, string strArg, out int nIndex)
        {
            // Stays -1 when strArg is absent or args is null or empty.
            nIndex = -1;

            if (null != args)
            {
                if (0 != args.Length)
                {
                    for (int i = 0; i < args.Length; ++i)
                    {
                        // Case-insensitive comparison; only the first match counts.
                        if (String.Compare(args[i], strArg, true) == 0)
                        {
                            nIndex = i;
                            return args[i];
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 현재 프로세스에 주어진 명령행 인수 중에서 strArg를 가진 인수에 대한
        /// 값을 얻어온다. String 전용. 1,2 등은 String으로 반환된다.
        /// </summary>
        /// <param name="strArg">인수. ex) "-gui"</param>
        /// <param name="nIndex">주어진 인수가 가진 위치 index</param>
        /// <returns>매칭된 인수의 값</returns>
        public static string GetCommandLineValue(string[] args, string strArg, out int nIndex)
        {
            // nIndex ends as the value's position, one past the switch. When the switch is the
            // last argument, nIndex equals args.Length and an empty string is returned.
            nIndex = -1;
            if (args.Length != 0)
            {
                for (int i = 0; i < args.Length; ++i)
                {
                    // Value is simply the next element, even if it is itself another switch. In
                    // "-a -b", asking for "-a" yields "-b".
                    if (String.Compare(args[i], strArg, true) == 0)
                    {
                        nIndex = i + 1;
                        if (nIndex < args.Length)
                            return args[nIndex];
                        else
                            return string.Empty;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 현재 프로세스에 주어진 명령행 인수 중에서 strArg를 가진 인수에 대한
        /// 값을 얻어온다.
        /// </summary>
        /// <param name="strArg">인수. ex) "-width"</param>
        public static int GetIntCommandLineValue(string[] args, string strArg, int defaultVal, out int nIndex)
        {
            int nVal = defaultVal;

            string strValue = GetCommandLineValue(args, strArg, out nIndex);
            // A missing switch or missing value leaves defaultVal in place.
            if ("" != strValue)
            {
                try
                {
                    // Text that does not convert, such as "abc" or a value past the Int32 range,
                    // leaves defaultVal in place.
                    nVal = Convert.ToInt32(strValue);
                }
                catch
                {
                    Console.WriteLine("입력받은 값을 숫자로 변경할 수 없습니다.");
                }
            }

            return nVal;
        }

        public static bool GetBoolCommandLineValue(string[] args, string strArg, bool defaultVal, out int nIndex)
        {
            bool nVal = defaultVal;

            string strValue = GetCommandLineValue(args, strArg, out nIndex);
            if ("" != strValue)
            {
                try
                {
                    // Convert.ToBoolean accepts only "true" or "false", in any case. Anything
                    // else, including "1", keeps defaultVal.
                    nVal = Convert.ToBoolean(strValue);
                }
                catch
                {
                    Console.WriteLine("입력받은 값을 숫자로 변경할 수 없습니다.");
                }
            }

            return nVal;
        }

        /// <summary>
        /// Command Line의 인수들을 문자열로 리턴한다.
        /// </summary>
        /// <param name="args">Main에서 받는 인수</param>
        public static string GetCommandLineArgs(string[] args)
        {
            // Joins the arguments with single spaces. For {"-a", "b"} this gives "-a b"; an empty
            // array gives an empty string.
            string strArgs = string.Empty;
            if (0 != args.Length)
            {
                for (int i = 0; i < args.Length; ++i)
                {
                    if (i > 0)
                        strArgs += " ";

                    strArgs += args[i];
                }
            }

            return strArgs;
        }
    }
}
