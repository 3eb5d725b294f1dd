using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Text;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsMisc
    {
        private const string THIS_FILE = "IsMisc";

        public IsMisc()
        {
        }
        //------------------------------------------------------------------
        // <summary>
        // Ip addressOr not 문자열 여부 반환 function.
        // </summary>
        //
        // <param name="strIP">
        // Ip address문자열
        // </param>
        //
        // <returns>
        // Ip address이면 true, 아니면 flase return.
        // </returns>
        //------------------------------------------------------------------
        public static bool IsIPAddress(string strIP)
        {
            bool bReturn = false;

            try
            {
                // Parse throws on a malformed string or null, and any exception is treated as "not
                // an address".
                IPAddress.Parse(strIP);

                bReturn = true;
            }
            catch
            {
            }

            return (bReturn);
        }
        //------------------------------------------------------------------
        // <summary>
        // File version을 비교 후 결과 값 return function.
        // </summary>
        //
        // <param name="ver1">
        // Version 1
        // </param>
        //
        // <param name="ver2">
        // Version 2
        // </param>
        //
        // <param name="sep">
        // Seperator(delimiter)
        // </param>
        //
        // <returns>
        // (+) : ver1 > ver2, (-) : ver1 < ver2, 0 : ver1 == ver2
        // </returns>
        //------------------------------------------------------------------
        public static int CompareFileVersion(string ver1, string ver2, char sep)
        {
            int lnPart11 = 0;
            int lnPart12 = 0;
            int lnPart13 = 0;
            int lnPart21 = 0;
            int lnPart22 = 0;
            int lnPart23 = 0;
            char[] lpaSep;
            string[] lpaVer2;
            string[] lpaVer1;
            int lnCnt1;
            int lnCnt2;

            lpaSep = new char[] { sep };
            lpaVer1 = ver1.Split(lpaSep);
            lnCnt1 = lpaVer1.Length;
            lpaVer2 = ver2.Split(lpaSep);
            lnCnt2 = lpaVer2.Length;

            if (lnCnt1 > 0)
            {
                // Each part goes through ToInt, so the result for a non-numeric part depends on
                // that conversion.
                lnPart11 = lpaVer1[0].ToInt();
            }

            if (lnCnt2 > 0)
            {
                lnPart21 = lpaVer2[0].ToInt();
            }

            // Parts are compared in order and the first difference is returned as a raw
            // subtraction, so only the sign is meaningful; e.g. "2.10" versus "2.9" gives 1.
            if (lnPart11 != lnPart21)
            {
                return (lnPart11 - lnPart21);
            }

            if (lnCnt1 > 1)
            {
                lnPart12 = lpaVer1[1].ToInt();
            }

            if (lnCnt2 > 1)
            {
                lnPart22 = lpaVer2[1].ToInt();
            }

            if (lnPart12 != lnPart22)
            {
                return (lnPart12 - lnPart22);
            }

            if (lnCnt1 > 2)
            {
                lnPart13 = lpaVer1[2].ToInt();
            }

            if (lnCnt2 > 2)
            {
                lnPart23 = lpaVer2[2].ToInt();
            }

            return (lnPart13 - lnPart23);
        }
        //------------------------------------------------------------------
        // <summary>
        // IsTrue 검사 function.
        // </summary>
        //
        // <param name="nVal1">
        // 값 1
        // </param>
        //
        // <param name="nVal2">
        // 값 2
        // </param>
        //
        // <returns>
        // True / Flase 값 return
        // </returns>
        //------------------------------------------------------------------
        public static bool IsTrue(int nVal1, int nVal2)
        {
            // When exactly one value is zero the result is false; when both are zero the masks
            // below match and the result is true.
            if ((nVal1 == 0 || nVal2 == 0) && nVal1 != nVal2)
            {
                return false;
            }

            // True when one value's bits are a subset of the other's, e.g. 6 and 2 give true (6 &
            // 2 == 2), while 5 and 2 give false.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }

            return false;
        }
        //------------------------------------------------------------------
        // <summary>
        // Window poisition 저장 처리 proceduer.
        // </summary>
        //
        // <param name="strKey">
        // 저장 창
        // </param>
        //
        // <param name="strNamePrefix">
        // 창 이름
        // </param>
        //
        // <param name="nLeft">
        // 왼쪽 처음 창 위치
        // </param>
        //
        // <param name="nTop">
        // 상단 처음 창 위치
        // </param>
        //
        // <param name="nWidth">
        // 창 넓이
        // </param>
        //
        // <param name="nHeight">
        // 창 세로 길이
        // </param>
        //
        // <returns>
        // 없음
        // </returns>
        //------------------------------------------------------------------
        public static void StoreWindowPosition(
            string strKey,
            string strNamePrefix,
            int nLeft,
            int nTop,
            int nWidth,
            int nHeight)
        {
            // Values always go under HKEY_CURRENT_USER, while LoadWindowPosition takes its root
            // key as a parameter, so reading back needs Registry.CurrentUser to find them.
            IsRegistry.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Left", nLeft);
            IsRegistry.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Top", nTop);
            IsRegistry.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Width", nWidth);
            IsRegistry.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Height", nHeight);
        }
        //------------------------------------------------------------------
        // <summary>
        // Window poisition 읽기 처리 proceduer.
        // </summary>
        //
        // <param name="topKey">
        // top key
        // </param>
        //
        // <param name="strKey">
        // 저장 창
        // </param>
        //
        // <param name="strNamePrefix">
        // 창 이름
        // </param>
        //
        // <param name="nLeft">
        // 왼쪽 처음 창 위치
        // </param>
        //
        // <param name="nTop">
        // 상단 처음 창 위치
        // </param>
        //
        // <param name="nWidth">
        // 창 넓이
        // </param>
        //
        // <param name="nHeight">
        // 창 세로 길이
        // </param>
        //
        // <returns>
        // 없음
        // </returns>
        //------------------------------------------------------------------
        public static void LoadWindowPosition(
            RegistryKey topKey,
            string strKey,
            string strNamePrefix,
            ref int nLeft,
            ref int nTop,
            ref int nWidth,
            ref int nHeight)
        {
            // The incoming ref values serve as defaults, so callers should set them before the
            // call.
            nLeft = IsRegistry.GetValue(topKey, strKey, strNamePrefix + "Left", nLeft);
            nTop = IsRegistry.GetValue(topKey, strKey, strNamePrefix + "Top", nTop);
            nWidth = IsRegistry.GetValue(topKey, strKey, strNamePrefix + "Width", nWidth);
            nHeight = IsRegistry.GetValue(topKey, strKey, strNamePrefix + "Height", nHeight);
        }
        //------------------------------------------------------------------
        // <summary>
        // Working set 설정(memory 관련) 하는 function.
        // </summary>
        //
        // <param name="lnMinSize">
        // Working set 최소값
        // </param>
        //
        // <param name="lnMaxSize">
        // Working set 최대값
        // </param>
        //
        // <returns>
        // 없음
        // </returns>
        //------------------------------------------------------------------
        public static void SetWorkingSet(int lnMinSize, int lnMaxSize)
        {
            try
            {
                Process prcCurrect = Process.GetCurrentProcess();

                CLogFile.WriteCoreLog($"S : WS (size) : {IsStr.MakeWorkingSetSize(prcCurrect)}", 5, THIS_FILE);

                // A zero or negative size leaves that limit unchanged, so either bound can be set
                // alone.
                if (lnMinSize > 0)
                {
                    prcCurrect.MinWorkingSet = lnMinSize;
                }

                if (lnMaxSize > 0)
                {
                    prcCurrect.MaxWorkingSet = lnMaxSize;
                }

                CLogFile.WriteCoreLog($"E : WS (size) : {IsStr.MakeWorkingSetSize(prcCurrect)}", 10, THIS_FILE);
            }
            catch (PlatformNotSupportedException e)
            {
                CErrLog.LogException(e, 15, THIS_FILE);
            }
            catch (NotSupportedException e)
            {
                CErrLog.LogException(e, 20, THIS_FILE);
            }
            catch (InvalidOperationException e)
            {
                CErrLog.LogException(e, 25, THIS_FILE);
            }
            catch (Exception e)
            {
                CErrLog.LogException(e, 30, THIS_FILE);
            }
        }
        //------------------------------------------------------------------
        // <summary>
        // 민감한 정보(패쓰워드)를 지우고 이를 문자열로 반환하는 function.
        // </summary>
        //
        // <param name="connectionString">
        // 연결 문자열
        // </param>
        //
        // <returns>
        // Hide password string 값 반환.
        // </returns>
        //------------------------------------------------------------------
        public static string HideConnectionStringPassword(string connectionString)
        {
            string pwd = "Password=";
            // The search is case-sensitive and finds only the first "Password=", so "password=" or
            // a second occurrence stays visible.
            int nStart = connectionString.IndexOf(pwd);
            int nEnd;
            int nPwdLength;

            if (nStart == -1)
            {
                return connectionString;
            }

            nEnd = connectionString.IndexOf(';', nStart);

            // Without a following ';' the password runs to the end of the string.
            if (nEnd == -1)
            {
                nStart = nStart + pwd.Length;
                nPwdLength = connectionString.Length - nStart;
            }
            else
            {
                nStart = nStart + pwd.Length;
                nPwdLength = nEnd - nStart;
            }

            // The masked text keeps its length, so the password length can still be read from the
            // result.
            StringBuilder sb = new StringBuilder(connectionString);

            for (int i = nStart; i < nStart + nPwdLength; i++)
            {
                sb[i] = '*';
            }

            return (sb.ToString());
        }
        //------------------------------------------------------------------
        // <summary>
        // 재귀적으로 삭제하는 function.
        // </summary>
        //
        // <param name="baseDir">
        // 디렉토리 정보 개체
        // </param>
        //
        // <returns>
        // 없음
        // </returns>
        //------------------------------------------------------------------
        public static void RecursiveDelete(DirectoryInfo baseDir)
        {
            int i;

            try
            {
                if (baseDir.Exists == false)
                {
                    return;
                }

                // Subdirectories are emptied first because DirectoryInfo.Delete without recursion
                // fails on a non-empty folder.
                foreach (DirectoryInfo dir in baseDir.GetDirectories())
                {
                    RecursiveDelete(dir);
                }

                FileInfo[] files = baseDir.GetFiles();

                for (i = 0; i < files.Length; i++)
                {
                    FileInfo file = files[i];

                    // A file that cannot be deleted is skipped quietly; the folder delete below
                    // then fails and the outer catch swallows it, leaving the folder in place.
                    try
                    {
                        // Clearing the read-only flag lets Delete remove files that would
                        // otherwise be refused.
                        file.IsReadOnly = false;
                        file.Delete();
                    }
                    catch
                    {
                    }
                }

                baseDir.Delete();
            }
            catch
            {
            }
        }
        //------------------------------------------------------------------
        // <summary>
        // 문자열을 MD5 Hash 전환해서 값을 반환하는 function.
        // </summary>
        //
        // <param name="input">
        // 변경할 문자열
        // </param>
        //
        // <returns>
        // 변경된 문자열
        // </returns>
        //------------------------------------------------------------------
        public static string CalculateMd5Hash(string input)
        {
            using var md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns every non-ASCII character into '?', so different non-ASCII
            // inputs can give the same digest.
            var inputBytes = Encoding.ASCII.GetBytes(input);
            var hash = md5.ComputeHash(inputBytes);
            var sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                // X2 yields uppercase hex, giving a 32-character string for the 16-byte digest.
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }
        //------------------------------------------------------------------
        // <summary>
        // 현재 인스톨된 안티 바이러스 프로그램 확인 function.
        // </summary>
        //
        // <param name="filters">
        // 필터
        // </param>
        //
        // <returns>
        // Ture 또는 False 값 return
        // </returns>
        //------------------------------------------------------------------
        public static bool IsAntivirusInstalled(List<string> filters)
        {
            return DetectAntivirusApps(filters).Count > 0;
        }
        //------------------------------------------------------------------
        // <summary>
        // 안티 바이러스 프로그램 감지 function.
        // </summary>
        //
        // <param name="filters">
        // 필터
        // </param>
        //
        // <returns>
        // 안티 바이러스 프로그램 감지 결과
        // </returns>
        //------------------------------------------------------------------
        public static List<string> DetectAntivirusApps(List<string> filters)
        {
            // The query targets the local machine by name through the SecurityCenter2 namespace;
            // if that namespace is absent the first search throws and the method returns an empty
            // list after logging.
            string wmipath = @"\\" + Environment.MachineName + @"\Root\SecurityCenter2";
            List<string> ret = new List<string>();

            // One try covers all three queries, so a failure in a later query keeps the entries
            // already added by the earlier ones.
            try
            {
                using (ManagementObjectSearcher search = new ManagementObjectSearcher(wmipath, "SELECT * FROM AntiVirusProduct"))
                {
                    foreach (ManagementObject product in search.Get())
                    {
                        // Each entry is tagged with its source, "A" for antivirus, "B" for
                        // antispyware and "C" for firewall, so one product can appear up to three
                        // times.
                        MakeAntiVirusAppName(ret, "A", product, filters);
                    }
                }

                using (ManagementObjectSearcher search = new ManagementObjectSearcher(wmipath, "SELECT * FROM AntiSpywareProduct"))
                {
                    foreach (ManagementObject product in search.Get())
                    {
                        MakeAntiVirusAppName(ret, "B", product, filters);
                    }
                }

                using (ManagementObjectSearcher search = new ManagementObjectSearcher(wmipath, "SELECT * FROM FirewallProduct"))
                {
                    foreach (ManagementObject product in search.Get())
                    {
                        MakeAntiVirusAppName(ret, "C", product, filters);
                    }
                }
            }
            catch (Exception e)
            {
                CLogFile.WriteAlarmLog(e.ToSimpleString());
            }

            return ret;
        }
        //------------------------------------------------------------------
        // <summary>
        // 안티 바이러스 프로그램 이름 만드는 function.
        // </summary>
        //
        // <param name="results">
        // 안티 바이러스 문자열 리스트
        // </param>
        //
        // <param name="prefix">
        // 구분자
        // </param>
        //
        // <param name="product">
        // 관리 객체
        // </param>
        //
        // <param name="filters">
        // 필터
        // </param>
        //
        // <returns>
        // 없음
        // </returns>
        //------------------------------------------------------------------
        private static void MakeAntiVirusAppName(List<string> results, string prefix, ManagementObject product, List<string> filters)
        {
            // A missing display name stays empty, so it only passes a filter that is itself an
            // empty string.
            string lpszName = string.Empty;
            object obj = product.Get("displayName");

            if (obj is not null)
            {
                lpszName = (string)obj;
            }

            bool accept = true;

            // With a null or empty filter list every product is kept; otherwise a product is kept
            // only when its display name contains at least one filter, compared case-sensitively.
            if (filters is not null && filters.Count > 0)
            {
                accept = false;

                foreach (var item in filters)
                {
                    if (lpszName.Contains(item))
                    {
                        accept = true;

                        break;
                    }
                }
            }

            if (accept == false)
            {
                return;
            }

            // productState is cast straight to uint, so a product object that lacks the property
            // or carries another type throws here; that exception propagates to
            // DetectAntivirusApps, which logs it and returns whatever entries were already
            // collected.
            string strRet = Hex2Product((uint)product.Get("productState"));
            string lpszRet = string.Format("{0}-{1}-{2}", prefix, lpszName, strRet);

            results.Add(lpszRet);
        }
        //------------------------------------------------------------------
        // <summary>
        // 제품 상테 값 문자열로 반환하는 function.
        // </summary>
        //
        // <param name="productState">
        // 제품 상테 값
        // </param>
        //
        // <returns>
        // 제품 상테 값에 대한 문자열 값
        // </returns>
        //------------------------------------------------------------------
        private static string Hex2Product(uint productState)
        {
            string strState = string.Empty;
            string strDefinitions = string.Empty;

            // Only the listed states map to text; any other value leaves both parts empty, giving
            // a string like "- 0x041000" where just the hex still identifies the state.
            switch (productState)
            {
                case 262144:
                case 270336:
                case 393216:
                case 393472:
                    strState = "On";
                    strDefinitions = "Good";

                    break;
                case 262160:
                case 393232:
                case 393488:
                case 462848:
                    strState = "Off";
                    strDefinitions = "Good";

                    break;
                case 266240:
                case 397312:
                case 397568:
                    strState = "On";
                    strDefinitions = "Expired";

                    break;
                case 266256:
                case 397328:
                case 397584:
                    strState = "Off";
                    strDefinitions = "Expired";

                    break;
            }

            // The x6 format pads to at least six lowercase hex digits, so 262144 renders as
            // "On-Good 0x040000".
            return $"{strState}-{strDefinitions} 0x{productState:x6}";
        }
    }
}
